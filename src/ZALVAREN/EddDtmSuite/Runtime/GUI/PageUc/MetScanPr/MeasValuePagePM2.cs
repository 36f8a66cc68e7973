/*
 * Builds a measured-value page from a list of blocks that the device function object supplies.
 * AddInitialisation adds one sensor item per block to exList1 and, depending on the block's
 * ContentType, attaches a matching detail page under the same block name. ServiceCallback takes
 * dynamic-value XML and uses those names to find the items and pages again, filling in values,
 * units, error codes and status symbols. Language, parameter and online-state changes rebuild the
 * whole list. AddInitialisation must run before ServiceCallback, because mwList and onlineData are
 * assigned only there.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Text;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.Controls;
    using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
    using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
    using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;

    /// <summary>
    /// Seite Messwert
    /// </summary>
    public class MeasValuePagePM2 : SpecialPage
    {
        // Liste mit Messwerten
        private MvItemInfoList mwList;

        // Auszugebende Messwertseiten
        private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList exList1;

        // OnlineDeviceData
        private InstanceVariables onlineData = null;

        /// <summary>Label als Header oben links</summary>
        private System.Windows.Forms.Label lblHeader;
        /// <summary>Erforderlich für Designunterstützung.</summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public MeasValuePagePM2()
        {
            // Only creates and places exList1 and lblHeader; their content is filled by
            // AddInitialisation.
            InitializeComponent();
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // Managed components are released only on explicit disposal, while the base class is
            // disposed in both cases.
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
            this.lblHeader = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // exList1
            // 
            this.exList1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.exList1.ListWidth = 300;
            this.exList1.Location = new System.Drawing.Point(12, 42);
            this.exList1.Name = "exList1";
            this.exList1.ShowPageLeft = false;
            this.exList1.Size = new System.Drawing.Size(492, 246);
            this.exList1.TabIndex = 23;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(6, 6);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(62, 18);
            this.lblHeader.TabIndex = 30;
            this.lblHeader.Text = "Messwert";

            // 
            // MeasValuePageMet
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.exList1);
            this.Name = "MeasValuePageMet";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Rebuilds the list from scratch on every call, which is why the change handlers below can
        /// call it again; it always returns true.
        /// </summary>
        protected override bool AddInitialisation()
        {
            setHelpId(this.Controls);

            // The same function object later supplies the percent-bar flags, the reset texts and,
            // cast to MetScanPrMethods, the status helpers in ServiceCallback.
            DtmMethodsBase funcObject = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // Kept in a field because ServiceCallback builds its DtmMethodArgument from the same
            // online data.
            onlineData = base.GetOnlineDeviceData();

            // Taken from the dictionary rather than the designer text, so a language change also
            // updates the header.
            lblHeader.Text = dictionary.Text("2001");

            // Füllen der Liste
            exList1.ClearItems();
            // Resets the width to the designer value after ClearItems.
            exList1.ListWidth = 300;
            MesswertSensorListItem item = new MesswertSensorListItem();
#region Messwert/PM2

            // Each entry of Blocks is itself an MvItemInfoList with Name, Label, ContentType,
            // ItemNo and Items; this call passes block number 0.
            mwList = (MvItemInfoList)funcObject.InvokeFunction("MeasValuePageList", new DtmMethodArgument(onlineData, context, dictionary, 0), "");
            for (int blockNr = 0; blockNr < mwList.Blocks.Count; blockNr++)
            {
                // Sensor hinzufügen
                item = new MesswertSensorListItem();
                // The block name is the ID of the list item and of its page; ServiceCallback looks
                // up both by this name.
                exList1.AddItem(item, mwList.Blocks[blockNr].Name);
                item.LabelText = mwList.Blocks[blockNr].Label;
                // "---" is shown until the first dynamic-value callback overwrites it.
                item.CurrentValue = "---";
                item.Unit = "";
                switch (mwList.Blocks[blockNr].ContentType)
                {
                    // For "All" the list item itself shows no value; the page draws one percent
                    // bar per item instead.
                    case "All":
                        item.CurrentValue = "";
                        // Messwert-Liste
                        ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.MesswertPageMet pageLst;
                        pageLst = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.MesswertPageMet(context.DeviceTypeId, dictionary);
                        exList1.AddPage(pageLst, mwList.Blocks[blockNr].Name);
                        // Labels
                        string[] mwLabels;
                        // Labels are indexed like block.Items, so label i belongs to bar i in
                        // SetPercentBarValues.
                        mwLabels = new string[mwList.Blocks[blockNr].Items.Count];
                        for (int itemNr = 0; itemNr < mwList.Blocks[blockNr].Items.Count; itemNr++)
                        {
                            MvItemInfo iteminfo = (mwList.Blocks[blockNr].Items[itemNr]);
                            mwLabels[itemNr] = iteminfo.Label;
                        }
                        // Wird der Istwert in % angezeigt?
                        bool[] percentBarEnabled;
                        // The percent-bar flags come from a separate function call with block
                        // number 0 rather than from the block's items, and go to Init together
                        // with the labels.
                        percentBarEnabled = (bool[])funcObject.InvokeFunction("GetLinPercentAvailable", new DtmMethodArgument(onlineData, context, dictionary, 0), "");
                        pageLst.Init(mwLabels, percentBarEnabled);
                        break;
                    case "MeasLoop":
                        // Messkreis-Tabelle
                        ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg pageTab;
                        pageTab = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg();
                        exList1.AddPage(pageTab, mwList.Blocks[blockNr].Name);

                        // The table gets one row per item; each row starts with its label and
                        // "---", and ServiceCallback later sets only the value column by row
                        // index.
                        pageTab.InitTable(mwList.Blocks[blockNr].Items.Count);
                        for (int itemNr = 0; itemNr < mwList.Blocks[blockNr].Items.Count; itemNr++)
                        {
                            MvItemInfo iteminfo = (mwList.Blocks[blockNr].Items[itemNr]);
                            pageTab.SetValue(itemNr, iteminfo.Label, "---");
                        }
                        break;
                    case "Relais":
                    case "Current":
                    case "PLS":
                    case "DigitalInput":
                    case "Totalizer":
                        // Messwert-Tabelle
                        ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2 pageTab2;
                        pageTab2 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2(dictionary);
                        exList1.AddPage(pageTab2, mwList.Blocks[blockNr].Name);
                        // The whole block is handed to the table together with
                        // CommunicationPossible, and the table's actions are routed to
                        // pageTab_OnAction. Every rebuild creates a new table and subscribes
                        // again.
                        pageTab2.InitTable(mwList.Blocks[blockNr], context.CommunicationPossible);
                        pageTab2.OnAction += new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2.OnActionEvent(pageTab_OnAction);
                        for (int itemNr = 0; itemNr < mwList.Blocks[blockNr].Items.Count; itemNr++)
                        {
                            MvItemInfo iteminfo = (mwList.Blocks[blockNr].Items[itemNr]);
                            pageTab2.SetValue(itemNr, iteminfo.Label, "---");
                        }
                        break;
                    // A Modbus block shows a picture page taken from the DTM path instead of a
                    // value table.
                    case "Modbus":
                        item.LabelText = mwList.Blocks[blockNr].Label;
                        item.CurrentValue = "---";
                        item.Unit = "";
                        // per picture file
                        ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.MesswertPagePicture pagePicture;
                        pagePicture = new MesswertPagePicture();
                        exList1.AddPage(pagePicture, mwList.Blocks[blockNr].Name);
                        pagePicture.ShowPicture(System.IO.Path.Combine(context.DtmPath,""));
                        break;
                    // Any other content type gets only the list item, without a page.
                    default:
                        break;
                }
            }

 #endregion Messwert/PM2

            // Items are shown only after all blocks are added, and then the first one is selected.
            exList1.ShowItems();
            exList1.SelectItem(0);

            // Min-Size an den Inhalt anpassen
            Size s = this.MinimalSize;
            // Only the height is adapted and the width is kept; for example, a list Top of 42 with
            // a MinimalHeight of 200 gives a minimum height of 242.
            s.Height = exList1.Top + exList1.MinimalHeight;
            this.MinimalSize = s;

            return true;
        }


		/// <summary>
		/// Handles only dynamicValues jobs and returns "1" on every path.
		/// </summary>
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString()) return "1";

            // The dynamic values arrive as XML child elements named after blocks or items. Each is
            // read through its valueStr, valueStrFm, unitStr and status attributes.
            XmlElement retrieveValues = (messageData.SpecificData as CsrDynValues).GetDynValues();
            
            // Cast to MetScanPrMethods for the NAMUR icon, the status text and the block-number
            // mapping used in the MeasLoop case.
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods funcObjectMet = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;

            int blockcount = mwList.Blocks.Count;
            for (int blockNr = 0; blockNr < blockcount; blockNr++)
            {
                MvItemInfoList block = mwList.Blocks[blockNr];
                // The block's ItemNo becomes the block number of the argument that the status and
                // variable lookups use.
                blockNo = block.ItemNo;
                DtmMethodArgument arg = new DtmMethodArgument(onlineData, context, dictionary, blockNo);
                // The page is null when no list item carries this block name; the MeasLoop,
                // counter and Modbus cases check for that, but "All" does not use it.
                MesswertSensorListItem page = (MesswertSensorListItem)exList1.GetListItem(block.Name);
                switch (block.ContentType)
                {
                    case "MeasLoop":
                        if (page != null)
                        {
                            XmlElement node = (XmlElement)retrieveValues.SelectSingleNode(block.Name);
                            if (node != null)
                            {
                                XmlElement mwEl = (XmlElement)node.SelectSingleNode("FbMwPhys");
                                XmlElement stEl = (XmlElement)node.SelectSingleNode("MstSTATUS");
                                if (stEl != null)
                                {
                                    // The icon index is computed before the status is tested, but
                                    // it is applied only when the status is not "0".
                                    int symidx = (int)funcObjectMet.GetNamurStatusIconIndex(arg, stEl.GetAttribute("valueStr"));
                                    if (stEl.GetAttribute("valueStr") != "0")
                                    {
                                        page.Symbol = symidx;
                                        // The tooltip joins the formatted status and its text with
                                        // a space, for example "12" and the text for status 12
                                        // give "12 " followed by that text.
                                        page.SymbolTooltip = stEl.GetAttribute("valueStrFm") + " "
                                        + funcObjectMet.GetStatusText(arg, DtmMethodsBase.IntParse(stEl.GetAttribute("valueStr")));

                                    }
                                    else
                                    {
                                        page.Symbol = 0;
                                        page.SymbolTooltip = "";
                                    }
                                    // A MeasLoop list item never shows a value or unit; its values
                                    // appear only in the table below.
                                    page.CurrentValue = "";
                                    page.Unit = "";
                                }
                                else
                                {
                                    page.Unit = "";
                                    page.CurrentValue = "";
                                    page.Symbol = 0;
                                    page.SymbolTooltip = "";
                                }
                            }
                            else
                            {
                                page.Unit = "";
                                page.CurrentValue = "";
                                page.Symbol = 0;
                                page.SymbolTooltip = "";
                            }
                            ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg pageTab;
                            // Direct cast, since AddInitialisation registered a DiagPageTableSg
                            // under this name for MeasLoop blocks.
                            pageTab = (ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg)exList1.pageItems.GetItemByID(block.Name);
                            for (int itemNo = 0; itemNo < block.Items.Count; itemNo++)
                            {
                                MvItemInfo iteminfo = (block.Items[itemNo]);
                                // Rows have three sources: "Variable" reads the instance variable
                                // set, "Const" shows fixed text, and anything else reads the XML
                                // node named after the item.
                                if (iteminfo.ContentType == "Variable")
                                {
                                    // The variable index is derived from the block number with the
                                    // block kind "FB" for this device type.
                                    int index = funcObjectMet.BlockNoFromItemNo(blockNo, "FB", "", context.DeviceTypeId);
                                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable variable
                                        = arg.Variables.GetVariable(iteminfo.Name, iteminfo.BlockType, index);
                                    if (variable != null)
                                        pageTab.SetValue(itemNo, variable.ValueStr);
                                    else
                                        pageTab.SetValue(itemNo, "---");
                                }
                                else
                                if (iteminfo.ContentType == "Const")
                                {
                                    pageTab.SetValue(itemNo, iteminfo.ValueText);
                                }
                                else
                                {
                                    XmlElement valueNode = (XmlElement)retrieveValues.SelectSingleNode(iteminfo.Name);
                                    if (valueNode != null)
                                    {
                                        // Value and unit are joined with a space, for example
                                        // "12.5" and "mA" give "12.5 mA".
                                        pageTab.SetValue(itemNo, valueNode.GetAttribute("valueStrFm") + " " + valueNode.GetAttribute("unitStr"));
                                    }
                                    else
                                    {
                                        pageTab.SetValue(itemNo, "---");
                                    }
                                }
                            }
                        }

                        break;
                    case "Relais":
                    case "Current":
                    case "PLS":
                    case "DigitalInput":
                    case "Totalizer":
                        if (page != null)
                        {
                            // The header value of these blocks is the MW_phys child below the
                            // element named after the block.
                            XmlElement node = (XmlElement)retrieveValues.SelectSingleNode(block.Name + "/MW_phys");
                            // A Totalizer block always takes the else branch and clears the
                            // header, even when MW_phys is present.
                            if ((node != null) && (block.ContentType != "Totalizer"))
                            {
                                page.CurrentValue = node.GetAttribute("valueStrFm");
                                page.Unit = node.GetAttribute("unitStr");
                                node = (XmlElement)retrieveValues.SelectSingleNode(block.Name + "/STATUS");
                                if (node != null)
                                {
                                    if (node.GetAttribute("valueStr") != "0")
                                    {
                                        // A non-zero status replaces the value with a three-digit
                                        // error code, for example "7" gives "E007" and "123" gives
                                        // "E123".
                                        page.CurrentValue = "E" + DtmMethodsBase.IntParse(node.GetAttribute("valueStr")).ToString("000");
                                        page.Unit = "";
                                    }
                                }
                            }
                            else
                            {
                                page.CurrentValue = "";
                                page.Symbol = 0;
                                page.Unit = "";
                                page.SymbolTooltip = "";
                            }
                            ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2 pageTab2;
                            // A safe cast with a null check, so a block without a matching table
                            // only updates its header item.
                            pageTab2 = exList1.pageItems.GetItemByID(block.Name) as ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2;
                            if (pageTab2 != null)
                            {
                                for (int itemNo = 0; itemNo < block.Items.Count; itemNo++)
                                {
                                    MvItemInfo iteminfo = (block.Items[itemNo]);
                                    XmlElement valueNode = (XmlElement)retrieveValues.SelectSingleNode(iteminfo.Name);
                                    if (valueNode != null)
                                    {
                                        pageTab2.SetValue(itemNo, valueNode.GetAttribute("valueStrFm") + " " + valueNode.GetAttribute("unitStr"));
                                    }
                                    else
                                    {
                                        pageTab2.SetValue(itemNo, "---");
                                    }
                                }
                            }
                        }
                        break;

                    // Items without an XML element keep the array defaults, which are 0.0 and an
                    // inactive bar.
                    case "All":
                        // Messwerte-Section
                        double[] barValue = new double[block.Items.Count];
                        bool[] barActive = new bool[block.Items.Count];
                        for (int itemNo = 0; itemNo < block.Items.Count; itemNo++)
                        {
                            MvItemInfo iteminfo = (block.Items[itemNo]);
                            XmlElement el = (XmlElement)retrieveValues.SelectSingleNode(iteminfo.Name);
                            if (el != null)
                            {
                                barValue[itemNo] = DtmMethodsBase.DoubleParse(el.GetAttribute("valueStr"));
                                // A bar counts as active only when the status attribute is exactly
                                // "0".
                                barActive[itemNo] = (el.GetAttribute("status") == "0");
                            }
                        }
                        ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.MesswertPageMet pageLst;
                        pageLst = exList1.pageItems.GetItemByID(block.Name) as ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.MesswertPageMet;
                        // Values are set before the status so that both arrays match the same item
                        // order as the labels given to Init.
                        pageLst.SetPercentBarValues(barValue);
                        pageLst.SetPercentBarStatus(barActive);
                        break;
                    // Same scheme as the counters, but the value element is the block element
                    // itself and the error status is read from the shared DeviceStatus/STATUS
                    // node.
                    case "Modbus":
                        // Section Modbus
                        // Messwert Header
                        if (page != null)
                        {
                            // DevicetypeHeader information
                            XmlElement el = (XmlElement)retrieveValues.SelectSingleNode(block.Name);
                            if (el != null)
                            {
                                page.CurrentValue = el.GetAttribute("valueStrFm");
                                page.Unit = el.GetAttribute("unitStr");
                                el = (XmlElement)retrieveValues.SelectSingleNode("DeviceStatus/STATUS");
                                if (el != null)
                                {
                                    if (el.GetAttribute("valueStr") != "0")
                                    {
                                        page.CurrentValue = "E" + DtmMethodsBase.IntParse(el.GetAttribute("valueStr")).ToString("000");
                                        page.Unit = "";
                                    }
                                }
                            }
                            else
                            {
                                page.CurrentValue = "";
                                page.Symbol = 0;
                                page.Unit = "";
                                page.SymbolTooltip = "";
                            }
                        }
                        break;
                    // Unknown content types are left untouched.
                    default:
                        break;
                }
            }
            return "1";
		}

        /// <summary>
        /// The base handler runs first, and the rebuild then picks up the new dictionary texts.
        /// </summary>
        public override void OnLanguageChanged(TextProvider dictionary)
        {
            base.OnLanguageChanged(dictionary);
            // Alle Texte im Dialog neu setzen:
            AddInitialisation();
        }

        /// <summary>
        /// A rebuild recreates all pages, so their values show "---" again until the next callback.
        /// </summary>
        public override void OnParameterChanged()
        {
            AddInitialisation();
        }

        /// <summary>
        /// Rebuilds so that the page contents follow the new online state, for example the
        /// CommunicationPossible flag passed to the counter tables.
        /// </summary>
        public override void OnOnlineStateChanged()
        {
            AddInitialisation();
        }
        /// <summary>
        /// Auszuführende Aktion.
        /// </summary>
        private void pageTab_OnAction(string tableId, string actionId)
        {
            // Only the two reset action IDs are handled, and all others are ignored.
            DtmMethodsBase funcObject = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
#region "ResetTotalizer"
            if (actionId == "ResetTotalizer_001" ||   // Totalizer
                actionId == "ResetTotalizer_002")   // Scheduled Totalizer
            {
                // Aktion ausführen
                string s = "";
                // Each action ID selects its own reset information key; the resulting string is
                // used both for the question text and for the reset itself.
                if (actionId == "ResetTotalizer_001") s = funcObject.ResetInformationXml("2000", context);
                if (actionId == "ResetTotalizer_002") s = funcObject.ResetInformationXml("2001", context);
                // An empty string means no reset information, and then neither the question nor
                // the reset happens.
                if (s != "")
                {
                    string msg = funcObject.ResetQuestionText(s, devData, dictionary, context);
                    DialogResult yesno = context.SpecificFunctionContext.FdtQuestionBox(msg,
                        MessageBoxButtons.YesNo);
                    if (yesno == DialogResult.Yes)
                    {
                        // The reset runs only after the user answers Yes, and it receives the same
                        // information string that the question was built from.
                        DoActions("Reset", s);
                    }
                }
            }
#endregion
        }
    }
}
