/*
 * Paints a list page as a light-grey panel with a grey outline and 8-pixel corner pieces. The
 * corner pieces are bitmaps loaded from the assembly's embedded resources. The left edge is drawn
 * in two segments, so it can leave a gap between two stored heights. DrawInfo supplies those
 * heights and the bottom-left corner choice, which the Paint handler reads on its next run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
    public class ExListPageBase : UserControl
    {
        /// <summary>
        /// Derived pages set this; it stays 0 here and is exposed read-only through MinimalHeight.
        /// </summary>
        protected int minimalHeight;

        /// <summary>
        /// Client-pixel heights where the two left-edge segments stop; the span between them is
        /// left undrawn.
        /// </summary>
        int yConnectionH;
        int yConnectionL;
        String id;
        bool showBottomCorner;

        private System.ComponentModel.Container components = null;

        public ExListPageBase()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so White replaces the designer's WhiteSmoke.
            this.BackColor     = Color.White;
            minimalHeight      = 0;
            showBottomCorner = false;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ExListPageBase";
            this.Size = new System.Drawing.Size(288, 126);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExListPageBase_Paint);
        }
        #endregion
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Only stores the values and triggers no repaint, so they show at the next Paint.
        /// </summary>
        public void DrawInfo(int yH, int yL, bool showBottomCorner)
        {
            yConnectionH     = yH;
            yConnectionL     = yL;
            this.showBottomCorner = showBottomCorner;
        }

        public int MinimalHeight
        {
            get
            {
                return minimalHeight;
            }
        }

        private void ExListPageBase_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            int c = 192;
            Pen pen = new Pen(Color.FromArgb(c, c, c));
            Brush brush = new SolidBrush(Color.FromArgb(230, 230, 230));

            int x0 = 0;
            int x1;

            int y0 = 0;
            int y1;

            int d = 8;

            // With the designer size 288x126, x1 is 287 and y1 is 125.
            x1 = ClientSize.Width-1;
            y1 = Height-1;

            // The two overlapping fills form a cross that leaves the four 8-pixel corner squares
            // for the corner pieces.
            g.FillRectangle(brush, x0+d, y0, x1-x0-2*d, y1-y0); 
            g.FillRectangle(brush, x0, y0+d, x1-x0, y1-y0-2*d); 

            g.FillRectangle(brush, x0, y0, 8, 8);
            
            System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.corner-r-t-1.bmp");
            Bitmap bitmap = new Bitmap(s);
            g.DrawImage(bitmap, x1-8, y0, 8, 8);

            // The bottom-left corner is the rounded bitmap or a plain square, and the bottom and
            // left lines are shortened by d only in the rounded case.
            if (showBottomCorner)
            {
                s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.corner-l-b-1.bmp");
                bitmap = new Bitmap(s);
                g.DrawImage(bitmap, x0, y1-8, 8, 8);
            }
            else
            {
                g.FillRectangle(brush, x0, y1-8, 8, 8);
            }

            s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ExListControl.corner-r-b-1.bmp");
            bitmap = new Bitmap(s);
            g.DrawImage(bitmap, x1-8, y1-8, 8, 8);

            //Oben
            g.DrawLine(pen, x0, y0, x1 - d, y0);
            
            //Rechts
            g.DrawLine(pen, x1, y0+d, x1, y1-d);
            
            //Unten
            g.DrawLine(pen, x1 - d, y1, x0 + (showBottomCorner ? d : 0), y1);
            
            //Links
            g.DrawLine(pen, x0, y1-(showBottomCorner ? d : 0), x0, yConnectionL);
            // With yConnectionH 20 and yConnectionL 40, the left edge covers 0–20 and 40 to the
            // bottom, leaving a gap from 21 to 39.
            g.DrawLine(pen, x0, y0, x0, yConnectionH);
        }
    }
}
