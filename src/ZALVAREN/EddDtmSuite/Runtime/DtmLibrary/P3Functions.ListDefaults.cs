/*
 * Supplies device-description functions for a family of devices: selection lists, measured-value
 * lists, status mapping, visibility checks, conversions between local and UTC epoch seconds, and
 * lock-state queries. Many list and window members are virtual and return null, an empty result or
 * a fixed value, so a derived class can replace them. The other members build small fixed lists or
 * map plain numbers to icons, letters and texts. CopyDynamicValuesToInstanceData is the one member
 * that writes shared state: it stores values into instance variables and sets
 * arg.Context.OnlineInfo.LockState. PinFormat, DeviceLockedSil, DeviceLockedNonSil and
 * SilDeviceLocked read LockState, and DeviceLocked reads it for one of its cases, so their answers
 * depend on that copy having run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{    
    public partial class P3Functions : DtmMethodsBase
    {
        /// <summary>
        /// Has an empty body, so calling it on this class changes nothing; being virtual, a derived
        /// class can supply the behaviour.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void SetPskCode(DtmMethodArgument arg, string PskCode)
        {
        }

        /// <summary>
        /// Returns null for every mask, so callers must accept a null text id.
        /// </summary>
        [DtmFunction("Text-ID für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string TrendRecordedValuesTextId(uint mask, DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// Returns null; callers must handle the absence of a list.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendRecordedValuesList(DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// Returns the fixed value 2 for every mask and unit id; both parameters are ignored here.
        /// </summary>
        [DtmFunction("Nachkommastellen für Messwertspeicher-Messgrößen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual int TrendRecordedValuesFormatInfo(DtmMethodArgument arg, uint mask, int UnitId)
        {
            return 2;
        }

        /// <summary>
        /// Returns null, like the other list defaults that have no entries at this level.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendTriggeredValueListForEchoStorage(DtmMethodArgument arg)
        {
            return null;
        }
        
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList TrendTriggeredValueList(DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// Tests whether bit number triggerValue is set in recordedValues. Example: triggerValue 3
        /// gives mask 8, and recordedValues 10 (binary 1010) gives 10 &amp; 8 = 8, so the result is
        /// true. C# uses only the low five bits of an int shift count, so triggerValue 33 tests bit
        /// 1.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool checkIfTriggerValueInRecordedValues(int triggerValue, int recordedValues)
        {
            bool retVal = false;

            int bitMask = 1 << triggerValue;
            retVal = (recordedValues & bitMask) != 0;

            return retVal;
        }

        [DtmFunction("Kopiert die dynamischen Werte in die zugehörigen Instanzdaten um sie für den Ausdruck zu aktualisieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
        {
            // The foreach casts every child node to XmlElement, so xeDynamicValues must contain
            // only elements; a text or comment child makes the cast throw.
            foreach (XmlElement xeValue in xeDynamicValues.ChildNodes)
            {
                string name = xeValue.GetAttribute("name");
                InstanceVariable instanceVariable = arg.Variables.GetVariable(name);
                // A child is skipped unless an instance variable with the same name exists and its
                // active attribute is exactly "1". GetAttribute returns an empty string for a
                // missing attribute, so such entries count as inactive.
                if (instanceVariable != null && xeValue.GetAttribute("active") == "1")
                {

                    // A matching parameter definition is also required; entries without one change
                    // neither the variable nor the lock state.
                    Parameter p = arg.ParameterList.Items.GetItemByName(name);
                    if (p != null)
                    {
                        // Only parameters whose Dynamic property is true receive the value and
                        // status. Other parameters skip this block but still reach the lock-state
                        // check below.
                        if ((bool)p.GetPropertyValue("Dynamic", false))
                        {
                            // The raw string is stored first. When utcTime is "1" it is replaced
                            // by the converted value: the string is parsed as seconds since 1970
                            // and passed through SetLocalTimeToUTC.
                            instanceVariable.ValueStr = xeValue.GetAttribute("valueStr");
                            if (xeValue.GetAttribute("utcTime") == "1")
                            {
                                instanceVariable.ValueStr = SetLocalTimeToUTC(IntParse(xeValue.GetAttribute("valueStr")));
                            }

                            // Status "3" marks the variable validModified. Every other value,
                            // including a missing attribute, marks it allDataLoaded.
                            switch (xeValue.GetAttribute("status"))
                            {
                                case "3":
                                    instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;
                                default:
                                    instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                                    break;
                            }
                        }

                        // LockState is taken from the variable's integer value. That is the value
                        // just written only when the parameter is dynamic; otherwise it is
                        // whatever the variable already held.
                        if (name == "ParameterizationState_State" && xeValue.GetAttribute("status") == "3")
                        {
                            arg.Context.OnlineInfo.LockState = (DeviceLockStates)instanceVariable.ValueInt;
                        }
                    }
                }
            }

            // Runs after the loop, so this derived lock state replaces any value set inside it.
            // The code assumes ParameterizationState_State exists whenever
            // ParameterizationState_ConnectionState does.
            if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
            {
                int connectionState = arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt;
                DeviceLockStates lockState = (DeviceLockStates)arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                // Only connection state 1 changes LockState. Both parameterization states are
                // mapped to their locked-unlocked counterparts, and every other state is passed
                // through unchanged. Any other connection state leaves LockState as the loop set
                // it.
                if (connectionState == 1)
                {
                    if (lockState == DeviceLockStates.parameterizationNotSIL) lockState = DeviceLockStates.temporaryLockedUnlocked;
                    if (lockState == DeviceLockStates.parameterizationSIL) lockState = DeviceLockStates.silJumperLockedUnlocked;

                    arg.Context.OnlineInfo.LockState = lockState;
                }
            }
        }

        [DtmFunction("Ändert die Zeit von lokaler Zeit --> UTC")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string SetLocalTimeToUTC(long totalSecondsLocal)
        {
            // The DateTime created here has Kind Unspecified, and ToUniversalTime treats that as
            // local time in the machine's time zone. Example: on a machine at UTC+1 without
            // daylight saving, 3600 becomes 0. The difference from the epoch is truncated to whole
            // seconds and returned as a decimal string.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds( totalSecondsLocal );
            dtDateTime = dtDateTime.ToUniversalTime();
            TimeSpan t = dtDateTime - new DateTime(1970, 1, 1, 0, 0, 0);
            long timeUTC = (long)t.TotalSeconds;
            return timeUTC.ToString();
        }

        [DtmFunction("Ändert die Zeit von UTC --> lokaler Zeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public long SetUTCtoLocalTime(long totalSecondsUtc)
        {
            // Inverse of SetLocalTimeToUTC. ToLocalTime treats an Unspecified DateTime as UTC, so
            // on a UTC+1 machine without daylight saving, 0 becomes 3600. The returned value is
            // numeric, not a string.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds( totalSecondsUtc );
            dtDateTime = dtDateTime.ToLocalTime();
            TimeSpan t = dtDateTime - new DateTime(1970, 1, 1, 0, 0, 0);
            long createTimeLocal = (long)t.TotalSeconds;
            return createTimeLocal;
        }        

        [DtmFunction("Ändert die Zeit von UTC --> lokaler Zeit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public long SetUTCtoLocalTime(long totalSecondsUtc, UtcToLocalTimeEvent setUtcToLocalTime)
        {
            // Same conversion as the one-argument overload, except that a caller-supplied delegate
            // can replace the machine's time-zone rules. When the delegate is null, the machine
            // zone is used.
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(totalSecondsUtc);

            if (setUtcToLocalTime != null)
                dtDateTime = setUtcToLocalTime(dtDateTime);
            else
                dtDateTime = dtDateTime.ToLocalTime(); //local DateTime

            TimeSpan t = dtDateTime - new DateTime(1970, 1, 1, 0, 0, 0);
            long createTimeLocal = (long)t.TotalSeconds;
            return createTimeLocal;
        } 

        [DtmFunction("Zeitdifferenz zwischen Gerät u. PC kompensieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public long SetTimeAddActualTimeDifference(long deviceTimeSeconds, long actualTimeDifference)
        {
            // Plain addition: a positive difference moves the device time forward and a negative
            // one moves it back. The sum is not checked for overflow.
            return deviceTimeSeconds + actualTimeDifference;
        }      

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            // Reports trend support for every sub device type id, including empty or unknown ones.
            return true;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmEventsAvailable(string subDeviceTypeId)
        {                       
            // True when any one of the ten type predicates accepts the id, and false otherwise.
            if (IsPuls4x(subDeviceTypeId) || IsPuls64(subDeviceTypeId) || IsPulsP3(subDeviceTypeId) || IsPlicsMobile2(subDeviceTypeId) || IsPuls69(subDeviceTypeId) || IsBar80(subDeviceTypeId) || IsFlex(subDeviceTypeId) || IsAura(subDeviceTypeId) || IsTrac(subDeviceTypeId) || IsAirG2(subDeviceTypeId))
            {
                return true;
            }
            
            return false;
        }

        [DtmFunction("Namur-Icon für Statusanzeige aus P3 Namur-Status")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override StatusIconId GetNamurStatusIconIndex( DtmMethodArgument arg, string statusNo )
        {
            // An empty status string maps to the hidden icon before any parsing is attempted.
            if( statusNo == "" ) 
                return StatusIconId.unvisible;
            
            int statusValue = DtmMethodsBase.IntParse(statusNo);

            // Maps NAMUR status numbers 0 to 4 to icons in rising severity; every other number
            // gives the hidden icon. Example: "3" gives warning and "7" gives unvisible.
            switch ( statusValue )
            {
                case 0:
                    return StatusIconId.ok;
                case 1:
                    return StatusIconId.temporarilyInvalid;
                case 2:
                    return StatusIconId.maintenance;
                case 3:
                    return StatusIconId.warning;
                case 4:
                    return StatusIconId.error;
                default:
                    return StatusIconId.unvisible;
            }        
        }
        
        [DtmFunction("Diagnosetexte für Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetStatusText( DtmMethodArgument arg, int statusNo )
        {
            string errorInfo= ""; 
            
            // The error-code table is loaded on every call. An unknown status number leaves the
            // result as an empty string, not null.
            DeviceErrorCodes errorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);

            DeviceErrorCode errorCode = errorCodes.Items.GetItemByErrorCode(statusNo); 
           
            if (errorCode != null) 
                errorInfo = arg.Dictionary.Text( errorCode.LabelId );
            
            return errorInfo;
        }

        [DtmFunction("Status-Nummer mit Kennbuchstaben (P3: nach NAMUR)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetStatusId( DtmMethodArgument arg, int statusNo, int namurStatusNo )
        {
          string retValStr;

          // Chooses a letter prefix from the NAMUR number: 1 gives C, 2 gives M, 3 gives S and 4
          // gives F; 0 and every other number give no prefix.
          switch (namurStatusNo)
          {
            case 0:
              retValStr = "";
              break;
            case 1:
              retValStr = "C";
              break;
            case 2:
              retValStr = "M";
              break;
            case 3:
              retValStr = "S";
              break;
            case 4:
              retValStr = "F";
              break;
            default:
              // alles andere existiert nicht.
              retValStr = "";
              break;
          }
                     
          // Status 0 yields "OK" whatever the NAMUR number is, so the prefix chosen above is
          // discarded.
          if (statusNo == 0)
          {
            retValStr = "OK";          
          }
          else
          {   
            // für die restlichen "normalen" status wird noch die Nummer hinzugefügt
            // Nummer wird mit min. 3 stellen mit führenden Nullen gefüllt.
            retValStr = retValStr + statusNo.ToString("000");
          }

          return retValStr;        
        }

        [DtmFunction("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.HART)]
        public virtual SelectionList ChannelList( DtmMethodArgument arg)
        {
            // Returns null; the attributes still mark the list for export.
            return null;
        }
        
        [DtmFunction("Prüft und ändert WHG Parameter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // Returns false whether or not changeParameters is set, and changes nothing.
            return false;
        }
        
        [DtmFunction("Diagnosewerte die im DTM-Diagnosefenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual MvItemInfoList DiagnosisWindowList(DtmMethodArgument arg)
        {
            // Returns null, so the window has no entries unless a derived class supplies them.
            return null;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // Returns null, like the other display list defaults.
            return null;
        }
        
        [DtmFunction("Auswahlmöglichkeit für die HART-Variablen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
        {   
            return null;
        }

        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override MvItemInfoList MeasValueList( DtmMethodArgument arg )
        {
            // The override returns null, so no measured values are listed at this level.
            return null;
        }
        
        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            return null;
        }
        
        [DtmFunction("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste der Einheiten für Out Scale Unit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.HART)]
        public virtual SelectionList PaOutscaleUnitList(DtmMethodArgument arg)
        {
            // Returns null; as a unit list it is exported for HART through its attributes.
            return null;
        }

        [DtmFunction("Seite Skalierung (unter Inbetriebnahme) nur bei WL61 anzeigen ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ScalingVisible(DtmMethodArgument arg)
        {
            // Returns false, so the page this controls stays hidden unless a derived class
            // overrides it.
            return false;
        }

        [DtmFunction("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        public virtual SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
        {
            // Returns null for this and the second current output list; derived classes supply the
            // entries.
            return null;
        }

        [DtmFunction("Stromausgang2: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Stromausgang: Ausgangskennlinie")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList CurrentModeList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual MvItemInfoList DeviceMemoryWindowList(DtmMethodArgument arg)
        {
            return null;
        }
        
        [DtmFunction("Label der dynamischen Parameter")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override string DynValLabel( DtmMethodArgument arg, string sDynValueId )
        {
            // Any exception inside the try is swallowed and an empty label is returned. That
            // includes a parameter name that is not found: Debug.Assert only acts in debug builds,
            // and the later property call on a null parameter throws.
            string sLabel = "";

            try
            {
                Parameter p = arg.ParameterList.Items.GetItemByName(sDynValueId);
                Debug.Assert(p != null, "Item not found in DeviceFunctions.MvItemInfo()", "Parameterlist[" + sDynValueId + "]");

                // A non-empty LabelId is treated as a dictionary key and translated. Without one,
                // the raw Label property is returned as it stands, without translation.
                string labelId = (string)p.GetPropertyValue("LabelId", "", "", arg);
                if (labelId == "")
                    labelId = (string)p.GetPropertyValue("Label", "", "", arg);
                else
                    labelId = arg.Dictionary.Text( labelId);

                sLabel = labelId;
            }
            catch
            {
            }
            return sLabel;
        }
            
        [DtmFunction("Seite Stromausgang: Auswahlliste Strombereich")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList CurrentOutputCurrentLimitsList(DtmMethodArgument arg)
        {
            // Builds a new list on every call. Keys "0" and "1" are the stored values, and the
            // shown texts come from the dictionary in the current language.
            SelectionList cl = new SelectionList();
            
            cl.Items.Add( new SelctionListItem("0", arg.Dictionary.Text("EditorB_sId_180709_144643"))); //ohne Sättigung / NAMUR
            cl.Items.Add( new SelctionListItem("1", arg.Dictionary.Text("7059")));                       //mit Sättigung
            
            return cl;
        }
       
        [DtmFunction("Format für den skalierten Wert + Automatisch skalieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public virtual SelectionList ScalingFormatAutoList(DtmMethodArgument arg)
        {
            // Keys 0 to 3 give five-digit patterns with that many digits after the point; for
            // example, key 2 gives "###.##". Key 255 is shown with the dictionary text instead of
            // a pattern.
            SelectionList cl = new SelectionList();
            
            cl.Items.Add(new SelctionListItem("0", "#####"));
            cl.Items.Add(new SelctionListItem("1", "####.#"));
            cl.Items.Add(new SelctionListItem("2", "###.##"));
            cl.Items.Add(new SelctionListItem("3", "##.###"));
            cl.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("1543")));
            
            return cl;
        }
        
        [DtmFunction("Aktivierung des HART Stromausgangs")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList HartCurrentOutputModeList(DtmMethodArgument arg)
        {
            // Two entries with keys "0" and "1"; both texts come from the dictionary.
            SelectionList mt = new SelectionList();

            mt.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041")));  // 30041 = Startseite; 7040607 = Alle Seiten
            mt.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("5253")));   // 5253 = ausgewählt

            return mt;
        }

        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank und Durchflussmessungen die Bemaßungswerte anzeigen")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("")]
        public virtual bool LinearizationCurveDimensionVisible(DtmMethodArgument arg)
        {
            // The negated chain of inequalities is true exactly when the selection is 1, 2, 5, 6
            // or 8, and 128 is accepted as well. Example: 5 is visible and 3 is hidden. The
            // variable must exist, because it is read without a null check.
            bool visible = false;
            if (!((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 1) && (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 2) &&
                (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 5) && (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 6) &&
                (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 8)) || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 128)
                visible = true;

            return visible;
        }

        [DtmFunction("Nur bei Kugeltank u. liegender Rundtank die Note zu den Bemaßungswerten anzeigen")]
        [UsedVariables("LinearisationTypeSel")]
        [UsedFunctions("")]
        public virtual bool LinearizationCurveDimensionNoteVisible(DtmMethodArgument arg)
        {
            // Visible only for selections 1, 2 and 128, a subset of those that show the dimension
            // values themselves.
            bool visible = false;
            if (!((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 1) && (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 2))
                || arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 128)
                visible = true;

            return visible;
        }

        [DtmFunction("Stromausgang: Max-Strom")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MaxCurrentList(DtmMethodArgument arg)
        {
            // Key 1 maps to 20.5 mA and key 0 to 20 mA. Key 1 is listed first.
            SelectionList pl = new SelectionList();

            pl.Items.Add(new SelctionListItem("1", "20.5 mA")); // mit Stromsättigung
            pl.Items.Add(new SelctionListItem("0", "20 mA"));   // ohne Stromsättigung


            return pl;
        }

        [DtmFunction("Stromausgang: Min-Strom")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList MinCurrentList(DtmMethodArgument arg)
        {
            // Here key 0 maps to 3.8 mA and key 1 to 4 mA, so the key order is the reverse of the
            // maximum-current list.
            SelectionList pl = new SelectionList();

            pl.Items.Add(new SelctionListItem("0", "3.8 mA"));  // mit Stromsättigung
            pl.Items.Add(new SelctionListItem("1", "4 mA")); // ohne Stromsättigung

            return pl;
        }
    
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
        [DDExportableUnitList]
        [DDExportablePlattformType(DDExportablePlattformType.Types.P2)]
        public override SelectionList DensityUnitList( DtmMethodArgument arg )
        {
            // Unit names are resolved through the unit table chosen by the device type data.
            UnitList UnitListObj = new UnitList( arg.Context.TypeData.UnitTableSelection );
            
            SelectionList SelObj = new SelectionList();
            SelObj.Size = "2";

            // HART codes 96 and 94 are converted into this runtime's unit codes. CheckSiLimited
            // may return fewer entries, and the loop follows the returned length, so the list can
            // end up with zero, one or two items.
            int[] hartProfilUnitCodes = new int[] { UnitList.GetUnitCodeFromHart( 96, arg.Context ), UnitList.GetUnitCodeFromHart( 94, arg.Context ) };
            hartProfilUnitCodes = CheckSiLimited(hartProfilUnitCodes, arg);//delet all no SI Units if needed
            
            for (int i = 0; i < hartProfilUnitCodes.Length; i++)
            {
                SelObj.Items.Add( new SelctionListItem( hartProfilUnitCodes[i].ToString(), UnitListObj.Unit( hartProfilUnitCodes[i] ) ) );
            }
            
            return SelObj;
        }

        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.HART)]
        public virtual SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.HART)]
        public virtual SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            return null;
        }

        [DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.HART)]
        public virtual SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {
            return null;
        }
        
        [DtmFunction("Pin verstecken, wenn das Gerät gelockt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int PinFormat(DtmMethodArgument arg)
        {
            // Gives 7 for the two locked-unlocked states and 6 for every other lock state; the two
            // values differ only in the lowest bit. The value read here is the one set by
            // CopyDynamicValuesToInstanceData.
            int mask = 6;
            switch (arg.Context.OnlineInfo.LockState)
            {
                case DeviceLockStates.temporaryLockedUnlocked:
                case DeviceLockStates.silJumperLockedUnlocked:
                    mask = 7;
                break;
                default:
                    mask = 6;
                break;
            }
            return mask;
        }
        #region PREOS
        /// <summary>
        /// Dtm muss vorher Verbindung aufbauen
        /// </summary>
        [DtmFunction("Prüft Typ des angeschlossenen Gerätes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string CheckDeviceType(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceType, string lastCommError)
        {
            // An empty result means no problem was found.
            string sError = "";

            // A missing OnlineInfo returns an error text at once, before any connection check.
            if (arg.Context.OnlineInfo == null) 
                return arg.Dictionary.Text("10119"); //Fehler bei der Ausführung des Befehls

            if (arg.Context.OnlineInfo.IsDeviceConnected == true)
            {
                // A type mismatch is checked only on platforms "P3" and "P2". On any other
                // platform a connected device always passes.
                if (arg.Context.OnlineInfo.Plattform == "P3" || arg.Context.OnlineInfo.Plattform == "P2")
                {
                    if (thisDeviceType.SubDeviceType != arg.Context.OnlineInfo.SubDeviceType)
                    {
                        // While the boot part is running, a single fixed text is returned.
                        // Otherwise the message starts with a line break and names the connected
                        // device, with " SIL" appended when SilDevice is 1, together with this
                        // DTM's type name.
                        if (arg.Context.OnlineInfo.IsRunningBootPart)
                            sError = arg.Dictionary.Text("3610");
                        else
                        {                            
                            //Name und Subtypeinfos vom Bootpart
                            string currDevName = arg.Context.OnlineInfo.DeviceName;
                            if (arg.Context.OnlineInfo.SilDevice == 1)
                            {
                                currDevName += " SIL";
                            }

                            sError += "\n" + arg.Dictionary.Text("4217") + "\n" +
                                     arg.Dictionary.Text("4229", currDevName, arg.Context.TypeData.DtmTypeName);
                        }
                    }
                }
            }
            else
                sError = lastCommError;

            return sError;

        }
        #endregion

        #region Messages
        [DtmFunction("FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)")]
        [UsedVariables("")]
        [UsedFunctions("IsFlex,IsBar,IsFmcw")]
        public override bool MainOperationVisible(DtmMethodArgument arg)
        {
            // True when the context's device type id is accepted by any of the three predicates.
            return IsFlex(arg.Context.DeviceTypeId) || IsBar(arg.Context.DeviceTypeId) || IsFmcw(arg.Context.DeviceTypeId);
        }

        #endregion

        #region V4.1 - Check vor Linearisierungassistenten

        [DtmFunction("Check vor dem Start des Linearisierungsassistent")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,DeviceUnits_PressureUnit,ConfigLevelMeasuring_DensityConfigValue,ApplicationConfigPressure_ActiveApplication,DeviceUnit")]
        [UsedFunctions("IsPuls,IsFlex,IsFmcw,IsBar")]
        public string StartLinearizationAssistentCheck(DtmMethodArgument arg)
        {
            // No check is made without communication or for devices accepted by IsPuls. Within
            // that, it runs only while the provisional data set is in the validModified state.
            if (arg.Context.CommunicationPossible && !IsPuls(arg.Context.DeviceTypeId))
            {
                if (arg.Variables.ProvDataSetState == InstanceVariables.InstanceDataStatusTypes.validModified)
                {
                    bool bLinAsNeeded = false;

                    if (IsBar(arg.Context.DeviceTypeId))
                    {
                        // For this device type the four Modified flags are combined with OR, so a
                        // change in any one of them asks for the assistant.
                        bLinAsNeeded |= arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Modified == 1;
                        bLinAsNeeded |= arg.Variables.GetVariable("DeviceUnits_PressureUnit").Modified == 1;
                        bLinAsNeeded |= arg.Variables.GetVariable("ConfigLevelMeasuring_DensityConfigValue").Modified == 1;
                        bLinAsNeeded |= arg.Variables.GetVariable("ApplicationConfigPressure_ActiveApplication").Modified == 1;
                    }

                    if (IsFlex(arg.Context.DeviceTypeId))
                    {
                        // Plain assignment replaces any result of earlier checks; the same holds
                        // for the next check.
                        bLinAsNeeded = arg.Variables.GetVariable("DeviceUnit").Modified == 1;
                    }

                    if (IsFmcw(arg.Context.DeviceTypeId))
                    {
                        bLinAsNeeded = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Modified == 1;
                    }

                    if (bLinAsNeeded)
                    {
                        // The Yes button returns "download", and every other result falls through
                        // to "cancel". When no prompt is needed, the method returns an empty
                        // string.
                        VvoDialogResult result = arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("EditorA_sId_140321_132711"), VvoMessageBoxButtons.YesNo, VvoMessageBoxIcon.Question, VvoMessageBoxDefaultButton.Button1);
                        switch (result)
                        {
                            case VvoDialogResult.Yes:
                                return "download";
                            default:
                            case VvoDialogResult.No:
                                return "cancel";
                        }
                    }
                }
            }

            return "";
        }

        #endregion

        // neu für FW 169
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("ElectronicsVariantName")]
        [DDExportableList]
        public virtual SelectionList ElectronicsVariantList(DtmMethodArgument arg)
        {
            // Entry 0 is always "---". The following entries are added for i = 1, 2, … until
            // ElectronicsVariantName returns "---" or i reaches 65534. Example: if names 1 and 2
            // are real and 3 returns "---", the keys are 0, 1 and 2.
            SelectionList pl = new SelectionList();
            pl.Size = "2";

            pl.Items.Add(new SelctionListItem( 0, "---"));
            for (int i = 1; i < 65535; ++i)
            {
                string sZustand = ElectronicsVariantName(i);
                if (sZustand == "---")
                {
                    break;
                }
                pl.Items.Add(new SelctionListItem( i, sZustand));
            }
            return pl;
        }

        #region Vorgabedatensatzpflege PREOS
        // Status des Geräts lokal oder von der FW abgefragt. Abfrage der Geräte-Lock-Parameter
        // FW: Devicelock-Bit 1 Bedienung gesperrt, DTM: Locked = True
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceLocked(DtmMethodArgument arg)
        {
            // Because && binds tighter than ||, this reads as: communication is possible and (the
            // device is not unlocked or the lock state is parameterizationSIL). In synchronized
            // mode, the connection flag is not consulted.
            if (arg.Context.SynchronizedModeActive)
            {
                return arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked
                    || arg.Context.CommunicationPossible && arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL;
            }
            else
            {
                // Outside synchronized mode, both cases also require IsDeviceConnected.
                return arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked && arg.Context.OnlineInfo.IsDeviceConnected
                    || arg.Context.CommunicationPossible && arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL && arg.Context.OnlineInfo.IsDeviceConnected;
            }
        }
                
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceLockedSil(DtmMethodArgument arg)
        {
            // Counts as a SIL lock for parameterizationSIL and silJumperLockedUnlocked. The same
            // synchronized-mode and connection rules as DeviceLocked are then applied.
            bool result = (arg.Context.OnlineInfo.LockState == DeviceLockStates.parameterizationSIL || arg.Context.OnlineInfo.LockState == DeviceLockStates.silJumperLockedUnlocked);

            if (arg.Context.SynchronizedModeActive)
                return result && arg.Context.CommunicationPossible;

            return result && arg.Context.CommunicationPossible && arg.Context.OnlineInfo.IsDeviceConnected;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceLockedNonSil(DtmMethodArgument arg)
        {
            // Only temporaryLockedUnlocked counts here, so this never overlaps with
            // DeviceLockedSil.
            bool result = (arg.Context.OnlineInfo.LockState == DeviceLockStates.temporaryLockedUnlocked);

            if (arg.Context.SynchronizedModeActive)
                return result && arg.Context.CommunicationPossible;

            return result && arg.Context.CommunicationPossible && arg.Context.OnlineInfo.IsDeviceConnected;
        }

        [DtmFunction("")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("")]
        public bool SilDeviceNotLocked(DtmMethodArgument arg)
        {
          // Needs communication, an unlocked device and a non-zero ApprovalSil; the variable must
          // exist.
          return (arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked && arg.Variables.GetVariable("ApprovalSil").ValueInt != 0);
        }

        // Gerät SIL Locked -  ist gesperrt
        [DtmFunction("Gerät im abgesicherten Zustand")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SilDeviceLocked(DtmMethodArgument arg)
        {
            // Checks only communication and the silJumperLockedUnlocked state. Unlike the other
            // lock queries, it does not test the connection flag or synchronized mode.
            return arg.Context.CommunicationPossible && arg.Context.OnlineInfo.LockState == DeviceLockStates.silJumperLockedUnlocked;
        }
        #endregion

    }
} // END: namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
