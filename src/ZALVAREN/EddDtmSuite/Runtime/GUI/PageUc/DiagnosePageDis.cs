/*
 * Builds a diagnosis page from a list of blocks supplied by DisFunctions.DiagValuePageList and
 * keeps it current from dynamic values sent by the communication layer. AddInitialisation creates
 * one status list item and one detail page per block in exList1, both keyed by the block name.
 * ServiceCallback later looks them up by that same name to fill in messages, symbols, table values
 * and grid rows. itemList is the state the two share, and while it is null, updates are skipped.
 * Language, online state and parameter changes all rebuild the page from scratch.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;    // Dictionary

using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc {
	public class DiagnosePageDis : SpecialPage {

		#region Member Data

		/// <summary>
		/// Block list from the last successful AddInitialisation; ServiceCallback walks it to find
		/// the matching list items and pages.
		/// </summary>
		private MvItemInfoList itemList = null;

		private InstanceVariables onlineData;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList exList1;
		private System.Windows.Forms.Label lblHdInfo;
		private System.Windows.Forms.Label lblHeader;
		private System.ComponentModel.Container components = null;
		#endregion


		#region Constructor

		public DiagnosePageDis()
			: base() {
			InitializeComponent();
		}
		#endregion


		/// -------------------------------------------------------

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
			this.lblHdInfo = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// exList1
			// 
			this.exList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.exList1.DynamicListWidth = false;
			this.exList1.ListWidth = 300;
			this.exList1.Location = new System.Drawing.Point(10, 80);
			this.exList1.Name = "exList1";
			this.exList1.ShowPageLeft = false;
			this.exList1.Size = new System.Drawing.Size(492, 200);
			this.exList1.TabIndex = 25;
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
			// DiagnosePageDis
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(lblHdInfo);
			this.Controls.Add(lblHeader);
			this.Controls.Add(exList1);
			this.Name = "DiagnosePageDis";
			this.ResumeLayout(false);

		}
		#endregion


		#endregion


		#region Initialisation

		// --------------------------------------------------

		/// <summary>
		/// Basic userPage inisalization
		/// Uses dynamic device data to set screen values
		/// </summary>
		/// --------------------------------------------------
		protected override bool AddInitialisation() {
			exList1.ListWidth = 280;
			setHelpId(this.Controls);

			onlineData = GetOnlineDeviceData();

			// The functions object is chosen by the context's function namespace and cast to
			// DisFunctions; both the block list and each block's data functions come from it.
			DisFunctions disFunc = (DisFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

			// Create Items
			DiagListItemSensorStatus diagListItem = new DiagListItemSensorStatus();
			DiagPageInfo diagPageInfo = new DiagPageInfo();
			DiagPageTableSg2 diagPageTableSensor = new DiagPageTableSg2(dictionary);

			DtmMethodArgument dtmArg = new DtmMethodArgument(onlineData, context, dictionary);
			itemList = disFunc.DiagValuePageList(dtmArg);

			// On a null list the method returns false before ClearItems, so the items from an
			// earlier build stay on screen.
			if (itemList == null)
				return false;

			exList1.ClearItems();

			lblHeader.Text = dictionary.Text("100");
			lblHdInfo.Text = "("+dictionary.Text("4651")+")";

			// Each block's list item starts with the Good symbol and empty message and error
			// texts; real status arrives with the first dynamicValues callback.
			for (int i = 0; i < itemList.Blocks.Count; i++) {
				MvItemInfoList blockSensor = itemList.Blocks[i];

				diagListItem = new DiagListItemSensorStatus();
				exList1.AddItem(diagListItem, blockSensor.Name);
				diagListItem.Name = blockSensor.Name;
				diagListItem.LabelText = blockSensor.Label;
				diagListItem.ErrorText = "";
				diagListItem.MessageText = "";
				diagListItem.Width = 100;

				// The view type decides the detail page: PageInfo always gets a DiagPageInfo,
				// PageTable gets a DiagPageTableSg2 only when the block has items, and PageGrid
				// gets a DiagPageGrid only when the block is an MvTableItemInfo carrying a caption
				// and width.
				switch (blockSensor.ViewType) {
					case MvItemInfoList.ViewTypeSelection.PageInfo:
						diagListItem.Symbol = (int)ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;

						diagPageInfo = new DiagPageInfo();
                        exList1.AddPage(diagPageInfo, blockSensor.Name);
						break;
					case MvItemInfoList.ViewTypeSelection.PageTable:
						diagListItem.Symbol = (int)ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;

						if (blockSensor.Items.Count > 0) {
							diagPageTableSensor = new DiagPageTableSg2(dictionary);
                            exList1.AddPage(diagPageTableSensor, blockSensor.Name);
							// The table rows are built from the block's items together with the
							// current CommunicationPossible flag.
							diagPageTableSensor.InitTable(blockSensor,context.CommunicationPossible);
						}
						break;
					case MvItemInfoList.ViewTypeSelection.PageGrid:
						diagListItem.Symbol = (int)ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Good;
						
						MvTableItemInfo blockSensorWithTable = blockSensor as MvTableItemInfo;

						if (blockSensorWithTable != null)
						{
							DiagPageGrid diagPageTable = new DiagPageGrid();
                            exList1.AddPage(diagPageTable, blockSensorWithTable.Name);
							diagPageTable.InitGrid(blockSensorWithTable.Caption, blockSensorWithTable.Width);
						}
						break;
				}
			}
			
			exList1.ShowItems();
			// After every rebuild the first block is selected again, whichever page was open
			// before.
			exList1.SelectItem(0);
			return true;
		}
		#endregion


		#region Service Callback

		// --------------------------------------------------

		/// <summary>
		/// Tab.ServiceCallback override
		/// Handle Communication Service Calls
		/// Show the results
		/// </summary>
		/// --------------------------------------------------
		public override string ServiceCallback(string messageType, CommServiceResult messageData) 
		{
			// reinit screen after readParamJob has finished
			if (messageData.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
			{	
				AddInitialisation();
			}

			// Only dynamicValues results update values; their specific data is read as
			// CsrDynValues, whose XML holds the current device values.
			if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString()) 
			{
				System.Xml.XmlElement dynValue = (messageData.SpecificData as CsrDynValues).GetDynValues();
				// Unlike AddInitialisation, the update passes devData rather than the online data
				// to the block data functions.
				DtmMethodArgument dtmArg = new DtmMethodArgument(this.devData,context,dictionary);
				DisFunctions disFunc = (DisFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
				
				// The null check lets callbacks that arrive before a successful build pass without
				// touching the list.
				for (int i = 0; itemList != null && i < itemList.Blocks.Count; i++)
				{
					MvItemInfoList blockSensor = itemList.Blocks[i];

					// The cast yields null for table and grid pages; only the PageInfo branch uses
					// pageInfo.
					DiagPageInfo pageInfo = exList1.pageItems.GetItemByID(blockSensor.Name) as DiagPageInfo;

					switch (blockSensor.ViewType)
					{
						case MvItemInfoList.ViewTypeSelection.PageInfo:
							
							DiagListItemSensorStatus diagListItem = (DiagListItemSensorStatus)exList1.GetListItem(blockSensor.Name);
						
							// The block's data function evaluates the dynamic XML for this block
							// name and supplies the short message for the list item, the longer
							// page message, the error text, the symbol and its tooltip.
							DiagnosisItemDataDiagPage diagInfoPage = blockSensor.DataFunction(dynValue, blockSensor.Name, dtmArg) as DiagnosisItemDataDiagPage;
							diagListItem.MessageText = diagInfoPage.ShortMessageText;
							diagListItem.ErrorText = diagInfoPage.ErrorText;
							pageInfo.MessageText = diagInfoPage.PageMessageText;
							diagListItem.Symbol = (int)diagInfoPage.Symbol;
							diagListItem.SymbolTooltip = diagInfoPage.SymbolTooltip;

							break;
						case MvItemInfoList.ViewTypeSelection.PageTable:
							DiagListItemSensorStatus diagListItemTable = (DiagListItemSensorStatus)exList1.GetListItem(blockSensor.Name);
							// A table block may have no block-level data function; its list item
							// then keeps its previous texts and symbol while the rows below are
							// still updated.
							if (blockSensor.DataFunction != null)
							{
								DiagnosisItemDataDiagPage diagInfoTable = blockSensor.DataFunction(dynValue, blockSensor.Name, dtmArg) as DiagnosisItemDataDiagPage;
								diagListItemTable.MessageText = diagInfoTable.ShortMessageText;
								diagListItemTable.ErrorText = diagInfoTable.ErrorText;
								
								diagListItemTable.Symbol = (int)diagInfoTable.Symbol;
								diagListItemTable.SymbolTooltip = diagInfoTable.SymbolTooltip;
							}

							DiagPageTableSg2 pageTable = exList1.pageItems.GetItemByID(blockSensor.Name) as DiagPageTableSg2;

							// Row index j follows the order of blockSensor.Items used by
							// InitTable, so each item's text lands in its own row; rows without a
							// data function keep their value but still get their button state from
							// DeviceUnLocked.
							for (int j = 0; j < blockSensor.Items.Count; j++)
							{
								if (blockSensor.Items[j].DataFunction != null)
								{
									DiagnosisItemDataDiagParameter dataTableParameter = blockSensor.Items[j].DataFunction(dynValue, blockSensor.Items[j].Name, dtmArg) as DiagnosisItemDataDiagParameter;
									
									pageTable.SetValue(j, dataTableParameter.Text);
								}
								pageTable.SetEnabledBt(j, context.DeviceUnLocked);
							}
							break;
						case MvItemInfoList.ViewTypeSelection.PageGrid:
							DiagPageGrid diagPageTable = (DiagPageGrid)exList1.pageItems.GetItemByID(blockSensor.Name);
							// Grid pages exist only for MvTableItemInfo blocks, so a block without
							// one is skipped.
							if (diagPageTable == null)
								break;

							DiagnosisItemDataDiagTable dataGridParameter = blockSensor.DataFunction(dynValue, blockSensor.Name, dtmArg) as DiagnosisItemDataDiagTable;
							for (int j = 0; j < dataGridParameter.RowCount; j++)
							{
								string[] rowValue = dataGridParameter.GetRow(j);
								// Each row is passed with its index as a string key, e.g. the
								// third row as "2".
								diagPageTable.SetRow(rowValue, j.ToString());
							}
							break;
					}
				}
				// After each update the job data requests additional diagnosis info only while the
				// page with id "Inputs" is selected; with any other page selected, the next update
				// turns it off.
				DoActions("SetCommJobData", exList1.SelectedPageId == "Inputs"? "<AdditionalDiagnosisInfo enabled=\"1\"/>": "<AdditionalDiagnosisInfo enabled=\"0\"/>");
			}
			// The callback returns "1" for every message, whatever its type.
			return "1";
		}
		#endregion


		/// -------------------------------------------------------

		#region Language and Parameter Changes

		// --------------------------------------------------

		/// <summary>
		/// Tab.OnLanguageChanged override
		/// Translate any language dependent string and update the screen
		/// </summary>
		/// --------------------------------------------------
		public override void OnLanguageChanged(TextProvider dictionary) {
			base.OnLanguageChanged(dictionary);
			AddInitialisation();
		}


		// --------------------------------------------------

		/// <summary>
		/// Tab.OnOnlineStateChanged override
		/// Tries to re-init screen
		/// </summary>
		/// --------------------------------------------------
		public override void OnOnlineStateChanged() {
			AddInitialisation();
		}


		// --------------------------------------------------

		/// <summary>
		/// Tab.OnParameterChanged override
		/// Input data has been changed, check and update
		/// </summary>
		/// --------------------------------------------------
		public override void OnParameterChanged() {
			AddInitialisation();
		}

		public override void Release() {
			// Additional diagnosis info is switched off before the base release, so it does not
			// stay requested after the page goes away.
			DoActions("SetCommJobData", "<AdditionalDiagnosisInfo enabled=\"0\"/>");
			base.Release();
		}
		#endregion
	}
}
