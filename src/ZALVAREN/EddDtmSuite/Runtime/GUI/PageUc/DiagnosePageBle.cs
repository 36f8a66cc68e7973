/*
 * Two special pages live here. DiagnosePageBle asks for the current Bluetooth connections through
 * the action "GetBleConnections" and parses the XML reply. It shows one list row per connection,
 * plus the dongle's virtual port and its software version. The table is rebuilt when the page
 * initialises and on every tick of a 10 s timer. Language, online-state and parameter changes and
 * deviceDetails job results re-run the whole initialisation, and Release stops the timer.
 * LimitSearchPageBle only sets its header and minimum size and keeps the latest dynamic values
 * from job callbacks.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
#region DiagnosePageBle

    /// <summary>
    /// Diagnoseseite für BLE für Staudruckmessgerät
    /// </summary>
    public class DiagnosePageBle : SpecialPage
    {
        #region fields
        // local data
        InstanceVariables onlineData = null;
        #endregion

        #region Initialisation

        /// <summary>
        /// Standard class constructor
        /// </summary>
        public DiagnosePageBle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Release the resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the managed path disposes the components container, which owns timer1 and
            // imageListSignal. The base disposal runs in both paths.
            if (disposing)
            {
                // delete the children
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // delete itself
            base.Dispose(disposing);
        }

        #region user code

        private Label lblHdInfo;
        private Label lblHeader;
        private ListView listViewAll;
        private ColumnHeader columnAdress;
        private ColumnHeader columnSnr;
        private ColumnHeader columnSignal;
        /// <summary>
        /// Its Tick is wired once in InitializeComponent to timer1_Tick. AddInitialisation starts
        /// it and Release stops it.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private ColumnHeader columnTyp;
        private sgTextBox sgTextBoxCom;
        private sgLabel sgLabelBleList;
        private ColumnHeader columnVersion;
        private sgTextBox sgTextBoxSwDongle;
        /// <summary>
        /// The images come from the resource stream. fillTable uses index 0 for an open connection
        /// and index 2 for any other state.
        /// </summary>
        private ImageList imageListSignal;
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// This method is called to add the initialisation of the page
        /// </summary>
        /// <returns>True if already initialised</returns>
        protected override bool AddInitialisation()
        {
            setHelpId(Controls);
			
            // get the device data for the selected device
            onlineData = GetOnlineDeviceData();
			BleFunctions funcBle = (BleFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);


			lblHeader.Text = dictionary.Text("100");    // Diagnose
            lblHdInfo.Text = "(" + dictionary.Text("Jones_sId_151216_141728") + ")";	// Bluetooth-Dongle
            // Column 0 holds only the state icon, so its header stays empty.
            listViewAll.Columns[0].Text = "";
            listViewAll.Columns[1].Text = dictionary.Text("1099");   // MAC-Adresse
            listViewAll.Columns[2].Text = dictionary.Text("6353");  // Seriennummer
            listViewAll.Columns[3].Text = dictionary.Text("31360"); // Sensortyp
            listViewAll.Columns[4].Text = dictionary.Text("2223");  // Version
            listViewAll.Columns[4].TextAlign = HorizontalAlignment.Right;
            listViewAll.SmallImageList = imageListSignal;

			sgLabelBleList.Label = dictionary.Text("Jones_sId_151217_102123");	//"aktuelle Bluetooth-Verbindungen"
			sgTextBoxCom.Label = dictionary.Text("Jones_sId_151217_102241");	//"virtuelle Schnittstelle"
			sgTextBoxSwDongle.Label = dictionary.Text("Jones_sId_151217_142923");	//"Softwareversion Dongle"

            //Anzeige Dongle
            sgTextBoxCom.Enabled = false;
            // Both boxes are disabled, so the dongle data is for display only.
            sgTextBoxSwDongle.Enabled = false;

            // The table is filled at once, so the page is not empty for the first 10 s before the
            // timer ticks.
            fillTable();

            // refresh list every 10 sec
            timer1.Interval = 10000;
            // The interval is in milliseconds, so 10000 gives one refresh every 10 s. Re-enabling
            // on a later re-initialisation adds no second handler.
            timer1.Enabled = true;

            // True is returned on every call.
            return true;
        }


        /// <summary>
        /// Callback function for job communication
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only deviceDetails results trigger a full re-initialisation, which also refetches
            // the table. "1" is returned for every job type.
            if (messageData.JobType == CommJob.JobTypes.deviceDetails.ToString())
            {
                AddInitialisation();
            }

            return "1";
        }

        #endregion

        #region user code

        /// <summary>
        /// fill listview table with BleConnections info.
        /// </summary>
        void fillTable()
        {
            // The variable is reused for several attributes. After the loop it holds the comPort
            // value, which the API/dongle label check also reads.
            string ss;

            // get BleConnections by actions
            string xmlBleConnections = DoActions("GetBleConnections", "");
            XmlDocument doc = new XmlDocument();
            // LoadXml throws if the action returns empty or malformed text.
            doc.LoadXml(xmlBleConnections);

            // fill table
            listViewAll.Items.Clear();
            // Each child element of the BleConnections root becomes one row, whatever its element
            // name.
            XmlNodeList nodeList = doc.SelectNodes("BleConnections/*");
            foreach (XmlElement eNode in nodeList)
            {
                string serialNumber = "---";
                string deviceName = "---";
                string swRev = "---";
                
                string deviceInfoXml = eNode.GetAttribute("deviceInfoXML");
                // GetAttribute returns "" for a missing attribute. Serial number, device name and
                // revision are read only when a deviceInfoXML attribute is present, otherwise they
                // stay "---". An empty swRev also keeps "---".
                if (deviceInfoXml != "")
                {
                    serialNumber = eNode.GetAttribute("serialNumber");
                    deviceName = eNode.GetAttribute("deviceName");
                    ss = eNode.GetAttribute("swRev");
                    if (ss != "")
                        swRev = ss;
                }
                
                string macAddr = "---";
                ss = eNode.GetAttribute("macAddress");
                // The first seven characters are dropped. A value of exactly 7 characters gives ""
                // rather than "---", and a 10-character value leaves its last 3.
                if (ss.Length >= 7)
                    macAddr = ss.Substring(7);

                string rssi = "---";
                // The rssi value is shown unless rssiState equals BLE_EC_VALUE_INVALID. A missing
                // rssiState ("") passes the test, so rssi is read and may itself be "".
                if (eNode.GetAttribute("rssiState") != "BLE_EC_VALUE_INVALID")
                    rssi = eNode.GetAttribute("rssi");

                int imageIndex = 2;   // = signal 0
                if (eNode.GetAttribute("connState") == "BLE_PS_OPEN")
                    imageIndex = 0;   // = connected

                // The item's own text stays empty, so column 0 shows only the icon. The sub-items
                // fill the following columns in the order they are added.
                ListViewItem lwi = new ListViewItem();
                lwi.SubItems.Add(serialNumber);
                lwi.SubItems.Add(macAddr);
                lwi.SubItems.Add(deviceName);
                lwi.SubItems.Add(swRev);
                lwi.SubItems.Add(rssi);
                lwi.ImageIndex = imageIndex;
                listViewAll.Items.Add(lwi);
            }

            // Anzeige Bluetooth Dongle-Software
            ss = doc.DocumentElement.GetAttribute("comPort");
            if (ss != "")
            {   //testet ob value int ist, und fügt "COM" ein
                double tmpValue;
                // NumberStyles.None accepts decimal digits only, with no sign, spaces or
                // separators. So "3" is shown as "COM 3", while "COM3" or " 3" is shown unchanged.
                if (double.TryParse(ss, System.Globalization.NumberStyles.None, NumberFormatInfo.InvariantInfo, out tmpValue))
                {
                    sgTextBoxCom.CurrentValue = "COM " + ss;  // binärer Dongle
                }
                else
                {
                    sgTextBoxCom.CurrentValue = ss; // USB Dongle z.B. SMKWD02_2
                }
            }
            else
            {
                sgTextBoxCom.CurrentValue = "---";
            }
            // Text für Anzeige der Softwarewersion für Windows-API / BlueGiga Dongle
            if ((ss.ToUpper(CultureInfo.InvariantCulture).IndexOf("WINDOWS") >= 0) && (ss.IndexOf("API") >= 0))
                sgTextBoxSwDongle.Label = dictionary.Text("Smith_sId_180109_152725");   //"Softwareversion Bluetooth API"
            else
                sgTextBoxSwDongle.Label = dictionary.Text("Jones_sId_151217_142923");   //"Softwareversion Bluetooth Dongle"

            //Anzeige Softwarewersion Dongle
            string dongleSwVersion = doc.DocumentElement.GetAttribute("dongleSwVersion");
            // An empty or missing dongleSwVersion attribute is shown as "---".
            if (dongleSwVersion != "")
                sgTextBoxSwDongle.CurrentValue = dongleSwVersion;
            else
                sgTextBoxSwDongle.CurrentValue = "---";
        }


        #endregion

        #region event_methods

        /// <summary>
        /// Language change
        /// </summary>
        public override void OnLanguageChanged(TextProvider dictionary)
        {
            base.OnLanguageChanged(dictionary);
            // The full re-initialisation reloads every dictionary text in the new language. It
            // also refetches the table and re-enables the timer.
            AddInitialisation();
        }

        /// <summary>
        /// Online state has changed
        /// </summary>
        public override void OnOnlineStateChanged()
        {
            // Re-initialisation rebuilds the table from a new "GetBleConnections" query.
            AddInitialisation();
        }

        /// <summary>
        /// Device variable parameter has changed
        /// </summary>
        public override void OnParameterChanged()
        {
            // Same re-initialisation as for an online-state change.
            AddInitialisation();
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public override void Release()
        {
            // Only the timer is stopped. A later AddInitialisation call enables it again.
            timer1.Enabled = false;
        }

        #endregion

        #region Initialisation methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DiagnosePageBle));
            this.lblHdInfo = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.listViewAll = new System.Windows.Forms.ListView();
            this.columnSignal = new System.Windows.Forms.ColumnHeader();
            this.columnAdress = new System.Windows.Forms.ColumnHeader();
            this.columnSnr = new System.Windows.Forms.ColumnHeader();
            this.columnTyp = new System.Windows.Forms.ColumnHeader();
            this.columnVersion = new System.Windows.Forms.ColumnHeader();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.sgTextBoxCom = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabelBleList = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxSwDongle = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.imageListSignal = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.AutoSize = true;
            this.lblHdInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHdInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblHdInfo.Location = new System.Drawing.Point(200, 8);
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHdInfo.Size = new System.Drawing.Size(21, 16);
            this.lblHdInfo.TabIndex = 31;
            this.lblHdInfo.Text = "(...)";
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(16, 8);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(61, 18);
            this.lblHeader.TabIndex = 30;
            this.lblHeader.Text = "Diagnose";
            // 
            // listViewAll
            // 
            this.listViewAll.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnSignal,
            this.columnAdress,
            this.columnSnr,
            this.columnTyp,
            this.columnVersion});
            this.listViewAll.FullRowSelect = true;
            this.listViewAll.GridLines = true;
            this.listViewAll.Location = new System.Drawing.Point(40, 96);
            this.listViewAll.Name = "listViewAll";
            this.listViewAll.Size = new System.Drawing.Size(584, 144);
            this.listViewAll.TabIndex = 32;
            this.listViewAll.View = System.Windows.Forms.View.Details;
            // 
            // columnSignal
            // 
            this.columnSignal.Text = "";
            this.columnSignal.Width = 30;
            // 
            // columnAdress
            // 
            this.columnAdress.Text = "mac-adresse";
            this.columnAdress.Width = 100;
            // 
            // columnSnr
            // 
            this.columnSnr.Text = "seriennummer";
            this.columnSnr.Width = 150;
            // 
            // columnTyp
            // 
            this.columnTyp.Text = "sensortyp";
            this.columnTyp.Width = 150;
            // 
            // columnVersion
            // 
            this.columnVersion.Text = "softwareversion";
            this.columnVersion.Width = 120;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // sgTextBoxCom
            // 
            this.sgTextBoxCom.CurrentUnit = null;
            this.sgTextBoxCom.CurrentValue = null;
            this.sgTextBoxCom.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxCom.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxCom.FormatInfo = ((short)(0));
            this.sgTextBoxCom.HelpLink = null;
            this.sgTextBoxCom.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgTextBoxCom.Label = "virtuelle schnittstelle";
            this.sgTextBoxCom.Location = new System.Drawing.Point(40, 256);
            this.sgTextBoxCom.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxCom.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCom.Name = "sgTextBoxCom";
            this.sgTextBoxCom.Readonly = false;
            this.sgTextBoxCom.Size = new System.Drawing.Size(440, 24);
            this.sgTextBoxCom.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextBoxCom.TabIndex = 34;
            this.sgTextBoxCom.ToolTip = null;
            this.sgTextBoxCom.ToolTipStatus = null;
            this.sgTextBoxCom.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxCom.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabelBleList
            // 
            this.sgLabelBleList.HelpLink = null;
            this.sgLabelBleList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgLabelBleList.Label = "aktuelle bluetooth-verbindungen";
            this.sgLabelBleList.Location = new System.Drawing.Point(40, 64);
            this.sgLabelBleList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelBleList.MeasValueStatusSymbolInfo = "";
            this.sgLabelBleList.Name = "sgLabelBleList";
            this.sgLabelBleList.Size = new System.Drawing.Size(296, 24);
            this.sgLabelBleList.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelBleList.TabIndex = 35;
            this.sgLabelBleList.ToolTip = null;
            this.sgLabelBleList.ToolTipStatus = null;
            // 
            // sgTextBoxSwDongle
            // 
            this.sgTextBoxSwDongle.CurrentUnit = null;
            this.sgTextBoxSwDongle.CurrentValue = null;
            this.sgTextBoxSwDongle.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxSwDongle.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxSwDongle.FormatInfo = ((short)(0));
            this.sgTextBoxSwDongle.HelpLink = null;
            this.sgTextBoxSwDongle.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgTextBoxSwDongle.Label = "Softwareversion Dongle";
            this.sgTextBoxSwDongle.Location = new System.Drawing.Point(40, 288);
            this.sgTextBoxSwDongle.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSwDongle.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSwDongle.Name = "sgTextBoxSwDongle";
            this.sgTextBoxSwDongle.Readonly = false;
            this.sgTextBoxSwDongle.Size = new System.Drawing.Size(440, 24);
            this.sgTextBoxSwDongle.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextBoxSwDongle.TabIndex = 36;
            this.sgTextBoxSwDongle.ToolTip = null;
            this.sgTextBoxSwDongle.ToolTipStatus = null;
            this.sgTextBoxSwDongle.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSwDongle.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // imageListSignal
            // 
            this.imageListSignal.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSignal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSignal.ImageStream")));
            this.imageListSignal.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // DiagnosePageBle
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.sgTextBoxSwDongle);
            this.Controls.Add(this.sgLabelBleList);
            this.Controls.Add(this.sgTextBoxCom);
            this.Controls.Add(this.listViewAll);
            this.Controls.Add(this.lblHdInfo);
            this.Controls.Add(this.lblHeader);
            this.Name = "DiagnosePageBle";
            this.Size = new System.Drawing.Size(752, 344);
            this.ResumeLayout(false);
        }

        #endregion

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Each tick repeats the same query and parse and replaces all rows.
            fillTable();
        }
    }

#endregion

#region LimitSearchPageBle

    /// <summary>
    /// Limit search special page for Bluetooth - DOES nothing
    /// </summary>
    public class LimitSearchPageBle : specialPagePict
    {
        /// <summary>
        /// Holds the values from the most recent dynamicValues job result.
        /// </summary>
        XmlElement dynInfo;
        private System.ComponentModel.Container components = null;

        #region Initialisation

        /// <summary>
        /// Standard class constructor
        /// </summary>
        public LimitSearchPageBle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Release the resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // delete the children
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // delete itself
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // panelParameter
            // 
            this.panelParameter.Name = "panelParameter";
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
            // 
            // LogFilePageBle
            // 
            this.Name = "LogFilePageBle";
            this.Size = new System.Drawing.Size(512, 444);

        }
        #endregion

        /// <summary>
        /// This method is called to add the initialisation of the page
        /// </summary>
        /// <returns>True if already initialised</returns>
        protected override bool AddInitialisation()
        {
            // fill header
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            // default size data
                minimalSize = new Size(512, 444);
            // The minimal size matches the 512 by 444 size set in InitializeComponent. True is
            // returned on every call.
            return true;
        }

        /// <summary>
        /// Callback function for job communication
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Results of any other job type are ignored. A dynamicValues result replaces dynInfo.
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
                return "1";
            else
                dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();

            // "1" is returned whatever the job type.
            return "1";
        }
    }

#endregion

}
