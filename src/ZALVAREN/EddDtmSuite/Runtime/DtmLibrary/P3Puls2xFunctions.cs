/*
 * Overrides device-specific hooks of P3FmcwFunctions so the runtime gets, for this device family,
 * parameter names, an image file, option lists, simulation entries and a diagnosis window layout.
 * The class has no fields, and every method builds a new result from its arguments alone. Most
 * methods parse arg.Context.DeviceTypeId with ZalvarenSubDeviceId and branch on its BusType, so
 * the same call gives different names or lists for pb, ff, the HART variants, modbus and sdi.
 * Selection lists pair some entries with BoolFunction checks such as OldSdi12DesignVisible and arg
 * through AddExt, then pass the list through FilterVisibleItems with arg.GenerateMaxEnumList.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Puls2xFunctions : P3FmcwFunctions 
    {
        /// <summary>
        /// Adds no fields or setup beyond the base constructor.
        /// </summary>
        public P3Puls2xFunctions() : base() { }

        /// <summary>
        /// Picks the image file from DeviceTypeNo of the SubDeviceType variable's ValueStr in
        /// arg.Variables, not from arg.Context.DeviceTypeId as the other methods in this class do.
        /// </summary>
        [DtmFunction("Dateiname des Ger\u00e4tebilds")]
        [UsedVariables("SensorSystemInfoMaster_Type")]
        [UsedFunctions("IsDif")]
        public override string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            // Default for any type number the switch does not list. Cases "111" and "121" set this
            // same name again, so only "110" and "120" change the result. For example, "120" gives
            // "F-PS21.png", while "130" matches no case and keeps "F-PSC11.png".
            string fileName = "F-PSC11.png";
            ZalvarenSubDeviceId deviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            // Cases compare strings exactly, so a number with padding or extra leading zeros
            // matches no case and returns the default.
            switch (deviceId.DeviceTypeNo)
            {
                case "110":
                    fileName = "F-PS11.png";
                    break;
                case "111":
                    fileName = "F-PSC11.png";
                    break;
                case "120":
                    fileName = "F-PS21.png";
                    break;
                case "121":
                    fileName = "F-PSC11.png";
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// Returns a constant name whatever the device or bus type, replacing the base class answer
        /// for the Modbus address parameter.
        /// </summary>
        [DtmFunction("Parametername f\u00fcr Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameModbusAddress()
        {
            return "ModbusDeviceAddresses_ModbusAddress";
        }

        /// <summary>
        /// Constant name as well, independent of device type and bus type.
        /// </summary>
        [DtmFunction("Parametername f\u00fcr Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLevelmasterAddress()
        {
            return "ModbusDeviceAddresses_LevelmasterAddress";
        }

        /// <summary>
        /// Maps the bus type parsed from arg.Context.DeviceTypeId to the parameter holding decimal
        /// places for scaling. pb and ff get their function block parameter, and every other bus
        /// type, including the HART variants, modbus and sdi, gets the Level_Scaling one. For
        /// example, a BusType of ff yields "FF_FB1_OutScale_DecPoint".
        /// </summary>
        [DtmFunction("Parametername f\u00fcr Skalierungsformat abh\u00e4ngig vom Bustyp zur\u00fcckgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            // The empty start value is always replaced, because the switch has a default branch.
            string ret = "";
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (c.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    ret = "PA_FB1_OutScale_DecPoint";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    ret = "FF_FB1_OutScale_DecPoint";
                    break;
                default:
                    ret = "Level_Scaling_DecimalPlacesDisplay";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Same three-way bus-type choice as GetParNameScalingFormat, giving the low end of the
        /// scaling range. Keep the three scaling name methods in step when a bus type gets its own
        /// names.
        /// </summary>
        [DtmFunction("Parametername f\u00fcr min. Skalierungswert abh\u00e4ngig vom Bustyp zur\u00fcckgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinScale(DtmMethodArgument arg)
        {
            string ret = "";
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (c.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    ret = "PA_FB1_OutScale_LoScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    ret = "FF_FB1_OutScale_LoScale";
                    break;
                default:
                    ret = "Level_Scaling_MinScaledValue";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// High-end counterpart of GetParNameMinScale with the same choice. For example, a modbus
        /// device falls to the default and gets "Level_Scaling_MaxScaledValue".
        /// </summary>
        [DtmFunction("Parametername f\u00fcr max. Skalierungswert abh\u00e4ngig vom Bustyp zur\u00fcckgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxScale(DtmMethodArgument arg)
        {
            string ret = "";
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (c.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    ret = "PA_FB1_OutScale_HiScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    ret = "FF_FB1_OutScale_HiScale";
                    break;
                default:
                    ret = "Level_Scaling_MaxScaledValue";
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Declared without override, unlike the other list methods here. Entry "0" is added with
        /// no check. Entry "1" is added with OldSdi12DesignVisible and arg. The list then goes
        /// through FilterVisibleItems.
        /// </summary>
        [DtmFunction("Auswahlm\u00f6glichkeiten f\u00fcr die m\u00f6glichen Mediumtypen (Sch\u00fcttgut/Fl\u00fcssigkeit)")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList MediumType(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            // Entries without a check pass null for both the function and its argument.
            retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3204")), null, null);
            retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3203")), new BoolFunction(OldSdi12DesignVisible), arg);
            return retVal.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Auswahlm\u00f6glichkeiten f\u00fcr die m\u00f6glichen Anwendungen bei Fl\u00fcssigkeit")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList ApplicationTypeLiquids(DtmMethodArgument arg)
        {
            // Values are ints here, while MediumType and Linearisierung use strings. List order
            // follows the AddExt calls, not the numbers, so 13 sits before 11 and 2.
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("4516")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("4519")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("authorB_sId_379")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(13, arg.Dictionary.Text("AuthorC_sId_180104_150842")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(11, arg.Dictionary.Text("AuthorA_sId_170619_144445")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("AuthorA_sId_170619_144531")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(7, arg.Dictionary.Text("authorB_sId_381")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(8, arg.Dictionary.Text("AuthorA_sId_170622_102200")), new BoolFunction(OldSdi12DesignVisible), arg);
            // Values 9 and 12 are the only liquid applications added without a check. All the
            // others are tied to OldSdi12DesignVisible with arg.
            retVal.Items.AddExt(new SelctionListItem(9, arg.Dictionary.Text("AuthorA_sId_170622_102227")), null, null);
            retVal.Items.AddExt(new SelctionListItem(10, arg.Dictionary.Text("AuthorC_sId_180104_143654")), new BoolFunction(OldSdi12DesignVisible), arg);
            retVal.Items.AddExt(new SelctionListItem(12, arg.Dictionary.Text("authorB_sId_386")), null, null);

            return retVal.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Auswahlm\u00f6glichkeiten f\u00fcr die m\u00f6glichen Anwendungen bei Sch\u00fcttgut")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList ApplicationTypeSolids(DtmMethodArgument arg)
        {
            // Five entries, none with a check. This method returns retVal directly without
            // FilterVisibleItems, so arg.GenerateMaxEnumList is not read here.
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("4521")), null, null);
            retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("4522")), null, null);
            retVal.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("authorB_sId_388")), null, null);
            retVal.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("authorB_sId_389")), null, null);
            // Value 5 uses text key "authorB_sId_386", the same key as value 12 in
            // ApplicationTypeLiquids.
            retVal.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("authorB_sId_386")), null, null);
            return retVal;
        }

        [DtmFunction("Auswahlm\u00f6glichkeiten des Linearisierungstyps")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList Linearisierung(DtmMethodArgument arg)
        {
            // Eight entries, all added without a check. Values leave gaps (no 2, 3, 4, 7, 9, 10 or
            // 12), and "13" and "11" come before "128", so list order is not numeric.
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("3003")), null, null);
            retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3004")), null, null);
            retVal.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")), null, null);
            retVal.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")), null, null);
            retVal.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")), null, null);
            retVal.Items.AddExt(new SelctionListItem("13", arg.Dictionary.Text("authorA_sId_243")), null, null);
            retVal.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("authorA_sId_140122_114023")), null, null);
            retVal.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007")), null, null);
            return retVal.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Builds the simulation entries for the bus type parsed from arg.Context.DeviceTypeId.
        /// Each SimulationItem takes a variable name, a dictionary text key, and two numbers from
        /// P3Functions.Vvo3IndexNo, one for a value struct and one for its limits struct, both
        /// looked up with the same DeviceTypeId. Bus types without a case here, pb and ff among
        /// them, add nothing, and the method returns a zero-length array.
        /// </summary>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("MainCurrentValue_Value,SecondCurrent_Value_Value,Level_ProportionalValueAndLinValues_Value1,Level_ProportionalValueAndLinValues_Value2,Level_PhysicalDistanceAndHeightValues_Value2,Level_PhysicalDistanceAndHeightValues_Value1,Level_ReliabilityValue_Value,ElectronicTemperatureValue_Value,PA_TB1_SecondaryValue1_Value,PA_TB1_PrimaryValue_Value,PA_FB1_Out_Value,PA_FB2_Out_Value,PA_FB3_Out_Value,FF_TB1_SecondaryValue1_Value,FF_TB1_PrimaryValue_Value,FF_FB1_Out_Value,FF_FB2_Out_Value,FF_FB3_Out_Value")]
        [UsedFunctions("CheckHartStandard")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = c.BusType;
            // Entries are collected in an ArrayList because the count depends on the branch taken.
            // They are copied into a typed array at the end.
            ArrayList simValues = new ArrayList();

            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // The current output entry is added only when CheckHartStandard(arg) is true,
                    // while the four level entries after it are added for every HART variant. For
                    // example, a hart2L1 device failing that check yields four items, and one
                    // passing it yields five.
                    if (CheckHartStandard(arg))
                        simValues.Add(new SimulationItem("MainCurrentValue_Value", "3502", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
                    // Text keys "9", "11", "2003" and "8" appear in this order in
                    // Simulation_MeasuredValueList for values "1", "2", "6" and "0".
                    simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    break;
                // Modbus gets the HART level entries without the current output, so always four
                // items.
                case ZalvarenSubDeviceId.BusTypes.modbus:
                    simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                    simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    break;
                case ZalvarenSubDeviceId.BusTypes.sdi:
                    // The SDI check is made once for the whole branch. The result is either the
                    // two entries below or the four in the else branch, never a mix.
                    if (NewSdi12DesignVisible(arg))
                    {
                        simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                        // The stage entry uses its own Vvo3Struct pair. It shares text key
                        // "AuthorC_sId_230522_160159" with value "35" in
                        // Simulation_MeasuredValueList.
                        simValues.Add(new SimulationItem("Level_StageValue_Value", "AuthorC_sId_230522_160159", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Level_SimulationStage, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.Simulation_StageLimits, arg.Context.DeviceTypeId)));
                    }
                    else
                    {
                        simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value1", "9", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPercentLimits, arg.Context.DeviceTypeId)));
                        simValues.Add(new SimulationItem("Level_ProportionalValueAndLinValues_Value2", "11", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercent, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationLinPercentLimits, arg.Context.DeviceTypeId)));
                        simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value2", "2003", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeight, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationHeightLimits, arg.Context.DeviceTypeId)));
                        simValues.Add(new SimulationItem("Level_PhysicalDistanceAndHeightValues_Value1", "8", P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
                    }
                    break;
            }
            // The array is sized from the final count, so CopyTo fills it exactly. Every element
            // added above is a SimulationItem, which the typed copy needs.
            SimulationItem[] retVal = new SimulationItem[simValues.Count];
            simValues.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Builds the measured-value choices for the simulation page with the same bus-type
        /// branches as SimulationValuesList. Values are fixed strings, not list positions. For
        /// example, "4" pairs with text key "3502", which SimulationValuesList uses for
        /// MainCurrentValue_Value.
        /// </summary>
        [DtmFunction("Liste f\u00fcr simulierbare Messwerte auf Seite Simulation")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("CheckHartStandard")]
        public override SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = c.BusType;
            SelectionList retVal = new SelectionList();

            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // Here the HART check is stored with the entry for filtering, whereas
                    // SimulationValuesList uses it to decide whether the entry is added at all.
                    retVal.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), new BoolFunction(CheckHartStandard), arg);
                    retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null, null);

                    break;
                case ZalvarenSubDeviceId.BusTypes.modbus:
                    retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null, null);
                    break;
                // SDI decides per entry. Three entries depend on OldSdi12DesignVisible, "35"
                // depends on NewSdi12DesignVisible, and "0" is added unconditionally. "0" matches
                // the one variable both SDI branches of SimulationValuesList include.
                case ZalvarenSubDeviceId.BusTypes.sdi:
                    retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")), new BoolFunction(OldSdi12DesignVisible), arg);
                    retVal.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")), new BoolFunction(OldSdi12DesignVisible), arg);
                    retVal.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")), new BoolFunction(OldSdi12DesignVisible), arg);
                    retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")), null, null);
                    retVal.Items.AddExt(new SelctionListItem("35", arg.Dictionary.Text("AuthorC_sId_230522_160159")), new BoolFunction(NewSdi12DesignVisible), arg);
                    break;
            }
            // Bus types without a case reach this line with an empty list.
            return retVal.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Builds the diagnosis window as an ordered set of blocks: a status block, then measured,
        /// output and additional values, then three peak-value blocks. Each peak block holds a live
        /// value, user min/max rows with times and a reset button. Only the DtmUser checks change
        /// the layout, adding service rows for ServiceEbene2.
        /// </summary>
        [DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("HartVisible,CurrentOutput2Visible")]
        public override MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId c = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = c.BusType;
            ZalvarenSubDeviceId.MeasuringTypes mType = c.MeasType;

            bool boHart = HartVisible(arg);              // Hart support

            MvItemInfoList l = new MvItemInfoList();

            // Blocks must exist before anything is added. Each block goes into l.Blocks before its
            // items are filled, and block order follows these Add calls.
            l.Blocks = new MvItemInfoListCollection();
            MvItemInfo b;
            // Only this block gets ContentType "Status", and no items are added to it.
            b = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            b.ContentType = "Status";
            l.Blocks.Add(b);

            b = new MvItemInfo("MeasValues", arg.Dictionary.Text("authorB_sId_360"));
            l.Blocks.Add(b);
            // Rows here use the constructor taking arg, while peak rows pass a dictionary text as
            // caption.
            b.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status1", arg));
            b.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Status2", arg));
            b.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status2", arg));
            b.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Status1", arg));
            b.Items.Add(new MvItemInfo("Level_ScaledValue_Status", arg));
            b.Items.Add(new MvItemInfo("Level_ReliabilityValue_Status", arg));

            b = new MvItemInfo("OutputMeasValues", arg.Dictionary.Text("authorA_sId_120315_114545"));
            l.Blocks.Add(b);
            b.Items.Add(new MvItemInfo("MainCurrentValue_Status", arg));

            b = new MvItemInfo("AdditionalMeasValues", arg.Dictionary.Text("authorA_sId_120315_114753"));
            l.Blocks.Add(b);
            b.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Status", arg));

            b = new MvItemInfo("PeakValues", arg.Dictionary.Text("authorA_sId_140210_092723"));
            l.Blocks.Add(b);
            // Each peak block follows the same pattern: live value, user minimum and its time,
            // user maximum and its time, then a reset button built with an empty second argument
            // and the button control type.
            b.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg.Dictionary.Text("authorB_sId_293")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValue", arg.Dictionary.Text("authorA_sId_120423_091530")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("authorB_sId_282")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("authorA_sId_120423_091348")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("authorB_sId_281")));
            b.Items.Add(new MvItemInfo("ResetUserMinMaxLevelDistance", "", arg.Dictionary.Text("authorA_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            // Service rows are added only for ServiceEbene2. They follow the reset button, are
            // introduced by a "Label" row, and reuse the caption keys of the user rows above.
            if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
            {
                b.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("authorA_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValue", arg.Dictionary.Text("authorA_sId_120423_091530")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MinValueTime", arg.Dictionary.Text("authorB_sId_282")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValue", arg.Dictionary.Text("authorA_sId_120423_091348")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelDistance_MaxValueTime", arg.Dictionary.Text("authorB_sId_281")));
            }

            b = new MvItemInfo("PeakValuesRelLevel", arg.Dictionary.Text("authorA_sId_140210_092645"));
            l.Blocks.Add(b);
            // Same pattern for the reliability value. The reset button text key
            // "authorA_sId_120417_083742" is shared by all three peak blocks.
            b.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg.Dictionary.Text("authorA_sId_140210_092802")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValue", arg.Dictionary.Text("authorA_sId_120417_081132")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("authorA_sId_120417_081149")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("authorA_sId_120417_081205")));
            b.Items.Add(new MvItemInfo("UserMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("authorA_sId_120417_081229")));
            b.Items.Add(new MvItemInfo("ResetUserMinMaxLevelReliability", "", arg.Dictionary.Text("authorA_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
            {
                b.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("authorA_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValue", arg.Dictionary.Text("authorA_sId_120417_081132")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MinValueTime", arg.Dictionary.Text("authorA_sId_120417_081149")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValue", arg.Dictionary.Text("authorA_sId_120417_081205")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxLevelReliability_MaxValueTime", arg.Dictionary.Text("authorA_sId_120417_081229")));
            }

            // Temperature block with the same layout. For ServiceEbene2 its service rows are the
            // last items of the returned list.
            b = new MvItemInfo("Temperature", arg.Dictionary.Text("authorB_sId_372"));
            l.Blocks.Add(b);
            b.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg.Dictionary.Text("authorA_sId_120503_161636")));
            b.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("authorA_sId_120423_092009")));
            b.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("authorA_sId_260")));
            b.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("authorA_sId_120423_092027")));
            b.Items.Add(new MvItemInfo("UserMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("authorA_sId_259")));
            b.Items.Add(new MvItemInfo("ResetUserMinMaxElectronicTemperature", "", arg.Dictionary.Text("authorA_sId_120417_083742"), MvItemInfo.ContolTypeSelection.button));
            if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
            {
                b.Items.Add(new MvItemInfo("Label", arg.Dictionary.Text("authorA_sId_120417_083503"), MvItemInfo.ContolTypeSelection.label));
                b.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValue", arg.Dictionary.Text("authorA_sId_120423_092009")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MinValueTime", arg.Dictionary.Text("authorA_sId_260")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValue", arg.Dictionary.Text("authorA_sId_120423_092027")));
                b.Items.Add(new MvItemInfo("ServiceMinMaxElectronicTemperature_MaxValueTime", arg.Dictionary.Text("authorA_sId_259")));
            }

            return l;
        }

        /// <summary>
        /// Three modes: "0" is tied to WhgDeactivated with arg, and "1" and "2" are added without a
        /// check. The DtmFunction description is empty here.
        /// </summary>
        [DtmFunction("")]
        [DDExportableList]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList EchoLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_120109_100222")), new BoolFunction(WhgDeactivated), arg);
            retVal.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_120516_112200")), null, null);
            retVal.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("authorA_sId_120516_112241")), null, null);
            return retVal.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
    }
}
