using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Compact display of the measured values beside the navigation: the online panel with an
    /// information line at its foot. Variants add their own content to panelOnline.
    /// </summary>
    public class compactMsValDisplay : UserControl
    {
        protected Panel panelOnline;
        protected Label labelInfo;

        public compactMsValDisplay()
        {
            panelOnline = new Panel();
            labelInfo = new Label();
            panelOnline.SuspendLayout();
            SuspendLayout();
            labelInfo.Location = new Point(8, 64);
            labelInfo.Size = new Size(144, 16);
            labelInfo.Name = "labelInfo";
            panelOnline.Dock = DockStyle.Fill;
            panelOnline.Name = "panelOnline";
            panelOnline.Controls.Add(labelInfo);
            Controls.Add(panelOnline);
            Name = "compactMsValDisplay";
            Size = new Size(160, 82);
            panelOnline.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>Shows the online panel with its current content.</summary>
        protected virtual void refreshOnline()
        {
            panelOnline.Visible = true;
            panelOnline.BringToFront();
            panelOnline.Refresh();
        }
    }

    /// <summary>The display variant of a sensor (the default of DtmMethodsBase.GetCompactMvDisplayName).</summary>
    public class compactMsValDisplaySensor : compactMsValDisplay
    {
    }
}
