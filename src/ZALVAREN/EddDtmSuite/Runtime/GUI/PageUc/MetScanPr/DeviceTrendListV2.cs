/*
 * Shows one row per trend block of the device's TB group, with a status text and an icon that
 * marks blocks with modified parameters, and lets the user set up, change, delete and start or
 * stop these trends. The row's Tag holds a status code: 0 not used, 1 active, 2 running.
 * enableButtons uses that code together with the TrendActive variable to decide which buttons are
 * usable. Dynamic values reported through ServiceCallback are kept in dynInfo; they update the row
 * statuses and feed CheckAllStartStop. CheckAllStartStop decides whether the start button starts
 * or stops all active trends, and whether it is enabled at all. fillList rebuilds everything from
 * device data on initialisation, after a delete and after a parameter status change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    public class DeviceTrendListV2 : specialPagePict
    {
        /// <summary>
        /// Latest dynamic-value XML from a dynamicValues reply, with one TB_nnn node per block.
        /// Until the first reply it is null, and CheckAllStartStop then keeps StartAll and leaves
        /// the start button disabled.
        /// </summary>
        private XmlElement dynInfo = null;
        private ListView listTnd;
        private ColumnHeader columnCurve;
        private ColumnHeader columnStatus;
        private Button cmdNew;
        private Button cmdChange;
        private Button cmdDel;
        private Button cmdStart;
        private Label lblText1;
        private Label lblText2;
        private ImageList imageList1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// StartAll and StopAll are the two values StartMode can take. CheckAllStartStop sets
        /// StartMode; cmdStart_Click reads it to decide whether to ask confirmations and whether to
        /// send valueStr 1 or 0.
        /// </summary>
        private int StartAll = 0;
        private int StopAll = 1;
        private int StartMode = 0;

        public DeviceTrendListV2()
        {
            InitializeComponent();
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

        /// <summary>
        /// Designer layout; the panels, header labels and picture it touches are inherited from the
        /// base page. The captions set here are placeholders that fillList overwrites with
        /// dictionary texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceTrendList));
            this.listTnd = new ListView();
            this.columnCurve = new ColumnHeader();
            this.columnStatus = new ColumnHeader();
            this.cmdNew = new Button();
            this.cmdChange = new Button();
            this.cmdDel = new Button();
            this.cmdStart = new Button();
            this.lblText1 = new Label();
            this.lblText2 = new Label();
            this.imageList1 = new ImageList(this.components);
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.lblText2);
            this.panelParameter.Controls.Add(this.lblText1);
            this.panelParameter.Controls.Add(this.cmdStart);
            this.panelParameter.Controls.Add(this.cmdDel);
            this.panelParameter.Controls.Add(this.cmdChange);
            this.panelParameter.Controls.Add(this.cmdNew);
            this.panelParameter.Controls.Add(this.listTnd);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(560, 224);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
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
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(496, 200);
            // 
            // listTnd
            // 
            this.listTnd.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.listTnd.Columns.AddRange(new ColumnHeader[] { this.columnCurve, this.columnStatus });
            this.listTnd.FullRowSelect = true;
            this.listTnd.GridLines = true;
            this.listTnd.Location = new System.Drawing.Point(24, 32);
            this.listTnd.MultiSelect = false;
            this.listTnd.Name = "listTnd";
            this.listTnd.Size = new System.Drawing.Size(304, 176);
            this.listTnd.SmallImageList = this.imageList1;
            this.listTnd.TabIndex = 0;
            this.listTnd.View = View.Details;
            this.listTnd.SelectedIndexChanged += new EventHandler(this.listTnd_SelectedIndexChanged);
            // 
            // columnCurve
            // 
            this.columnCurve.Text = "Kurve";
            this.columnCurve.Width = 135;
            // 
            // columnStatus
            // 
            this.columnStatus.Text = "Status";
            this.columnStatus.Width = 159;
            // 
            // cmdNew
            // 
            this.cmdNew.FlatStyle = FlatStyle.System;
            this.cmdNew.Location = new System.Drawing.Point(360, 32);
            this.cmdNew.Name = "cmdNew";
            this.cmdNew.Size = new System.Drawing.Size(168, 24);
            this.cmdNew.TabIndex = 1;
            this.cmdNew.Text = "Einrichten";
            this.cmdNew.Click += new EventHandler(this.cmdNew_Click);
            // 
            // cmdChange
            // 
            this.cmdChange.FlatStyle = FlatStyle.System;
            this.cmdChange.Location = new System.Drawing.Point(360, 72);
            this.cmdChange.Name = "cmdChange";
            this.cmdChange.Size = new System.Drawing.Size(168, 24);
            this.cmdChange.TabIndex = 2;
            this.cmdChange.Text = "Ändern";
            this.cmdChange.Click += new EventHandler(this.cmdChange_Click);
            // 
            // cmdDel
            // 
            this.cmdDel.FlatStyle = FlatStyle.System;
            this.cmdDel.Location = new System.Drawing.Point(360, 112);
            this.cmdDel.Name = "cmdDel";
            this.cmdDel.Size = new System.Drawing.Size(168, 24);
            this.cmdDel.TabIndex = 3;
            this.cmdDel.Text = "button1";
            this.cmdDel.Click += new EventHandler(this.cmdDel_Click);
            // 
            // cmdStart
            // 
            this.cmdStart.FlatStyle = FlatStyle.System;
            this.cmdStart.Location = new System.Drawing.Point(360, 160);
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.Size = new System.Drawing.Size(168, 24);
            this.cmdStart.TabIndex = 4;
            this.cmdStart.Text = "Starten";
            this.cmdStart.Click += new EventHandler(this.cmdStart_Click);
            // 
            // lblText1
            // 
            this.lblText1.FlatStyle = FlatStyle.System;
            this.lblText1.Location = new System.Drawing.Point(24, 8);
            this.lblText1.Name = "lblText1";
            this.lblText1.Size = new System.Drawing.Size(296, 16);
            this.lblText1.TabIndex = 6;
            this.lblText1.Text = "label1";
            // 
            // lblText2
            // 
            this.lblText2.FlatStyle = FlatStyle.System;
            this.lblText2.Location = new System.Drawing.Point(360, 8);
            this.lblText2.Name = "lblText2";
            this.lblText2.Size = new System.Drawing.Size(168, 16);
            this.lblText2.TabIndex = 7;
            this.lblText2.Text = "label2";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // DeviceTrendListV2
            // 
            this.Name = "DeviceTrendList";
            this.Size = new System.Drawing.Size(560, 448);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets the minimum page size, then the header from the page's ids with the block number.
        /// It draws the page picture, assigns help ids to all controls, fills the list, and reports
        /// success by returning true.
        /// </summary>
        protected override bool AddInitialisation()
        {
            minimalSize = new System.Drawing.Size(560, 448);		//Mindestgroesse fuer die Seite
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            initPicture(pg);	//Zeichne die Seite (als Bild)
            showPicture();
            setHelpId(this.Controls);

            fillList();

            return true;
        }

        /// <summary>
        /// Rebuilds the list from device data and replaces the captions with dictionary texts. A
        /// fresh list has no running rows, so it never sets Tag 2; only ServiceCallback does.
        /// </summary>
        private void fillList()
        {
            listTnd.Items.Clear();
            listTnd.Columns[0].Text = dictionary.Text("4363");       //Kurve
            listTnd.Columns[1].Text = dictionary.Text("3854");       //Status

            cmdNew.Text = dictionary.Text("2089");
            cmdChange.Text = dictionary.Text("2088");
            cmdDel.Text = dictionary.Text("7");
            lblText1.Text = dictionary.Text("6387");
            lblText2.Text = dictionary.Text("6388");
            cmdStart.Text = dictionary.Text("6389");

            // One row per index from 0 to MaxTbCount minus 1; the row caption carries the 1-based
            // number, so index 0 is shown as 1.
            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
            {
                ListViewItem lst = listTnd.Items.Add(dictionary.Text("sId_32", (i + 1).ToString()));
                // A block without a TrendActive variable is treated the same as TrendActive 0: the
                // row shows the not-used text and gets Tag 0.
                if (devData.GetVariable("TrendActive", "TB", i) != null)
                {
                    if (devData.GetVariable("TrendActive", "TB", i).ValueInt != 0)
                    {
                        if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                        {
                            lst.SubItems.Add(dictionary.Text("6421"));     //active
                            lst.Tag = 1;
                        }
                        else
                        {
                            lst.SubItems.Add(dictionary.Text("6421"));     //active
                            lst.Tag = 1;
                        }
                    }
                    else
                    {
                        lst.SubItems.Add(dictionary.Text("156"));		//not used
                        lst.Tag = 0;
                    }
                }
                else
                {
                    lst.SubItems.Add(dictionary.Text("156"));		//not used
                    lst.Tag = 0;
                }
                // Image 1 marks a block in which GetBlockModified finds a changed variable, image
                // 0 any other block.
                if (GetBlockModified(i))
                {
                    lst.ImageIndex = 1;
                }
                else
                {
                    lst.ImageIndex = 0;
                }
            }
            
            //Buttons
            cmdNew.Enabled = false;
            // All three buttons are disabled first because enableButtons leaves them untouched
            // when no row is selected, for example on an empty list.
            cmdChange.Enabled = false;
            cmdDel.Enabled = false;
            if (listTnd.Items.Count > 0) listTnd.Items[0].Selected = true;			//erstes Element selektieren
            enableButtons();
            CheckAllStartStop();
        }

        /// <summary>
        /// Sets the set-up, change and delete buttons from the selected row's block.
        /// </summary>
        private void enableButtons()
        {
            // With no selection the buttons keep their current state; a block without a
            // TrendActive variable disables them.
            if (listTnd.SelectedIndices.Count == 0) return;
            if (listTnd.SelectedIndices[0] > listTnd.Items.Count) return;
            int i = listTnd.SelectedIndices[0];

            if (devData.GetVariable("TrendActive", "TB", i) == null) { cmdNew.Enabled = false; cmdChange.Enabled = false; cmdDel.Enabled = false; return; }
            // Any TrendActive value other than 1 counts as not yet set up, which allows only
            // set-up.
            if (devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
            {
                //Trendkurve ist angelegt
                cmdNew.Enabled = false;
                // The row Tag decides about change: with Tag 1 (active) change is allowed; with
                // Tag 2 (running, set by ServiceCallback) it is not, while delete stays allowed.
                int status = (int)(listTnd.Items[i].Tag);
                if (status == 1) cmdChange.Enabled = true; else cmdChange.Enabled = false;
                cmdDel.Enabled = true;
            }
            else
            {
                //Trendkurve ist noch nicht angelegt
                cmdNew.Enabled = true;
                cmdChange.Enabled = false;
                cmdDel.Enabled = false;
            }
        }

        /// <summary>
        /// Sets the start button's caption and enabled state. The enabled state from
        /// CommunicationPossible is overwritten by the final check at the end of this method.
        /// </summary>
        private void CheckAllStartStop()
        {
            //Button Start ausgrauen
            if (context.CommunicationPossible)
            {
                cmdStart.Enabled = true;
            }
            else
            {
                cmdStart.Enabled = false;
            }

            //StartMode
            StartMode = StartAll;
            if (context.CommunicationPossible)
            {
                // Looks through all blocks for an active trend whose reported TrendAction is 1 or
                // 2. If any such block is found, the button switches to stopping all trends.
                for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                {
                    if (devData.GetVariable("TrendActive", "TB", i) != null)
                    {
                        if (devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
                        {
                            if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                            {
                                if (dynInfo != null)
                                {
                                    // For block 7 this builds "TB_007/", and the lookup path
                                    // relative to dynInfo becomes
                                    // TB_007/DynVar[@name="TrendAction"].
                                    string xbase = "TB_" + i.ToString("000") + "/";
                                    XmlElement xACTION = (XmlElement)dynInfo.SelectSingleNode(xbase + "DynVar[@name=\"TrendAction\"]");
                                    int status = DtmMethodsBase.IntParse(xACTION.GetAttribute("valueStr"));
                                    if (status == 1 || status == 2)
                                    {
                                        StartMode = StopAll;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (StartMode == StartAll)
            {
                cmdStart.Text = dictionary.Text("6389");
            }
            else
            {
                cmdStart.Text = dictionary.Text("6391");
            }

            //Buttons Enablen
            bool enable = false;
            // The start button is enabled only when the connection is onlineChecked and the
            // lowest-index active trend reports TrendAction enabled="1". Example: trends active at
            // 2 and 4, with TB_002 enabled="0", disable the button whatever TB_004 says. If no
            // trend is active, the button is disabled too.
            if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
            {
                enable = true;      //Zuerst ermoeglichen, ist sie dann nicht da, dann wieder disablen
                bool firsttrend = false;
                for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                {
                    if (devData.GetVariable("TrendActive", "TB", i) != null && devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
                    {
                        firsttrend = true;
                        if (dynInfo != null)
                        {
                            string xbase = "TB_" + i.ToString("000") + "/";
                            XmlElement xACTION = (XmlElement)dynInfo.SelectSingleNode(xbase + "DynVar[@name=\"TrendAction\"]");
                            if (xACTION.GetAttribute("enabled") != "1") enable = false;
                        }
                        else
                        {
                            enable = false;
                        }
                        break;
                    }
                }
                if (!firsttrend)
                {
                    enable = false;
                }
            }
            // The enabled state is written only when it differs from the current one.
            if (cmdStart.Enabled != enable)
            {
                cmdStart.Enabled = enable;
            }
        }

        /// <summary>
        /// Set-up and change send the same assistant action with the selected row index. The
        /// enableButtons rules decide which of the two buttons the user can press.
        /// </summary>
        private void cmdNew_Click(object sender, EventArgs e)
        {
            if (listTnd.SelectedItems.Count == 0) return;
            int i = listTnd.SelectedIndices[0];
            DoActions("StartAssistent", "StartDeviceTrendMetV2Assistent", i);
        }

        private void cmdChange_Click(object sender, EventArgs e)
        {
            if (listTnd.SelectedItems.Count == 0) return;
            int i = listTnd.SelectedIndices[0];
            DoActions("StartAssistent", "StartDeviceTrendMetV2Assistent", i);
        }

        private void listTnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            enableButtons();
        }

        /// <summary>
        /// Deletes the selected trend by setting its TrendActive to 0 and marking it as changed
        /// offline. It then rebuilds the list and asks for the parameter list to be fetched again.
        /// </summary>
        private void cmdDel_Click(object sender, EventArgs e)
        {
            if (listTnd.SelectedItems.Count == 0) return;
            int i = listTnd.SelectedIndices[0];

            devData.GetVariable("TrendActive", "TB", i).ValueInt = 0;  //Variable setzen
            devData.GetVariable("TrendActive", "TB", i).SetOfflineChanged();    //Variable auf offline changed setzen

            // Removes rows from the last index down, so the index of a row not yet removed does
            // not shift.
            for (int j = listTnd.Items.Count - 1; j >= 0; j--)
            {
                listTnd.Items.RemoveAt(j);
            }
            fillList();
            OnParameterChanged(false);		//Parameterliste neu holen
        }

        /// <summary>
        /// When starting, the user first has to confirm. If any active block still holds default
        /// data, a second confirmation follows. A No at either question enables the button again
        /// and returns without sending. Stopping asks nothing.
        /// </summary>
        private void cmdStart_Click(object sender, EventArgs e)
        {
            //offline zwischenspeichern
            if (StartMode == StartAll)  //Starten
            {
                //Sicher ?
                if (context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("6423"), MessageBoxButtons.YesNo) == DialogResult.Yes) { }
                else { cmdStart.Enabled = true; return; }
                //Parameter zwischenspeichern ?
                if (GetParamStatusOffline())
                {
                    if (context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("6420"), MessageBoxButtons.YesNo) == DialogResult.Yes) { }
                    else { cmdStart.Enabled = true; return; }
                }
            }

            //Message bauen
            XmlDocument action = new XmlDocument();
            action.LoadXml("<TBAction/>");
            // Builds one element per active block, for example <TBAction><TB_005
            // enabled="1"><STATUS enabled="1" valueStr="1" valueStrFm=""
            // status=""/></TB_005></TBAction> when block 5 is started. When stopping, valueStr is
            // 0.
            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
            {
                if (devData.GetVariable("TrendActive", "TB", i) != null && devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
                {
                    // For i = 5 the element name is TB_005, the same form as the dynInfo paths
                    // built with the format "000".
                    XmlElement el = action.CreateElement("TB_0" + i.ToString("00"));
                    el.SetAttribute("enabled", "1");
                    action.DocumentElement.AppendChild(el);
                    // Finds the just-appended block element by its path, so that the STATUS
                    // element is nested under it.
                    XmlElement tb = (XmlElement)action.SelectSingleNode("TBAction/TB_0" + i.ToString("00"));
                    el = action.CreateElement("STATUS");
                    el.SetAttribute("enabled", "1");
                    if (StartMode == StartAll) el.SetAttribute("valueStr", "1"); else el.SetAttribute("valueStr", "0");
                    el.SetAttribute("valueStrFm", "");
                    el.SetAttribute("status", "");
                    tb.AppendChild(el);
                }
            }

            // The whole message is sent as one DeviceTrend action under the page's own block
            // number, not per trend block.
            DoActions("DeviceTrend", action.OuterXml, blockNo);
        }

        /// <summary>
        /// Parameter von einem DiveceTrend offline?
        /// </summary>
        private bool GetParamStatusOffline()
        {
            bool ret = false;
            for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
            {
                if (devData.GetVariable("TrendActive", "TB", i) != null && devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
                {
                    for (int j = 0; j < devData.Groups["TB"].Blocks[i.ToString()].Variables.Count; j++)
                    {
                        InstanceVariable var = devData.Groups["TB"].Blocks[i.ToString()].Variables[j];
                        if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                        {
                            ret = true;
                            // The break leaves only the inner loop; the remaining blocks are still
                            // scanned, but ret stays true.
                            break;
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Parameter von einem DiveceTrend geaendert?
        /// </summary>
        private bool GetBlockModified(int blockNo)
        {
            bool ret = false;
            if (devData.GetVariable("TrendActive", "TB", blockNo) != null && devData.GetVariable("TrendActive", "TB", blockNo).ValueInt == 1)
            {
                for (int j = 0; j < devData.Groups["TB"].Blocks[blockNo.ToString()].Variables.Count; j++)
                {
                    InstanceVariable var = devData.Groups["TB"].Blocks[blockNo.ToString()].Variables[j];
                    if (var.Modified != 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Called after the parameter tree has been read, so that rows, icons and buttons reflect
        /// the new data.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            fillList();		//Weil Parameterbaum eingelesen wurde
        }

        /// <summary>
        /// Handles only replies of the dynamicValues job type and returns "1" for every reply.
        /// Statuses are updated only for rows whose block is active. Button states that depend on
        /// the new Tag values are set again at the next selection change, because enableButtons is
        /// not called here.
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())  //cjtReadDynamicVariables
            {
                return "1";
            }
            else
            {
                CsrDynValues specificServiceData = messageData.SpecificData as CsrDynValues;
                dynInfo = specificServiceData.GetDynValues();
                for (int i = 0; i < listTnd.Items.Count; i++)
                {
                    if (devData.GetVariable("TrendActive", "TB", i) != null && devData.GetVariable("TrendActive", "TB", i).ValueInt == 1)
                    {
                        //ändern
                        string xbase = "TB_" + i.ToString("000") + "/";
                        XmlElement xACTION = (XmlElement)dynInfo.SelectSingleNode(xbase + "DynVar[@name=\"TrendAction\"]");
                        int status = DtmMethodsBase.IntParse(xACTION.GetAttribute("valueStr"));
                        ListViewItem lst = listTnd.Items[i];
                        // Status 0 shows the active text with Tag 1; status 1 or 2 shows the
                        // running text with Tag 2. Any other value leaves the row unchanged.
                        switch (status)
                        {
                            //0 = Aufzeichnung beeendet
                            //1 = Simulation läuft
                            //2 = Messung läuft
                            case 0: lst.SubItems[1].Text = dictionary.Text("6421");     //aktiv
                                    lst.Tag = 1;
                                    break;
                            case 1:
                            case 2: lst.SubItems[1].Text = dictionary.Text("2838");	  //running
                                lst.Tag = 2;
                                break;
                        }
                    }
                }
                // Runs after all rows are updated, so the start button's caption and state follow
                // the same dynInfo.
                CheckAllStartStop();
                return "1";
            }
        }
    }
}
