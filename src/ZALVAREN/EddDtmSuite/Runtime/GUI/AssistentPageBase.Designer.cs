namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
    partial class AssistentPageBase {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Panel panelPicture;
        protected System.Windows.Forms.Panel panelEdit;
        protected System.Windows.Forms.Panel panelHeader;
        protected System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.Panel panelCommunication;
        private System.Windows.Forms.Label labelCommunication;
        private ProgressIndictor.ProgressIndicator progressIndicatorCommunication;
        protected System.Windows.Forms.Label lblHdInfo;
        protected ZALVAREN.VvoProgressBar vvoProgressBar1;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.panelPicture = new System.Windows.Forms.Panel();
			this.vvoProgressBar1 = new ZALVAREN.VvoProgressBar();
			this.panelEdit = new System.Windows.Forms.Panel();
			this.panelHeader = new System.Windows.Forms.Panel();
			this.lblHdInfo = new System.Windows.Forms.Label();
			this.labelHeader = new System.Windows.Forms.Label();
			this.panelCommunication = new System.Windows.Forms.Panel();
			this.labelCommunication = new System.Windows.Forms.Label();
			this.progressIndicatorCommunication = new ProgressIndictor.ProgressIndicator();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.panelCommunication.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.BackColor = System.Drawing.Color.White;
			this.panelPicture.Controls.Add(this.vvoProgressBar1);
			this.panelPicture.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPicture.Location = new System.Drawing.Point(0, 32);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 200);
			this.panelPicture.TabIndex = 0;
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.vvoProgressBar1.Location = new System.Drawing.Point(0, 0);
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			this.vvoProgressBar1.Size = new System.Drawing.Size(592, 36);
			this.vvoProgressBar1.Steps = 8;
			this.vvoProgressBar1.StepValue = 0;
			this.vvoProgressBar1.TabIndex = 0;
			this.vvoProgressBar1.Visible = false;
			// 
			// panelEdit
			// 
			this.panelEdit.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.TabIndex = 1;
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = System.Drawing.Color.White;
			this.panelHeader.Controls.Add(this.lblHdInfo);
			this.panelHeader.Controls.Add(this.labelHeader);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(592, 32);
			this.panelHeader.TabIndex = 2;
			this.panelHeader.Visible = false;
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.AutoSize = true;
			this.lblHdInfo.Location = new System.Drawing.Point(210, 6);
			this.lblHdInfo.Name = "lblHdInfo";
			this.lblHdInfo.Size = new System.Drawing.Size(0, 16);
			this.lblHdInfo.TabIndex = 4;
			this.lblHdInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelHeader
			// 
			this.labelHeader.AutoSize = true;
			this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.labelHeader.Location = new System.Drawing.Point(16, 8);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(49, 18);
			this.labelHeader.TabIndex = 0;
			this.labelHeader.Text = "Header";
			// 
			// panelCommunication
			// 
			this.panelCommunication.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.panelCommunication.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCommunication.Controls.Add(this.labelCommunication);
			this.panelCommunication.Controls.Add(this.progressIndicatorCommunication);
			this.panelCommunication.Location = new System.Drawing.Point(580, 6);
			this.panelCommunication.Name = "panelCommunication";
			this.panelCommunication.Size = new System.Drawing.Size(288, 96);
			this.panelCommunication.TabIndex = 4;
			this.panelCommunication.Visible = false;
			// 
			// labelCommunication
			// 
			this.labelCommunication.Location = new System.Drawing.Point(104, 16);
			this.labelCommunication.Name = "labelCommunication";
			this.labelCommunication.Size = new System.Drawing.Size(160, 64);
			this.labelCommunication.TabIndex = 1;
			this.labelCommunication.Text = "---";
			this.labelCommunication.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// progressIndicatorCommunication
			// 
			this.progressIndicatorCommunication.CircleColor = System.Drawing.Color.DarkGreen;
			this.progressIndicatorCommunication.Location = new System.Drawing.Point(24, 24);
			this.progressIndicatorCommunication.Name = "progressIndicatorCommunication";
			this.progressIndicatorCommunication.Size = new System.Drawing.Size(48, 48);
			this.progressIndicatorCommunication.TabIndex = 0;
			this.progressIndicatorCommunication.Text = "progressIndicator1";
			// 
			// AssistentPageBase
			// 
			this.Controls.Add(this.panelCommunication);
			this.Controls.Add(this.panelEdit);
			this.Controls.Add(this.panelPicture);
			this.Controls.Add(this.panelHeader);
			this.Name = "AssistentPageBase";
			this.Size = new System.Drawing.Size(592, 384);
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelCommunication.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion
    }
}
