/*
 * Answers the FDT container, event, topology and dialog calls of a child DTM, either by forwarding
 * them to objects held in the shared DtmContext or by answering them locally. Data-set locking
 * only toggles DtmContext.FdtLock. The schema path, error messages, release-of-communication
 * notices and user dialogs go to SpecificFunctionContext and its container. Topology calls go to
 * SpecificFunctionContext.FdtTopology when it is set. The remaining DTM events are accepted and
 * ignored.
 */
using System;
using Jigfdt.Fdt100;
using System.Diagnostics;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommWrapperFdtParent : IFdtContainer, IDtmEvents, IFdtTopology, IFdtDialog 
	{
		private DtmContext context;

		public CommWrapperFdtParent(DtmContext context)
		{
			this.context = context;
		}

		#region IFdtContainer

		/// <summary>
		/// Save requests are not passed on, and the caller gets false.
		/// </summary>
		public bool SaveRequest(string systemTag)
		{
            return false;
        }

		public bool LockDataSet(string systemTag)
		{
			// The lock is recorded in the shared context, yet the call still returns false;
			// UnlockDataSet does the same in reverse.
			context.FdtLock = true;
			return false;
		}

		public bool UnlockDataSet(string systemTag)
		{
			context.FdtLock = false;
			return false;
		}

		public string GetXmlSchemaPath()
		{
			// Unlike the topology methods there is no null check here, so
			// SpecificFunctionContext.FdtContainer must be set before this is called.
			return context.SpecificFunctionContext.FdtContainer.GetXmlSchemaPath();
		}

		#endregion

		#region IDtmEvents

		public void OnApplicationClosed(string invokeId)
		{
		}

		public void OnParameterChanged(string systemTag, string parameter)
		{

		}

		public void OnScanResponse(string invokeId, string response)
		{

		}

		public void OnOnlineStateChanged(string systemTag, bool onlineState)
		{

		}

		public void OnChannelFunctionChanged(string systemTag, string channelPath)
		{

		}

		public void OnFunctionChanged(string systemTag)
		{

		}

		public void OnPrint(string systemTag, string functionCall)
		{

		}

		public void OnProgress(string systemTag, string title, short percent, bool show)
		{

		}

		public void OnNavigation(string systemTag)
		{

		}
		
		public void OnErrorMessage(string systemTag, string errorMessage)
		{
			// The error text is handed to SpecificFunctionContext.OnError; the system tag is not
			// passed along.
			context.SpecificFunctionContext.OnError(errorMessage);
		}

		public void OnInvokedFunctionFinished(string invokeId, bool success)
		{

		}

		public void OnPreparedToRelease(string systemTag)
		{

		}

		public void OnUploadFinished(string invokeId, bool success)
		{

		}

		public void OnPreparedToReleaseCommunication(string systemTag)
		{
			try
			{
				// Exceptions from the forwarded event are only written to the debug output, so
				// they never reach the caller.
				context.SpecificFunctionContext.DtmEvents.OnPreparedToReleaseCommunication(systemTag);
			}
			catch (Exception ex)
			{
				Debug.WriteLine("+MainView ->DtmEvents.OnPreparedToReleaseCommunication Error:" + ex.Message);
			}
		}

		public void OnDownloadFinished(string invokeId, bool success)
		{

		}

		#endregion

		#region IFdtTopology

		public bool DeleteChild(string systemTag, string channelPath)
		{
			// Each topology method follows this pattern: with no FdtTopology in the context it
			// returns false, an empty string or null instead of forwarding.
			if (context.SpecificFunctionContext.FdtTopology == null) return false;

			return context.SpecificFunctionContext.FdtTopology.DeleteChild(systemTag, channelPath);
		}

		public bool MoveChild(string systemTag, string destinationchannelPath)
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return false;

			return context.SpecificFunctionContext.FdtTopology.MoveChild(systemTag, destinationchannelPath);
		}

		public string CreateChild(string deviceType, string channelPath)
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return "";

			return context.SpecificFunctionContext.FdtTopology.CreateChild(deviceType, channelPath);
		}

		public string GetParentNodes(string systemTag)
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return "";

			return context.SpecificFunctionContext.FdtTopology.GetParentNodes(systemTag);
		}

		public IDtm GetDtmForSystemTag(string systemTag)
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return null;

			return context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(systemTag);
		}
		
		public string GetChildNodes(string systemTag, string channelPath)
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return "";

			return context.SpecificFunctionContext.FdtTopology.GetChildNodes(systemTag, channelPath);
		}

		public string GetDtmInfoList()
		{
			if (context.SpecificFunctionContext.FdtTopology == null) return "";

			return context.SpecificFunctionContext.FdtTopology.GetDtmInfoList();
		}

		public bool ReleaseDtmForSystemTag(string systemTag)
		{
			// Here the result without a topology is true, so releasing a DTM counts as done when
			// no topology is available.
			if (context.SpecificFunctionContext.FdtTopology == null) return true;

			return context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(systemTag);
		}
		#endregion

		#region IFdtDialog

		public string UserDialog(string systemTag, string userMessage)
		{
			// The dialog comes from the container only if that object also implements IFdtDialog;
			// otherwise the answer is an empty string.
			IFdtDialog dialog = context.SpecificFunctionContext.FdtContainer as IFdtDialog;
			if (dialog == null) return "";

			return dialog.UserDialog(systemTag, userMessage);
		}

		#endregion
	}
}
