namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections.Generic;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
    using System.Collections;


    /// <summary>
    /// Devicefunctionen fürs Envelope Ethernet DTM
    /// </summary>
    public class EthernetFunctions : DtmMethodsBase
    {
        /// <summary>
        /// Empty constructor so the DTM runtime can create this function class without arguments.
        /// </summary>
        public EthernetFunctions() { }

        /// <summary>
        /// Names the compact measured-value display this DTM uses; the returned string has to match
        /// a display defined elsewhere.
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

                // DeviceTag is copied only when the import options ask for the tag, so a device's
                // own tag is kept by default.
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
                // The value is copied as a string and marked as changed offline, so the runtime
                // treats it as an unsaved offline edit.
                importVariable.ValueStr = variable.ValueStr;
                importVariable.SetOfflineChanged();
            }

            // Always returns true, even when nothing was imported.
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
            // The ini file is keyed by the vendor's short name, so every DTM from the same vendor
            // shares one file and is kept apart only by the Ethernet key prefix.
            string vendorName = arg.Context.DtmVendor.ShortName;
            IniFile iniFile = new IniFile(vendorName);
            // Path and name are written only while logging is enabled; the flag is always written,
            // so turning logging off is kept too.
            if (arg.Variables.GetVariable("LogFileEnabled").ValueBool)
            {
                iniFile.WriteIniValue("LogFiles", "EthernetLogfilePath", arg.Variables.GetVariable("LogFilePath").ValueStr);
                iniFile.WriteIniValue("LogFiles", "EthernetLogfileName", arg.Variables.GetVariable("LogFileName").ValueStr);
            }
            iniFile.WriteIniValue("LogFiles", "EthernetLogfile", arg.Variables.GetVariable("LogFileEnabled").ValueStr);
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
            // Reads from the same vendor ini file that PostPageGrundeinstellungen writes to.
            string vendorName = arg.Context.DtmVendor.ShortName;
            IniFile iniFile = new IniFile(vendorName);

            // Ini values are loaded only while both path and name are still defaultData, so values
            // already loaded or entered are not overwritten when the page is opened again.
            if (arg.Variables.GetVariable("LogFilePath").Status == InstanceVariables.InstanceDataStatusTypes.defaultData &&
                arg.Variables.GetVariable("LogFileName").Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
            {
                arg.Variables.GetVariable("LogFilePath").ValueStr = iniFile.GetIniValue("LogFiles", "EthernetLogfilePath");
                arg.Variables.GetVariable("LogFileName").ValueStr = iniFile.GetIniValue("LogFiles", "EthernetLogfileName");
                arg.Variables.GetVariable("LogFileEnabled").ValueStr = iniFile.GetIniValue("LogFiles", "EthernetLogfile");

                // Setting the status to allDataLoaded stops the condition above from loading the ini again in
                // this session.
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

            // The current log path is used as the starting folder of the dialog; the selected
            // folder goes back into LogFilePath.
            string rootPath = arg.Variables.GetVariable("LogFilePath").ValueStr;
            FolderBrowserDialogInfo info = new FolderBrowserDialogInfo("LogFilePath", arg.Dictionary.Text("UserA_sId_151216_141616"), 
                rootPath);

            return info;
        }

    }
}
