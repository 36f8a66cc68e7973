using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace MultiView
{
	/// <summary>
	/// Sorts list view rows by the text of one column: as times where both texts are dates, as
	/// numbers where both are numbers (operating hours like "1234h"), else as text.
	/// </summary>
	public class ListViewDateTimeColumnSorter : IComparer
	{
		public int SortColumn = 0;
		public SortOrder Order = SortOrder.None;

		public int Compare(object x, object y)
		{
			if (Order == SortOrder.None)
				return 0;
			string sX = ((ListViewItem)x).SubItems[SortColumn].Text;
			string sY = ((ListViewItem)y).SubItems[SortColumn].Text;
			int result;
			DateTime dtX, dtY;
			double dX, dY;
			if (DateTime.TryParse(sX, out dtX) && DateTime.TryParse(sY, out dtY))
				result = DateTime.Compare(dtX, dtY);
			else if (double.TryParse(sX.TrimEnd('h'), NumberStyles.Float, CultureInfo.CurrentCulture, out dX) &&
			         double.TryParse(sY.TrimEnd('h'), NumberStyles.Float, CultureInfo.CurrentCulture, out dY))
				result = dX.CompareTo(dY);
			else
				result = String.Compare(sX, sY, StringComparison.CurrentCulture);
			return Order == SortOrder.Descending ? -result : result;
		}
	}
}
