// Stand-in for the FDT 1.2 interop assembly (namespace Jigfdt.Fdt100): the COM interfaces between a DTM and
// the FDT frame application. Only the members the suite implements or calls, with the signatures its
// implementers (DtmMainProxy, DtmBo, CommWrapperFdtParent, CommPtrWrapper, FdtChannel, clsScanner) use.
using System.Collections;

namespace Jigfdt.Fdt100
{
    // ---- DTM side: implemented by the DTM, called by the frame ----

    public interface IDtm
    {
        bool Config(string userInfo);
        bool Environment(string systemTag, IFdtContainer container);
        string GetFunctions(string operationState);
        bool InitNew(string deviceType);
        bool InvokeFunctionRequest(string invokeId, string functionCall);
        bool PrepareToDelete();
        bool PrepareToRelease();
        bool PrepareToReleaseCommunication();
        bool PrivateDialogEnabled(bool enabled);
        bool ReleaseCommunication();
        bool SetCommunication(IFdtCommunication communication);
        bool SetLanguage(int languageId);
    }

    public interface IDtm2
    {
        bool Environment2(string systemTag, IFdtContainer container, string frameInfo);
        bool SetSystemGuiLabel(string systemGuiLabel);
    }

    public interface IDtmInformation
    {
        string GetInformation();
    }

    public interface IDtmInformation2
    {
        string GetDeviceIdentificationInformation(string request, string protocolId);
    }

    public interface IFdtEvents
    {
        void OnChildParameterChanged(string systemTag);
        void OnLockDataSet(string systemTag, string userName);
        void OnParameterChanged(string systemTag, string parameter);
        bool OnUnlockDataSet(string systemTag, string userName);
    }

    public interface IDtmParameter
    {
        string GetParameters(string parameterPath);
        bool SetParameters(string parameterPath, string FdtXmlDocument);
    }

    public interface IDtmOnlineParameter
    {
        bool CancelAction(string invokeId);
        bool DownloadRequest(string invokeId, string parameterPath);
        bool UploadRequest(string invokeId, string parameterPath);
    }

    public interface IDtmActiveXInformation
    {
        string GetActiveXGuid(string functionCall);
        string GetActiveXProgId(string functionCall);
    }

    public interface IDtmChannel
    {
        IFdtChannelCollection GetChannels();
    }

    public interface IDtmOnlineDiagnosis
    {
        string Compare();
        string GetDeviceStatus();
    }

    public interface IDtmDiagnosis
    {
        bool Compare();
        bool InitCompare(string systemTag);
        bool ReleaseCompare();
        bool Verify();
    }

    public interface IDtmDocumentation
    {
        string GetDocumentation(string functionCall);
    }

    public interface IDtmSingleDeviceDataAccess
    {
        bool CancelRequest(string invokeId);
        void ItemListRequest(string invokeId);
        void ReadRequest(string invokeId, string itemSelectionList);
        void WriteRequest(string invokeId, string itemList);
    }

    public interface IDtmSingleInstanceDataAccess
    {
        string GetItemList();
        string Read(string itemSelectionList);
        string Write(string itemList);
    }

    public interface IDtmHardwareIdentification
    {
        bool CancelAction(string invokeId);
        bool ScanHardwareRequest(string invokeId, string request);
    }

    /// <summary>The DTM's user interface control, opened by the frame for a function call.</summary>
    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);
        bool PrepareToRelease();
    }

    /// <summary>A channel of a DTM (a communication channel also implements IFdtCommunication).</summary>
    public interface IFdtChannel
    {
        string GetChannelParameters(string parameterPath, string protocolId);
        string GetChannelPath();
        bool SetChannelParameters(string parameterPath, string protocolId, string xmlDocument);
    }

    /// <summary>The channels a DTM hands out through IDtmChannel.GetChannels; enumerates IFdtChannel.</summary>
    public interface IFdtChannelCollection : IEnumerable
    {
    }

    public interface IFdtCommunication
    {
        void Abort(string fieldbusFrame);
        bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);
        bool DisconnectRequest(string invokeId, string fieldbusFrame);
        string GetSupportedProtocols();
        bool SequenceBegin(string fieldbusFrame);
        bool SequenceEnd(string fieldbusFrame);
        bool SequenceStart(string fieldbusFrame);
        bool TransactionRequest(string invokeId, string fieldbusFrame);
    }

    public interface IFdtChannelSubTopology
    {
        bool ScanRequest(string invokeId);
    }

    public interface IFdtChannelScan
    {
        bool CancelAction(string invokeId);
        bool ScanRequest(string invokeId, string request);
    }

    // ---- Frame side: implemented by the frame (or a caller of a DTM), called by the DTM ----

    public interface IFdtContainer
    {
        string GetXmlSchemaPath();
        bool LockDataSet(string systemTag);
        bool SaveRequest(string systemTag);
        bool UnlockDataSet(string systemTag);
    }

    public interface IDtmEvents
    {
        void OnApplicationClosed(string invokeId);
        void OnChannelFunctionChanged(string systemTag, string channelPath);
        void OnDownloadFinished(string invokeId, bool success);
        void OnErrorMessage(string systemTag, string errorMessage);
        void OnFunctionChanged(string systemTag);
        void OnInvokedFunctionFinished(string invokeId, bool success);
        void OnNavigation(string systemTag);
        void OnOnlineStateChanged(string systemTag, bool onlineState);
        void OnParameterChanged(string systemTag, string parameter);
        void OnPreparedToRelease(string systemTag);
        void OnPreparedToReleaseCommunication(string systemTag);
        void OnPrint(string systemTag, string functionCall);
        void OnProgress(string systemTag, string title, short percent, bool show);
        void OnScanResponse(string invokeId, string response);
        void OnUploadFinished(string invokeId, bool success);
    }

    public interface IDtmScanEvents
    {
        void OnScanHardwareResponse(string invokeId, string response);
        void OnScanResponse(string invokeId, string response);
    }

    public interface IDtmSingleDeviceDataAccessEvents
    {
        void OnDeviceItemListChanged(string systemTag);
        void OnItemListResponse(string invokeId, string response);
        void OnReadResponse(string invokeId, string response);
        void OnWriteResponse(string invokeId, string response);
    }

    public interface IDtmAuditTrailEvents
    {
        void OnAuditTrailEvent(string systemTag, string auditTrailEvent);
        void OnEndTransaction(string systemTag);
        bool OnStartTransaction(string systemTag);
    }

    public interface IFdtTopology
    {
        string CreateChild(string deviceType, string channelPath);
        bool DeleteChild(string systemTag, string channelPath);
        string GetChildNodes(string systemTag, string channelPath);
        IDtm GetDtmForSystemTag(string systemTag);
        string GetDtmInfoList();
        string GetParentNodes(string systemTag);
        bool MoveChild(string systemTag, string destinationchannelPath);
        bool ReleaseDtmForSystemTag(string systemTag);
    }

    public interface IFdtDialog
    {
        string UserDialog(string systemTag, string userMessage);
    }

    public interface IFdtActiveX
    {
        bool CloseActiveXControlRequest(string invokeId);
        bool OpenActiveXControlRequest(string systemTag, string functionCall);
    }

    public interface IFdtActiveX2
    {
        bool OpenDialogActiveXControlRequest(string systemTag, string functionCall);
    }

    public interface IFdtCommunicationEvents
    {
        void OnAbort(string communicationReference);
        void OnConnectResponse(string invokeId, string response);
        void OnDisconnectResponse(string invokeId, string response);
        void OnTransactionResponse(string invokeId, string response);
    }
}
