using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page
{
	/// <summary>
	/// ListView für den DPM_Diagnose Bereich
	/// </summary>
	public class DiagPageGrid : ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.ExListPageBase
	{
		private System.Windows.Forms.ListView listViewGrid;
		private System.ComponentModel.Container components = null;

		public DiagPageGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.listViewGrid = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listViewGrid
			// 
			this.listViewGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewGrid.BackColor = System.Drawing.Color.WhiteSmoke;
			this.listViewGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewGrid.GridLines = true;
			this.listViewGrid.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewGrid.Location = new System.Drawing.Point(8, 8);
			this.listViewGrid.Name = "listViewGrid";
			this.listViewGrid.Size = new System.Drawing.Size(272, 112);
			this.listViewGrid.TabIndex = 0;
			this.listViewGrid.View = System.Windows.Forms.View.Details;
			// 
			// DiagPageGrid
			// 
			this.Controls.Add(this.listViewGrid);
			this.Name = "DiagPageGrid";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Initialisiere das Grid.
		/// </summary>
		/// <param name="captions">Spaltenüberschrift</param>
		/// <param name="width">Breite der Spalten</param>
		public void InitGrid(string[] captions, int[] width)
		{
			listViewGrid.Columns.Clear();

			for (int iCap = 0; iCap < captions.Length; iCap++)
			{
				ColumnHeader col = new ColumnHeader();
				col.Text = captions[iCap];
				// Columns without a matching width keep the default width; surplus widths are
				// ignored.
				if (iCap < width.Length)
					col.Width = width[iCap];
				listViewGrid.Columns.Add(col);
			}
		}


		/// <summary>
		/// Zeile in das Grid übernehmen
		/// </summary>
		/// <param name="text">Zeile mit Spalten</param>
		/// <param name="rowTag">ID der Zeile</param>
		public void AddRow(string[] text, string rowTag)
		{
			// Unlike SetRow, this does not update minimalHeight.
			ListViewItem item = new ListViewItem(text);
			item.Tag = rowTag;
			listViewGrid.Items.Add(item);
		}


		/// <summary>
		/// Setze alle Inhalte einer Zeile, wenn die Zeile mit der ID existiert
		/// anderenfalls wird eine neue Zeile angelegt.
		/// </summary>
		public void SetRow(string[] text, string rowTag)
		{
			bool found = false;

			//find row by id, rowTag
			foreach (ListViewItem item in listViewGrid.Items)
				if ((string)item.Tag == rowTag)
				{
					//change all column using new text
					for(int i = 0; i < text.Length; i++)
					{
						// An existing row never gains columns; text beyond its subitem count is
						// dropped.
						if (i < item.SubItems.Count )
							item.SubItems[i].Text = text[i];
					}
					found = true;
					break;
				}

			//if row doesn't exist add new row
			if(!found)
				AddRow(text, rowTag);

			//Hoehe ist von aussen manuell setzbar
			int width = 31;
			// 31 px per row minus 2: 4 rows give 122.
			minimalHeight = width * listViewGrid.Items.Count - 2;
		}

		/// <summary>
		/// Setzt den Zelleninhalt einer bestimmten Zeile und Spalte
		/// </summary>
		/// <param name="rowTag">ID des Datensatzes</param>
		/// <param name="col">Zielspalte</param>
		/// <param name="text">Neuer Text</param>
		public void SetCellText(string rowTag, int col, string text)
		{
			//find row by id, rowTag
			foreach (ListViewItem item in listViewGrid.Items)
				if ((string)item.Tag == rowTag)
				{
					// No break, so every row with this tag is updated. Columns out of range are
					// ignored.
					if (col < item.SubItems.Count)
						item.SubItems[col].Text = text;
				}
		}

	}
}
