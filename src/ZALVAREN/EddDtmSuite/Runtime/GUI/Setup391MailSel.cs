/*
 * A wizard page where the user picks which channels a device sends its data over (VV, e-mail,
 * SMS), then writes that choice into the instance variables. initPage reads the current state,
 * such as which MB segments are configured for each channel, the mail address and the SMS number,
 * and sets the checkboxes and the data-type combo from it. While the user toggles boxes,
 * checkDeleteItems shows a warning for each channel whose existing data would be removed.
 * ValidatePage applies the choice on Finish and records it on the navigator. initFlag holds the
 * warnings back until initPage has finished.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for MailSel.
	/// </summary> 
	public class Setup391MailSel : AssistentPageBase
	{
		/// <summary>
		/// True from construction until initPage (or ValidatePage) ends, so CheckedChanged events
		/// raised while initPage sets the checkboxes do not run checkDeleteItems.
		/// </summary>
		private bool	initFlag;

		private System.Windows.Forms.CheckBox checkBoxVV;
		private System.Windows.Forms.CheckBox checkBoxMail;
		private System.Windows.Forms.Label labelVV;
		private System.Windows.Forms.CheckBox checkBoxSMS;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel labelAchtungMail;
		private ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel labelAchtungSMS;
		private System.Windows.Forms.PictureBox pictureHd;
        private sgNote sgNote1;
        /// <summary>
        /// Holds SelctionListItem entries whose NumValue is an MB type; listEx reads the type back,
        /// and ValidatePage compares it with the stored MbType.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxValTime;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Setup391MailSel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			
			// Set after InitializeComponent so that designer-wired events cannot reach
			// checkDeleteItems before the page has read the device state.
			initFlag = true;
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
            this.checkBoxVV = new System.Windows.Forms.CheckBox();
            this.checkBoxMail = new System.Windows.Forms.CheckBox();
            this.labelVV = new System.Windows.Forms.Label();
            this.checkBoxSMS = new System.Windows.Forms.CheckBox();
            this.labelAchtungMail = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
            this.labelAchtungSMS = new ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.TruncLabel();
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.comboBoxValTime = new System.Windows.Forms.ComboBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureHd);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.comboBoxValTime);
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.labelAchtungSMS);
            this.panelEdit.Controls.Add(this.labelAchtungMail);
            this.panelEdit.Controls.Add(this.checkBoxSMS);
            this.panelEdit.Controls.Add(this.labelVV);
            this.panelEdit.Controls.Add(this.checkBoxMail);
            this.panelEdit.Controls.Add(this.checkBoxVV);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 188);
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
            // checkBoxVV
            // 
            this.checkBoxVV.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxVV.Location = new System.Drawing.Point(40, 16);
            this.checkBoxVV.Name = "checkBoxVV";
            this.checkBoxVV.Size = new System.Drawing.Size(240, 32);
            this.checkBoxVV.TabIndex = 0;
            this.checkBoxVV.Text = "Daten an VIS (ZALVAREN Inventory System) senden";
            this.checkBoxVV.CheckedChanged += new System.EventHandler(this.checkBoxVV_CheckedChanged);
            // 
            // checkBoxMail
            // 
            this.checkBoxMail.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxMail.Location = new System.Drawing.Point(40, 88);
            this.checkBoxMail.Name = "checkBoxMail";
            this.checkBoxMail.Size = new System.Drawing.Size(240, 16);
            this.checkBoxMail.TabIndex = 1;
            this.checkBoxMail.Text = "Daten per E-Mail versenden";
            this.checkBoxMail.CheckedChanged += new System.EventHandler(this.checkBoxMail_CheckedChanged);
            // 
            // labelVV
            // 
            this.labelVV.Location = new System.Drawing.Point(40, 136);
            this.labelVV.Name = "labelVV";
            this.labelVV.Size = new System.Drawing.Size(264, 48);
            this.labelVV.TabIndex = 2;
            this.labelVV.Text = "label1";
            this.labelVV.Visible = false;
            // 
            // checkBoxSMS
            // 
            this.checkBoxSMS.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBoxSMS.Location = new System.Drawing.Point(40, 112);
            this.checkBoxSMS.Name = "checkBoxSMS";
            this.checkBoxSMS.Size = new System.Drawing.Size(240, 16);
            this.checkBoxSMS.TabIndex = 3;
            this.checkBoxSMS.Text = "Daten per SMS versenden";
            this.checkBoxSMS.CheckedChanged += new System.EventHandler(this.checkBoxSMS_CheckedChanged);
            // 
            // labelAchtungMail
            // 
            this.labelAchtungMail.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.labelAchtungMail.Location = new System.Drawing.Point(304, 88);
            this.labelAchtungMail.Name = "labelAchtungMail";
            this.labelAchtungMail.Size = new System.Drawing.Size(312, 16);
            this.labelAchtungMail.TabIndex = 5;
            this.labelAchtungMail.Text = "Achtung:...";
            this.labelAchtungMail.Visible = false;
            // 
            // labelAchtungSMS
            // 
            this.labelAchtungSMS.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.labelAchtungSMS.Location = new System.Drawing.Point(304, 112);
            this.labelAchtungSMS.Name = "labelAchtungSMS";
            this.labelAchtungSMS.Size = new System.Drawing.Size(312, 16);
            this.labelAchtungSMS.TabIndex = 6;
            this.labelAchtungSMS.Text = "Achtung:...";
            this.labelAchtungSMS.Visible = false;
            // 
            // pictureHd
            // 
            this.pictureHd.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pictureHd.Location = new System.Drawing.Point(16, 16);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.Size = new System.Drawing.Size(568, 176);
            this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 0;
            this.pictureHd.TabStop = false;
            // 
            // sgNote1
            // 
            this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.sgNote1.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgNote1.Label = "label";
            this.sgNote1.Location = new System.Drawing.Point(304, 24);
            this.sgNote1.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(304, 24);
            this.sgNote1.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgNote1.TabIndex = 7;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // comboBoxValTime
            // 
            this.comboBoxValTime.Location = new System.Drawing.Point(56, 56);
            this.comboBoxValTime.Name = "comboBoxValTime";
            this.comboBoxValTime.Size = new System.Drawing.Size(184, 21);
            this.comboBoxValTime.TabIndex = 8;
            this.comboBoxValTime.Text = "comboBox1";
            // 
            // Setup391MailSel
            // 
            this.Name = "Setup391MailSel";
            this.Size = new System.Drawing.Size(592, 420);
            this.Resize += new System.EventHandler(this.Setup391MailSel_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// Performs final validation for this page when pressing Finish button.
		/// </summary>
		/// <returns>true if no error otherwise false.</returns>
		public override bool ValidatePage()
		{
			// Returned unchanged; this method reports its outcome only by writing variables and
			// navigator fields.
			bool bRetVal = true;

			MetScanPrMethods method = (MetScanPrMethods)MetScanPrMethods.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // All four lists are read once, before anything below changes the variables, so every
            // later branch works from the state as it was when Finish was pressed.
            int[] webvvMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.webVV);
            int[] mailMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.mail);
            int[] freeMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.notConfigured);
            int[] smsMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.sms);
            
            // Stays 0 when VV is checked but there is neither a WebVV MB nor a free MB; that 0 is
            // what the navigator's WebVVMb then receives.
            int newNumMb = 0;

            // Falls per RS-232-Schnittstelle kommuniziert wird muss die Protokoll-Einstellung und die Auswahl der
            // Datenrichtung angepasst werden
            BlockBuilder blkBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
            // Protocol and PPP variables are touched only for RS-232 communication; on other links
            // they are left as they are.
            if (method.IsRs232Communication(arg))
            {
                // Mail and VV share the same switch. With either checked, the direction value 2
                // becomes 3 and any other value becomes 1. With both off, the protocol is reset
                // and every PPP variable below gets its default.
                if (checkBoxMail.Checked || checkBoxVV.Checked)
                {
                    // Kommunikationsprotokoll auf PPP setzen
                    arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt = 4;
                    // Datenrichtung auf Ausgabe setzen
                    if (arg.Variables.GetVariable("PppDirection").ValueInt == 2)
                        arg.Variables.GetVariable("PppDirection").ValueInt = 3;
                    else
                        arg.Variables.GetVariable("PppDirection").ValueInt = 1;
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("Rs232ProtocollSel").SetOfflineChanged();
                    arg.Variables.GetVariable("PppDirection").SetOfflineChanged();
                }
                else
                {
                    // Kommunikationsprotokoll auf NONE setzen
                    arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt = 0;
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("Rs232ProtocollSel").SetOfflineChanged();
                    // Datenrichtung auf Eingabe setzen
                    arg.Variables.GetVariable("PppDirection").ValueInt = 1;
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppDirection").SetOfflineChanged();

                    // Vorbelegung der weiteren PPP-Variablen
                    arg.Variables.GetVariable("PppDialNumber").ValueStr = "";
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppDialNumber").SetOfflineChanged();
                    // Each reset is followed by SetOfflineChanged, so the new value is marked as
                    // changed in the cache just like an edit made by the user.
                    arg.Variables.GetVariable("PppRetry").ValueInt = 2;
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppRetry").SetOfflineChanged();
                    arg.Variables.GetVariable("PppUserNameOut").ValueStr = "";
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppUserNameOut").SetOfflineChanged();
                    arg.Variables.GetVariable("PppPasswordOut").ValueStr = "";
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppPasswordOut").SetOfflineChanged();
                    arg.Variables.GetVariable("PppModemApn").ValueStr = "";
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppModemApn").SetOfflineChanged();
                    arg.Variables.GetVariable("PppIdleTimeOut").ValueInt = 0;
                    // Änderungen im Cache speichern
                    arg.Variables.GetVariable("PppIdleTimeOut").SetOfflineChanged();
                }
            }

			// With VV checked, there are three cases: no WebVV MB but a free one (take the first
			// free MB and build it), an existing WebVV MB (rebuild it only if its type differs
			// from the combo), or neither (nothing is built).
			if( checkBoxVV.Checked )
			{
                if (webvvMbList.Length == 0)
                {
                    // es ist kein MB für WEBVV vorhanden => einen freien finden und setzen
                    if (freeMbList.Length > 0)
                    {
                        // das erste freie nehmen
                        newNumMb = freeMbList[0];

                        // setzt die Belegung für das entsprechende Kommunikations-Segment
                        ByteArray segments = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
                        // MB numbers start at 1 while bit indices start at 0, so MB 3 sets bit 2
                        // of the MbList byte string, which is then written back as a string.
                        segments.SetBit(newNumMb - 1, true); // setze Bit entspr. MB-Nummer
                        arg.Variables.GetVariable("MbList").ValueStr = segments.StringValue;
                        arg.Variables.GetVariable("MbList").SetOfflineChanged();

                        // baut das Kommunikations-Segemnt
                        if (listEx(comboBoxValTime) == 1)
                            blkBuilder.CreateBlock(newNumMb, new BlockDefMBTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);
                        else
                            blkBuilder.CreateBlock(newNumMb, new BlockDefMBValueTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);

                        // setzt die Datei-Art auf Web-VV
                        if (method.IsCompatibleVersion("V", arg.Variables))
                            arg.Variables.GetVariable("MbFileType", "MB", newNumMb).ValueInt = 61;
                        else
                            arg.Variables.GetVariable("MbFileType", "MB", newNumMb).ValueInt = 40;

                        // Änderungen im Cache speichern
                        arg.Variables.GetVariable("MbFileType", "MB", newNumMb).SetOfflineChanged();

                    }
                }
                else
                {
                    // im Geräte ist das Segment schon eingetragen => prüfen ob es für WebVV eingetragen ist
                    newNumMb = webvvMbList[0];
                    
                    // Example: the stored MbType is 4 and the combo shows item 1. The values
                    // differ, so the block is rebuilt with BlockDefMBTimeIntervall and the file
                    // type is set again. With equal values the segment is left alone.
                    if (arg.Variables.GetVariable("MbType", "MB", newNumMb).ValueInt != listEx(comboBoxValTime))
                    {
                        // setzt den Typ neu
                        if (listEx(comboBoxValTime) == 1)
                            blkBuilder.CreateBlock(newNumMb, new BlockDefMBTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);
                        else
                            blkBuilder.CreateBlock(newNumMb, new BlockDefMBValueTimeIntervall(), InstanceVariables.InstanceDataStatusTypes.validModified);

                        // setzt die Datei-Art auf Web-VV
                        if (method.IsCompatibleVersion("V", arg.Variables))
                            arg.Variables.GetVariable("MbFileType", "MB", newNumMb).ValueInt = 61;
                        else
                            arg.Variables.GetVariable("MbFileType", "MB", newNumMb).ValueInt = 40;
                        
                        // Änderungen im Cache speichern
                        arg.Variables.GetVariable("MbFileType", "MB", newNumMb).SetOfflineChanged();
                    }
                }

                // setzt den Index in der NavBase, falls nächste Seite schon bestückt wird
                (navigator as SetupMet391Navigator).WebVVMb = newNumMb;
			}
            else
            {
                // löscht das WEBVV-Segment falls es vorhande ist
                if (webvvMbList.Length > 0)
                {
                    // Only the first WebVV MB is cleared: it is rebuilt from BlockDefMB(0, 0) and
                    // its MbType is set to 0, which takes it out of the WebVV list.
                    newNumMb = webvvMbList[0];
                    blkBuilder.CreateBlock(newNumMb, new BlockDefMB(0, 0));
                    arg.Variables.GetVariable("MbType", "MB", newNumMb).ValueInt = 0;
                    arg.Variables.GetVariable("MbType", "MB", newNumMb).SetOfflineChanged();
                }
            }

			// MAILVV
			if( checkBoxMail.Checked )
			{
			}
			else // testen, ob MAIL eingetragen und dann löschen
			{
                // Starts with the ten account and server variable names that all mail MBs share;
                // the loop below appends two per-MB names for each mail MB.
                ArrayList keys = new ArrayList();
				keys.Add("MailAccountAddress");
                keys.Add("MailAccountName");
                keys.Add("MailAccountResponseAddress");
                keys.Add("MailServerAuthFlag");
                keys.Add("MailServerAuthPassword");
                keys.Add("MailServerAuthUsername");
                keys.Add("MailServerPassword");
                keys.Add("MailServerPop3");
                keys.Add("MailServerSmtp");
                keys.Add("MailServerUsername");
				// MAIL-Variablen und MB-Varianblen löschen
				for( int i = 0; i < mailMbList.Length; i++ )
				{
					// Each mail MB is cleared the same way as the WebVV one: an empty block and
					// MbType 0.
					blkBuilder.CreateBlock(mailMbList[i], new BlockDefMB(0, 0));
					arg.Variables.GetVariable("MbType", "MB", mailMbList[i]).ValueInt = 0;
					arg.Variables.GetVariable("MbType", "MB", mailMbList[i]).SetOfflineChanged();
                    // Per-MB names are built by appending the MB number, so MB 2 adds
                    // "MailAddress2" and "MailSubject2".
                    keys.Add( "MailAddress" + mailMbList[i].ToString() );
                    keys.Add( "MailSubject" + mailMbList[i].ToString() );
				}
                // alle Var leeren
                for (int i = 0; i < keys.Count; i++)
                {
                    // Missing variables are skipped, so a key with no matching variable causes no
                    // change.
                    InstanceVariable v = arg.Variables.GetVariable((string)keys[i]);
                    if (v != null)
                    {
                        v.ValueStr = "";
                        v.SetOfflineChanged();
                    }
                }
			}

			// SMS
			if( !checkBoxSMS.Checked )
			{
                // Unchecking SMS puts SmsModem back to 1 and empties the number and provider.
                // initPage reads an empty SmsNumber as SMS being off.
                arg.Variables.GetVariable("SmsModem").ValueInt = 1;
                arg.Variables.GetVariable("SmsModem").SetOfflineChanged();
				arg.Variables.GetVariable("SmsNumber").ValueStr = "";
				arg.Variables.GetVariable("SmsNumber").SetOfflineChanged();
				arg.Variables.GetVariable("SmsProviderSel").ValueStr = "";
				arg.Variables.GetVariable("SmsProviderSel").SetOfflineChanged();
				// SMS-MB löschen
				for( int i = 0; i < smsMbList.Length; i++ )
				{
					// Removes every SMS MB, unlike the WebVV branch, which clears only the first
					// one.
					blkBuilder.CreateBlock(smsMbList[i], new BlockDefMB(0, 0));
					arg.Variables.GetVariable("MbType", "MB", smsMbList[i]).ValueInt = 0;
					arg.Variables.GetVariable("MbType", "MB", smsMbList[i]).SetOfflineChanged();
				}
			}

            // Auswahl im Navigator merken, damit er kein WebVV vergisst
            (navigator as SetupMet391Navigator).MailChecked = checkBoxMail.Checked;
            (navigator as SetupMet391Navigator).WebVvChecked = checkBoxVV.Checked;
            (navigator as SetupMet391Navigator).SmsChecked = checkBoxSMS.Checked;

			// From here on, checkbox changes update the warnings again.
			initFlag = false;

			return bRetVal;
		}
		/// <summary>
		/// Performs general initializations for this page.
		/// </summary>
		/// <returns>true if no error otherwise false.</returns>
		protected override bool initPage()
		{
			// Minimumgröße festlegen
			this.minimumSize = new Size(592, 420);
			
			// The method object is chosen by the context's function namespace and cast to
			// MetScanPrMethods, because its RS-232 test, version checks and MB type texts are used
			// below.
			MetScanPrMethods method = (MetScanPrMethods)MetScanPrMethods.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			panelHeader.Visible = true;
			this.labelHeader.Text = arg.Dictionary.Text("jdoe_sId_109");
			// The picture path is resolved relative to the DTM path from the context.
			pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET391_Datenversand.png");

            int[] webvvMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.webVV);
			
            // Setzt Texte
            checkBoxMail.Text = arg.Dictionary.Text("jdoe_sId_113");
            checkBoxVV.Text = arg.Dictionary.Text("jdoe_sId_112");
            checkBoxSMS.Text = arg.Dictionary.Text("jdoe_sId_115");
            sgNote1.Label = arg.Dictionary.Text("jdoe_sId_134");
            this.labelAchtungMail.Text = arg.Dictionary.Text("jdoe_sId_134");
            this.labelAchtungSMS.Text = arg.Dictionary.Text("jdoe_sId_134");

			// Test, ob VV/Mail/SMS eingetragen ist
			checkBoxVV.Checked = (webvvMbList.Length != 0);
            // Mail counts as configured only when MailAccountAddress is non-empty; mail MBs are
            // not consulted here.
            checkBoxMail.Checked = (arg.Variables.GetVariable("MailAccountAddress").ValueStr != "");
            
            // immer ansetzen wie auf der vorletzten Seite beantwortet
            if (method.IsRs232Communication(arg))
            {
                // SMS is offered only on RS-232 links. Otherwise the box is hidden and unchecked,
                // so ValidatePage will clear the SMS settings and SMS MBs.
                checkBoxSMS.Checked = (arg.Variables.GetVariable("SmsNumber").ValueStr != "");
                checkBoxSMS.Visible = true;
            }
            else
            {
                checkBoxSMS.Checked = false;
                checkBoxSMS.Visible = false;
            }

            // baue die Liste mit den Daten-Typ-Auswahlen
            comboBoxValTime.Items.Clear();
            // Type 1 is always offered; type 4 is added only for devices compatible with version
            // "Q". The list is cleared first, so reopening the page never duplicates items.
            addItemEx(comboBoxValTime, method.GetMbTypText(1, arg.Dictionary), 1);
            if (method.IsCompatibleVersion("Q", arg.Variables))
                addItemEx(comboBoxValTime, method.GetMbTypText(4, arg.Dictionary), 4);

            // kein WEBVV gewählt und kein frei MB vorhanden, dann darf die checkbox auch nicht angewählt werden
            if (checkBoxVV.Checked == false)
            {
                // With VV unchecked and no free MB, ValidatePage would have no segment to assign,
                // so the box is disabled and labelVV explains why.
                int[] free = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.notConfigured);
                if (free.Length == 0)
                {
                    checkBoxVV.Enabled = false;
                    labelVV.Visible = true;
                    labelVV.Text = arg.Dictionary.Text("jdoe_sId_114");
                }
                comboBoxValTime.Visible = false;
            }
            else
            {
                // Shows the type stored in the first WebVV MB. If that type is not in the list,
                // for example 4 on a device without "Q" compatibility, type 1 is selected instead.
                comboBoxValTime.Visible = true;
                // den Typ anzeigen
                if (!setListEx(comboBoxValTime, arg.Variables.GetVariable("MbType", "MB", webvvMbList[0]).ValueInt))
                    setListEx(comboBoxValTime, 1);
            }
            // Cleared only after all checkboxes are set, so none of the assignments above raised
            // warnings.
            initFlag = false;

			return true;
		}


		/// <summary>
		/// Hides all three warnings, then shows each one whose box is unchecked while the device
		/// still has MBs for that channel. The data is only removed later, in ValidatePage.
		/// </summary>
		private void checkDeleteItems()
		{
			if( initFlag )
				return;

			MetScanPrMethods method = (MetScanPrMethods)MetScanPrMethods.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            int[] webvvMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.webVV);
            int[] mailMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.mail);
            int[] smsMbList = MetScanPrMethods.ConfiguredMbList(arg, MetScanPrMethods.MbSearchFilter.sms);

            this.sgNote1.Visible = false;
            this.labelAchtungMail.Visible = false;
            this.labelAchtungSMS.Visible = false;

            // The combo is visible only while VV is checked, since the MB type matters only when a
            // WebVV segment is built.
            if (checkBoxVV.Checked == false)
            {
                // Test auf vorhandene Kommunikationsdaten
                if (webvvMbList.Length != 0)
                {
                    // WebVV-Kommunikations-Daten löschen im finish
                    sgNote1.Visible = true;
                }
                comboBoxValTime.Visible = false;
            }
            else
            {
                comboBoxValTime.Visible = true;
                // Selects type 1 when nothing is selected, because listEx in ValidatePage needs a
                // selected item whenever VV is checked.
                if (comboBoxValTime.SelectedIndex == -1)
                    setListEx( comboBoxValTime, 1 );
            }

            if (checkBoxMail.Checked == false)
            {
                // Test auf vorhandenes Mail-Segment
                if (mailMbList.Length != 0)
                {
                    // Mail-Kommunikations-Daten löschen im finish
                    labelAchtungMail.Visible = true;
                }
            }

            if (checkBoxSMS.Checked == false)
            {
                // Test auf vorhandenes SMS-Segment
                if (smsMbList.Length != 0)
                {
                    // SMS-Kommunikations-Daten löschen im finish
                    labelAchtungSMS.Visible = true;
                }
            }


		}

		/// <summary>
		/// All three checkboxes route to checkDeleteItems, so each toggle re-evaluates every
		/// warning, not just the one for the box that changed.
		/// </summary>
		private void checkBoxVV_CheckedChanged(object sender, System.EventArgs e)
		{
            checkDeleteItems();
		}

		private void checkBoxMail_CheckedChanged(object sender, System.EventArgs e)
		{
			checkDeleteItems();
		}

		private void checkBoxSMS_CheckedChanged(object sender, System.EventArgs e)
		{
			checkDeleteItems();
		}

		private void Setup391MailSel_Resize(object sender, System.EventArgs e)
		{
			// The left edge comes from the second tab stop for the embedded control width plus the
			// page margin, so the controls line up with the columns of other pages.
			int widthControl = SpecialPage.EmbeddedControlWidth(this.Width);
			int posEdit = sgBaseControl.GetTabPositions(widthControl, 24)[1] + SpecialPage.FieldsMarginLeft;

			checkBoxVV.Left = posEdit;
			checkBoxMail.Left = posEdit;
			checkBoxSMS.Left = posEdit;
			labelVV.Left = posEdit;
            // The combo is indented 16 pixels under the VV checkbox.
            comboBoxValTime.Left = posEdit+16;

            // The warnings sit 264 pixels right of the checkboxes, roughly past their 240-pixel
            // width.
            sgNote1.Left = posEdit + 264;
            labelAchtungMail.Left = posEdit + 264;
            labelAchtungSMS.Left = posEdit + 264;
		}

        /// <summary>
        /// Wraps the numeric value and its display text in a SelctionListItem so the combo shows
        /// the text while the code works with the number.
        /// </summary>
        private void addItemEx(ComboBox lst, String label, int val)
        {
            SelctionListItem item = new SelctionListItem(val, label);
            lst.Items.Add(item);
        }

        /// <summary>
        /// Selects the first item whose NumValue equals val. Returns false and leaves the selection
        /// unchanged when no item matches.
        /// </summary>
        private bool setListEx(ComboBox lst, int val)
        {
            for (int i = 0; i < lst.Items.Count; i++)
            {
                if ((lst.Items[i] as SelctionListItem).NumValue == val)
                {
                    lst.SelectedIndex = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same as the numeric overload, but matches on the item's Label text.
        /// </summary>
        private bool setListEx(ComboBox lst, string text)
        {
            for (int i = 0; i < lst.Items.Count; i++)
            {
                if ((lst.Items[i] as SelctionListItem).Label == text)
                {
                    lst.SelectedIndex = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs a selected SelctionListItem; initPage and checkDeleteItems select one whenever VV
        /// is checked.
        /// </summary>
        private int listEx(ComboBox lst)
        {
            return (lst.SelectedItem as SelctionListItem).NumValue;
        }
	}
}
