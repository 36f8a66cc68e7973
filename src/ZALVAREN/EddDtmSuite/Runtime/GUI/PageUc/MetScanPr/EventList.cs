/*
 * Shows the device's configured event blocks ("MB" blocks 1..MaxMbCount) as rows of a checkbox
 * list view, and turns user actions on that list into changes of the device variables in devData.
 * AddInitialisation localizes the captions, decides whether the scheme column is combined, and
 * calls fillList. fillList rebuilds every row from devData and stores each row's block number in
 * its Tag. Each handler reads that Tag to edit devData or to start assistant and test actions,
 * then refreshes the changed icon. initControlFlag blocks listEv_ItemCheck while code, not the
 * user, is setting check states.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	/// <summary>
	/// The page builds on specialPagePict, whose panelParameter, pnlHd, panelPict, context,
	/// devData, dictionary, pg, blockNo and paramList members are used throughout; the event
	/// controls are placed in panelParameter.
	/// </summary>
	public class EventList : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.specialPagePict
	{
		/// <summary>
		/// True while fillList or the column sort is rebuilding rows, so that check changes made by
		/// code are not written back to MbList; it starts true in the constructor and is first
		/// cleared at the end of fillList.
		/// </summary>
		private bool initControlFlag;

		private System.Windows.Forms.ListView listEv;
		private ColHeader columnActive;
		private ColHeader columnRec;
		private ColHeader columnScheme;
		private ColHeader columnType;
		private ColHeader columnEvType;
		private System.Windows.Forms.Button buttonNew;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDel;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemInfo;
		private System.Windows.Forms.MenuItem menuItemTest;
		private System.Windows.Forms.PictureBox changedIcon;
		/// <summary>
		/// Set only when IsPlicsMobile2 holds and PmContinous equals 2; then fillList fills column
		/// 2 per event and EventList_Resize gives it width, otherwise the column is hidden with
		/// width 0.
		/// </summary>
		private bool schemeCombined = false;
		private ColHeader columnContent;
		private MenuItem menuItemTestDelayed;
		private Button buttonTest;
		private Button buttonTestDelayed;
		private System.ComponentModel.IContainer components;

		public EventList()
			: base()
		{
			InitializeComponent();
			// Keeps listEv_ItemCheck inactive until AddInitialisation has run fillList once.
			this.initControlFlag = true;
		}

		#region Component Designer generated code


		/// <summary>
		/// Clean up any resources being used.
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
			base.Dispose(disposing);
		}

		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container();
			// The resource manager supplies the image list stream and the changed-icon image
			// assigned further down.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.EventList)); this.listEv = new System.Windows.Forms.ListView();
			this.columnActive = new ColHeader();
			this.columnRec = new ColHeader();
			this.columnScheme = new ColHeader();
			this.columnType = new ColHeader();
			this.columnEvType = new ColHeader();
			this.columnContent = new ColHeader();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemInfo = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemTest = new System.Windows.Forms.MenuItem();
			this.menuItemTestDelayed = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.buttonNew = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonDel = new System.Windows.Forms.Button();
			this.changedIcon = new System.Windows.Forms.PictureBox();
			this.buttonTest = new System.Windows.Forms.Button();
			this.buttonTestDelayed = new System.Windows.Forms.Button();
			// Layout of the inherited panels stays suspended while controls are added and is
			// resumed at the end of this method.
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			SuspendLayout();
			panelParameter.Controls.Add(this.buttonTestDelayed);
			panelParameter.Controls.Add(this.buttonTest);
			panelParameter.Controls.Add(this.changedIcon);
			panelParameter.Controls.Add(this.buttonDel);
			panelParameter.Controls.Add(this.buttonEdit);
			panelParameter.Controls.Add(this.buttonNew);
			panelParameter.Controls.Add(this.listEv);
			panelParameter.Name = "panelParameter";
			panelParameter.Size = new System.Drawing.Size(576, 240);
			pnlHd.Name = "pnlHd";
			pnlHd.Size = new System.Drawing.Size(576, 24);
			lblHdInfo.Name = "lblHdInfo";
			lblHd.Name = "lblHd";
			panelPict.Name = "panelPict";
			panelPict.Size = new System.Drawing.Size(576, 200);
			pictureHeader.Name = "pictureHeader";
			pictureHeader.Size = new System.Drawing.Size(576, 200);
			this.listEv.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			// Each row's checkbox mirrors one bit of MbList; a user toggle goes through
			// listEv_ItemCheck into SetMbList.
			this.listEv.CheckBoxes = true;
			// This column order fixes the indices used by AddInitialisation, by the SubItems order
			// in fillList and by EventList_Resize: 0 checkbox, 1 mail address, 2 scheme, 3 type, 4
			// event text, 5 content.
			this.listEv.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.columnActive,
																					 this.columnRec,
																					 this.columnScheme,
																					 this.columnType,
																					 this.columnEvType,
																					 this.columnContent});
			this.listEv.ContextMenu = this.contextMenu1;
			this.listEv.FullRowSelect = true;
			this.listEv.GridLines = true;
			this.listEv.Location = new System.Drawing.Point(16, 16);
			// Because only one row can be selected, every handler reads just SelectedItems[0].
			this.listEv.MultiSelect = false;
			this.listEv.Name = "listEv";
			this.listEv.Size = new System.Drawing.Size(400, 208);
			this.listEv.SmallImageList = this.imageList1;
			this.listEv.TabIndex = 0;
			this.listEv.View = System.Windows.Forms.View.Details;
			this.listEv.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listEv_ColumnClick);
			this.listEv.SelectedIndexChanged += new System.EventHandler(this.listEv_SelectedIndexChanged);
			this.listEv.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listEv_ItemCheck);
			// 
			// columnActive
			// 
			this.columnActive.Text = "Aktiv";
			// These designer widths are the base values EventList_Resize scales for a list 400
			// pixels wide.
			this.columnActive.Width = 44;
			// 
			// columnRec
			// 
			this.columnRec.Text = "Empfänger";
			this.columnRec.Width = 65;
			// 
			// columnScheme
			// 
			this.columnScheme.Text = "Energieschema";
			this.columnScheme.Width = 50;
			// 
			// columnType
			// 
			this.columnType.Text = "Typ";
			this.columnType.Width = 62;
			// 
			// columnEvType
			// 
			this.columnEvType.Text = "Ereignistyp";
			this.columnEvType.Width = 100;
			// 
			// columnContent
			// 
			this.columnContent.Text = "Inhalt";
			this.columnContent.Width = 75;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemInfo,
																						 this.menuItem3,
																						 this.menuItemTest,
																						 this.menuItemTestDelayed});
			// 
			// menuItemInfo
			// 
			this.menuItemInfo.Index = 0;
			this.menuItemInfo.Text = "Info";
			this.menuItemInfo.Click += new System.EventHandler(this.menuItemInfo_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// menuItemTest
			// 
			this.menuItemTest.Index = 2;
			this.menuItemTest.Text = "Test";
			this.menuItemTest.Click += new System.EventHandler(this.menuItemTest_Click);
			// 
			// menuItemTestDelayed
			// 
			this.menuItemTestDelayed.Index = 3;
			this.menuItemTestDelayed.Text = "Test (verzögert)";
			this.menuItemTestDelayed.Click += new System.EventHandler(this.menuItemTestDelayed_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonNew
			// 
			this.buttonNew.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonNew.Location = new System.Drawing.Point(464, 16);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(96, 24);
			this.buttonNew.TabIndex = 1;
			this.buttonNew.Text = "Neu";
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// buttonEdit
			// 
			this.buttonEdit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			// Edit, delete and both test buttons start disabled and are enabled only by
			// listEv_SelectedIndexChanged once a row is selected.
			this.buttonEdit.Enabled = false;
			this.buttonEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonEdit.Location = new System.Drawing.Point(464, 64);
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Size = new System.Drawing.Size(96, 24);
			this.buttonEdit.TabIndex = 2;
			this.buttonEdit.Text = "Ändern";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// buttonDel
			// 
			this.buttonDel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonDel.Enabled = false;
			this.buttonDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonDel.Location = new System.Drawing.Point(464, 112);
			this.buttonDel.Name = "buttonDel";
			this.buttonDel.Size = new System.Drawing.Size(96, 24);
			this.buttonDel.TabIndex = 3;
			this.buttonDel.Text = "Löschen";
			this.buttonDel.Click += new System.EventHandler(this.buttonDel_Click);
			// 
			// changedIcon
			// 
			this.changedIcon.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.changedIcon.Image = ((System.Drawing.Image)(resources.GetObject("changedIcon.Image")));
			this.changedIcon.Location = new System.Drawing.Point(424, 24);
			this.changedIcon.Name = "changedIcon";
			this.changedIcon.Size = new System.Drawing.Size(24, 24);
			this.changedIcon.TabIndex = 4;
			this.changedIcon.TabStop = false;
			// 
			// buttonTest
			// 
			this.buttonTest.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonTest.Enabled = false;
			this.buttonTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonTest.Location = new System.Drawing.Point(464, 160);
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.Size = new System.Drawing.Size(96, 24);
			this.buttonTest.TabIndex = 5;
			this.buttonTest.Text = "testen";
			this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
			// 
			// buttonTestDelayed
			// 
			this.buttonTestDelayed.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.buttonTestDelayed.Enabled = false;
			this.buttonTestDelayed.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonTestDelayed.Location = new System.Drawing.Point(464, 208);
			this.buttonTestDelayed.Name = "buttonTestDelayed";
			this.buttonTestDelayed.Size = new System.Drawing.Size(96, 24);
			this.buttonTestDelayed.TabIndex = 6;
			// The captions of both test buttons are replaced with dictionary texts in
			// AddInitialisation.
			this.buttonTestDelayed.Text = "testen";
			this.buttonTestDelayed.Click += new System.EventHandler(this.buttonTestDelayed_Click);
			// 
			// EventList
			// 
			this.Name = "EventList";
			// Equals the minimalSize set in AddInitialisation.
			this.Size = new System.Drawing.Size(576, 464);
			// listEv is anchored on all four sides, so it stretches with the page; this handler
			// then rescales the columns to the new list width.
			this.Resize += new System.EventHandler(this.EventList_Resize);
			panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion

		//
		//  Functions
		//

		#region DTM - parameter description part

		#region DTM - event handler

		/// <summary>
		/// called from context AddInitialisationinitialise e.g. controls
		/// </summary>
		/// <returns>
		///		true: valid action was executed
		///		false: no valid action, base must do
		/// </returns>
		protected override bool AddInitialisation()
		{
			// minimal size for dialog
			// pictures must be able to scale down to DTM-store size (absolut)
			// standard-size is immer 464
			this.minimalSize = new System.Drawing.Size(576,464);

			// The direct cast throws InvalidCastException if the function namespace does not
			// resolve to a MetScanPrMethods instance.
			MetScanPrMethods methods = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace);

			// The header info text carries the page's block number.
			this.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, this.blockNo.ToString()));
			this.initPicture(pg);
			this.showPicture();


			this.setHelpId(this.Controls);

			DtmMethodArgument meth = new DtmMethodArgument(this.devData, this.context, this.dictionary);
			// schemeCombined changes only for IsPlicsMobile2 devices; for all others it keeps its
			// false initializer, so column 2 stays hidden.
			if (methods.IsPlicsMobile2(meth))
			{
				if (this.devData.GetVariable("PmContinous").ValueInt == 2)
					this.schemeCombined = true;
				else
					this.schemeCombined = false;
			}

			// Buttons, menu items and columns get their captions from the dictionary, which
			// replaces the designer strings.
			this.buttonNew.Text = dictionary.Text("2089");
			this.buttonEdit.Text = dictionary.Text("2088");
			this.buttonDel.Text = dictionary.Text("7");
			this.buttonTest.Text = dictionary.Text("dev1_sId_707");
			this.buttonTestDelayed.Text = dictionary.Text("dev1_sId_708");
			this.menuItemTest.Text = dictionary.Text("dev1_sId_707");
			this.menuItemTestDelayed.Text = dictionary.Text("dev1_sId_708");

			this.listEv.Columns[0].Text = dictionary.Text("6312");
			this.listEv.Columns[1].Text = dictionary.Text("6272");
			this.listEv.Columns[2].Text = dictionary.Text("dev1_sId_291");
			this.listEv.Columns[3].Text = dictionary.Text("5325");
			this.listEv.Columns[4].Text = dictionary.Text("6435");
			this.listEv.Columns[5].Text = dictionary.Text("2241");
		
			// The delayed test controls appear only when the user level is at least ServiceEbene1
			// and IsCompatibleVersion("R", devData) holds. When hidden, they can still be enabled
			// by other code but cannot be reached.
			if (this.context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1 && methods.IsCompatibleVersion("R", this.devData))
			{
				this.menuItemTestDelayed.Visible = true;
				this.buttonTestDelayed.Visible = true;
			}
			else
			{
				this.menuItemTestDelayed.Visible = false;
				this.buttonTestDelayed.Visible = false;
			}

			// fill list
			this.fillList();
			// resize columns
			this.EventList_Resize(this, null);

			// Returning true tells the base page that initialisation was handled here.
			return true;
		}
			
		/// <summary>
		/// called when varibale has changed
		/// </summary>
		/// <returns></returns>
		public override void OnParameterChanged()
		{
			// A parameter change only refreshes the changed icon; rows are rebuilt only where
			// fillList is called.
			this.setChangedIcon();
		}

		/// <summary>
		/// called when variable status has changed
		/// </summary>
		public override void OnParameterStatusChanged()
		{
			this.setChangedIcon();
		}

		#endregion

		#region private functions

		/// <summary>
		/// Arrange changed-icon
		/// </summary>
		private void setChangedIcon()
		{
			MetScanPrMethods methodLib = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

			bool deviceChanged = false;
			bool deviceDisableChanged = false;

			// GetChangedStatusForPage fills both flags by reference; the icon's visibility follows
			// deviceChanged alone.
			methodLib.GetChangedStatusForPage(ref deviceChanged, ref deviceDisableChanged, pg, devData, context, paramList, blockNo);
			this.changedIcon.Visible = deviceChanged;
		}

		private void fillList()
		{
			// Setting item.Checked below raises ItemCheck; the flag makes listEv_ItemCheck return,
			// so a rebuild does not write MbList back.
			this.initControlFlag = true;
			
			int selIndex = -1;
			MetScanPrMethods methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;


			// Both test menu items start out following CommunicationPossible;
			// listEv_SelectedIndexChanged narrows this per selected row.
			menuItemTest.Enabled = context.CommunicationPossible;
			menuItemTestDelayed.Enabled = context.CommunicationPossible;


			// MbList is parsed once before the loop; bit i-1 holds the enabled state of block i,
			// so block 3 reads bit 2.
			ByteArray mbList = new ByteArray(this.devData.GetVariable("MbList").ValueStr);

			// The selected row position, not the block number, is remembered for restoring after
			// Items.Clear.
			if (this.listEv.SelectedItems.Count > 0)
			{
				selIndex = this.listEv.SelectedItems[0].Index;
			}

			this.listEv.Items.Clear();

			// Blocks are numbered from 1, and the upper bound MaxMbCount is read from devData
			// again on each pass.
			for (int i = 1; i <= this.devData.GetVariable("MaxMbCount").ValueInt; i++)
			{
				InstanceVariable rVariable = this.devData.GetVariable("MbType", "MB", i);
				// Blocks without an MbType variable are skipped. Blocks with MbType 0 count as
				// free (buttonNew_Click reuses them) and get no row, and neither do blocks that
				// IsNotVisAccuEvent rejects.
				if (rVariable != null)
				{
					DtmMethodArgument meth = new DtmMethodArgument(this.devData, this.context, this.dictionary, i, this.paramList);
					if ((rVariable.ValueInt != 0) && methods.IsNotVisAccuEvent(meth))
					{
						ListViewItem item = this.listEv.Items.Add("");
						item.Checked = mbList.GetBit(i - 1);
						// Tag holds the 1-based block number, which the handlers use instead of
						// the row index, since skipped blocks and sorting make the two differ.
						item.Tag = i;

						item.SubItems.Add(devData.GetVariable("MailAddress" + i.ToString()).ValueStr);
						// SubItems must be added in column order. The scheme cell gets a per-event
						// text when schemeCombined is set; otherwise it gets one of two dictionary
						// texts chosen by whether PmContinous is 0. Devices that fail
						// IsPlicsMobile2 get an empty cell.
						if (methods.IsPlicsMobile2(meth))
						{
							if (schemeCombined)
							{
								Plicsmobile2Functions funcMob2 = DtmMethodsBase.GetFunctionsByNamespace(meth.Context.FunctionNameSpace) as Plicsmobile2Functions;
								item.SubItems.Add(dictionary.Text(funcMob2.GetPowerSchemeText(meth)));
							}
							else
							{
								if(this.devData.GetVariable("PmContinous").ValueInt == 0)
									item.SubItems.Add(dictionary.Text("dev2_sId_442"));
								else
									item.SubItems.Add(dictionary.Text("dev1_sId_292"));
							}
						}
						else
						{
							item.SubItems.Add("");
						}
			
						item.SubItems.Add(this.typeText(i));					
						item.SubItems.Add(methods.GetMbEventText(meth));
						
						item.SubItems.Add(this.ContentText(i));
					}
				}
			}

			// The old position is reselected only if it still exists; with selIndex 4 and three
			// rows left, nothing is selected.
			if (selIndex >= 0)
			{
				if (this.listEv.Items.Count > 0 && selIndex < this.listEv.Items.Count)
				{
					this.listEv.Items[selIndex].Selected = true;
				}
			}

		    // New is enabled only while fewer than 15 rows are listed; buttonNew_Click
		    // additionally needs a block whose MbType is 0.
		    if (this.listEv.Items.Count < 15)
				this.buttonNew.Enabled = true;
		    else
				this.buttonNew.Enabled = false;

			// The icon is refreshed and the flag cleared last, so every check change after this
			// point counts as user input.
			this.setChangedIcon();
			this.initControlFlag = false;
		}

		/// <summary>
		/// returns the type text for an event
		/// </summary>
		/// <param name="mbNo">number of the selected event</param>
		/// <returns>string</returns>
		private string typeText(int mbNo)
		{
			// "-/-" is returned only when the block has no MbFileType variable; any value,
			// including unlisted ones, is given a text by the switch.
			string ret = "-/-";

			// meth supplies the dictionary only for case 40; the other cases use the page's own
			// dictionary.
			DtmMethodArgument meth = new DtmMethodArgument(this.devData, this.context, this.dictionary);
			MetScanPrMethods methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

			InstanceVariable typeVar = devData.GetVariable("MbFileType", "MB", mbNo);
			if (typeVar != null)
			{
				// The long e-mail case list gives the same result as default; the distinct results
				// are "SMS" for 11 and 13 and dictionary texts for 30, 40, 41 and 60/61/63/64. For
				// example, 13 yields "SMS" and an unlisted 55 yields "E-Mail".
				switch (typeVar.ValueInt)
				{
					case 0: // meas. val./alarm/switch
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
					case 9: //prediction

					case 20: //log files
					case 21: 
					case 22: 
					case 23: 
					case 24: 

					case 100:
					case 111:
					case 224:
					case 225:
					case 238:
					case 240: //web
					case 241: //smtp
					case 242: //pop

						ret = "E-Mail";
						break;

					case 11:
					case 13:
						ret = "SMS";
						break;

					case 40:
						ret = meth.Dictionary.Text("Dev1_sId_170421_131539");
						break;

					case 41:
						ret = dictionary.Text("dev2_sId_51");
						break;

					case 30:
						ret = dictionary.Text("dev1_sId_826");
						break;

					case 60:
					case 63:
						ret = dictionary.Text("Dev1_sId_160616_135816");
						break;
					
					case 61:
					case 64:
						ret = dictionary.Text("Dev1_sId_150914_081239");
						break;

					default:
						ret = "E-Mail";
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// returns the event-content text for an event
		/// </summary>
		/// <param name="mbNo">number of the selected event</param>
		/// <returns>string</returns>
		private string ContentText(int mbNo)
		{
			// "-/-" is returned only when the block has no MbFileType variable; unlisted values
			// fall to dictionary text "6359".
			String ret = "-/-";


			InstanceVariable typeVar = devData.GetVariable("MbFileType", "MB", mbNo);
			if (typeVar != null)
			{
				// Uses the same MbFileType codes as typeText but groups them differently. For
				// example, 9 gives text "6408" here while typeText shows "E-Mail", and 224 gives
				// the fixed name "Debug.log".
				switch (typeVar.ValueInt)
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						ret = dictionary.Text("38");
						break;

					case 9:
						ret = dictionary.Text("6408");
						break;

					case 20:
					case 21:
					case 22:
					case 23:
					case 24:
						ret = dictionary.Text("6410");
						break;

					case 100:
						ret = dictionary.Text("6454");
						break;

					case 224:
						ret = "Debug.log";
						break;
					case 225:
						ret = "Modem.log";
						break;
					case 240:
						ret = "WEB-VV.log";
						break;
					case 241:
						ret = "SMTP.log";
						break;
					case 242:
						ret = "POP.log";
						break;
					case 238:
						ret = dictionary.Text("6461");
						break;

					case 111:
						ret = dictionary.Text("dev1_sId_264");
						break;

					case 11:
						ret = dictionary.Text("38");
						break;

					case 13:
						ret = dictionary.Text("3854");
						break;

					case 30:
					case 40:
					case 41:
					case 60:
					case 61:
					case 63:
					case 64:
						ret = dictionary.Text("38");
						break;

					default:
						ret = dictionary.Text("6359");
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// process the List ob messages
		/// sets a new List of messages
		/// </summary>
		/// <param name="selMb">selected item in list</param>
		/// <param name="selMbState">state form selected item</param>
		/// <param name="deleteMb">delete mb without local var</param>
		private void SetMbList(int selMb, bool selMbState, bool deleteMb)
		{
			// Read-modify-write of MbList: the string is parsed, bit selMb-1 is set or cleared,
			// and the result is written back and marked offline-changed, so all other blocks' bits
			// are kept.
			ByteArray mbList = new ByteArray(this.devData.GetVariable("MbList").ValueStr);
			mbList.SetBit(selMb - 1, selMbState);
			this.devData.GetVariable("MbList").ValueStr = mbList.StringValue;
			this.devData.GetVariable("MbList").SetOfflineChanged();
			
			
			// Vis-Meldungen extra handeln
			MetScanPrMethods methods = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			DtmMethodArgument meth = new DtmMethodArgument(this.devData, this.context, this.dictionary);
			// The extra step runs only on IsPlicsMobile2 devices whose block has a VIS file type;
			// MbFileType is read for the original selMb before it is replaced.
			if (methods.IsPlicsMobile2(meth))
			{
				//im Met 4030 ist die Empfangsmeldung, bei der alle Schalter aus sind, direkt in der Liste(MbList), davor nicht!
				if (MetScanPrMethods.MailFileTypeIsVIS(meth.Variables.GetVariable("MbFileType", "MB", selMb).ValueInt))
				{
					// From here on selMb means block 16, so the interval and the second MbList
					// write (bit 15) concern that block, not the block passed in.
					selMb = 16; //mbList of 3030 has no informations about this receive entry, so 16 o.k.

					if (deleteMb)
					{
						// Only a delete zeroes block 16's MbInterval; a plain check toggle leaves
						// it unchanged.
						this.devData.GetVariable("MbInterval", "MB", selMb).ValueInt = 0;
						this.devData.GetVariable("MbInterval", "MB", selMb).SetOfflineChanged();
					}

					// Clearing always writes bit 15, while setting writes it only when block 16's
					// MbInterval is non-zero. After a delete has zeroed the interval, the bit can
					// only be cleared.
					if (!selMbState || (selMbState && meth.Variables.GetVariable("MbInterval", "MB", selMb).ValueInt != 0))
					{
						mbList = new ByteArray(this.devData.GetVariable("MbList").ValueStr);
						mbList.SetBit(selMb - 1, selMbState);
						this.devData.GetVariable("MbList").ValueStr = mbList.StringValue;
						this.devData.GetVariable("MbList").SetOfflineChanged();
					}
				}
			}
		}
		
		private void EnableButton(bool enableBt)
		{
			// Switches edit, delete and both test buttons together and clears the selection; every
			// caller in this class passes false.
			this.buttonTest.Enabled = enableBt;
			this.buttonTestDelayed.Enabled = enableBt;
			this.buttonEdit.Enabled = enableBt;
			this.buttonDel.Enabled = enableBt;
			this.listEv.SelectedItems.Clear();
		}

		#endregion

	
		//
		//  Actions
		//
		#region Actions - event handler

		#region Buttons
		/// <summary>
		/// New event
		/// </summary>
		private void buttonNew_Click(object sender, System.EventArgs e)
		{
			// Starts the new-event assistant for the lowest-numbered block whose MbType is 0; if
			// blocks 1 to 3 are in use and block 4 is free, block 4 is used. If no block is free,
			// nothing happens.
			for (int i = 1; i <= this.devData.GetVariable("MaxMbCount").ValueInt; i++)
			{
				InstanceVariable rVariable = this.devData.GetVariable("MbType", "MB", i);
				if (rVariable != null)
				{
					if (rVariable.ValueInt == 0)
					{
						// Returning right after the first free block ensures that only one
						// assistant is started.
						this.DoActions("StartAssistent", "StartNewEventAssistent", i);
						return;
					}
				}
			}
			// no free event
			return;
		}

		/// <summary>
		/// Edit event
		/// </summary>
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			// The Tag gives the block number for the edit assistant, which may differ from the row
			// position.
			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value
			this.DoActions("StartAssistent", "StartEditEventAssistent", selectedMb);
		}
			
		/// <summary>
		/// Delete event
		/// </summary>
		private void buttonDel_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value

			InstanceVariable mb = devData.GetVariable("MbType", "MB", selectedMb);

			if (mb != null)
			{
                // The confirmation text includes the block's mail address; on No nothing is
                // changed, but the list is still rebuilt below.
                if (this.context.SpecificFunctionContext.FdtQuestionBox(this.dictionary.Text("6328", devData.GetVariable("MailAddress" + selectedMb.ToString()).ValueStr), MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// The enable bit is cleared before the block is reset, because SetMbList reads
					// this block's MbFileType, which CreateBlock below resets. Passing deleteMb
					// true also zeroes block 16's interval in the VIS case.
					this.SetMbList(selectedMb, false, true);

					DtmMethodArgument meth = new DtmMethodArgument(this.devData, this.context, this.dictionary);
					MetScanPrMethods methods = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					BlockBuilder blockBuilder = new BlockBuilder(devData, paramList);

					if (methods.IsPlicsMobile2(meth))
					{
						//Moby
						if (MetScanPrMethods.MailFileTypeIsVIS(meth.Variables.GetVariable("MbFileType", "MB", selectedMb).ValueInt))
						{
							//get Index of visability for adjusting Number of Event
							Plicsmobile2Functions methMob2 = (Plicsmobile2Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							// For VIS-type blocks, the block number returned by
							// AccuStateVisAvailable is reset and freed as well.
							int availableAccuVisState = methMob2.AccuStateVisAvailable(meth);

							// Rebuilding the block with BlockDefMB(0, 0) and then setting MbType
							// to 0 marks it free, so fillList hides it and buttonNew_Click can
							// reuse it.
							blockBuilder.CreateBlock(availableAccuVisState, new BlockDefMB(0, 0));
							meth.Variables.GetVariable("MbType", "MB", availableAccuVisState).ValueInt = 0;
							meth.Variables.GetVariable("MbType", "MB", availableAccuVisState).SetOfflineChanged();
						}
					}

					blockBuilder.CreateBlock(selectedMb, new BlockDefMB(0, 0));
					this.devData.GetVariable("MbType", "MB", selectedMb).ValueInt = 0;
					this.devData.GetVariable("MbType", "MB", selectedMb).SetOfflineChanged();
				}
			}

			// The rebuild and change notification run whether or not the user confirmed the
			// delete.
			this.fillList();
			this.OnParameterChanged(false);
		}

		#endregion

		private void listEv_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Edit and delete are enabled first; EnableButton then turns them off again when the
			// event was raised by a deselection.
			this.buttonEdit.Enabled = true;
			this.buttonDel.Enabled = true;

			if (this.listEv.SelectedItems.Count == 0)
			{
				//set all as default
				this.EnableButton(false);
			}
			else
			{
				// Testing needs a checked row and CommunicationPossible, so an unchecked row
				// disables both test buttons and menu items even while online.
				if (this.listEv.SelectedItems[0].Checked)
				{
					this.buttonTest.Enabled = this.context.CommunicationPossible;
					this.buttonTestDelayed.Enabled = this.context.CommunicationPossible;

					menuItemTest.Enabled = this.context.CommunicationPossible;
					menuItemTestDelayed.Enabled = this.context.CommunicationPossible;
				}
				else
				{
					this.buttonTest.Enabled = false;
					this.buttonTestDelayed.Enabled = false;

                    this.menuItemTest.Enabled = false;
					menuItemTestDelayed.Enabled = false;
				}
			}
		}
			
		/// <summary>
		/// ItemChecked event (in listview)
		/// </summary>
		private void listEv_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Check changes made by fillList or the column sort must not reach MbList.
			if (this.initControlFlag)
				return;

			// e.Index is a row position, so the Tag is used to find the block number. NewValue is
			// used because ItemCheck fires before the row's Checked property changes.
			int selectedMb = (int)this.listEv.Items[e.Index].Tag; // holds device value
			this.SetMbList(selectedMb, (e.NewValue == CheckState.Checked), false);
		

			// The row is not rebuilt here; only MbList, the icon and the change notification are
			// updated.
			this.setChangedIcon();
			this.OnParameterChanged(false);
		}

		private void menuItemInfo_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value
			// Opens the info assistant for the block behind the selected row.
			this.DoActions("StartAssistent", "StartInfoEventAssistent", selectedMb);
		}


		private void menuItemTest_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value

			// Builds a one-element command such as <VvoDownload Content="1" Delayed="0"
			// EventNo="5"/> for block 5, then passes it to the "EventTestMet" action as an XML
			// string.
			XmlDocument docCommand = new XmlDocument();
			docCommand.LoadXml("<VvoDownload/>");
			docCommand.DocumentElement.SetAttribute("Content", "1");
            docCommand.DocumentElement.SetAttribute("Delayed", "0");
			docCommand.DocumentElement.SetAttribute("EventNo", selectedMb.ToString());
			string param = docCommand.InnerXml.ToString();


			this.DoActions("EventTestMet", param);
			// After a test is sent, the test and edit controls are disabled and the selection is
			// cleared, so another test needs a fresh selection.
			this.EnableButton(false);
		}

		//
		// AutoSort
		//
		private void listEv_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			// Items are re-added below; the flag makes listEv_ItemCheck ignore any check events
			// raised while that happens.
			this.initControlFlag = true;
			int columnNr = e.Column;		
			ColHeader ch = (ColHeader)this.listEv.Columns[columnNr];
			// Each ColHeader keeps its own sort direction, which flips on every click on that
			// column.
			ch.ascending = !ch.ascending;
			int numItems = this.listEv.Items.Count;
			this.listEv.BeginUpdate();
			ArrayList sortList = new ArrayList();
			for(int i = 0; i < numItems; i++)
			{
				// Each row is wrapped together with the clicked column index so that
				// SortWrapper.SortComparer can compare that column's text.
				sortList.Add(new SortWrapper(this.listEv.Items[i], columnNr));
			}
			
			// sort by requirement
			sortList.Sort(0, sortList.Count, new SortWrapper.SortComparer(ch.ascending));
			// The list is refilled with the same ListViewItem objects in sorted order; their Tags
			// move with them, so handlers still find the right block.
			this.listEv.Items.Clear();

			for(int i = 0; i < numItems; i++)
			{
				this.listEv.Items.Add(((SortWrapper)sortList[i]).sortItem);
			}
			this.listEv.EndUpdate();
			this.initControlFlag = false;
		}

		private void EventList_Resize(object sender, System.EventArgs e)
		{
			// The scale factor is relative to the 400-pixel designer width; at a width of 600 it
			// is 1.5, giving column 0 a width of 66 and column 4 a width of 150.
			double scale = (this.listEv.Width / 400.0);

			// Aktiv
			double wScale = 44.0 * scale;
			listEv.Columns[0].Width = (int)wScale;

			// Empfaenger / Energieschema
			if(schemeCombined)
			{
				wScale = 65.0 * scale;
				listEv.Columns[1].Width = (int)wScale;
				
				wScale = 50.0 * scale;
				listEv.Columns[2].Width = (int)wScale;
			}
			else
			{
				// Without a combined scheme, column 2 is hidden and column 1 takes its 50 on top
				// of 65, so 44+115+62+100+75 still totals the same 396 as the combined layout.
				wScale = 115.0 * scale;
				listEv.Columns[1].Width = (int)wScale;
				listEv.Columns[2].Width = 0;
			}

			// Typ
			wScale = 62.0 * scale;
			listEv.Columns[3].Width = (int)wScale;

			// Ereignistyp
			wScale = 100.0 * scale;
			listEv.Columns[4].Width = (int)wScale;			

			// Inhalt
			wScale = 75.0 * scale;
			listEv.Columns[5].Width = (int)wScale;			
		}

		private void menuItemTestDelayed_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value

			XmlDocument docCommand = new XmlDocument();
			docCommand.LoadXml("<VvoDownload/>");
			docCommand.DocumentElement.SetAttribute("Content", "1");
			// Identical to the immediate test except for Delayed="1" and the "EventTestMetDelayed"
			// action name; buttonTestDelayed_Click sends the same command.
			docCommand.DocumentElement.SetAttribute("Delayed", "1");
			docCommand.DocumentElement.SetAttribute("EventNo", selectedMb.ToString());
			string param = docCommand.InnerXml.ToString();

			this.DoActions("EventTestMetDelayed", param);
			this.EnableButton(false);
		}

		private void buttonTest_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value

			XmlDocument docCommand = new XmlDocument();
			docCommand.LoadXml("<VvoDownload/>");
			// Builds the same command as menuItemTest_Click, so the button and the context menu
			// trigger the same immediate test.
			docCommand.DocumentElement.SetAttribute("Content", "1");
			docCommand.DocumentElement.SetAttribute("Delayed", "0");
			docCommand.DocumentElement.SetAttribute("EventNo", selectedMb.ToString());
			string param = docCommand.InnerXml.ToString();


			this.DoActions("EventTestMet", param);
			this.EnableButton(false);
		}

		private void buttonTestDelayed_Click(object sender, System.EventArgs e)
		{
			// no event selected
			if (this.listEv.SelectedItems.Count == 0)
				return;

			int selectedMb = (int)this.listEv.SelectedItems[0].Tag; // holds device value

			XmlDocument docCommand = new XmlDocument();
			docCommand.LoadXml("<VvoDownload/>");
			docCommand.DocumentElement.SetAttribute("Content", "1");
			docCommand.DocumentElement.SetAttribute("Delayed", "1");
			docCommand.DocumentElement.SetAttribute("EventNo", selectedMb.ToString());
			string param = docCommand.InnerXml.ToString();

			// Sends the delayed command, the same one menuItemTestDelayed_Click sends, and then
			// disables the test and edit controls and clears the selection.
			this.DoActions("EventTestMetDelayed", param);
			this.EnableButton(false);
		}

		#endregion
		
		#endregion
	}
}
