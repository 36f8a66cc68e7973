/*
 * A wizard page that chooses which child devices take part in cyclic communication: either all of
 * them, through one checkbox, or the rows checked in a list. initPage reads CyclicCommManually to
 * set the checkbox and the list's visibility. It then calls fillList, which builds one row per
 * child found in an XML device list for addresses 0 to 99. A row starts checked when its bit is
 * set in CyclicCommMaster. ValidatePage writes the choice back to CyclicCommMaster and
 * CyclicCommManually and flags both as offline-changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für AssCommunicationMember.
	/// </summary>
	public class AssCommunicationMember : AssistentPageBase
	{
		private System.Windows.Forms.PictureBox pictureAppl;
		/// <summary>
		/// Checkbox list with one row per child device; the first column holds the decimal address
		/// that ValidatePage parses back into a bit index.
		/// </summary>
		private System.Windows.Forms.ListView listSensor;
		private System.Windows.Forms.ColumnHeader columnAddress;
		private System.Windows.Forms.ColumnHeader columnTag;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnSnr;
        private sgControls.sgLabel sgLblInfo;
        private sgControls.sgCheckbox sgCheckboxCommAll;
	    private System.ComponentModel.Container components = null;

		public AssCommunicationMember()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.listSensor = new System.Windows.Forms.ListView();
			this.columnAddress = new System.Windows.Forms.ColumnHeader();
			this.columnTag = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.columnSnr = new System.Windows.Forms.ColumnHeader();
            this.sgLblInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgCheckboxCommAll = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(648, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgCheckboxCommAll);
            this.panelEdit.Controls.Add(this.sgLblInfo);
            this.panelEdit.Controls.Add(this.listSensor);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(648, 314);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(648, 32);
            this.panelHeader.Visible = true;
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(648, 36);
            // 
            // pictureAppl
            // 
			this.pictureAppl.Location = new System.Drawing.Point(12, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(576, 272);
			this.pictureAppl.TabIndex = 10;
			this.pictureAppl.TabStop = false;
			// 
			// listSensor
			// 
			this.listSensor.CheckBoxes = true;
			this.listSensor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnAddress,
																						 this.columnTag,
																						 this.columnType,
																						 this.columnSnr});
			this.listSensor.FullRowSelect = true;
			this.listSensor.GridLines = true;
			this.listSensor.Location = new System.Drawing.Point(48, 96);
			this.listSensor.MultiSelect = false;
			this.listSensor.Name = "listSensor";
			this.listSensor.Size = new System.Drawing.Size(450, 192);
			this.listSensor.TabIndex = 3;
			this.listSensor.View = System.Windows.Forms.View.Details;
			// 
			// columnAddress
			// 
			this.columnAddress.Text = "Adresse";
			this.columnAddress.Width = 67;
			// 
			// columnTag
			// 
			this.columnTag.Text = "TAG";
			this.columnTag.Width = 127;
			// 
			// columnType
			// 
			this.columnType.Text = "Typ";
			this.columnType.Width = 129;
			// 
			// columnSnr
			// 
			this.columnSnr.Text = "Seriennummer";
			this.columnSnr.Width = 120;
			// 
			// sgLblInfo
			// 
            this.sgLblInfo.HelpLink = null;
            this.sgLblInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLblInfo.Label = null;
            this.sgLblInfo.Location = new System.Drawing.Point(12, 12);
            this.sgLblInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotActive;
            this.sgLblInfo.MeasValueStatusSymbolInfo = "";
            this.sgLblInfo.Name = "sgLblInfo";
            this.sgLblInfo.Size = new System.Drawing.Size(730, 36);
            this.sgLblInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLblInfo.TabIndex = 4;
            this.sgLblInfo.ToolTip = null;
            this.sgLblInfo.ToolTipStatus = null;
			// 
			// sgCheckboxCommAll
			// 
            this.sgCheckboxCommAll.CurrentValue = false;
            this.sgCheckboxCommAll.HelpLink = null;
            this.sgCheckboxCommAll.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgCheckboxCommAll.Label = null;
            this.sgCheckboxCommAll.Location = new System.Drawing.Point(12, 54);
            this.sgCheckboxCommAll.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotActive;
            this.sgCheckboxCommAll.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxCommAll.Name = "sgCheckboxCommAll";
            this.sgCheckboxCommAll.Size = new System.Drawing.Size(730, 24);
            this.sgCheckboxCommAll.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgCheckboxCommAll.TabIndex = 5;
            this.sgCheckboxCommAll.ToolTip = null;
            this.sgCheckboxCommAll.ToolTipStatus = null;
            this.sgCheckboxCommAll.ValueChanged += new System.EventHandler(this.sgCheckboxCommAll_ValueChanged);
			// 
			// AssCommunicationMember
			// 
			this.Name = "AssCommunicationMember";
			this.Size = new System.Drawing.Size(648, 546);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

		}
#endregion

		
		#region virtual methodes from AssistentPageBase
		/// <summary>
		///  validate user input
		/// </summary>
		/// <returns>true when success else false.</returns>
		public override bool ValidatePage()
		{
			// Starts with every bit cleared, so in manual mode only the addresses of checked rows
			// end up set; 13 bytes are 104 bits, more than the 100 addresses (0 to 99) fillList
			// can list.
			ByteArray masterCmd = new ByteArray(new byte[13]);
			
			if (this.sgCheckboxCommAll.CurrentValue)
			{
				ProTracFunctions functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
				// In "all" mode the string from GetFunctionMasterSlaveList replaces the whole
				// array, and the check states of the rows are ignored.
				masterCmd.StringValue = functions.GetFunctionMasterSlaveList(this.arg, true);
				this.arg.Variables.GetVariable("CyclicCommManually").ValueInt = 0;	
			}
			else
			{		
				foreach(ListViewItem lvi in this.listSensor.Items)
				{
					if (lvi.Checked)
					{
						string address = lvi.Text;
						// The row text is the address that fillList wrote with ToString, so it
						// parses back; for example, a checked row "7" sets bit 7.
						masterCmd.SetBit(Int32.Parse(address), true);
					}
				}		
				this.arg.Variables.GetVariable("CyclicCommManually").ValueInt = 1;
			}				
		

            // Both branches end here, and the bit array is stored as its string form.
            this.arg.Variables.GetVariable("CyclicCommMaster").ValueStr = masterCmd.StringValue;
            this.arg.Variables.GetVariable("CyclicCommMaster").SetOfflineChanged();

            // CyclicCommManually is written in both branches above, so it is flagged here
            // whichever mode was chosen.
            this.arg.Variables.GetVariable("CyclicCommManually").SetOfflineChanged();
		
			return true;
		}

		/// <summary>
		/// initial page
		/// </summary>
		protected override bool initPage()
		{
			this.minimumSize = new Size(550, 540);
            
			ProTracFunctions functions = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
			this.pictureAppl.Image = PictureGenerator.LoadPictureFile(this.arg.Context.DtmPicturePath, "Pages\\PgPRO_CommunationMember.png");
			
			this.labelHeader.Text = this.arg.Dictionary.Text("Writer_sId_151113_112301");
			this.sgLblInfo.Label = this.arg.Dictionary.Text("Writer_sId_151113_112606");

			// The column headers set in the designer are replaced at runtime by dictionary texts.
			this.listSensor.Columns[0].Text = this.arg.Dictionary.Text("40");
			this.listSensor.Columns[1].Text = this.arg.Dictionary.Text("6052");
			this.listSensor.Columns[2].Text = this.arg.Dictionary.Text("31360");		
			this.listSensor.Columns[3].Text = this.arg.Dictionary.Text("1099");

            this.sgCheckboxCommAll.Label = this.arg.Dictionary.Text("Writer_sId_151201_102354");
	
			// A value of 0 means "all" mode with the list hidden; any other value shows the list
			// for manual selection.
			int cyclicCommand = this.arg.Variables.GetVariable("CyclicCommManually").ValueInt;

			if (cyclicCommand == 0)
			{
				this.sgCheckboxCommAll.CurrentValue = true;
				this.listSensor.Visible = false;
			}
			else
			{
                this.sgCheckboxCommAll.CurrentValue = false;
				this.listSensor.Visible = true;
			}

			// The list is filled in both modes, so it already holds its rows when the checkbox is
			// later cleared and the list becomes visible.
			this.fillList();

			return true;
		}
		#endregion


        #region event handlers

		private void fillList()
		{
            string dtmListString = FdtInterface.ParentDtm.GetProtracDtmListForMasterConfiguration(this.arg.Context, this.arg.Variables);

            System.Xml.XmlDocument devList = new System.Xml.XmlDocument();
   
            // When the string is empty, LoadXml is skipped and the loop below runs against an
            // empty document.
            if ("" != dtmListString)
			{
				try
				{
					devList.LoadXml(dtmListString);
				}
				catch (Exception ex)
				{
					// Malformed XML ends the method before ChildDeviceList is written and before
					// any row is added.
					Debug.Write("Error in ChildList:" + ex.Message + "\n" + dtmListString, this.arg.Context.DtmSystemTag);
					return;
				}
			}
			
            const int MAX_ADDRESS = 99;
			
            this.arg.Variables.GetVariable("ChildDeviceList").ValueStr = dtmListString;			
			
			// Addresses 0 to MAX_ADDRESS inclusive, which is 100 addresses.
			for (int address = 0; address <= MAX_ADDRESS; address++)
			{
                System.Xml.XmlElement childPar = DtmLibrary.ProTracFunctions.GetChildForAddress(address, devList);
			
				if (childPar != null)
				{
					ListViewItem item = this.listSensor.Items.Add(new ListViewItem(address.ToString()));
					item.SubItems.Add(childPar.GetAttribute("tag"));
					item.SubItems.Add(childPar.GetAttribute("name"));
					item.SubItems.Add(childPar.GetAttribute("snr"));
				
                    // CyclicCommMaster is parsed again for each child found; for example, if bit 5
                    // is set, the row for address 5 starts checked.
                    ByteArray masterCommandList = new ByteArray(this.arg.Variables.GetVariable("CyclicCommMaster").ValueStr);	
				
					if (masterCommandList.GetBit(address) == true)		
						item.Checked = true;
				}
			}
		}
		
		private void sgCheckboxCommAll_ValueChanged(object sender, EventArgs e)
		{
            // While the checkbox is checked the list is hidden, and ValidatePage ignores the row
            // states.
            this.listSensor.Visible = !this.sgCheckboxCommAll.CurrentValue;	
		}

		#endregion end event handlers
	}
}
