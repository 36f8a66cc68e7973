/*
 * Adapts the inherited ColorPicker to ISgControlHelper by adding a stored IsVisible flag and
 * exposing the picker's position and size through the interface.
 */
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    internal class ColorPickerHelper : ColorPicker, ISgControlHelper
    {
        public ColorPickerHelper()
        {

        }
        public bool IsVisible { get; set; }

        /// <summary>
        /// These explicit implementations are reached only through ISgControlHelper and pass reads
        /// and writes straight to the inherited members.
        /// </summary>
        int ISgControlHelper.Left { get => Left; set => Left = value; }
        int ISgControlHelper.Width { get => Width; set => Width = value; }
        int ISgControlHelper.Top { get => Top; set => Top = value; }
        int ISgControlHelper.Height { get => Height; set => Height = value; }
    }
}
