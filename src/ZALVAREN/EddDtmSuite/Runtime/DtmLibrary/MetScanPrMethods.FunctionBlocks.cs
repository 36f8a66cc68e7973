/*
 * Device-description callbacks for function blocks (FB), output blocks (PB) and input blocks (EB).
 * Each one reads and writes instance variables in arg.Variables, looked up by name, group and
 * block number or by name alone. Post-edit handlers set dependent variables and call
 * SetOfflineChanged on them. Visibility and check methods only read values and return a bool.
 * Validators take the candidate text from arg.ValueToCheck, put any message in arg.OutParameter
 * and return whether the value passes; ChangeSkalFormat reuses the scaling validator to re-flag
 * stored limits. Some methods chain into others, such as ChangeFbValueSel into PostEditFbTypeSel
 * and CheckInterfaceApplication into CheckInterfaceAdjustment.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Diese Klasse enthält alle funktionalen Methoden, die in der Geräte-Beschreibung verwendet werden, die für diesen Gerätetyp geeignet ist.
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        /// <summary>
        /// Falls PLS-Ausgänge auf skaliert eingestellt sind müssen dort die Einstellungen entsprechend geändert werden
        /// </summary>
        /// Wird benutzt in den Methoden: PB_PostEdit_scaleFormat 
        [DtmFunction("Falls PLS-Ausgänge auf skaliert eingestellt sind müssen dort die Einstellungen entsprechend geändert werden")]
        [UsedVariables("FbScalingFormat,PbValueSel,PbDecimalPointWord")]
        [UsedFunctions("")]
        public bool ChangeSkalFormat(DtmMethodArgument arg)
        {
            // The scaling format is read once from the calling FB block. It is also the
            // decimal-point count that FbScalingMaxValidation uses further down, so the PB copies
            // and the limit checks both use the same value.
            int skalFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            InstanceVariable variable;

            //Für alle Pls-Blöcke dessen Decimalpunkt auf skaliert konfigurert ist, entspreched Decimalpunkt einstellen.
            foreach (Block b in arg.Variables.Groups["PB"].Blocks)
            {
                // PB block numbers are kept as strings and parsed for every lookup, so each
                // BlockNo must be a valid integer or Int32.Parse throws. BlockArrayNodeFilter
                // decides which PB blocks take part at all.
                if (BlockArrayNodeFilter(Int32.Parse(b.BlockNo), "PB", "", arg.Variables, arg.BlockNo, arg.Context))
                {
                    variable = arg.Variables.GetVariable("PbValueSel", "PB", Int32.Parse(b.BlockNo));
                    // A PB block without PbValueSel is skipped. Only value selection 3 receives
                    // the FB format; blocks with any other selection keep their decimal point.
                    if (variable != null)
                        if (variable.ValueInt == 3)
                        {
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", Int32.Parse(b.BlockNo)).ValueInt = skalFormat;
                            arg.Variables.GetVariable("PbDecimalPointWord", "PB", Int32.Parse(b.BlockNo)).SetOfflineChanged();
                        }
                }
            }

            // The stored scaling limits are checked again against the new format. A limit that
            // fits loses an invalidModified status and goes back to allDataLoaded; one that no
            // longer fits becomes invalidModified with Modified = 1. A valid limit with any other
            // status keeps it.
            variable = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo);
            // ValueToCheck on the shared argument is overwritten so the validator sees the stored
            // text. After return, ValueToCheck and OutParameter still hold the values from the
            // minimum check.
            arg.ValueToCheck = variable.ValueStr;
            if (FbScalingMaxValidation(arg))
            {
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            }
            else
            {
                variable.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                variable.Modified = 1;
            }

            // The minimum uses the same validator that FbScalingMinValidation delegates to, so
            // both limits follow one digit rule.
            variable = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo);
            arg.ValueToCheck = variable.ValueStr;
            if (FbScalingMaxValidation(arg))
            {
                if (variable.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    variable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                }
            }
            else
            {
                variable.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                variable.Modified = 1;
            }
            // Always reports success; the outcome of the limit checks lives only in the variables'
            // Status and Modified fields.
            return true;
        }

        /// <summary>
        /// ist Totalisator sichtbar
        /// </summary>
        /// Wird benutzt in den Methoden: FB_Structure_TotalizerVisible 
        [DtmFunction ("")]
        [UsedVariables("FbType")]
		[UsedFunctions("")]
        public virtual bool FbTotalizerVisible(DtmMethodArgument arg)
        {
            // Compares the device type id against two fixed ids. FbType is read from FB block 1 in
            // every case, not from arg.BlockNo, so the result is the same for every block of a
            // device.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") //PLIS II, PLIS II RM
            {
                if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ist Totalisator2 sichtbar
        /// </summary>
        /// Wird benutzt in den Methoden: FB_Structure_Totalizer2Visible 
        [DtmFunction("")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public virtual bool FbTotalizer2Visible(DtmMethodArgument arg)
        {
            // The && short-circuits, so IsCompatibleVersion runs only for the two listed device
            // ids. Apart from that it follows FbTotalizerVisible exactly.
            if ((arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") && IsCompatibleVersion("V", arg.Variables) ) //PLIS II, PLIS II RM
            {
                if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// PostEdit Totalizer enabled
        /// </summary>
        /// Wird benutzt in den Methoden: FbTotalizerEnabled_PostEdit_func 
        [DtmFunction("")]
        [UsedVariables("FbTotalizerEnabled,FbTotalizer2Enabled")]
        [UsedFunctions("")]
        public virtual void PostEditTotalizerEnabled(DtmMethodArgument arg)
        {
			// Switching totalizer 1 off writes 10001 to the block-independent PlicscomPageIdSel.
			// On compatible versions totalizer 2 of the same block is also switched off, leaving
			// both at 0.
			if (arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 0)
			{
				arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt = 10001;
				arg.Variables.GetVariable("PlicscomPageIdSel").SetOfflineChanged();

                //ggf. Totalizer2 mit disablen
                if (IsCompatibleVersion("V", arg.Variables))
                {
                    arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).ValueInt = 0;
                    arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).SetOfflineChanged();
                }
			}
			else
			{
				// Switching it on resets the pulse factor to "1" and the total digits to "9".
				// Unit, decimal point and scale keep their values but are still marked as changed,
				// so all totalizer settings are flagged together.
				arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
				arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizerUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizerDecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizerScale", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).ValueStr = "9";
				arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).SetOfflineChanged();

				arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
			}
        }

		/// <summary>
        /// PostEdit Totalizer 2 enabled
		/// </summary>
		[DtmFunction("")]
        [UsedVariables("FbTotalizer2Enabled,FbTotalizerEnabled")]
        [UsedFunctions("")]
        public virtual void PostEditTotalizer2Enabled(DtmMethodArgument arg)
        {
			// The page selection is reset only when both totalizers of the block are off. If
			// totalizer 2 is switched off while totalizer 1 stays on, the condition fails and the
			// else branch still resets totalizer 2's settings.
			if (arg.Variables.GetVariable("FbTotalizer2Enabled", "FB", arg.BlockNo).ValueInt == 0 && arg.Variables.GetVariable("FbTotalizerEnabled", "FB", arg.BlockNo).ValueInt == 0)
			{
				arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt = 10001;
				arg.Variables.GetVariable("PlicscomPageIdSel").SetOfflineChanged();
			}
			else
			{
				// Same defaults as the enable branch for totalizer 1: pulse factor "1" and total
				// digits "9", with unit, decimal point and scale flagged unchanged.
				arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
				arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizer2UnitSel", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizer2DecimalPointSel", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizer2Scale", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).ValueStr = "9";
				arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).SetOfflineChanged();

				arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
                arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
			}
        }



        /// <summary>
        /// PostEdit DecimalPoint für FbTotalizer
        /// </summary>
        /// Wird benutzt in den Methoden: FbTotalizerDecimalPointSel_PostEditEvent 
        [DtmFunction("")]
        [UsedVariables("FbTotalizerTotalDigits")]
        [UsedFunctions("")]
        public void PostEditFbTotalizerDecimalPoint(DtmMethodArgument arg)
        {
			// Any decimal-point edit resets totalizer 1's total digits to "9", the same default
			// the enable path writes. Neither the old nor the new decimal point is looked at.
			arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).ValueStr = "9";
			arg.Variables.GetVariable("FbTotalizerTotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
        }

        /// <summary>
        /// PostEdit DecimalPoint für FbTotalizer2
        /// </summary>
        /// Wird benutzt in den Methoden: FbTotalizer2DecimalPointSel_PostEditEvent 
        [DtmFunction("")]
        [UsedVariables("FbTotalizer2TotalDigits")]
        [UsedFunctions("")]
        public void PostEditFbTotalizer2DecimalPoint(DtmMethodArgument arg)
        {
			// Same reset as PostEditFbTotalizerDecimalPoint, applied to totalizer 2 of the calling
			// block.
			arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).ValueStr = "9";
			arg.Variables.GetVariable("FbTotalizer2TotalDigits", "FB", arg.BlockNo).SetOfflineChanged();
        }

        /// <summary>
        /// PostEdit Einheit für FbTotalizer
        /// </summary>
        /// Wird benutzt in den Methoden: FbTotalizerUnitSel_PostEditEvent 
        [DtmFunction("")]
        [UsedVariables("FbTotalizerPulseFactor")]
        [UsedFunctions("")]
        public void PostEditFbTotalizerUnit(DtmMethodArgument arg)
        {
			// A unit edit resets totalizer 1's pulse factor to "1" whatever unit was chosen,
			// matching the enable path.
			arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).ValueStr = "1";
			arg.Variables.GetVariable("FbTotalizerPulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
        }

        /// <summary>
        /// PostEdit Einheit für FbTotalizer2
        /// </summary>
        /// Wird benutzt in den Methoden: FbTotalizer2UnitSel_PostEditEvent 
        [DtmFunction("")]
        [UsedVariables("FbTotalizer2PulseFactor")]
        [UsedFunctions("")]
        public void PostEditFbTotalizer2Unit(DtmMethodArgument arg)
        {
			// Same reset as PostEditFbTotalizerUnit, applied to totalizer 2's pulse factor.
			arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).ValueStr = "1";
			arg.Variables.GetVariable("FbTotalizer2PulseFactor", "FB", arg.BlockNo).SetOfflineChanged();
        }

		/// <summary>
		/// PostEdit bei Messbereich-Nullpunkt bei ext. PLI
		/// </summary>
		[DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("")]
        public void PostEditZeroPhysical(DtmMethodArgument arg)
        {
            // Acts only when both conditions hold: sensor type 1 and FbType 3 on the calling
            // block. In every other case the edit leaves FbAdjustMaxPhysical untouched.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) //PLI
            {
                if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 3) //Füllstand
                {
                    // PostEditOldValue holds the value before the edit and ValueToCheck the new
                    // one. The shift runs only when the old value differs from the stored
                    // FbAdjustMinPhysical.
                    double d_postEditOldValue = DoubleParse(arg.PostEditOldValue);
                    if (d_postEditOldValue != arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl)
                    {
                        // The maximum moves by the same amount as the minimum. Example: old min 0,
                        // new min 2, max 10 gives a difference of 2 and a new max of 12, so the
                        // span stays 10.
                        double d_diffOTofAorB = DoubleParse(arg.ValueToCheck) - d_postEditOldValue;

                        double d_newAOofA = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl + d_diffOTofAorB; //Messspanne beibehalten
                        // The new maximum is written as text using double.ToString(), which
                        // formats with the current culture.
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueStr = d_newAOofA.ToString();
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Skaliereinheitsgruppe setzen
        /// </summary>
        /// Wird benutzt in den Methoden: FB_PreEdit_scaleUnit 
        [DtmFunction("Messwertauswahl bei Differenzmessung")]
        [UsedVariables("FbValueSel,FbValue2Sel")]
        [UsedFunctions("")]
        public virtual void ChangeFbValueSel(DtmMethodArgument arg)
        {
            // Copies the first value selection into the second for the same block, then reruns the
            // type post-edit so that unit and percent limits follow. If either variable is
            // missing, nothing is written.
            InstanceVariable fbValueSel = arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo);
            InstanceVariable fbValue2Sel = arg.Variables.GetVariable("FbValue2Sel", "FB", arg.BlockNo);

            if (fbValueSel != null && fbValue2Sel != null)
            {
                fbValue2Sel.ValueInt = fbValueSel.ValueInt;
				fbValue2Sel.SetOfflineChanged();
                PostEditFbTypeSel(arg);
            }
        }

        /// <summary>
        /// PostEdit (FB Anwendung ändert passende Einheit mit)
        /// </summary>
        /// Wird benutzt in den Methoden: FbTypeSel_PostEdit 
        [DtmFunction("FB Anwendung geändert")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public void PostEditFbTypeSel(DtmMethodArgument arg)
        {
            // The current unit is kept if the allowed list has an item named after its number.
            // Otherwise the first list entry's NumValue is written through ChangeVariable. In that
            // case the list must hold at least one item for Items[0].
            SelectionList list = FbUnitList(arg);

            int unitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
            if (list.Items.GetItemByName(unitSel.ToString()) == null)
            {
                ChangeVariable("FbUnitSel", "FB", arg.BlockNo, list.Items[0].NumValue.ToString(), arg, arg.ParameterList);
            }
            // FbUnitSel is marked changed even when the existing unit was kept.
            arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            
            // When CheckIfDifDurchfluss holds, the percent adjustment range is reset to 0...100 on
            // the calling block.
            if (CheckIfDifDurchfluss(arg))
            {
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl = 100;
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).SetOfflineChanged();

                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl = 0;
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).SetOfflineChanged();
            }
        }

        /// <summary>
        /// Abgleich nach Messwert anpassen
        /// </summary>
        /// Wird benutzt in den Methoden: FB_PreEdit_adjWithMst 
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("SetMstDefaultValues")]
        public virtual bool NewEbValueSel(DtmMethodArgument arg)
        {
            // Shows a yes/no question whose text comes from dictionary entry 6051. Only Yes
            // applies SetMstDefaultValues to this block; No changes nothing. The method returns
            // true in both cases.
            VvoDialogResult dialogresult = arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("6051"), VvoMessageBoxButtons.YesNo, VvoMessageBoxIcon.Question, VvoMessageBoxDefaultButton.Button1);
            if (dialogresult == VvoDialogResult.Yes)
            {
                //Funktion um Standardeinstellung zu setzen
                BlockBuilder.SetMstDefaultValues(arg.BlockNo, arg.Variables);
            }
            return true;
        }

        /// <summary>
        /// GetAssignedLinCurve
        /// </summary>
        /// Wird benutzt in den Methoden: FbLinearisationTypeSel_PostEditEvent, FbLinearisationTypePreviewChoose_PreEditEvent 
        [DtmFunction("gibt an welche Linearisierungskurve zugeordnet ist")]
        [UsedVariables("FbLinearisationTypeSel")]
        [UsedFunctions("")]
        public int GetAssignedLinCurve(DtmMethodArgument arg)
        {
            // Selection values of 128 and above are returned as the assigned curve. Anything
            // lower, or a missing variable, yields 0. Example: 130 returns 130, 5 returns 0.
            InstanceVariable fbLinearisationTypeSel = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
            if (fbLinearisationTypeSel != null)
            {
                if (fbLinearisationTypeSel.ValueInt >= 128)
                {
                    return fbLinearisationTypeSel.ValueInt;
                }
            }
            return 0;
        }

        /// <summary>
        /// IsFbDifference
        /// </summary>
        /// Wird benutzt in den Methoden: FbType_CustomVisible, postEdit_func_analogIn, featuresVisible 
        [DtmFunction("FB ist Differenzmessung")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public virtual bool IsFbDifference(DtmMethodArgument arg)
        {
            // FbType 7 is the only value that counts. A block without FbType is treated as not
            // matching and returns false.
            InstanceVariable fbType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            if (fbType != null) return fbType.ValueInt == 7;
            return false;
        }

        /// <summary>
        /// IsNotFbDifference
        /// </summary>
        /// Wird benutzt in den Methoden: FbDifferenceOrder_Visible 
        [DtmFunction("FB ist nicht Differenzmessung")]
        [UsedVariables("FbType")]
        [UsedFunctions("")]
        public bool IsNotFbDifference(DtmMethodArgument arg)
        {
            // Plain negation, so a block without FbType returns true here.
            return !IsFbDifference(arg);
        }

        /// <summary>
        /// SetDifferenceFbInputOrder
        /// </summary>
        /// Wird benutzt in den Methoden: FbDifferenceOrder_PostEdit 
        [DtmFunction("FB Eingänge Differenzmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void SetDifferenceFbInputOrder(DtmMethodArgument arg)
        {
            // Order 1 maps FbSourceBlock to 1 and FbSourceBlock2 to 2. Every other order value
            // swaps them to 2 and 1.
            if (arg.Variables.GetVariable("FbDifferenceOrder", "FB", arg.BlockNo).ValueInt == 1) // größer minuiert wert2
            {
                arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt = 1;
                arg.Variables.GetVariable("FbSourceBlock2", "FB", arg.BlockNo).ValueInt = 2;
                arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbSourceBlock2", "FB", arg.BlockNo).SetOfflineChanged();
            }
            else
            {
                arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt = 2;
                arg.Variables.GetVariable("FbSourceBlock2", "FB", arg.BlockNo).ValueInt = 1;
                arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).SetOfflineChanged();
                arg.Variables.GetVariable("FbSourceBlock2", "FB", arg.BlockNo).SetOfflineChanged();
            }
        }

        /// <summary>
        /// GetDifferenceFbInputOrder
        /// </summary>
        /// Wird benutzt in den Methoden: FbDifferenceOrder_Preedit 
        [DtmFunction("PreEdit FB Eingänge Differenzmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void GetDifferenceFbInputOrder(DtmMethodArgument arg)
        {
            // The order is derived from FbSourceBlock alone: 1 gives order 1 and 2 gives order 2,
            // which SetDifferenceFbInputOrder maps back to the same pair. The value is written
            // without SetOfflineChanged.
            arg.Variables.GetVariable("FbDifferenceOrder", "FB", arg.BlockNo).ValueInt = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
        }

        /// <summary>
        /// Get Eb Infos
        /// </summary>
        public void GetEbInfos(DtmMethodArgument arg, XmlDocument slist)
        {
            // "---" stands in for each text that cannot be found. The tag stays "---" unless one
            // matching XML entry with the same sensor type exists.
            string sensorserialnumbertext = "---";
            string sensortypetext = "---";
            string sensortag = "---";

            // Only EB blocks of type 4 are handled. For any other type the text variables are left
            // unchanged.
            if (arg.Variables.GetVariable("EbType", "EB", arg.BlockNo).ValueInt == 4)   //Get Sensor infos
            {
                // A serial number of 0, or one still at defaultData status, keeps the "---" text.
                if ((arg.Variables.GetVariable("EbSensorSerialnumber", "EB", arg.BlockNo).ValueInt == 0) || (arg.Variables.GetVariable("EbSensorSerialnumber", "EB", arg.BlockNo).Status == InstanceVariables.InstanceDataStatusTypes.defaultData))
                {
                    //nothing
                }
                else
                {
                    sensorserialnumbertext = arg.Variables.GetVariable("EbSensorSerialnumber", "EB", arg.BlockNo).ValueStr;
                }
                // The XPath selects offline sensor entries whose address attribute equals the
                // block's EbSensorAddress text. The address is inserted between double quotes.
                XmlNodeList labelNodes = slist.SelectNodes("Sensors/offline/sensor[@address=\"" + arg.Variables.GetVariable("EbSensorAddress", "EB", arg.BlockNo).ValueStr + "\"]");
                // No match, or more than one, falls back to SensortypeText for the type text and
                // keeps the tag as "---".
                if (labelNodes.Count != 1)
                {
                    sensortypetext = SensortypeText(arg.BlockNo, arg);
                }
                else
                {
                    // With exactly one match, name and tag come from the XML only when its
                    // sensortyp attribute equals EbSensorTypeSel as a string. The entry must carry
                    // sensortyp, name and tag attributes, because GetNamedItem yields null for a
                    // missing one.
                    if (labelNodes.Item(0).Attributes.GetNamedItem("sensortyp").Value == arg.Variables.GetVariable("EbSensorTypeSel", "EB", arg.BlockNo).ValueStr) //Test ob Sensor noch im Dtm enthalten
                    {
                        sensortypetext = labelNodes.Item(0).Attributes.GetNamedItem("name").Value;
                        sensortag = labelNodes.Item(0).Attributes.GetNamedItem("tag").Value;
                    }
                    else
                    {
                        sensortypetext = SensortypeText(arg.BlockNo, arg); // wenn Sensor nicht kalibriert
                    }
                }
                // Type and serial texts are written without any status change. Only the tag gets
                // allDataLoaded below.
                arg.Variables.GetVariable("EbSensorTypeText", "EB", arg.BlockNo).ValueStr = sensortypetext;
                arg.Variables.GetVariable("EbSensorSerialnumberText", "EB", arg.BlockNo).ValueStr = sensorserialnumbertext;
                arg.Variables.GetVariable("EbSensorTag", "EB", arg.BlockNo).ValueStr = sensortag;
                arg.Variables.GetVariable("EbSensorTag", "EB", arg.BlockNo).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }
        }

        /// <summary>
        /// Prüft ob Abgleich für Trennschichtmessung passend ist
        /// </summary>
        /// Wird benutzt in den Methoden: CheckInterfaceApplication, MemberOutOfRange_Visible 
        [DtmFunction("Prüft ob Abgleich für Trennschichtmessung passend ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CheckInterfaceAdjustment(DtmMethodArgument arg)
        {
            // FB blocks 1 and 2 must have the same unit and exactly equal physical min and max
            // (double ==). Any other block is never read.
            bool check = false;

            if (arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt == arg.Variables.GetVariable("FbUnitSel", "FB", 2).ValueInt)
            {
                if (arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl == arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 2).ValueDbl)
                {
                    if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl == arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).ValueDbl)
                    {
                        check = true;
                    }
                }
            }

            return check;
        }

        /// <summary>
        /// Prüft ob Konfigurationsparameter für Trennschichtmessung passend sind
        /// </summary>
        /// Wird benutzt in den Methoden: FbTypeSel_PostEdit 
        [DtmFunction("Prüft ob Konfigurationsparameter für Trennschichtmessung passend sind")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CheckInterfaceApplication(DtmMethodArgument arg)
        {
            // Starts from the adjustment check and ANDs in each expected value. &= on bool does
            // not short-circuit, so every lookup runs and every listed variable must exist even
            // after a mismatch.
            bool check = true;
            if (!CheckInterfaceAdjustment(arg))
            {
                check = false;
            }

            //Eingang 1
            int blockNo = 1;
            // EB blocks 1 and 2 must both be type 4 with sensor type selection 14. They differ
            // only in value selection: 0 for block 1 and 9 for block 2.
            check &= arg.Variables.GetVariable("EbType", "EB", blockNo).ValueInt == 4;
            check &= arg.Variables.GetVariable("EbSensorTypeSel", "EB", blockNo).ValueInt == 14;
            check &= arg.Variables.GetVariable("EbValueSel", "EB", blockNo).ValueInt == 0;

            //Eingang 2
            blockNo = 2;
            check &= arg.Variables.GetVariable("EbType", "EB", blockNo).ValueInt == 4;
            check &= arg.Variables.GetVariable("EbSensorTypeSel", "EB", blockNo).ValueInt == 14;
            check &= arg.Variables.GetVariable("EbValueSel", "EB", blockNo).ValueInt == 9;

            //Methode 1
            blockNo = 1;
            // FB blocks 1 and 2 must each take their input from the EB block with the same number
            // (FbSourceBlock equal to the block number, FbSourceType 1). Both need percent limits
            // 0 and 100, compared as integers through ValueInt.
            check &= arg.Variables.GetVariable("FbType", "FB", blockNo).ValueInt == 5;
            check &= arg.Variables.GetVariable("FbSensorType", "FB", blockNo).ValueInt == 14;
            check &= arg.Variables.GetVariable("FbValueSel", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMinPercent", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", blockNo).ValueInt == 100;
            check &= arg.Variables.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt == 1;
            check &= arg.Variables.GetVariable("FbSourceType", "FB", blockNo).ValueInt == 1;

            //Methode 2
            blockNo = 2;
            check &= arg.Variables.GetVariable("FbType", "FB", blockNo).ValueInt == 2;
            check &= arg.Variables.GetVariable("FbSensorType", "FB", blockNo).ValueInt == 5;
            check &= arg.Variables.GetVariable("FbValueSel", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMinPercent", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", blockNo).ValueInt == 100;
            check &= arg.Variables.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt == 2;
            check &= arg.Variables.GetVariable("FbSourceType", "FB", blockNo).ValueInt == 1;

            //Messung 1
            blockNo = 3;
            // FB block 3 must be type 7, the value IsFbDifference tests for. It combines sources 1
            // and 2 with source type 2, and all its percent and difference percent limits must be
            // 0...100.
            check &= arg.Variables.GetVariable("FbType", "FB", blockNo).ValueInt == 7;
            check &= arg.Variables.GetVariable("FbSensorType", "FB", blockNo).ValueInt == 14;
            check &= arg.Variables.GetVariable("FbValueSel", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbValue2Sel", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMinPercent", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", blockNo).ValueInt == 100;
            check &= arg.Variables.GetVariable("FbAdjustDiffMinPercent", "FB", blockNo).ValueInt == 0;
            check &= arg.Variables.GetVariable("FbAdjustDiffMaxPercent", "FB", blockNo).ValueInt == 100;
            check &= arg.Variables.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt == 1;
            check &= arg.Variables.GetVariable("FbSourceType", "FB", blockNo).ValueInt == 2;
            check &= arg.Variables.GetVariable("FbSourceBlock2", "FB", blockNo).ValueInt == 2;
            check &= arg.Variables.GetVariable("FbSourceType2", "FB", blockNo).ValueInt == 2;

            return check;
        }

        /// <summary>
        /// Aktion Button ApplicationSelection sichtbar
        /// </summary>
        /// Wird benutzt in den Methoden: ApplicationSelectionButton_Visible 
        [DtmFunction("Button für Anwendung sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ApplicationSelectionVisible(DtmMethodArgument arg)
        {
            // The button is shown for one device type id only. No variable is read.
            return arg.Context.DeviceTypeId == "160625";
        }

        #region eigene Funktionen
        /// <summary>
        /// Funktion zum gewinnen der Einheiten Default
        /// </summary>
        public virtual int GetUnitForOutValue(int valueId, int fbNo, InstanceVariables variables)
        {
            // Maps an output value id to a unit code. Ids 0, 7 and 10 use FbUnitSel of block fbNo,
            // 1 and 2 use the fixed code 57, and 3 uses FbScalingUnitSel. Any other id, or a
            // missing variable, returns 0.
            int unit = 0;
            InstanceVariable testMultiplexing;
            switch (valueId)
            {
                case 0:
                case 7:
                case 10:
                    testMultiplexing = variables.GetVariable("FbUnitSel", "FB", fbNo);
                    if (testMultiplexing != null) unit = testMultiplexing.ValueInt;
                    break;
                case 1:
                case 2:
                    unit = 57;
                    break;
                case 3:
                    testMultiplexing = variables.GetVariable("FbScalingUnitSel", "FB", fbNo);
                    if (testMultiplexing != null) unit = testMultiplexing.ValueInt;
                    break;
            }
            return unit;
        }

        /// <summary>
        /// Funktion SetScalingUnitGroupSel (MET)
        /// </summary>
        [DtmFunction("Ermittelt die Skalierungsmessgröße")]
        [UsedVariables("MaxFbCount,FbScalingUnitSel,FbScalingUnitGroupSel")]
        [UsedFunctions("")]
        public virtual bool SetScalingUnitGroupSelMET(DtmMethodArgument arg)
        {
            int unitSelected = 0, match = 0;
            // FB blocks are counted from 1 up to and including MaxFbCount. Blocks without
            // FbScalingUnitSel are skipped and keep their group.
            int maxFb = arg.Variables.GetVariable("MaxFbCount").ValueInt;

            //Für alle FB...
            for (int i = 1; i <= maxFb; i++)
            {
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", i) != null)
                {
                    unitSelected = arg.Variables.GetVariable("FbScalingUnitSel", "FB", i).ValueInt;
                    // Options 0 to 10 are scanned in order and later matches overwrite earlier
                    // ones, so the highest option containing the unit wins. Example: a unit in
                    // options 2 and 5 yields group 5. Because match is declared outside the block
                    // loop, a unit found in no option keeps the previous block's group, or 0 for
                    // the first.
                    SelectionList list = new SelectionList();
                    //...alle SkalierungsOPTIONEN ermitteln...
                    for (int j = 0; j < 11; j++)
                    {
                        list = SkalierungsMehListe(arg, j, "scaled");
                        //...und prüfen ob eingestellte Einheit zur Option passt
                        //dann gehört der FB zur entsprechenden GruppenOPTION
                        for (int k = 0; k < list.Items.Count; k++)
                        {
                            if (unitSelected == list.Items[k].NumValue) match = j;
                        }
                    }
                    //Ergebnis speichern
                    InstanceVariable fbScaleingUnitGroup = arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", i);
                    // The derived group is stored with allDataLoaded and Modified 0 instead of
                    // SetOfflineChanged.
                    fbScaleingUnitGroup.ValueInt = match;
                    fbScaleingUnitGroup.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    fbScaleingUnitGroup.Modified = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Funktion FbScalingMaxValidation
        /// </summary>
        [DtmFunction ("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool FbScalingMaxValidation(DtmMethodArgument arg)
        {
            // The absolute value is formatted with FbScalingFormat decimals and its separators are
            // removed. The digits left over are then counted, so the sign never counts toward the
            // limit.
            double d_Max = DoubleParse(arg.ValueToCheck);
            int i_decimalpoint = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
            string formatedMAXString = DocumentationUtil.FormattedValue(Math.Abs(d_Max), i_decimalpoint);
            formatedMAXString = formatedMAXString.Replace(".", "");
            formatedMAXString = formatedMAXString.Replace(",", "");
            // Five digits or fewer pass and clear OutParameter.
            if (formatedMAXString.Length <= 5)
            {
                arg.OutParameter = "";
            }
            else
            {
                // The message shows the largest range with five digits in total. Example: format 2
                // gives "-999.99...999.99" inserted into text 2627. The format must not exceed 5,
                // since 5 - i_decimalpoint is a character count.
                string vorkommastellen = new string('9', 5 - i_decimalpoint);
                string nachkommastellen = new string('9', i_decimalpoint);
                arg.OutParameter = arg.Dictionary.Text("2627", "-" + vorkommastellen + "." + nachkommastellen + "..." + vorkommastellen + "." + nachkommastellen + "");
            }
            return (!(formatedMAXString.Length > 5));
        }

        /// <summary>
        /// Funktion FbScalingMinValidation
        /// </summary>
        [DtmFunction ("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool FbScalingMinValidation(DtmMethodArgument arg)
        {
            // The minimum uses exactly the same five-digit rule as the maximum.
            return (FbScalingMaxValidation(arg));
        }

        /// <summary>
        /// Funktion ValidationAdjustPhysMin
        /// </summary>
        [DtmFunction ("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ValidationFbAdjustPhysMin(DtmMethodArgument arg)
        {
            // The candidate minimum is first compared with the stored maximum, then range-checked.
            // A range message is produced only when the two values differ.
            bool b_compare = validateAdjPhysDiff(DoubleParse(arg.ValueToCheck), arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl, arg);
            if (b_compare) b_compare = validateAdjPhysRange(arg);
            return b_compare;
        }

        /// <summary>
        /// Funktion ValidationAdjustPhysMax
        /// </summary>
        [DtmFunction ("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool ValidationFbAdjustPhysMax(DtmMethodArgument arg)
        {
            // Mirror of the minimum check: the candidate maximum is compared with the stored
            // minimum before the range check.
            bool b_compare = validateAdjPhysDiff(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl, DoubleParse(arg.ValueToCheck), arg);
            if (b_compare) b_compare = validateAdjPhysRange(arg);
            return b_compare;
        }

        private bool validateAdjPhysDiff(double min, double max, DtmMethodArgument arg)
        {
            // Exact double equality. Min 5 with max 5 fails with text 3608, while 5 and 5.0001
            // pass.
            if (min == max)
            {
                arg.OutParameter = arg.Dictionary.Text("3608");
                return false; 
            }
            else return true;
        }

        private bool validateAdjPhysRange(DtmMethodArgument arg)
        {
            bool b_valid = true;
            double valueToCheck = DoubleParse(arg.ValueToCheck);
            InstanceVariable vType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            InstanceVariable vUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo);
            InstanceVariable vstyp = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo);
            //390637: FbAdjustPhysRangeMin holen
            InstanceVariable vMin = arg.Variables.GetVariable("FbAdjustPhysRangeMin", "FB", arg.BlockNo);
            InstanceVariable vMax = arg.Variables.GetVariable("FbAdjustPhysRangeMax", "FB", arg.BlockNo);
            // Limits are taken from FbAdjustPhysRangeMin/Max only when both exist and all five
            // variables are at allDataLoaded. Otherwise they are computed below. FbType, FbUnitSel
            // and FbSensorType must exist in either case, because their values are read.
            bool bvariableFresh = true;

            //Bereichgrenzen in FbAdjustPhysRange_Min/Max von SensorDtm vorhanden?
            if (vMin == null || vMax == null)
            {
                bvariableFresh = false;
            }
            else
            {
                if (vType.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) bvariableFresh = false;
                if (vUnit.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) bvariableFresh = false;
                if (vstyp.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) bvariableFresh = false;
                if (vMin.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) bvariableFresh = false;
                if (vMax.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) bvariableFresh = false;
            }

            //Bereichsgrenzen berechnen
            double dMax = 0;
            double dMin = 0;

            //Berechnung aufgrund der Parameter in SensorDtm
            if (bvariableFresh)
            {
                dMax = vMax.ValueDbl;
                dMin = vMin.ValueDbl;
            }
            //Berechnung aufgrund der globalen Variablen Vorkommastellen
            else
            {
                // For type 6 the range is fixed in the source unit and converted to the selected
                // unit before the comparison.
                if (vType.ValueInt == 6) //TMS
                {
                    dMin = -273.15;
                    dMax = 9999.99;
                    // The fixed limits are given in degrees Celsius (unit code 32) and are converted to the
                    // selected unit before comparison, so -273.15...9999.99 degC becomes the
                    // matching range in the chosen unit.
                    dMin = UnitConversionTable.ConvertUnit(dMin, 32, vUnit.ValueInt);
                    dMax = UnitConversionTable.ConvertUnit(dMax, 32, vUnit.ValueInt);
                }
                //Für Differenzmessung...
                else if (vType.ValueInt == 7)
                {
                    // For type 7 the range depends on FbValueSel. Any selection not listed leaves
                    // the range at 0...0, so every nonzero value fails.
                    switch(arg.Variables.GetVariable("FbValueSel","FB",arg.BlockNo).ValueInt)
                    {
                        case 1: //Temperature 1
                        case 2: //Temperature 2
                            dMin = -110;
                            dMax = 110;
                            break;
                        case 3: //Density
                            dMin = -99999;
                            dMax = 99999;
                            break;
                        case 0: //Level...
                            // Only the computed maximum is kept and mirrored. Example: a max of 20
                            // from adjMinMaxPhys gives a range of -20...20.
                            adjMinMaxPhys(ref dMin, ref dMax, vstyp.ValueInt, vUnit.ValueInt);
                            dMin = -dMax; //...berechnen lediglich Max-Wert ist verlässlich
                            break;
                    }
                }
                else
                {
                    // Every other type takes both limits from adjMinMaxPhys, using sensor type and
                    // unit.
                    adjMinMaxPhys(ref dMin, ref dMax, vstyp.ValueInt, vUnit.ValueInt);
                }
                    
            }
            // Both limits are inclusive. The message shows the range with three decimals in the
            // current culture. Example: range -20...20 and value 25 give "-20.000...20.000".
            if (valueToCheck > dMax)
            {
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", dMin.ToString("0.000") + "..." + dMax.ToString("0.000"));
                b_valid = false;
            }
            if (valueToCheck < dMin)
            {
                arg.OutParameter = arg.Dictionary.Text("editor_sId_31", dMin.ToString("0.000") + "..." + dMax.ToString("0.000"));
                b_valid = false;
            }
            return b_valid;
        }
        #endregion
    }

}
