/*
 * Compares an import dataset with the device's current configuration and then copies it into the
 * device's variables, and builds the selection lists and value conversions used when editing the
 * configuration. CheckImportData fills an array of ImportCheckItem rows and returns false as soon
 * as any row is marked as an error. It can also change CommunicationHardwareSel on both the
 * current and the imported data. ImportData first copies the plain variables that pass a chain of
 * filters. It then rebuilds each block group (EB, FB, AB, PB, MB, CB, TB, LT) from the current
 * block type and merges the imported block variables into it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        
        /// <summary>
        /// Builds one check row per compared property and returns whether the import may proceed.
        /// Rows are added to the list in a fixed order, and that order is the order of the result
        /// array. Rows marked only as warnings leave isValid true.
        /// </summary>
        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData, ref ImportCheckItem[] result)
        {
            bool isValid = true;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Both sub-device IDs are parsed from the same SubDeviceType variable, so device-type
            // numbers and measuring types can be compared between the current device and the
            // imported data.
            ZalvarenSubDeviceId importSubDevice = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId currentSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // Tag and serial number rows are shown for information only: no Compatibility or
            // IsRelevant is set on them, so they can never make the import invalid.
            ImportCheckItem check = new ImportCheckItem();
            check.Label = arg.Dictionary.Text("3922");
            check.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            check.ImportValue = getImportValue("DeviceTag", importData, arg);
            list.Add(check);

            check = new ImportCheckItem();
            check.Label = arg.Dictionary.Text("1099");
            check.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            check.ImportValue = getImportValue("Serialnumber", importData, arg);
            list.Add(check);

            check = new ImportCheckItem();
            check.Label = arg.Dictionary.Text("28");
            check.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            check.ImportValue = getImportValue("DeviceName", importData, arg);
            check.IsRelevant = true;
            // A different device type number in the sub-device ID makes the whole import invalid;
            // the device name row carries the error.
            if (importSubDevice.DeviceTypeNo != currentSubDevice.DeviceTypeNo)
            {
                check.Compatibility = ImportCheckItem.CompatibilityState.error;
                isValid = false;
            }
            list.Add(check);

            check = new ImportCheckItem();
            check.Label = arg.Dictionary.Text("2223");
            // The current firmware value goes through DeviceVersionInfo.ToString(), so it is
            // compared in formatted form against the string returned by getImportValue.
            DeviceVersionInfo versioncheck = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            check.CurrentValue = versioncheck.ToString();
            check.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            check.IsRelevant = true;
            if (check.CurrentValue != check.ImportValue)
            {
                // A firmware mismatch is only a warning, and only when the current FirmwareVersion
                // variable has status allDataLoaded; otherwise the row shows both values with no
                // message.
                if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    check.Message = arg.Dictionary.Text("jordan_sId_22");
                    check.MessageType = 1;
                    check.Compatibility = ImportCheckItem.CompatibilityState.warning;
                }
            }
            list.Add(check);

            // The communication hardware row exists only when the imported data is Met6xx. If the
            // current device is not Met6xx, the import is rejected.
            if (importSubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx )
            {
                if (currentSubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx)
                {
                    // A value of 0 is replaced by 8 on both sides before comparing, so 0 and 8
                    // count as equal. These assignments change the live variables of both
                    // datasets, not just a copy.
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                        arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt = 8;

                    if (importData.GetVariable("CommunicationHardwareSel").ValueInt == 0)
                        importData.GetVariable("CommunicationHardwareSel").ValueInt = 8;

                    // The row is added before its Compatibility is set, but the list holds the
                    // same object, so the later error flag still shows in the result.
                    check = new ImportCheckItem();
                    check.Label = arg.Dictionary.Text("31060");
                    check.ImportValue = getImportValue("CommunicationHardwareSel", importData, arg);
                    check.CurrentValue = getImportValue("CommunicationHardwareSel", arg.Variables, arg);
                    check.IsRelevant = true;
                    list.Add(check);
                    if (arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt != importData.GetVariable("CommunicationHardwareSel").ValueInt)
                    {
                        check.Compatibility = ImportCheckItem.CompatibilityState.error;
                        isValid = false;
                    }

                }
                else
                {
                    check.Compatibility = ImportCheckItem.CompatibilityState.error;
                    isValid = false;
                }
            }

            // The SIL approval and HART checks run only for these two device type IDs.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                check = new ImportCheckItem();
                check.Label = arg.Dictionary.Text("31376");
                // The current value comes from DocumentationUtil's formatted text, and the import
                // value from getImportValue. Any difference in the formatted strings is treated as
                // an incompatibility.
                check.CurrentValue = DocumentationUtil.FormattedVariableValue("ApprovalSil", arg);
                check.ImportValue = getImportValue("ApprovalSil", importData, arg);
                check.IsRelevant = true;

                if (check.CurrentValue != check.ImportValue)
                {
                    check.Compatibility = ImportCheckItem.CompatibilityState.error;
                    isValid = false;
                }
                list.Add(check);
               
                // The imported data is wrapped in a new DtmMethodArgument so the same
                // IsCommunicationHart check can be applied to both datasets.
                bool importHartCom = IsCommunicationHart(new DtmMethodArgument(importData));
                bool currentHartCom = IsCommunicationHart(arg);

                check = new ImportCheckItem();
                check.Label = arg.Dictionary.Text("7339");
                check.CurrentValue = currentHartCom ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                check.ImportValue = importHartCom ? arg.Dictionary.Text("1") : arg.Dictionary.Text("2");
                check.IsRelevant = true;

                // Only one direction is rejected: importing a HART configuration into a device
                // without HART. Importing a non-HART configuration into a HART device passes.
                if (importHartCom && !currentHartCom)
                {
                    check.Compatibility = ImportCheckItem.CompatibilityState.error;
                    isValid = false;
                }
                list.Add(check);
            }

            // The ArrayList is copied into a typed array sized to its count, so the caller gets
            // exactly the rows built above.
            result = new ImportCheckItem[list.Count];
            list.CopyTo(result);
            return isValid;
        }

        /// <summary>
        /// Copies imported values into arg.Variables in two phases. First come individual
        /// variables, each filtered by existence, status, options, firmware version, parameter
        /// properties and context. Then the per-index blocks of each group are rebuilt and merged.
        /// Every path returns true.
        /// </summary>
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            // The firmware and communication hardware are read from the current device before
            // anything is imported, so the filters below use the device's own state and not the
            // imported values.
            int currentFirmware = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            // 8 is the default when the device has no CommunicationHardwareSel variable. With 8,
            // Communication and Mail parameters and all TB blocks are left out.
            int comHardware = 8;
            if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
                comHardware = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;

            // notImport is only consulted for read-only or file-backed parameters (see below): a
            // name on this list lets such a parameter through that filter instead of being
            // skipped.
            ArrayList notImport = new ArrayList();
            notImport.Add("HartScanAddrEnd");
            notImport.Add("HartScanAddrStart");
            notImport.Add("ApprovalWhg");
            notImport.Add("MailAccountAddress");
            notImport.Add("MailAccountName");
            notImport.Add("MailAccountResponseAddress");
            notImport.Add("MailServerAuthFlag");
            notImport.Add("MailServerAuthPassword");
            notImport.Add("MailServerAuthUsername");
            notImport.Add("MailServerPassword");
            notImport.Add("MailServerPop3");
            notImport.Add("MailServerSmtp");
            notImport.Add("MailServerUsername");
            notImport.Add("MailServerTlsActive");
            notImport.Add("MailServerTlsPort");
            // Adds MailAddress1 to MailAddress15 and MailSubject1 to MailSubject15, 30 names in
            // all.
            for (int i=1; i <= 15; i++)
            {
                notImport.Add("MailAddress" + i.ToString());
                notImport.Add("MailSubject" + i.ToString());
            }
            notImport.Add("IpOptionAutoDns");
            notImport.Add("IpOptionDhcp");
            notImport.Add("PppModemDialPrefix");
            notImport.Add("PppModemInitString");
            notImport.Add("PppModemApn");
            notImport.Add("PppEnable");
            notImport.Add("PppDirection");
            notImport.Add("PppDialNumber");
            notImport.Add("PppRetry");
            notImport.Add("PppUserNameIn");
            notImport.Add("PppPasswordIn");
            notImport.Add("PppIdleTimeIn");
            notImport.Add("PppUserNameOut");
            notImport.Add("PppPasswordOut");
            notImport.Add("PppIdleTimeOut");
            notImport.Add("SmsModem");
            notImport.Add("SmsNumber");
            notImport.Add("SmsProviderSel");
            notImport.Add("Rs232ProtocollSel");
            notImport.Add("Rs232ModemInitializationSel");
            notImport.Add("PPPModemPreDial");
            notImport.Add("PPPModemPostReplace");
            notImport.Add("PPPModemFailure");
            notImport.Add("ProxyServerActive");
            notImport.Add("ProxyServerAddress");
            notImport.Add("ProxyServerAddressPop3");
            notImport.Add("ProxyServerUser");
            notImport.Add("ProxyServerPassword");

            // These names are skipped only when ImportModeSelection is cloneDevice, so a cloned
            // configuration keeps the target device's own host name and IP settings.
            ArrayList notImportMstMode = new ArrayList();
            notImportMstMode.Add("Hostname");
            notImportMstMode.Add("IpAddress");
            notImportMstMode.Add("IpAddressDns1");
            notImportMstMode.Add("IpAddressDns2");
            notImportMstMode.Add("IpAddressGateway");
            notImportMstMode.Add("IpOptions");
            notImportMstMode.Add("IpSubmask");
            notImportMstMode.Add("IpOptionAutoDns");
            notImportMstMode.Add("IpOptionDhcp");

            notImport.Add("RadioPin");
            notImport.Add("SafeOperation");

            // Variables in notImportPasswd are never imported, whatever the options or mode.
            ArrayList notImportPasswd = new ArrayList();
            notImportPasswd.Add("ResetSel");
            notImportPasswd.Add("PasswordActivated");
            notImportPasswd.Add("PskEnabled");

            foreach (InstanceVariable impVariable in import.Variables)
            {
                // A variable is imported only if the device's parameter list describes it and the
                // current variable set already contains it; imported IDs unknown to this device
                // are dropped.
                DeviceDescription.Parameter p = arg.ParameterList.Items.GetItemByName(impVariable.ID);
                if (p == null)
                    continue;
                InstanceVariable importval = arg.Variables.GetVariable(impVariable.ID);
                if (importval == null)
                    continue;
                // Imported values whose status is invalidModified are left out, so the current
                // value stays.
                if (impVariable.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    continue;

                if (!options.ImportTag)
                {
                    if (impVariable.ID == "DeviceTag")
                        continue;
                }

                // CheckVersion is called with the current device's firmware, so parameters that
                // this firmware does not support are not written.
                if (!p.CheckVersion(currentFirmware))
                    continue;

                if (notImportPasswd.Contains(importval.ID))
                    continue;

                // A parameter is treated as not writable by import when it is ReadOnly, or when it
                // has a FileNo property but an empty TransactionName. Such parameters are skipped
                // unless their ID is in notImport.
                if ((bool)p.GetPropertyValue("ReadOnly", false) || ((string)p.GetPropertyValue("TransactionName", "") == "" && p.PropertyList.GetItemByName("FileNo") != null))
                {
                    if (!notImport.Contains(importval.ID))
                        continue;
                }

                string paramContext = (string)p.GetPropertyValue("ParameterContext", "");
                if (comHardware == 8)
                {
                    if (paramContext == "Communication" || paramContext == "Mail")
                        continue;
                }

                // Only applies in cloneDevice mode; in other modes network identity values are
                // imported like any other variable.
                if (options.ImportModeSelection == ImportMode.cloneDevice && notImportMstMode.Contains(importval.ID))
                        continue;

                // The value is copied as a string and marked as changed offline. Array variables
                // also get ImportFrom, so their elements are taken from the imported array.
                importval.ValueStr = impVariable.ValueStr;
                importval.SetOfflineChanged();
                if (importval is InstanceVariableArray)
                    (importval as InstanceVariableArray).ImportFrom((impVariable as InstanceVariableArray), true);
            }

            //import EBs-Variables:
            for (int i = 1; i <= arg.Variables.GetVariable("MaxEbCount").ValueInt; i++)
            {
                // For every EB index from 1 to MaxEbCount with a matching block in the import: the
                // block type is read from the current device before CreateBlock replaces the
                // block. The new block is then built for that type, and the imported variables are
                // merged into it and marked validModified. The same sequence is used for the
                // groups below.
                string groupId = "EB";
                Block impEbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impEbBlock != null)
                {
                    // A new BlockBuilder is created per block over the current variables and
                    // parameter list; CreateBlock is given the block definition returned by
                    // GetNewEbBlock for the current type.
                    BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);

                    int typ = arg.Variables.GetVariable("EbType", groupId, i).ValueInt;
                    builder.CreateBlock(i, GetNewEbBlock(typ));
                    arg.Variables.MergeParameters(impEbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }


            //import Fbs-Variables:
            for (int i = 1; i <= arg.Variables.GetVariable("MaxFbCount").ValueInt; i++)
            {
                string groupId = "FB";
                Block impFbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impFbBlock != null)
                {
                    BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);

                    // The FB tag defaults to the current device's tag and is replaced by the
                    // imported tag only when options.ImportMstTag is set.
                    int typ = arg.Variables.GetVariable("FbType", groupId, i).ValueInt;
                    string tag = arg.Variables.GetVariable("FbTag", groupId, i).ValueStr;
                    if (options.ImportMstTag)
                        tag = impFbBlock.Variables.GetItemByID("FbTag").ValueStr;
                    builder.CreateBlock(i, GetNewFbBlock(typ, i, tag));
                    arg.Variables.MergeParameters(impFbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

                    // The tag is written again after MergeParameters so the value chosen above is
                    // the one that remains after the merge.
                    arg.Variables.GetVariable("FbTag", groupId, i).ValueStr = tag;

                    // After the merge, FbType 1 is changed to 2 when ApprovalWhg is 1 and the
                    // block's FbSensorType is 0. This is skipped when any of the three variables
                    // is missing.
                    if (arg.Variables.GetVariable("FbType", "FB", i) != null && arg.Variables.GetVariable("FbSensorType", "FB", i) != null && arg.Variables.GetVariable("ApprovalWhg") != null)
                    {
                        if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
                        {
                            if (arg.Variables.GetVariable("FbSensorType", "FB", i).ValueInt == 0)
                            {
                                if (arg.Variables.GetVariable("FbType", "FB", i).ValueInt == 1)
                                {
                                    arg.Variables.GetVariable("FbType", "FB", i).ValueInt = 2;
                                }
                            }
                        }
                    }
                }
            }

            //import Abs-Variables:
            for (int i = 1; i <= arg.Variables.GetVariable("MaxAbCount").ValueInt; i++)
            {
                string groupId = "AB";
                Block impAbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impAbBlock != null)
                {
                    BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                    int typ = arg.Variables.GetVariable("AbType", groupId, i).ValueInt;
                    // AbRelaisModeSel is optional per block; when it is missing, mode 0 is passed
                    // to GetNewAbBlock.
                    int AbRelaisMode = 0;
                    if (arg.Variables.GetVariable("AbRelaisModeSel", groupId, i) != null)
                    {
                        AbRelaisMode = arg.Variables.GetVariable("AbRelaisModeSel", groupId, i).ValueInt;
                    }
                    builder.CreateBlock(i, GetNewAbBlock(typ, AbRelaisMode, 0, arg.Context));
                    arg.Variables.MergeParameters(impAbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }

            //import Pbs-Variables:
            for (int i = 1; i <= arg.Variables.GetVariable("MaxPbCount").ValueInt; i++)
            {
                string groupId = "PB";
                Block impPbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impPbBlock != null)
                {
                    BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                    // PB blocks are always rebuilt from the same fixed definition, with no type
                    // read from the device.
                    builder.CreateBlock(i, new BlockDefPB("0"));
                    arg.Variables.MergeParameters(impPbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }

            //import Mbs-Variables:
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++)
            {
                string groupId = "MB";
                Block impMbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impMbBlock != null)
                {
                    BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                    int typ = arg.Variables.GetVariable("MbType", groupId, i).ValueInt;
                    // MB blocks are built from both the current MbType and MbModeSel of that
                    // index.
                    int modeSel = arg.Variables.GetVariable("MbModeSel", groupId, i).ValueInt;
                    builder.CreateBlock(i, GetNewMbBlock(typ, modeSel));
                    arg.Variables.MergeParameters(impMbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }

            //import Cbs-Variables:
            if (IsCompatibleVersion("R", arg.Variables) && IsCompatibleVersion("R",import))
            {
                // CB blocks are imported only when both the device and the import pass
                // IsCompatibleVersion("R"), and only if the import has a CB group at all.
                for (int i = 1; i <= arg.Variables.GetVariable("MaxCbCount").ValueInt; i++)
                {
                    string groupId = "CB";
                    if (import.Groups[groupId] != null)
                    {
                        Block impCbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                        if (impCbBlock != null)
                        {
                            BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                            // The block definition comes from the current CbSourceBlock of that
                            // index, not the imported one; the imported value arrives through the
                            // merge.
                            int sourceBlock = arg.Variables.GetVariable("CbSourceBlock", groupId, i).ValueInt;
                            builder.CreateBlock(i, GetNewCbBlock(sourceBlock));
                            arg.Variables.MergeParameters(impCbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                            arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                        }
                    }
                }

            }

            //import Tbs-Variables:
            if (IsCompatibleVersion("E", arg.Variables) && IsCompatibleVersion("E", import) && comHardware != 8)
            {
                // TB blocks need version "E" on both sides and a communication hardware other than
                // 8. Unlike the other groups, the indices run from 0 to MaxTbCount-1.
                for (int i = 0; i < arg.Variables.GetVariable("MaxTbCount").ValueInt; i++)
                {
                    string groupId = "TB";
                    if (import.Groups[groupId] != null)
                    {
                        Block impTbBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                        if (impTbBlock != null)
                        {
                            BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                            builder.CreateBlock(i, new BlockDefTB("0"));
                            arg.Variables.MergeParameters(impTbBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                            arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                        }
                    }
                }
            }
            //import LT-Variables:
            for (int i = 128; i < 128 + arg.Variables.GetVariable("MaxLtCount").ValueInt; i++)
            {
                // LT indices start at 128, so with MaxLtCount 3 the blocks 128, 129 and 130 are
                // handled. Existing LT blocks are merged in place without being rebuilt.
                string groupId = "LT";
                Block impLtBlock = import.Groups[groupId].Blocks.GetItemByName(i.ToString());
                if (impLtBlock != null)
                {
                    arg.Variables.MergeParameters(impLtBlock.Variables, arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[groupId].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Returns the MB indices from 1 to MaxMbCount that match the filter, in ascending order.
        /// Indices without an MbType variable are never returned. MbType 0 matches only
        /// notConfigured, and any other MbType matches allConfigured plus the filters its
        /// MbFileType belongs to.
        /// </summary>
        public static int[] ConfiguredMbList(DtmMethodArgument arg, MbSearchFilter filter )
        {
            ArrayList list = new ArrayList();
            for (int mbNo = 1; mbNo <= arg.Variables.GetVariable("MaxMbCount").ValueInt; mbNo++)
            {
                InstanceVariable MbTypeVariable = arg.Variables.GetVariable("MbType", "MB", mbNo);
                if (MbTypeVariable != null)
                {
                    if (MbTypeVariable.ValueInt != 0)
                    {
                        int i = arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt;

                        if (filter == MbSearchFilter.allConfigured)
                            list.Add(mbNo);

                        // One file type can match several filters. File type 40 matches
                        // allConfigured and webVV but not mail. File type 60 matches
                        // allConfigured, mail (it is not in the excluded set 40, 41, 30, 11, 13)
                        // and vis.
                        if (!(i == 40 || i == 41 || i == 30 || i == 11 || i == 13))
                        {
                            if (filter == MbSearchFilter.mail)
                                list.Add(mbNo);
                        }
                        if (i == 40 || i == 41 || i == 30)
                        {
                            if (filter == MbSearchFilter.webVV)
                                list.Add(mbNo);
                        }

                        if (i == 60 || i == 61)
                        {
                            if (filter == MbSearchFilter.vis)
                                list.Add(mbNo);
                        }

                        if (i == 11 || i == 13)
                        {
                            if (filter == MbSearchFilter.sms)
                                list.Add(mbNo);
                        }

                    }
                    else
                    {
                        if (filter == MbSearchFilter.notConfigured)
                            list.Add(mbNo);
                    }
                }
            }

            int[] result = new int[list.Count];
            list.CopyTo(result);
            return result;
        }


        /// <summary>
        /// Resets the SMS provider to the first entry of SmsProviderList and marks it as changed
        /// offline. It then calls ChangeSmsProvider, which therefore sees the new selection.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public void PostEditSmsModem(DtmMethodArgument arg)
        {
            SelectionList sl = SmsProviderList(arg);
            arg.Variables.GetVariable("SmsProviderSel").ValueStr = sl.Items[0].NumValue.ToString();
            arg.Variables.GetVariable("SmsProviderSel").SetOfflineChanged();
            ChangeSmsProvider(arg);
        }

        /// <summary>
        /// Returns the unit selection for a CB value choice. Choice 0 uses the measurement unit and
        /// choice 3 the scaling unit, and choices 1 and 2 use the fixed 57. Any other choice
        /// returns 0.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        public virtual int CbValueSelUnit(DtmMethodArgument arg, int mstNo, int CbValueSel)
        {
            int unitSel = 0;
            switch (CbValueSel)
            {
                case 0://1. Messwert
                    if (arg.Context.DeviceTypeId == "160662")
                    {
                        // For device type 160662 the units come from the FbUnitSelC6x block with
                        // four blocks per measuring point. For mstNo 2 this gives (1*4+4)-1 = 7,
                        // and for choice 3 it gives (1*4+5)-1 = 8.
                        int index = (((mstNo - 1) * 4) + 4) - 1;
                        unitSel = arg.Variables.GetVariable("FbUnitSelC6x", "FB", index).ValueInt;
                    }
                    else
                        unitSel = arg.Variables.GetVariable("FbUnitSel", "FB", mstNo).ValueInt;
                    break;
                case 1:
                    unitSel = 57;
                    break;
                case 2:
                    unitSel = 57;
                    break;
                case 3://Skaliertparameter
                    if (arg.Context.DeviceTypeId == "160662")
                    {
                        int index = (((mstNo - 1) * 4) + 5) - 1;
                        unitSel = arg.Variables.GetVariable("FbUnitSelC6x", "FB", index).ValueInt;
                    }
                    else
                        unitSel = arg.Variables.GetVariable("FbScalingUnitSel", "FB", mstNo).ValueInt;
                    break;
            }
            return unitSel;
        }


        /// <summary>
        /// Maps a measuring point and value choice to a source block number as (mstNo-1)*4 plus an
        /// offset of 3, 2, 1 or 4 for choices 0 to 3. For mstNo 2 and choice 1 this gives 1*4+2 =
        /// 6. Other choices get offset 0.
        /// </summary>
        [DtmFunctionAttribute("Ermittlung des Parameter P35/1/CB-Nr./8 (CbSourceBlock) speziell für C62 und PLICSMOBILE")]
        [UsedVariables("")]
        public int CBSourceBlockC62andPLICSMOBILE(int mstNo, int CbValueSel)
        {
            int CbSourceBlockVariable = 0;
            int CBSubvalue = 0;
            int MSTBase = mstNo - 1;
            switch (CbValueSel)
            {
                case 0://1. Messwert
                    CBSubvalue = 3;
                    break;
                case 1://2. Messwert
                    CBSubvalue = 2;
                    break;
                case 2://3. Messwert
                    CBSubvalue = 1;
                    break;
                case 3://Skalierter Wert
                    CBSubvalue = 4;
                    break;
            }
            CbSourceBlockVariable = MSTBase * 4 + CBSubvalue;
            return CbSourceBlockVariable;
        }


        /// <summary>
        /// Inverse of CBSourceBlockC62andPLICSMOBILE: it subtracts (mstNo-1)*4 and maps offsets 3,
        /// 2, 1, 4 back to choices 0 to 3. For mstNo 2 and block 6 the offset is 2, which gives
        /// choice 1. Any other offset gives 0.
        /// </summary>
        [DtmFunctionAttribute("Ermittlung des gewählten Messwerts aus Parameter P35/1/CB-Nr./8 (CbSourceBlock) speziell für C62 und PLICSMOBILE")]
        [UsedVariables("")]
        public int CBValueSelC62andPLICSMOBILE(int mstNo, int CbSourceBlock)
        {
            int CbValueSelC62 = 0;
            int MSTBase = mstNo - 1;
            int CBSubvalue = CbSourceBlock - (MSTBase) * 4;
            switch (CBSubvalue)
            {
                case 3://1. Messwert
                    CbValueSelC62 = 0;
                    break;
                case 2://2. Messwert
                    CbValueSelC62 = 1;
                    break;
                case 1://3. Messwert
                    CbValueSelC62 = 2;
                    break;
                case 4://Skalierter Wert
                    CbValueSelC62 = 3;
                    break;
            }
            return CbValueSelC62;
        }


        /// <summary>
        /// Returns false here; being virtual, a derived class can return another result.
        /// </summary>
        [DtmFunctionAttribute("Restartfunktion nur für PLICSMOBILE 80")]
        [UsedVariables("")]
        public virtual bool IsMailEventRestart(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Offers 13 intervals for i from 2 to 14, each with value i*60 and label "i min". For
        /// example, 2 gives value 120 with label "2 min", and 14 gives 840.
        /// </summary>
        [DtmFunctionAttribute("Liste für den minimalen Sendeintervall")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList MbMinTimeIntervallList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            for (int i = 2; i < 15; i++)
                HTT.Items.Add(new SelctionListItem((i * 60), i.ToString() + " min"));
            return HTT;
        }

        /// <summary>
        /// Entries 0, 2 and 3 are always offered. Entry 1 is added only when the device passes
        /// IsCompatibleVersion("B") and ApprovalWhg is 0.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("ApprovalWhg,FirmwareVersion")]
        [UsedFunctions("IsCompatibleVersion")]
        public SelectionList MetApplicationList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            
            HTT.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
            if (IsCompatibleVersion("B", arg.Variables) && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 0)
            {
                HTT.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6187")));
            }
            HTT.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("10154")));
            HTT.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("casey_sId_140724_151332")));
            

            return HTT;
        }


        /// <summary>
        /// The entries depend on the device type ID. The first five IDs always get 8 and get 12 and
        /// 9 only with version "B". ID 160693 gets 12 and 9 without 8. Any other ID gets an empty
        /// list.
        /// </summary>
        [DtmFunctionAttribute("Liste der Kommunikations-Hardware")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public SelectionList CommunicationHardwareSelList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();

            switch (arg.Context.DeviceTypeId)
            {
                case "160624":
                case "160625":
                case "160391":
                case "161391":
                case "160662":
                    HTT.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("6178")));
                    if (IsCompatibleVersion("B", arg.Variables))
                    {
                        HTT.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6176")));
                        HTT.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("6177")));
                    }
                    break;
                case "160693":
                    HTT.Items.Add(new SelctionListItem(12, arg.Dictionary.Text("6176")));
                    HTT.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("6177")));
                    break;
            }


            return HTT;
        }

        /// <summary>
        /// Entry 1 is offered only when the device passes IsCompatibleVersion("L"); entry 0 is
        /// always present.
        /// </summary>
        [DtmFunctionAttribute("DHCP")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList IpOptionDhcpList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            HTT.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6472")));
            if (IsCompatibleVersion("L", arg.Variables))
                HTT.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6471")));
            return HTT;
        }


        /// <summary>
        /// Entry 2 is offered only when bit 0 of IpOptions is set; for example, IpOptions 3 gives 3
        /// &amp; 1 = 1, so the entry is added.
        /// </summary>
        [DtmFunctionAttribute("DNS automatisch beziehen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList IpOptionAutoDnsList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            HTT.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6474")));
            if ((arg.Variables.GetVariable("IpOptions").ValueInt & 1) == 1)
            {
                HTT.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("6473")));
            }
            return HTT;
        }

        /// <summary>
        /// Entries are added in the order 0, then 4 with version "C", then 1 with version "D", so a
        /// list can hold 4 without 1.
        /// </summary>
        [DtmFunctionAttribute("Rs232 Protokoll")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList Rs232ProtocolList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            HTT.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("morgan_sId_199")));
            if (IsCompatibleVersion("C", arg.Variables))
            {
                HTT.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("6229")));
            }
            if (IsCompatibleVersion("D", arg.Variables))
            {
                HTT.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6360")));
            }
            return HTT;
        }

        /// <summary>
        /// Fixed list with the values 1, 2 and 3; no value 0 is offered.
        /// </summary>
        [DtmFunctionAttribute("Ppp Richtung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList PppDirectionList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            HTT.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("7364")));
            HTT.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("7363")));
            HTT.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("6244")));
            return HTT;
        }

        /// <summary>
        /// Each stored value (15, 16, 17, 21) is paired with a baud rate label. The method is
        /// virtual, so derived classes can offer other rates.
        /// </summary>
        [DtmFunctionAttribute("Rs232Baudrate")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual SelectionList Rs232BaudrateList(DtmMethodArgument arg)
        {
            SelectionList HTT = new SelectionList();
            HTT.Items.Add(new SelctionListItem(15, "9600"));
            HTT.Items.Add(new SelctionListItem(16, "19200"));
            HTT.Items.Add(new SelctionListItem(17, "38400"));
            HTT.Items.Add(new SelctionListItem(21, "57600"));
            return HTT;
        }

    }
}
