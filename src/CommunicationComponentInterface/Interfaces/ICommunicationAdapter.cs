using System.Collections.Generic;
using CommunicationComponentInterface.Data;

namespace CommunicationComponentInterface.Interfaces
{
	/// <summary>
	/// Requests and results every adapter offers: requests are queued, DoJobs works them off and
	/// the results come back as events (and through the request's OnCompleted).
	/// </summary>
	public interface IBaseCommAdapter
	{
		bool ConnectRequest(ConnectRequestParameter request);
		event ConnectResponseEventHandler OnConnectResult;

		bool TransactionRequest(TransactionRequestParameter request);
		event TransactionResponseEventHandler OnTransactionResult;

		void DisconnectRequest(DisconnectRequestParameter request);
		event DisconnectResponseEventHandler OnDisconnectResult;

		event AbortEventHandler OnAbort;

		void DoJobs();
	}

	/// <summary>
	/// The adapter as the DTM's channel uses it: set up, scan and release.
	/// </summary>
	public interface ICommunicationAdapter : IBaseCommAdapter
	{
		bool Initialize(string xmlPath, string debugDtmName, Dictionary<string, string> busSpecificProperties,
			ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider textDictionary, ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage, out string error);

		string LogFileName { get; set; }
		string LogFilePath { get; set; }

		void PrepareToRelease();
		event ReleasePreparedEventHandler OnPreparedToRelease;

		bool DeviceScanRequest(DeviceScanRequestParameter request);
		event DeviceScanResponseEventHandler OnDeviceScanResult;
		event ProgressEventHandler OnScanProgress;
		void CancelDeviceScanRequest();
	}
}
