/*
 * Shows the device parameters of a hardware exchange as an assistant page and lets the user edit
 * them before they are sent to the device. On initPage the navigator's online XML is loaded twice:
 * domOld keeps the loaded values and domNew takes every edit. In expert mode a grid lists each
 * parameter with its old and new value, plus a grid of order texts; otherwise three controls show
 * serial number, name and device type. Each edit goes through a rowInfo object into a domNew
 * element, setting its value, state "2" and source "user". StartAsynchronousAction sends domNew
 * through onAction, and CallbackMessage ends the step when a matching job reports success.
 */
#region Using-Direktiven

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für ManualPage.
	/// </summary>
	public class ManualPage : AssistentPageBase
	{
		private sgTextBox sgSnr;
		internal static int marginLeft=30;
		/// <summary>
		/// Snapshot of the loaded XML; fillGrid reads the old-value column from it and never writes
		/// to it.
		/// </summary>
		private FdtXmlDocument domOld=null;
		/// <summary>
		/// Working copy that edits change and that is sent, exported and read by the simple
		/// controls.
		/// </summary>
		private FdtXmlDocument domNew=null;
		/// <summary>
		/// Attribute name used to pick the localized text of parameters and list items; initPage
		/// switches it to "textEN" for any locale other than 1031.
		/// </summary>
		private string txtId;
		/// <summary>
		/// Bounds the order-text scan in fillGrid: with 20, j runs over 20 rows and i over at most
		/// 10 fragments per cell.
		/// </summary>
		private int maxDetails;
		/// <summary>
		/// Indexed by gridPar row number; entry 0 is a null placeholder for the header row so
		/// rowCombo[e.Row] lines up with the grid.
		/// </summary>
		private ArrayList rowCombo;
		/// <summary>
		/// Measuring principle of the device, read from the "messprinzip" attribute and passed to
		/// the import check.
		/// </summary>
		private string measTypeId;
		private int colValueOld=1;
		private int colValueNew=2;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgType;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgName;
		private System.Windows.Forms.Panel panelManu;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panelTab;
		private C1.Win.C1FlexGrid.C1FlexGrid gridPar;
		private C1.Win.C1FlexGrid.C1FlexGrid gridTxt;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuImport;
		private System.Windows.Forms.MenuItem menuExport;
		private System.Windows.Forms.Label labelManu;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Binds one grid row or control to its XML element and carries its edit state.
		/// </summary>
		private class rowInfo
		{
			public FdtXmlElement XeNew=null;
			/// <summary>
			/// Stays true when the element has no readOnly attribute; otherwise true only for
			/// readOnly "0".
			/// </summary>
			public bool Enabled=true;
			/// <summary>
			/// Pipe-separated "listData - text" items; empty for parameters without a list.
			/// </summary>
			public string ComboList="";
			/// <summary>
			/// Drives the change icon in the grid; starts true when the element already carries
			/// state "2".
			/// </summary>
			public bool Changed=false;

			/// <summary>
			/// Konstruktor
			/// </summary>
			/// <param name="xePar"></param>
			public rowInfo(FdtXmlElement xePar, string txtId)
			{
				this.XeNew=xePar;

				this.ComboList=ManualPage.getComboListText(xePar, txtId);
				if(xePar.Element.Attributes.GetNamedItem("readOnly")!=null)
					this.Enabled = (xePar.GetAttribute("readOnly")=="0");
                if (xePar.Element.Attributes.GetNamedItem("state") != null)
					this.Changed = (xePar.GetAttribute("state")=="2");
			}
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ManualPage()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();

			// Size below which the assistant layout is not shrunk for this page.
			this.minimumSize = new System.Drawing.Size(500, 300);
			

			// Both documents start empty here; initPage fills them from the navigator.
			domOld = new FdtXmlDocument();
			domNew = new FdtXmlDocument();
			this.txtId="textDE";

			this.rowCombo=new ArrayList();
			this.maxDetails=20;
			this.measTypeId="";

		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung - 
		/// ändern Sie den Inhalt dieser Methode nicht mit dem Code-Editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ManualPage));
            this.sgSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgName = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelManu = new System.Windows.Forms.Panel();
            this.panelTab = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.gridPar = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.gridTxt = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuImport = new System.Windows.Forms.MenuItem();
            this.menuExport = new System.Windows.Forms.MenuItem();
            this.labelManu = new System.Windows.Forms.Label();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelManu.SuspendLayout();
            this.panelTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTxt)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 32);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.panelManu);
            this.panelEdit.Controls.Add(this.pictureBox1);
            this.panelEdit.Controls.Add(this.panelTab);
            this.panelEdit.Location = new System.Drawing.Point(0, 64);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 320);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // sgSnr
            // 
            this.sgSnr.CurrentUnit = "";
            this.sgSnr.CurrentValue = null;
            this.sgSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
            this.sgSnr.FormatInfo = 0;
            this.sgSnr.HelpLink = null;
            this.sgSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgSnr.Label = "Seriennummer";
            this.sgSnr.Location = new System.Drawing.Point(8, 120);
            this.sgSnr.Name = "sgSnr";
            this.sgSnr.Readonly = false;
            this.sgSnr.Size = new System.Drawing.Size(552, 24);
            this.sgSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.NotInit;
            this.sgSnr.TabIndex = 0;
            this.sgSnr.ToolTip = null;
            this.sgSnr.ToolTipStatus = null;
            this.sgSnr.ValueChanged += new System.EventHandler(this.sgSnr_ValueChanged);
            // 
            // sgType
            // 
            this.sgType.CurrentValue = null;
            this.sgType.CurrentValueId = -1;
            this.sgType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgType.HelpLink = null;
            this.sgType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgType.Label = "Gerätetyp";
            this.sgType.Location = new System.Drawing.Point(8, 88);
            this.sgType.Name = "sgType";
            this.sgType.Size = new System.Drawing.Size(552, 24);
            this.sgType.State = ZALVAREN.EddDtmSuite.sgControls.State.NotInit;
            this.sgType.TabIndex = 1;
            this.sgType.ToolTip = null;
            this.sgType.ToolTipStatus = null;
            this.sgType.ValueChanged += new System.EventHandler(this.sgType_ValueChanged);
            // 
            // sgName
            // 
            this.sgName.CurrentUnit = "";
            this.sgName.CurrentValue = null;
            this.sgName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgName.FormatInfo = 21;
            this.sgName.HelpLink = null;
            this.sgName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgName.Label = "Name";
            this.sgName.Location = new System.Drawing.Point(8, 152);
            this.sgName.Name = "sgName";
            this.sgName.Readonly = false;
            this.sgName.Size = new System.Drawing.Size(552, 24);
            this.sgName.State = ZALVAREN.EddDtmSuite.sgControls.State.NotInit;
            this.sgName.TabIndex = 2;
            this.sgName.ToolTip = null;
            this.sgName.ToolTipStatus = null;
            this.sgName.ValueChanged += new System.EventHandler(this.sgName_ValueChanged);
            // 
            // panelManu
            // 
            this.panelManu.Controls.Add(this.labelManu);
            this.panelManu.Controls.Add(this.sgName);
            this.panelManu.Controls.Add(this.sgSnr);
            this.panelManu.Controls.Add(this.sgType);
            this.panelManu.Location = new System.Drawing.Point(0, 24);
            this.panelManu.Name = "panelManu";
            this.panelManu.Size = new System.Drawing.Size(584, 208);
            this.panelManu.TabIndex = 3;
            // 
            // panelTab
            // 
            this.panelTab.Controls.Add(this.splitter1);
            this.panelTab.Controls.Add(this.gridPar);
            this.panelTab.Controls.Add(this.gridTxt);
            this.panelTab.Location = new System.Drawing.Point(0, 0);
            this.panelTab.Name = "panelTab";
            this.panelTab.Size = new System.Drawing.Size(568, 296);
            this.panelTab.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 212);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(568, 4);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // gridPar
            // 
            this.gridPar.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridPar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPar.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.gridPar.Location = new System.Drawing.Point(0, 0);
            this.gridPar.Name = "gridPar";
            this.gridPar.Rows.DefaultSize = 17;
            this.gridPar.Size = new System.Drawing.Size(568, 216);
            this.gridPar.TabIndex = 0;
            this.gridPar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridPar_MouseDown);
            this.gridPar.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridPar_AfterEdit);
            this.gridPar.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridPar_BeforeEdit);
            this.gridPar.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.gridPar_OwnerDrawCell);
            // 
            // gridTxt
            // 
            this.gridTxt.ColumnInfo = "10,1,0,0,0,85,Columns:";
            this.gridTxt.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gridTxt.Location = new System.Drawing.Point(0, 216);
            this.gridTxt.Name = "gridTxt";
            this.gridTxt.Rows.DefaultSize = 17;
            this.gridTxt.Size = new System.Drawing.Size(568, 80);
            this.gridTxt.TabIndex = 2;
            this.gridTxt.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(512, 304);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuImport,
            this.menuExport});
            // 
            // menuImport
            // 
            this.menuImport.Index = 0;
            this.menuImport.Text = "Datei Import";
            this.menuImport.Click += new System.EventHandler(this.menuImport_Click);
            // 
            // menuExport
            // 
            this.menuExport.Index = 1;
            this.menuExport.Text = "Datei Export";
            this.menuExport.Click += new System.EventHandler(this.menuExport_Click);
            // 
            // labelManu
            // 
            this.labelManu.Location = new System.Drawing.Point(16, 16);
            this.labelManu.Name = "labelManu";
            this.labelManu.Size = new System.Drawing.Size(544, 64);
            this.labelManu.TabIndex = 3;
            this.labelManu.Text = "label1";
            // 
            // ManualPage
            // 
            this.Name = "ManualPage";
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelManu.ResumeLayout(false);
            this.panelTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridPar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridTxt)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region IAssistentPage

		/// <summary>
		/// Prüft die Angaben auf dieser Page
		/// wenn die Angaben korrekt sind: 
		/// - die neue Navigationsrichtung aus der Base-Klasse Navigator holen über
		///   die Methode GetNavigationAction(enNavigation neu)
		/// - Navigationstyp setzen über die Methode SetNavigationAction(enNavigationAction NaviAction)
		/// wenn die Angaben nicht korrekt sind:
		/// - den NavigationType in der BaseClass auf Keine setzen über die Methode SetNavigationAction(enNavigationAction NaviAction)
		/// </summary>
		/// <returns>true = Prüfung ok</returns>
		public override bool ValidatePage() 
		{
			// Asks for yes/no confirmation; the message depends on whether the device label
			// variant is active.
			string msg = arg.Dictionary.Text("dev_a_sId_346");
			if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
				msg = arg.Dictionary.Text("dev_b_sId_140428_100747");

			// Answering No returns false, so the page is not left.
			if (this.arg.Context.SpecificFunctionContext.FdtQuestionBox(msg, MessageBoxButtons.YesNo)==DialogResult.No)
				return false;

			return readData() ;
		}
		
		/// <summary>
		/// initialisiert die Page
		/// Texte aus der Ressource holen
		/// EventHandler überschreiben
		/// Seite ist zwischen 2 pics: Pic1 oben, Pic2 unten
		/// zwischen Pics befindet sich eine Abfrage oder Info
		/// wenn die Info > 2 Zeilen ist, wird die Linie zwischen Abfrage und Pic2 unterdrückt
		/// </summary>
		/// <returns></returns>
		protected override bool initPage()
		{
			// This page shows the header panel and hides the picture panel.
			panelHeader.Visible = true;
			panelPicture.Visible = false;
			panelHeader.BackColor = System.Drawing.SystemColors.Control;

            // HART: Geräteetikett[LT]
            if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
            {
                labelHeader.Text = arg.Dictionary.Text("dev_b_sId_140428_093929");
                labelManu.Text = arg.Dictionary.Text("dev_b_sId_140428_100421");
            }
            else // orig
            {
                labelHeader.Text = arg.Dictionary.Text("dev_a_sId_302");
                labelManu.Text = arg.Dictionary.Text("dev_a_sId_369");
            }

			sgSnr.Label= arg.Dictionary.Text("1099");
			sgName.Label= arg.Dictionary.Text("28");
			sgType.Label= arg.Dictionary.Text("31360");
			this.menuImport.Text = arg.Dictionary.Text("dev_a_sId_90");
			this.menuExport.Text = arg.Dictionary.Text("dev_a_sId_91");
			
			// For sub-device type "160763" the type dropdown is hidden; StartAsynchronousAction
			// writes that value into the E159 parameter instead.
			if((this.navigator as HwExNavigator).DeviceSubDevTypeId=="160763")
				this.sgType.Visible = false;

			if(arg.Dictionary.CurrentLanguage.LocaleId!=1031)
				this.txtId="textEN";

			// Both documents get the same string, so old and new columns match until the user
			// edits.
			domOld.LoadXml((this.navigator as HwExNavigator).OnlineXmlData);
			domNew.LoadXml((this.navigator as HwExNavigator).OnlineXmlData);

			// A missing root element means there is no online data: the page is disabled, a
			// message is shown and false is returned.
			if(this.domNew.Document.DocumentElement==null)
			{
				this.panelHeader.Enabled=false;
				this.panelEdit.Enabled=false;
				this.gridPar.Visible=false;
				this.gridTxt.Visible=false;
				this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("8031"));
				return false;
			}

			// Preset from the variable; fillSgControls overwrites it when an E41 parameter exists.
			this.sgSnr.CurrentValue=this.arg.Variables.GetVariable("Serialnumber").ValueStr;

			//gridInfo
			//----------------------
			this.gridPar.Rows.Count=1;
			// Column 0 holds the parameter name, 1 the old value, 2 the new value; row 0 is the
			// header.
			this.gridPar.Cols.Count=3;
			this.gridPar.Cols[0].Width=200;
			this.gridPar.Cols[1].Width=150;
			this.gridPar.Cols[2].Width=150;
			this.gridPar.Cols[1].TextAlign=C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
			this.gridPar.Cols[2].TextAlign=C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;

			this.gridPar[0,0]= arg.Dictionary.Text("4208");
			this.gridPar[0,1]= arg.Dictionary.Text("dev_a_sId_312");
			this.gridPar[0,2]= arg.Dictionary.Text("dev_a_sId_313");

			this.gridPar.ExtendLastCol=true;

			this.gridTxt.Rows.Count=1;
			// Both columns of the order-text grid are fixed columns.
			this.gridTxt.Cols.Fixed=2;
			this.gridTxt.Cols.Count=2;
			this.gridTxt.Cols[0].Width=300;
			this.gridTxt.Cols[1].Width=200;

			this.gridTxt[0,0]= arg.Dictionary.Text("4755");
			this.gridTxt[0,1]= arg.Dictionary.Text("4756");
			this.gridTxt.ExtendLastCol=true;


			//showPages
			//---------------------
			showPanels();

			return true;
		}
		#endregion IAssistentPage

		/// <summary>
		/// Sends domNew for the exchange and reports whether the action started.
		/// </summary>
		public override bool StartAsynchronousAction() 
		{
			string result = ""; 

			if((this.navigator as HwExNavigator).DeviceSubDevTypeId=="160763")
			{
				string parname = "Geraete_Identifikation.E159.I(11;0;0)";
				// The namespace prefix x is resolved by the document's namespace manager; the
				// element must exist for this sub-device type.
				FdtXmlElement xe = this.domNew.SelectSingleElement(String.Format("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"{0}\"]", parname));
                xe.SetAttribute("value", "160763");
			}

			// The whole edited document is passed as a string; a result of "1" counts as started.
			this.onAction("HwExchange" , domNew.Document.OuterXml , ref result);

			return (result=="1");
		}

		/// <summary>
		/// Reacts only to results of ident, hwScan and hardwareExchangeP2 jobs; it returns "1" for
		/// every message.
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			if(messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;
                if (result.JobType == CommJob.JobTypes.ident.ToString() ||
                    result.JobType == CommJob.JobTypes.hwScan.ToString() ||
                    result.JobType == CommJob.JobTypes.hardwareExchangeP2.ToString())
				{
					// Success re-enables stepping back and tells the navigator the asynchronous
					// step is finished; any other result only shows a message.
					if(result.Success == 1)
					{
						this.navigator.BlockStepBack = false;

						// übergibt dem Navigator, wenn die Kommunikation fertig ist
						this.onAsyncActionFinished(true);
					}
					else
					{
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev_a_sId_248"));
					}
				}
			}
			return "1";
		}

		/// <summary>
		/// Chooses between the expert grid and the simple controls based on the navigator mode.
		/// </summary>
		private void showPanels()
		{
			if(this.domNew.Document.DocumentElement==null)
				return;

			if((this.navigator as HwExNavigator).Mode==HwExNavigator.Modes.expert)
			{
                if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                    labelHeader.Text = arg.Dictionary.Text("dev_b_sId_140428_095824");
                else
				    labelHeader.Text = arg.Dictionary.Text("dev_a_sId_370");
				this.fillGrid();

				this.panelManu.Visible=false;
				// The grid panel fills the edit area in expert mode and is undocked and hidden
				// otherwise.
				this.panelTab.Dock=DockStyle.Fill;
				this.panelTab.Visible=true;
			}
			else
			{
                if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                    labelHeader.Text = arg.Dictionary.Text("dev_b_sId_140428_093929");
                else 
				    labelHeader.Text = arg.Dictionary.Text("dev_a_sId_302");
				this.fillSgControls();

				this.panelTab.Visible=false;
				this.panelTab.Dock=DockStyle.None;
				this.panelManu.Visible=true;
			}
		}

		private bool readData()
		{
			bool bRet=true;

			return bRet;
		}

		private void fillSgControls()
		{
            // Reads from domNew, so the controls show working values; each control's Tag holds the
            // rowInfo used by its ValueChanged handler.
            FdtXmlElement xeDevice = this.domNew.SelectSingleElement("x:ServiceDTM/x:Devices/x:Device");
			this.measTypeId=xeDevice.GetAttribute("messprinzip");

			// Serial number parameter; the control keeps its preset value when none is found.
			FdtXmlElement xePar =this.findSpecParameter(".E41.", xeDevice); 
			if(xePar!=null)
			{
				rowInfo ri=new rowInfo(xePar, txtId);
				this.sgSnr.Enabled=ri.Enabled;
				this.sgSnr.CurrentValue=xePar.GetAttribute("value");
				this.sgSnr.Tag=ri;
			}

			xePar= this.findSpecParameter(".E9.", xeDevice);
			if(xePar!=null)
			{
				rowInfo ri=new rowInfo(xePar, txtId);
				this.sgName.Enabled=ri.Enabled;
				this.sgName.CurrentValue=xePar.GetAttribute("value");
				this.sgName.Tag=ri;
			}
			else
			{
				this.sgName.Visible=false;
			}

			// Device type list; its list items become the dropdown entries, with listData as id.
			xePar= this.findSpecParameter(".E29.I(0)", xeDevice);
			this.sgType.Clear();
			if(xePar!=null)
			{
				rowInfo ri=new rowInfo(xePar, txtId);
				this.sgType.Enabled=ri.Enabled;
				int count=0;
				foreach(FdtXmlElement xeItem in xePar.SelectElements("x:List/x:ListItem"))
				{
					this.sgType.Add(DtmMethodsBase.IntParse(xeItem.GetAttribute("listData")), xeItem.GetAttribute(this.txtId));
					count++;
				}
				// Selects the entry whose id equals the current value.
				int typ = DtmMethodsBase.IntParse(xePar.GetAttribute("value"));
				this.sgType.CurrentValueId= typ;
				this.sgType.Tag=ri;
			}
			else
			{
				this.sgType.Visible=false;
			}
		}

		/// <summary>
		/// Returns the first Parameter, in document order, whose id contains idPart, or null; for
		/// example ".E9." matches "X.E9.I(0)" but not "X.E91.I(0)".
		/// </summary>
		private FdtXmlElement findSpecParameter(string idPart, FdtXmlElement xeDevice)
		{
			foreach(FdtXmlElement xeRet in xeDevice.SelectElements("x:Parameter"))
			{
				if(xeRet.GetAttribute("id").IndexOf(idPart)>=0)
					return xeRet;
			}
			return null;
		}

		private void fillGrid()
		{
			// Resets the row map with the header placeholder before rows are added.
			rowCombo.Clear();
			rowCombo.Add(null);
			int row=0;
			// Old values come from domOld, so the grid shows what was loaded even after edits.
			FdtXmlElement xeDevice = domOld.SelectSingleElement("x:ServiceDTM/x:Devices/x:Device");
			
			this.gridPar.Rows.Count=1;
			this.measTypeId=xeDevice.GetAttribute("messprinzip");

			foreach(FdtXmlElement xe3 in xeDevice.SelectElements("x:Parameter"))
			{
				string parName = getText(xe3, this.txtId);
				string parId = xe3.GetAttribute("id");

				// Order-text fragments (E116) are excluded here and assembled into gridTxt below.
				if(parId.IndexOf(".E116.")<0)
				{
					this.gridPar.Rows.Count+=1;
					row++;
					// Built from the old element and replaced below when domNew has a parameter
					// with the same id, so the row normally edits the new document.
					rowInfo ri = new rowInfo(xe3, this.txtId);

					// A "* " prefix marks parameters whose source is "default".
					if(xe3.GetAttribute("source")=="default")
						this.gridPar[row,0]= "* " + parName;
					else
						this.gridPar[row,0]= parName;

					// Types other than ascii, integer, float and list leave the value cell empty.
					switch(xe3.GetAttribute("type"))
					{
						case "ascii":
						case "integer":
						case "float":
							this.gridPar[row,this.colValueOld]=xe3.GetAttribute("value");
							break;
						case "list":
							this.gridPar[row,this.colValueOld]=getListText(xe3, (xe3.GetAttribute("value")));
							break;
					}

					FdtXmlElement xe2 = domNew.SelectSingleElement("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"" + parId + "\"]");
					if(xe2!=null)
					{
						ri=new rowInfo(xe2, this.txtId);
						if(ri.ComboList!="")
						{
							// A named style per parameter id gives the new-value cell a drop-down
							// built from the old element's list items.
							C1.Win.C1FlexGrid.CellStyle style  = this.gridPar.Styles.Add(parId);
							style.ComboList= getComboListText(xe3,this.txtId);
							C1.Win.C1FlexGrid.CellRange range = this.gridPar.GetCellRange(row, this.colValueNew, row, this.colValueNew);
							range.Style = this.gridPar.Styles[parId];
						}
						switch(xe2.GetAttribute("type"))
						{
							case "ascii":
							case "integer":
							case "float":
								this.gridPar[row,this.colValueNew]=xe2.GetAttribute("value");
								break;
							case "list":
								this.gridPar[row,this.colValueNew]=getListText(xe2, (xe2.GetAttribute("value")));
								break;
						}
					}
					// One entry per displayed row keeps rowCombo.Count equal to
					// gridPar.Rows.Count.
					this.rowCombo.Add(ri);
				}
			}

			//Texte
			//---------
			row=0;
			this.gridTxt.Rows.Count=1;

			// Bestelltext
			ArrayList[] texts = new ArrayList[2];
			texts[0]=new ArrayList();
			texts[1]=new ArrayList();

			// For each j and k, fragments Bestelltexte.E116.I(j;k;i) are joined until the first
			// missing i; for example I(0;0;0)="AB" and I(0;0;1)="CD" with I(0;0;2) missing give
			// "ABCD".
			for(int j=0; j<this.maxDetails; j++)
			{
				for(int k=0; k<2; k++)
				{
					string txt="";
					for(int i=0; i<this.maxDetails/2; i++)
					{
						string key = string.Format("Bestelltexte.E116.I({0};{1};{2})",  j, k, i);
						FdtXmlElement xePar = domNew.SelectSingleElement(String.Format("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"{0}\"]", key));
						if(xePar==null)
						{
							break;
						}
						txt+= xePar.GetAttribute("value");
					}
					// A text is added even when empty, so both lists always hold maxDetails
					// entries and the grid gets that many rows.
					texts[k].Add(txt);
				}
			}

			for(int i=0; i<texts[0].Count; i++)
			{
				this.gridTxt.Rows.Count+=1;
				this.gridTxt[i+1,0]= texts[0][i].ToString();
				this.gridTxt[i+1,1]= texts[1][i].ToString();
			}
		}

		#region Sonderfunktionen
		/// <summary>
		/// Die Combo-Items
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="txtId"></param>
		/// <returns></returns>
		private static string getComboListText(FdtXmlElement xe, string txtId)
		{
			// Builds the C1FlexGrid combo list, for example items 1/"On" and 2/"Off" give "1 -
			// On|2 - Off"; no items give an empty string.
			string ret="";
			foreach(FdtXmlElement xeItem in xe.SelectElements("x:List/x:ListItem"))
			{
				ret+= (ret=="" ? "" : "|") + xeItem.GetAttribute("listData") + " - " + getText(xeItem, txtId);
			}

			return ret;
		}

		/// <summary>
		/// Shows a list value as "listData - text" when a matching item exists, otherwise the raw
		/// value.
		/// </summary>
		private string getListText(FdtXmlElement xe, string val)
		{
			string ret="";

			FdtXmlElement xeItem = xe.SelectSingleElement(string.Format("x:List/x:ListItem[@listData=\"{0}\"]", val));
			if(xeItem!=null)
			{
				ret=xeItem.GetAttribute("listData") + " - " + getText(xeItem, this.txtId);
			}
			else
			{
				ret=val;
			}

			return ret;
		}

		/// <summary>
		/// Gibt den String fuer die erste gefundene Sprach-Id zurück
		/// </summary>
		/// <param name="xe"></param>
		/// <param name="txtId"></param>
		/// <returns></returns>
		private static string getText(FdtXmlElement xe, string txtId)
		{
			// Returns an empty string when the element has no attribute of that name.
			if(xe.Element.Attributes.GetNamedItem(txtId)!=null)
			{
				return xe.GetAttribute(txtId);
			}

			return "";
		}

		/// <summary>
		/// Datei-Import (Datalogger)
		/// </summary>
		private void importFile(FdtXmlDocument loadedDoc)
		{
			// The helper checks the loaded file against the measuring principle and device
			// version; only on success is it taken over.
			DtmMethodsBase m=DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

			// Messprinzip und Versionsdatum prüfen
			if(!m.SelectServiceDtmDeviceNode(this.measTypeId, loadedDoc.Document, loadedDoc.NamespaceManager, (this.navigator as HwExNavigator).DeviceVersion, this.arg.Context, this.arg.Dictionary))
			{
			}
			else
			{
                //loadedDoc übernehmen 
                (this.navigator as HwExNavigator).OnlineXmlData = loadedDoc.Document.OuterXml;
				// Reloads both documents from the imported XML, so earlier edits in domNew are
				// replaced.
				this.initPage();
			}
		}

		private void gridPar_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Editing is refused by default and allowed only in the new-value column of enabled
			// rows.
			e.Cancel=true;

			if(e.Col==colValueNew)
			{
				rowInfo ri = rowCombo[e.Row] as rowInfo;
				if(ri.Enabled)
				{
					e.Cancel=false;
				}
			}
		}

		private void gridPar_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Normalizes the entry by type before comparing, for example the list entry "2 - Off"
			// becomes "2" and an integer text is parsed and written back.
			string val = gridPar[e.Row, e.Col].ToString().Trim();
			rowInfo ri = rowCombo[e.Row] as rowInfo;
			switch(ri.XeNew.GetAttribute("type"))
			{
				case "ascii":
					break;
				case "integer":
					val=DtmMethodsBase.IntParse(val).ToString();
					gridPar[e.Row, e.Col]=val;
					break;
				case "float":
					val=DtmMethodsBase.DoubleParse(val).ToString();
					gridPar[e.Row, e.Col]=val;
					break;
				case "list":
					int n = val.IndexOf("-");
					// n > 0 keeps a value that starts with "-" unchanged.
					if(n>0)
						val=val.Substring(0, n).Trim();
					break;
			}

			// Only a real change marks the element as user-changed.
			if(ri.XeNew.GetAttribute("value").Trim()!=val)
			{
				ri.XeNew.SetAttribute("value", val);
				ri.XeNew.SetAttribute("state", "2");
                ri.XeNew.SetAttribute("source", "user");
				ri.Changed=true;

                // When order texts are shown and are not the placeholder, the user is asked
                // whether to clear them.
                if ((string)this.gridTxt[1, 0] != "" && (string)this.gridTxt[1, 0] != "Not available")
				{
					string msg = arg.Dictionary.Text("dev_a_sId_350");
					if ((this.navigator as HwExNavigator).IsDeviceLabelVisible())
                        msg = arg.Dictionary.Text("dev_b_sId_140428_102713");


					if(this.arg.Context.SpecificFunctionContext.FdtQuestionBox(msg, MessageBoxButtons.YesNo)==DialogResult.Yes)
					{
						// Yes empties every E116 value in domNew, sets I(0;0;0) to "Not available"
						// and mirrors this in gridTxt.
						FdtXmlElement xeDevice = domNew.SelectSingleElement("x:ServiceDTM/x:Devices/x:Device");
						foreach(FdtXmlElement xePar in xeDevice.SelectElements("x:Parameter"))
						{
							string id = xePar.GetAttribute("id");
							if(id.IndexOf(".E116.")>0)
							{
								xePar.SetAttribute("value", "");
							}
						}
						string key = "Bestelltexte.E116.I(0;0;0)";
						FdtXmlElement xePar2 = domNew.SelectSingleElement(String.Format("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"{0}\"]", key));
                        xePar2.SetAttribute("value", "Not available");

						for(int i=1; i<this.gridTxt.Rows.Count; i++)
						{
							this.gridTxt[i,0]="";
							this.gridTxt[i,1]="";
						}
                        this.gridTxt[1, 0] = "Not available";
					}
				}
			}
		}

		private void gridPar_OwnerDrawCell(object sender, C1.Win.C1FlexGrid.OwnerDrawCellEventArgs e)
		{
			// The header row has no icon; new-value cells of changed rows show the pictureBox1
			// image.
			if(e.Row==0)
				return;

			if(e.Col==this.colValueNew)
			{
				// fillGrid adds a grid row before its rowCombo entry, so a row may be drawn before
				// it has one.
				if(e.Row>=this.rowCombo.Count)
					return;

				rowInfo ri = rowCombo[e.Row] as rowInfo;
				if(ri.Changed)
					e.Image=this.pictureBox1.Image;
				else
					e.Image=null;
			}
		}

		private void sgName_ValueChanged(object sender, System.EventArgs e)
		{
			rowInfo ri = this.sgName.Tag as rowInfo;
			FdtXmlElement xePar = ri.XeNew;
			if(xePar!=null)
			{
				string newVal = sgName.CurrentValue.Trim();
				xePar.SetAttribute("value", newVal);
				this.sgName.State=sgControls.State.Changed;
				ri.Changed=true;
				ri.XeNew.SetAttribute("state", "2");
				ri.XeNew.SetAttribute("source", "user");
			}
		}

		private void sgSnr_ValueChanged(object sender, System.EventArgs e)
		{
			rowInfo ri = this.sgSnr.Tag as rowInfo;
			// The Tag stays null when fillSgControls found no E41 parameter; then the edit is not
			// stored.
			FdtXmlElement xePar = (ri==null) ? null : ri.XeNew;
			if(xePar!=null)
			{
				// The entry is parsed as an integer and stored in text form.
				int newVal = DtmMethodsBase.IntParse(sgSnr.CurrentValue);
				xePar.SetAttribute("value", newVal.ToString());
				this.sgSnr.State=sgControls.State.Changed;
				ri.Changed=true;
				ri.XeNew.SetAttribute("state", "2");
				ri.XeNew.SetAttribute("source", "user");
			}
		}

		private void sgType_ValueChanged(object sender, System.EventArgs e)
		{
			rowInfo ri = this.sgType.Tag as rowInfo;
			FdtXmlElement xePar = ri.XeNew;
			if(xePar!=null)
			{
				// The selected list id is stored as the parameter value.
				int newVal = this.sgType.CurrentValueId;
				xePar.SetAttribute("value", newVal.ToString());
				this.sgType.State=sgControls.State.Changed;
				ri.Changed=true;
				ri.XeNew.SetAttribute("state", "2");
				ri.XeNew.SetAttribute("source", "user");
			}
		}

		private void gridPar_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Right)
			{
				// Right-clicking the grid opens the import/export menu at the click position.
				this.contextMenu1.Show(this, new System.Drawing.Point(e.X, e.Y));
			}
		}

		private void menuImport_Click(object sender, System.EventArgs e)
		{
			// Without private dialogs a message is shown instead of the file dialog.
			if(!this.arg.Context.PrivateDialogEnabled)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
				return;
			}

			FdtXmlDocument loadedDoc=new FdtXmlDocument();

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt=".xml";
			dlg.Filter = "ZALVAREN Service|*.xml";
			dlg.FileName ="*.xml";
			DialogResult result = dlg.ShowDialog();
			if(result==DialogResult.Cancel)
				return;

			if (dlg.FileName!="")
			{
				try
				{
					// A file that fails to load shows a message and nothing is imported.
					loadedDoc.Load(dlg.FileName);
				}
				catch
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", dlg.FileName));
					return;
				}

				// Only a document whose root element is ServiceDTM is passed on to importFile.
				if(loadedDoc.Document.DocumentElement==null)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("111", dlg.FileName));
				}
				else if(loadedDoc.Document.DocumentElement.Name!="ServiceDTM")
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("5302"));
				}
				else
					this.importFile(loadedDoc);
			}	
		}

		private void menuExport_Click(object sender, System.EventArgs e)
		{
			if(!this.arg.Context.PrivateDialogEnabled)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
				return;
			}

			SaveFileDialog dlg = new SaveFileDialog();
			dlg.DefaultExt=".xml";
			dlg.Filter = "ZALVAREN Service|*.xml";
			DialogResult result = dlg.ShowDialog();
			if(result==DialogResult.Cancel)
				return;

			if (dlg.FileName!="")
			{
				try
				{
					// Saves domNew, including unsent edits; a failed save only shows a message.
					domNew.Document.Save(dlg.FileName);
				}
				catch
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("118", dlg.FileName));
				}
			}
		}
		#endregion Sonderfunktionen
	}
}
