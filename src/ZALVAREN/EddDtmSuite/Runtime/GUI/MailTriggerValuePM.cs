/*
 * Edits one MB parameter set that sends a message when a measured value crosses a threshold:
 * trigger mode, source, threshold and hysteresis. initPage takes the block number from the step
 * and calls initStepValue, which fills the lists and text boxes from stored variables while
 * initControlFlag is set. The change handlers then write user edits back into arg.Variables, mark
 * each written parameter as changed offline, and refresh the picture or labels. ValidatePage only
 * asks for a selected source, and the Resize handler realigns the columns to the page width.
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
    /// <summary>
    /// The panels, arg, step and viewSettings used here are not declared in this class, so they
    /// come from AssistentPageBase.
    /// </summary>
    public class MailTriggerValuePM : AssistentPageBase
    {
        /// <summary>
        /// Set in initPage; every MB variable read or written on this page uses it as the set
        /// index.
        /// </summary>
        private int mbNo;
        /// <summary>
        /// True only inside initStepValue; while it is set, the text handlers return early and the
        /// source handler leaves MbValueSel alone.
        /// </summary>
        private bool initControlFlag;
        private Label lblval2;
        private Label lblval4;
        private Label lblval3;
        private Label lblval5;
        private Label lblValMeh;
        private Label lblprozMeh;
        private ComboBoxEx lstValTrig;
        private ComboBoxEx lstValMsg;
        private TextBox txtVal;
        private TextBox txtHyst;
        private Label lblval6;
        private sgNote sgNoteSens;
        private PictureBox pictureHd;
        private PictureGenerator pictGen;
        private Label lblPicInfo;
        private bool isEmail = false;
        private bool isSMS = false;
        private bool isWebVV = false;
        /// <summary>
        /// List values for the two trigger entries: the high entry is stored as 1 and the low one
        /// as 0. mbValue is passed unchanged to GetMbBaText for both.
        /// </summary>
        private int mbBaSchwelleHigh = 1;
        private int mbBaSchwelleLow = 0;
        private int mbValue = 2;
        private PlicsmobileFunctions func = new PlicsmobileFunctions();
        private Container components = null;

        /// <summary>
        /// Only builds the controls; no variable is read until initPage runs.
        /// </summary>
        public MailTriggerValuePM()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout and event wiring. The horizontal positions set here are recomputed
        /// by MailTriggerValuePM_Resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstValTrig = new ComboBoxEx();
            this.lstValMsg = new ComboBoxEx();
            this.lblval2 = new Label();
            this.lblval4 = new Label();
            this.lblval3 = new Label();
            this.lblval5 = new Label();
            this.lblValMeh = new Label();
            this.lblprozMeh = new Label();
            this.txtVal = new TextBox();
            this.txtHyst = new TextBox();
            this.lblval6 = new Label();
            this.sgNoteSens = new sgNote();
            this.pictureHd = new PictureBox();
            this.lblPicInfo = new Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureHd);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new Size(616, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteSens);
            this.panelEdit.Controls.Add(this.lblval6);
            this.panelEdit.Controls.Add(this.txtHyst);
            this.panelEdit.Controls.Add(this.txtVal);
            this.panelEdit.Controls.Add(this.lblprozMeh);
            this.panelEdit.Controls.Add(this.lblValMeh);
            this.panelEdit.Controls.Add(this.lblval5);
            this.panelEdit.Controls.Add(this.lblval3);
            this.panelEdit.Controls.Add(this.lblval4);
            this.panelEdit.Controls.Add(this.lblval2);
            this.panelEdit.Controls.Add(this.lstValMsg);
            this.panelEdit.Controls.Add(this.lstValTrig);
            this.panelEdit.Location = new Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new Size(616, 224);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(616, 32);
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
            this.vvoProgressBar1.Size = new Size(616, 36);
            // 
            // lstValTrig
            // 
            this.lstValTrig.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstValTrig.Location = new Point(192, 24);
            this.lstValTrig.Name = "lstValTrig";
            this.lstValTrig.Size = new Size(160, 21);
            this.lstValTrig.TabIndex = 1;
            this.lstValTrig.SelectedIndexChanged += new EventHandler(this.lstValTrig_SelectedIndexChanged);
            // 
            // lstValMsg
            // 
            this.lstValMsg.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstValMsg.Location = new Point(440, 24);
            this.lstValMsg.Name = "lstValMsg";
            this.lstValMsg.Size = new Size(128, 21);
            this.lstValMsg.TabIndex = 2;
            this.lstValMsg.SelectedIndexChanged += new EventHandler(this.lstValMsg_SelectedIndexChanged);
            // 
            // lblval2
            // 
            this.lblval2.Location = new Point(24, 24);
            this.lblval2.Name = "lblval2";
            this.lblval2.Size = new Size(144, 24);
            this.lblval2.TabIndex = 5;
            this.lblval2.Text = "Auslöser für Versand";
            this.lblval2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblval4
            // 
            this.lblval4.Location = new Point(368, 24);
            this.lblval4.Name = "lblval4";
            this.lblval4.Size = new Size(48, 24);
            this.lblval4.TabIndex = 6;
            this.lblval4.Text = "von";
            this.lblval4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblval3
            // 
            this.lblval3.Location = new Point(24, 64);
            this.lblval3.Name = "lblval3";
            this.lblval3.Size = new Size(144, 16);
            this.lblval3.TabIndex = 7;
            this.lblval3.Text = "Überwachungswert";
            this.lblval3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblval5
            // 
            this.lblval5.Location = new Point(24, 104);
            this.lblval5.Name = "lblval5";
            this.lblval5.Size = new Size(136, 16);
            this.lblval5.TabIndex = 8;
            this.lblval5.Text = "Hysterese";
            this.lblval5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblValMeh
            // 
            this.lblValMeh.Location = new Point(312, 69);
            this.lblValMeh.Name = "lblValMeh";
            this.lblValMeh.Size = new Size(56, 16);
            this.lblValMeh.TabIndex = 9;
            this.lblValMeh.Text = "unit";
            this.lblValMeh.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblprozMeh
            // 
            this.lblprozMeh.Location = new Point(312, 109);
            this.lblprozMeh.Name = "lblprozMeh";
            this.lblprozMeh.Size = new Size(32, 16);
            this.lblprozMeh.TabIndex = 10;
            this.lblprozMeh.Text = "%";
            this.lblprozMeh.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtVal
            // 
            this.txtVal.Location = new Point(192, 64);
            this.txtVal.Name = "txtVal";
            this.txtVal.Size = new Size(112, 20);
            this.txtVal.TabIndex = 12;
            this.txtVal.Text = "textBox1";
            this.txtVal.TextChanged += new EventHandler(this.textBox1_TextChanged);
            // 
            // txtHyst
            // 
            this.txtHyst.Location = new Point(192, 104);
            this.txtHyst.Name = "txtHyst";
            this.txtHyst.Size = new Size(112, 20);
            this.txtHyst.TabIndex = 13;
            this.txtHyst.Text = "textBox2";
            this.txtHyst.TextChanged += new EventHandler(this.textBox2_TextChanged);
            // 
            // lblval6
            // 
            this.lblval6.AutoSize = true;
            this.lblval6.FlatStyle = FlatStyle.System;
            this.lblval6.Location = new Point(378, 109);
            this.lblval6.Name = "lblval6";
            this.lblval6.Size = new Size(53, 16);
            this.lblval6.TabIndex = 14;
            this.lblval6.Text = "entspricht";
            // 
            // sgNoteSens
            // 
            this.sgNoteSens.ErrorTypes = default(ErrorType);
            this.sgNoteSens.HelpLink = null;
            this.sgNoteSens.Indent = default(Indent);
            this.sgNoteSens.Label = null;
            this.sgNoteSens.Location = new Point(24, 144);
            this.sgNoteSens.MeasValueStatus = default(MeasValueStatusSymbol);
            this.sgNoteSens.MeasValueStatusSymbolInfo = "";
            this.sgNoteSens.Name = "sgNoteSens";
            this.sgNoteSens.Size = new Size(592, 72);
            this.sgNoteSens.State = default(State);
            this.sgNoteSens.TabIndex = 15;
            this.sgNoteSens.ToolTip = null;
            this.sgNoteSens.ToolTipStatus = null;
            // 
            // pictureHd
            // 
            this.pictureHd.Dock = DockStyle.Fill;
            this.pictureHd.Location = new Point(0, 0);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.Size = new Size(616, 200);
            this.pictureHd.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 4;
            this.pictureHd.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = DockStyle.Top;
            this.lblPicInfo.Location = new Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new Size(616, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MailTriggerValuePM
            // 
            this.Name = "MailTriggerValuePM";
            this.Size = new Size(616, 456);
            this.Resize += new EventHandler(this.MailTriggerValuePM_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The page is valid only once a source is selected; trigger mode, threshold and hysteresis
        /// are not checked here.
        /// </summary>
        public override bool ValidatePage()
        {
            bool valid = false;
            // SelectedIndex is -1 when no entry is chosen.
            if (lstValMsg.SelectedIndex >= 0)
            {
                valid = true;
            }
            else
            {
                valid = false;
            }
            return valid;
        }

        protected override bool initPage()
        {
            minimumSize = new Size(600, 272);
            lblPicInfo.Text = arg.Dictionary.Text("6298");
            // The step's block number picks which MB parameter set every read and write on this
            // page uses.
            mbNo = int.Parse(step.BlockNo);
            // Fills the three flags by reference from the stored file type of this set.
            MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref isEmail, ref isSMS, ref isWebVV);
            // Has to run after mbNo is parsed, because every lookup inside it is indexed by mbNo.
            initStepValue();
            return true;
        }

        private void initStepValue()
        {
            // Set before any control is filled and cleared only after the last one, so the
            // text-changed handlers skip the writes caused by loading stored values back into the
            // text boxes.
            initControlFlag = true;
            lblValMeh.Text = "";
            lblval2.Text = arg.Dictionary.Text("6300");
            lblval3.Text = arg.Dictionary.Text("6301");
            lblval4.Text = arg.Dictionary.Text("6302");
            lblval5.Text = arg.Dictionary.Text("3706");
            lblval6.Text = "";

            // The list is cleared first so that running initialisation again does not add the two
            // entries twice.
            lstValTrig.Items.Clear();
            lstValTrig.AddItemEx(func.GetMbBaText(mbBaSchwelleHigh, mbValue, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaSchwelleHigh);
            lstValTrig.AddItemEx(func.GetMbBaText(mbBaSchwelleLow, mbValue, mbNo, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId), mbBaSchwelleLow);
            // Selects the entry whose list value matches the stored trigger mode.
            lstValTrig.SetListEx(arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt);

            PlicsmobileFunctions functions = new PlicsmobileFunctions();
            lstValMsg.Items.Clear();
            // The list value (1 to 4) is what is stored as the source block; the number passed to
            // the text lookup only picks the label, so the two orders differ on purpose.
            lstValMsg.AddItemEx(functions.MeasValueTypeText(2, arg.Dictionary), 1);
            lstValMsg.AddItemEx(functions.MeasValueTypeText(1, arg.Dictionary), 2);
            lstValMsg.AddItemEx(functions.MeasValueTypeText(10, arg.Dictionary), 3);
            lstValMsg.AddItemEx(functions.MeasValueTypeText(3, arg.Dictionary), 4);
            lstValMsg.SetListEx(arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt);
            // When the stored source matches none of the four entries, the first entry is chosen
            // so that the page still validates.
            if (lstValMsg.SelectedItem == null)
            {
                // Setting SelectedIndex from -1 to 0 raises SelectedIndexChanged, so
                // lstValMsg_SelectedIndexChanged stores source 1 and marks it changed; the set
                // flag keeps MbValueSel untouched.
                lstValMsg.SelectedIndex = 0;
            }

            lblval3.Visible = true;
            txtVal.Visible = true;
            lblValMeh.Visible = true;
            txtHyst.Text = arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueStr;
            // The hysteresis reference text depends on the stored MB set and is recomputed
            // whenever the source or the hysteresis changes.
            lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
            txtVal.Text = arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueStr;

            // The sensor range is always read from block 3, so the note below is shown only when
            // source 3 is selected.
            int sensorBlockNo = 3;
            // The unit text is appended straight to each number. For example, a range of 0 to 10
            // gives "0" and "10", each followed by the unit string, as the two arguments of the
            // dictionary text.
            string unit = DtmMethodsBase.UnitString(arg.Variables.GetVariable("EbUnitSel", "EB", sensorBlockNo).ValueInt, "VVO2");
            double rangeMax = arg.Variables.GetVariable("EbRangeMax", "EB", sensorBlockNo).ValueDbl;
            double rangeMin = arg.Variables.GetVariable("EbRangeMin", "EB", sensorBlockNo).ValueDbl;
            sgNoteSens.Label = arg.Dictionary.Text("dev_sId_111111_161946", rangeMin.ToString() + unit, rangeMax.ToString() + unit);

            int source = lstValMsg.ListEx();
            // Same visibility rule as in lstValMsg_SelectedIndexChanged; the two have to change
            // together.
            if (source == 3) sgNoteSens.Visible = true; else sgNoteSens.Visible = false;
            // An empty selected item asks the generator for its default picture.
            showInfo("");
            // Cleared last, so that no text-changed event raised during loading can write a value
            // back.
            initControlFlag = false;
        }

        /// <summary>
        /// A new picture generator is created and initialised on every call, so the picture always
        /// reflects the variables as they are now.
        /// </summary>
        private void showInfo(string selectedItem)
        {
            // The generator is looked up by name on each call, and the result replaces any earlier
            // one held in pictGen.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMeasuredTrigger");
            // Bitmaps are taken from the Bitmaps folder under the DTM path. The block number
            // passed here is arg.BlockNo, not mbNo.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
            pictureHd.Image = pictGen.GetPicture(selectedItem);
        }

        private void lstValTrig_SelectedIndexChanged(object sender, EventArgs e)
        {
            int mode = lstValTrig.ListEx();
            arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt = mode;
            arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
            // The picture is redrawn after the write, so it shows the newly stored mode.
            showInfo("");
        }

        private void lstValMsg_SelectedIndexChanged(object sender, EventArgs e)
        {
            int source = lstValMsg.ListEx();
            // The parameter is written and marked as changed offline only when the selection
            // differs, so setting the stored value on load does not flag it.
            if (arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt != source)
            {
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt = source;
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).SetOfflineChanged();
            }
            if (source == 3) sgNoteSens.Visible = true; else sgNoteSens.Visible = false;

            // Every change of source resets the value selection to 0, because the earlier
            // selection belongs to the previous source.
            int valueSel = 0;
            // During initialisation the stored value selection is kept, because only a user change
            // of source should reset it.
            if (!initControlFlag && arg.Variables.GetVariable("MbValueSel", "MB", mbNo).ValueInt != valueSel)
            {
                arg.Variables.GetVariable("MbValueSel", "MB", mbNo).ValueInt = valueSel;
                arg.Variables.GetVariable("MbValueSel", "MB", mbNo).SetOfflineChanged();
            }
            // The unit label follows the chosen source, because the threshold is entered in that
            // source's unit.
            lblValMeh.Text = DtmMethodsBase.UnitString(func.GetUnitForInputValue(source, arg.Variables), "VVO2");
            lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Ignores text set by initStepValue, which would otherwise write the loaded value
            // straight back and mark the parameter as changed offline.
            if (initControlFlag) return;
            // The text is parsed on every keystroke, so partial input is stored as soon as it
            // parses to a different number.
            double threshold = DtmMethodsBase.DoubleParse(txtVal.Text);
            // DoubleParse result is compared with the stored value so that retyping the same
            // number does not mark the parameter as changed.
            if (arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl != threshold)
            {
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = threshold;
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();
            }
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            if (initControlFlag) return;
            double hysteresis = DtmMethodsBase.DoubleParse(txtHyst.Text);
            // Hysteresis is stored as an integer, so the parsed value is truncated before
            // comparing; typing 2.7 stores 2.
            if (arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueInt != (int)hysteresis)
            {
                arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueInt = (int)hysteresis;
                arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).SetOfflineChanged();
                // Rewrites the box from the stored value so it shows the truncated number; this
                // raises TextChanged again, but the stored value then already matches, so the
                // branch is skipped and the loop ends.
                txtHyst.Text = arg.Variables.GetVariable("MbHysteresis", "MB", mbNo).ValueStr;
                lblval6.Text = func.GetMbHystBezug(mbNo, arg.Variables, arg.Dictionary);
            }
        }

        private void MailTriggerValuePM_Resize(object sender, EventArgs e)
        {
            // Field columns sit at fixed offsets from the second tab stop, so labels, inputs and
            // units stay aligned at any page width.
            int width = SpecialPage.EmbeddedControlWidth(Width);
            // The base column is the second tab stop plus the field margin. If left comes out at
            // 24, the inputs land at 192, lblval4 at 368, lstValMsg at 440 and the unit labels at
            // 312, which are the designer positions.
            int left = sgBaseControl.GetTabPositions(width, 24)[1] + SpecialPage.FieldsMarginLeft;
            lblval2.Left = left;
            lblval3.Left = left;
            lblval5.Left = left;
            lstValTrig.Left = left + 168;
            txtVal.Left = left + 168;
            txtHyst.Left = left + 168;
            lblval4.Left = left + 344;
            lstValMsg.Left = left + 416;
            lblValMeh.Left = left + 288;
            lblprozMeh.Left = left + 288;
        }
    }
}
