using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;




namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class PulsP4Functions : P3FmcwFunctions
	{

		private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
		{
			// Selection ids are not in numeric order and not contiguous. Ids that are listed
			// without a variable, and any id not listed, fall through to the null return, so
			// callers must handle null.
			switch (selectionId)
			{
				case 0: // PhysicalDistanceAndHeightValues value 1
					return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value1");
				case 6: // PhysicalDistanceAndHeightValues value 2
					return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Value2");
				case 1: // ProportionalValueAndLinValues value 1
					return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value1");
				case 2: // ProportionalValueAndLinValues value 2
					return arg.Variables.GetVariable("Level_ProportionalValueAndLinValues_Value2");
				case 11: // ReliabilityValue
					return arg.Variables.GetVariable("Level_ReliabilityValue_Value");
				case 5: // ElectronicTemperatureValue
					return arg.Variables.GetVariable("ElectronicTemperatureValue_Value");
				case 4: // MainCurrentValue
					return arg.Variables.GetVariable("MainCurrentValue_Value");
				case 20: // 2. Strom
					return arg.Variables.GetVariable("SecondCurrent_Value_Value");
				case 3: // ScaledValue
					return arg.Variables.GetVariable("Level_ScaledValue_Value");
				case 24: // MeasurementRate
					return arg.Variables.GetVariable("MeasurementRateValue_Value");
				case 30: // SensorInputVoltage
					return arg.Variables.GetVariable("SensorInputVoltage_Value");
				case 7: // process value AI channel 1
					// Only the PROFIBUS bus type reads the PA function-block output. Every other
					// bus type, HART included, gets the FF variable for this channel.
					if (busType == ZalvarenSubDeviceId.BusTypes.pb)
						return arg.Variables.GetVariable("PA_FB1_Out_Value");
					return arg.Variables.GetVariable("FF_FB1_Out_Value");
				case 8: // process value AI channel 2
					if (busType == ZalvarenSubDeviceId.BusTypes.pb)
						return arg.Variables.GetVariable("PA_FB2_Out_Value");
					return arg.Variables.GetVariable("FF_FB2_Out_Value");
				case 9: // process value AI channel 3
					if (busType == ZalvarenSubDeviceId.BusTypes.pb)
						return arg.Variables.GetVariable("PA_FB3_Out_Value");
					return arg.Variables.GetVariable("FF_FB3_Out_Value");
				case 10: // fieldbus Value?
					break;
				case 12: // FF BLOCK
					break;
				case 13: // FF CHECK BACK
					break;
				case 14: // PD_TAG
					break;
				case 15: // PROFIBUS_A_PART
					break;
				case 16: // PROFIBUS_4_20_ANALOG_PART
					break;
				case 17: // PROFIBUS_A_ANALOG_PART
					break;
				case 18: // PROFIBUS_4_20_OUTPUT_PART
					break;
				case 19: // PROFILE_PARAMETER_A
					break;
				case 21: // OBJECT
					break;
				case 22: // ANALOG_INPUT
					break;
				case 23: // FMCW_MEASUREMENT
					break;
			}

			// This is reached for the listed placeholder ids and for any unknown id.
			return null;
		}

		#region Preparing functions (functions to be executed before entering a menu)
		#region Preparing functions for the assistant

		/// <summary>
		/// Assignment of LinAssist_AdjustMaxPhysical(Min) with the values adjusted to set the signal level 
		/// for the 4mA (max adjust) and 20mA (min adjust).
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vor dem Aufbau der Seite Abgleich im Assistenten müssen die beiden Abgleichparameter übernommen werden")]
		[UsedVariables("LinAssist_AdjustMaxPhysical,Level_AdjustmentData_MaxPhysicalValue,LinAssist_AdjustMinPhysical,Level_AdjustmentData_MinPhysicalValue,LinAssist_AdjustUnit,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("")]
		public void PrePageLinAssistAdjustment(DtmMethodArgument arg)
		{
			// The assistant edits copies of the adjustment values. PostPageLinAssistAdjustment
			// writes them back, so the device values stay untouched until then.
			arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
			arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
			arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
		}

		/// <summary>
		/// Function to prepare the Linearisation assistant scaling page for HART and Profinet
		/// HART devices will shove their transmitter scaling in to match the Level values
		/// Profinet PA's scaling is managed by a separate function (PrePageLinAssistPaScaling)
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunctionAttribute("Vorbelegung der Messgröße und der Maßeinheit auf der Seite Skalierung für HART u. Profinet")]
		[UsedVariables("LinAssist_LinSelection,UnitGroup_ScalingUnitGroup,Level_Scaling_ScalingUnit")]
		[UsedFunctions("")]
		public void PrePageLinAssistScaling(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(UnitList.Table.HART);

			// PA devices get their scaling from PrePageLinAssistScalingPa, so nothing is changed
			// here.
			if (IsPa(arg))
			{
				// This is a PA device and we do not want to modify these settings
			}
			else
			{
				// Selection 4 stands for flow. Any other selection is treated as level.
				if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)      // are we making a flow transmitter?
				{
					// Unit group and unit are rewritten only when the group differs. An existing
					// unit choice within the right group is kept on re-entry.
					if (arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt != 5) // Setting flow to Gallons
					{
						arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
						// The unit code is converted from a HART code through the context, so the
						// stored value depends on the connected device.
						arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(UnitList.GetUnitCodeFromHart(131, arg.Context));
					}
				}
				else
				{
					if (arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt != 2) // Setting level to Meters (i.e. not flow so show level)
					{
						arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(2);
						arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(UnitList.GetUnitCodeFromHart(41, arg.Context));
					}
				}
			}


		}

		/// <summary>
		/// Function to prepare the Linearisation assistant scaling page for PA devices
		/// Note that the "channel" value - 263, 264 and 265 for AI1, AI2 and AI3.
		/// The 'vessel type' page changes the LinAssist_LinSelection and allows the user to select which channel is managed.
		/// For safety, this function resets the their values to default using a "SetOfflineValue",  useful on restart if the user had changed the values.
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunctionAttribute("Vorbelegung der Messgröße und der Maßeinheit auf der Seite Skalierung für Profibus")]
		[UsedVariables("LinAssist_LinSelection,PA_FB1_OutScale_UnitCode")]
		[UsedFunctions("")]
		public void PrePageLinAssistScalingPa(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)      // are we making a flow transmitter?
			{
				arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(1348);    // Setting flow to gal/min
			}
			else
			{
				arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(1038);    // Setting level to meters (i.e. not flow so show level)
			}

			// These four values match those written in PostPageLinAssistVesselType. Reapplying
			// them here makes the page start from the same defaults again.
			arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);  
			arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
			arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
			arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
		}

		/// <summary>
		/// Preset the checkbox of assistant "param_SIL_range_sel" to allow cancel at every stage of the assistant
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung des Parameters 'Funktionsprüfung später fertigstellen' beim Aufruf der Seite")]
		[UsedVariables("ProofAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public void PrePageProofAssistSilRangeSelection(DtmMethodArgument arg)
		{
			// Clearing the continue flag on entry means a later reset clears the proof data unless
			// the user sets the flag again.
			arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt = 0;
		}

		/// <summary>
		/// Preset the list of the locked SIL menues
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung der Einstellungen beim Start des Erstinbetriebnahmeassistenten")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("SetupAssistVariablesSetToDefault")]
		public void PrePageStartSilLockForVerifyP4Assistent(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;

			// Passing true also clears the four start checks (SNR, string, safety and non-safety
			// parameters). The flag is set to 0 first so that the larger reset block below runs
			// too.
			SetupAssistVariablesSetToDefault(arg, true);
		}

		/// <summary>
		/// Preset the checkbox of assistant "setup_continue_test" to allow cancel at every stage of the assistant
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung des Parameters 'Funktionsprüfung später fertigstellen' beim Aufruf der Seite")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public void PrePageSetupAssistSwitchPointSelection(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
		}

		/// <summary>
		/// Preset the checkbox of assistant "setup_continue_test" to allow cancel at every stage of the assistant
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung des Parameters 'Wiederholungsprüfung später fertigstellen' beim Aufruf der Seite")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public void PrePageSetupAssistRangeSelection(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
		}



		/// <summary>
		/// Determining the current network from the key storage and validating it 
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Aktuell gültiger Netzwerkcode aus dem Keystorage lesen und auf Gültigkeit prüfen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void PrePageNetworkCodeAssistent(DtmMethodArgument arg)
		{
			//read existing sensor data from keystorage
			KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

			//read network code from keystorage
			string networkCode = keyStorage.ReadNetworkCode(arg.Context.OnlineInfo.SerialNumber);

			// A null or empty stored code leaves NetworkCodeTemp and ValueToCheck unchanged, yet
			// validation still runs on whatever they hold.
			if (networkCode != null && networkCode != "")
			{
				arg.Variables.GetVariable("NetworkCodeTemp").ValueStr = networkCode;
				arg.ValueToCheck = networkCode;
			}

			//validate network code
			ValidationNetworkCode(arg);
		}
		#endregion

		#endregion

		#region Postpage functions (functions to be executed after leaving a menu)

		#region Postpage functions for the assistant

		/// <summary>
		/// Preset the list of the locked SIL menues
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung der Einstellungen beim Start des Erstinbetriebnahmeassistenten")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("SetupAssistVariablesSetToDefault")]
		public void PostPageStartSilLockP4Assistent(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
			SetupAssistVariablesSetToDefault(arg, true);

		}

		/// <summary>
		/// Preset the list of the locked SIL menues
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung der Einstellungen beim Start des Erstinbetriebnahmeassistenten")]
		[UsedVariables("")]
		[UsedFunctions("SetupAssistVariablesSetToDefault")]
		public void PostPageStartSilLockP4SetupAssistent(DtmMethodArgument arg)
		{
			SetupAssistVariablesSetToDefault(arg, true);
		}

		/// <summary>
		/// Stop the Function test
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Eine unterbrochene Funktionsprüfung nicht fortsetzen")]
		[UsedVariables("SetupAssist_FunctionTestCheck,SetupAssist_ContinueTestActive")]
		[UsedFunctions("SetupAssistVariablesSetToDefault")]
		public void PostPageSetupAssistFunctionTest(DtmMethodArgument arg)
		{
			// Only a checked box discards the interrupted test's data. In both cases the continue
			// flag ends up 0.
			if (arg.Variables.GetVariable("SetupAssist_FunctionTestCheck").ValueInt == 1)
			{
				arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
				// false keeps the four start checks and resets only the test data.
				SetupAssistVariablesSetToDefault(arg, false);
			}
			else
			{
				arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt = 0;
			}
		}


		/// <summary>
		/// Activity function to execute in 'post page' for 'setup assistant'.
		/// </summary>
		/// <param name="arg"></param>
		public override void SetupAssistVariablesSetToDefault(DtmMethodArgument arg, bool startAssist)
		{
			// startAssist clears only the start checks. All other fields depend on the continue
			// flag.
			if (startAssist)
			{
				arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 0;
			}

			// While a test is marked to be continued, the results entered so far are kept. Callers
			// in this file set the flag to 0 before calling, so the reset runs.
			if (arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0)
			{
				arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_AgitatorBlades").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_BlockDistance").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_ChainSelectionCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_EpsilonR").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SpecialParamsChanged").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_FoamDetection").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_MeasuredValuesCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_MeasuringChainCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SensorPosition").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_Surface").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_VesselTop").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SwitchPointSelection").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_RangeSelection").ValueInt = 0;

				// Echo-curve slots are numbered from 1 to 5 inclusive.
				for (int Index = 1; Index <= 5; Index++)
				{
					arg.Variables.GetVariable("SetupAssist_EchoCurve_" + Index.ToString()).ValueStr = "";
					arg.Variables.GetVariable("SetupAssist_EchoCurveAddData_" + Index.ToString()).ValueStr = "";
					arg.Variables.GetVariable("SetupAssist_EchoCurveTime_" + Index.ToString()).ValueStr = "";
					arg.Variables.GetVariable("SetupAssist_EchoData_" + Index.ToString()).ValueStr = "";
				}


				arg.Variables.GetVariable("SetupAssist_AboveRangeValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_BelowRangeValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeLowerValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeMiddleValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_InRangeUpperValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_MeasuredValuesValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_SwitchPointAboveValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_SwitchPointBelowValue").ValueDbl = 0;
				arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr = "";
				arg.Variables.GetVariable("SetupAssist_Note").ValueStr = "";
				arg.Variables.GetVariable("SetupAssist_Location").ValueStr = "";
			}
		}

		/// <summary>
		/// Preset the list of the locked SIL menues for the new function test
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Vorbelegung der Einstellungen beim Wiederholen des ausgewählten Prüfung")]
		[UsedVariables("SetupAssist_FunctionTestResult")]
		[UsedFunctions("")]
		public void PostPageSetuAssistFunctionTestInfo(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("SetupAssist_FunctionTestResult").ValueInt = 0;
		}



		/// <summary>
		/// Activity function to execute in 'post page' for 'var_check_assist'.
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		private void ProofAssistVariablesSetToDefault(DtmMethodArgument arg)
		{
			// The reset is skipped while ProofAssist_ContinueTestActive is nonzero. The caller
			// clears it first.
			if (arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0)
			{
				arg.Variables.GetVariable("ProofAssist_DeviceStateCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_Pin").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SilRangeLimitCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SilRangeCheck_0").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SilRangeCheck_50").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SilRangeCheck_100").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SilRangeSelection").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_LimitSignalCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_OutputCheck").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").ValueInt = 0;
				arg.Variables.GetVariable("ProofAssist_PictureInfo").ValueStr = "";
				arg.Variables.GetVariable("ProofAssist_Note").ValueStr = "";
				arg.Variables.GetVariable("ProofAssist_Location").ValueStr = "";
			}
		}


		/// <summary>
		/// Quit the Function test
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Eine unterbrochene Funktionsprüfung nicht fortsetzen")]
		[UsedVariables("ProofAssist_ContinueTestCheck,ProofAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public void PostPageProofAssistContinueTest(DtmMethodArgument arg)
		{
			// A checked box clears the saved proof-test state. Otherwise only the continue flag is
			// cleared.
			if (arg.Variables.GetVariable("ProofAssist_ContinueTestCheck").ValueInt == 1)
			{
				arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt = 0;
				ProofAssistVariablesSetToDefault(arg);
			}
			else
			{
				arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt = 0;
			}

		}

		/// <summary>
		/// Schreibt entsprechende Parameter in Arbeitsdateien, falls der Anwender die
		/// Prüfliste nicht ausdruckt und den Seiteninhalt -ggf ohne Ergebnis eintragen- vernichtet,
		/// weil er nicht mehr zurück kommt.
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>

		[DtmFunctionAttribute("Eingegebene Daten einer unterbrochenen Funktionsprüfung speichern")]
		[UsedVariables("")]
		[UsedFunctions("ProofAssistWriteWorkInProgressData")]
		public void PostPageProofAssistInterruption(DtmMethodArgument arg)
		{
			ProofAssistWriteWorkInProgressData(arg);
		}



		/// <summary>
		/// Datenübernahme für die Werte: AI, MaxControl--MaxSafety
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Notwendige Vorbelegungen für den AI FB1")]
		[UsedVariables("PA_FB1_Channel_Channel,PA_FB1_PVScale_LoScale,PA_FB1_PVScale_HiScale,PA_FB1_LinType_LinType")]
		[UsedFunctions("IsPa")]
		public void PostPageLinAssistVesselType(DtmMethodArgument arg)
		{
			// Non-PA devices keep their AI block settings unchanged.
			if (IsPa(arg))
			{
				arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264); 
				arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
				arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
				arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
			}
		}

		/// <summary>
		/// Datenübernahme für die Werte: LinAssist_TabVolume_01
		/// 
		/// In this function there are thresholds values for the status partial
		/// fulfilled or fulfilled completely. The next four functions concern the calculation
		/// of the linearisation table and transfer the result values LinTabX, LinTabY and
		/// volume to the parameter mask of the device. Additionally the empty distance and
		/// the correction of the socket are calculated here.
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Übernahme der Daten bei Linearisierung 'Peiltabelle'")]
		[UsedVariables("LinAssist_LinSelection,LinAssist_SocketCorrection,LinAssist_TabVolume_01,LinAssist_FadingOutH1,LinAssist_FadingOutH2,LinTabX,LinTabY,Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue,UnitGroup_ScalingUnitGroup,LinAssist_EmptyDistance,Level_AdjustmentData_MaxPhysicalValue,Level_AdjustmentData_MinPhysicalValue,LinAssist_QhOffset")]
		[UsedFunctions("")]
		public void PostPageLinAssistEmptyDistance(DtmMethodArgument arg)
		{
			// Only selections 1 and 4 build a table from the vessel table. With 4, the
			// flow-specific steps further down also set the unit group to 5 and write
			// LinAssist_QhOffset.
			if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 1 || arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)
			{
				// Bei Distanzmessung sollen die Stützpunkte der Linearisierungstabelle direkt
				// anhand der Peiltabelle berechnet werden. Beim Drucksensor müssen aber die
				// Höhen berechnet werden und die Tabelle muss genauso aufgebaut werden wie
				// sie der Professionaldialog aufbaut, da die erzeugte ASCII Datei genau wie
				// ein Download aus dem Professionaldialog übertragen wird.
				ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerPlicsLightBase managerLinTab;
				if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 1)
				{
					managerLinTab = new ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerPlicsLightForDistanceMeasurement();
				}
				else
				{
					managerLinTab = new ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerPlicsLightForDistanceMeasurement();
				}

				// Eine PaarTabelle muss für beide Linearisierungsarten übergeben werden
				// Um die PaarTabelle zu erzeugen wird die Tabelle aus dem Assistenten
				// zerlegt und in eine PaarTabelle eingefügt
				arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0.0;


				// These start values are overwritten by the first parsed point. They track the
				// largest distance and the smallest physical value over the raw table, before any
				// fading out.
				float fltMaxValue = 0f;
				float fltPhysValue = 1000000000.0f;
				String newTabSting = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
				// An empty table string skips everything below, so LinTabX, LinTabY, scaling and
				// adjustment all keep their previous values.
				if (newTabSting != "")
				{
					// The string alternates distance;physical value. An odd trailing entry is
					// dropped by the integer division, so "1;2;3" gives one point.
					String[] pointTab = newTabSting.Split(';');
					int pointCnt = pointTab.Length / 2;
					System.Collections.ArrayList fltValues = new System.Collections.ArrayList();
					System.Collections.ArrayList fltPhysValues = new System.Collections.ArrayList();
					// With fewer than two entries both lists stay empty and pointCnt is 0.
					if (pointTab.Length >= 2)
					{
						for (int i = 0; i < pointCnt; i++)
						{
							fltValues.Add(DtmMethodsBase.FloatParse(pointTab[i * 2]));
							fltPhysValues.Add(DtmMethodsBase.FloatParse(pointTab[i * 2 + 1]));
							if ((float)fltValues[i] > fltMaxValue)
								fltMaxValue = (float)fltValues[i];
							if ((float)fltPhysValues[i] < fltPhysValue)
								fltPhysValue = (float)fltPhysValues[i];
						}
					}

					float fltFadeOutH1 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl;
					float fltFadeOutH2 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl;

					// Ausblenden oben
					if (fltFadeOutH2 > 0)
					{
						for (int i = 0; i < pointCnt; i++)
						{
							// The float equality test needs the boundary to equal a table distance
							// exactly. Only then is the table kept unchanged at that end.
							if ((float)fltValues[i] == fltFadeOutH2)
							{
								// Genau getroffen, nichts zu tun
								break;
							}
							else if ((float)fltValues[i] > fltFadeOutH2)
							{
								if (i == 0)
								{
									// Die Ausblendgrenze liegt vor dem ersten Punkt, daher wird ein neuer Punkt eingefügt
									float wert = (float)fltPhysValues[0] + ((float)fltPhysValues[1] - (float)fltPhysValues[0]) * (fltFadeOutH2 - (float)fltValues[0]) / ((float)fltValues[1] - (float)fltValues[0]);
									// The inserted point lies before the first stored distance.
									// Its physical value uses the slope of the first segment
									// measured from the first point, not from zero.
									fltValues.Insert(0, fltFadeOutH2);
									fltPhysValues.Insert(0, wert);
								}
								else
								{
									// Die Ausblendgrenze liegt zwischen dem i-1. und dem i-ten Punkt, der i-te Wert wird zur Ausblendgrenze
									float fltH1_Int = (float)fltValues[i - 1];
									float fltH2_Int = (float)fltPhysValues[i - 1];

									float fltH1_Ext = (float)fltValues[i];
									float fltH2_Ext = (float)fltPhysValues[i];

									float fltH2_New = fltH2_Int + ((fltH2_Ext - fltH2_Int) * (fltFadeOutH2 - fltH1_Int) / (fltH1_Ext - fltH1_Int));

									// The point below the boundary is moved onto the boundary
									// rather than inserted. The point count is then unchanged, so
									// the deletion loop below can use the old pointCnt.
									fltValues[i - 1] = fltFadeOutH2;
									fltPhysValues[i - 1] = fltH2_New;
								}
								break;
							}
						}
						// Zu niedrige Abstandswerte löschen
						for (int i = (pointCnt - 1); i >= 0; i--)
						{
							if ((float)fltValues[i] < fltFadeOutH2)
							{
								fltValues.Remove(fltValues[i]);
								fltPhysValues.Remove(fltPhysValues[i]);
							}
						}
						// The physical value at the new first point becomes the zero reference for
						// every remaining point.
						float fltPhysNullpunkt = fltPhysValues.Count > 0 ? (float)fltPhysValues[0] : 0f;

						// Abstände und Füllhöhen neu rechnen
						for (int i = 0; i < fltValues.Count; i++)
						{
							fltValues[i] = (float)fltValues[i] - fltFadeOutH2;
							fltPhysValues[i] = (float)fltPhysValues[i] - fltPhysNullpunkt;
						}
						// pointCnt must be refreshed here because the bottom fade-out indexes from
						// the last remaining point.
						pointCnt = fltValues.Count;
					}

					// Ausblenden unten
					if (fltFadeOutH1 > 0 && pointCnt > 0)
					{
						// The lower boundary is measured back from the largest remaining distance.
						// Continuing the example, H1=1 on (0,0),(1,2.5),(3,7.5) gives H1Min=3-1=2.
						float fltH1Min = (float)fltValues[pointCnt - 1] - fltFadeOutH1;
						for (int i = (pointCnt - 1); i >= 0; i--)
						{
							if ((float)fltValues[i] == fltH1Min)
							{
								// Genau getroffen, nichts zu tun
								break;
							}
							else if ((float)fltValues[i] < fltH1Min)
							{
								// For i=0 the physical value is the first segment's slope times
								// the offset from the first distance, added to the first physical
								// value.
								if (i == 0)
									fltPhysValues[i + 1] = (float)fltPhysValues[0] + ((float)fltPhysValues[1] - (float)fltPhysValues[0]) * (fltH1Min - (float)fltValues[0]) / ((float)fltValues[1] - (float)fltValues[0]);
								else
								{
									// Die Ausblendgrenze liegt zwischen dem i-ten und dem i+1-ten Punkt, der i+1-te Punkt wird zur Ausblendgrenze
									float fltH2_Int = (float)fltValues[i];
									float fltH1_Int = (float)fltPhysValues[i];

									float fltH2_Ext = (float)fltValues[i + 1];
									float fltH1_Ext = (float)fltPhysValues[i + 1];

									// Continuing the example, interpolating between (1,2.5) and
									// (3,7.5) at distance 2 gives 2.5+5*(2-1)/(3-1)=5. The last
									// point becomes (2,5).
									fltPhysValues[i + 1] = fltH1_Int + ((fltH1_Ext - fltH1_Int) * (fltH1Min - fltH2_Int) / (fltH2_Ext - fltH2_Int));
								}
								fltValues[i + 1] = fltH1Min;
								break;
							}
						}

						// Zu hohe Abstandswerte löschen
						for (int i = (pointCnt - 1); i > 0; i--)
						{
							if ((float)fltValues[i] > fltH1Min)
							{
								fltValues.Remove(fltValues[i]);
								fltPhysValues.Remove(fltPhysValues[i]);
							}
						}
					}

					// Falls im Ausblendungsbereich keine Punkte liegen, werden auch keine weiteren Ansprüche
					// an die Linearisierungstabelle gestellt, daher hat die Linearisierungstabelle ggf.
					// keine Stützpunkte mehr (ArrayList fltValues ist leer)
					if (fltValues.Count > 0)
					{
						float[] values = (float[])fltValues.ToArray(typeof(float));
						float[] physValues = (float[])fltPhysValues.ToArray(typeof(float));

						// The span between the first and last distance is passed as the table
						// volume. In the example it is 2-0=2.
						float volume = (float)fltValues[fltValues.Count - 1] - (float)fltValues[0];

						managerLinTab.CreateNewTable(volume, values, physValues);
					}

					// Übernahme der Daten für mobile Linearisierung
					ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray TabProzX = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
					ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray TabProzY = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

					// The device table always has 32 entries. Entries beyond the manager's points
					// are padded with 100/100 so they do not alter the curve.
					for (int i = 0; i <= 31; i++)
					{
						if (i < managerLinTab.PercentTable.Pts.Count)
						{
							TabProzX.Variables[i].ValueDbl = managerLinTab.PercentTable.Pts[i].X;
							TabProzY.Variables[i].ValueDbl = managerLinTab.PercentTable.Pts[i].Y;
						}
						else
						{
							TabProzX.Variables[i].ValueDbl = 100;
							TabProzY.Variables[i].ValueDbl = 100;
						}
					}
					// The changed flag is set on the whole array because only the elements were
					// written, not the arrays themselves.
					arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
					arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

					// PA devices take the largest physical value as the AI block's output high
					// scale. Other devices take it as the scaled maximum. The low end is always 0
					// because the fade-out shift starts the table at 0.
					if (IsPa(arg))
					{
						arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);
						arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
						arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
						arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
						// This reads the last list entry, which is only present if at least one
						// point survived the parsing and fading out.
						if (fltPhysValues.Count > 0)
							arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineValue((double)(float)fltPhysValues[fltPhysValues.Count - 1]);
						arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineValue(0);
					}
					else
					{
						if (fltPhysValues.Count > 0)
							arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue((double)(float)fltPhysValues[fltPhysValues.Count - 1]);
						arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(0);

						if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)
							arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
						else
							arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(2);
					}

					// This test only picks out the distance manager type. The other branch runs
					// for any other manager type.
					if (managerLinTab is ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManagerPlicsLightForDistanceMeasurement)
					{
						// The raw maximum distance from before fading out is used here. With empty
						// distance 5, maximum distance 4, H1=1 and H2=1, this gives empty
						// adjustment 5-4+1=2, full adjustment 5-1=4 and socket correction 5-4=1.
						float neLeer = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - fltMaxValue + fltFadeOutH1;
						float neVoll = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - fltFadeOutH2;
						float socketCorrection = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - fltMaxValue;

						arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue((double)neLeer);
						arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue((double)neVoll);

						// The offset is stored only for flow (selection 4).
						if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)
							arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl = socketCorrection;

					}
					else
					{
						float fltSocket = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;

						// fltSocket was set to 0 above, so empty is max-H1 and full is H2 in this
						// branch.
						float neLeer = -fltSocket + fltMaxValue - fltFadeOutH1;
						float neVoll = -fltSocket + fltFadeOutH2;

						arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue((double)neLeer);
						arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue((double)neVoll);

						float socketCorrection = fltSocket;

						if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4)
							arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl = socketCorrection;
					}
				}
			}
		}


		/// <summary>
		/// 
		/// Function executed when leaving a page in the Assistant so data can be moved, if appropriate
		/// Points the Linearisation curve type (universal, standard or Special) to the curve selected in the Vessel Type page (Universal, standard or Special)
		/// Note that if the 'vessel type' choice page is hidden the default choice made in the xml file will point the Linearisation curve type to the correct one
		/// This function only overwrites the curve type in the event the Vessel type is one of the first nine options.
		/// 
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,LinarizationCurve_CurveType")]
		[UsedFunctions("")]
		public void PostPageLinAssistFlowLinType(DtmMethodArgument arg)
		{
			// Values below 9 are copied one to one into the curve type. Open-channel types 9 and
			// above leave the curve type as it is.
			if (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt < 9) // Assuming the values 0,1,2,3 are still Universal, Standard, Special, Level linear - OCL 9 and up are the open channel curve types
			{
				arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
				// The changed flag has to be set because the value was assigned directly and not
				// through SetOfflineValue.
				arg.Variables.GetVariable("LinarizationCurve_CurveType").SetOfflineChanged(); // To make the curve selection 'stick'
			}
		}

		/// <summary>
		/// Data transfer at the end of the calibrate assistant
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		[DtmFunctionAttribute("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
		[UsedVariables("Level_AdjustmentData_MinPhysicalValue,LinAssist_AdjustMinPhysical,Level_AdjustmentData_MaxPhysicalValue,LinAssist_AdjustMaxPhysical")]
		[UsedFunctions("")]
		public void PostPageLinAssistAdjustment(DtmMethodArgument arg)
		{
			// SetOfflineValue is used rather than a direct assignment so the values are written as
			// offline changes.
			arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue((double)arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl);
			arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue((double)arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl);
		}

		/// <summary>
		/// Calculates the height span from the adjustment values of the assistant
		/// </summary>
		/// <param name="arg">The actual variables' object.</param>
		/// <returns>The current height span.</returns>
		private float GetHeightSpan(DtmMethodArgument arg)
		{
			double nullPrc = 0.0;
			double voll = 0.0;

			DtmMethodsBase.NormalizePhysAdjTo100Percent(
				arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl,
				arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl,
				100,
				100,
				ref nullPrc, ref voll);

			// This returns the first normalised output minus the second, both computed on a
			// 100/100 basis.
			return (float)(nullPrc - voll);
		}

		#endregion

		#endregion

		#region Other function (normal functions inside the dtm)

		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string IsDistanceMeasurement(DtmMethodArgument arg)
		{
			// This returns "true" for every call and does not read arg.
			return "true";
		}

		#endregion

  }
}
