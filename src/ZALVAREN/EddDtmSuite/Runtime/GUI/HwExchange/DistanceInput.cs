/*
 * Dialog that collects a distance in a floating-point sgTextBox. The constructor sets the box's
 * label and unit, and sets FormatInfo to 3. Each value change is parsed into the public Distance
 * field, and the box is flagged as an error when the value is not positive.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange
{
    public class DistanceInput : Form
    {
        /// <summary>
        /// Distance starts at 0 and is overwritten on every value change, so after the form closes
        /// it holds the last parsed entry.
        /// </summary>
        public double Distance;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBox1;
        private System.Windows.Forms.Button button1;
        private System.ComponentModel.Container components = null;

        public DistanceInput(string hdr, string label, string unit)
        {
            InitializeComponent();
            Distance = 0;
            sgTextBox1.Label = label;
            sgTextBox1.CurrentUnit = unit;
            sgTextBox1.Format = Format.floatingPointnumber;
            sgTextBox1.FormatInfo = 3;
            Text = hdr;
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
            this.sgTextBox1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // sgTextBox1
            // 
            this.sgTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextBox1.CurrentUnit = "";
            this.sgTextBox1.CurrentValue = null;
            this.sgTextBox1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTextBox1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.text;
            this.sgTextBox1.FormatInfo = 0;
            this.sgTextBox1.HelpLink = null;
            this.sgTextBox1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBox1.Label = null;
            this.sgTextBox1.Location = new System.Drawing.Point(0, 16);
            this.sgTextBox1.Name = "sgTextBox1";
            this.sgTextBox1.Readonly = false;
            this.sgTextBox1.Size = new System.Drawing.Size(434, 24);
            this.sgTextBox1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBox1.TabIndex = 0;
            this.sgTextBox1.ToolTip = null;
            this.sgTextBox1.ToolTipStatus = null;
            this.sgTextBox1.ValueChanged += new System.EventHandler(this.sgTextBox1_ValueChanged);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(184, 64);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(64, 24);
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // DistanceInput
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(434, 102);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.sgTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DistanceInput";
            this.Text = "DistanceInput";
            this.ResumeLayout(false);
        }

        private void sgTextBox1_ValueChanged(object sender, System.EventArgs e)
        {
            // Zero or negative results, such as -2.5, set the box to the error state, and a
            // positive value restores the normal state.
            Distance = DtmMethodsBase.DoubleParse(sgTextBox1.CurrentValue);
            if (Distance <= 0)
                sgTextBox1.State = State.Error;
            else
                sgTextBox1.State = State.Normal;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // OK closes the form without checking the state, so the caller must handle a Distance
            // that is zero or negative.
            Close();
        }
    }
}
