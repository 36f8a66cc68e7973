/*
 * Supplies the setup assistant's open-channel flow linearization with unit selection lists,
 * localized labels and error texts, and writes the variables that later pages read. Flume data
 * comes from a FlowChannelList held by the context. Both methods that read it select a flow unit
 * on that list first, then take the flume entry at the index stored in FlowIscoFlumeTypeList.
 * PostPageSetupAssistantAdjustFlumeType turns the chosen channel type into a linearization type
 * and keeps units within allowed sets. PostPageSetupAssistantLinIsco fills the 32-point table and,
 * except on WLS61 devices, the output scaling. HART and non-HART devices keep the same scaling
 * values in different variable sets, so most methods branch on IsHart.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        #region linearization
        /// <summary>
        /// Builds the flow-unit choices for formula entry. HART devices start from a 29-code array
        /// and other devices from a 14-code array, both written as HART unit codes. CheckSiLimited
        /// receives that array together with arg, and only the array it returns is turned into list
        /// items, so it must run before the loop.
        /// </summary>
        [DtmFunction("Durchflusseinheit für Formeleingabe"), UsedVariables(""), UsedFunctions("CheckSiLimited")]
        public SelectionList FlowLinFormulaFlowUnitList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            int[] units;
            if (IsHart(arg))
                units = new int[] { 24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31 };
            else
                units = new int[] { 24, 17, 138, 28, 131, 19, 80, 22, 16, 136, 26, 15, 130, 73 };
            units = CheckSiLimited(units, arg);
            // Display texts come from the HART table because the array holds HART codes. Each
            // item's key is the same code converted by GetUnitCodeFromHart for the current
            // context, so a stored selection uses the context's numbering while the shown text
            // stays the HART name.
            UnitList ul = new UnitList(UnitList.Table.HART);
            // Items follow the order of the returned array; an empty array yields an empty list,
            // not an error.
            for (int i = 0; i < units.Length; i++)
                result.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(units[i], arg.Context).ToString(), ul.Unit(units[i])));
            return result;
        }

        /// <summary>
        /// Copies the minimum height and the formula of the selected flume into FlowIscoMinHeight
        /// and FlowIscoFormula.
        /// </summary>
        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln"), UsedVariables("FlowIscoFlowUnit,FlowIscoFlumeTypeList,FlowIscoMinHeight,FlowIscoFormula"), UsedFunctions("")]
        public void FlowIscoSetFlumeDetails(DtmMethodArgument arg)
        {
            // The null-conditional call and the as-cast together send both a missing flume source
            // and data of another type to the silent return below, which leaves both output
            // variables unchanged.
            ZALVAREN.EddDtmSuite.Runtime.Tank.FlowChannelList iflume = arg.Context.IscoParshalFlumes?.GetData() as ZALVAREN.EddDtmSuite.Runtime.Tank.FlowChannelList;
            if (iflume == null) return;

            // FlowIscoFlowUnit holds a code of the current unit table; GetHartUnit turns it into a
            // HART code, which is then cast to Tank.FlowUnit. The unit is selected before the
            // flume entry is read, so both values written below are read after that selection.
            UnitList ulist = new UnitList(arg.Context.TypeData.UnitTableSelection);
            iflume.SelectUnit((Tank.FlowUnit)ulist.GetHartUnit(arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt));
            // The selection is used as a plain index into Flumes with no range check here, so it
            // must be a valid index for the loaded list.
            int iflumetype = arg.Variables.GetVariable("FlowIscoFlumeTypeList").ValueInt;

            arg.Variables.GetVariable("FlowIscoMinHeight").ValueDbl = iflume.Flumes[iflumetype].MinHeight;
            arg.Variables.GetVariable("FlowIscoFormula").ValueStr = iflume.Flumes[iflumetype].Formula;
        }

        /// <summary>
        /// Turns a dimension check result into a localized message. Some texts insert a limit: a
        /// fixed factor times unitFactorTo, formatted with two decimals and followed by the unit.
        /// Example: unitFactor 0.01 gives unitFactorTo 100, so PFlumeHeightMax inserts 0.1 × 100 =
        /// 10 as "10.00", a space and the unit.
        /// </summary>
        [DtmFunction(""), UsedVariables(""), UsedFunctions("")]
        string ShowParameterErrorMessage(DtmMethodArgument arg, FlowLinearisation.DimensionErrorCode res, int flumeType, float unitFactor, string unit)
        {
            string labelId = "";
            string message = "";
            // The space is added once here so that every inserted limit reads as number, space,
            // unit.
            unit = " " + unit;
            // This is float division, so unitFactor 0 yields infinity instead of an exception, and
            // that infinity then shows up in any text that inserts a limit.
            float unitFactorTo = (float)((float)1.0 / unitFactor);

            switch (res)
            {
                // NoError leaves message empty, so a passing check returns an empty string.
                case FlowLinearisation.DimensionErrorCode.NoError:
                    break;
                // Crest is the only case that inserts unitFactorTo unscaled, that is with factor
                // 1; unitFactor 0.5 would show "2.00".
                case FlowLinearisation.DimensionErrorCode.Crest:
                    labelId = "Alex_sId_160304_150417";
                    message = arg.Dictionary.Text(labelId, unitFactorTo.ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.PFlumeHeightMax:
                    labelId = "Alex_sId_160304_150442";
                    message = arg.Dictionary.Text(labelId, (unitFactorTo * (float)0.1).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.DifferentFlumeType:
                    labelId = "Alex_sId_160304_150510";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.PFlumeCondition:
                    labelId = "Alex_sId_160304_150527";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.FlowValueTooSmall:
                    labelId = "Alex_sId_160304_150712";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.PFlumeB1Error:
                    labelId = "Alex_sId_160304_150733";
                    message = arg.Dictionary.Text(labelId, (unitFactorTo * (float)0.1).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.RectangularNotchOption:
                    labelId = "Alex_sId_160304_150752";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.TrapezNotchOption:
                    labelId = "Alex_sId_160304_150813";
                    message = arg.Dictionary.Text(labelId);
                    break;
                // Both optional-parameter codes fall through to one shared text.
                case FlowLinearisation.DimensionErrorCode.OptionalF1DF2:
                case FlowLinearisation.DimensionErrorCode.OptionalF1_F2:
                    labelId = "27137";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.ITypFlumeCondition:
                    labelId = "Alex_sId_160304_150854";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.PIITubeCondition:
                    labelId = "Alex_sId_160304_150920";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.PFlumeH1:
                    labelId = "Alex_sId_160304_150938";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.PFlumeF:
                    labelId = "Alex_sId_160304_151000";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.RectCond:
                    labelId = "Alex_sId_160304_151042";
                    message = arg.Dictionary.Text(labelId);
                    break;
                // DistanceCond scales by 0.15, so with unitFactorTo 100 the text shows 15.00.
                case FlowLinearisation.DimensionErrorCode.DistanceCond:
                    labelId = "Alex_sId_160304_151059";
                    message = arg.Dictionary.Text(labelId, (unitFactorTo * (float)0.15).ToString("0.00") + unit);
                    break;
                // PITubeHeightMax is the only case with two limits, factors 0.1 and 0.06, passed
                // to the text in that order; with unitFactorTo 100 they read 10.00 and 6.00.
                case FlowLinearisation.DimensionErrorCode.PITubeHeightMax:
                    labelId = "Alex_sId_160304_151126";
                    message = arg.Dictionary.Text(labelId, (unitFactorTo * (float)0.1).ToString("0.00") + unit, (unitFactorTo * (float)0.06).ToString("0.00") + unit);
                    break;
                // MaxWidth uses factor 0.2, for example 20.00 when unitFactorTo is 100.
                case FlowLinearisation.DimensionErrorCode.MaxWidth:
                    labelId = "Alex_sId_160304_151145";
                    message = arg.Dictionary.Text(labelId, (unitFactorTo * (float)0.2).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.SideNotch450:
                    labelId = "Alex_sId_160304_151210";
                    message = arg.Dictionary.Text(labelId);
                    break;
                case FlowLinearisation.DimensionErrorCode.H2Max:
                    labelId = "Chris_sId_160502_094856";
                    message = arg.Dictionary.Text(labelId);
                    break;
                // A code without its own case returns the enum name instead of a localized text,
                // so the result is never empty for such a value.
                default:
                    return res.ToString();
            }

            return message;
        }

        /// <summary>
        /// Returns the localized label of the ApproachWidth parameter followed by its short sign in
        /// parentheses, in the form label (sign). The parameter list depends on the open-channel
        /// type and on the text of the device unit, which is looked up in the current unit table.
        /// Names are compared exactly and case-sensitively, and the first match wins; when the list
        /// has no such entry the result is an empty string.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertApproachWidth ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertApproachWidthLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "ApproachWidth")
                {
                    // The label is resolved through the dictionary by LabelId, while ShortSign is
                    // appended as it stands.
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for CrestHeight; an empty result means the list for this channel type and
        /// unit has no entry of that name.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestHeight ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestHeightLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "CrestHeight")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for CrestLength, with the same empty-string result when no entry matches.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestLength ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestLengthLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "CrestLength")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for CrestWidth.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertCrestWidth ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertCrestWidthLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "CrestWidth")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for HumpHeight; the unit text still goes into GetParameterList, so the list
        /// searched depends on it as well.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertHumpHeight ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertHumpHeightLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "HumpHeight")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for NotchAngle, which also passes the device unit text to GetParameterList.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertNotchAngle ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertNotchAngleLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "NotchAngle")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for Slope.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertSlope ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertSlopeLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "Slope")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for ThroatLength.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertThroatLength ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertThroatLengthLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "ThroatLength")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup for ThroatWidth, the last of the eight label methods that differ only in the
        /// name searched.
        /// </summary>
        [DtmFunction("Label-Id für Parameter FlowMcertThroatWidth ermitteln"), UsedVariables("FlowOpenChannelType,DeviceUnit"), UsedFunctions("McertDefinitions.GetParameterList")]
        public string FlowMcertThroatWidthLabel(DtmMethodArgument arg)
        {
            int typeCode = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unit = ul.Unit(arg.Variables.GetVariable("DeviceUnit").ValueInt);

            McertParameter[] mcertParams = McertDefinitions.GetParameterList(typeCode, unit);

            for (int i = 0; i < mcertParams.Length; i++)
            {
                if (mcertParams[i].Name == "ThroatWidth")
                {
                    return arg.Dictionary.Text(mcertParams[i].LabelId) + string.Format(" ({0})", mcertParams[i].ShortSign);
                }
            }

            return "";
        }
        
        /// <summary>
        /// Copies the current output scaling into FlowScaleUnit, FlowScaleFormat, FlowScaleMax and
        /// FlowScaleMin, so both protocols end up in the same four variables. HART devices supply
        /// them from ScalingUnitSel, ScalingFormat and the scaled limits, other devices from the
        /// PA_FB1_OutScale variables. Values are copied as they stand, with no unit conversion and
        /// no SetOfflineChanged.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird."),
         UsedVariables("FlowScaleUnit,FlowScaleFormat,FlowScaleMax,FlowScaleMin,ScalingUnitSel,ScalingFormat,MaxScaledValue,MinScaledValue,PA_FB1_OutScale_UnitCode,PA_FB1_OutScale_DecPoint,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale"), UsedFunctions("")]
        public void PreEditSetupAssistantLinScaling(DtmMethodArgument arg)
        {
            if (IsHart(arg))
            {
                arg.Variables.GetVariable("FlowScaleUnit").ValueInt = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                arg.Variables.GetVariable("FlowScaleFormat").ValueInt = arg.Variables.GetVariable("ScalingFormat").ValueInt;
                arg.Variables.GetVariable("FlowScaleMax").ValueDbl = arg.Variables.GetVariable("MaxScaledValue").ValueDbl;
                arg.Variables.GetVariable("FlowScaleMin").ValueDbl = arg.Variables.GetVariable("MinScaledValue").ValueDbl;
            }
            else
            {
                // The unit code keeps the numbering of PA_FB1_OutScale_UnitCode; no GetHartUnit
                // conversion happens on this path.
                arg.Variables.GetVariable("FlowScaleUnit").ValueInt = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
                arg.Variables.GetVariable("FlowScaleFormat").ValueInt = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
                arg.Variables.GetVariable("FlowScaleMax").ValueDbl = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
                arg.Variables.GetVariable("FlowScaleMin").ValueDbl = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
            }
        }
        
        /// <summary>
        /// Funktion die beim Verlassen einer Seite ausgeführt wird.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird."),
         UsedVariables("FlowOpenChannelType,LinearisationTypeSel,FlowIscoFlowUnit,DeviceUnit"), UsedFunctions("")]
        public void PostPageSetupAssistantAdjustFlumeType(DtmMethodArgument arg)
        {            
            // Derives LinearisationTypeSel from FlowOpenChannelType. Types 5, 6 and 8 pass through
            // as the same value; 9, 10, 128 and 241 to 246 all map to 128, so 242 becomes 128;
            // type 7 and any other value leave the selection untouched. Every value set in this
            // switch is marked with SetOfflineChanged.
            int rectLinType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;            
            // 28 is only a start value: both paths that read currentUnit assign it first.
            int currentUnit = 28;

            switch (rectLinType)
            {
                case 5:
                    //Set current selected linearisation type to FDT for PFluml 1-3                                
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 5;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 6:
                    //Set current selected linearisation type to FDT for PFluml 1-3
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 6;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 8:
                    //Set current selected linearisation type to FDT for DF rect
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 8;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                // Type 9 first checks FlowIscoFlowUnit against the units allowed for the device
                // unit and only then sets type 128. Every comparison converts HART codes with
                // GetUnitCodeFromHart, because FlowIscoFlowUnit holds context codes.
                case 9:
                    //Set current selected linearisation type to FDT for DF round
                    currentUnit = arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt;
                    if (arg.Variables.GetVariable("DeviceUnit").ValueInt == UnitList.GetUnitCodeFromHart(45, arg.Context))
                    {
                        // When the device unit matches HART code 45, only HART codes 24 and 19 are
                        // kept; any other unit is replaced by 24.
                        if ((currentUnit != UnitList.GetUnitCodeFromHart(24, arg.Context)) && (currentUnit != UnitList.GetUnitCodeFromHart(19, arg.Context)))
                        {
                            arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);
                            arg.Variables.GetVariable("FlowIscoFlowUnit").SetOfflineChanged();
                        }
                    }
                    else
                    {
                        // Otherwise HART codes 26, 16 and 23 are kept and any other unit becomes
                        // 26. A unit already in the allowed set is neither rewritten nor marked as
                        // changed.
                        if ((currentUnit != UnitList.GetUnitCodeFromHart(26, arg.Context)) && (currentUnit != UnitList.GetUnitCodeFromHart(16, arg.Context)) && (currentUnit != UnitList.GetUnitCodeFromHart(23, arg.Context)))
                        {
                            arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);
                            arg.Variables.GetVariable("FlowIscoFlowUnit").SetOfflineChanged();
                        }
                    }

                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 10:
                    //Set linearisation type to FLS for user defined                    
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 128:
                    //Set linearisation type to FLS for multiple pnts table                    
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 241:
                    //Set current selected linearisation type to FLS for Rechteckrinne
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 242:
                    //Set current selected linearisation type to FLS for Venturi trapezoidal
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 243:
                    //Set current selected linearisation type to FLS for Reech Venturi Flume                
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 244:
                    //Set current selected linearisation type to FLS for Round Crest Weir
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 245:
                    //Set current selected linearisation type to FLS for Semi round crest weir
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 246:
                    //Set current selected linearisation type to FLS for Broad crested weir type B
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
                    arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
                    break;
                case 7: //Krüger pipe - this is handled via preselection
                default:
                    break;
            }

            // This second switch runs for every channel type, after the first one.
            int prelection = arg.Variables.GetVariable("FlowOpenChannelTypePreselection").ValueInt;
            switch (prelection)
            {
                // Preselections 1 and 5 require the scaling unit to be in the same class as HART
                // unit 28. The check works on HART codes: HART devices keep one in ScalingUnitSel
                // directly, while other devices keep a table code that GetHartUnit converts first.
                case 1:
                case 5:
                    //Flume group length
                    UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
                    
                    if(IsHart(arg))
                        currentUnit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                    else
                        currentUnit = ul.GetHartUnit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);

                    // If the classes differ, the unit is reset to 28 and written back in each
                    // variable's own numbering, converted with GetUnitCodeFromHart for non-HART
                    // devices; a unit already in the same class as 28 stays.
                    if (!UnitConversionTable.IsSameClass(28, currentUnit))
                    {
                        currentUnit = 28;
                        if (IsHart(arg))
                            arg.Variables.GetVariable("ScalingUnitSel").ValueInt = currentUnit;
                        else
                            arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = UnitList.GetUnitCodeFromHart(currentUnit, arg.Context);
                    }
                    break;
            }                    
        }

        /// <summary>
        /// Funktion die beim Verlassen einer Seite ausgeführt wird.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("FlowIscoFlowUnit,FlowIscoFlumeTypeList,AdjustMinPhysical,AdjustMaxPhysical,AdjustMinPercent,AdjustMaxPercent,LinTabX,LinTabY,MaxScaledValue,MinScaledValue,ScalingUnitGroupSel,ScalingUnitSel,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("IsHart")]
        public void PostPageSetupAssistantLinIsco(DtmMethodArgument arg)
        {
            //Set current selected linearisation sheet
            ZALVAREN.EddDtmSuite.Runtime.Tank.FlowChannelList flume =
                arg.Context.IscoParshalFlumes?.GetData() as ZALVAREN.EddDtmSuite.Runtime.Tank.FlowChannelList;

            // Builds the 32-point linearization table for the selected flume and then, except on
            // WLS61 devices, sets the output scaling from zero to the flow at full span. When no
            // FlowChannelList is available, nothing is written at all.
            if (flume == null) return;

            // Here the FlowIscoFlowUnit value is mapped to a HART code before the cast to FlowUnit.
            // The same value is later copied unchanged into the scaling unit variables.
            flume.SelectUnit((Tank.FlowUnit)new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt));
            
            // The flume index is used unchecked, as in FlowIscoSetFlumeDetails.
            int flumeType = arg.Variables.GetVariable("FlowIscoFlumeTypeList").ValueInt;

            // The ref outputs below must be initialized because ref arguments need definite
            // assignment.
            double maxPhys = 0.0;
            double maxPhysAdjToFS = 0.0;
            double minPhysAdjToFS = 0.0;

            // NormalizePhysAdjTo100Percent takes the physical and percent values of both
            // adjustment points and writes its results into maxPhysAdjToFS and minPhysAdjToFS
            // through ref.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl, arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl, arg.Variables.GetVariable("AdjustMinPercent").ValueDbl, arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl, ref maxPhysAdjToFS, ref minPhysAdjToFS);
            // The span between the two drives both the table and the scaling. Example: a minimum
            // of 0.2 and a maximum of 1.7 give maxPhys 1.5; a maximum below the minimum gives a
            // negative span.
            maxPhys = maxPhysAdjToFS - minPhysAdjToFS;

            double[] x;
            double[] y;
            // CalcLinTable fills x and y for that span; the loop below reads entries 0 to 31, so
            // both arrays must hold at least 32 values.
            flume.Flumes[flumeType].CalcLinTable(maxPhys, out x, out y);

            //Write values to sheet and project
            InstanceVariableArray iVarX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray iVarY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            // Exactly 32 points are copied, i from 0 to 31 inclusive, and LinTabX and LinTabY must
            // each have at least 32 element variables or the indexing fails.
            for (int i = 0; i <= 31; i++)
            {
                iVarX.Variables[i].ValueDbl = x[i];
                iVarY.Variables[i].ValueDbl = y[i];
            }
            // Each array is marked as changed once, after all its elements are written.
            arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
            arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

            // WLS61X Channel computes and applies flow automatically
            if (IsWLS61(arg.Context.DeviceTypeId))
                return;

            // The scaling maximum is FlowValue(maxPhys), the flow at the full span in the flume's
            // selected unit, and the minimum is 0. HART devices get these in MaxScaledValue and
            // MinScaledValue, ScalingUnitGroupSel is set to 5.0 through ValueDbl, and
            // FlowIscoFlowUnit is copied into ScalingUnitSel.
            if (IsHart(arg))
            {
                arg.Variables.GetVariable("MaxScaledValue").ValueDbl = flume.Flumes[flumeType].FlowValue(maxPhys);
                arg.Variables.GetVariable("MinScaledValue").ValueDbl = 0;
                arg.Variables.GetVariable("ScalingUnitGroupSel").ValueDbl = 5.0; //Volume flow
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt;
                arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
                arg.Variables.GetVariable("ScalingUnitGroupSel").SetOfflineChanged();
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
            else
            {
                // Non-HART devices get the same limits and unit in the PA_FB1_OutScale variables;
                // no unit group is written on this path.
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = flume.Flumes[flumeType].FlowValue(maxPhys);
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = 0;
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = arg.Variables.GetVariable("FlowIscoFlowUnit").ValueInt;
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
            }
        }
        #endregion                
    }
}
