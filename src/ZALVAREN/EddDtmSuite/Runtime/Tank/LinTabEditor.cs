using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms;
using System.Data;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
	// ***********************************************
	/// <summary>
	/// Correction of output signal values (linear scaling)
	/// Korrektur der Ausgangssignalwerte (Lineare Skalierung)
	/// </summary>
	// ***********************************************
	public class LinTabEditor : System.Windows.Forms.UserControl
	{
		#region ViewFields
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemSeparator;
		private System.Windows.Forms.MenuItem menuItemDeleteLine;
		private System.Windows.Forms.MenuItem menuItemDeleteList;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemLoad;
		private DataGridWithVertScrollBar dataGrid1;
		private System.Windows.Forms.RichTextBox rtMessages;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemGetValue;
		private System.Windows.Forms.MenuItem menuItemSeparator4;
		private MenuItem menuItemScaledAiFb1;
		private MenuItem menuItemScaledAiFb2;
		private MenuItem menuItemScaledAiFb3;
		private MenuItem menuItemScaled;
		#endregion ViewFields

		#region const / dest / event +handler

		/// <summary>
		/// raised when the curve data changed
		/// </summary>
		public event TankEditBase.OnChangedEventHandler OnChanged;

		private LinCurveDefinition curve;
		private DtmContext context; 
		private System.Windows.Forms.DataGridTableStyle m_dgts;
		private int m_iHiddenColumn;
		private double m_dSkalierungsfaktor;
		private double m_dOffset;
		private double m_dOldValue;
		protected double dMinValCol1 = 0, dMaxValCol1 = 100;
		protected double dMinValCol2 = 0, dMaxValCol2 = 100;
		protected int iMaxValues = 33;
		protected double dMinInputVal = double.MinValue;
		protected double dMaxInputVal = double.MaxValue;
		private int[] iaErrorListRow, iaErrorListCol;
		private string picturePath;
		protected bool bShowAllValues = false;
		protected bool bAllValuesEditable = false;
		protected string sFormat = "0.000";
		private Color selectionBackColor;
		protected bool bNoRefresh = false;
		private double dAiFb1Skalierungsfaktor;
		private double dAiFb1Offset;
		private double dAiFb2Skalierungsfaktor;
		private double dAiFb2Offset;
		private double dAiFb3Skalierungsfaktor;
		private double dAiFb3Offset;
		private int iAiFb1ScalingUnit;
		private int iAiFb2ScalingUnit;
		private int iAiFb3ScalingUnit;
		protected string sCaptionCol1;
		protected string sCaptionCol2;
		protected string sCaptionCol3;
		protected bool bCorrectData = true;
		protected bool m_bChangingEnabled;
		protected string m_sChangingEnabledMessage;
		protected string sDynamicPercentValue = "50";
		protected bool bDynamicPercentValueValid;
		private ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary;

		/// <summary>
		/// Constructor 
		/// - initialize GUI component
		/// </summary>
		public LinTabEditor()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			curve = new SimpleLinCurve();
			m_bChangingEnabled = true;
			bNoRefresh = false;
			bDynamicPercentValueValid = false;
			selectionBackColor = Color.FromArgb(255, 255, 192);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGrid1 = new DataGridWithVertScrollBar();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemScaled = new System.Windows.Forms.MenuItem();
			this.menuItemScaledAiFb1 = new System.Windows.Forms.MenuItem();
			this.menuItemScaledAiFb2 = new System.Windows.Forms.MenuItem();
			this.menuItemScaledAiFb3 = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemLoad = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
			this.menuItemGetValue = new System.Windows.Forms.MenuItem();
			this.rtMessages = new System.Windows.Forms.RichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGrid1
			// 
			this.dataGrid1.AllowSorting = false;
			this.dataGrid1.AllRowsCanBeEmpty = false;
			this.dataGrid1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;
			this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.CaptionText = "Linearisierungstabelle";
			this.dataGrid1.DataMember = "";
			this.dataGrid1.ErrorIcon = null;
			this.dataGrid1.ErrorListCol = new int[0];
			this.dataGrid1.ErrorListRow = new int[0];
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.MaxRowsAllowed = -1;
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.NotDeletableValueMax = 100D;
			this.dataGrid1.NotDeletableValueMin = 0D;
			this.dataGrid1.RowHeaderColNr = -1;
			this.dataGrid1.Size = new System.Drawing.Size(256, 176);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.CurrentLineDeleting += new DataGridWithVertScrollBar.CurrentLineDeletingEvent(this.dataGrid1_CurrentLineDeleting);
			this.dataGrid1.DataTableCleared += new DataGridWithVertScrollBar.DataTableClearedEvent(this.dataGrid1_DataTableCleared);
			this.dataGrid1.ShowContextMenu += new DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
			this.dataGrid1.Click += new System.EventHandler(this.dataGrid1_Click);
			this.dataGrid1.CurrentLineDeleted += new DataGridWithVertScrollBar.CurrentLineDeletedEvent(this.dataGrid1_CurrentLineDeleted);
			this.dataGrid1.VerifyAndRefreshData += new DataGridWithVertScrollBar.VerifyAndRefreshDataEvent(this.dataGrid1_VerifyAndRefreshData);
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuItemScaled,
				this.menuItemScaledAiFb1,
				this.menuItemScaledAiFb2,
				this.menuItemScaledAiFb3,
				this.menuItemSeparator,
				this.menuItemDeleteLine,
				this.menuItemDeleteList,
				this.menuItemSeparator2,
				this.menuItemNew,
				this.menuItemSeparator3,
				this.menuItemSave,
				this.menuItemLoad,
				this.menuItemSeparator4,
				this.menuItemGetValue});
			// 
			// menuItemScaled
			// 
			this.menuItemScaled.Index = 0;
			this.menuItemScaled.Text = "Skaliert";
			this.menuItemScaled.Click += new System.EventHandler(this.menuItemScaled_Click);
			// 
			// menuItemScaledAiFb1
			// 
			this.menuItemScaledAiFb1.Index = 1;
			this.menuItemScaledAiFb1.Text = "Skaliert AI FB1";
			this.menuItemScaledAiFb1.Visible = false;
			this.menuItemScaledAiFb1.Click += new System.EventHandler(this.menuItemScaledAiFb1_Click);
			// 
			// menuItemScaledAiFb2
			// 
			this.menuItemScaledAiFb2.Index = 2;
			this.menuItemScaledAiFb2.Text = "Skaliert AI FB2";
			this.menuItemScaledAiFb2.Visible = false;
			this.menuItemScaledAiFb2.Click += new System.EventHandler(this.menuItemScaledAiFb2_Click);
			// 
			// menuItemScaledAiFb3
			// 
			this.menuItemScaledAiFb3.Index = 3;
			this.menuItemScaledAiFb3.Text = "Skaliert AI FB3";
			this.menuItemScaledAiFb3.Visible = false;
			this.menuItemScaledAiFb3.Click += new System.EventHandler(this.menuItemScaledAiFb3_Click);
			// 
			// menuItemSeparator
			// 
			this.menuItemSeparator.Index = 4;
			this.menuItemSeparator.Text = "-";
			// 
			// menuItemDeleteLine
			// 
			this.menuItemDeleteLine.Index = 5;
			this.menuItemDeleteLine.Text = "Zeile Löschen";
			this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
			// 
			// menuItemDeleteList
			// 
			this.menuItemDeleteList.Index = 6;
			this.menuItemDeleteList.Text = "Tabelle Löschen";
			this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Index = 7;
			this.menuItemSeparator2.Text = "-";
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 8;
			this.menuItemNew.Text = "Neu";
			this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// menuItemSeparator3
			// 
			this.menuItemSeparator3.Index = 9;
			this.menuItemSeparator3.Text = "-";
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 10;
			this.menuItemSave.Text = "Tabelle Speichern";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemLoad
			// 
			this.menuItemLoad.Index = 11;
			this.menuItemLoad.Text = "Tabelle Laden";
			this.menuItemLoad.Click += new System.EventHandler(this.menuItemLoad_Click);
			// 
			// menuItemSeparator4
			// 
			this.menuItemSeparator4.Index = 12;
			this.menuItemSeparator4.Text = "-";
			this.menuItemSeparator4.Visible = false;
			// 
			// menuItemGetValue
			// 
			this.menuItemGetValue.Enabled = false;
			this.menuItemGetValue.Index = 13;
			this.menuItemGetValue.Text = "Wert übernehmen";
			this.menuItemGetValue.Visible = false;
			this.menuItemGetValue.Click += new System.EventHandler(this.menuItemGetValue_Click);
			// 
			// rtMessages
			// 
			this.rtMessages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rtMessages.BackColor = System.Drawing.Color.LightCoral;
			this.rtMessages.Location = new System.Drawing.Point(288, 40);
			this.rtMessages.Name = "rtMessages";
			this.rtMessages.ReadOnly = true;
			this.rtMessages.Size = new System.Drawing.Size(216, 72);
			this.rtMessages.TabIndex = 2;
			this.rtMessages.Text = "rtMessages";
			this.rtMessages.Visible = false;
			// 
			// LinTabEditor
			// 
			this.Controls.Add(this.rtMessages);
			this.Controls.Add(this.dataGrid1);
			this.Name = "LinTabEditor";
			this.Size = new System.Drawing.Size(512, 176);
			this.Click += new System.EventHandler(this.LinTabEditor_Click);
			this.Resize += new System.EventHandler(this.LinTabEditor_Resize);
			this.Load += new System.EventHandler(this.LinTabEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Initialisation of the control
		/// Initialisierung des Controls
		/// </summary>
		/// <param name="curve">
		/// Curve with scalinging values
		/// Kurvendaten mit Skalierungswerten
		/// </param>
		public void Initialize(LinCurveDefinition curve, AssiStep step, string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			// The step argument is not used.
			Initialize(curve, picturePath, dictionary);
		}


		/// <summary>
		/// Initialisation of the control
		/// Initialisierung des Controls
		/// </summary>
		/// <param name="curve">
		/// Curve with scalinging values
		/// Kurvendaten mit Skalierungswerten
		/// </param>
		public void Initialize(LinCurveDefinition curve, string picturePath, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
		{
			this.curve = curve;
			this.dictionary = dictionary;
			this.picturePath = picturePath;
			rtMessages.Text = "";

			// Datatable für DataGrid anlegen
			// create datatable for DataGrid
			DataTable dataGridSource = new DataTable("LinTank");
			dataGridSource.Columns.Add("Percent", typeof(double));			// column 0
			dataGridSource.Columns.Add("LinearizedPercent", typeof(double));// column 1
			dataGridSource.Columns.Add("Scaled", typeof(double));			// column 2

			// Überschriften festlegen
			// set col captions
			if (sCaptionCol1 != null)
				dataGridSource.Columns["Percent"].Caption = sCaptionCol1;
			else
				dataGridSource.Columns["Percent"].Caption = "%";

			if (sCaptionCol2 != null)
				dataGridSource.Columns["LinearizedPercent"].Caption = sCaptionCol2;
			else
				dataGridSource.Columns["LinearizedPercent"].Caption = "Lin %";

			if (sCaptionCol3 != null)
				dataGridSource.Columns["Scaled"].Caption = sCaptionCol3;
			else
				dataGridSource.Columns["Scaled"].Caption = dictionary.Text("10");

			dataGridSource.Columns["Percent"].AllowDBNull = true;
			dataGridSource.Columns["LinearizedPercent"].AllowDBNull = true;
			dataGridSource.Columns["Scaled"].AllowDBNull = true;

			// Datatable nach 1. Spalte sortieren
			// order by 1. col
			dataGridSource.DefaultView.Sort = "Percent";

			// EventHandler für Datatable anmelden
			// register eventhandler
			dataGridSource.RowChanged += new System.Data.DataRowChangeEventHandler(this.dtDataTable_RowChanged);

			// Style der Datatable einstellen
			// set style of datatable
			m_dgts = new System.Windows.Forms.DataGridTableStyle();
			m_dgts.MappingName = "LinTank";

			int icolcount = dataGridSource.Columns.Count;
			dataGrid1.SelectionBackColor = this.SelectionBackColor;
			for ( int i=0; i<icolcount; i++ ) 
			{
				DataGridColoredTextBoxColumn coltc = new 
					DataGridColoredTextBoxColumn(new delegateGetColorRowCol(dataGrid1.MyGetColorRowCol), i, this.contextMenu1);
				coltc.MappingName = dataGridSource.Columns[i].ColumnName;
				coltc.NullText = "";
				// Each column gets half of the usable width: the grid width minus the row header
				// and 22 pixels. Example: 256 - RowHeaderWidth 35 - 22 = 199, which gives 99 per
				// column.
				coltc.Width = ( dataGrid1.Width - dataGrid1.RowHeaderWidth - 22 ) / 2;
				coltc.Alignment = HorizontalAlignment.Right;
				coltc.Format = sFormat;
				this.m_dgts.GridColumnStyles.Add( coltc );
			}

			// Datatable dem Datagrid zufügen
			// setup datatable
			dataGrid1.DataSource = dataGridSource;
			dataGrid1.TableStyles.Add( m_dgts );

			// Spalte 2 editierbar, Spalte 3 ausblenden
			// column 2 editable, hide column 3
			m_dgts.GridColumnStyles[1].ReadOnly = false;
			// Column 2 (scaled) starts hidden with width 0. m_iHiddenColumn = 2 keeps RowChanged
			// from back-calculating.
			m_dgts.GridColumnStyles[2].Width = 0;
			m_iHiddenColumn = 2;

			// diverse initialisierungen
			// setup internal fields
			m_dSkalierungsfaktor = 1;
			m_dOffset = 0;
			dAiFb1Skalierungsfaktor = 1;
			dAiFb1Offset = 0;
			dAiFb2Skalierungsfaktor = 1;
			dAiFb2Offset = 0;
			dAiFb3Skalierungsfaktor = 1;
			dAiFb3Offset = 0;
			iaErrorListRow = new int[0];
			iaErrorListCol = new int[0];

			//Icon für ungültige Werte
			//icon for invalid values
			Icon errorIcon = new Icon(Path.Combine(context.DtmPath, "Bitmaps\\tankedit\\invalide value.ico"));
			// Loads the 16x16 image from the icon file for the grid's error marker.
			errorIcon = new Icon(errorIcon,16,16);
			dataGrid1.ErrorIcon = errorIcon;

			// Kurve anzeigen
			// fill table with values
			fillTab();

			// Texte einsetzen
			// set texts
			menuItemDeleteLine.Text = dictionary.Text("axel_sId_2");
			menuItemDeleteList.Text = dictionary.Text("axel_sId_7");
			menuItemScaled.Text = dictionary.Text("10");
			menuItemNew.Text = dictionary.Text("112");
			menuItemSave.Text = dictionary.Text("5332");
			menuItemLoad.Text = dictionary.Text("5331");
			menuItemGetValue.Text = dictionary.Text("axel_sId_344");
			dataGrid1.CaptionText = dictionary.Text("4204");

			// DataGrid
			dataGrid1.MaxRowsAllowed = iMaxValues;
		}

		/// <summary>
		/// returns the curve data
		/// </summary>
		public LinCurveDefinition GetData()
		{
			return curve;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bFalseSignal"></param>
		public void SetFalseSignalText(bool bFalseSignal)
		{
			// A true value swaps the delete texts and hides "New" and its separator.
			if (bFalseSignal)
			{
				menuItemDeleteLine.Text = dictionary.Text("axel_sId_125");
				menuItemDeleteList.Text = dictionary.Text("axel_sId_126");
				menuItemNew.Visible = false;
				menuItemSeparator3.Visible = false;
			}
			else
			{
				menuItemDeleteLine.Text = dictionary.Text("axel_sId_2");
				menuItemDeleteList.Text = dictionary.Text("axel_sId_7");
				menuItemNew.Visible = true;
				menuItemSeparator3.Visible = true;
			}
		}

		/// <summary>
		/// generates empty bitmap
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Bitmap GetBitmap()
		{
			return new Bitmap(10, 10);
		}
		
		/// <summary>
		/// generates empty bitmap
		/// </summary>
		/// <returns></returns>
		public System.Drawing.Bitmap GetBitmap(int width, int height)
		{
			return new Bitmap(width,height);
		}

		/// <summary>
		/// returns empty string
		/// </summary>
		public string Highlight
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// returns empty string
		/// </summary>
		public string Label
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void SendOnChanged()
		{
			if( OnChanged != null )
			{
				OnChanged(this);
			}
		}

		/// <summary>
		/// Datatable mit Daten der Kurve füllen
		/// Fill the datatable with the curve data
		/// </summary>
		private void fillTab()
		{
			// Datatable einfüllen
			// get datatable
			DataTable dataGridSource = dataGrid1.DataTableSource;
			if (curve != null)
			{
				// bNoRefresh blocks RefreshData and the CurrentCellChanged logic while rows are
				// rebuilt; otherwise every added row would be validated and could replace the
				// curve with a partial one.
				bNoRefresh = true;
				if (curve is SimpleLinCurve)
				{
					(curve as SimpleLinCurve).ShowAllValues = bShowAllValues;
					// Clear() is used here rather than the grid's ClearData, because ClearData
					// raises DataTableCleared, which refills the table with min/max rows.
					dataGridSource.Clear();
					if (curve != null)
					{
						DataRow row;
						int n = curve.Np;
						double dSkalierungsfaktor = getSkalierungsfaktor();
						double dSkalierungsOffset = getSkalierungsOffset();
						for (int i = 0; i < n; i++)
						{
							row = dataGridSource.NewRow();
							row[0] = curve.Xp[i].ToString(sFormat);
							row[1] = curve.Yp[i].ToString(sFormat);
							// The scaled column is derived from column 1 using whichever scaling
							// menu item is currently checked (factor 1 and offset 0 when none is).
							row[2] = (((double)row[1]) * dSkalierungsfaktor + dSkalierungsOffset).ToString(sFormat);
							dataGridSource.Rows.Add(row);
						}
					}
					// Spaltenbreite der ersten Spalte festlegen.
					// set width of 1.rd column	
					dataGrid1.ResizeColumns();
				}
				bNoRefresh = false;
				// Validation and the read-only state for the current cell run once here, after all
				// rows are in, instead of once per row.
				this.dataGrid1_CurrentCellChanged(this, null);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
		{
			if (!bNoRefresh)
			{
				// refresh with current data table
				this.RefreshData();

				// set default
				m_dgts.ReadOnly = false;

				// determine if cell is read-only
				if ((dataGrid1.CurrentCell.ColumnNumber == 0) && (dataGrid1[dataGrid1.CurrentCell.RowNumber, 0].ToString() != ""))
				{
					if (!bAllValuesEditable)
					{
						if (bShowAllValues)
						{
							// Für die Anzeige aller Werte den ConfigurationType des Gerätes im DTM zwischen speichern
							// cache  device's configuration type for full 100 points configuration
							(curve as SimpleLinCurve).ShowAllValues = true;

							// first and last value are read-only
							if (((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMinValCol1) ||
								(dataGrid1.CurrentCell.RowNumber == curve.Np - 1))
							{
								m_dgts.ReadOnly = true;
							}
						}
						else
						{
							// first and last value are read-only
							if (((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMinValCol1) ||
								((double)dataGrid1[dataGrid1.CurrentCell.RowNumber, 0] == dMaxValCol1))
							{
								m_dgts.ReadOnly = true;
							}
						}
					}
				}

				// invalide data?
				for (int i = 0; i < iaErrorListRow.Length; i++) 
				if (iaErrorListCol.Length > i)
				{
					if ((iaErrorListRow[i] == dataGrid1.CurrentCell.RowNumber) &&
						(iaErrorListCol[i] == dataGrid1.CurrentCell.ColumnNumber))
						m_dgts.ReadOnly = false;
				}
			}
		}

		/// <summary>
		/// Einem Wert in Spalte 1 wurde von aussen ein Wert zugewiesen (z.B. über Tastatureingabe).
		/// Jetzt muss der entsprechende Wert in Spalte 3 berechnet werden (sofern der Skalierungsfaktor nicht 1 ist).
		/// 
		/// Someone changed the data in this datatable -> recalculate output values
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dtDataTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{
			// While column 2 is hidden (index 2), the linearized column is the one being edited,
			// so nothing is derived back from the scaled column.
			if (m_iHiddenColumn == 2)
			{
				// no recalculation with hidden column
				return;
			}
			else 
			{
				// new value
				if (e.Row[2] == DBNull.Value)
				{
					return;
				}
				double dNewValue = (double)e.Row[2];
				// Writing e.Row[1] raises RowChanged again; comparing against the last handled
				// scaled value stops that second event from recomputing it once more.
				if (dNewValue == m_dOldValue)
				{
					return;
				}
				else
				{
					m_dOldValue = dNewValue;
					// get current factor and offset
					double dSkalierungsfaktor = getSkalierungsfaktor();
					double dSkalierungsOffset = getSkalierungsOffset();
					// Inverse of the forward scaling (scaled = lin * factor + offset), so an
					// edited scaled value is written back as linearized percent. Example: factor 2
					// and offset 10 turn a scaled 50 into (50 - 10) / 2 = 20. A factor of 0 (equal
					// 0% and 100% values) gives infinity or NaN here.
					e.Row[1] = (dNewValue - dSkalierungsOffset) / dSkalierungsfaktor;
				}
			}
		}
		#region Eventhandling ContextMenu
		//                ==================================

		/// <summary>
		/// Anzeige der skalierten Spalte ein- bzw. ausstellen
		/// Bei erneutem Aufruf wieder ausstellen.
		/// 
		/// switch display of column "scaled output values" on or off
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemScaled_Click(object sender, System.EventArgs e)
		{
			// ein- /ausschalten 
			menuItemScaled.Checked = ! menuItemScaled.Checked;

			// scale with user-defined factor and offset 
			this.ScaledClicked(m_dSkalierungsfaktor, m_dOffset, menuItemScaled.Checked);
		}

		/// <summary>
		/// Anzeige der skalierten Spalte für AI FB1 ein- bzw. ausstellen
		/// Bei erneutem Aufruf wieder ausstellen.
		/// 
		/// switch display of column "scaled output values for 1. function block" on or off
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemScaledAiFb1_Click(object sender, EventArgs e)
		{
			// ein- /ausschalten 
			menuItemScaledAiFb1.Checked = !menuItemScaledAiFb1.Checked;
			menuItemScaled.Checked = false;
			menuItemScaledAiFb2.Checked = false;
			menuItemScaledAiFb3.Checked = false;

			// scale with 1.rst FB factor and offset
			this.ScaledClicked(dAiFb1Skalierungsfaktor, dAiFb1Offset, menuItemScaledAiFb1.Checked);
		}

		/// <summary>
		/// Anzeige der skalierten Spalte für AI FB2 ein- bzw. ausstellen
		/// Bei erneutem Aufruf wieder ausstellen.
		/// 
		/// switch display of column "scaled output values for 2. function block" on or off
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemScaledAiFb2_Click(object sender, EventArgs e)
		{
			// ein- /ausschalten 
			menuItemScaledAiFb2.Checked = !menuItemScaledAiFb2.Checked;
			menuItemScaled.Checked = false;
			menuItemScaledAiFb1.Checked = false;
			menuItemScaledAiFb3.Checked = false;

			// scale with 2.nd FB factor and offset
			this.ScaledClicked(dAiFb2Skalierungsfaktor, dAiFb2Offset, menuItemScaledAiFb2.Checked);
		}

		/// <summary>
		/// Anzeige der skalierten Spalte für AI FB3 ein- bzw. ausstellen
		/// Bei erneutem Aufruf wieder ausstellen.
		/// 
		/// switch display of column "scaled output values for 3. function block" on or off
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemScaledAiFb3_Click(object sender, EventArgs e)
		{
			// ein- /ausschalten 
			menuItemScaledAiFb3.Checked = !menuItemScaledAiFb3.Checked;
			menuItemScaled.Checked = false;
			menuItemScaledAiFb1.Checked = false;
			menuItemScaledAiFb2.Checked = false;

			// scale with 3.rd FB factor and offset
			this.ScaledClicked(dAiFb3Skalierungsfaktor, dAiFb3Offset ,menuItemScaledAiFb3.Checked);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dSkalierungsfaktor"></param>
		/// <param name="dOffset"></param>
		/// <param name="bVisible"></param>
		private void ScaledClicked(double dSkalierungsfaktor, double dOffset, bool bVisible)
		{
			// Datatable einfüllen
			// get datatable
			DataTable dataGridSource = dataGrid1.DataTableSource;
			// Switching always starts by returning to the two-column layout: scaled values are
			// reset, column 1 becomes editable again, and column 2 is hidden. It is shown again
			// below only when bVisible is set.
			if (m_dgts.GridColumnStyles[1].ReadOnly)
			{
				// init third column with 0
				m_iHiddenColumn = 2;
				foreach (DataRow row in dataGridSource.Rows)
				{
					// Column 2 is typed double, so 0 fills it here. The formatted strings written
					// elsewhere are converted by the DataTable on assignment.
					row[2] = 0;
				}
				m_dgts.GridColumnStyles[1].ReadOnly = false;
				m_dgts.GridColumnStyles[2].Width = 0;
				m_iHiddenColumn = 2;
				dataGridSource.Columns["LinearizedPercent"].AllowDBNull = true;
				dataGridSource.Columns["Scaled"].AllowDBNull = true;

				// Spaltenbreite der ersten Spalte festlegen.
				// set width of 1.rd column	
				m_dgts.GridColumnStyles[0].Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 2;
				m_dgts.GridColumnStyles[1].Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 2;
			}
			if (bVisible)
			{
				foreach (DataRow row in dataGridSource.Rows)
				{
					row[2] = (((double)row[1]) * dSkalierungsfaktor + dOffset).ToString(sFormat);
				}

				// Einstellungen des Styles setzen
				// setup style of datatable
				m_dgts.GridColumnStyles[1].ReadOnly = true;
				// -1 means no column is hidden. From now on, edits to the scaled column are
				// converted back in dtDataTable_RowChanged.
				m_iHiddenColumn = -1;
				dataGridSource.Columns["LinearizedPercent"].AllowDBNull = true;
				dataGridSource.Columns["Scaled"].AllowDBNull = true;
				
				// Spaltenbreite der ersten Spalte festlegen.
				// set width of 1.rd column	
				m_dgts.GridColumnStyles[0].Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 3;
				m_dgts.GridColumnStyles[1].Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 3;
				m_dgts.GridColumnStyles[2].Width = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 22) / 3;
			}
			// Neue Stuetzstellen kommuniziert dem Linearisierungspanel mitteilen
			// communicate new values to linearisation panel
			SendOnChanged();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemDeleteLine_Click(object sender, System.EventArgs e)
		{
			dataGrid1.DeleteCurrentLine();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemDeleteList_Click(object sender, System.EventArgs e)
		{
			DataTable dataGridSource = dataGrid1.DataTableSource;
			// Same confirmation as for deleting a single line. Cancelling keeps the table and
			// returns focus.
			if (!m_bChangingEnabled)
			{
				if (context.SpecificFunctionContext.FdtQuestionBox(m_sChangingEnabledMessage, MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					m_bChangingEnabled = true;
				}
				else
				{
					this.Focus();
					return;
				}
			}
			this.dataGrid1.ClearData();
		}
		#endregion

		/// <summary>
		/// Checking the linearisation data for errors
		/// </summary>
		/// <returns></returns>
		protected bool CheckDataGridToErrors()
		{
			string errorMessage;
			bool bError = true;			// no error

			try
			{
				// get datatable
				DataTable dataGridSource = dataGrid1.DataTableSource;

				StringCollection sc = new StringCollection();
				// Alle Zeilen der TabDataGrid werden zunaechst auf falsche Werte ueberprueft und evtl. markiert
				errorMessage = "";
				int i;
				int n = ((DataTable)dataGrid1.DataSource).Rows.Count;
				ArrayList rows = new ArrayList();
				ArrayList cols = new ArrayList();
				
				#region --- Werte auf Überlappung, Größe, oben / unten überschreibung prüfen -------------------------
				// check values of curve point

				for(i = 0; i < n; i++)
				{
					// Wenn eine Zelle keinen gültigen double-wert enthält
					// if value in line is empty
					if ((dataGrid1[i, 0] == DBNull.Value) ||
						(dataGrid1[i, 1] == DBNull.Value))
					{
						if (dataGrid1[i, 0] == DBNull.Value)
						{
							rows.Add(i);
							cols.Add(0);
							sc.Add(" ");
						}
						if (dataGrid1[i, 1] == DBNull.Value)
						{
							rows.Add(i);
							cols.Add(1);
							sc.Add(" ");
						}
						// set error flag
						bError = false;
					}
					else
					{
						// Anfang, Ende und Überschreibung prüfen
						// beginning, ending and overwriting should not be used
						double iWertCol0 = System.Math.Round((double)dataGrid1[i, 0],8);
						double iWertCol1 = System.Math.Round((double)dataGrid1[i,1],8);
						if (i < n - 1)
						{
							if ((dataGrid1[i + 1, 0] != DBNull.Value))
							{
								if (iWertCol0 == System.Math.Round((double)dataGrid1[i + 1, 0],8))
								{
									// don't mark last one in readonly mode to selection of LinearizedPercent-column
									if (bShowAllValues && (iWertCol0 == dMaxValCol1))
									{
									}
									else
									{
										rows.Add(i);
										cols.Add(0);
										errorMessage = dictionary.Text("axel_sId_4", ((double)dataGrid1[i, 0]).ToString(sFormat),(i+1).ToString());
										bError = false;
										sc.Add(errorMessage);
									}
								}
							}
						}
						if (i > 0)
						{
							// don't mark last one in readonly mode to selection of LinearizedPercent-column
							if (bShowAllValues && (iWertCol0 == dMaxValCol1))
							{
							}
							else
							{
								if ((dataGrid1[i - 1, 0] != DBNull.Value))
								{
									if (iWertCol0 == System.Math.Round((double)dataGrid1[i - 1, 0], 8))
									{
										rows.Add(i);
										cols.Add(0);
										errorMessage = dictionary.Text("axel_sId_4", ((double)dataGrid1[i, 0]).ToString(sFormat),(i+1).ToString());
										bError = false;
										sc.Add(errorMessage);
									}
								}
							}
						}
						if ((iWertCol0 > dMaxValCol1) || (iWertCol0 < dMinValCol1))
						{
							rows.Add(i);
							cols.Add(0);
							errorMessage = dictionary.Text("axel_sId_3", iWertCol0.ToString(sFormat), (i+1).ToString());
							errorMessage += "\n" + dictionary.Text("8231") + " " + dMinValCol1.ToString(sFormat) + " "  + dataGridSource.Columns[0].Caption;
							errorMessage += "\n" + dictionary.Text("8232") + " " + dMaxValCol1.ToString(sFormat) + " "  + dataGridSource.Columns[0].Caption;
							bError = false;
							sc.Add(errorMessage);
						}
						if ((iWertCol1 > dMaxValCol2) || (iWertCol1 < dMinValCol2))
						{
							rows.Add(i);
							cols.Add(1);
							errorMessage = dictionary.Text("axel_sId_3", iWertCol1.ToString(sFormat), (i+1).ToString());
							errorMessage += "\n" + dictionary.Text("8231") + " " + dMinValCol2.ToString(sFormat) + " " + dataGridSource.Columns[1].Caption;
							errorMessage += "\n" + dictionary.Text("8232") + " " + dMaxValCol2.ToString(sFormat) + " " + dataGridSource.Columns[1].Caption;
							bError = false;
							sc.Add(errorMessage);
						}
						// Eingabewerte einschränken
						// check yet untested limits
						if ( (iWertCol0 != dMaxValCol1 && iWertCol0 > dMaxInputVal) || (iWertCol0 != dMinValCol1 && iWertCol0 < dMinInputVal) )
						{
							rows.Add(i);
							cols.Add(0);
							errorMessage = dictionary.Text("axel_sId_3", iWertCol0.ToString(sFormat), (i+1).ToString());
							errorMessage += "\n" + dictionary.Text("8231") + " " + dMinInputVal.ToString(sFormat) + " " + dataGridSource.Columns[0].Caption;
							errorMessage += "\n" + dictionary.Text("8232") + " " + dMaxInputVal.ToString(sFormat) + " " + dataGridSource.Columns[0].Caption;
							bError = false;
							sc.Add(errorMessage);
						}
					}
				}
				#endregion
				
				#region --- Eigenschaften des Linearisierungsstrafflächenelementes überprüfen -------------------------
				// check properties of curve element
				
				if( n > iMaxValues )
				{
					errorMessage =  dictionary.Text("axel_sId_5",iMaxValues.ToString());
					bError = false;
					sc.Add(errorMessage);
				}

				#endregion
				
				#region --- Rückgabe der Fehler --------------
				
				iaErrorListRow = (int[])rows.ToArray(typeof(int));
				iaErrorListCol = (int[])cols.ToArray(typeof(int));
				
				// get error message for current error (true => select message on current row )
				bool bSelectCurrent = false;
				// Messages in sc are assumed to line up index for index with the error rows. That
				// holds for cell errors; the max-values message has no row entry. When several
				// errors fall on the current row, the last one wins.
				for(i = 0; i <iaErrorListRow.Length; i++)
				{
					if( dataGrid1.CurrentCell.RowNumber == iaErrorListRow[i] )
					{
						errorMessage = sc[i];
						bSelectCurrent = true;
					}
				}

				if( !bSelectCurrent )
					if( sc.Count > 0 ) errorMessage = sc[0];

				if(!rtMessages.Text.Equals(errorMessage)) rtMessages.Text = errorMessage;
				// The message box shows only when there is non-blank text. Empty-cell errors add "
				// ", so they mark the cell without showing a message when they are selected.
				rtMessages.Visible = (errorMessage.Trim() != "");

				#endregion
			}
			catch (Exception e)
			{
				// Any exception during validation counts as invalid data, so the curve is not
				// taken over.
				bError = false;
				string sSCErrorMessage = e.Message;
			}
			// correct data in table ?
			bCorrectData = bError;
			return bError;
		}

		/// <summary>
		/// Linearisierungsdaten zurückgeben
		/// get data
		/// </summary>
		protected void RefreshData()
		{
			RefreshData(false);
		}
		/// <summary>
		/// Linearisierungsdaten zurückgeben
		/// get data
		/// </summary>
		protected void RefreshData(bool bCalledFromEvent)
		{
			if (bNoRefresh)
				return;
			try
			{
				bool 				bError;
				int 				i;
				// The new curve's arrays are indexed by row, so the row count must not exceed
				// their length. iMaxValues and MaxRowsAllowed bound this.
				SimpleLinCurve		lc = new SimpleLinCurve();
				
				// Fehlerausgabe zuruecksetzen
				// reset error text
				rtMessages.Text = "";
				
				// Fehlerüberprüfung der Eingabe
				// Check data of curve table
				bError = CheckDataGridToErrors();

				// set error list
				dataGrid1.ErrorListRow = iaErrorListRow;
				dataGrid1.ErrorListCol = iaErrorListCol;

				// Wenn alles OK ist
				// if everything is okay 
				if(bError)
				{
					// Werte in neue Kurve einlesen
					// write all values to a new curve
					for (i = 0; i < ((DataTable)dataGrid1.DataSource).Rows.Count; i++)
					{
						// Rows are read through the grid indexer, so they come in the view's sort
						// order on "Percent". The new curve therefore holds ascending X values,
						// not the DataTable's insertion order.
						lc.Xp[i] = (double)dataGrid1[i, 0];
						lc.Yp[i] = (double)dataGrid1[i, 1];

						// vertical curve adaption to first line
						lc.SelectedIndex = dataGrid1.CurrentCell.RowNumber;
					}
					// The curve is replaced and listeners notified only when validation passed. On
					// any error the last valid curve is kept.
					curve = lc;
					SendOnChanged();

				}
				// Calls coming from the grid's own VerifyAndRefreshData event skip Refresh, so the
				// grid is not repainted from inside its own event.
				if(!bCalledFromEvent)
				{
					dataGrid1.Refresh();
				}
			}
			catch
			{ }
		}
		#endregion

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LinTabEditor_Load(object sender, System.EventArgs e)
		{
		}

		#region #### properties ####
		/// <summary>
		/// gets/sets scaled column as "visible"
		/// 
		/// get / set column of scaled input data
		/// </summary>
		public bool ScaledColumnAllowed
		{
			get
			{
				return menuItemScaled.Visible;
			}
			set
			{
				menuItemScaled.Visible = value;
				menuItemSeparator.Visible = value;
				// Enabling the general scaled column hides all function-block variants. Set their
				// properties afterwards to show them.
				menuItemScaledAiFb1.Visible = false;
				menuItemScaledAiFb2.Visible = false;
				menuItemScaledAiFb3.Visible = false;
			}
		}

		/// <summary>
		/// gets/sets column of scaled input data
		/// 
		/// get / set column of scaled input data
		/// </summary>
		public bool ScaledAiFb1ColumnAllowed
		{
			get
			{
				return menuItemScaledAiFb1.Visible;
			}
			set
			{
				menuItemScaledAiFb1.Visible = value;
				// The separator is shown whenever any function-block item is visible.
				menuItemSeparator.Visible = false;
				menuItemSeparator.Visible = (menuItemScaledAiFb1.Visible || menuItemScaledAiFb2.Visible || menuItemScaledAiFb3.Visible);
			}
		}

		/// <summary>
		/// gets/sets column of scaled input data
		/// 
		/// get / set column of scaled input data
		/// </summary>
		public bool ScaledAiFb2ColumnAllowed
		{
			get
			{
				return menuItemScaledAiFb2.Visible;
			}
			set
			{
				menuItemScaledAiFb2.Visible = value;
				menuItemSeparator.Visible = false;
				menuItemSeparator.Visible = (menuItemScaledAiFb1.Visible || menuItemScaledAiFb2.Visible || menuItemScaledAiFb3.Visible);
			}
		}

		/// <summary>
		/// gets/sets column of scaled input data
		/// 
		/// get / set column of scaled input data
		/// </summary>
		public bool ScaledAiFb3ColumnAllowed
		{
			get
			{
				return menuItemScaledAiFb3.Visible;
			}
			set
			{
				menuItemScaledAiFb3.Visible = value;
				menuItemSeparator.Visible = false;
				menuItemSeparator.Visible = (menuItemScaledAiFb1.Visible || menuItemScaledAiFb2.Visible || menuItemScaledAiFb3.Visible);
			}
		}
		#endregion
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			if (!context.PrivateDialogEnabled)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}

			// choose place to store table
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.ValidateNames = true;
			// The overwrite question is asked in saveFileDialog_FileOk through the DTM's own
			// question box instead.
			saveFileDialog.OverwritePrompt = false;
			saveFileDialog.Filter = @"Table (*.txt) | *.txt";
			saveFileDialog.AddExtension = true;
			saveFileDialog.DefaultExt = ".txt";
			saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);

			if(DialogResult.OK == saveFileDialog.ShowDialog()) 
			{
				FileInfo fi = new FileInfo(saveFileDialog.FileName);
				FileStream oStream = fi.Create();
				StreamWriter oSWrite = new StreamWriter(oStream);
				double xPrev = double.MinValue;

				for (int i = 0; i < curve.Xp.Length; i++)
				{
					// break if row is out of order or any illegal values are in it 
					if ( (curve.Xp[i] < xPrev) || (xPrev >= 100) )
					{
						i = curve.Xp.Length;	// break;
					}
					else
					{
						// Each line holds X padded to 13 characters, a space, then Y. Load accepts
						// this because it collapses runs of spaces.
						string tabrow = curve.Xp[i].ToString(sFormat).PadRight(13, ' ') + " " + curve.Yp[i].ToString(sFormat);
						tabrow.Replace(",", ".");
						oSWrite.WriteLine(tabrow);
						xPrev = curve.Xp[i];
					}
				}
				// Closing the writer also closes the underlying FileStream.
				oSWrite.Flush();
				oSWrite.Close();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemLoad_Click(object sender, System.EventArgs e)
		{
			if (!context.PrivateDialogEnabled)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("26"));
				return;
			}

			bool bChecked = true;
			// choose file to open
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.CheckPathExists = true;
			openFileDialog.ValidateNames = true;
			openFileDialog.Filter = @"Table (*.txt) | *.txt";
			openFileDialog.AddExtension = true;
			openFileDialog.DefaultExt = ".txt";

			if(DialogResult.OK == openFileDialog.ShowDialog()) 
			{
				try
				{
					FileInfo fi = new FileInfo(openFileDialog.FileName);
					FileStream stream = fi.OpenRead();
					StreamReader reader = new StreamReader(stream);
					int zaehler = 0;
					// The arrays match the curve's capacity. A file with more data lines than that
					// throws, and the catch below reports it.
					double[] doaX = new double[curve.Xp.Length];
					double[] doaY = new double[curve.Yp.Length];
					string[] values;
					string line = reader.ReadLine();
					while(line != null)
					{
						// Semicolons, tabs and repeated spaces all become single separators, so
						// each line must split into exactly two numbers.
						line = line.Replace(";"," ");
						line = line.Replace("\t"," ");
						string tmpline = line.Replace("  "," ");
						while(tmpline != line)
						{
							line = tmpline;
							tmpline = line.Replace("  "," ");
						}
						line = tmpline.Trim();
						if (line == "")
						{
							// empty line
							line = reader.ReadLine();
							continue;
						}
						// Lines starting with '*' are comments and are skipped.
						if (line.StartsWith("*"))
						{
							// remark
							line = reader.ReadLine();
							continue;
						}
						values = line.Split(' ');
						if (values.Length != 2)
						{
							rtMessages.Text = dictionary.Text("3337");
							rtMessages.Visible = true;
							bChecked = false;
							break;
						}
						doaX[zaehler] = DtmMethodsBase.DoubleParse(values[0]);
						doaY[zaehler] = DtmMethodsBase.DoubleParse(values[1]);
						zaehler++;
						line = reader.ReadLine();
					}
					reader.Close();
					// Unused entries are zero-filled, which is why saving stops at the first
					// decreasing X.
					for (int i = zaehler; i < curve.Xp.Length; i++)
					{
						doaX[i] = 0;
						doaY[i] = 0;
					}
					// With a malformed line, the curve is left unchanged but still redisplayed,
					// and the message set above stays visible.
					if(bChecked)
					{
						curve.Xp = doaX;
						curve.Yp = doaY;
					}
					fillTab();
					RefreshData();
				}
				catch
				{
					if (context!=null)
						context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("3341"));
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="d0Percent"></param>
		/// <param name="d100Percent"></param>
		public void SetScalingFactor(double d0Percent, double d100Percent)
		{
			// get datatable
			DataTable dataGridSource = dataGrid1.DataTableSource;
			m_dOffset = d0Percent;
			// Factor is the span per percent point. Example: 0% = 4 and 100% = 20 give factor (20
			// - 4) / 100 = 0.16 and offset 4, so 50% maps to 50 * 0.16 + 4 = 12.
			m_dSkalierungsfaktor = (d100Percent - d0Percent) / 100;
			// Column 1 is read-only only while the scaled column is shown, so existing rows are
			// rescaled only when their values are visible.
			if (m_dgts.GridColumnStyles[1].ReadOnly)
			{
				m_iHiddenColumn = 2;
				foreach (DataRow row in dataGridSource.Rows)
				{
					row[2] = (((double)row[1]) * m_dSkalierungsfaktor + m_dOffset).ToString(sFormat);
				}
				m_iHiddenColumn = -1;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LinTabEditor_Resize(object sender, EventArgs e)
		{
			int datagridheight = this.Height - dataGrid1.Top - 5;
			// Snaps the grid height so that (height - 8) is a multiple of 17, which leaves only
			// whole rows visible. Example: a control 200 high with the grid at top 0 gives 195,
			// and 195 - (187 % 17 = 0) stays 195; a control 210 high gives 205, and 205 - (197 %
			// 17 = 10) = 195.
			datagridheight -= (datagridheight-8)%17;
			if (dataGrid1.Height != datagridheight)
			dataGrid1.Height = datagridheight;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			// Row index equal to the row count selects the new-row line for entering a point.
			dataGrid1.CurrentCell = new DataGridCell(((DataTable)dataGrid1.DataSource).Rows.Count,0);  
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="d0Percent"></param>
		/// <param name="d100Percent"></param>
		/// <param name="iScalingUnit"></param>
		public void SetScalingFactor(double d0Percent, double d100Percent, int iScalingUnit)
		{
			// get datatable
			DataTable dataGridSource = dataGrid1.DataTableSource;
			SetScalingFactor(d0Percent, d100Percent);
			UnitList unitlist;
			if (context != null && context.TypeData != null)
				unitlist = new UnitList(context.TypeData.UnitTableSelection);
			else
				unitlist = new UnitList(2);
			string sScalingUnit = unitlist.Unit(iScalingUnit);
			sCaptionCol3 = (dictionary.Text("10") + " [" + sScalingUnit + "]").Trim();
			dataGridSource.Columns["Scaled"].Caption = sCaptionCol3;
			// Datatable einfüllen
			// get datatable
			if (m_dgts.GridColumnStyles[1].ReadOnly)
			{
				m_iHiddenColumn = 2;
				foreach (DataRow row in dataGridSource.Rows)
				{
					row[2] = (((double)row[1]) * m_dSkalierungsfaktor + m_dOffset).ToString(sFormat);
				}
				m_iHiddenColumn = -1;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="d0Percent"></param>
		/// <param name="d100Percent"></param>
		/// <param name="iScalingUnit"></param>
		public void SetAiFb1ScalingFactor(double d0Percent, double d100Percent, int iScalingUnit)
		{
			dAiFb1Offset = d0Percent;
			dAiFb1Skalierungsfaktor = (d100Percent - d0Percent) / 100;
			iAiFb1ScalingUnit = iScalingUnit;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="d0Percent"></param>
		/// <param name="d100Percent"></param>
		/// <param name="iScalingUnit"></param>
		public void SetAiFb2ScalingFactor(double d0Percent, double d100Percent, int iScalingUnit)
		{
			dAiFb2Offset = d0Percent;
			dAiFb2Skalierungsfaktor = (d100Percent - d0Percent) / 100;
			iAiFb2ScalingUnit = iScalingUnit;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="d0Percent"></param>
		/// <param name="d100Percent"></param>
		/// <param name="iScalingUnit"></param>
		public void SetAiFb3ScalingFactor(double d0Percent, double d100Percent, int iScalingUnit)
		{
			dAiFb3Offset = d0Percent;
			dAiFb3Skalierungsfaktor = (d100Percent - d0Percent) / 100;
			iAiFb3ScalingUnit = iScalingUnit;
		}
		/// <summary>
		/// 
		/// </summary>
		public DtmContext Context
		{
			set
			{
				this.context = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public bool ShowScaledColumn
		{
			get
			{
				return menuItemScaled.Checked;
			}
			set
			{
				// Goes through the click handler only on a real change, because the handler
				// toggles the state rather than setting it.
				if (menuItemScaled.Checked != value)
				{
					menuItemScaled_Click(this, null);
				}
			}
		}

		public string NumberFormat
		{
			get
			{
				return sFormat;
			}

			set
			{
				sFormat = value;
			}
		}

		private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (sender is SaveFileDialog)
			{
				SaveFileDialog target = sender as SaveFileDialog;
				string name = target.FileName;
				if (name == "")
				{
					e.Cancel = true;
				}
				else
				{

					if (File.Exists(name))
					{
						// Answering No cancels the dialog's OK, so the dialog stays open and the
						// existing file is not overwritten.
						DialogResult result = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("axel_sId_120", name), MessageBoxButtons.YesNo);
						if (result == DialogResult.No)
						{
							e.Cancel = true;
						}
					}
				}
			}

		}

		private void dataGrid1_ShowContextMenu(object sender, System.Drawing.Point pCurrentPosition)
		{
			contextMenu1.Show(this, pCurrentPosition);
		}

		private void dataGrid1_VerifyAndRefreshData(object sender)
		{
			this.RefreshData(true);
		}

		private void dataGrid1_CurrentLineDeleted(object sender, bool bDeleted)
		{
			if (bDeleted)
			{
				if (this.bShowAllValues)
				{
					// If table contains fewer rows, add new row with min/max values
					DataTable dataGridSource = dataGrid1.DataTableSource;
					// In show-all mode, a deleted row is replaced by a padding row at the maximum
					// values, so the table keeps iMaxValues rows.
					if (dataGridSource.Rows.Count < this.iMaxValues)
					{
						DataRow row = dataGridSource.NewRow();	// NewRow() ohne Parameter weisst die Zeile an die letzte freie Stelle ein
						row[0] = dMaxValCol1.ToString(sFormat);
						row[1] = dMaxValCol2.ToString(sFormat);
						//                      Tipp:  col[2] ist die ausgeblendete Spalte, darf daher nicht direkt gesetzt werden, sondern eint er eine StyleChanged
						//				        Hint:  it would cause exceptions, if col[2] was set here because this is the hidden column..
						dataGridSource.Rows.Add(row);
					}
				}
			}
		}

		private bool dataGrid1_CurrentLineDeleting(object sender)
		{
			bool bok = true;
			// While changes are locked, the user must confirm before a line is deleted. Confirming
			// unlocks editing for the rest of the session.
			if (!m_bChangingEnabled)
			{
				if (context.SpecificFunctionContext.FdtQuestionBox(m_sChangingEnabledMessage, MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					m_bChangingEnabled = true;
				}
				else
				{
					this.Focus();
					bok = false;
				}
			}
			return bok;
		}

		/// <summary>
		/// After clearing, the table is rebuilt with the two fixed end points. In show-all mode it
		/// is padded with copies of the maximum up to iMaxValues rows.
		/// </summary>
		private void dataGrid1_DataTableCleared(object sender)
		{
			// fill every key with min/max values
			DataTable dataGridSource = dataGrid1.DataTableSource;
			double dSkalierungsfaktor = getSkalierungsfaktor();
			double dSkalierungsOffset = getSkalierungsOffset();

			// First entry
			DataRow row = dataGridSource.NewRow();
			row["Percent"] = dMinValCol1;
			row["LinearizedPercent"] = dMinValCol2;
			row["Scaled"] = (dMinValCol2 * dSkalierungsfaktor + dSkalierungsOffset).ToString(sFormat);
			dataGridSource.Rows.Add(row);

			// Last entry
			row = dataGridSource.NewRow();
			row["Percent"] = dMaxValCol1;
			row["LinearizedPercent"] = dMaxValCol2;
			row["Scaled"] = (dMaxValCol2 * dSkalierungsfaktor + dSkalierungsOffset).ToString(sFormat);
			dataGridSource.Rows.Add(row);

			// The padding starts at 2 because the first and last entries were already added above.
			if (this.bShowAllValues)
			{
				// Other entries
				for (int i = 2; i < this.iMaxValues; i++)
				{
					row = dataGridSource.NewRow();	// NewRow() ohne Parameter weisst die Zeile an die letzte freie Stelle ein
					row[0] = dMaxValCol1.ToString(sFormat);
					row[1] = dMaxValCol2.ToString(sFormat);
					row[2] = (((double)row[1]) * dSkalierungsfaktor + dSkalierungsOffset).ToString(sFormat);
					dataGridSource.Rows.Add(row);
				}
			}

		}

		/// <summary>
		/// Factor of the active scaling: the user scaling first, then FB1 to FB3. With none checked
		/// it is 1, and the offset is 0, so scaled equals linearized.
		/// </summary>
		private double getSkalierungsfaktor()
		{
			double dValue = 1;

			if (menuItemScaled.Checked)
				dValue = m_dSkalierungsfaktor;
			else if (menuItemScaledAiFb1.Checked)
				dValue = dAiFb1Skalierungsfaktor;
			else if (menuItemScaledAiFb2.Checked)
				dValue = dAiFb2Skalierungsfaktor;
			else if (menuItemScaledAiFb3.Checked)
				dValue = dAiFb3Skalierungsfaktor;

			return dValue;
		}

		private double getSkalierungsOffset()
		{
			double dValue = 0;

			if (menuItemScaled.Checked)
				dValue = m_dOffset;
			else if (menuItemScaledAiFb1.Checked)
				dValue = dAiFb1Offset;
			else if (menuItemScaledAiFb2.Checked)
				dValue = dAiFb2Offset;
			else if (menuItemScaledAiFb3.Checked)
				dValue = dAiFb3Offset;

			return dValue;
		}

		private void dataGrid1_Click(object sender, EventArgs e)
		{
		}

		private void LinTabEditor_Click(object sender, EventArgs e)
		{
		}

		private void menuItemGetValue_Click(object sender, EventArgs e)
		{
			// Jumping to the row index equal to the row count selects the grid's new-row line, so
			// the online value starts a new point.
			dataGrid1.CurrentCell = new DataGridCell(((DataTable)dataGrid1.DataSource).Rows.Count, 0);
			int iRow = this.dataGrid1.CurrentCell.RowNumber;
			int iColOld = this.dataGrid1.CurrentCell.ColumnNumber;
			// The value is written as a string and converted by the grid. Validity is checked only
			// against null, empty, or a leading "--" (see DynamicPercentValue).
			dataGrid1[iRow, 0] = sDynamicPercentValue;
			dataGrid1.CurrentCell = new DataGridCell(iRow, 1);
		}

		public bool CellSelected
		{
			get
			{
				// Tell if a 'editable'-cell is selected
				return dataGrid1.CellSelected;
			}
		}

		public bool ChangingEnabled
		{
			get
			{
				return this.m_bChangingEnabled;
			}
			set
			{
				m_bChangingEnabled = value;
			}
		}

		public string ChangingEnabledMessage
		{
			get
			{
				return this.m_sChangingEnabledMessage;
			}
			set
			{
				m_sChangingEnabledMessage = value;
			}
		}

		public bool CorrectData
		{
			get
			{
				return bCorrectData;
			}
		}

		public double MinValCol1
		{
			get
			{
				return dMinValCol1;
			}
			set
			{
				dMinValCol1 = value;
				// The grid refuses to delete rows holding the min or max percent, so these bounds
				// stay in step with it.
				dataGrid1.NotDeletableValueMin = value;
			}
		}

		public double MinValCol2
		{
			get
			{
				return dMinValCol2;
			}
			set
			{
				dMinValCol2 = value;
			}
		}

		public double MaxValCol1
		{
			get
			{
				return dMaxValCol1;
			}
			set
			{
				dMaxValCol1 = value;
				dataGrid1.NotDeletableValueMax = value;
			}
		}

		public double MaxValCol2
		{
			get
			{
				return dMaxValCol2;
			}
			set
			{
				dMaxValCol2 = value;
			}
		}

		public int MaxValues
		{
			get
			{
				return iMaxValues;
			}
			set
			{
				iMaxValues = value;
			}
		}

		public double MinInputVal
		{
			get
			{
				return dMinInputVal;
			}
			set
			{
				dMinInputVal = value;
			}
		}

		public double MaxInputVal
		{
			get
			{
				return dMaxInputVal;
			}
			set
			{
				dMaxInputVal = value;
			}
		}

		public string CaptionCol1
		{
			get
			{
				return sCaptionCol1;
			}
			set
			{
				sCaptionCol1 = value;
			}
		}

		public string CaptionCol2
		{
			get
			{
				return sCaptionCol2;
			}
			set
			{
				sCaptionCol2 = value;
			}
		}

		public string CaptionCol3
		{
			get
			{
				return sCaptionCol3;
			}
			set
			{
				sCaptionCol3 = value;
			}
		}

		public bool ShowAllValues
		{
			get
			{
  				return bShowAllValues;
			}
			set
			{
				bShowAllValues = value;
			}
		}

		public bool AllValuesEditable
		{
			get
			{
				return this.bAllValuesEditable;
			}
			set
			{
				this.bAllValuesEditable = value;
			}
		}

		public string DynamicPercentValue
		{
			get
			{
				return this.sDynamicPercentValue;
			}
			set
			{
				this.sDynamicPercentValue = value;
				if ((this.sDynamicPercentValue == null) ||
					(this.sDynamicPercentValue == "") ||
					this.sDynamicPercentValue.StartsWith("--"))
				{
					this.bDynamicPercentValueValid = false;
				}
				else
				{
					this.bDynamicPercentValueValid = true;
				}
				this.menuItemGetValue.Enabled = this.bDynamicPercentValueValid;
			}
		}

		public bool ActivateGetOnlineValue
		{
			set
			{
				this.menuItemGetValue.Visible = value;
				this.menuItemSeparator4.Visible = value;
			}
		}

		public Color SelectionBackColor
		{
			get
			{
				return this.selectionBackColor;
			}
			set
			{
				this.selectionBackColor = value;
			}
		}
    }
}
