/*
 * Answers the device-description queries of a radiometric gauge DTM in two ways: it builds
 * selection lists of codes with dictionary texts, and it computes enable and visibility flags from
 * named instance variables. Every method receives a DtmMethodArgument, reads what it needs through
 * Context, Dictionary and Variables.GetVariable, and returns a freshly built result, keeping only
 * local state between calls. Most flags branch on the integer ApplicationTypeSel, and the same
 * codes recur across methods. Many predicates are built from others: the digital-input checks
 * chain into InpFlowMeterVisible and InpProcessSpeedVisible, and the HART and PA/FF checks gate on
 * IsHart, IsPa and IsFf first. The attributes on each method record its description text, the
 * variables and functions it declares, and export hints.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {

			#region DeviceFunctions


            /// <summary>
            /// Builds the PA output-scale unit choices from a fixed list of unit codes. The array
            /// that CheckSiLimited returns replaces the full one, so that call decides which codes
            /// reach the list. Items keep the array's order, and each label is looked up through
            /// UnitList.
            /// </summary>
            [DtmFunction("Liste der Einheiten für Out Scale Unit")]
            [UsedVariables("")]
            [UsedFunctions("CheckSiLimited")]
            [DDExportableList]
            [DDExportableFieldbusType(DDExportableFieldbusType.Types.PA)]
            public override SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
            {
                SelectionList outscaleUnitListLocal = new SelectionList();
				// The order of this array is the display order. A code added here is offered
				// unless CheckSiLimited drops it.
				int[] unitArray = {49, 48, 45, 47, 44, 92,96,91,95,97,94,93,98,99,101,103,102,105,106,104,90,73,74,75,80,81,82,85,78,57,251,240,32,33};
				unitArray = CheckSiLimited(unitArray, arg);

                // The UnitList is created once, before the loop, from the literal 2 and the
                // current device type id, and is then reused for every lookup.
                var unitList = new UnitList(2, arg.Context.DeviceTypeId);
                for (int i = 0; i < unitArray.Length; i++)
                {
                   // The item value is the code in decimal text, so 49 becomes "49". The label is
                   // whatever UnitList.Unit returns for that same integer.
                   outscaleUnitListLocal.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitList.Unit(unitArray[i])));
                }

                return outscaleUnitListLocal;
            }

			/// <summary>
			/// Returns exactly two choices with values "0" and "1". Their texts are resolved
			/// through the dictionary keys shown, so the displayed wording depends on the active
			/// dictionary.
			/// </summary>
			[DtmFunction("Summation: Eingangswerte für Summierung")]
			[UsedVariables("")]
			[UsedFunctions("")]
			[DDExportableList]
			public SelectionList SummationCountMode(DtmMethodArgument arg)
			{
                SelectionList summationCountModeLocal = new SelectionList();
                summationCountModeLocal.Items.Add(new SelctionListItem( "0", arg.Dictionary.Text("Alex_sId_151113_141612")));
                summationCountModeLocal.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_760")));
                return summationCountModeLocal;
			}

			/// <summary>
			/// Offers the device variable codes 1 to 7 for the HART tertiary and quaternary
			/// variables. When the maximal list is requested, the list does not depend on the
			/// application; otherwise it is narrowed to the codes that fit the selected
			/// application.
			/// </summary>
			[DtmFunction("Liste für HART-Variablen TV u. QV")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			[DDExportableList]
			public SelectionList DeviceVariableCodeDevList(DtmMethodArgument arg)
			{
				var deviceVariableCodeDevList = new SelectionList();
                // This branch lists every code that any case of the switch below can return, each
                // with the same dictionary key. It is therefore the superset of all
                // per-application lists; a code added to a case but not here would break that.
                if (arg.GenerateMaxEnumList)
                {
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_452")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "2", arg.Dictionary.Text("2914")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "3", arg.Dictionary.Text("alex_sId_110927_090726")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "4", arg.Dictionary.Text("7689")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "5", arg.Dictionary.Text("7612")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "6", arg.Dictionary.Text("alex_sId_54")));
                    deviceVariableCodeDevList.Items.Add(new SelctionListItem( "7", arg.Dictionary.Text("alex_sId_110824_143349")));
                }
                else
                {
                    // ApplicationTypeSel is cast to Applications, and a value with no matching
                    // case leaves the list empty. Code "1" appears in every case, but its position
                    // varies: massFlow, for example, yields "2", "6", "1", so the first item
                    // differs by application.
                    switch ((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                    {
                        case Applications.level:
                        case Applications.pointLevel:
                        case Applications.xRayAlarm:
						case Applications.stdSlave:
						case Applications.vaporCompensation:
						case Applications.weighScaleSumSlave:
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem( "1", arg.Dictionary.Text("alex_sId_452")));
                            break;

                        case Applications.density:
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem( "4", arg.Dictionary.Text("7689")));
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_452")));
                            break;

                        case Applications.massFlow:
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem( "2", arg.Dictionary.Text("2914")));
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem( "6", arg.Dictionary.Text("alex_sId_54")));
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem( "1", arg.Dictionary.Text("alex_sId_452")));
                            break;

                        case Applications.weighScale:
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("alex_sId_110927_090726")));
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("7612")));
                            deviceVariableCodeDevList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_452")));
                            break;

						case Applications.summationSlave:
							deviceVariableCodeDevList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_452")));
							deviceVariableCodeDevList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("alex_sId_110824_143349")));
							break;
                    }
                }

                return deviceVariableCodeDevList;
			}

			/// <summary>
			/// Returns a list with a single block, "DeviceTrend", whose content type is "Value" and
			/// whose title comes from the dictionary. The sub-device id is decoded into bus and
			/// measuring type first.
			/// </summary>
			[DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
			[UsedVariables("")]
			[UsedFunctions("")]
			public MvItemInfoList DeviceMemoryWindowList (DtmMethodArgument arg)
			{
				//---------------------------------------------------------
				// Sensorfamilie, technologie und Device Type holen
				ZalvarenSubDeviceId deviceLocal = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
				ZalvarenSubDeviceId.BusTypes busTypeLocal = deviceLocal.BusType;
				ZalvarenSubDeviceId.MeasuringTypes measTypeLocal = deviceLocal.MeasType;
				//---------------------------------------------------------

				MvItemInfoList deviceMemoryWindowListLocal = new MvItemInfoList();
				deviceMemoryWindowListLocal.Blocks = new MvItemInfoListCollection();

				MvItemInfo deviceTrendBlock = new MvItemInfo(
					"DeviceTrend",
					arg.Dictionary.Text("chris_sId_241"));
				deviceTrendBlock.ContentType = "Value";
				deviceMemoryWindowListLocal.Blocks.Add(deviceTrendBlock);
				return deviceMemoryWindowListLocal;
			}

			/// <summary>
			/// Returns two trigger choices, "0" and "1", with dictionary texts, the same way
			/// SummationCountMode does.
			/// </summary>
			[DtmFunction("Zyklische automatische Istwertkorrektur")]
			[UsedVariables("")]
			[UsedFunctions("")]
			[DDExportableList]
			public SelectionList StandardizationTriggerList (DtmMethodArgument arg)
			{
				SelectionList StandardizationTriggerList=new SelectionList();

                
				StandardizationTriggerList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("alex_sId_140331_142420")));
				StandardizationTriggerList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("alex_sId_140331_142412")));

				return StandardizationTriggerList;
			}





			/// <summary>
			/// Returns the result of IsOnline unchanged: true exactly when IsOnline(arg) is true.
			/// </summary>
			[DtmFunction("ist das Gerät online?")]
			[UsedVariables("")]
			[UsedFunctions("IsOnline")]
			public bool IsCommunicationPossible(DtmMethodArgument arg)
			{
				bool n=false;
				if (IsOnline(arg)) n=true;
				return n;
			}



			/// <summary>
			/// The adjustment unit stays editable only while WeighCalibrationPoints is zero or
			/// less. With 3 calibration points stored, for example, it returns false.
			/// </summary>
			[DtmFunction("Abgleicheinheit nur editierbar, wenn noch keine Lin-Einträge vorhanden sind")]
			[UsedVariables("WeighCalibrationPoints")]
			[UsedFunctions("")]
			public bool WeighAdjustUnitEnabled(DtmMethodArgument arg)
			{
				bool enablement=true;

				if (arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt>0) enablement=false;
				return enablement;
			}

			[DtmFunction("Manuelle Eingabe der Nullrate nur offline u. im Service-Mode")]
			[UsedVariables("")]
			[UsedFunctions("IsOffline,IsZalvarenService")]
			public bool WeighCalibrationNullRateEnabled(DtmMethodArgument arg)
			{
				bool enabled = false;
				// IsZalvarenService is reached through the function set for the current namespace
				// rather than through this class, so the namespace's version decides the result.
				var functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				// Both conditions are required: offline and service mode. Because of the && short
				// circuit, IsZalvarenService is not called when the device is online.
				if (IsOffline(arg) && functions.IsZalvarenService(arg)) enabled = true;

				return enabled;
			}








			/// <summary>
			/// The version gate comes first. When IsCompatibleVersion("E", ...) is false, the
			/// method returns true and TotalizerEnable is never read. On compatible versions, a
			/// TotalizerEnable value of 0 disables the elements and any other value leaves them
			/// enabled.
			/// </summary>
			[DtmFunction("Elemente nur editierbar, wenn Summenzähler eingeschaltet ist")]
			[UsedVariables("TotalizerEnable")]
			[UsedFunctions("IsCompatibleVersion")]
			public bool TotalizerEnable(DtmMethodArgument arg)
			{
				bool enablement=true;

				if (IsCompatibleVersion("E",arg.Variables))
				{
					if (arg.Variables.GetVariable("TotalizerEnable").ValueInt==0) enablement=false;
				}
				return enablement;
			}
			[DtmFunction("Elemente nur editierbar, wenn bereits eine Referenzpulsrate eingegeben wurde")]
			[UsedVariables("")]
			[UsedFunctions("")]
			public bool VaporCorrectionFactorEnabled(DtmMethodArgument arg)
			{
				bool enablement=false;


				return enablement;
			}
			/// <summary>
			/// Enabled only when PaSecurityLocking equals the literal 2457 exactly. Any other
			/// value, including 0, returns false.
			/// </summary>
			[DtmFunction("Disablen, wenn Änderung der PA Parameter gesperrt")]
			[UsedVariables("PaSecurityLocking")]
			[UsedFunctions("")]
			public bool PaSecurityLockingEnabled(DtmMethodArgument arg)
			{
				int result=arg.Variables.GetVariable("PaSecurityLocking").ValueInt;

				return (result == 2457);
			}
			/// <summary>
			/// Starts enabled and turns false only when ApprovalSil is 1 and CurrentOutputActive
			/// exists and is 0. For example, ApprovalSil 0 gives true whatever the output setting.
			/// </summary>
			[DtmFunction("Disablen, wenn SIL u. Stromausgang deaktiviert")]
			[UsedVariables("CurrentOutputActive,ApprovalSil")]
			[UsedFunctions("")]
			public bool CurrentOutputActiveEnabled(DtmMethodArgument arg)
			{
				bool enablement=true;
				
				if (arg.Variables.GetVariable("ApprovalSil").ValueInt==1)
				{
					// GetVariable is compared with null here, so a device without a
					// CurrentOutputActive variable keeps the element enabled instead of failing on
					// ValueInt.
					if (arg.Variables.GetVariable("CurrentOutputActive") != null)
					{
						if (arg.Variables.GetVariable("CurrentOutputActive").ValueInt==0) enablement=false;
					}
				}
				return enablement;
			}



			/// <summary>
			/// Both conditions must hold: the device is online and PulseRateLocal is not 0. Because
			/// of the nesting, PulseRateLocal is read only after IsOnline has returned true.
			/// </summary>
			[DtmFunction("Nur freigeben, wenn Online u. Pulsrate != 0")]
			[UsedVariables("")]
			[UsedFunctions("IsOnline")]
			public bool StandardizationWeighScaleEnabled(DtmMethodArgument arg)
			{
				bool enablement=false;

				if (IsOnline(arg)==true)
				{
					if (arg.Variables.GetVariable("PulseRateLocal").ValueInt!=0) enablement=true;
				}
				return enablement;
			}




			/// <summary>
			/// Visible only for application codes 2, 4 and 9, which elsewhere in this class are
			/// density, mass flow and vapor compensation. Every other code, including unknown ones,
			/// hides the coefficients.
			/// </summary>
			[DtmFunction("Anzeige der Absorptionskoeffizienten abhängig von der Anwendung")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool AbsorptionCoefficientVisible(DtmMethodArgument arg)
			{
				bool visibleState = false;

				int app = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				switch (app)
				{
				case 2:
				case 4:
				case 9:
					visibleState=true;
					break;
				}

				return visibleState;
			}







			/// <summary>
			/// Visible by default. Code 7 always hides the window. The slave applications 6, 10 and
			/// 9 hide it only when their own output variable is 0. Any code not listed, such as 1,
			/// leaves it visible.
			/// </summary>
			[DtmFunction("Fenster Hintergrundstrahlung für Fremdstrahlungsalarm nicht anzeigen")]
			[UsedVariables("ApplicationTypeSel,SsSlaveOutput,WeighScaleSumSlaveOutput,VaporSlaveOutput")]
			[UsedFunctions("")]
			public bool BackgroundRadiationVisible(DtmMethodArgument arg)
			{
				bool visibleState=true;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
				case 7:		// xRay Alarm
					visibleState = false;
					break;
				case 6:		// Summation slave
					if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 0) visibleState = false;
					break;
				case 10:	// weigh scale sum slave
					if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 0) visibleState = false;
					break;
				case 9:		// vapor compensation
					if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 0) visibleState = false;
					break;
				}
				return visibleState;
			}




			/// <summary>
			/// The parameter is shown only when both count-rate variables report the allDataLoaded
			/// status.
			/// </summary>
			[DtmFunction("Parameter PointLevelNumSamples nur sichtbar wenn MinCount- u. MaxCountwerte aus dem Gerät sind ")]
			[UsedVariables("PointLevelCountRateMax,PointLevelCountRateMin")]
			[UsedFunctions("")]
			public bool PointLevelNumSamplesVisible(DtmMethodArgument arg)
			{
				bool visibleState=true;

				// The check uses || between two "not loaded" tests, so a single count-rate
				// variable that is missing its data is enough to hide the parameter.
				if ((arg.Variables.GetVariable("PointLevelCountRateMax").Status !=InstanceVariables.InstanceDataStatusTypes.allDataLoaded) || (arg.Variables.GetVariable("PointLevelCountRateMin").Status !=InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
				{
					visibleState=false;
				}
				return visibleState;
			}


			// \\ point level parameters

			[DtmFunction("Parameter nur bei 1-Punktabgleich anzeigen")]
			[UsedVariables("PointLevelAdjustMode")]
			[UsedFunctions("")]
			public bool PointLevelPercentDeltaiVisible(DtmMethodArgument arg)
			{
				// Only mode 0 shows this parameter. PointLevelCountRateMaxVisible below uses mode
				// 1, so for modes 0 and 1 exactly one of the two is visible, and any other mode
				// hides both.
				bool visibleState=false;
				if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt==0)
				{
					visibleState=true;
				}

				return visibleState;
			}
			[DtmFunction("Parameter nur bei 2-Punktabgleich anzeigen")]
			[UsedVariables("PointLevelAdjustMode")]
			[UsedFunctions("")]
			public bool PointLevelCountRateMaxVisible(DtmMethodArgument arg)
			{
				bool visibleState=false;
				if (arg.Variables.GetVariable("PointLevelAdjustMode").ValueInt==1)
				{
					visibleState=true;
				}
				return visibleState;
			}
			// // point level parameters




			/// <summary>
			/// Abfrage, ob der eine digitale Eingang schon verwendet ist
			/// </summary>
			/// <param name="mode">digitaler Inut, dessen Belegung erfragt werden soll</param>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der eine digitale Eingang schon verwendet ist")]
			[UsedVariables("InpXRayDig,InpAutostandardizeDig,InpProcessSpeed,InpFlow")]
			[UsedFunctions("")]
			public bool IsDigitalInputFree(enDigInput mode, DtmMethodArgument arg)
			{
				// Starts as free and becomes false as soon as a digital input other than the
				// queried one is claimed. The queried mode is skipped so that an input already
				// assigned to it still reads as free. Example: with mode inpDigXRay and only
				// InpXRayDig set to 1, the result is true; if InpAutostandardizeDig is also 1, it
				// is false.
				bool result=true;

				if (mode!=enDigInput.inpDigXRay)
				{
					if (arg.Variables.GetVariable("InpXRayDig").ValueInt == 1) result=false;
				}
				if (mode !=ProTracFunctions.enDigInput.inpDigAS)
				{
					if (arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 1) result = false;
				}
				if (mode !=ProTracFunctions.enDigInput.inpDigBS)
				{
					// Any value above 1 counts as claimed. That covers both 2, which
					// IsDigitalInputFrequencyUsed reads as frequency use, and 3, which
					// IsDigitalInputSwitchingUsed reads as switching use. Value 1 appears as
					// analog use in IsAnalogInputUsed.
					if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt > 1) result = false;
				}
				// For flow, only value 2 claims the digital input. This matches
				// IsDigitalInputFrequencyFlow, while InpFlow 1 is treated as analog in
				// IsAnalogInputUsed.
				if ((mode != ProTracFunctions.enDigInput.inpDigFlow) && (arg.Variables.GetVariable("InpFlow").ValueInt == 2))
				{
					result=false;
				}
				// The auto null rate option competes for the same input; value 1 claims it, as in
				// IsDigitalInputSwitchingUsed.
				if ((mode!=ProTracFunctions.enDigInput.inpDigAutoNullRate)&&(arg.Variables.GetVariable("OptAutoNullrate").ValueInt==1))
				{
					result=false;
				}
				return result;
			}

			/// <summary>
			/// Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("IsDigitalInputFrequencyUsed,IsDigitalInputSwitchingUsed")]
			public bool IsDigitalInputUsed(DtmMethodArgument arg)
			{
				// Applications 1, 2, 4 and 5 are the only ones for which the digital input counts.
				// For any other code the result is false, even if the input variables are set.
				// Within those codes it is the OR of frequency use and switching use.
				bool result=false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
					case 1:
					case 2:
					case 4:
					case 5:
					{
						if (IsDigitalInputFrequencyUsed(arg)) result=true;
						if (IsDigitalInputSwitchingUsed(arg)) result=true;
					}
					break;
				}

				return result;
			}

			/// <summary>
			/// Abfrage, ob der eine digitale Eingang als Frequenzeingang verwendet wird
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der eine digitale Eingang als Frequenzeingang verwendet wird")]
			[UsedVariables("InpFlow,InpProcessSpeed")]
			[UsedFunctions("InpFlowMeterVisible,InpProcessSpeedVisible")]
			public bool IsDigitalInputFrequencyUsed(DtmMethodArgument arg)
			{
				// Each variable counts only while its visibility check returns true. A value of 2
				// for InpFlow or InpProcessSpeed is ignored when InpFlowMeterVisible or
				// InpProcessSpeedVisible, respectively, is false.
				bool result=false;

				if (InpFlowMeterVisible(arg)==true)
				{
					if (arg.Variables.GetVariable("InpFlow").ValueInt == 2) result=true;
				}

				if (InpProcessSpeedVisible(arg)==true)
				{
					if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2) result=true;
				}

				return result;
			}

			/// <summary>
			/// Abfrage, ob der digitale Eingang als Frequenzeingang für Durchfluss verwendet wird
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der digitale Eingang als Frequenzeingang für Durchfluss verwendet wird")]
			[UsedVariables("InpFlow")]
			[UsedFunctions("InpFlowMeterVisible")]
			public bool IsDigitalInputFrequencyFlow(DtmMethodArgument arg)
			{
				// Returns the same test as the flow half of IsDigitalInputFrequencyUsed, with no
				// process-speed check.
				bool result=false;

				if (InpFlowMeterVisible(arg)==true)
				{
					if (arg.Variables.GetVariable("InpFlow").ValueInt == 2) result=true;
				}

				return result;
			}

			/// <summary>
			/// Abfrage, ob der digitale Eingang als Frequenzeingang für Prozessgeschwindigkeit verwendet wird
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der digitale Eingang als Frequenzeingang für Prozessgeschwindigkeit verwendet wird")]
			[UsedVariables("InpProcessSpeed")]
			[UsedFunctions("InpProcessSpeedVisible")]
			public bool IsDigitalInputFrequencyProcessSpeed(DtmMethodArgument arg)
			{
				// Returns the same test as the process-speed half of IsDigitalInputFrequencyUsed:
				// InpProcessSpeed must be 2 and InpProcessSpeedVisible must be true.
				bool result=false;

				if (InpProcessSpeedVisible(arg)==true)
				{
					if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2) result=true;
				}

				return result;
			}

			/// <summary>
			/// Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob der eine digitale Eingang als Schalteingang verwendet wird")]
			[UsedVariables("InpXRayDig,InpAutostandardizeDig,InpProcessSpeed")]
			[UsedFunctions("InpProcessSpeedVisible")]
			public bool IsDigitalInputSwitchingUsed(DtmMethodArgument arg)
			{
				// InpXRayDig, InpAutostandardizeDig and OptAutoNullrate count whenever they are 1,
				// regardless of visibility. InpProcessSpeed counts only at value 3, and only while
				// InpProcessSpeedVisible is true.
				bool result=false;

				if (arg.Variables.GetVariable("InpXRayDig").ValueInt == 1) result=true;
				if (arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 1) result=true;
				if (InpProcessSpeedVisible(arg)==true)
				{
					if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 3) result=true;
				}
				if (arg.Variables.GetVariable("OptAutoNullrate").ValueInt==1) result=true;

				return result;
			}


			[DtmFunction("Abfrage, ob eine Dichteanwendung ausgewählt ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationDensity(DtmMethodArgument arg)
			{
				// The single-application predicates each compare ApplicationTypeSel with one code:
				// 1 level, 2 density, 3 point level, 4 mass flow, 5 weigh scale, 6 summation
				// slave, 7 x-ray alarm, 8 std slave, 9 vapor compensation and 10 weigh scale sum
				// slave.
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 2) return true;
				return false;
			}


			[DtmFunction("Abfrage, ob eine Massenstromanwendung ausgewählt ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationWeighScale(DtmMethodArgument arg)
			{
				// True only for code 5, the same code the weigh scale cases in ProcessValueUsed
				// and IsAnalogInputUsed test.
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 5 ) return true;
				return false;
			}

			[DtmFunction("Abfrage, ob eine MassenstromanwendungSum ausgewählt ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationWeighScaleSumSlave(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 10 ) return true;
				return false;
			}

			[DtmFunction("Abfrage, ob eine Grenzstanderfassung ausgewählt ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationPointLevel(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application==3 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob eine Istwertkorrektur ausgewählt ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationStdSlave(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application==8 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob werder PointLevel noch StdSlave ausgewählt ist")]
			[UsedVariables("")]
			[UsedFunctions("IsApplicationPointLevel,IsApplicationStdSlave")]
			public bool IsApplicationNotStdSlaveOrPointLevel(DtmMethodArgument arg)
			{
				// True for every code except 3 and 8, so it is always the exact opposite of
				// IsApplicationStdSlaveOrPointLevel.
				bool appActive=false;
				if (IsApplicationPointLevel(arg)==false && IsApplicationStdSlave(arg)==false)
				{
					appActive=true;
				}
				return appActive;
			}

			[DtmFunction("Abfrage, ob PointLevel oder StdSlave ausgewählt ist")]
			[UsedVariables("")]
			[UsedFunctions("IsApplicationPointLevel,IsApplicationStdSlave")]
			public bool IsApplicationStdSlaveOrPointLevel(DtmMethodArgument arg)
			{
				// True when ApplicationTypeSel is 3 or 8. If IsApplicationPointLevel returns true,
				// the second predicate is not called.
				bool appActive=false;
				if (IsApplicationPointLevel(arg) || IsApplicationStdSlave(arg))
				{
					appActive=true;
				}
				return appActive;
			}


			
			[DtmFunction("Abfrage, ob Massedurchfluss aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationMassFlow(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application==4 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob Massedurchfluss nicht aktiv ist")]
			[UsedVariables("")]
			[UsedFunctions("IsApplicationMassFlow")]
			public bool IsApplicationNotMassFlow(DtmMethodArgument arg)
			{
				// True for every ApplicationTypeSel value except 4, including codes that match no
				// application.
				return !IsApplicationMassFlow(arg);
			}
			
			[DtmFunction("Abfrage, ob Level aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationLevel(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application==1 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob summationSlave aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationSummationSlave(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 6 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob summationSlave aktiv ist und Ausgänge aktiviert")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationSummationSlaveWithOutput(DtmMethodArgument arg)
			{
				// Both parts must hold: the application is 6, and SsSlaveOutput is exactly 1.
				// SsSlaveOutput is read even when another application is selected. Example:
				// application 6 with output 0 gives false.
				bool appSsSlaveSel=IsApplicationSummationSlave(arg);
				bool ssOutputActive=false;
				int ssOutput=arg.Variables.GetVariable("SsSlaveOutput").ValueInt;
				if (ssOutput==1) ssOutputActive=true;
				return appSsSlaveSel && ssOutputActive;
			}

			[DtmFunction("Abfrage, ob Dampfkompensation aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationVaporCompensation(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 9 )	return true;
				return false;
			}

			[DtmFunction("Abfrage, ob Dampfkompensation aktiv ist und Ausgänge aktiviert")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("IsApplicationVaporCompensation")]
			public bool IsApplicationVaporCompensationWithOutput(DtmMethodArgument arg)
			{
				// Follows the same pattern for vapor compensation: application 9 and
				// VaporSlaveOutput equal to 1. Any other output value, including 2, counts as
				// inactive.
				bool appActive=IsApplicationVaporCompensation(arg);
				bool outputActive=false;
				int output=arg.Variables.GetVariable("VaporSlaveOutput").ValueInt;
				if (output==1) outputActive=true;
				return appActive && outputActive;
			}

			[DtmFunction("Abfrage, ob xRayAlarm aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationXRayAlarm(DtmMethodArgument arg)
			{
				int application=arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
				if( application == 7 )	return true;
				return false;
			}

			/// <summary>
			/// All three conditions must hold, and &amp;&amp; evaluates them left to right.
			/// ScintillatorLength is read only when the "J" version check and IsFiberTrac both
			/// pass. The length bound is inclusive: 1.5 shows the option, 1.49 hides it.
			/// </summary>
			[DtmFunction("Sichtbarkeit der Option Norm-Compensation")]
			[UsedVariables("ScintillatorLength")]
			[UsedFunctions("IsCompatibleVersion,IsFiberTrac")]
			public bool InputNormCompensationVisible(DtmMethodArgument arg)
			{
				//Feature 12612
				//Visibility:f(fibers lengths(value of Scintillator Length)) and fibers are selected 
				return (IsCompatibleVersion("J",arg.Variables) && IsFiberTrac(arg) && arg.Variables.GetVariable("ScintillatorLength").ValueDbl>=1.5);
			}

			[DtmFunction("Abfrage, ob Eingang Norm-Compensation aktiv ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsInputNormCompensationUsed(DtmMethodArgument arg)
			{
				// Any nonzero OptNormCompensation value counts as used, so 2 returns true just as
				// 1 does.
				bool inputNormCompensation=(arg.Variables.GetVariable("OptNormCompensation").ValueInt!=0);
				return inputNormCompensation;
			}


			[DtmFunction("Abfrage, die Anwendung Summation,Density oder MassFlow ist")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("")]
			public bool IsApplicationSummationDensityMassFlow(DtmMethodArgument arg)
			{
				// True for codes 6, 2 and 4. ApplicationTypeSel is fetched again for each
				// comparison, up to three times; the || stops at the first match.
				return (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt==6 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt==2 || arg.Variables.GetVariable("ApplicationTypeSel").ValueInt==4);
			}

			[DtmFunction("Abfrage, ob ein analoger Eingang verwendet wird")]
			[UsedVariables("ApplicationTypeSel,OptTempcomp,InpFlow,InpProcessSpeed,InpMoist")]
			[UsedFunctions("")]
			public bool IsAnalogInputUsed(DtmMethodArgument arg)
			{
				// For codes 2 and 4, an analog input is in use when temperature compensation is on
				// or InpFlow is 1. For code 5, it is in use when InpProcessSpeed or InpMoist is 1.
				// Codes 1, 6, 9 and 10, and any unlisted code, return false. Value 1 is the analog
				// choice here; the digital-input checks use 2 and 3.
				bool visibleState = false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
				case 2:
				case 4:
					if (arg.Variables.GetVariable("OptTempcomp").ValueInt == 1 || arg.Variables.GetVariable("InpFlow").ValueInt == 1)
						visibleState = true;
					break;
				case 5:
					if (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1 || arg.Variables.GetVariable("InpMoist").ValueInt == 1) visibleState = true;
					break;
				case 1:		// level
					break;
				case 6:
					break;
				case 9:
					break;
				case 10:
					break;
				}

				return visibleState;
			}



			[DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll")]
			[UsedVariables("ApplicationTypeSel,SsSlaveOutput,VaporSlaveOutput,WeighScaleSumSlaveOutput")]
			[UsedFunctions("")]
			public bool ProcessValueUsed(DtmMethodArgument arg)
			{
				// Codes 0, 1, 2, 4 and 5 always show the process value. The slave codes 6, 9 and
				// 10 show it only when their output variable is exactly 1. Codes 3, 7, 8 and any
				// other value return false.
				bool returnVal=false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
					case 0:		// Level
					case 1:		// Level
					case 2:		// tmh4 density
					case 4:		// tmh4 massflow
					case 5:		// weighscale
						returnVal = true;
						break;
					case 6:          //ss Slave
						if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1) returnVal = true;
						break;
					case 9:          // vapor comp
						if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1) returnVal = true;
						break;
					case 10:		// weigh scale sum slave
						if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1) returnVal = true;
						break;
				}
				return returnVal;
			}

			[DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll")]
			[UsedVariables("ApplicationTypeSel,SsSlaveOutput")]
			[UsedFunctions("")]
			public bool ProcessValueLevelUsed(DtmMethodArgument arg)
			{
				// A level-only subset of ProcessValueUsed: codes 0 and 1, plus code 6 when
				// SsSlaveOutput is 1.
				bool returnVal=false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
					case 0:		// Level
					case 1:		// Level
						returnVal = true;
						break;
					case 6:          //ss Slave
						if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 1) returnVal = true;
						break;
				}
				return returnVal;
			}


			[DtmFunction("Anwendung Density: Abfrage, ob der Prozesswert angezeigt werden soll")]
			[UsedVariables("ApplicationTypeSel,VaporSlaveOutput")]
			[UsedFunctions("")]
			public bool ProcessValueDensityUsed(DtmMethodArgument arg)
			{
				// The density subset: codes 0, 2 and 4, plus code 9 when VaporSlaveOutput is 1.
				// Code 0 returns true in all three subset methods.
				bool returnVal=false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
					case 0:		// Level
					case 2:		// tmh4 density
					case 4:		// tmh4 massflow
						returnVal = true;
						break;
					case 9:          // vapor comp
						if (arg.Variables.GetVariable("VaporSlaveOutput").ValueInt == 1) returnVal = true;
						break;
				}
				return returnVal;
			}
			[DtmFunction("Anwendung WeighScale: Abfrage, ob der Prozesswert angezeigt werden soll")]
			[UsedVariables("ApplicationTypeSel,WeighScaleSumSlaveOutput")]
			[UsedFunctions("")]
			public bool ProcessValueWeighScaleUsed(DtmMethodArgument arg)
			{
				// The weigh scale subset: codes 0 and 5, plus code 10 when
				// WeighScaleSumSlaveOutput is 1.
				bool returnVal=false;

				switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
				{
					case 0:		// Level
					case 5:		// weighscale
						returnVal = true;
						break;
						
					case 10:		// weigh scale sum slave
						if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 1) returnVal = true;
						break;
				}
				return returnVal;
			}

			#region use of variables for HART pC
			[DtmFunction("Abfrage, ob der Prozesswert angezeigt werden soll(bei Hart)")]
			[UsedVariables("")]
			[UsedFunctions("ProcessValueUsed,IsHart")]
			public bool ProcessValueHartUsed(DtmMethodArgument arg)
			{
				bool returnVal=false;

				// IsHart is evaluated only after ProcessValueUsed has returned true, because &&
				// short-circuits.
				if(ProcessValueUsed(arg) && IsHart(arg)) returnVal = true;
				return returnVal;
			}

			[DtmFunction("Abfrage, ob die Dichte angezeigt werden soll(bei Hart)")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("IsHart")]
			public bool DensityValueHartUsed(DtmMethodArgument arg)
			{
				bool returnVal=false;
				// ApplicationTypeSel is read only for HART devices. Code 4 is the only one that
				// returns true, so other applications, code 2 included, return false here.
				if(IsHart(arg))
				{
					switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
					{
						case 4:		// tmh4 massflow
							returnVal = true;
							break;
					}
				}

				return returnVal;
			}
			[DtmFunction("Abfrage, ob die Dichte angezeigt werden soll(bei Hart)")]
			[UsedVariables("ApplicationTypeSel")]
			[UsedFunctions("IsHart")]
			public bool ProcessSpeedValueHartUsed(DtmMethodArgument arg)
			{
				bool returnVal=false;

				// Same gate as DensityValueHartUsed, but true only for code 5.
				if(IsHart(arg))
				{
					switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
					{
						case 5:		// weighScale
							returnVal = true;
							break;
					}
				}

				return returnVal;
			}
			[DtmFunction("Abfrage, ob die Temperatur angezeigt werden soll(bei Hart)")]
			[UsedVariables("")]
			[UsedFunctions("IsHart,InpTemperatureVisible")]
			public bool TemperatureValueHartUsed(DtmMethodArgument arg)
			{
				bool returnVal=false;

				// Requires both a HART device and InpTemperatureVisible returning true;
				// InpTemperatureVisible is not called for non-HART devices.
				if(IsHart(arg))
				{
					if(InpTemperatureVisible(arg) == true)returnVal=true;
				}

				return returnVal;
			}
			#endregion
			

			#region Pa specific Methods

			/// <summary>
			/// Abfrage, ob die Channel 1 angezeigt werden soll(bei Pa/Ff)
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob die Channel 1 angezeigt werden soll(bei Pa/Ff)")]
			[UsedVariables("ChannelAvailable")]
			[UsedFunctions("IsPa,IsFf,IsChannelActiv")]
			public bool Ch01Used(DtmMethodArgument arg)
			{
				// Channel 1 is passed to IsChannelActiv as index 0, so the index is one less than
				// the channel number. ChannelAvailable is read only for PA or FF devices; all
				// other bus types return false.
				int ch_nmb=0;
				bool returnVal=false;
				if(IsPa(arg) || IsFf(arg))
				{
					if(IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt,ch_nmb))returnVal=true;
				}
				return returnVal;
			}

			/// <summary>
			/// Abfrage, ob die Channel 2 angezeigt werden soll(bei Pa/Ff)
			/// </summary>
			/// <param name="arg"></param>
			/// <returns></returns>
			[DtmFunction("Abfrage, ob die Channel 2 angezeigt werden soll(bei Pa/Ff)")]
			[UsedVariables("ChannelAvailable")]
			[UsedFunctions("IsPa,IsFf,IsChannelActiv")]
			public bool Ch02Used(DtmMethodArgument arg)
			{
				// Channel 2 is passed as index 1, with the same PA/FF gate as Ch01Used.
				int ch_nmb=1;
				bool returnVal=false;
				if(IsPa(arg)  || IsFf(arg))
				{
					if(IsChannelActiv(arg.Variables.GetVariable("ChannelAvailable").ValueInt,ch_nmb))returnVal=true;
				}
				return returnVal;
			}
			#endregion
		#endregion DeviceFunctions
    }
}
