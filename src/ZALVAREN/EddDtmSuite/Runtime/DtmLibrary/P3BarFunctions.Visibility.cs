/*
 * Decides which pages, controls, list entries and service features of a pressure transmitter
 * configuration UI are shown, enabled or available. Each predicate reads named device variables
 * through arg.Variables, mostly ApplicationConfigPressure_ActiveApplication. It combines them with
 * helper checks such as IsDif, IsElDif, IsHart, IsDistanceUnit and the revision tests, and returns
 * a bool. The nested enums and constants supply the integer values that those variables are
 * compared with. No fields are kept, and every call reads its variables again, so results don't
 * depend on call order. Several predicates build on others: the service min/max check uses
 * StaticPressureVisible, the slave checks use CurrentOutput2Visible, and
 * PressureOffsetCalculationEnabled reuses PressureOffsetCalculationVisible.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3BarFunctions : ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions
    {
        /// <summary>
        /// Sensortypen (Werte von SensorSystemInfoMaster_Type: die Typnummer, vgl. IsBarIdPressure 86/87)
        /// </summary>
        public enum BarType { Bar85_PRT_NON = 85 }

        /// <summary>
        /// Messprinzip (Werte von SensorSystemInfoMaster_MeasuringPrinciple; 1 ist "deratiert absolut")
        /// </summary>
        public enum SensorVariableCategory { Pressure = 0, DensityInterface = 2 }

        /// <summary>
        /// These nested static classes only group integer values under their variable names; none
        /// of them holds state.
        /// </summary>
        public static class EnumTypes
        {
            /// <summary>
            /// Linearisierungsarten (Werte von LinearisationTypeSel; 9 und 10 sind bidirektional)
            /// </summary>
            public enum LinkTable { Linearized_Integrator_1 = 11, Linearized_Integrator_2 = 12 }
        }

        public static class DeviceConfigScript
        {
            /// <summary>
            /// Zusatzelektronik (Werte von DeviceConfig_AdditionalElectronicsType)
            /// </summary>
            public enum Dev_Config_Addition_Elec { _2_wire_HART = 1 }
        }

        public static class ZalvarenHartScript
        {
            /// <summary>
            /// Gerätevariablencodes für die PV (Werte von HartDynamicVariableChannel_DeviceVariableCodeForPV)
            /// </summary>
            public enum HartDevVarCode { PressurePascal = 0, PressureKiloPascal = 1 }
        }

        public static class CurrentOutputScript
        {
            /// <summary>
            /// Werte von LoopCurrentMode (1 = Standardbetrieb, vgl. DtmMethodsBase)
            /// </summary>
            public enum LoopCurrentMode { LoopCurrentMode4_20 = 1 }
        }

        /// <summary>
        /// Werte von SensorSystemConfig_IsSlaveActive (vgl. SlaveActivation)
        /// </summary>
        public static class SensorSystemConfigScript
        {
            /// <summary>
            /// These are compared directly as ints with SensorSystemConfig_IsSlaveActive. Value 0
            /// leads to the activation switch and value 1 to the deactivation switch. Any other
            /// value shows neither switch.
            /// </summary>
            public const int NotActiveSlave = 0;
            public const int IsActiveSlave = 1;
        }

        public static class SensorMeasuringModeScript
        {
            /// <summary>
            /// Messzellentyp (Werte von SensorSystemInfoMaster_CellType/SensorSystemInfoSlave_CellType)
            /// </summary>
            public enum Meas_Cell_Type { relative = 0 }
        }

        public static class SensorSystemInfoMasterScript
        {
            /// <summary>
            /// ThermoshockSupressionMasterVisible hides the thermoshock switch when the master type
            /// is 83 or 87.
            /// </summary>
            public enum Master_Sensor_Type { Bar83_PE_14000_Hart = 83, Bar87_PR_350_Hart = 87 }
        }

        public static class SensorSystemInfoSlaveScript
        {
            /// <summary>
            /// These are the same two numbers as for the master; they are checked against
            /// SensorSystemInfoSlave_Type in ThermoshockSupressionSlaveVisible.
            /// </summary>
            public enum Slave_Sensor_Type { Bar83_PE_14000_Hart = 83, Bar87_PR_350_Hart = 87 }
        }

        #region visible
        [DtmFunction("Schleppzeiger Statischer Druck nur im Service-Mode und bei HART-Geräten mit HART anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsZalvarenService,StaticPressureVisible,HartVisible")]
        public virtual bool ServiceMinMaxStaticPressureTimeVisible(DtmMethodArgument arg)
        {
            // Because && short-circuits, StaticPressureVisible and HartVisible run only when
            // IsZalvarenService is true. All three must hold.
            return IsZalvarenService(arg) && StaticPressureVisible(arg) && HartVisible(arg);
        }

        /// <summary>
        /// Parses DeviceTypeId into a ZalvarenSubDeviceId and decides by bus type. HART variants
        /// are shown except for two exact ids, pb is shown and ff is hidden. Any bus type not
        /// listed keeps the default of true.
        /// </summary>
        [DtmFunction("Gerät mit HART")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceTypeVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (id.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // This compares the raw DeviceTypeId string, not the parsed id. For example,
                    // "50180" is hidden here while any other id with a HART bus type stays
                    // visible.
                    if (arg.Context.DeviceTypeId == "50180" ||
                        arg.Context.DeviceTypeId == "80180")
                        ret = false;
                    break;
                case ZalvarenSubDeviceId.BusTypes.pb:
                    ret = true;
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    ret = false;
                    break;
            }
            return ret;
        }

        [DtmFunction("Seite Anwendung: CheckBox für Slave-Sensor nicht bei Dif-Sensor anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsDif")]
        public bool IsSlaveActiveVisible(DtmMethodArgument arg)
        {
            // The slave checkbox is offered exactly when IsDif reports false.
            return !IsDif(arg);
             
        }

        [DtmFunction("Anwendungslist: Anwendung Dichtekompensierte Füllstandmessung möglich")]
        [UsedVariables("SensorSystemInfoMaster_Type,SensorSystemInfoMaster_MeasuringPrinciple")]
        [UsedFunctions("IsBarRevision3,IsElDif")]
        public bool IsAppDensityCompHeightVisible(DtmMethodArgument arg)
        {
            // The result defaults to false, and only the innermost branch sets it to true. The two
            // variables are read only after IsBarRevision3 and IsElDif have both passed. Example:
            // a revision 3 ElDif device with type 85 and principle 2 still returns false, because
            // the type check fails first.
            bool isvisible = false;
            // All three conditions are needed: a revision 3 differential sensor, a type other than
            // Bar85_PRT_NON, and a density/interface measuring principle.
            if (IsBarRevision3(arg) && IsElDif(arg))
                if (arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt != (int) BarType.Bar85_PRT_NON)
                    if (arg.Variables.GetVariable("SensorSystemInfoMaster_MeasuringPrinciple").ValueInt == (int) SensorVariableCategory.DensityInterface)
                        isvisible = true;
            return isvisible;
        }

        [DtmFunction("Seite Abgleich: Zero/Span anzeigen")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool IsZeroSpanVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Casting an int to an enum never throws in C#. Any application value outside the
            // listed cases therefore keeps the default of false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                // Zero/Span is shown only for User_defined and Pressure. Every other listed
                // application, including Flow, hides it.
                case Application.User_defined:
                    isvisible = true;
                    break;
                case Application.Pressure:
                    isvisible = true;
                    break;
                case Application.Level:
                case Application.Density:
                case Application.DensityCompHeight:
                case Application.Interface:
                case Application.Flow:
                    isvisible = false;
                    break;
            }
            return isvisible;
        }
        
        [DtmFunction("Seite Abgleich: Min/Max anzeigen")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool IsMinMaxPercentVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // This is the complement of the Zero/Span check, except for Flow, which is false in
            // both. Level, Interface, Density and DensityCompHeight show the percent min/max, and
            // values not listed stay false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Pressure:
                case Application.User_defined:
                case Application.Flow:
                    isvisible = false;
                    break;
                case Application.Interface:
                case Application.Level:
                case Application.Density:
                case Application.DensityCompHeight:
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("Seite Abgleich: Min/Max anzeigen")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool IsMinMaxPhysicalVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Matches the percent variant except for Flow, which shows only the physical min/max
            // and not the percent one. Pressure, User_defined and unlisted values return false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Pressure:
                case Application.User_defined:
                    isvisible = false;
                    break;
                case Application.Level:
                case Application.Density:
                case Application.DensityCompHeight:
                case Application.Interface:
                case Application.Flow:
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("Param 'OffsetCustomerValue' wird bei Trennschicht ab der Revision 3 nicht mehr angezeigt")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsBarRevision2")]
        public bool OffsetCustomerValueVisible(DtmMethodArgument arg)
        {
            // Visible by default. It is hidden only when IsBarRevision2 is true and the
            // application is Interface. The application variable is read only after the revision
            // check passes.
            bool isvisible = true;
            if (IsBarRevision2(arg) && arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)Application.Interface)
                isvisible = false;
            return isvisible;
        }

        [DtmFunction("Param 'OffsetDensityCompensatedHeight' wird bei 'Dichtekompensierter Füllstandmessung' ab der Revision 3 angezeigt")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsBarRevision3,IsElDif")]
        public bool OffsetDensityCompensatedHeightVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            Application pv = (Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // All three conditions must hold. Example: a revision 3 ElDif device with the Level
            // application returns false, and only DensityCompHeight turns the offset on.
            if (IsBarRevision3(arg) && IsElDif(arg) && pv == Application.DensityCompHeight)
                isvisible = true;
            return isvisible;
        }

        [DtmFunction("gibt an ob die Seite Wirkdruckgeberkennwerte, Summenzähler 1,2 sichtbar ist")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool FlowApplicationVisible(DtmMethodArgument arg)
        {
            var isVisible = false;
            // True only when the application equals Flow; no other variable or device check is
            // involved.
            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt ==
                (int) Application.Flow)
                isVisible = true;
            return isVisible;
        }

        [DtmFunction("gibt an ob die Seite Schleichmengenunterdrückung sichtbar ist")]
        [UsedVariables(
            "ApplicationConfigPressure_ActiveApplication,LinearisationTypeSel")]
        [UsedFunctions("")]
        public bool LowFlowSuppressionVisible(DtmMethodArgument arg)
        {
            var isVisible = false;
            // LinearisationTypeSel is read only inside the Flow branch. Example: Flow with type 11
            // gives true, Flow with type 9 gives false, and Level with type 11 gives false because
            // the type is never checked.
            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt ==
                (int) Application.Flow)
            {
                var integrator =
                    arg.Variables.GetVariable("LinearisationTypeSel").ValueInt;
                if (integrator == (int) EnumTypes.LinkTable.Linearized_Integrator_1 ||
                    integrator == (int) EnumTypes.LinkTable.Linearized_Integrator_2)
                    isVisible = true;
            }
            return isVisible;
        }

        [DtmFunction("Seite Stromausgang2 nur sichtbar mit Zusatzelektronik")]
        [UsedVariables("DeviceConfig_AdditionalElectronicsType")]
        [UsedFunctions("IsHart")]
        public override bool CurrentOutput2Visible(DtmMethodArgument arg)
        {
            bool ret = false;
            // IsHart is evaluated first, so on non-HART devices
            // DeviceConfig_AdditionalElectronicsType is not read and the result is false.
            if (IsHart(arg) &&
                arg.Variables.GetVariable("DeviceConfig_AdditionalElectronicsType").ValueInt ==
                (int)DeviceConfigScript.Dev_Config_Addition_Elec._2_wire_HART)
                ret = true;
            return ret;
        }

        [DtmFunction("Schnellinbetriebnahme Seite Abgleich: Min.-/Max. Strom bei 0/100% anzeigen")]
        [UsedVariables(
            "HartDynamicVariableChannel_DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange")]
        [UsedFunctions("CheckHartMultidropP3")]
        public override bool CurrentMinMaxAdjVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // In HART multidrop, as reported by CheckHartMultidropP3, the current min/max
            // adjustment stays hidden whatever the PV and range values are.
            if (!CheckHartMultidropP3(arg))
            {
                // The PV code variable is looked up twice. Code 0 or code 1 passes, and any other
                // code hides the adjustment.
                if (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == (int)ZalvarenHartScript.HartDevVarCode.PressurePascal ||
                    arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").ValueInt == (int)ZalvarenHartScript.HartDevVarCode.PressureKiloPascal)
                {
                    // Both range values are compared with exact floating-point equality. Example:
                    // 0 and 100 show the adjustment, while 0 and 99.999 or 0.001 and 100 hide it.
                    if (arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").ValueDbl == 0 &&
                        arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").ValueDbl == 100)
                    {
                        isvisible = true;
                    }
                }
            }
            return isvisible;
        }
        #endregion

        
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            // Takes only the DtmContext, so no device variables are involved. Only the pb and ff
            // bus types get the configuration page; the HART variants and any other bus type
            // return false.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bustype = id.BusType;
            bool ret = false;
            switch (bustype)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff: 
                    ret = true;
                    break;
            }

            return ret;
        }

        [DtmFunction("Seite Messgröße des Systems: Einstellung Dichte sichtbar bei Anwendung Füllstand")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public bool DensityConfigValueVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;            
            // Only Level with a distance unit shows the density setting. User_defined is not
            // listed, so it falls through with false, like any unlisted value.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Level:
                    if (IsDistanceUnit(arg))
                        isvisible = true;
                    break;
                case Application.Density:
                case Application.Pressure:
                case Application.Interface:
                case Application.DensityCompHeight:
                case Application.Flow:
                    isvisible = false;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("Seite Messgröße des Systems: Einstellung Dichte 1 u. Dichte 2 bei Trennschicht sichtbar")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool DensityInterfaceConfigValueVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Only Interface shows the two density settings. Every other application, including
            // User_defined and unlisted values, returns false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Level:
                case Application.Pressure:
                case Application.Density:
                case Application.DensityCompHeight:
                case Application.Flow:
                    isvisible = false;
                    break;
                case Application.Interface:                    
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("Seite Messgröße des Systems: Einheit Dichte sichtbar")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public bool DensityUnitVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Interface and DensityCompHeight always show the density unit, and Level shows it
            // only together with a distance unit. Example: Level with a pressure unit returns
            // false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Pressure:
                case Application.Density:
                case Application.Flow:
                case Application.User_defined:
                    isvisible = false;
                    break;
                case Application.Level:
                    if (IsDistanceUnit(arg))
                        isvisible = true;
                    break;
                case Application.Interface:
                case Application.DensityCompHeight:
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("Seite Abgleich: Abstand der beiden Sensoren sichtbar ? ")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool DensityDistanceBetweenSensorsVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Density and DensityCompHeight share this sensor-distance field;
            // InterfaceDistanceBetweenSensorsVisible covers Interface separately.
            var appinx = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            if (appinx == (int) Application.Density ||
                appinx == (int) Application.DensityCompHeight)
                isvisible = true;
            return isvisible;
        }

        [DtmFunction("Seite Abgleich: Abstand der beiden Sensoren sichtbar ?")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool InterfaceDistanceBetweenSensorsVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Together with DensityDistanceBetweenSensorsVisible, this makes the sensor distance
            // visible for exactly three applications, each through one of the two fields.
            if (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt ==
                (int) Application.Interface)
                isvisible = true;
            return isvisible;
        }

        [DtmFunction("Seite Linearisierung: Bei Prozessdruck, Differenzdruck und Dichte nicht sichtbar")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool LinearisationVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // The linearisation page is shown for Level, DensityCompHeight and Flow. Pressure,
            // Density, Interface, User_defined and unlisted values hide it.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Pressure:
                case Application.Density:
                case Application.Interface:
                case Application.User_defined:
                    isvisible = false;
                    break;
                case Application.Level:
                case Application.DensityCompHeight:
                case Application.Flow:
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        [DtmFunction("")]
        [UsedVariables("SensorSystemInfoMaster_MeasuringPrinciple,ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool PressureOffsetCalculationVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            // The calculation is hidden when the measuring principle is 0, or when the application
            // is DensityCompHeight without revision 3. Because || short-circuits, IsBarRevision3
            // runs only when the principle is not 0 and the application is DensityCompHeight.
            // Example: principle 2, DensityCompHeight and revision 3 give true.
            if (arg.Variables.GetVariable("SensorSystemInfoMaster_MeasuringPrinciple").ValueInt == (int)SensorVariableCategory.Pressure || 
               (arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt == (int)Application.DensityCompHeight && !IsBarRevision3(arg)))
                        ret = false;
            return ret;
        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("")]
        public bool UserDefinedUnitPressureVisible(DtmMethodArgument arg)
        {
            //Pruefung, ob anwenderdefinierte Einheit vorhanden ,
            //ist die anwenderdef. Einheit vorhanden, darf  der anwenderdef PV nicht zu rechnet werden!
            bool res = false;
            // The unit variable is compared with the code that UnitList.GetUnitCodeFromHart
            // returns for HART code 243 in this context. The match therefore follows the context's
            // unit mapping, not the raw HART number.
            if (arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt ==
                    UnitList.GetUnitCodeFromHart(243, arg.Context))
                res = true;
            return res;
        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnits_FlowUnit")]
        [UsedFunctions("")]
        public bool UserDefinedUnitFlowVisible(DtmMethodArgument arg)
        {
            //Pruefung, ob anwenderdefinierte Einheit vorhanden ,
            //ist die anwenderdef. Einheit vorhanden, darf  der anwenderdef PV nicht zu rechnet werden!
            bool res = false;
            // Same pattern as the pressure variant, but with DeviceUnits_FlowUnit and HART code
            // 244.
            if (arg.Variables.GetVariable("DeviceUnits_FlowUnit").ValueInt ==
                UnitList.GetUnitCodeFromHart(244, arg.Context))
                res = true;
            return res;
        }
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PhysicalValueVisible(DtmMethodArgument arg)
        {
            // Always true; no variable or helper is consulted.
            bool ret = true;

            return ret;
        }
        #region Visible of ListItems
        [DtmFunction("Physikalischer Wert 'ProzessDruck' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif")]
        public bool ListItemPhysicalValueProcessPressureVisible(DtmMethodArgument arg)
        {
                bool isvisible = false;
                // Both device checks run before the switch, whatever the application is. Pressure
                // always shows process pressure, Flow shows it only when neither ElDif nor Dif
                // applies, and every other application returns false.
                bool iselDif = IsElDif(arg), isDif = IsDif(arg);
                switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case Application.Flow:
                        if (iselDif || isDif)
                            isvisible = false;
                        else
                            isvisible = true;
                        break;
                    case Application.Pressure:
                        isvisible = true;
                        break;
                }
                return isvisible;
        }
        [DtmFunction("Physikalischer Wert 'Trennschicht' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool ListItemPhysicalValueInterfaceVisible(DtmMethodArgument arg)
        {        
                bool isvisible = false;
                // Only the Interface application offers this list entry.
                switch((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case Application.Interface:
                        isvisible = true;
                        break;
                }
                return isvisible;
        }
        [DtmFunction("Physikalischer Wert 'DifferenzDruck' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
        public bool ListItemPhysicalValueDiffPressureVisible(DtmMethodArgument arg)
        {           
                // User_defined always offers differential pressure, and Flow offers it for ElDif
                // or Dif devices. Level offers it only for ElDif or Dif devices without a distance
                // unit. Every other path reaches the final false.
                bool iselDif = IsElDif(arg), isDif = IsDif(arg);
                switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case Application.User_defined:
                        return true;
                    case Application.Flow:
                        if (iselDif || isDif)
                            return true;
                        break;
                    case Application.Level:
                        if (iselDif || isDif)
                        {
                            // Example: Level on a Dif device with a distance unit returns false
                            // here, and ListItemPhysicalValueHeightVisible returns true for the
                            // same state.
                            if (IsDistanceUnit(arg))
                                return false;
                            else
                                return true;
                        }
                        break;
                }
                return false;
        }
        [DtmFunction("Physikalischer Wert 'Dichte' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool ListItemPhysicalValueDensityVisible(DtmMethodArgument arg)
        {
                bool isvisible = false;
                // Only the Density application offers the density list entry.
                switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case Application.Density:
                        isvisible = true;
                        break;
                }
                return isvisible;
        }

        [DtmFunction("'Dichte' sichtbar in Auswahllisten wenn Anwendung Dichtekompensierte Füllstandmessung")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool IsDensityVisible(DtmMethodArgument arg)
        {
                bool isvisible = false;
                // Only DensityCompHeight makes this true; it is the same condition as
                // ListItemPhysicalValueDensityCompHeightVisible.
                switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
                {
                    case Application.DensityCompHeight:
                        isvisible = true;
                        break;
                }
                return isvisible;
        }

        [DtmFunction("Physikalischer Wert 'Druck' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif,IsDistanceUnit")]
        public bool ListItemPhysicalValuePressureVisible(DtmMethodArgument arg)
        {
            // This mirrors the differential-pressure entry for Level: it is offered only when
            // neither ElDif nor Dif applies and no distance unit is set. Flow and every other
            // application return false.
            bool iselDif = IsElDif(arg), isDif = IsDif(arg);
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {                               
                case Application.Level:
                    if (!(iselDif || isDif))
                    {
                        if (IsDistanceUnit(arg))
                            return false;
                        else
                            return true;
                    }
                    break;
            }
            return false;
        }

        [DtmFunction("Physikalischer Wert 'Füllhöhe' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public bool ListItemPhysicalValueHeightVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // This is the same condition as HeightValueVisible: the Level application together
            // with a distance unit.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Level:
                    if (IsDistanceUnit(arg))
                        isvisible = true;
                    break;               
            }
            return isvisible;
        }

        [DtmFunction("Physikalischer Wert 'Füllhöhe' sichtbar in Auswahllisten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("")]
        public bool ListItemPhysicalValueDensityCompHeightVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // Only DensityCompHeight offers this entry, although its DtmFunction description
            // matches the height entry above.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.DensityCompHeight:
                    isvisible = true;
                    break;
            }
            return isvisible;
        }

        #endregion
        [DtmFunction("")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("HeightValueVisible")]
        public bool PhysicalValueMwVisible(DtmMethodArgument arg)
        {
            // Visible by default and hidden exactly when HeightValueVisible is true, that is, for
            // Level with a distance unit.
            bool ret = true;
            var inx = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            if (HeightValueVisible(arg))
                ret = false;
            return ret;
        }

        [DtmFunction("")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsDistanceUnit")]
        public bool HeightValueVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            int inx = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // IsDistanceUnit is called only when the application is Level, because &&
            // short-circuits.
            if (inx == (int) Application.Level && IsDistanceUnit(arg))
                ret = true;
            return ret;
        }

        [DtmFunction("")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif")]
        public bool StaticPressureVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // Interface, Density, DensityCompHeight and User_defined always show static pressure.
            // Level and Flow need an ElDif or Dif device. Pressure and unlisted values return
            // false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.Interface:
                case Application.Density:
                case Application.DensityCompHeight:
                case Application.User_defined:
                    ret = true;
                    break;
                case Application.Level:    
                case Application.Flow:
                        // Locals declared in one switch section are scoped to the whole switch
                        // block in C#. These names therefore cannot be declared again in another
                        // section of the same switch.
                        bool iselDif = IsElDif(arg), isDif = IsDif(arg);
                        if (iselDif || isDif) ret = true;
                    break;
            }
            return ret;
        }

        [DtmFunction("Auswahl Statischer Druck bei den HART-Werten")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("IsElDif,IsDif")]
        public bool DeviceVariableStaticPressureVisible(DtmMethodArgument arg)
        {
            bool visible = false;
            // This differs from StaticPressureVisible: here Density and Interface also need an
            // ElDif or Dif device, while DensityCompHeight and User_defined always pass. Pressure
            // and unlisted values return false.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.DensityCompHeight:
                case Application.User_defined:
                    visible = true;
                    break;
                case Application.Density:
                case Application.Flow:
                case Application.Interface:
                case Application.Level:
                    bool iselDif = IsElDif(arg),
                         isDif = IsDif(arg);
                    if (iselDif || isDif) visible = true;
                    break;

            }
            return visible;
        }

        [DtmFunction("")]
        [UsedVariables("ApplicationConfigPressure_ActiveApplication")]
        [UsedFunctions("elDif,stdDif,IsDistanceUnit")]
        public bool PressureUnitVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // DensityCompHeight, Density and User_defined always show the pressure unit. Interface
            // needs a distance unit, and Level and Flow need an ElDif or Dif device.
            switch ((Application)arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt)
            {
                case Application.DensityCompHeight:
                case Application.Density:
                case Application.User_defined:
                    ret = true;
                    break;
                case Application.Interface:
                    if (IsDistanceUnit(arg))
                        ret = true;
                    break;
                case Application.Level:
                case Application.Flow:
                    bool iselDif = IsElDif(arg), isDif = IsDif(arg);
                    if (iselDif || isDif) ret = true;
                    break;
            }
            return ret;
        }

        [DtmFunction("Simulation Stromausgang nur freischalten, wenn LoopCurrentMode auf 4-20mA eingestellt ist")]
        [UsedVariables("LoopCurrentMode")]
        [UsedFunctions("")]
        public bool SimulationCurrentOutputVisible(DtmMethodArgument arg)
        {
            // Simulation is offered only when LoopCurrentMode equals 1; any other mode hides it.
            return (arg.Variables.GetVariable("LoopCurrentMode").ValueInt ==
                    (int)CurrentOutputScript.LoopCurrentMode.LoopCurrentMode4_20);
        }
        
        //SDR 2-55: Slave ab Rev.03 auch im Multidrop-Modus wählbar
        [DtmFunction("")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive,SensorSystemElectronicDifEnabled_Enable")]
        [UsedFunctions("IsBarRevision3,IsDif,HartVisible,IsBarometerConnected,IsHart,CurrentOutput2Visible")]
        public bool SlaveActivationVisible(DtmMethodArgument arg)
        {
            // The activation switch is shown only for a non-Dif master whose IsSlaveActive value
            // is 0. After that, one of two branches decides the result.
            bool visible = false;

            //Wenn Master bereits Dif, dann Aktivierung sinnlos
            if (IsDif(arg) == false)
            {
                //Schalter bereits umgelegt?
                if (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == SensorSystemConfigScript.NotActiveSlave)
                {
                    //Rev.3?
                    if (IsBarRevision2(arg))
                    {
                        // Any nonzero Enable value counts as enabled, for example 1 or 255.
                        if (arg.Variables.GetVariable("SensorSystemElectronicDifEnabled_Enable").ValueInt != 0)
                            visible = true;
                    }
                    else  //Ab Rev.03
                    {
                        bool isDif = IsDif(arg);
                        bool deviceVariableVisible = HartVisible(arg);
                        bool isBarometerConnected = IsBarometerConnected(arg);

                        
                        // This stays false on non-HART devices, so the second output blocks the
                        // switch only when IsHart is true and CurrentOutput2Visible also reports
                        // true.
                        bool currentOutput2Visible = false;
                        if (IsHart(arg))
                            currentOutput2Visible = CurrentOutput2Visible(arg);    //Zugeordneter Zusatzausgang
                        
                        if (isDif == false)
                        {
                            // All four conditions must hold. The vendor short name is compared
                            // with == as an exact, case-sensitive string match.
                            if (deviceVariableVisible == true &&
                                isBarometerConnected == false &&
                                currentOutput2Visible == false &&
                                arg.Context.DtmVendor.ShortName == "ZALVAREN")            //Device ist nicht Bluetooth-Bar
                                visible = true;
                        }
                    }
                }
            }

            return visible;
        }

        //SDR 2-55: Slave ab Rev.03 auch im Multidrop-Modus wählbar
        [DtmFunction("")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive,SensorSystemElectronicDifEnabled_Enable")]
        [UsedFunctions("IsBarRevision3,IsDif,HartVisible,IsBarometerConnected,IsHart,CurrentOutput2Visible")]
        public bool SlaveDeactivationVisible(DtmMethodArgument arg)
        {
            // Unlike activation, this method does not first check the master for Dif. When
            // IsBarRevision2 is true, a Dif master with IsSlaveActive 1 and a nonzero Enable value
            // still gets the deactivation switch. The other branch hides it for Dif through isDif.
            bool visible = false;

            //Schalter bereits umgelegt?
            if (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == SensorSystemConfigScript.IsActiveSlave)
            {
                //Rev.3?
                if (IsBarRevision2(arg))
                {
                    if (arg.Variables.GetVariable("SensorSystemElectronicDifEnabled_Enable").ValueInt != 0)
                        visible = true;
                }
                else  //Ab Rev.03
                {
                    bool isDif = IsDif(arg);
                    bool deviceVariableVisible = HartVisible(arg);
                    bool isBarometerConnected = IsBarometerConnected(arg);

                    // The same second-output rule as in activation applies: it can block the
                    // switch only on HART devices.
                    bool currentOutput2Visible = false;
                    if (IsHart(arg))
                        currentOutput2Visible = CurrentOutput2Visible(arg);    //Zugeordneter Zusatzausgang
                    
                    if (isDif == false)
                    {
                        // These are the same four conditions as in SlaveActivationVisible, so
                        // activation and deactivation differ only in the IsSlaveActive value they
                        // require and in the master Dif check.
                        if (deviceVariableVisible == true &&
                            isBarometerConnected == false &&
                            currentOutput2Visible == false &&
                             arg.Context.DtmVendor.ShortName == "ZALVAREN")            //Device ist nicht Bluetooth-Bar
                            visible = true;
                    }
                }
            }
            
            return visible;
        }

        //SDR 2-55: Slave ab Rev.03 auch im Multidrop-Modus wählbar
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsDif,HartVisible,IsBarometerConnected,IsHart,CurrentOutput2Visible")]
        public bool SlaveLabelVisible(DtmMethodArgument arg)
        {
            //Schalter ist ab Rev.3 Abfrage was einblendet

            bool visible = false;

            //Rev.3?
            if (IsBarRevision2(arg))
            {
                // Unlike the activation and deactivation checks, the label never reads
                // SensorSystemConfig_IsSlaveActive. It is therefore shown whenever the branch
                // conditions would allow either switch. When IsBarRevision2 is true, any nonzero
                // Enable value shows it.
                if (arg.Variables.GetVariable("SensorSystemElectronicDifEnabled_Enable").ValueInt != 0)
                    visible = true;
            }
            else  //Ab Rev.03
            {
                // The label is hidden for Dif devices, when HartVisible is false, when a barometer
                // is connected, when the second output is active or when the vendor name differs.
                bool isDif = IsDif(arg);
                bool deviceVariableVisible = HartVisible(arg);
                bool isBarometerConnected = IsBarometerConnected(arg);

                bool currentOutput2Visible = false;
                if (IsHart(arg))
                    currentOutput2Visible = CurrentOutput2Visible(arg);    //Zugeordneter Zusatzausgang
                
                if (isDif == false)
                {
                    if (deviceVariableVisible == true &&
                        isBarometerConnected == false &&
                        currentOutput2Visible == false &&
                        arg.Context.DtmVendor.ShortName == "ZALVAREN")            //Device ist nicht Bluetooth-Bar
                        visible = true;
                }
            }

            return visible;
        }

        #region Servicing
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            // subDeviceTypeId is ignored, so every sub device type reports service recording as
            // available.
            bool ret = true;
            return ret;
        }

        [DtmFunction("Gibt an ob eine Gerätespeicher/Ereignisliste vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceMemoryAvailable(DtmMethodArgument arg)
        {
            // Device memory availability follows HartVisible directly.
            return HartVisible(arg);
        }

        [DtmFunction("gibt an ob ein Quarzfrequenz im Sensormodul vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool QuarzFrequencyAvailable(DtmMethodArgument arg)
        {
            // Always false for this device family.
            return false;
        }

        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("Is4_20mADevice")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            // A real-time clock is reported exactly when the device is not a 4-20mA device.
            if (Is4_20mADevice(arg))
                return false;
            else
                return true;
        }
        #endregion

        [DtmFunction("Kriterien für Listeneinträge 'Quelle Messzellentemperatur' bei Master")]
        [UsedVariables("SensorSystemInfoMaster_CellType")]
        [UsedFunctions("IsDif")]
        public bool TempChannelListMasterVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // The master temperature source entry needs a non-Dif device and a master cell type of
            // 0.
            if (!IsDif(arg))
            {
                if (arg.Variables.GetVariable("SensorSystemInfoMaster_CellType").ValueInt ==
                    (int)SensorMeasuringModeScript.Meas_Cell_Type.relative)
                    isvisible = true;
            }
            return isvisible;
        }

        [DtmFunction("Kriterien für Listeneinträge 'Quelle Messzellentemperatur' bei Slave")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive,SensorSystemInfoMaster_CellType")]
        [UsedFunctions("")]
        public bool TempChannelListSlaveVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // The slave cell type is checked only when IsSlaveActive equals 1. That check reads
            // SensorSystemInfoSlave_CellType.
            if (arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt ==
                SensorSystemConfigScript.IsActiveSlave)
            {
                if (arg.Variables.GetVariable("SensorSystemInfoSlave_CellType").ValueInt ==
                    (int)SensorMeasuringModeScript.Meas_Cell_Type.relative)
                    isvisible = true;
            }
            return isvisible;
        }

        [DtmFunction("Kriterien für die Sichtbarkeit der Einstellung der Distanzeinheiten im Lin-Assistenten")]
        [UsedVariables("SensorSystemConfig_IsSlaveActive,SensorSystemInfoMaster_CellType")]
        [UsedFunctions("")]
        public bool MeasuredVariablesVisible(DtmMethodArgument arg)
        {
            bool isvisible = false;
            // IsDistanceUnit is called on this newly created instance with the same arg, and only
            // when the application is Level.
            P3BarFunctions p3BarFunctions = new P3BarFunctions();
            int inx = arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            // True for Flow, or for Level without a distance unit. Example: Level with a distance
            // unit returns false, and Pressure always returns false.
            if ((inx == (int)Application.Level && !p3BarFunctions.IsDistanceUnit(arg)) ||                
                inx == (int)Application.Flow)
            {
                isvisible = true;
            }
            return isvisible;
        }

            #region Thermoshock 10

            [DtmFunction("Thermoschock aktivieren/deaktivieren soll für Bar 83 u. 87 für Master ausgeblendet werden")]
            [UsedVariables("SensorSystemInfoMaster_Type")]
            [UsedFunctions("IsDif")]
            public bool ThermoshockSupressionMasterVisible(DtmMethodArgument arg)
            {             
                // Visible by default. It is hidden for a Dif device, or when the master type is 83
                // or 87.
                bool visible = true;
                int type = arg.Variables.GetVariable("SensorSystemInfoMaster_Type").ValueInt;
                if (IsDif(arg) ||
                    type == (int)SensorSystemInfoMasterScript.Master_Sensor_Type.Bar83_PE_14000_Hart ||
                    type == (int)SensorSystemInfoMasterScript.Master_Sensor_Type.Bar87_PR_350_Hart)
                {
                    visible = false;
                }
                return visible;
            }

            [DtmFunction("Thermoschock aktivieren/deaktivieren soll für Bar 83 u. 87 für Slave ausgeblendet werden")]
            [UsedVariables("SensorSystemInfoSlave_Type")]
            [UsedFunctions("IsElDif")]
            public bool ThermoshockSupressionSlaveVisible(DtmMethodArgument arg)
            {           
                // The switch is hidden unless IsElDif is true, and it is also hidden for slave
                // types 83 and 87. The slave type is read even when the ElDif check alone would
                // hide the switch.
                bool visible = true;
                int type = arg.Variables.GetVariable("SensorSystemInfoSlave_Type").ValueInt;
                if (!IsElDif(arg) ||
                    type == (int)SensorSystemInfoSlaveScript.Slave_Sensor_Type.Bar83_PE_14000_Hart ||
                    type == (int)SensorSystemInfoSlaveScript.Slave_Sensor_Type.Bar87_PR_350_Hart)
                {
                    visible = false;
                }
                return visible;               
            }
            #endregion

        #region Sichtbarkeiten der Bedienbildschirme

        [DtmFunction("Sichtbarkeit der Einstellparameter auf Seite Stromausgang")]
        [UsedVariables("")]
        [UsedFunctions("CheckHartStandard, Is4_20mADevice")]
        public bool CurrentOutputConfigurationVisible(DtmMethodArgument arg)
        {
            // Either the standard HART check or the 4-20mA check is enough to show the settings.
            return CheckHartStandard(arg) || Is4_20mADevice(arg);
        }
       
        [DtmFunction("Sichtbarkeit der Abgleichwerte auf Seite PV-Abgleich")]
        [UsedVariables("")]
        [UsedFunctions("IsNotSIL,CheckHartStandardP3,Is4_20mADevice")]
        public override bool CurrentOutputAdjVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            // A 4-20mA device alone is enough. A HART standard device additionally needs IsNotSIL;
            // the parentheses make the && bind before the ||.
            if ((IsNotSIL(arg) && CheckHartStandard(arg)) ||
                 Is4_20mADevice(arg))
                ret = true;

            return ret;
        }

        #endregion

        #region Enable von Controls und Listen
        [DtmFunction("Liste Enablen, wenn mehr als ein Eintrag verfügbar ist")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public bool DeviceVariableCodeForPVEnabled(DtmMethodArgument arg)
        {
            bool enable = true;
            // ApprovalSil is compared as a string, so only exactly "1" counts as a SIL approval,
            // and values such as " 1" or "01" do not.
            bool isApprovalSil = (arg.Variables.GetVariable("ApprovalSil").ValueStr == "1");
            // The list is disabled in assistant mode or with SIL approval; otherwise it stays
            // enabled.
            if (arg.AssistantMode || isApprovalSil)
            {
                enable = false;
            }
            return enable;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsOnline,PressureOffsetCalculationVisible")]
        public bool PressureOffsetCalculationEnabled(DtmMethodArgument arg)
        {
            // IsOnline is checked first. If the device is offline, the visibility check is not
            // evaluated and the result is false.
            return IsOnline(arg) && PressureOffsetCalculationVisible(arg);
        }
        #endregion

        [DtmFunction("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("")]
        public override bool LinearizationAssistentAvailable(DtmMethodArgument arg)
        {
            bool available = false;
            // A null context returns false without reading any variable.
            if (arg.Context != null)
            {
                // Only LinearisationTypeSel values of 128 and above make the assistant available.
                // The integrator types 11 and 12 stay below that bound.
                if (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt >= 128)
                    available = true;
                // The bus type check comes after the type check, so ff overrides it. Example: 130
                // on pb gives true, while 130 on ff gives false.
                ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                if (id.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    available = false;
            }
            return available;
        }
    }
}
