/*
 * Copies a snapshot of live device values, given as XML elements, into the online values of
 * instance variables. It also derives the range, unit and number format for the operating-state
 * display, builds a hash over an FB block's linearization parameters, and prepares linearization
 * wizard pages. CopyDynamicValuesToInstanceData reads device-wide elements first: status, NAMUR
 * state, parameterization and lock state, SD card, fail-safe relay and on-time. It then walks the
 * numbered EB, MST, AB and TB blocks in turn, and fills the nine display slots between the MST and
 * AB passes. The four DisplayOperatingState methods share one selector, ColourBaseFbValue, and one
 * block number, ColourBaseBlockNo; Ceiling and Floor serve the two range methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Xml.Serialization;
using System.Text;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {



        #region Datenaktualisierung

        /// <summary />
        [DtmFunction("Kopiert die dynamischen Werte in die zugehörigen Instanzdaten um sie für den Ausdruck zu aktualisieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
        {
            // The error-code catalog is loaded once per call and reused both for the device status
            // and for every measuring loop's MstSTATUS lookup below.
            DeviceErrorCodes deviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);

            // XPath is relative to xeDynamicValues, so a DeviceStatus child holding a STATUS
            // element is expected; when it is missing, none of the device-status variables are
            // touched and they keep their earlier values.
            XmlElement xe = (XmlElement)xeDynamicValues.SelectSingleNode("DeviceStatus/STATUS");
            if (xe != null)
            {
                // valueStr is parsed to the integer code passed to GetStatusText, and valueStrFm
                // becomes the prefix: if valueStrFm is "A" and GetStatusText returns "B", the
                // stored value is "A: B".
                string status = xe.GetAttribute("valueStrFm") + ": " + GetStatusText(arg, IntParse(xe.GetAttribute("valueStr")));
                arg.Variables.GetVariable("MwDeviceState").SetOnlineValue(status);

                // The same integer code selects the catalog entry; when the result is null, both
                // the reason and the removal text stay empty.
                DeviceErrorCode deviceErrorCode = deviceErrorCodes.Items.GetItemByErrorCode(IntParse(xe.GetAttribute("valueStr")));
                string reasonTexte = "";
                string removalTexte = "";
                if(deviceErrorCode != null && deviceErrorCode.ReasonTexte.Count > 0)
                {
                    // Only the first reason text survives: after the first pass reasonTexte starts
                    // with "- " and is never empty again, so later entries are skipped.
                    foreach(ErrorTextContext errorText in deviceErrorCode.ReasonTexte)
                    {
                        if(reasonTexte == "") { reasonTexte = "- " + arg.Dictionary.Text(errorText.LabelId); }
                    }
                }
                if (deviceErrorCode != null && deviceErrorCode.RemovalTexte.Count > 0)
                {
                    foreach (ErrorTextContext errorText in deviceErrorCode.RemovalTexte)
                    {
                        if (removalTexte == "") { removalTexte = "- " + arg.Dictionary.Text(errorText.LabelId); }
                    }
                }
                // Both text variables are written even when empty, so a status with no catalog
                // entry clears texts left over from an earlier status.
                arg.Variables.GetVariable("MwDeviceStateReasonTexte").SetOnlineValue(reasonTexte);
                arg.Variables.GetVariable("MwDeviceStateRemovalTexte").SetOnlineValue(removalTexte);

                var codeText = "";
                var deviceStateText = GetStatusText(arg, IntParse(xe.GetAttribute("valueStr")));
                if (xe.GetAttribute("valueStr") != "")
                {
                    if (xe.GetAttribute("valueStr") != "0") codeText = xe.GetAttribute("valueStrFm") + ": " + deviceStateText;

                }
            }

            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/NAMURSTATUS");
            if (xe != null)
            {
                var codeText = xe.GetAttribute("valueStrFm");
                if (xe.GetAttribute("valueStr") != "")
                {
                    // The icon index and the text are packed into one string, separated by a
                    // semicolon: icon 2 with code "0" gives "2;", because the text is suppressed
                    // for code "0".
                    int icon = (int)GetNamurStatusIconFromNamur(arg, xe.GetAttribute("valueStr"));
                    var status = "";
                    var namurStateText = GetStatusText(arg, IntParse(xe.GetAttribute("valueStr")));
                    if (xe.GetAttribute("valueStr") != "")
                    {
                        if (xe.GetAttribute("valueStr") != "0") status = xe.GetAttribute("valueStrFm") + ": " + namurStateText;
                    }
                    arg.Variables.GetVariable("MwNamurState").SetOnlineValue(icon.ToString() + ";" + status);
                }
            }

            // Starts at the enum's zero value and stays there when neither parameterization-state
            // variable exists, so the LockState written below falls back to zero.
            DeviceLockStates deviceLockState = 0;
            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/ParamStateSilActive");
            // Each ParamState element is applied only when both the element and the matching
            // variable exist; otherwise the variable keeps its previous online value.
            if (xe != null) if (arg.Variables.GetVariable("ParameterizationState_SIL_Active")!=null) arg.Variables.GetVariable("ParameterizationState_SIL_Active").SetOnlineValue(IntParse(xe.GetAttribute("valueStr")));
            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/ParamStateState");
            if (xe != null)
            {
                if (arg.Variables.GetVariable("ParameterizationState_State") != null) {
                    arg.Variables.GetVariable("ParameterizationState_State").SetOnlineValue(IntParse(xe.GetAttribute("valueStr")));
                    // The lock state is read back from the variable's integer value after writing,
                    // not from the XML attribute.
                    deviceLockState = (DeviceLockStates)arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                }
            }
            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/ParamStateConnectionState");
            if (xe != null) if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null) arg.Variables.GetVariable("ParameterizationState_ConnectionState").SetOnlineValue(IntParse(xe.GetAttribute("valueStr")));
            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/ParamStateBusId");
            if (xe != null) if (arg.Variables.GetVariable("ParameterizationState_BusId") != null) arg.Variables.GetVariable("ParameterizationState_BusId").SetOnlineValue(IntParse(xe.GetAttribute("valueStr")));
            // This branch recomputes the lock state from the stored ParameterizationState_State
            // even when this snapshot had no ParamStateState element, so the last known device
            // value is used.
            if (arg.Variables.GetVariable("ParameterizationState_ConnectionState") != null)
            {
                var connectionState = arg.Variables.GetVariable("ParameterizationState_ConnectionState").ValueInt;
                deviceLockState = (DeviceLockStates)arg.Variables.GetVariable("ParameterizationState_State").ValueInt;
                // A connection state of 1 escalates the lock state: parameterizationNotSIL is reported as
                // temporaryLockedUnlocked and parameterizationSIL as silJumperLockedUnlocked. Any other connection state leaves the device value
                // unchanged.
                if (connectionState == 1)
                {
                    if (deviceLockState == DeviceLockStates.parameterizationNotSIL) deviceLockState = DeviceLockStates.temporaryLockedUnlocked;
                    if (deviceLockState == DeviceLockStates.parameterizationSIL) deviceLockState = DeviceLockStates.silJumperLockedUnlocked;
                }
            }
            // OnlineInfo.LockState is assigned on every call, so it always reflects the outcome of
            // the steps above, including the zero fallback.
            arg.Context.OnlineInfo.LockState = deviceLockState;

            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/SdCardPlugged");
            if (xe != null) if (arg.Variables.GetVariable("SdCardPlugged") != null) arg.Variables.GetVariable("SdCardPlugged").SetOnlineValue(IntParse(xe.GetAttribute("valueStr")));

            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/SdCardMemory");
            if (xe != null)
            {
                if (arg.Variables.GetVariable("SdCardMemory") != null)
                {
                    arg.Variables.GetVariable("SdCardMemory").SetOnlineValue(xe.GetAttribute("valueStr"));
                    // The derived complete and used values are computed after SdCardMemory has
                    // been written in this call.
                    arg.Variables.GetVariable("SdCardMemoryComplete").SetOnlineValue(SdCardMemoryCompleteValueFunction(arg));
                    arg.Variables.GetVariable("SdCardMemoryUsed").SetOnlineValue(SdCardMemoryUsedValueFunction(arg));
                }
            }

            // Meldungen auf dem Hauptdisplay anzeigen, die per Dynamik-Variable markiert worden sind
            int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // Converts relay item number MaxRelaisCount into its AB block number for the current
            // device type; that block is the one checked for the fail-safe relay.
            int fsbno = BlockNoFromItemNo(maxRelaisCount, "AB", "relais", arg.Context.DeviceTypeId);
            InstanceVariable instanceVariable = arg.Variables.GetVariable("AbType", "AB", fsbno);
            if (instanceVariable != null)
            {
                // AbType 6 copies the block's formatted switching value; any other type shows
                // dictionary text 30041. When the AbType variable is missing,
                // MwDeviceFailSafeRelay is left unchanged.
                if (instanceVariable.ValueInt == 6)
                {
                    // Block numbers are padded to three digits, so fsbno 7 selects
                    // "AB_007/MW_schalt".
                    xe = (XmlElement)xeDynamicValues.SelectSingleNode("AB_" + fsbno.ToString("000") + "/MW_schalt");
                    if (xe != null) arg.Variables.GetVariable("MwDeviceFailSafeRelay").SetOnlineValue(xe.GetAttribute("valueStrFm"));
                }
                else
                {
                    arg.Variables.GetVariable("MwDeviceFailSafeRelay").SetOnlineValue(arg.Dictionary.Text("30041"));   // Nicht verwendet
                }
            }

            xe = (XmlElement)xeDynamicValues.SelectSingleNode("SB_001/OnTime");
            if (xe != null) arg.Variables.GetVariable("MwDeviceOnTime").SetOnlineValue(xe.GetAttribute("valueStrFm"));

            // Eingänge
            for (int ebno = 1; ebno <= arg.Variables.GetVariable("MaxEbCount").ValueInt; ebno++)
            {
                // EB blocks are numbered from 1 up to and including MaxEbCount, which is re-read
                // on every pass; block 5 is looked up as "EB_005".
                xe = (XmlElement)xeDynamicValues.SelectSingleNode("EB_" + ebno.ToString("000") + "/STATUS");
                if (xe != null)
                {
                    arg.Variables.GetVariable("EbMwState", "EB", ebno).SetOnlineValue(xe.GetAttribute("valueStr"));
                }

                xe = (XmlElement)xeDynamicValues.SelectSingleNode("EB_" + ebno.ToString("000") + "/STATISTIK");
                if (xe != null)
                {
                    arg.Variables.GetVariable("EbMwStatistics", "EB", ebno).SetOnlineValue(xe.GetAttribute("valueStr"));
                }

                // Only input blocks 11 to 14 carry a digital input value; for other blocks
                // MW_schalt is not read.
                if (ebno >= 11 && ebno <= 14)
                {
                    xe = (XmlElement)xeDynamicValues.SelectSingleNode("EB_" + ebno.ToString("000") + "/MW_schalt");
                    if (xe != null)
                    {
                        arg.Variables.GetVariable("EbMwDigitalInput", "EB", ebno).SetOnlineValue(xe.GetAttribute("valueStr"));
                    }
                }
            }

            // Messstellen
            for (int mstno = 1; mstno <= arg.Variables.GetVariable("MaxMstCount").ValueInt; mstno++)
            {
                // A fresh argument carries mstno as its block number so IsMstActive judges this
                // loop; an inactive loop is skipped and its FB variables keep their old values.
                if (IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstno)))
                {
                    XmlElement mstNode = (XmlElement)xeDynamicValues.SelectSingleNode("MST_" + mstno.ToString("000"));
                    if (mstNode != null)
                    {
                        // Every child node is cast to XmlElement, so the MST element must contain
                        // only elements; names not listed in the switch are ignored.
                        foreach (XmlElement mstChild in mstNode.ChildNodes)
                        {
                            switch (mstChild.Name)
                            {
                                case "SensorSTATUS":
                                    // An empty NAMUR text is replaced by dictionary text 5 before
                                    // it is stored.
                                    string sensorStatus = NamurStatusText(arg, mstChild.GetAttribute("valueStr"));
                                    if (sensorStatus == "") sensorStatus = arg.Dictionary.Text("5");    // Ungültig
                                    arg.Variables.GetVariable("FbMwSensorState", "FB", mstno).SetOnlineValue(sensorStatus);

                                    // The input state is taken from the EB block that this FB
                                    // names as its source, read from the same snapshot:
                                    // FbSourceBlock 3 selects "EB_003/STATUS".
                                    int ebFbBlockNo = arg.Variables.GetVariable("FbSourceBlock", "FB", mstno).ValueInt;
                                    xe = (XmlElement)xeDynamicValues.SelectSingleNode("EB_" + ebFbBlockNo.ToString("000") + "/STATUS");
                                    if (xe != null) arg.Variables.GetVariable("FbMwInputState", "FB", mstno).SetOnlineValue(xe.GetAttribute("valueStrFm"));
                                    break;
                                case "MstSTATUS":
                                    arg.Variables.GetVariable("FbMwMstState", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm"));

                                    //Texte von Störung und Maßnahme
                                    DeviceErrorCode deviceErrorCode = deviceErrorCodes.Items.GetItemByErrorCode(IntParse(mstChild.GetAttribute("valueStr")));
                                    string reasonTexte = "";
                                    string removalTexte = "";
                                    // This uses the same first-text-only rule as the device
                                    // status, but with the loop's own MstSTATUS code.
                                    if (deviceErrorCode != null && deviceErrorCode.ReasonTexte.Count > 0)
                                    {
                                        foreach (ErrorTextContext errorText in deviceErrorCode.ReasonTexte)
                                        {
                                            if (reasonTexte == "") { reasonTexte = "- " + arg.Dictionary.Text(errorText.LabelId); }
                                        }
                                    }
                                    if (deviceErrorCode != null && deviceErrorCode.RemovalTexte.Count > 0)
                                    {
                                        foreach (ErrorTextContext errorText in deviceErrorCode.RemovalTexte)
                                        {
                                            if (removalTexte == "") { removalTexte = "- " + arg.Dictionary.Text(errorText.LabelId); }
                                        }
                                    }
                                    // The null-conditional calls skip FB blocks that do not define
                                    // these text variables.
                                    arg.Variables.GetVariable("FbMwMstStateReasonTexte", "FB", mstno)?.SetOnlineValue(reasonTexte);
                                    arg.Variables.GetVariable("FbMwMstStateRemovalTexte", "FB", mstno)?.SetOnlineValue(removalTexte);

                                    // Here the icon comes from GetNamurStatusIconIndex, not from
                                    // the device-level GetNamurStatusIconFromNamur. The text stays
                                    // empty for code "0", so code "0" with icon 1 stores "1;".
                                    int icon = (int)GetNamurStatusIconIndex(arg, mstChild.GetAttribute("valueStr"));
                                    string status = "";
                                    if (mstChild.GetAttribute("valueStr") != "0") status = mstChild.GetAttribute("valueStrFm");
                                    arg.Variables.GetVariable("FbMwNamurState", "FB", mstno).SetOnlineValue(icon.ToString() + ";" + status);
                                    break;
                                case "MW_phys":

                                    // Value and unit are joined with one space: a formatted value
                                    // "12.5" with unit "m" becomes "12.5 m"; an empty unit leaves
                                    // a trailing space.
                                    arg.Variables.GetVariable("FbMwPhysAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                    arg.Variables.GetVariable("FbMwPhysFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    // AdjCurrentValue is a single variable, not one per block, so
                                    // each active loop with MW_phys overwrites it and the highest
                                    // such loop wins. It is set through ValueStr rather than
                                    // SetOnlineValue.
                                    arg.Variables.GetVariable("AdjCurrentValue").ValueStr = mstChild.GetAttribute("valueStrFm");
                                    break;
                                case "MW_height":
                                    arg.Variables.GetVariable("FbMwHeightAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                    arg.Variables.GetVariable("FbMwHeightFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    break;
                                case "MW_proz":
                                    arg.Variables.GetVariable("FbMwProzAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                    arg.Variables.GetVariable("FbMwProzFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    break;
                                case "MW_linproz":
                                    arg.Variables.GetVariable("FbMwLinProz", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStr"));
                                    arg.Variables.GetVariable("FbMwLinProzAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                    arg.Variables.GetVariable("FbMwLinProzFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    break;
                                case "MW_skal":
                                    arg.Variables.GetVariable("FbMwSkalAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                    arg.Variables.GetVariable("FbMwSkalFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    break;
                                // Only the existence of the enable variable is checked, not its
                                // value; blocks without it get no totalizer value.
                                case "MW_Totalizer1":
                                    if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", mstno) != null)
                                    {
                                        arg.Variables.GetVariable("FbMwTotalizer1", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                        arg.Variables.GetVariable("FbMwTotalizer1Format", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    }
                                    break;
                                case "MW_Totalizer2":
                                    if (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", mstno) != null)
                                    {
                                        arg.Variables.GetVariable("FbMwTotalizer2", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                        arg.Variables.GetVariable("FbMwTotalizer2Format", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    }
                                    break;
                                // The switch compares names case-sensitively, so "MW_Height" is a
                                // separate case from "MW_height". This case writes the same
                                // variables only when FbMwHeightAscii exists.
                                case "MW_Height":
                                    if (arg.Variables.GetVariable("FbMwHeightAscii", "FB", mstno) != null)
                                    {
                                        arg.Variables.GetVariable("FbMwHeightAscii", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("valueStrFm") + " " + mstChild.GetAttribute("unitStr"));
                                        arg.Variables.GetVariable("FbMwHeightFormat", "FB", mstno).SetOnlineValue(mstChild.GetAttribute("formatInfo"));
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Each display slot is refreshed only while its visibility function returns true. All
            // nine run after the measuring-loop values above have been written.
            if (DisplayMw11Visible(arg)) arg.Variables.GetVariable("DisplayMw11").SetOnlineValue(DisplayMw11ValueFunction(arg));
            if (DisplayMw12Visible(arg)) arg.Variables.GetVariable("DisplayMw12").SetOnlineValue(DisplayMw12ValueFunction(arg));
            if (DisplayMw13Visible(arg)) arg.Variables.GetVariable("DisplayMw13").SetOnlineValue(DisplayMw13ValueFunction(arg));
            if (DisplayMw21Visible(arg)) arg.Variables.GetVariable("DisplayMw21").SetOnlineValue(DisplayMw21ValueFunction(arg));
            if (DisplayMw22Visible(arg)) arg.Variables.GetVariable("DisplayMw22").SetOnlineValue(DisplayMw22ValueFunction(arg));
            if (DisplayMw23Visible(arg)) arg.Variables.GetVariable("DisplayMw23").SetOnlineValue(DisplayMw23ValueFunction(arg));
            if (DisplayMw31Visible(arg)) arg.Variables.GetVariable("DisplayMw31").SetOnlineValue(DisplayMw31ValueFunction(arg));
            if (DisplayMw32Visible(arg)) arg.Variables.GetVariable("DisplayMw32").SetOnlineValue(DisplayMw32ValueFunction(arg));
            if (DisplayMw33Visible(arg)) arg.Variables.GetVariable("DisplayMw33").SetOnlineValue(DisplayMw33ValueFunction(arg));

            // Ausgänge, ohne AB 1 (Anzeigeblock)
            for (int abno = 2; abno <= arg.Variables.GetVariable("MaxAbCount").ValueInt; abno++)
            {
                // Blocks run from 2 up to and including MaxAbCount; a missing AB element is
                // skipped and leaves that block's variables unchanged.
                XmlElement xeAb = (XmlElement)xeDynamicValues.SelectSingleNode("AB_" + abno.ToString("000"));
                if (xeAb != null)
                {
                    foreach (XmlElement abChild in xeAb.ChildNodes)
                    {
                        switch (abChild.Name)
                        {
                            case "STATUS":
                                arg.Variables.GetVariable("AbMwState", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStrFm"));
                                break;
                            case "MW_phys":
                                arg.Variables.GetVariable("AbMwAscii", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStrFm") + " " + abChild.GetAttribute("unitStr"));
                                if (arg.Variables.GetVariable("AbMwPhys", "AB", abno) != null) arg.Variables.GetVariable("AbMwPhys", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStr"));
                                break;
                            case "MW_schalt":
                                // Only the exact string "1" counts as switched on (text 31310);
                                // any other value, including an empty one, yields text 31164.
                                if (abChild.GetAttribute("valueStr") == "1") // Relais ein
                                {
                                    arg.Variables.GetVariable("AbMwAscii", "AB", abno).SetOnlineValue(arg.Dictionary.Text("31310"));
                                }
                                else // Relais aus
                                {
                                    arg.Variables.GetVariable("AbMwAscii", "AB", abno).SetOnlineValue(arg.Dictionary.Text("31164"));
                                }
                                if (arg.Variables.GetVariable("AbMwPhys", "AB", abno) != null) arg.Variables.GetVariable("AbMwPhys", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStr"));
                                break;
                            case "RelaisStatistic":
                                arg.Variables.GetVariable("AbMwRelaisStatistic", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStrFm"));
                                break;
                            case "RelaisSwitchOn":
                                arg.Variables.GetVariable("AbMwRelaisSwitchOn", "AB", abno).SetOnlineValue(abChild.GetAttribute("valueStrFm"));
                                break;
                        }
                    }
                }
            }

            // Trendwert einlesen
            for (int tb = 1; tb <= arg.Variables.GetVariable("MaxTbCount").ValueInt; tb++)
            {
                // TB elements are numbered from zero: pass tb 1 reads "TB_000", and fbno = tb - 1
                // is also used as the TB block number of TrendActionMw.
                XmlElement xeTb = (XmlElement)xeDynamicValues.SelectSingleNode("TB_" + (tb - 1).ToString("000"));
                if (xeTb == null) continue;
                foreach (XmlElement tbChild in xeTb.ChildNodes)
                {
                    // Children are matched by their name attribute, not by element name as in the
                    // MST and AB passes.
                    string name = tbChild.GetAttribute("name");
                    int fbno = tb - 1;
                    if (name == "TrendAction")
                    {
                        int trend = IntParse(tbChild.GetAttribute("valueStr"));
                        arg.Variables.GetVariable("TrendActionMw", "TB", fbno).SetOnlineValue(IntParse(tbChild.GetAttribute("valueStr")));
                    }
                }
            }
        }

        #endregion

        #region Linearisierung

        /// <summary>
        /// Betriebszustände: Grenzwert Max ermitteln
        /// </summary>
        [DtmFunction("Betriebszustände: Grenzwert Max ermitteln")]
        [UsedVariables("ColourBaseBlockNo,FbUnitSel,FbScalingUnitSel")]
        [UsedFunctions("")]
        public double DisplayOperatingStateRangeMax(DtmMethodArgument arg)
        {
            // Stays 0 for any ColourBaseFbValue other than 0 to 3.
            double max = 0;
            int fbno = arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt;

            switch (arg.Variables.GetVariable("ColourBaseFbValue").ValueInt)
            {
                // Phys. Wert aktuell
                // Abgleich-Bereich
                case 0:
                    // Uses the larger adjustment end whatever its order, rounded up: max 4.2 and
                    // min 0.5 give 5.
                    max = Ceiling(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbno).ValueDbl, arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbno).ValueDbl);
                    break;
                // Prozent aktuell
                case 1:
                // Skaliert aktuell
                case 2:
                    // Cases 1 and 2 share a fixed upper limit of 110.
                    max = 110;
                    break;
                // Skalierung
                case 3:
                    max = Ceiling(arg.Variables.GetVariable("FbScalingMax", "FB", fbno).ValueDbl, arg.Variables.GetVariable("FbScalingMin", "FB", fbno).ValueDbl);
                    break;
            }
            return max;
        }

        /// <summary>
        /// Betriebszustände: Grenzwert Min ermitteln
        /// </summary>
        [DtmFunction("Betriebszustände: Grenzwert Min ermitteln")]
        [UsedVariables("ColourBaseBlockNo,FbUnitSel,FbScalingUnitSel")]
        [UsedFunctions("")]
        public double DisplayOperatingStateRangeMin(DtmMethodArgument arg)
        {
            // Stays 0 for any ColourBaseFbValue other than 0 to 3.
            double min = 0;
            int fbno = arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt;

            switch (arg.Variables.GetVariable("ColourBaseFbValue").ValueInt)
            {
                // Phys. Wert aktuell
                // Abgleich
                case 0:
                    // Uses the smaller adjustment end, rounded down: ends 4.2 and 0.5 give 0.
                    min = Floor(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", fbno).ValueDbl, arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", fbno).ValueDbl);
                    break;
                // Prozent aktuell
                case 1:
                // Skaliert aktuell
                case 2:
                    // The lower limit depends only on the block number: blocks below 3 get -10,
                    // all others -110.
                    if (fbno < 3) min = -10;
                    else min = -110;
                    break;
                // Skalierung
                case 3:
                    // Floor puts the ends in order before rounding, so an inverted scaling of -2.5
                    // to 100 still gives -3.
                    min = Floor(arg.Variables.GetVariable("FbScalingMax", "FB", fbno).ValueDbl, arg.Variables.GetVariable("FbScalingMin", "FB", fbno).ValueDbl);
                    break;
            }
            return min;
        }

        /// <summary>
        /// Upper bound of a range given by two ends in any order, rounded up to a whole number.
        /// </summary>
        private static double Ceiling(double end1, double end2)
        {
            // Taking the maximum first makes the order of the ends irrelevant: (3.2, 7.1) and
            // (7.1, 3.2) both give 8.
            return Math.Ceiling(Math.Max(end1, end2));
        }

        /// <summary>
        /// Lower bound of a range given by two ends in any order, rounded down to a whole number.
        /// </summary>
        private static double Floor(double end1, double end2)
        {
            // (3.2, -1.5) gives Floor(-1.5) = -2; rounding down moves negative values away from
            // zero.
            return Math.Floor(Math.Min(end1, end2));
        }

        /// <summary>
        /// Betriebszustände: Einheit ermitteln
        /// </summary>
        [DtmFunction("Betriebszustände: Einheit ermitteln")]
        [UsedVariables("ColourBaseFbValue,ColourBaseBlockNo,FbUnitSel,FbScalingUnitSel,FbScalingUserDefinedUnit")]
        [UsedFunctions("")]
        public string DisplayOperatingStateUnit(DtmMethodArgument arg)
        {
            // Remains "%" for ColourBaseFbValue 1, 2 and any value not handled by the switch.
            string unit = "%";

            int colourBaseFbValue = arg.Variables.GetVariable("ColourBaseFbValue").ValueInt;
            int fbno = arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt;

            // The unit table is built anew on each call from the device type's unit table
            // selection.
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            
            switch (colourBaseFbValue)
            {
                // Phys. Wert aktuell
                // Abgleich
                case 0:
                    unit = units.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", fbno).ValueInt);
                    break;
                // Skalierung
                case 3:
                    // The selection number UserDefinedUnitNo switches to the free-text unit of
                    // this FB block instead of a unit-table entry.
                    if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbno).ValueInt == UserDefinedUnitNo)
                    {
                        unit = arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", fbno).ValueStr;
                    }
                    else
                    {
                        unit = units.Unit(arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbno).ValueInt);
                    }
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Betriebszustände: Formatierung ermitteln
        /// </summary>
        [DtmFunction("Betriebszustände: Formatierung ermitteln")]
        [UsedVariables("ColourBaseFbValue,ColourBaseBlockNo,FbAdjustFormat,FbScalingFormat")]
        [UsedFunctions("")]
        public int DisplayOperatingStateFormatInfo(DtmMethodArgument arg)
        {
            // Remains 2 for ColourBaseFbValue 1, 2 and any value not handled by the switch.
            int formatInfo = 2;

            int colourBaseFbValue = arg.Variables.GetVariable("ColourBaseFbValue").ValueInt;
            int fbno = arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt;
            
            switch (colourBaseFbValue)
            {
                // Phys. Wert aktuell
                // Abgleich-Bereich
                case 0:
                    formatInfo = arg.Variables.GetVariable("FbAdjustFormat", "FB", fbno).ValueInt;
                    break;
                // Skalierung
                case 3:
                    formatInfo = arg.Variables.GetVariable("FbScalingFormat", "FB", fbno).ValueInt;
                    break;
            }
            return formatInfo;
        }

        /// <summary>
        /// Hash der Linearisierungsparameter bilden
        /// </summary>
        [DtmFunction("Berechnet SHA256 Hash der linearisierungsrelevanten Parameter um z.B. nachträgliche Änderungen des Abgleichs zu erkennen")]
        [UsedVariables("FbAdjustMaxPercent,FbAdjustMinPercent,FbAdjustMaxPhysical,FbAdjustMinPhysical,FbUnitSel,FbLinearisationTypeSel,FbScalingMax,FbScalingMin,FbScalingUnitSel")]
        [UsedFunctions("")]
        public override byte[] GetHashOfLinearizationRelevantParameters(DtmMethodArgument arg)
        {
            // The order and set of names define the hashed text; changing either changes the hash
            // for unchanged parameters.
            string[] variables = { "FbAdjustMaxPercent", "FbAdjustMinPercent", "FbAdjustMaxPhysical", "FbAdjustMinPhysical", "FbUnitSel", "FbLinearisationTypeSel", "FbScalingMax", "FbScalingMin", "FbScalingUnitSel" };
            StringBuilder combinedStrings = new StringBuilder();

            for (int i = 0; i < variables.Length; i++)
            {
                // Each value is narrowed to float before it is formatted. The culture-dependent
                // decimal comma is then turned into a dot, so "4,5" and "4.5" give the same text.
                var value = (float)arg.Variables.GetVariable(variables[i], "FB", arg.BlockNo).ValueDbl;
                // Values are appended with no separator: 100, 0 and 4.5 in turn give "10004.5".
                combinedStrings.Append(value.ToString().Replace(",","."));
            }

            // The concatenated text is converted to ASCII bytes before it is hashed.
            var hashThreeSec = ZALVAREN.EddDtmSuite.Runtime.Encryption.CreateHash(ByteArray.AsciiToByteArray(combinedStrings.ToString()));

            return hashThreeSec;
        }

        /// <summary>
        /// PrePage Assistent Messstelle
        /// </summary>
        [DtmFunction("Assistent mit passender Messstelle vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageLinearizationWizard(DtmMethodArgument arg)
        {
            // int.Parse throws a FormatException when the wizard's BlockNo is not an integer
            // string.
            int fbno = int.Parse(arg.WizardData.BlockNo);
            arg.WizardData.BlockType = "FB";
            arg.WizardData.MeasurementLoopNo = fbno;
            // ItemNo is cleared, so only the FB block and measuring-loop number set here identify
            // the target.
            arg.WizardData.ItemNo = "";
        }

        /// <summary>
        /// Sensor Auswahl aus den Variablen des Sensors
        /// </summary>
        [DtmFunction("Assistent mit passender Messstelle vorbelegen")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public void PrePageMetSensorSelectionMst2(DtmMethodArgument arg)
        {
            // Unlike the linearization wizard, this page leaves ItemNo unchanged.
            int blockno = int.Parse(arg.WizardData.BlockNo);
            arg.WizardData.BlockType = "FB";
            arg.WizardData.MeasurementLoopNo = blockno;
        }



        /// <summary>
        /// Linearisierungsdaten speichern
        /// </summary>
        [DtmFunction("Linearisierungsdaten speichern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageLinearizationSummary(DtmMethodArgument arg)
        {
            // Daten an die entsprechende Dokumentation übergeben
            LinearizationDataStorageV2 linearizationDataStorage = new LinearizationDataStorageV2(arg);
            // The storage object is built from the same argument, then reads the wizard's
            // variables and writes them into the linearization documentation in one step.
            linearizationDataStorage.ReadFromVariablesAndWriteToLinearizationDocu();
        }

        #endregion

    }
}
