/*
 * Turns the flow assistant's inputs into a 32-point linearisation table in LinTabX/LinTabY plus a
 * scaling range. There are three sources: a flume picked from the list in
 * arg.Context.IscoParshalFlumes, a flume or weir built from entered McERT dimensions, and a flow
 * formula with a factor K and an exponent. Each path takes the height span from GetHeightSpan,
 * converts it between unit codes with UnitList, and lets the flume or calculator compute the table
 * and the flow at that span. It then writes the table, marks it offline-changed, and writes the
 * maximum flow to the PA_FB1 variables when IsPa is true, or to the Level_Scaling variables
 * otherwise. The McERT check returns a message and two out flags, and three public wrappers each
 * rerun it in full, repeating its writes. Further methods fill flume details, map dimension error
 * codes to texts, reset the table for gauge mode 0 and pick the page code for the flow type.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{     
    /// <summary>
    /// Class with all functions available for P4 puls transmitters
    /// </summary>
    public partial class PulsP4Functions : P3FmcwFunctions 
    {
        /// <summary>
        /// Funktion die beim Verlassen einer Seite ausgeführt wird.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]        
        [UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_IscoFlumeTypeList,DeviceUnits_PhysicalValueUnit,LinTabX,LinTabY,Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue,UnitGroup_ScalingUnitGroup,Level_Scaling_ScalingUnit")]
        [UsedFunctions("GetHeightSpan")]
        public void PostPageLinAssistFlowIsco(DtmMethodArgument arg)
        {
            // If the context has no flume list, or its data is of another type, the as-cast yields
            // null and the method returns without writing any variable.
            Tank.FlowChannelList flowChannelList = arg.Context.IscoParshalFlumes?.GetData() as Tank.FlowChannelList;
            if (flowChannelList == null)
                return; 

            // The UnitList is built for the device's unit table; its GetHartUnit result is what
            // the FlowUnit cast below and the ConvertUnit source code are taken from.
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            Tank.FlowUnit linAssistFlowUnit = (Tank.FlowUnit)units.GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);            
            // SelectUnit is called on the whole list before any flume is used, so CalcLinTable and
            // FlowValue below run with the list set to this flow unit.
            flowChannelList.SelectUnit(linAssistFlowUnit);
            // The flume type value is used directly as an index into Flumes, so it must lie inside
            // the list's range or the indexing throws.
            int flumeType = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;

            double heightMaximum = 0.0;
            // GetHeightSpan gives the span in the device's physical unit; the branch below
            // converts it from hartDevcieUnitCode into the unit code the flume list works in.
            heightMaximum = GetHeightSpan(arg);

            int hartDevcieUnitCode = units.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
            // CMpH and LpS select unit code 45 for the height, and every other flow unit selects
            // 44; FlowIscoSetFlumeDetails makes the same split when it converts the flume's
            // minimum height back to the device unit.
            if (linAssistFlowUnit == Tank.FlowUnit.CMpH || linAssistFlowUnit == Tank.FlowUnit.LpS)
            {
                // The converted value passes through a float cast, so the span keeps only single
                // precision even though it is stored in a double.
                heightMaximum = (float)units.ConvertUnit(heightMaximum, hartDevcieUnitCode, 45);
            }
            else
            {
                heightMaximum = (float)units.ConvertUnit(heightMaximum, hartDevcieUnitCode, 44);
            }
            double[] xArray;
            double[] yArray;
            // CalcLinTable fills both arrays from the converted span, and the same heightMaximum
            // later gives the flow written as the upper scaling value, so the table and the range
            // share one end point.
            flowChannelList.Flumes[flumeType].CalcLinTable(heightMaximum, out xArray, out yArray);

            InstanceVariableArray linTabXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray linTabYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            // Exactly 32 points, indices 0 to 31, are copied, so both arrays returned by
            // CalcLinTable and both instance arrays need at least 32 entries or the indexing
            // throws.
            for (int i = 0; i <= 31; i++)
            {                
                linTabXArray.Variables[i].ValueDbl = xArray[i];
                linTabYArray.Variables[i].ValueDbl = yArray[i];
            }
            // Both tables are marked offline-changed only after all 32 points have been written
            // into their elements.
            arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
            arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

            // For PA devices the scaling goes to the PA_FB1 block: channel 264, PV scale 0 to 100,
            // LinType 0, and an output range from 0 to the flume's flow at the span. The output
            // unit code comes from the raw flow unit value and the device's unit table selection.
            if (IsPa(arg))
            {
                arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);
                arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
                arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
                arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineValue(flowChannelList.Flumes[flumeType].FlowValue(heightMaximum));
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineValue(0);
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(UnitList.GetUnitCodeFromHart(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt, arg.Context.TypeData.UnitTableSelection));
            }
            else
            {
                // The upper scaled value is the flume's flow at the converted span and the lower
                // one is 0; the scaling unit is given the raw LinAssist_Flow_IscoFlowUnit value as
                // stored.
                arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue(flowChannelList.Flumes[flumeType].FlowValue(heightMaximum));
                arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(0);
                arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
            }
        }
    
    
        //==================================================================================
        // McERT
        //==================================================================================

        [DtmFunction("Text für falsche Gerinnedaten")]
        [UsedVariables("")]
        [UsedFunctions("LinAssistFlowMcertCheckValues")]
        public string LinAssistFlowMcertNoteText(DtmMethodArgument arg)
        {
            // Returns the message from the full McERT check and drops both flags; because the
            // check also writes the table and scaling variables on success, this call has those
            // side effects too.
            bool textVisible;
            bool nextButtonEnabled;
            return LinAssistFlowMcertCheckValues(arg, out textVisible, out nextButtonEnabled);
        }


        /// <summary>
        /// Prüft die Gerinnedaten und steuert Fehlermeldungen
        /// </summary>
        [DtmFunction("Prüft die Gerinnedaten und steuert Fehlermeldungen")]
        [UsedVariables("LinAssist_Flow_OpenChannelType, DeviceUnits_PhysicalValueUnit, LinAssist_Flow_McertApproachWidth,LinAssist_Flow_McertCrestHeight, LinAssist_Flow_McertCrestLength, LinAssist_Flow_McertCrestWidth, LinAssist_Flow_McertHumpHeight, LinAssist_Flow_McertNotchAngle,LinAssist_Flow_McertSlope, LinAssist_Flow_McertThroatLength, LinAssist_Flow_McertThroatWidth, LinTabX, LinTabY, Level_Scaling_ScalingUnit, Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue, UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("GetHeightSpan, ShowParameterErrorMessag")]
        private string LinAssistFlowMcertCheckValues(DtmMethodArgument arg, out bool textVisible, out bool nextButtonEnabled)
        {        
            // Builds a flume or weir from the entered dimensions, checks it and, on success,
            // writes the linearisation table and the scaling range. The return value is the
            // message text, with textVisible telling whether to show it and nextButtonEnabled
            // whether the page may be left. The height range always starts at 0.
            float heightMinimum = 0.0f;
            float heightMaximum;
            float minDistUnitFactor = 1.0f;
            string returnValue = "";
            int openChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
            
            int selectedUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            heightMaximum = GetHeightSpan(arg);      

            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // minDistUnitFactor is 1 of the selected unit expressed in unit code 45; multiplying
            // each length input by it brings all dimensions into that unit. Example: with a factor
            // of 0.001, an approach width of 500 becomes 0.5.
            minDistUnitFactor = (float)units.ConvertUnit(1.0f, selectedUnit, 45);

            // boundary distance
            heightMaximum = (float)units.ConvertUnit(heightMaximum, selectedUnit, UnitList.GetUnitCodeFromHart(45, arg.Context));

            // res is assigned only inside the flume branch, and every path that reads it goes
            // through CheckFlumeDimensions first.
            FlowLinearisation.DimensionErrorCode res;
            FlowLinearisation.FlowLinearisationInterface flume = null;

            #region local declarations
            // common for all calculations
            // ---------------------------
            double approachWidthValue = arg.Variables.GetVariable("LinAssist_Flow_McertApproachWidth").ValueDbl * minDistUnitFactor;
            double crestHeightValue = arg.Variables.GetVariable("LinAssist_Flow_McertCrestHeight").ValueDbl * minDistUnitFactor;
            double crestLengthValue = arg.Variables.GetVariable("LinAssist_Flow_McertCrestLength").ValueDbl * minDistUnitFactor;
            double crestWidthValue = arg.Variables.GetVariable("LinAssist_Flow_McertCrestWidth").ValueDbl * minDistUnitFactor;
            double humpHeightValue = arg.Variables.GetVariable("LinAssist_Flow_McertHumpHeight").ValueDbl * minDistUnitFactor;

            // Flow varients
            // ---------------------------
            double notchAngleValue = arg.Variables.GetVariable("LinAssist_Flow_McertNotchAngle").ValueDbl;
            // Slope, like the notch angle above, is not multiplied by the length factor and
            // reaches the constructors as entered.
            double slopeValue = arg.Variables.GetVariable("LinAssist_Flow_McertSlope").ValueDbl;
            double throatLengthValue = arg.Variables.GetVariable("LinAssist_Flow_McertThroatLength").ValueDbl * minDistUnitFactor;
            double throatWidthValue = arg.Variables.GetVariable("LinAssist_Flow_McertThroatWidth").ValueDbl * minDistUnitFactor;
            #endregion


            // Only channel types 241 to 246 build a flume. Any other value leaves flume null,
            // which skips all checks and writes and ends with "---", the next button enabled and
            // the text hidden.
            switch (openChannelType)
            {
                case 241:   // FlumeRectangular
                    flume = new FlowLinearisation.Flume.RectangularFlume(approachWidthValue,
                                                                         throatWidthValue,
                                                                         humpHeightValue,
                                                                         throatLengthValue,
                                                                         heightMinimum,
                                                                         heightMaximum);
                    break;

                case 242:   // FlumeTrapezoidal
                    flume = new FlowLinearisation.Flume.TrapezoidalFlume(slopeValue, 
                                                                         approachWidthValue,
                                                                         throatWidthValue,
                                                                         humpHeightValue,
                                                                         throatLengthValue,
                                                                         heightMinimum,
                                                                         heightMaximum);
                    break;

                case 243:   // FlumeUshaped
                    flume = new FlowLinearisation.Flume.UShapedFlume(approachWidthValue,
                                                                     throatWidthValue,
                                                                     humpHeightValue,
                                                                     throatLengthValue,
                                                                     heightMinimum,
                                                                     heightMaximum);
                    break;

                case 244:   // WeirTriangularNotchThinPlate
                    // The triangular notch weir takes only the notch angle and the height range;
                    // the scaled length inputs are not used for it.
                    flume = new FlowLinearisation.Weir.TriangularNotchThinPlateWeir(notchAngleValue, heightMinimum, heightMaximum);
                    break;

                case 245:   // WeirRectangularThinPlate
                    flume = new FlowLinearisation.Weir.RectangularThinPlateWeir(approachWidthValue, crestWidthValue,crestHeightValue, heightMinimum, heightMaximum);
                    break;

                case 246:   // WeirRectBroadCrested
                    flume = new FlowLinearisation.Weir.RectangularBroadCrestedWeir(crestHeightValue, crestLengthValue, crestWidthValue, heightMinimum, heightMaximum);
                    break;
            }
            
            if (flume != null)
            {
                try
                {
                    // An exception from Init, or from CheckFlumeDimensions below, blocks the page:
                    // the text is shown, next is disabled and a fixed dictionary message is
                    // returned.
                    flume.Init();
                }
                catch
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("UserA_sId_160415_144500");
                }

                try
                {
                    res = flume.CheckFlumeDimensions();
                }
                catch
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("UserA_sId_160415_144500");
                }

                // A dimension error does not stop the run here. Its message is kept in case the
                // table calculation fails, and is rebuilt further down if the table succeeds.
                if (res != FlowLinearisation.DimensionErrorCode.NoError)
                {
                    returnValue = ShowParameterErrorMessage(arg, res, openChannelType, minDistUnitFactor, units.Unit(selectedUnit));
                }

                float[,] linTable;

                try
                {
                    // If the table calculation throws, the dimension message from above is
                    // preferred over the generic text, and the page is blocked.
                    linTable = flume.CalcLinearisationTable();
                }
                catch
                {
                    if(returnValue == "")
                    {
                        returnValue = arg.Dictionary.Text("UserA_sId_170323_140142");
                    }
                    
                    nextButtonEnabled = false;
                    textVisible = true;
                    return returnValue;
                }

                // With a dimension error but a computed table, the message is wrapped into another
                // text and shown, and next stays enabled, so such errors only warn. The method
                // returns here, before any table or scaling write.
                if(res != FlowLinearisation.DimensionErrorCode.NoError)
                {
                    returnValue = ShowParameterErrorMessage(arg, res, openChannelType, minDistUnitFactor, units.Unit(selectedUnit));
                    nextButtonEnabled = true;
                    textVisible = true;
                    return arg.Dictionary.Text("UserA_sId_170425_160447", returnValue);
                }

                // The flow at the upper end of the height span becomes the maximum scaling value;
                // a NaN or infinite result blocks the page with the generic text.
                float flow = (float)flume.GetDischargeValueForHeight(heightMaximum);

                if (float.IsNaN(flow) || float.IsInfinity(flow))
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("UserA_sId_170323_140142");
                }

                InstanceVariableArray linTabXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray linTabYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                // linTable is shaped [rows, 2], so Length / 2 is the row count: 32 rows give
                // Length 64 and 32 iterations. Column 0 goes to LinTabX and column 1 to LinTabY,
                // so the instance arrays must hold that many entries.
                for (int i = 0; i < linTable.Length / 2; i++)
                {
                    linTabXArray.Variables[i].ValueDbl = linTable[i, 0];
                    linTabYArray.Variables[i].ValueDbl = linTable[i, 1];
                }
                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

                // The flow from the flume is treated as unit code 28 and is converted only when
                // the scaling unit read from the PA or Level variable differs from it.
                int folumeUnit = 28;

                if (IsPa(arg))
                    folumeUnit = units.GetHartUnit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);
                else
                    folumeUnit = units.GetHartUnit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
                
                if (folumeUnit != 28)
                {
                    // A current scaling unit outside the class of code 28 is replaced by
                    // DefaultFlowUnit before converting. The conversion uses the HART table
                    // directly, whatever unit table the device selects.
                    if (!UnitConversionTable.IsSameClass(28, folumeUnit))
                    { 
                        folumeUnit = DefaultFlowUnit;   // ggf. ist voreingestellte Einheit geändert worden - jetzt Resetten der Flow Einheit
                    }
                    UnitList hart_units = new UnitList(UnitList.Table.HART);
                    flow = (float)hart_units.ConvertUnit(flow, 28, folumeUnit);
                }

                // Writes the same PA_FB1 or Level_Scaling set as PostPageLinAssistFlowIsco, but
                // with the converted flow and with folumeUnit mapped back to the device's unit
                // table.
                if (IsPa(arg))
                {
                    arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);
                    arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
                    arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineValue(flow);
                    arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(UnitList.GetUnitCodeFromHart(folumeUnit, arg.Context.TypeData.UnitTableSelection));
                }
                else
                {
                    arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue(flow);
                    arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(0);
                    arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
                    arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(UnitList.GetUnitCodeFromHart(folumeUnit, arg.Context.TypeData.UnitTableSelection));

                }
            }


            // Reached after a complete successful run, or when no flume was built for the channel
            // type.
            nextButtonEnabled = true;
            textVisible = false;
            return "---";
        }

        /// <summary>
        /// Runs the full McERT check, including its writes, and returns only whether the message
        /// text should be visible.
        /// </summary>
        [DtmFunction("Sichtbarkeit Text für falsche Gerinnedaten")]
        [UsedVariables("")]
        [UsedFunctions("")]                
        public bool LinAssistFlowMcertNoteTextVisible(DtmMethodArgument arg)
        {
            bool nextButtonEnabled;
            bool visible;
            LinAssistFlowMcertCheckValues(arg, out visible, out nextButtonEnabled);
            return visible;
        }

        /// <summary>
        /// Runs the full McERT check again and returns only the next-button flag. It is false after
        /// an exception or a non-finite flow, and true for success, for a type without a flume, and
        /// for dimension warnings.
        /// </summary>
        [DtmFunction("Weiter-Button Sperren für falsche Gerinnedaten")]
        [UsedVariables("")]
        [UsedFunctions("")]           
        public bool LinAssistFlowMcertNoteTextNextButtonEnabled(DtmMethodArgument arg)
        {
            bool textVisible;
            bool buttonState;
            LinAssistFlowMcertCheckValues(arg, out textVisible, out buttonState);
            return buttonState;
        }
        // ENDE McERT


        /// <summary>
        /// Funktion die beim Verlassen einer Seite zur Linearisierung mit 'Durchflussformel' ausgeführt wird.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite zur Linearisierung mit 'Durchflussformel' ausgeführt wird.")]        
        [UsedVariables("LinAssist_AdjustMinPhysical,  LinAssist_AdjustMaxPhysical, LinAssist_Flow_FormulaFactorK, LinAssist_Flow_FormulaExponentExp, LinAssist_Flow_FormulaMinFlowHeight, LinAssist_Flow_FormulaFlowUnit, LinTabX, LinTabY, Level_Scaling_MaxScaledValue, Level_Scaling_MinScaledValue, UnitGroup_ScalingUnitGroup, Level_Scaling_ScalingUnit")]
        [UsedFunctions("")]
        public bool PostPageLinAssistFlowFormula(DtmMethodArgument arg)
        {
            // Builds the table from factor K and the exponent over the height span, starting at
            // the minimum flow height. On success it writes the table, the formula flow unit and
            // the scaling range, then returns true; otherwise it puts a message into
            // arg.OutParameter and returns false.
            double heightMaximum = 0.0;
            int numberFormat = 3;

            // The number format is used only to print the span in the suppression height message.
            numberFormat = FormatInfoDeviceUnitExtended(arg);


            heightMaximum = GetHeightSpan(arg);

            double[] xArray;
            double[] yArray;
            Tank.FlowCalculator flowCalc = new Tank.FlowCalculator(arg.Variables.GetVariable("LinAssist_Flow_FormulaFactorK").ValueDbl, arg.Variables.GetVariable("LinAssist_Flow_FormulaExponentExp").ValueDbl);
            
            // CalcLinTable reports a CalculationResult, and the output arrays are read only when
            // no message was produced for it.
            Tank.FlowCalculator.CalculationResult res = flowCalc.CalcLinTable(heightMaximum, arg.Variables.GetVariable("LinAssist_Flow_FormulaMinFlowHeight").ValueDbl, out xArray, out yArray);

            string errorMessageText = "";
            string errorMessageTail = "";
            // errorMessageText stays empty only for Ok or for a result not listed here, and the
            // check below treats empty as success.
            switch (res)
            {
                case Tank.FlowCalculator.CalculationResult.Ok:
                    errorMessageText = "";
                    break;
                case Tank.FlowCalculator.CalculationResult.ExpTooSmall:
                    errorMessageTail = ">0";
                    errorMessageText = arg.Dictionary.Text("userA_sId_796", arg.Dictionary.Text("userA_sId_789"), errorMessageTail);
                    break;
                case Tank.FlowCalculator.CalculationResult.H100TooSmall:
                    // For H100TooSmall the tail is still empty, so the text gets two empty
                    // arguments.
                    errorMessageText = arg.Dictionary.Text("UserC_sId_201109_091138", "", errorMessageTail);
                    break;
                case Tank.FlowCalculator.CalculationResult.KTooSmall:
                    errorMessageTail = ">0";
                    errorMessageText = arg.Dictionary.Text("userA_sId_796", arg.Dictionary.Text("userA_sId_788"), errorMessageTail);
                    break;
                case Tank.FlowCalculator.CalculationResult.SpanTooSmall:
                    errorMessageText = arg.Dictionary.Text("userA_sId_794");
                    break;
                case Tank.FlowCalculator.CalculationResult.SupresionHeightTooLow:
                case Tank.FlowCalculator.CalculationResult.SupresionHeightTooHigh:
                    UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
                    string unit = units.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                    // The tail states the allowed range for the suppression height: from 0 up to
                    // below the span, both followed by the device unit. Example: span S and unit U
                    // give "0U <text> <SU".
                    errorMessageTail =  "0" + unit + " "  + arg.Dictionary.Text("2073") + " ";   //  0 ... hPoint
                    errorMessageTail = errorMessageTail + "<" + GetFormatedValue(heightMaximum, numberFormat) + unit;               //  < HH max
                    
                    errorMessageText = arg.Dictionary.Text("userA_sId_796", arg.Dictionary.Text("userA_sId_786"), errorMessageTail );
                    break;
            }

            if (errorMessageText == "")
            {

                InstanceVariableArray linTabXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray linTabYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                // As in the flume path, exactly 32 points are copied, so both result arrays and
                // both instance arrays need at least 32 entries.
                for (int i = 0; i <= 31; i++)
                {
                    linTabXArray.Variables[i].ValueDbl = xArray[i];
                    linTabYArray.Variables[i].ValueDbl = yArray[i];
                }
                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

                
                UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
                int unit = units.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                int linAssistFlowFormulaUnit = 28;

                // Device units 45, 48 and 49 give flow unit code 28 and a span converted to code
                // 45; 44 and 47 give 26 and a span in code 44. Any other unit keeps 28 and leaves
                // the span as read. The table above was computed before this conversion.
                switch (unit)
                {
                    case 45:
                    case 48:
                    case 49:
                        linAssistFlowFormulaUnit = 28;
                        heightMaximum = units.ConvertUnit(heightMaximum, unit, 45);
                        break;
                    case 44:
                    case 47:
                        linAssistFlowFormulaUnit = 26;
                        heightMaximum = units.ConvertUnit(heightMaximum, unit, 44);
                        break;
                }

                // The chosen flow unit code is written straight into the assistant variable
                // through ValueInt, not through SetOfflineValue.
                arg.Variables.GetVariable("LinAssist_Flow_FormulaFlowUnit").ValueInt = linAssistFlowFormulaUnit;

                // flowValue is the formula's flow at the span as converted above, and it becomes
                // the upper scaling value.
                double flowValue = flowCalc.FlowValue(heightMaximum);
                if (IsPa(arg))
                {
                    arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);
                    arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
                    arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineValue(flowValue);
                    arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineValue(0);
                    arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(UnitList.GetUnitCodeFromHart(linAssistFlowFormulaUnit, arg.Context.TypeData.UnitTableSelection));
                }
                else
                {
                    arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue(flowValue);
                    arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(0);
                    arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
                    arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(UnitList.GetUnitCodeFromHart(linAssistFlowFormulaUnit, arg.Context.TypeData.UnitTableSelection));
                }

                return true;
            }
            else
            {
                // On failure nothing is written except OutParameter, which carries the message to
                // the caller.
                arg.OutParameter = errorMessageText;
                return false;
            }            
        }

        /// <summary>
        /// Funktion zum Einstellen der der minimalen Durchflüsshöhe und der Durchflussformel.
        /// </summary>
        [DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]        
        [UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_IscoFlumeTypeList,DeviceUnits_PhysicalValueUnit,LinAssist_Flow_IscoMinHeight,LinAssist_Flow_IscoFormula")]
        [UsedFunctions("")]
        public void FlowIscoSetFlumeDetails(DtmMethodArgument arg)
        {           

            // Fills the selected flume's minimum height and formula text into assistant variables;
            // it returns without changes when no flume list is available.
            Tank.FlowChannelList flowChannelList = arg.Context.IscoParshalFlumes?.GetData() as Tank.FlowChannelList;
            if (flowChannelList == null)
                return;

            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            // The list unit is selected before a flume is read, in the same order as in
            // PostPageLinAssistFlowIsco.
            flowChannelList.SelectUnit((Tank.FlowUnit)units.GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt));
            int flumeType = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;

            int selectedUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            Tank.FlowUnit linAssistFlowUnit = (Tank.FlowUnit)units.GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
            // MinHeight is converted into the device unit from code 45 for CMpH and LpS and from
            // 44 otherwise. This mirrors the span conversion in PostPageLinAssistFlowIsco in the
            // opposite direction.
            double minimumHeight = flowChannelList.Flumes[flumeType].MinHeight;
            if (linAssistFlowUnit == Tank.FlowUnit.CMpH || linAssistFlowUnit == Tank.FlowUnit.LpS)
            {
                minimumHeight = units.ConvertUnit(minimumHeight, 45, selectedUnit); 
            }
            else
            {
                minimumHeight = units.ConvertUnit(minimumHeight, 44, selectedUnit);
            }

            arg.Variables.GetVariable("LinAssist_Flow_IscoMinHeight").ValueDbl = minimumHeight;            
            arg.Variables.GetVariable("LinAssist_Flow_IscoFormula").ValueStr = flowChannelList.Flumes[flumeType].Formula;
        }

    
        /// <summary>
        /// Maps a dimension error code to a dictionary text. Limits placed into the texts are in
        /// unit code 45 and are turned back into the user's unit by dividing by unitFactor: with
        /// unitFactor 0.001, the 0.1 limit becomes 100 and prints as "100.00" followed by a space
        /// and the unit. NoError gives an empty string.
        /// </summary>
        [DtmFunction("")]        
        [UsedVariables("")]
        [UsedFunctions("")]
        private string ShowParameterErrorMessage(DtmMethodArgument arg, FlowLinearisation.DimensionErrorCode res, int flumeType, float unitFactor, string unit)
        {
            string errorTextID = "";
            string returnValue = "";

            unit = " " + unit;
            // A unitFactor of 0 makes this float division yield Infinity rather than throw.
            float invUnitFactor = 1.0f / unitFactor;
            switch (res)
            {
                case FlowLinearisation.DimensionErrorCode.NoError: break;

                case FlowLinearisation.DimensionErrorCode.ApproachWidthTooBig:
                    errorTextID = "UserB_sId_160304_150417";
                    // The approach width upper limit is 1 in code 45, so only the inverse factor
                    // itself is printed.
                    returnValue = arg.Dictionary.Text(errorTextID, (invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.ApproachWidthTooLow:
                    errorTextID = "UserB_sId_160304_150442";
                    returnValue = arg.Dictionary.Text(errorTextID, (0.1f * invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.ApproachWidthZeroOrNegativ:
                    errorTextID = "UserB_sId_160304_150510";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.AreaIsZeroOrNagativ:
                    errorTextID = "UserB_sId_160304_150527";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.AreaTooLow:
                    errorTextID = "UserB_sId_160304_150712";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.BoundaryDistanceToLowFlumes:
                    errorTextID = "UserB_sId_160304_150733";
                    returnValue = arg.Dictionary.Text(errorTextID, (0.1f * invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.BoundaryDistanceToLowWeirs:
                    errorTextID = "UserB_sId_160304_150752";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestHeightToSmall:
                    errorTextID = "UserB_sId_160304_150813";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.FlumeDimensionProblem1:
                case FlowLinearisation.DimensionErrorCode.FlumeDimensionProblem2:
                    errorTextID = "27137";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow:
                    errorTextID = "UserB_sId_160304_150854";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow1:
                    errorTextID = "UserB_sId_160304_150920";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow2:
                    errorTextID = "UserB_sId_160304_150938";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow3:
                    errorTextID = "UserB_sId_160304_151000";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow4:
                    errorTextID = "UserB_sId_160304_151042";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow5:
                    errorTextID = "UserB_sId_160304_151059";
                    returnValue = arg.Dictionary.Text(errorTextID, (0.15f * invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow6:
                    errorTextID = "UserB_sId_160304_151126";
                    // This text takes two limits, 0.1 and 0.06, each converted with the same
                    // inverse factor and unit.
                    returnValue = arg.Dictionary.Text(errorTextID, (0.1f * invUnitFactor).ToString("0.00") + unit, (0.06f * invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow7:
                    errorTextID = "UserB_sId_160304_151145";
                    returnValue = arg.Dictionary.Text(errorTextID, (0.2f * invUnitFactor).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightZero:
                    errorTextID = "UserB_sId_160304_151210";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                case FlowLinearisation.DimensionErrorCode.ThroatLengthToSmall:
                    errorTextID = "UserA_sId_160502_094856";
                    returnValue = arg.Dictionary.Text(errorTextID);
                    break;
                default:
                    // Codes without a text here return the enum member's name as the message.
                    return res.ToString();
            }

            return returnValue;
        }



        /// <summary>
        /// Funktion die beim Verlassen der Seite "Modus" (Pegelmessung oder Gerinnemessung?) ausgeführt wird.
        /// </summary>
        [DtmFunction("")]          
        [UsedVariables("LinAssist_Gauge_Mode,LinAssist_EmptyDistance,LinAssist_SocketCorrection,DeviceUnits_PhysicalValueUnit,LinAssist_FadingOutH1,LinAssist_FadingOutH2")]
        [UsedFunctions("")]
        public override bool PostPageLinAssistGaugeMode(DtmMethodArgument arg)
        {
            // For gauge mode 0 the table is reset and the empty distance and socket correction get
            // fixed values. In every mode the vessel type unit follows the device unit and both
            // fading-out heights are cleared. The method always returns true.
            InstanceVariableArray tabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            InstanceVariableArray tabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            // Mode 0 writes point 0 as (0, 0), point 1 as (100, 0) and points 2 to 31 as (100,
            // 100), so both arrays need 32 entries.
            if (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0)
            {
                // für 0 ... 100%
                tabX.Variables[0].ValueDbl = 0.0f;
                tabY.Variables[0].ValueDbl = 0.0f;
                tabX.Variables[1].ValueDbl = 100.0f;
                tabY.Variables[1].ValueDbl = 0.0f;
                for (int i = 2; i <= 31; i++)
                {
                    tabX.Variables[i].ValueDbl = 100.0f;
                    tabY.Variables[i].ValueDbl = 100.0f;
                }

                arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = 10.0f;
                arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0.0f;
            }
            // These writes run for any mode, after the mode 0 branch.
            arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = 0.0f;
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = 0.0f;
            
            return true;
        }

        /// <summary>
        /// Singalisiert den auszuwählenden Linearisierungstyp für die Durchflussmessung
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>der Linearizationstype für Durchfluss</returns>
        [DtmFunction("Linearisierungstyp für die Durchflussmessung")]        
        [UsedVariables("LinarizationCurve_CurveType, LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public string GetFlowType(DtmMethodArgument arg)
        {   
            // Returns a page code as a string. It starts as "5", curve types 6 and 8 set "6" and
            // "8", and type 9 keeps "5". In assistant mode with channel group 1 or 2, the open
            // channel type can override it. Example: curve type 6, assistant mode, group 2 and
            // channel 242 give "7".
            string assist_gauge_mode = "5";
            InstanceVariable linCurveVar = arg.Variables.GetVariable("LinarizationCurve_CurveType");
            // A missing curve type variable leaves the default "5" for the assistant check below.
            if (linCurveVar != null)
            {
                switch (linCurveVar.ValueInt)
                {
                    case 0: // Straight Line
                        break;
                    case 1: // Polygon Chain
                        break;
                    case 2: // Characteristic Curve
                        break;
                    case 3: // Characteristic Curve
                        break;
                    case 5: // Table Mode
                        break;
                    case 6: // Square Mode
                        assist_gauge_mode = "6";
                        break;
                    case 7: // Quadratic Root Mode
                        break;
                    case 8:
                        assist_gauge_mode = "8";
                        break;
                    case 9: // open channel and weir
                        assist_gauge_mode = "5";
                        break;
                    case 10: // Free Trapeze
                        break;
                }

            }

            if (arg.AssistantMode)
            {
                InstanceVariable linAssistOpenChannnelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");
                InstanceVariable linAssistFlowOpenChannelTypeGroup = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup");
                // Groups other than 1 and 2 keep the curve-based result.
                if (linAssistFlowOpenChannelTypeGroup.ValueInt == 1 || linAssistFlowOpenChannelTypeGroup.ValueInt == 2)
                {
                    switch (linAssistOpenChannnelType.ValueInt)
                    {
                        case 3:
                        case 5:
                        case 9: //  'Direktansicht'
                        case 10:
                        case 11:
                        case 241:
                            assist_gauge_mode = "5";
                            break;
                        case 245:
                            assist_gauge_mode = "245";
                            break;
                        case 246:
                            assist_gauge_mode = "246";
                            break;
                        case 6:
                            assist_gauge_mode = "6";
                            break;
                        case 242:
                            assist_gauge_mode = "7";
                            break;
                        case 8:
                        case 244:
                            assist_gauge_mode = "8";
                            break;
                        case 243:
                            assist_gauge_mode = "9";
                            break;
                        // Channel types 4 and 7, and any type not listed, keep the value from the
                        // curve type.
                        case 4:
                            break;
                        case 7:
                            break;
                    }
                }
            }
            
            return assist_gauge_mode;
        }

        /// <summary>
        /// Accepts every input: it always returns true without reading arg.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsDistanceUnit")]     
        public bool ValidationLinAssistCalcAdjustmentUnit(DtmMethodArgument arg)
        {
            return true;
        }
    }
}
