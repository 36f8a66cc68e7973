/*
 * Supplies the DTM functions for a partial class: display strings and flags derived from the
 * FbSensorType and FbLinearisationTypeSel variables of the current FB block, display-view codes,
 * the compatibility check and the merge step of a parameter import, NAMUR status mapping, and
 * compatible-version lookup. Most sensor helpers read FbSensorType for arg.BlockNo and switch on
 * its integer value. GetAdjFlowType builds on GetSensorCharacteristicsDevType. CheckImportData
 * fills an array of ImportCheckItem rows and reports whether the import may proceed. ImportData
 * first copies single variables and then rebuilds and merges the EB, FB, AB and TB blocks,
 * followed by the MB and LT groups. GetNamurStatusFromState turns a device status code into a
 * NamurStatus, and the ASCII and icon helpers take a NamurStatus value in integer form as a
 * string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Maps the FB block's FbLinearisationTypeSel to a code string. There are two variants: a
        /// plain one, and a level one used when the sensor device type is BR82 or CL. For most
        /// inputs the level variant is the plain code plus ten. For example, selection 6 gives "6",
        /// or "16" for a level sensor. Selection 4, and any value not listed, keeps the default
        /// "5".
        /// </summary>
        [DtmFunctionAttribute("Linearisierungstyp für die Durchflussmessung")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public string GetAdjFlowType(DtmMethodArgument arg)
        {
            // Default 
            string retVal = "5" ;
           
            // The selection is read from the FB group at the current block number. If it is
            // absent, the method returns "5" without any further lookups.
            InstanceVariable adjLinValue = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
            if (adjLinValue != null)
            {
                // This is true only for sensor types 1 (BR82) and 6 (CL).
                // GetSensorCharacteristicsDevType is called twice here, and each call reads
                // FbSensorType again.
                bool isLevelApp = (GetSensorCharacteristicsDevType(arg) == "BR82" || GetSensorCharacteristicsDevType(arg) == "CL");
                switch (adjLinValue.ValueInt)
                {
                    // Selections 0 to 3 produce the same pair as the default, so they behave like
                    // an unset selection.
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        retVal = isLevelApp ? "15" : "5";
                        break;
                    case 5:
                        retVal = isLevelApp ? "15" : "5";                        
                        break;
                    case 6:
                        retVal = isLevelApp ? "16" : "6";
                        break;
                    case 7:
                        retVal = isLevelApp ? "15" : "5";
                        break;
                    case 8:
                        retVal = isLevelApp ? "18" : "8";
                        break;
                    case 9:
                    case 10:
                        retVal = isLevelApp ? "15" : "5";
                        break;
                    // Selection 128 defers to LinAssist_Flow_OpenChannelType. That variable is
                    // read without a group or block number, unlike the FB variables above.
                    case 128:
                        InstanceVariable overLinValue = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");
                        // If the assistant variable is missing, the method returns "5" even for a
                        // level sensor.
                        if (overLinValue != null)
                        {
                            switch (overLinValue.ValueInt)
                            {
                                case 3:
                                case 5:
                                case 11:
                                case 241:
                                    retVal = isLevelApp ? "15" : "5";
                                    break;
                                // Codes 245 and 246 keep their own number in the plain variant and
                                // add ten in the level variant. For example, 245 gives "245", or
                                // "255" for a level sensor.
                                case 245:
                                    retVal = isLevelApp ? "255" : "245";
                                    break;
                                case 246:
                                    retVal = isLevelApp ? "256" : "246";
                                    break;
                                case 6:
                                    retVal = isLevelApp ? "16" : "6";
                                    break;
                                case 242:
                                    retVal = isLevelApp ? "17" : "7";
                                    break;
                                case 8:
                                case 244:
                                    retVal = isLevelApp ? "18" : "8";
                                    break;
                                // For code 243, the plain variant "11" does not equal the input,
                                // while the level variant "21" is still the plain value plus ten.
                                case 243:
                                    retVal = isLevelApp ? "21" : "11";
                                    break;
                                case 10:
                                    retVal = isLevelApp ? "15" : "5";
                                    retVal = "5";
                                    break;
                                case 9:
                                    retVal = isLevelApp ? "15" : "5";
                                    retVal = "5";
                                    break;
                                // Codes 4 and 7 leave the default "5" in place, whatever the
                                // sensor type.
                                case 4:
                                case 7:
                                    break;
                            }
                        }
                        break;

                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Builds the caption for the sensor-characteristics picture: a dictionary text chosen by
        /// sensor type, followed by the unit in parentheses. The unit comes from EbUnitSel of the
        /// EB block that EbNofromFbBlockNo derives from the current FB block. For example, sensor
        /// type 3 with unit code u yields Text("8") + " (" + ul.Unit(u) + ")". If either variable
        /// is missing, the result is an empty string.
        /// </summary>
        [DtmFunctionAttribute("Label für Bild auf der Seite Sensorkennwerte")]
        [UsedVariables("FbUnitSel,FbSensorType")]
        [UsedFunctions("")]
        public string GetSensorCharacteristicsPictureLabel(DtmMethodArgument arg)
        {
            string retVal = "";
            int ebNo = EbNofromFbBlockNo(arg);
            InstanceVariable unitVar = arg.Variables.GetVariable("EbUnitSel", "EB", ebNo);
            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            UnitList ul = new UnitList(2);

            if (unitVar != null && sensortypeVar != null)
            {
        // Sensor types 3, 4, 5 and 14 share one text, and types 1 and 2 share another. Every other
        // value, including 0, falls to the third text.
        switch (sensortypeVar.ValueInt)
            {
                case 3:
                case 4:
                case 5:
                case 14:
                        retVal = arg.Dictionary.Text("8");  // Füllstand
                    break;
                case 1:
                    case 2:
            retVal = arg.Dictionary.Text("10144"); // Abstand L
     
                    break;
                default:
                        retVal = arg.Dictionary.Text("3804"); // Entfernung
                    break;
            }
                    // The unit suffix is appended after the switch, so it is present whatever
                    // label was chosen.
                    retVal += " (" + ul.Unit(unitVar.ValueInt) + ")";
        }
         
            return retVal;
        }
        /// <summary>
        /// Chooses which characteristic curve to show. Sensor types 1, 6 and 10 give "4-20". Every
        /// other type, including the explicitly listed 3, 4 and 5, keeps the default "20-4".
        /// </summary>
        [DtmFunctionAttribute("Anzeige der richtigen Kurve")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetSensorCharacteristicsCurve(DtmMethodArgument arg)
        {
            string retVal = "20-4";
            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
           
                switch (sensortypeVar.ValueInt)
                {
                    case 3:
                    case 4:
                    case 5:
                        retVal = "20-4";
                        break;
                    case 1:
                    case 6:
                    case 10:
                        retVal = "4-20";
                        break;
                }          

            return retVal;
        }
        /// <summary>
        /// Maps FbSensorType to a short device-type string: 1 gives BR82, 3 gives SN, 4 and 10 both
        /// give PS62, 5 gives FX80 and 6 gives CL. Any other value gives "HART". GetAdjFlowType
        /// relies on the BR82 and CL results to choose its level variant, so changing those strings
        /// changes that mapping too.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetSensorCharacteristicsDevType(DtmMethodArgument arg)
        {
            string retVal = "HART";


          InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);

                switch (sensortypeVar.ValueInt)
                {
                    case 4:
                        retVal = "PS62";
                        break;
                    case 5:
                        retVal = "FX80";
                        break;
                    case 3:
                        retVal = "SN";
                        break;
                    case 6:
                        retVal = "CL";
                        break;
                    case 1:
                        retVal = "BR82";
                        break;
                    case 10:
                        retVal = "PS62";
                        break;
                }

            return retVal;
        }
        /// <summary>
        /// This matches GetSensorCharacteristicsDevType except that sensor types 1 and 10 return an
        /// empty string instead of BR82 or PS62. Types 3, 4, 5 and 6 and the "HART" default are
        /// unchanged.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetSensorCharacteristicsDevTypeForEmptyDistance(DtmMethodArgument arg)
        {
            string retVal = "HART";
            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            switch (sensortypeVar.ValueInt)
            {
                case 4:
                    retVal = "PS62";
                    break;
                case 5:
                    retVal = "FX80";
                    break;
                case 3:
                    retVal = "SN";
                    break;
                case 6:
                    retVal = "CL";
                    break;
                case 1:
                    retVal = "";
                    break;
                case 10:
                    retVal = "";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the same device-type string as GetSensorCharacteristicsDevType, prefixed by
        /// channel. Block 1 gets "L-" and every other block number, including 0, gets "R-". For
        /// example, block 2 with sensor type 5 yields "R-FX80".
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetSensorCharacteristicsLRDevType(DtmMethodArgument arg)
        {
            string retVal = "HART";
            // This initial prefix is always replaced by the if/else below.
            string prefix = "L-";
            if (arg.BlockNo == 1)
                prefix = "L-";
            else
                prefix = "R-";

            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            switch (sensortypeVar.ValueInt)
            {
                case 4:
                    retVal = "PS62";
                    break;
                case 5:
                    retVal = "FX80";
                    break;
                case 3:
                    retVal = "SN";
                    break;
                case 6:
                    retVal = "CL";
                    break;
                case 1:
                    retVal = "BR82";
                    break;
                case 10:
                    retVal = "PS62";
                    break;
            }
            retVal = prefix + retVal;

            return retVal;
        }
        /// <summary>
        /// Same as GetSensorCharacteristicsLRDevType, except that "L-" is also used on other blocks
        /// when IsTwoChannelOneSensorApp reports true. For example, block 2 with sensor type 1
        /// yields "L-BR82" in that case and "R-BR82" otherwise.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetSensoRuebDevType(DtmMethodArgument arg)
        {
            string retVal = "HART";
            string prefix = "L-";
            if ((arg.BlockNo == 1) || IsTwoChannelOneSensorApp(arg))
                prefix = "L-";
            else
                prefix = "R-";

            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            switch (sensortypeVar.ValueInt)
            {
                case 4:
                    retVal = "PS62";
                    break;
                case 5:
                    retVal = "FX80";
                    break;
                case 3:
                    retVal = "SN";
                    break;
                case 6:
                    retVal = "CL";
                    break;
                case 1:
                    retVal = "BR82";
                    break;
                case 10:
                    retVal = "PS62";
                    break;
            }
            retVal = prefix + retVal;

            return retVal;
        }
        /// <summary>
        /// Returns true for sensor types 0, 3, 4 and 5, and false for every other type, including
        /// 1, 6 and 10.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool IsDistanceMeasurement(DtmMethodArgument arg)
        {
            bool retVal = false;

            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            switch (sensortypeVar.ValueInt)
            {
                // Type 0 is grouped with the distance types, as its existing note says.
                case 0: // Fehler - shows distance
                    retVal = true;
                    break;
                case 3:
                case 4:
                case 5:
                    retVal = true;
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// String form of IsDistanceMeasurement: "1" for sensor types 0, 3, 4 and 5, otherwise "0".
        /// The two case sets must be kept identical, or the picture and the flag will disagree.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des ausgewählten Sensors")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string IsDistanceMeasurementPicture(DtmMethodArgument arg)
        {
            string retVal = "0";
            InstanceVariable sensortypeVar = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            switch (sensortypeVar.ValueInt)
            {
                case 0: // fehler
                    retVal = "1";
                    break;
                case 3:
                case 4:
                case 5:
                    retVal = "1";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Returns "0" while the argument is in assistant mode and "1" otherwise.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des gewünschten Brunnens für Assistent u. Navigationsbereihc")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string IsAssiActive(DtmMethodArgument arg)
        {
            return arg.AssistantMode ? "0" : "1";
        }
        /// <summary>
        /// GetDisplayView1, GetDisplayView2 and GetDisplayView3 only pass their view number to
        /// GetDisplayView. That view number selects the DisplayView{n}MeasCount and
        /// DisplayView{n}BarGraph variables.
        /// </summary>
        [DtmFunctionAttribute("Anzeige der ausgewählten Anzeige 1")]
        [UsedVariables("DisplayView1MeasCount,DisplayView1BarGraph")]
        [UsedFunctions("")]
        public string GetDisplayView1(DtmMethodArgument arg)
        {
            return GetDisplayView("1", arg);
        }
        [DtmFunctionAttribute("Anzeige der ausgewählten Anzeige 2")]
        [UsedVariables("DisplayView1MeasCount,DisplayView1BarGraph")]
        [UsedFunctions("")]
        public string GetDisplayView2(DtmMethodArgument arg)
        {
            return GetDisplayView("2", arg);
        }
        [DtmFunctionAttribute("Anzeige der ausgewählten Anzeige 3")]
        [UsedVariables("DisplayView1MeasCount,DisplayView1BarGraph")]
        [UsedFunctions("")]
        public string GetDisplayView3(DtmMethodArgument arg)
        {
            return GetDisplayView("3", arg);
        }
        /// <summary>
        /// Builds a display-view code. The first character is "1" for DeviceType 2141 or 2142 and
        /// "3" for any other device type. A measurement count of 1, 2 or 3 is then appended, with a
        /// "g" after a count of 1 when the bar-graph variable is 1. For example, DeviceType 2141
        /// with count 1 and bar graph 1 gives "11g", while another device with count 0 gives just
        /// "3".
        /// </summary>
        [DtmFunctionAttribute("Anzeige der ausgewählten Anzeige")]
        [UsedVariables("DisplayView1MeasCount,DisplayView1BarGraph")]
        [UsedFunctions("")]
        public string GetDisplayView(string viewNo, DtmMethodArgument arg)
        {
            // The initial "31" is always replaced by the device-type switch.
            string retVal = "31";
            string measCountVar = "DisplayView" + viewNo + "MeasCount";
            string barGraphVar = "DisplayView" + viewNo + "BarGraph";
            // DeviceType and both view variables are read without a group or block number, and
            // without a null check.
            int devType = arg.Variables.GetVariable("DeviceType").ValueInt;
        switch (devType)
            {
                case 2141:
                case 2142:
                    retVal = "1";
                    break;
                default:
                    retVal = "3";
                    break;
            }
            switch (arg.Variables.GetVariable(measCountVar).ValueInt)
            {
                case 1:
                    retVal += "1";
                    if (arg.Variables.GetVariable(barGraphVar).ValueInt == 1)
                        retVal += "g";
                    break;
                case 2:
                    retVal += "2";
                    break;
                case 3:
                    retVal += "3";
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// Builds the rows shown to the user before an import, in this order: tag, serial number,
        /// device name, firmware version, and the communication mode on HART channels only. It
        /// returns false, and marks the row as an error, when the device type is not compatible,
        /// the imported firmware is below 11000, or HART import data meets a channel that is not in
        /// HART mode. Tag and serial rows are informational and never affect the result.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            bool isOk = true;
            ArrayList ImportStore = new ArrayList();

            ZalvarenSubDeviceId importSubDeviceId = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId currentSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            ImportCheckItem itemTg = new ImportCheckItem();
            itemTg.Label = arg.Dictionary.Text("3922"); /*Messstellenkennzeichnung*/
            itemTg.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            // In each row, CurrentValue comes from the device's variables and ImportValue from the
            // import data through getImportValue, so they can be compared side by side.
            itemTg.ImportValue = this.getImportValue("DeviceTag", importData, arg);
            ImportStore.Add(itemTg);
            
            ImportCheckItem itemSn = new ImportCheckItem();
            itemSn.Label = arg.Dictionary.Text("1099"); /*Seriennummer*/
            itemSn.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            itemSn.ImportValue = this.getImportValue("Serialnumber", importData, arg);
            ImportStore.Add(itemSn);

            ImportCheckItem itemDn = new ImportCheckItem();
            itemDn.Label = arg.Dictionary.Text("28"); /*Gerät*/
            itemDn.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            itemDn.ImportValue = this.getImportValue("DeviceName", importData, arg);
            itemDn.IsRelevant = true;
            bool deviceTypeIsOk = false;
            // The imported DeviceType string must exactly equal one of the entries from
            // RestoreCompatibleDevTypes. An empty list therefore always makes the device row an
            // error.
            List<string> CompatibleDevTypes = RestoreCompatibleDevTypes(arg);
            string dtyp = importData.GetVariable("DeviceType").ValueStr;
            foreach (string devType in CompatibleDevTypes)
            {
                string DevType = devType;



                    if (DevType == dtyp)
                        deviceTypeIsOk = true;
            }
            if (deviceTypeIsOk == false)
            {
                itemDn.Compatibility = ImportCheckItem.CompatibilityState.error;
                isOk = false;
            }
            ImportStore.Add(itemDn);

            ImportCheckItem itemFwv = new ImportCheckItem();
            itemFwv.Label = arg.Dictionary.Text("2223"); /*Sensoraufbau-Version*/
            DeviceVersionInfo vInfoFwv = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            itemFwv.CurrentValue = vInfoFwv.ToString();
            itemFwv.ImportValue = this.getImportValue("FirmwareVersion", importData, arg);
            itemFwv.IsRelevant = true;
            // The firmware limit is compared on the integer value, and the message quotes it as "<
            // 0.11.0". Import data below the limit is rejected outright.
            if (importData.GetVariable("FirmwareVersion").ValueInt < 11000)
            {
                string hwValue = importData.GetVariable("FirmwareVersion").ValueStr;
                itemFwv.Message = arg.Dictionary.Text("editor_sId_140428_101145", new DeviceVersionInfo(hwValue).ToString(), "< 0.11.0");
                itemFwv.Compatibility = ImportCheckItem.CompatibilityState.error;
                isOk = false;
            }
            else
            {
          
                // A differing firmware only produces a warning, and only when the current
                // FirmwareVersion still has defaultData status. In neither case does it clear
                // isOk.
                if (itemFwv.CurrentValue != itemFwv.ImportValue)
                {
                    if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                    {
                        itemFwv.Message = arg.Dictionary.Text("writer_sId_22");
                        itemFwv.MessageType = (int)ImportCheckItem.CompatibilityState.warning;
                        itemFwv.Compatibility = ImportCheckItem.CompatibilityState.warning;
                    }
                }

            }
            ImportStore.Add(itemFwv);
            /*Kommunikations-Betriebsart*/
            if (IsHartChannel(arg))
            {
                // Wrapping importData in a new DtmMethodArgument lets IsCommunicationHart evaluate
                // the import with the same logic as the current device.
                bool importCommIsHart = IsCommunicationHart(new DtmMethodArgument(importData));
                bool currentCommIsHart = IsCommunicationHart(arg);

                ImportCheckItem item = new ImportCheckItem();
                item.Label = arg.Dictionary.Text("7339");
                item.CurrentValue = currentCommIsHart ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                item.ImportValue = importCommIsHart ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2"); ;
                item.IsRelevant = true;
                // Only a HART import onto a channel not in HART mode is an error. The reverse
                // direction is listed but accepted.
                if (importCommIsHart&&!currentCommIsHart)
                {
                    item.Compatibility = ImportCheckItem.CompatibilityState.error;
                    isOk = false;
                }
                ImportStore.Add(item);
            }
            
            // The caller's array is replaced by a new one sized to the collected rows, in the
            // order they were added.
            result = new ImportCheckItem[ImportStore.Count];
            ImportStore.CopyTo(result);
            return isOk;
        }
        /// <summary>
        /// Applies import data in two phases. First, single variables that pass every filter are
        /// copied over current values. Second, each EB, FB, AB and TB block present in both the
        /// device and the import is rebuilt from its current type and then merged with the imported
        /// block. MB block "1" and LT blocks are merged without being rebuilt. The shown code
        /// always returns true.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            // Versions Check
            int firmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            // Kommunikations HW?
            int comHw = 8;
            if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
                comHw = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;

            ArrayList forceImportVariableIds = new ArrayList();
            ArrayList doNotImportVariableIds = new ArrayList();


            // An imported variable is skipped if any of these hold: it has no parameter
            // definition, no current counterpart, default-data status, or a NotImportable option;
            // it is DeviceTag while ImportTag is off; it fails CheckVersion for the current
            // firmware; or its ID is in doNotImportVariableIds. Read-only parameters are copied
            // only when their ID is in forceImportVariableIds.
            foreach (InstanceVariable var in import.Variables)
            {
                DeviceDescription.Parameter par = arg.ParameterList.Items.GetItemByName(var.ID);
                if (par == null)
                    continue;
                InstanceVariable var2 = arg.Variables.GetVariable(var.ID);
                
                if (var2 == null)
                    continue;
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                    continue;
                if (par.ImportOption == Parameter.ImportableStates.NotImportable)
                    continue;
                // don't import TAG, if options.ImportTag is false
                if (options.ImportTag == false && var.ID == "DeviceTag")
                    continue;

                // Prüfe auf gültigkeit und Status...
                if (!par.CheckVersion(firmwareVersion))
                    continue;
                // Prüfe auf doppelte IDs (Liste der bearbeiteten)...
                if (doNotImportVariableIds.Contains(var2.ID))
                    continue;
                // Read only only use for special cases (eg.: SubdeviceId)
                if ((bool)par.GetPropertyValue("ReadOnly", false))
                {
                    if (!forceImportVariableIds.Contains(var2.ID))
                        continue;
                }
                
                // The value is copied as a string and marked as changed offline. Array variables
                // then also copy their elements through ImportFrom.
                var2.ValueStr = var.ValueStr;
                var2.SetOfflineChanged();


                if (var2 is InstanceVariableArray)
                {
                    // Special Array variable Import ...
                    (var2 as InstanceVariableArray).ImportFrom(var as InstanceVariableArray, true);
                }
            }


            // EB blocks run from 1 to MaxEbCount inclusive, so MaxEbCount 2 visits blocks "1" and
            // "2". The block is rebuilt from the device's own EbType, not the imported one, and
            // the merge must follow CreateBlock so that imported values land in the fresh block.
            // The block is then marked validModified.
            for (int blockNo = 1; blockNo <= (arg.Variables.GetVariable("MaxEbCount").ValueInt); blockNo++)
            {
                string blockType = "EB";
                if (!IsBlockAvailable(arg, blockType, blockNo))
                    continue;
                Block impBlk = import.Groups[blockType].Blocks.GetItemByName(blockNo.ToString());
                if (impBlk == null)
                    continue;
                BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                int ebTypeValue = (arg.Variables.GetVariable("EbType", blockType, blockNo).ValueInt);
                blockBuilder.CreateBlock(blockNo, MetScanPrMethods.GetNewEbBlock(ebTypeValue));
                arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups["EB"].Blocks.GetItemByName(blockNo.ToString()).Variables, true, true, false);

                arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

            }
            // FB blocks follow the same steps. The tag to keep is captured before CreateBlock: the
            // current FbTag, or the imported one when ImportMstTag is set. It is passed to the
            // block definition and written back after the merge, so the merge cannot override the
            // chosen tag.
            for (int blockNo = 1; blockNo <= (arg.Variables.GetVariable("MaxFbCount").ValueInt); blockNo++)
            {
                string blockType = "FB";
                if (!IsBlockAvailable(arg, blockType, blockNo))
                    continue;
                Block impBlk = import.Groups[blockType].Blocks.GetItemByName(blockNo.ToString());
                if (impBlk == null)
                    continue;
                BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                int fbTypeValue = (arg.Variables.GetVariable("FbType", blockType, blockNo).ValueInt);
                string tg = arg.Variables.GetVariable("FbTag", blockType, blockNo).ValueStr;
                if (options.ImportMstTag)
                    tg = impBlk.Variables.GetItemByID("FbTag").ValueStr;

                blockBuilder.CreateBlock(blockNo, MetScanPrMethods.GetNewFbBlock(fbTypeValue, blockNo, tg));
                arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).Variables, true, true, false);
                arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

                arg.Variables.GetVariable("FbTag", blockType, blockNo).ValueStr = tg;
            }

            // For AB blocks, the current AbRelaisModeSel is passed to GetNewAbBlock, or 0 when
            // that variable is absent. The merge passes false as its fourth argument, where the
            // EB, FB, TB, MB and LT merges pass true.
            for (int blockNo = 1; blockNo <= (arg.Variables.GetVariable("MaxAbCount").ValueInt); blockNo++)
            {
                string blockType = "AB";
                if (!IsBlockAvailable(arg, blockType, blockNo))
                    continue;
                Block impBlk = import.Groups[blockType].Blocks.GetItemByName(blockNo.ToString());
                if (impBlk == null)
                    continue;
                BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                int abTypeValue = (arg.Variables.GetVariable("AbType", blockType, blockNo).ValueInt);
                int func = 0;
                if (arg.Variables.GetVariable("AbRelaisModeSel", blockType, blockNo) != null)
                {
                    func = arg.Variables.GetVariable("AbRelaisModeSel", blockType, blockNo).ValueInt;
                }

                blockBuilder.CreateBlock(blockNo, GetNewAbBlock(abTypeValue,func,0,arg.Context));
                arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).Variables, true, false, false);
                arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

            }
            // TB blocks are numbered from 0 to MaxTbCount - 1, unlike the 1-based EB, FB and AB
            // loops. There is no IsBlockAvailable check. Instead, the loop skips when the import
            // has no TB group at all.
            for (int blockNo = 0; blockNo < (arg.Variables.GetVariable("MaxTbCount").ValueInt); blockNo++)
            {
                string blockType = "TB";
                if (import.Groups[blockType] == null)
                    continue;
                Block impBlk = import.Groups[blockType].Blocks.GetItemByName(blockNo.ToString());
                if (impBlk == null)
                    continue;
                BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                blockBuilder.CreateBlock(blockNo, new BlockDefTB("0"));
                arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).Variables, true, true, false);
                arg.Variables.Groups[blockType].Blocks.GetItemByName(blockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
            }


           

            // MB has a single block "1", merged into the existing block without being rebuilt.
            if (import.Groups["MB"] != null)
            {
                Block impBlk = import.Groups["MB"].Blocks.GetItemByName("1");
                if (impBlk != null)
                {
                    arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups["MB"].Blocks.GetItemByName("1").Variables, true, true, false);
                    arg.Variables.Groups["MB"].Blocks.GetItemByName("1").SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }
            // LT blocks are numbered from 128, so MaxLtCount 3 visits 128, 129 and 130. They are
            // merged into the existing blocks without being rebuilt.
            for (int tankNo = 128; tankNo < (128 + arg.Variables.GetVariable("MaxLtCount").ValueInt); tankNo++)
            {
                string blockType = "LT";
                if (import.Groups[blockType] == null)
                    continue;
                Block impBlk = import.Groups[blockType].Blocks.GetItemByName(tankNo.ToString());
                if (impBlk == null)
                    continue;
                
                arg.Variables.MergeParameters(impBlk.Variables, arg.Variables.Groups[blockType].Blocks.GetItemByName(tankNo.ToString()).Variables, true, true, false);
                arg.Variables.Groups[blockType].Blocks.GetItemByName(tankNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

            }
            
            return true;
        }
        /// <summary>
        /// Maps a device status code to a NAMUR class. An empty string and 0 give good, and 29
        /// gives functionCheck. Codes in the three lists give outOfSpecification, failure or
        /// maintenance, and any unlisted code gives good. For example, "34" yields failure, "117"
        /// yields maintenance and "7" yields outOfSpecification. The lists share no code, so the
        /// order of the loops does not change the result.
        /// </summary>
        [DtmFunctionAttribute("Namurstatus aus Status ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public DtmMethodsBase.NamurStatus GetNamurStatusFromState(DtmMethodArgument arg, string statusNo)
        {
            if (statusNo == "") return DtmMethodsBase.NamurStatus.good;
            int[] nonstatusCodes = { 7, 11, 13, 16, 17, 21, 22, 26, 30, 44, 52, 53, 62, 86, 100, 104, 110, 111, 112, 113, 115, 116, 125};
            int[] failureCodes = { 3, 8, 12, 14, 15, 34, 35, 36, 37, 40, 41, 42, 43, 80};
            int[] maintenanceCodes = { 117 };

            // This uses DtmMethodsBase.IntParse rather than int.Parse, and the empty string is
            // handled before it is reached.
            int statusVvo = DtmMethodsBase.IntParse(statusNo);
            if (statusVvo == 0)
                return DtmMethodsBase.NamurStatus.good;

            else if (statusVvo == 29)
                return DtmMethodsBase.NamurStatus.functionCheck;

            for (int i = 0; i < nonstatusCodes.Length; i++)
            {
                if (nonstatusCodes[i] == statusVvo)
                    return DtmMethodsBase.NamurStatus.outOfSpecification;
            }

            for (int i = 0; i < failureCodes.Length; i++)
            {
                if (failureCodes[i] == statusVvo)
                    return DtmMethodsBase.NamurStatus.failure;
            }

            for (int i = 0; i < maintenanceCodes.Length; i++)
            {
                if (maintenanceCodes[i] == statusVvo)
                    return DtmMethodsBase.NamurStatus.maintenance;
            }
           
            return DtmMethodsBase.NamurStatus.good;
        }
        /// <summary>
        /// Turns a NamurStatus value, given as its integer in a string, into a letter: C for
        /// functionCheck, M for maintenance, S for outOfSpecification, F for failure, and "" for
        /// good or any other value. int.Parse throws a FormatException on an empty or non-numeric
        /// string.
        /// </summary>
        [DtmFunctionAttribute("Namur-Status als Zeichen ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetNamurStateAscii(string statusNo)
        {
            string statusText = "";
            int statusVvo = int.Parse(statusNo);

            switch ((DtmMethodsBase.NamurStatus)statusVvo)
            {
                case DtmMethodsBase.NamurStatus.good: statusText = ""; break;
                case DtmMethodsBase.NamurStatus.functionCheck: statusText = "C"; break;
                case DtmMethodsBase.NamurStatus.maintenance: statusText = "M"; break;
                case DtmMethodsBase.NamurStatus.outOfSpecification: statusText = "S"; break;
                case DtmMethodsBase.NamurStatus.failure: statusText = "F"; break;
            }

            return statusText;
        }
        /// <summary>
        /// Maps a NamurStatus integer, given as a string, to a status icon. Good and any unknown
        /// value give unvisible. int.Parse throws here on non-numeric input as well.
        /// </summary>
        [DtmFunctionAttribute("Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public DtmMethodsBase.StatusIconId GetNamurStatusIconFromNamur(DtmMethodArgument arg, string statusNo)
        {
            int statusVvo = int.Parse(statusNo);

            switch ((DtmMethodsBase.NamurStatus)statusVvo)
            {
                case DtmMethodsBase.NamurStatus.good: return DtmMethodsBase.StatusIconId.unvisible;
                case DtmMethodsBase.NamurStatus.functionCheck: return DtmMethodsBase.StatusIconId.temporarilyInvalid;
                case DtmMethodsBase.NamurStatus.maintenance: return DtmMethodsBase.StatusIconId.maintenance;
                case DtmMethodsBase.NamurStatus.outOfSpecification: return DtmMethodsBase.StatusIconId.warning;
                case DtmMethodsBase.NamurStatus.failure: return DtmMethodsBase.StatusIconId.error;
                default: return DtmMethodsBase.StatusIconId.unvisible;
            }
        }

        /// <summary>
        /// Returns the strings "true" or "false" rather than a bool, with "true" only for block
        /// number 3.
        /// </summary>
        [DtmFunctionAttribute("Ist Messstelle 3?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string IsMst3(DtmMethodArgument arg)
        {
            return arg.BlockNo == 3 ? "true" : "false";
        }
        /// <summary>
        /// Looks up the compatible version for a device type and version group. The six listed
        /// device type ids share the Met8xxVersions table, and every other id yields
        /// DeviceVersionInfo(0).
        /// </summary>
        public override DeviceVersionInfo CompatibleVersion(string deviceTypeId, string versionGroup)
        {
            DeviceVersionInfo inf = new DeviceVersionInfo(0);
            switch (deviceTypeId)
            {
                case "162140":
                case "162160":
                case "162340":
                case "162360":
                case "162840":
                case "162860":
                    inf = Met8xxVersions(versionGroup);
                    break;
            }
            return inf;
        }
        /// <summary>
        /// Maps a version group letter to a version number. Groups B, C and D share one value, E, F
        /// and G each have their own, and any unknown group, including an empty string, gives 0.
        /// </summary>
        public DeviceVersionInfo Met8xxVersions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "A":
                    return new DeviceVersionInfo(10000); // 000.010.000  Bereichsübergreifend
                case "B":
                case "C":
                case "D":
                    return new DeviceVersionInfo(1007001);
                case "E":
                    return new DeviceVersionInfo(1012000);
                case "F":
                    return new DeviceVersionInfo(1014000);
                case "G":
                    return new DeviceVersionInfo(1017000);
                default:
                    return new DeviceVersionInfo(0);
            }
        }
    }
}
