/*
 * Builds the wizard page that lists trend slots or process-bus channels with check boxes and keeps
 * the ticks as bits of the block's MbPbAssignment string. initPage reads the block number from the
 * step, sets the mail, SMS and web view flags from MbFileType, then fills the list while
 * initControlFlag is set. Each later tick rewrites one bit, using the index stored in the item's
 * Tag. For SMS file types a label also shows how many messages the ticked bits need. Resize lines
 * the controls up with the embedded header width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Lets the user tick which trends or process-bus channels a message carries. Each tick is
    /// stored as a bit in MbPbAssignment.
    /// </summary>
    public class MailContent : AssistentPageBase
    {
        /// <summary>
        /// Block number that every variable lookup on this page uses. It stays 0 until initPage
        /// parses it from the step.
        /// </summary>
        private int mbNo = 0;
        /// <summary>
        /// Set while initPage fills the list, so setting item.Checked does not write back through
        /// listCont_ItemCheck.
        /// </summary>
        private bool initControlFlag = false;
        /// <summary>
        /// Set once in initPage from MbFileType. Of the three, only isSMS is read in this class.
        /// </summary>
        private bool isEmail = false, isSMS = false, isWebVV = false;
        private Label lblCont1;
        private Label lblContSms;
        private ListView listCont;
        private ColumnHeader columnItem;
        private ColumnHeader columnTag;
        private PictureBox pictureHd;
        /// <summary>
        /// File types 20 to 24 inclusive are treated as trend files.
        /// </summary>
        private int mbFileGTrendGND = 20; //GTrend
        /// <summary>
        /// Upper bound of the trend range. The test in initStepContent includes both ends.
        /// </summary>
        private int mbFileGTrendXML = 24; //IPullGL
        private Label lblPicInfo;
        MetScanPrMethods func = new MetScanPrMethods();

        private System.ComponentModel.Container components = null;

        public MailContent()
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
        private void InitializeComponent()
        {
            this.lblCont1 = new System.Windows.Forms.Label();
            this.lblContSms = new System.Windows.Forms.Label();
            this.listCont = new System.Windows.Forms.ListView();
            this.columnItem = new System.Windows.Forms.ColumnHeader();
            this.columnTag = new System.Windows.Forms.ColumnHeader();
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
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
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.listCont);
            this.panelEdit.Controls.Add(this.lblContSms);
            this.panelEdit.Controls.Add(this.lblCont1);
            this.panelEdit.Name = "panelEdit";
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
            this.vvoProgressBar1.Location = new System.Drawing.Point(0, 32);
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // lblCont1
            // 
            this.lblCont1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCont1.Location = new System.Drawing.Point(24, 16);
            this.lblCont1.Name = "lblCont1";
            this.lblCont1.Size = new System.Drawing.Size(496, 16);
            this.lblCont1.TabIndex = 1;
            this.lblCont1.Text = "Auswahl der zu übertragenden Informationen";
            // 
            // lblContSms
            // 
            this.lblContSms.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblContSms.Location = new System.Drawing.Point(24, 256);
            this.lblContSms.Name = "lblContSms";
            this.lblContSms.Size = new System.Drawing.Size(448, 16);
            this.lblContSms.TabIndex = 2;
            this.lblContSms.Text = "Anzahl...";
            // 
            // listCont
            // 
            this.listCont.CheckBoxes = true;
            this.listCont.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnItem,
            this.columnTag});
            this.listCont.FullRowSelect = true;
            this.listCont.GridLines = true;
            this.listCont.Location = new System.Drawing.Point(24, 40);
            this.listCont.Name = "listCont";
            this.listCont.Size = new System.Drawing.Size(496, 184);
            this.listCont.TabIndex = 3;
            this.listCont.View = System.Windows.Forms.View.Details;
            this.listCont.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listCont_ItemCheck);
            // 
            // columnItem
            // 
            this.columnItem.Width = 120;
            // 
            // columnTag
            // 
            this.columnTag.Text = "TAG";
            this.columnTag.Width = 363;
            // 
            // pictureHd
            // 
            this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureHd.Location = new System.Drawing.Point(0, 0);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 2;
            this.pictureHd.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 0);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 3;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MailContent
            // 
            this.Name = "MailContent";
            this.Size = new System.Drawing.Size(592, 576);
            this.Resize += new System.EventHandler(this.MailContent_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The page never blocks moving on, so ticking no items is allowed.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }
        protected override bool initPage()
        {
            initControlFlag = true;
            // Minimum size the page asks for when it is shown.
            minimumSize = new Size(600, 512);

            lblPicInfo.Text = arg.Dictionary.Text("6289");
            // The block number comes from the step's BlockNo string. A non-numeric value throws
            // here.
            mbNo = int.Parse(step.BlockNo);
            // The flags must be set before initStepContent, because it calls countSms only when
            // isSMS is true.
            MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref isEmail, ref isSMS, ref isWebVV);
            initStepContent();
            // Cleared only after the list is filled, so ticks made by the user from now on are
            // written back.
            initControlFlag = false;
            return true;
        }
        private void initStepContent()
        {
            lblCont1.Text = arg.Dictionary.Text("6290");
            columnTag.Text = arg.Dictionary.Text("6055");
            // Two device type ids get one picture, two more ids and the second mobile family get
            // another, and every other device gets the default picture.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                pictureHd.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Datenversand.png");
            else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
                pictureHd.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
            else pictureHd.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");

            // Hidden here and shown again only by countSms, so non-SMS file types never show the
            // count.
            lblContSms.Visible = false;
            // The stored assignment is parsed once. Each listed item takes its tick from the
            // matching bit.
            ByteArray ba = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
            int fileType = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;
            //Trend! -> Trend-Auswahl anzeigen!
            if (fileType >= mbFileGTrendGND && fileType <= mbFileGTrendXML)
            {
                columnItem.Text = arg.Dictionary.Text("4363"); //Trends
                // Trend slots count from 0 and map straight to bits: slot 0 uses bit 0 and is
                // labelled 1. MaxTbCount is read again on every pass.
                for (int nr = 0; nr < arg.Variables.GetVariable("MaxTbCount").ValueInt; nr++)
                {
                    // Trend slots with no TrendActive variable are skipped and not treated as
                    // errors.
                    if (arg.Variables.GetVariable("TrendActive", "TB", nr) == null)
                        continue;
                    if (arg.Variables.GetVariable("TrendActive", "TB", nr).ValueInt == 1)  // trend aktiv?
                    {
                        int fbNo = arg.Variables.GetVariable("TrendSourceBlock", "TB", nr).ValueInt;
                        // Trends with source block 0 or less have no measurement behind them and
                        // are not listed.
                        if (fbNo > 0)
                        {
                            DtmMethodArgument fbArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo, arg.ParameterList);
                            // Only trends whose source measurement is active are listed. The list
                            // can therefore skip slots, so an item's position and its bit index
                            // can differ.
                            if (func.IsMstActive(fbArg) == true)
                            {
                                // Shown as the trend label text plus the slot number counted from
                                // 1.
                                ListViewItem item = listCont.Items.Add(arg.Dictionary.Text("4363") + " " + (nr + 1).ToString());
                                item.Checked = ba.GetBit(nr);
                                // Tag holds the bit index that listCont_ItemCheck writes back.
                                item.Tag = nr;
                                InstanceVariable varTag = arg.Variables.GetVariable("FbTag", "FB", fbNo);
                                if (varTag != null)
                                {
                                    item.SubItems.Add(varTag.ValueStr);
                                }
                                else item.SubItems.Add("");
                            }
                        }
                    }
                }
            }
            else
            {
                columnItem.Text = arg.Dictionary.Text("6307");   //PBus
                // Channels count from 1 and use bit nr - 1. For example, channel 1 uses bit 0 and
                // channel 3 uses bit 2.
                for (int nr = 1; nr <= arg.Variables.GetVariable("MaxPbCount").ValueInt; nr++)
                {
                    if (arg.Variables.GetVariable("PbSourceBlock", "PB", nr) != null)
                    {
                        int pbFbNo = arg.Variables.GetVariable("PbSourceBlock", "PB", nr).ValueInt;
                        InstanceVariable PbSourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", nr);
                        // Function set looked up for the device's function namespace on every pass
                        // of the loop.
                        MetScanPrMethods func2 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
                        // The source block number is turned into an FB item number to check
                        // whether it is active. The tag lookup below still uses the raw block
                        // number.
                        int fb = func2.ItemNoFromBlockNo(PbSourceBlock.ValueInt, "FB", arg.Context.DeviceTypeId);
                        // Channels whose source block gives an item number of 0 or less are not
                        // listed.
                        if (fb > 0)
                        {
                            DtmMethodArgument fbArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fb, arg.ParameterList);
                            if (func2.IsMstActive(fbArg) == true)
                            {
                                // Label text comes from dictionary entry 4351, filled with the
                                // channel number.
                                ListViewItem item = listCont.Items.Add(arg.Dictionary.Text("4351", nr.ToString()));
                                item.Checked = ba.GetBit(nr - 1);
                                // Same bit index as the tick above, so listCont_ItemCheck writes
                                // back to the bit it was read from.
                                item.Tag = nr - 1;
                                InstanceVariable varTag = arg.Variables.GetVariable("FbTag", "FB", PbSourceBlock.ValueInt);
                                if (varTag != null)
                                {
                                    item.SubItems.Add(varTag.ValueStr);
                                }
                                else item.SubItems.Add("");
                            }
                        }
                    }
                }
            }
            // The message count is shown only for SMS file types.
            if (isSMS)
            {
                countSms(ba);
            }
        }
        /// <summary>
        /// Counts set bits over the first listCont.Items.Count indexes, not over the bits of the
        /// listed items. It shows the number of SMS as the count divided by 3, rounded up. For
        /// example, 4 channels give (4+2)/3 = 2, and 0 channels give 0.
        /// </summary>
        private void countSms(ByteArray ba)
        {
            int sm = 0;
            for (int i = 0; i < listCont.Items.Count; i++)
            {
                if (ba.GetBit(i))
                {
                    sm++;
                }
            }
            lblContSms.Visible = true;
            lblContSms.Text = arg.Dictionary.Text("6370") + " " + ((sm + 2) / 3).ToString();
        }

        /// <summary>
        /// Writes a tick straight into the variable, so nothing needs saving when the page is left.
        /// </summary>
        private void listCont_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Ignores the check events raised while the list is being filled.
            if (initControlFlag) return;
            // Tag holds the bit index set in initStepContent: the slot number for trends, or
            // channel - 1 for process-bus channels.
            int addr = (int)listCont.Items[e.Index].Tag;
            // The assignment is read fresh each time, so edits made elsewhere are kept. Only this
            // one bit changes.
            ByteArray ba = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
            // ItemCheck fires before the check state changes, so the new state is read from
            // e.NewValue.
            ba.SetBit(addr, e.NewValue == CheckState.Checked);
            arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr = ba.StringValue;
            // Marks the value as changed offline so the edit is stored with the device data.
            arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
            // The count is redone with the updated bits, so the label includes the tick just made.
            if (isSMS)
            {
                countSms(ba);
            }
        }

        private void MailContent_Resize(object sender, EventArgs e)
        {
            // Width of the embedded control area for the page's current width. The tab stop below
            // is measured from it.
            int headerWidth = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
            // Lines the label, list and SMS count up with the second tab stop of the embedded
            // header width.
            int descrPos = sgControls.sgBaseControl.GetTabPositions(headerWidth, 24)[1] +
                            PageUc.SpecialPage.FieldsMarginLeft;
            // The three controls share one left edge, so they stay lined up after every resize.
            this.lblCont1.Left = descrPos;
            this.listCont.Left = descrPos;
            this.lblContSms.Left = descrPos;
        }
    }
}
