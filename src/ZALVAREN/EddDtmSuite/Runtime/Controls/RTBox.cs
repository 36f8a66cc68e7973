using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls
{
	/// <summary>
	/// One piece of text of an RTBox with its tab stops and its font settings.
	/// </summary>
	public class RtSection
	{
		public string Text;
		/// <summary>Tab stops in twips, separated by ';' (e.g. "600;4000"); empty for none.</summary>
		public string Tabs;
		public bool Bold;
		/// <summary>Font size in points; 0 keeps the size of the box's font.</summary>
		public float FontSize;

		public RtSection(string text, string tabs)
		{
			Text = text;
			Tabs = tabs;
		}
	}

	/// <summary>
	/// Read-only report box: text is added section by section, then shown by RefreshText.
	/// </summary>
	public class RTBox : UserControl
	{
		private readonly List<RtSection> sections = new List<RtSection>();
		private readonly RichTextBox box = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None };

		public RTBox()
		{
			Controls.Add(box);
			BackColor = System.Drawing.SystemColors.Window;
		}

		protected override void OnBackColorChanged(System.EventArgs e)
		{
			base.OnBackColorChanged(e);
			box.BackColor = BackColor;
		}

		/// <summary>Appends a section; its font settings may be changed until RefreshText.</summary>
		public RtSection Add(string text, string tabs)
		{
			RtSection section = new RtSection(text, tabs);
			sections.Add(section);
			return section;
		}

		/// <summary>Removes all sections and the shown text.</summary>
		public void Clear()
		{
			sections.Clear();
			box.Clear();
		}

		/// <summary>Shows the sections added so far.</summary>
		public void RefreshText()
		{
			int defaultSize = (int)System.Math.Round(Font.SizeInPoints * 2);
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 " + Font.Name + ";}}");
			string lastTabs = null;
			foreach (RtSection section in sections)
			{
				if (section.Tabs != lastTabs)
				{
					rtf.Append(@"\pard");
					foreach (string tab in (section.Tabs ?? "").Split(';'))
						if (int.TryParse(tab, NumberStyles.Integer, CultureInfo.InvariantCulture, out int twips))
							rtf.Append(@"\tx").Append(twips);
					rtf.Append(' ');
					lastTabs = section.Tabs;
				}
				int size = section.FontSize > 0 ? (int)System.Math.Round(section.FontSize * 2) : defaultSize;
				rtf.Append(@"{\f0\fs").Append(size).Append(section.Bold ? @"\b " : " ");
				foreach (char c in section.Text ?? "")
				{
					if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
					else if (c == '\n') rtf.Append(@"\par ");
					else if (c == '\r') continue;
					else if (c == '\t') rtf.Append(@"\tab ");
					else if (c > 127) rtf.Append(@"\u").Append((int)(short)c).Append('?');
					else rtf.Append(c);
				}
				rtf.Append('}');
			}
			rtf.Append('}');
			box.Rtf = rtf.ToString();
		}
	}
}
