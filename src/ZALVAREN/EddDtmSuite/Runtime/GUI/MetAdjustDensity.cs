/*
 * Provides a wizard page where the user picks a density unit and enters the sensor distance and
 * the minimum and maximum density. Choosing another unit in the list runs changeUnit, which
 * relabels the three fields and converts their current values between g/cm³ with centimetres and
 * kg/m³ with metres. When the page is validated, readValues writes the unit ID and both densities
 * to FB variables, then turns the densities into minimum and maximum pressures over the sensor
 * distance and writes those as well. The text boxes are the only state these two paths share, so
 * the values written are whatever the last unit switch left in them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für MetAdjustDensity.
	/// </summary>
	public class MetAdjustDensity : AssistentPageBase
	{
		private int mstNo;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private System.Windows.Forms.PictureBox pictureHd;
		private System.Windows.Forms.Label labelInfo1;
		private sgTextBox sgTextBoxDistance;
		private sgTextBox sgTextBoxMaxDensity;
		private sgDropdownList sgListAdjustUnit;
		private sgTextBox sgTextBoxMinDensity;

		public MetAdjustDensity()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			mstNo = 1;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only when this is called with disposing set to true,
			// not from a finalizer, while the base class is called in both cases.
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
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.labelInfo1 = new System.Windows.Forms.Label();
			this.sgTextBoxDistance = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxMaxDensity = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgListAdjustUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgTextBoxMinDensity = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Controls.Add(this.labelInfo1);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(564, 196);
			this.panelPicture.Controls.SetChildIndex(this.labelInfo1, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxMinDensity);
			this.panelEdit.Controls.Add(this.sgListAdjustUnit);
			this.panelEdit.Controls.Add(this.sgTextBoxMaxDensity);
			this.panelEdit.Controls.Add(this.sgTextBoxDistance);
			this.panelEdit.Location = new System.Drawing.Point(0, 228);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(564, 162);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(564, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(564, 36);
			// 
			// pictureHd
			// 
			this.pictureHd.Location = new System.Drawing.Point(328, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(552, 190);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 0;
			this.pictureHd.TabStop = false;
			// 
			// labelInfo1
			// 
			this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo1.Location = new System.Drawing.Point(16, 16);
			this.labelInfo1.Name = "labelInfo1";
			this.labelInfo1.Size = new System.Drawing.Size(304, 98);
			this.labelInfo1.TabIndex = 1;
			this.labelInfo1.Text = "Der Differenzdruck...";
			// 
			// sgTextBoxDistance
			// 
			this.sgTextBoxDistance.CurrentUnit = "";
			this.sgTextBoxDistance.CurrentValue = null;
			this.sgTextBoxDistance.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxDistance.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fixed;
			this.sgTextBoxDistance.FormatInfo = 3;
			this.sgTextBoxDistance.HelpLink = null;
			this.sgTextBoxDistance.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
			this.sgTextBoxDistance.Label = "Abstand der Sensoren (A)";
			this.sgTextBoxDistance.Location = new System.Drawing.Point(12, 54);
			this.sgTextBoxDistance.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgTextBoxDistance.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDistance.Name = "sgTextBoxDistance";
			this.sgTextBoxDistance.Readonly = false;
			this.sgTextBoxDistance.Size = new System.Drawing.Size(540, 24);
			this.sgTextBoxDistance.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxDistance.TabIndex = 1;
			this.sgTextBoxDistance.ToolTip = null;
			this.sgTextBoxDistance.ToolTipStatus = null;
			this.sgTextBoxDistance.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxMaxDensity
			// 
			this.sgTextBoxMaxDensity.CurrentUnit = "";
			this.sgTextBoxMaxDensity.CurrentValue = null;
			this.sgTextBoxMaxDensity.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxMaxDensity.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fixed;
			this.sgTextBoxMaxDensity.FormatInfo = 3;
			this.sgTextBoxMaxDensity.HelpLink = null;
			this.sgTextBoxMaxDensity.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
			this.sgTextBoxMaxDensity.Label = "Maximale Dichte";
			this.sgTextBoxMaxDensity.Location = new System.Drawing.Point(12, 90);
			this.sgTextBoxMaxDensity.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgTextBoxMaxDensity.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxMaxDensity.Name = "sgTextBoxMaxDensity";
			this.sgTextBoxMaxDensity.Readonly = false;
			this.sgTextBoxMaxDensity.Size = new System.Drawing.Size(540, 24);
			this.sgTextBoxMaxDensity.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxMaxDensity.TabIndex = 2;
			this.sgTextBoxMaxDensity.ToolTip = null;
			this.sgTextBoxMaxDensity.ToolTipStatus = null;
			this.sgTextBoxMaxDensity.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgListAdjustUnit
			// 
			this.sgListAdjustUnit.CurrentValue = null;
			this.sgListAdjustUnit.CurrentValueId = -1;
			this.sgListAdjustUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgListAdjustUnit.HelpLink = null;
			this.sgListAdjustUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
			this.sgListAdjustUnit.Label = "Abgleicheinheit des Gerätes";
			this.sgListAdjustUnit.Location = new System.Drawing.Point(12, 18);
			this.sgListAdjustUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgListAdjustUnit.MeasValueStatusSymbolInfo = "";
			this.sgListAdjustUnit.Name = "sgListAdjustUnit";
			this.sgListAdjustUnit.Size = new System.Drawing.Size(540, 24);
			this.sgListAdjustUnit.Sorted = false;
			this.sgListAdjustUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgListAdjustUnit.TabIndex = 3;
			this.sgListAdjustUnit.ToolTip = null;
			this.sgListAdjustUnit.ToolTipStatus = null;
			this.sgListAdjustUnit.ValueChanged += new System.EventHandler(this.sgListAdjustUnit_ValueChanged);
			// 
			// sgTextBoxMinDensity
			// 
			this.sgTextBoxMinDensity.CurrentUnit = "";
			this.sgTextBoxMinDensity.CurrentValue = null;
			this.sgTextBoxMinDensity.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
			this.sgTextBoxMinDensity.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Fixed;
			this.sgTextBoxMinDensity.FormatInfo = 3;
			this.sgTextBoxMinDensity.HelpLink = null;
			this.sgTextBoxMinDensity.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
			this.sgTextBoxMinDensity.Label = "Minimale Dichte";
			this.sgTextBoxMinDensity.Location = new System.Drawing.Point(12, 126);
			this.sgTextBoxMinDensity.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgTextBoxMinDensity.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxMinDensity.Name = "sgTextBoxMinDensity";
			this.sgTextBoxMinDensity.Readonly = false;
			this.sgTextBoxMinDensity.Size = new System.Drawing.Size(540, 24);
			this.sgTextBoxMinDensity.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxMinDensity.TabIndex = 4;
			this.sgTextBoxMinDensity.ToolTip = null;
			this.sgTextBoxMinDensity.ToolTipStatus = null;
			this.sgTextBoxMinDensity.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// MetAdjustDensity
			// 
			this.Name = "MetAdjustDensity";
			this.Size = new System.Drawing.Size(564, 390);
			this.Resize += new System.EventHandler(this.MetCurrentInputSel_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Writes the page values to the device variables each time the page is validated. It
		/// always reports success, because no input is checked here.
		/// </summary>
		public override bool ValidatePage()
		{
			bool success = true;

			readValues();
			return success;
		}

		private void MetCurrentInputSel_Resize(object sender, System.EventArgs e)
		{
			int controlWidth = SpecialPage.EmbeddedControlWidth(Width);
			int[] tabPositions = sgBaseControl.GetTabPositions(controlWidth, 24);

			int labelY = tabPositions[1] + SpecialPage.FieldsMarginLeft;
		}

		/// <summary>
		/// Updates the unit labels first and the numbers second, and both steps read the same
		/// CurrentValueId, so the labels and the values match the new selection.
		/// </summary>
		private void changeUnit()
		{
			// The unit table is used here only to look up the display text for metres and
			// centimetres.
			UnitList ul = new UnitList(UnitList.Table.Pressure);
			// The density fields take the selected unit text directly. The distance unit follows
			// the density unit: metres with kg/m³, and centimetres otherwise.
			sgTextBoxMaxDensity.CurrentUnit = sgListAdjustUnit.CurrentValue;
			sgTextBoxMinDensity.CurrentUnit = sgListAdjustUnit.CurrentValue;

			if(sgListAdjustUnit.CurrentValueId == (int)DD_UNIT.kg_per_m3_ID)
				sgTextBoxDistance.CurrentUnit = ul.Unit((int)DD_UNIT.meter_ID);
			else
				sgTextBoxDistance.CurrentUnit = ul.Unit((int)DD_UNIT.centimeter_ID);

			double min = DtmMethodsBase.DoubleParse(sgTextBoxMinDensity.CurrentValue);
			double max = DtmMethodsBase.DoubleParse(sgTextBoxMaxDensity.CurrentValue);

			double minTemp = min;
			double maxTemp = max;

			// The values in the boxes are taken to be in the other unit, the one selected before
			// the change. Switching to kg/m³ turns 1.000 g/cm³ into 1000.000, and switching back
			// reverses this. Only these two density units are handled.
			if(sgListAdjustUnit.CurrentValueId == (int)DD_UNIT.kg_per_m3_ID)
			{
				minTemp = UnitConversionTable.ConvertUnit(min, (int)DD_UNIT.g_per_cm3_ID, (int)DD_UNIT.kg_per_m3_ID, null);
				maxTemp = UnitConversionTable.ConvertUnit(max, (int)DD_UNIT.g_per_cm3_ID, (int)DD_UNIT.kg_per_m3_ID, null);
			}
			else
			{
				minTemp = UnitConversionTable.ConvertUnit(min, (int)DD_UNIT.kg_per_m3_ID, (int)DD_UNIT.g_per_cm3_ID, null);
				maxTemp = UnitConversionTable.ConvertUnit(max, (int)DD_UNIT.kg_per_m3_ID, (int)DD_UNIT.g_per_cm3_ID, null);
			}
			// The values are rounded to three decimals on every switch, so switching back and
			// forth can lose precision.
			sgTextBoxMinDensity.CurrentValue = minTemp.ToString("0.000");
			sgTextBoxMaxDensity.CurrentValue = maxTemp.ToString("0.000");

			double distance = DtmMethodsBase.DoubleParse(sgTextBoxDistance.CurrentValue);
			double distanceTemp = distance;

			// The distance is converted in step with the density so that the pressure formula in
			// readValues gets matching units. For example, 150 cm becomes 1.500 m.
			if(sgListAdjustUnit.CurrentValueId == (int)DD_UNIT.kg_per_m3_ID)
				distanceTemp = UnitConversionTable.ConvertUnit(distance, (int)DD_UNIT.centimeter_ID, (int)DD_UNIT.meter_ID, null);
			else
				distanceTemp = UnitConversionTable.ConvertUnit(distance, (int)DD_UNIT.meter_ID, (int)DD_UNIT.centimeter_ID, null);

			// The distance is written back with three decimals, like the densities, so 1.5 m
			// appears as 1.500.
			sgTextBoxDistance.CurrentValue = distanceTemp.ToString("0.000");
		}

		/// <summary>
		/// Copies the page into device variables in two stages: first the unit ID and the densities
		/// exactly as shown, in the selected unit, then the pressures derived from converted copies
		/// of the same boxes. The scaling variables therefore keep the display unit, while the
		/// adjust variables hold hPa.
		/// </summary>
		private void readValues()
		{
			// Every lookup below uses this same index and the FB block, so all five variables are
			// addressed the same way.
			int indexVar = (int)DD_CONSTANTS.Index_Variables;

			// read ScalingUnit
			string name = "FbScalingUnitSel";
			// The int unit ID is widened to double both for the comparison and for the store into
			// ValueDbl.
			int value = sgListAdjustUnit.CurrentValueId;
			// Each variable is written and marked offline-changed only when its value differs.
			// Unchanged values therefore do not show up as modified.
			if(arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl != value)
			{
				arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl = value;
				arg.Variables.GetVariable(name, "FB", indexVar).SetOfflineChanged();
			}

			// read ScalingMin
			name = "FbScalingMin";
			double dValue = DtmMethodsBase.DoubleParse(sgTextBoxMinDensity.CurrentValue);
			if(arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl != dValue)
			{
				arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl = dValue;
				arg.Variables.GetVariable(name, "FB", indexVar).SetOfflineChanged();
			}

			// read ScalingMax
			name = "FbScalingMax";
			dValue = DtmMethodsBase.DoubleParse(sgTextBoxMaxDensity.CurrentValue);
			if(arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl != dValue)
			{
				arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl = dValue;
				arg.Variables.GetVariable(name, "FB", indexVar).SetOfflineChanged();
			}

			// calculate density values
			double d = DtmMethodsBase.DoubleParse(sgTextBoxDistance.CurrentValue);
			// The boxes are parsed again into fresh locals, so the conversion below does not alter
			// the scaling values already written above.
			double max = DtmMethodsBase.DoubleParse(sgTextBoxMaxDensity.CurrentValue);
			double min = DtmMethodsBase.DoubleParse(sgTextBoxMinDensity.CurrentValue);

			// Only g/cm³ input is converted. Any other selected unit is used as is, which assumes
			// the values are already in kg/m³ and the distance in metres.
			if(sgListAdjustUnit.CurrentValueId == (int)DD_UNIT.g_per_cm3_ID)
			{
				d = UnitConversionTable.ConvertUnit(d, (int)DD_UNIT.centimeter_ID, (int)DD_UNIT.meter_ID, null);
				max = UnitConversionTable.ConvertUnit(max, (int)DD_UNIT.g_per_cm3_ID, (int)DD_UNIT.kg_per_m3_ID, null);
				min = UnitConversionTable.ConvertUnit(min, (int)DD_UNIT.g_per_cm3_ID, (int)DD_UNIT.kg_per_m3_ID, null);
			}

			// The hydrostatic pressure ρ·g·h is in Pa, and dividing by 100 gives hPa (mbar). For
			// example, 1000 kg/m³ over 1 m gives 1000 · 9.80665 · 1 / 100 = 98.0665.
			double maxVal = (max *9.80665 * d) / 100;
			// The minimum uses the same formula, so 800 kg/m³ over 1.5 m gives 800 · 9.80665 · 1.5
			// / 100 = 117.6798.
			double minVal = (min *9.80665 * d) / 100;

			// The pressures are compared by exact double equality, so a recomputed value that
			// differs even in the last bit counts as a change and sets the offline-changed flag.
			name = "FbAdjustMaxPhysical";
			if(arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl != maxVal)
			{
				arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl = maxVal;
				arg.Variables.GetVariable(name, "FB", indexVar).SetOfflineChanged();
			}

			name = "FbAdjustMinPhysical";
			if(arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl != minVal)
			{
				arg.Variables.GetVariable(name, "FB", indexVar).ValueDbl = minVal;
				arg.Variables.GetVariable(name, "FB", indexVar).SetOfflineChanged();
			}
		}

		/// <summary>
		/// Hooked to the unit list's ValueChanged event in InitializeComponent.
		/// </summary>
		private void sgListAdjustUnit_ValueChanged(object sender, System.EventArgs e)
		{
			// Changing the unit converts the values already entered instead of clearing them.
			changeUnit();
		}
	}
}
