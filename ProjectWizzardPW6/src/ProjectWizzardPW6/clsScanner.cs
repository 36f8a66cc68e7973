/*
 * Runs one level of an FDT topology scan as a polled state machine. Doit loops on the calling
 * thread and runs one Steps case every 100 ms unless Wait is set. The FDT callback methods
 * (connect, transaction, disconnect and scan responses) clear Wait once the pending request has
 * answered. A scan takes or adds a project node, patches its parameters from the job info XML,
 * connects and may upload it, then scans each child channel in turn and works through the
 * strategy's connect/transaction/disconnect jobs. For every identified solution it runs a new
 * child scanner synchronously under that channel. The static flags are shared by all scanner
 * instances, and most steps check the cancellation token so they can jump to the end step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Specialized;
using Jigfdt.Fdt100;
using Microsoft.Win32;
using System.Threading;
using PWID.Interfaces;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    public delegate void ScanMessageDelegate(String szMessage);
    public delegate void ScanFoundDeviceDelegate();
    public delegate void SetOnlineDelegate(String szTag);
    public delegate void SelectNextScanStepDelegate(clsStrategyZALVAREN memberStrategy);
    /// <summary>
    /// The object array is built by Fdt121ChannelScanResponse. A found device gets seven slots
    /// (flag, name, tag, serial number, clsIPaddress, connectable text, catalogue marker). An
    /// update gets two slots (clsIPaddress, connectable text).
    /// </summary>
    public delegate void ChannelScanFoundDeviceDelegate(Object[] device, clsStrategyZALVAREN memberStrategy, clsScanner memberScanner);
    public delegate void ShowBluetoothDeviceSelectionDelegate(clsScanner memberClsScanner);
    public delegate void ChannelScanHasFinishedDelegate();
    public delegate void BluetoothDtmAddedToProjektDelegate(string newNodeId);

    public class clsScanner : IDtmEvents, IFdtCommunicationEvents, IDtmScanEvents
    {
        #region "Fields"
        /// <summary>
        /// Set to a braced GUID in the constructor.
        /// </summary>
        private String m_sID;
        /// <summary>
        /// Shared with every child scanner created in StepScanNextLevel, so one cancellation stops
        /// the whole recursive scan.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Keeps Worker looping until the end step clears it.
        /// </summary>
        private bool m_bRun;
        /// <summary>
        /// Pause in milliseconds between two passes of doAsyncScanJob.
        /// </summary>
        private int m_iSleepTime;
        /// <summary>
        /// Next state to run. Each Step* method sets it before it issues an asynchronous request,
        /// so the callback only has to clear Wait.
        /// </summary>
        public Steps Step;
        /// <summary>
        /// True while a request is outstanding. doAsyncScanJob does nothing while it is set, and
        /// the FDT callbacks clear it.
        /// </summary>
        private bool wait;
        /// <summary>
        /// Index into m_ActualNode.Children of the channel being scanned. It starts at -1 so the
        /// pre-increment in the scan request steps yields 0 on the first call.
        /// </summary>
        private int m_iChannelToScan;
        /// <summary>
        /// Count of scan requests issued and not yet answered. It is incremented when a request is
        /// accepted and decremented by the scan response or by the cancel.
        /// </summary>
        private int m_iActiveScanJobs;
        /// <summary>
        /// Node under which StepAddNode creates the new node. It stays null for a root scanner, and
        /// StepScanNextLevel sets it for child scanners.
        /// </summary>
        private PWID.Interfaces.IPACTwareProjectNode m_ParentNode;
        /// <summary>
        /// Device node this scanner works on. It is set either through StartNode or by StepAddNode
        /// after the node is created.
        /// </summary>
        private PWID.Interfaces.IPACTwareProjectNode m_ActualNode;
        /// <summary>
        /// Communication channel of the child channel being scanned. The connect, transaction and
        /// disconnect requests all go through it.
        /// </summary>
        private IFdtCommunication m_FdtCommunication;
        /// <summary>
        /// Invoke id of the last connect, transaction or disconnect request. The disconnect and
        /// transaction callbacks compare against it and ignore any other id.
        /// </summary>
        private String m_RefID;
        private Addin m_Addin;
        private clsStrategyZALVAREN m_Strategy;
        private XmlDocument xmlJobInfoDoc;
        /// <summary>
        /// Addresses already reported during the current channel scan. Repeated scan responses use
        /// it to tell new devices from updates, and it is recreated for each channel scan request.
        /// </summary>
        private List<string> channelScanAdresses;
        /// <summary>
        /// Kept so the final response can restart the scan and Fdt121CancelChannelScan can cancel
        /// it. It is set to null when the scan finishes or is cancelled.
        /// </summary>
        private IFdtChannelScan fdtChannelScan;
        /// <summary>
        /// Invoke id of the running channel scan. OnScanResponse uses it to route responses to
        /// Fdt121ChannelScanResponse instead of Fdt12ScanResponse.
        /// </summary>
        private string channelScanInvokeID;
        /// <summary>
        /// Request XML kept so the same scan can be re-issued when a final result arrives and
        /// devices are still being selected.
        /// </summary>
        private string channelScanRequestXml;
        #endregion

        #region "Events"
        
        public event ScanFoundDeviceDelegate ScanFoundDeviceEvent;
        public event ScanMessageDelegate ScanMessageEvent;
        public event SetOnlineDelegate SetOnlineEvent;
        public event SelectNextScanStepDelegate SelectNextScanStepEvent;
        /// <summary>
        /// Raised once per address the first time the channel scan reports it, with the seven-slot
        /// device array.
        /// </summary>
        public event ChannelScanFoundDeviceDelegate ChannelScanFoundDeviceEvent;
        /// <summary>
        /// Raised for an address already reported, with the two-slot array (address and connectable
        /// text).
        /// </summary>
        public event ChannelScanFoundDeviceDelegate ChannelScanUpdateDeviceEvent;
        public event ChannelScanFoundDeviceDelegate ChannelScanRemoveDeviceEvent;
        /// <summary>
        /// Raised just before a channel scan request is sent, with this scanner as argument.
        /// </summary>
        public event ShowBluetoothDeviceSelectionDelegate ShowBluetoothDeviceSelectionEvent;
        /// <summary>
        /// Raised when a channel scan reaches a final result while SelectScannedDevices is false.
        /// </summary>
        public event ChannelScanHasFinishedDelegate ChannelScanHasFinishedEvent;
        /// <summary>
        /// Receives the new node id when StepAddNode adds a node for either of the two catalogue
        /// ids it checks.
        /// </summary>
        public event BluetoothDtmAddedToProjektDelegate DtmAddedToProjektEvent;
        #endregion

        #region "Properties"

        /// <summary>
        /// These static flags are read by every scanner instance, including the child scanners
        /// started during a scan.
        /// </summary>
        public static bool UploadDevices { get => bUploadDevices; set => bUploadDevices = value; }
        public static bool SetOnline { get => bSetOnline; set => bSetOnline = value; }
        public static bool SearchForSubDevices { get => bSearchForSubDevices; set => bSearchForSubDevices = value; }
        public bool Wait { get => wait; set => wait = value; }
        /// <summary>
        /// Called with each node added by StepAddNode or StepAddSubNode. It is copied to child
        /// scanners.
        /// </summary>
        public Action<IPACTwareProjectNode> OnNewNodeAdded { get; set; }

        /// <summary>
        /// Setting a start node makes StepAddNode skip node creation and parameter patching and go
        /// straight to Connect.
        /// </summary>
        public PWID.Interfaces.IPACTwareProjectNode StartNode
        {
            set
            {
                m_ActualNode = value;
                // Resets the channel index so the first scan request starts at child 0.
                m_iChannelToScan = -1;
            }
        }
        /// <summary>
        /// Parses the job info. If the text is not valid XML, the document becomes null, so
        /// JobInfo_IsGateway reports true and the P3 checks report false.
        /// </summary>
        public String JobInfo
        {
            set
            {
                try
                {
                    xmlJobInfoDoc = new XmlDocument();
                    xmlJobInfoDoc.LoadXml(value); 
                }
                catch { xmlJobInfoDoc = null; }
            }
        }
        public XmlDocument JobInfoXml { get => xmlJobInfoDoc; }
        /// <summary>
        /// Builds a strategy from its string form. Both scan request steps replace m_Strategy with
        /// a fresh instance, so the strategy set here only lasts until the first channel is
        /// scanned.
        /// </summary>
        public void SetStrategy(string strategy)
        {
            m_Strategy = new clsStrategyZALVAREN(m_Addin);
            m_Strategy.FromString(strategy);
        }
        public clsStrategyZALVAREN GetStrategy()
        {
            return m_Strategy;
        }
        #endregion

        #region "C'tor"
        /// <summary>
        /// Every scanner starts at AddNode with no nodes, no active jobs and the channel index at
        /// -1; StartNode or the parent's StepScanNextLevel then sets up which node it works on.
        /// </summary>
        public clsScanner(Addin addin, CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;
            //
            m_Addin = addin;
            m_sID = GetGuid(true);
            ScanMessageEvent = null;
            ScanFoundDeviceEvent = null;
            m_iSleepTime = 100;
            Step = Steps.AddNode;
            //
            m_ActualNode = null;
            m_ParentNode = null;
            //
            m_iChannelToScan = -1;
            m_iActiveScanJobs = 0;
            m_bRun = false;
        }
        #endregion 

        #region "GUID"
        /// <summary>
        /// With braces, the result looks like "{xxxxxxxx-...}". Invoke ids for FDT requests use the
        /// form without braces.
        /// </summary>
        public static String GetGuid(bool braces)
        {
            if (braces)
            {
                return "{" + System.Guid.NewGuid().ToString() + "}";
            }
            else
            {
                return System.Guid.NewGuid().ToString();
            }
        }
        #endregion 

        #region "MSG"
        /// <summary>
        /// The argument is a text key, which DtmTexte.Text turns into display text before the event
        /// is raised.
        /// </summary>
        private void MSG(String s)
        {
            if (ScanMessageEvent != null) ScanMessageEvent(DtmTexte.Text(s));
        }
        #endregion 

        #region "PatchXml"
        /// <summary>
        /// Returns null when the node or the attribute is missing, instead of throwing.
        /// </summary>
        private String GetSafeAttribute(XmlNode node, String attr)
        {
            XmlAttribute a = node?.Attributes[attr];
            return a?.Value;
        }
        /// <summary>
        /// Applies the Parameter entries of a job info patch to doc. usePI picks the entries whose
        /// interface attribute is 'ZALVAREN' or the ones marked 'FDT'. Each entry must have node
        /// (an XPath into doc) and attr attributes. A null patch leaves doc unchanged.
        /// </summary>
        private void PatchXml(XmlDocument doc, XmlNamespaceManager nsmgr, XmlNode xmlPatch, Boolean usePI)
        {
            if (xmlPatch == null) return;
            //
            XmlNodeList PatchList = xmlPatch.SelectNodes(usePI ? "//Parameter[@interface='ZALVAREN']" : "//Parameter[@interface='FDT']");
            foreach (XmlNode p in PatchList)
            {
                String node = p.Attributes["node"].Value;
                String attr = p.Attributes["attr"].Value;
                // InnerXml keeps entity escapes, so the value is unescaped by hand; "&amp;" is
                // replaced first so that text like "&amp;lt;" comes out as "&lt;" and not as "<".
                String value = p.InnerXml; // Value von VVO
                if (value != null)
                {
                    value = value.Replace("&amp;", "&");  // windows function don't really escape
                    value = value.Replace("&lt;", "<");
                    value = value.Replace("&gt;", ">");
                    value = value.Replace("&quot;", "\"");
                    value = value.Replace("&apos;", "'");
                }

                // nsmgr may be null; that only works for node paths without namespace prefixes.
                XmlNode patchNode = doc.SelectSingleNode(node, nsmgr);
                if (patchNode != null) // Node vorhanden ?
                {
                    // If the target node exists but lacks the attribute, nothing is patched and no
                    // attribute is added.
                    XmlAttribute patchAttr = patchNode.Attributes[attr];
                    if (patchAttr != null)
                        patchAttr.Value = value;
                }
                else
                {
                    // A missing target is created only when the path holds exactly one
                    // single-quoted literal. For example, //ExportedVariable[@name='tag'] splits
                    // into three parts, and "tag" becomes both name and newName of a new
                    // ExportedVariable element appended to the document's first child.
                    String[] strParts = node.Split(new string[] { "'" }, StringSplitOptions.None);
                    if (strParts.Length == 3)
                    {
                        XmlNode newnode = doc.CreateNode(XmlNodeType.Element, "ExportedVariable", "");
                        XmlAttribute newAttr = doc.CreateAttribute("name");
                        newAttr.Value = strParts[1];
                        newnode.Attributes.Append(newAttr);
                        //
                        newAttr = doc.CreateAttribute("newName");
                        newAttr.Value = strParts[1];
                        newnode.Attributes.Append(newAttr);
                        //
                        newAttr = doc.CreateAttribute("value");
                        newAttr.Value = value;
                        newnode.Attributes.Append(newAttr);
                        //
                        newAttr = doc.CreateAttribute("status");
                        newAttr.Value = "1";  // isImportable
                        newnode.Attributes.Append(newAttr);
                        //
                        doc.FirstChild.AppendChild(newnode);
                    }
                }
            }
        }
        #endregion

        #region "JobInfo_"
        /// <summary>
        /// Throws if no job info was parsed. StepAddNode relies on its catch to end the scan in
        /// that case.
        /// </summary>
        string JobInfo_CatalogueId
        {
            get
            {
                return GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "catalogueId");
            }
        }
        string JobInfo_CatalogueIdPlicscomSubdevice
        {
            get
            {
                return GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "CatalogIdPlicscomSubdevice");
            }
        }
        /// <summary>
        /// Returns null when there is no job info or no SelectedChild element, and
        /// StepScanNextLevel treats null as "take every solution". Each SelectedChild must carry a
        /// Serno attribute.
        /// </summary>
        StringCollection JobInfo_SelectedChildren
        {
            get
            {
                if (xmlJobInfoDoc == null) return null;
                XmlNodeList xmlChildlist = xmlJobInfoDoc.SelectNodes("//SelectedChild");
                if (xmlChildlist == null || xmlChildlist.Count == 0) return null;
                StringCollection sc = new StringCollection();
                foreach (XmlNode x in xmlChildlist)
                {
                    sc.Add(x.Attributes["Serno"].Value);
                }
                return sc;
            }
        }
        /// <summary>
        /// Defaults to true without job info, so a scan started through StartNode behaves as a
        /// gateway and goes on to scan its channels.
        /// </summary>
        bool JobInfo_IsGateway
        {
            get
            {
                if (xmlJobInfoDoc == null) return true;
                String s = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "isGateway");
                return s == "yes";
            }
        }
        bool JobInfo_IsP3Device
        {
            get
            {
                if (xmlJobInfoDoc == null) return false;
                String s = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "P3device");
                return s == "true";
            }
        }
        bool JobInfo_IsP3SubDevice
        {
            get
            {
                if (xmlJobInfoDoc == null) return false;
                String s = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "P3Subdevice");
                return s == "true";
            }
        }
        /// <summary>
        /// Returns null when the job info has no DtmParameterPatch element, and PatchXml then does
        /// nothing.
        /// </summary>
        XmlNode JobInfo_XmlDtmInformationPatch
        {
            get
            {
                return xmlJobInfoDoc.SelectSingleNode("//DtmParameterPatch");
            }
        }
        #endregion

        public static bool SelectScannedDevices { get; internal set; }

        #region "IFdtCommunicationEvents"
        public void OnAbort(String communicationReference) { }
        /// <summary>
        /// On cancellation the job is reported finished without parsing the response, so the loop
        /// can move on. Otherwise the communication reference is taken from whichever schema the
        /// response uses.
        /// </summary>
        public void OnConnectResponse(String invokeId, String response)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                m_Strategy.JobFinished();
                Wait = false;
            }
            else
            {
                // Aus der Antwort unter Umständen die communicationReference extrahieren
                // und speichern
                XmlDocument sResponse = new XmlDocument();
                sResponse.LoadXml(response);
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(sResponse.NameTable);
                // The connect response may follow the HART communication schema or the Profibus
                // DPV1 schema. Each namespace manager matches only its own, so at most one of the
                // two lookups finds the ConnectResponse element.
                nsmgr.AddNamespace("dns", "x-schema:FDTHARTCommunicationSchema.xml");
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                XmlNode resultItem = sResponse.SelectSingleNode("/dns:FDT/dns:ConnectResponse", nsmgr);
                if (resultItem != null)
                {
                    m_Strategy.JobSetCommunicationReference(resultItem.Attributes["communicationReference"].Value);
                }
                XmlNamespaceManager nsmgrDP = new XmlNamespaceManager(sResponse.NameTable);
                nsmgrDP.AddNamespace("dns", "x-schema:FDTProfibusDPV1CommunicationSchema.xml");
                nsmgrDP.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                XmlNode resultItemDP = sResponse.SelectSingleNode("/dns:FDT/dns:ConnectResponse", nsmgrDP);
                if (resultItemDP != null)
                {
                    m_Strategy.JobSetCommunicationReference(resultItemDP.Attributes["communicationReference"].Value);
                }
                //
                Wait = false;
            }
        }
        /// <summary>
        /// Only the answer to the disconnect sent last (m_RefID, compared without regard to case)
        /// or a cancellation finishes the job. Step has already been set back to vvoConnect, so
        /// clearing Wait makes the next pass fetch the strategy's current job.
        /// </summary>
        public void OnDisconnectResponse(String invokeId, String response)
        {
            if (invokeId.ToUpper() == m_RefID.ToUpper() ||
                 cancellationToken.IsCancellationRequested)
            {
                m_Strategy.JobFinished();
                Wait = false;
            }
        }
        /// <summary>
        /// A matching transaction response is added to the strategy and Wait is cleared. Step stays
        /// at vvoTransaction, so the next pass looks for another pending transaction.
        /// </summary>
        public void OnTransactionResponse(String invokeId, String response)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                m_Strategy.JobFinished();
                Wait = false;
            }
            else
            {
                if (invokeId.ToUpper() == m_RefID.ToUpper())
                {
                    m_Strategy.AddInformation(response);
                    Wait = false;
                }
            }
        }
        // Not Used
        public void OnApplicationClosed(String invokeId) { }
        public void OnChannelFunctionChanged(String systemTag, String channelPath) { }
        public void OnDownloadFinished(String invokeId, Boolean success) { }
        public void OnErrorMessage(String systemTag, String errorMessage) { }
        public void OnFunctionChanged(String systemTag) { }
        public void OnInvokedFunctionFinished(String invokeId, Boolean success) { }
        public void OnNavigation(String systemTag) { }
        public void OnOnlineStateChanged(String systemTag, Boolean onlineState) { }
        public void OnParameterChanged(String systemTag, String parameter) { }
        public void OnPreparedToRelease(String systemTag) { }
        public void OnPreparedToReleaseCommunication(String systemTag) { }
        public void OnPrint(String systemTag, String functionCall) { }
        public void OnProgress(String systemTag, String title, Int16 percent, Boolean show) { }
        #endregion

        #region "IDtmScanEvents"

        /// <summary>
        /// All scan responses arrive here, and the invoke id decides which handler gets them: the
        /// stored channel scan id goes to the FDT 1.2.1 channel scan handler, and any other id goes
        /// to the FDT 1.2 topology scan handler.
        /// </summary>
        public void OnScanResponse(String invokeId, String response)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                m_Strategy.JobFinished();
                Wait = false;
            }
            else
            {
                MSG("TextKey_sId_180327_144822");
                

                // Eine DebugOut-ScanResponse in der Registry angegeben ?
                RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\ZALVAREN\\ProjectWizzard\\Debug");
                // The Debug key is created if missing. If it holds a DebugOut-ScanResponse value,
                // that value is passed to ctrlWizzard.LogToFile together with the raw response.
                if (rk == null) rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\ZALVAREN\\ProjectWizzard\\Debug");
                String outputXml = (String)rk.GetValue("DebugOut-ScanResponse");
                if (outputXml != null)
                {
                    ctrlWizzard.LogToFile(outputXml, response);
                }

                if (invokeId == channelScanInvokeID)
                    Fdt121ChannelScanResponse(invokeId, response);
                else
                    Fdt12ScanResponse(invokeId, response);
            }
        }

        /// <summary>
        /// Lets the strategy identify the devices in a topology scan response. Wait is cleared only
        /// once all outstanding scan jobs have answered, so with two channels scanned concurrently
        /// the first response still keeps the loop waiting.
        /// </summary>
        private void Fdt12ScanResponse(string invokeId, string response)
        {
            m_Strategy.IdentifyDevices(response, m_Addin.PWBO.Catalogue.Collection);
            //
            m_iActiveScanJobs--;
            if (m_iActiveScanJobs <= 0) Wait = false;
        }


        private enum enScanResponseResulStates
        {
            error = 0,
            provisional = 1,
            final = 2,
        }

        /// <summary>
        /// A channel scan may answer several times with the same invoke id. With no address known
        /// yet, the whole response is identified; afterwards only entries with unseen addresses are
        /// passed to the strategy. The same response is then walked again to raise the found or
        /// update events, and it finishes the scan only on a final resultState.
        /// </summary>
        private void Fdt121ChannelScanResponse(string invokeId, string response)
        {
            if (channelScanAdresses.Count == 0)
                m_Strategy.IdentifyDevices(response, m_Addin.PWBO.Catalogue.Collection);
            else
            {
                XmlDocument responseReduced = ReduceResponseToNewDevices(response);
                m_Strategy.IdentifyNewDevices(responseReduced, m_Addin.PWBO.Catalogue.Collection);
            }

            #region "Device found"
            XmlDocument performanceResponse = new XmlDocument();
            performanceResponse.LoadXml(response);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(performanceResponse.NameTable);
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
            nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
            // Elements are looked up by their literal prefixed name, so the response must use the
            // DevScanId prefix. Only the first ScanIdentifications element is read.
            XmlNodeList performanceList = performanceResponse.GetElementsByTagName("DevScanId:ScanIdentifications");
            if (performanceList != null && performanceList.Count > 0)
            {
                foreach (XmlNode node in performanceList[0].ChildNodes)
                {
                    XmlNode n = node.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                    String sAddress = n.Attributes.GetNamedItem("vvoident:address").Value;
                    if (!channelScanAdresses.Contains(sAddress))
                    {
                        n = node.SelectSingleNode("DevScanId:IdDeviceName", nsmgr);
                        String sDeviceName = n.Attributes.GetNamedItem("vvoident:deviceName").Value;
                        //
                        n = node.SelectSingleNode("DevScanId:IdTag", nsmgr);
                        String sTag = n.Attributes.GetNamedItem("vvoident:tag").Value;
                        //
                        n = node.SelectSingleNode("DevScanId:IdSerialNumber", nsmgr);
                        String sSerialNumber = n.Attributes.GetNamedItem("vvoident:serialNumber").Value;
                        //
                        n = node.SelectSingleNode("DevScanId:IdConnectable", nsmgr); // not always present
                        String sConnectable = "1";
                        if (n != null) sConnectable = n.Attributes.GetNamedItem("vvoident:connectable").Value;
                        //
                        Object[] device = new Object[7];
                        device[0] = false; // Besser Bluetooth DTM
                        device[1] = sDeviceName;
                        device[2] = sTag;
                        device[3] = sSerialNumber;
                        // For the three module names checked, slot 6 gets the device name when no
                        // catalogue id is found for it, and an empty string otherwise. For every
                        // other device, slot 6 stays null.
                        if ((sDeviceName.ToUpper() == "PLICSCOM") || (sDeviceName.ToUpper() == "BLUETOOTH MODULE") || (sDeviceName.ToUpper() == "BLUETOOTH COMMUNICATOR"))
                        {
                            string sCatalogueId = PactwareActions.GetCatalogueId(m_Addin.PWBO.Catalogue.Collection, sDeviceName);
                            if (sCatalogueId == null)
                                device[6] = sDeviceName;
                            else
                                device[6] = string.Empty;
                            // The tag carries a name and a tag in brackets. For "PLICSCOM (TAG1)",
                            // trimming gives "PLICSCOM (TAG1" with the bracket at index 9, so the
                            // name becomes the first 8 characters ("PLICSCOM", dropping the space)
                            // and the tag becomes "TAG1".
                            string sTrimmedTag = sTag.TrimEnd(')');
                            int iBracket = sTrimmedTag.IndexOf('(');
                            if (iBracket > -1 && iBracket <= sTrimmedTag.Length - 1)
                            {
                                device[1] = sTrimmedTag.Substring(0, iBracket - 1);
                                device[2] = sTrimmedTag.Substring(iBracket + 1, sTrimmedTag.Length - iBracket - 1);
                                n = node.SelectSingleNode("DevScanId:IdPlicscomSubDevice", nsmgr);
                                // The serial number is taken from the part after the first
                                // underscore; for "A_123" slot 3 becomes "123". With no
                                // underscore, the scanned serial number is kept.
                                String sP2Device = n.Attributes.GetNamedItem("vvoident:plicscomSubDevice").Value;
                                string[] parts2 = sP2Device.Split('_');
                                if (parts2.Length >= 2)
                                    device[3] = parts2[1];
                            }

                        }
                        device[4] = new clsIPaddress(sAddress);
                        device[5] = sConnectable;
                        //
                        ChannelScanFoundDeviceEvent?.Invoke(device, m_Strategy, this);
                        // The address is recorded only after the event has been raised, so
                        // handlers see the device as new exactly once.
                        channelScanAdresses.Add(sAddress);
                    }
                    else
                    {
                        n = node.SelectSingleNode("DevScanId:IdConnectable", nsmgr); // not always present
                        String sConnectable = "1";
                        if (n != null) sConnectable = n.Attributes.GetNamedItem("vvoident:connectable").Value;
                        //
                        Object[] device = new Object[2];
                        device[0] = new clsIPaddress(sAddress);
                        device[1] = sConnectable;
                        ChannelScanUpdateDeviceEvent?.Invoke(device, m_Strategy, this);
                    }
                }

                // Results that are not final need no action here; the scan keeps running and later
                // responses arrive through OnScanResponse.
                string sResultState = performanceList[0].Attributes.GetNamedItem("resultState").Value;
                // If we are at the moment between two Bluetooth scan windows don't stop the scan
                if(sResultState.ToLower() == "final")
                {
                    // While scanned devices are still being selected, a final result re-sends the
                    // stored request with the same invoke id instead of ending, so responses keep
                    // being routed here.
                    if (!clsScanner.SelectScannedDevices)
                    {
                        ChannelScanHasFinishedEvent();
                        fdtChannelScan = null;
                        // Balances the increment made when the channel scan request was accepted,
                        // and clearing Wait lets the loop reach vvoConnect.
                        m_iActiveScanJobs--;
                        Wait = false;
                    }
                    else
                    {
                        if (fdtChannelScan != null)
                        {
                            // restart the scan
                            fdtChannelScan.ScanRequest(channelScanInvokeID, channelScanRequestXml);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns a copy of the response that keeps only the scan entries whose address is not yet
        /// in channelScanAdresses. It expects the response to hold an XML declaration followed by
        /// the root element, whose first child is the ScanIdentifications element to be emptied and
        /// refilled.
        /// </summary>
        private XmlDocument ReduceResponseToNewDevices(String response)
        {
            XmlDocument performanceResponse = new XmlDocument();
            performanceResponse.LoadXml(response);
            //
            XmlDocument copyForReduce = new XmlDocument();
            copyForReduce.LoadXml(response);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(performanceResponse.NameTable);
            nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            nsmgr.AddNamespace("vvoident", "x-schema:FDTVVOIdentSchema.xml");
            nsmgr.AddNamespace("DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
            //
            List<XmlNode> nodesWithNewDevices = new List<XmlNode>();
            //
            XmlNodeList performanceList = performanceResponse.GetElementsByTagName("DevScanId:ScanIdentifications");
            if (performanceList != null && performanceList.Count > 0)
            {
                foreach (XmlNode node in performanceList[0].ChildNodes)
                {
                    XmlNode n = node.SelectSingleNode("DevScanId:IdAddress", nsmgr);
                    String sAddress = n.Attributes.GetNamedItem("vvoident:address").Value;
                    if (!channelScanAdresses.Contains(sAddress))
                    {
                        nodesWithNewDevices.Add(node);
                    }
                }
            }
            // reduce all nodes without child-node
            XmlNode copiedScanIdentifications = copyForReduce.ChildNodes[1].ChildNodes[0];
            // RemoveAll also drops the element's attributes, so the copied ScanIdentifications
            // keeps only the imported child entries.
            copiedScanIdentifications.RemoveAll();
            // add child nodes 
            foreach (XmlNode node in nodesWithNewDevices)
            {
                XmlNode importNode = copyForReduce.ImportNode(node, true);
                copiedScanIdentifications.AppendChild(importNode);
            }
            //
            return copyForReduce;
        }


        /// <summary>
        /// cancels the current running fdt channel scan
        /// </summary>
        /// <returns>true if cancel was successfull, otherwise false</returns>
        public bool Fdt121CancelChannelScan()
        {
            // Besides cancelling, it clears the scan object, balances the active job count and
            // clears Wait so the polling loop can go on. With nothing running it returns true and
            // changes nothing.
            if (fdtChannelScan != null && channelScanInvokeID != string.Empty)
            {
                bool result = fdtChannelScan.CancelAction(channelScanInvokeID);
                fdtChannelScan = null;
                m_iActiveScanJobs--;
                Wait = false;
                return result;
            }
            return true;
        }


        public void OnUploadFinished(string invokeId, bool success) { }
        public void OnScanHardwareResponse(string invokeId, string response) { }
        #endregion
        #region "doAsyncScanJob"
        private static bool bUploadDevices = false;
        private static bool bSetOnline = false;
        private static bool bSearchForSubDevices = true;
        /// <summary>
        /// With a start node already set, parameter patching is skipped and Connect comes next.
        /// Otherwise a node is created from the job info's catalogue id under m_ParentNode; a root
        /// scanner without a parent passes null as parent reference. Any failure is traced and ends
        /// the scan.
        /// </summary>
        private void StepAddNode()
        {
            if (m_ActualNode != null)
            {
                Step = Steps.Connect;
                Wait = false;
            }
            else
            {
                // Step is set before the blocking add call so that both the success path and the
                // catch branch only need to clear Wait.
                Step = Steps.PatchParameter;
                Wait = true;
                String strParentRef = m_ParentNode?.Id;
                try
                {
                    String CatalogueId = JobInfo_CatalogueId;
                    String newNodeId;
                    newNodeId = m_Addin.PWBO.Project.EndAddProjectNodeFromCatalogue(m_Addin.PWBO.Project.BeginAddProjectNodeFromCatalogue(strParentRef, strParentRef, CatalogueId, null, null));
                    // For these two catalogue ids the new node id is also sent to
                    // DtmAddedToProjektEvent.
                    if (CatalogueId == "{98260000-B617-11D4-9393-004033A0F806}" || CatalogueId == "{98210000-B617-11D4-9393-004033A0F806}")
                        DtmAddedToProjektEvent?.Invoke(newNodeId);
                    m_ActualNode = m_Addin.PWBO.Project.GetProjectNode(newNodeId);
                    if (OnNewNodeAdded != null)
                    {
                        OnNewNodeAdded(m_ActualNode);
                    }
                    // The new node's channels are scanned from index 0.
                    m_iChannelToScan = -1;
                    //
                    Wait = false;
                }
                catch (Exception ex)
                {
                    clsDebug.Trace(ex.Message);
                    Step = Steps.end;
                    Wait = false;
                }
            }
        }

        /// <summary>
        /// Adds a second node below the current one from the job info's CatalogIdPlicscomSubdevice,
        /// which then becomes the current node with the old one as its parent. Without that id
        /// nothing is added and only Connect is queued.
        /// </summary>
        private void StepAddSubNode()
        {
            Step = Steps.Connect;
            Wait = true;
            try
            {
                String CatalogueId = JobInfo_CatalogueIdPlicscomSubdevice;
                if (!string.IsNullOrEmpty(CatalogueId))
                {
                    m_ParentNode = m_ActualNode;
                    String strParentRef = m_ParentNode?.Id;
                    strParentRef = m_ParentNode?.Id;
                    String newNodeId;
                    newNodeId = m_Addin.PWBO.Project.EndAddProjectNodeFromCatalogue(m_Addin.PWBO.Project.BeginAddProjectNodeFromCatalogue(strParentRef, strParentRef, CatalogueId, null, null));
                    m_ActualNode = m_Addin.PWBO.Project.GetProjectNode(newNodeId);
                    if (OnNewNodeAdded != null)
                    {
                        OnNewNodeAdded(m_ActualNode);
                    }
                }
                m_iChannelToScan = -1;
                //
                Wait = false;
            }
            catch (Exception ex)
            {
                clsDebug.Trace(ex.Message);
                Step = Steps.end;
                Wait = false;
            }
        }

        /// <summary>
        /// Writes the job info's DtmParameterPatch into the new device's DTM. The IVVOParent
        /// function interface comes first. Without it the VVO channel parameters are tried, and the
        /// IDtmParameter interface is the last resort. The object pointer is released at the end,
        /// and since Wait is left false the next pass connects.
        /// </summary>
        private void StepPatchParameter()
        {
            Step = Steps.Connect;

            XmlDocument xmldoc = new XmlDocument();

            // create the object pointer and get the interface 
            Object dtm = m_ActualNode.EndGetObjectPointer(m_ActualNode.BeginGetObjectPointer(m_ActualNode.Id, null, null));
            // Sollte eher IDtm sein
            VVOInterfaceLib.IVVOParent ipc = dtm as VVOInterfaceLib.IVVOParent;
            // NewRequired stays true until one of the first two methods has written the
            // parameters.
            Boolean NewRequired = (ipc == null);
            // 101x oder 29x als P2 anlegen
            String sPlattform = "P2";
            // The platform value sent with set_plattform is "P3" when the job info marks a P3
            // device and "P2" otherwise.
            if (JobInfo_IsP3Device)
            {
                sPlattform = "P3";
            }
            if (ipc != null)
            {
                object[] aRefs = new object[1];
                aRefs[0] = sPlattform;
                ipc.VVOFunction("set_plattform", ref aRefs);
            }
            //
            if (ipc != null)
            {
                object[] aRefs = new object[1] { null };
                Object tmp = ipc.VVOFunction("get_parameters", ref aRefs);
                if (tmp != null)
                {
                    xmldoc.LoadXml((String)tmp);

                    // The ZALVAREN-interface patch entries are applied here, without namespaces.
                    PatchXml(xmldoc, null, JobInfo_XmlDtmInformationPatch, true);

                    aRefs[0] = xmldoc.OuterXml;
                    ipc.VVOFunction("set_parameters", ref aRefs);
                }
            }
            else
            {
                //  don't asking for VVO
                String guidVVOChannel = "41AC4930-B617-11D4-9393-004033A0F806";
                IFdtChannel ifdtchannel = PactwareActions.GetVvoChannel(dtm as IDtm);
                if (ifdtchannel != null)
                {
                    XmlNamespaceManager nsmgrchan = new XmlNamespaceManager(xmldoc.NameTable);
                    nsmgrchan.AddNamespace("dns", "x-schema:FDTVVOChannelParameterSchema.xml");
                    nsmgrchan.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                    xmldoc = new XmlDocument(nsmgrchan.NameTable);
                    // The parameters are read for the fixed channel GUID above.
                    xmldoc.LoadXml(ifdtchannel.GetChannelParameters("FDT", guidVVOChannel));
                    try
                    {
                        // The VvoInformationChannel element holds another XML document as text.
                        // That document is parsed, patched and written back as text before the
                        // channel parameters are stored again.
                        XmlElement vvoInformationChannelElement = xmldoc.DocumentElement.SelectSingleNode("//dns:VvoInformationChannel", nsmgrchan) as XmlElement;
                        if (vvoInformationChannelElement != null)
                        {
                            XmlDocument vvoInformationChannelElementXmldoc = new XmlDocument();
                            vvoInformationChannelElementXmldoc.LoadXml(vvoInformationChannelElement.InnerText);
                            PatchXml(vvoInformationChannelElementXmldoc, null, JobInfo_XmlDtmInformationPatch, true);
                            vvoInformationChannelElement.InnerText = vvoInformationChannelElementXmldoc.OuterXml;
                            ifdtchannel.SetChannelParameters("FDT", guidVVOChannel, xmldoc.OuterXml);
                            NewRequired = false;    // Exit
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // if VVO not working, try old DtmParameter method
            if (NewRequired)
            {
                // The fallback applies the FDT-interface patch entries, using the DTM parameter
                // schema namespaces, so the node paths may use the dns, fdt and fdtvvodevice
                // prefixes.
                IDtmParameter idtmparameter = dtm as IDtmParameter;
                if (idtmparameter != null)
                {
                    xmldoc.LoadXml(idtmparameter.GetParameters(String.Empty));

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmldoc.NameTable);
                    nsmgr.AddNamespace("dns", "x-schema:DTMParameterSchema.xml");
                    nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                    nsmgr.AddNamespace("fdtvvodevice", "x-schema:#InlineDTMVVODeviceSchema.xml");

                    PatchXml(xmldoc, nsmgr, JobInfo_XmlDtmInformationPatch, false);

                    Boolean b = idtmparameter.SetParameters(String.Empty, xmldoc.OuterXml);
                }
            }
            //
            m_ActualNode.EndReleaseObjectPointer(m_ActualNode.BeginReleaseObjectPointer(m_ActualNode.Id, null, null));
        }

        /// <summary>
        /// Works like StepPatchParameter but only the IVVOParent path is used. Instead of the patch
        /// list, the job info's TagSubdevice and SerialnumberSubdevice values are written into the
        /// entries named "tag" and "seriennummer", with status set to "3".
        /// </summary>
        private void StepPatchSubDeviceParameter()
        {
            Step = Steps.Connect;

            XmlDocument xmldoc = new XmlDocument();

            // create the object pointer and get the interface 
            Object dtm = m_ActualNode.EndGetObjectPointer(m_ActualNode.BeginGetObjectPointer(m_ActualNode.Id, null, null));
            VVOInterfaceLib.IVVOParent ipc = dtm as VVOInterfaceLib.IVVOParent;
            Boolean NewRequired = (ipc == null);
            // 101x oder 29x als P2 anlegen
            String sPlattform = "P2";
            if (JobInfo_IsP3SubDevice)
            {
                sPlattform = "P3";
            }
            if (ipc != null)
            {
                object[] aRefs = new object[1];
                aRefs[0] = sPlattform;
                ipc.VVOFunction("set_plattform", ref aRefs);
            }
            //
            if (ipc != null)
            {
                object[] aRefs = new object[1] { null };
                Object tmp = ipc.VVOFunction("get_parameters", ref aRefs);
                if (tmp != null)
                {
                    xmldoc.LoadXml((String)tmp);

                    // tag
                    string subDeviceTag = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "TagSubdevice");
                    // seriennumber
                    string subDeviceSerialnumber = GetSafeAttribute(xmlJobInfoDoc.DocumentElement, "SerialnumberSubdevice");
                    // Every child of the parameter document's first node must have name, status
                    // and value attributes. Empty job info values leave the entry unchanged.
                    foreach (XmlNode node in xmldoc.ChildNodes[0].ChildNodes)
                    {
                        if (node.Attributes["name"].Value == "tag")
                        {
                            if (!string.IsNullOrEmpty(subDeviceTag))
                            {
                                node.Attributes["status"].Value = "3";
                                node.Attributes["value"].Value = subDeviceTag;
                            }
                        }
                        if (node.Attributes["name"].Value == "seriennummer")
                        {
                            if (!string.IsNullOrEmpty(subDeviceSerialnumber))
                            {
                                node.Attributes["status"].Value = "3";
                                node.Attributes["value"].Value = subDeviceSerialnumber;
                            }
                        }
                    }
                    aRefs[0] = xmldoc.OuterXml;
                    ipc.VVOFunction("set_parameters", ref aRefs);
                }
            }
            //
            m_ActualNode.EndReleaseObjectPointer(m_ActualNode.BeginReleaseObjectPointer(m_ActualNode.Id, null, null));
        }

        /// <summary>
        /// Connects the node only when it is not already online, supports online parameterization,
        /// and either is a gateway or one of the SetOnline or UploadDevices flags is set. Otherwise
        /// Wait is cleared and the upload step follows.
        /// </summary>
        private void StepConnect()
        {
            Step = Steps.Upload;

            // A connect failure is traced and ends the scan instead of going on to the upload
            // step.
            if (m_ActualNode.OnlineState != PWID.Enumerations.PACTwareEnumNodeOnlineState.Online
                 && m_ActualNode.OnlineState != PWID.Enumerations.PACTwareEnumNodeOnlineState.OnlineInError
                 && m_ActualNode.CatalogueObject.UseCaseSupported(PWID.Enumerations.PACTwareEnumDeviceUseCase.enumDeviceUseCaseOnlineParameterization)
                 && (JobInfo_IsGateway || SetOnline || UploadDevices))
            {

                try
                {
                    // Node connecten
                    m_Addin.PWBO.Project.EndConnectNode(m_Addin.PWBO.Project.BeginConnectNode(m_ActualNode.Id, m_ActualNode.Id, false, false, null, null));
                    //
                    if (SetOnlineEvent != null) SetOnlineEvent(m_ActualNode.Id);
                }
                catch (Exception ex)
                {
                    clsDebug.Trace(ex.Message);
                    Step = Steps.end;
                    Wait = false;
                }
            }
            else
            {
                Wait = false;
            }
        }

        /// <summary>
        /// Moves to the next child channel and, if its communication offers a topology scan,
        /// requests one and counts it as active. The result is false only when no scan job is
        /// outstanding. For a node with two channels, the third call finds index 2 out of range,
        /// returns false, and the caller ends the scan.
        /// </summary>
        private bool StepFdtScanRequest()
        {
            bool wait = true;

            Step = Steps.vvoConnect;
            Wait = true;
            //
            m_Strategy = new clsStrategyZALVAREN(m_Addin);
            if (++m_iChannelToScan < m_ActualNode.Children.Count)
            {
                //
                PWID.Interfaces.IPACTwareProjectNode prjNode = m_ActualNode.Children[m_iChannelToScan];
                m_FdtCommunication = PactwareActions.GetFdtCommunication(m_ActualNode, prjNode.Caption);
                IFdtChannelSubTopology subTopology = m_FdtCommunication as Jigfdt.Fdt100.IFdtChannelSubTopology;
                //
                XmlDocument sc = new XmlDocument();
                sc.LoadXml(m_FdtCommunication.GetSupportedProtocols());
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(sc.NameTable);
                nsmgr.AddNamespace("dns", "x-schema:DTMProtocolsSchema.xml");
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
                

                Boolean hart = true;
                // When the supported protocols list this bus category, no scan is requested on the
                // channel, and with no other job active the step returns false.
                if (sc.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='996D1498-387B-11D4-86E1-00E0987270B9']", nsmgr) != null)
                    hart = false;
                if (hart)
                {
                    if (sc.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='036D1499-387B-11D4-86E1-00E0987270B9']", nsmgr) != null)
                    {
                        m_Strategy.SetGenericTypeDPV1();
                    }

                    if (sc.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory[@busCategory='036D1498-387B-11D4-86E1-00E0987270B9']", nsmgr) != null)
                    {
                        m_Strategy.SetGenericTypeHART();
                    }

                    // The invoke id is not stored, so the response goes to Fdt12ScanResponse in
                    // OnScanResponse.
                    if (subTopology.ScanRequest(GetGuid(false)))
                        m_iActiveScanJobs++;
                }
            }

            //
            if (m_iActiveScanJobs <= 0)
            {
                wait = false;
            }
            return wait;
        }
        /// <summary>
        /// Like StepFdtScanRequest, but for the two device names checked in the Upload and
        /// ScanNextLevel cases. It sends an FDT 1.2.1 channel scan over all addresses, using the
        /// bus category of the first BusCategory element listed, or the fixed default when there is
        /// none.
        /// </summary>
        private bool StepFdtChannelScanRequest()
        {
            bool wait = true;
            // A fresh address list makes the first response of this scan go through full
            // identification.
            channelScanAdresses = new List<string>();
            Step = Steps.vvoConnect;
            Wait = true;
            //
            m_Strategy = new clsStrategyZALVAREN(m_Addin);
            if (++m_iChannelToScan < m_ActualNode.Children.Count)
            {
                //
                PWID.Interfaces.IPACTwareProjectNode prjNode = m_ActualNode.Children[m_iChannelToScan];
                m_FdtCommunication = PactwareActions.GetFdtCommunication(m_ActualNode, prjNode.Caption);
                IFdtChannelSubTopology subTopology = m_FdtCommunication as Jigfdt.Fdt100.IFdtChannelSubTopology;
                fdtChannelScan = m_FdtCommunication as IFdtChannelScan;
                //
                XmlDocument sc = new XmlDocument();
                sc.LoadXml(m_FdtCommunication.GetSupportedProtocols());
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(sc.NameTable);
                nsmgr.AddNamespace("dns", "x-schema:DTMProtocolsSchema.xml");
                nsmgr.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");

                string sBusCategory = "5934D7F1-3C04-4112-AD03-9A33AEBCE082";
                XmlNode busCateogryNode = sc.DocumentElement.SelectSingleNode("/dns:FDT/fdt:BusCategories/fdt:BusCategory", nsmgr);
                if (busCateogryNode != null)
                {
                    XmlNode attribNode = busCateogryNode.Attributes.GetNamedItem("busCategory");
                    if (attribNode != null)
                        sBusCategory = attribNode.Value;
                }
                channelScanRequestXml = "<?xml version=\"1.0\"?>\r\n" +
                        "<FDT xmlns=\"x-schema:FDTTopologyScanRequestSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">\r\n" +
                        "     <ScanMode scanMode=\"allAddresses\" fdt:busCategory=\"" + sBusCategory + "\"/>\r\n" +
                        "</FDT>";
                // The invoke id and request text are kept so responses can be routed and the scan
                // restarted with the same id.
                channelScanInvokeID = GetGuid(false);
                bool success = fdtChannelScan.ScanRequest(channelScanInvokeID, channelScanRequestXml);
                if (success)
                    m_iActiveScanJobs++;
            }

            //
            if (m_iActiveScanJobs <= 0)
            {
                wait = false;
            }
            return wait;
        }

        /// <summary>
        /// Fetches the strategy's current job. If it has a Connect entry, it is sent and Wait is
        /// set until OnConnectResponse. With no job, no Connect entry or a refused request, the
        /// step moves on to ScanNextLevel.
        /// </summary>
        private void StepVvoConnect()
        {
            XmlNode xmlCurJob = m_Strategy.GetCurrentJob();
            if (xmlCurJob != null)
            {
                Step = Steps.vvoTransaction;
                Wait = true;
                //
                XmlNode node = xmlCurJob.SelectSingleNode("ToDo/Connect");
                if (node != null)
                {
                    String guidCommunication = GetSafeAttribute(node, "guidCommunication");
                    // Wenn Connect success == False dann am naechsten Punkt weiter machen 
                    if (!m_FdtCommunication.ConnectRequest(this, m_RefID = GetGuid(false), guidCommunication, node.InnerXml))
                    {
                        Step = Steps.ScanNextLevel;
                        Wait = false;
                    }
                    else
                    {
                        MSG("TextKey_sId_180327_145256");
                    }
                }
                else
                {
                    Step = Steps.ScanNextLevel;
                    Wait = false;
                }
            }
            else
            {
                Step = Steps.ScanNextLevel;
                Wait = false;
            }
        }

        private void StepVvoTransaction()
        {
            XmlNode node = m_Strategy.GetCurrentJob().SelectSingleNode("ToDo/Transaction[@todo='yes']");
            if (node != null)
            {
                Wait = true;
                if (!m_FdtCommunication.TransactionRequest(m_RefID = GetGuid(false), node.InnerXml))
                {
                    Step = Steps.vvoDisconnect;
                    Wait = false;
                }
            }
            else
            {
                Step = Steps.vvoDisconnect;
                Wait = false;
            }
        }

        /// <summary>
        /// Starts one child scanner per strategy solution, optionally filtered by the job info's
        /// selected serial numbers. Each child runs to completion inside Doit before the next
        /// starts, so the scan goes depth-first on this thread. Step is set first, so after the
        /// children this scanner scans its next channel.
        /// </summary>
        private void StepScanNextLevel()
        {
            // Vielleicht wurde ein Teilscan Einstellungsdialog geoeffnet
            if (SelectNextScanStepEvent != null) SelectNextScanStepEvent(m_Strategy);
            // Strategie-Loesungen holen
            //
            int iSoluCnt = m_Strategy.SolutionCount;
            //
            // If Topologyscan started from ChildSelector take over selected childen into the solution
            StringCollection sChildIds = JobInfo_SelectedChildren;
            //
            Step = (m_ActualNode?.DeviceName == "ZALVAREN Bluetooth" || m_ActualNode?.DeviceName == "ZALVAREN Ethernet") ? Steps.FdtChannelScanRequest : Steps.FdtScanRequest;
            for (int i = 0; i < iSoluCnt; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;

                //Abfrage auf Teilscan optional
                if (sChildIds != null)
                {
                    String serno = m_Strategy.SolutionSerialnumber(i);
                    if (!sChildIds.Contains(serno)) continue;
                }
                //
                clsScanner NEUScanner = new clsScanner(m_Addin, cancellationToken);
                //
                NEUScanner.m_ParentNode = (m_ActualNode != null) ? m_ActualNode.Children[m_iChannelToScan] : null;
                NEUScanner.JobInfo = m_Strategy.Solution(i).OuterXml;
                //
                NEUScanner.ScanMessageEvent = ScanMessageEvent;
                NEUScanner.ScanFoundDeviceEvent = ScanFoundDeviceEvent;
                NEUScanner.OnNewNodeAdded = OnNewNodeAdded;
                NEUScanner.SetOnlineEvent = SetOnlineEvent;
                // The found-device event fires once per child before the child runs.
                if (ScanFoundDeviceEvent != null) ScanFoundDeviceEvent();
                //
                NEUScanner.Doit();
            }
        }
        #endregion

        public enum Steps { AddNode, PatchParameter, Connect, Upload, FdtScanRequest, FdtChannelScanRequest, vvoConnect, vvoTransaction, vvoDisconnect, ScanNextLevel, end }

        public void Doit()
        {
            Worker();
        }

        /// <summary>
        /// Blocks the caller until the end step clears m_bRun. Progress between passes depends on
        /// callbacks clearing Wait, and the thread sleeps between polls.
        /// </summary>
        private void Worker()
        {
            m_bRun = true;
            while (m_bRun)
            {
                doAsyncScanJob();
                // apply sleeptime
                Thread.Sleep(m_iSleepTime);
            }
        }

        private void doAsyncScanJob()
        {
            // A cancellation while waiting at the Upload step goes straight to end, because no
            // callback would clear Wait there.
            if (Wait && cancellationToken.IsCancellationRequested && Step == Steps.Upload)
            {
                Step = Steps.end;
                Wait = false;
            }
            if (Wait) return;
            //
            switch (Step)
            {
                case Steps.AddNode:
                    MSG("TextKey_sId_180327_144714");
                    StepAddNode();
                    //
                    break;
                case Steps.PatchParameter:
                    MSG("TextKey_sId_180327_144729");
                    StepPatchParameter();
                    break;
                case Steps.Connect:
                    MSG("TextKey_sId_180327_144748");
                    StepConnect();
                    break;
                case Steps.Upload:
                    // Nur wenn Topologiescan bzw. Teilscan
                    // first we step into the device and the only way we go is via topology scan, else we end
                    if (JobInfo_IsGateway && bSearchForSubDevices)
                    {
                        if (m_ActualNode.DeviceName == "ZALVAREN Bluetooth" || m_ActualNode.DeviceName == "ZALVAREN Ethernet")
                        {
                            Step = Steps.FdtChannelScanRequest;
                        }
                        else
                        {
                            Step = Steps.FdtScanRequest;
                        }
                    }
                    else
                    { Step = Steps.end; }
                    //
                    if (UploadDevices && m_ActualNode.CatalogueObject.UseCaseSupported(PWID.Enumerations.PACTwareEnumDeviceUseCase.enumDeviceUseCaseHardwareDownload))
                    {
                        MSG("TextKey_sId_180327_144912");
                        try
                        {
                            IAsyncResult handle = m_Addin.PWBO.Project.BeginUploadNode(m_ActualNode.Id, m_ActualNode.Id, false, false, null, null);
                            // While EndUploadNode blocks, a cancellation calls CancelUpload on the
                            // pending handle from the token's callback.
                            cancellationToken.Register(() => {
                                if (handle != null && m_Addin != null)
                                    m_Addin.PWBO.Project.CancelUpload(handle);
                            });
                            m_Addin.PWBO.Project.EndUploadNode(handle);
                            handle = null;
                        }
                        catch (Exception ex)
                        {
                            clsDebug.Trace(ex.Message);
                        }
                    }
                    break;
                case Steps.FdtScanRequest:
                    MSG("TextKey_sId_180327_144806");
                    // The scanner is added as callback observer before the scan so that responses
                    // reach it. The observer is removed again in vvoConnect, or right here when no
                    // scan job starts.
                    if (cancellationToken.IsCancellationRequested || m_ActualNode == null || !m_ActualNode.EndAddObjectCallbackObserver(m_ActualNode.BeginAddObjectCallbackObserver("clsScanner", this, null, null)))
                    {
                        Step = Steps.end;
                    }
                    else
                    {
                        if (!StepFdtScanRequest())
                        {
                            m_ActualNode.EndAddObjectCallbackObserver(m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));
                            Step = Steps.end;
                            Wait = false;
                        }
                    }
                    break;
                case Steps.FdtChannelScanRequest:
                    MSG("TextKey_sId_180327_144806");
                    if (cancellationToken.IsCancellationRequested || m_ActualNode == null || !m_ActualNode.EndAddObjectCallbackObserver(m_ActualNode.BeginAddObjectCallbackObserver("clsScanner", this, null, null)))
                    {
                        Step = Steps.end;
                    }
                    else
                    {
                        // The selection event is raised before the channel scan request is sent.
                        ShowBluetoothDeviceSelectionEvent?.Invoke(this);
                        if (!StepFdtChannelScanRequest())
                        {
                            m_ActualNode.EndAddObjectCallbackObserver(m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));
                            Step = Steps.end;
                            Wait = false;
                        }
                    }
                    break;
                case Steps.vvoConnect:
                    // The observer is removed on every pass through vvoConnect, including the
                    // passes after each disconnect.
                    m_ActualNode.EndAddObjectCallbackObserver(m_ActualNode.BeginRemoveObjectCallbackObserver("clsScanner", this, null, null));

                    // workaround when CancelAction was not working for ZALVAREN Bluetooth
                    if (cancellationToken.IsCancellationRequested)
                        Step = Steps.end;
                    else
                        StepVvoConnect();
                    break;
                case Steps.vvoTransaction:
                    StepVvoTransaction();
                    //
                    break;
                case Steps.vvoDisconnect:
                    // Step goes back to vvoConnect before the disconnect request, so the callback
                    // that clears Wait leads to the strategy's next job. If the request is
                    // refused, Wait is cleared at once.
                    Step = Steps.vvoConnect;
                    Wait = true;
                    //
                    if (!m_FdtCommunication.DisconnectRequest(m_RefID = GetGuid(false), m_Strategy.GetCurrentJob().SelectSingleNode("ToDo/Disconnect").InnerXml))
                        Wait = false;
                    //
                    break;
                case Steps.ScanNextLevel:
                    MSG("TextKey_sId_180327_144836");
                    if (cancellationToken.IsCancellationRequested)
                        Step = Steps.end;
                    else
                        StepScanNextLevel();
                    break;
                case Steps.end:

                    MSG("TextKey_sId_180327_144853");
                    //
                    if (bSetOnline == false && m_ActualNode != null)
                    {
                        //disconnect cause it was just connected for reading device information
                        if (m_ActualNode.DeviceName != "ZALVAREN Bluetooth")
                        {
                            IAsyncResult res = m_Addin.PWBO.Project.BeginDisconnectNode(m_ActualNode.Id, m_ActualNode.Id, false, null, null);
                            m_Addin.PWBO.Project.EndDisconnectNode(res);
                        }
                    }
                    // Ends the Worker loop, which returns from Doit to the caller, and from a
                    // child scanner back to its parent's StepScanNextLevel.
                    m_bRun = false;
                    break;
            }
        }
    }
}
