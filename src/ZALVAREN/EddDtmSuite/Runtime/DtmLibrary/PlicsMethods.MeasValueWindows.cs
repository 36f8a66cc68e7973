/*
 * Builds three ordered lists of measured-value entries, each entry pairing a key with a label
 * text, for the measured-value window, the trend page and the diagnosis window. Each method reads
 * the device type id from the call context through ZalvarenSubDeviceId and chooses entries first
 * by measuring type and then by bus type. Inside a branch, helper results such as
 * TempValueVisible, TotalizerVisible, SensorValueLabelId and GetDIFLabelIdPrimaryValue, the
 * variables ApplicationType and DeviceUnit, DtmUser and DeviceTypeNo add entries, drop them or
 * change their labels. Every label id goes through arg.Dictionary.Text, except one literal. Each
 * call builds its own list and no state is shared between calls. The trend list is the one
 * exception: it starts from the list returned by MeasValueList and then appends a status entry.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {

        /// <summary>
        /// Returns the MVs to be displayed in the mv window.
        /// </summary>
        [DtmFunctionAttribute("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("ApplicationType,DeviceUnit")]
        [UsedFunctions("SensorValueLabelId,TempValueVisible,GetDIFLabelIdPrimaryValue")]
        public virtual MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            // The ZalvarenSubDeviceId built from the context's DeviceTypeId supplies both switch
            // selectors, BusType and MeasType, as well as the DeviceTypeNo used for per-device
            // exceptions further down, so every decision in this method traces back to that one
            // id.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringtype = subDeviceId.MeasType;

            // The order of Add calls decides the display order in the measured-value window.
            MvItemInfoList mvInfos = new MvItemInfoList();

            // Measuring types not listed below, and bus types not listed within a case, fall
            // through without adding anything, so an empty list is returned for them rather than
            // an error.
            switch (measuringtype)
            {
                // Relative and absolute gauge pressure share this branch, so any change here
                // applies to both measuring types at once.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (bustype)
                    {
                        // The three HART variants produce identical lists. Example: with
                        // TempValueVisible true and a DeviceTypeNo other than "150", the result is
                        // SensorValue, Percent, LinPercent, Current, Temperature, Scaled, which is
                        // six entries. With TempValueVisible false and DeviceTypeNo "150", only
                        // the first four remain.
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            // The SensorValue label id is not a fixed id. It is whatever
                            // SensorValueLabelId(arg) returns, and that id is then resolved
                            // through the same dictionary as every other label.
                            mvInfos.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text(SensorValueLabelId(arg))));
                            mvInfos.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));
                            mvInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11")));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("Temperature", arg.Dictionary.Text("19")));
                            // Device type number "150" gets no Scaled entry; every other HART
                            // gauge-pressure device shows it last.
                            if (subDeviceId.DeviceTypeNo != "150") mvInfos.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));

                            break;
                        // Over Profibus the keys change to the Pa names, and PaSecVal1 (label 47)
                        // is listed before PaSecVal2 (label 46). With TempValueVisible false this
                        // branch yields four entries: PaSecVal1, PaSecVal2, PaPrimVal, PaOut.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PaPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut", arg.Dictionary.Text("3741")));
                            // The Profibus temperature entry uses the key PaOut2 but the same
                            // label 19 as the HART Temperature entry, and the same
                            // TempValueVisible test decides whether it appears.
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("19")));

                            break;
                        // Foundation Fieldbus follows the Profibus pattern but has three outputs,
                        // FfOut1 to FfOut3 with labels 120 to 122. Only the third output depends
                        // on TempValueVisible.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("FfPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));

                            break;
                    }

                    break;

                // In the differential branch the secondary values take different text ids from the
                // gauge branch. Here the primary-value label comes from GetDIFLabelIdPrimaryValue,
                // so changing that helper affects the HART, Profibus and Fieldbus lists together.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (bustype)
                    {
                        // Example: with ApplicationType 2 the HART list is SensorValue, Percent,
                        // LinPercent, Flow, Current, Temperature, Scaled, which is seven entries.
                        // Any other ApplicationType value gives six entries, because no Flow entry
                        // is added.
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            mvInfos.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text(SensorValueLabelId(arg))));
                            // ApplicationType 2 swaps the Percent label for a fixed "DP%" text,
                            // labels LinPercent via GetDIFLabelIdPrimaryValue and adds a Flow
                            // entry; any other value keeps the standard percent labels and adds no
                            // Flow.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            {
                                // "DP%" is passed as the label itself, not as an id for
                                // arg.Dictionary.Text, so this label is not looked up in the
                                // dictionary and stays the same whatever text the dictionary would
                                // return.
                                mvInfos.Items.Add(new MvItemInfo("Percent", "DP%"));
                                // The label id for LinPercent comes from
                                // GetDIFLabelIdPrimaryValue. The Profibus and Fieldbus branches
                                // below use the same id for their primary value, so one helper
                                // controls all three labels.
                                mvInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
                                mvInfos.Items.Add(new MvItemInfo("Flow", arg.Dictionary.Text("57")));
                            }
                            else
                            {
                                mvInfos.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));
                                mvInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11")));
                            }
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            // For differential pressure over HART, Temperature and Scaled are
                            // added unconditionally, unlike gauge pressure where they depend on
                            // TempValueVisible and the device type number.
                            mvInfos.Items.Add(new MvItemInfo("Temperature", arg.Dictionary.Text("19")));
                            mvInfos.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));
                            break;
                        // Example: with ApplicationType 2 and TempValueVisible true this branch
                        // yields PaSecVal1, PaSecVal2, PaPrimVal, Flow, PaOut, PaOut2. With
                        // ApplicationType 1 and TempValueVisible false it yields only PaSecVal1,
                        // PaSecVal2, PaPrimVal, PaOut.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal1", arg.Dictionary.Text("jdoe_sId_129")));
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("jdoe_sId_130")));
                            mvInfos.Items.Add(new MvItemInfo("PaPrimVal", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
                            // ApplicationType 2 inserts Flow between PaPrimVal and PaOut;
                            // otherwise no Flow entry appears.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            {
                                mvInfos.Items.Add(new MvItemInfo("Flow", arg.Dictionary.Text("57")));
                            }
                            mvInfos.Items.Add(new MvItemInfo("PaOut", arg.Dictionary.Text("3741")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("19")));
                            break;
                        // Example: with ApplicationType 2 and TempValueVisible true this gives
                        // seven entries, with Flow fourth, directly after FfPrimVal. Without
                        // either condition only five entries remain.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal1", arg.Dictionary.Text("jdoe_sId_129")));
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("jdoe_sId_130")));
                            mvInfos.Items.Add(new MvItemInfo("FfPrimVal", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
                            // ApplicationType 2 inserts Flow between FfPrimVal and FfOut1;
                            // otherwise no Flow entry appears.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            {
                                mvInfos.Items.Add(new MvItemInfo("Flow", arg.Dictionary.Text("57")));
                            }
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));
                            break;
                    }

                    break;

                // No branch for the capacitive measuring type adds a temperature entry, and none
                // of them consults TempValueVisible. The HART list is always the same five
                // entries, and Scaled appears with no device-type exception.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            mvInfos.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text(SensorValueLabelId(arg))));
                            mvInfos.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));
                            mvInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11")));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            mvInfos.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));
                            break;

                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // DeviceUnit 153 shows the value under the PaSecVal2 key; any other
                            // unit shows it under Level. Both use label 46, so only the key
                            // changes.
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                                mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));
                            else
                                mvInfos.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("46")));

                            // After the DeviceUnit choice the order is PaSecVal2 or Level, then
                            // PaSecVal1, PaPrimVal, PaOut. This puts the label-46 entry first, the
                            // reverse of the gauge-pressure Profibus order. The capacitive
                            // Profibus list therefore always has four entries.
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("PaPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut", arg.Dictionary.Text("3741")));
                            break;

                        case ZalvarenSubDeviceId.BusTypes.ff:
                            // Mirrors the Profibus rule above: DeviceUnit 153 uses the FfSecVal2
                            // key, any other unit uses Level, with the same label 46.
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                                mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));
                            else
                                mvInfos.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("46")));

                            // Either way the Fieldbus capacitive list ends up with five entries,
                            // and the label-46 entry again comes first.
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("FfPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            break;
                    }

                    break;

                // Level is added before the bus switch, so it is always the first entry for puls,
                // son and flex regardless of bus type.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Device type number "67" on the flex measuring type gets interface entries
                    // (DistanceInterface, LevelInterface) ahead of Level, and its Level label uses
                    // text 131 instead of 2003. The same test recurs in each bus branch below, so
                    // a change to this condition must be repeated there.
                    if((measuringtype==ZalvarenSubDeviceId.MeasuringTypes.flex) && (subDeviceId.DeviceTypeNo=="67")){
                        // For flex with DeviceTypeNo "67" the list starts with three entries:
                        // DistanceInterface, LevelInterface, Level. For every other device it
                        // starts with a single Level entry.
                        mvInfos.Items.Add(new MvItemInfo("DistanceInterface", arg.Dictionary.Text("jdoe_sId_825")));
                        mvInfos.Items.Add(new MvItemInfo("LevelInterface", arg.Dictionary.Text("129")));
                        mvInfos.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("131")));
                    }else{
                        mvInfos.Items.Add(new MvItemInfo("Level", arg.Dictionary.Text("2003")));
                    }
                        
                    // The bus-specific entries are appended after the Level entries added above,
                    // which keeps the level-related values at the top whatever the bus.
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            // The Distance label is 130 for flex with DeviceTypeNo "67" and 8
                            // otherwise. Example: flex "67" over HART gives DistanceInterface,
                            // LevelInterface, Level, Distance, Percent, LinPercent, Current,
                            // Scaled, which is eight entries. Son over HART gives Level, Distance,
                            // Percent, LinPercent, Current, Scaled, Temperature, which is seven.
                            if((measuringtype==ZalvarenSubDeviceId.MeasuringTypes.flex) && (subDeviceId.DeviceTypeNo=="67")){
                                mvInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("130")));
                            }else{
                                mvInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));
                            }
                            mvInfos.Items.Add(new MvItemInfo("Percent", arg.Dictionary.Text("9")));
                            mvInfos.Items.Add(new MvItemInfo("LinPercent", arg.Dictionary.Text("11")));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            // Scaled is added for every puls, son and flex device over HART. The
                            // DeviceTypeNo "150" exception applies only in the gauge-pressure
                            // branch.
                            mvInfos.Items.Add(new MvItemInfo("Scaled", arg.Dictionary.Text("10")));
                            // Only the son measuring type adds Temperature; puls and flex never
                            // show it here.
                            if (measuringtype == ZalvarenSubDeviceId.MeasuringTypes.son) {
                                mvInfos.Items.Add(new MvItemInfo("Temperature", arg.Dictionary.Text("19")));
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // The PaSecVal2 label follows the same "67" rule as the HART Distance
                            // entry: 130 for flex "67" and 46 otherwise. Example: puls over
                            // Profibus gives Level, PaSecVal2, PaSecVal1, PaPrimVal, PaOut.
                            if ((measuringtype == ZalvarenSubDeviceId.MeasuringTypes.flex) && (subDeviceId.DeviceTypeNo == "67"))
                                mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("130")));
                            else
                                mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));

                            mvInfos.Items.Add(new MvItemInfo("PaSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("PaPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut", arg.Dictionary.Text("3741")));
                            // Only son adds PaOut2, labelled with the temperature text 19.
                            if (measuringtype == ZalvarenSubDeviceId.MeasuringTypes.son) {
                                mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("19")));
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.ff:
                            // This is the same label rule as the Profibus branch. Example: son
                            // over Fieldbus gives Level, FfSecVal2, FfSecVal1, FfPrimVal, FfOut1,
                            // FfOut2, FfOut3, which is seven entries.
                            if ((measuringtype == ZalvarenSubDeviceId.MeasuringTypes.flex) && (subDeviceId.DeviceTypeNo == "67"))
                                mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("130")));
                            else
                                mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));

                            mvInfos.Items.Add(new MvItemInfo("FfSecVal1", arg.Dictionary.Text("47")));
                            mvInfos.Items.Add(new MvItemInfo("FfPrimVal", arg.Dictionary.Text("48")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            // Only son adds FfOut3.
                            if (measuringtype == ZalvarenSubDeviceId.MeasuringTypes.son) {
                                mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));
                            }
                            break;
                    }

                    break;


            }

            // The list object is always created at the top, so the return value is never null. It
            // can be empty when no case matched.
            return mvInfos;
        }

        /// <summary>
        /// List of MVs that are displayed in the Trend Page
        /// </summary>
        [DtmFunctionAttribute("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public virtual MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringtype = subDeviceId.MeasType;

            // Whatever MeasValueList returns is extended in place, and DeviceState is always
            // appended last.
            MvItemInfoList mvInfos = MeasValueList(arg);
            // This entry uses the same key and label 3606 as the first entry of
            // DiagnosisWindowList.
            MvItemInfo statusMvInfo = new MvItemInfo("DeviceState", arg.Dictionary.Text("3606"));
            // ContentType "Status" marks this entry apart from the plain measured values.
            statusMvInfo.ContentType = "Status";
            mvInfos.Items.Add(statusMvInfo);

            // The returned object is the same list that MeasValueList produced, now with
            // DeviceState as its last item.
            return mvInfos;
        }

        /// <summary>
        /// Returns the Diagnosis-Values to be displayed in the DTM diagnosis window.
        /// </summary>
        [DtmFunctionAttribute("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("SensorValueLabelId,TempValueVisible,TotalizerVisible")]
        public virtual MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            // The diagnosis list is decoded from the device type id in the same way as the
            // measured-value window, so the two lists always branch on the same measuring and bus
            // types.
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = subDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringtype = subDeviceId.MeasType;

            MvItemInfoList mvInfos = new MvItemInfoList();

            // DeviceState is added before any switch, so it is always the first entry. It is the
            // only entry when the measuring type or the bus type has no case below.
            mvInfos.Items.Add(new MvItemInfo("DeviceState", arg.Dictionary.Text("3606")));

            switch (measuringtype)
            {
                // Example: for gauge pressure over HART with TempValueVisible true, the list is
                // DeviceState, SensorValue, Current, Temperature, HartDeviceState, PeakValues,
                // DeviceInfo, which is seven entries.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            mvInfos.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text(SensorValueLabelId(arg))));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("Temperature", arg.Dictionary.Text("19")));
                            mvInfos.Items.Add(new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));

                            break;

                        // The diagnosis list uses the key PaOut1 with label 3741, while the
                        // measured-value window uses PaOut with the same label. The diagnosis
                        // PaOut2 label is 124, not 19.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut1", arg.Dictionary.Text("3741")));
                            // PaOut2 is shown when the temperature is visible or when DtmUser is
                            // nonzero, so for a nonzero user the entry appears even while
                            // TempValueVisible is false.
                            if (TempValueVisible(arg.Variables) || arg.Context.DtmUser != 0) mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("124")));
                            // PaAddValue is always the last Profibus entry for gauge pressure,
                            // whichever way the PaOut2 condition goes.
                            mvInfos.Items.Add(new MvItemInfo("PaAddValue", arg.Dictionary.Text("3800")));

                            break;
                        // On Fieldbus, FfOut3 depends only on TempValueVisible. DtmUser is not
                        // consulted, unlike the Profibus PaOut2 rule just above.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            if (TempValueVisible(arg.Variables)) mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));

                            break;
                    }

                    break;

                // None of the differential-pressure bus branches adds a SecVal2 entry, which sets
                // them apart from the gauge and capacitive diagnosis lists.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            // Differential pressure over HART lists no SensorValue or Current,
                            // unlike the other measuring types on HART.
                            mvInfos.Items.Add(new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623")));
                            // Example: with TotalizerVisible false the HART differential list is
                            // DeviceState, HartDeviceState, PeakValues, DeviceInfo, which is only
                            // four entries.
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            // Totalizer is appended last and only when TotalizerVisible returns
                            // true, for every differential-pressure bus type.
                            if (TotalizerVisible(arg)) mvInfos.Items.Add(new MvItemInfo("Totalizer", arg.Dictionary.Text("jdoe_sId_55")));
                            break;

                        // Example: with TempValueVisible false, DtmUser 0 and TotalizerVisible
                        // true, the list is DeviceState, PeakValues, DeviceInfo, PaOut1,
                        // PaAddValue, Totalizer. PaOut2 is skipped because both parts of its
                        // condition are false.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut1", arg.Dictionary.Text("3741")));
                            // Same rule as for gauge pressure: PaOut2 appears when temperature is
                            // visible or DtmUser is nonzero.
                            if (TempValueVisible(arg.Variables) || arg.Context.DtmUser != 0) mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("124")));
                            mvInfos.Items.Add(new MvItemInfo("PaAddValue", arg.Dictionary.Text("3800")));
                            // Totalizer comes after PaAddValue, so it remains the final entry
                            // whenever it is shown.
                            if (TotalizerVisible(arg)) mvInfos.Items.Add(new MvItemInfo("Totalizer", arg.Dictionary.Text("jdoe_sId_55")));
                            break;

                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            // Over Foundation Fieldbus FfOut3 is always added for differential
                            // pressure, while gauge pressure adds it only when TempValueVisible
                            // returns true.
                            mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));
                            // Here Totalizer follows the unconditional FfOut3, so a visible
                            // totalizer always comes seventh: DeviceState, PeakValues, DeviceInfo,
                            // FfOut1, FfOut2, FfOut3, Totalizer.
                            if (TotalizerVisible(arg)) mvInfos.Items.Add(new MvItemInfo("Totalizer", arg.Dictionary.Text("jdoe_sId_55")));

                            break;
                    }

                    break;

                // The capacitive diagnosis lists have no temperature, totalizer or PaAddValue
                // entries. The Profibus list ends at PaOut1, and no helper result changes any of
                // the three bus lists.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            mvInfos.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text(SensorValueLabelId(arg))));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            mvInfos.Items.Add(new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            break;

                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut1", arg.Dictionary.Text("3741")));
                            break;

                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));

                            break;
                    }

                    break;

                // Unlike the measured-value window, this branch adds no Level entry before the bus
                // switch. The DeviceTypeNo "67" test does not appear anywhere in the diagnosis
                // list.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (bustype)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:

                            // Distance here always uses label 8; the device type "67" interface
                            // labels used in the measured-value window are not applied in the
                            // diagnosis list.
                            mvInfos.Items.Add(new MvItemInfo("Distance", arg.Dictionary.Text("8")));
                            mvInfos.Items.Add(new MvItemInfo("Current", arg.Dictionary.Text("18")));
                            mvInfos.Items.Add(new MvItemInfo("HartDeviceState", arg.Dictionary.Text("3623")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));

                            break;
                        // PaSecVal2 always uses label 46 here, whatever the measuring type or
                        // device type number.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            mvInfos.Items.Add(new MvItemInfo("PaSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("PaOut1", arg.Dictionary.Text("3741")));
                            // Only son adds PaOut2, with label 124 as in the other diagnosis
                            // branches.
                            if (measuringtype == ZalvarenSubDeviceId.MeasuringTypes.son) {
                                mvInfos.Items.Add(new MvItemInfo("PaOut2", arg.Dictionary.Text("124")));
                            }
                            break;
                        // Example: son over Fieldbus gives DeviceState, FfSecVal2, PeakValues,
                        // DeviceInfo, FfOut1, FfOut2, FfOut3, which is seven entries. Puls and
                        // flex stop after FfOut2 with six.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            mvInfos.Items.Add(new MvItemInfo("FfSecVal2", arg.Dictionary.Text("46")));
                            mvInfos.Items.Add(new MvItemInfo("PeakValues", arg.Dictionary.Text("4652")));
                            mvInfos.Items.Add(new MvItemInfo("DeviceInfo", arg.Dictionary.Text("sId_1")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut1", arg.Dictionary.Text("120")));
                            mvInfos.Items.Add(new MvItemInfo("FfOut2", arg.Dictionary.Text("121")));
                            // Only son adds FfOut3.
                            if (measuringtype == ZalvarenSubDeviceId.MeasuringTypes.son) mvInfos.Items.Add(new MvItemInfo("FfOut3", arg.Dictionary.Text("122")));
                            break;
                    }

                    break;


            }

            // The return value is never null. Unmatched types still return a list holding
            // DeviceState.
            return mvInfos;
        }
    }
}
