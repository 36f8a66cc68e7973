/*
 * Supplies callback functions for a device configuration tool's assistants and edit dialogs,
 * grouped in one partial P3Functions class. One group builds the trend memory summary rows and
 * serializes the trend settings into an XML string. Other methods decide whether an assistant's
 * Next button is enabled or which HART burst page comes next. Post-edit handlers check or
 * propagate an edited value. Every method works only through its DtmMethodArgument: variables are
 * read and written via arg.Variables, parameter metadata comes from arg.ParameterList, and
 * localized text comes from arg.Dictionary. Results go back as the return value or, for validation
 * messages, through arg.OutParameter.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    #region Using Directives
    
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.IO.IsolatedStorage;
    using System.Resources;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Threading;
    using System.Timers;
    using System.Web;
    using System.Windows.Forms;
    using System.Xml;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
    
    #endregion
    
    public partial class P3Functions : DtmMethodsBase {


        #region Assistenten

        #region Device Trend assistant

        /// <summary>
        /// Builds the trend memory summary as a flat list of label/value rows, shown in the order
        /// they are added: nine rows in all. Each row's label is the localized LabelId of the
        /// parameter of the same name. Each value is either the formatted variable or the fixed
        /// text "2245" when the matching check variable is zero.
        /// </summary>
        [DtmFunction("Einträge für die Zusammenfassung des Messwertspeicher (Gerät)"), UsedVariables("DeviceTrendConditionBasedCheck,DeviceTrendConditionDifferenceCheck,DeviceTrendConditionBasedValue,DeviceTrendSampleTimeCheck,DeviceTrendSampleTimeValue,DeviceTrendConditionDifferenceValue,DeviceTrendConditionStartCheck,DeviceTrendConditionStartValue,+DeviceTrendConditionStopCheck,DeviceTrendConditionStopCondition,DeviceTrendConditionStopValue,DeviceTrendMemoryCheck"), UsedFunctions("GetParNameTrendRecordedValues,GetTrendRecordedValuesNames")]
        public AssistantSummaryItem[] WizzardSummaryDeviceTrendAssist(DtmMethodArgument arg) {
            // Indent prepended to the labels of the rows that sit under the "author1_sId_1"
            // heading row.
            string StrM2 = "    ";
            // Appended to the value of the last row of a group (recorded values, difference, stop)
            // so a line break separates it from the next group.
            string endOfLine = "\n";
            ArrayList arList = new ArrayList();
            AssistantSummaryItem asmsI = new AssistantSummaryItem();

            // The first row has only a newline as its label and no value, so the summary starts
            // with an empty line.
            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            asmsI.Label = endOfLine;
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            // The parameter name comes from GetParNameTrendRecordedValues, so a subclass that
            // renames the parameter changes both the label lookup and the variable read below.
            Parameter par = arg.ParameterList.Items.GetItemByName(GetParNameTrendRecordedValues());
            asmsI.Label = arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            int function = arg.Variables.GetVariable(GetParNameTrendRecordedValues()).ValueInt;
            // The integer selection is turned into readable names by GetTrendRecordedValuesNames;
            // the false argument is passed through as given.
            asmsI.Value = GetTrendRecordedValuesNames(function, false, arg) + endOfLine;
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            // Heading row with a label only; the sample time, condition and difference rows after
            // it are indented with StrM2.
            asmsI.Label = arg.Dictionary.Text("author1_sId_1");
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendSampleTimeCheck");
            asmsI.Label = StrM2 + arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            // Any nonzero value counts as checked; zero selects the fixed text "2245" instead of
            // the formatted sample time.
            if (arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt != 0)
                asmsI.Value = DocumentationUtil.FormattedVariableValue("DeviceTrendSampleTimeValue", arg);
            else
                asmsI.Value = arg.Dictionary.Text("2245");
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendConditionBasedCheck");
            asmsI.Label = StrM2 + arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            if (arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0)
                asmsI.Value = DocumentationUtil.FormattedVariableValue("DeviceTrendConditionBasedValue", arg);
            else
                asmsI.Value = arg.Dictionary.Text("2245");
            arList.Add(asmsI);

            // The unit text is resolved once from TrendTriggerUnit through the unit table chosen
            // for this device type. It is reused by the difference, start and stop rows.
            UnitList el = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string Unit = el.Unit(arg.Variables.GetVariable("TrendTriggerUnit").ValueInt);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendConditionDifferenceCheck");
            asmsI.Label = StrM2 + arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            // The difference value is shown only when both its own check and the condition-based
            // check are set. Clearing the condition-based check therefore shows "2245" here even
            // if the difference check is still set; the start and stop rows follow the same rule.
            if (arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt != 0 && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0)
                asmsI.Value = DocumentationUtil.FormattedVariableValue("DeviceTrendConditionDifferenceValue", arg) + " " + Unit + endOfLine;
            else
                asmsI.Value = arg.Dictionary.Text("2245") + endOfLine;
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendConditionStartCheck");
            asmsI.Label = arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            // The start value is three formatted variables and the unit joined by spaces. For
            // example, formatted values "Level", ">" and "2.5" with unit "m" give "Level > 2.5 m".
            if (arg.Variables.GetVariable("DeviceTrendConditionStartCheck").ValueInt != 0 && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0)
                asmsI.Value = DocumentationUtil.FormattedVariableValue("DeviceTrendConditionBasedValue", arg) + " " + DocumentationUtil.FormattedVariableValue("DeviceTrendConditionStartCondition", arg) + " " + DocumentationUtil.FormattedVariableValue("DeviceTrendConditionStartValue", arg) + " " + Unit;
            else
                asmsI.Value = arg.Dictionary.Text("2245");
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendConditionStopCheck");
            asmsI.Label = arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            // Same composition as the start row, but with the stop condition and stop value, and a
            // trailing newline that closes the condition group.
            if (arg.Variables.GetVariable("DeviceTrendConditionStopCheck").ValueInt != 0 && arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0)
                asmsI.Value = DocumentationUtil.FormattedVariableValue("DeviceTrendConditionBasedValue", arg) + " " + DocumentationUtil.FormattedVariableValue("DeviceTrendConditionStopCondition", arg) + " " + DocumentationUtil.FormattedVariableValue("DeviceTrendConditionStopValue", arg) + " " + Unit + endOfLine;
            else
                asmsI.Value = arg.Dictionary.Text("2245") + endOfLine;
            arList.Add(asmsI);

            asmsI = new AssistantSummaryItem();
            asmsI.ItemType = AssistantSummaryItem.SummaryType.Text;
            par = arg.ParameterList.Items.GetItemByName("DeviceTrendMemoryCheck");
            asmsI.Label = arg.Dictionary.Text((string)par.GetPropertyValue("LabelId", "", "", arg));
            // This row shows one of two fixed texts, "5253" when the memory check is set and
            // "2245" otherwise, never a variable value.
            if (arg.Variables.GetVariable("DeviceTrendMemoryCheck").ValueInt != 0)
                asmsI.Value = arg.Dictionary.Text("5253");
            else
                asmsI.Value = arg.Dictionary.Text("2245");
            arList.Add(asmsI);

            // The untyped ArrayList is copied into a typed array because callers expect
            // AssistantSummaryItem[]; the array length equals the number of Add calls above.
            AssistantSummaryItem[] asi = new AssistantSummaryItem[arList.Count];
            arList.CopyTo(asi);
            return asi;
        }

        /// <summary>
        /// Serializes the current trend settings into an XML string of the form
        /// &lt;TBAction&gt;&lt;TB_000 enabled="1"&gt;&lt;STATUS .../&gt;&lt;Download
        /// .../&gt;&lt;/TB_000&gt;&lt;/TBAction&gt;. Download carries one attribute per trend
        /// parameter; the attribute name is the parameter name and the value is the variable's
        /// ValueStr.
        /// </summary>
        [DtmFunction("Daten für die Zusammenfassung des Messwertspeicher (Gerät)"), UsedVariables(""), UsedFunctions("GetParNameTrendSampleTimeMs,GetParNameTrendValueDifference,GetParNameTrendRecordMode,GetParNameTrendStopMemoryFull,GetParNameTrendRecordedValues,GetParNameTrendTriggeredValue,GetParNameTrendStartTrigger,GetParNameTrendStopTrigger,GetParNameTrendStartTriggerCondition,GetParNameTrendStopTriggerCondition,GetParNameTrendStartTriggerValue,GetParNameTrendStopTriggerValue")]
        public string GetDeviceTrendInfo(DtmMethodArgument arg) {
            int lp = 0;
            XmlElement element, element2;
            XmlDocument document = new XmlDocument();
            document.LoadXml("<TBAction/>");
            // lp is 0 and is formatted with "00", so the element name becomes "TB_0" + "00" =
            // "TB_000".
            element = document.CreateElement("TB_0" + lp.ToString("00"));
            element.SetAttribute("enabled", "1");
            document.DocumentElement.AppendChild(element);
            // Fetches back the element just appended by path; the path is hard-coded to TB_000, so
            // it only matches while lp stays 0.
            element2 = (XmlElement)document.SelectSingleNode("TBAction/TB_000");
            element = document.CreateElement("STATUS");
            element.SetAttribute("enabled", "1");
            element.SetAttribute("valueStr", "1");
            element.SetAttribute("valueStrFm", "");
            element.SetAttribute("status", "");
            element2.AppendChild(element);
            element = document.CreateElement("Download");
            // Resolves the P3Functions instance registered for this context's function namespace,
            // so the GetParName... overrides of that instance decide the attribute names. The cast
            // throws if the resolved object is not a P3Functions.
            P3Functions fun = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            String actIni = fun.GetParNameTrendSampleTimeMs();
            // SetAttribute replaces an existing attribute of the same name, so if two
            // GetParName... methods returned the same name only the later value would remain.
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendValueDifference();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendRecordMode();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStopMemoryFull();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendRecordedValues();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendTriggeredValue();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStartTrigger();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStopTrigger();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStartTriggerCondition();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStopTriggerCondition();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStartTriggerValue();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            actIni = fun.GetParNameTrendStopTriggerValue();
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);
            // eigentlich unit, jetzt aber unitnr.
            actIni = "TrendTriggerUnit";
            // Stored as the raw ValueStr of the variable, not converted through the unit table as
            // the summary does.
            element.SetAttribute(actIni, arg.Variables.GetVariable(actIni).ValueStr);

            // Download is appended after STATUS, so STATUS is always the first child of TB_000 in
            // the output.
            element2.AppendChild(element);
            return document.OuterXml;
        }

        /// <summary>
        /// Enables Next on the recorded-values page when at least one of the 14 variables
        /// DeviceTrendRecordedValue1 through DeviceTrendRecordedValue14 is nonzero. It returns on
        /// the first one found; if all are zero it returns false.
        /// </summary>
        [DtmFunction("Next-Button im Assistenten der Einstellungen für den Messwertspeicher freigeben"), UsedVariables(""), UsedFunctions("")]
        public bool AssistantNextButtonEnabled_DeviceTrendRecordedValues(DtmMethodArgument arg) {
            for (int n = 1; n <= 14; n++) {
                if (arg.Variables.GetVariable("DeviceTrendRecordedValue" + n.ToString()).ValueInt != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Enables Next when a sample time is checked, or when condition-based recording is checked
        /// together with at least one of difference, start or stop. This is the same gating the
        /// summary uses to show condition values.
        /// </summary>
        [DtmFunction("Next-Button im Assistenten der Einstellungen für den Messwertspeicher freigeben"), UsedVariables("DeviceTrendSampleTimeCheck,DeviceTrendConditionBasedCheck,DeviceTrendConditionDifferenceCheck,DeviceTrendConditionStartCheck,DeviceTrendConditionStopCheck"), UsedFunctions("")]
        public bool AssistantNextButtonEnabled_DeviceTrendConditionValues(DtmMethodArgument arg) {
            // Example: sample time 0, condition-based 1, difference 0, start 0, stop 0 gives
            // false; setting stop to 1 makes it true.
            if (arg.Variables.GetVariable("DeviceTrendSampleTimeCheck").ValueInt != 0 ||
                (arg.Variables.GetVariable("DeviceTrendConditionBasedCheck").ValueInt != 0 &&
                 (arg.Variables.GetVariable("DeviceTrendConditionDifferenceCheck").ValueInt != 0 ||
                  arg.Variables.GetVariable("DeviceTrendConditionStartCheck").ValueInt != 0 ||
                  arg.Variables.GetVariable("DeviceTrendConditionStopCheck").ValueInt != 0))) {
                return true;
            }
            return false;
        }

        #endregion

        #region HART Burst-Mode assistant

        /// <summary>
        /// Decides whether the candidate page in arg.ValueToCheck is entered from the current page
        /// arg.WizardData.Name. Any page or candidate not handled below yields false.
        /// </summary>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird."), UsedVariables(""), UsedFunctions("BurstModeMsg0Enabled,BurstDeviceVariablesMsg0Visible,BurstModeMsg1Enabled,BurstDeviceVariablesMsg1Visible,BurstModeMsg2Enabled,BurstDeviceVariablesMsg2Visible")]
        public bool HartBurstAssistBranchAction(DtmMethodArgument arg) {
            bool retVal = false;
            // Without wizard data there is no current page to branch from, so the method returns
            // false.
            if (arg.WizardData != null) {
                #region HartBurstAssist

                switch (arg.WizardData.Name) {
                    case "HartBurstAssist_Msg0":
                        // The device variables page of a message is entered only when that message
                        // is enabled and its device variables are visible; otherwise retVal stays
                        // false and the page is skipped.
                        if (arg.ValueToCheck == "HartBurstAssist_DeviceVariables0") {
                            if (BurstModeMsg0Enabled(arg))
                                retVal = BurstDeviceVariablesMsg0Visible(arg);
                        }
                        // The following message page is always entered, whatever the settings of
                        // the current message.
                        if (arg.ValueToCheck == "HartBurstAssist_Msg1")
                            retVal = true;
                        break;

                    case "HartBurstAssist_Msg1":
                        if (arg.ValueToCheck == "HartBurstAssist_DeviceVariables1") {
                            if (BurstModeMsg1Enabled(arg))
                                retVal = BurstDeviceVariablesMsg1Visible(arg);
                        }
                        if (arg.ValueToCheck == "HartBurstAssist_Msg2")
                            retVal = true;
                        break;

                    case "HartBurstAssist_Msg2":
                        if (arg.ValueToCheck == "HartBurstAssist_DeviceVariables2") {
                            if (BurstModeMsg2Enabled(arg))
                                retVal = BurstDeviceVariablesMsg2Visible(arg);
                        }
                        // From the last message page the summary page is always reachable, so the
                        // assistant can end there.
                        if (arg.ValueToCheck == "SummaryAssist")
                            retVal = true;
                        break;

                    default:
                        break;
                }
                #endregion
            }
            return retVal;
        }

        #endregion

        #region SIL Verify and Lock assistant
        /// <summary>
        /// Returns false for every page here; because the method is virtual, a derived class can
        /// override the branching.
        /// </summary>
        [DtmFunction("Verzweigung SIL Verify&Lock"), UsedVariables(""), UsedFunctions("")]
        public virtual bool BranchActionSilVerifyAndLock(DtmMethodArgument arg) {
            bool retVal = false;

            return retVal;
        }
        #endregion

        #endregion Assistenten

        #region HART Dynamic Variables Channel

        /// <summary>
        /// Runs after the PV device variable code is edited. Only when its status is validModified
        /// does it mark analog channel 1's min and max range variables as changed offline; an
        /// unchanged selection leaves them as they are.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Ersten HART-Wert(PV)"), UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel1_AdjustmentConfig_MaxRange"), UsedFunctions("")]
        public virtual void PostEditDeviceVariableCodeForPV(DtmMethodArgument arg) {
            if (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForPV").Status == InstanceDataStatusTypes.validModified) {
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel1_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Same as the PV handler, but the SV selection marks analog channel 2's min and max range
        /// variables.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Zweiten HART-Wert(SV)"), UsedVariables("HartDynamicVariableChannel_DeviceVariableCodeForSV,AnalogChannel2_AdjustmentConfig_MinRange,AnalogChannel2_AdjustmentConfig_MaxRange"), UsedFunctions("")]
        public virtual void PostEditDeviceVariableCodeForSV(DtmMethodArgument arg) {
            if (arg.Variables.GetVariable("HartDynamicVariableChannel_DeviceVariableCodeForSV").Status == InstanceDataStatusTypes.validModified) {
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MinRange").SetOfflineChanged();
                arg.Variables.GetVariable("AnalogChannel2_AdjustmentConfig_MaxRange").SetOfflineChanged();
            }
        }

        #endregion

        #region Applikation

        #region Linearisation assistant

        /// <summary>
        /// Checks the fade-out height H1 against the allowed physical range and returns false if it
        /// is outside. When either the max physical value parameter name or the
        /// LinAssistentFadeOutRangeH1 variable is missing, it returns false without checking.
        /// </summary>
        [DtmFunction("Check für Ausblendbereich H1"), UsedVariables("LinAssistentFadeOutRangeH1"), UsedFunctions("GetParNameDeviceUnit,GetParNameMaxPhysicalValue,GetUnitCodeFromHart")]
        public virtual bool PostEditFadeOutRangeH1(DtmMethodArgument arg) {
            if (GetParNameMaxPhysicalValue(arg) == null || !arg.Variables.Exists("LinAssistentFadeOutRangeH1")) {
                return false;
            }
            // The LinTabManager is filled by InitLinTabManager; its VesselH caps the range and its
            // Adj100Height supplies the reset value below.
            LinTabManager rst = new LinTabManager();
            InitLinTabManager(arg, rst);

            Parameter par = arg.ParameterList.Items.GetItemByName(GetParNameMaxPhysicalValue(arg));

            // The RangeMin and RangeMax properties are read as strings, with "0.0" and "75.0" as
            // fallbacks, then parsed with DoubleParse.
            double PhVaMin = DoubleParse((string)par.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double PhVaMax = DoubleParse((string)par.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0"));
            if (PhVaMax > rst.VesselH)
                PhVaMax = rst.VesselH;

            UnitList el = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int          Unit = arg.Variables.GetVariable(GetParNameDeviceUnit()).ValueInt;
            // The range is converted only when the device unit's HART code differs from 45;
            // otherwise the values are used as read.
            if ( el.GetHartUnit(Unit) != 45 ) {
                PhVaMin = el.ConvertUnit(PhVaMin, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
                PhVaMax = el.ConvertUnit(PhVaMax, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
            }

            // The VesselH cap is applied again after conversion, because conversion can raise the
            // maximum above the vessel height.
            if (PhVaMax > rst.VesselH)
                PhVaMax = rst.VesselH;

            // The value is narrowed to float before comparing, so the bounds checks use single
            // precision.
            float adj = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl;
            bool bRet = true;

            if (adj < PhVaMin) {
                adj = (float)PhVaMin;
                bRet = false;
            }
            if (adj > PhVaMax) {
                adj = (float)PhVaMax;
                bRet = false;
            }
            // On failure, OutParameter carries the allowed range formatted with up to three
            // decimals (for example 0 and 12.34567 give "0...12.346"). The variable is reset to
            // VesselH - Adj100Height, e.g. 10 - 1 = 9.
            if (!bRet) {
                arg.OutParameter = arg.Dictionary.Text("author2_sId_31", string.Format("{0:0.###}", PhVaMin) + "..." + string.Format("{0:0.###}", PhVaMax));
                arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = rst.VesselH - rst.Adj100Height;
            }
            return (bRet);
        }

        /// <summary>
        /// Same range check as H1, using the H2 variable. A value inside the range is passed with
        /// the LinTabManager to GetLinAssistentFadingOutVol. A value outside gets the range message
        /// and a reset of the variable to Adj0Height.
        /// </summary>
        [DtmFunction("Check für Ausblendbereich H2"), UsedVariables("LinAssistentFadeOutRangeH2"), UsedFunctions("GetLinAssistentFadingOutVol,GetParNameDeviceUnit,GetParNameMaxPhysicalValue,GetUnitCodeFromHart")]
        public virtual bool PostEditFadeOutRangeH2(DtmMethodArgument arg) {
            if (GetParNameMaxPhysicalValue(arg) == null || !arg.Variables.Exists("LinAssistentFadeOutRangeH2")) {
                return false;
            } else {
                LinTabManager rst = new LinTabManager();
                InitLinTabManager(arg, rst);

                Parameter par = arg.ParameterList.Items.GetItemByName(GetParNameMaxPhysicalValue(arg));

                double PhVaMin = DoubleParse((string)par.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
                double PhVaMax = DoubleParse((string)par.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0"));
                if (PhVaMax > rst.VesselH)
                    PhVaMax = rst.VesselH;

                UnitList el = new UnitList(arg.Context.TypeData.UnitTableSelection);
                int          Unit = arg.Variables.GetVariable(GetParNameDeviceUnit()).ValueInt;
                if ( el.GetHartUnit(Unit) != 45 ) {
                    PhVaMin = el.ConvertUnit(PhVaMin, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
                    PhVaMax = el.ConvertUnit(PhVaMax, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
                }

                if (PhVaMax > rst.VesselH)
                    PhVaMax = rst.VesselH;

                float adj = (float)arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl;
                bool bRet = true;

                if (adj < PhVaMin) {
                    adj = (float)PhVaMin;
                    bRet = false;
                }
                if (adj > PhVaMax) {
                    adj = (float)PhVaMax;
                    bRet = false;
                }

                if (bRet) {
                    // Called only for a valid value, so GetLinAssistentFadingOutVol never sees a
                    // height outside the computed range.
                    GetLinAssistentFadingOutVol(arg, rst, adj);
                }
                else {
                    arg.OutParameter = arg.Dictionary.Text("author2_sId_31", string.Format("{0:0.###}", PhVaMin) + "..." + string.Format("{0:0.###}", PhVaMax));
                    arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = rst.Adj0Height;
                }

                return (bRet);
            }
        }

        /// <summary>
        /// Checks the empty distance against the range of the min physical value parameter. Unlike
        /// the fade-out checks, there is no vessel height cap. It returns false when the parameter
        /// or the variable is missing.
        /// </summary>
        [DtmFunction("Eingabe der Leerdistanz überprüfen"), UsedVariables("LinAssistentEmptyDistance"), UsedFunctions("GetParNameMinPhysicalValue,GetParNameDeviceUnit,GetUnitCodeFromHart")]
        public virtual bool PostEditLinAssistentEmptyDistance(DtmMethodArgument arg) {
            P3Functions fun = (P3Functions)GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The parameter name comes from the P3Functions instance of the context's namespace,
            // so that instance's override applies.
            Parameter par = arg.ParameterList.Items.GetItemByName(fun.GetParNameMinPhysicalValue(arg));

            if ((par == null) || !arg.Variables.Exists("LinAssistentEmptyDistance"))
                return false;

            double PhVaMin = DoubleParse((string)par.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            double PhVaMax = DoubleParse((string)par.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "75.0"));

            UnitList el = new UnitList(arg.Context.TypeData.UnitTableSelection);
            int          Unit = arg.Variables.GetVariable(fun.GetParNameDeviceUnit()).ValueInt;
            if ( el.GetHartUnit(Unit) != 45 ) {
                PhVaMin = el.ConvertUnit(PhVaMin, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
                PhVaMax = el.ConvertUnit(PhVaMax, UnitList.GetUnitCodeFromHart(45, arg.Context ), Unit);
            }

            float adj = 0.0f;
            // A failing read is swallowed, leaving adj at 0.0, which is then checked like any
            // other value.
            try {
                adj = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
            } catch { };
            bool bRet = true;

            if (adj < PhVaMin) {
                adj = (float)PhVaMin;
                bRet = false;
            }
            if (adj > PhVaMax) {
                adj = (float)PhVaMax;
                bRet = false;
            }
            // On failure the message is text "22" followed by the range text. The clamped value is
            // written back: with range 0...20, an input of 25 becomes 20 and the method returns
            // false.
            if (!bRet) {
                string s = (arg.Dictionary.Text("22"));
                s = s + arg.Dictionary.Text("author2_sId_31", string.Format("{0:0.###}", PhVaMin) + "..." + string.Format("{0:0.###}", PhVaMax));
                arg.OutParameter = s;

                arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl = adj;
            }
            return(bRet);
        }

        #endregion

        #region Localdisplay

        /// <summary>
        /// Splits a colour string of the form "r:g:b" on ':' and stores the parts as offline values
        /// of the Red, Green and Blue variables for the device state. For example, "255:0:0" sets
        /// Red "255", Green "0" and Blue "0".
        /// </summary>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Störung)"), UsedVariables("ColorConfigurationDeviceState,LedColourAdjustmentState_Red,LedColourAdjustmentState_Green,LedColourAdjustmentState_Blue"), UsedFunctions("")]
        public virtual void PostEditLedColorDeviceState(DtmMethodArgument arg) {
            if (!arg.Variables.Exists("ColorConfigurationDeviceState"))
                return;
            string[] Input = arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr.Split(':');
            // Only exactly three parts are taken; "255:0" or "1:2:3:4" changes nothing. The parts
            // are passed on as strings without trimming or range checks here.
            if (Input.GetLength(0) == 3) {
                arg.Variables.GetVariable("LedColourAdjustmentState_Red").SetOfflineValue(Input[0]);
                arg.Variables.GetVariable("LedColourAdjustmentState_Green").SetOfflineValue(Input[1]);
                arg.Variables.GetVariable("LedColourAdjustmentState_Blue").SetOfflineValue(Input[2]);
            }
        }

        /// <summary>
        /// Same "r:g:b" split as the device state handler, writing the switching state colour
        /// variables.
        /// </summary>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Schaltausgang)"), UsedVariables("ColorConfigurationSwitchingState,LedColourAdjustmentSwitchingState_Red,LedColourAdjustmentSwitchingState_Green,LedColourAdjustmentSwitchingState_Blue"), UsedFunctions("")]
        public virtual void PostEditLedColorSwitchingState(DtmMethodArgument arg) {
            if (!arg.Variables.Exists("ColorConfigurationSwitchingState"))
                return;
            string[] Input = arg.Variables.GetVariable("ColorConfigurationSwitchingState").ValueStr.Split(':');
            if (Input.GetLength(0) == 3) {
                arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Red").SetOfflineValue(Input[0]);
                arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Green").SetOfflineValue(Input[1]);
                arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Blue").SetOfflineValue(Input[2]);
            }
        }

        /// <summary>
        /// Same "r:g:b" split as the device state handler, writing the operate colour variables.
        /// </summary>
        [DtmFunction("Post Edit für die Leuchtringfarbenauswahl (Betriebzustand)"), UsedVariables("ColorConfigurationOperationState,LedColourAdjustmentOperate_Red,LedColourAdjustmentOperate_Green,LedColourAdjustmentOperate_Blue"), UsedFunctions("")]
        public virtual void PostEditLedColorOperationState(DtmMethodArgument arg) {
            if (!arg.Variables.Exists("ColorConfigurationOperationState"))
                return;
            string[] Input = arg.Variables.GetVariable("ColorConfigurationOperationState").ValueStr.Split(':');
            if (Input.GetLength(0) == 3) {
                arg.Variables.GetVariable("LedColourAdjustmentOperate_Red").SetOfflineValue(Input[0]);
                arg.Variables.GetVariable("LedColourAdjustmentOperate_Green").SetOfflineValue(Input[1]);
                arg.Variables.GetVariable("LedColourAdjustmentOperate_Blue").SetOfflineValue(Input[2]);
            }
        }

        #endregion

        /// <summary>
        /// Accepts every format change by returning true; being virtual, a derived class can add a
        /// real check.
        /// </summary>
        [DtmFunction("Bei Formatänderung überprüfen, ob die Werte sich noch im gültigen Bereich befinden"), UsedVariables(""), UsedFunctions("")]
        public virtual bool PostEditCheckScaling(DtmMethodArgument arg) {
            bool retVal = true;
            return retVal;
        }

        /// <summary>
        /// Sets LoopCurrentMode offline from the HART address. The mode becomes 1 for address 0 and
        /// 0 for any other address, unless ApprovalSil exists and equals 1, which forces 1 for
        /// every address. Nothing changes if HartAddress or LoopCurrentMode is missing.
        /// </summary>
        [DtmFunction("Geräteadresse ändern soll 'Loop current mode' mit beeinflussen (in APP)"), UsedVariables("HartAddress, LoopCurrentMode"), UsedFunctions("")]
        public virtual void PostEditHartAddress(DtmMethodArgument arg) {
            InstanceVariable addr = arg.Variables.GetVariable("HartAddress");
            InstanceVariable mode = arg.Variables.GetVariable("LoopCurrentMode");
            InstanceVariable signVerifyAndLock = arg.Variables.GetVariable("ApprovalSil");

            if (addr != null && mode != null) {
                if (signVerifyAndLock != null && signVerifyAndLock.ValueInt == 1) {
                    mode.SetOfflineValue(1); // according SIL 61508/62061
                }
                else {
                    // Example: address 3 with ApprovalSil missing or 0 sets mode 0; address 0 sets
                    // mode 1.
                    if (addr.ValueInt == 0)
                        mode.SetOfflineValue(1);
                    else
                        mode.SetOfflineValue(0);
                }
            }
        }
        #endregion
    }
}
