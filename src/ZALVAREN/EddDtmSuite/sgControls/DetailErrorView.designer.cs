using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    partial class DetailErrorView
    {
        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Label detailNumberlabel;
        private Label reasonLabel;
        private Label actionLabel;
        private Label reasonText;
        private Label actionText;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.detailNumberlabel = new System.Windows.Forms.Label();
            this.reasonLabel = new System.Windows.Forms.Label();
            this.actionLabel = new System.Windows.Forms.Label();
            this.reasonText = new System.Windows.Forms.Label();
            this.actionText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // detailNumberlabel
            // 
            this.detailNumberlabel.AutoSize = true;
            this.detailNumberlabel.Location = new System.Drawing.Point(12, 7);
            this.detailNumberlabel.Name = "detailNumberlabel";
            this.detailNumberlabel.Size = new System.Drawing.Size(65, 13);
            this.detailNumberlabel.TabIndex = 0;
            this.detailNumberlabel.Text = "Detailstatus:";
            // 
            // reasonLabel
            // 
            this.reasonLabel.AutoSize = true;
            this.reasonLabel.Location = new System.Drawing.Point(12, 32);
            this.reasonLabel.Name = "reasonLabel";
            this.reasonLabel.Size = new System.Drawing.Size(74, 13);
            this.reasonLabel.TabIndex = 0;
            this.reasonLabel.Text = "Fehlerursache";
            // 
            // actionLabel
            // 
            this.actionLabel.AutoSize = true;
            this.actionLabel.Location = new System.Drawing.Point(12, 108);
            this.actionLabel.Name = "actionLabel";
            this.actionLabel.Size = new System.Drawing.Size(62, 13);
            this.actionLabel.TabIndex = 0;
            this.actionLabel.Text = "Beseitigung";
            // 
            // reasonText
            // 
            this.reasonText.Location = new System.Drawing.Point(16, 47);
            this.reasonText.Name = "reasonText";
            this.reasonText.Size = new System.Drawing.Size(279, 56);
            this.reasonText.TabIndex = 1;
            this.reasonText.Text = "......";
            // 
            // actionText
            // 
            this.actionText.Location = new System.Drawing.Point(15, 122);
            this.actionText.Name = "actionText";
            this.actionText.Size = new System.Drawing.Size(264, 57);
            this.actionText.TabIndex = 1;
            this.actionText.Text = "......";
            // 
            // DetailErrorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.actionText);
            this.Controls.Add(this.reasonText);
            this.Controls.Add(this.actionLabel);
            this.Controls.Add(this.reasonLabel);
            this.Controls.Add(this.detailNumberlabel);
            this.Name = "DetailErrorView";
            this.Size = new System.Drawing.Size(309, 194);
            this.Resize += new System.EventHandler(this.DetailErrorView_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
