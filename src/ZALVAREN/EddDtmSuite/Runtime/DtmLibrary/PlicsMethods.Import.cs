/*
 * Provides device-specific hooks for a DTM runtime: copies and calculations on offset and
 * calibration backup variables, a unit selection list, visibility predicates, status texts with
 * NAMUR icons, and the check and transfer steps used when stored parameter data is imported into
 * an array element. The hooks read and write the instance variables passed in through a
 * DtmMethodArgument, and several base their decisions on the context's device type id, parsed with
 * ZalvarenSubDeviceId. CheckImportData compares the file data with the current element and returns
 * false as soon as any row is an error. ImportData first lets deviceSpecificImportCorrections
 * adjust the file data and then copies each eligible variable across. The protected SetParameter
 * helpers write into a variable set only when that set holds TrendTriggerDifferenceShow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Laufzeitbibliothek für das DTM.
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Berechnet neuen Offsetwert in pf
        /// </summary>
        [UsedVariables("MeasValueOffsetDevice,MeasValueOffset")]
        [UsedFunctions("")]
        [DtmFunction("Berechnet neuen Offsetwert in pf")]
        public static bool CapactitanceOffsetCalculation(DtmContext context, InstanceVariables deviceData, XmlElement dynInfo)
        {
		     // Looks for a DynVal child whose name attribute is Capacitance; the live capacitance
		     // comes from this dynamic info, not from the instance variables.
		     XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"Capacitance\"]");
		     // The method returns false and leaves MeasValueOffset untouched when the element is
		     // missing, the connection is not onlineChecked, or the element's status does not
		     // equal allDataLoaded.
		     if (dynVal == null)  return false;
		     if (context.ConnectionState != DtmContext.ConnectionStates.onlineChecked)  return false;
		     // int.Parse throws on a missing or non-numeric status attribute, so the element must
		     // carry a numeric status; it is compared with the enum's integer value.
		     if (int.Parse(dynVal.GetAttribute("status")) != (int)InstanceVariables.InstanceDataStatusTypes.allDataLoaded) return false;
		     double offsetDevice = deviceData.GetVariable("MeasValueOffsetDevice").ValueDbl;
		     // double.Parse uses the current culture, so valueStr must be written with that
		     // culture's decimal separator.
		     double capacitance = double.Parse(dynVal.GetAttribute("valueStr"));
		     // The new offset is the device offset minus the measured capacitance, for example
		     // 12.5 - 3.2 = 9.3 pF.
		     double offset = offsetDevice-capacitance;
		     deviceData.GetVariable("MeasValueOffset").ValueDbl = offset;
		     // The written offset is flagged with SetOfflineChanged, so it counts as a changed
		     // value of the offline instance data; true is returned only on this path.
		     deviceData.GetVariable("MeasValueOffset").SetOfflineChanged();
		     return true;
        }

        /// <summary>
        /// Copies MeasValueOffset into MeasValueOffsetDevice and sets that variable's status to
        /// allDataLoaded, so the copy counts as loaded data. CapactitanceOffsetCalculation later
        /// uses MeasValueOffsetDevice as the base it subtracts the capacitance from.
        /// </summary>
        [UsedVariables("MeasValueOffsetDevice,MeasValueOffset")]
        [UsedFunctions("")]
        [DtmFunction("")]
        public bool SetMeasValueOffsetDevice(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("MeasValueOffsetDevice").ValueDbl = arg.Variables.GetVariable("MeasValueOffset").ValueDbl;
            arg.Variables.GetVariable("MeasValueOffsetDevice").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            return true;            
        }

        /// <summary>
        /// Builds the unit choices for FF secondary value 2 from the selected calibration sensor
        /// type and, for sensor types 3 and 6, also from MediumTypeSel.
        /// </summary>
        [UsedVariables("CalSensorTypeSel,MediumTypeSel")]
        [UsedFunctions("")]
        [DtmFunction("Liste der Einheiten für FF Secondary Value 2")]    	
        public SelectionList CalFfSecondaryValue2List(DtmMethodArgument arg)
        {
            SelectionList units = new SelectionList();

            int[ ] enumval;

            // Sensor types 2 and 4 always offer three codes. Types 3 and 6 offer three only when
            // MediumTypeSel is 1 and otherwise only 153. Types 1 and 5, and any other value, offer
            // only 153. Example: sensor type 6 with medium 2 yields the single entry 153.
            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
            {
                case 2:
                case 4:
                    enumval = new int[ ] { 153, 45, 44};  //metric, spare, wetmatter
                    break;
                case 3:
                case 6:
                    if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1) //Oil
                        enumval = new int[ ] { 153, 45, 44};  //metric, spare, wetmatter
                    else
                        enumval = new int[ ] { 153}; //metric,
                    break;
                case 1:
                case 5:
                    enumval = new int[ ] {153}; //metric
                    break;
                default:
                    enumval = new int[ ] {153}; //metric
                    break;
            }

            // Each code becomes one list item: its value is the code as a string and its text is
            // the unit name that UnitList returns for it, so the list order follows enumval.
            for (int n=0; n<enumval.Length; n++)
            {
                // A new UnitList with argument 2 is built for each item.
                UnitList u = new UnitList(2);
                units.Items.Add(new SelctionListItem(enumval[n].ToString(), u.Unit(enumval[n])));
            }
            return units;
        }
        
        /// <summary>
        /// The calibration service entry is visible only for bus types hart4L, hart2L1, hart2L2 and
        /// pb combined with device type numbers 62, 63, 64, 66 or 69; every other bus type leaves
        /// visible false.
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Anwendung unter Menue-Service nicht immer sichtbar")]
        public bool AnwendungCalServiceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            bool visible = false;
            switch (id.BusType)
            {                
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                case ZalvarenSubDeviceId.BusTypes.pb:
                  // Int32.Parse throws a FormatException if DeviceTypeNo is not numeric, so ids
                  // with these bus types must carry a numeric device type number.
                  switch (Int32.Parse(id.DeviceTypeNo))
                    {
                      case 62:
                      case 63:
                      case 64:
                      case 66:
                      case 69:
                        visible = true;
                        break;
                      default:
                        visible = false;
                        break;
                    }
                  break;
            }      
            return visible;
        }


        /// <summary>
        /// Copies AdjustMaxPhyspF unchanged into AdjustMaxPhysicalBackup and always returns true.
        /// </summary>
        [UsedVariables("AdjustMaxPhysicalBackup,AdjustMaxPhyspF")]
        [UsedFunctions("")]
        [DtmFunction("max. Abgleichwert in pF wird in Backupwert geschrieben")]    	
        public bool PostReadBackupMaxPhys(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMaxPhyspF").ValueDbl;
            return true;
        }


        /// <summary>
        /// Same copy as PostReadBackupMaxPhys, but for the minimum adjustment value; the two
        /// backups are written independently of each other.
        /// </summary>
        [UsedVariables("AdjustMinPhysicalBackup,AdjustMinPhyspF")]
        [UsedFunctions("")]
        [DtmFunction("min. Abgleichwert in pF wird in Backupwert geschrieben")]    	
        public bool PostReadBackupMinPhys(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMinPhyspF").ValueDbl;
            return true;
        }

        /// <summary>
        /// IsLevelVisible and IsCapacitanceVisible split the adjustment page on DeviceUnit code
        /// 153. When online, code 153 shows the capacitance and any other code shows the level,
        /// except that HART devices never show the level here. Offline both return false, and an
        /// online HART device with a unit other than 153 shows neither.
        /// </summary>
        [DtmFunction("Auswahl physikalisher Messwert der in der Abgleichseite angezeigt wird")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("IsOnline,ZalvarenSubDeviceId.IsHartDevice")]
        public bool IsLevelVisible(DtmMethodArgument arg)
        {
            // IsOnline is evaluated first, so DeviceUnit is read only while the connection is
            // online.
            if (IsOnline(arg) && arg.Variables.GetVariable("DeviceUnit").ValueInt != 153)
            {
                ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                if (id.IsHartDevice())
                    return false;
                else
                    return true;
            }
            else 
                return false;
        }

        [DtmFunction("Auswahl physikalisher Messwert der in der Abgleichseite angezeigt wird")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("IsOnline")]
        public bool IsCapacitanceVisible(DtmMethodArgument arg)
        {
            // This is the counterpart of the first condition in IsLevelVisible for the online
            // case, with no HART exclusion.
            if ((IsOnline(arg) && arg.Variables.GetVariable("DeviceUnit").ValueInt == 153))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Diagnosetexte für Gerätestatus/Messwertstatus
        /// </summary>
        [UsedVariables("")]
        [DtmFunction("Diagnosetexte für Gerätestatus/Messwertstatus")]
        [UsedFunctions("GetStatusText")]
        public override string GetStatusText(DtmMethodArgument arg, int statusNo)
        {
            // Maps a status number to a dictionary text. 0 gives an empty string, and any number
            // not handled here goes to the base implementation, so this override only adds or
            // replaces texts for the listed numbers.
            string state = "";
            switch (statusNo)
            {
                case 0:
                    state = "";
                    break;
                case 13:
                    state = arg.Dictionary.Text("3607"); //Trockengehschaltung ist aktiv (Secondary variable)
                    break;
                case 17:
                    state = arg.Dictionary.Text("3608"); //Zusatztemperatur ausserhalb vom Bereich
                    break;
                case 34:
                    state = arg.Dictionary.Text("3609");  //Schleppzeiger QU überschritten
                    break;
                case 36:
                    state = arg.Dictionary.Text("3610");  //Division durch Null        
                    break;
                // The whole range 40 to 49 shares one text.
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:              
                    state = arg.Dictionary.Text("3611");  //Einschaltabgleich nicht ok
                    break;
                case 113:
                    state = arg.Dictionary.Text("3612");  //Ueberschreitung des unteren Gerätesensorbereichs, unzulässiger Medium-Einbaufaktor oder Sensor auf Medium anpassen
                    break;
                default:
                    state = base.GetStatusText(arg, statusNo);
                    break;
            }
            return state;
        }

         /// <summary>
        /// Namur-Icon für Statusanzeige aus VVO Gerätestatus
        /// </summary>
        [UsedVariables("")]
        [UsedFunctions("")]
        [DtmFunction("Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
        public override DtmMethodsBase.StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNo)
        {
            // An empty status string hides the icon before any parsing is tried.
            if (statusNo=="")
                return DtmMethodsBase.StatusIconId.unvisible;

            // Lookup order matters: 0 and 29 are handled first, then the warnings, errors and
            // maintenance lists in that order. 113 appears in both warnings and errors, and
            // because the warnings loop runs first it resolves to warning. 44 is a warning, while
            // 40 to 43 are errors.
            int[] warnings = new int[] { 7, 11, 13, 14, 15, 16, 17, 21, 22, 26, 30, 44, 52, 53, 62, 86, 100, 104, 110, 111, 112, 113, 116, 125 };
            int[] errors = new int[] { 8, 12, 34, 35, 36, 37, 40, 41, 42, 43, 80, 113, 115 };               
            int[] maint = new int[] { 117 };          
            // The number is converted with the base class helper IntParse, and the base class
            // defines how non-numeric text is handled.
            int val = DtmMethodsBase.IntParse(statusNo);
            if (val == 0)
                return DtmMethodsBase.StatusIconId.ok;
            else if (val == 29)
                return DtmMethodsBase.StatusIconId.temporarilyInvalid;

            for (int n = 0; n < warnings.Length; n++)
            {
                if (warnings[n] == val)
                    return DtmMethodsBase.StatusIconId.warning;  
            }
            for (int n = 0; n < errors.Length; n++)
            {
                if (errors[n] == val)
                    return DtmMethodsBase.StatusIconId.error;
            }
            for (int n = 0; n < maint.Length; n++)
            {
                if (maint[n] == val)
                    return DtmMethodsBase.StatusIconId.maintenance;
            }
            // A number found in none of the lists, such as 1, gets no icon.
            return DtmMethodsBase.StatusIconId.unvisible;
        }

        /// <summary>
        /// Builds one comparison row per checked property for the import dialog and returns false
        /// if any row is an error; warnings alone keep the result true. The rows are handed back
        /// through the ref result array in the order they were added.
        /// </summary>
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalWhg,RadarFrequency,MeasRangeMax,MeasRangeMin,CalSensorTypeSel")]
        [UsedFunctions("getImportValue")]
        [DtmFunction("")]
        public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            bool import = true;
            // Rows are collected in an ArrayList and copied into the typed result array at the
            // end, once it is known whether an optional row was added.
            ArrayList importCheckList = new ArrayList();

            // importDevice is parsed from the SubDeviceType stored in the file, and
            // arrayElementDevice from the current element's SubDeviceType; most compatibility
            // checks compare these two ids.
            ZalvarenSubDeviceId importDevice = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId arrayElementDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            DtmMethodsBase.ImportCheckItem importCheckItem = new DtmMethodsBase.ImportCheckItem();

            // The label of the tag row depends on the device type of the running context, not on
            // either data set.
            ZalvarenSubDeviceId contextDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (contextDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
                importCheckItem.Label = arg.Dictionary.Text("anna_sId_235"); //Device Number
            else
                importCheckItem.Label = arg.Dictionary.Text("3922");//messstellenkennzeichnung
            importCheckItem.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;  // device Tag ist nur Max 8 mal 4 Zeichen Parameter, bei proTrac nur 6 Zeichen
            // The tag and serial number rows get no IsRelevant flag and no compatibility rule
            // here, so they never change the return value.
            importCheckItem.ImportValue = getImportValue("DeviceTag", importData, arg); 
            importCheckList.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("1099");//sernr
            importCheckItem.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            importCheckItem.ImportValue = getImportValue("Serialnumber", importData, arg);
            importCheckList.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("28");  //gerätebezeichnung
            string devicename = arg.Variables.GetVariable("DeviceName").ValueStr;
            importCheckItem.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            devicename = importData.GetVariable("DeviceName").ValueStr;
            importCheckItem.ImportValue = getImportValue("DeviceName", importData, arg);
            importCheckItem.IsRelevant = true;
            // The device name row carries the type checks, and a different device type number is
            // an error.
            if (importDevice.DeviceTypeNo != arrayElementDevice.DeviceTypeNo)
            {
               importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
               import = false;
            }
            // A different measuring type is also an error, except that barAbs and barRel may
            // replace each other; the empty branch is that accepted case. For example, barAbs into
            // barRel passes, while barDif into barRel fails.
            if (importDevice.MeasType != arrayElementDevice.MeasType)
            {
                if ((importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel) 
                    && (arrayElementDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || arrayElementDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel))
                {

                }
                else
                {
                    importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    import = false;
                }
        
            }
            // Errors from both checks end up on the same row, which is added only after both have
            // run.
            importCheckList.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("2223"); // Software-version
            // The current firmware is shown through DeviceVersionInfo formatting, while the import
            // side comes from getImportValue, so the comparison below sees them as equal only when
            // both produce the same text.
            DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            importCheckItem.CurrentValue = deviceVersion.ToString();
            importCheckItem.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            importCheckItem.IsRelevant = true;
            // A different family name is an error. Within one family, a differing firmware text
            // only raises a warning with message type 1, and only when the current firmware value
            // has status allDataLoaded, so a firmware that was not loaded never warns.
            if (importDevice.FamilyName != arrayElementDevice.FamilyName)
            {
                importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                import = false;
            }
            else
            {
                if (importCheckItem.CurrentValue != importCheckItem.ImportValue)
                {
                    if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        importCheckItem.Message = arg.Dictionary.Text("bernd_sId_22");
                        importCheckItem.MessageType = 1;
                        importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    }
                }
            }
            importCheckList.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            // The bus row compares the bus type names taken from the two parsed ids, not from
            // stored variables, and any difference is an error.
            importCheckItem.Label = arg.Dictionary.Text("anna_sId_204");//hart oder pb
            importCheckItem.CurrentValue = arrayElementDevice.BusTypeName;
            importCheckItem.ImportValue = importDevice.BusTypeName;
            importCheckItem.IsRelevant = true;
            if (importDevice.BusTypeName != arrayElementDevice.BusTypeName)
            {
                importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                import = false;
            }
            importCheckList.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("11066");
            // Both sides of the approval row go through getImportValue, so they are compared in
            // the same text form.
            importCheckItem.CurrentValue = getImportValue("ApprovalWhg", arg.Variables, arg);
            importCheckItem.ImportValue = getImportValue("ApprovalWhg", importData, arg);
            importCheckItem.IsRelevant = true;
            if (importCheckItem.CurrentValue != importCheckItem.ImportValue) //Wasserrecht muss auf jeden Fall übereinstimmen
            {
                importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                import = false;
            }
            importCheckList.Add(importCheckItem);

            // The radar frequency row is added only when both ids are puls and the current
            // element's Plattform is P2.
            if (arrayElementDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls && 
                arrayElementDevice.MeasType == importDevice.MeasType &&
                arrayElementDevice.Plattform == "P2")
            {
                importCheckItem = new DtmMethodsBase.ImportCheckItem();
                importCheckItem.Label = arg.Dictionary.Text("31232");
                importCheckItem.CurrentValue = getImportValue("RadarFrequency", arg.Variables, arg);
                importCheckItem.ImportValue = getImportValue("RadarFrequency", importData, arg);
                importCheckItem.IsRelevant = true;
                importCheckList.Add(importCheckItem);
                // The frequency is compared only when both data sets have the variable; otherwise
                // the row is shown without a verdict. Differing codes are an error, except that
                // codes 3 and 4 may replace each other, so 3 into 4 passes and 2 into 4 fails.
                if (arg.Variables.GetVariable("RadarFrequency") != null && importData.GetVariable("RadarFrequency") != null)
                {
                    if (arg.Variables.GetVariable("RadarFrequency").ValueInt != importData.GetVariable("RadarFrequency").ValueInt)
                    {
                        //allow combination between 6GHz and 78GHz Waveline Flexible 
                        if ((arg.Variables.GetVariable("RadarFrequency").ValueInt == 3 && importData.GetVariable("RadarFrequency").ValueInt == 4) ||
                            (arg.Variables.GetVariable("RadarFrequency").ValueInt == 4 && importData.GetVariable("RadarFrequency").ValueInt == 3))
                        {
                        }
                        else
                        {
                            importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                            import = false;
                        }
                    }
                }
            }

            // This row depends on the file's measuring type, so it appears for barDif, barAbs or
            // barRel in the import even if the current element has another type.
            if (importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif ||
                importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs ||
                importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel)
            {
                importCheckItem = new DtmMethodsBase.ImportCheckItem();
                importCheckItem.Label = arg.Dictionary.Text("3385");
                // Both sides are shown as text of the form "min bar - max bar", built from the two
                // range variables.
                importCheckItem.CurrentValue = getImportValue("MeasRangeMin", arg.Variables, arg) + " bar - " + getImportValue("MeasRangeMax", arg.Variables, arg) + " bar";
                importCheckItem.ImportValue = getImportValue("MeasRangeMin", importData, arg) + " bar - " + getImportValue("MeasRangeMax", importData, arg) + " bar";
                importCheckItem.IsRelevant = true;
                importCheckList.Add(importCheckItem);
                if (arg.Variables.GetVariable("MeasRangeMax") != null)
                {
                    // The measuring range is compared only when MeasRangeMax is not defaultData,
                    // and both the minimum and the maximum must match.
                    if (arg.Variables.GetVariable("MeasRangeMax").Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        // The range is checked only when the current MeasRangeMax is not
                        // defaultData. Min and max are compared as doubles with exact equality,
                        // and each mismatch sets the same error on the row.
                        if (arg.Variables.GetVariable("MeasRangeMin").ValueDbl != importData.GetVariable("MeasRangeMin").ValueDbl)
                        {
                            importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                            import = false;
                        }
                        if (arg.Variables.GetVariable("MeasRangeMax").ValueDbl != importData.GetVariable("MeasRangeMax").ValueDbl)
                        {
                            importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                            import = false;
                        }
                    }
                }
            }

            // For a cap import the calibration sensor type row is added. Here the defaultData skip
            // looks at the file's status, whereas the range check above looks at the current
            // element's status.
            if (importDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
            {
                importCheckItem = new DtmMethodsBase.ImportCheckItem();
                importCheckItem.Label = arg.Dictionary.Text("4701");
                importCheckItem.CurrentValue = getImportValue("CalSensorTypeSel", arg.Variables, arg);
                importCheckItem.ImportValue = getImportValue("CalSensorTypeSel", importData, arg);
                importCheckItem.IsRelevant = true;
                importCheckList.Add(importCheckItem);
                InstanceVariable calSensorTypeSel = importData.GetVariable("CalSensorTypeSel");
                if (calSensorTypeSel != null)
                {
                    // The sensor type from the file must equal the current one, unless the file
                    // marks it as defaultData.
                    if (calSensorTypeSel.Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        if (calSensorTypeSel.ValueInt != arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
                        {
                            importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                            import = false;
                        }
                    }

                }
            }



            // The result holds the six fixed rows plus at most one optional row: the radar, range
            // and sensor type checks each need a different measuring type of the import device.
            result = new DtmMethodsBase.ImportCheckItem[importCheckList.Count];
            importCheckList.CopyTo(result);
            return import;
        }



        /// <summary>
        /// über diese Methode werden die Einträge aus der Import-Richtung auf das Array übergeben
        /// </summary>
        [UsedVariables("FirmwareVersion")]
        [DtmFunction("")]
        [UsedFunctions("deviceSpecificImportCorrections")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        { //in arg.Variables stehen die Daten vom Array-Element. Die werden durch die Daten im import überschrieben

            // The target element's firmware as an integer. Each file parameter is later checked
            // against it with CheckVersion, so parameters that are not valid for the target
            // firmware are not imported.
            int arraySFW = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
          
            // Names in this list are still copied when their parameter is read-only or has no
            // transaction name; without an entry here such variables are skipped.
            ArrayList exclusionListBus = new ArrayList();

            exclusionListBus.Add("ScalingUnitGroupSel");
            exclusionListBus.Add("LinearisationTypeSel");
            exclusionListBus.Add("TubeDiameterUnit");
            exclusionListBus.Add("FalseSignal");
            exclusionListBus.Add("FalseSignalSuppression");
            exclusionListBus.Add("EchoCurveRangeLimitStart");
            exclusionListBus.Add("EchoCurveRangeLimitEnd");
            exclusionListBus.Add("EchoCurveDistance");
            exclusionListBus.Add("EchoCurveApproval");
            exclusionListBus.Add("EchoCurve");
            exclusionListBus.Add("EchoCurveRw");
            exclusionListBus.Add("EchoCurveScanRate");
            exclusionListBus.Add("EchoCurveScanRateRw");
            exclusionListBus.Add("FalseSignalScanRate");
            exclusionListBus.Add("EchoData");
            exclusionListBus.Add("TrendValueUnit");
            exclusionListBus.Add("TrendTriggerDifferenceShow");
            exclusionListBus.Add("TrendStartConditionThresholdShow");                       
	   			exclusionListBus.Add("TrendStopConditionThresholdShow");
	   
            exclusionListBus.Add("FirmwareVersion");
            exclusionListBus.Add("ApplicationType");
            exclusionListBus.Add("FlowUnitGroupSel");
            exclusionListBus.Add("WeighCalibrationPointActive");
            exclusionListBus.Add("WeighCalibrationPointCountRate");
            exclusionListBus.Add("WeighCalibrationPointDate");
            exclusionListBus.Add("WeighCalibrationPointFlow");
            exclusionListBus.Add("WeighCalibrationPointMass");
            exclusionListBus.Add("WeighCalibrationPointPeriod");
            exclusionListBus.Add("WeighCalibrationPointSpeed");
            exclusionListBus.Add("WeighScaleSumSlaveOutput");

            // Names in this list are never copied, whatever their parameter properties.
            ArrayList exclusionListBlock = new ArrayList();
            exclusionListBlock.Add("ResetSel");

            //Ergänze Werte aus Import, die auf dem Bus übertragen werden sollen
           
            deviceSpecificImportCorrections(import, arg);



            // The corrections above run before this loop, so the values and statuses they set in
            // import, and the Trend variables they add, are what the loop sees.
            foreach (InstanceVariable var in import.Variables)
            {
                bool isLocal = false;

                // A file variable is imported only when the device description knows a parameter
                // of that name and the array element has a variable of that name; if either is
                // missing, the variable is skipped without notice.
                Parameter fileParam = arg.ParameterList.Items.GetItemByName(var.ID);
                if (fileParam == null)
                {
                    continue; //parameter aus der Importfile in diesem DD nicht bekannt: überspringen
                }

                InstanceVariable currVar = arg.Variables.GetVariable(var.ID);
                if (currVar == null)
                {
                    continue; //Variable im Array nicht bekannt -> überspringen
                }

                // Parameters with ParameterClass L are skipped, and so are file values whose
                // status is invalidModified.
                if ((string)fileParam.GetPropertyValue("ParameterClass", "") == "L")
                    isLocal = true;

                if (isLocal == true)  continue;

                if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    continue;

                // CheckVersion is given the target's firmware, not the firmware stored in the
                // file.
                if (!fileParam.CheckVersion(arraySFW))
                    continue;

            
                // These three values are skipped and leave the current value in place: a
                // TubeDiameter or DampingFilterAutoAccuracy of 0, and a DampingFilterAutoTime of
                // 1.
                if (var.ID == "TubeDiameter" && var.ValueDbl == 0)
                    continue;
                if (var.ID == "DampingFilterAutoAccuracy" && var.ValueDbl == 0)
                    continue;
                if (var.ID == "DampingFilterAutoTime" && var.ValueInt == 1)
                    continue;



                // The block list is checked against the target's ID, which matches the file ID
                // because the lookup above used it.
                if (exclusionListBlock.Contains(currVar.ID))
                    continue;

                // The four calibration-related names always pass this gate. Every other variable
                // that is read-only or lacks a transaction name passes only through
                // exclusionListBus.
                if (var.ID == "CalSensorTypeSel" ||
                    var.ID == "DensityCalibrationPoints" ||
                    var.ID == "LevelCalibrationPoints" ||
                    var.ID == "WeighCalibrationPoints")
                {
                }
                else if (((bool)(fileParam.GetPropertyValue("ReadOnly", arg.Context, import, arg.Dictionary, "", 0, false))) ||
                    ((string)fileParam.GetPropertyValue("TransactionName", "") == ""))
                {
                    if (!exclusionListBus.Contains(currVar.ID))
                        continue;//transaction read only variable

                }

                // The value is transferred as a string, so conversion to the target's type is left
                // to the ValueStr setter; the variable is then flagged as changed offline.
                currVar.ValueStr = var.ValueStr;
                currVar.SetOfflineChanged();



                // After the plain string copy, array variables also take their elements from the
                // file through ImportFrom.
                if (currVar is InstanceVariableArray)
                {
                    ((InstanceVariableArray)currVar).ImportFrom((InstanceVariableArray)var, true);//Suche nach den richtigen Arrayelementen im File.
                }
            }
            // Returns true no matter how many variables were skipped.
            return true;
        }

        /// <summary>
        /// individuelle Korrektur der importierten Daten, da diese nicht über die Parameter-eingenschaft korrigiert werden können.
        /// </summary>
        [UsedVariables("AntennaType,ServiceFlag,ServiceFlagRd,TrendTriggerDifferenceShow,TrendStartConditionThresholdShow,TrendStopConditionThresholdShow")]
        [DtmFunction("")]
        [UsedFunctions("SetParameterStatus,ParameterInitCustomization")]
        protected virtual void deviceSpecificImportCorrections(InstanceVariables import, DtmMethodArgument arg)
        {
            // Decisions use the measuring type of the running context, and the flags are read from
            // the current element; only the import data is modified.
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // For puls devices, an AntennaType of 3 on either side forces ApplicationTypeSel to 1
            // and the vessel selections and TubeDiameter to 0, each marked defaultData.
            if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
            {
                //Tankrohren
                if (arg.Variables.GetVariable("AntennaType") != null && import.GetVariable("AntennaType") != null)
                    if (arg.Variables.GetVariable("AntennaType").ValueInt == 3 || import.GetVariable("AntennaType").ValueInt == 3)
                    {
                        // These calls, like all the SetParameter helpers, take effect only when
                        // import already holds TrendTriggerDifferenceShow, because the code that
                        // adds that variable runs further down.
                        SetParameterValue(import, "ApplicationTypeSel", 1);//pipepipe  implizite Einstellung
                        SetParameterValue(import, "VesselSolidSel", 0);
                        SetParameterValue(import, "VesselLiquidSel", 0);
                        // The literal 0 selects the int overload, so TubeDiameter is written
                        // through ValueInt.
                        SetParameterValue(import, "TubeDiameter", 0);
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "TubeDiameter", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
                //Servicemode
                if (arg.Variables.GetVariable("ServiceFlag") != null)
                    if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                    {
                        // A nonzero ServiceFlag on the current element marks the medium, level
                        // change, application and vessel selections in the import as defaultData,
                        // along with ServiceFlag itself.
                        SetParameterStatus(import, "MediumSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "MediumLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "FastChangeOfLevelSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ServiceFlag", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
                //Rohrdetektor
                if (arg.Variables.GetVariable("ServiceFlagRd") != null)
                    if (arg.Variables.GetVariable("ServiceFlagRd").ValueInt != 0)
                    {
                        // A nonzero ServiceFlagRd marks TubeDiameter, the vessel selections and
                        // ServiceFlagRd itself as defaultData.
                        SetParameterStatus(import, "TubeDiameter", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ServiceFlagRd", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }

            }

            // son devices get the same service mode handling as puls, but no antenna or
            // ServiceFlagRd handling.
            if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
            {
                //Servicemode
                if (arg.Variables.GetVariable("ServiceFlag") != null)
                    if (arg.Variables.GetVariable("ServiceFlag").ValueInt != 0)
                    {
                        SetParameterStatus(import, "MediumSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "MediumLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "FastChangeOfLevelSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ApplicationTypeSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselSolidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "VesselLiquidSel", InstanceVariables.InstanceDataStatusTypes.defaultData);
                        SetParameterStatus(import, "ServiceFlag", InstanceVariables.InstanceDataStatusTypes.defaultData);
                    }
            }

            //Versuch Herstellerindividuelle Parameter einzuführen

            if (import.GetVariable("TrendTriggerDifferenceShow") == null)
                import.Variables.Add(new InstanceVariable("TrendTriggerDifferenceShow", InstanceVariables.InstanceDataTypes.Int));

            // Each of the three Trend Show variables is added as an Int variable only when it is
            // missing, so an existing one keeps its value. Adding TrendTriggerDifferenceShow here
            // also makes the SetParameter helpers active for later calls on this set.
            if (import.GetVariable("TrendStartConditionThresholdShow") == null)
                import.Variables.Add(new InstanceVariable("TrendStartConditionThresholdShow", InstanceVariables.InstanceDataTypes.Int));

            if (import.GetVariable("TrendStopConditionThresholdShow") == null)
                import.Variables.Add(new InstanceVariable("TrendStopConditionThresholdShow", InstanceVariables.InstanceDataTypes.Int));

            // ParameterInitCustomization runs last, after the Trend variables exist in import.
            ParameterInitCustomization(arg.Context, import, arg.ParameterList);

        }

        /// <summary>
        /// Writes the status of the named variable only when the set contains
        /// TrendTriggerDifferenceShow. The guard does not check the named variable itself, so
        /// callers must name one that exists in the set.
        /// </summary>
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        [DtmFunction("")]
        protected void SetParameterStatus(InstanceVariables data, string parameter, InstanceVariables.InstanceDataStatusTypes status)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).Status = status;
            }
        }

        /// <summary>
        /// The three SetParameterValue overloads share this guard and differ only in which typed
        /// value property they write; C# overload resolution picks one by the type of the argument.
        /// </summary>
        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        [DtmFunction("")]
        protected void SetParameterValue(InstanceVariables data, string parameter, int valueInt)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueInt = valueInt;
            }
        }

        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        [DtmFunction("")]
        protected void SetParameterValue(InstanceVariables data, string parameter, double valueDbl)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueDbl = valueDbl;
            }
        }

        [UsedVariables("TrendTriggerDifferenceShow")]
        [UsedFunctions("")]
        [DtmFunction("")]
        protected void SetParameterValue(InstanceVariables data, string parameter, string valueStr)
        {
            if (data.GetVariable("TrendTriggerDifferenceShow") != null)
            {
                data.GetVariable(parameter).ValueStr = valueStr;
            }
        }
    }
}
