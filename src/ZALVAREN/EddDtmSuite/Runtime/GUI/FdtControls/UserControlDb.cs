/*
 * A UserControl with the same off-screen painting as TreeViewDb. A bitmap and a Graphics sized to
 * the control are shared between the resize handler and DefWndProc. Erasing and native client
 * printing go into the bitmap. OnPaint draws over it, and the finished image reaches the screen in
 * one DrawImage.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public class UserControlDb : System.Windows.Forms.UserControl
    {
        private System.Drawing.Bitmap offScreenBmp;
        private System.Drawing.Graphics offScreenDC;

        private const int WM_PAINT = 0x0F;
        private const int WM_ERASEBKGND = 0x14;
        private const int WM_PRINTCLIENT = 0x0318;
        private const int WM_VSCROLL = 0x115;
        private const int WM_HSCROLL = 0x114;
        private const int WM_NCPAINT = 0x85;

        public UserControlDb()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            offScreenBmp = new System.Drawing.Bitmap(this.Width, this.Height);
            offScreenDC = System.Drawing.Graphics.FromImage(offScreenBmp);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                offScreenDC.Dispose();
                offScreenBmp.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            // The buffer is rebuilt before base.OnSizeChanged runs, so SizeChanged handlers
            // already see a buffer of the new size. Errors from creating the bitmap are not caught
            // here.
            if (this.Width > 0 && this.Height > 0)
            {
                // The null checks let this run safely even if either field has not been set.
                if (offScreenDC != null) offScreenDC.Dispose();
                if (offScreenBmp != null) offScreenBmp.Dispose();
                offScreenBmp = new System.Drawing.Bitmap(this.Width, this.Height);
                offScreenDC = System.Drawing.Graphics.FromImage(offScreenBmp);
            }

            base.OnSizeChanged(e);
        }

        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_ERASEBKGND:
                    // Background erasing is sent into the buffer through the DC in wParam. The DC
                    // is given back right after the base procedure runs.
                    m.WParam = offScreenDC.GetHdc();
                    base.DefWndProc(ref m);
                    offScreenDC.ReleaseHdc(m.WParam);
                    return;
                case WM_PAINT:
                    Win32.RECT r = new Win32.RECT();
                    // With no update rectangle reported, the paint message ends here without
                    // reaching the base procedure.
                    if (0 == Win32.GetUpdateRect(m.HWnd, ref r, false))
                        return;

                    Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                    System.IntPtr hDC = Win32.BeginPaint(m.HWnd, ref ps);

                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hDC))
                    {
                        System.IntPtr hDCMem = offScreenDC.GetHdc();
                        // The memory DC travels in wParam, so the native drawing of the client
                        // area goes into the bitmap.
                        System.Windows.Forms.Message msg = System.Windows.Forms.Message.Create(Handle, WM_PRINTCLIENT, hDCMem, System.IntPtr.Zero);
                        DefWndProc(ref msg);
                        offScreenDC.ReleaseHdc(hDCMem);

                        // The PaintEventArgs uses the off-screen Graphics, so user drawing stays
                        // in the buffer until the final copy.
                        OnPaint(new System.Windows.Forms.PaintEventArgs(offScreenDC,
                            System.Drawing.Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom)));

                        // The finished buffer is drawn at the top-left corner in a single step.
                        g.DrawImage(offScreenBmp, 0, 0);
                    }

                    // Pairs with BeginPaint; WM_PAINT is treated as handled without the base
                    // procedure.
                    Win32.EndPaint(m.HWnd, ref ps);
                    break;

                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }
    }
}
