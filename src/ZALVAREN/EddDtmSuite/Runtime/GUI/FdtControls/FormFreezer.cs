/*
 * Freezes what a form or user control looks like on screen. It takes a GDI snapshot of the window
 * and places it in a PictureBox in front of every child control, so changes underneath stay hidden
 * until the snapshot is removed. Freeze and Unfreeze share FreezeCount as a nesting counter. Only
 * the outermost Freeze builds the overlay, and only the Unfreeze that brings the count to zero
 * removes it. Dispose forces the count to zero, so a using block pairs the calls. CaptureWindow
 * creates the native DC and bitmap handles and frees them itself.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public class FormFreezer : System.IDisposable
    {
        #region Windows API Definitions

        /// <summary>
        /// Native GDI entry points used to copy a window's pixels into a bitmap; SRCCOPY is the
        /// raster operation that copies source pixels to the destination unchanged.
        /// </summary>
        private class GDI32
        {
            public const int SRCCOPY = 0x00CC0020;

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern bool BitBlt(System.IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, System.IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern System.IntPtr CreateCompatibleBitmap(System.IntPtr hDC, int nWidth, int nHeight);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern System.IntPtr CreateCompatibleDC(System.IntPtr hDC);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern bool DeleteDC(System.IntPtr hDC);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern bool DeleteObject(System.IntPtr hObject);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            public static extern System.IntPtr SelectObject(System.IntPtr hDC, System.IntPtr hObject);
        }

        private class User32
        {
            /// <summary>
            /// Sequential layout makes the fields match the native RECT that GetWindowRect fills
            /// with screen coordinates.
            /// </summary>
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
            public struct RECT
            {
                public int left;
                public int top;
                public int right;
                public int bottom;
            }

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern System.IntPtr GetDesktopWindow();

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern System.IntPtr GetWindowDC(System.IntPtr hWnd);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern System.IntPtr ReleaseDC(System.IntPtr hWnd, System.IntPtr hDC);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern System.IntPtr GetWindowRect(System.IntPtr hWnd, ref RECT rect);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Each constructor sets only one of form and control, and Freeze and Unfreeze test form
        /// first.
        /// </summary>
        private System.Windows.Forms.Form form;
        private System.Windows.Forms.UserControl control;
        /// <summary>
        /// The overlay that holds the snapshot; it is created by the outermost Freeze and set back
        /// to null when the count reaches zero.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox;
        /// <summary>
        /// Nesting depth of Freeze calls. Example: Freeze twice gives 2 with one overlay.
        /// Unfreeze(false) drops it to 1 and keeps the overlay, and a second Unfreeze(false)
        /// reaches 0 and removes it. Unfreeze(true) from 2 removes it at once.
        /// </summary>
        private int FreezeCount = 0;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// When freezeIt is true, the snapshot overlay is put in place before the constructor
        /// returns.
        /// </summary>
        public FormFreezer(System.Windows.Forms.Form form, bool freezeIt)
        {
            this.form = form;
            if (freezeIt)
                Freeze();
        }

        public FormFreezer(System.Windows.Forms.UserControl ctrl, bool freezeIt)
        {
            control = ctrl;
            if (freezeIt)
                Freeze();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies the window's whole on-screen area, caption and border included, into a new Image,
        /// or returns null if the conversion throws.
        /// </summary>
        private System.Drawing.Image CaptureWindow(System.IntPtr handle)
        {
            // get the hDC of the target window
            System.IntPtr hdcSrc = User32.GetWindowDC(handle);
            // get the size
            User32.RECT windowRect = new User32.RECT();
            User32.GetWindowRect(handle, ref windowRect);
            // Example: left 100 and right 900 give a width of 800; the height comes from the same
            // subtraction.
            int width = windowRect.right - windowRect.left;
            int height = windowRect.bottom - windowRect.top;
            // create a device context we can copy to
            System.IntPtr hdcDest = GDI32.CreateCompatibleDC(hdcSrc);
            // create a bitmap we can copy it to
            System.IntPtr hBitmap = GDI32.CreateCompatibleBitmap(hdcSrc, width, height);
            // select the bitmap object
            System.IntPtr hOld = GDI32.SelectObject(hdcDest, hBitmap);
            // bitblt over
            GDI32.BitBlt(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, GDI32.SRCCOPY);
            // restore selection
            GDI32.SelectObject(hdcDest, hOld);
            // clean up 
            GDI32.DeleteDC(hdcDest);
            // The window DC is released once the copy is done; the bitmap handle stays valid
            // without it.
            User32.ReleaseDC(handle, hdcSrc);

            System.Drawing.Image image = null;

            // Any failure to build the managed Image is swallowed, which leaves an empty overlay.
            // The finally block deletes the GDI bitmap in either case.
            try { image = System.Drawing.Image.FromHbitmap(hBitmap); }
            catch { }
            finally { GDI32.DeleteObject(hBitmap); }

            return image;
        }

        #endregion

        #region Public methods

        public void Freeze()
        {
            // Pre-increment means only the call that moves the count from 0 to 1 goes on to build
            // an overlay.
            if (++FreezeCount > 1)
                return;

            pictureBox = new System.Windows.Forms.PictureBox();
            // AutoSize sizes the box to the captured image.
            pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;

            if (form != null)
            {
                pictureBox.Image = CaptureWindow(form.Handle);
                // The snapshot starts at the window's outer corner, so shift it by the caption and
                // border size to line up with the client area.
                User32.RECT windowRect = new User32.RECT();
                User32.GetWindowRect(form.Handle, ref windowRect);
                // PointToScreen of the client origin gives the screen position where the client
                // area starts. Example: a window at (100, 50) with its client origin at (108, 81)
                // places the box at (-8, -31), so the snapshot's client pixels fall on the live
                // client area.
                System.Drawing.Point clientOrigin = form.PointToScreen(System.Drawing.Point.Empty);
                pictureBox.Location = new System.Drawing.Point(windowRect.left - clientOrigin.X, windowRect.top - clientOrigin.Y);
            }
            else if (control != null)
            {
                // A user control's snapshot is placed at the control's own origin, with no offset.
                pictureBox.Image = CaptureWindow(control.Handle);
            }
            else
                // Nothing to do here...
                return;

            if (form != null)
                form.Controls.Add(pictureBox);
            else if (control != null)
                control.Controls.Add(pictureBox);

            // Bringing the box to the top of the z-order lets it cover every existing child
            // control.
            pictureBox.BringToFront();
        }

        public void Unfreeze(bool force)
        {
            // Calls made while not frozen do nothing, so the count never drops below zero.
            if (FreezeCount == 0)
                return;

            FreezeCount--;
            // Forcing drops every nesting level at once.
            if (force)
                FreezeCount = 0;

            if (FreezeCount > 0)
                return;

            if (form != null)
                form.Controls.Remove(pictureBox);
            else if (control != null)
                control.Controls.Remove(pictureBox);

            // The overlay is detached from its parent before it is disposed, and the null marks it
            // as gone.
            pictureBox.Dispose();
            pictureBox = null;
        }

        public bool IsFrozen
        {
            get { return FreezeCount > 0; }
        }

        /// <summary>
        /// An explicit implementation, reached through IDisposable as in a using block; it always
        /// removes the overlay whatever the nesting depth.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Unfreeze(true);
        }

        #endregion
    }
}
