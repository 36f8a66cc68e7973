using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite
{
	/// <summary>
	/// Entry field for a pre-shared key (PSK) of the authentication pages. A key is five groups of
	/// four letters, the dashes between the groups optional and case ignored, the same rule the
	/// PSK password dialog checks.
	/// </summary>
	public class PskInput : UserControl
	{
		public event EventHandler ValueChanged;
		private TextBox textBox;

		public PskInput()
		{
			textBox = new TextBox();
			textBox.Dock = DockStyle.Fill;
			textBox.TextChanged += delegate(object sender, EventArgs e) { if (ValueChanged != null) ValueChanged(this, e); };
			Controls.Add(textBox);
		}

		public string Value
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		public bool IsValid
		{
			get { return Value != null && Regex.IsMatch(Value.Trim(), @"^[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}-?[A-Z]{4}$", RegexOptions.IgnoreCase); }
		}
	}
}
