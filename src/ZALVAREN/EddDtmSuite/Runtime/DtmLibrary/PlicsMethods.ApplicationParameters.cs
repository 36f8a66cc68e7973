using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

////////////////////////////////////////////////////////////////
//  EDD/DTM-Funktionalität für PLICSnn-Geräte
////////////////////////////////////////////////////////////////

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        ///////////////////////////////////////////////////////////////
        /// <summary>
        /// Prüft und ändert WHG Parameter
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="changeParameters"></param>
        /// <returns>true, wenn WHG Parameter ok wahren bzw. gemacht wurden</returns>
        [DtmFunctionAttribute("Prüft und ändert WHG Parameter")]
        [UsedVariables("SubDeviceType," +
                       "AdjustMaxPhysical,AdjustMinPhysical," +
                       "OperationRangeMin,OperationRangeMax," +  
                       "AdjustMaxPercent,AdjustMinPercent," +
                       "LabParamUbyte61,LabParamUword37," +
                       "AdjustZeroPhysical,AdjustSpanPhysical," +
                       "MeasRangeMin,MeasRangeMax" +
                       ",DeviceUnit" +
                       ",LinearisationType" +
                       ",CurrentModeSel,CurrentFailureModeSel")]
        [UsedFunctions("linearizationWithWhgAllowed")]
        public virtual bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // Starts as true and is only ever cleared, so one failed check is enough to report the
            // parameters as not compliant, even when changeParameters has already corrected them
            // in this call.
            bool whgOk = true;

            // Gerätetypeninfo holen
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);


            // A measuring type without a case skips the range checks but still runs the
            // linearisation and HART checks below.
            switch (dev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    //Prüfung 1
                    if (arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl)
                    {
                        // For these level devices the max adjustment must lie below the min
                        // adjustment, so equal values also fail.
                        whgOk = false;
                        if (changeParameters)
                        {
                            //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("OperationRangeMin").ValueDbl;
                            // Each corrected variable is marked as changed offline so that it is
                            // written to the device on the next download.
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            // The max adjustment takes the low end of the operation range and the
                            // min adjustment the high end, which gives the inverted order this
                            // check requires.
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("OperationRangeMax").ValueDbl;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }

                    //Prüfung 2
                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        // Equal percentages fail as well; the percent span must be strictly
                        // positive.
                        whgOk = false;
                        if (changeParameters)
                        {
                            //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = 100;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }

                    //Prüfung 3
                    if (!(arg.Variables.GetVariable("LabParamUbyte61").ValueInt == 1))
                    {
                        // The check passes only for exactly 1; any other value, including 0, is
                        // overwritten with 1 when correcting.
                        whgOk = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("LabParamUbyte61").ValueInt = 1;
                            arg.Variables.GetVariable("LabParamUbyte61").SetOfflineChanged();
                        }
                    }

                    //Prüfung 4
                    if (!(arg.Variables.GetVariable("LabParamUword37").ValueInt == 60))
                    {
                        // The check passes only for exactly 60; any other value is forced to 60
                        // when correcting.
                        whgOk = false;
                        if (changeParameters)
                        {
                            //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                            arg.Variables.GetVariable("LabParamUword37").ValueInt = 60;
                            arg.Variables.GetVariable("LabParamUword37").SetOfflineChanged();
                        }
                    }
                    

                    // No linearisation or HART check is done here; those follow after the switch
                    // for every measuring type.
                    break;

                //Vialog 150 kommt ohne Zero Value aus.
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:

                    //Prüfung 1 Nullabgleich  
                    //BaroX 150
                    if (dev.DeviceTypeNo != "150")
                    {
                        // The zero/span check is skipped for type 150. For all other pressure
                        // devices zero must be strictly below span.
                        if (arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl)
                        {
                            whgOk = false;
                            if (changeParameters)
                            {
                                //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                                arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMax").ValueDbl;
                                arg.Variables.GetVariable("AdjustSpanPhysical").SetOfflineChanged();
                                // Span is set to the high end of the measuring range and zero to 0.
                                // If that range maximum is not above 0, the check still fails on
                                // the next call.
                                arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl = 0;
                                arg.Variables.GetVariable("AdjustZeroPhysical").SetOfflineChanged();
                            }
                        }
                    }

                    //Prüfung 2
                    if (arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl)
                    {
                        // For pressure devices the order is the usual one: min must be strictly
                        // below max, the reverse of the level devices above.
                        whgOk = false;
                        if (changeParameters)
                        {
                            //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMax").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("MeasRangeMin").ValueDbl;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }

                    //Prüfung 3
                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        whgOk = false;
                        if (changeParameters)
                        {
                            //Keine Fehlermeldung, sondern : "normale" Einstellung für den Parameter
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = 100;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }

                    break;

                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                
                    //Prüfung 1
                    if (arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl >= arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl)
                    {
                        whgOk = false;
                        if (changeParameters)
                        {
                            // With unit code 153 only the max value is reset, to 3000; any other
                            // unit is replaced by code 45 together with a max of 32, so value and
                            // unit change as a pair.
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                            {
                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = 3000;
                                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            }
                            else
                            {
                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = 32;
                                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                                arg.Variables.GetVariable("DeviceUnit").ValueInt = 45;
                                arg.Variables.GetVariable("DeviceUnit").SetOfflineChanged();
                            }
                            
                            // Min is reset to 0 in both branches, after the max has been set.
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = 0;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }
                    break;
            }


            //Linearisierung nur, wenn sie bei dieser Firmware unter WHG erlaubt ist
            if (arg.Variables.GetVariable("LinearisationType").ValueInt != 0)
            {
                // Only a nonzero linearisation type is checked, so linearisation off always passes
                // regardless of firmware.
                if (!linearizationWithWhgAllowed(arg))
                {
                    whgOk = false;
                    if (changeParameters)
                    {
                        // With correction on, linearisation is switched off (0) instead of the
                        // firmware being changed.
                        arg.Variables.GetVariable("LinearisationType").ValueInt = 0;
                        arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
                    }
                }
            }


            //HART Geräte extra prüfen
            if (dev.IsHartDevice())
            {
                //Stromausgang muss variabel sein.
                if (!(arg.Variables.GetVariable("CurrentModeSel").ValueInt == 33))
                {
                    // For HART devices the current mode must be exactly 33; any other value fails
                    // and is set to 33 when correcting.
                    whgOk = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("CurrentModeSel").ValueInt = 33;
                        arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
                    }
                }

                //Verhalten im Störungsfall liegt in einem bestimmten Bereich
                if (arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt == 1 || arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt == 5)
                {
                    //OK, Wert liegt im WHG-zulässigen Bereich
                }
                else
                {
                    // Only failure modes 1 and 5 are accepted; every other value fails and is
                    // replaced by 1, not by 5.
                    whgOk = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt = 1;
                        arg.Variables.GetVariable("CurrentFailureModeSel").SetOfflineChanged();
                    }
                }

            }

            // With changeParameters false this is a pure check and leaves all variables unchanged.
            return whgOk;
        }





        ///////////////////////////////////////////////////////////////
        /// <summary>
        /// Ab bestimmten Firmwareversionen kann in WHG Geräten auch die Linearisierung verwendet werden.
        /// Grenze von Firmwareversion 3.25.2 für PULS/SON/FLEX, 
        /// 3.22.4 für Druckmessung (Baro 150: 1.0.0) und 1.0.4 für kapazitive Geräte.
        /// </summary>
        /// <returns></returns>
        [DtmFunctionAttribute("Ab bestimmten Firmwareversionen kann in WHG Geräten auch die Linearisierung verwendet werden")]
        [UsedVariables("SubDeviceType,FirmwareVersion")]
        [UsedFunctions("")]
        private bool linearizationWithWhgAllowed(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            int fw = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            int fwBorder = 0;
            switch (dev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // PULS, SON and FLEX allow linearisation under the approval from firmware
                    // 3.25.2 on.
                    fwBorder = 3025002;
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    //Wichtig, den Baro150 besonders behandeln!
                    if (dev.DeviceTypeNo == "150")
                        fwBorder = 1000000;
                    else
                        fwBorder = 3022004;
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // Capacitive devices need firmware 1.0.4 or newer.
                    fwBorder = 1000004;
                    break;
            }

            // The firmware version is compared as one packed integer with three decimal digits per
            // part, e.g. 3.25.2 becomes 3025002, so 3.25.10 (3025010) still compares above it. A
            // measuring type not listed leaves the limit at 0, so any firmware passes.
            return fw >= fwBorder ? true : false;
        }



        /// <summary>
        /// Echo Kurve nur bei FLEX, PULS und SON verfügbar
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool EchoCurveAvailable(string subDeviceTypeId)
        {
            ZalvarenSubDeviceId zalvarenSubDev = new ZalvarenSubDeviceId(subDeviceTypeId);
            // Only FLEX, PULS and SON give true; pressure and capacitive types give false.
            return zalvarenSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex || zalvarenSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||  zalvarenSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son;
        }

        /// <summary>
        /// DTM-Trending nur für PLICS-Basiert
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            // Always true, for every device type id.
            return true;
        }

        /// <summary>
        /// Service-Rekorder immer verfügbar
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("EchoCurveAvailable")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            // Always true, for every device type id.
            return true;
        }

        /// <summary>
        /// FalseSignal-Kurve nur bei SON und PULS verfügbar
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FalseSignalCurveAvailable(string subDeviceTypeId)
        {
            ZalvarenSubDeviceId zalvarenSubDev = new ZalvarenSubDeviceId(subDeviceTypeId);
            // Like EchoCurveAvailable, but FLEX is excluded.
            return zalvarenSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls || zalvarenSubDev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son;
        }


        [DtmFunctionAttribute("Seriennummer geändert --> anderes Gerät angeschlossen --> Sensormerkmale etc.. löschen")]
        [UsedVariables("EchoCurve,EchoData")]
        [UsedFunctions("PostReadCheckSerialNumber")]
        public override bool PostReadCheckSerialNumber(string serialnumberOld, DtmMethodArgument arg)
        {
            // If the base check returns false, the echo data is left as it is; it is only cleared
            // when the base check passes.
            if (base.PostReadCheckSerialNumber(serialnumberOld, arg) == false)
            {
                return false;
            }
            else
            {
                //Echokurve und Daten löschen
                InstanceVariable variable = arg.Variables.GetVariable("EchoCurve");
                // A device description can lack these variables, so each one is checked for null
                // before it is cleared.
                if (variable != null)
                {
                    variable.ValueStr = "";
                    // The cleared values are marked defaultData so they count as not read and are
                    // not shown as valid data.
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
                variable = arg.Variables.GetVariable("EchoData");
                if (variable != null)
                {
                    variable.ValueStr = "";
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
                }
                return true;
            }
        }





        /// <summary>
        /// Konfigurationsseite existiert für diesen Device-Type
        /// Vialog "Sensor" --> musste PaProtocol und HARTVersion richtig setzen.
        /// bei Sensor gibt es keine Konfigurationsseite. Zukünftige Geräte ..
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("PlattformSwitchSupport")]
        public override bool ConfigPageVisible(DtmContext context)
        {
            bool configPageVis = true;

            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // For SON and pressure-difference devices the page is hidden on every bus; capacitive,
            // relative/absolute pressure and FLEX hide it only on FOUNDATION Fieldbus; PULS keeps
            // it.
            switch (dev.MeasType)
            {
                // Ausfall FF-Loop 73 bei SON&Barodif abfangen
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    configPageVis = false;
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    if (dev.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        configPageVis = false;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    if (dev.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        configPageVis = false;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    if (dev.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        configPageVis = false;
                    }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    break;
            }
            //Wenn Plattformumschaltung und ApprovalWhg nicht für diesen Gerätetyp
            //unterstützt wird, dann keine Konfigurationsseite
            if (!PlattformSwitchSupport(context) && !context.TypeData.ApprovalWhg)
                configPageVis = false;
            
            return configPageVis;
        }

        /// <summary>
        /// Prüfung, ob Gerätetausch angeboten werden soll, aus Sicht des DTM
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Elektroniktausch existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return context.DtmVendor.HardwareExchangeFunction;
        }


        /// <summary>
        /// Seite Sensorlänge (nur FLEX) ist sichtbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Seite Sensorlänge (nur Flex) sichtbar für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]        
        public bool SensLenPageVisible(DtmMethodArgument arg)
        {            
            bool visible = true;

            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only FLEX devices of type 63 or 65 hide the page; all other FLEX types and every
            // non-FLEX device show it.
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                switch (dev.DeviceTypeNo)
                {
                    case "63":  // Seillänge im Gerät einstellbar
                    case "65":  // Seillänge im Gerät einstellbar
                        visible = false;
                        break;
                    default:
                        visible = true;
                        break;
                }
            }

            return visible;
        }


        /// <summary>
        /// Gesamtanzeigebereich für FF zusammengesetzt aus FfDeviceId0 u. FfDeviceId1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("FfDeviceId zusammengesetzt aus FfDeviceId0 u. FfDeviceId1")]
        [UsedVariables("FfDeviceId,FfDeviceId0,FfDeviceId1")]
        [UsedFunctions("")]        
        public void SetFfDeviceId(DtmMethodArgument arg)
        {                        
            // The parts are joined with nothing between them, so any padding inside the parts ends
            // up in the result. An empty part just drops out.
            arg.Variables.GetVariable("FfDeviceId").ValueStr = arg.Variables.GetVariable("FfDeviceId0").ValueStr + arg.Variables.GetVariable("FfDeviceId1").ValueStr;
            // The joined value is built locally and not read from the device, so its status is set
            // to Default.
            arg.Variables.GetVariable("FfDeviceId").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// Gesamtanzeigebereich für FF zusammengesetzt aus FfPdTag0 u. FfPdTag1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("FfPdTag zusammengesetzt aus FfPdTag0 u. FfPdTag1")]
        [UsedVariables("FfPdTag,FfPdTag0,FfPdTag1")]
        [UsedFunctions("")]        
        public void SetFfPdTag(DtmMethodArgument arg)
        {
            // Joined the same way as FfDeviceId: part 0 followed by part 1 with no separator.
            arg.Variables.GetVariable("FfPdTag").ValueStr = arg.Variables.GetVariable("FfPdTag0").ValueStr + arg.Variables.GetVariable("FfPdTag1").ValueStr;
            arg.Variables.GetVariable("FfPdTag").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// Gesamtanzeigebereich für FF zusammengesetzt aus FfFb1Tag0 u. FfFb1Tag1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("FfFb1Tag zusammengesetzt aus FfFb1Tag0 u. FfFb1Tag1")]
        [UsedVariables("FfFb1Tag,FfFb1Tag0,FfFb1Tag1")]
        [UsedFunctions("")]        
        public void SetFfFb1Tag(DtmMethodArgument arg)
        {
            // Part 0 followed by part 1 with no separator, the status then set to Default.
            arg.Variables.GetVariable("FfFb1Tag").ValueStr = arg.Variables.GetVariable("FfFb1Tag0").ValueStr + arg.Variables.GetVariable("FfFb1Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb1Tag").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// Gesamtanzeigebereich für FF zusammengesetzt aus FfFb2Tag0 u. FfFb2Tag1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("FfFb2Tag zusammengesetzt aus FfFb2Tag0 u. FfFb2Tag1")]
        [UsedVariables("FfFb2Tag,FfFb2Tag0,FfFb2Tag1")]
        [UsedFunctions("")]        
        public void SetFfFb2Tag(DtmMethodArgument arg)
        {
            // Part 0 followed by part 1 with no separator, the status then set to Default.
            arg.Variables.GetVariable("FfFb2Tag").ValueStr = arg.Variables.GetVariable("FfFb2Tag0").ValueStr + arg.Variables.GetVariable("FfFb2Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb2Tag").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// Gesamtanzeigebereich für FF zusammengesetzt aus FfFb3Tag0 u. FfFb3Tag1
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("FfFb3Tag zusammengesetzt aus FfFb3Tag0 u. FfFb3Tag1")]
        [UsedVariables("FfFb3Tag,FfFb3Tag0,FfFb3Tag1")]
        [UsedFunctions("")]        
        public void SetFfFb3Tag(DtmMethodArgument arg)
        {
            // Part 0 followed by part 1 with no separator, the status then set to Default.
            arg.Variables.GetVariable("FfFb3Tag").ValueStr = arg.Variables.GetVariable("FfFb3Tag0").ValueStr + arg.Variables.GetVariable("FfFb3Tag1").ValueStr;
            arg.Variables.GetVariable("FfFb3Tag").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
        }


        /// <summary>
        /// Differenz-Messwert? (-100%...+100%)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Differenz-Messwert (-100%...+100%")]
        [UsedVariables("")]
        [UsedFunctions("")]        
        public override bool IsDifferenceMeasurement(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only differential pressure counts as a difference measurement.
            return dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif;
        }

        /// <summary>
        /// Differenz-Messwert? (0%...+100%)
        /// Besser: IsNotDifferenceMeasurement für BarDiff Differenzdruckmesswert benutzen
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunctionAttribute("Differenz-Messwert (0%...+100%")]
        [UsedVariables("")]
        [UsedFunctions("IsDifferenceMeasurement")]
        public bool IsNotDifferenceMeasurement(DtmMethodArgument arg)
        {
            // Always the exact inverse of IsDifferenceMeasurement.
            return !IsDifferenceMeasurement(arg);
        }
        
        
        /// <summary>
        /// Defaultwert powersupply wird 
        /// auf Wert für den gewünschten Geräte-Typ festgelegt
        /// da die Defaultwerte in der Baseline für powersupply
        /// falsch sind (4-20mA/HART==0 YYVVXX....---> phHARTany(3)
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="thisDeviceInfo"></param>
        [DtmFunctionAttribute("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables("PowerSupply")]
        [UsedFunctions("")]
        public override void SetSpecialDefaultValues(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceInfo)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int powersupplyWert;
            InstanceVariable powersupply = arg.Variables.GetVariable("PowerSupply");
            // Without a PowerSupply variable nothing is set.
            if (powersupply != null)
            {
                // The bus type is compared by its enum name as a string, so renaming the pb or ff
                // members sends that bus into the HART default branch.
                switch (dev.BusType.ToString())
                {
                    case "pb":
                        // PROFIBUS gets 5, FOUNDATION Fieldbus 6, and all other bus types, the
                        // HART variants among them, get 3.
                        powersupplyWert = 5;
                        break;
                    case "ff":
                        powersupplyWert = 6;
                        break;
                    default://hart
                        powersupplyWert = 3;
                        break;
                }
                // Only the value is set; the variable is not marked as changed offline.
                powersupply.ValueInt = powersupplyWert;
            }
        }

        /// <summary>
        /// Hole denText zum aktuellen LoopCurrent Mode
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Text für den aktuellen LoopCurrentMode ausgeben")]
        [UsedVariables("HartAddress")]
        [UsedFunctions("")]
        public string LoopCurrentModeValue(DtmMethodArgument arg)
        {
            // The text depends only on HART address 0 or not 0; the address value itself is not
            // part of the result.
            string textIdVal = "";
            //4-20 mA variabel
            if (arg.Variables.GetVariable("HartAddress").ValueInt == 0)
                textIdVal = arg.Dictionary.Text("jdoe_sId_120419_142134");  //"Primary value"
            else //4-20 mA fix
                textIdVal = arg.Dictionary.Text("jdoe_sId_120419_142113");
            return textIdVal;
        }

        
        /// <summary>
        /// Einheitensymbol für die Anzeige auf HMI5 bzw. im TSDV-Ausgang 
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="measValueType"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]      
        [UsedVariables("DeviceUnit,ScalingUnitSel,FfFb1OutScaleUnit,FfFb2OutScaleUnit,FfFb3OutScaleUnit,PaFbOutScaleUnit,FlowUnitSel")]
        [UsedFunctions("GetUnitForAdjustPercent,GetUnitForAdjustLinPercent,PaAddValueUnit")]
        public int GetUnitForMeasValueType(DtmMethodArgument arg, int measValueType)
        {
            int unitId = 0;
            // A value type without a case, e.g. 15, 16 or anything above 17, returns unit 0.
            switch (measValueType)
            {
                case 0:
                    // Types 0, 7, 13 and 14 all use the device unit.
                    unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 1:
                    unitId = this.GetUnitForAdjustPercent(arg);
                    break;
                case 2:
                    unitId = this.GetUnitForAdjustLinPercent(arg);
                    break;
                case 3:
                    unitId = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
                    break;
                case 4:
                    // Fixed unit codes for types 4, 5 and 10 because their unit is not used.
                    unitId = 0x27; //irrelevant
                    break;
                case 5:
                    unitId = 0x20; //irrelevant
                    break;
                case 6:
                    unitId = arg.Variables.GetVariable("FfFb1OutScaleUnit").ValueInt;
                    break;
                case 7:
                    unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 8:
                    unitId = arg.Variables.GetVariable("FfFb2OutScaleUnit").ValueInt;
                    break;
                case 9:
                    unitId = arg.Variables.GetVariable("FfFb3OutScaleUnit").ValueInt;
                    break;
                case 10:
                    unitId = 0x20; //irrelevant
                    break;
                case 11:
                    unitId = this.PaAddValueUnit(arg);
                    break;
                case 12:
                    unitId = arg.Variables.GetVariable("PaFbOutScaleUnit").ValueInt;
                    break;
                case 13:
                    unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 14:
                    unitId = arg.Variables.GetVariable("DeviceUnit").ValueInt;
                    break;
                case 17:
                    unitId = arg.Variables.GetVariable("FlowUnitSel").ValueInt; ;
                    break;
            }
            return unitId;
        }

        /// <summary>
        /// Einheitensymbol für den Anzeigetyp PA-/FF-Prozentabgleich Messwert
        /// Einheit PA- bzw. FF-Sekundärwert 1/2 muss vorher ausgelesen werden (und ist auch lesbar).
        /// NOTE Warum hier noch mal der HART-Fall abgefragt wird, ist mir nicht klar :
        /// Ab V3.17 ist kein von Device verschiedenen HART-Sekundärwert mehr zu erwarten, da laut Änderungsliste 2.2.7.2.10.1 Änderung #88  
        /// Ub_PlicsNn_3.17_Change_List.doc die Anzeige im OK-Bildschirm des Devices dann gleich ist.
        /// Somit ist davon auszugehen, dass 57 (primary) angegeben werden kann. Da es keinen Qualitätsverlust bedingt und ich nicht weiß, 
        /// ob / welche Geräte eine Einheit erlauben, die nicht 251 (n/a) ist, werde ich es nicht ändern.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Einheit für PA/FF SecVal 1/2 kann sich ändern")]
        [UsedVariables("PaSecondaryValue2Unit,FfSecondaryValue2Unit, PaSecondaryValue1Unit,FfSecondaryValue1Unit")]
        [UsedFunctions("")]
        public int GetUnitForAdjustPercent(DtmMethodArgument arg)
        {
            //Default Einheit = 251=n/a
            int unitId = 0xFB;
            // The unit comes from the device type id in the context, not from any variable.
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = dev.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = dev.MeasType;

            switch (measType)
            {
                //Diff-/ Barodruck? (DBA,DBR,DBD)
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    // HART devices always report 0x39 (57). PROFIBUS and FOUNDATION Fieldbus read
                    // the secondary value 2 unit, which must already have been read from the
                    // device.
                    switch (busType)
                    {
                        //HART 4L, HART 2-Leiter Loop current
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            //HART-Gerät, dann primär
                            unitId = 0x39;
                            break;
                        //Profibus DP-V0, -V1
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            unitId = arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueInt;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            //Foundation Fieldbus
                            unitId = arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueInt;
                            break;
                    }
                    break;
                //LevelGeräte
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // Level devices use the secondary value 1 unit, where pressure devices use
                    // secondary value 2.
                    switch (busType)
                    {
                        //HART 4L, HART 2-Leiter Loop current
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            //HART-Gerät, dann primär
                            unitId = 0x39;
                            break;
                        //Profibus DP-V0, -V1
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            unitId = arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt;
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            //Foundation Fieldbus
                            unitId = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
                            break;
                    }
            
                    break;
            }
            // A measuring type or bus type not handled above returns 0xFB (251).
            return unitId;
        }


        /// <summary>
        /// Einheitensymbol für den Anzeigetyp PA-/FF-Prozentabgleich Linearisierungswert
        /// Einheit PA- bzw. FF-Primärwert muss vorher ausgelesen werden (und ist nur lesbar, wenn eine Linearisierung
        /// im Device aktiv und entsprechend parametriert ist).
        /// NOTE Warum hier noch mal der HART-Fall abgefragt wird, ist mir nicht klar : 
        /// Ab V3.17 ist kein von Device verschiedenen HART-Sekundärwert mehr zu erwarten, da laut Änderungsliste 2.2.7.2.10.1 Änderung #88  
        /// Ub_PlicsNn_3.17_Change_List.doc die Anzeige im OK-Bildschirm des Devices dann gleich ist.
        /// Somit ist davon auszugehen, dass 57 (primary) angegeben werden kann. Da es keinen Qualitätsverlust bedingt und ich nicht weiß, 
        /// ob / welche Geräte eine Einheit erlauben, die nicht 251 (n/a) ist, werde ich es nicht ändern.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Einheit für PA/FF Primary Value kann sich ändern")]
        [UsedVariables("PaPrimaryValueUnit,FfPrimaryValueUnit")]
        [UsedFunctions("")]
        public int GetUnitForAdjustLinPercent(DtmMethodArgument arg)
        {
            //Default Einheit = 251=n/a
            int linPrimUnitId = 0xFB;
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = dev.BusType;
            //Keine Unterschiede zwischen Barodruck, Diff-Barodruck, Level
            switch (busType)
            {
                //HART 4L, HART 2-Leiter Loop current
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    //HART-Gerät, dann primär
                    linPrimUnitId = 0x39;
                    break;
                //Profibus DP-V0, -V1
                case ZalvarenSubDeviceId.BusTypes.pb:
                    linPrimUnitId = arg.Variables.GetVariable("PaPrimaryValueUnit").ValueInt;
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    //Foundation Fieldbus
                    linPrimUnitId = arg.Variables.GetVariable("FfPrimaryValueUnit").ValueInt;
                    break;

            }
            // Bus types not handled above return 0xFB (251).
            return linPrimUnitId;
        }

        /// <summary>
        /// Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann")]
        [UsedVariables("ApplicationTypeSel,VesselLiquidSel,AntennaType")]
        [UsedFunctions("")]
        public bool AnwendungRohrdurchmesserVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string anwendung = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            // The field only shows for ApplicationTypeSel "1"; every other value, including empty,
            // hides it.
            if (anwendung == "1")
            {
                string mediumTyp = arg.Variables.GetVariable("VesselLiquidSel").ValueStr;
                // PULS with antenna type 3 never shows the diameter; otherwise medium type "2" or
                // "3" shows it for every device.
                if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                {
                    // nur Anwendung Flüssigkeit ohne Rührer, dann kein Stillwasserrohr/TubeDiameter
                    if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                    {
                        return false;
                    }
                    else
                    {
                        // The single | is a non-short-circuit OR of two booleans; with plain
                        // comparisons the result is the same as ||.
                        return (mediumTyp == "2" | mediumTyp == "3");
                    }

                }
                else
                {
                    return (mediumTyp == "2" | mediumTyp == "3");
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Ändern eines Anwendungsparameters setzt ServiceFlag.
        /// Das ServiceFlag wird gesetzt, wenn der Wert nicht automatisch durch VesselType-Editierung
        /// überschrieben wird.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Ändern eines Anwendungsparameters setzt ServiceFlag")]
        [UsedVariables("ServiceFlag")]
        [UsedFunctions("")]
        public bool PostEditAppParameter(DtmMethodArgument arg)
        {
                // Sets the flag unconditionally and always returns true. A set ServiceFlag makes
                // AppParameterEnabled and AppParameterVesselTypeEnabled return false.
                arg.Variables.GetVariable("ServiceFlag").ValueInt = 1;
                arg.Variables.GetVariable("ServiceFlag").SetOfflineChanged();
                return true;
        }

        /// <summary>
        /// Ändern des Parameters PulseVelocity (Variable ServiceFlagRd) setzt ServiceFlagRd
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Ändern des Parameters PulseVelocity setzt ServiceFlagRd")]
        [UsedVariables("ServiceFlagRd")]
        [UsedFunctions("")]
        public bool PostEditAppParameterRd(DtmMethodArgument arg)
        {
            // Once set, ServiceFlagRd makes the tube diameter and, on PULS, the vessel type
            // read-only.
            arg.Variables.GetVariable("ServiceFlagRd").ValueInt = 1;
            arg.Variables.GetVariable("ServiceFlagRd").SetOfflineChanged();
            return true;
        }


        /// <summary>
        /// Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Gibt an bei welcher Behälterform der Rohrdurchmesser eingegeben werden kann")]
        [UsedVariables("ServiceFlagRd")]
        [UsedFunctions("")]
        public bool AnwendungRohrdurchmesserEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only PULS devices can edit the diameter at all, and only while ServiceFlagRd is 0.
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                //TubeDiameter dieses Geräts gültig ?
                return arg.Variables.GetVariable("ServiceFlagRd").ValueInt == 0;
            }
            else
            {
                //Parameter Rohrdurchmesser nicht editierbar
                return false;
            }
        }

        [DtmFunctionAttribute("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ServiceFlag")]
        [UsedFunctions("")]
        public bool AppParameterEnabled(DtmMethodArgument arg)
        {
            // Any nonzero flag value locks the application parameters, not only 1.
            return arg.Variables.GetVariable("ServiceFlag").ValueInt == 0;
        }


        /// <summary>
        /// EssentialTubeDiameter dieses Geräts gültig?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Anwendungsparameter sperren wenn ServiceFlag gesetzt ist")]
        [UsedVariables("ServiceFlag,ServiceFlagRd")]
        [UsedFunctions("")]
        public bool AppParameterVesselTypeEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // PULS needs both flags at 0; other types only check ServiceFlag.
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                //TubeDiameter dieses Geräts gültig ?
                return (arg.Variables.GetVariable("ServiceFlag").ValueInt == 0) &&
                       (arg.Variables.GetVariable("ServiceFlagRd").ValueInt == 0);
            }
            else
            {
                return arg.Variables.GetVariable("ServiceFlag").ValueInt == 0;
            }
        }


        /// <summary>
        /// Umschaltung aller Anwendungsvaraiblen, die sich auf Flüssigkeit/ Schüttgut beziehen
        /// Logik : Liquid ist sichtbar, wenn Flüssigkeit gewählt wird
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Umschaltung zwischen den Variablen für Flüssigkeit und Schüttgut")]
        [UsedVariables("ApplicationTypeSel,AntennaType")]
        [UsedFunctions("")]
        public bool AnwVesselLiqVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            string anwendung = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            // PULS with antenna type 3 hides the liquid parameters whatever the application type;
            // otherwise they show only for "1".
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // nur Anwendung Flüssigkeit ohne Rührer, dann keine Anwendungsparameter Flüssigkeit
                if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                {
                    return false;
                }
                else
                {
                    return anwendung == "1";
                }

            }
            else
            {
                return anwendung == "1";
            }
        }

        /// <summary>
        /// Auswahl Flüssigkeit/Schüttgut ist sichtbar, außer bei PULS mit AntennaType 3
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Auswahl für Flüssigkeit und Schüttgut")]
        [UsedVariables("AntennaType")]
        [UsedFunctions("")]
        public bool ApplicationTypeSelVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Only PULS with antenna type 3 hides the selection; all other cases show it.
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                // nur Anwendung Flüssigkeit ohne Rührer, dann keine Anwendungsparameter Flüssigkeit
                if (arg.Variables.GetVariable("AntennaType").ValueInt == 3)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Umschaltung der Anwendungsvariablen für Flüssigkeit
        /// das Einblenden für Schüttgut erfolgt in AnwMediumSolVisible 
        /// Sichtbarkeit/Verfügbarkeit der Vaiablen Liquid
        /// somit ist EG Anwendung (Liquid) sichtbar (enabled), wenn Typ 1 (Flüssigkeit) gewählt wurde.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Umschaltung zwischen den Variablen für Flüssigkeit und Schüttgut")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumLiqVisible(DtmMethodArgument arg)
        {
            string anwendung = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            // Compared as a string; "1" selects liquid. Any other value, including empty, hides
            // the liquid variables.
            return anwendung == "1";  // Flüssigkeit
        }

        /// <summary>
        /// Umschaltung der Anwendungsvariablen für Schüttgut
        /// das Einblenden für Flüssigkeit erfolgt in AnwMediumLiqVisible 
        /// Sichtbarkeit/Verfügbarkeit der Vaiablen Sol
        /// somit ist SchüttgutAnwendung sichtbar (enabled), wenn typ==0 (Schüttgut)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumSolVisible(DtmMethodArgument arg)
        {
            string anwendung = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            // Only "0" shows the bulk-solid variables, so a value other than "0" or "1" hides both
            // the liquid and the solid variables.
            return anwendung == "0";  // Schüttgut
        }

        [DtmFunctionAttribute("Einheit Rohrdurchmesser soll in mm/in angezeigt werden")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public int TubeDiameterUnit(DtmMethodArgument arg)
        {
            int unit = 49; // mm DEFAULT
            // int.Parse throws if DeviceUnit has an empty or non-numeric string value; the switch
            // is never reached then.
            int deviceUnit = int.Parse(arg.Variables.GetVariable("DeviceUnit").ValueStr);

            // Device units 44 and 47 give 47; 45, 48, 49 and any unknown unit give 49.
            switch (deviceUnit)
            {
                case 45:
                case 48:
                case 49:
                    unit = 49; 
                    break;
                case 44: 
                case 47:
                    unit = 47; 
                    break;
                default  :
                    unit = 49; 
                    break;
            }

            return unit;
        }

        /// <summary>
        /// Randbedingung für Eingabe der Empfindlichkeit:
        /// Firmware >= 3.26.7
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Empfindlichkeit ist ab Version  003.026.007 änderbar")]        
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool DielectricConstEnable(DtmMethodArgument arg)
        {
            DeviceVersionInfo fw = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            // Composite packs the version with three digits per part, so 3.26.7 is 3026007; older
            // firmware cannot edit the value.
            return fw.Composite >= 3026007;
        }


        [DtmFunctionAttribute("Anwendung Medium bei SON nur bei Schüttgut anzeigen")]
        [UsedVariables("ServiceFlag,ApplicationTypeSel")]
        [UsedFunctions("")]
        public bool AnwMediumLiquidEnabled(DtmMethodArgument arg)
        {
            bool enabled = false;

            // A nonzero ServiceFlag disables the field on every device before the device type is
            // even read.
            if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                return false;
             
            ZalvarenSubDeviceId dev = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // On SON the field is disabled for ApplicationTypeSel "1" and enabled for any other
            // value; all other types enable it.
            if (dev.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
            {
                string anwendung = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
                if (anwendung == "1") //liquid
                {
                    enabled = false;
                }
                else
                    enabled = true;
            }
            else
                enabled = true;

            return enabled;
        }

    }
}
