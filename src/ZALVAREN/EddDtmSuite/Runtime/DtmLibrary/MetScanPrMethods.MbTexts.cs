/*
 * Builds and edits the blocks behind a device description's DTM. It rebuilds a relay output block
 * when its mode changes and supplies factory helpers that return block definitions for each block
 * type. It also formats message block texts for base mode, hysteresis, timing and file type, maps
 * file types to delivery channels, and validates and revalidates AB switching thresholds. All
 * methods share state through arg.Variables, where values are found by name, group and block
 * number. Edits are recorded by writing ValueInt and calling SetOfflineChanged or setting Status.
 * User-visible strings are fetched from a TextProvider by text id.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Provides methods for the standard Met_Scan_Pr DeviceDecription.
    /// These methods may be overwritten by custom implementations.
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        //
        // Public methods which can be called as DTM Methods and/or from DDAPI expressions.
        // DO NOT change the signatures (parameters and return type) or these methods are no longer available in the DDs.
        //


        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: Variables, BlockNo) 
        /// Returns
        ///   0
        ///   
        ///   
        /// Expressions
        ///   ENABLE_IF $IsOnline << METHOD HIDE_GROUP, #AbRelaisGroup, METHOD DataSelectionList, 5:14 15 16 17, METHOD SetSelectedListDatum, #AbRelaisGroup, $.BlockNo;
        ///
        /// </MetaDataDoc>
        [DtmFunction("Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual int NewAbRelaisMode(DtmMethodArgument arg)
        {
            // The current AB type is read before any block is rebuilt, so every later check
            // against abType uses the type the block had when the method started. The new mode
            // comes from the local selector, not from AbRelaisModeSel, which is only written
            // further down.
            int abType = arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt;
            int newAbMode = arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt;
            string sb;
            // For type 6 the source block string is fixed to "1". Otherwise AbSourceBlock's string
            // value is used, and it must be numeric because the 12/13 branch passes it to
            // int.Parse.
            if (abType == 6)
            {
                sb = "1"; // Operating hours counter
            }
            else
            {
                sb = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueStr;
            }
            // Reused after the switch for the optional threshold variables, which need not exist
            // in every block definition.
            InstanceVariable var;

            // Modes 0, 12/13 and 5/6 each have their own block definition. Every other mode,
            // including the pump modes 14 to 17, falls to the default branch, which starts from a
            // standard relay block.
            switch (newAbMode)
            {
                case  0: // Operating hours counter failure signalling			FB 1..4


                    // Mode 0 always rebuilds and, unlike the other branches, writes no mode value
                    // back. Only the common marking after the switch follows.
                    BlockBuilder builder0 = new BlockBuilder(arg.Variables, arg.ParameterList);
                    builder0.CreateBlock(arg.BlockNo, new BlockDefFailureSignalAB(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    break;

                case 12:
                case 13: // Relais pulse output

                    // An AB already of type 8 keeps its existing block, and only the two mode
                    // selectors are updated.
                    if (abType != 8)
                    {
                        var builder1 = new BlockBuilder(arg.Variables, arg.ParameterList);
                        builder1.CreateBlock(arg.BlockNo, new BlockDefAbRelaisPulse(sb), InstanceVariables.InstanceDataStatusTypes.validModified); // Relais pulse output
                    }
                    // Both the selected and the local mode receive the new value and are marked
                    // offline-changed, so the two stay equal after a rebuild.
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineChanged();
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineChanged();

                    // ChangeAbUnitValue runs only if the FB whose number is the source block has a
                    // FbScalingUnitSel variable. sb is parsed twice, and a non-numeric value would
                    // throw FormatException here.
                    if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", int.Parse(sb)) != null)
                    {
                        ChangeAbUnitValue(arg, int.Parse(sb));
                    }
                    break;

                case 5:
                case 6: // Tendence values

                    // As in the pulse branch, an AB already of type 13 keeps its block. Modes 5
                    // and 6 share the tendence definition.
                    if (abType != 13)
                    {
                        var builder2 = new BlockBuilder(arg.Variables, arg.ParameterList);
                        builder2.CreateBlock(arg.BlockNo, new BlockDefAbRelaisTendence(sb), InstanceVariables.InstanceDataStatusTypes.validModified); // Tendence output
                    }
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).SetOfflineChanged();
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).SetOfflineChanged();

                    break;

                default:
                    // An AB already of type 1 is not rebuilt. Switching between two standard relay
                    // modes therefore keeps the existing variables, including any pump variables
                    // left from earlier.
                    if (abType != 1)
                    {
                        var bu3 = new BlockBuilder(arg.Variables, arg.ParameterList);
                        bu3.CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(sb), InstanceVariables.InstanceDataStatusTypes.validModified); // Standard Relay output
                    }
                    // Pump modes 14 to 17 may replace the standard relay block just built with a
                    // pump variant. Afterwards the group, false-signal function and, on two device
                    // types, the operation mode are set.
                    if (newAbMode >= 14 && newAbMode <= 17) // Pump control  Min-/Max-Switch  PSS (PSS2) / SDM
                    {
                        // The monitoring variant is built only when PumpMonitoringAllowed agrees
                        // and AbPumpMonitoringActive does not exist yet. The presence of that
                        // variable is what marks a monitoring block as already in place.
                        if (PumpMonitoringAllowed(arg) && arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) == null)
                        { // create AB for on/off monitoring

                            BlockBuilder builder10 = new BlockBuilder(arg.Variables, arg.ParameterList);
                            builder10.CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelaisMoni(sb, newAbMode), InstanceVariables.InstanceDataStatusTypes.validModified);
                            // The monitoring input is derived from this block's own number, e.g.
                            // block 5 gets input 8.
                            arg.Variables.GetVariable("AbPumpMonitoringInput", "AB", arg.BlockNo).ValueInt = (arg.BlockNo + 3);
                        }
                        else
                        {
                            // Without monitoring, the plain pump block is created only when
                            // AbRelaisGroup is missing. An AB that already carries pump variables
                            // keeps them and only gets a new group value.
                            if (arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo) == null)
                            {
                                BlockBuilder builder5 = new BlockBuilder(arg.Variables, arg.ParameterList);
                                builder5.CreateBlock(arg.BlockNo, new BlockDefAbPumpStRelais(sb, newAbMode), InstanceVariables.InstanceDataStatusTypes.validModified);
                            }
                        }
                        // This is forced to 0 for every pump mode, overriding whatever function
                        // was selected before.
                        arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", arg.BlockNo).ValueInt = 0; // Pumpensteuerung:
                        arg.Variables.GetVariable("AbFalseSignalFunctionSel", "AB", arg.BlockNo).SetOfflineChanged(); //  -falsche Signalart ist immer sofort, ungeachtet der eingestellten Verzögerung

                        // The group equals newAbMode minus 14: 14 gives 0, 15 gives 1, 16 gives 2
                        // and 17 gives 3. AbRelaisGroup must exist here, either from a pump block
                        // just created or from an earlier one.
                        switch (newAbMode)
                        {
                            case 14: // Pump control  Min-Switch  PSS (PSS2)
                                arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 0;
                                break;

                            case 15: // Pump control  Max-Switch  PSS (PSS2)
                                arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 1;
                                break;

                            case 16: // Pump control  Min-Switch  SDM
                                arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 2;

                                break;

                            case 17: // Pump control  Max-Switch  SDM
                                arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).ValueInt = 3;
                                break;
                        }

                        arg.Variables.GetVariable("AbRelaisGroup", "AB", arg.BlockNo).SetOfflineChanged();

                        // The following runs only when IsCompatibleVersion("V", …) holds and the
                        // device type is "160391" or "161391".
                        if (IsCompatibleVersion("V", arg.Variables) &&
                            (arg.Context.DeviceTypeId == "160391" ||
                             arg.Context.DeviceTypeId == "161391"))
                        {
                            // OpMode starts as this block's own operation mode and may be replaced
                            // by that of another relay below.
                            int modeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt;
                            int OpMode = arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt;

                            int maxAb = 3;
                            if (arg.Context.DeviceTypeId == "160391" ||
                                arg.Context.DeviceTypeId == "161391")
                                maxAb = 4;

                            // Scans relay items 1 to maxAb and skips this block. Each other AB of
                            // type 1 whose AbRelaisModeSel equals this block's supplies its
                            // operation mode, so the last match wins. Example: items 2 and 4 both
                            // match with modes 1 and 0, giving OpMode 0.
                            for (int i = 1; i <= maxAb; i++)
                            {
                                int abNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);
                                if (abNo != arg.BlockNo)
                                {
                                    if (arg.Variables.GetVariable("AbType", "AB", abNo).ValueInt == 1)
                                    {
                                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", abNo).ValueInt ==
                                            modeSel)
                                            OpMode =
                                                arg.Variables.GetVariable("AbRelaisOperationMode", "AB", abNo)
                                                    .ValueInt;
                                    }
                                }
                            }

                            // The copied operation mode is written and marked changed, so relays
                            // with the same mode selection end on the same operation mode.
                            arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo).ValueInt = OpMode;
                            arg.Variables.GetVariable("AbRelaisOperationMode", "AB", arg.BlockNo)
                                .SetOfflineChanged();

                            // Only the min-switch modes 14 and 16 clear AbPumpWeatherActive, and
                            // only when it is 1. Modes 15 and 17 leave it as it was.
                            switch (newAbMode)
                            {
                                case 14: // Pump control  Min-Switch  PSS (PSS2)
                                case 16: // Pump control  Min-Switch  SDM

                                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo)
                                            .ValueInt == 1)
                                    {
                                        arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo)
                                            .ValueInt = 0;
                                        arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo)
                                            .SetOfflineChanged();
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Leaving pump control for another default-branch mode: if the monitoring
                        // variable is still present, the block is built again as a standard relay.
                        // This happens even when the AB type was already 1.
                        if (arg.Variables.GetVariable("AbPumpMonitoringActive", "AB", arg.BlockNo) != null)
                        {
                            BlockBuilder bu10 = new BlockBuilder(arg.Variables, arg.ParameterList);
                            bu10.CreateBlock(arg.BlockNo, new BlockDefAbStandardRelais(sb), InstanceVariables.InstanceDataStatusTypes.validModified); // Standard Relay output
                        } 
                    }

                    // The default branch writes both selectors here. Their offline-changed marking
                    // is done after the switch.
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo).ValueInt = newAbMode;
                    break;
            }
            // Null-conditional calls are used because a rebuilt block may lack these variables.
            // For the 12/13 and 5/6 branches this repeats the marking already done inside them.
            arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo)?.SetOfflineChanged();
            arg.Variables.GetVariable("AbRelaisModeLocalSel", "AB", arg.BlockNo)?.SetOfflineChanged();
            // Each threshold is marked changed only when the current block definition contains it.
            var = arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo);
            if (var != null)
                var.SetOfflineChanged();

            var = arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo);
            if (var != null)
                var.SetOfflineChanged();

            // When DisplayGraphPunpControlVisible returns false, a PlicscomPageIdSel of 10016 is
            // set to 10001 and marked changed. Any other page value stays as it is.
            if (DisplayGraphPunpControlVisible(arg) == false)
            {
                if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == 10016)
                {
                    arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt = 10001;
                    arg.Variables.GetVariable("PlicscomPageIdSel").SetOfflineChanged();
                }
            }
            // Always returns 0. Results reach the caller only through the variables changed above.
            return 0;

        }

        /// <summary>
        /// Type 0 gets the generic EB definition with the type as text, and types 1, 2 and 4 get
        /// their specific definitions. Any other value returns null, which callers must handle
        /// before using the result.
        /// </summary>
        public static object GetNewEbBlock(int ebType)
        {
            switch (ebType)
            {
                case (0x0):
                    return new BlockDefEB(ebType.ToString());
                case (0x4):
                    return new BlockDefEbHart();
                case (0x2):
                    return new BlockDefEbStrom();
                case (0x1):
                    return new BlockDefEbDigital();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Type 7 has its own definition, which takes only the tag. Types 1, 2, 3, 5, 6 and 8 share
        /// the standard definition built from type, source and tag. Type 0 gets the generic one,
        /// and any value without a case returns null.
        /// </summary>
        public static object GetNewFbBlock(int fbType, int source, string tag)
        {
            switch (fbType)
            {
                case 7:
                    return new BlockDefFbDifference(tag);
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                case 8:
                    return new BlockDefFbStandard(fbType, source, tag);
                case 0:
                    return new BlockDefFB(fbType.ToString(), tag);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The FB number is passed as text to each definition that takes a source. Any AB type
        /// without a case returns null. For type 1 with a pump mode, the monitoring variant is
        /// chosen by device type alone, with no call to PumpMonitoringAllowed as in
        /// NewAbRelaisMode.
        /// </summary>
        public virtual object GetNewAbBlock(int abType, int newAbMode, int fb, DtmContext context)
        {
            string sb = fb.ToString();
            switch (abType)
            {
                case 3:
                    return new BlockDefAbStromStd(sb); //  Standard current output
                case 10:
                    return new BlockDefAbStromPulse(sb); //  Pulse current output
                case 5:
                    return new BlockDefAbDis(sb); //  Display output
                case 6:
                    return new BlockDefFailureSignalAB(); // Operating hours counter
                case 1:
                    // Modes other than 14 to 17 leave this inner switch and get the standard relay
                    // definition below.
                    switch (newAbMode) // Standard relay output
                    {
                        case 14: // Pump control  Min-Switch  PSS (PSS2)
                        case 15: // Pump control  Max-Switch  PSS (PSS2)
                        case 16: // Pump control  Min-Switch  SDM
                        case 17:
                            if (context.DeviceTypeId == "160391" ||
                                 context.DeviceTypeId == "161391")
                            {
                                return new BlockDefAbPumpStRelaisMoni(sb, newAbMode); // Pump control  Max-Switch  SDM
                            }
                            else
                            {
                                return new BlockDefAbPumpStRelais(sb, newAbMode); // Pump control  Max-Switch  SDM
                            }
                    }
                    return new BlockDefAbStandardRelais(sb);
                case 8:
                    return new BlockDefAbRelaisPulse(sb); // Relais pulse output
                case 13:
                    return new BlockDefAbRelaisTendence(sb); //  Tendence output
                default:
                    return null;
            }
        }

        /// <summary>
        /// The block number is handed to the definition as its decimal text.
        /// </summary>
        public static object GetNewCbBlock(int cb)
        {
            string sb = cb.ToString();
            return new BlockDefCB(sb);
        }

        /// <summary>
        /// The trend memory string is passed through unchanged.
        /// </summary>
        public static object GetNewTbBlock(string trendMaxMemory)
        {
            return new BlockDefTB(trendMaxMemory);
        }

        /// <summary>
        /// As for CB, the block number is given to the definition as decimal text.
        /// </summary>
        public static object GetNewPbBlock(int pb)
        {
            string sb = pb.ToString();
            return new BlockDefPB(sb);
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Bei Auswahl 'Skaliert' wird die Anzahl Nachkommastellen des FB verwendet
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Parameters
        ///   arg: Method parameters
        ///   Variables 
        ///   BlockNo
        /// Returns
        ///   none
        ///   
        ///   
        /// Expressions
        ///   ENABLE_IF $IsOnline << METHOD SetSelectedListDatum, #PbDecimalPointWord, $.BlockNo, METHOD EnableButton, btnPbValueSelectionChanged, 1;
        ///
        /// </MetaDataDoc>
        [DtmFunction("Bei Auswahl 'Skaliert' wird die Anzahl Nachkommastellen des FB verwendet")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PbValueSelectionChanged(DtmMethodArgument arg)
        {
            // Device type "160662" is excluded from both adjustments below.
            if (arg.Context.DeviceTypeId == "160662")
                return;

            // The decimal count is copied from the FB scaling format only when
            // PbDecimalPointEnabled reports false. A source block of 0 copies nothing, and a
            // source FB without FbScalingFormat is skipped.
            if (!PbDecimalPointEnabled(arg))
            {
                int sourceBlock = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;
                if (sourceBlock != 0)
                {
                    var v = arg.Variables.GetVariable("FbScalingFormat", "FB", sourceBlock);
                    if (v != null) // Fb 7 hat einen variablen Messwert
                    {
                        arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).ValueInt = v.ValueInt;
                        arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).SetOfflineChanged();
                    }
                }
            }

            // On the two device types, value selections 19 and 20 force zero decimals, overriding
            // any value copied above.
            if (arg.Context.DeviceTypeId == "160391" ||
                arg.Context.DeviceTypeId == "161391")
            {
                if (arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt == 19 ||
                    arg.Variables.GetVariable("PbValueSel", "PB", arg.BlockNo).ValueInt == 20)
                {
                    arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).ValueInt = 0;
                    arg.Variables.GetVariable("PbDecimalPointWord", "PB", arg.BlockNo).SetOfflineChanged();
                }  
            }
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Interne Funktion; bestimmt den Bustext
        /// ReturnValue
        ///   Text
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   mbMode: Wert des Methods-Blockparameters: Typ
        ///   texte: Messtellenbezogener Texte
        /// See Also
        ///   DdmsContext.Instance
        ///
        /// </MetaDataDoc>
        public virtual string GetMbBaText(int mbMode, int mbType, int mbNo, InstanceVariables variables, TextProvider texte, String subDevTypeId)
        {
            // Each condition is checked on its own. A type/mode pair with no match, or any type
            // other than 1 to 3, returns an empty string.
            string out_ = "";

            if (mbType == 1) // zeit
            {
                // Modes 1 and 2 resolve to the same text id.
                if (mbMode == 1)
                {
                    out_ = texte.Text("6436");
                }

                if (mbMode == 2)
                {
                    out_ = texte.Text("6436");
                }
                
                if (mbMode == 0)
                {
                    out_ = texte.Text("6303");
                }
            }

            if (mbType == 2) // messwert
            {
                // The MB's source block is converted to an item number, so that on "160662" items
                // above 3 can get their own texts.
                int mbBa = variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt; 
                int mstNo = ItemNoFromBlockNo(mbBa, "FB", subDevTypeId);
                if (mbMode == 1)
                {
                    // Example: on "160662" with item 4 and mode 1, the alternate text id is used.
                    // Items 1 to 3, or any other device type, use the standard one.
                    if (subDevTypeId == "160662" && mstNo > 3)
                    {
                        out_ = texte.Text("7334"); // Event Batch Totalizer limit
                    }
                    else
                    {
                        out_ = texte.Text("6305");
                    }
                }
                if (mbMode == 0)
                {
                    if (subDevTypeId == "160662" && mstNo > 3)
                    {
                        out_ = texte.Text("7335"); // Event Batch Totalizer preset
                    }
                    else
                    {
                        out_ = texte.Text("6306");
                    }
                }
            }


            // For type 3 the mode is not consulted.
            if (mbType == 3) // status
            {
                out_ = texte.Text("6264");
            }

            return out_;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Gibt den Text entspechend dem Bezug (MbValueSel) als String zurück
        /// DocumentationComment
        ///   Criticalness: Important
        /// ReturnValue
        ///   Text
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   MbNo: 
        ///   variables: 
        ///   texte: 
        /// See Also
        ///   DdmsContext.Instance
        ///
        /// </MetaDataDoc>
        public virtual string GetMbHystBezug(int MbNo, InstanceVariables variables, TextProvider texte)
        {
            // Returns the hysteresis label, three spaces, a formatted value and a unit. MbValueSel
            // values other than 0, 10 and 3 return an empty string.
            string out_ = "";
            double dMin = 0, dMax = 0;

            string hystText = texte.Text("6098");
            string sUnit = "";
            int decimals;
            // MbSourceBlock selects the FB whose range, format and unit give the absolute
            // hysteresis.
            int sourceBlock = variables.GetVariable("MbSourceBlock", "MB", MbNo).ValueInt;

            switch (variables.GetVariable("MbValueSel", "MB", MbNo).ValueInt)
            {
                // Selections 0 and 10 use the FB adjust range. NormalizePhysAdjTo100Percent fills
                // dMin and dMax through ref from the physical and percent adjust values, and the
                // absolute difference is taken so their order does not matter.
                case 0:
                case 10:
                    decimals = variables.GetVariable("FbAdjustFormat", "FB", sourceBlock).ValueInt;
                    sUnit = UnitString(variables.GetVariable("FbUnitSel", "FB", sourceBlock).ValueInt, "VVO2");
                    NormalizePhysAdjTo100Percent(
                        variables.GetVariable("FbAdjustMinPhysical", "FB", sourceBlock).ValueDbl,
                        variables.GetVariable("FbAdjustMaxPhysical", "FB", sourceBlock).ValueDbl,
                        variables.GetVariable("FbAdjustMinPercent", "FB", sourceBlock).ValueDbl,
                        variables.GetVariable("FbAdjustMaxPercent", "FB", sourceBlock).ValueDbl,
                        ref dMin,
                        ref dMax
                        );
                    // MbHysteresis is treated as a percentage of the span. Example: a span of 0 to
                    // 200 with hysteresis 5 gives 200 / 100 * 5 = 10, formatted with
                    // FbAdjustFormat decimals.
                    out_ = hystText + "   " +
                        DocumentationUtil.FormattedValue(Math.Abs(dMin - dMax) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, decimals) + " " + sUnit;
                    break;
                // Selection 3 takes the span directly from the scaling limits, max minus min, with
                // FbScalingFormat decimals and the scaling unit. Example: 0 to 50 with hysteresis
                // 2 gives 1.
                case 3:
                    decimals = variables.GetVariable("FbScalingFormat", "FB", sourceBlock).ValueInt;
                    sUnit = UnitString(variables.GetVariable("FbScalingUnitSel", "FB", sourceBlock).ValueInt, "VVO2");
                    out_ = hystText + "   " +
                        DocumentationUtil.FormattedValue((variables.GetVariable("FbScalingMax", "FB", sourceBlock).ValueDbl - variables.GetVariable("FbScalingMin", "FB", sourceBlock).ValueDbl) / 100 * variables.GetVariable("MbHysteresis", "MB", MbNo).ValueDbl, decimals) + " " + sUnit;
                    break;
            }

            return out_;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Gibt den (ausgewählten) Zeittext des Meldeblocks zurück
        /// DocumentationComment
        ///   Criticalness: Important
        /// ReturnValue
        ///   Text
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   MbNo: 
        ///   variables: 
        ///   texte: 
        ///   showDays: Should the days also be printed, that have been enabled?
        /// See Also
        ///   DdmsContext.Instance, DtlVariableProvider.DtlGetInstanceVariables
        ///
        /// </MetaDataDoc>

        public string GetMbZeitText(int MbNo, InstanceVariables variables, TextProvider texte, bool showDays)
        {
            // The result depends on MbModeSel. Mode 1 shows the interval only, mode 2 shows
            // weekdays with an optional window and interval, and mode 0 shows weekdays with a
            // trigger time. Any other mode returns an empty string.
            string out_ = "";
            int weekDay, hour, min, sec, day, i;
            double dInterval;
            string out2 = "";
            string sStartStop;

            int modeSel = variables.GetVariable("MbModeSel", "MB", MbNo).ValueInt;
            switch (modeSel)
            {
                case 1: // Interval
                    // The interval is read in seconds and shown in whole hours, truncated, e.g.
                    // 5400 gives 1.
                    dInterval = variables.GetVariable("MbInterval", "MB", MbNo).ValueInt;
                    out_ = texte.Text("6274", ((int)(dInterval / 3600)).ToString());
                    break;

                case 2: // Wochentag, Zeit START..STOP, Intervall
                    weekDay = variables.GetVariable("MbWeekday", "MB", MbNo).ValueInt;
                    // MbWeekday is a seven-bit mask. The value 127 has every bit set and uses one
                    // every-day text instead of listing the days.
                    if (weekDay == 127)
                    {
                        out2 = texte.Text("6445") + ",";
                    }
                    else
                    {
                        // Walks bits 0x1 through 0x40 and appends the text of each set day
                        // followed by a comma. Example: mask 5 appends the texts for 0x1 and 0x4.
                        day = 0x1;
                        for (i = 1; i <= 7; i++)
                        {
                            if ((weekDay & day) == day)
                            {
                                out2 += GetWeekdayText(day, true, texte) + ",";
                            }
                            day <<= 1;
                        }
                    }
                    out_ = out2;

                    // An empty day list (mask 0) gives an empty result, and no interval is shown.
                    if (out2 != "")
                    {
                        dInterval = variables.GetVariable("MbInterval", "MB", MbNo).ValueDbl;
                        int StartH = variables.GetVariable("MbStartTimeH", "MB", MbNo).ValueInt;
                        int StartM = variables.GetVariable("MbStartTimeM", "MB", MbNo).ValueInt;
                        int StopH = variables.GetVariable("MbStopTimeH", "MB", MbNo).ValueInt;
                        int StopM = variables.GetVariable("MbStopTimeM", "MB", MbNo).ValueInt;
                        // A window of 00:00 to 23:59 counts as the whole day, and no start/stop
                        // text is printed.
                        if (StartH == 0 && StartM == 0 && StopH == 23 && StopM == 59)
                        {
                            // Intervals below 3600 s are shown in minutes (900 gives 15). Exactly
                            // 86400 s is shown in hours without the leading text (24). Other
                            // values are shown in truncated hours with it (7200 gives 2).
                            if ((int)dInterval < 3600)
                                out_ += " " + texte.Text("6443") + " " + texte.Text("author1_sId_607", ((int)(dInterval / 60)).ToString());
                            else if ((int)dInterval == 86400)
                                out_ += " " + texte.Text("6274", ((int)(dInterval / 3600)).ToString());
                            else
                                out_ += " " + texte.Text("6443") + " " + texte.Text("6274", ((int)(dInterval / 3600)).ToString());
                        }
                        else
                        {
                            // Start and stop are zero-padded to two digits each, e.g. hour 6 and
                            // minute 5 become "06:05".
                            sStartStop = texte.Text("6446", StartH.ToString("00") + ":" + StartM.ToString("00"), StopH.ToString("00") + ":" + StopM.ToString("00"));
                            out_ = out_ + " " + sStartStop + " ";
                            // Inside a window the interval follows without the leading text, using
                            // the same minute/hour split at 3600 s.
                            if ((int)dInterval < 3600)
                                out_ += " " + texte.Text("author1_sId_607", ((int)(dInterval / 60)).ToString());
                            else
                                out_ += " " + texte.Text("6274", ((int)(dInterval / 3600)).ToString());
                        }
                    }
                    else
                    {
                        out_ = "";
                    }
                    break;

                case 0: // WeedkDay, Zeit
                    weekDay = variables.GetVariable("MbWeekday", "MB", MbNo).ValueInt;
                    hour = variables.GetVariable("MbTriggerTimeH", "MB", MbNo).ValueInt;
                    min = variables.GetVariable("MbTriggerTimeM", "MB", MbNo).ValueInt;
                    sec = variables.GetVariable("MbTriggerTimeS", "MB", MbNo).ValueInt;

                    // With showDays false, only the time text with a leading space is produced,
                    // whatever the mask holds.
                    if (showDays)
                    {
                        // Ausgabe der Wochentage
                        if (weekDay == 127)
                        {
                            // "#" in these texts is a placeholder that is replaced by the
                            // formatted time further down.
                            out2 = texte.Text("6327", "#"); // Täglich um #
                        }
                        else
                        {
                            day = 0x1;
                            for (i = 1; i <= 7; i++)
                            {
                                if ((weekDay & day) == day)
                                {
                                    out2 += GetWeekdayText(day, true, texte) + ",";
                                }
                                day <<= 1;
                            }
                            out2 += " " + texte.Text("6275", "#");
                        }
                    }
                    else
                    { //Nur die Zeit
                        out2 = " " + texte.Text("6275", "#");
                    }

                    // The hour is not padded but the minutes are, so 7 and 5 give "7:05". Seconds
                    // do not appear in the text.
                    string sTime = hour.ToString() + ":" + min.ToString("00");
                    out_ = out2.Replace("#", sTime);
                    break;

                default:
                    out_ = "";
                    break;
            }
            return out_;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Bestimmt den Meldeblock-Dateiart-Texte zurück
        /// DocumentationComment
        ///   Criticalness: Important
        /// ReturnValue
        ///   Text
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: TextDictionary, BlockNo) 
        /// See Also
        ///   DdmsContext.Instance
        ///
        /// </MetaDataDoc>
        public string GetMbFileTypeText(int mbFileType, DtmMethodArgument arg)
        {
            // Texts come from arg.Dictionary. Only mbFileType decides which one is returned.
            TextProvider texte = arg.Dictionary;
            switch (mbFileType)
            {
                // Several values share a text id, e.g. 1, 2 and 21 all return the same one. Some
                // types return fixed literal names instead of dictionary texts, and any unlisted
                // value gets a default text.
                case 0: return texte.Text("6308");
                case 1:
                case 21: return texte.Text("6265");
                case 2: return texte.Text("6265");
                case 3:
                case 22: return texte.Text("6266");
                case 4: return texte.Text("6266");
                case 5:
                case 23: return texte.Text("6267");
                case 6: return texte.Text("6267");
                case 7:
                case 24: return texte.Text("6268");
                case 8: return texte.Text("6268");
                case 9: return "Visual ZALVAREN";
                case 20: return texte.Text("6411");
                case 40: return texte.Text("Author1_sId_170421_131539");
                case 41: return texte.Text("author2_sId_51");
                case 30: return texte.Text("author1_sId_826");
                case 60: return texte.Text("Author1_sId_160616_135816"); //WebVisu Senden
                case 61: return texte.Text("Author1_sId_150914_081239"); //WebVisu Status
                case 100: return texte.Text("6454");
                case 224: return "Debug.log";
                case 225: return "Modem.log";
                case 240: return "WEB-VV.log";
                case 241: return "SMTP.log";
                case 242: return "POP.log";
                case 238: return texte.Text("6461");
                default: return texte.Text("6359");
            }
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Gibt zurück ob für einen bestimmten mbFileType der Status für Öffnung erlaubt ist.
        /// </MetaDataDoc>
        public bool MbFileTypeHasStatusOption(int mbFileType)
        {
            // Returns true only for 2, 4, 6, 8 and 13. Every other value, listed or not, gives
            // false.
            switch (mbFileType)
            {
                case 0:
                case 1:
                case 3:
                case 5:
                case 7:
                case 9:
                case 11:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 30:
                case 40:
                case 41:
                case 60:
                case 61:
                case 100:
                    return false;
                case 2:
                case 4:
                case 6:
                case 8:
                case 13:
                    return true;
            }

            return false;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Bestimmt ob die Versandmethoden für Email und SMS aktiv schalten müssen je nach Meldeblock-Dateityp
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// </MetaDataDoc>
        public static void MailFileType(int ftype, ref bool isEmail, ref bool isSMS, ref bool isWebVV)
        {
            // Sets exactly one of the three flags to true and never clears any, so callers must
            // initialize all three first. Values without a case are treated as email.
            switch (ftype)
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
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 100:
                    isEmail = true;
                    break;
                case 11: //SMS Status
                case 13: //SMS Senden
                    isSMS = true;
                    break;
                case 30:
                case 40:
                case 41:
                case 60:
                case 61:
                case 62:
                case 63:
                case 64:
                    isWebVV = true;
                    break;
                default:
                    isEmail = true;
                    break;
            }
        }

        public static bool MailFileTypeIsVIS(int ftype)
        {
            // True only for 60 and 61. Both of these also count as web types in MailFileType.
            return (ftype == 60 || ftype == 61);
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Generiert einen neuen Meldeblock mit der gewünschten Meldeblock-Art. Dabei wird auch das entsprechende Template
        /// mit einbezogen.
        /// DocumentationComment
        ///   Criticalness: Important
        ///   Teststatus: Tested
        /// ReturnValue
        ///   Meldeblock-Art
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   MbType: 
        ///   mbMode: 
        /// </MetaDataDoc>
        public static BlockDefMB GetNewMbBlock(int MbType, int mbMode)
        {
            // Type 1 chooses its definition by mode 0, 1 or 2. Any other mode of type 1 leaves the
            // switch and gets the status definition after it, as does any unknown type.
            switch (MbType)
            {
                case (1): //Zeit-Meldeblock
                    if (mbMode == 1)
                    {
                        return new BlockDefMBTimeIntervallOldVersion();
                    }
                    else if (mbMode == 0)
                    {
                        return new BlockDefMBTimeTime();
                    }
                    else if (mbMode == 2)
                    {
                        return new BlockDefMBTimeIntervall();
                    }
                    break;

                case (3): //Status-Meldeblock
                    return new BlockDefMBStatus();


                case (2): //Messwert-Meldeblock
                    // The value block is always built with argument 1, whatever mbMode is.
                    return new BlockDefMBValue(1);

                case (4): //Messwert-Zeit-Meldeblock
                    // Type 4 with mode 0 gives the time-point variant; any other mode gives the
                    // interval variant.
                    if (mbMode == 0)
                    {
                        return new BlockDefMBValueTimeTime();
                    }
                    return new BlockDefMBValueTimeIntervall();

                case 0:
                    return new BlockDefMB(0, 0); //Generic

                default:
                    return new BlockDefMBStatus();
            }
            return new BlockDefMBStatus();
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Gibt für den Speziellen FB 12 den angezeigten Wert zurück
        /// DocumentationComment
        ///   Criticalness: Important
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: Variables, BlockNo) 
        ///   
        /// </MetaDataDoc>
        public virtual int GetSelectedDisplayValueForMst(DtmMethodArgument arg)
        {
			
            // Stays 1 when no rule below finds a value.
            int displayValue = 1;
            // arg.BlockNo is treated as an item number and converted to its FB block number, which
            // is used by the default search.
            var oldFbNo = BlockNoFromItemNo(arg.BlockNo, "FB", "", arg.Context.DeviceTypeId);

            switch (arg.Context.DeviceTypeId)
            {
                case "160662":
                    // For "160662", the display AB of this item provides the source FB. Items
                    // below 4 each cover a group of four FB blocks.
                    var ab4No = BlockNoFromItemNo(arg.BlockNo, "AB", "dis", "160662");
                    int alternatedFbNo = arg.Variables.GetVariable("AbSourceBlock", "AB", ab4No).ValueInt;
                    if (arg.BlockNo < 4)
                    {
                        // Computes the offset within the item's group of four. Example: item 2
                        // with source 6 gives 6 - 4 = 2, so displayValue is 1. Offsets outside 1
                        // to 4 keep the default of 1.
                        switch (alternatedFbNo - ((arg.BlockNo - 1) * 4))
                        {
                            case 1:
                                displayValue = 2; // Event Batch Totalizer // or Gas Conditioning ....
                                break;

                            case 2:
                                displayValue = 1; // Filling
                                break;

                            case 3:
                                displayValue = 0; //  Empting
                                break;

                            case 4:
                                displayValue = 3; //  MTE Totalizer
                                break;

                            default:
                                break;
                        }
                    } else {
                        // Items 4 and above return 1000 without reading the display AB's source.
                        displayValue = 1000; 
                }
                break;
                default:
                    // Other devices scan the display ABs of items 1 to MaxMstCount. The first one
                    // whose AbSourceBlock equals this item's FB supplies its AbValueSel, and the
                    // loop stops there.
                    for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
                    {
                        var abNo = BlockNoFromItemNo(i, "AB", "dis", arg.Context.DeviceTypeId);
                        var sourceVar = arg.Variables.GetVariable("AbSourceBlock", "AB", abNo);
                        if (sourceVar != null)
                        {
                            if (sourceVar.ValueInt == oldFbNo)
                            {
                                sourceVar = arg.Variables.GetVariable("AbValueSel", "AB", abNo);
                                displayValue = sourceVar.ValueInt;
                                break;
                            }
                        }
                    }
                break;
            }
            return displayValue;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Gibt den registerindex des Fehlerrelais zurück
        /// DocumentationComment
        ///   Criticalness: Important
        /// ReturnValue
        ///   Registerindex
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: Variables) 
        /// </MetaDataDoc>
        public virtual int GetPossibleFaultRelaisAb(DtmMethodArgument arg)
        {
            // Returns a fixed index per device type: 13 for "160391", 9 for "161391" and 1 for
            // every other type.
            switch (arg.Context.DeviceTypeId)
            {
                case "160391": return 13;
                case "161391": return 9;
                default: return 1;
            }
        }

        public int GetStandardFaultRelaisAb(DtmMethodArgument arg)// Supported by all device types
        {
            // Always 1, whatever the device type.
            return 1;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Überprüft die Eingabe des Schaltgrenze-Low gegen Schaltgrenze High im AB
        /// DocumentationComment
        ///   Criticalness: Important
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: ValueToCheck, Variables, BlockNo) 
        /// Expressions
        ///   ABLE_TO_LEAVE << abLowerThresholdValidation;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool AbLowerThresholdValidation(DtmMethodArgument arg)
        {
            // Checks the edited value in arg.ValueToCheck against the stored upper threshold. It
            // must lie in the widened range and must differ from it. On failure arg.OutParameter
            // receives the range message.
            return abThresholdValidation(
                arg,
                arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo));

        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Überprüft die Eingabe des Schaltgrenze-High gegen Schaltgrenze Low im AB
        /// DocumentationComment
        ///   Criticalness: Important
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: ValueToCheck, Variables, BlockNo) 
        /// Expressions
        ///   ABLE_TO_LEAVE << AbUpperThresholdValidation;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool AbUpperThresholdValidation(DtmMethodArgument arg)
        {
            // The mirror check: the edited upper value is tested against the stored lower
            // threshold.
            return abThresholdValidation(
                arg,
                arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo));
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Expressions
        ///   METHOD SetValidity, 1;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PostEditScaling(DtmMethodArgument arg)
        {
            // A scaling edit changes the allowed threshold range, so both thresholds of each AB
            // that passes BlockArrayNodeFilter, has AbType 1 and has value selection 3 are
            // rechecked.
            foreach (Block block in arg.Variables.Groups["AB"].Blocks)
            {
                if (BlockArrayNodeFilter(int.Parse(block.BlockNo), "AB", "", arg.Variables, arg.BlockNo, arg.Context))
                {
                    // ABs without an AbType variable are skipped.
                    InstanceVariable v = arg.Variables.GetVariable("AbType", "AB", int.Parse(block.BlockNo));
                    if (v != null)
                    {
                        if (v.ValueInt == 1)
                        {
                            int sel = arg.Variables.GetVariable("AbValueSel", "AB", int.Parse(block.BlockNo)).ValueInt;
                            if (sel == 3)
                            {
                                InstanceVariable upperV = arg.Variables.GetVariable("AbUpperThreshold", "AB", int.Parse(block.BlockNo));
                                InstanceVariable lowerV = arg.Variables.GetVariable("AbLowerThreshold", "AB", int.Parse(block.BlockNo));

                                // A fresh argument is made for each check. It carries the block
                                // number and the value, so arg's own ValueToCheck and BlockNo stay
                                // unchanged, and any message goes to localArg.
                                DtmMethodArgument localArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary,
                                    int.Parse(block.BlockNo));
                                localArg.ValueToCheck = lowerV.ValueStr;
                                if (abThresholdValidation(localArg, upperV))
                                {
                                    // The result is written straight to Status, marking the
                                    // threshold valid or invalid as modified rather than calling
                                    // SetOfflineChanged.
                                    lowerV.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                }
                                else
                                {
                                    lowerV.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                }

                                // The second check tests the upper value against the lower
                                // variable.
                                localArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary,
                                    int.Parse(block.BlockNo));
                                localArg.ValueToCheck = upperV.ValueStr;
                                if (abThresholdValidation(localArg, lowerV))
                                {
                                    upperV.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                }
                                else
                                {
                                    upperV.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                                }
                            }
                        }
                    }
                }
            }
        }

        //
        // Internal methods which can not be called from DDAPI expressions
        // Can be changed freely
        //

        private bool abThresholdValidation(DtmMethodArgument arg, InstanceVariable var)
        {
            // The default range of -110 to 110 applies to every value selection except 3.
            double maxValue = 110.0;
            double minValue = -110.0;
            int valueSel = arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt;

            // The value tested is the text under edit, parsed with DoubleParse, not the partner
            // variable's stored value.
            double val = DoubleParse(arg.ValueToCheck);
            double tolerance;

            // Selection 3 takes the range from the source FB's scaling limits. Each limit is
            // replaced only if the variable exists.
            if (valueSel == 3)
            {
                int sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                var v = arg.Variables.GetVariable("FbScalingMax", "FB", sourceBlock);
                if (v != null)
                {
                    maxValue = v.ValueDbl;
                }
                v = arg.Variables.GetVariable("FbScalingMin", "FB", sourceBlock);
                if (v != null)
                {
                    minValue = v.ValueDbl;
                }
            }

            // The limits are swapped so that reversed scaling still forms an ordered range.
            if (minValue > maxValue)
            {
                double tmp = minValue;
                minValue = maxValue;
                maxValue = tmp;
            }

            // The range is widened by a tenth of the span on each side. The default becomes -132
            // to 132, and scaling 0 to 50 becomes -5 to 55.
            tolerance = (maxValue - minValue) / 10;
            maxValue += tolerance;
            minValue -= tolerance;

            if (val > maxValue)
            {
                // All three failures put the same message, built from the widened range, into
                // arg.OutParameter.
                arg.OutParameter = arg.Dictionary.Text("author2_sId_31", minValue.ToString() + "..." + maxValue.ToString());
                return false;
            }
            else if (val < minValue)
            {
                arg.OutParameter = arg.Dictionary.Text("author2_sId_31", minValue.ToString() + "..." + maxValue.ToString());
                return false;
            }
            else if (val == var.ValueDbl)
            {
                // A value equal to the partner threshold is rejected, so lower and upper can never
                // be the same.
                arg.OutParameter = arg.Dictionary.Text("author2_sId_31", minValue.ToString() + "..." + maxValue.ToString());
                return false;
            }

            // True means the value is inside the widened range and differs from the partner.
            return true;
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Behandelt das Ereignis, welches auftritt sobald die AbLowerThreshold editiert wurde
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: Variables, BlockNo) 
        ///   
        ///   
        /// Expressions
        ///   METHOD PreEditSignalingAbLowerThreshold;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PostEditThreshold(DtmMethodArgument arg, InstanceVariable var)
        {
            // Only a variable marked invalidModified is rechecked. If it passes, it is marked
            // offline-changed; if it fails, its status stays as it is.
            if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
            {
                arg.ValueToCheck = var.ValueStr;
                InstanceVariable upper = arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo);
                // The partner is the lower threshold when var is the upper one, and the upper
                // threshold otherwise.
                InstanceVariable partner = (var == upper) ? arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo) : upper;
                if (abThresholdValidation(arg, partner))
                {
                    var.SetOfflineChanged();
                }
            }
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Expressions
        ///   METHOD SetValidity, PostEditAbLowerThreshold;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PostEditAbLowerThreshold(DtmMethodArgument arg)
        {
            // After the lower threshold is edited, the upper threshold is rechecked against it. An
            // upper value left invalid by an earlier edit can thereby become valid again.
            PostEditThreshold(arg, arg.Variables.GetVariable("AbUpperThreshold", "AB", arg.BlockNo));
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        /// Context
        ///   DeviceType: any
        ///   DD: MET_Scan_PR
        /// Expressions
        ///   METHOD SetValidity, PostEditAbUpperThreshold;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PostEditAbUpperThreshold(DtmMethodArgument arg)
        {
            // After the upper threshold is edited, the lower one is rechecked against it in the
            // same way.
            PostEditThreshold(arg, arg.Variables.GetVariable("AbLowerThreshold", "AB", arg.BlockNo));
        }

        /// <MetaDataDoc>
        /// 
        /// Description
        ///   Ermittelt das Messtellenbezogene Format der Schaltgrenze bei Hysterese.
        /// Default: 2
        /// Context
        ///   DeviceType: any
        ///   DD: ME_V14
        /// Parameters
        ///   arg: Method parameters (
        ///   relevant members: Variables, BlockNo) 
        /// Expressions
        ///   METHOD SetFormat, PostEditAbUpperThreshold, $FMT;
        ///
        /// </MetaDataDoc>
        [DtmFunction("")]
        [UsedVariables()]
        [UsedFunctions()]
        public int AbThresholdFormatInfo(DtmMethodArgument arg)
        {
            // Two decimals by default. Value selection 3 takes the source FB's scaling format
            // instead, and unit "39" forces 1, overriding both.
            int retValue = 2;
            if (arg.Variables.GetVariable("AbValueSel", "AB", arg.BlockNo).ValueInt == 3)
            {
                int sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt;
                retValue = arg.Variables.GetVariable("FbScalingFormat", "FB", sourceBlock).ValueInt;
            }
            if (arg.Variables.GetVariable("AbUnitSel", "AB", arg.BlockNo).ValueStr == "39")
                retValue = 1;
            return retValue;
        }
    }
}
