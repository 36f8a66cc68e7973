using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace UserContols
{
    /// <summary>
    /// Status line under live values: time of the last update, a mark that lights while a
    /// communication job runs, and a button that asks for new values at once (ManualActualize).
    /// </summary>
    public class DynValuesStatusInfo : UserControl
    {
        public event EventHandler ManualActualize;

        private Panel panelComm;
        private Label labelLastUpdate;
        private Button buttonActualize;

        public DynValuesStatusInfo()
        {
            panelComm = new Panel();
            labelLastUpdate = new Label();
            buttonActualize = new Button();
            SuspendLayout();
            panelComm.Location = new Point(2, 5);
            panelComm.Size = new Size(10, 10);
            panelComm.BorderStyle = BorderStyle.FixedSingle;
            labelLastUpdate.Location = new Point(16, 2);
            labelLastUpdate.Size = new Size(180, 16);
            labelLastUpdate.TextAlign = ContentAlignment.MiddleLeft;
            buttonActualize.Location = new Point(200, 0);
            buttonActualize.Size = new Size(24, 20);
            buttonActualize.Text = "\u21BB";
            buttonActualize.Click += new EventHandler(buttonActualize_Click);
            Controls.Add(panelComm);
            Controls.Add(labelLastUpdate);
            Controls.Add(buttonActualize);
            Size = new Size(226, 20);
            ResumeLayout(false);
        }

        public void Init(TextProvider dictionary, DtmContext context)
        {
            labelLastUpdate.Text = "";
            buttonActualize.Enabled = context.CommunicationPossible;
            Communication(0);
        }

        /// <summary>Shows the time of the values just received.</summary>
        public void Update(DateTime lastUpdate)
        {
            labelLastUpdate.Text = lastUpdate.ToLongTimeString();
        }

        /// <summary>A job other than 0 is running: the mark lights.</summary>
        public void Communication(int commJob)
        {
            panelComm.BackColor = commJob != 0 ? Color.LimeGreen : SystemColors.Control;
        }

        /// <summary>No more requests once the page is being released.</summary>
        public void PrepareToRelease()
        {
            buttonActualize.Enabled = false;
            Communication(0);
        }

        private void buttonActualize_Click(object sender, EventArgs e)
        {
            if (ManualActualize != null)
                ManualActualize(this, EventArgs.Empty);
        }
    }
}
