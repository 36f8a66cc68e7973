/*
 * An assistant page for the scaling settings of a function block: unit group, unit, format, and
 * the 100% and 0% values, each bound by name to a block variable. initPage sets the header,
 * picture and labels, picks the unit list for the channel type, and initializes every control
 * before calling UpdateControls. UpdateControls reloads the values and enables each control
 * through GetEnabled, based on the navigator's channel type. The flowUnit field holds the unit
 * that the stored Min and Max values are in. When the unit selection changes, ChangeUnit converts
 * those values to the new unit before the controls refresh.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Assistent page to set up the scaling
	/// </summary>
	public class SetupLinScaling : AssistentPageBase
	{
        private System.Windows.Forms.PictureBox pictureAppl;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgFbScalingUnitGroupSel;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgFbScalingUnitSel;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgFbScalingFormat;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgFbScalingMax;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgFbScalingMin;

		/// <summary>
		/// Unit index that the FbScalingMin and FbScalingMax variables are currently expressed in.
		/// It is read in initPage and advanced by ChangeUnit only after both values are converted.
		/// </summary>
		private int flowUnit = 0;


		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public SetupLinScaling()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			// Components are released only on an explicit dispose, and the base class is disposed
			// in either case.
			if (disposing)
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
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.sgFbScalingUnitGroupSel = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgFbScalingMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgFbScalingUnitSel = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgFbScalingFormat = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgFbScalingMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgFbScalingMin);
            this.panelEdit.Controls.Add(this.sgFbScalingFormat);
            this.panelEdit.Controls.Add(this.sgFbScalingUnitSel);
            this.panelEdit.Controls.Add(this.sgFbScalingMax);
            this.panelEdit.Controls.Add(this.sgFbScalingUnitGroupSel);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 178);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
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
            // pictureAppl
            // 
            this.pictureAppl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureAppl.Location = new System.Drawing.Point(8, 8);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(576, 184);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 1;
            this.pictureAppl.TabStop = false;
            // 
            // sgFbScalingUnitGroupSel
            // 
            this.sgFbScalingUnitGroupSel.CurrentValue = null;
            this.sgFbScalingUnitGroupSel.CurrentValueId = -1;
            this.sgFbScalingUnitGroupSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.s255;
            this.sgFbScalingUnitGroupSel.HelpLink = null;
            this.sgFbScalingUnitGroupSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgFbScalingUnitGroupSel.Label = "messgrösse";
            this.sgFbScalingUnitGroupSel.Location = new System.Drawing.Point(0, 16);
            this.sgFbScalingUnitGroupSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgFbScalingUnitGroupSel.MeasValueStatusSymbolInfo = "";
            this.sgFbScalingUnitGroupSel.Name = "sgFbScalingUnitGroupSel";
            this.sgFbScalingUnitGroupSel.Size = new System.Drawing.Size(576, 24);
            this.sgFbScalingUnitGroupSel.Sorted = false;
            this.sgFbScalingUnitGroupSel.State = ZALVAREN.EddDtmSuite.sgControls.State.DefaultValue;
            this.sgFbScalingUnitGroupSel.TabIndex = 0;
            this.sgFbScalingUnitGroupSel.ToolTip = null;
            this.sgFbScalingUnitGroupSel.ToolTipStatus = null;
            // 
            // sgFbScalingMax
            // 
            this.sgFbScalingMax.CurrentUnit = null;
            this.sgFbScalingMax.CurrentValue = null;
            this.sgFbScalingMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.s255;
            this.sgFbScalingMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.g;
            this.sgFbScalingMax.FormatInfo = 0;
            this.sgFbScalingMax.HelpLink = null;
            this.sgFbScalingMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgFbScalingMax.Label = "100%";
            this.sgFbScalingMax.Location = new System.Drawing.Point(0, 112);
            this.sgFbScalingMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgFbScalingMax.MeasValueStatusSymbolInfo = "";
            this.sgFbScalingMax.Name = "sgFbScalingMax";
            this.sgFbScalingMax.Readonly = false;
            this.sgFbScalingMax.Size = new System.Drawing.Size(576, 24);
            this.sgFbScalingMax.State = ZALVAREN.EddDtmSuite.sgControls.State.DefaultValue;
            this.sgFbScalingMax.TabIndex = 1;
            this.sgFbScalingMax.ToolTip = null;
            this.sgFbScalingMax.ToolTipStatus = null;
            this.sgFbScalingMax.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgFbScalingMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgFbScalingMax.ValueChanged += new System.EventHandler(this.sgFbScalingMax_ValueChanged);
            // 
            // sgFbScalingUnitSel
            // 
            this.sgFbScalingUnitSel.CurrentValue = null;
            this.sgFbScalingUnitSel.CurrentValueId = -1;
            this.sgFbScalingUnitSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.s255;
            this.sgFbScalingUnitSel.HelpLink = null;
            this.sgFbScalingUnitSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgFbScalingUnitSel.Label = "einheit";
            this.sgFbScalingUnitSel.Location = new System.Drawing.Point(0, 48);
            this.sgFbScalingUnitSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgFbScalingUnitSel.MeasValueStatusSymbolInfo = "";
            this.sgFbScalingUnitSel.Name = "sgFbScalingUnitSel";
            this.sgFbScalingUnitSel.Size = new System.Drawing.Size(576, 24);
            this.sgFbScalingUnitSel.Sorted = false;
            this.sgFbScalingUnitSel.State = ZALVAREN.EddDtmSuite.sgControls.State.DefaultValue;
            this.sgFbScalingUnitSel.TabIndex = 2;
            this.sgFbScalingUnitSel.ToolTip = null;
            this.sgFbScalingUnitSel.ToolTipStatus = null;
            this.sgFbScalingUnitSel.ValueChanged += new System.EventHandler(this.sgFbScalingUnitSel_ValueChanged);
            // 
            // sgFbScalingFormat
            // 
            this.sgFbScalingFormat.CurrentValue = null;
            this.sgFbScalingFormat.CurrentValueId = -1;
            this.sgFbScalingFormat.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.s255;
            this.sgFbScalingFormat.HelpLink = null;
            this.sgFbScalingFormat.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgFbScalingFormat.Label = "format";
            this.sgFbScalingFormat.Location = new System.Drawing.Point(0, 80);
            this.sgFbScalingFormat.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgFbScalingFormat.MeasValueStatusSymbolInfo = "";
            this.sgFbScalingFormat.Name = "sgFbScalingFormat";
            this.sgFbScalingFormat.Size = new System.Drawing.Size(576, 24);
            this.sgFbScalingFormat.Sorted = false;
            this.sgFbScalingFormat.State = ZALVAREN.EddDtmSuite.sgControls.State.DefaultValue;
            this.sgFbScalingFormat.TabIndex = 3;
            this.sgFbScalingFormat.ToolTip = null;
            this.sgFbScalingFormat.ToolTipStatus = null;
            this.sgFbScalingFormat.ValueChanged += new System.EventHandler(this.sgFbScalingFormat_ValueChanged);
            // 
            // sgFbScalingMin
            // 
            this.sgFbScalingMin.CurrentUnit = null;
            this.sgFbScalingMin.CurrentValue = null;
            this.sgFbScalingMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.s255;
            this.sgFbScalingMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.g;
            this.sgFbScalingMin.FormatInfo = 0;
            this.sgFbScalingMin.HelpLink = null;
            this.sgFbScalingMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.One;
            this.sgFbScalingMin.Label = "0%";
            this.sgFbScalingMin.Location = new System.Drawing.Point(0, 144);
            this.sgFbScalingMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgFbScalingMin.MeasValueStatusSymbolInfo = "";
            this.sgFbScalingMin.Name = "sgFbScalingMin";
            this.sgFbScalingMin.Readonly = false;
            this.sgFbScalingMin.Size = new System.Drawing.Size(576, 24);
            this.sgFbScalingMin.State = ZALVAREN.EddDtmSuite.sgControls.State.DefaultValue;
            this.sgFbScalingMin.TabIndex = 4;
            this.sgFbScalingMin.ToolTip = null;
            this.sgFbScalingMin.ToolTipStatus = null;
            this.sgFbScalingMin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgFbScalingMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgFbScalingMin.ValueChanged += new System.EventHandler(this.sgFbScalingMin_ValueChanged);
            // 
            // SetupLinScaling
            // 
            this.Name = "SetupLinScaling";
            this.Size = new System.Drawing.Size(592, 410);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Initialize page. 
		/// </summary>
		protected override bool initPage()
		{
			minimumSize	= new Size(592, 410);

			panelHeader.Visible			= true;
			labelHeader.Text			= arg.Dictionary.Text("3904");
			lblHdInfo.Text				= "("  + arg.Dictionary.Text("jdoe_sId_190") + ")";

			Util.PictureGenerator picGen = Util.PictureGenerator.GetPictureGenerator("");
			picGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			picGen.PictureName = "Pages\\PgXX_SKLNG.png";			
			pictureAppl.Image = picGen.GetPicture("");

			// The unit is captured before the controls are initialized so that a later selection
			// change has a source unit to convert from.
			flowUnit	= arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
			
			sgFbScalingUnitGroupSel.Initialize("FbScalingUnitGroupSel", arg);
			// For channel types 241 to 246, the unit dropdown is given the VolumeFlowUnitList
			// function, which has to happen before Initialize at 269. Other types keep the
			// control's own list.
			int linType = ((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType;
			switch (linType)
			{
				case 241:
				case 242:
				case 243:
				case 244:
				case 245:
				case 246:
					sgFbScalingUnitSel.ListFunction = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.ElementPropertyMethod();
					sgFbScalingUnitSel.ListFunction.Function = "VolumeFlowUnitList";
					break;
				default:
					break;
			}
			sgFbScalingUnitSel.Initialize("FbScalingUnitSel", arg);

			sgFbScalingFormat.Initialize("FbScalingFormat", arg);
			sgFbScalingMax.Initialize("FbScalingMax", arg);
			sgFbScalingMin.Initialize("FbScalingMin", arg);

			// translations
			sgFbScalingUnitGroupSel.Label	= arg.Dictionary.Text("2606");
			sgFbScalingUnitSel.Label	= arg.Dictionary.Text("2607");
			sgFbScalingFormat.Label		= arg.Dictionary.Text("4616");
			sgFbScalingMax.Label		= arg.Dictionary.Text("2624");
			sgFbScalingMin.Label		= arg.Dictionary.Text("2623");
			
			// Values and enabled states are refreshed only after every control has been
			// initialized.
			UpdateControls();
			return true;
		}

		/// <summary>
		/// Check the last edited values.
		/// </summary>
		public override bool ValidatePage()
		{
			// No checks are made, so the page accepts whatever values were entered.
			return true;
		}

		/// <summary>
		/// Update all variabls
		/// </summary>
		private void UpdateControls()
		{
			sgFbScalingUnitGroupSel.UpdateValue();
			sgFbScalingUnitSel.UpdateValue();
			sgFbScalingFormat.UpdateValue();
			sgFbScalingMax.UpdateValue();
			sgFbScalingMin.UpdateValue();

			// The channel type is read again on each refresh. The cast throws if the navigator is
			// not a SetupMet391Navigator.
			sgFbScalingUnitGroupSel.Enabled	= GetEnabled("FbScalingUnitGroupSel",	((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType);
			sgFbScalingUnitSel.Enabled		= GetEnabled("FbScalingUnitSel",		((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType);
			sgFbScalingFormat.Enabled		= GetEnabled("FbScalingFormat",			((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType);
			sgFbScalingMax.Enabled			= GetEnabled("FbScalingMax",			((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType);
			sgFbScalingMin.Enabled			= GetEnabled("FbScalingMin",			((SetupMet391Navigator) navigator).AppSetupParams.AppOpenChannelType);
		}

		/// <summary>
		/// Validates unit change and converts Min and Max accordingly
		/// </summary>
		private void ChangeUnit()
		{
			int newIdx	= sgFbScalingUnitSel.CurrentValueId;

			// Conversion runs only when the selected index differs, so re-selecting the current
			// unit leaves Min and Max unchanged.
			if (flowUnit != newIdx)
			{
				// convert min and max values to new unit
				ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList.Table.VolumeFlow);
				// Min and then Max are read, converted from flowUnit to newIdx and written back.
				// flowUnit is updated last, so both values use the same source unit.
				double curValue	= arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl;
				arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = unitList.ConvertUnit(curValue, flowUnit, newIdx);
				curValue		= arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;
				arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = unitList.ConvertUnit(curValue, flowUnit, newIdx);
				flowUnit	= newIdx;
			}
		}

		/// <summary>
		/// UnitSel has changed
		/// </summary>
		private void sgFbScalingUnitSel_ValueChanged(object sender, System.EventArgs e)
		{
			// The new unit is committed first, then Min and Max are converted in the variables,
			// and UpdateControls re-reads them so the text boxes show the converted numbers.
			sgFbScalingUnitSel.OnValueChanged();
			ChangeUnit();
			UpdateControls();
		}

		private void sgFbScalingFormat_ValueChanged(object sender, System.EventArgs e)
		{
			sgFbScalingFormat.OnValueChanged();
			UpdateControls();
		}

		/// <summary>
		/// A Max or Min edit only commits its own value and refreshes no other control.
		/// </summary>
		private void sgFbScalingMax_ValueChanged(object sender, System.EventArgs e)
		{
			sgFbScalingMax.OnValueChanged();
		}

		private void sgFbScalingMin_ValueChanged(object sender, System.EventArgs e)
		{
			sgFbScalingMin.OnValueChanged();
		}

		/// <summary>
		/// The unit group control is disabled in every mode. Mode 9 also disables the unit, Max and
		/// Min, mode 10 disables only the unit, and modes 241 to 246 disable Max and Min. For
		/// example, linMode 10 with "FbScalingMax" returns true, and any unlisted mode enables
		/// everything except the unit group.
		/// </summary>
		private bool GetEnabled(string parameter, int linMode)
		{
			bool visible = true;

			if (parameter == "FbScalingUnitGroupSel")
				return false;

			switch (linMode)
			{
				case 9:
					{
						if (parameter == "FbScalingMax" || parameter == "FbScalingMin" || parameter == "FbScalingUnitSel")
							visible = false;
						break;
					}
				case 10:
					{
						if (parameter == "FbScalingUnitSel")
							visible = false;
						break;
					}
				case 241:
				case 242:
				case 243:
				case 244:
				case 245:
				case 246:
					{
						if (parameter == "FbScalingMax" || parameter == "FbScalingMin")
							visible = false;
						break;
					}
				default:
					break;
			}
			return visible;
		}
	}
}
