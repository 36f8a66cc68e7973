/*
 * Combo box holding SelctionListItem entries that pair a label with an integer; AddItemEx fills
 * it, SetListEx selects an entry by number or label, and ListEx returns the selected number.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class ComboBoxEx:ComboBox
    {
        public ComboBoxEx()
        {
        }
        public void AddItemEx(string label, int val)
        {
            SelctionListItem item = new SelctionListItem(val, label);
            Items.Add(item);
        }
        public bool SetListEx(int val)
        {
            // Selects the first match in list order, so duplicate values resolve to the earliest
            // entry; with no match it returns false and keeps the current selection.
            for( int i = 0; i<Items.Count; i++)
            {
                if ((Items[i] as SelctionListItem).NumValue == val)
                {
                    SelectedIndex = i;
                    return true;
                }
            }
            return false;            
        }
        public bool SetListEx(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if ((Items[i] as SelctionListItem).Label == text)
                {
                    SelectedIndex = i;
                    return true;
                }
            }
            return false;
        }
        public int ListEx()
        {
            // An empty selection reports -1.
            if (SelectedItem == null)
                return -1;
            else
                return (SelectedItem as SelctionListItem).NumValue;
        }
    }
}
