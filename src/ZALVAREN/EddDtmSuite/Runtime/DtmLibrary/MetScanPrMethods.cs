/*
 * Supplies device-type-specific rules for a family of devices on top of DtmMethodsBase. Most
 * decisions switch on the context's DeviceTypeId or the SubDeviceType variable, then read or write
 * InstanceVariables by name and block number. Firmware gates go through IsCompatibleVersion, which
 * looks up a per-type minimum in CompatibleVersion for a letter group and compares it with
 * FirmwareVersion; CheckSiUnit, CheckSilVersion, ApprovalWhgVisible, CheckProxyServerVisible and
 * LtCount all build on it. SetDefaultConfiguration fills a fresh instance per type, and for type
 * 161391 it also applies ChangeSil, which rewrites block counts and AB blocks 2, 10 and 11.
 * BlockArrayNodeFilter and GetChangedStatusForPage both tie child AB and PB blocks to a parent FB
 * through the source-block variables: the first decides which children belong under a parent node,
 * the second which variables feed a page's change flags.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// HART codes of the length units feet and meter.
        /// </summary>
        public enum UnitConstants { feet = 44, meter = 45 }

        /// <summary>
        /// Scaling unit groups (measured quantities) of SkalierungMessgroesse; SkalierungsMehListe
        /// lists the units of each group.
        /// </summary>
        public enum Messgroessen
        {
            Messgroesse_Null = 0,
            Messgroesse_LUFT = 1,
            Messgroesse_DURCHFLUSS = 2,
            Messgroesse_MASSE = 3,
            Messgroesse_SPANNUNGSMESSUNG = 4,
            Messgroesse_TEMPERATUR = 5,
            Messgroesse_VOLUMEN = 7,
            Messgroesse_SUMMENZAHLER = 10,
        }

        /// <summary>
        /// FbType codes: 7 is a difference measurement, 8 a measuring point with totalizer.
        /// </summary>
        public enum FbTypes { DifflowMeasurement_e = 7, Category_Totalizer_e = 8 }

        /// <summary>
        /// Codes of FbLinearisationTypeSel (see Linearisierung).
        /// </summary>
        public enum LinearizationTypes { Free = 3, Ramp = 8 }

        /// <summary>
        /// FbSourceBlock of the second onboard sensor input.
        /// </summary>
        public enum SourceBlock { Sensor2 = 2 }

        /// <summary>
        /// Protection state numbers of the KeyStorage entry (see GetKeyStorageProtectionStates).
        /// </summary>
        public enum AccessibilityState { CompleteAccessAllowed = 1, DisplayOnly = 2, AdjustmentAndDisplay = 3 }

        public const int Met391SilParameterMask = 4096; // initial value = 4096

        #region Constructor
        public MetScanPrMethods()
        {
        }
        #endregion

        #region Create Change Counter
        /// <summary>
        /// Returns the change-counter variable names as one comma-separated string, the same for
        /// every device type handled by this class.
        /// </summary>
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            return "ChangeCounterAb,ChangeCounterEb,ChangeCounterFb,ChangeCounterPb,ChangeCounterMb,ChangeCounterCb,ChangeCounterTb,ChangeCounterSb,ChangeCounterLinTable,ChangeCounterFile1,ChangeCounterFile2,ChangeCounterFile3";
        }
        #endregion

        #region SgParameterSetView
        /// <summary>
        /// Builds "label: value" from dictionary text 31060 and the displayed form of
        /// CommunicationHardwareSel, which DocumentationUtil formats with that variable's
        /// parameter-list item.
        /// </summary>
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return string.Format(
                "{0}: {1}",
                arg.Dictionary.Text("31060"),
                DocumentationUtil.FormattedVariableValue(
                    arg.Variables.GetVariable("CommunicationHardwareSel"),
                    arg.Context,
                    arg.Variables,
                    arg.ParameterList.Items.GetItemByName("CommunicationHardwareSel"),
                    arg.Dictionary, 0, "none"));
        }
        #endregion

        #region CheckSupportedFunction
        /// <summary>
        /// Chooses the version table from the device type ID, and the letter group then chooses the
        /// entry in that table. An ID not listed here, such as 162140, gets a freshly constructed
        /// DeviceVersionInfo without consulting any table. Example: "160391" with group "R" goes to
        /// Met391Versions and yields DeviceVersionInfo(1010020).
        /// </summary>
        public virtual DeviceVersionInfo CompatibleVersion(string deviceTypeId, string versionGroup)
        {
            DeviceVersionInfo version = new DeviceVersionInfo();
            switch (deviceTypeId)
            {
                case "160624":
                case "160625":
                case "160693":
                    version = MetVersions(versionGroup);
                    break;
                case "160391":
                    version = Met391Versions(versionGroup);
                    break;
                case "161391":
                    version = Met1391Versions(versionGroup);
                    break;
                case "160662":
                    version = Prad62Versions(versionGroup);
                    break;
                case "160761":
                case "160762":
                    version = PlicsMobileVersions(versionGroup);
                    break;
                case "160763":
                    version = PlicsMobile2Versions(versionGroup);
                    break;
            }
            return version;
        }

        /// <summary>
        /// Returns false when the instance has no FirmwareVersion variable. Otherwise it compares
        /// that variable's integer value against the Composite of the threshold found for
        /// SubDeviceType and versionGroup. Example: type 160624 with group "Q" selects
        /// DeviceVersionInfo(1093001) from MetVersions, and the result is true once
        /// FirmwareVersion's ValueInt reaches that Composite.
        /// </summary>
        public bool IsCompatibleVersion(string versionGroup, InstanceVariables vars)
        {
            DeviceVersionInfo compareVersion = new DeviceVersionInfo();
            var firmwareVersion = vars.GetVariable("FirmwareVersion");
            if (firmwareVersion == null)
                return false;
            compareVersion = CompatibleVersion(vars.GetVariable("SubDeviceType").ValueStr, versionGroup);
            return firmwareVersion.ValueInt >= compareVersion.Composite;
        }
        #endregion

        #region Check Versions
        /// <summary>
        /// True only when SiUnit exists, holds 1, and the firmware reaches version group "Q". A
        /// missing SiUnit or FirmwareVersion gives false.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("SiUnit,FirmwareVersion")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool retVal = false;
            InstanceVariable siVar = arg.Variables.GetVariable("SiUnit");
            if (siVar != null)
                if (siVar.ValueInt == 1)
                    if (IsCompatibleVersion("Q", arg.Variables))
                        retVal = true;
            return retVal;
        }

        /// <summary>
        /// Thresholds for types 160624, 160625 and 160693, one per letter group, rising from B
        /// (1020000) to X (1098001). Any string not listed, including null, which a C# string
        /// switch sends to default, gets 1000000.
        /// </summary>
        public DeviceVersionInfo MetVersions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "B":
                    return new DeviceVersionInfo(1020000);
                case "C":
                    return new DeviceVersionInfo(1030000);
                case "D":
                    return new DeviceVersionInfo(1042000);
                case "E":
                    return new DeviceVersionInfo(1060000);
                case "F":
                    return new DeviceVersionInfo(1070000);
                case "G":
                    return new DeviceVersionInfo(1075000);
                case "H":
                    return new DeviceVersionInfo(1075025);
                case "I":
                    return new DeviceVersionInfo(1076000);
                case "J":
                    return new DeviceVersionInfo(1077000);
                case "K":
                    return new DeviceVersionInfo(1080000);
                case "L":
                    return new DeviceVersionInfo(1083000);
                case "M":
                    return new DeviceVersionInfo(1083015);
                case "N":
                    return new DeviceVersionInfo(1090000);
                case "O":
                    return new DeviceVersionInfo(1091001);
                case "Q":
                    return new DeviceVersionInfo(1093001);
                case "R":
                    return new DeviceVersionInfo(1093020);
                case "S":
                    return new DeviceVersionInfo(1094001);
                case "T":
                    return new DeviceVersionInfo(1096000);
                case "U":
                    return new DeviceVersionInfo(1096001);
                case "V":
                    return new DeviceVersionInfo(1096024);
                case "X":
                    return new DeviceVersionInfo(1098001);
                default:
                    return new DeviceVersionInfo(1000000); //Standardwert, da niedrigste Version
            }
        }

        /// <summary>
        /// Thresholds for type 160391, starting at group "O". Every other string gets the
        /// DeviceVersionInfo built by the parameterless constructor.
        /// </summary>
        public DeviceVersionInfo Met391Versions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "O":
                    return new DeviceVersionInfo(1003001); //erste Version, standardwert
                case "P":
                    return new DeviceVersionInfo(1005000);
                case "Q":
                    return new DeviceVersionInfo(1010001);
                case "R":
                    return new DeviceVersionInfo(1010020);
                case "S":
                    return new DeviceVersionInfo(1020001);
                case "T":
                    return new DeviceVersionInfo(1040000);
                case "U":
                    return new DeviceVersionInfo(1040001);
                case "V":
                    return new DeviceVersionInfo(1050003);
                case "X":
                    return new DeviceVersionInfo(1060001);
                default:
                    return new DeviceVersionInfo(); //Standardwert, da niedrigste Version
            }
        }

        /// <summary>
        /// Thresholds for type 161391. Group "R" returns the same parameterless DeviceVersionInfo
        /// as the default branch, so the first numbered entry is "S" with 1020001.
        /// </summary>
        public DeviceVersionInfo Met1391Versions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "R":
                    return new DeviceVersionInfo();
                case "S":
                    return new DeviceVersionInfo(1020001);//erste Version, standardwert
                case "T":
                    return new DeviceVersionInfo(1040000);
                case "U":
                    return new DeviceVersionInfo(1040001);
                case "V":
                    return new DeviceVersionInfo(1050003);
                case "X":
                    return new DeviceVersionInfo(1060001);
                default:
                    return new DeviceVersionInfo(); //Standardwert, da niedrigste Version
            }
        }

        /// <summary>
        /// Thresholds for types 160761 and 160762. T and U share 1015000 and V and X share 1015001,
        /// so a gate on either letter of a pair gives the same answer.
        /// </summary>
        public DeviceVersionInfo PlicsMobileVersions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "R":
                    return new DeviceVersionInfo(1000007); //erste Version, standardwert
                case "S":
                    return new DeviceVersionInfo(1010000);
                case "T":
                    return new DeviceVersionInfo(1015000);
                case "U":
                    return new DeviceVersionInfo(1015000);
                case "V":
                    return new DeviceVersionInfo(1015001);
                case "X":
                    return new DeviceVersionInfo(1015001);
                default:
                    return new DeviceVersionInfo(); //Standardwert, da niedrigste Version
            }
        }

        /// <summary>
        /// Thresholds for type 160763, using letters A to E; from C to D the number steps from
        /// 1000300 to 2000000.
        /// </summary>
        public DeviceVersionInfo PlicsMobile2Versions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "A":
                    return new DeviceVersionInfo(1000000); //erste Version, standardwert
                case "B":
                    return new DeviceVersionInfo(1000200);
                case "C":
                    return new DeviceVersionInfo(1000300);
                case "D":
                    return new DeviceVersionInfo(2000000);
                case "E":
                    return new DeviceVersionInfo(2001000);
                default:
                    return new DeviceVersionInfo(); //Standardwert, da niedrigste Version
            }
        }

        /// <summary>
        /// Thresholds for type 160662. B to F and H to K return the parameterless
        /// DeviceVersionInfo, G returns 1001000, Q and R share 1020001, and S through X share
        /// 1030001. Unlisted strings fall to 1000000 rather than to the parameterless value.
        /// </summary>
        public DeviceVersionInfo Prad62Versions(string versionGroup)
        {
            switch (versionGroup)
            {
                case "B":
                case "C":
                case "D":
                case "E":
                case "F":
                    return new DeviceVersionInfo();
                case "G":
                    return new DeviceVersionInfo(1001000);//standardwert
                case "H":
                case "I":
                case "J":
                case "K":
                    return new DeviceVersionInfo();
                case "L":
                    return new DeviceVersionInfo(1010000);
                case "M":
                case "N":
                    return new DeviceVersionInfo(1011000);
                case "O":
                    return new DeviceVersionInfo(1011001);
                case "Q":
                    return new DeviceVersionInfo(1020001);
                case "R":
                    return new DeviceVersionInfo(1020001);
                case "S":
                    return new DeviceVersionInfo(1030001);
                case "T":
                    return new DeviceVersionInfo(1030001);
                case "U":
                    return new DeviceVersionInfo(1030001);
                case "V":
                    return new DeviceVersionInfo(1030001);
                case "X":
                    return new DeviceVersionInfo(1030001);
                default:
                    return new DeviceVersionInfo(1000000);//Standardwert, da niedrigste Version
            }
        }
        #endregion

        #region CheckSil/Whg
        /// <summary>
        /// True only when the type data carries the SIL approval, the device is 160391 or 161391,
        /// and the firmware reaches group "R". Every other device type returns false.
        /// </summary>
        public override bool CheckSilVersion(DtmMethodArgument arg)
        {
            bool retVal = false;

            if (arg.Context.TypeData.ApprovalSil)
            {
                switch (arg.Context.DeviceTypeId)
                {
                    case "160391":
                    case "161391":
                        {
                            if (IsCompatibleVersion("R", arg.Variables))
                            {
                                retVal = true;
                            }
                        }
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A silValue of 0 applies the non-SIL layout, and any other value applies the SIL layout.
        /// In both cases ApprovalSil is set to silValue at the end. SetDefaultConfiguration calls
        /// this with the ApprovalSil already stored in the instance.
        /// </summary>
        public void ChangeSil(DtmMethodArgument arg, int silValue)
        {
            if (silValue == 0)  //ohne SIL 
            {
                // Non-SIL limits are 6 relays, 4 PB blocks and 4 digital inputs. AB 10 and AB 2
                // get value selection 1 and AB 11 gets 0, and each is marked as changed offline.
                arg.Variables.GetVariable("MaxRelaisCount").ValueInt = 6;
                arg.Variables.GetVariable("MaxPbCount").ValueInt = 4;
                arg.Variables.GetVariable("MaxDigitalInputCount").ValueInt = 4;
                arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = 1;   // Analog input value
                arg.Variables.GetVariable("AbValueSel", "AB", 10).SetOfflineChanged();
                arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = 0;  // Disable analog input
                arg.Variables.GetVariable("AbValueSel", "AB", 11).SetOfflineChanged();
                arg.Variables.GetVariable("AbValueSel", "AB", 2).ValueInt = 1;   // Max measurement value
                arg.Variables.GetVariable("AbValueSel", "AB", 2).SetOfflineChanged();
            }
            else               //mit SIL 2
            {
                // Communication hardware is set to 8 and flagged first, so that
                // ChangeCommHardware, called right after, works from the new selection.
                arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt = 8;
                arg.Variables.GetVariable("CommunicationHardwareSel").SetOfflineChanged();
                ChangeCommHardware(arg);
                // SIL limits are tighter: no PB blocks, 4 relays and 2 digital inputs.
                arg.Variables.GetVariable("MaxPbCount").ValueInt = 0;
                arg.Variables.GetVariable("MaxRelaisCount").ValueInt = 4;
                arg.Variables.GetVariable("MaxDigitalInputCount").ValueInt = 2;
                // AB blocks 10 and 11 both get value selection 4, unit code "39", upper threshold
                // 20 and lower threshold 4.
                for (int i = 10; i <= 11; i++)
                {
                    arg.Variables.GetVariable("AbValueSel", "AB", i).ValueInt = 4;
                    arg.Variables.GetVariable("AbValueSel", "AB", i).SetOfflineChanged();
                    arg.Variables.GetVariable("AbUnitSel", "AB", i).ValueStr = "39";
                    arg.Variables.GetVariable("AbUpperThreshold", "AB", i).ValueInt = 20;
                    arg.Variables.GetVariable("AbUpperThreshold", "AB", i).SetOfflineChanged();
                    arg.Variables.GetVariable("AbLowerThreshold", "AB", i).ValueInt = 4;
                    arg.Variables.GetVariable("AbLowerThreshold", "AB", i).SetOfflineChanged();
                }
                arg.Variables.GetVariable("AbValueSel", "AB", 2).ValueInt = 10;   // Analog output - current
                arg.Variables.GetVariable("AbValueSel", "AB", 2).SetOfflineChanged();
            }
            // Written after either branch, so ApprovalSil always matches the layout just applied.
            arg.Variables.GetVariable("ApprovalSil").ValueInt = silValue;
        }

        /// <summary>
        /// True only when the type data allows WHG and the device is 160624 or 160625. The other
        /// listed IDs, and any unlisted ID, stay false.
        /// </summary>
        public override bool CheckWhg(DtmContext context, int version)
        {
            bool retVal = false;

            if (context.TypeData.ApprovalWhg)
                switch (context.DeviceTypeId)
                {
                    case "160624":
                    case "160625":
                        retVal = true;
                        break;
                    case "160693":
                    case "160391":
                    case "161391":
                    case "160662":
                        retVal = false;
                        break;
                }

            return retVal;
        }

        /// <summary>
        /// For 160624 and 160625 the option is shown only while the firmware is below group "O"
        /// (1091001 in MetVersions). Every other device type gets false.
        /// </summary>
        [DtmFunction("WHG erlaubt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ApprovalWhgVisible(DtmMethodArgument arg)
        {
            switch (arg.Context.DeviceTypeId)
            {
                case "160624":
                case "160625":
                    if (IsCompatibleVersion("O", arg.Variables))
                        return false;
                    else
                        return true;
                case "160693":
                case "160391":
                case "161391":
                case "160662":
                    return false;
                default:
                    return false;
            }
        }
        #endregion

        #region IsProxyServerSelectionVisible
        /// <summary>
        /// The proxy selection is shown only for Ethernet communication with firmware at group "S"
        /// or later. The version check runs only after the Ethernet check passes.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät einen ProxyServer unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsEthernetCommunication,IsCompatibleVersion")]
        public bool CheckProxyServerVisible(DtmMethodArgument arg)
        {
            bool retVal = false;
            if (IsEthernetCommunication(arg))
                if (IsCompatibleVersion("S", arg.Variables))
                    retVal = true;
            return retVal;
        }
        #endregion

        #region AdjOffset/GapFactor
        /// <summary>
        /// The percent adjustment is editable unless CheckIfDifDurchfluss reports a difference-flow
        /// measurement.
        /// </summary>
        [DtmFunction("% Abgleich editierbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool GetFbAdjustPercentEnabled(DtmMethodArgument arg)
        {
            bool retVal = true;

            if (CheckIfDifDurchfluss(arg))
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion

        #region StromausgangEnabled
        /// <summary>
        /// The current output page is editable except when IsSIL is true.
        /// </summary>
        [DtmFunction("Seite Stromausgang editierbar?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool StromausgangEnabled(DtmMethodArgument arg)
        {
            bool retVal = true;

            if (IsSIL(arg))
            {
                retVal = false;
            }

            return retVal;
        }
        #endregion

        #region ConfigPageVisible
        /// <summary>
        /// Every device type served here shows the configuration page.
        /// </summary>
        public override bool ConfigPageVisible(DtmContext context)
        {
            return true;
        }
        #endregion

        #region SetDefaultConfiguration
        /// <summary>
        /// Each device type ID is tested in its own if block, and a matching ID runs that type's
        /// default block builder on devData and parList.
        /// </summary>
        public override void SetDefaultConfiguration(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
        {
            if (context.DeviceTypeId == "160624")
            {
                DefaultBlockConfigMet624 defCnf = new DefaultBlockConfigMet624(devData, parList);
                defCnf.CreateConfiguration();
            }
            if (context.DeviceTypeId == "160625")
            {
                DefaultBlockConfigMet625 defCnf = new DefaultBlockConfigMet625(devData, parList);
                defCnf.CreateConfiguration();
            }
            if (context.DeviceTypeId == "160693")
            {
                DefaultBlockConfigScan693 defCnf = new DefaultBlockConfigScan693(devData, parList);
                defCnf.CreateConfiguration();
            }
            if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
            {
                DefaultBlockConfigMet391 defCnf = new DefaultBlockConfigMet391(devData, parList);
                defCnf.CreateConfiguration();
                // For 161391 only, ChangeSil runs after the default blocks exist, so the AB blocks
                // and counts it writes follow the ApprovalSil value now in devData. The argument
                // it receives is built from devData alone.
                var arg = new DtmMethodArgument(devData);
                if (context.DeviceTypeId == "161391")
                    ChangeSil(arg, devData.GetVariable("ApprovalSil").ValueInt);
            }

            if ((context.DeviceTypeId == "162140" || context.DeviceTypeId == "162160" ||
                context.DeviceTypeId == "162340" || context.DeviceTypeId == "162360" || context.DeviceTypeId == "162840" || context.DeviceTypeId == "162860"))
            {
                // For these six types the defaults come from MetV2Functions. The first argument,
                // with 1 in its fourth position, is reset to the default application. When
                // IsTwoChannelType is true, a second argument with 2 in that position is reset as
                // well. CreateLtBlocks then uses whichever argument was built last.
                MetV2Functions metV2Functions = new MetV2Functions();

                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 1, parList);
                metV2Functions.SetNewApplicationToDefault(arg, 1);

                if (metV2Functions.IsTwoChannelType(arg))
                {
                    arg = new DtmMethodArgument(devData, context, dictionary, 2,
                            parList);
                    metV2Functions.SetNewApplicationToDefault(arg, 1);
                }
                metV2Functions.CreateLtBlocks(arg);
                // Clears the modified flags and parameter states of devData after the defaults
                // have been written.
                devData.ResetModified();
                devData.ResetStateOfAllParameters();
            }
            if (context.DeviceTypeId == "160662")
            {
                DefaultBlockConfigPrad662 defCnf = new DefaultBlockConfigPrad662(devData, parList);
                defCnf.CreateConfiguration();
            }
            if (context.DeviceTypeId == "160761" || context.DeviceTypeId == "160762")
            {
                DefaultBlockConfigPlicsmobile defCnf = new DefaultBlockConfigPlicsmobile(devData, parList);
                defCnf.CreateConfiguration();
            }
            if (IsPlicsMobile2(context.DeviceTypeId))
            {
                var defCnf = new DefaultBlockConfigPlicsmobile2(devData, parList);
                defCnf.CreateConfiguration();
            }
            if ((context.DeviceTypeId == "170610" || context.DeviceTypeId == "170620" ||
                context.DeviceTypeId == "170611" || context.DeviceTypeId == "170621"))
            {
                // The Prad builder receives the device type ID itself. Afterwards MaxMstCount is
                // set to 1 for 170610 and 170611, 5 for 170620, and 0 for 170621.
                DefaultBlockConfigPrad defCnf = new DefaultBlockConfigPrad(devData, parList, context.DeviceTypeId);
                defCnf.CreateConfiguration();
                switch (context.DeviceTypeId)
                {
                    case "170610":
                        devData.GetVariable("MaxMstCount").ValueInt = 1;
                        break;

                    case "170620":
                        devData.GetVariable("MaxMstCount").ValueInt = 5;
                        break;

                    case "170611":
                        devData.GetVariable("MaxMstCount").ValueInt = 1;
                        break;

                    case "170621":
                        devData.GetVariable("MaxMstCount").ValueInt = 0;
                        break;
                }
            }
        }
        #endregion

        #region UpdateBlockConfig
        /// <summary>
        /// For the listed types, each index from 1 to MaxCbCount whose CbType variable is missing
        /// gets a new CB block from GetNewCbBlock. CB blocks that already exist are left alone, and
        /// a MaxCbCount of 0 adds nothing. Other device types are not touched.
        /// </summary>
        public override void UpdateBlockConfig(DtmContext context, InstanceVariables devData, Parameters parList)
        {
            switch (context.DeviceTypeId)
            {
                case "160624":
                case "160625":
                case "160693":
                case "160391":
                case "161391":
                case "160761":
                case "160762":
                case "160763":
                    for (int i = 1; i <= devData.GetVariable("MaxCbCount").ValueInt; i++)
                    {
                        if (devData.GetVariable("CbType", "CB", i) == null)
                        {
                            BlockBuilder blockBuilder = new BlockBuilder(devData, parList);
                            blockBuilder.CreateBlock(i, GetNewCbBlock(i));
                        }
                    }
                    break;
            }
        }
        #endregion

        #region BlockArrayNodeFilter
        /// <summary>
        /// Decides whether block blockNo of type blockType belongs under parent block
        /// parentBlockNo. Block types and device types not handled below return false.
        /// </summary>
        public override bool BlockArrayNodeFilter(int blockNo, string blockType, string blockPhys, InstanceVariables devData, int parentBlockNo, DtmContext context)
        {
            bool retVal = false;
            InstanceVariable var = null;

            switch (context.DeviceTypeId)
            {
                case "160624":
                case "160625":
                case "160693":
                case "160391":
                case "161391":
                case "160761":
                case "160762":
                case "160763":
                    {
                        switch (blockType)
                        {
                            case "AB":
                                var = devData.GetVariable("AbSourceBlock", "AB", blockNo);
                                var var2 = devData.GetVariable("AbType", "AB", blockNo);
                                // For 160391 and 161391, the AB block returned by
                                // GetPossibleFaultRelaisAb is accepted under any parent when its
                                // AbType is 6. Int32.Parse throws if the AbType text is not an
                                // integer.
                                if ((context.DeviceTypeId == "160391") ||
                                    (context.DeviceTypeId == "161391"))
                                {
                                    if (blockNo == GetPossibleFaultRelaisAb(new DtmMethodArgument(devData, context, null)))
                                    {
                                        var cbType = Int32.Parse(var2.ValueStr);
                                        switch (cbType)
                                        {
                                            case 6:
                                                retVal = true;
                                                break;
                                        }
                                    }
                                }
                                // Any other AB must name the parent in AbSourceBlock, compared as
                                // text, and its type must fit blockPhys. "relais" accepts 1, 8 and
                                // 13, "current" accepts 3 and 10, "dis" accepts 5, and any other
                                // blockPhys accepts every type. Example: AbSourceBlock "2", parent
                                // 2, AbType 10 and blockPhys "current" give true.
                                if (retVal == false && var != null && var2 != null)
                                {
                                    if (var.ValueStr == parentBlockNo.ToString())
                                    {
                                        var abCbType = Int32.Parse(var2.ValueStr);
                                        switch (blockPhys)
                                        {
                                            case "relais":
                                                if (abCbType == 1 || abCbType == 13 || abCbType == 8)
                                                    retVal = true;
                                                break;
                                            case "current":
                                                if (abCbType == 3 || abCbType == 10)
                                                    retVal = true;
                                                break;
                                            case "dis":
                                                if (abCbType == 5)
                                                    retVal = true;
                                                break;
                                            default:
                                                retVal = true;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "PB":
                                var = devData.GetVariable("PbSourceBlock", "PB", blockNo);
                                if (var != null)
                                {
                                    if (var.ValueStr == parentBlockNo.ToString())
                                    {
                                        retVal = true;
                                    }
                                }
                                break;
                            // For 160693 and PlicsMobile2 types, an FB is shown only when bit
                            // blockNo-1 of FbList is set, so FB 3 reads bit 2. Other device types
                            // show every FB.
                            case "FB":
                                if (context.DeviceTypeId == "160693")
                                {
                                    ByteArray byteArrayList = new ByteArray(devData.GetVariable("FbList").ValueStr);
                                    retVal = byteArrayList.GetBit(blockNo - 1);
                                }
                                else if (IsPlicsMobile2(context.DeviceTypeId))
                                {
                                    ByteArray byteArrayList = new ByteArray(devData.GetVariable("FbList").ValueStr);
                                    retVal = byteArrayList.GetBit(blockNo - 1);
                                }
                                else
                                    retVal = true;
                                break;
                            // A trend block is shown only when its TrendActive variable exists and
                            // holds 1.
                            case "TB":
                                var = devData.GetVariable("TrendActive", "TB", blockNo);
                                if (var != null)
                                {
                                    if (var.ValueInt == 1)
                                    {
                                        retVal = true;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case "160662":
                    {
                        // For 160662, the parent and the source block are both reduced to FB item
                        // numbers through ItemNoFromBlockNo. An AB or PB therefore matches when
                        // both block numbers map to the same item, even if the numbers differ.
                        int itemNo = ItemNoFromBlockNo(parentBlockNo, "FB", context.DeviceTypeId);
                        switch (blockType)
                        {
                            case "AB":
                                var = devData.GetVariable("AbSourceBlock", "AB", blockNo);
                                if (var != null)
                                {
                                    if (ItemNoFromBlockNo(var.ValueInt, "FB", context.DeviceTypeId) == itemNo)
                                    {
                                        retVal = true;
                                    }
                                }
                                break;
                            case "PB":
                                var = devData.GetVariable("PbSourceBlock", "PB", blockNo);
                                if (var != null)
                                {
                                    if (ItemNoFromBlockNo(var.ValueInt, "FB", context.DeviceTypeId) == itemNo)
                                    {
                                        retVal = true;
                                    }
                                }
                                break;
                            // FB visibility for 160662 uses the same FbList bit rule as 160693,
                            // with bit blockNo-1.
                            case "FB":
                                ByteArray byteArrayList = new ByteArray(devData.GetVariable("FbList").ValueStr);
                                retVal = byteArrayList.GetBit(blockNo - 1);
                                break;
                        }
                    }
                    break;
            }
            return retVal;
        }
        #endregion

        #region SimulationVisible
        /// <summary>
        /// Simulation is offered only while online, and only for MET or PradC devices.
        /// </summary>
        [DtmFunction("SimulationVisible")]
        [UsedVariables("")]
        public bool SimulationVisible(DtmMethodArgument arg)
        {
            return (IsMET(arg) || IsPradC(arg)) && IsOnline(arg);
        }
        #endregion

        #region GetChangedStatus
        /// <summary>
        /// Resets both flags, then passes each variable belonging to the named page to
        /// GetChangedStatusForVariable, or whole blocks to GetChangedStatusForBlock. Pages not
        /// named here are handled by the base class.
        /// </summary>
        public override void GetChangedStatusForPage(ref bool modifed, ref bool invalid, Page pg, InstanceVariables devData, DtmContext context, Parameters paramList, int blockNo)
        {
            modifed = false;
            invalid = false;
            int fbBlock = 0;
            switch (pg.Name)
            {
                case "InputMetScan":
                    // On InputMetScan, the FB's FbSourceBlock names the EB block whose sensor
                    // address and value selection are checked, together with the source choice
                    // itself. C62Input instead takes blockNo directly as the EB number.
                    fbBlock = devData.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt;
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbSensorAddress", "EB", fbBlock));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbValueSel", "EB", fbBlock));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("FbSourceBlock", "FB", blockNo));
                    break;
                case "C62Input":
                    fbBlock = blockNo;
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbSensorAddress", "EB", fbBlock));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("EbValueSel", "EB", fbBlock));
                    break;
                case "OutputsMetScan":
                    // Converts the FB to its item number, then checks each AB from 2 to MaxAbCount
                    // and each PB whose source block maps to the same item. AB 1 is not scanned
                    // here; its alarm selection belongs to StoermeldeRelaisPage.
                    int fbItem = ItemNoFromBlockNo(blockNo, "FB", context.DeviceTypeId);

                    for (int i = 2; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                    {
                        var var = devData.GetVariable("AbSourceBlock", "AB", i);
                        if (var != null)
                            if (fbItem == ItemNoFromBlockNo(var.ValueInt, "FB", context.DeviceTypeId))
                            {
                                GetChangedStatusForVariable(ref modifed, ref invalid, var);
                            }
                    }

                    for (int i = 1; i <= devData.GetVariable("MaxPbCount").ValueInt; i++)
                    {
                        var var = devData.GetVariable("PbSourceBlock", "PB", i);
                        if (var != null)
                            if (fbItem == ItemNoFromBlockNo(var.ValueInt, "FB", context.DeviceTypeId))
                            {
                                GetChangedStatusForVariable(ref modifed, ref invalid, var);
                            }
                    }
                    break;
                case "DisplayMetScanPrPage":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("MenuLanguageSel"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("PlicscomPageIdSel"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("Backlight"));
                    // Both display pages check only AB blocks whose AbType is 5. This page scans
                    // from AB 2 and checks value selection, while DisplayC62 scans from AB 18 and
                    // checks the source block.
                    for (int i = 2; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                    {
                        if (devData.GetVariable("AbType", "AB", i) != null)
                            if (devData.GetVariable("AbType", "AB", i).ValueInt == 5)
                            {
                                GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("AbValueSel", "AB", i));
                            }
                    }
                    break;
                case "DisplayC62":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("MenuLanguageSel"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("PlicscomPageIdSel"));
                    for (int i = 18; i <= devData.GetVariable("MaxAbCount").ValueInt; i++)
                    {
                        if (devData.GetVariable("AbType", "AB", i) != null)
                            if (devData.GetVariable("AbType", "AB", i).ValueInt == 5)
                            {
                                GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("AbSourceBlock", "AB", i));
                            }
                    }
                    break;
                case "StoermeldeRelaisPage":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("AbAlarmSelection", "AB", 1));
                    break;
                case "C62Messstelle":
                case "ScanMstPage":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("FbList"));
                    break;
                case "DeviceTrendList":
                    // TB indexes run from 0 to MaxTbCount-1 on both trend pages, while MB indexes
                    // run from 1 to MaxMbCount.
                    for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                    {
                        GetChangedStatusForBlock(ref modifed, ref invalid, devData, "TB", i);
                    }
                    break;
                case "EventList":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("MbList"));
                    for (int i = 1; i <= devData.GetVariable("MaxMbCount").ValueInt; i++)
                    {
                        GetChangedStatusForBlock(ref modifed, ref invalid, devData, "MB", i);
                    }
                    break;
                case "TrendMemoryManagement":
                    for (int i = 0; i < devData.GetVariable("MaxTbCount").ValueInt; i++)
                    {
                        GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("TrendMaxMemory", "TB", i));
                    }
                    break;
                case "LinearisierungTabelle":
                    int ltNum = blockNo;
                    // A blockNo below 128 is read as an FB number, whose FbLinearisationTypeSel
                    // names the LT table. A blockNo of 128 or more is taken as the LT number
                    // itself. Example: blockNo 3 with FbLinearisationTypeSel 8 checks LinTabX of
                    // LT 8.
                    if (blockNo < 128) ltNum = devData.GetVariable("FbLinearisationTypeSel", "FB", blockNo).ValueInt;
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("LinTabX", "LT", ltNum));
                    break;
                case "AccessProtection":
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("Pin"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("PinEnabled"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("WebServerEnabled"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("WebServerPassword"));
                    GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("WebServerUsername"));
                    break;
                default:
                    base.GetChangedStatusForPage(ref modifed, ref invalid, pg, devData, context, paramList, blockNo);
                    break;
            }
        }
        #endregion

        #region GetCompactMvDisplayName
        /// <summary>
        /// The compact measured-value display name is the same constant for every context.
        /// </summary>
        public override string GetCompactMvDisplayName(DtmContext context)
        {
            return "compactMsValDisplayMet";
        }
        #endregion  

        #region HART-Input allowed
        /// <summary>
        /// For 160391 and 161391, HART inputs depend on IsCommunicationHart. All other device types
        /// allow them.
        /// </summary>
        [DtmFunction("HART Eingänge erlaubt")]
        [UsedVariables("CommunicationHardwareSel")]
        public bool DeviceWithHartInput(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
                return IsCommunicationHart(arg);
            else
                return true;
        }
        #endregion

        #region LtCount
        /// <summary>
        /// Returns the number of linearization tables for SubDeviceType. The first group of types
        /// reads MaxLtCount, or uses 3 when that variable is missing. Type 160693 gets 15 from
        /// firmware group "I" onward and 3 before it. Type 160662 and unlisted types get 0.
        /// </summary>
        public int LtCount(InstanceVariables vars)
        {
            int retVal = 0;

            switch (vars.GetVariable("SubDeviceType").ValueStr)
            {
                case "160624":
                case "160625":
                case "160391":
                case "161391":
                case "162140":
                case "162160":
                case "162340":
                case "162360":
                case "162840":
                case "162860":

                    if (vars.GetVariable("MaxLtCount") != null)
                        retVal = vars.GetVariable("MaxLtCount").ValueInt;
                    else
                        retVal = 3;
                    break;
                case "160693":
                    if (IsCompatibleVersion("I", vars))
                        retVal = 15;
                    else
                        retVal = 3;
                    // The firmware-based count is written back, so later reads of MaxLtCount for
                    // 160693 agree with what this method returned.
                    vars.GetVariable("MaxLtCount").ValueInt = retVal;
                    break;
                case "160662":
                    retVal = 0;
                    break;
            }
            return retVal;
        }
        #endregion

        #region CheckFbDZP255
        /// <summary>
        /// For each FB from 1 to MaxFbCount whose FbAdjustFormat is 255 and whose
        /// FbAdjustMinPhysical exists, replaces 255 with a concrete format. The choice uses the
        /// larger magnitude of the minimum and maximum physical values: above 9999 gives 4,
        /// otherwise 0. Example: min -12000 and max 500 give 12000, so 4; min 0 and max 9999 give
        /// 0. FBs without FbAdjustFormat, or holding any other format, are left unchanged.
        /// </summary>
        public void CheckFbDZP255(InstanceVariables vars)
        {
            for (int i = 1; i <= vars.GetVariable("MaxFbCount").ValueInt; i++)
            {
                if (vars.GetVariable("FbAdjustFormat", "FB", i) != null)
                {
                    if (vars.GetVariable("FbAdjustFormat", "FB", i).ValueInt == 255)
                    {
                        if (vars.GetVariable("FbAdjustMinPhysical", "FB", i) != null)
                        {
                            var max = Math.Abs(vars.GetVariable("FbAdjustMinPhysical", "FB", i).ValueDbl);
                            if (Math.Abs(vars.GetVariable("FbAdjustMaxPhysical", "FB", i).ValueDbl) > max)
                                max = Math.Abs(vars.GetVariable("FbAdjustMaxPhysical", "FB", i).ValueDbl);
                            if (max > 9999)
                                vars.GetVariable("FbAdjustFormat", "FB", i).ValueInt = 4;
                            else
                                vars.GetVariable("FbAdjustFormat", "FB", i).ValueInt = 0;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
