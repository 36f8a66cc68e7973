/*
 * Dialog that asks for a six-digit numeric code. The caller supplies the title, the prompt label
 * and the hint text. Each edit in the text box is copied into Pin. The OK button closes the form
 * only when the entry passes validation.
 */
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange
{
    public class DeviceCodeInput : Form
    {
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label labelPin;
        private System.Windows.Forms.TextBox textBoxPin;
        private System.Windows.Forms.Label labelInfo;

        /// <summary>
        /// Pin is set on every text change, so it holds the raw text even if validation failed or
        /// the form was closed some other way.
        /// </summary>
        public string Pin {get; set;}

        private System.ComponentModel.IContainer components = null;

        public DeviceCodeInput(string hdr, string label, string infoText)
        {
            InitializeComponent();
            labelPin.Text = label;
            labelInfo.Text = infoText;
            Text = hdr;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            int temp;
            // Inputs such as "12345" or "12a456" fail this check, so the form stays open and the
            // hint turns red to show the rejection.
            if (textBoxPin.Text.Length != 6 || !int.TryParse(textBoxPin.Text, out temp))
            {
                labelInfo.ForeColor = System.Drawing.Color.Red;
                return;
            }

            Close();
        }

        private void textBoxPin_TextChanged(object sender, System.EventArgs e)
        {
            Pin = textBoxPin.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.labelPin = new System.Windows.Forms.Label();
            this.textBoxPin = new System.Windows.Forms.TextBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(305, 75);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(64, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // labelPin
            // 
            this.labelPin.AutoSize = true;
            this.labelPin.Location = new System.Drawing.Point(10, 15);
            this.labelPin.Name = "labelPin";
            this.labelPin.Size = new System.Drawing.Size(44, 13);
            this.labelPin.TabIndex = 4;
            this.labelPin.Text = "labelPin";
            // 
            // textBoxPin
            // 
            this.textBoxPin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPin.Location = new System.Drawing.Point(275, 12);
            this.textBoxPin.MaxLength = 6;
            this.textBoxPin.Name = "textBoxPin";
            this.textBoxPin.Size = new System.Drawing.Size(94, 20);
            this.textBoxPin.TabIndex = 0;
            this.textBoxPin.TextChanged += new System.EventHandler(this.textBoxPin_TextChanged);
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(9, 43);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(47, 13);
            this.labelInfo.TabIndex = 5;
            this.labelInfo.Text = "labelInfo";
            // 
            // DeviceCodeInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(381, 111);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.textBoxPin);
            this.Controls.Add(this.labelPin);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DeviceCodeInput";
            this.Text = "DeviceCodeInput";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
