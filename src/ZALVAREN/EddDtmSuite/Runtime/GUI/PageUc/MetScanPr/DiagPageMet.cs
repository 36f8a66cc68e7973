/*
 * Shows a diagnosis view as an expandable list with one entry per diagnostic block, plus a page
 * for most block types. AddInitialisation gets the block list from the namespace's function
 * library via "DiagValuePageList" and builds the entries and pages, using each block's Name as the
 * shared key. ServiceCallback later looks up entries and pages by that key and fills them from the
 * cyclic dynamic-value XML, so it depends on AddInitialisation having run first. Language,
 * online-state and parameter changes rebuild everything. Row actions on the tables and grids ask
 * the user before sending a reset action. Release switches the additional diagnosis data back off.
 */
#region Using directives
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr {
	/// <summary>
	/// Diagnose Seite im Online-Dialog
	/// </summary>
	public class DiagPageMet : SpecialPage {
        /// <summary>
        /// Block layout returned by the function library's "DiagValuePageList" call. It is read
        /// both when the page is built and on every callback. A null value leaves the list empty,
        /// and ServiceCallback then skips all blocks.
        /// </summary>
        MvItemInfoList itemList;
        /// <summary>
        /// Online device variables, fetched once per AddInitialisation. They are passed to the
        /// library calls and read for "Variable" rows of the DeviceStatus block.
        /// </summary>
        InstanceVariables onlineData;

		private ExList exList1;
        private Label lblHdInfo;
        private Label lblHeader;


        private Button buttonStatistikReset;
        private Button buttonFiles;

		public DiagPageMet() {
			InitializeComponent();
		}

		protected override void Dispose( bool disposing ) {
			base.Dispose(disposing);
		}

		#region Designer generated code

        /// <summary>
        /// Designer positions for the two buttons are only starting values: AddInitialisation and
        /// exList_ItemClick move them below whichever page is selected.
        /// </summary>
        private void InitializeComponent() {
            this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
            this.buttonFiles = new System.Windows.Forms.Button();
            this.lblHdInfo = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.buttonStatistikReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // exList1
            // 
            this.exList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exList1.DynamicListWidth = false;
            this.exList1.ListWidth = 300;
            this.exList1.Location = new System.Drawing.Point(10, 48);
            this.exList1.Name = "exList1";
            this.exList1.ShowPageLeft = false;
            this.exList1.Size = new System.Drawing.Size(492, 322);
            this.exList1.TabIndex = 24;
            // 
            // buttonFiles
            // 
            this.buttonFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonFiles.Location = new System.Drawing.Point(12, 264);
            this.buttonFiles.Name = "buttonFiles";
            this.buttonFiles.Size = new System.Drawing.Size(270, 24);
            this.buttonFiles.TabIndex = 27;
            this.buttonFiles.Text = "Ereignislog";
            this.buttonFiles.Click += new System.EventHandler(this.buttonFiles_Click);
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.AutoSize = true;
            this.lblHdInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHdInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblHdInfo.Location = new System.Drawing.Point(192, 6);
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHdInfo.Size = new System.Drawing.Size(21, 16);
            this.lblHdInfo.TabIndex = 29;
            this.lblHdInfo.Text = "(...)";
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(6, 6);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(61, 18);
            this.lblHeader.TabIndex = 28;
            this.lblHeader.Text = "Diagnose";
            // 
            // buttonStatistikReset
            // 
            this.buttonStatistikReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonStatistikReset.Location = new System.Drawing.Point(12, 300);
            this.buttonStatistikReset.Name = "buttonStatistikReset";
            this.buttonStatistikReset.Size = new System.Drawing.Size(270, 24);
            this.buttonStatistikReset.TabIndex = 30;
            this.buttonStatistikReset.Text = "statistik zurücksetzen";
            // 
            // DiagPageMet
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonStatistikReset);
            this.Controls.Add(this.lblHdInfo);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.buttonFiles);
            this.Controls.Add(this.exList1);
            this.Name = "DiagPageMet";
            this.Size = new System.Drawing.Size(512, 342);
            this.ResumeLayout(false);

        }

		#endregion

		#region Wird automatisch nach dem Anzeigen der Seite aufgerufen 

		protected override bool AddInitialisation() {		
			// The function library is resolved from the context's namespace on every call, so a
			// rebuild after a context change uses the current library.
			DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
            this.onlineData = this.GetOnlineDeviceData();

            setHelpId(this.Controls);
			this.lblHeader.Text = dictionary.Text("100");
			this.lblHdInfo.Text = "(" + dictionary.Text("4651") + ")";

			// The list is cleared first because this method also runs on language, online-state
			// and parameter changes; without the clear, every rebuild would add the blocks a
			// second time.
			this.exList1.ClearItems();
			this.exList1.ItemClick += 
					new ExList.ItemClickEvent(this.exList_ItemClick);			
			this.exList1.ListWidth = 300;

			ExListItemBase item = new DiagListItemSensorStatus();
			// The block number argument is 0 here. In ServiceCallback each block's own ItemNo is
			// passed instead.
			this.itemList = (MvItemInfoList)func.InvokeFunction("DiagValuePageList", new DtmMethodArgument(this.onlineData, context, dictionary, 0));

            // With no block list the page stays empty. The buttons keep their designer text and
            // visibility, and the layout below is not computed.
            if (this.itemList == null) return true;

            // Only the Kunde user gets the single event-log text. Every other user gets two
            // dictionary texts joined by " / ".
            if (this.context.DtmUser == DtmUsers.Kunde) {
                buttonFiles.Text = dictionary.Text("anton_sId_73");
            } else {
                buttonFiles.Text = dictionary.Text("anton_sId_73") + " / " + dictionary.Text("sId_67");
            }

            // Both button visibilities come from flags on the block list, so a device family
            // without log files or statistics hides the matching button.
            this.buttonFiles.Visible = this.itemList.DiagLogFiles;

           
            this.buttonStatistikReset.Text = dictionary.Text("Anton_sId_160309_091553");
            this.buttonStatistikReset.Visible = this.itemList.DiagStatistics;
            // Each block gets a list entry keyed by its Name, starting with symbol 0 and empty
            // message and error texts. The ContentType then decides which page, if any, is
            // attached under the same Name. ServiceCallback relies on these keys to find the entry
            // and page again.
            for (int j = 0; j < this.itemList.Blocks.Count; j++) {
                item = new DiagListItemSensorStatus();
				exList1.AddItem(item, this.itemList.Blocks[j].Name);
				((DiagListItemSensorStatus)item).LabelText = this.itemList.Blocks[j].Label;
				((DiagListItemSensorStatus)item).MessageText = "";
				((DiagListItemSensorStatus)item).ErrorText = "";
				((DiagListItemSensorStatus)item).Symbol = 0;
                // A ContentType not listed here still gets a list entry but no page.
                // ServiceCallback also ignores it.
                switch (this.itemList.Blocks[j].ContentType) {
                    case "DeviceStatus":
                    case "MeasLoop":
                    case "MeasLoops":
                    case "Relais":
                    case "NetworkInfo":
                    case "NetInfo":
                    case "NetInfoPM2":			
						// All seven table-style types share one page class. The table is first
						// filled with each item's label and "---", and each item's indent, so row
						// i always matches block item i in ServiceCallback.
						DiagPageTableSg2 pageTab2 = new DiagPageTableSg2(this.dictionary);		
						exList1.AddPage(pageTab2, this.itemList.Blocks[j].Name);
                        pageTab2.InitTable(this.itemList.Blocks[j], context.CommunicationPossible);
                        
                        // Row actions from these tables go to pageTab2_OnAction, which only acts
                        // on ids starting with "ResetRelaisStatistic_".
                        pageTab2.OnAction+= new DiagPageTableSg2.OnActionEvent(this.pageTab2_OnAction);
                        for (int i = 0; i < this.itemList.Blocks[j].Items.Count; i++) {
                            MvItemInfo info = this.itemList.Blocks[j].Items[i];
                            pageTab2.SetValue(i, info.Label, "---");
                            pageTab2.SetIndent(i, info.Indent);
                        }
                        break;

					case "Statistics":			
						DiagPageGrid pageGrid = new DiagPageGrid();
						exList1.AddPage(pageGrid, this.itemList.Blocks[j].Name);
						// Three dictionary headers with equal 70-pixel columns. ServiceCallback
						// fills these three columns per STATISTIK node.
						string[] heads = { this.dictionary.Text("4342"), 
								this.dictionary.Text("3516"), this.dictionary.Text("6451") };
						int[] cols = { 70, 70, 70 };
                        pageGrid.InitGrid(heads, cols);
                      
					    break;

                    case "StatisticsPM2":
                        // Statistik Plicsmobile 2
                        DiagPageGridAction pageGridPlicsMobile = new DiagPageGridAction();
                        exList1.AddPage(pageGridPlicsMobile, this.itemList.Blocks[j].Name);
                        // Unlike the plain grid, this grid also gets the block's ContentType and
                        // the reset caption. pageGridA_OnAction switches on that same ContentType
                        // string to pick the reset.
                        string[] headsPM2 = { this.dictionary.Text("6123"),
                                this.dictionary.Text("3516"), this.dictionary.Text("6451") };
                        int[] colsPM2 = { 100, 70, 70 };
                        pageGridPlicsMobile.InitGrid(headsPM2, colsPM2, itemList.Blocks[j].ContentType,dictionary.Text("Anton_sId_160309_091553"));
                        pageGridPlicsMobile.OnAction += new DiagPageGridAction.OnActionEvent(pageGridA_OnAction);
                        break;

					
                    case "ModbusStatistics":			
						DiagPageGrid pageGridMod = new DiagPageGrid();
						exList1.AddPage(pageGridMod, this.itemList.Blocks[j].Name);
						string[] heads1 = { this.dictionary.Text("anton_sId_111028_105805"), 
								this.dictionary.Text("Peter_sId_510"), this.dictionary.Text("6451") };
						int[] cols1 = { 90, 80, 80 };
						pageGridMod.InitGrid(heads1, cols1);
					    break;

					
                    case "ModbusSensorStatistics":			
						DiagPageGrid pageGridModSense = new DiagPageGrid();
						exList1.AddPage(pageGridModSense, this.itemList.Blocks[j].Name);
						// This grid has two columns only, matching the two-element rows that
						// ServiceCallback writes for the sensor statistics.
						string[] heads11 = { this.dictionary.Text("Peter_sId_510"), this.dictionary.Text("6451") };
						int[] cols11 = { 125, 125 };
						pageGridModSense.InitGrid(heads11, cols11);
					    break;

					
                    case "NetStatistics":			
						DiagPageGrid pageGridNet = new DiagPageGrid();
						exList1.AddPage(pageGridNet, this.itemList.Blocks[j].Name);
						string[] heads2 = { this.dictionary.Text("peter_sId_265"), 
								this.dictionary.Text("3516"), this.dictionary.Text("Peter_sId_510") };
						int[] cols2 = { 80, 80, 80 };
						pageGridNet.InitGrid(heads2, cols2);
                        break;
					
                    case "NetStatisticsPM2":
                        // The DiagPageGridAction variable declared in the StatisticsPM2 case is
                        // reused here, since switch sections share one scope. This case only
                        // differs in its headers and its wider first column.
                        pageGridPlicsMobile = new DiagPageGridAction();
                        exList1.AddPage(pageGridPlicsMobile, this.itemList.Blocks[j].Name);
                        string[] headsPml2 = { this.dictionary.Text("peter_sId_265"),
                                this.dictionary.Text("3516"), this.dictionary.Text("Peter_sId_510") };
                        int[] colsPm2 = { 220, 80, 80 };
                        pageGridPlicsMobile.InitGrid(headsPml2, colsPm2, itemList.Blocks[j].ContentType,dictionary.Text("Anton_sId_160309_091553"));
                        pageGridPlicsMobile.OnAction += new DiagPageGridAction.OnActionEvent(pageGridA_OnAction);
                        break;
                        
                    
                    case "EventLog":
					case "SystemFiles":
                        // Log and file blocks get no page, only expand icon type 2.
                        // ServiceCallback does nothing for EventLog.
                        item.ExpandIconType = 2;
                        item.ShowExpandIcon = true;
					    break;
				
					case "SignalValue":
						DiagPageSignal pageZeitV = new DiagPageSignal();
						exList1.AddPage(pageZeitV, this.itemList.Blocks[j].Name);
					    break;
                }
            }
			// The first entry is selected before the layout is computed, because
			// SelectedPageHeight below depends on which page is shown.
			exList1.ShowItems(); 
            exList1.SelectItem(0);

            // Minimalsize berechnen
            Size size = MinimalSize;
            // Example: with the list at Top 48 and a selected page 200 high, the event-log button
            // goes to 278 and the reset button to 278 + 24 + 12 = 314.
            int h = this.exList1.Top + this.exList1.SelectedPageHeight;
            buttonFiles.Top  = h + 30;
            this.buttonStatistikReset.Top = this.buttonFiles.Top + this.buttonFiles.Height + 12;
            
            // The minimum height uses the list's MinimalHeight rather than the selected page
            // height. With Top 48 and MinimalHeight 250 it is 48 + 250 + 24 + 40 = 362, and the
            // width is fixed at 550.
            h = exList1.Top + exList1.MinimalHeight;

            size.Height = h + buttonFiles.Height + 40;
            size.Width = 550;
            this.MinimalSize = size;

			return true;	
		}


		#endregion

		#region set online data	
		/// <summary>
		/// aktualisiert die Online Werte
		/// </summary>
		/// <param name="messageType">Nachrichtenart
		/// 1 = Zyklische onlineDaten
		/// 2 = Antwortdaten für Schreibanforderung</param>
		/// <param name="messageData">Daten der Nachricht</param>
		public override string ServiceCallback(string messageType, CommServiceResult messageData) {
            // Only dynamicValues jobs are handled. Any other job returns "1" at once, so it
            // neither updates the page nor re-sends the additional diagnosis request at the end.
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString()) return "1";

		    XmlElement e, status_el, block;
            // Every lookup below runs XPath against this element. Block and item Names are used
            // directly as relative paths, so they must match the XML element names.
            XmlElement gr = ((CsrDynValues)messageData.SpecificData).GetDynValues();

			DtmMethodsBase baseLib = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
        	// The as-cast yields null when the library is not a MetScanPrMethods. Only the
        	// MeasLoop case uses lib.
        	MetScanPrMethods lib = baseLib as MetScanPrMethods;

            // The null check sits in the loop condition, so a page built without a block list
            // ignores callbacks.
            for (int j = 0; this.itemList != null && j < this.itemList.Blocks.Count; j++) {
                MvItemInfoList block1 = this.itemList.Blocks[j];
                blockNo = block1.ItemNo;
                // Each block gets its own argument object carrying its ItemNo, so status texts and
                // icons are resolved per block.
                DtmMethodArgument args = new DtmMethodArgument(this.onlineData, this.context,dictionary, blockNo);                
			    // The entry is found by the same Name used in AddInitialisation. A block with no
			    // entry yields null.
			    DiagListItemSensorStatus item = (DiagListItemSensorStatus)exList1.GetListItem(block1.Name);


                switch (block1.ContentType) {
                    case "DeviceStatus":
                        block = (XmlElement)gr.SelectSingleNode(block1.Name);
                        if (block != null) {                        
                            // The icon index and the status text both come from the block
                            // element's raw valueStr. The text is looked up even when valueStr is
                            // empty.
                            item.Symbol = (int)baseLib.GetNamurStatusIconIndex(
                                args, block.GetAttribute("valueStr"));
                            string txt = baseLib.GetStatusText(args, 
                                DtmMethodsBase.IntParse(block.GetAttribute("valueStr")));
                            // "0" clears the tooltip. Any other non-empty value shows the
                            // formatted value and the status text, for example "valueStrFm: text".
                            // An empty valueStr clears both tooltip and error text.
                            if (block.GetAttribute("valueStr") != "") {
								// /SENSORSTATUS/valueStr='0' Geraete Status = OK
				                if (block.GetAttribute("valueStr") == "0") item.SymbolTooltip = "";
                                else item.SymbolTooltip = block.GetAttribute("valueStrFm") + ": " + txt;
                            } else {
                                item.SymbolTooltip = "";
                                item.ErrorText = "";
                            }
                        }

                        // Rows are addressed by item index i, which matches the order in which
                        // AddInitialisation filled the table.
                        DiagPageTableSg2 pageTab0 = (DiagPageTableSg2)
                                    exList1.pageItems.GetItemByID(block1.Name);
                        for (int i = 0; i < block1.Items.Count; i++) {
                            MvItemInfo item1 = block1.Items[i];
                            if (item1.ContentType == "Variable") {
                                InstanceVariable var;
                                // An item without a BlockType is looked up by name only. Otherwise
                                // its block type and number narrow the lookup.
                                if (item1.BlockType == "")
                                    var = onlineData.GetVariable(item1.Name);
                                else
                                    var = onlineData.GetVariable(item1.Name, item1.BlockType, item1.BlockNo);
                                // The parameter description is looked up by the item's name and
                                // passed to the formatter along with the variable, so the value is
                                // shown in device-formatted form.
                                Parameter par = paramList.Items.GetItemByName(item1.Name);
                                if (var != null)
                                    pageTab0.SetValue(i, DocumentationUtil.FormattedVariableValue(var, context, devData, par, dictionary, item1.BlockNo, item1.BlockType));
                                else
                                    pageTab0.SetValue(i, "---");
                                    
                            }
                            // Status rows show "valueStrFm: status text". They show "---" when the
                            // element is missing or its valueStr is empty.
                            if (item1.ContentType == "Status") {                            
                                block = (XmlElement)gr.SelectSingleNode(item1.Name);
                                if (block != null) {                                
                                    if (block.GetAttribute("valueStr") != "") {
                                       string txt = baseLib.GetStatusText(args, 
                                            DtmMethodsBase.IntParse(block.GetAttribute("valueStr")));
                                       pageTab0.SetValue(i, block.GetAttribute("valueStrFm") + ": " + txt);
                                    } else {
                                        pageTab0.SetValue(i, "---");
                                    }

                                } else pageTab0.SetValue(i, "---");

                            }

                            if (item1.ContentType == "Value") {                            
                                block = (XmlElement)gr.SelectSingleNode(item1.Name);
                                if (block != null) {
                                    // A Battery_Load element whose formatted value is "-1" hides
                                    // its row instead of showing a value. The row is not made
                                    // visible again here when the value changes later.
                                    if(block.Name == "Battery_Load" && block.GetAttribute("valueStrFm") == "-1")
                                        pageTab0.SetVisible(i, false);
                                    else
                                        pageTab0.SetValue(i, block.GetAttribute("valueStrFm"));


                                } else pageTab0.SetValue(i, "---");

                            }
                            // Const rows show the fixed text from the block definition on each
                            // callback.
                            if (item1.ContentType == "Const") {                            
                                pageTab0.SetValue(i, item1.ValueText);

                            }
                        }

                        break;

                    case "MeasLoop":
                        // The MeasLoop case needs its list entry for the symbol. Without one, the
                        // whole block, its table included, is skipped.
                        if (item == null) break;

                        e = (XmlElement)gr.SelectSingleNode(block1.Name);                        
                        
                        if (e != null) {
                            status_el = (XmlElement)e.SelectSingleNode("MstSTATUS");
                            if (status_el != null) {
                                // The starting symbol comes from the measuring-point status
                                // element MstSTATUS inside the block.
                                int mstStatusIndex = (int)baseLib.GetNamurStatusIconIndex(args, status_el.GetAttribute("valueStr"));
                                XmlElement sensorStatus_el = (XmlElement)e.SelectSingleNode("SensorSTATUS");
                                
                                if (sensorStatus_el != null) {
                                    int sensorStatus = DtmMethodsBase.IntParse(sensorStatus_el.GetAttribute("valueStr"));
                                    int metStatus = lib.NamurStatusNoToMET(sensorStatus);
                                    // Messstellenstatus kann höher sein, als Sensorstatus(-> tempstatus)
                                    if (lib.NamurStatusCompareMet(mstStatusIndex, metStatus)) {
                                        if (status_el.GetAttribute("valueStr") != "0") {
                                            item.SymbolTooltip = status_el.GetAttribute("valueStrFm") + " " + 
                                                    baseLib.GetStatusText(args, DtmMethodsBase.IntParse(status_el.GetAttribute("valueStr")));
                                        } else {
                                            item.SymbolTooltip = "";
                                        }
                                    // Messstellenstatus kleiner, als Sensorstatus(-> tempstatus), Texte austauschen
                                    } else {
                                        mstStatusIndex = metStatus;
                                        if (sensorStatus != 0) item.SymbolTooltip = baseLib.NamurStatusText(args, sensorStatus_el.GetAttribute("valueStr"));
                                        else item.SymbolTooltip = "";
                                    }
                                }
                                // If SensorSTATUS is missing, the MstSTATUS index is used
                                // unchanged and the tooltip is left as it was.
                                item.Symbol = mstStatusIndex;
                            } else {					
                                item.ErrorText = "";
                                item.Symbol = 0;
                                item.SymbolTooltip = "";
                            }
                        } else {
                            // A missing block element resets the entry to symbol 0 with empty
                            // texts, so a stale warning does not stay on screen.
                            item.ErrorText = "";
                            item.Symbol = 0;
                            item.SymbolTooltip = "";
                        }
                        DiagPageTableSg2 pageTab = (DiagPageTableSg2)
                                    exList1.pageItems.GetItemByID(block1.Name);
						for (int i = 0; i < block1.Items.Count; i++) {
                            MvItemInfo item1 = block1.Items[i];
                            if (item1.ContentType == "Variable") {
	                            // Unlike DeviceStatus, variables here are always looked up with
	                            // block type and number, through the argument's variable set, and
	                            // shown as the raw ValueStr.
	                            InstanceVariable var = args.Variables.GetVariable(item1.Name, item1.BlockType, item1.BlockNo);
							    if (var != null)
								    pageTab.SetValue(i, var.ValueStr);
							    else
								    pageTab.SetValue(i, "---");
                            } else if (item1.ContentType == "Const") {
                                pageTab.SetValue(i, item1.ValueText);
                            } else if (item1.ContentType == "Value") {
                                block = (XmlElement)(gr.SelectSingleNode(item1.Name));
                                if (block != null) {
                                    // Value rows in this block add the unit, for example "12.5"
                                    // and "m" give "12.5 m".
                                    pageTab.SetValue(i, block.GetAttribute("valueStrFm") + " " +block.GetAttribute("unitStr"));
                                } else pageTab.SetValue(i, "---");
                            } else if (item1.ContentType ==  "SensorSTATUS") {
                                block = (XmlElement)gr.SelectSingleNode(item1.Name);
                                if (block != null) {                                
                                    // When the NAMUR text is empty, dictionary entry "5" is shown
                                    // instead, so the row is never blank.
                                    string txt = lib.NamurStatusText(args,block.GetAttribute("valueStr"));
                                    if (txt != "") pageTab.SetValue(i, txt); 
                                    else pageTab.SetValue(i, dictionary.Text("5"));                                    
                                } else pageTab.SetValue(i, "---");

							} else {
                                // Any other item type is treated as a status code and shown as
                                // "valueStrFm: status text".
                                block = (XmlElement)gr.SelectSingleNode(item1.Name);
                                if (block != null) {
                                    string txt = baseLib.GetStatusText(args, 
                                            DtmMethodsBase.IntParse(block.GetAttribute("valueStr")));
									pageTab.SetValue(i, block.GetAttribute("valueStrFm") + ": " + txt);                                    
                                } else pageTab.SetValue(i, "---");                            
                            }
                        }
                        break;
				
					case "MeasLoops":
						DiagPageTableSg2 pageTab1 = (DiagPageTableSg2)
                                    exList1.pageItems.GetItemByID(block1.Name);
						// The symbol restarts at 0 and each non-zero status overwrites it, so the
						// last non-zero item wins. Example: statuses 0, 4, 2 in item order leave
						// the icon for 2. An empty valueStr resets the symbol to 0, clearing
						// anything set by earlier items.
						item.Symbol = 0;
						for (int c = 0; c < block1.Items.Count; c++) {
                            MvItemInfo item1 = block1.Items[c];
                            block = (XmlElement)gr.SelectSingleNode(item1.Name);                        
							if (block != null) {
                                if (block.GetAttribute("valueStr") != ""){
                                    string txt = baseLib.GetStatusText(args, 
                                            DtmMethodsBase.IntParse(block.GetAttribute("valueStr")));
                                    pageTab1.SetValue(c, block.GetAttribute("valueStrFm") + ": " + txt);
                                    if (block.GetAttribute("valueStr")!= "0")
                                        item.Symbol = (int)baseLib.GetNamurStatusIconIndex(
                                            args, block.GetAttribute("valueStr"));
							    } else {
								    item.Symbol = 0;
								    item.SymbolTooltip = "";
								    item.ErrorText = "";
							    }
						    } else
								pageTab1.SetValue(c, "---");
						}
					    break;

					case "Relais":
						DiagPageTableSg2 pageTable = (DiagPageTableSg2)
                                    exList1.pageItems.GetItemByID(block1.Name);
						for (int i = 0; i < block1.Items.Count; i++) {
                            MvItemInfo item1 = block1.Items[i];
                            block = (XmlElement)gr.SelectSingleNode(item1.Name);
							if (block != null) {
								pageTable.SetValue(i, block.GetAttribute("valueStrFm"));
								// The colour is applied only when the attribute exists. Its
								// integer is read as a packed 32-bit ARGB value by Color.FromArgb.
								if (block.Attributes.GetNamedItem("foreColor") != null) {
									int color = DtmMethodsBase.IntParse(
										block.GetAttribute("foreColor"));
									pageTable.SetForeColor(i, Color.FromArgb(color));								
								}
							}else
								pageTable.SetValue(i, "---");
						}
					    break;

                    case "EventLog":
                        break;

					case "Statistics":
						DiagPageGrid pageGrid = (DiagPageGrid)exList1.pageItems.GetItemByID(block1.Name);
						// Each STATISTIK child of any top-level element becomes one grid row. Its
						// id comes from the parent's last three characters, for example parent
						// "SB_012" gives "012", then 12, then id "12". A parent name shorter than
						// three characters or ending in non-digits makes Substring or int.Parse
						// throw.
						foreach( XmlNode nd in gr.SelectNodes("*/STATISTIK") ) {
							int no = int.Parse(nd.ParentNode.Name.Substring(
											nd.ParentNode.Name.Length - 3));
							string id = no.ToString();
							// Only a value with exactly three '/'-separated parts fills the row,
							// and the first and third parts are shown. For example "5/9/1" shows
							// "5" and "1". Any other shape leaves "---" in both columns.
							string[] values1 = nd.Attributes.GetNamedItem("valueStr").Value.Split(new char[]{'/'});
							string[] newRow = { "", "---", "---" };
							newRow[0] = nd.Attributes.GetNamedItem("label").Value;
							// 3 Werte reif / max / min
							if (values1.Length == 3) {
								newRow[1] = values1[0];
								newRow[2] = values1[2];
							}
							pageGrid.SetRow(newRow, id);
						}
					    break;

                    case "StatisticsPM2":
                        // Statistik Plicsmobile 2
                        DiagPageGridAction pageGridPlicsMobile = (DiagPageGridAction)exList1.pageItems.GetItemByID(block1.Name);
                        // This repeats the Statistics parsing, with the same row ids and the same
                        // choice of parts, but writes to the action grid.
                        foreach (XmlNode nd in gr.SelectNodes("*/STATISTIK")) {
                            int no = int.Parse(nd.ParentNode.Name.Substring(
                                            nd.ParentNode.Name.Length - 3));
                            string id = no.ToString();
                            string[] values1 = nd.Attributes.GetNamedItem("valueStr").Value.Split(new char[] { '/' });
                            string[] newRow = { "", "---", "---" };
                            newRow[0] = nd.Attributes.GetNamedItem("label").Value;
                            // 3 Werte akt / min / max
                            if (values1.Length == 3) {
                                newRow[1] = values1[0];
                                newRow[2] = values1[2];
                            }
                            pageGridPlicsMobile.SetRow(newRow, id);
                        }
                        break;
					
                    case "NetStatistics":
						DiagPageGrid pageGridNet = (DiagPageGrid)exList1.pageItems.GetItemByID(block1.Name);
						// Each child of NET_STATISTIK becomes a row keyed by its own "id"
						// attribute. Here the first two of three parts are shown, for example
						// "12/3/0" shows "12" and "3".
						foreach( XmlNode nd in gr.SelectNodes("*/NET_STATISTIK/*") ) {
							string[] values1 = nd.Attributes.GetNamedItem("valueStr").Value.Split(new char[]{'/'});
							string[] newRow = { "---", "---", "---" };
							newRow[0] = nd.Attributes.GetNamedItem("label").Value;
							if (values1.Length == 3) {
                                
								newRow[1] = values1[0];
								newRow[2] = values1[1];
							}							
							pageGridNet.SetRow(newRow, nd.Attributes.GetNamedItem("id").Value);
						}
                        break;
					
                    case "NetStatisticsPM2":
                        pageGridPlicsMobile = (DiagPageGridAction)exList1.pageItems.GetItemByID(block1.Name);
                        // This repeats the NetStatistics parsing for the action grid. A node
                        // missing its valueStr, label or id attribute throws when its value is
                        // read.
                        foreach (XmlNode nd in gr.SelectNodes("*/NET_STATISTIK/*")) {
                            string[] values1 = nd.Attributes.GetNamedItem("valueStr").Value.Split(new char[] { '/' });
                            string[] newRow = { "---", "---", "---" };
                            newRow[0] = nd.Attributes.GetNamedItem("label").Value;
                            if (values1.Length == 3) {

                                newRow[1] = values1[0];
                                newRow[2] = values1[1];
                            }
                            pageGridPlicsMobile.SetRow(newRow, nd.Attributes.GetNamedItem("id").Value);
                        }
                        break;

					case "ModbusStatistics":
						// One row array is filled three times, for ASCII, RTU and Levelmaster.
						// Each row takes its correct and failed counts from fixed paths under
						// SB_001, and its row id equals its label.
						string[] newRowsb0 = { "---", "---", "---" };
						DiagPageGrid pageGridModSB0 = (DiagPageGrid)exList1.pageItems.GetItemByID(block1.Name);
						// Modbus ASCII
						newRowsb0[0] = "Modbus ASCII";
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_ASCII_CORRECT"));
						newRowsb0[1] = e.Attributes.GetNamedItem("valueStr").Value;
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_ASCII_FAILED"));
						newRowsb0[2] = e.Attributes.GetNamedItem("valueStr").Value;
						pageGridModSB0.SetRow(newRowsb0, "Modbus ASCII");
						// Modbus RTU
						newRowsb0[0] = "Modbus RTU";
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_RTU_CORRECT"));
						newRowsb0[1] = e.Attributes.GetNamedItem("valueStr").Value;
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/MODBUS_RTU_FAILED"));
						newRowsb0[2] = e.Attributes.GetNamedItem("valueStr").Value;
						pageGridModSB0.SetRow(newRowsb0, "Modbus RTU");
						// Levelmaster 
						newRowsb0[0] = "Levelmaster";
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/LEVELMASTER_CORRECT"));
						newRowsb0[1] = e.Attributes.GetNamedItem("valueStr").Value;
						e = (XmlElement)(gr.SelectSingleNode("SB_001/MODBUS_STATISTIK/LEVELMASTER_FAILED"));
						newRowsb0[2] = e.Attributes.GetNamedItem("valueStr").Value;
						pageGridModSB0.SetRow(newRowsb0, "Levelmaster");
					    break;

					case "ModbusSensorStatistics":
						string[] values3sb0;
						string[] newRow3sb0 = { "---", "---" };
						DiagPageGrid pageGridModSenseSB0 = (DiagPageGrid)exList1.pageItems.GetItemByID(block1.Name);
						// Sensor
						e = (XmlElement)(gr.SelectSingleNode("SB_001/SENSOR_STATISTIK"));
						// Only a value with exactly three parts is used, and parts two and three
						// fill the two columns: "a/b/c" shows "b" and "c". Otherwise both stay
						// "---".
						values3sb0 = e.Attributes.GetNamedItem("valueStr").Value.Split(new char[]{'/'});
						
						if (values3sb0.Length == 3) {
							newRow3sb0[0] = values3sb0[1];
							newRow3sb0[1] = values3sb0[2];
						}						
						pageGridModSenseSB0.SetRow(newRow3sb0, "StatistikSensor");
					    break;

                    case "NetworkInfo":
                    case "NetInfo":
                    case "NetInfoPM2":
                        DiagPageTableSg2 pageTab2 = (DiagPageTableSg2)
                                    exList1.pageItems.GetItemByID(block1.Name);                        
                        XmlElement elem;
                        for (int i = 0; i < block1.Items.Count; i++) {
                            MvItemInfo item1 = block1.Items[i];
                            elem = (XmlElement)gr.SelectSingleNode(item1.Name);
                            if (elem != null) {
                                // For NetInfoPM2 only, the first item's raw valueStr also sets the
                                // entry's signal-strength icon through the Plicsmobile2Functions
                                // library.
                                if (i == 0 && block1.ContentType == "NetInfoPM2") {
                                    Plicsmobile2Functions lib2 = baseLib as Plicsmobile2Functions;
                                    item.Symbol = (int)lib2.GetSignalStrengthIndex(elem.GetAttribute("valueStr"));
                                }
                                    
                                // Every present element shows its formatted value and, if it has a
                                // "foreColor" attribute, that colour. A missing element shows
                                // "---".
                                pageTab2.SetValue(i, elem.GetAttribute("valueStrFm"));
                                if (elem.Attributes.GetNamedItem("foreColor") != null) {
                                    int color = DtmMethodsBase.IntParse(elem.GetAttribute("foreColor"));
                                    pageTab2.SetForeColor(i, Color.FromArgb(color));
                                }
                            } else {
                                pageTab2.SetValue(i, "---");
                            }
                        }
                        break;

                    case "SignalValue":
                        DiagPageSignal pageVar = (DiagPageSignal)exList1.pageItems.GetItemByID(block1.Name);
                        status_el = (XmlElement)gr.SelectSingleNode(block1.Name);
                        // The signal value and the "status" attribute are read from the block
                        // element itself. Status "0" marks the value valid and shows it plus its
                        // unit in the entry's error text. Any other status passes it as invalid
                        // and shows "---".
                        int zeit = DtmMethodsBase.IntParse(status_el.GetAttribute("valueStr"));
                        if (status_el.GetAttribute("status") == "0") {
                            pageVar.SetSignalValue(zeit, true);
                            item.ErrorText = zeit.ToString() + status_el.GetAttribute("unitStr");
                        } else {
                            // Counter -1 Problem
                            pageVar.SetSignalValue(zeit, false);
                            item.ErrorText = "---";
                        }
                        break;
                }
            }
				// Zusatz-Diagnose öffnen
			// when this page has been disposed then the DTM must send a CloseAdditionalDiagnosis in release-code to reset the status for update zyklic
            base.DoActions("SetCommJobData", "<AdditionalDiagnosisInfo enabled=\"1\"/>");

			return "1";
        }
		#endregion

		#region OnLanguageChanged
		/// <summary>
		/// Sprache ändern
		/// </summary>
		/// <param name="dictionary">das aktuelle Sprachobjekt</param>
		public override void OnLanguageChanged(TextProvider dictionary) {
			// The base call runs first so that the rebuild below reads its texts through the
			// updated dictionary.
			base.OnLanguageChanged(dictionary);

			// A full rebuild is needed because every label, header and button text is set in
			// AddInitialisation.
			AddInitialisation();
		}
		#endregion

		#region RefreshPage
		public override void OnOnlineStateChanged() {
			// Rebuilding re-creates the tables with the current communication state, which
			// InitTable receives from the context.
			AddInitialisation();
		}

		public override void OnParameterChanged() {
			AddInitialisation();
		}

        public override void Release() {
            // This turns off the additional diagnosis data that ServiceCallback turns on, so
            // cyclic updates go back to their normal content.
            base.DoActions("SetCommJobData", "<AdditionalDiagnosisInfo enabled=\"0\"/>");
        }

		#endregion

		#region Events
        private void buttonFiles_Click(object sender, EventArgs e) {
            // This starts an assistant through the base action mechanism. The page does not show
            // the files itself.
            base.DoActions("StartAssistent", "StartMetDiagFilesAssistent");
        }

        private void pageTab2_OnAction(string tableId, string actionId) {
            DtmMethodsBase lib = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);
            int signalQuality = 0;

            // The number after the prefix is parsed and the id is cut back to the prefix so a
            // single case can handle every relay. For example "ResetRelaisStatistic_3" gives 3,
            // and the reset code becomes "1503".
            if (actionId.StartsWith("ResetRelaisStatistic_")) {
                signalQuality = int.Parse(actionId.Split(new char[] { '_' })[1]);
                actionId = "ResetRelaisStatistic_";
            }
            switch (actionId) {
                case "ResetRelaisStatistic_":
                    string resetInfo = "";

                    // An empty result from the library means nothing is offered for that code, so
                    // no question is shown and nothing is reset.
                    resetInfo = lib.ResetInformationXml((signalQuality + 1500).ToString(), context);
                    if (resetInfo == "") return;

                    string question = lib.ResetQuestionText(resetInfo, devData, dictionary, context);

                    // The reset is sent only after a Yes in the question box, and it uses the same
                    // reset XML that produced the question text.
                    DialogResult res = this.context.SpecificFunctionContext.FdtQuestionBox(
                        question, MessageBoxButtons.YesNo);
                    if (res == DialogResult.Yes) {
                        base.DoActions("Reset", resetInfo);
                    }                    
                    
                    break;
            }
        }

        /// <summary>
        /// The cases match the ContentType strings that AddInitialisation passed to InitGrid for
        /// the two action grids, and each maps to a fixed reset code. Both follow the same
        /// ask-then-reset sequence as the relay reset.
        /// </summary>
        private void pageGridA_OnAction(string tableId, string actionId) {
            DtmMethodsBase lib = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);

            switch (actionId) {
                case "StatisticsPM2":
                // Statistik Plicsmobile 2
                    string resetInfo = "";                    

                    resetInfo = lib.ResetInformationXml(23.ToString(), context);
                    if (resetInfo == "") return;
                    
                    string question = lib.ResetQuestionText(resetInfo, devData, dictionary, context);

                    DialogResult res = this.context.SpecificFunctionContext.FdtQuestionBox(
                        question, MessageBoxButtons.YesNo);
                    if (res == DialogResult.Yes) {
                        base.DoActions("Reset", resetInfo);
                    }
                    break;              
                case "NetStatisticsPM2":
                    string resetInfo2 = "";                    
                    resetInfo2 = lib.ResetInformationXml(26.ToString(), context);
                    if (resetInfo2 == "") return;

                    string question2 = lib.ResetQuestionText(resetInfo2, devData, dictionary, context);

                    DialogResult res2 = this.context.SpecificFunctionContext.FdtQuestionBox(
                        question2, MessageBoxButtons.YesNo);
                    if (res2 == DialogResult.Yes) {
                        base.DoActions("Reset", resetInfo2);
                    }
                    break;
                default:
                    break;
            }
        }

		private void exList_ItemClick(object sender, string actionId) {
			// Selecting another entry changes the shown page height, so both buttons are moved
			// with the same formula that AddInitialisation uses, keeping them just below the page.
			int h = this.exList1.Top + this.exList1.SelectedPageHeight;
            this.buttonFiles.Top = h + 30;
            this.buttonStatistikReset.Top = this.buttonFiles.Top + this.buttonFiles.Height + 12;
		}	
		#endregion

    }
}
