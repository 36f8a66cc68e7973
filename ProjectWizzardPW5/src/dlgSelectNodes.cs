/*
 * A dialog that shows rows in a checkbox grid, so the user can mark which ones to keep, and that
 * reports the marks back by row index. Callers fill it with AddNode, show it, and after OK read
 * Count, IsNodeSelected and SubDeviceSearch. The grid is bound to m_dt, so a check toggled in the
 * grid lands in the table's boolean column 0. The click handlers count that column to keep the
 * three-state select-all box and the OK button in step.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZALVAREN.DtmLib;
using C1.Win.C1FlexGrid;

namespace ZALVAREN.ProjectWizzardPW5
{
    public class dlgSelectNodes : System.Windows.Forms.Form
    {
        protected const float gridFontSize = 9;
        private System.Windows.Forms.Button bttnOK;
        private System.Windows.Forms.Button bttnCancel;
        protected System.Windows.Forms.CheckBox cbSelectAll;
        private System.Windows.Forms.Label labelScanSelect;
        protected C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        /// <summary>
        /// Bound to the grid. Table row i shows as grid row i+1 because grid row 0 is the header,
        /// and table column c shows as grid column c+1.
        /// </summary>
        protected DataTable m_dt;
        private System.Windows.Forms.CheckBox cbScanSubdevices;

        public bool SubDeviceSearch { get { return cbScanSubdevices.Checked; } }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public dlgSelectNodes()
        {
            InitializeComponent();
            // This needs the grid that InitializeComponent builds. Because it is a virtual call
            // made in the constructor, a subclass override runs here, before the subclass
            // constructor body.
            PrepareDataGrid();

            this.Text = DtmTexte.Text("SmithJ_sId_180327_145738");
            cbSelectAll.Text = DtmTexte.Text("SmithJ_sId_180327_145702"); // all
            cbScanSubdevices.Text = DtmTexte.Text("SmithJ_sId_180327_145844"); // subdevice search
            labelScanSelect.Text =  DtmTexte.Text("SmithJ_sId_180327_145718"); // Device Search only on marked device
            bttnOK.Text = DtmTexte.Text("5");
            bttnCancel.Text = DtmTexte.Text("12");
          }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgSelectNodes));
            this.bttnOK = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.cbSelectAll = new System.Windows.Forms.CheckBox();
            this.labelScanSelect = new System.Windows.Forms.Label();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.cbScanSubdevices = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // bttnOK
            // 
            this.bttnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bttnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnOK.Enabled = false;
            this.bttnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnOK.Location = new System.Drawing.Point(592, 312);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(80, 24);
            this.bttnOK.TabIndex = 2;
            this.bttnOK.Text = "OK";
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnCancel.Location = new System.Drawing.Point(506, 312);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(80, 24);
            this.bttnCancel.TabIndex = 3;
            this.bttnCancel.Text = "Cancel";
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoCheck = false;
            this.cbSelectAll.Enabled = false;
            this.cbSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSelectAll.Location = new System.Drawing.Point(12, 32);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(200, 16);
            this.cbSelectAll.TabIndex = 1;
            this.cbSelectAll.Text = "alle auswählen";
            this.cbSelectAll.ThreeState = true;
            this.cbSelectAll.Click += new System.EventHandler(this.cbSelectAll_Click);
            // 
            // labelScanSelect
            // 
            this.labelScanSelect.Location = new System.Drawing.Point(8, 8);
            this.labelScanSelect.Name = "labelScanSelect";
            this.labelScanSelect.Size = new System.Drawing.Size(480, 16);
            this.labelScanSelect.TabIndex = 39;
            this.labelScanSelect.Text = "Die Suche wird nur an ausgewählten Knoten fortgesetzt.";
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.c1FlexGrid1.AllowEditing = false;
            this.c1FlexGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c1FlexGrid1.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Inset;
            this.c1FlexGrid1.ColumnInfo = resources.GetString("c1FlexGrid1.ColumnInfo");
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.c1FlexGrid1.Location = new System.Drawing.Point(11, 56);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.c1FlexGrid1.Size = new System.Drawing.Size(661, 227);
            this.c1FlexGrid1.TabIndex = 0;
            this.c1FlexGrid1.Click += new System.EventHandler(this.c1FlexGrid1_Click);
            // 
            // cbScanSubdevices 
            // 
            this.cbScanSubdevices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbScanSubdevices.AutoCheck = false;
            cbScanSubdevices.Checked = true;
            cbScanSubdevices.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbScanSubdevices.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbScanSubdevices.Location = new System.Drawing.Point(12, 298);
            this.cbScanSubdevices.Name = "cbScanSubdevices";
            this.cbScanSubdevices.Size = new System.Drawing.Size(200, 16);
            this.cbScanSubdevices.TabIndex = 41;
            this.cbScanSubdevices.Text = "unterlagerte Geräte suchen";
            this.cbScanSubdevices.ThreeState = true;
            this.cbScanSubdevices.Click += new System.EventHandler(this.cbScanSubdevices_Click);
            // 
            // dlgSelectNodes
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.cbScanSubdevices);
            this.Controls.Add(this.c1FlexGrid1);
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.labelScanSelect);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dlgSelectNodes";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "dlgSelectNodes";
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Column 0 holds the bool check and column 1 the IP address. Grid columns 2 to 4 are the
        /// three data columns that follow the check column.
        /// </summary>
        protected virtual void PrepareDataGrid()
        {
            m_dt = new DataTable("SelectNodes");
            m_dt.Columns.Add(" ");
            m_dt.Columns.Add(DtmTexte.Text("40"));
            m_dt.Columns.Add(DtmTexte.Text("4555"));
            m_dt.Columns.Add(DtmTexte.Text("3922"));
            m_dt.DefaultView.AllowNew = false;
            m_dt.DefaultView.AllowDelete = false;

            m_dt.Columns[0].DataType = Type.GetType("System.Boolean");
            m_dt.Columns[1].DataType = typeof(clsIPaddress);

            C1.Win.C1FlexGrid.CellStyle fontStyle = c1FlexGrid1.Styles.Add("fontStyle");
            fontStyle.Font = new Font("Arial", gridFontSize, FontStyle.Regular, GraphicsUnit.Point, 0);

            c1FlexGrid1.Rows[0].Style = fontStyle;
            c1FlexGrid1.DataSource = m_dt;

            for (int j = 2; j < 5; j++)
            {
                c1FlexGrid1.Cols[j].Width = 120;
                c1FlexGrid1.Cols[j].TextAlign = TextAlignEnum.LeftCenter;
                c1FlexGrid1.Cols[j].AllowEditing = false;
                c1FlexGrid1.Cols[j].AllowDragging = false;
                c1FlexGrid1.Cols[j].Style.Font = fontStyle.Font;
            }

            c1FlexGrid1.Cols[1].AllowSorting = false;
        }

        /// <summary>
        /// Values follow m_dt's column order, with a bool first so that IsNodeSelected can cast it.
        /// OK stays disabled until a row is checked.
        /// </summary>
        public virtual void AddNode(object[] row)
        {
            if (!cbSelectAll.Enabled)
            { // first row enables the controls
                cbSelectAll.Enabled = true;
            }

            m_dt.Rows.Add(row);
        }

        /// <summary>
        /// i is a zero-based table row, not a grid row.
        /// </summary>
        public bool IsNodeSelected(int i)
        {
            return (bool)m_dt.Rows[i].ItemArray[0];
        }

        public int Count { get { return m_dt.Rows.Count; } }

        #region EventHandlers

        private void cbSelectAll_Click(object sender, System.EventArgs e)
        {
            // AutoCheck is off, so the box is toggled here. Checked is also true for
            // Indeterminate, so clicking a partly checked list sets it false and clears every row.
            bool sel = (cbSelectAll.Checked = !cbSelectAll.Checked);

            int count = m_dt.Rows.Count;
            // Grid rows 1..count are the data rows. Grid column 1 shows table column 0, so these
            // checks write through to m_dt.
            for (int i = 1; i <= count; i++)
            {
                c1FlexGrid1.SetCellCheck(i, 1, sel ? CheckEnum.Checked : CheckEnum.Unchecked);
            }

            c1FlexGrid1.DataSource = m_dt;
            bttnOK.Enabled = sel;
        }

        private void c1FlexGrid1_Click(object sender, System.EventArgs e)
        {
            int count = m_dt.Rows.Count;

            HitTestInfo hti = c1FlexGrid1.HitTest();
            // Clicks anywhere else toggle nothing and only re-evaluate the state below.
            if(hti.Type == HitTestTypeEnum.Cell || 
                hti.Type == HitTestTypeEnum.Checkbox)
            {
                CellRange cr = c1FlexGrid1.Selection;
                // Row 0 is the header and is never toggled.
                if (cr.BottomRow > 0)
                {
                        CheckEnum state = c1FlexGrid1.GetCellCheck(cr.BottomRow, 1);
                        c1FlexGrid1.SetCellCheck(cr.BottomRow, 1,
                        state == CheckEnum.Unchecked ? CheckEnum.Checked : CheckEnum.Unchecked);
                    c1FlexGrid1.DataSource = m_dt;
                }
            }

            // For example, 1 of 3 checked gives Indeterminate with OK on, and 0 of 3 gives
            // Unchecked with OK off. With no rows, both counts are 0, so the first branch applies.
            int checkedRows = 0;
            for (int i = 0; i < count; i++)
            {
                if ((bool)m_dt.Rows[i].ItemArray[0])
                {
                    checkedRows += 1;
                }
            }
            if (checkedRows == 0)
            {
                cbSelectAll.CheckState = CheckState.Unchecked;
                bttnOK.Enabled = false;
            }
            else if (checkedRows == count)
            {
                cbSelectAll.CheckState = CheckState.Checked;
                bttnOK.Enabled = true;
            }
            else
            {
                cbSelectAll.CheckState = CheckState.Indeterminate;
                bttnOK.Enabled = true;
            }
        }
        #endregion

        private void cbScanSubdevices_Click(object sender, EventArgs e)
        {
            // AutoCheck is off, so the click toggles here. Setting Checked only moves between
            // Checked and Unchecked.
            cbScanSubdevices.Checked = !cbScanSubdevices.Checked;
        }
    }
} //namespace
