using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
    public class TempCompPage : specialPagePict
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar dataGrid1;
        private System.Data.DataTable m_dtDataTable;
        private System.Windows.Forms.DataGridTableStyle m_dgts;
        private bool bNoRefresh;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItemDeleteLine;
        private System.Windows.Forms.MenuItem menuItemDeleteList;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemLoad;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RichTextBox rtMessages;
        private sgTextBox sgRefTemp;
        private sgLabel sgLabelRefTemp;
        private System.ComponentModel.IContainer components = null;

        private bool degAPIFlag = false;
        private int iMaxValues = 8;

        public TempCompPage()
        {
            InitializeComponent();
            bNoRefresh = false;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TempCompPage));
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataGrid1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemLoad = new System.Windows.Forms.MenuItem();
            this.rtMessages = new System.Windows.Forms.RichTextBox();
            this.sgLabelRefTemp = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgRefTemp = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.rtMessages);
            this.panelParameter.Controls.Add(this.pictureBox1);
            this.panelParameter.Controls.Add(this.dataGrid1);
            this.panelParameter.Controls.Add(this.sgRefTemp);
            this.panelParameter.Controls.Add(this.sgLabelRefTemp);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(540, 202);
            this.panelParameter.Resize += new System.EventHandler(this.panelParameter_Resize);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(540, 24);
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size(540, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(540, 200);
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.TabIndex = 0;
            // 
            // dataGrid1
            //
            this.dataGrid1.AllRowsCanBeEmpty = false;
            this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
            this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.CaptionText = "Process temperature corrections";
            this.dataGrid1.CaptionVisible = false;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.ErrorIcon = null;
            this.dataGrid1.ErrorListCol = new int[0];
            this.dataGrid1.ErrorListRow = new int[0];
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(42, 54);
            this.dataGrid1.MaxRowsAllowed = -1;
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.NotDeletableValueMax = 100;
            this.dataGrid1.NotDeletableValueMin = 0;
            this.dataGrid1.RowHeaderColNr = -1;
            this.dataGrid1.Size = new System.Drawing.Size(384, 132);
            this.dataGrid1.TabIndex = 6;
            this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
            this.dataGrid1.VerifyAndRefreshData += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.VerifyAndRefreshDataEvent(this.dataGrid1_VerifyAndRefreshData);
            this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 54);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemDeleteLine,
                                                                                         this.menuItemDeleteList,
                                                                                         this.menuItem1,
                                                                                         this.menuItemSave,
                                                                                         this.menuItemLoad});
            // 
            // menuItemDeleteLine
            // 
            this.menuItemDeleteLine.Index = 0;
            this.menuItemDeleteLine.Text = "Zeile Löschen";
            this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
            // 
            // menuItemDeleteList
            // 
            this.menuItemDeleteList.Index = 1;
            this.menuItemDeleteList.Text = "Tabelle Löschen";
            this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // menuItemSave
            // 
            this.menuItemSave.Index = 3;
            this.menuItemSave.Text = "Tabelle Speichern";
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // menuItemLoad
            // 
            this.menuItemLoad.Index = 4;
            this.menuItemLoad.Text = "Tabelle Laden";
            this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
            // 
            // rtMessages
            // 
            this.rtMessages.BackColor = System.Drawing.Color.LightCoral;
            this.rtMessages.ForeColor = System.Drawing.Color.Black;
            this.rtMessages.Location = new System.Drawing.Point(444, 84);
            this.rtMessages.Name = "rtMessages";
            this.rtMessages.Size = new System.Drawing.Size(210, 78);
            this.rtMessages.TabIndex = 10;
            this.rtMessages.Text = "rtMessages";
            this.rtMessages.Visible = false;
            //
            // sgLabelRefTemp
            //
            this.sgLabelRefTemp.HelpLink = null;
            this.sgLabelRefTemp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TAB;
            this.sgLabelRefTemp.Label = null;
            this.sgLabelRefTemp.Location = new System.Drawing.Point(42, 18);
            this.sgLabelRefTemp.Name = "sgLabelRefTemp";
            this.sgLabelRefTemp.Size = new System.Drawing.Size(456, 24);
            this.sgLabelRefTemp.State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
            this.sgLabelRefTemp.TabIndex = 11;
            this.sgLabelRefTemp.ToolTip = null;
            this.sgLabelRefTemp.ToolTipStatus = null;
            // 
            // sgRefTemp
            //
            this.sgRefTemp.CurrentUnit = "";
            this.sgRefTemp.CurrentValue = null;
            this.sgRefTemp.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.DEFAULT;
            this.sgRefTemp.Format = ZALVAREN.EddDtmSuite.sgControls.Format.DECIMAL;
            this.sgRefTemp.FormatInfo = 0;
            this.sgRefTemp.HelpLink = null;
            this.sgRefTemp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.TAB;
            this.sgRefTemp.Label = "Bezugstemperatur für die Dichteumrechnung";
            this.sgRefTemp.Location = new System.Drawing.Point(42, 18);
            this.sgRefTemp.Name = "sgRefTemp";
            this.sgRefTemp.Readonly = false;
            this.sgRefTemp.Size = new System.Drawing.Size(610, 24);
            this.sgRefTemp.State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
            this.sgRefTemp.TabIndex = 12;
            this.sgRefTemp.ToolTip = null;
            this.sgRefTemp.ToolTipStatus = null;
            this.sgRefTemp.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgRefTemp.ValueChanged += new System.EventHandler(this.sgRefTemp_ValueChanged);
            // 
            // TempCompPage
            // 
            this.Name = "TempCompPage";
            this.Size = new System.Drawing.Size(540, 426);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        protected override bool AddInitialisation()
        {
            minimalSize = new System.Drawing.Size(592, 490);
            DtmMethodArgument dtmAttr = new DtmMethodArgument(devData, context, dictionary);
            ProTracFunctions f1 = new ProTracFunctions();


            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(f1.TempCompHeaderInfoId(dtmAttr), blockNo.ToString()));
            initPicture(pg);
            showPicture();

            // context sensitive help
            setHelpId(Controls);

            // Unit Definitionen
            UnitList ul = new UnitList(2);
            string curUnit_temp = ul.Unit(devData.GetVariable("TempCompUnit").ValueInt);
            string curUnit_dens = ul.Unit(f1.GetAdjustmentUnit(dtmAttr));

            // Dictionary Definitionen
            dataGrid1.CaptionText = "";
            sgLabelRefTemp.Label = dictionary.Text("dev1_sId_448");
            sgRefTemp.Label = dictionary.Text("dev1_sId_111031_114502");
            sgRefTemp.CurrentUnit = curUnit_temp;
            sgRefTemp.CurrentValue = devData.GetVariable("TempCompTempRef").ValueStr;
            updateStatus();

            // Abgleich in Deg.API ...
            if (devData.GetVariable("DensityAdjustUnit").ValueInt == 104)
            {
                degAPIFlag = true;
                iMaxValues = 4;
                sgRefTemp.Visible = false;
                sgLabelRefTemp.Visible = true;
            }
            else
            {
                degAPIFlag = false;
                iMaxValues = 8;
                sgRefTemp.Visible = true;
                sgLabelRefTemp.Visible = false;
            }

            m_dtDataTable = new System.Data.DataTable("TempComp");
            m_dtDataTable.Columns.Add("Temp", typeof(System.Double));
            m_dtDataTable.Columns.Add("Density", typeof(System.Double));
            if (degAPIFlag)
            {
                m_dtDataTable.Columns["Temp"].Caption = curUnit_dens;
                m_dtDataTable.Columns["Density"].Caption = dictionary.Text("7871") + " /°F";
            }
            else
            {
                m_dtDataTable.Columns["Temp"].Caption = dictionary.Text("19")   + " (" + curUnit_temp + ")";
                m_dtDataTable.Columns["Density"].Caption = dictionary.Text("2914") + " (" + curUnit_dens + ")";
            }
            m_dtDataTable.Columns["Temp"].AllowDBNull = true;
            m_dtDataTable.Columns["Density"].AllowDBNull = true;

            m_dtDataTable.DefaultView.Sort = "Temp";
            m_dgts = new System.Windows.Forms.DataGridTableStyle();
            m_dgts.MappingName = "TempComp";

            int iC = m_dtDataTable.Columns.Count;
            DataGridColoredTextBoxColumn tCol;
            delegateGetColorRowCol dynGetColorRowCol = new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol);
            for (int i = 0; i < iC; i++)
            {
                tCol = new DataGridColoredTextBoxColumn(dynGetColorRowCol, i, contextMenu1);
                tCol.MappingName = m_dtDataTable.Columns[i].ColumnName;
                tCol.NullText = "";
                tCol.Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 21) / iC;
                tCol.Alignment = HorizontalAlignment.Right;

                if (degAPIFlag)
                {
                    if (i == 0)
                        tCol.Format = "0.0"; // Temperatur
                    if (i == 1)
                        tCol.Format = "0.0000000"; // Dichte
                }
                else
                {
                    if (i == 0)
                        tCol.Format = "0.0"; // Temperatur
                    if (i == 1)
                        tCol.Format = "0.00"; // Dichte
                }
                m_dgts.GridColumnStyles.Add(tCol);
            }
            dataGrid1.DataSource = m_dtDataTable;
            dataGrid1.TableStyles.Add(m_dgts);

            System.Drawing.Icon icoErr = new System.Drawing.Icon(System.IO.Path.Combine(context.DtmPath, @"Bitmaps\tankedit\invalide value.ico"));
            icoErr = new System.Drawing.Icon(icoErr, 16, 16);
            dataGrid1.ErrorIcon = icoErr;

            fillTab();

            //Hinweismeldung
            rtMessages.Text = "";

            // ContextMenu Definitionen
            this.menuItemDeleteLine.Text = dictionary.Text("dev2_sId_2");
            this.menuItemDeleteList.Text = dictionary.Text("dev2_sId_7");
            this.menuItemSave.Text = dictionary.Text("5332");
            this.menuItemLoad.Text = dictionary.Text("5331");

            // Controls auf unsichtbar setzen, die noch nicht implementiert sind
            this.menuItemSave.Visible = false;
            this.menuItemLoad.Visible = false;
            this.menuItem1.Visible = false;
            return true;
        }

        private void fillTab()
        {
            bNoRefresh = true;
            m_dtDataTable.Clear();
            DataRow tdr;
            int iCount;
            if (degAPIFlag)
            {
                iCount = devData.GetVariable("TempCompApiPoints").ValueInt;
                for (int i = 0; i < iCount; i++)
                {
                    tdr = m_dtDataTable.NewRow();
                    tdr["Temp"] = devData.GetVariable("TempCompApiDensity", "", 0, i).ValueStr;
                    tdr["Density"] = devData.GetVariable("TempCompApiCoeff", "", 0, i).ValueStr;
                    m_dtDataTable.Rows.Add(tdr);
                }
            }
            else
            {
                iCount = devData.GetVariable("TempCompPoints").ValueInt;
                for (int i = 0; i < iCount; i++)
                {
                    tdr = m_dtDataTable.NewRow();
                    tdr["Temp"] = devData.GetVariable("TempCompTemp", "", 0, i).ValueStr;
                    tdr["Density"] = devData.GetVariable("TempCompDensity", "", 0, i).ValueStr;
                    m_dtDataTable.Rows.Add(tdr);
                }
            }
            dataGrid1.ResizeColumns();
            bNoRefresh = false;
        }

        private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!bNoRefresh)
            {
                RefreshData();

                // Wenn die Zeile nach dem letzten erlaubten Wert erreicht wird,
                // gleich an den Anfang springen
                if (dataGrid1.CurrentRowIndex == iMaxValues)
                {
                    dataGrid1.CurrentCell = new DataGridCell(0, 1);
                }
            }
        }

        private void menuItemDeleteLine_Click(object sender, EventArgs e)
        {
            dataGrid1.DeleteCurrentLine();
            RefreshData();
        }

        private void menuItemDeleteList_Click(object sender, EventArgs e)
        {
            dataGrid1.ClearData();
            RefreshData();
        }

        protected void RefreshData()
        {
            RefreshData(false);
        }
        protected void RefreshData(bool bCalledFromEvent)
        {
            if (!bNoRefresh)
            {
                try
                {
                    bool bErgebnis;
                    int[] iaErrorListRow;
                    bErgebnis = CheckDataGridToErrors(out iaErrorListRow);
                    this.dataGrid1.ErrorListRow = iaErrorListRow;
                    if (bErgebnis)
                    {
                        if (degAPIFlag)
                        {
                            for (int i = 0; i < m_dtDataTable.Rows.Count; i++)
                            {
                                DataRow tdr = m_dtDataTable.Rows[i];
                                if (tdr["Temp"].ToString() != devData.GetVariable("TempCompApiDensity","", 0, i).ValueStr ||
                                    tdr["Density"].ToString() != devData.GetVariable("TempCompApiCoeff", "", 0, i).ValueStr)
                                {
                                    devData.GetVariable("TempCompApiDensity", "", 0, i).ValueStr = tdr["Temp"].ToString();
                                    devData.GetVariable("TempCompApiCoeff", "", 0, i).ValueStr = tdr["Density"].ToString();
                                    devData.GetVariable("TempCompApiDensity").SetOfflineChanged();
                                    devData.GetVariable("TempCompApiCoeff").SetOfflineChanged();
                                    OnParameterChanged(false);
                                    pictureBox1.Visible = true;
                                }
                            }
                            if(m_dtDataTable.Rows.Count != devData.GetVariable("TempCompApiPoints").ValueInt)
                            {
                                devData.GetVariable("TempCompApiPoints").ValueInt = m_dtDataTable.Rows.Count;
                                devData.GetVariable("TempCompApiPoints").SetOfflineChanged();
                                OnParameterChanged(false);
                                pictureBox1.Visible = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < m_dtDataTable.Rows.Count; i++)
                            {
                                DataRow tdr = m_dtDataTable.Rows[i];
                                if (tdr["Temp"].ToString() != devData.GetVariable("TempCompTemp", "", 0, i).ValueStr ||
                                    tdr["Density"].ToString() != devData.GetVariable("TempCompDensity", "", 0, i).ValueStr)
                                {
                                    devData.GetVariable("TempCompTemp", "", 0, i).ValueStr = tdr["Temp"].ToString();
                                    devData.GetVariable("TempCompDensity", "", 0, i).ValueStr = tdr["Density"].ToString();
                                    devData.GetVariable("TempCompTemp").SetOfflineChanged();
                                    devData.GetVariable("TempCompDensity").SetOfflineChanged();
                                    OnParameterChanged(false);
                                    pictureBox1.Visible = true;
                                }
                            }
                            if (m_dtDataTable.Rows.Count != devData.GetVariable("TempCompPoints").ValueInt)
                            {
                                devData.GetVariable("TempCompPoints").ValueInt = m_dtDataTable.Rows.Count;
                                devData.GetVariable("TempCompPoints").SetOfflineChanged();
                                OnParameterChanged(false);
                                pictureBox1.Visible = true;
                            }
                        }
                        showPicture();
                    }
                    if (!bCalledFromEvent)
                        dataGrid1.Refresh();
                }
                catch { }
            }
        }

        protected bool CheckDataGridToErrors(out int[] iaErrorListRow)
        {
            string sMessage = "";
            int i;
            bool result = true;
            int iC = ((DataTable)dataGrid1.DataSource).Rows.Count;
            ArrayList aErrorRow = new ArrayList();
            ArrayList aErrorCol = new ArrayList();
            for (i = 0; i < iC; i++)
            {
                if (dataGrid1[i, 0] == DBNull.Value ||
                    dataGrid1[i, 1] == DBNull.Value)
                {
                    if (dataGrid1[i, 0] == DBNull.Value)
                    {
                        aErrorRow.Add(i);
                        aErrorCol.Add(0);
                    }
                    if (dataGrid1[i, 1] == DBNull.Value)
                    {
                        aErrorRow.Add(i);
                        aErrorCol.Add(1);
                    }
                    result = false;
                }
            }
            iaErrorListRow = (int[])aErrorRow.ToArray(typeof(int));
            if (iC > iMaxValues)
            {
                sMessage = dictionary.Text("dev2_sId_5", iMaxValues.ToString());
                result = false;
            }
            if (!rtMessages.Text.Equals(sMessage))
                rtMessages.Text = sMessage;
            rtMessages.Visible = (sMessage != "");
            return result;
        }

        private void dataGrid1_Click(object sender, EventArgs e)
        {
            if (dataGrid1.CurrentRowIndex == 9)
            {
                dataGrid1.Select(1);
            }
        }

        private void menuItemSave_Click(object sender, EventArgs e)
        {
        }

        private void menuItemLoad_Click(object sender, EventArgs e)
        {
        }

        private void sgRefTemp_ValueChanged(object sender, EventArgs e)
        {
            devData.GetVariable("TempCompTempRef").ValueStr = sgRefTemp.CurrentValue;
            devData.GetVariable("TempCompTempRef").SetOfflineChanged();
            updateStatus();
            OnParameterChanged(false);
        }

        private void updateStatus()
        {
            if (devData.GetVariable("TempCompTempRef").Modified == 1)// Offline
            {
                this.sgRefTemp.State = State.OFFLINE;
            }
            else
            {
                 this.sgRefTemp.State = State.NONE;
            }
        }

        public override void OnParameterStatusChanged()
        {
            pictureBox1.Visible = false;
        }

        private void panelParameter_Resize(object sender, EventArgs e)
        {
            int iH = panelParameter.Height - dataGrid1.Top - 5;
            iH = iH - ((iH - 8) % 17);
            if(dataGrid1.Height != iH)
                dataGrid1.Height = iH;
        }

        private void dataGrid1_Leave(object sender, EventArgs e)
        {
            RefreshData();
        }

        private bool dataGrid1_DeleteCurrentRow(object sender)
        {
            return true;
        }

        private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
        {
            contextMenu1.Show(this, pCurrentPosition);
        }

        private void dataGrid1_VerifyAndRefreshData(object sender)
        {
            RefreshData(true);
        }

    }
}
