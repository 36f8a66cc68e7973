/*
 * Checks and applies import data for puls and flex devices, and supplies the unit selection lists
 * and post-edit handlers used for scaling. CheckImportData compares the import set with the
 * current device item by item, and returns false as soon as any item is marked as an error.
 * ImportData, or ImportDataOldStyle for the old-style mode, then filters each imported variable
 * and copies its value into arg.Variables. When the two sub-device identifiers report different
 * platforms, both the check and the import first convert the import set through
 * ImportInstanceDataP2. ScalingUnitsList builds the group-based unit lists; the selection
 * functions, the post-edit defaults and the group back-lookups call it with a group number.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Class for Zalvaren Plattform3 Functions with Puls&Flex commons
    /// </summary>
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Sondentypen (Werte von ProbetypePulsRadar; 3 ist die Trennschichtsonde)
        /// </summary>
        public enum ProbeTypesPulsRadar
        {
            /// <summary>
            /// Compared with ProbetypePulsRadar in both import methods:
            /// Sensorlength_ResetValueBehaelterhoehe is imported only when both the current and the
            /// imported probe type equal this value.
            /// </summary>
            Coaxial1_5m = 4
        }

        #region Import

        /// <summary>
        /// Check radio buttons and rate variables 
        /// </summary>
        [DtmFunction]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalSil,ApprovalWhg")]
        [UsedFunctions("ImportInstanceDataP2,getImportValue")]
        public override Boolean CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            // Set to false by every item that is marked as an error. Warnings and explanations
            // leave it true, so the caller can still list them with a valid result.
            Boolean IsValid = true;
            // Collects the items in the order the user sees them. It is copied into the ref array
            // at the end.
            System.Collections.ArrayList listResult = new System.Collections.ArrayList();
            // Despite its name, this identifier is parsed from the import data. newSubDevice below
            // describes the device that is currently loaded. Every comparison further down uses
            // this pairing.
            ZalvarenSubDeviceId curSubDevice = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);         //Import Device Info
            ZalvarenSubDeviceId newSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);    //Current Device Info

            // The platforms differ, so the import set may need to be mapped to this platform's
            // variables before values are compared.
            if (curSubDevice.Plattform != newSubDevice.Plattform)
            {
                // The conversion is done here only when the current device is a puls device. A
                // flex device on another platform is compared without conversion.
                if (newSubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
                {
                    // The reassignment only affects this method's parameter. All later items read
                    // from the converted set.
                    importData = ImportInstanceDataP2(importData, arg);
                }
            }


            //TAG  -----------------------------------------------------------------------------------
            DtmMethodsBase.ImportCheckItem item = new DtmMethodsBase.ImportCheckItem();
            // The tag item is informational only: it never sets a compatibility state and never
            // affects IsValid.
            item.Label = arg.Dictionary.Text("dev1_sId_235");
            item.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            // getImportValue is also used in the ApprovalSil and ApprovalWhg checks with
            // arg.Variables. Both sides there are formatted the same way before the string
            // comparison.
            item.ImportValue = getImportValue("DeviceTag", importData, arg);
            listResult.Add(item);


            //Serial No ------------------------------------------------------------------------------
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("1099");
            item.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            item.ImportValue = getImportValue("Serialnumber", importData, arg);
            // A serial number mismatch matters only when a backup is being restored. In other
            // modes the two numbers are shown without a compatibility state.
            if (mode == DtmMethodsBase.ImportMode.restoreBackup)
            {
                if (item.CurrentValue != item.ImportValue)
                {
                    // A restored backup from another unit gives a warning, not an error, so
                    // IsValid stays true.
                    item.IsRelevant = true;
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    item.Message = arg.Dictionary.Text("dev2_sId_200811_185355");
                }
            }
            listResult.Add(item);

            //Device type --------------------------------------------------------------------------

            item = new DtmMethodsBase.ImportCheckItem();
            // The device type item shows the device name with the bus type name appended. This
            // makes names from different bus variants distinguishable in the list.
            item.Label = arg.Dictionary.Text("28");

            // The bus type name is appended to the current name unless the name already ends with
            // it or with "SIL". For example, a name that already ends in the bus type name is
            // shown unchanged.
            String curDevName = arg.Variables.GetVariable("DeviceName").ValueStr;
            if (!curDevName.EndsWith(newSubDevice.BusTypeName) && !curDevName.EndsWith("SIL"))
                item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + newSubDevice.BusTypeName;
            else
                item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;

            {
                // For the import side only the bus type suffix is checked, not "SIL". The raw name
                // read here decides the branch, while the shown value comes from getImportValue.
                String impDevName = importData.GetVariable("DeviceName").ValueStr;
                if (!impDevName.EndsWith(curSubDevice.BusTypeName))
                    item.ImportValue = getImportValue("DeviceName", importData, arg) + " " + curSubDevice.BusTypeName;
                else
                    item.ImportValue = getImportValue("DeviceName", importData, arg);
            }
            // Marked relevant before any check. The item is always shown, whether or not an error
            // follows.
            item.IsRelevant = true;
            // For non-flex devices, the last two characters of each DeviceTypeNo must match. For
            // example, "…07" on both sides passes and "…07" against "…08" is an error. Flex
            // devices skip this comparison.
            if (newSubDevice.MeasType != ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // The length guard keeps Substring(Length - 2, 2) from throwing on identifiers
                // shorter than two characters. Such identifiers are treated as incompatible.
                if (curSubDevice.DeviceTypeNo.Length < 2 || newSubDevice.DeviceTypeNo.Length < 2)
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    IsValid = false;
                }
                else if (curSubDevice.DeviceTypeNo.Substring(curSubDevice.DeviceTypeNo.Length - 2, 2)
                    != newSubDevice.DeviceTypeNo.Substring(newSubDevice.DeviceTypeNo.Length - 2, 2))
                {
                    // The trailing two characters differ, so the device types are incompatible and
                    // the import check fails.
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    IsValid = false;
                }
            }
            // Checked independently of the branch above. A puls set against a flex device, or the
            // reverse, is always an error.
            if (curSubDevice.MeasType != newSubDevice.MeasType)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            listResult.Add(item);


            //Firmware Version --------------------------------------------------------------------------

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("2223");
            // The current firmware is formatted through DeviceVersionInfo, so its text can be
            // compared as a string with the value getImportValue produces for the import side.
            DeviceVersionInfo curVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            item.CurrentValue = curVersion.ToString();
            item.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            item.IsRelevant = true;
            // Family names are compared without their last character. For example, "ABC1" and
            // "ABC2" both reduce to "ABC" and pass. The length guard prevents Substring(0, -1) on
            // an empty name, and an empty name counts as an error.
            if (curSubDevice.FamilyName.Length < 1 || newSubDevice.FamilyName.Length < 1)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            else if (curSubDevice.FamilyName.Substring(0, curSubDevice.FamilyName.Length - 1)
                != newSubDevice.FamilyName.Substring(0, newSubDevice.FamilyName.Length - 1))
            {
                // The family names differ apart from their last character, so the firmware is
                // treated as incompatible.
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            else
            {
                // Reached only when the families match. A differing firmware version then produces
                // at most a warning, never an error.
                if (item.CurrentValue != item.ImportValue)
                {
                    // The note is added only when the current firmware value has been read
                    // completely from the device. With data that is not fully loaded, a mismatch
                    // is left without a message.
                    if ((arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                    {
                        item.Message = arg.Dictionary.Text("dev2_sId_22");      //Firmware version is not compatible with current device
                        if (curSubDevice.Plattform != newSubDevice.Plattform)
                        {
                            // When the platforms differ, a second dictionary text is appended on a
                            // new line to the first one.
                            item.Message = item.Message + "\r\n" + arg.Dictionary.Text("dev3_sId_111215_144434");     //Firmware version is ok. You have to select import mode 'rebuild device'
                        }
                        // MessageType 1 together with the warning state presents the item as an
                        // explanation.
                        item.MessageType = 1;       //make it an explanation not a warning
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    }
                }
            }
            // The firmware item is added in every case, including after an error.
            listResult.Add(item);


            //Bustyp ---------------------------------------------------------------------------
            item = new DtmMethodsBase.ImportCheckItem();
            // Current and import values are shown side by side. Any difference in bus type name is
            // an error, and it also suppresses the address items below.
            item.Label = arg.Dictionary.Text("dev1_sId_204");
            item.CurrentValue = newSubDevice.BusTypeName;
            item.ImportValue = curSubDevice.BusTypeName;
            item.IsRelevant = true;
            if (curSubDevice.BusTypeName != newSubDevice.BusTypeName)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            listResult.Add(item);


            //Only if bus type is the same
            if (curSubDevice.BusTypeName == newSubDevice.BusTypeName)
            {
                //Bus address  ---------------------------------------------------------------------------
                if (IsHart(arg))
                {
                    // The HART address item only warns on a difference, because the address of a
                    // cloned or restored device can differ legitimately.
                    item = new DtmMethodsBase.ImportCheckItem();
                    item.Label = arg.Dictionary.Text("40");
                    // If the import set has no HartAddress variable, ImportValue stays unset and
                    // the comparison below reports a difference.
                    item.CurrentValue = arg.Variables.GetVariable("HartAddress").ValueStr;
                    if ((importData.GetVariable("HartAddress") != null))
                        item.ImportValue = importData.GetVariable("HartAddress").ValueStr;
                    item.IsRelevant = true;
                    if (item.CurrentValue != item.ImportValue)
                    {
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    }
                    listResult.Add(item);
                }

                // Only the pb bus type is handled here. Other PA bus types add no address item.
                if (IsPa(arg))
                {
                    //FOUNDATION Fieldbus: Port address may be changeable in device
                    switch (newSubDevice.BusType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // The address item is shown only when the device reports its address
                            // as writable (non-zero). A read-only address could not be changed by
                            // the import anyway.
                            if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt != 0)
                            {
                                item = new DtmMethodsBase.ImportCheckItem();
                                item.Label = arg.Dictionary.Text("40");
                                // When the import set lacks PA_PB_DeviceAddress_Data, ImportValue
                                // stays unset and the item warns.
                                item.CurrentValue = arg.Variables.GetVariable("PA_PB_DeviceAddress_Data").ValueStr;
                                if ((importData.GetVariable("PA_PB_DeviceAddress_Data") != null))
                                    item.ImportValue = importData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr;
                                item.IsRelevant = true;
                                if (item.CurrentValue != item.ImportValue)
                                {
                                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                                }
                                // Added only inside the writability branch, so a device whose
                                // address is not writable produces no address row at all.
                                listResult.Add(item);
                            }
                            break;
                    }
                }




                // Each Modbus address gets its own item, and each depends on its own
                // hardware-valid flag being the string "0".
                if (IsModbus(arg))
                {
                    //MODBUS: Port Address may be changeable in device
                    if (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareModbusAddressValid").ValueStr == "0")
                    {
                        // The label is assigned twice. The second assignment is the one the user
                        // sees.
                        item = new DtmMethodsBase.ImportCheckItem();
                        item.Label = arg.Dictionary.Text("40");
                        item.Label = arg.Dictionary.Text("dev3_sId_110921_155237");
                        // As with the other addresses, a difference here is only a warning and
                        // does not affect IsValid.
                        item.CurrentValue = arg.Variables.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr;
                        if ((importData.GetVariable("ModbusDeviceAddresses_ModbusAddress") != null))
                            item.ImportValue = importData.GetVariable("ModbusDeviceAddresses_ModbusAddress").ValueStr;
                        item.IsRelevant = true;
                        if (item.CurrentValue != item.ImportValue)
                        {
                            item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                        }
                        listResult.Add(item);
                    }

                    if (arg.Variables.GetVariable("ModbusDeviceAddressInfo_HardwareLevelmasterAddressValid").ValueStr == "0")
                    {
                        // The second Modbus address follows the same pattern as the first but has
                        // its own hardware-valid flag, so either item can appear without the
                        // other.
                        item = new DtmMethodsBase.ImportCheckItem();
                        item.Label = arg.Dictionary.Text("dev3_sId_110715_135951");     //Master Address
                        item.CurrentValue = arg.Variables.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr;
                        if ((importData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress") != null))
                            item.ImportValue = importData.GetVariable("ModbusDeviceAddresses_LevelmasterAddress").ValueStr;
                        item.IsRelevant = true;
                        // A differing master address only warns, like the other address items.
                        if (item.CurrentValue != item.ImportValue)
                        {
                            item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                        }
                        listResult.Add(item);
                    }
                }
            }

            //SILIzation --------------------------------------------------------------------

            if (arg.Context.Plattform == "P3" && newSubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // The SIL approval is compared only when the runtime context is "P3" and the
                // current device is flex. Any difference there is an error.
                item = new DtmMethodsBase.ImportCheckItem();
                item.Label = arg.Dictionary.Text("11065");
                // Both sides go through getImportValue, the current side with arg.Variables as its
                // variable set, so they are formatted identically before the string comparison.
                item.CurrentValue = getImportValue("ApprovalSil", arg.Variables, arg);
                item.ImportValue = getImportValue("ApprovalSil", importData, arg);
                item.IsRelevant = true;
                if (item.CurrentValue != item.ImportValue)
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    IsValid = false;
                }
                listResult.Add(item);
            }

            // The WHG approval is checked for every device and platform. A mismatch always fails
            // the check.
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("11066");
            item.CurrentValue = getImportValue("ApprovalWhg", arg.Variables, arg);
            item.ImportValue = getImportValue("ApprovalWhg", importData, arg);
            item.IsRelevant = true;
            if (item.CurrentValue != item.ImportValue)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            listResult.Add(item);


            // The ref array is replaced with a new array sized to the collected items. Whatever
            // array the caller passed in is discarded.
            result = new DtmMethodsBase.ImportCheckItem[listResult.Count];
            listResult.CopyTo(result);
            // True only if no item was marked as an error.
            return IsValid;
        }

        /// <summary>
        /// Import-Daten in die Messelektronik schreiben
        /// </summary>
        /// <param name="import">Importdaten</param>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns></returns>
        [DtmFunction]
        [UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnit,ProbetypePulsRadar,PA_PB_DeviceAddressWritability_Data")]
        [UsedFunctions("ImportDataOldStyle,ImportInstanceDataP2,ImportDeviceUnitCorrection,AddressImportCorrections")]
        public override Boolean ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {

            // The old-style mode is handed over completely to ImportDataOldStyle, which uses its
            // own filters driven by option flags instead of the ImportVariables list.
            if (options.ImportModeSelection == DtmMethodsBase.ImportMode.oldStyle) return ImportDataOldStyle(import, arg, options);

            // The current device's firmware is read once here. Each parameter's CheckVersion uses
            // it to skip variables the loaded firmware does not support.
            int iVers = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            // As in CheckImportData, curSubDevice describes the import data and newSubDevice the
            // current device.
            ZalvarenSubDeviceId curSubDevice = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);         //Import Device Info
            ZalvarenSubDeviceId newSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);  //Current Device Info

            // Here the conversion runs for any platform difference, whatever the measuring type.
            // In CheckImportData it runs only for puls devices.
            if (curSubDevice.Plattform != newSubDevice.Plattform)
            {
                import = ImportInstanceDataP2(import, arg);
            }

            // When DeviceUnit is selected for import, the current set is switched to the imported
            // unit. Otherwise the import set is switched to the current unit. Either way the unit
            // change goes through ChangeVariable before any values are copied.
            if (options.ImportVariables.Contains("DeviceUnit"))
            {
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnit", import.GetVariable("DeviceUnit").ValueStr);
            }
            else
            {
                ImportDeviceUnitCorrection(import, arg, "DeviceUnit", arg.Variables.GetVariable("DeviceUnit").ValueStr);
            }


            // Each imported variable passes a chain of filters. The first filter that matches
            // skips it, and a variable that reaches the end has its value written into
            // arg.Variables.
            foreach (InstanceVariable curVar in import.Variables)
            {
                // Variables without a parameter definition for this device are skipped. They are
                // only reported to the debug output with the category "NotImport".
                Parameter curParameter = arg.ParameterList.Items.GetItemByName(curVar.ID);
                if (curParameter == null)
                {
                    System.Diagnostics.Debug.WriteLine("No Parameter: " + curVar.ID, "NotImport");
                    continue;
                }


                // A variable is imported only if the current device also has it.
                InstanceVariable curVarCurrent = arg.Variables.GetVariable(curVar.ID);
                if (curVarCurrent == null)
                {
                    continue;
                }

                
                // Simulated values are never written to the device.
                if (curVar.Status == InstanceVariables.InstanceDataStatusTypes.SimulationValue) continue;
  
                // Only variables named in options.ImportVariables are imported. Variables missing
                // from that list keep their current value.
                if (!options.ImportVariables.Contains(curVar.ID))
                {
                    continue;
                }

                // Skips parameters that CheckVersion rejects for the firmware version read above.
                if (!curParameter.CheckVersion(iVers))
                {
                    continue;
                }

                //Tube diameter nur rübernehmen, falls im Importfile schon ein Wert eingetragen ist (Bugfix wegen Bug 851)
                if (curVar.ID == "TubeDiameter" && curVar.ValueDbl == 0)
                {
                    // A TubeDiameter of exactly 0 in the import data is not copied, so the current
                    // diameter stays in place.
                    continue;
                }

                // Parameters of class "L" are skipped only when the import value is a partial one.
                // Complete values of this class are imported.
                if ((string)curParameter.GetPropertyValue("ParameterClass", "") == "L")     //All Voltagedisplays
                {
                    if (curVar.Status == InstanceVariables.InstanceDataStatusTypes.PartImportValue)
                    {
                        continue;
                    }
                }


                if (curVar.ID == "Sensorlength_ResetValueBehaelterhoehe")
                {
                    // Both probe types must equal Coaxial1_5m. If either side has another probe
                    // type, the current reset value is kept.
                    if ((arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypesPulsRadar.Coaxial1_5m) ||
                        (import.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypesPulsRadar.Coaxial1_5m))
                    {
                        continue;
                    }
                }

                if (curVar.ID == "FalseEchoCurveBlob")
                {
                    // On SIL devices the false echo curve is never imported, even when it is
                    // selected.
                    if (IsSIL(arg)) //don't import false echo suppression
                    {
                        continue;
                    }
                }

                if (curVar.ID == "PA_PB_DeviceAddress_Data")
                {
                    //Foundation Fieldbus: Port address may be changeable in device
                    switch (newSubDevice.BusType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // On pb devices the address is imported only when the device reports
                            // it as writable (non-zero). This is the same condition
                            // CheckImportData uses to show the address item.
                            if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
                            {
                                continue;
                            }
                            break;
                    }
                }


                if (curVar.ID == "Pin")
                {
                    // When a puls device is cloned, the Pin is not carried over. The comment on
                    // the skip says it must be entered manually.
                    if (IsPuls(arg.Context.DeviceTypeId)
                        && (options.ImportModeSelection == DtmMethodsBase.ImportMode.cloneDevice))
                    {
                        continue;   //Pin must be entered manually on new devices
                    }
                }

                if (IsFlexRevision3(arg))
                {
                    // On flex revision 3 devices these two device-level settings are excluded from
                    // the import.
                    if (curVar.ID == "CommonAdjustment_CommonAdjustment" ||
                        curVar.ID == "CommonScaling_CommonSettings")
                    {
                        continue;   //don't import device level settings available since V3
                    }
                }

                //no or partial import from different measurement principles
                if (curSubDevice.Plattform != newSubDevice.Plattform &&
                    curVar.Status == InstanceVariables.InstanceDataStatusTypes.PartImportValue)
                {
                    // Partial values from a platform with a different measurement principle are
                    // written without being flagged as offline changed.
                    curVarCurrent.ValueStr = curVar.ValueStr;
                }
                else  //import normally
                {
                    // Every other value is copied and then flagged according to its ID.
                    curVarCurrent.ValueStr = curVar.ValueStr;

                    // FalseSignal is written as if it had been read from the device: the modified
                    // state is cleared and the status is set to allDataLoaded.
                    if (curVar.ID == "FalseSignal")
                    {
                        curVarCurrent.ResetModified();
                        curVarCurrent.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    else if (curVar.ID == "HartAddress") //Stack modus Reset
                    {
                        // The new HART address is flagged as changed first, and then
                        // AddressImportCorrections runs on the current variable set, which already
                        // contains that address.
                        curVarCurrent.SetOfflineChanged();
                        AddressImportCorrections(arg.Variables, arg);
                    }
                    else
                    {
                        // Marks the variable as changed offline.
                        curVarCurrent.SetOfflineChanged();
                    }
                }

                // Array variables also take their elements from the imported array through
                // ImportFrom, in addition to the ValueStr assignment above. The cast assumes the
                // imported variable with the same ID is also an array.
                if (curVarCurrent is InstanceVariableArray)
                {
                    (curVarCurrent as InstanceVariableArray).ImportFrom((InstanceVariableArray)curVar, true);
                }
            }

            // Always returns true. Skipped variables are not reported to the caller.
            return true;

        }



        /// <summary>
        /// Import-Daten in die Messelektronik schreiben
        /// </summary>
        /// <param name="import">Importdaten</param>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns></returns>
        [DtmFunction]
        [UsedVariables("FirmwareVersion,SubDeviceType,ProbetypePulsRadar")]
        [UsedFunctions("ImportInstanceDataP2,ImportDeviceUnitCorrection")]
        public Boolean ImportDataOldStyle(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {
            // Firmware version used by CheckVersion below to skip parameters that the loaded
            // firmware does not support.
            int iVers = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            // IDs in this list are imported even when their parameter is read-only or has no
            // transaction name.
            System.Collections.ArrayList specialImpVariables = new System.Collections.ArrayList();

            // Special import: measurement group.
            specialImpVariables.Add("ScalingUnitGroupSel");         //Sonder Import Messgroesse
            specialImpVariables.Add("LinearisationTypeSel");        //Sonderimport Linearisierung
            specialImpVariables.Add("FalseSignal");
            specialImpVariables.Add("FalseSignalSuppression");
            specialImpVariables.Add("FalseEchoCurveBlob");    //Sonder Import False Echo
            specialImpVariables.Add("LinTabX");                     //Sonder Import Linearisierung
            specialImpVariables.Add("LinTabY");                     //Sonder Import Linearisierung
            specialImpVariables.Add("EchoCurve");                   //sonderimport Echokurve
            specialImpVariables.Add("EchoData");                    //sonderimport Echokurve
            specialImpVariables.Add("HartAddress");

            // IDs in this list are never imported, whatever the options say.
            System.Collections.ArrayList impNotVariables = new System.Collections.ArrayList();      //Not to import variables
            impNotVariables.Add("ResetSel");                        //Lacking IDs
            impNotVariables.Add("LoopCurrentMode");


            // curSubDevice is parsed from the import data and newSubDevice from the current
            // device.
            ZalvarenSubDeviceId curSubDevice = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);         //Import Device Info
            ZalvarenSubDeviceId newSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);    //Current Device Info

            // With different platforms the set is only converted. The device unit correction runs
            // only when the platforms match, and then it is applied to the current variables
            // without checking the options.
            if (curSubDevice.Plattform != newSubDevice.Plattform)   //Do different measurement principle import 
            {
                import = ImportInstanceDataP2(import, arg);
            }
            else //Bustype independent Device unit correction
            {
                // The current variable set is switched to the imported DeviceUnit before values
                // are copied.
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnit", import.GetVariable("DeviceUnit").ValueStr);
            }


            // The filter chain works like the one in ImportData, but uses option flags and
            // parameter properties instead of the ImportVariables list.
            foreach (InstanceVariable curVar in import.Variables)
            {
                // Both flags are set again for each variable from its parameter's ParameterClass
                // property.
                bool isLinearizationVar = false;
                bool isSpecialImport = false;

                // Variables without a parameter definition are reported to the debug output and
                // skipped.
                Parameter curParameter = arg.ParameterList.Items.GetItemByName(curVar.ID);

                if (curParameter == null)
                {
                    System.Diagnostics.Debug.WriteLine("No Parameter: " + curVar.ID, "NotImport");
                    continue;
                }


                // A variable is imported only if the current device also has it.
                InstanceVariable curVarCurrent = arg.Variables.GetVariable(curVar.ID);

                if (curVarCurrent == null)
                {
                    continue;
                }

                // In this mode every parameter of class "L" is excluded, whether the import value
                // is complete or partial.
                if ((string)curParameter.GetPropertyValue("ParameterClass", "") == "L")
                    isLinearizationVar = true;

                if (isLinearizationVar)
                {
                    continue;
                }

                // Class "S" parameters are imported only when options.ImportSpecialParameters is
                // set. The check follows a few lines below.
                if ((string)curParameter.GetPropertyValue("ParameterClass", "") == "S")
                {
                    isSpecialImport = true;
                }

                // Simulated values are never copied.
                if (curVar.Status == InstanceVariables.InstanceDataStatusTypes.SimulationValue)
                {
                    continue;
                }

                // The tag, the HART address and the false echo variables each have their own
                // option switch. With the option off, the variable keeps its current value.
                if (!options.ImportTag && curVar.ID == "DeviceTag")
                {
                    continue;
                }

                // The HART address is skipped when options.ImportAddress is not set.
                if (curVar.ID == "HartAddress") if (!options.ImportAddress)
                    {
                        continue;
                    }

                // The four false echo variables are skipped together when options.ImportFalseEcho
                // is not set.
                if (!options.ImportFalseEcho && (curVar.ID == "FalseSignal" || curVar.ID == "FalseSignalSuppression" ||
                                                 curVar.ID == "FalseSignalMemoryEnd" || curVar.ID == "FalseEchoCurveBlob"))
                {
                    continue;
                }

                // Both operands are plain booleans, so the non-short-circuit & gives the same
                // result as &&.
                if (!options.ImportSpecialParameters & isSpecialImport)
                {
                    continue;
                }

                // Skips parameters whose CheckVersion fails for the current firmware.
                if (!curParameter.CheckVersion(iVers))
                {
                    continue; //Firmware is too old
                }
                
                // A TubeDiameter of exactly 0 in the import data leaves the current value in
                // place.
                if (curVar.ID == "TubeDiameter" && curVar.ValueDbl == 0)
                {
                    continue;
                }

                // Drops the IDs listed in impNotVariables.
                if (impNotVariables.Contains(curVarCurrent.ID))
                {
                    continue; //Exclude lacking Variables
                }

                // Parameters that are read-only, or have an empty TransactionName, are imported
                // only if they are listed in specialImpVariables. For example, FalseSignal passes
                // here even if it is read-only.
                if ((Boolean)curParameter.GetPropertyValue("ReadOnly", false) ||
                    ((string)curParameter.GetPropertyValue("TransactionName", "") == ""))
                {
                    // IDs outside specialImpVariables are reported as "No Spec.Imp." to the debug
                    // output and skipped.
                    if (!specialImpVariables.Contains(curVarCurrent.ID))
                    {
                        System.Diagnostics.Debug.WriteLine("No Spec.Imp.: " + curVarCurrent.ID, "NotImport");
                        continue; //No read only Variables
                    }
                }



                // The reset value is imported only when both the current and the imported probe
                // type are Coaxial1_5m.
                if (curVar.ID == "Sensorlength_ResetValueBehaelterhoehe")
                {
                    if ((arg.Variables.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypesPulsRadar.Coaxial1_5m) ||
                        (import.GetVariable("ProbetypePulsRadar").ValueInt != (int)ProbeTypesPulsRadar.Coaxial1_5m))
                    {
                        continue;
                    }
                }

                //no or partial import from different measurement principles
                if (curSubDevice.Plattform != newSubDevice.Plattform && curVar.Status == InstanceVariables.InstanceDataStatusTypes.PartImportValue)
                {
                    // Partial values from another measurement principle are written without
                    // further status changes.
                    curVarCurrent.ValueStr = curVar.ValueStr;
                }
                else  //import normally
                {
                    // Every other value is copied, then flagged according to its ID.
                    curVarCurrent.ValueStr = curVar.ValueStr;

                    // FalseSignal ends up looking freshly read: not modified and allDataLoaded.
                    if (curVar.ID == "FalseSignal")
                    {
                        curVarCurrent.ResetModified();
                        curVarCurrent.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    else if (curVar.ID == "HartAddress") //Stack modus Reset
                    {
                        // In this mode the HART address is not flagged as offline changed. Only
                        // AddressImportCorrections runs on the current variables.
                        AddressImportCorrections(arg.Variables, arg);
                    }
                    else
                    {
                        // Marks the variable as changed offline.
                        curVarCurrent.SetOfflineChanged();
                    }
                }

                // Array variables also take their elements from the imported array through
                // ImportFrom.
                if (curVarCurrent is InstanceVariableArray)
                {
                    (curVarCurrent as InstanceVariableArray).ImportFrom((InstanceVariableArray)curVar, true);
                }
            }

            // Always returns true. Skipped variables are not reported to the caller.
            return true;
        }

        /// <summary>
        /// Converts an import set through ImportInstanceDataP2 and hands the result back through
        /// the ref parameter. After the call, the caller's reference points to the converted set.
        /// </summary>
        [DtmFunction]
        [UsedVariables("")]
        [UsedFunctions("ImportInstanceDataP2")]
        public void PlattformImportCorrections(ref InstanceVariables importData, DtmMethodArgument arg)
        {
            importData = ImportInstanceDataP2(importData, arg);
        }


        /// <summary>
        /// Changes the unit variable inside whichever set is passed in. It wraps that set in a new
        /// argument, keeping the context, dictionary, block number and parameter list, and tags the
        /// call as FromDD before ChangeVariable runs. ImportData uses this to change either the
        /// current variables or the import data.
        /// </summary>
        [DtmFunction]
        [UsedVariables("")]
        [UsedFunctions("ChangeVariable")]
        public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
        {
            // The new argument carries the passed set instead of arg.Variables, so ChangeVariable
            // acts on that set.
            DtmMethodArgument newArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            newArg.Cause = DtmMethodArgument.MethodCause.FromDD;
            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, newArg, arg.ParameterList);
        }


        #endregion

        #region Scaling

        /// <summary>
        ///Gibt den Inhalt der zu dem gespeicherten Messgroessenselektor passende Massselektorliste
        ///Aufruf in den Drop-Up-Funktionen Massselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Massselektorliste</returns>
        [DtmFunction]
        [UsedVariables("ScalingUnitGroupSel")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList,PaOutscaleUnitList")]
        [DDExportableUnitList]
        public SelectionList FlowScaleUnitlist(DtmMethodArgument arg)
        {
            // When the maximal enumeration is requested, the full unit list is returned whatever
            // the selected group is.
            if (arg.GenerateMaxEnumList)
            {
                return AllScalingUnitsSel(arg);
            }
            {
                // HART devices get the list for the stored ScalingUnitGroupSel. Other devices use
                // PaOutscaleUnitList, which does not take the group number.
                if (IsHart(arg))
                {
                    Int32 iMgr = arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt; //Messgroesse
                    return ScalingUnitsList(arg, iMgr);
                }
                else
                {
                    return PaOutscaleUnitList(arg);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt der zu dem gespeicherten Messgroessenselektor passende Massselektorliste
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Massselektorliste</returns>
        [DtmFunction]
        [UsedVariables("ScalingUnitGroupSel")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
        [DDExportableUnitList]
        public override SelectionList ScalingUnitSel(DtmMethodArgument arg)
        {
            // Same as FlowScaleUnitlist but without a bus-type split: outside the maximal
            // enumeration, the list always depends on ScalingUnitGroupSel.
            if (arg.GenerateMaxEnumList)
            {
                return AllScalingUnitsSel(arg);
            }
            else
            {
                Int32 iMgr = arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt; //Messgroesse
                return ScalingUnitsList(arg, iMgr);
            }
        }





        /// <summary>
        /// Messgrößen der Einheitenauswahl (Gruppennummer wie in ScalingUnitsList der übrigen P3-Geräte)
        /// </summary>
        public enum ScalingUnitTypes
        {
            /// <summary>
            /// These values are the group numbers stored in the *ScalingUnitGroupSel variables and
            /// passed to ScalingUnitsList as messgroesse.
            /// </summary>
            Distance = 0,
            Velocity = 1,
            Volumeflow = 2,
            Mass = 3,
            Temperature = 4,
            Pressure = 5
        }

        /// <summary>
        /// Gibt die Messgroesssen-Auswahlliste für Mengenwert, Ausgang und Linearisierung zurueck
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <param name="messgroesse">Messgroesse</param>
        /// <returns>Massselektorliste</returns>
        [DtmFunction]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            // The list is built from HART unit codes. Each item's value is the converted unit code
            // and its text is the unit name from the HART table.
            SelectionList Result = new SelectionList();
            // A group number not matched by the switch below keeps this single code 0, which then
            // goes through the same filter and mapping as the others.
            int[] HartUnits = new[] { 0 };

            ZalvarenSubDeviceId device = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            //Masseinheiten
            switch (messgroesse)
            {
                // The order of each code array is the order shown in the drop-down. The first
                // entry that remains after filtering becomes the default unit in the post-edit
                // handlers.
                case (int)ScalingUnitTypes.Distance: //Distanz
                    HartUnits = new[] { 251, 39, 57 };
                    break;

                case (int)ScalingUnitTypes.Velocity: //Geschwindigkeit
                    HartUnits = new[] { 61, 62, 63, 60, 64, 65 };
                    break;

                case (int)ScalingUnitTypes.Volumeflow: //Durchfluss
                    HartUnits = new[] { 41, 236, 43, 113, 40, 112, 46 };
                    break;

                case (int)ScalingUnitTypes.Mass: //Gewicht
                    HartUnits = new[] { 49, 48, 45, 47, 44 };
                    break;

                case (int)ScalingUnitTypes.Temperature: //Temperatur
                    HartUnits = new[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;

                case (int)ScalingUnitTypes.Pressure: //Druck
                    // The same pattern applies to the other groups: the array holds HART unit
                    // codes for that group, in display order.
                    HartUnits = new[] { 24, 17, 138, 25, 73, 28, 131, 19, 29, 80, 81, 82, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31
    };
                    break;

            }// end switch


            //Apply siStack Filter:
            HartUnits = CheckSiLimited(HartUnits, arg);


            // The HART table is used only for the display text. The item value comes from
            // GetUnitCodeFromHart with the runtime context.
            UnitList list = new UnitList(UnitList.Table.HART);

            // Produces one list item per remaining code, in array order.
            for (int i = 0; i < HartUnits.Length; i++)
            {
                Result.Items.Add(new SelctionListItem((UnitList.GetUnitCodeFromHart(HartUnits[i], arg.Context)).ToString(), list.Unit(HartUnits[i])));
                }
            return Result;
            }



        /// <summary>
        ///Post-editat die zum Parameter ScalingUnitGroupSel passenden Mengenselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargument</param>
        [DtmFunction]
        [UsedVariables("ScalingUnitGroupSel,ScalingUnitSel")]
        [UsedFunctions("IsPuls,ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // Only puls devices reset the unit when the group changes. On other devices
            // ScalingUnitSel keeps its value.
            if (IsPuls(arg.Context.DeviceTypeId))    //Only for PULS Version
            {
                //set default unit
                SelectionList selList = ScalingUnitsList(arg, arg.Variables.GetVariable("ScalingUnitGroupSel").ValueInt);
                // Takes the first unit of the new group as the default and flags it as offline
                // changed. This assumes the filtered list has at least one entry.
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = selList.Items[0].NumValue;
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
        }

        /// <summary>
        ///Post-editat die zum Parameter Interface_ScalingUnitGroupSel passenden Mengenselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargument</param>
        [DtmFunction]
        [UsedVariables("Interface_ScalingUnitGroupSel,Interface_Scaling_ScalingUnit")]
        [UsedFunctions("IsFlex,ScalingUnitsList")]
        public void PostEditScalingUnitGroup_Interface(DtmMethodArgument arg)
        {
            // The same default reset for the interface scaling, applied only to flex devices.
            if (IsFlex(arg.Context.DeviceTypeId))    //Only for FLEX Version
            {
                //set default unit
                SelectionList selList = ScalingUnitsList(arg, arg.Variables.GetVariable("Interface_ScalingUnitGroupSel").ValueInt);
                // The first unit of the newly selected interface group becomes the unit and is
                // flagged as offline changed.
                arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt = selList.Items[0].NumValue;
                arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").SetOfflineChanged();
            }
        }

        /// <summary>
        ///Post-editat die zum Parameter Level_ScalingUnitGroupSel passenden Mengenselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargument</param>
        [DtmFunction]
        [UsedVariables("Level_ScalingUnitGroupSel,Level_Scaling_ScalingUnit")]
        [UsedFunctions("IsFlex,ScalingUnitsList")]
        public void PostEditScalingUnitGroup_Level(DtmMethodArgument arg)
        {
            // The same default reset for the level scaling, applied only to flex devices.
            if (IsFlex(arg.Context.DeviceTypeId))    //Only for FLEX Version
            {
                //set default unit
                SelectionList selList = ScalingUnitsList(arg, arg.Variables.GetVariable("Level_ScalingUnitGroupSel").ValueInt);
                // The first unit of the newly selected level group becomes the unit and is flagged
                // as offline changed.
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt = selList.Items[0].NumValue;
                arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineChanged();
            }
        }




        /// <summary>
        /// Post-Edit der Einheit des Ausgangswertes
        /// bei aenderung der Einheit werden die anderen Werte umgerechnet
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        [DtmFunction("Umrechnung der Min.- Max")]
        [UsedVariables("FlowScaleMax,FlowScaleMin,FlowScaleUnit,")]
        [UsedFunctions("")]
        public void PostEditFlowScaleUnit(DtmMethodArgument arg)
        {

            // Converts the scale limits from the previous unit into the new one, so the limits
            // describe the same physical range after the unit change.
            double dFlowMax = arg.Variables.GetVariable("FlowScaleMax").ValueDbl;
            double dFlowMin = arg.Variables.GetVariable("FlowScaleMin").ValueDbl;

            int iFlowUnit = arg.Variables.GetVariable("FlowScaleUnit").ValueInt;
            // The unit before the edit comes from PostEditOldValue. Int32.Parse throws if that
            // text is not an integer.
            int iPreFlowUnit = Int32.Parse(arg.PostEditOldValue);

            // The conversion table is chosen by the device type data, not fixed to HART.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Both limits are converted from the old unit code to the new one with the same table.
            // Only the values are written back; no status flag is changed here.
            dFlowMax = unitList.ConvertUnit(dFlowMax, iPreFlowUnit, iFlowUnit);
            dFlowMin = unitList.ConvertUnit(dFlowMin, iPreFlowUnit, iFlowUnit);

            arg.Variables.GetVariable("FlowScaleMax").ValueDbl = dFlowMax;
            arg.Variables.GetVariable("FlowScaleMin").ValueDbl = dFlowMin;

        }



        /// <summary>
        ///Gibt den Inhalt der zu dem gespeicherten Messgroessenselektor passende Massselektorliste
        ///Aufruf in den Drop-Up-Funktionen Massselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Massselektorliste</returns>
        [DtmFunction]
        [UsedVariables("Level_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public SelectionList ScalingUnitSel_Level(DtmMethodArgument arg)
        {
            // Builds the unit list for the group stored in Level_ScalingUnitGroupSel.
            int messgroesse = arg.Variables.GetVariable("Level_ScalingUnitGroupSel").ValueInt; //Messgroesse
            return ScalingUnitsList(arg, messgroesse);
        }



        /// <summary>
        ///Gibt den Inhalt der zu dem gespeicherten Messgroessenselektor passende Massselektorliste
        ///Aufruf in den Drop-Up-Funktionen Massselektor
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Massselektorliste</returns>
        [DtmFunction]
        [UsedVariables("Interface_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public SelectionList ScalingUnitSel_Interface(DtmMethodArgument arg)
        {
            // Builds the unit list for the group stored in Interface_ScalingUnitGroupSel.
            int messgroesse = arg.Variables.GetVariable("Interface_ScalingUnitGroupSel").ValueInt; //Messgroesse
            return ScalingUnitsList(arg, messgroesse);
        }




        /// <summary>
        ///Setzt die Messgroessen-Auswahl in Abhängigkeit der vom Sensor gelesenen Masseinheit
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Funktion durchgelaufen</returns>
        [DtmFunction]
        [UsedVariables("Level_Scaling_ScalingUnit,Level_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public override Boolean SetScalingUnitGroupSel_Level(DtmMethodArgument arg)
        {
            // Works out the level measurement group from the unit already stored for the level
            // scaling. This is the reverse lookup of ScalingUnitsList.
            int preValue = 0;
            int iMessgrp = 0;
            SelectionList scaleUnitList = new SelectionList();

            preValue = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt; //aktuelle Einheitwert

            // Groups 0 to 9 are scanned. iMessgrp is overwritten on every match, so if a unit code
            // appears in several groups, the highest matching group wins. With no match the group
            // stays 0.
            for (int i = 0; i < 10; i++)
            {
                scaleUnitList = ScalingUnitsList(arg, i); //List of units for specific measurement group
                for (int z = 0; z < scaleUnitList.Items.Count; z++)
                {
                    // Compares the stored unit with each item's numeric value, which is the
                    // converted unit code produced by ScalingUnitsList.
                    if (preValue == scaleUnitList.Items[z].NumValue) iMessgrp = i;
                }
            }


            //Variable setzen ohne das Modified-Flag zu setzen
            InstanceVariable var = arg.Variables.GetVariable("Level_ScalingUnitGroupSel");
            // The group is written as if it had been read from the device: status allDataLoaded
            // and Modified cleared, so the lookup does not count as a user change.
            var.ValueInt = iMessgrp;
            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            var.Modified = 0;
            return true;
        }






        /// <summary>
        ///Setzt die Messgroessen-Auswahl in Abhängigkeit der vom Sensor gelesenen Masseinheit
        /// </summary>
        /// <param name="arg">DTM-Funktionsargumente</param>
        /// <returns>Funktion durchgelaufen</returns>
        [DtmFunction]
        [UsedVariables("Interface_Scaling_ScalingUnit,Interface_ScalingUnitGroupSel")]
        [UsedFunctions("ScalingUnitsList")]
        public override Boolean SetScalingUnitGroupSel_Interface(DtmMethodArgument arg)
            {
            // Interface counterpart of the level lookup: derives the group from the stored
            // interface unit.
            int preValue = 0;
            int iMessgrp = 0;
            SelectionList scaleUnitList = new SelectionList();

            preValue = arg.Variables.GetVariable("Interface_Scaling_ScalingUnit").ValueInt; //aktuelle Einheitwert

            // Scans groups 0 to 9. The last group containing the unit wins, and 0 is used when no
            // group contains it.
            for (int i = 0; i < 10; i++)
            {
                scaleUnitList = ScalingUnitsList(arg, i); //List of units for specific measurement group
                for (int z = 0; z < scaleUnitList.Items.Count; z++)
                {
                    // Compares the stored unit with each item's converted unit code.
                    if (preValue == scaleUnitList.Items[z].NumValue) iMessgrp = i;
                }
            }

            //Variable setzen ohne das Modified-Flag zu setzen
            InstanceVariable var = arg.Variables.GetVariable("Interface_ScalingUnitGroupSel");
            // The group is stored without a modification mark: status allDataLoaded and Modified
            // 0.
            var.ValueInt = iMessgrp;
            var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            var.Modified = 0;
            return true;
            }


        /// <summary>
        /// Gets parent voltage to add to echocurve signal voltage for graphical echo curve display depending on DD layout and device status flags
        /// </summary>
        /// <param name="arg">DTM function arguments</param>
        /// <returns>DTM Variable Content</returns>
        [DtmFunction("Spannungs-Offset für die Echokurve")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string FlexVoltageOffset(DtmMethodArgument arg)
        {
            // This override always returns the string "0", so no offset is added for the echo
            // curve display.
            string result = "0";
            return result;
        }
        #endregion



    }

}
