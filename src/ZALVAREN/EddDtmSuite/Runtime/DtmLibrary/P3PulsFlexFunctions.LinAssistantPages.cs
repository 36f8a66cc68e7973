/*
 * Handles leaving the pages of a setup assistant that configures open-channel flow measurement,
 * and supplies fixed device parameter names to the base class. Two page handlers build a
 * linearisation table into LinTabX/LinTabY and write an output scaling span. One works from the
 * channel geometry of a flume or weir, the other from a factor and exponent passed to
 * FlowCalculator. A third handler copies the user's scale settings into the HART or Profibus
 * scaling variables. All handlers read and write arg.Variables and mark every changed variable
 * with SetOfflineChanged. The bool handlers return false and put a localized message in
 * arg.OutParameter to reject the page, and in that case they write nothing.
 */
using System;
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        #region PostPageSetupAssistantLinearisation odg tank
        #region PostPageSetupAssistantLinMcert

        /// <summary>
        /// Converts the geometry entered for the selected open-channel type into a linearisation
        /// table, then sets the output span to the discharge at full height. It returns false with
        /// a message when the geometry object fails to initialise, when table calculation throws,
        /// or when the dimension check reports an error. It returns true otherwise. If the channel
        /// type matches none of the cases, no variable is changed and the result is still true.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("FlowOpenChannelType,DeviceUnit,AdjustMinPhysical,AdjustMaxPhysical,AdjustMinPercent,AdjustMaxPercent," +
                    "FlowMcertApproachWidth,FlowMcertCrestHeight,FlowMcertCrestLength,FlowMcertCrestWidth,FlowMcertHumpHeight," +
                    "FlowMcertNotchAngle,FlowMcertSlope,FlowMcertThroatLength,FlowMcertThroatWidth,LinTabX,LinTabY,MaxScaledValue," +
                    "MinScaledValue,ScalingUnitGroupSel,ScalingUnitSel,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("ShowParameterErrorMessage,IsHart")]
        public bool PostPageSetupAssistantLinMcert(DtmMethodArgument arg)
        {
            // Konstanten zur Berechnung
            float fltMinHeight = 0;
            // The range starts in the device level unit and is then converted to unit 45, so it
            // matches the converted dimensions. fltMinHeight stays 0, so every table starts at
            // zero height.
            float fltMaxHeight;
            // Holds the length of one level unit expressed in unit 45. Every length dimension
            // below is multiplied by it.
            float fltDbl2Lvl;
            // C# requires ref arguments to be definitely assigned, which is why these start at
            // zero. The normalised results come back through these refs.
            double dblHighPercent = 0;
            double dblLowPercent = 0;
            // An empty string means no message has been built yet. The catch around the table
            // calculation substitutes its own text only while this is still empty.
            string sErrMsg = "";


            // Get the operation mode
            int nFlowOpenChannelType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
            // DeviceUnit is the source unit for both conversions. Its unit text also appears in
            // the dimension error message.
            int nLevelUnit = arg.Variables.GetVariable("DeviceUnit").ValueInt;

            // Calc the max height
            DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMinPercent").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl,
                                                ref dblHighPercent,
                                                ref dblLowPercent);

            // The difference is used as the maximum height. For example, a high value of 5.0 and a
            // low value of 1.0 give a height of 4.0.
            fltMaxHeight = (float)(dblHighPercent - dblLowPercent);

            // Now do the conversion
            UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Convert from m to the actual 
            fltDbl2Lvl = (float)ul.ConvertUnit(1.0, nLevelUnit, 45);
            // The height gets the same conversion as the dimensions. With a length factor of
            // 0.001, a range of 4000 becomes 4 and an approach width of 800 becomes 0.8, so height
            // and geometry share one unit.
            fltMaxHeight = (float)ul.ConvertUnit(fltMaxHeight, nLevelUnit, 45);

            // Object to store the error
            FlowLinearisation.DimensionErrorCode errorCode;

            // This stays null for channel types outside 241–246. The null check below then skips
            // all work and returns true.
            FlowLinearisation.FlowLinearisationInterface flowLin = null;

            // Apply the dimensions

            double dblFlowMcertApproachWidth = arg.Variables.GetVariable("FlowMcertApproachWidth").ValueDbl * fltDbl2Lvl;
            double dblFlowMcertCrestHeight = arg.Variables.GetVariable("FlowMcertCrestHeight").ValueDbl * fltDbl2Lvl;
            double dblFlowMcertCrestLength = arg.Variables.GetVariable("FlowMcertCrestLength").ValueDbl * fltDbl2Lvl;
            double dblFlowMcertCrestWidth = arg.Variables.GetVariable("FlowMcertCrestWidth").ValueDbl * fltDbl2Lvl;
            double dblFlowMcertHumpHeight = arg.Variables.GetVariable("FlowMcertHumpHeight").ValueDbl * fltDbl2Lvl;
            // The notch angle and the slope are read unscaled, because an angle and a slope are
            // not lengths.
            double dblFlowMcertNotchAngle = arg.Variables.GetVariable("FlowMcertNotchAngle").ValueDbl;
            double dblFlowMcertSlope = arg.Variables.GetVariable("FlowMcertSlope").ValueDbl;
            double dblFlowMcertThroatLength = arg.Variables.GetVariable("FlowMcertThroatLength").ValueDbl * fltDbl2Lvl;
            double dblFlowMcertThroatWidth = arg.Variables.GetVariable("FlowMcertThroatWidth").ValueDbl * fltDbl2Lvl;

            // Each case builds one geometry class from only the dimensions that shape needs, plus
            // the same minimum and maximum height. All arguments are doubles, so swapping two of
            // them compiles and silently produces a different table.
            switch (nFlowOpenChannelType)
            {
                case 241:	// Flume, Rechteckgerinne
                    {
                        // The rectangular flume takes approach width, throat width, hump height
                        // and throat length, in that order.
                        flowLin = new FlowLinearisation.Flume.RectangularFlume(dblFlowMcertApproachWidth,
                                                                              dblFlowMcertThroatWidth,
                                                                              dblFlowMcertHumpHeight,
                                                                              dblFlowMcertThroatLength,
                                                                                      fltMinHeight,
                                                                                      fltMaxHeight);
                        break;
                    }

                case 242:	// Flume, Trapezoid
                    {
                        // The trapezoidal flume takes the unscaled slope first, followed by the
                        // same four lengths as the rectangular flume.
                        flowLin = new FlowLinearisation.Flume.TrapezoidalFlume(dblFlowMcertSlope,
                                                                              dblFlowMcertApproachWidth,
                                                                              dblFlowMcertThroatWidth,
                                                                              dblFlowMcertHumpHeight,
                                                                              dblFlowMcertThroatLength,
                                                                                      fltMinHeight,
                                                                                      fltMaxHeight);

                        break;
                    }
                case 243:	// Flume, U-gerinne
                    {
                        // The U-shaped flume takes the same four lengths in the same order as the
                        // rectangular flume.
                        flowLin = new FlowLinearisation.Flume.UShapedFlume(dblFlowMcertApproachWidth,
                                                                          dblFlowMcertThroatWidth,
                                                                          dblFlowMcertHumpHeight,
                                                                          dblFlowMcertThroatLength,
                                                                                  fltMinHeight,
                                                                                  fltMaxHeight);
                        break;
                    }

                case 244:	// Weir, Dreiecksüberlauf
                    {
                        // The triangular notch weir needs only the angle. The level conversion
                        // therefore affects only its height range, not its geometry.
                        flowLin = new FlowLinearisation.Weir.TriangularNotchThinPlateWeir(dblFlowMcertNotchAngle,
                                                                                                fltMinHeight,
                                                                                                fltMaxHeight
                                                                                                );
                        break;
                    }

                case 245:	// Weir, Düppelstauwehr, Messwehr mit Rechteckausschnitt
                    {
                        // The thin-plate rectangular weir uses approach width, crest width and
                        // crest height.
                        flowLin = new FlowLinearisation.Weir.RectangularThinPlateWeir(dblFlowMcertApproachWidth,
                                                                                                dblFlowMcertCrestWidth,
                                                                                                dblFlowMcertCrestHeight,
                                                                                                fltMinHeight,
                                                                                                fltMaxHeight);
                        break;
                    }

                case 246:
                    {// Weir, Venturi Schacht Regen-Klärüberlauf, Broad-Crested Weir

                        // The broad-crested weir takes crest height, crest length and crest width.
                        // This order differs from the thin-plate weir above.
                        flowLin = new FlowLinearisation.Weir.RectangularBroadCrestedWeir(
                                        dblFlowMcertCrestHeight,
                                        dblFlowMcertCrestLength,
                                        dblFlowMcertCrestWidth,
                                                fltMinHeight,
                                                fltMaxHeight);

                        break;
                    }
            } // switch 

            if (flowLin != null)
            {
                // Init runs before the dimension check and the table calculation. Any exception it
                // throws ends the method with a generic text and false, before any variable is
                // written.
                try
                {
                    flowLin.Init();
                }
                catch
                {
                    sErrMsg = arg.Dictionary.Text("Author_sId_160415_144500");
                    arg.OutParameter = sErrMsg;
                    return false;
                }

                try
                {
                    // The check has its own try block, so an exception thrown inside it produces
                    // the same generic text as an Init failure.
                    errorCode = flowLin.CheckFlumeDimensions();
                }
                catch
                {
                    sErrMsg = arg.Dictionary.Text("Author_sId_160415_144500");
                    arg.OutParameter = sErrMsg;
                    return false;
                }

                // The literal 0 converts to any enum, so this tests for the zero-valued error
                // code. The message built here reaches the caller only if CalcLinearisationTable
                // then throws. Otherwise it is replaced by a different text.
                if (errorCode != 0)
                {
                    sErrMsg = ShowParameterErrorMessage(arg, errorCode, nFlowOpenChannelType, fltDbl2Lvl, ul.Unit(nLevelUnit));
                }

                float[,] flowData;
                try
                {
                    // The table is calculated even when the dimension check failed. A throw here
                    // can then report the more specific dimension message.
                    flowData = flowLin.CalcLinearisationTable();
                }
                catch
                {
                    // A dimension message from above takes precedence over the general
                    // calculation-failure text.
                    if (sErrMsg == "")
                    {
                        sErrMsg = arg.Dictionary.Text("Author_sId_170323_140142");
                    }
                    arg.OutParameter = sErrMsg;
                    return false;
                }

                // Even after a successful calculation, a non-zero dimension code rejects the page,
                // and the table is not stored.
                if (errorCode != 0)
                {
                    sErrMsg = arg.Dictionary.Text("Author_sId_170425_160447");
                    arg.OutParameter = sErrMsg;
                    return false;
                }

                // Write this to the dictionary
                InstanceVariableArray v1 = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray v2 = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                // flowData has two columns, and Length counts every element, so Length/2 is the
                // row count. For example, 32 rows give a Length of 64, and i runs from 0 to 31.
                // Column 0 fills LinTabX and column 1 fills LinTabY. Both arrays must hold at
                // least that many entries, or the indexer fails.
                for (int i = 0; i < (flowData.Length / 2); i++)
                {
                    v1.Variables[i].ValueDbl = flowData[i, 0];
                    v2.Variables[i].ValueDbl = flowData[i, 1];

                }
                // The arrays are marked as a whole, after every element has been written.
                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

                //	--
                //	-- Write the end-scaling
                //	--
                // Calc the end value
                float fltSpan = (float)flowLin.GetDischargeValueForHeight((double)fltMaxHeight);

                // This start value is overwritten by both branches below. The span from
                // GetDischargeValueForHeight is treated as being in unit 28 by the conversion that
                // follows.
                int nScaleUnit = 28; // was l/s

                // HART reads its unit code directly. Profibus maps its PA unit code to a HART
                // code, so the comparison below always works with HART codes.
                if (IsHart(arg))
                    nScaleUnit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                else
                    nScaleUnit = ul.GetHartUnit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);

                // Suppose the span is 12.5 in unit 28. If the selected unit belongs to the same
                // class, the span is converted into it. Otherwise the unit falls back to 28 and
                // 12.5 is kept, so the value and unit written below always match.
                if (nScaleUnit != 28)
                {
                    if (UnitConversionTable.IsSameClass(28, nScaleUnit))
                        fltSpan = (float)ul.ConvertUnit((double)fltSpan, 28, nScaleUnit);
                    else
                        // to l/s when different unit class
                        nScaleUnit = 28;
                }

                //#ERR162510: Add to WLS61-3 no write to scale factors
                if (!IsWLS61(arg.Context.DeviceTypeId))
                {
                    // The lower end is written as 0 because the table starts at height 0.
                    if (IsHart(arg))
                    {
                        // Hart
                        arg.Variables.GetVariable("MaxScaledValue").ValueDbl = fltSpan;
                        arg.Variables.GetVariable("MinScaledValue").ValueDbl = 0;
                        // #ERR617633: Never overwrite NK, because defaults are now set in the different setup variables
                        arg.Variables.GetVariable("ScalingUnitGroupSel").ValueDbl = 5;

                        // The unit is an integer code, while the group selection above is written
                        // through ValueDbl.
                        arg.Variables.GetVariable("ScalingUnitSel").ValueInt = nScaleUnit;

                        // mark visible scaling variables as changed => to be written to the device
                        arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitGroupSel").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                    }
                    else
                    {
                        // Profibus
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = fltSpan;
                        // The Profibus branch writes the same span and zero lower end into the
                        // function block's output scale.
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = 0;

                        // This maps the HART code back to a PA code for the current unit table,
                        // the reverse of the GetHartUnit mapping used above.
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = UnitList.GetUnitCodeFromHart(nScaleUnit, arg.Context.TypeData.UnitTableSelection);

                        // mark visible scaling variables as changed => to be written to the device
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }
                // Returns true after the table has been written, whether or not scaling was
                // written for this device type.
                return true;
            }
            // Reached only when no channel case matched. Nothing has been written.
            return true;
        }
        #endregion

        #region PostPageSetupAssistantLinFormula odg tank
        /// <summary>
        /// Builds the linearisation table with a FlowCalculator created from the factor and
        /// exponent variables. The calculation runs over the adjustment range and takes a minimum
        /// flow height. Each CalculationResult is mapped to a localized message. On success, 32
        /// table points and the output span are written and true is returned. On failure, only
        /// arg.OutParameter is set.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("FlowIscoFlumeTypeList,AdjustMinPhysical,AdjustMaxPhysical,AdjustMinPercent,AdjustMaxPercent," +
                    "FlowLinFormulaFactorK,FlowLinFormulaExponentExp,FlowLinFormulaMinFlowHeight," +
                    "LinTabX,LinTabY,MaxScaledValue,MinScaledValue,ScalingUnitGroupSel,ScalingUnitSel,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("IsHart")]
        public bool PostPageSetupAssistantLinFormula(DtmMethodArgument arg)
        {
            #region variables
            // The range stays in the units the adjustment values carry. Unlike the geometry path,
            // no UnitList conversion is applied here.
            double dblRange;

            double dblHighPercent = 0, dblLowPercent = 0;
            double span;
            double low0100;

            double[] x;
            double[] y;

            // This result selects the message in the switch below and decides whether anything is
            // written.
            FlowCalculator.CalculationResult res;

            // Get the operation mode
            int nFlowOpenChannelType = arg.Variables.GetVariable("FlowIscoFlumeTypeList").ValueInt;
            #endregion

            #region calc helper values
            // Calc the max height
            DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMinPercent").ValueDbl,
                                                arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl,
                                                ref dblHighPercent,
                                                ref dblLowPercent);
            // The full range is passed to CalcLinTable as the maximum height and later to
            // FlowValue for the span.
            dblRange = dblHighPercent - dblLowPercent;
            #endregion

            #region calc lin table and analog scaling
            FlowCalculator calc = new FlowCalculator(arg.Variables.GetVariable("FlowLinFormulaFactorK").ValueDbl, arg.Variables.GetVariable("FlowLinFormulaExponentExp").ValueDbl);
            // CalcLinTable fills x and y through out parameters and reports problems in its return
            // value, not by throwing.
            res = calc.CalcLinTable(dblRange, arg.Variables.GetVariable("FlowLinFormulaMinFlowHeight").ValueDbl, out x, out y);

            string sErrMsg = "";
            string sErrVal = "";
            // Most failures format one template, author_sId_796, with a parameter name text and a
            // text for the permitted values.
            switch (res)
            {
                case FlowCalculator.CalculationResult.Ok:
                    sErrMsg = "";
                    break;
                case FlowCalculator.CalculationResult.ExpTooSmall:
                    sErrVal = ">0";
                    sErrMsg = arg.Dictionary.Text("author_sId_796", arg.Dictionary.Text("author_sId_789"), sErrVal);
                    break;
                case FlowCalculator.CalculationResult.H100TooSmall:
                    sErrVal = ">0";
                    // For this result, the parameter name argument is an empty string, so only the
                    // permitted-values text is filled in.
                    sErrMsg = arg.Dictionary.Text("author_sId_796", "", sErrVal);
                    break;
                case FlowCalculator.CalculationResult.KTooSmall:
                    sErrVal = ">0";
                    sErrMsg = arg.Dictionary.Text("author_sId_796", arg.Dictionary.Text("author_sId_788"), sErrVal);
                    break;
                case FlowCalculator.CalculationResult.SpanTooSmall:
                    // A span that is too small uses its own text with no arguments.
                    sErrMsg = arg.Dictionary.Text("author_sId_794");
                    break;
                // Both suppression-height results share one message that states the permitted
                // interval.
                case FlowCalculator.CalculationResult.SupresionHeightTooLow:
                case FlowCalculator.CalculationResult.SupresionHeightTooHigh:
                    {
                        // UnitList and the unit text are built only for this message.
                        UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
                        var sUnit = ul.Unit(arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt);
                        sErrVal = "0" + sUnit + " " + arg.Dictionary.Text("2073") + " ";
                        // With a range of 2.5 and a unit text U, this reads "0U", the dictionary
                        // text, then "<2.5U". ToString uses the current culture, so the decimal
                        // separator follows it.
                        sErrVal = sErrVal + "<" + (dblRange.ToString() + sUnit);
                        sErrMsg = arg.Dictionary.Text("author_sId_796", arg.Dictionary.Text("author_sId_786"), sErrVal);
                    }
                    break;
            }

            // Any result not listed in the switch leaves the message empty and is handled like Ok.
            if (sErrMsg == "")
            {

                // Write this to the dictionary
                InstanceVariableArray v1 = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                InstanceVariableArray v2 = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                // Exactly 32 points, indices 0 to 31, are copied. Both x and y must hold at least
                // 32 values, and both table arrays must have 32 elements.
                for (int i = 0; i <= 31; i++)
                {
                    v1.Variables[i].ValueDbl = x[i];
                    v2.Variables[i].ValueDbl = y[i];
                }
                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

                // Span errechenen Diagnostik...
                span = calc.FlowValue(dblRange);
                // The span is the flow that FlowValue returns for the full range. The lower end of
                // the scaling is fixed at 0.
                low0100 = 0.0;

                //#ERR162510: Add to WLS61-3 no write to scale factors
                if (!IsWLS61(arg.Context.DeviceTypeId))
                {
                    // HART takes its scaling unit directly from FlowLinFormulaFlowUnit.
                    if (IsHart(arg))
                    {
                        arg.Variables.GetVariable("MaxScaledValue").ValueDbl = span;
                        arg.Variables.GetVariable("MinScaledValue").ValueDbl = low0100;

                        arg.Variables.GetVariable("ScalingUnitGroupSel").ValueDbl = 5;
                        arg.Variables.GetVariable("ScalingUnitSel").ValueInt = arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt;

                        // mark visible scaling variables as changed => to be written to the device
                        arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitGroupSel").SetOfflineChanged();
                        arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                    }
                    else
                    {
                        // The Profibus branch writes the same span and lower end into the function
                        // block's output scale.
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = span;
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = low0100;

                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = arg.Variables.GetVariable("FlowLinFormulaFlowUnit").ValueInt;

                        // mark visible scaling variables as changed => to be written to the device
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }
                return true;
            }
            else
            {
                // On any error, no table or scaling variable has been changed. The caller receives
                // only the message.
                arg.OutParameter = sErrMsg;
                return false;
            }
            #endregion
        }
        #endregion

        #region PostPageSetupAssistantLinScaling odg tank
        /// <summary>
        /// Copies the user's scale unit, format, maximum and minimum from the FlowScale variables
        /// into either the HART or the Profibus scaling set, with no checks or conversion. Because
        /// it returns void, this page handler cannot reject the page.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
        [UsedVariables("ScalingUnitSel,ScalingFormat,MaxScaledValue,MinScaledValue,PA_FB1_OutScale_UnitCode," +
        "PA_FB1_OutScale_DecPoint,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_LoScale,PA_FB1_LinType," +
            "PA_FB1_PVscale_LoScale,PA_FB1_PVscale_HiScale")]
        [UsedFunctions("IsHart")]
        public void PostPageSetupAssistantLinScaling(DtmMethodArgument arg)
        {
            // The HART branch writes to the four HART scaling variables and leaves every Profibus
            // variable unchanged.
            if (IsHart(arg))
            {
                // Hart
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
                arg.Variables.GetVariable("ScalingFormat").ValueInt = arg.Variables.GetVariable("FlowScaleFormat").ValueInt;
                arg.Variables.GetVariable("MaxScaledValue").ValueDbl = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
                arg.Variables.GetVariable("MinScaledValue").ValueDbl = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;

                // mark visible scaling variables as changed => to be written to the device
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
                arg.Variables.GetVariable("ScalingFormat").SetOfflineChanged();
                arg.Variables.GetVariable("MaxScaledValue").SetOfflineChanged();
                arg.Variables.GetVariable("MinScaledValue").SetOfflineChanged();
            }
            else
            {
                // Profibus
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
                // On Profibus, the scale format value is stored as the output scale's decimal
                // point.
                arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt = arg.Variables.GetVariable("FlowScaleFormat").ValueInt;
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;

                // mark visible scaling variables as changed => to be written to the device
                arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();

                // Linearisation type "linear"
                arg.Variables.GetVariable("PA_FB1_LinType").ValueInt = 0;

                // New Scale
                arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt = 0;
                // Together with the linearisation type, the PV scale is reset to 0..100 on every
                // call, whatever it held before. Both are written through ValueInt.
                arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt = 100;
                // mark visible scaling variables as changed => to be written to the device
                arg.Variables.GetVariable("PA_FB1_LinType").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").SetOfflineChanged();
                arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").SetOfflineChanged();
            }
        }
        #endregion

        #endregion
        #region P3PulsFlex Treiberversion 1.0.1.0

        /// <summary>
        /// From here on, each override returns a fixed variable name to the base class. A mismatch
        /// between a string and the actual variable name is not caught at compile time.
        /// </summary>
        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter()
        {
            return "GlobalChangeCounter";
        }

        /// <summary>
        /// The year through second getters name the parts of the global change timestamp, one
        /// variable each.
        /// </summary>
        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeYear()
        {
            return "GlobalChangeYear";
        }

        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMonth()
        {
            return "GlobalChangeMonth";
        }

        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeDay()
        {
            return "GlobalChangeDay";
        }

        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeHour()
        {
            return "GlobalChangeHour";
        }

        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMinute()
        {
            return "GlobalChangeMinute";
        }

        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeSecond()
        {
            return "GlobalChangeSecond";
        }

        /// <summary>
        /// The hardware version getter below returns a name with an HW_ prefix, so search by the
        /// returned string rather than by the method name.
        /// </summary>
        [DtmFunction("Parametername für Firmwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameFirmwareVersionAscii()
        {
            return "FirmwareVersionAscii";
        }

        [DtmFunction("Parametername für Hardwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameHwVersionAscii()
        {
            return "HW_VersionAscii";
        }

        /// <summary>
        /// Unlike its neighbours, this method has no GetParName prefix, but it follows the same
        /// pattern and returns a structured variable name.
        /// </summary>
        [DtmFunction("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ParamModifStorageStatus()
        {
            return "ParamModifStorageStatus_CurrentParameterModificationId";
        }

        /// <summary>
        /// Each of the three Profibus change-counter names ends in _Data.
        /// </summary>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1StRev()
        {
            return "ChangeCounterFB1_Data";
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB2StRev()
        {
            return "ChangeCounterFB2_Data";
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB3StRev()
        {
            return "ChangeCounterFB3_Data";
        }

        /// <summary>
        /// These FB1 names are the same variables that PostPageSetupAssistantLinScaling writes for
        /// the linear type and PV scale.
        /// </summary>
        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1ChannelData()
        {
            return "PA_FB1_Channel_Data";
        }

        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVscaleLoScale()
        {
            return "PA_FB1_PVscale_LoScale";
        }

        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVScaleHiScale()
        {
            return "PA_FB1_PVscale_HiScale";
        }

        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1LinType()
        {
            return "PA_FB1_LinType";
        }

        /// <summary>
        /// The configured and effective addresses are separate variables, for both Modbus and
        /// Levelmaster.
        /// </summary>
        [DtmFunction("Parametername für Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameModbusAddress()
        {
            return "ModbusDeviceAddresses_ModbusAddress";
        }

        [DtmFunction("Parametername für Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLevelmasterAddress()
        {
            return "ModbusDeviceAddresses_LevelmasterAddress";
        }

        [DtmFunction("Parametername für die gültige Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEffectiveModbusAddress()
        {
            return "ModbusInfo_EffectiveModbusAddress";
        }

        [DtmFunction("Parametername für die gültige Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameEffectiveLevelmasterAddress()
        {
            return "ModbusInfo_EffectiveLevelmasterAddress";
        }

        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex")]
        public override string GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
            // This is the only getter whose result depends on its argument: IsFlex(id) chooses
            // between two variable names.
            if (IsFlex(id))
                return "Level_ProportionalValueAndLinValues_Value2";
            return "LinPercent";
        }

        /// <summary>
        /// Each echo storage getter lists its returned name in UsedVariables as well.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_EventTrigger")]
        [UsedVariables("EchoStorage_EventTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageEventTrigger()
        {
            return "EchoStorage_EventTrigger";
        }

        [DtmFunction("Parametername für EchoStorage_RecordMode")]
        [UsedVariables("EchoStorage_RecordMode")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageRecordMode()
        {
            return "EchoStorage_RecordMode";
        }

        [DtmFunction("Parametername für EchoStorage_SampleTime_s")]
        [UsedVariables("EchoStorage_SampleTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageSampleTimes()
        {
            return "EchoStorage_SampleTime_s";
        }

        [DtmFunction("Parametername für EchoStorage_StopMemoryFull")]
        [UsedVariables("EchoStorage_StopMemoryFull")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopMemoryFull()
        {
            return "EchoStorage_StopMemoryFull";
        }

        [DtmFunction("Parametername für EchoStorage_TriggeredValue")]
        [UsedVariables("EchoStorage_TriggeredValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageTriggeredValue()
        {
            return "EchoStorage_TriggeredValue";
        }

        [DtmFunction("Parametername für EchoStorage_ValueDifference")]
        [UsedVariables("EchoStorage_ValueDifference")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageValueDifference()
        {
            return "EchoStorage_ValueDifference";
        }

        [DtmFunction("Parametername für EchoStorage_StartTrigger")]
        [UsedVariables("EchoStorage_StartTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTrigger()
        {
            return "EchoStorage_StartTrigger";
        }

        [DtmFunction("Parametername für EchoStorage_StopTrigger")]
        [UsedVariables("EchoStorage_StopTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTrigger()
        {
            return "EchoStorage_StopTrigger";
        }

        [DtmFunction("Parametername für EchoStorageStartTriggerCondition")]
        [UsedVariables("EchoStorage_StartTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerCondition()
        {
            return "EchoStorage_StartTriggerCondition";
        }

        [DtmFunction("Parametername für EchoStorage_StopTriggerCondition")]
        [UsedVariables("EchoStorage_StopTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerCondition()
        {
            return "EchoStorage_StopTriggerCondition";
        }

        [DtmFunction("Parametername für EchoStorageStartTriggerValue")]
        [UsedVariables("EchoStorage_StartTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerValue()
        {
            return "EchoStorage_StartTriggerValue";
        }

        [DtmFunction("Parametername für EchoStorageStopTriggerValue")]
        [UsedVariables("EchoStorage_StopTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerValue()
        {
            return "EchoStorage_StopTriggerValue";
        }

        [DtmFunction("Parametername für EchoStorage_ActivationStatus")]
        [UsedVariables("EchoStorage_ActivationStatus")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageActivationStatus()
        {
            return "EchoStorage_ActivationStatus";
        }

        [DtmFunction("Parametername für EchoStorage_FirstEchoCurveTime_s")]
        [UsedVariables("EchoStorage_FirstEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageFirstEchoCurveTimes()
        {
            return "EchoStorage_FirstEchoCurveTime_s";
        }

        [DtmFunction("Parametername für EchoStorage_LastEchoCurveTime_s")]
        [UsedVariables("EchoStorage_LastEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageLastEchoCurveTimes()
        {
            return "EchoStorage_LastEchoCurveTime_s";
        }

        [DtmFunction("Parametername für EchoStorage_NumberRecordedEchoCurve")]
        [UsedVariables("EchoStorage_NumberRecordedEchoCurve")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageNumberRecordedEchoCurve()
        {
            return "EchoStorage_NumberRecordedEchoCurve";
        }

        [DtmFunction("Parametername für EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedVariables("EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageComparisonEchoCurveTime_s()
        {
            return "EchoStorage_ComparisonEchoCurveTime_s";
        }

        /// <summary>
        /// The description says the name depends on the sensor type, but every trend getter returns
        /// a constant.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_ActivationStatus")]
        [UsedFunctions("")]
        public override string GetParNameTrendActivationStatus()
        {
            return "Trend_ActivationStatus";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_RecordFirstTime_s")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordFirstTimeS()
        {
            return "Trend_RecordFirstTime_s";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_RecordLastTime_s")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordLastTimeS()
        {
            return "Trend_RecordLastTime_s";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_MaxNumberRecordedDataSet")]
        [UsedFunctions("")]
        public override string GetParNameTrendMaxNumberRecordedDataSet()
        {
            return "Trend_MaxNumberRecordedDataSet";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_NumberRecordedDataSet")]
        [UsedFunctions("")]
        public override string GetParNameTrendNumberRecordedDataSet()
        {
            return "Trend_NumberRecordedDataSet";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_SampleTime_ms")]
        [UsedFunctions("")]
        public override string GetParNameTrendSampleTimeMs()
        {
            return "Trend_SampleTime_ms";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StartTrigger")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTrigger()
        {
            return "Trend_StartTrigger";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_RecordMode")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordMode()
        {
            return "Trend_RecordMode";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_ValueDifference")]
        [UsedFunctions("")]
        public override string GetParNameTrendValueDifference()
        {
            return "Trend_ValueDifference";
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_TriggeredValue")]
        [UsedFunctions("")]
        public override string GetParNameTrendTriggeredValue()
        {
            return "Trend_TriggeredValue";
        }

        /// <summary>
        /// This is the last trend name. Like the others, it takes no argument and does not depend
        /// on any device.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("Trend_StartTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTriggerValue()
        {
            return "Trend_StartTriggerValue";
        }
        #endregion
    }
}
