/*
 * Builds the ordered summary shown for one configured event block, and supplies several small
 * helpers for the same device: a battery-page check, two lock-state queries, a lock-state mapping,
 * a key-storage command string and four selection lists for displaying event-list values. The
 * summary method reads the block's variables through arg.Variables and resolves every label
 * through arg.Dictionary. It appends AssistantSummaryItem rows, captions followed by their value
 * rows, to one list in a fixed order, and copies that list into an array at the end. Which
 * sections appear depends on the block's event type (MbType) and output file type (MbFileType),
 * with the mail flags from the inherited MailFileType in between. The other methods do not depend
 * on the summary or on each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        #region DeviceReports

        /// <summary>
        /// Returns the summary rows for event block arg.BlockNo. The order is: a header caption
        /// unless the block is a restart type, then recipient and subject rows, then one section
        /// chosen by MbType (values 1 to 4), then an optional storage section. After that come the
        /// output caption, the power-scheme row, the device and extension rows, the list of
        /// assigned entries, and the format rows for mail types.
        /// </summary>
        [DtmFunction("Zusammenfassungsseite Ereignis-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public AssistantSummaryItem[] PM2MessageListAssistentSummary(DtmMethodArgument arg)
        {
            // Only block numbers 1 to 15 are accepted. For example, BlockNo 0 or 16 yields null
            // rather than an empty array, so callers must handle null.
            if (arg.BlockNo <= 0 || arg.BlockNo > 15)
                return null;

            // The three mail flags start false and are changed only by MailFileType through ref.
            // bIsRestart is assigned by IsRestartFileType before it is first read.
            bool bIsMail = false, bIsMailWithSubject = false, bIsMailWithoutSubject = false, bIsRestart;

            bIsRestart = IsRestartFileType(arg);

            // Classifies the block's MbFileType into the mail, mail-with-subject and
            // mail-without-subject flags. These flags decide the recipient, CC, threshold, storage
            // and format rows below.
            MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt,
                ref bIsMail, ref bIsMailWithSubject, ref bIsMailWithoutSubject);

            // The untyped list collects rows in display order. It is converted to a typed array
            // only at the very end.
            ArrayList oArrayList = new ArrayList();
            // This first item is added only for non-restart blocks. Otherwise it is simply
            // replaced when oAssItem is reassigned.
            AssistantSummaryItem oAssItem = new AssistantSummaryItem();

            if (!bIsRestart)
            {
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                oAssItem.Label = arg.Dictionary.Text("6272");
                oArrayList.Add(oAssItem);
            }

            // The address is read by name suffix rather than by group and index. For example,
            // block 3 reads "MailAddress3".
            string sEMailAddress = arg.Variables.GetVariable("MailAddress" + arg.BlockNo.ToString()).ValueStr;

            if (bIsMail && !bIsRestart)
            {
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("40"); // Empfänger
                oAssItem.Value = sEMailAddress;
                oArrayList.Add(oAssItem);            

                // From here on sEMailAddress holds the subject text, so the later rows that read
                // it show that text whenever this branch ran.
                sEMailAddress = arg.Variables.GetVariable("MailSubject" + arg.BlockNo.ToString()).ValueStr;
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("6284");  //Betreff
                oAssItem.Value = sEMailAddress;
                oArrayList.Add(oAssItem);
            }

            if(bIsMailWithSubject)
            {
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("29971");  //CC:
                oAssItem.Value = sEMailAddress;
                oArrayList.Add(oAssItem);
            }
            // This branch does not test bIsRestart, so the row is added for restart blocks as
            // well.
            if(bIsMailWithoutSubject)
            {
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("40"); // Empfänger
                oAssItem.Value = sEMailAddress;
                oArrayList.Add(oAssItem);
            }

            // sValue is the scratch text that each section below uses for the value of the row it
            // is building.
            string sValue = sEMailAddress;

            // MbType is re-read for every section, and each value 1 to 4 is tested separately. Of
            // these sections, only the type-1 section also looks at the mail flags.
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1)
            {
                // Aktive Zeitüberwachung 
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                oAssItem.Label = arg.Dictionary.Text("6323");  //Momentanwert
                oArrayList.Add(oAssItem);

                // The time-monitoring text for this block comes from the inherited GetMbZeitText.
                sValue = GetMbZeitText(arg.BlockNo, arg.Variables, arg.Dictionary, true);   // Zeitüberwachung
                // The threshold line is appended only for mail-without-subject types when
                // AccuStateVis is true. AccuStateVisAvailable returns an MB index, and 0 means
                // nothing is appended. For example, a return of 5 appends the label plus MB block
                // 5's MbThreshold, such as "… 20%".
                if (bIsMailWithoutSubject && AccuStateVis(arg))
				{
                    int iAccu = AccuStateVisAvailable(arg);
                    if (iAccu != 0)
                        sValue = sValue + "\n" + arg.Dictionary.Text("SmithJ_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", iAccu).ValueInt.ToString() + "%";

				}
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("6324");  //Wert
                oAssItem.Value = sValue;
                oArrayList.Add(oAssItem);
            }

            // The type-3 section shows only fixed dictionary texts and reads no variable values.
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 3)
            {
                // Max. Kapazität der Sensoren
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                oAssItem.Label = arg.Dictionary.Text("6323");  //Momentanwert
                oArrayList.Add(oAssItem);

                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("6324");  //Wert
                oAssItem.Value = arg.Dictionary.Text("6264");  //Max. Kak
                oArrayList.Add(oAssItem);
            }

            // The type-4 section adds a monitoring-time row, a multi-line list of the selected
            // entries with an optional threshold line, and a minimum-interval row.
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 4)
            {
                // Sensor-Ausfall
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                oAssItem.Label = arg.Dictionary.Text("6323");  //Momentanwert
                oArrayList.Add(oAssItem);

                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("alex_sId_744");  // Überwachung aktiv
                oAssItem.Value = GetMbZeitText(arg.BlockNo, arg.Variables, arg.Dictionary, true);
                oArrayList.Add(oAssItem);

                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                // The label is set now, but Value is filled only after the loop below has built
                // the multi-line text.
                oAssItem.Label = arg.Dictionary.Text("alex_sId_745");  // Überwachung ausgewählt für

                bool bFirst = true;
                sValue = string.Empty;
                // Bit iMst-1 of the block's MbCbAssignment marks index iMst as selected, so index
                // 1 corresponds to bit 0.
                ByteArray oCbActiveList = new ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", arg.BlockNo).ValueStr);
                // Converts each selected entry's CbValueUnit code into the unit text appended
                // after its threshold.
                UnitList ul = new UnitList(2);
                // Indices run from 1 to MaxMstCount inclusive, and the bound is read again on each
                // pass.
                for (int iMst = 1; iMst <= arg.Variables.GetVariable("MaxMstCount").ValueInt; iMst++)
                {
                    if (!oCbActiveList.GetBit(iMst - 1))
                        continue;

                    // bFirst puts newlines only between entries. For example, selected indices 2
                    // and 5 give "label / t2 unit…\nlabel / t5 unit…" with no leading newline.
                    sValue = sValue + (bFirst ? "" : "\n") + arg.Dictionary.Text("alex_sId_757") + " / " + arg.Variables.GetVariable("CbThreshold", "CB", iMst).ValueStr;
                    bFirst = false;
                    int iSelection = arg.Variables.GetVariable("CbValueSel", "CB", iMst).ValueInt;
                    sValue = sValue + " " + ul.Unit(arg.Variables.GetVariable("CbValueUnit", "CB", iMst).ValueInt);

                    // The tag suffix is added only when an FB variable exists for this index,
                    // which keeps the second lookup from reading ValueStr on null.
                    if (arg.Variables.GetVariable("FbTag", "FB", iMst) != null)
                        sValue = sValue + " / " +
                            arg.Dictionary.Text("6123") + " " + iMst.ToString() + ": " +
                            arg.Variables.GetVariable("FbTag", "FB", iMst).ValueStr;
                }
                // The same threshold helper as in the type-1 section, but here it applies without
                // any mail-flag condition. bFirst decides whether a newline separates it from the
                // entry list.
                int iAccu2 = AccuStateVisAvailable(arg);
                if (iAccu2 != 0)
                {
                    sValue = sValue + (bFirst ? "" : "\n") + arg.Dictionary.Text("SmithJ_sId_171026_075056") + " " + arg.Variables.GetVariable("MbThreshold", "MB", iAccu2).ValueInt.ToString() + "%";
                    bFirst = false;                    
                }
                oAssItem.Value = sValue; 

                oArrayList.Add(oAssItem);

                // Integer division by 60 truncates. For example, 150 gives "2 min" and 59 gives "0
                // min".
                sValue = (arg.Variables.GetVariable("MbMinTimeIntervall", "MB", arg.BlockNo).ValueInt / 60).ToString() + " min";
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("alex_sId_746");  // Min. Zeitintervall
                oAssItem.Value = sValue;
                oArrayList.Add(oAssItem);
            }

            // The type-2 section is driven by MbSourceBlock. Source 16 shows only a threshold
            // percentage; any other source shows mode, threshold with unit and tag, plus a
            // hysteresis row.
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 2)
            {
                // Messwertänderung

                string sFormattedValue = string.Empty;
                // p is reused for both parameter lookups, the threshold and then the hysteresis.
                Parameter p;

                int iFbStorageInfo;
                int iMb = arg.BlockNo;
                int iStorageInfo = arg.Variables.GetVariable("MbSourceBlock", "MB", iMb).ValueInt;
                // Source 16 gets a single caption and value row and skips the unit, the tag and
                // the hysteresis.
                if (iStorageInfo == 16)
                {
                    sValue = arg.Dictionary.Text("SmithJ_sId_171103_071137") + " " + arg.Variables.GetVariable("MbThreshold", "MB", iMb).ValueInt.ToString() + "%";
                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                    oAssItem.Label = arg.Dictionary.Text("6313");  //Momentanwert
                    oArrayList.Add(oAssItem);

                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    oAssItem.Label = arg.Dictionary.Text("6314");  //Wert
                    oAssItem.Value = sValue;
                    oArrayList.Add(oAssItem);

                }
                else
                {

                    // The unit depends on both MbValueSel and the source index, and it is rendered
                    // by UnitString in "VVO2" form.
                    string sMbUnit = DtmMethodsBase.UnitString(GetUnitForOutValue(arg.Variables.GetVariable("MbValueSel", "MB", iMb).ValueInt, iStorageInfo, arg.Variables), "VVO2");

                    iFbStorageInfo = ItemNoFromBlockNo(iStorageInfo, "FB", arg.Context.DeviceTypeId);
                    // The mode, threshold and tag line is rebuilt only when an FB tag exists for
                    // the source index.
                    if (arg.Variables.GetVariable("FbTag", "FB", iStorageInfo) != null)
                    {
                        p = arg.ParameterList.Items.GetItemByName("MbThreshold");
                        if (p != null)
                        {
                            // The formatted threshold comes from the parameter definition found in
                            // arg.ParameterList. Without that definition, sFormattedValue keeps
                            // its earlier text.
                            sFormattedValue = DocumentationUtil.FormattedVariableValue("MbThreshold", arg.Context, arg.Variables, p, arg.Dictionary, arg.BlockNo);
                        }

                        // The unit is joined directly to the formatted threshold. For example,
                        // mode "A", threshold "1.50", unit "m" and tag "T1" give "A / 1.50m /
                        // <label>: T1".
                        sValue = GetMbBaText(arg.Variables.GetVariable("MbModeSel", "MB", iMb).ValueInt, 2, iMb, arg.Variables, arg.Dictionary, arg.Context.DeviceTypeId) + " / " +
                            sFormattedValue + sMbUnit + " / " +
                            arg.Dictionary.Text("6123") + ": " + arg.Variables.GetVariable("FbTag", "FB", iStorageInfo).ValueStr;
                    }

                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                    oAssItem.Label = arg.Dictionary.Text("6313");  //Momentanwert
                    oArrayList.Add(oAssItem);

                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    oAssItem.Label = arg.Dictionary.Text("6314");  //Wert
                    oAssItem.Value = sValue;
                    oArrayList.Add(oAssItem);

                    p = arg.ParameterList.Items.GetItemByName("MbHysteresis");
                    if(p != null)
                    {
                        sFormattedValue = DocumentationUtil.FormattedVariableValue("MbHysteresis", arg.Context, arg.Variables, p, arg.Dictionary, arg.BlockNo);
                    }

                    // Hysteresis gets a fixed percent suffix. For example, "5" becomes "5 % ".
                    sValue = sFormattedValue + " % ";

                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    oAssItem.Label = arg.Dictionary.Text("3706");  // Hysterese
                    oAssItem.Value = sValue;
                    oArrayList.Add(oAssItem);
                }
            }


            // The storage section applies only to type-1 blocks with a mail-without-subject file
            // type, and only bit 15 of MbList is tested.
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1 && bIsMailWithoutSubject)
            {
                // Message Liste abfragen
                ByteArray oMbList = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);

                //Prüfen ob Storage Infos im Event ausgewählt wurden
                if (oMbList.GetBit(15))
                {
                    // The storage text is built by the inherited GetMbStorageText with 16 as its
                    // second argument.
                    sValue = GetMbStorageText(arg, 16); //Speicherinformationen

                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                    oAssItem.Label = arg.Dictionary.Text("Alex_sId_160818_085911");    // Zusätzliche EReignisinhalte
                    oArrayList.Add(oAssItem);

                    // Speicherinfos anzeigen
                    oAssItem = new AssistantSummaryItem();
                    oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                    oAssItem.Label = arg.Dictionary.Text("alex_sId_761"); // Speicherinformationen
                    oAssItem.Value = sValue;
                    oArrayList.Add(oAssItem);
                }
            }

            // The output caption is added for every block, whatever its type.
            oAssItem = new AssistantSummaryItem();
            oAssItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            oAssItem.Label = arg.Dictionary.Text("6315");  // Ausgabe
            oArrayList.Add(oAssItem);

            //Stromsparverhalten
            if (arg.Variables.GetVariable("PmContinous").ValueInt == 2)  
            {
                sValue = arg.Dictionary.Text(GetPowerSchemeText(arg));
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("alex_sId_291");  // Stromsparverhalten
                oAssItem.Value = sValue;
                oArrayList.Add(oAssItem);
            }

            // An empty extension suppresses the extension row after the switch.
            string sFileExtension = "";
            // Maps MbFileType to the output-device text and an extension. Any unlisted value, such
            // as 10 or 12, falls to the default: "E-Mail" with a fallback extension text.
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    sValue = "E-Mail";
                    sFileExtension = arg.Dictionary.Text("38");
                    break;
                case 9:
                    sValue = "E-Mail";
                    sFileExtension = arg.Dictionary.Text("6408");
                    break;
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                    sValue = "E-Mail";
                    sFileExtension = arg.Dictionary.Text("6410");
                    break;
                case 100:
                    sValue = "E-Mail";
                    sFileExtension = arg.Dictionary.Text("6454");
                    break;
        		// The log file types show literal file names instead of dictionary texts.
        		case 224:
					sValue = "E-Mail";
					sFileExtension = "Debug.log";
					break;
				case 225:
					sValue = "E-Mail";
					sFileExtension = "Modem.log";
					break;
        		case 240:
					sValue = "E-Mail";
					sFileExtension = "WEB-VV.log";
					break;
				case 241:
					sValue = "E-Mail";
					sFileExtension = "SMTP.log";
					break;
				case 242:
					sValue = "E-Mail";
					sFileExtension = "POP.log";
					break;
				// Type 111 sets only the device text, so its extension stays empty and no
				// extension row follows.
				case 111:
				    sValue = arg.Dictionary.Text("alex_sId_264");
				    break;
				case 238:
					sValue = "E-Mail";
					sFileExtension = arg.Dictionary.Text("6461");
					break;
                // Types 11 and 13 are the only ones reported as "SMS".
                case 11:
                    sValue = "SMS";
                    sFileExtension = arg.Dictionary.Text("38");
                    break;
                case 13:
                    sValue = "SMS";
                    sFileExtension = arg.Dictionary.Text("3854");
                    break;
                case 40:
                    sValue = arg.Dictionary.Text("Alex_sId_170421_131539"); // SNTP-Zeitserver
                    sFileExtension = "";
                    break;
                case 41:
                    sValue = arg.Dictionary.Text("chris_sId_51"); // Modbus-Telegramm
                    sFileExtension = "";
                    break;
                case 30:
                    sValue = arg.Dictionary.Text("alex_sId_826");
                    sFileExtension = "";
                    break;
                case 60:
                case 63:
			        sValue = arg.Dictionary.Text("Alex_sId_160616_135816"); // E-Mail Zusatzinformation
                    sFileExtension = "";
			        break;
                case 61:
                case 64:
                    sValue = arg.Dictionary.Text("Alex_sId_150914_081239"); // PM3 CommBridge
                    sFileExtension = "";
                    break;

                default:
                    sValue = "E-Mail";
                    sFileExtension = arg.Dictionary.Text("6359");
                    break;
            }
            oAssItem = new AssistantSummaryItem();
            oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            oAssItem.Label = arg.Dictionary.Text("6369"); // Ausgabegerät
            oAssItem.Value = sValue;
            oArrayList.Add(oAssItem);

            if (sFileExtension != "")
            {                
                oAssItem = new AssistantSummaryItem();
                oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                oAssItem.Label = arg.Dictionary.Text("6366");  // Dateierweiterung
                oAssItem.Value = sFileExtension;
                oArrayList.Add(oAssItem);

            }

            ArrayList oAssList = new ArrayList();
            ArrayList oAssListValues = new ArrayList();

            // The entry-list row is built only for the file types listed here. Others, such as 20
            // to 24, 111 or any unlisted value, add no row.
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 11:
                case 13:
                case 30:
                case 40:
                case 41:
                case 60:
                case 61:
                case 63:
                case 64:
                case 100:
                case 224:
                case 225:
                case 238:
                case 240:
                case 241:
                case 242:
					// Bit i-1 of MbPbAssignment marks index i as assigned.
					ByteArray oPbActiveList = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", arg.BlockNo).ValueStr);
					sValue = string.Empty;
					bool bFirst = true;
					// Unlike the earlier loop, the bound is read once, before the first pass.
					for(int iMaxMstCount = arg.Variables.GetVariable("MaxMstCount").ValueInt, i = 1; i <= iMaxMstCount; i++)
					{
						// A fresh argument is built with i as its number, so IsMstActive evaluates
						// index i rather than the event block.
						DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
						bool isMstActive = IsMstActive(newArg);
						if(isMstActive)
						{
							if(oPbActiveList.GetBit(i - 1))
							{
								// An index is listed only when it is both active and assigned;
								// dictionary text "7142" is formatted with the index. For example,
								// active and assigned indices 1 and 3 give two lines.
								sValue = sValue + (bFirst ? "" : "\n" ) + arg.Dictionary.Text("7142", i.ToString());
								bFirst = false;
							}
						}
			        }
					// The row is added even when no index qualifies, in which case its value is
					// empty.
					oAssItem = new AssistantSummaryItem();
					oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
					oAssItem.Label = arg.Dictionary.Text("6125");  //Text
					oAssItem.Value = sValue;
					oArrayList.Add(oAssItem);
					break;

                default:
                    break;
            }

            // Absender anzeigen
            if (bIsMail)
            {
                // Format rows appear only for mail types. Types 9, 11, 13 and 20 get the format
                // text alone; 0 to 8 and 21 to 24 also get separators and a status-line row; any
                // other value adds nothing.
                switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
                {
                    case 9:
                    case 11:
                    case 13:
                    case 20:
                        sValue = GetMbFileTypeText(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, arg);
                        oAssItem = new AssistantSummaryItem();
                        oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                        oAssItem.Label = arg.Dictionary.Text("6318");  // Ausgabeformat
                        oAssItem.Value = sValue;
                        oArrayList.Add(oAssItem);
                        break;

                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                        // The format text is followed by the quoted decimal separator and then the
                        // quoted field separator. For example, "." and a tab give format\n<label>
                        // "."\n<label> "TAB".
                        sValue = GetMbFileTypeText(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, arg) + "\n";
                        sValue = sValue + arg.Dictionary.Text("6321") + " \"" +
                            arg.Variables.GetVariable("MbSeparatorDp", "MB", arg.BlockNo).ValueStr + "\"\n";
                        sValue += arg.Dictionary.Text("6322");  // Trennzeichen Feld
                        // A tab character is shown by the name TAB, because the raw character
                        // would be invisible inside the quotes.
                        if (arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr == "\t")
                        {
                            sValue += " \"TAB\"";
                        }
                        else
                        {
                            sValue = sValue + " \"" + arg.Variables.GetVariable("MbSeparatorField", "MB", arg.BlockNo).ValueStr + "\"";
                        }
                        oAssItem = new AssistantSummaryItem();
                        oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                        oAssItem.Label = arg.Dictionary.Text("6318");  // Ausgabeformat
                        oAssItem.Value = sValue;
                        oArrayList.Add(oAssItem);

                        // Yes or No comes from MbFileTypeHasStatusOption applied to the file type
                        // alone, not from a stored setting.
                        if (MbFileTypeHasStatusOption(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt))
                        {
                            // Statuszeile einfügen
                            sValue = arg.Dictionary.Text("1");    // Ja
                        }
                        else
                        {
                            sValue = arg.Dictionary.Text("2");    // Nein
                        }
                        oAssItem = new AssistantSummaryItem();
                        oAssItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                        oAssItem.Label = arg.Dictionary.Text("6319");  // Protokollzeile
                        oAssItem.Value = sValue;
                        oArrayList.Add(oAssItem);
                        break;
                }
            }


            // The result always holds at least two rows, because the output caption and the
            // output-device row are added unconditionally.
            AssistantSummaryItem[] oAssistantItems = new AssistantSummaryItem[oArrayList.Count];
            oArrayList.CopyTo(oAssistantItems);
            return oAssistantItems;
        }

        #endregion

        #region BatteryExchangeAssistant

        /// <summary>
        /// Accepts the battery page only when MaxBatteryCapacity is greater than 0. A value of 0 or
        /// below puts a dictionary message in OutParameter and returns false. Otherwise the
        /// variable is flagged as changed offline and the method returns true.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("MaxBatteryCapacity")]
        [UsedFunctions("")]
        public bool PostPageBatteryExchangeAssistant(DtmMethodArgument arg)
        {
            //Wurde die Restkapazität erfolgreich von der Batterie abgefragt
            if (!(arg.Variables.GetVariable("MaxBatteryCapacity").ValueInt > 0))
            {
                arg.OutParameter = arg.Dictionary.Text("8057");
                return false;
            }

            //Variable auf Offline geändert setzen
            arg.Variables.GetVariable("MaxBatteryCapacity").SetOfflineChanged();

            return true;
        }
        #endregion

        #region Device Lock Functions

        /// <summary>
        /// Returns true only when LockAdjustEnabled equals 1 and the context is not unlocked. Any
        /// other LockAdjustEnabled value yields false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("LockAdjustEnabled")]
        [UsedFunctions("")]
        public override bool DeviceLocked(DtmMethodArgument arg)
		{
			bool result = false;
			if(arg.Variables.GetVariable("LockAdjustEnabled").ValueInt == 1)
			{
				result = !arg.Context.DeviceUnLocked;
			}
			return result;
		}
        /// <summary>
        /// Returns true only when LockAdjustEnabled equals 1 and the context is unlocked. So when
        /// locking is disabled, this method and DeviceLocked both return false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("LockAdjustEnabled")]
        [UsedFunctions("")]
        public override bool DeviceNotLocked(DtmMethodArgument arg)
		{
			bool result = false;
			if(arg.Variables.GetVariable("LockAdjustEnabled").ValueInt == 1)
			{
				result = arg.Context.DeviceUnLocked;
			}
			return result;
		}
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
    public override DeviceLockStates MappingDeviceLockStatesToP3(int deviceLockStatePM2, int approvalSil)
		{
			// The default is parameterizationNotSIL, and only input 2 maps to lockedNotSIL. Any
			// other value, for example 1 or 3, keeps the default.
			DeviceLockStates result = DeviceLockStates.parameterizationNotSIL;
			switch(deviceLockStatePM2)
			{
			case 0:
				result = DeviceLockStates.parameterizationNotSIL;
				break;
			case 2:
				result = DeviceLockStates.lockedNotSIL;
				break;
			}
			return result;
		}

        /// <summary>
        /// Builds one space-separated option string from the serial number, name, tag and three
        /// protection codes. Bluetooth maps to 1 or 2, parameter lock to 1 or 3, and PSK to 1 or 2,
        /// depending on whether each variable equals 1.
        /// </summary>
        [DtmFunction("String für KeyStorage Status Zugriffschutz vorbereiten")]
        [UsedVariables("BluetoothEnabled,LockAdjustEnabled,PskEnabled,Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            int iBluetoothEnabled = 0;
            if (arg.Variables.GetVariable("BluetoothEnabled").ValueInt == 1)
                iBluetoothEnabled = 1; //P3 BluetoothProtectionState.enabled
            else
                iBluetoothEnabled = 2; //P3 BluetoothProtectionState.bluetooth_disabled

            int iLockAdjustEnabled = 0;
            if (arg.Variables.GetVariable("LockAdjustEnabled").ValueInt == 1)
                iLockAdjustEnabled = 1; //P3 ParameterProtectionState.enabled
            else
                iLockAdjustEnabled = 3; //P3 ParameterProtectionState.parameterization_unlocked

            int iPskEnabled = 0;
            if (arg.Variables.GetVariable("PskEnabled").ValueInt == 1)
                iPskEnabled = 1; //P3 TCIPProtectionState.enabled
            else
                iPskEnabled = 2; //P3 TCIPProtectionState.tciip_disabled


            string sSetKeysExpressions = "";
           
            // The serial number is written unquoted, while name and tag are quoted. Only the tag
            // is HTML-encoded, so "A&B" becomes "A&amp;B". Every segment ends with a space, so the
            // result has a trailing space.
            sSetKeysExpressions += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            sSetKeysExpressions += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            sSetKeysExpressions += string.Format("/DeviceTag \"{0}\" ", HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));
            sSetKeysExpressions += string.Format("/BluetoothProtectionState {0} ", iBluetoothEnabled);
            sSetKeysExpressions += string.Format("/ParameterProtectionState {0} ", iLockAdjustEnabled);
            sSetKeysExpressions += string.Format("/TcpIpProtectionState {0} ", iPskEnabled);                      

            return sSetKeysExpressions;
        }
        #endregion

        #region WeekdayMulti

        /// <summary>
        /// A bit-enum list of seven entries whose values are the powers of two from 1 to 64. A
        /// combined value such as 5 selects the first and third entries.
        /// </summary>
        [DtmFunction("Anzeige der ausgewählten Wochentage(Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList WeekdayListEventView(DtmMethodArgument arg)
        {
            SelectionList oMultiList = new SelectionList();
            oMultiList.BitEnum = true;
            oMultiList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("166")));
            oMultiList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("167")));
            oMultiList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("168")));
            oMultiList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("169")));
            oMultiList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("170")));
            oMultiList.Items.Add(new SelctionListItem("32", arg.Dictionary.Text("171")));
            oMultiList.Items.Add(new SelctionListItem("64", arg.Dictionary.Text("172")));
            return oMultiList;
        }

        #endregion

        #region FbFunctions

        /// <summary>
        /// Fifteen bit-enum entries, where entry n has value 2^(n-1) and label n. For example, a
        /// stored 6 shows "2" and "3".
        /// </summary>
        [DtmFunction("Anzeige der ausgewählten Messstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList FbListEventView(DtmMethodArgument arg)
        {
            SelectionList oMultiList = new SelectionList();
            oMultiList.BitEnum = true;
            oMultiList.Items.Add(new SelctionListItem("1", "1"));
            oMultiList.Items.Add(new SelctionListItem("2", "2"));
            oMultiList.Items.Add(new SelctionListItem("4", "3"));
            oMultiList.Items.Add(new SelctionListItem("8", "4"));
            oMultiList.Items.Add(new SelctionListItem("16", "5"));
            oMultiList.Items.Add(new SelctionListItem("32", "6"));
            oMultiList.Items.Add(new SelctionListItem("64", "7"));
            oMultiList.Items.Add(new SelctionListItem("128", "8"));
            oMultiList.Items.Add(new SelctionListItem("256", "9"));
            oMultiList.Items.Add(new SelctionListItem("512", "10"));
            oMultiList.Items.Add(new SelctionListItem("1024", "11"));
            oMultiList.Items.Add(new SelctionListItem("2048", "12"));
            oMultiList.Items.Add(new SelctionListItem("4096", "13"));
            oMultiList.Items.Add(new SelctionListItem("8192", "14"));
            oMultiList.Items.Add(new SelctionListItem("16384", "15"));
            return oMultiList;
        }

        #endregion

        #region MbFunctions

        /// <summary>
        /// Sixteen bit-enum entries, where entry n has value 2^(n-1) up to 32768 and label n. For
        /// example, a stored 32769 shows "1" and "16".
        /// </summary>
        [DtmFunction("Anzeige der aktivierten Ereignisse (Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbListEventView(DtmMethodArgument arg)
        {
            SelectionList oMultiList = new SelectionList();
            oMultiList.BitEnum = true;
            oMultiList.Items.Add(new SelctionListItem("1", "1"));
            oMultiList.Items.Add(new SelctionListItem("2", "2"));
            oMultiList.Items.Add(new SelctionListItem("4", "3"));
            oMultiList.Items.Add(new SelctionListItem("8", "4"));
            oMultiList.Items.Add(new SelctionListItem("16", "5"));
            oMultiList.Items.Add(new SelctionListItem("32", "6"));
            oMultiList.Items.Add(new SelctionListItem("64", "7"));
            oMultiList.Items.Add(new SelctionListItem("128", "8"));
            oMultiList.Items.Add(new SelctionListItem("256", "9"));
            oMultiList.Items.Add(new SelctionListItem("512", "10"));
            oMultiList.Items.Add(new SelctionListItem("1024", "11"));
            oMultiList.Items.Add(new SelctionListItem("2048", "12"));
            oMultiList.Items.Add(new SelctionListItem("4096", "13"));
            oMultiList.Items.Add(new SelctionListItem("8192", "14"));
            oMultiList.Items.Add(new SelctionListItem("16384", "15"));
            oMultiList.Items.Add(new SelctionListItem("32768", "16"));
            return oMultiList;
        }

        #endregion

        /// <summary>
        /// This is not a bit enum, so only one value is selected. The values are ASCII codes: 9
        /// tab, 44 comma, 46 period, 59 semicolon.
        /// </summary>
        [DtmFunction("Anzeige der ausgewählten Trennzeichen(Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MbSeparatorListEventView(DtmMethodArgument arg)
        {
            SelectionList oMultiList = new SelectionList();
            oMultiList.Items.Add(new SelctionListItem("9", "TAB"));
            oMultiList.Items.Add(new SelctionListItem("44", ","));
            oMultiList.Items.Add(new SelctionListItem("46", "."));
            oMultiList.Items.Add(new SelctionListItem("59", ";"));
            return oMultiList;
        }

    }
}
