/*
 * A wizard page in the linearization assistant that offers five ways to get a linearization curve:
 * calculation from a vessel geometry, a sounding table ("Peiltabelle"), step-by-step filling,
 * import, and open-channel flow measurement. initPage localizes the texts and stacks the options.
 * It asks the device-specific function set which options are allowed and restores the earlier
 * choice from the LinAssist_LinSelection variable, blocking the forward step when that choice is
 * unavailable. ValidatePage checks the function block's unit against the sensor type unless import
 * is chosen, then writes the checked option back to that variable. The toolbar button loads a tank
 * file and copies its geometry into the variables.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System.Windows.Forms;              

    /// <summary>
    /// Zusammenfassende Beschreibung für LinAssistLinSelection.
    /// </summary>
    public class LinAssistLinSelection : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
    {
        private System.Windows.Forms.RadioButton radioButtonOffline;
        private System.Windows.Forms.Label labelOffline;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
        private System.Windows.Forms.RadioButton radioButtonPeilTab;
        private System.Windows.Forms.Label labelPeilTab;
        private System.Windows.Forms.RadioButton radioButtonOnline;
        private System.Windows.Forms.Label labelOnline;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButtonFile;
        private System.Windows.Forms.OpenFileDialog openFile;
        private System.Windows.Forms.Label labelFlow;
        private System.Windows.Forms.RadioButton radioButtonFlow;
        private System.Windows.Forms.Label labelImport;
        private System.Windows.Forms.RadioButton radioButtonImport;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Used as both the default extension and the filter pattern of the open dialog, so the
        /// filter becomes "Tank|*.tank;".
        /// </summary>
        private string tankFileExtension = "tank";

        /// <summary>
        /// Designer texts and positions set here are placeholders; initPage replaces the texts with
        /// dictionary entries and recomputes the vertical positions.
        /// </summary>
        public LinAssistLinSelection()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The image list was created with the components container, so disposing the container
            // also releases it; this only happens on an explicit dispose, not from a finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssistLinSelection));
            this.radioButtonOffline = new System.Windows.Forms.RadioButton();
            this.labelOffline = new System.Windows.Forms.Label();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.labelPeilTab = new System.Windows.Forms.Label();
            this.radioButtonPeilTab = new System.Windows.Forms.RadioButton();
            this.radioButtonOnline = new System.Windows.Forms.RadioButton();
            this.labelOnline = new System.Windows.Forms.Label();
            this.labelImport = new System.Windows.Forms.Label();
            this.radioButtonImport = new System.Windows.Forms.RadioButton();
            this.labelInfo = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonFile = new System.Windows.Forms.ToolBarButton();
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.labelFlow = new System.Windows.Forms.Label();
            this.radioButtonFlow = new System.Windows.Forms.RadioButton();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.toolBar1);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(696, 64);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.toolBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.labelFlow);
            this.panelEdit.Controls.Add(this.radioButtonFlow);
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Controls.Add(this.labelImport);
            this.panelEdit.Controls.Add(this.radioButtonImport);
            this.panelEdit.Controls.Add(this.labelPeilTab);
            this.panelEdit.Controls.Add(this.radioButtonPeilTab);
            this.panelEdit.Controls.Add(this.sgLabelHeader);
            this.panelEdit.Controls.Add(this.labelOffline);
            this.panelEdit.Controls.Add(this.radioButtonOffline);
            this.panelEdit.Controls.Add(this.radioButtonOnline);
            this.panelEdit.Controls.Add(this.labelOnline);
            this.panelEdit.Location = new System.Drawing.Point(0, 96);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(696, 552);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
            this.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
            // 
            // radioButtonOffline
            // 
            this.radioButtonOffline.Checked = true;
            this.radioButtonOffline.Location = new System.Drawing.Point(24, 112);
            this.radioButtonOffline.Name = "radioButtonOffline";
            this.radioButtonOffline.Size = new System.Drawing.Size(528, 18);
            this.radioButtonOffline.TabIndex = 0;
            this.radioButtonOffline.TabStop = true;
            this.radioButtonOffline.Text = "Berechnungsassistent";
            this.radioButtonOffline.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // labelOffline
            // 
            this.labelOffline.Location = new System.Drawing.Point(40, 128);
            this.labelOffline.Name = "labelOffline";
            this.labelOffline.Size = new System.Drawing.Size(640, 24);
            this.labelOffline.TabIndex = 1;
            this.labelOffline.Text = "Linearisierungskurve wird, basierend auf einer einzugebenden Behältergeometrie, " +
                "berechnet.";
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.BlockNo = null;
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.SILENT;
            this.sgLabelHeader.Label = "Auswahl der Linearisierungsart";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 16);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SILENT;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(568, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.SILENT;
            this.sgLabelHeader.TabIndex = 43;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // labelPeilTab
            // 
            this.labelPeilTab.Location = new System.Drawing.Point(40, 176);
            this.labelPeilTab.Name = "labelPeilTab";
            this.labelPeilTab.Size = new System.Drawing.Size(640, 24);
            this.labelPeilTab.TabIndex = 46;
            this.labelPeilTab.Text = "Linearisierung über Höhe und Volumen erfassen";
            // 
            // radioButtonPeilTab
            // 
            this.radioButtonPeilTab.Checked = true;
            this.radioButtonPeilTab.Location = new System.Drawing.Point(24, 152);
            this.radioButtonPeilTab.Name = "radioButtonPeilTab";
            this.radioButtonPeilTab.Size = new System.Drawing.Size(528, 18);
            this.radioButtonPeilTab.TabIndex = 45;
            this.radioButtonPeilTab.TabStop = true;
            this.radioButtonPeilTab.Text = "Peiltabelle";
            this.radioButtonPeilTab.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // radioButtonOnline
            // 
            this.radioButtonOnline.Location = new System.Drawing.Point(24, 200);
            this.radioButtonOnline.Name = "radioButtonOnline";
            this.radioButtonOnline.Size = new System.Drawing.Size(528, 18);
            this.radioButtonOnline.TabIndex = 0;
            this.radioButtonOnline.Text = "Auslitern";
            this.radioButtonOnline.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // labelOnline
            // 
            this.labelOnline.Location = new System.Drawing.Point(40, 216);
            this.labelOnline.Name = "labelOnline";
            this.labelOnline.Size = new System.Drawing.Size(640, 24);
            this.labelOnline.TabIndex = 1;
            this.labelOnline.Text = "Schrittweises Befüllen des Behälters und Eingabe der zugehörigen Messwerte";
            // 
            // labelImport
            // 
            this.labelImport.Location = new System.Drawing.Point(40, 264);
            this.labelImport.Name = "labelImport";
            this.labelImport.Size = new System.Drawing.Size(640, 24);
            this.labelImport.TabIndex = 48;
            this.labelImport.Text = "Linearisierungskurve aus einer Datei oder aus einer anderen  Messstelle importier" +
                "en";
            // 
            // radioButtonImport
            // 
            this.radioButtonImport.Checked = true;
            this.radioButtonImport.Location = new System.Drawing.Point(24, 240);
            this.radioButtonImport.Name = "radioButtonImport";
            this.radioButtonImport.Size = new System.Drawing.Size(528, 18);
            this.radioButtonImport.TabIndex = 47;
            this.radioButtonImport.TabStop = true;
            this.radioButtonImport.Text = "Importieren";
            this.radioButtonImport.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(24, 48);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(728, 56);
            this.labelInfo.TabIndex = 49;
            this.labelInfo.Text = "Werte aus Peiltabelle übernehmen.";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                         this.toolBarButtonFile});
            this.toolBar1.ButtonSize = new System.Drawing.Size(20, 20);
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 36);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(696, 28);
            this.toolBar1.TabIndex = 3;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonFile
            // 
            this.toolBarButtonFile.ImageIndex = 0;
            // 
            // labelFlow
            // 
            this.labelFlow.Location = new System.Drawing.Point(40, 320);
            this.labelFlow.Name = "labelFlow";
            this.labelFlow.Size = new System.Drawing.Size(640, 24);
            this.labelFlow.TabIndex = 51;
            this.labelFlow.Text = "Erstellen einer Messstelle zur Messung des Durchflusses im offenen Gerinne";
            // 
            // radioButtonFlow
            // 
            this.radioButtonFlow.Checked = true;
            this.radioButtonFlow.Location = new System.Drawing.Point(24, 296);
            this.radioButtonFlow.Name = "radioButtonFlow";
            this.radioButtonFlow.Size = new System.Drawing.Size(528, 18);
            this.radioButtonFlow.TabIndex = 50;
            this.radioButtonFlow.TabStop = true;
            this.radioButtonFlow.Text = "Durchflussmessung";
            this.radioButtonFlow.Click += new System.EventHandler(this.radioButton_Click);
            // 
            // LinAssistLinSelection
            // 
            this.Name = "LinAssistLinSelection";
            this.Size = new System.Drawing.Size(696, 648);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Description : Initializes the content of the GUI.
        /// </summary>
        /// <returns>true if initialization was completed successfully.</returns>
        protected override bool initPage()
        {
            // String-Table
            this.minimumSize = new System.Drawing.Size(730, 510);
            // Collapsing the picture panel hides everything it holds, including the toolbar with
            // the file-load button and the progress bar.
            this.panelPicture.Height = 0;

            this.arg.AssistantMode = true;

            this.sgLabelHeader.Label = this.arg.Dictionary.Text("devA_sId_130313_132850");

            this.labelInfo.Text = this.arg.Dictionary.Text("devA_sId_130313_133612");

            radioButtonOffline.Text = this.arg.Dictionary.Text("devA_sId_130313_134222");
            labelOffline.Text = this.arg.Dictionary.Text("devA_sId_130313_135713");

            this.radioButtonPeilTab.Text = this.arg.Dictionary.Text("devB_sId_180921_145913");
            this.labelPeilTab.Text = this.arg.Dictionary.Text("devB_sId_190517_131934");

            this.radioButtonOnline.Text = this.arg.Dictionary.Text("devA_sId_130313_135445");
            this.labelOnline.Text = this.arg.Dictionary.Text("devB_sId_190517_131726");

            this.toolBarButtonFile.ToolTipText = this.arg.Dictionary.Text("devC_sId_141126_095100");

            this.radioButtonImport.Text = this.arg.Dictionary.Text("devC_vdsID_271");

            this.labelImport.Text = this.arg.Dictionary.Text("devB_sId_190517_131546");

            this.radioButtonFlow.Text = this.arg.Dictionary.Text("10123");

            this.labelFlow.Text = this.arg.Dictionary.Text("devB_sId_190517_133255");

            // Each option and its description sit 44 pixels below the previous pair, giving
            // buttons at 112, 156, 200, 244, 288 and labels at 128, 172, 216, 260, 304, which
            // overrides the designer positions.
            radioButtonOffline.Top = 112;
            labelOffline.Top = 128;
            this.radioButtonPeilTab.Top = this.radioButtonOffline.Top + 44;
            this.labelPeilTab.Top = this.labelOffline.Top + 44;
            this.radioButtonOnline.Top = this.radioButtonPeilTab.Top + 44;
            this.labelOnline.Top = this.labelPeilTab.Top + 44;
            this.radioButtonImport.Top = this.radioButtonOnline.Top + 44;
            this.labelImport.Top = this.labelOnline.Top + 44;
            this.radioButtonFlow.Top = this.radioButtonImport.Top + 44;
            this.labelFlow.Top = this.labelImport.Top + 44;

            // The Enabled value of the online option is assigned again from the function set
            // further down; the ONLINE case of the switch and radioButton_Click check
            // communication separately.
            if (!this.arg.Context.CommunicationPossible)
            {
                // no communication possible, enable no online sections
                radioButtonOnline.Enabled = false;
                labelOnline.Enabled = false;
            }

            // Reset the Mode used in online functions
            this.arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = (int)LinAssistGaugeVisitMode.OfflineTableEntry;

            // Reads the stored linearization documentation into the shared variables before the
            // previous selection is restored from them.
            LinearizationDataStorageV2 dataSource = new LinearizationDataStorageV2(this.arg);

            int LinearizationDataReturnValue = dataSource.ReadVariablesFromLinearizationDocu();

            // Cleared first so that only the restore switch below can block the forward step.
            navigator.BlockStepForward = false;

            // only enable single functions

            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

            // The calculation option and the sounding-table option use the same offline-table
            // check, so they are enabled or disabled together.
            radioButtonOffline.Enabled = func.LinAssistModeOfflineTableEnabled(this.arg);
            radioButtonFlow.Enabled = func.LinAssistModeFlowCurveEnabled(this.arg);
            radioButtonOnline.Enabled = func.LinAssistModeOnlineTableEnabled(this.arg);
            radioButtonPeilTab.Enabled = func.LinAssistModeOfflineTableEnabled(this.arg);
            radioButtonImport.Enabled = func.LinAssistModeImportTableEnabled(this.arg);

            // Setting Checked on one radio button in the same panel unchecks the others, so the
            // designer's several Checked = true values are overridden here; setting Checked does
            // not raise Click, so radioButton_Click is not run.
            switch (this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
            {
                case (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.LinAssistSelection.TABELLE:
                    // Tabelle
                    this.radioButtonOffline.Checked = true;

                    if (!this.radioButtonOffline.Enabled)
                       navigator.BlockStepForward = true;

                    break;

                case (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.LinAssistSelection.PEILTABELLE:
                    // PeilTab
                    this.radioButtonPeilTab.Checked = true;

                    if (!this.radioButtonPeilTab.Enabled)
                       navigator.BlockStepForward = true;

                    break;

                case (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.LinAssistSelection.ONLINE:
                    // Online
                    this.radioButtonOnline.Checked = true;
                    // Only the online choice overrides the OfflineTableEntry gauge mode that was
                    // set just above.
                    this.arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = (int)LinAssistGaugeVisitMode.OnlineTableEntry;

                    // The online mode also needs a live device connection, so the forward step is
                    // blocked when communication is not possible even if the option is enabled.
                    if (!this.radioButtonOnline.Enabled || !this.arg.Context.CommunicationPossible)
                        navigator.BlockStepForward = true;

                    break;

                case (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.LinAssistSelection.IMPORT:
                    // Import aus Datei
                    this.radioButtonImport.Checked = true;

                    if (!this.radioButtonImport.Enabled)
                        navigator.BlockStepForward = true;

                    break;

                case (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.LinAssistSelection.DURCHFLUSS:
                    // Flow curve
                    this.radioButtonFlow.Checked = true;

                    if (!this.radioButtonFlow.Enabled)
                        navigator.BlockStepForward = true;

                    break;

                // An unknown or never-set selection falls back to the sounding table.
                default:
                    //Tabelle
                    this.radioButtonPeilTab.Checked = true;

                    if (!this.radioButtonPeilTab.Enabled)
                        navigator.BlockStepForward = true;

                    break;
            }

            return true;
        }



        /// <summary>
        /// Checks complete page and gives back if ok or not.
        /// </summary>
        /// <returns>True if the Page is complete, and no problem was found.</returns>
        public override bool ValidatePage()
        {
            // Stays true when no unit variable exists or import is chosen; in those cases the page
            // only stores the selection.
            bool okay = true;

            // Looks up the unit selection of the function block for the current block number; when
            // it is null, the unit check is skipped entirely.
            InstanceVariable fbUnitVariable = this.arg.Variables.GetVariable("FbUnitSel",
                                                                             "FB",
                                                                             this.arg.BlockNo);

            if (fbUnitVariable != null)
            {
                // A manual import does not depend on the device, so the unit check only runs for
                // the other four options.
                if (!this.radioButtonImport.Checked)
                {
                    // prüfe ob Einheit im Hart-Gerät passt, erst, falls es kein manueller geräteunabhängiger Import ist
                    okay = this.radioButtonImport.Checked;

                    string harunitmsg = "";

                    // Block 3 only accepts the PV, so it gets one fixed message and the
                    // sensor-type cases below are not evaluated for it.
                    if (this.arg.BlockNo == 3)
                    {
                        // Nur PV !!!!
                        harunitmsg = this.arg.Dictionary.Text("devD_sId_211116_170522");
                    }
                    else
                    {
                        // okay is false at this point, and only these cases can set it back to
                        // true, when the unit fits the sensor: a distance unit for distance and
                        // TDR sensors, and a distance or pressure unit for this ultrasonic type.
                        switch (this.arg.Variables.GetVariable("FbSensorType",
                                                               "FB",
                                                               this.arg.BlockNo).ValueInt)
                        {
                            case (int)DevVarSensorType.HART_DISTANCE:
                            case (int)DevVarSensorType.HART_DISTANCE_TEMP:
                            case (int)DevVarSensorType.HART_TDR_VEGAFLEX66:
                            case (int)DevVarSensorType.HART_TDR_VEGAFLEX26:
                                // Distanz
                                if (DtmMethodsBase.IsHartDistanceUnit(fbUnitVariable.ValueInt))
                                {
                                    okay = true;
                                }
                                break;

                            case (int)DevVarSensorType.HART_VEGASON62_D:
                                // Distanz oder Druck
                                if ( DtmMethodsBase.IsHartDistanceUnit(fbUnitVariable.ValueInt) ||
                                     DtmMethodsBase.IsHartPressureUnit(fbUnitVariable.ValueInt))
                                {
                                    okay = true;
                                }
                                break;
                        }

                        // The source block only decides which message text is shown if the unit is
                        // rejected; it does not change okay.
                        switch (this.arg.Variables.GetVariable("FbSourceBlock",
                                                               "FB",
                                                               this.arg.BlockNo).ValueInt)
                        {
                            case (int)DevVarSourceBlock.PV_PVFTIME_TNAME:
                            // Verwende Messwert vom PV mit Parameter PV Unit und erhalte Einheitencode von PV Unit Wert wenn PV ein dynamische Variable ist und PV von HART Gerät beschrieben wird.
                            // -> geht nur bei PV
                            case (int)DevVarSourceBlock.PVFTIMEPLUS_CODE:
                            // Messwert vom PV mit Parameter PV Filter Time PLUS erhalte Einheitencode von PV Filter Time PLUS Einheitencode wenn HART Gerät online ist und PV Einheitencode nicht bekannt ist.
                                harunitmsg = this.arg.Dictionary.Text("devD_sId_211116_170603");
                                break;

                            default:
                                harunitmsg = this.arg.Dictionary.Text("devD_sId_211116_170632");
                                break;
                        }
                    }

                    // Returns before the selection is written back, so a rejected page leaves
                    // LinAssist_LinSelection at its previous value.
                    if (!okay)
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(harunitmsg);
						return okay;
                    }
                }
            }


            // Each check is independent, so if several buttons were checked the last one tested
            // (flow) would win; with normal radio behavior exactly one applies.
            if (this.radioButtonOffline.Checked)
            {
                this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = (int)LinAssistSelection.TABELLE;
            }

            if (this.radioButtonPeilTab.Checked)
            {
                this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = (int)LinAssistSelection.PEILTABELLE;
            }

            if (this.radioButtonOnline.Checked)
            {
                this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = (int)LinAssistSelection.ONLINE;
            }

            if (this.radioButtonImport.Checked)
            {
                this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = (int)LinAssistSelection.IMPORT;
            }

            if (this.radioButtonFlow.Checked)
            {
                this.arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt = (int)LinAssistSelection.DURCHFLUSS;
            }

            return okay;
        }



        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // File dialogs are only shown when the context allows private dialogs; otherwise a
            // message box is shown instead.
            if (!this.arg.Context.PrivateDialogEnabled)
            {
                this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("26"));
                return;
            }

            openFile.AddExtension = true;
            openFile.DefaultExt   = tankFileExtension;
            openFile.Filter       = String.Format("Tank|*.{0};", tankFileExtension);
            // Cleared so the dialog does not suggest the file name from a previous use.
            openFile.FileName     = "";

            // Any result other than OK leaves the variables and the selection unchanged.
            if ( openFile.ShowDialog() == DialogResult.OK )
            {
                // Datei laden
                LinCurveDefinition tankCurve = LinCurveDefinition.ReadObjectFromXml(openFile.FileName);

                // Variablen in Behälter eintragen
                if (tankCurve is TankDefinitionBase)
                {
                    // Immer den Berechung verzeigen, da nur dieser importiert werden kann
                    this.radioButtonOffline.Checked = true;

                    // Read Values
                    TankDefinitionBase.GetVariablesFromTank(this.arg.Variables, this.arg.Context, this.arg.BlockNo, tankCurve as TankDefinitionBase);
                }

            }
        }

        /// <summary>
        /// Shared click handler for all five options; it re-evaluates the forward block for the
        /// newly checked option.
        /// </summary>
        private void radioButton_Click(object sender, EventArgs e)
        {
            // Unlike initPage, a click does not check the Enabled state of the function set,
            // because a disabled radio button cannot be clicked.
            navigator.BlockStepForward = false;

            if (this.radioButtonOnline.Checked)
              {
              if (!this.arg.Context.CommunicationPossible)
                {
                    // we cannot visit this page
                    if (!this.arg.Context.CommunicationPossible)
                        navigator.BlockStepForward = true;
                }
              }
            // Tells the base page that data changed after the forward block has been updated.
            base.onDataChanged();
        }

    }

}
