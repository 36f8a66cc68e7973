/*
 * Passes a parent's FDT communication calls through to it and lets them be cut off later. Once
 * Release clears the stored parent, each forwarding method returns false or an empty string, or
 * does nothing, without calling out. NetCommWrapper.SetCommunication wraps the host's
 * IFdtCommunication in this class before giving it to the communication server.
 */
using System;
using Jigfdt.Fdt100;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommPtrWrapper : IFdtCommunication
	{

		private IFdtCommunication commParent = null;

		public CommPtrWrapper(IFdtCommunication commParent)
		{
			this.commParent = commParent;
		}

		public void Release()
		{
			commParent = null;
		}

		/// <summary>
		/// The three sequence methods are never forwarded and return false whether or not a parent
		/// is held.
		/// </summary>
		public bool SequenceStart(string fieldbusFrame)
		{
			return false;
		}

		public bool SequenceEnd(string fieldbusFrame)
		{
			return false;
		}

		public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
		{
			if (commParent == null) return false;
			bool result = false;
			string callbackType = "CommEventsWrapper" ;
			try
			{
				System.Diagnostics.Debug.WriteLine("ConnectRequest DtmBo->commParent=" + commParent.GetType().ToString(),"IFdtCommunication ConnectRequest ");
				// Exceptions from the parent are written to the debug output and turned into a
				// false result. TransactionRequest and Abort below do not catch, so their
				// exceptions reach the caller.
				result = commParent.ConnectRequest(callBack, invokeId, protocolId, fieldbusFrame);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(callbackType + " DtmBo->Comm", "ConnectRequest " + ex.Message);
			}

			return result;
		}

		public bool SequenceBegin(string fieldbusFrame)
		{
			return false;
		}

		public bool DisconnectRequest(string invokeId, string fieldbusFrame)
		{
			if (commParent == null) return false;
			bool result = false;
			try
			{
				result = commParent.DisconnectRequest(invokeId, fieldbusFrame);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.Write("DtmBo->Comm " + ex.Message, "DisconnectRequest");
			}

			return result;
		}

		public void Abort(string fieldbusFrame)
		{
			if (commParent == null) return;
			commParent.Abort(fieldbusFrame);
		}

		public string GetSupportedProtocols()
		{
			if (commParent == null) return "";

			return commParent.GetSupportedProtocols();
		}

		public bool TransactionRequest(string invokeId, string fieldbusFrame)
		{
			if (commParent == null) return false;

			return commParent.TransactionRequest(invokeId, fieldbusFrame);
		}
	}
}
