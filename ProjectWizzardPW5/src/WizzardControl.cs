/*
 * Runs a device-scan assistant as an add-in control inside the PACTware frame. The user picks a
 * connection (RS232 port, TCP/IP, USB or Bluetooth) or a selected catalogue node. The matching
 * scan method then builds a clsScanner job, described by a small XML text for the starting
 * gateway, and RunJobInThread runs it on a background task. Scanner events can arrive off the GUI
 * thread and are posted to it, where they update the device count, the step log and the selection
 * dialogs. ScanStarted and OnScanFinished swap the panels and buttons around the shared
 * ScanRunning flag. clsScanner's static options are set before each job is created, and the
 * dialogs can change them while the job runs. Settings are kept as XML in the common application
 * data folder, and command-line switches, including an EPA mode that strips the frame's UI, can
 * drive a scan without user input.
 */
#region usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

using PWBaseAddin.BaseControls;
using VVOInterfaceLib;
using PWID.Interfaces;
using PWID.EventArgs;
using PWID.Enumerations;

using ZALVAREN.DtmLib;
using BleCentralCheck;

using PWUtil5;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Xml.Serialization;
using PWID;
using System.Linq;
using static ZALVAREN.ProjectWizzardPW5.clsScanner;
#endregion

namespace ZALVAREN.ProjectWizzardPW5
{
    /// <summary>
    /// The host attaches SourceObject and ControlParent, then calls OnControlInitialise, and calls
    /// OnControlUnload before teardown; SourceObject is expected to be this add-in's Addin
    /// instance.
    /// </summary>
    public class WizzardControl : ctrlPWBaseAddinControl
    {
        #region members
        /// <summary>
        /// Set in OnControlInitialise and cleared in OnControlUnload. Handlers that can run after
        /// unload, such as posted scanner events and OnScanFinished, test it for null and return
        /// early.
        /// </summary>
        private Addin           addinBase;
        /// <summary>
        /// True from ScanStarted until OnScanFinished. While it is set, project selection changes
        /// leave the panel alone, and the paint handler draws the search animation.
        /// </summary>
        private bool            ScanRunning;
        /// <summary>
        /// Set only by the epa command-line switch. It forces auto-close, hides parts of the frame
        /// UI, activates direct mode on opened devices and keeps Dispose from saving the settings.
        /// </summary>
        private bool            bEPA;		        // EPA mode
        /// <summary>
        /// Loaded once in the constructor. ImageAnimator raises OnFrameChanged per frame, which
        /// invalidates the left panel so the paint handler can draw the current frame.
        /// </summary>
        System.Drawing.Bitmap   animatedImage;
        /// <summary>
        /// Ids that the scanner reported through SetOnlineEvent during the current scan.
        /// bttnStart_Click replaces it with an empty collection, and OnScanFinished may disconnect
        /// these nodes again.
        /// </summary>
        private StringCollection m_ScanSetOnlineNodes = null;
        /// <summary>
        /// Project node selected when Start was pressed, possibly null. OnScanFinished reselects it
        /// and rebuilds the panel for it when no device window is opened.
        /// </summary>
        private IPACTwareProjectNode m_ScanStartNode = null;
        /// <summary>
        /// Written by each job's OnNewNodeAdded callback and cleared by ScanStarted, so after the
        /// scan it holds the last node added by that scan, or null if none was added.
        /// </summary>
        private IPACTwareProjectNode m_LastAddedNode = null;
        /// <summary>
        /// Frame parameter XML captured before the EPA changes. An empty string means there is
        /// nothing to restore.
        /// </summary>
        private String m_CurrentToolbarSetting = String.Empty;
        /// <summary>
        /// UiTypInfo values of the identify windows closed when EPA mode started, to be reopened
        /// when it ends.
        /// </summary>
        private StringCollection m_ClosedWindows = null;
        /// <summary>
        /// Source of the last identify window that was closed. All reopened windows use it.
        /// </summary>
        private IPACTwareDescriptor srcOfClosedWindows = null;
        /// <summary>
        /// One source per Start click: bttnStart_Click disposes the old one and creates a new one.
        /// Its token goes to both the scanner and the task. Scans started from the command line use
        /// whichever instance is current, which at first is this initial one.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Only ScanRS232(int) keeps its scanner in this field; the other scan methods hold theirs
        /// in locals.
        /// </summary>
        private clsScanner job;
        /// <summary>
        /// Non-null once the Bluetooth selection dialog has been created for the current scan.
        /// Channel-scan events add, update and remove rows only while it is set.
        /// </summary>
        private dlgSelectNodesBluetooth dlgBluetooth = null;
        /// <summary>
        /// Tracks whether the Bluetooth adapter detail view is showing; clicking the state icon
        /// toggles it.
        /// </summary>
        private bool bluetoothDetailInfo;
        /// <summary>
        /// Whether found devices are set online in this scan. It is copied into the static
        /// clsScanner.SetOnline before each job. Bluetooth paths set it to false, and
        /// OnScanFinished reads it when deciding whether to disconnect nodes.
        /// </summary>
        private bool setDTMsOnline = true;
        #endregion

        #region controls
        private System.Windows.Forms.Panel panelScanRunning;
        private System.Windows.Forms.Label labelDeviceCount;
        /// <summary>
        /// Multiline log that receives one line per scanner message; ScanStarted empties it.
        /// </summary>
        private System.Windows.Forms.TextBox textScanSteps;
        private System.Windows.Forms.Button bttnStart;
        private System.Windows.Forms.Button bttnStop;
        private System.Windows.Forms.GroupBox gbScanStatus;
        private System.Windows.Forms.Label labelFoundDevices;
        private System.Windows.Forms.Label labelScanSteps;
        private System.Windows.Forms.Panel panelLeftBorder;
        /// <summary>
        /// Holds the connection radio buttons, the COM list and the Bluetooth adapter lines. It is
        /// hidden while a scan runs and when a catalogue node is selected.
        /// </summary>
        private System.Windows.Forms.Panel panelScanParameterHost;
        private System.Windows.Forms.PictureBox pbScan;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboListConnection;
        private System.Windows.Forms.RadioButton rbRS232;
        private System.Windows.Forms.RadioButton rbTCPIP;
        private System.Windows.Forms.CheckBox cbNewProject;
        private System.Windows.Forms.CheckBox cbAutoUpload;
        private System.Windows.Forms.CheckBox cbAutoClose;
        private System.Windows.Forms.PictureBox pbHelp;
        private System.Windows.Forms.Panel panelSetting;
        /// <summary>
        /// Its visibility and checked state are forced from the connection type by UpdateData,
        /// scanRoot_Changed and SetScanOrigin, not left to the user alone.
        /// </summary>
        private System.Windows.Forms.CheckBox cbScanSelectStep;
        private System.Windows.Forms.RadioButton rbUSB;
        private System.Windows.Forms.Label labelOperationStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbBLUETOOTH;
        private System.Windows.Forms.PictureBox pbBluetoothState;
        private System.Windows.Forms.ToolTip toolTipBluetoothState;
        private System.Windows.Forms.Label labelAlternativeAdapter;
        private System.Windows.Forms.Label labelActiveAdater;
        private System.Windows.Forms.PictureBox pictureBoxActive;
        private System.Windows.Forms.PictureBox pictureBoxAlternative;
        private System.Windows.Forms.PictureBox pictureBox1;
        #endregion

        #region configuration setting
        /// <summary>
        /// A relative path that SaveSettings and LoadSettings both combine with the common
        /// application data folder, so every user account on the machine shares one settings file.
        /// </summary>
        private string SettingFileName = @"Zalvaren\ProjectWizzard_Settings.xml";
        /// <summary>
        /// Filled with defaults here and replaced as a whole when LoadSettings reads a file.
        /// UpdateData copies between it and the controls.
        /// </summary>
        private clsScanSettings m_Setting;
        #endregion

        #region constructor & destructor
        /// <summary>
        /// Runs before the host attaches the Addin, so addinBase is still null here. Only local UI
        /// setup and the settings file are handled.
        /// </summary>
        public WizzardControl()
        {
            this.InitializeComponent();

            SetPACTwareDescriptor("{0FFFB49F-8241-427C-BE61-0C60CDFAC01D}", "");

            m_ScanSetOnlineNodes = new StringCollection();
            m_ClosedWindows = new StringCollection();
            m_Setting = new clsScanSettings();

            // With autodetect on, this opens each candidate COM port once, so construction waits
            // for every probe.
            FillComboWithRS232Ports(comboListConnection);


            String ConfigDir = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
            // The search animation file has to sit next to the add-in assembly.
            animatedImage = new Bitmap(Path.Combine(ConfigDir, "dsearch.gif"));
            // The animation runs from construction on. Frame changes only cause repaints, and the
            // paint handler draws nothing until ScanRunning is true.
            ImageAnimator.Animate(animatedImage, this.OnFrameChanged);
            ScanRunning = false;

            // The running panel is placed level with the connection panel, and ScanStarted swaps
            // between the two.
            panelScanRunning.Top = panelScanParameterHost.Top;

            // Must follow FillComboWithRS232Ports: UpdateData(false) assigns the stored port text
            // to the combo box, and that text can only select an entry that is already listed.
            LoadSettings();
            // Default for a new session: scans set devices online unless a Bluetooth path turns
            // this off.
            this.setDTMsOnline = true;

            // Paired with SendEndMessage in OnControlUnload.
            clsProjektAssistentMessage.SendStartMessage();
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Signature used to post SetGuiBluetoothStateInformation to the GUI thread from the
        /// Bluetooth checker thread.
        /// </summary>
        public delegate void ShowBluetoothInfoDelegate(bool changeInfoDetail);

        private void BluetoothState_AvailableEvent()
        {
            // This is a one-shot handler: it unsubscribes itself before doing anything else. The
            // event can be raised from the checker thread, so the GUI update is marshalled.
            BluetoothState.BluetoothStateAvailableEvent -= BluetoothState_AvailableEvent;
            if (BluetoothState.Success)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new ShowBluetoothInfoDelegate(this.SetGuiBluetoothStateInformation), false);
                }
                else
                {
                    this.SetGuiBluetoothStateInformation(false);
                }
            }
        }

        /// <summary>
        /// Both branches pass true, so the display always shows the opposite of the stored flag,
        /// and the flag is then flipped to match. Example: with the flag false, the details are
        /// shown and the flag becomes true; the next click shows the summary and sets it back to
        /// false.
        /// </summary>
        private void pbBluetoothState_Click(object sender, EventArgs e)
        { 
            if (!bluetoothDetailInfo)
            {      
                SetGuiBluetoothStateInformation(true);              
                bluetoothDetailInfo = true;                
            }
            else
            {
                SetGuiBluetoothStateInformation(true);
                bluetoothDetailInfo = false;
            }           
        }

        /// <summary>
        /// The changeBluetoothInfo parameter shows the opposite of the current detail state without
        /// storing it. The click handler stores the new state afterwards.
        /// </summary>
        private void SetGuiBluetoothStateInformation(bool changeBluetoothInfo)
        {
            // The state icon stays visible from the first time any state is shown.
            pbBluetoothState.Visible = true;
            bool show = bluetoothDetailInfo;
            if (changeBluetoothInfo)
            {
                show = !bluetoothDetailInfo;
            }

            // Summary view: only the global adapter text remains, and the alternative line and the
            // active icon are hidden.
            if (show == false)
            {
                labelAlternativeAdapter.Visible = false;
                pictureBoxAlternative.Visible = false;
                labelActiveAdater.Text = BluetoothState.GlobalBleAdapterInfo;
                pictureBoxActive.Visible = false;
                labelAlternativeAdapter.Text = "";         
            }
            else
            {       
                // If no internal or external adapter is available, only the global adapter text is
                // shown.
                if (BluetoothState.IsExternalBleAvailable == false && BluetoothState.IsInternalBleAvailable == false)
                {
                    labelActiveAdater.Text = BluetoothState.GlobalBleAdapterInfo;
                    pictureBoxAlternative.Visible = false;
                    labelAlternativeAdapter.Text = "";
                    return;
                }    
                // Detail view: the active adapter line gets its icon, and the alternative line's
                // icon appears only when there is alternative text to show.
                labelActiveAdater.Text = BluetoothState.ActiveBleAdapterDetailInfo;
                pictureBoxActive.Visible = true;
                if (BluetoothState.AlternativeBleAdapterDetailInfo == string.Empty)
                {
                    pictureBoxAlternative.Visible = false;
                }
                else
                {
                    pictureBoxAlternative.Visible = true;
                }
                labelAlternativeAdapter.Text = BluetoothState.AlternativeBleAdapterDetailInfo;
                labelAlternativeAdapter.Visible = true;
            }
        }
       
        #endregion


        #region configuration load and store
        /// <summary>
        /// True copies the controls into m_Setting; false copies m_Setting into the controls. When
        /// loading, the select-step box is forced to match the connection type: visible and checked
        /// for TCP/IP, hidden and checked for Bluetooth, hidden and unchecked otherwise.
        /// scanRoot_Changed and SetScanOrigin apply the same rule.
        /// </summary>
        private void UpdateData(bool bSaveAndValidate)
        {
            if (bSaveAndValidate)
            {
                m_Setting.NewProject = cbNewProject.Checked;
                m_Setting.AutoUpload = cbAutoUpload.Checked;
                m_Setting.AutoClose = cbAutoClose.Checked;
                m_Setting.ScanSelectStep = cbScanSelectStep.Checked;

                // If no radio button is checked, ConnectionType keeps whatever value it already
                // had.
                if (rbRS232.Checked)
                    m_Setting.ConnectionType = scanType.RS232;
                else if (rbTCPIP.Checked)
                    m_Setting.ConnectionType = scanType.TCPIP;
                else if (rbUSB.Checked)
                    m_Setting.ConnectionType = scanType.USB;
                else if (rbBLUETOOTH.Checked)
                    m_Setting.ConnectionType = scanType.Bluetooth;
                // The combo box text is stored as shown, for example "COM 3", and written back
                // unchanged when loading.
                m_Setting.Connection = comboListConnection.Text;
            }
            else
            {
                cbNewProject.Checked = m_Setting.NewProject;
                cbAutoUpload.Checked = m_Setting.AutoUpload;
                cbAutoClose.Checked = m_Setting.AutoClose;
                cbScanSelectStep.Checked = m_Setting.ScanSelectStep;
                // Each radio button is set from its own comparison, so at most the one matching
                // the stored type ends up checked.
                rbRS232.Checked = m_Setting.ConnectionType == scanType.RS232;
                rbTCPIP.Checked = m_Setting.ConnectionType == scanType.TCPIP;
                rbUSB.Checked = m_Setting.ConnectionType == scanType.USB;
                rbBLUETOOTH.Checked = m_Setting.ConnectionType == scanType.Bluetooth;
                comboListConnection.Text = m_Setting.Connection;

                // These branches cover every connection type, so after loading, the select-step
                // box depends only on the connection type, not on the ScanSelectStep value just
                // read.
                if (rbTCPIP.Checked)
                {
                    cbScanSelectStep.Visible = true;
                    cbScanSelectStep.Checked = true;
                }
                else if (rbBLUETOOTH.Checked)
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = true;
                }
                else
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = false;
                }
            }
        }
        /// <summary>
        /// Writing the settings is best effort. Any failure, such as a missing folder, is ignored.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                // The serializer writes the public read/write members of clsScanSettings, and
                // LoadSettings reads them back with the same type, so changing that class changes
                // the file format.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(clsScanSettings));
                TextWriter textWriter = new StreamWriter(Path.Combine(System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.CommonApplicationData), SettingFileName));
                xmlSerializer.Serialize(textWriter, m_Setting);
                textWriter.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// A missing or unreadable file leaves the defaults in place, and the controls are
        /// refreshed from them in either case.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                FileStream fs = new FileStream(Path.Combine(System.Environment.GetFolderPath(
                           System.Environment.SpecialFolder.CommonApplicationData), SettingFileName), FileMode.Open, FileAccess.Read);
                XmlSerializer xs = new XmlSerializer(typeof(clsScanSettings));
                // On success the deserialized object replaces the defaults entirely. A malformed
                // file throws here, which leaves the previous m_Setting untouched.
                m_Setting = (clsScanSettings)xs.Deserialize(fs);
                fs.Close();
            }
            catch (Exception)
            {
                // if error occurs use defaults.
            }
            UpdateData(false);
        }
        /// <summary>
        /// Reloads the text dictionary for the add-in's language, then relabels the controls and
        /// the caption. It also calls CheckBluetoothState directly on the calling thread and
        /// refreshes the summary view when that check succeeds.
        /// </summary>
        void OnLanguageChangedEvent()
        {
            DtmTexte.LoadTextDictionary(addinBase.Language);
            cbNewProject.Text = DtmTexte.Text("devA_sId_180327_143157");
            cbAutoUpload.Text = DtmTexte.Text("devA_sId_180327_143334");
            cbAutoClose.Text = DtmTexte.Text("devA_sId_180327_143854");
            bttnStart.Text = DtmTexte.Text("devB_vdsID_22");
            bttnStop.Text = DtmTexte.Text("12");
            rbRS232.Text = DtmTexte.Text("6177");
            rbTCPIP.Text = DtmTexte.Text("devA_sId_180327_143957");
            rbUSB.Text = DtmTexte.Text("devA_sId_180327_145604");
            gbScanStatus.Text = DtmTexte.Text("devA_sId_180327_150105");
            labelFoundDevices.Text = DtmTexte.Text("devA_sId_180327_144459");
            labelScanSteps.Text = DtmTexte.Text("devA_sId_180327_144528");
            cbScanSelectStep.Text = DtmTexte.Text("devA_sId_180327_145738");
            this.Caption = DtmTexte.Text("devA_sId_180327_144602");

            BluetoothState.CheckBluetoothState();
            if (BluetoothState.Success)
            {
                SetGuiBluetoothStateInformation(false);
            }

            // Clears any finished or cancelled status left over from an earlier scan.
            labelOperationStatus.Text = "";
        }
        #endregion

        /// <summary>
        /// The order of steps matters: addinBase must be set before OnLanguage, which reads
        /// addinBase.Language, and before the selection handler is attached to addinBase.PWBO.
        /// </summary>
        protected override bool OnControlInitialise()
        {
            PWDebug.TraceIn();

            this.addinBase = (Addin)this.SourceObject;

            this.addinBase.AddinWndId = ControlParent.Id;

            // Selection changes in the project drive SetScanOrigin. The handler is detached in
            // OnControlUnload and, with auto-close or EPA, already in OnScanFinished.
            this.addinBase.PWBO.SetSelectedProjectNodeEvent += new EventHandler<PACTwareEventActionProjectNodeArgs>(this.PWBO_SetSelectedProjectNodeEvent);

            this.ControlParent.BeginSetCaption(clsGuid.GetGuid(), "ZALVAREN Project Assistent", null, null);
            
            OnLanguage();

            // Registers the IVVOParent interface type with the frame, waiting for the begin/end
            // pair to complete.
            this.addinBase.PWBO.EndRegisterType(this.addinBase.PWBO.BeginRegisterType(typeof(IVVOParent), null, null));

            base.OnControlInitialise();

            // If the Bluetooth state is not known yet, it is checked on a separate thread. The
            // result arrives through BluetoothState_AvailableEvent.
            if (!BluetoothState.Success)
            {
                BluetoothState.BluetoothStateAvailableEvent += new BluetoothState.BluetoothStateAvailableDelegate(BluetoothState_AvailableEvent);
                // A new Thread is a foreground thread unless IsBackground is set, so this check
                // can keep the process alive until it returns.
                Thread bluetoothCheck = new Thread(BluetoothState.CheckBluetoothState);
                bluetoothCheck.Start();
            }

            System.Boolean retval = true;

            PWDebug.TraceOut(null);

            return retval;
        }

        /// <summary>
        /// Options applied here from the command line overwrite the ones that LoadSettings restored
        /// in the constructor.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Command-line switches are processed when the control loads. The first element is the
            // program path, so one element means no arguments.
            string[] CommandLine = System.Environment.GetCommandLineArgs();
            if (CommandLine.Length > 1)
                DoCommandLine(CommandLine);

            base.OnLoad(e);
        }

        /// <summary>
        /// Forwards one lower-cased switch to CommandLineAction.
        /// </summary>
        private void DoCommandLineAction(string command)
        {
            // EPA: /VEGAscan:usb /autoupload /autoclose
            // Expl.: /VEGAscan:rs232([port]) /autoupload /autoclose  [port] = 1..16 ...e.g. VEGAwizzard.exe /VEGAscan:rs232(8) /autoupload
            //        /VEGAscan:tcpip /autoupload [scanselectstep] /autoclose
            //        /VEGAscan:usb /autoupload /autoclose
            CommandLineAction(command);
        }

        /// <summary>
        /// Works in two passes. Option switches are applied as they are met, while connection
        /// switches are queued and run after every argument has been read. A scan started by rs232,
        /// tcpip or usb therefore sees all options, wherever they appear. Only arguments that carry
        /// the scan prefix are dispatched; all other arguments are ignored.
        /// </summary>
        private void DoCommandLine(string[] commandLine)
        {
            // hack.....because different scan interfaces are not allowed and rs232(port) first.....
            Queue rs232 = new Queue();

            foreach (string command in commandLine)
            {
                // The pattern captures the word after "/VEGAscan:" plus any bracketed groups. For
                // example, "/VEGAscan:rs232(8)" yields "rs232(8)". The text is lower-cased before
                // it is dispatched, so the switches are case-insensitive.
                Regex r = new Regex(@"/VEGAscan:(?<command>\w+(\([\w\s]+\))*)");

                Match m = r.Match(command);
                if (m.Success)
                {
                    string com_ = m.Groups["command"].Value;
                    com_ = com_.ToLower();
                    if (com_.StartsWith("rs232"))
                        rs232.Enqueue(com_);
                    else if (com_.StartsWith("tcpip"))
                        rs232.Enqueue(com_);
                    else if (com_.StartsWith("usb"))
                        rs232.Enqueue(com_);
                    else
                        DoCommandLineAction(com_);
                }
            }
            // Each queued connection switch starts its own scan, in the order it was given.
            foreach (string com_ in rs232)
                DoCommandLineAction(com_);
        }

        void CommandLineAction(string command)
        {
            // Every command-line action, including plain option switches, turns on creation of a
            // new project.
            cbNewProject.Checked = true;
            // The comparisons are exact. Example: "tcpip(x)" is queued because it starts with
            // tcpip, but it equals no word here and contains no rs232 group, so it does nothing.
            if (command == "autoupload")
                cbAutoUpload.Checked = true;
            else if (command == "autoclose")
                cbAutoClose.Checked = true;
            else if (command == "scanselectstep")
                cbScanSelectStep.Checked = true;
            else if (command == "noselectstep")
                cbScanSelectStep.Checked = false;
            else if (command == "epa")
            {
                // EPA forces auto-close and strips the frame UI straight away, before any queued
                // scan starts.
                bEPA = true;
                cbAutoClose.Checked = true;
                ConfigurePACTwareUI(true);
            }
            else if (command == "tcpip")
                ScanTCPIP();
            else if (command == "usb")
                ScanUSB();
            else
            {
                // Each "rs232(n)" group in the command starts its own scan on COM n and selects
                // the matching "COM n" entry in the combo box. Any command that matches none of
                // the known words and contains no such group is ignored.
                Regex r = new Regex(@"rs232\((?<port>\d+)\)");
                foreach (Match m in r.Matches((command)))
                {
                    // Example: "rs232(8)" gives port 8. If "COM 8" is listed it becomes the
                    // selected entry, but the scan uses port 8 either way, because ScanRS232(int)
                    // takes the number directly.
                    int port = int.Parse(m.Groups["port"].Value);
                    comboListConnection.SelectedItem = "COM " + port.ToString();
                    ScanRS232(port);
                }
            }
        }

        /// <summary>
        /// The frame may raise this event off the GUI thread. The posted call swallows exceptions
        /// from SetScanOrigin, while the direct call lets them reach the frame.
        /// </summary>
        private void PWBO_SetSelectedProjectNodeEvent(object sender, PWID.EventArgs.PACTwareEventActionProjectNodeArgs e)
        {
            // A selection change while a scan is running must not rebuild the panel.
            if (!ScanRunning && e != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        try { SetScanOrigin(e.ProjectNode); }
                        catch (Exception)
                        {
                        }
                    }));
                }
                else
                {
                    SetScanOrigin(e.ProjectNode);
                }
            }
        }

        /// <summary>
        /// Returns true if the node is a device, or if any node below it is one.
        /// </summary>
        bool AnyDeviceConnected(IPACTwareProjectNode node)
        {
            // Wenn der Knoten ein DTM-Device ist,
            // das bereits online im Projekt kommuniziert,
            // sollte dieser nicht erneut gescannt werden.
            if (node.NodeTyp == PACTwareEnumProjectNodeTyp.NtDevice)
                return true;

            // Wenn der Knoten ein Ordner ist, alle Kinder der Kinder
            // durchsuchen, ob ein DTM-Device im Projekt eingebunden
            // da ist.
            foreach (IPACTwareProjectNode child in node.Children)
                if (AnyDeviceConnected(child))
                    return true;

            // A leaf that is not a device returns false. The recursion goes as deep as the folder
            // tree below the node.
            return false;
        }

        private void SetScanOrigin(IPACTwareProjectNode node)
        {
            if (ScanRunning)
                return;

            // A selected catalogue node hides the connection choice. Start is enabled only when
            // the node supports protocols and no device is connected below it yet.
            if (node != null && node.CatalogueObject != null)
            {
                panelScanParameterHost.Visible = false;
                cbNewProject.Enabled = cbNewProject.Visible = false;

                if (node.CatalogueObject.SupportedProtocols.Count > 0)
                    bttnStart.Enabled = true;
                else
                    bttnStart.Enabled = false;

                // Only the subtrees below the selected node are tested, not the node itself, so a
                // gateway that supports protocols keeps Start enabled until a device appears under
                // it.
                foreach (var child in node.Children)
                {
                    if (AnyDeviceConnected(child))
                    {
                        this.bttnStart.Enabled = false;
                    }

                }

                // Here the select-step rule follows the node's catalogue name instead of the radio
                // buttons, because the connection choice is hidden.
                if (node.CatalogueObject.Name == "ZALVAREN Ethernet")
                {
                    cbScanSelectStep.Visible = true;
                    cbScanSelectStep.Checked = true;
                }
                else if (node.CatalogueObject.Name == "ZALVAREN Bluetooth")
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = true;
                }
                else
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = false;
                }
            }
            else
            {
                // With no node, or a node without a catalogue object, the connection choice is
                // shown again and Start is enabled regardless of the project contents.
                panelScanParameterHost.Visible = true;
                cbNewProject.Enabled = cbNewProject.Visible = true;
                bttnStart.Enabled = true;
                if (rbTCPIP.Checked)
                {
                    cbScanSelectStep.Visible = true;
                    cbScanSelectStep.Checked = true;
                }
                else if (rbBLUETOOTH.Checked)
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = true;
                }
                else
                {
                    cbScanSelectStep.Visible = false;
                    cbScanSelectStep.Checked = false;
                }
            }
        }

        /// <summary>
        /// Cancelling only signals the token. The task runs until the scanner notices it, and its
        /// continuation skips OnScanFinished when addinBase has been cleared by then.
        /// </summary>
        protected override bool OnControlUnload()
        {
            PWDebug.TraceIn();

            clsProjektAssistentMessage.SendEndMessage();

            if (ScanRunning)
                cancellationTokenSource.Cancel();

            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            this.addinBase.PWBO.SetSelectedProjectNodeEvent -= new EventHandler<PACTwareEventActionProjectNodeArgs>(this.PWBO_SetSelectedProjectNodeEvent);

            if (this.addinBase != null)
            {
                this.addinBase.AddinWndId = "";
                this.addinBase = null;
            }

            System.Boolean retval = base.OnControlUnload();

            PWDebug.TraceOut(null);

            return retval;
        }

        /// <summary>
        /// Also called explicitly from OnControlInitialise. The base handling runs before the
        /// controls are relabelled.
        /// </summary>
        protected override void OnLanguage()
        {
            base.OnLanguage();

            PWDebug.TraceIn();

            OnLanguageChangedEvent();

            PWDebug.TraceOut(null);
        }




        /// <summary>
        /// The settings are saved on every start. A fresh token source is created for each scan,
        /// because a cancelled source cannot be reused.
        /// </summary>
        private void bttnStart_Click(object sender, EventArgs e)
        {
            SaveSettings();
            this.setDTMsOnline = true;

            // Start stays disabled from here; ScanStarted keeps it disabled and OnScanFinished
            // enables it again.
            bttnStart.Enabled = false;
            if (cancellationTokenSource != null)
                cancellationTokenSource.Dispose();
            // Sub-device search is turned back on for every scan; the selection dialogs may turn
            // it off for the scan that is running.
            clsScanner.SearchForSubDevices = true;
            cancellationTokenSource = new CancellationTokenSource();
            // A fresh collection, so ids set online during an earlier scan are not disconnected
            // again at the end of this one.
            m_ScanSetOnlineNodes = new StringCollection();

            // A node selected in the project that has a catalogue object takes precedence over
            // the connection radio buttons.
            m_ScanStartNode = addinBase.PWBO.SelectedProjectNode;
            if (m_ScanStartNode != null && m_ScanStartNode.CatalogueObject != null)
            {
                ScanNode();
            }
            else if (rbRS232.Checked)
                ScanRS232();
            else if (rbTCPIP.Checked)
                ScanTCPIP();
            else if (rbUSB.Checked)
                ScanUSB();
            else if (rbBLUETOOTH.Checked)
                ScanBluetooth();
        }

        /// <summary>
        /// Stop is disabled at once. The panels switch back only when OnScanFinished runs after the
        /// scanner task has ended.
        /// </summary>
        private void bttnStop_Click(object sender, EventArgs e)
        {
            bttnStop.Enabled = false;
            cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Builds the help file name from the assembly folder and the current language's short
        /// name, placed just before the .chm extension, and opens one fixed topic. A missing file
        /// for that language, or any other failure, is swallowed.
        /// </summary>
        private void pbHelp_Click(object sender, EventArgs e)
        {
            try
            {
                String ConfigDir = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
                ConfigDir = ConfigDir + "\\zalvaren_VEGAwizzard_" + ZALVAREN.DtmLib.DtmTexte.CurrentLanguage.ShortName + ".chm";
				Help.ShowHelp(this, ConfigDir, "Einstellungen.html");
			}
			catch { /* ignorieren, die CHM-Details kümmern sich schon drum....*/ }
        }

        /// <summary>
        /// UpdateFrames moves the GIF to its current frame. The frame is drawn at x = 16, 10 pixels
        /// below pbScan, so it appears under the scan picture.
        /// </summary>
        private void panelLeftBorder_Paint(object sender, PaintEventArgs e)
        {
            if (ScanRunning)
            {
                ImageAnimator.UpdateFrames();
                try
                {
                    // Errors while drawing a frame are ignored, so painting does not fail.
                    e.Graphics.DrawImage(animatedImage, new Point(16, pbScan.Bottom + 10));
                }
                catch { }
			}
        }

        /// <summary>
        /// The COM list is shown only for RS232 and only when the port probe listed at least one
        /// port. The select-step rule below is the same one UpdateData and SetScanOrigin apply.
        /// </summary>
        private void scanRoot_Changed(object sender, EventArgs e)
        {
            comboListConnection.Visible = rbRS232.Checked && (comboListConnection.Items.Count > 0);
            if (rbTCPIP.Checked)
            {
                cbScanSelectStep.Visible = true;
                cbScanSelectStep.Checked = true;
            }
            else if (rbBLUETOOTH.Checked)
            {
                cbScanSelectStep.Visible = false;
                cbScanSelectStep.Checked = true;
            }
            else
            {
                cbScanSelectStep.Visible = false;
                cbScanSelectStep.Checked = false;
            }
        }

        /// <summary>
        /// Returns null when the role check fails, when the catalogue has no entry with that name,
        /// or when creating the new project fails.
        /// </summary>
        String PrepareScan(String dtm)
        {
            if (CheckUserRole() == false)
                return null;

            String CatalogueId = GetCatalogueId(addinBase.PWBO.Catalogue.Collection, dtm);

            if (CatalogueId == null)
            {
                MessageBox.Show(DtmTexte.Text("devA_sId_180327_145510") + " " + dtm, DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // The new project is created here, before the job exists, each time this method
            // reaches this point with the box checked.
            if (cbNewProject.Checked)
            {
                if (!addinBase.PWBO.Action.EndNewProject(addinBase.PWBO.Action.BeginNewProject(string.Empty, string.Empty, PACTwareEnumSaveMode.UndirectSave, null, null)))
                    return null;        // new project not created
            }

            // These are static options shared by every clsScanner instance, so they apply to the
            // job created next and to any job still running.
            clsScanner.UploadDevices = cbAutoUpload.Checked;
            clsScanner.SetOnline = this.setDTMsOnline;

            return CatalogueId;
        }



        /// <summary>
        /// Repeats PrepareScan's checks inline, then builds a job whose JobInfo names the RS232
        /// gateway and patches its tag and com_port parameters. Example: port 3 gives tag "COM 3"
        /// and com_port "3". It is called once per rs232(n) switch, or from the parameterless
        /// overload.
        /// </summary>
        void ScanRS232(int port)
        {
            String CatalogueId;

            if (CheckUserRole() == false)
                return;

            CatalogueId = GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN RS232");

            if (CatalogueId == null)
            {
                MessageBox.Show(DtmTexte.Text("devA_sId_180327_145510") + " ZALVAREN RS232", DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (cbNewProject.Checked)
            {
                if (!addinBase.PWBO.Action.EndNewProject(addinBase.PWBO.Action.BeginNewProject(string.Empty, string.Empty, PACTwareEnumSaveMode.UndirectSave, null, null)))
                    return;
            }
            clsScanner.UploadDevices = cbAutoUpload.Checked;
            clsScanner.SetOnline = this.setDTMsOnline;

            // Unlike the other scan paths, this one keeps its scanner in the job field.
            job = new clsScanner(addinBase, cancellationTokenSource.Token);

            // The callback keeps only the most recent node. OnScanFinished uses it to decide
            // whether a device window is opened.
            job.OnNewNodeAdded = (IPACTwareProjectNode node) =>
            {
                m_LastAddedNode = node;
            };

            StringBuilder jobInfo = new StringBuilder();
            // The RS232 port is written into the DTM as both the tag ("COM n") and the com_port
            // parameter.
            jobInfo.Append("<Device ManufacturerId=\"98\" isGateway=\"yes\" catalogueId=\"");
            jobInfo.Append(CatalogueId);
            jobInfo.Append("\">");
            jobInfo.Append("<DtmParameterPatch>");
            jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='tag']\"");
            jobInfo.Append(" attr=\"value\" interface=\"ZALVAREN\">");
            jobInfo.Append("COM " + port.ToString());
            jobInfo.Append("</Parameter>");

            jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='com_port']\"");
            jobInfo.Append(" attr=\"value\" interface=\"ZALVAREN\">");
            jobInfo.Append(port.ToString());
            jobInfo.Append("</Parameter>");
            jobInfo.Append("</DtmParameterPatch>");
            jobInfo.Append("</Device>");
            job.JobInfo = jobInfo.ToString();

            labelDeviceCount.Text = "0";

            // ScanStarted has to run before the task starts, because it clears m_LastAddedNode,
            // which the job's callback writes.
            ScanStarted();
            RunJobInThread(job);
        }



        /// <summary>
        /// The port comes from the selected entry with its first three characters dropped. Example:
        /// "COM 7" leaves " 7", which int.Parse accepts with the leading space, giving port 7.
        /// </summary>
        void ScanRS232()
        {
            UpdateData(true);
            // No entry is selected when the probe found no port, and in that case a message is
            // shown instead of starting a scan.
            if (comboListConnection.SelectedItem != null)
                ScanRS232(int.Parse((comboListConnection.SelectedItem.ToString()).Substring(3)));
            else
                MessageBox.Show(DtmTexte.Text("devA_sId_180409_072222"), DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }



        /// <summary>
        /// The JobInfo names only the Ethernet gateway, with no parameter patches. With select-step
        /// on, OnSelectNextScanStep lets the user prune the solutions the scanner finds at each
        /// step.
        /// </summary>
        void ScanTCPIP(bool scanSelectStep)
        {
            String CatalogueId;

            if (CheckUserRole() == false)
                return;

            CatalogueId = GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Ethernet");
            if (CatalogueId == null)
            {
                MessageBox.Show(DtmTexte.Text("devA_sId_180327_145510")+" ZALVAREN Ethernet", DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (cbNewProject.Checked )
            {
                if (!addinBase.PWBO.Action.EndNewProject(addinBase.PWBO.Action.BeginNewProject(string.Empty, string.Empty, PACTwareEnumSaveMode.UndirectSave, null, null)))
                    return;
            }
            clsScanner.UploadDevices = cbAutoUpload.Checked;
            clsScanner.SetOnline = this.setDTMsOnline;
            clsScanner job = new clsScanner(addinBase, cancellationTokenSource.Token);

            job.OnNewNodeAdded = (IPACTwareProjectNode node) =>
            {
                m_LastAddedNode = node;
            };

            StringBuilder jobInfo = new StringBuilder();
            jobInfo.Append("<Device ManufacturerId=\"98\" isGateway=\"yes\" catalogueId=\"");
            jobInfo.Append(CatalogueId);
            jobInfo.Append("\">");
            jobInfo.Append("</Device>");
            job.JobInfo = jobInfo.ToString();

            if (scanSelectStep)
            {
                job.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
            }
            labelDeviceCount.Text = "0";

            ScanStarted();
            RunJobInThread(job);
        }



        /// <summary>
        /// UpdateData(true) stores the control states in m_Setting before the select-step box is
        /// read.
        /// </summary>
        void ScanTCPIP()
        {
            UpdateData(true);
            ScanTCPIP(cbScanSelectStep.Checked);
        }

        /// <summary>
        /// Returns defval when the node is null or lacks the attribute. An attribute that is
        /// present but empty is returned as an empty string, not as defval.
        /// </summary>
        string GetSafeAttribute(XmlNode node, string attr, string defval)
        {
            XmlAttribute ctrl = node != null ? node.Attributes[attr] : null;
            if (ctrl == null)
                return defval;

            return ctrl.Value;
        }

        /// <summary>
        /// Asks the USB driver for the connected adapters as XML and turns each recognised one into
        /// a row of the selection dialog. It then builds one strategy document with a FoundDevice
        /// entry per chosen gateway. The role check and project creation happen inside PrepareScan,
        /// once for each gateway entry.
        /// </summary>
        void ScanUSB()
        {
            UpdateData(true);

            VvoUsbComm.cUsbInfoClass usbInfo = new VvoUsbComm.cUsbInfoClass();
            // VVOFunction takes its arguments as a ref object array; GetConnectList receives a
            // single null argument.
            object[] parameter = new object[1];
            parameter[0] = null;
            string list = (string)usbInfo.VVOFunction("GetConnectList", ref parameter);
            // GC.Collect here is meant to release the COM objects used for the USB enumeration.
            GC.Collect();

            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the XML from the USB driver from loading external entities.
            doc.XmlResolver = null;
            doc.LoadXml(list);
            // Each connect element describes one adapter through its vendorId, productId and snr
            // attributes, and for some adapters a serialnumberPrefix.
            System.Xml.XmlNodeList nodes = doc.SelectNodes("/connects/connect");

            dlgSelectNodesUSB selectNodes = new dlgSelectNodesUSB();
            foreach (XmlNode node in nodes)
            {
                String SigSaveName;

                string vendorId = GetSafeAttribute(node, "vendorId", "6874");
                string prodId = GetSafeAttribute(node, "productId", "1");

                // Known products of vendor 6874 map to the name used to look up their catalogue
                // entry. Unknown product ids fall back to "ZALVAREN USB". A missing vendor or
                // product attribute defaults to 6874 and 1.
                if (vendorId == "6874")
                {
                    switch (prodId)
                    {
                        case "1":
                            SigSaveName = "VEGACONNECT 4";
                            break;
                        case "2":
                            SigSaveName = "VEGAMET 391";
                            break;
                        case "3":
                            SigSaveName = "PLICSMOBILE";
                            break;
                        case "4":
                            SigSaveName = "Modbus Module Serial";
                            break;
                        case "6":
                            SigSaveName = "USB Communicator";
                            break;
                        default:
                            SigSaveName = "ZALVAREN USB";
                            break;
                    }

                    // Each row holds the selected flag, the serial number and the device name. The
                    // serial number defaults to "0" when snr is missing.
                    selectNodes.AddNode(new object[3] { false, GetSafeAttribute(node, "snr", "0"), SigSaveName });
                }

                // For vendor 1027, only product 24597 with serial number prefix "VV" is accepted,
                // and it is listed as VEGACONNECT 4.
                if (vendorId == "1027")
                {
                    //[1027:24597] [VEGACONNECT 4] (serialnumberPrefix = VV)
                    string serialnumberPrefix = GetSafeAttribute(node, "serialnumberPrefix", "");
                    if (prodId == "24597" && serialnumberPrefix == "VV")
                    {
                        SigSaveName = "VEGACONNECT 4";
                        selectNodes.AddNode(new object[3] { false, GetSafeAttribute(node, "snr", "0"), SigSaveName });
                    }
                }
            }

			// With no listed adapter, an error is shown, Start is enabled again, and an EPA
			// session gets its frame UI back, because no scan will finish to restore it.
			if (selectNodes.Count == 0)
			{
				MessageBox.Show(DtmTexte.Text("devC_sId_509"), DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				bttnStart.Enabled = true;
				if (bEPA)
					ConfigurePACTwareUI(false);
				return;
			}
			else
			{
				DialogResult res = DialogResult.None;

                // The selection dialog is only shown when more than one adapter is found. A single
                // adapter is scanned without asking.
                if (selectNodes.Count > 1)
                    res = selectNodes.ShowDialog();

                // Cancel enables Start again and starts nothing, because the following condition
                // needs OK or exactly one adapter.
                if (res == DialogResult.Cancel)
				{
					bttnStart.Enabled = true;
				}

                // A single adapter skips the dialog: res stays None, and Count == 1 lets the scan
                // go ahead.
                if (((selectNodes.Count == 1) || (res == DialogResult.OK)))
                {
					StringCollection found = new StringCollection();

					StringBuilder jobInfo = new StringBuilder();
					jobInfo.Append("<VEGAidentify>");
					for (int n = 0; n < selectNodes.Count; n++)
					{

						// With one adapter, its row is used whatever its selected flag says.
						if (selectNodes.Count <= 1 || selectNodes.IsNodeSelected(n))
						{
							String device = selectNodes.Device(n);
							String serialnumber = selectNodes.SerialNumber(n);

							// VEGACONNECT 4 and USB Communicator each become their own identified
							// gateway entry. All other adapters are collected and added as
							// selected children under one "ZALVAREN USB" entry.
							if (device != "VEGACONNECT 4" && device != "USB Communicator")
								found.Add(serialnumber);
							else
							{
								// PrepareScan can create a new project each time it succeeds with
								// the new-project box checked.
								String SigCatalogueId = PrepareScan(device);
								if (SigCatalogueId != null)
								{
									// The two gateway kinds differ only in the ManufacturerId
									// attribute. Both get the serial number patched into
									// seriennummer and device_address, each with status "3".
									if (device == "USB Communicator")
										jobInfo.Append("<FoundDevice ManufacturerId=\"253\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
									else	// old ZALVAREN
										jobInfo.Append("<FoundDevice ManufacturerId=\"98\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
									jobInfo.Append(SigCatalogueId);
									jobInfo.Append("\">");
									jobInfo.Append("<DtmParameterPatch>");
									jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='seriennummer']\"");
									jobInfo.Append(" attr=\"value\" interface=\"ZALVAREN\">");
									jobInfo.Append(serialnumber);
									jobInfo.Append("</Parameter>");
									jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='seriennummer']\"");
									jobInfo.Append(" attr=\"status\" interface=\"ZALVAREN\">");
									jobInfo.Append("3");
									jobInfo.Append("</Parameter>");
									jobInfo.Append("</DtmParameterPatch>");

									jobInfo.Append("<DtmParameterPatch>");
									jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='device_address']\"");
									jobInfo.Append(" attr=\"value\" interface=\"ZALVAREN\">");
									jobInfo.Append(serialnumber);
									jobInfo.Append("</Parameter>");
									jobInfo.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='device_address']\"");
									jobInfo.Append(" attr=\"status\" interface=\"ZALVAREN\">");
									jobInfo.Append("3");

									
									jobInfo.Append("</Parameter>");
									jobInfo.Append("</DtmParameterPatch>");
									jobInfo.Append("</FoundDevice>");
								}
							}
						}
					}

					// The collected serial numbers become SelectedChild entries under one USB
					// gateway, so PrepareScan runs only once for the whole group. Example: two
					// generic adapters with serials A and B give one FoundDevice holding two
					// SelectedChild elements.
					if (found.Count > 0)
					{
						String SigCatalogueId = PrepareScan("ZALVAREN USB");
						if (SigCatalogueId != null)
						{
							jobInfo.Append("<FoundDevice ManufacturerId=\"98\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
							jobInfo.Append(SigCatalogueId);
							jobInfo.Append("\">");
							for (int n = 0; n < found.Count; n++)
								jobInfo.Append(string.Format("<SelectedChild Serno=\"{0}\" />", found[n]));
							jobInfo.Append("</FoundDevice>");
						}
					}
					jobInfo.Append("</VEGAidentify>");

					clsScanner job = new clsScanner(addinBase, cancellationTokenSource.Token);
					job.OnNewNodeAdded = (IPACTwareProjectNode node) =>
					{
						m_LastAddedNode = node;
					};
					// The USB job is started one level deep, with the gateways already identified
					// by the strategy XML built above.
					job.Step = Steps.ScanNextLevel;
					job.SetStrategy(jobInfo.ToString());

					labelDeviceCount.Text = "0";

					ScanStarted();
					RunJobInThread(job);
				}
			}
        }


        /// <summary>
        /// UpdateData(true) stores the controls first, as the other parameterless scan entry points
        /// do.
        /// </summary>
        void ScanBluetooth()
        {
            UpdateData(true);
            dlgBluetooth = null;
            ScanBluetooth(cbScanSelectStep.Checked);
        }


        /// <summary>
        /// Builds the same bare gateway JobInfo as TCP/IP, but for the Bluetooth catalogue entry.
        /// Devices start offline, and SelectScannedDevices follows the select-step box, which the
        /// select-step rule keeps checked for Bluetooth.
        /// </summary>
        void ScanBluetooth(bool scanSelectStep)
        {
            String CatalogueId;

            if (CheckUserRole() == false)
                return;

            CatalogueId = GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Bluetooth");
            if (CatalogueId == null)
            {
                MessageBox.Show(DtmTexte.Text("devA_sId_180327_145510") + " ZALVAREN Bluetooth", DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (cbNewProject.Checked)
            {
                if (!addinBase.PWBO.Action.EndNewProject(addinBase.PWBO.Action.BeginNewProject(string.Empty, string.Empty, PACTwareEnumSaveMode.UndirectSave, null, null)))
                    return;
            }
            clsScanner.UploadDevices = cbAutoUpload.Checked;
            // A Bluetooth scan always starts with devices offline. Choosing a single device in the
            // selection dialog switches them online.
            this.setDTMsOnline = false;
            clsScanner.SetOnline = this.setDTMsOnline;
            clsScanner.SelectScannedDevices = scanSelectStep;
            clsScanner job = new clsScanner(addinBase, cancellationTokenSource.Token);

            job.OnNewNodeAdded = (IPACTwareProjectNode node) =>
            {
                m_LastAddedNode = node;
            };

            StringBuilder jobInfo = new StringBuilder();
            jobInfo.Append("<Device ManufacturerId=\"98\" isGateway=\"yes\" catalogueId=\"");
            jobInfo.Append(CatalogueId);
            jobInfo.Append("\">");
            jobInfo.Append("</Device>");
            job.JobInfo = jobInfo.ToString();

            if (scanSelectStep)
            {
                // OnSelectNextScanStep is subscribed here too, but for Bluetooth it only handles
                // the case of fewer than two solutions. The real choice is made in the Bluetooth
                // dialog.
                job.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
            }
            labelDeviceCount.Text = "0";

            ScanStarted();
            RunJobInThread(job);
        }
        #region helper methods

        void RunJobInThread(clsScanner job)
        {
            // Handlers are attached before the task is created and started, so the scanner's first
            // events are not lost.
            SetEventHandler(job);

            // The scan runs on a long-running task so the GUI thread stays free. The continuation
            // runs even when the scan is cancelled or faults. It removes the event handlers before
            // OnScanFinished is posted back through the frame's GUI invoker. It is skipped when
            // the control has already been unloaded and addinBase is null.
            Task task = new Task(job.Doit, cancellationTokenSource.Token, TaskCreationOptions.LongRunning);
            // The handlers are detached inside the continuation, on the worker side. This keeps
            // late scanner events from reaching the control after the scan has ended.
            task.ContinueWith((_) =>
            {
                RemoveEventHandler(job);


                // OnControlUnload clears addinBase. Checking it here keeps a scan that finishes
                // after unload from touching the frame.
                if (this.addinBase != null)
                {
                    this.addinBase.UIKernel.GUIThreadInvoker.BeginInvoke(new Action(OnScanFinished));
                }
            });

            task.Start();
        }

        /// <summary>
        /// Swaps the settings and connection panels for the running panel and resets per-scan
        /// state. OnScanFinished reverses the settings and running panels, but
        /// panelScanParameterHost comes back only through SetScanOrigin.
        /// </summary>
        void ScanStarted()
        {
            ScanRunning = true;
            bttnStart.Enabled = false;
            bttnStop.Enabled = true;
            panelScanParameterHost.Visible = false;
            panelSetting.Visible = false;
            panelScanRunning.Visible = true;
            textScanSteps.Text = String.Empty;
            this.m_LastAddedNode = null;
            // Shows the running status text on a neutral background, replacing the colour of the
            // last result.
            labelOperationStatus.Text = DtmTexte.Text("6140");
            labelOperationStatus.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Only works when the node's object pointer implements IVVOParent; otherwise nothing
        /// happens.
        /// </summary>
        void ActivateDirectMode(IPACTwareProjectNode node)
        {
            object[] parameter = new object[1];
            IVVOParent parent;

            // Fetches the node's object pointer synchronously through the begin/end pair and keeps
            // it only if it implements IVVOParent.
            parent = node.EndGetObjectPointer(node.BeginGetObjectPointer(node.DeviceName, null, null)) as IVVOParent;

            if (parent != null)
            {
                parameter[0] = "1";
                parent.VVOFunction("PACTwareDirectMode", ref parameter);
            }
        }



        /// <summary>
        /// Runs on the GUI thread through the frame's invoker once the scan task has ended, whether
        /// it completed, faulted or was cancelled. It restores the panels and undoes set-online
        /// where required. It then either opens the found device's window or reselects the start
        /// node, sets the result line, and may ask the frame to unload this control.
        /// </summary>
        void OnScanFinished()
        {
            // The control may have been unloaded between posting this call and running it.
            if (this.addinBase == null)
                return;
            ScanRunning = false;
            bttnStart.Enabled = true;
            bttnStop.Enabled = false;
            panelSetting.Visible = true;
            panelScanRunning.Visible = false;

            // Nodes that the scanner reported as set online are disconnected again only when this
            // scan was told not to set devices online, and only for connections other than
            // Bluetooth.
            if (!rbBLUETOOTH.Checked && !this.setDTMsOnline && (m_ScanSetOnlineNodes != null))
            {
                foreach (String nodeName in m_ScanSetOnlineNodes)
                {
                    addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(nodeName, nodeName, false, null, null));
                }
            }

            IPACTwareProjectNode gateway = null;
            bool noAdapter = true;
            // When a Bluetooth scan leaves more than one PLICSCOM or Bluetooth Communicator node
            // in the project, the found device is not opened directly. The scan origin is
            // reselected instead.
            if (rbBLUETOOTH.Checked && ProjectHasMoreThanOnePlicscom())
            {
                noAdapter = false;
            }
            // If the last added device hangs off a single point-to-point chain, its operative
            // window is opened. The gateway's window is opened first when the chain contains a
            // PLICSMOBILE or Modbus Module Serial gateway. In EPA mode, direct mode is activated
            // before each window opens.
            if (IsPoint2PointConnection(m_LastAddedNode, ref gateway) && noAdapter)
            {
                // Windows are opened through the UI kernel's action interface. Each End call waits
                // until its window action has completed.
                IPACTwareUIKernelAction action = addinBase.UIKernel as IPACTwareUIKernelAction;
                if (gateway != null)
                {
                    if (bEPA)
                        ActivateDirectMode(gateway);
                    action.EndDoProjectNodeAction(action.BeginDoProjectNodeAction(this.Text, gateway, PACTwareEnumUserinterfaceType.FrmOperative, "", false, null, null));

                }
                if (bEPA)
                    ActivateDirectMode(m_LastAddedNode);
                action.EndDoProjectNodeAction(action.BeginDoProjectNodeAction(this.Text, m_LastAddedNode, PACTwareEnumUserinterfaceType.FrmOperative, "", false, null, null));

            }
            else
            {

                // Otherwise the node the scan started from is reselected and the panel is rebuilt
                // for it. In EPA mode, the hidden frame UI is restored here, because no device
                // window takes over.
                addinBase.PWBO.EndSetSelectedProjectNode(addinBase.PWBO.BeginSetSelectedProjectNode(this.Text, m_ScanStartNode, null, null));

                try
                {
                    SetScanOrigin(m_ScanStartNode);
                }
                catch (Exception) { }
                if (bEPA)
                    ConfigurePACTwareUI(false);
            }

            // Whether the scan was cancelled is read from the token, not from the scan's result.
            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                labelOperationStatus.Text = DtmTexte.Text("devA_sId_180327_145822");
                labelOperationStatus.BackColor = Color.LightPink;
            }
            else
            {
                labelOperationStatus.Text = DtmTexte.Text("devA_sId_180327_145805");
                labelOperationStatus.BackColor = Color.PaleGreen;
            }
            // With auto-close, or in EPA mode, the selection handler is detached before the unload
            // is requested. This stops a selection change during unload from calling back into
            // this control.
            if (cbAutoClose.Checked || bEPA)
            {
                // This unsubscription mirrors the one in OnControlUnload.
                addinBase.PWBO.SetSelectedProjectNodeEvent -= new EventHandler<PACTwareEventActionProjectNodeArgs>(this.PWBO_SetSelectedProjectNodeEvent);
                // Unload is only requested, and the empty callback ignores the result.
                this.ControlParent.BeginUnload(this.Text, delegate(System.IAsyncResult a)
                {
                }, null);
            }
        }

        /// <summary>
        /// Counts PLICSCOM and Bluetooth Communicator nodes by exact device name.
        /// </summary>
        private bool ProjectHasMoreThanOnePlicscom()
        {
            int numberOfPlicscom = 0;
            foreach(IPACTwareProjectNode n in this.addinBase.PWBO.Project.Collection)
            {
                if (n.DeviceName == "PLICSCOM" || n.DeviceName == "Bluetooth Communicator")
                    numberOfPlicscom++;
            }
            // Example: one node named PLICSCOM and one named Bluetooth Communicator count as 2 and
            // return true.
            if (numberOfPlicscom > 1)
                return true;
            return false;
        }

        /// <summary>
        /// Raised on the scanner thread once per found device. The count update is posted without
        /// waiting, so the scanner is never held up by the GUI.
        /// </summary>
        void OnScanFoundDeviceEvent()
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ScanFoundDeviceDelegate(IncDeviceCount));
            else
            {
                IncDeviceCount();
            }
        }

        void IncDeviceCount()
        {
            // A posted update can arrive after the control has been disposed.
            if (!this.IsDisposed && !this.Disposing)
            {
                Int32 n;
                // The device count lives only in the label text. Each scan resets it to "0" before
                // it starts, so that parsing the text here always sees a number.
                n = Int32.Parse(labelDeviceCount.Text) + 1;
                labelDeviceCount.Text = n.ToString();
            }
        }

        /// <summary>
        /// Posts the dialog without waiting, so the scanner keeps running and its channel-scan
        /// events can fill the dialog while it is open.
        /// </summary>
        void OnShowBluetoothDeviceSelectionEvent(clsScanner activScanner)
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ShowBluetoothDeviceSelectionDelegate(ShowBluetoothDeviceSelectionEvent), new object[] { activScanner });
            else
            {
                ShowBluetoothDeviceSelectionEvent(activScanner);
            }
        }

        /// <summary>
        /// The Bluetooth selection dialog is shown at most once per scan, because ScanBluetooth and
        /// ScanNode reset dlgBluetooth to null. It is only shown when select-step is on. The
        /// channel-scan events fill this dialog while it is open.
        /// </summary>
        void ShowBluetoothDeviceSelectionEvent(clsScanner activScanner)
        {
            if (dlgBluetooth == null && cbScanSelectStep.Checked)
            {
                clsStrategyZALVAREN strategy = null;
                dlgBluetooth = new dlgSelectNodesBluetooth();
                // ShowDialog is modal on the GUI thread. Its message loop still runs the posted
                // add, update and remove calls, so rows appear while the user watches.
                DialogResult res = dlgBluetooth.ShowDialog(this);

                if (activScanner != null)
                {
                    strategy = activScanner.GetStrategy();
                }

                // On OK, the channel scan is stopped and only the chosen MACs are kept in the
                // strategy. With exactly one device chosen, devices are set online after all.
                if (res == DialogResult.OK)
                {
                    if (strategy != null && activScanner != null)
                    {
                        activScanner.Fdt121CancelChannelScan();

                        List<string> macs = dlgBluetooth.GetListOfSelectedMACs();
                        strategy.IgnoreSolutions(macs);

                        if (macs.Count == 1)
                        {
                            clsScanner.SetOnline = true;
                        }
                        // The dialog's sub-device choice applies to the rest of this scan, through
                        // the static scanner option.
                        clsScanner.SearchForSubDevices = dlgBluetooth.SubDeviceSearch;
                    }
                }
                else
                {
                    // On cancel, every solution is dropped from the highest index downwards, so
                    // that removing one does not shift the indexes still to be visited.
                    if (strategy != null)
                    {
                        for (int n = strategy.SolutionCount - 1; n >= 0; n--)
                        {
                            strategy.IgnoreSolution(n);
                        }
                    }

                    activScanner.Fdt121CancelChannelScan();
                }
            }
        }

        /// <summary>
        /// Channel-scan events come from the scanner thread. They are posted to the GUI thread with
        /// their three arguments packed into an object array.
        /// </summary>
        void OnChannelScanFoundDeviceEvent(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ChannelScanFoundDeviceDelegate(ShowFoundChannelScanDevice), new object[] { deviceInfo, strategy, activScanner });
            else
            {
                ShowFoundChannelScanDevice(deviceInfo, strategy, activScanner);
            }
        }

        /// <summary>
        /// Rows that arrive while dlgBluetooth is null are dropped.
        /// </summary>
        void ShowFoundChannelScanDevice(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (dlgBluetooth != null)
            {
                dlgBluetooth.AddNode(deviceInfo);
            }
        }

        /// <summary>
        /// Same marshalling as the found-device event, posted to the update method.
        /// </summary>
        void OnChannelScanUpdateDeviceEvent(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ChannelScanFoundDeviceDelegate(UpdateChannelScanDevice), new object[] { deviceInfo, strategy, activScanner });
            else
            {
                UpdateChannelScanDevice(deviceInfo, strategy, activScanner);
            }
        }

        /// <summary>
        /// Refreshes an existing row of the open dialog; nothing happens without a dialog.
        /// </summary>
        void UpdateChannelScanDevice(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (dlgBluetooth != null)
            {
                dlgBluetooth.UpdateNode(deviceInfo);
            }
        }

        /// <summary>
        /// Same marshalling as the found-device event, posted to the remove method.
        /// </summary>
        void OnChannelScanRemoveDeviceEvent(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ChannelScanFoundDeviceDelegate(RemoveChannelScanDevice), new object[] { deviceInfo, strategy, activScanner });
            else
            {
                RemoveChannelScanDevice(deviceInfo, strategy, activScanner);
            }
        }

        /// <summary>
        /// Removes a row from the open dialog; nothing happens without a dialog.
        /// </summary>
        void RemoveChannelScanDevice(Object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            if (dlgBluetooth != null)
            {
                dlgBluetooth.RemoveNode(deviceInfo);
            }
        }

        /// <summary>
        /// Posted without waiting, like the other channel-scan events.
        /// </summary>
        void OnChannelScanHasFinishedEvent()
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ChannelScanHasFinishedDelegate(ChannelScanHasFinishedEvent));
            else
            {
                ChannelScanHasFinishedEvent();
            }
        }

        /// <summary>
        /// StopAnimate detaches OnFrameChanged, so the left panel is no longer invalidated per
        /// frame and the drawn image stops moving.
        /// </summary>
        void ChannelScanHasFinishedEvent()
        {
            if (cbScanSelectStep.Checked)
            {
                ImageAnimator.StopAnimate(animatedImage, this.OnFrameChanged);
            }
        }

        /// <summary>
        /// Runs on the scanner thread. It only collects ids, which OnScanFinished reads after the
        /// task has ended.
        /// </summary>
        void OnSetOnlineEvent(String id)
        {
            if (this.addinBase == null)
                return;

            if (m_ScanSetOnlineNodes != null)
                m_ScanSetOnlineNodes.Add(id);
        }

        /// <summary>
        /// Messages are posted to the GUI thread in the order they arrive, so the log keeps the
        /// scanner's order.
        /// </summary>
        void OnScanMessageEvent(String msg)
        {
            if (this.addinBase == null)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new ScanMessageDelegate(SetScanStepsText), new object[] { msg });
            else
            {
                SetScanStepsText(msg);
            }
        }

        void SetScanStepsText(String msg)
        {
            if (!this.IsDisposed && !this.Disposing)
            {
                // Example: with the text "a\r\n" and msg "bc", the text becomes "a\r\nbc\r\n" with
                // length 7. The selection then starts at 7 - 2 - 2 = 3 with length 2, which covers
                // "bc".
                textScanSteps.Text += msg + "\r\n";

                // Selects the line just appended so that ScrollToCaret brings it into view. The
                // extra 2 in the offset accounts for the "\r\n" added after the message.
                textScanSteps.Select(textScanSteps.Text.Length - msg.Length - 2, msg.Length);
                textScanSteps.ScrollToCaret();
            }
        }

        /// <summary>
        /// Attaches every scanner event this control handles. RemoveEventHandler must list the same
        /// set, because it runs in the task continuation to keep late events away.
        /// </summary>
        void SetEventHandler(clsScanner job)
        {
            job.ScanFoundDeviceEvent += new ScanFoundDeviceDelegate(OnScanFoundDeviceEvent);
            job.ScanMessageEvent += new ScanMessageDelegate(OnScanMessageEvent);

            job.SetOnlineEvent += new SetOnlineDelegate(OnSetOnlineEvent);

            job.ChannelScanFoundDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanFoundDeviceEvent);
            job.ChannelScanUpdateDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanUpdateDeviceEvent);
            job.ChannelScanRemoveDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanRemoveDeviceEvent);
            job.ShowBluetoothDeviceSelectionEvent += OnShowBluetoothDeviceSelectionEvent;
            job.ChannelScanHasFinishedEvent += OnChannelScanHasFinishedEvent;

        }

        /// <summary>
        /// Mirrors SetEventHandler. SelectNextScanStepEvent belongs to neither list, so it stays
        /// attached to the job.
        /// </summary>
        void RemoveEventHandler(clsScanner job)
        {
            
            job.ScanFoundDeviceEvent -= new ScanFoundDeviceDelegate(OnScanFoundDeviceEvent);
            job.ScanMessageEvent -= new ScanMessageDelegate(OnScanMessageEvent);

            job.SetOnlineEvent -= new SetOnlineDelegate(OnSetOnlineEvent);

            job.ChannelScanFoundDeviceEvent -= new ChannelScanFoundDeviceDelegate(OnChannelScanFoundDeviceEvent);
            job.ChannelScanUpdateDeviceEvent -= new ChannelScanFoundDeviceDelegate(OnChannelScanUpdateDeviceEvent);
            job.ChannelScanRemoveDeviceEvent -= new ChannelScanFoundDeviceDelegate(OnChannelScanRemoveDeviceEvent);
            job.ShowBluetoothDeviceSelectionEvent -= OnShowBluetoothDeviceSelectionEvent;
            job.ChannelScanHasFinishedEvent -= OnChannelScanHasFinishedEvent;

        }

        /// <summary>
        /// Runs on the scanner thread. SetOnline is a static scanner option, so setting it here
        /// affects the devices the scanner handles from then on.
        /// </summary>
        void OnSelectNextScanStep(clsStrategyZALVAREN strategy)
        {
            if (this.addinBase == null)
                return;
            // With fewer than two solutions there is nothing to choose from, and devices are set
            // online. Bluetooth choices are made in the Bluetooth dialog, not here.
            if (strategy.SolutionCount < 2)
            {
                clsScanner.SetOnline = true;
            }
            else
            {
                if (rbBLUETOOTH.Checked)
                {
                    return;
                }
                // Invoke, not BeginInvoke: the scanner thread has to wait until the user has
                // chosen, because the strategy is changed in place.
                this.Invoke(new Action(() => { SelectNodesDialog(strategy); }));
            }
        }

        void SelectNodesDialog(clsStrategyZALVAREN strategy)
        {
            // The search animation is paused while the modal dialog is open and restarted
            // afterwards.
            ImageAnimator.StopAnimate(animatedImage, this.OnFrameChanged);
            dlgSelectNodes selectNodes = new dlgSelectNodes();
            Int32 count = strategy.SolutionCount;

            // Rows are added in solution order, so row n matches solution n when pruning below.
            for (Int32 n = 0; n < count; n++)
                selectNodes.AddNode(strategy.SolutionDescription(n));

            if (DialogResult.OK == selectNodes.ShowDialog(this))
            {
                Int32 cntSelected = 0;
                // Solutions are ignored from the last index down, so that the indexes of entries
                // not yet checked stay valid.
                for (Int32 n = count - 1; n >= 0; n--)
                {
                    if (!selectNodes.IsNodeSelected(n))
                        strategy.IgnoreSolution(n);
                    else
                        cntSelected++;
                }
                clsScanner.SearchForSubDevices = selectNodes.SubDeviceSearch;
            }
            else
            {
                // Cancel drops every solution, again from the last index downwards.
                for (Int32 n = count - 1; n >= 0; n--)
                    strategy.IgnoreSolution(n);
            }
            ImageAnimator.Animate(animatedImage, this.OnFrameChanged);
        }

        /// <summary>
        /// Scans from the project node selected at Start. It creates no project and builds no
        /// JobInfo; the job gets the node itself as StartNode.
        /// </summary>
        void ScanNode()
        {
            if (CheckUserRole() == false)
                return;

            // The selection is read again here. bttnStart_Click has just checked that this node
            // has a catalogue object.
            IPACTwareProjectNode node = addinBase.PWBO.SelectedProjectNode;
            clsScanner.UploadDevices = cbAutoUpload.Checked;

            // Devices found under a Bluetooth start node are not set online during the scan.
            if (node.CatalogueObject.Name == "ZALVAREN Bluetooth")
            {
                this.setDTMsOnline = false;
            }
            else
            {
                this.setDTMsOnline = true;
            }

            clsScanner.SetOnline = this.setDTMsOnline;
            // SelectScannedDevices follows the box for every start node, but the select-step event
            // is only wired below for the Ethernet and Bluetooth catalogue entries.
            clsScanner.SelectScannedDevices = cbScanSelectStep.Checked;
            clsScanner job = new clsScanner(addinBase, cancellationTokenSource.Token);
            job.OnNewNodeAdded = (IPACTwareProjectNode _node) =>
            {
                m_LastAddedNode = _node;
            };
            job.StartNode = node;

            // Only Ethernet and Bluetooth start nodes offer a select step. The matching radio
            // button is checked so that OnSelectNextScanStep and OnScanFinished treat the scan by
            // its connection type.
            if ((node.CatalogueObject.Name == "ZALVAREN Ethernet") || (node.CatalogueObject.Name == "ZALVAREN Bluetooth"))
            {
                if (cbScanSelectStep.Checked)
                {
                    job.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
                    if (node.CatalogueObject.Name == "ZALVAREN Ethernet")
                    {
                        rbTCPIP.Checked = true;
                    }
                    if (node.CatalogueObject.Name == "ZALVAREN Bluetooth")
                    {
                        this.dlgBluetooth = null;
                        rbBLUETOOTH.Checked = true;
                    }

                }
            }

            labelDeviceCount.Text = "0";

            ScanStarted();
            RunJobInThread(job);
        }

        /// <summary>
        /// Returns the id of the first catalogue entry whose name matches exactly, or null if there
        /// is none.
        /// </summary>
        String GetCatalogueId(ReadOnlyCollection<IPACTwareCatalogueNode> catalogue, String name)
        {
            Int32 count = catalogue.Count;

            for (Int32 i = 0; i < count; i++)
            {
                // String equality here is ordinal and case-sensitive.
                if (catalogue[i].Name == name)
                {
                    return catalogue[i].Id;
                }
            }

            return null;
        }

        /// <summary>
        /// Only nodes that already carry the attribute are changed; no attribute is added.
        /// </summary>
        void ChangePACTwareSetting(XmlDocument xml, XmlNamespaceManager nsmgr,
                                               string xpath, string attribut, string val)
        {
            // An XPath that matches nothing leaves the document unchanged.
            XmlNodeList options = xml.SelectNodes(xpath, nsmgr);

            foreach (XmlNode node in options)
            {
                if (node.Attributes[attribut] != null)
                    node.Attributes[attribut].Value = val;
            }
        }

        /// <summary>
        /// Reads the frame's program parameters as XML, turns six options off and writes the result
        /// back without waiting for completion. The result is saved by ConfigurePACTwareUI.
        /// </summary>
        String ConfigurePACTwareUIforEPA()
        {
            IPACTwareProgramParameter param = this.addinBase.UIKernel as IPACTwareProgramParameter;
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;


            // Returns the frame parameters as they were before the change, so that
            // ConfigurePACTwareUI can restore them when the EPA scan ends.
            String current = param.Parameter;
            xml.LoadXml(current);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml.NameTable);
            // Binds the prefix dns to the namespace the parameter document uses, so the XPath
            // expressions below match its elements.
            nsmgr.AddNamespace("dns", "x-schema:PACTwareProgramParameterSchema.xml");


            // In EPA mode the frame is stripped down: startup restoring, the wizard, the menu bar,
            // the status bar and the toolbar are all turned off.
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:OpenLastProject",         "openLastProject", "0");
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:RestoreProjectLayout",    "restoreProjectLayout", "0");
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:ShowStartupWizard",       "showStartupWizard", "0");
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:ShowMenuBar",             "showMenuBar", "0");
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:ShowStatusBar",           "showStatusBar", "0");
            ChangePACTwareSetting(xml, nsmgr, "//dns:PACTware/dns:Parameters/dns:ShowToolbar",             "showToolbar", "0");

            try
            {
                param.BeginSetParameter(Text, xml.OuterXml, delegate(System.IAsyncResult a)
                {
                    param.EndSetParameter(a);
                }, null);
            }
            catch (System.Exception)
            {
            }
            return current;

        }

        /// <summary>
        /// Called with true for the epa switch. It is called with false when an EPA scan finishes
        /// without opening a device window, or when the USB scan finds no adapter.
        /// </summary>
        void ConfigurePACTwareUI(bool bEPA)
        {
            if (bEPA)
            {
                m_CurrentToolbarSetting = ConfigurePACTwareUIforEPA();
                // A new list each time, so only the windows closed by the latest call are
                // reopened.
                m_ClosedWindows = new StringCollection();

                List<IPACTwareWindow> windowList = new List<IPACTwareWindow>();

                foreach (IPACTwareWindow wnd in this.addinBase.UIKernel.WindowCollection)
                {
                    if (wnd != null && wnd.UiTyp == PACTwareEnumUserinterfaceType.FrmWizIdentifyFieldInstrument)
                        windowList.Add(wnd);

                }

                // The windows are collected first and unloaded afterwards, so the frame's window
                // collection is not changed while it is being enumerated.
                foreach (IPACTwareWindow wnd in windowList)
                {
                    m_ClosedWindows.Add(wnd.UiTypInfo);
                    srcOfClosedWindows = wnd.Source;
                    wnd.EndUnload(wnd.BeginUnload(wnd.Caption, null, null));
                }
            }
            else
            {
                // The saved parameters are restored only once, and then cleared. Closed identify
                // windows are reopened using the source of the last window that was closed.
                if (m_CurrentToolbarSetting != String.Empty)
                {
                    try
                    {
                        IPACTwareProgramParameter param = this.addinBase.UIKernel as IPACTwareProgramParameter;
                        param.BeginSetParameter(this.Text, m_CurrentToolbarSetting, delegate(System.IAsyncResult a)
                        {
                            param.EndSetParameter(a);
                        }, null);
                    }
                    catch (System.Exception)
                    {
                    }
                    m_CurrentToolbarSetting = String.Empty;
                }
                if (m_ClosedWindows != null)
                {
                    foreach (String wnd in m_ClosedWindows)
                    {
                        // Windows are reopened without waiting for the frame to finish showing
                        // them.
                        this.addinBase.UIKernel.BeginShowWindow(this.Text, srcOfClosedWindows, PACTwareEnumUserinterfaceType.FrmWizIdentifyFieldInstrument, wnd, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by substring, not equality. For example, "CONNECT" also accepts any catalogue
        /// name that merely contains it.
        /// </summary>
        bool NoneOf(String candidate, String[] allowed)
        {
            foreach (String allow in allowed)
            {
                if (candidate.IndexOf(allow) >= 0)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Returns true only when the node is a plain device, meaning it supports no protocols of
        /// its own, and every ancestor along the first-parent chain has a catalogue name containing
        /// one of the allowed communication names. A null node, or a node without a catalogue
        /// object, returns false.
        /// </summary>
        bool IsPoint2PointConnection(IPACTwareProjectNode node, ref IPACTwareProjectNode gateway)
        {
            if (node == null)
                return false;
            if (node.CatalogueObject == null)
                return false;
            // not for gateways
            if (node.CatalogueObject.SupportedProtocols.Count > 0)
                return false;

            // The walk follows Parents[0] up to the root. The gateway reference keeps the closest
            // PLICSMOBILE or Modbus Module Serial ancestor found on the way.
            do
            {
                if (node.Parents.Count > 0)
                {
                    IPACTwareProjectNode parent = node.Parents[0];
                    if (parent != null)
                    {
                        String parentName = parent.CatalogueObject.Name;
                        String[] allowed = { "PLICSMOBILE", "Modbus Module Serial", "CONNECT", "ZALVAREN USB", "VVOCommunication", "I2C", "PLICSCOM", "ZALVAREN Bluetooth", "Bluetooth Communicator" };
                        if (NoneOf(parentName, allowed))
                            return false;
                        // allowed[0] and allowed[1] are the two gateway kinds whose window is
                        // opened first. Each match overwrites gateway as the walk moves upward, so
                        // the match nearest the root is the one that remains. Example: a device
                        // under an allowed[1] node, under a top node whose name contains CONNECT:
                        // the first parent becomes gateway, the second passes NoneOf without
                        // matching, and the result is true.
                        if ((parentName.IndexOf(allowed[0]) >= 0) || (parentName.IndexOf(allowed[1]) >= 0))
                            gateway = parent;
                    }
                    // Parents[0] can be null; node then becomes null, which ends the loop with
                    // true.
                    node = parent;
                }
                else
                    node = null;
            } while (node != null);
            return true;
        }

        /// <summary>
        /// Only the Installer and Administrator roles may scan.
        /// </summary>
        bool CheckUserRole()
        {
            // The add-in requires at least the "Installer" role to function properly.
            bool bAccessAllowed = (addinBase.PWBO.UserRole == PACTwareEnumUserRole.Installer) || (addinBase.PWBO.UserRole == PACTwareEnumUserRole.Administrator);

            // If the current user role is not accepted an informative message is provided.
            if (!bAccessAllowed)
                MessageBox.Show(DtmTexte.Text("devA_sId_180327_144933"), DtmTexte.Text("devA_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Error);

            return bAccessAllowed;
        }
        #endregion


        #region P/Invoke signatures of CreateFile and CloseHandle
        /// <summary>
        /// Handles are declared as int, which IsPortAvailable compares against -1 for a failed
        /// open.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int CreateFile([MarshalAs(UnmanagedType.LPStr)] string lpFileName, uint dwDesiredAccess, uint dwShareMode, uint lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, uint hTemplateFile);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint CloseHandle(int hObject);
        // Get details on Errors
        [DllImport("kernel32.dll")]
        static extern int GetLastError();
        #endregion

        /// <summary>
        /// Probes a COM port by opening it for read and write, with no sharing and only if it
        /// already exists, then closes it at once. Access denied, error 5, still counts as
        /// available, because the port exists but is in use; any other failure counts as absent.
        /// Example: a port held open by another program is still listed.
        /// </summary>
        public static bool IsPortAvailable(int com)
        {
            bool result = true;

            int handle = -1;

            // The \\.\ device prefix lets the path name any port number, including ports above 9.
            handle = CreateFile(@"\\.\COM" + com.ToString(), 0x80000000 | 0x40000000, 0, 0, 3, 0, 0);
            if (-1 == handle)
            {
                // maybe "Access denied"
                if (GetLastError() != 5)
                    result = false;
            }
            else
            {
                // close the com port
                CloseHandle(handle);
            }

            return result;
        }

        /// <summary>
        /// Reads the port limit and the autodetect flag from HKCU, creating the key when it is
        /// missing. The values themselves are never written, so the defaults apply until someone
        /// sets them.
        /// </summary>
        public static void FillComboWithRS232Ports(ComboBox cb)
        {
            RegistryKey regConfig = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig", false);
            if (regConfig == null)
                regConfig = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig");

            // Registry defaults apply when the values are absent: ports COM 1 to COM 16 are
            // offered, and autodetect is on. With autodetect off, every port in that range is
            // listed without probing.
            int count = (int)regConfig.GetValue("maxRS232", 16);
            // Example: maxRS232 = 4 and autoDetect = 0 list COM 1 to COM 4 without opening any
            // port.
            bool autodetect = ((int)regConfig.GetValue("autoDetect", 1)) != 0;
            for (int com = 1; com <= count; com++)
            {
                // With autodetect on, each port from 1 to count is opened once, so the probe time
                // grows with maxRS232.
                if (!autodetect || (autodetect && IsPortAvailable(com)))
                    cb.Items.Add("COM " + com.ToString());
            }

            // When no port qualifies, the combo box is hidden. The RS232 scan then reports that no
            // port is selected instead of starting.
            if (cb.Items.Count > 0)
            {
                // Selecting the first port gives ScanRS232 a default entry; UpdateData may later
                // select the stored port instead.
                cb.SelectedIndex = 0;
                cb.Visible = true;
            }
            else
            {
                cb.Visible = false;
            }
        }



        /// <summary>
        /// Repaints the left panel for each animation frame. The paint handler draws the frame
        /// while a scan is running.
        /// </summary>
        void OnFrameChanged(object o, EventArgs e)
        {
            panelLeftBorder.Invalidate();
        }

        /// <summary>
        /// EPA sessions do not save the settings, so command-line options are not kept as user
        /// settings.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!bEPA)
                SaveSettings();
            // components owns the tooltip created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates and lays out the controls and wires their events: Start, Stop and the help icon
        /// to their click handlers, each connection radio button to scanRoot_Changed, the state
        /// icon to the Bluetooth toggle, and the left panel's Paint to the animation drawing. The
        /// initial states matter to the rest of the code: RS232 is checked, Stop is disabled, and
        /// the running panel is hidden until ScanStarted. OnLanguageChangedEvent replaces most of
        /// the default texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizzardControl));
            this.bttnStart = new System.Windows.Forms.Button();
            this.bttnStop = new System.Windows.Forms.Button();
            this.panelScanParameterHost = new System.Windows.Forms.Panel();
            this.pictureBoxAlternative = new System.Windows.Forms.PictureBox();
            this.pictureBoxActive = new System.Windows.Forms.PictureBox();
            this.labelAlternativeAdapter = new System.Windows.Forms.Label();
            this.labelActiveAdater = new System.Windows.Forms.Label();
            this.pbBluetoothState = new System.Windows.Forms.PictureBox();
            this.rbBLUETOOTH = new System.Windows.Forms.RadioButton();
            this.comboListConnection = new System.Windows.Forms.ComboBox();
            this.rbRS232 = new System.Windows.Forms.RadioButton();
            this.rbTCPIP = new System.Windows.Forms.RadioButton();
            this.rbUSB = new System.Windows.Forms.RadioButton();
            this.panelScanRunning = new System.Windows.Forms.Panel();
            this.gbScanStatus = new System.Windows.Forms.GroupBox();
            this.textScanSteps = new System.Windows.Forms.TextBox();
            this.labelDeviceCount = new System.Windows.Forms.Label();
            this.labelScanSteps = new System.Windows.Forms.Label();
            this.labelFoundDevices = new System.Windows.Forms.Label();
            this.panelLeftBorder = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pbScan = new System.Windows.Forms.PictureBox();
            this.labelOperationStatus = new System.Windows.Forms.Label();
            this.panelSetting = new System.Windows.Forms.Panel();
            this.cbScanSelectStep = new System.Windows.Forms.CheckBox();
            this.cbNewProject = new System.Windows.Forms.CheckBox();
            this.cbAutoUpload = new System.Windows.Forms.CheckBox();
            this.cbAutoClose = new System.Windows.Forms.CheckBox();
            this.pbHelp = new System.Windows.Forms.PictureBox();
            this.toolTipBluetoothState = new System.Windows.Forms.ToolTip(this.components);
            this.panelScanParameterHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlternative)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBluetoothState)).BeginInit();
            this.panelScanRunning.SuspendLayout();
            this.gbScanStatus.SuspendLayout();
            this.panelLeftBorder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).BeginInit();
            this.panelSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).BeginInit();
            this.SuspendLayout();
            // 
            // bttnStart
            // 
            this.bttnStart.BackColor = System.Drawing.SystemColors.Control;
            this.bttnStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnStart.Location = new System.Drawing.Point(358, 182);
            this.bttnStart.Name = "bttnStart";
            this.bttnStart.Size = new System.Drawing.Size(80, 24);
            this.bttnStart.TabIndex = 0;
            this.bttnStart.Text = "Start";
            this.bttnStart.UseVisualStyleBackColor = false;
            this.bttnStart.Click += new System.EventHandler(this.bttnStart_Click);
            // 
            // bttnStop
            // 
            this.bttnStop.BackColor = System.Drawing.SystemColors.Control;
            this.bttnStop.Enabled = false;
            this.bttnStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnStop.Location = new System.Drawing.Point(446, 182);
            this.bttnStop.Name = "bttnStop";
            this.bttnStop.Size = new System.Drawing.Size(80, 24);
            this.bttnStop.TabIndex = 1;
            this.bttnStop.Text = "Abbrechen";
            this.bttnStop.UseVisualStyleBackColor = false;
            this.bttnStop.Click += new System.EventHandler(this.bttnStop_Click);
            // 
            // panelScanParameterHost
            // 
            this.panelScanParameterHost.BackColor = System.Drawing.Color.LightYellow;
            this.panelScanParameterHost.Controls.Add(this.pictureBoxAlternative);
            this.panelScanParameterHost.Controls.Add(this.pictureBoxActive);
            this.panelScanParameterHost.Controls.Add(this.labelAlternativeAdapter);
            this.panelScanParameterHost.Controls.Add(this.labelActiveAdater);
            this.panelScanParameterHost.Controls.Add(this.pbBluetoothState);
            this.panelScanParameterHost.Controls.Add(this.rbBLUETOOTH);
            this.panelScanParameterHost.Controls.Add(this.comboListConnection);
            this.panelScanParameterHost.Controls.Add(this.rbRS232);
            this.panelScanParameterHost.Controls.Add(this.rbTCPIP);
            this.panelScanParameterHost.Controls.Add(this.rbUSB);
            this.panelScanParameterHost.Location = new System.Drawing.Point(3, 3);
            this.panelScanParameterHost.Name = "panelScanParameterHost";
            this.panelScanParameterHost.Size = new System.Drawing.Size(192, 172);
            this.panelScanParameterHost.TabIndex = 10;
            // 
            // pictureBoxAlternative
            // 
            this.pictureBoxAlternative.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAlternative.Image")));
            this.pictureBoxAlternative.Location = new System.Drawing.Point(33, 130);
            this.pictureBoxAlternative.Name = "pictureBoxAlternative";
            this.pictureBoxAlternative.Size = new System.Drawing.Size(13, 13);
            this.pictureBoxAlternative.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxAlternative.TabIndex = 10;
            this.pictureBoxAlternative.TabStop = false;
            this.pictureBoxAlternative.Visible = false;
            // 
            // pictureBoxActive
            // 
            this.pictureBoxActive.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxActive.Image")));
            this.pictureBoxActive.Location = new System.Drawing.Point(33, 113);
            this.pictureBoxActive.Name = "pictureBoxActive";
            this.pictureBoxActive.Size = new System.Drawing.Size(13, 13);
            this.pictureBoxActive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxActive.TabIndex = 9;
            this.pictureBoxActive.TabStop = false;
            this.pictureBoxActive.Visible = false;
            // 
            // labelAlternativeAdapter
            // 
            this.labelAlternativeAdapter.AutoSize = true;
            this.labelAlternativeAdapter.Location = new System.Drawing.Point(47, 128);
            this.labelAlternativeAdapter.Name = "labelAlternativeAdapter";
            this.labelAlternativeAdapter.Size = new System.Drawing.Size(16, 13);
            this.labelAlternativeAdapter.TabIndex = 8;
            this.labelAlternativeAdapter.Text = "---";
            this.labelAlternativeAdapter.Visible = false;
            // 
            // labelActiveAdater
            // 
            this.labelActiveAdater.AutoSize = true;
            this.labelActiveAdater.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelActiveAdater.Location = new System.Drawing.Point(47, 109);
            this.labelActiveAdater.Name = "labelActiveAdater";
            this.labelActiveAdater.Size = new System.Drawing.Size(16, 13);
            this.labelActiveAdater.TabIndex = 7;
            this.labelActiveAdater.Text = "---";
            this.labelActiveAdater.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbBluetoothState
            // 
            this.pbBluetoothState.Image = ((System.Drawing.Image)(resources.GetObject("pbBluetoothState.Image")));
            this.pbBluetoothState.Location = new System.Drawing.Point(91, 93);
            this.pbBluetoothState.Name = "pbBluetoothState";
            this.pbBluetoothState.Size = new System.Drawing.Size(18, 18);
            this.pbBluetoothState.TabIndex = 6;
            this.pbBluetoothState.TabStop = false;
            this.pbBluetoothState.Visible = false;
            this.pbBluetoothState.Click += new System.EventHandler(this.pbBluetoothState_Click);
            // 
            // rbBLUETOOTH
            // 
            this.rbBLUETOOTH.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbBLUETOOTH.Location = new System.Drawing.Point(16, 88);
            this.rbBLUETOOTH.Name = "rbBLUETOOTH";
            this.rbBLUETOOTH.Size = new System.Drawing.Size(120, 24);
            this.rbBLUETOOTH.TabIndex = 4;
            this.rbBLUETOOTH.Text = "Bluetooth";
            this.rbBLUETOOTH.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // comboListConnection
            // 
            this.comboListConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboListConnection.Location = new System.Drawing.Point(91, 17);
            this.comboListConnection.Name = "comboListConnection";
            this.comboListConnection.Size = new System.Drawing.Size(85, 21);
            this.comboListConnection.TabIndex = 0;
            // 
            // rbRS232
            // 
            this.rbRS232.Checked = true;
            this.rbRS232.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbRS232.Location = new System.Drawing.Point(16, 16);
            this.rbRS232.Name = "rbRS232";
            this.rbRS232.Size = new System.Drawing.Size(120, 24);
            this.rbRS232.TabIndex = 1;
            this.rbRS232.TabStop = true;
            this.rbRS232.Text = "RS232";
            this.rbRS232.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // rbTCPIP
            // 
            this.rbTCPIP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbTCPIP.Location = new System.Drawing.Point(16, 40);
            this.rbTCPIP.Name = "rbTCPIP";
            this.rbTCPIP.Size = new System.Drawing.Size(120, 24);
            this.rbTCPIP.TabIndex = 2;
            this.rbTCPIP.Text = "TCP/IP";
            this.rbTCPIP.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // rbUSB
            // 
            this.rbUSB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUSB.Location = new System.Drawing.Point(16, 64);
            this.rbUSB.Name = "rbUSB";
            this.rbUSB.Size = new System.Drawing.Size(120, 24);
            this.rbUSB.TabIndex = 3;
            this.rbUSB.Text = "USB";
            this.rbUSB.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // panelScanRunning
            // 
            this.panelScanRunning.BackColor = System.Drawing.SystemColors.Window;
            this.panelScanRunning.Controls.Add(this.gbScanStatus);
            this.panelScanRunning.Location = new System.Drawing.Point(294, 264);
            this.panelScanRunning.Name = "panelScanRunning";
            this.panelScanRunning.Size = new System.Drawing.Size(376, 160);
            this.panelScanRunning.TabIndex = 11;
            this.panelScanRunning.Visible = false;
            // 
            // gbScanStatus
            // 
            this.gbScanStatus.Controls.Add(this.textScanSteps);
            this.gbScanStatus.Controls.Add(this.labelDeviceCount);
            this.gbScanStatus.Controls.Add(this.labelScanSteps);
            this.gbScanStatus.Controls.Add(this.labelFoundDevices);
            this.gbScanStatus.Location = new System.Drawing.Point(8, 8);
            this.gbScanStatus.Name = "gbScanStatus";
            this.gbScanStatus.Size = new System.Drawing.Size(360, 144);
            this.gbScanStatus.TabIndex = 11;
            this.gbScanStatus.TabStop = false;
            this.gbScanStatus.Text = "Scan status";
            // 
            // textScanSteps
            // 
            this.textScanSteps.Location = new System.Drawing.Point(8, 72);
            this.textScanSteps.Multiline = true;
            this.textScanSteps.Name = "textScanSteps";
            this.textScanSteps.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textScanSteps.Size = new System.Drawing.Size(336, 64);
            this.textScanSteps.TabIndex = 3;
            // 
            // labelDeviceCount
            // 
            this.labelDeviceCount.Location = new System.Drawing.Point(184, 24);
            this.labelDeviceCount.Name = "labelDeviceCount";
            this.labelDeviceCount.Size = new System.Drawing.Size(40, 16);
            this.labelDeviceCount.TabIndex = 2;
            this.labelDeviceCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelScanSteps
            // 
            this.labelScanSteps.Location = new System.Drawing.Point(8, 48);
            this.labelScanSteps.Name = "labelScanSteps";
            this.labelScanSteps.Size = new System.Drawing.Size(208, 16);
            this.labelScanSteps.TabIndex = 1;
            this.labelScanSteps.Text = "Scan steps:";
            // 
            // labelFoundDevices
            // 
            this.labelFoundDevices.Location = new System.Drawing.Point(8, 24);
            this.labelFoundDevices.Name = "labelFoundDevices";
            this.labelFoundDevices.Size = new System.Drawing.Size(328, 16);
            this.labelFoundDevices.TabIndex = 0;
            this.labelFoundDevices.Text = "Number of found devices:";
            // 
            // panelLeftBorder
            // 
            this.panelLeftBorder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelLeftBorder.BackColor = System.Drawing.Color.LightYellow;
            this.panelLeftBorder.Controls.Add(this.pictureBox1);
            this.panelLeftBorder.Controls.Add(this.panelScanParameterHost);
            this.panelLeftBorder.Controls.Add(this.pbScan);
            this.panelLeftBorder.Controls.Add(this.labelOperationStatus);
            this.panelLeftBorder.Location = new System.Drawing.Point(0, 0);
            this.panelLeftBorder.Name = "panelLeftBorder";
            this.panelLeftBorder.Size = new System.Drawing.Size(195, 680);
            this.panelLeftBorder.TabIndex = 20;
            this.panelLeftBorder.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLeftBorder_Paint);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(129, 2492);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 35;
            this.pictureBox1.TabStop = false;
            // 
            // pbScan
            // 
            this.pbScan.Image = global::ZALVAREN.ProjectWizzardPW5.Properties.Resources.DeviceScan;
            this.pbScan.Location = new System.Drawing.Point(0, 0);
            this.pbScan.Name = "pbScan";
            this.pbScan.Size = new System.Drawing.Size(195, 101);
            this.pbScan.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbScan.TabIndex = 21;
            this.pbScan.TabStop = false;
            // 
            // labelOperationStatus
            // 
            this.labelOperationStatus.BackColor = System.Drawing.Color.Transparent;
            this.labelOperationStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelOperationStatus.Location = new System.Drawing.Point(0, 182);
            this.labelOperationStatus.Name = "labelOperationStatus";
            this.labelOperationStatus.Size = new System.Drawing.Size(195, 24);
            this.labelOperationStatus.TabIndex = 34;
            this.labelOperationStatus.Text = "Suche beendet";
            this.labelOperationStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelOperationStatus.UseMnemonic = false;
            // 
            // panelSetting
            // 
            this.panelSetting.Controls.Add(this.cbScanSelectStep);
            this.panelSetting.Controls.Add(this.cbNewProject);
            this.panelSetting.Controls.Add(this.cbAutoUpload);
            this.panelSetting.Controls.Add(this.cbAutoClose);
            this.panelSetting.Controls.Add(this.pbHelp);
            this.panelSetting.Location = new System.Drawing.Point(294, 8);
            this.panelSetting.Name = "panelSetting";
            this.panelSetting.Size = new System.Drawing.Size(376, 136);
            this.panelSetting.TabIndex = 33;
            // 
            // cbScanSelectStep
            // 
            this.cbScanSelectStep.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbScanSelectStep.Location = new System.Drawing.Point(0, 53);
            this.cbScanSelectStep.Name = "cbScanSelectStep";
            this.cbScanSelectStep.Size = new System.Drawing.Size(320, 16);
            this.cbScanSelectStep.TabIndex = 3;
            this.cbScanSelectStep.Text = "Netzwerksuche einschränken";
            // 
            // cbNewProject
            // 
            this.cbNewProject.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbNewProject.Location = new System.Drawing.Point(0, 10);
            this.cbNewProject.Name = "cbNewProject";
            this.cbNewProject.Size = new System.Drawing.Size(320, 16);
            this.cbNewProject.TabIndex = 0;
            this.cbNewProject.Text = "Neues Projekt erstellen";
            // 
            // cbAutoUpload
            // 
            this.cbAutoUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAutoUpload.Location = new System.Drawing.Point(0, 31);
            this.cbAutoUpload.Name = "cbAutoUpload";
            this.cbAutoUpload.Size = new System.Drawing.Size(320, 16);
            this.cbAutoUpload.TabIndex = 2;
            this.cbAutoUpload.Text = "Gerätedaten laden";
            // 
            // cbAutoClose
            // 
            this.cbAutoClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAutoClose.Location = new System.Drawing.Point(0, 77);
            this.cbAutoClose.Name = "cbAutoClose";
            this.cbAutoClose.Size = new System.Drawing.Size(320, 16);
            this.cbAutoClose.TabIndex = 4;
            this.cbAutoClose.Text = "Fenster automatisch schließen";
            // 
            // pbHelp
            // 
            this.pbHelp.Cursor = System.Windows.Forms.Cursors.Help;
            this.pbHelp.Image = global::ZALVAREN.ProjectWizzardPW5.Properties.Resources.Help;
            this.pbHelp.Location = new System.Drawing.Point(344, 8);
            this.pbHelp.Name = "pbHelp";
            this.pbHelp.Size = new System.Drawing.Size(24, 24);
            this.pbHelp.TabIndex = 36;
            this.pbHelp.TabStop = false;
            this.pbHelp.Click += new System.EventHandler(this.pbHelp_Click);
            // 
            // toolTipBluetoothState
            // 
            this.toolTipBluetoothState.AutoPopDelay = 8000;
            this.toolTipBluetoothState.InitialDelay = 500;
            this.toolTipBluetoothState.ReshowDelay = 100;
            // 
            // WizzardControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelSetting);
            this.Controls.Add(this.panelScanRunning);
            this.Controls.Add(this.bttnStop);
            this.Controls.Add(this.bttnStart);
            this.Controls.Add(this.panelLeftBorder);
            this.Name = "WizzardControl";
            this.Size = new System.Drawing.Size(712, 680);
            this.panelScanParameterHost.ResumeLayout(false);
            this.panelScanParameterHost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAlternative)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxActive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBluetoothState)).EndInit();
            this.panelScanRunning.ResumeLayout(false);
            this.gbScanStatus.ResumeLayout(false);
            this.gbScanStatus.PerformLayout();
            this.panelLeftBorder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbScan)).EndInit();
            this.panelSetting.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbHelp)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
