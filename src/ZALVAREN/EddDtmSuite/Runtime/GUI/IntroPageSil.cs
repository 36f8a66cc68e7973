/*
 * Shows an introductory wizard page with a text and an electronics picture, and takes no input.
 * initPage loads the texts, hides the edit panel and docks the picture panel to fill the page. For
 * two parent DTM ids it swaps in another text and hides the picture. Both initPage and
 * ValidatePage clear BlockStepForward, so the user can always move on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class IntroPageSil : AssistentPageBase
    {
        internal static int marginLeft = 30;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label label1;
        private PictureBox pictureElectronics;

        public IntroPageSil()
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
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IntroPage));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureElectronics = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureElectronics);
            this.panelPicture.Controls.Add(this.label1);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 296);
            this.panelPicture.Controls.SetChildIndex(this.label1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureElectronics, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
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
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(464, 272);
            this.label1.TabIndex = 4;
            this.label1.Text = "1. Sensordaten";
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

        }
        #endregion

        #region IWizardPage Members

        public override bool ValidatePage()
        {
            // This clears any forward block left by another page, so validation here always lets
            // the wizard advance.
            navigator.BlockStepForward = false;
			return true;
        }

        protected override bool initPage()
        {
            this.labelHeader.Text = arg.Dictionary.Text("author1_sId_297");

            this.panelHeader.Visible = true;
            this.panelHeader.BackColor = SystemColors.Control;
            // Hiding the edit panel and setting its height to 0, together with Fill docking, gives
            // the whole page to the picture panel.
            this.panelEdit.Visible = false;
            this.panelPicture.Dock = DockStyle.Fill;
            this.panelPicture.BackColor = SystemColors.Control;
            panelEdit.Height = 0;
            this.label1.Text = arg.Dictionary.Text("author2_sId_150325_140356");

            // For these two parent ids, the dictionary text replaces the default one and the
            // picture is hidden.
            if (arg.Context.ParentDtmId == "160765"
                || arg.Context.ParentDtmId == "160766")            
            // SSP
            {
                this.label1.Text = arg.Dictionary.Text("author3_sId_171117_095912");
                this.pictureElectronics.Visible = false;
            }

            this.navigator.BlockStepForward = false;
            return true;
        }

        #endregion

    }
}
