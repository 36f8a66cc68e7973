using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Unit table of a device: the unit text of a unit code, the code of a unit text, and the
    /// translation between HART unit codes and PROFIBUS PA / FF unit codes. Conversions go
    /// through UnitConversionTable, which works on HART codes.
    /// </summary>
    public class UnitList
    {
        /// <summary>
        /// The unit tables. VVO1 and VVO2 devices use the HART codes. P3 devices keep the code of
        /// their bus, HART or PA/FF, so the P3 table takes both. The other names are the names
        /// callers give the HART table.
        /// </summary>
        public enum Table
        {
            VVO1 = 1,
            HART = 2,
            P3 = 3,
            PB_FF = 4,
            Standard = HART,
            CommonCommunicationItems = HART,
            CommonSection = HART,
            AdvancedSelection = HART,
            Distance = HART,
            EggPvUnits_g = HART,
            eng = HART,
            Gui = HART,
            LEVEL = HART,
            mass = HART,
            MASS_FLOW = HART,
            MassUnit = HART,
            NetDtm = HART,
            Normal = HART,
            Pressure = HART,
            PressureTemperature = HART,
            PV = HART,
            regular = HART,
            ST92 = HART,
            Temperature = HART,
            TimeSpan1 = HART,
            Ugly = HART,
            Unity = HART,
            UNT_TABLE_B = HART,
            VolumeFlow = HART,
        }

        /// <summary>
        /// Unit groups; their units are taken from the HART table.
        /// </summary>
        public enum UnitGroup
        {
            Frequency,
        }

        public enum MassUnits
        {
            KG = 61,
        }

        public enum LengthUnits
        {
            M = 45,
        }

        public enum FlowUnits
        {
            M_S = 21,
        }

        public enum Units
        {
            KG_M = 248,
        }

        /// <summary>
        /// First code after the 8-bit HART table; the extension units of UnitConversionTable are
        /// numbered on from here.
        /// </summary>
        public const int unitExtOffsetHart = 256;

        // The manufacturer specific HART codes 240 to 249 are PA/FF codes 32768 to 32777.
        private const int hartManufacturerFirst = 240;
        private const int hartManufacturerLast = 249;
        private const int pbManufacturerFirst = 32768;

        // HART code, PA/FF code (0 = none) and unit text.
        private static readonly GlobalUnit[] units = {
            U(1, 1146, "inH2O"), U(2, 1155, "inHg"), U(3, 1152, "ftH2O"), U(4, 1149, "mmH2O"), U(5, 1157, "mmHg"),
            U(6, 1141, "psi"), U(7, 1137, "bar"), U(8, 1138, "mbar"), U(9, 1144, "g/cm²"), U(10, 1145, "kg/cm²"),
            U(11, 1130, "Pa"), U(12, 1133, "kPa"), U(13, 1139, "torr"), U(14, 1140, "ATM"),
            U(15, 1357, "ft³/min"), U(16, 1363, "gal/min"), U(17, 1352, "l/min"), U(18, 1368, "ImpGal/min"),
            U(19, 1349, "m³/h"), U(20, 1067, "ft/s"), U(21, 1061, "m/s"), U(22, 1362, "gal/s"), U(23, 1366, "Mgal/d"),
            U(24, 1351, "l/s"), U(25, 1355, "Ml/d"), U(26, 1356, "ft³/s"), U(27, 1359, "ft³/d"), U(28, 1347, "m³/s"),
            U(29, 1350, "m³/d"), U(30, 1369, "ImpGal/h"), U(31, 1370, "ImpGal/d"),
            U(32, 1001, "°C"), U(33, 1002, "°F"), U(34, 1003, "°R"), U(35, 1000, "K"),
            U(36, 1243, "mV"), U(37, 0, "Ω"), U(38, 1077, "Hz"), U(39, 1211, "mA"),
            U(40, 1048, "gal"), U(41, 1038, "l"), U(42, 1049, "ImpGal"), U(43, 1034, "m³"),
            U(44, 1018, "ft"), U(45, 1010, "m"), U(46, 1051, "barrel"), U(47, 1019, "in"), U(48, 1012, "cm"), U(49, 1013, "mm"),
            U(50, 1058, "min"), U(51, 1054, "s"), U(52, 1059, "h"), U(53, 1060, "d"),
            U(54, 0, "cSt"), U(55, 0, "cP"), U(56, 0, "µmho"), U(57, 1342, "%"), U(58, 1240, "V"), U(59, 1422, "pH"),
            U(60, 1089, "g"), U(61, 1088, "kg"), U(62, 1092, "t"), U(63, 1094, "lb"), U(64, 1095, "STon"), U(65, 1096, "LTon"),
            U(66, 0, "mS/cm"), U(67, 0, "µS/cm"), U(68, 1120, "N"), U(69, 0, "Nm"),
            U(70, 1318, "g/s"), U(71, 1319, "g/min"), U(72, 1320, "g/h"), U(73, 1322, "kg/s"), U(74, 1323, "kg/min"),
            U(75, 1324, "kg/h"), U(76, 1325, "kg/d"), U(77, 1327, "t/min"), U(78, 1328, "t/h"), U(79, 1329, "t/d"),
            U(80, 1330, "lb/s"), U(81, 1331, "lb/min"), U(82, 1332, "lb/h"), U(83, 1333, "lb/d"),
            U(84, 1335, "STon/min"), U(85, 1336, "STon/h"), U(86, 1337, "STon/d"), U(87, 1340, "LTon/h"), U(88, 1341, "LTon/d"),
            U(90, 1114, "SGU"), U(91, 1100, "g/cm³"), U(92, 1097, "kg/m³"), U(93, 1108, "lb/gal"), U(94, 1107, "lb/ft³"),
            U(95, 1104, "g/ml"), U(96, 1103, "kg/l"), U(97, 1105, "g/l"), U(98, 1106, "lb/in³"), U(99, 1109, "STon/yd³"),
            U(100, 1110, "°Tw"), U(101, 0, "°Brix"), U(102, 1111, "°Bé hv"), U(103, 1112, "°Bé lt"), U(104, 1113, "°API"),
            U(105, 0, "%Sol/wt"), U(106, 0, "%Sol/vol"), U(107, 0, "°Ball"), U(108, 0, "proof/vol"), U(109, 0, "proof/mass"),
            U(110, 1050, "bushel"), U(111, 1044, "yd³"), U(112, 1043, "ft³"), U(113, 1042, "in³"),
            U(114, 1066, "in/s"), U(115, 1069, "in/min"), U(116, 1070, "ft/min"), U(117, 0, "°/s"), U(118, 1084, "rev/s"),
            U(119, 1085, "rpm"), U(120, 1063, "m/h"), U(121, 0, "Nm³/h"), U(122, 0, "Nl/h"), U(123, 1360, "SCFM"),
            U(124, 1052, "bbl liq"), U(125, 1093, "oz"), U(126, 0, "ft lbf"), U(127, 0, "kW"), U(128, 0, "kWh"), U(129, 0, "hp"),
            U(130, 1358, "ft³/h"), U(131, 1348, "m³/min"), U(132, 1371, "bbl/s"), U(133, 1372, "bbl/min"), U(134, 1373, "bbl/h"),
            U(135, 1374, "bbl/d"), U(136, 1364, "gal/h"), U(137, 1367, "ImpGal/s"), U(138, 1353, "l/h"), U(139, 1423, "ppm"),
            U(140, 0, "Mcal/h"), U(141, 0, "MJ/h"), U(142, 0, "BTU/h"), U(143, 0, "°"), U(144, 0, "rad"),
            U(145, 0, "inH2O (60°F)"), U(146, 0, "µg/l"), U(147, 0, "µg/m³"), U(148, 0, "%Cs"), U(149, 0, "vol%"),
            U(150, 0, "%StmQual"), U(151, 0, "ftin16"), U(152, 0, "ft³/lb"), U(153, 0, "pF"), U(154, 0, "ml/l"),
            U(155, 0, "µl/l"), U(156, 1383, "dB"), U(160, 0, "°Plato"), U(161, 0, "%LEL"), U(162, 0, "Mcal"),
            U(163, 0, "kΩ"), U(164, 0, "MJ"), U(165, 0, "BTU"), U(166, 0, "Nm³"), U(167, 0, "Nl"), U(168, 0, "SCF"), U(169, 0, "ppb"),
            U(235, 1365, "gal/d"), U(236, 1041, "hl"), U(237, 1132, "MPa"), U(238, 1147, "inH2O (4°C)"), U(239, 1150, "mmH2O (4°C)"),
            U(240, 32768, "ct/s"), U(247, 32775, "lb/ft"), U(248, 32776, "kg/m"),
            U(251, 1997, "none"), U(252, 1998, "unknown"), U(253, 1999, "special"),
        };

        private Table usedTable;
        private string deviceTypeId;
        private Dictionary<int, string> userDefinedUnits = new Dictionary<int, string>();

        public UnitList(Table table) : this(table, null)
        {
        }

        public UnitList(Table table, string deviceTypeId)
        {
            this.usedTable = table;
            this.deviceTypeId = deviceTypeId;
        }

        public UnitList(int table) : this((Table)table, null)
        {
        }

        public UnitList(int table, string deviceTypeId) : this((Table)table, deviceTypeId)
        {
        }

        /// <summary>
        /// The unit table by the name the device type data uses (DeviceTypeRelatedData.UnitTableSelection):
        /// "PB" is the PA/FF table, "P3" and "VVO1" their tables, any other name the HART table.
        /// </summary>
        public UnitList(string unitTableSelection) : this(unitTableSelection, null)
        {
        }

        public UnitList(string unitTableSelection, string deviceTypeId) : this(TableByName(unitTableSelection), deviceTypeId)
        {
        }

        public UnitList(UnitGroup group) : this(Table.HART, null)
        {
        }

        public Table UsedTable
        {
            get { return usedTable; }
        }

        /// <summary>
        /// Text of the unit with the given code of this table; "" for a code the table does not hold.
        /// </summary>
        public string Unit(int unitCode)
        {
            string label;
            if (userDefinedUnits.TryGetValue(unitCode, out label))
            {
                return label;
            }

            GlobalUnit unit = FindByCode(unitCode);
            return (unit != null) ? unit.Label : "";
        }

        /// <summary>
        /// Code of the unit with the given text in this table; -1 if the table has no such unit.
        /// </summary>
        public int UnitNo(string unitText)
        {
            foreach (KeyValuePair<int, string> userUnit in userDefinedUnits)
            {
                if (userUnit.Value == unitText)
                {
                    return userUnit.Key;
                }
            }

            foreach (GlobalUnit unit in units)
            {
                int code = (usedTable == Table.PB_FF) ? unit.UnitCodePAFF : unit.UnitCodeHart;
                if (code != 0 && unit.Label == unitText)
                {
                    return code;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gives a unit code of this table a text of the user's own, e.g. a user-defined unit.
        /// </summary>
        public void SetUserDefinedUnit(int unitCode, string unitText)
        {
            userDefinedUnits[unitCode] = unitText;
        }

        /// <summary>
        /// HART code of a unit code of this table. A code with no HART equivalent is returned as it is.
        /// </summary>
        public int GetHartUnit(int unitCode)
        {
            if (usedTable != Table.PB_FF && usedTable != Table.P3)
            {
                return unitCode;
            }

            foreach (GlobalUnit unit in units)
            {
                if (unit.UnitCodePAFF != 0 && unit.UnitCodePAFF == unitCode)
                {
                    return unit.UnitCodeHart;
                }
            }

            if (unitCode >= pbManufacturerFirst && unitCode <= pbManufacturerFirst + hartManufacturerLast - hartManufacturerFirst)
            {
                return unitCode - pbManufacturerFirst + hartManufacturerFirst;
            }
            return unitCode;
        }

        /// <summary>
        /// Converts a value between two units of this table.
        /// </summary>
        public double ConvertUnit(double value, int unitFrom, int unitTo)
        {
            return ConvertUnit(value, unitFrom, unitTo, deviceTypeId);
        }

        /// <summary>
        /// Converts a value between two units of this table with the conversions of the given
        /// device type.
        /// </summary>
        public double ConvertUnit(double value, int unitFrom, int unitTo, string deviceTypeId)
        {
            return UnitConversionTable.ConvertUnit(value, GetHartUnit(unitFrom), GetHartUnit(unitTo), deviceTypeId);
        }

        /// <summary>
        /// Converts a value between two units of this table; the density is used between a
        /// length and a pressure.
        /// </summary>
        public double ConvertUnit(double value, int unitFrom, int unitTo, double density)
        {
            return UnitConversionTable.ConvertUnit(value, GetHartUnit(unitFrom), GetHartUnit(unitTo), density, deviceTypeId);
        }

        /// <summary>
        /// Code of a HART unit in the unit table of the device.
        /// </summary>
        public static int GetUnitCodeFromHart(int hartCode, DtmContext context)
        {
            return GetUnitCodeFromHart(hartCode, context.TypeData.UnitTableSelection);
        }

        /// <summary>
        /// Code of a HART unit in the named unit table ("PB" is the PA/FF table). A unit the
        /// PA/FF table does not hold keeps its HART code.
        /// </summary>
        public static int GetUnitCodeFromHart(int hartCode, string unitTableSelection)
        {
            if (TableByName(unitTableSelection) != Table.PB_FF)
            {
                return hartCode;
            }

            foreach (GlobalUnit unit in units)
            {
                if (unit.UnitCodeHart == hartCode && unit.UnitCodePAFF != 0)
                {
                    return unit.UnitCodePAFF;
                }
            }

            if (hartCode >= hartManufacturerFirst && hartCode <= hartManufacturerLast)
            {
                return hartCode - hartManufacturerFirst + pbManufacturerFirst;
            }
            return hartCode;
        }

        /// <summary>
        /// Turns the HART codes of a unit selection list into the codes of the device's unit table.
        /// </summary>
        public static SelectionList GetUnitCodeFromHartList(SelectionList list, DtmContext context)
        {
            foreach (SelctionListItem item in list.Items)
            {
                item.NumValue = GetUnitCodeFromHart(item.NumValue, context);
            }
            return list;
        }

        private static Table TableByName(string unitTableSelection)
        {
            switch (unitTableSelection)
            {
                case "PB":
                    return Table.PB_FF;
                case "P3":
                    return Table.P3;
                case "VVO1":
                    return Table.VVO1;
                default:
                    return Table.HART;
            }
        }

        // The P3 table holds the HART and the PA/FF codes; their ranges do not overlap.
        private GlobalUnit FindByCode(int unitCode)
        {
            foreach (GlobalUnit unit in units)
            {
                int code = (usedTable == Table.PB_FF) ? unit.UnitCodePAFF : unit.UnitCodeHart;
                if (code != 0 && code == unitCode)
                {
                    return unit;
                }
                if (usedTable == Table.P3 && unit.UnitCodePAFF != 0 && unit.UnitCodePAFF == unitCode)
                {
                    return unit;
                }
            }
            return null;
        }

        private static GlobalUnit U(int hartCode, int pbCode, string label)
        {
            GlobalUnit unit = new GlobalUnit();
            unit.UnitCodeHart = hartCode;
            unit.UnitCodePAFF = pbCode;
            unit.Label = label;
            return unit;
        }
    }

    /// <summary>
    /// HART unit codes.
    /// </summary>
    public static class HartUnits
    {
        public const int m = 45;

        public enum Distance
        {
            feet = 44,
            meters = 45,
            inches = 47,
            centimeters = 48,
            millimeters = 49,
        }
    }

    /// <summary>
    /// Unit codes of the EDDL 2.0 unit table (the HART codes).
    /// </summary>
    public enum UnitTableEnumEaddl2_0
    {
        Meter = 45,
    }
}
