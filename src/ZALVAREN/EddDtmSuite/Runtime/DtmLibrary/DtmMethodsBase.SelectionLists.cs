/*
 * Turns numeric device status values into readable text or into a combined integer status, and
 * builds fixed selection lists whose labels come from arg.Dictionary.Text lookups. The status
 * helpers share one pattern: a decimal string is parsed to an int and then masked. Bits 7..6, bits
 * 7..2 and bits 1..0 are each read separately to pick texts or flags. Most list builders stand
 * alone and return item values paired with localized labels in display order. The scaling-unit
 * methods form a chain: SkalierungMasseinheit reads the selected group from device variables,
 * SkalierungsMehListe maps that group to unit codes, filters them through CheckSiLimited and
 * labels them with UnitList, and PostEditScalingUnitGroup writes the first resulting unit back to
 * the unit variable.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class DtmMethodsBase : IFunctionCall
    {
        /// <summary>
        /// Builds a comma-separated description of one status value. At most one text comes from
        /// the bits 7..2 table, because every compared value is distinct; dictionary texts for bit
        /// 0 and bit 1 follow it. Example: "129" is 0x81, and 0x81 &amp; 0xFC = 0x80 gives "GOOD";
        /// bit 0 then appends ", " and Text("3312"). A masked value missing from the table, such as
        /// 0x10, adds nothing, so the result may start with a flag text or be empty.
        /// </summary>
        [DtmFunction("Diagnosetexte für Messwertstatus P3")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public String GetMvalStatusTextPn(DtmMethodArgument arg, String statusNo)
        {

            // Stays 0 when parsing fails, because the bare catch swallows every exception from
            // int.Parse, including null, empty, non-numeric and out-of-range input. The value 0
            // then matches the first rule and yields "BAD - non specific".
            int statusNoInt = 0;
            string txt = "";
            try
            {
                statusNoInt = int.Parse(statusNo);
            }
            catch
            {
            }


            // Any byte whose bits 7..2 are 0 gets this text, so 0x01 shows it before the limit
            // text.
            if((statusNoInt & 0xFC) == 0x00)
            { txt += (txt.Length > 0 ? ", " : "") + "BAD - non specific"; }
            // Each comparison masks off bits 1..0, so the flag bits never change which text is
            // chosen. Bits above 7 are dropped as well, so 0x180 is treated like 0x80.
            if ((statusNoInt & 0xFC) == 0x08)
            { txt = addStateText(txt, "BAD-non connected"); };
            if ((statusNoInt & 0xFC) == 0x20)
            { txt = addStateText(txt, "BAD-passivated"); };
            if ((statusNoInt & 0xFC) == 0x24)
            { txt = addStateText(txt, "BAD-maintenance alarm, more diagnosis available"); };
            if ((statusNoInt & 0xFC) == 0x28)
            { txt = addStateText(txt, "BAD-process related, no maintenance"); };
            if ((statusNoInt & 0xFC) == 0x3C)
            { txt = addStateText(txt, "BAD-function check/local override; value not usable"); };
            if ((statusNoInt & 0xFC) == 0x48)
            { txt = addStateText(txt, "UNCERTAIN-substitute set"); };
            if ((statusNoInt & 0xFC) == 0x4C)
            { txt = addStateText(txt, "UNCERTAIN-initial value"); };
            if ((statusNoInt & 0xFC) == 0x68)
            { txt = addStateText(txt, "UNCERTAIN-maintanence demanded"); };
            if ((statusNoInt & 0xFC) == 0x78)
            { txt = addStateText(txt, "UNCERTAIN-process related, no maintenance"); };
            // The upper two bits split the table into bands: masked values below 0x40 carry BAD
            // texts, 0x40 to 0x7C carry UNCERTAIN texts, and 0x80 and above carry GOOD texts.
            if ((statusNoInt & 0xFC) == 0x80)
            { txt = addStateText(txt, "GOOD"); };
            if ((statusNoInt & 0xFC) == 0x9C)
            { txt = addStateText(txt, "GOOD-local override"); };
            if ((statusNoInt & 0xFC) == 0xA0)
            { txt = addStateText(txt, "GOOD-initiate fail safe"); };
            if ((statusNoInt & 0xFC) == 0xA4)
            { txt = addStateText(txt, "GOOD-maintanance required"); };
            if ((statusNoInt & 0xFC) == 0xA8)
            { txt = addStateText(txt, "GOOD-maintanance demanded"); };
            if ((statusNoInt & 0xFC) == 0xBC)
            { txt = addStateText(txt, "GOOD-function check"); };
            // Bit 0 and bit 1 are tested independently of the band and of each other. For example,
            // 0x83 yields three parts: "GOOD", Text("3312") and Text("tina_sId_484").
            if((statusNoInt & 0x01) > 0)
            { txt += (txt.Length > 0 ? ", " : "") + arg.Dictionary.Text("3312"); }
            if ((statusNoInt & 0x02) > 0)
            { txt += (txt.Length > 0 ? ", " : "") + arg.Dictionary.Text("tina_sId_484"); }

            return txt;
        }

        /// <summary>
        /// Appends addtxt to txt and puts ", " between them only when txt already holds text. The
        /// first and last checks of GetMvalStatusTextPn write the same joining rule inline, so
        /// every part uses the same separator.
        /// </summary>
        private string addStateText(string txt, string addtxt)
        {
            txt += (txt.Length > 0 ? ", " : "") + addtxt;
            return txt;
        }


        /// <summary>
        /// The base implementation returns an empty string for every argument. Because the method
        /// is virtual, a derived class can supply the real text.
        /// </summary>
        [DtmFunction("Anzeige des Gerätestatus für Seite Diagnose")]
        [UsedVariables("")]
        public virtual String ZalvarenStateValueFunction(DtmMethodArgument arg)
        {
            return "";
        }

        /// <summary>
        /// 0 ok -> 000000
        /// 1 maintenance -> 000001
        /// 3 error -> 000011
        /// 7 out of specification -> 000111
        /// 4 warning
        /// </summary>
        [DtmFunction("Diagnosestatus für PACTware")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual String GetDiagnoseStatusForPactware(StatusIconId statusId)
        {
            // Starts as "255", so any StatusIconId without a case, such as unvisible, is reported
            // as "255". The switch overwrites this only for the five listed icons.
            String status = "255";
            switch(statusId)
            {
                case StatusIconId.error:
                    status = "3"; //Dateityp pnt mit Wert 3 setzen (pnt,3)
                    break;
                case StatusIconId.maintenance : status = "1";
                    break;
                // temporarilyInvalid is reported with the code that the summary lists for out of
                // specification.
                case StatusIconId.temporarilyInvalid : status ="7";
                    break;
                case StatusIconId.warning : status = "4";
                    break;
                case StatusIconId.ok : status = "0";
                    break;
            }

            return status;
        }

        [DtmFunction("Namur-Icon für Statusanzeige aus P3 Namur-Status")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.Dtm)]
        public virtual StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, String statusNo)
        {
            // Returns unvisible for every input, because neither parameter is read in this base
            // version. A derived class can override it.
            return StatusIconId.unvisible;
        }

        [DtmFunction("Text für NAMUR Statuswerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public String NamurStatusText(DtmMethodArgument arg, String namurStatusNo)
        {
            // Matching is by exact string. Only "1" to "4" produce a dictionary text; "0", "01", "
            // 1" and any other value leave the result empty.
            String text = "";

            switch(namurStatusNo)
            {
                case "0": break;
                case "1": text = arg.Dictionary.Text("mark_sId_27"); break;
                case "2": text = arg.Dictionary.Text("mark_sId_24"); break;
                case "3": text = arg.Dictionary.Text("mark_sId_23"); break;
                case "4": text = arg.Dictionary.Text("mark_sId_413"); break;
            }

            return text;
        }


        [DtmFunction("Text für NAMUR Statuswerte (nur für Enums.xml)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList NamurStates(DtmMethodArgument arg)
        {
            // Uses the same value-to-key pairs as NamurStatusText for "1" to "4", and adds a label
            // for "0", which NamurStatusText returns as an empty string.
            SelectionList liste = new SelectionList();
            liste.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("5")));
            liste.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mark_sId_27")));
            liste.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mark_sId_24")));
            liste.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("mark_sId_23")));
            liste.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("mark_sId_413")));

            // The device type id is decoded only to decide Size. For the proTrac measuring type
            // Size is set to "2"; every other type keeps the SelectionList default.
            var zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
            {
                liste.Size = "2";
            }


            return liste;
        }

        [DtmFunction("FF-Status in allgemeinen Status")]
        [UsedVariables("")]
        [UsedFunctions("PaOutStatusToVvoStatus")]
        public string FfOutStatusToVvoStatus(string FfStatus)
        {
            // FF statuses go through exactly the PA mapping, so any change to
            // PaOutStatusToVvoStatus also changes the FF result.
            return PaOutStatusToVvoStatus(FfStatus);
        }


        [DtmFunction("PA-Status in allgemeinen Status")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string PaOutStatusToVvoStatus(string PaStatus)
        {
            // The result is a set of flags ORed together from three independent views of the
            // value: bits 7..6, bits 1..0 and bits 7..2. Example: 0xBD gives nothing from 0x80, 4
            // from low bits 01 and 8 from 0xBC, so the result is "12". By contrast, 0x24 gives
            // only 1, from bits 7..6 = 00, so the result is "1".
            int vvoStatus = 0;
            int paStatus = IntParse(PaStatus);
            // Only the 0x00 case adds a flag; the other three cases are listed but leave vvoStatus
            // unchanged.
            switch(paStatus & 0xc0)
            {
                case 0x00: vvoStatus |=  1; break; //fehler  (1=fehler, 0x01)
                case 0x40: break;    //ausserhalb der Spezifikation und Wert im außerhalb der spezifiz. Bereich
                case 0x80: break;    //Prozesswert gut ok
                case 0xc0: break;    //Prozesswert gut ok
            }
            // Low bits 00 add nothing, while 01, 10 and 11 each set a different single flag (4, 2
            // and 32), so these flags never overlap.
            switch(paStatus & 0x03)
            {
                case 0x01: vvoStatus |=  4  ; break;    //Prozesswert nicht verfügbar wegen signifikantem Fehler (wird auf wert nicht lesbar gemapped)
                case 0x02: vvoStatus |=  2  ; break;
                case 0x03: vvoStatus |=  32 ; break;    //LabStatus
            }

            // The four cases fall through to one shared action, so any of these masked values sets
            // flag 8. Because bits 1..0 are masked away, 0x71 still matches 0x70 and, with its low
            // bits 01, ends as 4 | 8 = "12".
            switch(paStatus & 0xFC)
            {
                case 0x60: //Wartungsbedarf;   // --> Leuchtring gelb, normale Kommunikation
                case 0x70: //Wartungsbedarf alarm   // --> Leuchtring gelb, normale Kommunikation -> --> wird auch auf vvoStatus 8 gemapped
                case 0x74: //Prozessbedingter Fehler --> Leuchtring Rot, normale Kommunikation (nur siso) 
                case 0xBC: //Funktionstest (bei HW_V3/4) Leuchtring gelb, Kommunikation unterbrochen (sonst normale Kommunikation) --> wird auch auf vvoStatus 8 gemapped
                    vvoStatus |=  8 ; break;    //Wartung erforderlich (Wird auf im Guide zu VVO als Wartungsbedarf gemapped -> Sensorfehler wird daraus gebildet)
            }
            // The flag set is returned as a decimal string, which is "0" when no flag is set.
            return vvoStatus.ToString();
        }

        [DtmFunction("PN-Status in allgemeinen Status")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string PnOutStatusToVvoStatus(string PnStatus)
        {
            // Uses fewer flags than the PA mapping: bits 7..6 = 00 sets 1, low bits 01 or 11 set
            // 8, and low bits 10 set nothing. There is no bits 7..2 table. Example: 0x01 gives 1 |
            // 8 = "9", and 0x82 gives "0".
            int vvoStatus = 0;
            int pnStatus = IntParse(PnStatus);
            switch(pnStatus & 0xc0)
            {
                case 0x00:
                    vvoStatus |= 1;
                    break; //fehler  (1=fehler, 0x01)
            }
            switch (pnStatus & 0x03)
            {
                case 0x01:
                    vvoStatus |= 8;
                    break;
                case 0x02:
                    break;
                case 0x03:
                    vvoStatus |= 8;
                    break;
            }


            return vvoStatus.ToString();
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public String PaOutStatusQualityText(DtmMethodArgument arg, String status)
        {
            //BYTE Gutewert ist der Prozesswert gut (quality = Gut-Normal, Gut-Funktionstest, Gut-Wartungsaufforderung oder Gut-Wartungsnotwendig)
            //BYTE Substatus Byte1 Substatus Byte2
            //Plant Issue Maintenance required
            //Device Variable Maintenance alarm
            //Sensor Conversion Process related

            String txt = "";
            // Empty or "---" input is returned as "---" without being parsed.
            if(status == "" || status == "---") 
                return "---";
            int intStatus = IntParse(status);

            // The key is "127" followed by bits 7..6 as a single digit from 0 to 3, so only the
            // keys "1270" to "1273" can result, even for negative or wide values. For 0x80, 0x80 /
            // 64 = 2 gives the key "1272"; 0xC4 gives "1273".
            string qnumber = "127" + ((intStatus & 0xc0)/64).ToString();
            txt = arg.Dictionary.Text(qnumber);

            return txt;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public String PaOutStatusSubstatusText(DtmMethodArgument arg, String status)
        {
            String txt = "";
            // Same early return as PaOutStatusQualityText, taken before the device type is
            // decoded.
            if (status == "" || status == "---") 
                return "---";
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            int intStatus = IntParse(status);
            // Bits 7..2 are divided down by 4 and formatted as two digits, so keys range from "00"
            // to "63". For 0xA4, 0xA4 & 0xFC = 164 and 164 / 4 = 41, giving the key "41"; for 0x24
            // the key is "09".
            string sstatus = ((intStatus & 0xfc)/4).ToString("00");
            // The table is rebuilt on every call, and each key may be added only once.
            // Dictionary.Add throws ArgumentException on a duplicate, so keys "08" and "23" are
            // each added in exactly one branch of their if/else.
            Dictionary<string, string> sstatusDic = new Dictionary<string, string>();
            sstatusDic.Add("00", "tina_sId_475");//Non-specific
            sstatusDic.Add("01", "tina_sId_474");//Configuration error");
            sstatusDic.Add("02", "tina_sId_473");//Offset adjustment");
            sstatusDic.Add("03", "tina_sId_472");//Sensor temperature");
            sstatusDic.Add("04", "tina_sId_471");//Sensor trimm");
	        sstatusDic.Add("05", "tina_sId_470");//Electronics temperature");
            sstatusDic.Add("06", "tina_sId_469");//Sensor");
            // Several text keys serve more than one code: the key of "00" also serves "16", and
            // that of "10" also serves "30". Editing one of these texts therefore changes the
            // result for every code that shares it.
            sstatusDic.Add("07", "3739");//Measurement error
            // Only the ff bus type points key "08" to a different text; all other bus types share
            // the else entry.
            if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                sstatusDic.Add("08", "tina_sId_120515_140509");//Measuring cell buffer exceeding sensor limits
            else
                sstatusDic.Add("08", "tina_sId_496");//Adjustment fault, peak current outside sensor limits");
            sstatusDic.Add("09", "tina_sId_497");//Supply voltage too low");
            sstatusDic.Add("10", "tina_sId_498");//Sensor Drift");
            sstatusDic.Add("15", "tina_sId_499");//Communication error");

	        sstatusDic.Add("16", "tina_sId_475");//Non-specific");
	        sstatusDic.Add("17", "tina_sId_476");//Configuration error");
	        sstatusDic.Add("18", "tina_sId_477");//Sensor fault");
	        sstatusDic.Add("19", "tina_sId_478");//Sensor temperature");
	        sstatusDic.Add("20", "tina_sId_479");//S Sensor trimm");
	        sstatusDic.Add("21", "tina_sId_480");//Electronics temperature");
	        sstatusDic.Add("22", "tina_sId_481");//Sensor");

            // As with "08", key "23" depends on the bus type. For non-ff buses it reuses the text
            // key of entry "01".
            if(zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                sstatusDic.Add("23", "tina_sId_120515_140509");//Measuring cell buffer exceeding sensor limits
            else
                sstatusDic.Add("23", "tina_sId_474");//Configuration error

	        sstatusDic.Add("24", "tina_sId_482");//Sensor");
	        sstatusDic.Add("25", "tina_sId_483");//Supply voltage too low");
	        sstatusDic.Add("26", "tina_sId_500");//Sensor drift");

	        sstatusDic.Add("28", "tina_sId_501");//Communication error");
	        sstatusDic.Add("29", "tina_sId_502");//Injun electronics faulty");
	        sstatusDic.Add("30", "tina_sId_498");//Drift");
            //Maintenance required

	        sstatusDic.Add("32", "5");//Good");
	        sstatusDic.Add("33", "tina_sId_484");//Quick setup mode");
	        sstatusDic.Add("34", "tina_sId_485");//Test mode");
	        sstatusDic.Add("35", "tina_sId_486");//Simulation");
	        sstatusDic.Add("36", "tina_sId_487");//Switching rate too high");
	        sstatusDic.Add("37", "tina_sId_488");//Gain too high");
	        sstatusDic.Add("38", "tina_sId_488");//Gain too high");
            //Function Check

	        sstatusDic.Add("40", "tina_sId_489");//Level valid (Good)
	        sstatusDic.Add("41", "tina_sId_490");//Level valid but hinderd by disturbance signal");
	        sstatusDic.Add("42", "tina_sId_500");//New reflection profile recognised");
            //Out of specification
	        sstatusDic.Add("47", "tina_sId_503");//Value better than the tracking or resolutions limit");

            //Maintenance Alarm
	        sstatusDic.Add("48", "5");//Good");
	        sstatusDic.Add("49", "tina_sId_491");//T1 temperature too high");
	        sstatusDic.Add("50", "tina_sId_492");//T1 temperature too low");
	        sstatusDic.Add("51", "tina_sId_493");//Process temperature too high");
	        sstatusDic.Add("52", "tina_sId_120515_144455");//Process temperature too low");
	        sstatusDic.Add("53", "tina_sId_494");//Electronics Temperature too high");
	        sstatusDic.Add("54", "tina_sId_495");//Electronics temperature too low");
	        sstatusDic.Add("55", "tina_sId_120515_144523");//Max. primary side heating duration exceeded");



            //Process related
	        sstatusDic.Add("56", "tina_sId_489");//Level ok but secondary temperatur fault");

            // Codes missing from the table (11 to 14, 27, 31, 39, 43 to 46 and 57 to 63) are
            // returned as the bare two-digit number. For example, 0x2C gives the result "11".
            if (sstatusDic.ContainsKey(sstatus))
            {
                txt = arg.Dictionary.Text(sstatusDic[sstatus]);
            }
            else
            {
                txt = sstatus;
            }

           
            return txt;
        }
        [DtmFunction("Geräte mit Leuchtring: Farbliste für den Leuchtring(Schaltausgang 1/Medium 1)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList SignalingColorList(DtmMethodArgument arg)
        {
            // Items are added in a fixed display order that is not sorted by value, and Size is
            // set to "1" before any item is added.
            SelectionList list = new SelectionList();
            list.Size = "1";
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("paul_vdsID_488")));
            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("paul_vdsID_485")));
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("paul_vdsID_486")));
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("paul_vdsID_487")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("KernT_sId_180515_104207")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("KernT_sId_180515_104342")));
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("KernT_sId_180515_110112")));
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("KernT_sId_180515_101255")));
            // This is the only list in this file that is not returned directly: it is passed
            // through FilterVisibleItems with the argument's GenerateMaxEnumList flag.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Liste anzeigen mit den Einträgen 'Ja'u. 'Nein'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList YesNoList(DtmMethodArgument arg)
        {
            // Stores the values 0 and 1. YesNoListRB uses the same two dictionary keys but the
            // values 1 and 2, so a value stored through one list does not carry the same meaning
            // in the other.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));

            return list;
        }


        [DtmFunction("Liste anzeigen mit den Einträgen 'Ja'u. 'Nein' für RadioButton")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList YesNoListRB(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // The label keyed "2" has value 0 in YesNoList but value 2 here, while the label keyed
            // "1" keeps value 1 in both lists.
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2")));

            return list;
        }

        [DtmFunction("Liste anzeigen mit den Einträgen 'EIN'u. 'AUS'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList OnOffList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // OnOffList and EinAus build identical lists, so a value stored through one shows the
            // same label through the other.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));

            return list;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EinAus(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Same content as OnOffList, but built separately, so a change to one has to be copied
            // to the other to keep them equal.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));

            return list;
        }



        [DtmFunction("Schaltausgang: Offen/Geschlossen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList OpenClosedList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7337")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7338")));

            return list;
        }


        [DtmFunction("Liste anzeigen mit den Einträgen 'Low'u. 'High'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList LowHighList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // HighLowList swaps these two labels, so value 0 here shares a text with value 1
            // there.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mark_sId_183")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mark_sId_182")));

            return list;
        }




        [DtmFunction("Liste anzeigen mit den Einträgen 'Low' u. 'High'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
		public SelectionList LowHigh100List(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			// Uses the same labels as LowHighList, but the second item's value is 100 rather than
			// 1.
			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mark_sId_183")));
			list.Items.Add(new SelctionListItem("100", arg.Dictionary.Text("mark_sId_182")));

			return list;
		}


        [DtmFunction("Liste anzeigen mit den Einträgen 'Low'u. 'High'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList HighLowList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Reverse of LowHighList: value 0 here takes the label that LowHighList gives to value
            // 1.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mark_sId_182")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mark_sId_183")));

            return list;
        }


        [DtmFunction("Liste mit dem Verbindungsstatus anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ConnectionStateList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1202")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("8021")));

            return list;
        }

        [DtmFunction("Liste anzeigen mit den Einträgen 'Unbedeckt'u. 'Bedeckt'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList UncoveredCoveredList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("Tina_sId_160504_140722")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Tina_sId_160504_140715")));

            return list;
        }

        [DtmFunction("Auswahlliste für Zugriffschutz")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList PasswordActivationList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Uses the integer overload of the SelctionListItem constructor, whereas most lists in
            // this file pass the value as a string.
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("Tina_sId_150519_133607")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Tina_sId_150519_133625")));

            return list;
        }

        [DtmFunction("Auswahlliste für Zugriffschutz PSK")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EncodeActivationList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("Tina_sId_150519_133546")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Tina_sId_150519_133520")));

			return list;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList StartStop(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mark_sId_455")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mark_sId_454")));

            return list;
        }


        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ActivationList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Lists "1" before "0". ActivatedDeactivatedList maps the same values to the same two
            // keys, but in ascending order.
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("5253")));
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041")));

            return list;
        }

        [DtmFunction("Modus der Autorisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList AuthorizationModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Value 0 shares its text key with the 0 entries of ActivationList and
            // ActivatedDeactivatedList.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Tina_sId_170127_110509")));

            return list;
        }



        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList Linearisierung(DtmMethodArgument arg)
        {

            // The values are not contiguous (0, 1, 2, 5, 6, 8, 128), so code that reads the
            // selection must use the item value, not the item's position.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3004")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1039")));
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("11072")));
            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("11062")));
            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3014")));
            list.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3007")));

            return list;
        }



        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList()]
		[DDExportablePlattformType(DDExportablePlattformType.Types.PDM)]
        public virtual SelectionList DensityUnitList(DtmMethodArgument arg)
        {
            // The two unit codes go through CheckSiLimited, and its returned array replaces the
            // input and sets the item count. Each remaining code becomes an item whose value is
            // the code in decimal text and whose label comes from UnitList.Unit.
            SelectionList list = new SelectionList();
            int[] intarray = new int[] { 96, 94};

            intarray = CheckSiLimited(intarray, arg);
            for (int i = 0; i < intarray.Length; i++)
            {
                // A new UnitList(2) is built for every item and, unlike in SkalierungsMehListe,
                // without the device type id.
                UnitList mylist = new UnitList(2);
                list.Items.Add(new SelctionListItem(intarray[i].ToString(), mylist.Unit(intarray[i])));
            }

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList TimeFormatList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Both labels use dictionary key "6434" and differ only in the "24 " or "12 " prefix;
            // value 0 is the 24 form.
            list.Items.Add(new SelctionListItem(0, "24 " + arg.Dictionary.Text("6434")));
            list.Items.Add(new SelctionListItem(1, "12 " + arg.Dictionary.Text("6434")));
            return list;
        }


        [DtmFunction("Liste anzeigen mit den Einträgen 'Aktiviert'u. 'Deaktiviert'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ActivatedDeactivatedList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("30041")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("5253")));

            return list;
        }

        [DtmFunction("Display: Anzeigeformat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList DisplayFormatList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Value 255 comes first. Each remaining value equals the number of digits after the
            // point in its pattern, so "0" is "######" and "4" is "#.####"; every pattern is six
            // characters wide.
            list.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("1543"))); //führende Nullen unterdrücken

            list.Items.Add(new SelctionListItem("0", "######"));
            list.Items.Add(new SelctionListItem("1", "####.#"));
            list.Items.Add(new SelctionListItem("2", "###.##"));
            list.Items.Add(new SelctionListItem("3", "##.###"));
            list.Items.Add(new SelctionListItem("4", "#.####"));

            return list;

        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public virtual SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // The values 0 to 5 are the same numbers that SkalierungsMehListe switches on in its
            // first six cases.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("77"))); //%
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2611"))); //Distanz
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("2610"))); //Fuellhoehe
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("78"))); //Gewicht
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("10144"))); //Temperatur
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("57"))); //Volumen

            return list;
        }


        /// <summary>
        /// ScalingUnitGroupSel=Skalierungsgruppe
        /// </summary>
        [DtmFunction("")]
		[UsedVariables("ScalingUnitGroupSel,FbScalingUnitGroupSel")]
		[UsedFunctions("SkalierungsMehListe")]
        public SelectionList SkalierungMasseinheit(DtmMethodArgument arg)
        {
                // Stays 0 when the plain variable exists but GetVariable returns null, which
                // selects case 0 in SkalierungsMehListe.
                int ScalingUnitGroupSel = 0;

                // A positive BlockNo reads FbScalingUnitGroupSel from the "FB" block with that
                // number; otherwise the device-level ScalingUnitGroupSel is used.
                if (arg.BlockNo > 0)
                {
                    Variables.InstanceVariable variablebyte = arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo);
                    ScalingUnitGroupSel = variablebyte.ValueInt;
                }
                else
                {
                    if (!arg.Variables.Exists("ScalingUnitGroupSel"))
                    {
                        // Null is returned when the device has no ScalingUnitGroupSel, so callers
                        // have to handle a missing list.
                        return null;
                    }
                    Variables.InstanceVariable variablebyte = arg.Variables.GetVariable("ScalingUnitGroupSel");
                    if (variablebyte != null)
                        ScalingUnitGroupSel = variablebyte.ValueInt;
                }
                // Mode "scaled" is not "flow", so barDif devices get the long lists for groups 1,
                // 2 and 4, while groups 8 and 9 yield the one-element fallback.
                return SkalierungsMehListe(arg, ScalingUnitGroupSel, "scaled");
        }

        [DtmFunction("")]
        [UsedVariables("ScalingUnitSel,FbScalingUnitSel")]
        [UsedFunctions("SkalierungMasseinheit,ChangeSkalUnit")]
        public virtual void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // The group variable must already hold its new value, because the unit list is rebuilt
            // from it. The first item of that list becomes the selected unit, which relies on the
            // list being non-null and holding at least one item.
            SelectionList lst = this.SkalierungMasseinheit(arg);
            
            
            if (arg.BlockNo > 0)
            {
                // The value and SetOfflineChanged both go to the same block-scoped variable. The
                // BlockNo test mirrors the one in SkalierungMasseinheit, so the group and the unit
                // are read and written at the same scope.
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = lst.Items[0].NumValue;
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            }
            else
            {
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = lst.Items[0].NumValue;
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        public virtual SelectionList SkalierungsMehListe(DtmMethodArgument arg, int messgroesse, String mode)
        {
            SelectionList list = new SelectionList();
            // Starts as a one-element array holding 0. Every path that assigns nothing keeps this
            // single code 0: barDif in flow mode for groups 1, 2 and 4, and groups 8 and 9 outside
            // flow mode.
            int[] intarray = new int[1];

            // The device type id is decoded once, and only its MeasType is read, only for groups
            // 1, 2 and 4.
            ZalvarenSubDeviceId zalvarenProductType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch(messgroesse)
            {
                case 0: //%
                    intarray = new int[] { 0x00fb};//% //nicht 100% korrekt stand in der Tabelle  %Füll.
                    break;

                case 1: //Messgroesse Distanz
                    switch(zalvarenProductType.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            if (mode != "flow")
                            {
                                //m
                                //dm
                                //cm
                                //mm
                                //Yd (Yards)
                                //in
                                //ft
                                intarray = new int[] { 0x003d, 0x003E, 0x003F, 0x003C, 0x0040, 0x0041, 0x007d };
                            }
                            break;
                        // Non-barDif devices get the first three codes of the barDif distance
                        // list, whatever the mode.
                        default:
                            //m
                            //dm
                            //cm
                            intarray = new int[] { 0x003d, 0x003E, 0x003F };
                            break;
                    }
                    break;

                case 2: //Messgroesse Fuellhoehe
                    switch(zalvarenProductType.MeasType)
                    {
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif:

                            if (mode != "flow")
                            {
                                intarray = new int[] { 0x0029, 0x00EC, 0x002B, 0x0071, 0x0028, 0x0070, 0x002E, 0x002A, 0x006F, 0x007C, 0x006E };
                            }
                            break;
                        default:
                            // The non-barDif level list is the first six codes of the eleven-code
                            // barDif list, whatever the mode.
                            intarray = new int[] { 0x0029, 0x00EC, 0x002B, 0x0071, 0x0028, 0x0070 };
                            break;
                    }
                    break;

                case 3: //Messgroesse Gewicht
                    //g
                    //Kg
                    //lb
                    //t
                    //Oz
                    intarray = new int[] { 0x0031,0x0030,0x002D,0x002F,0x002C }; 
                    break;

                // For barDif outside flow mode all fifteen codes are offered, and barDif in flow
                // mode keeps the fallback. Other devices get the first twelve of those codes, in
                // the same order.
                case 4: //Messgroesse Temperatur
                    //°F
                    //°C
                    //K
                    //°R

                    if(zalvarenProductType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif)
                    {
                        if (mode != "flow")
                        {
                            intarray = new int[] { 0x0008, 0x0007, 0x000b, 0x000c, 0x00ed, 0x0006, 0x0004, 0x0005, 0x0001, 0x0003, 0x0002, 0x000d, 0x000e, 0x000a, 0x0009 };
                        }
                    }
                    else
                        intarray = new int[] { 0x0008, 0x0007, 0x000b, 0x000c, 0x00ed, 0x0006, 0x0004, 0x0005, 0x0001, 0x0003, 0x0002, 0x000d };
                    break;

                case 5: //Messgroesse Volumen
                    // These codes are written in decimal, unlike the hex lists of the other
                    // groups. Groups 3, 5, 6, 7 and 10 ignore both the mode and the device type.
                    intarray = new int[] { 24, 17, 138, 28, 131, 19, 80, 22, 16, 26, 15 };

                    break;

                case 6:
                    intarray = new int[] { 57 };
                    break;

                case 7: //Messgroesse Massenfluss
                    intarray = new int[] { 0x0020, 0x0021, 0x0023 };
                    break;

                case 8://Flow Volumen
                    // Groups 8 and 9 produce codes only in flow mode; in any other mode they keep
                    // the fallback code 0.
                    if (mode == "flow")
                    {
                        intarray = new int[] { 0x0046, 0x0047, 0x0048, 0x0049, 0x004A, 0x004B, 0x004c, 0x0050, 0x0051, 0x0052, 0x0053, 0x0054, 0x0055, 0x0056, 0x0057, 0x0058, 0x004D, 0x004E, 0x004F };
                    }
                    break;

                case 9://Flow Fluss Gewichtsbetrachtung
                    if (mode == "flow")
                    {
                        intarray = new int[] { 0x0018, 0x0011, 0x008a, 0x0019, 0x001c, 0x0083, 0x0013, 0x001d, 0x0016, 0x0010, 0x0088, 0x00eb, 0x0017, 0x001a, 0x000f, 0x0082, 0x001b, 0x0084, 0x0085, 0x0086, 0x0087, 0x0089, 0x0012, 0x001e, 0x001f };
                    }
                    break;

                case 10://Flow Geschwindigkeit
                    intarray = new int[] { 0x005c, 0x0060, 0x005b, 0x005f, 0x0061, 0x005e, 0x005d, 0x0062, 0x0063, 0x0065, 0x0067, 0x0066, 0x0069, 0x006a, 0x0068, 0x005a };
                    break;
                default:
                    // Any group outside 0 to 10, including negative values, ends with the single
                    // code 0.
                    intarray = new int[1];
                    break;
            }

            // CheckSiLimited runs on every result, including the fallback. Its returned array
            // replaces intarray and fixes how many items the list gets.
            intarray = CheckSiLimited(intarray, arg);

           
            // One UnitList, created with the device type id, labels all items. Each item value is
            // its code in decimal text, so 0x003d becomes "61", and items keep the order of the
            // array.
            UnitList mylist = new UnitList(2, arg.Context.DeviceTypeId);
 
            for (int i = 0; i < intarray.Length; i++)
            {
                list.Items.Add(new SelctionListItem(intarray[i].ToString(), mylist.Unit(intarray[i])));
            }

            return list;
        }
        

    }
}
