/*
 * Bluetooth version of the node-selection dialog. It builds a five-column DataTable (checkbox,
 * name, tag, serial number, MAC), binds it to a C1FlexGrid, and keeps it current as nodes are
 * found. AddNode appends rows, RemoveNode deletes a row found by MAC, UpdateNode restyles rows
 * found by address, and GetListOfSelectedMACs reads back the MACs of ticked rows. PrepareDataGrid
 * has to run before any of these, because it creates m_dt and registers the "enabledRow" and
 * "disabledRow" styles that SetRowStyle looks up by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using ZALVAREN.DtmLib;
using C1.Win.C1FlexGrid;


namespace ZALVAREN.ProjectWizzardPW5
{
    public class dlgSelectNodesBluetooth : dlgSelectNodes
    {
        /// <summary>
        /// These values index grid columns; they are used below for widths and sorting.
        /// </summary>
        private enum enColumns
        {
            Selection = 0,
            DeviceName = 1,
            DeviceTag = 2,
            Serialnumber = 3,
            Address = 4
        };

        public dlgSelectNodesBluetooth()
        {
            // The title and the column headers come from the DtmTexte text table by key.
            Text = DtmTexte.Text("DevR_sId_561");     //ZALVAREN Bluetooth
        }

        protected override void PrepareDataGrid()
        {
            // A new table replaces any rows bound earlier.
            m_dt = new DataTable("SelectNodes");

            m_dt.Columns.Add(" ");                          // #0 Selection
            m_dt.Columns.Add(DtmTexte.Text("4555"));        // #1 Devicename
            m_dt.Columns.Add(DtmTexte.Text("3922"));        // #2 Device tag
            m_dt.Columns.Add(DtmTexte.Text("1099"));        // #3 Serial number
            m_dt.Columns.Add(DtmTexte.Text("6353"));        // #4 MAC address

            // With add and delete blocked in the view, rows change only through AddNode and
            // RemoveNode.
            m_dt.DefaultView.AllowNew = false;
            m_dt.DefaultView.AllowDelete = false;

            // A Boolean type makes column 0 show as a checkbox, and GetListOfSelectedMACs relies
            // on it holding bools.
            m_dt.Columns[0].DataType = System.Type.GetType("System.Boolean");
            this.c1FlexGrid1.DataSource = m_dt;

            //apply settings to C1 grid
            this.c1FlexGrid1.Cols[(int)enColumns.DeviceTag].Width = 150;
            this.c1FlexGrid1.Cols[(int)enColumns.Serialnumber].Width = 180;
            this.c1FlexGrid1.Cols[(int)enColumns.Address].Width = 150;
            // Grid column 5 has no enColumns entry, so it is sized by number.
            this.c1FlexGrid1.Cols[5].Width = 130;

            // SetRowStyle fetches these styles by name, so the names here and there must stay the
            // same.
            CellStyle csTrue = this.c1FlexGrid1.Styles.Add("enabledRow");
            csTrue.Font = new Font("Arial", 9, FontStyle.Regular, GraphicsUnit.Point, 0);

            CellStyle csFalse = this.c1FlexGrid1.Styles.Add("disabledRow");
            csFalse.Font = new Font("Arial", 9, FontStyle.Italic, GraphicsUnit.Point, 0);
            csFalse.ForeColor = Color.Gray;

            this.c1FlexGrid1.Rows[0].Style = csTrue;

            // Covers columns 2 to 4 only; columns 0 and 1 keep their own settings.
            for (int i = 2; i < 5; i++)
            {
                this.c1FlexGrid1.Cols[i].TextAlign = TextAlignEnum.LeftCenter;
                this.c1FlexGrid1.Cols[i].AllowEditing = false;
                this.c1FlexGrid1.Cols[i].AllowDragging = false;
                this.c1FlexGrid1.Cols[i].Style.Font = csTrue.Font;
            }

            //disable column sorting for colums device name and device address
            this.c1FlexGrid1.Cols[(int)enColumns.DeviceName].AllowSorting = false;
            this.c1FlexGrid1.Cols[(int)enColumns.Address].AllowSorting = false;
        }

        public override void AddNode(object[] row)
        {
            // The Select All box becomes usable once the first node arrives.
            if (!this.cbSelectAll.Enabled)
            {
                this.cbSelectAll.Enabled = true;
            }

            // A six-element row has five table values plus an enabled flag in row[5]; for example,
            // "0" gives a grey italic row and "1" an enabled row. The cast throws if row[5] is not
            // a string.
            if (row.Length == 6)
            {
                object[] row1 = new object[5];
                row1[0] = row[0];
                row1[1] = row[1];
                row1[2] = row[2];
                row1[3] = row[3];
                row1[4] = row[4];
                m_dt.Rows.Add(row1);

                // apply row style enabled/disabled
                // 0 = disabled
                if ((string)row[5] == "0")  // disabled
                {
                    // The row just added is the last grid row, hence Rows.Count - 1.
                    SetRowStyle(this.c1FlexGrid1.Rows[this.c1FlexGrid1.Rows.Count - 1], true);
                }
                else
                {
                    SetRowStyle(this.c1FlexGrid1.Rows[this.c1FlexGrid1.Rows.Count - 1], false);
                }
            }

            // A five-element row is added as it stands, always styled as enabled, and the grid is
            // redrawn; rows of any other length are ignored.
            if (row.Length == 5)
            {
                m_dt.Rows.Add(row);

                // Row colors for found BLE nodes 
                SetRowStyle(this.c1FlexGrid1.Rows[this.c1FlexGrid1.Rows.Count - 1], false);

                this.Refresh();
            }
        }

        public void RemoveNode(object[] deviceInfo)
        {
            // Expects just the MAC. It is compared ignoring case with column 4, and if several
            // rows match, only the last one found is removed.
            if (deviceInfo.Length == 1)
            {
                DataRow nodeToDel = null;
                string mac2del = deviceInfo[0].ToString();

                foreach (DataRow dr in m_dt.Rows)
                {
                    if (dr.ItemArray[4].ToString().ToLower() == mac2del.ToLower())
                    {
                        nodeToDel = dr;
                    }
                }

                if (nodeToDel != null)
                {
                    m_dt.Rows.Remove(nodeToDel);
                    this.Refresh();
                }
            }
        }

        public string MacOfNode(int i)
        {
            // i is a DataTable row index; the cast throws if the cell holds DBNull rather than a
            // string.
            return (string)m_dt.Rows[i].ItemArray[4];
        }

        public List<string> GetListOfSelectedMACs()
        {
            List<string> lst = new List<string>();
            foreach (DataRow row in m_dt.Rows)
            {
                // Unboxing throws if a row's selection cell is DBNull, so each row needs a bool in
                // element 0.
                if ((bool)row.ItemArray[0])
                {
                    lst.Add((string)row.ItemArray[4]);
                }
            }

            return lst;
        }

        internal void UpdateNode(object[] deviceInfo)
        {
            // Expects the address and an enabled flag; every grid row whose column 5 text matches
            // ignoring case is restyled, with "0" meaning disabled.
            if (deviceInfo.Length == 2)
            {
                for (int i = 0; i < this.c1FlexGrid1.Rows.Count; i++)
                {
                    if (this.c1FlexGrid1.Rows[i][5].ToString().ToLower() == deviceInfo[0].ToString().ToLower())
                    {
                        if (deviceInfo[1].ToString() == "0")  // disabled
                        {
                            SetRowStyle(this.c1FlexGrid1.Rows[i], true);
                        }
                        else
                        {
                            SetRowStyle(this.c1FlexGrid1.Rows[i], false);
                        }
                    }
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Set row style according to enabled status
        /// </summary>
        /// <param name="row"></param>
        /// <param name="disabled"></param>
        private void SetRowStyle(Row row, bool disabled)
        {
            // The styles are shared objects, so changing one affects every row that uses it.
            if (disabled)
            {
                row.Style = this.c1FlexGrid1.Styles["disabledRow"];
            }
            else
            {
                row.Style = this.c1FlexGrid1.Styles["enabledRow"];
            }
        }


        #region Windows Form Desinger
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dt)).BeginInit();
            this.SuspendLayout();
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.Rows.Count = 1;
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.Size = new System.Drawing.Size(645, 227);
            // 
            // dlgSelectNodesBluetooth
            // 
            this.ClientSize = new System.Drawing.Size(684, 400);
            this.Name = "dlgSelectNodesBluetooth";
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dt)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
