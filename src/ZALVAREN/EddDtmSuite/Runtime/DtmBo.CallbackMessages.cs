/*
 * Dispatches string-keyed messages from the UI clients and from the frame's VVO functions to the
 * state of this DTM object, and answers each one with a string. That state is the offline instance
 * data in devData, the online values, the context, the lock, the running jobs and the
 * communication channel. Read and write of persisted data arrive as numbered steps:
 * ReadProperties0 replaces devData before ReadPropertiesEnd marks it saved, and WriteProperties0
 * stamps the version before WritePropertiesEnd releases the lock and raises OnParameterChanged.
 * CallbackRegisterGui and CallbackUnRegisterGui keep uiClientList, the GUI lock bit and a pending
 * open request in step. The send helpers push changes to every registered client.
 */
using System;
using System.Diagnostics;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

using Communication;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// Main Class of ZALVAREN EDD DTM-Suite
    public partial class DtmBo : Jigfdt.Fdt100.IDtm,
        Jigfdt.Fdt100.IDtmInformation,
        Jigfdt.Fdt100.IFdtEvents,
        Jigfdt.Fdt100.IDtmParameter,
        Jigfdt.Fdt100.IDtmActiveXInformation,
        Jigfdt.Fdt100.IDtmOnlineParameter,
        Jigfdt.Fdt100.IDtmChannel,
        Jigfdt.COMInterop.UCOMIPersist,
        Jigfdt.COMInterop.UCOMIPersistPropertyBag,
        Jigfdt.COMInterop.UCOMIPersistStreamInit,
        VVO.EddDtmSuite.Runtime.IDtmBo,
        Jigfdt.Fdt100.IDtmOnlineDiagnosis,
        Jigfdt.Fdt100.IDtmDocumentation,
        Jigfdt.Fdt100.IDtmSingleDeviceDataAccess,
        Jigfdt.Fdt100.IDtmSingleInstanceDataAccess,
        Jigfdt.Fdt100.IDtm2,
        Jigfdt.Fdt100.IDtmInformation2,
        Jigfdt.Fdt100.IDtmDiagnosis,
        Jigfdt.Fdt100.IDtmHardwareIdentification
    {
        #region sendCallbackMessages

        /// callback message from DtmUi

        private string callbackMessageString(string messageType, string messageData)
        {
            // Cases that only break leave this empty string as the answer, while several cases
            // return directly and never reach the final return.
            string result = "";

            // messageType is matched exactly and case-sensitively; an unmatched type falls to the
            // default branch and is answered with an empty string.
            switch (messageType)
            {
                case "GetOfflineData":
                    // Answers with the current offline instance data and changes nothing.
                    result = devData.Serialize();
                    break;

                case "GetOnlineData":
                    // Online values come from onlineData, which is kept apart from the offline
                    // instance data in devData.
                    result = onlineData.Serialize();
                    break;

                case "SetOfflineData":
                    // The UI sends its edited variables, and Merge folds them into the existing
                    // devData instead of replacing it. The channel check, the save request and the
                    // broadcast then run in that order, so the frame and the UIs see the merged
                    // state.
                    devData.Merge(InstanceVariables.DeSerialize(messageData));
                    CheckChannelConfigChanges();
                    FdtSaveRequest();
                    sendInstanceDataChanged();
                    result = "1";
                    break;

                case "GetContext":
                    // The context is serialized whole, so it carries the language, user level and
                    // service record values that the cases below set.
                    result = context.Serialize();
                    break;

                case "ChangeDeviceType":
                    // changeDeviceType switches the instance to the type in messageData; the save
                    // request and the SetInstanceData broadcast follow so the frame persists the
                    // change and the UIs receive the new data.
                    changeDeviceType(messageData);
                    FdtSaveRequest();
                    sendInstanceDataChanged();
                    result = "1";
                    break;

                case "ChangePoint24":
                    // Same path as ChangeDeviceType, with the extra second argument passed through
                    // to changeDeviceType.
                    changeDeviceType(messageData, "P3");
                    FdtSaveRequest();
                    sendInstanceDataChanged();
                    result = "1";
                    break;

                case "ChangeMet391Sil":
                    // messageData goes unchanged to changeMet391Sil; the data is then saved and
                    // broadcast like the other change cases.
                    changeMet391Sil(messageData);
                    FdtSaveRequest();
                    sendInstanceDataChanged();
                    result = "1";
                    break;

                case "ChangeLanguage":
                    // The id is kept as a string in the context but parsed as an int for the
                    // dictionary, so messageData must be a decimal integer; int.Parse throws
                    // otherwise, after the context already holds the new id.
                    context.LanguageId = messageData;
                    dictionary.ChangeLanguage(int.Parse(messageData));
                    // The function list and the context are resent so open UIs receive them in the
                    // new language.
                    functions.SendOnFunctionsChanged();
                    sendContextChanged();

                    // update JobData in Vic3 and P3 Online
                    updateDynValJobData(onlineData);
                    break;

                case "SetZalvarenService":
                    // Any value other than the exact string "0" selects ServiceEbene1, so "1" or
                    // "" both switch to the service level.
                    if (messageData != "0")
                    {
                        context.DtmUser = DtmContext.DtmUsers.ServiceEbene1;
                    }
                    else
                    {
                        context.DtmUser = DtmContext.DtmUsers.Kunde;
                    }

                    // The changed user level reaches every registered UI inside the serialized
                    // context.
                    sendContextChanged();
                    break;

                case "SetBlePin":
                    // The PIN is forwarded only when the active channel is the BLE handler; for
                    // any other channel type the message is ignored and "" is returned.
                    ChannelHandlerBleCommunicationNew channelBleComm = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
                    if (channelBleComm != null)
                    {
                        channelBleComm.SetBleAutentificationPin(messageData);
                    }
                    break;

                case "GetCsrBlePinData":
                    // When the dialog variable is missing the case breaks and the caller gets an
                    // empty string.
                    InstanceVariable ivBleData = devData.GetVariable("BlePinDialogMessage");
                    if (ivBleData != null) return ivBleData.ValueStr;
                    break;

                case "SetPasswordPsk":
                    // Same pattern as the BLE PIN: the key is forwarded only to an Ethernet
                    // channel handler and ignored for any other channel.
                    ChannelHandlerEthernetCommunication channelComm = communicationDtmChannel as ChannelHandlerEthernetCommunication;
                    if (channelComm != null)
                    {
                        channelComm.SetAutentificationPsk(messageData);
                    }
                    break;

                case "GetCsrPasswordPskData":
                    // A missing PasswordPskDialogMessage variable gives an empty answer.
                    InstanceVariable ivPskData = devData.GetVariable("PasswordPskDialogMessage");
                    if (ivPskData != null) return ivPskData.ValueStr;
                    break;


                case "GetPasswordInputboxData":
                    // called from CSR UI to get data
                    result = passwordInputBoxData;
                    break;

                case "SetPasswordInputboxData":
                    // called from CSR UI to set data
                    passwordInputBoxData = messageData;
                    // data changed
                    if (commServer != null)
                    {
                        // The data is stored before it is parsed, so it is kept even if parsing
                        // fails. It must be XML with a PasswordInputBox root carrying a state
                        // attribute; without them the chained calls throw.
                        XmlDocument d = new XmlDocument();
                        d.LoadXml(passwordInputBoxData);
                        // Only the three state values below forward the stored XML to the
                        // communication server, all in the same way; any other state is stored
                        // without being forwarded.
                        switch (d.SelectSingleNode("/PasswordInputBox").Attributes.GetNamedItem("state").Value)
                        {
                            case "inputDone":
                                commServer.SendPasswordWindowResponse(passwordInputBoxData);
                                break;

                            case "canceled":
                                commServer.SendPasswordWindowResponse(passwordInputBoxData);
                                break;

                            case "windowIsOpen":
                                commServer.SendPasswordWindowResponse(passwordInputBoxData);
                                break;
                        }
                    }
                    break;

                case "SetServiceRecord":
                    // Only the exact string "True" selects online; "true" or any other value
                    // selects offline.
                    if (messageData == "True")
                    {
                        context.ServiceRecordState = DtmContext.ServiceRecordStates.online;
                    }
                    else
                    {
                        context.ServiceRecordState = DtmContext.ServiceRecordStates.offline;
                    }

                    sendContextChanged();
                    break;

                case "SetServiceRecordFile":
                    // The file name is stored and broadcast as given; nothing checks it here.
                    context.ServiceRecordFileName = messageData;
                    sendContextChanged();
                    break;

                case "NewCommJob":
                    // The request XML becomes a JobRequestData for newCommJob, whose bool result
                    // is mapped to "1" or "0".
                    JobRequestData rd = JobRequestData.DeSerialize(messageData);
                    if (newCommJob(rd))
                    {
                        result = "1";
                    }
                    else
                    {
                        result = "0";
                    }
                    break;

                case "SetCommJobData":
                    // The answer is always "1" once updateJobParameter returns.
                    updateJobParameter(messageData);
                    result = "1";
                    break;

                case "CancelCommJob":
                    // Cancelling uses the same request format and the same "1"/"0" mapping as
                    // NewCommJob.
                    JobRequestData rd2 = JobRequestData.DeSerialize(messageData);
                    if (cancelCommJob(rd2))
                    {
                        result = "1";
                    }
                    else
                    {
                        result = "0";
                    }
                    break;

                case "CheckForRunningGui":
                    // Counts registered clients whose AppId equals messageData; two windows with
                    // the same id give "2", none gives "0".
                    int c = 0;
                    foreach (uiClient uic in uiClientList)
                    {
                        if (uic.AppId == messageData) //if the Gui was opened from the same Browser
                        {
                            c++;
                        }
                    }
                    result = c.ToString();
                    break;

                case "GetRunningGuiList":
                    // Builds a comma-terminated list of all client ids, so ids "1" and "12" give
                    // "1,12," and an empty list gives "".
                    string gui = "";
                    foreach (uiClient uic in uiClientList)
                    {
                        gui += uic.AppId + ",";
                    }
                    result = gui;
                    break;

                case "RequestLock":
                    // Asks fdtLock for the GUI lock source and reports "1" when it is granted, "0"
                    // otherwise.
                    if (fdtLock.GetLock(FdtLock.LockSrc.lockedByGUI) == true)
                    {
                        result = "1";
                    }
                    else
                    {
                        result = "0";
                    }
                    break;

                case "CheckOutAssiData":
                    // Without an earlier SetAssiData there is no assistant data, and the check-out
                    // answers with an empty string.
                    if (assiData != null)
                    {
                        result = assiData.CheckOutData();
                    }
                    else
                    {
                        result = "";
                    }
                    break;

                case "CheckInAssiData":
                    if (assiData != null)
                    {
                        // After check-in the data is forwarded only to clients with AppId 1 or 12.
                        // Every client's AppId must parse as an int, or int.Parse throws inside
                        // the loop.
                        assiData.CheckInData(messageData);

                        foreach (uiClient uic in uiClientList)
                        {
                            if (int.Parse(uic.AppId) == 1 || int.Parse(uic.AppId) == 12)
                                uic.Ui.CallbackMessageVoid("CheckInAssiData", messageData);
                        }
                    }
                    break;

                case "SetAssiData":
                    // Each SetAssiData replaces any previous assistant data with a new object
                    // initialised from messageData.
                    assiData = new AssiData();
                    assiData.Init(messageData);
                    break;

                case "SequentialOpenUiRequest":
                    // The root element must carry a numeric functionId attribute, which is cast to
                    // a FunctionID.
                    XmlDocument requestDoc = new XmlDocument();
                    requestDoc.LoadXml(messageData);
                    openApplicationRequest.FunctionId = (DtmFunctions.FunctionID)int.Parse(requestDoc.DocumentElement.GetAttribute("functionId"));
                    // The whole XML is kept for OpenUiRequestInfo, and CallbackUnRegisterGui moves
                    // the state set below to active once a UI closes.
                    openApplicationRequest.RequestInfo = requestDoc.OuterXml;
                    // waiting for running gui to close
                    openApplicationRequest.State = OpenApplicationRequest.openApplicationRequestState.waitingForCloseUi;
                    break;

                case "OpenUiRequestInfo":
                    // The request info is handed out only once: it is cleared right after being
                    // read, so a second call returns an empty string.
                    result = openApplicationRequest.RequestInfo;
                    // deactivate, DtmVic3/Vic3.js checks for valid XML
                    openApplicationRequest.RequestInfo = "";
                    break;

                #region IDtmInformation.ReadStep2Method

                case "ReadProperties0":
                    // The first read step replaces devData entirely with the deserialized
                    // variables, then copies SubDeviceType into the context as the device type id.
                    devData = InstanceVariables.DeSerialize(messageData);
                    if (devData == null)
                    {
                        Debug.WriteLine("DtmBo -> Error: invalid data" + messageData);
                    }
                    context.DeviceTypeId = devData.GetVariable("SubDeviceType").ValueStr;
                    break;

                case "ReadProperties1":
                    // This read step does nothing and answers with an empty string.
                    break;

                case "ReadPropertiesEnd":
                    // The last read step marks the DTM as created from existing data, and
                    // Persistent 1 makes the loaded data count as saved.
                    context.DtmState = FdtTypes.FdtStates.existing_created;
                    devData.Persistent = 1;
                    break;

                case "ReadPropertiesOld0":
                    // Old-format data goes into a separate ImportInstanceDataV1 object, not
                    // devData; only its device type id is copied into the context here.
                    oldDeviceData = new ImportInstanceDataV1();
                    oldDeviceData.SetXmlData(messageData);
                    context.DeviceTypeId = oldDeviceData.DeviceTypeId;
                    break;

                case "ReadPropertiesOld1":
                    break;

                #endregion

                #region IDtmInformation.WriteStep2Method

                case "WriteProperties0":
                    // The running DTM version is stamped into DTMVersionLastSave before
                    // serializing, so the saved data records which version wrote it.
                    devData.GetVariable("DTMVersionLastSave").ValueStr = context.DtmVersion;

                    result = devData.Serialize();
                    break;

                case "WriteProperties1":
                    // The second write step stores a freshly built InstanceVariables(true)
                    // serialization, not devData.
                    result = new InstanceVariables(true).Serialize();
                    break;

                case "WriteProperties2":
                case "WriteProperties3":
                case "WriteProperties4":
                case "WriteProperties5":
                case "WriteProperties6":
                case "WriteProperties7":
                case "WriteProperties8":
                case "WriteProperties9":
                    // Steps 2 to 9 have nothing to write and only acknowledge with "1".
                    result = "1";
                    break;

                case "WritePropertiesEnd":
                    // Persistent 0 means unsaved changes. The flag is captured before the reset,
                    // so OnParameterChanged below fires only when this save persisted changes.
                    bool wasDirty = false;
                    if(devData.Persistent.Equals(0))
                        wasDirty = true;
                    devData.Persistent = 1;
                    // The UIs get the new persistence state before the lock is handled.
                    sendPersistenceChanged();

                    // unlock data if any
                    if (fdtLock.LockedBy == 0) //if frame lock
                    {
                        // When any lock source bit, such as lockedByGUI, is set in LockedBy, the
                        // data is not unlocked here. A failed unlock is reported to the frame as
                        // an error message, and the save still completes.
                        bool done = fdtLock.UnlockData();
                        if (!done)
                            context.SpecificFunctionContext.DtmEvents.OnErrorMessage(context.DtmSystemTag, "UnlockData" + " failed");
                    }

                    // add audit trail entry
                    auditTrailManager.EndSession(devData);

                    // call callback method OnParameterChanged, if any
                    try
                    {
                        // Errors from the frame callback are only logged, so a failing container
                        // does not break the save sequence.
                        if (wasDirty)
                        {
                            Debug.WriteLine("DtmBo ->DtmEvents.OnParameterChanged This:" + context.DtmSystemTag + " State:" + devData.Persistent);
                            // The frame receives the full serialized devData along with the change
                            // notification.
                            context.SpecificFunctionContext.DtmEvents.OnParameterChanged(context.DtmSystemTag, devData.Serialize());
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("DtmBo ->DtmEvents.OnParameterChanged Error:" + ex.Message);
                    }
                    break;

                #endregion

                #region IVVOParent_VVOFunction



                case "IVVOParent_VVOFunction_get_parameters":
                    // The private parameters are gathered from devData and the context by
                    // FdtVariablesHandler and returned as its string.
                    result = FdtVariablesHandler.GetPrivateParameters(devData, context);
                    break;

                case "IVVOParent_VVOFunction_set_parameters":
                    bool change = false;
                    bool doDone = false;
                    Debug.WriteLine(messageData, "IVVOParent_VVOFunction_set_parameters");
                    // 1) update the outinstance without Write2
                    //    the private parameters are mixed with the "normal" device parameter
                    if (FdtVariablesHandler.SetPrivateParameters(messageData, context, devData, ref change, ref doDone, parList, dictionary))
                    {
                        // SetPrivateParameters returns false for rejected input, which gives "0".
                        // On success its ref flags pick the follow-up work: doDone triggers the
                        // address copy and reconnect, and change triggers the lock, save and
                        // broadcast.
                        if (doDone)
                        {
                            // Only these two device type ids look up the parent; for any other id
                            // the flow goes straight to the communication update.
                            if (context.DeviceTypeId == "160770" || context.DeviceTypeId == "35180")
                            {
                                uint pDevId, pDevRev;
                                string pSysTag;

                                // get info about the Host-Master in the PROTRAC-Branch
                                string parSysTag = ParentDtm.GetParentDtmSystemTag(context);
                                try
                                {
                                    // If the parent query throws, the three outputs fall back to
                                    // 0, 0 and "", so the address copy below still runs.
                                    ParentDtm.GetParentDtmDeviceTypeId(context, parSysTag, out pDevId, out pDevRev, out pSysTag);
                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + ex.Message + " in " + ex.Source);
                                    pDevId  = 0;
                                    pDevRev = 0;
                                    pSysTag = "";
                                }

                                // avoid write to the Host Master
                                if ((pDevRev == 240000) && (pSysTag == ""))
                                { 
                                }
                                else
                                {
                                    // The empty branch leaves the address alone when the parent
                                    // reports revision 240000 with an empty system tag. In every
                                    // other case TargetAddress is copied into the parameter that
                                    // the function set names as its Modbus address.
                                    DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                                    devData.GetVariable(functions.GetParNameModbusAddress()).ValueStr = devData.GetVariable("TargetAddress").ValueStr;
                                }
                            }
                            // 2) update the communication if needed
                            if (commServer != null)
                            {
                                // SetAddress takes the address from the updated devData, and
                                // Reconnect follows it.
                                commServer.SetAddress(devData);
                                commServer.Reconnect();
                            }
                        }
                        // next: Write2 / updateReceived if data is changed
                        if (change)
                        {
                            // lock if not locked yet
                            if (fdtLock.DataLocked == false) fdtLock.GetLock();
                            // additional code to indicate HW issues of
                            // this device, e.g. for pressure measurement ranges to indicate spare electronics / Plugin
                            InstanceVariable iv = devData.GetVariable("IsSpareElectronics");
                            // A missing IsSpareElectronics variable leaves the online info
                            // unchanged; a value of 1 sets it, and any other value clears it.
                            if (iv != null)
                            {
                                context.OnlineInfo.IsSpareElectronics = (iv.ValueInt == 1);
                            }
                            // Persistent 0 marks the data dirty, which later makes
                            // WritePropertiesEnd raise OnParameterChanged.
                            devData.Persistent = 0;
                            CheckChannelConfigChanges();
                            FdtSaveRequest();
                            sendInstanceDataChanged();
                        }
                        // The frame-facing functions answer "-1" for success and "0" for failure,
                        // unlike the UI messages above, which use "1".
                        result = "-1";
                    }
                    else
                    {
                        result = "0";
                    }
                    break;

                case "IVVOParent_VVOFunction_set_plattform":
                    // A platform change is accepted only when the device supports platforms. The
                    // type is reloaded only if the platform differs from the current one, so
                    // repeating the same value returns "-1" without saving.
                    if (deviceInfos.PlattformSupport)
                    {
                        if (context.Plattform != messageData)
                        {
                            // The new platform string itself is passed to changeDeviceType as the
                            // type.
                            changeDeviceType(messageData);
                            FdtSaveRequest();
                            sendInstanceDataChanged();
                        }
                        result = "-1";
                    }
                    else
                        result = "0";
                    break;

                case "IVVOParent_VVOFunction_set_sil_mode":
                    // Unlike ChangeMet391Sil from the UI, this path neither requests a save nor
                    // broadcasts.
                    changeMet391Sil(messageData);
                    result = "-1";
                    break;

                case "IVVOParent_VVOFunction_get_instance_data_xml":
                    result = devData.Serialize();
                    break;

                case "IVVOParent_VVOFunction_set_instance_data_xml":
                    InstanceVariables input = InstanceVariables.DeSerialize(messageData);
                    // Merged like SetOfflineData, but without the channel check or save request;
                    // only the broadcast follows.
                    devData.Merge(input);
                    sendInstanceDataChanged();
                    result = "-1";
                    break;

                case "IVVOParent_VVOFunction_is_suite_dtm":
                    // Fixed answers: this object always reports itself as a suite DTM and always
                    // reports the mode switch as unsupported.
                    result = "-1";
                    break;

                case "IVVOParent_VVOFunction_chk_async_i2c_mode_switch_supported":
                    result = "0";
                    break;

                case "IVVOParent_VVOFunction_PACTwareDirectMode":
                    context.PactwareDirectMode = (messageData == "1");  // 1 = direct procedure call without PACTwareBrowser
                    Debug.WriteLine("DtmBo IVVOParent_VVOFunction(PACTwareDirectMode) " + messageData);
                    break;

                case "IVVOParent_VVOFunction_open_update_ui":
                    // IsApl picks, for the current device type, which update function opens; the
                    // answer is empty.
                    if( P3Functions.IsApl(context.DeviceTypeId) )
                        FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenDeviceUpdateApl, context);
                    else
                        FdtUiFunctions.ShowFdtUi(DtmFunctions.FunctionID.zalvarenDeviceUpdate, context);
                    break;

                    // Scan & add children (child = scan & add device/dtm in the bus/network)
                case "GetChildList":
                    // Without a stored child list, a temporary ChildDtmList is built for the
                    // context and its XML is returned; otherwise the stored list is refreshed from
                    // offline data first.
                    if (childList == null)
                    {
                        ChildDtmList childList = new ChildDtmList(context, "");
                        return childList.GetXmlList();
                    }
                    else
                    {
                        childList.UpdateOfflineChildlist();
                        return childList.GetXmlList();
                    }

                case "GetChildAndSelfList":
                    string result_child = "";
                    if (childList == null)
                    {
                        ChildDtmList childList = new ChildDtmList(context, "");
                        result_child = childList.GetXmlList();
                        // In the null case the temporary list adds this DTM's own entry, and the
                        // result returns immediately.
                        return childList.AddThis(result_child, context, devData);
                    }
                    else
                    {
                        childList.UpdateOfflineChildlist();
                        result_child = childList.GetXmlList();
                    }
                    // Uses the field; the null case has already returned above.
                    return childList.AddThis(result_child, context, devData);

                case "OnChildAddressChanged":       // changed message from the child DRV to know if the bus scanner is still open
                    // Uses the stored child list, then relays the message to every registered UI.
                    childList.UpdateOfflineChildlist();
                    sendGeneralMessage("OnChildAddressChanged", messageData);
                    break;

                case "GetBusType":
                    // Measuring type proTrac takes precedence over the id table below; the other
                    // listed ids map to a bus name, and unknown ids give "".
                    ZalvarenSubDeviceId vsDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    if (vsDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                    {
                        return "PROTRAC_BUS";
                    }
                    switch (context.DeviceTypeId)
                    {
                        case "160624":
                        case "160625":
                        case "160693":
                        case "160391":
                        case "161391":
                        case "162160":
                        case "162360":
                        case "162860":
                        case "160763":
                            return "HART";
                        case "160661":
                        case "160662":
                            return "WIRELESS_BUS_CR";
                        case "170611":
                        case "170621":
                            return "WIRELESS_BUS_RT";
                        case "170610":
                        case "170620":
                            return "HART";
                        case "160761":
                        case "160762":
                        case "160765":
                        case "160766":
                        case "160770":
                            return "I2C";
                        case "200000":
                            return "RS232";
                        case "210000":
                            return "TCPIP";
                        case "240000":
                            return "USB";
                        case "250000":
                            return "MODBUS_SL";
                        case "260000":
                            return "BLE";
                        case "160820":
                            return "HART";                         
                        default:
                            return "";
                    }

                case "FixBustype":
                    // Fixing the bus type is always acknowledged, and releasing it does nothing.
                    return "-1";

                case "ReleaseBustype":
                    break;

                case "ZalvarenScanAndAddRequest":
                    // The scan request goes to the first channel reference of this device; "1"
                    // means the frame accepted it, otherwise the answer is "".
                    if (fdtDtmParameters.CommChannel.StartDtmScanAddRequest(thisDeviceInfo.CommChannels[0].ChannelReference, "ScanAddByUserControl", "", false) == true)
                        return "1";
                    break;

                case "ZalvarenScanAndAddRequestCh2":
                    // Same request on the second channel reference, which requires the device to
                    // have at least two channels.
                    if (fdtDtmParameters.CommChannel.StartDtmScanAddRequest(thisDeviceInfo.CommChannels[1].ChannelReference, "ScanAddByUserControl", "", false) == true)
                        return "1";
                    break;

                case "IVVOParent_VVOFunction_scan_and_add_children_req":
                    // The scan-related frame functions answer with fixed values and start no scan
                    // here.
                    return "0";

                case "IVVOParent_VVOFunction_scan_and_add_terminated":
                    return "";

                case "IVVOParent_VVOFunction_get_scan_range":
                    return "";

                case "IVVOParent_VVOFunction_scan_progress_tick":
                    return "";

                case "IVVOParent_VVOFunction_scan_and_add_children_nothing_found_error_enabled":
                    return "1";

                case "GetParentDtmInfoXml":
                    // The parent info is fetched once and cached; later calls return the cached
                    // XML as long as it is not empty.
                    if (parentDtmInfoXml == "")
                    {
                        parentDtmInfoXml = ParentDtm.GetInfoXml(context);
                    }
                    return parentDtmInfoXml;

                case "StartComtestP3":
                    // Each call replaces comtest with a new application for the current context
                    // and starts it, then starts the timer.
                    comtest		= new ComtestApplication(context, thisDeviceInfo);
                    comtest.StartApplication();
                    startTimer();
                    break;

                case "ResetChangeCountersAndParameterStates":
                    // DtmMethodsBase runs the reset on an argument that bundles devData, the
                    // context and the dictionary; nothing is saved or broadcast here.
                    DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                    DtmMethodsBase.ResetChangeCountersAndParameterStates(arg);
                    break;

                case "ConnectedViaPB":
                    // Without a communication server the answer is "", which is distinct from "0"
                    // for not connected.
                    if (commServer != null)
                        return commServer.ConnectedViaPB() ? "1" : "0";
                    return "";

                case "ChkConnPtrSet":
                    // Both flags use the frame convention of "-1" for true and "0" for false.
                    return context.CommunicationPossible == true ? "-1" : "0";

                case "GetFdtAdminFlag":
                    return context.FdtAdminFlag == true ? "-1" : "0";

                case "GetFdtUserlevel":
                    // An unknown FdtUser asserts in debug builds but still answers
                    // planningEngineer.
                    switch (context.FdtUser)
                    {
                        case FdtTypes.FdtUsers.Observer:
                            return "observer";
                        case FdtTypes.FdtUsers.Operator:
                            return "operator";
                        case FdtTypes.FdtUsers.Maintenance:
                            return "maintenance";
                        case FdtTypes.FdtUsers.PlanningEngineer:
                            return "planningEngineer";
                        default:
                            Debug.Assert(false, "invalid FdtUser");
                            return "planningEngineer";
                    }


                // set flag for PollingThread to poll register 1,2 frequently or not
                case "UpdateDtmTrendRecord":
                    // Only the exact string "True" turns fast polling on; anything else turns it
                    // off.
                    if (messageData == "True") pollingFast = true; else pollingFast = false;
                    break;


                // added for analyzer (find correct instance)
                case "GetProgId":
                    return compatibleProgId.Id;

                case "GetPlatform":
                    // Answers "?" while no context exists.
                    if (context != null)
                    {
                        return context.Plattform;
                    }
                    else
                    {
                        return "?";
                    }

                case "GetBleConnections":
                    // Only the BLE handler can list connections; for other channels the answer is
                    // "".
                    ChannelHandlerBleCommunicationNew channelBle = communicationDtmChannel as ChannelHandlerBleCommunicationNew;
                    if (channelBle != null)
                        return channelBle.GetBleConnections();
                    break;

                //called every second from DtmUi timeOut
                case "SetNonSyncDynValUpdateTime":
                    int updateTime = 0;
                    // A non-numeric value is ignored and the previous refresh time is kept; any
                    // parsed value, including 0 or a negative number, is passed on unchanged.
                    if (int.TryParse(messageData, out updateTime))
                    {
                        context.SpecificFunctionContext.StartOptions.CyclicParameterRefreshTime = updateTime;
                    }
                    break;

                #endregion

                default:
                    // An unknown type is logged and answered with "", so a misspelled message type
                    // fails silently.
                    Debug.Write("unknown message: " + messageType);
                    break;
            }
            return result;
        }

        #endregion

        #region sendFdt121Messages

        public Jigfdt.Fdt100.IFdtContainer FdtContainer
        {
            // Reads the container through the context on each access instead of keeping its own
            // reference.
            get { return context.SpecificFunctionContext.FdtContainer; }
        }

        // t_BtmUiCallbackEvents callback 
        public bool CallbackRegisterGui(string invokeId, string applicationId, VVO.EddDtmSuite.Runtime.IDtmGui control)
        {
            // Registers a UI client and always returns true. The GUI lock is requested only for
            // the first client of a given applicationId, and every call adds a list entry, even
            // for a repeated invoke id.
            Debug.WriteLine("DtmBo.CallbackRegisterGui InvokeId:" + invokeId + " ApplId:" + applicationId + " |" + control.ToString() + "|" + control.GetType().ToString());
            bool onlyBhp = false;

            // An already registered client with the same AppId means the lock was requested
            // before, so a second window from that application does not request it again.
            foreach (uiClient uic in uiClientList)
            {
                if (uic.AppId == applicationId) //if the Gui was opened from the same Browser
                { 
                    onlyBhp = true;
                }
            }
            if (onlyBhp == false)
            {
                fdtLock.GetLock(FdtLock.LockSrc.lockedByGUI);
            }

            // store client ui in list
            uiClient ic = new uiClient();
            ic.Ui = control;
            ic.ID = invokeId;
            ic.AppId = applicationId;
            // The invoke id is the key CallbackUnRegisterGui later uses to find and remove this
            // entry.
            uiClientList.Add(ic);

            // signal onFunctionChanged to fdt frame
            try
            {
                // A failing frame callback is logged, and registration still succeeds.
                context.SpecificFunctionContext.DtmEvents.OnFunctionChanged(context.DtmSystemTag);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("+DtmBo ->DtmEvents.OnFunctionChanged Error:" + ex.Message);
            }
            return true;
        }

        // t_BtmUiCallbackEvents callback
        public bool CallbackUnRegisterGui(string invokeId)
        {
            Debug.WriteLine("DtmBo.CallbackUnRegisterGui InvokeId:" + invokeId);

            // An unknown invokeId gives null; the list then stays as it is, but the job cleanup,
            // the frame notifications and the request state update still run.
            uiClient ii = uiClientList.GetItemByID(invokeId);
            
            if (jobs != null) jobs.UnRegisterGui(invokeId); //still running?

            // remove client ui from list
            if (ii != null) uiClientList.Remove(ii);

            if (uiClientList.Count == 0)
            {
                // The GUI bit is cleared from LockedBy only when the last client is gone; other
                // lock source bits stay set.
                fdtLock.LockedBy &= ~(int)FdtLock.LockSrc.lockedByGUI;
            }

            Debug.Write("DtmBo -> OnApplicationClosed");
            // Each frame notification has its own try block, so a failure in OnApplicationClosed
            // does not stop OnFunctionChanged.
            try
            {
                context.SpecificFunctionContext.DtmEvents.OnApplicationClosed(invokeId);            
            }
            catch (Exception ex)
            {
                Debug.Write("DtmBo -> OnApplicationClosed failed " + ex.Message);
            }
            try
            {
                context.SpecificFunctionContext.DtmEvents.OnFunctionChanged(context.DtmSystemTag);
            }
            catch (Exception ex)
            {
                Debug.Write("DtmBo -> OnFunctionChanged failed " + ex.Message);
            }
            // A pending sequential open request becomes active when any UI unregisters, whichever
            // client it was.
            if (openApplicationRequest.State == OpenApplicationRequest.openApplicationRequestState.waitingForCloseUi)
            {
                openApplicationRequest.State = OpenApplicationRequest.openApplicationRequestState.active;
            }
            return true;
        }
        #endregion
        #region helper methodes
        #region events
        /// <summary>
        /// check if channels have to be changed
        /// </summary>
        private bool CheckChannelConfigChanges()
        {
            bool hasBeenChanged = false;

            // DeviceType=2 means that commchannel 1 has to be activated
            if (context.DeviceTypeId == "162860" || context.DeviceTypeId == "162360" || context.DeviceTypeId == "162160")
            {
                // Only the last character is checked: DeviceType "2" gives value 2 and enables
                // channel 1 if it was disabled, while "1" or "11" give value 1 and disable it.
                int value = devData.GetVariable("DeviceType").ValueStr.EndsWith("1") ? 1 : 2;
                if (thisDeviceInfo.CommChannels.Length > 1)
                {
                    // The channels list and the device info copy are set together so they stay in
                    // step; nothing changes when the state already matches.
                    if (thisDeviceInfo.CommChannels[1].IsEnabled && value == 1)
                    {
                        channels[1].IsEnabled = false;
                        thisDeviceInfo.CommChannels[1].IsEnabled = false;
                        hasBeenChanged = true;
                        Debug.WriteLine("Channels changed " + value);
                    }

                    else if (!thisDeviceInfo.CommChannels[1].IsEnabled && value == 2)
                    {
                        channels[1].IsEnabled = true;
                        thisDeviceInfo.CommChannels[1].IsEnabled = true;
                        hasBeenChanged = true;
                        Debug.WriteLine("Channels changed " + value);
                    }
                }
            }

            if (hasBeenChanged)
            {
                // The frame is told about a channel change only when a channel's enabled state
                // actually flipped.
                fdtDtmParameters.ChannelConfigChanged();
            }

            return hasBeenChanged;
        }

        /// send message to all uiClients
        private void sendGeneralMessage(string message, string messageData)
        {
            // Each send helper calls the registered clients in list order; an exception from one
            // client call stops the loop and reaches the caller.
            foreach (uiClient uic in uiClientList)
            {
                uic.Ui.CallbackMessageVoid(message, messageData);
            }
        }

        /// send context
        private void sendContextChanged()
        {
            foreach (uiClient uic in uiClientList)
            {
                uic.Ui.CallbackMessageVoid("ContextChanged", context.Serialize());
            }
        }

        /// send communication active
        private void sendCommunicationActive(int active)
        {
            foreach (uiClient uic in uiClientList)
            {
                uic.Ui.CallbackMessageVoid("CommunicationActive", active.ToString());
            }
        }

        /// send Persistence state
        private void sendPersistenceChanged()
        {
            foreach (uiClient uic in uiClientList)
            {
                // Persistent is sent in string form: 0 for unsaved data and 1 for saved data.
                uic.Ui.CallbackMessageVoid("SetPersistenceState", devData.Persistent.ToString());
            }
        }

        /// send InstanceData
        private void sendInstanceDataChanged()
        {
            // Serialized once and reused for all clients. The frame parameter handler and the
            // single-device parameter handler then get the same devData, and the timer is started.
            string data = devData.Serialize();
            foreach (uiClient uic in uiClientList)
            {
                uic.Ui.CallbackMessageVoid("SetInstanceData", data);
            }

            fdtDtmParameters.SetInstanceData(devData);
            singleDeviceParameterHandler.ParameterChanged(devData);

            startTimer();
        }

        /// send OnlineData
        private void sendOnlineDataChanged()
        {
            string data = onlineData.Serialize();
            foreach (uiClient uic in uiClientList)
            {
                uic.Ui.CallbackMessageVoid("SetOnlineData", data);
            }
        }

        void sendSingleDeviceParameterListChanged()
        {
            // The event is sent only when the container implements the single-device events
            // interface and the context has Fdt121Frame set; exceptions from the container are
            // traced and swallowed.
            Jigfdt.Fdt100.IDtmSingleDeviceDataAccessEvents singleDeviceAccessEvents = context.SpecificFunctionContext.FdtContainer as Jigfdt.Fdt100.IDtmSingleDeviceDataAccessEvents;

            if ((singleDeviceAccessEvents != null) && context.Fdt121Frame == true)
            {
                try
                {
                    singleDeviceAccessEvents.OnDeviceItemListChanged(context.DtmSystemTag);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message, "sendSingleDeviceParameterListChanged");
                }
            }
        }

        #endregion


        private void viewParameterAsXml()
        {
            // Dumps devData and onlineData as XML to two fixed file names under the DTM path.
            GenericSerialization.SaveObjectAsXml(devData, context.DtmPath + "\\_variablesIns.xml");
            GenericSerialization.SaveObjectAsXml(onlineData, context.DtmPath + "\\_variablesOnl.xml");
        }

        #endregion
    }
}
