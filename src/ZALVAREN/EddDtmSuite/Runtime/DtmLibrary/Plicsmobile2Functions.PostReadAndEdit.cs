/*
 * Derives local editor variables from raw device parameters after a read, and writes edited local
 * values back into device parameters, all through the shared arg.Variables collection; the class
 * keeps no fields of its own. Post-read methods unpack bit flags from RadioModule and
 * HartMasterMode, turn a minute count into HH:MM, convert the hex IP text, and set per-point check
 * flags from the EbValueSel selectors. Post-edit methods do the reverse: they pack flags back into
 * RadioModule, write the sensor address or 255 into the EbValueSel selectors, and split HH:NN text
 * into separate hour and minute parameters. Methods that cover all measuring points loop over
 * block numbers 1 to MaxMstCount and skip blocks that IsMstActive rejects, while edit methods
 * touch only arg.BlockNo. Further helpers build reset and restart XML fragments, overwrite
 * statistics after a reset, and copy dynamic XML values into online variables.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Drawing;
    using System.Xml;
    using System.Xml.XPath;
    using System.IO;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using System.Collections.Generic;

	public partial class Plicsmobile2Functions : MetScanPrMethods
    {
        #region XmlRecord.vbs

        /// <summary>
        /// Löschen invalide Parameter
        ///
        /// Achtung PLICSMOBIL2 Specific. Der Parameter 5.9   SAX      =154 ist direkt nach abschließen der Konfiguration mit dem Wert "***" aus der Eventhistory auszufüllen
        /// Achtung! PLICSMOBIL 2 Specific. Der Parameter 0.9.0  A1-M1  = 162 (Parametermodifikation) ist direkt nach abschließen der Konfiguration mit dem Wert "***" auszufüllen
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="itemsList"></param>
        /// <param name="transactionsList"></param>
        public virtual void EventListParameterValueCorrections(DtmMethodArgument arg, EventHistory itemsList, Transactions transactionsList)
        {
            // Walks the whole event history by index; only the matching entries are changed in
            // place, and the list itself is neither reordered nor shortened.
            for (int i = 0; i < itemsList.Count; i++)
            {
                // Entries of other EventHistory item types have no Index or Vvo2Index to test, so
                // they pass through untouched.
                if (itemsList[i] is EventHistoryParameterItem)
                {
                    EventHistoryParameterItem ehLvI = ((EventHistoryParameterItem)(itemsList[i]));
                    // An entry is masked only when both its numeric index and its Vvo2Index text
                    // match one of the two pairs; an index alone does not qualify.
                    if ((ehLvI.Index == 138 && ehLvI.Vvo2Index == "#5.0") || (ehLvI.Index == 98 && ehLvI.Vvo2Index == "#0.9.0.0"))
                    {
                        // Both the new and the old value are overwritten, so the history shows no
                        // readable before or after value for these parameters.
                        ehLvI.Value = "****";
                        ehLvI.OldValue = "****";
                    }
                }
            }
        }

        /// <summary>
        /// returns part of the reset device xml as string
        /// </summary>
        /// <param name="resetType">Type of the reset</param>
        /// <returns>xml string fragment </returns>
        public override string ResetInformationXml(string resetType, DtmContext context)
        {
            int intRes = int.Parse(resetType);

            // The resetType text is inserted unchanged as the id, and blockNr and blockSel are
            // fixed; for example "6" gives <reset id="6" blockNr="1" blockSel="0"/>.
            return string.Format("<reset id=\"{0}\" blockNr=\"1\" blockSel=\"0\"/>", resetType);
        }

        /// <summary>
        /// Auswahl der Resetarten
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns>SelectionList</returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public override SelectionList ResetAuswahl(DtmMethodArgument arg)
        {
            // Offers exactly two reset choices, with ids 1 and 6; the display texts come from the
            // dictionary in the current language.
            SelectionList rw = new SelectionList();

            // The integer passed here is the reset id that the selection returns, which is the
            // value that later reaches ResetInformationXml as the id text.
            rw.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editorA_sId_239")));
            rw.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("editorB_sId_264")));

            return rw;
        }

        /// <summary>
        /// Statistikwert '---/---/---' nach Ausführen des Resets setzen
        /// </summary>
        /// <param name="resetType">Resettyp</param>
        /// <param name="xmlData">xml-Fragment im DEVICE_INIT-Block</param>
        /// <returns>der evtl. angepasste Xml-String</returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public string SetDynValuesAfterReset(int resetType, string xmlData)
        {
            // Only reset types 23 and 26 change the XML; for any other type the string is returned
            // exactly as passed in and is never parsed.
            if (resetType == 23 || resetType == 26)
            {
                // The fragment must be well-formed XML with a single root, or LoadXml throws an
                // XmlException that this method does not catch.
                System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
                // With no resolver set, the document does not fetch external DTDs or entities
                // while it loads.
                xdoc.XmlResolver = null;
                xdoc.LoadXml(xmlData);

                if (resetType == 23)
                {
                    foreach (XmlNode xn in xdoc.DocumentElement.SelectNodes("*/STATISTIK"))
                    {
                        // Each matched node must have a valueStr attribute, because GetNamedItem
                        // returns null when the attribute is missing and the assignment would then
                        // throw.
                        xn.Attributes.GetNamedItem("valueStr").Value = "---/---/---";
                    }
                }
                if (resetType == 26)
                {
                    foreach (XmlNode xn in xdoc.DocumentElement.SelectNodes("*/NET_STATISTIK/*"))
                    {
                        xn.Attributes.GetNamedItem("valueStr").Value = "---/---/---";
                    }
                }

                // The whole document is serialized back to a string, so the caller receives the
                // edited fragment in place of the original.
                xmlData = xdoc.InnerXml;
            }

            // Returns either the unchanged input or the rewritten XML; a null xmlData is returned
            // as null only when the reset type is not 23 or 26.
            return xmlData;
        }

        /// <summary>
        /// Parameter zum Neustart empfangen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public string DailyRestartXml(DtmMethodArgument arg)
        {
            // RestartActivate and RestartTime are read as integers; RestartTime holds minutes,
            // which PostReadRestartTime turns into HH:MM text for display.
            int activate = arg.Variables.GetVariable("RestartActivate").ValueInt;
            int time = arg.Variables.GetVariable("RestartTime").ValueInt;
            // Example: activate 1 and time 450 give <restart activate="1" time="450"/>.
            return string.Format("<restart activate=\"{0}\" time=\"{1}\"/>", activate, time);
        }

        /// <summary>
        /// IsPPPDial In: PPP DialIn - Flag liefern
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction(@"PPP Dial In")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public override bool IsPPPDialIn(DtmMethodArgument arg)
        {
            // Returns a constant true and does not read arg, so dial-in is reported as available
            // whatever the variables hold.
            return true;
        }

        /// <summary>
        /// IsPPPDialOut: PPP DialOut - Flag liefern
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction(@"PPP Dial Out")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public override bool IsPPPDialOut(DtmMethodArgument arg)
        {
            // Returns a constant true in the same way as IsPPPDialIn, without looking at any
            // variable.
            return true;
        }

        /// <summary>
        /// Dynamische Werte in die Instanzdaten kopieren
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="xeDynamicValues"></param>
        /// MW-SetOnlineValue
        ///
        public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
        {
            XmlElement xeMst;
            // Block numbers start at 1 and include MaxMstCount itself; the limit is read again on
            // each pass of the loop.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // A fresh argument that carries block number i lets IsMstActive test this one
                // measuring point; inactive points get no online values at all.
                if (IsMstActive(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)) == true)
                {
                    // The child name is zero-padded to three digits, so point 7 looks up
                    // "MST_007"; a point that has no such node is skipped.
                    xeMst = ((XmlElement)xeDynamicValues.SelectSingleNode("MST_" + i.ToString("000")));
                    if (xeMst != null)
                    {
                        // The foreach casts every child to XmlElement, so the MST node must
                        // contain only element children; a text or comment child would throw an
                        // InvalidCastException.
                        foreach (XmlElement x in xeMst.ChildNodes)
                        {
                            // Each known value kind maps to one EbUnitSel index from 0 to 7 and
                            // one matching FB text variable; child names outside these eight cases
                            // are ignored.
                            switch (x.Name)
                            {
                                case "FbMwPhys":
                                    arg.Variables.GetVariable("EbUnitSel_0", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    // The display text joins the formatted value and the unit with
                                    // one space, so valueStrFm "12.5" and unitStr "m" give "12.5
                                    // m".
                                    arg.Variables.GetVariable("FbMwPhysAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwProz":
                                    arg.Variables.GetVariable("EbUnitSel_1", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwProzAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwLinProz":
                                    arg.Variables.GetVariable("EbUnitSel_2", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwLinProzAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwSkal":
                                    arg.Variables.GetVariable("EbUnitSel_3", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwSkalAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwPv":
                                    arg.Variables.GetVariable("EbUnitSel_4", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwPvAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));

                                    break;
                                case "FbMwSv":
                                    arg.Variables.GetVariable("EbUnitSel_5", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwSvAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwTv":
                                    arg.Variables.GetVariable("EbUnitSel_6", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwTvAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                                case "FbMwQv":
                                    arg.Variables.GetVariable("EbUnitSel_7", "EB", i).SetOnlineValue(x.GetAttribute("unitCode"));
                                    arg.Variables.GetVariable("FbMwQvAscii", "FB", i).SetOnlineValue(x.GetAttribute("valueStrFm") + " " + x.GetAttribute("unitStr"));
                                    break;
                            }
                        }
                    }
                }
            }

            XmlElement xeNetConnectionType2x;
            // The NET_CONNECTION_TYPE_2x value is copied only when IsCompatibleVersion accepts
            // "D"; otherwise the variable keeps its previous online value.
            if (IsCompatibleVersion("D", arg.Variables))
            {
                xeNetConnectionType2x = ((XmlElement)xeDynamicValues.SelectSingleNode("SB_001/NET_CONNECTION_TYPE_2x"));
                // Both the XML node and the variable must exist; the valueStr attribute must be an
                // integer string, or int.Parse throws a FormatException.
                if ((xeNetConnectionType2x != null) && ((arg.Variables.GetVariable("NetConnectionType2x") != null)))
                    arg.Variables.GetVariable("NetConnectionType2x").SetOnlineValue(int.Parse(xeNetConnectionType2x.GetAttribute("valueStr")));
            }
            XmlElement xeParamModifStorageStatus;

            // Unlike the connection type, this value is copied with no version check, but it still
            // requires both the node under SB_001 and the variable to exist.
            xeParamModifStorageStatus = ((XmlElement)xeDynamicValues.SelectSingleNode("SB_001/ParamModifStorageStatus_CurrentParameterModificationId"));
            if ((xeParamModifStorageStatus != null) && ((arg.Variables.GetVariable("ParamModifStorageStatus_CurrentParameterModificationId") != null)))
                arg.Variables.GetVariable("ParamModifStorageStatus_CurrentParameterModificationId").SetOnlineValue(int.Parse(xeParamModifStorageStatus.GetAttribute("valueStr")));
        }

        /// <summary>
        /// Signalstärke Ikonwert bestimmen
        /// </summary>
        /// <param name="SignalVal"></param>
        [DtmFunction(@"Namur-Icon für Statusanzeige aus VVO Gerätestatus")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public SignalStrengthIconId GetSignalStrengthIndex(string SignalVal)
        {
            // An empty string selects the hidden icon without any parsing.
            if (SignalVal == "") return SignalStrengthIconId.unvisible;
            // The text is converted by DtmMethodsBase.DoubleParse, and the bands below compare the
            // resulting number.
            double Sig_dbl = DtmMethodsBase.DoubleParse(SignalVal);
            // The bands are 10 wide and closed at the bottom: 35 gives goodSignal, 50 and above
            // give bestSignal, and negative values give noSignal; only a value for which every
            // comparison is false, such as NaN, reaches the final unvisible branch.
            if (Sig_dbl < 10) return SignalStrengthIconId.noSignal;
            else if (Sig_dbl < 20) return SignalStrengthIconId.veryBadSignal;
            else if (Sig_dbl < 30) return SignalStrengthIconId.badSignal;
            else if (Sig_dbl < 40) return SignalStrengthIconId.goodSignal;
            else if (Sig_dbl < 50) return SignalStrengthIconId.veryGoodSignal;
            else if (Sig_dbl >= 50) return SignalStrengthIconId.bestSignal;
            else return SignalStrengthIconId.unvisible;
        }

        /// <summary>
        /// Boolsches Array erstellen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Liste der Messwerte bei denen auch Lin-Prozent angezeigt wird ")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public bool[] GetLinPercentAvailable(DtmMethodArgument arg)
        {
            // The array has a fixed size of 15, so at most 15 active measuring points can be
            // recorded; a 16th active point would index past the end and throw.
            bool[] rw = new bool[15];

            // count advances only for active points, so the result is packed: index 0 belongs to
            // the first active point, not to block 1.
            int count = 0;
            // Example: if blocks 1 and 3 are active and block 2 is not, rw[0] describes block 1
            // and rw[1] describes block 3, and every later entry stays false.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                DtmMethodArgument mstArgs = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (IsMstActive(mstArgs) == true)
                {
                    // 255 in EbValueSel_2 is the value PostEditFbValueSelCheck writes when a
                    // selection is cleared, so any other value counts as selected.
                    if (arg.Variables.GetVariable("EbValueSel_2", "EB", i).ValueInt != 255) rw[count] = true;
                    else rw[count] = false;
                    count++;
                }
            }

            // Entries after the last active point are never written and keep their default false.
            return rw;
        }

        /// <summary>
        /// Übernahme Bit0 auf den lokalen Parameter 'AllowRoaming'
        /// Übernahme Bit2 auf den lokalen Parameter 'GpsState'
        /// Übernahme Bit3 auf den lokalen Parameter 'DialUpEnabled'
        /// Übernahme Bit4 auf den lokalen Parameter 'RemoteMaintenanceEnabled'
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction(@"Daten-Roaming zulassen EIN/AUS; GPS-Zustand EIN/AUS")]
        [UsedVariables(@"GpsStateDevice,GpsState")]
        [UsedFunctions("")]
        public bool PostReadRadioModule(DtmMethodArgument arg)
        {
            // The whole RadioModule register is read once, and each derived flag is then taken
            // from its own bit; bit 1 (0x02) and the bits above 0x10 are not examined.
            int value = arg.Variables.GetVariable("RadioModule").ValueInt;

            // Example: a RadioModule value of 0x0D sets AllowRoaming 1, GpsState 1 and
            // DialUpEnabled 1, and RemoteMaintenanceEnabled 0, since 0x0D does not contain 0x10.
            uint mask = 0x01;

            // AllowRoaming
            if ((value & mask) != 0)
            {
                arg.Variables.GetVariable("AllowRoaming").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("AllowRoaming").ValueInt = 0;
            }
            // The allDataLoaded status is set on each derived flag after it is filled in from
            // the device value.
            arg.Variables.GetVariable("AllowRoaming").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // Bit 2 (0x04) drives GpsState, the same bit that PostEditRadioModule sets or clears
            // from GpsState.
            mask= 0x04;
            // GpsEnabled
            if ((value & mask) != 0)
            {
                arg.Variables.GetVariable("GpsState").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("GpsState").ValueInt = 0;
            }
            arg.Variables.GetVariable("GpsState").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // Bit 3 (0x08) drives DialUpEnabled.
            mask = 0x08;
            // DialUpEnabled
            if ((value & mask) != 0)
            {
                arg.Variables.GetVariable("DialUpEnabled").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("DialUpEnabled").ValueInt = 0;
            }
            arg.Variables.GetVariable("DialUpEnabled").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // On read only bit 4 (0x10) is tested, although PostEditRadioModule writes both bits 4
            // and 5 (0x30); a register holding only 0x20 therefore reads as remote maintenance
            // off.
            mask = 0x10;
            if ((value & mask) != 0)
            {
                arg.Variables.GetVariable("RemoteMaintenanceEnabled").ValueInt = 1;
            }
            else
            {
                arg.Variables.GetVariable("RemoteMaintenanceEnabled").ValueInt = 0;
            }
            arg.Variables.GetVariable("RemoteMaintenanceEnabled").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            return true;
        }


        /// <summary>
        /// Alter Wert für PmContinous zwischenspeichern
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Alter Wert für PmContinous zwischenspeichern")]
        [UsedVariables(@"PmContinousLocal,PmContinous")]
        [UsedFunctions("")]
        public bool PostReadPmContinous(DtmMethodArgument arg)
        {
            // Copies the value as read into the separate local variable; nothing in this file
            // writes PmContinousLocal afterwards, so it keeps the value from the last read.
            arg.Variables.GetVariable("PmContinousLocal").ValueInt = arg.Variables.GetVariable("PmContinous").ValueInt;
            return true;
        }

        /// <summary>
        /// Converts the IP address that arrives from the device as hex text into readable IP text,
        /// stored in the same variable.
        /// </summary>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public bool PostReadIpAddress(DtmMethodArgument arg)
        {
            // The conversion reads the raw hex string, so this must run before anything else
            // replaces IpAddress with dotted text; a second call would pass the already converted
            // text back to HexToIpString.
            string ip = ByteArray.HexToIpString(arg.Variables.GetVariable("IpAddress").ValueStr);
            // The converted text overwrites the raw value in place, and the status below marks the
            // variable as loaded.
            arg.Variables.GetVariable("IpAddress").ValueStr = ip;
            arg.Variables.GetVariable("IpAddress").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            return true;
        }

        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public void PostReadHartMasterMode(DtmMethodArgument arg)
        {
            // Only bit 1 (0x02) of HartMasterMode decides the selection; all other bits are
            // ignored.
            InstanceVariable var = arg.Variables.GetVariable("HartMasterModeSel");
            // Example: HartMasterMode 3 gives 1, and HartMasterMode 1 gives 0.
            var.ValueInt = (arg.Variables.GetVariable("HartMasterMode").ValueInt & 2) == 0 ? 0 : 1;
            arg.Variables.GetVariable("HartMasterModeSel").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// Nach dem Upload den lokalen Parameter für den Neustart des Gerätes laden
        /// </summary>
        /// <param name="arg"></param>
        /// MW-SetOnlineValue
        [DtmFunction(@"Nach dem Upload den lokalen Parameter für den Neustart des Gerätes laden ")]
        [UsedVariables(@"FbTotalizerResetTime, FbTotalizerResetTimeLocal")]
        [UsedFunctions("IsMstActive")]
        public void PostReadRestartTime(DtmMethodArgument arg)
        {
            // RestartTime holds minutes since midnight, the same value DailyRestartXml sends as
            // the time attribute.
            int timeInMinutes = arg.Variables.GetVariable("RestartTime").ValueInt;
            // Integer division yields whole hours, for example 450 / 60 = 7.
            int hh = timeInMinutes / 60;
            // The remainder gives minutes: 450 - 7 * 60 = 30, so the local text becomes "07:30".
            int mm = timeInMinutes - (hh * 60);

            // Inputs of 1440 or more produce hours past 23, for example 1500 gives "25:00"; a
            // negative input such as -30 gives "00:-30", because integer division truncates toward
            // zero.
            arg.Variables.GetVariable("RestartTimeLocal").SetOnlineValue(hh.ToString("00") + ":" + mm.ToString("00"));
        }

        /// <summary>
        /// Übernahme 'EbValueSel_x' auf den lokalen Parameter 'FbValueSelCheck_xx'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Übernahme 'EbValueSel_0' auf den lokalen Parameter 'FbValueSelCheck_SensorValue'")]
        [UsedVariables(@"")]
        [UsedFunctions("PostReadEbValueSel")]
        public bool PostReadEbValueSel_0(DtmMethodArgument arg)
        {
            // SensorValue tests only EbValueSel_0, even though PostEditFbValueSelCheck writes
            // selectors 0 to 3 for this key.
            PostReadEbValueSel(arg, "SensorValue");
            return true;
        }

        /// <summary>
        /// Übernahme 'EbValueSel_7' auf den lokalen Parameter 'FbValueSelCheck_Pv'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Übernahme 'EbValueSel_7' auf den lokalen Parameter 'FbValueSelCheck_Pv'")]
        [UsedVariables(@"")]
        [UsedFunctions("PostReadEbValueSel")]
        public bool PostReadEbValueSel_7(DtmMethodArgument arg)
        {
            // The key "Pv" is tied to selector EbValueSel_7 inside PostReadEbValueSel.
            PostReadEbValueSel(arg, "Pv");
            return true;
        }


        /// <summary>
        /// Übernahme 'EbValueSel_4' auf den lokalen Parameter 'FbValueSelCheck_Sv'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Übernahme 'EbValueSel_4' auf den lokalen Parameter 'FbValueSelCheck_Sv'")]
        [UsedVariables(@"")]
        [UsedFunctions("PostReadEbValueSel")]
        public bool PostReadEbValueSel_4(DtmMethodArgument arg)
        {
            // The key "Sv" is tied to selector EbValueSel_4.
            PostReadEbValueSel(arg, "Sv");
            return true;
        }

        /// <summary>
        /// Übernahme 'EbValueSel_5' auf den lokalen Parameter 'FbValueSelCheck_Tv'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Übernahme 'EbValueSel_5' auf den lokalen Parameter 'FbValueSelCheck_Tv'")]
        [UsedVariables(@"")]
        [UsedFunctions("PostReadEbValueSel")]
        public bool PostReadEbValueSel_5(DtmMethodArgument arg)
        {
            // The key "Tv" is tied to selector EbValueSel_5.
            PostReadEbValueSel(arg, "Tv");
            return true;
        }


        /// <summary>
        /// Übernahme 'EbValueSel_6' auf den lokalen Parameter 'FbValueSelCheck_Qv'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"Übernahme 'EbValueSel_6' auf den lokalen Parameter 'FbValueSelCheck_Qv'")]
        [UsedVariables(@"")]
        [UsedFunctions("PostReadEbValueSel")]
        public bool PostReadEbValueSel_6(DtmMethodArgument arg)
        {
            // The key "Qv" is tied to selector EbValueSel_6.
            PostReadEbValueSel(arg, "Qv");
            return true;
        }

        [DtmFunction(@"Übernahme 'EbValueSel_x' auf den lokalen Parameter 'FbValueSelCheck_xx'")]
        [UsedVariables(@"EbValueSel_0,FbValueSelCheck_SensorValue,EbValueSel_4,FbValueSelCheck_Pv,EbValueSel_5,FbValueSelCheck_Sv,EbValueSel_6,FbValueSelCheck_Tv,EbValueSel_7,FbValueSelCheck_Qv")]
        [UsedFunctions("")]
        public void PostReadEbValueSel(DtmMethodArgument arg, string measVariable)
        {
            // Unlike the matching post-edit method, this runs over every measuring point from 1 to
            // MaxMstCount rather than only arg.BlockNo.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt; i++)
            {
                // A per-point argument carrying block number i is needed for IsMstActive; inactive
                // points keep their current check value.
                DtmMethodArgument mstArgs = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                if (IsMstActive(mstArgs) == true)
                {
                    // A key outside the five cases changes nothing for any point, and the method
                    // returns without error.
                    switch (measVariable)
                    {
                        case "SensorValue":
                            // 255 means no selection, so any other selector value, including 0,
                            // sets the check to 1.
                            if (arg.Variables.GetVariable("EbValueSel_0", "EB", i).ValueInt != 255)
                            {
                                // SetOnlineValue is used here because the value comes from a
                                // device read, whereas the post-edit direction uses
                                // SetOfflineValue.
                                arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", i).SetOnlineValue(1);
                            }
                            else
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", i).SetOnlineValue(0);
                            }
                            break;
                        case "Pv":
                            if (arg.Variables.GetVariable("EbValueSel_7", "EB", i).ValueInt != 255)
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Pv", "FB", i).SetOnlineValue(1);
                            }
                            else
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Pv", "FB", i).SetOnlineValue(0);
                            }
                            break;
                        case "Sv":
                            if (arg.Variables.GetVariable("EbValueSel_4", "EB", i).ValueInt != 255)
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Sv", "FB", i).SetOnlineValue(1);
                            }
                            else
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Sv", "FB", i).SetOnlineValue(0);
                            }
                            break;
                        case "Tv":
                            if (arg.Variables.GetVariable("EbValueSel_5", "EB", i).ValueInt != 255)
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Tv", "FB", i).SetOnlineValue(1);
                            }
                            else
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Tv", "FB", i).SetOnlineValue(0);
                            }
                            break;
                        case "Qv":
                            if (arg.Variables.GetVariable("EbValueSel_6", "EB", i).ValueInt != 255)
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Qv", "FB", i).SetOnlineValue(1);
                            }
                            else
                            {
                                arg.Variables.GetVariable("FbValueSelCheck_Qv", "FB", i).SetOnlineValue(0);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Übernahme des lokalen Parameters 'AllowRoaming' auf Bit0.
        /// Übernahme des lokalen Parameters 'GpsState' auf Bit2
        /// Übernahme des lokalen Parameters 'DialUpEnabled' auf Bit3
        /// Übernahme des lokalen Parameters 'RemoteMaintenanceEnabled' auf Bit4 und Bit5
        /// </summary>
        /// <param name="arg">Funktionsargument</param>
        /// <returns></returns>
        [DtmFunction(@"Daten-Roaming zulassen EIN/AUS; GPS-Zustand EIN/AUS; Einwahl über Wählverbindung Ein/Aus")]
        [UsedVariables(@"RadioModule,AllowRoaming,GpsState,DialUpEnabled,RemoteMaintenanceEnabled")]
        [UsedFunctions("")]
        public bool PostEditRadioModule(DtmMethodArgument arg)
        {
            // The cast to byte keeps only the low eight bits of the current register, for example
            // 0x1FF becomes 0xFF; bits outside the masks below, such as 0x02 and 0xC0, are kept
            // unchanged.
            uint value = (byte)(arg.Variables.GetVariable("RadioModule").ValueInt);

            uint mask = 0x01;

            // AllowRoaming
            if (arg.Variables.GetVariable("AllowRoaming").ValueInt != 0)
            {
                // OR sets the bit, and AND with the inverted mask clears it; each local flag
                // counts as on whenever it is nonzero.
                value |= mask;
            }
            else
            {
                value &= ~mask;
            }

            mask = 0x04;

            // GpsEnabled
            if (arg.Variables.GetVariable("GpsState").ValueInt != 0)
            {
                value |= mask;
            }
            else
            {
                value &= ~mask;
            }

            mask = 0x08;

            // DialUpEnabled
            if (arg.Variables.GetVariable("DialUpEnabled").ValueInt != 0)
            {
                value |= mask;
            }
            else
            {
                value &= ~mask;
            }

            // Remote maintenance controls two bits together: 0x30 sets or clears bits 4 and 5 at
            // the same time.
            mask = 0x30;

            // RemoteMaintenanceEnabled
            if (arg.Variables.GetVariable("RemoteMaintenanceEnabled").ValueInt != 0)
            {
                value |= mask;
            }
            else
            {
                value &= ~mask;
            }

            // Example: register 0x02, AllowRoaming 1, GpsState 0, DialUpEnabled 1 and
            // RemoteMaintenanceEnabled 1 give 0x02 | 0x01 | 0x08 | 0x30 = 0x3B.
            arg.Variables.GetVariable("RadioModule").ValueInt = (int)value;
            // Marks RadioModule as changed offline, so the repacked value is treated as an edit of
            // the device parameter.
            arg.Variables.GetVariable("RadioModule").SetOfflineChanged();

            return true;
        }


        #region Ablaufsteuerung
        /// <summary>
        /// Übernahme 'FbValueSelCheck_SensorValue' auf den lokalen Parameter 'EbValueSel_0', 'EbValueSel_1', 'EbValueSel_2' und 'EbValueSel_3'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("PostEditFbValueSelCheck")]
        public bool PostEditFbValueSelCheck_SensorValue(DtmMethodArgument arg)
        {
            // Each wrapper passes a fixed key to PostEditFbValueSelCheck and always returns true;
            // this key writes all four selectors EbValueSel_0 to EbValueSel_3.
            PostEditFbValueSelCheck(arg, "SensorValue");
            return true;
        }

        /// <summary>
        /// Übernahme 'FbValueSelCheck_Pv' auf den lokalen Parameter 'EbValueSel_7'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("PostEditFbValueSelCheck")]
        public bool PostEditFbValueSelCheck_Pv(DtmMethodArgument arg)
        {
            // The Pv key writes only EbValueSel_7.
            PostEditFbValueSelCheck(arg, "Pv");
            return true;
        }

        /// <summary>
        /// Übernahme 'FbValueSelCheck_Sv' auf den lokalen Parameter 'EbValueSel_4'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("PostEditFbValueSelCheck")]
        public bool PostEditFbValueSelCheck_Sv(DtmMethodArgument arg)
        {
            // The Sv key writes only EbValueSel_4.
            PostEditFbValueSelCheck(arg, "Sv");
            return true;
        }

        /// <summary>
        /// Übernahme 'FbValueSelCheck_Tv' auf den lokalen Parameter 'EbValueSel_5'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("PostEditFbValueSelCheck")]
        public bool PostEditFbValueSelCheck_Tv(DtmMethodArgument arg)
        {
            // The Tv key writes only EbValueSel_5.
            PostEditFbValueSelCheck(arg, "Tv");
            return true;
        }

        /// <summary>
        /// Übernahme 'FbValueSelCheck_Qv' auf den lokalen Parameter 'EbValueSel_6'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("PostEditFbValueSelCheck")]
        public bool PostEditFbValueSelCheck_Qv(DtmMethodArgument arg)
        {
            // The Qv key writes only EbValueSel_6.
            PostEditFbValueSelCheck(arg, "Qv");
            return true;
        }

        /// <summary>
        /// Übernahme 'FbValueSelCheck_xx' auf den lokalen Parameter 'EbValueSel_x'.
        /// Das weitere Routing der Messwerte erfolgt über die Funktion 'GetFbSourceBlock'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"EbValueSel_0,EbValueSel_1,EbValueSel_2,EbValueSel_3,FbValueSelCheck_SensorValue,EbValueSel_4,FbValueSelCheck_Pv,EbValueSel_5,FbValueSelCheck_Sv,EbValueSel_6,FbValueSelCheck_Tv,EbValueSel_7,FbValueSelCheck_Qv")]
        [UsedFunctions("")]
        public void PostEditFbValueSelCheck(DtmMethodArgument arg, string measVariable)
        {
            // The sensor address of the block being edited becomes the selector value whenever a
            // check is on; only arg.BlockNo is touched, never other blocks.
            int addr = arg.Variables.GetVariable("FbSensorAddress", "FB", arg.BlockNo).ValueInt;
            switch (measVariable)
            {
                case "SensorValue":
                    // A nonzero check routes the value kind to this block's sensor address; zero
                    // writes 255, the no-selection value that the post-read methods and
                    // GetLinPercentAvailable test for.
                    if (arg.Variables.GetVariable("FbValueSelCheck_SensorValue", "FB", arg.BlockNo).ValueInt != 0)
                    {
                        arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).SetOfflineValue(addr);
                        arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).SetOfflineValue(addr);
                        arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).SetOfflineValue(addr);
                        arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).SetOfflineValue(addr);
                    }
                    else
                    {
                        // Clearing SensorValue resets all four selectors together, so they always
                        // move as one group.
                        arg.Variables.GetVariable("EbValueSel_0", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_1", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_2", "EB", arg.BlockNo).SetOfflineValue(255);
                        arg.Variables.GetVariable("EbValueSel_3", "EB", arg.BlockNo).SetOfflineValue(255);
                    }
                    break;
                case "Pv":
                    if (arg.Variables.GetVariable("FbValueSelCheck_Pv", "FB", arg.BlockNo).ValueInt != 0)
                    {
                        arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).SetOfflineValue(addr);
                    }
                    else
                    {
                        arg.Variables.GetVariable("EbValueSel_7", "EB", arg.BlockNo).SetOfflineValue(255);
                    }
                    break;
                case "Sv":
                    if (arg.Variables.GetVariable("FbValueSelCheck_Sv", "FB", arg.BlockNo).ValueInt != 0)
                    {
                        arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).SetOfflineValue(addr);
                    }
                    else
                    {
                        arg.Variables.GetVariable("EbValueSel_4", "EB", arg.BlockNo).SetOfflineValue(255);
                    }
                    break;
                case "Tv":
                    if (arg.Variables.GetVariable("FbValueSelCheck_Tv", "FB", arg.BlockNo).ValueInt != 0)
                    {
                        arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).SetOfflineValue(addr);
                    }
                    else
                    {
                        arg.Variables.GetVariable("EbValueSel_5", "EB", arg.BlockNo).SetOfflineValue(255);
                    }
                    break;
                case "Qv":
                    if (arg.Variables.GetVariable("FbValueSelCheck_Qv", "FB", arg.BlockNo).ValueInt != 0)
                    {
                        arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).SetOfflineValue(addr);
                    }
                    else
                    {
                        arg.Variables.GetVariable("EbValueSel_6", "EB", arg.BlockNo).SetOfflineValue(255);
                    }
                    break;
            }

            // GetFbSourceBlock runs after every call, even for a key that matched no case, so
            // routing is always recomputed for the current block.
            GetFbSourceBlock(arg, arg.BlockNo);
        }

        /// <summary>
        /// Übernahme 'MbModeSel' auf den lokalen Parameter 'MbEventType'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"")]
        [UsedFunctions("")]
        public void PostEditMbModeSel(DtmMethodArgument arg)
        {
            // this block is new, fill it with new data from datamodel
            int mbMediumType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            // MessageListEventType decides below whether the block is rebuilt; MbType and the
            // chosen mode feed GetNewMbBlock.
            int messageListEventType = arg.Variables.GetVariable("MessageListEventType", "MB", arg.BlockNo).ValueInt;
            // The mode is read into a local variable before the block is rebuilt, so its value is
            // still available after CreateBlock.
            int mbMode = arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt;
            // The current block's variable collection is read before CreateBlock, and its values
            // are copied into the rebuilt block further down.
            InstanceVariableCollection curVarList=arg.Variables.Groups["MB"].Blocks.GetItemByName(arg.BlockNo.ToString()).Variables;
            // Achtung: Nicht in die Formel ersetzen 'mbMode' durch 'MbModeSel' - das liefert NULL-Pointer!
            if (messageListEventType == 1 || messageListEventType == 4)
            {
                // The block is rebuilt only for event types 1 and 4; for any other type the mode
                // selection changes nothing here.
                BlockBuilder bb = new BlockBuilder(arg.Variables, arg.ParameterList);
                // GetNewMbBlock builds the layout from the medium type and mode, and CreateBlock
                // places it at the same block number.
                bb.CreateBlock(arg.BlockNo, GetNewMbBlock(mbMediumType, mbMode));
                // Carries old values over by variable ID: a variable that exists in both layouts
                // keeps its text value, and one missing from the new layout is dropped.
                foreach (InstanceVariable v in curVarList)
                {
                    InstanceVariable vn = arg.Variables.GetVariable(v.ID,"MB",arg.BlockNo);
                    if (vn != null)
                    {
                        // Values are copied as strings through SetOfflineValue, so each one is
                        // marked as an offline edit in the new block.
                        vn.SetOfflineValue(v.ValueStr);
                    }
                }
                // The mode is written again after the copy loop, so the new block holds the chosen
                // mode whatever the old block contained.
                arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).SetOfflineValue(mbMode);
                // Marks the whole rebuilt block as validModified before the sending-time page is
                // prepared.
                arg.Variables.Groups["MB"].Blocks.GetItemByName(arg.BlockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified, true);
                // The sending-time page is prepared only after the block is rebuilt and marked, so
                // it reads the new layout.
                PrePageMessageAssistantSendingTime(arg);
            }
        }

        #endregion

        #region GERAETEEBENE-UMWERTUNGEN

        /// <summary>
        /// Bei ganztägigem Versand Start- und Stoppzeit auf 00:00 bis 23:59 setzen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction(@"")]
        [UsedVariables(@"MbStartTimeH,MbStartTimeM,MbStopTimeH,MbStopTimeM")]
        [UsedFunctions("")]
        public bool PostEditMbSendingTimeDay(DtmMethodArgument arg)
        {
            // MbSendingTimeDay is read without a block number, while the times belong to the
            // current MB block; the Exists check skips block layouts that have no start time.
            if (arg.Variables.GetVariable("MbSendingTimeDay").ValueInt != 0 && arg.Variables.Exists("MbStartTimeH", "MB", arg.BlockNo))
            {
                // Setting the window to 00:00 through 23:59 covers the whole day; when the flag is
                // off, existing times are left unchanged.
                arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).SetOfflineValue(23);
                arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).SetOfflineValue(59);
            }
            return true;
        }

        /// <summary>
        /// Temporärer Parameter Startzeit in Geräteparameter übernehmen
        /// </summary>
        /// <remarks>Temporärer Parameter 'MbStartTime' besteht aus der Zeitangabe HH:NN.
        /// Die Zeit wird in Geräteparameter 'MbStartTimeH' (Stunde, HH) und 'MbStartTimeM' (Minute, NN) getrennt gespeichert</remarks>
        [DtmFunction(@"Temporärer Parameter Startzeit in Geräteparameter übernehmen")]
        [UsedVariables(@"MbStartTime,MbStartTimeH,MbStartTimeM")]
        [UsedFunctions("")]
        public bool PostEditMbStartTime(DtmMethodArgument arg)
        {
            // hh and mm start at -1 and are written only when CheckSendingTime succeeds.
            int hh = -1;
            int mm = -1;
            // CheckSendingTime parses the HH:NN text into hour and minute; on success each part
            // goes into its own device parameter of the current block.
            if (CheckSendingTime(arg.Variables.GetVariable("MbStartTime").ValueStr, ref hh, ref mm) == true)
            {
                arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).SetOfflineValue(hh);
                arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).SetOfflineValue(mm);
            }
            else
            {
                // On failure nothing is written; the dictionary message is passed back through
                // OutParameter and false is returned.
                arg.OutParameter = arg.Dictionary.Text("21");// 21 = Zeiteingabe fehlerhaft
                return false;   // Abschicken der Zeit verweigern
            }
            return true;
        }

        /// <summary>
        /// Temporärer Parameter Stoppzeit in Geräteparameter übernehmen
        /// </summary>
        /// <remarks>Temporärer Parameter 'MbStopTime' besteht aus der Zeitangabe HH:NN.
        /// Die Zeit wird in Geräteparameter 'MbStopTimeH' (Stunde, HH) und 'MbStopTimeM' (Minute, NN) getrennt gespeichert</remarks>
        [DtmFunction(@"Temporärer Parameter Stoppzeit in Geräteparameter übernehmen")]
        [UsedVariables(@"MbStopTime,MbStopTimeH,MbStopTimeM")]
        [UsedFunctions("")]
        public bool PostEditMbStopTime(DtmMethodArgument arg)
        {
            // Same pattern as PostEditMbStartTime, applied to the stop time parameters.
            int hh = -1;
            int mm = -1;
            if (CheckSendingTime(arg.Variables.GetVariable("MbStopTime").ValueStr, ref hh, ref mm) == true)
            {
                arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).SetOfflineValue(hh);
                arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).SetOfflineValue(mm);
            }
            else
            {
                arg.OutParameter = arg.Dictionary.Text("21");// 21 = Zeiteingabe fehlerhaft
                return false;   // Abschicken der Zeit verweigern
            }
            return true;
        }

        /// <summary>
        /// Temporärer Parameter Startzeit in Geräteparameter übernehmen
        /// </summary>
        /// <remarks>Temporärer Parameter 'MbTriggerTime' besteht aus der Zeitangabe HH:NN.
        /// Die Zeit wird in Geräteparameter 'MbTriggerTimeH' (Stunde, HH) und 'MbTriggerTimeM' (Minute, NN) getrennt gespeichert</remarks>
        [DtmFunction(@"Temporärer Parameter Startzeit in Geräteparameter übernehmen")]
        [UsedVariables(@"MbTriggerTime,MbTriggerTimeH,MbTriggerTimeM")]
        [UsedFunctions("")]
        public bool PostEditMbTriggerTime(DtmMethodArgument arg)
        {
            // Same pattern again, applied to MbTriggerTime and its hour and minute parameters.
            int hh = -1;
            int mm = -1;
            if (CheckSendingTime(arg.Variables.GetVariable("MbTriggerTime").ValueStr, ref hh, ref mm) == true)
            {
                arg.Variables.GetVariable("MbTriggerTimeH", "MB", arg.BlockNo).SetOfflineValue(hh);
                arg.Variables.GetVariable("MbTriggerTimeM", "MB", arg.BlockNo).SetOfflineValue(mm);
            }
            else
            {
                arg.OutParameter = arg.Dictionary.Text("21");// 21 = Zeiteingabe fehlerhaft
                return false;   // Abschicken der Zeit verweigern
            }
            return true;
        }

        /// <summary>
        /// Ereignis-Assistent-Seite Format: Temporärer Parameter 'Daten versenden als' in Geräteparameter übernehmen
        /// </summary>
        /// <remarks>Der Temporäre Parameter 'MbFormatType' beschreibt die Liste der versendeten Werte als Text-(CSV) oder Binär-File.
        /// Der Geräteparameter 'MbFormat' enthält neben der File-Art auch die Information, ob zusätzlich die File mit den Gerätestatus 
        /// versendet werden soll oder ob im 'Alarm'-Fall ein File mit den Messstellenkonfigurationsdaten versendet werden soll.
        /// Diese Variablen 'MbFormatAddStateFile' (Ja/Nein) und 'MbFormatAddMstCfgFile'(Ja/Nein) aus der Tabellenzeile 'MbFormatSel' und 'MbFormatAddStateFile' 
        /// in Geräteparameter übernehmen bzw. aktualisieren</remarks>
        [DtmFunction(@"Ereignis-Assistent-Seite Format: Temporärer Parameter 'Daten versenden als' in Geräteparameter übernehmen")]
        [UsedVariables(@"MbFileType,MbFormatType,MbFormatAddStateFile")]
        [UsedFunctions("")]
        public bool PostEditMbFormatType(DtmMethodArgument arg)
        {
            // The temporary format choice is copied as text into the block's MbFileType before any
            // adjustment, so when the extra-file flag is not 1 it stays exactly as chosen.
            arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("MbFormatType").ValueStr);
            // The stored value is read back as an integer so the code pairs below can be applied.
            int iMbFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt;
            // Only a flag of exactly 1 triggers the adjustment; any other value keeps the plain
            // file type.
            if (arg.Variables.GetVariable("MbFormatAddStateFile").ValueInt == 1)
            {
                // Each odd type 1, 3, 5 or 7 moves to its even partner, one higher, for example 3
                // becomes 4; even codes and codes outside these cases keep their value.
                switch (iMbFileType)
                {
                    case 1: iMbFileType = 2; break;  // Hmox MTU         (*.csv)
                    case 3: iMbFileType = 4; break;  // Textdatei        (*.txt)
                    case 5: iMbFileType = 6; break;  // XML-Datei        (*.xml)
                    case 7: iMbFileType = 8; break;  // Sml-DZ (018.105) (*.sam)
                }

                // Type 0 has no variant with an extra state file, so the flag is reset to 0 while
                // the file type stays 0.
                if (iMbFileType == 0) //----Falls die Structur nicht bekannt ist ("Keine")
                    arg.Variables.GetVariable("MbFormatAddStateFile").ValueInt = 0; //----Setzen von MbFormatAddStateFile auf 0 ("Nein")

                // The adjusted code replaces the copied value and is marked as an offline change,
                // so the paired type is what counts as edited.
                arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt = iMbFileType;
                arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).SetOfflineChanged();
            }
            // Always returns true; unlike the time editors, this method never rejects an input.
            return true;
        }

        #endregion

        #endregion
    }
}
