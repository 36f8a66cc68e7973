/*
 * A wizard page where the user enters two distances, one for the 100 % point and one for the 0 %
 * point, and the vessel geometry is rebuilt from them. initPage reads the adjustment pair, the
 * scaling, the vessel variables and the linearization table into a LinTabManagerBar. It fills both
 * boxes in the device unit's decimal format and draws a picture. ValidatePage parses the boxes
 * back, derives the vessel and socket heights, recalculates the scaled tank and saves the manager
 * through P3BarFunctions. ValidatePage uses ltm and func, which only initPage assigns, so initPage
 * has to run first.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// This assistant page asks for the distances at 100 % and 0 % fill and rebuilds the vessel
    /// geometry from them.
    /// </summary>
    public class LinAssiAdjustmentBar80 : AssistentPageBase
    {
        /// <summary>
        /// Carries the geometry, scaling and table state from initPage to ValidatePage. initPage
        /// replaces it with a new instance each time it runs.
        /// </summary>
        LinTabManagerBar ltm;

        /// <summary>
        /// The "0.00" default applies only until initPage rebuilds the format from the device
        /// unit's decimal count.
        /// </summary>
        String lengthFmt = "0.00";

        private System.Windows.Forms.Label labelInfo;
        private sgTextBox sgTextBoxDistanzA;
        private sgTextBox sgTextBoxDistanzB;
        private sgLabel sgLabelDistanzA;
        private sgLabel sgLabelDistanzB;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.ComponentModel.Container components = null;
        private sgNote sgNotePercent;
        /// <summary>
        /// Stays null until initPage resolves it from the context's function namespace.
        /// </summary>
        private P3BarFunctions func = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public LinAssiAdjustmentBar80()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Räumt alle verwendeten Ressourcen auf.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen freigegeben werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only when disposing is true. The base class is
            // called in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssiAdjustmentBar80));
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.labelInfo = new System.Windows.Forms.Label();
			this.sgTextBoxDistanzA = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxDistanzB = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgLabelDistanzA = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabelDistanzB = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgNotePercent = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(744, 200);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgNotePercent);
			this.panelEdit.Controls.Add(this.sgLabelDistanzB);
			this.panelEdit.Controls.Add(this.sgLabelDistanzA);
			this.panelEdit.Controls.Add(this.sgTextBoxDistanzB);
			this.panelEdit.Controls.Add(this.sgTextBoxDistanzA);
			this.panelEdit.Controls.Add(this.labelInfo);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(744, 228);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(744, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(744, 36);
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Image = ((System.Drawing.Image)(resources.GetObject("pictureArea.Image")));
			this.pictureArea.Location = new System.Drawing.Point(0, 36);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(744, 164);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 6;
			this.pictureArea.TabStop = false;
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(16, 16);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(672, 80);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "label1";
			// 
			// sgTextBoxDistanzA
			// 
			this.sgTextBoxDistanzA.CurrentUnit = "";
			this.sgTextBoxDistanzA.CurrentValue = null;
			this.sgTextBoxDistanzA.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size150;
			this.sgTextBoxDistanzA.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
			this.sgTextBoxDistanzA.FormatInfo = 3;
			this.sgTextBoxDistanzA.HelpLink = null;
			this.sgTextBoxDistanzA.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent15;
			this.sgTextBoxDistanzA.Label = null;
			this.sgTextBoxDistanzA.Location = new System.Drawing.Point(16, 104);
			this.sgTextBoxDistanzA.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxDistanzA.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDistanzA.Name = "sgTextBoxDistanzA";
			this.sgTextBoxDistanzA.Readonly = false;
			this.sgTextBoxDistanzA.Size = new System.Drawing.Size(408, 24);
			this.sgTextBoxDistanzA.State = ZALVAREN.EddDtmSuite.sgControls.State.Off;
			this.sgTextBoxDistanzA.TabIndex = 1;
			this.sgTextBoxDistanzA.ToolTip = null;
			this.sgTextBoxDistanzA.ToolTipStatus = null;
			this.sgTextBoxDistanzA.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxDistanzA.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxDistanzA.ValueChanged += new System.EventHandler(this.sgTextBoxDistanzA_ValueChanged);
			// 
			// sgTextBoxDistanzB
			// 
			this.sgTextBoxDistanzB.CurrentUnit = "";
			this.sgTextBoxDistanzB.CurrentValue = null;
			this.sgTextBoxDistanzB.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size150;
			this.sgTextBoxDistanzB.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
			this.sgTextBoxDistanzB.FormatInfo = 3;
			this.sgTextBoxDistanzB.HelpLink = null;
			this.sgTextBoxDistanzB.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent15;
			this.sgTextBoxDistanzB.Label = null;
			this.sgTextBoxDistanzB.Location = new System.Drawing.Point(16, 136);
			this.sgTextBoxDistanzB.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgTextBoxDistanzB.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDistanzB.Name = "sgTextBoxDistanzB";
			this.sgTextBoxDistanzB.Readonly = false;
			this.sgTextBoxDistanzB.Size = new System.Drawing.Size(408, 24);
			this.sgTextBoxDistanzB.State = ZALVAREN.EddDtmSuite.sgControls.State.Off;
			this.sgTextBoxDistanzB.TabIndex = 2;
			this.sgTextBoxDistanzB.ToolTip = null;
			this.sgTextBoxDistanzB.ToolTipStatus = null;
			this.sgTextBoxDistanzB.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxDistanzB.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxDistanzB.ValueChanged += new System.EventHandler(this.sgTextBoxDistanzB_ValueChanged);
			// 
			// sgLabelDistanzA
			// 
			this.sgLabelDistanzA.HelpLink = null;
			this.sgLabelDistanzA.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent00;
			this.sgLabelDistanzA.Label = "(entspricht 100%)";
			this.sgLabelDistanzA.Location = new System.Drawing.Point(432, 104);
			this.sgLabelDistanzA.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelDistanzA.MeasValueStatusSymbolInfo = "";
			this.sgLabelDistanzA.Name = "sgLabelDistanzA";
			this.sgLabelDistanzA.Size = new System.Drawing.Size(176, 24);
			this.sgLabelDistanzA.State = ZALVAREN.EddDtmSuite.sgControls.State.Off;
			this.sgLabelDistanzA.TabIndex = 3;
			this.sgLabelDistanzA.ToolTip = null;
			this.sgLabelDistanzA.ToolTipStatus = null;
			// 
			// sgLabelDistanzB
			// 
			this.sgLabelDistanzB.HelpLink = null;
			this.sgLabelDistanzB.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent00;
			this.sgLabelDistanzB.Label = "(entspricht 0%)";
			this.sgLabelDistanzB.Location = new System.Drawing.Point(432, 136);
			this.sgLabelDistanzB.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelDistanzB.MeasValueStatusSymbolInfo = "";
			this.sgLabelDistanzB.Name = "sgLabelDistanzB";
			this.sgLabelDistanzB.Size = new System.Drawing.Size(176, 24);
			this.sgLabelDistanzB.State = ZALVAREN.EddDtmSuite.sgControls.State.Off;
			this.sgLabelDistanzB.TabIndex = 4;
			this.sgLabelDistanzB.ToolTip = null;
			this.sgLabelDistanzB.ToolTipStatus = null;
			// 
			// sgNotePercent
			// 
			this.sgNotePercent.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Success;
			this.sgNotePercent.HelpLink = null;
			this.sgNotePercent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent00;
			this.sgNotePercent.Label = null;
			this.sgNotePercent.Location = new System.Drawing.Point(16, 176);
			this.sgNotePercent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNotePercent.MeasValueStatusSymbolInfo = "";
			this.sgNotePercent.Name = "sgNotePercent";
			this.sgNotePercent.Size = new System.Drawing.Size(672, 40);
			this.sgNotePercent.State = ZALVAREN.EddDtmSuite.sgControls.State.Off;
			this.sgNotePercent.TabIndex = 10;
			this.sgNotePercent.ToolTip = null;
			this.sgNotePercent.ToolTipStatus = null;
			// 
			// LinAssiAdjustmentBar80
			// 
			this.Name = "LinAssiAdjustmentBar80";
			this.Size = new System.Drawing.Size(744, 460);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

        protected override bool initPage()
        {

            minimumSize = new System.Drawing.Size(730, 460);
            // The cast assumes the functions registered for this namespace are P3BarFunctions.
            func = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // A fresh manager is built on each call, so earlier values come back only through the
            // variables read below.
            ltm = new LinTabManagerBar();
            double normPhysLow = 0;
            double normPhysHigh = 100;
            // The adjustment pair is normalised to the 0 % and 100 % points before it fills
            // AdjHeight0 and AdjHeight100. If the call leaves them unchanged, the defaults 0 and
            // 100 remain.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, arg.Variables.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl, arg.Variables.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, arg.Variables.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl, ref normPhysLow, ref normPhysHigh);
            ltm.AdjHeight0 = (float)normPhysLow;
            ltm.AdjHeight100 = (float)normPhysHigh;

            // The scale limits, unit and format are looked up by names that func returns for arg,
            // not by fixed variable names.
            ltm.Scale0 = (float)arg.Variables.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
            ltm.Scale100 = (float)arg.Variables.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
            // Both values are loaded for the manager here, but ValidatePage overwrites them from
            // the entered distances before saving.
            ltm.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            ltm.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
            ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
            ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

            // Both variables must be InstanceVariableArray instances, because a direct cast throws
            // otherwise.
            InstanceVariableArray vTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray vTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            // Loading stops after the first point whose physical value reaches 100, so points past
            // it are never loaded. The loop assumes LinTabY has at least as many entries as
            // LinTabX.
            for (Int32 i = 0; i < vTabX.Variables.Count; i++)
            {
                Single phys = (Single)vTabX.Variables[i].ValueDbl;
                Single percent = (Single)vTabY.Variables[i].ValueDbl;
                // The point that reaches 100 is still passed here with its index before the check
                // below ends the loop. For example, physical values 0, 50, 100, 120 load three
                // points.
                ltm.InitPercentTablePoint(phys, percent, i);
                if (phys >= 100)
                {
                    break;
                }
            }

            // Every visible text is looked up by key in arg.Dictionary, so the wording follows the
            // active dictionary.
            labelInfo.Text = arg.Dictionary.Text("Mira_sId_130722_130058");
            sgTextBoxDistanzA.Label = arg.Dictionary.Text("tobias_sId_130611_103650");
            sgTextBoxDistanzB.Label = arg.Dictionary.Text("tobias_sId_130611_103304");
            sgLabelDistanzA.Label = arg.Dictionary.Text("tobias_sId_130318_150548");
            sgLabelDistanzB.Label = arg.Dictionary.Text("tobias_sId_130318_150655");
            sgNotePercent.Label = arg.Dictionary.Text("tobias_sId_130321_144755");

            // The number format follows the device unit's decimal count. For example, 3 gives
            // "0.000", and 0 gives "0.", which prints no decimals.
            lengthFmt = "0." + new string('0', func.FormatInfoDeviceUnit(arg));

            sgTextBoxDistanzA.Format = Format.Double;
            sgTextBoxDistanzB.Format = Format.Double;

            // FormatInfo gets the same decimal count that built lengthFmt, so editing allows as
            // many decimals as the initial text shows.
            sgTextBoxDistanzA.FormatInfo = func.FormatInfoDeviceUnit(arg);
            sgTextBoxDistanzB.FormatInfo = func.FormatInfoDeviceUnit(arg);

            // The 100 % value goes into box A and the 0 % value into box B, in the same order that
            // ValidatePage reads them back.
            sgTextBoxDistanzA.CurrentValue = ltm.AdjHeight100.ToString(lengthFmt);
            sgTextBoxDistanzB.CurrentValue = ltm.AdjHeight0.ToString(lengthFmt);

            // The unit list maps the device-unit variable's integer value to the unit shown next
            // to each box.
            UnitList ul = func.GetUnitList(arg);
            // Both boxes show the device unit, because the distances are lengths and not scaled
            // values.
            sgTextBoxDistanzA.CurrentUnit = ul.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
            sgTextBoxDistanzB.CurrentUnit = ul.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);

            // Runs last and replaces the image that InitializeComponent loaded from the resources.
            this.showInfo();

            return true;
        }
        public override bool ValidatePage()
        {
            // Box B holds the distance for 0 % and box A the distance for 100 %. This matches how
            // initPage fills them from AdjHeight0 and AdjHeight100.
            float distH = float.Parse(sgTextBoxDistanzB.CurrentValue);
            // float.Parse uses the current culture and throws on text it cannot read, such as an
            // empty box. In that case nothing below runs and the manager is not saved.
            float autoH = float.Parse(sgTextBoxDistanzA.CurrentValue);
            // The manager takes the raw entered distances, not values normalized against the
            // adjustment percent range the way initPage reads them.
            ltm.AdjHeight0 = distH;
            ltm.AdjHeight100 = autoH;
            // The vessel height is the span between the two distances. For example, A = 4.50 and B
            // = 0.50 give 4.00.
            ltm.VesselH = autoH - distH;
            // The socket height is the negated 0 % distance, so B = 0.50 gives -0.50.
            ltm.SocketH = -distH;
            // The geometry must be set before this call, because the call derives the scaled tank
            // from it. SaveLinTabManager then stores the result.
            ltm.CalculateToScaledTank();
            func.SaveLinTabManager(arg, ltm);
            // Returns true once the manager is saved. Any exception above ends the method before
            // this point.
            return true;
        }
        private void sgTextBoxDistanzA_ValueChanged(object sender, EventArgs e)
        {

        }
        private void sgTextBoxDistanzB_ValueChanged(object sender, EventArgs e)
        {

        }
        private void showInfo()
        {
            // The picture comes from the generator registered as "PictureGeneratorAdjBar80", using
            // bitmaps under the DTM path.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjBar80");
            // The generator receives the stored variables and the dictionary, not the box
            // contents, so the picture does not follow unsaved edits.
            pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", this.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            this.pictureArea.Image = pictGen.GetPicture("");
        }
    }
}
