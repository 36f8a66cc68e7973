/*
 * Wraps a ComboBox that only allows choosing listed items, and pairs each shown text with an
 * integer id. The ids are kept as strings in a StringDictionary. Add and Clear change the
 * dictionary and the combo items together. CurrentValue selects an item by its text and
 * CurrentValueId selects one by its id; both unhook the selection handler while selecting, so only
 * user choices raise ValueChanged. MySelectionChanged copies the combo's text into the stored
 * value before raising the event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Specialized;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    public class sgDropdownList : sgBaseControl
    {
        public event EventHandler ValueChanged = null;
        ComboBox dropdownList = null;
        /// <summary>
        /// Keys are ids in string form and values are the shown texts. StringDictionary throws on a
        /// duplicate key.
        /// </summary>
        StringDictionary myValues = null;
        string currentValue;
        EditSize editSize;
        bool sorted;

        public sgDropdownList()
        {
            InitializeComponent();
            myValues = new StringDictionary();
            EditSize = EditSize.Normal;     
            // The combo does not exist yet at this point, so the setter only stores the flag;
            // CreateAdditionalControls applies it.
            Sorted = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public void Add(int id, string val)
        {
            // The dictionary is written first, so a duplicate id throws before the combo gets the
            // item.
            myValues.Add(id.ToString(), val);
            dropdownList.Items.Add(val);
        }

        public void Clear()
        {
            myValues.Clear();
            dropdownList.Items.Clear();
        }

        /* The text of the current dropdown list.
         */
        public string CurrentValue
        {
            get { return currentValue; }
            set 
            { 
                currentValue = value;
                // The handler is removed around the selection, so a selection made from code
                // raises no ValueChanged.
                dropdownList.SelectedIndexChanged -= MySelectionChanged;
                dropdownList.SelectedItem = currentValue;
                dropdownList.SelectedIndexChanged += MySelectionChanged;
            }
        }

        /* The id of the current dropdown list.
         * Beware: The search of the id is unefficient because there is no reverse lookup
         *         in the Hashtable-structure.
         */
        public int CurrentValueId
        {
            get
            {
                // Linear scan over all entries. It returns the id of the first entry whose text
                // equals CurrentValue, or -1 if none matches. If two ids share a text, the one
                // found depends on the dictionary's enumeration order.
                foreach (System.Collections.DictionaryEntry de in myValues)
                    if (de.Value as string == CurrentValue)
                        return int.Parse(de.Key as string);
                return -1;
            }
            set 
            { 
                // Keys are compared as strings, so id 7 matches the key "7". An unknown id changes
                // nothing.
                foreach (System.Collections.DictionaryEntry de in myValues)
                    if (de.Key as string == value.ToString())
                    {
                        dropdownList.SelectedIndexChanged -= MySelectionChanged;
                        dropdownList.SelectedItem = de.Value;
                        currentValue = de.Value as string;
                        dropdownList.SelectedIndexChanged += MySelectionChanged;
                        break;
                    }
            }
        }
        
        /* Either Small or Normal or Large, avoid using Compact here as this miss with the
         * design in Visual Studio designer.
         */
        public EditSize EditSize
        {
            get { return editSize; }
            set { editSize = value; }
        }

        public bool Sorted
        {
             get { return sorted; }
             set 
             { 
                 sorted = value;
                 // The combo exists only after CreateAdditionalControls; until then the field
                 // alone holds the setting.
                 if (dropdownList != null) dropdownList.Sorted = sorted;
             }

        }

        private void InitializeComponent()
        {
                this.Name = "sgDropdownList";
                this.Size = new Size(168, 24);
        }
        
        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();
            
            dropdownList = new ComboBox();
            dropdownList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            dropdownList.Sorted = sorted;
            // Attached once here; the CurrentValue and CurrentValueId setters remove it and add it
            // back around their selections.
            dropdownList.SelectedIndexChanged += MySelectionChanged;
            Controls.Add(dropdownList);

            statePicture = new System.Windows.Forms.PictureBox();
            statePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = Color.Transparent;
            Controls.Add(statePicture);
            Name = "sgDropdownList";
            this.Paint += DrawHorizontalHelpLine;            
        }

        //Layout the edit field depending on the size
        public override void RecalcLayout()
        {
            base.RecalcLayout();

            switch (EditSize)
            {
                case EditSize.Small: SetControlPosition(dropdownList, 5, 10); break;
                // CompactWithExtendedUnit has no case here, so that size leaves the combo's
                // position untouched.
                case EditSize.Normal: SetControlPosition(dropdownList, 5, 11); break;
                case EditSize.Large: SetControlPosition(dropdownList, 5, 12); break;
            }
            Refresh();
        }

        private void MySelectionChanged(object sender, EventArgs e)
        {
            // In DropDownList style, Text is the selected item's text, so this mirrors the user's
            // choice.
            currentValue = dropdownList.Text;

            if (ValueChanged != null)
                ValueChanged(this, e);
        }
    }
}
