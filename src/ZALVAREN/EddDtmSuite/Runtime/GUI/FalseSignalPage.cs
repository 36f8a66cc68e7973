/*
 * Runs a wizard page that sets up false-signal suppression for a level probe. initPage localizes
 * the captions, fills two yes/no lists with ids 0 and 1, and sets distance units. If the device
 * can be reached, it blocks navigation and requests distance, status and profile values.
 * CallbackMessage sorts the returned CommServiceResult objects by job type: it fills the measured
 * distance, releases navigation, re-runs updateVisibleControls and ends the asynchronous action.
 * The two list ids control both which rows updateVisibleControls shows and which distance the
 * button sends with onAction("FalseSignal").
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// The page uses members it does not declare here, such as navigator, arg, panelPicture,
    /// onAction and onDataChanged. These come from AssistentPageBase.
    /// </summary>
    public class FalseSignalPage : AssistentPageBase
    {
        internal static int marginLeft = 30;
        private sgLabel sgLabelInfo1;
        private sgLabel sgLabelHeader;
        private Button buttonNewFalseSignal;
        private sgNote sgNoteInfo;
        private sgDropdownList sgDropdownListCovered;
        private sgTextBox sgTextBoxDistSensor;
        private sgDropdownList sgDropdownListDecision;
        private sgTextBox sgTextBoxNewDistance;
        private sgLabel sgLabelButtonInfo;
        private sgTextBox sgTextBoxAktuell;
        private PictureBox pictInfoAktuell;

        public FalseSignalPage()
        {
            InitializeComponent();
            // A minimum size is set here so the host does not shrink the page below what the fixed
            // control positions need.
            minimumSize = new Size(800, 300);
        }

        /// <summary>
        /// Controls are stacked in panelPicture at fixed y positions in 32-pixel steps, for example
        /// 224, 256, 288 and 320 for the four input rows. Each SetChildIndex(…, 0) moves a control
        /// to the front, so the last one moved ends on top. That is pictInfoAktuell, the 16×16 icon
        /// at (45, 88), which overlaps sgTextBoxAktuell at (8, 88).
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FalseSignalPage));
            this.sgLabelInfo1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.buttonNewFalseSignal = new System.Windows.Forms.Button();
            this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgDropdownListCovered = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgTextBoxDistSensor = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgDropdownListDecision = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgTextBoxNewDistance = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabelButtonInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxAktuell = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictInfoAktuell = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictInfoAktuell);
            this.panelPicture.Controls.Add(this.sgTextBoxAktuell);
            this.panelPicture.Controls.Add(this.sgTextBoxNewDistance);
            this.panelPicture.Controls.Add(this.sgDropdownListDecision);
            this.panelPicture.Controls.Add(this.sgTextBoxDistSensor);
            this.panelPicture.Controls.Add(this.sgDropdownListCovered);
            this.panelPicture.Controls.Add(this.sgNoteInfo);
            this.panelPicture.Controls.Add(this.buttonNewFalseSignal);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgLabelInfo1);
            this.panelPicture.Controls.Add(this.sgLabelButtonInfo);
            this.panelPicture.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(824, 432);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelButtonInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelInfo1, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.buttonNewFalseSignal, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListCovered, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDistSensor, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListDecision, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxNewDistance, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxAktuell, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictInfoAktuell, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 464);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(824, 24);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(824, 32);
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(824, 36);
            // 
            // sgLabelInfo1
            // 
            this.sgLabelInfo1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelInfo1.HelpLink = null;
            this.sgLabelInfo1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind1;
            this.sgLabelInfo1.Label = "Anpassung an die Messumgebung, Störsignalausblendung durchführen";
            this.sgLabelInfo1.Location = new System.Drawing.Point(8, 120);
            this.sgLabelInfo1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgLabelInfo1.MeasValueStatusSymbolInfo = "";
            this.sgLabelInfo1.Name = "sgLabelInfo1";
            this.sgLabelInfo1.Size = new System.Drawing.Size(744, 24);
            this.sgLabelInfo1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelInfo1.TabIndex = 13;
            this.sgLabelInfo1.ToolTip = null;
            this.sgLabelInfo1.ToolTipStatus = null;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind1;
            this.sgLabelHeader.Label = "Sensoroptimierung";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(744, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelHeader.TabIndex = 41;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // buttonNewFalseSignal
            // 
            this.buttonNewFalseSignal.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNewFalseSignal.Location = new System.Drawing.Point(360, 368);
            this.buttonNewFalseSignal.Name = "buttonNewFalseSignal";
            this.buttonNewFalseSignal.Size = new System.Drawing.Size(112, 24);
            this.buttonNewFalseSignal.TabIndex = 45;
            this.buttonNewFalseSignal.Text = "Jetzt durchführen";
            this.buttonNewFalseSignal.Click += new System.EventHandler(this.buttonNewFalseSignal_Click);
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Info;
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgNoteInfo.Label = "Das Anlegen einer Störsignalausblendung bedeutet...";
            this.sgNoteInfo.Location = new System.Drawing.Point(8, 152);
            this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(744, 64);
            this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteInfo.TabIndex = 55;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // sgDropdownListCovered
            // 
            this.sgDropdownListCovered.CurrentValue = null;
            this.sgDropdownListCovered.CurrentValueId = -1;
            this.sgDropdownListCovered.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ValueCharacters_8;
            this.sgDropdownListCovered.HelpLink = null;
            this.sgDropdownListCovered.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgDropdownListCovered.Label = "Sonde in Flüssigkeit eingetaucht (bedeckt)?";
            this.sgDropdownListCovered.Location = new System.Drawing.Point(8, 224);
            this.sgDropdownListCovered.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgDropdownListCovered.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListCovered.Name = "sgDropdownListCovered";
            this.sgDropdownListCovered.Size = new System.Drawing.Size(744, 24);
            this.sgDropdownListCovered.Sorted = false;
            this.sgDropdownListCovered.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListCovered.TabIndex = 56;
            this.sgDropdownListCovered.ToolTip = null;
            this.sgDropdownListCovered.ToolTipStatus = null;
            this.sgDropdownListCovered.ValueChanged += new System.EventHandler(this.sgDropdownListCovered_ValueChanged);
            // 
            // sgTextBoxDistSensor
            // 
            this.sgTextBoxDistSensor.CurrentUnit = "";
            this.sgTextBoxDistSensor.CurrentValue = null;
            this.sgTextBoxDistSensor.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ValueCharacters_8;
            this.sgTextBoxDistSensor.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NormalText;
            this.sgTextBoxDistSensor.FormatInfo = 0;
            this.sgTextBoxDistSensor.HelpLink = null;
            this.sgTextBoxDistSensor.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgTextBoxDistSensor.Label = "Gemessene Distanz zum Füllgut";
            this.sgTextBoxDistSensor.Location = new System.Drawing.Point(8, 256);
            this.sgTextBoxDistSensor.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxDistSensor.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDistSensor.Name = "sgTextBoxDistSensor";
            this.sgTextBoxDistSensor.Readonly = false;
            this.sgTextBoxDistSensor.Size = new System.Drawing.Size(744, 24);
            this.sgTextBoxDistSensor.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxDistSensor.TabIndex = 57;
            this.sgTextBoxDistSensor.ToolTip = null;
            this.sgTextBoxDistSensor.ToolTipStatus = null;
            this.sgTextBoxDistSensor.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDistSensor.ValueChanged += new System.EventHandler(this.sgTextBoxDistSensor_ValueChanged);
            // 
            // sgDropdownListDecision
            // 
            this.sgDropdownListDecision.CurrentValue = null;
            this.sgDropdownListDecision.CurrentValueId = -1;
            this.sgDropdownListDecision.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ValueCharacters_8;
            this.sgDropdownListDecision.HelpLink = null;
            this.sgDropdownListDecision.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgDropdownListDecision.Label = "Angezeigte Distanz korrekt?";
            this.sgDropdownListDecision.Location = new System.Drawing.Point(8, 288);
            this.sgDropdownListDecision.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgDropdownListDecision.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListDecision.Name = "sgDropdownListDecision";
            this.sgDropdownListDecision.Size = new System.Drawing.Size(744, 24);
            this.sgDropdownListDecision.Sorted = false;
            this.sgDropdownListDecision.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListDecision.TabIndex = 58;
            this.sgDropdownListDecision.ToolTip = null;
            this.sgDropdownListDecision.ToolTipStatus = null;
            this.sgDropdownListDecision.ValueChanged += new System.EventHandler(this.sgDropdownListDecision_ValueChanged);
            // 
            // sgTextBoxNewDistance
            // 
            this.sgTextBoxNewDistance.CurrentUnit = "";
            this.sgTextBoxNewDistance.CurrentValue = null;
            this.sgTextBoxNewDistance.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ValueCharacters_8;
            this.sgTextBoxNewDistance.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NormalText;
            this.sgTextBoxNewDistance.FormatInfo = 0;
            this.sgTextBoxNewDistance.HelpLink = null;
            this.sgTextBoxNewDistance.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgTextBoxNewDistance.Label = "Gelotete Distanz zum Füllgut ab Dichtfläche";
            this.sgTextBoxNewDistance.Location = new System.Drawing.Point(8, 320);
            this.sgTextBoxNewDistance.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxNewDistance.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxNewDistance.Name = "sgTextBoxNewDistance";
            this.sgTextBoxNewDistance.Readonly = false;
            this.sgTextBoxNewDistance.Size = new System.Drawing.Size(744, 24);
            this.sgTextBoxNewDistance.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxNewDistance.TabIndex = 59;
            this.sgTextBoxNewDistance.ToolTip = null;
            this.sgTextBoxNewDistance.ToolTipStatus = null;
            this.sgTextBoxNewDistance.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxNewDistance.ValueChanged += new System.EventHandler(this.sgTextBoxNewDistance_ValueChanged);
            // 
            // sgLabelButtonInfo
            // 
            this.sgLabelButtonInfo.HelpLink = null;
            this.sgLabelButtonInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgLabelButtonInfo.Label = "Störsignalausblendung";
            this.sgLabelButtonInfo.Location = new System.Drawing.Point(8, 368);
            this.sgLabelButtonInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgLabelButtonInfo.MeasValueStatusSymbolInfo = "";
            this.sgLabelButtonInfo.Name = "sgLabelButtonInfo";
            this.sgLabelButtonInfo.Size = new System.Drawing.Size(744, 24);
            this.sgLabelButtonInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelButtonInfo.TabIndex = 60;
            this.sgLabelButtonInfo.ToolTip = null;
            this.sgLabelButtonInfo.ToolTipStatus = null;
            // 
            // sgTextBoxAktuell
            // 
            this.sgTextBoxAktuell.CurrentUnit = "";
            this.sgTextBoxAktuell.CurrentValue = null;
            this.sgTextBoxAktuell.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ValueCharacters_8;
            this.sgTextBoxAktuell.Format = ZALVAREN.EddDtmSuite.sgControls.Format.distance;
            this.sgTextBoxAktuell.FormatInfo = 0;
            this.sgTextBoxAktuell.HelpLink = null;
            this.sgTextBoxAktuell.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.ind2;
            this.sgTextBoxAktuell.Label = "Störsignalausblendung aktuell wirksam bis:";
            this.sgTextBoxAktuell.Location = new System.Drawing.Point(8, 88);
            this.sgTextBoxAktuell.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxAktuell.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxAktuell.Name = "sgTextBoxAktuell";
            this.sgTextBoxAktuell.Readonly = true;
            this.sgTextBoxAktuell.Size = new System.Drawing.Size(744, 24);
            this.sgTextBoxAktuell.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxAktuell.TabIndex = 62;
            this.sgTextBoxAktuell.ToolTip = null;
            this.sgTextBoxAktuell.ToolTipStatus = null;
            this.sgTextBoxAktuell.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // pictInfoAktuell
            // 
            this.pictInfoAktuell.Image = ((System.Drawing.Image)(resources.GetObject("pictInfoAktuell.Image")));
            this.pictInfoAktuell.Location = new System.Drawing.Point(45, 88);
            this.pictInfoAktuell.Name = "pictInfoAktuell";
            this.pictInfoAktuell.Size = new System.Drawing.Size(16, 16);
            this.pictInfoAktuell.TabIndex = 63;
            this.pictInfoAktuell.TabStop = false;
            this.pictInfoAktuell.Visible = false;
            // 
            // FalseSignalPage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "FalseSignalPage";
            this.Size = new System.Drawing.Size(824, 488);
            this.Resize += new System.EventHandler(this.FalseSignalPage_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public override bool ValidatePage()
        {
            // Leaving the page is always allowed. This also clears a forward block left by an
            // upload still in progress.
            navigator.BlockStepForward = false;
            return true;
        }

        /// <summary>
        /// The order matters: captions and list entries must exist before updateVisibleControls
        /// reads the list ids. updateVisibleControls runs before the upload is requested, so it
        /// works on the variable values already held.
        /// </summary>
        protected override bool initPage()
        {
            labelHeader.Text = "Quick Setup VEGAFLEX 80 (Sensoroptimierung)";
            panelHeader.Visible = true;
            panelHeader.BackColor = SystemColors.Control;
            panelEdit.Visible = false;
            panelPicture.Dock = DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            panelEdit.Height = 0;

            // The navigator is cast to SetupAssiNavigator. A navigator of any other type raises
            // InvalidCastException here.
            InitProgressInfo(((SetupAssiNavigator)navigator).MaxStep, ((SetupAssiNavigator)navigator).CurrentStep, ((SetupAssiNavigator)navigator).CurrentPageInfo);
            showProgressStep();

            // Dictionary texts replace the designer captions at runtime, so the German strings in
            // InitializeComponent only serve as design-time placeholders.
            sgLabelHeader.Label = arg.Dictionary.Text("editor1_sId_120105_150729"); //Sensoroptimierung
            sgLabelInfo1.Label = arg.Dictionary.Text("editor1_sId_120105_150807"); //Anpassung an die Messumgebung, Störsignalausblendung durchführen
            sgDropdownListCovered.Label = arg.Dictionary.Text("editor1_sId_120116_135317"); //Sonde in Flüssigkeit eingetaucht (bedeckt)?
            sgTextBoxDistSensor.Label = arg.Dictionary.Text("editor1_sId_120216_170740"); //gemessene Distanz
            sgDropdownListDecision.Label = arg.Dictionary.Text("editor1_sId_120206_100813"); //Angezeigte Distanz korrekt?

            sgTextBoxNewDistance.Label = arg.Dictionary.Text("editor1_sId_120105_150940"); //gelotete Distanz
            sgTextBoxAktuell.Label = arg.Dictionary.Text("Editor2_sId_120613_082030"); //Störsignalausblendung aktuell wirksam bis:
            // This is only a starting state. updateVisibleControls, called below, shows the box
            // again when ProfileStatus_Mode is non-zero and ProfileStatus_Length is fully loaded.
            sgTextBoxAktuell.Visible = false;
            sgLabelButtonInfo.Label = arg.Dictionary.Text("178"); //Störsignalausblendung
            buttonNewFalseSignal.Text = arg.Dictionary.Text("editor1_sId_120116_144207"); //Jetzt durchführen
            sgNoteInfo.Label = arg.Dictionary.Text("editor1_sId_120105_151056"); //Das Anlegen einer Störsignalaus...
            
            //Knifflig mit den Ids weil die Language Datei inkonsistent ist...
            sgDropdownListCovered.Add(0, arg.Dictionary.Text("2")); //ja
            sgDropdownListCovered.Add(1, arg.Dictionary.Text("1")); //nein
            // Ids 0 and 1 are fixed meanings used by updateVisibleControls and the click handler.
            // Changing the order of these Add calls changes the logic, not just the display.
            sgDropdownListCovered.CurrentValueId = 1;

            // The decision list uses the same id scheme as the covered list. The default id 1
            // keeps the new-distance box hidden.
            sgDropdownListDecision.Add(0, arg.Dictionary.Text("2")); //ja
            sgDropdownListDecision.Add(1, arg.Dictionary.Text("1")); //nein
            sgDropdownListDecision.CurrentValueId = 1;

            // The unit text comes from the selected unit table, indexed by the DeviceUnit code,
            // and is shared by both distance boxes.
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection); 
            // The DeviceUnit code is looked up in the unit table chosen by the type data, which
            // gives the unit text for both distance boxes.
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
            sgTextBoxDistSensor.CurrentUnit = unit;
            // The measured distance is display-only. It is filled from device data, never typed.
            sgTextBoxDistSensor.Enabled = false;
            sgTextBoxNewDistance.CurrentUnit = unit;

            updateVisibleControls();

            if (arg.Context.CommunicationPossible)
            {
               // Navigation is blocked before the upload starts. Only a successful
               // PutRequestEchoCurves or FalseSignalPre result in CallbackMessage unblocks it, so
               // a page whose upload never reports success stays locked in both directions.
               P3Functions p3f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                
               string message3 = ""; 
               // The variable names are passed to onAction as one comma-separated string. This
               // list also includes DeviceUnit, unlike the later re-reads.
               string dyns3 = "DeviceUnit,Level_PhysicalDistanceAndHeightValues_Value1,Level_PhysicalDistanceAndHeightValues_Status1,ProfileStatus_Length,ProfileStatus_Mode";
               if (dyns3 != "") 
               {
                  navigator.BlockStepForward = true;
                  navigator.BlockStepBack = true;

                  onDataChanged();
                  // The replies are handled in CallbackMessage, where each is dispatched by its
                  // JobType. message3 is not read after the call.
                  onAction("UploadNonSync", dyns3, ref message3);
               }
            }
            return true;
        }

        /// <summary>
        /// messageData that is not a CommServiceResult is ignored. The job-type checks are separate
        /// ifs, so a falseSignal result passes through two blocks. On success it is released,
        /// re-read and finished. On failure only the second block shows the message box, so the
        /// user sees it once.
        /// </summary>
        public override string CallbackMessage(string messageType, Object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    // For a dynamicValues job, SpecificData is assumed to be a CsrDynValues. Any
                    // other type makes the as-cast null, and calling GetDynValues on it throws.
                    XmlElement res = (csr.SpecificData as CsrDynValues).GetDynValues();
                    if (res != null)
                    {
                        // The XPath takes only the first DynVal child whose name attribute matches
                        // the distance variable.
                        XmlElement val = (XmlElement)res.SelectSingleNode("DynVal[@name=\"Level_PhysicalDistanceAndHeightValues_Value1\"]");
                        UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
                        if (val != null)
                        {
                            // The reading comes with its own unit code, which is used instead of
                            // DeviceUnit so value and unit match what the device reported.
                            sgTextBoxDistSensor.CurrentValue = val.GetAttribute("valueStrFm");
                            // GetAttribute returns an empty string when unitCode is missing, and
                            // that empty string is what IntParse receives.
                            string unit = ul.Unit(DtmMethodsBase.IntParse(val.GetAttribute("unitCode")));
                            sgTextBoxDistSensor.CurrentUnit = unit;
                        }
                        else
                        {
                            // With no value in the reply, the placeholder is shown with the
                            // configured device unit so the row keeps a unit label.
                            sgTextBoxDistSensor.CurrentValue = "---";
                            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                            sgTextBoxDistSensor.CurrentUnit = unit;

                        }
                    }
                }

                // A successful echo-curve refresh is the point where navigation is released and
                // the visibility rules are re-evaluated against fresh variables.
                if (csr.JobType == CommJob.JobTypes.deviceCurves.ToString()) // EchoCurvesRefresh
                {
                    // Only Success == 1 counts as success. Any other value shows the message box,
                    // and navigation stays blocked in both directions.
                    if (csr.Success == 1)
                    {
                        updateVisibleControls();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();                        
                    }                    
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor2_sId_248"));
                    }
                }

                // After the preparation step succeeds, the distance, status and profile values are
                // read again, so the range display reflects the new suppression.
                if (csr.JobType == CommJob.JobTypes.falseSignal.ToString()) //Falsesignal Jetzt durchführen
                {
                    if (csr.Success == 1)
                    {
                        // Navigation is released before the re-read is requested.
                        // updateVisibleControls therefore still sees the variable values from
                        // before that re-read.
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();                        
                        updateVisibleControls();
                        string message3 = "";
                        // This re-read leaves out DeviceUnit and uses "UploadNonSyncDyn" rather
                        // than "UploadNonSync".
                        string dyns3 = "Level_PhysicalDistanceAndHeightValues_Value1,Level_PhysicalDistanceAndHeightValues_Status1,ProfileStatus_Length,ProfileStatus_Mode";
                        if (dyns3 != "")
                        {
                            onAction("UploadNonSyncDyn", dyns3, ref message3);
                        }
                    }
                }

                // Only the final FalseSignal job ends the asynchronous action. Failures show the
                // message box and leave it open.
                if (csr.JobType == CommJob.JobTypes.falseSignal.ToString())
                {
                    if (csr.Success == 1)
                    {
                        // The asynchronous action is reported as finished only on success. A
                        // failed falseSignal job never calls onAsyncActionFinished here.
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor2_sId_248"));
                    }
                }

                // After a full upload, the dynamic values are read again only if the device is
                // still reachable.
                if (csr.JobType == CommJob.JobTypes.uploadGui.ToString()) // upload all 
                {
                    if (csr.Success == 1)
                    {                        
                        if (arg.Context.CommunicationPossible)
                        {
                            string message = "";
                            // Same list as the falseSignal re-read. DeviceUnit is not requested
                            // again after a full upload.
                            string dyns = "Level_PhysicalDistanceAndHeightValues_Value1,Level_PhysicalDistanceAndHeightValues_Status1,ProfileStatus_Length,ProfileStatus_Mode";
                            if (dyns != "")
                            {
                                onAction("UploadNonSync", dyns, ref message);
                            }
                        }
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor2_sId_248"));
                    }
                }
            }
            // "1" is returned for every message, whatever the job type or outcome.
            return "1";
        }
              
        public override bool StartAsynchronousAction()
        {
            // False tells the wizard this page starts no asynchronous action when it is entered.
            // Suppression starts only from the button.
            return false;
        }
        
        #region private member functions

        /// <summary>
        /// Makes three separate decisions in turn: which rows the covered id shows, what the status
        /// variable does to the measured distance and the decision list, and whether the
        /// current-suppression row appears. For example, covered 1 with decision 1 shows the
        /// measured distance and the decision list but hides the new-distance box. Decision 0 shows
        /// all three rows, and covered 0 hides all three.
        /// </summary>
        private void updateVisibleControls()
        {
            // Id 1 (the "nein" entry) is also the default set in initPage, so the distance rows
            // are visible when the page first opens.
            if (sgDropdownListCovered.CurrentValueId == 1)
            {
                sgTextBoxDistSensor.Visible = true;
                sgDropdownListDecision.Visible = true;
                sgTextBoxNewDistance.Visible = true;

                // The entered-distance box is shown only while the decision id is 0.
                // buttonNewFalseSignal_Click reads that box only for id 0 as well, so what is
                // visible and what is sent stay in step.
                if (sgDropdownListDecision.CurrentValueId == 1) //nein
                    sgTextBoxNewDistance.Visible = false;
                else
                    sgTextBoxNewDistance.Visible = true;
            }
            else
            {
                sgTextBoxDistSensor.Visible = false;
                sgDropdownListDecision.Visible = false;
                sgTextBoxNewDistance.Visible = false;
            }

            //no falsesignal needed anymore
            if (arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Status1").ValueInt == 0)
            {
                // Status 0 replaces the measured text with the formatted cached variable. That
                // overwrites a value CallbackMessage may have set, and the unit is left unchanged.
                sgTextBoxDistSensor.CurrentValue = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1"), arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName("Level_PhysicalDistanceAndHeightValues_Value1"), arg.Dictionary, 0, "");
            }
            else
            {
                // This runs after the visibility block, so in this call the new-distance box still
                // follows the earlier decision id. Enabled is set to false only here, so once a
                // non-zero status is seen the decision list stays disabled.
                sgDropdownListDecision.CurrentValueId = 0;
                sgDropdownListDecision.Enabled = false;
                sgTextBoxDistSensor.CurrentValue = "---";
            }

            //falsesignal on => show infotext           
            if ((arg.Variables.GetVariable("ProfileStatus_Mode").ValueInt != 0) && (arg.Variables.GetVariable("ProfileStatus_Length").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
            {
                // The suppression length is formatted from the cached variable. Its unit comes
                // from DeviceUnit, not from a unit code in a reply.
                string value = DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable("ProfileStatus_Length"), arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName("ProfileStatus_Length"), arg.Dictionary, 0, "");

                UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
                string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);
                sgTextBoxAktuell.CurrentValue = value;
                sgTextBoxAktuell.CurrentUnit = unit;
                sgTextBoxAktuell.Visible = true;
                pictInfoAktuell.Visible = true;
            }
            else
            {
                sgTextBoxAktuell.Visible = false;
                pictInfoAktuell.Visible = false;
            }
        }

         #endregion

        #region eventhandler
        private void sgDropdownListRun_ValueChanged(object sender, EventArgs e)
        {
            updateVisibleControls();
        }

        /// <summary>
        /// The progress indicator is redrawn on every resize, so it follows the page width.
        /// </summary>
        private void FalseSignalPage_Resize(object sender, EventArgs e)
        {
            showProgressStep();
        }

        private void sgDropdownListDecision_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateVisibleControls();
        }
        private void sgDropdownListCovered_ValueChanged(object sender, EventArgs e)
        {
            updateVisibleControls();
        }

        private void sgTextBoxDistSensor_ValueChanged(object sender, EventArgs e)
        {
        }
        private void sgDropdownListDecision_ValueChanged(object sender, EventArgs e)
        {
            updateVisibleControls();
        }
        private void sgTextBoxNewDistance_ValueChanged(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Chooses the suppression distance from the two list ids. Covered 1 with decision 0 sends
        /// the typed distance, so "1.25" in the box goes to DoubleParse. Covered 1 with decision 1
        /// sends the measured text, which can be "---". Covered 0 sends ProbeFlex_Length.
        /// </summary>
        private void buttonNewFalseSignal_Click(object sender, EventArgs e)
        {
            RequestEchoCurvesP3 reqEchoCurvesPost = new RequestEchoCurvesP3();
            reqEchoCurvesPost.FalseSignal = true;
            reqEchoCurvesPost.FalseSignalAction = 1;
            // Id 1 on the covered list is the "nein" entry, so this branch handles an uncovered
            // probe and takes the distance from the decision path.
            if (sgDropdownListCovered.CurrentValueId == 1)
            {
                // DoubleParse receives the raw text of the box. Whatever it returns for empty or
                // non-numeric input is sent unchanged.
                if (sgDropdownListDecision.CurrentValueId == 0) //falsche LevelDistance
                    reqEchoCurvesPost.FalseSignalFunctionDistance = DtmMethodsBase.DoubleParse(sgTextBoxNewDistance.CurrentValue);
                else
                    reqEchoCurvesPost.FalseSignalFunctionDistance = DtmMethodsBase.DoubleParse(sgTextBoxDistSensor.CurrentValue);
            }
            else
            {
                // When the probe is covered, the suppression range is the whole configured probe
                // length, not a measured or typed distance.
                reqEchoCurvesPost.FalseSignalFunctionDistance = arg.Variables.GetVariable("ProbeFlex_Length").ValueDbl;
            }
               
            // UnitCode always comes from DeviceUnit, even when the measured text was shown in the
            // unit code reported with the reading.
            reqEchoCurvesPost.UnitCode = arg.Variables.GetVariable("DeviceUnit").ValueInt;
               
            string message="";

            // The click itself does not block navigation. Completion is expected through a
            // falseSignal job in CallbackMessage, where success releases navigation and finishes
            // the action.
            onAction("FalseSignal", reqEchoCurvesPost.SerializeXml(), ref message);
        }
    }
}
