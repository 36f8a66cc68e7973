/*
 * Shows one message text in a gray label that fills the page, for use as an expandable page of the
 * list. The label is anchored on all four sides, so it grows and shrinks with the page. The
 * constructor fixes the page's minimal height at 100.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
    public class DiagPageInfo : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase
    {
        /// <summary>
        /// Nachricht anzeigen
        /// </summary>
        public string MessageText
        {
            get { return labelMessage.Text; }
            // Writes straight to the label, which does no truncation and shows no tooltip, unlike
            // TruncLabel.
            set { labelMessage.Text = value; }
        }

        private System.Windows.Forms.Label labelMessage;
        private System.ComponentModel.IContainer components = null;


        public DiagPageInfo()
        {
            InitializeComponent();
            // Stored in the inherited field after the designer layout has run.
            minimalHeight = 100;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMessage.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
            this.labelMessage.Location = new System.Drawing.Point(12, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(264, 102);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "---";
            // 
            // DiagPageInfo
            // 
            this.Controls.Add(this.labelMessage);
            this.Name = "DiagPageInfo";
            this.ResumeLayout(false);

        }
    }
}
