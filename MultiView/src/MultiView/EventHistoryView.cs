/*
 * Loads a saved event history from a file and shows its entries as rows in a six-column list.
 * Parameter-change items and status items are filtered by a three-entry combo box: index 0 shows
 * all, 1 shows status, 2 shows parameters. The form can print the filtered set. AddInit, called
 * from the constructor, sets default helpers and selects index 0. SetEnv supplies the text
 * provider and context, then Renew relabels the form and rebuilds the list. OpenFile replaces the
 * history, adapts context and helpers to the stored device type, and refills the list, which is
 * also rebuilt on every filter change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;

namespace MultiView
{
	/// <summary>
	///  Summary description for EventHistoryView.
	/// </summary>
	public class EventHistoryView : System.Windows.Forms.Form, IViewerClientWindow
	{
		/// <summary>
		/// History currently displayed. OpenFile replaces it on each load, and miPrint_Click
		/// serializes it to build a filtered copy.
		/// </summary>
		private EventHistory m_evh;
		private TextProvider dictionary;
		private DtmContext context;
		
		/// <summary>
		/// The lookup helpers below are passed to func to resolve parameter labels and values.
		/// AddInit creates defaults and OpenFile reloads them for the device type read from the
		/// file.
		/// </summary>
		private Transactions transactionsList;
		private EventListLabels labelsList;
		private SelectionLists enumList;
		private UnitList ul;
		/// <summary>
		/// Stays null until Renew builds it from the current context and dictionary.
		/// </summary>
		private DtmMethodArgument arg;
		private DtmMethodsBase func;

		/// <summary>
		/// File extensions used to build the open-dialog filter, exposed through the Extensions
		/// property.
		/// </summary>
		protected StringCollection scEventExt;

		/// <summary>
		/// AddInit sets this to column 1 in descending order.
		/// </summary>
		private ListViewDateTimeColumnSorter listViewSorter;

		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader0;
		private System.Windows.Forms.ListView lvEvents;
		private System.Windows.Forms.ComboBox cbView;
		private System.Windows.Forms.Label lblView;
		private System.Windows.Forms.ImageList imageListNamur;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miView;
		private System.Windows.Forms.MenuItem miPrint;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// AddInit works on the controls, so it must run after InitializeComponent.
		/// </summary>
		public EventHistoryView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			dictionary = null;
			context = null;

			listViewSorter = new ListViewDateTimeColumnSorter();
			scEventExt = new StringCollection();
			AddInit();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventHistoryView));
			this.lvEvents = new System.Windows.Forms.ListView();
			this.columnHeader0 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.imageListNamur = new System.Windows.Forms.ImageList(this.components);
			this.cbView = new System.Windows.Forms.ComboBox();
			this.lblView = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.miView = new System.Windows.Forms.MenuItem();
			this.miPrint = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// lvEvents
			// 
			this.lvEvents.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader0,
																					   this.columnHeader1,
																					   this.columnHeader2,
																					   this.columnHeader3,
																					   this.columnHeader4,
																					   this.columnHeader5});
			this.lvEvents.FullRowSelect = true;
			this.lvEvents.GridLines = true;
			this.lvEvents.LargeImageList = this.imageListNamur;
			this.lvEvents.Location = new System.Drawing.Point(8, 40);
			this.lvEvents.Name = "lvEvents";
			this.lvEvents.Size = new System.Drawing.Size(624, 408);
			this.lvEvents.SmallImageList = this.imageListNamur;
			this.lvEvents.Sorting = System.Windows.Forms.SortOrder.Descending;
			this.lvEvents.TabIndex = 0;
			this.lvEvents.UseCompatibleStateImageBehavior = false;
			this.lvEvents.View = System.Windows.Forms.View.Details;
			this.lvEvents.Resize += new System.EventHandler(this.lvEvents_Resize);
			// 
			// columnHeader0
			// 
			this.columnHeader0.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader0.Width = 100;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader2.Width = 100;
			// 
			// columnHeader3
			// 
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader3.Width = 100;
			// 
			// columnHeader4
			// 
			this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader4.Width = 100;
			// 
			// columnHeader5
			// 
			this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader5.Width = 100;
			// 
			// imageListNamur
			// 
			this.imageListNamur.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListNamur.ImageStream")));
			this.imageListNamur.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListNamur.Images.SetKeyName(0, "");
			this.imageListNamur.Images.SetKeyName(1, "");
			this.imageListNamur.Images.SetKeyName(2, "");
			this.imageListNamur.Images.SetKeyName(3, "");
			this.imageListNamur.Images.SetKeyName(4, "");
			this.imageListNamur.Images.SetKeyName(5, "");
			// 
			// cbView
			// 
			this.cbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbView.Location = new System.Drawing.Point(208, 8);
			this.cbView.Name = "cbView";
			this.cbView.Size = new System.Drawing.Size(192, 21);
			this.cbView.TabIndex = 1;
			this.cbView.SelectedIndexChanged += new System.EventHandler(this.cbView_SelectedIndexChanged);
			// 
			// lblView
			// 
            this.lblView.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblView.Location = new System.Drawing.Point(8, 10);
			this.lblView.Name = "lblView";
			this.lblView.Size = new System.Drawing.Size(192, 21);
			this.lblView.TabIndex = 2;
			this.lblView.Text = "label1";
			this.lblView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miView});
			// 
			// miView
			// 
			this.miView.Index = 0;
			this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miPrint});
			this.miView.Text = "Ansicht";
			// 
			// miPrint
			// 
			this.miPrint.Index = 0;
			this.miPrint.Text = "Drucken";
			this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
			// 
			// EventHistoryView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 454);
			this.Controls.Add(this.lblView);
			this.Controls.Add(this.cbView);
			this.Controls.Add(this.lvEvents);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "EventHistoryView";
			this.Text = "EventHistory";
			this.Resize += new System.EventHandler(this.EventHistoryView_Resize);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Renew dereferences dictionary, so this call must not be given a null text provider.
		/// </summary>
		public void SetEnv(TextProvider dictionary, DtmContext context)
		{
			this.dictionary = dictionary;
			this.context = context;
			Renew();
		}
		
		/// <summary>
		/// The three combo entries are placeholders. Their positions 0, 1 and 2 act as the filter
		/// codes everywhere else, and Renew overwrites their text by index, so exactly three must
		/// exist.
		/// </summary>
		public void AddInit()
		{
			cbView.Items.Add("All");
			cbView.Items.Add("Events");
			cbView.Items.Add("Parameters");

            m_evh = new EventHistory();

			this.lvEvents.ListViewItemSorter = this.listViewSorter;
			// Column 1 holds the event date/time text.
			listViewSorter.SortColumn = 1;
			listViewSorter.Order = System.Windows.Forms.SortOrder.Descending;

			// These widths replace the designer's uniform 100-pixel widths.
			lvEvents.Columns[0].Width = 24;
			lvEvents.Columns[1].Width = 120;
			lvEvents.Columns[2].Width = 100;
			lvEvents.Columns[3].Width = 180;
			lvEvents.Columns[4].Width = 180;
			lvEvents.Columns[5].Width = 60;

			// Default helper set. OpenFile can swap it for the set named by the device type's
			// function namespace.
			func = new P3Functions();

			transactionsList = new Transactions();
			labelsList = new EventListLabels();
			enumList = new SelectionLists();
			ul = new UnitList(UnitList.Table.HART);

            // Changing from no selection to index 0 raises SelectedIndexChanged and so runs
            // FillList.
            cbView.SelectedIndex = 0;
		}


		/// <summary>
		/// Rebuilds every row from m_evh under the current filter. Parameter items appear for index
		/// 0 or 2, and status items for 0 or 1. The rows are then sorted and the columns refitted
		/// through the form's resize handler.
		/// </summary>
		private void FillList()
		{
			lvEvents.BeginUpdate();
			lvEvents.Items.Clear();

			for (int i = 0; i < m_evh.Count; i++)
			{
				EventHistoryItem item = m_evh[i];
				ListViewItem lvi = new ListViewItem();
			
				if (item is EventHistoryParameterItem)
				{
					if (cbView.SelectedIndex == 0 || cbView.SelectedIndex == 2)
					{
						EventHistoryParameterItem evi = item as EventHistoryParameterItem;

						string s = "";
						// Image 5 marks parameter rows. Status rows use indices 0–4.
						lvi.ImageIndex = 5;

						// Replacing subitem 0 with empty text leaves only the icon in the first
						// column.
						lvi.SubItems[0] = new ListViewItem.ListViewSubItem(lvi, "");
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, evi.EventDateTimeString));
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, dictionary.Text("author1_sId_487")));

						// Maps the bus id to a text key. For example, BusId 3 shares the text of
						// 2, 4 and 10, and any unlisted id falls through to the default key.
						switch (evi.BusId)
						{
							case 1:
							case 6:
								s = dictionary.Text("author1_sId_484");
								break;
							case 2:
							case 3:
							case 4:
							case 10:
								s = dictionary.Text("author1_sId_483");
								break;
							case 5:
								s = dictionary.Text("author1_sId_485");
								break;
							case 11:
								s = dictionary.Text("author1_sId_486");
								break;
							default:
								s = dictionary.Text("4709");
								break;
						}
						
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, s));

						// Label and value columns are added only for these two helper types,
						// otherwise the row ends after four columns. P3 addresses the parameter by
						// SubIndex and ProTrac by Vvo2Index.
						if (func is P3Functions)
						{
							lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, (func as P3Functions).GetEventListParameterLabel(arg, evi.Index, evi.SubIndex, transactionsList, labelsList)));
							lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, (func as P3Functions).GetEventListParameterValue(arg, evi, transactionsList,labelsList, enumList, ul)));
						}
						if (func is ProTracFunctions)
						{
							lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, (func as ProTracFunctions).GetEventListParameterLabel(arg, evi.Index, evi.Vvo2Index, transactionsList, labelsList)));
							lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, (func as ProTracFunctions).GetEventListParameterValue(arg, evi, transactionsList, labelsList, enumList, ul)));
						}
						lvEvents.Items.Add(lvi);
					}
				}
					
				if (item is EventHistoryStatusItem)
				{
					if (cbView.SelectedIndex == 0 || cbView.SelectedIndex == 1)
					{
						EventHistoryStatusItem evi = item as EventHistoryStatusItem;

						// The status cell becomes "id (text)" when a NAMUR text exists, and just
						// "id" when the text is empty.
						string s = func.GetStatusId(arg, evi.EventZalvarenCode, evi.EventNamur);
						string sText = func.NamurStatusText(arg, evi.EventNamur.ToString());
						if (sText != "")
							s = s + " (" + sText + ")";

						// The icon is set only when these bounds hold. Otherwise the item keeps
						// its default ImageIndex.
						if ((evi.EventNamur >= 0) && (evi.DeviceNamur <= 4))
							lvi.ImageIndex = evi.DeviceNamur;
						
						lvi.SubItems[0] = new ListViewItem.ListViewSubItem(lvi, "");
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, evi.EventDateTimeString));
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, evi.EventTypeString(arg)));
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, s));
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, func.GetStatusText(arg, evi.EventZalvarenCode)));
						lvi.SubItems.Add(new ListViewItem.ListViewSubItem(lvi, evi.EventZalvarenService.ToString()));
						lvEvents.Items.Add(lvi);
					}
				}
			}
			// Uses listViewSorter, which was assigned as ListViewItemSorter in AddInit.
			lvEvents.Sort();
			lvEvents.EndUpdate();
			EventHistoryView_Resize(this, null);
		}

		private void cbView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FillList();
		}

		/// <summary>
		/// For the "All" view the loaded history is printed directly. Otherwise the history is
		/// serialized to XML, the unwanted children of the EventHistory element are removed, and
		/// the result is deserialized into a fresh history for printing.
		/// </summary>
		private void miPrint_Click(object sender, System.EventArgs e)
		{
			ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation doc = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Documentation();
			doc.SetEnv(null, null, context, dictionary, labelsList, enumList);

			EventHistory eh;

			if (cbView.SelectedIndex != 0)
			{
				eh = new EventHistory();
				System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				// Clearing the resolver stops LoadXml from resolving external references.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(m_evh.Serialize());
				
				System.Xml.XmlElement node = xmlDoc.SelectSingleNode("EventHistory") as System.Xml.XmlElement;
				// prevNode tracks the last kept child, so after a removal the walk resumes at its
				// next sibling, or at FirstChild if nothing is kept yet. Example with the Events
				// view and children k1, i1, k2: k1 is removed and the walk restarts at i1; i1 is
				// kept; k2 is removed; i1.NextSibling is then null and the loop ends.
				System.Xml.XmlElement prevNode = node.FirstChild as System.Xml.XmlElement;
				System.Xml.XmlElement nextNode = prevNode;
				while (nextNode != null)
				{
					if (cbView.SelectedIndex == 1)
					{
						if (nextNode.Name.StartsWith("i") == false)
						{
							node.RemoveChild(nextNode);
							if (nextNode == prevNode)
								prevNode = null;
						}
						else
							prevNode = nextNode;
					}

					if (cbView.SelectedIndex == 2)
					{
						if (nextNode.Name.StartsWith("k") == false)
						{
							node.RemoveChild(nextNode);
							if (nextNode == prevNode)
								prevNode = null;
						}
						else
							prevNode = nextNode;
					}

					nextNode = ((prevNode != null ? prevNode.NextSibling : node.FirstChild) as System.Xml.XmlElement);
				}

				eh.Deserialize(xmlDoc.OuterXml);
			}
			else
				eh = m_evh;

			ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.PrintDetails details = new ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.PrintDetails();

			details.Headline = dictionary.Text("author2_sId_174");
			// An empty recorded version prints as "---".
			if (eh.DtmVersion != "")
				details.RecordDtmVersion = eh.DtmVersion;
			else
				details.RecordDtmVersion = "---";
			details.DeviceName = eh.DeviceName;
			details.DeviceTag = eh.DeviceTag;
			details.SerialNr = eh.SerialNumber;

			// The layout is chosen by helper type. The combo's current text is passed along as the
			// view name.
			if (func is P3Functions)
				doc.EventOverviewP3(eh, this.cbView.Text, details);
			if (func is ProTracFunctions)
				doc.EventOverviewProTrac(eh, this.cbView.Text, details);

			// The stream is disposed once the viewer call returns.
			using(System.IO.Stream stm = doc.WriteDocumenationToStream())
				RunViewAndPrint.StartViewerAndSaveDocument(stm, context.ViewerPath, "");
		}

		/// <summary>
		/// Builds the filter pattern from scEventExt. For example, ".evt" and ".xml" give
		/// ";*.evt;*.xml", and the leading ';' is stripped. Returns the loaded file name, or "" if
		/// the dialog is cancelled or loading fails.
		/// </summary>
		public string OpenFile()
		{
			string filename = "";

			OpenFileDialog dialog = new OpenFileDialog();

			string ext = "";
			foreach (string s in scEventExt)
				ext = ext + ";*" + s;
			if (ext.StartsWith(";"))
				ext = ext.Remove(0, 1);

			dialog.Filter = dictionary.Text("author1_sId_265") + "|" + ext;

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				string f = dialog.FileName;
				filename = OpenFile(f);
			}
			return filename;
		}


		/// <summary>
		/// Reads the whole file and deserializes it into a new history. Any exception is swallowed
		/// and "" is returned, so callers treat "" as failure.
		/// </summary>
		public string OpenFile(string sFileName)
		{
			string filename = "";
			try
			{
				System.IO.TextReader tr = new System.IO.StreamReader(sFileName);

				string s = tr.ReadToEnd();

				m_evh = new EventHistory();
				if (m_evh.Deserialize(s) == true)
				{
					// With a device type number present, the context takes that type. The type
					// info selects func, labels and enums are reloaded, and pb/ff bus types get
					// the "PB" unit table while others get HART. If no type info is found, func
					// keeps its previous value.
					if (m_evh.DeviceTypeNo != "")
					{
						context.DeviceTypeId = m_evh.DeviceTypeNo;

                        ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(context.DeviceTypeId);
                        VvoDeviceTypeInfos tis = Viewer.GetDeviceTypeInfos(context, dictionary);
						VvoDeviceTypeInfo ti = null;
						if (tis != null)
						{
							ti = tis.GetDeviceType(context.DeviceTypeId);
							if (ti != null)
							{
								context.FunctionNameSpace = ti.FunctionNamespace;
								func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							}
						}
						labelsList = VariableHandling.LoadEventListLabels(context);
						enumList = VariableHandling.LoadEventListEnums(context);
						if (sd.BusType == ZalvarenSubDeviceId.BusTypes.pb || sd.BusType == ZalvarenSubDeviceId.BusTypes.ff)
							ul = new UnitList("PB");
						else
							ul = new UnitList(UnitList.Table.HART);
					}

					this.FillList();

					// The window title shows the file name without its directory.
					filename = System.IO.Path.GetFileName(sFileName);
					this.Text = filename;
				}
			}
			catch (Exception)
			{
			}

			return filename;
		}

		/// <summary>
		/// Keeps the current context and only swaps the text provider.
		/// </summary>
		public void SetDict(TextProvider Dictionary)
		{
			SetEnv(Dictionary, this.context);
		}
		
		/// <summary>
		/// Relabels the combo entries by position, the columns and the menu. It rebuilds arg from
		/// the current context and dictionary before refilling, because FillList passes arg to
		/// every helper call.
		/// </summary>
		public void Renew()
		{
			cbView.Items[0] = dictionary.Text("author1_sId_264");
			cbView.Items[1] = dictionary.Text("author1_sId_265");
			cbView.Items[2] = dictionary.Text("author1_sId_266");

			lblView.Text = dictionary.Text("4608");
			lvEvents.Columns[0].Text = "";
			lvEvents.Columns[1].Text = dictionary.Text("author1_sId_137");
			lvEvents.Columns[2].Text = dictionary.Text("3854");
			lvEvents.Columns[3].Text = dictionary.Text("6435");
			lvEvents.Columns[4].Text = dictionary.Text("author2_sId_181");
			lvEvents.Columns[5].Text = dictionary.Text("author1_sId_434");
			miPrint.Text = dictionary.Text("29010");
			miView.Text = dictionary.Text("3306");

			arg = new DtmMethodArgument(null, context, dictionary); 

			FillList();
		}

		private void lvEvents_Resize(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Scales columns 1–5 by a common factor and leaves column 0 unchanged. Example: client
		/// width 600 with widths 24+120+100+180+180+60=664 gives nWidth −64 and dFull = 1 − 64/576
		/// ≈ 0.889, so column 1 becomes 106. Any column ending below 50 is raised to 50.
		/// </summary>
		private void EventHistoryView_Resize(object sender, System.EventArgs e)
		{
			lvEvents.BeginUpdate();

			double d1 = lvEvents.Columns[1].Width / (double)lvEvents.ClientSize.Width;
			double d2 = lvEvents.Columns[2].Width / (double)lvEvents.ClientSize.Width;
			double d3 = lvEvents.Columns[3].Width / (double)lvEvents.ClientSize.Width;
			double d4 = lvEvents.Columns[4].Width / (double)lvEvents.ClientSize.Width;
			double d5 = lvEvents.Columns[5].Width / (double)lvEvents.ClientSize.Width;

			int nWidth = lvEvents.ClientSize.Width;
			for (int i = 0; i < 6; i++)
				nWidth -= lvEvents.Columns[i].Width;

			double dFull = 1.0 + nWidth / (double)(lvEvents.ClientSize.Width - lvEvents.Columns[0].Width);
			lvEvents.Columns[1].Width = (int)(lvEvents.ClientSize.Width * d1 * dFull);
			lvEvents.Columns[2].Width = (int)(lvEvents.ClientSize.Width * d2 * dFull);
			lvEvents.Columns[3].Width = (int)(lvEvents.ClientSize.Width * d3 * dFull);
			lvEvents.Columns[4].Width = (int)(lvEvents.ClientSize.Width * d4 * dFull);
			lvEvents.Columns[5].Width = (int)(lvEvents.ClientSize.Width * d5 * dFull);
			for (int i = 1; i < 6; i++)
				if (lvEvents.Columns[i].Width < 50)
					lvEvents.Columns[i].Width = 50;

			lvEvents.EndUpdate();
		}


		/// <summary>
		/// Assigning a new collection changes the filter of every later OpenFile dialog.
		/// </summary>
		public StringCollection Extensions
		{
			get
			{
				return scEventExt;
			}
			set
			{
				scEventExt = value;
			}
		}
	}
}
