/*
 * Adapts the shared MetScanPrMethods behaviour to Modbus devices by overriding page layouts,
 * selection lists, texts and the import path. The diagnostic and measured-value methods build
 * MvItemInfoList trees of blocks and items, and the selection lists map stored integer codes to
 * shown labels. Import runs in two steps. CheckImportData compares identity, firmware, hardware
 * and, for two device types, SIL and HART settings, and fills a result array of rows flagged as
 * warning or error. ImportData then copies the imported variables that pass a series of filters
 * into the current variables and marks them as offline changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class ModbusFunctions : ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods
    {
        // Enum für die Wahl der Eingabeart der Endwerte
        public enum InputEbSelection
        {
            /// <summary>
            /// The values are not in declaration order: LinPercent is 1 and Percent is 2, so casts
            /// from stored integers depend on these explicit numbers.
            /// </summary>
            Percent = 2,
            LinPercent = 1,
            Physical = 3,
            Scaled = 4
        }

        public ModbusFunctions()
        {
        }

        public override bool ConfigPageVisible(ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
        {
            // Always false, so the configuration page is hidden in every context.
            return false;
        }

        // Status-Page Listen-Variable Eb
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // Comma-separated names of the two change-counter variables, with no spaces between
            // them.
            return "ChangeCounterEb,ChangeCounterSb";
        }

        [DtmFunctionAttribute("Parametername für Modbus Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameModbusAddress()
        {
            return "ModbusAddress";
        }

        [DtmFunctionAttribute("Parametername für Levelmaster Adresse")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameLevelmasterAddress()
        {
            return "LevelmasterAddress";
        }

        [DtmFunctionAttribute("Liste der Diagnosewerte die auf der Diagnode-Page angezeigt werden (momentan nur für MET gültig!)")]
        [UsedVariables("")]
        public override MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
        {
            MetScanPrMethods met = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            MvItemInfoList list = new MvItemInfoList();
            list.Blocks = new MvItemInfoListCollection();
            list.DiagLogFiles = false;                      // no LOG files
            list.DiagStatistics = false;                    // no Device statistics default device

            MvItemInfoList blockDeviceStatus = new MvItemInfoList();
            blockDeviceStatus = new MvItemInfoList();
            // The name uses XPath predicate form and selects the DynVal element whose name
            // attribute is DeviceState.
            blockDeviceStatus.Name = @"DynVal[@name=""DeviceState""]";
            blockDeviceStatus.Label = arg.Dictionary.Text("3606");       //device state
            blockDeviceStatus.ContentType = "DeviceStatus";
            list.Blocks.Add(blockDeviceStatus);

            // The device-state block holds three items: the status itself and two plain variables,
            // serial number and firmware version, each labelled through the dictionary.
            MvItemInfo infoDeviceStatus = new MvItemInfo(@"DynVal[@name=""DeviceState""]", arg.Dictionary.Text("3606"));
            infoDeviceStatus.ContentType = "Status";
            blockDeviceStatus.Items.Add(infoDeviceStatus);

            infoDeviceStatus = new MvItemInfo(@"Serialnumber", arg.Dictionary.Text("1099"));
            infoDeviceStatus.ContentType = "Variable";
            blockDeviceStatus.Items.Add(infoDeviceStatus);

            infoDeviceStatus = new MvItemInfo(@"FirmwareVersion", arg.Dictionary.Text("2223"));
            infoDeviceStatus.ContentType = "Variable";
            blockDeviceStatus.Items.Add(infoDeviceStatus);

            // The two statistics blocks get no items; only their Name and ContentType describe
            // what they show.
            MvItemInfoList blockModbusStatistics = new MvItemInfoList();
            blockModbusStatistics.Name = "ModbusStatistics";
            blockModbusStatistics.Label = arg.Dictionary.Text("editorA_sId_904");
            blockModbusStatistics.ContentType = "ModbusStatistics";
            list.Blocks.Add(blockModbusStatistics);

            MvItemInfoList blockModbusStatisticsSens = new MvItemInfoList();
            blockModbusStatisticsSens.Name = "ModbusSensorStatistics";
            blockModbusStatisticsSens.Label = arg.Dictionary.Text("editorD_sId_4x");
            blockModbusStatisticsSens.ContentType = "ModbusSensorStatistics";
            list.Blocks.Add(blockModbusStatisticsSens);

            return list;
        }

        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        /////////////////////////////////////////////////////////////////////////

        [DtmFunctionAttribute("Liste der Messwerte die auf der Messwert-Page angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
        {
            MetScanPrMethods met = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            MvItemInfoList list = new MvItemInfoList();
            list.Blocks = new MvItemInfoListCollection();

            MvItemInfoList block = new MvItemInfoList();
            // One block each for PV, SV, TV and QV, all with ContentType Modbus and no items; the
            // labels are fixed text, not dictionary entries.
            block.Name = @"DynVal[@name=""PV""]";
            block.Label = @"PV";
            block.ContentType = @"Modbus";
            list.Blocks.Add(block);

            block = new MvItemInfoList();
            block.Name = @"DynVal[@name=""SV""]";
            block.Label = @"SV";
            block.ContentType = @"Modbus";
            list.Blocks.Add(block);

            block = new MvItemInfoList();
            block.Name = @"DynVal[@name=""TV""]";
            block.Label = @"TV";
            block.ContentType = @"Modbus";
            list.Blocks.Add(block);

            block = new MvItemInfoList();
            block.Name = @"DynVal[@name=""QV""]";
            block.Label = @"QV";
            block.ContentType = @"Modbus";
            list.Blocks.Add(block);

            return list;
        }

        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        public MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            // Unlike MeasValuePageList, this returns a flat Items list with no Blocks collection
            // and names the four values directly.
            MvItemInfoList list = new MvItemInfoList();

            MvItemInfo info = new MvItemInfo(@"PV", "PV");
            list.Items.Add(info);
            info = new MvItemInfo(@"SV", "SV");
            list.Items.Add(info);
            info = new MvItemInfo(@"TV", "TV");
            list.Items.Add(info);
            info = new MvItemInfo(@"QV", "QV");
            list.Items.Add(info);

            return list;
        }

        [DtmFunctionAttribute("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            // Delegates so that the measured-value list and the window list always contain the
            // same four entries.
            return MeasValueWindowList(arg);
        }

        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            // No trend is offered, whatever subDeviceTypeId is passed.
            return false;
        }

        public override string GetCompactMvDisplayName(ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
        {
            return "";
        }

        /////////////////////////////////////////////////////////////////////////

        // ResetSel Frage
        public override string ResetQuestionText(string resetInfo, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary, ZALVAREN.EddDtmSuite.Runtime.DtmContext context)
        {
            // resetInfo must be well-formed XML, because LoadXml throws otherwise.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resetInfo);
            // The root element's id attribute selects the text. GetAttribute returns an empty
            // string when the attribute is absent, so a missing or non-numeric id makes int.Parse
            // throw.
            int resetId = int.Parse(doc.DocumentElement.GetAttribute("id"));

            string retText = "";
            switch (resetId)
            {
                case 1:
                    // For reset id 1 the parent bus type decides: the exact string MODBUS_SL picks
                    // one text and any other bus type picks the other.
                    string busType = context.BusTypeParent;
                    if (busType == "MODBUS_SL")
                        retText = dictionary.Text("editorA_sId_120302_141643");
                    else
                        retText = dictionary.Text("editorA_sId_120531_095622");
                    break;
                case 6:
                    retText = dictionary.Text("180");
                    break;
            }

            // Ids other than 1 and 6 fall through the switch and return an empty string.
            return retText;

        }

        /////////////////////////////////////////////////////////////////////////

        // Script-Funktionen
        [DtmFunctionAttribute("")]
        [UsedVariables("ScalingFormat")]
        [UsedFunctions("")]
        public bool InterfacePreChangeCheck(DtmMethodArgument arg)
        {

            // Asks a yes/no question and returns true only when the answer is Yes; any other
            // result returns false.
            ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoDialogResult res = arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("editorA_sId_120302_142003"), ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoMessageBoxButtons.YesNo);
            if (res == ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoDialogResult.Yes)
                return true;
            return false;
        }

        [DtmFunctionAttribute("Erzeugt formatierte Firmware-Version")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            string text = "";
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable version = arg.Variables.GetVariable("FirmwareVersion");
            // There are three outcomes: an empty string when the variable does not exist, "---"
            // when it is not fully loaded, and otherwise the text formatted by DeviceVersionInfo.
            if (version != null)
            {
                if (version.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    DeviceVersionInfo ivi = new DeviceVersionInfo(version.ValueStr, false, true);
                    text = ivi.ToString();
                }
                else
                    text = "---";
            }
            return text;
        }

        /////////////////////////////////////////////////////////////////////////
        // Script-Funktionen


        [DtmFunctionAttribute("Auswahlliste die möglichen Registerbereiche")]
        [UsedVariables("")]
        [DDExportableList]

        public SelectionList RegisterRangeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Keys are the strings "0" to "2"; the labels are fixed English names, not dictionary
            // texts.
            list.Items.Add(new SelctionListItem(0.ToString(), "Coils"));
            list.Items.Add(new SelctionListItem(1.ToString(), "Input Registers"));
            list.Items.Add(new SelctionListItem(2.ToString(), "Holding Registers"));

            return list;
        }


        /////////////////////////////////////////////////////////////////////////

        [DtmFunctionAttribute("Rs232StoppBits")]
        [UsedVariables("")]
        public override SelectionList Rs232StoppBitsList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // The keys are integer codes, not the shown number: "1" is stored as 0 and "2" as 2.
            list.Items.Add(new SelctionListItem(0, "1"));
            list.Items.Add(new SelctionListItem(2, "2"));

            return list;
        }

        /////////////////////////////////////////////////////////////////////////

        [DtmFunctionAttribute("Rs232Baudrate")]
        [UsedVariables("")]
        public override SelectionList Rs232BaudrateList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();


            // The shown baud rate is only text and the stored key is a separate code, e.g. 9600 is
            // stored as 15 and 19200 as 16, so the keys are not contiguous.
            list.Items.Add(new SelctionListItem(9, "1200"));
            list.Items.Add(new SelctionListItem(12, "2400"));
            list.Items.Add(new SelctionListItem(13, "4800"));
            list.Items.Add(new SelctionListItem(15, "9600"));
            list.Items.Add(new SelctionListItem(16, "19200"));
            list.Items.Add(new SelctionListItem(17, "38400"));
            list.Items.Add(new SelctionListItem(21, "57600"));

            return list;
        }

        /////////////////////////////////////////////////////////////////////////

        [DtmFunctionAttribute("Byte-Reihenfolge Big Endian (ABCD), Middle Endian(CDAB or BADC), Little Endian(DCBA)")]
        [UsedVariables("")]
        public SelectionList FloatingPointFormatList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();


            // Keys run from "0" to "3"; only key 1 has a literal label, CDAB, and the other three
            // come from the dictionary.
            list.Items.Add(new SelctionListItem(0.ToString(), arg.Dictionary.Text("editorA_sId_110927_151942")));
            list.Items.Add(new SelctionListItem(1.ToString(), "CDAB"));
            list.Items.Add(new SelctionListItem(2.ToString(), arg.Dictionary.Text("editorA_sId_110927_152025")));
            list.Items.Add(new SelctionListItem(3.ToString(), arg.Dictionary.Text("editorA_sId_110927_152212")));

            return list;
        }

        /////////////////////////////////////////////////////////////////////////

        [DtmFunctionAttribute("Levelmaster: Anzahl Messwerte")]
        [UsedVariables("")]
        public SelectionList LevelMasterValuesList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Keys "1" and "2" equal the count that starts each label; the rest of each label
            // comes from the dictionary.
            list.Items.Add(new SelctionListItem(1.ToString(), "1 " + arg.Dictionary.Text("38")));
            list.Items.Add(new SelctionListItem(2.ToString(), "2 " + arg.Dictionary.Text("2001")));

            return list;
        }

        /////////////////////////////////////////////////////////////////////////
        // Script-Funktionen
        public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            bool retVal = true;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Both sub-device IDs are parsed from their SubDeviceType strings, and their
            // DeviceTypeNo and MeasType drive the error checks below.
            ZalvarenSubDeviceId importSubDeviceId = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId thisSubDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // The tag and serial number rows are informational, since neither Compatibility nor
            // IsRelevant is set on them.
            DtmMethodsBase.ImportCheckItem importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("3922");    //Messstellen-Tag
            importCheckItem.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            importCheckItem.ImportValue = getImportValue("DeviceTag", importData, arg);
            list.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("1099");    //Seriennummer
            importCheckItem.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            importCheckItem.ImportValue = getImportValue("Serialnumber", importData, arg);
            list.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("28");    //Device name
            importCheckItem.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            importCheckItem.ImportValue = getImportValue("DeviceName", importData, arg);
            importCheckItem.IsRelevant = true;
            // A different device type number marks the device-name row as an error and fails the
            // whole check.
            if (importSubDeviceId.DeviceTypeNo != thisSubDeviceId.DeviceTypeNo)
            {
                importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                retVal = false;
            }
            list.Add(importCheckItem);

            importCheckItem = new DtmMethodsBase.ImportCheckItem();
            importCheckItem.Label = arg.Dictionary.Text("2223");    //Firmware-Version
            DeviceVersionInfo devInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            importCheckItem.CurrentValue = devInfo.ToString();
            importCheckItem.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            importCheckItem.IsRelevant = true;
            // Both sides are compared as text: the current value is formatted through
            // DeviceVersionInfo and the import value comes from getImportValue. A difference only
            // warns, and a current FirmwareVersion that is not fully loaded leaves it unflagged.
            if (importCheckItem.CurrentValue != importCheckItem.ImportValue)
            {
                // If Firmware differ and No File Offline data (but Online data) than warning
                if (arg.Variables.GetVariable("FirmwareVersion").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    importCheckItem.Message = arg.Dictionary.Text("editorE_sId_22");
                    importCheckItem.MessageType = 1;
                    importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                }
            }
            list.Add(importCheckItem);

            // The hardware check runs only when the import comes from a Met6xx, and then the
            // current device must be a Met6xx too.
            if (importSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
            {
                if (thisSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                {
                    // A stored 0 is replaced by 8 in both the current and the imported variables
                    // before the comparison, so this check writes into both variable sets.
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                        arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt = 8;

                    if (importData.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                        importData.GetVariable("CommunicationHardwareSel").ValueInt = 8;

                    importCheckItem = new DtmMethodsBase.ImportCheckItem();
                    importCheckItem.Label = arg.Dictionary.Text("31060");    //Selected hardware
                    importCheckItem.ImportValue = getImportValue("CommunicationHardwareSel", importData, arg);
                    importCheckItem.CurrentValue = getImportValue("CommunicationHardwareSel", arg.Variables, arg);
                    importCheckItem.IsRelevant = true;
                    list.Add(importCheckItem);

                    // After that substitution, differing hardware selections mark the hardware row
                    // as an error.
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt != importData.GetVariable("CommunicationHardwareSel").ValueInt)
                    {
                        importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                        retVal = false;
                    }
                }
                else
                {
                    // No hardware row exists on this path, so the error is set on the firmware row
                    // built just above.
                    importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    retVal = false;
                }
            }

            // The SIL and HART rows are added only for these two device type IDs.
            if ((arg.Context.DeviceTypeId == "160391") || (arg.Context.DeviceTypeId == "161391"))
            {
                // SIL use
                importCheckItem = new DtmMethodsBase.ImportCheckItem();
                importCheckItem.Label = arg.Dictionary.Text("31376");    //SIL use
                importCheckItem.CurrentValue = DocumentationUtil.FormattedVariableValue("ApprovalSil", arg);
                importCheckItem.ImportValue = getImportValue("ApprovalSil", importData, arg);
                importCheckItem.IsRelevant = true;
                // The SIL row compares formatted texts and fails on any difference.
                if (importCheckItem.CurrentValue != importCheckItem.ImportValue)
                {
                    importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    retVal = false;
                }
                list.Add(importCheckItem);

                // Inter-/ Extern-Modul
                bool importIsHart = IsCommunicationHart(new DtmMethodArgument(importData));
                bool currentIsHart = IsCommunicationHart(arg);
                importCheckItem = new DtmMethodsBase.ImportCheckItem();
                importCheckItem.Label = arg.Dictionary.Text("7339");
                importCheckItem.CurrentValue = currentIsHart ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                importCheckItem.ImportValue = importIsHart ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                importCheckItem.IsRelevant = true;
                // Only one direction fails, HART in the import but not on the current device; the
                // reverse is accepted.
                if (importIsHart && !currentIsHart)
                {
                    importCheckItem.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    retVal = false;
                }
                list.Add(importCheckItem);
            }

            // The rows are copied into the ref array in the order they were added; the return
            // value is false if any check set an error.
            result = new DtmMethodsBase.ImportCheckItem[list.Count];
            list.CopyTo(result);

            return retVal;
        }

        /////////////////////////////////////////////////////////////////////////

        public override bool ImportData(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {

            // FirmwareVersion is read as an integer once and used for each parameter's
            // version-range check.
            int device_version = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            // When CommunicationHardwareSel is missing, 8 is assumed, which also turns on the
            // Communication and Mail filter below.
            int commHardware = 8;
            if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
                commHardware = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;

            System.Collections.ArrayList alwaysAllowedParameterList = new System.Collections.ArrayList();
            alwaysAllowedParameterList.Add("ResetSel");

            // Each imported variable must pass every filter in turn, and the first filter it fails
            // skips it silently.
            foreach (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable iv in import.Variables)
            {
                ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter p = arg.ParameterList.Items.GetItemByName(iv.ID);
                // Variables with no parameter definition, or with no local variable of the same
                // ID, are ignored.
                if (p == null)
                    continue;

                ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable instVarToImport = arg.Variables.GetVariable(iv.ID);

                if (instVarToImport == null)
                {
                    continue;
                }
                // Values that were only defaults in the import are not copied, so the current
                // value stays.
                if (iv.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData)
                {
                    continue;
                }

                // Importiere Messstellen-Tag optional
                if (!options.ImportTag && iv.ID == "DeviceTag")
                {
                    continue;
                }
                // Firmware-Version: Parameter die nicht in den Firmware-Versionsbereich fallen sind nicht zu importieren.
                if (p.CheckVersion(device_version) == false)
                {
                    continue;
                }
                // ResetSel, the only entry in this list, is skipped here and so is never imported.
                if (alwaysAllowedParameterList.Contains(instVarToImport.ID))
                {
                    continue;
                }

                // DeviceScope: ReadOnly-Parameter und Parameter ohne Transaktion sind nicht zu importieren
                if ((bool)p.GetPropertyValue("ReadOnly", false) || ((string)p.GetPropertyValue("TransactionName", "") == "" && p.PropertyList.GetItemByName("FileNo") != null))
                {
                    if (!alwaysAllowedParameterList.Contains(instVarToImport.ID))
                    {
                        continue;
                    }
                }

                String ParameterContext = (string)p.GetPropertyValue("ParameterContext", "");
                // With hardware selection 8, parameters whose ParameterContext is Communication or
                // Mail keep their current values.
                if (commHardware == 8)
                {
                    if (ParameterContext == "Communication" || ParameterContext == "Mail")
                        continue;
                }

                // The string value is set first, and then SetOfflineChanged marks it as an offline
                // change.
                instVarToImport.ValueStr = iv.ValueStr;
                instVarToImport.SetOfflineChanged();

                // Array variables also copy their elements through ImportFrom, after the string
                // copy above.
                if (instVarToImport is ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)
                {
                    ((ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)instVarToImport).ImportFrom((ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)iv, true);
                }
            }
            // Always returns true, and skipped variables are not reported.
            return true;
        }
    }
}
