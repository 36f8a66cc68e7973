/*
 * Extends sgDropdownListAssistent with settable references to a PictureBox and a
 * ColorPickerHelper, which callers attach; nothing here reads them.
 */
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    class ColorAssignmentHelper : sgDropdownListAssistent
    {
        public PictureBox AssigedColorBox { get; set; }
        public ColorPickerHelper AssigedColorPicker { get; set; }

    }
}
