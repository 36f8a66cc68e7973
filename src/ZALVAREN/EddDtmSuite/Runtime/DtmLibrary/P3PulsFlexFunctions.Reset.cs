/*
 * Supplies device-specific parameter logic for the puls and flex measuring types. It decides which
 * unit the extra PA value in each of three display blocks shows, which false-signal suppression
 * actions exist, and when their inputs are visible or the action button is enabled. It also builds
 * the reset choices, turns a chosen reset code into an XML job element and confirmation text, and
 * builds the trend trigger lists with their text IDs. Many methods first build a
 * ZalvarenSubDeviceId, from arg.Context.DeviceTypeId or from the SubDeviceType variable, and
 * branch on its MeasType. Reset codes flow from ResetSelectionList into ResetInformationXml, whose
 * id attribute ResetQuestionText later reads back, and the methods here use no fields.
 */
using System;
using System.Web;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Wird im 1. BlockAnzeiger-Block verwendet
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            // The measuring type comes from the context's device type id, not from the
            // SubDeviceType variable that the false-signal methods below read.
            ZalvarenSubDeviceId v = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (v.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    return PvScaleUnitFlexP3(arg, "1");
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    return PvScaleUnitPulsP3(arg, "1");
            }
            // Any measuring type other than flex or puls falls through to the puls variant, so
            // this method always returns a unit code for block 1.
            return PvScaleUnitPulsP3(arg, "1");
        }

        /// <summary>
        /// Wird im 2. BlockAnzeiger-Block verwendet
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            // Same dispatch as PA_FB1_PvScaleUnit, but for block "2", so the helpers read
            // PA_FB2_Channel_Data.
            ZalvarenSubDeviceId v = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (v.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    return PvScaleUnitFlexP3(arg, "2");
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    return PvScaleUnitPulsP3(arg, "2");
            }
            // Unmatched measuring types use the puls lookup here too.
            return PvScaleUnitPulsP3(arg, "2");
        }

        /// <summary>
        /// Wird im 3. BlockAnzeiger-Block verwendet
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnitFlexP3,PvScaleUnitPulsP3")]
        public override int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            // Same dispatch for block "3"; the block number is passed as a string because the
            // helpers splice it into a variable name.
            ZalvarenSubDeviceId v = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (v.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    return PvScaleUnitFlexP3(arg, "3");
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    return PvScaleUnitPulsP3(arg, "3");
            }
            // Unmatched measuring types use the puls lookup here too.
            return PvScaleUnitPulsP3(arg, "3");
        }

        /// <summary>
        /// Die Einheit für den zusätzlichen PA-Wert im Anzeigeblock wird nach Auswahl des PA-Wertes gesetzt ()
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode,PhysicalHeightUnit,PA_TB1_PrimaryValueUnit_UnitCode")]
        [UsedFunctions("")]
        private int PvScaleUnitPulsP3(DtmMethodArgument arg, string blockNo)
        {
            // Every branch of the switch below assigns unit, including default, so this starting
            // value is never what gets returned.
            int unit = 1999;
            // The block number is spliced into the variable name, e.g. blockNo "2" reads
            // PA_FB2_Channel_Data; int.Parse throws if that variable's ValueStr is not an integer.
            int PAValue = int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Data").ValueStr);
            // The channel code picks which unit variable applies; for puls, code 318 reads
            // PhysicalHeightUnit, while the flex variant maps the same code to
            // Level_PhysicalDistanceAndHeightValues_Unit2.
            switch (PAValue)
            {
                case 264://"Distance":
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case 270://"SecondaryValue1":
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;
                case 272://"SecondaryValue2":
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;
                case 318://"Height":
                    unit = arg.Variables.GetVariable("PhysicalHeightUnit").ValueInt;
                    break;
                // Any channel code not listed, e.g. 0, falls back to the primary value unit, the
                // same variable as code 264.
                default:
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Die Einheit für den zusätzlichen PA-Wert im Anzeigeblock wird nach Auswahl des PA-Wertes gesetzt ()
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Data,PA_FB2_Channel_Data,PA_FB3_Channel_Data,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,PA_TB1_SecondaryValue2Unit_UnitCode,PA_TB1_TemperatureUnit_UnitCode,Level_PhysicalDistanceAndHeightValues_Unit2,Level_ReliabilityValue_Unit,DielectricityValue_Unit,Interface_ProportionalValueAndLinValues_Unit1,Interface_ProportionalValueAndLinValues_Unit2,Interface_PhysicalDistanceAndHeightValues_Unit2,Interface_PhysicalDistanceAndHeightValues_Unit1,Interface_ReliabilityValue_Unit,LayerThicknessValue_Unit")]
        [UsedFunctions("")]
        private int PvScaleUnitFlexP3(DtmMethodArgument arg, string blockNo)
        {
            int unit = 1999;
            // Reads the block's channel code exactly as the puls variant does, with the same
            // int.Parse failure on non-numeric text.
            int PAValue = int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Data").ValueStr);
            // Flex shares codes 264, 270 and 272 with puls and adds level, interface, temperature,
            // dielectricity and layer-thickness channels, each mapped to its own unit variable.
            switch (PAValue)
            {
                case 264://"Distance":
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case 270://"SecondaryValue1":
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;
                case 272://"SecondaryValue2":
                    unit = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;
                case 318://"Level_PhysicalDistanceAndHeightValues"
                    unit = arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 314://"Level_ReliabilityValue"
                    unit = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case 316://"ElectronicsTemperature"
                    unit = arg.Variables.GetVariable("PA_TB1_TemperatureUnit_UnitCode").ValueInt;
                    break;
                case 312://"DielectricityValue"
                    unit = arg.Variables.GetVariable("DielectricityValue_Unit").ValueInt;
                    break;
                case 526://"Interface_ProportionalValueAndLinValues_Layer"
                    unit = arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Unit1").ValueInt;
                    break;
                case 520://"Interface_ProportionalValueAndLinValues_Interface"
                    unit = arg.Variables.GetVariable("Interface_ProportionalValueAndLinValues_Unit2").ValueInt;
                    break;
                case 574://"Interface_PhysicalDistanceAndHeightValues_Height"
                    unit = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit2").ValueInt;
                    break;
                case 528://"Interface_PhysicalDistanceAndHeightValues_Distance"
                    unit = arg.Variables.GetVariable("Interface_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
                    break;
                case 570://"Interface_ReliabilityValue"
                    unit = arg.Variables.GetVariable("Interface_ReliabilityValue_Unit").ValueInt;
                    break;
                case 566://"LayerThickness"
                    unit = arg.Variables.GetVariable("LayerThicknessValue_Unit").ValueInt;
                    break;
                // As in the puls variant, unknown channel codes return the primary value unit, so
                // a channel added to the device but not to this switch shows that unit.
                default:
                    unit = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Builds the false-signal action choices; the values chosen here are what
        /// StoersignalDistanceVisible and StoersignalRangeVisible test, so new codes must be added
        /// there as well.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("IsNotFlexRevision3,IsFlexRevision3")]
        public SelectionList StoersignalAktion(DtmMethodArgument arg)
        {
            String sVal;
            SelectionList sl = new SelectionList();
            // The measuring type is read from the SubDeviceType instance variable here, not from
            // the context's device type id.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // "" + 2 turns the integer into the string "2"; the puls codes are 2, 4, 9 and
                    // 3, where 2 and 4 make the distance input visible and 9 the range inputs.
                    sVal = "" + 2;
                    sl.Items.Add(new SelctionListItem(sVal, arg.Dictionary.Text("2062")));
                    sVal = "" + 4;
                    sl.Items.Add(new SelctionListItem(sVal, arg.Dictionary.Text("2064")));
                    sVal = "" + 9;
                    sl.Items.Add(new SelctionListItem(sVal, arg.Dictionary.Text("2071")));
                    sVal = "" + 3;
                    sl.Items.Add(new SelctionListItem(sVal, arg.Dictionary.Text("2070"))); // "Freie Auswahl"
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Flex entries go through AddExt with a revision predicate and arg, so code
                    // "1" is tied to IsNotFlexRevision3 and codes "9" and "10" to IsFlexRevision3.
                    sl.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("2062")), IsNotFlexRevision3, arg);
                    
                    sl.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("UserA_sId_161013_075242")), IsFlexRevision3, arg);
                    sl.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("UserA_sId_161013_075253")), IsFlexRevision3, arg);
                    
                    // Flex code "3" is added without a predicate and uses text ID "7", not the
                    // "2070" the puls list uses for its code 3.
                    sVal = "" + 3;
                    sl.Items.Add(new SelctionListItem(sVal, arg.Dictionary.Text("7")));
                    break;
            }
            // Measuring types other than puls and flex add nothing, so the filtered result starts
            // from an empty list; GenerateMaxEnumList is passed on to the filter.
            return sl.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Decides whether the distance input for false-signal suppression is shown, reading a
        /// different selection variable for each measuring type.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("SubDeviceType,FalseSignalFunctionSel,ProfileManualAction_Action")]
        [UsedFunctions("")]
        public bool StoersignalDistanceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // For puls the selection is FalseSignalFunctionSel, and only codes "2" and "4"
                    // from StoersignalAktion need a distance.
                    String s = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
                    return (s == "2" || s == "4");
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // For flex the selection is ProfileManualAction_Action, and only codes "1" and
                    // "10" need a distance.
                    String a = arg.Variables.GetVariable("ProfileManualAction_Action").ValueStr;
                    return (a == "1"||a == "10");
            }
            // Any other measuring type never shows the distance input.
            return false;
        }

        /// <summary>
        /// Shows the range inputs only for puls selection code "9"; it does not check the measuring
        /// type.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("FalseSignalFunctionSel")]
        [UsedFunctions("")]
        public bool StoersignalRangeVisible(DtmMethodArgument arg)
        {
            // The comparison is a plain string match, so a value such as "09" would not match.
            String s = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
            return s == "9"; 
        }

        /// <summary>
        /// Button für Störsignalausblendung anlegen nur freigeben, wenn in der Distanz ein gültiger Wert steht
        /// </summary>
        [DtmFunctionAttribute("Button für Störsignalausblendung anlegen nur freigeben, wenn in der Distanz ein gültiger Wert steht")]
        [UsedVariables("SubDeviceType,FalseSignalFunctionDistance,FalseSignalFunctionRangeFrom,FalseSignalFunctionRangeTo,ProfileManualAction_Distance")]
        [UsedFunctions("IsOnline")]
        public bool FalseSignalActionEnabled(DtmMethodArgument arg)
        {
            // Stays false unless the device is online and the measuring type is puls or flex with
            // valid inputs.
            bool ret = false;
            // Offline the button is never enabled, whatever the input values are.
            if (IsOnline(arg))
            {
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

                switch (zalvarenSubDeviceId.MeasType)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // Puls requires all three inputs (distance, range from, range to) to be in
                        // a status other than invalidModified; one invalid entry keeps the button
                        // disabled.
                        if (arg.Variables.GetVariable("FalseSignalFunctionDistance").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified &&
                            arg.Variables.GetVariable("FalseSignalFunctionRangeFrom").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified &&
                            arg.Variables.GetVariable("FalseSignalFunctionRangeTo").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                            ret = true;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        // Flex checks only ProfileManualAction_Distance.
                        if (arg.Variables.GetVariable("ProfileManualAction_Distance").Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                            ret = true;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the reset choices; the large codes in the non-max branch are the ones
        /// ResetInformationXml decodes, e.g. 1004 becomes ParameterReset with value 4.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            SelectionList sl = new SelectionList();
            // The measuring type comes from the context's device type id; any type other than puls
            // or flex yields an empty list before filtering.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // When GenerateMaxEnumList is set, small codes (4, 2, 3) are used;
                    // ResetInformationXml returns "" for any code of 1000 or less.
                    if (arg.GenerateMaxEnumList)
                    {
                        sl.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("userB_sId_238")));   //Grundabgleich
                        // The maximum span entry is added through AddExt with IsNotWLS61 and arg.
                        sl.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("userB_sId_239")), IsNotWLS61, arg);    //Maximum Messspanne
                        sl.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("userB_sId_268")));  //Gerätekonfiguration
                        sl.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("userB_sId_432")));  //Mastereinstellung
                    }
                    else
                    {
                        // Each code selects a ResetInformationXml branch by range: 1002 and 1003
                        // give ParameterReset with values 2 and 3, 2001 gives
                        // ResetLinearizationCurve value 1, 3001 gives TrendReset value 1, and 6001
                        // gives FalseSignalCmds value 3.
                        sl.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("userB_sId_238")));   //Grundabgleich
                        sl.Items.AddExt(new SelctionListItem(1002, arg.Dictionary.Text("userB_sId_239")), IsNotWLS61, arg);    //Maximum Messspanne
                        sl.Items.Add(new SelctionListItem(1003, arg.Dictionary.Text("userB_sId_268")));  //Gerätekonfiguration
                        sl.Items.Add(new SelctionListItem(2001, arg.Dictionary.Text("userB_sId_269")));  //ech puls
                        sl.Items.Add(new SelctionListItem(3001, arg.Dictionary.Text("userB_sId_271")));  //Trend
                        sl.Items.Add(new SelctionListItem(6001, arg.Dictionary.Text("userB_sId_375")));  //Peripherie
                        // The enum comparison adds the 8004 entry for ServiceEbene1 and any user
                        // level ordered above it; 8004 decodes to SignalProcessingReset with value
                        // 8004 − 8001 = 3.
                        if (arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1) sl.Items.Add(new SelctionListItem(8004, arg.Dictionary.Text("userB_sId_432")));  //Mastereinstellung
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (arg.GenerateMaxEnumList)
                    {
                        sl.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("userB_sId_238")));   //Grundabgleich
                        sl.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("userB_sId_239"))); //Maximum Messspanne
                    }
                    else
                    {
                        sl.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("userB_sId_238")));   //Grundabgleich
                        sl.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("userB_sId_239"))); //Maximum Messspanne
                        // Unlike the puls branch, this uses equality, so only exactly
                        // ServiceEbene1 gets code 5010, which ResetInformationXml shifts to 5009
                        // and maps to the Warmstart index.
                        if(arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1) sl.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("userA_sId_131001_090346"))); //Trend im MW Block zurücksetzen
                    }
                    break;
            }
            // The result is filtered with the same GenerateMaxEnumList flag used to pick the code
            // set.
            return sl.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        ///     XML Info für Reset-Job
        /// </summary>
        /// <param name="resetTypeStr"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("XML Info für Reset-Job")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            // index and value start at 0 and 1 and are kept unless a branch below changes them;
            // upload stays 0 except in the trend, linearization, false-signal and parameter
            // branches.
            int index = 0;
            int value = 1;
            // int.Parse throws a FormatException for non-numeric reset codes.
            int maxReset = int.Parse(resetTypeStr);
            int upload = 0;

            // The branches test ranges from the top down, so their order matters: 8002 and above
            // pick SignalProcessingReset with value code − 8001 (8004 gives 3), while exactly 8001
            // falls to the next branch.
            if (maxReset > 8001)
            {
                index = Vvo3IndexNo(Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
                value = maxReset - 8001;
            }
            else if (maxReset > 8000)
            {
                // Only code 8001 reaches here, because the previous branch took everything above
                // it.
                index = Vvo3IndexNo(Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
                value = 1;
            }
            else if (maxReset > 7000)
            {
                // Codes 7001 to 8000 all give EventStorageReset with value 1.
                index = Vvo3IndexNo(Vvo3Struct.EventStorageReset, context.DeviceTypeId);
                value = 1;
            }
            else if (maxReset > 6000)
            {
                // Codes 6001 to 7000 all send FalseSignalCmds with value 3 and upload 1.
                index = Vvo3IndexNo(Vvo3Struct.FalseSignalCmds, context.DeviceTypeId);
                value = 3;
                upload = 1;
            }
            else if (maxReset > 4000)
            {
                // Codes 4001 to 6000 are shifted down by one before matching, e.g. 4001 becomes
                // 4000 (ResetMinMaxPhysicalValue), 5001 becomes 5000 (electronic temperature) and
                // 5010 becomes 5009 (Warmstart).
                switch (maxReset - 1)
                {
                    case 5000:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                        break;
                    case 4000:
                        index = Vvo3IndexNo(Vvo3Struct.ResetMinMaxPhysicalValue, context.DeviceTypeId);
                        break;
                    case 5001:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxInterfaceDistance, context.DeviceTypeId);
                        break;
                    case 5002:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxLevelReliability, context.DeviceTypeId);
                        break;
                    case 5003:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxInterfaceReliability, context.DeviceTypeId);
                        break;
                    case 5004:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxDielectricity, context.DeviceTypeId);
                        break;
                    // Shifted codes 5005 to 5008, and any unlisted code in this range, leave index
                    // at 0.
                    case 5005:
                        break;
                    case 5006:
                        break;
                    case 5007:
                        break;
                    case 5008:
                        break;
                    case 5009:
                        index = Vvo3IndexNo(Vvo3Struct.Warmstart, context.DeviceTypeId);
                        break;
                }
                // Every code in this range is sent with value 1, whichever index was picked.
                value = 1;
            }
            else if (maxReset > 3000)
            {
                // Codes 3001 to 4000 give TrendReset with value code − 3000, e.g. 3001 gives 1.
                index = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
                value = maxReset - 3000;
                upload = 1;
            }
            else if (maxReset > 2000)
            {
                // Codes 2001 to 3000 give ResetLinearizationCurve with value code − 2000.
                index = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                value = maxReset - 2000;
                upload = 1;
            }
            else if (maxReset > 1000)
            {
                // Codes 1001 to 2000 give ParameterReset with value code − 1000 and upload 2, e.g.
                // 1004 gives value 4.
                index = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
                value = maxReset - 1000;
                upload = 2;
            }
            else
            {
                // Codes of 1000 or less, including the small max-enum codes from
                // ResetSelectionList, produce an empty string instead of an element.
                return "";
            }
            // The original code is kept in the id attribute; ResetQuestionText parses it back from
            // there, e.g. 1004 gives <reset index="…" value="4" id="1004" upload="2"/>.
            return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", index, value, maxReset, upload);
        }

        /// <summary>
        /// Text für Sicherheitsabfrage vor Reset
        /// </summary>
        [DtmFunctionAttribute("Text für Sicherheitsabfrage vor Reset")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
        {
            // resetInfo must be the XML from ResetInformationXml; LoadXml throws an XmlException
            // for malformed text, including an empty string.
            XmlDocument d = new XmlDocument();
            d.LoadXml(resetInfo);
            // int.Parse on the id attribute throws if the attribute is missing, because
            // GetAttribute then returns an empty string.
            int resetType = int.Parse(d.DocumentElement.GetAttribute("id"));
            // Codes above 4000 are shifted down by one, the same shift ResetInformationXml
            // applies, so 4001 matches case 4000 and 5010 matches case 5009 below.
            if (resetType > 4000) resetType--;

            string qt = "";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);
            // Puls and flex share the same texts; any other measuring type returns the empty
            // string.
            switch (zalvarenSubDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:


                    // The min/max resets (shifted 4000 and 5000 to 5004) share one confirmation
                    // text, the shifted Warmstart code 5009 has its own, and every other code,
                    // such as 1004, gets the general text.
                    switch (resetType)
                    {
                        case 4000:
                        case 5000:
                        case 5001:
                        case 5002:
                        case 5003:
                        case 5004:
                            qt = dictionary.Text("userA_sId_130610_133213");
                            break;
                        case 5009:
                            qt = dictionary.Text("userA_sId_140206_094936");
                            break;
                        default:
                            qt = dictionary.Text("userB_sId_243");
                            break;
                    }
                    break;
            }

            return qt;
        }

        /// <summary>
        /// Builds the trend trigger list; for most entries the text comes from
        /// TrendRecordedValuesTextId with mask 1 &lt;&lt; value, e.g. entry 2 uses mask 4 and entry
        /// 6 uses mask 64.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("Trend_RecordedValues")]
        [UsedFunctions("checkIfTriggerValueInRecordedValues,ZalvarenSubDeviceId.IsHartDevice,IsFlex,IsInterfaceApp")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            // With GenerateMaxEnumList set, the constant 268435455 (2^28 − 1, low 28 bits set) is
            // used instead of the stored Trend_RecordedValues.
            int val = 268435455;

            if (!arg.GenerateMaxEnumList)
            {
                val = arg.Variables.GetVariable("Trend_RecordedValues").ValueInt;
            }

			// The bus type is read once here and used for the PROFIBUS/FOUNDATION fieldbus entries
			// 6 to 8; the device id comes from the context, not from a variable.
			ZalvarenSubDeviceId v = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes s = v.BusType;

            
            SelectionList sl = new SelectionList();
            // Each entry is added only when checkIfTriggerValueInRecordedValues accepts its number
            // against val; entries 0 to 3 are checked for every device.
            if (checkIfTriggerValueInRecordedValues(0, val))
                sl.Items.Add(new SelctionListItem(0, arg.Dictionary.Text(TrendRecordedValuesTextId(1, arg))));
            if (checkIfTriggerValueInRecordedValues(1, val))
                sl.Items.Add(new SelctionListItem(1, arg.Dictionary.Text(TrendRecordedValuesTextId(2, arg))));
            if (checkIfTriggerValueInRecordedValues(2, val))
                sl.Items.Add(new SelctionListItem(2, arg.Dictionary.Text(TrendRecordedValuesTextId(4, arg)))); // Stromwert
            if (checkIfTriggerValueInRecordedValues(3, val))
                sl.Items.Add(new SelctionListItem(3, arg.Dictionary.Text(TrendRecordedValuesTextId(8, arg))));
            // Entries 4 and 5 are added only for HART devices and use fixed text IDs instead of
            // the mask lookup.
            if (v.IsHartDevice())
            {
                if (checkIfTriggerValueInRecordedValues(4, val))
                    sl.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10")));
                if (checkIfTriggerValueInRecordedValues(5, val))
                    sl.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("3502"))); //"HART-Status"
            } 
            // Entries 6 to 8 exist only on pb and ff buses; their masks 64, 128 and 256 match the
            // bus-independent cases of TrendRecordedValuesTextId.
            if (s == ZalvarenSubDeviceId.BusTypes.pb || s == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (checkIfTriggerValueInRecordedValues(6, val))
                    sl.Items.Add(new SelctionListItem("6", arg.Dictionary.Text(TrendRecordedValuesTextId(64, arg))));
                if (checkIfTriggerValueInRecordedValues(7, val))
                    sl.Items.Add(new SelctionListItem("7", arg.Dictionary.Text(TrendRecordedValuesTextId(128, arg))));
                if (checkIfTriggerValueInRecordedValues(8, val))
                    sl.Items.Add(new SelctionListItem("8", arg.Dictionary.Text(TrendRecordedValuesTextId(256, arg))));
            }
            // Echo-Puls-Kurve 
            if (checkIfTriggerValueInRecordedValues(9, val))
                sl.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("4654")));
			// Störsignalausblendung
            if (checkIfTriggerValueInRecordedValues(10, val))
                sl.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("userB_sId_205")));

            // Entries 11 to 19 are added only for flex devices; the interface application gets 11
            // to 17 and the other flex applications get 18.
            if (IsFlex(v))
            {
                // Entries 12, 13 and 14 are added before 11, so entry 11 comes after them in the
                // list; their text IDs match the flex mask cases 4096, 8192, 16384 and 2048.
                if (IsInterfaceApp(arg))
                {
                    if (checkIfTriggerValueInRecordedValues(12, val))
                        sl.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("userA_sId_120312_175627"))); // Interface Distance 
                    if (checkIfTriggerValueInRecordedValues(13, val))
                        sl.Items.Add(new SelctionListItem(13, arg.Dictionary.Text("userA_sId_120312_175433"))); // Level Distance 
                    if (checkIfTriggerValueInRecordedValues(14, val))
                        sl.Items.Add(new SelctionListItem(14, arg.Dictionary.Text("userA_sId_120312_175718"))); // Interface Reliability 

                    if (checkIfTriggerValueInRecordedValues(11, val))
                        sl.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("userA_sId_120104_163446"))); // Layer Thickness  

                    if (checkIfTriggerValueInRecordedValues(15, val))
                        sl.Items.Add(new SelctionListItem(15, arg.Dictionary.Text("userA_sId_120312_173130"))); // dielectricity 
                    if (checkIfTriggerValueInRecordedValues(16, val))
                        sl.Items.Add(new SelctionListItem(16, arg.Dictionary.Text("userA_sId_120312_175828"))); // Layer Reliability
                    if (checkIfTriggerValueInRecordedValues(17, val))
                        sl.Items.Add(new SelctionListItem(17, arg.Dictionary.Text("userA_sId_120312_175900"))); // Layer Thickness Reliability
                }
                else
                {
                    if (checkIfTriggerValueInRecordedValues(18, val))
                        sl.Items.Add(new SelctionListItem(18, arg.Dictionary.Text("userA_sId_120105_160052"))); // Level Reliability 
                }

                // Entry 19 is checked for every flex device, whether or not it is an interface
                // application.
                if (checkIfTriggerValueInRecordedValues(19, val))
                    sl.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("userA_sId_111021_162327")));// FlexConfigStatus
            }
            // Unlike the other list builders here, this returns the list unfiltered.
            return sl;
        }

        /// <summary>
        /// Returns a fixed list of three entries, 0 to 2, that does not depend on the device or on
        /// GenerateMaxEnumList.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList TrendTriggeredValueListForEchoStorage(DtmMethodArgument arg)
        {
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("8")));
            sl.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("3113")));
            sl.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("userB_sId_265")));
            return sl;
        }

        /// <summary>
        /// Returns a fixed list of three trigger modes, 0 to 2, for the event list display,
        /// independent of the device.
        /// </summary>
        [DtmFunctionAttribute("Einstellung Echokurvenspeicher: Wird für die Anzeige in der Ereignisliste benötigt ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public  SelectionList TrendTriggeredEventList(DtmMethodArgument arg)
        {
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("userB_sId_467")));// "Alle 30 Sekunden"));
            sl.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("userB_sId_468")));// "Bei Änderung eines Messwerts"));
            sl.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("UserA_sId_141107_131858")));// "Benutzerdefiniert"));
            return sl;
        }

        /// <summary>
        /// Text-ID für Messwertspeicher-Messgrößen
        /// </summary>
        [DtmFunctionAttribute("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
        {
            // The device type id from the context decides both the measuring type and, for masks
            // 1, 4 and 8, the bus type.
            ZalvarenSubDeviceId v = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = v.BusType;
            // Masks not listed below, or measuring types other than puls and flex, return this
            // empty string.
            string textId = "";
            switch (v.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    // mask is expected to be a single bit; a combined value such as 3 matches no
                    // case and returns "".
                    switch (mask)
                    {
                        case 1: // Abstand/Füllhöhe
                            // On pb and ff buses masks 1, 4 and 8 use different text IDs, e.g.
                            // mask 1 gives "46" there and "8" on other buses.
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "46"; // "Distanz";
                            else
                                textId = "8"; // "Abstand";
                            break;
                        case 2: // Stromwert
                            textId = "2003";
                            break;
                        case 4: // PV
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "47"; // "Distanz relativ";
                            else
                                textId = "9"; // "Abstand relativ";
                            break;
                        case 8:  // SV
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "48"; // "Error"
                            else
                                textId = "11"; // "Alternativer Messwert"
                            break;
                        case 16: // TV
                            textId = "10"; // "TV-Wert";
                            break;
                        case 32: // QV
                            textId = "18"; // "QV-Wert";
                            break;
                        case 64: // Länge
                            textId = "userA_sId_429"; // "Länge";
                            break;
                        case 128: // Spannung 
                            textId = "userA_sId_430"; // "Spannung";
                            break;
                        case 256: // Strom
                            textId = "userA_sId_431"; // "Strom";
                            break;
                        case 512: // Echo-Kurve
                            textId = "4654";
                            break;
                        case 1024: // Störsignalaustastung
                            textId = "userB_sId_205";
                            break;
                    }
                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // Flex repeats the puls masks with its own text IDs and adds bits 2048 to
                    // 524288 for level, interface and layer values.
                    switch (mask)
                    {
                        case 1: // Level Distance
                            // As for puls, the pb and ff buses pick a separate text ID for masks
                            // 1, 4 and 8.
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "userA_sId_130121_144033"; // "Level - Distance";
                            else
                                textId = "userA_sId_120105_151012"; // "Level - Distance";
                            break;
                        case 2: // Stromwert
                            textId = "userA_sId_120313_080236"; // "Current";
                            break;
                        case 4: // PV
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "userA_sId_130121_144114"; // "Level distance rel";
                            else
                                textId = "userA_sId_120313_080055"; // "Level distance rel";
                            break;
                        case 8:  // SV
                            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
                                textId = "userA_sId_130121_144216"; // "Level Reliability";
                            else
                                textId = "userA_sId_120313_080132"; // "Level Reliability";
                            break;
                        case 16: // TV
                            textId = "userA_sId_120313_080202"; // "TV-Wert";
                            break;
                        case 32: // QV
                            // For flex, mask 32 maps to text ID "3502", the same ID
                            // TrendTriggeredValueList uses for HART entry 5.
                            textId = "3502"; // "HART-Status";
                            break;
                        case 64: // Länge
                            textId = "userA_sId_429";// "Länge";
                            break;
                        case 128:// Spannung 
                            textId = "userA_sId_430";// "Spannung";
                            break;
                        case 256: // Strom
                            textId = "userA_sId_431";// "Strom";
                            break;
                        case 512: // Echo-Kurve
                            textId = "userA_sId_120312_175803"; // "Echo-Kurve";
                            break;
                        case 1024: // Störsignalaustastung
                            textId = "userB_sId_205";// "Störsignalaustastung";
                            break;
                        case 2048: // Layer Thickness 
                            textId = "userA_sId_120104_163446"; // "Layer-Thickness";
                            break;
                        case 4096: // interf. dist. 
                            textId = "userA_sId_120312_175627"; // "Interface distance";
                            break;
                        case 8192:// level distance 
                            textId = "userA_sId_120312_175433"; //"Level distance";
                            break;
                        case 16384: // interface reliability 
                            textId = "userA_sId_120312_175718"; // "Interface reliability";
                            break;
                        case 32768: // dielectricity 
                            textId = "userA_sId_120312_173130"; // "Dielectricity";
                            break;
                        case 65536:  // layer reliability
                            textId = "userA_sId_120312_175828"; // "Layer reliability";
                            break;
                        case 131072: // layer thickness reliability
                            textId = "userA_sId_120312_175900"; // "Layer thickness reliability";
                            break;
                        case 262144: // level reliability
                            textId = "userA_sId_120105_160052"; // "Level reliability";
                            break;
                        case 524288: // FlexConfigStatus
                            textId = "userA_sId_111021_162327"; // "FlexConfigStatus";
                            break;
                    }
                    break;
            }
            // The text ID is returned, not the text; callers resolve it with arg.Dictionary.Text.
            return textId;
        }
    }
}
