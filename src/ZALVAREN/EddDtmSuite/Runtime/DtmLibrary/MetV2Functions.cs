/*
 * Builds the device-specific behaviour for this measuring-device type on top of MetScanPrMethods.
 * It reports changed or invalid data per configuration page and returns picture-selection strings
 * derived from block variables. It rebuilds input (EB), measuring-point (FB), output (AB), MB and
 * TB blocks from an application definition, and it tests whether a block belongs to the current
 * application. All methods read and write the shared instance variables in arg.Variables,
 * addressed by variable name, block kind and block number. New blocks are created through
 * BlockBuilder, and the application definitions come from the context's MetApplications data.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;

    public partial class MetV2Functions : MetScanPrMethods
    {
        
        public MetV2Functions()
        {
        }

        /// <summary>
        /// Collects the modified and invalid flags for one page by picking the page's relevant
        /// variables and passing each to GetChangedStatusForVariable, which updates the two flags
        /// through ref; pages not listed fall through to the base class.
        /// </summary>
        public override void GetChangedStatusForPage(
            ref bool modifed,
            ref bool invalid,
            Page pg,
            InstanceVariables devData,
            DtmContext context,
            Parameters paramList,
            int blockNo)
        {
            // Both flags are cleared first, so any state the caller passed in is discarded and
            // only the variables checked below can set them.
            modifed = false;
            invalid = false;
            var fbSourceBlock = 0;
            switch (pg.Name)
            {
                case "MetSensorSelectionV2":
                    // The FB block's FbSourceBlock value selects which EB block to inspect; e.g.
                    // FB 1 with FbSourceBlock 16 checks EbSensorAddress and EbValueSel of EB 16.
                    fbSourceBlock = devData.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt;
                    this.GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbSensorAddress", "EB", fbSourceBlock));
                    this.GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbValueSel", "EB", fbSourceBlock));
                    this.GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("FbSourceBlock", "FB", blockNo));
                    break;

                case "OutputsMetV2":
                    // Output blocks are scanned from number 2 up to MaxAbCount inclusive, so AB 1
                    // is never checked on this page; MaxAbCount is re-read on every iteration.
                    for (int idx = 2; idx <= devData.GetVariable("MaxAbCount").ValueInt; idx++)
                    {
                        var abSourceBlock = devData.GetVariable("AbSourceBlock", "AB", idx);
                        // GetVariable returns null for output blocks that do not exist, and those
                        // are skipped.
                        if (abSourceBlock != null)
                        {
                            GetChangedStatusForVariable(ref modifed, ref invalid, abSourceBlock);
                        }
                    }
                    break;
                case "LinearisierungTabelleMetV2":
                    var nI = blockNo;
                    // A block number below 128 is taken as an FB block whose
                    // FbLinearisationTypeSel names the LT block; from 128 upward the number is
                    // used as the LT block itself. E.g. blockNo 1 with a selection of 129 checks
                    // LinTabX of LT 129.
                    if (blockNo < 128)
                    {
                        nI = devData.GetVariable("FbLinearisationTypeSel", "FB", blockNo).ValueInt;
                    }

                    this.GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("LinTabX", "LT", nI));
                    break;

                default:
                    base.GetChangedStatusForPage(ref modifed, ref invalid, pg, devData, context, paramList, blockNo);
                    break;
            }
        }

        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // Comma-separated names of the change-counter variables, one per block kind plus the
            // linearisation table.
            return @"ChangeCounterAb,ChangeCounterEb,ChangeCounterFb,ChangeCounterSb,ChangeCounterTb,ChangeCounterMb,ChangeCounterLinTable";
        }

        [DtmFunction("DTM-Id ausgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetMetDtmId(DtmMethodArgument arg)
        {
            // Returns the device type id held by the DTM context, not a variable value.
            return arg.Context.DeviceTypeId;
        }

        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            // The second header column is left empty for this device type.
            return "";
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersionAscii")]
        [UsedFunctions("")]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            // Yields an empty string when the variable is absent and "---" until its status
            // reaches allDataLoaded, so a partly read value is never shown.
            var result = "";
            var fwVarAscii = arg.Variables.GetVariable("FirmwareVersionAscii");
            if (fwVarAscii != null)
            {
                var status = fwVarAscii.Status;
                if (status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    result = fwVarAscii.ValueStr;
                else
                    result = "---";
            }
            return result;
        }

        [DtmFunction("Bild auf der Seite Anwendung ausgeben")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public string GetPictureApplication(DtmMethodArgument arg)
        {
            // The raw string value of the current FB block's application type is used directly as
            // the picture key.
            return arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueStr;
        }

        [DtmFunction("Bild auf der Seite Messstellenname ausgeben")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public string GetPictureApplicationInfoMst(DtmMethodArgument arg)
        {
            // Same picture key as GetPictureApplication: the current FB block's application type
            // as a string.
            return arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueStr;
        }

        [DtmFunction("Bild auf der Seite Messstellenname ausgeben")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public string GetPictureDensitySensor(DtmMethodArgument arg)
        {
            // Returns "133" only when the application type is 133; every other type yields "0".
            var nResult = 0;
            var nAppType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            switch (nAppType)
            {
                case 133:
                    nResult = nAppType;
                    break;
                default:
                    break;
            }
            return nResult.ToString();
        }

        [DtmFunction("Bild auf der Seite Anzahl Sensoren ausgeben")]
        [UsedVariables("SensorCounts")]
        [UsedFunctions("")]
        public string GetPictureSensorCount(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("SensorCounts").ValueStr;
        }

        [DtmFunction("Bild auf der Seite Abgleich abhängig von der angezeigten Messstelle ausgeben")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public string GetPictureAdjRuebPfeile(DtmMethodArgument arg)
        {
            // Sensor types 0, 3, 4 and 5 give 1, all others 0; block 2 then adds 2, so results
            // range from "0" to "3". E.g. FB 2 with sensor type 4 yields "3".
            var nResult = 0;
            var nSensType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            switch (nSensType)
            {
                case 0:
                case 3:
                case 4:
                case 5:
                    nResult = 1;
                    break;
                default:
                    break;
            }
            if (arg.BlockNo == 2) nResult = nResult + 2;
            return nResult.ToString();
        }

        [DtmFunction("Bild auf der Seite Sensoreingang ausgeben")]
        [UsedVariables("FbSourceBlock")]
        [UsedFunctions("")]
        public string GetPictureInputSelection(DtmMethodArgument arg)
        {
            // Source blocks 16 and 17 select picture "0"; any other source, including 0, selects
            // "1".
            var nFbSourceBlock = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;

            if (nFbSourceBlock == 16 || nFbSourceBlock == 17)
            {
                return "0";
            }
            else
                return "1";
        }

        [DtmFunction("Bild auf der Seite Leerdistanz ausgeben")]
        [UsedVariables("")]
        [UsedFunctions("IsLinearisationQhTable,IsDistanceMeasurement")]
        public string GetPictureEmptyDistance(DtmMethodArgument arg)
        {
            // Combines the two checks into four picture keys: table plus distance measurement "2",
            // table plus level "3", no table plus distance "0", no table plus level "1".
            if (IsLinearisationQhTable(arg))
            {
                // mit Tabelle
                if (IsDistanceMeasurement(arg))
                    return "2"; // mit Tabelle Distanzmesstechnik
                else
                    return "3"; // mit Tabelle Pegelmesstechnik
            }
            else
            {
                // ohne Tabelle
                if (IsDistanceMeasurement(arg))
                    return "0"; // ohne Tabelle Distanzmesstechnik
                else
                    return "1"; // ohne Tabelle Pegelmesstechnik
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public MetApplications GetMetApplication(DtmMethodArgument arg)
        {
            // The null-conditional returns null when the context has no MetApplications data, and
            // the as-cast also yields null if that data is of another type.
            return arg.Context.MetApplications?.GetData() as MetApplications;
        }

        [DtmFunction("Alle/Ausgewählte Anwendungen zurücksetzen")]
        [UsedVariables("MaxFbCount,FbSourceBlock,AbSourceBlock,MaxAbCount,AbSourceType")]
        [UsedFunctions("IsTwoChannelType,IsTwoChannelApplication")]
        public void DeleteApplication(DtmMethodArgument arg, bool resetAll)
        {
            // A full reset clears every FB source and every AB assignment; this also happens for a
            // two-channel device running a two-channel application, since both channels then share
            // the outputs. Otherwise only the current block and the outputs fed by it are cleared.
            if (resetAll || (IsTwoChannelType(arg) && IsTwoChannelApplication(arg)))
            {
                for (var i = 1; i <= arg.Variables.GetVariable("MaxFbCount").ValueInt; i++)
                {
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", i) != null)
                    {
                        // Setting FbSourceBlock to 0 detaches the measuring point from its input
                        // block.
                        arg.Variables.GetVariable("FbSourceBlock", "FB", i).SetOfflineValue(0);
                    }
                }
                for (var j = 1; j <= arg.Variables.GetVariable("MaxAbCount").ValueInt; j++)
                {
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", j) != null)
                    {
                        // An output is released by setting AbSourceType to 255 and AbSourceBlock
                        // to 0; because the block number is written through ValueInt,
                        // SetOfflineChanged marks it changed explicitly.
                        arg.Variables.GetVariable("AbSourceType", "AB", j).SetOfflineValue(255);
                        arg.Variables.GetVariable("AbSourceBlock", "AB", j).ValueInt = 0;
                        arg.Variables.GetVariable("AbSourceBlock", "AB", j).SetOfflineChanged();
                    }
                }
            }
            else
            {
                for (var i = 1; i <= arg.Variables.GetVariable("MaxFbCount").ValueInt; i++)
                {
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", i) != null)
                    {
                        // The loop visits every FB block but clears only the one equal to
                        // arg.BlockNo.
                        if (i == arg.BlockNo)
                        {
                            arg.Variables.GetVariable("FbSourceBlock", "FB", i).SetOfflineValue(0);
                        }
                    }
                }
                for (var j = 1; j <= arg.Variables.GetVariable("MaxAbCount").ValueInt; j++)
                {
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", j) != null)
                    {
                        // Only outputs whose AbSourceBlock points at the current measuring point
                        // are released; outputs of other points stay as they are.
                        if (arg.Variables.GetVariable("AbSourceBlock", "AB", j).ValueInt == arg.BlockNo)
                        {
                            arg.Variables.GetVariable("AbSourceType", "AB", j).SetOfflineValue(255);
                            arg.Variables.GetVariable("AbSourceBlock", "AB", j).ValueInt = 0;
                            arg.Variables.GetVariable("AbSourceBlock", "AB", j).SetOfflineChanged();
                        }
                    }
                }
            }
        }

        [DtmFunction("Ausgewählte Anwendung(arg.BlockNo) wieder auf Default-Anwendung (appId) zurücksetzen")]
        [UsedVariables("DeviceType,MaxEbCount,MaxFbCount,MaxAbCount,MaxMbCount,MaxTbCount,EbType,FbType,AbType,AbSourceBlock,AbSourceType")]
        [UsedFunctions("SetApplicationFbList,SetMaxRelaisCount,SetMaxCurrentCount,SetDefaultDisplayView,SetDefaultMbType")]
        public void SetNewApplicationToDefault(DtmMethodArgument arg, int appId)
        {
            // appId 0 skips the rebuild and only refreshes the FB application list; both paths end
            // by setting the default display view and MB type.
            if (appId != 0)
            {
                // The formatted device type text is the key used to find this device's entry in
                // the application definitions.
                var deviceType = DocumentationUtil.FormattedVariableValue("DeviceType", arg);
                var maxEbCount = arg.Variables.GetVariable("MaxEbCount").ValueInt;
                var maxFbCount = arg.Variables.GetVariable("MaxFbCount").ValueInt;
                var maxAbCount = arg.Variables.GetVariable("MaxAbCount").ValueInt;
                var maxMbCount = arg.Variables.GetVariable("MaxMbCount").ValueInt;
                var maxTbCount = arg.Variables.GetVariable("MaxTbCount").ValueInt;
                var metVar = new MetV2Functions();
                var applications = metVar.GetMetApplication(arg);
                // The definition is looked up by device type, then by the current block number and
                // appId; a missing entry at any step throws here.
                var ebList = applications.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appId).EbList;
                var fbList = applications.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appId).FbList;
                var abList = applications.Items.GetItemByName(deviceType).ApplicationList.GetItemByApp(arg.BlockNo, appId).AbList;
                var builder = new BlockBuilder(arg.Variables, arg.ParameterList);
                // Each EB block in the definition is recreated with status validModified. Blocks 1
                // and 2 become HART inputs on a HART channel, 11 to 14 become digital inputs, and
                // all others become current inputs. The definition's parameter values are then
                // written offline.
                for (var i = 1; i <= ebList.Count; i++)
                {
                    int nId = ebList[i - 1].BlockNo;
                    // EB-Block neu erzeugen (HART, Digital oder Strom)
                    if ((nId == 1 || nId == 2) && IsHartChannel(arg))
                        builder.CreateBlock(nId, new BlockDefEbHart(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    else if (nId >= 11 && nId <= 14)
                        builder.CreateBlock(nId, new BlockDefEbDigital(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    else
                        builder.CreateBlock(nId, new BlockDefEbStrom(), InstanceVariables.InstanceDataStatusTypes.validModified);

                    string fb = "";
                    foreach (var parameter in ebList[i - 1].Items)
                    {
                        fb = parameter.Name + ": " + parameter.AppValue + " ";
                        arg.Variables.GetVariable(parameter.Name, "EB", nId).SetOfflineValue(parameter.AppValue);
                    }
                }                
                // FB blocks 1 and 2 are recreated as standard measuring points and block 3 as a
                // difference point; other numbers are not recreated, but their parameters are
                // still written.
                for (var i = 1; i <= fbList.Count; i++)
                {
                    int nId = fbList[i - 1].BlockNo;
                    switch (nId)
                    {
                        case 1:
                            builder.CreateBlock(nId, new BlockDefFbStandardMet8xx("1", "TAG No. 1"), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 2:
                            builder.CreateBlock(nId, new BlockDefFbStandardMet8xx("2", "TAG No. 2"), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 3:
                            builder.CreateBlock(nId, new BlockDefFbDifferenceMet8xx("TAG No. 3"), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    string fb = "";
                    foreach (var parameter in fbList[i - 1].Items)
                    {
                        // Parameters with a DictionaryId take localized text from the dictionary
                        // instead of AppValue; FbTag text is cut to its first 16 characters.
                        if (parameter.DictionaryId != null)
                        {
                            var dictionaryToSet = arg.Dictionary.Text(parameter.DictionaryId);
                            fb = parameter.Name + ": " + dictionaryToSet + " ";
                            if (parameter.Name == "FbTag" && dictionaryToSet.Length > 16) dictionaryToSet = dictionaryToSet.Substring(0, 16);
                            arg.Variables.GetVariable(parameter.Name, "FB", nId).SetOfflineValue(dictionaryToSet);   
                        }
                        else
                        {
                            fb = parameter.Name + ": " + parameter.AppValue + " ";
                            arg.Variables.GetVariable(parameter.Name, "FB", nId).SetOfflineValue(parameter.AppValue);
                        }
                    }
                }
                for (var i = 1; i <= abList.Count; i++)
                {
                    int nId = abList[i - 1].BlockNo;
                    // An output entry whose Version is higher than the device firmware's composite
                    // version is skipped entirely; int.Parse throws if Version is not numeric.
                    DeviceVersionInfo deviceInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
                    if (deviceInfo.Composite < int.Parse(abList[i - 1].Version))
                        continue;
                    // Outputs 2 to 4 are recreated as current outputs; relay outputs 1 and 8 to 13
                    // are delegated to NewDefaultAbRelaisMode, which picks the relay block kind
                    // from the definition.
                    switch (nId)
                    {
                        case 2:
                        case 3:
                        case 4:
                            builder.CreateBlock(nId, new BlockDefAbStromStd("1"), InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 1:
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            NewDefaultAbRelaisMode(arg, nId, abList, i);
                            break;
                    }
                    string fb = "";
                    foreach (var parameter in abList[i - 1].Items)
                    {
                        fb = parameter.Name + ": " + parameter.AppValue + " ";
                        // Parameters with no matching variable on the output block are not written
                        // and are only logged to the debug output.
                        if(arg.Variables.Exists(parameter.Name, "AB", nId))
                        { 
                            arg.Variables.GetVariable(parameter.Name, "AB", nId).SetOfflineValue(parameter.AppValue);
                        }
                        else
                        {
                            Debug.WriteLine("SetNewApplicationToDefault block mismatch " + fb);
                        }
                    }
                }
                // A null EbType marks an EB block that does not exist; missing blocks are created
                // with the builder's default status, so they are not marked modified. Numbers
                // outside the listed ranges stay absent.
                for (var i = 1; i <= maxEbCount; i++)
                {
                    if (arg.Variables.GetVariable("EbType", "EB", i) == null)
                    {
                        if ((i == 1 || i == 2) && IsHartChannel(arg))
                            builder.CreateBlock(i, new BlockDefEbHart());
                        if (i >= 11 && i <= 14)
                            builder.CreateBlock(i, new BlockDefEbDigital());
                        if (i == 16 || i == 17)
                            builder.CreateBlock(i, new BlockDefEbStrom());
                    }
                }
                // Any missing FB block is created, block 3 as a difference point marked
                // validModified and the rest as standard points named after their number.
                for (var i = 1; i <= maxFbCount; i++)
                {
                    if (arg.Variables.GetVariable("FbType", "FB", i) == null)
                    {
                        if (i == 3)
                            builder.CreateBlock(i, new BlockDefFbDifferenceMet8xx("TAG No. 3"), InstanceVariables.InstanceDataStatusTypes.validModified);
                        else
                            builder.CreateBlock(i, new BlockDefFbStandardMet8xx(i.ToString(), "TAG No. " + i.ToString()));
                    }
                }
                // These three calls run before the AB loop below, which reads MaxStromCount and
                // MaxRelaisCount.
                SetApplicationFbList(arg);  // bei neuem Block muss die Anwendung der Messstellen (FB-Blöcke) gesetzt werden!!                
                SetMaxRelaisCount(arg);
                SetMaxCurrentCount(arg);
                for (var i = 1; i <= maxAbCount; i++)
                {
                    if (arg.Variables.GetVariable("AbType", "AB", i) == null)
                    {
                        switch (i)
                        {
                            case 2:
                            case 3:
                            case 4:
                                // A current output i is created only while i <= MaxStromCount + 1;
                                // e.g. MaxStromCount 2 creates AB 2 and 3 but not 4.
                                if (!(arg.Variables.GetVariable("MaxStromCount").ValueInt + 1 < i))
                                {
                                    builder.CreateBlock(i, new BlockDefAbStromStd("0"));
                                }
                                break;
                            case 1:
                            case 8:
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                                // A relay output i is created only while i <= MaxRelaisCount + 7;
                                // e.g. MaxRelaisCount 3 allows AB 1, 8, 9 and 10, but not 11 to
                                // 13.
                                if (!(arg.Variables.GetVariable("MaxRelaisCount").ValueInt + 7 < i))
                                {
                                    builder.CreateBlock(i, new BlockDefAbStandardRelais("0"));
                                }
                                break;
                        }
                    }
                    // Existing outputs with no source block (AbSourceBlock 0) are rebuilt as
                    // unassigned defaults marked validModified, using the same count limits, and
                    // their AbSourceType is set to 255.
                    if (arg.Variables.GetVariable("AbSourceBlock", "AB", i) != null && arg.Variables.GetVariable("AbSourceType", "AB", i) != null)
                    {
                        if (arg.Variables.GetVariable("AbSourceBlock", "AB", i).ValueInt == 0)
                        {
                            switch (i)
                            {
                                case 2:
                                case 3:
                                case 4:
                                    if (!(arg.Variables.GetVariable("MaxStromCount").ValueInt + 1 < i))
                                    {
                                        builder.CreateBlock(i, new BlockDefAbStromStd("0"), InstanceVariables.InstanceDataStatusTypes.validModified);
                                    }
                                    break;
                                case 1:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                    if (!(arg.Variables.GetVariable("MaxRelaisCount").ValueInt + 7 < i))
                                    {
                                        builder.CreateBlock(i, new BlockDefAbStandardRelais("0"), InstanceVariables.InstanceDataStatusTypes.validModified);
                                    }
                                    break;
                            }
                            arg.Variables.GetVariable("AbSourceType", "AB", i).ValueInt = 255;
                        }
                    }
                }
                // Only MB block 1 gets a data logger; higher MB numbers up to MaxMbCount are left
                // alone.
                for (var i = 1; i <= maxMbCount; i++)
                {
                    if (i == 1)
                        builder.CreateBlock(i, new BlockDefMBDataLogger());
                }
                // TB blocks are numbered from 0, so loop index i creates TB i - 1; the first gets
                // definition "34" and all later ones "33".
                for (var i = 1; i <= maxTbCount; i++)
                {
                    if (i == 1)
                        builder.CreateBlock(i - 1, new BlockDefTB("34"));
                    else
                        builder.CreateBlock(i - 1, new BlockDefTB("33"));
                }
            }
            else
            {
                SetApplicationFbList(arg);  // bei neuem Block muss die Anwendung der Messstellen (FB-Blöcke) gesetzt werden!!                
            }                        
            SetDefaultDisplayView(arg);
            SetDefaultMbType(arg);
        }

        [DtmFunction("")]
        [UsedVariables("LinTabX,LinTabY")]
        [UsedFunctions("")]
        public void CreateLtBlocks(DtmMethodArgument arg)
        {
            // Creates LT blocks 128 to 130 and sets both X and Y of the table element with index 1
            // to 100 in each.
            var builder = new BlockBuilder(arg.Variables, arg.ParameterList);
            for (var i = 128; i <= 130; i++)
            {                
                builder.CreateBlock(i, new BlockDefLT());
                arg.Variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100d;
                arg.Variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100d;
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("SetMstDefaultValues")]
        public override bool NewEbValueSel(DtmMethodArgument arg)
        {
            // Resets the measuring-point defaults of the current block after the EB value
            // selection changes; it always returns true.
            BlockBuilder.SetMstDefaultValues(arg.BlockNo, arg.Variables);
            return true;
        }

        [DtmFunction("Erzeugt neuen Relaisausgangs-AB falls Betriebsart umgeschaltet wurde")]
        [UsedVariables("AbType,AbRelaisModeLocalSel,AbSourceBlock,AbRelaisModeSel")]
        [UsedFunctions("BlockDefFailureSignalAB,BlockDefAbRelaisPulse,BlockDefAbRelaisTendence,BlockDefAbPumpStRelaisMoni,BlockDefAbStandardRelais")]
        public int NewDefaultAbRelaisMode(DtmMethodArgument arg, int blockNo, AbList abList, int blNo)
        {
            // AbType and AbRelaisModeLocalSel come from the application definition, not from the
            // device; int.Parse throws if either is missing or not numeric.
            var abType = int.Parse(abList[blNo - 1].Items.GetItemByName("AbType").AppValue);
            var abLocal = int.Parse(abList[blNo - 1].Items.GetItemByName("AbRelaisModeLocalSel").AppValue);
            var builder = new BlockBuilder(arg.Variables, arg.ParameterList);
            string abSource;
            // Definition type 6 forces source block "1"; otherwise the definition's AbSourceBlock
            // is used.
            if (abType == 6)
                abSource = "1";
            else
                abSource = abList[blNo - 1].Items.GetItemByName("AbSourceBlock").AppValue;
            // A null abTypeVar means the output block does not exist yet, so the guards below then
            // always create it.
            InstanceVariable abTypeVar = arg.Variables.GetVariable("AbType", "AB", blockNo);
            InstanceVariable abRelModVar = arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo);
            // The local relay mode selects the block kind. Mode 0 always creates a failure-signal
            // output, and 14 to 17 always create a pump monitor that is also given the mode. 12/13
            // create a pulse output unless the definition type is 8 and the block exists, and 5/6
            // create a tendency output unless the type is 13 and the block exists.
            switch (abLocal)
            {
                case 0:
                    builder.CreateBlock(blockNo, new BlockDefFailureSignalAB(), InstanceVariables.InstanceDataStatusTypes.validModified);
                    break;
                case 12:
                case 13:
                    if (abType != 8 || abTypeVar == null)
                    {
                        builder.CreateBlock(blockNo, new BlockDefAbRelaisPulse(abSource), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                case 5:
                case 6:
                    if (abType != 13 || abTypeVar == null)
                    {
                        builder.CreateBlock(blockNo, new BlockDefAbRelaisTendence(abSource), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                    builder.CreateBlock(blockNo, new BlockDefAbPumpStRelaisMoni(abSource, abLocal), InstanceVariables.InstanceDataStatusTypes.validModified);
                    break;
                default:
                    // A standard relay is created unless the definition type is 1, the block and
                    // its relay mode variable exist, and that mode already equals abLocal; the
                    // short-circuit skips reading abRelModVar when it is null.
                    if(!(abType == 1 && abTypeVar != null && abRelModVar != null) || abRelModVar.ValueInt != abLocal)
                    {
                        builder.CreateBlock(blockNo, new BlockDefAbStandardRelais(abSource), InstanceVariables.InstanceDataStatusTypes.validModified);
                    }
                    break;
            }
            // The return value is always 0.
            return 0;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.All)]
        public override string ConfigPageName(DtmContext context)
        {
            // Every device type using this class names its configuration page "Configuration".
            return "Configuration";
        }

        [DtmFunction("Bezeichnung für den ausgewählten EB-Block")]
        [UsedVariables("")]
        [UsedFunctions("FormattedVariableValue")]
        public string GetEbBlockName(DtmMethodArgument arg, string varId, int blNo)
        {
            // Formatting is delegated with the parameter definition for varId and the given block
            // number, so the label reflects blNo rather than arg.BlockNo.
            return DocumentationUtil.FormattedVariableValue(varId, arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName(varId), arg.Dictionary, blNo);
        }

        [DtmFunction("EB-Block wird von der Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("IsOneChannelApplication")]
        public bool IsEbApplicationElement(DtmMethodArgument arg, string[] fbSrc, int blNo)
        {
            // With a one-channel application only fbSrc[1] is compared; otherwise every entry from
            // index 1 up is compared, and index 0 is never used. E.g. fbSrc {"", "16", "17"} with
            // blNo 17 gives false for one channel and true otherwise.
            bool result = false;
            var curBlockNo = arg.BlockNo;
            if (IsOneChannelApplication(arg))
            {
                result = (fbSrc[1] == blNo.ToString());
            }
            else
            {
                for (int i = 1; i < fbSrc.Length; i++)
                {
                    if (fbSrc[i] == blNo.ToString())
                        result = true;
                }
            }

            return result;
        }        

        [DtmFunction("FB-Block wird von der Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("IsOneChannelApplication")]
        public bool IsFbApplicationElement(DtmMethodArgument arg, int fbNo)
        {
            // In a one-channel application an FB block counts only when it is the current block
            // and is 1 or 2. Otherwise every FB block counts except block 3 when measuring point 3
            // is not available.
            bool result = false;
            var curBlockNo = arg.BlockNo;
            if (IsOneChannelApplication(arg))
            {
                if ((fbNo == 1 && curBlockNo == 1) || (fbNo == 2 && curBlockNo == 2))
                    result = true;
            }
            else
            {
                if (fbNo == 3 && !IsMst3Available(arg))
                    result = false;
                else
                    result = true;
            }            
            return result;
        }

        [DtmFunction("AB-Block wird von der Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAbApplicationElement(DtmMethodArgument arg, string[] abSrc, int blNo)
        {
            // abSrc is indexed by output number and holds the source FB number as text; a null
            // entry means the output is not used. One channel: the source must equal the current
            // block 1 or 2. Several channels: any source "1" to "3" counts.
            bool result = false;
            var curBlockNo = arg.BlockNo;
            if (abSrc[blNo] != null)
            {
                if (IsOneChannelApplication(arg))
                {
                    if (curBlockNo == 1 && abSrc[blNo] == "1") result = true;
                    if (curBlockNo == 2 && abSrc[blNo] == "2") result = true;
                }
                else
                {
                    if (abSrc[blNo] == "1" || abSrc[blNo] == "2" || abSrc[blNo] == "3")
                        result = true;
                }
            }
            return result;
        }
        [DtmFunction("AB-Block wird von einer anderen Anwendung benutzt?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool IsAbBlockedApplicationElement(DtmMethodArgument arg, string[] abSrc, int blNo)
        {
            // In a one-channel application an output is blocked when its source is the other
            // channel, e.g. source "2" while block 1 is current. In the multi-channel branch the
            // result is always false.
            bool result = false;
            var curBlockNo = arg.BlockNo;
            if (abSrc[blNo] != null)
            {
                if (IsOneChannelApplication(arg))
                {
                    if (curBlockNo == 1 && abSrc[blNo] == "2") result = true;
                    if (curBlockNo == 2 && abSrc[blNo] == "1") result = true;
                }
                else
                {
                    if (abSrc[blNo] == "1" || abSrc[blNo] == "2" || abSrc[blNo] == "3")
                        result = false;
                }
            }
            return result;
        }
    }
}
