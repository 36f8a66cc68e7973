/*
 * Builds and rebuilds the DTM's parameter handling for the current device type, and switches that
 * device type at runtime. initParametersHandler chooses bus-info, variable and channel handlers
 * from the type's fieldbus interface and type id. It wires their edit, topology and scan events
 * back to this object and fills the handler with type XML and version information. The
 * changeDeviceType overloads each resolve a new VvoDeviceTypeInfo by platform, by name or by
 * sub-device id, which may mean loading another TypeInfo XML file. They all end in one overload
 * that reloads parameter, device and transaction data, releases the old channels, calls
 * initParametersHandler again and notifies listeners. The remaining helpers map sub-device ids to
 * wrapper ProgIDs, read a user preference from the registry, ask the frame to save, and start or
 * stop the cyclic-jobs timer.
 */
#region

using System;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


#endregion

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public partial class DtmBo : IDtm, IDtmInformation, IFdtEvents, IDtmParameter, IDtmActiveXInformation,
        IDtmOnlineParameter, IDtmChannel, UCOMIPersist, UCOMIPersistPropertyBag, UCOMIPersistStreamInit,
        VVO.EddDtmSuite.Runtime.IDtmBo, IDtmOnlineDiagnosis, IDtmDocumentation, IDtmSingleDeviceDataAccess,
        IDtmSingleInstanceDataAccess, IDtm2, IDtmInformation2, IDtmDiagnosis, IDtmHardwareIdentification
    {
        /// <summary>
        /// Replaces fdtDtmParameters using thisDeviceInfo and the shared fields dictionary,
        /// context, parList and devData, so those must already hold the current type's data. It may
        /// also reassign childList and communicationDtmChannel, and it hands the caller-owned
        /// channels collection to every channel handler it creates.
        /// </summary>
        private void initParametersHandler()
        {
            // These three values are filled by reference in GetDeviceTypeXmlStructure near the end
            // and then copied into the handler.
            string typeXml = "";
            string descriptorId = "";
            string gsdFile = "";
            // Set only when fieldbus channels are created, and then it keeps the VvoChannelHandler
            // block further down from running in the same call.
            bool hasFdtDtmChannels = false;

            // A non-empty FieldbusInterface selects one of five bus-specific handler sets by
            // exact, case-sensitive comparison with "HART", "PB", "FF", "MODBUS_SL" or
            // "Bluetooth".
            if (thisDeviceInfo.FieldbusInterface != "")
            {
                if (thisDeviceInfo.FieldbusInterface == "HART")
                {
                    // HART, PB and FF each pass their own bus-info and channel handler to the
                    // four-handler constructor form.
                    fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                    new BusinfoHandlerHART(thisDeviceInfo, context),
                    new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                    new ChannelHandlerHART(thisDeviceInfo, context, devData, dictionary, parList));
                }

                if (thisDeviceInfo.FieldbusInterface == "PB")
                {
                    fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                    new BusinfoHandlerPB(thisDeviceInfo, context),
                    new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                    new ChannelHandlerPB(thisDeviceInfo, context, devData, dictionary, parList));

                }

                if (thisDeviceInfo.FieldbusInterface == "FF")
                {
                    fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                    new BusinfoHandlerFF(thisDeviceInfo, context),
                    new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                    new ChannelHandlerFF(thisDeviceInfo, context, devData, dictionary, parList));
                }

                if (thisDeviceInfo.FieldbusInterface == "MODBUS_SL")
                {
                    // Modbus passes a channel handler and an explicit null as the fifth argument.
                    fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                    new BusinfoHandlerMODBUS(thisDeviceInfo, context),
                    new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                    new ChannelHandlerModbus(thisDeviceInfo, context, devData, dictionary, parList),
                    null);
                }

                if (thisDeviceInfo.FieldbusInterface == "Bluetooth")
                {
                    // Bluetooth passes null for both channel arguments, so no bus-specific channel
                    // handler is supplied.
                    fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                                                                new BusinfoHandlerBluetooth(thisDeviceInfo, context),
                                                                new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                                                                null, null);
                }

                // create channel list
                if (thisDeviceInfo.fieldbusInformation != null)
                {
                    // ChannelInfo is the channel handler passed to the constructor above, and it
                    // creates the fieldbus channels on the shared collection.
                    hasFdtDtmChannels = true;
                    fdtDtmParameters.ChannelInfo.CreateFdtChannels(channels, this);
                    fdtDtmParameters.ChannelInfo.OnStartEdit += OnStartVariableEdit;
                    fdtDtmParameters.ChannelInfo.OnEndEdit += OnEndVariableEdit;
                }
                // Edits on every handler go to the same two callbacks, on both the fieldbus and
                // the no-fieldbus path.
                fdtDtmParameters.OnStartEdit += OnStartVariableEdit;
                fdtDtmParameters.OnEndEdit += OnEndVariableEdit;
            }
            else
            {
                // Without a fieldbus interface, a dummy bus-info handler and no channel handlers
                // are used.
                fdtDtmParameters = new DtmParametersHandler(dictionary, context, parList, devData,
                    new BusinfoHandlerDummy(thisDeviceInfo, context),
                    new FdtVariablesHandler(thisDeviceInfo.ExportedVariablesReference, context, parList, devData, dictionary),
                    null, null);
                // A "WIRELESS" substring anywhere in the required-protocol reference replaces the
                // dummy bus info after construction.
                if (thisDeviceInfo.ReqProtocolsReference.IndexOf("WIRELESS") >= 0)
                {
                    fdtDtmParameters.BusInfo = new BusinfoHandlerPradT(thisDeviceInfo, context); 
                }

                fdtDtmParameters.OnStartEdit += OnStartVariableEdit;
                fdtDtmParameters.OnEndEdit += OnEndVariableEdit;
            }

            // Type ids 260000 and 210000 get their own communication channel handlers with extra
            // dialog events. Every other id takes the generic branch, which also gives commServer
            // to ChannelInfo and may create VvoChannelInfo.
            if (thisDeviceInfo.DeviceTypeId == "260000")
            {
                if (thisDeviceInfo.CommChannels != null) // fBtLE
                {
                    // The handler is also kept in communicationDtmChannel. The casts below succeed
                    // because CommChannel was just set to this same instance.
                    communicationDtmChannel = new ChannelHandlerBleCommunicationNew(thisDeviceInfo, context, devData, dictionary, parList);
                    fdtDtmParameters.CommChannel = communicationDtmChannel;
                    fdtDtmParameters.CommChannel.CreateCommunicationChannels(channels, this);
                    fdtDtmParameters.CommChannel.OnStartEdit += OnStartVariableEdit;
                    fdtDtmParameters.CommChannel.OnEndEdit += OnEndVariableEdit;

                    (fdtDtmParameters.CommChannel as ChannelHandlerBleCommunicationNew).OnShowPinDialog +=
                        OnShowBlePinDialog;
                    (fdtDtmParameters.CommChannel as ChannelHandlerBleCommunicationNew).OnSendDataToPinDialog +=
                        OnSendDataToBlePinDialog;

                    // The child DTM list and the topology and scan events are set up only when at
                    // least one channel now exists. childList is bound to the first comm channel's
                    // reference.
                    if (channels.Count > 0)
                    {
                        childList = new ChildDtmList(context, thisDeviceInfo.CommChannels[0].ChannelReference);
                        fdtDtmParameters.CommChannel.OnTopology += CommChannel_OnTopology;
                        fdtDtmParameters.CommChannel.OnScanEvent += CommChannel_OnScanEvent;
                    }
                }
            }
            else if (thisDeviceInfo.DeviceTypeId == "210000")
            {
                if (thisDeviceInfo.CommChannels != null)
                {
                    // Same wiring as the branch above, but with the Ethernet handler and its PSK
                    // dialog events instead of PIN dialog events.
                    communicationDtmChannel = new ChannelHandlerEthernetCommunication(thisDeviceInfo, context, devData, dictionary, parList);
                    fdtDtmParameters.CommChannel = communicationDtmChannel;
                    fdtDtmParameters.CommChannel.CreateCommunicationChannels(channels, this);
                    fdtDtmParameters.CommChannel.OnStartEdit += OnStartVariableEdit;
                    fdtDtmParameters.CommChannel.OnEndEdit += OnEndVariableEdit;

                    (fdtDtmParameters.CommChannel as ChannelHandlerEthernetCommunication).OnShowPskDialog +=
                        OnShowPasswordPskDialog;
                    (fdtDtmParameters.CommChannel as ChannelHandlerEthernetCommunication).OnSendDataToPskDialog +=
                        OnSendDataToPasswordPsDialog;

                    // As above, the child list and the topology and scan hooks depend on channels
                    // being non-empty.
                    if (channels.Count > 0)
                    {
                        childList = new ChildDtmList(context, thisDeviceInfo.CommChannels[0].ChannelReference);
                        fdtDtmParameters.CommChannel.OnTopology += CommChannel_OnTopology;
                        fdtDtmParameters.CommChannel.OnScanEvent += CommChannel_OnScanEvent;
                    }
                }
            }
            else
            {
                // Only this generic branch passes commServer to the fieldbus channel handler;
                // CommChannel receives it from the caller after this method.
                if (fdtDtmParameters.ChannelInfo != null) fdtDtmParameters.ChannelInfo.SetCommServer(commServer);

                if (thisDeviceInfo.CommChannels != null)
                {
                    // The first supported protocol of the first comm channel chooses the dummy or
                    // the real communication handler. The dummy hooks topology and scan events
                    // whatever the channel count and creates no childList.
                    if (thisDeviceInfo.CommChannels[0].supportedProtocols[0] == "996D1498-387B-11D4-86E1-00E0987270B9")
                    {
                        fdtDtmParameters.CommChannel = new ChannelHandlerDummyCommunication(thisDeviceInfo, context, devData, dictionary, parList);
                        fdtDtmParameters.CommChannel.CreateCommunicationChannels(channels, this);
                        fdtDtmParameters.CommChannel.OnStartEdit += OnStartVariableEdit;
                        fdtDtmParameters.CommChannel.OnEndEdit += OnEndVariableEdit;
                        fdtDtmParameters.CommChannel.OnTopology += CommChannel_OnTopology;
                        fdtDtmParameters.CommChannel.OnScanEvent += CommChannel_OnScanEvent;
                    }
                    else
                    {
                        fdtDtmParameters.CommChannel = new ChannelHandlerCommunication(thisDeviceInfo, context, devData, dictionary, parList);
                        fdtDtmParameters.CommChannel.CreateCommunicationChannels(channels, this);
                        fdtDtmParameters.CommChannel.OnStartEdit += OnStartVariableEdit;
                        fdtDtmParameters.CommChannel.OnEndEdit += OnEndVariableEdit;

                        if (channels.Count > 0)
                        {
                            childList = new ChildDtmList(context, thisDeviceInfo.CommChannels[0].ChannelReference);
                            fdtDtmParameters.CommChannel.OnTopology += CommChannel_OnTopology;
                            fdtDtmParameters.CommChannel.OnScanEvent += CommChannel_OnScanEvent;

                            // A second comm channel is stored as Channel2Id and triggers
                            // CheckChannelConfigChanges; entries after the second are not read
                            // here.
                            if (thisDeviceInfo.CommChannels.Length > 1)
                            {
                                childList.Channel2Id = thisDeviceInfo.CommChannels[1].ChannelReference;
                                CheckChannelConfigChanges();
                            }
                        }
                    }
                }


                // create list of channels for FDT communication
                if (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo && !hasFdtDtmChannels)
                {
                    // Created only when the start option asks for it and no fieldbus channels were
                    // made, so the two channel sets are never both built in one call.
                    fdtDtmParameters.VvoChannelInfo = new VvoChannelHandler(thisDeviceInfo, context, devData, dictionary, parList);
                    fdtDtmParameters.VvoChannelInfo.CreateFdtChannels(channels, this);
                    fdtDtmParameters.VvoChannelInfo.OnStartEdit += OnStartVariableEdit;
                    fdtDtmParameters.VvoChannelInfo.OnEndEdit += OnEndVariableEdit;
                    fdtDtmParameters.VvoChannelInfo.SetCommServer(commServer);
                }
            }

            // load type XML
            VvoDeviceTypeInfoFunctions.GetDeviceTypeXmlStructure(deviceInfos, context.DtmPath,
                context.DeviceTypeId, ref typeXml, ref descriptorId, ref gsdFile, context.Fdt121Frame);
            // GetDeviceTypeXmlStructure looks up context.DeviceTypeId, so context must already
            // name the current type; changeDeviceType sets it before calling here.
            fdtDtmParameters.TypeXml = typeXml;
            fdtDtmParameters.DescriptorId = descriptorId;
            fdtDtmParameters.GsdFile = gsdFile;

            // Two separate FdtSingleDeviceParameter objects are built, one from the
            // single-instance reference and one from the single-device reference. Only the first
            // is attached to fdtDtmParameters.
            fdtDtmParameters.SingleInstanceParameter =
                new Runtime.DeviceDescription.FdtSingleDeviceParameter(
                    thisDeviceInfo.SingleInstanceParameterReference, context, parList, devData, dictionary);

            singleDeviceParameterHandler =
                new Runtime.DeviceDescription.FdtSingleDeviceParameter(
                    thisDeviceInfo.SingleDeviceParameterReference, context, parList, devData, dictionary);


            // Version XML is built once from the DTM version and date and copied into each channel
            // handler that exists.
            var devcieId = VvoDeviceTypeInfoFunctions.GetVersionInformationXML(deviceInfos, context.DtmVersion,
                context.DtmDate);

            if (fdtDtmParameters.ChannelInfo != null)
                fdtDtmParameters.ChannelInfo.VersionInformation = devcieId;
            if (fdtDtmParameters.VvoChannelInfo != null)
                fdtDtmParameters.VvoChannelInfo.VersionInformation = devcieId;
            if (fdtDtmParameters.CommChannel != null)
                fdtDtmParameters.CommChannel.VersionInformation = devcieId;

            context.ExportFileExtension = thisDeviceInfo.ExportFileExtension;

            // After a type change this points the audit trail at the reloaded parList instead of
            // the old one.
            auditTrailManager.ParameterList = parList;
        }


        /// <summary>
        /// Exactly "1" selects type 161391; any other value, including empty or null, selects
        /// 160391. The platform passed on is always "P2".
        /// </summary>
        private void changeMet391Sil(string newValue)
        {
            VvoDeviceTypeInfo newDeviceInfo;
            if (newValue == "1") newDeviceInfo = deviceInfos.GetDeviceType("161391");
            else newDeviceInfo = deviceInfos.GetDeviceType("160391");

            changeDeviceType("P2", newDeviceInfo);
        }

        /// <summary>
        /// Looks up the current type name on another platform. If no match is found it writes a
        /// debug line and leaves every field unchanged.
        /// </summary>
        private void changeDeviceType(string newPlattform)
        {
            VvoDeviceTypeInfo newDeviceInfo = deviceInfos.GetDeviceTypeForGeneration(thisDeviceInfo.Name, newPlattform);
            if (newDeviceInfo == null)
            {
                Debug.WriteLine("Unsupported Device Type:" + thisDeviceInfo.Name + " ->" + newPlattform, context.DtmSystemTag);
                return;
            }

            changeDeviceType(newPlattform, newDeviceInfo);
        }


        /// <summary>
        /// Like the overload above but with an explicit type name; the debug message still names
        /// the current type.
        /// </summary>
        private void changeDeviceType(string newDeviceInfoName, string newPlattform)
        {
            VvoDeviceTypeInfo newDeviceInfo =
                deviceInfos.GetDeviceTypeForGeneration(newDeviceInfoName, newPlattform);
            if (newDeviceInfo == null)
            {
                Debug.WriteLine("Unsupported Device Type:" + thisDeviceInfo.Name + " ->" + newPlattform, context.DtmSystemTag);
                return;
            }

            changeDeviceType(newPlattform, newDeviceInfo);
        }

        /// <summary>
        /// Searches the loaded type infos first. On a miss it reads the TypeInfo XML for the id's
        /// family, updates its languages from the dictionary and makes it the DTM's deviceInfos
        /// before searching again. Failures are reported through context.OnError, and the platform
        /// comes from the parsed id.
        /// </summary>
        private void changeDeviceType(int subdevId)
        {

            ZalvarenSubDeviceId subdev = new ZalvarenSubDeviceId(subdevId.ToString());
            VvoDeviceTypeInfo newDeviceInfo;
            string newPlattform;

            newDeviceInfo = deviceInfos.GetDeviceType(subdevId.ToString());
            if (newDeviceInfo == null)
            {
                VvoDeviceTypeInfos archDeviceInfos = readTypeInfoXmlFile(subdev.FamilyName);
                if (archDeviceInfos == null)
                {
                    context.OnError("Unsupported Device Type:" + subdev.FamilyName);
                    return;
                }
                VvoDeviceTypeInfoFunctions.UpdateSupportedLanguages(archDeviceInfos, dictionary.GetLanguageList());
                deviceInfos = archDeviceInfos; // new FW found so change used TypeInfos for the DTM
                newDeviceInfo = deviceInfos.GetDeviceType(subdevId.ToString());
                if (newDeviceInfo == null)
                {
                    context.OnError("Unsupported Device Type:" + subdevId.ToString());
                    return;
                }
            }

            newPlattform = subdev.Plattform;
            changeDeviceType(newPlattform, newDeviceInfo);
        }

        /// <summary>
        /// Tries TypeInfo_&lt;family&gt;.xml read as UTF-8, then TypeInfo_&lt;family&gt;3.xml, then
        /// for families ending in G3 the G23 name. The first non-null result is returned, or null
        /// if all attempts fail.
        /// </summary>
        private VvoDeviceTypeInfos readTypeInfoXmlFile(string familyName)
        {
            VvoDeviceTypeInfos archDeviceInfos = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(context.DtmPath + "\\xml\\TypeInfo_" + familyName + ".xml", Encoding.UTF8, typeof(VvoDeviceTypeInfos));
            if (archDeviceInfos == null)
            {
                archDeviceInfos = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(context.DtmPath + "\\xml\\TypeInfo_" + familyName + "3.xml", typeof(VvoDeviceTypeInfos));
            }
            if (archDeviceInfos == null)
            {
                // try old serial number following new one i.e. try TypeInfo_MET62_G23
                if (familyName.EndsWith("G3") && familyName.Length>2)
                {
                    // Example: "MET62_G3" has length 8, Substring(0, 6) gives "MET62_", and adding
                    // "G23" gives "MET62_G23".
                    familyName = familyName.Substring(0, familyName.Length - 2) + "G23";
                    archDeviceInfos = (VvoDeviceTypeInfos)GenericSerialization.ReadObjectFromXml(context.DtmPath + "\\xml\\TypeInfo_" + familyName + ".xml", typeof(VvoDeviceTypeInfos));
                }
            }
            return archDeviceInfos;
        }

        private void setContextTypeData(VvoDeviceTypeInfo thisDeviceInfo, VvoDeviceTypeInfos deviceInfos)
        {
            // move the information from xml parsing and eventually selected subtype to a global context
            context.TypeData.DtmTypeName = thisDeviceInfo.Name;
            // PlattformSupport comes from the whole collection; the other fields come from the
            // single selected type.
            context.TypeData.PlattformSupport = deviceInfos.PlattformSupport;
            context.TypeData.UnitTableSelection = thisDeviceInfo.UnitTable;
            context.TypeData.ApprovalSil = thisDeviceInfo.ApprovalSIL;
            context.TypeData.ApprovalWhg = thisDeviceInfo.ApprovalWHG;

        }
        /// <summary>
        /// Order matters here. Context fields and FunctionCall are switched first because the
        /// loaders and namespace functions read them. devData is rebuilt from scratch, so only
        /// TargetAddress is carried over explicitly. initParametersHandler runs only after the old
        /// channels are released and channels is replaced.
        /// </summary>
        private void changeDeviceType(string newPlattform, VvoDeviceTypeInfo newDeviceInfo)
        {
            Debug.WriteLine(newPlattform, "ChangeDeviceType");

            // thisDeviceInfo is replaced before any data loads, so later steps and
            // initParametersHandler read the new type.
            thisDeviceInfo = newDeviceInfo;

            // DeviceTypeId takes the type's description postfix, and the family below is parsed
            // from that value.
            context.DeviceTypeId = thisDeviceInfo.DeviceDescriptionPostfix;

            context.FunctionNameSpace = thisDeviceInfo.FunctionNamespace;

            context.Plattform = newPlattform;

            context.DeviceTypeDescriptionTextId = thisDeviceInfo.TypeDescriptorTextId;

            context.HelpFile = thisDeviceInfo.Helpfile;

            // Update FunctionCall Interface
            context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            {// Restrict Device family depending on selected Sensor type
                ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
                context.DtmFamily = subDev.FamilyName;
            }

            // backup device Address
            string devAddr = "";

            // Read before devData is replaced below and written back once the new instance is
            // loaded.
            if (devData.GetVariable("TargetAddress") != null)
                devAddr = devData.GetVariable("TargetAddress").ValueStr;

            // Unabhängig vom Ziel Plattform wird der Typewechsel auf einem eigens hierfür geschaffenen
            // Gerätemodel vollzogen. Am Ende wird das Gerätemodel miteinander synchronisiert.
            // Hierbei gilt die Grundregel, dass alle hinzugekommenen Parameter zum Model eine
            // angemessene Behandlung erfahren und die nicht mehr vorhandenen aktiv exkludiert werden.

            setContextTypeData(thisDeviceInfo, deviceInfos);

            // parameterdaten vom Typwechsel komplett laden, gleiches gilt für den visuallen part
            {
                // parList and devData are reassigned on the shared fields, so every handler built
                // afterwards sees the new type's data.
                parList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);

                devData = new ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables(true);
                VariableHandling.LoadDevData(parList, true, context, ref devData, dictionary);

                // now all devdata must be reloaded
                devData.UploadState = 0;

                // set Firmware Version Flag
                var VariableFirmwareVersionConfig = devData.GetVariable("FirmwareVersionConfig");
                // When this variable exists it receives the platform string.
                if (VariableFirmwareVersionConfig != null)
                {
                    VariableFirmwareVersionConfig.ValueStr = newPlattform;
                }

                // SubDeviceType is read back later to load the transaction data, so it has to be
                // set first.
                devData.GetVariable("SubDeviceType").ValueStr = context.DeviceTypeId;

                // The bitmap file name comes from the namespace's function set, cast to
                // DtmMethodsBase.
                devData.GetVariable("DeviceBmp").ValueStr = ((DtmMethodsBase)context.FunctionCall).DeviceBitmapFile(thisDeviceInfo,
                    new DtmMethodArgument(devData, context, dictionary, 0, parList));

                devData.GetVariable("DeviceName").ValueStr = thisDeviceInfo.Name;

                if (devData.GetVariable("TargetAddress") != null)
                    devData.GetVariable("TargetAddress").ValueStr = devAddr;

                // The default configuration runs first, then the customization step, both on the
                // newly loaded devData and parList.
                DtmMethodsBase function = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                function.SetDefaultConfiguration(context, devData, parList, dictionary);
                function.ParameterInitCustomization(context, devData, parList);

                // parameterdaten vom Typwechsel komplett laden, gleiches gilt für den visuallen part
                transactionsList = VariableHandling.LoadTransactionData(devData.GetVariable("SubDeviceType").ValueStr, context);
                // Transaction content lengths are updated from the new parList before the list is
                // sent anywhere.
                VariableHandling.UpdateTransactionContentLen(transactionsList, parList);

                // Now send to CommServer if available
                if (commServer != null)
                {
                    // Only a non-null, non-empty serialization is passed to the comm server.
                    string transListStr = GenericSerialization.SerializeObjectToString(transactionsList);
                    if (transListStr != null && transListStr != "")
                        commServer.SetVvo3TransactionTable(transListStr);
                }

                // The old handlers are released before initParametersHandler replaces
                // fdtDtmParameters. A new ChannelCollection means the new handlers start without
                // the old channel objects.
                if (fdtDtmParameters.CommChannel != null)
                    fdtDtmParameters.CommChannel.Release();

                if (fdtDtmParameters.ChannelInfo != null)
                    fdtDtmParameters.ChannelInfo.ReleaseChannels(channels);

                channels = new ChannelCollection();

                // now recreate new parameter handler (only when type changed, redundant otherwise)
                initParametersHandler();

                // initParametersHandler never calls SetCommServer on CommChannel, so it is done
                // here.
                if (fdtDtmParameters.CommChannel != null)
                    fdtDtmParameters.CommChannel.SetCommServer(commServer); // adds callbacks in version page

                // in special processfieldbus cases, set corresponding values
                if (thisDeviceInfo.FieldbusInterface == "PB")
                {
                    // PB types are expected to carry FieldbusInfoPB. An empty configuration part
                    // is replaced by one built from the type id, sub-device type and generation.
                    devData.GetVariable("PbBusmasterConfiguration").ValueStr =
                        (thisDeviceInfo.fieldbusInformation as FieldbusInfoPB).BusMasterConfigurationPart;
                    if (devData.GetVariable("PbBusmasterConfiguration").ValueStr == "")
                        devData.GetVariable("PbBusmasterConfiguration").ValueStr =
                            (thisDeviceInfo.fieldbusInformation as FieldbusInfoPB).
                            BuildInitialBusMasterConfigurationPart(thisDeviceInfo.DeviceTypeId,
                                                                   thisDeviceInfo.SubDeviceType,
                                                                   thisDeviceInfo.Generation);

                }


                // migrate online data to target
                onlineData.Merge(devData);

                // then migrate to device (no transactionlist update)
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
                // Special defaults are applied after online data has been merged into the new
                // devData.
                function.SetSpecialDefaultValues(arg, thisDeviceInfo);


                // Listeners are notified only after all data and handlers are rebuilt.
                sendContextChanged();

                // The function set is recreated on the new devData with the same wrapper ids, and
                // then its change event is raised.
                functions = new DtmFunctions(context, devData, 
                    wrapperProgId,wrapperClassId,wrapperProgIdSmall,wrapperClassIdSmall);

                functions.SendOnFunctionsChanged();
            }
        }


        /// <summary>
        /// Reads a user registry value under the vendor's short name and the PreferenceTypes path,
        /// keyed by progId, passing "?" as the last argument.
        /// </summary>
        private string GetPreferenceType(string progId)
        {
            string retValue = "";
            DtmRegistry regAccess = new DtmRegistry(context.DtmVendor.ShortName);
            retValue = regAccess.ReadRegValueUser(DtmRegistry.RegPath.PreferenceTypes, progId, "?");
            return (retValue);
        }


        /// <summary>
        /// Parses the id and maps its measuring type to a wrapper ProgID. The checks run one after
        /// another without else, and an unmatched type returns "". For flex and barRel/barAbs types
        /// the result also depends on whether the platform is "P3".
        /// </summary>
        private static string getProgIdForSubDevId(string subDevId)
        {
            string newWrapperProgId = "";
            ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(subDevId);
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
            {
                newWrapperProgId = "VEGASONP2.CSPFDTMP2";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                newWrapperProgId = "VEGAPULSP2.CSPFDTMP2";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                if (subDev.Plattform == "P3")
                    newWrapperProgId = "VEGADTMWRP.DTMFLEXP3";
                else
                    newWrapperProgId = "VEGAFLEXP2.CSPFDTMP2";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || 
                subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs)
            {
                if (subDev.Plattform == "P3") // vBar
                    newWrapperProgId = "VEGABARP3.DTMBARP3";
                else
                    newWrapperProgId = "VVODRUCKP2.CDRUCKP2DTM"; // vPr
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                newWrapperProgId = "VEGADTMWRP.DTMDIFMAIN";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
            {
                newWrapperProgId = "VEGACALP2.CCALP2DTM";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
            {
                newWrapperProgId = "VEGADTMWRP.DTMPROTRACMAIN";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTracG3)
            {
                newWrapperProgId = "VEGATRAC.DTMMAIN";
            }
            // Measuring type 160 is resolved further by the full id string. Example: "162340"
            // yields "VEGAMETV2.DTMMAIN", while an unlisted id such as "160999" yields the default
            // "VEGAMET.CMET".
            if ((int)subDev.MeasType == 160)
            {
                switch (subDevId)
                {
                    case "160391":  // Mets are handled as std mets
                    case "161391":  // Mets are handled as std mets
                        newWrapperProgId = "VEGADTMWRP.DTMMET391MAIN";
                        break;
                    case "160761":
                    case "160762":
                    case "160763":
                        newWrapperProgId = "VEGADTMWRP.DTMPLICSMOBILEMAIN";
                        break;
                    case "160662":
                        newWrapperProgId = "PRADIOC.CMET";
                        break;
                    case "160770":
                        newWrapperProgId = "MODBUS.CMBUS";
                        break;
                    case "160820":
                        newWrapperProgId = "VEGADIS.DTMDIS";
                        break;
                    case "162140":
                    case "162160":
                    case "162340":
                    case "162360":
                    case "162840":
                    case "162860":
                        newWrapperProgId = "VEGAMETV2.DTMMAIN";
                        break;
                    default:
                        newWrapperProgId = "VEGAMET.CMET";
                        break;
                }
            }
            // Measuring type 170 maps to a single ProgID whatever the rest of the id is.
            if ((int)subDev.MeasType == 170)
            {
                newWrapperProgId = "PLICSRADIO.CPRAD";
            }
            if (subDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw)
            {
                newWrapperProgId = "VEGAPULSP4.DTMMAIN";
            }

            return (newWrapperProgId);
        }

        // Prepares and call SaveRequest depending on LockState
        // TRUE: SaveRequest is started, FALSE: DTM does not offer to save changes 
        public bool FdtSaveRequest()
        {
            // SaveRequest is called only while the FDT lock is held and the user is non-zero. An
            // exception from the container is swallowed, and the method then returns false.
            if (context.FdtLock == true && context.FdtUser != 0)
            {
                try
                {
                    Debug.Write("SaveRequest ", context.DtmSystemTag);
                    return (context.SpecificFunctionContext.FdtContainer.SaveRequest(context.DtmSystemTag));

                } catch
                {
                    Debug.Write("SaveRequest failed", context.DtmSystemTag);
                }
            }

            return (false);
        }

        /// <summary>
        /// Uses a fixed interval of 100. Each of the three timer helpers does nothing when
        /// timerCyclicJobs is null.
        /// </summary>
        private void startTimer()
        {
            if (timerCyclicJobs != null)
            {
                timerCyclicJobs.Interval = 100;
                timerCyclicJobs.Enabled = true;
            }
        }

        /// <summary>
        /// Same as the overload above, but the caller supplies the interval.
        /// </summary>
        private void startTimer(int interval)
        {
            if (timerCyclicJobs != null)
            {
                timerCyclicJobs.Interval = interval;
                timerCyclicJobs.Enabled = true;
            }
        }

        /// <summary>
        /// Only disables the timer, so a later startTimer call sets an interval again before
        /// re-enabling it.
        /// </summary>
        private void stopTimer()
        {
            if (timerCyclicJobs != null)
            {
                timerCyclicJobs.Enabled = false;
            }
        }
    }
}
