using System;

using Jigfdt.Fdt100;
using VVO.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Base implementation to communication channel.
    /// </summary>
    public class FdtChannel : IFdtChannel
    {
        /// <summary>
        /// Called to read the parameters of the communication link to one specific device.
        /// </summary>
        /// <param name="sender">The channel.</param>
        /// <param name="protocolId">Global identifier of the device’s communication protocol.</param>
        /// <param name="XmlDocument">Returns the channel parameters.</param>
        public delegate void GetChannelParametersEventsDelegate(FdtChannel sender, string protocolId, ref String XmlDocument);

        /// <summary>
        /// Called to set the parameters of the communication link.
        /// </summary>
        /// <param name="sender">The channel.</param>
        /// <param name="protocolId">Global identifier of the device’s communication protocol.</param>
        /// <param name="XmlDocument">See FDT Function Reference, IFdtChannel.SetChannelParameters</param>
        /// <param name="success">Returns false if the parameters could not be set.</param>
        public delegate void SetChannelParametersEventsDelegate(FdtChannel sender, string protocolId, string XmlDocument, ref bool success);

        /// <summary>
        /// Event to be implemented in FDT Technology DTM. Called when functions calls IFdtChannel.GetChannelParameters.
        /// </summary>
        public event GetChannelParametersEventsDelegate OnGetChannelParameters;
        /// <summary>
        /// Event to be implemented in FDT Technology DTM. Called when functions call IFdtChannel.SetChannelParameters.
        /// </summary>
        public event SetChannelParametersEventsDelegate OnSetChannelParameters;
        /// <summary>
        /// Public access to the VBChannel object.
        /// </summary>
        public VvoCommWrapper.ProcessChannelClass vbChannel;
        /// <summary>
        /// Private access to the ChannelId.
        /// </summary>
        private string channelId;
        private int channelIndex;
        private string systemTag;
        /// <summary>
        /// The boCallback parameter is the reference to the object, which is implementing the callback interface.
        /// </summary>
        protected VVO.EddDtmSuite.Runtime.IDtmBo boCallback;

        /// <summary>
        /// Initializes a new channel instance.
        /// </summary>
        /// <param name="channelId">Name of the channel based on API 1.2 specification.</param>
        /// <param name="systemTag">Channel system tag.</param>
        /// <param name="channelIndex">Channel index in enumerator.</param>
        /// <param name="boCallback">Callback object.</param>
        public FdtChannel(string channelId, string systemTag, int channelIndex, VVO.EddDtmSuite.Runtime.IDtmBo boCallback)
        {
            this.channelId = channelId;
            this.systemTag = systemTag;
            this.channelIndex = channelIndex;
            this.boCallback = boCallback;
            vbChannel = new VvoCommWrapper.ProcessChannelClass();
            vbChannel.Id = channelId;
            vbChannel.OnGetChannelParameters += vbChannel_OnGetChannelParameters;
            vbChannel.OnSetChannelParameters += vbChannel_OnSetChannelParameters;
            vbChannel.OnGetChannelPath += vbChannel_OnGetChannelPath;
        }

        /// <summary>
        /// Detaches this channel from its frame-side channel object, so the frame's calls no
        /// longer reach it.
        /// </summary>
        public void Release()
        {
            if (vbChannel == null) return;
            vbChannel.OnGetChannelParameters -= vbChannel_OnGetChannelParameters;
            vbChannel.OnSetChannelParameters -= vbChannel_OnSetChannelParameters;
            vbChannel.OnGetChannelPath -= vbChannel_OnGetChannelPath;
            vbChannel = null;
        }

        /// <summary>
        /// The Channel ID that comes as parameter to the constructor.
        /// </summary>
        public string ChannelId
        {
            get
            {
                return channelId;
            }
        }

        /// <summary>
        /// Simply returns channel index that comes as parameter to the constructor.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return channelIndex;
            }
        }

        private bool isEnabled = false;
        /// <summary>
        /// Custom property to enable/disable communication via this Channel instance.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
        
        /// <summary>
        /// Event forwarding for vbChannel object.
        /// </summary>
        /// <param name="parameterPath">Parameter path.</param>
        /// <param name="protocolId">Corresponds to the CommunicationProtocolRef element in the Device Type Manifest.</param>
        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            string xml = "";

            // Without a subscriber the result is an empty string.
            if (OnGetChannelParameters != null)
            {
                OnGetChannelParameters(this, protocolId, ref xml);
            }

            return xml;
        }

        /// <summary>
        /// Event forwarding for vbChannel object.
        /// </summary>
        /// <param name="parameterPath">Parameter path.</param>
        /// <param name="protocolId">Corresponds to the CommunicationProtocolRef element in the Device Type Manifest.</param>
        /// <param name="XmlDocument">Channel parameters read by the vbChannel instance.</param>
        public bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument)
        {
            
            bool success = false;

            // Without a subscriber the set reports failure.
            if (OnSetChannelParameters != null)
            {
                OnSetChannelParameters(this, protocolId, XmlDocument, ref success);
            }

            return success;
        }

        /// <summary>
        /// Method of FDT interface, returns channel path.
        /// </summary>
        /// <returns>Channel path.</returns>
        public string GetChannelPath()
        {
            // The path has the form systemTag/channelId, for example "Device1/Ch0".
            return systemTag + "/" + channelId;
        }

        /// <summary>
        /// For simplicity, the same methods are used for custom channel object
        /// and for internal for FDT Technology object wrapper.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parameterPath"></param>
        /// <param name="protocolId"></param>
        /// <param name="xml"></param>
        private void vbChannel_OnGetChannelParameters(string id, string parameterPath, string protocolId,
                                                        ref string xml)
        {
            String XmlDoc = "";
            if (OnGetChannelParameters != null)
            {
                OnGetChannelParameters(this, protocolId, ref XmlDoc);
            }
            xml = XmlDoc;
            System.Diagnostics.Debug.WriteLine("vbChannel_OnGetChannelParameters: " + xml, "DTM");
        }

        /// <summary>
        /// Returns the channel path to the vbChannel object.
        /// </summary>
        /// <param name="id">Channel id.</param>
        /// <param name="channelPath">Channel path.</param>
        private void vbChannel_OnGetChannelPath(string id, ref string channelPath)
        {
            string path = systemTag + "/" + channelId;
            channelPath = path;
        }

        /// <summary>
        /// For simplicity, the same methods are used for custom channel object
        /// and for internal for FDT Technology object wrapper.
        /// </summary>
        /// <param name="id">Channel id.</param>
        /// <param name="parameterPath">Parameter path..</param>
        /// <param name="protocolId"></param>
        /// <param name="xml"></param>
        /// <param name="success"></param>
        private void vbChannel_OnSetChannelParameters(string id, string parameterPath, string protocolId,
                                                        string xml, ref bool success)
        {
            System.Diagnostics.Debug.WriteLine("vbChannel_OnSetChannelParameters: " + xml, "DTM");

            bool tmp_success = false;

            // When no subscriber exists even the platform-change request is not handled and
            // success stays false.
            if (OnSetChannelParameters != null)
            {
                string plattform;
                // A platform-change request on this protocol is passed to the callback object and
                // reported as successful without reaching the subscriber; the protocol id is
                // compared in upper case.
                if (protocolId.ToUpper() == "41AC4930-B617-11D4-9393-004033A0F806" && 
                    FdtVariablesHandler.IsChangeOfPlattformCommand(xml, out plattform))
                {
                    boCallback.CallbackMessageString("IVVOParent_VVOFunction_set_plattform", plattform);
                    tmp_success = true;
                }
                else
                {
                    OnSetChannelParameters(this, protocolId, xml, ref tmp_success);
                }
            }

            success = tmp_success;
        }
    }
}
