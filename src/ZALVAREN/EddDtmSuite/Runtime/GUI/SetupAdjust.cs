/*
 * Shows an adjustment page where the user edits two percent values and two physical values for a
 * function block, with a picture that changes with the focused field. initPage fills labels, units
 * and values from the block's "FB" variables. When the unit code in physUnit is not 39, it maps
 * the stored physical values from a 4 to 20 scale onto the sensor's measuring range. Each field's
 * Validating handler checks its range and rejects a min equal to max, and pageElement_Validated
 * blocks the forward step unless all four fields are ok. ValidatePage writes the values back,
 * reversing the scale mapping, and marks the variables as changed offline.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class SetupAdjust : AssistentPageBase
	{
		#region Controls
		private System.Windows.Forms.PictureBox pictureAppl;
		/// <summary>
		/// Created in showInfo at the end of initPage; the Enter handlers dereference it, so they
		/// depend on initPage having run first.
		/// </summary>
		private PictureGenerator pictGen;
		private sgControls.sgTextBox sgMaxPercent;
		private sgControls.sgTextBox sgMaxPhysical;
		private sgControls.sgTextBox sgMinPercent;
		private sgControls.sgTextBox sgMinPhysical;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

        MetScanPrMethods func = new MetScanPrMethods();
        /// <summary>
        /// Starts at 39 and is overwritten in initPage; ValidatePage reads it to pick the same
        /// conversion branch, so values written back use the scaling they were displayed with.
        /// </summary>
        int physUnit = 39;

		#region Constructor & Dispose
		public SetupAdjust()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgMaxPercent = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgMaxPhysical = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgMinPercent = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.sgMinPhysical = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(608, 142);
			this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgMinPhysical);
			this.panelEdit.Controls.Add(this.sgMinPercent);
			this.panelEdit.Controls.Add(this.sgMaxPhysical);
			this.panelEdit.Controls.Add(this.sgMaxPercent);
			this.panelEdit.Location = new System.Drawing.Point(0, 174);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(608, 186);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(608, 32);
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
			// 
			// sgMaxPercent
			// 
			this.sgMaxPercent.CurrentUnit = "";
			this.sgMaxPercent.CurrentValue = null;
			this.sgMaxPercent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
			this.sgMaxPercent.Format = ZALVAREN.EddDtmSuite.sgControls.Format.input;
			this.sgMaxPercent.FormatInfo = 0;
			this.sgMaxPercent.HelpLink = null;
			this.sgMaxPercent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
			this.sgMaxPercent.Label = "Max.-Abgleich in Prozent";
			this.sgMaxPercent.Location = new System.Drawing.Point(0, 16);
			this.sgMaxPercent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMaxPercent.MeasValueStatusSymbolInfo = "";
			this.sgMaxPercent.Name = "sgMaxPercent";
			this.sgMaxPercent.Readonly = false;
			this.sgMaxPercent.Size = new System.Drawing.Size(594, 24);
			this.sgMaxPercent.State = ZALVAREN.EddDtmSuite.sgControls.State.ok;
			this.sgMaxPercent.TabIndex = 6;
			this.sgMaxPercent.ToolTip = null;
			this.sgMaxPercent.ToolTipStatus = null;
			this.sgMaxPercent.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgMaxPercent.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgMaxPercent.Validating += new System.ComponentModel.CancelEventHandler(this.sgMaxPercent_Validating);
			this.sgMaxPercent.Enter += new System.EventHandler(this.sgMaxPercent_Enter);
			this.sgMaxPercent.Validated += new System.EventHandler(this.pageElement_Validated);
			// 
			// sgMaxPhysical
			// 
			this.sgMaxPhysical.CurrentUnit = "";
			this.sgMaxPhysical.CurrentValue = null;
			this.sgMaxPhysical.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
			this.sgMaxPhysical.Format = ZALVAREN.EddDtmSuite.sgControls.Format.input;
			this.sgMaxPhysical.FormatInfo = 0;
			this.sgMaxPhysical.HelpLink = null;
			this.sgMaxPhysical.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
			this.sgMaxPhysical.Label = "Sensorwert A";
			this.sgMaxPhysical.Location = new System.Drawing.Point(0, 48);
			this.sgMaxPhysical.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMaxPhysical.MeasValueStatusSymbolInfo = "";
			this.sgMaxPhysical.Name = "sgMaxPhysical";
			this.sgMaxPhysical.Readonly = false;
			this.sgMaxPhysical.Size = new System.Drawing.Size(594, 24);
			this.sgMaxPhysical.State = ZALVAREN.EddDtmSuite.sgControls.State.ok;
			this.sgMaxPhysical.TabIndex = 7;
			this.sgMaxPhysical.ToolTip = null;
			this.sgMaxPhysical.ToolTipStatus = null;
			this.sgMaxPhysical.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgMaxPhysical.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgMaxPhysical.Validating += new System.ComponentModel.CancelEventHandler(this.sgMaxPhysical_Validating);
			this.sgMaxPhysical.Enter += new System.EventHandler(this.sgMaxPhysical_Enter);
			this.sgMaxPhysical.Validated += new System.EventHandler(this.pageElement_Validated);
			// 
			// sgMinPercent
			// 
			this.sgMinPercent.CurrentUnit = "";
			this.sgMinPercent.CurrentValue = null;
			this.sgMinPercent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
			this.sgMinPercent.Format = ZALVAREN.EddDtmSuite.sgControls.Format.input;
			this.sgMinPercent.FormatInfo = 0;
			this.sgMinPercent.HelpLink = null;
			this.sgMinPercent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
			this.sgMinPercent.Label = "Min.-Abgleich in Prozent";
			this.sgMinPercent.Location = new System.Drawing.Point(0, 80);
			this.sgMinPercent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMinPercent.MeasValueStatusSymbolInfo = "";
			this.sgMinPercent.Name = "sgMinPercent";
			this.sgMinPercent.Readonly = false;
			this.sgMinPercent.Size = new System.Drawing.Size(594, 24);
			this.sgMinPercent.State = ZALVAREN.EddDtmSuite.sgControls.State.ok;
			this.sgMinPercent.TabIndex = 9;
			this.sgMinPercent.ToolTip = null;
			this.sgMinPercent.ToolTipStatus = null;
			this.sgMinPercent.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgMinPercent.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgMinPercent.Validating += new System.ComponentModel.CancelEventHandler(this.sgMinPercent_Validating);
			this.sgMinPercent.Enter += new System.EventHandler(this.sgMinPercent_Enter);
			this.sgMinPercent.Validated += new System.EventHandler(this.pageElement_Validated);
			// 
			// pictureAppl
			// 
			this.pictureAppl.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureAppl.Location = new System.Drawing.Point(0, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(624, 190);
			this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureAppl.TabIndex = 10;
			this.pictureAppl.TabStop = false;
			// 
			// sgMinPhysical
			// 
			this.sgMinPhysical.CurrentUnit = "";
			this.sgMinPhysical.CurrentValue = null;
			this.sgMinPhysical.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
			this.sgMinPhysical.Format = ZALVAREN.EddDtmSuite.sgControls.Format.input;
			this.sgMinPhysical.FormatInfo = 0;
			this.sgMinPhysical.HelpLink = null;
			this.sgMinPhysical.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.indent1;
			this.sgMinPhysical.Label = "Sensorwert B";
			this.sgMinPhysical.Location = new System.Drawing.Point(0, 112);
			this.sgMinPhysical.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgMinPhysical.MeasValueStatusSymbolInfo = "";
			this.sgMinPhysical.Name = "sgMinPhysical";
			this.sgMinPhysical.Readonly = false;
			this.sgMinPhysical.Size = new System.Drawing.Size(594, 24);
			this.sgMinPhysical.State = ZALVAREN.EddDtmSuite.sgControls.State.ok;
			this.sgMinPhysical.TabIndex = 10;
			this.sgMinPhysical.ToolTip = null;
			this.sgMinPhysical.ToolTipStatus = null;
			this.sgMinPhysical.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgMinPhysical.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgMinPhysical.Validating += new System.ComponentModel.CancelEventHandler(this.sgMinPhysical_Validating);
			this.sgMinPhysical.Enter += new System.EventHandler(this.sgMinPhysical_Enter);
			this.sgMinPhysical.Validated += new System.EventHandler(this.pageElement_Validated);
			// 
			// SetupAdjust
			// 
			this.Name = "SetupAdjust";
			this.Size = new System.Drawing.Size(608, 360);
			this.Resize += new System.EventHandler(this.SetupAdjust_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region public methods
		/// <summary>
		/// Writes only when all four fields hold a value, and writes whatever the fields parse to,
		/// independent of their State flags; the page always reports success.
		/// </summary>
		public override bool ValidatePage()
		{
			if((sgMinPhysical.CurrentValue != null) && (sgMaxPhysical.CurrentValue != null) && (sgMinPercent.CurrentValue != null) && (sgMaxPercent.CurrentValue != null))
			{
                double minProzent = DtmMethodsBase.DoubleParse(sgMinPercent.CurrentValue);
                double maxProzent = DtmMethodsBase.DoubleParse(sgMaxPercent.CurrentValue);
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl = minProzent;
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl = maxProzent;

                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).SetOfflineChanged();

                double minPhysical = DtmMethodsBase.DoubleParse(sgMinPhysical.CurrentValue);
                double maxPhysical = DtmMethodsBase.DoubleParse(sgMaxPhysical.CurrentValue);
                // The measuring range is read from the navigator's sensor setup, the same source
                // initPage uses, so the two conversions stay inverses of each other.
                double physicalHigh = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMax;
                double physicalLow = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMin;
                double physicalRange = physicalHigh - physicalLow;

                if (physUnit == 39)
                {
                    arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = minPhysical;
                    arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = maxPhysical;
                }
                else
                {
                    // Maps a physical value onto the 4 to 20 scale, for example low 0, high 10,
                    // maxPhysical 5 gives 16/10*5+4 = 12.
                    double currentMax = ((16.0d / physicalRange) * (maxPhysical - physicalLow)) + 4.0d;
                    double currentMin = ((16.0d / physicalRange) * (minPhysical - physicalLow)) + 4.0d;
                    arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = currentMin;
                    arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = currentMax;
                }

				// Both physical variables are marked changed after either branch, so the flag does
				// not depend on which conversion ran.
				arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged();
			}

			return(true);
		}
		#endregion

		#region protected overrides
		/// <summary>
		/// Runs before the user edits; labels come from the dictionary via text ids supplied by the
		/// namespace's method set, and values come from the block's variables.
		/// </summary>
		protected override bool initPage()
		{
			this.minimumSize = new System.Drawing.Size(552, 360);
            MetScanPrMethods method = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            UnitList MeasRangeUnit = new UnitList(2);

			// labels
            labelHeader.Text = arg.Dictionary.Text("3501");
            lblHdInfo.Text = "(" + arg.Dictionary.Text("jonas_sId_14") + ")";
			panelHeader.Visible = true;
			sgMinPhysical.Label = arg.Dictionary.Text(method.GetFbAdjustMinPhysLabel(this.arg));
			sgMaxPhysical.Label = arg.Dictionary.Text(method.GetFbAdjustMaxPhysLabel(this.arg));
			sgMinPercent.Label = arg.Dictionary.Text(method.GetFbAdjustMinPercentLabel(this.arg));
			sgMaxPercent.Label = arg.Dictionary.Text(method.GetFbAdjustMaxPercentLabel(this.arg));

            // For sensor type 10 the unit comes from the sensor measuring range setup, otherwise
            // from the application setup; this choice decides both the displayed unit and the
            // conversion below.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10) physUnit = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeUnit;
            else physUnit = ((SetupMet391Navigator)this.navigator).AppSetupParams.AppUnit;

			// set units
			sgMinPhysical.CurrentUnit = MeasRangeUnit.Unit(physUnit);
			// Min and max physical fields always share one unit, while the percent fields are
			// fixed to "%".
			sgMaxPhysical.CurrentUnit = MeasRangeUnit.Unit(physUnit);
			sgMinPercent.CurrentUnit = "%";
			sgMaxPercent.CurrentUnit = "%";

			// set values depended on selected sensor unit
			if(physUnit == 39)
			{
				// With unit 39 the stored strings are shown unchanged, with no scaling.
				sgMinPhysical.CurrentValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueStr;
				sgMaxPhysical.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueStr;
			}
			else
			{
                // current min and max
                double currentMin = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl;
                double currentMax = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;

				double physicalHigh = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMax;
				double physicalLow = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMin;
				double physicalRange = (physicalHigh - physicalLow);
				
				// Inverse of the mapping in ValidatePage, for example currentMax 12, low 0, range
				// 10 gives (12-4)*10/16+0 = 5.
				double maxPhysical = (((currentMax - 4) * (physicalRange)) / 16) + physicalLow;
				double minPhysical = (((currentMin - 4) * (physicalRange)) / 16) + physicalLow;

				sgMinPhysical.CurrentValue = minPhysical.ToString();
				sgMaxPhysical.CurrentValue = maxPhysical.ToString();
			}

            // set min and max in percentage
			sgMinPercent.CurrentValue = arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueStr;
			// Percent values are shown as stored in every case; only the physical pair is scaled.
			sgMaxPercent.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueStr;

			// show default picture
			showInfo();

			return true;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Loads the picture generator with the bitmap folder under the DTM path and the step's
		/// block number, then shows the picture for the empty key as the starting image.
		/// </summary>
		private void showInfo()
		{
			// image
			this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjustmentMet");
			// int.Parse throws if the step's block number is not an integer string.
			this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, int.Parse(this.step.BlockNo), this.arg.Dictionary, this.arg.Context);
			pictureAppl.Image = this.pictGen.GetPicture("");
		}
		#endregion

		#region event handlers
		// rectangle events + entering different controls
		private void sgMaxPercent_Enter(object sender, System.EventArgs e)
		{
			// Each Enter handler swaps in the picture keyed by the variable name its field edits.
			pictureAppl.Image = this.pictGen.GetPicture("FbAdjustMaxPercent");
		}
		private void sgMaxPhysical_Enter(object sender, System.EventArgs e)
		{
			pictureAppl.Image = this.pictGen.GetPicture("FbAdjustMaxPhysical");
		}
		private void sgMinPercent_Enter(object sender, System.EventArgs e)
		{
			pictureAppl.Image = this.pictGen.GetPicture("FbAdjustMinPercent");
		}
		private void sgMinPhysical_Enter(object sender, System.EventArgs e)
		{
			pictureAppl.Image = this.pictGen.GetPicture("FbAdjustMinPhysical");
		}

		/// <summary>
		/// Keeps all four fields at the same left margin and width, derived from the current page
		/// width.
		/// </summary>
		private void SetupAdjust_Resize(object sender, System.EventArgs e)
		{
			int tabValueWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			int pos = sgBaseControl.GetTabPositions(tabValueWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

			sgMaxPercent.Left = SpecialPage.FieldsMarginLeft;
			sgMaxPhysical.Left = SpecialPage.FieldsMarginLeft;
			sgMinPercent.Left = SpecialPage.FieldsMarginLeft;
			sgMinPhysical.Left = SpecialPage.FieldsMarginLeft;

			sgMaxPercent.Width = tabValueWidth;
			sgMaxPhysical.Width = tabValueWidth;
			sgMinPercent.Width = tabValueWidth;
			sgMinPhysical.Width = tabValueWidth;
		}

		// validation
		private void sgMaxPhysical_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only the State and status tooltip are set; e.Cancel is never set, so focus may leave
			// an invalid field and the forward step is blocked afterwards in pageElement_Validated
			// instead.
			double maxPhysical = DtmMethodsBase.DoubleParse(sgMaxPhysical.CurrentValue);
			double minPhysical = DtmMethodsBase.DoubleParse(sgMinPhysical.CurrentValue);
			double tempMin = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMin;
			double tempMax = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMax;

			// Orders the range bounds so the check works when the setup stores them reversed, for
			// example min 100 and max 0 becomes 0..100.
			if(tempMin > tempMax)
			{
				double hilfe = tempMin;
				tempMin = tempMax;
				tempMax = hilfe;
			}

			if(maxPhysical < tempMin || maxPhysical > tempMax)
			{
				sgMaxPhysical.State = State.invalid;
				sgMaxPhysical.ToolTipStatus = arg.Dictionary.Text("jonas_sId_31", tempMin.ToString("0.000") + "..." + tempMax.ToString("0.000"));
			}
			else if(maxPhysical == minPhysical)
			{
				sgMaxPhysical.State = State.invalid;
				sgMaxPhysical.ToolTipStatus = arg.Dictionary.Text("3608");
			}
			else
			{
				sgMaxPhysical.State = State.ok;
				sgMaxPhysical.ToolTipStatus = "";
			}
		}

		/// <summary>
		/// Mirrors the max handler for the lower physical value, with the same bound swapping and
		/// the same equality rule.
		/// </summary>
		private void sgMinPhysical_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			double minPhysical = DtmMethodsBase.DoubleParse(sgMinPhysical.CurrentValue);
			double maxPhysical = DtmMethodsBase.DoubleParse(sgMaxPhysical.CurrentValue);

			double tempMin = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMin;
			double tempMax = ((SetupMet391Navigator)this.navigator).SensorSetupParams.MeasRangeMax;

			if(tempMin > tempMax)
			{
				double hilfe = tempMin;
				tempMin = tempMax;
				tempMax = hilfe;
			}

			// The range shown in the tooltip uses three decimals, for example 0.000...100.000.
			if(minPhysical < tempMin || minPhysical > tempMax)
			{
				sgMinPhysical.State = State.invalid;
				sgMinPhysical.ToolTipStatus = arg.Dictionary.Text("jonas_sId_31", tempMin.ToString("0.000") + "..." + tempMax.ToString("0.000"));
			}
			else if(maxPhysical == minPhysical)
			{
				sgMinPhysical.State = State.invalid;
				sgMinPhysical.ToolTipStatus = arg.Dictionary.Text("3608");
			}
			else
			{
				sgMinPhysical.State = State.ok;
				sgMinPhysical.ToolTipStatus = "";
			}
		}

		/// <summary>
		/// Percent values are limited to a fixed band of -110 to 110, independent of the sensor
		/// range.
		/// </summary>
		private void sgMaxPercent_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			double minPercent = DtmMethodsBase.DoubleParse(sgMinPercent.CurrentValue);
			double maxPercent = DtmMethodsBase.DoubleParse(sgMaxPercent.CurrentValue);

			if(maxPercent < -110 || maxPercent > 110)
			{
				sgMaxPercent.State = State.invalid;
				sgMaxPercent.ToolTipStatus = arg.Dictionary.Text("jonas_sId_31", "-110 ... 110");
			}
			else if(maxPercent == minPercent)
			{
				sgMaxPercent.State = State.invalid;
				sgMaxPercent.ToolTipStatus = arg.Dictionary.Text("3608");
			}
			else
			{
				sgMaxPercent.State = State.ok;
				sgMaxPercent.ToolTipStatus = "";
			}
		}

		/// <summary>
		/// Mirrors the max percent handler for the lower percent value.
		/// </summary>
		private void sgMinPercent_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			double minPercent = DtmMethodsBase.DoubleParse(sgMinPercent.CurrentValue);
			double maxPercent = DtmMethodsBase.DoubleParse(sgMaxPercent.CurrentValue);

			if(minPercent < -110 || minPercent > 110)
			{
				sgMinPercent.State = State.invalid;
				sgMinPercent.ToolTipStatus = arg.Dictionary.Text("jonas_sId_31", "-110 ... 110");
			}
			else if(maxPercent == minPercent)
			{
				sgMinPercent.State = State.invalid;
				sgMinPercent.ToolTipStatus = arg.Dictionary.Text("3608");
			}
			else
			{
				sgMinPercent.State = State.ok;
				sgMinPercent.ToolTipStatus = "";
			}
		}

		/// <summary>
		/// Runs after each field's Validating handler and combines the four States: the forward
		/// step is allowed only when every field is ok, otherwise it is blocked.
		/// </summary>
		private void pageElement_Validated(object sender, System.EventArgs e)
		{
		
		if(sgMinPercent.State == State.ok && sgMaxPercent.State == State.ok && sgMinPhysical.State == State.ok && sgMaxPhysical.State == State.ok)
			navigator.BlockStepForward = false;
		else
			navigator.BlockStepForward = true;

		// Reports the change to the base page after the navigator flag has been updated.
		base.onDataChanged();
		}
		#endregion
	}
}
