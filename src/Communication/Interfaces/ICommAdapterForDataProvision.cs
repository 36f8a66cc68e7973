/*
 * Gives the adapter's request processors and debug output one surface onto the adapter: the
 * connection table keyed by Guid, scan state with its cancel flag, log file location and text
 * lookups, plus two callbacks that finish transactions and disconnects.
 */
using System;
using System.Collections.Generic;
using Communication.Data;
using Communication.Enumerations;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Enumerations;

namespace Communication.Interfaces
{
	/// <summary>
	/// What the adapter's request processors and debug output read and change of the adapter.
	/// </summary>
	public interface ICommAdapterForDataProvision
	{
		SortedList<Guid, ConnectionData> Connections { get; }

		TemporaryInterfaces.ITextProvider Dictionary { get; }

		ScanState StateOfScan { get; set; }

		DeviceScanRequestParameter ScanRequest { get; set; }

		bool CancelScan { get; set; }

		bool PrepareToReleaseRequested { get; }

		string LogFilePath { get; set; }

		string LogFileName { get; set; }

		void HandleTransactionResult(TransactionRequestParameter tReq, VvoConnectionState vciState, TransactionResponseData resp);

		void HandleDisconnectResult(DisconnectRequestParameter request);
	}
}
