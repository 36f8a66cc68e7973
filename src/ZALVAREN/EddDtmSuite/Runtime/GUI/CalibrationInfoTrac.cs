/*
 * Shows the first page of the full calibration assistant, where the user picks one of two
 * adjustment modes from a dropdown next to a fixed picture and an explanatory note. initPage fills
 * the dropdown with ids 0 and 1 and preselects the current value of the
 * BeltScale_AdjustmentMode_Mode variable. It locks the list once WeighCalibrationPoints is above
 * zero. Changing the selection writes the new id to that variable as an offline value at once, and
 * ValidatePage assigns it again and flags it offline-changed when the page is left. The Resize
 * handler keeps the three controls at the shared left margin and the embedded-control width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using sgNote = ZALVAREN.EddDtmSuite.sgControls.sgNote;
    using sgDropdownList = ZALVAREN.EddDtmSuite.sgControls.sgDropdownList;
    using sgTextBox = ZALVAREN.EddDtmSuite.sgControls.sgTextBox;
    using sgLabel = ZALVAREN.EddDtmSuite.sgControls.sgLabel;
    /// <summary>
    /// Info page for selecting the calibration method.
    /// </summary>
    public class CalibrationInfoTrac : AssistentPageBase
	{
        private System.Windows.Forms.PictureBox pictureArea;
        /// <summary>
        /// Replaced by a new generator on every showInfo call; only used to render the page
        /// picture.
        /// </summary>
        private PictureGenerator pictGen;
        private sgNote sgNoteMode;
        private sgDropdownList sgListMode;
        private sgLabel sgLabelMode;
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public CalibrationInfoTrac()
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
				// Only the designer container is disposed here; the child controls are left to the
				// base class.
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
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgNoteMode = new sgNote();
            this.sgListMode = new sgDropdownList();
            this.sgLabelMode = new sgLabel();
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
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(16, 16);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(570, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;

            //
            // sgNoteMode
            //
            this.sgNoteMode.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
            this.sgNoteMode.HelpLink = null;
            this.sgNoteMode.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgNoteMode.Label = null;
            this.sgNoteMode.Location = new System.Drawing.Point(0, 96);
            this.sgNoteMode.Name = "sgNoteMode";
            this.sgNoteMode.Size = new System.Drawing.Size(594, 112);
            this.sgNoteMode.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgNoteMode.TabIndex = 23;
            this.sgNoteMode.ToolTip = null;
            this.sgNoteMode.ToolTipStatus = null;
            //
            // sgListMode
            //
            this.sgListMode.CurrentValue = null;
            this.sgListMode.CurrentValueId = -1;
            this.sgListMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.middle;
            this.sgListMode.HelpLink = null;
            this.sgListMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level1;
            this.sgListMode.Label = "L";
            this.sgListMode.Location = new System.Drawing.Point(0, 56);
            this.sgListMode.Name = "sgListMode";
            this.sgListMode.Size = new System.Drawing.Size(594, 24);
            this.sgListMode.Sorted = false;
            this.sgListMode.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgListMode.TabIndex = 22;
            this.sgListMode.ToolTip = null;
            this.sgListMode.ToolTipStatus = null;
            this.sgListMode.ValueChanged += new System.EventHandler(this.sgListMode_ValueChanged);
            // 
            // sgLabelMode
            // 
            this.sgLabelMode.HelpLink = null;
            this.sgLabelMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.level0;
            this.sgLabelMode.Label = null;
            this.sgLabelMode.Location = new System.Drawing.Point(8, 16);
            this.sgLabelMode.Name = "sgLabelMode";
            this.sgLabelMode.Size = new System.Drawing.Size(594, 24);
            this.sgLabelMode.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(ZALVAREN.EddDtmSuite.sgControls.State.normal));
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

        /// <summary>
        /// Check, if the page input data is complete and valid.
        /// </summary>
        /// <returns>true, if valid, otherwise false</returns>
        public override bool ValidatePage()
        {
            // Copies whatever id the dropdown holds into the mode variable; the page has no
            // rejection path, so it always returns true.
            this.arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt = this.sgListMode.CurrentValueId;
            // Flagged even when the id equals the stored value, because the assignment above runs
            // unconditionally.
            this.arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").SetOfflineChanged();
            return true;
        }

        /// <summary>
        /// Initialize page, set navigator button accessibility.
        /// Overwritten from base class.
        /// </summary>
        /// <returns>true, if success, false if error</returns>
        protected override bool initPage()
        {

            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new UnitList(UnitList.Table.eng);
            ProTracFunctions fMan = new ProTracFunctions();

            // Lower bound the page reports for its layout, taller than it is wide.
            this.minimumSize = new System.Drawing.Size(350, 400);

            this.sgListMode.Label = this.arg.Dictionary.Text("userA_sId_440");
            // These item ids are the values stored in the mode variable; CalibrationNavigatorTrac
            // sends 1 to the static weight page and any other value to the dynamic one.
            this.sgListMode.Add(0, this.arg.Dictionary.Text("userA_sId_724"));
            this.sgListMode.Add(1, this.arg.Dictionary.Text("userA_sId_723"));

            this.sgLabelMode.Label = this.arg.Dictionary.Text("userA_sId_727");
            // The note is two dictionary texts separated by a blank line.
            this.sgNoteMode.Label = this.arg.Dictionary.Text("userA_sId_840") + "\r\n\r\n";
            this.sgNoteMode.Label += this.arg.Dictionary.Text("userA_sId_765");

            this.sgListMode.Visible = true;
            this.sgNoteMode.Visible = true;

            // If this assignment raises ValueChanged, the handler finds the ids equal and writes
            // nothing.
            this.sgListMode.CurrentValueId = this.arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt;

            // Das Verfahren kann nicht verändert werden, wenn es schon begonnen wurde.
            if (this.arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt > 0)
                this.sgListMode.Enabled = false;
            else
                this.sgListMode.Enabled = true;
                

            // The picture is built last, after all labels and values are set.
            this.showInfo();

            return true;
        }

        /// <summary>
        /// Shows complementary information about the page in the picture area.
        /// </summary>
         private void showInfo()
        {
             // A fresh generator is fetched and pointed at the Bitmaps folder under the DTM path
             // before the fixed page picture is chosen.
             this.pictGen = PictureGenerator.GetPictureGenerator("");
             this.pictGen.Initialize(this.arg.Context.DtmPath +  "\\Bitmaps\\", this.viewSettings, this.arg.Variables, 0, this.arg.Dictionary, this.arg.Context);
             this.pictGen.PictureName = "Pages\\PgPRO_ADJ_WeighScale.png";

            // The rendered image is centred in the picture box, as set in InitializeComponent.
            this.pictureArea.Image = this.pictGen.GetPicture("");
        }

        /// <summary>
         /// Value of the operation mode has changed
        /// </summary>
        private void sgListMode_ValueChanged(object sender, System.EventArgs e)
        {
             // Writes only when the id differs, so reselecting the stored mode causes no offline
             // write.
             if (!(this.arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt == this.sgListMode.CurrentValueId))
            {
                this.arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").SetOfflineValue(this.sgListMode.CurrentValueId);
            }
        }
        #region resize
        /// <summary>
        /// Stretches all three controls to the embedded width at the common left margin; the tab
        /// positions are computed for the middle edit size.
        /// </summary>
        private void CalibrationInfo_Resize(object sender, System.EventArgs e)
        {
            // get size of embedded controls
            int width = SpecialPage.EmbeddedControlWidth(this.Width);

            int[] tabPositions = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(width, (int)ZALVAREN.EddDtmSuite.sgControls.EditSize.middle);

            // align desired controls
            this.sgLabelMode.Left = SpecialPage.FieldsMarginLeft;
            this.sgNoteMode.Left = SpecialPage.FieldsMarginLeft;
            this.sgListMode.Left = SpecialPage.FieldsMarginLeft;

            // set width of desired controls
            int sgListModeVACenterPos = tabPositions[1] + SpecialPage.FieldsMarginLeft;

            // The same width is used for the list, the note and the label, so they line up.
            this.sgListMode.Width = width;
            this.sgNoteMode.Width = width;
            this.sgLabelMode.Width = width;
        }
        #endregion
    }
}
