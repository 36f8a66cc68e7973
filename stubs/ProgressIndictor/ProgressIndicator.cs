// Stand-in for the ProgressIndictor library's ProgressIndicator control (outside code that can't be
// had here): a small busy indicator, a circle of dots of CircleColor whose bright dot moves round
// on a timer between Start and Stop.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ProgressIndictor
{
    public class ProgressIndicator : UserControl
    {
        private const int DotCount = 8;
        private readonly Timer timer = new Timer();
        private Color circleColor = Color.DarkGray;
        private int position;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            timer.Interval = 100;
            timer.Tick += delegate
            {
                position = (position + 1) % DotCount;
                Invalidate();
            };
        }

        public Color CircleColor
        {
            get { return circleColor; }
            set { circleColor = value; Invalidate(); }
        }

        public void Start()
        {
            timer.Start();
            Invalidate();
        }

        public void Stop()
        {
            timer.Stop();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(ClientSize.Width, ClientSize.Height);
            float dot = size / 5f;
            float radius = (size - dot) / 2f;
            if (dot < 1) return;
            PointF centre = new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < DotCount; i++)
            {
                // The dot at position is full colour, the ones behind it fade; stopped, all are faint.
                int behind = (position - i + DotCount) % DotCount;
                int alpha = timer.Enabled ? 255 - behind * 200 / DotCount : 60;
                double angle = 2 * Math.PI * i / DotCount - Math.PI / 2;
                float x = centre.X + (float)(radius * Math.Cos(angle)) - dot / 2;
                float y = centre.Y + (float)(radius * Math.Sin(angle)) - dot / 2;
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, circleColor)))
                    e.Graphics.FillEllipse(brush, x, y, dot, dot);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
