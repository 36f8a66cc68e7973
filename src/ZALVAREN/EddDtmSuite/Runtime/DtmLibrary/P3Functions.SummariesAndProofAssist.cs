/*
 * Builds the summary lists and proof-test helpers that device assistants call through the
 * DtmFunctionAttribute-marked entry points of P3Functions. The two summary builders read instance
 * variables from arg.Variables, resolve unit codes through a UnitList and label keys through
 * arg.Dictionary, and add AssistantSummaryItem objects to an ArrayList in display order before
 * copying them into an array. The proof-assist members are small checks and actions on
 * ProofAssist_* variables. Next-button and visibility checks read flags, pre-page functions fill
 * defaults before a page opens, and the simulation toggles flip ProofAssist_SimulationActive and
 * set the "Checked" flags that the _Enabled checks read afterwards. The class keeps no fields of
 * its own, and all state passes through the variable set carried by arg.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
   
    /// This function library is considered as the device revision specific library which can be extended by function library v2 or v3 etc.
    public partial class P3Functions : DtmMethodsBase
    {
        /// <summary>
        /// Builds the linearisation assistant summary as a flat list of caption and value rows. The
        /// first section shows the sensor-zero-to-vessel-top distance and the vessel height. The
        /// second section pairs fixed 100 % and 0 % labels with the max and min physical values.
        /// The third section depends on the protocol. Physical values share one decimal format from
        /// FormatInfoDeviceUnit and the unit text of the device unit parameter, so a value of 2.5
        /// with the unit text "m" reads "2.5 m" or similar, depending on the format.
        /// </summary>
        [DtmFunctionAttribute("Zusammenfassung des Linearisierungsassistenten")]
        [UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance, LinarizationCurve_VesselHeight,DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("GetParNameDeviceUnit, FormatInfoDeviceUnit,GetParNameMaxPhysicalValue,GetParNameMinPhysicalValue,GetParNameScalingUnit,GetParNameScalingFormat,GetParNamePAFB1ChannelData,GetParNamePAFB1PVscaleLoScale,GetParNamePAFB1PVScaleHiScale,GetParNamePAFB1LinType,GetParNameMinScale,GetParNameMaxScale")]
        public virtual AssistantSummaryItem[] LinAssistentWizzardSummary(DtmMethodArgument arg)
        {
            // Liste holen
            UnitList UnitLst = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Einheit holen
            string DeviceUnit = UnitLst.Unit(arg.Variables.GetVariable(this.GetParNameDeviceUnit()).ValueInt);

            // Formatinfo holen
            int format = this.FormatInfoDeviceUnit(arg);

            // An untyped ArrayList collects the rows; the order of the Add calls is the order the
            // rows appear in the summary.
            ArrayList retLst = new ArrayList();

            // A new item is created for every row, because each Add stores the object itself and
            // reusing one instance would make all rows equal.
            AssistantSummaryItem sumItem = new AssistantSummaryItem();

            // Caption rows carry only a label and start a new group; value rows below it carry
            // label and value.
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            sumItem.Label = arg.Dictionary.Text("writerA_sId_121114_160359");
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("writerB_sId_130319_112538");
            // GetFormatedValue applies the decimal format taken from the device unit, then a space
            // and the unit text are appended.
            sumItem.Value = this.GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl, format) + " " + DeviceUnit;
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("writerB_sId_130319_114939");
            sumItem.Value = this.GetFormatedValue(arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl, format) + " " + DeviceUnit;
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            sumItem.Label = arg.Dictionary.Text("3501");
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("e24");
            // The percent values are fixed texts, not read from the device, and the row after each
            // one shows the physical value mapped to that percentage.
            sumItem.Value = "100 %";
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("e3");
            // The parameter name comes from GetParNameMaxPhysicalValue(arg), so the variable read
            // can differ per device variant, while the format and unit stay those of the device
            // unit.
            sumItem.Value = this.GetFormatedValue(arg.Variables.GetVariable(this.GetParNameMaxPhysicalValue(arg)).ValueDbl, format) + " " + DeviceUnit;
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("e23");
            sumItem.Value = "0 %";
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
            sumItem.Label = arg.Dictionary.Text("e4");
            sumItem.Value = this.GetFormatedValue(arg.Variables.GetVariable(this.GetParNameMinPhysicalValue(arg)).ValueDbl, format) + " " + DeviceUnit;
            retLst.Add(sumItem);

            sumItem = new AssistantSummaryItem();
            sumItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
            sumItem.Label = arg.Dictionary.Text("3904");
            retLst.Add(sumItem);

            // HART and Modbus devices show the scaling unit, format and range directly; every
            // other device takes the else branch and shows the PA function block scaling and
            // output scaling.
            if (this.IsHart(arg) || this.IsModbus(arg))
            {
                // Einheit holen
                string DeviceUnitScaling = UnitLst.Unit(arg.Variables.GetVariable(this.GetParNameScalingUnit(arg)).ValueInt);

                // Builds a .NET custom numeric format with as many zero digits after the point as
                // the scaling format variable holds, e.g. ValueInt 2 gives "0.00", so 12.5 prints
                // as "12.50". A negative count makes the string constructor throw
                // ArgumentOutOfRangeException.
                string scalingFormat = "0." + new string('0', arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2607");
                sumItem.Value = DeviceUnitScaling;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("4616");
                // This row only shows the number of decimals as a pattern, e.g. 3 gives "#.###";
                // the pattern is displayed, not applied to any value.
                sumItem.Value = "#." + new string('#', arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt);
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2623");
                // Min and max scale are formatted with scalingFormat and followed by the scaling
                // unit, not by the device unit used above.
                sumItem.Value = arg.Variables.GetVariable(this.GetParNameMinScale(arg)).ValueDbl.ToString(scalingFormat) + " " + DeviceUnitScaling;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2624");
                sumItem.Value = arg.Variables.GetVariable(this.GetParNameMaxScale(arg)).ValueDbl.ToString(scalingFormat) + " " + DeviceUnitScaling;
                retLst.Add(sumItem);
            }
            else
            {
                // Einheit holen
                string DeviceUnitScaling = UnitLst.Unit(PA_FB1_PvScaleUnit(arg));

                string DeviceUnitOutScale = UnitLst.Unit(arg.Variables.GetVariable(this.GetParNameScalingUnit(arg)).ValueInt);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("3903");
                // The channel value is turned into display text by DocumentationUtil instead of
                // printing the raw variable value.
                sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue(this.GetParNamePAFB1ChannelData(), arg);
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2227");
                // Unlike the HART/Modbus branch, the PA values are taken as ValueStr, so no
                // scalingFormat is applied to them here.
                sumItem.Value = arg.Variables.GetVariable(this.GetParNamePAFB1PVscaleLoScale()).ValueStr + " " + DeviceUnitScaling;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2228");
                sumItem.Value = arg.Variables.GetVariable(this.GetParNamePAFB1PVScaleHiScale()).ValueStr + " " + DeviceUnitScaling;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("writerB_sId_320");
                sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue(this.GetParNamePAFB1LinType(), arg);
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("writerB_sId_319");
                sumItem.Value = DeviceUnitOutScale;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("4616");
                // This format row is built the same way as in the HART/Modbus branch.
                sumItem.Value = "#." + new string('#', arg.Variables.GetVariable(this.GetParNameScalingFormat(arg)).ValueInt);
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2229");
                // The output range rows use ValueStr and the output scale unit, so they can show a
                // different unit than the PV scale rows above.
                sumItem.Value = arg.Variables.GetVariable(this.GetParNameMinScale(arg)).ValueStr + " " + DeviceUnitOutScale;
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = arg.Dictionary.Text("2230");
                sumItem.Value = arg.Variables.GetVariable(this.GetParNameMaxScale(arg)).ValueStr + " " + DeviceUnitOutScale;
                retLst.Add(sumItem);
            }

            // The untyped list is copied into a typed array of exactly its size, because callers
            // receive AssistantSummaryItem[].
            AssistantSummaryItem[] retItems = new AssistantSummaryItem[retLst.Count];
            retLst.CopyTo(retItems);

            return retItems;
        }

        /// <summary>
        /// Builds the burst mode summary for three HART burst messages, numbered 0 to 2. Every
        /// message gets a caption, its control code row and a closing blank row. The command,
        /// trigger, update time rows and the slot list are added only when the control code is not
        /// 0. Labels come from the LabelId property of each parameter, so their text follows the
        /// device description rather than fixed keys.
        /// </summary>
        [DtmFunctionAttribute("Einträge für die Zusammenfassung des Burst mode")]
        [UsedVariables("HartBurstModeControl_Msg0_BurstModeControlCode,HartBurstModeControl_Msg1_BurstModeControlCode,HartBurstModeControl_Msg2_BurstModeControlCode")]
        [UsedFunctions("HartBurstMsgTriggerValueVisible")]
        public AssistantSummaryItem[] WizzardSummaryBurstModeAssist(DtmMethodArgument arg)
        {
            // Liste holen
            UnitList UnitLst = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // The UnitList created above is not used by the rows built in this method.
            ArrayList retLst = new ArrayList();

            // Parameter and variable names are built from the loop index. For example, instanc 1
            // gives "HartBurstModeControl_Msg1_BurstModeControlCode", so the names for each
            // message must exist in the parameter list for indices 0, 1 and 2.
            for (int instanc = 0; instanc <= 2; instanc++)
            {
                AssistantSummaryItem sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Caption;
                // Each of the three messages has its own caption key, chosen by index, and any
                // index above 1 uses the last key.
                if (instanc == 0)
                {
                    sumItem.Label = arg.Dictionary.Text("WriterC_sId_240206_085445");
                }
                else if (instanc == 1)
                {
                    sumItem.Label = arg.Dictionary.Text("WriterC_sId_240206_085530");
                }
                else
                {
                    sumItem.Label = arg.Dictionary.Text("WriterC_sId_240206_085643");
                }
                retLst.Add(sumItem);

                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;

                // Get the object of the message mode paramter  to get the IDs.
                Parameter messageModeParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_BurstModeControlCode");
                // GetPropertyValue returns the label key as an object, and it is cast to string
                // before the dictionary lookup.
                sumItem.Label = arg.Dictionary.Text((string)messageModeParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                // FormattedVariableValue gets the parameter object as well as the name, so the
                // display text follows the parameter definition instead of the raw integer.
                sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_BurstModeControlCode", arg.Context, arg.Variables, messageModeParameter, arg.Dictionary, arg.BlockNo); 
                retLst.Add(sumItem);

                // A control code of 0 skips every detail row, so that message shows only its
                // caption, its mode row and the trailing blank row.
                if (arg.Variables.GetVariable("HartBurstModeControl_Msg" + instanc + "_BurstModeControlCode").ValueInt != 0)
                {
                    sumItem = new AssistantSummaryItem();

                    // Get the object of the Burst command number paramter  to get the IDs.
                    Parameter burstCommandParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_BurstCommandNumber");
                    sumItem.Label = arg.Dictionary.Text((string)burstCommandParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                    sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_BurstCommandNumber", arg.Context, arg.Variables, burstCommandParameter, arg.Dictionary, arg.BlockNo);
                    retLst.Add(sumItem);

                    sumItem = new AssistantSummaryItem();
                    // Get the object of the Message Mode  paramter  to get the IDs.
                    Parameter messageTriggerParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_BurstTriggerMode");
                    sumItem.Label = arg.Dictionary.Text((string)messageTriggerParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                    sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_BurstTriggerMode", arg.Context, arg.Variables, messageTriggerParameter, arg.Dictionary, arg.BlockNo); 
                    retLst.Add(sumItem);

                    sumItem = new AssistantSummaryItem();
                    Parameter messageUpdateTimeParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_UpdateTime_ms");
                    sumItem.Label = arg.Dictionary.Text((string)messageUpdateTimeParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                    // The formatted update time is shown with " s" appended to the text returned
                    // by FormattedVariableValue.
                    sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_UpdateTime_ms", arg.Context, arg.Variables, messageUpdateTimeParameter, arg.Dictionary, arg.BlockNo) + " s"; 
                    retLst.Add(sumItem);

                    sumItem = new AssistantSummaryItem();
                    Parameter messageMaxUpdateTimeParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_MaxUpdateTime_ms");
                    sumItem.Label = arg.Dictionary.Text((string)messageMaxUpdateTimeParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                    sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_MaxUpdateTime_ms", arg.Context, arg.Variables, messageMaxUpdateTimeParameter, arg.Dictionary, arg.BlockNo) + " s";
                    retLst.Add(sumItem); 

                    // Summary Variables are shown when the Burst Message command is selected for burst nomessage
                    if ((arg.Variables.GetVariable("HartBurstModeControl_Msg" + instanc + "_BurstModeControlCode").ValueInt != 0) && ((arg.Variables.GetVariable("HartBurstModeControl_Msg" + instanc + "_BurstCommandNumber").ValueInt == 9) || (arg.Variables.GetVariable("HartBurstModeControl_Msg" + instanc + "_BurstCommandNumber").ValueInt == 33)))
                    {
                        // Add Empty Slot update time to list for empty line identification.
                        sumItem = new AssistantSummaryItem();
                        // This blank row separates the timing rows from the slot rows that follow.
                        sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                        sumItem.Label = string.Empty;
                        sumItem.Value = string.Empty;
                        retLst.Add(sumItem);

                        // Eight slots, 0 to 7, are checked for each message. A slot whose code
                        // variable equals 250 gets no row, so the list shows only slots holding
                        // another code. For example, with codes 0, 1, 250, 250, 250, 250, 250 and
                        // 250 only slots 0 and 1 appear.
                        for (int slot = 0; slot <= 7; slot++)
                        {
                            if (arg.Variables.GetVariable("HartBurstModeControl_Msg" + instanc + "_DevVarCodeSlot_" + slot).ValueInt != 250)
                            {
                                sumItem = new AssistantSummaryItem();
                                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                                // The slot parameter is looked up only for slots that get a row,
                                // so no lookup happens for slots with code 250.
                                Parameter messageSlotlistParameter = arg.ParameterList.Items.GetItemByName("HartBurstModeControl_Msg" + instanc + "_DevVarCodeSlot_" + slot);
                                sumItem.Label = arg.Dictionary.Text((string)messageSlotlistParameter.GetPropertyValue("LabelId", string.Empty, string.Empty, arg));
                                sumItem.Value = ZALVAREN.EddDtmSuite.Runtime.DocumentationUtil.FormattedVariableValue("HartBurstModeControl_Msg" + instanc + "_DevVarCodeSlot_" + slot, arg.Context, arg.Variables, messageSlotlistParameter, arg.Dictionary, arg.BlockNo);
                                retLst.Add(sumItem);
                            }
                        }
                    }
                }
                // Every message ends with a blank value row, so the three message blocks are
                // visually separated and the list always ends with one.
                sumItem = new AssistantSummaryItem();
                sumItem.ItemType = AssistantSummaryItem.SummaryType.Value;
                sumItem.Label = string.Empty;
                sumItem.Value = string.Empty;
                retLst.Add(sumItem);
            }
            // The list is copied into a typed array just as at the end of the linearisation
            // summary.
            AssistantSummaryItem[] retItems = new AssistantSummaryItem[retLst.Count];
            retLst.CopyTo(retItems);

            return retItems;
        }

        /// <summary>
        /// Accepts any maximum scaling value by returning true. Because the method is virtual, a
        /// derived device library can replace it with a real range check.
        /// </summary>
        [DtmFunctionAttribute("Überprüfen, ob sich der maximale Skalierungswert noch im gültigen Bereich befindet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ScalingMaxValidation(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Returns true for every minimum scaling value; like the max check, derived libraries may
        /// override it.
        /// </summary>
        [DtmFunctionAttribute("Überprüfen, ob sich der minimale Skalierungswert noch im gültigen Bereich befindet")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ScalingMinValidation(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Has no body here, so the passed proofAssistData is not read. Being virtual, it can be
        /// overridden by a library that restores stored proof test input.
        /// </summary>
        [DtmFunctionAttribute("Gespeicherte Informationen für den Wiederholungstest auslesen")]
        [UsedVariables("")]
        public virtual void ProofAssistReadWorkInProgressData(DtmMethodArgument arg, string proofAssistData)
        {
        }

        /// <summary>
        /// Returns null here, and the virtual method lets a derived library return the stored bytes
        /// instead.
        /// </summary>
        [DtmFunctionAttribute("Eingegebene Informationen für den Wiederholungstest speichern")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual byte[] ProofAssistWriteWorkInProgressData(DtmMethodArgument arg)
        {
            return null;
        }

        /// <summary>
        /// Returns the dictionary key itself rather than resolved text, unlike
        /// ProofAssistFinishNoteLabel, which resolves its key through arg.Dictionary.Text.
        /// </summary>
        [DtmFunctionAttribute("Text für die Meldung beim Abbrechen des Assistenten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ProofAssistCancelPageLabel(DtmMethodArgument arg)
        {
            return "WriterC_sId_210924_075054";
        }

        /// <summary>
        /// Resolves the finish note text and passes the service record path from the start options
        /// as an argument to Dictionary.Text, so the text can name the file the results go to.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string ProofAssistFinishNoteLabel(DtmMethodArgument arg)
        {
            string text = string.Empty;

            string eDocuFileName = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;

            text = arg.Dictionary.Text("WriterC_sId_210331_110253", eDocuFileName);

            return text;
        }

        /// <summary>
        /// The Next button stays disabled while the note variable still has status defaultData. It
        /// becomes enabled once the variable carries any other status.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_Note")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistFinish(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_Note").Status != InstanceDataStatusTypes.defaultData;
        }

        /// <summary>
        /// Any nonzero value of the check variable enables Next, and 0 keeps it disabled.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueUncovered' freigeben")]
        [UsedVariables("ProofAssist_CurrentValueUncoveredCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistCurrentValueUncovered(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt != 0;
        }

        /// <summary>
        /// Presets the approval mode from the two approval flags before the page is shown. Sil 1
        /// with Whg 0 gives 1, and Sil 0 with Whg 1 gives 2. Any other combination, such as both 1
        /// or both 0, leaves ProofAssist_ApprovalMode unchanged. The two conditions exclude each
        /// other, so at most one assignment runs.
        /// </summary>
        [DtmFunctionAttribute("Vorbelegung des Parameters 'ProofAssist_ApprovalMode' beim Aufruf des Assistenten")]
        [UsedVariables("ApprovalSil,ApprovalWhg,ProofAssist_ApprovalMode,")]
        [UsedFunctions("")]
        public void PrePageProofAssistApprovalMode(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApprovalSil").ValueInt == 1 && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt = 1;
            }

            if (arg.Variables.GetVariable("ApprovalSil").ValueInt == 0 && arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1)
            {
                arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt = 2;
            }
        }

        /// <summary>
        /// Presets the PIN field with the default user PIN that KeyStorage holds for the serial
        /// number of the connected device. A null or empty result writes an empty string, so a
        /// value from an earlier run is always overwritten.
        /// </summary>
        [DtmFunctionAttribute("Vorbelegung des Parameters 'Gerätecode' beim Aufruf des Assistenten")]
        [UsedVariables("ProofAssist_Pin")]
        [UsedFunctions("")]
        public void PrePageProofAssistPin(DtmMethodArgument arg)
        {
            string pin = null;

            // KeyStorage is opened on ToolsMyZalvarenClientPath from the context, and the lookup
            // key is OnlineInfo.SerialNumber, so the device must have reported its serial number.
            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            pin = keyStorage.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);

            if ((pin != null) && (pin != string.Empty))
            {
                arg.Variables.GetVariable("ProofAssist_Pin").ValueStr = pin;
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_Pin").ValueStr = string.Empty;
            }
        }

        /// <summary>
        /// Toggles the shared ProofAssist_SimulationActive flag. Turning the simulation on also
        /// sets the max fault current "Checked" flag to 1. Turning it off does not reset that flag.
        /// After one on/off cycle, ProofAssist_FaultCurrentMaxCheck_Enabled therefore still returns
        /// true.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive,ProofAssist_FaultCurrentMaxSimulationChecked")]
        [UsedFunctions("")]
        public void ProofAssistChangeCurrentMaxSimulation(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(1);
                arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(0);
            }
        }

        /// <summary>
        /// Same toggle as the max fault current version. The flag set when switching on is
        /// ProofAssist_LimitSignalSimulationChecked, and it stays 1 after switching off.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive,ProofAssist_LimitSignalSimulationChecked")]
        [UsedFunctions("")]
        public void ProofAssistChangeCurrentSimulation(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(1);
                arg.Variables.GetVariable("ProofAssist_LimitSignalSimulationChecked").SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(0);
            }
        }

        /// <summary>
        /// Same toggle pattern. It marks ProofAssist_FaultCurrentMinSimulationChecked, which
        /// ProofAssist_FaultCurrentMinCheck_Enabled and the fault current min Next-button check
        /// read.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive,ProofAssist_FaultCurrentMinSimulationChecked")]
        [UsedFunctions("")]
        public void ProofAssistChangeCurrentMinSimulation(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(1);
                arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(0);
            }
        }

        /// <summary>
        /// Same toggle pattern on the shared simulation flag, marking
        /// ProofAssist_OutputCoveredSimulationChecked when simulation is switched on.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive,ProofAssist_OutputCoveredSimulationChecked")]
        [UsedFunctions("")]
        public void ProofAssistChangeFrequencyMinSimulation(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(1);
                arg.Variables.GetVariable("ProofAssist_OutputCoveredSimulationChecked").SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(0);
            }
        }

        /// <summary>
        /// Same toggle pattern, marking ProofAssist_OutputUncoveredSimulationChecked when switching
        /// on. All five toggles share ProofAssist_SimulationActive, so switching one on leaves the
        /// flag at 1 for the others.
        /// </summary>
        [DtmFunctionAttribute("Simulation in der Funktionsprüfung wird Ein/Ausgeschaltet")]
        [UsedVariables("ProofAssist_SimulationActive,ProofAssist_OutputUncoveredSimulationChecked")]
        [UsedFunctions("")]
        public void ProofAssistChangeFrequencyMaxSimulation(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0)
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(1);
                arg.Variables.GetVariable("ProofAssist_OutputUncoveredSimulationChecked").SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable("ProofAssist_SimulationActive").SetOnlineValue(0);
            }
        }

        /// <summary>
        /// Any nonzero tester decision enables Next, so both a successful and an unsuccessful
        /// rating let the user continue.
        /// </summary>
        [DtmFunctionAttribute("Tester hat die zusätzliche Möglichkeit die Wiederholungsprüfung zu bewerten ")]
        [UsedVariables("ProofAssist_TesterDecisionCheck")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistTesterDecision(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_TesterDecisionCheck").ValueInt != 0;
        }

        /// <summary>
        /// Only the value 1 counts as successful, and any other value, including 0, hides the
        /// successful text.
        /// </summary>
        [DtmFunctionAttribute("Tester hat die zusätzliche Möglichkeit die Wiederholungsprüfung zu bewerten ")]
        [UsedVariables("ProofAssist_TesterDecisionCheck")]
        [UsedFunctions("")]
        public bool ProofAssist_Successful_Visible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_TesterDecisionCheck").ValueInt == 1;
        }

        /// <summary>
        /// Returns the exact opposite of ProofAssist_Successful_Visible, so exactly one of the two
        /// outcomes is visible at any time, including when no decision was made yet.
        /// </summary>
        [DtmFunctionAttribute("Tester hat die zusätzliche Möglichkeit die Wiederholungsprüfung zu bewerten ")]
        [UsedVariables("ProofAssist_TesterDecisionCheck")]
        [UsedFunctions("")]
        public bool ProofAssist_NotSuccessful_Visible(DtmMethodArgument arg)
        {
            return !ProofAssist_Successful_Visible(arg);
        }

        /// <summary>
        /// Mode 2 selects one header key, and every other mode value selects the other.
        /// </summary>
        [DtmFunctionAttribute("Je nach Wiederholungsprüfung Header anzeigen")]
        [UsedVariables("ProofAssist_Mode")]
        [UsedFunctions("")]
        public string ProofAssistModeHeader(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
            {
                return arg.Dictionary.Text("WriterC_sId_210923_115200");
            }
            else
            {
                return arg.Dictionary.Text("WriterC_sId_210923_134654");
            }
        }

        /// <summary>
        /// Takes a semicolon-separated message and writes its second and third fields to the min
        /// and max physical values; the first field is not used. For example, "x;0.5;10.2" sets min
        /// to "0.5" and max to "10.2". A message with fewer than three fields throws
        /// IndexOutOfRangeException, and a null message throws NullReferenceException. Otherwise
        /// the method returns true.
        /// </summary>
        [DtmFunctionAttribute("Neue Abgleichwerte in die Parameter eintragen")]
        [UsedVariables("AdjustmentData_MinPhysicalValue,AdjustmentData_MaxPhysicalValue")]
        [UsedFunctions("")]
        public bool ServiceCallbackLiveAdjust(DtmMethodArgument arg, string messageData)
        {
            bool ret = false;

            // Trennen der uebermittelten Werte
            string[] liste = messageData.Split(';');

            // In Pressure min. schreiben
            arg.Variables.GetVariable("AdjustmentData_MinPhysicalValue").SetOnlineValue(liste[1]);

            // In Pressure max. schreiben
            arg.Variables.GetVariable("AdjustmentData_MaxPhysicalValue").SetOnlineValue(liste[2]);

            // Persistent is set to 0 only after both values are written.
            arg.Variables.Persistent = 0;

            ret = true; 

            return ret;
        }

        /// <summary>
        /// The max fault current check is offered only after that simulation was switched on at
        /// least once, since only the toggle sets the flag.
        /// </summary>
        [DtmFunctionAttribute("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben")]
        [UsedVariables("ProofAssist_FaultCurrentMaxSimulationChecked")]
        [UsedFunctions("")]
        public bool ProofAssist_FaultCurrentMaxCheck_Enabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt != 0;
        }

        /// <summary>
        /// Same rule for the min fault current check, whose flag is set by
        /// ProofAssistChangeCurrentMinSimulation.
        /// </summary>
        [DtmFunctionAttribute("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben")]
        [UsedVariables("ProofAssist_FaultCurrentMinSimulationChecked")]
        [UsedFunctions("")]
        public bool ProofAssist_FaultCurrentMinCheck_Enabled(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt != 0;
        }

        /// <summary>
        /// Next requires both a positive check value and a positive simulation flag, so the user
        /// must have run the min fault current simulation and also confirmed the check. Zero or
        /// negative values keep the button disabled.
        /// </summary>
        [DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
        [UsedVariables("ProofAssist_FaultCurrentMinCheck,ProofAssist_FaultCurrentMinSimulationChecked")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_ProofAssistFaultCurrentMin(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt > 0 &&
                   arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt > 0;
        }
    }
}
