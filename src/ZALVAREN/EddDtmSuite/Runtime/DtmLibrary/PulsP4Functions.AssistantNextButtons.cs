/*
 * Supplies the setup and proof assistant logic and the simulation and clock helpers for one device
 * class, as members of a partial class. It maps medium and application codes to an arrow picture
 * code and works out the scaled 0 % and 100 % values. It copies assistant results into variables
 * and decides through many small predicates whether the assistant's Next button may be pressed. It
 * also loads assistant pictures, lists simulation parameter names per bus type, copies the PC
 * clock and time zone into offline variables, and keeps a Profinet mapping flag in step. Most
 * methods read or write named variables through arg.Variables, which is the shared state; several
 * predicates call visibility checks from elsewhere in the class and test only the variable of the
 * first field reported visible. The bus type, derived from arg.Context.DeviceTypeId via
 * ZalvarenSubDeviceId, selects the behaviour of the scaling method and of both name lists.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Diagnostics;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Maps the medium and application type codes to one of the picture codes "A1" to "A4".
        /// Medium type 0 selects the liquids table and any other value the solids table; codes not
        /// listed in a table fall through the switch and keep the "A1" default. Example: liquid
        /// type 2 gives "A3", liquid 8 gives "A4", solid 1 gives "A2", solid 7 gives "A1".
        /// </summary>
        [DtmFunctionAttribute("Anzeige der richtigen Pfeile am Abgleichbild")]
        [UsedVariables("Application_MediumType,Application_ApplicationTypeLiquids,Application_ApplicationTypeSolids")]
        [UsedFunctions("")]
        public string GetArrowTypeNo(DtmMethodArgument arg)
        {
            // Default that survives whenever the selected switch finds no matching case.
            string res = "A1";

            // Flüssigkeit
            if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0) 
            {
                // Several codes share one result through stacked case labels; each group ends in a
                // single assignment and break.
                switch (arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt)
                {
                    case 0: // Sonstige
                    case 1: // Kälte-Wärme-Medium
                    case 4: // Unruhige Oberfläche
                    case 5: // Schäumendes Medium
                    case 12: // Sole
                    case 13: // Kühlmittel
                        res = "A1"; 
                        break;

                    case 9: // Lösungsmittel
                    case 10: // Ätzmittel/Säuren
                    case 11: // Basen
                        res = "A2"; 
                        break;

                    case 2: // Abwasser
                        res = "A3"; 
                        break;

                    case 6: // Kondenswasser
                    case 7: // Feinwasser
                    case 8: // Deionisiertes Wasser
                        res = "A4"; 
                        break;

                    // Alle anderen -> A1
                }
            }
            // Feststoff
            else                
            {
                // The solids code is read only on this branch, so for solids the liquids code is
                // never consulted, and the reverse holds on the liquid branch.
                switch (arg.Variables.GetVariable("Application_ApplicationTypeSolids").ValueInt)
                {
                    case 0: // Sonstiges
                    case 4: // Pulver
                    case 5: // Kleine Teile
                        res = "A1"; 
                        break;

                    case 1: // Holzhackschnitzel
                        res = "A2"; 
                        break;

                    case 3: // Polymere
                        res = "A3"; 
                        break;

                    case 2: // Natron
                        res = "A4"; 
                        break;
                    
                    // Alle anderen -> A1
                }              
            }

            return res;
        }

        /// <summary>
        /// Returns the scaled values at 0 % and 100 % and the scaling unit through the ref
        /// parameters, and returns false when no scaling applies or a step throws.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("Level_Scaling_MaxScaledValue, Level_Scaling_MinScaledValue, Level_Scaling_ScalingUnit")] 
        [UsedFunctions("")]
        public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
        {
            // res stays true unless the catch runs; the ZalvarenSubDeviceId built just below sits
            // outside the try, so an exception from its constructor reaches the caller instead of
            // turning into false.
            bool res = true;

            // Über den DeviceType können Elektronikvariante und Projekttyp ermittelt werden
            ZalvarenSubDeviceId dt = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes mt = dt.MeasType;

            try
            {   
                ZalvarenSubDeviceId.BusTypes bt = dt.BusType;
                // For Profibus PA the method returns false at once, leaving percent0, percent100
                // and scalingUnit with whatever values the caller passed in.
                if (bt == ZalvarenSubDeviceId.BusTypes.pb) // Profibus PA -> Keine Skalierung
                {
                    return false;
                }

                double h, k, m;
                h = 0; // Anfang der Skala
                var maxPercent = 100; // Ende der Skala
                k = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
                m = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;

                // The two lines give the values at 0 % and 100 % on the straight line that takes k
                // at h percent and m at maxPercent; with h at 0 and maxPercent at 100 this reduces
                // to percent0 = k and percent100 = m. Example: k = 10, m = 110 gives percent0 = 10
                // − (100/100)·0 = 10 and percent100 = 10 + 100·100/100 = 110.
                percent0 = (k) - (m - k) / (maxPercent - h) * h;
                percent100 = percent0 + 100 * (m - k) / (maxPercent - h);
                // Read after both percent values are assigned, so if this read throws, the catch
                // returns false with percent0 and percent100 already overwritten.
                scalingUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
            }
            catch (Exception ex)
            {
                // The error goes only to the debug output under the category "PulsP4Functions";
                // the caller sees just the false result.
                Debug.WriteLine("Scaled0And100PercentValues Error: " + ex.Message, "PulsP4Functions");
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Copies the results of a completed assistant action from sr into device variables,
        /// choosing the variables by sr.Action. Nothing is written when sr.Success is false, and
        /// action names not listed are ignored; the method returns true in every case, so the
        /// return value does not tell the caller whether anything was stored.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ServiceCallbackSetupAssist( DtmMethodArgument arg, SetupAssistResult sr )
        {
            if (sr.Success)
            {
                switch(sr.Action)
                {
                    case "PageUploadSetupAssistSilFunctionalTest":
                        // The function test result is stored twice, once in the assistant's own
                        // variable and once in the SIL result record written below.
                        arg.Variables.GetVariable("SetupAssist_FunctionTestResult").SetOnlineValue(sr.FunctionTestResult);

                        arg.Variables.GetVariable("SilFunctionalTestResult_Result").SetOnlineValue(sr.FunctionTestResult);
                        arg.Variables.GetVariable("SilFunctionalTestResult_MaxAdjustment").SetOnlineValue(sr.FunctionTestMaxAdjustment);
                        arg.Variables.GetVariable("SilFunctionalTestResult_NumberOfRegions").SetOnlineValue(sr.FunctionTestNumberOfRegions);
                        arg.Variables.GetVariable("SilFunctionalTestResult_PredictionUpperAdjustmentValid").SetOnlineValue(sr.FunctionTestPredictionUpperAdjustmentValid);

                        // Exactly three regions are copied, each as a begin and an end value.
                        arg.Variables.GetVariable("SilFunctionalTestRegionResult1_Begin").SetOnlineValue(sr.FunctionTestRegion1Begin);
                        arg.Variables.GetVariable("SilFunctionalTestRegionResult1_End").SetOnlineValue(sr.FunctionTestRegion1End);

                        arg.Variables.GetVariable("SilFunctionalTestRegionResult2_Begin").SetOnlineValue(sr.FunctionTestRegion2Begin);
                        arg.Variables.GetVariable("SilFunctionalTestRegionResult2_End").SetOnlineValue(sr.FunctionTestRegion2End);

                        arg.Variables.GetVariable("SilFunctionalTestRegionResult3_Begin").SetOnlineValue(sr.FunctionTestRegion3Begin);
                        arg.Variables.GetVariable("SilFunctionalTestRegionResult3_End").SetOnlineValue(sr.FunctionTestRegion3End);

                        break;

                    // Start and stop share one body; the stored state comes from
                    // sr.SimulationActive, not from which of the two action names arrived.
                    case "SetupAssistMeasuringChainSimulationStart":                     
                    case "SetupAssistMeasuringChainSimulationStop":
                        {
                            arg.Variables.GetVariable("SetupAssist_SimulationActive").SetOnlineValue(sr.SimulationActive);
                        }
                        break;

                    case "VerificationSil":
                        {
                            // The lock state is kept in two places, as an int in the variable and
                            // as the typed value on the context's online info, and both are set
                            // from the same sr.State.
                            arg.Variables.GetVariable("ParameterizationState_State").SetOnlineValue((int)sr.State);
                            arg.Context.OnlineInfo.LockState = sr.State;
                            arg.Variables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").SetOnlineValue(sr.DeviceStatusAscii);

                            // The checksum and its timestamp are written together so that both
                            // describe the same last lock.
                            arg.Variables.GetVariable("ParameterModificationChecksumLastLock_Crc32Value").SetOnlineValue(sr.LastLockChecksum);
                            arg.Variables.GetVariable("ParameterModificationChecksumLastLock_TimeStamp").SetOnlineValue(sr.LastLockChecksumDate);
                        }
                        break;

                    case "ReadSetupCurves":
                        {
                            // Copies five curves: the variable names carry the suffixes "1" to "5"
                            // from i.ToString("0"), while the arrays are read at indices 0 to 4,
                            // so each of the four arrays in sr must hold at least five entries.
                            // Unlike the other cases, these values are assigned through ValueStr
                            // rather than SetOnlineValue.
                            for (int i = 1; i <= 5; ++i)
                            {
                                arg.Variables.GetVariable("SetupAssist_EchoCurve_" + i.ToString("0")).ValueStr                   = sr.SetupAssist_EchoCurve[i - 1];
                                arg.Variables.GetVariable("SetupAssist_EchoCurveAddData_" + i.ToString("0")).ValueStr        = sr.SetupAssist_EchoCurveAddData[i - 1];
                                arg.Variables.GetVariable("SetupAssist_EchoCurveTime_" + i.ToString("0")).ValueStr           = sr.SetupAssist_EchoCurveTime[i - 1];
                                arg.Variables.GetVariable("SetupAssist_EchoData_" + i.ToString("0")).ValueStr                = sr.SetupAssist_EchoData[i - 1];
                            }
                        }
                        break;

                }
            }


            return true;
        }

        /// <summary>
        /// Like the other Next-button predicates here, it treats a variable value above 0 as a
        /// completed check; 0 or a negative value keeps the button disabled.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_FalseSignalCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_FalseSignal(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt > 0;
        }
		
        /// <summary>
        /// Enables Next once the function test check variable is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_FunctionTestCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_FunctionTest(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt > 0;
        }

        /// <summary>
        /// Requires all four settings above 0; only when that holds and the sensor position field
        /// is visible must the sensor position also be above 0. Example: all four at 1 with the
        /// position hidden gives true even if the position is 0, while with the position visible
        /// and still 0 it gives false.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_BlockDistance,SetupAssist_EpsilonR,SetupAssist_VesselTop,SetupAssist_SpecialParamsChanged,SetupAssist_SensorPosition")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_Settings01(DtmMethodArgument arg)
        {
            bool ret = false;
			ret = arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt > 0 &&
				arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt > 0 &&
				arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt > 0 &&
                arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt > 0;

            // The && short-circuits, so the visibility check runs only when the first four values
            // already pass.
            if (ret &&
                SetupAssistSensorPositionVisible(arg)==true)
            { 
			    ret = arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt > 0;
            }

            return ret;
        }

        /// <summary>
        /// All three settings must be above 0; any one at 0 or below disables Next.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_AgitatorBlades,SetupAssist_Surface,SetupAssist_FoamDetection")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_Settings02(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt > 0 &&
				arg.Variables.GetVariable("SetupAssist_Surface").ValueInt > 0 &&
				arg.Variables.GetVariable("SetupAssist_FoamDetection").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once a function test mode above 0 is chosen.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_FunctionTestMode")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_Settings03(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once the measured values check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_MeasuredValuesCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_MeasuredValuesCheck(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once the measuring chain selection check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_ChainSelectionCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_MeasuringChainSelection(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once the measuring chain check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_MeasuringChainCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_MeasuringChain(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once a change value selection above 0 is made.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_ChangeValueSelection")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ChangeValueSelection(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt > 0;
        }

        /// <summary>
        /// Next is enabled by a switch point selection above 0 or, failing that, by a continue-test
        /// flag equal to exactly 1; other nonzero flag values do not count.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
		[UsedVariables("SetupAssist_SwitchPointSelection,SetupAssist_ContinueTestActive")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SwitchPointSelection(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt > 0 ||
				arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 1;
        }

        /// <summary>
        /// Tests only the first visible switch point field, checking below before above; if neither
        /// is visible nothing blocks Next and the result is true.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
		[UsedVariables("SetupAssist_SwitchPointBelowCheck,SetupAssist_SwitchPointAboveCheck")]
        [UsedFunctions("SetupAssistSwitchPointBelowVisible,SetupAssistSwitchPointAboveVisible")]
        public bool AssistantNextButtonEnabled_SwitchPointValue(DtmMethodArgument arg)
        {
            if (SetupAssistSwitchPointBelowVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt > 0;
            else if (SetupAssistSwitchPointAboveVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt > 0;

            return true;
        }

        /// <summary>
        /// Same rule as the switch point selection: a range selection above 0, or a SetupAssist
        /// continue-test flag of exactly 1.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("SetupAssist_RangeSelection")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_RangeSelection(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt > 0 ||
				arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 1;
        }

        /// <summary>
        /// Walks the five range fields from above the range down to below it and tests only the
        /// check variable of the first one reported visible; later fields are not examined even if
        /// they are also visible. With no field visible the result is true.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
		[UsedVariables("SetupAssist_AboveRangeCheck,SetupAssist_InRangeUpperCheck,SetupAssist_InRangeMiddleCheck,SetupAssist_InRangeLowerCheck,SetupAssist_BelowRangeCheck")]
        [UsedFunctions("SetupAssistAboveRangeVisible,SetupAssistInRangeUpperVisible,SetupAssistInRangeMiddleVisible,SetupAssistInRangeLowerVisible,SetupAssistBelowRangeVisible")]
        public bool AssistantNextButtonEnabled_RangeValueSelection(DtmMethodArgument arg)
        {
            if (SetupAssistAboveRangeVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt > 0;
            else if (SetupAssistInRangeUpperVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt > 0;
            else if (SetupAssistInRangeMiddleVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt > 0;
            else if (SetupAssistInRangeLowerVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt > 0;
            else if (SetupAssistBelowRangeVisible(arg))
                return arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt > 0;

            return true;
        }

        /// <summary>
        /// Same rule as the setup range selection, but both the selection and the continue-test
        /// flag are read from the ProofAssist variables.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_SilRangeSelection,ProofAssist_ContinueTestActive")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SilRangeSelection(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt > 0 ||
				arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 1;
        }

        /// <summary>
        /// Uses != 0 rather than &gt; 0, so a negative approval mode also enables Next.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_ApprovalMode")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistApprovalMode(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt != 0;
        }

        /// <summary>
        /// Enables Next once a proof assistant mode above 0 is chosen.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_Mode")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistMode(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("ProofAssist_Mode").ValueInt > 0;
        }

        /// <summary>
        /// Both the device state check and the output check must be above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_DeviceStateCheck,ProofAssist_OutputCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistDeviceState(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("ProofAssist_DeviceStateCheck").ValueInt > 0 &&
				arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt > 0;
        }		

        /// <summary>
        /// Enables Next once the restart check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_RestartCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistRestartCheck(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt > 0;
        }

        /// <summary>
        /// Checks only the first visible of the 0 %, 50 % and 100 % range fields, in that order;
        /// the result is true when none is visible.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_SilRangeCheck_0,ProofAssist_SilRangeCheck_50,ProofAssist_SilRangeCheck_100")]
		[UsedFunctions("ProofAssistSilRangeCheck0Visible,ProofAssistSilRangeCheck50Visible,ProofAssistSilRangeCheck100Visible")]
        public bool AssistantNextButtonEnabled_ProofAssistSilRangeValueCheck(DtmMethodArgument arg)
        {
            if (ProofAssistSilRangeCheck0Visible(arg))
                return arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt > 0;
            else if (ProofAssistSilRangeCheck50Visible(arg))
                return arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt > 0;
            else if (ProofAssistSilRangeCheck100Visible(arg))
                return arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt > 0;

            return true;
        }

        /// <summary>
        /// Enables Next once the SIL range limit check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_SilRangeLimitCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistSilRangeLimitCheck(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt > 0;
        }

        /// <summary>
        /// In mode 2 the limit signal check must be confirmed together with the simulation check;
        /// in any other mode the limit signal check alone decides. Example: mode 2 with
        /// LimitSignalCheck 1 and the simulation check at 0 gives false, while mode 1 with the same
        /// values gives true.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_Mode,ProofAssist_SimulationActive,ProofAssist_LimitSignalSimulationChecked,ProofAssist_LimitSignalCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistLimitSignalCheck(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2) // Funktionstest mit Grenzwert
				return arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt > 0 && 
					arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt > 0;
            else
                return arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt > 0;
        }

        /// <summary>
        /// Reads the same output check variable that the device state predicate also requires.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_OutputCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistProcessVariableCheck(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt > 0;
        }

        /// <summary>
        /// Enables Next once the continue-test check is above 0.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_ContinueTestCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistContinueTest(DtmMethodArgument arg)
        {
			return arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt > 0;
        }

        /// <summary>
        /// Next stays disabled while the temporary network code has the status validModified; any
        /// other status enables it.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("NetworkCodeTemp")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_NetworkCode(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("NetworkCodeTemp").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
        }


        /// <summary>
        /// Loads the picture whose path is held in ProofAssist_PictureInfo. The path is trimmed
        /// before the emptiness test, so a value of only spaces returns null instead of reaching
        /// the file system; exceptions from File.ReadAllBytes, such as for a missing file,
        /// propagate to the caller.
        /// </summary>
        public byte[] ProofAssist_GetPictureBytes(DtmMethodArgument arg)
        {
            string pictureFilePath = arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr.Trim();
            if (string.IsNullOrEmpty(pictureFilePath))
            {
                return null;
            }

            return File.ReadAllBytes(pictureFilePath);
        }

        /// <summary>
        /// Same steps as the proof assistant loader, but the path comes from
        /// SetupAssist_PictureInfo.
        /// </summary>
        public byte[] SetupAssist_GetPictureBytes(DtmMethodArgument arg)
        {
            string pictureFilePath = arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr.Trim();
            if (string.IsNullOrEmpty(pictureFilePath))
            {
                return null;
            }
            return File.ReadAllBytes(pictureFilePath);
        }
        
        /// <summary>
        /// Visible only while Simulation_Active equals exactly 1 and the selected measured value is
        /// one of the listed codes; codes outside the list, such as 10 or 12, hide the value.
        /// Example: active 1 with selection 11 gives true, with selection 10 false, and active 0
        /// gives false for any selection.
        /// </summary>
        [DtmFunctionAttribute("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName,GetParNameSimulationEnableValues")]
        public override bool GenericSimulationValueVisible(DtmMethodArgument arg)
        {
            int selectedParam = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            return (arg.Variables.GetVariable("Simulation_Active").ValueInt == 1) &&
                        (selectedParam == 0
                        || selectedParam == 1
                        || selectedParam == 2
                        || selectedParam == 3
                        || selectedParam == 4
                        || selectedParam == 5
                        || selectedParam == 6
                        || selectedParam == 7
                        || selectedParam == 8
                        || selectedParam == 9
                        || selectedParam == 11
                        || selectedParam == 20
                        || selectedParam == 24
                        || selectedParam == 30
                        || selectedParam == 34
                        || selectedParam == 39
                        || selectedParam == 40
                        || selectedParam == 41
                        || selectedParam == 42
                        || selectedParam == 43);
        }

        [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // Returns the simulation enable variable names for the device's bus type: 14 names for
            // Profinet or Ethernet, 11 for Profibus PA and 11 for every other bus type. The first
            // eight names are common to all three lists, and each list then adds its own
            // bus-specific entries.
            ZalvarenSubDeviceId zalvarenDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bt = zalvarenDevice.BusType;
            // Profinet and Ethernet share one list, so a name added here applies to both.
            if (bt == ZalvarenSubDeviceId.BusTypes.profinet || bt == ZalvarenSubDeviceId.BusTypes.ethernet)
            {
                return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable" ,
                        "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Simulation_Temperature_Enable", "Level_SimulationMeasurementRate_Enable", 
                        "SensorInputVoltageSimulation_Enable", "Simulation_AplSignalNoiseRatio_Enable",
                        "PN_FB_Distance_Simulate_Enable", "PN_FB_Level_Simulate_Enable", "PN_FB_Volume_Simulate_Enable", "PN_FB_Percent_Simulate_Enable", "PN_FB_LinPercent_Simulate_Enable"};
            }
            else if (bt == ZalvarenSubDeviceId.BusTypes.pb)
            {
                return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable" ,
                        "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Simulation_Temperature_Enable", "Level_SimulationMeasurementRate_Enable", 
                        "SensorInputVoltageSimulation_Enable", "PA_FB1_Simulate_Enabled", "PA_FB2_Simulate_Enabled", "PA_FB3_Simulate_Enabled"};
            }
            else
            {
                return new string[]{"Level_SimulationPhysical_Enable", "Level_SimulationHeight_Enable" ,
                        "Level_SimulationPercent_Enable", "Level_SimulationLinPercent_Enable", "Level_SimulationReliability_Enable", "Simulation_Temperature_Enable", "Level_SimulationMeasurementRate_Enable", 
                        "SensorInputVoltageSimulation_Enable", "Level_SimulationScaling_Enable", "MainCurrentOutput_Simulation_Enable", "SecondCurrentOutput_Simulation_Enable"};
            }
        }

        /// <summary>
        /// Auswahl des Parameternames für den Simulationswert
        /// </summary>
        [DtmFunctionAttribute("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // Returns the simulation value variable names by bus type, again 14 for Profinet or
            // Ethernet and 11 otherwise. The names come in a different order from the enable list
            // of the same bus type, so a name's position in one array does not give its partner's
            // position in the other.
            ZalvarenSubDeviceId zalvarenDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bt = zalvarenDevice.BusType;
            if (bt == ZalvarenSubDeviceId.BusTypes.profinet || bt == ZalvarenSubDeviceId.BusTypes.ethernet)
            {
                return new string[]{"Level_SimulationPhysical", "Level_SimulationPercent", 
                        "Level_SimulationLinPercent", "Level_SimulationHeight", "Level_SimulationReliability", "Level_SimulationMeasurementRate", 
                        "SensorInputVoltageSimulation", "Simulation_Temperature", "Simulation_AplSignalNoiseRatio",
                        "PN_FB_Distance_Simulate", "PN_FB_Level_Simulate", "PN_FB_Volume_Simulate", 
                        "PN_FB_Percent_Simulate", "PN_FB_LinPercent_Simulate"};
            }
            else if (bt == ZalvarenSubDeviceId.BusTypes.pb)
            {
                return new string[]{"Level_SimulationPhysical", "Level_SimulationHeight", 
                        "Level_SimulationPercent", "Level_SimulationLinPercent", "Level_SimulationReliability", "Level_SimulationMeasurementRate", 
                        "SensorInputVoltageSimulation", "Simulation_Temperature", "PA_FB1_Simulate", "PA_FB2_Simulate", "PA_FB3_Simulate"};
            }
            else
            {
                return new string[]{"Level_SimulationPhysical", "Level_SimulationPercent", 
                        "Level_SimulationLinPercent", "Level_SimulationHeight", "Level_SimulationReliability", "Level_SimulationMeasurementRate", "Level_SimulationScaling", "MainCurrentOutput_Simulation", 
                        "SensorInputVoltageSimulation", "Simulation_Temperature", "SecondCurrentOutput_Simulation"};
            }
        }

        /// <summary>
        /// Copies the PC's current local time, standard UTC offset and daylight saving rule into
        /// offline variables, and returns true in every case.
        /// </summary>
        [DtmFunctionAttribute("Die Uhrzeit und Infos zur Zeitzone u. Sommerzeit vom PC übernehmen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool RealTimeClockGetPcTimeApl(DtmMethodArgument arg)
        {
            // Zeit
            DateTime dtNow = DateTime.Now;
            // DateTime.Now minus 1970-01-01 counts seconds of local wall-clock time, so the local
            // zone's offset stays in the value rather than being removed; the cast drops fractions
            // of a second. Date and time receive the same number.
            arg.Variables.GetVariable("RealTimeClockDate").SetOfflineValue((long)(dtNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
            arg.Variables.GetVariable("RealTimeClockTime").SetOfflineValue((long)(dtNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);

            // Zeitzone
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            // BaseUtcOffset is the standard-time offset and excludes daylight saving; it is passed
            // on in whole minutes, e.g. 60 for a zone one hour ahead of UTC or −300 for five hours
            // behind.
            arg.Variables.GetVariable("TimeZoneList_Zone").SetOfflineValue(GetTimeZone((int)localZone.BaseUtcOffset.TotalMinutes));
            arg.Variables.GetVariable("TimeZone_Offset").SetOfflineValue((int)localZone.BaseUtcOffset.TotalMinutes);

            // Sommerzeit
            arg.Variables.GetVariable("DaylightSaving_Enabled").SetOfflineValue(localZone.SupportsDaylightSavingTime ? 1 : 0);
            // Without daylight saving support, only the enabled flag 0 is written and all daylight
            // variables keep their previous values.
            if (localZone.SupportsDaylightSavingTime)
            {
                TimeZoneInfo.AdjustmentRule[] adjustments = localZone.GetAdjustmentRules();

                // Takes the first rule in array order whose end lies after now and stops; if every
                // rule has already ended, no daylight variables are written.
                foreach (TimeZoneInfo.AdjustmentRule adjustment in adjustments)
                {
                    // Wenn aktuelle Datum < Datum der letzten Sommerzeit -> Sommerzeit Parameter verwenden
                    if (adjustment.DateEnd > DateTime.Now)
                    {
                        // DaylightDelta is converted to minutes, e.g. 60 for a one-hour shift.
                        arg.Variables.GetVariable("DaylightSaving_Offset").SetOfflineValue((int)adjustment.DaylightDelta.TotalMinutes);

                        arg.Variables.GetVariable("DaylightSavingStart_Month").SetOfflineValue(adjustment.DaylightTransitionStart.Month);
                        // Week is the n-th occurrence of the weekday in the month, with 5 meaning
                        // the last one; it is only meaningful for floating rules, as is DayOfWeek
                        // below.
                        arg.Variables.GetVariable("DaylightSavingStart_WeekDayInMonth").SetOfflineValue(adjustment.DaylightTransitionStart.Week);
                        arg.Variables.GetVariable("DaylightSavingStart_WeekDay").SetOfflineValue((int)adjustment.DaylightTransitionStart.DayOfWeek);
                        arg.Variables.GetVariable("DaylightSavingStart_Hour").SetOfflineValue(adjustment.DaylightTransitionStart.TimeOfDay.Hour);
                        arg.Variables.GetVariable("DaylightSavingStart_Minute").SetOfflineValue(adjustment.DaylightTransitionStart.TimeOfDay.Minute);
                        // Seconds after midnight at which the transition happens, e.g. 2:30 gives
                        // 2·3600 + 30·60 = 9000; any seconds part of the transition time is
                        // ignored.
                        arg.Variables.GetVariable("DaylightSavingStartTime").SetOfflineValue(adjustment.DaylightTransitionStart.TimeOfDay.Hour *3600 + adjustment.DaylightTransitionStart.TimeOfDay.Minute * 60);                         

                        arg.Variables.GetVariable("DaylightSavingEnd_Month").SetOfflineValue(adjustment.DaylightTransitionEnd.Month);
                        arg.Variables.GetVariable("DaylightSavingEnd_WeekDayInMonth").SetOfflineValue(adjustment.DaylightTransitionEnd.Week);
                        arg.Variables.GetVariable("DaylightSavingEnd_WeekDay").SetOfflineValue((int)adjustment.DaylightTransitionEnd.DayOfWeek);
                        arg.Variables.GetVariable("DaylightSavingEnd_Hour").SetOfflineValue(adjustment.DaylightTransitionEnd.TimeOfDay.Hour);
                        arg.Variables.GetVariable("DaylightSavingEnd_Minute").SetOfflineValue(adjustment.DaylightTransitionEnd.TimeOfDay.Minute);
                        // Same encoding for the end transition, e.g. 3:00 gives 3·3600 = 10800.
                        arg.Variables.GetVariable("DaylightSavingEndTime").SetOfflineValue(adjustment.DaylightTransitionEnd.TimeOfDay.Hour *3600 + adjustment.DaylightTransitionEnd.TimeOfDay.Minute * 60); 
                        break;
                    }
                }
            }

            return true;
        }
		
        [DtmFunctionAttribute("Beim Ein-/ Ausschalten des Netzwerkdienstes Profinet, FENVAZA over Profinet anpassen")]
        [UsedVariables("APL_Protocols_Profinet,PN_FENVAZA_VVO_Enable_VvoMapping")]
        [UsedFunctions("")]
        public void PostEditAplProtocolsProfinet(DtmMethodArgument arg)
        {
            // Switching Profinet off also forces the local FENVAZA mapping flag off and propagates it;
            // switching on leaves the flag as the user last set it.
            if (arg.Variables.GetVariable("APL_Protocols_Profinet").ValueInt == 0)
            {
                // The local flag is written before the call, so the handler below reads 0 and
                // writes 0 to the device parameter.
                arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping_Local").SetOfflineValue(0);
                PostEditPnFenvazaVvoEnableVvoMappingLocal(arg);
            }
        }

        /// <summary>
        /// Translates the local on/off flag into the device parameter: 0 stays 0, and any nonzero
        /// local value, not only 1, is written as 2.
        /// </summary>
        [DtmFunctionAttribute("Beim Ein-/ Ausschalten des lokalen Parameters FENVAZA over Profinet an den Geräteparameter übergeben")]
        [UsedVariables("PN_FENVAZA_VVO_Enable_VvoMapping_Local, PN_FENVAZA_VVO_Enable_VvoMapping")]
        [UsedFunctions("")]
        public void PostEditPnFenvazaVvoEnableVvoMappingLocal(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping_Local").ValueInt == 0)
            {
                arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping").SetOfflineValue(0);
            }
            else
            {
                arg.Variables.GetVariable("PN_FENVAZA_VVO_Enable_VvoMapping").SetOfflineValue(2);
            }
        }
    }
}
