namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	using ZALVAREN.EddDtmSuite.sgControls;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
	using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

	// <summary> 
	// The "CalibrationWeight" is a Specialpage of ASSISTENT 
	// It contains the mechanism to specify factor by 
	// entering the measured weight for a previously configured 
	// amount of time.
	// </summary>
	public class CalibrationWeight : AssistentPageBase
	{
		private PictureBox pictureArea;
		private PictureGenerator pictGen = null;

		private sgTextBox sgTextBoxCounts;
		private sgTextBox sgTextBoxTime;
		private sgTextBox sgTextBoxWeight;
		private sgTextBox sgTextBoxSpeed;

		private sgNote sgNote1;

		private System.ComponentModel.Container components = null;

		// <summary>
		// Public constructor
		// </summary>
		public CalibrationWeight()
		{
			// Initiates the CalibrationWeight Control
			InitializeComponent();
		}

		// <summary>
		// Clean up any resources being used.
		// </summary>
		protected override void Dispose( bool disposing )
		{
			// Dispose containers
			if( disposing )
			{
				//Dispose of the components in the container (if any)
				if( components != null ) 
				{
					components.Dispose();
				}
			}
			// Dispose AbssistantPageBase
			base.Dispose( disposing );
		}


		// <summary>
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxTime = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxWeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxSpeed = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Controls.Add(this.sgTextBoxSpeed);
			this.panelEdit.Controls.Add(this.sgTextBoxWeight);
			this.panelEdit.Controls.Add(this.sgTextBoxTime);
			this.panelEdit.Controls.Add(this.sgTextBoxCounts);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 224);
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
			// pictureArea
			// 
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pictureArea.Location = new System.Drawing.Point(16, 16);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgTextBoxCounts
			// 
			this.sgTextBoxCounts.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgTextBoxCounts.CurrentUnit = "";
			this.sgTextBoxCounts.CurrentValue = null;
			this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxCounts.Format = ((ZALVAREN.EddDtmSuite.sgControls.Format)(0));
			this.sgTextBoxCounts.FormatInfo = 0;
			this.sgTextBoxCounts.HelpLink = null;
			this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxCounts.Label = "Ermittelte Pulsrate";
			this.sgTextBoxCounts.Location = new System.Drawing.Point(0, 16);
			this.sgTextBoxCounts.Name = "sgTextBoxCounts";
			this.sgTextBoxCounts.Readonly = false;
			this.sgTextBoxCounts.Size = new System.Drawing.Size(568, 24);
			this.sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Okay;
			this.sgTextBoxCounts.TabIndex = 5;
			this.sgTextBoxCounts.ToolTip = null;
			this.sgTextBoxCounts.ToolTipStatus = null;
			this.sgTextBoxCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxTime
			// 
			this.sgTextBoxTime.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgTextBoxTime.CurrentUnit = "";
			this.sgTextBoxTime.CurrentValue = null;
			this.sgTextBoxTime.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxTime.Format = ((ZALVAREN.EddDtmSuite.sgControls.Format)(0));
			this.sgTextBoxTime.FormatInfo = 0;
			this.sgTextBoxTime.HelpLink = null;
			this.sgTextBoxTime.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxTime.Label = "Dauer der Messung";
			this.sgTextBoxTime.Location = new System.Drawing.Point(0, 48);
			this.sgTextBoxTime.Name = "sgTextBoxTime";
			this.sgTextBoxTime.Readonly = false;
			this.sgTextBoxTime.Size = new System.Drawing.Size(568, 24);
			this.sgTextBoxTime.State = ZALVAREN.EddDtmSuite.sgControls.State.Okay;
			this.sgTextBoxTime.TabIndex = 6;
			this.sgTextBoxTime.ToolTip = null;
			this.sgTextBoxTime.ToolTipStatus = null;
			this.sgTextBoxTime.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxWeight
			// 
			this.sgTextBoxWeight.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgTextBoxWeight.CurrentUnit = "kg";
			this.sgTextBoxWeight.CurrentValue = "";
			this.sgTextBoxWeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxWeight.Format = ((ZALVAREN.EddDtmSuite.sgControls.Format)(0));
			this.sgTextBoxWeight.FormatInfo = 0;
			this.sgTextBoxWeight.HelpLink = null;
			this.sgTextBoxWeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxWeight.Label = "Gewicht des Materials des Messdurchlaufs";
			this.sgTextBoxWeight.Location = new System.Drawing.Point(0, 112);
			this.sgTextBoxWeight.Name = "sgTextBoxWeight";
			this.sgTextBoxWeight.Readonly = false;
			this.sgTextBoxWeight.Size = new System.Drawing.Size(568, 24);
			this.sgTextBoxWeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Okay;
			this.sgTextBoxWeight.TabIndex = 7;
			this.sgTextBoxWeight.ToolTip = null;
			this.sgTextBoxWeight.ToolTipStatus = null;
			this.sgTextBoxWeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxWeight.UnitChanged += new System.EventHandler(this.sgTextBoxWeight_UnitChanged);
			// 
			// sgTextBoxSpeed
			// 
			this.sgTextBoxSpeed.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgTextBoxSpeed.CurrentUnit = "";
			this.sgTextBoxSpeed.CurrentValue = null;
			this.sgTextBoxSpeed.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxSpeed.Format = ((ZALVAREN.EddDtmSuite.sgControls.Format)(0));
			this.sgTextBoxSpeed.FormatInfo = 0;
			this.sgTextBoxSpeed.HelpLink = null;
			this.sgTextBoxSpeed.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxSpeed.Label = "Geschwindigkeit des Bandes";
			this.sgTextBoxSpeed.Location = new System.Drawing.Point(0, 80);
			this.sgTextBoxSpeed.Name = "sgTextBoxSpeed";
			this.sgTextBoxSpeed.Readonly = false;
			this.sgTextBoxSpeed.Size = new System.Drawing.Size(568, 24);
			this.sgTextBoxSpeed.State = ZALVAREN.EddDtmSuite.sgControls.State.Okay;
			this.sgTextBoxSpeed.TabIndex = 8;
			this.sgTextBoxSpeed.ToolTip = null;
			this.sgTextBoxSpeed.ToolTipStatus = null;
			this.sgTextBoxSpeed.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgNote1
			// 
			this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Critical;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Default;
			this.sgNote1.Label = null;
			this.sgNote1.Location = new System.Drawing.Point(0, 152);
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(584, 56);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Okay;
			this.sgNote1.TabIndex = 9;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			// 
			// CalibrationWeight
			// 
			this.Name = "CalibrationWeight";
			this.Size = new System.Drawing.Size(592, 456);
			this.Resize += new System.EventHandler(this.CalibrationWeight_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		// <summary>
		// Validates the page. Is called when switching to the 
		// subsequent assistent page.
		// </summary>
		public override bool ValidatePage()
		{
			((ICalibrationNavigator)navigator).CalibrationWeight = sgTextBoxWeight.CurrentValue;

            ((ICalibrationNavigator)navigator).CalibrationTime = sgTextBoxTime.CurrentValue;
            ((ICalibrationNavigator)navigator).CalibrationCounts = sgTextBoxCounts.CurrentValue;
            ((ICalibrationNavigator)navigator).CalibrationSpeed = sgTextBoxSpeed.CurrentValue;

            // The page always validates. Values go to the navigator as entered, including an empty
            // weight.
            return true;
		}


		// <summary>
		// Initialises the page. Is called when switching to an assistent page.
		// </summary>
		protected override bool initPage()
		{
			ZalvarenSubDeviceId _zalvarenSubDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            
			P3TracFunctions functions = new P3TracFunctions();
			UnitList _units = new UnitList(UnitList.Table.MassUnit);

			labelHeader.Text = arg.Dictionary.Text("jdoe_sId_733");

			sgTextBoxCounts.Label = arg.Dictionary.Text("jdoe_sId_647");
			sgTextBoxTime.Label = arg.Dictionary.Text("jdoe_sId_731");
			sgTextBoxSpeed.Label = arg.Dictionary.Text("jdoe_sId_732");
			sgTextBoxWeight.Label = arg.Dictionary.Text("jdoe_sId_830");
			sgNote1.Label = arg.Dictionary.Text("jdoe_sId_807");

			// These counts and time values are replaced by the navigator's values at the end of
			// this method.
			sgTextBoxCounts.CurrentValue = "45";
			sgTextBoxCounts.CurrentUnit = "ct/s";
			// The count, time and speed fields are disabled because they only show measured
			// values; only the weight is entered by the user.
			sgTextBoxCounts.Enabled = false;
			sgTextBoxTime.CurrentValue = "12";
			sgTextBoxTime.CurrentUnit = "s";
			sgTextBoxTime.Enabled = false;

			sgTextBoxSpeed.Enabled = false;
			sgTextBoxSpeed.CurrentUnit = _units.Unit(arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt);

			SelectionList totalizerUnits = functions.TotalizerUnitList(arg);
			// The weight units are cleared first so that repeated visits to the page do not add
			// duplicate entries.
			sgTextBoxWeight.UnitsClear();
			foreach (SelctionListItem _ul in totalizerUnits.Items)
			{
				// Each item's Name must hold an integer unit id; int.Parse throws on any other
				// text and stops the page from opening.
				sgTextBoxWeight.UnitAdd(int.Parse(_ul.Name), _ul.Label);
			}
			sgTextBoxWeight.RecalcLayout();
			// The speed field is shown only when the device's process speed column is visible.
			if (functions.ProcessSpeedColVisible(arg))
			{
				sgTextBoxSpeed.Visible = true;
			}
			else
			{
				sgTextBoxSpeed.Visible = false;
			}
			sgTextBoxWeight.CurrentUnit = _units.Unit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);

			// The stored weight is written only after the unit list has been refilled and the mass
			// unit selected, so the value appears next to the unit chosen from the totalizer
			// units.
			sgTextBoxWeight.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationWeight;

			// These values come from the navigator, so the measured data are shown again when the
			// page is re-entered.
			sgTextBoxTime.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationTime;
			sgTextBoxCounts.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationCounts;
			sgTextBoxSpeed.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationSpeed;

			// Once this page has been shown, the wizard does not allow stepping back to earlier
			// pages.
			navigator.BlockStepBack = true;

			showInfo();

			return true;
		}


		// <summary>
		// Callback functionality.
		// </summary>
		// <param name="messageType">The message type string. For messages from GUI to DD
		// the messages types are listed in MessageHelper. When this assistent is used in
		// different DDs, the type of theses messages might differ.</param>
		// <param name="messageData">A messages may contain data, e.g. a messageData is the name
		// of the appropriate EDD variable, that should be stored to a certain file in wizard SYSCOND.
		// If a message contains no data, this parameter is empty, i.e. string.Empty.</param>
		// <returns>The return string will be evaluated within the EDD and sent back to GUI in the
		// same thread. The return value of this function is for test purposes only. It has no meaning
		// for passing information from EDD to the assistent.</returns>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Every message is answered with "1"; this page ignores both the type and the data.
			return "1";
		}


		// <summary>
		// Show an explanatory picture related to these specific settings.
		// </summary>
		private void showInfo()
		{
			pictGen = PictureGenerator.GetPictureGenerator(string.Empty);
			// Pictures are loaded from the Bitmaps folder below the DTM path.
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictGen.PictureName = "Pages\\PgPRO_ADJ_WeighScale.png";
			pictureArea.Image = pictGen.GetPicture(string.Empty);
		}


		private void CalibrationWeight_Resize(object sender, System.EventArgs e)
		{
			// Every field gets the same left margin and width, so the fields stay aligned as the
			// page is resized.
			int iUseControlWidth = PageUc.SpecialPage.EmbeddedControlWidth(Width);
			int iFieldsMarginLeft = sgBaseControl.GetTabPositions(iUseControlWidth, 24)[1]
										+ PageUc.SpecialPage.FieldsMarginLeft;

			// Set left position of all fields according to the current layout
			sgTextBoxCounts.Left = PageUc.SpecialPage.FieldsMarginLeft;
			sgTextBoxTime.Left = PageUc.SpecialPage.FieldsMarginLeft;
			sgTextBoxSpeed.Left = PageUc.SpecialPage.FieldsMarginLeft;
			sgTextBoxWeight.Left = PageUc.SpecialPage.FieldsMarginLeft;
			sgNote1.Left = PageUc.SpecialPage.FieldsMarginLeft;

			// Set width of all fields according to the current layout
			sgTextBoxCounts.Width = iUseControlWidth;
			sgTextBoxTime.Width = iUseControlWidth;
			sgTextBoxSpeed.Width = iUseControlWidth;
			sgTextBoxWeight.Width = iUseControlWidth;
			sgNote1.Width = iUseControlWidth;
		}

		/// <summary>
		/// The unit id reaches the navigator only here, when the user changes the unit, because
		/// ValidatePage copies the values but not the unit.
		/// </summary>
		private void sgTextBoxWeight_UnitChanged(object sender, EventArgs e)
		{
			( (ICalibrationNavigator)navigator ).CalibrationWeightUnitId = sgTextBoxWeight.CurrentUnitId();
		}
	}
}
