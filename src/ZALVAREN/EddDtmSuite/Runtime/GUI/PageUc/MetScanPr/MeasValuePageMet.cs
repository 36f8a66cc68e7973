/*
 * Builds a measured-value page from a block list that the device's function set returns, then
 * fills it from dynamic-value XML messages. AddInitialisation asks the "MeasValuePageList"
 * function for blocks. For each block it adds a list entry to exList1 and picks a detail page by
 * the block's ContentType. ServiceCallback later walks the same mwList and finds each list entry
 * and page by block Name, so initialisation must run before dynamic values arrive. Language,
 * parameter and online-state changes rerun the whole build, and table-page actions lead to a
 * confirmed reset request.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// The page keeps the block list and online variable set from its last build in fields, because
	/// ServiceCallback reads both on every dynamic-values message.
	/// </summary>
	public class MeasValuePageMet : SpecialPage
	{
        /// <summary>
        /// Block description from the last build. Each block's Name is the key for both its list
        /// entry and its page inside exList1.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MvItemInfoList mwList;

        private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList exList1;
        /// <summary>
        /// Online variable set from GetOnlineDeviceData. It goes into every DtmMethodArgument built
        /// here and in ServiceCallback.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables onlineData;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Label lblHeader;

        public MeasValuePageMet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, not when called from a
			// finaliser.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Sets up the fixed layout. lblHeader's text here is only a placeholder, because
		/// AddInitialisation replaces it with a dictionary text.
		/// </summary>
		private void InitializeComponent()
		{
			this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
            this.lblHeader = new Label();
            this.SuspendLayout();

            // 
            // exList1
            // 
            this.exList1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)
            | AnchorStyles.Left);
            this.exList1.ListWidth = 300;
            this.exList1.Location = new Point(12, 42);
            this.exList1.Name = "exList1";
            this.exList1.ShowPageLeft = false;
            this.exList1.Size = new Size(492, 246);
            this.exList1.TabIndex = 23;

            // lblHeader 
            //
            this.lblHeader.AutoSize = true;
            this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(6, 6);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(62, 18);
            this.lblHeader.TabIndex = 30;
            this.lblHeader.Text = "Messwert";

			this.BackColor = System.Drawing.Color.White;

            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.exList1);
			this.Name = "MeasValuePageMet";
			this.ResumeLayout(false);
		}

        /// <summary>
        /// Rebuilds the list from the current device data and dictionary, and returns true on every
        /// path that finishes. ClearItems runs first, so each rerun from the change handlers starts
        /// from an emptied list.
        /// </summary>
        protected override bool AddInitialisation()
        {
            setHelpId(this.Controls);

            DtmMethodsBase funcs;
            funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // onlineData is refreshed before the block list is requested, because the request
            // argument carries it.
            onlineData = GetOnlineDeviceData();

            this.lblHeader.Text = dictionary.Text("2001");	//Messwert

            exList1.ClearItems();
            exList1.ListWidth = 300;
            MesswertSensorListItem listItem = new MesswertSensorListItem();

            // The request uses item number 0. The returned object is read as an MvItemInfoList
            // whose Blocks each carry Name, Label, ContentType and Items.
            mwList = (funcs.InvokeFunction("MeasValuePageList", 
                new DtmMethodArgument(onlineData, context, dictionary, 0), "") 
                as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MvItemInfoList);

            for (int listNo = 0; listNo < mwList.Blocks.Count; listNo++)
            {
              listItem = new MesswertSensorListItem();
              // The entry is registered under the block Name, which lets ServiceCallback find it
              // again with GetListItem.
              exList1.AddItem(listItem, mwList.Blocks[listNo].Name);

              listItem.LabelText = mwList.Blocks[listNo].Label;
              // "---" stays visible until the first dynamic-values message. Blocks whose
              // ContentType matches no case below keep it and get no page.
              listItem.CurrentValue = "---";
              listItem.Unit = "";

              switch (mwList.Blocks[listNo].ContentType)
              {
                case "All":
                  // For "All" blocks the list entry shows no value text, because the values go to
                  // the percent bars of the page instead.
                  listItem.CurrentValue = "";
                  MesswertPageMet pageAll = new MesswertPageMet(context.DeviceTypeId, dictionary);
                  exList1.AddPage(pageAll, mwList.Blocks[listNo].Name);
                  // Label positions follow item order. ServiceCallback fills its value and status
                  // arrays in the same order, so bar i always belongs to item i.
                  string[] labels = new string[mwList.Blocks[listNo].Items.Count];
                  for (int itemNo = 0; itemNo < mwList.Blocks[listNo].Items.Count; itemNo++)
                  {
                    labels[itemNo] = mwList.Blocks[listNo].Items[itemNo].Label;
                  }
                  pageAll.Init(labels);                  
                  break;

                case "MeasLoop":
                  DiagPageTableSg pageMeasLoop = new DiagPageTableSg();
                  exList1.AddPage(pageMeasLoop, mwList.Blocks[listNo].Name);
                  // The table gets one row per item. Row index equals itemNo, which later SetValue
                  // calls rely on.
                  pageMeasLoop.InitTable(mwList.Blocks[listNo].Items.Count);
                  for (int itemNo = 0; itemNo < mwList.Blocks[listNo].Items.Count; itemNo++)
                  {
                    MvItemInfoList itemInfo = mwList.Blocks[listNo].Items[itemNo];
                    pageMeasLoop.SetValue(itemNo, itemInfo.Label, "---");
                  }
                  break;

                case "Relais":
                case "Current":
                case "PLS":
                case "DigitalInput":
                case "Totalizer":
                case "DisplayViews":
                  DiagPageTableSg2 pageTab = new DiagPageTableSg2(this.dictionary);
                  this.exList1.AddPage(pageTab, mwList.Blocks[listNo].Name);
                  // The table receives the whole block and the CommunicationPossible flag.
                  pageTab.InitTable(mwList.Blocks[listNo], base.context.CommunicationPossible);

                  // Actions raised by this table page are handled by pageTab_OnAction.
                  pageTab.OnAction += new DiagPageTableSg2.OnActionEvent(this.pageTab_OnAction); 

                  for (int itemNo = 0; itemNo < mwList.Blocks[listNo].Items.Count; itemNo++)
                  {
                    MvItemInfoList itemInfo = mwList.Blocks[listNo].Items[itemNo];
                    pageTab.SetValue(itemNo, itemInfo.Label, "---");
                  }

                  break;

                case "Modbus":
                  listItem.LabelText = mwList.Blocks[listNo].Label;
                  listItem.CurrentValue = "---";
                  listItem.Unit = "";

                  MesswertPagePicture pageModbus = new MesswertPagePicture();
                  exList1.AddPage(pageModbus, mwList.Blocks[listNo].Name);
                  // Modbus blocks show only a fixed picture from the DTM folder. Their value
                  // appears in the list entry alone.
                  pageModbus.ShowPicture(Path.Combine(context.DtmPath, PictureNames.MODBUS_VALUE));
                  break;
              }
            }

            exList1.ShowItems();
            // The first entry is selected, so one page is visible after each rebuild.
            exList1.SelectItem(0);

            Size size = this.MinimalSize;
            // Only the height is changed, to the list's top plus its minimal height. For example,
            // Top 42 and MinimalHeight 200 give 242, and the width stays as before.
            size.Height = exList1.Top + exList1.MinimalHeight;
            this.MinimalSize = size;
            
            return true;
        }

        /// <summary>
        /// Entgegennahme von Nachrichten (Message-Service)
        /// </summary>
        /// <param name="messageType">Name des Service</param>
        /// <param name="messageData">Datenstruktur für den Service</param>
        /// <returns>Bearbeitungsergebnis</returns>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
            XmlElement messageStructure;                //Datenstruktur beim Senden einer Nachricht an den Parameter-Dialog
            MetScanPrMethods funcs;
                       
            // Only dynamicValues jobs are handled. Every path, handled or not, returns "1".
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString()) return "1";

            //Standardablauf und PLU-Ablauf
            messageStructure = (messageData.SpecificData as CsrDynValues).GetDynValues();       //Datenstruktur des Services

            // Cast to MetScanPrMethods because the MeasLoop path needs its status-conversion and
            // display-selection methods.
            funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

            for (int listNo = 0; listNo < mwList.Blocks.Count; listNo++)
            {
              MvItemInfoList item = mwList.Blocks[listNo];
              // The block's ItemNo becomes the block number, both for this block's function
              // argument and for the block-index lookup further down.
              blockNo = item.ItemNo;
              DtmMethodArgument argsFunc = new DtmMethodArgument(onlineData, context, dictionary, blockNo);
              // This is null when no entry with that name exists or it is another type. The
              // MeasLoop, Relais-group and Modbus paths then skip their work.
              MesswertSensorListItem bargraph = this.exList1.GetListItem(item.Name) as MesswertSensorListItem;

              switch (item.ContentType)
              {
                case "All":
                  // Items without a matching node keep 0 and false, so their bars show zero and a
                  // false status.
                  double[] values = new double[item.Items.Count];
                  bool[] status = new bool[item.Items.Count];
                  for (int itemNo = 0; itemNo < item.Items.Count; itemNo++)
                  {
                    XmlElement node = messageStructure.SelectSingleNode(item.Items[itemNo].Name) as XmlElement;
                    if (node != null)
                    {
                      values[itemNo] = DtmMethodsBase.DoubleParse(node.GetAttribute("valueStr"));
                      // Status counts as true only when the attribute is exactly "0".
                      status[itemNo] = (node.GetAttribute("status") == "0");
                    }
                  }
                  MesswertPageMet pageAll = exList1.pageItems.GetItemByID(item.Name) as MesswertPageMet;
                  pageAll.SetPercentBarValues(values);
                  pageAll.SetPercentBarStatus(status);
                  break;

                case "MeasLoop":
                  if (bargraph != null)
                  {                                          
                    XmlElement node = messageStructure.SelectSingleNode(item.Name) as XmlElement;
                    if (node != null)
                    {
						// MW_linproz is the default. The switch overrides it only for the listed
						// codes, and codes 4, 5, 6, 8, 9 or any other code keep MW_linproz. For
						// example, selection 7 reads MW_phys.
						XmlElement node2 = node.SelectSingleNode("MW_linproz") as XmlElement;

						switch (funcs.GetSelectedDisplayValueForMst(argsFunc))
						{
							case 0: // MW_phys
							case 7: // MW_phys_end1
							case 10: // MW_phys_end2
							node2 = node.SelectSingleNode("MW_phys") as XmlElement;
								break;
							case 1: // MW_proz
							node2 = node.SelectSingleNode("MW_proz") as XmlElement;
								break;
							case 2: // MW_linproz
							node2 = node.SelectSingleNode("MW_linproz") as XmlElement;
								break;
							case 3: // MW_skal
							node2 = node.SelectSingleNode("MW_skal") as XmlElement;
								break;
							case 1000: // MW_schalt
							node2 = node.SelectSingleNode("MW_schalt") as XmlElement;
							break;
							case 4: // Tiefpassfilter
								break;
							case 5: // Dämpfung AutoModus
								break;
							case 6: // Dämpfung HandModus
								break;
							case 8: // MW_Primar
								break;
							case 9: // MW_Volume
								break;
						}

						// Without an MstSTATUS child, value, unit, symbol and tooltip are all
						// cleared.
						XmlElement node3 = node.SelectSingleNode("MstSTATUS") as XmlElement;
                      if (node3 != null)
                      {
                        //Icon-Index für Anzeige
                        int iconIndex = (int)funcs.GetNamurStatusIconIndex(argsFunc, node3.GetAttribute("valueStr"));
                        //Icon-Index vom Sensor Status holen
						XmlElement node4 = node.SelectSingleNode("SensorSTATUS") as XmlElement;
                        // With SensorSTATUS present, its value is converted by NamurStatusNoToMET
                        // and compared with the MstSTATUS icon index. Without it, symbol and
                        // tooltip keep their values from the previous message, while value and
                        // unit are still updated below.
                        if (node4 != null)
                        {
                          //Status konvertieren Namur nach MET
                          int sensorStatus = DtmMethodsBase.IntParse(node4.GetAttribute("valueStr"));
                          int iconIndex2 = funcs.NamurStatusNoToMET(sensorStatus);
                          //MET-Status vergleichen
                          bool statusIdent = funcs.NamurStatusCompareMet(iconIndex, iconIndex2);
                          if (statusIdent == true)
                            {
                              // When both statuses agree, a nonzero MstSTATUS sets its icon plus a
                              // tooltip made of the formatted value and the status text. A value
                              // of "0" clears both.
                              if (node3.GetAttribute("valueStr") != "0")
                              {
                                bargraph.Symbol = iconIndex;
                                bargraph.SymbolTooltip = node3.GetAttribute("valueStrFm") + " " + funcs.GetStatusText(argsFunc, DtmMethodsBase.IntParse(node3.GetAttribute("valueStr")));
                              }
                              else
                              {
                                bargraph.Symbol = 0;
                                bargraph.SymbolTooltip = "";
                              }
                            }
                            else
                            { 
                              // When the statuses differ, the sensor-derived index and its Namur
                              // text take over, or both are cleared when the sensor status is 0.
                              iconIndex = iconIndex2;
                              if (sensorStatus != 0)
                              {
                                bargraph.SymbolTooltip = funcs.NamurStatusText(argsFunc, node4.GetAttribute("valueStr"));
                                bargraph.Symbol = iconIndex;
                              }
                              else
                              {
                                bargraph.SymbolTooltip = "";
                                bargraph.Symbol = 0;
                              }
                            }
                          }
                        // Value and unit come from the node chosen by the display-selection
                        // switch.
                        bargraph.CurrentValue = node2.GetAttribute("valueStrFm");
                        bargraph.Unit = node2.GetAttribute("unitStr");
                      }
                      else
                      {
                        bargraph.Unit = "";
                        bargraph.CurrentValue = "";
                        bargraph.Symbol = 0;
                        bargraph.SymbolTooltip = "";
                      }
                    }
                    else
                    {
                      bargraph.Unit = "";
                      bargraph.CurrentValue = "";
                      bargraph.Symbol = 0;
                      bargraph.SymbolTooltip = "";
                    }

                    // The table rows are refreshed whenever the list entry exists, even when the
                    // block node was missing.
                    DiagPageTableSg pageMeasLoop = this.exList1.pageItems.GetItemByID(item.Name) as DiagPageTableSg;
                    for (int itemNo = 0; itemNo < item.Items.Count; itemNo++)
                    {            
                      MvItemInfoList itemInfo = item.Items[itemNo];
                      // A row value has one of three sources: an instance variable, a constant
                      // text from the block list, or an XML node named after the item.
                      if (itemInfo.ContentType == "Variable")
                      {
                        // Den Blocknummer-Index aus der ItemNo errechnen
                        int blockIndex = funcs.BlockNoFromItemNo(blockNo, "FB", "", context.DeviceTypeId);
                        // The variable is looked up by name, block type and the index that
                        // BlockNoFromItemNo derives from the block number with "FB". If no
                        // variable is found, the row shows "---".
                        InstanceVariable var = argsFunc.Variables.GetVariable(itemInfo.Name, itemInfo.BlockType, blockIndex);
                        if (var != null)
                          pageMeasLoop.SetValue(itemNo, var.ValueStr);
                        else
                          pageMeasLoop.SetValue(itemNo, "---");
                      }
                      else if (itemInfo.ContentType == "Const")
                      {
                        pageMeasLoop.SetValue(itemNo, itemInfo.ValueText);
                      }
                      else
                      {
                        // The lookup starts from the message root by item name, not below the
                        // block node.
                        node = messageStructure.SelectSingleNode(itemInfo.Name) as XmlElement;
                        if (node != null)
                        {
                          pageMeasLoop.SetValue(itemNo, node.GetAttribute("valueStrFm") + " " + node.GetAttribute("unitStr"));
                        }
                        else
                          pageMeasLoop.SetValue(itemNo, "---");
                      }
                    }
                  }
                  break;

                case "Relais":
                case "Current":
                case "PLS":
                case "DigitalInput":
                case "Totalizer":    
                  if (bargraph != null)
                  {                
                    // These blocks read their value from a MW_phys child under the block's own
                    // node.
                    XmlElement node = messageStructure.SelectSingleNode(item.Name + "/MW_phys") as XmlElement;
                    // Totalizer blocks always take the else branch, so their list entry is
                    // blanked. Their table rows are still filled below.
                    if (node != null && item.ContentType != "Totalizer")
                    {
                      bargraph.CurrentValue = node.GetAttribute("valueStrFm");
                      bargraph.Unit = node.GetAttribute("unitStr");

                      node = messageStructure.SelectSingleNode(item.Name + "/STATUS") as XmlElement;
                      if (node != null)
                      {
                        if (node.GetAttribute("valueStr") != "0")
                        {
                          // A nonzero status replaces the value with "E" plus a three-digit code
                          // and clears the unit. For example, status "7" shows "E007".
                          bargraph.CurrentValue = "E" + DtmMethodsBase.IntParse(node.GetAttribute("valueStr")).ToString("000");
                          bargraph.Unit = "";
                        }
                      }
                    }
                    else
                    {
                      bargraph.CurrentValue = "";
                      bargraph.Symbol = 0;
                      bargraph.Unit = "";
                      bargraph.SymbolTooltip = "";
                    }

                    DiagPageTableSg2 pageTab = this.exList1.pageItems.GetItemByID(item.Name) as DiagPageTableSg2;
                    if (pageTab != null)
                    {
                      for (int itemNo = 0; itemNo < item.Items.Count; itemNo++)
                      {
                        MvItemInfoList itemInfo = item.Items[itemNo];
                        node = messageStructure.SelectSingleNode(itemInfo.Name) as XmlElement;
                        if (node != null)
                        {
                          pageTab.SetValue(itemNo, node.GetAttribute("valueStrFm") + " " + node.GetAttribute("unitStr"));
                        }
                        else
                          pageTab.SetValue(itemNo, "---");
                      }
                    }
                  }

                  break;

                case "Modbus":
                  if (bargraph != null)
                  {
                    XmlElement node = messageStructure.SelectSingleNode(item.Name) as XmlElement;
                    if (node != null)
                    {
                      bargraph.CurrentValue = node.GetAttribute("valueStrFm");
                      bargraph.Unit = node.GetAttribute("unitStr");

                      // Modbus uses the device-wide DeviceStatus/STATUS node rather than a child
                      // of its own block.
                      node = messageStructure.SelectSingleNode("DeviceStatus/STATUS") as XmlElement;
                      if (node != null)
                      {
                        if (node.GetAttribute("valueStr") != "0")
                        {
                          bargraph.CurrentValue = "E" + DtmMethodsBase.IntParse(node.GetAttribute("valueStr")).ToString("000");
                          bargraph.Unit = "";
                        }
                      }
                    }
                    else
                    {
                      bargraph.CurrentValue = "";
                      bargraph.Symbol = 0;
                      bargraph.Unit = "";
                      bargraph.SymbolTooltip = "";
                    }
                  }
                  break;

                case "DisplayViews":
                  // DisplayViews blocks update only their table rows, each from the instance
                  // variable named by the item.
                  DiagPageTableSg2 pageTab_disp = this.exList1.pageItems.GetItemByID(item.Name) as DiagPageTableSg2;
                  if (pageTab_disp != null)
                  {
                    for (int itemNo = 0; itemNo < item.Items.Count; itemNo++)
                    {
                      MvItemInfoList itemInfo = item.Items[itemNo];
                      pageTab_disp.SetValue(itemNo, argsFunc.Variables.GetVariable(itemInfo.Name).ValueStr);
                    }
                  }
                  break;
              }
            }
            return "1";
        }

        public override void OnLanguageChanged(TextProvider dictionary)
        {
            // The base class takes the new dictionary first, so the rebuild reads texts in the new
            // language.
            base.OnLanguageChanged(dictionary);

            this.AddInitialisation();
        }

        public override void OnParameterChanged()
        {
            // A parameter change rebuilds the list, the pages and mwList from fresh data.
            this.AddInitialisation();
        }

        public override void OnOnlineStateChanged()
        {
            // An online-state change also rebuilds, which passes the current CommunicationPossible
            // flag to the table pages again.
            this.AddInitialisation();
        }

        /// <summary>
        /// Handles actions from DiagPageTableSg2 pages. The two totalizer-reset IDs each map to
        /// their own ResetInformationXml argument, and any other action ID is ignored.
        /// </summary>
        private void pageTab_OnAction(string tableId, string actionId)
        {
            DtmMethodsBase funcs;
            funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            switch (actionId)
            {
                case "ResetTotalizer_001":
                case "ResetTotalizer_002":
                    string sender = "";
                    if (actionId == "ResetTotalizer_001")
                        sender = funcs.ResetInformationXml("2000", context);
                    if (actionId == "ResetTotalizer_002")
                        sender = funcs.ResetInformationXml("2001", context);

                    // An empty result means there is nothing to reset, so no question is shown.
                    if (sender == "")
                    {
                        break;
                    }

                    string textText = funcs.ResetQuestionText(sender, devData, dictionary, context);

                    // The reset is sent only after the user answers Yes in the FDT question box.
                    DialogResult dialogResult = context.SpecificFunctionContext.FdtQuestionBox(textText, MessageBoxButtons.YesNo);

                    if (dialogResult == DialogResult.Yes)
                    {
                        DoActions("Reset", sender);
                    }
                    break;
            }
        }
	}
}
