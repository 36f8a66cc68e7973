/*
 * A wizard page that introduces a hardware exchange by saying which sensor and DTM data will be
 * restored. initPage hides the three labels, blocks the forward step and starts a "HwExchange"
 * read through onAction. The answer arrives later in CallbackMessage as a CommServiceResult. A
 * successful hardware exchange P2, P3 or P4 result stores the read identity, type info and XML on
 * the HwExNavigator, lifts the forward block and picks label texts by whether the device is SIL.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class IntroPage : AssistentPageBase
    {
        /// <summary>
        /// Intro page that tells the user which sensor and DTM data will be restored. Its texts are
        /// only filled in once the device connection reports success.
        /// </summary>
        internal static int marginLeft = 30;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private PictureBox pictureElectronics;

        public IntroPage()
        {
        	//
            // Required for Windows Form Designer support
            //
            InitializeComponent();
			this.minimumSize = new Size(500, 300);
		}

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Designer layout: label1, label2 and label3 are stacked at y 16, 136 and 256, with the
        /// picture on the right at x 512. Their German texts are placeholders that CallbackMessage
        /// replaces from the dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IntroPage));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureElectronics = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureElectronics);
            this.panelPicture.Controls.Add(this.label3);
            this.panelPicture.Controls.Add(this.label2);
            this.panelPicture.Controls.Add(this.label1);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 296);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 328);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 56);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(464, 112);
            this.label1.TabIndex = 4;
            this.label1.Text = "1. Sensordaten";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(480, 112);
            this.label2.TabIndex = 8;
            this.label2.Text = "2. DTM-Daten";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 256);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(480, 32);
            this.label3.TabIndex = 9;
            this.label3.Text = "Klicken Sie auf weiter, wenn Sie den angeschlossenen Elektronikeinsatz initialisie" +
                "ren und die DTM-Daten wiederherstellen wollen.";
            // 
            // pictureElectronics
            // 
            this.pictureElectronics.Image = ((System.Drawing.Image)(resources.GetObject("pictureElectronics.Image")));
            this.pictureElectronics.Location = new System.Drawing.Point(512, 16);
            this.pictureElectronics.Name = "pictureElectronics";
            this.pictureElectronics.Size = new System.Drawing.Size(52, 85);
            this.pictureElectronics.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureElectronics.TabIndex = 10;
            this.pictureElectronics.TabStop = false;
            // 
            // IntroPage
            // 
            this.Name = "IntroPage";
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region IWizardPage Members

        public override bool ValidatePage()
        {
            // Validation never fails on this page. It also clears the forward block, in case it is
            // still set when the page is validated.
            navigator.BlockStepForward = false;
			return true;
        }

        protected override bool initPage()
        {
            this.labelHeader.Text = arg.Dictionary.Text("author1_sId_297");

            this.panelHeader.Visible = true;
            this.panelHeader.BackColor = SystemColors.Control;
            // The edit panel is hidden and shrunk to zero height, so the picture panel, docked to
            // Fill, takes the whole area under the header.
            this.panelEdit.Visible = false;
            this.panelPicture.Dock = DockStyle.Fill;
            this.panelPicture.BackColor = SystemColors.Control;
            panelEdit.Height = 0;
            // The labels stay hidden until a read result chooses their texts, so the designer
            // placeholders never show.
            this.label1.Visible = false;
            this.label2.Visible = false;
            this.label3.Visible = false;

            // For these parent DTM ids, label1 shows a fixed text right away and the picture is
            // hidden.
            if (arg.Context.ParentDtmId == "160765"
                || arg.Context.ParentDtmId == "160766")            
            // SSP
            {
                this.label1.Visible = true;
                this.label1.Text = arg.Dictionary.Text("author3_sId_171117_095912");
                this.pictureElectronics.Visible = false;
            }

            // Forward stays blocked until the device has been read (CallbackMessage).
            navigator.BlockStepForward = true;
            // reads the connected device; its result releases the step forward
            string started = "";
            onAction("HwExchange", "read", ref started);
            // The page reports success whether or not the read has finished; forward navigation
            // stays blocked until the callback.
            return true;
        }

        /// <summary>
        /// This is the only place label texts are set for other devices, and only after a
        /// successful create or online job. Failed or other jobs leave all labels hidden.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Any other kind of message data falls through and changes nothing.
            if (messageData is CommServiceResult)
            {
                CommServiceResult res = messageData as CommServiceResult;

                // JobType is a string, so it is compared with the enum names.
                if (res.JobType == CommJob.JobTypes.hardwareExchangeP2.ToString()
                    || res.JobType == CommJob.JobTypes.hardwareExchangeP3.ToString()
                    || res.JobType == CommJob.JobTypes.hardwareExchangeP4.ToString()
                    )
                {
                    // Only a Success value of exactly 1 counts. Any other value leaves forward
                    // blocked and the labels as initPage left them.
                    if (res.Success == 1)
                    {
                        // the device read: what the next pages compare the file with
                        HwExNavigator nav = (HwExNavigator)navigator;
                        // Both casts throw InvalidCastException if the navigator or the job's
                        // specific data has another type.
                        CsrHwExchange read = (CsrHwExchange)res.SpecificData;
                        nav.IdentData = read.DeviceIdent;
                        nav.DeviceSubDevTypeId = read.TypeInfo.SubDeviceType;
                        nav.DeviceName = read.TypeInfo.DeviceName;
                        nav.DeviceVersion = read.TypeInfo.FirmwareVersion;
                        // Any nonzero SilDevice value counts as a SIL device.
                        nav.SilDevice = read.TypeInfo.SilDevice != 0;
                        nav.OnlineXmlData = read.XmlRead;
                        navigator.BlockStepForward = false;
                        // onDataChanged runs only after the navigator fields are set and the block
                        // is lifted, so whatever it triggers sees the new state.
                        onDataChanged();
                        // SIL devices use a single tall label for the whole text, so labels 2 and
                        // 3 stay hidden.
                        if (((HwExNavigator)navigator).SilDevice)
                        {
                            // On success this replaces the fixed text that initPage set for the
                            // special parent DTM ids.
                            this.label1.Visible = true;
                            // 272 pixels from y 16 reaches y 288, which is exactly where label3
                            // ends (256 + 32). label1 thus covers the space of both hidden labels.
                            label1.Height = 272;
                            this.label1.Text = arg.Dictionary.Text("author2_sId_150325_140356");
                            this.label2.Visible = false;
                            this.label3.Visible = false;
                        }
                        else
                        {
                            this.label1.Visible = true;
                            // The height is reset to 112 because a SIL result earlier could have
                            // left it at 272.
                            label1.Height = 112;
                            this.label2.Visible = true;
                            this.label3.Visible = true;
                            // The navigator decides which of two label1 texts is shown.
                            if (((HwExNavigator)navigator).IsDeviceLabelVisible())
                                this.label1.Text = arg.Dictionary.Text("author2_sId_140428_092755");
                            else
                                this.label1.Text = arg.Dictionary.Text("author1_sId_361");
                            this.label2.Text = arg.Dictionary.Text("author1_sId_362");
                            this.label3.Text = arg.Dictionary.Text("author1_sId_363");
                        }
                    }
                }
            }

            // Always returns "1", whatever the message or result.
            return "1";
        }

        #endregion

    }
}
