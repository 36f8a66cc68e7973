/*
 * Shows one page of a linearization assistant where the user picks a scaling unit and format and,
 * in mode 3, the physical values that 0 % and 100 % correspond to. initPage loads adjustment,
 * scale, vessel and LinTabX/LinTabY table data from the instance variables into a
 * LinTabManagerBar. It then fills the two dropdowns and shows the stored scale values with as many
 * decimals as the format id. The ValueChanged handlers keep ltm in step with the controls, and
 * unit and format also go straight back to the variables. ValidatePage hands ltm to
 * SaveLinTabManager, and the handlers rely on func and ltm, which are set only in initPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LinAssiScalingBar80 : AssistentPageBase
    {
        /// <summary>
        /// Holds the percent table, adjustment heights, scale values and unit and format ids. It is
        /// built in initPage and saved in ValidatePage, and it stays null until initPage runs.
        /// </summary>
        private LinTabManagerBar ltm = null;
        /// <summary>
        /// Read from the LinAssistentMode variable and used only by the switch in initPage.
        /// </summary>
        int linearizationMode = 0;
        /// <summary>
        /// Replaced with a new generator on each showInfo call and used there to render the page
        /// picture.
        /// </summary>
        PictureGenerator pictGen = null;
        private Label labelInfo;
        private sgControls.sgTextBox sgTextBoxScaleMax;
        private sgControls.sgTextBox sgTextBoxScaleMin;
        private sgControls.sgDropdownList sgScalingUnit;
        private sgControls.sgDropdownList sgScalingFormat;
        private sgControls.sgNote sgNoteInfo;
        private System.Windows.Forms.PictureBox pictureArea;
        /// <summary>
        /// Resolved from the context's function namespace in initPage; it supplies the
        /// device-specific parameter names for scale, unit and format.
        /// </summary>
        P3BarFunctions func = null;

        public LinAssiScalingBar80()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The panels, header label and progress bar are not declared in this class, so they come
        /// from AssistentPageBase; this code adds the page's own controls to them and wires the
        /// four ValueChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssiScalingBar80));
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.sgScalingUnit = new sgControls.sgDropdownList();
            this.sgScalingFormat = new sgControls.sgDropdownList();
            this.sgTextBoxScaleMax = new sgControls.sgTextBox();
            this.sgTextBoxScaleMin = new sgControls.sgTextBox();
            this.sgNoteInfo = new sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(696, 200);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxScaleMin);
            this.panelEdit.Controls.Add(this.sgTextBoxScaleMax);
            this.panelEdit.Controls.Add(this.sgScalingFormat);
            this.panelEdit.Controls.Add(this.sgScalingUnit);
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(696, 280);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Image = ((System.Drawing.Image)(resources.GetObject("pictureArea.Image")));
            this.pictureArea.Location = new System.Drawing.Point(0, 36);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(696, 164);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 5;
            this.pictureArea.TabStop = false;
            // 
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(16, 16);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(640, 48);
            this.labelInfo.TabIndex = 50;
            // 
            // sgScalingUnit
            // 
            this.sgScalingUnit.CurrentValue = null;
            this.sgScalingUnit.CurrentValueId = -1;
            this.sgScalingUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgScalingUnit.HelpLink = null;
            this.sgScalingUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgScalingUnit.Label = "Skalierungseinheit";
            this.sgScalingUnit.Location = new System.Drawing.Point(16, 80);
            this.sgScalingUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgScalingUnit.MeasValueStatusSymbolInfo = "";
            this.sgScalingUnit.Name = "sgScalingUnit";
            this.sgScalingUnit.Size = new System.Drawing.Size(600, 24);
            this.sgScalingUnit.Sorted = false;
            this.sgScalingUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgScalingUnit.TabIndex = 51;
            this.sgScalingUnit.ToolTip = null;
            this.sgScalingUnit.ToolTipStatus = null;
            this.sgScalingUnit.ValueChanged += new System.EventHandler(this.sgScalingUnit_ValueChanged);
            // 
            // sgScalingFormat
            // 
            this.sgScalingFormat.CurrentValue = null;
            this.sgScalingFormat.CurrentValueId = -1;
            this.sgScalingFormat.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgScalingFormat.HelpLink = null;
            this.sgScalingFormat.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgScalingFormat.Label = "Skalierungsformat";
            this.sgScalingFormat.Location = new System.Drawing.Point(16, 112);
            this.sgScalingFormat.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgScalingFormat.MeasValueStatusSymbolInfo = "";
            this.sgScalingFormat.Name = "sgScalingFormat";
            this.sgScalingFormat.Size = new System.Drawing.Size(600, 24);
            this.sgScalingFormat.Sorted = false;
            this.sgScalingFormat.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgScalingFormat.TabIndex = 52;
            this.sgScalingFormat.ToolTip = null;
            this.sgScalingFormat.ToolTipStatus = null;
            this.sgScalingFormat.ValueChanged += new System.EventHandler(this.sgScalingFormat_ValueChanged);
            // 
            // sgTextBoxScaleMax
            // 
            this.sgTextBoxScaleMax.CurrentUnit = "";
            this.sgTextBoxScaleMax.CurrentValue = null;
            this.sgTextBoxScaleMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgTextBoxScaleMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxScaleMax.FormatInfo = 0;
            this.sgTextBoxScaleMax.HelpLink = null;
            this.sgTextBoxScaleMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgTextBoxScaleMax.Label = "100 % entspricht";
            this.sgTextBoxScaleMax.Location = new System.Drawing.Point(16, 144);
            this.sgTextBoxScaleMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxScaleMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxScaleMax.Name = "sgTextBoxScaleMax";
            this.sgTextBoxScaleMax.Readonly = false;
            this.sgTextBoxScaleMax.Size = new System.Drawing.Size(600, 24);
            this.sgTextBoxScaleMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextBoxScaleMax.TabIndex = 53;
            this.sgTextBoxScaleMax.ToolTip = null;
            this.sgTextBoxScaleMax.ToolTipStatus = null;
            this.sgTextBoxScaleMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxScaleMax.ValueChanged += new System.EventHandler(this.sgTextBoxScaleMax_ValueChanged);
            // 
            // sgTextBoxScaleMin
            // 
            this.sgTextBoxScaleMin.CurrentUnit = "";
            this.sgTextBoxScaleMin.CurrentValue = null;
            this.sgTextBoxScaleMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgTextBoxScaleMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxScaleMin.FormatInfo = 0;
            this.sgTextBoxScaleMin.HelpLink = null;
            this.sgTextBoxScaleMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgTextBoxScaleMin.Label = "0 % entspricht";
            this.sgTextBoxScaleMin.Location = new System.Drawing.Point(16, 176);
            this.sgTextBoxScaleMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxScaleMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxScaleMin.Name = "sgTextBoxScaleMin";
            this.sgTextBoxScaleMin.Readonly = false;
            this.sgTextBoxScaleMin.Size = new System.Drawing.Size(600, 24);
            this.sgTextBoxScaleMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextBoxScaleMin.TabIndex = 54;
            this.sgTextBoxScaleMin.ToolTip = null;
            this.sgTextBoxScaleMin.ToolTipStatus = null;
            this.sgTextBoxScaleMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxScaleMin.ValueChanged += new System.EventHandler(this.sgTextBoxScaleMin_ValueChanged);
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Default;
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NoIndent;
            this.sgNoteInfo.Label = "Die gewählte Skalierungseinheit...";
            this.sgNoteInfo.Location = new System.Drawing.Point(16, 216);
            this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(640, 56);
            this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgNoteInfo.TabIndex = 55;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // LinAssiScalingBar80
            // 
            this.Name = "LinAssiScalingBar80";
            this.Size = new System.Drawing.Size(696, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        protected override bool initPage()
        {
            // The page asks for 730 x 512 although the designer size is 696 x 512.
            this.minimumSize = new System.Drawing.Size(730, 512);
            // The explicit cast throws InvalidCastException if the namespace yields a functions
            // object of another type.
            func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            UnitList unitList = func.GetUnitList(this.arg);
            this.ltm = new LinTabManagerBar();
            string current;
            SelectionList availableScalingUnits;
            SelectionList availableScalingFormats;

            double minAdjPercent = 0;
            double maxAdjPercent = 100;

            // read linearization data
            InstanceVariables variables = arg.Variables;
            this.linearizationMode = arg.Variables.GetVariable("LinAssistentMode").ValueInt;

            // Converts the stored physical adjustment into percent heights. The 0 and 100 defaults
            // go in by ref and are overwritten with the result.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(variables.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, variables.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl, variables.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, variables.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl, ref minAdjPercent, ref maxAdjPercent);
            // The normalized percentages become the adjustment heights for 0 % and 100 %, narrowed
            // to float.
            this.ltm.AdjHeight0 = (float)minAdjPercent;
            this.ltm.AdjHeight100 = (float)maxAdjPercent;
            // Scale values are read through device-specific parameter names and narrowed from
            // double to float.
            this.ltm.Scale0 = (float)variables.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
            this.ltm.Scale100 = (float)variables.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
            this.ltm.SocketH = (float)variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            this.ltm.VesselH = (float)variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

            // Both are integer ids; the format id doubles as the number of decimals shown in the
            // scale boxes.
            this.ltm.ScalingUnit = variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            this.ltm.ScalingFormat = variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

            // Both casts assume the variables are arrays; LinTabX alone sets the loop length.
            InstanceVariableArray xValues = (InstanceVariableArray)variables.GetVariable("LinTabX");
            InstanceVariableArray yValues = (InstanceVariableArray)variables.GetVariable("LinTabY");

            // The table is filled by index, so point i of ltm matches entry i of LinTabX and
            // LinTabY.
            for (int i = 0; i < xValues.Variables.Count; i++)
            {
                float xValue = (float)xValues.Variables[i].ValueDbl;
                float yValue = (float)yValues.Variables[i].ValueDbl;
                this.ltm.InitPercentTablePoint(
                    xValue,
                    yValue,
                    i
                );
                // The point with x at or above 100 % is still stored before the loop stops, so it
                // ends the table. Later entries are ignored. yValues must have at least as many
                // entries as xValues.
                if (xValue >= 100)
                    break;
            }


            // In any mode other than 2 or 3, the designer visibility and label texts stay as they
            // are.
            switch (this.linearizationMode)
            {
                // Mode 3 lets the user type both scale values, so the boxes show and the note
                // hides.
                case 3:
                    this.labelInfo.Text = arg.Dictionary.Text("jonas_sId_130321_152024");
                    this.sgTextBoxScaleMax.Visible = true;
                    this.sgTextBoxScaleMin.Visible = true;
                    this.sgNoteInfo.Visible = false;
                    break;
                // Mode 2 hides both scale boxes and shows the note with its own dictionary text
                // instead.
                case 2:
                    this.labelInfo.Text = arg.Dictionary.Text("jonas_sId_130322_090053");
                    this.sgNoteInfo.Label = arg.Dictionary.Text("jonas_sId_130322_090234");
                    this.sgTextBoxScaleMax.Visible = false;
                    this.sgTextBoxScaleMin.Visible = false;
                    this.sgNoteInfo.Visible = true;
                    // Moves the note up under the format list to take the space of the hidden 0 %
                    // and 100 % boxes.
                    this.sgNoteInfo.Top = this.sgScalingFormat.Top + this.sgScalingFormat.Height + 16;
                    break;
            }

            // These labels are set in every mode and replace the designer labels.
            this.sgScalingUnit.Label = arg.Dictionary.Text("peter_sId_259");
            this.sgScalingFormat.Label = arg.Dictionary.Text("peter_sId_260");
            this.sgTextBoxScaleMax.Label = arg.Dictionary.Text("e14");
            this.sgTextBoxScaleMin.Label = arg.Dictionary.Text("e15");


            // Takes the current unit as a label text, not an id, so that it can be selected once
            // the list is filled.
            current = unitList.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);
            // Unit groups are added in the order 2, 1, 5, and this order is the order of the
            // dropdown entries.
            availableScalingUnits = func.ScalingUnitsList(arg, 2);
            // Each item adds its numeric id with its label; CurrentValueId later returns this id,
            // which the handler writes to the unit variable.
            foreach (SelctionListItem listitem in availableScalingUnits.Items)
            {
                this.sgScalingUnit.Add(listitem.NumValue, listitem.Label);
            }

            availableScalingUnits = func.ScalingUnitsList(arg, 1);
            foreach (SelctionListItem listitem in availableScalingUnits.Items)
            {
                this.sgScalingUnit.Add(listitem.NumValue, listitem.Label);
            }

             availableScalingUnits = func.ScalingUnitsList(arg, 5);
            foreach (SelctionListItem listitem in availableScalingUnits.Items)
            {
                this.sgScalingUnit.Add(listitem.NumValue, listitem.Label);
            }

            // Must come after all groups are added, or the stored unit is not in the list to
            // select.
            this.sgScalingUnit.CurrentValue = current;

            // Format items are added in the order the functions object returns them, each with its
            // numeric id.
            availableScalingFormats = func.SkalierungFormat(arg);
            foreach (SelctionListItem listitem in availableScalingFormats.Items)
            {
                this.sgScalingFormat.Add(listitem.NumValue, listitem.Label);
            }
            // Sets the format before fString is built, because the decimals are read back from the
            // control.
            this.sgScalingFormat.CurrentValueId = this.ltm.ScalingFormat;
            // Builds a custom format with one zero per decimal. A format id of 2 gives "0.00", so
            // 12.345 shows as "12.35". An id of 0 gives "0." and shows no decimals. A negative id
            // makes the string constructor throw.
            string fString = "0." + new string('0', sgScalingFormat.CurrentValueId);
            this.sgTextBoxScaleMax.CurrentValue = ltm.Scale100.ToString(fString);
            this.sgTextBoxScaleMin.CurrentValue = ltm.Scale0.ToString(fString);

            // The boxes take the selected unit's label as their unit text.
            this.sgTextBoxScaleMax.CurrentUnit = this.sgScalingUnit.CurrentValue;
            this.sgTextBoxScaleMin.CurrentUnit = this.sgScalingUnit.CurrentValue;


            // Runs last, after all controls are filled.
            showInfo();
            return (true);
        }

        /// <summary>
        /// No range or order check is made here, so a 0 % value above the 100 % value is saved as
        /// it stands.
        /// </summary>
        public override bool ValidatePage()
        {
            // save edited values (the manager objects) to variables for writing upon sensor
            func.SaveLinTabManager(arg, ltm);
            return (true); // return true if page validation is ok
        }

        /// <summary>
        /// messageData is not read either.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Every message type gets the same answer.
            return "1";
        }

        /// <summary>
        /// Loads a fixed page picture from the Bitmaps folder under the DTM path; the empty name
        /// passed to the generator calls is used as it stands.
        /// </summary>
        void showInfo()
        {
            // show information for this page
            P3BarFunctions func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            this.pictGen = PictureGenerator.GetPictureGenerator("");
            this.pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            // The picture name is relative to the Bitmaps folder given in Initialize, so
            // Initialize must come first.
            this.pictGen.PictureName = @"Pages\PgXX_SKLNG.png";
            this.pictureArea.Image = this.pictGen.GetPicture("");

        }

        private void sgScalingUnit_ValueChanged(object sender, EventArgs e)
        {
            // Unit and format are written to the variables and marked as changed offline right
            // away. The 0 % and 100 % values only reach ltm and are saved in ValidatePage.
            ltm.ScalingUnit = this.sgScalingUnit.CurrentValueId;
            arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt = this.sgScalingUnit.CurrentValueId;
            arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).SetOfflineChanged();
            // Only HART devices get the unit group selection updated as well.
            if (func.IsHart(arg))
                func.SetScalingUnitGroupSel(arg);
            // Only the unit text in the boxes follows the new selection; their numbers are kept
            // and not converted.
            this.sgTextBoxScaleMax.CurrentUnit = this.sgScalingUnit.CurrentValue;
            this.sgTextBoxScaleMin.CurrentUnit = this.sgScalingUnit.CurrentValue;
        }

        private void sgScalingFormat_ValueChanged(object sender, EventArgs e)
        {
            // Same write-and-mark steps as for the unit, but without the HART group update.
            ltm.ScalingFormat = this.sgScalingFormat.CurrentValueId;
            arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt = this.sgScalingFormat.CurrentValueId;
            arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).SetOfflineChanged();
            // Both values are parsed from the text boxes with the current culture. Text that is
            // empty or not a number throws here. The values are then shown again with the new
            // number of decimals.
            double scale100 = double.Parse(this.sgTextBoxScaleMax.CurrentValue);
            double scale0 = double.Parse(this.sgTextBoxScaleMin.CurrentValue);
            // Same rule as in initPage: an id of 3 gives "0.000", so a value of 1.5 shows as
            // "1.500".
            string fString = "0." + new string('0', this.sgScalingFormat.CurrentValueId);
            this.sgTextBoxScaleMax.CurrentValue = scale100.ToString(fString);
            this.sgTextBoxScaleMin.CurrentValue = scale0.ToString(fString);
        }

        /// <summary>
        /// Parsed as float, so a value like 123456.789 keeps only about seven significant digits in
        /// ltm, giving about 123456.8.
        /// </summary>
        private void sgTextBoxScaleMax_ValueChanged(object sender, EventArgs e)
        {
            // Throws if the text is not a number in the current culture.
            ltm.Scale100 = float.Parse(this.sgTextBoxScaleMax.CurrentValue);
        }

        /// <summary>
        /// Same parse and float precision as for the 100 % value.
        /// </summary>
        private void sgTextBoxScaleMin_ValueChanged(object sender, EventArgs e)
        {
            // Throws if the text is not a number in the current culture.
            ltm.Scale0 = float.Parse(this.sgTextBoxScaleMin.CurrentValue);
        }

    }
}
