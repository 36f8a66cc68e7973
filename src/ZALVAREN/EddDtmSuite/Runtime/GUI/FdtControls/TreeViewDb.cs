/*
 * A TreeView that draws through an off-screen bitmap. The bitmap and its Graphics are created in
 * the constructor, recreated at each positive size change, and shared by the paint path.
 * DefWndProc sends background erasing into the bitmap. On WM_PAINT it has the native control print
 * its client area into the bitmap, runs OnPaint over it, then copies the result to the screen in
 * one draw.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public class TreeViewDb : System.Windows.Forms.TreeView
    {
        private System.Drawing.Bitmap offScreenBmp;
        private System.Drawing.Graphics offScreenDC;

        private const int WM_PAINT = 0x0F;
        private const int WM_ERASEBKGND = 0x14;
        private const int WM_PRINTCLIENT = 0x0318;
        private const int WM_VSCROLL = 0x115;
        private const int WM_HSCROLL = 0x114;
        private const int WM_NCPAINT = 0x85;

        public TreeViewDb()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
            // Creating the buffer here means DefWndProc finds both fields set before the first
            // resize.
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
            base.OnSizeChanged(e);
            // A zero width or height skips recreating the buffer, which keeps the previous one in
            // use.
            if (this.Width > 0 && this.Height > 0) //There seems to be a timing issue with the size change event sometimes, when the handle is still 0
            {
                    // The old Graphics and the old bitmap are disposed before the new bitmap is
                    // created.
                    offScreenDC.Dispose();
                    offScreenBmp.Dispose();
                    // A failure is only written to debug output and is not rethrown.
                    try
                    {
                        offScreenBmp = new System.Drawing.Bitmap(this.Width, this.Height);
                        offScreenDC = System.Drawing.Graphics.FromImage(offScreenBmp);
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Debug.WriteLine("EXCEPTION " + ex.Message, "TreeViewDb");
                    }
            }
        }

        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_ERASEBKGND:
                    // The wParam of WM_ERASEBKGND carries the DC to erase. Swapping in the
                    // bitmap's DC makes the default erase draw off-screen. The DC is released
                    // before the Graphics is used again.
                    m.WParam = offScreenDC.GetHdc();
                    base.DefWndProc(ref m);
                    offScreenDC.ReleaseHdc(m.WParam);
                    return;
                case WM_PAINT:
                    Win32.RECT r = new Win32.RECT();
                    // A zero result from GetUpdateRect skips painting, and the message is not
                    // passed to the base procedure.
                    if (0 == Win32.GetUpdateRect(m.HWnd, ref r, false))
                        return;

                    Win32.PAINTSTRUCT ps = new Win32.PAINTSTRUCT();
                    System.IntPtr hDC = Win32.BeginPaint(m.HWnd, ref ps);

                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hDC))
                    {
                        System.IntPtr hDCMem = offScreenDC.GetHdc();
                        // WM_PRINTCLIENT with the memory DC asks the default procedure to render
                        // the client area into the bitmap. The recursive call lands in the default
                        // branch.
                        System.Windows.Forms.Message msg = System.Windows.Forms.Message.Create(Handle, WM_PRINTCLIENT, hDCMem, System.IntPtr.Zero);
                        DefWndProc(ref msg);
                        offScreenDC.ReleaseHdc(hDCMem);

                        // Paint handlers draw on top of the native rendering in the same bitmap.
                        // Example: an update rect with left 10, top 20, right 110 and bottom 60
                        // becomes a Rectangle at (10, 20) of size 100×40.
                        OnPaint(new System.Windows.Forms.PaintEventArgs(offScreenDC,
                            System.Drawing.Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom)));

                        // The whole bitmap is drawn at once, not just the update rect.
                        g.DrawImage(offScreenBmp, 0, 0);
                    }

                    // EndPaint closes the BeginPaint above, which ends this paint cycle.
                    Win32.EndPaint(m.HWnd, ref ps);
                    break;

                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }
    }
}
