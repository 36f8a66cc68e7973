using System;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// A text box that selects its whole text when it gets the focus, by keyboard or by a click,
    /// so a new value can be typed over the old one.
    /// </summary>
    public class TextBoxAutoSelect : TextBox
    {
        // A click that brings the focus would place the caret on mouse up and undo the selection,
        // so the selection is made again on that first mouse up.
        private bool selectOnMouseUp;

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            SelectAll();
            selectOnMouseUp = (Control.MouseButtons & MouseButtons.Left) != 0;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (selectOnMouseUp)
            {
                selectOnMouseUp = false;
                if (SelectionLength == 0) SelectAll();
            }
        }
    }
}
