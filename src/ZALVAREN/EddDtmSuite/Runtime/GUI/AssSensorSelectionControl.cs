/*
 * A wizard page lists sensors taken from an XML child list and lets the user check them as inputs
 * for the ProTrac slave application chosen by the navigator. initPage reads that application,
 * localises the texts, may show a count-mode dropdown, picks single or multiple selection, then
 * fills the list while check events are suppressed. Each check change runs ValidatePage, which
 * writes the checked sensor addresses into the application's input-list variables, updates the
 * input count, refreshes each row's usage and may rebuild the cyclic communication master list.
 * setBackColor then recolours the rows from their checked and usage state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Page to select sensors as slave inputs
	/// </summary>
    public class AssSensorSelectionControl : AssistentPageBase
	{
        /// <summary>
        /// Set in initPage from the navigator's SlaveInputApplication; it selects the input-list
        /// variable, the texts, the picture and whether several sensors may be checked.
        /// </summary>
        ProTracFunctions.Applications slaveApplication;
		bool multiSelect;
		/// <summary>
		/// Used only in single-selection mode, as the channel index of the input-list variable;
		/// initPage sets it from the block number.
		/// </summary>
		int inputNo;
		PictureGenerator pictGen;
        ProTracFunctions funcPt;
		private System.Windows.Forms.ListView listSensor;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.ColumnHeader columnTag;
		private System.Windows.Forms.ColumnHeader columnAddress;
		private System.Windows.Forms.ColumnHeader columnSnr;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.PictureBox pictureArea;
        private sgControls.sgDropdownList sgListSumm;

		/// <summary>
		/// Guards listSensor_ItemCheck against re-entry, because the handler and updateSensorList
		/// set Checked in code, and that raises ItemCheck again.
		/// </summary>
		bool ignoreCheckEvent = false;

		private System.ComponentModel.Container components = null;

        public AssSensorSelectionControl()
		{
			InitializeComponent();

            // These are the defaults before initPage runs; initPage raises the minimum height to
            // 510 and recomputes both selection fields.
            minimumSize = new Size( 600, 460 );
            multiSelect = false;
            inputNo = 0;
		}

		/// <summary> 
		/// Clean up any resources being used.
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listSensor = new System.Windows.Forms.ListView();
            this.columnAddress = new System.Windows.Forms.ColumnHeader();
            this.columnTag = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.columnSnr = new System.Windows.Forms.ColumnHeader();
            this.labelInfo = new System.Windows.Forms.Label();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgListSumm = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(684, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgListSumm);
            this.panelEdit.Controls.Add(this.labelInfo);
            this.panelEdit.Controls.Add(this.listSensor);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(684, 278);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(684, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(684, 36);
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
            this.listSensor.Location = new System.Drawing.Point(18, 42);
            this.listSensor.MultiSelect = false;
            this.listSensor.Name = "listSensor";
            this.listSensor.Size = new System.Drawing.Size(450, 162);
            this.listSensor.TabIndex = 2;
            this.listSensor.View = System.Windows.Forms.View.Details;
            this.listSensor.SelectedIndexChanged += new System.EventHandler(this.listSensor_SelectedIndexChanged);
            this.listSensor.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listSensor_ItemCheck);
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
            // labelInfo
            // 
            this.labelInfo.Location = new System.Drawing.Point(18, 12);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(462, 18);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Text = "Select gauges for summation inputs";
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(684, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // sgListSumm
            // 
            this.sgListSumm.CurrentValue = null;
            this.sgListSumm.CurrentValueId = -1;
            this.sgListSumm.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgListSumm.HelpLink = null;
            this.sgListSumm.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.No;
            this.sgListSumm.Label = "eingangswerte für summierung";
            this.sgListSumm.Location = new System.Drawing.Point(18, 222);
            this.sgListSumm.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.No;
            this.sgListSumm.MeasValueStatusSymbolInfo = "";
            this.sgListSumm.Name = "sgListSumm";
            this.sgListSumm.Size = new System.Drawing.Size(474, 24);
            this.sgListSumm.Sorted = false;
            this.sgListSumm.State = ZALVAREN.EddDtmSuite.sgControls.State.NoEntry;
            this.sgListSumm.TabIndex = 4;
            this.sgListSumm.ToolTip = null;
            this.sgListSumm.ToolTipStatus = null;
            this.sgListSumm.ValueChanged += new System.EventHandler(this.sgListSumm_ValueChanged);
            // 
            // AssSensorSelectionControl
            // 
            this.Name = "AssSensorSelectionControl";
            this.Size = new System.Drawing.Size(684, 510);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

		}
		#endregion

		#region als überschriebene Methoden zur Handhabung der Seite
        /// <summary>
        /// Writes the current selection into device variables and reports whether the page may be
        /// left. It returns false only in single-selection mode when no row is checked. It is also
        /// called from the ItemCheck handler, so the variables follow every click.
        /// </summary>
        public override bool ValidatePage()
		{
			bool boolRetVal = true;
            ProTracFunctions nt = new ProTracFunctions();

            string listToSetName = nt.GetInputListName(slaveApplication);
            // An application without an input-list name writes nothing, and the page counts as
            // valid.
            if (listToSetName == "")
            {
                return boolRetVal;
            }

			int aInputNo = 0;
			// Checked rows fill channels 0, 1, 2 and so on in list order. For example, with rows
			// 3, 5 and 7 and only 5 and 7 checked, channel 0 gets "5", channel 1 gets "7", and
			// aInputNo ends at 2.
			if(multiSelect)
			{
				foreach(ListViewItem item in listSensor.Items)
				{
					if(item.Checked)
					{
                        var channel = arg.Variables.GetVariable(listToSetName, "", 0, aInputNo);
						if(channel != null)
						{
							channel.ValueStr = item.Text;
							channel.SetOfflineChanged();
						}
						else
						{	// mehr Inputs sind im Protrac Blockmodell verfügbar als der Sensor für diese Anwendung anfordert
							break;
						}
						aInputNo++;
					}
				}
                // summations count
                switch (slaveApplication)
                {
                    case ProTracFunctions.Applications.summationSlave:
                    case ProTracFunctions.Applications.weighScaleSumSlave:
                        {
                            arg.Variables.GetVariable("OptSummation").ValueInt = aInputNo;
                            arg.Variables.GetVariable("OptSummation").SetOfflineChanged();
                            break;
                        }
                    case ProTracFunctions.Applications.normCompensation:
                        {
                            arg.Variables.GetVariable("OptNormCompensation").ValueInt = aInputNo;
                            arg.Variables.GetVariable("OptNormCompensation").SetOfflineChanged();
                            break;
                        }
                    default:
                        break;
                }

			}
			else
			{
				// Only the first checked row counts, and its address text must parse as an integer
				// or int.Parse throws.
				aInputNo = inputNo;
				int idx = -1;
				foreach(ListViewItem item in listSensor.Items)
				{
					if(item.Checked)
					{
						idx = int.Parse(item.Text);
						break;
					}
				}
				if(idx < 0)
				{
					boolRetVal = false;
				}
				else
				{
                    // The channel at the page's input number is tried first, then the list
                    // variable without an index. The address goes in as an integer, not as text as
                    // in the multi-select branch.
                    var channel = arg.Variables.GetVariable(listToSetName, "", 0, aInputNo);
                    if (channel == null) channel = arg.Variables.GetVariable(listToSetName);
					if(channel != null)
					{
						channel.ValueInt = idx;
						channel.SetOfflineChanged();
						arg.Variables.GetVariable(listToSetName).SetOfflineChanged();
					}
				}
			}
			// slave usage
			foreach( ListViewItem item in listSensor.Items )
			{
				bool boolUsage = false;
				nt.GetSlaveUsage( int.Parse( item.Text ), ref boolUsage, arg.Variables );        
				item.Tag = boolUsage;
                item.SubItems[4].Text = nt.GetSlaveUsageText(int.Parse(item.Text), arg);
			}

            ProTracFunctions ptf = new ProTracFunctions();
            // With a "J"-compatible version and CyclicCommManually at 0, the master list is
            // regenerated from the new selection; otherwise it is left as it is.
            if (ptf.IsCompatibleVersion("J", arg.Variables))
            {
                if (arg.Variables.GetVariable("CyclicCommManually").ValueInt == 0)
                {
                    arg.Variables.GetVariable("CyclicCommMaster").ValueStr = ptf.GetFunctionMasterSlaveList(arg, true);
                    arg.Variables.GetVariable("CyclicCommMaster").SetOfflineChanged();
                }
            }

			return boolRetVal;
		}

        /// <summary>
        /// Must run after the navigator has set SlaveInputApplication, since it casts the navigator
        /// and reads that value first. Label texts come from dictionary keys.
        /// </summary>
        protected override bool initPage()
		{
            minimumSize = new System.Drawing.Size(600, 510);
            
            funcPt = new ProTracFunctions();
            slaveApplication = (navigator as SetupAssistentNavigatorProTrac).SlaveInputApplication;
			columnType.Text = arg.Dictionary.Text("4555");
			columnAddress.Text = arg.Dictionary.Text("40");
			columnTag.Text = arg.Dictionary.Text("3922");
			columnSnr.Text = arg.Dictionary.Text("1099");

            sgListSumm.Visible = false;
            // The count-mode dropdown appears only when the version is "J"-compatible,
            // IsZalvarenService is true, ApprovalSil is 0, and the application is summation or
            // norm compensation. Weigh-scale summation never shows it.
            int mode = arg.Variables.GetVariable("ApprovalSil").ValueInt;
            if (funcPt.IsCompatibleVersion("J", arg.Variables) && funcPt.IsZalvarenService(arg) && mode == 0)
            {
                int curMode = 0;
                bool isValid = false;
                if (slaveApplication == ProTracFunctions.Applications.summationSlave)
                {
                    curMode = arg.Variables.GetVariable("SummationCountMode").ValueInt;
                    isValid = true;
                }
                else if (slaveApplication == ProTracFunctions.Applications.normCompensation)
                {
                    curMode = arg.Variables.GetVariable("NormCompCountMode").ValueInt;
                    isValid = true;
                }
                if (isValid)
                {
                    sgListSumm.Visible = true;
                    sgListSumm.Label = arg.Dictionary.Text("Txt_sId_151216_082415"); // eingangswerte für summierung;
                    int countValue = 0;
                    SelectionList sl = funcPt.SummationCountMode(arg);
                    foreach (SelctionListItem item in sl.Items)
                    {
                        sgListSumm.Add(item.NumValue, item.Label);
                        // If the stored mode is not among the list's values, countValue stays 0.
                        // For example, a stored mode of 5 with items 0 and 1 preselects 0.
                        if (item.NumValue == curMode) countValue = curMode;
                    }
                    sgListSumm.CurrentValueId = countValue;
                }
            }

            string heading = "";
			// Applications without a case, such as none being set, leave the heading empty and
			// labelInfo with its designer text.
			switch (slaveApplication)
			{
				case ProTracFunctions.Applications.xRayAlarm:
                    labelInfo.Text = arg.Dictionary.Text("txt_sId_167");
					heading = arg.Dictionary.Text("7665");
					break;
				case ProTracFunctions.Applications.vaporCompensation:
                    labelInfo.Text = arg.Dictionary.Text("txt_sId_166");
                    heading = arg.Dictionary.Text("6192");
					break;
				case ProTracFunctions.Applications.stdSlave:
					labelInfo.Text = arg.Dictionary.Text("txt_sId_456");
					heading = arg.Dictionary.Text("txt_sId_455");
                    break;
                case ProTracFunctions.Applications.summationSlave:
                    labelInfo.Text = arg.Dictionary.Text("txt_sId_164");
                    heading = arg.Dictionary.Text("7664");
                    break;
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    labelInfo.Text = arg.Dictionary.Text("txt_sId_164");
                    heading = arg.Dictionary.Text("7664");
                    break;
                case ProTracFunctions.Applications.normCompensation:
                    labelInfo.Text = arg.Dictionary.Text("Txt_sId_151126_104147");
                    heading = arg.Dictionary.Text("Txt_sId_151126_104223");
                    break;
			}

			labelHeader.Text = heading;

            // Only the three counting applications allow several checked sensors. All others use
            // single selection, bound to the channel given by the block number.
            if(slaveApplication == ProTracFunctions.Applications.summationSlave || 
				slaveApplication == ProTracFunctions.Applications.weighScaleSumSlave || 
				slaveApplication == ProTracFunctions.Applications.normCompensation)
			{ multiSelect = true; }
			else
			{ inputNo = arg.BlockNo; }

			// Events are suppressed while rows are added and pre-checked, so loading the page does
			// not trigger ValidatePage and rewrite the variables.
			ignoreCheckEvent = true;
			updateSensorList();
			showInfo();
			ignoreCheckEvent = false;

			return(true);
		}

		/// <summary>
		/// Rebuilds the rows from scratch. With a "J"-compatible version the list comes from the
		/// parent DTM, filtered by whether this device is a communication master; otherwise it is
		/// requested through the "GetChildList" action.
		/// </summary>
		private void updateSensorList()
		{
			listSensor.Items.Clear();
            string childList = "";
            ProTracFunctions ptf = new ProTracFunctions();
            if (ptf.IsCompatibleVersion("J", arg.Variables))  
            {
                childList = ParentDtm.GetProtracDtmListForSlaveSelection(arg.Context, ptf.IsCommunicationMaster(arg), arg.Variables);
            }
            else
            {
                onAction("GetChildList", "", ref childList);
            }
			XmlDocument xdoc = new XmlDocument();
			xdoc.XmlResolver = null;
			
            try
			{
				// If the XML cannot be parsed, the text is written to debug output and the list
				// stays empty.
				xdoc.LoadXml( childList );
			}
			catch(Exception exc)
			{
                Debug.Write("Error in ChildList:" + exc.Message + "\n" + childList, arg.Context.DtmSystemTag);
				return;
			}
            ProTracFunctions nt = new ProTracFunctions();
            string listToSetName = nt.GetInputListName(slaveApplication);
            int maxInputs = nt.GetSlaveInputCount(slaveApplication, arg.Variables);
            bool isAnySnr = false;
			// Each element under Sensors/offline becomes one row: the address as item text, then
			// tag, name, serial number and usage text as subitems. The address must parse as an
			// integer.
			foreach(XmlNode node in xdoc.SelectNodes( "Sensors/offline/*" ))
			{
				XmlElement xe = node as XmlElement;
                bool allowed = true;
				if(allowed)
				{
					string slaveAddress = xe.GetAttribute("address");	
					ListViewItem item = listSensor.Items.Add( new ListViewItem(slaveAddress));
                    bool boolUsage = false;
                    nt.GetSlaveUsage(int.Parse(slaveAddress), ref boolUsage, arg.Variables);
                    item.Tag = boolUsage; 
                    item.SubItems.Add(xe.GetAttribute("tag"));
                    item.SubItems.Add(xe.GetAttribute("name"));
                    item.SubItems.Add(xe.GetAttribute("snr"));
                    item.SubItems.Add(nt.GetSlaveUsageText(int.Parse(slaveAddress), arg));
                    // Hide column of TAG and SNr if this information is empty 
                    if ((xe.GetAttribute("tag") != "" || xe.GetAttribute("name") != "") || xe.GetAttribute("snr") != "") isAnySnr = true;
                    // Is this slave selected for the appliction in one of the channels?
					if(listToSetName != "")
					{
                        // A row is pre-checked if any of the first maxInputs channels holds its
                        // address as text; the loop stops at the first match.
                        if (multiSelect)
                        {
                            for (int i = 0; i < maxInputs; i++)
                            {
                                var channel = arg.Variables.GetVariable(listToSetName, "", 0, i);
                                if (channel != null)
                                {
                                    if (channel.ValueStr == item.Text)
                                    {
                                        item.Checked = true;
                                        item.BackColor = viewSettings.AddInfoAreaColor;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            var channel = arg.Variables.GetVariable(listToSetName, "", 0, inputNo);
                            if (channel == null) channel = arg.Variables.GetVariable(listToSetName);
                            if (channel != null)
                            {
                                if (channel.ValueStr == item.Text)
                                {
                                    item.Checked = true;
                                    item.BackColor = viewSettings.AddInfoAreaColor;
                                }
                            }
                        }
					}
				}
			}
            // When no row carries tag, name or serial number, the three detail columns are
            // collapsed to zero width and the list is narrowed to show only the address.
            if (!isAnySnr)
            {
                listSensor.Columns[1].Width = 0;
                listSensor.Columns[2].Width = 0;
                listSensor.Columns[3].Width = 0;
                listSensor.Width = 90;
            }
		}

        /// <summary>
        /// Decides whether a child device may serve the given application. It maps the device class
        /// to a needed input count: soliAndFiber 1, mini 2, weigh 3, any other class 0. It then
        /// tests that count per application; for four of them, users at service level 2 pass
        /// regardless of class.
        /// </summary>
        private bool slaveInputFilter(XmlElement xeChild, ProTracFunctions.Applications slaveApplication, InstanceVariables variables)
        {
            bool retVal = false;
            int neededSlaveInputs = 0;
            ProTracFunctions nt = new ProTracFunctions();
            bool isZalvarenService = arg.Context.CheckUserLevel(DtmUsers.ServiceEbene2.ToString());
            switch(nt.GetDeviceClass(xeChild.GetAttribute("subDeviceType")))
            {
                case ProTracFunctions.ProtracDeviceClass.soliAndFiber:
                    {
                        neededSlaveInputs = 1;
                        break;
                    }
                case ProTracFunctions.ProtracDeviceClass.mini:
                    {
                        neededSlaveInputs = 2;
                        break;
                    }
                case ProTracFunctions.ProtracDeviceClass.weigh:
                    {
                        neededSlaveInputs = 3;
                        break;
                    }
            }
            ZalvarenSubDeviceId di = new ZalvarenSubDeviceId(xeChild.GetAttribute("subDeviceType"));
            switch (slaveApplication)
            {
                case ProTracFunctions.Applications.xRayAlarm:
                    {
                        if (neededSlaveInputs == 1 || isZalvarenService) retVal = true;
                        break;
                    }
                case ProTracFunctions.Applications.vaporCompensation:
                    {
                        // Devices whose type number is "197" are refused here and for summation,
                        // even for service users.
                        if (di.DeviceTypeNo != "197") if (neededSlaveInputs == 1 || isZalvarenService) retVal = true;
                        break;
                    }
                case ProTracFunctions.Applications.stdSlave:
                    {
                        if (neededSlaveInputs == 1 || isZalvarenService) retVal = true;
                        break;
                    }
                case ProTracFunctions.Applications.summationSlave:
                    {
                        if (di.DeviceTypeNo != "197") if (neededSlaveInputs == 1 || neededSlaveInputs == 2 || isZalvarenService) retVal = true;
                        break;
                    }
                case ProTracFunctions.Applications.weighScaleSumSlave:
                    {
                        // Weigh-scale summation accepts only the weigh class, whatever the user
                        // level.
                        if (neededSlaveInputs == 3) retVal = true;
                        break;
                    }
                case ProTracFunctions.Applications.normCompensation:
                    {
                        break;
                    }
            }
           
            return (retVal);
        }

        /// <summary>
        /// The toggled row takes its colour from newSel rather than Checked, because ItemCheck is
        /// raised before the list applies the new state. Other rows follow their Checked value.
        /// </summary>
        private void setBackColor(int index, bool newSel)
        {
            foreach(ListViewItem item in listSensor.Items)
            {
                if (index == item.Index)
                {
                    if (!newSel) item.BackColor = Color.White; else item.BackColor = viewSettings.AddInfoAreaColor;
                }
                else
                {
                    if (!item.Checked) item.BackColor = Color.White; else item.BackColor = viewSettings.AddInfoAreaColor;
                }

                ProTracFunctions ptf = new ProTracFunctions();
                // With versions that are not "J"-compatible, a row whose usage flag in Tag is true
                // turns red, overriding the selection colour.
                if (!ptf.IsCompatibleVersion("J", arg.Variables))
                {
                    if ((bool)item.Tag)
                    {
                        item.BackColor = Color.Red;
                    }
                }
            }
        }

        private bool checkApplication()
        {
            bool retVal = true;
            return (retVal);    
        }

        /// <summary>
        /// The picture is chosen by the name of the slave application enum value, with bitmaps
        /// loaded from the Bitmaps folder under the DTM path.
        /// </summary>
        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracSensorSelection");
            pictGen.Initialize(arg.Context.DtmPath+@"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture(slaveApplication.ToString());           
        }

		#endregion

		#region Ereignisbehandling

		private void listSensor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void listSensor_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
            // Set first so that the Checked changes made below do not re-enter this handler.
            if (ignoreCheckEvent) return;
			ignoreCheckEvent = true;
			// In single selection, checking a row unchecks all the others. For example, if row 1
			// is checked and the user checks row 2, row 1 is cleared, and ValidatePage then writes
			// row 2's address.
			if(!multiSelect)
			{	
				if( e.NewValue == System.Windows.Forms.CheckState.Checked)
				{
					foreach(ListViewItem item in listSensor.Items)
					{
						if(item.Index != e.Index) item.Checked = false;
						else item.Checked = true;
					}
				}
			}
			if( e.NewValue == System.Windows.Forms.CheckState.Checked )
			{
				listSensor.Items[e.Index].Selected = true;
				listSensor.Items[e.Index].Checked = true;
			}
			else
			{
				listSensor.Items[e.Index].Selected = true;
				listSensor.Items[e.Index].Checked = false;
			}
            // Runs before the recolouring, so the usage flags in Tag are already refreshed when
            // setBackColor reads them.
            ValidatePage();

			setBackColor(e.Index, e.NewValue == System.Windows.Forms.CheckState.Checked);
			ignoreCheckEvent = false;
		}

        private void sgListSumm_ValueChanged(object sender, EventArgs e)
        {
            // The chosen count mode is written back only for summation and norm compensation, the
            // two applications for which initPage shows the dropdown.
            if (slaveApplication == ProTracFunctions.Applications.summationSlave)
            {
                arg.Variables.GetVariable("SummationCountMode").ValueInt = sgListSumm.CurrentValueId;
                arg.Variables.GetVariable("SummationCountMode").SetOfflineChanged();
            }
            else if (slaveApplication == ProTracFunctions.Applications.normCompensation)
            {
                arg.Variables.GetVariable("NormCompCountMode").ValueInt = sgListSumm.CurrentValueId;
                arg.Variables.GetVariable("NormCompCountMode").SetOfflineChanged();
            }
        }
        #endregion
    }
}
