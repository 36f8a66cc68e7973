/*
 * Builds the value lists, unit lists and peak-value name lists that the DTM shows for device
 * parameters, as methods of the partial PlicsMethods class. Each method starts from a new empty
 * list, fills it in a fixed order and returns it, so calls share no state and can come in any
 * order. Unit lists pair each numeric code, turned into a string, with the label UnitList.Unit
 * gives for that code. The other lists pair fixed values with texts looked up through
 * arg.Dictionary. Several narrow their entries by the measuring type or device number parsed from
 * a sub-device id, by variable values, or by helper predicates.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{

    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Returns the names of the peak-value variables for the diagnosis window, each as an
        /// MvItemInfo with an empty second argument. For example, a barRel device with DeviceTypeNo
        /// "52" gets four entries: PeakMeasValMin, PeakMeasValMax, PeakTempValMin and
        /// PeakTempValMax. A barRel device with DeviceTypeNo "51" stops after the first two.
        /// </summary>
        [DtmFunction("Schleppzeiger die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual MvItemInfoList DiagnosisWindowPeakValueList(DtmMethodArgument arg)
        {
            // The sub-device is parsed from the context device type id, so the peak values shown
            // depend on the connected device type and not on a variable.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var busType = subDeviceId.BusType;
            var measType = subDeviceId.MeasType;
            // The list starts empty and is filled only inside the switch, so the method never
            // returns null.
            var list = new MvItemInfoList();

            // Any measuring type without a case here gives an empty list; busType is read but does
            // not affect the result.
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // In every case of this switch the Min entry is added before its Max entry, so
                    // each pair reaches the caller in min-max order.
                    list.Items.Add(new MvItemInfo("PeakMeasValMin", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakMeasValMax", string.Empty));

                    // Device types "51" and "61" get only the measured-value peaks; all other
                    // pressure devices also get the temperature peaks.
                    if ((subDeviceId.DeviceTypeNo != "51")
                        && (subDeviceId.DeviceTypeNo != "61"))
                    {
                        list.Items.Add(new MvItemInfo("PeakTempValMin", string.Empty));
                        list.Items.Add(new MvItemInfo("PeakTempValMax", string.Empty));
                    }

                    break;
                // A flex device gets two entries, or four when DeviceTypeNo is "67". The test is a
                // string comparison, so only the exact text "67" matches.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    list.Items.Add(new MvItemInfo("PeakMeasValMin", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakMeasValMax", string.Empty));

                    // Only device type "67" adds the second pair of measured-value peaks.
                    if (subDeviceId.DeviceTypeNo == "67")
                    {
                        list.Items.Add(new MvItemInfo("PeakMeasValMin2", string.Empty));
                        list.Items.Add(new MvItemInfo("PeakMeasValMax2", string.Empty));
                    }

                    break;
                // puls and cap share the same two measured-value peaks and never get temperature
                // peaks, whatever the device number.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    list.Items.Add(new MvItemInfo("PeakMeasValMin", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakMeasValMax", string.Empty));
                    break;
                // son gets all four peak names with no device-number check, unlike the pressure
                // types, where "51" and "61" drop the temperature pair.
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    list.Items.Add(new MvItemInfo("PeakMeasValMin", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakMeasValMax", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakTempValMin", string.Empty));
                    list.Items.Add(new MvItemInfo("PeakTempValMax", string.Empty));
                    break;
            }

            // The entry count depends only on the measuring type and device number, and ranges
            // from zero to four.
            return list;
        }

        /// <summary>
        /// Takes no argument, unlike the other list methods here, and returns two unit entries in
        /// the order 45, then 44.
        /// </summary>
        [DtmFunction("Einheitenliste für Abgleich von Distanzsensoren")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportablePlattformType]
        public SelectionList AbgleichMeh()
        {
            // Every unit list in this file builds UnitList with the argument 2. The label of each
            // entry is whatever Unit returns for its code.
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // The stored value is the code as a string and the label is units.Unit of the same
            // code, so each string must match its number.
            selectionList.Items.Add(new SelctionListItem("45", units.Unit(45)));
            selectionList.Items.Add(new SelctionListItem("44", units.Unit(44)));
            return selectionList;
        }

        /// <summary>
        /// The arg parameter is not read. The three codes are written as literal strings here,
        /// while PaOutscaleTemperatureUnitList builds the same three codes, 32, 33 and 35, through
        /// a loop.
        /// </summary>
        [DtmFunction("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        public virtual SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            // The units object is used only for the labels. The stored values are the literal
            // strings passed first to each item.
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("32", units.Unit(32)));
            selectionList.Items.Add(new SelctionListItem("33", units.Unit(33)));
            selectionList.Items.Add(new SelctionListItem("35", units.Unit(35)));
            return selectionList;
        }

        /// <summary>
        /// The arg parameter is not read, so the six entries are the same for every device. The
        /// default branch of SecondaryValue1List repeats this array in the same order.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportablePlattformType]
        public SelectionList PrimaryValueList(DtmMethodArgument arg)
        {
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // Each code is both the stored value and, through units.Unit, the label, so reordering
            // this array changes only the display order.
            var list = new int[] { 57, 49, 48, 45, 47, 44 };

            // Convert.ToString turns each int into its decimal digits, so code 57 is stored as the
            // value "57" with the label units.Unit(57).
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// Unlike PrimaryValueList, this list depends on the measuring type parsed from the context
        /// device type id. A cap device, for example, gets the single entry 57.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportablePlattformType]
        public SelectionList SecondaryValue1List(DtmMethodArgument arg)
        {
            // The sub-device id comes from arg.Context.DeviceTypeId. The result therefore follows
            // the connected device type, not any variable.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var measType = subDeviceId.MeasType;
            SelectionList selectionList = new SelectionList();
            int[] list;

            switch (measType)
            {
                // cap and flex devices offer only code 57; every other measuring type gets all six
                // codes.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // A one-element array keeps the loop below shared by both branches.
                    list = new int[] { 57 };
                    break;
                default:
                    // Same six codes in the same order as PrimaryValueList.
                    list = new int[] { 57, 49, 48, 45, 47, 44 };
                    break;
            }

            // The units object is built after the switch because only the array differs between
            // branches. The loop below serves both.
            var units = new UnitList(2);

            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// The arg parameter is not read. The five codes are PrimaryValueList's six with 57 left
        /// out, and they keep the same relative order.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportablePlattformType]
        public SelectionList SecondaryValue2List(DtmMethodArgument arg)
        {
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // FfSecondaryValue2List uses the same five codes but swaps the first two.
            var list = new int[] { 49, 48, 45, 47, 44 };

            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// Reads the ApprovalWhg variable and returns 12 entries in WHG mode or 41 otherwise. The
        /// first 12 are the same in both cases.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions()]
        public virtual SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            // Only a ValueStr of exactly "1" turns on WHG mode; any other value gives the long
            // list.
            bool whgMode = arg.Variables.GetVariable("ApprovalWhg").ValueStr == "1";
            // The list is filled from whichever array the branch below picks, so the entry order
            // is the array order.
            SelectionList selectionList = new SelectionList();
            int[] list;

            if (whgMode)
            {
                // The WHG list is the same as the first twelve codes of the full list, in the same
                // order; keep both in step when a code is added.
                list = new int[] { 251, 57, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            }
            else
            {
                // The full list appends further codes after those twelve; it also ends with the
                // five codes 49, 48, 45, 47, 44 used by SecondaryValue2List.
                list = new int[] { 251, 57, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2, 24, 17, 138, 28, 131, 19, 80, 22, 16, 136, 26, 15, 130, 41, 236, 43, 113, 40, 112, 61, 62, 63, 73, 39, 49, 48, 45, 47, 44 };
            }

            // Each array element becomes one entry, with the stored value the decimal string of
            // the code and the label units.Unit of that code.
            for (int i = 0; i < list.Length; i++)
            {
                // A new UnitList(2) is built for every entry here, whereas the other methods build
                // it once before the loop.
                var units = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// The FF fieldbus attribute sets it apart from the DD-tagged Ff lists below. The arg
        /// parameter is not read.
        /// </summary>
        [DtmFunction("Liste der Einheiten für Out Scale Unit Temperaturmessstelle FB2")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        [DDExportablePlattformType]
        public SelectionList PaOutscaleTemperatureUnitList(DtmMethodArgument arg)
        {
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // Same three codes in the same order as TemperatureUnitList.
            var list = new int[] { 32, 33, 35 };

            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// Entries here go in through AddExt together with a predicate and arg, and the method
        /// returns the filtered list rather than selectionList itself. With WHG the result is value
        /// 1 alone. Without WHG it is 0, 1, 2 in that order.
        /// </summary>
        [DtmFunction("Liste für Fail Safe Mode die im DTM angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions("IsWHG,IsNotWHG")]
        [DDExportableList]
        public SelectionList FailSafeTypeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Value "1" is added twice with the same text under opposite conditions (IsWHG and
            // IsNotWHG), so it appears whichever branch applies; with WHG it is the only choice.
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3733")), IsWHG, arg);
            // The three IsNotWHG entries keep the order 0, 1, 2, so the second "1" sits between
            // "0" and "2" in the non-WHG result.
            selectionList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3735")), IsNotWHG, arg);
            selectionList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3733")), IsNotWHG, arg);
            selectionList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("3734")), IsNotWHG, arg);

            // FilterVisibleItems gets arg.GenerateMaxEnumList, so the visibility conditions passed
            // to AddExt above are applied by that call before the list is returned.
            return selectionList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// The arg parameter is used only for dictionary texts. The stored values 8, 16 and 128 are
        /// not consecutive, and any new entry must use the value the device expects.
        /// </summary>
        [DtmFunction("Liste für Target Mode die im DTM angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList TargetModeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Text key 3737 is shared with LabParamByte7List value 1 and LabParamByte20List value
            // 3.
            selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3737")));
            selectionList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("3738")));
            selectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3739")));

            return selectionList;
        }

        /// <summary>
        /// Two fixed entries, 0 and 1, with their labels from dictionary keys 2942 and 2943.
        /// </summary>
        [DtmFunction("Liste für Sensor-Ident-Nr")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList PaIdentNumberList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2942")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2943")));
            return selectionList;
        }

        /// <summary>
        /// Offers the values 2, 1 and 0 in descending order, plus 4 for some devices. Both branches
        /// keep the values, and only the label keys differ between barDif and the rest.
        /// </summary>
        [DtmFunction("Liste für zusätzlicher PA-Wert")]
        [UsedVariables()]
        [UsedFunctions("IsInterfaceFlex,GetDIFLabelIdPrimaryValue")]
        public SelectionList PaAddValueSelectList(DtmMethodArgument arg)
        {
            // The measuring type comes from the context device type id, as in SecondaryValue1List,
            // and is only tested for barDif.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            var measType = subDeviceId.MeasType;
            SelectionList selectionList = new SelectionList();
            // For barDif the "0" entry takes its text key from GetDIFLabelIdPrimaryValue(arg), so
            // its label depends on that call rather than a fixed key.
            if (measType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mmuster_sId_130")));
                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mmuster_sId_129")));
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
            }
            else
            {
                // For every measuring type other than barDif the labels come from fixed keys 46,
                // 47 and 48.
                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("46")));
                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("48")));
                // Value "4" is offered only when IsInterfaceFlex(arg) is true and never for
                // barDif.
                if (IsInterfaceFlex(arg))
                    selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("mmuster_sId_825")));
            }

            return selectionList;
        }

        /// <summary>
        /// Returns a single entry, 57, like FfSecondaryValue1List. The arg parameter is not read.
        /// </summary>
        [DtmFunction("Liste der Einheiten für FF Primary Value")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.DD)]
        [DDExportablePlattformType]
        public SelectionList FfPrimaryValueList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            var unitList = new UnitList(2);
            // A one-element array with a loop gives the same result as a single Add. More codes
            // can go into the array without changing the loop.
            var list = new int[] { 57 };
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), unitList.Unit(list[i])));

            return selectionList;
        }

        [DtmFunction("Liste der Einheiten für FF Secondary Value 1")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.DD)]
        [DDExportablePlattformType]
        public SelectionList FfSecondaryValue1List(DtmMethodArgument arg)
        {
            // Same single code, 57, as FfPrimaryValueList.
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            var list = new int[] { 57 };
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        [DtmFunction("Liste der Einheiten für FF Secondary Value 2")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.DD)]
        [DDExportablePlattformType]
        public SelectionList FfSecondaryValue2List(DtmMethodArgument arg)
        {
            // The arg parameter is not read. The result always has five entries.
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // Same five codes as SecondaryValue2List, but with 48 before 49.
            var list = new int[] { 48, 49, 45, 47, 44 };
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        [DtmFunction("Liste der Einheiten für FF Out Scale Unit")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.DD)]
        [DDExportablePlattformType]
        public SelectionList FfOutScaleUnitList(DtmMethodArgument arg)
        {
            // Fifteen entries: the five codes 48, 49, 45, 47, 44, then ten further codes.
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            // Identical to FfXdScaleUnitList; both open with the five codes 48, 49, 45, 47, 44 and
            // then follow the order of the first codes of PaOutscaleUnitList.
            var list = new int[] { 48, 49, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// Produces exactly the same fifteen entries in the same order as FfOutScaleUnitList, so a
        /// change to one array does not reach the other.
        /// </summary>
        [DtmFunction("Liste der Einheiten für FF Xd Scale Unit")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.DD)]
        [DDExportablePlattformType]
        public SelectionList FfXdScaleUnitList(DtmMethodArgument arg)
        {
            var units = new UnitList(2);
            SelectionList selectionList = new SelectionList();
            var list = new int[] { 48, 49, 45, 47, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
            for (int i = 0; i < list.Length; i++)
                selectionList.Items.Add(new SelctionListItem(Convert.ToString(list[i]), units.Unit(list[i])));

            return selectionList;
        }

        /// <summary>
        /// Six fixed entries with stored values 0, 1, 2, 3, 5 and 6. Their labels come from keys
        /// 1062 to 1065, 1067 and 1116.
        /// </summary>
        [DtmFunction("Liste für Netzteilversion")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList PowerSupplyList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1062")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1063")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1064")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("1065")));
            // Value 4 is not in this list; the values go from 3 to 5.
            selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("1067")));
            selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("1116")));

            return selectionList;
        }

        #region Anwendungsparameter

        /// <summary>
        /// Five fixed entries, 0 to 4. The value order differs from the text-key order: value 4
        /// uses key 1558, which falls between the keys of values 0 and 2.
        /// </summary>
        [DtmFunction("Liste anzeigen 'Umschaltbarer Messwertfilter mit Hysterese(Byte7)")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList LabParamByte7List(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1557")));
            // Text key 3737 is also used for TargetModeList value 8 and LabParamByte20List value
            // 3, so changing that text changes all three lists.
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3737")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1559")));
            // Text key 31164 is also the label of LabParamByte20List value 0 and HartList value 0.
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31164")));
            selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("1558")));
            return selectionList;
        }

        /// <summary>
        /// Five fixed entries, 0 to 4, with only two distinct labels. A user sees two texts but the
        /// stored value keeps the exact choice.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Radar-Frequenz(RadarFrequency)")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList RadarFrequencyList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Values 0 and 1 share text key 31371, and 2 to 4 share 31370, so several stored
            // values show the same label.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31371")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31371")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31370")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31370")));
            selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("31370")));
            return selectionList;
        }

        /// <summary>
        /// Four fixed entries, 0 to 3. Value 0 uses text key 4709, the same key AntennaTypeList
        /// uses for its value 0.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Abspannung'(nur für Flex)")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList FixingList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4709")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1561")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1562")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("1563")));
            return selectionList;
        }

        /// <summary>
        /// Four fixed entries, 0 to 3. Its value 0 shares text key 31164 with LabParamByte7List
        /// value 3, and its value 3 shares key 3737 with LabParamByte7List value 1.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'LabParamByte20'(nur für Flex)")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LabParamByte20List(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31362")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31363")));
            selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("3737")));
            return selectionList;
        }

        /// <summary>
        /// Reads SubDeviceType and AntennaType and returns the antenna choices for puls or flex
        /// devices. For example, a flex device with DeviceTypeNo "62" and AntennaType 0 gets values
        /// 0, 2 and 4. With AntennaType 4 it gets only 2 and 4.
        /// </summary>
        [DtmFunction("Liste anzeigen für 'Antennentyp(AntennaType)")]
        [UsedVariables("SubDeviceType,AntennaType")]
        [UsedFunctions()]
        public SelectionList AntennaTypeList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // The measuring type comes from the SubDeviceType variable, not from the context
            // device type id, so the choices track that variable.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            var measType = subDeviceId.MeasType;

            // Measuring types other than puls and flex get an empty list.
            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // puls devices get four string-valued entries, 0 to 3, with no check of the
                    // current AntennaType.
                    selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4709")));
                    selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31367")));
                    selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31368")));
                    selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("31369")));
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // These locals name the stored values 0 to 5 for the flex cases. Here the
                    // items are built with int values, while the puls branch passes strings.
                    int entfalltInstallation = 0;
                    int standardrohrSeil = 1;
                    int stabbiugsrohrSeil = 2;
                    int stangenSeil = 3;
                    int koaxRohr = 4;
                    int cpSeil = 5;

                    // int.Parse throws if DeviceTypeNo is not a plain integer string; device
                    // numbers with no case below give an empty list for flex.
                    switch (int.Parse(subDeviceId.DeviceTypeNo))
                    {
                        // 61 and 63 share the same choices: optional 0, then 1 and 3.
                        case 61:
                        case 63:
                            // Value 0 is listed only while AntennaType already holds 0, so a
                            // current setting of 0 can still be shown, but 0 cannot be picked once
                            // another value is set.
                            if (arg.Variables.GetVariable("AntennaType").ValueInt == entfalltInstallation) selectionList.Items.Add(new SelctionListItem(entfalltInstallation, arg.Dictionary.Text("4709")));
                            selectionList.Items.Add(new SelctionListItem(standardrohrSeil, arg.Dictionary.Text("4704")));
                            selectionList.Items.Add(new SelctionListItem(stangenSeil, arg.Dictionary.Text("4706")));
                            break;
                        // 62 gets optional 0, then 2 and 4, and no overlap with the 61 and 63
                        // choices apart from 0.
                        case 62:
                            if (arg.Variables.GetVariable("AntennaType").ValueInt == entfalltInstallation) selectionList.Items.Add(new SelctionListItem(entfalltInstallation, arg.Dictionary.Text("4709")));
                            selectionList.Items.Add(new SelctionListItem(stabbiugsrohrSeil, arg.Dictionary.Text("4705")));
                            selectionList.Items.Add(new SelctionListItem(koaxRohr, arg.Dictionary.Text("4707")));
                            break;
                        case 65:
                            // Device 65 offers value 5 only and has no fallback to 0, whatever
                            // AntennaType holds.
                            selectionList.Items.Add(new SelctionListItem(cpSeil, arg.Dictionary.Text("4710")));
                            break;
                        // 66 offers every nonzero value, 1 to 5, plus 0 while AntennaType is 0,
                        // giving up to six entries.
                        case 66:
                            if (arg.Variables.GetVariable("AntennaType").ValueInt == entfalltInstallation) selectionList.Items.Add(new SelctionListItem(entfalltInstallation, arg.Dictionary.Text("4709")));
                            selectionList.Items.Add(new SelctionListItem(standardrohrSeil, arg.Dictionary.Text("4704")));
                            selectionList.Items.Add(new SelctionListItem(stabbiugsrohrSeil, arg.Dictionary.Text("4705")));
                            selectionList.Items.Add(new SelctionListItem(stangenSeil, arg.Dictionary.Text("4706")));
                            selectionList.Items.Add(new SelctionListItem(koaxRohr, arg.Dictionary.Text("4707")));
                            selectionList.Items.Add(new SelctionListItem(cpSeil, arg.Dictionary.Text("4710")));
                            break;
                        // 67 offers 1, 3 and 5, plus 0 while AntennaType is 0.
                        case 67:
                            if (arg.Variables.GetVariable("AntennaType").ValueInt == entfalltInstallation) selectionList.Items.Add(new SelctionListItem(entfalltInstallation, arg.Dictionary.Text("4709")));
                            selectionList.Items.Add(new SelctionListItem(standardrohrSeil, arg.Dictionary.Text("4704")));
                            selectionList.Items.Add(new SelctionListItem(stangenSeil, arg.Dictionary.Text("4706")));
                            selectionList.Items.Add(new SelctionListItem(cpSeil, arg.Dictionary.Text("4710")));
                            break;
                    }

                    // Leaves the outer switch after any inner case, including an unmatched device
                    // number, which leaves the list empty.
                    break;
            }

            return selectionList;
        }

        /// <summary>
        /// Three fixed entries, 0, 1 and 2. Value 0 uses text key 31164, shared with
        /// LabParamByte7List and LabParamByte20List.
        /// </summary>
        [DtmFunction("Liste anzeigen für HART")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public SelectionList HartList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));
            selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mmuster_sId_81")));

            return selectionList;
        }

        /// <summary>
        /// Reads ApprovalSil. For example, ApprovalSil 1 gives only value "1", while 0 or any other
        /// value gives "0" then "1".
        /// </summary>
        [DtmFunction()]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions()]
        public SelectionList Ubyte61List(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            // Value "0" is hidden only when ApprovalSil is exactly 1; "1" is always offered.
            if (arg.Variables.GetVariable("ApprovalSil").ValueInt != 1)
            {
                selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));
            }

            // Added after the optional "0", so when both are present "0" comes first.
            selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));

            return selectionList;
        }

        #endregion Anwendungsparameter
        #region Servicefunktionen

        /// <summary>
        /// Overrides the base list of linearization types, using SubDeviceType, ApprovalWhg and
        /// ApplicationType. For example, a non-barDif device with WHG off and not in the app
        /// context gets seven entries: 0, 1, 2, 5, 6, 8, 128. In the app context it gets 0, 1, 2,
        /// 128.
        /// </summary>
        [DtmFunction()]
        [UsedVariables("SubDeviceType,ApprovalWhg,ApplicationType")]
        [UsedFunctions("linearizationWithWhgAllowed")]
        public override SelectionList Linearisierung(DtmMethodArgument arg)
        {
            // Unlike the methods that read arg.Context.DeviceTypeId, the sub-device here is parsed
            // from the SubDeviceType variable, so the offered linearizations follow that
            // variable's current value.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // Starts false, so without the WHG approval the type-specific entries are always
            // added.
            bool flagGarantieverlust = false;
            SelectionList selectionList = new SelectionList();
            // Value "0" is added before any condition is checked, so it is first in every result.
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));

            // With the WHG approval set, only the "0" entry added above survives unless
            // linearizationWithWhgAllowed(arg) returns true; the list then never comes back empty.
            if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                flagGarantieverlust = true;
                // The helper is called only when ApprovalWhg is 1. Otherwise its result does not
                // matter.
                if (linearizationWithWhgAllowed(arg))
                {
                    flagGarantieverlust = false;
                }
            }

            // The flag is true only when WHG is 1 and linearization is not allowed; in every other
            // case the type-specific entries below are appended after "0".
            if (flagGarantieverlust == false)
            {
                var measType = subDeviceId.MeasType;

                switch (measType)
                {
                    // barDif choices depend on ApplicationType. For example, ApplicationType 2
                    // gives 0, 3, 9, 10, 128, and ApplicationType 0 or 1 gives 0, 1, 2, 128.
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // An ApplicationType other than 0, 1 or 2 adds nothing here, leaving a
                        // barDif device with just the "0" entry.
                        switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
                        {
                            case 0:
                            case 1:
                                selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
                                selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));
                                // Value "128" with key 3007 ends the barDif lists and the default
                                // list alike.
                                selectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                                break;
                            case 2:
                                selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("mmuster_sId_48")));
                                selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("mmuster_sId_49")));
                                selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("mmuster_sId_50")));
                                selectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                                break;
                        }

                        break;
                    default:
                        // Every measuring type except barDif takes this branch, so the sub-device
                        // id matters here only for that one test.
                        selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
                        selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));

                        // Values 5, 6 and 8 are only offered outside the app context; "128" is
                        // appended in both cases so it stays the last entry.
                        if (!arg.Context.IsApp)
                        {
                            selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                            selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                            selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));
                        }

                        selectionList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));
                        break;
                }
            }

            return selectionList;
        }

        /// <summary>
        /// Three fixed entries with stored values 0, 8 and 9. The arg parameter is used only for
        /// dictionary texts.
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public virtual SelectionList FlowUnitGroupList(DtmMethodArgument arg)
        {
            SelectionList selectionList = new SelectionList();
            selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("77")));
            selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("mmuster_sId_53")));
            selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("mmuster_sId_54")));

            return selectionList;
        }

        #endregion Servicefunktionen
    }
}
