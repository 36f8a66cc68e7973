/*
 * Builds and stores PDF documentation for a device once an assistant run ends, and holds small GUI
 * helpers used around the main view. CreateDocumentation maps the assistant type to a document
 * name, comment and introduction text. It then checks access to the service-record path, loads
 * transaction, event-list, navigation and picture data into a Documentation object, runs the
 * generator for that assistant, and hands the resulting stream to the viewer, which saves it under
 * the service-record path. treeNodeInfo keys each tree node by a name/index Id, which TreeState
 * uses to remember and restore expanded nodes. NotesExport and NoteExport read and write notes as
 * XML attributes, and ServiceRecordingControl shows a label whose text, color and visibility
 * follow three properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZALVAREN.Documentation.Contracts.Enums;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public partial class MainView : FdtControlBase, IHostInterface
    {
        /// <summary>
        /// Lifecycle states of the main view; with no explicit values, members are numbered from
        /// zero in declaration order, so inserting a member shifts the values of all later ones.
        /// </summary>
        public enum GuiStates
        {
            uninitialized,
            identification,
            equalCheck,
            init_up_down_loading,
            running,
            preparingForRelease_downloading,
            preparingForRelease_stopServiceRecord,
            preparingForRelease_uploading,
            sendingCloseRequest,
            released,
            echo_upload
        }

        /// <summary>
        /// The assistentType string drives two switches: the first picks docName, Comment and
        /// ProofIntro, the second picks the generator. An unknown type takes both default branches
        /// and ends in the DeviceTest XML path. For example, "StartMetrologyAssistent" gives
        /// docName "Devicetest", takes its comment from DeviceTest_Comment and runs
        /// GenerateMetrologyDocumentation.
        /// </summary>
        public static void CreateDocumentation(DtmLibrary.DtmMethodArgument arg, string assistentType)
        {
            // Resolved from the function namespace and used only in the default generator branch,
            // to choose the serial-number and firmware-version sources.
            DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Defaults are a "Setup" name, an empty comment and the plain-setup introduction; each
            // case overrides only what it needs.
            var Comment = string.Empty;
            var docName = @"Setup";
            string ProofIntro = arg.Dictionary.Text("userA_sId_20"); // Introduction for plain setup
            switch (assistentType)
            {
                case "StartSilLockP4SetupAssistent":
                case "CreateSilLockP3Document":
                    // The null-conditional makes Comment null, not an exception, when the note
                    // variable does not exist.
                    Comment = arg.Variables.GetVariable("SetupAssist_Note")?.ValueStr;
                    break;
                // This case changes only the name; the comment stays empty.
                case "StartSilLockP3Assistent":
                    docName = @"Verification";
                    break;
                case "StartProofAssistent":
                    Comment = arg.Variables.GetVariable("ProofAssist_Note")?.ValueStr;
                    break;
                case "StartMetrologyAssistent":
                    docName = @"Devicetest";
                    Comment = arg.Variables.GetVariable("DeviceTest_Comment")?.ValueStr;
                    ProofIntro = arg.Dictionary.Text("userC_sId_180926_072131");
                    break;
                case "StartSilMetrologyAssistent":
                    docName = @"SIL-Prooftest";
                    Comment = arg.Variables.GetVariable("ProofAssist_Note")?.ValueStr;
                    ProofIntro = arg.Dictionary.Text("userB_sId_201119_132826");
                    break;
                // Unmatched types fall back to ProofAssist_ApprovalMode: 1, 2 and 3 select the
                // SIL, WHG and combined proof-test names and intros. For example, mode 2 gives
                // "WHG-Prooftest". A missing variable or any other value keeps the "Setup"
                // defaults.
                default:
                    {
                        int? proofTest = arg.Variables.GetVariable("ProofAssist_ApprovalMode")?.ValueInt;

                        if (proofTest != null)
                        {
                            switch (proofTest)
                            {
                                case 1:
                                    docName = @"SIL-Prooftest";
                                    ProofIntro = arg.Dictionary.Text("userB_sId_201119_132826");
                                    break;
                                case 2:
                                    docName = @"WHG-Prooftest";
                                    ProofIntro = arg.Dictionary.Text("userB_sId_201119_132932");
                                    break;
                                case 3:
                                    docName = @"SIL-WHG-Prooftest";
                                    ProofIntro = arg.Dictionary.Text("userB_sId_201119_133007");
                                    break;
                            }
                        }
                    }

                    break;
            }

            // The access check runs before any data is loaded, so a path that cannot be reached
            // ends the call with a message and no document.
            if (!arg.Context.SpecificFunctionContext.CheckServiceRecordPathAccess())
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userD_sId_160223_095805"));
                return;
            }

            // Read once here and used both as an XML attribute and in the fallback file name. The
            // default branch may replace it with the ASCII serial, and that replacement also
            // changes the file name.
            var serialNumber = arg.Variables.GetVariable("Serialnumber").ValueStr;

            DeviceDescription.Transactions transactionData = VariableHandling.LoadTransactionData(arg.Context.DeviceTypeId, arg.Context);
            DeviceDescription.EventListLabels eventListLabels = VariableHandling.LoadEventListLabels(arg.Context);
            DtmLibrary.SelectionLists selectionLists = VariableHandling.LoadEventListEnums(arg.Context);
            DeviceDescription.Pages appPages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);
            DeviceDescription.Treenodes navigationNodes = VariableHandling.LoadNavigationNodesTree(arg.Context.DeviceTypeId, arg.Context);

            // This is a static assignment, so the picture path is shared by every
            // SensorDocumentation user, not only this document.
            SensorDocumentation.DtmPicturePath = arg.Context.DtmPicturePath;

            var doc = new DeviceDocumentation.Documentation();
            // Every generator below reads from this environment, so it must be set before the
            // second switch runs.
            doc.SetEnvironmentDeviceDocumentation(
                arg.Variables,
                arg.ParameterList,
                transactionData,
                arg.Context,
                arg.Dictionary,
                appPages,
                navigationNodes,
                eventListLabels,
                selectionLists,
                false,
                SensorDocumentation.PictureGenerator,
                PrintSelection.Default,
                null,
                null);

            // Each named assistant has its own generator. Two pairs share one: the metrology pair,
            // and the P3 lock start/create pair.
            switch (assistentType)
            {
                case "StartMetrologyAssistent":
                case "StartSilMetrologyAssistent":
                    doc.GenerateMetrologyDocumentation(arg);
                    break;
                case "StartSilLockP4SetupAssistent":
                    doc.GenerateSilSetupDocumentation(arg);
                    break;
                case "StartSilLockP3Assistent":
                case "CreateSilLockP3Document":
                    doc.GenerateSilLockDocumentation(arg);
                    break;
                case "StartProofAssistent":
                    doc.GenerateProofTestDocumentation(arg);
                    break;
                default:
                    {
                        // Builds a DeviceTest root with result "0" and the device identity
                        // attributes, plus an empty FunctionTests child.
                        // GenerateSetupDocumentation receives it along with docName and
                        // ProofIntro.
                        var xmlResult = new XmlDocument();
                        xmlResult.LoadXml("<DeviceTest/>");

                        var root = (XmlElement)xmlResult.SelectSingleNode("DeviceTest");
                        root.SetAttribute("result", "0");
                        root.SetAttribute("deviceName", arg.Variables.GetVariable("DeviceName").ValueStr);
                        root.SetAttribute("deviceTag", arg.Variables.GetVariable("DeviceTag").ValueStr);
                        // Devices reporting an ASCII serial number use that value in place of
                        // "Serialnumber".
                        if (dtmMethodsBase.SerialnumberAsciiAvailable()) serialNumber = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
                        root.SetAttribute("serialnumber", serialNumber);
                        // P3Functions supplies its own parameter name for the ASCII firmware
                        // version; every other function set reads FirmwareVersionAscii directly.
                        if (dtmMethodsBase is P3Functions)
                            root.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable((dtmMethodsBase as P3Functions).GetParNameFirmwareVersionAscii()).ValueStr);
                        else root.SetAttribute("firmwareVersionAscii", arg.Variables.GetVariable("FirmwareVersionAscii").ValueStr);
                        root.SetAttribute("comment", Comment);

                        var functions = xmlResult.CreateElement("FunctionTests");
                        xmlResult.SelectSingleNode("DeviceTest").AppendChild(functions);

                        doc.GenerateSetupDocumentation(xmlResult, docName, ProofIntro);
                        break;
                    }
            }

            // A generator that produced no Document causes nothing to be written and no message.
            if (doc.Document != null)
            {
                using (var stream = doc.WriteDocumenationToStream())
                {
                    var importPath = arg.Context.ToolsDataViewerImportPath;

                    string documentFilename = doc.Document.DocumentFileName;
                    // When the generator set no file name, one is built from serial, name and
                    // local time. For example, serial "12345" with docName "Devicetest" gives
                    // "12345_Devicetest_" followed by yyyy-MM-dd_HH-mm-ss and ".pdf".
                    if (string.IsNullOrEmpty(documentFilename))
                    {
                        documentFilename = string.Format("{0}_{1}_{2:yyyy-MM-dd_HH-mm-ss}.pdf", serialNumber, docName, DateTime.Now);
                    }
                    var serviceRecordFilePath = System.IO.Path.Combine(arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath, documentFilename);

                    // The stream stays open until the viewer call returns, and the using block
                    // then disposes it. A failed save only shows an info box and does not throw.
                    var storePdfSuccessful = RunViewAndPrint.StartViewerAndSaveDocument(stream, arg.Context.ViewerPath, serviceRecordFilePath, importPath);

                    if (!storePdfSuccessful)
                        arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                }
            }

        }

        #region dispatcher actions
        private delegate void dOnGuiTestAction(int action, string actionData);

        /// <summary>
        /// Creates a new handler for each call and forwards every argument, passing this view as
        /// the host.
        /// </summary>
        public void ActionFunction(string function, DtmContext context, TextProvider dictionary, Parameters paramList, XmlElement dynInfo, string pageName, InstanceVariables devData, int blockNo)
        {
            var ac_Hdlr = new ActionFunctionHandler();
            ac_Hdlr.ActionFunction(function, context, dictionary, paramList, this, dynInfo, pageName, devData, blockNo);
        }

        private delegate string CallbackDelegate(string str, object messageData);
        #endregion
    }
    #region GuiTreenodeInfo
    /// <summary>
    /// Data stored in TreeNode.Tag. Id joins the node name and index number, so two nodes with the
    /// same name and index share one Id even when their pages or block numbers differ.
    /// </summary>
    internal class treeNodeInfo
    {
        private string nodeName;
        private string pageName;
        private bool isBlock;
        private int indexNo;
        private int blockNo;
        private string id;

        public enum ParameterState
        {
            unchanged = 0,
            modified = 1,
            invalid = 3
        }

        private ParameterState parameterModified;
        private ParameterState childModified;

        /// <summary>
        /// For a non-block node indexNo stays 0, so its Id is always "name/0".
        /// </summary>
        public treeNodeInfo(string nodeName, string pageName)
        {
            this.nodeName = nodeName;
            this.pageName = pageName;
            isBlock = false;
            setId();
        }

        public treeNodeInfo(string nodeName, string pageName, int indexNo, int blockNo)
        {
            this.nodeName = nodeName;
            this.pageName = pageName;

            this.indexNo = indexNo;
            this.blockNo = blockNo;

            isBlock = true;
            setId();
        }

        /// <summary>
        /// Changing the name or the index recomputes Id; PageName and BlockNo do not take part in
        /// Id.
        /// </summary>
        public string NodeName
        {
            get { return nodeName; }
            set
            {
                nodeName = value;
                setId();
            }
        }

        public string PageName
        {
            get { return pageName; }
            set { pageName = value; }
        }

        public bool IsBlock
        {
            get { return isBlock; }
        }

        public int IndexNo
        {
            get { return indexNo; }
            set
            {
                indexNo = value;
                setId();
            }
        }

        public int BlockNo
        {
            get { return blockNo; }
            set { blockNo = value; }
        }

        public string Id
        {
            get { return id; }
        }

        public ParameterState ParameterModified
        {
            get { return parameterModified; }
            set { parameterModified = value; }
        }

        public ParameterState ChildModified
        {
            get { return childModified; }
            set { childModified = value; }
        }

        /// <summary>
        /// Example: nodeName "Output" with indexNo 2 gives "Output/2".
        /// </summary>
        private void setId()
        {
            id = nodeName + "/" + indexNo.ToString();
        }
    }
    #endregion
    #region TreeState
    /// <summary>
    /// Records the Ids of expanded nodes when constructed. Build it before the tree is rebuilt,
    /// then call SetNodes on the new tree to re-expand the nodes whose Ids match.
    /// </summary>
    internal class TreeState
    {
        private ArrayList openNodes;

        public TreeState(TreeView tv)
        {
            openNodes = new ArrayList();
            foreach (TreeNode t in tv.Nodes)
            {
                // Every node's Tag must hold a treeNodeInfo; otherwise the cast yields null and
                // reading Id throws a NullReferenceException.
                checkNode(t);
            }
        }

        private void checkNode(TreeNode tn)
        {
            if (tn.IsExpanded)
            {
                string s = (tn.Tag as treeNodeInfo).Id;
                // The check keeps each Id once when several nodes share it.
                if (!openNodes.Contains(s))
                {
                    openNodes.Add(s);
                }
            }
            // Children are visited even under a collapsed parent, so an expanded child under a
            // collapsed parent is still recorded.
            foreach (TreeNode t in tn.Nodes)
            {
                checkNode(t);
            }
        }

        public void SetNodes(TreeView tv)
        {
            foreach (TreeNode t in tv.Nodes)
            {
                setNode(t);
            }
        }

        /// <summary>
        /// Only expands nodes and never collapses them; nodes whose Id is not recorded keep their
        /// current state.
        /// </summary>
        private void setNode(TreeNode tn)
        {
            string s = (tn.Tag as treeNodeInfo).Id;
            if (openNodes.Contains(s))
            {
                tn.Expand();
            }
            foreach (TreeNode t in tn.Nodes)
            {
                setNode(t);
            }
        }
    }
    #endregion
    /// <summary>
    /// Holds a serial number and a list of NoteExport items. Serialize and Deserialize share one
    /// layout: a NotesExport root with SerialNumber and Exported attributes, and one Notes element
    /// per note carrying TimeStamp, User and Text.
    /// </summary>
    public class NotesExport
    {
        public long SerialNumber
        {
            get { return SerialNumberValue; }
            set { SerialNumberValue = value; }
        }

        public ArrayList Notes
        {
            get { return NotesValue; }
            set { NotesValue = value; }
        }

        private long SerialNumberValue;
        private ArrayList NotesValue;
        public NotesExport()
        {
            Notes = new ArrayList();
        }

        public NotesExport(long serialNumber)
        {
            this.SerialNumber = serialNumber;
            this.Notes = new ArrayList();
        }

        public void Serialize(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement XmlMeasure = xmlDoc.CreateElement("NotesExport");
            XmlMeasure.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
            XmlMeasure.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            XmlMeasure.SetAttribute("SerialNumber", this.SerialNumber.ToString());
            // The "s" format writes yyyy-MM-ddTHH:mm:ss, which Deserialize parses back with the
            // same pattern.
            XmlMeasure.SetAttribute("Exported", DateTime.Now.ToString("s"));
            xmlDoc.AppendChild(XmlMeasure);

            // The foreach casts every list item to NoteExport, so any other object type in Notes
            // throws an InvalidCastException.
            foreach (NoteExport note in this.Notes)
            {
                XmlElement XmlNote = xmlDoc.CreateElement("Notes");
                XmlNote.SetAttribute("TimeStamp", note.TimeStamp.ToString("s"));
                XmlNote.SetAttribute("User", note.User);
                XmlNote.SetAttribute("Text", note.Text.ToString());

                XmlMeasure.AppendChild(XmlNote);
            }

            // Creates or overwrites the file as indented UTF-8; Close flushes and releases it.
            XmlTextWriter XmlWriter = new XmlTextWriter(path, System.Text.Encoding.UTF8);
            XmlWriter.Formatting = Formatting.Indented;

            xmlDoc.Save(XmlWriter);
            XmlWriter.Close();
        }

        /// <summary>
        /// Exported is not read back. A missing or non-numeric SerialNumber makes long.Parse throw,
        /// and a timestamp not in "s" form makes ParseExact throw.
        /// </summary>
        public static NotesExport Deserialize(string path)
        {
            NotesExport notesexport = new NotesExport();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(path);
            // The query runs from the document node, so it matches only the root element and the
            // loop runs at most once.
            XmlNodeList deviceList = xmlDoc.SelectNodes("NotesExport");
            foreach (XmlNode xmlNode in deviceList)
            {
                if (xmlNode is XmlElement)
                {
                    XmlElement xmlElement = (XmlElement)xmlNode;
                    string serialnumberString = xmlElement.GetAttribute("SerialNumber");
                    notesexport.SerialNumber = long.Parse(serialnumberString);

                    XmlNodeList noteList = xmlElement.SelectNodes("Notes");
                    foreach (XmlNode noteNode in noteList)
                    {
                        if (noteNode is XmlElement)
                        {
                            XmlElement measureElement = (XmlElement)noteNode;

                            string timestampString = measureElement.GetAttribute("TimeStamp");
                            string userString = measureElement.GetAttribute("User");
                            string textString = measureElement.GetAttribute("Text");

                            NoteExport note = new NoteExport();
                            note.Text = textString;
                            note.TimeStamp = DateTime.ParseExact(timestampString, "s", System.Globalization.CultureInfo.InvariantCulture);
                            note.User = userString;

                            notesexport.Notes.Add(note);
                        }
                    }
                }
            }
            return notesexport;
        }

        /// <summary>
        /// Appends one note without checking for duplicates.
        /// </summary>
        public void AddNote(string Text, string User, DateTime TimeStamp)
        {
            NoteExport note = new NoteExport();
            note.Text = Text;
            note.User = User;
            note.TimeStamp = TimeStamp;

            this.Notes.Add(note);
        }
    }


    #region NoteExport
    /// <summary>
    /// The XmlAttribute markers map the properties to attributes for XmlSerializer; the
    /// hand-written paths use their own "s" timestamp format.
    /// </summary>
    [Serializable]
    public class NoteExport
    {
        private DateTime TimeStampValue;

        [System.Xml.Serialization.XmlAttribute()]
        public DateTime TimeStamp
        {
            get { return TimeStampValue; }
            set { TimeStampValue = value; }
        }

        private string UserValue;

        [System.Xml.Serialization.XmlAttribute()]
        public string User
        {
            get { return UserValue; }
            set { UserValue = value; }
        }

        private string TextValue;

        [System.Xml.Serialization.XmlAttribute()]
        public string Text
        {
            get { return TextValue; }
            set { TextValue = value; }
        }

        /// <summary>
        /// Builds a temporary element and copies its attributes out in insertion order: User,
        /// TimeStamp, Text. The array size of 3 matches the three attributes set. The returned
        /// attributes still belong to the temporary document.
        /// </summary>
        public XmlAttribute[] GetXmlAttribute()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement XmlMeasure = xmlDoc.CreateElement("Notes");
            XmlMeasure.SetAttribute("User", this.User);
            XmlMeasure.SetAttribute("TimeStamp", this.TimeStamp.ToString("s"));
            XmlMeasure.SetAttribute("Text", this.Text);

            XmlAttribute[] xmlNode = new XmlAttribute[3];
            XmlMeasure.Attributes.CopyTo(xmlNode, 0);

            return xmlNode;
        }
    }
    #endregion
    /// <summary>
    /// The label fills the control. Setting any of the three properties below recomputes the label
    /// text, its background and the visibility of both the control and the label.
    /// </summary>
    public class ServiceRecordingControl : UserControl
    {
        private Label label1;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private bool pauseVisible;
        private bool isChecked;
        private string serviceInfoLbl;

        public ServiceRecordingControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Serviceaufzeichnung läuft";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(this.label1);
            this.Name = "ServiceRecordingControl";
            this.Size = new System.Drawing.Size(192, 24);
            this.ResumeLayout(false);

        }


        public bool Pause
        {
            get { return pauseVisible; }
            set
            {
                pauseVisible = value;
                SetText();
            }
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                SetText();
            }
        }

        public string ServiceInfoLbl
        {
            get { return serviceInfoLbl; }
            set
            {
                serviceInfoLbl = value;
                SetText();
            }
        }

        /// <summary>
        /// When Checked is false, the control and label are hidden whatever Pause holds. When
        /// Checked is true, both are shown with ServiceInfoLbl as text, on the system control color
        /// when Pause is true and on AntiqueWhite when it is false.
        /// </summary>
        private void SetText()
        {
            if (isChecked)
            {
                if (pauseVisible)
                {
                    label1.Text = serviceInfoLbl;
                    label1.BackColor = System.Drawing.SystemColors.Control;
                }
                else
                {
                    label1.Text = serviceInfoLbl;
                    label1.BackColor = System.Drawing.Color.AntiqueWhite;
                }
                Visible = true;
                label1.Visible = true;
            }
            else
            {
                Visible = false;
                label1.Visible = false;
            }

        }

    }
}
