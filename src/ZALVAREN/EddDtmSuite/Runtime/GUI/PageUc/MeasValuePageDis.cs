/*
 * Shows measured values: a bar graph for the sensor value in mA, and for each block from
 * DisFunctions.MeasValuePageList a list item with a table page in exList1, keyed by the block
 * name. AddInitialisation builds the list and fills each row with its label and a "---"
 * placeholder. updateValues, called for each dynamicValues job result, then writes current values,
 * units and status symbols into those rows. onlineData and itemList are set by AddInitialisation
 * and read by updateValues, so a build must come before the first update. Language, parameter and
 * online state changes rebuild the page.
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
using ZALVAREN.EddDtmSuite.Runtime.Controls.BarGraphH;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc {
	public class MeasValuePageDis : SpecialPage {

		#region Member Data

		private MvItemInfoList itemList;
		private InstanceVariables onlineData;
		private System.Windows.Forms.Label lblHeader;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList exList1;
		private System.Windows.Forms.Label labelLevelPercent;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.BarGraphH.BargraphHCurrent bargraph;
		private System.ComponentModel.Container components = null;
		#endregion


		#region Constructor

		public MeasValuePageDis()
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
		#endregion


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.exList1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.ExList();
			this.labelLevelPercent = new System.Windows.Forms.Label();
			this.bargraph = new ZALVAREN.EddDtmSuite.Runtime.Controls.BarGraphH.BargraphHCurrent();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.AutoSize = true;
			this.lblHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(16, 12);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(70, 18);
			this.lblHeader.TabIndex = 32;
			this.lblHeader.Text = "Messwerte";
			// 
			// exList1
			// 
			this.exList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.exList1.DynamicListWidth = false;
			this.exList1.ListWidth = 300;
			this.exList1.Location = new System.Drawing.Point(10, 96);
			this.exList1.Name = "exList1";
			this.exList1.ShowPageLeft = false;
			this.exList1.Size = new System.Drawing.Size(492, 184);
			this.exList1.TabIndex = 31;
			// 
			// labelLevelPercent
			// 
			this.labelLevelPercent.Location = new System.Drawing.Point(16, 40);
			this.labelLevelPercent.Name = "labelLevelPercent";
			this.labelLevelPercent.Size = new System.Drawing.Size(104, 24);
			this.labelLevelPercent.TabIndex = 33;
			this.labelLevelPercent.Text = "Sensorwert";
			this.labelLevelPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bargraph
			// 
			this.bargraph.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bargraph.BackColor = System.Drawing.Color.White;
			this.bargraph.BarGraphColor = System.Drawing.Color.Empty;
			this.bargraph.CurrentValue = 4;
			this.bargraph.Location = new System.Drawing.Point(144, 40);
			this.bargraph.Name = "bargraph";
			this.bargraph.Size = new System.Drawing.Size(360, 48);
			this.bargraph.TabIndex = 34;
			this.bargraph.UnitStr = "mA";
			// 
			// MeasValuePageDis
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(bargraph);
			this.Controls.Add(labelLevelPercent);
			this.Controls.Add(lblHeader);
			this.Controls.Add(exList1);
			this.Name = "MeasValuePageDis";
			this.ResumeLayout(false);
		}

		#endregion


		#region Initialisation

		// --------------------------------------------------

		/// <summary>
		/// Basic Page inisalization
		/// Uses dynamic device data to set screen values
		/// </summary>
		/// --------------------------------------------------
		protected override bool AddInitialisation() {
			exList1.ListWidth = 280;
			setHelpId(this.Controls);
			onlineData = GetOnlineDeviceData();

			DtmMethodArgument dtmArg = new DtmMethodArgument(onlineData, context, dictionary);
			DisFunctions disFunc = (DisFunctions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

			lblHeader.Text = dictionary.Text("2001");
			labelLevelPercent.Text = dictionary.Text("3804");

			MesswertPageTableSg2 messPageTableMeasSensor = new MesswertPageTableSg2();

            exList1.ListWidth = 340;
            MesswertSensorListItem measSensorlistItem = new MesswertSensorListItem();

			// The bar colour comes from the view settings, and Refresh redraws the control with it
			// at once.
			bargraph.BarGraphColor = viewSettings.MeasValueBarGraphColor;
			bargraph.Refresh();

			// The list is cleared before the item list is requested, so a null result leaves the
			// list empty.
			exList1.ClearItems();

			itemList = disFunc.MeasValuePageList(dtmArg);

			if (itemList == null)
				return false;

			for (int i = 0; i < itemList.Blocks.Count; i++)
			{
				MvItemInfoList block = itemList.Blocks[i];

				measSensorlistItem = new MesswertSensorListItem();
                exList1.AddItem(measSensorlistItem, block.Name);
				measSensorlistItem.LabelText = block.Label;
				measSensorlistItem.Unit = "";
				measSensorlistItem.CurrentValue = "";
				measSensorlistItem.Width = 10;
                // Every list item starts with no status symbol; updateValues changes only the
                // table rows, never these list items.
                measSensorlistItem.Symbol = (int)MeasValueStatusSymbol.MeasStatusNone;

                messPageTableMeasSensor = new MesswertPageTableSg2();
                exList1.AddPage(messPageTableMeasSensor, block.Name);
				// The page is added under the block name before InitTable builds its rows from the
				// block's items.
				messPageTableMeasSensor.InitTable(block,context.CommunicationPossible);

				for (int itemIndex = 0; itemIndex < block.Items.Count; itemIndex++)
				{
					string label = block.Items[itemIndex].Label;
					// Each row shows its label and "---" until the first dynamic values arrive.
					messPageTableMeasSensor.SetValue(itemIndex,label,"---");
				}
			}
			
			exList1.ShowItems();
			exList1.SelectItem(0);
			
			// The unit is set back to mA on each rebuild.
			bargraph.UnitStr = "mA";
			return true;
		}
		#endregion


		#region Service Callback

		// --------------------------------------------------

		/// <summary>
		/// Page.ServiceCallback override
		/// Handle Communication Service Calls
		/// Show the results
		/// </summary>
		/// --------------------------------------------------
		public override string ServiceCallback(string messageType, CommServiceResult messageData) {
			if (messageData.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
			{	
				AddInitialisation();
			}
			if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString()) {
				updateValues(messageType, messageData);
			}
			return "1";
		}
		#endregion


		/// -------------------------------------------------------

		#region Language and Parameter Changes

		// --------------------------------------------------

		/// <summary>
		/// Page.OnLanguageChanged override
		/// Translate any language dependent string and update the screen
		/// </summary>
		/// --------------------------------------------------
		public override void OnLanguageChanged(TextProvider dictionary) {
			base.OnLanguageChanged(dictionary);
			AddInitialisation();
		}

		// --------------------------------------------------

		/// <summary>
		/// Page.OnParameterChanged override
		/// Input data has been changed, check and update
		/// </summary>
		/// --------------------------------------------------
		public override void OnParameterChanged() {
			AddInitialisation();
		}
		

		public override void OnOnlineStateChanged() {
			AddInitialisation();
		}
		#endregion


		#region Update Values

		/// <summary>
		/// updates values of measValue page
		/// value are provided via the dynamic values xml element
		/// </summary>
		private void updateValues(string messageType, CommServiceResult messageData) {
			DtmMethodArgument dtmArg = new DtmMethodArgument(onlineData, context, dictionary);

			System.Xml.XmlElement dynValue = (messageData.SpecificData as CsrDynValues).GetDynValues();

			bool sensorValueStatusOk = true;

			// The sensor value is the DynVal child whose name attribute is "SensorValue".
			System.Xml.XmlElement sensorValue = (System.Xml.XmlElement)dynValue.SelectSingleNode("DynVal[@name=\"" + "SensorValue" + "\"]");

			// Only a status attribute of exactly "3" counts as usable; any other status leaves the
			// bar at its fallback value.
			if (sensorValue.GetAttribute("status") != "3")
				sensorValueStatusOk = false;

			if (sensorValueStatusOk) {
				// The value is read from the valueStr attribute and parsed with
				// DtmMethodsBase.DoubleParse.
				double bargraphValue = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase.DoubleParse(sensorValue.GetAttribute("valueStr"));
				bargraph.CurrentValue = bargraphValue;
			}
			else
				bargraph.CurrentValue = 4; 

			// The bar is shown only while communication is possible; its value is still updated
			// while hidden.
			bargraph.Visible = context.CommunicationPossible;

			for (int i = 0; itemList != null && i < itemList.Blocks.Count; i++)
			{					
				MvItemInfoList blockSensor = itemList.Blocks[i];

				MesswertPageTableSg2 measTablePage;
				// Each block got exactly this page type under its name in AddInitialisation, so
				// the cast finds its table.
				measTablePage = (MesswertPageTableSg2)exList1.pageItems.GetItemByID(blockSensor.Name);

				for(int j = 0; j< blockSensor.Items.Count; j++)
				{
					if (blockSensor.Items[j].DataFunction != null)
					{
						DynamicValueParameter value = blockSensor.Items[j].DataFunction(dynValue, blockSensor.Items[j].Name, dtmArg) as DynamicValueParameter;
						
						// The symbol stays MeasStatusNone unless the state icon is Warning or
						// Error, e.g. Warning gives MeasStatusWaring.
						MeasValueStatusSymbol symbol = MeasValueStatusSymbol.MeasStatusNone;
 
						if (value.StateIcon == DynamicValueParameter.StateIconSelection.Warning)
							symbol = MeasValueStatusSymbol.MeasStatusWaring;
						
						if (value.StateIcon == DynamicValueParameter.StateIconSelection.Error)
							symbol = MeasValueStatusSymbol.MeasStatusError;
						
						// Row j gets its label, value text, unit, symbol and state info, and its
						// tooltip is cleared on every update.
						measTablePage.SetValue(j, blockSensor.Items[j].Label, value.ValueText, value.UnitText, symbol, value.StateInfo);
						measTablePage.SetToolTip(j,"");
					}
					else 
					{
						// Rows without a data function are reset to the "---" placeholder on every
						// update.
						measTablePage.SetValue(j, "---");
						measTablePage.SetToolTip(j,"");
					}
				}
			}
		}
		#endregion
	}
}
