/*
 * Builds an export options dialog in code: a checked list of columns, a headline check box, a
 * split-character list and a time-format list, plus OK and Cancel buttons that close the dialog
 * with their DialogResult. The caller fills the list with SetColNames, shows the dialog, and after
 * OK reads the choices through the Get methods and timeMode. The first row of the list is always
 * the time column, so list positions are shifted down by one when they become curve indexes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace MultiView
{
	/// <summary>
	/// Dialog for the text export of a trend: the columns to write (the time column first, then
	/// the curves in their order), the split character, the headline and the form of the time.
	/// </summary>
	public class Export : System.Windows.Forms.Form
	{
		/// <summary>Second: seconds since the first sample; Time: time of day; DateTime: date and time.</summary>
		public enum eTimeMode { Second, Time, DateTime }

		/// <summary>
		/// The field initializer runs before the constructor body, so DateTime picks the initial
		/// item of the time combo. The field is written back only when OK is clicked, so after
		/// Cancel it keeps its earlier value.
		/// </summary>
		public eTimeMode timeMode = eTimeMode.DateTime;

		private System.Windows.Forms.CheckedListBox clbColumns;
		private System.Windows.Forms.CheckBox cbHeadline;
		private System.Windows.Forms.ComboBox cbSplitChar;
		private System.Windows.Forms.ComboBox cbTimeMode;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// The characters are in the same order as the split combo items, so SelectedIndex 2
		/// ("Tab") maps to '\t'.
		/// </summary>
		private readonly char[] splitChars = new char[] { ';', ',', '\t' };

		public Export()
		{
			this.clbColumns = new System.Windows.Forms.CheckedListBox();
			this.cbHeadline = new System.Windows.Forms.CheckBox();
			this.cbSplitChar = new System.Windows.Forms.ComboBox();
			this.cbTimeMode = new System.Windows.Forms.ComboBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.clbColumns.CheckOnClick = true;
			this.clbColumns.Location = new System.Drawing.Point(12, 12);
			this.clbColumns.Size = new System.Drawing.Size(260, 184);
			this.cbHeadline.Checked = true;
			this.cbHeadline.Location = new System.Drawing.Point(12, 204);
			this.cbHeadline.Size = new System.Drawing.Size(260, 20);
			this.cbHeadline.Text = "Überschrift";
			this.cbSplitChar.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbSplitChar.Items.AddRange(new object[] { ";", ",", "Tab" });
			this.cbSplitChar.Location = new System.Drawing.Point(12, 230);
			this.cbSplitChar.Size = new System.Drawing.Size(125, 21);
			this.cbSplitChar.SelectedIndex = 0;
			this.cbTimeMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbTimeMode.Items.AddRange(new object[] { "Sekunden", "Uhrzeit", "Datum Uhrzeit" });
			this.cbTimeMode.Location = new System.Drawing.Point(147, 230);
			this.cbTimeMode.Size = new System.Drawing.Size(125, 21);
			// (int)eTimeMode.DateTime is 2, which selects "Datum Uhrzeit". The order of the enum
			// must stay the same as the order of the items.
			this.cbTimeMode.SelectedIndex = (int)timeMode;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(116, 262);
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(197, 262);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Abbrechen";
			this.AcceptButton = this.buttonOk;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(284, 297);
			this.Controls.AddRange(new Control[] { clbColumns, cbHeadline, cbSplitChar, cbTimeMode, buttonOk, buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Daten Exportieren";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Only the caption and the two button texts are translated here; the other controls keep
		/// their fixed labels.
		/// </summary>
		public void SetText(TextProvider dictionary)
		{
			this.Text = dictionary.Text("3318");
			buttonCancel.Text = dictionary.Text("12");
			buttonOk.Text = dictionary.Text("5");
		}

		/// <summary>
		/// Lists the time column and the curves, all checked.
		/// </summary>
		public void SetColNames(string[] names, TextProvider dictionary)
		{
			// Clearing first makes a second call replace the list instead of adding to it.
			clbColumns.Items.Clear();
			// Row 0 is always the time column, and GetSelectedCurveIndex depends on that position.
			clbColumns.Items.Add("Zeit", true);
			foreach (string sName in names)
				clbColumns.Items.Add(sName, true);
		}

		public bool GetShowHeadline()
		{
			return cbHeadline.Checked;
		}

		public string[] GetSelectedCurveNames()
		{
			List<string> names = new List<string>();
			// CheckedIndices come in ascending list order, so the names follow the list order,
			// with "Zeit" first if it is checked.
			foreach (int i in clbColumns.CheckedIndices)
				names.Add(clbColumns.Items[i].ToString());
			return names.ToArray();
		}

		/// <summary>
		/// The checked columns as curve index, -1 for the time column.
		/// </summary>
		public int[] GetSelectedCurveIndex()
		{
			List<int> index = new List<int>();
			foreach (int i in clbColumns.CheckedIndices)
				index.Add(i - 1);
			return index.ToArray();
		}

		public char GetSplitChar()
		{
			// SelectedIndex starts at 0 and a drop-down list only lets the user pick an existing
			// item, so the index stays within splitChars.
			return splitChars[cbSplitChar.SelectedIndex];
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// The cast works because the combo items are listed in eTimeMode order, so index 0
			// gives Second.
			timeMode = (eTimeMode)cbTimeMode.SelectedIndex;
		}
	}
}
