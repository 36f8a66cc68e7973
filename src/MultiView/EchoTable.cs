using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace MultiView
{
	/// <summary>
	/// MultiViews Control to show Echo List
	/// </summary>
	public class EchoTable : System.Windows.Forms.UserControl
	{
		private const int UnitFeet = 44;
		private const int UnitMetres = 45;
		private const int UnitCentimetres = 48;
		private const int UnitMillimetres = 49;

		private System.Windows.Forms.ListView listView1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private string ID;
		private string Distanz;
		private string Amplitude;
		private string Breite;
		private string NutzechoWahrsch;
		private string RelativeAmplitude;
		private string Schwellwert;
		private int iColCount;
		private int iUnitId;

		private EchodatenType edtCurrent;
		private EchosDataP3 edt3Current;
		private int iBold1Current;
		private int iBold2Current;

		private Color highlitColor;

		/// <summary>
		/// MultiViews Control to show Echo List
		/// </summary>
		public EchoTable()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Adds Init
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listView1 = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 8);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(880, 192);
			this.listView1.TabIndex = 23;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// EchoTable
			// 
			this.Controls.Add(this.listView1);
			this.Name = "EchoTable";
			this.Size = new System.Drawing.Size(896, 208);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adds Init
		/// </summary>
		private void AddInit()
		{
			// define init tags
			ID				   = "ID";
			Distanz			   = "Distanz [m]";
			Amplitude		   = "Amplitude [dB]";
			Breite			   = "Breite [cm]";
			NutzechoWahrsch	   = "Nutzechowahrscheinkichkeit [%]";
			RelativeAmplitude  = "Relative Amplitude [dB]";
			Schwellwert		   = "Schwellwert [dB]";

			// The first width split assumes 7 value columns. CalcColumnWidth recomputes the widths
			// after any SetHeadline call or resize.
			int iWidth = (this.listView1.ClientSize.Width - 30) / 7 - 1;

			// Configures ListView
			this.listView1.Columns.Add(ID, 30, HorizontalAlignment.Right);
			this.listView1.Columns.Add(Distanz, iWidth, HorizontalAlignment.Right);
			this.listView1.Columns.Add(Amplitude, iWidth, HorizontalAlignment.Right);
			this.listView1.Columns.Add(Breite, iWidth, HorizontalAlignment.Right);
			this.listView1.Columns.Add(NutzechoWahrsch, iWidth, HorizontalAlignment.Right);
			this.listView1.Columns.Add(RelativeAmplitude, iWidth, HorizontalAlignment.Right);
			this.listView1.Columns.Add(Schwellwert, iWidth, HorizontalAlignment.Right);
			// Eight columns are created up front so that the 8-column SetHeadline can index
			// Columns[7]. The 7-column layout hides the extra one by giving it width 0.
			this.listView1.Columns.Add(Schwellwert, iWidth, HorizontalAlignment.Right);
			iColCount = this.listView1.Columns.Count;

			// The highlight colour defaults to the list background, so bold rows are not tinted
			// until HighlitColor is set.
			this.highlitColor = this.listView1.BackColor;

			// current gets reseted
			this.edtCurrent = null;
			this.edt3Current = null;
			this.iBold1Current = -1;
			this.iBold2Current = -1;
		}

		#region Methods
		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		public void ShowEchos()
		{
			// shows
			if(edtCurrent != null)
			{
				ShowEchos(edtCurrent, this.iBold1Current, this.iBold2Current);
			}
			if(edt3Current != null)
			{
				ShowEchos(edt3Current, this.iBold1Current, this.iBold2Current);
			}
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		public void ShowEchos(EchodatenType edt)
		{
			// call overload
			ShowEchos(edt, -1, -1);
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		/// <param name="boldEcho">Number of echo to bold</param>
		public void ShowEchos(EchodatenType edt, int boldEcho)
		{
			// call overload
			ShowEchos(edt, boldEcho, -1);
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		/// <param name="boldEcho">boldEcho</param>
		/// <param name="boldEcho2">boldEcho2</param>
		public void ShowEchos(EchodatenType edt, int boldEcho, int boldEcho2)
		{
			// The last data set and its highlight IDs are kept so that ShowEchos() can redraw
			// after a change of Unit. Only one of edtCurrent and edt3Current is non-null at a
			// time.
			this.edtCurrent = edt;
			this.edt3Current = null;
			this.iBold1Current = boldEcho;
			this.iBold2Current = boldEcho2;

			// decimal settings for distance
			int iDist = UnitCentimetres;
			string lenForm = "0";
			if(iUnitId == UnitFeet)
			{
				iDist = UnitFeet;
				lenForm = "0.00";
			}

			// The list is cleared even when edt is null, so passing null empties the table.
			this.listView1.Items.Clear();

			if(edt != null)
			{
				foreach(EchoDataElement ede in edt.EchoDatenEK)
				{
					ListViewItem lvi = new ListViewItem(ede.IdNr.ToString());
					// OrtKorr is divided by 100 to get metres before conversion. Example: 1234
					// becomes 12.34 m, which is then converted to the chosen unit.
					lvi.SubItems.Add(UnitConversionTable.ConvertUnit(((double)(ede.OrtKorr/100.0f)), UnitMetres, iUnitId).ToString("0.00"));
					lvi.SubItems.Add(ede.AmpNorm.ToString());
					// Laenge is treated as centimetres here, while Ort and Laenge in the P3
					// overload are treated as metres.
					lvi.SubItems.Add(UnitConversionTable.ConvertUnit(ede.Laenge, UnitCentimetres, iDist).ToString(lenForm));
					// Nutz is divided by 10 before display. Example: 875 is shown as 87.5.
					lvi.SubItems.Add((ede.Nutz / 10.0f ).ToString());
					lvi.SubItems.Add((ede.RelAmplitude).ToString());
					lvi.SubItems.Add(ede.Schwellwert.ToString());
					this.listView1.Items.Add(lvi);

					// -1 is the "no highlight" value used by the shorter overloads. At most two
					// rows are drawn bold, and each uses the HighlitColor that is in effect at
					// draw time.
					if(ede.IdNr == boldEcho || ede.IdNr == boldEcho2)
					{
						this.listView1.Items[this.listView1.Items.Count-1].Font = new System.Drawing.Font(this.listView1.Font, FontStyle.Bold);
						this.listView1.Items[this.listView1.Items.Count-1].BackColor = this.highlitColor;
					}
				}
			}
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		public void ShowEchos(EchosDataP3 edt)
		{
			// call overload
			ShowEchos(edt, -1, -1);
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		/// <param name="boldEcho">Number of echo to bold</param>
		public void ShowEchos(EchosDataP3 edt, int boldEcho)
		{
			// call overload
			ShowEchos(edt, boldEcho, -1);
		}

		/// <summary>
		/// Show Echos from EchoDaten
		/// </summary>
		/// <param name="edt">EchoDaten</param>
		/// <param name="boldEcho">boldEcho</param>
		/// <param name="boldEcho2">boldEcho2</param>
		public void ShowEchos(EchosDataP3 edt, int boldEcho, int boldEcho2)
		{
			this.edtCurrent = null;
			this.edt3Current = edt;
			this.iBold1Current = boldEcho;
			this.iBold2Current = boldEcho2;

			// decimal settings for distance
			string lenForm = "0.000";
			// Values converted to millimetres are shown without decimals. All other units show
			// three.
			if(iUnitId == UnitMillimetres)
			{
				lenForm = "0";
			}

			this.listView1.Items.Clear();

			if(edt != null)
			{
				foreach(EchoDataElementP3 ede in edt.EchoDatenP3)
				{
					ListViewItem lvi = new ListViewItem(ede.IdNr.ToString());
					lvi.SubItems.Add(UnitConversionTable.ConvertUnit(ede.Ort, UnitMetres, iUnitId).ToString(lenForm));
					lvi.SubItems.Add(ede.Amplitude.ToString("0.0"));
					lvi.SubItems.Add(UnitConversionTable.ConvertUnit(ede.Laenge, UnitMetres, iUnitId).ToString(lenForm));
					// Stoerechow is written only in the 8-column layout and for an FMCW sensor, whose
					// 7 columns leave out Mobilitaet instead. This keeps the remaining values under
					// their own headers when SetHeadline has set 7 columns.
					if(iColCount == 8 || IsFmcw)
					{
						lvi.SubItems.Add(ede.Stoerechow.ToString("0.0"));	
					}
					lvi.SubItems.Add(ede.Messsicherheit.ToString("0.0"));
					if(iColCount == 8 || !IsFmcw)
					{
						lvi.SubItems.Add(ede.Mobilitaet.ToString("0.0"));
					}
					lvi.SubItems.Add(ede.Fuellstandsw.ToString("0.0"));
					this.listView1.Items.Add(lvi);

					if(ede.IdNr == boldEcho || ede.IdNr == boldEcho2)
					{
						this.listView1.Items[this.listView1.Items.Count-1].Font = new System.Drawing.Font(this.listView1.Font, FontStyle.Bold);
						this.listView1.Items[this.listView1.Items.Count-1].BackColor = this.highlitColor;
					}
				}
			}
		}

		/// <summary>
		/// Sets the headline
		/// </summary>
		/// <param name="ID">ID</param>
		/// <param name="Distanz">Distanz</param>
		/// <param name="Amplitude">Amplitude</param>
		/// <param name="Breite">Breite</param>
		/// <param name="NutzechoWahrsch">NutzechoWahrsch</param>
		/// <param name="RelativeAmplitude">RelativeAmplitude</param>
		/// <param name="Schwellwert">Schwellwert</param>
		public void SetHeadline(string ID, string Distanz, string Amplitude, string Breite, string NutzechoWahrsch, string RelativeAmplitude, string Schwellwert)
		{
			listView1.Columns[0].Text = ID;
			listView1.Columns[1].Text = Distanz;
			listView1.Columns[2].Text = Amplitude;
			listView1.Columns[3].Text = Breite;
			listView1.Columns[4].Text = NutzechoWahrsch;
			listView1.Columns[5].Text = RelativeAmplitude;
			listView1.Columns[6].Text = Schwellwert;
			listView1.Refresh();

			// This must match the number of headers set above, because CalcColumnWidth and the P3
			// row layout both rely on it.
			iColCount = 7;

			CalcColumnWidth();
		}

		/// <summary>
		/// Sets the headline
		/// </summary>
		/// <param name="ID">ID</param>
		/// <param name="Distanz">Distanz</param>
		/// <param name="Amplitude">Amplitude</param>
		/// <param name="Breite">Breite</param>
		/// <param name="Stoerechow">Stoerechow</param>
		/// <param name="Messsicherheit">Messsicherheit</param>
		/// <param name="Mobilitaet">Mobilitaet</param>
		/// <param name="Fuellstandsw">Fuellstandsw</param>
		public void SetHeadline(string ID, string Distanz, string Amplitude, string Breite, string Stoerechow, string Messsicherheit, string Mobilitaet, string Fuellstandsw)
		{
			listView1.Columns[0].Text = ID;
			listView1.Columns[1].Text = Distanz;
			listView1.Columns[2].Text = Amplitude;
			listView1.Columns[3].Text = Breite;
			listView1.Columns[4].Text = Stoerechow;
			listView1.Columns[5].Text = Messsicherheit;
			listView1.Columns[6].Text = Mobilitaet;
			listView1.Columns[7].Text = Fuellstandsw;

			iColCount = 8;

			CalcColumnWidth();
		}
		#endregion

		#region Eventhandler
		/// <summary>
		/// DataGrid1 Resized
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">Arguments</param>
		private void dataGrid1_Resize(object sender, System.EventArgs e)
		{
		}

		private void listView1_Resize(object sender, System.EventArgs e)
		{
			CalcColumnWidth();
		}
		#endregion

		#region Private Functions
		public void CalcColumnWidth()
		{
			// Column 0 is the fixed-width ID column and is excluded from the split. Example:
			// listView1 width 880 with 7 columns gives (880 - 50) / 6 - 1 = 137 pixels each.
			// iColCount must be at least 2, otherwise the divisor is zero.
			int iWidth = (this.listView1.Width - 50) / (iColCount - 1) - 1;

			for(int i = 1; i < iColCount; i++)
			{
				this.listView1.Columns[i].Width = iWidth;
			}

			// Columns beyond iColCount are collapsed to width 0 instead of being removed. This
			// keeps the column count at 8 so that both headline layouts can share the same
			// ListView.
			for(int i = iColCount; i < this.listView1.Columns.Count; i++)
			{
				this.listView1.Columns[i].Width = 0;
			}
		}
		public int Unit
		{
			get
			{
				return this.iUnitId;
			}
			set
			{
				// Setting the unit does not redraw the table. Call ShowEchos() afterwards to apply
				// it.
				this.iUnitId = value;
			}
		}
		#endregion

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SetSelectedEchoDataIdNo sets this flag so that selecting from code does not raise
			// SelectedEchoDataIdNo back to the caller.
			if(this.bSelectionChanging)
			{
				return;
			}

			// -1 is reported when nothing is selected or the ID text does not parse as an integer.
			// The parse failure is swallowed by the empty catch.
			int iIdSelected = -1;
			ListView.SelectedListViewItemCollection c = (sender as ListView).SelectedItems;
			if(c.Count > 0)
			{
				// get first selected item's id
				string strId = c[0].SubItems[0].Text;
				try
				{
					iIdSelected = int.Parse(strId);
				}
				catch{}
			}
			
			// fire event
			if(this.SelectedEchoDataIdNo != null)
			{
				this.SelectedEchoDataIdNo(iIdSelected);
			}

			return;
		}
        public delegate void SelectedEchoDataIdNoEvent(int iIdNo);
        public event SelectedEchoDataIdNoEvent SelectedEchoDataIdNo;
		private bool bSelectionChanging;
		public void SetSelectedEchoDataIdNo(int iIdNo)
		{
			// Each item's Selected change raises SelectedIndexChanged, so the flag must be set
			// before the loop and cleared after it.
			this.bSelectionChanging = true;
			foreach(ListViewItem lvi in this.listView1.Items)
			{
				// Items are matched by comparing the ID text, so this only works while column 0
				// holds IdNr.ToString() unchanged. An ID that matches no row deselects every row.
				if(lvi.SubItems[0].Text == iIdNo.ToString())
				{
					lvi.Selected = true;
					lvi.Focused = true;
				}
				else
				{
					lvi.Selected = false;
				}
			}
			this.bSelectionChanging = false;
			return;
		}

		/// <summary>
		/// P3 flex sensor: its 7 columns are the 7-column layout
		/// </summary>
		public bool IsFlexP3 { get; set; }

		/// <summary>
		/// P3 FMCW sensor: its 7 columns show Stoerechow in place of Mobilitaet
		/// </summary>
		public bool IsFmcw { get; set; }

		/// <summary>
		/// Gets and sets HighlitColor
		/// </summary>
		public Color HighlitColor
		{
			get
			{
				return this.highlitColor;
			}
			set
			{
				this.highlitColor = value;
			}
		}
	}
}
