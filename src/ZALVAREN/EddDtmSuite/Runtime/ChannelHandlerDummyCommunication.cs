using System;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
  public class ChannelHandlerDummyCommunication: ChannelHandlerCommunication
  {
    public ChannelHandlerDummyCommunication(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary, Parameters parameterList)
      : base(typeInfo, context, devData, dictionary, parameterList)
    {
      // No communication server or scan is ever held by this handler.
      commServer = null;
      activeScanRequest = null;
    }

    public void SetCommServer(NetCommWrapper commServer)
    {
    }

    public override void CreateFdtChannels(ChannelCollection channels, IDtmBo boCallback)
    {
    }
    public override void AddChannelRefXmlTemplate(SXmlElement el)
    {
      for (int i = 0; i < typeInfo.CommChannels.Length; i++)
      {
        // One reference per entry in CommChannels, in array order; an empty array adds no
        // elements.
        el.AddElement("<fdt:ChannelReference idref=\"" + typeInfo.CommChannels[i].ChannelReference + "\"/>");
      }
    }
    public override string GetInternalTopologyXmlTemplate()
    {
      // An empty string means the device reports no internal topology.
      return "";
    }

    protected void channel_OnAddChild(string id, string childsystemTag)
    {
    }
    protected void channel_OnRemoveChild(string id, string childsystemTag)
    {
    }
    /// <summary>
    /// Adding child devices is always rejected; the add and remove handlers below therefore have
    /// nothing to do.
    /// </summary>
    protected void channel_OnValidateAddChild(string id, string childsystemTag, ref bool success)
    {
      success = false;
    }
    protected void channel_OnValidateRemoveChild(string id, string childsystemTag, ref bool success)
    {
      success = false;
    }
    protected void channel_OnSetChildrenAddresses(string id, string dtmDeviceList, ref string result)
    {
    }
    /// <summary>
    /// Scans are always refused: success is set to false, so the caller gets a failed result and no
    /// scan request is ever created.
    /// </summary>
    protected override void channel_OnScanRequest(string channelId, string invokeId, string request, ref bool success)
    {
      success = false;
    }
    protected override void channel_OnScanCancel(string id, string invokeId, ref bool success)
    {
      success = false;
    }
    protected override void channel_OnAbort(string id, string fieldbusFrame)
    {
    }
    /// <summary>
    /// success is left as the caller passed it, so what the caller sees depends on the value it set
    /// before the call.
    /// </summary>
    protected override void channel_OnConnectRequest(string id, IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame, ref bool success)
    {
    }
    protected override void channel_OnDisconnectRequest(string id, string invokeId, string fieldbusFrame, ref bool success)
    {
    }
    protected override void channel_OnTransactionRequest(string id, string invokeId, string fieldbusFrame, ref bool success)
    {
    }
    protected void activeScanRequest_OnFinished(object sender, EventArgs e)
    {
    }
  }
}
