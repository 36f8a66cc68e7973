/*
 * Drives the pages of a message assistant. Page hooks prepare and check values, read and write
 * hooks convert stored values between device form and app form, and branch functions pick the page
 * that comes next. Each branch function gets a candidate next page in arg.ValueToCheck and returns
 * true only if that page should follow. Most of them decide from the current block's MbFileType,
 * which MailFileType turns into three flags, together with MbType and MessagetListContentType.
 * Variables are looked up per block in group "MB", except for the block-16 writes in
 * PostPageMessageAssistantMeasuredStorage.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        [DtmFunctionAttribute("Prüfungs- und Übernahmefunktion für Seite Messwertspeicher")]
        [UsedVariables("MbList,MbMeasuredMode")]
        [UsedFunctions("")]
        public bool PostPageMessageAssistantMeasuredStorage(DtmMethodArgument arg)
        {
            // setOn becomes true only when MbMeasuredMode is exactly 1; any other value, such as 0
            // or 2, clears the storage bit below.
            bool setOn = false;
            // Speicher auf Messung in Intervallen einstellen
            if (arg.Variables.GetVariable("MbMeasuredMode").ValueInt == 1)
                setOn = true;

            // Messwertspeicherung in Intervallen
            ByteArray tempBA = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
            // The bit is set or cleared and MbList written back before the interval check, so a
            // later false return leaves the changed list in place.
            tempBA.SetBit(15, setOn);    //Bit 15 ist Messwertableger: 0 ->AUS / 1 ->AN
            arg.Variables.GetVariable("MbList").SetOfflineValue(tempBA.StringValue);

            if (setOn)
            {
                // When CheckStorageIntervallVisible reports true, the localized error text goes to
                // OutParameter and the method returns false before any block-16 default is
                // written.
                if (CheckStorageIntervallVisible(arg))
                {
                    arg.OutParameter = arg.Dictionary.Text("Editor_sId_160803_084111"); //Display timescale error
                    return false;
                }

                // Defaults are written into block 16 whatever arg.BlockNo is. Weekday and
                // assignment are copied from the current block, and the interval from the
                // block-less MbMeasuredInterval. The rest are fixed, giving a window from 00:00:00
                // to 23:59:00.
                int destinationList = 16;
                arg.Variables.GetVariable("MbWeekday", "MB", destinationList).SetOfflineValue(arg.Variables.GetVariable("MbWeekday", "MB", arg.BlockNo).ValueInt);
                arg.Variables.GetVariable("MbPbAssignment", "MB", destinationList).SetOfflineValue(arg.Variables.GetVariable("MbPbAssignment", "MB", arg.BlockNo).ValueStr);
                arg.Variables.GetVariable("MbType", "MB", destinationList).SetOfflineValue("1"); //MesswertspeicherAuftrag" -> Vorbelegung
                arg.Variables.GetVariable("MbModeSel", "MB", destinationList).SetOfflineValue("2"); //Format -> Vorbelegung
                arg.Variables.GetVariable("MbFileType", "MB", destinationList).SetOfflineValue("110"); //Zeitstempel mit einer Nachkommastelle
                arg.Variables.GetVariable("MbStartTimeH", "MB", destinationList).SetOfflineValue("0");
                arg.Variables.GetVariable("MbStartTimeM", "MB", destinationList).SetOfflineValue("0");
                arg.Variables.GetVariable("MbStartTimeS", "MB", destinationList).SetOfflineValue("0");
                arg.Variables.GetVariable("MbStopTimeH", "MB", destinationList).SetOfflineValue("23");
                arg.Variables.GetVariable("MbStopTimeM", "MB", destinationList).SetOfflineValue("59");
                arg.Variables.GetVariable("MbStopTimeS", "MB", destinationList).SetOfflineValue("0");
                arg.Variables.GetVariable("MbInterval", "MB", destinationList).SetOfflineValue(arg.Variables.GetVariable("MbMeasuredInterval").ValueInt);
            }
            // Reached both when storage is switched off and after the defaults have been written.
            return true;
        }
        
        [DtmFunctionAttribute("Float-Wert MbIntervall für Liste in Integer wandeln (nur für App benötigt)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostReadMbIntervall(DtmMethodArgument arg)
        {
            // Block 0 is skipped. Math.Round with zero digits rounds halves to even, so 2.5
            // becomes 2, 3.5 becomes 4 and 2.6 becomes 3.
            if (arg.BlockNo != 0)
                arg.Variables.GetVariable("MbInterval", "MB", arg.BlockNo).ValueInt = (int)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", arg.BlockNo).ValueDbl, 0); //Integer wandeln

            return true;
        }
       
        [DtmFunctionAttribute("Vorbereitung der Assistentenseite Formatierung")]
        [UsedVariables("MbFormatType,MbFileType")]
        [UsedFunctions("")]
        public bool PrePageMessageAssistantFormatSelection(DtmMethodArgument arg)
        {
            // MbFormatType first takes the current block's file type as text; the integer set at
            // the end of the method is then assigned to the same variable.
            arg.Variables.GetVariable("MbFormatType").ValueStr = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueStr;

            int mbFormattype = 0;
            // Each pair of codes maps to its lower, odd member, so 6 gives 5 and 4 gives 3. A code
            // outside 0 to 8 leaves mbFormattype at 0.
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0: mbFormattype = 0; break;
                case 1: case 2: mbFormattype = 1; break;
                case 3: case 4: mbFormattype = 3; break;
                case 5: case 6: mbFormattype = 5; break;
                case 7: case 8: mbFormattype = 7; break;
            }

            arg.Variables.GetVariable("MbFormatType").ValueInt = mbFormattype;
            return true;
        }

        [DtmFunctionAttribute("Prüfungs- und Übernahmefunktion für Seite Formatierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostPageMessageAssistantFormatSelection(DtmMethodArgument arg)
        {
            // Accepts every state of the formatting page without any check.
            return true;
        }

        [DtmFunctionAttribute("Geladener Wert \t in TAB umwandeln (nur für App benötigt)")]
        [UsedVariables("MbSeparatorField")]
        [UsedFunctions("")]
        public bool PostReadMbSeparatorField(DtmMethodArgument arg)
        {
            // Block 0 is left untouched. Only an exact tab or a single space becomes "TAB"; any
            // other separator is kept as read.
            if (arg.BlockNo != 0)
            {
                if (arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == "\t" || arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == " ")
                    arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr = "TAB";
            }
            return true;
        }

        [DtmFunctionAttribute("TAB in \t umwandeln")]
        [UsedVariables("MbSeparatorField")]
        [UsedFunctions("")]
        public string PreWriteMbSeparatorField(DtmMethodArgument arg)
        {
            // Returns the value to write. Only the exact text "TAB" becomes a tab, so a space that
            // was read as "TAB" is written back as a tab.
            if (arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == "TAB")
                return "\t";
            else
                return arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr;
        }

        [DtmFunctionAttribute("Verzweigung nach Start-Seite im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionMessageAssistantTypeSelection(DtmMethodArgument arg)
        {
            bool result = false;
            bool isModeCmdGW = false;

            // If the variable is missing, isModeCmdGW stays false and every page except
            // MessageAssistantSendingTime is allowed.
            InstanceVariable iIsModeCmdGW = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
            if (iIsModeCmdGW != null)
            {
                isModeCmdGW = (iIsModeCmdGW.ValueInt == 111);
            }

            // With file type 111 only MessageAssistantSendingTime returns true. With any other
            // type, every other candidate returns true and that page returns false.
            switch (arg.ValueToCheck)
            {
                case "MessageAssistantSendingTime": result = isModeCmdGW; break;
                default: result = (!isModeCmdGW); break;
            }
            
            return result;
        }

        [DtmFunctionAttribute("Verzweigung nach Adress-Seite im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionMessageAssistantAddressSelection(DtmMethodArgument arg)
        {
            bool result = false;
            bool bCmdGW = false;
            bool bInfoGW = false;
            bool bAieGW = false;
            // MailFileType fills the three flags by reference from the file type. All of them
            // start false, so any flag it does not set stays false.
            MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref bCmdGW, ref bInfoGW, ref bAieGW);

            int iMbType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            int iCType = arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt;

            switch (arg.ValueToCheck)
            {
                // With bCmdGW this page always follows. With bInfoGW it follows for MbType 1, or
                // for MbType 2 or 3 with content type 0. With bAieGW it follows for MbType 1.
                // Example: bInfoGW with MbType 2 and content type 1 gives false here, but true for
                // MessageAssistantMeasuredTrigger.
                case "MessageAssistantFbSelection":
                    {
                        // weiter zu den Messstellen?
                        if
                        // alle bis auf InfoGW/Diagnose: nur dann weiter zu den Messstellen
                        (bCmdGW
                        || (bInfoGW && iMbType == 1)
                        || (bInfoGW && iMbType == 3 && iCType == 0)
                        || (bInfoGW && iMbType == 2 && iCType == 0)
                        )
                            result = true;
                        else if (bAieGW && iMbType == 1) result = true;
                        break;
                    }
                case "MessageAssistantMeasuredTrigger":
                    {
                        // The measured-trigger page follows directly only for bInfoGW with MbType
                        // 2 and content type 1.
                        if (bInfoGW && iMbType == 2) result = (iCType == 1);
                        else result = false;
                        break;
                    }
                case "MessageAssistantMeasuredTriggerVis":
                    {
                        // The VIS trigger page follows for bAieGW only when MbType is 4.
                        if (bAieGW) result = iMbType == 4;
                        else result = false;
                        break;
                    }
                case "SummaryAssist":
                    {
                        // Going straight to the summary needs bInfoGW, MbType 3 and content type
                        // 1. Content type 0 goes through the measuring-point page instead, whose
                        // own SummaryAssist case accepts it.
                        if (bInfoGW && iMbType == 3) result = (iCType == 1);
                        else result = false;
                        break;
                    }
                // Any candidate not named here gets false.
                default: break;
            }

            return result;
        }

        [DtmFunctionAttribute("Verzweigung nach Messstellenauswahl-Seite im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionMessageAssistantFbSelection(DtmMethodArgument arg)
        {
            bool result = false;
            bool bCmdGW = false;
            bool bInfoGW = false;
            bool bAieGW = false;
            MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref bCmdGW, ref bInfoGW, ref bAieGW);

            int iMbType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            int iCType = arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt;


            switch (arg.ValueToCheck)
            {
                // The battery VIS page needs bAieGW, AccuStateVis true, and at least one of the
                // two AccuStateVis counts non-zero.
                case "MessageAssistantMeasuredTriggerAccuVis":
                    {
                        if (bAieGW)
                        {
                            result = ((AccuStateVis(arg) == true) && ((AccuStateVisPossible(arg) != 0) || (AccuStateVisAvailable(arg) != 0)));
                        }
                        break;
                    }
                case "MessageAssistantSendingTime":
                    {
                        if ((bCmdGW && iMbType == 1) || (bInfoGW && iMbType == 1))
                        {
                            result = true;
                        }
                        else if (bAieGW)
                        {
                            // For bAieGW, when the first branch does not apply, this is the exact
                            // opposite of the battery VIS condition above, so only one of those
                            // two pages is offered.
                            if ((AccuStateVis(arg) == true) && ((AccuStateVisPossible(arg) != 0) || (AccuStateVisAvailable(arg) != 0))) result = false;
                            else result = true;
                        }
                        break;
                    }
                // The formatting page follows for bCmdGW or bInfoGW when MbType is 3.
                case "MessageAssistantFormatSelection": { if ((bCmdGW && iMbType == 3) || (bInfoGW && iMbType == 3)) result = true; break; }
                // MbType 2 selects the measured-trigger page whatever the file-type flags are.
                case "MessageAssistantMeasuredTrigger": { if (iMbType == 2) result = true; break; }
                case "SummaryAssist":
                    {
                        // Complements the SummaryAssist case of the address branch: here content
                        // type 0 leads to the summary.
                        if (bInfoGW && iMbType == 3) result = (iCType == 0);
                        else result = false;
                        break;
                    }
                default: break;
            }

            return result;
        }

        [DtmFunctionAttribute("Verzweigung nach Messwertüberwachung-Seite im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionMessageAssistantMeasuredTrigger(DtmMethodArgument arg)
        {
            bool result = false;
            bool bCmdGW = false;
            bool bInfoGW = false;
            bool bAieGW = false;
            MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref bCmdGW, ref bInfoGW, ref bAieGW);

            // The flags are checked in order, so bCmdGW wins over bInfoGW. If neither is set,
            // every candidate gets false.
            if (bCmdGW)
            {
                result = (arg.ValueToCheck == "MessageAssistantFormatSelection");
            }
            else if (bInfoGW)
            {
                result = (arg.ValueToCheck == "SummaryAssist");
            }

            return result;
        }

        [DtmFunctionAttribute("Verzweigung nach Messwertüberwachung-Seite für VIS im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("BatteryAvailable,AccuStateVisPossible,AccuStateVisAvailable")]
        public bool BranchActionMessageAssistantMeasuredTriggerVis(DtmMethodArgument arg)
        {
            bool result = false;

            // Uses BatteryAvailable where the measuring-point branch uses AccuStateVis. Either way
            // exactly one of the two pages is chosen.
            if (BatteryAvailable(arg) && ((AccuStateVisPossible(arg) != 0) || (AccuStateVisAvailable(arg) != 0)))
            {
                result = (arg.ValueToCheck == "MessageAssistantMeasuredTriggerAccuVis");
            }
            else
            {
                result = (arg.ValueToCheck == "MessageAssistantSendingTime");
            }

            return result;
        }

        [DtmFunctionAttribute("Verzweigung nach Zeiteinstellung-Seite im Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool BranchActionMessageAssistantSendingTime(DtmMethodArgument arg)
        {
            bool result = false;
            bool bCmdGW = false;
            bool bInfoGW = false;
            bool bAieGW = false;
            // File type 111 goes straight to the summary without classifying the file type.
            if (IsRestartFileType(arg))
            {
                result = (arg.ValueToCheck == "SummaryAssist");
            }
            else
            {
                MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref bCmdGW, ref bInfoGW, ref bAieGW);

                // bAieGW, or a file type that is no content view, leads to the summary. The
                // exception is bAieGW with MbModeSel 0 and MbType 1, which leads to the
                // measured-storage page.
                if (bAieGW || !IsContentView(arg))
                {
                    if (bAieGW && (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 0) && (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1))  //Format "Unformatiert (Listentext)"
                        result = (arg.ValueToCheck == "MessageAssistantMeasuredStorage");
                    else
                        result = (arg.ValueToCheck == "SummaryAssist");
                }
                else if (bInfoGW)
                {
                    // A content view with bInfoGW ends at the summary; any other content view goes
                    // on to the formatting page.
                    result = (arg.ValueToCheck == "SummaryAssist");
                }
                else
                {
                    result = (arg.ValueToCheck == "MessageAssistantFormatSelection");
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when the block has no MbFileType variable, and true only for the value
        /// 111.
        /// </summary>
        public static bool IsRestartFileType(DtmMethodArgument arg)
        {
            InstanceVariable iFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
            if (iFileType != null && iFileType.ValueInt == 111)
                return true;

            return false;
        }

        private bool IsContentView(DtmMethodArgument arg)
        {
            bool result = false;
            // Only the listed codes count as content views; any other code, such as 10 or 111,
            // gives false.
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0:         //SW
                case 1: case 2: //MW mit/ohne Zeitstempel
                case 3: case 4: //MW-AW mit/ohne Zeitstempel
                case 5: case 6: //MW-Max mit/ohne Zeitstempel
                case 7: case 8: //MW-Min mit/ohne Zeitstempel
                case 9:         //Timer
                case 11:        //LoRa/ LoRa Spektrum Lite/ LoRa Stress/ LoRa OCEM
                case 13:        //EnviroSense Probe/ EnviroSense Room
                case 20: case 21: case 22: case 23: case 24: //6 Arbeitswerte tägliche Statistik
                case 30:        //Kundenspezifisch
                case 40: case 41: //Ausgangssignaldaten als Text/TAB
                case 60: case 61:	//HART Nutzerdaten 0-31/32-47 (Rev.52)
                case 63:        //MDNV-Gerätevariable 1-10
                case 64:        //MDNV-Modell-Version-Revisionsdaten
                    result = true;
                    break;
            }
            return result;
        }
    }
}
