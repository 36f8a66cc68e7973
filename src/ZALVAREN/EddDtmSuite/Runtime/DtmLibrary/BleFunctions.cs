namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

    /// <summary>
    /// Devicefunctionen für BLE DTM
    /// </summary>
    public class BleFunctions : DtmMethodsBase
    {
        /// <summary>
        /// Empty constructor so the DTM runtime can create this function class without arguments.
        /// </summary>
        public BleFunctions() { }

        /// <summary>
        /// Uses the same compact display name as the Ethernet DTM.
        /// </summary>
        public override string GetCompactMvDisplayName(DtmContext context)
        {
            return "compactMsValDisplayOnline";
        }

        /// <summary>
        /// Messwerte zur Anzeige an der DTM-Oberfläche
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        public MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // The list is built empty and set to invisible, so this DTM shows no measured values
            // on its surface.
            MvItemInfoList mvList = new MvItemInfoList();

            mvList.Blocks = new MvItemInfoListCollection();
            mvList.Visible = false;

            return mvList;
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersionAscii")]
        [UsedFunctions("")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            // Stays empty when the variable does not exist, shows "---" when it exists but its
            // status is not allDataLoaded, and gives the device value only when it is allDataLoaded.
            string ret = "";
            InstanceVariable variable = arg.Variables.GetVariable("FirmwareVersionAscii");
            if (variable != null)
            {
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) ret = variable.ValueStr;
                else ret = "---";
            }
            return ret;
        }

        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            // Names listed here are still imported even when the parameter is read-only or
            // file-only; at present only DeviceTag is listed.
            ArrayList notOnline = new ArrayList();
            notOnline.Add("DeviceTag");

            foreach (InstanceVariable variable in import.Variables)
            {
                Parameter paraListItem = arg.ParameterList.Items.GetItemByName(variable.ID);
                // Imported variables with no parameter-list entry or no matching runtime variable
                // are skipped without any message.
                if (paraListItem == null) continue;

                InstanceVariable importVariable = arg.Variables.GetVariable(variable.ID);
                if (importVariable == null) continue;

                // DeviceTag is copied only when the import options ask for the tag.
                if (!options.ImportTag && variable.ID == "DeviceTag")
                    continue;

                // Read-only parameters, and parameters that have a FileNo but no TransactionName,
                // are skipped unless named in notOnline.
                if ((bool)paraListItem.GetPropertyValue("ReadOnly", false) || ((string)paraListItem.GetPropertyValue("TransactionName", "") == "" &&
                    paraListItem.PropertyList.GetItemByName("FileNo") != null))
                {
                    if (!notOnline.Contains(importVariable.ID))
                        continue;
                }

                string test = (string)paraListItem.GetPropertyValue("ParameterContext", "");
                // The value is copied as a string and marked as changed offline.
                importVariable.ValueStr = variable.ValueStr;
                importVariable.SetOfflineChanged();
            }

            return true;
        }

        /// <summary>
        /// Ini-Datei wird aktualisiert, wenn im Tab Grundeinstellungen was geändert wurde
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Logfile Einstellungen in IniFile abspeichern")]
        [UsedVariables("LogFilePath,LogFileName,LogFileEnabled,LogFileEnabledFuture")]
        [UsedFunctions("")]
        public bool PostPageGrundeinstellungen(DtmMethodArgument arg)
        {
            // Shares the vendor ini file with the other DTMs; the Ble key prefix keeps these
            // settings apart from the Ethernet ones.
            string vendorName = arg.Context.DtmVendor.ShortName;
            IniFile iniFile = new IniFile(vendorName);
            // Path and name are written only while logging is enabled; the flag is always written,
            // so turning logging off is kept too.
            if (arg.Variables.GetVariable("LogFileEnabled").ValueBool)
            {
                iniFile.WriteIniValue("LogFiles", "BleLogfilePath", arg.Variables.GetVariable("LogFilePath").ValueStr);
                iniFile.WriteIniValue("LogFiles", "BleLogfileName", arg.Variables.GetVariable("LogFileName").ValueStr);
            }
            iniFile.WriteIniValue("LogFiles", "BleLogfile", arg.Variables.GetVariable("LogFileEnabled").ValueStr);
            return true;
        }

        /// <summary>
        /// Einstellungen vom Logfile holen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Logfile Einstellungen aus IniFile verwenden")]
        [UsedVariables("LogFilePath,LogFileName,LogFileEnabled,LogFileEnabledFuture")]
        [UsedFunctions("")]
        public bool PrePageGrundeinstellungen(DtmMethodArgument arg)
        {
            string vendorName = arg.Context.DtmVendor.ShortName;
            IniFile iniFile = new IniFile(vendorName);

            // Ini values are loaded only while both path and name are still defaultData, so values
            // already loaded or entered are kept.
            if (arg.Variables.GetVariable("LogFilePath").Status == InstanceVariables.InstanceDataStatusTypes.defaultData && 
                arg.Variables.GetVariable("LogFileName").Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
            {
                arg.Variables.GetVariable("LogFilePath").ValueStr = iniFile.GetIniValue("LogFiles", "BleLogfilePath");
                arg.Variables.GetVariable("LogFileName").ValueStr = iniFile.GetIniValue("LogFiles", "BleLogfileName");
                arg.Variables.GetVariable("LogFileEnabled").ValueStr = iniFile.GetIniValue("LogFiles", "BleLogfile");

                // Setting the status to allDataLoaded stops the ini from being loaded again in this session.
                arg.Variables.GetVariable("LogFilePath").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable("LogFileName").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable("LogFileEnabled").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            return true;
        }

        /// <summary>
        /// Dateioberfläche zum auswählen eines Dateipfades
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Logfile Einstellungen aus IniFile verwenden")]
        [UsedVariables("LogFilePath,LogFileName,LogFileEnabled,LogFileEnabledFuture")]
        [UsedFunctions("")]
        public FolderBrowserDialogInfo FolderBrowserDialogInfo_SelectLogFilePath(DtmMethodArgument arg)
        {
            // The current log path is used as the starting folder of the dialog.
            string rootPath = arg.Variables.GetVariable("LogFilePath").ValueStr;
            FolderBrowserDialogInfo info = new FolderBrowserDialogInfo("LogFilePath", arg.Dictionary.Text("UserA_sId_151216_141616"),
                rootPath);

            return info;
        }
    }
}
