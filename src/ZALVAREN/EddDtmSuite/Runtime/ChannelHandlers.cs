/*
 * Exposes a device's process channels over FDT, with one handler class per fieldbus (HART, PB, FF,
 * Modbus), each derived from ChannelHandler. CreateFdtChannels builds one FdtChannel per channel
 * entry in the device type's fieldbus information and subscribes the handler's get and set
 * callbacks to it. A get request first passes a DTM state check, then either goes to
 * VvoChannelHandler or builds a protocol-specific channel XML document. That document combines the
 * channel definition with the ChannelTag and ProtectedByChannelAssignement instance arrays. A set
 * request is schema-checked and handed to the base SetChannelParameter, and ReleaseChannels undoes
 * the subscriptions only when OptimizedRelease is on.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using System.Diagnostics;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
        /// <summary>
        /// HART handler whose channel descriptions are fixed, except for the tag, id and protection
        /// values, which come from instance data.
        /// </summary>
        public class ChannelHandlerHART : ChannelHandler
        {
            public ChannelHandlerHART(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary,
                Parameters parameterList)
                : base(typeInfo, context, devData, dictionary, parameterList) { }

            /// <summary>
            /// Creates one channel per entry, in array order, and passes the loop index i as the
            /// channel index. With three entries, the channels get indices 0, 1 and 2, and the get
            /// handler later uses that index to pick the matching ChannelTag element.
            /// </summary>
            public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
            {
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoHART;
                for (int i = 0; i < fieldbusInformation.channels.Length; i++)
                {
                    var channel = new FdtChannel(fieldbusInformation.channels[i].ChannelReference, context.DtmSystemTag, i, boCallback);
                    // Both callbacks are bound to this handler instance, so get and set requests
                    // on the channel run against this handler's context and instance data;
                    // ReleaseChannels removes these same two delegates.
                    channel.OnGetChannelParameters += OnGetChannelParameter;
                    channel.OnSetChannelParameters += OnSetChannelParameter;

                    channels.Add(channel);
                }
            }

            /// <summary>
            /// Appends one ChannelReference element per channel, in the same order and with the
            /// same reference strings that CreateFdtChannels uses as channel ids. The template's
            /// idrefs therefore line up with the created channels.
            /// </summary>
            public override void AddChannelRefXmlTemplate(SXmlElement el)
            {
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoHART;
                for (int i = 0; i < fieldbusInformation.channels.Length; i++)
                {
                    el.AddElement("<fdt:ChannelReference idref=\"" + fieldbusInformation.channels[i].ChannelReference + "\"/>");
                }
            }

            public override string GetInternalTopologyXmlTemplate()
            {
                return "";
            }

            public override void ReleaseChannels(ChannelCollection channels)
            {
                // With OptimizedRelease off, the method does nothing: the callbacks stay
                // subscribed and Release is not called from here.
                if (context.SpecificFunctionContext.StartOptions.OptimizedRelease)
                {
                    foreach (FdtChannel channel in channels)
                    {
                        // Unsubscribing before Release means a released channel no longer invokes
                        // this handler's get or set callbacks.
                        channel.OnGetChannelParameters -= OnGetChannelParameter;
                        channel.OnSetChannelParameters -= OnSetChannelParameter;
                        channel.Release();
                    }
                }
            }

            /// <summary>
            /// Answers a channel's parameter request by replacing xmlDocument. Any early return
            /// leaves the caller's string as it was passed in.
            /// </summary>
            public void OnGetChannelParameter(FdtChannel sender, string protocolId, ref string xmlDocument)
            {
                // When the check against the current DTM state fails, the request is dropped and
                // xmlDocument is not written.
                if (!FdtMethodCallCheck.CheckFdtState(74, context.DtmState)) { return; }

                // The VvoChannelHandler path is taken only when this exact protocol id arrives and
                // UseVvoChannelInfo is set. Every other id, or this id with the option off, builds
                // the generic document below.
                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.GetChannelParameter(sender, protocolId, ref xmlDocument, deviceData, versionInformation, context);
                }
                else
                {

                    // The root element is opened here as plain text; the built fragments are
                    // appended after it and the closing tag is added when the document is parsed.
                    string channelXmlDocument = "<FDT xmlns=\"x-schema:FDTHARTChannelParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

                    SXmlElement el1 = new SXmlElement("FDTChannelType");
                    el1.AddElement(versionInformation);

                    SXmlElement el2 = new SXmlElement("FDTChannel");
                    // Both instance arrays are indexed by the channel index set in
                    // CreateFdtChannels, so each must hold at least as many elements as there are
                    // channels.
                    InstanceVariable varTag = (deviceData.GetVariable("ChannelTag") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("fdt:tag", varTag.ValueStr);
                    el2.AddAttribute("fdt:id", sender.ChannelId);
                    varTag = (deviceData.GetVariable("ProtectedByChannelAssignement") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("protectedByChannelAssignment", varTag.ValueStr);
                    // Every HART channel is described as a 4-byte float input, read through
                    // command 1, whatever channel is asked for.
                    el2.AddAttribute("fdt:dataType", "float");
                    el2.AddAttribute("byteLength", "4");
                    el2.AddAttribute("fdt:signalType", "input");

                    SXmlElement el3 = new SXmlElement("ReadCommand");
                    el3.AddAttribute("commandNumber", "1");

                    SXmlElement el4 = new SXmlElement("Reply");
                    // Only when Fdt121Frame is set does the Reply get a CommandParameters child
                    // with byteLength 1, placed ahead of the channel reference.
                    if (context.Fdt121Frame)
                    {
                        SXmlElement el5 = new SXmlElement("CommandParameters");
                        el5.AddAttribute("byteLength", "1");
                        el4.AddElement(el5);
                    }
                    SXmlElement el6 = new SXmlElement("fdt:ChannelReference");
                    // The reply's channel reference is the fixed idref PV for every channel, not
                    // the requesting channel's id.
                    el6.AddAttribute("idref", "PV");
                    el4.AddElement(el6);

                    el3.AddElement(el4);
                    el2.AddElement(el3);

                    // The concatenated text is parsed, and the caller receives the parsed
                    // document's OuterXml rather than the raw string.
                    FdtXmlDocument doc = new FdtXmlDocument(channelXmlDocument + el1.XML + el2.XML + "\n</FDT>");
                    xmlDocument = doc.Document.OuterXml;
                }
            }

            /// <summary>
            /// The success flag is written only by the delegated calls; a failed state check or
            /// schema check returns with success as the caller set it.
            /// </summary>
            public void OnSetChannelParameter(FdtChannel sender, string protocolId, string xmlDocument, ref bool success)
            {
                if (!FdtMethodCallCheck.CheckFdtState(76, context.DtmState)) { return; }

                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.SetChannelParameter(sender, protocolId, xmlDocument, ref success, deviceData, versionInformation, context,
                        commServer, this, parameterList, dictionary);
                }
                else
                {
                    // A document that fails the HART channel parameter schema is ignored without
                    // any error being reported.
                    if (!XmlSchemaCheck.CheckXmlHARTChannelParameterSchema(xmlDocument))
                    {
                        return;
                    }

                    SetChannelParameter(sender.ChannelIndex, protocolId, xmlDocument, ref success);
                }
            }
        }

        /// <summary>
        /// PROFIBUS handler that takes each channel's data type, addresses and status logic from
        /// the device type's channel definitions, and publishes its modules as an internal
        /// topology.
        /// </summary>
        public class ChannelHandlerPB : ChannelHandler
        {
            public ChannelHandlerPB(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary,
                Parameters parameterList)
                : base(typeInfo, context, devData, dictionary, parameterList) { }

            /// <summary>
            /// No channel references are added to this template; PB channel references are listed
            /// per module inside the internal topology instead.
            /// </summary>
            public override void AddChannelRefXmlTemplate(SXmlElement el) { }

            public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
            {
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoPB;
                for (int i = 0; i < fieldbusInformation.channels.Length; i++)
                {
                    var channel = new FdtChannel(fieldbusInformation.channels[i].ChannelReference, context.DtmSystemTag, i, boCallback);
                    channel.OnGetChannelParameters += OnGetChannelParameter;
                    channel.OnSetChannelParameters += OnSetChannelParameter;

                    channels.Add(channel);
                }
            }

            /// <summary>
            /// Builds one InternalChannel per module, each wrapping a Module element with the
            /// module's attributes, its name and its channel reference list. It returns an empty
            /// string when the fieldbus information is not PB. For example, two modules, the first
            /// listing two references, give two InternalChannel elements, the first carrying two
            /// ChannelReference children.
            /// </summary>
            public override string GetInternalTopologyXmlTemplate()
            {
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoPB;
                if (fieldbusInformation == null) return "";

                SXmlElement entireTopology = new SXmlElement("InternalTopology");
                foreach (PbModule module in fieldbusInformation.modules)
                {
                    SXmlElement el = new SXmlElement("InternalChannel");
                    SXmlElement targetInternalModule = new SXmlElement("Module");
                    targetInternalModule.AddAttribute("moduleId", module.ModuleId);
                    targetInternalModule.AddAttribute("configurationData", module.ConfigurationData);
                    targetInternalModule.AddAttribute("moduleTypeId", module.ModuleTypeId);
                    targetInternalModule.AddAttribute("slot", module.Slot);

                    SXmlElement el1 = new SXmlElement("fdt:VersionInformation");
                    el1.AddAttribute("name", module.Name);
                    targetInternalModule.AddElement(el1);

                    SXmlElement el2 = new SXmlElement("fdt:ChannelReferences");
                    // References are written in the module's own list order, and a module with an
                    // empty list still gets an empty ChannelReferences element.
                    foreach (string cref in module.channelReferences)
                    {
                        SXmlElement el3 = new SXmlElement("fdt:ChannelReference");
                        el3.AddAttribute("idref", cref);
                        el2.AddElement(el3);
                    }
                    targetInternalModule.AddElement(el2);

                    el.AddElement(targetInternalModule);
                    entireTopology.AddElement(el);
                }

                return entireTopology.XML;
            }

            public override void ReleaseChannels(ChannelCollection channels)
            {
                if (context.SpecificFunctionContext.StartOptions.OptimizedRelease)
                {
                    foreach (FdtChannel channel in channels)
                    {
                        channel.OnGetChannelParameters -= OnGetChannelParameter;
                        channel.OnSetChannelParameters -= OnSetChannelParameter;
                        channel.Release();
                    }
                }
            }

            public void OnGetChannelParameter(FdtChannel sender, string protocolId, ref string xmlDocument)
            {
                if (!FdtMethodCallCheck.CheckFdtState(74, context.DtmState)) { return; }

                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.GetChannelParameter(sender, protocolId, ref xmlDocument, deviceData, versionInformation, context);
                }
                else
                {

                    FieldbusInfoPB fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoPB;
                    // The channel definition is chosen by the same index that CreateFdtChannels
                    // assigned, so channel i describes entry i of the channels array.
                    PbProcessChannel pbChannel = fieldbusInformation.channels[sender.ChannelIndex];

                    string channelXmlDocument = "<FDT xmlns=\"x-schema:FDTProfibusChannelParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

                    SXmlElement el1 = new SXmlElement("FDTChannelType");
                    el1.AddElement(versionInformation);

                    SXmlElement el2 = new SXmlElement("FDTChannel");
                    InstanceVariable varTag = (deviceData.GetVariable("ChannelTag") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("fdt:tag", varTag.ValueStr);
                    el2.AddAttribute("fdt:id", sender.ChannelId);
                    varTag = (deviceData.GetVariable("ProtectedByChannelAssignement") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("protectedByChannelAssignment", varTag.ValueStr);
                    // Unlike HART, the number, data type and signal type come from the channel
                    // definition rather than being fixed.
                    el2.AddAttribute("number", pbChannel.Number);
                    el2.AddAttribute("fdt:dataType", pbChannel.DataType);
                    el2.AddAttribute("fdt:signalType", pbChannel.SignalType);

                    SXmlElement dpAddr = new SXmlElement("DpAddress");
                    dpAddr.AddAttribute("bitPosition", pbChannel.DpBitPosition);
                    dpAddr.AddAttribute("bitLength", pbChannel.DpBitLength);
                    el2.AddElement(dpAddr);

                    SXmlElement el4 = new SXmlElement("DpV1Address");
                    el4.AddAttribute("api", pbChannel.Dpv1Api);
                    el4.AddAttribute("slotNumber", pbChannel.Dpv1SlotNumber);
                    el4.AddAttribute("index", pbChannel.Dpv1Index);
                    // bitPosition and bitLength are added only when Fdt121Frame is set and the
                    // definition has a Dpv1BitPosition. bitLength comes from the data type:
                    // "float" gives "32" and any other type gives "8".
                    if (context.Fdt121Frame && pbChannel.Dpv1BitPosition != null)
                    {
                        el4.AddAttribute("bitPosition", pbChannel.Dpv1BitPosition);
                        el4.AddAttribute("bitLength", (pbChannel.DataType == "float") ? "32" : "8");
                    }
                    el2.AddElement(el4);

                    // The StatusInformation element carries the definition's status logic value as
                    // given.
                    SXmlElement el3 = new SXmlElement("StatusInformation");
                    el3.AddAttribute("logic", pbChannel.StatusInformationLogic);
                    el2.AddElement(el3);

                    FdtXmlDocument doc = new FdtXmlDocument(channelXmlDocument + el1.XML + el2.XML + "\n</FDT>");
                    xmlDocument = doc.Document.OuterXml;
                }
            }

            public void OnSetChannelParameter(FdtChannel sender, string protocolId, string xmlDocument, ref bool success)
            {
                if (!FdtMethodCallCheck.CheckFdtState(76, context.DtmState)) { return; }

                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.SetChannelParameter(sender, protocolId, xmlDocument, ref success, deviceData, versionInformation, context,
                        commServer, this, parameterList, dictionary);
                }
                else
                {
                    // A document that fails the PB channel parameter schema is dropped and success
                    // is left untouched.
                    if (!XmlSchemaCheck.CheckXmlPBChannelParameterSchema(xmlDocument))
                    {
                        return;
                    }

                    SetChannelParameter(sender.ChannelIndex, protocolId, xmlDocument, ref success);
                }
            }
        }

        /// <summary>
        /// FF handler whose overrides create no channels, add no channel references and return an
        /// empty topology string; it subscribes no callbacks.
        /// </summary>
        public class ChannelHandlerFF : ChannelHandler
        {
            public ChannelHandlerFF(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider
                dictionary, Parameters parameterList)
                : base(typeInfo, context, devData, dictionary, parameterList) { }

            public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
            {

            }

            public override void AddChannelRefXmlTemplate(SXmlElement el)
            {

            }

            public override string GetInternalTopologyXmlTemplate()
            {
                return "";
            }
        }

        /// <summary>
        /// Modbus handler that finds each channel's definition by matching reference strings, and
        /// describes the channel by its data types, address and quantity.
        /// </summary>
        public class ChannelHandlerModbus : ChannelHandler
        {
            public ChannelHandlerModbus(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary,
                Parameters parameterList)
                : base(typeInfo, context, devData, dictionary, parameterList) { }

            public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
            {
                // Fieldbus information that is not Modbus yields no channels instead of an
                // exception; AddChannelRefXmlTemplate applies the same check.
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoModbus;
                if (fieldbusInformation == null) return;
                for (int i = 0; i < fieldbusInformation.channels.Length; i++)
                {
                    var channel = new FdtChannel(fieldbusInformation.channels[i].ChannelReference, context.DtmSystemTag, i, boCallback);
                    channel.OnGetChannelParameters += OnGetChannelParameter;
                    channel.OnSetChannelParameters += OnSetChannelParameter;

                    channels.Add(channel);
                }
            }

            public override void AddChannelRefXmlTemplate(SXmlElement el)
            {
                var fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoModbus;
                if (fieldbusInformation == null) return;
                for (int i = 0; i < fieldbusInformation.channels.Length; i++)
                {
                    el.AddElement("<fdt:ChannelReference idref=\"" + fieldbusInformation.channels[i].ChannelReference + "\"/>");
                }
            }

            public override string GetInternalTopologyXmlTemplate()
            {
                return "";
            }

            public override void ReleaseChannels(ChannelCollection channels)
            {
                if (context.SpecificFunctionContext.StartOptions.OptimizedRelease)
                {
                    foreach (FdtChannel channel in channels)
                    {
                        channel.OnGetChannelParameters -= OnGetChannelParameter;
                        channel.OnSetChannelParameters -= OnSetChannelParameter;
                        channel.Release();
                    }
                }
            }

            /// <summary>
            /// Same routing as the other protocols, except that the channel definition is found by
            /// id and not by index.
            /// </summary>
            public void OnGetChannelParameter(FdtChannel sender, string protocolId, ref string xmlDocument)
            {
                if (!FdtMethodCallCheck.CheckFdtState(74, context.DtmState)) { return; }

                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.GetChannelParameter(sender, protocolId, ref xmlDocument, deviceData, versionInformation, context);
                }
                else
                {

                    FieldbusInfoModbus fieldbusInformation = typeInfo.fieldbusInformation as FieldbusInfoModbus;
                    ModbusProcessChannel modbusChannel = null;
                    // Linear search for the first definition whose ChannelReference equals the
                    // requesting channel's id; with duplicate references, the earlier entry wins.
                    foreach (ModbusProcessChannel channel in fieldbusInformation.channels)
                    {
                        if (channel.ChannelReference == sender.ChannelId)
                        {
                            modbusChannel = channel;
                            break;
                        }
                    }
                    // When no definition matches, a debug message is written and xmlDocument is
                    // left unchanged.
                    if (modbusChannel == null)
                    {
                        Debug.WriteLine("Unknown Channel ID in GetChannelParameter: " + sender.ChannelId);
                        return;
                    }

                    string channelXmlDocument = "<FDT xmlns=\"x-schema:FDTModbusChannelParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

                    SXmlElement el1 = new SXmlElement("FDTChannelType");
                    el1.AddElement(versionInformation);

                    SXmlElement el2 = new SXmlElement("FDTChannel");
                    // Tag and protection values are still read by channel index, not by the
                    // position of the matched definition.
                    InstanceVariable varTag = (deviceData.GetVariable("ChannelTag") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("fdt:tag", varTag.ValueStr);
                    el2.AddAttribute("fdt:id", sender.ChannelId);
                    varTag = (deviceData.GetVariable("ProtectedByChannelAssignement") as InstanceVariableArray).Variables[sender.ChannelIndex];
                    el2.AddAttribute("protectedByChannelAssignment", varTag.ValueStr);
                    el2.AddAttribute("fdt:dataType", modbusChannel.DataType);
                    el2.AddAttribute("iecDataType", modbusChannel.IecDataType);

                    // Modbus access data copies the definition's data types, start address and
                    // quantity unchanged into the element.
                    SXmlElement modbusAccess = new SXmlElement("ModbusAccessData");
                    modbusAccess.AddAttribute("modbusDataTypes", modbusChannel.ModbusDataTypes);
                    modbusAccess.AddAttribute("address", modbusChannel.Address);
                    modbusAccess.AddAttribute("quantity", modbusChannel.Quantity);
                    el2.AddElement(modbusAccess);

                    FdtXmlDocument doc = new FdtXmlDocument(channelXmlDocument + el1.XML + el2.XML + "\n</FDT>");
                    xmlDocument = doc.Document.OuterXml;
                }
            }

            public void OnSetChannelParameter(FdtChannel sender, string protocolId, string xmlDocument, ref bool success)
            {
                if (!FdtMethodCallCheck.CheckFdtState(76, context.DtmState)) { return; }

                if ((protocolId == "41AC4930-B617-11D4-9393-004033A0F806") && (context.SpecificFunctionContext.StartOptions.UseVvoChannelInfo))
                {
                    VvoChannelHandler.SetChannelParameter(sender, protocolId, xmlDocument, ref success, deviceData, versionInformation, context,
                        commServer, this, parameterList, dictionary);
                }
                else
                {
                    // Validation goes through the shared schema check with the "Modbus" protocol
                    // name. When it fails, the document is dropped and success is left unchanged.
                    if (!XmlSchemaCheck.CheckXmlChannelParameterSchema(xmlDocument, "Modbus"))
                    {
                        return;
                    }

                    // The base class applies the change for this channel index, using the same
                    // index that selected the channel's tag when parameters were read.
                    SetChannelParameter(sender.ChannelIndex, protocolId, xmlDocument, ref success);
                }
            }
        }
    }
