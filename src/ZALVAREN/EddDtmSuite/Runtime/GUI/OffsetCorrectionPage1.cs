/*
 * Shows the opening page of the offset correction wizard, with an icon and an instruction text.
 * initPage replaces the header and instruction text with dictionary entries and blocks going back.
 * ValidatePage accepts every time, so this page never holds up the step forward.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class OffsetCorrectionPage1 : AssistentPageBase
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.ComponentModel.Container components = null;
        internal static int marginLeft = 30;

        public OffsetCorrectionPage1()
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

        #region Vom Komponenten-Designer generierter Code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffsetCorrectionPage1));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBox1);
            this.panelPicture.Controls.Add(this.label1);
            this.panelPicture.Name = "panelPicture";
            // 
            // panelEdit
            // 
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
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(80, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(496, 168);
            this.label1.TabIndex = 2;
            this.label1.Text = "Zur Durchführung der Offsetkorrektur muss der Sensor auf einen Reflektor mit beka" +
                "nter Distanz (mindestens 1.50m) ausgerichtet sein.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(24, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // OffsetCorrectionPage1
            // 
            this.Name = "OffsetCorrectionPage1";
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        //Wird beim Drücken auf den Weiter Knopf aufgerufen.
        public override bool ValidatePage()
        {
            return true;            
        }

        //Wird ganz zu Beginn aufgerufen
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(592, 384);
            labelHeader.Text = arg.Dictionary.Text("userB_sId_417");
            panelHeader.Visible = true;          
            // Replaces the designer text with the dictionary entry, so the page shows the
            // dictionary's text and not the fixed German one.
            label1.Text = arg.Dictionary.Text("userC_sId_286");
            // The first step has no earlier step, so going back is blocked here.
            navigator.BlockStepBack = true;
            return true;
        }
    }
}
