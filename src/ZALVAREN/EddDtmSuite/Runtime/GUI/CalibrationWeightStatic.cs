/*
 * A calibration wizard page that collects a weight, the length of a measured section and a
 * displayed pulse rate, and hands them to the navigator as ICalibrationNavigator. initPage
 * localizes the labels and fills the unit lists of the weight and length boxes from
 * ProTracFunctions. It then restores earlier values from the navigator, blocks stepping back and
 * loads the page picture. ValidatePage writes the values back only when weight and length are
 * non-empty. The weight unit id is stored from the UnitChanged handler, not from ValidatePage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Assistant page for entering the calibration weight and length.
    /// </summary>
    public class CalibrationWeightStatic : AssistentPageBase
    {

        #region properties

        private PictureBox pictureArea;
        /// <summary>
        /// Replaced with a fresh generator on every showInfo call.
        /// </summary>
        private PictureGenerator pictGen;
        /// <summary>
        /// Disabled in initPage so the user cannot edit it, yet ValidatePage still copies its value
        /// to the navigator.
        /// </summary>
        private sgControls.sgTextBox sgTextBoxCounts;
        private sgControls.sgTextBox sgTextBoxWeight;
        private sgControls.sgTextBox sgTextBoxLength;
        private System.ComponentModel.Container components = null;

        #endregion

        #region constructor

        public CalibrationWeightStatic()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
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

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgTextBoxCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxLength = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxWeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
            this.panelEdit.Controls.Add(this.sgTextBoxWeight);
            this.panelEdit.Controls.Add(this.sgTextBoxLength);
            this.panelEdit.Controls.Add(this.sgTextBoxCounts);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 192);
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
            // sgTextBoxCounts
            // 
            this.sgTextBoxCounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxCounts.CurrentUnit = "";
            this.sgTextBoxCounts.CurrentValue = null;
            this.sgTextBoxCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTextBoxCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.SigDigits;
            this.sgTextBoxCounts.FormatInfo = 0;
            this.sgTextBoxCounts.HelpLink = null;
            this.sgTextBoxCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgTextBoxCounts.Label = "Gemittelte Pulsrate";
            this.sgTextBoxCounts.Location = new System.Drawing.Point(16, 16);
            this.sgTextBoxCounts.Name = "sgTextBoxCounts";
            this.sgTextBoxCounts.Readonly = false;
            this.sgTextBoxCounts.Size = new System.Drawing.Size(568, 24);
            this.sgTextBoxCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxCounts.TabIndex = 5;
            this.sgTextBoxCounts.ToolTip = null;
            this.sgTextBoxCounts.ToolTipStatus = null;
            // 
            // sgTextBoxLength
            // 
            this.sgTextBoxLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxLength.CurrentUnit = "";
            this.sgTextBoxLength.CurrentValue = null;
            this.sgTextBoxLength.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTextBoxLength.Format = ZALVAREN.EddDtmSuite.sgControls.Format.SigDigits;
            this.sgTextBoxLength.FormatInfo = 0;
            this.sgTextBoxLength.HelpLink = null;
            this.sgTextBoxLength.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgTextBoxLength.Label = "Länge des Messabschnitts";
            this.sgTextBoxLength.Location = new System.Drawing.Point(16, 48);
            this.sgTextBoxLength.Name = "sgTextBoxLength";
            this.sgTextBoxLength.Readonly = false;
            this.sgTextBoxLength.Size = new System.Drawing.Size(568, 24);
            this.sgTextBoxLength.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxLength.TabIndex = 6;
            this.sgTextBoxLength.ToolTip = null;
            this.sgTextBoxLength.ToolTipStatus = null;
            // 
            // sgTextBoxWeight
            // 
            this.sgTextBoxWeight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBoxWeight.CurrentUnit = "kg";
            this.sgTextBoxWeight.CurrentValue = "";
            this.sgTextBoxWeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTextBoxWeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.SigDigits;
            this.sgTextBoxWeight.FormatInfo = 0;
            this.sgTextBoxWeight.HelpLink = null;
            this.sgTextBoxWeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
            this.sgTextBoxWeight.Label = "Gewicht des Materials des Messdurchlaufs";
            this.sgTextBoxWeight.Location = new System.Drawing.Point(16, 80);
            this.sgTextBoxWeight.Name = "sgTextBoxWeight";
            this.sgTextBoxWeight.Readonly = false;
            this.sgTextBoxWeight.Size = new System.Drawing.Size(568, 24);
            this.sgTextBoxWeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxWeight.TabIndex = 7;
            this.sgTextBoxWeight.ToolTip = null;
            this.sgTextBoxWeight.ToolTipStatus = null;
            this.sgTextBoxWeight.UnitChanged += new System.EventHandler(this.sgTextBoxWeight_UnitChanged);
            // 
            // CalibrationWeightStatic
            // 
            this.Name = "CalibrationWeightStatic";
            this.Size = new System.Drawing.Size(592, 424);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region implemenetation of the abstract methods

        public override bool ValidatePage()
        {
            // Only weight and length are checked; the counts box cannot be edited, so it is not
            // part of the test.
            if (sgTextBoxWeight.CurrentValue != "" && sgTextBoxLength.CurrentValue != "")
            {
                ((ICalibrationNavigator)navigator).CalibrationWeight = sgTextBoxWeight.CurrentValue;
                ((ICalibrationNavigator)navigator).CalibrationCounts = sgTextBoxCounts.CurrentValue;
                ((ICalibrationNavigator)navigator).CalibrationLength = sgTextBoxLength.CurrentValue;
                ((ICalibrationNavigator)navigator).CalibrationLengthUnitId = sgTextBoxLength.CurrentUnitId();
                return true;
            }
            // The page stays open: returning false keeps the wizard on this page after the message
            // box.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("editor_sId_528"));
            return false; 
        }

        protected override bool initPage()
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ProTracFunctions protracFunctions = new ProTracFunctions();
            // Maps numeric unit ids to unit text through table B; used for the weight unit at 237
            // and the length unit at 242.
            UnitList unitList = new UnitList(UnitList.Table.UNT_TABLE_B);

            // Localisation
            this.labelHeader.Text = arg.Dictionary.Text("editor_sId_733");
            sgTextBoxCounts.Label = arg.Dictionary.Text("editor_sId_760");
            sgTextBoxLength.Label = arg.Dictionary.Text("editor_sId_729");
            sgTextBoxWeight.Label = arg.Dictionary.Text("editor_sId_730");

            sgTextBoxCounts.CurrentValue = "45";
            sgTextBoxCounts.CurrentUnit = "ct/s";
            sgTextBoxCounts.Enabled = false;

            sgTextBoxLength.CurrentUnit = "m";
            sgTextBoxLength.Enabled = true;

            SelectionList selectionList = protracFunctions.TotalizerUnitList(arg);
            // Clearing first means the box holds only the entries of the current list.
            sgTextBoxWeight.UnitsClear();
            foreach (SelctionListItem item in selectionList.Items)
            {
                // Each item's Name must be an integer unit id; int.Parse throws on any other text.
                sgTextBoxWeight.UnitAdd(int.Parse(item.Name), item.Label);
            }
            // Called after the unit list changes, before the values and units are set below.
            sgTextBoxWeight.RecalcLayout();

            selectionList = protracFunctions.DiameterUnitList(arg);
            sgTextBoxLength.UnitsClear();
            foreach (SelctionListItem item in selectionList.Items)
            {
                sgTextBoxLength.UnitAdd(int.Parse(item.Name), item.Label);
            }
            sgTextBoxLength.RecalcLayout();

            sgTextBoxWeight.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationWeight;
            // Unlike the length unit, the weight unit is taken from the device variable
            // Units_MassUnit_Unit, not from the navigator.
            sgTextBoxWeight.CurrentUnit = unitList.Unit(arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt);

            sgTextBoxCounts.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationCounts;

            sgTextBoxLength.CurrentValue = ((ICalibrationNavigator)navigator).CalibrationLength;
            sgTextBoxLength.CurrentUnit = unitList.Unit(((ICalibrationNavigator)navigator).CalibrationLengthUnitId);

            // Once this page is shown, the user cannot go back to the previous step.
            navigator.BlockStepBack = true;
            
            showInfo();

            return true;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // Returns "1" for every message type and ignores the data.
            return "1";
        }

        #endregion

        #region private stuff

        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("");
            // Pictures are read from the Bitmaps folder under the DTM path.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictGen.PictureName = "Pages\\PgPRO_ADJ_WeighScale.png";
            pictureArea.Image = pictGen.GetPicture("");
        }

        /// <summary>
        /// The navigator's weight unit id is only ever updated here, when the user picks another
        /// unit.
        /// </summary>
        private void sgTextBoxWeight_UnitChanged(object sender, EventArgs e)
        {
            ((ICalibrationNavigator)navigator).CalibrationWeightUnitId = sgTextBoxWeight.CurrentUnitId();
        }

        #endregion
    }
}
