using System.Resources;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange
{
    partial class FilePageP4
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePageP4));
            pictureBoxState = new PictureBox();
            lv = new ListView();
            columnPar = new ColumnHeader();
            columnImport = new ColumnHeader();
            columnCurrent = new ColumnHeader();
            buttonOpen = new Button();
            labelFile = new Label();
            rtBox = new RichTextBox();
            labelInfo = new Label();
            openFile = new OpenFileDialog();
            imageList1 = new ImageList(components);
            panelPicture.SuspendLayout();
            panelEdit.SuspendLayout();
            panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxState).BeginInit();
            SuspendLayout();
            // 
            // panelPicture
            // 
            panelPicture.Controls.Add(rtBox);
            panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);
            panelPicture.Controls.SetChildIndex(rtBox, 0);
            // 
            // panelEdit
            // 
            panelEdit.Controls.Add(labelInfo);
            panelEdit.Controls.Add(pictureBoxState);
            panelEdit.Controls.Add(lv);
            panelEdit.Controls.Add(buttonOpen);
            panelEdit.Controls.Add(labelFile);
            panelEdit.Location = new System.Drawing.Point(0, 232);
            panelEdit.Size = new System.Drawing.Size(592, 224);
            // 
            // pictureBoxState
            // 
            pictureBoxState.Image = (System.Drawing.Image)resources.GetObject("pictureBoxState.Image");
            pictureBoxState.Location = new System.Drawing.Point(16, 180);
            pictureBoxState.Name = "pictureBoxState";
            pictureBoxState.Size = new System.Drawing.Size(16, 16);
            pictureBoxState.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBoxState.TabIndex = 14;
            pictureBoxState.TabStop = false;
            pictureBoxState.Visible = false;
            // 
            // lv
            // 
            lv.BackColor = System.Drawing.SystemColors.Control;
            lv.BorderStyle = BorderStyle.None;
            lv.Columns.AddRange(new ColumnHeader[] { columnPar, columnImport, columnCurrent });
            lv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lv.HideSelection = false;
            lv.Location = new System.Drawing.Point(16, 52);
            lv.Name = "lv";
            lv.Size = new System.Drawing.Size(421, 120);
            lv.TabIndex = 13;
            lv.UseCompatibleStateImageBehavior = false;
            lv.View = View.Details;
            // 
            // columnPar
            // 
            columnPar.Text = "Parameter";
            columnPar.Width = 140;
            // 
            // columnImport
            // 
            columnImport.Text = "Import Datei";
            columnImport.Width = 140;
            // 
            // columnCurrent
            // 
            columnCurrent.Text = "Aktuelle Daten";
            columnCurrent.Width = 140;
            // 
            // buttonOpen
            // 
            buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Right));
            buttonOpen.FlatStyle = FlatStyle.System;
            buttonOpen.Location = new System.Drawing.Point(472, 12);
            buttonOpen.Name = "buttonOpen";
            buttonOpen.Size = new System.Drawing.Size(104, 24);
            buttonOpen.TabIndex = 12;
            buttonOpen.Text = "buttonOpen";
            buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // labelFile
            // 
            labelFile.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                | System.Windows.Forms.AnchorStyles.Right);
            labelFile.Location = new System.Drawing.Point(16, 20);
            labelFile.Name = "labelFile";
            labelFile.Size = new System.Drawing.Size(448, 16);
            labelFile.TabIndex = 11;
            // 
            // rtBox
            // 
            rtBox.BackColor = System.Drawing.Color.White;
            rtBox.BorderStyle = BorderStyle.None;
            rtBox.Location = new System.Drawing.Point(36, 16);
            rtBox.Name = "rtBox";
            rtBox.ReadOnly = true;
            rtBox.Size = new System.Drawing.Size(520, 168);
            rtBox.TabIndex = 5;
            rtBox.Text = "richTextBox1";
            // 
            // labelInfo
            // 
            labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                | System.Windows.Forms.AnchorStyles.Right);
            labelInfo.Location = new System.Drawing.Point(36, 181);
            labelInfo.Name = "labelInfo";
            labelInfo.Size = new System.Drawing.Size(528, 33);
            labelInfo.TabIndex = 15;
            // 
            // imageList1
            // 
            imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            imageList1.Images.SetKeyName(0, "");
            imageList1.Images.SetKeyName(1, "");
            imageList1.Images.SetKeyName(2, "");
            // 
            // FilePageP4
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "FilePageP4";
            Size = new System.Drawing.Size(592, 456);
            panelPicture.ResumeLayout(false);
            panelEdit.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxState).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private Button buttonOpen;
        private Label labelFile;
        private RichTextBox rtBox;
        private Label labelInfo;
        private OpenFileDialog openFile;
        private PictureBox pictureBoxState;
        private ImageList imageList1;
        private ListView lv;
        private ColumnHeader columnPar;
        private ColumnHeader columnImport;
        private ColumnHeader columnCurrent;
    }
}
