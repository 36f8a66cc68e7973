/*
 * Builds the value-and-label selection lists behind the event-list, network, HART, energy and
 * measuring-point settings, and the post-edit handlers that keep dependent event-list variables
 * consistent. Each list method fills a new SelectionList, taking most labels from arg.Dictionary
 * and a few from literal strings. Entries added through AddExt carry a check function and an
 * argument, and methods that end in FilterVisibleItems(arg.GenerateMaxEnumList) hand the finished
 * list to that filter. The post-edit handlers read MessageListMessageType for the current block,
 * looked up by name, the "MB" group and arg.BlockNo, and write the event, content and file type
 * variables with SetOfflineValue. The values these handlers write, such as content types 2 and 3,
 * are values that ContentTypeList and MessageTypeList offer.
 */
using System;
using System.Collections.Generic;
using System.Collections; // BitArray

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// DeviceFunctions
    /// </summary>
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        #region Listen mit Exportfunktion (Funktionaler Bedienaspekt Version 2.0.0)



        /// <summary>
        /// Offers three connection kinds as bit values 1, 4 and 8, so several can be held in one
        /// number; for example 9 = 1 + 8 stands for the first and third entries together. Value 2
        /// is not used.
        /// </summary>
        [DtmFunction("Anzeige der ausgewählten Verbindungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList RadioModuleListEventView(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            // Marks the values as bit flags rather than exclusive choices, which matches the
            // power-of-two values below.
            items.BitEnum = true;
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_160816_085837"))); // GSM
            items.Items.Add(new SelctionListItem("4", "GPS")); // GPS
            items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("EditorA_sId_160830_083830"))); // Internet

            return items;
        }


        /// <summary>
        /// Maps measuring point n to bit value 2^(n-1), so label "15" is 16384 = 2^14, and value 5
        /// = 1 + 4 selects points 1 and 3. The list always has 15 entries; no variable is read to
        /// shorten it.
        /// </summary>
        [DtmFunction("Anzeige der zu übertragenden Messstellen(Ereignisliste")]
        [UsedVariables("MaxMstCount")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbPbAssignmentEventView(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.BitEnum = true;
            items.Items.Add(new SelctionListItem("1", "1")); 
            items.Items.Add(new SelctionListItem("2", "2")); 
            items.Items.Add(new SelctionListItem("4", "3")); 
            items.Items.Add(new SelctionListItem("8", "4")); 
            items.Items.Add(new SelctionListItem("16", "5")); 
            items.Items.Add(new SelctionListItem("32", "6")); 
            items.Items.Add(new SelctionListItem("64", "7")); 
            items.Items.Add(new SelctionListItem("128", "8")); 
            items.Items.Add(new SelctionListItem("256", "9")); 
            items.Items.Add(new SelctionListItem("512", "10")); 
            items.Items.Add(new SelctionListItem("1024", "11")); 
            items.Items.Add(new SelctionListItem("2048", "12")); 
            items.Items.Add(new SelctionListItem("4096", "13")); 
            items.Items.Add(new SelctionListItem("8192", "14")); 
            items.Items.Add(new SelctionListItem("16384", "15")); 

            return items;
        }

        /// <summary>
        /// Lists message type codes with their labels. Codes are not contiguous (0–9, 11, 13,
        /// 20–24, 30, 40–41, 60–64, 100, 110, 224–225, 238, 240–242), and the value, not the
        /// position in the list, is what identifies each type. No entry is gated or filtered.
        /// </summary>
        [DtmFunction("Anzeige des ausgewählten Nachrichtentyps u. Nachrichteninhalts")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbFileTypeEventView(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Datei-Download
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Email Anhang.csv
            items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Email Anhang .excsv (Excel)
            items.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Email Anhang .csv (US)
            items.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // SMS
            items.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Email Fließtext
            items.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // URL-Aufruf
            items.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // SNMP-Trap
            items.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("EditorA_sId_160914_154823"))); // Email (HTML)
            items.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("EditorA_sId_160914_155143"))); // Radiomodul
            items.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("EditorA_sId_160914_155255"))); // TCP/IP - ASCII
            items.Items.Add(new SelctionListItem("21", arg.Dictionary.Text("EditorA_sId_160914_155255"))); // TCP/IP - HEX
            items.Items.Add(new SelctionListItem("22", arg.Dictionary.Text("EditorA_sId_160914_155255"))); // TCP/IP - UTF8
            items.Items.Add(new SelctionListItem("23", arg.Dictionary.Text("EditorA_sId_160914_155255"))); // TCP/IP - Floating point
            items.Items.Add(new SelctionListItem("24", arg.Dictionary.Text("EditorA_sId_160914_155255"))); // TCP/IP - Unsigned integer
            items.Items.Add(new SelctionListItem("100", arg.Dictionary.Text("EditorA_sId_160914_155517"))); // MQTT
            items.Items.Add(new SelctionListItem("224", arg.Dictionary.Text("EditorA_sId_160914_155605"))); // MDE OPC UA
            items.Items.Add(new SelctionListItem("225", arg.Dictionary.Text("EditorA_sId_160914_155655"))); // MDE Modbus/TCP
            items.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("EditorA_sId_160914_155851"))); // MDE/VK Daten
            items.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("EditorA_sId_160914_155939"))); // MDE/VK Objektliste
            items.Items.Add(new SelctionListItem("242", arg.Dictionary.Text("EditorA_sId_160914_160016"))); // MDE Bidirektional
            items.Items.Add(new SelctionListItem("238", arg.Dictionary.Text("EditorA_sId_160914_160142"))); // VDES-Telegramm
            items.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("EditorA_sId_160914_160315"))); // Google Sheets
            items.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("EditorA_sId_160914_160415"))); // EquiTrend
            items.Items.Add(new SelctionListItem("40", arg.Dictionary.Text("EditorA_sId_170421_131539")));  // Probenehmer-Email Anhang .csv
            items.Items.Add(new SelctionListItem("41", arg.Dictionary.Text("editorB_sId_51")));  
            items.Items.Add(new SelctionListItem("30", arg.Dictionary.Text("editorA_sId_826")));  // PClient
            items.Items.Add(new SelctionListItem("60", arg.Dictionary.Text("EditorA_sId_160616_135816")));  // IFDS
            items.Items.Add(new SelctionListItem("61", arg.Dictionary.Text("EditorA_sId_150914_081239")));  // VIS
            items.Items.Add(new SelctionListItem("62", arg.Dictionary.Text("EditorC_sId_171206_160433")));  // Proline (Endress+Hauser)
            items.Items.Add(new SelctionListItem("63", arg.Dictionary.Text("EditorA_sId_160616_135816")));   // IFDS Alarm löschen
            items.Items.Add(new SelctionListItem("64", arg.Dictionary.Text("EditorA_sId_150914_081239")));   // VIS Alarm löschen
            items.Items.Add(new SelctionListItem("110", arg.Dictionary.Text("EditorA_sId_150914_081239")));  // VIS nur unkodierte Meldungen senden
            return items;
        }

        /// <summary>
        /// Gives HART addresses 0 through 15 inclusive, 16 entries, using the integer overload of
        /// SelctionListItem so the value is the number itself and the label is its decimal text.
        /// </summary>
        [DtmFunction("Addressbereich HART Kommunikation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList HartAddressList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            for (int i = 0; i <= 15; i++)
            {
                items.Items.Add(new SelctionListItem(i, i.ToString()));
            }
            return items;
        }

        /// <summary>
        /// Covers the wider range 0 through 63, 64 entries, plus a separate entry with value 255.
        /// Because 255 lies above 63, it can never be mistaken for one of the numbered addresses.
        /// </summary>
        [DtmFunction("Addressbereich HART Kommunikation, Ausgabe für EventListLabels")]
        [UsedVariables("")]
        [DDExportableList]
        public SelectionList HartAddressEventList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            for (int i = 0; i <= 63; i++)
            {
                items.Items.Add(new SelctionListItem(i, i.ToString()));
            }
            items.Items.Add(new SelctionListItem(255, arg.Dictionary.Text("2245")));
            //2245:nicht aktiv
            return items;
        }

        /// <summary>
        /// Value 0 is added with plain Add and carries no check function, unlike values 1 and 2,
        /// which are tied to PowerSavingModeAvailable and CombiOperationAvailable through AddExt.
        /// </summary>
        [DtmFunction("Auswahlliste für die Energieoptionen")]
        [UsedVariables("")]
        [UsedFunctions("PowerSavingModeAvailable")]
        public virtual SelectionList EnergieschemaList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorB_sId_442")));
            items.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_292")), PowerSavingModeAvailable, arg);
            items.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorC_sId_171017_112452")), CombiOperationAvailable, arg);

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Uses values 1 and 2 with the same text keys that EnergieschemaList uses for its values 0
        /// and 1. The same label therefore has a number one higher here, for example the
        /// editorB_sId_442 text is 0 there and 1 here.
        /// </summary>
        [DtmFunction("Auswahlliste für das Energieschema")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList MbPowerSchemeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_442")));
            items.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_292")));

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Two-state list; value 0 uses text key 2245, which HartAddressEventList also uses for its
        /// 255 entry.
        /// </summary>
        [DtmFunction("Auswahlliste für Roaming aktiv/nicht aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList NetRoamingList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2245")));
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6312")));

            return items;
        }

        /// <summary>
        /// Labels are literal strings with no dictionary lookup, so they read the same whatever
        /// language arg.Dictionary serves.
        /// </summary>
        [DtmFunction("Auswahlliste für Verbindungsart GSM/GPRS")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList NetConnectionList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("0", "GSM"));
            items.Items.Add(new SelctionListItem("1", "GPRS"));

            return items;
        }

        /// <summary>
        /// Values 0 and 1 get dictionary texts, while 2, 3 and 4 use literal generation names.
        /// </summary>
        [DtmFunction("Auswahlliste für Verbindungsart (ab Version 2.0.0)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList NetConnectionType2xList(DtmMethodArgument arg)
        { 
            var items = new SelectionList();
            items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_160316_080434")));
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("EditorC_sId_201202_144742")));
            items.Items.Add(new SelctionListItem("2", "2G"));
            items.Items.Add(new SelctionListItem("3", "3G"));
            items.Items.Add(new SelctionListItem("4", "4G"));
            return items;
        }

        /// <summary>
        /// The values are not in ascending order: 0 is the combined setting, then 4, 3 and 1 each
        /// select one standard. Values 2 and higher than 4 are not offered.
        /// </summary>
        [DtmFunction("Auswahlliste für Mobilfunkstandard (ab Version 2.0.0)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList MobileRadioStandardList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("0", "LTE, UMTS, GSM"));
            items.Items.Add(new SelctionListItem("4", "LTE"));
            items.Items.Add(new SelctionListItem("3", "UMTS"));
            items.Items.Add(new SelctionListItem("1", "GSM"));

            return items;
        }

        /// <summary>
        /// Values are interval lengths in seconds, as the trailing comments show: 3600 is one hour
        /// and 7200 / 3600 = 2 hours, up to 28800 = 8 hours.
        /// </summary>
        [DtmFunction("Auswahlliste für Messintervall")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList MbIntervalList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("900", arg.Dictionary.Text("EditorA_sId_160914_160959")));    // 900 Sek.
            items.Items.Add(new SelctionListItem("1800", arg.Dictionary.Text("EditorA_sId_160914_161020")));   // 1800 Sek.
            items.Items.Add(new SelctionListItem("3600", arg.Dictionary.Text("editorD_vdsID_567")));   // 1 Stunde
            items.Items.Add(new SelctionListItem("7200", arg.Dictionary.Text("EditorA_sId_160914_161104")));   // 2 Stunden
            items.Items.Add(new SelctionListItem("10800", arg.Dictionary.Text("EditorA_sId_160914_161130")));   // 3 Stunden
            items.Items.Add(new SelctionListItem("21600", arg.Dictionary.Text("EditorA_sId_160914_161145")));   // 6 Stunden
            items.Items.Add(new SelctionListItem("28800", arg.Dictionary.Text("editorD_vdsID_568")));   // 8 Stunden

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Values 0 and 1 are always added; 2 and 3 are added through AddExt with IsNotVisUsed and
        /// IsNotVisUsedService respectively. These four values are the cases handled in
        /// PostEditMessageListMessageType.
        /// </summary>
        [DtmFunction("Ereignisliste: Nachrichtentyp")]
        [UsedVariables("")]
        [UsedFunctions("IsNotVisUsed,IsNotVisUsedService")]
        [DDExportableList]
        public virtual SelectionList MessageTypeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorD_vdsID_53")));  // Setup
            items.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6398"))); // Ereignis-Nachricht
            items.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_150914_081239")), IsNotVisUsed, arg);  // VIS
            items.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_160616_135816")), IsNotVisUsedService, arg); // IFDS

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// When the block's message type is 2 or 3 and IsNotVisUsed returns false, resets the block
        /// to message type 0, event type 1, content type 0 and file type 0. For any other message
        /// type, or when IsNotVisUsed returns true, nothing is written.
        /// </summary>
        [DtmFunction("Post-Edit Nachrichtentyp")]
        [UsedVariables("MbFileType")]
        [UsedFunctions("")]
        public void PostEditMbPowerScheme(DtmMethodArgument arg)
        {
            // The variable is looked up twice, once per comparison; both reads use the same name,
            // group and block number.
            if (((arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 2) ||
               (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt == 3)))
            {
                if (!IsNotVisUsed(arg))
                {
                    // All four writes target the same block as the check above, and the values are
                    // cast to ulong to select that SetOfflineValue overload.
                    arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).SetOfflineValue((ulong)0);
                    arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).SetOfflineValue((ulong)0);
                    arg.Variables.GetVariable("MessageListEventType", "MB", arg.BlockNo).SetOfflineValue((ulong)1);
                    arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).SetOfflineValue((ulong)0);
                }
            }

        }

        /// <summary>
        /// Derives the content type from the message type and always resets the event type to 1.
        /// Example: message type 2 gives content type 2 and event type 1, while message type 0 or 1
        /// gives content type 0.
        /// </summary>
        [DtmFunction("Post-Edit Nachrichtentyp")]
        [UsedVariables("MessageListMessageType,MessagetListContentType,MessageListEventType")]
        [UsedFunctions("")]
        public void PostEditMessageListMessageType(DtmMethodArgument arg)
        {

            // Starts at 0, so a message type outside 0–3 matches no case and still writes content
            // type 0.
            int contentType = 0;// MessageListContentType = 'Measured data', 'Status data'

            switch (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt)
            {

                case 0: // 0 = 'Setup (predefined)'
                case 1: // 1 = 'Event message (transmitted in individual messages, flare stack-compatible)'
                    contentType = 0;

                    break;

                case 2: // 2 = 'Message for visualization VIS (UDP flare stack compatible, one block per message)'
                    contentType = 2;
                    break;

                case 3: // 3 = 'Alarm message to inspection route management IFDS (maximum 10 messages)'
                    contentType = 3;
                    break;

            }

            // Written unconditionally after the switch, so every change of message type sets the
            // event type to 1, even if it held another value before.
            arg.Variables.GetVariable("MessageListEventType", "MB", arg.BlockNo).SetOfflineValue((ulong)1);
            arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).SetOfflineValue(contentType);


        }

        /// <summary>
        /// Value 1 is added with no check function, while 4, 2 and 3 are each tied to their own
        /// visibility function. Each label comes from GetMbTypText with the same number as the
        /// item's value.
        /// </summary>
        [DtmFunction("Ereignisliste: Ereignistyp")]
        [UsedVariables("")]
        [UsedFunctions("GetMbTypText,EventTypeValueTimeVisible,EventTypeValueMeasValueVisible,EventTypeValueStatusVisible")]
        [DDExportableList]
        public virtual SelectionList EventTypeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem(1, GetMbTypText(1, arg.Dictionary)));                             // "speziell" 1 = 'Message is transmittedimmediately'
            items.Items.AddExt(new SelctionListItem(4, GetMbTypText(4, arg.Dictionary)), EventTypeValueTimeVisible, arg);   // "zeit"     0 = 'Measured value transmission controlled by time (period)' 
            items.Items.AddExt(new SelctionListItem(2, GetMbTypText(2, arg.Dictionary)), EventTypeValueMeasValueVisible, arg);        // "messwert" 0 = 'Measured value transmission controlled by limit violation ( >... or <...)'
            items.Items.AddExt(new SelctionListItem(3, GetMbTypText(3, arg.Dictionary)), EventTypeValueStatusVisible, arg);       // "messwert" 1 = 'Measured value transmission controlled by limit violation (value is equal)'


            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Unlike PostEditMessageListMessageType, this leaves the content type unchanged for
        /// message types 0 and 1, and for any value outside 0–3. It only forces content type 2 or 3
        /// when the message type is 2 or 3.
        /// </summary>
        [DtmFunction("Post-Edit Ereignistyp")]
        [UsedVariables("MessageListMessageType,MessagetListContentType")]
        [UsedFunctions("")]
        public void PostEditMessageListEventType(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt)
            {
                case 0: // 0 = 'Setup (predefined)'
                case 1: // 1 = 'Event message (transmitted in individual messages, flare stack-compatible)'
                    break;

                case 2: // 2 = 'Message for visualization VIS (UDP flare stack compatible, one block per message)'
                    arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).SetOfflineValue((ulong)2);
                    break;

                case 3: // 3 = 'Alarm message to inspection route management IFDS (maximum 10 messages)'
                    arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).SetOfflineValue((ulong)3);

                    break;

            }

        }



        /// <summary>
        /// Passes the block number returned by AccuStateVisAvailable to SetNewVisAccuMbBlock, with
        /// true when MbSendingAccuState is nonzero and false when it is zero. This
        /// MbSendingAccuState lookup passes only the variable name, without the "MB" group or a
        /// block number.
        /// </summary>
        [DtmFunction("Post-Edit Akku-/Batteriestatus versenden für VIS aktivieren")]
        [UsedVariables("MbSendingAccuState")]
        [UsedFunctions("SetNewVisAccuMbBlock,AccuStateVisAvailable")]
        public void PostEditMbSendingAccuState(DtmMethodArgument arg)
        {
            // Quelle = 'OPTIONAL: SETUP AND MEASURING POINT STATISTICS BLOCKS':
            int MbSourceBlockAccuState = AccuStateVisAvailable(arg);
            if (arg.Variables.GetVariable("MbSendingAccuState").ValueInt != 0) MbSourceBlockAccuState = SetNewVisAccuMbBlock(arg, MbSourceBlockAccuState, true);
            else SetNewVisAccuMbBlock(arg, MbSourceBlockAccuState, false);
        }


        /// <summary>
        /// Calls SetNewStandardAccuMbBlock for the current block only when IsAccuStateMb returns
        /// true for it; otherwise nothing happens.
        /// </summary>
        [DtmFunction("Für das Versenden des Akku-/Batteriestatus müssen einige Parameter umgestellt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsAccuStateMb,SetNewStandardAccuMbBlock")]
        public void PostEditMbSourceBlockAccuState(DtmMethodArgument arg)
        {
            if (IsAccuStateMb(arg)) SetNewStandardAccuMbBlock(arg, arg.BlockNo);
        }


        /// <summary>
        /// Content types 0 to 3 each have their own visibility function, while all entries 4 to 11
        /// share ContentTypeLogFilesVisible, so those eight appear or disappear together. Entry 11
        /// is added before entry 10; values 2 and 3 are the content types that the post-edit
        /// handlers write.
        /// </summary>
        [DtmFunction("Ereignisliste: Nachrichteninhalt")]
        [UsedVariables("")]
        [UsedFunctions("ContentTypeMeasuredValueVisible,ContentTypeStatusVisible,ContentTypeVisUncodedVisible,ContentTypeVisVisible,ContentTypeLogFilesVisible")]
        [DDExportableList]
        public virtual SelectionList ContentTypeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("38")), ContentTypeMeasuredValueVisible, arg);          // "Messwert" - 0 = 'Measured data'
            items.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("3854")), ContentTypeStatusVisible, arg);                                      // "Status"   - 1 = 'Status data'
            items.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("EditorA_sId_150914_081239")), ContentTypeVisVisible, arg);                   // "VIS-Nachricht (verschlüsselt)" - 2 = 'Message for VIS (encrypted)'
            items.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_160616_135816")), ContentTypeVisUncodedVisible, arg);              // "VIS-Nachricht (unverschlüsselt)" -  3 = 'Message for VIS (unencrypted)'
            items.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("6454")), ContentTypeLogFilesVisible, arg);                            // "Systemlogdateien" - 4 = 'System log files'
            items.Items.AddExt(new SelctionListItem(5, "Debug.log"), ContentTypeLogFilesVisible, arg);                                                   //  5 = 'System log files'
            items.Items.AddExt(new SelctionListItem(6, "Modem.log"), ContentTypeLogFilesVisible, arg);                                                   // 6 = 'System log files'
            items.Items.AddExt(new SelctionListItem(7, "WEB-VV.log"), ContentTypeLogFilesVisible, arg);                                                  // 7 = 'System log files'
            items.Items.AddExt(new SelctionListItem(8, "SMTP.log"), ContentTypeLogFilesVisible, arg);                                                    // 8 = 'System log files'
            items.Items.AddExt(new SelctionListItem(9, "POP.log"), ContentTypeLogFilesVisible, arg);                                                     // 9 = 'System log files'
            items.Items.AddExt(new SelctionListItem(11, arg.Dictionary.Text("editorA_sId_264")), ContentTypeLogFilesVisible, arg);                  // 11 = 'System log files'
            items.Items.AddExt(new SelctionListItem(10, arg.Dictionary.Text("6359")), ContentTypeLogFilesVisible, arg);                                    // "Periodisch" - 10 = 'System log files'

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Returns seven variable names as one comma-separated string with no spaces. A caller must
        /// split on commas to get the individual names.
        /// </summary>
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            return "ChangeCounterEb,ChangeCounterFb,ChangeCounterMb,ChangeCounterSb,ChangeCounterFile1,ChangeCounterFile2,ChangeCounterFile3";
        }

        /// <summary>
        /// Every entry is gated: the first by TriggerModeTimeVisible, the second by
        /// TriggerModeWindowVisible, and the last two share TriggerModeValueVisible.
        /// </summary>
        [DtmFunction("Ereignisliste-Versandzeit: Auslöser für Versand")]
        [UsedVariables("")]
        [UsedFunctions("TriggerModeTimeVisible,TriggerModeValueVisible")]
        [DDExportableList]
        public SelectionList MbModeSelList(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("6303")), TriggerModeTimeVisible, arg);      // Zeit gesteuert
            items.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("6436")), TriggerModeWindowVisible, arg);
            items.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("6305")), TriggerModeValueVisible, arg);      // Messwertgesteuert
            items.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("6306")), TriggerModeValueVisible, arg);      // Messwertgesteuert Autom.
            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Both entries are added without checks but still pass through FilterVisibleItems.
        /// </summary>
        [DtmFunction("Ereignisliste-Messwertspeicher: Daten versenden als")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbMeasuredModeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("EditorA_sId_160816_132019")));    // Einzelwert
            items.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editorB_sId_241")));   // Liste
            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Offers file type values 0, 1, 3, 5 and 7. Their labels come from GetMbFileTypeText
        /// called with the same number, so each label matches its value.
        /// </summary>
        [DtmFunction("Ereignisliste-Format E-Mail: Daten versenden als")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbFormatTypeList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            items.Items.Add(new SelctionListItem(0, GetMbFileTypeText(0, arg)));   // Datei-Download
            items.Items.Add(new SelctionListItem(1, GetMbFileTypeText(1, arg)));    // .CSV
            items.Items.Add(new SelctionListItem(3, GetMbFileTypeText(3, arg)));
            items.Items.Add(new SelctionListItem(5, GetMbFileTypeText(5, arg)));   // Fließtext
            items.Items.Add(new SelctionListItem(7, GetMbFileTypeText(7, arg)));   // SNMP-Trap

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Value and label are the separator character itself, so the stored value is that
        /// character rather than a numeric code.
        /// </summary>
        [DtmFunction("Ereignisliste-Format E-Mail: Dezimaltrennzeichen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbSeparatorDpList(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.Items.Add(new SelctionListItem(",", ","));
            items.Items.Add(new SelctionListItem(".", "."));
            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// The tab choice is stored as the three-letter text "TAB" rather than a tab character; the
        /// other two entries store the character itself.
        /// </summary>
        [DtmFunction("Ereignisliste-Format E-Mail: Listentrennzeichen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbSeparatorFieldList(DtmMethodArgument arg)
        {
            var items = new SelectionList();
            items.Items.Add(new SelctionListItem("TAB", "TAB"));    // tabulator
            items.Items.Add(new SelctionListItem(";", ";"));
            items.Items.Add(new SelctionListItem(",", ","));
            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// When MbSourceBlockMstVisible allows it, adds one entry per active measuring point,
        /// numbered 1 to MaxMstCount. Value 16 is then added when BatteryAvailable returns true.
        /// Example: MaxMstCount 3 with points 1 and 3 active gives values 1 and 3, plus 16 when a
        /// battery is available.
        /// </summary>
        [DtmFunction("Ereignisliste-Messwertgesteuert: Auswahl der Überwachung (aktivierte Messstelle)")]
        [UsedVariables("MaxMstCount")]
        [UsedFunctions("IsMstActive")]
        public SelectionList MbSourceBlockList(DtmMethodArgument arg)
        {
            var items = new SelectionList();

            if (MbSourceBlockMstVisible(arg))
            {
                // MaxMstCount is read again for each loop test. A value of 0 or less means the
                // loop does not run, so no measuring points are listed.
                for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
                {
                    // Builds a separate argument with block number i, so IsMstActive checks
                    // measuring point i rather than the block being edited.
                    DtmMethodArgument mstArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                    if (IsMstActive(mstArg))
                    {
                        // The point number is passed into text 7142 so each label names its point.
                        // The same per-point argument is attached through AddExt for use by the
                        // later filtering.
                        items.Items.AddExt(new SelctionListItem(i, arg.Dictionary.Text("7142", i.ToString())), IsMstActive, mstArg);
                    }
                }
            }

            // Added with plain Add and after the loop, so this entry carries no check function and
            // comes last.
            if (BatteryAvailable(arg)) items.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("EditorC_sId_171019_152623")));   // Messgerät Accustate

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        /// <summary>
        /// Each entry is labeled by MeasValueTypeText with its own code. Codes 10, 1, 2 and 3 share
        /// MsgEbValue_0Visible, while codes 11 to 14 each have their own visibility function (7, 4,
        /// 5 and 6).
        /// </summary>
        [DtmFunction("Ereignisliste-Messwertgesteuert: Auswahl der Überwachung (aktivierte Messwerte)")]
        [UsedVariables("")]
        [UsedFunctions("MsgEbValue_0Visible,MsgEbValue_7Visible,MsgEbValue_4Visible,MsgEbValue_5Visible,MsgEbValue_6Visible")]
        [DDExportableList]
        public SelectionList MbValueSelList(DtmMethodArgument arg)
        {
            // Local constants give the codes for the value kinds; 10 and 11–14 sit apart from 1–3,
            // so the numbers are codes, not positions in the list.
            int cPv = 10;
            int cSv = 1;
            int cTv = 2;
            int cQv = 3;
            int cAiMV1 = 11;
            int cAiMV2 = 12;
            int cAiMV3 = 13;
            int cAiMV4 = 14;

            var items = new SelectionList();

            items.Items.AddExt(new SelctionListItem(cPv, MeasValueTypeText(cPv, arg.Dictionary)), MsgEbValue_0Visible, arg);
            items.Items.AddExt(new SelctionListItem(cSv, MeasValueTypeText(cSv, arg.Dictionary)), MsgEbValue_0Visible, arg);
            items.Items.AddExt(new SelctionListItem(cTv, MeasValueTypeText(cTv, arg.Dictionary)), MsgEbValue_0Visible, arg);
            items.Items.AddExt(new SelctionListItem(cQv, MeasValueTypeText(cQv, arg.Dictionary)), MsgEbValue_0Visible, arg);
            items.Items.AddExt(new SelctionListItem(cAiMV1, MeasValueTypeText(cAiMV1, arg.Dictionary)), MsgEbValue_7Visible, arg);
            items.Items.AddExt(new SelctionListItem(cAiMV2, MeasValueTypeText(cAiMV2, arg.Dictionary)), MsgEbValue_4Visible, arg);
            items.Items.AddExt(new SelctionListItem(cAiMV3, MeasValueTypeText(cAiMV3, arg.Dictionary)), MsgEbValue_5Visible, arg);
            items.Items.AddExt(new SelctionListItem(cAiMV4, MeasValueTypeText(cAiMV4, arg.Dictionary)), MsgEbValue_6Visible, arg);

            return items.FilterVisibleItems(arg.GenerateMaxEnumList);
        }





        #endregion
    }
}
