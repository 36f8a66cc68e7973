/*
 * Shows one ErrorInfo as an optional detail line, then a reason heading and text, then an action
 * heading and text, stacked top to bottom. SetLabels should come before SetInfo, because SetInfo
 * builds the detail line from the stored prefix at once. SetInfo then calls ResizeControls, which
 * stacks the parts and sizes each text to its wrapped height.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.sgControls
{
    internal partial class DetailErrorView : UserControl
    {
        #region privVar

        /// <summary>
        /// Holds the last info passed to SetInfo; ResizeControls does nothing while it is null.
        /// </summary>
        private ErrorInfo info;
        private int originalHeight;
        private String detailLabel;

        // Layout
        private const int marginRight = 10;
        private const int vSpace = 4;
        private const int marginLeft = 10;

        #endregion privVar

        #region constructor

        public DetailErrorView()
        {
            InitializeComponent();

            // Layout
            detailNumberlabel.Left = marginLeft;
            // Every part shares one left margin, which replaces the designer x positions; later
            // layout changes only tops, widths and heights.
            reasonLabel.Left = marginLeft;
            reasonText.Left = marginLeft;
            actionLabel.Left = marginLeft;
            actionText.Left = marginLeft;
            //the original height will stay in cache, labels will be resized
            originalHeight = this.Height;
        }

        #endregion constructor

        #region methods

        public void SetLabels(String detail, String reason, String action)
        {
            detailLabel = detail;
            reasonLabel.Text = reason;
            actionLabel.Text = action;
        }

        public void SetInfo(ErrorInfo info)
        {
            this.info = info;
            // Null texts become empty on the passed object itself, so the caller's ErrorInfo is
            // changed and the later measuring always gets a string.
            if (info.Reason == null) info.Reason = "";
            if (info.Action == null) info.Action = "";
            if (String.IsNullOrEmpty(info.Detail))
            {
                //Hide the detail label
                detailNumberlabel.Visible = false;
            }
            else
            {
                detailNumberlabel.Visible = true;
                // With stored prefix "Detail" and Detail "42" the line reads "Detail: 42". If
                // SetLabels has not been called, the prefix is null and the line reads ": 42".
                detailNumberlabel.Text = detailLabel + ": " + info.Detail;
            }
            reasonText.Text = info.Reason;
            actionText.Text = info.Action;
            ResizeControls();
        }

        /// <summary>
        /// This method placed the Controls corresoonding to the layout
        /// </summary>
        private void ResizeControls()
        {
            if (info != null)
            {
                int controlWidth = this.Width;

                if (String.IsNullOrEmpty(info.Detail))
                {
                    // Without a detail line, the reason heading moves up into that slot.
                    reasonLabel.Top = detailNumberlabel.Top;
                }
                else
                {
                    // With the designer values, top 7 and height 13, this gives 7 + 13 + 8 = 28.
                    reasonLabel.Top = detailNumberlabel.Top + detailNumberlabel.Height + 2 * vSpace;
                }

                reasonText.Width = controlWidth - marginLeft - marginRight;
                actionText.Width = controlWidth - marginLeft - marginRight;

                int top = reasonLabel.Top + reasonLabel.Height;

                reasonText.Top = top;
                // The text may use the panel width less both margins, which is 289 at the designer
                // width of 309, and any height; word wrapping then decides the height.
                Size proposedSize = new Size(controlWidth - marginLeft - marginRight, Int32.MaxValue);
                Size measurement = TextRenderer.MeasureText(info.Reason, reasonText.Font, proposedSize, TextFormatFlags.WordBreak);
                reasonText.Height = measurement.Height;

                top = reasonText.Top + reasonText.Height + 2 * vSpace;

                actionLabel.Top = top;
                top += actionLabel.Height;
                actionText.Top = top;
                measurement = TextRenderer.MeasureText(info.Action, actionText.Font, proposedSize, TextFormatFlags.WordBreak);
                actionText.Height = measurement.Height;
            }
        }

        #endregion methods

        #region braindead methods

        private void DetailErrorView_Resize(object sender, EventArgs e)
        {
            //exit if we do not have to resize
            if (this.Height == originalHeight) return;
            ResizeControls();
        }

        #endregion braindead methods
    }
}
