using System;

namespace ZALVAREN.EddDtmSuite.Runtime {
    #region IDTM
    /// <summary>
    /// Is used to create a unique ID for all IDtm interfaces
    /// </summary>
    public enum eIDtm{
        /// <summary>
        /// Starts at eIPersist.next, which is 5. Environment is 5 and GetFunction is 16, so next is
        /// 17.
        /// </summary>
        Environment= eIPersist.next,
        InitNew,
        Config,
        SetCommunication,
        ReleaseCommunication,
        PrepareToDelete,
        PrepareToRelease,
        SetLanguage,
        InvokeFunctionRequest,
        PrepareToReleaseCommunication,
        PrivateDialogEnabled,
        GetFunction,
        next

    }

    /// <summary>
    /// Is used to create a unique ID for all IDtm2 interfaces
    /// </summary>
    public enum eIDtm2{
        /// <summary>
        /// 17 and 18, so next is 19, which starts eIFdtChannelSubTopology.
        /// </summary>
        Environment2= eIDtm.next,
        SetSystemGuiLable,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmActiveXInformation interfaces
    /// </summary>
    public enum eIDtmActiveXInformation{
        /// <summary>
        /// The chain is not in file order. This continues from eIDtmSingleDeviceDataAccess.next,
        /// which is 42.
        /// </summary>
        GetActiveXGuid= eIDtmSingleDeviceDataAccess.next,
        GetActiveXProgId,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmApplication interfaces
    /// </summary>
    public enum eIDtmApplication{
        ExitApplication= eIDtmActiveXInformation.next,
        StartApplication,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all IDtmChannel interfaces
    /// </summary>
    public enum eIDtmChannel{
        GetChannels= eIDtmApplication.next,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmDiagnosis interfaces
    /// </summary>
    public enum eIDtmDiagnosis{
        /// <summary>
        /// This follows eIDtmDocumentation, which is declared below it. Compare is 48 and Verify is
        /// 51.
        /// </summary>
        Compare= eIDtmDocumentation.next,
        InitCompare,
        ReleaseCompare,
        Verify,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmDocumention interfaces
    /// </summary>
    public enum eIDtmDocumentation{
        GetDocumentation= eIDtmChannel.next,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all IDtmHardwareIdentification interfaces
    /// </summary>
    public enum eIDtmHardwareIdentification{
        /// <summary>
        /// This continues from eIFdtEvents.next, which is 72. Adding a member to any earlier enum
        /// in the chain shifts every ID after it.
        /// </summary>
        ScanHardwareRequest= eIFdtEvents.next,
        CancelAction,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmImportExport interfaces
    /// </summary>
    public enum eIDtmImportExport{
        Export= eIDtmDiagnosis.next,
        Import,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmInformation interfaces
    /// </summary>
    public enum eIDtmInformation{
        GetInformation= eIDtmImportExport.next,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmInformation2 interfaces
    /// </summary>
    public enum eIDtmInformation2{
        GetDeviceIdentificationInformation= eIDtmInformation.next,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmOnlineDiagnosis interfaces
    /// </summary>
    public enum eIDtmOnlineDiagnosis
    {
        Compare = eIDtmInformation2.next,
        GetDeviceStatus,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all IDtmOnlineParameter interfaces
    /// </summary>
    public enum eIDtmOnlineParameter{
        CancelAction= eIDtmOnlineDiagnosis.next,
        DownloadRequest,
        UploadRequest,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmParameter interfaces
    /// </summary>
    public enum eIDtmParameter{
        GetParameters= eIDtmOnlineParameter.next,
        SetParameters,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IDtmSingleDeviceDataAccess interfaces
    /// </summary>
    public enum eIDtmSingleDeviceDataAccess{
        CancelRequest= eIDtmSingleInstanceDataAccess.next,
        ItemListRequest,
        ReadRequest,
        WriteRequest,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all IDtmSingleInstanceDataAccess interfaces
    /// </summary>
    public enum eIDtmSingleInstanceDataAccess{
        /// <summary>
        /// This follows eIFdtCommunication.next. GetItemList is 35.
        /// </summary>
        GetItemList= eIFdtCommunication.next,
        Read,
        Write,
        next
    }
    #endregion

    #region IFDT
    /// <summary>
    /// Is used to create a unique ID for all IFdtChannel interfaces
    /// </summary>
    public enum eIFdtChannel{
        GetChannelParameters= eIDtmHardwareIdentification.next,
        GetChannelPath,
        SetChannelParameters,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtChannelActiveXInformation interfaces
    /// </summary>
    public enum eIFdtChannelActiveXInformation{
        GetChannelActiveXGuid= eIFdtChannel.next,
        GetChannelActiveXProgId,
        GetChannelFunctions,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtChannelScan interfaces
    /// </summary>
    public enum eIFdtChannelScan{
        ScanRequest= eIFdtChannelSubTopology2.next,
        CancelAction,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtChannelSubTopology interfaces
    /// </summary>
    public enum eIFdtChannelSubTopology{
        /// <summary>
        /// The IFDT part of the chain starts here, right after eIDtm2. OnAddChild is 19.
        /// </summary>
        OnAddChild = eIDtm2.next,
        OnRemoveChild,
        ScanRequest,
        ValidateAddChild,
        ValidateRemoveChild,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtChannelSubTopology2 interfaces
    /// </summary>
    public enum eIFdtChannelSubTopology2 {
        SetChildAdresses = eIFdtChannelSubTopology.next,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtCommunication interfaces
    /// </summary>
    public enum eIFdtCommunication{
        /// <summary>
        /// Abort is 27 and SequenceEnd is 34, so next is 35, which is handed on to
        /// eIDtmSingleInstanceDataAccess.
        /// </summary>
        Abort= eIFdtChannelScan.next,
        ConnectRequest,
        DisconnectRequest,
        TransactionRequest,
        GetSupportedProtocols,
        SequenceBegin,
        SequenceStart,
        SequenceEnd,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtCommunicationEvents interfaces
    /// </summary>
    public enum eIFdtCommunicationEvents{
        /// <summary>
        /// This continues from eIDtmParameter.next. OnAbort is 63.
        /// </summary>
        OnAbort= eIDtmParameter.next,
        OnConnectResponse,
        OnDisconnectResponse,
        OnTransactionResponse,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all IFdtCommunicationEvents2 interfaces
    /// </summary>
    public enum eIFdtCommunicationEvents2 {
        OnConnectResponse2d = eIFdtCommunicationEvents.next,
        next
    }
    
    /// <summary>
    /// Is used to create a unique ID for all IFdtEvents interfaces
    /// </summary>
    public enum eIFdtEvents {
        OnChildParameterChanged = eIFdtCommunicationEvents2.next,
        OnLockDataSet,
        OnParameterChanged,
        OnUnlockDataSet,
        next
    }

    /// <summary>
    /// Is used to create a unique ID for all eIFdtFunctionBlockData interfaces
    /// </summary>
    public enum eIFdtFunctionBlockData {
        /// <summary>
        /// This is the last interface enum. GetFBInstanceData is 80 and SelectFBInstance is 81, so
        /// next is 82, which starts eResponce.
        /// </summary>
        GetFBInstanceData = eIFdtChannelActiveXInformation.next,
        SelectFBInstance,
        next
    }
    #endregion

    #region IPERSIST
    /// <summary>
    /// Is used to create a unique ID for all IPersist interfaces
    /// </summary>
    public enum eIPersist {
        /// <summary>
        /// This is the root of the ID chain. Every other enum starts at the previous enum's "next",
        /// so IDs run from 0 up without gaps or overlaps.
        /// </summary>
        InitNew = 0,
        Load,
        Save,
        IsDirty,
        GetSizeMax,
        next
    }
    #endregion
}
