using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Drawing;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// implement a radio button like control that contains many radio buttons
    /// </summary>
    public class sgRadioButtons : sgBaseControl, IControlSize
    {
        private const int lineHeightSpace = 4;
        private const int imageSize = 16;
        /// <summary>
        /// Never null after construction: it starts as an empty array and Initialize replaces it
        /// with one entry per item.
        /// </summary>
        private VvoRadioButton[] buttonControl;
        private StringDictionary myValues;
        private EditSize editSize;
        private string currentValue = null;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// c'tor
        /// </summary>
        public sgRadioButtons()
        {
            InitializeComponent();
            // no radiobuttons so far
            buttonControl = new VvoRadioButton[0];
            // no values are initialized
            myValues = new StringDictionary();
            // set size to normal
            editSize = EditSize.Normal;
            statePicture = new PictureBox();
            statePicture.SizeMode = PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(statePicture);
            this.useAutoLabelHeight = true;
        }

        public int RequiredHeight { get; private set; }
        public bool UseAutoLabelHeight
        {
            get { return useAutoLabelHeight; }
            set { useAutoLabelHeight = value; }
        }

        /// <summary>
        /// initializes the radio button list with a list of id/value pairs 
        /// </summary>
        /// <param name="items">array of radio button items</param>
        public void Initialize(RadioButtonItem[] items)
        {
            // remove existing radio buttons
            for (int i = 0; i < buttonControl.Length; i++)
            {
                // Detach the handler before removing the button, so discarded buttons no longer
                // report into this control.
                this.buttonControl[i].CheckedChanged -= new EventHandler(MySelectionChanged);
                this.Controls.Remove(this.buttonControl[i]);
            }

            // create area for radiobuttons
            buttonControl = new VvoRadioButton[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                RadioButtonItem item = items[i];
                // Each button keeps its item Id and its index in the items array.
                VvoRadioButton rb = new VvoRadioButton(item.Id, i);
                rb.Text = item.Label;
                rb.Anchor = AnchorStyles.None;
                rb.Enabled = item.Enabled;
                // Checked is set before the handler is attached, so restoring the current value
                // here never raises ValueChanged.
                rb.Checked = (item.Id == currentValue);
                rb.CheckedChanged += new EventHandler(MySelectionChanged);
                buttonControl[i] = rb;
                this.Controls.Add(rb);
            }

            // process layout so that all controls are in position
            RecalcLayout();
        }

        /// <summary>
        /// get or set the displayed size of the edit part of this control
        /// </summary>
        public EditSize EditSize
        {
            get { return editSize; }
            set 
            { 
                editSize = value;
            }
        }

        /// <summary>
        /// get or set the current value. The currently selected item is highlighted accordingly.
        /// </summary>
        public string CurrentValue
        {
            get { return currentValue; }
            set 
            {
                // The value is kept even when no button matches, so a later Initialize checks the
                // item with this Id.
                currentValue = value;
                foreach (VvoRadioButton r in buttonControl)
                {
                    if (r.Id == currentValue)
                    {
                        r.Checked = true;
                        // Stops at the first button whose Id matches, so with duplicate Ids only
                        // the first is checked here.
                        return;
                    }
                }
                // not found: set all unchecked
                foreach (VvoRadioButton r in buttonControl)
                {
                    // The unmatched value stays in currentValue while every button shows
                    // unchecked.
                    r.Checked = false;
                }
            }
        }

        /// <summary>
        /// event occurs if the current value has been changed
        /// </summary>
        public event EventHandler ValueChanged;
        
        /// <summary>
        /// handles the selection changed event from each radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MySelectionChanged(object sender, EventArgs e)
        {
            VvoRadioButton rb = sender as VvoRadioButton;
            if (rb != null)
            {
                // Both the newly checked and the just unchecked button raise CheckedChanged. Only
                // the checked one updates the value, so ValueChanged fires once per selection.
                if (rb.Checked)
                {
                    currentValue = rb.Id;
                    if (ValueChanged != null)
                        ValueChanged(this, e);
                }
            }
        }

        /// <summary>
        /// recalculates the control given the current size
        /// </summary>
        public override void RecalcLayout()
        {
            base.RecalcLayout();
            // Index into the tab positions: Left uses tab 0, Right uses tab 2, and every other
            // indent uses tab 1.
            int indent = 1; 
            // set indent position horizontally
            if (this.Indent == Indent.Left) indent = 0;
            else if (this.Indent == Indent.Right) indent = 2;
            
            int[] tabPositions = GetTabPositions(this.Width, this.Height);
            label.Left = tabPositions[indent];
            label.Top = 4;
            // The label runs from the indent tab to tab 14, leaving room for the help image at its
            // right end.
            label.Width = tabPositions[14] - tabPositions[indent] - imageSize; // - image
            // Text is wrapped at 40 pixels less than the label width, so the height covers all
            // wrapped lines. A 300 pixel label wraps at 260.
            SizeF sizeF = this.CreateGraphics().MeasureString(this.fullLabel, label.Font, label.Width - 40);  // remaining width - two radion buttons
            label.Height = (int)sizeF.Height;
            label.Text = fullLabel;
            helpPicture.Left = tabPositions[14] - imageSize;
            helpPicture.Size = new Size(imageSize, imageSize);
            helpPicture.Top = label.Top;
            if (statePicture != null)
            {
                statePicture.Left = 0;
                statePicture.Size = new Size(imageSize, imageSize);
                statePicture.Top = label.Top;
            }

            // calculate positions for each radio button
            int currentHeight = label.Top + label.Height + lineHeightSpace;
            // inline radio buttons will start near current tab
            if (editSize == EditSize.InlineRadioButtons)
            {
                // Holds the height of the last button only. With no buttons it stays 0.
                int height = 0;
                int currentTab = tabPositions[2];
                if (buttonControl != null)
                {
                    for (int i = 0; i < buttonControl.Length; i++)
                    {
                        VvoRadioButton rb = buttonControl[i];
                        sizeF = this.CreateGraphics().MeasureString(rb.Text, rb.Font);
                        // Text width plus 30 leaves room for the button mark. Starting at tab 2 =
                        // 100 with texts 50 and 70 wide gives buttons at 100 (width 80) and 190
                        // (width 100).
                        rb.Width = (int)sizeF.Width + 30;
                        rb.Left = currentTab;
                        rb.Top = currentHeight;
                        rb.Height = height = (int)sizeF.Height + 16;
                        currentTab += rb.Width + 10;
                    }
                }
                // With no buttons this is the label bottom plus 8.
                RequiredHeight = currentHeight + height + lineHeightSpace;
            }
            // radio button falls in single line style
            else
            {
                // Tab 5 is the start for edit sizes other than Large and Normal.
                int tabPriority = tabPositions[5];
                if (editSize == EditSize.Large) tabPriority = tabPositions[1];
                else if (editSize == EditSize.Normal) tabPriority = tabPositions[2];
                int maxWidth = tabPositions[11] - tabPriority;
                int maxLeft = tabPriority;
                // The floor of 20 keeps a narrow control from producing a zero or negative wrap
                // width. The measuring width is then 4.
                if (maxWidth < 20) maxWidth = 20;
                if (buttonControl != null)
                {
                    for (int i = 0; i < buttonControl.Length; i++)
                    {
                        VvoRadioButton rb = buttonControl[i];
                        // Wrapping at 16 less than the button width leaves room for the button
                        // mark, and the height grows for wrapped text.
                        sizeF = this.CreateGraphics().MeasureString(rb.Text, rb.Font, maxWidth - 16);
                        rb.Width = maxWidth;
                        rb.Left = maxLeft;
                        rb.Top = currentHeight;
                        rb.Height = (int)sizeF.Height + 16;
                        // Buttons stack downward with 4 pixels between them. From 30 with two
                        // buttons 29 high: 30, 63, and RequiredHeight 96.
                        currentHeight += rb.Height + lineHeightSpace;
                    }
                }
                RequiredHeight = currentHeight;
            }

            this.Refresh();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
