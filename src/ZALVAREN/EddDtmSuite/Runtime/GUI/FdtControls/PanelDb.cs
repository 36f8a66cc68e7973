/*
 * A Panel that sets AllPaintingInWmPaint and DoubleBuffer so its painting is buffered.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    public class PanelDb : System.Windows.Forms.Panel
    {
        public PanelDb()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
        }
    }
}
