/*
 * Text-box column for a Windows Forms DataGrid that colours each cell's background through a
 * caller-supplied delegate and limits editing to number-like input. Edit hooks the grid's TextBox
 * with handlers that filter keys and normalise decimal separators, and Leave unhooks them, so each
 * Edit starts from an unhooked TextBox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class DataGridColoredTextBoxColumn:DataGridTextBoxColumn
    {
        /// <summary>
        /// Called with the row number and this column's index to pick the background colour; when
        /// null, the grid's own back brush is kept.
        /// </summary>
        private delegateGetColorRowCol m_getColorRowCol=null;
        private int m_iColumn;
        protected TextBox m_txtBox;
        protected ContextMenu m_contextMenu;
        public DataGridColoredTextBoxColumn(delegateGetColorRowCol getcolorRowCol,int column)
        {
            m_getColorRowCol = getcolorRowCol;
            m_iColumn = column;
            m_contextMenu = new ContextMenu();
        }
        public DataGridColoredTextBoxColumn(delegateGetColorRowCol getcolorRowCol, int column,ContextMenu contextMenu)
        {
            m_getColorRowCol = getcolorRowCol;
            m_iColumn = column;
            m_contextMenu = contextMenu;
        }
        protected override void  Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // An exception from the colour delegate is swallowed, and the finally block still
            // paints the cell with whichever brushes were set.
            try
            {
                if (m_getColorRowCol != null)
                    backBrush = new SolidBrush(m_getColorRowCol(rowNum, m_iColumn));
                // Text is drawn in black whatever foreBrush the grid passed in.
                foreBrush = new SolidBrush(Color.Black);
            }
            catch
            {
            }
            finally
            {
                base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
            }
        }
        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            try
            {
                // Removing the old handlers first stops them piling up when Edit runs again
                // without an intervening Leave.
                if (m_txtBox != null)
                {
                    m_txtBox.TextChanged -= new EventHandler(TextBoxTextChanged);
                    m_txtBox.KeyPress -= new KeyPressEventHandler(m_txtBox_KeyPress);
                    m_txtBox.Leave -= new EventHandler(m_txtBox_Leave);
                }
                m_txtBox = TextBox;
                m_txtBox.ReadOnly = readOnly;
                m_txtBox.TextChanged += new EventHandler(TextBoxTextChanged);
                m_txtBox.KeyPress += new KeyPressEventHandler(m_txtBox_KeyPress);
                m_txtBox.ContextMenu = m_contextMenu;
                m_txtBox.Leave += new EventHandler(m_txtBox_Leave);
                m_txtBox.Focus();
            }
            catch
            {
            }
            // Read-only cells still get the hooked, focused TextBox, but the base edit is skipped.
            if(!readOnly)
            {
                base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
            }
        }
        protected void TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                string text = tb.Text;
                int cp = tb.SelectionStart;
                // Both '.' and ',' become the current culture's decimal separator, e.g. '1.5'
                // shows as '1,5' under a comma culture; the caret is saved first and restored
                // because replacing Text moves it.
                string format = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                text = text.Replace(".", format);
                text = text.Replace(",", format);
                tb.Text = text;
                if (cp >= 0)
                    tb.SelectionStart = cp;
            }
            catch
            {
            }
        }
        void m_txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                ArrayList al = new ArrayList();
                // Only digits, separators, signs, exponent letters, newline, tab and backspace
                // pass; any other key is marked handled and never reaches the box.
                al.AddRange(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', ',', '.', '+', '-', 'e', 'E', '\n', '\t', '\b' });
                if (!al.Contains(e.KeyChar))
                    e.Handled = true;
            }
            catch
            {
            }
        }
        void m_txtBox_Leave(object sender, EventArgs e)
        {
            if (m_txtBox != null)
            {
                m_txtBox.TextChanged -= new EventHandler(TextBoxTextChanged);
                m_txtBox.KeyPress -= new KeyPressEventHandler(m_txtBox_KeyPress);
                m_txtBox.Leave -= new EventHandler(m_txtBox_Leave);
                // Clearing the field lets the next Edit skip the detach step.
                m_txtBox = null;
            }
        }    
    }
}
