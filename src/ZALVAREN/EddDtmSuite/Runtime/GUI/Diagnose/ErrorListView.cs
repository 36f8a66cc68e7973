using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Diagnose
{
    /// <summary>
    /// The active errors of a device: one row per ErrorInfo with its NAMUR symbol and label, and
    /// below the list the reason and action of the selected row.
    /// </summary>
    public class ErrorListView : UserControl
    {
        #region privVar

        // IconId of an ErrorInfo and the NamurIcons index of its symbol: O ok, M maintenance,
        // S out of specification, F failure, C function check.
        private static readonly string[] iconIds = { "O", "M", "S", "F", "C" };
        private const int visibleRows = 3;

        private ListView listView;
        private DetailErrorView detailView;
        private List<ErrorInfo> errors = new List<ErrorInfo>();

        #endregion privVar

        #region constructor

        public ErrorListView()
        {
            listView = new ListView();
            listView.View = View.Details;
            listView.HeaderStyle = ColumnHeaderStyle.None;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.HideSelection = false;
            listView.SmallImageList = new ImageList();
            listView.SmallImageList.ImageSize = new Size(18, 18);
            for (int i = 0; i < iconIds.Length; i++)
            {
                listView.SmallImageList.Images.Add(iconIds[i], NamurIcons.GetNamurIcon(i + 1));
            }
            listView.Columns.Add("", -2);
            listView.Dock = DockStyle.Top;
            listView.Height = StandardRowHeight * visibleRows;
            listView.SelectedIndexChanged += listView_SelectedIndexChanged;

            detailView = new DetailErrorView();
            detailView.Dock = DockStyle.Fill;
            detailView.Visible = false;

            // Fill must come first in the z-order to take the space the list leaves.
            Controls.Add(detailView);
            Controls.Add(listView);
        }

        #endregion constructor

        #region methods

        /// <summary>
        /// Height of one list row, given by the symbol size.
        /// </summary>
        public int StandardRowHeight
        {
            get { return listView.SmallImageList.ImageSize.Height + 4; }
        }

        public void SetLabels(string detail, string reason, string action)
        {
            detailView.SetLabels(detail, reason, action);
        }

        /// <summary>
        /// Shows the list. A list equal to the shown one changes nothing, so the user's selection
        /// stays; otherwise the row at the selected position is selected again, or the first.
        /// </summary>
        public void SetErrorList(List<ErrorInfo> errorInfo)
        {
            if (errorInfo.Count == errors.Count)
            {
                int i = 0;
                while (i < errors.Count && errors[i].IsEqual(errorInfo[i]) && errors[i].IconId == errorInfo[i].IconId) i++;
                if (i == errors.Count) return;
            }

            int selected = listView.SelectedIndices.Count > 0 ? listView.SelectedIndices[0] : 0;
            errors = new List<ErrorInfo>(errorInfo);
            listView.BeginUpdate();
            listView.Items.Clear();
            foreach (ErrorInfo info in errors)
            {
                listView.Items.Add(info.Label, info.IconId);
            }
            listView.Columns[0].Width = -2;
            listView.EndUpdate();

            if (errors.Count == 0)
            {
                detailView.Visible = false;
                return;
            }
            if (selected >= errors.Count) selected = 0;
            listView.Items[selected].Selected = true;
            ShowDetail(selected);
        }

        private void ShowDetail(int index)
        {
            detailView.SetInfo(errors[index]);
            detailView.Visible = true;
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedIndices.Count > 0) ShowDetail(listView.SelectedIndices[0]);
        }

        #endregion methods
    }
}
