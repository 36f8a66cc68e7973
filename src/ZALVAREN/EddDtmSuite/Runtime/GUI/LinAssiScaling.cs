/*
 * Lets the user pick a scaling unit, a number format and the values that 0 % and 100 % map to,
 * holding them in a LinTabManager that initPage fills from the instance variables. For Fmcw and
 * Flex device types, initPage also loads the adjustment range normalized to percent, the vessel
 * dimensions and the linearization table, and ValidatePage hands the whole manager to the
 * functions object. The dropdown handlers write unit and format changes to their variables at
 * once, while edited scale values only update the manager. initPage must run before any handler,
 * since it creates ltm and func, which they use.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// The assistant page for the scaling of the linearization
	/// </summary>
	public class LinAssiScaling : AssistentPageBase
	{
		/// <summary>
		/// Created anew by initPage in both branches, but saved through func only for Fmcw or Flex
		/// devices.
		/// </summary>
		LinTabManager ltm;
		/// <summary>
		/// Read only in the Fmcw/Flex branch; for other devices it stays 0, so showInfo matches no
		/// case and leaves the generator's own picture name in place.
		/// </summary>
		int linearizationMode;
		bool _isFmcw = false, _isFlexP3 = false;

		private System.Windows.Forms.Label labelInfo;
		private PictureGenerator pictGen;
		private System.Windows.Forms.PictureBox pictureArea;
		private sgControls.sgTextBox sgTextBoxScaleMax;
		private sgControls.sgTextBox sgTextBoxScaleMin;
		private sgControls.sgDropdownList sgScalingUnit;
		private sgControls.sgDropdownList sgScalingFormat;
		private sgControls.sgNote sgNoteInfo;
		/// <summary>
		/// Resolves parameter names and selection lists for the current device; every handler
		/// depends on initPage having set it.
		/// </summary>
		private P3Functions func;
		#region from generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initialize a new instance of <see cref="LinAssiScaling"/>
		/// </summary>
		public LinAssiScaling()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Clean up any resources being used.
		/// <summary>
		/// Cleanup routine
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssiScaling));
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.sgScalingUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgScalingFormat = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgTextBoxScaleMax = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxScaleMin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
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
            this.sgScalingUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
            this.sgScalingUnit.HelpLink = null;
            this.sgScalingUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Half;
            this.sgScalingUnit.Label = "Skalierungseinheit";
            this.sgScalingUnit.Location = new System.Drawing.Point(16, 80);
            this.sgScalingUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgScalingUnit.MeasValueStatusSymbolInfo = "";
            this.sgScalingUnit.Name = "sgScalingUnit";
            this.sgScalingUnit.Size = new System.Drawing.Size(600, 24);
            this.sgScalingUnit.Sorted = false;
            this.sgScalingUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgScalingUnit.TabIndex = 51;
            this.sgScalingUnit.ToolTip = null;
            this.sgScalingUnit.ToolTipStatus = null;
            this.sgScalingUnit.ValueChanged += new System.EventHandler(this.sgScalingUnit_ValueChanged);
            // 
            // sgScalingFormat
            // 
            this.sgScalingFormat.CurrentValue = null;
            this.sgScalingFormat.CurrentValueId = -1;
            this.sgScalingFormat.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
            this.sgScalingFormat.HelpLink = null;
            this.sgScalingFormat.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Half;
            this.sgScalingFormat.Label = "Skalierungsformat";
            this.sgScalingFormat.Location = new System.Drawing.Point(16, 112);
            this.sgScalingFormat.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgScalingFormat.MeasValueStatusSymbolInfo = "";
            this.sgScalingFormat.Name = "sgScalingFormat";
            this.sgScalingFormat.Size = new System.Drawing.Size(600, 24);
            this.sgScalingFormat.Sorted = false;
            this.sgScalingFormat.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgScalingFormat.TabIndex = 52;
            this.sgScalingFormat.ToolTip = null;
            this.sgScalingFormat.ToolTipStatus = null;
            this.sgScalingFormat.ValueChanged += new System.EventHandler(this.sgScalingFormat_ValueChanged);
            // 
            // sgTextBoxScaleMax
            // 
            this.sgTextBoxScaleMax.CurrentUnit = "";
            this.sgTextBoxScaleMax.CurrentValue = null;
            this.sgTextBoxScaleMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
            this.sgTextBoxScaleMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxScaleMax.FormatInfo = ((byte)(0));
            this.sgTextBoxScaleMax.HelpLink = null;
            this.sgTextBoxScaleMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Half;
            this.sgTextBoxScaleMax.Label = "100 % entspricht";
            this.sgTextBoxScaleMax.Location = new System.Drawing.Point(16, 144);
            this.sgTextBoxScaleMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxScaleMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxScaleMax.Name = "sgTextBoxScaleMax";
            this.sgTextBoxScaleMax.Readonly = false;
            this.sgTextBoxScaleMax.Size = new System.Drawing.Size(600, 24);
            this.sgTextBoxScaleMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
            this.sgTextBoxScaleMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Half;
            this.sgTextBoxScaleMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxScaleMin.FormatInfo = ((byte)(0));
            this.sgTextBoxScaleMin.HelpLink = null;
            this.sgTextBoxScaleMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Half;
            this.sgTextBoxScaleMin.Label = "0 % entspricht";
            this.sgTextBoxScaleMin.Location = new System.Drawing.Point(16, 176);
            this.sgTextBoxScaleMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxScaleMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxScaleMin.Name = "sgTextBoxScaleMin";
            this.sgTextBoxScaleMin.Readonly = false;
            this.sgTextBoxScaleMin.Size = new System.Drawing.Size(600, 24);
            this.sgTextBoxScaleMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxScaleMin.TabIndex = 54;
            this.sgTextBoxScaleMin.ToolTip = null;
            this.sgTextBoxScaleMin.ToolTipStatus = null;
            this.sgTextBoxScaleMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxScaleMin.ValueChanged += new System.EventHandler(this.sgTextBoxScaleMin_ValueChanged);
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Information;
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteInfo.Label = "Die gewählte Skalierungseinheit...";
            this.sgNoteInfo.Location = new System.Drawing.Point(16, 216);
            this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(640, 56);
            this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteInfo.TabIndex = 55;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // LinAssiScaling
            // 
            this.Name = "LinAssiScaling";
            this.Size = new System.Drawing.Size(696, 512);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		protected override bool initPage()
		{
			minimumSize = new System.Drawing.Size (730, 512);
			// The explicit cast throws InvalidCastException if the functions object for this
			// namespace is not a P3Functions.
			func = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			UnitList unitL = new UnitList (arg.Context.TypeData.UnitTableSelection);

			_isFmcw = P3Functions.IsFmcw(arg.Context.DeviceTypeId);
			_isFlexP3 = P3Functions.IsFlex(arg.Context.DeviceTypeId);

            if (_isFmcw || _isFlexP3)
			{
				ltm = new LinTabManager ();

				// Defaults for the 0 % and 100 % positions; the normalization call overwrites them
				// through its ref parameters.
				double adj100Min = 0;
				double adj100Max = 100;

				InstanceVariables vars = arg.Variables;
				linearizationMode = vars.GetVariable("LinAssistentMode").ValueInt;

				DtmMethodsBase.NormalizePhysAdjTo100Percent(
					vars.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
					vars.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
					vars.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
					vars.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
					ref adj100Min,
					ref adj100Max);

				ltm.AdjDist0 = (float)adj100Min;
				ltm.AdjDist100 = (float)adj100Max;

				ltm.Scale0 = (float)vars.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
				ltm.Scale100 = (float)vars.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;

				ltm.SocketH = (float)vars.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
				ltm.VesselH = (float)vars.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

				ltm.ScalingUnit = vars.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
				ltm.ScalingFormat = vars.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;

				// Both casts require array variables; varsY is indexed by varsX's count, so it
				// must hold at least as many entries.
				var varsX = (InstanceVariableArray)vars.GetVariable("LinTabX");
				var varsY = (InstanceVariableArray)vars.GetVariable("LinTabY");

				// Copies points in order and stops after the first point whose X reaches 100,
				// keeping that point: X values 0, 40, 100, 130 load indices 0 to 2 and skip 130.
				for (int i=0; i<varsX.Variables.Count; ++i) 
				{
					var XVal = (float)varsX.Variables[i].ValueDbl;
					var YVal = (float)varsY.Variables[i].ValueDbl;
					ltm.InitPercentTablePoint(XVal, YVal, i);
					//only use linearization points until PT100 is reached.
					if (XVal >= 100)
						break;
				}
			}
			else
			{
				// Other devices get only the scale limits, unit and format; the adjustment, vessel
				// and table fields keep LinTabManager's defaults.
				ltm = new LinTabManager ();
				ltm.Scale0 = (float)arg.Variables.GetVariable(func.GetParNameMinScale(arg)).ValueDbl;
				ltm.Scale100 = (float)arg.Variables.GetVariable(func.GetParNameMaxScale(arg)).ValueDbl;
				ltm.ScalingUnit = arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt;
				ltm.ScalingFormat = arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt;
			}
			
			
			labelInfo.Text = arg.Dictionary.Text("dev1_sId_130321_152024");   

			//External text box for the scaling values
			const bool showTextbox = true;
			sgTextBoxScaleMax.Visible = showTextbox;
			sgTextBoxScaleMin.Visible = showTextbox;
			sgNoteInfo.Visible = !showTextbox;


			// Read SETTING
			sgScalingUnit.Label = arg.Dictionary.Text("dev2_sId_259"); //"Skalierungseinheit"
			sgScalingFormat.Label = arg.Dictionary.Text("dev2_sId_260"); //"Skalierungsformat"
			sgTextBoxScaleMax.Label = arg.Dictionary.Text("e14"); //"100% entspricht"
			sgTextBoxScaleMin.Label = arg.Dictionary.Text("e15"); //"0% entspricht"

            // The unit dropdown is later selected by its text, so the current unit id is turned
            // into its label through this device type's unit table.
            string cuValue = unitL.Unit(arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt);
			// Read Combobox SCaling Unit Value
			SelectionList selSCUnit = func.ScalingUnitsList(arg, (int)DeviceVariableBasic.DisplayFilter.DD_AII);
			// Entries from three display filters are appended in this order; the list must be
			// filled before CurrentValue is set below.
			foreach ( SelctionListItem item in selSCUnit.Items )
			{
				sgScalingUnit.Add( item.NumValue, item.Label );
			}
			// add Custom Units too
			selSCUnit = func.ScalingUnitsList(arg, (int)DeviceVariableBasic.DisplayFilter.DD_DIF);
			foreach ( SelctionListItem item in selSCUnit.Items )
			{
				sgScalingUnit.Add( item.NumValue, item.Label );
			}
			// + Blank
			selSCUnit = func.ScalingUnitsList(arg, (int)DeviceVariableBasic.DisplayFilter.DD_NONE);
			foreach ( SelctionListItem item in selSCUnit.Items )
			{
				sgScalingUnit.Add( item.NumValue, item.Label );
			}

			sgScalingUnit.CurrentValue = cuValue;
			
			// Read Combobox Scaling Format
			SelectionList selSCFormat = func.SkalierungFormat(arg);

			foreach ( SelctionListItem item in selSCFormat.Items )
			{
				sgScalingFormat.Add( item.NumValue, item.Label );
			}
			// Unlike the unit dropdown, the format is selected by id, and that id also serves as
			// the decimal count below.
			sgScalingFormat.CurrentValueId = ltm.ScalingFormat;

			// get an initial value for the scalig textboxes based on the currently selected number of decimals
			var decFormat = "0." + new string('0', sgScalingFormat.CurrentValueId);
			sgTextBoxScaleMax.CurrentValue = ltm.Scale100.ToString(decFormat);
			sgTextBoxScaleMin.CurrentValue = ltm.Scale0.ToString(decFormat);
			sgTextBoxScaleMax.CurrentUnit = sgScalingUnit.CurrentValue;
			sgTextBoxScaleMin.CurrentUnit = sgScalingUnit.CurrentValue;
			// Called last because it reads linearizationMode, which is set above.
			showInfo ();

			return true;
		}

		public override bool ValidatePage()
		{
            // Only this path passes the edited scale values, which live solely in ltm, on to the
            // device.
            if (_isFmcw || _isFlexP3)
			func.SaveLinTabManager(arg, ltm);
			// If returns false, the page changing is not possible !!
			return true;
		}

        /// <summary>
        /// Returns "1" for every message type and data, ignoring both.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
		{
			return "1";
		}

		private void showInfo()
		{
			// Each call fetches a fresh generator and initializes it with the Bitmaps folder under
			// the DTM path.
			pictGen = PictureGenerator.GetPictureGenerator ("");

			pictGen.Initialize (arg.Context.DtmPath + "\\Bitmaps\\", 
                viewSettings,
				arg.Variables,
				0,
				arg.Dictionary,
				arg.Context);

			// show picture
			switch (linearizationMode)
			{
				case 2: // tiptank
					pictGen.PictureName = @"Pages\PgFX_Scaling_3x08x_Lagertank.png";
					break;
				case 3: // PT bullet
					pictGen.PictureName =  @"Pages\PgFX_LIN_3x08x_Kugeltank_OhnePfeile.png"; 
					break;
			}

			// Replaces the designer's default image with the generated one.
			pictureArea.Image = pictGen.GetPicture ("");
		}

		private void sgScalingUnit_ValueChanged(object sender, EventArgs e)
		{
			// When user changes scaling unit one has to use the new UnitValue to calculate the new  scaling parameters
            ltm.ScalingUnit = sgScalingUnit.CurrentValueId;
			// The variable is looked up twice by name, once to store the id and once to flag it as
			// changed offline.
			arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).ValueInt = sgScalingUnit.CurrentValueId;
			arg.Variables.GetVariable(func.GetParNameScalingUnit(arg)).SetOfflineChanged();
            // Only HART or Modbus devices also get their level unit group selection updated.
            if (func.IsHart (arg) || func.IsModbus(arg))
                func.SetScalingUnitGroupSel_Level(arg);
			
			// The boxes show the dropdown's label text, not the numeric id.
			sgTextBoxScaleMax.CurrentUnit = sgScalingUnit.CurrentValue;
			sgTextBoxScaleMin.CurrentUnit = sgScalingUnit.CurrentValue;
		}

		private void sgScalingFormat_ValueChanged(object sender, EventArgs e)
		{
			ltm.ScalingFormat = sgScalingFormat.CurrentValueId;
			arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).ValueInt = sgScalingFormat.CurrentValueId;
			arg.Variables.GetVariable(func.GetParNameScalingFormat(arg)).SetOfflineChanged();

			// update the number of decimals for the upper and lower scaling limits
			var max = double.Parse(sgTextBoxScaleMax.CurrentValue);
			// Both boxes must hold text that parses in the current culture, or double.Parse throws
			// FormatException. ToString below uses the same culture, so the decimal separator
			// carries over; switching to format 1 turns 12.34 into 12.3.
			var min = double.Parse(sgTextBoxScaleMin.CurrentValue);
			
			var decFormat = "0." + new string('0', sgScalingFormat.CurrentValueId);
			sgTextBoxScaleMax.CurrentValue = max.ToString(decFormat);
			sgTextBoxScaleMin.CurrentValue = min.ToString(decFormat);
		}

		private void sgTextBoxScaleMax_ValueChanged(object sender, EventArgs e)
		{
			// Only ltm changes here, and the value reaches the device variable only through
			// ValidatePage for Fmcw or Flex devices; float.Parse throws on non-numeric text.
			ltm.Scale100 = float.Parse(sgTextBoxScaleMax.CurrentValue);
		}

		private void sgTextBoxScaleMin_ValueChanged(object sender, EventArgs e)
		{
			// Like the maximum, this updates ltm only and throws FormatException on non-numeric
			// text.
			ltm.Scale0 = float.Parse(sgTextBoxScaleMin.CurrentValue);
		}
	}
}
