/*
 * Lists the device addresses configured as inputs for a slave application (summation, weigh scale
 * summation or norm compensation) and matches each address to an entry in an XML child list,
 * showing its tag, name and serial number. AddInitialisation picks the application from the page
 * name and device class, fills an optional count-mode dropdown, and then draws the picture, fills
 * the list and sets the status, in that order. The Modify button starts an assistant chosen by the
 * application. The dropdown writes the matching count-mode variable back and marks it offline
 * changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
//für GetChildList
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Liste der DeviceParamter zusammengestellt aus Values von HART Slaves.
	/// </summary>
	public class SummationInputsPage : specialPagePict
	{
		private System.Windows.Forms.ColumnHeader columnAddr;
		private System.Windows.Forms.ColumnHeader columnTag;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnSnr;
		private System.Windows.Forms.Button buttonModify;
		private System.Windows.Forms.ListView listSensor;

		/// <summary>
		/// Set once in AddInitialisation; it selects the input list variable, the picture, the
		/// assistant started by Modify and the count-mode variable.
		/// </summary>
		private ProTracFunctions.Applications slaveApplication;
		private sgDropdownList sgListSumm;

		private Container components = null;

		///<summary>
		///
		///</summary>
		public SummationInputsPage()
		{
			// This call is required by the Win Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listSensor = new System.Windows.Forms.ListView();
			this.columnAddr = new System.Windows.Forms.ColumnHeader();
			this.columnTag = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.columnSnr = new System.Windows.Forms.ColumnHeader();
			this.buttonModify = new System.Windows.Forms.Button();
			this.sgListSumm = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelParameter.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.sgListSumm);
			this.panelParameter.Controls.Add(this.buttonModify);
			this.panelParameter.Controls.Add(this.listSensor);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Size = new System.Drawing.Size(584, 208);
			// 
			// pnlHd
			// 
			this.pnlHd.Name = "pnlHd";
			this.pnlHd.Size = new System.Drawing.Size(584, 24);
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
			this.panelPict.Size = new System.Drawing.Size(584, 200);
			// 
			// pictureHeader
			// 
			this.pictureHeader.Name = "pictureHeader";
			this.pictureHeader.Size = new System.Drawing.Size(584, 200);
			// 
			// listSensor
			// 
			this.listSensor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnAddr,
																						 this.columnTag,
																						 this.columnType,
																						 this.columnSnr});
			this.listSensor.Location = new System.Drawing.Point(16, 16);
			this.listSensor.Name = "listSensor";
			this.listSensor.Size = new System.Drawing.Size(456, 136);
			this.listSensor.TabIndex = 0;
			this.listSensor.View = System.Windows.Forms.View.Details;
			// 
			// columnAddr
			// 
			this.columnAddr.Text = "Address";
			this.columnAddr.Width = 53;
			// 
			// columnTag
			// 
			this.columnTag.Text = "Device TAG";
			this.columnTag.Width = 85;
			// 
			// columnType
			// 
			this.columnType.Text = "Device Type";
			this.columnType.Width = 133;
			// 
			// columnSnr
			// 
			this.columnSnr.Text = "Serial number";
			this.columnSnr.Width = 174;
			// 
			// buttonModify
			// 
			this.buttonModify.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonModify.Location = new System.Drawing.Point(496, 16);
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.Size = new System.Drawing.Size(80, 24);
			this.buttonModify.TabIndex = 1;
			this.buttonModify.Text = "Modify";
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// sgListSumm
			// 
			this.sgListSumm.CurrentValue = null;
			this.sgListSumm.CurrentValueId = -1;
			this.sgListSumm.EditSize = EditSize.Size350;
			this.sgListSumm.HelpLink = null;
			this.sgListSumm.Indent = Indent.Indent0;
			this.sgListSumm.Label = "eingangswerte für summierung";
			this.sgListSumm.Location = new System.Drawing.Point(16, 168);
			this.sgListSumm.MeasValueStatus = MeasValueStatusSymbol.None;
			this.sgListSumm.MeasValueStatusSymbolInfo = "";
			this.sgListSumm.Name = "sgListSumm";
			this.sgListSumm.Size = new System.Drawing.Size(480, 24);
			this.sgListSumm.Sorted = false;
			this.sgListSumm.State = State.Empty;
			this.sgListSumm.TabIndex = 5;
			this.sgListSumm.ToolTip = null;
			this.sgListSumm.ToolTipStatus = null;
			this.sgListSumm.ValueChanged += new System.EventHandler(this.sgListSumm_ValueChanged);
			// 
			// SummationInputsPage
			// 
			this.Name = "SummationInputsPage";
			this.Size = new System.Drawing.Size(584, 432);
			this.panelParameter.ResumeLayout(false);

		}
		#endregion


		//Überschriebene Methode, 
		//wird einmalig aufgerufen. Ersetzt den Konstruktor
		/// <summary>
		/// (to be overwritten)<br></br>
		/// Create all additional objects on the page, eg. new panels and user controls. <br></br>
		/// This Method is called only once.<br></br>
		/// </summary>
		/// <returns></returns>
		protected override bool AddInitialisation()
		{
			SetHeader(dictionary.Text(pg.HeaderId), "");

			buttonModify.Text = dictionary.Text("2088");

			listSensor.Columns[0].Text = dictionary.Text("40");
			listSensor.Columns[1].Text = dictionary.Text("6052");
			listSensor.Columns[2].Text = dictionary.Text("31360");
			listSensor.Columns[3].Text = dictionary.Text("1099");

			ProTracFunctions funcs = new ProTracFunctions();
			DtmMethodArgument meth = new DtmMethodArgument(devData, context, dictionary);

			// Check, if Application is Gamma
			if(pg.Name == "InputNormCompensation")
			{
				// A page named InputNormCompensation always means norm compensation; otherwise
				// weigh-class devices use weigh scale summation and all other devices use plain
				// summation.
				slaveApplication = ProTracFunctions.Applications.normCompensation;
			}
			else 
			{
				if(funcs.GetDeviceClass(context.DeviceTypeId) == ProTracFunctions.ProtracDeviceClass.weigh) slaveApplication = ProTracFunctions.Applications.weighScaleSumSlave;
				else slaveApplication = ProTracFunctions.Applications.summationSlave;
			}

			//ab version J kann die Rechenmethode z.B Totalisierung vom Servicetechniker für Gamma und Dichte eingestellt werden
			sgListSumm.Visible = false;
			// The dropdown is shown only when the device is J-compatible, IsZalvarenService
			// returns true and ApprovalSil is 0.
			int approvalSil = meth.Variables.GetVariable("ApprovalSil").ValueInt;
			if(funcs.IsCompatibleVersion("J", devData) && funcs.IsZalvarenService(meth) && approvalSil == 0)
			{
				int counter = 0;
				bool itemFound = false;
				// Only summation and norm compensation have a count-mode variable; weigh scale
				// summation leaves itemFound false, so the dropdown stays hidden.
				if(slaveApplication == ProTracFunctions.Applications.summationSlave)
				{
					counter = devData.GetVariable("SummationCountMode").ValueInt;
					itemFound = true;
				}
				else if(slaveApplication == ProTracFunctions.Applications.normCompensation)
				{
					counter = devData.GetVariable("NormCompCountMode").ValueInt;
					itemFound = true;
				}

				if(itemFound)
				{
					sgListSumm.Visible = true;
					sgListSumm.Label = meth.Dictionary.Text("AuthorB_sId_151216_082415");

					// If the stored mode matches no item, the selection falls back to id 0; for
					// example, a stored 3 with items 0, 1 and 2 selects 0.
					int maxCounter = 0;
					SelectionList selList = funcs.SummationCountMode(meth);
					foreach(SelctionListItem item in selList.Items)
					{
						sgListSumm.Add(item.NumValue, item.Label);
						if(item.NumValue == counter) maxCounter = counter;
					}
					sgListSumm.CurrentValueId = maxCounter;
				}
			}
			showInfo();

			setHelpId(Controls);
			fillList();

			// Depends on sgListSumm.Visible having been decided above.
			updateStatus();

			return true;
		}

		private void fillList()
		{
			ProTracFunctions funcs = new ProTracFunctions();
			// Each input is an indexed instance of this variable; the count says how many indices
			// to read.
			string variableName = funcs.GetInputListName(slaveApplication);
			int slaveInputCount = funcs.GetSlaveInputCount(slaveApplication, devData);

			// retreive childlist from Device DTM
			ProTracFunctions pf = new ProTracFunctions();
			DtmMethodArgument meth = new DtmMethodArgument(devData, context, dictionary);
			string xmlText="";

			// J-compatible devices get the list from ParentDtm; older ones ask the host through
			// the GetChildList action.
			if(pf.IsCompatibleVersion("J", devData))
			{
				xmlText = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetProtracDtmListForSlaveSelection(context, pf.IsCommunicationMaster(meth), devData);
			}
			else 
			{
				xmlText = host.DoActions("GetChildList", "");
			}

			XmlDocument childList = new XmlDocument();
			try 
			{
				childList.LoadXml(xmlText);
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.Write("Error in ChildList:" + e.Message + "\n" + xmlText, context.DtmSystemTag);
				return;
			}

			bool textExists = false;	// true wenn ein Sensorname vorhanden ist und deswegen die Spalten tag, type, snr angezeigt werden
			for(int i=0; i<slaveInputCount; i++) 
			{
				InstanceVariable var = devData.GetVariable(variableName, "", 0, i);
				// Missing indices are skipped, so the list can have fewer rows than
				// slaveInputCount.
				if(var == null) continue; 
				ListViewItem inputEntry = listSensor.Items.Add(new ListViewItem(var.ValueStr));

				// Get child with the current device address
				XmlElement child = ProTracFunctions.GetChildForAddress(var.ValueInt, childList);
				if(child != null) 
				{
					// The matched XmlElement is kept on the row.
					inputEntry.Tag = child;
					inputEntry.SubItems.Add(child.GetAttribute("tag"));
					inputEntry.SubItems.Add(child.GetAttribute("name"));
					inputEntry.SubItems.Add(child.GetAttribute("snr"));
					inputEntry.Checked = true;
					inputEntry.BackColor = viewSettings.AddInfoAreaColor;
					// falls mindestes ein Attribut belegt ist,
					if ( (child.GetAttribute("tag")!= "" || child.GetAttribute("name") != "") ||
						child.GetAttribute("snr") != "") textExists = true;
				}
			}

			if (!textExists)
			{
				// If no matched child has a tag, name or serial number, those columns are hidden
				// and the list is narrowed to 90 pixels, so the button moves to 16 + 90 + 24 =
				// 130.
				listSensor.Columns[1].Width = 0;
				listSensor.Columns[2].Width = 0;
				listSensor.Columns[3].Width = 0;
				listSensor.Width = 90;
				buttonModify.Left = listSensor.Location.X + listSensor.Width + 24;
			}
		}

		#region ButtonEvents
		private void buttonModify_Click(object sender, System.EventArgs e)
		{
			ProTracFunctions pf = new ProTracFunctions();
			// Each application starts its own assistant; any other value does nothing.
			switch(slaveApplication)
			{
				case ProTracFunctions.Applications.summationSlave:
					DoActions("StartAssistent", "StartProtracInputAssistentSumm");
					break;
				case ProTracFunctions.Applications.weighScaleSumSlave:
					DoActions("StartAssistent", "StartProtracInputAssistentWeighSumm");
					break;
				case ProTracFunctions.Applications.normCompensation:
					DoActions("StartAssistent", "StartProtracInputAssistentNorm");
					break;
			}
		}
		#endregion

		private void showInfo()
		{
			//PictureGenerator 
			pictGen = Util.PictureGenerator.GetPictureGenerator("PictureGeneratorProTracSensorSelection");
			pictGen.Initialize(context.DtmPath+@"\Bitmaps\", viewSettings, devData, 0, dictionary, context);
			// The picture is chosen by the enum member's name, such as summationSlave.
			pictureHeader.Image = pictGen.GetPicture(slaveApplication.ToString());
		}

		///<summary>
		///Aktualisiert den Status der Controls am Bildschirm
		///</summary>
		private void updateStatus()
		{
			// State is only updated while the dropdown is visible; weigh scale summation never
			// reaches the switch.
			if(sgListSumm.Visible) 
			{
				State index = State.Empty;
				switch(slaveApplication)
				{
					case ProTracFunctions.Applications.summationSlave:
						if (devData.GetVariable("SummationCountMode").Modified == 1) index = State.Modify;
						break;
					case ProTracFunctions.Applications.normCompensation:
						if (devData.GetVariable("NormCompCountMode").Modified == 1) index = State.Modify;
						break;
				}
				sgListSumm.State = index;
			}
		}

		private void sgListSumm_ValueChanged(object sender, EventArgs e)
		{
			// The weigh scale case writes no variable, yet status refresh and OnParameterChanged
			// still run.
			switch(slaveApplication)
			{
				case ProTracFunctions.Applications.summationSlave:
					devData.GetVariable("SummationCountMode").ValueInt = sgListSumm.CurrentValueId;
					devData.GetVariable("SummationCountMode").SetOfflineChanged();
					break;
				case ProTracFunctions.Applications.normCompensation:
					devData.GetVariable("NormCompCountMode").ValueInt = sgListSumm.CurrentValueId;
					devData.GetVariable("NormCompCountMode").SetOfflineChanged();
					break;
			}
			updateStatus(); 
			OnParameterChanged(false);
		}
	}
}
