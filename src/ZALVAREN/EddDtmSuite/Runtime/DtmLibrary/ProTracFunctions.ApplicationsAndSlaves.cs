/*
 * Answers UI questions for the device configuration pages and keeps the application selection and
 * the slave input lists consistent. Every decision reads the shared InstanceVariables, mostly
 * ApplicationTypeSel, and many are also gated by IsCompatibleVersion letter checks.
 * ChangeApplication writes a new application code and resets the dependent options, marking each
 * write with SetOfflineChanged. For slaves, GetInputListName maps a slave role to its address
 * array variable, the count methods say how many entries are in use, SlaveIndexInList scans that
 * array, GetSlaveUsage merges the results over all roles, and GetSlaveUsageText turns the result
 * into dictionary text.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
		//**********************************************************************
		// page-/variable visibility functions																		
		//**********************************************************************

		#region -------------------- Visibility --------------------

        [DtmFunction("Anzeige der Density-Elemente auf der Seite Istwertkorrektur (manuell)")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("CheckForDensityApp,IsCompatibleVersion,StandardizationVisible")]
        public bool StandardizationValueDensityVisible(DtmMethodArgument arg)
        {
            // The result stays false unless all three nested gates pass.
            bool visible = false;

            // The raw integer is cast to Applications so CheckForDensityApp can test it against
            // its code list. Because the checks are nested, StandardizationVisible runs only after
            // the density and version "B" checks have both passed.
            if (CheckForDensityApp((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt))
                if (IsCompatibleVersion("B", arg.Variables))
                    if (StandardizationVisible(arg))
                        visible = true;

            return visible;
        }

		[DtmFunction("Anzeige der Density-Elemente auf der Seite Istwertkorrektur (manuell)")]
		[UsedVariables("ApplicationTypeSel,WeighCalibrationPoints")]
        [UsedFunctions("")]
        public bool AdjustCalInfoVisible(DtmMethodArgument arg)
        {
            bool visible = false;
			
			// Both conditions must hold: application code 5 and a point count above zero. A count
			// of 0 or a negative value hides the element even for code 5.
			if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 5)
				if(arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt > 0)
					visible = true;
			
            return visible;
        }

        [DtmFunction("Anzeige der max. Dampfdichtekompensation auf der Seite Spezialparameter")]
        [UsedVariables("ApplicationTypeSel,OptVaporcomp")]
        [UsedFunctions("")]
        public bool VaporGainMaxVisible(DtmMethodArgument arg)
        {
            bool visible = false;

            // Any non-zero OptVaporcomp counts, not only 1. For example, code 1 with OptVaporcomp
            // = 2 gives true, and code 1 with 0 gives false.
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 1)
                if (arg.Variables.GetVariable("OptVaporcomp").ValueInt != 0)
                    visible = true;

            return visible;
        }

        [DtmFunction("Anzeige des Dichte-Messwertes")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool DensityVisible(DtmMethodArgument arg)
        {
            bool visible = false;

            // Only application code 4 shows the density value. Every other code, including other
            // density codes such as 2 or 3, returns false.
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 4)
                visible = true;

            return visible;
        }

        [DtmFunction("Anzeige Y-Linearisierungswert für Dichteanwendungen")]
		[UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool DensityCalibrationVisible(DtmMethodArgument arg)
        {
            bool visible = false;

			// These six codes are the same set that CheckForDensityApp tests, but they are written
			// out here, so changing one list does not change the other. The variable is looked up
			// again for each comparison, until one matches.
			if ((arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 2) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 3) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 4) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 7) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 8) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 9))
                	visible = true;

            return visible;
        }

        [DtmFunction("Anzeige Y-Linearisierungswert für Füllstandsanwendungen")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool LevelCalibrationVisible(DtmMethodArgument arg)
        {
			bool visible = false;

			// Codes 1 and 6 do not overlap the density set above. For code 5, neither this nor
			// DensityCalibrationVisible is true, so neither Y-linearisation element shows.
			if( (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 1) ||
				(arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == 6))
				visible = true;

            return visible;
        }

        [DtmFunction("Anzeige Korrelationskoeffizient")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationDensity,IsApplicationWeighScale")]
        public bool CorrelationCoeffVisible(DtmMethodArgument arg)
        {
            // The || short-circuits, so IsApplicationWeighScale runs only when
            // IsApplicationDensity returns false.
            if (IsApplicationDensity(arg) || IsApplicationWeighScale(arg))
                return true;
            else
                return false;
        }

        [DtmFunction("Anzeige Messwert Durchfluss")]
        [UsedVariables("")]
        [UsedFunctions("IsDigitalInputFrequencyFlow,InpAnalogFlowMeterVisible")]
        public bool FlowRateVisible(DtmMethodArgument arg)
        {
            // Either source of a flow value makes the flow rate visible. The analog check runs
            // only when the digital frequency check is false.
            if (IsDigitalInputFrequencyFlow(arg) || InpAnalogFlowMeterVisible(arg))
                return true;
            else
                return false;
        }

        [DtmFunction("Anzeige Messwert Prozessgeschwindigkeit")]
        [UsedVariables("")]
        [UsedFunctions("IsDigitalInputFrequencyProcessSpeed,InpAnalogProcessSpeedVisible")]
        public bool ProcessSpeedVisible(DtmMethodArgument arg)
        {
            // The same pattern as FlowRateVisible, applied to process speed: either the digital
            // frequency input or the analog input is enough.
            if (IsDigitalInputFrequencyProcessSpeed(arg) || InpAnalogProcessSpeedVisible(arg))
                return true;
            else
                return false;
        }

        [DtmFunction("Anzeige der Seite Anhaftungen bei Grenzstandmessungen oder Istwertkorrektur (ab Version 2.0)")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsApplicationPointLevel")]
        public bool AdhereVisible(DtmMethodArgument arg)
        {
            // The version "J" check comes first. When it fails, the application check is not
            // evaluated at all.
            if (IsCompatibleVersion("J", arg.Variables) && IsApplicationStdSlaveOrPointLevel(arg))
                return true;
            else
                return false;
        }

        [DtmFunction("Anzeigewert 2 auf Seite Display anzeigen (ab Version 2.0)")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsApplicationPointLevel")]
        public bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            // The result depends only on whether PlicscomPageIdSel equals 10004. No version or
            // application check is made here.
            if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == 10004)
                return true;
            else
                return false;
        }

    #endregion

    #region -------------------- COMISSIONING --------------------

        /// <summary>
        /// Combines the local master check with a service check taken from the function set
        /// resolved for the current context's namespace.
        /// </summary>
        [DtmFunction("Ist das Gerät ein Kommunikation Master")]
        [UsedVariables("MgcAddress")]
        [UsedFunctions("")]
        public bool IsCommunicationMasterVisible(DtmMethodArgument arg)
        {
            // get local instance of device functions
            DtmMethodsBase f = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			
			// The resolved function set f is obtained before the condition. IsZalvarenService on
			// it runs only when IsCommunicationMaster is already true.
			if (IsCommunicationMaster(arg) && f.IsZalvarenService(arg))
                return true;
            else
                return false;
        }

        [DtmFunction("Ist das Gerät ein Kommunikation Master")]
        [UsedVariables("MgcAddress")]
        [UsedFunctions("")]
        public bool IsCommunicationMaster(DtmMethodArgument arg)
        {
            // Only the address 99 is treated as master. Every other MgcAddress value returns
            // false.
            if (arg.Variables.GetVariable("MgcAddress").ValueInt == 99)
                return true;
            else
                return false;
        }

        [DtmFunction("Messwert Massenbelag mit Einheit lb/ft = 247 verfügbar")]
        [UsedVariables("ApplicationTypeSel,WeighAdjustUnit")]
        [UsedFunctions("")]
        public bool MassLayerFeetVisible(DtmMethodArgument arg)
        {
            // Three gates apply in order: the application must be weighScale, the version must be
            // at least compatible with "G", and the unit must be in the list below. For example,
            // weighScale at version "G" with unit 84 gives true, while unit 248 gives false here.
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale)
            {
                if (IsCompatibleVersion("G", arg.Variables))
                {
                    switch (arg.Variables.GetVariable("WeighAdjustUnit").ValueInt)
                    {
                        // 247 and 80 to 88 fall through to one shared return. Units 248 and 73 to
                        // 79 belong to MassLayerMeterVisible, and the two lists do not overlap, so
                        // at most one of the two methods is true for a given unit.
                        case 247:
                        case 80:
                        case 81:
                        case 82:
                        case 83:
                        case 84:
                        case 85:
                        case 86:
                        case 87:
                        case 88:
                            return true;
                    }
                }
            }

            return false;
        }

        [DtmFunction("Messwert Massenbelag mit Einheit kg/m = 248 verfügbar")]
        [UsedVariables("ApplicationTypeSel,WeighAdjustUnit")]
        [UsedFunctions("")]
        public bool MassLayerMeterVisible(DtmMethodArgument arg)
        {
            // Same structure as MassLayerFeetVisible, with the unit set 248 and 73 to 79.
            if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale)
            {
                if (IsCompatibleVersion("G", arg.Variables))
                {
                    switch (arg.Variables.GetVariable("WeighAdjustUnit").ValueInt)
                    {
                        case 248:
                        case 73:
                        case 74:
                        case 75:
                        case 76:
                        case 77:
                        case 78:
                        case 79:
                            return true;
                    }
                }
            }

            return false;
        }

        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
			// This override reports a real-time clock regardless of the arguments.
			return true;
        }

        [DtmFunction("Eingang Fremdstrahlungsunterdrückung sichtbar?")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool OptXRaySuppressionAvailable(DtmMethodArgument arg)
        {
            // Needs version "K", and the application must be neither weighScale nor code 7. Both
            // application comparisons must pass.
            if (IsCompatibleVersion("K", arg.Variables))
                if (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt != (int)Applications.weighScale
                    && arg.Variables.GetVariable("ApplicationTypeSel").ValueInt != 7)
                    return true;

            return false;
        }

        [DtmFunction("DetailedState nur sichtbar, wenn Gerätestatus nicht OK ist")]
        [UsedVariables("ZalvarenState")]
        [UsedFunctions("")]
        public bool DetailedStateVisible(DtmMethodArgument arg)
        {
            // When communication is not possible, the short-circuit skips reading DeviceState, and
            // the result is false. Any non-zero state shows the detail.
            if (arg.Context.CommunicationPossible && (arg.Variables.GetVariable("DeviceState").ValueInt != 0))
                return true;
            else
                return false;
        }

		#endregion


		//**********************************************************************
		// page-/variable help functions																		
		//**********************************************************************
		#region -------------------- HELP-----------------------------

        [DtmFunction]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool IsApplication(DtmMethodArgument arg, params Applications[] apps)
        {
            // Reads the selected code once and compares it with each entry of the params array in
            // turn. An empty array returns false. For example, IsApplication(arg,
            // Applications.density, Applications.level) is true when either one is selected.
            int app = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            bool b = false;
            for (int i = 0; i < apps.Length; i++)
                if (app == (int)apps[i])
                {
                    b = true;
                    break;
                }

            return b;
        }

        [DtmFunction("Auswahl der möglichen Slaves")]
        [UsedVariables("ApplicationTypeSel,ApprovalSil")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool IsPossibleInputForApplication(DtmMethodArgument arg, InputTypes inp)
        {
            // Decides, per selected application and SIL approval, whether an input type can be
            // configured. Any pair not listed below stays false, and so does any application
            // missing from the outer switch.
            bool ret = false;

            // The device type id is read up front but is only used in the SIL branch of the level
            // case.
            string dt_InData = arg.Context.DeviceTypeId;

            Applications app_sel = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            // Zero means no SIL approval. For every application except level, a non-zero value
            // disallows all inputs, because only the _sil == 0 blocks set ret.
            int _sil = arg.Variables.GetVariable("ApprovalSil").ValueInt;

            switch (app_sel)
            {
                case Applications.density:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.density:
                            case InputTypes.summation:
                            case InputTypes.temperature:
                                ret = true;
                                break;
                            // X-ray suppression is allowed only from version "K". The same gate
                            // repeats for summationSlave, massFlow, pointLevel and level.
                            case InputTypes.xRaySuppression:
                                if (IsCompatibleVersion("K", arg.Variables))
                                    ret = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Applications.summationSlave:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.autoStandardize:
                                ret = true;
                                break;
                            case InputTypes.xRaySuppression:
                                if (IsCompatibleVersion("K", arg.Variables))
                                    ret = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Applications.massFlow:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.xRay:
                            case InputTypes.temperature:
                            case InputTypes.flow:
                                ret = true;
                                break;
                            // For mass flow, auto-standardise is additionally gated by version
                            // "B", unlike the level case, which allows it unconditionally.
                            case InputTypes.autoStandardize:
                                if (IsCompatibleVersion("B", arg.Variables))
                                    ret = true;
                                break;
                            case InputTypes.xRaySuppression:
                                if (IsCompatibleVersion("K", arg.Variables))
                                    ret = true;
                                break;  
                            default:
                                break;
                        }
                    }
                    break;
                case Applications.weighScale:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.summation:
                            case InputTypes.xRay:
                            case InputTypes.processSpeed:
                                ret = true;
                                break;
                            // For weigh scale, moisture needs version "H" and auto null rate needs
                            // "J". Summation, X-ray and process speed have no version gate.
                            case InputTypes.moist:
                                if (IsCompatibleVersion("H", arg.Variables))
                                    ret = true;
                                break;
                            case InputTypes.autoNullrate:
                                if (IsCompatibleVersion("J", arg.Variables))
                                    ret = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Applications.pointLevel:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.xRay:
                                ret = true;
                                break;
                            case InputTypes.xRaySuppression:
                                if (IsCompatibleVersion("K", arg.Variables))
                                    ret = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case Applications.level:
                    if (_sil == 0)
                    {
                        switch (inp)
                        {
                            case InputTypes.summation:
                            case InputTypes.autoStandardize:
                            case InputTypes.xRay:
                                ret = true;
                                break;
                            // Vapour compensation needs version "F". Norm compensation delegates
                            // entirely to InputNormCompensationVisible.
                            case InputTypes.vapor:
                                if (IsCompatibleVersion("F", arg.Variables))
                                    ret = true;
                                break;
                            case InputTypes.norm:
                                if (InputNormCompensationVisible(arg))
                                    ret = true;
                                break;
                            case InputTypes.xRaySuppression:
                                if (IsCompatibleVersion("K", arg.Variables))
                                    ret = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // For level with a SIL approval, the only possible input is summation, and
                        // it is allowed only when the device type resolves to the soliAndFiber
                        // class.
                        switch (inp)
                        {
                            case InputTypes.summation:
                                ProtracDeviceClass deviceClass = GetDeviceClass(dt_InData);
                                if (deviceClass == ProtracDeviceClass.soliAndFiber)
                                    ret = true;
                                else
                                    ret = false;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }

            return ret;

        }

        [DtmFunction]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsMandatoryInputForApplication(DtmMethodArgument arg, InputTypes inp)
        {
            // Only two pairs are mandatory: flow for massFlow and process speed for weighScale.
            // Every other combination returns false.
            bool m = false;

            Applications app_sel = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            switch (app_sel)
            {
                case Applications.massFlow:
                    switch (inp)
                    {
                        case InputTypes.flow:
                            m = true;
                            break;
                        default:
                            break;
                    }
                    break;
                case Applications.weighScale:
                    switch (inp)
                    {
                        case InputTypes.processSpeed:
                            m = true;
                            break;
                        default:
                            break;
                    }
                    break;

				default:
					break;
			}

			return m;
		}


		[DtmFunction]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool CheckForDensityApp(Applications application)
		{
			// Switching on the integer value means out-of-range codes simply return false. The set
			// 2, 3, 4, 7, 8 and 9 matches the literal list in DensityCalibrationVisible.
			switch ((int)application)
			{
				case 2:
				case 3:
				case 4:
				case 7:
				case 8:
				case 9:
					return true;
			}
			return false;
		}

		[DtmFunction]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool CheckForWeighScaleApp(Applications application)
		{
			// Both the weigh scale itself and its summation slave count as a weigh-scale
			// application.
			switch (application)
			{
				case Applications.weighScale:
				case Applications.weighScaleSumSlave:
					return true;
			}
			return false;
		}
		#endregion


		//**********************************************************************
		// page-/variable help functions																		
		//**********************************************************************
		#region -------------------- Applications and Slaves --------------------

		[DtmFunction("Anwendung ändern und mit Defaultwerten vorbelegen")]
		[UsedVariables("ApplicationTypeSel,DeviceUnit,DensityAdjustUnit,LevelAdjustUnit,PvUnit,OptSummation,OptAutostandardize,InpAutostandardizeDig,OptVaporcomp,OptXRay,InpXRayDig,OptTempcomp,OptMoistcomp,InpMoist,InpFlow,InpProcessSpeed,OptXRaySuppression")]
		[UsedFunctions("IsCompatibleVersion")]
		public void ChangeApplication(DtmMethodArgument arg, Applications newApplication)
		{
			// The new code is stored and marked for offline transfer first. The unit branch below
			// tests the newApplication argument, not the variable.
			arg.Variables.GetVariable("ApplicationTypeSel").ValueInt = (int)newApplication;
			arg.Variables.GetVariable("ApplicationTypeSel").SetOfflineChanged();

			// DeviceUnit takes the adjust unit of the matching family. Density is tested before
			// weigh scale, and anything else falls back to the level unit.
			if (CheckForDensityApp(newApplication))
				arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
			else if (CheckForWeighScaleApp(newApplication))
				arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
			else
				arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;

			// PvUnit is written through ChangeVariable with the string form of
			// GetProcessValueUnit's result, after ApplicationTypeSel and DeviceUnit have been
			// updated.
			ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
							
			// Each option or input that depends on the application is set to 0 and then marked
			// with SetOfflineChanged.
			arg.Variables.GetVariable("OptSummation").ValueInt = 0;
			arg.Variables.GetVariable("OptSummation").SetOfflineChanged();
			arg.Variables.GetVariable("OptAutostandardize").ValueInt = 0;
			arg.Variables.GetVariable("OptAutostandardize").SetOfflineChanged();
			arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt = 0;
			arg.Variables.GetVariable("InpAutostandardizeDig").SetOfflineChanged();
			arg.Variables.GetVariable("OptVaporcomp").ValueInt = 0;
			arg.Variables.GetVariable("OptVaporcomp").SetOfflineChanged();
			arg.Variables.GetVariable("OptXRay").ValueInt = 0;
			arg.Variables.GetVariable("OptXRay").SetOfflineChanged();
			arg.Variables.GetVariable("InpXRayDig").ValueInt = 0;
			arg.Variables.GetVariable("InpXRayDig").SetOfflineChanged();
			arg.Variables.GetVariable("OptTempcomp").ValueInt = 0;
			arg.Variables.GetVariable("OptTempcomp").SetOfflineChanged();

			// Moisture options are cleared only when the device is at least version "H" and not
			// SIL approved.
			if (IsCompatibleVersion("H", arg.Variables))
				if (IsNotSIL(arg))
				{
					arg.Variables.GetVariable("OptMoistcomp").ValueInt = 0;
					arg.Variables.GetVariable("OptMoistcomp").SetOfflineChanged();
					arg.Variables.GetVariable("InpMoist").ValueInt = 0;
        		}

			// Norm compensation and auto null rate exist only from version "J", so they are
			// cleared only there.
			if (IsCompatibleVersion("J", arg.Variables))
			{
				arg.Variables.GetVariable("OptNormCompensation").ValueInt = 0;
				arg.Variables.GetVariable("OptNormCompensation").SetOfflineChanged();
				arg.Variables.GetVariable("OptAutoNullrate").ValueInt = 0;
				arg.Variables.GetVariable("OptAutoNullrate").SetOfflineChanged();
			}

			// X-ray suppression is cleared only from version "K", the same gate that
			// IsPossibleInputForApplication uses for that input.
			if(IsCompatibleVersion("K", arg.Variables))
			{
				arg.Variables.GetVariable("OptXRaySuppression").ValueInt = 0;
				arg.Variables.GetVariable("OptXRaySuppression").SetOfflineChanged();
			}

			// Mass flow starts with InpFlow = 1, and every other application with 0. This matches
			// IsMandatoryInputForApplication, which treats flow as mandatory only for massFlow.
			if (newApplication == Applications.massFlow)
			{
				arg.Variables.GetVariable("InpFlow").ValueInt = 1;
			}
			else
			{
				arg.Variables.GetVariable("InpFlow").ValueInt = 0;
			}
			arg.Variables.GetVariable("InpFlow").SetOfflineChanged();
			arg.Variables.GetVariable("InpProcessSpeed").ValueInt = 0;
			arg.Variables.GetVariable("InpProcessSpeed").SetOfflineChanged();
			
			// The display selection is reset for every application change. The second displayed
			// value is reset only from version "J".
			arg.Variables.GetVariable("DisplayValueSel").ValueInt = 0;
			arg.Variables.GetVariable("DisplayValueSel").SetOfflineChanged();
            
            if (IsCompatibleVersion("J", arg.Variables))
            {
                arg.Variables.GetVariable("DisplayedValue2").ValueInt = 0;
                arg.Variables.GetVariable("DisplayedValue2").SetOfflineChanged();
            }
        }

		[DtmFunction]
        [UsedVariables("")]
        [UsedFunctions("")]
		public string GetInputListName(Applications slaveApplication)
		{
			// Maps a slave role to the name of the array variable holding its input addresses.
			// summationSlave and weighScaleSumSlave share one list. Any other role returns "",
			// which SlaveIndexInList treats as having no list.
			string inpListName = "";

			switch (slaveApplication)
			{
				case Applications.xRayAlarm:
					inpListName = "InpXRayAddr";
					break;
				case Applications.vaporCompensation:
					inpListName = "InpVaporcompAddr";
					break;
				case Applications.stdSlave:
					inpListName = "InpAutostandardizeAddr";
					break;
				case Applications.summationSlave:
					inpListName = "InpSummationAddr";
					break;
				case Applications.weighScaleSumSlave:
					inpListName = "InpSummationAddr";
					break;
				case Applications.normCompensation:
					inpListName = "InpNormCompAddr";
					break;
			}
			return inpListName;
		}

        [DtmFunction("Gibt den Parametername für den Korrekturwert der automatischen Istwertkorrektur aus")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public string GetInpAutostandardizeValName(InstanceVariables variables)
        {
            // From version "J" the correction value is read from a different parameter name. Older
            // versions use the plain name.
            if (IsCompatibleVersion("J", variables))
                return "InpAutostandardizeAutoVal";
            else
                return "InpAutostandardizeVal";
        }
        
        [DtmFunction]
		[UsedVariables("")]
        [UsedFunctions("GetInputListName")]
		public int GetInputListMaxCount(Applications slaveApplication, InstanceVariables variables)
		{
			// The count is the number of elements in the array variable's Variables collection,
			// which does not depend on the option settings that GetInputCount reads.
			int maxCount = ((variables.GetVariable(GetInputListName(slaveApplication)) as InstanceVariableArray).Variables).Count;
			return maxCount;
		}

		[DtmFunction("Anzahl der Eingänge für eine bestimmte Verwendung (mit Digitaleingang)")]
        [UsedVariables("InpXRayDig,OptXRay,OptVaporcomp,InpAutostandardizeDig,OptAutostandardize,OptSummation")]
        [UsedFunctions("")]
        public int GetInputCount(Applications slaveApplication, InstanceVariables variables)
		{
			// Counts the configured inputs for a role. For X-ray and auto-standardise, a set
			// digital-input flag adds one. For example, OptXRay = 2 with InpXRayDig = 1 gives 3.
			// Roles not listed return 0.
			int inpCount = 0;

			switch (slaveApplication)
			{
				case Applications.xRayAlarm:
					if (variables.GetVariable("InpXRayDig").ValueInt == 0)
						inpCount = variables.GetVariable("OptXRay").ValueInt;
					else
						inpCount = variables.GetVariable("OptXRay").ValueInt + 1;
					break;
				case Applications.vaporCompensation:
					inpCount = variables.GetVariable("OptVaporcomp").ValueInt;
					break;
				case Applications.stdSlave:
					if (variables.GetVariable("InpAutostandardizeDig").ValueInt == 0)
						inpCount = variables.GetVariable("OptAutostandardize").ValueInt;
					else
						inpCount = variables.GetVariable("OptAutostandardize").ValueInt + 1;
					break;
				case Applications.summationSlave:
					inpCount = variables.GetVariable("OptSummation").ValueInt;
					break;
				case Applications.weighScaleSumSlave:
					inpCount = variables.GetVariable("OptSummation").ValueInt;
					break;
                case Applications.normCompensation:
					inpCount = variables.GetVariable("OptNormCompensation").ValueInt;
					break;
			}
			return inpCount;
		}

        [DtmFunction("Anzahl der Slaves für eine bestimmte Verwendung (ohne Digitaleingang)")]
        [UsedVariables("OptXRay,OptVaporcomp,OptAutostandardize,OptSummation")]
        [UsedFunctions("")]
        public int GetSlaveInputCount(Applications slaveApplication, InstanceVariables variables)
        {
            // Differs from GetInputCount only for xRayAlarm, where the digital flag adds nothing:
            // OptXRay = 2 with InpXRayDig = 1 gives 2 here. stdSlave still adds one.
            // SlaveIndexInList uses this count as its scan length.
            int inpCount = 0;

            switch (slaveApplication)
            {
                case Applications.xRayAlarm:
                    inpCount = variables.GetVariable("OptXRay").ValueInt;
                    break;
                case Applications.vaporCompensation:
                    inpCount = variables.GetVariable("OptVaporcomp").ValueInt;
                    break;
                case Applications.stdSlave:
                    if (variables.GetVariable("InpAutostandardizeDig").ValueInt == 0)
                        inpCount = variables.GetVariable("OptAutostandardize").ValueInt;
                    else
                        inpCount = variables.GetVariable("OptAutostandardize").ValueInt + 1;
                    break;
                case Applications.summationSlave:
                    inpCount = variables.GetVariable("OptSummation").ValueInt;
                    break;
                case Applications.weighScaleSumSlave:
                    inpCount = variables.GetVariable("OptSummation").ValueInt;
                    break;
                case Applications.normCompensation:
                    inpCount = variables.GetVariable("OptNormCompensation").ValueInt;
                    break;
            }
            return inpCount;
        }

        [DtmFunction]
		[UsedVariables("TempCompPoints,TempCompApiPoints")]
        [UsedFunctions("GetInputCount")]
        public int GetArrayListCount(string listParName, InstanceVariables variables)
		{
			// Maps an array parameter name to the number of entries in use. The temperature
			// compensation pairs share point counts, and address lists go through GetInputCount,
			// including the digital extra. Any other name yields 0.
			int listCount = 0;

			switch (listParName)
			{
				case "TempCompDensity":
				case "TempCompTemp":
                    listCount = variables.GetVariable("TempCompPoints").ValueInt;
					break;
				case "TempCompApiDensity":
				case "TempCompApiCoeff":
                    listCount = variables.GetVariable("TempCompApiPoints").ValueInt;
					break;
				case "InpXRayAddr":
					listCount = GetInputCount(Applications.xRayAlarm, variables);
					break;
				case "InpAutostandardizeAddr":
					listCount = GetInputCount(Applications.stdSlave, variables);
					break;
				case "InpSummationAddr":
					listCount = GetInputCount(Applications.summationSlave, variables);
					break;
				case "InpNormCompAddr":
					listCount = GetInputCount(Applications.normCompensation, variables);
					break;
			}
			return listCount;
		}

		[DtmFunction("Eingang auf gültigen Wert kontrollieren")]
        [UsedVariables("OptNormCompensation,OptAutoNullrate")]
        [UsedFunctions("")]
        public void CheckInputCount(InstanceVariables devData)
		{
			// A value of 255 in either option is replaced by 0. Every other value is left
			// unchanged.
			if (devData.GetVariable("OptNormCompensation").ValueInt == 255)
				devData.GetVariable("OptNormCompensation").ValueInt = 0;

			if (devData.GetVariable("OptAutoNullrate").ValueInt == 255)
				devData.GetVariable("OptAutoNullrate").ValueInt = 0;
		}

		[DtmFunction]
		[UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public Applications GetSlaveUsage(int address, ref bool multipleUse, InstanceVariables variables)
		{
			// Checks the address against each slave list in turn, and the last list containing it
			// decides the returned role. Finding it in a second list sets the multiple-use flag.
			// _multipleUse is also passed into each scan, which sets it when the address appears
			// twice within one list.
			bool _multipleUse = false;
			Applications app = Applications.undefined;

			if(SlaveIndexInList(address, ref _multipleUse, variables, Applications.xRayAlarm)>=0)
			{
				app = Applications.xRayAlarm;
			}
			if (SlaveIndexInList(address, ref _multipleUse, variables, Applications.vaporCompensation) >= 0)
			{
				if (app != Applications.undefined)
					_multipleUse = true;
				app = Applications.vaporCompensation;
			}
			if (SlaveIndexInList(address, ref _multipleUse, variables, Applications.stdSlave) >= 0)
			{
				if (app != Applications.undefined)
					_multipleUse = true;
				app = Applications.stdSlave;
			}
			// The summation list is checked only for application code 1, and the weigh-scale
			// summation list only when weighScale is selected. Under any other application, those
			// lists are ignored.
			if (variables.GetVariable("ApplicationTypeSel").ValueInt == 1)
			{
				if (SlaveIndexInList(address, ref _multipleUse, variables, Applications.summationSlave) >= 0)
				{
					if (app != Applications.undefined)
						_multipleUse = true;
					app = Applications.summationSlave;
				}
			}
			if (variables.GetVariable("ApplicationTypeSel").ValueInt == (int)Applications.weighScale)
			{
				if (SlaveIndexInList(address, ref _multipleUse, variables, Applications.weighScaleSumSlave) >= 0)
				{
					if (app != Applications.undefined)
						_multipleUse = true;
					app = Applications.weighScaleSumSlave;
				}
			}
			// The caller's flag is overwritten, not combined. For example, an address found in
			// both the X-ray and standardisation lists returns stdSlave with multipleUse true.
			multipleUse = _multipleUse;
			return app;
		}

		[DtmFunction]
		[UsedVariables("")]
        [UsedFunctions("")]
        public string GetSlaveUsageText(int address, DtmMethodArgument arg)
		{
			// Maps the role found by GetSlaveUsage to a dictionary text. Both summation roles
			// share one key, and an undefined role leaves the text empty.
			bool multipleUse = false;
            string text = "";
            Applications app = GetSlaveUsage(address, ref multipleUse, arg.Variables);
			switch (app)
			{
				case Applications.xRayAlarm:
					text = arg.Dictionary.Text("7603");
					break;
				case Applications.vaporCompensation:
					text = arg.Dictionary.Text("7606");
					break;
				case Applications.stdSlave:
					text = arg.Dictionary.Text("editor_sId_463");
					break;
				case Applications.summationSlave:
					text = arg.Dictionary.Text("7651");
					break;
				case Applications.weighScaleSumSlave:
					text = arg.Dictionary.Text("7651");
					break;
			}
			// Multiple use replaces any role text with one common entry, so the role found last is
			// not shown in that case.
			if (multipleUse)
                {
					text = arg.Dictionary.Text("editor_sId_354");
                }
			return text;
		}

		[DtmFunction]
		[UsedVariables("")]
		[UsedFunctions("")]
		public int SlaveIndexInList(int address, ref bool multipleUse, InstanceVariables variables, Applications app)
		{
			// Scans the first GetSlaveInputCount entries of the role's address list and returns
			// the last index that matches, or -1 when there is no match or no list name. For
			// example, the list [3, 7, 3] with address 3 returns 2 and sets multipleUse.
			int index = -1;
			string inpListNameName = GetInputListName(app);
			int listMaxCount = GetSlaveInputCount(app, variables);

			if (inpListNameName != "")
			{
				for (int i = 0; i < listMaxCount; i++)
				{
					// Tries the indexed element first. If that lookup returns null, the code falls
					// back to fetching the variable by name alone. Entries that are still null are
					// skipped.
					InstanceVariable inputAddress = variables.GetVariable(inpListNameName, "", 0, i);
					if (inputAddress == null)
                    {
						inputAddress = variables.GetVariable(inpListNameName);
					}
					if (inputAddress != null)
					{
						if (address == inputAddress.ValueInt)
						{
							// The flag is only ever set to true here, never cleared, so a value
							// passed in as true stays true.
							if (index != -1)
								multipleUse = true;
							index = i;
						}
					}
				}
			}
			return index;
		}

		#endregion

	}
}
