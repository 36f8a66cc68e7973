/*
 * Shows a wizard page where the user picks the file format and the separators for data sent by one
 * message block, and stores the choices in that block's MbFileType, MbSeparatorDp and
 * MbSeparatorField variables. initPage parses the block number from the current step, then
 * initStepFormat fills the controls from those variables. While it runs, a flag keeps the change
 * handlers from writing back. Afterwards each handler writes its control's value to its variable
 * and marks it as changed offline. readFormat merges the chosen base format and the status
 * checkbox into one stored code, and the resize handler lines the controls up on tab positions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class MailFormat : AssistentPageBase
	{
		/// <summary>
		/// Helper that supplies the format texts and the status-option and mobile-device checks
		/// used when filling the controls.
		/// </summary>
		MetScanPrMethods func = new MetScanPrMethods();
		/// <summary>
		/// Block index parsed in initPage; every variable lookup on this page uses it, so the
		/// handlers rely on initPage having run first.
		/// </summary>
		private int mbNo;
		/// <summary>
		/// Stored format codes: 0 means the message only, and 1, 3, 5 and 7 are base formats, each
		/// followed by its variant with a status file (2, 4, 6, 8). 20 and 22 form a separate pair
		/// that the page offers without a status option.
		/// </summary>
		private int mbFileMessageOnly = 0,
					mbFileTXT = 1,
					mbFileTXTandStatus = 2,
					mbFileCSV = 3,
					mbFileCSVandStatus = 4,
					mbFileHTML = 5,
					mbFileHTMLandStatus = 6,
					mbFileXML = 7,
					mbFileXMLandStatus = 8,
					mbFileGTrendCSV = 22,
					mbFileGTrendGND = 20;
		/// <summary>
		/// True only while initStepFormat runs, so that filling the lists and setting Checked does
		/// not trigger handlers that would write the partly loaded state back to the variables.
		/// </summary>
		private bool initControlFlag = false;
		#region Variablen
		#region Variablen Komponenten
		private System.Windows.Forms.Label lblFormat1;
		private System.Windows.Forms.Label lblFormat2;
		private System.Windows.Forms.Label lblFormat3;
		private System.Windows.Forms.Label lblFormat4;
		private System.Windows.Forms.Label lblFormat5;
		private System.Windows.Forms.CheckBox chkFormat;
		private ComboBoxEx lstFormatType;
		private ComboBoxEx lstFormatDZ;
		private ComboBoxEx lstFormatLZ;
		private System.Windows.Forms.PictureBox pictureArea;
		private System.Windows.Forms.Label lblPicInfo;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		#endregion
		#region Konstruktor
		public MailFormat()
		{
			InitializeComponent();
		}
		#endregion

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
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
		#region Initialisiere Komponente
		private void InitializeComponent()
		{
            this.lblFormat1 = new System.Windows.Forms.Label();
            this.lblFormat2 = new System.Windows.Forms.Label();
            this.lblFormat3 = new System.Windows.Forms.Label();
            this.lblFormat4 = new System.Windows.Forms.Label();
            this.lblFormat5 = new System.Windows.Forms.Label();
            this.chkFormat = new System.Windows.Forms.CheckBox();
            this.lstFormatType = new ComboBoxEx();
            this.lstFormatDZ = new ComboBoxEx();
            this.lstFormatLZ = new ComboBoxEx();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            this.panelEdit.Controls.Add(this.lstFormatLZ);
            this.panelEdit.Controls.Add(this.lstFormatDZ);
            this.panelEdit.Controls.Add(this.lstFormatType);
            this.panelEdit.Controls.Add(this.chkFormat);
            this.panelEdit.Controls.Add(this.lblFormat5);
            this.panelEdit.Controls.Add(this.lblFormat4);
            this.panelEdit.Controls.Add(this.lblFormat3);
            this.panelEdit.Controls.Add(this.lblFormat2);
            this.panelEdit.Controls.Add(this.lblFormat1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 264);
            this.panelHeader.Name = "panelHeader";
            this.labelHeader.Name = "labelHeader";
            this.lblHdInfo.Name = "lblHdInfo";
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // lblFormat1
            // 
            this.lblFormat1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFormat1.Location = new System.Drawing.Point(24, 16);
            this.lblFormat1.Name = "lblFormat1";
            this.lblFormat1.Size = new System.Drawing.Size(496, 16);
            this.lblFormat1.TabIndex = 1;
            this.lblFormat1.Text = "BeimVersand...";
            // 
            // lblFormat2
            // 
            this.lblFormat2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFormat2.Location = new System.Drawing.Point(48, 48);
            this.lblFormat2.Name = "lblFormat2";
            this.lblFormat2.Size = new System.Drawing.Size(136, 16);
            this.lblFormat2.TabIndex = 2;
            this.lblFormat2.Text = "Datenversand als";
            // 
            // lblFormat3
            // 
            this.lblFormat3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFormat3.Location = new System.Drawing.Point(24, 96);
            this.lblFormat3.Name = "lblFormat3";
            this.lblFormat3.Size = new System.Drawing.Size(336, 16);
            this.lblFormat3.TabIndex = 3;
            this.lblFormat3.Text = "für Trennzeichen..";
            // 
            // lblFormat4
            // 
            this.lblFormat4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFormat4.Location = new System.Drawing.Point(48, 136);
            this.lblFormat4.Name = "lblFormat4";
            this.lblFormat4.Size = new System.Drawing.Size(152, 16);
            this.lblFormat4.TabIndex = 4;
            this.lblFormat4.Text = "Dezimaltrennzeichen";
            // 
            // lblFormat5
            // 
            this.lblFormat5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFormat5.Location = new System.Drawing.Point(48, 176);
            this.lblFormat5.Name = "lblFormat5";
            this.lblFormat5.Size = new System.Drawing.Size(144, 16);
            this.lblFormat5.TabIndex = 5;
            this.lblFormat5.Text = "Listentrennzeichen";
            // 
            // chkFormat
            // 
            this.chkFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkFormat.Location = new System.Drawing.Point(32, 232);
            this.chkFormat.Name = "chkFormat";
            this.chkFormat.Size = new System.Drawing.Size(488, 16);
            this.chkFormat.TabIndex = 6;
            this.chkFormat.Text = "zusätzlich eine statusdatei...";
            this.chkFormat.CheckedChanged += new System.EventHandler(this.chkFormat_CheckedChanged);
            // 
            // lstFormatType
            // 
            this.lstFormatType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstFormatType.Location = new System.Drawing.Point(200, 48);
            this.lstFormatType.Name = "lstFormatType";
            this.lstFormatType.Size = new System.Drawing.Size(192, 21);
            this.lstFormatType.TabIndex = 7;
            this.lstFormatType.SelectedIndexChanged += new System.EventHandler(this.lstFormatType_SelectedIndexChanged);
            // 
            // lstFormatDZ
            // 
            this.lstFormatDZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstFormatDZ.Location = new System.Drawing.Point(200, 136);
            this.lstFormatDZ.Name = "lstFormatDZ";
            this.lstFormatDZ.Size = new System.Drawing.Size(64, 21);
            this.lstFormatDZ.TabIndex = 8;
            this.lstFormatDZ.SelectedIndexChanged += new System.EventHandler(this.lstFormatDZ_SelectedIndexChanged);
            // 
            // lstFormatLZ
            // 
            this.lstFormatLZ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstFormatLZ.Location = new System.Drawing.Point(200, 176);
            this.lstFormatLZ.Name = "lstFormatLZ";
            this.lstFormatLZ.Size = new System.Drawing.Size(64, 21);
            this.lstFormatLZ.TabIndex = 9;
            this.lstFormatLZ.SelectedIndexChanged += new System.EventHandler(this.lstFormatLZ_SelectedIndexChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 1;
            this.pictureArea.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MailFormat
            // 
            this.Name = "MailFormat";
            this.Size = new System.Drawing.Size(592, 496);
            this.Resize += new System.EventHandler(this.MailFormat_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
		# endregion // Initialisiere Komponente

		#region Page-Methoden
            /// <summary>
            /// Page Validierung 
            /// </summary>
            /// <returns>true: ohne Probleme; false: Validierungsmeldungen ausgegeben</returns>
            public override bool ValidatePage() {
                // The page makes no checks and always reports itself valid.
                return (true);
            }

            /// <summary>
            /// Seite initialisieren
            /// </summary>
            protected override bool initPage()
            {
                minimumSize = new Size(600, 488);
                lblPicInfo.Text = arg.Dictionary.Text("6291");

                // Wizard-Block bestimmen, in dem sie gerade aktiv ist
                mbNo = int.Parse(step.BlockNo);

                // The flag is set around initialisation so that programmatic selection changes are
                // ignored by the handlers.
                initControlFlag = true;
                initStepFormat();
                initControlFlag = false;
                return (true);
            }

            #endregion

            /// <summary>
            /// INITIALISIERUNG
            /// Labels, Positionierung ListViews
            /// </summary>
            private void initStepFormat() {
                lblFormat1.Text = arg.Dictionary.Text("6292");
                lblFormat2.Text = arg.Dictionary.Text("6318");
                lblFormat3.Text = arg.Dictionary.Text("6294");
                lblFormat4.Text = arg.Dictionary.Text("6295");
                lblFormat5.Text = arg.Dictionary.Text("6296");
                chkFormat.Text = arg.Dictionary.Text("6297");

                // The help picture depends on the device type id; any id not matched here gets the
                // default picture.
                if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                    pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Option_Datenversand.png");
                else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" ||
                         DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
                    pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Option_Datenversand.png");
                else
                    pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Option_Datenversand.png");

                // ty starts as the stored code and, in the default branch, is folded to a base
                // code before it selects a list entry.
                int ty = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;
                switch ( ty ) {
                    // For codes 20 and 22 only these two formats are listed and the status
                    // checkbox is hidden; the stored code selects its entry directly.
                    case 20:
                    case 22:
                        chkFormat.Visible = false;
                        lstFormatType.Items.Clear();
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileGTrendGND, arg ), mbFileGTrendGND );
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileGTrendCSV, arg ), mbFileGTrendCSV );
                        lstFormatType.SetListEx( ty );
                    break;

                    default:
                        chkFormat.Visible = true;
                        lstFormatType.Items.Clear();
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileMessageOnly, arg ), mbFileMessageOnly );
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileTXT, arg ), mbFileTXT );
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileCSV, arg ), mbFileCSV );
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileHTML, arg ), mbFileHTML );
                        lstFormatType.AddItemEx( func.GetMbFileTypeText( mbFileXML, arg ), mbFileXML );

                        // With message-only output no file is sent, so the status checkbox is
                        // cleared and disabled.
                        if ( ty == mbFileMessageOnly ) {
                            chkFormat.Checked = false;
                            chkFormat.Enabled = false;
                        } else {
                            chkFormat.Enabled = true;
                        }

                        // The list holds only base codes, so each status variant is folded to its
                        // base; for example, a stored 4 becomes 3 (CSV). Values not matched here
                        // pass through unchanged.
                        switch ( ty ) {
                            case 0:
                                ty = mbFileMessageOnly;
                                break;
                            case 1:
                            case 2:
                                ty = mbFileTXT;
                                break;
                            case 3:
                            case 4:
                                ty = mbFileCSV;
                                break;
                            case 5:
                            case 6:
                                ty = mbFileHTML;
                                break;
                            case 7:
                            case 8:
                                ty = mbFileXML;
                                break;
                        }

                        lstFormatType.SetListEx( ty );

                        // The variable is re-read here instead of using ty, because ty has already
                        // been folded to its base code and has lost the status part.
                        if ( func.IsPlicsMobile( arg ) ) {
                            chkFormat.Checked = false;
                            chkFormat.Visible = false;
                        } else {
                            if ( func.MbFileTypeHasStatusOption( arg.Variables.GetVariable( "MbFileType", "MB", mbNo ).ValueInt ) ) {
                                chkFormat.Checked = true;
                            } else {
                                chkFormat.Checked = false;
                            }
                        }
                    break;
                }

                // Decimal separator choices; SetListEx selects the entry that matches the stored
                // string.
                lstFormatDZ.Items.Clear();
                lstFormatDZ.AddItemEx( ",", 1 );
                lstFormatDZ.AddItemEx( ".", 2 );
                lstFormatDZ.SetListEx( arg.Variables.GetVariable( "MbSeparatorDp", "MB", mbNo).ValueStr ); 

                // A stored tab character appears in the list as the "TAB" entry, so it is
                // translated before selecting; lstFormatLZ_SelectedIndexChanged does the reverse.
                string s = arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr;
                if( arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr == "\t" ) s = "TAB";
        
                lstFormatLZ.Items.Clear();
                lstFormatLZ.AddItemEx( "TAB", 9 );
                lstFormatLZ.AddItemEx( ";", 3 );
                lstFormatLZ.AddItemEx( ",", 1 );
                lstFormatLZ.SetListEx( s ); 

                // Receives the folded code, so the separators are hidden only when the stored code
                // is 20.
                visibleTrennzeichen( ty );
            }

            ///<summary>
            ///Trennzeichen ein-/ausblenden
            ///</summary>
            private void visibleTrennzeichen( int ty ) {
                // Only code 20 hides the separator lists and their labels; every other code, 22
                // included, shows them.
                switch ( ty ) {
                    case 20:
                        lstFormatDZ.Visible = false;
                        lstFormatLZ.Visible = false;
                        lblFormat3.Visible = false;
                        lblFormat4.Visible = false;
                        lblFormat5.Visible = false;
                    break;
                    default:
                        lstFormatDZ.Visible = true;
                        lstFormatLZ.Visible = true;
                        lblFormat3.Visible = true;
                        lblFormat4.Visible = true;
                        lblFormat5.Visible = true;
                    break;
                }
            }

            /// <summary>
            /// Ignored during initialisation; otherwise recomputes the stored code and updates
            /// which separator controls are visible.
            /// </summary>
            private void lstFormatType_SelectedIndexChanged( object sender, EventArgs e ) {
                if ( initControlFlag )
                    return;

                int ty = lstFormatType.ListEx();

                 // Branches on the code stored before this change. For the 20 to 24 range the
                 // checkbox is left as it is, and the new selection is simply stored.
                 switch ( arg.Variables.GetVariable( "MbFileType", "MB", mbNo ).ValueInt ) {
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                        readFormat();
                    break;

                    default:
                        // Choosing message-only clears and disables the checkbox, so readFormat
                        // below stores 0 without a status variant.
                        if ( ty == mbFileMessageOnly ) {
                            chkFormat.Checked = false;
                            chkFormat.Enabled = false;
                        } else {
                            chkFormat.Enabled = true;
                        }

                        readFormat();
                    break;
                }

                // Uses the newly selected code, not the stored one.
                visibleTrennzeichen( ty );
            }

            /// <summary>
            /// Dateiformat übernehmen
            /// </summary>
            private void readFormat() {
                // Combines the list selection with the checkbox. For example, CSV (3) with the box
                // checked stores 4, and unchecked stores 3. Codes 0, 20 and 22 are never changed
                // by the checkbox.
                int ty = lstFormatType.ListEx();
                if ( chkFormat.Checked ) {
                    switch ( ty ) {
                        case 1:
                            ty = mbFileTXTandStatus;
                        break;
                        case 3:
                            ty = mbFileCSVandStatus;
                        break;
                        case 5:
                            ty = mbFileHTMLandStatus;
                        break;
                        case 7:
                            ty = mbFileXMLandStatus;
                        break;
                    }
                } 

                // Writes the combined code and flags the variable as changed offline.
                arg.Variables.GetVariable( "MbFileType", "MB", mbNo ).ValueInt = ty;
                arg.Variables.GetVariable( "MbFileType", "MB", mbNo ).SetOfflineChanged();
            }

            private void lstFormatDZ_SelectedIndexChanged(object sender, EventArgs e) {
                if ( initControlFlag )
                    return;

                // Stores the string form of the selected item, which initStepFormat later matches
                // with SetListEx.
                arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).ValueStr = lstFormatDZ.SelectedItem.ToString();
                arg.Variables.GetVariable("MbSeparatorDp", "MB", mbNo).SetOfflineChanged();
            }

            private void lstFormatLZ_SelectedIndexChanged(object sender, EventArgs e) {
                if ( initControlFlag )
                    return;

                string s = lstFormatLZ.SelectedItem.ToString();
                // The "TAB" entry is saved as a real tab character, matching the translation in
                // initStepFormat.
                if (s == "TAB") {
                    arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr = "\t";
                }else {
                    arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).ValueStr = lstFormatLZ.SelectedItem.ToString();
                }
                arg.Variables.GetVariable("MbSeparatorField", "MB", mbNo).SetOfflineChanged();
            }

            /// <summary>
            /// A change to the status checkbox re-derives the stored code from the current list
            /// selection.
            /// </summary>
            private void chkFormat_CheckedChanged(object sender, EventArgs e) {
                if ( initControlFlag )
                    return;

                readFormat();
            }
            private void MailFormat_Resize( object sender, EventArgs e ) {
                
                // Labels for the main lines go on the first tab column and the detail labels on
                // the second. All three lists sit 152 pixels to the right of the second column.
                int w = SpecialPage.EmbeddedControlWidth( this.Width );
                int pos = sgBaseControl.GetTabPositions( w, 24 )[1] + SpecialPage.FieldsMarginLeft;

                lblFormat1.Left = pos;
                lblFormat3.Left = pos;
                chkFormat.Left = pos;

                pos = sgBaseControl.GetTabPositions( w, 24 )[2] + SpecialPage.FieldsMarginLeft;

                lblFormat2.Left = pos;
                lblFormat4.Left = pos;
                lblFormat5.Left = pos;

                lstFormatType.Left = pos + 152;
                lstFormatDZ.Left = pos + 152;
                lstFormatLZ.Left = pos + 152;
            }
        }
    }
