/*
 * Lets the user review and edit the device parameters for a hardware exchange before the exchange
 * job is sent. initPage parses the navigator's OnlineXmlData twice: domOld stays as loaded, and
 * domNew receives every edit. In expert mode a grid shows old and new values for every visible
 * parameter. Otherwise three fields cover serial number, name and device type. Each edit writes
 * value, state "2" and source "user" into domNew, and the first edit offers once to delete the
 * order text. StartAsynchronousAction sends domNew.OuterXml; CallbackMessage finishes the step
 * when the exchange job reports success, and file import replaces OnlineXmlData and reruns
 * initPage.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Xml;

using C1.Win.C1FlexGrid;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.CsrHwExchange;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ZalvarenSubDeviceId;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
    /// <summary>
    /// Plugs into the assistant through the base-class hooks initPage, ValidatePage,
    /// StartAsynchronousAction and CallbackMessage, and casts navigator to HwExNavigator wherever
    /// device data or the mode is needed.
    /// </summary>
    public class ManualPageP3 : AssistentPageBase {
        internal static int marginLeft = 30;
        /// <summary>
        /// Column layout of gridPar: column 0 holds the parameter name, colValueOld the value from
        /// domOld and colValueNew the editable value from domNew.
        /// </summary>
        private int colValueOld = 1;
        private int colValueNew = 2;

        private sgTextBox sgSnr;
        /// <summary>
        /// Unedited parse of OnlineXmlData; fillGrid takes the parameter list and the old-value
        /// column from it.
        /// </summary>
        private XmlDocument domOld;
        /// <summary>
        /// Working copy that the grid and field handlers modify and that StartAsynchronousAction
        /// and export serialize.
        /// </summary>
        private XmlDocument domNew;
        /// <summary>
        /// Attribute name read for localized texts on Parameter and ListItem elements; initPage
        /// switches it to "textEN" for any locale other than 1031.
        /// </summary>
        private string txtId;
        /// <summary>
        /// Parallel to gridPar rows: index n holds the rowInfo for grid row n, so the grid event
        /// handlers can find the XML element behind a cell.
        /// </summary>
        private ArrayList rowCombo;
        private DeviceIdentData deviceIdent;
        /// <summary>
        /// Becomes true once orderTextQuestion has asked, whatever the answer, so the question
        /// appears only once per page instance.
        /// </summary>
        private bool delOrderText;
        private sgDropdownList sgType;
        private sgTextBox sgName;
        private Panel panelManu;
        private Panel panelTab;
        private Label labelManu;
        private C1.Win.C1FlexGrid.C1FlexGrid gridPar;
        private C1.Win.C1FlexGrid.C1FlexGrid gridTxt;
        private Splitter splitter1;
        private PictureBox pictureBox1;
        private ContextMenu contextMenu1;
        private MenuItem menuImport;
        private MenuItem menuExport;
        private System.ComponentModel.Container components = null;

        public ManualPageP3()
            : base() {
            InitializeComponent();
            this.minimumSize = new Size(500, 300);

            // Placeholders only; initPage replaces both documents and deviceIdent with the
            // navigator's data.
            domOld = new XmlDocument();
            domNew = new XmlDocument();
            txtId = "textDE";
            rowCombo = new ArrayList();
            deviceIdent = new DeviceIdentData();

            delOrderText = false;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer    generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.sgSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelManu = new System.Windows.Forms.Panel();
            this.panelTab = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.gridPar = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.gridTxt = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuImport = new System.Windows.Forms.MenuItem();
            this.menuExport = new System.Windows.Forms.MenuItem();
            this.labelManu = new System.Windows.Forms.Label();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelManu.SuspendLayout();
            this.panelTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTxt)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 32);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.panelManu);
            this.panelEdit.Controls.Add(this.pictureBox1);
            this.panelEdit.Controls.Add(this.panelTab);
            this.panelEdit.Location = new System.Drawing.Point(0, 64);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 320);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // sgSnr
            // 
            this.sgSnr.CurrentUnit = "";
            this.sgSnr.CurrentValue = null;
            this.sgSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Char20;
            this.sgSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgSnr.FormatInfo = 0;
            this.sgSnr.HelpLink = null;
            this.sgSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
            this.sgSnr.Label = "Seriennummer";
            this.sgSnr.Location = new System.Drawing.Point(0, 128);
            this.sgSnr.Name = "sgSnr";
            this.sgSnr.Readonly = false;
            this.sgSnr.Size = new System.Drawing.Size(552, 24);
            this.sgSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgSnr.TabIndex = 0;
            this.sgSnr.ToolTip = null;
            this.sgSnr.ToolTipStatus = null;
            this.sgSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgSnr.ValueChanged += new System.EventHandler(this.sgSnr_ValueChanged);
            // 
            // sgType
            // 
            this.sgType.CurrentValue = null;
            this.sgType.CurrentValueId = -1;
            this.sgType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Char20;
            this.sgType.HelpLink = null;
            this.sgType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
            this.sgType.Label = "Gerätetyp";
            this.sgType.Location = new System.Drawing.Point(0, 96);
            this.sgType.Name = "sgType";
            this.sgType.Size = new System.Drawing.Size(552, 24);
            this.sgType.Sorted = false;
            this.sgType.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgType.TabIndex = 1;
            this.sgType.ToolTip = null;
            this.sgType.ToolTipStatus = null;
            this.sgType.ValueChanged += new System.EventHandler(this.sgType_ValueChanged);
            // 
            // sgName
            // 
            this.sgName.CurrentUnit = "";
            this.sgName.CurrentValue = null;
            this.sgName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Char20;
            this.sgName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.ASCII;
            this.sgName.FormatInfo = 21;
            this.sgName.HelpLink = null;
            this.sgName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
            this.sgName.Label = "Name";
            this.sgName.Location = new System.Drawing.Point(0, 160);
            this.sgName.Name = "sgName";
            this.sgName.Readonly = false;
            this.sgName.Size = new System.Drawing.Size(552, 24);
            this.sgName.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgName.TabIndex = 2;
            this.sgName.ToolTip = null;
            this.sgName.ToolTipStatus = null;
            this.sgName.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgName.ValueChanged += new System.EventHandler(this.sgName_ValueChanged);
            // 
            // panelManu
            // 
            this.panelManu.Controls.Add(this.labelManu);
            this.panelManu.Controls.Add(this.sgName);
            this.panelManu.Controls.Add(this.sgSnr);
            this.panelManu.Controls.Add(this.sgType);
            this.panelManu.Location = new System.Drawing.Point(0, 56);
            this.panelManu.Name = "panelManu";
            this.panelManu.Size = new System.Drawing.Size(584, 192);
            this.panelManu.TabIndex = 3;
            // 
            // panelTab
            // 
            this.panelTab.Controls.Add(this.splitter1);
            this.panelTab.Controls.Add(this.gridPar);
            this.panelTab.Controls.Add(this.gridTxt);
            this.panelTab.Location = new System.Drawing.Point(0, 0);
            this.panelTab.Name = "panelTab";
            this.panelTab.Size = new System.Drawing.Size(568, 296);
            this.panelTab.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 212);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(568, 4);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // gridPar
            // 
            this.gridPar.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridPar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPar.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.gridPar.Location = new System.Drawing.Point(0, 0);
            this.gridPar.Name = "gridPar";
            this.gridPar.Rows.DefaultSize = 17;
            this.gridPar.Size = new System.Drawing.Size(568, 216);
            this.gridPar.TabIndex = 0;
            this.gridPar.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.gridPar_OwnerDrawCell);
            this.gridPar.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridPar_BeforeEdit);
            this.gridPar.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridPar_AfterEdit);
            this.gridPar.MouseDown += new MouseEventHandler(this.gridPar_MouseDown);
            // 
            // gridTxt
            // 
            this.gridTxt.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridTxt.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gridTxt.Location = new System.Drawing.Point(0, 216);
            this.gridTxt.Name = "gridTxt";
            this.gridTxt.Rows.DefaultSize = 17;
            this.gridTxt.Size = new System.Drawing.Size(568, 80);
            this.gridTxt.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(512, 304);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(
                        new MenuItem[] {
                            this.menuImport,
                            this.menuExport});
            // 
            // menuImport
            // 
            this.menuImport.Index = 0;
            this.menuImport.Text = "Datei Import";
            this.menuImport.Click += new System.EventHandler(this.menuImport_Click);
            // 
            // menuExport
            // 
            this.menuExport.Index = 1;
            this.menuExport.Text = "Datei Export";
            this.menuExport.Click += new System.EventHandler(this.menuExport_Click);
            // 
            // labelManu
            // 
            this.labelManu.Location = new System.Drawing.Point(16, 16);
            this.labelManu.Name = "labelManu";
            this.labelManu.Size = new System.Drawing.Size(432, 72);
            this.labelManu.TabIndex = 3;
            this.labelManu.Text = "label1";
            // 
            // ManualPageP3
            // 
            this.Name = "ManualPageP3";
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelManu.ResumeLayout(false);
            this.panelTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridPar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTxt)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// validate page
        /// </summary>
        /// <returns>false if user cancel the validate action, otherwise true</returns>
        public override bool ValidatePage() {
            // Dictionary key for the confirmation; the device-label variant of the navigator
            // selects a different text.
            string mes = arg.Dictionary.Text("anna_sId_346");
            if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                mes = arg.Dictionary.Text("bernd_sId_140428_100747");
            // Answering No returns false, which keeps the user on the page; otherwise the result
            // is readData's, which as shown is true.
            if (arg.Context.SpecificFunctionContext.FdtQuestionBox(mes,
                    MessageBoxButtons.YesNo) == DialogResult.No) return false;

            return readData();
        }

        protected override bool initPage() {
            // Header and manual texts depend on IsDeviceLabelVisible; showPanels later overrides
            // labelHeader again according to the mode.
            this.panelHeader.Visible = true;
            this.panelPicture.Visible = false;
            this.panelHeader.BackColor = SystemColors.Control;

            if ((this.navigator as HwExNavigator).IsDeviceLabelVisible()) {
                this.labelHeader.Text = arg.Dictionary.Text("bernd_sId_140428_093929");
                this.labelManu.Text = arg.Dictionary.Text("bernd_sId_140428_100421");
            }
            else {
                this.labelHeader.Text = arg.Dictionary.Text("anna_sId_302");
                this.labelManu.Text = arg.Dictionary.Text("anna_sId_369");
            }

            this.sgSnr.Label = arg.Dictionary.Text("1099");
            this.sgName.Label = arg.Dictionary.Text("28");
            this.sgType.Label = arg.Dictionary.Text("31360");

            this.menuImport.Text = arg.Dictionary.Text("anna_sId_90");
            this.menuExport.Text = arg.Dictionary.Text("anna_sId_91");

            if (arg.Dictionary.CurrentLanguage.LocaleId != 1031) this.txtId = "textEN";

            // Both documents load from the same string, so they start out identical and the grid's
            // old and new columns differ only after edits.
            this.deviceIdent = (this.navigator as HwExNavigator).IdentData;
            try {
                this.domOld.LoadXml((this.navigator as HwExNavigator).OnlineXmlData);
                this.domNew.LoadXml((this.navigator as HwExNavigator).OnlineXmlData);
            }
            catch {
                this.domOld = new XmlDocument();
                this.domNew = new XmlDocument();
            }

            // With no XML there is nothing to edit: the page is disabled, a message is shown and
            // false is returned, and showPanels is never reached.
            if (this.domNew.DocumentElement == null) {
                this.panelHeader.Enabled = false;
                this.panelEdit.Enabled = false;
                this.gridPar.Visible = false;
                this.gridTxt.Visible = false;
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("8031"));
                return false;
            }

            // Start value from the device variable; fillSgControls overwrites it when the
            // serial-number parameter exists in domNew.
            this.sgSnr.CurrentValue = this.arg.Variables.GetVariable("Serialnumber").ValueStr;

            // A row count of 1 leaves only the header row, so fillGrid and showOrderText can
            // append data rows from row 1 onward.
            this.gridPar.Rows.Count = 1;
            this.gridPar.Cols.Count = 3;
            this.gridPar.Cols[0].Width = 200;
            this.gridPar.Cols[1].Width = 150;
            this.gridPar.Cols[2].Width = 150;
            this.gridPar.Cols[1].TextAlign = TextAlignEnum.LeftCenter;
            this.gridPar.Cols[2].TextAlign = TextAlignEnum.LeftCenter;
            this.gridPar[0, 0] = arg.Dictionary.Text("4208");
            this.gridPar[0, 1] = arg.Dictionary.Text("anna_sId_312");
            this.gridPar[0, 2] = arg.Dictionary.Text("anna_sId_313");
            this.gridPar.ExtendLastCol = true;

            this.gridTxt.Rows.Count = 1;
            this.gridTxt.Cols.Count = 2;
            this.gridTxt.Cols[0].Width = 200;
            this.gridTxt.Cols[1].Width = 200;
            this.gridTxt[0, 0] = arg.Dictionary.Text("4755");
            this.gridTxt[0, 1] = arg.Dictionary.Text("4756");
            this.gridTxt.ExtendLastCol = true;

            // Runs only after both documents have loaded, because showPanels and the fill methods
            // read from them.
            this.showPanels();
            return true;
        }

        /// <summary>
        /// Start the asynchronous Hardware Choice jobs
        /// </summary>
        /// <returns>True, when action sucessfull startet</returns>
        public override bool StartAsynchronousAction() {
            // onAction fills res through the ref argument; only the string "1" counts as a
            // successful start.
            string res = "";
            base.onAction("HwExchange", this.domNew.OuterXml, ref res);

            return res == "1";
        }

        public override string CallbackMessage(string messageType, object messageData) {
            // Only CommServiceResult payloads of the hardwareExchangeP3 job type are handled; the
            // method returns "1" for every message.
            if (messageData is CommServiceResult) {
                CommServiceResult jobResult = messageData as CommServiceResult;
                if (jobResult.JobType == CommJob.JobTypes.hardwareExchangeP3.ToString() ||
                    jobResult.JobType == CommJob.JobTypes.hardwareExchangeP3.ToString()) {
                    // Success unblocks stepping back and reports the asynchronous action as
                    // finished; any other result only shows a message, and the step stays
                    // unfinished.
                    if (jobResult.Success == 1) {
                        this.navigator.BlockStepBack = false;
                        this.onAsyncActionFinished(true);
                    }
                    else {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("anna_sId_248"));
                    }
                }
            }

            return "1";
        }

        #region private Funktionen

        /// <summary>
        /// Expert mode shows the full parameter grid docked to fill the page; other modes show the
        /// three manual fields, and panelTab is undocked so it takes no space.
        /// </summary>
        private void showPanels() {
            if (this.domNew.DocumentElement == null) return;

            if ((this.navigator as HwExNavigator).Mode == HwExNavigator.Modes.expert) {
                if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                    this.labelHeader.Text = arg.Dictionary.Text("bernd_sId_140428_095824");
                else
                    this.labelHeader.Text = arg.Dictionary.Text("anna_sId_370");
                this.fillGrid();
                this.panelManu.Visible = false;
                this.panelTab.Dock = DockStyle.Fill;
                this.panelTab.Visible = true;
            }
            else {
                if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                    this.labelHeader.Text = arg.Dictionary.Text("bernd_sId_140428_093929");
                else
                    this.labelHeader.Text = arg.Dictionary.Text("anna_sId_302");
                this.fillSgControls();
                this.panelTab.Visible = false;
                this.panelTab.Dock = DockStyle.None;
                this.panelManu.Visible = true;
            }
        }

        private bool readData() {
            return true;
        }

        /// <summary>
        /// On Yes the navigator removes the order text from domNew and gridTxt is refreshed; the
        /// flag is set after either answer.
        /// </summary>
        private void orderTextQuestion() {
            if (this.delOrderText == false) {
                string mes = arg.Dictionary.Text("anna_sId_350");
                if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                    mes = arg.Dictionary.Text("bernd_sId_140428_102713");
                if (arg.Context.SpecificFunctionContext.FdtQuestionBox(mes,
                    MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    (this.navigator as HwExNavigator).DeleteOrderText(this.domNew);

                    this.showOrderText(this.domNew, (this.navigator as HwExNavigator).MeasType);
                }
                this.delOrderText = true;
            }
        }

        private void fillSgControls() {
            // Parameter index used for serial number (subindex "4") and device type (subindex
            // "2"); the name is looked up at index "2", subindex "1".
            string index = P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.MainParFl, arg.Context.DeviceTypeId).ToString();
            XmlElement dev = this.domNew.SelectSingleNode("ServiceDTM3/Devices/Device") as XmlElement;
            XmlElement xe;

            // A missing parameter hides its field; a found one stores its rowInfo in Tag, where
            // the ValueChanged handler gets the element to write to.
            xe = this.findSpecParameter(index, "4", dev);
            if (xe != null) {
                rowInfo ri = new rowInfo(xe, this.txtId);
                this.sgSnr.Enabled = ri.Enabled;
                this.sgSnr.CurrentValue = xe.GetAttribute("value");
                this.sgSnr.Tag = ri;
            }
            else
                this.sgSnr.Visible = false;

            xe = this.findSpecParameter("2", "1", dev);
            if (xe != null) {
                rowInfo ri = new rowInfo(xe, this.txtId);
                this.sgName.Enabled = ri.Enabled;
                this.sgName.CurrentValue = xe.GetAttribute("value");
                this.sgName.Tag = ri;
            }
            else
                this.sgName.Visible = false;

            xe = this.findSpecParameter(index, "2", dev);
            // Clearing first keeps a repeated initPage, as after an import, from adding the type
            // list twice.
            this.sgType.Clear();
            if (xe != null) {
                rowInfo ri = new rowInfo(xe, this.txtId);
                this.sgType.Enabled = ri.Enabled;
                // Each ListItem becomes an entry whose id is its listData parsed as an integer and
                // whose text is "listData - localized text".
                foreach (XmlElement xeList in xe.SelectNodes("List/ListItem")) {
                    this.sgType.Add(
                        DtmMethodsBase.IntParse(xeList.GetAttribute("listData")),
                        this.getListText(xe, xeList.GetAttribute("listData")));
                }
                // Setting the values here can raise ValueChanged before Tag is assigned; the
                // handler then finds no Tag and ignores the event.
                int val = DtmMethodsBase.IntParse(xe.GetAttribute("value"));
                this.sgType.CurrentValueId = val;
                this.sgType.Tag = ri;
            }
            else
                this.sgType.Visible = false;

        }

        /// <summary>
        /// Scans only the direct Parameter children of xeDevice and returns the first one whose
        /// index and subIndex attributes match as exact strings, or null; xeDevice must not be
        /// null.
        /// </summary>
        private XmlElement findSpecParameter(string index, string subindex, XmlElement xeDevice) {
            foreach (XmlElement xe in xeDevice.SelectNodes("Parameter")) {

                if (xe.GetAttribute("index") == index && xe.GetAttribute("subIndex") == subindex) {

                    return xe;
                }
            }
            // nix gefunden:
            return null;
        }

        /// <summary>
        /// Rebuilds gridPar from domOld: each shown parameter gets one row, and its new value is
        /// looked up in domNew by the same id.
        /// </summary>
        private void fillGrid() {
            this.rowCombo.Clear();
            // Keeps rowCombo[n] aligned with gridPar row n, so header row 0 has no rowInfo.
            this.rowCombo.Add(null);  // to fit input row
            int row = 0;
            XmlElement dev = this.domOld.SelectSingleNode("ServiceDTM3/Devices/Device") as XmlElement;

            this.gridPar.Rows.Count = 1;
            foreach (XmlElement xe in dev.SelectNodes("Parameter")) {

                string name = getText(xe, this.txtId);
                string subIndex = xe.GetAttribute("id");
                string hidden = xe.GetAttribute("hidden"); //tag [hidden] is to hide a node which is a list-typ

                // Parameters whose id contains ".E116." or that are marked hidden="1" get no row
                // and no rowCombo entry.
                if (subIndex.IndexOf(".E116.") < 0 && hidden != "1") {

                    rowInfo ri = new rowInfo(xe, this.txtId);
                    this.gridPar.Rows.Count++;
                    row++;

                    // A leading "* " marks parameters whose source is "default".
                    if (xe.GetAttribute("source") == "default")
                        this.gridPar[row, 0] = "* " + name;
                    else
                        this.gridPar[row, 0] = name;

                    // An InputType outside these cases, such as an unrecognized dataType without a
                    // list, leaves the value cell empty.
                    switch (ri.InputType) {
                        case "ascii":
                        case "integer":
                        case "float":
                            this.gridPar[row, this.colValueOld] = xe.GetAttribute("value");
                            break;
                        case "list":
                            this.gridPar[row, this.colValueOld] = this.getListText(xe, xe.GetAttribute("value"));
                            break;
                    }

                    // The domNew element is found by an XPath that embeds the id in double quotes.
                    XmlElement xeNew = this.domNew.SelectSingleNode("ServiceDTM3/Devices/Device/Parameter[@id=\"" + subIndex + "\"]") as XmlElement;
                    if (xeNew != null) {
                        ri = new rowInfo(xeNew, this.txtId);
                        // For list parameters a cell style named after the id gives only the
                        // new-value cell a drop-down; the options are built from the domOld
                        // element.
                        if (ri.ComboList != "") {
                            C1.Win.C1FlexGrid.CellStyle cs = this.gridPar.Styles.Add(subIndex);
                            cs.ComboList = getComboListText(xe, this.txtId);
                            CellRange cr = this.gridPar.GetCellRange(row, this.colValueNew, row, this.colValueNew);
                            cr.Style = this.gridPar.Styles[subIndex];
                        }

                        switch (ri.InputType) {
                            case "ascii":
                            case "integer":
                            case "float":
                                this.gridPar[row, this.colValueNew] = xeNew.GetAttribute("value");
                                break;
                            case "list":
                                this.gridPar[row, this.colValueNew] = this.getListText(xeNew, xeNew.GetAttribute("value"));
                                break;

                        }

                    }
                    this.rowCombo.Add(ri);
                }

                this.showOrderText(this.domNew, (this.navigator as HwExNavigator).MeasType);
            }
        }

        /// <summary>
        /// Builds the pipe-separated option string the grid's ComboList expects; for items 0 "Off"
        /// and 1 "On" it returns "0 - Off|1 - On", and an element without items gives "".
        /// </summary>
        private static string getComboListText(XmlElement xe, string txtId) {
            //erstellt einen string in der Form 0 - text|1 - text| ...
            string res = "";
            foreach (XmlElement xeList in xe.SelectNodes("List/ListItem")) {
                res += (res == "" ? "" : "|") +
                    xeList.GetAttribute("listData") + " - " +
                    getText(xeList, txtId);
            }

            return res;
        } // getComboListText

        /// <summary>
        /// For value "1" and a ListItem with listData "1" and text "On" it returns "1 - On"; with
        /// no matching item it returns the raw value.
        /// </summary>
        private string getListText(XmlElement xe, string val) {
            //sucht den list-text zu value
            string res = "";
            XmlElement xeList = xe.SelectSingleNode(string.Format("List/ListItem[@listData=\"{0}\"]", val)) as XmlElement;
            if (xeList != null) {
                res = xeList.GetAttribute("listData") + " - " +
                getText(xeList, this.txtId);
            }
            else {
                res = val;
            }
            return res;
        }

        /// <summary>
        /// Returns "" when the attribute is absent, so names and list texts in a language the XML
        /// lacks appear blank.
        /// </summary>
        private static string getText(XmlElement xe, string txtId) {
            if (xe.Attributes.GetNamedItem(txtId) != null) {
                return xe.GetAttribute(txtId);
            }

            return "";
        }

        /// <summary>
        /// Editing starts cancelled and is re-allowed only in the new-value column of rows whose
        /// rowInfo is enabled, that is, whose readOnly attribute is "0" or absent.
        /// </summary>
        private void gridPar_BeforeEdit(object sender, RowColEventArgs e) {
            e.Cancel = true;  // Don't allow to edit
            if (e.Col == this.colValueNew) {
                rowInfo ri = this.rowCombo[e.Row] as rowInfo;
                if (ri.Enabled) {
                    e.Cancel = false;
                }
            }
        }

        /// <summary>
        /// Normalizes the edited text by type before comparing it with domNew: integer and float
        /// values are replaced in the cell by the parsed number's text, and a list entry such as "3
        /// - High" is reduced to "3".
        /// </summary>
        private void gridPar_AfterEdit(object sender, RowColEventArgs e) {
            string val = this.gridPar[e.Row, e.Col].ToString().Trim();
            rowInfo ri = this.rowCombo[e.Row] as rowInfo;
            int p;
            switch (ri.InputType) {
                case "ascii":
                    break;
                case "integer":
                    val = DtmMethodsBase.IntParse(val).ToString();
                    this.gridPar[e.Row, e.Col] = val;
                    break;
                case "float":
                    val = DtmMethodsBase.DoubleParse(val).ToString();
                    this.gridPar[e.Row, e.Col] = val;
                    break;
                case "list":
                    p = val.IndexOf("-");
                    if (p > 0) val = val.Substring(0, p).Trim();
                    break;
            }
            // Only a real change writes to the XML; it marks the row Changed, which makes the
            // owner-draw handler show the marker image, and may trigger the order-text question.
            if (ri.XeNew.GetAttribute("value").Trim() != val) {
                ri.XeNew.SetAttribute("value", val);
                ri.XeNew.SetAttribute("state", "2");
                ri.XeNew.SetAttribute("source", "user");
                ri.Changed = true;
                this.orderTextQuestion();
            }
        }

        /// <summary>
        /// Draws pictureBox1's image in the new-value cell of each row whose rowInfo is Changed and
        /// clears it otherwise; rows beyond rowCombo are left as they are.
        /// </summary>
        private void gridPar_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e) {
            if (e.Row == 0) return;

            if (e.Col == this.colValueNew) {
                if (e.Row >= this.rowCombo.Count) return;  // nothing there
                rowInfo ri = this.rowCombo[e.Row] as rowInfo;
                if (ri.Changed)
                    e.Image = this.pictureBox1.Image;
                else
                    e.Image = null;
            }
        }

        /// <summary>
        /// Per-parameter edit state: the element that edits are written to, editability, list
        /// options, change flag and an input type derived from dataType.
        /// </summary>
        class rowInfo {
            public string InputType;
            public XmlElement XeNew = null;
            public bool Enabled = true;
            public string ComboList = "";
            public bool Changed = false;

            public rowInfo(XmlElement xePar, string txtId) {
                this.XeNew = xePar;
                this.ComboList = getComboListText(xePar, txtId);
                // Without a readOnly attribute the parameter stays enabled; with one, only "0"
                // enables it.
                if (xePar.Attributes.GetNamedItem("readOnly") != null)
                    this.Enabled = (xePar.GetAttribute("readOnly") == "0" ? true : false);
                // A state of "2", as written by the edit handlers, marks the row changed again
                // when it is rebuilt.
                if (xePar.Attributes.GetNamedItem("state") != null)
                    this.Changed = (xePar.GetAttribute("state") == "2" ? true : false);
                string type = xePar.GetAttribute("dataType");
                // "VCHAR" types become ascii even if they carry a List; for other types, any List
                // child overrides the integer or float type with "list".
                if (type.StartsWith("VCHAR")) {
                    this.InputType = "ascii";
                }
                else {
                    switch (type) {
                        case "VS8":
                        case "VU8":
                        case "VS16":
                        case "VU16":
                        case "VS32":
                        case "VU32":
                            this.InputType = "integer";
                            break;
                        case "VFLT32":
                            this.InputType = "float";
                            break;
                    }
                    if (xePar.SelectNodes("List/*").Count > 0) {
                        this.InputType = "list";
                    }
                }

            }
        }

        private void sgName_ValueChanged(object sender, EventArgs e) {
            // Writes the trimmed text into the parameter element and marks both the field and the
            // element as user-changed.
            rowInfo ri = this.sgName.Tag as rowInfo;
            XmlElement sr = ri.XeNew;
            if (sr != null) {
                string val = this.sgName.CurrentValue.Trim();
                sr.SetAttribute("value", val);
                this.sgName.State = State.Changed;
                ri.Changed = true;
                ri.XeNew.SetAttribute("state", "2");
                ri.XeNew.SetAttribute("source", "user");
                this.orderTextQuestion();
            }
        }

        private void sgSnr_ValueChanged(object sender, EventArgs e) {
            rowInfo ri = this.sgSnr.Tag as rowInfo;
            XmlElement sr = ri.XeNew;
            if (sr != null) {
                // The serial number is parsed as an integer, and the text of that number is what
                // is written to the XML.
                int val = DtmMethodsBase.IntParse(this.sgSnr.CurrentValue);
                sr.SetAttribute("value", val.ToString());
                this.sgSnr.State = State.Changed;
                ri.Changed = true;
                ri.XeNew.SetAttribute("state", "2");
                ri.XeNew.SetAttribute("source", "user");
                this.orderTextQuestion();
            }
        }

        private void sgType_ValueChanged(object sender, EventArgs e) {
            rowInfo ri = this.sgType.Tag as rowInfo;
            // Tag may still be null while fillSgControls loads the list, so the event is ignored
            // until the rowInfo is assigned.
            XmlElement sr = ri == null ? null : ri.XeNew;
            if (sr != null) {
                int val = this.sgType.CurrentValueId;
                sr.SetAttribute("value", val.ToString());
                this.sgType.State = State.Changed;
                ri.Changed = true;
                ri.XeNew.SetAttribute("state", "2");
                ri.XeNew.SetAttribute("source", "user");
                // Cáll of subDeviceTypeID:
                XmlElement dev = this.domNew.SelectSingleNode("ServiceDTM3/Devices/Device") as XmlElement;
                // Also rewrites the parameter at index "248", subindex "5" with the value the
                // navigator returns for the chosen type id, marked as user-set like the type
                // itself.
                XmlElement xe = this.findSpecParameter("248", "5", dev);
                if (xe != null) {
                    xe.SetAttribute("value", (this.navigator as HwExNavigator).GetSubDeviceIdForP3DeviceType(val).ToString());
                    xe.SetAttribute("state", "2");
                    xe.SetAttribute("source", "user");
                    this.orderTextQuestion();
                }
            }
        }
        #endregion
        /// <summary>
        /// A right click on the grid opens the import/export menu.
        /// </summary>
        private void gridPar_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                this.contextMenu1.Show(this, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Import is refused unless PrivateDialogEnabled is set, matching the check in export.
        /// </summary>
        private void menuImport_Click(object sender, EventArgs e) {
            if (!arg.Context.PrivateDialogEnabled) {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            XmlDocument dom = new XmlDocument();
            // With no resolver, external references in the chosen file are not fetched while it
            // loads.
            dom.XmlResolver = null;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".xml";
            ofd.Filter = "ZALVAREN Service|*.xml";
            ofd.FileName = "*.xml";
            DialogResult dr = ofd.ShowDialog();
            if (dr == DialogResult.Cancel) return;
            if (ofd.FileName != "") {

                try {
                    dom.Load(ofd.FileName);
                }
                catch {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", ofd.FileName));
                    return;
                }

                // The file must have a root element named "ServiceDTM3", and
                // SelectServiceDtm3DeviceNode must accept it for this device's identity, before it
                // replaces anything.
                if (dom.DocumentElement == null) {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", ofd.FileName));
                    return;
                }

                if (dom.DocumentElement.Name != "ServiceDTM3") {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("5302"));
                    return;
                }

                P3Functions fData = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;
                if (!fData.SelectServiceDtm3DeviceNode(
                    this.deviceIdent.measTypeId,
                    this.deviceIdent.busType,
                    this.deviceIdent.electronicsVariant,
                    this.deviceIdent.measTypeId == "FLEX",
                    dom,
                    (this.navigator as HwExNavigator).DeviceVersion,
                    arg.Context,
                    arg.Dictionary)) {
                    return;
                }

                (this.navigator as HwExNavigator).OnlineXmlData = dom.OuterXml;
                // Storing the file as OnlineXmlData and rerunning initPage reloads domOld and
                // domNew from it, so pending edits are discarded.
                this.initPage();
            }

        }

        /// <summary>
        /// Writes domNew as it stands, including edits not yet sent; a save failure shows a message
        /// with the file name.
        /// </summary>
        private void menuExport_Click(object sender, EventArgs e) {
            if (!arg.Context.PrivateDialogEnabled) {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".xml";
            sfd.Filter = "ZALVAREN Service|*.xml";

            DialogResult dr = sfd.ShowDialog();
            if (dr == DialogResult.Cancel) return;

            if (sfd.FileName != "") {
                try {
                    this.domNew.Save(sfd.FileName);
                }
                catch {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(
                        arg.Dictionary.Text("118", sfd.FileName));
                }
            }
        }

        /// <summary>
        /// Fills gridTxt with order-text names in column 0 and values in column 1, starting at row
        /// 1; if the value table is shorter, the remaining value cells are not written.
        /// </summary>
        private void showOrderText(XmlDocument domNew, MeasuringTypes measType) {

            string[] ot1 = this.getOrderTextTable(domNew.SelectSingleNode("ServiceDTM3/Devices/Device"),
                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.PartialNameOrderText, arg.Context.DeviceTypeId));
            string[] ot2 = this.getOrderTextTable(domNew.SelectSingleNode("ServiceDTM3/Devices/Device"),
                            P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.PartialValueOrderText, arg.Context.DeviceTypeId));

            this.gridTxt.Rows.Count = ot1.Length + 1;
            for (int i = 0; i < ot1.Length; i++) {
                this.gridTxt[i + 1, 0] = ot1[i];
                if (i < ot2.Length) {
                    this.gridTxt[i + 1, 1] = ot2[i];
                }
            }
        }

        /// <summary>
        /// Joins consecutive OrderText chunks with the given index, and a chunk shorter than 18
        /// characters ends an entry; values of lengths 18, 18 and 5 give one entry of 41
        /// characters. If the last chunks are all 18 long, they are not added.
        /// </summary>
        private string[] getOrderTextTable(XmlNode dev, int index) {
            int len = 18;
            string s = "";
            ArrayList ar = new ArrayList();
            XmlNodeList xnl = dev.SelectNodes("OrderText[@index=\"" + index.ToString() + "\"]");
            foreach (XmlElement xt in xnl) {
                s += xt.GetAttribute("value");
                if (xt.GetAttribute("value").Length < len) {
                    ar.Add(s);
                    s = "";
                }
            }
            string[] res = new string[ar.Count];
            ar.CopyTo(res);
            return res;
        } // getOrderText

    } // ManualPageP3 
}
