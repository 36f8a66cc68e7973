/*
 * Shows one row per trend block of the device, up to the count in "MaxTbCount", with a status text
 * and an icon that marks modified blocks. Selecting a row enables the set-up, edit or delete
 * buttons depending on that block's "TrendActive" value. Set-up and edit open an assistant through
 * DoActions, and delete clears "TrendActive" offline. The start/stop button sends a "TBAction" XML
 * document for all active trends through DoActions. ServiceCallback stores the returned dynamic
 * values in dynInfo, which CheckAllStartStop then reads to pick the start or stop mode and to
 * decide whether the button is enabled.
 */
#region Usings

using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	public class DeviceTrendList : specialPagePict
	{
		/// <summary>
		/// Dynamic values from the last deviceTrend service result. It stays null until the first
		/// callback, and while it is null CheckAllStartStop keeps the start mode and disables
		/// cmdStart.
		/// </summary>
		XmlElement dynInfo = null;
		#region Defines

		#endregion

		#region Designer

		#endregion

		#region Variables

		private System.Windows.Forms.ListView listTnd;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader columnCurve;
		private System.Windows.Forms.Button cmdNew;
		private System.Windows.Forms.Button cmdChange;
		private System.Windows.Forms.Button cmdDel;
		private System.Windows.Forms.ColumnHeader columnStatus;
		private System.Windows.Forms.Button cmdStart;
		private System.Windows.Forms.Label lblText1;
		private System.Windows.Forms.Label lblText2;
		private System.Windows.Forms.ImageList imageList1;
		
		#endregion
		/// <summary>
		/// StartMode holds StartAll or StopAll. cmdStart_Click sends valueStr "1" in StartAll mode
		/// and "0" in StopAll mode.
		/// </summary>
		int StartAll = 0;
		int StopAll = 1;
		int StartMode = 0;

		public DeviceTrendList() : base()
		{
			InitializeComponent();
		}
		 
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

		#region Designer

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceTrendList));
			this.listTnd = new System.Windows.Forms.ListView();
			this.columnCurve = new System.Windows.Forms.ColumnHeader();
			this.columnStatus = new System.Windows.Forms.ColumnHeader();
			this.cmdNew = new System.Windows.Forms.Button();
			this.cmdChange = new System.Windows.Forms.Button();
			this.cmdDel = new System.Windows.Forms.Button();
			this.cmdStart = new System.Windows.Forms.Button();
			this.lblText1 = new System.Windows.Forms.Label();
			this.lblText2 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.lblText2);
			this.panelParameter.Controls.Add(this.lblText1);
			this.panelParameter.Controls.Add(this.cmdStart);
			this.panelParameter.Controls.Add(this.cmdDel);
			this.panelParameter.Controls.Add(this.cmdChange);
			this.panelParameter.Controls.Add(this.cmdNew);
			this.panelParameter.Controls.Add(this.listTnd);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Size = new System.Drawing.Size(560, 224);
			// 
			// pnlHd
			// 
			this.pnlHd.Name = "pnlHd";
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
			// 
			// pictureHeader
			// 
			this.pictureHeader.Name = "pictureHeader";
			this.pictureHeader.Size = new System.Drawing.Size(496, 200);
			this.listTnd.Anchor = (AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left);
			this.listTnd.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnCurve,
																					   this.columnStatus});
			this.listTnd.FullRowSelect = true;
			this.listTnd.GridLines = true;
			this.listTnd.Location = new System.Drawing.Point(24, 32);
			this.listTnd.MultiSelect = false;
			this.listTnd.Name = "listTnd";
			this.listTnd.Size = new System.Drawing.Size(304, 176);
			this.listTnd.SmallImageList = this.imageList1;
			this.listTnd.TabIndex = 0;
			this.listTnd.View = System.Windows.Forms.View.Details;
			this.listTnd.SelectedIndexChanged +=new System.EventHandler(this.listTnd_SelectedIndexChanged);
			this.columnCurve.Text = "Kurve";
			this.columnCurve.Width = 135;
			this.columnStatus.Text = "Status";
			this.columnStatus.Width = 159;
			this.cmdNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdNew.Location = new System.Drawing.Point(360, 32);
			this.cmdNew.Name = "cmdNew";
			this.cmdNew.Size = new System.Drawing.Size(168, 24);
			this.cmdNew.TabIndex = 1;
			this.cmdNew.Text = "Einrichten";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			this.cmdChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdChange.Location = new System.Drawing.Point(360, 72);
			this.cmdChange.Name = "cmdChange";
			this.cmdChange.Size = new System.Drawing.Size(168, 24);
			this.cmdChange.TabIndex = 2;
			this.cmdChange.Text = "Ändern";
			this.cmdChange.Click += new System.EventHandler(this.cmdChange_Click);
			this.cmdDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdDel.Location = new System.Drawing.Point(360, 112);
			this.cmdDel.Name = "cmdDel";
			this.cmdDel.Size = new System.Drawing.Size(168, 24);
			this.cmdDel.TabIndex = 3;
			this.cmdDel.Text = "button1";
			this.cmdDel.Click += new System.EventHandler(this.cmdDel_Click);
			this.cmdStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdStart.Location = new System.Drawing.Point(360, 160);
			this.cmdStart.Name = "cmdStart";
			this.cmdStart.Size = new System.Drawing.Size(168, 24);
			this.cmdStart.TabIndex = 4;
			this.cmdStart.Text = "Starten";
			this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
			this.lblText1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblText1.Location = new System.Drawing.Point(24, 8);
			this.lblText1.Name = "lblText1";
			this.lblText1.Size = new System.Drawing.Size(296, 16);
			this.lblText1.TabIndex = 6;
			this.lblText1.Text = "label1";
			this.lblText2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblText2.Location = new System.Drawing.Point(360, 8);
			this.lblText2.Name = "lblText2";
			this.lblText2.Size = new System.Drawing.Size(168, 16);
			this.lblText2.TabIndex = 7;
			this.lblText2.Text = "label2";
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DeviceTrendList
			// 
			this.Name = "DeviceTrendList";
			this.Size = new System.Drawing.Size(560, 448);
			this.panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Sets the minimum size, the header with this page's block number, the picture and the
		/// help ids, then builds the list through fillList.
		/// </summary>
		protected override bool AddInitialisation()
		{
			minimalSize = new System.Drawing.Size(560,448);
			SetHeader(dictionary.Text(pg.HeaderId),
				dictionary.Text(pg.HeaderInfoId,blockNo.ToString()));

			initPicture(pg);
			showPicture();			

			setHelpId(Controls);
			fillList();
			return true;
		}

		/// <summary>
		/// Rebuilds all rows and button texts from device data, then sets the button states.
		/// OnParameterStatusChanged and cmdDel_Click call it again to refresh the page.
		/// </summary>
		private void fillList()
		{
			listTnd.Items.Clear();

			cmdNew.Text = dictionary.Text("2089");		//Einrichten
			cmdChange.Text = dictionary.Text("2088");	//Ändern
			cmdDel.Text = dictionary.Text("7");			//Löschen

			lblText1.Text = dictionary.Text("6387");	//Kurve/Status
			lblText2.Text = dictionary.Text("6388");	//Kurve starten/stoppen...
			cmdStart.Text = dictionary.Text("6389");	//Starten

			// The row index is zero-based but the label uses i+1, so with MaxTbCount 3 the labels
			// are formatted with 1, 2 and 3.
			for (int i = 0;  i < devData.GetVariable("MaxTbCount").ValueInt;  i++) 
			{
				ListViewItem lvi = listTnd.Items.Add(dictionary.Text("sId_32",(i+1).ToString()));

				// A block without a "TrendActive" variable is shown as free with Tag 0, just like
				// an inactive one.
				if (devData.GetVariable("TrendActive","TB",i) != null)
				{
					if (devData.GetVariable("TrendActive","TB",i).ValueInt != 0)
					{					
						if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
						{
							lvi.SubItems.Add(dictionary.Text("6421"));	//eingerichtet
							lvi.Tag = 1;
						}
						else
						{
							lvi.SubItems.Add(dictionary.Text("6421"));	//eingerichtet
							lvi.Tag = 1;
						}
					}
					else
					{
						lvi.SubItems.Add(dictionary.Text("156"));		//frei
						lvi.Tag = 0;
					}
				}
				else
				{
					lvi.SubItems.Add(dictionary.Text("156"));			//frei
					lvi.Tag = 0;
				}
				// Icon 1 marks a set-up block with at least one modified variable, and icon 0 is
				// used otherwise.
				if (GetBlockModified(i))
				{
					lvi.ImageIndex = 1;

				}
				else
				{
					lvi.ImageIndex = 0;
				}

			}

			// The buttons are disabled first because enableButtons returns at once when nothing is
			// selected, so an empty list leaves all three disabled.
			cmdNew.Enabled = false;
			cmdChange.Enabled = false;
			cmdDel.Enabled = false;						
			if (listTnd.Items.Count > 0)	listTnd.Items[0].Selected = true;
			enableButtons();
			CheckAllStartStop();
		}

		/// <summary>
		/// Only the first selected index counts, since MultiSelect is off. A "TrendActive" value of
		/// exactly 1 allows edit and delete, and any other value allows only set-up.
		/// </summary>
		private void enableButtons()
		{
			if (listTnd.SelectedIndices.Count == 0)	return;
			if (listTnd.SelectedIndices[0] > listTnd.Items.Count)	return;

			int index = listTnd.SelectedIndices[0];
			
			if (devData.GetVariable("TrendActive","TB",index) == null)	{ cmdNew.Enabled = false; cmdChange.Enabled = false; cmdDel.Enabled = false; return; }

			if (devData.GetVariable("TrendActive","TB",index).ValueInt == 1)
			{
				cmdNew.Enabled = false;
				cmdChange.Enabled = true;
				cmdDel.Enabled = true;
			}
			else
			{
				cmdNew.Enabled = true;
				cmdChange.Enabled = false;
				cmdDel.Enabled = false;
			}
		}

		/// <summary>
		/// Works in three stages. It first enables the button if communication is possible. It then
		/// switches to stop mode if any active trend reports TrendAction 1 or 2 in dynInfo and
		/// labels the button to match. Last, it overrides the enable state with the online check.
		/// </summary>
		private void CheckAllStartStop()
		{
			//Click auf Start und Connected
			if (context.CommunicationPossible)
			{
				cmdStart.Enabled = true;
			}
			else
			{
				cmdStart.Enabled = false;
			}
			StartMode = StartAll;

			//Start oder stop
			if (context.CommunicationPossible)
			{
				for (int i = 0;  i < devData.GetVariable("MaxTbCount").ValueInt;  i++) 
				{
					if (devData.GetVariable("TrendActive","TB",i) != null)
					{
						if (devData.GetVariable("TrendActive","TB",i).ValueInt == 1)
						{					
							if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
							{
								if (dynInfo != null)
								{
									// For example, block 5 gives the path "TB_005/", which matches
									// the element names that cmdStart_Click builds.
									string path = ("TB_" + i.ToString("000") + "/");
									XmlElement elementx_TAction = (XmlElement)dynInfo.SelectSingleNode(path + "DynVar[@name=\"TrendAction\"]");
									int TAction = DtmMethodsBase.IntParse(elementx_TAction.GetAttribute("valueStr"));
									if ((TAction == 1) || (TAction == 2))
									{
										StartMode = StopAll;
										break;
									}
								}
							}
						}
					}
				}
			}
			if (StartMode == StartAll)
			{
				cmdStart.Text = dictionary.Text("6389");	//Starten
			}
			else
			{
				cmdStart.Text = dictionary.Text("6391");	//Stoppen
			}
		
			//Click auf Start and Connected
			bool StartClickOK;

			StartClickOK = false;

			// This result replaces the first stage. For example, when communication is possible
			// but no trend is active, the button still ends up disabled.
			if (context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
			{
				StartClickOK = true;
				bool bActiveTrend = false;
				for(int i=0;  i<devData.GetVariable("MaxTbCount").ValueInt;  i++) 
				{
					if ( devData.GetVariable("TrendActive","TB",i) != null && devData.GetVariable("TrendActive","TB",i).ValueInt == 1)
					{
						bActiveTrend = true;
						if (dynInfo != null)
						{
							string path = ("TB_" + i.ToString("000") + "/");
							XmlElement elementx_TAction = (XmlElement)dynInfo.SelectSingleNode(path + "DynVar[@name=\"TrendAction\"]");
							if (elementx_TAction.GetAttribute("enabled") != "1")	StartClickOK = false;
						}
						else
						{
							StartClickOK = false;
						}
						// Only the first active trend's "enabled" attribute decides whether start
						// is allowed.
						break;
					}
				}
				if (!bActiveTrend)
				{
					StartClickOK = false;
				}
			}
			if ( cmdStart.Enabled != StartClickOK)
			{
				cmdStart.Enabled = StartClickOK;
			}
		}

		#region Eventhandler

		/// <summary>
		/// The zero-based row index goes to the assistant as the trend block index.
		/// </summary>
		private void cmdNew_Click(object sender, System.EventArgs e)
		{
			if (listTnd.SelectedItems.Count == 0)	return;

			int index = listTnd.SelectedIndices[0];

			DoActions( "StartAssistent", "StartNewTrendAssistent", index);
		}

		private void cmdChange_Click(object sender, System.EventArgs e)
		{
			if (listTnd.SelectedItems.Count == 0)	return;

			int index = listTnd.SelectedIndices[0];

			DoActions( "StartAssistent", "StartEditTrendAssistent", index);
		}

		private void listTnd_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			enableButtons();
		}

		/// <summary>
		/// Marks the selected block as not set up and flags the variable as changed offline. It
		/// then rebuilds the list and reports a parameter change.
		/// </summary>
		private void cmdDel_Click(object sender, System.EventArgs e)
		{
			if (listTnd.SelectedItems.Count == 0)	return;
			int index = listTnd.SelectedIndices[0];
			devData.GetVariable("TrendActive", "TB", index).ValueInt = 0;
			devData.GetVariable("TrendActive", "TB", index).SetOfflineChanged();

			//alle Elemente löschen
			for(int i = (listTnd.Items.Count - 1);  i >= 0;  i--)
			{
				listTnd.Items.RemoveAt(i);
			}
			fillList();

			OnParameterChanged(false);
		}

		/// <summary>
		/// In start mode the user must confirm twice, and the second question is asked only when
		/// GetParamStatusOffline finds default data. Answering no re-enables the button and sends
		/// nothing. Stop mode skips both questions.
		/// </summary>
		private void cmdStart_Click(object sender, System.EventArgs e)
		{
			if (StartMode == StartAll)
			{
				if (context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("6423"), MessageBoxButtons.YesNo) == 
					DialogResult.Yes)	//Uhrzeit und Datum auf dem Gerät setzen?
				{
				}
				else
				{
					cmdStart.Enabled = true;
					return;
				}
				if (GetParamStatusOffline())
				{
					if (context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("6420"), MessageBoxButtons.YesNo) == 
						DialogResult.Yes)	//Geänderte Parameter gehen beim Starten der Trends verloren. Trendstart anyway?
					{
					}
					else
					{
						cmdStart.Enabled = true;
						return;
					}
				}
			}
			XmlElement element;
			XmlElement element_1;
			// With active trends 0 and 2 in start mode this builds TBAction with children TB_000
			// and TB_002. Each child has enabled="1" and one STATUS child with valueStr "1" and
			// empty valueStrFm and status.
			XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml("<TBAction/>");

			for (int i=0; i< devData.GetVariable("MaxTbCount").ValueInt; i++)
			{
				if (devData.GetVariable("TrendActive","TB",i) != null && devData.GetVariable("TrendActive","TB",i).ValueInt == 1)	//Trend i aktiv	
				{

					// "TB_0" plus a two-digit number gives the same three-digit name, such as
					// "TB_002", that the dynInfo lookups use.
					element = doc.CreateElement("TB_0" + i.ToString("00"));
					element.SetAttribute("enabled","1");
					doc.DocumentElement.AppendChild(element);

					// Looks up the element just appended so that STATUS is nested under it.
					element_1 = (XmlElement)doc.SelectSingleNode("TBAction/TB_0" + i.ToString("00"));
					element = doc.CreateElement("STATUS");
					{
						element.SetAttribute("enabled","1");
						if (StartMode == StartAll)	element.SetAttribute("valueStr","1");
						else						element.SetAttribute("valueStr","0");
						element.SetAttribute("valueStrFm","");
						element.SetAttribute("status","");
					}
					element_1.AppendChild(element);
				}
			}
			DoActions("DeviceTrend", doc.OuterXml, blockNo);
		}

		/// <summary>
		/// Returns true if any active block has a variable still holding default data. The break
		/// leaves only the inner loop, but ret stays true.
		/// </summary>
		private bool GetParamStatusOffline()
		{
			bool ret = false;

			for(int tb = 0;  tb < devData.GetVariable("MaxTbCount").ValueInt;  tb++)
			{
				if (devData.GetVariable("TrendActive","TB",tb) != null && devData.GetVariable("TrendActive","TB",tb).ValueInt == 1) 
				{
					for(int i=0;  i< devData.Groups["TB"].Blocks[tb.ToString()].Variables.Count;  i++)
					{
						InstanceVariable variable = devData.Groups["TB"].Blocks[tb.ToString()].Variables[i];
						if (variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
						{
							ret = true;
							break;
						}
					}
				}
			}
			return(ret);
		}


		/// <summary>
		/// The parameter is a row index and hides the page's blockNo field. The method is true only
		/// for an active block with at least one variable whose Modified is nonzero.
		/// </summary>
		private bool GetBlockModified(int blockNo)
		{
			bool ret = false;

			if (devData.GetVariable("TrendActive","TB",blockNo) != null && devData.GetVariable("TrendActive","TB",blockNo).ValueInt == 1)
			{
				for(int i=0;  i< devData.Groups["TB"].Blocks[blockNo.ToString()].Variables.Count;  i++)
				{
					InstanceVariable variable = devData.Groups["TB"].Blocks[blockNo.ToString()].Variables[i];
					if (variable.Modified != 0)
					{
						ret = true;
						break;
					}

				}
			}

			return(ret);
		}

		public override void OnParameterStatusChanged()
		{
			fillList();
		}

		//service Result
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
			if (messageData.JobType != CommJob.JobTypes.deviceTrend.ToString())	return("1");
			
			dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();
			for (int i=0; i<listTnd.Items.Count; i++)
			{
				if (devData.GetVariable("TrendActive","TB",i) != null && devData.GetVariable("TrendActive","TB",i).ValueInt == 1)	//Trend i aktiv	
				{
					string path = ("TB_" + i.ToString("000") + "/");
					XmlElement elementx_TAction = (XmlElement)dynInfo.SelectSingleNode(path + "DynVar[@name=\"TrendAction\"]");
					int TAction = DtmMethodsBase.IntParse(elementx_TAction.GetAttribute("valueStr"));

					ListViewItem lvi = listTnd.Items[i];
					// TrendAction 0 shows the set-up text and 1 or 2 show the active text. Any
					// other value leaves the row text unchanged.
					switch (TAction)
					{
						case 0: lvi.SubItems[1].Text = dictionary.Text("6421");break;	//eingerichtet
						case 1: lvi.SubItems[1].Text = dictionary.Text("2838");break;	//Kurve aktiv
						case 2: lvi.SubItems[1].Text = dictionary.Text("2838");break;	//Kurve aktiv
					}
			
				}
			}
			// Recomputed here because dynInfo has just changed, which can flip the button between
			// start and stop.
			CheckAllStartStop();
			return("1");
		}

		#endregion
	}
}
