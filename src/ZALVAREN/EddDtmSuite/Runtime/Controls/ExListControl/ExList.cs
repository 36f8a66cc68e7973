using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl
{
	/// <summary>
	/// Liste mit ausklappbaren Detailinformationen für den DtmConfigView
	/// </summary>
	public class ExList : System.Windows.Forms.UserControl
	{
		// List item
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.Items listItems;

		// Page items
		public ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.Items pageItems;

		// id of selected page
		private string selectedPage;

		// show page on left
		private bool showPageLeft;
		
		/// <summary>
		/// Default height of each list row; ShowItems forces every item to this height.
		/// </summary>
		private int listWidth;
		private int listHeight;
		private bool dynamicListWidth;
		private int selectedPageHeight;

        /// <summary>
        /// Id der gewählten Page
        /// </summary>
		public string SelectedPageId
		{
			get { return selectedPage; }
		}

        /// <summary>
        /// Page bis ganz nach unten zeichnen, so das Scrollbalken nicht mehr nötig sind
        /// </summary>
        public bool MaximizePageHeight { get; set; }
		
        /// <summary>
        /// Raised on every row click, including a click on the row that is already selected.
        /// </summary>
        public delegate void ItemClickEvent(object sender, string itemId);
        public event ItemClickEvent ItemClick;
		private System.ComponentModel.Container components = null;
		public ExList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			listItems = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.Items();
			pageItems = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.Items();
			selectedPage = "";
			showPageLeft = false;
			listWidth = 300;
			listHeight  = 31;
			dynamicListWidth = false;
		}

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
			base.Dispose( disposing );
		}

		#region Custom Code
		
        /// <summary>
        /// Extra height added to a right-hand page only when the page is taller than the list
        /// beside it.
        /// </summary>
        private int cornerSize = 8;

		/// <summary>
		/// Initialize user control
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ExList";
			this.Size = new System.Drawing.Size(336, 294);
			this.Resize += new System.EventHandler(this.ExList_Resize);

		}

		/// <summary>
		/// Page links statt rechts anzeigen. Das kann der letzten Page helfen wenn die breiten
		/// Auswahlzeile rechts oben steht.
		/// </summary>
		public bool ShowPageLeft
		{
			// Relays out only when the value changes.
			set
			{
				if(showPageLeft != value)
				{
					showPageLeft = value;
					ShowItems();
				}
			}
			get
			{
				return showPageLeft;
			}
		}

		/// <summary>
		/// Aktuell benutze Breite der Liste
		/// </summary>
		public int ListWidth
		{
			// Takes effect on the next ShowItems call, which resize and selection trigger.
			set { listWidth = value; }
			get { return listWidth; }
		}

		/// <summary>
		/// Angezeigte Höhe der Page einer Liste
		/// </summary>
		public int SelectedPageHeight
		{
			get { return selectedPageHeight; }
		}

		/// <summary>
		/// Wenn aktiv wird die Breite Listenbereiche dynamisch vom Erststellungszeitpunkt an berechnet.
		/// Max ist 350, min. die eingeganagene Breite.
		/// </summary>
		public bool DynamicListWidth
		{
			// With this on, the width is recomputed on every ShowItems call, so it follows
			// resizing.
			set { dynamicListWidth = value; }
			get { return dynamicListWidth; }
		}

		#endregion Custom Code

		#region public methods

		/// <summary>
		/// Add new page to page list
		/// </summary>
		/// <param name="newpage">New page</param>
		public void AddPage(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase newpage, string id)
		{
			// A page is matched to the list item with the same id. Add the item first: AddItem
			// resets ShowExpandIcon to false, so a page added before its item leaves the icon
			// hidden.
			newpage.ID = id;
			pageItems.Add(newpage);
			this.Controls.Add(newpage);
			ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase item = listItems.GetItemByID(id);
			if(item != null)
			{
				item.ShowExpandIcon = true;
			}
		}
		
		/// <summary>
		/// Add new item to item list
		/// </summary>
		/// <param name="newItem">New item</param>
		public void AddItem(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase newItem, string id)
		{
			newItem.ID = id;
			listItems.Add(newItem);
			this.Controls.Add(newItem);
			newItem.ShowPageClick += ExListItem_ShowPageClick;
			newItem.ShowExpandIcon = false;
		}

		public ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase GetListItem(string id)
		{
			return listItems.GetItemByID(id);
		}

		/// <summary>
		/// Loeschen alle Listeneinträge
		/// </summary>
		public void ClearItems()
		{
			//Remove list items
			foreach(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase item in listItems)
			{
				item.Visible = false;
				// selectedPage is kept, so after refilling, an item with the same id comes up
				// expanded again.
				this.Controls.Remove(item);
			}
			listItems.Clear();

			// Remove page items
			foreach(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase page in pageItems)
			{
				page.Visible = false;
				this.Controls.Remove(page);
			}
			pageItems.Clear();
		}

		/// <summary>
		/// Draws list and page items
		/// </summary>
		public void ShowItems()
		{
			// Rows are stacked from the top. pageHeigth is the list's total height minus 2: 5 rows
			// of 31 give 153.
			int top = 0;
			int count = 0;
			int pageHeigth;
			int lWidth = listWidth;

			if(dynamicListWidth)
			{
				// Half the control width, clamped to at least listWidth and at most 350. The upper
				// clamp runs last, so it wins: Width 600 gives 300, Width 900 gives 350.
				lWidth = this.Width / 2;
				if (lWidth < listWidth) lWidth = listWidth;
				if (lWidth > 350) lWidth = 350;
			}

			// Hide all pages
			if(pageItems != null)
			{
				// Only the page of the selected item is made visible again below.
				foreach(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase page in pageItems)
				{
					page.Visible = false;
				}
			}

			// draw list items
			pageHeigth = listHeight * listItems.Count - 2;
			foreach(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase item in listItems)
			{
				item.Height = listHeight;
				item.Left = 0;
				item.Top = top;
				top += item.Height;

				//width depends if you want to show a right side page
				item.Width = lWidth;
				item.StandardWith = lWidth;
				item.Visible = true;

				// expand the slected list item to a page
				if(item.ID == selectedPage)
				{
					item.Expanded = true;
					ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase page = pageItems.GetItemByID(selectedPage);
					if(page != null)
					{
						// if show page left, all pages have the same (full) width
						if(showPageLeft)
						{
							// Page below the selected row at full width. The rows after it are
							// pushed down by the page height.
							page.Width = this.Width;
							page.Left = 0;
							page.Top = top;
							top += page.Height;
						}

						// show page on right side
						else
						{
							// sizes
							page.Width = this.Width - item.Width - item.Left;
							page.Left = item.Left + item.Width;
							page.Top = 2;

                            // 5 rows of 31 give 153 - 4 = 149.
                            int availableHeight = pageHeigth - 4;
							if (MaximizePageHeight)
							{
                                page.Height = this.Height - 2;
							    page.DrawInfo(item.Top, item.Top + item.Height - 6, true);
							}
							else
							{
								if (page.MinimalHeight > availableHeight)
								{
									// The page needs more than the list height, so it takes its
									// own minimum plus cornerSize.
									page.Height = page.MinimalHeight + cornerSize;
									page.DrawInfo(item.Top, item.Top + item.Height - 6, true);
								}
								else
								{
									page.Height = availableHeight;
									page.DrawInfo(item.Top, item.Top + item.Height - 6, false);
								}
							}
							
							// restore list width
							item.Width = lWidth;
						}
						page.Visible = true;
						// Updated only when the selected item has a page; otherwise the previous
						// value stays.
						selectedPageHeight = page.Height;
					}
				}
				else
				{
					item.Expanded = false;
				}
				count++;
			}
		}


		#endregion public methods

		/// <summary>
		/// Minimal notwediger Höhe der ExList.
		/// </summary>
		public int MinimalHeight
		{
			get
			{
				// The larger of the list height (minus 5) and the tallest page minimum; pages are
				// not added up.
				int	minimalHeight = listHeight * listItems.Count - 5;
				foreach(ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase page in pageItems)
				{
					if(page.MinimalHeight > minimalHeight)
					{
						minimalHeight = page.MinimalHeight;
					}
				}
				return minimalHeight;
			}
		}
		
		#region callbacks

		private void ExListItem_ShowPageClick(object sender, System.EventArgs e)
		{
			ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase item = (ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase)sender;
			// Don't collapse page on selection
			if(selectedPage == item.ID)
			{
			}
			// Switch selected page
			else
			{
				selectedPage = item.ID;
				ShowItems();
			}
			if (ItemClick != null) ItemClick(sender, item.ID);
		}

		/// <summary>
		/// Item in der Liste auswählen
		/// </summary>
		public void SelectItem(int index)
		{
			// Indexes at or beyond the item count are ignored.
			if (index < listItems.Count)
			{
				ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List.ExListItemBase item = listItems[index];
				selectedPage = item.ID;
				ShowItems();
			}
		}

		private void ExList_Resize(object sender, System.EventArgs e)
		{
			ShowItems();
		}
		#endregion callbacks
	}
}
