/*
 * Gives the host one COM object that implements the whole set of FDT interfaces and hands every
 * call to a single DtmBo engine. The engine does not exist when the object is constructed;
 * IDtmBo.Init builds it, gives it its UI loader and stores it in bo, dtm and dtmBo together. Most
 * forwards check dtm and return a neutral value before Init, but CallbackMessageString,
 * CallbackRegisterGui, CallbackUnRegisterGui and FdtContainer use dtmBo without a check and throw
 * NullReferenceException until Init has run. Persistence is split: GetClassID works at any time,
 * the property-bag members do nothing, and stream Load and Save reach the engine only after Init.
 * Environment is the one member that keeps host state on the proxy itself, by storing the
 * container.
 */
using System;
using System.Runtime.InteropServices;
using ZALVAREN;
using ZALVAREN.EddDtmSuite.Runtime;
using VVO.EddDtmSuite.Runtime;
using Jigfdt.Fdt100;
using Jigfdt.COMInterop;
using System.Diagnostics;

namespace VeTestCsDtm
{
    /// <summary>
    /// Forwards each host interface call to the DtmBo created in IDtmBo.Init, which serves as both
    /// dtm and dtmBo. Until then, each guarded forward returns false, an empty string or null, or
    /// does nothing. Each forward casts dtm to its target interface, so a bo lacking that interface
    /// throws InvalidCastException to the caller.
    /// </summary>
    [GuidAttribute("EBC7C9CD-96F4-3367-B2AC-E947368FD962")]
    public class DtmMainProxy : MarshalByRefObject, IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmOnlineParameter, IDtmChannel, IDtmActiveXInformation, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit, IDtmBo, IDtmCore, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {
        /// <summary>
        /// Typed as the concrete DtmBo so Init can call SetUiLoader, and so stream persistence can
        /// assign it to UCOMIPersistStreamInit without a cast.
        /// </summary>
        private DtmBo        bo              = null;
        /// <summary>
        /// The guard field for every forwarding member; being typed IDtm, it reaches the IDtm
        /// members directly, while the other interfaces need a cast.
        /// </summary>
        private IDtm         dtm             = null;
        /// <summary>
        /// Same object as dtm once Init succeeds; the callback members and SendPrivateMessage go
        /// through this field.
        /// </summary>
        private IDtmBo       dtmBo           = null;
        /// <summary>
        /// Holds the container last given to Environment, even if that happened before any engine
        /// existed.
        /// </summary>
        private IFdtContainer container = null;


        /// <summary>
        /// Must equal the GuidAttribute on this class; GetClassID reports it to the host as the
        /// class of the persisted object.
        /// </summary>
        private string classId = "{EBC7C9CD-96F4-3367-B2AC-E947368FD962}";


        /// <summary>
        /// Leaves the proxy inert; nothing is forwarded until IDtmBo.Init creates bo.
        /// </summary>
        public DtmMainProxy()
        {
            Debug.WriteLine("DtmMainProxy");
            bo = null;
        }

        #region IDtm Members
        /// <summary>
        /// IDtm members need no cast because dtm already has that type, so these forwards cannot
        /// fail on a missing interface.
        /// </summary>
        public bool Config(string userInfo)
        {
            if (dtm != null)
            {
                return dtm.Config(
                    userInfo);
            }
            return false;
        }

        public bool Environment(string systemTag, IFdtContainer container)
        {
            // Stored before the null check, so the container is kept even when no bo exists yet.
            this.container = container;

            if (dtm != null)
            {
                // The engine gets the same container reference that was just stored on the proxy.
                return dtm.Environment(
                    systemTag,
                    container);
            }
            Debug.Write("DtmMainProxy IDtm::Environment dtm=null");
            return false;
        }

        public string GetFunctions(string operationState)
        {
            if (dtm != null)
            {
                return dtm.GetFunctions(
                    operationState);
            }
            return "";
        }

        /// <summary>
        /// This InitNew takes a device type and forwards it; the parameterless InitNew further down
        /// belongs to the property bag and does nothing.
        /// </summary>
        public bool InitNew(string deviceType)
        {
            if (dtm != null)
            {
                return dtm.InitNew(
                    deviceType);
            }
            return false;
        }

        /// <summary>
        /// Both arguments go through unchanged. The result is the engine's own answer, or false
        /// when no engine exists.
        /// </summary>
        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            if (dtm != null)
            {
                return dtm.InvokeFunctionRequest(
                    invokeId, 
                    functionCall);
            }
            return false;
        }

        public bool PrepareToDelete()
        {
            if (dtm != null)
            {
                return dtm.PrepareToDelete();
            }
            return false;
        }

        /// <summary>
        /// Unlike most forwards, this one logs on entry and again when it has to answer false
        /// because no engine exists.
        /// </summary>
        public bool PrepareToRelease()
        {
            Debug.Write("DtmMainProxy IDtm::PrepareToRelease");
            if (dtm != null)
            {
                return dtm.PrepareToRelease();
            }
            else
            {
                Debug.Write("DtmMainProxy IDtm::PrepareToRelease dtm=null");
                return false;
            }
        }

        public bool PrepareToReleaseCommunication()
        {
            if (dtm != null)
            {
                return dtm.PrepareToReleaseCommunication();
            }
            return false;
        }

        public bool PrivateDialogEnabled(bool enabled)
        {
            if (dtm != null)
            {
                return dtm.PrivateDialogEnabled(
                    enabled);
            }
            return false;
        }

        public bool ReleaseCommunication()
        {
            if (dtm != null)
            {
                return dtm.ReleaseCommunication();
            }
            return false;
        }

        /// <summary>
        /// Before Init the communication object is dropped, not stored, unlike the container in
        /// Environment, so the host must set it again once the engine exists.
        /// </summary>
        public bool SetCommunication(IFdtCommunication communication)
        {
            if (dtm != null)
            {
                return dtm.SetCommunication(
                    communication);
            }
            return false;
        }

        /// <summary>
        /// The language id is passed on unchanged, with no check of its range on this side.
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            if (dtm != null)
            {
                return dtm.SetLanguage(
                    languageId);
            }
            return false;
        }

        #endregion
        #region IDtmInformation Members

        public string GetInformation()
        {
            if (dtm != null)
            {
                // From here on, every forward casts dtm to the interface it serves, since the
                // IDtm-typed field does not expose these members.
                return ((IDtmInformation)dtm).GetInformation();
            }
            return "";
        }

        #endregion
        #region IFdtEvents Members

        /// <summary>
        /// Events that arrive before Init are discarded, not queued, so the engine never sees them
        /// later.
        /// </summary>
        public void OnChildParameterChanged(string systemTag)
        {
            if (dtm != null)
            {
                ((IFdtEvents)dtm).OnChildParameterChanged(
                    systemTag);
            }
        }

        public void OnLockDataSet(string systemTag, string userName)
        {
            if (dtm != null)
            {
                ((IFdtEvents)dtm).OnLockDataSet(
                    systemTag, 
                    userName);
            }
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
            if (dtm != null)
            {
                ((IFdtEvents)dtm).OnParameterChanged(
                    systemTag, 
                    parameter);
            }
        }

        /// <summary>
        /// Returns true whatever the inner call does, and also when dtm is null.
        /// </summary>
        public bool OnUnlockDataSet(string systemTag, string userName)
        {
            if (dtm != null)
            {
                ((IFdtEvents)dtm).OnUnlockDataSet(
                    systemTag, 
                    userName);
            }
            return true;
        }

        #endregion
        #region IDtmParameter Members

        /// <summary>
        /// The path is handed to the engine as given; before Init an empty string comes back, not
        /// an XML document.
        /// </summary>
        public string GetParameters(string parameterPath)
        {
            if (dtm != null)
            {
                return ((IDtmParameter)dtm).GetParameters(
                    parameterPath);
            }
            return "";
        }

        /// <summary>
        /// The parameter called FdtXmlDocument is a string. Inside this method the name means that
        /// parameter, not a type.
        /// </summary>
        public bool SetParameters(string parameterPath, string FdtXmlDocument)
        {
            if (dtm != null)
            {
                return ((IDtmParameter)dtm).SetParameters(
                    parameterPath, 
                    FdtXmlDocument);
            }
            return false;
        }

        #endregion
        #region IDtmOnlineParameter Members

        /// <summary>
        /// Download and upload carry the host's invokeId unchanged, so the engine's reply can refer
        /// to the same request.
        /// </summary>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            if (dtm != null)
            {
                return ((IDtmOnlineParameter)dtm).DownloadRequest(
                    invokeId, 
                    parameterPath);
            }
            return false;
        }

        public bool UploadRequest(string invokeId, string parameterPath)
        {
            if (dtm != null)
            {
                return ((IDtmOnlineParameter)dtm).UploadRequest(
                    invokeId, 
                    parameterPath);
            }
            return false;
        }

        /// <summary>
        /// This public CancelAction serves IDtmOnlineParameter; hardware identification has its own
        /// explicit one below.
        /// </summary>
        public bool CancelAction(string invokeId)
        {
            if (dtm != null)
            {
                return ((IDtmOnlineParameter)dtm).CancelAction(invokeId);
            }
            return false;
        }

        #endregion
        #region IDtmActiveXInformation Members

        /// <summary>
        /// The answer comes from the engine, whose UI loader Init sets up with the GenericControl
        /// and SmallGenericControl types and GUIDs.
        /// </summary>
        public string GetActiveXGuid(string functionCall)
        {
            if (dtm != null)
            {
                return ((IDtmActiveXInformation)dtm).GetActiveXGuid(functionCall);
            }
            return "";
        }

        public string GetActiveXProgId(string functionCall)
        {
            if (dtm != null)
            {
                return ((IDtmActiveXInformation)dtm).GetActiveXProgId(functionCall);
            }
            return "";
        }

        #endregion
        #region IDtmChannel Members

        /// <summary>
        /// Null when Init has not yet created bo.
        /// </summary>
        public IFdtChannelCollection GetChannels()
        {
            if (dtm != null)
            {
                return ((IDtmChannel)dtm).GetChannels();
            }
            return null;
        }

        #endregion
        #region UCOMIPersist Member
        /// <summary>
        /// Needs no engine, so the host can ask for the class before Init. The Guid constructor
        /// accepts the braced form that classId uses.
        /// </summary>
        public void GetClassID(out Guid pClassID)
        {
            pClassID = new Guid(this.classId);
        }
        #endregion
        #region UCOMIPersistPropertyBag Member

        /// <summary>
        /// The property-bag Load and Save that follow are empty as well, so the property-bag path
        /// carries no engine state. Only the stream members below reach bo.
        /// </summary>
        public void InitNew()
        {
        }

        public void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog)
        {
        }

        public void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
        }
        #endregion
        #region UCOMIPersistStreamInit
        public void GetSizeMax(out long pcbSize)
        {
            // A fixed bound reported to the host, not computed from the state bo holds.
            pcbSize = 100000;
        }

        public int IsDirty()
        {
            // For IsDirty, S_OK means there are unsaved changes, so the host always treats this
            // proxy as needing a save.
            return 0; //S_OK
        }

        /// <summary>
        /// Stream loading and saving reach bo only; before Init nothing is read or written.
        /// </summary>
        public void Load(UCOMIStream pStm)
        {
            // Checks bo rather than dtm; after a successful Init the two refer to the same object.
            if (bo != null)
            {
                UCOMIPersistStreamInit pPersistStream = bo;
                if (pPersistStream != null)
                {
                    pPersistStream.Load(pStm);
                }
            }
        }

        public void Save(UCOMIStream pStm, bool fClearDirty)
        {
            if (bo != null)
            {
                UCOMIPersistStreamInit pPersistStream = bo;
                if (pPersistStream != null)
                {
                    pPersistStream.Save(pStm, fClearDirty);
                }
            }
        }

        #endregion
        #region IDtmBo Member

        /// <summary>
        /// Steps run in a fixed order: create the engine, set its UI loader, publish it in all
        /// three fields, and only then call its Init.
        /// </summary>
        public void Init(string ProgId)
        {
            // Cleared first so that a failed construction does not leave an earlier bo in place.
            bo = null;
            Debug.Write("+DtmMainProxy Init");
            try
            {
                // DtmBo gets the folder holding this assembly as its base directory.
                bo = new DtmBo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
                // These type names and GUIDs must match the GuidAttribute values on
                // DnControl.GenericControl and DnControl.SmallGenericControl. The loader is set
                // before dtmBo.Init runs.
                bo.SetUiLoader("DnControl.GenericControl", "F0CAE467-AE43-4A3E-B6DA-0C62E38E20B3", "DnControl.SmallGenericControl", "F0CAE488-AE43-4A3E-B6DA-0C62E38E20B3");
                // dtm and dtmBo refer to the same object, so every forward and callback reaches
                // one engine.
                dtm = bo;
                dtmBo = bo;
            }
            catch (Exception ex)
            {
                Debug.Write("Error:" + ex.Message);
                // All three fields are cleared together, so the guarded forwards go back to their
                // defaults instead of reaching an engine that was only partly built.
                bo = null;
                dtm = null;
                dtmBo = null;
                // Rethrown with its original stack, so the host sees that Init failed.
                throw;
            }
            // This call is outside the try. If it throws, the exception reaches the caller and bo,
            // dtm and dtmBo still refer to the new engine.
            dtmBo.Init(ProgId);
 
            Debug.Write("-DtmMainProxy Init");
        }

        /// <summary>
        /// The string result from the engine is discarded.
        /// </summary>
        public void CallbackMessageVoid(string messageType, string messageData)
        {
            CallbackMessageString(messageType, messageData);
        }

        /// <summary>
        /// Not guarded; requires Init to have set dtmBo.
        /// </summary>
        public string CallbackMessageString(string messageType, string messageData)
        {
            return dtmBo.CallbackMessageString(messageType, messageData);
        }

        /// <summary>
        /// The control is handed straight to the engine with its invokeId; the proxy keeps no
        /// record of which controls are registered.
        /// </summary>
        public bool CallbackRegisterGui(string invokeId, string applicationId, VVO.EddDtmSuite.Runtime.IDtmGui control)
        {
            Debug.Write("DtmMainProxy::RegisterGui "+invokeId);
            return dtmBo.CallbackRegisterGui(invokeId, applicationId, control);
        }

        /// <summary>
        /// The result is captured before returning, but nothing is done with it on this side.
        /// </summary>
        public bool CallbackUnRegisterGui(string invokeId)
        {
            Debug.Write("DtmMainProxy::UnRegisterGui");
            bool result =  dtmBo.CallbackUnRegisterGui(invokeId);
            return result;
        }

        public IFdtContainer FdtContainer
        {
            // Answers with the engine's container, not the one Environment stored on the proxy.
            // Like the other callback members, it needs Init to have set dtmBo.
            get { return dtmBo.FdtContainer; }
        }
        #endregion
        #region IDtmCore Member

        /// <summary>
        /// A control's private message goes to the engine as a callback message; before Init the
        /// answer is an empty string.
        /// </summary>
        public string SendPrivateMessage(string messageType, string messageData)
        {
            // GenericControl.InitInvoke casts its dtm to IDtmCore and asks for GetProgId this way.
            // Through this proxy, that question becomes a callback message to the engine, guarded
            // unlike CallbackMessageString.
            if (dtmBo != null)
            {
                return dtmBo.CallbackMessageString(messageType, messageData);
            }
            return "";
        }
        #endregion
        #region IDtmOnlineDiagnosis
        /// <summary>
        /// Compare exists on IDtmOnlineDiagnosis and IDtmDiagnosis with different return types, so
        /// both are implemented explicitly.
        /// </summary>
        string IDtmOnlineDiagnosis.Compare()
        {
            if (dtm != null)
            {
                return ((IDtmOnlineDiagnosis)dtm).Compare();
            }
            return "";
        }
        /// <summary>
        /// Returns the engine's status string unchanged, or an empty string before Init.
        /// </summary>
        public string GetDeviceStatus()
        {
            if (dtm != null)
            {
                return ((IDtmOnlineDiagnosis)dtm).GetDeviceStatus();
            }
            return "";
        }
        #endregion
        #region IDtmDocumentation
        /// <summary>
        /// The functionCall string goes to the engine without being parsed here.
        /// </summary>
        public string GetDocumentation(string functionCall)
        {
            if (dtm != null)
            {
                return ((IDtmDocumentation)dtm).GetDocumentation(functionCall);
            }
            return "";
        }
        #endregion
        #region IDtmSingleDeviceDataAccess
        /// <summary>
        /// CancelRequest belongs to single-device data access and is a separate member from either
        /// CancelAction.
        /// </summary>
        public bool CancelRequest(string invokeId)
        {
            if (dtm != null)
            {
                return ((IDtmSingleDeviceDataAccess)dtm).CancelRequest(invokeId);
            }
            return false;
        }
        /// <summary>
        /// The void request members below return nothing to the host, so a request made before Init
        /// simply has no effect.
        /// </summary>
        public void ItemListRequest(string invokeId)
        {
            if (dtm != null)
            {
                ((IDtmSingleDeviceDataAccess)dtm).ItemListRequest(invokeId);
            }
        }
        public void ReadRequest(string invokeId, string itemSelectionList)
        {
            if (dtm != null)
            {
                ((IDtmSingleDeviceDataAccess)dtm).ReadRequest(invokeId, itemSelectionList);
            }
        }
        public void WriteRequest(string invokeId, string itemList)
        {
            if (dtm != null)
            {
                ((IDtmSingleDeviceDataAccess)dtm).WriteRequest(invokeId, itemList);
            }
        }
        #endregion
        #region IDtmSingleInstanceAccess
        /// <summary>
        /// Single-instance access answers synchronously with a string; before Init each of these
        /// returns an empty string.
        /// </summary>
        public string GetItemList()
        {
            if (dtm != null)
            {
                return ((IDtmSingleInstanceDataAccess)dtm).GetItemList();
            }
            return "";
        }
        public string Read(string itemSelectionList)
        {
            if (dtm != null)
            {
                return ((IDtmSingleInstanceDataAccess)dtm).Read(itemSelectionList);
            }
            return "";
        }
        public string Write(string itemList)
        {

            if (dtm != null)
            {
                return ((IDtmSingleInstanceDataAccess)dtm).Write(itemList);
            }
            return "";
        }
        #endregion
        #region IDtm2 Member
        /// <summary>
        /// Unlike Environment, Environment2 does not store the container on the proxy, so the
        /// container field keeps only the value from the older call.
        /// </summary>
        public bool Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            if (dtm != null)
            {
                return ((IDtm2)dtm).Environment2(systemTag, container, frameInfo);
            }
            return false;
        }
        #endregion
        #region IDtmDiagnosis Members

        /// <summary>
        /// Boolean Compare for IDtmDiagnosis; the string one above serves IDtmOnlineDiagnosis.
        /// </summary>
        bool IDtmDiagnosis.Compare()
        {
            if (dtm != null)
            {
                return ((IDtmDiagnosis)dtm).Compare();
            }
            return false;
        }
        #endregion
        #region IDtm2 Member


        /// <summary>
        /// The label reaches the engine only; the proxy does not keep it, so one set before Init is
        /// lost.
        /// </summary>
        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            if (dtm != null)
            {
                return ((IDtm2)dtm).SetSystemGuiLabel(systemGuiLabel);
            }
            return false;
        }


	#endregion
	#region IDtmInformation2 Member

	/// <summary>
	/// Both the request and the protocol id are passed on unchanged.
	/// </summary>
	public string GetDeviceIdentificationInformation(string request, string protocolId)
	{
	    if (dtm != null)
	    {
		return ((IDtmInformation2)dtm).GetDeviceIdentificationInformation(request, protocolId);
	    }
	    return "";
	}
	#endregion
	#region IDtmDiagnosis Members

        /// <summary>
        /// InitCompare, ReleaseCompare and Verify forward to IDtmDiagnosis on dtm in the same way
        /// as the boolean Compare, answering false before Init.
        /// </summary>
        public bool InitCompare(string systemTag)
        {
            if (dtm != null)
            {
                return ((IDtmDiagnosis)dtm).InitCompare(systemTag);
            }
            return false;
        }

        public bool ReleaseCompare()
        {
            if (dtm != null)
            {
                return ((IDtmDiagnosis)dtm).ReleaseCompare();
            }
            return false;
        }

        public bool Verify()
        {
            if (dtm != null)
            {
                return ((IDtmDiagnosis)dtm).Verify();
            }
            return false;
        }

        #endregion
	#region IDtmHardwareIdentification Members

        /// <summary>
        /// Explicit so that hardware-identification cancels go to IDtmHardwareIdentification on dtm
        /// rather than to the online-parameter CancelAction.
        /// </summary>
        bool IDtmHardwareIdentification.CancelAction(string invokeId)
        {
            if (dtm != null)
            {
                return ((IDtmHardwareIdentification)dtm).CancelAction(invokeId);
            }
            return false;
        }

        /// <summary>
        /// Being explicit, ScanHardwareRequest can only be called through an
        /// IDtmHardwareIdentification reference. Before Init it answers false.
        /// </summary>
        bool IDtmHardwareIdentification.ScanHardwareRequest(string invokeId, string request)
        {
            if (dtm != null)
            {
                return ((IDtmHardwareIdentification)dtm).ScanHardwareRequest(invokeId, request);
            }
            return false;
        }

        #endregion
    }
}
