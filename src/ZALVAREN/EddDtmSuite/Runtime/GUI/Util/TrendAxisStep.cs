/*
 * One axis tick: its label text (empty when unlabelled), axis value and pixel position.
 */
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	public class TrendAxisStep
	{
		public string text;
		public double val;
		public int pos;
	}
}
