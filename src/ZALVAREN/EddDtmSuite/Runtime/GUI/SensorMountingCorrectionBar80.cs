/*
 * Runs one wizard page for a position correction of a pressure sensor, showing live measured and
 * static pressure values next to editable offset boxes. initPage picks one of three layouts from
 * device checks, binds the offset boxes to instance variables and, when the device is reachable,
 * uploads those variables while navigation is blocked. CallbackMessage handles the communication
 * results: uploads and automatic corrections release navigation, a correction writes its offsets
 * into the variables, and a one-shot timer then requests a single refresh of the live values.
 * Manual edits and correction results both set downloadRequired, which StartAsynchronousAction
 * checks before sending the instance data to the device. The fields holding parameter names are
 * filled in initPage and read later by the timer and the callback, so initPage must run before
 * either of them.
 */
using System.Resources;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.CommJob;

    /// <summary>
    /// Pressure Setup Assistant Page (compact)
    /// </summary>
    public class SensorMountingCorrectionBar80 : AssistentPageBase
    {
        /// <summary>
        /// Set by the three offset ValueChanged handlers and by a successful automatic correction.
        /// StartAsynchronousAction reads it to decide whether a download is needed.
        /// </summary>
        private bool downloadRequired = false;
        internal static int marginLeft = 30;
        private sgLabel sgLabelHeader;
        private sgTextBoxAssistent sgTextBoxOffset;
        /// <summary>
        /// Overwritten with the lock state from each ident job result that reaches CallbackMessage.
        /// </summary>
        private DeviceLockStates LockState = DeviceLockStates.parameterizationNotSIL;
        private ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private PictureGenerator pictGen;
        private sgNote sgNote1;
        private sgNote sgNote2;
        private PictureBox pictureBoxOffset;
        private Button buttonCalculation;
        private sgTextBoxAssistent sgTextBoxPhysicalValue;
        /// <summary>
        /// The names in this group are set in initPage. The timer joins them into the list of
        /// variables to read, and CallbackMessage uses parNameMW to find the measured value node.
        /// </summary>
        string parNameMW;
        string parNameMWUnit;
        string parNameMWStatus;
        string parNameStaticMW;
        string parNameStaticMWUnit;
        string parNameStaticMWStatus;
        /// <summary>
        /// Left disabled until a successful offset correction arms it. Its single tick requests the
        /// live values once and then turns it off again.
        /// </summary>
        private Timer timer1;
        private sgTextBoxAssistent sgTextBoxOffsetStaticPressure;
        private sgTextBoxAssistent sgTextBoxStaticPressureValue;
        private sgTextBoxAssistent sgTextBoxInterfaceOffset;

        /// <summary>
        /// constructor
        /// </summary>
        public SensorMountingCorrectionBar80()
        {
            // The designer layout must be built first, because the minimum size applies to the
            // finished page.
            InitializeComponent();
            this.minimumSize = new System.Drawing.Size(500, 300);
        }
        #region Wizard generated code

        /// <summary>
        /// Clean up all used ressources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds imageList1 and timer1, so both are released here on
            // an explicit dispose. The base class then releases its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize all parameters
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ResourceManager resources = new ResourceManager(typeof(SensorMountingCorrectionBar80));
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxOffset = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgNote2 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.pictureBoxOffset = new System.Windows.Forms.PictureBox();
            this.buttonCalculation = new System.Windows.Forms.Button();
            this.sgTextBoxPhysicalValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.sgTextBoxStaticPressureValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxOffsetStaticPressure = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxInterfaceOffset = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.panelPicture.SuspendLayout();

            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.sgTextBoxInterfaceOffset);
            this.panelPicture.Controls.Add(this.sgTextBoxOffsetStaticPressure);
            this.panelPicture.Controls.Add(this.sgTextBoxStaticPressureValue);
            this.panelPicture.Controls.Add(this.sgTextBoxPhysicalValue);
            this.panelPicture.Controls.Add(this.buttonCalculation);
            this.panelPicture.Controls.Add(this.sgNote1);
            this.panelPicture.Controls.Add(this.sgNote2);
            this.panelPicture.Controls.Add(this.sgTextBoxOffset);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.pictureBoxOffset);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(800, 544);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxOffset, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxOffset, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNote2, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNote1, 0);
            this.panelPicture.Controls.SetChildIndex(this.buttonCalculation, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPhysicalValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxStaticPressureValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxOffsetStaticPressure, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxInterfaceOffset, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 576);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(800, 16);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(800, 36);
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLabelHeader.Label = "Lagekorrektur";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(640, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgLabelHeader.TabIndex = 26;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;

            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // sgNote1
            // 
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNote1.Label = "Falls eine Lagekorrektur gewünscht wird, ...";
            this.sgNote1.Location = new System.Drawing.Point(8, 96);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(512, 48);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgNote1.TabIndex = 27;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgTextBoxOffset
            // 
            this.sgTextBoxOffset.CurrentUnit = "m";
            this.sgTextBoxOffset.CurrentValue = "";
            this.sgTextBoxOffset.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.timeTextEditSize;
            this.sgTextBoxOffset.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Automatic;
            this.sgTextBoxOffset.FormatInfo = ((short)(0));
            this.sgTextBoxOffset.HelpLink = null;
            this.sgTextBoxOffset.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgTextBoxOffset.Label = "Offset";
            this.sgTextBoxOffset.Location = new System.Drawing.Point(8, 248);
            this.sgTextBoxOffset.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgTextBoxOffset.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxOffset.Name = "sgTextBoxOffset";
            this.sgTextBoxOffset.Readonly = false;
            this.sgTextBoxOffset.Size = new System.Drawing.Size(512, 24);
            this.sgTextBoxOffset.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxOffset.TabIndex = 41;
            this.sgTextBoxOffset.ToolTip = null;
            this.sgTextBoxOffset.ToolTipStatus = null;
            this.sgTextBoxOffset.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxOffset.ValueChanged += new System.EventHandler(this.sgTextBoxOffset_ValueChanged);
            // 
            // sgNote2
            // 
            this.sgNote2.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
            this.sgNote2.HelpLink = null;
            this.sgNote2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNote2.Label = "Falls eine Lagekorrektur gewünscht wird, ...";
            this.sgNote2.Location = new System.Drawing.Point(8, 312);
            this.sgNote2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgNote2.MeasValueStatusSymbolInfo = "";
            this.sgNote2.Name = "sgNote2";
            this.sgNote2.Size = new System.Drawing.Size(512, 48);
            this.sgNote2.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgNote2.TabIndex = 42;
            this.sgNote2.ToolTip = null;
            this.sgNote2.ToolTipStatus = null;

            // 
            // pictureBoxOffset
            // 
            this.pictureBoxOffset.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOffset.Image")));
            this.pictureBoxOffset.Location = new System.Drawing.Point(496, 120);
            this.pictureBoxOffset.Name = "pictureBoxOffset";
            this.pictureBoxOffset.Size = new System.Drawing.Size(400, 192);
            this.pictureBoxOffset.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxOffset.TabIndex = 44;
            this.pictureBoxOffset.TabStop = false;
            // 
            // buttonCalculation
            // 
            this.buttonCalculation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCalculation.Location = new System.Drawing.Point(264, 368);
            this.buttonCalculation.Name = "buttonCalculation";
            this.buttonCalculation.Size = new System.Drawing.Size(160, 24);
            this.buttonCalculation.TabIndex = 45;
            this.buttonCalculation.Text = "Automatische Korrektur";
            this.buttonCalculation.Click += new System.EventHandler(this.buttonCalculation_Click);

            // 
            // sgTextBoxPhysicalValue
            // 
            this.sgTextBoxPhysicalValue.CurrentUnit = "";
            this.sgTextBoxPhysicalValue.CurrentValue = "";
            this.sgTextBoxPhysicalValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.timeTextEditSize;
            this.sgTextBoxPhysicalValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Automatic;
            this.sgTextBoxPhysicalValue.FormatInfo = ((short)(0));
            this.sgTextBoxPhysicalValue.HelpLink = null;
            this.sgTextBoxPhysicalValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgTextBoxPhysicalValue.Label = "Aktueller Messwert";
            this.sgTextBoxPhysicalValue.Location = new System.Drawing.Point(8, 184);
            this.sgTextBoxPhysicalValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgTextBoxPhysicalValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPhysicalValue.Name = "sgTextBoxPhysicalValue";
            this.sgTextBoxPhysicalValue.Readonly = false;
            this.sgTextBoxPhysicalValue.Size = new System.Drawing.Size(512, 24);
            this.sgTextBoxPhysicalValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxPhysicalValue.TabIndex = 46;
            this.sgTextBoxPhysicalValue.ToolTip = null;
            this.sgTextBoxPhysicalValue.ToolTipStatus = null;
            this.sgTextBoxPhysicalValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

            // 
            // sgTextBoxStaticPressureValue
            // 
            this.sgTextBoxStaticPressureValue.CurrentUnit = "";
            this.sgTextBoxStaticPressureValue.CurrentValue = "";
            this.sgTextBoxStaticPressureValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.timeTextEditSize;
            this.sgTextBoxStaticPressureValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Automatic;
            this.sgTextBoxStaticPressureValue.FormatInfo = ((short)(0));
            this.sgTextBoxStaticPressureValue.HelpLink = null;
            this.sgTextBoxStaticPressureValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgTextBoxStaticPressureValue.Label = "Aktueller statischer Druck";
            this.sgTextBoxStaticPressureValue.Location = new System.Drawing.Point(8, 152);
            this.sgTextBoxStaticPressureValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgTextBoxStaticPressureValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxStaticPressureValue.Name = "sgTextBoxStaticPressureValue";
            this.sgTextBoxStaticPressureValue.Readonly = false;
            this.sgTextBoxStaticPressureValue.Size = new System.Drawing.Size(512, 24);
            this.sgTextBoxStaticPressureValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxStaticPressureValue.TabIndex = 47;
            this.sgTextBoxStaticPressureValue.ToolTip = null;
            this.sgTextBoxStaticPressureValue.ToolTipStatus = null;
            this.sgTextBoxStaticPressureValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxOffsetStaticPressure
            // 
            this.sgTextBoxOffsetStaticPressure.CurrentUnit = "m";
            this.sgTextBoxOffsetStaticPressure.CurrentValue = "";
            this.sgTextBoxOffsetStaticPressure.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.timeTextEditSize;
            this.sgTextBoxOffsetStaticPressure.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Automatic;
            this.sgTextBoxOffsetStaticPressure.FormatInfo = ((short)(0));
            this.sgTextBoxOffsetStaticPressure.HelpLink = null;
            this.sgTextBoxOffsetStaticPressure.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgTextBoxOffsetStaticPressure.Label = "Offset Statischer Druck";
            this.sgTextBoxOffsetStaticPressure.Location = new System.Drawing.Point(8, 216);
            this.sgTextBoxOffsetStaticPressure.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgTextBoxOffsetStaticPressure.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxOffsetStaticPressure.Name = "sgTextBoxOffsetStaticPressure";
            this.sgTextBoxOffsetStaticPressure.Readonly = false;
            this.sgTextBoxOffsetStaticPressure.Size = new System.Drawing.Size(512, 24);
            this.sgTextBoxOffsetStaticPressure.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxOffsetStaticPressure.TabIndex = 48;
            this.sgTextBoxOffsetStaticPressure.ToolTip = null;
            this.sgTextBoxOffsetStaticPressure.ToolTipStatus = null;
            this.sgTextBoxOffsetStaticPressure.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxOffsetStaticPressure.ValueChanged += new System.EventHandler(this.sgTextBoxOffsetStaticPressure_ValueChanged);
            // 
            // sgTextBoxInterfaceOffset
            // 
            this.sgTextBoxInterfaceOffset.CurrentUnit = "bar";
            this.sgTextBoxInterfaceOffset.CurrentValue = "";
            this.sgTextBoxInterfaceOffset.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.timeTextEditSize;
            this.sgTextBoxInterfaceOffset.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Automatic;
            this.sgTextBoxInterfaceOffset.FormatInfo = ((short)(0));
            this.sgTextBoxInterfaceOffset.HelpLink = null;
            this.sgTextBoxInterfaceOffset.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgTextBoxInterfaceOffset.Label = "Offset";
            this.sgTextBoxInterfaceOffset.Location = new System.Drawing.Point(8, 280);
            this.sgTextBoxInterfaceOffset.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
            this.sgTextBoxInterfaceOffset.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxInterfaceOffset.Name = "sgTextBoxInterfaceOffset";
            this.sgTextBoxInterfaceOffset.Readonly = false;
            this.sgTextBoxInterfaceOffset.Size = new System.Drawing.Size(512, 24);
            this.sgTextBoxInterfaceOffset.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxInterfaceOffset.TabIndex = 49;
            this.sgTextBoxInterfaceOffset.ToolTip = null;
            this.sgTextBoxInterfaceOffset.ToolTipStatus = null;
            this.sgTextBoxInterfaceOffset.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxInterfaceOffset.ValueChanged += new System.EventHandler(this.sgTextBoxInterfaceOffset_ValueChanged);

            // 
            // SensorMountingCorrectionBar80
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "SensorMountingCorrectionBar80";
            this.Size = new System.Drawing.Size(800, 592);
            this.Resize += new System.EventHandler(this.SensorMountingCorrectionBar80_Resize);
            this.panelPicture.ResumeLayout(false);


        }

        #endregion

        /// <summary>
        /// Check function for page
        /// </summary>
        /// <returns></returns>
        public override bool ValidatePage()
        {
            // Always accepts the page and clears both navigation blocks, whatever the offset
            // values are.
            this.navigator.BlockStepForward = false;
            this.navigator.BlockStepBack = false;

            return true;
        }

        /// <summary>
        /// initialize page
        /// </summary>
        /// <returns></returns>
        protected override bool initPage()
        {
            // Shows the header, hides the edit strip and gives it zero height, so the picture
            // panel docked as Fill below takes the remaining space.
            this.labelHeader.Text = "Quick Setup VEGAFLEX 80 (Gerätekonfiguration)";
            panelHeader.Visible = true;
            panelHeader.BackColor = SystemColors.Control;
            panelEdit.Visible = false;

            panelPicture.Dock = DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            panelEdit.Height = 0;

            // Progress info needs the navigator's step data, so the navigator is cast to
            // SetupAssiNavigatorBar80; this page only works inside that navigator.
            InitProgressInfo(((SetupAssiNavigatorBar80)this.navigator).MaxStep, ((SetupAssiNavigatorBar80)this.navigator).CurrentStep, ((SetupAssiNavigatorBar80)this.navigator).CurrentPageInfo);
            // Draws the step indicator with the step data set on the line above.
            showProgressStep();
            // The German designer texts are only placeholders. Every label shown here is replaced
            // by a dictionary text looked up by key.
            sgLabelHeader.Label = arg.Dictionary.Text("11104");
            sgNote1.Label = arg.Dictionary.Text("4903");

            sgTextBoxPhysicalValue.Label = arg.Dictionary.Text("alex_sId_776"); 
            sgTextBoxStaticPressureValue.Label = arg.Dictionary.Text("alex_sId_130610_170240"); 
            sgTextBoxOffset.Label = arg.Dictionary.Text("4902"); 
            sgTextBoxOffsetStaticPressure.Label = arg.Dictionary.Text("Alex_sId_150319_142501");
            sgNote2.Label = arg.Dictionary.Text("4906"); 
            buttonCalculation.Text = arg.Dictionary.Text("alex_sId_130529_090630"); 
            // The function set is looked up by the context's function namespace and cast with as.
            // Every later check on this page calls into it.
            DtmLibrary.P3BarFunctions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as DtmLibrary.P3BarFunctions;
            // The active application is stored as an integer variable and cast to the enum. It is
            // used only to choose where the pressure-unit offset box sits.
            DtmLibrary.P3BarFunctions.Application application = (DtmLibrary.P3BarFunctions.Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;

            // The name of the measured value variable and its status name depend on the device, so
            // the function set supplies them. The unit name is fixed.
            parNameMW = functions.GetParNameMWPhysicalValue(arg);
            parNameMWUnit = "DeviceUnits_PhysicalValueUnit";
            parNameMWStatus = functions.GetParNameMWPhysicalValueStatus(arg);
            // The static pressure value, unit and status always use these fixed variable names.
            parNameStaticMW = "SensorStaticPressureValue_Value";
            parNameStaticMWUnit = "SensorStaticPressureValue_Unit";
            parNameStaticMWStatus = "SensorStaticPressureValue_Status";
            // Three layouts follow. With the density-compensated height offset shown, only the
            // second note and the calculation button stay visible. With revision 2 and a Dif or
            // ElDif device, all offset and static pressure boxes are bound. Otherwise only the
            // customer offset is bound, and the static pressure boxes are hidden.
            if (functions.OffsetDensityCompensatedHeightVisible(arg))
            {
                this.sgNote1.Visible = false;
                this.sgTextBoxStaticPressureValue.Visible = false;
                this.sgTextBoxPhysicalValue.Visible = false;
                this.sgTextBoxOffsetStaticPressure.Visible = false;
                this.sgTextBoxOffset.Visible = false;
                this.sgTextBoxInterfaceOffset.Visible = false;
                // The second note takes the first note's place. The button goes 56 px below it,
                // which is the note's 48 px height plus an 8 px gap.
                this.sgNote2.Top = this.sgNote1.Top;
                this.buttonCalculation.Top = this.sgNote2.Top + 56;
            }
            else if (functions.IsBarRevision2(arg) && functions.IsDifOrEldif(arg))
            {
                // Initialize binds each box to the instance variable of that name, and UpdateValue
                // in updateControls later shows the variable's value.
                sgTextBoxOffset.Initialize("OffsetCustomer_Value", arg);
                this.sgTextBoxStaticPressureValue.Visible = true;
                sgTextBoxOffsetStaticPressure.Initialize("OffsetStaticPressure_Value", arg);
                sgTextBoxInterfaceOffset.Initialize("OffsetCustomerInPressureUnit_Value", arg);
                // For gas pressure the pressure-unit offset takes the row of the metre offset, so
                // both sit at the same spot.
                if (application == DtmLibrary.P3BarFunctions.Application.Pressure)
                    this.sgTextBoxInterfaceOffset.Top =this.sgTextBoxOffset.Top; 
            }
            else
            {
                // Only the customer offset in metres is bound here. The three static and
                // pressure-unit boxes stay unbound and hidden.
                sgTextBoxOffset.Initialize("OffsetCustomer_Value", arg);
                this.sgTextBoxStaticPressureValue.Visible = false;
                this.sgTextBoxOffsetStaticPressure.Visible = false;
                this.sgTextBoxInterfaceOffset.Visible = false;
                // The measured value moves up into the hidden static pressure row, and the offset
                // follows 8 px below it. With a 24 px box height that is 152 + 24 + 8 = 184.
                this.sgTextBoxPhysicalValue.Top = this.sgTextBoxStaticPressureValue.Top;
                this.sgTextBoxOffset.Top = this.sgTextBoxPhysicalValue.Top + this.sgTextBoxPhysicalValue.Height+8;
            }
            // Visibility of the automatic correction is set after the layout branches, so it
            // overrides the density branch for the button and the second note.
            bool visible = functions.PressureOffsetCalculationVisible(arg);
            // If the calculation is not available, both the second note and the button are hidden
            // in every layout.
            this.buttonCalculation.Visible = visible;
            this.sgNote2.Visible = visible;
            // The boxes show the values held before the upload. After a successful upload,
            // CallbackMessage calls updateControls again to show the device values.
            updateControls();
            showInfo();
            // Without communication no upload is started and navigation stays unblocked.
            if (arg.Context.CommunicationPossible)
            {
                // Left empty; the result of the upload call is not read here.
                string resultType = "";
                string varNames = "";
                // The names uploaded must match the variables bound in the layout above: three for
                // revision 2 Dif/ElDif, one otherwise.
                if (functions.IsBarRevision2(arg) && functions.IsDifOrEldif(arg))
                    varNames = "OffsetCustomer_Value,OffsetCustomerInPressureUnit_Value,OffsetStaticPressure_Value";
                else
                    varNames = "OffsetCustomer_Value";
                // The same namespace lookup is made again, this time cast to P3Functions, which
                // provides the parameter list filter.
                DtmLibrary.P3Functions p3Functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as DtmLibrary.P3Functions;
                // The list is filtered through ParameterListForPage before upload.
                varNames = p3Functions.ParameterListForPage(varNames, arg.Variables, arg.ParameterList, true);
                // Navigation is blocked before the non-synchronous upload starts, so the user
                // cannot leave the page while it runs.
                this.navigator.BlockStepForward = true;
                this.navigator.BlockStepBack = true;
                this.onDataChanged();
                // Navigation is released again in CallbackMessage, in the uploadGuiNonSync branch,
                // whether the upload succeeds or fails.
                this.onAction("UploadNonSync", varNames, ref resultType);
            }
            // Returns true in every case, including when no upload was started.
            return true;
        }

        /// <summary>
        /// Event handler for callback. The core application calls it when
        /// downloading of instance data or a communication event is finished.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Results arrive as CommServiceResult. Each job type is handled independently, and the
            // method always returns "1".
            if (messageData is CommServiceResult)
            {
                // Several of the checks below can match the same result. They run one after
                // another, not as alternatives.
                CommServiceResult csr = messageData as CommServiceResult;
                // Dynamic value results answer the UpdateDynValues request sent from timer1_Tick.
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    // The dynamic values arrive as an XML element whose DynVal children carry a
                    // name attribute.
                    System.Xml.XmlElement devStat = (csr.SpecificData as CsrDynValues).GetDynValues();
                    if (devStat != null)
                    {
                        // The measured value is looked up by the parameter name resolved in
                        // initPage. If no node is found, "---" is shown instead of a stale value.
                        System.Xml.XmlElement xNd = (System.Xml.XmlElement)devStat.SelectSingleNode("DynVal[@name=\"" + parNameMW + "\"]");
                        if (xNd != null)
                        {
                            // The value is shown as the device's formatted string together with
                            // the unit string from the same node.
                            sgTextBoxPhysicalValue.CurrentValue = xNd.GetAttribute("valueStrFm");
                            string unitStr = xNd.GetAttribute("unitStr");
                            sgTextBoxPhysicalValue.CurrentUnit = unitStr;
                        }
                        else
                            sgTextBoxPhysicalValue.CurrentValue = "---";

                        // The static pressure node is looked up by its fixed variable name rather
                        // than by parNameStaticMW.
                        xNd = (System.Xml.XmlElement)devStat.SelectSingleNode("DynVal[@name=\"SensorStaticPressureValue_Value\"]");
                        if (xNd != null)
                        {
                            sgTextBoxStaticPressureValue.CurrentValue = xNd.GetAttribute("valueStrFm");
                            string unitStr = xNd.GetAttribute("unitStr");
                            sgTextBoxStaticPressureValue.CurrentUnit = unitStr;
                        }
                        else
                            sgTextBoxStaticPressureValue.CurrentValue = "---";
                    }
                }
                // Ident results only update LockState; no control is changed.
                if (csr.JobType == CommJob.JobTypes.ident.ToString())
                {
                    CsrDeviceIdent specificData = csr.SpecificData as CsrDeviceIdent;
                    LockState = (DeviceLockStates)specificData.LockState;
                }
                // The upload result releases navigation, whether the upload succeeded or not.
                if (csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    // Success is reported as the integer 1. Any other value counts as a failure
                    // and shows the localized message.
                    if (csr.Success == 1)
                    {
                        this.updateControls();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                    }
                    else
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("chris_sId_248"));
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                    }
                }
                // After a successful offset write, a one-shot timer triggers a single refresh of
                // the live values one second later.
                if (csr.JobType == CommJob.JobTypes.offsetCorrectionBarP3.ToString())
                {
                    if (csr.Success == 1)
                    {
                        this.updateControls();
                        // The interval is 1000 ms. Enabling the timer restarts it, so a second
                        // success before the tick still causes only one refresh.
                        timer1.Interval = 1000;
                        timer1.Enabled = true;
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                    }
                }
                // A download result ends the action started by StartAsynchronousAction. Only
                // success reports completion to the base class; a failure shows a message.
                if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (csr.Success == 1)
                    {
                        base.onAsyncActionFinished(true);
                    }
                    else
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("chris_sId_248"));
                    }
                }
                // The correction result is a ';'-separated string. The first part is the offset,
                // and an optional second part is the static pressure offset. For example,
                // "0.12;0.03" sets both, while "0.12" sets only the offset.
                if (csr.JobType == CommJob.JobTypes.offsetCorrectionBarP3.ToString())
                {
                    if (csr.Success == 1)
                    {
                        // This branch runs after the earlier offsetCorrectionBarP3 check for the
                        // same result, so the timer is already armed when the values are taken
                        // over here.
                        DtmLibrary.P3BarFunctions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as DtmLibrary.P3BarFunctions;
                        DtmLibrary.P3BarFunctions.Application application = (DtmLibrary.P3BarFunctions.Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
                        if (!functions.OffsetDensityCompensatedHeightVisible(arg))
                        {
                            // SpecificData is cast directly to string, so this branch expects the
                            // correction job to deliver its result as text.
                            string res = (string)csr.SpecificData;
                            string[] values = res.Split(';');
                            // The first value goes to the metre offset when that is visible, and
                            // otherwise to the offset in pressure units.
                            if (functions.OffsetCustomerValueVisible(arg))
                            {
                                arg.Variables.GetVariable("OffsetCustomer_Value").ValueStr = values[0];
                                // Marking the variables validModified flags them as changed by
                                // the DTM; downloadRequired then makes the page send them on
                                // leaving.
                                arg.Variables.GetVariable("OffsetCustomer_Value").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                            else
                            {
                                arg.Variables.GetVariable("OffsetCustomerInPressureUnit_Value").ValueStr = values[0];
                                arg.Variables.GetVariable("OffsetCustomerInPressureUnit_Value").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                            // A second part is taken only if one is present. Any further parts are
                            // ignored.
                            if (values.Length > 1)
                            {
                                arg.Variables.GetVariable("OffsetStaticPressure_Value").ValueStr = values[1];
                                arg.Variables.GetVariable("OffsetStaticPressure_Value").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                            }
                            // Setting the flag makes leaving the page start a download of the
                            // corrected values even when the user typed nothing.
                            this.downloadRequired = true;
                            // OnParameterChanged reports the changed variables, and updateControls
                            // shows the new values in the bound boxes.
                            this.OnParameterChanged();
                            this.updateControls();
                        }
                        // Navigation is released on success even in the density-compensated
                        // layout, where no values are taken over. On failure it stays blocked.
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        this.onDataChanged();
                   }
                    else
                    {
                        // A failed correction shows its own message and leaves both navigation
                        // blocks set by buttonCalculation_Click in place.
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("alex_sId_130829_160526"));
                    }
                }
            }
            // The return value does not depend on the message type or on whether any branch
            // matched.
            return "1";
        }

        /// <summary>
        /// Event handler for executing actions out of this page.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // Stays empty when no download is started, so the result below is then false.
            string actionResult = "";

            			// A download starts only if an offset changed, either by hand or by the
            			// automatic correction, and the device is reachable. Only stepping back is
            			// blocked while it runs.
            			if (this.downloadRequired && arg.Context.CommunicationPossible)
            			{
						this.navigator.BlockStepBack = true;
            				this.onDataChanged();
            				// The request holds the serialized instance data and is serialized
            				// itself before it is passed to the Download action.
            				DtmLibrary.DownloadRequestInfo dta = new DtmLibrary.DownloadRequestInfo();
		    		// The whole instance data is serialized, but with DownloadAll false.
		    		dta.InstanceDataXml = arg.Variables.Serialize();
		    		dta.DownloadAll = false;
            			dta.SynchronizedMode = false;
                        this.onAction("Download", dta.Serialize(), ref actionResult);
            			}
            // The result is true only if a download was started and the action returned "1". With
            // nothing to download it is false.
            return actionResult == "1";
        }

        private void updateControls()
        {
            // The application value read below is not used in this method.
            DtmLibrary.P3BarFunctions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as DtmLibrary.P3BarFunctions;
            DtmLibrary.P3BarFunctions.Application application = (DtmLibrary.P3BarFunctions.Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // In the density-compensated layout the offset boxes are hidden and nothing is
            // refreshed.
            if (functions.OffsetDensityCompensatedHeightVisible(arg))
            {
            }
            else
            {
                // The metre offset box is refreshed in both of the remaining layouts, because
                // initPage binds it in each of them.
                sgTextBoxOffset.UpdateValue();
                // The static pressure and pressure-unit offsets are refreshed only for revision 2
                // Dif or ElDif devices.
                if (functions.IsBarRevision2(arg) && functions.IsDifOrEldif(arg))
                {
                    sgTextBoxOffsetStaticPressure.UpdateValue();
                    sgTextBoxInterfaceOffset.UpdateValue();
                }
                // Live value boxes are made read-only here because the designer leaves them
                // editable.
                this.sgTextBoxPhysicalValue.Readonly = true;
                this.sgTextBoxStaticPressureValue.Readonly = true;
            }
        }

        private void showInfo()
        {
            // The picture is rebuilt from the current variables each time this is called.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorOffsetBar80");
            // Bitmaps are loaded from the Bitmaps folder under the DTM path. The generator
            // receives the current variables and dictionary, so the picture follows the device
            // configuration.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            // The picture is requested with an empty argument and replaces the designer image.
            pictureBoxOffset.Image = pictGen.GetPicture("");
        }
        private void sgTextBoxOffset_ValueChanged(object sender, System.EventArgs e)
        {
            // The box's own OnValueChanged runs first and handles the edit; the flag is set after
            // it.
            sgTextBoxOffset.OnValueChanged();
            // Any manual edit marks the page for download when the wizard moves on.
            downloadRequired = true;
        }

        private void SensorMountingCorrectionBar80_Resize(object sender, System.EventArgs e)
        {
            // The progress step is drawn again on every resize so that it fits the new page width.
            this.showProgressStep();
        }

        private void buttonCalculation_Click(object sender, System.EventArgs e)
        {
            // Both directions are blocked until the correction result arrives in CallbackMessage.
            this.navigator.BlockStepForward = true;
            this.navigator.BlockStepBack = true;
            this.onDataChanged();
            string resultType = "";
            // The action starts with an empty argument. Its result comes back to CallbackMessage
            // as an offsetCorrectionBarP3 job.
            this.onAction("OffsetCorrectionBarP3", "", ref resultType);
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            string resultType = "";
            // The unit and status are read together with the value, and the static pressure triple
            // is added only when static pressure is visible.
            string varNames = parNameMW + "," + parNameMWUnit + "," + parNameMWStatus;
            DtmLibrary.P3BarFunctions functions = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as DtmLibrary.P3BarFunctions;
            if (functions.StaticPressureVisible(arg))
                varNames += "," + parNameStaticMW + "," + parNameStaticMWUnit + "," + parNameStaticMWStatus;
            // The values come back to CallbackMessage as a dynamicValues job, which fills the two
            // live value boxes.
            this.onAction("UpdateDynValues", varNames, ref resultType);
            // The timer is disabled after the first tick, so each successful offset write causes
            // exactly one read.
            timer1.Enabled = false;
        }
        /// <summary>
        /// Same pattern as the metre offset handler: the box processes the edit, then the page is
        /// marked for download.
        /// </summary>
        private void sgTextBoxOffsetStaticPressure_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxOffsetStaticPressure.OnValueChanged();
            downloadRequired = true;
        }
        /// <summary>
        /// Edits to the pressure-unit offset also mark the page for download.
        /// </summary>
        private void sgTextBoxInterfaceOffset_ValueChanged(object sender, System.EventArgs e)
        {
            sgTextBoxInterfaceOffset.OnValueChanged();
            downloadRequired = true;
        }

    }
}
