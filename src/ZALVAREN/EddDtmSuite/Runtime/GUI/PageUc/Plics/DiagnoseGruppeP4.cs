/*
 * Builds and refreshes a diagnosis page whose left-hand list holds an overall status item followed
 * by one item for each visible, user-level-permitted child page of this page's tree node, each
 * paired with a value table or, for the first item, an error list. AddInitialisation creates the
 * items, tables and the mwList blocks, and updateValues later walks mwList in the same order. It
 * repeats the same visibility checks and advances a row counter so that each value lands in the
 * table row built for it. Dynamic-values communication results arrive through ServiceCallback,
 * which refreshes the status items, tables and error list and then re-enables additional diagnosis
 * data. Release switches that data off again. Language, parameter and online-state changes rebuild
 * the whole page.
 */
#region Using directives

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Diagnose;
using System.Drawing.Printing;
using ErrorInfo = ZALVAREN.EddDtmSuite.sgControls.ErrorInfo;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	/// <summary>
	/// Summary description for P4.
	/// </summary>
	public class DiagnoseGruppeP4 : SpecialPage
	{
		/// <summary>
		/// Left-hand item list with one page per item; pages are added and later looked up by the
		/// tree node name passed to AddItem/AddPage.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList exList1;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label lblHdInfo;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Status strip for the dynamic values; it raises ManualActualize when the user asks for a
        /// manual refresh.
        /// </summary>
        private UserContols.DynValuesStatusInfo dynValuesStatusInfo1;
        /// <summary>
        /// One block per value table, in the order the tables were added, each named after its tree
        /// node; updateValues walks these blocks to find each table and its Page again.
        /// </summary>
        private MvItemInfoList mwList;
        /// <summary>
        /// Error list shown on the page of the overall status item; UpdateErrorList replaces its
        /// whole content on each dynamic-values update.
        /// </summary>
        private ExListControl.DiagPageErrorList pageTabErrorList;

		public DiagnoseGruppeP4()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			// These two settings are applied after InitializeComponent, so they override the
			// designer's values; in particular DynamicListWidth ends up true although the designer
			// sets it false.
			exList1.ShowPageLeft		= false;
			exList1.DynamicListWidth	= true;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the child controls are disposed by the
			// base class through its Controls collection.
			if( disposing )
			{
				if(components != null)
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
			this.lblHeader = new System.Windows.Forms.Label();
            this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
            this.lblHdInfo = new System.Windows.Forms.Label();
            this.dynValuesStatusInfo1 = new global::UserContols.DynValuesStatusInfo();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(16, 8);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(67, 16);
            this.lblHeader.TabIndex = 6;
            this.lblHeader.Text = "Diagnose";
            this.lblHeader.Click += new System.EventHandler(this.lblHeader_Click);
            // 
            // exList1
            // 
            this.exList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exList1.DynamicListWidth = false;
            this.exList1.ListWidth = 300;
            this.exList1.Location = new System.Drawing.Point(16, 40);
            this.exList1.Name = "exList1";
            this.exList1.ShowPageLeft = false;
            this.exList1.Size = new System.Drawing.Size(448, 288);
            this.exList1.TabIndex = 7;
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.AutoSize = true;
            this.lblHdInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblHdInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblHdInfo.Location = new System.Drawing.Point(200, 8);
            this.lblHdInfo.Name = "lblHdInfo";
            this.lblHdInfo.Size = new System.Drawing.Size(22, 13);
            this.lblHdInfo.TabIndex = 8;
            this.lblHdInfo.Text = "(...)";
            // 
            // dynValuesStatusInfo1
            // 
            this.dynValuesStatusInfo1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.dynValuesStatusInfo1.Location = new System.Drawing.Point(8, 336);
            this.dynValuesStatusInfo1.Name = "dynValuesStatusInfo1";
            this.dynValuesStatusInfo1.Size = new System.Drawing.Size(876, 24);
            this.dynValuesStatusInfo1.TabIndex = 9;
            this.dynValuesStatusInfo1.ManualActualize += new System.EventHandler(this.dynValuesStatusInfo1_ManualActualize);
            // 
            // DiagnoseGruppeP4
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dynValuesStatusInfo1);
            this.Controls.Add(this.lblHdInfo);
            this.Controls.Add(this.exList1);
            this.Controls.Add(this.lblHeader);
            this.Name = "DiagnoseGruppeP4";
            this.Size = new System.Drawing.Size(480, 368);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion


        /// <summary>
        /// Rebuilds the page from scratch, so it may run several times: ClearItems empties the list
        /// first, and mwList and the error list page are replaced with new objects each time. It
        /// reads the page tree, page definitions, parameter list and device variables that the base
        /// class provides, and it changes the shared blockNo while scanning elements.
        /// </summary>
        protected override bool AddInitialisation()
        {
            this.dynValuesStatusInfo1.Init(dictionary,context);

            // The status strip is shown only when synchronized mode is off, communication is
            // possible and the FDT application id is not 1. For example, communication possible,
            // not synchronized and app id 2 gives visible; app id 1 always hides it.
            if (!(!context.SynchronizedModeActive && this.context.CommunicationPossible) || host.FdtAppId() == 1)
            {
                this.dynValuesStatusInfo1.Visible = false;
            }
            else
            {
                this.dynValuesStatusInfo1.Visible = true;
            }

            // The header text comes from the dictionary through the page's header id, and the info
            // label wraps another dictionary text in parentheses.
            lblHeader.Text = dictionary.Text(pg.HeaderId);
            lblHdInfo.Text = "(" + dictionary.Text("4651") + ")";

            exList1.MaximizePageHeight = true;
            DtmMethodArgument fuArg    = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0);

            mwList = new MvItemInfoList();
            mwList.Blocks = new MvItemInfoListCollection();

            this.exList1.ClearItems();

            this.pageTabErrorList = new ExListControl.DiagPageErrorList();
            // The three labels are fetched from the dictionary now, so a language change needs
            // this method to run again to update them.
            this.pageTabErrorList.SetLabels(dictionary.Text("editorA_sId_432"), dictionary.Text("editorB_sId_210205_065116"), dictionary.Text("editorB_sId_210205_131556"));

            // The tree node named like this page is the root; its child nodes become the list
            // items after the first one.
            Treenode nodeBasis = tree.DeepFindNodeByName(pg.Name, tree.Items);
            int index = 0;

            //Read FirmwareVersion for the version check of the parameters
            int firmwareVersion = 0;
            // A missing FirmwareVersion variable leaves the version at 0, and that value is passed
            // to every parameter's CheckVersion below.
            var v = this.devData.GetVariable("FirmwareVersion");
            if (v != null) firmwareVersion = v.ValueInt;

            DiagListItemSensorStatus listItemStatus = new DiagListItemSensorStatus();
            // The first item is registered under the page's own name; updateValues finds it again
            // with GetListItem(pg.Name) to show the overall state.
            exList1.AddItem(listItemStatus, nodeBasis.Name);

            // Pulse 4x and Trac device types get the sensor status label; all others get the plain
            // status label.
            if (P3Functions.IsPuls4x(base.context.DeviceTypeId) || P3Functions.IsTrac(base.context.DeviceTypeId))
                listItemStatus.LabelText = dictionary.Text("editorB_sId_210224_065139");  // Sensorstatus
            else
                listItemStatus.LabelText = dictionary.Text("3606");  // Status

            listItemStatus.ErrorText = "";
            listItemStatus.MessageText = "";
            listItemStatus.Width = 100;
            listItemStatus.Symbol = 0;
            // The first item shows the error list rather than a value table.
            exList1.AddPage(this.pageTabErrorList, pg.Name);


            // Child nodes are skipped when the user level is too low, when no page definition has
            // their name, or when the page's Visible property resolves to false; a missing Visible
            // property counts as true.
            foreach (Treenode node in nodeBasis.Items)
            {
                if (context.CheckUserLevel(node.DtmUser))
                {
                    Page pagei = pageList.getPageByName(node.Name);

                    if (pagei != null)
                    {
                        bool visible = (bool)resolveFunction(pagei.PropertyList.GetItemByName("Visible"), devData, true);

                        if (visible)
                        {
                            // Each visible child page gets its own status item, keyed by the node
                            // name, with empty texts until the first dynamic-values update fills
                            // them in.
                            listItemStatus = new DiagListItemSensorStatus();
                            exList1.AddItem(listItemStatus, node.Name);
                            listItemStatus.LabelText = dictionary.Text(node.LabelId);
                            listItemStatus.ErrorText = "";
                            listItemStatus.MessageText = "";
                            listItemStatus.Width = 100;
                            listItemStatus.Symbol = 0;

                            MvItemInfoList wList = new MvItemInfoList();
                            wList.Blocks = new MvItemInfoListCollection();
                            // The watch block is named after the node, and that name is how
                            // updateValues matches the block to its table and page.
                            MvItemInfo watchItem = new MvItemInfo(node.Name, dictionary.Text(node.LabelId));
                            wList.Blocks.Add(watchItem);

                            bool pageHasSelectionFields = false;
                            // Each element adds at most one row. Only TextBox, ListBox and
                            // CheckBox elements add rows, and only when their page element, their
                            // parameter (if any) and the firmware version check all allow it.
                            for (int i = 0; i < pagei.PageElements.Count; i++)
                            {
                                if (pagei.PageElements[i] != null)
                                {
                                    PageElement pgidElement = pagei.PageElements[i];
                                    // An element may carry its own block number. Without one, the
                                    // current blockNo stays in force.
                                    ElementProperty blN = pgidElement.PropertyList.GetItemByName("NodeBlockNo");
                                    if (blN != null)
                                        index = (int)blN.GetValue(context, devData, dictionary, "", blockNo, paramList);
                                    else
                                        index = blockNo;
                                    // Writing the result back to the shared blockNo means later
                                    // property lookups and resolveFunction calls, for this element
                                    // and all following ones, use this block number until another
                                    // element changes it.
                                    blockNo = index;

                                    // The parameter is looked up by the element ID. When there is
                                    // none, only the element's own Visible property decides.
                                    Parameter par = paramList.Items.GetItemByName(pgidElement.ID);
                                    bool visiblePageElement = (bool)resolveFunction(pgidElement.PropertyList.GetItemByName("Visible"), devData, true);


                                    if (par != null)
                                    {
                                        visiblePageElement &= (bool)resolveFunction(par.PropertyList.GetItemByName("Visible"), devData, true);
                                        visiblePageElement &= par.CheckVersion(firmwareVersion);
                                    }

                                    if (visiblePageElement)
                                    {
                                        switch (pgidElement.Type)
                                        {
                                            case PageElement.InputFieldType.TextBox:
                                                string labelId  = "";
                                                string label    = "";
                                                if (par != null)
                                                {
                                                    // Both label properties are evaluated with the
                                                    // current blockNo. Without a parameter they stay
                                                    // empty.
                                                    labelId = (string)par.GetPropertyValue("LabelId", context, devData, dictionary, "", blockNo, "");
                                                    label   = (string)par.GetPropertyValue("Label", context, devData, dictionary, "", blockNo, "");
                                                }
                                                if (pgidElement.LabelId != "") labelId = pgidElement.LabelId;

                                                // The label is chosen in this order. The page
                                                // element's LabelId wins when set. Otherwise the
                                                // parameter's Label is used. If that is empty too,
                                                // the dictionary text for the parameter's LabelId is
                                                // used.
                                                if (label == "") // When there is a Label in the XML we show this
                                                {
                                                    //when there is a Parameter then try to refresh the label by the refreshed LabelId
                                                    label = dictionary.Text(labelId);
                                                }

                                                string labelIdFromPageElement = pgidElement.LabelId;
                                                if (labelIdFromPageElement != "")
                                                {
                                                    label = dictionary.Text(labelIdFromPageElement);
                                                }

                                                {
                                                    //Append to Watchlist
                                                    watchItem.Items.Add(new MvItemInfo(pgidElement.ID, label,pgidElement.Indent));
                                                }

                                                break;

                                            case PageElement.InputFieldType.ListBox:
                                                // List box rows are keyed by the element's Function
                                                // rather than its ID and are read-only selections.
                                                // Their presence makes the table raise OnAction,
                                                // which is wired up after the table is created.
                                                watchItem.Items.Add(new MvItemInfo(pgidElement.Function, "", dictionary.Text(pgidElement.LabelId), MvItemInfo.ContolTypeSelection.ReadOnly));
                                                pageHasSelectionFields = true;
                                                break;

                                            case PageElement.InputFieldType.CheckBox:
                                                watchItem.Items.Add(new MvItemInfo(pgidElement.ID, dictionary.Text(pgidElement.LabelId), pgidElement.Indent, MvItemInfo.ContolTypeSelection.Checkbox));
                                                break;
                                        }
                                    }
                                }
                            }

                            // The block just built for this page is taken back from the temporary
                            // list and appended to mwList, so mwList order matches the order of
                            // the tables added below.
                            MvItemInfoList newWatchItemInfo = wList.Blocks[0];
                            mwList.Blocks.Add(newWatchItemInfo);


                            DiagPageTableSg2 pageTab = new DiagPageTableSg2(dictionary);

                            // The table must be added under the node name before InitTable fills
                            // it. Whether communication is possible is passed in when the rows are
                            // created.
                            exList1.AddPage(pageTab, node.Name);
                            pageTab.InitTable(newWatchItemInfo, context.CommunicationPossible);
                            // Only tables with list box rows subscribe to OnAction, so reset
                            // actions come only from those tables.
                            if (pageHasSelectionFields) pageTab.OnAction += new DiagPageTableSg2.OnActionEvent(pageTab_OnAction);
                        }
                    }
                }
            }

            // The first item, the overall status with the error list, is selected after the list
            // is shown.
            exList1.ShowItems();
            exList1.SelectItem(0);

            Size newSize = this.MinimalSize;
            // The minimal height is the list's top plus its minimal height plus a 32-pixel margin.
            // For example, top 40 and minimal height 288 give 360.
            newSize.Height = this.exList1.Top + this.exList1.MinimalHeight + 32;


            this.MinimalSize = newSize;

            // The status strip is moved directly below the list's current bottom edge.
            this.dynValuesStatusInfo1.Top = this.exList1.Top + this.exList1.Height;

            return true;
        }

        /// <summary>
        /// Handles one dynamic-values result. The result is expected to carry CsrDynValues whose
        /// XML root holds DynVal children, each with a name, a raw valueStr, a formatted valueStrFm
        /// and, when set, unitStr and busType attributes, plus a time attribute in ticks.
        /// </summary>
        void updateValues(string messageType, ZALVAREN.EddDtmSuite.Runtime.CommServiceResult messageData)
        {
            CsrDynValues dyna = messageData.SpecificData as CsrDynValues;
            XmlElement xElem = dyna.GetDynValues();

            DtmMethodArgument funcArgs = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0);
            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // The time attribute is parsed as DateTime ticks, so a missing or non-numeric value
            // makes long.Parse throw before anything else is updated.
            long ticks = long.Parse(xElem.GetAttribute("time"));

            this.dynValuesStatusInfo1.Update(new DateTime(ticks));

            // The error list is refreshed before the status items and tables.
            this.UpdateErrorList(xElem, func, funcArgs);

            XmlElement DynVal;

            DiagListItemSensorStatus listItem;
            listItem = (DiagListItemSensorStatus)this.exList1.GetListItem(pg.Name);

            if (listItem != null)
            {
                // The overview item is reset to "---" first, so stale text does not remain when
                // ZalvarenState is missing or empty.
                listItem.MessageText = "---";
                listItem.ErrorText = "---";
                listItem.Symbol = 0;
                DynVal = (XmlElement)xElem.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                var DynValNamur = (XmlElement)xElem.SelectSingleNode("DynVal[@name=\"NamurState\"]");

                if (DynVal != null)
                {
                    if (DynVal.GetAttribute("valueStr") != "")
                    {
                        // The item shows the formatted ZalvarenState value. The status text from
                        // the function set becomes the icon tooltip, and its icon comes from the
                        // raw NamurState value.
                        listItem.ErrorText = DynVal.GetAttribute("valueStrFm");
                        string txt = func.GetStatusText(funcArgs, DtmMethodsBase.IntParse(DynVal.GetAttribute("valueStr")));
                        if (DynValNamur != null)
                            listItem.Symbol = (int)func.GetNamurStatusIconIndex(funcArgs, DynValNamur.GetAttribute("valueStr"));
                        else
                            listItem.Symbol = 0;


                        // A status text of "OK", in any letter case, leaves the tooltip empty.
                        if (txt.ToUpper() == "OK") txt = "";
                        listItem.SymbolTooltip = txt;
                    }
                }
            }

            // Walks the tables in the order they were built. wlIndex counts table rows and is
            // advanced for visible TextBox, ListBox and CheckBox elements, in the same element
            // order as AddInitialisation.
            for (int j = 0; j < mwList.Blocks.Count; j++)
            {
                MvItemInfoList block = this.mwList.Blocks[j];

                DiagPageTableSg2 pgTab = (DiagPageTableSg2)this.exList1.pageItems.GetItemByID(block.Name);
                Page pageTmp = pageList.getPageByName(block.Name);

                if (pg != null)
                {
                    int wlIndex = 0;
                    for (int i = 0; i < pageTmp.PageElements.Count; i++)
                    {
                        if (pageTmp.PageElements[i] != null)
                        {
                            PageElement pgidElement = pageTmp.PageElements[i];

                            Parameter par = paramList.Items.GetItemByName(pgidElement.ID);
                            bool visible = (bool)resolveFunction(pgidElement.PropertyList.GetItemByName("Visible"), devData, true);
                            if (par != null) visible &= (bool)resolveFunction(par.PropertyList.GetItemByName("Visible"), devData, true);
                            // Each element repeats the build-time visibility rule: element
                            // Visible, parameter Visible, and parameter version check against
                            // FirmwareVersion, or 0 when that variable is missing.
                            var fwVar = this.devData.GetVariable("FirmwareVersion");
                            if (par != null) visible &= par.CheckVersion(fwVar != null ? fwVar.ValueInt : 0);
                            // DetailedState is always processed here, whatever its Visible
                            // properties say.
                            if (pgidElement.ID == "DetailedState") visible = true;
                            if ((pgidElement.ID == "DeviceStateErrorReason" || pgidElement.ID == "DeviceStateErrorRemoval") && !visible)
                            {
                                ++wlIndex;
                                visible = true;
                            }

                            if (visible)
                            {

                                if (pgidElement.Type == PageElement.InputFieldType.TextBox)
                                {
                                    // A NamurState element updates this block's status item in the
                                    // left list rather than writing a table row, using the same
                                    // rules as the overall item above.
                                    if (pgidElement.ID == "NamurState")
                                    {
                                        listItem    = (DiagListItemSensorStatus)this.exList1.GetListItem(block.Name);
                                        listItem.MessageText = "---";
                                        listItem.ErrorText = "---";
                                        listItem.Symbol = 0;
                                        DynVal = (XmlElement)xElem.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                                        var DynValNamur = (XmlElement)xElem.SelectSingleNode("DynVal[@name=\"NamurState\"]");

                                        if (DynVal != null)
                                        {
                                            if (DynVal.GetAttribute("valueStr") != "")
                                            {
                                                listItem.ErrorText = DynVal.GetAttribute("valueStrFm");
                                                string txt = func.GetStatusText(funcArgs, DtmMethodsBase.IntParse(DynVal.GetAttribute("valueStr")));
                                                if (DynValNamur != null)
                                                    listItem.Symbol = (int)func.GetNamurStatusIconIndex(funcArgs, DynValNamur.GetAttribute("valueStr"));
                                                else
                                                    listItem.Symbol = 0;


                                                if (txt.ToUpper() == "OK") txt = "";
                                                listItem.SymbolTooltip = txt;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A non-empty ValueFunction result is written to the row
                                        // as it is. Only when it is empty is the value taken from
                                        // device variables or the dynamic-values XML.
                                        string expression = (string)resolveFunction(pgidElement.PropertyList.GetItemByName("ValueFunction"), devData, "");

                                        if (expression == "")
                                        {
                                            string parNameGlobalChangeCounter = "";
                                            // Only a P3Functions set supplies the name of the
                                            // global change counter parameter. For any other set
                                            // the name stays empty.
                                            if (func is P3Functions) parNameGlobalChangeCounter = (func as P3Functions).GetParNameGlobalChangeCounter();

                                            if (pgidElement.ID == "ChangeCounterCustomerParameter" || pgidElement.ID == "LastModificationDate"
                                                || pgidElement.ID == parNameGlobalChangeCounter
                                                //  p4 specific begin
                                                || pgidElement.ID == "ParameterModificationCurrentChecksum_Crc32Value"
                                                || pgidElement.ID == "ParameterModificationCurrentChecksum_TimeStamp"
                                                || pgidElement.ID == "ParameterModificationChecksumLastLock_Crc32Value"
                                                || pgidElement.ID == "ParameterModificationChecksumLastLock_TimeStamp"
                                                //  p4 specific end
                                                || pgidElement.ID == "ParameterModificationCurrentChecksum_TimeStamp_UTC")
                                            {
                                                // Counters, modification dates and checksum values
                                                // are formatted from the current device variable of
                                                // the same name, not from the XML, with "---" shown
                                                // when the result is empty.
                                                expression = DocumentationUtil.FormattedVariableValue(funcArgs.Variables.GetVariable(pgidElement.ID), funcArgs.Context, funcArgs.Variables, this.paramList.Items.GetItemByName(pgidElement.ID), funcArgs.Dictionary, 0, "");

                                                if (expression != "")
                                                    pgTab.SetValue(wlIndex, expression);
                                                else
                                                    pgTab.SetValue(wlIndex, "---");
                                            }
                                            else
                                            {
                                                // The row value otherwise comes from the DynVal
                                                // whose name equals the element ID. If there is no
                                                // such DynVal, or no parameter, the row shows "---".
                                                DynVal = (XmlElement)xElem.SelectSingleNode("DynVal[@name=\"" + pgidElement.ID + "\"]");


                                                if (DynVal != null)
                                                {
                                                    string busType = DynVal.GetAttribute("busType");

                                                    pgTab = (DiagPageTableSg2)this.exList1.pageItems.GetItemByID(block.Name);

                                                    if (par != null)
                                                    {
                                                        bool forceMvalStatus = false;
                                                        bool forceValue = false;
                                                        // The parameter's ListFunction picks the formatting.
                                                        // The two status enumerations get status text. Any
                                                        // other list function gets the formatted variable
                                                        // value. No list function means the raw XML value is
                                                        // used.
                                                        ElementPropertyMethod prop1 = par.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
                                                        if (prop1 != null)
                                                        {
                                                            if (prop1.Function == "EnumMeasuredValuesStatus" || prop1.Function == "EnumPaOutValuesStatus")
                                                                forceMvalStatus = true;
                                                            else
                                                                forceValue = true;
                                                        }


                                                        if (forceMvalStatus)
                                                        {
                                                            // For status values, PB and FF buses use the
                                                            // formatted variable. PN uses the PN-specific status
                                                            // text, except for the APL signal-to-noise status.
                                                            // Every other bus type, and that APL status, uses
                                                            // the generic status text.
                                                            if (busType == "PB" || busType == "FF")
                                                                expression = DocumentationUtil.FormattedVariableValue(funcArgs.Variables.GetVariable(pgidElement.ID), funcArgs.Context, funcArgs.Variables, this.paramList.Items.GetItemByName(pgidElement.ID), funcArgs.Dictionary, 0, "");
                                                            else if (busType == "PN" && pgidElement.ID != "APL_SignalNoiseRatioValue_Status")
                                                                expression = func.GetMvalStatusTextPn(funcArgs, funcArgs.Variables.GetVariable(pgidElement.ID).ValueStr);
                                                            else
                                                                expression = func.GetMvalStatusText(funcArgs, funcArgs.Variables.GetVariable(pgidElement.ID).ValueStr);
                                                            if (expression != "")
                                                                pgTab.SetValue(wlIndex, expression);
                                                            else
                                                                pgTab.SetValue(wlIndex, "---");
                                                        }
                                                        else if (forceValue)
                                                        {
                                                            expression = DocumentationUtil.FormattedVariableValue(funcArgs.Variables.GetVariable(pgidElement.ID), funcArgs.Context, funcArgs.Variables, this.paramList.Items.GetItemByName(pgidElement.ID), funcArgs.Dictionary, 0, "");
                                                            if (expression != "")
                                                                pgTab.SetValue(wlIndex, expression);
                                                            else
                                                                pgTab.SetValue(wlIndex, "---");
                                                        }
                                                        else
                                                        {

                                                            if (DynVal.GetAttribute("valueStr") != "")
                                                            {
                                                                if (pgidElement.ID == "DetailedState")
                                                                {
                                                                    // For DetailedState, a formatted value of "0" is
                                                                    // replaced by the dictionary's OK text. Any other
                                                                    // value is shown as it is, without a unit.
                                                                    string txtId = DynVal.GetAttribute("valueStrFm");

                                                                    if (txtId == "0")
                                                                        txtId = dictionary.Text("5"); // OK
                                                                    pgTab.SetValue(wlIndex, txtId);

                                                                }
                                                                else
                                                                {
                                                                    // Formatted value and unit are joined with one
                                                                    // space; for example "12.5" and "m" give "12.5 m",
                                                                    // and an empty unit leaves a trailing space.
                                                                    pgTab.SetValue(wlIndex, DynVal.GetAttribute("valueStrFm") + " " + DynVal.GetAttribute("unitStr"));
                                                                }

                                                            }

                                                            else
                                                                pgTab.SetValue(wlIndex, "---");
                                                        }
                                                    }
                                                    else
                                                        pgTab.SetValue(wlIndex, "---");
                                                }
                                                else
                                                    pgTab.SetValue(wlIndex, "---");
                                            }
                                        }
                                        else
                                            pgTab.SetValue(wlIndex, expression);

                                        wlIndex++;
                                    }
                                }
                                else if (pgidElement.Type == PageElement.InputFieldType.ListBox)
                                {
                                    // List box rows set the Enabled state of the whole table
                                    // rather than of a single row. A locked device always disables
                                    // it, and when a page has several list boxes the last one
                                    // decides.
                                    bool enabled = (bool)resolveFunction(pgidElement.PropertyList.GetItemByName("Enabled"), devData, true);
                                    if (!this.context.DeviceUnLocked)
                                        enabled = false;
                                    pgTab.Enabled = enabled;
                                    wlIndex++;
                                }
                                else if (pgidElement.Type == PageElement.InputFieldType.CheckBox)
                                {
                                    wlIndex++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the error list from the dynamic-values XML. Missing or empty values count as 0
        /// for ZalvarenState, DetailedState and NamurState, and as null for DeviceStateList.
        /// </summary>
        private void UpdateErrorList(XmlElement dynInfo, DtmMethodsBase func, DtmMethodArgument arg)
        {
            var infoList = new List<ErrorInfo>();

            int zalvarenState = 0;
            XmlElement DynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
            var DynValNamur = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"NamurState\"]");

            if (DynVal != null)
            {
                if (DynVal.GetAttribute("valueStr") != "")
                {
                    zalvarenState = DtmMethodsBase.IntParse(DynVal.GetAttribute("valueStr"));
                }
            }

            int detailedState = 0;
            DynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DetailedState\"]");
            if (DynVal != null && !string.IsNullOrEmpty(DynVal.GetAttribute("valueStr")))
            {
                detailedState = DtmMethodsBase.IntParse(DynVal.GetAttribute("valueStr"));
            }

			string deviceStateList = null;
			DynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"DeviceStateList\"]");
			if (DynVal != null && !string.IsNullOrEmpty(DynVal.GetAttribute("valueStr")))
			{
				deviceStateList = DynVal.GetAttribute("valueStr");
			}

            int namurState = 0;

            if (DynValNamur != null)
            {
                if (DynValNamur.GetAttribute("valueStr") != "")
                {
                    namurState = DtmMethodsBase.IntParse(DynValNamur.GetAttribute("valueStr"));
                }
            }

            // Without a non-empty ZalvarenStates_Active value, infoList stays empty and the error
            // list is cleared. With one, its hex text is turned into bytes and passed, together
            // with the main and NAMUR states, to the function set's GetErrorList.
            DynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"ZalvarenStates_Active\"]");
            if (DynVal != null && !string.IsNullOrEmpty(DynVal.GetAttribute("valueStr")))
            {
                List<DeviceErrorCode> lstError = func.GetErrorList(arg, ByteArray.HexToBytes(DynVal.GetAttribute("valueStr")), zalvarenState, namurState);

                if (lstError.Count == 0)
                {
                    // An empty error list shows a single "OK" entry with the "O" icon instead of
                    // an empty table.
                    infoList.Add(new ErrorInfo { Label = "OK", IconId = "O" });
                }
                else
                {
                    foreach (DeviceErrorCode iter in lstError)
                    {
                        string symbol;
                        // Each category maps to a one-letter icon id: Failure F, Maintenance M,
                        // Out of specification S and Function check C. Errors of any other
                        // category are left out of the list.
                        switch (iter.Category)
                        {
                            case DeviceErrorCode.enErrorCategories.Failure:
                                symbol = "F";
                                break;

                            case DeviceErrorCode.enErrorCategories.Maintanance:
                                symbol = "M";
                                break;

                            case DeviceErrorCode.enErrorCategories.OutOfSpecification:
                                symbol = "S";
                                break;

                            case DeviceErrorCode.enErrorCategories.FunctionCheck:
                                symbol = "C";
                                break;

                            default:
                                symbol = null;
                                break;
                        }

                        if (symbol != null)
                        {
                            string reason = "";
                            string removal = "";
                            string detail;
                            // Reason and removal texts become one line per entry, each starting
                            // with " - ", joined by CRLF.
                            foreach (ErrorTextContext reasons in iter.ReasonTexte)
                            {
                                if (reason != "") reason += "\r\n";
                                reason += " - " + arg.Dictionary.Text(reasons.LabelId);
                            }
                            foreach (ErrorTextContext removals in iter.RemovalTexte)
                            {
                                if (removal != "") removal += "\r\n";
                                removal += " - " + arg.Dictionary.Text(removals.LabelId);
                            }
							// A detail is shown only for the error that matches the current main
							// state, and only when DetailedState is positive. For example, with
							// ErrorCode 36, zalvarenState 36 and detailedState 4, the detail is
							// "4".
							detail = iter.ErrorCode == zalvarenState && detailedState > 0 ? detailedState.ToString() : "";
							// When the XML carries a DeviceStateList, its details replace the
							// DetailedState detail for every error, even when that gives an empty
							// string.
							if (deviceStateList != null)
							{
								detail = GetDetailState(iter.ErrorCode, deviceStateList);
							}

                            // The label is the category letter, the error code padded to three
                            // digits and the error text; for example Failure with code 36 gives
                            // "F036 (text)".
                            infoList.Add(new ErrorInfo()
                            {
                                Label = symbol + iter.ErrorCode.ToString("000") + " (" + arg.Dictionary.Text(iter.LabelId) + ")",
                                IconId = symbol,
                                Reason = reason,
                                Action = removal,
                                Detail = detail
                            });
                        }
                    }
                }
            }

            // The list is always handed over, even when empty, so earlier entries never remain.
            this.pageTabErrorList.SetErrorList(infoList);
        }

		/// <summary>
		/// Collects the details listed for one error code. stateList holds semicolon-separated
		/// entries of comma-separated fields, where the second field is compared with the error
		/// code and the third is the detail. For example, "a,36,2;b,36,5;c,12,1" with code 36 gives
		/// "2, 5".
		/// </summary>
		private string GetDetailState(int errorCode, string stateList)
		{
			if (!string.IsNullOrEmpty(stateList))
			{
				string[] states = stateList.Split(';');
				string ret = "";

				foreach (string stateEntry in states)
				{
					string[] items = stateEntry.Split(',');
					// Every entry must have at least three fields with an integer second field,
					// since int.Parse and the index lookups throw otherwise.
					if (errorCode == int.Parse(items[1]))
					{
						ret += (ret == "" ? "" : ", ") + items[2];
					}
				}

				return ret;
			}

			// A null or empty list gives an empty detail.
			return "";
		}

        /// <summary>
        /// The status strip is prepared first. Additional diagnosis data is then switched off
        /// through the communication job data before the base class releases the page.
        /// </summary>
        public override void Release()
        {
            this.dynValuesStatusInfo1.PrepareToRelease();

            base.DoActions("SetCommJobData", "<AdditionalDiagnosisInfo enabled=\"0\"/>");

            base.Release();
        }


		/// <summary>
		/// Communication activity is only forwarded to the status strip, which shows it.
		/// </summary>
		public override void OnCommunicationActive(int commJob)
		{
            this.dynValuesStatusInfo1.Communication(commJob);
		}

		/// <summary>
		/// The base handler runs first, then the whole page is rebuilt so all dictionary texts are
		/// read again.
		/// </summary>
		public override void OnLanguageChanged(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			base.OnLanguageChanged(dictionary);
			this.AddInitialisation();
		}

		/// <summary>
		/// A parameter change can change visibility, labels and block numbers, so the page is
		/// rebuilt rather than patched.
		/// </summary>
		public override void OnParameterChanged()
		{
			this.AddInitialisation();
		}
		/// <summary>
		/// The online state controls whether the status strip is shown and how tables are
		/// initialised, so the page is rebuilt.
		/// </summary>
		public override void OnOnlineStateChanged()
		{
			this.AddInitialisation();
		}
		/// <summary>
		/// eventhandler for communications servide
		/// </summary>
		/// <param name="messageType">type from message generator in message data</param>
		/// <param name="messageData">message data</param>
		public override string ServiceCallback(String messageType, ZALVAREN.EddDtmSuite.Runtime.CommServiceResult messageData)
		{
			// Results of any job type other than dynamic values are ignored. The method answers
			// "1" in every case.
			if(messageData.JobType != CommJob.JobTypes.dynamicValues.ToString())
				return "1";

			if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
			{
				// After each dynamic-values update, additional diagnosis data is re-enabled for
				// the communication job, which Release turns off again.
				this.updateValues(messageType, messageData);
                this.DoActions("SetCommJobData", "<AdditionalDiagnosisInfo enabled=\"1\"/>");
			}
			return "1";
		}

        private void dynValuesStatusInfo1_ManualActualize(object sender, EventArgs e)
        {
            // A manual refresh from the status strip starts a new dynamic-values job, whose result
            // comes back through ServiceCallback.
            this.StartCommJob(JobRequestData.CreateJobRequestDataDynValues());
        }


   /// <summary>
   /// Turns a table action into a device reset. It maps the action id to a reset identifier, gets
   /// the reset XML from the function set, asks a Yes/No question and runs the "Reset" action only
   /// on Yes. An unknown action id, or empty reset XML, returns without asking.
   /// </summary>
   private void pageTab_OnAction(string tableId, string actionId)
        {
            DtmMethodArgument funcArgs = new DtmMethodArgument(this.devData, this.context, this.dictionary, 0);
            DtmMethodsBase func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);


            int relaisIndex = 0;

            // Relay statistics carry their index after the underscore. For example,
            // "ResetRelaisStatistic_2" gives index 2, and the id is then normalised so the single
            // check further down gives reset identifier 1502.
            if (actionId.StartsWith("ResetRelaisStatistic_"))
            {
                string[] parts = actionId.Split('_');
                relaisIndex = int.Parse(parts[1]);

                actionId = "ResetRelaisStatistic_";
            }

            string resetXml;
            // The HART device state reset is handled entirely here, with its own question, and
            // returns whatever the answer.
            if (actionId == "ResetHartDeviceState")
            {
                resetXml = func.ResetInformationXml((8001).ToString(), context);
                if (resetXml == "")
                {
                    return;
                }
                string messageText = func.ResetQuestionText(resetXml, devData, dictionary, context);
                DialogResult hartResult = context.SpecificFunctionContext.FdtQuestionBox(messageText, MessageBoxButtons.YesNo);
                if (hartResult == DialogResult.Yes)
                {
                    base.DoActions("Reset", resetXml);
                }
                return;
            }

            string resetTest = "";
            // Exactly one of these checks can match a given action id. Two ids share the same
            // reset identifier.
            if (actionId == "ResetUserMinMaxLevelDistance") resetTest = func.ResetInformationXml((4001).ToString(), context);
            if (actionId == "ResetUserMinMaxInterfaceDistance") resetTest = func.ResetInformationXml((5002).ToString(), context);
            if (actionId == "ResetUserMinMaxLevelReliability") resetTest = func.ResetInformationXml((5003).ToString(), context);
            if (actionId == "ResetUserMinMaxInterfaceReliability") resetTest = func.ResetInformationXml((5004).ToString(), context);
            if (actionId == "ResetUserMinMaxElectronicTemperature") resetTest = func.ResetInformationXml((5001).ToString(), context);
            if (actionId == "ResetUserMinMaxDielectricity") resetTest = func.ResetInformationXml((5005).ToString(), context);
            if (actionId == "ResetUserMinMaxSensorTemperature") resetTest = func.ResetInformationXml((5006).ToString(), context);
            if (actionId == "ResetUserMinMaxStaticPressure") resetTest = func.ResetInformationXml((5007).ToString(), context);
            if (actionId == "ResetUserMinMaxValuePhysical") resetTest = func.ResetInformationXml((4001).ToString(), context);
            if (actionId == "ResetUserMinMaxMeasurementRate") resetTest = func.ResetInformationXml((5011).ToString(), context);
            if (actionId == "ResetUserMinMaxSupplyVoltage") resetTest = func.ResetInformationXml((5012).ToString(), context);
            if (actionId == "ResetUserMinMaxPointAmplitude") resetTest = func.ResetInformationXml((5013).ToString(), context);
            if (actionId == "ResetUserMinMaxPointFrequence") resetTest = func.ResetInformationXml((5014).ToString(), context);
            if (actionId == "ResetUserMinMaxPointDegreeOfCoverage") resetTest = func.ResetInformationXml((5016).ToString(), context);
            if (actionId == "ResetUserMinMaxPointDegreeOfCoverage2") resetTest = func.ResetInformationXml((5017).ToString(), context);
            if (actionId == "ResetUserMinMaxAplSnr") resetTest = func.ResetInformationXml((5019).ToString(), context);

            if (actionId == "ResetRelaisStatistic_") resetTest = func.ResetInformationXml((relaisIndex + 1500).ToString(), context);

            // The first two totalizers use different reset identifiers depending on whether the
            // function set reports a Met8xx device.
            if (actionId == "ResetTotalizer_001") if (func.IsMet8xx(funcArgs)) resetTest = func.ResetInformationXml((2000).ToString(), context); else resetTest = func.ResetInformationXml((5008).ToString(), context);
            if (actionId == "ResetTotalizer_002") if (func.IsMet8xx(funcArgs)) resetTest = func.ResetInformationXml((2001).ToString(), context); else resetTest = func.ResetInformationXml((5009).ToString(), context);
            if (actionId == "ResetTotalizer_003") resetTest = func.ResetInformationXml((2002).ToString(), context);
            if (actionId == "ResetTotalizer_004") resetTest = func.ResetInformationXml((2003).ToString(), context);
            if (actionId == "ResetTotalizer_005") resetTest = func.ResetInformationXml((2004).ToString(), context);
            if (actionId == "ResetTotalizer_006") resetTest = func.ResetInformationXml((2005).ToString(), context);

            if (resetTest == "") return;

            string text = func.ResetQuestionText(resetTest, devData, dictionary, context);
            DialogResult result = context.SpecificFunctionContext.FdtQuestionBox(text, MessageBoxButtons.YesNo);
            
            if (result == DialogResult.Yes)
            {
                base.DoActions("Reset", resetTest);
            }
        }

        /// <summary>
        /// Evaluates an element property by its exact runtime type; subclasses match none of the
        /// branches. A missing property, or a method returning null, gives defaultReturn. Methods
        /// use the shared blockNo, references use block 0, constants are evaluated without context,
        /// and any other type yields null.
        /// </summary>
        private object resolveFunction(ElementProperty attr, InstanceVariables DevData, object defaultReturn)
        {
            if (attr == null)
            {
                return defaultReturn;
            }
            else if (attr.GetType() == typeof(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.ElementPropertyMethod))
            {
                ElementPropertyMethod method = (ElementPropertyMethod)attr;

                object retMethod = method.GetValue(context, DevData, dictionary, "", blockNo, paramList);

                if (retMethod == null)
                {
                    return defaultReturn;
                }
                else
                {
                    return retMethod;
                }
            }
            else if (attr.GetType() == typeof(ElementPropertyReference))
            {
                // Unlike the method branch, a null result from a reference is returned as is
                // rather than replaced by the default.
                return attr.GetValue(context, DevData, dictionary, "", 0, paramList);
            }
            else if (attr.GetType() == typeof(ElementPropertyConst))
            {
                return attr.GetValue(null, null, null, "", 0, null);
            }
            else return null;
        }

		private void lblHeader_Click(object sender, EventArgs e)
		{
		
		}
	}
}
