using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase:IFunctionCall
    {
        #region "Conditions"


        /// <summary>
        /// Größer / Kleiner mit Wert, Einheit und führendem Messwertname aus den Gerätedaten
        /// </summary>
        [DtmFunctionAttribute("Größer / Kleiner mit Wert, Einheit und führendem Messwertname aus den Gerätedaten")]
        [UsedVariables("")]
        [UsedFunctions("GetFormatedValue")]
        public virtual string  TriggerCondition_ParameterName_Value_Unit(DtmMethodArgument arg,string ActiveParameter, string ConditionParameter,string TriggerValueParameter,string Unit, string ParameterName, int Format)
        {
            try
            {
                // The trigger value is formatted with Format decimals before being handed to the
                // overload.
                return TriggerCondition_ParameterName_Value_Unit(arg,arg.Variables.GetVariable(ActiveParameter).ValueInt, arg.Variables.GetVariable(ConditionParameter).ValueInt, GetFormatedValue(arg.Variables.GetVariable(TriggerValueParameter).ValueDbl,Format), Unit, ParameterName);
            }
            catch
            {
                // Any exception, whether from a missing variable, a bad Format or the overload,
                // becomes an empty string.
                return "";
            }
        }

        #endregion

        #region "Common"

        /// <summary>
        /// Kopiert die dynamischen Werte in die zugehörigen Instanzdaten
        /// </summary>
        /// 
        [DtmFunctionAttribute("Kopiert die dynamischen Werte in die zugehörigen Instanzdaten um sie für den Ausdruck zu aktualisieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void CopyDynamicValuesToInstanceData(DtmMethodArgument arg,XmlElement xeDynamicValues)
        { }


        /// <summary>
        /// Vorbereitung für den Ausdruck
        /// </summary>
        /// 
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void PrintPreparation(DtmMethodArgument arg, string sChildList)
        { }
            


        /// <summary>
        /// prüfen ob WHG aktiviert ist
        /// </summary>
        /// 
        [DtmFunctionAttribute("WHG aktiviert")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public virtual bool  WhgActivated(DtmMethodArgument arg)
        {
            //02.05.2013 Wenn der Button gedrückt wird, ist die Status im Cache nicht gesetzt, deshalb hier im cache auf den Wert prüfen
            //nicht das Status vom Cache verwendeten, wird bei PrepareEditProperty nicht gesetzt bei einem Button
           InstanceVariable v=arg.Variables.GetVariable("ApprovalWhg");
           // A missing ApprovalWhg counts as not activated. Only the exact value 1 activates.
           if (v != null)
           {
               // Reads the cached value, not the status. The existing note explains that the
               // status is not set when a button triggers this.
               return v.ValueInt == 1;
           }

           return false;
        }


        /// <summary>
        /// prüfen ob WHG nicht aktiviert ist
        /// </summary>
        /// 
        [DtmFunctionAttribute("WHG nicht aktiviert")]
        [UsedVariables("")]
        [UsedFunctions("WhgActivated")]
        public bool WhgDeactivated(DtmMethodArgument arg)
        {
            // WhgActivated is called virtually, so an override of it also changes this result.
            return !WhgActivated(arg);
        }


        /// <summary>
        /// L-Type für FF
        /// </summary>
        /// 
        [DtmFunctionAttribute("Auswahl L Type (FF)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public virtual SelectionList LTypeList(DtmMethodArgument arg)
        { return null; }
        #endregion


        #region "Geraeteinfo"

        /// <summary>
        /// Platform 2 / Platform 3 erlaubt
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Für den aktuellen Gerätetyp kann zwischen P2 und P3 umgeschaltet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PlattformSwitchSupport(DtmContext context)
        {
            // The three checks run in order. The type data flag gates everything, bus type comes
            // next, and the explicit exclusions come last.
            if (!context.TypeData.PlattformSupport)
                return false;

            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);

            // Only HART, Profibus and FF devices may switch.
            if (!id.IsHartDevice() &&
                id.BusType != ZalvarenSubDeviceId.BusTypes.pb &&//Profibus Gerät
                id.BusType != ZalvarenSubDeviceId.BusTypes.ff)
                return false;

            // DeviceTypeId must be numeric here or Int32.Parse throws. It is reached only after
            // the bus check has passed.
            switch (Int32.Parse(context.DeviceTypeId))
            {
                // These type IDs never switch, even when the flag and the bus type allow it.
                case 11171:
                case 11172:
                case 12171:
                case 12172:
                case 14171:
                case 14172:
                    return false;

                default:
                    break;
            }


            return true;

        }


        /// <summary>
        /// Offset für Echokurve
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Spannungs-Offset für die Echokurve")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string FlexVoltageOffset(DtmMethodArgument arg)
        { return "0"; }




        #endregion



        #region "lokale Anzeige"

        /// <summary>
        /// Label in der lokalen Anzeige
        /// </summary>
        /// 
        [DtmFunctionAttribute("Label der dynamischen Parameter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string DynValLabel(DtmMethodArgument arg, string sDynValueId)
        { return ""; }


        #endregion


        #region "Kommunikation"


        /// <summary>
        /// True wenn zweiten Stromausgang  verfügbar für Kommunikation
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Prüft ob ein zweiter Stromausgang möglich ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ShowConfigurationOutput2(DtmMethodArgument arg)
        {
            return false;
        }



        #endregion


        #region "Geräteliste"

        #region "Anzeigedaten der Geräteliste (Gerätebezeichnung, Familie, Bild"


        /// <summary>
        /// Bildname des Gerätebilds
        /// </summary>
        /// 
        [DtmFunctionAttribute("Dateiname des Gerätebilds")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string DeviceBitmapFile(DeviceDescription.VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            return thisDeviceInfo.DeviceBitmapFile;
        }

        #endregion

        #endregion


        #region "Methoden"


        /// <summary>
        /// UnitList passend zum Gerätetyp generieren
        /// </summary>
        /// 
        [DtmFunctionAttribute("UnitList passend zum Gerätetyp")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual UnitList GetUnitList(DtmMethodArgument arg)
        {
            return new UnitList(arg.Context.TypeData.UnitTableSelection, arg.Context.DeviceTypeId);
        }


        #endregion


        #region "FDT Application-ID"

        /// <summary>
        /// FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool MainOperationVisible(DtmMethodArgument arg)
        {
            return false;
        }


        /// <summary>
        /// Wizard - Button zum Überspringen vorhanden (Default->Nein)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Button für Anwendung überspringen anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool WizardGetJumpOverVisible(DtmMethodArgument arg)
        {
            return false;
        }


        /// <summary>
        /// Wizard - Button:JumOver-Text
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Label für Button Anwendung überspringen ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string WizardGetJumpOverText(DtmMethodArgument arg)
        {
            return "";
        }
        #endregion

        #region "KeyStorage"

        /// <summary>
        /// KeyStorage Protection States von Lock-Events abfragen
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Dateiname des Gerätebilds")]
        [UsedVariables("Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public virtual String GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            int nBTProtStates = 1;//Lock Bluetooth
            int nParameterProtStates = 0;//Lock Parameter

            //Pin wird in der DTM geschützt
            InstanceVariable iv_PinEnabled = arg.Variables.GetVariable("PinEnabled");
            // PinEnabled 1 gives parameter state 1, and any other value gives 3. The Bluetooth
            // state stays 1.
            if (iv_PinEnabled != null)
            {
                if (iv_PinEnabled.ValueInt == 1)
                    nParameterProtStates = 1;
                else
                    nParameterProtStates = 3;
            }
            else
            {
                // Without PinEnabled, both the parameter state and the Bluetooth state use
                // different values: 4 and 3.
                nParameterProtStates = 4;
                nBTProtStates = 3;
            }

            String s = "";

            // The result is a flat command string of "/Key value " pairs, each ending in a space.
            // The serial number is written unquoted, so it must not contain spaces.
            s += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            s += String.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            // Only the tag is HTML-encoded, so a quote inside it becomes &quot; and cannot end the
            // quoted field early.
            s += String.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));

            s += String.Format("/BluetoothProtectionState {0} ", nBTProtStates); 
            s += String.Format("/ParameterProtectionState {0} ", nParameterProtStates);
            // TCP/IP state is fixed at 3.
            s += String.Format("/TcpIpProtectionState {0} ", 3); //Nichts ändern

            return s;
        }


        /// <summary>
        /// KeyStorage Protection States von Lock-Events abfragen
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("String für KeyStorage Status Zugriffschutz vorbereiten (Für Lagergeräte)")]
        [UsedVariables("Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public String GetKeyStorageProtectionStatesV2(DtmMethodArgument arg)
        {

            int nBTProtStates = 1;//Lock Bluetooth
            // The parameter state depends on AccessProtection_ActiveMode_Mode: 1 gives 1, and any
            // other value gives 3. That variable must exist, because it is not null-checked,
            // unlike PinEnabled in the first version.
            int nParameterProtStates = 0;//Lock Parameter

            //Pin wird in der DTM geschützt
            if (arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt == 1)
                nParameterProtStates = 1;
            else
                nParameterProtStates = 3;
          

            // The Bluetooth and TCP/IP states are fixed in this version.
            int nTcpIpProtStates = 3;

            String s = "";
            s += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            s += String.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            s += String.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));

            s += String.Format("/BluetoothProtectionState {0} ", nBTProtStates);
            s += String.Format("/ParameterProtectionState {0} ", nParameterProtStates);
            s += String.Format("/TcpIpProtectionState {0} ", nTcpIpProtStates); //Nichts ändern
            // Appended after the protection states. Serialnumber and
            // SerialNumberAscii_SerialNumberAscii must both exist.
            s += String.Format("/SerialnumberAscii {0} ", arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr);

            return s;
        }

        #endregion
        #region "Sperrung"


        /// <summary>
        /// wird true, wenn bei dem Edit einer ausgewählten Page die Buttons inaktiv werden sollen
        /// </summary>
        /// 
        [DtmFunctionAttribute("Disabled, wenn das Gerät gesperrt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual Boolean LockEnabled(DtmMethodArgument arg)
        {
            // Any lock state other than the three listed keeps editing enabled, including unknown
            // states.
            Boolean b = true;

            if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL ||//Bluetooth-Klicksperre
                arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL ||//Benutzersperre übers Gerätemenü
                arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.lockedNotSIL)//Pin-Funktion
                b = false;


            return b;
        }

        #endregion
        #region "Simulation"

        /// <summary>
        /// false, wenn Simulation nicht unterstützt wird
        /// </summary>
        /// 
        [DtmFunctionAttribute("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SimulationValueVisible(DtmMethodArgument arg)
        {
            return true;
        }


        /// <summary>
        /// true, wenn Simulation läuft und MvAuswahl vorhanden
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return false;
        }





        #endregion


        #region "Echtzeituhr"

        /// <summary>
        /// true, wenn Gerät eine EchtzeitUhr besitzt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        
        [DtmFunctionAttribute("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual Boolean RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return false;
        }
        /// <summary>
        /// true, wenn Gerät bei der Echtzeit auch ein Wochentag besitzt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("gibt an ob bei der Echtzeituhr die Einstellung Wochentag vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual Boolean WeekdayAvailable(DtmMethodArgument arg)
        {
            return false;
        }
        /// <summary>
        /// wird true, wenn Übernehmen der Daten ins Gerät erlaubt ist
        /// </summary>
        /// 
        [DtmFunctionAttribute("Daten können nur ins Gerät geschrieben werden, wenn ein Parameter verändert wurde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual Boolean RealTimeClockSetDeviceTimeEnabled(DtmMethodArgument arg)
        {
            // Returns true as soon as any involved value is not Valid, meaning it was changed or
            // not yet read. TimeFormat takes part only when the device has it. The date and time
            // variables must exist, because they are not null-checked.
            if (arg.Variables.GetVariable("TimeFormat") != null)
            {
                return !(arg.Variables.GetVariable("RealTimeClockDate").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && arg.Variables.GetVariable("TimeFormat").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    || arg.Variables.GetVariable("RealTimeClockTime").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                return (arg.Variables.GetVariable("RealTimeClockDate").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    || arg.Variables.GetVariable("RealTimeClockTime").Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            
        }

        #endregion
        #region "Generische Funktion"

        public bool IsFunctionAvailable(string name)
        {
            // Same lookup rules as InvokeFunction: exact case, public only. An overloaded name
            // throws AmbiguousMatchException instead of returning true.
            MethodInfo method = GetType().GetMethod(name);
            return (method != null);
        }

        /// <summary>
        /// Genrische Funktion, Function wird anhand des Klassennames und Function gesucht (case sensitive)
        /// DTM-Methodenname1;DtmMethodName2;...
        /// </summary>
        /// 
        [DtmFunctionAttribute("Genrerische Funktion")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public object InvokeFunction(string name, DtmMethodArgument arg, object defaultReturn = null)
        {
            // GetMethod searches public instance and static members by exact, case-sensitive name.
            // If a name has overloads, such as FormatInfo or FormatInfoScaling, it throws
            // AmbiguousMatchException. That call sits outside the try, so the exception reaches
            // the caller.
            MethodInfo method = GetType().GetMethod(name);

            if (method != null)
            {
                ParameterInfo[] meInfoParams = method.GetParameters();

                // Void targets have nothing to return, so the caller's defaultReturn stands in for
                // the result.
                bool bIsVoid = method.ReturnType.ToString() == "System.Void";

                // Parameterless targets are invoked outside the try. Any exception they raise
                // reaches the caller wrapped in TargetInvocationException.
                if (meInfoParams.Length == 0)
                {
                    if (bIsVoid)
                    {
                        method.Invoke(this, null);
                        return defaultReturn;
                    }
                    else
                    {
                        return method.Invoke(this, null);
                    }

                }

                // Only arg is passed, so the target must take exactly one parameter that accepts a
                // DtmMethodArgument. A target with more parameters, or one taking DtmContext like
                // PlattformSwitchSupport, fails inside Invoke. The catch below logs it and the
                // caller gets defaultReturn.
                object [] meParams=new object[]{arg};

                try
                {
                    if (bIsVoid)
                    {
                        method.Invoke(this, meParams);
                        return defaultReturn;
                    }
                    else
                    {
                        return method.Invoke(this, meParams);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the target arrive wrapped in TargetInvocationException.
                    // They are only written to debug output and then fall through to
                    // defaultReturn.
                    Debug.WriteLine(string.Format("InvokeFunction Error: {0} Ex: {1}", name, ex), "DtmMethodBase");
                }
            }
            else
                Debug.WriteLine("Missing function: " + arg.Context.DtmFamily + " -> " + name);

            // Reached when the method is missing or its call failed. Callers cannot tell either
            // case apart from a real result equal to defaultReturn.
            return defaultReturn;
        }


        /// <summary>
        /// variante um Intellisence im Expressioneditor zu ermöglichen
        /// </summary>
        /// <param name="dtmMethodArgument"></param>
        /// <returns></returns>
        /// 
        public object InvokeFunction(string name, object dtmMethodArgument, object defaultReturn)
        {
            // Debug.Assert is compiled out of release builds. There, an argument of the wrong type
            // fails at the cast below with InvalidCastException.
            Debug.Assert(dtmMethodArgument is DtmMethodArgument, "Wrong Argument Type in InvokeFunction: " + dtmMethodArgument.GetType().ToString() + " DTM Functions");
            return InvokeFunction(name, (DtmMethodArgument)dtmMethodArgument, defaultReturn);
        }

        #endregion

        /// <summary>
        /// Je nach Familiy das entsprechende functionsObjekt zurückgeben
        /// </summary>
        /// <param name="functionsNamespace"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Entsprechend dem DTM DeviceType werden unterschiedliche Functions verwendet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static DtmMethodsBase GetFunctionsByNamespace(string functionsNamespace)
        {
            // Matching is exact and case-sensitive. Any unlisted or null name falls to the base
            // class defaults. A new instance is created on every call.
            switch (functionsNamespace)
            {
                case "PlicsRadioRTFunctions":
                    return new PlicsRadioRTFunctions();
                #region "Bluetooth Geräte"
                case "BleFunctions":
                // Both keys select the same function set.
                case "PLICSCOM3":
                    return new BleFunctions();
                case "Connect4":
                    return new Connect4Functions();
                case "plicsmobile":
                    return new PlicsmobileFunctions();
                #endregion
                #region "Drop-in Devices"
                case "Modbus":
                    return new ModbusFunctions();
                case "Ethernet":
                    return new EthernetFunctions();
                #endregion
                #region "1. Gen Ex-Device"
                case "MetScanPr":
                    return new MetScanPrMethods();
                #endregion
                #region "PLICS"
                case "plics":
                    return new PlicsMethods();
                #endregion
                #region "P3"
                case "P3":
                    return new P3PulsFlexFunctions();
                case "protrac":
                    return new ProTracFunctions();

                #region "Soft-Plics ohne Scanning"
                case "plicsmobile2":
                    return new Plicsmobile2Functions();
                #endregion

                #region "Bar P3"
                case "P3Bar":
                    return new P3BarFunctions();
                case "P3Bar1x":
                    return new P3Bar1xFunctions();
                #endregion
                #region "Sinus P3"
                case "Point2x":
                    return new P3PointFunctions();
                #endregion
                #region "P3 - FMCW"
                case "P3FMCW":
                    return new P3FmcwFunctions();
                #endregion
                #region "Puls2x"
                case "Puls2x":
                    return new P3Puls2xFunctions();
                #endregion
                #region "Puls P4"
                case "PulsP4":
                    return new PulsP4Functions();
                #endregion
                #region "Bar Platform_Aura"
                case "Aura":
                    return new P3AuraFunctions();
                #endregion
                #region "PROCOZ -> Gerät auf S3 anlegen"
                case "Dis":
                    return new DisFunctions();
                #endregion
                #region "MetV2"
                case "MetV2":
                    return new MetV2Functions();
                #endregion
                #region "Prospector"
                case "P3Trac":
                    return new P3TracFunctions();
                #endregion
                #region "Flex F.1"
                case "PulsFa":
                    return new P3PulsFaFunctions();
                #endregion
                #region "Buoyancy"
                case "SwingP4":
                    return new SwingP4Functions();
                #endregion
                #region "Air.2"
                case "Air2":
                    return new P3AirG2Functions();
                #endregion
                #endregion
                default:
                    return new DtmMethodsBase();
            }
        }

        #region "Functions for DTM Developer"
		#region "Konvertierungsfunktionen"

        /// <summary>
        /// Konvertiert einen String zu einem double - Wert. Falls das nicht möglich ist wird 0=returniert
        /// </summary>
        /// <param name="stringNum"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Hilfsfunktion für die Konvertierung von Fließkommazahlen. Akzeptiert ',' und '.' unabhängig von den Systemeinstellungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static double DoubleParse(String stringNum)
        {
            // Null, empty and whitespace-only input all yield 0, as does any unparsable text.
            // Callers cannot tell these apart from a real zero.
            if (stringNum == null)
                return 0;
            
            //Leerzeichen vor und hinter dem String abschneiden 
            stringNum = stringNum.Trim();

            if (stringNum == "")
                return 0;

            //24.7.2013 Ab jetzt gibt es die double-Werte: NaN und Infinity,etc.
            //wurden in ErrorMenge als String gespeichert -> Bei Instanzanlegung, Parameterwert versuchen zu konvertieren -> es kommt der Wert 0 zurück
            //-> leider kommt er dann auch bei EditValueFieChanged zurück, und 0 wird überschrieben
            // Abfrage hier eingebaut, falls der Wert Original so im String vorkommt
            //return NaN oder Inifity
            if (stringNum.Equals("NaN"))
                return Double.NaN;
            // The special values are checked before the separators are rewritten. Both the fixed
            // English spellings and the current-culture spellings map to NaN or infinity instead
            // of falling to 0 in the catch.
            if (stringNum.Equals(Double.NaN.ToString()))
                return Double.NaN;
            if (stringNum.Equals("Infinity"))
                return Double.PositiveInfinity;
            if (stringNum.Equals(Double.PositiveInfinity.ToString()))
                return Double.PositiveInfinity;
            if (stringNum.Equals("-Infinity"))
                return Double.NegativeInfinity;
            if (stringNum.Equals(Double.NegativeInfinity.ToString()))
                return Double.NegativeInfinity;

            


            // Both '.' and ',' are rewritten to the separator SystemProperties reports, so "3.5"
            // and "3,5" parse alike. A grouped value like "1.234,5" gets two separators, fails to
            // parse and returns 0. Double.Parse below must expect the same separator
            // SystemProperties returns.
            string actDecimalSeparator = SystemProperties.NumberDecimalSeparator();

            //vergiss Kommastellentrennzeichen des Landes egal, immer das .akzeptieren
            stringNum = stringNum.Replace(".", actDecimalSeparator);
            //Punkt zu Komma ersetzen
            stringNum = stringNum.Replace(",", actDecimalSeparator);

            
           
            try
            {
                return Double.Parse(stringNum);
            }
            catch
            {
                // Format and overflow errors both end here as 0.
                return 0;
            }
        }



        /// <summary>
        /// Konvertiert einen String zu einem float - Wert. Falls das nicht möglich ist wird 0=returniert
        /// </summary>
        /// <param name="stringNum"></param>
        /// <returns></returns>
        /// 
        public static float FloatParse(String stringNum)
        {
            // Same rules as DoubleParse, but the result is narrowed to float by float.Parse.
            if (stringNum == null)
                return 0;

            //Leerzeichen vor und hinter dem String abschneiden 
            stringNum = stringNum.Trim();

            if (stringNum == "")
                return 0;

            //24.7.2013 Ab jetzt gibt es die float-Werte: NaN und Infinity,etc.
            //wurden in ErrorMenge als String gespeichert -> Bei Instanzanlegung, Parameterwert versuchen zu konvertieren -> es kommt der Wert 0 zurück
            //-> leider kommt er dann auch bei EditValueFieChanged zurück, und 0 wird überschrieben
            // Abfrage hier eingebaut, falls der Wert Original so im String vorkommt
            //return NaN oder Inifity
            if (stringNum.Equals("NaN"))
                return float.NaN;
            if (stringNum.Equals(float.NaN.ToString()))
                return float.NaN;
            if (stringNum.Equals("Infinity"))
                return float.PositiveInfinity;
            if (stringNum.Equals(float.PositiveInfinity.ToString()))
                return float.PositiveInfinity;
            if (stringNum.Equals("-Infinity"))
                return float.NegativeInfinity;
            if (stringNum.Equals(float.NegativeInfinity.ToString()))
                return float.NegativeInfinity;

            // Same separator rewriting as DoubleParse. Thousands grouping is not supported.
            string actDecimalSeparator = SystemProperties.NumberDecimalSeparator();

            //vergiss Kommastellentrennzeichen des Landes egal, immer das .akzeptieren
            stringNum = stringNum.Replace(".", actDecimalSeparator);
            //Punkt zu Komma ersetzen
            stringNum = stringNum.Replace(",", actDecimalSeparator);

            try
            {
                return float.Parse(stringNum);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Konvertiert einen String zu einem double - Wert. Post: throws exception
        /// </summary>
        /// <param name="stringNum"></param>
        /// <returns></returns>
        public static double DoubleParseWithException(String stringNum)
        {
            // Null and empty still return 0 rather than throwing. Only the parse below can throw.
            if (stringNum == null)
                return 0;

            //Leerzeichen vor und hinter dem String abschneiden 
            stringNum = stringNum.Trim();

            if (stringNum == "")
                return 0;

            String actDecimalSeparator = SystemProperties.NumberDecimalSeparator();

            //vergiss Kommastellentrennzeichen des Landes egal, immer das .akzeptieren
            stringNum = stringNum.Replace(".", actDecimalSeparator);
            //Punkt zu Komma ersetzen
            stringNum = stringNum.Replace(",", actDecimalSeparator);
            
            // No NaN or infinity handling here. Malformed or out-of-range text throws
            // FormatException or OverflowException to the caller.
            return Double.Parse(stringNum);
        }


        /// <summary>
        /// Konvertiert einen String zu einem int - Wert. Falls das nicht möglich ist wird 0 returniert
        /// </summary>
        /// <param name="stringNum"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Hilfsfunktion für die Konvertierung von Integerzahlen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static int IntParse(String stringNum)
        {
            if (stringNum == null)
                return 0;

            //Leerzeichen vor und hinter dem String abschneiden 
            stringNum = stringNum.Trim();

            if (stringNum == "")
                return 0;

            try
            {
                // Accepts integers only. "3.5" and values outside Int32 both return 0.
                return Int32.Parse(stringNum);
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Konvertiert einen String zu einem long - Wert. Falls das nicht möglich ist wird 0 returniert
        /// </summary>
        /// <param name="stringNum"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Hilfsfunktion für die Konvertierung von Long-zahlen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static long LongParse(String stringNum)
        {
            if (stringNum == null)
                return 0;

            //Leerzeichen vor und hinter dem String abschneiden 
            stringNum = stringNum.Trim();

            if (stringNum == "")
                return 0;

            try
            {
                // Same rules as IntParse, with the Int64 range.
                return long.Parse(stringNum);
            }
            catch
            {
                return 0;
            }
        }

        #endregion

        #region "XML-Description laden"

        /// <summary>
        /// Laden der Page Definition
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Lädt die Typdefinitionen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static Pages LoadPagesDefinition(DtmContext context)
        {
            Pages pages = null;

           
            // The file is expected at <DtmPath>/xml/Pages_<DeviceTypeId>.xml. A missing file or
            // invalid XML throws to the caller, and there is no fallback.
            StreamReader sr = new StreamReader(Path.Combine(context.DtmPath, Path.Combine("xml", "Pages_" + context.DeviceTypeId + ".xml")));
            XmlSerializer xs = new XmlSerializer(typeof(Pages));
            pages = (Pages)xs.Deserialize(sr);
            sr.Close();
            return pages;
        }


        #endregion


        #region "Anzeige HART/Profibus - XML File"

        /// <summary>
        /// gibt an, ob ein Messwert auf feet umgerechnet wird
        /// </summary>
        /// <param name="nMeh">propertyName</param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Anzeige des Feet-Wertes in Fraktaler Darstellung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static bool DisplayMvFeet(string mvName,DtmContext context,int deviceUnit)
        {
            // The two overrides below for "Level" and for flex device 67 run after the channel
            // selection. Only the unit check can undo them.
            bool b = false;
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);
           

            ZalvarenSubDeviceId.MeasuringTypes v = id.MeasType;

            //Füllstandsfunktion ist aktiv
            if (v == ZalvarenSubDeviceId.MeasuringTypes.puls ||
                v == ZalvarenSubDeviceId.MeasuringTypes.fmcw ||
                v == ZalvarenSubDeviceId.MeasuringTypes.barDif)
            {
                
                // The measurement type picks the level channel or the distance channel. The bus
                // type then picks which variable name carries that channel.
                switch (id.BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        if (mvName == "PaSecVal1")//Level
                            b = true;
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        if (mvName == "FfSecVal1")//Level
                            b = true;
                        break;
                    default:
                        if (mvName == "SensorValue")//Level
                            b = true;
                        break;
                }
                    

            }
            else
            {
                switch (id.BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        if (mvName == "PaSecVal2")//Distance
                            b = true;
                        break;
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        if (mvName == "FfSecVal2")//Distance
                            b = true;
                        break;
                    default:
                        if (mvName == "Distance")//Distance
                            b = true;
                        break;
                }
            }
           

            //immer anzeigen -> nach Vorgabe Probleme (Testspanung)
            if (mvName == "Level")
                b = true;

            //immer anzeigen
            if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && id.DeviceTypeNo == "67")
            {
                if (mvName == "DistanceInterface" || mvName == "LevelInterface")
                {
                    b = true;
                }
            }

 
            // This unit check runs last, so it overrides every earlier result. Only units 44 and
            // 47 can ever return true.
            if (deviceUnit != 44 /* Füllstand/Abtsandseinheit Füße*/ && deviceUnit != 47 /*Füllstand in Abstandseinheit*/)
                b = false;

            
            return b;
        }




        /// <summary>
        /// FeetDarstellung-Info
        /// </summary>
        /// <param name="rFeet"></param>
        /// <param name="withUnit"></param>
        /// <param name="with16Inch"></param>
        /// <param name="inchOnly"></param>
        /// <param name="round"></param>
        /// <returns></returns>
        ///
        [DtmFunctionAttribute("Fraktale Darstellung des Feet-Wertes")]
        [UsedVariables("")]
        [UsedFunctions("SplitFeet,MergeFeet")]
        public static String FormatFeet(double rFeet, bool withUnit, bool with16Inch, bool inchOnly, int round)
        {
            //-------- DE ---------{
            // FormatFeet - Formatierung des Wertes
            // Parameter: rFeet - Messwert - Zoll oder Feet
            //            withUnit - Anzeige der Einheit? (Feet oder Inches müssen uns bekannt sein - aktualle Einheit enspricht in<{ch? )
            //            with16Inch - Anzeige der 16tel
            //            inchOnly - Feetanteil im Wert entfällt ? (wenn rFeet bereits in inches)
            //            runde  - Rundung auf / ab ?
            // Rückgabe: String fraktaler Strin - String mit eingebetteter Einheit
            //-------- DE ----------}

            //-------- EN ---------{
            // FormatFeet - fractal formating
            // Parameter: rFeet - SensorValue - inches or feet
            //            withUnit - show unit? (feet or inches must be known and okay)
            //            with16Inch - show 16th inches?
            //            inchOnly - skip feet
            //            round  - round up / down
            // Return Value: formatted string with unit
            //-------- EN ----------}
            //14.05.2013 Fix of negative values
            long inchesPart = 0;
            // Worked example in feet mode: 5.3 ft splits into 5 ft, 3.6 in and then 9 sixteenths,
            // which prints as "5' 3" 9/16". The parts come from the absolute value, and the sign
            // is added once at the end.
            int inchMod = 0;
            int nInches = 0;
            int nSign = 0;

            //Split in integerparts
            bool b = SplitFeet(rFeet, ref inchesPart, ref nInches, ref inchMod, ref nSign, inchOnly);

            double rRunden;
            //round down
            if (round == -1)
            {
                // Rebuilds the split value with its sign so it can be compared against the
                // unrounded input.
                rRunden = (MergeFeet(inchesPart, nInches, inchMod)) * (nSign);

                if (rRunden > rFeet)
                {
                    rFeet = rFeet - 0.0;
                    b = SplitFeet(rFeet, ref inchesPart, ref nInches, ref inchMod, ref nSign, inchOnly);
                }
                    
            }

            //round up
            if (round == 1)
            {
                rRunden = ((double)(MergeFeet(inchesPart, nInches, inchMod)) * nSign);

                if (rRunden < rFeet)
                {
                    rFeet = rFeet + 0.0;
                    b = SplitFeet(rFeet, ref inchesPart, ref nInches, ref inchMod, ref nSign, inchOnly);
                }
                    
            }
            String str16Unit = "";
            String strInchUnit = "";
            String strFeetUnit = "";
            //Wenn Inch/16 ausgegeben werden soll
            if (inchMod > 0)
            {
                if (with16Inch)
                {
                    
                        // The table holds 15 digits, so only 1..15 may index it. A count of 16 or
                        // more prints no fraction rather than reading past the end.
                        if (inchMod < 16)
                        {
                            // Divisor table indexed by sixteenths minus one. Each digit reduces
                            // n/16 to lowest terms: inchMod 4 reads 4 and gives 1/4, inchMod 8
                            // reads 8 and gives 1/2, inchMod 12 reads 4 and gives 3/4, and odd
                            // counts read 1 and stay n/16.
                            String divis = "121412181214121";
                            int Div = IntParse(divis.Substring(inchMod - 1, 1));
                            int Zaehler = (inchMod / Div);
                            int Nanner = (16 / Div);
                            str16Unit = Zaehler.ToString() + "/" + Nanner.ToString();
                        }
                        else
                        {
                            str16Unit = "";
                        }
                    
                }
                else
                {
                    str16Unit = ""; 
                }

            }
            // In inchOnly mode SplitFeet has already converted the whole value to inches. Adding a
            // feet part here would count it twice.
            if (!inchOnly)
            {
                //Wenn Feet ausgegeben werden soll
                strFeetUnit = inchesPart + "' ";
            }
            else
            {
                strFeetUnit = "";
            }
            // The inch part is always printed, even when it is 0. With no fraction the text keeps
            // a trailing space, so 2.25 ft gives "2' 3" ".
            strInchUnit = nInches + "\" " + str16Unit;

            //the Sign is 16th, not a part of int-conversion
            if ((nSign == -1))
                return "-" + strFeetUnit + strInchUnit;
            else
                return strFeetUnit + strInchUnit;
        }

        [DtmFunctionAttribute("Fraktale Darstellung des Feet-Wertes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static bool SplitFeet(double rFeet, ref long nFeet, ref int nInch, ref int inch16, ref int sign5, bool inchOnly)
        {
            //Exit if Overflow
            if (rFeet < -32768.0)
            {
                // Values beyond the 16-bit range are clamped, and the inch parts are zeroed. sign5
                // keeps whatever the caller passed on this path. FormatFeet passes 0, so no "-" is
                // added, and the minus of -32768 comes from nFeet itself.
                nFeet = -32768;
                nInch = 0;
                inch16 = 0;
                return true;
            }
            else if (rFeet > 32767.0)
            {
                nFeet = 32767;
                nInch = 0;
                inch16 = 0;
                return true;
            }
            //check sing
            if (rFeet < 0)
                sign5 = -1;
            else
                sign5 = 1;
            // rFeet is taken as feet here too and multiplied by 12, so 1.5 gives nInch 18 and
            // inch16 0. The inch count is not capped at 12 in this mode.
            if (inchOnly)
            {
                nFeet = 0;
                double inchesInclusive = System.Math.Abs(rFeet * 12);
                nInch = (int)(System.Math.Abs(inchesInclusive));
                inch16 = (int)((inchesInclusive - nInch) * 16);
            }
            else
            {
                // Feet mode works on the magnitude. nFeet is the truncated whole feet, and the
                // remainder times 12 gives the inches, so 5.3 yields 5 and 3.6.
                rFeet = System.Math.Abs(rFeet);
                nFeet = (int)rFeet;
                double inchesInclusive = (rFeet - nFeet) * 12;
                nInch = (int)(System.Math.Abs(inchesInclusive));
                inch16 = (int)((inchesInclusive - nInch) * 16);
            }
            // Carries a full 16/16 into the inch count so the fraction stays in 0..15.
            if (inch16 == 16)
            {
                nInch = (nInch + 1);
                inch16 = 0;
            }
            // Carries 12 inches into a foot, but only in feet mode. In inchOnly mode the inches
            // must stay a single total.
            if (((nInch == 12)
                        && (inchOnly == false)))
            {
                nFeet = (nFeet + 1);
                nInch = 0;
            }
            return true;
        }

        [DtmFunctionAttribute("Fraktale Darstellung des Feet-Wertes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static double MergeFeet(long nFeet, int nInch, int inch16)
        {
            // Inverse of the split without the sign. (5, 3, 9) gives (60 + 3 + 0.5625) / 12 =
            // 5.296875 ft.
            double rFeet = ((double)(nFeet) * 12 + nInch + (inch16 / (double)(16))) / 12;
            return rFeet;
        }

        [DtmFunctionAttribute("Prüfung auf gültigen Zahlenwert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static bool IsNumeric(String InputStr)
        {
            bool result = true;
            try
            {
                // Parses with the current culture only. Unlike DoubleParse, it does not accept
                // both '.' and ','. Null input throws inside the try and counts as not numeric.
                double value = Double.Parse(InputStr);
            }
            catch
            {
                result = false;
            }
            return result;
        }
        #endregion

        #region "Formatierung"

        /// <summary>
        /// Standard-Formatierung für die angegebene Einheit
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int FormatInfo(DtmMethodArgument arg, int mehX)
        {
            return FormatInfo(arg, mehX, 0);
        }

        /// <summary>
        /// Standard-Formatierung für die angegebene Einheit mit Default-Wert
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int FormatInfo(DtmMethodArgument arg,int mehX, int dzpStandard)
        {
            // 0 means no default was given. A caller therefore cannot request 0 decimals through
            // this parameter and gets 3 instead.
            if (dzpStandard != 0)
                return dzpStandard;

            return 3;
        }


        /// <summary>
        /// Standard-Formatierung für die Skalierungseinheit
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("FormatInfoScaling")]
        public virtual int FormatInfoScaling(DtmMethodArgument arg)
        {
            return FormatInfoScaling(arg, 0);
        }


        /// <summary>
        /// Standard-Formatierung für die Skalierungseinheit mit Default Wert
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int FormatInfoScaling(DtmMethodArgument arg,int dzpStandard)
        {
            // As in FormatInfo, 0 means unset and yields 4.
            if (dzpStandard != 0)
                return dzpStandard;

            return 4;
        }

        #endregion

        #region "Wertanzeige"

        /// <summary>
        ///ermittelt einen formatierten Wert
        /// </summary>
        /// <param name="rVal"></param>
        /// <param name="iFormat"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Formatioerter Wert mit x Nachkommastellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetFormatedValue(double dVal, int iFormat)
        {
            // Builds a custom format with iFormat zeros, so iFormat 2 turns 3.14159 into "3.14".
            // The current culture's decimal separator is used. A negative iFormat throws from the
            // String constructor.
            return dVal.ToString("0." + new String('0',iFormat));
        }

        /// <summary>
        ///ermittelt einen formatierten Wert
        /// </summary>
        /// <param name="rVal"></param>
        /// <param name="iFormat"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("GetFormatedValue")]
        public string GetFormatedValueDbl(string sVal, int iFormat)
        {
            // Parses with DoubleParse first, so unparsable text is shown as 0 formatted with
            // iFormat decimals.
            return GetFormatedValue(DoubleParse(sVal),iFormat);
        }

        #endregion


        #region "Geraetetrend"

        /// <summary>
        /// Standard-Formatierung für die Anzeige des Trend im Gerät 
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Nachkommastellen für den GeräteTrend")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendValueFormat(DtmMethodArgument arg)
        {
            return 4;
        }

        
        /// <summary>
        /// Geraetetrend P3 Anzeige
        /// </summary>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Trend / Messwertspeicher wird als P3-Trend angezeigt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual Boolean ShowAsP3Trend()
        {
            return false;
        }

        #endregion

        #region "PA-Functions"

        /// <summary>
        /// PA-Functionalität
        /// </summary>
        /// <param name="FbName"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Status für Profibus-Ausgang 1-3 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusQualityText")]
        public String GetFbOutState(DtmMethodArgument arg,string FbName)
        {
            // "---" is shown unless the variable exists and is Valid. Only then is its raw string
            // handed on for decoding.
            string sRet = "---";
            InstanceVariable iv = arg.Variables.GetVariable(FbName);

            if (iv != null)
            {
                if (iv.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // Ermittle den PA-Status und gibt den DTM-Text rück 
                    sRet = PaOutStatusQualityText(arg,iv.ValueStr);
                }
            }

            return sRet;


        }


        /// <summary>
        /// PA-Functionalität
        /// </summary>
        /// <param name="FbName"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusSubstatusText")]
        public String GetFbOutSubState(DtmMethodArgument arg,string FbName)
        {
            // Same gating as GetFbOutState, but it decodes the substatus.
            string sRet = "---";
            InstanceVariable iv = arg.Variables.GetVariable(FbName);

            if (iv != null)
            {
                if (iv.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // Ermittle den PA-Status und gibt den DTM-Text rück 
                    sRet = PaOutStatusSubstatusText(arg,iv.ValueStr);
                }
            }

            return sRet;
        }

        #endregion

        #region "BitEnum-Lists abfüllen"

        #region "BitEnum-List HART Device State bis zu 7 Stellen"

        /// <summary>
        /// BitEnum-List Hart Device State
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="bitNo"></param>
        /// <returns></returns>
        [DtmFunctionAttribute("Bit x aus Parameter 'HART Device Status' auslesen")]
        [UsedVariables("HartDeviceState")]
        public String GetHartDeviceStateValue(DtmMethodArgument arg,int bitNo)
        {
            // "---" marks a missing variable or one whose value is not Valid.
            String s= "---";
            InstanceVariable iv = arg.Variables.GetVariable("HartDeviceState");

            if (iv != null)
            {
                if (iv.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // ValueStr must be a decimal number in 0..255. Anything else makes byte.Parse
                    // throw, and this method does not catch it.
                    byte nVal = byte.Parse(iv.ValueStr);
                    // Bit 0 is the most significant bit, so bitNo must be 0..7. For ValueStr
                    // "130", bits 0 and 6 return "1" and all others return "0".
                    if ((nVal & (1 << (7-bitNo))) != 0)
                        s = "1";
                    else 
                        s = "0";
                }
            }

            return s;
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #0
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_0(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,0);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #1
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_1(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,1);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #2
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_2(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,2);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #3
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_3(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,3);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #4
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_4(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,4);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #5
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_5(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,5);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #6
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_6(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,6);
        }

        /// <summary>
        /// BitEnum-List HartDeviceStaet #7
        /// </summary>
        /// <param name="path"></param>
        /// <param name="driver"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public String HartDeviceStateValueFunction_7(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg,7);
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Inhalt der Summary für den Sim-Karten Assistenten ermitteln
        /// </summary>
        /// <param name="variables"></param>
        /// <returns></returns>
        /// 
        [DtmFunctionAttribute("Zusammenfassung für Sim-Karten Assistent")]
        public AssistantSummaryItem[]  WithoutWizzardSummary(DtmMethodArgument arg)
        {
            return null;
        }
               
    }
}
