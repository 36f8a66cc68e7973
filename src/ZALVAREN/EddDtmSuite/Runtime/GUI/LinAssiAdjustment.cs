/*
 * A setup page where the user enters two distances, one for full (100 %) and one for empty (0 %),
 * and the linearization table is rebuilt from them. initPage reads the stored adjustment and, for
 * FMCW and Flex device types, the table points into a LinTabManager, then fills texts, units and
 * the tank picture. Each text box's ValueChanged handler reads its parameter's allowed range,
 * converts it to the device unit, clamps the entry and stores it in the manager. ValidatePage
 * parses both boxes again, derives vessel height and mounting distance, recomputes the table and
 * saves it for the same device types. The handlers and ValidatePage use the manager created in
 * initPage, so that method must run first.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Builds on the assistant page base, which supplies the panels, header labels, progress bar,
    /// the arg context and the view settings used below.
    /// </summary>
    public class LinAssiAdjustment : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
    {
        /// <summary>
        /// Holds distances, scaling and table points shared by initPage, both ValueChanged handlers
        /// and ValidatePage; it is created only in initPage.
        /// </summary>
        private LinTabManager ltm;
        private System.Windows.Forms.Label labelInfo;
        private sgControls.sgTextBox sgTextBoxDistanzA;
        private sgControls.sgTextBox sgTextBoxDistanzB;
        private sgControls.sgLabel sgLabelDistanzA;
        private sgControls.sgLabel sgLabelDistanzB;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private System.Windows.Forms.PictureBox pictureArea;
        private sgControls.sgNote sgNotePercent;

        /// <summary>
        /// Set once in initPage from the device type; with _isFlexP3 it decides whether the stored
        /// table is loaded and whether ValidatePage saves it.
        /// </summary>
        private bool _isFmcw;
        private bool _isFlexP3;
        /// <summary>
        /// Used for parameter names and for saving the table; the two handlers look up their own
        /// local copy instead of this field.
        /// </summary>
        private P3Functions func;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public LinAssiAdjustment()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit dispose; the base class is
            // called in both cases.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssiAdjustment));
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
            this.sgTextBoxDistanzA.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.normal;
            this.sgTextBoxDistanzA.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysFormat;
            this.sgTextBoxDistanzA.FormatInfo = 0;
            this.sgTextBoxDistanzA.HelpLink = null;
            this.sgTextBoxDistanzA.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1_5;
            this.sgTextBoxDistanzA.Label = null;
            this.sgTextBoxDistanzA.Location = new System.Drawing.Point(16, 104);
            this.sgTextBoxDistanzA.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
            this.sgTextBoxDistanzA.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDistanzA.Name = "sgTextBoxDistanzA";
            this.sgTextBoxDistanzA.Readonly = false;
            this.sgTextBoxDistanzA.Size = new System.Drawing.Size(336, 24);
            this.sgTextBoxDistanzA.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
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
            this.sgTextBoxDistanzB.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.normal;
            this.sgTextBoxDistanzB.Format = ZALVAREN.EddDtmSuite.sgControls.Format.AlwaysFormat;
            this.sgTextBoxDistanzB.FormatInfo = 0;
            this.sgTextBoxDistanzB.HelpLink = null;
            this.sgTextBoxDistanzB.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1_5;
            this.sgTextBoxDistanzB.Label = null;
            this.sgTextBoxDistanzB.Location = new System.Drawing.Point(16, 136);
            this.sgTextBoxDistanzB.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
            this.sgTextBoxDistanzB.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDistanzB.Name = "sgTextBoxDistanzB";
            this.sgTextBoxDistanzB.Readonly = false;
            this.sgTextBoxDistanzB.Size = new System.Drawing.Size(336, 24);
            this.sgTextBoxDistanzB.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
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
            this.sgLabelDistanzA.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent0;
            this.sgLabelDistanzA.Label = "(entspricht 100%)";
            this.sgLabelDistanzA.Location = new System.Drawing.Point(360, 104);
            this.sgLabelDistanzA.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
            this.sgLabelDistanzA.MeasValueStatusSymbolInfo = "";
            this.sgLabelDistanzA.Name = "sgLabelDistanzA";
            this.sgLabelDistanzA.Size = new System.Drawing.Size(176, 24);
            this.sgLabelDistanzA.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
            this.sgLabelDistanzA.TabIndex = 3;
            this.sgLabelDistanzA.ToolTip = null;
            this.sgLabelDistanzA.ToolTipStatus = null;
            // 
            // sgLabelDistanzB
            // 
            this.sgLabelDistanzB.HelpLink = null;
            this.sgLabelDistanzB.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent0;
            this.sgLabelDistanzB.Label = "(entspricht 0%)";
            this.sgLabelDistanzB.Location = new System.Drawing.Point(360, 136);
            this.sgLabelDistanzB.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
            this.sgLabelDistanzB.MeasValueStatusSymbolInfo = "";
            this.sgLabelDistanzB.Name = "sgLabelDistanzB";
            this.sgLabelDistanzB.Size = new System.Drawing.Size(176, 24);
            this.sgLabelDistanzB.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
            this.sgLabelDistanzB.TabIndex = 4;
            this.sgLabelDistanzB.ToolTip = null;
            this.sgLabelDistanzB.ToolTipStatus = null;
            // 
            // sgNotePercent
            // 
            this.sgNotePercent.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
            this.sgNotePercent.HelpLink = null;
            this.sgNotePercent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent0;
            this.sgNotePercent.Label = null;
            this.sgNotePercent.Location = new System.Drawing.Point(16, 176);
            this.sgNotePercent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NoError;
            this.sgNotePercent.MeasValueStatusSymbolInfo = "";
            this.sgNotePercent.Name = "sgNotePercent";
            this.sgNotePercent.Size = new System.Drawing.Size(672, 40);
            this.sgNotePercent.State = ZALVAREN.EddDtmSuite.sgControls.State.enabled;
            this.sgNotePercent.TabIndex = 10;
            this.sgNotePercent.ToolTip = null;
            this.sgNotePercent.ToolTipStatus = null;
            // 
            // LinAssiAdjustment
            // 
            this.Name = "LinAssiAdjustment";
            this.Size = new System.Drawing.Size(744, 460);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

        #region Events

        protected override bool initPage()
        {
            // load current values

            minimumSize = new Size(730, 460);

            // FMCW-WHG
            _isFmcw = P3Functions.IsFmcw(arg.Context.DeviceTypeId);
            _isFlexP3 = P3Functions.IsFlex(arg.Context.DeviceTypeId);

            // The cast expects the namespace to resolve to a P3Functions object; any other type
            // throws InvalidCastException here.
            func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (_isFmcw || _isFlexP3)
            {
                ltm = new LinTabManager();
                // These 0 and 100 values remain in place if the normalization does not overwrite
                // them.
                double ad0 = 0.0;
                double ad100 = 100.0;
                InstanceVariables vars = arg.Variables;
                // The stored adjustment may pair its distances with any two percent values; this
                // rescales them to the distances at exactly 0 % and 100 %, starting from the 0/100
                // defaults passed by ref.
                DtmMethodsBase.NormalizePhysAdjTo100Percent(vars.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                    vars.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                    ref ad0, ref ad100);
                // The manager stores single precision, so the doubles are narrowed here.
                ltm.AdjDist0 = (float) ad0;
                ltm.AdjDist100 = (float) ad100;
                ltm.Scale0 = (float) vars.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
                ltm.Scale100 = (float) vars.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
                ltm.SocketH = (float) vars.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                ltm.VesselH = (float) vars.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                ltm.ScalingUnit = vars.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
                ltm.ScalingFormat = vars.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;
                
                // Both arrays are read with the same index, so LinTabY must have at least as many
                // entries as the loop reaches in LinTabX.
                InstanceVariableArray linTabXVa = (InstanceVariableArray)vars.GetVariable("LinTabX");
                InstanceVariableArray linTabYVa = (InstanceVariableArray)vars.GetVariable("LinTabY");
                // Copies table points until the first X value of 100 % or more, so entries after
                // the end point of the curve are not loaded into the manager.
                for (int i = 0; i < linTabXVa.Variables.Count; i++)
                {
                    float xx = (float)linTabXVa.Variables[i].ValueDbl;
                    float yy = (float)linTabYVa.Variables[i].ValueDbl;
                    // Passing i keeps each point at the position it had in the device table.
                    ltm.InitPercentTablePoint(xx, yy, i);
                    // The point at or above 100 % is added before the loop stops, so the end point
                    // is kept.
                    if (xx >= 100F)
                        break;
                }
            }
            else
            {
                // Other devices get the table manager in its default state, as the lines below
                // use it for every device.
                ltm = new LinTabManager();
            }


            // Texte
            labelInfo.Text = arg.Dictionary.Text("Karl_sId_130326_155723");

            // The A box holds the 100 % distance and the B box the 0 % distance, the same pairing
            // used by the handlers and ValidatePage.
            sgTextBoxDistanzA.Label = arg.Dictionary.Text("e3");
            sgTextBoxDistanzB.Label = arg.Dictionary.Text("e4");
            sgLabelDistanzA.Label = arg.Dictionary.Text("bernd_sId_130318_150548");
            sgLabelDistanzB.Label = arg.Dictionary.Text("bernd_sId_130318_150655");
            sgNotePercent.Label = arg.Dictionary.Text("bernd_sId_130321_144755");

            // Zahlenwerte und Einheiten:
            sgTextBoxDistanzA.CurrentValue = ltm.AdjDist100.ToString();
            // Both boxes start from the normalized 0 % and 100 % distances read in above.
            sgTextBoxDistanzB.CurrentValue = ltm.AdjDist0.ToString();


            // Turns the device unit code into the unit text shown next to each value.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // Both boxes show the device unit, matching the unit the range checks convert into.
            sgTextBoxDistanzA.CurrentUnit = unitList.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);
            sgTextBoxDistanzB.CurrentUnit = unitList.Unit(arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt);

            showInfo();

            return true;
        }

        /// <summary>
        /// Takes both distances from the text boxes rather than from the manager, so the values
        /// last shown are the ones stored; it always returns true.
        /// </summary>
        public override bool ValidatePage()
        {
            // Distanz A
            float d0 = float.Parse(sgTextBoxDistanzB.CurrentValue);
            // Unlike the handlers, this parse has no catch, so text that does not parse throws out
            // of ValidatePage.
            float d100 = float.Parse(sgTextBoxDistanzA.CurrentValue);
            
            ltm.AdjDist0     = d0;
            ltm.AdjDist100   = d100;
            
            // update Linearization
            ltm.VesselH = d0 - d100;
            // The mounting distance follows the 100 % entry and the vessel height is the span
            // between the two entries, e.g. 0.5 for full and 4.5 for empty gives VesselH 4.0 and
            // SocketH 0.5; an empty entry smaller than the full one makes VesselH negative.
            ltm.SocketH = d100;
            // Recomputes the table from the new heights before it is saved; both heights must be
            // set first.
            ltm.CalculateToScaledTank();
            // The table is saved only for the device types for which initPage loaded it.
            if (_isFmcw || _isFlexP3)
            {
                // The manager passed in already holds the recomputed table, so this call must come
                // after CalculateToScaledTank.
                func.SaveLinTabManager(arg, ltm);
            }

            return true;
        }

        #endregion Events

        /// <summary>
        /// Checks the 100 % distance against its allowed range each time the box changes and stores
        /// the result.
        /// </summary>
        private void sgTextBoxDistanzA_ValueChanged(object sender, System.EventArgs e)
        {
            Parameter p = arg.ParameterList.Items.GetItemByName("Level_AdjustmentData_MaxPhysicalValue");
            // The last argument is a fallback text, so a parameter without a RangeMin or RangeMax
            // gives 0.0 and 75.0.
            double min = DtmMethodsBase.DoubleParse(p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0").ToString());
            double max = DtmMethodsBase.DoubleParse(p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0").ToString());
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            int unitConstant = arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt;
            // The allowed range is read in the device's base unit (HART unit code 45) and is
            // converted only when the device is set to another unit, so the limits shown to the
            // user and the clamp use the same unit as the text box.
            if (unitList.GetHartUnit(unitConstant) != 45)
            {
                // Both limits go through the same conversion, so min and max stay in one unit.
                min = unitList.ConvertUnit(min, UnitList.GetUnitCodeFromHart(45, arg.Context), unitConstant);
                max = unitList.ConvertUnit(max, UnitList.GetUnitCodeFromHart(45, arg.Context), unitConstant);
            }

            float zahl = 0F;
			try 
			{
				// Text that does not parse leaves zahl at 0, which is then clamped to the range
				// minimum and reported like any other out-of-range entry.
				zahl = float.Parse(sgTextBoxDistanzA.CurrentValue);
            } 
            catch { }
            // Example: with a range of 0..75 and an entry of 80, the second check sets zahl to 75
            // and valid to false.
            bool valid = true;
            // Clamps into [min, max]; the upper check runs last, so if the converted range were
            // inverted the value would end at max.
            if (zahl < min)
            {
                zahl = (float)min;
                valid = false;
            }
            if (zahl > max)
            {
                zahl = (float)max;
                valid = false;
            }
            if (!valid)
            {
                // The warning message lists the allowed range with at most three decimals, e.g.
                // 0.3..75.
                string s = arg.Dictionary.Text("22");
                // The formatted min...max text is inserted into the karl_sId_31 text and appended
                // after text 22.
                s += arg.Dictionary.Text("karl_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
                // The value is still stored after the message is shown, in its clamped form.
                base.arg.Context.SpecificFunctionContext.FdtExclamationBox(s);
            }
			ltm.AdjDist100 = zahl;
			// Writing the clamped value back makes the box show what was stored in the table
			// manager.
			sgTextBoxDistanzA.CurrentValue = zahl.ToString();
        }

		/// <summary>
		/// Same check for the 0 % distance, using the range of the minimum physical adjustment
		/// value and storing the result as AdjDist0.
		/// </summary>
		private void sgTextBoxDistanzB_ValueChanged(object sender, System.EventArgs e)
        {
            Parameter p = arg.ParameterList.Items.GetItemByName("Level_AdjustmentData_MinPhysicalValue");
            double min = DtmMethodsBase.DoubleParse(p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0").ToString());
            double max = DtmMethodsBase.DoubleParse(p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0").ToString());
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            P3Functions func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            int unitConstant = arg.Variables.GetVariable(func.GetParNameDeviceUnit()).ValueInt;
            if (unitList.GetHartUnit(unitConstant) != 45)
            {
                min = unitList.ConvertUnit(min, UnitList.GetUnitCodeFromHart(45, arg.Context), unitConstant);
                max = unitList.ConvertUnit(max, UnitList.GetUnitCodeFromHart(45, arg.Context), unitConstant);
            }

            float zahl = 0F;
			try 
			{
				// As in the 100 % handler, text that does not parse leaves 0, which is then
				// clamped.
				zahl = float.Parse(sgTextBoxDistanzB.CurrentValue);
            } 
            catch { }
            bool valid = true;
            if (zahl < min)
            {
                zahl = (float)min;
                valid = false;
            }
            if (zahl > max)
            {
                zahl = (float)max;
                valid = false;
            }
            if (!valid)
            {
                string s = arg.Dictionary.Text("22");
                s += arg.Dictionary.Text("karl_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
                base.arg.Context.SpecificFunctionContext.FdtExclamationBox(s);
            }
            // The 0 % entry is checked against the range of the minimum physical adjustment value,
            // the 100 % entry against the maximum one; both use the same defaults of 0.0 and 75.0
            // when the parameter gives no range.
            ltm.AdjDist0 = zahl;
			// Shows the stored, clamped value in the box, as the 100 % handler does.
			sgTextBoxDistanzB.CurrentValue = zahl.ToString();
		}

		/// <summary>
		/// Creates a new picture generator on each call and shows its image in the picture area.
		/// </summary>
		private void showInfo()
		{
			// Renders the storage-tank picture from the DTM's bitmap folder with the current
			// variables.
			pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", base.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictGen.PictureName = @"Pages\PgFX_ADJ_3x08x_Lagertank.png";
			// Replaces the image that InitializeComponent loaded from the resources.
			pictureArea.Image = pictGen.GetPicture("");
		}
	}
}
