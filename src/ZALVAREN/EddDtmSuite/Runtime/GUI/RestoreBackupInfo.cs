using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{    
    /// <summary>
    /// Die Auswahl der Backup Datei und deren Vergleich
    /// </summary>
    public partial class RestoreBackupInfo : AssistentPageBase
    {
        /// <summary>
        /// Set only by initPage from the import check and the lock/service-mode checks;
        /// ValidatePage refuses to import while it is false.
        /// </summary>
        bool isOk;         // Bestätigung ob die Prüfung, und der Import der Geräteparameter erfolgt ist

        #region Wizard Methoden

        /// <summary>
        /// Event wurde angehalten 
        /// </summary>
        /// <returns>True, wenn die Validierung erfolgt ist, andernfalls False</returns>
        public override bool ValidatePage()
        {
            bool isValid = isOk;
            if (!isValid)
            {
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("4418"));   // Geräte Parameter wiederherstellen ist nicht möglich. Bitte klicken Sie auf "Zurück" und wählen Sie einen gültigen Parameter-Backup Datensatz für dieses Gerät aus!
                return isValid;
            }
               
            System.Collections.ArrayList varIds = new ArrayList();   // Liste der zu importierenden Variablennamen aufbauen

            #region Liste der zu importierenden Variableninhalte aufbauen 

            // Only standard and data import build a variable list. Any other selection returns
            // true without importing anything.
            switch (((RestoreBackupAssiNavigator)navigator).ImportSelection)
            {
                // Die einzelnen Auswahlmöglichkeiten: 1= Standardimport, 2= Datenabgleich, 3= Kalibrierabgleich
                // bzw. neu: 1= Standardimport, 2= Datenwiederherstellung, 3= Kalibrierwiederherstellung
                case DtmMethodsBase.ImportMode.restoreBackup:
                case DtmMethodsBase.ImportMode.cloneDevice:

                    // Variablen Liste aufbauen 				
					foreach ( DeviceDescription.Parameter par in arg.ParameterList.Items )
                    {
                        // Parameters with ImportableStates.NotImportable are never imported, in either mode.
                        if (par.ImportOption != DeviceDescription.Parameter.ImportableStates.NotImportable)   // da wollen wir alles rein
                        {
                            // wenn DataEdit = Datenabgleich, dann die hier nicht laden 
                            if (((RestoreBackupAssiNavigator)navigator).ImportSelection == DtmMethodsBase.ImportMode.cloneDevice)
                            {
                                // Bei der Funktion Datenabgleich dürfen einige Parameter nicht überschrieben werden 
                                // Datenliste für den Abgleich von Variablenimport ausschließen
                                if (par.Name == "DeviceTag") continue;
								if (par.Name == "HartLongTag") continue;
			
								if (par.Name == "HartAddress") continue;
                                if (par.Name == "HartMessage") continue;
                                if (par.Name == "HartMessageBin") continue;
                                
								if (par.Name == "PA_PB_DeviceAddress_Data") continue;

								if (par.Name == "PA_FB1_TagDescriptor_Text") continue;
								if (par.Name == "PA_FB2_TagDescriptor_Text") continue;
								if (par.Name == "PA_FB3_TagDescriptor_Text") continue;

								if (par.Name == "LoopCurrentMode") continue;

								if (par.Name == "ModbusDeviceAddresses_ModbusAddress") continue;
                                if (par.Name == "ModbusDeviceAddresses_LevelmasterAddress") continue;
                                    
                                
                                // A parameter that is not in the list above is still imported in
                                // data import mode.
                                varIds.Add(par.Name);
                            }
                            else varIds.Add(par.Name);
                        }

                    }
                    break;

                default:
                    return isValid;
            }
            #endregion 


            // Wenn eine Liste mit Variablen aufgebaut wurde, so ist einen Import ok 
            isValid = varIds.Count > 0;
            if (isValid)
            {
                

                // Die einzelnen Auswahlmöglichkeiten: 1= Standardimport, 2= Datenabgleich, 3= Kalibrierabgleich
                // bzw. neu: 1= Standardimport, 2= Datenwiederherstellung, 3= Kalibrierwiederherstellung
                // Import Standardimport, Datenabgleich aufrufen 
                ((RestoreBackupAssiNavigator)navigator).ImportOptions.ImportModeSelection=((RestoreBackupAssiNavigator)navigator).ImportSelection;
                ((RestoreBackupAssiNavigator)navigator).ImportOptions.ImportVariables=varIds;
				DtmMethodsBase _DtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                _DtmMethodsBase.ImportData(((RestoreBackupAssiNavigator)navigator).ImportData.Data, arg, ((RestoreBackupAssiNavigator)navigator).ImportOptions);   // Variablen und Werte importieren
            }
            else
            {
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("Dev2_sId_527"));   // Es wurden keine Daten zur Datenwiederherstellung ausgewählt
            }

            return isValid;
		}


        /// <summary>
        /// Page wird zum ersten mal angezeigt aufgebaut 
        /// </summary>
        /// <returns>True, ist bei einem Fehler False</returns>
        protected override bool initPage()
        {
            // The wizard uses this as the smallest size for this page.
            minimumSize = new Size(600, 460);
            isOk = false;     // Bestätigung ob die Prüfung, und der Import der Geräteparameter erfolgt ist - erstmal auf False setzen


			// Geräteinformation laden 
			ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            
            // Any other import selection leaves the header and info labels as set by the designer.
            switch (((RestoreBackupAssiNavigator)navigator).ImportSelection)
            {
                // Die einzelnen Auswahlmöglichkeiten: 1= Standardimport, 2= Datenabgleich, 3= Kalibrierabgleich
                // bzw. neu: 1= Standardimport, 2= Datenwiederherstellung, 3= Kalibrierwiederherstellung
                case DtmMethodsBase.ImportMode.restoreBackup:
                    labelPicHdr.Text = arg.Dictionary.Text("dev1_sId_812");   //Standard Parameter wiederherstellen
                    labelPicInfo1.Text = arg.Dictionary.Text("dev3_sId_200818_150732");
                    break;

                case DtmMethodsBase.ImportMode.cloneDevice:
                    labelPicHdr.Text = arg.Dictionary.Text("dev1_sId_813");       //Datenabgleich Parameter wiederherstellen
                    if (sd.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls && sd.Plattform == "P3")
                        labelPicInfo1.Text = arg.Dictionary.Text("dev4_sId_180822_103152");   // P3 nutzt einen anderen Text
                    else
                        labelPicInfo1.Text = arg.Dictionary.Text("dev1_sId_818");
                    break;
            }
         

            lv.Items.Clear();
            lv.Columns[0].Text ="";
            lv.Columns[1].Text = arg.Dictionary.Text("dev3_sId_190910_160058");    // Import Wert
            lv.Columns[2].Text = arg.Dictionary.Text("4555");// aktueller Wert
            lv.Visible = false;   // Ausblenden
            labelInfo.Text="";

            // Called directly with a null EventArgs so the columns and panel width fit before the
            // list is filled; the handler does not read its arguments.
            this.panelEdit_Resize(this, null);	// Breiten der Layouts auf den Parent (Me) anpassen


            // Die Wiederherstellung prüfen ob Daten schlüssig, und migrierbar sind. Prüfung mit Ausgabe der Änderungen 
            DtmMethodsBase _DtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Starts empty, so with no check items the loop adds nothing and the default "all OK"
            // text is shown.
            DtmMethodsBase.ImportCheckItem[] Prop=new DtmMethodsBase.ImportCheckItem[0];
            // isOk comes from the data check here and may be cleared below by the device-state
            // checks.
            isOk = _DtmMethodsBase.CheckImportData(
                this.arg,  
                ((RestoreBackupAssiNavigator)navigator).ImportSelection,
                ((RestoreBackupAssiNavigator)navigator).ImportData.Data,
                ref Prop);                                                      

            // Ausgabe in der Liste 
            lv.Visible = true;
            lv.Items.Clear();

 

            int iconIndex = 0;
            string infoText = arg.Dictionary.Text("dev2_sId_171"); //alles OK
            string textErrMsg = "";
            // alle Storage durchsuchen 
            for (int i = 0; i < Prop.Length ; ++i)
            {

                // Erstmal die ganze Tabelle eines Items füllen 
                ListViewItem Item = new ListViewItem(Prop[i].Label);
                Item.SubItems.Add(Prop[i].ImportValue);
                // The item is added to the list between the two SubItems.Add calls; the column
                // order stays parameter, import value, current value.
                lv.Items.Add(Item);               
                Item.SubItems.Add(Prop[i].CurrentValue);

                // Einfärben und Fehler Ausgeben 
                if (Prop[i].IsRelevant)  // nur Infos mit wichtig 
                {
                    // Es ist ein Fehler 
                    if (Prop[i].Compatibility == DtmMethodsBase.ImportCheckItem.CompatibilityState.error) // nicht kompatibel 
                    {
                        iconIndex = 2;           // Symbol Highlight rot 

                        Item.ForeColor =System.Drawing.Color.Red;
                        // The red icon is set before the migrated check below, and an item has
                        // only one compatibility state, so it is not replaced.
                        Item.ImageIndex = iconIndex;   // Highlight anzeigen - überschreibt bis jetzt wichtig bzw hinweisend 

                        // Message is trimmed before the empty check, so it must not be null; a
                        // blank message falls back to the generic incompatibility text.
                        if (!string.IsNullOrEmpty(Prop[i].Message.Trim()))
                            textErrMsg += Prop[i].Message + "\r\n";    // den Message Text zusammensammeln, incompatible hat erste priotät
                        else
                            textErrMsg += arg.Dictionary.Text("dev2_sId_170") + "\r\n";   //Die Geräte oder Geräteparameter sind nicht in dieser DTM-Version kompatibel!


                    }
                    // den einen Hinweisen  
                    if (Prop[i].Compatibility == DtmMethodsBase.ImportCheckItem.CompatibilityState.warning) // migriert
                    {
                        Item.ImageIndex = 1;   // Symbol Highlight bzw Hint 
                        // A migration message is collected only while no incompatibility or
                        // earlier migration was seen. So only the first migration message appears,
                        // and none after an incompatibility.
                        if (iconIndex == 0)  // aber nur wenn es weder war noch vorher ein Highlight gab 
                        {
                            iconIndex = 1;

                            if (!string.IsNullOrEmpty(Prop[i].Message.Trim()))
                                textErrMsg += Prop[i].Message+"\r\n";    // den Message Text zusammensammeln, da Hiweis steht immer bereit 
                        }                           
                    }

                }


            }



            // The lock and service-mode checks run only when no incompatibility was found, so
            // their message is never added on top of incompatibility messages.
            if (iconIndex != 2)  // da ist ein fehler Ergebnis? 
            {

                if (sd.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || sd.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex
                    || sd.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || sd.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2)
                {

                    // On platform P3 a locked application blocks the restore. On other platforms
                    // of these measuring types an active service flag blocks it instead. Either
                    // way isOk is cleared and the icon turns red, so forward navigation is blocked
                    // below.
                    if (arg.Context.Plattform=="P3")
                    {

                        // The application needs to be closed. Close the device DTM with "Apply & Close" or "Cancel" and apply the data again! | Die Applikation muss zu sein. Am Gerät DTM mit "Übernehmen" oder "Abbrechen" schließen und Daten erneut übernehmen!
                        if (arg.Variables.GetVariable("ApplicationLocked").ValueInt != 0)   // denn da ist noch der Part mit der Vorspannung beetroffen, muss am Ende etwas anders aussehen damit dem Nutzer klar ist er sollte Commit & close drücken
                        {
                            isOk = false;
                            iconIndex = 2;
                            textErrMsg += arg.Dictionary.Text("dev1_sId_317") + "\r\n";   
                        }
                    }
                    else
                    {
                        // "The commission is active. Disable "Service flag" first!"
                        if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                        {
                            isOk = false;
                            iconIndex = 2;
                            textErrMsg += arg.Dictionary.Text("dev1_sId_318") + "\r\n";    // Kommissionierung ist aktiv. Bitte zuerst den Schalter 'Kommissionierung' deaktivieren!
                        }
                    }


                }
            }


            // Ausgeben 
            if (string.IsNullOrEmpty(textErrMsg.Trim()))
                labelInfo.Text = infoText;    // bei keinem Fehler den Standart Information-Text
            else
                labelInfo.Text = textErrMsg.Trim();      // Text der gesammelt wurde 



            // Status Icon setzen wenn Symbol, falsch auch den Next Button auf diabble 
            pictureBoxState.Visible = true;
            // iconIndex is 0, 1 or 2 and picks the image from imageList1, which holds three
            // entries; 2 is the worst state seen, and a migrated item never lowers it back to 1.
            pictureBoxState.Image = imageList1.Images[iconIndex]; // Bild laden und setzen 
            ((RestoreBackupAssiNavigator)navigator).BlockStepForward = !isOk;    // ist die Prüfung ok, keine Sperre

            // Always true, even when the check fails; the failure is reported through isOk, the
            // icon and BlockStepForward, not through the return value.
            return true;
        }
        #endregion


        #region Events

        /// <summary>
        /// Die Resize-Methode der Edit-Komponente
        /// </summary>
        private void panelEdit_Resize(object sender, EventArgs e)
        {
            // Three equal columns, at least 110 wide each; a 570-wide list gives 190 per column,
            // and a list narrower than 330 can need horizontal scrolling.
            int h = (lv.Width / 3);    // Spalten mit gleicher Breite einstellen.....
            if (h < 110) h = 110;
            lv.Columns[0].Width = h;
            lv.Columns[1].Width = h;
            lv.Columns[2].Width = h;


            // The panel takes the parent's client width but never more than FieldsMaxWidth, so
            // every page has the same field width.
            int MaxWidth = panelEdit.Parent.ClientSize.Width;      // das Guse für jede Seite ist nach außen identisch
            if (MaxWidth > PageUc.SpecialPage.FieldsMaxWidth) MaxWidth = PageUc.SpecialPage.FieldsMaxWidth; // auf pt25 bündig
            // Width is set only when it changes, so a matching width causes no extra layout pass.
            if (panelEdit.Width != MaxWidth)
                panelEdit.Width = MaxWidth;
        }



        /// <summary>
        /// Callback für den Seitenrahmen
        /// </summary>
        private void panelEdit_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }

        #endregion
    } // class RestoreBackupInfo
} // ZALVAREN.EddDtmSuite.Runtime.GUI
