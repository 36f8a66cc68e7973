/*
 * Keeps the sensor type, unit and display-format variables of FB blocks in step with the EB block
 * they draw from, and fills in device-dependent limits and data-logger defaults. Each method reads
 * and writes variables in arg.Variables by name, block kind and block number, mostly through
 * SetOfflineValue. FbSourceBlock links an FB to its EB, and in the two-channel one-sensor app
 * several lookups are redirected to FB 1. Wherever a unit is written, FbAdjustFormat is recomputed
 * through FormatInfo with a third argument of 3, so the unit and its format stay paired.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Block defaults are applied first, so the unit and format written below replace whatever
        /// that step sets rather than the reverse. A non-pressure sensor takes its unit from the
        /// linked EB, and the format is derived from that same EB unit. In assistant mode with the
        /// two-channel one-sensor app, FB 2 gets FB 1's sensor type and the EB unit, so both
        /// channels match.
        /// </summary>
        [DtmFunction("Nach dem Ändern des Sensortyps muss die Defaulteinheit gesetzt werden"), UsedVariables("FbUnitSel,EbUnitSel,FbAdjustFormat"), UsedFunctions("EbNofromFbBlockNo,SetMstDefaultValuesMetV2")]
        public void PostEditFbSensorType(DtmMethodArgument arg)
        {
            BlockBuilder.SetMstDefaultValuesMetV2(arg.BlockNo, arg.Variables);
            int ebNo = EbNofromFbBlockNo(arg);
            int fbNo = arg.BlockNo;
            if (IsSensorTypePressure(arg))
            {
                //Default auf mbar setzen
                arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(45);
            }
            else
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", fbNo).SetOfflineValue(arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt);
                arg.Variables.GetVariable("FbAdjustFormat", "FB", fbNo).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt, 3));
            }
            //Doppelsensor: Einstellungen kopieren
            if (arg.AssistantMode && IsTwoChannelOneSensorApp(arg)) //Stufe 2
            {
                arg.Variables.GetVariable("FbSensorType", "FB", 2).ValueInt = arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt;
                arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt);
            }
        }

        /// <summary>
        /// Any group selection other than 10 resets the scaling unit to the first entry of
        /// FbScalingUnitList and marks it as changed offline. With 10 the current unit is kept.
        /// ChangeSkalUnit runs in both cases.
        /// </summary>
        [DtmFunction(""), UsedVariables("FbScalingUnitGroupSel,FbScalingUnitSel"), UsedFunctions("FbScalingUnitList")]
        public void PostEditFbScalingUnitGroup(DtmMethodArgument arg)
        {
            SelectionList list = FbScalingUnitList(arg);
            if (arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt!=10)//Wert geht nicht in DD
            {
                // Reads index 0 without a check, so the list must hold at least one item and Items
                // must be a List<SelctionListItem> for the cast to succeed.
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = ((List<SelctionListItem>)list.Items)[0].NumValue;
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            }
            ChangeSkalUnit(arg);
        }

        /// <summary>
        /// arg.BlockNo is used directly as an EB number here, unlike the handlers that map an FB to
        /// its EB first.
        /// </summary>
        [DtmFunction(""), UsedVariables("EbUnitSel"), UsedFunctions("")]
        public int FormatInfoEbRange(DtmMethodArgument arg)
        {
            return FormatInfo(arg, arg.Variables.GetVariable("EbUnitSel", "EB", arg.BlockNo).ValueInt, 3);
        }

        /// <summary>
        /// arg.BlockNo is an FB number, and the EB is found through EbNofromFbBlockNo. FbSensorType
        /// follows the EB selection, and EbValueSel is reset to 0 after every sensor type change.
        /// </summary>
        [DtmFunction("Nach ändern des EbSensorTypes muss auch FbSensorType nachgezogen werden"), UsedVariables("FbSensorType,EbSensorTypeSel"), UsedFunctions("")]
        public void PostEditEbSensorTypeSel(DtmMethodArgument arg)
        {
            //nur als Service (FbBlockNo)
            int ebNo = EbNofromFbBlockNo(arg);
            arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt);
            arg.Variables.GetVariable("EbValueSel", "EB", ebNo).SetOfflineValue(0);
        }

        [DtmFunction("Für Seite Sensorkennwerte (4..20mA Sensor): Einheit von EB auf FB übernehmen"), UsedVariables(""), UsedFunctions("")]
        public void PostEditEbUnitSel(DtmMethodArgument arg)
        {
            // Here arg.BlockNo is the EB number itself. In the two-channel one-sensor app, FB 1
            // always follows the EB unit, and FB 2 follows it only in assistant mode.
            int ebNo = arg.BlockNo;
            //Doppelsensor: Einstellungen kopieren
            if (IsTwoChannelOneSensorApp(arg))
            {
                arg.Variables.GetVariable("FbUnitSel", "FB", 1).SetOfflineValue(arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt);
                arg.Variables.GetVariable("FbAdjustFormat", "FB", 1).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt, 3));
                if (arg.AssistantMode)
                {
                    arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt);
                    arg.Variables.GetVariable("FbAdjustFormat", "FB", 2).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueInt, 3));
                }
            }
            else
            {
                //FB suchen zu dem der EB zugeordnet ist.
                //da nur FB 1 und 2 vorkommen können, wird so kein DS fehl übernommen.
                for (int fbNo = 1; fbNo <= 2; fbNo++)
                {
                    // Only an FB whose FbSourceBlock equals this EB is updated. For example, with
                    // FB 1 sourced from 3, FB 2 from 5 and ebNo 5, only FB 2 changes; if both FBs
                    // use the same EB, both change.
                    if (arg.Variables.GetVariable("FbSourceBlock", "FB", fbNo).ValueInt == ebNo)
                    {
                        if (arg.AssistantMode)
                        {
                            // The copied argument is aimed at fbNo and carries the EB unit string
                            // as ValueToCheck and PostEdit as its cause. The unit is then applied
                            // through ChangeVariable rather than written directly.
                            DtmMethodArgument arg3 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo, arg.ParameterList, arg.PageId) { AssistantMode = arg.AssistantMode, ValueToCheck = arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueStr, PostEditOldValue = arg.PostEditOldValue, WizardData = arg.WizardData, Cause = DtmMethodArgument.MethodCause.PostEdit };
                            ChangeVariable("FbUnitSel", "FB", fbNo, arg3.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueStr, arg3, arg3.ParameterList);
                        }
                        else
                        {
                            // Differs from the assistant branch only in passing null as
                            // WizardData.
                            DtmMethodArgument arg3 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo, arg.ParameterList, arg.PageId) { AssistantMode = arg.AssistantMode, ValueToCheck = arg.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueStr, PostEditOldValue = arg.PostEditOldValue, WizardData = null, Cause = DtmMethodArgument.MethodCause.PostEdit };
                            ChangeVariable("FbUnitSel", "FB", fbNo, arg3.Variables.GetVariable("EbUnitSel", "EB", ebNo).ValueStr, arg3, arg3.ParameterList);
                        }
                    }
                }
            }
        }

        [DtmFunction("Für Seite Abgleicheinheit der Messstelle (nur bei Druckeinheiten): Einheit von AdjustmentUnit auf FB übernehmen"), UsedVariables("FbUnitSel,AdjustmentUnit,FbAdjustFormat"), UsedFunctions("")]
        public void PostEditAdjustmentUnit(DtmMethodArgument arg)
        {
            // AdjustmentUnit is read without a block kind or number, and its value goes to the FB
            // at arg.BlockNo.
            arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("AdjustmentUnit").ValueInt);//als service FbBlockNo
            // The format is derived from the same AdjustmentUnit value, so it matches the unit
            // written just above.
            arg.Variables.GetVariable("FbAdjustFormat", "FB", arg.BlockNo).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("AdjustmentUnit").ValueInt, 3));
        }

        [DtmFunction("Für Seite Abgleicheinheit bei (4..20mA Sensor): Das Format aus der Einheit von FB ermitteln"), UsedVariables("FbAdjustFormat,FbUnitSel"), UsedFunctions("")]
        public void PostEditFbUnitSel(DtmMethodArgument arg)
        {
            // Recomputes the format from the FB's own unit after a direct unit edit.
            arg.Variables.GetVariable("FbAdjustFormat", "FB", arg.BlockNo).SetOfflineValue(FormatInfo(arg, arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt, 3));//als service FbBlockNo
        }

        [DtmFunction("Für Seite Sensorkennwerte (4..20mA Sensor): EbRangeMin/Max mit richtiger Eb-No belegen"), UsedVariables(""), UsedFunctions("")]
        public int NodeBlockNoEbRange(DtmMethodArgument arg)
        {
            // Picks the EB for the range nodes. In the two-channel one-sensor app this is always
            // FB 1's source; otherwise it is the source of the FB at arg.BlockNo.
            if (IsTwoChannelOneSensorApp(arg))
                return arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;
            else
                return arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
        }

        [DtmFunction("Für Seite Sensorkennwerte (4..20mA Sensor): Eb-BlockNo aus Fb-BlockNo ermitteln"), UsedVariables("FbSourceBlock"), UsedFunctions("")]
        public int EbNofromFbBlockNo(DtmMethodArgument arg)
        {
            // A source below 16 is returned as is. From 16 upward, the two-channel one-sensor app
            // switches to FB 1's source. Example: in that app, FB 2 with source 20 and FB 1 with
            // source 3 gives 3, while a source of 4 gives 4 in any app.
            if (arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt < 16)
            {
                return arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
            }
            else
            {
                if (IsTwoChannelOneSensorApp(arg))
                    return arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt;
                else
                    return arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
            }
        }

        [DtmFunction("Für Seite Sensorkennwerte (4..20mA Sensor): FB-Unit mit richtiger Fb-No belegen"), UsedVariables("FbSourceBlock"), UsedFunctions("")]
        public int FbNofromEbNodeBlockNo(DtmMethodArgument arg)
        {
            // arg.BlockNo is an EB number here. The method returns 2 whenever FB 1 does not draw
            // from it, without checking FB 2, so an EB linked to neither FB also yields 2.
            if (arg.Variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt == arg.BlockNo)
                return 1;
            else
                return 2;
        }

        [DtmFunction("Anhand der Anwendung die Messstellen aktivieren"), UsedVariables("MaxMstCount,FbApplicationType"), UsedFunctions("")]
        public void SetApplicationFbList(DtmMethodArgument arg)
        {
            // FB 1 is never changed here. Each FB that is handled gets its own argument built for
            // that block number.
            DtmMethodArgument arg2;
            int fbNo = 1;

            //FB2
            if (IsTwoChannelType(arg))
            {
                fbNo = 2;
                arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
                // If FB 2 has no FbApplicationType variable, it is treated as inactive instead of
                // being dereferenced.
                if (arg.Variables.GetVariable("FbApplicationType", "FB", fbNo) != null)
                {
                    // An application type of 0 means FB 2 is not in use.
                    if (arg.Variables.GetVariable("FbApplicationType", "FB", fbNo).ValueInt != 0)
                        ActivateMst(arg2);
                    else
                        DeActivateMst(arg2);
                }
                else//Fehler in Szenario 9 oder 13
                {
                    DeActivateMst(arg2);
                }

                //FB3
                fbNo = 3;
                arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
                // IsMst3Available is given the original argument, not the FB 3 argument.
                if (IsMst3Available(arg))
                {
                    ActivateMst(arg2);
                }
                else
                {
                    DeActivateMst(arg2);
                    if (arg.Variables.GetVariable("FbApplicationType", "FB", fbNo) != null)
                    {
                    }
                    else//Fehler in Szenario 9 oder 13
                    {
                        DeActivateMst(arg2);
                    }
                }
            }
            //FB2
            else
            {
                fbNo = 2;
                arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
                // Devices that are not two-channel always have FB 2 and FB 3 deactivated.
                DeActivateMst(arg2);

                //FB3
                fbNo = 3;
                arg2 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, fbNo);
                DeActivateMst(arg2);
            }
        }

        [DtmFunction("Anhand der DeviceType die maximale Anzahl der Relais anpassen"), UsedVariables("DeviceType,MaxRelaisCount"), UsedFunctions("")]
        public void SetMaxRelaisCount(DtmMethodArgument arg)
        {
            // Maps DeviceType codes to a relay count of 3, 4 or 6. An unlisted code leaves
            // MaxRelaisCount unchanged, and the value is set through ValueInt rather than
            // SetOfflineValue.
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case 2141:
                case 2142:
                case 2341:
                case 2342:
                case 2841:
                case 2842:
                    arg.Variables.GetVariable("MaxRelaisCount").ValueInt = 3;
                    break;

                case 2161:
                case 2361:
                case 2861:
                    arg.Variables.GetVariable("MaxRelaisCount").ValueInt = 4;
                    break;

                case 2162:
                case 2362:
                case 2862:
                    arg.Variables.GetVariable("MaxRelaisCount").ValueInt = 6;
                    break;

                default:
                    break;
            }
        }

        [DtmFunction("Anhand der DeviceType die maximale Anzahl der Stromausgänge anpassen"), UsedVariables("DeviceType,MaxStromCount"), UsedFunctions("")]
        public void SetMaxCurrentCount(DtmMethodArgument arg)
        {
            // Groups the same DeviceType codes differently, giving 1, 2 or 3 current outputs. For
            // example, 2142 gets 3 relays but 2 current outputs, and 2162 gets 6 relays and 3
            // current outputs. An unlisted code leaves MaxStromCount unchanged.
            switch (arg.Variables.GetVariable("DeviceType").ValueInt)
            {
                case 2141:
                case 2161:
                case 2341:
                case 2361:
                case 2841:
                case 2861:
                    arg.Variables.GetVariable("MaxStromCount").ValueInt = 1;
                    break;

                case 2142:
                case 2342:
                case 2842:
                    arg.Variables.GetVariable("MaxStromCount").ValueInt = 2;
                    break;

                case 2162:
                case 2362:
                case 2862:
                    arg.Variables.GetVariable("MaxStromCount").ValueInt = 3;
                    break;

                default:
                    break;
            }
        }
        [DtmFunction("Parameter für den Datenlogger (MB 1) vorbelegen"), UsedVariables(""), UsedFunctions("")]
        public void SetDefaultMbType(DtmMethodArgument arg)
        {
            int MbNo = 1;
            // The application type is read from the FB at arg.BlockNo, while every write below
            // targets MB 1.
            int ApplicationTypeEnum = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            // Only the value 136 triggers the logger defaults; any other value leaves MB 1
            // untouched.
            if (ApplicationTypeEnum == 136)
            {
                arg.Variables.GetVariable("MbType", "MB", MbNo).SetOfflineValue(1);

                // MbList is handled as a bit string. Bit MbNo - 1 (bit 0 for MB 1) is set, the
                // other bits keep their state, and the string is written back.
                ByteArray byteArray = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
                byteArray.SetBit(MbNo - 1, true);
                arg.Variables.GetVariable("MbList").SetOfflineValue(byteArray.StringValue);

                // MbTbAssignment of MB 1 has its bit 0 set in the same way, preserving its other
                // bits.
                byteArray = new ByteArray(arg.Variables.GetVariable("MbTbAssignment", "MB", MbNo).ValueStr);
                byteArray.SetBit(MbNo - 1, true);
                arg.Variables.GetVariable("MbTbAssignment", "MB", MbNo).SetOfflineValue(byteArray.StringValue);

                arg.Variables.GetVariable("MbModeSel", "MB", MbNo).SetOfflineValue(0);
                // The trigger time is set to 0 hours, 0 minutes and 0 seconds.
                arg.Variables.GetVariable("MbTriggerTimeH", "MB", MbNo).SetOfflineValue(0);
                arg.Variables.GetVariable("MbTriggerTimeM", "MB", MbNo).SetOfflineValue(0);
                arg.Variables.GetVariable("MbTriggerTimeS", "MB", MbNo).SetOfflineValue(0);
                arg.Variables.GetVariable("MbWeekday", "MB", MbNo).SetOfflineValue(127);
                arg.Variables.GetVariable("MbFileType", "MB", MbNo).SetOfflineValue(130);
            }
        }

        [DtmFunction("Parameter für den AB-Block (Strom u. Relais) vorbelegen"), UsedVariables(""), UsedFunctions("")]
        public void SetDefaultAb(DtmMethodArgument arg, int abNo)
        {
            //Wird nicht mehr benötigt, stattdessen in die Methode SetMstDefaultValuesMet2 verschoben
        }
    }
}
