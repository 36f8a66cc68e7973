/*
 * Assistant page where the operator picks one of two weigh calibration modes, shown as list ids 0
 * and 1, beside an explanatory note and a scale picture. In initPage the list is filled from the
 * dictionary, preselected from the WeighCalibrationMode variable and locked when
 * WeighCalibrationPoints is above zero. Both the list's change handler and ValidatePage write the
 * selected id back into WeighCalibrationMode and flag it as changed offline. CalibrationNavigator
 * reads that value to choose the following weight step. On resize, the three edit controls stay on
 * the left field margin at the embedded control width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// The calibration info page with the selection of the calibration mode.
	/// </summary>
	public class CalibrationInfo : AssistentPageBase
	{
		private System.Windows.Forms.PictureBox pictureArea;
		private Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteMode;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgListMode;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelMode;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The constructor.
		/// </summary>
		public CalibrationInfo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgNoteMode = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgListMode = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgLabelMode = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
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
			this.panelEdit.Controls.Add(this.sgLabelMode);
			this.panelEdit.Controls.Add(this.sgNoteMode);
			this.panelEdit.Controls.Add(this.sgListMode);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 216);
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
			// sgNoteMode
			// 
			this.sgNoteMode.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteMode.HelpLink = null;
			this.sgNoteMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgNoteMode.Label = null;
			this.sgNoteMode.Location = new System.Drawing.Point(0, 96);
			this.sgNoteMode.Name = "sgNoteMode";
			this.sgNoteMode.Size = new System.Drawing.Size(594, 112);
			this.sgNoteMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
			this.sgNoteMode.TabIndex = 23;
			this.sgNoteMode.ToolTip = null;
			this.sgNoteMode.ToolTipStatus = null;
			// 
			// sgListMode
			// 
			this.sgListMode.CurrentValue = null;
			this.sgListMode.CurrentValueId = -1;
			this.sgListMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgListMode.HelpLink = null;
			this.sgListMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgListMode.Label = "L";
			this.sgListMode.Location = new System.Drawing.Point(0, 56);
			this.sgListMode.Name = "sgListMode";
			this.sgListMode.Size = new System.Drawing.Size(594, 24);
			this.sgListMode.Sorted = false;
			this.sgListMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
			this.sgListMode.TabIndex = 22;
			this.sgListMode.ToolTip = null;
			this.sgListMode.ToolTipStatus = null;
			this.sgListMode.ValueChanged += new System.EventHandler(this.sgListMode_ValueChanged);
			// 
			// sgLabelMode
			// 
			this.sgLabelMode.HelpLink = null;
			this.sgLabelMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
			this.sgLabelMode.Label = null;
			this.sgLabelMode.Location = new System.Drawing.Point(8, 16);
			this.sgLabelMode.Name = "sgLabelMode";
			this.sgLabelMode.Size = new System.Drawing.Size(594, 24);
			this.sgLabelMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
			this.sgLabelMode.TabIndex = 25;
			this.sgLabelMode.ToolTip = null;
			this.sgLabelMode.ToolTipStatus = null;
			// 
			// CalibrationInfo
			// 
			this.Name = "CalibrationInfo";
			this.Size = new System.Drawing.Size(592, 448);
			this.Resize += new System.EventHandler(this.CalibrationInfo_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Method(s) to transfer control values into navigator data

		/// <summary>
		/// Validates this page.
		/// Transfers the control values into the data stored in the navigator.
		/// </summary>
		/// <returns>The method is always successful.</returns>
		public override bool ValidatePage()
		{
			// Writes the selection unconditionally, so the variable matches the list even if the
			// change handler did not store it.
			arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = this.sgListMode.CurrentValueId;
			arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
			return true;
		}

		#endregion

		#region Method(s) to transfer navigator data into the controls

		/// <summary>
		/// Initializes the page.
		/// </summary>
		/// <returns><see langword="true"/> if successful; <see langword="false"/> otherwise.</returns>
		protected override bool initPage()
		{
			Runtime.DtmLibrary.UnitList units = new Runtime.DtmLibrary.UnitList(Runtime.DtmLibrary.UnitList.Table.Unity);
			ProTracFunctions dtmLib = new ProTracFunctions();

			this.minimumSize = new Size(350, 400);
			this.sgListMode.Label = arg.Dictionary.Text("mira_sId_440");
			// Ids 0 and 1 are the values stored in WeighCalibrationMode; the navigator sends id 1
			// to the stepCalGetWeightStatic page and any other id to stepCalGetWeight.
			this.sgListMode.Add(0, arg.Dictionary.Text("mira_sId_724"));
			sgListMode.Add(1, arg.Dictionary.Text("mira_sId_723"));

			this.sgLabelMode.Label = arg.Dictionary.Text("mira_sId_727");

			// The note text is two dictionary entries separated by an empty line.
			this.sgNoteMode.Label = arg.Dictionary.Text("mira_sId_840") + "\r\n\r\n";
			this.sgNoteMode.Label += arg.Dictionary.Text("mira_sId_765");

			this.sgListMode.Visible = true;
			this.sgNoteMode.Visible = true;

			// Preselects the stored mode; the list stays editable only while
			// WeighCalibrationPoints is zero or below, so an existing calibration point fixes the
			// mode.
			this.sgListMode.CurrentValueId = arg.Variables.GetVariable("WeighCalibrationMode").ValueInt;
			if(arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt > 0)
				this.sgListMode.Enabled = false;
			else
				this.sgListMode.Enabled = true;

			showInfo();

			return true;
		}

		/// <summary>
		/// Shows the picture of the weigh scale.
		/// </summary>
		private void showInfo()
		{
			pictGen = PictureGenerator.GetPictureGenerator("");
			// Pictures come from the Bitmaps folder under arg.Context.DtmPath; the generator also
			// receives this assistant's variables, dictionary and context.
			pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);

			// Show the picture 
			pictGen.PictureName = @"Pages\PgPRO_ADJ_WeighScale.png";
			pictureArea.Image = pictGen.GetPicture("");
		}

		#endregion

		#region Event handler(s)

		/// <summary>
		/// Stores the selected calibration mode when it has changed.
		/// </summary>
		/// <param name="sender">The <see cref="object"/> that sends the event.</param>
		/// <param name="e">The arguments of the event itself.</param>
		private void sgListMode_ValueChanged(object sender, System.EventArgs e)
		{
			// Compares first so that reselecting the current mode does not flag the variable as
			// changed offline.
			if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt != this.sgListMode.CurrentValueId)
			{
				arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = this.sgListMode.CurrentValueId;
				arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
			}
		}

		#endregion

		#region Generic method(s)

		private void CalibrationInfo_Resize(object sender, System.EventArgs e)
		{
			// All three controls share the left margin and the width that SpecialPage derives from
			// the page width, so they stay aligned when the page is resized.
			int controlWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			int elementWidth = sgBaseControl.GetTabPositions(controlWidth, 24)[1] + SpecialPage.FieldsMarginLeft;

			this.sgListMode.Left = SpecialPage.FieldsMarginLeft;
			this.sgNoteMode.Left = SpecialPage.FieldsMarginLeft;
			this.sgLabelMode.Left = SpecialPage.FieldsMarginLeft;

			this.sgListMode.Width = controlWidth;
			this.sgNoteMode.Width = controlWidth;
			this.sgLabelMode.Width = controlWidth;
		}
		#endregion
	}
}
