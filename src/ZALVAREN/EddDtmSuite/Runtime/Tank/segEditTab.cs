/*
 * A scrollable panel that hosts one SegEdit control per TankSegment, tracked in two places: the
 * Controls collection for display and segEditList for order. Each editor's Index must equal its
 * position in segEditList, so adding, inserting, removing and moving all renumber entries.
 * selectedIndex tracks the highlighted row. Add, Insert and Remove do not position rows; ResizeTab
 * stacks them and marks the selected one. Change and select events from child editors are raised
 * again as OnChanged and OnSelectionChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	public class segEditTab : System.Windows.Forms.UserControl
	{
		public delegate void OnChangedEvent(int index);
		public event OnChangedEvent OnChanged;
		public delegate void OnSelectionChangedEvent(int index);
		public event OnSelectionChangedEvent OnSelectionChanged;
		
		protected TextProvider dictionary;

		private System.ComponentModel.Container components = null;
		private int selectedIndex;
		private SegEditCollection segEditList;
		private string unit;

		public segEditTab(TextProvider dictionary)
		{
			InitializeComponent();
			this.dictionary = dictionary;
			this.unit = "";
			selectedIndex = 0;
			segEditList = new SegEditCollection();
		}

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


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScroll = true;
			// 
			// segEditTab
			// 
			this.Name = "segEditTab";
			this.Size = new System.Drawing.Size(618, 150);
		}
		#endregion

		public void SetDictionary(TextProvider dictionary)
		{
			this.dictionary = dictionary;
		}

		/// <summary>
		/// Appends a new editor for seg, wired to this panel's handlers, and makes it the selected
		/// row. Returns its position, which also becomes its Index.
		/// </summary>
		public int Add(TankSegment seg)
		{
			SegEdit ctrl = new SegEdit();
			ctrl.Init(seg, this.unit, dictionary);

			this.Controls.Add(ctrl);
			ctrl.OnChanged += new SegEdit.OnChangedEvent(seg_OnChanged);
			ctrl.OnSelect += new SegEdit.OnSelectEvent(seg_OnSelect);

			int ret = segEditList.Add(ctrl);
			ctrl.Index = ret;

			selectedIndex = ret;
			return ret;
		}

		/// <summary>
		/// Inserting shifts later entries down, so all Index values are renumbered from 0. For
		/// example, inserting at 1 into a list of three gives indexes 0 to 3, with the new editor
		/// at 1.
		/// </summary>
		public void Insert(TankSegment seg, int index)
		{
			SegEdit ctrl = new SegEdit();
			ctrl.Init(seg, this.unit, dictionary);

			this.Controls.Add(ctrl);
			ctrl.OnChanged += new SegEdit.OnChangedEvent(seg_OnChanged);
			ctrl.OnSelect += new SegEdit.OnSelectEvent(seg_OnSelect);
			
			segEditList.Insert(index, ctrl);
			selectedIndex = index;
			int i = 0;
			foreach (SegEdit item in segEditList)
			{
				item.Index = i;
				i += 1;
			}
		}

		/// <summary>
		/// Selection moves to the entry before the removed one, or to 0. If the list becomes empty,
		/// selectedIndex ends at -1: removing index 0 from a one-item list sets it to 0, then Count
		/// is 0, so it becomes -1.
		/// </summary>
		public void Remove(int index)
		{
			SegEdit removed = segEditList[index];
			this.Controls.Remove( removed );
			segEditList.RemoveAt(index);
			removed.Dispose();
			if (index > 0) selectedIndex = index - 1;
			else selectedIndex = 0;
			if (selectedIndex >= segEditList.Count) selectedIndex = segEditList.Count -1;

			int i = 0;
			foreach (SegEdit item in segEditList)
			{
				item.Index = i;
				i += 1;
			}
		}

		/// <summary>
		/// Detaches every child control, including any not held in segEditList, then disposes each
		/// listed editor and empties the list.
		/// </summary>
		public void Clear()
		{
			Controls.Clear();
			foreach (SegEdit item in segEditList) item.Dispose();
			segEditList.Clear();
			int i = 0;
			foreach (SegEdit item in segEditList)
			{
				item.Index = i;
				i += 1;
			}	
		}

		/// <summary>
		/// Stacks rows by position using each row's height, offset by the scroll position
		/// (AutoScrollPosition.Y is zero or negative when scrolled), and sets Selected only on the
		/// row at selectedIndex.
		/// </summary>
		public void ResizeTab()
		{
			int i = 0;
			foreach (SegEdit item in segEditList)
			{
				item.Top = i * item.Height + this.AutoScrollPosition.Y;
				if (i == selectedIndex)
				{
					segEditList[i].Selected = true;
				}
				else
				{
					segEditList[i].Selected = false;
				}
				i += 1;
			}
			if (segEditList.Count == 0) return;
			//make sure selectedindex is visible
			int topval = this.Height - ((selectedIndex + 1) * segEditList[0].Height);
			if (topval < 0) this.AutoScrollPosition = new Point(0, -topval);
		}

		public int SelectedIndex
		{
			get { return selectedIndex; }
		}

		public int Count
		{
			get { return segEditList.Count; }
		}

		/// <summary>
		/// Returns null instead of throwing when the index lies outside the list.
		/// </summary>
		public TankSegment GetItem(int index)
		{
			if ((index >= 0) && (index < segEditList.Count))
				return segEditList[index].Seg;
			else
				return null;
		}

		/// <summary>
		/// After a successful swap, only the two affected entries are renumbered and the selection
		/// follows the moved entry. ResizeTab runs either way to lay out the rows again.
		/// </summary>
		public void MoveUp(int index)
		{
			if (segEditList.MoveUp(index))
			{
				segEditList[index].Index = index;
				index -= 1;
				selectedIndex = index;
				segEditList[index].Index = index;				
			}
			ResizeTab();
		}

		/// <summary>
		/// Mirrors MoveUp: the selection follows the entry to index + 1.
		/// </summary>
		public void MoveDown(int index)
		{
			if (segEditList.MoveDown(index))
			{
				segEditList[index].Index = index;
				index += 1;
				selectedIndex = index;
				segEditList[index].Index = index;
			}
			ResizeTab();
		}

		/// <summary>
		/// Forwards to the selected row's editor, so selectedIndex must point into the list.
		/// </summary>
		public void SelectCurrentControl()
		{
			segEditList[selectedIndex].SelectCurrentControl();
		}

		private void seg_OnChanged(int index)
		{
			if (OnChanged != null) OnChanged(index);
		}

		/// <summary>
		/// Clears Selected on every row, marks the row that raised the event, then reports its
		/// index to listeners.
		/// </summary>
		private void seg_OnSelect(int index)
		{
			int i = 0;
			foreach (SegEdit item in segEditList)
			{
				item.Selected = false;
				i += 1;
			}

			segEditList[index].Selected = true;
			this.selectedIndex = index;
			if (this.OnSelectionChanged != null) this.OnSelectionChanged(index);
		}

	}
}
