/*
 * Keeps unit-related device variables consistent after a unit is edited or a data set is read, and
 * decides which input, adjustment, damping and output views are shown. Every method reads and
 * writes entries by name in the variable set carried by its DtmMethodArgument. Apart from the
 * SiUnit and Ch10LoadUnit lookups, the looked-up variables are used without a null check, so those
 * names must exist in the set. The edit handlers copy the chosen adjustment unit into DeviceUnit,
 * recompute PvUnit through GetProcessValueUnit and flag dependent variables as offline-changed,
 * while the read handlers set the loaded status or remap the raw values 255 and 251. The
 * visibility checks combine ApplicationTypeSel, option flags, letter-coded IsCompatibleVersion
 * tests and slave-output helpers, and several call one another, so changing one can change
 * InputsVisible and the page-level checks.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using Newtonsoft.Json;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary //für Zugriff auf Protected-Funktionen
{
    public partial class ProTracFunctions : PlicsMethods
    {

        /// <summary>
        /// Linearisierungstabelle
        /// POST_EDIT_ACTION für DensityAdjustUnit
        /// Abgleicheinheit abhängig von der Density-Anwendung übernehmen, 
        /// Verändert DensityAdjustUnit
        /// Ausgelöst durch ENUM_ITEM Methode bei DensityAdjustUnit
        /// </summary>
        [DtmFunction("Abgleicheinheit abhängig von der Density-Anwendung übernehmen,")]
        [UsedVariables("DeviceUnit,DensityAdjustUnit,DensityAdjustOutMax,DensityAdjustOutMin,DensityCalibrationPoints,DensityCalibrationPointX,DensityCalibrationPointY,PvUnit")]
        [UsedFunctions("ConvertUnit")]
        public bool PostEditAdjustDensityUnit(DtmMethodArgument arg)
        {
            // DeviceUnit takes the new density adjustment unit first, so it already holds the new
            // code when GetProcessValueUnit runs at the end of the method. Both output limits are
            // flagged here for every edit.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            arg.Variables.GetVariable("DensityAdjustOutMax").SetOfflineChanged();
            arg.Variables.GetVariable("DensityAdjustOutMin").SetOfflineChanged();
            // The stored number of linearisation points bounds the conversion loop. With zero
            // points nothing is converted and neither calibration array is flagged.
            int nrCalPoints = arg.Variables.GetVariable("DensityCalibrationPoints").ValueInt;
            if (nrCalPoints != 0)
            {
                // The HART unit table provides ConvertUnit, which turns each stored Y value from
                // the old unit code into the new one.
                UnitList units = new EddDtmSuite.Runtime.DtmLibrary.UnitList(UnitList.Table.HART);
                int newDensityUnit = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
                // PostEditOldValue carries the unit code from before the edit as text. int.Parse
                // throws if that text is not an integer, so the caller must pass the previous
                // numeric code.
                int oldDensityUnit = int.Parse(arg.PostEditOldValue);

                // Indexing Variables directly and casting assume the entry exists and is an array
                // variable. A missing key or another variable type throws instead of skipping the
                // table.
                InstanceVariableArray yVariable = (InstanceVariableArray)arg.Variables.Variables["DensityCalibrationPointY"];
                // Only the first nrCalPoints Y entries are converted. For example, with 3 points,
                // items 0, 1 and 2 are each converted from the old to the new unit and marked
                // validModified. The X values keep their numbers.
                for (int i = 0 ;i < nrCalPoints; i++)
                {
                    // Each element is fetched by the name that GetLinTableItemName builds from the
                    // array ID and the loop index.
                    InstanceVariable allItems = yVariable.Variables.GetItemByID(GetLinTableItemName(yVariable.ID, i));
                    double newValue = units.ConvertUnit(allItems.ValueDbl, oldDensityUnit, newDensityUnit);
                    allItems.ValueDbl = newValue;
                    // Setting validModified on each item marks every converted point as edited, in
                    // addition to the array-level offline flags set after the loop.
                    allItems.Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                // Both arrays are flagged after the loop, X as well as Y, although only the Y
                // numbers were altered.
                arg.Variables.GetVariable("DensityCalibrationPointX").SetOfflineChanged();
                arg.Variables.GetVariable("DensityCalibrationPointY").SetOfflineChanged();
            }

            // PvUnit is recomputed through ChangeVariable as the decimal text of
            // GetProcessValueUnit, then flagged so that the new process value unit is reported as
            // changed as well.
            ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
            arg.Variables.GetVariable("PvUnit").SetOfflineChanged();
            return true;
        }

        /// <summary>
        /// POST_EDIT_ACTION für WeighAdjustUnit
        /// Abgleicheinheit abhängig von der WeighScale-Anwendung übernehmen, 
        /// Verändert DeviceUnit
        /// Ausgelöst durch ENUM_ITEM Methode bei WeighAdjustUnit
        /// </summary>
        [DtmFunction("Abgleicheinheit abhängig von der WeighScale-Anwendung übernehmen,")]
        [UsedVariables("DeviceUnit,WeighAdjustUnit,WeighCalibrationPoints,WeighCalibrationMode,WeighAdjustOutMax,WeighAdjustOutMin,PvUnit")]
        [UsedFunctions("WeighAdjustUnitMassFlow")]
        public bool PostEditAdjustWeighScaleUnit(DtmMethodArgument arg)
        {
            // As in the density handler, the weigh scale adjustment unit becomes DeviceUnit before
            // PvUnit is derived at the end of the method.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
            // WeighAdjustOut-Werte ignorieren wenn PresetLinearization gesetzt ist,
            // den weighAdjustUnit wird hier verändert
            if (arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt == 0) 
            {
                // WeighAdjustUnitMassFlow chooses the calibration mode: true selects mode 0 and
                // false selects mode 1. Each branch writes and flags the mode only when it
                // differs, so an unchanged mode is not reported as an edit.
                if (WeighAdjustUnitMassFlow(arg))
                {
                    if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt != 0)
                    {
                        arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = 0;
                        arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
                    }
                }
                else
                {
                    if (arg.Variables.GetVariable("WeighCalibrationMode").ValueInt != 1)
                    {
                        arg.Variables.GetVariable("WeighCalibrationMode").ValueInt = 1;
                        arg.Variables.GetVariable("WeighCalibrationMode").SetOfflineChanged();
                    }
                }
                // DeviceUnit and both output limits are flagged here only in the zero-point case.
                // When calibration points exist, only the earlier DeviceUnit flag and PvUnit are
                // reported.
                arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
                arg.Variables.GetVariable("WeighAdjustOutMax").SetOfflineChanged();
                arg.Variables.GetVariable("WeighAdjustOutMin").SetOfflineChanged();
            }
            // PvUnit is recomputed in both cases, so it follows the new unit even when calibration
            // points exist.
            ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
            arg.Variables.GetVariable("PvUnit").SetOfflineChanged();
            return true;
        }

        /// <summary>
        /// POST_EDIT_ACTION für FlowUnit
        /// Bei FlowUnit Änderung PvUnit neu ermittelt, Verändert PvUnit
        /// Ausgelöst durch ENUM_ITEM Methode bei FlowUnit
        /// </summary>
        [DtmFunction("Bei FlowUnit Änderung PvUnit neu ermitteln")]
        [UsedVariables("PvUnit,FlowScalePvMax,FlowScalePvMin")]
        [UsedFunctions("")]
        public bool PostEditFlowUnit(DtmMethodArgument arg)
        {
            // After PvUnit is recomputed, only the flow scale limits are flagged for writing.
            ChangeVariable("PvUnit", GetProcessValueUnit(arg).ToString(), arg, arg.ParameterList);
            arg.Variables.GetVariable("FlowScalePvMax").SetOfflineChanged();
            arg.Variables.GetVariable("FlowScalePvMin").SetOfflineChanged();
            return true;
        }

        /// <summary>
        /// POST_EDIT_ACTION für RelayValueSel
        /// Bei FlowUnit Änderung PvUnit neu ermittelt, Verändert PvUnit
        /// Ausgelöst durch ENUM_ITEM Methode bei RelayValueSel
        /// Problem nachweis in FlussEinheitHART_es_RelayValueSel.xlsx
        /// </summary>
        [DtmFunction("Bei FlowUnit Änderung PvUnit neu ermitteln")]
        [UsedVariables("RelayPvUnit,PvUnit,ApplicationTypeSel,RelayValueSel,DensityAdjustUnit,FlowUnit,RelayPvMax,RelayPvMin")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool PostEditRelayValueSel(DtmMethodArgument arg)
        {
            // All relay unit handling depends on compatibility with version letter I. Otherwise
            // nothing changes, and RelayPvUnitCode then reads PvUnit instead of RelayPvUnit.
            if (IsCompatibleVersion("I", arg.Variables))
            {
                // The previous relay unit is kept so that the relay limits are flagged only when
                // the resulting unit differs from it.
                int oldPvUnit = arg.Variables.GetVariable("RelayPvUnit").ValueInt;
                arg.Variables.GetVariable("RelayPvUnit").ValueInt = arg.Variables.GetVariable("PvUnit").ValueInt;
                // For application value 4, RelayValueSel 3 takes DensityAdjustUnit and 4 takes
                // FlowUnit. Any other selection keeps the PvUnit copied just before. Every other
                // application uses PvUnit.
                switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    case 4: // FlowMeter: DichteEinheit/FlussEinheit/nicht änderbar                    
                        if (arg.Variables.GetVariable("RelayValueSel").ValueInt == 3)
                            arg.Variables.GetVariable("RelayPvUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
                        if (arg.Variables.GetVariable("RelayValueSel").ValueInt == 4)
                            arg.Variables.GetVariable("RelayPvUnit").ValueInt = arg.Variables.GetVariable("FlowUnit").ValueInt;
                        break;
                    default:
                        arg.Variables.GetVariable("RelayPvUnit").ValueInt = arg.Variables.GetVariable("PvUnit").ValueInt;
                        break;
                }
                // Example: an old relay unit equal to the new one leaves RelayPvMax and RelayPvMin
                // untouched. Any difference flags both for writing.
                if (oldPvUnit != arg.Variables.GetVariable("RelayPvUnit").ValueInt)
                {
                    arg.Variables.GetVariable("RelayPvMax").SetOfflineChanged();
                    arg.Variables.GetVariable("RelayPvMin").SetOfflineChanged();
                }
            }
            // Returns true on every path, including the skipped case for devices not compatible
            // with I.
            return true;
        }

        /// <summary>
        /// Berücksichtigt Gerätesoftware bei Relaiszuordnung
        /// </summary>
        [DtmFunction("PvUnit gültig bis 1.8.0.5, RelayPvUnit ab Version 1.8.0.6 ")]
        [UsedVariables("RelayPvUnit,PvUnit")]
        [UsedFunctions("IsCompatibleVersion")]
        public int RelayPvUnitCode(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("I", arg.Variables))
                return arg.Variables.GetVariable("RelayPvUnit").ValueInt;
            else
                return arg.Variables.GetVariable("PvUnit").ValueInt;
        }


        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Abgleicheinheit abhängig von der Anwendung übernehmen, 
        /// Verändert DeviceUnit
        /// Ausgelöst durch POST_READ_ACTION für die Abgleicheinheiten der einzelnen Anwendungen
        /// </summary>
        [DtmFunction("Abgleicheinheit abhängig von der Anwendung übernehmen (Für DTM nicht mehr verwendet)")]
        [UsedVariables("ApplicationTypeSel,DeviceUnit,DensityAdjustUnit,LevelAdjustUnit,WeighAdjustUnit")]
        [UsedFunctions("")]
        public bool PostReadAdjustUnit(DtmMethodArgument arg)
        {
            // Applications not named in the switch leave DeviceUnit at its current value. Its
            // status is still set to allDataLoaded below.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                // Density, mass flow and vapor compensation all take their unit from
                // DensityAdjustUnit.
                case (int)Applications.density:
                case (int)Applications.massFlow:
                case (int)Applications.vaporCompensation:
                    arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
                    break;
                // Level and summation slave share LevelAdjustUnit.
                case (int)Applications.level:
                case (int)Applications.summationSlave:
                    arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
                    break;
                // Both weigh scale variants share WeighAdjustUnit.
                case (int)Applications.weighScale:
                case (int)Applications.weighScaleSumSlave:
                    arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
                    break;
            }
            // After the copy, the derived DeviceUnit gets the loaded status rather than a modified
            // one.
            arg.Variables.GetVariable("DeviceUnit").Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;
        }

        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Anwendung Level: Abgleicheinheit abhängig von der Anwendung übernehmen, 
        /// Verändert DeviceUnit
        /// Ausgelöst durch POST_READ_ACTION für die Abgleicheinheiten der Level
        /// </summary>
        [DtmFunction("Bei Anwendung Level Abgleicheinheit abhängig von der Anwendung übernehmen")]
        [UsedVariables("DeviceUnit,LevelAdjustUnit")]
        [UsedFunctions("")]
        public bool PostReadAdjustLevelUnit(DtmMethodArgument arg)
        {
            // Same copy-and-mark-loaded step as in PostReadAdjustUnit, but fixed to the level
            // adjustment unit without consulting ApplicationTypeSel.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("LevelAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;
        }

        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Anwendung Density: bschleunigung abhängig von der Anwendung übernehmen, 
        /// Verändert DeviceUnit
        /// Ausgelöst durch POST_READ_ACTION für die Abgleicheinheiten der Density
        /// </summary>
        [DtmFunction("Bei Anwendung Density Abgleicheinheit abhängig von der Anwendung übernehmen")]
        [UsedVariables("DeviceUnit,DensityAdjustUnit")]
        [UsedFunctions("")]
        public bool PostReadAdjustDensityUnit(DtmMethodArgument arg)
        {
            // Same pattern for the density adjustment unit, again without any application check.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("DensityAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;
        }

        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Anwendung WeighScale: Abgleicheinheit abhängig von der Anwendung übernehmen, 
        /// Verändert DeviceUnit
        /// Ausgelöst durch POST_READ_ACTION für die Abgleicheinheiten der WeighScale
        /// </summary>
        [DtmFunction("Bei Anwendung WeighScale Abgleicheinheit abhängig von der Anwendung übernehmen")]
        [UsedVariables("DeviceUnit,WeighAdjustUnit,Ch10LoadUnit")]
        [UsedFunctions("")]
        public bool PostReadAdjustWeighScaleUnit(DtmMethodArgument arg)
        {
            // Same pattern for the weigh scale adjustment unit. The Ch10LoadUnit step follows
            // afterwards.
            arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("WeighAdjustUnit").ValueInt;
            arg.Variables.GetVariable("DeviceUnit").Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            //Ch10LoadUnit abhängig von der Anwendung übernehmen, 
            // Liste Ch10LoadUnit wird je nach Anwendung erstellt
            if (arg.Variables.GetVariable("Ch10LoadUnit") != null)
            {
                // When the variable is present, it takes its code from Ch10LoadUnitCode and is
                // marked loaded like DeviceUnit. Without it, the handler still returns true.
                arg.Variables.GetVariable("Ch10LoadUnit").ValueInt = Ch10LoadUnitCode(arg);
                arg.Variables.GetVariable("Ch10LoadUnit").Status = EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            return true;
        }


        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Nach dem Laden der Feuchtekompensation Ein/Aus: Wert evt. korrigieren, 
        /// Verändert OptMoistcomp
        /// Bug: Feuchtekompensation PROTRAC = 255 nicht vorhanden, soll aber Out in 0
        /// </summary>
        [DtmFunction("Nach dem Laden der Feuchtekompensation Ein/Aus: Wert evt. korrigieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostReadOptMoistcomp(DtmMethodArgument arg)
        {
            // Only the raw value 255 is remapped to 0. Every other value, including 0 itself, is
            // left as read.
            if (arg.Variables.GetVariable("OptMoistcomp").ValueInt == 255)
                arg.Variables.GetVariable("OptMoistcomp").ValueInt = 0;
            return true;
        }

        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// Nach dem Laden des Trigger: Wert evt. korrigieren, 
        /// Verändert StandardizationTrigger
        /// Bug: Trigger PROTRAC = 255 nicht vorhanden, soll aber in 0
        /// </summary>
        [DtmFunction("Nach dem Laden des Trigger: Wert evt. korrigieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PostReadStandardizationTrigger(DtmMethodArgument arg)
        {
            // Only 255 becomes 0, as for OptMoistcomp. Any other trigger value is kept unchanged.
            if (arg.Variables.GetVariable("StandardizationTrigger").ValueInt == 255)
                arg.Variables.GetVariable("StandardizationTrigger").ValueInt = 0;
            return true;
        }

        /// <summary>
        /// POST_READ_ACTION für Wert zurücklesen/Datensatz laden
        /// PvUnit wird nicht bei jeder Anwendung unterstützt, Parameter mit PvUnit werden jedoch trotzdem geladen, 
        /// PvUnit hat den selben Wert wie DeviceUnit
        /// Verändert PvUnit
        /// </summary>
        [DtmFunction("PvUnit wird nicht bei jeder Anwendung unterstützt, Parameter mit PvUnit werden jedoch trotzdem geladen")]
        [UsedVariables("PvUnit,DeviceUnit")]
        [UsedFunctions("")]
        public override void DeviceUnitCorrection(string deviceTypeId, InstanceVariables devData)
        {
            // Only when PvUnit holds 251 is it overwritten with DeviceUnit. For example, PvUnit
            // 251 and DeviceUnit 7 leave PvUnit at 7, while any other PvUnit value stays as
            // loaded.
            if (devData.GetVariable("PvUnit").ValueInt == 251)
                devData.GetVariable("PvUnit").ValueInt = devData.GetVariable("DeviceUnit").ValueInt;
        }

        /// <summary>
        /// POST_EDIT_ACTION für XXXXXResultUnit
        /// ProcessSpeedUnitEdit, Nach dem ändern der Einheit müssen Min- u. Maxwerte geschrieben werden
        /// Verändert ProcessSpeedPvMin,ProcessSpeedPvMax,ProcessSpeedPvConst
        /// </summary>
        [DtmFunction("Nach dem ändern der Einheit müssen Min- u. Maxwerte geschrieben werden")]
        [UsedVariables("ProcessSpeedPvMin,ProcessSpeedPvMax,ProcessSpeedPvConst")]
        [UsedFunctions("")]
        public void ProcessSpeedUnitEdit(DtmMethodArgument arg)
        {
            // The three process speed values keep their numbers and are only flagged, so they are
            // reported as changed under the new unit.
            arg.Variables.GetVariable("ProcessSpeedPvMin").SetOfflineChanged();
            arg.Variables.GetVariable("ProcessSpeedPvMax").SetOfflineChanged();
            arg.Variables.GetVariable("ProcessSpeedPvConst").SetOfflineChanged();
        }

        /// <summary>
        /// PREPROCESSOR für Display des Status Pv-Einheitencodes
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("GetProcessValueUnit")]
        public string PvUnitCode(DtmMethodArgument arg)
        {
            // Returns the numeric unit from GetProcessValueUnit as decimal text for display.
            return GetProcessValueUnit(arg).ToString();
        }

        /// <summary>
        /// Nur Prototypen unterstützen SI-Einheiten
        /// </summary>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("SiUnit")]
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            // Defaults to false, so a variable set without SiUnit reports no SI restriction. Only
            // the value 1 yields true; 0 or 2, for example, give false.
            bool SiUnitsFlag = false;
            InstanceVariable SiUnit = arg.Variables.GetVariable("SiUnit");
            if (SiUnit != null)
            {
                if (SiUnit.ValueInt == 1)
                    SiUnitsFlag = true;
            }
            return SiUnitsFlag;
        }


        /// <summary>
        /// Eingänge anzeigen
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication,InpSummationVisible,InpTemperatureVisible,InpStdSlaveVisible,InpXRayAlarmVisible,InpVaporCompVisible,InpProcessSpeedVisible,InpFlowMeterVisible,InpMoistVisible,IsCompatibleVersion,IsCommunicationMaster,XRaySuppressionInfoVisible")]
        public bool InputsVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // The initial true is overwritten at once. Applications outside this list, such as
            // vaporCompensation or stdSlave, get false here.
            ret = IsApplication(arg, Applications.density, Applications.level, Applications.pointLevel, Applications.massFlow, Applications.weighScale, Applications.summationSlave);
            // falls keine gilt das ganz Unterverzeichnis nicht, wenn einer der Parameter dann sichtbar ist, wird Seite angezeigt
            if (ret)
            {
                // For a listed application, the inputs view is hidden only when all ten individual
                // input checks return false. One visible input is enough to keep it.
                if ((!InpSummationVisible(arg)) && (!InpTemperatureVisible(arg)) && (!InpStdSlaveVisible(arg))
                    && (!InpXRayAlarmVisible(arg)) && (!InpVaporCompVisible(arg)) && (!InpProcessSpeedVisible(arg))
                    && (!InpFlowMeterVisible(arg)) && (!InpMoistVisible(arg)) && (!InpNormCompensationVisible(arg)) && (!XRaySuppressionInfoVisible(arg)))
                {
                    ret = false;
                }
            }
            // This check runs last. It sets true whenever version J is compatible and the device
            // is communication master, even for applications rejected above.
            if (IsCompatibleVersion("J", arg.Variables) && IsCommunicationMaster(arg))//Slave Gateway-TAG darf nur eine Anwendung sein
                ret = true;
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit Summationsslave
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("OptSummation")]
        [UsedFunctions("IsApplication")]
        public bool InpSummationVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Visible only for level or weighScale with OptSummation nonzero. For example,
            // weighScale with OptSummation 0 gives false, and density with OptSummation 1 also
            // gives false because IsApplication already returned false.
            ret = IsApplication(arg, Applications.level, Applications.weighScale);
            if (arg.Variables.GetVariable("OptSummation").ValueInt == 0)
                ret = false;
            return ret;
        }


        /// <summary>
        /// Sichtbarkeit Normdichtenkompensation
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("OptNormCompensation")]
        [UsedFunctions("IsApplication")]
        public bool InpNormCompensationVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Same rule as the summation input, with pointLevel added to the applications and
            // OptNormCompensation as the flag.
            ret = IsApplication(arg, Applications.level, Applications.weighScale, Applications.pointLevel);
            if (arg.Variables.GetVariable("OptNormCompensation").ValueInt == 0)
                ret = false;
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit Temperaturkompensation
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("OptTempcomp")]
        [UsedFunctions("IsApplication")]
        public bool InpTemperatureVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Requires density or massFlow together with a nonzero OptTempcomp.
            ret = IsApplication(arg, Applications.density, Applications.massFlow);
            if (arg.Variables.GetVariable("OptTempcomp").ValueInt == 0)
                ret = false;
            return ret;
        }

        ///<summary>
        ///Sichtbarkeit Feuchte-Kompensation 
        ///Version H      Bug: PROTRAC = 255 nicht vorhanden,  Ergebnis für Prototypen sichtbar
        ///Version ab I   Eintrag 255 wurde bei der Weiterentwicklung entfernt, Ergebnis ab Prototypen unsichtbar
        ///               Status Prototypen zusätzlich FW 0.x ohne Feuchte-Kompensation.
        ///Dies wird so interpretiert: der Hersteller baut den Feuchte-Sensor nicht mehr ein 
        ///Ab V.1.0.0.2 ausgeblendet für SIL
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("OptMoistcomp")]
        [UsedFunctions("IsCompatibleVersion,IsApplication")]
        public bool InpMoistVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // All four conditions must hold: version H compatible, IsNotSIL true, weighScale
            // application and OptMoistcomp nonzero. Once PostReadOptMoistcomp has mapped 255 to 0,
            // a read value of 255 therefore hides this input.
            if (IsCompatibleVersion("H", arg.Variables) && IsNotSIL(arg))
            {
                if (IsApplication(arg, Applications.weighScale))
                    if (arg.Variables.GetVariable("OptMoistcomp").ValueInt != 0)
                        ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit Standard-Slave
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication,GetInputCount")]
        public bool InpStdSlaveVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Besides the application check, GetInputCount for standard-slave inputs must be
            // nonzero. A count of 0 hides the entry.
            ret = IsApplication(arg, Applications.density, Applications.level, Applications.massFlow, Applications.summationSlave);
            if (ret)
            {
                if (GetInputCount(Applications.stdSlave, arg.Variables) == 0)//If-Abfrage level gilt für Protrac nicht!!!!
                    ret = false;
            }
            return ret;
        }

        ///<summary>
        ///Sichtbarkeit Kondensationsausgleich
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("OptVaporcomp")]
        [UsedFunctions("IsApplication")]
        public bool InpVaporCompVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Requires the level application and a nonzero OptVaporcomp.
            ret = IsApplication(arg, Applications.level);
            if (arg.Variables.GetVariable("OptVaporcomp").ValueInt == 0)
                ret = false;
            return ret;
        }



        ///<summary>
        ///Sichtbarkeit Geschwindigkeitseingang 
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool InpProcessSpeedVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Shown for weighScale only, independent of any option flag.
            ret = IsApplication(arg, Applications.weighScale);
            return ret;
        }

        ///<summary>
        ///Sichtbarkeit analoger Geschwindigkeitseingang
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("InpProcessSpeed")]
        [UsedFunctions("InpProcessSpeedVisible")]
        public bool InpAnalogProcessSpeedVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // Needs both the weigh scale application and InpProcessSpeed exactly 1. For example, 0
            // or 2 keep the analog input hidden.
            if ((InpProcessSpeedVisible(arg)) && (arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1))
                ret = true;
            return ret;
        }

        ///<summary>
        ///Sichtbarkeit Durchflussmesseranbindung
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool InpFlowMeterVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Shown for massFlow only. The analog variant below builds on this.
            ret = IsApplication(arg, Applications.massFlow);
            return ret;
        }

        ///<summary>
        ///Sichtbarkeit analoger Durchflussmesser
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("InpFlow")]
        [UsedFunctions("InpFlowMeterVisible")]
        public bool InpAnalogFlowMeterVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // Needs the mass flow application and InpFlow exactly 1. Any other InpFlow value hides
            // the analog flow meter.
            if ((InpFlowMeterVisible(arg)) && (arg.Variables.GetVariable("InpFlow").ValueInt == 1))
                ret = true;
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit X-Ray-Alarmeingang
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication,GetInputCount")]
        public bool InpXRayAlarmVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Five applications qualify, but only when GetInputCount reports a nonzero number of
            // X-ray alarm inputs.
            ret = IsApplication(arg, Applications.density, Applications.level, Applications.pointLevel, Applications.massFlow, Applications.weighScale);
            if (ret)
            {
                if (GetInputCount(Applications.xRayAlarm, arg.Variables) == 0)
                    ret = false;
            }
            return ret;
        }


        /// <summary>
        /// Sichtbarkeit Eingangsauswahlmöglichkeit für die Nullratenbestimmung 
        /// Version Prototyp: V.1.0.0.0 OptAutoNullrate
        /// Version Prototyp: V.1.0.0.0   wird nur für WeighTrac angezeigt, 
        /// Version Prototyp: V.2.3.0.0   bis Version 2.2.1.0 zusätzlich für alle 
        /// Version Prototyp: V.3.1.0.0   ab Version 3.1.0.0 Nullratenbestimmung="Istwertkorrektur", 
        /// Version Prototyp: V.3.5.3.0   ab Version 3.5.3.0 "Abweichung in %o"
        /// </summary>
        [DtmFunction("Sichtbarkeit Eingangsoption Nullratenbestimmung")]
        [UsedVariables("OptAutoNullrate")]
        [UsedFunctions("")]
        public bool InpAutoNullrateVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // The zero-rate option needs version J, a nonzero OptAutoNullrate and a hidden
            // real-value correction option, so the two are never visible together. Example: level
            // with J compatible and OptAutoNullrate 1 gives true, while weighScale that is L
            // compatible with the same flag gives false here and true in
            // InpAutoRealValueCorrectionVisible.
            if (IsCompatibleVersion("J", arg.Variables) && InpAutoRealValueCorrectionVisible(arg) == false)
            {
                if (arg.Variables.GetVariable("OptAutoNullrate").ValueInt != 0)
                    ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit Eingangsauswahlmöglichkeit für die Istwertkorrektur 
        /// Version Prototyp: V.3.1.0.0   bis Version 2.31.0.0 Nullratenbestimmung, "Abweichung in Rate" nur bei WeighTrac, 
        /// Version Prototyp: V.3.1.0.0   ab Version 3.1.0.0 Nullratenbestimmung="Istwertkorrektur"
        /// </summary>
        [DtmFunction("Sichtbarkeit Eingangsoption Istwertkorrektur (bis Version 3.0.0.0 Nullratenbestimmung, nur bei WeighTrac")]
        [UsedVariables("OptAutoNullrate")]
        [UsedFunctions("")]
        public bool InpAutoRealValueCorrectionVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // The raw ApplicationTypeSel integer is cast to Applications. A value without a named
            // member simply compares unequal to weighScale.
            Applications applicationTypeSel = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
            // Requires weighScale and L compatibility together with a nonzero OptAutoNullrate. The
            // same flag drives the zero-rate check above.
            if (applicationTypeSel == Applications.weighScale && IsCompatibleVersion("L", arg.Variables))
            {
                if (arg.Variables.GetVariable("OptAutoNullrate").ValueInt != 0)
                    ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit des Anzeigewerts HART-Variablen TV
        /// Funktion wird von der linken Seite und in den LOOKUP_TABLES (verwendet bei HARTOutputVariableCodeList) verwendet.
        /// Display von 'Istwert in %' in der Linken Seite.
        /// Version L: Anzeigewert Prozentanzeige des ersten Lin-Punktes, 2023/04/20
        /// </summary>
        [DtmFunction("Sichtbarkeit des Anzeigewerts HART-Variablen TV ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceVariableCodeViewVisible(DtmMethodArgument arg)
        {
            // Returns the inverse of the L compatibility check, so this view is shown only for
            // devices that are not L compatible.
            return !IsCompatibleVersion("L", arg.Variables);
        }


        /// <summary>
        /// Sichtbarkeit Abgleich
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AdjustmentVisible(DtmMethodArgument arg)
        {
            // Defaults to false, so any application not named in the switch hides the adjustment.
            bool ret = false;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.density:
                case (int)Applications.level:
                case (int)Applications.massFlow:
                case (int)Applications.pointLevel:
                case (int)Applications.weighScale:
                case (int)Applications.xRayAlarm://LEV3, nur ein Eingang...
                case (int)Applications.stdSlave:
                    ret = true;
                    break;
                case (int)Applications.summationSlave:
                    // The three slave types show adjustment only when GetSlaveOutput reports an
                    // output for that application type.
                    ret = GetSlaveOutput(Applications.summationSlave, arg);
                    break;
                case (int)Applications.weighScaleSumSlave:
                    ret = GetSlaveOutput(Applications.weighScaleSumSlave, arg);
                    break;
                case (int)Applications.vaporCompensation:
                    ret = GetSlaveOutput(Applications.vaporCompensation, arg);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Defaults to true, the reverse of AdjustmentVisible. Unlisted applications such as
        /// density, level, massFlow and weighScale show linearisation, while pointLevel, stdSlave
        /// and xRayAlarm hide it. The three slave types depend on GetSlaveOutput.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("GetSlaveOutput")]
        public bool AdjustmentLinearizationVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.pointLevel:
                case (int)Applications.stdSlave:
                case (int)Applications.xRayAlarm:
                    ret = false;
                    break;
                case (int)Applications.summationSlave:
                    ret = GetSlaveOutput(Applications.summationSlave, arg);
                    break;
                case (int)Applications.weighScaleSumSlave:
                    ret = GetSlaveOutput(Applications.weighScaleSumSlave, arg);
                    break;
                case (int)Applications.vaporCompensation:
                    ret = GetSlaveOutput(Applications.vaporCompensation, arg);
                    break;
            }
            return ret;
        }

        /// <summary>
        ///  Sichtbarkeit 1 Punktabgleich
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool Adjustment1PointVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // True only for pointLevel or stdSlave. AdjustmentPointVisible uses this result.
            ret = IsApplication(arg, Applications.pointLevel, Applications.stdSlave);
            return ret;
        }


        /// <summary>
        /// Sichtbarkeit X-Ray-Schwelle
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool AdjPointXRayVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // True only for xRayAlarm. This is another input to AdjustmentPointVisible.
            ret = IsApplication(arg, Applications.xRayAlarm);
            return ret;
        }

        /// <summary>
        /// Besonderheiten Abgleichrange
        /// Nur für die Einheiten %sol vol, %sol wt, PPA, KgA sind zusätzliche Eingaben notwendig
        /// </summary>
        [DtmFunction("Nur für die Einheiten %sol vol, %sol wt, PPA, KgA sind zusätzliche Eingaben notwendig")]
        [UsedVariables("ApplicationTypeSel,DensityAdjustUnit")]
        [UsedFunctions("")]
        public bool PercentSolidVisible(DtmMethodArgument arg)
        {
            // Defaults to false, so applications outside the five listed never show these fields,
            // whatever the unit.
            bool ret = false;
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.density:
                case (int)Applications.massFlow:
                case (int)Applications.weighScale:
                case (int)Applications.vaporCompensation:
                case (int)Applications.weighScaleSumSlave:
                    // The negated conjunction is true exactly when DensityAdjustUnit is 105, 106
                    // or 246, and the second operand adds 249. For example, 106 makes the inner
                    // test false and the negation true. The value 10 makes the inner test true and
                    // the negation false, and since 10 is not 249 the result stays false.
                    if (
                        !(arg.Variables.GetVariable("DensityAdjustUnit").ValueInt != 105 &&
                        arg.Variables.GetVariable("DensityAdjustUnit").ValueInt != 106 &&
                        arg.Variables.GetVariable("DensityAdjustUnit").ValueInt != 246) ||
                        (arg.Variables.GetVariable("DensityAdjustUnit").ValueInt == 249))
                        ret = true;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// APP: Seite Abgleich für Anwendung Level/SummationSlave anzeigen
        /// 2024/09/03
        /// </summary>
        [DtmFunction("APP: Seite Abgleich für Anwendung Level/SummationSlave anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationLevel,IsApplicationSummationSlave")]
        public bool AdjustmentLevelVisible(DtmMethodArgument arg)
        {
            // Level always qualifies. Summation slave and vapor compensation qualify only through
            // their with-output helpers.
            if (IsApplicationLevel(arg) || IsApplicationSummationSlaveWithOutput(arg) || IsApplicationVaporCompensationWithOutput(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// APP: Seite Abgleich für Anwendung WeighScale anzeigen
        /// 2024/09/03
        /// </summary>
        [DtmFunction("APP: Seite Abgleich für Anwendung WeighScale anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationWeighScale,IsApplicationWeighScaleSumSlave")]
        public bool AdjustmentWeighScaleVisible(DtmMethodArgument arg)
        {
            // Either weigh scale variant shows this page. No slave-output check is made here.
            if (IsApplicationWeighScale(arg) || IsApplicationWeighScaleSumSlave(arg))
                return true;
            return false;
        }

        /// <summary>
        /// APP: Seite Abgleich für Anwendung Density anzeigen
        /// 2024/09/03
        /// </summary>
        [DtmFunction("APP: Seite Abgleich für Anwendung Density anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("AdjustmentWeighScaleVisible,AdjustmentLevelVisible")]
        public bool AdjustmentDensityVisible(DtmMethodArgument arg)
        {
            // True only when IsApplicationDensity reports the density application.
            if (IsApplicationDensity(arg))
                return true;
            return false;
        }

        /// <summary>
        /// APP: Seite Abgleich für Anwendung Point u. Std-Slave anzeigen
        /// 2024/09/03
        /// </summary>
        [DtmFunction("APP: Seite Abgleich für Anwendung Point u. Std-Slave anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("AdhereVisible,Adjustment1PointVisible,AdjPointXRayVisible")]
        public bool AdjustmentPointVisible(DtmMethodArgument arg)
        {
            // Any one of the three checks is enough: AdhereVisible, the one-point adjustment for
            // pointLevel or stdSlave, or the X-ray threshold for xRayAlarm.
            if (AdhereVisible(arg) || Adjustment1PointVisible(arg) || AdjPointXRayVisible(arg))
                return true;
            return false;
        }


        /// <summary>
        /// Sichtbarkeit Temperaturkompensation
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool TempCompVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Same application rule as InpTemperatureVisible but without the OptTempcomp flag. It
            // stays true for density and massFlow even when that option is 0.
            ret = IsApplication(arg, Applications.density, Applications.massFlow);
            return ret;
        }


        /// <summary>
        /// Sichtbarkeit Dämpfung
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel,SsSlaveOutput,WeighScaleSumSlaveOutput")]
        [UsedFunctions("")]
        public bool DampingVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Starts true. pointLevel and stdSlave always hide damping, and the two sum slave
            // types hide it only when their own output selection is 0.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.pointLevel:
                case (int)Applications.stdSlave:
                    ret = false;
                    break;
                case (int)Applications.summationSlave:
                    if (arg.Variables.GetVariable("SsSlaveOutput").ValueInt == 0)
                        ret = false;
                    break;
                case (int)Applications.weighScaleSumSlave:
                    if (arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt == 0)
                        ret = false;
                    break;
                // vaporCompensation leaves ret at its initial true.
                case (int)Applications.vaporCompensation:
                    //auch PROTRAC_WaehlEinAusgInt hat immer Ausgang (00h nicht für VC)
                    break;
                default:
                    ret = true;
                    break;
            }
            return ret;
        }



        /// <summary>
        /// Sichtbarkeit Filterauto in Seite Dämpfung bei Automatischem Filter
        /// </summary>
        [DtmFunction("Bei Filterauswahl 'Automatisch' wird zus. die Liste 'Typ' angezeigt")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool DampingFilterAutoTypeVisible(DtmMethodArgument arg)
        {
            // The methods instance for the context's function namespace supplies the service check
            // used below. It is looked up before the version test.
            DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // Needs J compatibility, the service check on that instance and DampingFilterType
                // equal to 1. Any other filter type hides the extra type list.
                if (dtmMethodsBase.IsZalvarenService(arg) && arg.Variables.GetVariable("DampingFilterType").ValueInt == 1)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Sichtbarkeit Filterauto mit Typ Genauigkeit
        /// </summary>
        [DtmFunction("Bei Typauswahl 'Genauigkeit' wird zus. das Feld Genauigkeit angezeigt")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool DampingFilterAutoAccuracyVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // Because it is nested inside DampingFilterAutoTypeVisible, the filter type 1 and
                // service conditions also apply. DampingFilterAutoType 0 shows accuracy and 1
                // shows time, so at most one of the two fields is visible.
                if (DampingFilterAutoTypeVisible(arg) && arg.Variables.GetVariable("DampingFilterAutoType").ValueInt == 0)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Sichtbarkeit  Filterauto mit Typ Zeit
        /// </summary>
        [DtmFunction("Bei Typauswahl 'Zeit' wird zus. das Feld Integrationszeit angezeigt")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool DampingFilterAutoTimeVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // Counterpart of the accuracy check, selected by DampingFilterAutoType 1.
                if (DampingFilterAutoTypeVisible(arg) && arg.Variables.GetVariable("DampingFilterAutoType").ValueInt == 1)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Sichtbarkeit Filterergebnis über die Seite Diagnose/Abgleichergebnisse  ohne Service Mode
        /// </summary>
        [DtmFunction("Seite Diagnose-Abgleichergebnisse 'Genauigkeit' auch ohne Service-Mode sichtbar")]
        [UsedVariables("DampingFilterType")]
        [UsedFunctions("")]
        public bool DiagnosisDampingFilterAutoVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("J", arg.Variables))
            {
                // Unlike DampingFilterAutoTypeVisible, no service check is made. With J
                // compatibility and filter type 1, the diagnosis result is shown regardless of
                // service mode.
                if (arg.Variables.GetVariable("DampingFilterType").ValueInt == 1)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sichtbarkeit Ausganssimualtion und Strom Min-Max
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool MinMaxCurrentVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Only pointLevel and stdSlave hide the simulation and current limits. Every other
            // value keeps true.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.pointLevel:
                case (int)Applications.stdSlave:
                    ret = false;
                    break;
            }
            return ret;
        }



        /// <summary>
        /// Sichtbarkeit Output 
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool OutputVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Applications that always have an output return true directly. The four slave-like
            // types cast ApplicationTypeSel back to Applications and ask GetSlaveOutput, and
            // unlisted values stay true.
            switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
            {
                case (int)Applications.density:
                case (int)Applications.level:
                case (int)Applications.massFlow:
                case (int)Applications.pointLevel:
                case (int)Applications.weighScale:
                case (int)Applications.stdSlave:
                    ret = true;
                    break;
                case (int)Applications.vaporCompensation:
                case (int)Applications.xRayAlarm:
                case (int)Applications.summationSlave:
                case (int)Applications.weighScaleSumSlave:
                    ret = GetSlaveOutput((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt, arg);
                    break;
            }
            return ret;
        }


        /// <summary>
        /// Sichtbarkeit Stromausgang bei X-Ray-Alarm
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsApplication")]
        public bool CurrentOutputXRayVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // Limited to four applications, and hidden for them too whenever
            // XRaySuppressionInfoVisible returns true.
            ret = IsApplication(arg, Applications.density, Applications.level, Applications.massFlow, Applications.weighScale);
            if (XRaySuppressionInfoVisible(arg))
                ret = false;
            return ret;
        }
    }
}
