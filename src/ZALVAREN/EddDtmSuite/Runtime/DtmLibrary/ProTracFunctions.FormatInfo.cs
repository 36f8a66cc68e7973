/*
 * Supplies the rule functions a device-description runtime calls to decide page and field
 * visibility, read-only and enable states, value formats, default units and lock states for this
 * device family. Most rules combine the selected application, the ApprovalSil flag and the lock
 * state in the context. Firmware gates go through IsCompatibleVersion, which compares the
 * FirmwareVersion variable with the threshold ProTracVersions returns for a version-group letter.
 * The simulation functions share one list of seven flag variables and the
 * SimulationMeasuredValueSelection variable, using the same selection keys throughout.
 * checkDataCollect parses XML messages from data-collection pages and writes the collected counts
 * into device variables.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class ProTracFunctions : PlicsMethods
    {
        #region FUNCTION RelayVisible()

        /// <summary>
        /// Returns the negation of IsApplication for xRayAlarm, so the relay page is hidden only
        /// while that application is selected. The initial true is always overwritten.
        /// </summary>
        [DtmFunction("Bei Fremdstrahlungsalarm soll das Relais nicht parametrierbar sein")]
        [UsedVariables()]
        [UsedFunctions("IsApplication")]
        public bool RelayVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            ret = !IsApplication(arg, Applications.xRayAlarm);
            return ret;
        }
        #endregion

        #region FUNCTION TotalizerVisible()

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions("IsApplication")]
        public override bool TotalizerVisible(DtmMethodArgument arg)
        {
            //Regelung für Summenzählung
            bool ret = true;
            // IsApplication receives three applications here, and its result is returned
            // unchanged; no other condition is involved.
            ret = IsApplication(arg, Applications.massFlow, Applications.weighScale, Applications.weighScaleSumSlave);
            return ret;
        }
        #endregion

        #region FUNCTION NullRateVisible()

        /// <summary>
        /// Same pattern as TotalizerVisible, but only the two weigh-scale applications are tested,
        /// so mass flow shows the totalizer without the null-rate page.
        /// </summary>
        [DtmFunction("Seite Nullratenermittlung soll nur bei WeighScale sichtbar sein")]
        [UsedVariables()]
        [UsedFunctions("IsApplication")]
        public bool NullRateVisible(DtmMethodArgument arg)
        {
            bool ret = true;
            ret = IsApplication(arg, Applications.weighScale, Applications.weighScaleSumSlave);
            return ret;
        }
        #endregion

        #region FUNCTION DeviceMemoryStorageVisible()

        /// <summary>
        /// Returns true only when the firmware reaches version group "H". A missing FirmwareVersion
        /// variable makes IsCompatibleVersion return false, so the storage page stays hidden.
        /// </summary>
        [DtmFunction("Gerätespeicher erst ab der Version 1.08.0.0 verfügbar")]
        [UsedVariables()]
        [UsedFunctions("IsCompatibleVersion")]
        public bool DeviceMemoryStorageVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            if (IsCompatibleVersion("H", arg.Variables))
                ret = true;

            return ret;
        }
        #endregion

        #region FUNCTION ErrorOverviewPos2Visible()

        /// <summary>
        /// Tests the same group "H" as DeviceMemoryStorageVisible with the result inverted, so for
        /// any firmware value exactly one of the two positions is shown.
        /// </summary>
        [DtmFunction("Gerätestatus direkt unter Diagnose(Pos2) bis Version 1.08.0.0 verfügbar")]
        [UsedVariables()]
        [UsedFunctions("IsCompatibleVersion")]
        public bool ErrorOverviewPos2Visible(DtmMethodArgument arg)
        {
            // immer TRUE wenn Funktion nicht verwendet wird
            bool ret = true;

            if (IsCompatibleVersion("H", arg.Variables))
                ret = false;

            return ret;
        }
        #endregion

        #region FUNCTION XRaySuppressionInfoVisible()

        [DtmFunction("Auf Seite 'Stromausgang-Fremdstrahlungsalarm' Info anzeigen, dass Fremdstrahlungsunterdrückung aktiv ist")]
        [UsedVariables("OptXRaySuppression")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool XRaySuppressionInfoVisible(DtmMethodArgument arg)
        {
            // The version test comes first, so OptXRaySuppression is read only on firmware that
            // reaches group "K"; below it the result is false regardless of the option.
            if (IsCompatibleVersion("K", arg.Variables))
            {
                // Only the value 1 counts as active; any other integer leaves the info hidden.
                if (arg.Variables.GetVariable("OptXRaySuppression").ValueInt == 1)
                    return true;
            }
    
            return false;
        }
        #endregion

        #region FUNCTION XRayAlarmIndicationVisible()

        [DtmFunction("Auf Seite 'Stromausgang-Fremdstrahlungsalarm' bei Fremdstrahlungsunterdrückung soll 'Verhalten bei Fremdstrahlung' nicht angezeigt werden")]
        [UsedVariables()]
        [UsedFunctions("XRaySuppressionInfoVisible")]
        public bool XRayAlarmIndicationVisible(DtmMethodArgument arg)
        {
            // Exact inverse of XRaySuppressionInfoVisible, so on firmware below group "K" the
            // indication is always shown.
            return !XRaySuppressionInfoVisible(arg);
        }
        #endregion

        #region FUNCTION IsProTracExtAddressAvailable(DtmMethodArgument arg)

        [DtmFunction("n")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsProTracExtAddressAvailable(DtmMethodArgument arg)
        {
            // Availability depends only on firmware reaching version group "L"; no variable other
            // than FirmwareVersion is read.
            if (IsCompatibleVersion("L", arg.Variables))
                return true;
            else
                return false;
        }

        #endregion

        #region FUNCTION CurrentOutputActiveVisible()
        [DtmFunction("Stromausgang aktiv nur sichtbar bei SIL-HART-Geräten  ")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("IsCompatibleVersion")]
        public bool CurrentOutputActiveVisible(DtmMethodArgument arg)
        {
            bool ret = false;
            // Both conditions are required: firmware at least group "G" and ApprovalSil exactly 1.
            // Older firmware or any other approval value returns false.
            if (IsCompatibleVersion("G", arg.Variables))
            {
                if (arg.Variables.GetVariable("ApprovalSil").ValueInt == 1)
                    ret = true;
            }

            return ret;
        }
        #endregion

        #region FUNCTION DeviceLocked()

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public bool DeviceLocked(DtmMethodArgument arg)
        {
            // True for a non-SIL device (ApprovalSil == 0) that can communicate and is not
            // unlocked. The && chain stops early, so ApprovalSil is read only when communication
            // is possible and the device is locked. GetKeyStorageProtectionStates uses this result
            // to choose the parameter protection value.
            return ((arg.Context.CommunicationPossible)
                && !arg.Context.DeviceUnLocked
                && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0)
                );
        }
        #endregion

        #region FUNCTION DeviceNotLocked()

        [DtmFunction()]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions()]

        public bool DeviceNotLocked(DtmMethodArgument arg)
        {
            // In synchronized mode the online connection is not checked. Otherwise
            // IsDeviceConnected must also be true, so an offline session never reports the device
            // as unlocked.
            if (arg.Context.SynchronizedModeActive)
            {
                return ((arg.Context.CommunicationPossible)
                && arg.Context.DeviceUnLocked
                && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0)
                );
            }
            else
            {
                return ((arg.Context.CommunicationPossible)
                && arg.Context.DeviceUnLocked
                && (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0)
                && (arg.Context.OnlineInfo.IsDeviceConnected)
                );
            }
        }
        #endregion

        #region FUNCTION SilDeviceLocked()

        [DtmFunction()]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions()]
        public bool SilDeviceLocked(DtmMethodArgument arg)
        {
            // The SIL counterpart of DeviceLocked: any nonzero ApprovalSil counts here. When
            // CommunicationPossible is false, all four lock predicates in this file return false.
            return ((arg.Context.CommunicationPossible)
                && !arg.Context.DeviceUnLocked
                && (arg.Variables.GetVariable("ApprovalSil").ValueInt != 0)
                );
        }
        #endregion

        #region FUNCTION SilDeviceNotLocked()

        [DtmFunction()]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions()]
        public bool SilDeviceNotLocked(DtmMethodArgument arg)
        {
            // Together with DeviceLocked, DeviceNotLocked and SilDeviceLocked, this splits a
            // communicating device by unlocked/locked and SIL/non-SIL. For one context at most one
            // of the four is true.
            return ((arg.Context.CommunicationPossible)
                && arg.Context.DeviceUnLocked
                && (arg.Variables.GetVariable("ApprovalSil").ValueInt != 0)
                );
        }
        #endregion

        #region FUNCTION MappingDeviceLockStatesToP3(DtmMethodArgument arg)

        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public override DtmContext.DeviceLockStates MappingDeviceLockStatesToP3(int DeviceLockStateProTrac, int approvalSil)
        {
            // nur für ProTrac SIL-Geräte relevant!
            DtmContext.DeviceLockStates ret = DtmContext.DeviceLockStates.lockedNotSIL;
            // The integer from the device is cast to SafeParamState, and ret starts as
            // lockedNotSIL. undefined, rebootError, commit and any value without a case keep that
            // default. Example: userEdit with approvalSil 2 gives parameterizationNotSIL, because
            // only exactly 1 selects the SIL variants.
            switch((SilFunctions.SafeParamState) DeviceLockStateProTrac)
            {
                case SilFunctions.SafeParamState.undefined:
                case SilFunctions.SafeParamState.rebootError:
                    {
                        break;
                    }
                case SilFunctions.SafeParamState.measuring:
                    {
                        if (approvalSil == 1)
                            ret = DtmContext.DeviceLockStates.safeOperatingModeSIL;
                        else
                            ret = DtmContext.DeviceLockStates.lockedNotSIL;
                        break;
                    }
                case SilFunctions.SafeParamState.verify:
                    {
                        // verify maps to verifySIL whatever approvalSil holds.
                        ret = DtmContext.DeviceLockStates.verifySIL;
                        break;
                    }
                case SilFunctions.SafeParamState.userEdit:
                    {
                        if (approvalSil == 1)
                            ret = DtmContext.DeviceLockStates.parameterizationSIL;
                        else
                            ret = DtmContext.DeviceLockStates.parameterizationNotSIL;
                        break;
                    }
                case SilFunctions.SafeParamState.commit:
                    {
                        // gibts in ProTrac nicht
                        break;
                    }
            }

            return ret;
        }
        #endregion

        #region FUNCTION PinFormat()

        [DtmFunction("Pin verstecken, wenn das Gerät gelockt ist")]
        [UsedVariables()]
        [UsedFunctions()]
        public int PinFormat(DtmMethodArgument arg)
        {
            int ret = 6;
            // Returns 7 for lockedNotSIL and safeOperatingModeSIL and 6 for every other lock
            // state, including the verify and parameterization states.
            switch (arg.Context.OnlineInfo.LockState)
            {
                case DtmContext.DeviceLockStates.lockedNotSIL:
                case DtmContext.DeviceLockStates.safeOperatingModeSIL:
                    ret = 7;
                    break;
                default:
                    ret = 6;
                    break;

            }
            return ret;
        }
        #endregion

        #region FUNCTION GetKeyStorageProtectionStates()

        [DtmFunction("Dateiname des Gerätebilds")]
        [UsedVariables("Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions()]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            // 1 is used when DeviceLocked is true, and 3 in every other case. This includes SIL
            // devices and devices without communication, because DeviceLocked requires ApprovalSil
            // == 0 and CommunicationPossible.
            int paramProtState;

            // zugriff nur lesen
            if (DeviceLocked(arg))
            {
                paramProtState = 1;
            }
            else
            {
                paramProtState = 3;
            }
            // Builds one space-separated string of "/Key value" pairs, each followed by a space,
            // so the result ends with a trailing space. Example for a locked device with serial
            // 123: "/WriteAddInfo 123 /DeviceName "A" /DeviceTag "B" /BluetoothProtectionState 1
            // /ParameterProtectionState 1 /TcpIpProtectionState 3 ".
            string str = "";
            str += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);

            str += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);

            // The tag is HTML-encoded, so a double quote in it becomes &quot; instead of closing
            // the quoted value.
            str += string.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));

            // Bluetooth in jedem Fall schreibend für das Gerät sperren!
            str += string.Format("/BluetoothProtectionState {0} ", 1);

            // je nach LockState davor
            str += string.Format("/ParameterProtectionState {0} ", paramProtState);

            // Zugriff schreibend erlauben für das Gerät!
            str += string.Format("/TcpIpProtectionState {0} ", 3);

            return str;
        }
        #endregion

        #region FUNCTION SetSpecialDefaultValues()

        /// <summary>
        /// An empty override with no base call: calling it changes no variables for this device
        /// family.
        /// </summary>
        [DtmFunction("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables()]
        [UsedFunctions()]
        public override void SetSpecialDefaultValues(DtmMethodArgument arg, VvoDeviceTypeInfo thisDeviceInfo)
        {
        }
        #endregion

        #region FUNCTION GetStandardPicExtFromDevType(string)

        [DtmFunction("Defaultwerte setzten die durch Spezialisierungen nicht möglich sind")]
        [UsedVariables()]
        [UsedFunctions()]
        public string GetStandardPicExtFromDevType(string devTypeNo)
        {
                string str = "";
                // Matching is exact and ordinal on the string, so "0210" or " 210" match nothing.
                // Any unlisted number, including null, falls out of the switch and returns "".
                // Example: "222" reaches the shared Fiber branch and returns "_Fiber".
                switch (devTypeNo)
                {
                    case "203":
                    case "210":
                        //MT31 Kunststoff
                        str = "_MT31";
                        break;
                    case "197":
                    case "196":
                    case "202":
                    case "211":
                    case "204":
                    case "209":
                    case "206":
                        //MT32 C1
                        str = "_MT32";
                        break;
                    case "200":
                    case "223":
                        //Fiber
                    case "201":
                    case "222":
                        //Fiber

                        str = "_Fiber";
                        break;
                }

                return str;
        }
        #endregion


        #region FUNCTION AdjustUnitDefault
        [DtmFunction("Density/Level-Einheit ist je nach Anwendung unterschiedlich")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions()]
        public string AdjustUnitDefault(DtmMethodArgument arg)
        {
                string AdjustUnitDefault = "97";
                // The code from ApplicationTypeSel picks the default unit code string. Level
                // applications give "45" and the two flow applications give "78". "97" is used
                // both for the listed cases and for every application without a case, through the
                // initial value.
                switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
                {
                    case (int)Applications.level:
                    case (int)Applications.levelSumSlave:
                        AdjustUnitDefault = "45";
                        break;
                    case (int)Applications.density:
                    case (int)Applications.massFlow:                        
                    case (int)Applications.weighScaleSumSlave:
                        AdjustUnitDefault = "97";
                        break;
                    case (int)Applications.volFlow:
                    case (int)Applications.normalFlow:
                        AdjustUnitDefault = "78";
                        break;
                   
                }

                return AdjustUnitDefault;
        }

        #endregion


        #region FormatInfo (int UnitCode)

        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables()]
        [UsedFunctions()]
        public int FormatInfo(int mehX)
        {
            int formated = 0;

            // Maps a unit code to a format number from 0 to 4. Example: 97 gives 2, 91 gives 4,
            // and an unlisted code such as 999 falls to default.
            switch (mehX)
            {
                case 38: // °C
                case 49: // °F
                case 60: // K
                case 240: // //°R
                // The temperature codes return 0 explicitly, which matches what an unknown code
                // finally returns.
                case 241: // °Yor°Té (=> 240/Rankine => 241/Réaumur)
                    formated = 0;
                    break;

                case 15: // l/s
                case 16: // l/min
                case 32: // m³/s
                case 33: // m³/min
                case 35: // m³/d
                case 48: // yd³/min
                case 58:
                case 72: // m/s
                case 75: // cm/s
                case 76: // mm/s
                case 78: // cm/h
                case 79: // mm/h
                case 82: // mm/sec
                case 83: // m/hour
                case 86: // mm/day
                case 88: // ft/second
                case 92: // m/day
                    formated = 1;
                    break;

                case 17: // l/h
                case 19: // m³/h
                case 20: // bbl/h
                case 21: // gal/min
                case 22: // gal/h
                case 24: // ImpGal/min
                case 26: // ImpGal/h
                case 28: // bbl/s
                case 39: // ha/h
                case 47: // yd³/h
                case 57: // ft³/h
                case 61: // mg/l
                case 62: // g/l
                case 63: // kg/l
                case 64: // t/l
                case 65: // lb/l
                case 71: // l/l
                case 74: // %BlmV
                case 81: // m/s
                case 85: // mm/min
                case 87: // ft/min
                case 93: // mmm/a
                case 94: // m/a
                case 96: // ft/h
                case 97: // kg/m³
                case 99: // t/m³
                case 105://lb/ft³
                case 114: // ug/l
                case 115: // g/m³
                case 116: // mg/m³
                case 120: // ?C/s (Temp.)
                case 130: // %/s
                case 131: // mbar/s
                case 247: // Bq/kg
                case 248: // Bq/m³
                    formated = 2;
                    break;

                case 44: // g/s
                case 45: // kg/s
                case 70: // t/s
                case 73: // t/d
                case 77: // mm/s
                case 80: // cm/h
                case 84: // mm/h
                case 90: // mm/day
                case 95: // mm/a
                case 98: // t/h
                case 100: // PCE
                case 101: // SGU°
                case 102: // SGI
                case 103: // GPL
                case 104: // MU°
                case 106: // kg/ft³
                case 125: // g/h
                case 160: // % consistency
                case 246: // 10^6 g/l
                case 249: // Bq/l
                    formated = 3;
                    break;

                case 91: // mbar/hour
                    formated = 4;
                    break;

                default:
                    // -1 marks a code without a case; the clamp below turns it into 0.
                    formated = -1;
                    break;
            }

            // After this line the result is always in the range 0 to 4, so callers cannot tell an
            // unknown unit from one that is explicitly formatted as 0.
            if (formated < 0) formated = 0;

            return formated;
        }

        #endregion

        #region FormatInfoAdjust (int UnitCode)

        [DtmFunction("Abgleichwerte richtig formatieren (Für DTM nicht mehr verwendet)")]
        [UsedVariables("ApplicationTypeSel,LevelAdjustUnit,WeighAdjustUnit,DensityAdjustUnit")]
        [UsedFunctions()]
        public int FormatInfoAdjust(DtmMethodArgument arg)
        {
            int formated = 0;
            // The integer is cast to Applications without range checking, so a value that has no
            // enum member takes the default branch and uses DensityAdjustUnit.
            Applications application = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

            // level and summationSlave read LevelAdjustUnit, the two weigh-scale applications read
            // WeighAdjustUnit, and every other application reads DensityAdjustUnit. The chosen
            // code is then formatted by FormatInfo.
            switch (application)
            {
                case Applications.level:
                case Applications.summationSlave:
                    formated = FormatInfo(arg.Variables.GetVariable("LevelAdjustUnit").ValueInt);
                    break;
                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    formated = FormatInfo(arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
                    break;
                default:
                    formated = FormatInfo(arg.Variables.GetVariable("DensityAdjustUnit").ValueInt);
                    break;
            }
            return formated;
        }

        #endregion

        #region FormatInfoLevelAdjust (DtmMethodArgument arg)

        [DtmFunction("Abgleichwerte für Level-Anwendung richtig formatieren")]
        [UsedVariables("LevelAdjustUnit")]
        [UsedFunctions()]
        public int FormatInfoLevelAdjust(DtmMethodArgument arg)
        {
            // Unlike FormatInfoAdjust, this and the two wrappers below ignore the application and
            // always format one fixed unit variable.
            return FormatInfo(arg.Variables.GetVariable("LevelAdjustUnit").ValueInt);
        }

        #endregion

        #region FormatInfoDensityAdjust (DtmMethodArgument arg)

        [DtmFunction("Abgleichwerte für Density-Anwendung richtig formatieren")]
        [UsedVariables("DensityAdjustUnit")]
        [UsedFunctions()]
        public int FormatInfoDensityAdjust(DtmMethodArgument arg)
        {
            return FormatInfo(arg.Variables.GetVariable("DensityAdjustUnit").ValueInt);
        }

        #endregion

        #region FormatInfoWeighScaleAdjust (DtmMethodArgument arg)

        [DtmFunction("Abgleichwerte für WeighScale-Anwendung richtig formatieren")]
        [UsedVariables("WeighAdjustUnit")]
        [UsedFunctions()]
        public int FormatInfoWeighScaleAdjust(DtmMethodArgument arg)
        {
            return FormatInfo(arg.Variables.GetVariable("WeighAdjustUnit").ValueInt);
        }

        #endregion

        #region FormatInfoScaling (int UnitCode)

        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("PaFb1SkalFormat,PaFb2SkalFormat,PaFb3SkalFormat")]
        [UsedFunctions()]
        public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
        {
            // 4 is returned unless a PROFIBUS device is addressed through block 1, 2 or 3. Other
            // bus types or block numbers leave it unchanged. dzpStandard does not affect the
            // result.
            int format = 4;

            try
            {
                //++189926 : Wenn das Profibus Modul gezogen ist, dann FormatInfoScaling(DtmMethodArgument arg , int dzpStandard ist Nulpointer!
                switch (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType)
                {
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        switch (arg.BlockNo)
                        {
                            case 1:
                                // Each function block has its own scaling-format variable, chosen
                                // by arg.BlockNo.
                                format = arg.Variables.GetVariable("PaFb1SkalFormat").ValueInt;
                                break;
                            case 2:
                                format = arg.Variables.GetVariable("PaFb2SkalFormat").ValueInt;
                                break;
                            case 3:
                                format = arg.Variables.GetVariable("PaFb3SkalFormat").ValueInt;
                                break;
                        }
                        break;
                }
            }
            catch
            {
            }

            return format;
        }

        #endregion

        #region FUNCTION SimulationMeasuredValueList

        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables()]
        [UsedFunctions()]
        [DDExportableList]
        public override SelectionList SimulationMeasuredValueList(DtmMethodArgument arg)
        { 
            SelectionList selectableSensors = new SelectionList();
            // CountRate is added with a plain Add, while every other entry is added with AddExt
            // together with a predicate method and arg. The keys used here ("CountRate",
            // "RelayOut", "SwitchingState" and so on) are the same strings that
            // PreEditSimulationMeasuredValueSelection writes and SimulationValueVisible compares.
            selectableSensors.Items.Add(new SelctionListItem("CountRate", arg.Dictionary.Text("jdoe_sId_452")));

            selectableSensors.Items.AddExt(new SelctionListItem("ProcessValue", arg.Dictionary.Text("7688")), ProcessValueUsed, arg);
            selectableSensors.Items.AddExt(new SelctionListItem("AnalogIn", arg.Dictionary.Text("msmith_sId_97")), IsAnalogInputUsed, arg);
            selectableSensors.Items.AddExt(new SelctionListItem("DigitalIn", arg.Dictionary.Text("7662")), IsDigitalInputUsed, arg);
            selectableSensors.Items.AddExt(new SelctionListItem("RelayOut", arg.Dictionary.Text("7321")), RelayValueUsed, arg);
            selectableSensors.Items.AddExt(new SelctionListItem("SwitchingState", arg.Dictionary.Text("jdoe_sId_111102_171959")), SwitchingStateValueUsed, arg);
            selectableSensors.Items.AddExt(new SelctionListItem("Current", arg.Dictionary.Text("3502")), CurrentValueUsed, arg);

            // The list returned is the result of FilterVisibleItems with arg.GenerateMaxEnumList,
            // not the full list built above.
            return selectableSensors.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        #endregion

        #region FUNCTION PreEditSimulationMeasuredValueSelection

        [DtmFunction("Messwertauswahl vorbelegen")]
        [UsedVariables()]
        [UsedFunctions("GetActiveSimulationName")]
        public override void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
        {
            // When no simulation flag is Yes, the name is null and the current selection is left
            // untouched.
            string simuName = this.GetActiveSimulationName(arg);
            if (simuName != null)
            {
                string newValue = "";
                // Flag names are translated into list keys. Two of them are renamed:
                // SimulationRelais_Active becomes "RelayOut" and SimulationDeviceState_Active
                // becomes "SwitchingState".
                switch (simuName)
                {
                    case "SimulationCountRate_Active":
                        newValue = "CountRate";
                        break;
                    case "SimulationProcessValue_Active":
                        newValue = "ProcessValue";
                        break;
                    case "SimulationAnalogIn_Active":
                        newValue = "AnalogIn";
                        break;
                    case "SimulationDigitalIn_Active":
                        newValue = "DigitalIn";
                        break;
                    case "SimulationRelais_Active":
                        newValue = "RelayOut";
                        break;
                    case "SimulationDeviceState_Active":
                        newValue = "SwitchingState";
                        break;
                    case "SimulationCurrent_Active":
                        newValue = "Current";
                        break;
                }
                // A flag name without a case leaves newValue as "", which would clear the
                // selection.
                arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr = newValue;
            }
        }
        #endregion

        #region FUNCTION SimulationMeasuredValueSelection

        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables()]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionEnable(DtmMethodArgument arg)
        {
            // The selection can be edited only while no simulation flag is Yes, so it cannot be
            // changed while a simulation is running.
            return this.GetActiveSimulationName(arg) == null;
        }

        private string GetActiveSimulationName(DtmMethodArgument arg)
        {
            // Flags are checked in the order GetParNameSimulationEnableValues returns them.
            // Variables that do not exist are skipped.
            string[] activeNames = this.GetParNameSimulationEnableValues(arg);
            foreach (string name in activeNames)
            {
                InstanceVariable variable = arg.Variables.GetVariable(name);
                if (variable != null)
                {
                    // The first flag equal to GeneralYesNo.Yes wins. Example: if both
                    // SimulationCountRate_Active and SimulationCurrent_Active are Yes, the
                    // count-rate name is returned because it comes first in the array.
                    if (variable.ValueInt == (int)GeneralYesNo.Yes)
                    {
                        return name;
                    }
                }
            }
            return null;
        }
        #endregion

        #region FUNCTION GetParNameSimulationEnableValues

        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables()]
        [UsedFunctions()]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            // The order of this array sets the priority in GetActiveSimulationName. Each name must
            // match a case in PreEditSimulationMeasuredValueSelection, or the selection is set to
            // "".
            return new string[] { "SimulationCountRate_Active", "SimulationProcessValue_Active", "SimulationAnalogIn_Active", "SimulationDigitalIn_Active", "SimulationRelais_Active", "SimulationDeviceState_Active", "SimulationCurrent_Active" };
        }
        #endregion


        #region FUNCTION SimulationValueVisible

        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // Computed once and used only to hide the *_Value fields in the first switch.
            bool isSimuActive = this.GetActiveSimulationName(arg) != null;

            ZalvarenSubDeviceId devTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = devTypeInfo.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measuringType = devTypeInfo.MeasType;

            // First stage: every *_Value field is hidden while no simulation is active. The
            // *_Active flags pass through to the second stage, so the user can still switch a
            // simulation on.
            switch (arg.ValueToCheck)
            {                
                case "SimulationAnalogIn_Value":
                case "SimulationCountRate_Value":
                case "SimulationCurrent_Value":
                case "SimulationDeviceState_Value":
                case "SimulationDigitalIn_Value":
                case "SimulationDigitalInSwitch_Value": 
                case "SimulationProcessValue_Value":
                case "SimulationRelais_Value":                    
                    if (!isSimuActive) { return false; }
                    break;
            }
            
            // Second stage: a field is shown only when its key matches the selected measured
            // value. Example: with no simulation active and "Current" selected,
            // SimulationCurrent_Value is false from the first stage, while
            // SimulationCurrent_Active is true.
            string activeSimulation = arg.Variables.GetVariable("SimulationMeasuredValueSelection").ValueStr;

            switch (arg.ValueToCheck)
            {
                case "SimulationAnalogIn_Active":           
                case "SimulationAnalogIn_Value":
                    return activeSimulation == "AnalogIn";
                case "SimulationCountRate_Active":       
                case "SimulationCountRate_Value":
                    return activeSimulation == "CountRate";
                case "SimulationCurrent_Active":         
                case "SimulationCurrent_Value":
                    return activeSimulation == "Current";
                case "SimulationDeviceState_Active":        
                case "SimulationDeviceState_Value":
                    return activeSimulation == "SwitchingState";
                case "SimulationDigitalIn_Active":
                    return activeSimulation == "DigitalIn"; 
                // DigitalIn has two value fields, and IsDigitalInputSwitchingUsed decides which
                // one is shown, so exactly one of them appears while DigitalIn is selected.
                case "SimulationDigitalIn_Value":
                    return activeSimulation == "DigitalIn" && !IsDigitalInputSwitchingUsed(arg);                    
                case "SimulationDigitalInSwitch_Value":
                    return activeSimulation == "DigitalIn" && IsDigitalInputSwitchingUsed(arg);                    
                case "SimulationProcessValue_Active":
                case "SimulationProcessValue_Value":
                    return activeSimulation == "ProcessValue";
                case "SimulationRelais_Active":
                case "SimulationRelais_Value":
                    return activeSimulation == "RelayOut";                
                // Any field not listed above stays visible.
                default:
                    return true;
            }
        }

        #endregion

        #region FUNCTION DecayCompensationDateReadOnly
        /// <summary>
        /// Returns true (read-only) unless the firmware reaches version group "K". A missing
        /// FirmwareVersion variable also gives read-only.
        /// </summary>
        [DtmFunction("Die Referenzzeit der Zerfallskompensation ist erst ab Version 2.1.0 möglich")]
        [UsedVariables()]
        [UsedFunctions("IsCompatibleVersion")]
        
        public bool DecayCompensationDateReadOnly(DtmMethodArgument arg)
        {
            // immer false, wenn die Funktion nicht aufgerufen wird!
            //ansonsten muss die Referenzzeit ab 2.1.0 rw sein
            if (IsCompatibleVersion("K", arg.Variables)) //2.1.0
                return false;
            else
                return true;
        }
        #endregion


        #region FUNCTION CheckWhg
        [DtmFunction()]
        [UsedVariables()]
        [UsedFunctions()]
        public override bool CheckWhg(DtmContext Context, int version)
        {
            // Returns false for every context and version.
            return false;
        }
        #endregion


        #region FUNCTION GetChangedStatusForPage
        [DtmFunction]
        [UsedVariables("ApplicationTypeSel,DensityCalibrationPointX,LevelCalibrationPointX,InpXRayAddr,InpXRayDig")]
        [UsedFunctions("CheckForDensityApp,GetChangedStatusForVariable")]
        public override void GetChangedStatusForPage(ref bool modifed, ref bool invalid, Page pg, InstanceVariables devData, DtmContext context, Parameters paramList, int blockNo)
        {
            // The base implementation runs first. The page-specific calls below then receive the
            // same ref flags, after the base has set them.
            base.GetChangedStatusForPage(ref modifed, ref invalid, pg, devData, context, paramList, blockNo);

            switch (pg.Name)
            {
                case "AdjLinearization":
                    {
                        try
                        {
                            // CheckForDensityApp decides which calibration-point variable is
                            // checked for this page. Any exception, such as a missing
                            // ApplicationTypeSel, is swallowed, and the flags stay as the base
                            // left them.
                            Applications app = (Applications)(devData.GetVariable("ApplicationTypeSel").ValueInt);

                            if (CheckForDensityApp(app))
                                GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("DensityCalibrationPointX"));
                            else
                                GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("LevelCalibrationPointX"));
                        }
                        catch 
                        {
                            //nothing
                        }
                        break;
                    }
                case "InputXRayAlarm":
                    {
                        // The address variable is checked for the current block. The digital
                        // variable exists in this check only for block 0.
                        GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("InpXRayAddr", "", 0, blockNo));
                        if (blockNo == 0)
                            GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("InpXRayDig", "", 0, blockNo));

                        break;
                    }
                case "InputStandardize":
                    {
                        GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("InpAutostandardizeAddr", "", 0, blockNo));


                        ProTracFunctions pm = new ProTracFunctions();
                        // The value variable's name is not fixed: it comes from
                        // GetInpAutostandardizeValName on a new ProTracFunctions instance,
                        // evaluated against devData.
                        GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable(pm.GetInpAutostandardizeValName(devData), "", 0, blockNo));

                        // As with the X-ray input, the digital input and its value are checked
                        // only for block 0.
                        if (blockNo == 0)
                        {
                            GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("InpAutostandardizeDig", "", 0, blockNo));
                            GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("InpAutostandardizeDigVal", "", 0, blockNo));
                        }
                        break;
                    }
            }

        }

        #endregion


        #region FUNCTION GetFirmwareVersionAscii
        [DtmFunction]
        [UsedVariables("FirmwareVersionAscii")]
        [UsedFunctions()]
        public override string GetFirmwareVersionAscii(DtmMethodArgument arg)
        {
            // Returns "" when the variable does not exist, "---" until its status is
            // allDataLoaded, and the stored string after that.
            string firmwareAscii = "";

            InstanceVariable var = arg.Variables.GetVariable("FirmwareVersionAscii");
            if (var != null)
            {
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    firmwareAscii = var.ValueStr;
                else
                    firmwareAscii = "---";
            }

            return firmwareAscii;
        }


        #endregion
     

        #region FUNCTION checkDataCollect
        [DtmFunction]
        [UsedVariables("BackgroundRadiation,StandardizationPulseRate,PointLevelCountRateMin,PointLevelCountRateMax")]
        [UsedFunctions()]
        public bool checkDataCollect(DtmMethodArgument arg, string messageData)
        {
            bool returnValue = false;

            // No external resources are fetched while the XML loads, because XmlResolver is null.
            // Malformed XML makes LoadXml throw, and the exception is not caught here.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(messageData);
            // SelectSingleNode on the document returns the root element only when it is named
            // DataCollect; otherwise node is null. node is read only in the Adj1Point branch.
            XmlElement node = (XmlElement)doc.SelectSingleNode("DataCollect");
            // Routing uses the root's PageName attribute. GetAttribute returns "" for a missing
            // attribute, so an unknown or absent page name returns false without any change.
            if(doc.DocumentElement.GetAttribute("PageName")== "BackgroundRadiation")
            {
                // When MgcError is "true", only an informational OK message box is shown. No
                // variable is written and the result stays false.
                if(doc.DocumentElement.GetAttribute("MgcError") == "true")
                {
                    arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("jdoe_sId_120620_112238"), arg.Dictionary.Text("jdoe_sId_283"), VvoMessageBoxButtons.OK, VvoMessageBoxIcon.Information, VvoMessageBoxDefaultButton.Button1);
                }
                else
                {
                    if(doc.DocumentElement.GetAttribute("CollectedCounts") != "")
                    {
                        // Double.Parse uses the current culture, so the decimal separator in
                        // CollectedCounts must match it. Example: <DataCollect
                        // PageName="BackgroundRadiation" CollectedCounts="1234"/> sets
                        // BackgroundRadiation to 1234, marks it offline-changed and returns true.
                        arg.Variables.GetVariable("BackgroundRadiation").ValueDbl = Double.Parse(doc.DocumentElement.GetAttribute("CollectedCounts"));
                        arg.Variables.GetVariable("BackgroundRadiation").SetOfflineChanged();
                        returnValue = true;
                    }
                }
            }
            
            else if(doc.DocumentElement.GetAttribute("PageName") == "Standardization")
            {
                if(doc.DocumentElement.GetAttribute("MgcError") == "true")
                {
                    arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("jdoe_sId_120620_112238"), arg.Dictionary.Text("jdoe_sId_297"), VvoMessageBoxButtons.OK, VvoMessageBoxIcon.Information, VvoMessageBoxDefaultButton.Button1);
                }
                else
                {
                    if(doc.DocumentElement.GetAttribute("CollectedCounts") != "")
                    {
                        // Same handling as the background branch, but the count goes into
                        // StandardizationPulseRate.
                        arg.Variables.GetVariable("StandardizationPulseRate").ValueDbl = Double.Parse(doc.DocumentElement.GetAttribute("CollectedCounts"));
                        arg.Variables.GetVariable("StandardizationPulseRate").SetOfflineChanged();
                        returnValue = true;
                    }
                }
            }

            else if (doc.DocumentElement.GetAttribute("PageName") == "RealValueCorrectionWeighScale")
            {
                if (doc.DocumentElement.GetAttribute("MgcError") == "true")
                {
                    arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("jdoe_sId_120620_112238"), arg.Dictionary.Text("jdoe_sId_297"), VvoMessageBoxButtons.OK, VvoMessageBoxIcon.Information, VvoMessageBoxDefaultButton.Button1);
                }
                else
                {
                    if (doc.DocumentElement.GetAttribute("CollectedCounts") != "")
                    {
                        // Unlike the other branches, PulseRateLocal is not marked offline-changed.
                        // Its status is set to allDataLoaded instead.
                        arg.Variables.GetVariable("PulseRateLocal").ValueDbl = Double.Parse(doc.DocumentElement.GetAttribute("CollectedCounts"));
                        //damit rw bleibt!
                        arg.Variables.GetVariable("PulseRateLocal").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        returnValue = true;
                    }
                }
            }

            else if(doc.DocumentElement.GetAttribute("PageName") == "Adj1Point")
            {
                if(doc.DocumentElement.GetAttribute("MgcError") == "true")
                {
                    arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("jdoe_sId_120620_112238"), arg.Dictionary.Text("jdoe_sId_297"), VvoMessageBoxButtons.OK, VvoMessageBoxIcon.Information, VvoMessageBoxDefaultButton.Button1);
                }
                else
                {
                    if(doc.DocumentElement.GetAttribute("CollectedCounts") != "")
                    {
                        // Selection "min" writes PointLevelCountRateMin and "max" writes
                        // PointLevelCountRateMax. Any other Selection writes nothing, yet the
                        // method still returns true because CollectedCounts was present.
                        if(doc.DocumentElement.GetAttribute("Selection") == "min")
                        {
                            arg.Variables.GetVariable("PointLevelCountRateMin").ValueDbl = Double.Parse(node.GetAttribute("CollectedCounts"));
                            arg.Variables.GetVariable("PointLevelCountRateMin").SetOfflineChanged();
                        }
                        else if(doc.DocumentElement.GetAttribute("Selection") == "max")
                        {
                            arg.Variables.GetVariable("PointLevelCountRateMax").ValueDbl = Double.Parse(node.GetAttribute("CollectedCounts"));
                            arg.Variables.GetVariable("PointLevelCountRateMax").SetOfflineChanged();
                        }
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }
        #endregion 

        #region FUNCTION ProTracVersions
        [DtmFunction("Prüft ob bestimmte Funktionalität zur Geräteversion passt")]
        [UsedVariables()]
        [UsedFunctions("ProTracVersions")]
        public DeviceVersionInfo CompatibleVersion(string deviceTypeId, string versionGroup)
        {
            DeviceVersionInfo version = new DeviceVersionInfo(0);
            // The threshold comes only from versionGroup through ProTracVersions.
            return ProTracVersions(versionGroup);
        }
        #endregion

        #region FUNCTION IsCompatibleVersion
        [DtmFunction("Prüft ob bestimmte Funktionalität zur Geräteversion passt Achtung: Instanzvariablen müssen korrekt initialisiert sein!")]
        [UsedVariables("FirmwareVersion,SubDeviceType")]
        [UsedFunctions("CompatibleVersion")]
        public bool IsCompatibleVersion(string versionGroup, InstanceVariables vars)
        {
            DeviceVersionInfo version = new DeviceVersionInfo(0);
            InstanceVariable FirmwareVersionVar = vars.GetVariable("FirmwareVersion");

            // Without a FirmwareVersion variable every version check fails. Each visibility rule
            // above then falls back to its older-firmware branch.
            if (FirmwareVersionVar == null)
                return false;
            else
            {              
                version = CompatibleVersion(vars.GetVariable("SubDeviceType").ValueStr, versionGroup);
                // The comparison is inclusive: a FirmwareVersion value exactly equal to the
                // group's Composite passes, and one below it fails.
                return FirmwareVersionVar.ValueInt >= version.Composite;
            }
        }
        #endregion

    }
}
