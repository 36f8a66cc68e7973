/*
 * Shows a device's echo list in an EchoTable with a small progress bar and a timestamp label above
 * it. AddInitialisation reads the device unit and sets column headlines for the platform (P2, P3
 * Flex, P3 FMCW or other P3). NewEchoData takes one EchoShot, picks the echo records and the level
 * and interface echo ids, and passes them to the table. Selections made in the table are passed
 * out through SelectedEchoDataIdNo, and SetSelectedEchoDataIdNo passes a selection back in; both
 * NewEchoData and AddInitialisation read the inherited context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	/// <summary>
	/// Zusammenfassung für EchoDataPage.
	/// </summary>
	public class EchoDataPage : SpecialPage
	{
		/// <summary>
		/// Fill percentage of the yellow bar in panelProgress; it is only changed through Progress,
		/// which keeps it within 0 to 100.
		/// </summary>
		int progress = 0;
		EchoManager manager;
		/// <summary>
		/// NewEchoData resets this and echoDatenP3 to null on every call and then fills only the
		/// one that matches the platform.
		/// </summary>
		EchodatenType echoDaten = null; // Datensatz vom Device
		EchosDataP3 echoDatenP3 = null; // Datenstruktur vom Device
		/// <summary>
		/// Text drawn centred over the progress bar, unless it is empty; NewEchoData sets it to "0
		/// / 0" when it gets no shot.
		/// </summary>
		string sShotNr;

		public delegate void SelectedEchoDataIdNoEvent( int iIdNo);

		public event SelectedEchoDataIdNoEvent SelectedEchoDataIdNo;

		/// <summary>
		/// Device unit code after mapping through the type's unit table; it stays 0 if reading the
		/// device variable fails.
		/// </summary>
		int iUnitId;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Panel panelProgress;
		private MultiView.EchoTable echoTable1;
		private System.Windows.Forms.Panel panel2;
		private System.ComponentModel.Container components = null;

		public EchoDataPage()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
		}

		//Die Dispose-Methode bereinigt die verwendeten Ressourcen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panelProgress = new System.Windows.Forms.Panel();
			this.labelDate = new System.Windows.Forms.Label();
			this.echoTable1 = new MultiView.EchoTable();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.labelDate);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(498, 42);
			this.panel1.TabIndex = 1;
			this.panel1.Visible = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panelProgress);
			this.panel2.Location = new System.Drawing.Point(95, 5);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(121, 21);
			this.panel2.TabIndex = 3;
			// 
			// panelProgress
			// 
			this.panelProgress.BackColor = System.Drawing.Color.Transparent;
			this.panelProgress.Location = new System.Drawing.Point(1, 1);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new System.Drawing.Size(119, 19);
			this.panelProgress.TabIndex = 2;
			this.panelProgress.Paint += new System.Windows.Forms.PaintEventHandler(this.panelProgress_Paint);
			// 
			// labelDate
			// 
			this.labelDate.BackColor = System.Drawing.Color.White;
			this.labelDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelDate.Location = new System.Drawing.Point(5, 5);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(85, 25);
			this.labelDate.TabIndex = 0;
			this.labelDate.Text = "10.10.07 12:33:00";
			this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// echoTable1
			// 
			this.echoTable1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.echoTable1.HighlitColor = System.Drawing.SystemColors.Window;
			this.echoTable1.Location = new System.Drawing.Point(0, 42);
			this.echoTable1.Name = "echoTable1";
			this.echoTable1.Size = new System.Drawing.Size(498, 354);
			this.echoTable1.TabIndex = 3;
			this.echoTable1.Unit = 0;
			this.echoTable1.SelectedEchoDataIdNo += new MultiView.EchoTable.SelectedEchoDataIdNoEvent(this.echoTable1_SelectedEchoDataIdNo);
			// 
			// EchoDataPage
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.echoTable1);
			this.Controls.Add(this.panel1);
			this.Name = "EchoDataPage";
			this.Size = new System.Drawing.Size(498, 396);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The unit must be resolved before the headlines are built, because the unit text goes
		/// into the distance columns. Other platforms get no headlines, but the highlight colour is
		/// still set.
		/// </summary>
		protected override bool AddInitialisation()
		{
			// Any failure while reading the unit variable is swallowed, and iUnitId keeps its
			// previous value.
			try 
			{
				if (context.Plattform == "P3")
				{
					P3Functions p3Functions = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
					// P3 devices name their unit parameter through the function set chosen by the
					// context's namespace.
					iUnitId = devData.GetVariable(p3Functions.GetParNameDeviceUnit()).ValueInt;
					
				} 
				else 
				{
					iUnitId = devData.GetVariable( "DeviceUnit").ValueInt;
				}
			} 
			catch
			{
			}

			if (context != null && context.TypeData != null)
			{
				// Converts the raw device code through the type-specific unit table before it is
				// turned into text.
				UnitList uLUnitIdCorrect = new UnitList(context.TypeData.UnitTableSelection);
				iUnitId = uLUnitIdCorrect.GetHartUnit(iUnitId);
			}
		

			UnitList uL = new UnitList(2);
			
			string sUnit = uL.Unit(iUnitId);

			echoTable1.Unit = iUnitId; // wird für die Display 4&5 Anzeige verwendet

			if (context.Plattform == "P2")
			{
				// The fourth column uses the unit with code 48 when the device unit is 45, and the
				// unit with code 44 for any other unit.
				string altUnit = uL.Unit(iUnitId == 45 ? 48 : 44);			

				echoTable1.SetHeadline(dictionary.Text("2709"),
					dictionary.Text("2802") + " [" + sUnit + "]",
					dictionary.Text("2706") + " [dB]",
					dictionary.Text("2804") + " [" + altUnit + "]",
					dictionary.Text("2805") + " [%]",
					dictionary.Text("2704") + " [dB]",
					dictionary.Text("2703") + " [dB]");
			}
			if (context.Plattform == "P3" )
			{
				bool bIsFlex = P3Functions.IsFlex(context.DeviceTypeId);
				bool bIsFmcw = P3Functions.IsFmcw(context.DeviceTypeId);

				echoTable1.IsFlexP3 = bIsFlex;
				echoTable1.IsFmcw = bIsFmcw;

				if (bIsFlex)
				{
					echoTable1.SetHeadline(dictionary.Text("2709"),
						dictionary.Text("2802") + " [" + sUnit + "]",
						dictionary.Text("2706") + " [mV]",
						dictionary.Text("2804") + " [" + sUnit + "]",
						dictionary.Text("userA_sId_120426_144043") + " [mV]",
						dictionary.Text("userA_sId_94") + " [%]",
						dictionary.Text("userB_sId_598") + " [%]");
				}
				else if (bIsFmcw)
				{
					echoTable1.SetHeadline(dictionary.Text("2709"),
						dictionary.Text("2802") + " [" + sUnit + "]",
						dictionary.Text("2706") + " [dB]",
						dictionary.Text("2804") + " [" + sUnit + "]",
						dictionary.Text("userA_sId_368") + " [%]",
						dictionary.Text("4654") + " [dB]",
						dictionary.Text("userB_sId_598") + " [%]");
				}
				else
				{
					// Gives eight headlines, one more column than the Flex and FMCW layouts.
					echoTable1.SetHeadline(dictionary.Text("2709"),
						dictionary.Text("2802") + " [" + sUnit + "]",
						dictionary.Text("2706") + " [dB]",
						dictionary.Text("2804") + " [" + sUnit + "]",
						dictionary.Text("userA_sId_368") + " [%]",
						dictionary.Text("4654") + " [dB]",
						dictionary.Text("userA_sId_94") + " [%]",
						dictionary.Text("userB_sId_598") + " [%]");
				}
			}
			echoTable1.HighlitColor = viewSettings.TreeColor;
			return true;
		}

		public void InitializeEchoData( EchoManager manager)
		{
			this.manager = manager;
			// A null manager is stored, but the table is left as it was.
			if ( manager != null)
				NewEchoData( manager.GetShot());
		}

		/// <summary>
		/// Level and interface ids stay -1, meaning no marked echo, unless a status resolves to 1.
		/// The table is then refreshed for P2 or P3 even when the shot or its items are null.
		/// </summary>
		public void NewEchoData( EchoShot newShot)
		{
			echoDaten = null;
			echoDatenP3 = null;
			int iLevelEchoId = -1;
			int iInterfaceEchoId = -1;

			if ( newShot == null)
			{
				sShotNr = "0 / 0";
				labelDate .Text = "";
			}
			else
			{
				if ( newShot.Items != null)
				{
					if (context.Plattform == "P2")
					{
						if ( newShot.Items[1] != null)
						{
							echoDaten = (EchodatenType) newShot.GetItemData( 1); // enthält Daten des letzten Kurvenvergleiches
						}
					}
					if (context.Plattform == "P3")					
					{
						if ( newShot.Items[23] != null)
						{
							echoDatenP3 = (EchosDataP3) newShot.GetItemData( 23); // enthält Daten des letzten Kurvenvergleiches
						}
					}

					// Item values are cast straight to int, so each of these items must hold a
					// boxed int.
					int iEchoStatusGesamtfuellstand	= (int) newShot.GetItemData(  7); // EchoStatusGesamtfuellstand
					int iEchoIDGesamtfuellstand		= (int) newShot.GetItemData( 13); // EchoIDGesamtfuellstand
					int iEchoStatusTrennschicht		= (int) newShot.GetItemData( 18); // EchoStatusTrennschicht
					int iEchoIDTrennschicht			= (int) newShot.GetItemData( 19); // EchoIDTrennschicht

					AdditionalInformationEchoCurveP3 infoP3							= (AdditionalInformationEchoCurveP3)      newShot.GetItemData( 27); // SAISingleVariableContext._30_AdditionalInformationEchoCurveP3
					AdditionalInformationEchoCurveP3Flex infoP3Flex						= (AdditionalInformationEchoCurveP3Flex)      newShot.GetItemData( 36); // SAISingleVariableContext._30_AdditionalInformationEchoCurveP3Flex

					// The P3 info objects override the values above, and the Flex object is
					// applied last, so it wins. A device status of 0 becomes 1 here. For example,
					// LevelEchoStatus 0 with LevelEchoId 5 gives iLevelEchoId 5.
					if (infoP3 != null)
					{
						iEchoStatusGesamtfuellstand = (infoP3.LevelEchoStatus != 0) ? 0 : 1;
						iEchoIDGesamtfuellstand     = infoP3.LevelEchoId;
					}
					if (infoP3Flex != null)
					{
						iEchoStatusGesamtfuellstand = (infoP3Flex.EchoStatusGesamtfuellstand != 0) ? 0 : 1;
						iEchoIDGesamtfuellstand     = infoP3Flex.EchoIDGesamtfuellstand;
						// When the interface is inactive, its status is forced to 0, so
						// iInterfaceEchoId becomes -1.
						if(infoP3Flex.TrennschichtAktiv)
						{
							iEchoStatusTrennschicht = (infoP3Flex.EchoStatusTrennschicht != 0) ? 0 : 1;
							iEchoIDTrennschicht     = infoP3Flex.EchoIDTrennschicht;
						}
						else
						{
							iEchoStatusTrennschicht = 0;
						}
					}

					if ( iEchoStatusGesamtfuellstand == 1)
						iLevelEchoId = iEchoIDGesamtfuellstand;
					else
						iLevelEchoId = -1;
					
					if ( iEchoStatusTrennschicht == 1)
						iInterfaceEchoId = iEchoIDTrennschicht;
					else
						iInterfaceEchoId = -1;
				}
			}
			if (context.Plattform == "P2")
			{
				echoTable1.ShowEchos( echoDaten, iLevelEchoId, iInterfaceEchoId);
			}
			if (context.Plattform == "P3")
			{
				echoTable1.ShowEchos( echoDatenP3, iLevelEchoId, iInterfaceEchoId);
			}

		}

		/// <summary>
		/// The bar width is scaled to the clip rectangle. For example, a width of 119 at 50 % gives
		/// (int)59.5 = 59 pixels.
		/// </summary>
		private void panelProgress_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			string shotnr = sShotNr;
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			if ( progress > 0)
			{
				Rectangle r = new Rectangle( 0, 0, 
					(int) ( e.ClipRectangle.Size.Width * progress/100.0), e.ClipRectangle.Size.Height);
				Brush brs = new SolidBrush( Color.Yellow);
				e.Graphics.FillRectangle( brs, r);
			}
			if ( shotnr != "")
			{
				Brush brs = new SolidBrush( this.ForeColor);
				e.Graphics.DrawString( shotnr, this.Font, brs, 
					(RectangleF) (new Rectangle( e.ClipRectangle.Location, e.ClipRectangle.Size)), sf);
			}
		}

		/// <summary>
		/// Zugriff auf den Fortschrittsbalken
		/// Parameter muss zwischen 0 und 100 liegen
		/// </summary>
		public int Progress
		{
			set
			{
				// Out-of-range values are clamped, so 150 becomes 100 and -5 becomes 0, and then
				// the bar is repainted at once.
				if ( value < 0)
					value = 0;
				if ( value > 100)
					value = 100;
				progress = value;
				panelProgress.Refresh();
			}
		}

		/// <summary>
		/// Passes the id chosen in the table on to outside subscribers, if there are any.
		/// </summary>
		private void echoTable1_SelectedEchoDataIdNo(int iIdNo)
		{
			if ( SelectedEchoDataIdNo != null)
				SelectedEchoDataIdNo( iIdNo);
		}

		public void SetSelectedEchoDataIdNo(int iIdNo)
		{
			// Passes an outside selection into the table, so the table and its owner show the same
			// echo.
			if ( echoTable1 !=null)
				echoTable1.SetSelectedEchoDataIdNo( iIdNo);
		}
		public void ShowEchos()
		{

		}

	}
}
