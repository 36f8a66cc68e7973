/*
 * Supplies default device parameter names, plus a few flags, lists and values, to a function
 * library that derived device classes specialise. Most getters are virtual and return null, an
 * empty string or a fixed parameter name without reading their arguments, so a derived class
 * replaces only the names its device differs in. A few members read their input: the HART burst
 * mode getters read a named variable from arg.Variables, the assistant mode pair reads
 * arg.AssistantMode, and GetVvo3ParameterVersion picks a revision collection by bus type and asks
 * it for a revision. EnumMeasuredValuesStatus builds a bit enumeration of status texts. The
 * members carry DtmFunction, UsedVariables and UsedFunctions attributes, and where a body reads a
 * variable or calls a function, those attributes name it.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using DeviceDescription;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Funktionen für P3- Geräte
    /// Alle diese Funktionen können von bedingungen auf Grund der in der drag-und-drop Oberfläche zur Verfü´gung gestellten 
    /// Parameter abhängen.
    /// </summary>
    public partial class P3Functions : DtmMethodsBase 
    {
        /// <summary>
        /// The base returns an empty string rather than null; derived device classes return the
        /// bus-dependent name.
        /// </summary>
        [DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxScale(DtmMethodArgument arg)
        {
            // The argument is not read, so every bus type gets the same empty result until a
            // derived class overrides this and inspects arg.
            return "";
        }

        /// <summary>
        /// The base returns an empty string rather than null, like the maximum scale name.
        /// </summary>
        [DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinScale(DtmMethodArgument arg)
        {
            // Kept as an empty string like the maximum, so the min and max scale getters return
            // the same kind of value in the base.
            return "";
        }

        /// <summary>
        /// The base returns null; derived device classes provide the name.
        /// </summary>
        [DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScalingFormat(DtmMethodArgument arg)
        {
            // Null here, while the min and max scale names above are empty strings, so code that
            // checks for a missing name across these getters has to handle both forms.
            return null;
        }

        /// <summary>
        /// Like the scaling format name, the scaling unit name has no base value; the argument is
        /// ignored and null is returned for every bus type.
        /// </summary>
        [DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScalingUnit(DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// The scaling group name does not depend on the bus type in the base and is returned for
        /// every argument.
        /// </summary>
        [DtmFunction("Parametername für Skalierungsgröße zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScalingGroup(DtmMethodArgument arg)
        {
            // A fixed name for every device that does not override this, for example a call with
            // any argument returns UnitGroup_ScalingUnitGroup unchanged.
            return "UnitGroup_ScalingUnitGroup";
        }

        /// <summary>
        /// Returns the change counter parameter names as a list; a new list is built on every call.
        /// </summary>
        [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override List<string> GetParNameParameterChangeCounter()
        {
            // The base supplies the single global change counter name.
            return new List<string>(new string[] { "ParameterModificationInfo_GlobalChangeCounter" });
        }

        /// <summary>
        /// The echo storage name getters below all return null in the base; a device without echo
        /// storage keeps these defaults.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_EventTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageEventTrigger()
        {
            // Each echo storage name is its own virtual method, so a derived class can override
            // some of them and leave the rest at null.
            return null;
        }

        /// <summary>
        /// Record mode, sample time and the stop-on-full setting follow the same pattern: no
        /// argument and null unless overridden.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_RecordMode")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageRecordMode()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_SampleTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageSampleTimes()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StopMemoryFull")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopMemoryFull()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_TriggeredValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageTriggeredValue()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_ValueDifference")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageValueDifference()
        {
            return null;
        }

        /// <summary>
        /// Start and stop triggers are separate members here and in the condition and value getters
        /// further down, so overriding one side leaves the matching other side at null.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_StartTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTrigger()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StopTrigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTrigger()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StartTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTriggerCondition()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StopTriggerCondition")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTriggerCondition()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StartTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStartTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_StopTriggerValue")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageStopTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_ActivationStatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageActivationStatus()
        {
            return null;
        }

        /// <summary>
        /// The first and last echo curve times and the recorded curve count are null as well; each
        /// needs its own override.
        /// </summary>
        [DtmFunction("Parametername für EchoStorage_FirstEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageFirstEchoCurveTimes()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_LastEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageLastEchoCurveTimes()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_NumberRecordedEchoCurve")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageNumberRecordedEchoCurve()
        {
            return null;
        }

        [DtmFunction("Parametername für EchoStorage_ComparisonEchoCurveTime_s")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameEchoStorageComparisonEchoCurveTime_s()
        {
            // The comparison echo curve time is the last echo storage name; the trend getters that
            // follow mirror many of the same settings under trend names.
            return null;
        }

        /// <summary>
        /// The trend name getters below all return null in the base; derived classes supply names
        /// by sensor type.
        /// </summary>
        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendActivationStatus()
        {
            // These trend getters take no DtmMethodArgument, so an override that depends on the
            // sensor type, as the DtmFunction text states, has to find it without an argument.
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordFirstTimeS()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordLastTimeS()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendMaxNumberRecordedDataSet()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendNumberRecordedDataSet()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendSampleTimeMs()
        {
            // The allowed sample times are offered by TrendSampleTimeList further down, which also
            // returns null in the base.
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTrigger()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordMode()
        {
            // Record mode, value difference and triggered value exist for both trend and echo
            // storage, each as its own null getter.
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendValueDifference()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendTriggeredValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTriggerValue()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStartTriggerCondition()
        {
            // The trigger conditions for start and stop are null here, as are the trigger values
            // above.
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTriggerCondition()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopMemoryFull()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendStopTrigger()
        {
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendTriggerUnit()
        {
            // The trigger unit name belongs with TrendTriggerUnitCode and SetTrendTriggerUnitCode
            // further down, which return 0 and do nothing in the base.
            return null;
        }

        [DtmFunction("Parametername für Gerätetrend abhängig vom Sensortyp zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameTrendRecordedValues()
        {
            // GetTrendRecordedValuesNames further down returns null in the base as well, so
            // neither the recorded values name nor their display names exist until overridden.
            return null;
        }

        [DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxPhysicalValue(DtmMethodArgument arg)
        {
            // The physical min and max take an argument while the percent pair below takes none;
            // all four return null in the base.
            return null;
        }

        [DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinPhysicalValue(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMaxPercentValue()
        {
            // The percent bounds cannot depend on a DtmMethodArgument, because the getters take
            // none.
            return null;
        }

        [DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameMinPercentValue()
        {
            // Null for the minimum percent name too, so the percent pair is absent until both are
            // overridden.
            return null;
        }

        /// <summary>
        /// Returns an empty string, unlike the other change date getters below, which return null.
        /// </summary>
        [DtmFunction("Parametername für GlobalChangeCounter"), UsedVariables(""), UsedFunctions("")]
        public virtual string GetParNameGlobalChangeCounter()
        {
            // Because this is empty rather than null, a test for null alone treats it as a present
            // name; code that must skip it also has to test for an empty string.
            return "";
        }

        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeYear()
        {
            // Year, month, day, hour, minute and second each have their own getter, all null here,
            // so a change date built from them needs all six overridden.
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeMonth()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeDay()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeHour()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeMinute()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameGlobalChangeSecond()
        {
            return null;
        }

        /// <summary>
        /// Version names in ASCII form are fixed for all devices of this base.
        /// </summary>
        [DtmFunction("Parametername für Firmwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameFirmwareVersionAscii()
        {
            // Neither bus nor sensor type is consulted, so every device without an override gets
            // this same name for its firmware version text.
            return "DeviceSoftwareVersionAscii_VersionInfoAscii";
        }

        [DtmFunction("Parametername für Hardwareversion im ASCII-Format")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameHwVersionAscii()
        {
            // The hardware version name is fixed in the same way and differs from the firmware
            // name only in its first part.
            return "DeviceHardwareVersionAscii_VersionInfoAscii";
        }

        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameResetType()
        {
            // The reset type name has no base value; null is returned until a derived device
            // supplies one.
            return null;
        }

        [DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsSerialNo()
        {
            // The serial number, variant and variant index getters for the additional electronics
            // are null in the base.
            return null;
        }

        [DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsVariant()
        {
            return null;
        }

        [DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsVariantIndex()
        {
            return null;
        }

        /// <summary>
        /// Unlike the other additional electronics getters, which return null, this one has a fixed
        /// name in the base.
        /// </summary>
        [DtmFunction("Parametername für den Elektroniktyp der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameAddElectronicsType()
        {
            // A derived class can keep this fixed type name while it still overrides the null
            // serial number and variant getters above.
            return "DeviceConfig_AdditionalElectronicsType";
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1StRev()
        {
            // The three change counter getters, one each for Fb1, Fb2 and Fb3, are null in the
            // base.
            return null;
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB2StRev()
        {
            return null;
        }

        [DtmFunction("Parametername für Änderungszähler Profibus Fb3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB3StRev()
        {
            return null;
        }

        [DtmFunction("Parametername für Channel Fb1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1ChannelData()
        {
            // Only Fb1 has channel, scale and lin type getters in this class; all of them are null
            // here.
            return null;
        }

        [DtmFunction("Parametername für PV Scale (min.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1PVscaleLoScale()
        {
            // The low and high PV scale names form a pair; both are null until overridden.
            return null;
        }

        [DtmFunction("Parametername für PV Scale (max.)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1PVScaleHiScale()
        {
            return null;
        }

        [DtmFunction("Parametername für Lin. Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePAFB1LinType()
        {
            return null;
        }

        /// <summary>
        /// The id argument is not used in the base; the name is the same for every sub device.
        /// </summary>
        [DtmFunction("Parametername für Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameLinPercent(ZalvarenSubDeviceId id)
        {
            // The sub device id is ignored, so a device with several sub devices gets LinPercent
            // for each of them.
            return "LinPercent";
        }

        /// <summary>
        /// Measured value and simulation names from here on are fixed strings; the arguments are
        /// not used in the base.
        /// </summary>
        [DtmFunction("Parametername für  Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePhysicalValue(DtmMethodArgument arg)
        {
            // Value1 of the distance and height group pairs with Unit1, the name returned by
            // GetParNameSimulationPhysicalUnit.
            return "Level_PhysicalDistanceAndHeightValues_Value1";
        }

        /// <summary>
        /// Percent and linearised percent are Value1 and Value2 of the same parameter group.
        /// </summary>
        [DtmFunction("Parametername für  Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNamePercentValue(DtmMethodArgument arg)
        {
            return "Level_ProportionalValueAndLinValues_Value1";
        }

        [DtmFunction("Parametername für  Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameLinPercentValue(DtmMethodArgument arg)
        {
            // Value2 of the group whose Value1 is the percent value; swapping the suffixes would
            // swap the percent and linearised percent readings.
            return "Level_ProportionalValueAndLinValues_Value2";
        }

        [DtmFunction("Parametername für  Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameScaledValue(DtmMethodArgument arg)
        {
            // The scaled value and its unit share the Level_ScaledValue prefix; the unit name
            // comes from GetParNameSimulationScaledUnit.
            return "Level_ScaledValue_Value";
        }

        [DtmFunction("Parametername für  Current Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameCurrentValue(DtmMethodArgument arg)
        {
            // The current value name is independent of the bus type in the base; the argument is
            // not read.
            return "MainCurrentValue_Value";
        }

        [DtmFunction("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPhysicalEnabled()
        {
            // The enable name is the simulated value's name plus _Enable: Level_SimulationPhysical
            // from GetParNameSimulationPhysical becomes Level_SimulationPhysical_Enable.
            return "Level_SimulationPhysical_Enable";
        }

        [DtmFunction("Parametername für CurrentOutput zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationCurrentOutputEnabled()
        {
            // The same rule holds here: MainCurrentOutput_Simulation from
            // GetParNameSimulationCurrentOutput plus _Enable.
            return "MainCurrentOutput_Simulation_Enable";
        }

        /// <summary>
        /// Physical unit is Unit1 of the distance and height group, the height unit below is Unit2.
        /// </summary>
        [DtmFunction("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPhysicalUnit(DtmMethodArgument arg)
        {
            return "Level_PhysicalDistanceAndHeightValues_Unit1";
        }

        [DtmFunction("Parametername für Simulation Scaled Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationScaledUnit(DtmMethodArgument arg)
        {
            // Returns the same unit name as the scaled value's group, Level_ScaledValue_Unit, for
            // every argument.
            return "Level_ScaledValue_Unit";
        }

        [DtmFunction("Parametername für Unit Füllhöhe Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameHeightUnit(DtmMethodArgument arg)
        {
            // Unit2 of the group whose Unit1 is the physical unit, so the physical and height
            // values can carry different units.
            return "Level_PhysicalDistanceAndHeightValues_Unit2";
        }

        [DtmFunction("Parametername für Simulation Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPhysical(DtmMethodArgument arg)
        {
            // The simulated physical value; its enable flag is read under
            // GetParNameSimulationPhysicalEnabled.
            return "Level_SimulationPhysical";
        }

        [DtmFunction("Parametername für Simulation Füllstand/Füllhöhe")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationHeight(DtmMethodArgument arg)
        {
            // The simulated height has no enable getter in this class; only physical and current
            // output have one.
            return "Level_SimulationHeight";
        }

        [DtmFunction("Parametername für Simulation Current Output")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationCurrentOutput(DtmMethodArgument arg)
        {
            // The simulated current output name matches the enable name without its _Enable
            // suffix.
            return "MainCurrentOutput_Simulation";
        }

        [DtmFunction("Parametername für Simulation temperature")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationTemperature()
        {
            // The temperature simulation takes no argument, unlike the level simulation getters
            // around it.
            return "Simulation_Temperature";
        }

        [DtmFunction("Parametername für Min. Simulationswert Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPhysicalMin()
        {
            // Min and max share the Simulation_PhysicalLimits prefix and differ only in the
            // MinValue and MaxValue suffix.
            return "Simulation_PhysicalLimits_MinValue";
        }

        [DtmFunction("Parametername für Max. Simulationswert Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPhysicalMax()
        {
            return "Simulation_PhysicalLimits_MaxValue";
        }

        [DtmFunction("Parametername für Min. Simulationswert Füllstand")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationLevelMin()
        {
            // The level limits follow the same pattern under Simulation_LevelHeightLimits.
            return "Simulation_LevelHeightLimits_MinValue";
        }

        [DtmFunction("Parametername für Max. Simulationswert Füllstand")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationLevelMax()
        {
            return "Simulation_LevelHeightLimits_MaxValue";
        }

        [DtmFunction("Parametername für den Simulationswert Percent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationPercent(DtmMethodArgument arg)
        {
            // The percent, linearised percent and scaling simulation names share the
            // Level_Simulation prefix and ignore their argument.
            return "Level_SimulationPercent";
        }

        [DtmFunction("Parametername für den Simulationswert LinPercent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationLinPercent(DtmMethodArgument arg)
        {
            return "Level_SimulationLinPercent";
        }

        [DtmFunction("Parametername für den Simulationswert Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetParNameSimulationScaling(DtmMethodArgument arg)
        {
            return "Level_SimulationScaling";
        }

        /// <summary>
        /// The DtmFunction text is empty and the base returns null, so no SIL text exists until a
        /// derived class supplies one.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual VerifyTexte GetSilText(DtmMethodArgument arg) { return null; }

        /// <summary>
        /// Returns the raw string value of the HART burst trigger mode for message 0; the variable
        /// name must match the one listed in UsedVariables.
        /// </summary>
        [DtmFunction(@"Anzeige der Bilder nach Einstellungen Trigger-Modus Msg0")]
        [UsedVariables(@"HartBurstModeControl_Msg0_BurstTriggerMode")]
        [UsedFunctions("")]
        public string GetHartBurstMode0(DtmMethodArgument arg)
        {
            // The variable is read without a null check, so the named variable must exist in
            // arg.Variables.
            return arg.Variables.GetVariable("HartBurstModeControl_Msg0_BurstTriggerMode").ValueStr;
        }
        /// <summary>
        /// Same as for message 0, for message 1; keep the name in UsedVariables in step with the
        /// name read.
        /// </summary>
        [DtmFunction(@"Anzeige der Bilder nach Einstellungen Trigger-Modus Msg1")]
        [UsedVariables(@"HartBurstModeControl_Msg1_BurstTriggerMode")]
        [UsedFunctions("")]
        public string GetHartBurstMode1(DtmMethodArgument arg)
        {
            // The burst mode is returned as the raw string value, not parsed into a number or
            // enumeration.
            return arg.Variables.GetVariable("HartBurstModeControl_Msg1_BurstTriggerMode").ValueStr;
        }
        /// <summary>
        /// Same as for message 0, for message 2; keep the name in UsedVariables in step with the
        /// name read.
        /// </summary>
        [DtmFunction(@"Anzeige der Bilder nach Einstellungen Trigger-Modus Msg2")]
        [UsedVariables(@"HartBurstModeControl_Msg2_BurstTriggerMode")]
        [UsedFunctions("")]
        public string GetHartBurstMode2(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("HartBurstModeControl_Msg2_BurstTriggerMode").ValueStr;
        }

        [DtmFunction("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string ParamModifStorageStatus()
        {
            // The parameter modification storage status and the security storage status both have
            // no base name and return null.
            return null;
        }

        [DtmFunction("Parametername für Status Security-Änderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string SecurityStorageStatus()
        {
            return null;
        }

        [DtmFunction("gibt an welche Linearisierungskurve editiert werden kann")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool EditLintabVisible(DtmMethodArgument arg)
        {
            // False for every argument, so in the base no linearisation curve is offered for
            // editing.
            return false;
        }

        [DtmFunction("Liste der Namen der ausgewählten Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetTrendRecordedValuesNames(int selection, bool linebreaks, DtmMethodArgument arg)
        {
            // The selection and linebreaks arguments are not read in the base; any selection
            // yields null.
            return null;
        }

        /// <summary>
        /// Maps a firmware version to the VVO3 parameter revision, using the revision collection
        /// for the device's fieldbus; falls back to revision 1 when no collection applies.
        /// </summary>
        [DtmFunction("Zuordnung der VVO3 Parameterversion zur Firmwareversion")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetVvo3ParameterVersion(int firmwareVersion, string subDeviceTypeId, int silDevice, DeviceRevisionInfos DevRevInfo)
        {
            // Stays 1 when DevRevInfo is null, when the bus type matches no case below, or when
            // the chosen collection is null.
            int vvo3Revision = 1;

            // The bus type that selects the revision collection is parsed from subDeviceTypeId,
            // and the same string is passed on again to the lookup.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subDeviceTypeId);

            // The sub device id is parsed before this check, so subDeviceTypeId is parsed even
            // when DevRevInfo is null and 1 is then returned.
            if (DevRevInfo != null)
            {
                DeviceRevisionCollection devRevCol = null;

                // For example, a pb id selects PaDeviceRevisions and a bluetooth id selects
                // WithoutFieldbusDeviceRevisions; each case assigns exactly one collection.
                switch (id.BusType)
                {
                    // All three HART variants share one pair of collections.
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                    // hart4L, hart2L1 and hart2L2 fall through to the same code, so the SIL choice
                    // below applies to all three.
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:

                        // Only exactly 1 selects the SIL list; any other value, including 0 or 2,
                        // uses the ordinary HART list.
                        if (silDevice == 1)
                            devRevCol = DevRevInfo.HartSilDeviceRevisions;
                        else
                            devRevCol = DevRevInfo.HartDeviceRevisions;
                        break;

                    // Profibus, FF, Modbus and SDI each have a collection of their own.
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        devRevCol = DevRevInfo.PaDeviceRevisions;
                        break;

                    case ZalvarenSubDeviceId.BusTypes.ff:
                        devRevCol = DevRevInfo.FfDeviceRevisions;
                        break;

                    case ZalvarenSubDeviceId.BusTypes.modbus:
                        devRevCol = DevRevInfo.ModbusDeviceRevisions;
                        break;

                    case ZalvarenSubDeviceId.BusTypes.sdi:
                        devRevCol = DevRevInfo.SDIDeviceRevisions;
                        break;

                    // Profinet and Ethernet devices read from the same Profinet collection.
                    case ZalvarenSubDeviceId.BusTypes.profinet:
                    // Ethernet has no case of its own and falls through to the Profinet
                    // assignment.
                    case ZalvarenSubDeviceId.BusTypes.ethernet:
                        devRevCol = DevRevInfo.ProfinetDeviceRevisions;
                        break;

                    // Bluetooth devices use the revisions for devices without a fieldbus.
                    case ZalvarenSubDeviceId.BusTypes.bluetooth:
                        // Bluetooth is mapped to the revisions for devices without a fieldbus, not
                        // to a bus collection of its own.
                        devRevCol = DevRevInfo.WithoutFieldbusDeviceRevisions;
                        break;
                } // end: switch()

                // A bus type outside the cases leaves devRevCol null, so the default of 1 is
                // returned instead of calling the lookup.
                if (devRevCol != null)
                {
                    // The lookup gets the raw subDeviceTypeId string, not the parsed id, and its
                    // result replaces the default 1 as is, so whatever it returns for an unlisted
                    // firmware version is the result.
                    vvo3Revision = devRevCol.GetVvoRevisionByFirmwareVersion(firmwareVersion, subDeviceTypeId);
                }
            }

            // One of two outcomes: the default 1, or the lookup result of the chosen collection.
            return vvo3Revision;
        }

        /// <summary>
        /// Support for the VVO3 parameter is tied to the device being HART; UsedFunctions names
        /// IsHart and must change if the call does.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät den VVO3 Parameter #5 unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsHart")]
        public virtual bool HartDeviceStateVvo3ParameterSupported(DtmMethodArgument arg)
        {
            // The argument is passed on unchanged, so this returns true exactly when IsHart does
            // for the same arg.
            return IsHart(arg);
        }

        /// <summary>
        /// The base returns false here and in IsNotInterfaceApp alike, so a device that
        /// distinguishes interface measurement overrides both together.
        /// </summary>
        [DtmFunction("Anwendung Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsInterfaceApp(DtmMethodArgument arg)
        {
            // In the base neither this nor IsNotInterfaceApp is true, so anything gated on either
            // condition stays off.
            return false;
        }

        [DtmFunction("Anwendung nicht Trennschichtmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsNotInterfaceApp(DtmMethodArgument arg)
        {
            // False as well, so in the base this is not the negation of IsInterfaceApp.
            return false;
        }

        /// <summary>
        /// Reflects whether the call comes from the quick commissioning assistant;
        /// IsNotAssistantMode is its exact complement.
        /// </summary>
        [DtmFunction("Aufruf aus der Schnellinbetriebnahme")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAssistantMode(DtmMethodArgument arg)
        {
            return arg.AssistantMode;
        }
        [DtmFunction("Aufruf nicht aus der Schnellinbetriebnahme")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsNotAssistantMode(DtmMethodArgument arg)
        {
            // Negates the same flag: AssistantMode true gives IsAssistantMode true and this false,
            // and the reverse when it is false.
            return !arg.AssistantMode;
        }

        [DtmFunction("PA-Diagnose Status das Bit für Simulation abfragen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string PaOutSimulationToVvoStatus(DtmMethodArgument arg, XmlDocument dynVarList, string AIFBName, string statStr)
        {
            // None of the four arguments is read; the base returns an empty string, not null.
            return "";
        }

        /// <summary>
        /// Status values form a bit enumeration: each item is one bit, so a status may combine
        /// several entries.
        /// </summary>
        [DtmFunction("Messwertstatus"), UsedVariables(""), UsedFunctions(""), DDExportableList]
        public SelectionList EnumMeasuredValuesStatus(DtmMethodArgument arg)
        {
            // BitEnum must stay set because the item keys are single-bit masks rather than
            // consecutive codes.
            SelectionList list = new SelectionList() { BitEnum = true };

            // Keys are the powers of two 1 to 64, i.e. bits 0 to 6; a new status bit would use
            // 128, and the text for each bit comes from GetMvalStatusText with the same key.
            list.Items.Add(new SelctionListItem("1", GetMvalStatusText(arg, "1")));
            list.Items.Add(new SelctionListItem("2", GetMvalStatusText(arg, "2")));
            list.Items.Add(new SelctionListItem("4", GetMvalStatusText(arg, "4")));
            list.Items.Add(new SelctionListItem("8", GetMvalStatusText(arg, "8")));
            list.Items.Add(new SelctionListItem("16", GetMvalStatusText(arg, "16")));
            list.Items.Add(new SelctionListItem("32", GetMvalStatusText(arg, "32")));
            list.Items.Add(new SelctionListItem("64", GetMvalStatusText(arg, "64")));

            // A status of 5 is 1 plus 4, so with BitEnum set it corresponds to the "1" and "4"
            // entries together.
            return list;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            // The messgroesse argument is ignored; the base offers no scaling unit list and
            // returns null.
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SetScalingUnitGroupSel_Level(DtmMethodArgument arg)
        {
            // Level and interface scaling unit group setters both return false in the base and
            // change nothing.
            return false;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SetScalingUnitGroupSel_Interface(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("simulierbare werte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            // Null rather than an empty array, so a caller iterating the result needs a null
            // check.
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendSampleTimeList(DtmMethodArgument arg)
        {
            // Both sample time lists, for the trend and for the echo storage, are null in the base
            // despite being marked DDExportableList.
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendSampleTimeListForEchoStorage(DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// The base returns 0 for both trend and echo storage unit codes; derived classes provide
        /// device unit codes.
        /// </summary>
        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendTriggerUnitCode(DtmMethodArgument arg)
        {
            return 0;
        }

        [DtmFunction("Unit Code für Trend-Trigger")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendTriggerUnitCodeForEchoStorage(DtmMethodArgument arg)
        {
            // The echo storage unit code is 0 like the trend unit code above.
            return 0;
        }

        /// <summary>
        /// The setters have an empty body in the base and change nothing unless overridden.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void SetTrendTriggerUnitCode(DtmMethodArgument arg)
        {
        }

        /// <summary>
        /// The echo storage counterpart of SetTrendTriggerUnitCode, also with an empty body.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void SetEchoStorageTriggerUnitCode(DtmMethodArgument arg)
        {
        }

    } // end: class P3Functions

} // end: namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
