/*
 * Reads and writes device instance variables through the DtmMethodArgument passed in, addressing
 * block variables by name, block type ("MB", "FB" or "EB") and block number. Which measuring
 * points are active is kept as bits in the FbList byte string. The numbered IsMstNActive wrappers,
 * and GetMinIntervallTime when it counts points, build a fresh argument whose block number is the
 * point number and call IsMstActive. Pre-edit and pre-page methods derive flags and reset values
 * before a page is used. Post-page methods check or clear settings afterwards, and can return
 * false with a dictionary message in OutParameter. The remaining helpers turn selection codes,
 * modes and interval times into unit codes, text keys or dictionary text.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Returns true only when MbModeSel of the current MB block (arg.BlockNo) is 2. Every other
        /// value, including 0, falls through the switch and returns false.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("MbModeSel")]
        [UsedFunctions("")]
        public bool MbSendingTimeDayVisible(DtmMethodArgument arg)
        {
            switch (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt)
            {
                case 2:
                    {
                        return true;
                    }
            }
            return false;
        }
        /// <summary>
        /// Derives FbSensorAddress for the current block from the first of five EB value selections
        /// that holds a value other than 255. The variable statuses are not checked here, unlike in
        /// GetEbSensorAddress. The method always returns true.
        /// </summary>
        [DtmFunctionAttribute("Sucht Adresse des Sensors")]
        [UsedVariables("FbSensorAddress, EbValueSel_0, EbValueSel_4, EbValueSel_5, EbValueSel_6, EbValueSel_7")]
        [UsedFunctions("")]
        public bool PreEditFbSensorAddess(DtmMethodArgument arg)
        {
            // FbSensorAddress is set to 255 before the scan, so if all five selections are 255 it
            // ends as 255 and keeps no earlier address.
            arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueInt = 255;
            string[] variableList = new string[] {
						"EbValueSel_0",
						"EbValueSel_4",
						"EbValueSel_5",
						"EbValueSel_6",
						"EbValueSel_7"};
            // The order 0, 4, 5, 6, 7 decides which value wins, because the loop stops at the
            // first match. Example: EbValueSel_0 = 255, EbValueSel_4 = 3 and EbValueSel_7 = 5 give
            // FbSensorAddress 3.
            foreach (string variable in variableList)
            {
                int sensorAddress = arg.Variables.GetVariable(variable, "EB", arg.BlockNo).ValueInt;
                if (sensorAddress != 255)
                {
                    arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueInt = sensorAddress;
                    break;
                }
            }
            return true;
        }
        /// <summary>
        /// This wrapper and the four that follow each pass a fixed key to PreEditFbValueSelCheck
        /// and always return true. The key alone picks which EbValueSel_n is tested and which
        /// FbValueSelCheck_ flag is written.
        /// </summary>
        [DtmFunctionAttribute("Übernahme 'EbValueSel_0' auf den lokalen Parameter 'FbValueSelCheck_SensorValue'")]
        [UsedVariables("")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditFbValueSelCheck_SensorValue(DtmMethodArgument arg)
        {
            PreEditFbValueSelCheck(arg, "SensorValue");
            return true;
        }
        [DtmFunctionAttribute("Übernahme 'EbValueSel_7' auf den lokalen Parameter 'FbValueSelCheck_Pv'")]
        [UsedVariables("")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditFbValueSelCheck_Pv(DtmMethodArgument arg)
        {
            PreEditFbValueSelCheck(arg, "Pv");
            return true;
        }
        [DtmFunctionAttribute("Übernahme 'EbValueSel_4' auf den lokalen Parameter 'FbValueSelCheck_Sv'")]
        [UsedVariables("")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditFbValueSelCheck_Sv(DtmMethodArgument arg)
        {
            PreEditFbValueSelCheck(arg, "Sv");
            return true;
        }
        [DtmFunctionAttribute("Übernahme 'EbValueSel_5' auf den lokalen Parameter 'FbValueSelCheck_Tv'")]
        [UsedVariables("")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditFbValueSelCheck_Tv(DtmMethodArgument arg)
        {
            PreEditFbValueSelCheck(arg, "Tv");
            return true;
        }
        [DtmFunctionAttribute("Übernahme 'EbValueSel_6' auf den lokalen Parameter 'FbValueSelCheck_Qv'")]
        [UsedVariables("")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditFbValueSelCheck_Qv(DtmMethodArgument arg)
        {
            PreEditFbValueSelCheck(arg, "Qv");
            return true;
        }
        /// <summary>
        /// Sets a 0/1 flag on the current FB block from one EB selection of the same block number:
        /// 1 when that selection is not 255, and 0 when it is 255. The pairs are SensorValue with
        /// EbValueSel_0, Pv with EbValueSel_7, Sv with EbValueSel_4, Tv with EbValueSel_5 and Qv
        /// with EbValueSel_6.
        /// </summary>
        [DtmFunctionAttribute("Übernahme 'EbValueSel_x' auf den lokalen Parameter 'FbValueSelCheck_xx'")]
        [UsedVariables("EbValueSel_0,FbValueSelCheck_SensorValue,EbValueSel_4,FbValueSelCheck_Pv,EbValueSel_5,FbValueSelCheck_Sv,EbValueSel_6,FbValueSelCheck_Tv,EbValueSel_7,FbValueSelCheck_Qv")]
        [UsedFunctions("")]
        public void PreEditFbValueSelCheck(DtmMethodArgument arg, string measVariable)
        {
            // A key that matches none of the five cases writes nothing, and the method returns
            // without a result because it is void.
            switch (measVariable)
            {
                case "SensorValue":
                    {
                        if (arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).ValueInt != 255)
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", arg.BlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", arg.BlockNo).ValueInt = 0;
                        }

                        break;
                    }

                case "Pv":
                    {
                        if (arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).ValueInt != 255)
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Pv", "FB", arg.BlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Pv", "FB", arg.BlockNo).ValueInt = 0;
                        }

                        break;
                    }

                case "Sv":
                    {
                        if (arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).ValueInt != 255)
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Sv", "FB", arg.BlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Sv", "FB", arg.BlockNo).ValueInt = 0;
                        }

                        break;
                    }

                case "Tv":
                    {
                        if (arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).ValueInt != 255)
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Tv", "FB", arg.BlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Tv", "FB", arg.BlockNo).ValueInt = 0;
                        }

                        break;
                    }

                case "Qv":
                    {
                        if (arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).ValueInt != 255)
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Qv", "FB", arg.BlockNo).ValueInt = 1;
                        }
                        else
                        {
                            arg.Variables.GetVariable("FbValueSelCheck_Qv", "FB", arg.BlockNo).ValueInt = 0;
                        }

                        break;
                    }
            }
        }
        /// <summary>
        /// Sets MbFormatAddStateFile to 1 when MbFileTypeHasStatusOption accepts MbFileType of the
        /// current MB block, and to 0 otherwise. The flag is therefore recomputed every time this
        /// runs, and the method always returns true.
        /// </summary>
        [DtmFunctionAttribute("Beim Seitenaufbau wird der Parameter 'MbFormatAddStateFile' neu ermittelt")]
        [UsedVariables("MbFormatAddStateFile,MbFileType")]
        [UsedFunctions("PreEditFbValueSelCheck")]
        public bool PreEditMbFormatAddStateFile(DtmMethodArgument arg)
        {
            if (MbFileTypeHasStatusOption(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt))
            {
                // MbFormatAddStateFile is looked up by name only, with no block type or block
                // number, whereas MbFileType is read from block arg.BlockNo.
                arg.Variables.GetVariable("MbFormatAddStateFile").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("MbFormatAddStateFile").ValueInt = 0;
            }

            return true;
        }
        /// <summary>
        /// Sets MbSendingAccuState to 1 when AccuStateVisAvailable returns a nonzero value, and
        /// returns true in both cases.
        /// </summary>
        [DtmFunctionAttribute("Beim Seitenaufbau wird der Parameter 'MbSendingAccuState' neu ermittelt (nur bei VIS-Event)")]
        [UsedVariables("MbSendingAccuState")]
        [UsedFunctions("AccuStateVisAvailable")]
        public bool PrePageMbSendingAccuState(DtmMethodArgument arg)
        {
            int accuStateAvailable = AccuStateVisAvailable(arg);
            // On a zero result the variable is left as it was. This method can raise
            // MbSendingAccuState to 1 but never clears it to 0.
            if (accuStateAvailable != 0)
            {
                arg.Variables.GetVariable("MbSendingAccuState").ValueInt = 1;
                return true;
            }

            return true;
        }
        /// <summary>
        /// Sets the offline value of ten NetFrequencyBand variables to 0 and returns true. After
        /// this, PostPageUsedFrequencyBandsAssist only succeeds for these bands if one of them is
        /// set to nonzero again in between.
        /// </summary>
        [DtmFunctionAttribute("Beim Seitenaufbau werden alle benutzten Frequenzbänder zurückgesetzt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PrePageUsedFrequencyBandsAssist(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("NetFrequencyBand700").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand800").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand850").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand900").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand1500").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand1700").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand1800").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand1900").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand2100").SetOfflineValue(0);
            arg.Variables.GetVariable("NetFrequencyBand2600").SetOfflineValue(0);
            return true;
        }
        /// <summary>
        /// Clears all configured MB events when the power scheme changes into or out of value 2. It
        /// always returns true, so the page is never blocked from here.
        /// </summary>
        [DtmFunctionAttribute("Änderung Auswahl Energieschema Dauerbetrieb/Energiesparmodus <--> Kombibetrieb bewirkt löschen aller Events")]
        [UsedVariables("PmContinous,MaxMbCount,MbType,MbList")]
        [UsedFunctions("")]
        public bool PostPagePowerManagementAssist(DtmMethodArgument arg)
        {
            // Events are cleared only when the power-scheme variable carries validModified status. This
            // is compared against PmContinousLocal, the value held before the page.
            if (arg.Variables.GetVariable("PmContinous").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                // Both conditions must hold: the value differs from PmContinousLocal, and either
                // the old or the new value is 2. Example: 1 to 2 or 2 to 0 clears events, while 0
                // to 1 leaves them untouched.
                if ((arg.Variables.GetVariable("PmContinousLocal").ValueInt != arg.Variables.GetVariable("PmContinous").ValueInt) && ((arg.Variables.GetVariable("PmContinousLocal").ValueInt == 2) || (arg.Variables.GetVariable("PmContinous").ValueInt == 2)))
                {
                    // The upper bound is inclusive and one above MaxMbCount. With MaxMbCount 15
                    // the loop visits blocks 1 to 16, which reaches the block 16 case below.
                    for (int mbNo = 1; mbNo <= (arg.Variables.GetVariable("MaxMbCount").ValueInt + 1); mbNo++)
                    {
                        // Block numbers with no MbType variable are skipped, and so are blocks
                        // whose MbType is already 0, so only configured blocks are reset.
                        if (arg.Variables.GetVariable("MbType", "MB", mbNo) != null)
                        {
                            if (arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt != 0)
                            {
                                if (arg.Variables.GetVariable("MbType", "MB", mbNo) != null)
                                {
                                    bool isBitExists = false;
                                    // The MbList bit for the block is cleared, using a zero-based
                                    // index; block 3 clears bit 2. The string is written back and
                                    // marked offline-changed before the block is rebuilt.
                                    ByteArray byteArray = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
                                    byteArray.SetBit(mbNo - 1, isBitExists);
                                    arg.Variables.GetVariable("MbList").ValueStr = byteArray.StringValue;
                                    arg.Variables.GetVariable("MbList").SetOfflineChanged();
                                    BlockBuilder blockBuilder = new BlockBuilder(arg.Variables, arg.ParameterList);
                                    // Block 16 is passed a BlockDefMBStorage definition, and every
                                    // other block number is passed BlockDefMB(0, 0).
                                    if (mbNo == 16)
                                    {
                                        blockBuilder.CreateBlock(mbNo, new BlockDefMBStorage());
                                    }
                                    else
                                    {
                                        blockBuilder.CreateBlock(mbNo, new BlockDefMB(0, 0));
                                    }

                                    // MbType is written after CreateBlock, so the block ends with
                                    // type 0 and an offline-changed mark whatever CreateBlock set.
                                    arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt = 0;
                                    arg.Variables.GetVariable("MbType", "MB", mbNo).SetOfflineChanged();
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Requires at least one visible supported band to be selected. It returns true at the
        /// first band in NetSupportedBands that NetFrequencyBandVisible accepts and whose
        /// NetFrequencyBand variable is nonzero.
        /// </summary>
        [DtmFunctionAttribute("Auswahl eines Frequenzbandes ist unbedingt erforderlich")]
        [UsedVariables("NetSupportedBands,NetFrequencyBand700,NetFrequencyBand750,NetFrequencyBand800")]
        [UsedFunctions("NetFrequencyBandVisible")]
        public bool PostPageUsedFrequencyBandsAssist(DtmMethodArgument arg)
        {
            // The list is split on commas and each part is trimmed before use. Example: "800, 900"
            // checks NetFrequencyBand800, then NetFrequencyBand900.
            string[] supportedBands = arg.Variables.GetVariable("NetSupportedBands").ValueStr.Split(',');
            for (int index = 0; index < supportedBands.Length; index++)
            {
                if (NetFrequencyBandVisible(arg, supportedBands[index].Trim()))
                {
                    ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable frequencyBandVariable = arg.Variables.GetVariable("NetFrequencyBand" + supportedBands[index].Trim());
                    // A band name with no matching variable is treated like an unselected band
                    // rather than as an error.
                    if ((frequencyBandVariable != null) && (frequencyBandVariable.ValueInt != 0))
                    {
                        return true;
                    }
                }
            }

            // This is reached when no visible band is selected, including when every listed band
            // is hidden. The dictionary text "8057" goes to OutParameter and false is returned.
            arg.OutParameter = arg.Dictionary.Text("8057");
            return false;
        }
        /// <summary>
        /// Each IsMstNActive method, up to IsMst15Active, builds a new argument with the same
        /// Variables, Context and Dictionary and with N as the block number. It then returns
        /// IsMstActive for that argument, so it ignores the caller's own block number.
        /// </summary>
        [DtmFunctionAttribute("Messstelle 1 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst1Active(DtmMethodArgument arg)
        {
            int mstNo = 1;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 2 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst2Active(DtmMethodArgument arg)
        {
            int mstNo = 2;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 3 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst3Active(DtmMethodArgument arg)
        {
            int mstNo = 3;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 4 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst4Active(DtmMethodArgument arg)
        {
            int mstNo = 4;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 5 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst5Active(DtmMethodArgument arg)
        {
            int mstNo = 5;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 6 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst6Active(DtmMethodArgument arg)
        {
            int mstNo = 6;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 7 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst7Active(DtmMethodArgument arg)
        {
            int mstNo = 7;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 8 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst8Active(DtmMethodArgument arg)
        {
            int mstNo = 8;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 9 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst9Active(DtmMethodArgument arg)
        {
            int mstNo = 9;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 10 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst10Active(DtmMethodArgument arg)
        {
            int mstNo = 10;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 11 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst11Active(DtmMethodArgument arg)
        {
            int mstNo = 11;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 12 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst12Active(DtmMethodArgument arg)
        {
            int mstNo = 12;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 13 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst13Active(DtmMethodArgument arg)
        {
            int mstNo = 13;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 14 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst14Active(DtmMethodArgument arg)
        {
            int mstNo = 14;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        [DtmFunctionAttribute("Messstelle 15 ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("IsMstActive")]
        public bool IsMst15Active(DtmMethodArgument arg)
        {
            int mstNo = 15;
            DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);
            return IsMstActive(newArg);
        }
        /// <summary>
        /// A point is active when its bit in FbList is set. Point n uses bit n - 1; for example,
        /// point 1 reads bit 0 and point 15 reads bit 14.
        /// </summary>
        [DtmFunctionAttribute("Messstelle ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMstActive(DtmMethodArgument arg)
        {
            bool isMstActive = false;
            ByteArray byteArray = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
            isMstActive = byteArray.GetBit(arg.BlockNo - 1);
            return isMstActive;
        }
        /// <summary>
        /// Each MstNLabel method returns dictionary text "7142" formatted with its own fixed point
        /// number, 1 to 15, as the argument.
        /// </summary>
        [DtmFunctionAttribute("Text: Messstelle 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst1Label(DtmMethodArgument arg)
        {
            int mstNo = 1;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst2Label(DtmMethodArgument arg)
        {
            int mstNo = 2;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst3Label(DtmMethodArgument arg)
        {
            int mstNo = 3;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 4")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst4Label(DtmMethodArgument arg)
        {
            int mstNo = 4;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 5")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst5Label(DtmMethodArgument arg)
        {
            int mstNo = 5;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 6")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst6Label(DtmMethodArgument arg)
        {
            int mstNo = 6;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 7")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst7Label(DtmMethodArgument arg)
        {
            int mstNo = 7;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 8")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst8Label(DtmMethodArgument arg)
        {
            int mstNo = 8;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 9")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst9Label(DtmMethodArgument arg)
        {
            int mstNo = 9;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 10")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst10Label(DtmMethodArgument arg)
        {
            int mstNo = 10;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 11")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst11Label(DtmMethodArgument arg)
        {
            int mstNo = 11;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 12")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst12Label(DtmMethodArgument arg)
        {
            int mstNo = 12;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 13")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst13Label(DtmMethodArgument arg)
        {
            int mstNo = 13;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 14")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst14Label(DtmMethodArgument arg)
        {
            int mstNo = 14;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        [DtmFunctionAttribute("Text: Messstelle 15")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string Mst15Label(DtmMethodArgument arg)
        {
            int mstNo = 15;
            return arg.Dictionary.Text("7142", mstNo.ToString());
        }
        /// <summary>
        /// Sets the FbList bit of point arg.BlockNo (bit BlockNo - 1).
        /// </summary>
        [DtmFunctionAttribute("Messstelle aktivieren")]
        [UsedVariables("FbList")]
        [UsedFunctions("")]
        public override void ActivateMst(DtmMethodArgument arg)
        {
            int mstNo = arg.BlockNo;
            ByteArray byteArray = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
            bool isActivated = byteArray.GetBit(mstNo - 1);
            // The string is written and marked offline-changed only when the bit was clear, so
            // activating an already active point leaves FbList untouched and unmarked.
            if (!isActivated)
            {
                byteArray.SetBit(mstNo - 1, true);
                arg.Variables.GetVariable("FbList").ValueStr = byteArray.StringValue;
                arg.Variables.GetVariable("FbList").SetOfflineChanged();
            }
        }
        /// <summary>
        /// Clears the FbList bit of point arg.BlockNo, the counterpart of ActivateMst.
        /// </summary>
        [DtmFunctionAttribute("Messstelle deaktivieren")]
        [UsedVariables("FbList")]
        [UsedFunctions("")]
        public override void DeActivateMst(DtmMethodArgument arg)
        {
            int mstNo = arg.BlockNo;
            ByteArray byteArray = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
            bool isActivated = byteArray.GetBit(mstNo - 1);
            // As in ActivateMst, the write and the changed mark happen only when the bit actually
            // flips.
            if (isActivated)
            {
                byteArray.SetBit(mstNo - 1, false);
                arg.Variables.GetVariable("FbList").ValueStr = byteArray.StringValue;
                arg.Variables.GetVariable("FbList").SetOfflineChanged();
            }
        }
        /// <summary>
        /// Returns the sensor address of EB block mstNo, or 255 when no selection qualifies. A
        /// selection qualifies when its value is not 255 and its status is not invalidModified.
        /// </summary>
        [DtmFunctionAttribute("Die Sensoradresse der ausgewählten Messstelle ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetEbSensorAddress(DtmMethodArgument arg, int mstNo)
        {
            int sensorAddress = 255;
            string EbVariableTypeName = "EB";
            // All eight selections, EbValueSel_0 to EbValueSel_7, are read, and a later qualifying
            // value overwrites an earlier one, so the highest index wins. Example: valid
            // EbValueSel_0 = 3 and EbValueSel_7 = 5 return 5, where PreEditFbSensorAddess would
            // pick 3.
            for (int i = 0; i <= 7; i++)
            {
                // EbValueSel_0 --> Sensor, EbValueSel_4 --> Sv, EbValueSel_5 --> Tv, EbValueSel_6 --> Qv, EbValueSel_7 --> Pv
                int cbValueSel = arg.Variables.GetVariable("EbValueSel_" + i, EbVariableTypeName, mstNo).ValueInt;
                if (cbValueSel != 255)
                {
                    // die Variable muss gültig sein
                    if (arg.Variables.GetVariable("EbValueSel_" + i, EbVariableTypeName, mstNo).Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                    {
                        sensorAddress = cbValueSel;
                    }
                }
            }

            return sensorAddress;
        }
        /// <summary>
        /// Resets the tag of FB block arg.BlockNo to "TAG No. " followed by the block number, for
        /// example "TAG No. 3" for block 3, and marks it offline-changed.
        /// </summary>
        public override void SetMstToDefaultValues(DtmMethodArgument arg, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes newState)
        {
            int mstNo = arg.BlockNo;
            arg.Variables.GetVariable("FbTag", "FB", mstNo).ValueStr = "TAG No. " + mstNo;
            arg.Variables.GetVariable("FbTag", "FB", mstNo).SetOfflineChanged();
        }
        /// <summary>
        /// Returns a fixed parameter name for the PSK code, independent of any variable.
        /// </summary>
        [DtmFunctionAttribute("Parametername für PSK Code")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetParNamePskCode()
        {
            return "_PskDisplay";
        }
        /// <summary>
        /// Returns a fixed transaction name for the PSK code.
        /// </summary>
        [DtmFunctionAttribute("Transactionname für PSK Code")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetTransactionNamePskCode()
        {
            return "PSK";
        }
        /// <summary>
        /// Returns EbUnitSel of EB block ebNo. It returns 0 when that variable does not exist, so a
        /// missing block and unit code 0 look the same to the caller.
        /// </summary>
        [DtmFunctionAttribute("Einheitencode für EB")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int GetUnitForInputValue(int ebNo, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables)
        {
            int unitCode = 0;
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable unitVariable = variables.GetVariable("EbUnitSel", "EB", ebNo);
            if (unitVariable != null)
            {
                unitCode = unitVariable.ValueInt;
            }

            return unitCode;
        }
        /// <summary>
        /// Picks a dictionary text from mbType and mbMode. Type 1 uses "6436" for modes 1 and 2 and
        /// "6303" for mode 0. Type 2 uses "6305" for mode 1 and "6306" for mode 0. Type 3 uses
        /// "6264" for any mode. Every other combination, such as type 2 mode 2, returns an empty
        /// string. mbNo, variables and subDevTypeId are not read.
        /// </summary>
        public override string GetMbBaText(int mbMode, int mbType, int mbNo, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider texte, string subDevTypeId)
        {
            string mbBaText = "";
            if (mbType == 1)
            {
                if (mbMode == 1)
                {
                    mbBaText = texte.Text("6436");
                }

                if (mbMode == 2)
                {
                    mbBaText = texte.Text("6436");
                }

                if (mbMode == 0)
                {
                    mbBaText = texte.Text("6303");
                }
            }

            if (mbType == 2)
            {
                if (mbMode == 1)
                {
                    mbBaText = texte.Text("6305");
                }

                if (mbMode == 0)
                {
                    mbBaText = texte.Text("6306");
                }
            }

            if (mbType == 3)
            {
                mbBaText = texte.Text("6264");
            }

            return mbBaText;
        }
        /// <summary>
        /// Always returns an empty string; neither the block number nor the variables are read.
        /// </summary>
        [DtmFunctionAttribute("Doku-Text zur Beschreibung der MB Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetMbHystBezug(int MbNo, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables variables, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider texte)
        {
            string mbHystBezug = "";
            return mbHystBezug;
        }
        /// <summary>
        /// Maps the MbInterval of MB block MbNo, in seconds, to a storage text. 900 and 1800 use
        /// "editorA_sId_607" with "15" and "30", and 3600 has its own key. 7200, 10800, 21600 and
        /// 28800 use "6274" with the hours 2, 3, 6 and 8. Any other interval gives an empty string.
        /// </summary>
        public string GetMbStorageText(DtmMethodArgument arg, int MbNo)
        {
            string mbStorageText = "";

            // The double value is rounded to a whole number before matching, so 899.6 matches 900.
            // Math.Round rounds halves to even, so 900.5 also becomes 900.
            int mbIntervalTime = (int)System.Math.Round(arg.Variables.GetVariable("MbInterval", "MB", MbNo).ValueDbl, 0);
            switch (mbIntervalTime)
            {
                case 900:
                    mbStorageText = arg.Dictionary.Text("editorA_sId_607", "15");
                    break;
                case 1800:
                    mbStorageText = arg.Dictionary.Text("editorA_sId_607", "30");
                    break;
                case 3600:
                    mbStorageText = arg.Dictionary.Text("EditorA_sId_160818_102403");
                    break;
                case 7200:
                    mbStorageText = arg.Dictionary.Text("6274", "2");
                    break;
                case 10800:
                    mbStorageText = arg.Dictionary.Text("6274", "3");
                    break;
                case 21600:
                    mbStorageText = arg.Dictionary.Text("6274", "6");
                    break;
                case 28800:
                    mbStorageText = arg.Dictionary.Text("6274", "8");
                    break;
            }

            return mbStorageText;
        }
        /// <summary>
        /// Estimates the shortest recording interval that fits one day of records into the
        /// event-list buffer, then stretches it by the longest run of unselected weekdays. The
        /// result is in the same units as the 86400 per day used below.
        /// </summary>
        [DtmFunctionAttribute("Ermittelt die minimale Intervallzeit für den Messwertspeicher (Ereignisliste")]
        [UsedVariables("MbPbAssignment,MwStorageEventList,MbWeekday")]
        [UsedFunctions("")]
        public int GetMinIntervallTime(DtmMethodArgument arg, int mbNo)
        {
            int MAXMBTIMESLOT_BUFFERSIZE = 24576;
            int CHK_MSTPERMB_MST = 15;
            // Messwert-Speicherbegrenzung
            int MstInMB = 0;
            // Anzahl der Messstellen im Mb
            int EventHeaderByte = 0;
            int ByteForMstValues = 0;
            int StorageValueLimit = 0;
            int StorageValueStorableMax = 0;
            int MaxRecordTime = 0;
            int MaxRecordTimeFactorReduction = 0;
            // A nonzero MwStorageEventList replaces the default buffer size of 24576 bytes, and 0
            // keeps the default.
            if (arg.Variables.GetVariable("MwStorageEventList").ValueInt != 0)
            {
                MAXMBTIMESLOT_BUFFERSIZE = arg.Variables.GetVariable("MwStorageEventList").ValueInt;
            }

            ByteArray MbPbAssignment = new ByteArray(arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);
            int bitNo;
            // Counts points 1 to 15 that are both active in FbList and assigned in this MB block's
            // MbPbAssignment bits, each using bit i - 1.
            for (int i = 1; i <= CHK_MSTPERMB_MST; i++)
            {
                if (IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
                {
                    bitNo = i - 1;
                    if (MbPbAssignment.GetBit(bitNo))
                    {
                        MstInMB = MstInMB + 1;
                    }
                }
            }

            // Byteaufwand pro Datagram
            EventHeaderByte = 24 + (MstInMB * 16);
            // Example with 2 counted points and the default buffer: header 24 + 32 = 56 bytes,
            // record 8 + 88 = 96 bytes, limit 24576 - 56 = 24520, 24520 / 96 = 255 records. 86400
            // / 255 then gives 338 by integer division.
            ByteForMstValues = 8 + (MstInMB * 44);
            // Speicherplatzlimit Daten
            StorageValueLimit = MAXMBTIMESLOT_BUFFERSIZE - EventHeaderByte;
            // With no counted points the numbers are header 24, record 8, 24552 / 8 = 3069
            // records, and 86400 / 3069 = 28.
            StorageValueStorableMax = StorageValueLimit / ByteForMstValues;
            // 3.Berechnung
            MaxRecordTime = 86400 / StorageValueStorableMax;

            // Bits 0 to 6 of MbWeekday are read as the seven weekdays.
            int weekdays;
            weekdays = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
            // Wochentagsfaktor
            int maxBitCount = 1;
            {
                // Alle 7 Bits
                int k;
                int t;
                int bitCount;
                k = 1;
                t = 1;
                bitCount = 0;
                int block_2 = 12;
                int i2 = 0;
                // The loop runs 13 times: bits 0 to 6, then bits 0 to 5 again after t is reset at
                // step 7. A run of clear bits can therefore wrap from the end of the week into its
                // start. maxBitCount starts at 1, so all seven bits set gives factor 1. Example:
                // only bit 0 set gives runs of 6 and 5, so the factor is 6. MbWeekday = 0 counts
                // up to 13.
                while (i2 <= block_2)
                {
                    if (i2 == 7)
                    {
                        t = 1;
                    }

                    if ((t & weekdays) != 0)
                    {
                        bitCount = 0;
                    }
                    else
                    {
                        bitCount = bitCount + 1;
                    }

                    t = t * 2;
                    if (bitCount > maxBitCount)
                    {
                        maxBitCount = bitCount;
                    }

                    i2 += 1;
                }
            }

            // 4.Berechnung
            // Maximalzeit
            MaxRecordTimeFactorReduction = MaxRecordTime * maxBitCount;
            // Continuing the example, 338 × 6 = 2028 is returned.
            return MaxRecordTimeFactorReduction;
        }
        /// <summary>
        /// Returns a text key, not resolved text: "editorA_sId_292" when MbPowerScheme of the
        /// current MB block is 2, and "editorB_sId_442" for any other value.
        /// </summary>
        [DtmFunctionAttribute("Text für ausgewähltes Energieschema ausgeben")]
        [UsedVariables("MbPowerScheme")]
        public string GetPowerSchemeText(DtmMethodArgument arg)
        {
            string retVal = "editorB_sId_442";
            if (arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt == 2)
            {
                retVal = "editorA_sId_292";
            }

            return retVal;
        }
        /// <summary>
        /// After an upload, derives PppModemApn from the trimmed PppModemInitString. Only an init
        /// string starting with the exact prefix "AT+CGDCONT=1,IP," yields an APN, and every other
        /// string, including plain "AT", leaves the APN empty.
        /// </summary>
        [DtmFunctionAttribute("Post Load für PppModemInitString")]
        [UsedVariables("PppModemInitString,PppModemApn")]
        [UsedFunctions("")]
        public void GetPppModemApnPostUpload(DtmMethodArgument arg)
        {
            string modemInitString = arg.Variables.GetVariable("PppModemInitString").ValueStr.Trim();
            if (modemInitString == "AT")
            {
                // default
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }

            // The prefix is 16 characters long, so Substring(16) keeps everything after it.
            // Example: "AT+CGDCONT=1,IP,internet" gives "internet", and the bare prefix gives an
            // empty APN.
            if (modemInitString.StartsWith("AT+CGDCONT=1,IP,"))
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = modemInitString.Substring(16);
            }
            else
            {
                arg.Variables.GetVariable("PppModemApn").ValueStr = "";
            }

            // The APN is marked allDataLoaded in every case, including when it was set to an empty string.
            arg.Variables.GetVariable("PppModemApn").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }
        /// <summary>
        /// Returns only the unit code from CbValueSelUnitAndStatus and drops the status, so an
        /// unknown selection and a unit variable that is really 0 both return 0.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("EbUnitSel")]
        [UsedFunctions("")]
        public override int CbValueSelUnit(DtmMethodArgument arg, int mstNo, int CbValueSel)
        {
            int retVal = 0;
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes state;
            CbValueSelUnitAndStatus(arg, mstNo, CbValueSel, out retVal, out state);
            return retVal;
        }
        /// <summary>
        /// Finds the unit code and its status for value selection CbValueSel of EB block mstNo,
        /// either from a fixed code or from one of the EbUnitSel_n variables.
        /// </summary>
        public void CbValueSelUnitAndStatus(DtmMethodArgument arg, int mstNo, int CbValueSel, out int unitCode, out ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes status)
        {
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariable dtmvariable = null;
            // Selections not listed in the switch keep unit 0 and invalidModified status.
            status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
            unitCode = 0;

            // '0' Sensor, '10' Variable of Endress+Hauser
            switch (CbValueSel)
            {
                // The unit variable does not follow the selection number. 0 and 10 use
                // EbUnitSel_0, 3 uses EbUnitSel_3, 12 uses EbUnitSel_4, 13 uses EbUnitSel_5, 14
                // uses EbUnitSel_6 and 11 uses EbUnitSel_7. Example: selection 13 on block 2 reads
                // EbUnitSel_5 of EB block 2.
                case 0:
                case 10:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_0", "EB", mstNo);
                    break;

                // Zeit und Datum und Status
                // EB_UNIT_DATE_TIME;             6
                // EB_UNIT_DEC_DEGREE;            1
                case 1:
                case 2:
                    // Selections 1 and 2 get a fixed unit code with allDataLoaded status and no variable
                    // lookup.
                    unitCode = 57; // EB_UNIT_DEC_DEGREE+VIS_SEAL_CONTINUED_IGNORE_UNIT_CHECK;
                    status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    break;

                // elektr. Strom gemessen am Speisegerät
                case 3:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_3", "EB", mstNo);
                    break;

                // Temperatur
                case 12:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_4", "EB", mstNo);
                    break;

                // Druck
                case 13:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_5", "EB", mstNo);
                    break;

                // Durchfluss
                case 14:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_6", "EB", mstNo);
                    break;

                // Füllstand
                case 11:
                    dtmvariable = arg.Variables.GetVariable("EbUnitSel_7", "EB", mstNo);
                    break;
            }

            // If the unit variable is missing, the invalidModified status and unit 0 set above are kept.
            if (dtmvariable != null)
            {
                // The variable's own status is passed on, so a unit that exists but is not loaded
                // is reported with that status and not as allDataLoaded.
                unitCode = dtmvariable.ValueInt;
                status = dtmvariable.Status;
            }
        }
    }
}
