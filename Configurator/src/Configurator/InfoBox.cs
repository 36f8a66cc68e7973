using System;
using System.Windows.Forms;

namespace Configurator
{
	/// <summary>
	/// Information message box of the configurator (help texts of the settings).
	/// </summary>
	public static class InfoBox
	{
		public static DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
