/*
 * Supplies the device-specific rules that a DTM runtime calls by name for one family of
 * level-measuring radio devices. These are choice lists for configuration pages, visibility and
 * enable predicates, post-read and post-edit hooks, input validators and display formatters. The
 * class holds no state of its own. Every member reads and writes named device variables through
 * the DtmMethodArgument it receives, and that shared variable store is what ties the methods
 * together. The firmware version, the transmission mode (NarrowBandCommunicationMode_Mode,
 * compared against NarrowBandCommMode) and WakeUpTimeConfig_Mode drive most lists and predicates.
 * Post-read hooks turn stored minute counts into "hh:mm" helper strings, and validators and
 * post-edit hooks convert them back.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3AuraFunctions : P3Puls2xFunctions
    {
        #region Device functions

        /// <summary>
        /// The constructor sets up nothing. All behaviour comes from the members below and those
        /// inherited from P3Puls2xFunctions, so every method here depends only on the
        /// DtmMethodArgument passed to it.
        /// </summary>
        public P3AuraFunctions()
        {
        }

        #region DeviceBitmapFile

        /// <summary>
        /// Chooses the device picture from DeviceConfig_PULSA4x_Variant. A value of 0 gives
        /// F-PSA41.png, and every other value, including an unexpected one, gives F-PSA42.png.
        /// GetAuraTypeNo branches on the same variable in the same way, so the picture and the
        /// displayed type number stay paired.
        /// </summary>
        [DtmFunction("Dateiname des Gerätebilds")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public override string DeviceBitmapFile(DeviceDescription.VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Variant").ValueInt == 0)
                return "F-PSA41.png";
            else
                return "F-PSA42.png";
        }

        #endregion DeviceBitmapFile

        #region Security

        /// <summary>
        /// Netzwerk - Zugangscode (PSK) aus Dialog von Security übernehmen
        /// </summary>
        [DtmFunction("Netzwerk-Zugangscode übernehmen")]
        [UsedVariables("DtlsPsk_Key")]
        [UsedFunctions("")]
        public override void SetPskCode(DtmMethodArgument arg, string PskCode)
        {
            // Copies the code from the security dialog into DtlsPsk_Key without checking its
            // length or format. PskCodeValueFunction later groups it into blocks only when it is
            // exactly 20 characters long, so a code of any other length is displayed as entered.
            arg.Variables.GetVariable("DtlsPsk_Key").ValueStr = PskCode;
        }

        /// <summary>
        /// Name des Parameters für den Netzwerk - Zugangscode (PSK)
        /// </summary>
        [DtmFunction("Parametername für PSK Code")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetParNamePskCode()
        {
            // Returns the same variable name that SetPskCode writes and PskCodeValueFunction
            // reads. If the variable is renamed, all three places have to change together.
            return "DtlsPsk_Key";
        }

        #endregion

        #region KSP

        /// <summary>
        /// Liste mit den Wochentagen für Statusabfrage
        /// </summary>
        [DtmFunction("Wochentagsliste für Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList KspWeekDaysList(DtmMethodArgument arg)
        {
            // Builds the two weekday choices for the KSP status query. The item values are weekday
            // bit masks that use the same bits WeekdayList and GetCurrentWeekDay assign: Sunday 1,
            // Monday 2, and so on up to Saturday 64.
            SelectionList list = new SelectionList();

            // 62 is 2+4+8+16+32, the bits of Monday through Friday in that scheme, so this entry
            // covers the five working days. Its label joins two dictionary texts with a hyphen.
            list.Items.AddExt(new SelctionListItem(62.ToString(), arg.Dictionary.Text("167") + "-" + arg.Dictionary.Text("171")));
            // Seen through the bit scheme, 127 is 1+2+4+8+16+32+64, meaning all seven day bits are
            // set, so this entry covers the whole week.
            list.Items.AddExt(new SelctionListItem("127", arg.Dictionary.Text("167") + "-" + arg.Dictionary.Text("166"))); // 7 Tage: 256 - 129 = 127
            return list;
        }

        /// <summary>
        /// Liste mit den Uhrzeiten für Datenversand
        /// </summary>
        [DtmFunction("Uhrzeiten Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList KspStartTimeOfDayList(DtmMethodArgument arg)
        {
            // Half-hour steps are offered when WakeUpTimeConfig_Mode is 1. They are also offered
            // whenever GenerateMaxEnumList is set, so that a generated list contains every value
            // the dialog can ever show.
            bool usehalfhourstep = (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1) || arg.GenerateMaxEnumList;
            int stepmax = 23; // Berechnen, da Intervall eingestellt werden kann
            int stepmin = 0;

            SelectionList list = new SelectionList();

            // Each pass adds hour i as minutes since midnight. For example, i = 7 gives value
            // "420" labelled "7:00", and with half-hour steps also "450" labelled "7:30". Hours
            // run from 0 to 23, giving 24 entries (0 to 1380) or 48 entries (0 to 1410). Labels
            // are not zero padded.
            for (int i = stepmin; i <= stepmax; i++)
            {
                if (i == 24)
                {
                    list.Items.AddExt(new SelctionListItem(23*60+59, i.ToString() + ":00"));
                }
                else
                {
                    list.Items.AddExt(new SelctionListItem((i * 60).ToString(), i.ToString() + ":00"));
                    if (usehalfhourstep)
                    {
                        list.Items.AddExt(new SelctionListItem((i * 60 + 30).ToString(), i.ToString() + ":30"));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Liste mit den Uhrzeiten für Datenversand
        /// </summary>
        [DtmFunction("Uhrzeiten Datenversand (nur für KSP)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList KspEndTimeOfDayList(DtmMethodArgument arg)
        {
            // The end list starts one step later than the start list. It begins at 0:30, ends with
            // 23:59 labelled "24:00", and always uses half-hour steps regardless of
            // WakeUpTimeConfig_Mode.
            int stepmax = 24;
            int stepmin = 1; // Berechnen, da Intervall eingestellt werden kann

            SelectionList list = new SelectionList();

            // Trace: i = 1 adds "30" (0:30), then "60" and "90". Each i from 2 to 23 adds i*60 and
            // i*60+30. i = 24 adds 1439 labelled 24:00. That makes 1 + 23*2 + 1 = 48 entries, with
            // values rising from 30 to 1439.
            for (int i = stepmin; i <= stepmax; i++)
            {
                if (i == 24)
                {
                    // 23*60+59 = 1439 is the end value PostEditWakeUpTriggerTimeDay writes for
                    // all-day sending, and the value the post-read hooks test for. Choosing 24:00
                    // here therefore lines up with an all-day end.
                    list.Items.AddExt(new SelctionListItem(23*60+59, i.ToString() + ":00"));
                }
                else
                {
                    if (i == 1)
                    {
                        list.Items.AddExt(new SelctionListItem("30", "0:30"));
                    }
                    list.Items.AddExt(new SelctionListItem((i * 60).ToString(), i.ToString() + ":00"));
                    list.Items.AddExt(new SelctionListItem((i * 60 + 30).ToString(), i.ToString() + ":30"));
                }
            }
            return list;
        }


        #endregion KSP

        #region Simulation

        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("IsAdjustmentValuesVisible")]
        [DDExportableList()]
        public override SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            // The item values are the codes stored in Simulation_MeasuredValueSelection.
            // SimulationValueVisible maps them back to parameters: 0 physical, 1 percent, 2 lin.
            // percent, 6 height.
            SelectionList _Simulation_MeasuredValueList = new SelectionList();

            _Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
            // Only the first entry is offered unconditionally. The other three depend on
            // IsAdjustmentValuesVisible, which requires newer firmware, a LoRa mode and
            // integration value 1. MeasValueList applies the same test, so the selectable
            // simulations match the measured values on display.
            if (IsAdjustmentValuesVisible(arg))
            {
                _Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")));
                _Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")));
                _Simulation_MeasuredValueList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
            }

            return _Simulation_MeasuredValueList;
        }


        #endregion Simulation

        #region Communication

        [DtmFunction("Auswahl für Lora Band (nur im ServiceLogin sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList LoraBandList(DtmMethodArgument arg)
        {
            // The first three bands carry no visibility function. The last three carry
            // LoraBandListExtendedVisible together with this arg, so their presence depends on the
            // LoRa module version through FilterVisibleItems, which also receives
            // GenerateMaxEnumList.
            SelectionList _loraBandList = new SelectionList();

            _loraBandList.Items.AddExt(new SelctionListItem("5", "EU868"), null, null);
            _loraBandList.Items.AddExt(new SelctionListItem("8", "US915"), null, null);
            _loraBandList.Items.AddExt(new SelctionListItem("0", "AS923"), null, null);
            _loraBandList.Items.AddExt(new SelctionListItem("1", "AU915"), new BoolFunction(LoraBandListExtendedVisible), arg);
            _loraBandList.Items.AddExt(new SelctionListItem("6", "KR920"), new BoolFunction(LoraBandListExtendedVisible), arg);
            _loraBandList.Items.AddExt(new SelctionListItem("7", "IN865"), new BoolFunction(LoraBandListExtendedVisible), arg);

            return _loraBandList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Auswahl für LTE Mode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList LteModeList(DtmMethodArgument arg)
        {
            // A fixed list of three modes with no visibility functions and no filtering. The third
            // label comes from the dictionary; the first two are literal texts.
            SelectionList _lteModeList = new SelectionList();

            _lteModeList.Items.AddExt(new SelctionListItem("0", "NB-IoT"), null, null);
            _lteModeList.Items.AddExt(new SelctionListItem("1", "LTE Cat-M1"), null, null);
            _lteModeList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("1543")), null, null);

            return _lteModeList;
        }

        [DtmFunction("Auswahl für APN Authentifizierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList LteAuthenticationList(DtmMethodArgument arg)
        {
            // A fixed list of APN authentication types. The values 0 to 2 are what the device
            // variable stores, and the labels are literal and untranslated.
            SelectionList _lteAuthenticationList = new SelectionList();

            _lteAuthenticationList.Items.AddExt(new SelctionListItem("0", "None"), null, null);
            _lteAuthenticationList.Items.AddExt(new SelctionListItem("1", "PAP"), null, null);
            _lteAuthenticationList.Items.AddExt(new SelctionListItem("2", "CHAP"), null, null);

            return _lteAuthenticationList;
        }

        [DtmFunction("Betriebsmodus für WakeUp/OutOfOperation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList BatterySupplyModeList(DtmMethodArgument arg)
        {
            // Two operating modes, both labelled from the dictionary. The list is not filtered and
            // does not depend on any device variable.
            SelectionList _batterySupplyModeList = new SelectionList();

            _batterySupplyModeList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("5253")), null, null);
            _batterySupplyModeList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("30041")), null, null);

            return _batterySupplyModeList;
        }

        /// <summary>
        /// Übertragungsart: NB-IoT, NB-IoT + CatM1, LoRa 
        /// </summary>
        [DtmFunction("Auswahlmöglichkeiten für die Übertragungsart")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList NarrowBandCommunicationModeList(DtmMethodArgument arg)
        {
            SelectionList _narrowBandCommunicationModeList = new SelectionList();

            // Entry values come from NarrowBandCommMode cast to int, so they match the comparisons
            // in IsNarrowBandCommModeLora and the other mode checks. Each entry is tied to device
            // capability flags: pure LoRa needs the LoRa flag, the mixed mode needs all three
            // radio flags, and NB-IoT needs both the NB-IoT and Cat-M1 flags. None is not offered.
            _narrowBandCommunicationModeList.Items.AddExt(new SelctionListItem(((int)NarrowBandCommMode.Lora).ToString(), arg.Dictionary.Text("UserA_sId_200408_120852")), new BoolFunction(IsLoraVisible), arg);
            _narrowBandCommunicationModeList.Items.AddExt(new SelctionListItem(((int)NarrowBandCommMode.NBIoTLora).ToString(), arg.Dictionary.Text("UserA_sId_200414_090520")), new BoolFunction(IsNbIotLoraVisible), arg);
            _narrowBandCommunicationModeList.Items.AddExt(new SelctionListItem(((int)NarrowBandCommMode.NBIoT).ToString(), arg.Dictionary.Text("userB_sId_439")), new BoolFunction(IsNbIotCatM1Visible), arg);

            // The visibility functions attached above only take effect through FilterVisibleItems.
            // Returning the unfiltered list would leave the mode choices independent of the
            // device's radio flags.
            return _narrowBandCommunicationModeList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        #endregion Communication

        #region Time

        /// <summary>
        /// Auslöser für Versand im Mess- und Übertragungsintervall
        /// </summary>
        [DtmFunction("Auslöser für Versand im Mess- und Übertragungsintervall")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList WakeUpTimeConfigModeList(DtmMethodArgument arg)
        {
            // Values 0 and 1 are the two WakeUpTimeConfig_Mode states. With 0,
            // WakeUpTriggerTimeVisible shows the single send time. With 1,
            // WakeUpTriggerIntervalVisible shows the interval settings.
            SelectionList _wakeUpTimeConfigModeList = new SelectionList();

            _wakeUpTimeConfigModeList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("6303")), null, null);
            _wakeUpTimeConfigModeList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("6436")), null, null);

            return _wakeUpTimeConfigModeList;
        }

        /// <summary>
        /// Liste mit den Wochentagen für die Echtzeituhr
        /// </summary>
        [DtmFunction("Echtzeituhr: Einstellung Wochentag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList WeekdayList(DtmMethodArgument arg)
        {
            // Values are single-bit weekday codes, from Sunday 1 to Saturday 64 in the order
            // listed. These are the same codes GetCurrentWeekDay produces for Time_WeekDay after a
            // date edit.
            SelectionList list = new SelectionList();

            list.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("UserA_sId_200505_071624")));
            list.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("UserA_sId_200505_072059")));
            list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("UserA_sId_200505_072120")));
            list.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("UserA_sId_200505_072141")));
            list.Items.AddExt(new SelctionListItem("16", arg.Dictionary.Text("UserA_sId_200505_072210")));
            list.Items.AddExt(new SelctionListItem("32", arg.Dictionary.Text("UserA_sId_200505_072233")));
            list.Items.AddExt(new SelctionListItem("64", arg.Dictionary.Text("UserA_sId_200505_072252")));

            return list;
        }

        /// <summary>
        /// Versandintervall für Versand im Mess- und Übertragungsintervall
        /// </summary>
        [DtmFunction("Versandintervall für Versand im Mess- und Übertragungsintervall")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,")]
        [UsedFunctions("TransmissionIntervallV2Visible,WakeUpTimeIntervalList1Visible,WakeUpTimeIntervalList3Visible,WakeUpTimeIntervalList5Visible,WakeUpTimeIntervalList10Visible,WakeUpTimeIntervalList15Visible,WakeUpTimeIntervalList30Visible,WakeUpTimeIntervalList60Visible,WakeUpTimeIntervalList120Visible,WakeUpTimeIntervalList180VisibleWakeUpTimeIntervalList240Visible,WakeUpTimeIntervalList360Visible,WakeUpTimeIntervalList480Visible,WakeUpTimeIntervalList720Visible,WakeUpTimeInterval24Visible")]
        [DDExportableList()]
        public SelectionList WakeUpTimeIntervalList(DtmMethodArgument arg)
        {
            // Two list shapes are built, values in minutes. On newer firmware
            // (TransmissionIntervallV2Visible), a 10-minute and a 1440-minute entry are added, and
            // each entry carries a visibility predicate. Otherwise nine fixed entries from 15 to
            // 720 are listed without predicates.
            SelectionList _wakeUpTimeIntervalList = new SelectionList();
            // 10/15/30/60/120/180/240/360/480/720/1440 (FW -> 1.3.1)
            if (TransmissionIntervallV2Visible(arg))
            {
                // Each predicate passes its entry's minutes to WakeUpTimeIntervalListTimeVisible.
                // In interval mode with pure NB-IoT, that keeps only values that divide
                // BulkTransmissionControl_IntervalMinutes and are not larger than it; in any other
                // mode every entry stays visible.
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("UserA_sId_221118_110748")), new BoolFunction(WakeUpTimeIntervalList10Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("UserA_sId_210203_103843")), new BoolFunction(WakeUpTimeIntervalList15Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("UserA_sId_210203_103913")), new BoolFunction(WakeUpTimeIntervalList30Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("userC_vdsID_567")), new BoolFunction(WakeUpTimeIntervalList60Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("UserA_sId_210203_104005")), new BoolFunction(WakeUpTimeIntervalList120Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("UserA_sId_210203_104034")), new BoolFunction(WakeUpTimeIntervalList180Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("UserA_sId_210203_104102")), new BoolFunction(WakeUpTimeIntervalList240Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("UserA_sId_210203_104133")), new BoolFunction(WakeUpTimeIntervalList360Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("userC_vdsID_568")), new BoolFunction(WakeUpTimeIntervalList480Visible), arg);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("UserD_sId_160623_145945")), new BoolFunction(WakeUpTimeIntervalList720Visible), arg);
                // The 1440 entry uses WakeUpTimeInterval24Visible instead. It therefore appears
                // only when WakeUpTimeConfig_Mode is 0, and never in interval mode.
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("1440", arg.Dictionary.Text("UserE_sId_160607_095218")), new BoolFunction(WakeUpTimeInterval24Visible), arg);
            }
            else // 15/30/60/120/180/240/360/480/720
            {
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("UserA_sId_210203_103843")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("UserA_sId_210203_103913")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("userC_vdsID_567")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("UserA_sId_210203_104005")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("UserA_sId_210203_104034")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("UserA_sId_210203_104102")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("UserA_sId_210203_104133")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("userC_vdsID_568")), null, null);
                _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("UserD_sId_160623_145945")), null, null);
            }

            // PostEditBulkTransmissionInterval calls this method and uses the filtered result to
            // decide whether the stored measuring interval is still selectable. Changing the
            // filtering here changes which value that hook falls back to.
            return _wakeUpTimeIntervalList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Versandintervall für Versand im Mess- und Übertragungsintervall
        /// </summary>
        [DtmFunction("Versandintervall für Versand im Mess- und Übertragungsintervall (für Mobilfunk)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList BulkTransmissionIntervalList(DtmMethodArgument arg)
        {
            // The bulk interval list is fixed: ten entries from 15 minutes to 1440, with no
            // 10-minute entry and no visibility predicates. The value chosen here becomes
            // BulkTransmissionControl_IntervalMinutes, which then limits the measuring intervals
            // WakeUpTimeIntervalList offers.
            SelectionList _wakeUpTimeIntervalList = new SelectionList();

            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("UserA_sId_210203_103843")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("UserA_sId_210203_103913")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("userC_vdsID_567")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("UserA_sId_210203_104005")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("UserA_sId_210203_104034")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("UserA_sId_210203_104102")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("UserA_sId_210203_104133")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("userC_vdsID_568")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("UserD_sId_160623_145945")), null, null);
            _wakeUpTimeIntervalList.Items.AddExt(new SelctionListItem("1440", arg.Dictionary.Text("UserE_sId_160607_095218")), null, null);

            return _wakeUpTimeIntervalList;
        }

        #endregion Time

        #region Data integration

        /// <summary>
        /// Liste ob die Integration in ein ZALVAREN System oder in ein anderes System erfolgen soll
        /// </summary>
        [DtmFunction("Liste ob die Integration in ein ZALVAREN System oder in ein anderes System erfolgen soll")]
        [UsedVariables("")]
        [UsedFunctions("IsNarrowBandCommModeLora")]
        [DDExportableList()]
        public SelectionList DataIntegrationList(DtmMethodArgument arg)
        {
            SelectionList _narrowBandMode = new SelectionList();

            // Entry 0 is always present. Entry 1 is added only in a LoRa mode, pure or mixed. On
            // newer firmware, PostEditNarrowBandCommunicationMode resets a stored 1 to 0 when the
            // mode leaves LoRa, keeping the stored value inside this list.
            _narrowBandMode.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("UserA_sId_220623_132310")), null, null);
            if (IsNarrowBandCommModeLora(arg))
                _narrowBandMode.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("UserA_sId_220623_132335")), null, null);

            return _narrowBandMode;
        }

        #endregion Data integration

        #region Event mode

        /// <summary>
        /// Liste Triggertyp
        /// </summary>
        [DtmFunction("Seite Event Mess. und Übertragungsintervall: Liste für Triggertyp")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EventModeTriggerTypeList(DtmMethodArgument arg)
        {
            SelectionList _eventTriggerTypeList = new SelectionList();

            // Values 0 and 1 are labelled with the literal comparison signs <= and >=, not with
            // dictionary texts.
            _eventTriggerTypeList.Items.AddExt(new SelctionListItem("0", "<="), null, null);
            _eventTriggerTypeList.Items.AddExt(new SelctionListItem("1", ">="), null, null);

            return _eventTriggerTypeList;
        }

        /// <summary>
        /// Intervalle für Messung/Versand bei Eventmessung
        /// </summary>
        [DtmFunction("Intervall Messung/Versand für Eventmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EventModeIntervalMinutesList(DtmMethodArgument arg)
        {
            SelectionList _eventModeIntervalMinutesList = new SelectionList();

            // Uses the same minute values and dictionary keys as the newer-firmware measuring
            // interval list from 10 to 720. Unlike that list, it has no visibility predicates and
            // no 1440 entry.
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("UserA_sId_221118_110748")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("15", arg.Dictionary.Text("UserA_sId_210203_103843")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("30", arg.Dictionary.Text("UserA_sId_210203_103913")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("60", arg.Dictionary.Text("userC_vdsID_567")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("120", arg.Dictionary.Text("UserA_sId_210203_104005")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("180", arg.Dictionary.Text("UserA_sId_210203_104034")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("240", arg.Dictionary.Text("UserA_sId_210203_104102")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("360", arg.Dictionary.Text("UserA_sId_210203_104133")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("480", arg.Dictionary.Text("userC_vdsID_568")), null, null);
            _eventModeIntervalMinutesList.Items.AddExt(new SelctionListItem("720", arg.Dictionary.Text("UserD_sId_160623_145945")), null, null);

            return _eventModeIntervalMinutesList;
        }

        #endregion

        #region Lora

        /// <summary>
        /// String für Join 'Ausführen'  
        /// </summary>
        [DtmFunction("Aktuelle LoRa Einstellungen in den DownloadJob übernehmen")]
        [UsedVariables("LoRa_ApplicationEUI_ApplicationEUI, LoRa_ApplicationKey_ApplicationKey")]
        [UsedFunctions("")]
        public string JoinProcessLoraXml(DtmMethodArgument arg)
        {
            string xmlString = "";

            // When communication is not possible, the empty string set above is returned, so the
            // caller receives no XML instead of an error.
            if (arg.Context.CommunicationPossible)
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // The document starts from a bare LoRa element, and the two current variable
                // values are added as attributes, giving the form <LoRa LoRa_ApplicationEUI="..."
                // LoRa_ApplicationKey="..."/>. XmlDocument escapes attribute text when
                // serialising, so special characters in the values stay inside their attributes.
                xmlDoc.LoadXml("<LoRa/>");
                System.Xml.XmlElement xmlToParse = (System.Xml.XmlElement) xmlDoc.SelectSingleNode("LoRa");
                xmlToParse.SetAttribute("LoRa_ApplicationEUI", arg.Variables.GetVariable("LoRa_ApplicationEUI_ApplicationEUI").ValueStr);
                xmlToParse.SetAttribute("LoRa_ApplicationKey", arg.Variables.GetVariable("LoRa_ApplicationKey_ApplicationKey").ValueStr);
                // InnerXml yields the serialised root element only. There is no XML declaration,
                // because LoadXml was given none.
                xmlString = xmlDoc.InnerXml.ToString();
            }

            return xmlString;
        }

        #endregion Lora

        #region Function visible

        /// <summary>
        /// Versanart abhängig zur Sichtbarkeit auswählen
        /// </summary>
        [DtmFunction("Ist bei Funkübertragung Lora oder  NB-IoT/Cat-M1 + Lora ausgewählt?")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeLora(DtmMethodArgument arg)
        {
            // True for pure LoRa (2) and for the mixed NB-IoT plus LoRa mode (3). None (0) and
            // NB-IoT (1) give false.
            return ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.Lora) ||
                (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora));
        }

        /// <summary>
        /// Versanart abhängig zur Sichtbarkeit auswählen
        /// </summary>
        [DtmFunction("Ist bei Funkübertragung NB-IoT/Cat-M1 oder NB-IoT/Cat-M1 + Lora ausgewählt?")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeNBIoT(DtmMethodArgument arg)
        {
            // The NB-IoT counterpart: true for NBIoT (1) and NBIoTLora (3). The mixed mode
            // therefore counts as both LoRa and NB-IoT.
            return ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT) ||
                (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora));
        }

        /// <summary>
        /// Versanart abhängig zur Sichtbarkeit auswählen
        /// </summary>
        [DtmFunction("Ist bei Funkübertragung NB-IoT/Cat-M1 ausgewählt? + ServiceLogin")]
        [UsedVariables("NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("")]
        public bool IsNarrowBandCommModeNBIoTService(DtmMethodArgument arg)
        {
            // Applies the same mode test as IsNarrowBandCommModeNBIoT, gated by IsZalvarenService.
            // Because && short-circuits, the mode variable is not read when that gate returns
            // false.
            return (IsZalvarenService(arg) &&
                    ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT) ||
                    (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoTLora)
                    )
                   );
        }

        /// <summary>
        /// Unconditionally true for this device family, overriding the value from the base class.
        /// </summary>
        [DtmFunction("Gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// GPS counts as available when either the NB-IoT or the Cat-M1 configuration flag is 1. A
        /// device with only the LoRa flag gives false.
        /// </summary>
        [DtmFunction("Gibt an ob GPS vorhanden ist")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT,DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("")]
        public bool IsGpsAvailable(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1 || arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1);
        }

        /// <summary>
        /// Always true, so the weekday setting (WeekdayList, Time_WeekDay) applies to every device
        /// handled by this class.
        /// </summary>
        [DtmFunction("gibt an ob bei der Echtzeituhr die Einstellung Wochentag vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool WeekdayAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Always true. The method takes no argument, so its result cannot depend on any device
        /// variable.
        /// </summary>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTimeUploadSupported()
        {
            return true;
        }

        /// <summary>
        /// Übertragungsintervall using instant value, no hyphen selected?
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt um sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("")]
        public bool WakeUpTriggerTimeVisible(DtmMethodArgument arg)
        {
            // WakeUpTriggerTimeVisible and WakeUpTriggerIntervalVisible test WakeUpTimeConfig_Mode
            // for 0 and 1 respectively. For those two values exactly one of them is true; for any
            // other value neither is.
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0;
        }


        /// <summary>
        /// Übertragungsintervall using instant interval, hyphen selected?
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("")]
        public bool WakeUpTriggerIntervalVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1;
        }

        /// <summary>
        /// Übertragungsintervall using instant interval, hyphen selected?
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool WakeUpTriggerIntervalMinVisible(DtmMethodArgument arg)
        {
            // Performs the same test as WakeUpTriggerIntervalVisible: true only when
            // WakeUpTimeConfig_Mode is 1.
            return (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1);
        }

        [DtmFunction("Übertragungsintervall Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode,WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public bool WakeUpTriggerAreaVisible(DtmMethodArgument arg)
        {
            // The from/to area is shown only in interval mode and only while all-day sending
            // (WakeUpTriggerTimeDay) is off. PostEditWakeUpTriggerTimeDay and the post-read hooks
            // maintain that flag.
            return (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1 && arg.Variables.GetVariable("WakeUpTriggerTimeDay").ValueInt == 0);
        }

        [DtmFunction("Übertragungsintervall (Mobilfunk) Versand erfolgt alle sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode,NarrowBandCommunicationMode_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool BulkTransmissionIntervalVisible(DtmMethodArgument arg)
        {
            // The bulk interval field needs newer firmware, interval mode and pure NB-IoT; unlike
            // IsNarrowBandCommModeNBIoT, the mixed mode 3 is excluded. These are the same three
            // conditions under which PostEditNarrowBandCommunicationMode and
            // PostEditWakeUpTimeConfigMode call PostEditBulkTransmissionInterval.
            return (TransmissionIntervallV2Visible(arg) &&
                (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1) &&
                (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT)
                );
        }


        /// <summary>
        /// Übertragungsintervall using instant interval, hyphen selected?
        /// </summary>
        [DtmFunction("Übertragungsintervall Versand erfolgt um sichtbar?")]
        [UsedVariables("WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool WakeUpTimeInterval24Visible(DtmMethodArgument arg)
        {
            // Gates the 1440 entry of WakeUpTimeIntervalList, which is visible only for a single
            // send time (mode 0) on newer firmware.
            return (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0) && TransmissionIntervallV2Visible(arg);
        }

        /// <summary>
        /// Messintervalle 1 Minute sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList1Visible(DtmMethodArgument arg)
        {
            // This and the following wrappers each pass their fixed minute count to
            // WakeUpTimeIntervalListTimeVisible, so every rule lives in that one method.
            return WakeUpTimeIntervalListTimeVisible(arg, 1);
        }

        /// <summary>
        /// Messintervalle 3 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList3Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 3);
        }

        /// <summary>
        /// Messintervalle 5 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList5Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 5);
        }

        /// <summary>
        /// Messintervalle 10 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList10Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 10);
        }

        /// <summary>
        /// Messintervalle 15 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList15Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 15);
        }

        /// <summary>
        /// Messintervalle 30 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList30Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 30);
        }

        /// <summary>
        /// Messintervalle 60 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList60Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 60);
        }

        /// <summary>
        /// Messintervalle 120 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList120Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 120);
        }

        /// <summary>
        /// Messintervalle 180 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList180Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 180);
        }

        /// <summary>
        /// Messintervalle 240 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList240Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 240);
        }

        /// <summary>
        /// Messintervalle 360 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList360Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 360);
        }

        /// <summary>
        /// Messintervalle 480 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList480Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 480);
        }

        /// <summary>
        /// Messintervalle 720 Minuten sichtbar?
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("WakeUpTimeIntervalListTimeVisible")]
        public bool WakeUpTimeIntervalList720Visible(DtmMethodArgument arg)
        {
            return WakeUpTimeIntervalListTimeVisible(arg, 720);
        }

        /// <summary>
        /// Messintervalle Minuten sichtbar, abhängig vom bulk Zyklus
        /// </summary>
        [DtmFunction("Messung abhängig von Versand sichtbar")]
        [UsedVariables("WakeUpTimeConfig_Mode,NarrowBandCommunicationMode_Mode,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("")]
        public bool WakeUpTimeIntervalListTimeVisible(DtmMethodArgument arg, int diffTime)
        {
            // The divisor rule applies only in interval mode with pure NB-IoT; otherwise every
            // interval stays visible. Example with BulkTransmissionControl_IntervalMinutes = 180:
            // 10, 15, 30, 60 and 180 pass, being no larger than 180 and dividing it. 120 fails
            // because 180 % 120 = 60, and 240 upwards fail the size test. diffTime must be
            // nonzero, since it is the divisor.
            if ((arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1) && 
                (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT))
                return (diffTime <= arg.Variables.GetVariable("BulkTransmissionControl_IntervalMinutes").ValueInt && 
                        arg.Variables.GetVariable("BulkTransmissionControl_IntervalMinutes").ValueInt % diffTime == 0);
            else
                return true;
        }

        /// <summary>
        /// Nur anzeigen bei Geräten mit Lin.-Prozent Wert
        /// </summary>
        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            // Always false, so the bar graph is hidden for this family, overriding the base class.
            return false;
        }

        /// <summary>
        /// Lora  sichtbar
        /// </summary>
        [DtmFunction("Nur anzeigen wenn 859.Lora auf True steht")]
        [UsedVariables("DeviceConfig_PULSA4x_LoRa")]
        [UsedFunctions("")]
        public bool IsLoraVisible(DtmMethodArgument arg)
        {
            // A LoRa capability flag of exactly 1 enables the pure LoRa entry in
            // NarrowBandCommunicationModeList; any other value hides it.
            return (arg.Variables.GetVariable("DeviceConfig_PULSA4x_LoRa").ValueInt == 1);
        }

        /// <summary>
        /// Gemischt - NB-IoT und Cat-M1 und Lora sichtbar
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT,859.Cat-M1 u. 859.Lora auf True stehen")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1, DeviceConfig_PULSA4x_LoRa")]
        [UsedFunctions("")]
        public bool IsNbIotLoraVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // All three radio flags must be 1 for the mixed mode to be offered. A device with LoRa
            // and only one of NB-IoT or Cat-M1 does not get it.
            if ((arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1) &&
                (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1) &&
                (arg.Variables.GetVariable("DeviceConfig_PULSA4x_LoRa").ValueInt == 1))
                    ret = true;
            return ret;
        }

        /// <summary>
        /// NB-IoT / Cat-M1 sichtbar
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT u. 859.Cat-M1 auf True stehen")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("")]
        public bool IsNbIotCatM1Visible(DtmMethodArgument arg)
        {
            bool ret = false;
            // Requires both the NB-IoT and the Cat-M1 flag. PskVisible returns this same result,
            // so the network access code field appears exactly on devices that can offer the
            // NB-IoT mode.
            if ((arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1) && 
                (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1))
                    ret = true;
            return ret;
        }

        /// <summary>
        /// NB-IoT / Cat-M1 sichtbar für ServiceLogin
        /// </summary>
        [DtmFunction("Nur anzeigen wenn P859.NB-IoT u. 859.Cat-M1 auf True stehen + ZALVARENService")]
        [UsedVariables("DeviceConfig_PULSA4x_NB_IoT, DeviceConfig_PULSA4x_Cat_M1")]
        [UsedFunctions("IsZalvarenService")]
        public bool IsNbIotCatM1VisibleService(DtmMethodArgument arg)
        {
            bool ret = false;
            // Applies the same flag test as IsNbIotCatM1Visible, but only after IsZalvarenService
            // returns true. The service check comes first, so the flags are read only in that
            // case.
            if (IsZalvarenService(arg) &&
                (arg.Variables.GetVariable("DeviceConfig_PULSA4x_NB_IoT").ValueInt == 1) &&
                (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Cat_M1").ValueInt == 1))
                ret = true;
            return ret;
        }

        [DtmFunction("Ist im Gerät ein Netzwerk-Zugangscode (PSK) aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("IsNbIotCatM1Visible")]
        public override bool PskVisible(DtmMethodArgument arg)
        {
            // The PSK field follows the device's cellular capability, not the selected
            // transmission mode. A device with both flags shows it even while a LoRa mode is
            // selected.
            return IsNbIotCatM1Visible(arg);
        }

        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Overrides the base class so that the device test function is not offered for this
            // family.
            return false; // #53470 : only visible, for Aura not yet implemented
        }

        /// <summary>
        /// Abhängig von der Firmware Version und der Datenintegration  
        /// </summary>
        [DtmFunction("Abgleich, Skalierung u. Linearisierung nur anzeigen wenn bei der Datenintegration ein anderes System ausgewählt wurde")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration")]
        [UsedFunctions("DataIntegrationVisible")]
        public bool IsAdjustmentValuesVisible(DtmMethodArgument arg)
        {
            // Requires both a visible integration page (newer firmware and a LoRa mode) and
            // integration value 1. A leftover 1 on older firmware or in pure NB-IoT is ignored,
            // because the first test already fails.
            return (DataIntegrationVisible(arg) && arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").ValueInt == 1);
        }


        /// <summary>
        /// Abhängig von der Firmware Version  
        /// </summary>
        [DtmFunction("Sichtbarkeit Seite Datenintegration in ZALVAREN-System oder anderem System?")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsNarrowBandCommModeLora")]
        public bool DataIntegrationVisible(DtmMethodArgument arg)
        {
            // Wraps the firmware version variable in DeviceVersionInfo and compares its Composite
            // with 1030001. TransmissionIntervallV2Visible uses the same threshold, so the two
            // must change together to keep the integration page and the revised interval page in
            // step.
            DeviceVersionInfo versionDevice = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // Integration only applies in a LoRa mode, so in pure NB-IoT the page stays hidden
            // even on newer firmware.
            return versionDevice.Composite >= 1030001 && IsNarrowBandCommModeLora(arg);
        }

        /// <summary>
        /// Abhängig von der Firmware Version  
        /// </summary>
        [DtmFunction("Sichtbarkeit der überarbeiteten Seite Mess- und Übertragungsintervall")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool TransmissionIntervallV2Visible(DtmMethodArgument arg)
        {
            DeviceVersionInfo versionDevice = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // Many list shapes, labels and post-edit steps in this class branch on this single
            // test, making it the switch between the older and the revised interval page.
            return versionDevice.Composite >= 1030001;
        }

        /// <summary>
        /// Datenintegration in ZALVAREN System - Adressen Feld sichtbar?
        /// </summary>
        [DtmFunction("Adresse nur sichtbar, wenn die Datenintegration in das ZALVAREN-System ist")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration")]
        [UsedFunctions("DataIntegrationVisible")]
        public bool DataIntegrationAddressVisible(DtmMethodArgument arg)
        {
            // Mirrors IsAdjustmentValuesVisible: the address field appears for integration 0 and
            // the adjustment values for 1. On a visible integration page, exactly one of the two
            // is shown.
            if (DataIntegrationVisible(arg) && arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").ValueInt == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Button Eventmessung
        /// </summary>
        [DtmFunction("Sichtbarkeit der Event-Messung")]
        [UsedVariables("EventMode_EnableFlag")]
        [UsedFunctions("")]
        public bool EventModeActiveVisible(DtmMethodArgument arg)
        {
            // Event mode visibility follows EventMode_EnableFlag being exactly 1.
            // EventModeActiveServiceLoginVisible applies the same test behind the
            // IsZalvarenService gate.
            return (arg.Variables.GetVariable("EventMode_EnableFlag").ValueInt == 1);
        }

        /// <summary>
        /// Button Eventmessung
        /// </summary>
        [DtmFunction("Sichtbarkeit der Event-Messung")]
        [UsedVariables("EventMode_EnableFlag")]
        [UsedFunctions("")]
        public bool EventModeActiveServiceLoginVisible(DtmMethodArgument arg)
        {
            return IsZalvarenService(arg) && (arg.Variables.GetVariable("EventMode_EnableFlag").ValueInt == 1);
        }

        /// <summary>
        /// ApplikationsLora  für ServiceLogin - Auswahlmöglichkeiten AU915,KR920,IN865   
        /// </summary>
        [DtmFunction("Adresse nur sichtbar, wenn die Datenintegration in das ZALVAREN-System ist")]
        [UsedVariables("SoftwareVersionLoRaMainPart_VersionSystem,SoftwareVersionLoRaMainPart_VersionFunction,SoftwareVersionLoRaMainPart_VersionError")]
        [UsedFunctions("")]
        public bool LoraBandListExtendedVisible(DtmMethodArgument arg)
        {
            // The three LoRa module version parts are packed into a DeviceVersionInfo, and its
            // Composite is compared with that of version 1, 1, 3. At or above that value, the
            // bands AU915, KR920 and IN865 become selectable in LoraBandList.
            int versionSystem = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionSystem").ValueInt;
            int versionFunction = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionFunction").ValueInt;
            int versionError = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionError").ValueInt;

            DeviceVersionInfo MinversionDevice = new DeviceVersionInfo(1, 1, 3);
            DeviceVersionInfo versionDevice = new DeviceVersionInfo((byte)versionSystem, (byte)versionFunction, (byte)versionError);

            if (versionDevice.Composite >= MinversionDevice.Composite)
                return true;
            else
                return false;
        }

       /// <summary>
       /// Button  für GPs Position
       /// </summary>
        [DtmFunction("Sichtbarkeit des Button zur Bestimmung der GPS Position")]
        [UsedVariables("GNSSConfig_Active")]
        [UsedFunctions("")]
        public bool GetGpsPositionVisible(DtmMethodArgument arg)
        {
            // True only when GNSSConfig_Active is exactly 1. Any other value, including an
            // unexpected one, hides the GPS position button.
            if (arg.Variables.GetVariable("GNSSConfig_Active").ValueInt == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Button  für ReJoin alle xx Tage
        /// </summary>
        [DtmFunction("Sichtbarkeit der Eingabe von Tagen für die Re-Join Funktion")]
        [UsedVariables("LoRa_RejoinInterval_LoRa_RejoinIntervalEnabled")]
        [UsedFunctions("")]
        public bool LoRaRejoinIntervalDaysVisible(DtmMethodArgument arg)
        {
            // The day entry for the periodic re-join appears only while its enable flag is 1.
            // LoRaRejoinIntervalUnit supplies the unit label shown beside that field.
            if (arg.Variables.GetVariable("LoRa_RejoinInterval_LoRa_RejoinIntervalEnabled").ValueInt == 1)
                return true;
            else
                return false;
        }

        #endregion

        #region measured values

        /// <summary>
        /// Messwert 
        /// </summary>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("IsAdjustmentValuesVisible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            MvItemInfoList list = new MvItemInfoList();

            // The first value is always listed. The four further values (the second
            // distance/height value, both proportional values and the scaled value) appear only
            // when IsAdjustmentValuesVisible is true, the same condition that gates the extra
            // simulation entries.
            list.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
            if (IsAdjustmentValuesVisible(arg))
            {
                list.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
                list.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
                list.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
                list.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
            }

            return list;
        }

        #endregion measured values

        #region misc

        /// <summary>
        /// Typennummer auf Seite Extra Information ausgeben   
        /// </summary>
        [DtmFunction("DTM-Id ausgeben")]
        [UsedVariables("DeviceConfig_PULSA4x_Variant")]
        [UsedFunctions("")]
        public string GetAuraTypeNo(DtmMethodArgument arg)
        {
            // Same branch as DeviceBitmapFile: variant 0 is reported as A41, and any other value
            // as A42.
            if (arg.Variables.GetVariable("DeviceConfig_PULSA4x_Variant").ValueInt == 0)
                return "A41";
            else
                return "A42";
        }

        #endregion misc

        #region user feedback

        /// <summary>
        /// Fehlertext für Methode Join
        /// </summary>
        [DtmFunction("Fehlerbeschreibung bei 'Join ausführen'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetJoinProcessLoraMessage(DtmMethodArgument arg, string stateNo)
        {
            // The generic error text is the starting value. State "0", unlisted codes and any
            // string the switch does not name all return it; only the listed codes replace it.
            string subdevicetype = arg.Dictionary.Text("userB_sId_248");  //Executing error
            switch (stateNo)
            {
                case "0":
                    break;
                case "1": // in progress
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104011");
                    break;
                case "2": //successful
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104053");
                    break;
                case "6": // out of range
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104449");
                    break;

                case "9": // join  not successful
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104700");
                    break;
                case "3":
                case "8": // mic. Error
                    // Codes 3 and 8 share one text, and codes 4, 5, 7 and 10 to 13 share another.
                    // Adding a new state code means adding its case here, or it falls through to
                    // the generic text.
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104222");
                    break;

                case "4":
                case "5":
                case "7":
                case "10":
                case "11":
                case "12":
                case "13":  // other fault
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_104350");
                    break;

                default:
                    break;
            }
            return subdevicetype;
        }

        /// <summary>
        /// Fehlertext für Methode messwerte versenden
        /// </summary>
        [DtmFunction("Fehlerbeschreibung bei 'Messwerte versenden' ausführen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetSendValueAuraMessage(DtmMethodArgument arg, string stateNo)
        {
            // As in the join message, the generic error text is the starting value. It is kept for
            // "0", "5", "11" and any code not listed.
            string subdevicetype = arg.Dictionary.Text("userB_sId_248");  //Executing error
            switch (stateNo)
            {
                case "0": //send data
                    break;
                case "1": //wait Downlink
                    // Mode value 2 is NarrowBandCommMode.Lora. Pure LoRa therefore gets the resend
                    // request text, and every other mode gets the alternative waiting text.
                    if (arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == 2)
                        subdevicetype = arg.Dictionary.Text("UserA_sId_210803_125515"); //Desired data not yet received. Please send data again 
                    else
                        subdevicetype = arg.Dictionary.Text("UserA_sId_200715_085912");
                    break;
                case "2": //wait for start
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_090006");
                    break;
                case "3": //no lora, using lorawan
                    // Error cases build a composite string: the status text for number 825 (or 828
                    // further down) from GetStatusText, then a bracket holding two dictionary
                    // texts, the status number and a detail code. Case "3", for instance, appends
                    // " 825 - ", the second text and " 31156)". Cases sharing a status number
                    // differ only in their detail code.
                    subdevicetype = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31156)";
                    break;
                case "4": //lora device busy
                    subdevicetype = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31153)";
                    break;
                case "5": //connection successful
                    break;
                case "6": //error lora up status
                    subdevicetype = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31155)";
                    break;
                case "7": //wait for update
                    subdevicetype = arg.Dictionary.Text("UserA_sId_200715_085731");
                    break;
                case "8": //lora no success
                    subdevicetype = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31150)";
                    break;
                case "9": //no nb-iot or m1
                case "10": //no connection possible
                    subdevicetype = GetStatusText(arg, 825) + " (" + arg.Dictionary.Text("3606") + " 825 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31157)";
                    break;
                case "11": //no coap, start?
                    break;
                case "12": //not compliant
                    // Codes 12 to 17 use status 828, with detail codes 31161 to 31166 in the same
                    // order.
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31161)";
                    break;
                case "13": //no response
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31162)";
                    break;
                case "14": //empty response
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31163)";
                    break;
                case "15": //timeout
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31164)";
                    break;
                case "16": //elementid does not exist
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31165)";
                    break;
                case "17": //timeout
                    subdevicetype = GetStatusText(arg, 828) + " (" + arg.Dictionary.Text("3606") + " 828 - " + arg.Dictionary.Text("userE_sId_140220_111929") + " 31166)";
                    break;
                default:  // other fault
                    break;
            }
            return subdevicetype;
        }

        #endregion user feedback

        #region display

        /// <summary>
        /// Bei Nutzung von NB-IoT / Cat-M1 Bezeichnung des Labels 
        /// </summary>
        [DtmFunction("Label für Versand auf Seite Mess- und Übertragungsintervall")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public string WakeUpTimeIntervalLabelId(DtmMethodArgument arg)
        {
            // Returns a dictionary key, not translated text. On older firmware the default key is
            // used whatever the mode. On newer firmware, pure NB-IoT or a single send time (mode
            // 0) selects the second key; interval mode with pure LoRa or the mixed mode selects
            // the third.
            string labelId = "6440"; //Versand alle
            if (TransmissionIntervallV2Visible(arg))
            {
                if ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT) ||
                    (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 0))
                    labelId = "UserE_sId_160620_110014"; //Versand um
                else
                    labelId = "UserA_sId_221117_143006"; //Messung erfolgt alle
            }
            return labelId;
        }

        /// <summary>
        /// Legt Einheitenbezeichnung für Tag fest   
        /// </summary>
        [DtmFunction("Einheit für Tage (Service-Abfrage alle xTage)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LoRaRejoinIntervalUnit(DtmMethodArgument arg)
        {
            // Returns only the translated unit text; the result does not depend on any device
            // variable.
            return arg.Dictionary.Text("userB_sId_13"); //Tage
        }

        /// <summary>
        /// Legt aktiv/inaktiv des Button fest   
        /// </summary>
        [DtmFunction("Button Join 'Ausführen' bedienbar?")]
        [UsedVariables("LoRa_ApplicationEUI_ApplicationEUI, LoRa_ApplicationKey_ApplicationKey")]
        [UsedFunctions("")]
        public bool JoinProcessButtonEnabled(DtmMethodArgument arg)
        {
            // The join button needs both the application EUI and the application key to be
            // non-empty. Only emptiness is checked, not content. JoinProcessLoraXml sends these
            // same two values.
            return (arg.Variables.GetVariable("LoRa_ApplicationEUI_ApplicationEUI").ValueStr != "" && arg.Variables.GetVariable("LoRa_ApplicationKey_ApplicationKey").ValueStr != "");
        }

        #endregion

        #region Plausibility checks

        /// <summary>
        /// Temporärer Parameter 'Versand erfolgt um' auf Seite Mess- und Übertragungsintervall in Geräteparameter überführen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTime,WakeUpTimeConfigInstant_InstantTime_min")]
        [UsedFunctions("")]
        public bool PostEditWakeUpTriggerTime(DtmMethodArgument arg)
        {
            // hour and minute start at -1 and are used only after CheckSendingTime reports
            // success.
            int hour = -1;
            int minute = -1;
            if (CheckSendingTime(arg.Variables.GetVariable("WakeUpTriggerTime").ValueStr, ref hour, ref minute))
            {
                // The time becomes minutes since midnight and is stored as an offline value. If
                // CheckSendingTime yields hour 7 and minute 30, 7*60+30 = 450 is written.
                // PostReadWakeUpInstantTimeMin performs the reverse conversion.
                arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").SetOfflineValue(hour * 60 + minute);
            }
            else
            {
                // On rejection nothing is written. The message goes to OutParameter, and false is
                // returned to the caller.
                arg.OutParameter = arg.Dictionary.Text("21"); //Value out of range
                return false;
            }
            return true;
        }

        /// <summary>
        /// Temporärer Parameter 'ganztägig versenden' auf Seite Mess- und Übertragungsintervall in Geräteparameter überführen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'ganztägig versenden' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeDay,WakeUpTriggerTimeFrom,WakeUpTriggerTimeTo,WakeUpTimeConfigInterval_Start_min,WakeUpTimeConfigInterval_End_min")]
        [UsedFunctions("")]
        public bool PostEditWakeUpTriggerTimeDay(DtmMethodArgument arg)
        {
            // Only switching all-day on has an effect: both helper strings and both minute
            // variables are set to the whole day, 0 to 24*60-1 = 1439. Switching it off writes
            // nothing and returns false, leaving the previous from/to values in place.
            if (arg.Variables.GetVariable("WakeUpTriggerTimeDay").ValueInt == 1)
            {
                arg.Variables.GetVariable("WakeUpTriggerTimeFrom").SetOfflineValue("00:00");
                arg.Variables.GetVariable("WakeUpTriggerTimeTo").SetOfflineValue("23:59");

                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").SetOfflineValue(0);
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").SetOfflineValue(24 * 60 - 1);
            }
            else
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Vorbelegung für Datenintegration , Vorbelegung Messung/Versand
        /// </summary>
        [DtmFunction("Vorbelegung der Datenintegration wenn nötig anpassen, Vorbelegung Messung/Versand")]
        [UsedVariables("NarrowBandCommunicationIntegration_Integration,NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("DataIntegrationVisible,IsNarrowBandCommModeLora,TransmissionIntervallV2Visible,PostEditBulkTransmissionInterval")]
        public bool PostEditNarrowBandCommunicationMode(DtmMethodArgument arg)
        {
            // Two separate steps share the same firmware guard. The first clears integration value
            // 1 when the new mode is not a LoRa mode, because DataIntegrationList offers 1 only in
            // a LoRa mode.
            if (TransmissionIntervallV2Visible(arg))
            {
                //PostEdit bei Auswahl einer Versandart (Seite Kommunikation)
                if (!IsNarrowBandCommModeLora(arg) && (arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").ValueInt == 1))
                        arg.Variables.GetVariable("NarrowBandCommunicationIntegration_Integration").SetOfflineValue(0);
            }

            //Common
            if (TransmissionIntervallV2Visible(arg))
            {
                // The second step runs only for pure NB-IoT in interval mode, where the measuring
                // interval has to divide the bulk interval. PostEditBulkTransmissionInterval then
                // replaces an interval that is no longer offered. Its return value is ignored;
                // this method always returns true.
                if ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT) &&
                    (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1))
                {
                    //PostEdit bei Auswahl einer Versandart (Seite Kommunikation) oder PostEdit bei 'Mess- und Übertragungsintervall'  
                    PostEditBulkTransmissionInterval(arg);
                }
            }

            return true;
        }

        /// <summary>
        /// Einstellung für 'Messung erfolgt alle' bei Änderung Versandintervall
        /// </summary>
        [DtmFunction("Vorauswahl 'Messung erfolgt alle' bei Änderung des Versandintervalls")]
        [UsedVariables("WakeUpTimeConfigInterval_Interval_min,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("WakeUpTimeIntervalList")]
        public bool PostEditBulkTransmissionInterval(DtmMethodArgument arg)
        {
            // The list is rebuilt from the current variables, so its filtering already reflects
            // the new bulk interval or mode.
            SelectionList list = WakeUpTimeIntervalList(arg);

            if (list != null)
            {
                for (int i = 0; i < list.Items.Count; i++)
                {
                    // Example: bulk interval 60 and stored interval 120. The filtered list holds
                    // 10, 15, 30 and 60, since 120 is larger than 60 and 1440 needs mode 0. No
                    // match is found, so the stored interval becomes the last entry, 60. A stored
                    // 30 would match and leave everything unchanged.
                    if (list.Items[i].NumValue == arg.Variables.GetVariable("WakeUpTimeConfigInterval_Interval_min").ValueInt)
                        // Sichtbares WakeUpTimeConfigInterval_Interval_min gefunden
                        return true;
                }

                // Angezeigter Wert nicht gefunden > WakeUpTimeConfigInterval_Interval_min anpassen auf den letzten Wert aus der Faltliste (Sicher, dass es ein List mit min. 2 Einträgen gibt)
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Interval_min").SetOfflineValue(list.Items[list.Items.Count - 1].NumValue);
            }

            // True is returned whether or not a correction was made, so the caller cannot tell the
            // two cases apart from the result.
            return true;

        }

        /// <summary>
        /// Einstellung für 'Messung erfolgt alle' bei Änderung Auslöser für Versand
        /// </summary>
        [DtmFunction("Vorauswahl 'Messung erfolgt alle' bei Änderung Auslöser für Versand")]
        [UsedVariables("NarrowBandCommunicationMode_Mode,WakeUpTimeConfig_Mode,WakeUpTimeConfigInterval_Interval_min,BulkTransmissionControl_IntervalMinutes")]
        [UsedFunctions("TransmissionIntervallV2Visible")]
        public bool PostEditWakeUpTimeConfigMode(DtmMethodArgument arg)
        {
            if (TransmissionIntervallV2Visible(arg))
            {
                // Same condition and call as the second step of
                // PostEditNarrowBandCommunicationMode. Switching into interval mode with pure
                // NB-IoT also brings the measuring interval into line with the bulk interval.
                if ((arg.Variables.GetVariable("NarrowBandCommunicationMode_Mode").ValueInt == (int)NarrowBandCommMode.NBIoT) &&
                    (arg.Variables.GetVariable("WakeUpTimeConfig_Mode").ValueInt == 1))
                {
                    //PostEdit bei Auswahl einer Versandart (Seite Kommunikation) oder PostEdit bei 'Mess- und Übertragungsintervall'  
                    PostEditBulkTransmissionInterval(arg);
                }
            }

            return true;
        }


        /// <summary>
        /// Einstellung des Wochentags bei Änderung des Datums
        /// </summary>
        [DtmFunction("Bei Änderung des Datums wird der Wochentag aktualisiert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostEditRealTimeClockDate(DtmMethodArgument arg)
        {
            // Both variables hold seconds since 1970-01-01. Only the calendar date of the first
            // and the time of day of the second are combined, so any time part in the date value
            // and any date part in the time value are dropped.
            DateTime datevalue = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockDate").ValueDbl);
            DateTime timevalue = new DateTime(1970, 1, 1).AddSeconds(arg.Variables.GetVariable("RealTimeClockTime").ValueDbl);
            DateTime dateTime = new DateTime(datevalue.Year, datevalue.Month, datevalue.Day, timevalue.Hour, timevalue.Minute, timevalue.Second);

            // Example: a date value of 0 seconds is 1 January 1970, a Thursday, so Time_WeekDay
            // becomes 16.
            arg.Variables.GetVariable("Time_WeekDay").ValueInt = GetCurrentWeekDay(dateTime);

            return true;
        }


        /// <summary>
        /// Temporärer Parameter 'Versand erfolgt um' auf Seite Mess- und Übertragungsintervall aus Geräteparameter übernehmen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInstant_InstantTime_min,WakeUpTriggerTime")]
        [UsedFunctions("")]
        public void PostReadWakeUpInstantTimeMin(DtmMethodArgument arg)
        {
            // Reverse of the edit conversion: minutes since midnight are split into hours and a
            // remainder. For example, 450 gives hour 7 and minute 450 - 420 = 30, written as
            // "07:30" with two-digit padding.
            int minValue = arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").ValueInt;
            int hour = minValue / 60;
            int minute = minValue - hour * 60;

            // The helper string is written with SetOnlineValue; the edit and validation hooks
            // write their results back with SetOfflineValue.
            arg.Variables.GetVariable("WakeUpTriggerTime").SetOnlineValue((hour.ToString("00") + ":" + minute.ToString("00")));
        }

        /// <summary>
        /// Temporärer Parameter 'Versand von' auf Seite Mess- und Übertragungsintervall aus Geräteparameter übernehmen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'von' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInterval_Start_min, WakeUpTimeConfigInterval_End_min, WakeUpTriggerTimeFrom, WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public void PostReadWakeUpStartMin(DtmMethodArgument arg)
        {
            // Both bounds are read because the all-day flag depends on the pair: start 0 with end
            // 1439 sets WakeUpTriggerTimeDay to 1, and any other pair sets it to 0.
            // PostReadWakeUpEndMin repeats the same test, so the flag ends up the same whichever
            // hook runs last.
            int endValue = arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt;
            int minValue = arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt;
            int hour = minValue / 60;
            int minute = minValue - hour * 60;

            // A start of 390 minutes, for example, is shown as "06:30".
            arg.Variables.GetVariable("WakeUpTriggerTimeFrom").SetOnlineValue((hour.ToString("00") + ":" + minute.ToString("00")));

            if (minValue == 0 && endValue == 24 * 60 - 1)
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(1);
            else
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(0);
        }

        /// <summary>
        /// Temporärer Parameter 'Versand erfolgt um' auf Seite Mess- und Übertragungsintervall aus Geräteparameter übernehmen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' aus dem Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTimeConfigInterval_Start_min, WakeUpTimeConfigInterval_End_min,WakeUpTriggerTimeTo,WakeUpTriggerTimeDay")]
        [UsedFunctions("")]
        public void PostReadWakeUpEndMin(DtmMethodArgument arg)
        {
            int minValue = arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt;
            int endValue = arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt;
            // End minutes are formatted like the start: 1439 gives hour 23 and minute 59, written
            // as "23:59". That is also the text PostEditWakeUpTriggerTimeDay stores for the
            // all-day end.
            int hour = endValue / 60;
            int minute = endValue - hour * 60;

            arg.Variables.GetVariable("WakeUpTriggerTimeTo").SetOnlineValue((hour.ToString("00") + ":" + minute.ToString("00")));

            if (minValue == 0 && endValue == 24 * 60 - 1)
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(1);
            else
                arg.Variables.GetVariable("WakeUpTriggerTimeDay").SetOnlineValue(0);
        }


        /// <summary>
        /// Die SDS-Variable  SoftwareVersionLoRaMainPart_* als Device-Parameter SoftwareVersionLoRaMainPart dargestellen (z.B.  1.2.3.0.0000 )
        /// </summary>
        [DtmFunction("Zusammenfügen der SoftwareVersionLoRaMainPart zum ASCII-String")]
        [UsedVariables("SoftwareVersionLoRaMainPart_VersionSystem,SoftwareVersionLoRaMainPart_VersionFunction,SoftwareVersionLoRaMainPart_VersionError,SoftwareVersionLoRaMainPart_VersionCustomer,SoftwareVersionLoRaMainPart_BuildNumber")]
        [UsedFunctions("")]
        public void PostReadSoftwareVersionLoRaMainPart(DtmMethodArgument arg)
        {
            // Joins the five version parts with dots, in the order system, function, error,
            // customer, build. Each part is a plain decimal without padding, so parts 1, 2, 3, 0
            // and 0 give "1.2.3.0.0".
            string text = arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionSystem").ValueInt.ToString() + "." +
                          arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionFunction").ValueInt.ToString() + "." +
                          arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionError").ValueInt.ToString() + "." +
                          arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_VersionCustomer").ValueInt.ToString() + "." +
                          arg.Variables.GetVariable("SoftwareVersionLoRaMainPart_BuildNumber").ValueInt.ToString();

            arg.Variables.GetVariable("SoftwareVersionLoRaMainPart").SetOnlineValue(text);
        }


        /// <summary>
        /// Temporärer Parameter 'Versand erfolgt um' auf Seite Mess- und Übertragungsintervall in Geräteparameter überführen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand erfolgt um' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTime,WakeUpTimeConfigInstant_InstantTime_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTime(DtmMethodArgument arg)
        {
            int hour = -1;
            int minute = -1;

            // Checks the value being entered (ValueToCheck) rather than the stored helper string.
            // On success it stores the minutes straight away, so validation and the write happen
            // in one step. On failure the message gives the whole-day range.
            if (CheckSendingTime(arg.ValueToCheck, ref hour, ref minute))
            {
                arg.Variables.GetVariable("WakeUpTimeConfigInstant_InstantTime_min").SetOfflineValue(hour * 60 + minute);
            }
            else
            {
                arg.OutParameter = arg.Dictionary.Text("userB_sId_31", "00:00 ...23:59"); // 'Der ausgewählte Bereich ist [...]
                return false;
            }
            return true;
        }

        /// <summary>
        /// Temporärer Parameter 'Versand von' auf Seite Mess- und Übertragungsintervall in Geräteparameter überführen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand von' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeFrom,WakeUpTimeConfigInterval_Start_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTimeFrom(DtmMethodArgument arg)
        {
            int hour = -1;
            int minute = -1;

            if (CheckSendingTime(arg.ValueToCheck, ref hour, ref minute) == true)
            {
                // The start minute is compared before it is stored. A start that is not before the
                // end is not written when the error is reported.
                // Start must be strictly earlier than end. An equal value counts as out of range.
                if (!(hour * 60 + minute < arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").ValueInt))
                {
                    arg.OutParameter = arg.Dictionary.Text("21"); //Value out of range
                    return false;
                }

                // Example: with the end at 600 (10:00), a start of 9:59 gives 599 and is stored. A
                // start of 10:00 gives 600, fails the strict test and is rejected.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").SetOfflineValue(hour * 60 + minute);
            }
            else
            {
                // When the entered start cannot be read, the error text gives the allowed range up
                // to the current end helper string, for example "00:00 ... 18:00", provided that
                // string itself can be read; otherwise it gives the whole day. This second check
                // overwrites hour and minute, but neither is used afterwards.
                string endTimeString = arg.Variables.GetVariable("WakeUpTriggerTimeTo").ValueStr;
                if ((CheckSendingTime(endTimeString, ref hour, ref minute) == true))
                    arg.OutParameter = arg.Dictionary.Text("userB_sId_31", "00:00 ... " + endTimeString); // 'Der ausgewählte Bereich ist [...]
                else
                    arg.OutParameter = arg.Dictionary.Text("userB_sId_31", "00:00 ...23:59"); // 'Der ausgewählte Bereich ist [...]
                return false;
            }
            return true;

        }

        /// <summary>
        /// Temporärer Parameter 'Versand von' auf Seite Mess- und Übertragungsintervall in Geräteparameter überführen
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Versand von' in Geräteparameter übernehmen")]
        [UsedVariables("WakeUpTriggerTimeTo,WakeUpTimeConfigInterval_End_min")]
        [UsedFunctions("")]
        public bool ValidationCheckTriggerTimeTo(DtmMethodArgument arg)
        {
            int hour = -1;
            int minute = -1;

            if (CheckSendingTime(arg.ValueToCheck, ref hour, ref minute) == true)
            {
                // As with the start time, the value is checked before it is written, and end must be
                // strictly later than start.
                if (!(hour * 60 + minute > arg.Variables.GetVariable("WakeUpTimeConfigInterval_Start_min").ValueInt))
                {
                    arg.OutParameter = arg.Dictionary.Text("21"); //Value out of range
                    return false;
                }

                // Example: with the start at 360 (06:00), an end of 06:00 is rejected, and 06:30
                // is stored as 390.
                arg.Variables.GetVariable("WakeUpTimeConfigInterval_End_min").SetOfflineValue(hour * 60 + minute);
            }
            else
            {
                // Mirrors the start case: the suggested range runs from the current start helper
                // string to 23:59 when that string can be read, and otherwise covers the whole
                // day.
                string startTimeString = arg.Variables.GetVariable("WakeUpTriggerTimeFrom").ValueStr;
                if ((CheckSendingTime(startTimeString, ref hour, ref minute) == true))
                    arg.OutParameter = arg.Dictionary.Text("userB_sId_31", startTimeString + " ... 23:59"); // 'Der ausgewählte Bereich ist [...]
                else
                    arg.OutParameter = arg.Dictionary.Text("userB_sId_31", "00:00 ...23:59"); // 'Der ausgewählte Bereich ist [...]
                return false;
            }
            return true;

        }


        #endregion Plausibility checks

        #region Online function

        /// <summary>
        /// Übergeben ob der angezeigte Wert frisch ausgelesen wurde (Device Parameter Description nicht vergessen)
        /// </summary>
        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Longitude")]
        [UsedFunctions("")]
        public string GNSSData_LongitudeValueFunction(DtmMethodArgument arg)
        {
            string value = "---";
            // "---" is shown unless GNSSData_DataValid is exactly 1, in which case the stored
            // coordinate is displayed.
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
                value = arg.Variables.GetVariable("GNSSData_Longitude").ValueDbl.ToString();

            // Double.ToString uses the current culture, which may write a decimal comma, so
            // replacing commas gives a decimal point in every culture. The "---" placeholder
            // contains no comma and passes through unchanged.
            return value.Replace(",", ".");
        }

        /// <summary>
        /// Übergeben ob der angezeigte Wert frisch ausgelesen wurde (Device Parameter Description nicht vergessen)
        /// </summary>
        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Latitude")]
        [UsedFunctions("")]
        public string GNSSData_LatitudeValueFunction(DtmMethodArgument arg)
        {
            string value = "---";
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
                value = arg.Variables.GetVariable("GNSSData_Latitude").ValueDbl.ToString();

            return value.Replace(",", ".");
        }

        /// <summary>
        /// Übergeben ob der angezeigte Wert frisch ausgelesen wurde (Device Parameter Description nicht vergessen)
        /// </summary>
        [DtmFunction("Der Parameter 'GNSSData_DataValid' dient als StatusReference für die angezeigten Parameter")]
        [UsedVariables("GNSSData_DataValid,GNSSData_Time")]
        [UsedFunctions("")]
        public string GNSSData_TimeValueFunction(DtmMethodArgument arg)
        {
            string value = "---";
            if (arg.Variables.GetVariable("GNSSData_DataValid").ValueInt == 1)
            {
                double timeValue = arg.Variables.GetVariable("GNSSData_Time").ValueDbl;
                // Besides the validity flag, a time of 0 or less also keeps the placeholder. A
                // positive value is read as seconds since 1970-01-01 and formatted in the default
                // DateTime format of the current culture, without the comma replacement used for
                // the coordinates.
                if (timeValue > 0)
                {
                    DateTime gpsTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(timeValue);
                    value = gpsTime.ToString();

                }
            }

            return value;
        }

        /// <summary>
        /// Netzwerk-Zugangscode (PSK)
        /// </summary>
        [DtmFunction("Netzwerk-Zugangscode wie im DTM formatieren")]
        [UsedVariables("DtlsPsk_Key")]
        [UsedFunctions("")]
        public string PskCodeValueFunction(DtmMethodArgument arg)
        {
            string value = arg.Variables.GetVariable("DtlsPsk_Key").ValueStr;
            string formattedValue = value;
            // Only a value of exactly 20 characters is grouped, into five blocks of four:
            // "ABCDEFGHIJKLMNOPQRST" becomes "ABCD-EFGH-IJKL-MNOP-QRST". Any other length is
            // returned as stored. A null value fails the ?. length test and is returned as null.
            if (value?.Length == 20)
            {
                formattedValue = value.Substring(0, 4);
                formattedValue = formattedValue + "-" + value.Substring(4, 4);
                formattedValue = formattedValue + "-" + value.Substring(8, 4);
                formattedValue = formattedValue + "-" + value.Substring(12, 4);
                formattedValue = formattedValue + "-" + value.Substring(16, 4);
            }

            return formattedValue;
        }

        #endregion Online function

        #region Simulation

        /// <summary>
        /// Auswahl des Parameternamens für den Simulationswert
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // These name prefixes reappear in SimulationValueVisible, which tests the same names
            // with the _Value and _Enable suffixes.
            string[] names = new string[]
            {
                "Level_SimulationPhysical",
                "Level_SimulationPercent",
                "Level_SimulationLinPercent",
                "Level_SimulationHeight"
            };

            return names;
        }

        /// <summary>
        /// Zuordnung Simulationswert zur der Simulation Checkbox 
        /// </summary>
        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName,GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // When GetActiveSimulationName returns null, all four value fields are hidden at once.
            // The enable fields fall through to the selection test below.
            bool measuredValueSimulationActive = GetActiveSimulationName(arg) != null;
            if (!measuredValueSimulationActive)
            {
                switch (arg.ValueToCheck)
                {
                    case "Level_SimulationPhysical_Value":
                    case "Level_SimulationHeight_Value":
                    case "Level_SimulationPercent_Value":
                    case "Level_SimulationLinPercent_Value":
                        return false;
                }
            }

            // Simulation_MeasuredValueSelection holds the codes from Simulation_MeasuredValueList.
            // The enable and value fields of one kind are therefore shown together for its code: 0
            // physical, 1 percent, 2 lin. percent, 6 height. Any other name passed in is hidden.
            int activeSimulation = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            switch (arg.ValueToCheck)
            {
                case "Level_SimulationPhysical_Enable":
                case "Level_SimulationPhysical_Value":
                    return activeSimulation == 0;
                case "Level_SimulationHeight_Enable":
                case "Level_SimulationHeight_Value":
                    return activeSimulation == 6;
                case "Level_SimulationPercent_Enable":
                case "Level_SimulationPercent_Value":
                    return activeSimulation == 1;
                case "Level_SimulationLinPercent_Enable":
                case "Level_SimulationLinPercent_Value":
                    return activeSimulation == 2;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Zuordnung Simulationswert zur der Simulation Checkbox 
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // Returns the four enable parameter names, each of which has a matching case in
            // SimulationValueVisible.
            string[] names = new string[]
            {
                "Level_SimulationPhysical_Enable",
                "Level_SimulationHeight_Enable",
                "Level_SimulationPercent_Enable",
                "Level_SimulationLinPercent_Enable"
            };

            return names;
        }

        #endregion

        /// <summary>
        /// Ermittelt den Aktuellen Wochentag
        /// </summary>
        public int GetCurrentWeekDay(DateTime dateValue)
        {
            // Each weekday gets one bit, starting with Sunday at 1 and doubling up to Saturday at
            // 64, matching WeekdayList. DayOfWeek.ToString returns the enum names regardless of
            // culture, so the string cases match everywhere. The default branch keeps 0, which is
            // not one of the weekday codes.
            int currentDay = 0;
            string dayName = dateValue.DayOfWeek.ToString();
            switch (dateValue.DayOfWeek.ToString())
            {
                case "Sunday": currentDay = 1; break;
                case "Monday": currentDay = 2; break;
                case "Tuesday": currentDay = 4; break;
                case "Wednesday": currentDay = 8; break;
                case "Thursday": currentDay = 16; break;
                case "Friday": currentDay = 32; break;
                case "Saturday": currentDay = 64; break;
                default: break;
            }
            return currentDay;
        }

        /// <summary>
        /// Übertragungsart
        /// </summary>
        public enum NarrowBandCommMode : int
        {
            /// <summary>
            /// These numeric values are what NarrowBandCommunicationMode_Mode stores and what every
            /// mode comparison in this class casts to int. NBIoTLora counts as both LoRa and NB-IoT
            /// in the mode predicates, and None is never added to NarrowBandCommunicationModeList.
            /// </summary>
            None = 0,
            NBIoT = 1,
            Lora = 2,
            NBIoTLora = 3,
        }

        #endregion Device functions
    }

}
