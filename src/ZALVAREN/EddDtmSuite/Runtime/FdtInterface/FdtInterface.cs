/*
 * Reads this DTM's place in the FDT frame topology and turns the answers into small XML strings.
 * It also asks the frame container to open a DTM user interface. GetParentDtmSystemTag is the
 * starting point for the parent lookups: GetInfoXml, GetChildDtmList and GetProtracDtmList call it
 * first, and the last two stop with an empty string when it yields no tag. A DTM fetched with
 * GetDtmForSystemTag is handed back with ReleaseDtmForSystemTag once its data has been read.
 * FdtUiFunctions builds an FDTFunctionCall document from a function ID and sends it to the
 * container, as either a modal dialog request or a plain ActiveX control request.
 */
using System;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.FdtInterface
{
    #region DtmInfo
    /// <summary>
    /// Helper class to find parent or child DTMs
    /// </summary>
    public class ParentDtm
    {
        public ParentDtm()
        {

        }

        /// <summary>
        /// Finds the system tag of this DTM's parent by asking the topology for the parent nodes of
        /// this DTM's own tag. A topology exception, an XML parse error or a document with neither
        /// expected element all give an empty string, which callers test against.
        /// </summary>
        public static string GetParentDtmSystemTag(DtmContext context)
        {
            string ownSystemTag = context.DtmSystemTag;

            string ownNodes;
            try
            {
                // GetParentNodes can throw; the exception is only logged, so a missing topology
                // reads the same as having no parent.
                ownNodes = context.SpecificFunctionContext.FdtTopology.GetParentNodes(ownSystemTag);
            } 
            catch ( Exception ex )
            {
                System.Diagnostics.Debug.WriteLine(string.Format("GetParentDtmSystemTag - GetParentNodes Ex: {0}", ex));
                return "";
            }
            FdtXmlDocument ownXmlDoc = new FdtXmlDocument();

            ownXmlDoc.LoadXml(ownNodes);
            // check if xml is valid
            if (ownXmlDoc.ParseError != "") return "";

            // The primary parent entry wins; if it is absent, the first DtmSystemTag of the parent
            // list is used instead.
            FdtXmlElement ownChildNode = ownXmlDoc.SelectSingleElement("/x:FDT/x:DtmParentList/x:DtmPrimaryParentSystemTag");
            if (ownChildNode == null)
            {
                ownChildNode = ownXmlDoc.SelectSingleElement("/x:FDT/x:DtmParentList/x:DtmSystemTagList/x:DtmSystemTag");
            }
            if (ownChildNode == null)
            {
                return "";
            }

            string parentDtSystemTag = ownChildNode.GetAttribute("systemTag");

            return parentDtSystemTag;

        }


        /// <summary>
        /// Get the device data of the parent DTM
        /// </summary>
        /// <returns>XML data with the device data of the parent</returns>
        public static string GetInfoXml(DtmContext context)
        {

            // The tag may be empty here; the XML is still built, and then carries an empty
            // systemTag and the defaults of the out parameters.
            string parentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<ParentDtmInfo/>");
            xmldoc.DocumentElement.SetAttribute("systemTag", parentDtmSystemTag);

            uint manufacturerId = 0;
            uint deviceTypeId = 0;
            string subDeviceType = "";
            // The bool result is ignored. The out values are reset inside the call, so a failed
            // lookup writes manufacturerId="0", deviceTypeId="0" and subDeviceType="" into the
            // element.
            GetParentDtmDeviceTypeId(context, parentDtmSystemTag, out manufacturerId, out deviceTypeId, out subDeviceType);
            xmldoc.DocumentElement.SetAttribute("manufacturerId", manufacturerId.ToString());
            xmldoc.DocumentElement.SetAttribute("deviceTypeId", deviceTypeId.ToString());
            xmldoc.DocumentElement.SetAttribute("subDeviceType", subDeviceType);

            return xmldoc.OuterXml;
        }

        /// <summary>
        /// Get the child DTM list of the parent DTM
        /// </summary>
        /// <returns>XML data with the Child DTM list</returns>
        public static string GetChildDtmList(DtmContext context)
        {
            // Gets the parent to build the list through its IVVOParent interface, with the
            // function name "GetChildAndSelfList" and an empty argument array. If the parent lacks
            // that interface, or the call returns null, the result is an empty string.
            string parentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
            if (parentDtmSystemTag == "") return "";

            Jigfdt.Fdt100.IDtm parentDtm = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(parentDtmSystemTag);
            if (parentDtm == null) return "";

            string ownResults = "";

            VVOInterfaceLib.IVVOParent parentDtmParameter = parentDtm as VVOInterfaceLib.IVVOParent;

            if (parentDtmParameter != null)
            {
                object[] parameters = new object[0];
                object result = parentDtmParameter.VVOFunction("GetChildAndSelfList", ref parameters);
                if (result != null)
                    ownResults = (string)result;
            } 

            // Hands back the reference fetched at the top. This is also reached when the parent
            // lacks IVVOParent; only a null parent returns before it.
            context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(parentDtmSystemTag);

            return ownResults;
        }

        /// <summary>
        /// Lists the parent as well as the children, but does not add this DTM as a separate entry.
        /// When isCommunicationMaster is true, no parent entry can appear, because the parent is
        /// only examined for a non-master.
        /// </summary>
        public static string GetProtracDtmListForSlaveSelection(DtmContext context, bool isCommunicationMaster, InstanceVariables devData)
        {
            return GetProtracDtmList(context, false, true, isCommunicationMaster, devData);
        }

        /// <summary>
        /// Treats this DTM as the communication master: it adds itself, lists its own children and
        /// skips the parent check.
        /// </summary>
        public static string GetProtracDtmListForMasterConfiguration(DtmContext context, InstanceVariables devData)
        {
            return GetProtracDtmList(context, true, false, true, devData);
        }

        /// <summary>
        /// Get the list of sensor DTMs from the topology as XML
        /// </summary>
        private static string GetProtracDtmList(DtmContext context, bool addThis, bool addParent, bool isCommunicationMaster, InstanceVariables devData)
        {
            string parentDtmSystemTag = ParentDtm.GetParentDtmSystemTag(context);
            if (parentDtmSystemTag == "") return "";
            bool isProtrac = false;

            ChildDtm parentDtm = null;
            if (!isCommunicationMaster)
            {
                parentDtm = new ChildDtm(parentDtmSystemTag, context, false, false);
                if (parentDtm.DataValid)
                {
                    // Both bounds are exclusive: SubDevId 72000 sets isProtrac, while 70000 and
                    // 75000 do not.
                    if ((DtmLibrary.DtmMethodsBase.IntParse(parentDtm.SubDevId) > 70000) && (DtmLibrary.DtmMethodsBase.IntParse(parentDtm.SubDevId) < 75000))
                        isProtrac = true;

                }
            }
            XmlDocument aDoc= new XmlDocument();
            aDoc.LoadXml("<Sensors><offline/></Sensors>");
            // parentDtm is not null here, because isProtrac can only become true after parentDtm
            // was built for a non-master.
            if (isProtrac && addParent)
            {                
                XmlElement wxsTag = aDoc.CreateElement("sensor");
                wxsTag.SetAttribute("systemtag", parentDtmSystemTag);
                aDoc.SelectSingleNode("Sensors/offline").AppendChild(wxsTag);
                wxsTag.SetAttribute("address", "99");
                wxsTag.SetAttribute("tag", parentDtm.DeviceTag);
                wxsTag.SetAttribute("manufacturerId", parentDtm.ManuId);
                wxsTag.SetAttribute("deviceTypeId", parentDtm.BusDevId);
                wxsTag.SetAttribute("subDeviceType", parentDtm.SubDevId);
                wxsTag.SetAttribute("name", parentDtm.Name);
                // A serial number of "0" is written as "---"; the child entries below copy
                // SerialNumber unchanged.
                if (parentDtm.SerialNumber != "0")
                {
                    wxsTag.SetAttribute("snr", parentDtm.SerialNumber);
                }
                else
                    wxsTag.SetAttribute("snr", "---");
            }
            if (isCommunicationMaster && addThis)
            {
               
                ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
                XmlElement wxsTag = aDoc.CreateElement("sensor");
                wxsTag.SetAttribute("systemtag", context.DtmSystemTag);
                aDoc.SelectSingleNode("Sensors/offline").AppendChild(wxsTag);
                wxsTag.SetAttribute("address", "99");
                wxsTag.SetAttribute("tag", devData.GetVariable("DeviceTag").ValueStr);
                // The manufacturer ID depends only on the bus type decoded from this DTM's
                // DeviceTypeId, and deviceTypeId is fixed at "0".
                wxsTag.SetAttribute("manufacturerId", (subDevice.BusType==ZalvarenSubDeviceId.BusTypes.ff? "5654347" : "98"));
                wxsTag.SetAttribute("deviceTypeId", "0");
                wxsTag.SetAttribute("subDeviceType", context.DeviceTypeId);
                wxsTag.SetAttribute("name", devData.GetVariable("DeviceName").ValueStr);
                if (devData.GetVariable("Serialnumber").ValueStr == "0")
                    wxsTag.SetAttribute("snr", "---");
                else
                    wxsTag.SetAttribute("snr", devData.GetVariable("Serialnumber").ValueStr);
            }
            if (isProtrac || isCommunicationMaster)
            {
                // A master lists its own children; otherwise the parent's children are listed.
                string masterTag = isCommunicationMaster ? context.DtmSystemTag : parentDtmSystemTag;
                string ownChildNodes = context.SpecificFunctionContext.FdtTopology.GetChildNodes(masterTag, masterTag + "/VVOCommunication");
                FdtXmlDocument ownXmlDoc = new FdtXmlDocument(ownChildNodes);

                // If the schema check fails, or the tag list can't be selected, the entries added
                // so far are still returned instead of an empty string.
                if (!XmlSchemaCheck.CheckXmlGetChildNodesSchema(ownXmlDoc))
                    return aDoc.OuterXml;

                FdtXmlElementList ownDTMSystemTags = null;
                try
                {
                    // A missing DtmSystemTagList element makes SelectSingleElement return null, so
                    // SelectElements throws and the catch below returns the partial document.
                    ownDTMSystemTags = ownXmlDoc.SelectSingleElement("x:FDT/x:DtmChildList/x:DtmSystemTagList").SelectElements("x:DtmSystemTag");
                }
                catch
                {
                    return aDoc.OuterXml;
                }

                foreach (FdtXmlElement child in ownDTMSystemTags)
                {
                    string ownSystemTag = child.GetAttribute("systemTag");
                    ChildDtm childDtm = new ChildDtm(ownSystemTag, context, false, false);

                    // Children whose data could not be read are left out silently.
                    if (childDtm.DataValid)
                    {
                        // When addThis is false, this DTM's own entry among the children is
                        // skipped. When it is true, every valid child is listed.
                        if (addThis || ownSystemTag != context.DtmSystemTag)
                       {
                            
                           XmlElement wxsTag = aDoc.CreateElement("sensor");
                           aDoc.SelectSingleNode("Sensors/offline").AppendChild(wxsTag);
                           wxsTag.SetAttribute("systemtag", ownSystemTag);
                           wxsTag.SetAttribute("address", childDtm.Address);
                           wxsTag.SetAttribute("tag", childDtm.DeviceTag);
                           wxsTag.SetAttribute("manufacturerId", childDtm.ManuId);
                           wxsTag.SetAttribute("deviceTypeId", childDtm.BusDevId);
                           wxsTag.SetAttribute("subDeviceType", childDtm.SubDevId);
                           wxsTag.SetAttribute("name", childDtm.Name);
                           wxsTag.SetAttribute("snr", childDtm.SerialNumber);

                       }
                    }
                }

            }
            else
            {
                // The bound is inclusive, giving 100 entries, Sensor0 to Sensor99, with addresses
                // 0 to 99 and empty tag and snr.
                for (int i = 0; i <= 99; i++)
                {
                    XmlElement wxsTag = aDoc.CreateElement("sensor");
                    aDoc.SelectSingleNode("Sensors/offline").AppendChild(wxsTag);
                    wxsTag.SetAttribute("systemtag", "Sensor" + i.ToString());
                    wxsTag.SetAttribute("address", i.ToString());
                    wxsTag.SetAttribute("tag", "");
                    wxsTag.SetAttribute("snr", "");
                }
            }

            return aDoc.OuterXml;
        }

        /// <summary>
        /// Get the full parent Device Type Id
        /// </summary>
        public static bool GetParentDtmDeviceTypeId(DtmContext context, string parentDtmSystemTag, out uint manufacturerId, out uint deviceTypeId, out string subDeviceType)
        {
            string ownDeviceType = "";
            manufacturerId = 0;
            deviceTypeId = 0;
            subDeviceType = "";


            if (parentDtmSystemTag == "")
                return false;
            System.Diagnostics.Debug.WriteLine("GetDtmForSystemTag (Parent):" + parentDtmSystemTag);
            Jigfdt.Fdt100.IDtm parentDtm = context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(parentDtmSystemTag);
            if (parentDtm == null)
                return false;

            Jigfdt.Fdt100.IDtmParameter parentIDtmParameter = (Jigfdt.Fdt100.IDtmParameter)parentDtm;
            if (parentIDtmParameter != null)
            {
                try
                {
                    // A failing GetParameters is only logged; the empty ownDeviceType then returns
                    // false after the release below.
                    ownDeviceType = parentIDtmParameter.GetParameters("FDT");
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("Error in parentIDtmParameter.GetParameters(): " + e.Message + " in " + e.Source);
                }
            }

            // The reference is released before parsing, because only the string read from it is
            // needed after this point.
            context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(parentDtmSystemTag);
            if (ownDeviceType == "")
                return false;
            FdtXmlDocument ownXmlDoc = new FdtXmlDocument(ownDeviceType);
            if (ownXmlDoc.ParseError != "")
                return false;

            FdtXmlElement ownNode = ownXmlDoc.SelectSingleElement("x:FDT/fdt:DtmDeviceType");
            if (ownNode == null)
                return false;

            try
            {
                if (ownNode.AttributeExists("manufacturerId"))
                    manufacturerId = uint.Parse(ownNode.GetAttribute("manufacturerId"));

                if (ownNode.AttributeExists("deviceTypeId"))
                    deviceTypeId = uint.Parse(ownNode.GetAttribute("deviceTypeId"));
            }
            catch
            {
                return false;
            }
            if (ownNode.AttributeExists("subDeviceType"))
                subDeviceType = ownNode.GetAttribute("subDeviceType");

            return true;
        }
    }
    #endregion DtmInfo

    #region UiFunctions
    /// <summary>
    /// Opens DTM user interfaces through the frame container for the context given to the
    /// constructor.
    /// </summary>
    public class FdtUiFunctions
    {
        DtmContext context;
        InstanceVariables devData;

        public FdtUiFunctions(DtmContext context, InstanceVariables devData)
        {
            this.context = context;
            this.devData = devData;
            if( context!=null)            
                System.Diagnostics.Debug.WriteLine ("Frame = " + context.FrameName, "DtmFunctions");
            else
                System.Diagnostics.Debug.WriteLine("Frame = context=NULL", "DtmFunctions");
        }

        /// <summary>
        /// Asks the container to open the ActiveX UI for a function of this DTM. The function ID is
        /// written as its integer value into an FDTFunctionCall document. Any exception, including
        /// a container that isn't an IFdtActiveX, is logged and gives false.
        /// </summary>
        public static bool ShowFdtUi(DtmFunctions.FunctionID func, DtmContext context)
        {
            string FdtFunctionCallStr = "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\">";
            FdtFunctionCallStr += "\t<FDTFunctionCall func:functionId=\"" + (int)func + "\">    </FDTFunctionCall>";
            FdtFunctionCallStr += "</FDT>";
            try
            {
                IFdtActiveX ownContainer = (IFdtActiveX)context.SpecificFunctionContext.FdtContainer;
                return ownContainer.OpenActiveXControlRequest(context.DtmSystemTag, FdtFunctionCallStr);
            }
            catch (Exception fdte)
            {
                System.Diagnostics.Debugger.Log(0, "err", "error" + fdte.Message + fdte.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Asks the container for a modal dialog only when both of these hold: the frame name
        /// matches one of three known names, and the start options allow modal dialogs. In every
        /// other case it uses the plain ActiveX control request. The name is uppercased first, so
        /// the match ignores case.
        /// </summary>
        public bool ShowFdtDialog(DtmFunctions.FunctionID func, String frameName)
        {
            string FdtFunctionCallStr = "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\">";
            FdtFunctionCallStr += "\t<FDTFunctionCall func:functionId=\"" + (int)func + "\">    </FDTFunctionCall>";
            FdtFunctionCallStr += "</FDT>";

            frameName = frameName.ToUpper();
            if ((frameName == "PACTWARE" || frameName == "FDTCONTAINER" || frameName == "FDT1SURROGATE") && context.SpecificFunctionContext.StartOptions.AllowModalDialogs)
            {
                //Pactware & FDT1Surrogate kennen openDialogActiveXControlRequest.
                IFdtActiveX2 ownContainer2 = getIFdtActiveX2();
                // A container without IFdtActiveX2 falls back to the non-modal request.
                if (ownContainer2 != null)
                {
                    try
                    {
                        return ownContainer2.OpenDialogActiveXControlRequest(context.DtmSystemTag, FdtFunctionCallStr);
                    }
                    catch (Exception fdte)
                    {
                        System.Diagnostics.Debug.WriteLine("Error in OpenDialogActiveXControlRequest:" + fdte.Message + "\n" + fdte.StackTrace);
                        return false;
                    }
                }
                else
                {
                    IFdtActiveX ownContainer = (IFdtActiveX)context.SpecificFunctionContext.FdtContainer;
                    return ownContainer.OpenActiveXControlRequest(context.DtmSystemTag, FdtFunctionCallStr);
                }
            }
            else
            {
                IFdtActiveX ownContainer = (IFdtActiveX)context.SpecificFunctionContext.FdtContainer;
                return ownContainer.OpenActiveXControlRequest(context.DtmSystemTag, FdtFunctionCallStr);
            }

        }

        /// <summary>
        /// Returns null instead of throwing when the container does not implement IFdtActiveX2.
        /// </summary>
        private IFdtActiveX2 getIFdtActiveX2()
        {
            try
            {
                IFdtActiveX2 ownContainer2 =
                    (IFdtActiveX2)context.SpecificFunctionContext.FdtContainer;
                return ownContainer2;
            }
            catch { return null; }
        }

    }
    #endregion UiFunctions

}
