/*
 * Two wizard pages that let the user tick which items go into a transmission, storing each tick as
 * one bit of the block's "MbPbAssignment" string variable. Both pages fill a checkbox list from
 * that bit string in initPage while initControlFlag is raised, then write each later tick back and
 * mark the variable as changed offline. The first page offers four fixed entries on bits 0 to 3
 * and, for the SMS file type, shows an estimated message count. The second page lists only active
 * entries up to MaxMstCount and blocks the step forward until at least one listed entry is ticked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class MailContentPM : AssistentPageBase
	{
		private int mbNo;
		/// <summary>
		/// Raised only while initPage fills the list, so that setting ListViewItem.Checked, which
		/// raises ItemCheck, does not write values back to the variable.
		/// </summary>
		private bool initControlFlag = false;
	
		private bool isEmail = false;
		/// <summary>
		/// Set from the block's file type in initPage; when true, the page shows and refreshes the
		/// message-count label.
		/// </summary>
		private bool isSMS = false;
		private bool isWebVV = false;
		private MetScanPrMethods func = new MetScanPrMethods();

		#region ControlVariables

		private System.Windows.Forms.Label lblCont1;
		private System.Windows.Forms.Label lblContSms;
		private System.Windows.Forms.ListView listCont;
		private System.Windows.Forms.ColumnHeader columnItem;
		private System.Windows.Forms.PictureBox pictureHd;
		private System.Windows.Forms.Label lblPicInfo;

		#endregion

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public MailContentPM()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblCont1 = new System.Windows.Forms.Label();
			this.lblContSms = new System.Windows.Forms.Label();
			this.listCont = new System.Windows.Forms.ListView();
			this.columnItem = new System.Windows.Forms.ColumnHeader();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.listCont);
			this.panelEdit.Controls.Add(this.lblContSms);
			this.panelEdit.Controls.Add(this.lblCont1);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 344);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// lblCont1
			// 
			this.lblCont1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCont1.Location = new System.Drawing.Point(24, 16);
			this.lblCont1.Name = "lblCont1";
			this.lblCont1.Size = new System.Drawing.Size(496, 16);
			this.lblCont1.TabIndex = 1;
			this.lblCont1.Text = "Auswahl der zu übertragenden Informationen";
			// 
			// lblContSms
			// 
			this.lblContSms.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblContSms.Location = new System.Drawing.Point(24, 168);
			this.lblContSms.Name = "lblContSms";
			this.lblContSms.Size = new System.Drawing.Size(448, 16);
			this.lblContSms.TabIndex = 2;
			this.lblContSms.Text = "Anzahl...";
			// 
			// listCont
			// 
			this.listCont.CheckBoxes = true;
			this.listCont.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnItem});
			this.listCont.FullRowSelect = true;
			this.listCont.GridLines = true;
			this.listCont.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listCont.Location = new System.Drawing.Point(24, 40);
			this.listCont.Name = "listCont";
			this.listCont.Size = new System.Drawing.Size(360, 104);
			this.listCont.TabIndex = 3;
			this.listCont.View = System.Windows.Forms.View.Details;
			this.listCont.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listCont_ItemCheck);
			// 
			// columnItem
			// 
			this.columnItem.Width = 353;
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 2;
			this.pictureHd.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 7;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MailContentPM
			// 
			this.Name = "MailContentPM";
			this.Size = new System.Drawing.Size(592, 576);
			this.Resize += new System.EventHandler(this.MailContentPM_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		public override bool ValidatePage()
		{
			return true;
		}
		#region Base Class Overridows

		// Die Methode wird bei der Seiteninitialisierung aufgerufen

		protected override bool initPage()
		{
			initControlFlag = true;

			// Kleinste Größe eintragen
			minimumSize = new System.Drawing.Size(500,512);
					
			lblPicInfo.Text = arg.Dictionary.Text("6289");

			// int.Parse throws on a non-numeric BlockNo; mbNo must be set here because every
			// variable lookup below uses it as the block index.
			mbNo = int.Parse(step.BlockNo);
			
			// nach Dateiart suchen
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType","MB",mbNo).ValueInt,
					ref isEmail, ref isSMS, ref isWebVV);

			initStepContent();

			// Cleared only after the list holds its stored state, so ticks from now on are user
			// edits.
			initControlFlag = false;
			return true;
		}
		#endregion


		#region Private Methoden

		/// <summary>
		/// Initialisierung der Steps
		/// </summary>
		private void initStepContent()
		{
			lblCont1.Text = arg.Dictionary.Text("6289");
			columnItem.Text = arg.Dictionary.Text("6290");

			pictureHd.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath,
				@"Bitmaps\Pages\PgPMobile_Datenversand.png");

			lblContSms.Visible = false;

			// DtmLibrary.ByteArray zugewiesen
			DtmLibrary.ByteArray ConBit = new DtmLibrary.ByteArray(arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr);
			
			int mailType = arg.Variables.GetVariable("MbFileType","MB",mbNo).ValueInt;
			string[] keys = { 
							"11",
							"9",
							"3804",
							"10" };
			
			// List position i is tied to bit i through Tag, so the order of the keys defines the
			// bit layout; reordering them remaps existing selections.
			for (int i = 0; i < keys.Length; i++)
			{
				ListViewItem listItem = listCont.Items.Add(arg.Dictionary.Text(keys[i]));
				// Angefangen mit dem grössten Wert befüllen
				listItem.Checked = ConBit.GetBit(i);
				listItem.Tag = i;	// Position als Tag illegen
			}

			// nur bei SMS Count Meldung anzeigen
			if (isSMS)
				countSms(ConBit);
		}

		private void countSms(DtmLibrary.ByteArray ba)
		{
			int count = 0;
			// Counts set bits 0 to Items.Count-1, which are the bits that have a list entry.
			for (int i = 0; i < listCont.Items.Count; i++)
				if (ba.GetBit(i))
					count++;
			// pro SMS 160 Zeichen inkl. Absender = ca. 3 Histogrammwerte bzw. 2 Messdaten
			lblContSms.Visible = true;
			// (count+2)/3 rounds count/3 up: 0 ticked gives 0, 1 gives 1, 4 gives 6/3 = 2.
			lblContSms.Text = arg.Dictionary.Text("6370")
				+ " " + ((count+2)/3).ToString();
		}

		#endregion

		#region Events

        private void listCont_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // Skips edits raised while initPage sets the initial checked states.
            if (initControlFlag)
                return;
            // Tag holds the bit position, not the list index.
            int pos = (int)listCont.Items[e.Index].Tag;

            // The bit string is read afresh from the variable on each edit, so the variable stays
            // the only stored copy of the selection.
            DtmLibrary.ByteArray ConBit = new DtmLibrary.ByteArray(
                arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr);
            // ItemCheck fires before the checkbox changes, so the new state comes from e.NewValue;
            // ConBit already holds it when countSms counts the bits.
            ConBit.SetBit(pos, e.NewValue == CheckState.Checked);
            arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr = ConBit.StringValue;
            arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).SetOfflineChanged();

            // nur bei SMS Count Meldung anzeigen
            if (isSMS)
                countSms(ConBit);
        }

		private void MailContentPM_Resize(object sender, System.EventArgs e)
		{
			// an Skin angepasst
			int embeddedWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			// Uses tab position 1 of the embedded width plus the page margin, so the controls keep
			// a shared left edge when the page is resized.
			int labelLeft = sgBaseControl.GetTabPositions(embeddedWidth, 1*24)[1]+SpecialPage.FieldsMarginLeft;
			lblCont1.Left = labelLeft;
			listCont.Left = labelLeft;
			lblContSms.Left = labelLeft;
		}
		#endregion
	}

	/// <summary>
	/// Alte Seite für den Multistrang.
	/// </summary>
	public class MailContentPM2 : AssistentPageBase
	{
		private int mbNo;
		private bool initControlFlag = false;
	
		private bool isEmail = false;
		private bool isSMS = false;
		private bool isWebVV = false;
		private MetScanPrMethods func = new MetScanPrMethods();

		#region ControlVariables

		private System.Windows.Forms.Label lblCont1;
		private System.Windows.Forms.ListView listCont;
		private System.Windows.Forms.ColumnHeader columnItem;
		private System.Windows.Forms.PictureBox pictureHd;
		private System.Windows.Forms.Label lblPicInfo;

		#endregion

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public MailContentPM2()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblCont1 = new System.Windows.Forms.Label();
			this.listCont = new System.Windows.Forms.ListView();
			this.columnItem = new System.Windows.Forms.ColumnHeader();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.listCont);
			this.panelEdit.Controls.Add(this.lblCont1);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 344);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// lblHdInfo
			// 
			this.lblHdInfo.Name = "lblHdInfo";
			// 
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// lblCont1
			// 
			this.lblCont1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCont1.Location = new System.Drawing.Point(24, 16);
			this.lblCont1.Name = "lblCont1";
			this.lblCont1.Size = new System.Drawing.Size(496, 16);
			this.lblCont1.TabIndex = 1;
			this.lblCont1.Text = "Auswahl der zu übertragenden Informationen";
			// 
			// listCont
			// 
			this.listCont.CheckBoxes = true;
			this.listCont.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnItem});
			this.listCont.FullRowSelect = true;
			this.listCont.GridLines = true;
			this.listCont.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listCont.Location = new System.Drawing.Point(24, 40);
			this.listCont.Name = "listCont";
			this.listCont.Size = new System.Drawing.Size(376, 192);
			this.listCont.TabIndex = 3;
			this.listCont.View = System.Windows.Forms.View.Details;
			this.listCont.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listCont_ItemCheck);
			// 
			// columnItem
			// 
			this.columnItem.Width = 353;
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 2;
			this.pictureHd.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 7;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MailContentPM2
			// 
			this.Name = "MailContentPM2";
			this.Size = new System.Drawing.Size(592, 576);
			this.Resize += new System.EventHandler(this.MailContentPM_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);

		}
		#endregion


		public override bool ValidatePage()
		{
			return true;
		}

		#region Base Class Overridows

		// Die Methode wird bei der Seiteninitialisierung aufgerufen

		protected override bool initPage()
		{
			initControlFlag = true;

			// Kleinste Größe eintragen
			minimumSize = new System.Drawing.Size(500,512);

			lblPicInfo.Text = arg.Dictionary.Text("6289");

			mbNo = int.Parse(step.BlockNo);
			
			// nach Dateiart suchen
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType","MB",mbNo).ValueInt,
					ref isEmail, ref isSMS, ref isWebVV);

			initStepContent();
			// Runs after the list is filled so that forward navigation reflects the stored
			// selection as soon as the page opens.
			checkStepForward();

			initControlFlag = false;
			return true;
		}
		#endregion



		/// <summary>
		/// Initialisierung der Steps
		/// </summary>
		private void initStepContent()
		{
			lblCont1.Text = arg.Dictionary.Text("6289");
			columnItem.Text = arg.Dictionary.Text("6290");

			pictureHd.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath,
				@"Bitmaps\Pages\PgPMobile_Datenversand.png");

			// DtmLibrary.ByteArray zugewiesen
			DtmLibrary.ByteArray ConBit = new DtmLibrary.ByteArray(arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr);
			
			int mailType = arg.Variables.GetVariable("MbFileType","MB",mbNo).ValueInt;

			int MstCount = arg.Variables.GetVariable("MaxMstCount").ValueInt;
			// Entries are numbered from 1, and entry i uses bit i-1; dictionary text 7142 receives
			// the 1-based number.
			for (int i=1; i <= MstCount; i++)
			{
				DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
				if (func.IsMstActive(arg1))
				{
					int ii = i-1;
					ListViewItem listItem = listCont.Items.Add(arg.Dictionary.Text(
						"7142",i.ToString()));
					// Angefangen mit dem grössten Wert befüllen
					listItem.Checked = ConBit.GetBit(ii);
					// With inactive entries skipped, list index and bit can differ: if only
					// entries 1 and 3 are active, list items 0 and 1 carry tags 0 and 2.
					listItem.Tag = ii;	// Position als Tag illegen
				}
				else
				{
					if (ConBit.GetBit(i-1))
						ConBit.SetBit(i-1,false);
				}
			}

		}

		private void checkStepForward()
		{
			bool setSelected = false;
			DtmLibrary.ByteArray ConBit = new DtmLibrary.ByteArray(arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr);
			
			int MstCount = arg.Variables.GetVariable("MaxMstCount").ValueInt;
			// Only bits of active entries count, so a stale bit on an inactive entry cannot
			// unblock the step.
			for (int i=1; i <= MstCount; i++)
			{
				DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
				if (func.IsMstActive(arg1))
				{
					int ii = i-1;
					if (ConBit.GetBit(ii))
						setSelected = true;
				}
			}

			// Forward is blocked unless at least one active entry's bit is set.
			if (setSelected)
				navigator.BlockStepForward = false;
			else
				navigator.BlockStepForward = true;

			// Notifies the page base after the forward state is updated, both at init and after
			// every edit.
			onDataChanged();

		}

		#region Events
		private void listCont_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (initControlFlag)
				return;

			int pos = (int)listCont.Items[e.Index].Tag;

			DtmLibrary.ByteArray ConBit = new DtmLibrary.ByteArray(arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr);
			ConBit.SetBit(pos,e.NewValue == CheckState.Checked);
			arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).ValueStr = ConBit.StringValue;
			arg.Variables.GetVariable("MbPbAssignment","MB",mbNo).SetOfflineChanged();

			// The variable already holds the new bit at this point, so the freshly read string in
			// checkStepForward includes this edit.
			checkStepForward();

		}

		private void MailContentPM_Resize(object sender, System.EventArgs e)
		{
			// an Skin angepasst
			int embeddedWidth = SpecialPage.EmbeddedControlWidth(this.Width);
			// Same alignment rule as the first page, applied to the two controls this page has.
			int labelLeft = sgBaseControl.GetTabPositions(embeddedWidth, 1*24)[1]+SpecialPage.FieldsMarginLeft;
			lblCont1.Left = labelLeft;
			listCont.Left = labelLeft;
		}
		#endregion
	}
}
