using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Gives the background colour of the grid cell in the row and column.
    /// </summary>
    public delegate Color delegateGetColorRowCol(int row, int column);

    /// <summary>
    /// Check box column of the grid whose cell background comes from the row/column colour callback.
    /// </summary>
    public class DataGridColoredBoolColumn : DataGridBoolColumn
    {
        private delegateGetColorRowCol m_getColorRowCol;
        private int m_iColumn;

        public DataGridColoredBoolColumn(delegateGetColorRowCol getcolorRowCol, int column)
        {
            m_getColorRowCol = getcolorRowCol;
            m_iColumn = column;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            if (m_getColorRowCol != null)
                backBrush = new SolidBrush(m_getColorRowCol(rowNum, m_iColumn));
            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }
    }
}
