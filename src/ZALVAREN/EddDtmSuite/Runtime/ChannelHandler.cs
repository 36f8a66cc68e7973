/*
 * Holds the device-type, context, instance data, text and parameter objects that concrete channel
 * handlers use to describe FDT channels, and routes edits of per-channel instance variables
 * through the OnStartEdit and OnEndEdit events. Subclasses supply the XML templates and create the
 * channels. The constructor does not set commServer, so it stays null until SetCommServer is
 * called. SetInstanceData swaps the variable set that later channel edits write into.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;            // ArrayList, SXmlElement...
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public abstract class ChannelHandler
    {
        protected VvoDeviceTypeInfo typeInfo;
        protected DtmContext context;
        protected string versionInformation;
        /// <summary>
        /// Replaced by SetInstanceData, so any edit made after that call lands in the new variable
        /// set and not in the one passed to the constructor.
        /// </summary>
        protected InstanceVariables deviceData;
        protected TextProvider dictionary;
        protected NetCommWrapper commServer;
        protected Parameters parameterList;

        public abstract void AddChannelRefXmlTemplate(SXmlElement el);
        public abstract string GetInternalTopologyXmlTemplate();
        public abstract void CreateFdtChannels(ChannelCollection channels, VVO.EddDtmSuite.Runtime.IDtmBo boCallback);

        public event StartVariableEditEventDelegate OnStartEdit;
        public event EndVariableEditEventDelegate OnEndEdit;

        public ChannelHandler(VvoDeviceTypeInfo typeInfo, DtmContext context, InstanceVariables devData, TextProvider dictionary, Parameters parameterList)
        {
            this.typeInfo = typeInfo;
            this.context = context;
            this.deviceData = devData;
            this.dictionary = dictionary;
            this.parameterList = parameterList;
        }

        public string VersionInformation
        {
            get
            {
                return this.versionInformation;
            }
            set
            {
                this.versionInformation = value;
            }
        }

        public void SetInstanceData(InstanceVariables newInstData)
        {
            this.deviceData = newInstData;
        }

        public virtual void SetCommServer(NetCommWrapper commServer)
        {
            this.commServer = commServer;
        }

        /// <summary>
        /// Copies the tag and protection attribute of an FDTChannel XML document into element
        /// channelIndex of the ChannelTag and ProtectedByChannelAssignement arrays. success ends
        /// true only when the XML parses and an OnStartEdit subscriber grants the edit. On a parse
        /// error or with no subscriber it stays false, and OnEndEdit is not raised.
        /// </summary>
        protected void SetChannelParameter(int channelIndex, string protocolId, string XmlDocument, ref bool success)
        {
            success = false;
            string errTxt = "";
            bool update = false;

            FdtXmlDocument xDoc = new FdtXmlDocument(XmlDocument);
            if (xDoc.ParseError != "")
            {
                return;
            }

            if (OnStartEdit != null)
            {
                // The subscriber decides whether editing may start by setting success. The error
                // text it returns is not used here.
                OnStartEdit(this, ref success, ref errTxt);
            }
            else
            {
                return;
            }
            if (!success)  // Do nothing if no edit possible
            {
                return;
            }


            // If the document has no FDTChannel element, nothing is written, but OnEndEdit is
            // still raised with update false so the edit that was started gets closed.
            FdtXmlElement el = xDoc.SelectSingleElement("x:FDT/x:FDTChannel");
            if (el != null)
            {
                // channelIndex must be a valid index into the array. If the variable is missing or
                // is not an InstanceVariableArray, the as-cast yields null and the indexer throws
                // NullReferenceException.
                InstanceVariable v = (this.deviceData.GetVariable("ChannelTag") as InstanceVariableArray).Variables[channelIndex];
                if (el.GetAttribute("fdt:tag") != v.ValueStr)
                {
                    v.ValueStr = el.GetAttribute("fdt:tag");
                    // Only values that differ are marked validModified, so an unchanged tag does not
                    // trigger a save.
                    v.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    update = true;
                }

                v = (this.deviceData.GetVariable("ProtectedByChannelAssignement") as InstanceVariableArray).Variables[channelIndex];
                if (el.GetAttribute("protectedByChannelAssignment") != v.ValueStr)
                {
                    v.ValueStr = el.GetAttribute("protectedByChannelAssignment");
                    v.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    update = true;
                }

            }

            // update is true if either value changed. For example, a new tag with an unchanged
            // protection value still yields true.
            if (OnEndEdit != null)
            {
                this.OnEndEdit(this, update);
            }

        }

        public virtual void ReleaseChannels(ChannelCollection channels)
        {
        }

        /// <summary>
        /// Raises OnStartEdit but discards success and errTxt, so the caller learns nothing about
        /// whether the edit was granted.
        /// </summary>
        public void StartEdit()
        {
            if (OnStartEdit != null)
            {
                bool success = false;
                string errTxt = "";
                this.OnStartEdit(this, ref success, ref errTxt);
            }
            else
            {
                return;
            }
        }

        public void EndEdit(bool variableChanged)
        {
            if (this.OnEndEdit != null)
            {
                this.OnEndEdit(this, variableChanged);
            }
        }
    }
}
