/*
 * Drives one wizard page that picks the measured values and tag of one measuring point, keeping
 * the checkboxes and the device variables in step. The constructor builds the controls with
 * measuring point 1. initPage then takes the real point number from the step, sets the localized
 * labels, loads the tag and the ticked state from the variables, and draws the sensor picture.
 * Every later edit of a checkbox or the tag goes through updateControls, which writes the whole
 * selection back, flags it as changed offline and calls GetFbSourceBlock. ValidatePage then
 * refuses to move on while no slot from 1 to 7 is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

#pragma warning disable CS0108

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Page control for the wizard; panelPicture, panelEdit, arg, step and navigator are inherited
    /// from AssistentPageBase and used throughout.
    /// </summary>
    public class Pm2SensorValueSel : AssistentPageBase
    {
        #region member vars

        /// <summary>
        /// Index of the measuring point passed to every GetVariable call on this page except the
        /// sensor type read in showInfo; it is 1 until initPage sets it from the step's block
        /// number.
        /// </summary>
        private int mstNo;

        #endregion

        #region genutzte controls member vars

        /// <summary>
        /// Replaced with a new generator on each showInfo call.
        /// </summary>
        private PictureGenerator pictGen;
        private System.Windows.Forms.PictureBox pictureAppl;
        private sgControls.sgLabel sgMstInfo;
        private sgControls.sgTextBox sgTextBoxMstTag;
        private sgControls.sgLabel sgLabelMsgVal;
        private sgControls.sgCheckbox sgCheckboxSensVal0;
        private sgControls.sgCheckbox sgCheckboxSensVal4;
        private sgControls.sgCheckbox sgCheckboxSensVal5;
        private sgControls.sgCheckbox sgCheckboxSensVal6;
        private sgControls.sgCheckbox sgCheckboxSensVal7;
        private System.ComponentModel.Container components = null;        // Required designer variable.

        #endregion

        /// <summary>
        /// Will be called by devTool to create a assistantPage.
        /// </summary>
        public Pm2SensorValueSel()
        {
            // In InitializeComponent each checkbox's CurrentValue is assigned before its
            // ValueChanged handler is attached, so those first values do not reach updateControls.
            InitializeComponent();
            // Placeholder point number; initPage overwrites it before any variable is read.
            mstNo = 1;
        }


        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class cleans up in both cases, so this call must stay outside the if.
            base.Dispose(disposing);
        }

        #region Windows-Formularcode

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            sgTextBoxMstTag = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            sgMstInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            sgLabelMsgVal = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            sgCheckboxSensVal0 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            sgCheckboxSensVal4 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            sgCheckboxSensVal5 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            sgCheckboxSensVal6 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            sgCheckboxSensVal7 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(750, 196);
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(sgCheckboxSensVal7);
            this.panelEdit.Controls.Add(sgCheckboxSensVal6);
            this.panelEdit.Controls.Add(sgCheckboxSensVal5);
            this.panelEdit.Controls.Add(sgCheckboxSensVal4);
            this.panelEdit.Controls.Add(sgCheckboxSensVal0);
            this.panelEdit.Controls.Add(sgLabelMsgVal);
            this.panelEdit.Controls.Add(sgMstInfo);
            this.panelEdit.Controls.Add(sgTextBoxMstTag);
            this.panelEdit.Location = new System.Drawing.Point(0, 228);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(750, 282);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(750, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(750, 36);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pictureAppl.Location = new System.Drawing.Point(12, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(996, 200);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 9;
            this.pictureAppl.TabStop = false;
            // 
            // sgTextBoxMstTag
            // 
            sgTextBoxMstTag.CurrentUnit = null;
            sgTextBoxMstTag.CurrentValue = null;
            sgTextBoxMstTag.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.L30;
            sgTextBoxMstTag.Format = ZALVAREN.EddDtmSuite.sgControls.Format.D;
            sgTextBoxMstTag.FormatInfo = 16;
            sgTextBoxMstTag.HelpLink = null;
            sgTextBoxMstTag.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I15;
            sgTextBoxMstTag.Label = "messstellenname";
            sgTextBoxMstTag.Location = new System.Drawing.Point(18, 48);
            sgTextBoxMstTag.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgTextBoxMstTag.MeasValueStatusSymbolInfo = "";
            sgTextBoxMstTag.Name = "sgTextBoxMstTag";
            sgTextBoxMstTag.Readonly = false;
            sgTextBoxMstTag.Size = new System.Drawing.Size(438, 24);
            sgTextBoxMstTag.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgTextBoxMstTag.TabIndex = 2;
            sgTextBoxMstTag.ToolTip = null;
            sgTextBoxMstTag.ToolTipStatus = null;
            sgTextBoxMstTag.ValueBackColor = System.Drawing.SystemColors.Window;
            sgTextBoxMstTag.ValueForeColor = System.Drawing.SystemColors.ControlText;
            sgTextBoxMstTag.ValueChanged += new System.EventHandler(this.sgTextBoxMstTag_ValueChanged);
            // 
            // sgMstInfo
            // 
            sgMstInfo.HelpLink = null;
            sgMstInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgMstInfo.Label = "messstelle 1";
            sgMstInfo.Location = new System.Drawing.Point(18, 12);
            sgMstInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgMstInfo.MeasValueStatusSymbolInfo = "";
            sgMstInfo.Name = "sgMstInfo";
            sgMstInfo.Size = new System.Drawing.Size(486, 24);
            sgMstInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgMstInfo.TabIndex = 3;
            sgMstInfo.ToolTip = null;
            sgMstInfo.ToolTipStatus = null;
            // 
            // sgLabelMsgVal
            // 
            sgLabelMsgVal.HelpLink = null;
            sgLabelMsgVal.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I15;
            sgLabelMsgVal.Label = "messgröße";
            sgLabelMsgVal.Location = new System.Drawing.Point(18, 84);
            sgLabelMsgVal.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgLabelMsgVal.MeasValueStatusSymbolInfo = "";
            sgLabelMsgVal.Name = "sgLabelMsgVal";
            sgLabelMsgVal.Size = new System.Drawing.Size(438, 24);
            sgLabelMsgVal.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgLabelMsgVal.TabIndex = 4;
            sgLabelMsgVal.ToolTip = null;
            sgLabelMsgVal.ToolTipStatus = null;
            // 
            // sgCheckboxSensVal0
            // 
            sgCheckboxSensVal0.CurrentValue = false;
            sgCheckboxSensVal0.HelpLink = null;
            sgCheckboxSensVal0.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgCheckboxSensVal0.Label = "sensorwert";
            sgCheckboxSensVal0.Location = new System.Drawing.Point(66, 120);
            sgCheckboxSensVal0.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgCheckboxSensVal0.MeasValueStatusSymbolInfo = "";
            sgCheckboxSensVal0.Name = "sgCheckboxSensVal0";
            sgCheckboxSensVal0.Size = new System.Drawing.Size(708, 24);
            sgCheckboxSensVal0.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgCheckboxSensVal0.TabIndex = 5;
            sgCheckboxSensVal0.ToolTip = null;
            sgCheckboxSensVal0.ToolTipStatus = null;
            sgCheckboxSensVal0.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal0_ValueChanged);
            // 
            // sgCheckboxSensVal4
            // 
            sgCheckboxSensVal4.CurrentValue = false;
            sgCheckboxSensVal4.HelpLink = null;
            sgCheckboxSensVal4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgCheckboxSensVal4.Label = "primaryvariable (pv)";
            sgCheckboxSensVal4.Location = new System.Drawing.Point(66, 150);
            sgCheckboxSensVal4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgCheckboxSensVal4.MeasValueStatusSymbolInfo = "";
            sgCheckboxSensVal4.Name = "sgCheckboxSensVal4";
            sgCheckboxSensVal4.Size = new System.Drawing.Size(708, 24);
            sgCheckboxSensVal4.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgCheckboxSensVal4.TabIndex = 9;
            sgCheckboxSensVal4.ToolTip = null;
            sgCheckboxSensVal4.ToolTipStatus = null;
            sgCheckboxSensVal4.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal4_ValueChanged);
            // 
            // sgCheckboxSensVal5
            // 
            sgCheckboxSensVal5.CurrentValue = false;
            sgCheckboxSensVal5.HelpLink = null;
            sgCheckboxSensVal5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgCheckboxSensVal5.Label = "secondaryvariable (sv)";
            sgCheckboxSensVal5.Location = new System.Drawing.Point(66, 180);
            sgCheckboxSensVal5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgCheckboxSensVal5.MeasValueStatusSymbolInfo = "";
            sgCheckboxSensVal5.Name = "sgCheckboxSensVal5";
            sgCheckboxSensVal5.Size = new System.Drawing.Size(708, 24);
            sgCheckboxSensVal5.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgCheckboxSensVal5.TabIndex = 10;
            sgCheckboxSensVal5.ToolTip = null;
            sgCheckboxSensVal5.ToolTipStatus = null;
            sgCheckboxSensVal5.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal5_ValueChanged);
            // 
            // sgCheckboxSensVal6
            // 
            sgCheckboxSensVal6.CurrentValue = false;
            sgCheckboxSensVal6.HelpLink = null;
            sgCheckboxSensVal6.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgCheckboxSensVal6.Label = "third variable (tv)";
            sgCheckboxSensVal6.Location = new System.Drawing.Point(66, 210);
            sgCheckboxSensVal6.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgCheckboxSensVal6.MeasValueStatusSymbolInfo = "";
            sgCheckboxSensVal6.Name = "sgCheckboxSensVal6";
            sgCheckboxSensVal6.Size = new System.Drawing.Size(708, 24);
            sgCheckboxSensVal6.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgCheckboxSensVal6.TabIndex = 11;
            sgCheckboxSensVal6.ToolTip = null;
            sgCheckboxSensVal6.ToolTipStatus = null;
            sgCheckboxSensVal6.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal6_ValueChanged);
            // 
            // sgCheckboxSensVal7
            // 
            sgCheckboxSensVal7.CurrentValue = false;
            sgCheckboxSensVal7.HelpLink = null;
            sgCheckboxSensVal7.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.I0;
            sgCheckboxSensVal7.Label = "quarternary variable (qv)";
            sgCheckboxSensVal7.Location = new System.Drawing.Point(66, 240);
            sgCheckboxSensVal7.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            sgCheckboxSensVal7.MeasValueStatusSymbolInfo = "";
            sgCheckboxSensVal7.Name = "sgCheckboxSensVal7";
            sgCheckboxSensVal7.Size = new System.Drawing.Size(708, 24);
            sgCheckboxSensVal7.State = ZALVAREN.EddDtmSuite.sgControls.State.Parameterized;
            sgCheckboxSensVal7.TabIndex = 12;
            sgCheckboxSensVal7.ToolTip = null;
            sgCheckboxSensVal7.ToolTipStatus = null;
            sgCheckboxSensVal7.ValueChanged += new System.EventHandler(this.sgCheckboxSensVal7_ValueChanged);
            // 
            // Pm2SensorValueSel
            // 
            this.Name = "Pm2SensorValueSel";
            this.Size = new System.Drawing.Size(750, 510);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region override AssistentPageBase

        /// <summary>
        /// Method called by devtool to test validity of input before going onto the next step.
        /// Put your own validation here.
        /// </summary>
        /// <returns>true, if page is valid.</returns>
        public override bool ValidatePage()
        {
            // Slot 0 is not checked here, but it is set only together with slots 1 to 3, so
            // checking 1 to 7 still catches the first checkbox.
            for (int i=1;i<=7; i++)
            {
                // Any slot other than 255 counts as selected; for example, with only the second
                // checkbox ticked, slot 4 holds the sensor address and the loop returns true at i
                // = 4.
                if (arg.Variables.GetVariable("EbValueSel_" + i, "EB", mstNo).ValueInt!=255) 
                    return true;
            }
            // no measuring value selected		    
            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("Editor_sId_151110_072213"));
            // Returning false keeps the wizard on this page until at least one value is selected.
            return false;
        }

        /// <summary>
        /// Initializes the page.
        /// </summary>
        /// <returns> true if successful, else false. </returns>
        protected override bool initPage()
        {
            minimumSize = new Size(624, 512);
            // Used here only to get label texts for the last four checkboxes.
            Plicsmobile2Functions functions = new Plicsmobile2Functions();
            // The block number of the step picks the measuring point; every variable on this page
            // is read and written for that number.
            mstNo = Int32.Parse(step.BlockNo);

            panelHeader.Visible = true;
            // The point number is passed to the dictionary with the text key to fill in the header
            // and the info label.
            labelHeader.Text = this.arg.Dictionary.Text("editor_sId_411", mstNo.ToString());
            sgMstInfo.Label = this.arg.Dictionary.Text("7142", mstNo.ToString());
            sgTextBoxMstTag.Label = this.arg.Dictionary.Text("writer_sId_235");
            sgLabelMsgVal.Label = this.arg.Dictionary.Text("2606");
            sgCheckboxSensVal0.Label = this.arg.Dictionary.Text("Editor_sId_160628_101613");
            // Checkboxes 4 to 7 take their labels from MeasValueTypeText with the codes 11 to 14,
            // replacing the designer's fixed texts.
            sgCheckboxSensVal4.Label = functions.MeasValueTypeText(11, arg.Dictionary);
            sgCheckboxSensVal5.Label = functions.MeasValueTypeText(12, arg.Dictionary);
            sgCheckboxSensVal6.Label = functions.MeasValueTypeText(13, arg.Dictionary);
            sgCheckboxSensVal7.Label = functions.MeasValueTypeText(14, arg.Dictionary);
 
            // The tag box shows the FB tag of this measuring point.
            sgTextBoxMstTag.CurrentValue = arg.Variables.GetVariable("FbTag", "FB", mstNo).ValueStr;
            // A checkbox is ticked when its slot holds anything other than 255.
            sgCheckboxSensVal0.CurrentValue = arg.Variables.GetVariable("EbValueSel_0", "EB", mstNo).ValueInt != 255;
            // Box 4 reads slot 7 and boxes 5 to 7 read slots 4 to 6, the same mapping
            // updateControls writes; slots 1 to 3 are not read, so the first box reflects slot 0
            // alone.
            sgCheckboxSensVal4.CurrentValue = arg.Variables.GetVariable("EbValueSel_7", "EB", mstNo).ValueInt != 255;
            sgCheckboxSensVal5.CurrentValue = arg.Variables.GetVariable("EbValueSel_4", "EB", mstNo).ValueInt != 255;
            sgCheckboxSensVal6.CurrentValue = arg.Variables.GetVariable("EbValueSel_5", "EB", mstNo).ValueInt != 255;
            sgCheckboxSensVal7.CurrentValue = arg.Variables.GetVariable("EbValueSel_6", "EB", mstNo).ValueInt != 255;
            
            // Runs last, after step.BlockNo has been parsed and the variables loaded.
            showInfo();
            return true;
        }

        #endregion

        /// <summary>
        /// Rebuilds the picture for the current measuring point; it is called once from initPage.
        /// </summary>
        private void showInfo()
        {
            // initialize bitmap
            this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetSensorSel");
            // The bitmap folder is the DTM path plus "Bitmaps"; the block number is parsed again
            // here rather than taken from mstNo.
            this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, this.arg.Variables, Int32.Parse(this.step.BlockNo),
                                    this.arg.Dictionary, this.arg.Context);
            // The sensor type is read with arg.BlockNo, not with mstNo like the other variables on
            // this page.
            this.pictureAppl.Image = this.pictGen.GetPicture(arg.Variables.GetVariable("FbSensorType", "FB", this.arg.BlockNo).ValueStr);
        }

        #region Controls benutzte Ereignisse

        /// <summary>
        /// Writes the full page state to the variables every time, not just the control that
        /// changed, so the variables always match all five checkboxes and the tag.
        /// </summary>
        private void updateControls()
        {
            Pm2ApplAssiNavigator navigatorActual = navigator as Pm2ApplAssiNavigator;
            // Each selected slot stores the sensor address from the navigator; 255 marks a slot as
            // not sent. The cast assumes the navigator is a Pm2ApplAssiNavigator and throws on
            // null otherwise.
            int sensAddress = navigatorActual.SensorAddress;
            // The first checkbox drives slots 0 to 3 together, so those four slots are always all
            // selected or all 255.
            arg.Variables.GetVariable("EbValueSel_0", "EB", mstNo).ValueInt = sgCheckboxSensVal0.CurrentValue?sensAddress:255;
            // With the first box ticked and a sensor address of, say, 3, slots 0 to 3 all become
            // 3; unticked, all four become 255.
            arg.Variables.GetVariable("EbValueSel_1", "EB", mstNo).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensAddress : 255;
            arg.Variables.GetVariable("EbValueSel_2", "EB", mstNo).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensAddress : 255;
            arg.Variables.GetVariable("EbValueSel_3", "EB", mstNo).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensAddress : 255;
            
            // The checkbox order does not follow the slot numbers: box 4 writes slot 7, box 5 slot
            // 4, box 6 slot 5, box 7 slot 6. initPage reads them back with the same mapping, so
            // change both places together.
            arg.Variables.GetVariable("EbValueSel_7", "EB", mstNo).ValueInt = sgCheckboxSensVal4.CurrentValue ? sensAddress : 255;
            arg.Variables.GetVariable("EbValueSel_4", "EB", mstNo).ValueInt = sgCheckboxSensVal5.CurrentValue ? sensAddress : 255;
            arg.Variables.GetVariable("EbValueSel_5", "EB", mstNo).ValueInt = sgCheckboxSensVal6.CurrentValue ? sensAddress : 255;
            arg.Variables.GetVariable("EbValueSel_6", "EB", mstNo).ValueInt = sgCheckboxSensVal7.CurrentValue ? sensAddress : 255;

            // Every slot 0 to 7 and its unit selection is flagged as changed offline, including
            // slots whose value did not change.
            for (int i = 0; i <= 7; i++)
           {
                // The value slot and the unit slot of the same index are flagged together.
                arg.Variables.GetVariable("EbValueSel_" + i, "EB", mstNo).SetOfflineChanged();
                arg.Variables.GetVariable("EbUnitSel_" + i, "EB", mstNo).SetOfflineChanged();
            }
      
            // The tag is written on every checkbox change as well as on text changes, because all
            // handlers share updateControls.
            arg.Variables.GetVariable("FbTag", "FB", mstNo).ValueStr = sgTextBoxMstTag.CurrentValue;
            // The tag is flagged even when its text is unchanged.
            arg.Variables.GetVariable("FbTag", "FB", mstNo).SetOfflineChanged();
            Plicsmobile2Functions functions = new Plicsmobile2Functions();
            // Runs after every value slot and the tag of this point have been written and flagged.
            functions.GetFbSourceBlock(arg, mstNo);
        }
        
        #region Meas. Value selection

        private void sgCheckboxSensVal0_ValueChanged(object sender, EventArgs e)
        {
            // Each change writes the whole selection straight back to the variables, so there is
            // no separate save step.
            updateControls();
        }
        /// <summary>
        /// Like the other handlers, it only forwards to updateControls.
        /// </summary>
        private void sgCheckboxSensVal4_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }
        private void sgCheckboxSensVal5_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }
        private void sgCheckboxSensVal6_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }
        private void sgCheckboxSensVal7_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }
        /// <summary>
        /// Each keystroke-level value change of the tag also rewrites and re-flags all eight value
        /// slots.
        /// </summary>
        private void sgTextBoxMstTag_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }
        #endregion

        #endregion
    }
}
