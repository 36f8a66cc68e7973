/*
 * Supplies the device-specific functions the DTM runtime calls for this device class. These are
 * selection lists for drop-downs and exported enumerations, visibility checks keyed on device
 * variables, post-edit and post-read handlers, input validation and formatted display strings. No
 * method keeps state of its own: every value is read from or written to arg.Variables, and texts
 * come from arg.Dictionary by id. Editing the transmission mode or trigger mode runs through
 * PostEdit handlers that rebuild WakeUpTimeIntervalList and correct the stored measuring interval
 * against it. The PostRead handlers turn stored minute counts back into "hh:mm" strings and
 * restore the whole-day flag, and the validation checks write minutes back the other way.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3AirG2Functions : P3AuraFunctions
    {
        /// <summary>
        /// The constructor does no setup. This part of the class declares no fields, so each method
        /// works only from the DtmMethodArgument it receives, and the same instance can serve any
        /// number of calls in any order.
        /// </summary>
        public P3AirG2Functions()
        {
        }

        #region common

        //
        // Methoden die von den dervierten Klassen überschrieben werden könnte ?
        //

        #region Funktionen für Darstellungsänderungen im DTM
        [DtmFunctionAttribute("Dateiname des Gerätebilds")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public override string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            // Variant 0 selects the first image; any other value selects the second.
            if (arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt == 0)
            {
                return "F-PSA41.png";
            }
            else
            {
                return "F-PSA42.png";
            }
        }

        #endregion
        #endregion

        #region ZALVAREN Communication Interface
        //
        //Funktionen, die vom VCI Protokol genutzt werden.
        //

        #region Werte aus dem Drag übernehmen und Fehlermeldung ausgeben


        [DtmFunctionAttribute("Netzwerk-Zugangscode übernehmen")]
        [UsedVariables("DtlsPsk_Key")]
        [UsedFunctions("")]
        public override void SetPskCode(DtmMethodArgument arg, string PskCode)
        {
            // Writes the code to the parameter named by GetParNamePskCode, so the two names have
            // to match.
            arg.Variables.GetVariable("DtlsPsk_Key").ValueStr = PskCode;
        }

        /// <summary>
        /// Returns the same literal that SetPskCode writes and PskCodeValueFunction reads. If the
        /// device parameter is renamed, all three places have to change together, or the written
        /// key and the displayed key would refer to different variables.
        /// </summary>
        [DtmFunction("Parametername für PSK Code")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetParNamePskCode()
        {
            return "DtlsPsk_Key";
        }

        /// <summary>
        /// Both entries have a hyphen-joined label made from two dictionary texts, and both values
        /// are strings that must equal a stored bit mask exactly. The list has no visibility
        /// callbacks, so it always holds these two entries.
        /// </summary>
        [DtmFunction("Wochentagsliste für Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList KspWeekDaysList(DtmMethodArgument arg)
        {
            // Items are shown in insertion order, so the working-days mask comes before the
            // all-days mask.
            SelectionList kspWeekDaysList = new SelectionList();
            // Both values are weekday bit masks built from the WeekdayList bits. 62 = 2+4+8+16+32
            // sets Monday through Friday, and 127 sets all seven days.
            kspWeekDaysList.Items.AddExt(new SelctionListItem("62", arg.Dictionary.Text("167") + "-" + arg.Dictionary.Text("171")), null);
            kspWeekDaysList.Items.AddExt(new SelctionListItem("127", arg.Dictionary.Text("167") + "-" + arg.Dictionary.Text("166")), null);

            return kspWeekDaysList;
        }

        /// <summary>
        /// Each entry value is a minute count held as a string. Each label is the hour without a
        /// leading zero, so 7:00 is labelled "7:00", while the PostRead handlers format stored
        /// times as "07:00". The list is built fresh on every call, so a change of
        /// WakeUpTimeConfig_Mode shows up the next time it is requested.
        /// </summary>
        [DtmFunction("Uhrzeiten Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList KspStartTimeOfDayList(DtmMethodArgument arg)
        {
            // With interval triggering, half-hour steps are added. When GenerateMaxEnumList is
            // set, the half-hour steps are always included so that the exported enumeration covers
            // every value the device can hold.
            bool isExtendedResolution = arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1 || arg.GenerateMaxEnumList; // zugunsten von exportierbaren enumerations. Auswahl der gewünschten Option wird ins GZip gelegt und kommt dann nicht ins DD-File
            // The loop bound is inclusive, so the loop yields 24 whole-hour entries from 0 to 23.
            // With extended resolution a :30 entry follows each of them, for 48 entries in total.
            int numOfIntervalParts = 23;
            int starthour = 0;
            SelectionList kspStartTimeOfDayList = new SelectionList();
            // Start times run from 0:00 to 23:00 in minutes since midnight, for example 7:00 gives
            // 420. With extended resolution, the :30 entries follow, such as 420 and then 450.
            for (int currHourInt = starthour; currHourInt <= numOfIntervalParts; currHourInt++)
            {
                if (currHourInt == 24)
                {
                    kspStartTimeOfDayList.Items.AddExt(new SelctionListItem(1439, currHourInt.ToString() + ":00"), null);
                }
                else
                {
                    // The value is the hour times 60. For the last hour, 23, this gives 1380.
                    kspStartTimeOfDayList.Items.AddExt(new SelctionListItem((currHourInt * 60).ToString(), currHourInt.ToString() + ":00"), null);
                    if (isExtendedResolution)
                    {
                        // Each half-hour entry is added right after its hour, which keeps the list
                        // in ascending order. For the last hour the pair is 1380 then 1410.
                        kspStartTimeOfDayList.Items.AddExt(new SelctionListItem((currHourInt * 60 + 30).ToString(), currHourInt.ToString() + ":30"), null);
                    }
                }
            }

            return kspStartTimeOfDayList;
        }

        /// <summary>
        /// Unlike the start list, this list always includes the half-hour steps. Its contents do
        /// not depend on the trigger mode or on GenerateMaxEnumList.
        /// </summary>
        [DtmFunction("Uhrzeiten Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList KspEndTimeOfDayList(DtmMethodArgument arg)
        {
            // With a start of 1 and an inclusive bound of 24, the loop gives 1:00 and 1:30 through
            // 23:00 and 23:30, and then 24:00. Adding the extra 0:30 entry, the list holds 48
            // entries: 46 from hours 1 to 23, plus 24:00, plus 0:30.
            int numOfIntervalParts = 24;
            int starthour = 1;
            SelectionList kspEndTimeOfDayList = new SelectionList();
            // End times run from 1:00 to 24:00, each with a :30 entry after it. The 24:00 entry is
            // stored as 1439, which is the last minute of the day, so every value stays below
            // 1440.
            for (int currHourInt = starthour; currHourInt <= numOfIntervalParts; currHourInt++)
            {
                if (currHourInt == 24)
                {
                    // 24:00 cannot be written as 24 * 60 = 1440 minutes, so it maps to 1439, the
                    // same value the whole-day setting writes.
                    kspEndTimeOfDayList.Items.AddExt(new SelctionListItem(1439, currHourInt.ToString() + ":00"), null);
                }
                else
                {
                    // The earliest end time is 0:30 (value 30), because an end of 0 minutes could
                    // never lie after any start time.
                    if (currHourInt == 1) // workaround, die kleinste mögliche\gültige End-Zeit besitzt den Wert 30 bzw. 0:30 statt 0:00
                    {
                        // This entry is added before the 1:00 entry of the first pass, so the list
                        // starts at 30 and stays in ascending order.
                        kspEndTimeOfDayList.Items.AddExt(new SelctionListItem("30", "0:30"), null);
                    }
                    kspEndTimeOfDayList.Items.AddExt(new SelctionListItem((currHourInt * 60).ToString(), currHourInt.ToString() + ":00"), null);
                    // For hour 23 this adds 1410 (23:30), the last value before the 1439 entry of
                    // the final pass.
                    kspEndTimeOfDayList.Items.AddExt(new SelctionListItem((currHourInt * 60 + 30).ToString(), currHourInt.ToString() + ":30"), null);
                }
            }

            return kspEndTimeOfDayList;
        }

        /// <summary>
        /// Entry 0 is always present. IsAdjustmentValuesVisible in this class returns true, so
        /// entries 1, 2 and 6 are added on every call as well. The values are stored in
        /// Simulation_MeasuredValueSelection and drive which enable and value fields
        /// SimulationValueVisible shows.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("IsAdjustmentValuesVisible")]
        [DDExportableList]
        public override SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            SelectionList Simulation_MeasuredValueList = new SelectionList();
            // Values 1, 2 and 6 are checked in SimulationValueVisible, so the numbers have to stay
            // the same in both places.
            Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null); // Physical Value
            if (IsAdjustmentValuesVisible(arg))
            {
                Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null); // Percent Value
                Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null); // Linearisation Percent Value
                Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), null); // Fill Height
            }

            return Simulation_MeasuredValueList;
        }

        /// <summary>
        /// The first three bands are added without a visibility callback. The last three carry
        /// LoraBandListExtendedVisible, which FilterVisibleItems evaluates with arg. The values are
        /// band codes, not positions, so the display order can differ from the numeric order.
        /// </summary>
        [DtmFunction("Auswahl für Lora Band (nur im ServiceLogin sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList LoraBandList(DtmMethodArgument arg)
        {
            SelectionList LoraBand = new SelectionList();
            LoraBand.Items.AddExt(new SelctionListItem("5", "EU868"), null);
            LoraBand.Items.AddExt(new SelctionListItem("8", "US915"), null);
            LoraBand.Items.AddExt(new SelctionListItem("0", "AS923"), null);
            LoraBand.Items.AddExt(new SelctionListItem("1", "AU915"), LoraBandListExtendedVisible, arg);
            LoraBand.Items.AddExt(new SelctionListItem("6", "KR920"), LoraBandListExtendedVisible, arg);
            LoraBand.Items.AddExt(new SelctionListItem("7", "IN865"), LoraBandListExtendedVisible, arg);

            // AU915, KR920 and IN865 are offered only from LoRa module version 1.1.3 on.
            // GenerateMaxEnumList keeps them in the export regardless.
            return LoraBand.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Three fixed entries with no filtering. The first two labels are literal technology
        /// names, while the third comes from the dictionary and so follows the user's language.
        /// </summary>
        [DtmFunction("Auswahl für LTE Mode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList LteModeList(DtmMethodArgument arg)
        {
            SelectionList LteMode = new SelectionList();
            LteMode.Items.AddExt(new SelctionListItem("0", "NB-IoT"), null);
            LteMode.Items.AddExt(new SelctionListItem("1", "LTE Cat-M1"), null);
            LteMode.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("1543")), null);

            return LteMode;
        }

        /// <summary>
        /// Fixed list with literal labels. Values 0 to 2 are stored as they are and are not
        /// translated.
        /// </summary>
        [DtmFunction("Auswahl für APN Authentifizierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList LteAuthenticationList(DtmMethodArgument arg)
        {
            SelectionList LteAuthentication = new SelectionList();
            LteAuthentication.Items.AddExt(new SelctionListItem("0", "None"), null);
            LteAuthentication.Items.AddExt(new SelctionListItem("1", "PAP"), null);
            LteAuthentication.Items.AddExt(new SelctionListItem("2", "CHAP"), null);

            return LteAuthentication;
        }

        /// <summary>
        /// Two fixed entries, 0 and 1, with dictionary labels. The list is returned without
        /// FilterVisibleItems because neither entry has a visibility callback.
        /// </summary>
        [DtmFunction("Betriebsmodus für WakeUp/OutOfOperation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList BatterySupplyModeList(DtmMethodArgument arg)
        {
            SelectionList BatterySupplyMode = new SelectionList();
            BatterySupplyMode.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("5253")), null);
            BatterySupplyMode.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("30041")), null);

            return BatterySupplyMode;
        }

        /// <summary>
        /// Entries are added in the order 2, 3, 1, so LoRa is listed first. Mode 0, which is None
        /// in NarrowBandCommMode, is never offered by this list.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Übertragungsart")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList NarrowBandCommunicationModeList(DtmMethodArgument arg)
        {
            SelectionList NarrowBandCommunicationMode = new SelectionList();

            // Each transmission mode is offered only if the device configuration enables the
            // radios it needs. Mode 3 needs NB-IoT, Cat-M1 and LoRa together.
            NarrowBandCommunicationMode.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("DevA_sId_200408_120852")), IsLoraVisible, arg);
            // IsNbIotLoraVisible needs all three radio flags, so a device with only NB-IoT and
            // LoRa enabled does not get this option.
            NarrowBandCommunicationMode.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("DevA_sId_200414_090520")), IsNbIotLoraVisible, arg);
            // IsNbIotCatM1Visible needs both the NB-IoT flag and the Cat-M1 flag to be 1.
            NarrowBandCommunicationMode.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_439")), IsNbIotCatM1Visible, arg);

            // Filtering removes the modes whose radios are switched off. In an enumeration export
            // all three codes remain, so every stored mode has a matching entry.
            return NarrowBandCommunicationMode.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Value 0 is time-of-day triggering and value 1 is interval triggering.
        /// WakeUpTriggerTimeVisible and WakeUpTriggerIntervalVisible read the stored value with the
        /// same meaning.
        /// </summary>
        [DtmFunction("Auslöser für Versand im Mess- und Übertragungsintervall")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList WakeUpTimeConfigModeList(DtmMethodArgument arg)
        {
            SelectionList WakeUpTimeConfigMode = new SelectionList();
            WakeUpTimeConfigMode.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("6303")), null);
            WakeUpTimeConfigMode.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("6436")), null);

            return WakeUpTimeConfigMode;
        }

        /// <summary>
        /// This list is not marked DDExportableList, unlike the lists around it. Its values are the
        /// same single-bit weekday codes that GetCurrentWeekDay returns and that
        /// PostEditRealTimeClockDate writes to Time_WeekDay.
        /// </summary>
        [DtmFunction("Echtzeituhr: Einstellung Wochentag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList WeekdayList(DtmMethodArgument arg)
        {
            SelectionList WeekdayList = new SelectionList();
            // Each weekday is a single bit: Sunday 1, Monday 2, doubling up to Saturday 64.
            // GetCurrentWeekDay returns the same bits.
            WeekdayList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevA_sId_200505_071624")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("DevA_sId_200505_072059")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("DevA_sId_200505_072120")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("DevA_sId_200505_072141")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("16", arg.Dictionary.Text("DevA_sId_200505_072210")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("32", arg.Dictionary.Text("DevA_sId_200505_072233")), null);
            WeekdayList.Items.AddExt(new SelctionListItem("64", arg.Dictionary.Text("DevA_sId_200505_072252")), null);

            return WeekdayList;
        }

        /// <summary>
        /// PostEditBulkTransmissionInterval also calls this method and takes the last entry that
        /// survives filtering as the longest allowed interval. The entries therefore have to stay
        /// in ascending order of minutes.
        /// </summary>
        [DtmFunction("Versandintervall für Versand im Mess- und Übertragungsintervall")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,")]
        [UsedFunctions("TransmissionIntervallV2Visible,WakeUpTimeIntervalList1Visible,WakeUpTimeIntervalList3Visible,WakeUpTimeIntervalList5Visible,WakeUpTimeIntervalList10Visible,WakeUpTimeIntervalList15Visible,WakeUpTimeIntervalList30Visible,WakeUpTimeIntervalList60Visible,WakeUpTimeIntervalList120Visible,WakeUpTimeIntervalList180VisibleWakeUpTimeIntervalList240Visible,WakeUpTimeIntervalList360Visible,WakeUpTimeIntervalList480Visible,WakeUpTimeIntervalList720Visible,WakeUpTimeInterval24Visible")]
        [DDExportableList]
        public SelectionList WakeUpTimeIntervalList(DtmMethodArgument arg)
        {
            SelectionList WakeUpTimeIntervalList = new SelectionList();
            // The revised page offers 10 minutes and 24 hours, and each entry passes the
            // divisibility filter. Older firmware gets a fixed list from 15 to 720 minutes with no
            // filter.
            if (TransmissionIntervallV2Visible(arg))
            {
                // Example with interval triggering, mode 1 and a bulk interval of 60: 10, 15, 30
                // and 60 divide 60 and are kept. 120 and every larger value exceed 60 and are
                // dropped, and the 1440 entry is dropped because its own check needs mode 0.
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("DevA_sId_221118_110748")), WakeUpTimeIntervalList10Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("DevA_sId_210203_103843")), WakeUpTimeIntervalList15Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("DevA_sId_210203_103913")), WakeUpTimeIntervalList30Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("devC_vdsID_567")), WakeUpTimeIntervalList60Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("DevA_sId_210203_104005")), WakeUpTimeIntervalList120Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("DevA_sId_210203_104034")), WakeUpTimeIntervalList180Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("DevA_sId_210203_104102")), WakeUpTimeIntervalList240Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("DevA_sId_210203_104133")), WakeUpTimeIntervalList360Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("devC_vdsID_568")), WakeUpTimeIntervalList480Visible, arg);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("DevD_sId_160623_145945")), WakeUpTimeIntervalList720Visible, arg);
                // 24 hours is offered only with time-of-day triggering (mode 0).
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("1440", arg.Dictionary.Text("DevE_sId_160607_095218")), WakeUpTimeInterval24Visible, arg);
            }
            else
            {
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("DevA_sId_210203_103843")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("DevA_sId_210203_103913")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("devC_vdsID_567")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("DevA_sId_210203_104005")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("DevA_sId_210203_104034")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("DevA_sId_210203_104102")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("DevA_sId_210203_104133")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("devC_vdsID_568")), null);
                WakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("DevD_sId_160623_145945")), null);
            }

            // When GenerateMaxEnumList is set, all entries are kept so the export contains every
            // possible value.
            return WakeUpTimeIntervalList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// A fixed list from 15 to 1440 minutes. Every entry is a multiple of 15, so the 15-minute
        /// measuring interval divides any bulk interval chosen from here and passes the
        /// divisibility filter in WakeUpTimeIntervalListTimeVisible.
        /// </summary>
        [DtmFunction("Versandintervall für Versand im Mess- und Übertragungsintervall (für Mobilfunk)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList BulkTransmissionIntervalList(DtmMethodArgument arg)
        {
            SelectionList BulkTransmissionIntervalList = new SelectionList();
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("DevA_sId_210203_103843")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("DevA_sId_210203_103913")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("devC_vdsID_567")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("DevA_sId_210203_104005")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("DevA_sId_210203_104034")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("DevA_sId_210203_104102")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("DevA_sId_210203_104133")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("devC_vdsID_568")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("DevD_sId_160623_145945")), null);
            BulkTransmissionIntervalList.Items.AddExt(new SelctionListItem("1440", arg.Dictionary.Text("DevE_sId_160607_095218")), null);

            return BulkTransmissionIntervalList;
        }

        /// <summary>
        /// Entry 0 is added unconditionally, so the list is never empty.
        /// </summary>
        [DtmFunction("Liste ob die Integration in ein ZALVAREN System oder in ein anderes System erfolgen soll")]
        [UsedVariables("")]
        [UsedFunctions("IsNarrowBandCommModeLora")]
        [DDExportableList]
        public SelectionList DataIntegrationList(DtmMethodArgument arg)
        {
            SelectionList DataIntegrationList = new SelectionList();
            DataIntegrationList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevA_sId_220623_132310")), null);
            // The value 1 is listed only for LoRa modes, which matches the reset done after a mode
            // change.
            if (IsNarrowBandCommModeLora(arg))
                DataIntegrationList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevA_sId_220623_132335")), null);

            return DataIntegrationList;
        }

        /// <summary>
        /// Value 0 is the less-or-equal comparison and value 1 the greater-or-equal comparison. The
        /// labels are literal operators and are not translated.
        /// </summary>
        [DtmFunction("Seite Event Mess. und Übertragungsintervall: Liste für Triggertyp")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EventModeTriggerTypeList(DtmMethodArgument arg)
        {
            SelectionList EventModeTriggerTypeList = new SelectionList();

            EventModeTriggerTypeList.Items.AddExt(new SelctionListItem("0", "<="), null);
            EventModeTriggerTypeList.Items.AddExt(new SelctionListItem("1", ">="), null);

            return EventModeTriggerTypeList;
        }

        /// <summary>
        /// The same ten intervals as the revised WakeUpTimeIntervalList, without 1440 and with no
        /// divisibility filter. The same dictionary ids are reused for the labels, so all these
        /// lists show identical texts for equal minutes.
        /// </summary>
        [DtmFunction("Intervall Messung/Versand für Eventmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList EventModeIntervalMinutesList(DtmMethodArgument arg)
        {
            SelectionList EventModeIntervalMinutesList = new SelectionList();

            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("DevA_sId_221118_110748")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("DevA_sId_210203_103843")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("DevA_sId_210203_103913")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("devC_vdsID_567")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("DevA_sId_210203_104005")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("DevA_sId_210203_104034")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("DevA_sId_210203_104102")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("DevA_sId_210203_104133")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("devC_vdsID_568")), null);
            EventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("DevD_sId_160623_145945")), null);

            return EventModeIntervalMinutesList;
        }

        /// <summary>
        /// Neither entry has a visibility callback, yet FilterVisibleItems is still applied, as in
        /// the lists that do have callbacks.
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die möglichen Mediumtypen (Schüttgut/Flüssigkeit)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MediumType(DtmMethodArgument arg)
        {
            SelectionList MediumType = new SelectionList();
            MediumType.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3204")), null);
            MediumType.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3203")), null);
            return MediumType.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Aktuelle LoRa Einstellungen in den DownloadJob übernehmen")]
        [UsedVariables("LoRa_ApplicationEUI_ApplicationEUI, LoRa_ApplicationKey_ApplicationKey")]
        [UsedFunctions("")]
        public string JoinProcessLoraXml(DtmMethodArgument arg)
        {
            string joinProcess = "";
            // Without a device connection the result is an empty string, and no XML is built.
            if (arg.Context.CommunicationPossible)
            {
                XmlDocument xmlDocument = new XmlDocument();
                // The result is a single empty LoRa element carrying the EUI and key as
                // attributes. XmlElement escapes the attribute values.
                xmlDocument.LoadXml("<LoRa/>");
                // SelectSingleNode with "LoRa" finds the root element that was just loaded. The
                // cast to XmlElement is needed to call SetAttribute.
                XmlElement element = (XmlElement)xmlDocument.SelectSingleNode("LoRa");
                element.SetAttribute("LoRa_ApplicationEUI", arg.Variables.GetVariable("LoRa_ApplicationEUI_ApplicationEUI").ValueStr);
                element.SetAttribute("LoRa_ApplicationKey", arg.Variables.GetVariable("LoRa_ApplicationKey_ApplicationKey").ValueStr);
                // InnerXml of the document gives the markup of the single self-closing LoRa
                // element with its two attributes, with no XML declaration, because none was
                // loaded.
                joinProcess = xmlDocument.InnerXml.ToString();
            }

            return joinProcess;
        }

        /// <summary>
        /// DataIntegrationList and PostEditNarrowBandCommunicationMode both use this check, so they
        /// agree on when integration value 1 is allowed.
        /// </summary>
        [DtmFunction("Ist bei Funkübertragung Lora oder  NB-IoT/Cat-M1 + Lora ausgewählt?")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeLora(DtmMethodArgument arg)
        {
            // Mode 3 (NB-IoT + LoRa) counts as LoRa, so it passes this check as well as the NB-IoT
            // check.
            return arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.Lora
                   || arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora;
        }

        [DtmFunction("Ist bei Funkübertragung NB-IoT/Cat-M1 oder NB-IoT/Cat-M1 + Lora ausgewählt?")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeNBIoT(DtmMethodArgument arg)
        {
            // Mode 3 also passes here, so both radio sections can be shown at the same time.
            return arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT
                   || arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora;
        }

        [DtmFunction("Ist bei Funkübertragung NB-IoT/Cat-M1 ausgewählt? + ServiceLogin")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeNBIoTService(DtmMethodArgument arg)
        {
            // The service-login check is combined by AND with the mode test, which is grouped in
            // parentheses so the OR does not bypass it.
            return IsZalvarenService(arg)
                    && (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT
                   || arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora
                   );
        }

        /// <summary>
        /// Returns true for every device of this class without reading any variable.
        /// WeekdayAvailable and IsTimeUploadSupported below return true in the same way.
        /// </summary>
        [DtmFunction("Gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        [DtmFunction("Gibt an ob GPS vorhanden ist")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT,DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("")]
        public bool IsGpsAvailable(DtmMethodArgument arg)
        {
            // GPS is available when either NB-IoT or Cat-M1 is enabled in the device
            // configuration.
            return arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1 || arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1;
        }

        [DtmFunction("gibt an ob bei der Echtzeituhr die Einstellung Wochentag vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool WeekdayAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTimeUploadSupported()
        {
            return true;
        }

        /// <summary>
        /// Mode 0 shows the single send-time field. WakeUpTriggerIntervalVisible checks mode 1, so
        /// for any other stored mode neither field is visible.
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt um sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("")]
        public bool WakeUpTriggerTimeVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0;
        }

        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("")]
        public bool WakeUpTriggerIntervalVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1;
        }

        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool WakeUpTriggerIntervalMinVisible(DtmMethodArgument arg)
        {
            // This is the same condition as WakeUpTriggerIntervalVisible.
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1;

        }

        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode,WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public bool WakeUpTriggerAreaVisible(DtmMethodArgument arg)
        {
            // The from/to range is shown only with interval triggering when whole-day is not set.
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1
                   && arg.Variables.GetVariable("WakeUpTriggerTimeDay").ValueInt == 0;
        }

        [DtmFunction("Übertragungsintervall (Mobilfunk) Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode,NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool BulkTransmissionIntervalVisible(DtmMethodArgument arg)
        {
            // Only pure NB-IoT/Cat-M1 (mode 1) uses a separate bulk interval; mode 3 does not get
            // this field.
            return TransmissionIntervallV2Visible(arg)
                    && arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1
                   && arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 1; // NarrowBandCommunicationMode_Mode = 1 = NB-IoT/Cat-M1
        }

        /// <summary>
        /// Both conditions have to hold. With interval triggering the 24-hour entry is dropped from
        /// the revised list, and it is never part of the older list.
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt um sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool WakeUpTimeInterval24Visible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0
                    && TransmissionIntervallV2Visible(arg);
        }

        /// <summary>
        /// This and the following wrappers each fix diffTime to the minutes of one interval. The
        /// callback attached to a list entry then asks whether that interval fits into the bulk
        /// transmission interval.
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList1Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 1);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList3Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 3);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList5Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 5);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList10Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 10);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList15Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 15);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList30Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 30);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList60Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 60);
        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList120Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 120);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList180Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 180);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList240Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 240);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList360Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 360);
        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList480Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 480);

        }

        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList720Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 720);

        }

        /// <summary>
        /// Example with mode 1 and interval triggering: a bulk value of 180 with diffTime 120 gives
        /// 180 % 120 = 60, so 120 is hidden, while diffTime 60 gives 0 and stays visible. A bulk
        /// value of 0 hides every interval, because diffTime &lt;= 0 fails before the modulo is
        /// taken.
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("WakeUpTimeConfig_Mode,NarrowBandCommunicationMode_Mode,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("")]
        public bool WakeUpTimeIntervalListTimeVisible(DtmMethodArgument arg, int diffTime)
        {
            // The divisibility rule only applies with interval triggering (WakeUpTimeConfig_Mode
            // 1) and NB-IoT/Cat-M1 (mode 1). In every other case each interval stays visible.
            if (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1
                && arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 1) // NarrowBandCommunicationMode_Mode = 1 = NB-IoT/Cat-M1
                return diffTime <= arg.Variables.GetVariable("BulkTransmissionControl_IntervalMinutes").ValueInt
                    && arg.Variables.GetVariable("BulkTransmissionControl_IntervalMinutes").ValueInt % diffTime == 0;
            else
                return true;
        }

        #endregion
        #endregion

        #region General

        /// <summary>
        /// Returns false for this device class regardless of any variable, overriding the base.
        /// </summary>
        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Reads only the LoRa configuration flag. Any value other than 1 removes the LoRa mode
        /// from NarrowBandCommunicationModeList.
        /// </summary>
        [DtmFunction("Nur anzeigen wenn 859.Lora auf True steht")]
        [UsedVariables("DeviceConfig_PULSA4x_LoRa")]
        [UsedFunctions("")]
        public bool IsLoraVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceConfig_PULSA4x_LoRa").ValueInt == 1;
        }

        /// <summary>
        /// All three flags must be exactly 1. Any other value, including any other non-zero value,
        /// counts as disabled.
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT,859.Cat-M1 u. 859.Lora auf True stehen")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1, DeviceConfig_PULSA4x_LoRa")]
        [UsedFunctions("")]
        public bool IsNbIotLoraVisible(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1 && arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1 && arg.Variables.GetVariable("DeviceConfig_PULSA4x_LoRa").ValueInt == 1)
                result = true;

            return result;
        }

        /// <summary>
        /// Both flags must be exactly 1, which is also the condition for offering mode 1 in
        /// NarrowBandCommunicationModeList.
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT u. 859.Cat-M1 auf True stehen")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("")]
        public bool IsNbIotCatM1Visible(DtmMethodArgument arg)
        {
            bool result = false;
            if (arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1 && arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1)
                result = true;

            return result;
        }

        /// <summary>
        /// Uses the same flag test as IsNbIotCatM1Visible, with the service-login check first.
        /// Because &amp;&amp; short-circuits, the flags are only read when that check passes.
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT u. 859.Cat-M1 auf True stehen + ZALVARENService")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("IsZalvarenService")]
        public bool IsNbIotCatM1VisibleService(DtmMethodArgument arg)
        {
            bool result = false;
            if (IsZalvarenService(arg) && arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1 && arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1)
                result = true;

            return result;
        }

        /// <summary>
        /// Returns false for every device of this class without reading any variable.
        /// </summary>
        [DtmFunction("Ist im Gerät ein Netzwerk-Zugangscode (PSK) aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("IsNbIotCatM1Visible")]
        public override bool PskVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Returns false, overriding the base, so the device-test function is reported as
        /// unavailable for this class.
        /// </summary>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Returns true without reading any variable. MeasValueList and
        /// Simulation_MeasuredValueList therefore always include the adjustment-based values.
        /// </summary>
        [DtmFunction("Abgleich, Skalierung u. Linearisierung nur anzeigen wenn bei der Datenintegration ein anderes System ausgewählt wurde")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration")]
        [UsedFunctions("DataIntegrationVisible")]
        public bool IsAdjustmentValuesVisible(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Returns true without reading any variable. The integration checks in
        /// DataIntegrationAddressVisible and PostEditNarrowBandCommunicationMode therefore always
        /// go on to their own tests.
        /// </summary>
        [DtmFunction("Sichtbarkeit Seite Datenintegration in ZALVAREN-System oder anderem System?")]
        [UsedVariables("")]
        [UsedFunctions("IsNarrowBandCommModeLora")]
        public bool DataIntegrationVisible(DtmMethodArgument arg)
        {
            return true;
        }

        [DtmFunction("Sichtbarkeit der überarbeiteten Seite Mess- und Übertragungsintervall")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool TransmissionIntervallV2Visible(DtmMethodArgument arg)
        {
            DeviceVersionInfo firmWareVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            // The revised interval page depends on the firmware composite version reaching
            // 1030001; lower versions get the old list and label.
            return firmWareVersion.Composite >= 1030001;
        }

        [DtmFunction("Adresse nur sichtbar, wenn die Datenintegration in das ZALVAREN-System ist")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration")]
        [UsedFunctions("DataIntegrationVisible")]
        public bool DataIntegrationAddressVisible(DtmMethodArgument arg)
        {
            // The address appears only when the integration value is 0.
            if (DataIntegrationVisible(arg)
                && arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").ValueInt == 0) //0 = ZALVAREN
                return true;
            return false;
        }

        /// <summary>
        /// Only an enable flag of exactly 1 shows the event-mode fields. Any other value hides
        /// them.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Event-Messung")]
        [UsedVariables("EventMode_EnableFlag")]
        [UsedFunctions("")]
        public bool EventModeActiveVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("EventMode_EnableFlag").ValueInt == 1;
        }

        /// <summary>
        /// The same flag test, guarded by the service-login check, which runs first and
        /// short-circuits.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Event-Messung")]
        [UsedVariables("EventMode_EnableFlag")]
        [UsedFunctions("")]
        public bool EventModeActiveServiceLoginVisible(DtmMethodArgument arg)
        {
            return IsZalvarenService(arg) && arg.Variables.GetVariable("EventMode_EnableFlag").ValueInt == 1;
        }

        [DtmFunction("Adresse nur sichtbar, wenn die Datenintegration in das ZALVAREN-System ist")]
        [UsedVariables("SoftwareVersionLoRaMainPart_VersionSystem,SoftwareVersionLoRaMainPart_VersionFunction,SoftwareVersionLoRaMainPart_VersionError")]
        [UsedFunctions("")]
        public bool LoraBandListExtendedVisible(DtmMethodArgument arg)
        {
            int versionSystem = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionSystem").ValueInt;
            int versionFunction = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionFunction").ValueInt;
            int versionError = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionError").ValueInt;
            // The installed LoRa module version is compared by its composite value against 1.1.3.
            // Example: 1.1.2 hides the extra bands, while 1.1.3 and 1.2.0 show them.
            DeviceVersionInfo relaseversion = new DeviceVersionInfo(1, 1, 3);
            // The three version parts are narrowed to byte before being handed to
            // DeviceVersionInfo, matching the byte components used for the fixed reference version
            // above.
            DeviceVersionInfo lorainstalledversion = new DeviceVersionInfo((byte)versionSystem, (byte)versionFunction, (byte)versionError);
            if (lorainstalledversion.Composite >= relaseversion.Composite)
                return true;
            return false;
        }

        /// <summary>
        /// The position button depends only on GNSSConfig_Active being exactly 1.
        /// </summary>
        [DtmFunction("Sichtbarkeit des Button zur Bestimmung der GPS Position")]
        [UsedVariables("GNSSConfig_Active")]
        [UsedFunctions("")]
        public bool GetGpsPositionVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("GNSSConfig_Active").ValueInt == 1;
        }

        /// <summary>
        /// The days field appears only while rejoin is enabled. LoRaRejoinIntervalUnit supplies the
        /// unit text shown beside it.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Eingabe von Tagen für die Re-Join Funktion")]
        [UsedVariables("LoRa_RejoinInterval_LoRa_RejoinIntervalEnabled")]
        [UsedFunctions("")]
        public bool LoRaRejoinIntervalDaysVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LoRa_RejoinInterval_LoRa_RejoinIntervalEnabled").ValueInt == 1;
        }

        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsAdjustmentValuesVisible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            MvItemInfoList measValList = new MvItemInfoList();
            // Distance is always listed; the derived values depend on IsAdjustmentValuesVisible.
            measValList.Items.Add(new MvItemInfo("Level_Distance_Value", arg));
            if (IsAdjustmentValuesVisible(arg))
            {
                measValList.Items.Add(new MvItemInfo("Level_FillingHeight_Value", arg));
                measValList.Items.Add(new MvItemInfo("Level_Percent_Value", arg));
                measValList.Items.Add(new MvItemInfo("Level_LinPercent_Value", arg));
                measValList.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
            }
            return measValList;
        }

        [DtmFunction("DTM-Id ausgeben")]
        [UsedVariables("DeviceConfig_PULSA4x_Variant")]
        [UsedFunctions("")]
        public string GetAuraTypeNo(DtmMethodArgument arg)
        {
            // Variant 0 gives A41; any other value gives A42.
            if (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Variant").ValueInt == 0)
                return "A41";
            else return "A42";
        }

        /// <summary>
        /// stateNo is compared as an exact string, so a value such as "03" or " 3" falls through to
        /// the default text.
        /// </summary>
        [DtmFunction("Fehlerbeschreibung bei 'Join ausführen'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetJoinProcessLoraMessage(DtmMethodArgument arg, string stateNo)
        {
            // State 0 and unknown states keep the default text.
            string messageText = arg.Dictionary.Text("devB_sId_248");
            switch (stateNo)
            {
                case "0":
                    break;
                case "1":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104011");
                    break;
                case "2":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104053");
                    break;
                case "3":
                // States 3 and 8 share one message, and states 4, 5, 7 and 10 to 13 share another.
                case "8":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104222");
                    break;
                case "4":
                case "5":
                case "7":
                case "10":
                case "11":
                case "12":
                case "13":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104350");
                    break;
                case "6":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104449");
                    break;
                case "9":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_104700");
                    break;
                default:
                    break;
            }

            return messageText;
        }

        [DtmFunction("Fehlerbeschreibung bei 'Messwerte versenden' ausführen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSendValueAuraMessage(DtmMethodArgument arg, string stateNo)
        {
            // States without their own case, such as 0, 5 and 11, and any unknown state keep the
            // default text.
            string messageText = arg.Dictionary.Text("devB_sId_248");
            // Each case assigns messageText or leaves the default, and every path ends at the
            // single return after the switch.
            switch (stateNo)
            {
                case "0":
                    break;
                case "1":
                    // The LoRa mode (2) gets its own text for state 1; all other modes share the
                    // general text.
                    if (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 2) // NarrowBandCommunicationMode_Mode = 2 = Lora
                        messageText = arg.Dictionary.Text("DevA_sId_210803_125515");
                    else
                        messageText = arg.Dictionary.Text("DevA_sId_200715_085912");
                    break;
                case "2":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_090006");
                    break;
                case "3":
                    // Status texts name the status parameter (825 or 828) and a code number, so
                    // the user can find the entry.
                    messageText = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31156)";
                    break;
                case "4":
                    messageText = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31153)";
                    break;
                case "5":
                    break;
                case "6":
                    messageText = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31155)";
                    break;
                case "7":
                    messageText = arg.Dictionary.Text("DevA_sId_200715_085731");
                    break;
                case "8":
                    messageText = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31150)";
                    break;
                // States 9 and 10 share code 31157.
                case "9":
                case "10":
                    messageText = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31157)";
                    break;
                case "11":
                    break;
                case "12":
                    // From state 12 onward the status text comes from parameter 828 instead of
                    // 825. The codes 31161 to 31166 follow states 12 to 17 in order.
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31161)";
                    break;
                case "13":
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31162)";
                    break;
                case "14":
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31163)";
                    break;
                case "15":
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31164)";
                    break;
                case "16":
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31165)";
                    break;
                case "17":
                    messageText = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("devE_sId_140220_111929") + " 31166)";
                    break;
                default:
                    break;
            }
            return messageText;
        }

        [DtmFunction("Label für Versand auf Seite Mess- und Übertragungsintervall")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public string WakeUpTimeIntervalLabelId(DtmMethodArgument arg)
        {
            string labelId = "6440";
            // Without the revised page, the label is always "6440". With it, NB-IoT/Cat-M1 or
            // time-of-day triggering uses one text and every other case uses the other.
            if (TransmissionIntervallV2Visible(arg))
            {
                // Example: with the revised firmware, mode 2 and interval triggering give the
                // second id. The same firmware with time-of-day triggering gives the first id,
                // whatever the mode.
                if (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 1
                   || arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0)
                    labelId = "DevE_sId_160620_110014";
                else
                    labelId = "DevA_sId_221117_143006";
            }
            return labelId;
        }

        /// <summary>
        /// The unit is a fixed dictionary text and does not depend on the stored interval value.
        /// </summary>
        [DtmFunction("Einheit für Tage (Service-Abfrage alle xTage)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LoRaRejoinIntervalUnit(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("devB_sId_13");
        }

        [DtmFunction("Button Join 'Ausführen' bedienbar?")]
        [UsedVariables("LoRa_ApplicationEUI_ApplicationEUI, LoRa_ApplicationKey_ApplicationKey")]
        [UsedFunctions("")]
        public bool JoinProcessButtonEnabled(DtmMethodArgument arg)
        {
            // Join needs both the EUI and the key to be non-empty. A null string also passes this
            // comparison, because null != "" is true.
            return arg.Variables.GetVariable("LoRa_ApplicationEUI_ApplicationEUI").ValueStr != ""
                   && arg.Variables.GetVariable("LoRa_ApplicationKey_ApplicationKey").ValueStr != "";
        }
        #endregion

        #region Folgen von Anwendereingaben im DTM

        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTime,WakeUpTimeConfigInstant_InstantTime_min")]
        [UsedFunctions("")]
        public bool PostEditWakeUpTriggerTime(DtmMethodArgument arg)
        {
            // h and m start at -1 and are passed by ref to CheckSendingTime. They are read only
            // when the check returns true.
            int h = -1;
            int m = -1;
            if (CheckSendingTime(arg.Variables.GetVariable("WakeUpTriggerTime").ValueStr, ref h, ref m))
            {
                // The entered "hh:mm" becomes minutes since midnight. Example: 06:45 gives 405.
                arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").SetOfflineValue(h * 60 + m);
            }
            else
            {
                // An invalid time leaves the device parameter unchanged and returns the message
                // text through OutParameter.
                arg.OutParameter = arg.Dictionary.Text("21");
                return false;
            }

            return true;
        }

        [DtmFunction("Temporärer Parameter 'ganztägig versenden' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeDay,WakeUpTriggerTimeFrom,WakeUpTriggerTimeTo,WakeUpTimeConfigInterval_Start_min,WakeUpTimeConfigInterval_End_min")]
        [UsedFunctions("")]
        public bool PostEditWakeUpTriggerTimeDay(DtmMethodArgument arg)
        {
            // Whole-day mode forces the range 00:00 to 23:59, which is 0 to 1439 minutes. It sets
            // both the display strings and the device minutes together.
            if (arg.Variables.GetVariable("WakeUpTriggerTimeDay").ValueInt == 1)
            {
                arg.Variables.GetVariable("WakeUpTriggerTimeFrom").SetOfflineValue("00:00");
                arg.Variables.GetVariable("WakeUpTriggerTimeTo").SetOfflineValue("23:59");
                // Start and end are written as minutes so the device values agree with the "00:00"
                // and "23:59" strings set just above.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").SetOfflineValue(00); //00:00
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").SetOfflineValue(1439); // 23:59
            }
            else
            {
                // When whole-day mode is not selected, nothing is written and the method reports
                // false. The previous range stays in place.
                return false;
            }

            return true;
        }

        [DtmFunction("Vorbelegung der Datenintegration wenn nötig anpassen, Vorbelegung Messung/Versand")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration,NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("DataIntegrationVisible,IsNarrowBandCommModeLora,TransmissionIntervallV2Visible,PostEditBulkTransmissionInterval")]
        public bool PostEditNarrowBandCommunicationMode(DtmMethodArgument arg)
        {
            if (DataIntegrationVisible(arg))
            {
                // The second integration option is only offered for LoRa modes. When the mode
                // changes away from LoRa, a stored 1 is reset to 0 so the selection stays within
                // the list.
                if (!IsNarrowBandCommModeLora(arg) && arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").ValueInt == 1)
                    arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").SetOfflineValue(0);// 0 = ZALVAREN
            }
            // With the revised interval page, a change to NB-IoT/Cat-M1 with interval triggering
            // can invalidate the measuring interval, so the preset is re-checked.
            if (TransmissionIntervallV2Visible(arg))
            {
                if (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 1 // 1 = NB-IoT/Cat-M1
                    && arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1)
                {
                    PostEditBulkTransmissionInterval(arg);
                }
            }

            // Returns true whether or not anything was changed.
            return true;
        }

        [DtmFunction("Vorauswahl 'Messung erfolgt alle' bei Änderung des Versandintervalls")]
        [UsedVariables("WakeUpTimeConfigInterval_Interval_min,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("WakeUpTimeIntervalList")]
        public bool PostEditBulkTransmissionInterval(DtmMethodArgument arg)
        {
            // The list is built with the same visibility rules the user sees, so the preset always
            // matches one of the selectable entries.
            SelectionList wakeUpTimeIntervalList = WakeUpTimeIntervalList(arg);

            // When the list is null nothing is written, and the method still returns true.
            if (wakeUpTimeIntervalList != null)
            {
                // If the stored interval is already in the filtered list, nothing is changed and
                // the method returns early.
                for (int i = 0; i < wakeUpTimeIntervalList.Items.Count; i++)
                {
                    // Each entry's NumValue is compared as an integer. Example: with a bulk
                    // interval of 120 and a stored 30, the list is 10, 15, 30, 60 and 120, so 30
                    // is found and kept.
                    if (wakeUpTimeIntervalList.Items[i].NumValue == arg.Variables.GetVariable("WakeUpTimeConfigInterval_Interval_min").ValueInt)
                        return true;
                }
                // When the current measuring interval is not among the offered entries, it is
                // replaced by the last entry, which is the longest interval still allowed.
                // Example: with a bulk interval of 60 and a stored 120, the filtered list ends at
                // 60, so 60 is written.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Interval_min").SetOfflineValue(wakeUpTimeIntervalList.Items[wakeUpTimeIntervalList.Items.Count - 1].NumValue);
            }
            return true;
        }

        [DtmFunction("Vorauswahl 'Messung erfolgt alle' bei Änderung Auslöser für Versand")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode,WakeUpTimeConfigInterval_Interval_min,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool PostEditWakeUpTimeConfigMode(DtmMethodArgument arg)
        {
            // Switching the trigger to interval mode needs the same measuring-interval correction
            // as a change of transmission mode.
            if (TransmissionIntervallV2Visible(arg))
            {
                if (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 1 // 1 = NB-IoT/Cat-M1
                    && arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1)
                {
                    PostEditBulkTransmissionInterval(arg);
                }
            }
            // Returns true whether or not a correction was made.
            return true;
        }


        [DtmFunction("Bei Änderung des Datums wird der Wochentag aktualisiert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostEditRealTimeClockDate(DtmMethodArgument arg)
        {
            // The date and time variables each hold seconds since 1970-01-01. Only the date part
            // is taken from the first and only the time part from the second, and the combined
            // value sets the weekday bit.
            DateTime origin = new DateTime(1970, 1, 1);
            DateTime datum = origin.AddSeconds(arg.Variables.GetVariable("RealTimeClockDate").ValueDbl);
            DateTime time = origin.AddSeconds(arg.Variables.GetVariable("RealTimeClockTime").ValueDbl);
            // Example: a date value of 86400 and a time value of 3600 give 1970-01-02 01:00:00,
            // which is a Friday, so Time_WeekDay becomes 32.
            DateTime dateValue = new DateTime(datum.Year, datum.Month, datum.Day, time.Hour, time.Minute, time.Second);
            // Writes ValueInt directly, so only the weekday is updated here. The date and time
            // parameters themselves are not changed.
            arg.Variables.GetVariable("Time_WeekDay").ValueInt = GetCurrentWeekDay(dateValue);

            return true;
        }

        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInstant_InstantTime_min,WakeUpTriggerTime")]
        [UsedFunctions("")]
        public void PostReadWakeUpInstantTimeMin(DtmMethodArgument arg)
        {
            int val = arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").ValueInt;
            // Minutes since midnight are split into hours and minutes. Example: 495 gives 8 h and
            // 15 min, shown as "08:15".
            int h = val / 60;
            int m = val - h * 60;
            // The "00" format pads each part to two digits. Read results are written with
            // SetOnlineValue, while the PostEdit handlers use SetOfflineValue.
            arg.Variables.GetVariable("WakeUpTriggerTime").SetOnlineValue(h.ToString("00") + ":" + m.ToString("00"));
        }

        [DtmFunction("Temporärer Parameter 'von' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInterval_Start_min, WakeUpTimeConfigInterval_End_min, WakeUpTriggerTimeFrom, WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public void PostReadWakeUpStartMin(DtmMethodArgument arg)
        {
            // The end value is read here only for the whole-day test below.
            int val2 = arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt;
            // The start minute is formatted the same way, for example 0 becomes "00:00".
            int val = arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt;
            int h = val / 60;
            int m = val - h * 60;

            arg.Variables.GetVariable("WakeUpTriggerTimeFrom").SetOnlineValue(h.ToString("00") + ":" + m.ToString("00"));
            // Start 0 together with end 1439 is the encoding written by the whole-day setting, so
            // the whole-day flag is restored from exactly this pair and cleared for any other
            // pair.
            if (val == 0
                && val2 == 1439)
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(1);
            else
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(0);
        }

        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInterval_Start_min, WakeUpTimeConfigInterval_End_min,WakeUpTriggerTimeTo,WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public void PostReadWakeUpEndMin(DtmMethodArgument arg)
        {
            int val2 = arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt;
            int val = arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt;
            int h = val / 60;
            int m = val - h * 60;

            // Example: 1439 gives 23 h and 59 min, shown as "23:59", which is the whole-day end.
            arg.Variables.GetVariable("WakeUpTriggerTimeTo").SetOnlineValue(h.ToString("00") + ":" + m.ToString("00"));
            // This is the same whole-day check as when reading the start, with the roles of the
            // two values swapped. Whichever of the two is read, the flag ends up consistent.
            if (val2 == 0
                && val == 1439)
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(1);
            else
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(0);
        }

        [DtmFunction("Zusammenfügen der SoftwareVersionLoRaMainPart zum ASCII-String")]
        [UsedVariables("SoftwareVersionLoRaMainPart_VersionSystem,SoftwareVersionLoRaMainPart_VersionFunction,SoftwareVersionLoRaMainPart_VersionError,SoftwareVersionLoRaMainPart_VersionCustomer,SoftwareVersionLoRaMainPart_BuildNumber")]
        [UsedFunctions("")]
        public void PostReadSoftwareVersionLoRaMainPart(DtmMethodArgument arg)
        {
            // The five parts are joined with dots in the order system, function, error, customer,
            // build. For example, 1, 1, 3, 0 and 25 give "1.1.3.0.25". LoraBandListExtendedVisible
            // compares only the first three parts.
            string versionLora = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionSystem").ValueInt.ToString()
                + "." + arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionFunction").ValueInt.ToString()
                + "." + arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionError").ValueInt.ToString()
                + "." + arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionCustomer").ValueInt.ToString()
                + "." + arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_BuildNumber").ValueInt.ToString();
            
            arg.Variables.GetVariable("SoftwareVersionLoRaMainPart").SetOnlineValue(versionLora);
        }
        #endregion

        #region Datentypbedingte Kontrolle von Anwendereingaben im DTM (HIER möglich)

        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTime,WakeUpTimeConfigInstant_InstantTime_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTime(DtmMethodArgument arg)
        {
            // The text parsed here is arg.ValueToCheck, the value being entered, and not the
            // stored WakeUpTriggerTime.
            int h = -1;
            int m = -1;
            if (CheckSendingTime(arg.ValueToCheck, ref h, ref m))
            {
                // A valid entry is written to the device minutes during validation itself, not
                // only after editing.
                arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").SetOfflineValue(h * 60 + m);
            }
            else
            {
                // The message is the dictionary text filled with the allowed range, unlike
                // PostEditWakeUpTriggerTime, which returns a plain text.
                arg.OutParameter = arg.Dictionary.Text("devB_sId_31", "00:00 ...23:59");
                return false;
            }
            return true;
        }

        [DtmFunction("Temporärer Parameter 'Versand von' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeFrom,WakeUpTimeConfigInterval_Start_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTimeFrom(DtmMethodArgument arg)
        {
            int h = -1;
            int m = -1;
            if (CheckSendingTime(arg.ValueToCheck, ref h, ref m))
            {
                // Start must be strictly less than end. Equal values, for example both 600, are
                // rejected, and the new start is only written once it passes.
                if (h * 60 + m >= arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt)
                {
                    arg.OutParameter = arg.Dictionary.Text("21");
                    return false;
                }
                // Example: with an end of 1020 (17:00), the input "08:30" gives 510, which is
                // below 1020, so 510 is written.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").SetOfflineValue(h * 60 + m);
            }
            else
            {
                // For an unreadable entry, the allowed range shown to the user ends at the current
                // "to" value if that value parses, and at 23:59 otherwise.
                string toVal = arg.Variables.GetVariable("WakeUpTriggerTimeTo").ValueStr;
                // h and m are reused here only as parse outputs. Their values are not written to
                // any variable.
                if (CheckSendingTime(toVal, ref h, ref m))
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", "00:00 ... " + toVal);
                else
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", "00:00 ...23:59");


                return false;
            }
            return true;
        }

        [DtmFunction("Temporärer Parameter 'Versand von' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeTo,WakeUpTimeConfigInterval_End_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTimeTo(DtmMethodArgument arg)
        {
            int h = -1;
            int m = -1;
            if (CheckSendingTime(arg.ValueToCheck, ref h, ref m))
            {
                // End must be strictly greater than start; equal values are rejected, as in the
                // start check.
                if (h * 60 + m <= arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt)
                {
                    arg.OutParameter = arg.Dictionary.Text("21");
                    return false;
                }
                // Example: with a start of 510 (08:30), the input "17:00" gives 1020, which passes
                // and is written. The input "08:30" is rejected by the check above.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").SetOfflineValue(h * 60 + m);
            }
            else
            {
                // For an unreadable end time, the allowed range in the message starts at the
                // current "from" value if that value parses.
                string fromVal = arg.Variables.GetVariable("WakeUpTriggerTimeFrom").ValueStr;
                // fromVal is checked only so that a readable start time appears in the message. An
                // unreadable one falls back to the full-day range.
                if (CheckSendingTime(fromVal, ref h, ref m))
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", fromVal + " ... 23:59");
                else
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", "00:00 ...23:59");


                return false;
            }
            return true;
        }
        #endregion

        #region Funktionen die im DTM oder im Web von anderen Parametern als Status-Ref benötigt werden
        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Longitude")]
        [UsedFunctions("")]
        public string GNSSData_LongitudeValueFunction(DtmMethodArgument arg)
        {
            // "---" is shown whenever the GNSS data is not flagged valid.
            string longitude = "---";
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
                longitude = arg.Variables.GetVariable("GNSSData_Longitude").ValueDbl.ToString();

            // ToString uses the current culture, so a comma decimal separator is replaced by a
            // dot. "---" has no comma and passes through unchanged.
            string longDot = longitude.Replace(",", ".");

            return longDot;
        }

        /// <summary>
        /// Handled the same way as the longitude: "---" unless the data is flagged valid, with a
        /// dot as the decimal separator.
        /// </summary>
        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Latitude")]
        [UsedFunctions("")]
        public string GNSSData_LatitudeValueFunction(DtmMethodArgument arg)
        {
            string latitude = "---";
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
                latitude = arg.Variables.GetVariable("GNSSData_Latitude").ValueDbl.ToString();

            string latDot = latitude.Replace(",", ".");

            return latDot;
        }

        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Time")]
        [UsedFunctions("")]
        public string GNSSData_TimeValueFunction(DtmMethodArgument arg)
        {
            string time = "---";
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
            {
                double timeSec = arg.Variables.GetVariable("GNSSData_Time").ValueDbl;
                // Valid data with a time of zero or less still shows "---".
                if(timeSec > 0)
                {
                    // The GNSS time is seconds since 1970-01-01. Example: 86400 gives 1970-01-02
                    // 00:00:00, formatted in the current culture.
                    DateTime TimeDouble = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(timeSec);
                    time = TimeDouble.ToString();
                }
            }

            return time;
        }

        [DtmFunction("Netzwerk-Zugangscode wie im DTM formatieren")]
        [UsedVariables("DtlsPsk_Key")]
        [UsedFunctions("")]
        public string PskCodeValueFunction(DtmMethodArgument arg)
        {
            string codeString = arg.Variables.GetVariable("DtlsPsk_Key").ValueStr;
            // codeTrace starts as the raw key, so a key of any length other than 20 is returned
            // exactly as read.
            string codeTrace = codeString;

            // Only a 20-character key is split into five groups of four, for example
            // "ABCD-EFGH-IJKL-MNOP-QRST". Other lengths are returned unchanged, and null stays
            // null.
            if (codeString?.Length == 20)
            {
                codeTrace = codeString.Substring(0, 4);
                codeTrace += "-" + codeString.Substring(4, 4);
                codeTrace += "-" + codeString.Substring(8, 4);
                codeTrace += "-" + codeString.Substring(12, 4);
                codeTrace += "-" + codeString.Substring(16, 4);
            }
            return codeTrace;
        }




        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // These names pair by position with the entries of GetParNameSimulationEnableValues,
            // except that Height and Percent appear in a different order there.
            return new string[] { "Level_SimulationPhysical", "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationHeight" };
        }

        /// <summary>
        /// MeasValueList and these overrides use the same Level_ parameter names, so renaming a
        /// device parameter means changing both places.
        /// </summary>
        [DtmFunction("Parametername für Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePhysicalValue(DtmMethodArgument arg)
        {
            return "Level_Distance_Value";
        }

        [DtmFunction("Parametername für Prozentwert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePercentValue(DtmMethodArgument arg)
        {
            return "Level_Percent_Value";
        }

        [DtmFunction("Parametername für  Lin-Percent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLinPercentValue(DtmMethodArgument arg)
        {
            return "Level_LinPercent_Value";
        }

        [DtmFunction("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysicalUnit(DtmMethodArgument arg)
        {
            return "Level_Distance_Unit";
        }

        /// <summary>
        /// This unit belongs to the Level_FillingHeight_Value entry listed in MeasValueList.
        /// </summary>
        [DtmFunction("Parametername für Unit Füllhöhe Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameHeightUnit(DtmMethodArgument arg)
        {
            return "Level_FillingHeight_Unit";
        }

        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName,GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // With no simulation active, the value fields are hidden, while the enable switches
            // stay visible according to the selection.
            bool simulationActive = GetActiveSimulationName(arg) != null;
            // Example: with no active simulation, "Level_SimulationHeight_Value" returns false
            // here, while "Level_SimulationHeight_Enable" goes on to the selection test and is
            // visible when the selection is 6.
            if (!simulationActive)
            {
                switch (arg.ValueToCheck)
                {
                    case "Level_SimulationPhysical_Value":
                    case "Level_SimulationHeight_Value":
                    case "Level_SimulationPercent_Value":
                    case "Level_SimulationLinPercent_Value":
                        return false;
                    default:
                        break;
                }
            }

            // The indices match the values in Simulation_MeasuredValueList: 0 distance, 1 percent,
            // 2 lin. percent, 6 filling height.
            int measuredValueIndex = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            switch (arg.ValueToCheck)
            {
                case "Level_SimulationPhysical_Enable":
                case "Level_SimulationPhysical_Value":
                    return measuredValueIndex == 0;
                case "Level_SimulationHeight_Enable":
                case "Level_SimulationHeight_Value":
                    return measuredValueIndex == 6;
                case "Level_SimulationPercent_Enable":
                case "Level_SimulationPercent_Value":
                    return measuredValueIndex == 1;
                case "Level_SimulationLinPercent_Enable":
                case "Level_SimulationLinPercent_Value":
                    return measuredValueIndex == 2;
                default:
                    // Unknown parameter names are always hidden.
                    return false;
            }
        }

        /// <summary>
        /// Each name is an _Enable parameter that SimulationValueVisible matches by exact string.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            return new string[]{"Level_SimulationPhysical_Enable"
                                ,"Level_SimulationHeight_Enable"
                                ,"Level_SimulationPercent_Enable"
                                ,"Level_SimulationLinPercent_Enable"
            };
        }
        #endregion

        #region Additional methods

        /// <summary>
        /// Maps a date to its weekday bit, matching the values in WeekdayList. The default branch
        /// returns 0.
        /// </summary>
        public int GetCurrentWeekDay(DateTime dateValue)
        {
            int WeekdayValue = 0;
            // DayOfWeek.ToString returns the English enum names whatever the culture, so these
            // cases always match. Each day maps to 1 shifted left by its DayOfWeek number: Sunday,
            // number 0, gives 1, and Saturday, number 6, gives 64.
            switch (dateValue.DayOfWeek.ToString())
            {
                case "Sunday":
                    WeekdayValue = 1;
                    break;
                case "Monday":
                    WeekdayValue = 2;
                    break;
                case "Tuesday":
                    WeekdayValue = 4;
                    break;
                case "Wednesday":
                    WeekdayValue = 8;
                    break;
                case "Thursday":
                    WeekdayValue = 16;
                    break;
                case "Friday":
                    WeekdayValue = 32;
                    break;
                case "Saturday":
                    WeekdayValue = 64;
                    break;
                default:
                    break;
            }
            return WeekdayValue;
        }
        #endregion

        #region Enums

        #region Enums for VCI Parameters
        /// <summary>
        /// These values are the stored NarrowBandCommunicationMode_Mode values that other methods
        /// compare as plain 1 and 2.
        /// </summary>
        public enum NarrowBandCommMode : int
        {
            /// <summary>
            /// None has no entry in NarrowBandCommunicationModeList, so it can only appear as a
            /// stored value.
            /// </summary>
            None = 0,
            NBIoT = 1,
            Lora = 2,
            NBIoTLora = 3,
        }
        #endregion
        #endregion
    }
}
