/*
 * Handles mouse and paint events for the curve view: the vertical scroll bar's cursor is set from
 * where the mouse sits relative to an estimated thumb, and the bitmap panel paints the cached
 * image at its origin.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	public partial class CurveView : System.Windows.Forms.UserControl, ICurveViewBase, System.Windows.Forms.IMessageFilter
	{
		private void vScrollBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Guards the divisions below against a zero range.
			if(vScrollBar1.Maximum > vScrollBar1.Minimum)
			{
				// With Height 134, range 0..100, Value 50 and LargeChange 11, pos is 17 +
				// 100*50/100 = 67 and thumbHeight is 100*10/100 = 10.
				int pos = 17 + 
					((vScrollBar1.Height-34) * (vScrollBar1.Value - vScrollBar1.Minimum))
					/ (vScrollBar1.Maximum - vScrollBar1.Minimum);
				int thumbHeight = 
					((vScrollBar1.Height-34) * (vScrollBar1.LargeChange - 1)) 
					/ 
					(vScrollBar1.Maximum - vScrollBar1.Minimum);

				System.Windows.Forms.Cursor oldCursor = this.Cursor;

				if(e.Y < pos)
					vScrollBar1.Cursor = System.Windows.Forms.Cursors.PanNorth;
				else if(e.Y > pos+thumbHeight+1)
					vScrollBar1.Cursor = System.Windows.Forms.Cursors.PanSouth;
				else
					vScrollBar1.Cursor = System.Windows.Forms.Cursors.NoMoveVert;
			}
		}

		private void scrollBars_MouseEnter(object sender, System.EventArgs e)
		{
		}

		private void scrollBars_MouseLeave(object sender, System.EventArgs e)
		{
		}

		private void panelBitmap_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Nothing is drawn until imgBitmap is set.
			if(imgBitmap != null)
			{
				e.Graphics.DrawImage(imgBitmap,0,0);
			}
		}
	}
}
