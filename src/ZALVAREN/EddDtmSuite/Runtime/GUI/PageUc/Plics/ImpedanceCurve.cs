/*
 * Shows the impedance curve of the current shot, a bar of record, stop and step buttons, and an
 * upload progress bar. Nothing is shown until a manager is connected through
 * InitializeImpedanceData. From then on, the manager's NewImpedanceData event stores the shot,
 * passes it to the viewer, refreshes the buttons and repaints the curve, and its StateChanged
 * event refreshes the buttons. Button clicks go to the manager only while one is connected.
 * Release detaches the handlers, so clicks and events no longer reach the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// The impedance curves of a point level device: the shown curve with its switch points,
    /// buttons to record, stop and step through the curves, and the upload progress. The host
    /// hands the manager over with InitializeImpedanceData.
    /// </summary>
    public class ImpedanceCurve : SpecialPage
    {
        /// <summary>
        /// Renders the curve. It is fed in manager_NewImpedanceData and asked for a bitmap of the
        /// panel's size in panelCurve_Paint.
        /// </summary>
        private readonly ImpedanceCurveViewer viewer = new ImpedanceCurveViewer();
        private ImpedanceCurveManager manager;
        /// <summary>
        /// Last shot handed over by the manager. It stays null until the first data arrives, and
        /// painting draws nothing while it is null.
        /// </summary>
        private ImpedanceCurveShot shot;
        /// <summary>
        /// Kept in 0..100 by the Progress setter and read only by the progress bar's paint handler.
        /// </summary>
        private int progress;

        private readonly PanelDb panelCurve = new PanelDb();
        private readonly Panel panelButtons = new Panel();
        private readonly Panel panelProgress = new Panel();
        private readonly Button btRecord = new Button();
        private readonly Button btStop = new Button();
        private readonly Button btPrev = new Button();
        private readonly Button btNext = new Button();
        private readonly Label lblShot = new Label();

        public ImpedanceCurve()
        {
            panelButtons.Dock = DockStyle.Top;
            panelButtons.Height = 30;
            int x = 4;
            // Lays the controls out left to right with 4 px gaps: buttons are 60 px wide, the
            // label and the progress panel 120. Record sits at x 4, stop at 68, previous at 132,
            // next at 196, the label at 260 and the progress panel at 384.
            foreach (Control c in new Control[] { btRecord, btStop, btPrev, btNext, lblShot, panelProgress })
            {
                c.SetBounds(x, 4, c is Button ? 60 : 120, 22);
                x += c.Width + 4;
                panelButtons.Controls.Add(c);
            }
            btRecord.Text = "\u25CF";
            btStop.Text = "\u25A0";
            btPrev.Text = "<";
            btNext.Text = ">";
            lblShot.TextAlign = ContentAlignment.MiddleCenter;
            panelProgress.Visible = false;
            // Each handler checks for a manager because the buttons exist, and can be clicked,
            // before one is connected and after Release.
            btRecord.Click += (s, e) => { if (manager != null) manager.StartRecord(); };
            btStop.Click += (s, e) => { if (manager != null) manager.StopRecord(); };
            btPrev.Click += (s, e) => { if (manager != null) manager.PreviousShot(); };
            btNext.Click += (s, e) => { if (manager != null) manager.NextShot(); };
            panelProgress.Paint += panelProgress_Paint;
            panelCurve.Dock = DockStyle.Fill;
            panelCurve.BackColor = Color.White;
            panelCurve.Paint += panelCurve_Paint;
            // The curve bitmap is drawn at the panel's current size, so a resize must repaint it.
            panelCurve.Resize += (s, e) => panelCurve.Invalidate();
            // The fill panel is added before the top bar so docking gives the bar its strip first
            // and the curve takes the rest; in the other order the curve would run under the bar.
            Controls.Add(panelCurve);
            Controls.Add(panelButtons);
        }

        /// <summary>Upload progress in percent; 0 hides the bar.</summary>
        public int Progress
        {
            set
            {
                // Out-of-range values are clamped: 150 shows 100 %, and -5 becomes 0, which hides
                // the bar.
                progress = Math.Max(0, Math.Min(100, value));
                panelProgress.Visible = progress > 0;
                // Refresh paints at once instead of waiting for the message loop, so progress
                // shows during a running upload.
                panelProgress.Refresh();
            }
        }

        protected override bool AddInitialisation()
        {
            // With no manager the state counts as Disabled, so every button is off and the label
            // reads "0 / 0".
            updateButtons();
            return true;
        }

        /// <summary>Connects the page to its manager: its curves are shown from now on.</summary>
        public void InitializeImpedanceData(ImpedanceCurveManager manager)
        {
            // Detaching from the previous manager first keeps a second call from leaving handlers
            // on the old manager or subscribing twice.
            disconnect();
            this.manager = manager;
            if (manager == null)
                return;
            manager.NewImpedanceData += manager_NewImpedanceData;
            manager.StateChanged += manager_StateChanged;
            // Pulls the manager's current shot at once, so the page shows data without waiting for
            // the next event.
            manager_NewImpedanceData(manager, manager.GetShot());
        }

        private void manager_NewImpedanceData(object sender, ImpedanceCurveShot newShot)
        {
            shot = newShot;
            viewer.SetData(newShot);
            updateButtons();
            panelCurve.Invalidate();
        }

        private void manager_StateChanged(object sender, EchoManager.States state)
        {
            updateButtons();
        }

        /// <summary>Record needs an idle manager, stop a recording one; the arrows need shots beside the shown one.</summary>
        private void updateButtons()
        {
            // Example: with 3 shots and index 0, previous is off, next is on, and the label reads
            // "1 / 3". At index 2, next is off.
            EchoManager.States state = manager != null ? manager.State : EchoManager.States.Disabled;
            int n = manager != null ? manager.GetNumberOfShots() : 0;
            int i = manager != null ? manager.CurrentIndex : -1;
            btRecord.Enabled = state == EchoManager.States.Idle;
            btStop.Enabled = state == EchoManager.States.Recording;
            // Stepping through shots is locked while a recording runs.
            btPrev.Enabled = state != EchoManager.States.Recording && i > 0;
            btNext.Enabled = state != EchoManager.States.Recording && i < n - 1;
            lblShot.Text = (i + 1).ToString() + " / " + n.ToString();
        }

        private void panelCurve_Paint(object sender, PaintEventArgs e)
        {
            // Skips drawing when there is no shot yet or the client area has no size, for example
            // while minimized.
            if (shot == null || panelCurve.ClientSize.Width <= 0 || panelCurve.ClientSize.Height <= 0)
                return;
            // A new bitmap is made for every paint and disposed right after drawing.
            using (Bitmap bmp = viewer.GetBitmap(panelCurve.ClientSize))
                e.Graphics.DrawImage(bmp, 0, 0);
        }

        private void panelProgress_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = panelProgress.ClientRectangle;
            e.Graphics.Clear(SystemColors.Control);
            // Takes the bar colour from the view settings, or yellow when there are none.
            using (Brush bar = new SolidBrush(viewSettings != null ? viewSettings.ProgressBarColor : Color.Yellow))
                e.Graphics.FillRectangle(bar, 0, 0, r.Width * progress / 100, r.Height);
            TextRenderer.DrawText(e.Graphics, progress.ToString() + " %", Font, r, ForeColor);
        }

        private void disconnect()
        {
            // There is nothing to detach when no manager is connected.
            if (manager == null)
                return;
            manager.NewImpedanceData -= manager_NewImpedanceData;
            manager.StateChanged -= manager_StateChanged;
        }

        public override void Release()
        {
            // Dropping the manager after detaching makes the button handlers do nothing from now
            // on.
            disconnect();
            manager = null;
            base.Release();
        }
    }
}
