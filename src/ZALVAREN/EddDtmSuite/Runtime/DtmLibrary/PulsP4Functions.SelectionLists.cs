/*
 * Supplies the selection lists behind the device's configuration pages, plus one pre-page step for
 * the Lin-Assistent. Each list method builds a new SelectionList on every call and holds no state
 * between calls. It fills the list with key/label pairs, where the label is looked up by text ID
 * in arg.Dictionary or is given as a literal string. The key is either an int or the text form of
 * an int, so it is the number a stored parameter must hold for that entry to be selected. The
 * Lin-Assistent list ties each entry to an enable check and filters the list before returning it.
 * PrePageActionLinAssistLinSelection reads the stored Lin selection back and sets
 * LinAssist_Gauge_Mode from it.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{

    /// <summary>
    /// PulsP4 functions
    /// </summary>
    public partial class PulsP4Functions:P3FmcwFunctions
    {
        /// <summary>
        /// Betriebszustände für Link Quality (Werte der LinkQualityList)
        /// </summary>
        public enum LinkQualityType
        {
            /// <summary>
            /// These numbers are the keys that LinkQualityList emits, so renumbering a member
            /// changes what an already stored Link Quality value selects.
            /// </summary>
            Null = 0,
            Heckle = 1,
            VersaTwin = 2
        }

        /// <summary>
        /// Filterbits der Ereignisanzeige (ErrorOverviewFilterSelection): 0x01 Status-, 0x02 Parameter-, 0x04 Sicherheitseinträge
        /// </summary>
        public enum ErrorEntryMessageType
        {
            /// <summary>
            /// Each value is a single distinct bit (1, 2, 4), so the values can be OR-ed into one
            /// mask. ErrorOverviewFilterSelectionList offers each bit on its own, plus 255, which
            /// has every bit of a byte set.
            /// </summary>
            Error = 0x01,
            Warning = 0x02,
            Info = 0x04
        }

        /// <summary>
        /// Liste der Aktionen für Störsignale editieren
        /// </summary>
        [DtmFunction("Liste der Aktionen für Störsignale editieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList FalseSignalManualEntriesActionList(DtmMethodArgument arg)
        {
            // Only one action is offered, keyed by the string "8". No other key can be chosen from
            // this list.
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("2071")));
            return result;
        }

        /// <summary>
        /// Liste der Optionen für Lin-Assistent
        /// </summary>
        [DtmFunction("Liste der Optionen für Lin-Assistent")]
        [UsedVariables("")]
        [UsedFunctions("LinAssistModeOfflineTableEnabled,LinAssistModeOnlineTableEnabled,LinAssistModeImportTableEnabled,LinAssistModeFlowCurveEnabled")]
        public override SelectionList LinAssistLinSelectionList(DtmMethodArgument arg)
        {
            // The five entries are added in a fixed order (TankCalculation, OfflineTable,
            // OnlineTable, ImportTable, FlowCurve), and that is their order in the list before
            // filtering.
            SelectionList selectionList = new SelectionList();
            // The key is the LinSelectionPara value as text, which PrePageActionLinAssistLinSelection
            // casts back; renumbering the enum changes stored selections. Each label is a title
            // and a description joined by a line break.
            selectionList.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.TankCalculation).ToString(), arg.Dictionary.Text("devA_sId_130313_134222") + "\n" + arg.Dictionary.Text("devA_sId_130313_135713")), new BoolFunction(LinAssistModeTankCalculationEnabled), arg);
            selectionList.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OfflineTable).ToString(), arg.Dictionary.Text("DevB_sId_180921_145913") + "\n" + arg.Dictionary.Text("DevB_sId_190517_131934")), new BoolFunction(LinAssistModeOfflineTableEnabled), arg);
            selectionList.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OnlineTable).ToString(), arg.Dictionary.Text("devA_sId_130313_135445") + "\n" + arg.Dictionary.Text("DevB_sId_190517_131726")), new BoolFunction(LinAssistModeOnlineTableEnabled), arg);
            selectionList.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.ImportTable).ToString(), arg.Dictionary.Text("devF_vdsID_271") + "\n" + arg.Dictionary.Text("DevB_sId_190517_131546")), new BoolFunction(LinAssistModeImportTableEnabled), arg);
            selectionList.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.FlowCurve).ToString(), arg.Dictionary.Text("10123") + "\n" + arg.Dictionary.Text("DevB_sId_190517_133255")), new BoolFunction(LinAssistModeFlowCurveEnabled), arg);
            // Unlike the other lists here, the built list is not returned as is. It is passed
            // through FilterVisibleItems with arg.GenerateMaxEnumList, so the caller can get a
            // list different from the five items added above.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Pre-Page für Lin-Assistent
        /// </summary>
        [DtmFunction("Pre-Page für Lin-Assistent")]
        [UsedVariables("LinAssist_Gauge_Mode,LinAssist_LinSelection")]
        [UsedFunctions("")]
        public override void PrePageActionLinAssistLinSelection(DtmMethodArgument arg)
        {
            // The gauge mode is reset to 0 before anything else. Every path through the switch
            // below that does not write it therefore ends with 0, not with a value left over from
            // an earlier visit.
            arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 0;

            // A new storage object bound to arg reads the linearization documentation into the
            // variables before the selection is read. Whatever that read writes into
            // LinAssist_LinSelection is what the switch below sees.
            LinearizationDataStorageV2 storage = new LinearizationDataStorageV2(arg);
            storage.ReadVariablesFromLinearizationDocu();

            // The stored selection is cast straight to LinSelectionPara; a value outside the enum
            // matches no case, so LinAssist_Gauge_Mode stays at the 0 set above.
            LinSelectionPara mode = (LinSelectionPara)arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt;
            // Only OnlineTable changes the outcome. For example, a stored OnlineTable value leads
            // to LinAssist_Gauge_Mode = 1, while a stored TankCalculation value leaves it at 0.
            switch (mode)
            {
                // TankCalculation, FlowCurve, OfflineTable and ImportTable have empty branches.
                // They keep the 0 written at the start of the method.
                case LinSelectionPara.TankCalculation:
                    break;
                case LinSelectionPara.FlowCurve:
                    break;
                case LinSelectionPara.OfflineTable:
                    break;
                case LinSelectionPara.OnlineTable:
                    // OnlineTable is the only selection that sets gauge mode 1.
                    arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = 1; 
                    break;
                case LinSelectionPara.ImportTable:
                    break;
            }
        }

        /// <summary>
        /// Seite Netzwerkeinstellungebn: Liste für Adressvergabe
        /// </summary>
        [DtmFunction("Seite Netzwerkeinstellungebn: Liste für Adressvergabe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList AplProtocolsDhcpList(DtmMethodArgument arg)
        {
            // Two address-assignment choices, keyed by the strings "0" and "1", in that order.
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevB_sId_250225_112819")));
            result.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("6471")));
            return result;
        }

        /// <summary>
        /// Builds the three Link Quality choices. Each key comes from casting a LinkQualityType
        /// member to int (0, 1, 2), so the enum above and this list must stay in step.
        /// </summary>
        [DtmFunction("Liste der möglichen Betriebszustände für Parameter Link Quality")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList LinkQualityList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem((int)LinkQualityType.Null, arg.Dictionary.Text("DevC_sId_230217_155103")));
            result.Items.AddExt(new SelctionListItem((int)LinkQualityType.Heckle, arg.Dictionary.Text("DevC_sId_230217_155229")));
            result.Items.AddExt(new SelctionListItem((int)LinkQualityType.VersaTwin, arg.Dictionary.Text("DevC_sId_230217_155257")));
            return result;
        }

        /// <summary>
        /// Builds the additional-electronics choices with bare int keys 0 to 3. No enum names these
        /// values, so any code that compares a stored value must use the same literal numbers.
        /// </summary>
        [DtmFunction("Liste der möglichen Zusatzelektroniken")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList AdditionalElectronicsTypeList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("6178")));
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("1062")));
            result.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("devA_sId_111011_080919")));
            result.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("devA_sId_111021_162327")));
            return result;
        }

        /// <summary>
        /// Filterauswahl für Ereignisanzeige
        /// </summary>
        [DtmFunction("Filterauswahl für Ereignisanzeige")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList ErrorOverviewFilterSelectionList(DtmMethodArgument arg)
        {
            // Keys are decimal strings: "255", then "1", "2" and "4" from ErrorEntryMessageType.
            // Read as a mask, 255 includes all three bits (1 | 2 | 4 = 7), while each later entry
            // selects exactly one bit.
            SelectionList selectionList = new SelectionList();
            selectionList.Items.AddExt(new SelctionListItem(255.ToString(), arg.Dictionary.Text("devE_sId_264")));
            selectionList.Items.AddExt(new SelctionListItem(((int)ErrorEntryMessageType.Error).ToString(), arg.Dictionary.Text("devE_sId_265")));
            selectionList.Items.AddExt(new SelctionListItem(((int)ErrorEntryMessageType.Warning).ToString(), arg.Dictionary.Text("devE_sId_266")));
            selectionList.Items.AddExt(new SelctionListItem(((int)ErrorEntryMessageType.Info).ToString(), arg.Dictionary.Text("DevB_sId_211124_142605")));
            return selectionList;
        }

        /// <summary>
        /// Liste der möglichen Uhrzeitformate
        /// </summary>
        [DtmFunction("Liste der möglichen Uhrzeitformate")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList TimeFormatList(DtmMethodArgument arg)
        {
            // Two time-format choices, keyed 0 and 1.
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("DevA_sId_160607_095218")));
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("DevD_sId_160623_145945")));
            return result;
        }

        /// <summary>
        /// Liste der möglichen Zeitzonen
        /// </summary>
        [DtmFunction("Liste der möglichen Zeitzonen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList TimeZoneList(DtmMethodArgument arg)
        {
            // Key 0 gets a dictionary label, and keys 1 to 38 get literal UTC offset strings that
            // are not translated. The keys are consecutive positions sorted by offset, not the
            // offset itself. For example, key 15 is UTC-00:00h and key 16 is UTC+01:00h. Inserting
            // a zone in the middle would shift every later key and change the meaning of stored
            // values.
            SelectionList result = new SelectionList();
            result.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("6359")));
            result.Items.AddExt(new SelctionListItem(1, "UTC-12:00h"));
            result.Items.AddExt(new SelctionListItem(2, "UTC-11:00h"));
            // Fractional offsets sit between whole hours, so no formula turns a key into minutes.
            // For example, key 3 is UTC-09:30h and key 4 is UTC-09:00h, while key 24 is
            // UTC+05:45h.
            result.Items.AddExt(new SelctionListItem(3, "UTC-09:30h"));
            result.Items.AddExt(new SelctionListItem(4, "UTC-09:00h"));
            result.Items.AddExt(new SelctionListItem(5, "UTC-08:00h"));
            result.Items.AddExt(new SelctionListItem(6, "UTC-07:00h"));
            result.Items.AddExt(new SelctionListItem(7, "UTC-06:00h"));
            result.Items.AddExt(new SelctionListItem(8, "UTC-05:00h"));
            result.Items.AddExt(new SelctionListItem(9, "UTC-04:00h"));
            result.Items.AddExt(new SelctionListItem(10, "UTC-03:30h"));
            result.Items.AddExt(new SelctionListItem(11, "UTC-03:00h"));
            result.Items.AddExt(new SelctionListItem(12, "UTC-02:30h"));
            result.Items.AddExt(new SelctionListItem(13, "UTC-02:00h"));
            result.Items.AddExt(new SelctionListItem(14, "UTC-01:00h"));
            result.Items.AddExt(new SelctionListItem(15, "UTC-00:00h"));
            result.Items.AddExt(new SelctionListItem(16, "UTC+01:00h"));
            result.Items.AddExt(new SelctionListItem(17, "UTC+02:00h"));
            result.Items.AddExt(new SelctionListItem(18, "UTC+03:00h"));
            result.Items.AddExt(new SelctionListItem(19, "UTC+03:30h"));
            result.Items.AddExt(new SelctionListItem(20, "UTC+04:00h"));
            result.Items.AddExt(new SelctionListItem(21, "UTC+04:30h"));
            result.Items.AddExt(new SelctionListItem(22, "UTC+05:00h"));
            result.Items.AddExt(new SelctionListItem(23, "UTC+05:30h"));
            result.Items.AddExt(new SelctionListItem(24, "UTC+05:45h"));
            result.Items.AddExt(new SelctionListItem(25, "UTC+06:00h"));
            result.Items.AddExt(new SelctionListItem(26, "UTC+06:30h"));
            result.Items.AddExt(new SelctionListItem(27, "UTC+07:00h"));
            result.Items.AddExt(new SelctionListItem(28, "UTC+08:00h"));
            result.Items.AddExt(new SelctionListItem(29, "UTC+08:45h"));
            result.Items.AddExt(new SelctionListItem(30, "UTC+09:00h"));
            result.Items.AddExt(new SelctionListItem(31, "UTC+09:30h"));
            result.Items.AddExt(new SelctionListItem(32, "UTC+10:00h"));
            result.Items.AddExt(new SelctionListItem(33, "UTC+10:30h"));
            result.Items.AddExt(new SelctionListItem(34, "UTC+11:00h"));
            result.Items.AddExt(new SelctionListItem(35, "UTC+12:00h"));
            result.Items.AddExt(new SelctionListItem(36, "UTC+12:45h"));
            result.Items.AddExt(new SelctionListItem(37, "UTC+13:00h"));
            result.Items.AddExt(new SelctionListItem(38, "UTC+14:00h"));
            return result;
        }

        /// <summary>
        /// Liste der möglichen Monate
        /// </summary>
        [DtmFunction("Liste der möglichen Monate")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MonthList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            // Month keys start at 1, not 0, and run to 12 in calendar order, as the trailing
            // comments show.
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("devA_sId_666")));     //January
            result.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("devA_sId_667")));     //February
            result.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("devA_sId_668")));     //March
            result.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("devA_sId_669")));     //April
            result.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("devA_sId_670")));     //May
            result.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("devA_sId_671")));     //June
            result.Items.AddExt(new SelctionListItem(7, arg.Dictionary.Text("devA_sId_672")));     //July
            result.Items.AddExt(new SelctionListItem(8, arg.Dictionary.Text("devA_sId_673")));     //August
            result.Items.AddExt(new SelctionListItem(9, arg.Dictionary.Text("devA_sId_674")));     //September
            result.Items.AddExt(new SelctionListItem(10, arg.Dictionary.Text("devA_sId_675")));    //October
            result.Items.AddExt(new SelctionListItem(11, arg.Dictionary.Text("devA_sId_676")));    //November
            result.Items.AddExt(new SelctionListItem(12, arg.Dictionary.Text("devA_sId_677")));    //December
            return result;
        }

        /// <summary>
        /// Liste der möglichen Wochentage
        /// </summary>
        [DtmFunction("Liste der möglichen Wochentage")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList WeekDayList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            // Each weekday key is a separate bit, from 1 (1 << 0) up to 64 (1 << 6). Unlike a
            // plain index, no two keys share a bit, and all seven fit in the low seven bits of a
            // byte (sum 127).
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("DevB_sId_200505_071624")));
            result.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("DevB_sId_200505_072059")));
            result.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("DevB_sId_200505_072120")));
            result.Items.AddExt(new SelctionListItem(8, arg.Dictionary.Text("DevB_sId_200505_072141")));
            result.Items.AddExt(new SelctionListItem(16, arg.Dictionary.Text("DevB_sId_200505_072210")));
            result.Items.AddExt(new SelctionListItem(32, arg.Dictionary.Text("DevB_sId_200505_072233")));
            result.Items.AddExt(new SelctionListItem(64, arg.Dictionary.Text("DevB_sId_200505_072252")));
            return result;
        }
        /// <summary>
        /// Liste der möglichen Wochentage
        /// </summary>
        [DtmFunction("Liste der möglichen Wochentage")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList WeekDayInMonthList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            // Keys run 1 to 5 as plain counts, not bits. This differs from WeekDayList, which uses
            // powers of two, so the two lists' values cannot be mixed.
            result.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("DevB_sId_230426_103128")));
            result.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("DevB_sId_230426_103145")));
            result.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("DevB_sId_230426_103201")));
            result.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("DevB_sId_230426_103216")));
            result.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("DevB_sId_230426_103303")));
            return result;
        }

        /// <summary>
        /// Liste für Gerätetest durchgeführt
        /// </summary>
        [DtmFunction("Liste für Gerätetest durchgeführt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DeviceTestResultList(DtmMethodArgument arg)
        {
            SelectionList resultList = new SelectionList();
            // Two device-test outcomes, keyed 0 and 1, with labels from the dictionary.
            resultList.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("DevD_sId_220831_115155")));
            resultList.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("DevB_sId_230615_150414")));
            return resultList;

        }

    }
}
