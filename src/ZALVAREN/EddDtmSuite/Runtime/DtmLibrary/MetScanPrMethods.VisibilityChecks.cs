/*
 * Answers a device configuration tool's questions about parameter visibility, enabling,
 * validation, number formatting and reset prompts, and builds the linearisation table grid. Most
 * predicates read the block number, instance variables and context from a DtmMethodArgument,
 * combine IsCompatibleVersion letter checks with communication, device-type or user checks, and
 * return a bool. The three PPP validators read a range from the parameter description, parse the
 * candidate text, mark the variable's status and set a range message on failure.
 * GetSensortypeForDeviceTypeIdMet produces the codes in SensorType. IsMetDistanceAdjustment and
 * ScaledLinTabVisible decide how GetLinTableGridValues signs heights and fills its scaled column.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
    using ZALVAREN.EddDtmSuite.Runtime.Text;

    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Disables the function selection only for AB blocks 8 to 11 whose AbRelaisModeSel is 14,
        /// 15, 16 or 17. Every other case returns true, including other block numbers and a
        /// variable that GetVariable returns as null. For example, block 9 in mode 15 gives false,
        /// and block 5 gives true without any variable being read.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public virtual bool AbFalseSignalFunctionSelEnabled(DtmMethodArgument arg)
        {
            // Block numbers outside 8..11 skip the lookup entirely, so the AB variable is never
            // requested for them.
            if (arg.BlockNo >= 8 &&
                arg.BlockNo <= 11)
            {
                var abRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                if (abRelaisModeSel != null)
                {
                    if (abRelaisModeSel.ValueInt == 14 || abRelaisModeSel.ValueInt == 15 || abRelaisModeSel.ValueInt == 16 || abRelaisModeSel.ValueInt == 17) //Pump = Pumpensteuerung
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Enabled only when ProxyServerActive holds the integer 1. Any other value, including 0,
        /// disables it. The GetVariable result is dereferenced directly, with no null guard as in
        /// the relay checks.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ProxyServerActive")]
        [UsedFunctions("")]
        public bool ProxyServerAciveEnabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProxyServerActive").ValueInt == 1;
        }

        /// <summary>
        /// Shown only when version "T" is compatible and IsZalvarenService holds. The result then
        /// follows IsCommunication. Because &amp;&amp; short-circuits, IsZalvarenService is not
        /// called when the version check fails.
        /// </summary>
        [DtmFunction("Port für TLS sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsCommunication")]
        public virtual bool MailServerTlsPortVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("T", arg.Variables) && IsZalvarenService(arg))
            {
                return IsCommunication(arg);
            }
            return false;
        }

        /// <summary>
        /// Depends on the "T" version check alone, unlike MailServerTlsPortVisible, which also
        /// needs the service and communication checks.
        /// </summary>
        [DtmFunction("TLS anwählbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public virtual bool MailServerTlsActiveVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("T", arg.Variables))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs both version "U" and Ethernet communication. Either missing gives false.
        /// </summary>
        [DtmFunction("LUCOM-Mobilfunkrouter anwählbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication")]
        public virtual bool LucomRouterActiveVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("U", arg.Variables))
            {
                if (IsEthernetCommunication(arg)) return true;
            }
            return false;
        }

        /// <summary>
        /// Adds two conditions to LucomRouterActiveVisible: the service check, and
        /// LucomRouterActive being the string "1". The test uses ValueStr, so it compares text
        /// rather than an integer.
        /// </summary>
        [DtmFunction("LUCOM-Mobilfunkrouter Einstellungen sichtbar?")]
        [UsedVariables("LucomRouterActive")]
        [UsedFunctions("IsCompatibleVersion,IsZalvarenService,IsEthernetCommunication")]
        public virtual bool LucomRouterAdditionalVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("U", arg.Variables) && IsZalvarenService(arg))
            {
                if (IsEthernetCommunication(arg) && arg.Variables.GetVariable("LucomRouterActive").ValueStr == "1") 
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The visible counterpart of AbFalseSignalFunctionSelEnabled's condition: it is true
        /// exactly where that method returns false, but only when version "S" is also compatible.
        /// For example, block 10 in mode 16 on an "S"-compatible device gives true, and the same
        /// block in mode 3 gives false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbRelaisModeSel")]
        public virtual bool PumpSwitchingForceVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("S", arg.Variables))
            {
                if (arg.BlockNo >= 8 &&
                    arg.BlockNo <= 11)
                {
                    var abRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo);
                    if (abRelaisModeSel != null)
                    {
                        if (abRelaisModeSel.ValueInt == 14 || abRelaisModeSel.ValueInt == 15 || abRelaisModeSel.ValueInt == 16 || abRelaisModeSel.ValueInt == 17) //Pump = Pumpensteuerung
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enabled exactly when IsAbPumpWeatherGroup is false. This makes it enabled and disabled
        /// together with AbRelaisOperationModeEnabled.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PumpSwitchingForceEnabled(DtmMethodArgument arg)
        {
            return !IsAbPumpWeatherGroup(arg);
        }

        /// <summary>
        /// Shares its condition with PumpSwitchingForceEnabled, so both controls change state
        /// together.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool AbRelaisOperationModeEnabled(DtmMethodArgument arg)
        {
            return !IsAbPumpWeatherGroup(arg);
        }

        /// <summary>
        /// Shows the force time for AB blocks 8 to 11 whenever AbPumpSwitchingForce is nonzero,
        /// under the "S" version check. A zero value, a null variable or another block hides it.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("AbPumpSwitchingForce")]
        [UsedFunctions("")]
        public virtual bool AbPumpSwitchingForceTimeVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("S", arg.Variables))
            {
                if (arg.BlockNo >= 8 &&
                    arg.BlockNo <= 11)
                {
                    var abRelaisPumpForce = arg.Variables.GetVariable("AbPumpSwitchingForce", "AB", arg.BlockNo);
                    if (abRelaisPumpForce != null)
                    {
                        // Any nonzero value counts, so negative values show the time as well.
                        if (abRelaisPumpForce.ValueInt != 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires version "V", one of the two device type IDs 160391 or 161391, an AB block from
        /// 8 to 11, and a relay mode from 14 to 17. Each comparison in the final test fetches
        /// AbRelaisModeSel again rather than caching it, and the result is not checked for null.
        /// </summary>
        [DtmFunction("Modus der Pumpensteuerung nur bei 391/391 SIL sichtbar")]
        [UsedVariables("AbRelaisModeSel")]
        [UsedFunctions("")]
        public virtual bool AbRelaisOperationModeVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("V", arg.Variables))
            {
                var deviceTypeId = arg.Context.DeviceTypeId;
                if (deviceTypeId == "160391" || deviceTypeId == "161391")
                {
                    if (arg.BlockNo >= 8 && arg.BlockNo <= 11)
                    {
                        if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 14 ||
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 15 ||
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 16 ||
                            arg.Variables.GetVariable("AbRelaisModeSel", "AB", arg.BlockNo).ValueInt == 17)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the relays from item 1 upward and returns true at the first one in mode 14 to 17.
        /// BlockNoFromItemNo maps each item number to its AB block. Four relays are checked, or two
        /// for device type 161391, and only under version "S". For example, on 161391 a pump-mode
        /// relay 3 is never seen, so the result is false.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DisplayGraphPunpControlVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("S", arg.Variables))
            {
                int numberOfRelais = 4;
                if (arg.Context.DeviceTypeId == "161391")
                    numberOfRelais = 2;

                // The loop starts at 1 and includes numberOfRelais, because item numbers, not
                // block numbers, are 1-based here.
                for (int i = 1; i <= numberOfRelais; i++)
                {
                    int blockNo = BlockNoFromItemNo(i, "AB", "relais", arg.Context.DeviceTypeId);

                    var abRelaisModeSel = arg.Variables.GetVariable("AbRelaisModeSel", "AB", blockNo);
                    if (abRelaisModeSel != null)
                    {
                        if (abRelaisModeSel.ValueInt == 14 || 
                            abRelaisModeSel.ValueInt == 15 || 
                            abRelaisModeSel.ValueInt == 16 || 
                            abRelaisModeSel.ValueInt == 17) //Pump = Pumpensteuerung
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when three conditions all hold: version "S", the context user is
        /// ServiceEbene1, and Rs232ProtocollSel equals 4. Any other user level hides it even when
        /// the protocol matches.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("Rs232ProtocollSel")]
        [UsedFunctions("")]
        public bool AdditionalATVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("S", arg.Variables))
            {
                if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
                {
                    if (arg.Variables.GetVariable("Rs232ProtocollSel").ValueInt == 4)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Ethernet communication is tested first, then version "V". Both must hold.
        /// </summary>
        [DtmFunction("Zugriffschutz für WebServer sichtbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsEthernetCommunication")]
        public bool WebServerVisible(DtmMethodArgument arg)
        {
            if (IsEthernetCommunication(arg))
            {
                if (IsCompatibleVersion("V", arg.Variables)) return true;
            }
            return false;
        }

        /// <summary>
        /// Either Ethernet or RS-232 communication qualifies, combined with version "X".
        /// </summary>
        [DtmFunction("DTM-Fernzugriff: PSK ändern")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication,IsRs232Communication")]
        public bool DtmRemoteAccessVisible(DtmMethodArgument arg)
        {
            if (IsEthernetCommunication(arg) || IsRs232Communication(arg))
            {
                if (IsCompatibleVersion("X", arg.Variables))
                {
                    return true;
                }
            }
            return false; 
        }

        /// <summary>
        /// Stricter than DtmRemoteAccessVisible in one way: the context must also report
        /// CommunicationPossible. It checks version "V" instead of "X", so the two methods can
        /// disagree for the same device.
        /// </summary>
        [DtmFunction("DTM-Fernzugriff: PSK anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion,IsEthernetCommunication,IsRs232Communication")]
        public bool DtmRemoteAccessShowPSK(DtmMethodArgument arg)
        {
            if ((IsEthernetCommunication(arg) || IsRs232Communication(arg)) && arg.Context.CommunicationPossible)
            {
                if (IsCompatibleVersion("V", arg.Variables))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides by device type before any version check. 160391 is always visible and 161391
        /// never is. 160693, 160624 and 160625 break out of the switch and depend on version "D".
        /// Any other type returns false.
        /// </summary>
        [DtmFunction("Zugriffschutz für DTM-Bedienung sichtbar?")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool DtmOperationVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            switch (arg.Context.DeviceTypeId)
            {
                case "160391":
                    ret = true;
                    return ret;
                case "161391":
                    ret = false;
                    return ret;
                // These three cases only leave the switch, so the version test after it decides
                // their result.
                case "160693":
                    break;
                case "160624":
                    break;
                case "160625":
                    break;
                default:
                    return ret;
            }

            if (IsCompatibleVersion("D", arg.Variables)) ret = true;

            return ret;
        }

        /// <summary>
        /// Depends only on version "V" compatibility.
        /// </summary>
        [DtmFunction("Hinweis zur Schleichmengenunterdrückung anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool TotalizerNoteVisible(DtmMethodArgument arg)
        {
            if (IsCompatibleVersion("V", arg.Variables))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports a real-time clock for every argument. The argument is not inspected.
        /// </summary>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Returns true for every argument. Being virtual, a derived class can narrow it.
        /// </summary>
        [DtmFunction("Abfrage, ob der zu prüfende MB für den Akku/Batteriestatus beim VIS-Event benutzt wird")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsNotVisAccuEvent(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Validates a candidate text for PppRetry against RangeMin and RangeMax taken from the
        /// parameter description, with "0" and "1" passed as the last GetPropertyValue argument.
        /// Text that does not parse, or that lies outside the inclusive range, marks the variable
        /// invalidModified and puts a range message in OutParameter. Otherwise the status becomes
        /// allDataLoaded. For example, a range 0 to 10 with "12" returns false with a "0...10"
        /// range text.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Wahlwiederholung (Dial-out)")]
        [UsedVariables("PppRetry")]
        [UsedFunctions("")]
        public bool ValidationPppRetry(DtmMethodArgument arg)
        {
            var pppRetry = arg.ParameterList.Items.GetItemByName("PppRetry");

            int iMinValue = IntParse((string)pppRetry.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int iMaxValue = IntParse((string)pppRetry.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            int iValueToCheck = arg.Variables.GetVariable("PppRetry").ValueInt;
            bool isOk = true;
            // Any exception from IntParse is swallowed and treated as invalid input, so
            // non-numeric text such as "abc" fails validation instead of propagating.
            try
            {
                iValueToCheck = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isOk = false;
            }
            if (isOk)
            {
                // Both bounds are inclusive: with a range 0 to 10, both 0 and 10 pass.
                if (iValueToCheck < iMinValue || iValueToCheck > iMaxValue)
                {
                    isOk = false;
                }
            }
            // The status is written on both outcomes, so a later successful check clears an
            // earlier invalidModified mark.
            if (isOk)
            {
                arg.Variables.GetVariable("PppRetry").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                arg.Variables.GetVariable("PppRetry").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                // The bounds are ints, so "0.###" prints them without decimals, e.g. "3...60". The
                // text is passed to the dictionary entry as its argument.
                arg.OutParameter = arg.Dictionary.Text("martin_sId_31", string.Format("{0:0.###}", iMinValue) + "..." + string.Format("{0:0.###}", iMaxValue));
            }
            return isOk;
        }

        /// <summary>
        /// Same parse, range and status flow as ValidationPppRetry, applied to PppIdleTimeIn with
        /// its own RangeMin and RangeMax.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Idle-Time (Dial-in)")]
        [UsedVariables("PppIdleTimeIn")]
        public bool ValidationPppIdleTimeIn(DtmMethodArgument arg)
        {
            var pppIdleTimeIn = arg.ParameterList.Items.GetItemByName("PppIdleTimeIn");

            int iMinValue = IntParse((string)pppIdleTimeIn.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int iMaxValue = IntParse((string)pppIdleTimeIn.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            int iValueToCheck = arg.Variables.GetVariable("PppIdleTimeIn").ValueInt;

            bool isOk = true;
            try
            {
                iValueToCheck = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isOk = false;
            }
            if (isOk)
            {
                if (iValueToCheck < iMinValue || iValueToCheck > iMaxValue)
                {
                    isOk = false;
                }
            }
            if (isOk)
            {
                arg.Variables.GetVariable("PppIdleTimeIn").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                arg.Variables.GetVariable("PppIdleTimeIn").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.OutParameter = arg.Dictionary.Text("martin_sId_31", string.Format("{0:0.###}", iMinValue) + "..." + string.Format("{0:0.###}", iMaxValue));
            }
            return isOk;
        }

        /// <summary>
        /// Same parse, range and status flow as ValidationPppRetry, applied to PppIdleTimeOut.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Idle-Time (Dial-out)")]
        [UsedVariables("PppIdleTimeOut")]
        [UsedFunctions("")]
        public bool ValidationPppIdleTimeOut(DtmMethodArgument arg)
        {
            var pppIdleTimeOut = arg.ParameterList.Items.GetItemByName("PppIdleTimeOut");

            int iMinValue = IntParse((string)pppIdleTimeOut.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
            int iMaxValue = IntParse((string)pppIdleTimeOut.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));
            int iValueToCheck = arg.Variables.GetVariable("PppIdleTimeOut").ValueInt;

            bool isOk = true;
            try
            {
                iValueToCheck = IntParse(arg.ValueToCheck);
            }
            catch
            {
                isOk = false;
            }
            if (isOk)
            {
                if (iValueToCheck < iMinValue || iValueToCheck > iMaxValue)
                {
                    isOk = false;
                }
            }
            if (isOk)
            {
                arg.Variables.GetVariable("PppIdleTimeOut").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
            else
            {
                arg.Variables.GetVariable("PppIdleTimeOut").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.OutParameter = arg.Dictionary.Text("martin_sId_31", string.Format("{0:0.###}", iMinValue) + "..." + string.Format("{0:0.###}", iMaxValue));
            }
            return isOk;
        }

        /// <summary>
        /// An empty child list does nothing. XML that fails to load is written to the debug output
        /// under the DTM system tag and aborts without touching any block. Otherwise each EB block
        /// gets a fresh argument carrying its own block number, and GetEbInfos is called with the
        /// same parsed document.
        /// </summary>
        public override void PrintPreparation(DtmMethodArgument arg, string sChildList)
        {
            if (sChildList != "")
            {
                XmlDocument xmlChildList = new XmlDocument();

                try
                {
                    xmlChildList.LoadXml(sChildList);
                }
                catch (Exception ex)
                {
                    Debug.Write("Error in ChildList:" + ex.Message + "\n" + sChildList, arg.Context.DtmSystemTag);
                    return;
                }
                // Iterates by index over the EB group's blocks and uses each block's BlockNoInt,
                // not the loop index, as the block number of the temporary argument.
                for (int i = 0; i < arg.Variables.Groups["EB"].Blocks.Count; i++)
                {
                    DtmMethodArgument daiTemp = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary,
                        arg.Variables.Groups["EB"].Blocks[i].BlockNoInt, null);
                    GetEbInfos(daiTemp, xmlChildList);
                }
            }
        }

        /// <summary>
        /// Maps a unit code to a number of decimal places. min is fixed at 4. min2 and hmin start
        /// at 2 and 4, and a nonzero dzpStandard replaces both. For example, code 49 gives 4-3=1 by
        /// default, but with dzpStandard 2 it gives 2-3=-1, which is clamped to 0. Codes 57, 106
        /// and 39 are fixed, and unlisted codes get 4.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpStandard)
        {
            int dzp = 0; //Value to return
            int min = 4; //Base decimalpoints
            int min2 = 2; //Base decimalpoints
            int hmin = 4;
            // A dzpStandard of 0 keeps the defaults, so 0 cannot be used to request zero decimals
            // for codes 153 or 44 to 49.
            if (dzpStandard != 0)
            {
                min2 = dzpStandard;
                hmin=dzpStandard;  
            }

            switch (mehX)
            {
                case 8: dzp = min - 2; break;
                case 7: dzp = min; break;
                case 6: dzp = min; break;
                case 11: dzp = min - 4; break;
                case 12: dzp = min - 1; break;
                case 237: dzp = min; break;
                case 1: dzp = min - 1; break;
                case 3: dzp = min - 1; break;
                case 4: dzp = min - 3; break;
                case 2: dzp = min; break;
                case 5: dzp = min - 1; break;
                case 9: dzp = min - 3; break;
                case 10: dzp = min; break;
                case 153: dzp = min2; break;
                case 49: dzp = hmin-3; break;
                case 48: dzp = hmin-2; break;
                case 45:
                case 242: dzp = hmin; break;
                case 47: dzp = hmin - 1; break;
                case 44: dzp = hmin; break;
                case 57: dzp = 2; break;
                case 106: dzp = 2; break;
                case 39: dzp = 3; break;

                default:
                    dzp = 4;
                    break;
            }
            // Only the subtracting cases can go negative, e.g. code 11 gives 4-4=0, and hmin-3
            // with a small dzpStandard gives below 0. The clamp keeps the result usable as a digit
            // count.
            if (dzp < 0) dzp = 0;
            return dzp;
        }

        /// <summary>
        /// For a positive block number, returns FbScalingFormat of that FB block. Any exception
        /// during the lookup is swallowed. Block 0, negative blocks and failures all fall back to
        /// 4.
        /// </summary>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            try
            {
                if (arg.BlockNo > 0)
                    return arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;

            }
            catch
            {
            }
            return 4;
        }

        /// <summary>
        /// Chooses the format by TrendValueSel of the TB block. Source 3 uses the scaling-format
        /// lookup. Any other source passes TrendValueUnit to FormatInfo as the unit code.
        /// </summary>
        public override int TrendValueFormat(DtmMethodArgument arg)
        {
            int ret = 4;
            int source = arg.Variables.GetVariable("TrendValueSel", "TB", arg.BlockNo).ValueInt;
            if (source == 3)
                ret = FormatInfoScaling(arg);
            else
            {
                int unit = arg.Variables.GetVariable("TrendValueUnit", "TB", arg.BlockNo).ValueInt;
                ret = FormatInfo(arg, unit);
            }
            return ret;
        }



        /// <summary>
        /// Parses resetInfo as XML and reads the integer "id" attribute of the root element.
        /// Malformed XML or a missing or non-numeric id throws, because nothing here catches it.
        /// The id selects a dictionary text. Ids not listed, such as 5, return an empty string.
        /// </summary>
        public override String ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
        {
            XmlDocument xmlResetInfo = new XmlDocument();
            xmlResetInfo.LoadXml(resetInfo);
            int id = int.Parse(xmlResetInfo.DocumentElement.GetAttribute("id"));
            string metText = "";
            switch (id)
            {
                case 4:
                case 18:
                    metText = dictionary.Text("6121");
                    break;
                case 1:
                    metText = dictionary.Text("6122");
                    break;
                case 6:
                    metText = dictionary.Text("180");
                    break;
                case 2000:
                case 2001:
                case 2002:
                case 2003:
                case 2004:
                case 2005:
                    metText = dictionary.Text("martin_sId_45");
                    break;
                case 21:
                    metText = dictionary.Text("martin_sId_185");
                    break;
                // Id 1500 is the only case that depends on the device: a temporary argument wraps
                // devData so that IsCompatibleVersion can check version "V" and choose between two
                // texts.
                case 1500:
                    {
                        DtmMethodArgument dtmMethodArgument =
                            new DtmMethodArgument(devData, context, dictionary);

                        if (IsCompatibleVersion("V", dtmMethodArgument.Variables))
                            metText = dictionary.Text("Paul_sId_150619_082016");
                        else
                            metText = dictionary.Text("6407");

                    }
                    break;
                case 23:
                    metText = dictionary.Text("Martin_sId_1a");
                    break;
                case 26:
                    metText = dictionary.Text("Paul_sId_160616_072625");
                    break;
            }
            return metText;
        }

        #region Met Scan and Pro
        /// <summary>
        /// Sensor type codes of FbSensorType, as listed in GetSensortypeForDeviceTypeIdMet.
        /// </summary>
        public static class SensorType
        {
            public const int Unknown = 0;
            public const int NormalPressure = 1;
            public const int LowerPressure = 2;
            public const int Sonic = 3;
            public const int Pulse = 4;
            public const int Flex = 5;
            public const int Capacitive = 6;
            /// <summary>
            /// Codes 7, 9 to 12 and 15 from the list in GetSensortypeForDeviceTypeIdMet have no
            /// constant here.
            /// </summary>
            public const int Probe = 8;
            public const int GenericRadar = 13;
            public const int HighPressure = 14;
        }

        /// <summary>
        /// The checks run in a fixed order. An empty manufacturer gives 13. Otherwise, a name
        /// beginning with the fixed ten-character prefix gives 2, whatever the manufacturer.
        /// Manufacturer "98" is resolved by type ID. Every other manufacturer gives 13. Only the
        /// codes 0 to 6, 13 and 14 can be returned, so Probe (8) never comes from here.
        /// </summary>
        public static int GetSensortypeForDeviceTypeIdMet(string manufacturerId, string typeId, string name)
        {
            // 0 = unknown
            // 1 = NormalPressure
            // 2 = LowerPressure
            // 3 = Sonic
            // 4 = Pulse
            // 5 = Flex
            // 6 = Capacitive
            // 7 = Ultrasonic
            // 8 = Probe
            // 9 = Nivotester
            // 10= Point
            // 11= Density
            // 12= AreaVolume
            // 13= GenericRadar
            // 14: High pressure
            // 15: Bypass

            int sensortype = 0;

            if (manufacturerId == "")
            {
                sensortype = SensorType.GenericRadar; //DR 1098 alle in 13
            }
            else if (name.Length >= 10 && name.Substring(0, 10) == "VEGADIF 55")
            {
                sensortype = SensorType.LowerPressure; // For new device no more VEGADIFF device revision are available
            }
            else
            {
                if (manufacturerId == "98")
                {
                    switch (typeId)
                    {
                        // This is the only path to Unknown (0): manufacturer "98" with an empty
                        // type ID.
                        case "":
                            sensortype = SensorType.Unknown;
                            break;
                        case "224": //VEGABAR 52
                            sensortype = SensorType.LowerPressure;
                            break;
                        case "170611":  //VEGAPOINT X pointlevel measurement
                        case "170621":  //VEGAPOINT
                            sensortype = SensorType.GenericRadar;
                            break;
                        case "90000": // DR 1098 alle mit 13 beantwortet
                        case "91000":
                        case "92000":
                        case "94000":
                            sensortype = SensorType.GenericRadar;
                            break;
                        // Type IDs not listed above are parsed by ZalvarenSubDeviceId, and its
                        // MeasType decides the code. For example, a cap type gives 6 and a son
                        // type gives 3. Any measuring type not named falls back to 13.
                        default:
                            {
                                ZalvarenSubDeviceId deviceType = new ZalvarenSubDeviceId(typeId);
                                switch (deviceType.MeasType)
                                {
                                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                        sensortype = SensorType.NormalPressure;
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                                        sensortype = SensorType.Capacitive;
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                                        //G3 DTMs will be create for PS61 and EL64
                                        if (typeId == "31067") // PS61
                                            sensortype = SensorType.HighPressure;
                                        else
                                            sensortype = SensorType.Flex;
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                                    case ZalvarenSubDeviceId.MeasuringTypes.fmcw:
                                    case ZalvarenSubDeviceId.MeasuringTypes.fmcwV2: // DR 1098 alle in fmcw mehrfach auf 13
                                        sensortype = SensorType.Pulse;
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                                        sensortype = SensorType.Sonic;
                                        break;
                                    case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
                                    case ZalvarenSubDeviceId.MeasuringTypes.proTracG3:
                                        sensortype = SensorType.GenericRadar; //For PRO, DR 1098  IF KEIN fmcw, dann 13
                                        break;
                                    default:
                                        sensortype = SensorType.GenericRadar;
                                        break;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    sensortype = SensorType.GenericRadar; //DR 1098 alle in 13
                }
            }

            return sensortype;
        }

        /// <summary>
        /// True for the FbSensorType codes Pulse, Flex, Sonic and HighPressure, and false for every
        /// other code, including pressure and capacitive. GetLinTableGridValues uses it to choose
        /// the sign of the height range.
        /// </summary>
        public static bool IsMetDistanceAdjustment(DtmMethodArgument arg)
        {
            int iSensorType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            switch (iSensorType)
            {
                case SensorType.Pulse:
                case SensorType.Flex:
                case SensorType.Sonic:
                case SensorType.HighPressure:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region TableControl
        /// <summary>
        /// Builds the linearisation grid with five columns: row number, X percent, Y percent,
        /// physical height from X, and scaled value from Y. The variable names come from
        /// LinTableParameterNames. The table is the LT block selected by FbLinearisationTypeSel.
        /// Rows run up to and including the first X of at least 100. When ScaledLinTabVisible is
        /// false, the scaled column uses the range 0..1 with three decimals.
        /// </summary>
        [DtmFunction("Daten für Anzeige der Linearisierung im Tabellen-Control")]
        [UsedVariables("MaxScaledValue, MinScaledValue,ScalingFormat,AdjustMaxPhysical,AdjustMinPhysical")]
        [UsedFunctions("")]
        public TableValues GetLinTableGridValues(DtmMethodArgument arg)
        {
            string StartHeightParameter, EndHeightParameter, MaxScaledValueName, MinScaledValueName, ScalingFormatValueName, ScaledHeightVariable;
            LinTableParameterNames(arg, out MinScaledValueName, out MaxScaledValueName, out EndHeightParameter, out StartHeightParameter, out ScalingFormatValueName, out ScaledHeightVariable);
            
            // is it a distance measurement?
            bool isMetDistanceAdjustment = IsMetDistanceAdjustment(arg);
            bool ScaledValuesVisible = ScaledLinTabVisible(arg);
            // Distance measurements keep the start-to-end direction and others reverse it. For
            // example, start 0 and end 5 give a height range of 5 for a distance sensor and -5
            // otherwise.
            double hFactor = isMetDistanceAdjustment ? 1 : -1;

            double scaledMin = 0.0, scaledMax = 1.0;
            int scaleFormat = 3;
            // Is scaling visible
            if (ScaledValuesVisible)
            {
                // get scaling range
                scaledMin = arg.Variables.GetVariable(MinScaledValueName, "FB", arg.BlockNo).ValueDbl;
                scaledMax = arg.Variables.GetVariable(MaxScaledValueName, "FB", arg.BlockNo).ValueDbl;
                // get scale format, if exists
                if (ScalingFormatValueName != null && arg.Variables.Exists(ScalingFormatValueName, "FB", arg.BlockNo))
                {
                    scaleFormat = arg.Variables.GetVariable(ScalingFormatValueName, "FB", arg.BlockNo).ValueInt;
                }
            }

            // get selected linearization table
            int currentTable = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo).ValueInt;
            InstanceVariableArray lintabXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", currentTable);
            InstanceVariableArray lintabYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", currentTable);

            double start = arg.Variables.GetVariable(StartHeightParameter, "FB", arg.BlockNo).ValueDbl;
            double end = arg.Variables.GetVariable(EndHeightParameter, "FB", arg.BlockNo).ValueDbl;
            double heightRange = (end - start) * hFactor;

            double scaledValueRange = scaledMax - scaledMin;
            string scaledValueFormat = "0." + new string('0', scaleFormat);

            // The number of height decimals shrinks as the range grows: floor(4 - log10|range|),
            // not below 0. For example, range 5 gives floor(3.30)=3, range 2000 gives 0, and range
            // 0.05 gives 5. A zero range uses 3 instead of taking the log of 0.
            string valueFormat = "0." + new string('0', (heightRange != 0) ? (int)Math.Max(Math.Floor(4 - Math.Log10(Math.Abs(heightRange))), 0.0) : 3);

            int count = 5;
            int perCentCount = 0;

            // Count points <100%
            for (int i = 0; i < lintabXArray.Variables.Count; i++)
            {
                double val = lintabXArray.Variables["LinTabX" + i].ValueDbl;
                perCentCount = i + 1;
                if (val >= 100.0)
                    break;
            }

            TableValues tabVal = new TableValues(count, perCentCount);

            for (int row = 0; row < perCentCount; row++)
            {
                InstanceVariable variable = lintabXArray.Variables["LinTabX" + row.ToString()];
                // X is a percentage of the height range. For example, X 50 with range -5 gives
                // -2.5.
                double physical = (variable.ValueDbl / 100.0) * heightRange;
                tabVal.TableCols[0].TableRows[row] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = string.Format("{0}", row+1)
                };
                // Columns 1 to 4 carry change, default and validity flags. IsValid is false only
                // for invalidModified.
                tabVal.TableCols[1].TableRows[row] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = string.Format("{0:0.00}", variable.ValueDbl),
                    IsChanged = variable.Modified != 0,
                    IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = variable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };
                // From here on, variable refers to the LinTabY entry, so columns 2, 3 and 4 all
                // take their flags from it. Column 3's value still comes from the earlier X-based
                // physical.
                variable= lintabYArray.Variables["LinTabY" + row.ToString()];
                tabVal.TableCols[2].TableRows[row] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = string.Format("{0:0.00}", variable.ValueDbl),
                    IsChanged = variable.Modified != 0,
                    IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = variable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };
                // Y is a percentage of the scaled range. For example, scaled 0..1000 with Y 25
                // gives 250, and the hidden-scaling default 0..1 gives 0.25, shown as "0.250".
                double scaled = scaledMin + scaledValueRange * variable.ValueDbl / 100.0;
                tabVal.TableCols[3].TableRows[row] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = physical.ToString(valueFormat) ?? "",
                    IsChanged = variable.Modified != 0,
                    IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = variable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };
                tabVal.TableCols[4].TableRows[row] = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table.TableCell()
                {
                    Text = scaled.ToString(scaledValueFormat) ?? "",
                    IsChanged = variable.Modified != 0,
                    IsDefault = variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData,
                    IsValid = variable.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified
                };


            }
            return tabVal;
        }

        /// <summary>
        /// Combines dictionary text "2003" with the name of the FbUnitSel unit in square brackets.
        /// The name is looked up in the unit table selected by the context's type data.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Füllhöhe")]
        [UsedVariables("FbUnitSel")]
        [UsedFunctions("")]
        public string GetLinTableHeightHeader(DtmMethodArgument arg)
        {
            int unitId = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            return arg.Dictionary.Text("2003") + " [" + unitList.Unit(unitId) + "]";
        }


        /// <summary>
        /// The name of the scaled-unit variable comes from LinTableParameterNames. If that variable
        /// does not exist in the FB block, only dictionary text "10" is returned, without a unit in
        /// brackets.
        /// </summary>
        [DtmFunction("Linearisierung Spaltenüberschrift Skaliert")]
        [UsedVariables("ScalingUnitSel")]
        [UsedFunctions("")]
        public string GetLinTableScaledHeader(DtmMethodArgument arg)
        {
            string StartHeightParameter, EndHeightParameter, MaxScaledValueName, MinScaledValueName, ScalingFormatValueName, ScaledHeightVariable;
            LinTableParameterNames(arg, out MinScaledValueName, out MaxScaledValueName, out EndHeightParameter, out StartHeightParameter, out ScalingFormatValueName, out ScaledHeightVariable);

            if (!arg.Variables.Exists(ScaledHeightVariable, "FB", arg.BlockNo))
                return arg.Dictionary.Text("10");
            else
            {
                int unitId = arg.Variables.GetVariable(ScaledHeightVariable, "FB", arg.BlockNo).ValueInt;
                var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
                return arg.Dictionary.Text("10") + " [" + unitList.Unit(unitId) + "]";
            }
        }

        /// <summary>
        /// Reads FbType, not FbSensorType, and compares it with the SensorType codes. If FbType is
        /// missing, the result is false. Otherwise it is true only when FbUnitSel is 44, 45, 47, 48
        /// or 49 and the type is LowerPressure, Sonic, NormalPressure, Probe or Flex. These are the
        /// same unit codes FormatInfo formats from hmin.
        /// </summary>
        public virtual bool ScaledLinTabVisible(DtmMethodArgument arg)
        {
            var sensorType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            if (sensorType != null)
            {
                var choosenUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
                switch (choosenUnit)
                {
                    case 44:
                    case 45:
                    case 47:
                    case 48:
                    case 49:
                        return sensorType.ValueInt == SensorType.LowerPressure || sensorType.ValueInt == SensorType.Sonic || sensorType.ValueInt == SensorType.NormalPressure || sensorType.ValueInt == SensorType.Probe || sensorType.ValueInt == SensorType.Flex;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The exact inverse of ScaledLinTabVisible, so the note appears exactly when the grid's
        /// scaled column uses the 0..1 default.
        /// </summary>
        [DtmFunction("Hinweis anzeigen falls keine Füllhöhe in Lintab. Editor sichtbar ist")]
        [UsedVariables("")]
        [UsedFunctions("ScaledLinTabVisible")]
        public bool LintabEditNoteVisible(DtmMethodArgument arg)
        {
            return !ScaledLinTabVisible(arg);
        }

        #endregion
    }
}
