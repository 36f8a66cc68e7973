/*
 * Exposes one FDT channel that carries the device's private parameters as XML text.
 * CreateFdtChannels creates the channel and attaches the get and set handlers, and ReleaseChannels
 * detaches them, so it needs CreateFdtChannels to have set chn first. The instance handlers check
 * the DTM state and then call static helpers that receive all their data as arguments. The set
 * path can also change the communication address and reconnect.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
/// <summary>
/// VvoChannelHandler
/// </summary>
public class VvoChannelHandler : ChannelHandler
{
    public VvoChannelHandler(DeviceDescription.VvoDeviceTypeInfo typeInfo,DtmContext context,
                              Variables.InstanceVariables devData,Text.TextProvider dictionary,
                              DeviceDescription.Parameters parameterList)
      :base(typeInfo,context,devData,dictionary,parameterList)
   {
   }
    
    private FdtChannel chn;
    private string ChannelReference = "VvoInfoChannel";

    public override void CreateFdtChannels(ChannelCollection channels, VVO.EddDtmSuite.Runtime.IDtmBo boCallback)
    {
		// The channel number is one more than the current count. For example, with two channels
		// already present it becomes 3.
		chn = new FdtChannel(ChannelReference, context.DtmSystemTag, channels.Count+1, boCallback);
		chn.OnGetChannelParameters += new FdtChannel.GetChannelParametersEventsDelegate(this.OnGetChannelParameter);
        chn.OnSetChannelParameters += new FdtChannel.SetChannelParametersEventsDelegate(this.OnSetChannelParameter);

        channels.Add(chn);
    }

    public override void AddChannelRefXmlTemplate(DtmLibrary.SXmlElement el)
    {

	}

    public override string GetInternalTopologyXmlTemplate()
    {
        return "";
	}

    public override void ReleaseChannels(ChannelCollection channels)
    {
		// Unsubscribing with a new delegate instance works because delegates compare equal when
		// their target and method match.
		chn.OnGetChannelParameters -= new FdtChannel.GetChannelParametersEventsDelegate(this.OnGetChannelParameter);
        chn.OnSetChannelParameters -= new FdtChannel.SetChannelParametersEventsDelegate(this.OnSetChannelParameter);
        chn.Release();
	}

    public void OnGetChannelParameter(FdtChannel sender, string protocolId, ref string xmlDocument)
    {
        // If the DTM state does not allow this call, the handler returns and xmlDocument is left
        // as passed in.
        bool process = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannel.GetChannelParameters, context.DtmState);
        if (!process) return;

        GetChannelParameter(sender, protocolId, ref xmlDocument, deviceData, versionInformation, context);
    }

    internal static void GetChannelParameter(FdtChannel sender, string protocolId, ref string xmlDocument, Variables.InstanceVariables deviceData, string versionInformation, DtmContext context)
    {
        // The tag attribute and the channel body are placeholders that get filled in after
        // parsing.
        string xmlOut =
            "<FDT xmlns=\"x-schema:FDTVVOChannelParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\n";

        xmlOut += "<FDTChannelType>\n";
        xmlOut += versionInformation;
        xmlOut += "</FDTChannelType>\n";

        xmlOut += "<FDTChannel fdt:tag=\"Device Name\" fdt:id=\"VvoInfoChannel\" />\n";

        xmlOut += "<VvoInformationChannel></VvoInformationChannel>\n";

        xmlOut += "</FDT>";

        FdtInterface.XML.FdtXmlDocument xmlDoc = new FdtInterface.XML.FdtXmlDocument(xmlOut);

        //  write device info to DTM
        string xmlInOut = FdtVariablesHandler.GetPrivateParameters(deviceData, context);

        xmlDoc.SelectSingleElement("x:FDT/x:FDTChannel").Element.SetAttribute("fdt:tag", deviceData.GetVariable("DeviceTag").ValueStr);
        // Set as InnerText, so the private parameter XML is stored as escaped text inside the
        // element, not as child nodes.
        xmlDoc.SelectSingleElement("x:FDT/x:VvoInformationChannel").Element.InnerText = xmlInOut;
        // True is written as "1" and anything else as "0".
        xmlDoc.SelectSingleElement("x:FDT/x:VvoInformationChannel").SetAttribute("plattformSupport", context.TypeData.PlattformSupport == true ? "1" : "0");

        //  return data
        xmlDocument = xmlDoc.Document.OuterXml;
    }

    public void OnSetChannelParameter(FdtChannel sender, string protocolId, string XmlDocument, ref bool success)
    {
        bool process = FdtMethodCallCheck.CheckFdtState((int)eIFdtChannel.SetChannelParameters, context.DtmState);
        if (!process) return;

        SetChannelParameter(sender, protocolId, XmlDocument, ref success, deviceData, versionInformation, context, commServer, this,parameterList, dictionary);
    }

    internal static bool SetChannelParameter(FdtChannel sender, string protocolId, string XmlDocument, ref bool success, Variables.InstanceVariables deviceData, string versionInformation, DtmContext context, NetCommWrapper commServer,ChannelHandler channelHandler, DeviceDescription.Parameters parameterList, Text.TextProvider dictionary)
    {
        bool dataChanged = false, communicationChanged = false;
        string xmlInOut;

        FdtInterface.XML.FdtXmlDocument xmlDoc = new FdtInterface.XML.FdtXmlDocument(XmlDocument);

        // If the element is missing or cannot be read, the method returns false and leaves success
        // unchanged.
        try { xmlInOut = xmlDoc.SelectSingleElement("x:FDT/x:VvoInformationChannel").Element.InnerText; }
        catch { return false; }

        //  write device info to DTM			
        success = FdtVariablesHandler.SetPrivateParameters(xmlInOut,context, deviceData, ref dataChanged, ref communicationChanged, parameterList, dictionary);
        if (success)
        {
            if (communicationChanged)
            {
                // set interface object
                if ((context.DeviceTypeId == "160770") || (context.DeviceTypeId == "35180"))
                {
                    UInt32 ptype;
                    UInt32 pdevid;
                    string pserno;
                    string parentDtmTag = FdtInterface.ParentDtm.GetParentDtmSystemTag(context);
                    try
					{
                        FdtInterface.ParentDtm.GetParentDtmDeviceTypeId(context, parentDtmTag, out ptype, out pdevid, out pserno);
					}
					catch(Exception ex)
					{
					     System.Diagnostics.Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + ex.Message + " in " + ex.Source);
					     // If the parent lookup throws, the values fall back to zero and an empty
					     // serial number, which leads to the copy in the else branch.
					     ptype    = 0;
					     pdevid   = 0;
					     pserno   = "";
					}
						
				    if ((pdevid == 240000) && (pserno == ""))
                    {
                        // do not use TargetAddress
                    }
                    else
                    {
                        DtmLibrary.DtmMethodsBase functionsBase = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        deviceData.GetVariable(functionsBase.GetParNameModbusAddress()).ValueStr = deviceData.GetVariable("TargetAddress").ValueStr;
                    }
                }
                // Without a commServer the new address stays only in deviceData.
                if (commServer != null)
                {
                    commServer.SetAddress(deviceData);
                    commServer.Reconnect();
                }
            }
            if (dataChanged)
            {
                Variables.InstanceVariable spareElectronics = deviceData.GetVariable("IsSpareElectronics");
                if (spareElectronics != null)
                {
                    // A value of 1 marks the electronics as spare, and any other value clears the
                    // flag. Nothing is set when OnlineInfo is null.
                    if (context.OnlineInfo != null)
                    	context.OnlineInfo.IsSpareElectronics = spareElectronics.ValueInt == 1;
				}
				
				// StartEdit followed by EndEdit(false) runs the channel handler's edit cycle after
				// the data change.
				channelHandler.StartEdit();
            	channelHandler.EndEdit(false);
            }
        }

        // The return value reports dataChanged, while the parse result reaches the caller through
        // success.
        return dataChanged;
    }

	
}
}
