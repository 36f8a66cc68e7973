/*
 * A variant of the node dialog whose table holds a check, a serial number and a device text, with
 * no IP address column. Callers read each row back by index through Device and SerialNumber.
 */
using System;
using System.Data;
using C1.Win.C1FlexGrid;
using System.Drawing;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW5
{
    public class dlgSelectNodesUSB : dlgSelectNodes
    {
        public dlgSelectNodesUSB() :
            base()
        {
            this.Text = DtmTexte.Text("jdoe_sId_561"); // usb devices
        }

        /// <summary>
        /// This replaces the base layout, so m_dt column 1 is the serial number and column 2 is the
        /// device text. Only grid column 1 gets sorting turned off and the font.
        /// </summary>
        protected override void PrepareDataGrid()
        {
            m_dt = new DataTable("SelectNodes");
            m_dt.Columns.Add(" ");
            m_dt.Columns.Add(DtmTexte.Text("1099")); // serialnumber
            m_dt.Columns.Add(DtmTexte.Text("4555")); // Device
            m_dt.DefaultView.AllowNew = false;
            m_dt.DefaultView.AllowDelete = false;

            m_dt.Columns[0].DataType = Type.GetType("System.Boolean");

            CellStyle fontStyle = c1FlexGrid1.Styles.Add("fontStyle");
            fontStyle.Font = new Font("Arial", gridFontSize, FontStyle.Regular, GraphicsUnit.Point, 0);

            c1FlexGrid1.DataSource = m_dt;
            c1FlexGrid1.Cols[1].AllowSorting = false;
            c1FlexGrid1.Cols[1].Style.Font = fontStyle.Font;
            c1FlexGrid1.Rows[0].Style = fontStyle;
        }

        public string Device(int i)
        {
            // An index at or past Count gives null instead of an exception.
            if (i >= Count)
            {
                return null;
            }
            return m_dt.Rows[i][2].ToString(); // table[0] = checkbox
        }

        public string SerialNumber(int i)
        {
            if (i >= Count)
            {
                return null;
            }
            return m_dt.Rows[i][1].ToString(); //table[0] == checkbox
        }
    }
}
