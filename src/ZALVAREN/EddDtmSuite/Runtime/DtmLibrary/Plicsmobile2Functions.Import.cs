/*
 * Runs the import check and the import itself for this device type, formats event-history labels
 * and values, and sets up the block slots that monitor the accumulator state. CheckImportData
 * compares the current instance with the imported one and returns a list of check items.
 * ImportData then copies single variables through several filters, merges the EB, FB, MB and CB
 * block groups, and finally copies the PB 16 source settings. The accumulator helpers share one
 * rule: an MB counts as an accumulator MB when its source block is 16. SetNewVisAccuMbBlock and
 * SetNewStandardAccuMbBlock write exactly that setup, together with FB 16 and PB 16, into
 * arg.Variables and mark each write as an offline change.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    using System;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


    /// <summary>
    /// DTM functions and methods for PLICSMOBILE II devices
    /// </summary>
    public partial class Plicsmobile2Functions : MetScanPrMethods {


        //***********************************************************************
        //
        //                    Offline DtmMethods from PLICSMOBILE
        //


        /// <summary>
        /// Validierung der Daten beim Show-File-Import FROM XML-File.
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result) {
            // Only two cases clear this flag: a device type mismatch, or a firmware major digit
            // that crosses the boundary at 2 while the current firmware value is fully loaded.
            // Warnings leave it true.
            bool IsValid = true;
            // Items are collected in display order (tag, serial number, device name, firmware) and
            // copied into the result array at the end.
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            // Both ids are parsed from the SubDeviceType strings, but only their DeviceTypeNo
            // parts are compared further down.
            ZalvarenSubDeviceId importDeviceId = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId currendDeviceId = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            DtmMethodsBase.ImportCheckItem item = new DtmMethodsBase.ImportCheckItem();
            // The tag and serial number items are informational only: they set neither IsRelevant
            // nor a compatibility state.
            item.Label = arg.Dictionary.Text("3922"); //et
            item.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            // The import side is read through getImportValue under the same variable name that the
            // current side reads from arg.Variables.
            item.ImportValue = getImportValue("DeviceTag", importData, arg);
            list.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("1099"); // sn;
            item.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            item.ImportValue = getImportValue("Serialnumber", importData, arg);
            list.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("28"); //dn;
            item.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            item.ImportValue = getImportValue("DeviceName", importData, arg);
            // The device name strings themselves are never compared. Whether this item is an error
            // depends only on the device type numbers.
            item.IsRelevant = true;
            // A different DeviceTypeNo marks the item as an error and makes the whole check fail,
            // whatever the names say.
            if (importDeviceId.DeviceTypeNo != currendDeviceId.DeviceTypeNo) {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                IsValid = false;
            }
            list.Add(item);

            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("2223"); // Hardwareversion;
            // The current firmware is normalised through DeviceVersionInfo.ToString before the
            // plain string comparison with the imported value.
            DeviceVersionInfo firmwareVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            item.CurrentValue = firmwareVersion.ToString();
            item.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            item.IsRelevant = true;
            // Any textual difference starts the check. Identical strings leave the item without a
            // message and with no compatibility state set.
            if (item.CurrentValue != item.ImportValue) {
                // Only the first character of each version string is parsed as the major digit.
                // For example, "1..." against "2..." gives 1 and 2, and "2..." against "3..."
                // gives 2 and 3.
                int _currFirmware = DtmMethodsBase.IntParse(item.CurrentValue.Substring(0, 1));
                int _importFirmware = DtmMethodsBase.IntParse(item.ImportValue.Substring(0, 1));

                // The restart notice appears only when the current firmware value has status
                // allDataLoaded. Otherwise a differing version is listed without a message.
                if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) {
                    // Both majors below 2, or both at 2 or above, counts as compatible. In the
                    // example, 2 and 3 gives a warning and IsValid stays unchanged.
                    if ((_currFirmware < 2 && _importFirmware < 2) || (_currFirmware >= 2 && _importFirmware >= 2)) {
                        item.Message = arg.Dictionary.Text("devA_sId_22"); //"Gerät muss neu gestartet werden. Einige Änderungen treten erst nach dem Neustart in Kraft. Warmstart durchführen.";
                        item.MessageType = 1;
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;

                    }
                    else {
                        // The message text is the same as for the warning, but crossing the
                        // boundary (1 against 2 in the example) is an error and fails the check.
                        item.Message = arg.Dictionary.Text("devA_sId_22"); //"Gerät muss neu gestartet werden. Einige Änderungen treten erst nach dem Neustart in Kraft. Warmstart durchführen.";
                        item.MessageType = 1;
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                        IsValid = false;

                    }
                }
            }
            // The firmware item is added in every case, including equal versions and firmware
            // values that are not fully loaded.
            list.Add(item);

            // The ref parameter is replaced by a new array sized exactly to the collected items.
            result = new DtmMethodsBase.ImportCheckItem[list.Count];
            list.CopyTo(result);
            return IsValid;
        }


        /// <summary>
        /// Mehrfesoperationen Show-File-Import FROM XML-File
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options) {
            // Each parameter's CheckVersion is tested against this current firmware value, so
            // parameters the current firmware does not support are skipped.
            int fwVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            // Defaults to 8 when the instance has no CommunicationHardwareSel variable.
            int hwVersion = 8;
            if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
                hwVersion = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;

            // These names are exempt from the read-only and file-without-transaction skip below. A
            // listed variable is still imported even when its parameter matches that rule.
            System.Collections.ArrayList supressedPars = new System.Collections.ArrayList();
            supressedPars.Add("MailAccountAddress");
            supressedPars.Add("MailAccountName");
            supressedPars.Add("MailAccountResponseAddress");
            supressedPars.Add("MailServerSmtp");
            supressedPars.Add("MailServerAuthFlag");
            supressedPars.Add("MailServerAuthUsername");
            supressedPars.Add("MailServerAuthPassword");
            supressedPars.Add("MailServerTlsActive");
            supressedPars.Add("MailServerTlsPort");
            supressedPars.Add("MailServerPop3");
            supressedPars.Add("MailServerUsername");
            supressedPars.Add("MailServerPassword");
            // This adds MailAddress1 to MailAddress15 and MailSubject1 to MailSubject15, thirty
            // names in all.
            for (int i = 1; i <= 15; i++) {
                supressedPars.Add("MailAddress" + i.ToString());
                supressedPars.Add("MailSubject" + i.ToString());
            }
            supressedPars.Add("PppModemApn");
            supressedPars.Add("PppModemInitString");
            supressedPars.Add("PppUserNameOut");
            supressedPars.Add("PppPasswordOut");
            supressedPars.Add("PppRetry");
            supressedPars.Add("PppIdleTimeOut");
            supressedPars.Add("AllowRoaming");
            supressedPars.Add("IpOptionAutoDns");
            supressedPars.Add("IpOptionDhcp");

            //Resetvariable nicht übernehmen da es zum setzen von Reset benutzt wird
            System.Collections.ArrayList supressedPardefaults = new System.Collections.ArrayList();
            // Names in this list are skipped unconditionally, before any other rule about
            // read-only parameters or options applies.
            supressedPardefaults.Add("ResetSel");

            //einzelne Variablen setzen
            foreach (InstanceVariable _xmlVar in import.Variables) {


                // An imported variable is only taken over when a parameter definition with the
                // same name exists in the current parameter list.
                ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameter _par = arg.ParameterList.Items.GetItemByName(_xmlVar.ID);
                if (_par == null) continue;

                // Wert einlesen
                InstanceVariable variable = arg.Variables.GetVariable(_xmlVar.ID);
                // The variable must also exist in the current instance. Otherwise the file value
                // has no target and is dropped.
                if (variable == null) continue;
                // File values that are still at status defaultData are not copied, so the current
                // value stays in place.
                if (_xmlVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData) continue;
                // DeviceTag is only overwritten when the caller asked for the tag through
                // ImportTag.
                if (options.ImportTag == false && _xmlVar.ID == "DeviceTag") continue;
                if (!_par.CheckVersion(fwVersion)) continue;
                if (supressedPardefaults.Contains(variable.ID)) continue;

                // A read-only parameter, or one with an empty TransactionName that carries a
                // FileNo property, is skipped unless its name is in supressedPars.
                if ((bool)_par.GetPropertyValue("ReadOnly", false) ||
                    (((string)_par.GetPropertyValue("TransactionName", "")) == "" && (_par.PropertyList.GetItemByName("FileNo") != null))) {
                    if (!supressedPars.Contains(variable.ID))
                        continue;
                }

                // The caller's ImportVariables list is the final filter. Only names it contains
                // are written, even after all the rules above have passed.
                if (!options.ImportVariables.Contains(_xmlVar.ID)) continue;

                //Contains ParameterContext
                string _ParContext = (string)_par.GetPropertyValue("ParameterContext", "");

                //Parameterwert Variablen setzen
                variable.ValueStr = _xmlVar.ValueStr;
                // The string value is assigned first and then marked as an offline change. Array
                // variables additionally copy their elements from the file array.
                variable.SetOfflineChanged();
                if (variable is InstanceVariableArray) {
                    (variable as InstanceVariableArray).ImportFrom((InstanceVariableArray)_xmlVar, true);
                }
            }

            //Mehrfesoperationen
            //1. EB - Einzelblöcke
            for (int i = 1; i <= arg.Variables.GetVariable("MaxEbCount").ValueInt; i++) {
                // Blocks are visited by number from 1 up to the current device's MaxEbCount.
                // Blocks in the file beyond that count are ignored, and numbers missing from the
                // file are skipped.
                string objName = "EB";
                Block block = import.Groups[objName].Blocks.GetItemByName(i.ToString());
                if (block != null) {
                    // The file block's variables are merged into the current block with the same
                    // number. The whole block is then marked validModified.
                    arg.Variables.MergeParameters(block.Variables, arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }

            //2. EB - Festblöcke
            for (int i = 1; i <= arg.Variables.GetVariable("MaxFbCount").ValueInt; i++) {
                // FB blocks use the same loop, but FbTag is handled separately from the merge.
                string objName = "FB";
                Block block = import.Groups[objName].Blocks.GetItemByName(i.ToString());
                if (block != null) {
                    // The current tag is saved before the merge, which may overwrite it. It is
                    // written back afterwards, so the old tag survives unless ImportMstTag selects
                    // the file's tag.
                    string fbTag = arg.Variables.GetVariable("FbTag", objName, i).ValueStr;
                    if (options.ImportMstTag)
                        fbTag = block.Variables.GetItemByID("FbTag").ValueStr;

                    arg.Variables.MergeParameters(block.Variables, arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);

                    // The restore runs after the merge and after SetStatus, so the saved tag is
                    // the final value of FbTag.
                    arg.Variables.GetVariable("FbTag", objName, i).ValueStr = fbTag;
                }
            }

            //3. EB - Variablenblöcke
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt + 1; i++) {
                // This range runs one block past MaxMbCount, unlike the EB, FB and CB loops.
                string objName = "MB";
                Block block = import.Groups[objName].Blocks.GetItemByName(i.ToString());
                if (block != null) {
                    // Block entsprechend seinem Typ neu anlegen. Dieser könnte evtl abweichend sein.
                    BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                    // Type and mode are read from the current instance, before the merge. The
                    // block is rebuilt from them through GetNewMbBlock, and the file values are
                    // merged into the new block afterwards.
                    int mbType = arg.Variables.GetVariable("MbType", objName, i).ValueInt;
                    int mbModeSel = arg.Variables.GetVariable("MbModeSel", objName, i).ValueInt;
                    blockBuilder.CreateBlock(i, GetNewMbBlock(mbType, mbModeSel));
                    // Ende Neuanlage im korrekten Typ.
                    arg.Variables.MergeParameters(block.Variables, arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }

            //4. EB - CB-Variablenblöcke
            for (int i = 1; i <= arg.Variables.GetVariable("MaxCbCount").ValueInt; i++) {
                string objName = "CB";
                // A file without a CB group skips every iteration instead of failing on a null
                // group.
                if (import.Groups[objName] == null)
                    continue;

                Block block = import.Groups[objName].Blocks.GetItemByName(i.ToString());
                if (block != null) {
                    // Block entsprechend seinem Typ neu anlegen. Dieser könnte evtl abweichend sein.
                    BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                    // CbSourceBlock of the current block picks the block definition through
                    // GetNewCbBlock. The rebuild then follows the same order as for MB: rebuild
                    // first, then merge and mark validModified.
                    int cbType = arg.Variables.GetVariable("CbSourceBlock", objName, i).ValueInt;
                    blockBuilder.CreateBlock(i, GetNewCbBlock(cbType));
                    // Ende Neuanlage im korrekten Typ.
                    arg.Variables.MergeParameters(block.Variables, arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).Variables, true, true, false);
                    arg.Variables.Groups[objName].Blocks.GetItemByName(i.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                }
            }



            // Falls PB-Block-Typ "Zuletzt in Mehrfachvariable Mbl. gez. MB" auf Spezial VIS-Acku-Mb zurückgebaut werden muss
            InstanceVariable pbSourceBlockVar = arg.Variables.GetVariable("PbSourceBlock", "PB", 16);
            // PB 16 source block and source type are not part of the group merges above. Each one
            // is copied separately, and only when it exists on both sides and the file has it at
            // status validModified.
            InstanceVariable pbSourceBlockInVar = import.GetVariable("PbSourceBlock", "PB", 16);
            if (pbSourceBlockVar != null && pbSourceBlockInVar != null && pbSourceBlockInVar.Status == InstanceVariables.InstanceDataStatusTypes.validModified) {
                // SetOfflineValue writes the imported integer and records it as an offline change
                // in one call.
                pbSourceBlockVar.SetOfflineValue(pbSourceBlockInVar.ValueInt);
            }

            // Falls PB-Block-Typ "Zuletzt in Mehrfachvariable Mbl. gez. MB" auf Spezial VIS-Acku-Mb zurückgebaut werden muss
            InstanceVariable pbSourceTypeVar = arg.Variables.GetVariable("PbSourceType", "PB", 16);
            InstanceVariable pbSourceTypeInVar = import.GetVariable("PbSourceType", "PB", 16);
            if (pbSourceTypeVar != null && pbSourceTypeInVar != null && pbSourceTypeInVar.Status == InstanceVariables.InstanceDataStatusTypes.validModified) {
                pbSourceTypeVar.SetOfflineValue(pbSourceTypeInVar.ValueInt);
            }

            // Returns true unconditionally. Skipped variables and missing blocks are not reported
            // to the caller.
            return true;
        }




        //***********************************************************************
        //
        //                    Online DtmMethods from PLICSMOBILE
        //


        //***********************************************************************
        //
        //                    Event-Datenliste (PLI Phase II)
        //

        /// <summary>
        /// Parameterbezeichung mit casten aus VVO2 aus XML-Datei holen.
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public string GetEventListParameterLabel(DtmMethodArgument arg, int index, string Vvo2SubIndices, Transactions transactionsList, EventListLabels labelsList) {
            string subIndices = "";
            // The first character is dropped, so a value like ".2" becomes "2". An empty string
            // keeps subIndices empty.
            if (Vvo2SubIndices != "")
                subIndices = Vvo2SubIndices.Substring(1); // String in VVO2-Subindex-String ändern
            // Fallback label used when no entry is found or the lookup throws, for example
            // "Index:5 Subindex:2".
            string parLabel = string.Format("Index:{0} Subindex:{1}", index, subIndices);
            try {
                // Als Parameterbezeichnung den Variablennamen aus dem zugehörigen Sollwertfile nehmen

                // 1. Schritt: Enumeration und deren Labeling holen
                // notwendig für zusammengesetzte Parameter
                EventListParameterLabel eventParameterInfo = labelsList.GetVVO2Item(index.ToString(), subIndices, false);

                if (eventParameterInfo != null) {
                    // A dictionary label id takes precedence, with LabelReplaceText filled in. A
                    // literal Label is used only when there is no id, and the fallback stays when
                    // both are empty.
                    if (eventParameterInfo.LabelId != "")
                        parLabel = arg.Dictionary.Text(eventParameterInfo.LabelId, eventParameterInfo.LabelReplaceText);
                    else if (eventParameterInfo.Label != "")
                        parLabel = eventParameterInfo.Label;
                }
            }
            catch (System.Exception e) {
                // The exception is only written to debug output. The caller still receives the
                // fallback "Index:… Subindex:…" label.
                System.Diagnostics.Debug.WriteLine("GetEventListParameterLabel Error: " + e.Message, "P3Functions");
            }

            return parLabel;
        }

        /// <summary>
        /// Parameterwert Wert für EventHistory-Auslesen,
        /// der auch eine Enumeration mit Beschriftung beinhhalten kann aus dem XML-File holen,
        /// der auch eine Enumeration mit Beschriftung beinhhalten kann
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions("SelectionList.GetLabelById")]
        public string GetEventListParameterValue(DtmMethodArgument arg, EventHistoryParameterItem parEvent, Transactions transactionsList, EventListLabels labelsList, SelectionLists enumLists, UnitList ul) {
            // The result starts as the raw event value and is only replaced or extended by the
            // steps below.
            string parValue = parEvent.Value;
            try {
                // TypeId 10 and 11 values are returned unchanged, with no unit and no enum lookup.
                if (parEvent.TypeId == 10 || parEvent.TypeId == 11) { // index string
                    return parValue;
                }

                // EINHEIT IN WERT
                if (parEvent.UnitCode != 0 && parEvent.UnitCode != 251 &&
                    parEvent.UnitCode != 1996 && parEvent.UnitCode != 1997)
                    parValue = parValue + " " + ul.Unit(parEvent.UnitCode);

                // ENUM TO VALUE  
                else {
                    // EventHistory-spezifische Werteverarbeitung für Enumerations (alle anderen Werte sind "ganz normale" Werte und werden 1:1 angezeigt)
                    string vvo2SubIndices = parEvent.Vvo2Index.Substring(1); // String in VVO2-Subindex-String ändern
                    // This branch is reached only for unit codes 0, 251, 1996 and 1997. Any other
                    // unit code gets its unit text appended above and is never looked up as an
                    // enumeration.
                    string[] vvoIndexParts = parEvent.Vvo2Index.Split(new Char[] { '.' });
                    int recordCount = vvoIndexParts.Length;

                    // EVENT-VALUE ANZEIGEN
                    EventListParameterLabel eventParameterInfo = null;
                    // Without a labels list, or without a matching entry, the raw value is
                    // returned.
                    if (labelsList != null) {
                        eventParameterInfo = labelsList.GetVVO2Item(parEvent.Index.ToString(), vvo2SubIndices, false);
                    }

                    // EVENT-ENUM ANZEIGEN
                    if (eventParameterInfo != null && enumLists != null) {
                        // enumsList wird gebraucht um Label für Enumeration abzufragen
                        string enumLabel = "";
                        // Both labels start empty. The selection list label wins over the VVO3
                        // label, and the raw value stays when both lookups give an empty string.
                        string flagsLabel = "";


                        // Selectationslist
                        if (eventParameterInfo.SelectionList != null) {
                            // The event value is parsed as an integer id and resolved to text
                            // through the named selection list.
                            SelectionList selectionListItem = enumLists.Items.GetItemByName(eventParameterInfo.SelectionList);
                            if (selectionListItem != null) {
                                enumLabel = selectionListItem.GetLabelById(DtmMethodsBase.IntParse(parEvent.Value), arg.Dictionary);
                            }
                        }
                        // VVO3 - Selectationslist
                        if (eventParameterInfo.SelectionListVVO3 != null) {
                            // VVO3 lists are looked up under the name "vvo3." followed by the
                            // entry's SelectionListVVO3 value.
                            SelectionList selectionListItem = enumLists.Items.GetItemByName("vvo3." + eventParameterInfo.SelectionListVVO3);
                            if (selectionListItem != null) {
                                flagsLabel = selectionListItem.GetLabelById(DtmMethodsBase.IntParse(parEvent.Value), arg.Dictionary);
                            }
                        }

                        // Label überschreiben
                        if (enumLabel != "") parValue = enumLabel;
                        else if (flagsLabel != "") parValue = flagsLabel;
                    }
                }
            }
            catch (Exception e) {
                // Errors are shown inline instead of being thrown, for example "12 [message]".
                parValue = parValue + " [" + e.Message + "]";
            }
            return parValue;
        }

        /// <summary>
        /// Parameterwert Alt-Wert für EventHistory-Auslesen,
        /// der auch eine Enumeration mit Beschriftung beinhhalten kann aus dem XML-File holen,
        /// der auch eine Enumeration mit Beschriftung beinhhalten kann
        /// </summary>
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions("SelectionList.GetLabelById")]
        public string GetEventListParameterOldValue(DtmMethodArgument arg, EventHistoryParameterItem parEvent, Transactions transactionsList, EventListLabels labelsList, SelectionLists enumLists, UnitList ul) {
            // Same steps as GetEventListParameterValue, but applied to OldValue, with one extra
            // date case.
            string parValue = parEvent.OldValue;
            try {
                if (parEvent.TypeId == 10 || parEvent.TypeId == 11) { // index string
                    return parValue;
                }
                // Only the old-value formatter has this case. The text is parsed as a float,
                // converted by OsSpecificMethods.FromOADate, shifted to local time and formatted.
                // In GetEventListParameterValue, type 12 falls through to the unit and enum
                // handling instead.
                if (parEvent.TypeId == 12) {
                    return OsSpecificMethods.FromOADate(DtmMethodsBase.FloatParse(parValue)).ToLocalTime().ToString();
                }

                // EINHEIT IN WERT
                if (parEvent.UnitCode != 0 && parEvent.UnitCode != 251 &&
                    parEvent.UnitCode != 1996 && parEvent.UnitCode != 1997)
                    parValue = parValue + " " + ul.Unit(parEvent.UnitCode);

                // ENUM TO VALUE  
                else {
                    // EventHistory-spezifische Werteverarbeitung für Enumerations (alle anderen Werte sind "ganz normale" Werte und werden 1:1 angezeigt)
                    string vvo2SubIndices = parEvent.Vvo2Index.Substring(1); // String in VVO2-Subindex-String ändern
                    // As in the new-value formatter, this branch is only reached for unit codes 0,
                    // 251, 1996 and 1997.
                    string[] vvoIndexParts = parEvent.Vvo2Index.Split(new Char[] { '.' });
                    int recordCount = vvoIndexParts.Length;

                    // EVENT-VALUE ANZEIGEN
                    EventListParameterLabel eventParameterInfo = null;
                    if (labelsList != null) {
                        eventParameterInfo = labelsList.GetVVO2Item(parEvent.Index.ToString(), vvo2SubIndices, false);
                    }

                    // EVENT-ENUM ANZEIGEN
                    if (eventParameterInfo != null && enumLists != null) {
                        // enumsList wird gebraucht um Label für Enumeration abzufragen
                        string enumLabel = "";
                        string flagsLabel = "";

                        // Selectationslist
                        if (eventParameterInfo.SelectionList != null) {
                            SelectionList selectionListItem = enumLists.Items.GetItemByName(eventParameterInfo.SelectionList);
                            if (selectionListItem != null) {
                                // The enum id is parsed from OldValue, not from Value, so old and
                                // new entries can show different labels.
                                enumLabel = selectionListItem.GetLabelById(DtmMethodsBase.IntParse(parEvent.OldValue), arg.Dictionary);
                            }
                        }
                        // VVO3 - Selectationslist
                        if (eventParameterInfo.SelectionListVVO3 != null) {
                            SelectionList selectionListItem = enumLists.Items.GetItemByName("vvo3." + eventParameterInfo.SelectionListVVO3);
                            if (selectionListItem != null) {
                                flagsLabel = selectionListItem.GetLabelById(DtmMethodsBase.IntParse(parEvent.OldValue), arg.Dictionary);
                            }
                        }

                        // Label überschreiben
                        if (enumLabel != "") parValue = enumLabel;
                        else if (flagsLabel != "") parValue = flagsLabel;
                    }
                }

            }
            catch (Exception e) {
                // As for the new value, the exception message is appended in brackets.
                parValue = parValue + " [" + e.Message + "]";
            }
            return parValue;
        }



        //***********************************************************************
        //
        //                    Sonder Funktionen ACKU-Alarm
        //


        /// <summary>
        /// Versandintervall u. Versandzeitpunkt bei Versandzeit, Versandintervall bei Messwertspeicher
        /// </summary>
        [DtmFunction("Versandintervall u. Versandzeitpunkt bei Versandzeit, Versandintervall bei Messwertspeicher")]
        [UsedVariables()]
        [UsedFunctions()]
        public string MbIntervalLabelId(DtmMethodArgument arg) {
            string result = "";
            // Block 16 gets its own label id. Every other block number gets "6440".
            if (arg.BlockNo == 16) // INDEX_FOR_SPECIAL_ACCULESS_MESSAGES
                result = "devC_sId_160620_110014";
            else
                result = "6440"; // "Versandintervall"
            return result;
        }

        /// <summary>
        ///  Seite Messwertgesteuerter Versand: Einheit für Überwachungswert
        /// </summary>
        [DtmFunction("Seite Messwertgesteuerter Versand: Einheit für Überwachungswert")]
        [UsedVariables("MbValueSel,MbSourceBlock")]
        [UsedFunctions("GetUnitForOutValue")]
        public int MbThresholdUnitCode(DtmMethodArgument arg) {
            // Accumulator MBs return the fixed unit code 57 without reading MbValueSel. All other
            // MBs derive the unit from their value selection and source block.
            if (IsAccuStateMb(arg)) {
                return 57;
            }
            else {
                int outSel = arg.Variables.GetVariable("MbValueSel", "MB", arg.BlockNo).ValueInt;
                int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
                return GetUnitForOutValue(outSel, sourceBlock, arg.Variables);
            }
        }

        /// <summary>
        /// Ist Akku/Batteriestatus bei diesem MB aktiviert?
        /// </summary>
        [DtmFunction("Ist Akku/Batteriestatus bei diesem MB aktiviert?")]
        [UsedVariables("MbType,MbSourceBlock,MbFileType")]
        [UsedFunctions("AccuStateVisAvailable")]
        public bool IsAccuStateMb(DtmMethodArgument arg) {
            // IST DER MB SPEZIALMB?
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 2) // Mbl. gez. MB
            {
                // With MbType 2, the MB counts as an accumulator MB only when its source block is
                // 16.
                int sourceBlock = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt;
                if (sourceBlock == 16) return true; // intern überwachter Wert: Akkuzustand
            }

            // IST DER MB STANDARD-MB MIT E-MAIL-/SMS-Event?
            if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 4) {
                bool isMail = false;
                bool isSms = false, isPopUp = false;
                // MailFileType decodes MbFileType into three flags through its ref parameters.
                // Only the pop-up flag is used here.
                MailFileType(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt, ref isMail, ref isSms, ref isPopUp);
                if (isPopUp) {
                    // With MbType 4 and the pop-up flag set, any nonzero result of
                    // AccuStateVisAvailable counts as an accumulator MB.
                    if (AccuStateVisAvailable(arg) != 0) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ist nicht Akku/Batteriestatus bei diesem MB aktiviert?
        /// </summary>
        [DtmFunction("Ist Akku/Batteriestatus bei diesem MB nicht aktiviert?")]
        [UsedVariables()]
        [UsedFunctions("IsAccuStateMb")]
        public bool IsNotAccuStateMb(DtmMethodArgument arg) {
            // Plain negation, for places that need the opposite condition as its own function.
            return !IsAccuStateMb(arg);
        }

        /// <summary>
        /// Hysterese auf Grenzwerte kontrollieren
        /// </summary>
        [DtmFunction("Hysterese auf Grenzwerte kontrollieren")]
        [UsedVariables()]
        [UsedFunctions("IsAccuStateMb")]
        public bool ValidationCheckMbHysteresis(DtmMethodArgument arg) {
            // The limit applies only to accumulator MBs. Every other MB passes without parsing the
            // value.
            if (IsAccuStateMb(arg)) {
                bool isOk = true;
                int intValue = DtmMethodsBase.IntParse(arg.ValueToCheck);
                const int minValue = 0;
                // The bounds are inclusive: 0 and 20 pass, 21 fails with the message built from
                // "0...20".
                const int maxValue = 20;

                if (intValue < minValue || intValue > maxValue) isOk = false;

                if (isOk) {
                    return true;
                }
                else {
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", String.Format("{0:0.###}", minValue) + "..." + String.Format("{0:0.###}", maxValue)); // Text: "Der Wert muss zwischen _1 und _2 sein."
                    return false;
                }
            }
            else return true;
        }

        /// <summary>
        /// Überwachungswert MbThreshold auf Grenzwerte kontrollieren
        /// </summary>
        [DtmFunction("Überwachungswert MbThreshold auf Grenzwerte kontrollieren")]
        [UsedVariables()]
        [UsedFunctions("IsAccuStateMb")]
        public bool ValidationCheckMbThreshold(DtmMethodArgument arg) {
            if (IsAccuStateMb(arg)) {
                bool isOk = true;
                int intValue = DtmMethodsBase.IntParse(arg.ValueToCheck);
                const int minValue = 10;
                // The bounds are inclusive: 10 and 90 pass, 9 fails with the message built from
                // "10...90".
                const int maxValue = 90;

                if (intValue < minValue || intValue > maxValue) isOk = false;

                if (isOk) {
                    return true;
                }
                else {
                    arg.OutParameter = arg.Dictionary.Text("devB_sId_31", String.Format("{0:0.###}", minValue) + "..." + String.Format("{0:0.###}", maxValue)); // Text: "Der Wert muss zwischen _1 und _2 sein."
                    return false;
                }
            }
            else return true;
        }

        /// <summary>
        /// Temporärer Parameter 'Täglicher Neustart' Zeit in Minuten seit 00:00Uhr
        /// </summary>
        [DtmFunction("Temporärer Parameter 'Täglicher Neustart' Zeit in Minuten seit 00:00Uhr")]
        [UsedVariables("RestartTime")]
        [UsedFunctions("CheckSendingTime")]
        public bool ValidationCheckRestartTimeLocal(DtmMethodArgument arg) {
            int hour = -1;
            int min = -1;
            // CheckSendingTime fills hour and min through its ref parameters. On failure they stay
            // at -1 and RestartTime is not touched.
            if (CheckSendingTime(arg.ValueToCheck, ref hour, ref min)) {
                // The validation writes RestartTime as a side effect, as minutes since midnight:
                // hour 6 and minute 30 give 390.
                arg.Variables.GetVariable("RestartTime").SetOfflineValue(hour * 60 + min);
                return true;
            }
            else {
                arg.OutParameter = arg.Dictionary.Text("21"); //"Falsches Zeitformat.";
                return false;
            }
        }



        //***********************************************************************
        //
        //                    Sonder Funktionen VIS-Alarm
        //


        /// <summary>
        /// VIS-Event: Spezieller MB für die Überwachung Akkustatus und einiger zusätzlicher festen Einstellungen eintragen
        /// </summary>
        [DtmFunction("VIS-Event: Spezieller MB für die Überwachung Akkustatus und einiger zusätzlicher festen Einstellungen eintragen")]
        [UsedVariables()]
        [UsedFunctions()]
        public int SetNewVisAccuMbBlock(DtmMethodArgument arg, int mbNo, bool activateMb) {
            BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
            // The activate path uses the given slot, or asks AccuStateVisPossible for one when
            // mbNo is 0. The deactivate path ignores the given mbNo.
            if (activateMb) {
                // Spzialschalter AlarmActive per VIS aktivieren
                if (mbNo == 0) mbNo = AccuStateVisPossible(arg);
                // The block is rebuilt as a value MB with status validModified. This replaces
                // whatever block occupied the slot before the fixed settings are written into it.
                blockBuilder.CreateBlock(mbNo, new BlockDefMBValue(0), InstanceVariables.InstanceDataStatusTypes.validModified);
                // Each value is assigned and then marked as an offline change. MbType 2 here,
                // together with source block 16 below, is exactly the combination that
                // IsAccuStateMb recognises.
                arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 62; // File 62: AlarmActive
                arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
                arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt = 2; // Mbl. gez. MB
                arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
                arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt = 0; // Wertegesteuert
                arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = 20.0; // in %
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();

                // Akkuspannung im eigenen Festblock 16 aufbereiten
                if (arg.Variables.GetVariable("FbSourceBlock", "FB", 16).ValueInt != 121 || arg.Variables.GetVariable("FbSourceBlock", "FB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    // FB 16 is written only when the value differs or is not yet at status
                    // validModified, so an existing matching change is not marked again.
                    arg.Variables.GetVariable("FbSourceBlock", "FB", 16).ValueInt = 121;
                    arg.Variables.GetVariable("FbSourceBlock", "FB", 16).SetOfflineChanged();
                }
                // Same rule as above: value 1 is written again unless it is already present with
                // status validModified.
                if (arg.Variables.GetVariable("FbSourceType", "FB", 16).ValueInt != 1 || arg.Variables.GetVariable("FbSourceType", "FB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("FbSourceType", "FB", 16).ValueInt = 1;
                    arg.Variables.GetVariable("FbSourceType", "FB", 16).SetOfflineChanged();
                }

                // Akkuspannung im eigenen Plansendeblock 16 aufbereiten
                int pbSourceBlock = 16;
                // MST is activated for block 16 through a separate argument that carries block
                // number 16, before the PB 16 source fields are checked.
                ActivateMst(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, pbSourceBlock, null));
                // PB 16 takes its source from block 16 with source type 2. It is rewritten unless
                // it already holds these values with status validModified.
                if (arg.Variables.GetVariable("PbSourceBlock", "PB", 16).ValueInt != pbSourceBlock || arg.Variables.GetVariable("PbSourceBlock", "PB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("PbSourceBlock", "PB", 16).ValueInt = pbSourceBlock;
                    arg.Variables.GetVariable("PbSourceBlock", "PB", 16).SetOfflineChanged();
                }
                if (arg.Variables.GetVariable("PbSourceType", "PB", 16).ValueInt != 2 || arg.Variables.GetVariable("PbSourceType", "PB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("PbSourceType", "PB", 16).ValueInt = 2;
                    arg.Variables.GetVariable("PbSourceType", "PB", 16).SetOfflineChanged();
                }

                // Source block 16 is what IsAccuStateMb and MbIntervalLabelId key on.
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt = 16; // Plansendeblock 16 (Akkuspannung)
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).SetOfflineChanged();

                // Sendung erst bei MST und aktivem Alarmcode in VIS-Alarm auslösen
                ByteArray mbPbAssignment = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
                // The check reads block 16 through a separate argument, not through the MB's own
                // block number.
                DtmMethodArgument argSourceBlock = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, pbSourceBlock);
                // Block 16 maps to zero-based bit 15. The bit is only ever set here, and the other
                // bits keep their values from the existing string.
                if (IsMstActive(argSourceBlock)) {
                    mbPbAssignment.SetBit(pbSourceBlock - 1, true);
                }
                // The updated bit string is written back and marked as changed, even when no bit
                // was set.
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr = mbPbAssignment.StringValue;
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();

                // Spzialschalter AlarmActive in FileType 62 aktivieren
                InstanceVariable mbList = arg.Variables.GetVariable("MbList");
                // In the MbList bit string the MB gets bit mbNo - 1, for example bit 2 for mbNo 3.
                // SetOfflineValue writes and marks the value in one call.
                mbPbAssignment = new ByteArray(mbList.ValueStr);
                mbPbAssignment.SetBit(mbNo - 1, true);
                mbList.SetOfflineValue(mbPbAssignment.StringValue);
            }
            else {
                // The slot to clear comes from AccuStateVisAvailable. It is rebuilt as a plain MB
                // definition, without a status argument, and MbType 0 is then marked as changed.
                mbNo = AccuStateVisAvailable(arg);
                blockBuilder.CreateBlock(mbNo, new BlockDefMB(0, 0));
                {
                    arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt = 0; // MB ohne Funktion
                    arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
                }
            }
            // Returns the slot that was actually used, so a caller that passed 0 learns which MB
            // was chosen.
            return mbNo;
        }


        /// <summary>
        /// E-Mail-/SMS-Event: MB für die Überwachung Akkustatus und einiger zusätzlicher festen Einstellungen eintragen
        /// </summary>
        [DtmFunction("E-Mail-/SMS-Event: MB für die Überwachung Akkustatus und einiger zusätzlicher festen Einstellungen eintragen")]
        [UsedVariables()]
        [UsedFunctions()]
        public void SetNewStandardAccuMbBlock(DtmMethodArgument arg, int mbNo) {
            {
                // Unlike the pop-up variant, the existing block mbNo is not rebuilt, and
                // MbFileType and MbList are left as they are. Only the type, mode and threshold
                // are overwritten.
                arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt = 2;
                arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
                arg.Variables.GetVariable("MbModeSel", "MB", mbNo).ValueInt = 0; // Wertegesteuert
                arg.Variables.GetVariable("MbModeSel", "MB", mbNo).SetOfflineChanged();
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).ValueDbl = 20.0; // in %
                arg.Variables.GetVariable("MbThreshold", "MB", mbNo).SetOfflineChanged();

                // Akkuspannung im eigenen Festblock 16 aufbereiten
                if (arg.Variables.GetVariable("FbSourceBlock", "FB", 16).ValueInt != 121 || arg.Variables.GetVariable("FbSourceBlock", "FB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    // The same conditional rule applies to FB 16 here: rewrite only when the value
                    // differs or is not yet validModified.
                    arg.Variables.GetVariable("FbSourceBlock", "FB", 16).ValueInt = 121;
                    arg.Variables.GetVariable("FbSourceBlock", "FB", 16).SetOfflineChanged();
                }
                if (arg.Variables.GetVariable("FbSourceType", "FB", 16).ValueInt != 1 || arg.Variables.GetVariable("FbSourceType", "FB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("FbSourceType", "FB", 16).ValueInt = 1;
                    arg.Variables.GetVariable("FbSourceType", "FB", 16).SetOfflineChanged();
                }

                // Akkuspannung im eigenen Plansendeblock 16 aufbereiten
                int pbSourceBlock = 16;
                // As in the pop-up variant, MST for block 16 is activated before the PB 16 source
                // fields are written.
                ActivateMst(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, pbSourceBlock, null));
                // PB 16 gets source block 16 and source type 2, rewritten only when they differ or
                // are not yet validModified.
                if (arg.Variables.GetVariable("PbSourceBlock", "PB", 16).ValueInt != pbSourceBlock || arg.Variables.GetVariable("PbSourceBlock", "PB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("PbSourceBlock", "PB", 16).ValueInt = pbSourceBlock;
                    arg.Variables.GetVariable("PbSourceBlock", "PB", 16).SetOfflineChanged();
                }
                if (arg.Variables.GetVariable("PbSourceType", "PB", 16).ValueInt != 2 || arg.Variables.GetVariable("PbSourceType", "PB", 16).Status != InstanceVariables.InstanceDataStatusTypes.validModified) {
                    arg.Variables.GetVariable("PbSourceType", "PB", 16).ValueInt = 2;
                    arg.Variables.GetVariable("PbSourceType", "PB", 16).SetOfflineChanged();
                }

                // After this write, MbType 2 together with source block 16 makes IsAccuStateMb
                // return true for this MB.
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).ValueInt = 16; // Plansendeblock 16 (Akkuspannung)
                arg.Variables.GetVariable("MbSourceBlock", "MB", mbNo).SetOfflineChanged();

                // Sendung erst bei MST und aktivem Alarmcode auslösen
                ByteArray mbPbAssignment = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
                DtmMethodArgument argSourceBlock = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, pbSourceBlock);
                // Bit 15, for block 16, is added only while MST is active on block 16. The
                // existing bits are kept.
                if (IsMstActive(argSourceBlock)) {
                    mbPbAssignment.SetBit(pbSourceBlock - 1, true);
                }
                // The assignment string is stored and marked as changed whether or not the bit was
                // added.
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr = mbPbAssignment.StringValue;
                arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineChanged();
            }
        }
    }
}
