/*
 * Drives the scan of one device node as a polled state machine. Doit runs Worker, which calls
 * doAsyncScanJob every 100 ms until the end step clears m_bRun, and each pass runs the step for
 * the current Step only while Wait is false. Step methods set the next Step and raise Wait before
 * they send an asynchronous FDT request. The FDT callbacks pass the answers to the
 * clsStrategyZALVAREN in m_Strategy and clear Wait so the loop can go on. A scanner adds or takes
 * its node, patches and connects it, optionally uploads it, scans each channel, works through the
 * strategy's connect, transaction and disconnect jobs, and then runs one child scanner per found
 * solution to completion. The static settings and the cancellation token are shared by the whole
 * tree of scanners.
 */
using Jigfdt.Fdt100;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.Xml;
using System.Linq;

using ZALVAREN.DtmLib;

using VVOInterfaceLib;
using System.Threading;

namespace ZALVAREN.ProjectWizzardPW5
{
    public partial class clsScanner : IDtmEvents, IFdtCommunicationEvents, IDtmScanEvents
    {
        private string m_sID;
        /// <summary>
        /// Shared with every child scanner created in StepScanNextLevel, so one cancellation
        /// reaches the whole tree; the response callbacks and several steps check it.
        /// </summary>
        CancellationToken cancellationToken;
        /// <summary>
        /// Its lower-case names match the resultState values of a channel scan response; the
        /// response handler compares the string "final" itself.
        /// </summary>
        private enum enScanResponseResulStates
        {
            error,
            provisional,
            final
        }

        /// <summary>
        /// Static settings apply to every scanner, children included. UploadDevices makes the
        /// Upload step load the node's parameters, and it also lets StepConnect connect a node that
        /// is not a gateway.
        /// </summary>
        private static bool bUploadDevices = false;
        public static bool UploadDevices
        {
            get { return clsScanner.bUploadDevices; }
            set { clsScanner.bUploadDevices = value; }
        }
        /// <summary>
        /// SetOnline lets StepConnect connect any node, and it keeps nodes connected at the end
        /// step; when false, the end step disconnects the node.
        /// </summary>
        private static bool bSetOnline = false;
        public static bool SetOnline
        {
            get { return clsScanner.bSetOnline; }
            set { clsScanner.bSetOnline = value; }
        }
        /// <summary>
        /// When false, Upload ends the scan even for gateways, so no channels are scanned and no
        /// child scanners are made.
        /// </summary>
        private static bool bSearchForSubDevices = true;
        public static bool SearchForSubDevices
        {
            get { return clsScanner.bSearchForSubDevices; }
            set { clsScanner.bSearchForSubDevices = value; }
        }
        /// <summary>
        /// Keeps the Worker loop going; Worker sets it and only the end step clears it.
        /// </summary>
        private bool m_bRun;

        /// <summary>
        /// Raised once per solution, just before its child scanner runs.
        /// </summary>
        public delegate void ScanFoundDeviceDelegate();
        public event ScanFoundDeviceDelegate ScanFoundDeviceEvent;

        /// <summary>
        /// Receives the text that DtmTexte.Text gives for a message key.
        /// </summary>
        public delegate void ScanMessageDelegate(string txt);
        public event ScanMessageDelegate ScanMessageEvent;

        /// <summary>
        /// Receives the id of a node that StepConnect has just connected.
        /// </summary>
        public delegate void SetOnlineDelegate(string id);
        public event SetOnlineDelegate SetOnlineEvent;

        /// <summary>
        /// Raised at the start of StepScanNextLevel with the strategy that holds the found
        /// solutions, before any child scanner is made.
        /// </summary>
        public delegate void SelectNextScanStepDelegate(clsStrategyZALVAREN strat);
        public event SelectNextScanStepDelegate SelectNextScanStepEvent;

        /// <summary>
        /// The array layout depends on the event: the found event gets six items and the update
        /// event two, as built in Fdt121ChannelScanResponse.
        /// </summary>
        public delegate void ChannelScanFoundDeviceDelegate(object[] cmetadataIP, clsStrategyZALVAREN currStrat, clsScanner u);
        public event ChannelScanFoundDeviceDelegate ChannelScanFoundDeviceEvent;
        public event ChannelScanFoundDeviceDelegate ChannelScanUpdateDeviceEvent;
        public event ChannelScanFoundDeviceDelegate ChannelScanRemoveDeviceEvent;

        public delegate void ShowBluetoothDeviceSelectionDelegate(clsScanner scanner);
        public event ShowBluetoothDeviceSelectionDelegate ShowBluetoothDeviceSelectionEvent;

        /// <summary>
        /// Raised when a final channel scan response arrives while SelectScannedDevices is off.
        /// </summary>
        public delegate void ChannelScanHasFinishedDelegate();
        public event ChannelScanHasFinishedDelegate ChannelScanHasFinishedEvent;
        /// <summary>
        /// When true, a final channel scan response sends the same scan request again instead of
        /// ending the channel scan.
        /// </summary>
        public static bool SelectScannedDevices { get; internal set; }

        /// <summary>
        /// Pause in milliseconds between two passes of the Worker loop.
        /// </summary>
        private int m_iSleepTime;
        /// <summary>
        /// The step that the next unblocked pass runs; each step method sets its successor before
        /// it can block.
        /// </summary>
        public clsScanner.Steps Step;
        /// <summary>
        /// Set while a request is outstanding; doAsyncScanJob runs no step until a callback, a
        /// cancel or the step itself clears it.
        /// </summary>
        private bool wait;
        public bool Wait
        {
            get { return wait; }
            set { wait = value; }
        }
        /// <summary>
        /// Index into m_ActualNode.Children of the channel being scanned. -1 means none yet; each
        /// scan request step adds one before it uses the index.
        /// </summary>
        private int m_iChannelToScan;
        /// <summary>
        /// Count of outstanding scan requests. It goes up when a request is accepted and down on a
        /// scan response or a cancel; the wait after a classic scan ends when it reaches zero.
        /// </summary>
        private int m_iActiveScanJobs;

        /// <summary>
        /// Called with each node this scanner adds, and handed on to child scanners.
        /// </summary>
        public System.Action<PWID.Interfaces.IPACTwareProjectNode> OnNewNodeAdded { get; set; }
        /// <summary>
        /// Node under which StepAddNode adds the new node, with null meaning the top level; a child
        /// scanner gets the channel node of its parent scanner.
        /// </summary>
        private PWID.Interfaces.IPACTwareProjectNode m_ParentNode;
        /// <summary>
        /// The node being scanned, either set through StartNode or created by StepAddNode.
        /// </summary>
        private PWID.Interfaces.IPACTwareProjectNode m_ActualNode;
        /// <summary>
        /// Communication of the channel being scanned; the scan request and every connect,
        /// transaction and disconnect of the strategy's jobs go through it.
        /// </summary>
        private IFdtCommunication m_FdtCommunication;

        /// <summary>
        /// Invoke id of the latest connect, transaction or disconnect request. Transaction and
        /// disconnect responses are accepted only when their id equals it, ignoring case.
        /// </summary>
        private string m_RefID;
        private Addin m_Addin;
        /// <summary>
        /// A scanner given a node here skips adding and patching, and the channel index is reset so
        /// that scanning begins with the node's first child.
        /// </summary>
        public PWID.Interfaces.IPACTwareProjectNode StartNode
        {
            set
            {
                this.m_ActualNode = value;
                this.m_iChannelToScan = -1;
            }
        }
        private clsStrategyZALVAREN m_Strategy;
        /// <summary>
        /// Replaces the strategy with one built from the string; the scan request steps later
        /// replace it again with a fresh one.
        /// </summary>
        public void SetStrategy(string strategy)
        {
            this.m_Strategy = new clsStrategyZALVAREN(this.m_Addin);
            this.m_Strategy.FromString(strategy);
        }
        public clsStrategyZALVAREN GetStrategy()
        {
            return this.m_Strategy;
        }

        private XmlDocument xmlJobInfoDoc;
        /// <summary>
        /// Parses the job XML. After a parse failure there is no job info: the gateway flag then
        /// reads true, the P3 flags read false and the selected children are null, while the
        /// catalogue and patch properties need a parsed document.
        /// </summary>
        public string JobInfo
        {
            set
            {
                try
                {
                    this.xmlJobInfoDoc = new XmlDocument();
                    this.xmlJobInfoDoc.LoadXml(value);
                }
                catch
                {
                    this.xmlJobInfoDoc = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Addresses already reported by the running channel scan; a new address raises the found
        /// event and a known one the update event.
        /// </summary>
        private List<string> channelScanAdresses;
        /// <summary>
        /// The running channel scan, or null when none runs.
        /// </summary>
        private IFdtChannelScan fdtChannelScan;
        /// <summary>
        /// Kept so OnScanResponse can route answers to the channel-scan handler, and so a final
        /// answer can send the identical request again.
        /// </summary>
        private string channelScanInvokeID;
        private string channelScanRequestXml;

        /// <summary>
        /// A scanner starts at AddNode with no node, no parent and no channel; a start node, job
        /// info or strategy are set afterwards through the properties.
        /// </summary>
        public clsScanner(Addin addin, CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
            this.m_Addin = addin;
            this.m_sID = clsScanner.GetGuid(true);
            this.ScanMessageEvent = null;
            this.ScanFoundDeviceEvent = null;
            this.m_iSleepTime = 100;
            this.Step = clsScanner.Steps.AddNode;
            this.m_ActualNode = null;
            this.m_ParentNode = null;
            this.m_iChannelToScan = -1;
            this.m_iActiveScanJobs = 0;
            this.m_bRun = false;
        }

        public static string GetGuid(bool braces)
        {
            if (braces)
                return "{" + Guid.NewGuid().ToString() + "}";
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Does nothing when no message handler is attached.
        /// </summary>
        void MSG(string s)
        {
            if (this.ScanMessageEvent != null)
                this.ScanMessageEvent(DtmTexte.Text(s));
        }
        /// <summary>
        /// Returns null when the node is null or lacks the attribute, so callers can test for
        /// absence without exceptions.
        /// </summary>
        string GetSafeAttribute(XmlNode node, string attr)
        {
            XmlAttribute attribute = node == null ? null : node.Attributes[attr];
            if (attribute == null) return null;
            return attribute.Value;
        }
        /// <summary>
        /// usePI picks which patch entries apply. Entries with interface ZALVAREN are used on the
        /// VVO parameter XML, and entries with interface FDT on the standard DTM parameter XML.
        /// Each entry names an XPath in node and an attribute in attr.
        /// </summary>
        private void PatchXml(XmlDocument doc, XmlNamespaceManager nsmgr, XmlNode xmlPatch, bool usePI)
        {
            if (xmlPatch == null) return;
            // Each entry must carry node and attr attributes, or it throws. The value is the
            // entry's inner XML with the five standard entities turned back into characters, so
            // escaped markup comes out as markup.
            foreach (XmlNode patch in xmlPatch.SelectNodes(usePI ? "//Parameter[@interface='ZALVAREN']" : "//Parameter[@interface='FDT']"))
            {
                string node = patch.Attributes["node"].Value;
                string attr = patch.Attributes["attr"].Value;
                string value = patch.InnerXml;
                if (value != null)
                {
                    value = value.Replace("&amp;", "&");
                    value = value.Replace("&lt;", "<");
                    value = value.Replace("&gt;", ">");
                    value = value.Replace("&quot;", "\"");
                    value = value.Replace("&apos;", "\'");
                }
                // When the XPath finds a node, only an attribute that already exists is changed;
                // no attribute is created.
                XmlNode xmlnode = doc.SelectSingleNode(node, nsmgr);
                if (xmlnode != null)
                {
                    XmlAttribute xmlattribute = xmlnode.Attributes[attr];
                    if (xmlattribute != null)
                        xmlattribute.Value = value;
                }
                else
                { // exported variable
                    // With no matching node, an XPath that holds one quoted name, such as
                    // //Var[@name='Tag1'], splits into three parts. This adds an ExportedVariable
                    // with name and newName Tag1, the value and status "1" under the document's
                    // first child. Other unmatched paths are ignored.
                    string[] e = node.Split(new string[] { "'" }, StringSplitOptions.None);
                    if (e.Length == 3)
                    {
                        xmlnode = doc.CreateNode(XmlNodeType.Element, "ExportedVariable", "");

                        XmlAttribute xmlattribute = doc.CreateAttribute("name");
                        xmlattribute.Value = e[1];
                        xmlnode.Attributes.Append(xmlattribute);
                        xmlattribute = doc.CreateAttribute("newName");
                        xmlattribute.Value = e[1];
                        xmlnode.Attributes.Append(xmlattribute);
                        xmlattribute = doc.CreateAttribute("value");
                        xmlattribute.Value = value;
                        xmlnode.Attributes.Append(xmlattribute);
                        xmlattribute = doc.CreateAttribute("status");
                        xmlattribute.Value = "1";
                        xmlnode.Attributes.Append(xmlattribute);
                        doc.FirstChild.AppendChild(xmlnode);
                    }
                }
            }
        }

        /// <summary>
        /// Both read attributes of the job root element and need parsed job info; a missing
        /// attribute gives null.
        /// </summary>
        string JobInfo_CatalogueId { get { return GetSafeAttribute(this.xmlJobInfoDoc.DocumentElement, "catalogueId"); } }
        string JobInfo_CatalogueIdPlicscomSubdevice { get { return GetSafeAttribute(this.xmlJobInfoDoc.DocumentElement, "CatalogIdPlicscomSubdevice"); } }
        /// <summary>
        /// Serial numbers from the Serno attribute of each SelectedChild element. The result is
        /// null, not empty, when there is no job info or no such element, and StepScanNextLevel
        /// takes null as no filter.
        /// </summary>
        StringCollection JobInfo_SelectedChildren
        {
            get
            {
                if (this.xmlJobInfoDoc == null)
                    return null;
                XmlNodeList childNodes = this.xmlJobInfoDoc.SelectNodes("//SelectedChild");
                if (childNodes == null || childNodes.Count == 0)
                    return null;
                StringCollection sc = new StringCollection();
                foreach (XmlNode n in childNodes)
                    sc.Add(n.Attributes["Serno"].Value);
                return sc;
            }
        }
        /// <summary>
        /// With no job info the node counts as a gateway, so a root scanner started from StartNode
        /// goes on to scan its channels. Only "yes" and "true" count as set.
        /// </summary>
        bool JobInfo_IsGateway { get { if (this.xmlJobInfoDoc == null) return true; return GetSafeAttribute(this.xmlJobInfoDoc.DocumentElement, "isGateway") == "yes"; } }
        bool JobInfo_IsP3Device { get { if (this.xmlJobInfoDoc == null) return false; return GetSafeAttribute(this.xmlJobInfoDoc.DocumentElement, "P3device") == "true"; } }
        bool JobInfo_IsP3SubDevice { get { if (this.xmlJobInfoDoc == null) return false; return GetSafeAttribute(this.xmlJobInfoDoc.DocumentElement, "P3Subdevice") == "true"; } }
        /// <summary>
        /// The first DtmParameterPatch element anywhere in the job info, or null, which PatchXml
        /// takes as nothing to patch.
        /// </summary>
        XmlNode JobInfo_XmlDtmInformationPatch { get { return this.xmlJobInfoDoc.SelectSingleNode("//DtmParameterPatch"); } }

        #region FDT interface implementation
        public void OnAbort(string communicationReference)
        {

        }

        public void OnConnectResponse(string invokeId, string response)
        {
            // On cancellation the current job is closed and the wait is lifted without reading the
            // response, so the loop reaches a step that checks the token.
            if (cancellationToken.IsCancellationRequested)
            {
                this.m_Strategy.JobFinished();
                this.Wait = false;
                return;
            }
            XmlDocument response_xml = new XmlDocument();
            response_xml.LoadXml(response);
            #region HART
            // The response is tried against both the HART and the Profibus DPV1 communication
            // schemas. Whichever namespace matches its ConnectResponse supplies the communication
            // reference passed to the strategy.
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(response_xml.NameTable);
            xmlNamespaceManager.AddNamespace("dns", "x-schema:FDTHARTCommunicationSchema.xml");
            xmlNamespaceManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            XmlNode connectResponse = response_xml.SelectSingleNode("/dns:FDT/dns:ConnectResponse", xmlNamespaceManager);
            if (connectResponse != null)
            {
                this.m_Strategy.JobSetCommunicationReference(connectResponse.Attributes["communicationReference"].Value);
            }
            #endregion
            #region PBDPV1
            XmlNamespaceManager xmlNamespaceManager1 = new XmlNamespaceManager(response_xml.NameTable);
            xmlNamespaceManager1.AddNamespace("dns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
            xmlNamespaceManager1.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

            XmlNode connectResponse1 = response_xml.SelectSingleNode("/dns:FDT/dns:ConnectResponse", xmlNamespaceManager1);
            if (connectResponse1 != null)
            {
                this.m_Strategy.JobSetCommunicationReference(connectResponse1.Attributes["communicationReference"].Value);
            }
            #endregion
            // The invokeId is not compared here, so any connect response lifts the wait. The loop
            // then runs vvoTransaction, which StepVvoConnect set before it sent the request.
            this.Wait = false;
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
            // Comparing with m_RefID ignores answers to earlier requests, while cancellation
            // closes the job whatever the id. Step was set to vvoConnect when the disconnect was
            // sent, so lifting Wait makes the loop ask the strategy for its current job after
            // JobFinished.
            if (invokeId.ToUpper() == this.m_RefID.ToUpper() || cancellationToken.IsCancellationRequested)
            {
                this.m_Strategy.JobFinished();
                this.Wait = false;
            }
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                this.m_Strategy.JobFinished();
                this.Wait = false;
                return;
            }
            if (invokeId.ToUpper() == this.m_RefID.ToUpper())
            {
                this.m_Strategy.AddInformation(response);
                this.Wait = false;
            }
        }

        public void OnApplicationClosed(string invokeId)
        {
        }

        public void OnChannelFunctionChanged(string systemTag, string channelPath)
        {
        }

        public void OnDownloadFinished(string invokeId, bool success)
        {
        }

        public void OnErrorMessage(string systemTag, string errorMessage)
        {
        }

        public void OnFunctionChanged(string systemTag)
        {
        }

        public void OnInvokedFunctionFinished(string invokeId, bool success)
        {
        }

        public void OnNavigation(string systemTag)
        {
        }

        public void OnOnlineStateChanged(string systemTag, bool onlineState)
        {
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
        }

        public void OnPreparedToRelease(string systemTag)
        {
        }

        public void OnPreparedToReleaseCommunication(string systemTag)
        {
        }

        public void OnPrint(string systemTag, string functionCall)
        {
        }

        public void OnProgress(string systemTag, string title, short percent, bool show)
        {
        }

        public void OnScanResponse(string invokeId, string response)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                this.m_Strategy.JobFinished();
                this.Wait = false;
                return;
            }
            clsDebug.TraceIn();
            MSG("clsScanner_913");
            // When the current user's Debug key holds a DebugOut-ScanResponse value, each
            // non-cancelled scan response is written to that path. The key is created when it is
            // missing, and no value means no logging.
            RegistryKey y = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\Debug");
            if (y == null) y = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\Debug");
            string sPathname = (string)y.GetValue("DebugOut-ScanResponse", null);
            if (sPathname != null)
                ctrlWizzard.LogToFile(sPathname, response);
            // Channel scan answers carry the invoke id stored by StepFdtChannelScanRequest. Any
            // other id, including that of a classic scan request, takes the classic path.
            if (invokeId == channelScanInvokeID)
                Fdt121ChannelScanResponse(invokeId, response);
            else
                Fdt12ScanResponse(invokeId, response);
            clsDebug.TraceOut();
        }

        /// <summary>
        /// Gives the whole response to the strategy to identify against the catalogue and counts
        /// one scan job as done. The wait is lifted only when no scan jobs remain, and the loop
        /// then runs the vvoConnect step set by StepFdtScanRequest.
        /// </summary>
        private void Fdt12ScanResponse(string invokeId, string response)
        {
            this.m_Strategy.IdentifyDevices(response, this.m_Addin.PWBO.Catalogue.Collection);
            this.m_iActiveScanJobs--;
            if (this.m_iActiveScanJobs <= 0)
                this.Wait = false;
        }
        /// <summary>
        /// Handles each provisional or final answer of a running channel scan. While no address has
        /// been reported yet, the strategy sees the whole response; after that, answers are cut
        /// down to unreported addresses so that no device is identified twice.
        /// </summary>
        private void Fdt121ChannelScanResponse(string invokeId, string response)
        {
            if (channelScanAdresses.Count == 0)
            {
                m_Strategy.IdentifyDevices(response, m_Addin.PWBO.Catalogue.Collection);
            }
            else
            {
                XmlDocument responseNewDevices = ReduceResponseToNewDevices(response);
                m_Strategy.IdentifyNewDevices(responseNewDevices, m_Addin.PWBO.Catalogue.Collection);
            }
            XmlDocument responseDoc = new XmlDocument();
            responseDoc.LoadXml(response);                                     // load it into an XmlDocument 
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(responseDoc.NameTable);
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
            nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
            // GetElementsByTagName matches the qualified name as written, so the response must use
            // the DevScanId prefix; only the first ScanIdentifications element is read.
            XmlNodeList scanIdentificationsLists = responseDoc.GetElementsByTagName("DevScanId:ScanIdentifications");    // get elements 
            if (scanIdentificationsLists != null && scanIdentificationsLists.Count > 0)
            {
                foreach (XmlNode identification in scanIdentificationsLists[0].ChildNodes)
                {
                    //order of nodes specified in https://fdt-jip.org/Specification/V121/WD/FDT_XMLSchema_V121_special_Channel_Scan_WD/Topology_Scan_Response/index.AU_TopologyScanSpecialFunctions_File.html?browser=chrome
                    XmlNode xn = identification.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                    // Each identification needs an IdAddress child with an address attribute; the
                    // address is the key that tells new devices from known ones.
                    string address = xn.Attributes.GetNamedItem("vvoident:address").Value;
                    if (!this.channelScanAdresses.Contains(address))
                    {
                        xn = identification.SelectSingleNode("DevScanId:IdDeviceName", nsmgr);
                        string deviceName = xn.Attributes.GetNamedItem("vvoident:deviceName").Value;

                        xn = identification.SelectSingleNode("DevScanId:IdTag", nsmgr);
                        string tagName = xn.Attributes.GetNamedItem("vvoident:tag").Value;

                        xn = identification.SelectSingleNode("DevScanId:IdSerialNumber", nsmgr);
                        string serialNumber = xn.Attributes.GetNamedItem("vvoident:serialNumber").Value;

                        xn = identification.SelectSingleNode("DevScanId:IdConnectable", nsmgr);
                        // A missing IdConnectable element counts as connectable, "1".
                        string connectable = "1";
                        if (xn != null)
                            connectable = xn.Attributes.GetNamedItem("vvoident:connectable").Value;

                        // Layout that ChannelScanFoundDeviceEvent handlers read: a false flag, the
                        // device name, tag, serial number, address object and connectable string.
                        // Items 1 to 3 may be rewritten below.
                        object[] cmetadataBls = {
                            false,
                            deviceName,
                            tagName,
                            serialNumber,
                            new clsIPaddress(address),
                            connectable
                        };
                        // For these module names the tag holds both a name and a tag. Example:
                        // "Level 1 (T42)" is trimmed to "Level 1 (T42" with '(' at index 8; the
                        // name becomes the first 7 characters, "Level 1", without the space before
                        // '(', and the tag becomes "T42".
                        if (deviceName.ToUpper() == "PLICSCOM" || deviceName.ToUpper() == "BLUETOOTH MODULE" || deviceName.ToUpper() == "BLUETOOTH COMMUNICATOR")
                        {
                            string ttt = tagName.TrimEnd(new char[] { ')' });
                            int ind = ttt.IndexOf('(');
                            if ((ind > -1) && ind <= ttt.Length - 1)
                            {
                                cmetadataBls[1] = ttt.Substring(0, ind - 1);
                                cmetadataBls[2] = ttt.Substring(ind + 1, ttt.Length - ind - 1);

                                xn = identification.SelectSingleNode("DevScanId:IdPlicscomSubDevice", nsmgr);
                                // The serial number becomes the part after the first underscore of
                                // plicscomSubDevice, so "A_B" gives "B"; without an underscore the
                                // scanned serial number stays.
                                string[] attrval = xn.Attributes.GetNamedItem("vvoident:plicscomSubDevice").Value.Split('_');
                                if (attrval.Length >= 2)
                                    cmetadataBls[3] = attrval[1];
                            }
                        }
                        //process new device
                        if (this.ChannelScanFoundDeviceEvent != null)
                            this.ChannelScanFoundDeviceEvent(cmetadataBls, m_Strategy, this);
                        // Once remembered, the address makes later answers report this device
                        // through the update event, and it keeps the device out of the reduced
                        // response.
                        this.channelScanAdresses.Add(address);
                    }
                    else
                    {
                        // For a device reported before, only its address and connectable flag are
                        // passed on, as a two-item array.
                        xn = identification.SelectSingleNode("DevScanId:IdConnectable", nsmgr);
                        string connectable = "1";
                        if (xn != null)
                            connectable = xn.Attributes.GetNamedItem("vvoident:connectable").Value;
                        object[] cmetadataNew = {
                            new clsIPaddress(address),
                            connectable
                        };
                        if (this.ChannelScanUpdateDeviceEvent != null)
                            this.ChannelScanUpdateDeviceEvent(cmetadataNew, m_Strategy, this);
                    }
                }
                // A provisional answer ends here with Wait still set. A final one either ends the
                // channel scan or, when SelectScannedDevices is set, sends the same request with
                // the same invoke id again, so the list keeps refreshing until
                // Fdt121CancelChannelScan stops it.
                if (scanIdentificationsLists[0].Attributes.GetNamedItem("resultState").Value.ToLower() == "final")
                {
                    if (!SelectScannedDevices)
                    {
                        //abort
                        this.ChannelScanHasFinishedEvent();
                        // Clearing fdtChannelScan makes a later Fdt121CancelChannelScan return
                        // true without acting. The job count drops, and the lifted wait lets the
                        // loop go on to vvoConnect.
                        fdtChannelScan = null;
                        this.m_iActiveScanJobs--;
                        this.Wait = false;
                        return;
                    }
                    else
                    {
                        this.fdtChannelScan.ScanRequest(channelScanInvokeID, channelScanRequestXml);
                    }
                }
            }
        }
        /// <summary>
        /// reduces the scan response to new ones, by 
        /// 1) no ScanIdentification
        /// 2) new ScanIdentification
        /// </summary>
        /// <param name="response"></param>
        /// <returns> XmlDocument</returns>
        private XmlDocument ReduceResponseToNewDevices(string response)
        {
            // The response is parsed twice. One copy is only read to pick the new identifications;
            // the other is emptied and refilled, so the picked nodes are never moved out of the
            // list being walked.
            XmlDocument responseDloc = new XmlDocument();
            responseDloc.LoadXml(response);
            XmlDocument responseNew = new XmlDocument();
            responseNew.LoadXml(response);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(responseDloc.NameTable);
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
            nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
            List<XmlNode> newScanIdentification = new List<XmlNode>();
            XmlNodeList scanIdentificationsLists = responseDloc.GetElementsByTagName("DevScanId:ScanIdentifications");    // get elements 
            if (scanIdentificationsLists != null && scanIdentificationsLists.Count > 0)
            {
                foreach (XmlNode identification in scanIdentificationsLists[0].ChildNodes)
                {
                    XmlNode xn = identification.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                    string address = xn.Attributes.GetNamedItem("vvoident:address").Value;
                    if (!this.channelScanAdresses.Contains(address))
                    {
                        newScanIdentification.Add(identification);
                    }
                }
            }
            // Relies on ScanIdentifications being the first child of the document's second node,
            // which is the root element after the XML declaration. RemoveAll clears it before the
            // new identifications are put back.
            XmlNode scanIdentifications = responseNew.ChildNodes[1].ChildNodes[0];
            scanIdentifications.RemoveAll();
            foreach (XmlNode xn in newScanIdentification)
            {
                // ImportNode copies the node into responseNew, because a node of responseDloc
                // cannot be appended to another document directly.
                var ins = responseNew.ImportNode(xn, true);
                scanIdentifications.AppendChild(ins);
            }
            return responseNew;
        }

        /// <summary>
        /// Stops a running channel scan: it cancels the request, drops the scan object, counts the
        /// job as done and lifts the wait so the loop moves on to vvoConnect. It returns
        /// CancelAction's result, or true when no channel scan is running.
        /// </summary>
        public bool Fdt121CancelChannelScan()
        {
            if (this.fdtChannelScan != null && this.channelScanInvokeID != String.Empty)
            {
                var canceled = fdtChannelScan.CancelAction(channelScanInvokeID);
                this.fdtChannelScan = null;
                this.m_iActiveScanJobs--;
                this.Wait = false;
                return canceled;
            }
            return true;
        }

        public void OnUploadFinished(string invokeId, bool success)
        {
        }

        public void OnScanHardwareResponse(string invokeId, string response)
        {
        }
        #endregion
        #region steps
        /// <summary>
        /// With a node already present from StartNode, adding and patching are skipped and the scan
        /// goes straight to Connect. Otherwise a node is added from the job's catalogueId under the
        /// parent node, or at the top level when there is no parent, and PatchParameter follows. A
        /// failure ends the scan.
        /// </summary>
        private void StepAddNode()
        {
            if (this.m_ActualNode != null && this.m_ActualNode != null)
            {
                this.Step = clsScanner.Steps.Connect;
                this.Wait = false;
            }
            else
            {
                this.Step = clsScanner.Steps.PatchParameter;
                this.Wait = true;
                string parentId = this.m_ParentNode != null ? this.m_ParentNode.Id : null;
                try
                {
                    // Begin and End are called back to back, so the node is added within this
                    // pass; the returned pointer is then turned into the project node.
                    string nodePointer = this.m_Addin.PWBO.Project.EndAddProjectNodeFromCatalogue(this.m_Addin.PWBO.Project.BeginAddProjectNodeFromCatalogue(parentId, parentId, this.JobInfo_CatalogueId, null, null));
                    this.m_ActualNode = this.m_Addin.PWBO.Project.GetProjectNode(nodePointer);
                    if (this.OnNewNodeAdded != null)
                        this.OnNewNodeAdded(this.m_ActualNode);
                    // A new node has not scanned any channel yet, so the channel index restarts at
                    // -1.
                    this.m_iChannelToScan = -1;
                    this.Wait = false;
                }
                catch (Exception e)
                {
                    clsDebug.Trace(e.Message);
                    this.Step = clsScanner.Steps.end;
                    this.Wait = false;
                }
            }
        }
        /// <summary>
        /// When the job info names CatalogIdPlicscomSubdevice, this adds a sub-node from that
        /// catalogue entry below the current node and makes it the current node, so the following
        /// Connect works on the sub-node. Without that attribute only the channel index is reset. A
        /// failure ends the scan.
        /// </summary>
        private void StepAddSubNode()
        {
            this.Step = clsScanner.Steps.Connect;
            this.Wait = true;
            try
            {
                string catid = this.JobInfo_CatalogueIdPlicscomSubdevice;
                if (!string.IsNullOrEmpty(catid))
                {

                    this.m_ParentNode = this.m_ActualNode;
                    string parentId = this.m_ParentNode != null ? this.m_ParentNode.Id : null;
                    parentId = this.m_ParentNode != null ? this.m_ParentNode.Id : null;
                    string nodePointer = this.m_Addin.PWBO.Project.EndAddProjectNodeFromCatalogue(
                        this.m_Addin.PWBO.Project.BeginAddProjectNodeFromCatalogue(parentId, parentId, catid, null, null));
                    this.m_ActualNode = this.m_Addin.PWBO.Project.GetProjectNode(nodePointer);
                    if (this.OnNewNodeAdded != null)
                        this.OnNewNodeAdded(this.m_ActualNode);
                }
                this.m_iChannelToScan = -1;
                this.Wait = false;
            }
            catch (Exception e)
            {
                clsDebug.Trace(e.Message);
                this.Step = clsScanner.Steps.end;
                this.Wait = false;
            }
        }
        /// <summary>
        /// Writes the job's DtmParameterPatch entries into the node's DTM. A DTM with IVVOParent
        /// gets the ZALVAREN entries through get_parameters and set_parameters. Otherwise those
        /// entries go into the XML held in the VvoInformationChannel parameter of its first
        /// non-communication channel. When that second route finds nothing or throws, the FDT
        /// entries are applied through IDtmParameter.
        /// </summary>
        private void StepPatchParameter()
        {
            clsDebug.TraceIn();
            this.Step = clsScanner.Steps.Connect;
            XmlDocument xmlP = new XmlDocument();
            object objectPointer = this.m_ActualNode.EndGetObjectPointer(this.m_ActualNode.BeginGetObjectPointer(this.m_ActualNode.Id, null, null));
            IVVOParent parent = objectPointer as IVVOParent;
            bool bUsePatch = parent == null;

            // P3 is chosen when the job info has P3device="true", and P2 otherwise; only the
            // IVVOParent route receives it.
            string plattform = "P2";
            if (this.JobInfo_IsP3Device)
                plattform = "P3";
            object[] args;
            if (parent != null)
            {
                args = new object[] { plattform };
                parent.VVOFunction("set_plattform", ref args);
            }
            if (parent != null)
            {
                object[] parameters = new object[] { null };
                args = parameters;
                // args is passed by ref, so the one-item array carries the parameter XML in and
                // out of VVOFunction; a null result skips patching.
                string xmlInformationString = (string)parent.VVOFunction("get_parameters", ref args);
                if (xmlInformationString != null)
                {
                    xmlP.LoadXml(xmlInformationString);
                    this.PatchXml(xmlP, null, this.JobInfo_XmlDtmInformationPatch, true);
                    parameters[0] = xmlP.OuterXml;
                    args = parameters;
                    parent.VVOFunction("set_parameters", ref args);
                }
            }
            else
            {
                // The same identifier is used to read and to write the channel parameters below.
                string guid = "41AC4930-B617-11D4-9393-004033A0F806";
                Jigfdt.Fdt100.IFdtChannel dtmTool = GetVvoChannel(objectPointer as IDtm);
                if (dtmTool != null)
                {
                    XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlP.NameTable);
                    xmlNamespaceManager.AddNamespace("dns", "x-schema:FDTVVOChannelParameterSchema.xml");
                    xmlNamespaceManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                    // The new document is built on the manager's name table, so the dns and fdt
                    // prefixes registered above resolve against its names.
                    xmlP = new XmlDocument(xmlNamespaceManager.NameTable);
                    xmlP.LoadXml(dtmTool.GetChannelParameters("FDT", guid));
                    try
                    {
                        // VvoInformationChannel holds a second XML document as text; it is parsed,
                        // patched and written back as text, and then the whole channel parameter
                        // XML is set again. Any exception here is swallowed and leaves bUsePatch
                        // set, so the IDtmParameter route is tried.
                        if (xmlP.DocumentElement.SelectSingleNode("//dns:VvoInformationChannel", xmlNamespaceManager) is XmlElement xmlInformationString)
                        {
                            XmlDocument xmlInformation = new XmlDocument();
                            xmlInformation.LoadXml(xmlInformationString.InnerText);
                            this.PatchXml(xmlInformation, null, this.JobInfo_XmlDtmInformationPatch, true);
                            xmlInformationString.InnerText = xmlInformation.OuterXml;
                            dtmTool.SetChannelParameters("FDT", guid, xmlP.OuterXml);
                            bUsePatch = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (bUsePatch)
            {
                Jigfdt.Fdt100.IDtmParameter dtmParameter = objectPointer as Jigfdt.Fdt100.IDtmParameter;
                if (dtmParameter != null)
                {
                    xmlP.LoadXml(dtmParameter.GetParameters(string.Empty));
                    XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlP.NameTable);
                    xmlNamespaceManager.AddNamespace("dns", "x-schema:DTMParameterSchema.xml");
                    xmlNamespaceManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                    xmlNamespaceManager.AddNamespace("fdtvvodevice", "x-schema:#InlineDTMVVODeviceSchema.xml");
                    // This route uses the FDT entries, with prefixes for the DTM parameter schema
                    // and the inline device schema available to their XPaths.
                    this.PatchXml(xmlP, xmlNamespaceManager, this.JobInfo_XmlDtmInformationPatch, false);
                    dtmParameter.SetParameters(string.Empty, xmlP.OuterXml);
                }
            }
            // Releases the object pointer taken at the start of the step.
            this.m_ActualNode.EndReleaseObjectPointer(this.m_ActualNode.BeginReleaseObjectPointer(this.m_ActualNode.Id, null, null));
            clsDebug.TraceOut();
        }

        /// <summary>
        /// For an IVVOParent DTM, this sets the platform from P3Subdevice and writes the job's
        /// TagSubdevice and SerialnumberSubdevice values into the parameters named tag and
        /// seriennummer, marking each changed one with status "3". An empty value leaves its
        /// parameter as it is. The next step is Connect.
        /// </summary>
        private void StepPatchSubDeviceParameter()
        {
            this.Step = clsScanner.Steps.Connect;

            XmlDocument xmlP = new XmlDocument();
            IVVOParent parent = this.m_ActualNode.EndGetObjectPointer(this.m_ActualNode.BeginGetObjectPointer(this.m_ActualNode.Id, null, null)) as IVVOParent;

            string plattform = "P2";
            if (this.JobInfo_IsP3SubDevice)
                plattform = "P3";
            object[] args;
            if (parent != null)
            {
                args = new object[] { plattform };
                parent.VVOFunction("set_plattform", ref args);
            }

            if (parent != null)
            {//only for bluetooth 
                object[] parameters = new object[] { null };
                args = parameters;
                string xmlInformationString = (string)parent.VVOFunction("get_parameters", ref args);
                if (xmlInformationString != null)
                {
                    xmlP.LoadXml(xmlInformationString);
                    var tag = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "TagSubdevice");
                    var serno = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "SerialnumberSubdevice");
                    // Parameters are read as the children of the document's first child, and each
                    // needs name, status and value attributes.
                    foreach (XmlNode xn in xmlP.ChildNodes[0].ChildNodes)
                    {
                        if (xn.Attributes["name"].Value == "tag" && !string.IsNullOrEmpty(tag))
                        {
                            xn.Attributes["status"].Value = "3";
                            xn.Attributes["value"].Value = tag;
                        }
                        if (xn.Attributes["name"].Value == "seriennummer" && !string.IsNullOrEmpty(serno))
                        {
                            xn.Attributes["status"].Value = "3";
                            xn.Attributes["value"].Value = serno;
                        }
                    }
                    parameters[0] = xmlP.OuterXml;
                    args = parameters;
                    parent.VVOFunction("set_parameters", ref args);
                }
            }
            this.m_ActualNode.EndReleaseObjectPointer(this.m_ActualNode.BeginReleaseObjectPointer(this.m_ActualNode.Id, null, null));
        }
        /// <summary>
        /// The communication of the node's DTM channel with the given path (the caption of the
        /// channel's project node), or null when the DTM has no such channel.
        /// </summary>
        private IFdtCommunication GetFdtCommunication(PWID.Interfaces.IPACTwareProjectNode node, string channelPath)
        {
            // The node's DTM must implement IDtmChannel; the first channel that is also
            // IFdtCommunication and whose path equals channelPath is returned.
            Jigfdt.Fdt100.IDtmChannel dtm = node.EndGetObjectPointer(node.BeginGetObjectPointer(node.Id, null, null)) as Jigfdt.Fdt100.IDtmChannel;
            if (dtm != null && dtm.GetChannels() != null)
            {
                foreach (Jigfdt.Fdt100.IFdtChannel channel in dtm.GetChannels())
                {
                    if (channel is IFdtCommunication && channel.GetChannelPath() == channelPath)
                        return (IFdtCommunication)channel;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first channel that is not a communication channel. It returns null for a
        /// null DTM, a DTM without IDtmChannel, no channel collection, or only communication
        /// channels.
        /// </summary>
        private Jigfdt.Fdt100.IFdtChannel GetVvoChannel(Jigfdt.Fdt100.IDtm dtmObjectPointer)
        {
            if (dtmObjectPointer == null)
            {
                return null;
            }
            if (dtmObjectPointer is Jigfdt.Fdt100.IDtmChannel)
            {
                Jigfdt.Fdt100.IFdtChannelCollection channels = ((Jigfdt.Fdt100.IDtmChannel)dtmObjectPointer).GetChannels();
                if (channels != null)
                {
                    foreach (Jigfdt.Fdt100.IFdtChannel channel in channels)
                    {
                        if (!(channel is Jigfdt.Fdt100.IFdtCommunication))
                        {
                            return channel;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Connects the node only when its online state is neither no-communication nor
        /// online-not-verified, its catalogue entry supports online connect, and it is a gateway or
        /// SetOnline or UploadDevices is set. The next step is Upload in every case except a failed
        /// connect, which ends the scan.
        /// </summary>
        private void StepConnect()
        {
            this.Step = clsScanner.Steps.Upload;
            if (this.m_ActualNode.OnlineState != PWID.Enumerations.PACTwareEnumNodeOnlineState.enumNoCommunication &&
                this.m_ActualNode.OnlineState != PWID.Enumerations.PACTwareEnumNodeOnlineState.enumOnlineNotVerified &&
                this.m_ActualNode.CatalogueObject.UseCaseSupported(PWID.Enumerations.PACTwareEnumDeviceUseCase.enumOnlineConnect))
            {
                if (this.JobInfo_IsGateway || clsScanner.SetOnline || clsScanner.UploadDevices)
                {
                    try
                    {
                        // The connect is synchronous, so Wait is still false from the dispatcher
                        // when the step returns.
                        this.m_Addin.PWBO.Project.EndConnectNode(this.m_Addin.PWBO.Project.BeginConnectNode(this.m_ActualNode.Id, this.m_ActualNode.Id, false, false, null, null));
                        if (this.SetOnlineEvent != null)
                            this.SetOnlineEvent(this.m_ActualNode.Id);
                    }
                    catch (Exception e)
                    {
                        clsDebug.Trace(e.Message);
                        this.Step = clsScanner.Steps.end;
                        this.Wait = false;
                    }
                    return;
                }
            }
            this.Wait = false;
        }
        /// <summary>
        /// Moves to the next channel and, unless its protocols list the bus category checked below,
        /// sends a sub-topology scan request and counts it as active. It returns false when no scan
        /// job is active, and the caller then ends the scan. Example: with two children the index
        /// goes 0, then 1, then 2, which is out of range and ends the scan; a channel that sends no
        /// request ends it too.
        /// </summary>
        private bool StepFdtScanRequest()
        {
            clsDebug.TraceIn();
            bool returnvalue = true;
            this.Step = Steps.vvoConnect;
            this.Wait = true;
            // A fresh strategy is made for each channel, so solutions from an earlier channel do
            // not carry over.
            this.m_Strategy = new clsStrategyZALVAREN(this.m_Addin);
            clsScanner clsScanner = this;
            // The index starts at -1, so the first call scans child 0; the child is matched to a
            // DTM channel by its caption.
            int num = this.m_iChannelToScan + 1;
            clsScanner.m_iChannelToScan = num;
            if (num < this.m_ActualNode.Children.Count)
            {
                PWID.Interfaces.IPACTwareProjectNode child = this.m_ActualNode.Children[this.m_iChannelToScan];
                this.m_FdtCommunication = this.GetFdtCommunication(this.m_ActualNode, child.Caption);
                IFdtChannelSubTopology iFdtChannelSubTopology = this.m_FdtCommunication as IFdtChannelSubTopology;

                XmlDocument supportedProtocols_xml = new XmlDocument();
                supportedProtocols_xml.LoadXml(this.m_FdtCommunication.GetSupportedProtocols());
                XmlNamespaceManager xmlNamespaceManager_XmlResponse = new XmlNamespaceManager(supportedProtocols_xml.NameTable);
                xmlNamespaceManager_XmlResponse.AddNamespace("dns", "x-schema:DTMProtocolsSchema.xml");
                xmlNamespaceManager_XmlResponse.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                bool b = true;
                // A channel that lists this bus category is not scanned. Otherwise the DPV1 and
                // HART categories, when listed, set the strategy's generic types before the
                // request.
                if (supportedProtocols_xml.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='996D1498-387B-11D4-86E1-00E0987270B9']", xmlNamespaceManager_XmlResponse) != null)
                    b = false;
                if (b)
                {
                    XmlNode dpv1BusCategoryNode = supportedProtocols_xml.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='036D1499-387B-11D4-86E1-00E0987270B9']", xmlNamespaceManager_XmlResponse);
                    XmlNode hartBusCategoryNode = supportedProtocols_xml.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='036D1498-387B-11D4-86E1-00E0987270B9']", xmlNamespaceManager_XmlResponse);
                    if (dpv1BusCategoryNode != null) this.m_Strategy.SetGenericTypeDPV1();
                    if (hartBusCategoryNode != null) this.m_Strategy.SetGenericTypeHART();
                    // The request GUID is not kept, so its answer reaches Fdt12ScanResponse
                    // through OnScanResponse.
                    if (iFdtChannelSubTopology.ScanRequest(GetGuid(false))) this.m_iActiveScanJobs++;
                }
            }
            if (this.m_iActiveScanJobs <= 0)
            {
                returnvalue = false;
            }
            clsDebug.TraceOut();
            return returnvalue;
        }

        /// <summary>
        /// Starts a channel scan of all addresses on the next channel, with an empty address list
        /// and a fresh strategy. Like StepFdtScanRequest, it returns false when no scan job is
        /// active, which leads to the end step.
        /// </summary>
        private bool StepFdtChannelScanRequest()
        {
            clsDebug.TraceIn();
            bool returnvalue = true;
            this.channelScanAdresses = new List<string>();
            this.Step = Steps.vvoConnect;
            this.Wait = true;
            this.m_Strategy = new clsStrategyZALVAREN(this.m_Addin);
            clsScanner clsScanner = this;
            int num = this.m_iChannelToScan + 1;
            clsScanner.m_iChannelToScan = num;
            if (num < this.m_ActualNode.Children.Count)
            {
                PWID.Interfaces.IPACTwareProjectNode child = this.m_ActualNode.Children[this.m_iChannelToScan];
                this.m_FdtCommunication = this.GetFdtCommunication(this.m_ActualNode, child.Caption);

                IFdtChannelScan channelScan = this.m_FdtCommunication as IFdtChannelScan;
                fdtChannelScan = channelScan;
                channelScanRequestXml = "<?xml version=\"1.0\"?>\r\n" +
                    "<FDT xmlns=\"x-schema:FDTTopologyScanRequestSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                    "     <ScanMode scanMode=\"allAddresses\" fdt:busCategory=\"5934D7F1-3C04-4112-AD03-9A33AEBCE082\"/>\r\n" +
                    "</FDT>";
                // Stored so that OnScanResponse can route the answers here and a final answer can
                // repeat the request.
                channelScanInvokeID = clsScanner.GetGuid(false);

                if (channelScan.ScanRequest(channelScanInvokeID, channelScanRequestXml))
                {

                    this.m_iActiveScanJobs++;
                }
            }
            if (this.m_iActiveScanJobs <= 0)
            {
                returnvalue = false;
            }
            clsDebug.TraceOut();
            return returnvalue;
        }

        private void StepVvoConnect()
        {
            var x = this.m_Strategy.GetCurrentJob();
            if (x != null)
            {
                this.Step = clsScanner.Steps.vvoTransaction;
                this.Wait = true;
                XmlNode xnConnect = x.SelectSingleNode("ToDo/Connect");
                if (xnConnect != null)
                {
                    string str = this.GetSafeAttribute(xnConnect, "guidCommunication");
                    // The assignment inside the call stores the new invoke id in m_RefID, and
                    // later answers are matched against it; this scanner is passed as the event
                    // sink.
                    if (!this.m_FdtCommunication.ConnectRequest(this, this.m_RefID = clsScanner.GetGuid(false), str, xnConnect.InnerXml))
                    {
                        this.Step = clsScanner.Steps.ScanNextLevel;
                        this.Wait = false;
                        return;
                    }
                    this.MSG("GatewayFdtScanRequestAsyncSent");
                    return;
                }
                this.Step = clsScanner.Steps.ScanNextLevel;
                this.Wait = false;
            }
            else
            {
                this.Step = clsScanner.Steps.ScanNextLevel;
                this.Wait = false;
            }
        }
        private void StepVvoTransaction()
        {
            XmlNode xnTransaction = this.m_Strategy.GetCurrentJob().SelectSingleNode("ToDo/Transaction[@todo='yes']");
            if (xnTransaction != null)
            {
                this.Wait = true;
                if (!this.m_FdtCommunication.TransactionRequest(this.m_RefID = clsScanner.GetGuid(false), xnTransaction.InnerXml))
                {
                    this.Step = clsScanner.Steps.vvoDisconnect;
                    this.Wait = false;
                }
            }
            else
            {
                this.Step = clsScanner.Steps.vvoDisconnect;
                this.Wait = false;
            }
        }
        /// <summary>
        /// Lets a SelectNextScanStepEvent handler see the strategy, then runs a child scanner for
        /// each solution to completion on this thread before the next one starts, so the tree is
        /// built depth first. When the job info lists SelectedChild entries, only solutions whose
        /// serial number is among them are used.
        /// </summary>
        private void StepScanNextLevel()
        {
            clsDebug.TraceIn();
            if (this.SelectNextScanStepEvent != null)
                this.SelectNextScanStepEvent(this.m_Strategy);
            int solutionCount = this.m_Strategy.SolutionCount;
            StringCollection selectedChildren = this.JobInfo_SelectedChildren;
            // Set before the children run, so this scanner goes on to its next channel afterwards.
            this.Step = clsScanner.Steps.FdtScanRequest;
            for (int i = 0; i < solutionCount; ++i)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                if (selectedChildren != null)
                {
                    string sn = this.m_Strategy.SolutionSerialnumber(i);
                    if (!selectedChildren.Contains(sn))
                        continue;
                }
                // Each child gets the channel node just scanned as its parent and the solution XML
                // as its job info, and it starts at AddNode with no node, so it adds its own
                // device. Only the message, found-device, new-node and set-online handlers are
                // passed on.
                clsScanner s = new clsScanner(this.m_Addin, cancellationToken);
                s.m_ParentNode = this.m_ActualNode != null ? this.m_ActualNode.Children[this.m_iChannelToScan] : null;
                s.JobInfo = this.m_Strategy.Solution(i).OuterXml;
                s.ScanMessageEvent = this.ScanMessageEvent;
                s.ScanFoundDeviceEvent = this.ScanFoundDeviceEvent;
                s.OnNewNodeAdded = this.OnNewNodeAdded;
                s.SetOnlineEvent = this.SetOnlineEvent;
                // Fires before the child runs, once for each solution that gets a child.
                if (this.ScanFoundDeviceEvent != null)
                    this.ScanFoundDeviceEvent();
                s.Doit();
            }
            clsDebug.TraceOut();
        }

        #endregion
        private void doAsyncScanJob()
        {
            // Cancellation during a wait in Upload jumps to end and lifts the wait, so this same
            // pass reaches the end step.
            if (this.Wait && cancellationToken.IsCancellationRequested && this.Step == Steps.Upload)
            {
                this.Step = Steps.end;
                this.Wait = false;
            }
            // No step runs while Wait is set; the step methods and the FDT callbacks lift it so
            // that the next pass handles the current Step.
            if (!this.Wait)
            {
                clsDebug.Trace(this.Step.ToString());
                switch (this.Step)
                {
                    case clsScanner.Steps.AddNode:
                        this.MSG("AddingScanNode");
                        this.StepAddNode();
                        break;
                    case clsScanner.Steps.PatchParameter:
                        this.MSG("AddingParametersScanNode");
                        this.StepPatchParameter();
                        break;
                    case clsScanner.Steps.Connect:
                        this.MSG("NodeConnectScanNode");
                        this.StepConnect();
                        break;
                    case clsScanner.Steps.Upload:
                        // The step after the upload is chosen first. Gateways go on to a scan
                        // while sub-device search is on: a node whose device name is ZALVAREN
                        // Bluetooth gets the channel scan, and other nodes get the classic scan.
                        // Everything else ends. An upload error is only traced, so this choice
                        // still holds.
                        if (this.JobInfo_IsGateway && clsScanner.bSearchForSubDevices)
                        {
                            if (m_ActualNode.DeviceName == "ZALVAREN Bluetooth")
                                this.Step = clsScanner.Steps.FdtChannelScanRequest;
                            else
                                this.Step = clsScanner.Steps.FdtScanRequest;
                        }
                        else
                            this.Step = clsScanner.Steps.end;
                        // Uploads only when UploadDevices is set and the catalogue entry supports
                        // project upload.
                        if (clsScanner.UploadDevices && this.m_ActualNode.CatalogueObject.UseCaseSupported(PWID.Enumerations.PACTwareEnumDeviceUseCase.enumProjectUpload))
                        {
                            this.MSG("ParameterUploadScanNode");
                            try
                            {
                                IAsyncResult handle = this.m_Addin.PWBO.Project.BeginUploadNode(this.m_ActualNode.Id,
                                this.m_ActualNode.Id, false, false, null, null);
                                // Cancelling the token while EndUploadNode blocks cancels the
                                // upload through its handle. Clearing handle afterwards makes a
                                // later cancellation do nothing, because the callback reads the
                                // captured variable.
                                cancellationToken.Register(delegate
                                {
                                    if ((handle != null) && (this.m_Addin != null))
                                    {
                                        this.m_Addin.PWBO.Project.CancelUpload(handle);
                                    }
                                });
                                this.m_Addin.PWBO.Project.EndUploadNode(handle);
                                handle = null;
                            }
                            catch (Exception e)
                            {
                                clsDebug.Trace(e.Message);
                            }
                        }
                        break;
                    case clsScanner.Steps.FdtScanRequest:
                        this.MSG("FdtScanRequestScanNode");
                        // Registers this scanner as a callback observer named clsScanner so the
                        // FDT answers reach its handlers. A cancelled token, a missing node or a
                        // refused registration end the scan before any request is sent.
                        if (cancellationToken.IsCancellationRequested || this.m_ActualNode == null ||
                            !this.m_ActualNode.EndAddObjectCallbackObserver(this.m_ActualNode.BeginAddObjectCallbackObserver("clsScanner", this, null, null)))
                        {
                            this.Step = clsScanner.Steps.end;
                            break;
                        }
                        // When no scan job started, the observer is removed again before the scan
                        // ends.
                        if (!this.StepFdtScanRequest())
                        {
                            this.m_ActualNode.EndAddObjectCallbackObserver(this.m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));
                            this.Step = clsScanner.Steps.end;
                            this.Wait = false;
                        }
                        break;
                    case clsScanner.Steps.FdtChannelScanRequest:
                        this.MSG("FdtScanRequestScanNode");
                        if (cancellationToken.IsCancellationRequested || this.m_ActualNode == null ||
                            !this.m_ActualNode.EndAddObjectCallbackObserver(this.m_ActualNode.BeginAddObjectCallbackObserver("clsScanner", this, null, null)))
                        {
                            this.Step = clsScanner.Steps.end;
                            break;
                        }
                        // A scanner without a handler (a child scanner) goes on without the
                        // selection.
                        this.ShowBluetoothDeviceSelectionEvent?.Invoke(this);
                        // Ends the same way as the classic scan when no channel scan job started.
                        if (!this.StepFdtChannelScanRequest())
                        {
                            this.m_ActualNode.EndAddObjectCallbackObserver(this.m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));
                            this.Step = clsScanner.Steps.end;
                            this.Wait = false;
                        }
                        break;
                    case clsScanner.Steps.vvoConnect:
                        // The observer from the scan request step is removed on each pass through
                        // vvoConnect: first after the scan answers have lifted the wait, and again
                        // before each later job.
                        this.m_ActualNode.EndAddObjectCallbackObserver(this.m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));
                        if (cancellationToken.IsCancellationRequested)
                            this.Step = clsScanner.Steps.end;
                        else
                            this.StepVvoConnect();
                        break;
                    case clsScanner.Steps.vvoTransaction:
                        this.StepVvoTransaction();
                        break;
                    case clsScanner.Steps.vvoDisconnect:
                        this.Step = clsScanner.Steps.vvoConnect;
                        this.Wait = true;
                        if (!this.m_FdtCommunication.DisconnectRequest(this.m_RefID = clsScanner.GetGuid(false), this.m_Strategy.GetCurrentJob().SelectSingleNode("ToDo/Disconnect").InnerXml))
                            this.Wait = false;
                        break;
                    case clsScanner.Steps.ScanNextLevel:
                        this.MSG("NextLevelScanNode");
                        // ScanNextLevel runs child scanners, so a cancelled token skips them and
                        // goes to end.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            this.Step = clsScanner.Steps.end;
                        }
                        else
                        {
                            this.StepScanNextLevel();
                        }
                        break;
                    case clsScanner.Steps.end:
                        this.MSG("EndScanNode");
                        // The node stays connected only when SetOnline is set; otherwise it is
                        // disconnected even if it was never connected. A scanner that has no node
                        // (none added, or started at the next level) has nothing to disconnect.
                        if (!clsScanner.bSetOnline && this.m_ActualNode != null)
                        {
                            // Begin and End are called back to back, so the node is disconnected
                            // before the loop stops.
                            IAsyncResult r = this.m_Addin.PWBO.Project.BeginDisconnectNode(this.m_ActualNode.Id, this.m_ActualNode.Id, false, null, null);
                            this.m_Addin.PWBO.Project.EndDisconnectNode(r);
                        }
                        // Clearing m_bRun ends the Worker loop after this pass, and Step stays at
                        // end.
                        this.m_bRun = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Runs the scan on the calling thread and returns only when it reaches end;
        /// StepScanNextLevel relies on this to run children one after another.
        /// </summary>
        public void Doit() => this.Worker();
        /// <summary>
        /// Each pass handles at most one step and then sleeps for m_iSleepTime, 100 ms, so a
        /// scanner waiting on a callback checks Wait about ten times a second.
        /// </summary>
        private void Worker()
        {
            clsDebug.TraceIn();
            this.m_bRun = true;
            while (this.m_bRun)
            {
                this.doAsyncScanJob();
                Thread.Sleep(this.m_iSleepTime);
            }
            clsDebug.TraceOut();
        }
        /// <summary>
        /// States of the scan loop. The run order is set by each step method and by the choice made
        /// in Upload, not by the order declared here.
        /// </summary>
        public enum Steps
        {
            AddNode,
            Connect,
            Upload,
            FdtScanRequest,
            FdtChannelScanRequest,
            FdtChannelScanConnect,
            FdtChannelScanDisconnect,
            FdtChannelScanFinish,
            vvoConnect,
            vvoTransaction,
            vvoDisconnect,
            PatchParameter,
            ScanNextLevel,
            PatchSubDeviceParameter,
            end,
        }
    }
}
