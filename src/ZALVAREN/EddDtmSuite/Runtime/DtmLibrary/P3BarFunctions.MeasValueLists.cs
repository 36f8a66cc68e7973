/*
 * Builds the lists of measured values that the DTM shows for the P3 Bar device, plus two selection
 * lists for scaling and one for the device application. The bus type decoded from
 * arg.Context.DeviceTypeId picks one of three branches: the three HART variants, Profibus or
 * Foundation Fieldbus. Each branch adds fixed value names in a set order, and some entries are
 * added only when a check such as IsFlowApplication(arg) returns true. MeasValueWindowList groups
 * the entries into titled blocks with totalizer reset buttons, and MeasValueList returns them as
 * one flat list. MeasValueTrendList reuses MeasValueList and appends status entries, while
 * SkalierungMessgroesse offers the keys 0 to 6 that ScalingUnitsList switches on to choose its
 * unit codes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Erweitertes DDF für P3 Funktionen 
    /// </summary>
    public partial class P3BarFunctions: P3Functions
    {
        /// <summary>
        /// Messwertfenster (DTM-Menü) bei Bar2 und Bar3 enthält eine spezifische spezifische Messwertliste sowie Reset-Button für die
        /// Verbrauchszähler.
        /// Messwertfenster-Ausnahmemethode (erweitert): Returns the measuring window value list, that are displayed in the device tool
        /// or in the device type manager (special for bar).
        /// </summary>
        [DtmFunction("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsFlowApplication,StaticPressureVisible,ChannelDiffPressureVisible,IsDensityVisible,CurrentOutput2Visible")]
        public override MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            // The sub-device id decoded from the device type id decides the branch. A bus type
            // other than the three HART variants, pb or ff matches no branch, and the method then
            // returns a list whose Blocks collection is empty.
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = devId.BusType;

            int tempActiveApptemp = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;

            MvItemInfoList mainList = new MvItemInfoList();
            MvItemInfo infoHead = new MvItemInfo();
            MvItemInfoList measList = new MvItemInfoList();
            // Blocks must exist before any branch calls Add on it. Every bus branch below appends
            // its three blocks in the same order: MeasValues, OutputValues, AdditionalValues.
            measList.Blocks = new MvItemInfoListCollection();

            #region Hart
            // All three HART bus variants share one layout. Its entries follow the same order as
            // the HART branch of MeasValueList, but here they are split into blocks and totalizer
            // reset buttons are interleaved.
            if ((bus == ZalvarenSubDeviceId.BusTypes.hart4L) ||
                (bus == ZalvarenSubDeviceId.BusTypes.hart2L1) ||
                (bus == ZalvarenSubDeviceId.BusTypes.hart2L2))
            {
                // infoHead is replaced for each block and added to Blocks before its items are
                // appended, so the block order on screen follows the order of these Add calls.
                infoHead = new MvItemInfo("MeasValues", arg.Dictionary.Text("2001"));
                measList.Blocks.Add(infoHead);

                // The flow value leads the HART block only when the flow check is true. For a
                // non-flow application the first entry is the pressure and height value.
                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                // The pressure and height value is always added on HART, so this block is never
                // empty even when every optional check returns false.
                infoHead.Items.Add(new MvItemInfo("PhysicalPressureAndHeightValues_Value1", arg));

                if (ChannelDiffPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }
                if (StaticPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }

                // These three entries are added whatever the checks above returned.
                infoHead.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Value1", arg));
                infoHead.Items.Add(new MvItemInfo("ScaledValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Value2", arg));

                infoHead = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                measList.Blocks.Add(infoHead);

                // The main current entry is unconditional on HART. The second current is added
                // only when CurrentOutput2Visible returns true.
                infoHead.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));

                if (CurrentOutput2Visible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));
                }
                // IsFlowApplication is evaluated again here rather than stored. The flow entry in
                // the first block and the totalizer entries here therefore rely on the same call
                // giving the same answer within one call of this method.
                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    // Each reset button uses the four-argument constructor with an empty second
                    // argument and the button control type. Both buttons take their label from the
                    // same dictionary key, so only their ids ResetTotalizer1 and ResetTotalizer2
                    // tell them apart.
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer1", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                    infoHead.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer2", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                }

                // The additional block holds the two temperature entries and is the same for all
                // three bus types.
                infoHead = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("martin_sId_120315_161020"));
                measList.Blocks.Add(infoHead);

                infoHead.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));


            }
            #endregion
            #region Profibus
            // Profibus starts its measurement block with the three PA_TB1 values and then adds the
            // same conditional entries as HART. It has no proportional, scaled or current output
            // entries.
            if (bus == ZalvarenSubDeviceId.BusTypes.pb)
            {
                // The block ids and dictionary title keys match the HART branch, so the window
                // shows the same three headings on every bus.
                infoHead = new MvItemInfo("MeasValues", arg.Dictionary.Text("2001"));
                measList.Blocks.Add(infoHead);

                infoHead.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg));
                infoHead.Items.Add(new MvItemInfo("PA_TB1_AdjustedValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg));

                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                if (ChannelDiffPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }
                if (StaticPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }

                infoHead = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                measList.Blocks.Add(infoHead);
                // On Profibus the totalizer entries and their reset buttons come before the three
                // PA function block outputs, which are always added.
                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer1", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                    infoHead.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer2", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                }
                infoHead.Items.Add(new MvItemInfo("PA_FB1_Out_Value", arg));
                infoHead.Items.Add(new MvItemInfo("PA_FB2_Out_Value", arg));
                infoHead.Items.Add(new MvItemInfo("PA_FB3_Out_Value", arg));

                infoHead = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("martin_sId_120315_161020"));
                measList.Blocks.Add(infoHead);

                infoHead.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));

            }
            #endregion
            #region Foundation Fieldbus
            // Foundation Fieldbus mirrors the Profibus layout entry for entry, with FF_ prefixed
            // names in place of PA_.
            if (bus == ZalvarenSubDeviceId.BusTypes.ff)
            {
                infoHead = new MvItemInfo("MeasValues", arg.Dictionary.Text("2001"));
                measList.Blocks.Add(infoHead);

                infoHead.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg));
                infoHead.Items.Add(new MvItemInfo("FF_TB1_AdjustedValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg));

                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                if (ChannelDiffPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }
                if (StaticPressureVisible(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }

                infoHead = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
                measList.Blocks.Add(infoHead);
                if (IsFlowApplication(arg))
                {
                    infoHead.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer1", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                    infoHead.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                    infoHead.Items.Add(new MvItemInfo("ResetTotalizer2", "", arg.Dictionary.Text("tobias_sId_357")
                        , MvItemInfo.ContolTypeSelection.button));
                }
                infoHead.Items.Add(new MvItemInfo("FF_FB1_Out_Value", arg));
                infoHead.Items.Add(new MvItemInfo("FF_FB2_Out_Value", arg));
                infoHead.Items.Add(new MvItemInfo("FF_FB3_Out_Value", arg));

                infoHead = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("martin_sId_120315_161020"));
                measList.Blocks.Add(infoHead);

                infoHead.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                infoHead.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));

            }
            #endregion
            // Only Blocks is filled here; nothing is added to the returned list's Items.
            return measList;
        }

        /// <summary>
        /// Messwertliste (spezial für DTM) um zusätzliche, nicht prozessrelevante Messwerte ergänzt.
        /// Messwert-Trend-Ausnahemethode (erweitert): Returns the list, which values of the Device Type Manager(DTM)
        /// can be viewed as Trend in the DTM. Special for Bar.
        /// </summary>
        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            // retrieve bus type
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = devId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes messtyps = devId.MeasType;

            // The trend list starts from the flat measurement list, so any change to MeasValueList
            // also changes the trend page. For a bus type outside the three branches,
            // MeasValueList adds no item, leaving the three status entries below as the only ones
            // this method adds.
            MvItemInfoList measList = MeasValueList(arg);
            MvItemInfo statMsg = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            // ContentType Status marks these three entries. The measurement entries above are
            // created by name from arg and get no content type here.
            statMsg.ContentType = "Status";
            measList.Items.Add(statMsg);

            // The NAMUR and DETAILED labels are literal strings. Only the first status label is
            // looked up in arg.Dictionary.
            statMsg = new MvItemInfo("NamurState", "NAMUR");
            statMsg.ContentType = "Status";
            measList.Items.Add(statMsg);

            statMsg = new MvItemInfo("DetailedState", "DETAILED");
            statMsg.ContentType = "Status";
            measList.Items.Add(statMsg);

            // The status entries always follow every measurement entry, in the order added above.
            return measList;
        }

        /// <summary>
        /// Messwertliste, Funktion um die einzelnen anzuzeigenden Messwerte im DTM auswählen zu können
        /// Messwert-Ausnahmemethode: Returns the measuring value list, that is displayed in the device tool
        /// or in the device type manager.
        /// </summary>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsFlowApplication,StaticPressureVisible,ChannelDiffPressureVisible,IsDensityVisible,CurrentOutput2Visible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // get bus, measuring and pressure type
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The bus selection works as in MeasValueWindowList. If the bus type matches none of
            // the three branches, no item is added.
            ZalvarenSubDeviceId.BusTypes bus = devId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes messtyps = devId.MeasType;

            MvItemInfoList baseList = new MvItemInfoList();
            int tempActiveApptemp = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            #region Hart
            // The HART flat order is: optional flow, pressure and height value, optional
            // differential pressure, density and static pressure, three proportional and scaled
            // entries, main current, optional second current, optional totalizers, then two
            // temperatures. Example: a flow application with the other three checks and
            // CurrentOutput2Visible all false yields 10 entries. A non-flow application with the
            // same checks yields 7.
            if ((bus == ZalvarenSubDeviceId.BusTypes.hart4L) ||
                (bus == ZalvarenSubDeviceId.BusTypes.hart2L1) ||
                (bus == ZalvarenSubDeviceId.BusTypes.hart2L2))
            {
                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                baseList.Items.Add(new MvItemInfo("PhysicalPressureAndHeightValues_Value1", arg));
                if (ChannelDiffPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }
                if (StaticPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }

                baseList.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Value1", arg));
                baseList.Items.Add(new MvItemInfo("ScaledValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("ProportionalValueAndLinValues_Value2", arg));
                baseList.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));

                if (CurrentOutput2Visible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("SecondCurrent_Value_Value", arg));
                }
                // This list carries only values, so unlike the window list it has no reset
                // buttons.
                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    baseList.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                }
                baseList.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));

            }
            #endregion
            #region Profibus
            // With all four checks true, Profibus gives 3 + 1 + 3 + 2 + 3 + 2 = 14 entries. With
            // all of them false it gives 3 + 3 + 2 = 8.
            if (bus == ZalvarenSubDeviceId.BusTypes.pb)
            {
                baseList.Items.Add(new MvItemInfo("PA_TB1_SecondaryValue1_Value", arg));
                baseList.Items.Add(new MvItemInfo("PA_TB1_AdjustedValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("PA_TB1_PrimaryValue_Value", arg));
                // Here the flow value follows the three transducer values, while on HART it comes
                // first.
                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                if (ChannelDiffPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }

                if (StaticPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }

                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    baseList.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                }
                baseList.Items.Add(new MvItemInfo("PA_FB1_Out_Value", arg));
                baseList.Items.Add(new MvItemInfo("PA_FB2_Out_Value", arg));
                baseList.Items.Add(new MvItemInfo("PA_FB3_Out_Value", arg));

                baseList.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
            }
            #endregion
            #region Foundation Fieldbus
            // Same structure and entry counts as the Profibus branch, using FF_ names.
            if (bus == ZalvarenSubDeviceId.BusTypes.ff)
            {
                baseList.Items.Add(new MvItemInfo("FF_TB1_SecondaryValue1_Value", arg));
                baseList.Items.Add(new MvItemInfo("FF_TB1_AdjustedValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("FF_TB1_PrimaryValue_Value", arg));

                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("FlowValue_Value", arg));
                }
                if (ChannelDiffPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("PressureValue_Value", arg));
                }
                if (IsDensityVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("DensityValue_Value", arg));
                }
                if (StaticPressureVisible(arg))
                {
                    baseList.Items.Add(new MvItemInfo("SensorStaticPressureValue_Value", arg));
                }
                if (IsFlowApplication(arg))
                {
                    baseList.Items.Add(new MvItemInfo("Totalizer1Value_Value", arg));
                    baseList.Items.Add(new MvItemInfo("Totalizer2Value_Value", arg));
                }

                baseList.Items.Add(new MvItemInfo("FF_FB1_Out_Value", arg));
                baseList.Items.Add(new MvItemInfo("FF_FB2_Out_Value", arg));
                baseList.Items.Add(new MvItemInfo("FF_FB3_Out_Value", arg));

                baseList.Items.Add(new MvItemInfo("SensorTemperatureValue_Value", arg));
                baseList.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
            }
            #endregion
            return baseList;
        }

        /// <summary>
        /// Unterfunktion zu ScalingUnitsList: Einheiten je nach Skalierungs-Messgröße
        /// Liste<blockquote style="border: medium none;padding: 0cm;"><p>0 - Länge / m</p><p>1 - Druck / Pa</p><p>2 - Flow / m³/h</p><p>3 - Gewicht / kg</p><p>4 - Elek. Spannung / V</p><p>5 - Temperatur / °C</p><p>6 - % der Messspanne</p></blockquote>
        /// einstellbare Einheiten von der ZALVAREN-Systemklasse abhängig.
        /// </summary>
        [DtmFunction("Skalierung: Liste Skalierungsgröße")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            // The keys are the strings 0 to 6 in ascending order and match the case labels in
            // ScalingUnitsList's switch on messgroesse. If a key from here is passed on as
            // messgroesse and has no matching case, it falls into that method's default branch.
            SelectionList skalierungMessgroesseList = new SelectionList();
            // AddExt gets null for both trailing arguments on every entry. DeviceApplicationList,
            // by contrast, passes a check method together with arg for some of its entries.
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("martin_sId_130128_134710")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("2611")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("2610")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("78")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("10144")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("57")), null, null);
            skalierungMessgroesseList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("19")), null, null);

            return skalierungMessgroesseList;
        }

        /// <summary>
        /// Unterfunktion zu ScalingUnitsList: Einheiten je nach Skalierungs-Messgröße
        /// Liste<blockquote style="border: medium none;padding: 0cm;"><p>0 - Länge / m</p><p>1 - Druck / Pa</p><p>2 - Flow / m³/h</p><p>3 - Gewicht / kg</p><p>4 - Elek. Spannung / V</p><p>5 - Temperatur / °C</p><p>6 - % der Messspanne</p></blockquote>
        /// einstellbare Einheiten von der ZALVAREN-Systemklasse abhängig.
        /// </summary>
        [DtmFunction("Skalierung: Liste Skalierungseinheiten")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList skalierungSiunitsList = new SelectionList();
            int[] hart = new int[1];
            ZalvarenSubDeviceId DevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // messgroesse picks a fixed array of HART unit codes, and each case replaces the array
            // built before the switch.
            switch (messgroesse)
            {
                // Länge
                case 0:
                    hart = new int[] { 251, 39, 57 };
                    break;

                // Druck
                case 1:
                    hart = new int[] { 61, 62, 63, 60, 64, 65};
                    break;

                // Flow
                case 2:
                    hart = new int[] { 41, 236, 43, 113, 40, 112, 46 };
                    break;

                // Weight
                case 3:
                    hart = new int[] { 49, 48, 45, 47, 44 };
                    break;

                // Elek. Spannung
                case 4:
                    hart = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;

                // Temperatur
                case 5:
                    hart = new int[] { 24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23,
                        26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31 };
                    break;

                // % Messspanne
                case 6:
                    hart = new int[] { 32, 33, 35 };
                    break;

                // falsches Gerät
                default:
                    // Any other messgroesse gives a one-element array holding the default int
                    // value. That array still goes through CheckSiLimited and the loop below.
                    hart = new int[1];
                    break;
            }
            // Begrenzung SI-Einheiten
            hart = CheckSiLimited(hart, arg );

            // make a selection list
            UnitList devPressureUnitList = new UnitList(UnitList.Table.HART);
            // The loop walks whatever array CheckSiLimited returned, in its order, so the number
            // of list entries can differ from the case arrays above.
            for (int i = 0; i < hart.Length; i++)
            {
                // The entry key is the code that UnitList.GetUnitCodeFromHart returns for this
                // HART code and the device context, converted to a string. The display text is the
                // unit name that the HART-table UnitList gives for the same HART code.
                skalierungSiunitsList.Items.AddExt(new SelctionListItem(UnitList.GetUnitCodeFromHart(hart[i], arg.Context).ToString(), devPressureUnitList.Unit(hart[i])), null, null);
            }
            return skalierungSiunitsList;
        }

        /// <summary>
        /// Unterfunktion DeviceApplication
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsBarIdPressure,IsBarIdFlow,IsDifOrEldif,IsAppDensityCompHeightVisible")]
        [DDExportableList()]
        public SelectionList DeviceApplicationList(DtmMethodArgument arg)
        {
            // Entries are added in the order 0, 2, 5, 1, 3, 4, 6, so an entry's position does not
            // equal its key. Callers must match on the key string, not on the index.
            SelectionList deviceApplicationList = new SelectionList();
            // Entries with a check method get it together with arg, while entry 2 passes null for
            // both. FilterVisibleItems, called with arg.GenerateMaxEnumList on return, decides
            // which entries remain.
            deviceApplicationList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("2913")), IsBarIdPressure, arg);
            deviceApplicationList.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("4331")), null, null);
            deviceApplicationList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("57")), IsBarIdFlow, arg);
            // Keys 1, 3 and 4 share the IsDifOrEldif check, so they appear or disappear together.
            deviceApplicationList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("10139")), IsDifOrEldif, arg);
            deviceApplicationList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("2914")), IsDifOrEldif, arg);
            deviceApplicationList.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3517")), IsDifOrEldif, arg);
            deviceApplicationList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("Martin_sId_150317_105416")), IsAppDensityCompHeightVisible, arg);
            
            //Nur sichtbare Elemente generieren
            return deviceApplicationList.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

    } // endClass

} // namespace
