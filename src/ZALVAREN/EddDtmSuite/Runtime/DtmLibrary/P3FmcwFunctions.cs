namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using ZALVAREN.EddDtmSuite.Runtime;

    /// <summary>
    /// Maps the generic P3Functions names to this device family's parameter names and supplies its
    /// page and value visibility rules. Most overrides return fixed strings. Only the scaling
    /// names, the visibility checks and the two parameter numbers depend on the context or on
    /// variable values.
    /// </summary>
    public partial class P3FmcwFunctions : P3Functions
    {
        public P3FmcwFunctions() : 
                base()
        {
        }

        /// <summary>
        /// Gibt den Parameternamen für den globalen Änderungszähler an
        /// </summary>
        /// <returns>Parametername für GlobalChangeCounter</returns>
        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter()
        {
             return "ParameterModificationInfo_GlobalChangeCounter";
        }

        /// <summary>
        /// Gibt den Parameternamen für das Änderungsjahr an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Jahr</returns>
        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeYear()
        {
             return "ParameterModificationInfo_GlobalChangeYear";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Änderungsmonat an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Monat</returns>
        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMonth()
        {
             return "ParameterModificationInfo_GlobalChangeMonth";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Änderungstag an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Tag</returns>
        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeDay()
        {
             return "ParameterModificationInfo_GlobalChangeDay";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Änderungsstunde an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Stunde</returns>
        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeHour()
        {
             return "ParameterModificationInfo_GlobalChangeHour";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Änderungsminute an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Minute</returns>
        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMinute()
        {
             return "ParameterModificationInfo_GlobalChangeMinute";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Änderungsekunde an
        /// </summary>
        /// <returns>Parametername für Änderungsdatum Sekunde</returns>
        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeSecond()
        {
             return "ParameterModificationInfo_GlobalChangeSecond";
        }

        /// <summary>
        /// Gibt den Parameternamen für den max. Abgleichwert an
        /// </summary>
        /// <returns>Parametername für Max. Abgleichwert zurückgeben</returns>
        [DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPhysicalValue(DtmMethodArgument arg)
        {
             return "Level_AdjustmentData_MaxPhysicalValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für den min. Abgleichwert an
        /// </summary>
        /// <returns>Parametername für Min. Abgleichwert zurückgeben</returns>
        [DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPhysicalValue(DtmMethodArgument arg)
        {
             return "Level_AdjustmentData_MinPhysicalValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für den max. Abgleichwert in % an
        /// </summary>
        /// <returns>Parametername für Max. Abgleichwert in % zurückgeben</returns>
        [DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxPercentValue()
        {
             return "Level_AdjustmentData_MaxPercentValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für den min. Abgleichwert in % an
        /// </summary>
        /// <returns>Parametername für Min. Abgleichwert in % zurückgeben</returns>
        [DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinPercentValue()
        {
             return "Level_AdjustmentData_MinPercentValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Skalierungseinheit abhängig vom Bustyp an
        /// </summary>
        /// <returns>Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben</returns>
        [DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameScalingUnit(DtmMethodArgument arg)
        {
            string par = "";
            // The bus type comes from the device type id in the context, cast to Int64. PB and FF
            // devices use function block 1 output scale parameters. Every other bus type falls
            // back to the Level_Scaling parameters. The three methods that follow use the same
            // mapping, so all four should stay in step.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    par = "PA_FB1_OutScale_UnitCode";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    par = "FF_FB1_OutScale_UnitCode";
                    break;
                default:
                    par = "Level_Scaling_ScalingUnit";
                    break;
            }        
 
             return par;
        }

        /// <summary>
        /// Gibt den Parameternamen für das Skalierungsformat abhängig vom Bustyp an
        /// </summary>
        /// <returns>Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben</returns>
        [DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            string par = "";
            // Same bus mapping as GetParNameScalingUnit. Here the non-fieldbus default is the
            // number of decimal places shown on the display.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    par = "PA_FB1_OutScale_DecPoint";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    par = "FF_FB1_OutScale_DecPoint";
                    break;
                default:
                    par = "Level_Scaling_DecimalPlacesDisplay";
                    break;
            }        

            return par;
        }

        /// <summary>
        /// Gibt den Parameternamen für den min. Skalierungswert abhängig vom Bustyp an
        /// </summary>
        /// <returns>Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben</returns>
        [DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMinScale(DtmMethodArgument arg)
        {
            string par = "";
            // Same bus mapping as GetParNameScalingUnit, giving the low end of the output scale.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    par = "PA_FB1_OutScale_LoScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    par = "FF_FB1_OutScale_LoScale";
                    break;
                default:
                    par = "Level_Scaling_MinScaledValue";
                    break;
            }        

            return par;
        }

        /// <summary>
        /// Gibt den Parameternamen für den max. Skalierungswert abhängig vom Bustyp an
        /// </summary>
        /// <returns>Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben</returns>
        [DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameMaxScale(DtmMethodArgument arg)
        {
            string par = "";
            // Same bus mapping as GetParNameScalingUnit, giving the high end of the output scale.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                    par = "PA_FB1_OutScale_HiScale";
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    par = "FF_FB1_OutScale_HiScale";
                    break;
                default:
                    par = "Level_Scaling_MaxScaledValue";
                    break;
            }        

            return par;
        }

        /// <summary>
        /// Gibt den Parameternamen für die Geräteeinheit an
        /// </summary>
        /// <returns>Parametername für Geräteeinheit zurückgeben</returns>
        [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameDeviceUnit()
        {
             return "DeviceUnits_PhysicalValueUnit";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Parameterreset an
        /// </summary>
        /// <returns>Parametername für Parameterreset</returns>
        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameResetType()
        {
             return "ParameterReset_ActiveResetType";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Seriennummer der Zusatzelektronik an
        /// </summary>
        /// <returns>Parametername für die Seriennummer der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsSerialNo()
        {
             return "ElectronicsInformationAdditionalElectronics_ElectronicsSerialNo";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Elektronikvariante der Zusatzelektronik an
        /// </summary>
        /// <returns>Parametername für die Elektronikvariante der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariant()
        {
             return "ElectronicsInformationAdditionalElectronics_ElectronicsVariant";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Elektronikvariante-Index der Zusatzelektronik an
        /// </summary>
        /// <returns>Parametername für die Elektronikvariante-Index der Zusatzelektronik</returns>
        [DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsVariantIndex()
        {
             return "ElectronicsInformationAdditionalElectronics_ElectronicsVariantIndex";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Lin.-Prozent Wert an
        /// </summary>
        /// <returns>Parametername für Lin.-Prozent Wert</returns>
        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
             // The id argument is ignored, so every sub-device gets the same parameter.
             return "Level_ProportionalValueAndLinValues_Value2";
        }

        #region Echo-Storage Functions
        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_EventTrigger an
        /// </summary>
        /// <returns>Parametername für EchoStorage_EventTrigger</returns>
        [DtmFunction("Parametername für EchoStorage_EventTrigger")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_EventTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageEventTrigger()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_EventTrigger";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_RecordMode an
        /// </summary>
        /// <returns>Parametername für EchoStorage_RecordMode</returns>
        [DtmFunction("Parametername für EchoStorage_RecordMode")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_RecordMode")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageRecordMode()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_RecordMode";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_SampleTime_s an
        /// </summary>
        /// <returns>Parametername für EchoStorage_SampleTime_s</returns>
        [DtmFunction("Parametername für EchoStorage_SampleTime_s")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_SampleTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageSampleTimes()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_SampleTime_s";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StopMemoryFull an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StopMemoryFull</returns>
        [DtmFunction("Parametername für EchoStorage_StopMemoryFull")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_StopMemoryFull")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopMemoryFull()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_StopMemoryFull";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_TriggeredValue an
        /// </summary>
        /// <returns>Parametername für EchoStorage_TriggeredValue</returns>
        [DtmFunction("Parametername für EchoStorage_TriggeredValue")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_TriggeredValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageTriggeredValue()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_TriggeredValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_ValueDifference an
        /// </summary>
        /// <returns>Parametername für EchoStorage_ValueDifference</returns>
        [DtmFunction("Parametername für EchoStorage_ValueDifference")]
        [UsedVariables("EchoCurveStorageBaseRecordingConfiguration_ValueDifference")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageValueDifference()
        {
             return "EchoCurveStorageBaseRecordingConfiguration_ValueDifference";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StartTrigger an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StartTrigger</returns>
        [DtmFunction("Parametername für EchoStorage_StartTrigger")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StartTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTrigger()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StartTrigger";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StopTrigger an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StopTrigger</returns>
        [DtmFunction("Parametername für EchoStorage_StopTrigger")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StopTrigger")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTrigger()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StopTrigger";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StartTriggerCondition an
        /// </summary>
        /// <returns>Parametername für EchoStorageStartTriggerCondition</returns>
        [DtmFunction("Parametername für EchoStorageStartTriggerCondition")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StartTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerCondition()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StartTriggerCondition";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StopTriggerCondition an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StopTriggerCondition</returns>
        [DtmFunction("Parametername für EchoStorage_StopTriggerCondition")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StopTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerCondition()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StopTriggerCondition";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StartTriggerValue an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StartTriggerValue</returns>
        [DtmFunction("Parametername für EchoStorage_StartTriggerValue")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StartTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStartTriggerValue()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StartTriggerValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoStorage_StopTriggerValue an
        /// </summary>
        /// <returns>Parametername für EchoStorage_StopTriggerValue</returns>
        [DtmFunction("Parametername für EchoStorage_StopTriggerValue")]
        [UsedVariables("EchoCurveStorageExtendedRecordingConfiguration_StopTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageStopTriggerValue()
        {
             return "EchoCurveStorageExtendedRecordingConfiguration_StopTriggerValue";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoCurveStorageRecordingStatus_ActivationStatus an
        /// </summary>
        /// <returns>Parametername für EchoStorage_ActivationStatus</returns>
        [DtmFunction("Parametername für EchoStorage_ActivationStatus")]
        [UsedVariables("EchoCurveStorageRecordingStatus_ActivationStatus")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageActivationStatus()
        {
             return "EchoCurveStorageRecordingStatus_ActivationStatus";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoCurveStorageRecordingStatus_FirstEchoCurveTime_s an
        /// </summary>
        /// <returns>Parametername für EchoStorage_FirstEchoCurveTime_s</returns>
        [DtmFunction("Parametername für EchoStorage_FirstEchoCurveTime_s")]
        [UsedVariables("EchoCurveStorageRecordingStatus_FirstEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageFirstEchoCurveTimes()
        {
             return "EchoCurveStorageRecordingStatus_FirstEchoCurveTime_s";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoCurveStorageRecordingStatus_LastEchoCurveTime_s an
        /// </summary>
        /// <returns>Parametername für EchoStorage_LastEchoCurveTime_s</returns>
        [DtmFunction("Parametername für EchoStorage_LastEchoCurveTime_s")]
        [UsedVariables("EchoCurveStorageRecordingStatus_LastEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageLastEchoCurveTimes()
        {
             return "EchoCurveStorageRecordingStatus_LastEchoCurveTime_s";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoCurveStorageRecordingStatus_NumberRecordedEchoCurve an
        /// </summary>
        /// <returns>Parametername für EchoStorage_NumberRecordedEchoCurve</returns>
        [DtmFunction("Parametername für EchoStorage_NumberRecordedEchoCurve")]
        [UsedVariables("EchoCurveStorageRecordingStatus_NumberRecordedEchoCurve")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageNumberRecordedEchoCurve()
        {
             return "EchoCurveStorageRecordingStatus_NumberRecordedEchoCurve";
        }

        /// <summary>
        /// Gibt den Parameternamen für EchoCurveStorageRecordingStatus_ComparisonEchoCurveTime_s an
        /// </summary>
        /// <returns>Parametername für EchoStorage_ComparisonEchoCurveTime_s</returns>
        [DtmFunction("Parametername für EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedVariables("EchoCurveStorageRecordingStatus_ComparisonEchoCurveTime_s")]
        [UsedFunctions("")]
        public override string GetParNameEchoStorageComparisonEchoCurveTime_s()
        {
             return "EchoCurveStorageRecordingStatus_ComparisonEchoCurveTime_s";
        }
        #endregion

        #region Profibus
        /// <summary>
        /// Gibt den Parameternamen für den Änderungszähler Profibus Fb1 an
        /// </summary>
        /// <returns>Parametername für Änderungszähler Profibus Fb1</returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1StRev()
        {
             return "PA_FB1_StRev_Data";
        }
        
        /// <summary>
        /// Gibt den Parameternamen für den Änderungszähler Profibus Fb2 an
        /// </summary>
        /// <returns>Parametername für Änderungszähler Profibus Fb2</returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB2StRev()
        {
             return "PA_FB2_StRev_Data";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Änderungszähler Profibus Fb3 an
        /// </summary>
        /// <returns>Parametername für Änderungszähler Profibus Fb3</returns>
        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB3StRev()
        {
             return "PA_FB3_StRev_Data";
        }

        /// <summary>
        /// Gibt den Parameternamen für die Channel Daten Profibus Fb1 an
        /// </summary>
        /// <returns>Parametername für Channel Fb1</returns>
        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1ChannelData()
        {
             return "PA_FB1_Channel_Channel";
        }

        /// <summary>
        /// Gibt den Parameternamen für die PV-Scal. (min) Profibus Fb1 an
        /// </summary>
        /// <returns>Parametername für PV Scale (min.)</returns>
        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVscaleLoScale()
        {
             return "PA_FB1_PVScale_LoScale";
        }

        /// <summary>
        /// Gibt den Parameternamen für die PV-Scal. (max.) Profibus Fb1 an
        /// </summary>
        /// <returns>Parametername für PV Scale (max.)</returns>
        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1PVScaleHiScale()
        {
             return "PA_FB1_PVScale_HiScale";
        }

        /// <summary>
        /// Gibt den Parameternamen für den Lin. Type Profibus Fb1 an
        /// </summary>
        /// <returns>Parametername für Lin. Type</returns>
        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePAFB1LinType()
        {
             return "PA_FB1_LinType_LinType";
        }
        #endregion
        /// <summary>
        /// Liefert den Parameter mit der aktuellen Zeit.
        /// </summary>
        /// <returns>Parameternummer der aktuellen Zeit</returns>
        [DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTime(DtmMethodArgument arg)
        {
            // Returns a parameter number rather than a name, unlike the rest of this class. The
            // value has to match the device's parameter numbering.
            return 148; 
        }

        /// <summary>
        /// Liefert den Parameter mit dem Format der aktuellen Zeit.
        /// </summary>
        /// <returns>Parameternummer für das Format der aktuellen Zeit</returns>
        [DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetParNoSystemTimeFormat(DtmMethodArgument arg)
        {
            // Parameter number, like GetParNoSystemTime, and it must likewise match the device's
            // numbering.
            return 150; 
        }

        #region Trend

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendStatus, USE=false, Beschreibung
        /// TrendStatus_ActivationStatus, Datentyp IntegerEnum, Mapping 
        /// TrendStatus_ActivationStatus
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendStatus_ActivationStatus")]
        [UsedFunctions("")]
        public override string GetParNameTrendActivationStatus()
        {
             return "TrendStatus_ActivationStatus";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendStatus, USE=false, Beschreibung
        /// TrendStatus_RecordFirstTime_s, Datentyp TimeValue_s, Mapping 
        /// TrendStatus_RecordFirstTime_s
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendStatus_RecordFirstTime_s")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordFirstTimeS()
        {
             return "TrendStatus_RecordFirstTime_s";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendStatus, USE=false, Beschreibung
        /// TrendStatus_RecordLastTime_s, Datentyp TimeValue_s, Mapping 
        /// TrendStatus_RecordLastTime_s
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendStatus_RecordLastTime_s")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordLastTimeS()
        {
             return "TrendStatus_RecordLastTime_s";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendStatus, USE=false, Beschreibung
        /// TrendStatus_MaxNumberRecordedDataSet, Datentyp Unsigned16, Mapping 
        /// TrendStatus_MaxNumberRecordedDataSet
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendStatus_MaxNumberRecordedDataSet")]
        [UsedFunctions("")]
        public override string GetParNameTrendMaxNumberRecordedDataSet()
        {
             return "TrendStatus_MaxNumberRecordedDataSet";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendStatus, USE=false, Beschreibung
        /// TrendStatus_NumberRecordedDataSet, Datentyp Unsigned16, Mapping 
        /// TrendStatus_NumberRecordedDataSet
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendStatus_NumberRecordedDataSet")]
        [UsedFunctions("")]
        public override string GetParNameTrendNumberRecordedDataSet()
        {
             return "TrendStatus_NumberRecordedDataSet";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_SampleTime_ms, Datentyp TimeValue_ms,
        /// Mapping TrendBaseRecordSettings_SampleTime_ms
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_SampleTime_ms")]
        [UsedFunctions("")]
        public override string GetParNameTrendSampleTimeMs()
        {
             return "TrendBaseRecordSettings_SampleTime_ms";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StartTrigger, Datentyp
        /// IntegerEnum, Mapping TrendExtendedRecordSettings_StartTrigger
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StartTrigger")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTrigger()
        {
             return "TrendExtendedRecordSettings_StartTrigger";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_RecordMode, Datentyp IntegerEnum,
        /// Mapping TrendBaseRecordSettings_RecordMode
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_RecordMode")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordMode()
        {
             return "TrendBaseRecordSettings_RecordMode";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_ValueDifference, Datentyp
        /// FloatValue, Mapping TrendBaseRecordSettings_ValueDifference
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_ValueDifference")]
        [UsedFunctions("")]
        public override string GetParNameTrendValueDifference()
        {
             return "TrendBaseRecordSettings_ValueDifference";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_TriggeredValue, Datentyp
        /// IntegerEnum, Mapping TrendBaseRecordSettings_TriggeredValue
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_TriggeredValue")]
        [UsedFunctions("")]
        public override string GetParNameTrendTriggeredValue()
        {
             return "TrendBaseRecordSettings_TriggeredValue";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StartTriggerValue, Datentyp
        /// IntegerEnum, Mapping TrendExtendedRecordSettings_StartTriggerValue
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StartTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTriggerValue()
        {
             return "TrendExtendedRecordSettings_StartTriggerValue";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StopTriggerValue, Datentyp
        /// IntegerEnum, Mapping TrendExtendedRecordSettings_StopTriggerValue
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StopTriggerValue")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTriggerValue()
        {
             return "TrendExtendedRecordSettings_StopTriggerValue";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StartTriggerCondition,
        /// Datentyp IntegerEnum, Mapping TrendExtendedRecordSettings_StartTriggerCondition
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StartTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameTrendStartTriggerCondition()
        {
             return "TrendExtendedRecordSettings_StartTriggerCondition";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StopTriggerCondition,
        /// Datentyp IntegerEnum, Mapping TrendExtendedRecordSettings_StopTriggerCondition
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StopTriggerCondition")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTriggerCondition()
        {
             return "TrendExtendedRecordSettings_StopTriggerCondition";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_StopMemoryFull, Datentyp IntegerEnum,
        /// Mapping TrendBaseRecordSettings_StopMemoryFull
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_StopMemoryFull")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopMemoryFull()
        {
             return "TrendBaseRecordSettings_StopMemoryFull";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendExtendedRecordSettings, USE=false,
        /// Beschreibung TrendExtendedRecordSettings_StopTrigger, Datentyp IntegerEnum,
        /// Mapping TrendExtendedRecordSettings_StopTrigger
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendExtendedRecordSettings_StopTrigger")]
        [UsedFunctions("")]
        public override string GetParNameTrendStopTrigger()
        {
             return "TrendExtendedRecordSettings_StopTrigger";
        }

        /// <summary>
        /// Gibt den Trend-Parameternamen für Modul TrendBaseRecordSettings, USE=false,
        /// Beschreibung TrendBaseRecordSettings_RecordedValues, Datentyp
        /// IntegerEnum, Mapping TrendBaseRecordSettings_RecordedValues
        /// </summary>
        /// <returns>Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben</returns>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("TrendBaseRecordSettings_RecordedValues")]
        [UsedFunctions("")]
        public override string GetParNameTrendRecordedValues()
        {
             return "TrendBaseRecordSettings_RecordedValues";
        }

        #endregion

        // ParameterModification

        /// <summary>
        /// Gibt den Parameternamen für den Status Parameteränderungsspeicher an
        /// </summary>
        /// <returns>Parametername für Status Parameteränderungsspeicher</returns>
        [DtmFunction("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("StatusParamModifStorage_CurrentParameterModificationId")]
        [UsedFunctions("")]
        public override string ParamModifStorageStatus()
        {
            return "StatusParamModifStorage_CurrentParameterModificationId";
        }

        #region HideOrUnhideFunctions

        /// <summary>
        /// Gibt die Information zurück ob ein Linearisierungungsassistent ausgeführt werden kann.
        /// </summary>
        /// <returns>true wenn das LinarizationCurve_CurveType >= 0x80 ist, weil ein Linearistierungsassistent nur in diesen Fällen ausgeführt werden kann</returns>
        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            // Starts hidden, so a call without a context always returns false.
            bool show = false;
            if (arg.Context != null)
            {
                // Curve types of 0x80 and above permit the assistant. The same threshold appears
                // in EditLintabVisible, so both should change together.
                if (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt >= 0x80)
                {
                    show = true;
                }

                // The fieldbus check runs after the curve-type check and overrides it. On FF
                // devices the assistant is never offered, whatever the curve type.
                ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                if (id.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                {
                    show = false;
                }
            }
            return show;
        }

        /// <summary>
        /// Gibt die Information ob Simulation läuft
        /// </summary>
        /// <returns>true wenn keine Simulation läuft, weil nur dann der entsprechende Simulationswert angezeigt werden kann</returns>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            // Visible only while GetActiveSimulationName returns null, which the returns text of
            // this method's doc comment reads as no simulation running. Any non-null name,
            // including an empty string, hides the selection.
            return GetActiveSimulationName(arg) == null;
        }

        /// <summary>
        /// Zeigt ob ein Simulationswert sichtbar ist.
        /// </summary>
        /// <return>true wenn keine Simulation läuft oder aus der Simulationauswahl hervorgeht, dass dieser Wert simuliert wird </return>
        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // The negation below means this branch runs when GetActiveSimulationName returned
            // null. In that case every *_Value parameter listed is hidden, whatever the selection
            // holds. The *_Enable parameters are not in the list and fall through to the selection
            // check.
            bool genaral = GetActiveSimulationName(arg) != null;
            if (!genaral)
            {
                // Any name not listed here, including all the *_Enable and *_Enabled names, skips
                // this switch and is decided by the selection switch below.
                switch (arg.ValueToCheck)
                {
                    case "Level_SimulationPhysical_Value":
                    case "Level_SimulationHeight_Value":
                    case "Level_SimulationPercent_Value":
                    case "Level_SimulationLinPercent_Value":
                    case "Level_SimulationReliability_Value":
                    case "Simulation_Temperature_Value":
                    case "MainCurrentOutput_Simulation_Value":
                    case "SecondCurrentOutput_Simulation_Value":
                    case "Level_SimulationStage_Value":
                    case "PA_FB1_Simulate_Value":
                    case "PA_FB2_Simulate_Value":
                    case "PA_FB3_Simulate_Value":
                    case "FF_FB1_Simulate_SimulateValue":
                    case "FF_FB2_Simulate_SimulateValue":
                    case "FF_FB3_Simulate_SimulateValue":
                        return false;
                }
            }

            // Read after the early return, so the value parameters hidden above never depend on
            // this variable.
            int selection = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            // Each Enable/Value pair is shown only for its own selection code, so at most one pair
            // per code is visible. PA and FF function blocks share codes 7, 8 and 9. The switch
            // cannot tell them apart, so both bus families react to the same selection. Names not
            // listed, including anything from another caller, default to visible.
            switch (arg.ValueToCheck)
            {
                case "Level_SimulationPhysical_Enable":
                case "Level_SimulationPhysical_Value":
                    return selection == 0;
                case "Level_SimulationHeight_Enable":
                case "Level_SimulationHeight_Value":
                    return selection == 6;
                case "Level_SimulationPercent_Enable":
                case "Level_SimulationPercent_Value":
                    return selection == 1;
                case "Level_SimulationLinPercent_Enable":
                case "Level_SimulationLinPercent_Value":
                    return selection == 2;
                case "Level_SimulationReliability_Enable":
                case "Level_SimulationReliability_Value":
                    return selection == 11;
                case "Simulation_Temperature_Enable":
                case "Simulation_Temperature_Value":
                    return selection == 5;
                case "MainCurrentOutput_Simulation_Enable":
                case "MainCurrentOutput_Simulation_Value":
                    return selection == 4;
                case "SecondCurrentOutput_Simulation_Enable":
                case "SecondCurrentOutput_Simulation_Value":
                    // The hex literal and its trailing decimal note name the same value. Edit both
                    // together.
                    return selection == 0x14; //20;
                case "Level_SimulationStage_Value":
                case "Level_SimulationStage_Enable":
                    // The hex literal and its trailing decimal note name the same value. Edit both
                    // together.
                    return selection == 0x23; //35;
                // The PA enable names end in "_Enabled", the FF names below end in
                // "_EnableDisable", and the others end in "_Enable". A case string must match the
                // parameter name exactly, or that parameter falls to the default and stays
                // visible.
                case "PA_FB1_Simulate_Enabled":
                case "PA_FB1_Simulate_Value":
                    return selection == 7;
                case "PA_FB2_Simulate_Enabled":
                case "PA_FB2_Simulate_Value":
                    return selection == 8;
                case "PA_FB3_Simulate_Enabled":
                case "PA_FB3_Simulate_Value":
                    return selection == 9;
                case "FF_FB1_Simulate_EnableDisable":
                case "FF_FB1_Simulate_SimulateValue":
                    return selection == 7;
                case "FF_FB2_Simulate_EnableDisable":
                case "FF_FB2_Simulate_SimulateValue":
                    return selection == 8;
                case "FF_FB3_Simulate_EnableDisable":
                case "FF_FB3_Simulate_SimulateValue":
                    return selection == 9;
                default:
                    // Anything not matched is visible. A new simulation parameter must get its own
                    // case here, or it shows for every selection.
                    return true;
            }
        }

        /// <summary>
        /// Zwischenhöhe nur bei festen Linearisierungskurven sichtbar
        /// </summary>
        /// <returns>true, wenn diese Kurve den entsprechenden Wert besitzt</returns>
        [DtmFunction("Zwischenhöhe nur bei festen Linearisierungskurven sichtbar")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public bool LinearizationCurveIntermediateHeightVisible(DtmMethodArgument arg)
        {
            bool show = false;
            // Only curve types 0x0b, 0x0c and 0x0d show the intermediate height. This method has
            // no override keyword, unlike its neighbours.
            switch (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt)
            {
                case 0x0b:  //11
                case 0x0c:  //12
                case 0x0d:  //13
                    show = true;
                    break;
            }
            return show;
        }

        /// <summary>
        /// Nur bei Kugeltank u. liegender Rundtank und Durchflussmessungen die Bemaßungswerte anzeigen
        /// </summary>
        /// <returns>true, wenn diese Kurve den entsprechenden Wert besitzt</returns>
        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank und Durchflussmessungen die Bemaßungswerte anzeigen")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public override bool LinearizationCurveDimensionVisible(DtmMethodArgument arg)
        {
            bool show = false;
            // Dimension values show for curve types 1, 2, 5, 6, 8 and 0x80. That set must stay a
            // superset of the one in LinearizationCurveDimensionNoteVisible, or the note would
            // appear without its values.
            switch (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt)
            {
                case 1:
                case 2:
                case 5:
                case 6:
                case 8:
                case 0x80:
                    show = true;
                    break;
            }
            return show;
        }

        /// <summary>
        /// Nur bei Kugeltank u. liegender Rundtank die Note zu den Bemaßungswerten anzeigen
        /// </summary>
        /// <returns>true, wenn diese Kurve den entsprechenden Wert besitzt</returns>
        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank die Note zu den Bemaßungswerten anzeigen")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public override bool LinearizationCurveDimensionNoteVisible(DtmMethodArgument arg)
        {
            bool show = false;
            // Types 1, 2 and 0x80 are a subset of the dimension set above, so the note only
            // appears alongside the dimension values.
            switch (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt)
            {
                case 1:
                case 2:
                case 0x80:
                    show = true;
                    break;
            }
            return show;
        }

        /// <summary>
        /// Gibt die Information welche Linearisierungskurve editiert werden kann.
        /// </summary>
        /// <returns>true wenn das LinarizationCurve_CurveType >= 0x80 ist, 
        /// weil nur in diesen Fällen die Linearisierung editiert werden kann</returns>
        [DtmFunction("gibt an welche Linearisierungskurve editiert werden kann")]
        [UsedVariables("LinarizationCurve_CurveType")]
        [UsedFunctions("")]
        public override bool EditLintabVisible(DtmMethodArgument arg)
        {
            bool show = false;
            // Same threshold of 0x80 as LinearizationAssistentAvailable, but there is no context
            // or bus-type check. The table stays editable on FF devices even though the assistant
            // is hidden there.
            if (arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt >= 0x80)
            {
                show = true;
            }
            return show;
        }

        /// <summary>
        /// Beeinflusst das Sichtbarmachen der Obere Anzeige in Linie 2
        /// </summary>
        /// <returns>true wenn DisplayConfig_PictureSelection = 10003 ist</returns>
        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("DisplayConfig_PictureSelection")]
        [UsedFunctions("")]
        public override bool DisplayValue2Visible(DtmMethodArgument arg)
        {
           // Only the exact picture selection 10003 shows the second display value. Every other
           // value hides it.
           return arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueInt == 10003;
        }

        /// <summary>
        /// Beeinflusst die Anzeige der Seite "Zusätzliche Funktionen"
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("IsPuls64")]
        public override bool ConfigPageVisible(ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // The IsPuls64 check comes first and wins over the bus type, so a device it accepts
            // always gets the page.
            if (IsPuls64(id.SubId))
            {
                return true;
            }

            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    return true;
                default:
                    // Because pb and ff already returned, this is true only when the bus type
                    // equals the enum's default, i.e. its zero value. Any other bus type hides the
                    // page.
                    return id.BusType == default(ZalvarenSubDeviceId.BusTypes);
            }
        }

        /// <summary>
        /// Steuert die Sichtbarkeit des Stromausgangs2 Reiters.
        /// </summary>
        /// <returns>Wenn Zusatzelektornik vorhanden ist</returns>
        [DtmFunction("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType,DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            bool show = false;
            // Unlike LinearizationAssistentAvailable, this reads arg.Context without a null check.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // Es gibt keine Zusatzfunktionen bei PULS64
            if (!IsPuls64(id.SubId))
            {
                // The second output is considered only for devices that are not Puls64 and for
                // which IsHart is true.
                if (IsHart(arg))
                {
                    // The first name is tried first, and the General variant is used only when the
                    // first lookup returns null. Only the variable's presence is tested, never its
                    // value.
                    var v = arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType");
                    if (v == null)
                    {
                        v = arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType");
                    }

                    if (v != null)
                        show = true;
                }
            }

            return show;
        }


        /// <summary>
        /// Aktiviert bzw. deaktiviert die Reitersichtbarkeit "Strassausgang 2"
        /// </summary>
        /// <returns>true wenn DeviceConfig_AdditionalElectronicsType s 3 ist</returns>
        [DtmFunction("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType,DeviceConfig_General_AdditionalElectronicsType")]
        [UsedFunctions("")]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            // Like ShowConfigurationOutput2, this falls back to the General variant when
            // DeviceConfig_AdditionalElectronicsType is absent. Unlike it, this requires the value
            // to be exactly 3 and skips the Puls64 check. No variable lookup happens whenever
            // IsHart is false.
            var v = IsHart(arg) ? (arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType") ?? arg.Variables.GetVariable("DeviceConfig_General_AdditionalElectronicsType")) : null;
            return (v != null && v.ValueInt == 3);
        }

        #endregion
    }
}
