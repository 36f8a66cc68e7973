using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// A read-only value row for an ErrorInfo: the label on the left, the info's label as value.
    /// When the info has details, a button expands the row by a DetailErrorView with reason and
    /// action below it; RequiredHeight then grows by the height of that view.
    /// </summary>
    public class sgExpanderTextBox : sgBaseControl, IControlSize
    {
        #region members

        const int rowHeight = 24;                   // height of the value row
        const int imageSize = 16;                   // size of the state and help images
        TextBoxAutoSelect valueTextBox = null;
        Button expandButton = null;
        DetailErrorView detailView = null;
        ErrorInfo info = null;
        bool expanded;
        EditSize editSize;

        Color valueForeColor = SystemColors.ControlText;
        Color valueBackColor = SystemColors.Control;

        /// <summary>
        /// Raised when the user expands or collapses the details, and when a new value without
        /// details collapses them; the owner then gives the control its RequiredHeight.
        /// </summary>
        public event EventHandler ExpandedChanged = null;

        #endregion

        #region component initialization

        public sgExpanderTextBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Name = "sgExpanderTextBox";
            Size = new Size(192, rowHeight);
        }

        protected override void CreateAdditionalControls()
        {
            base.CreateAdditionalControls();

            valueTextBox = new TextBoxAutoSelect();
            valueTextBox.ReadOnly = true;
            Controls.Add(valueTextBox);

            expandButton = new Button();
            expandButton.FlatStyle = FlatStyle.System;
            expandButton.Visible = false;
            expandButton.Click += expandButton_Click;
            Controls.Add(expandButton);

            detailView = new DetailErrorView();
            detailView.Visible = false;
            Controls.Add(detailView);

            statePicture = new PictureBox();
            statePicture.SizeMode = PictureBoxSizeMode.StretchImage;
            statePicture.BackColor = Color.Transparent;
            Controls.Add(statePicture);

            Name = "sgExpanderTextBox";
            this.Paint += DrawHorizontalHelpLine;
        }

        #endregion

        #region properties

        public EditSize EditSize
        {
            get { return editSize; }
            set { editSize = value; }
        }

        public Color ValueForeColor
        {
            get { return valueForeColor; }
            set
            {
                valueForeColor = value;
                valueTextBox.ForeColor = valueForeColor;
            }
        }

        /// <summary>
        /// Background of the value and of the details, so they match the hosting page.
        /// </summary>
        public Color ValueBackColor
        {
            get { return valueBackColor; }
            set
            {
                valueBackColor = value;
                valueTextBox.BackColor = valueBackColor;
                detailView.BackColor = valueBackColor;
            }
        }

        public int RequiredHeight
        {
            get;
            private set;
        }

        public bool UseAutoLabelHeight
        {
            get { return useAutoLabelHeight; }
            set { useAutoLabelHeight = value; }
        }

        #endregion

        #region value

        /// <summary>
        /// Captions of the details: the detail caption goes before the detail number, reason and
        /// action head their texts.
        /// </summary>
        public void SetLabels(string detail, string reason, string action)
        {
            detailView.SetLabels(detail, reason, action);
        }

        /// <summary>
        /// Shows the info. An info equal to the shown one changes nothing; one without details
        /// hides the button and collapses the row.
        /// </summary>
        public void SetValue(ErrorInfo value)
        {
            if (value.IsEqual(info) && value.IsInfoAvailable == info.IsInfoAvailable) return;
            info = value;
            valueTextBox.Text = info.Label;
            detailView.SetInfo(info);
            bool collapse = expanded && !info.IsInfoAvailable;
            if (collapse) expanded = false;
            RecalcLayout();
            if (collapse && ExpandedChanged != null) ExpandedChanged(this, EventArgs.Empty);
        }

        private void expandButton_Click(object sender, EventArgs e)
        {
            expanded = !expanded;
            RecalcLayout();
            if (ExpandedChanged != null) ExpandedChanged(this, e);
        }

        #endregion

        #region layout

        /// <summary>
        /// Lays out the value row on tab stops computed for rowHeight, whatever the control's
        /// height, and the details below it.
        /// </summary>
        public override void RecalcLayout()
        {
            base.RecalcLayout();
            if (valueTextBox == null) return;

            int indent = 1;
            if (Indent == Indent.Left) indent = 0; else if (Indent == Indent.Right) indent = 2;
            int[] tab = GetTabPositions(Width, rowHeight);

            label.Left = tab[indent];
            label.Top = 4;
            label.Width = tab[3] - tab[indent];
            label.Height = rowHeight - 4;
            TruncateLabel(label, slabel);

            statePicture.Bounds = new Rectangle(tab[3], (rowHeight - imageSize) / 2, imageSize, imageSize);
            helpPicture.Bounds = new Rectangle(tab[13], (rowHeight - imageSize) / 2, imageSize, imageSize);

            int valueEnd = 11;
            if (editSize == EditSize.Small) valueEnd = 10; else if (editSize == EditSize.Large) valueEnd = 12;
            valueTextBox.Bounds = new Rectangle(tab[5], 1, tab[valueEnd] - tab[5], rowHeight - 2);

            expandButton.Bounds = new Rectangle(valueTextBox.Right + 2, 1, rowHeight - 2, rowHeight - 2);
            expandButton.Text = expanded ? "-" : "+";
            expandButton.Visible = info != null && info.IsInfoAvailable;

            detailView.Left = tab[5];
            detailView.Top = rowHeight;
            detailView.Width = tab[14] - tab[5];
            detailView.Visible = expanded;

            RequiredHeight = rowHeight + (expanded ? detailView.Height : 0);
            this.Refresh();
        }

        #endregion
    }
}
