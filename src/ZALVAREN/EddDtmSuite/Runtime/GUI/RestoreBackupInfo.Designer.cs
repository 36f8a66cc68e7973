namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    partial class RestoreBackupInfo
    {
        #region Vom Komponenten-Designer generierter Code

        System.Windows.Forms.OpenFileDialog openFile;
        private System.Windows.Forms.ListView lv;
        private System.Windows.Forms.ColumnHeader columnImport;
        private System.Windows.Forms.ColumnHeader columnCurrent;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.ColumnHeader columnPar;
        private System.Windows.Forms.PictureBox pictureBoxState;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label labelPicHdr;
        private System.Windows.Forms.Label labelPicInfo1;
        #endregion
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public RestoreBackupInfo()
        {
            InitializeComponent();
            isOk = false;
        }


        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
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

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreBackupInfo));
            this.openFile = new System.Windows.Forms.OpenFileDialog();
            this.lv = new System.Windows.Forms.ListView();
            this.columnPar = new System.Windows.Forms.ColumnHeader();
            this.columnImport = new System.Windows.Forms.ColumnHeader();
            this.columnCurrent = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelInfo = new System.Windows.Forms.Label();
            this.pictureBoxState = new System.Windows.Forms.PictureBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.labelPicHdr = new System.Windows.Forms.Label();
            this.labelPicInfo1 = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.labelPicInfo1);
            this.panelPicture.Controls.Add(this.labelPicHdr);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Size = new System.Drawing.Size(592, 152);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.labelPicHdr, 0);
            this.panelPicture.Controls.SetChildIndex(this.labelPicInfo1, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Controls.Add(this.lv);
            this.panelEdit.Controls.Add(this.pictureBoxState);
            this.panelEdit.Location = new System.Drawing.Point(0, 184);
            this.panelEdit.Size = new System.Drawing.Size(592, 259);
            this.panelEdit.Paint += new System.Windows.Forms.PaintEventHandler(this.panelEdit_Paint);
            this.panelEdit.Resize += new System.EventHandler(this.panelEdit_Resize);
            // 
            // lv
            // 
            this.lv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lv.BackColor = System.Drawing.SystemColors.Control;
            this.lv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnPar,
            this.columnImport,
            this.columnCurrent});
            this.lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lv.HideSelection = false;
            this.lv.Location = new System.Drawing.Point(12, 12);
            this.lv.Name = "lv";
            this.lv.Size = new System.Drawing.Size(570, 195);
            this.lv.SmallImageList = this.imageList1;
            this.lv.StateImageList = this.imageList1;
            this.lv.TabIndex = 2;
            this.lv.UseCompatibleStateImageBehavior = false;
            this.lv.View = System.Windows.Forms.View.Details;
            this.columnPar.Text = "Parameter";
            this.columnPar.Width = 140;
            this.columnImport.Text = "Import Datei";
            this.columnImport.Width = 140;
            this.columnCurrent.Text = "Aktuelle Daten";
            this.columnCurrent.Width = 140;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelInfo.Location = new System.Drawing.Point(34, 215);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(548, 44);
            this.labelInfo.TabIndex = 4;
            // 
            // pictureBoxState
            // 
            this.pictureBoxState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureBoxState.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxState.Image")));
            this.pictureBoxState.Location = new System.Drawing.Point(12, 215);
            this.pictureBoxState.Name = "pictureBoxState";
            this.pictureBoxState.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxState.TabIndex = 8;
            this.pictureBoxState.TabStop = false;
            this.pictureBoxState.Visible = false;
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 152);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 4;
            this.pictureArea.TabStop = false;
            // 
            // labelPicHdr
            // 
            this.labelPicHdr.BackColor = System.Drawing.Color.White;
            this.labelPicHdr.Location = new System.Drawing.Point(12, 17);
            this.labelPicHdr.Name = "labelPicHdr";
            this.labelPicHdr.Size = new System.Drawing.Size(532, 17);
            this.labelPicHdr.TabIndex = 5;
            this.labelPicHdr.Text = "Daten des Geräts wiederherstellen";
            // 
            // labelPicInfo1
            // 
            this.labelPicInfo1.BackColor = System.Drawing.Color.White;
            this.labelPicInfo1.Location = new System.Drawing.Point(31, 42);
            this.labelPicInfo1.Name = "labelPicInfo1";
            this.labelPicInfo1.Size = new System.Drawing.Size(554, 55);
            this.labelPicInfo1.TabIndex = 6;
            this.labelPicInfo1.Text = "labelPicInfo1";            
            // 
            // RestoreBackupInfo
            // 
            this.Name = "RestoreBackupInfo";
            this.Size = new System.Drawing.Size(592, 443);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    } // class RestoreBackupInfo
} // ZALVAREN.EddDtmSuite.Runtime.GUI
