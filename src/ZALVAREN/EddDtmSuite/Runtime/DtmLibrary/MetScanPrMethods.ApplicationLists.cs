/*
 * Builds the choice lists and SMS provider lookups used by the device configuration pages. Each
 * public method reads device variables through arg.Variables, picks item values and texts, and
 * returns a SelectionList of value/text pairs; the SMS change and lookup methods write variables
 * back instead. Texts come from arg.Dictionary by key, and unit labels come from a UnitList
 * created on each call. The three SMS provider methods share loadSmsProviderDoc, which reads
 * xml/provider.xml below the DTM path and numbers its entries, so that SmsProviderSel (an id) and
 * SmsNumber (a call number) can be mapped onto each other. The application lists branch first on
 * the EbValueSel of the input block named by FbSourceBlock, then on FbSensorType, and the unit
 * list branches on FbType and the sensor type.
 */
#region [using directives]
using System.Collections.Generic;

using System.IO;
using System.Web.Caching;
using System.Xml;

using Newtonsoft.Json;

#endregion [using directives]

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    #region [Class]

    /// <summary>
    /// Class for DtmMethods
    /// </summary>
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        #region [Methodes]
        // Start: MET 311,323,345(RS485) / MET 301(Siemens) -----------------
        // ermittelt die Parity:
        [DtmFunction("Rs232Parity")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList Rs232ParityList(DtmMethodArgument arg)
        {
            // Items appear in insertion order, so the list starts with code 2 and ends with code
            // 0; each text is looked up in the dictionary by key.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("31011"))); // gerade
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("31012"))); // ungerade
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6178")));  // nein

            return list;
        }

        // ermittelt die Stoppbits
        [DtmFunction("Rs232StoppBits")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual SelectionList Rs232StoppBitsList(DtmMethodArgument arg)
        {
            // Codes 0 to 2 map, in order, to the shown stop-bit counts; the method is virtual, so
            // a derived class can offer another set.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(0, "1"));
            list.Items.Add(new SelctionListItem(1, "1.5"));
            list.Items.Add(new SelctionListItem(2, "2"));

            return list;
        }

        // ermittelt die Datenbits
        [DtmFunction("Rs232DataBits")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList Rs232DataBitsList(DtmMethodArgument arg)
        {
            // Only two data-bit choices are offered, and their codes start at 2, so code 2 is
            // shown as 7 and code 3 as 8.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(2, "7"));
            list.Items.Add(new SelctionListItem(3, "8"));

            return list;
        }

        // ermittelt die Modemart:
        [DtmFunction("SMS Modem")]
        [UsedVariables("SmsModem")]
        [UsedFunctions()]
        public SelectionList SmsModemList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Modem codes 1 and 2 are always offered; code 0 is appended last, and only under the
            // condition below.
            list.Items.Add(new SelctionListItem(1, "Phoenix Contact PSI Data/Fax"));
            list.Items.Add(new SelctionListItem(2, "Siemens-GSM / Insys-GPRS"));
            // The "not present" choice is only offered when no modem is set yet, or to users with
            // at least service rights. A lower user who already has a modem configured therefore
            // cannot remove it again.
            if (arg.Variables.GetVariable("SmsModem").ValueInt == 0 || arg.Context.DtmUser >= DtmContext.DtmUsers.ServiceEbene1)
            {
                list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6359"))); // nicht vorhanden
            }

            return list;
        }

        // ermittelt die Providerauswahl:
        // einlesen der XML-Datei "xml/provider.xml" und die in Abhängigkeit der
        // Modemart die Providerdaten ins angezeigte DDL-Menü einfügen
        [DtmFunction("SMS Provider")]
        [UsedVariables("SmsModem")]
        [UsedFunctions()]
        public SelectionList SmsProviderList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // The provider file is loaded and renumbered on every call; on a load failure the
            // error has already been reported, so an empty list is returned.
            XmlDocument document = loadSmsProviderDoc(arg);
            if (document == null)
                return list;   // bei Error 

            // Auswahl des Providernetzwerks
            string modemNr = arg.Variables.GetVariable("SmsModem").ValueStr;
            // The XPath is built from the SmsModem value string, so modem 2 selects the children
            // of element modem02. Each child becomes one item, and its value is the id that
            // loadSmsProviderDoc assigned in memory, not one stored in the file.
            foreach (XmlNode node in document.SelectNodes("sms_provider_list/modem0" + modemNr + "/*"))
            {
                string szText = node.Attributes.GetNamedItem("name").Value;
                list.Items.Add(new SelctionListItem(node.Attributes.GetNamedItem("id").Value, szText));
            }
            // Value 10000 is the not-present entry; GetSmsProvider writes the same 10000 when no
            // provider matches a number, so the two values must stay equal.
            list.Items.Add(new SelctionListItem(10000, arg.Dictionary.Text("6359"))); // nicht vorhanden

            return list;
        }

        // wert der SmsProvider rufnummer ins Variable
        [DtmFunction("SMS Provider")]
        [UsedVariables("SmsModem,SmsProviderSel")]
        [UsedFunctions()]
        public void ChangeSmsProvider(DtmMethodArgument arg)
        {
            // The stored selection is a running id, so it only points at the same provider while
            // the order of entries in the file is unchanged.
            string integer = arg.Variables.GetVariable("SmsProviderSel").ValueStr;
            XmlDocument document = loadSmsProviderDoc(arg);
            if (document == null)
                return;   // bei Error 

            // The search runs under every modem element, because ids are numbered across the whole
            // file. A selection of 10000, or any id with no provider element, matches nothing and
            // takes the else branch.
            XmlElement element = document.SelectSingleNode("sms_provider_list/*/provider[@id=\"" + integer + "\"]") as XmlElement;
            if (element != null)
            {
                // Both branches write SmsNumber and then call SetOfflineChanged on it; without a
                // match the number is set to an empty string.
                arg.Variables.GetVariable("SmsNumber").ValueStr = element.GetAttribute("nr");
                arg.Variables.GetVariable("SmsNumber").SetOfflineChanged();
            }
            else
            {
                arg.Variables.GetVariable("SmsNumber").ValueStr = "";
                arg.Variables.GetVariable("SmsNumber").SetOfflineChanged();
            }
        }

        // provider ermitteln zur rufnummer
        [DtmFunction("SMS Provider zur Rufnummer suchen")]
        [UsedVariables("SmsProviderSel")]
        [UsedFunctions()]
        public void GetSmsProvider(DtmMethodArgument arg)
        {
            // This is the reverse of ChangeSmsProvider: it finds the provider whose nr attribute
            // equals the stored number as an exact string and selects its running id. If several
            // providers share a number, SelectSingleNode returns the first in document order.
            string smsNumber = arg.Variables.GetVariable("SmsNumber").ValueStr;
            XmlDocument document = loadSmsProviderDoc(arg);
            if (document == null)
                return;   // bei Error 

            XmlElement element = document.SelectSingleNode("sms_provider_list/*/provider[@nr=\"" + smsNumber + "\"]") as XmlElement;
            if (element != null)
            {
                string id = element.GetAttribute("id");
                arg.Variables.GetVariable("SmsProviderSel").ValueStr = id;
            }
            else
            {
                // An unknown number selects 10000, the same value SmsProviderList appends as its
                // not-present entry, so that entry is shown.
                arg.Variables.GetVariable("SmsProviderSel").ValueStr = "10000";
            }
        }

        // Lade die Providerliste
        private XmlDocument loadSmsProviderDoc(DtmMethodArgument arg)
        {
            // einlesen der XML-Datei "xml/provider.xml"
            XmlDocument document = new XmlDocument();
            // With a null resolver, Load does not fetch external resources such as a referenced
            // DTD.
            document.XmlResolver = null;
            // The counter runs across all modem groups. For example, two groups with 3 and 2
            // entries get ids 0 to 2 and 3 to 4.
            int id = 0;
            try
            {
                // Any exception from Load, such as a missing file or malformed XML, is reported
                // through OnError with the full path and turns into null, which every caller
                // checks for.
                document.Load(Path.Combine(arg.Context.DtmPath, Path.Combine("xml", "provider.xml")));
            }
            catch
            {
                arg.Context.OnError("File not found:" + Path.Combine(arg.Context.DtmPath, Path.Combine("xml", "provider.xml")));
                return null;
            }

            // The ids are only set on the in-memory document and are never saved, so each load
            // numbers the entries again in document order.
            foreach (XmlNode element in document.SelectNodes("sms_provider_list/*/*"))
            {
                (element as XmlElement).SetAttribute("id", id.ToString());
                id++;
            }

            return document;
        }

        // End: MET 311,323,345(RS485) / MET 301(Siemens) ----------------------

        // Auswahlliste für die Anwendungen der Messung
        [DtmFunction("Anwendungsliste für die Seite Messaufgaben im Assistenten(MET624 u. MET 391")]
        [UsedVariables("FbSourceBlock,EbValueSel,FbSensorType")]
        [UsedFunctions()]
        public virtual SelectionList FbApplicationList(DtmMethodArgument arg)
        {
            // The FB block's FbSourceBlock names the input block, and that EB block's EbValueSel
            // selects the branch. int.Parse throws if either value string is not an integer.
            SelectionList list = new SelectionList();

            int eb = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
            int value = int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", eb).ValueStr);
            // A sensor value that matches none of the cases below leaves the list empty.
            switch ((BlockDefEB.SensorValues)value)
            {
                case BlockDefEB.SensorValues.Phys:
                case BlockDefEB.SensorValues.DistLevelFlex67: // physikalisch
                    // For physical values the FB sensor type picks the entries. Item 0 is offered
                    // for every sensor type; items 1 and 2 only for some.
                    switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex: // Anwendungsliste für SONAR/RADAR/FLEX
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
                            break;
                        // An interface sensor offers only item 0.
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            break;
                        // Pressure and current sensors are the only types that add item 2.
                        case BlockDefFB.SensorTypes.Bar: // Anwendungsliste für Druck
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
                            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor1_sId_799")));
                            break;
                        case BlockDefFB.SensorTypes.Cap: // Anwendungsliste für Kapazitiv
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
                            break;
                        case BlockDefFB.SensorTypes.Current: // Anwendungsliste für Strom
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
                            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("editor1_sId_799")));
                            break;
                        default:
                            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                            break;
                    }
                    break;

                // The four calculated channels offer items 0 and 1, whatever the sensor type.
                case BlockDefEB.SensorValues.Primary:
                case BlockDefEB.SensorValues.Secondary:
                case BlockDefEB.SensorValues.Third:
                case BlockDefEB.SensorValues.Forth: // Mengenumformung
                    list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6188")));
                    list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10123")));
                    break;

                // Temperature offers only item 3, so this list contains no item 0.
                case BlockDefEB.SensorValues.Temp: // Temperatur
                    list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("19")));
                    break;
            }

            return list;
        }

        // Auswahlliste zur Messgrössenanwendung abhängig von Typ und Anwendung (z.B. Füllstand)
        [DtmFunction("Messgrößenliste für die Seite Messaufgaben im Assistenten(MET624 u. MET 391")]
        [UsedVariables("FbApplication")]
        [UsedFunctions()]
        public virtual SelectionList FbApplicationTypeList(DtmMethodArgument arg, int application)
        {
            // Item values are FbApplications codes; some branches pass them as strings and others
            // as ints. The application argument picks the block of entries, and only the Level
            // case reads further variables.
            SelectionList list = new SelectionList();

            // An application value that matches none of the cases returns an empty list.
            switch (application)
            {
                case (int)BlockDefFB.FbApplications.Level: // Liste für Füllstand
                    // This is the same source-block lookup as in FbApplicationList: FbSourceBlock
                    // of this FB, then EbValueSel of that EB.
                    int eb = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);
                    int value = int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", eb).ValueStr);
                    switch ((BlockDefEB.SensorValues)value)
                    {
                        case BlockDefEB.SensorValues.Phys:
                        case BlockDefEB.SensorValues.DistLevelFlex67: // Physikalisch
                            switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
                            {
                                case BlockDefFB.SensorTypes.Son:
                                case BlockDefFB.SensorTypes.Puls:
                                case BlockDefFB.SensorTypes.Flex: // Messgrössenliste für SONAR/RADAR/FLEX
                                    list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));
                                    break;
                                case BlockDefFB.SensorTypes.InterfaceFlex: // Messgrössenliste für SONAR FLEX
                                    // The source block is read again as an int. When its
                                    // EbValueSel is 0, the interface entry is added only if
                                    // InterfaceMeasurementAllowed returns true, and otherwise the
                                    // list stays empty; any other value offers Level instead.
                                    int blockNo = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
                                    if (
                                        arg.Variables.GetVariable("EbValueSel", "EB", blockNo).ValueInt == 0
                                    )
                                    {
                                        if (InterfaceMeasurementAllowed(arg)) list.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Interface, arg.Dictionary.Text("3517")));
                                    }
                                    else
                                        list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); // Interface und Flex
                                    break;
                                case BlockDefFB.SensorTypes.Bar: // Messgrössenliste für Druck
                                    // ApplicationSel is read without a block number. A value of 2
                                    // restricts a pressure sensor to the Pressure entry; any other
                                    // value offers Level, then Pressure.
                                    if (arg.Variables.GetVariable("ApplicationSel").ValueInt == 2)
                                        list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));
                                    else
                                    {
                                        list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));
                                        list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));
                                    }
                                    break;
                                case BlockDefFB.SensorTypes.Cap: // Messgrössenliste für Kapazitiv
                                    list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));
                                    break;
                                case BlockDefFB.SensorTypes.Current: // Messgrössenliste für Strom
                                    // Generic is added first only when ApprovalWhg reads exactly
                                    // "0"; Level and Pressure are always offered for current
                                    // sensors.
                                    if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0")
                                        list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072")));
                                    list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));
                                    list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));
                                    break;
                                default:
                                    // Unknown sensor types get a single Undefined entry rather
                                    // than an empty list.
                                    list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Undefined).ToString(), arg.Dictionary.Text("4709")));
                                    break;
                            }
                            break;
                        case BlockDefEB.SensorValues.Primary:
                        case BlockDefEB.SensorValues.Secondary:
                        case BlockDefEB.SensorValues.Third:
                        case BlockDefEB.SensorValues.Forth: // Mengenumformung berechnet aus den Sensorwerten
                            // Calculated channels offer the Generic entry here.
                            if (application == (int)BlockDefFB.FbApplications.Level) list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072")));
                            if (application == (int)BlockDefFB.FbApplications.Flow)
                            {
                                if (FlowMeasurementAllowed(arg)) list.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Flow, arg.Dictionary.Text("57"))); else list.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072")));
                            }
                            break;
                    }
                    break;
                // Temperature yields a single entry, with the code passed as an int.
                case (int)BlockDefFB.FbApplications.Temperature: // Liste für Temperatur
                    list.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Temperature, arg.Dictionary.Text("19")));
                    break;
                // Flow returns an empty list when FlowMeasurementAllowed returns false.
                case (int)BlockDefFB.FbApplications.Flow: // Liste für Durchfluß
                    if (FlowMeasurementAllowed(arg)) list.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Flow, arg.Dictionary.Text("57")));
                    break;
                // An interface application is offered the Level entry as its measured quantity.
                case (int)BlockDefFB.FbApplications.Interface: // Liste für Trennschicht
                    list.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Level, arg.Dictionary.Text("4331")));
                    break;
            }

            return list;
        }

        // Liste mit möglichen Unit-Codes für einen FB-Typ + SensorTyp
        // Seite: Messaufgabe
        [DtmFunction("Unit-Codes für FB-Typ+SensorTyp für Assistent: Seite Messaufgabe")]
        [UsedVariables("FbType,FbSensorType")]
        [UsedFunctions()]
        public SelectionList FbApplicationUnitListPhys(DtmMethodArgument arg, int application, int openChannelType)
        {
            // This single code is the result whenever nothing below replaces it: for an FbType
            // outside the five handled applications, or for a sensor type that an inner switch has
            // no case for.
            int[] unit = { 251 };
            // Ermitteln, welcher FB-Typ
            int fbType = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt;
            // Ermitteln, welcher Sensor-Typ
            int sensorType = arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt;

            // FbType is cast to FbApplications, so its values are read as application codes; each
            // handled application then branches on the sensor type, which is read from block 1.
            switch ((BlockDefFB.FbApplications)fbType)
            {
                case BlockDefFB.FbApplications.Level:
                case BlockDefFB.FbApplications.Interface:  // Füllstand und Trennschicht
                    switch ((BlockDefFB.SensorTypes)sensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unit = new int[] { 45, 44 };
                            break;
                        case BlockDefFB.SensorTypes.Bar:
                            // For pressure sensors the application argument narrows the choice: 2
                            // gives four codes, and any other value gives the fourteen-code list.
                            switch (application)
                            {
                                case 2: unit = new int[] { 49, 48, 45, 44 }; break;
                                default: unit = new int[] { 49, 48, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; break;
                            }
                            break;
                        case BlockDefFB.SensorTypes.Cap:         // Kapazitiv
                            unit = new int[] { 153 };
                            break;
                        case BlockDefFB.SensorTypes.Undefined:   // undefiniert
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unit = new int[] { 45, 44 };
                            break;
                        case BlockDefFB.SensorTypes.Current:     // Strommessung
                            unit = new int[] { 39 };
                            break;
                    }
                    break;
                case BlockDefFB.FbApplications.Generic:          // Menge
                    switch ((BlockDefFB.SensorTypes)sensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:   // undefiniert
                        case BlockDefFB.SensorTypes.Bar:         // Bar
                        case BlockDefFB.SensorTypes.Dif:         // true Differenzdruck
                        case BlockDefFB.SensorTypes.Son:         //  Sonden
                        case BlockDefFB.SensorTypes.Puls:        // Puls
                        case BlockDefFB.SensorTypes.Flex:        // Flex
                        case BlockDefFB.SensorTypes.Cap:         // Kapazitiv
                        case BlockDefFB.SensorTypes.HART:        // HART
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            // Generic accepts the widest set for every sensor type except current,
                            // which gets the single code used for all current sensors.
                            unit = new int[] { 49, 48, 45, 47, 44,
                                                      8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2,
                                                      13, 41, 236, 43,113,40,112, 61,62,63, 24, 17, 138, 28, 131, 19,
                                        73, 74,75, 80,81, 82,
                                                      22, 16,136, 26, 15, 130,
                                                      39,106, 57, 251, 153, 32,33, 35 };
                            break;
                        case BlockDefFB.SensorTypes.Current:     // Strommessung
                            unit = new int[] { 39 };
                            break;
                    }
                    break;
                case BlockDefFB.FbApplications.Pressure:         // Druck
                    switch ((BlockDefFB.SensorTypes)sensorType)
                    {
                        case BlockDefFB.SensorTypes.Undefined:   // undefiniert
                        case BlockDefFB.SensorTypes.Bar:         // bar
                        case BlockDefFB.SensorTypes.Dif:         // true Differenzdruck
                        case BlockDefFB.SensorTypes.HART:        // HART
                            unit = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                            break;
                        case BlockDefFB.SensorTypes.Current:     // Strommessung
                            unit = new int[] { 39 };
                            break;
                    }
                    break;
                case BlockDefFB.FbApplications.Flow:             // Durchfluß
                    switch ((BlockDefFB.SensorTypes)sensorType)
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex:
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            unit = new int[] { 45, 44 };
                            break;
                        case BlockDefFB.SensorTypes.Bar:
                            switch (application)
                            {
                                // For a pressure sensor, application 1 gives two codes when
                                // openChannelType is 9 and five otherwise. Application 2 always
                                // gives the same five, and any other value appends ten more after
                                // them.
                                case 1:
                                    if (openChannelType == 9)
                                        unit = new int[] { 45, 44 };
                                    else
                                        unit = new int[] { 49, 48, 45, 47, 44 };
                                    break;
                                case 2: // Gerinne
                                    unit = new int[] { 49, 48, 45, 47, 44 };
                                    break;
                                default: // Füllstand
                                    unit = new int[] { 49, 48, 45, 47, 44,
                                                      8, 7, 11, 12, 237, 6, 4, 5, 1, 2 };
                                    break;
                            }
                            break;
                        case BlockDefFB.SensorTypes.Cap:         // Kapazitiv
                            unit = new int[] { 153 };
                            break;
                        case BlockDefFB.SensorTypes.Undefined:   // undefiniert
                        case BlockDefFB.SensorTypes.Dif:
                        case BlockDefFB.SensorTypes.HART:
                            unit = new int[] {  8,7, 11, 12, 237, 6, 4, 5, 1, 2,
                                                49, 48, 45, 44 };
                            break;
                        case BlockDefFB.SensorTypes.Current:     // Strommessung
                            unit = new int[] { 39 };
                            break;
                    }
                    break;
                case BlockDefFB.FbApplications.Temperature:      // Temperatur
                    switch ((BlockDefFB.SensorTypes)sensorType)
                    {
                        case BlockDefFB.SensorTypes.Current:     // Strommessung
                            unit = new int[] { 39 };
                            break;
                        default:
                            // Every sensor type except current gets the same three codes.
                            unit = new int[] { 32, 33, 35 };
                            break;
                    }
                    break;
            }

            // The chosen codes pass through CheckSiLimited, and the list is built from the array
            // it returns, not from the one chosen above.
            unit = this.CheckSiLimited(unit, arg);

            SelectionList list = new SelectionList();
            // This UnitList is built without the device type id, unlike the three flow and well
            // unit lists below. Each item takes the code as a string for its value and
            // units.Unit(code) for its text, in array order.
            UnitList units = new UnitList(2);
            for (int i = 0; i < unit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(unit[i].ToString(), units.Unit(unit[i])));
            }
            return list;
        }

        // Liste mit möglichen Unit-Codes für einen Durchfluss
        // Seite: Formeleingabe
        [DtmFunction("Durchflusseinheit für Formeleingabe")]
        [UsedVariables()]
        [DDExportableUnitList()]
        [UsedFunctions()]
        public SelectionList FlowUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            int[] unit = { };
            // The empty initializer is replaced at once. The eighteen codes keep this order in the
            // list and are passed as int values.
            unit = new int[] { 24, 17, 138, 28, 131, 19, 80, 81, 82, 22, 16, 136, 26, 15, 130, 73, 74, 75 };
            UnitList units = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < unit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(unit[i], units.Unit(unit[i])));
            }
            return list;
        }


        // Liste mit möglichen Unit-Codes für einen Durchfluss
        // Seite: Gerinne
        [DtmFunction("Durchflusseinheit für Gerinne")]
        [UsedVariables()]
        [DDExportableUnitList()]
        [UsedFunctions()]
        public SelectionList VolumeFlowUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            int[] unit = { };
            // These are the FlowUnitList codes without 80 to 82 and 73 to 75, which leaves twelve
            // in the same relative order.
            unit = new int[] { 24, 17, 138, 28, 131, 19, 22, 16, 136, 26, 15, 130 };
            UnitList units = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < unit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(unit[i], units.Unit(unit[i])));
            }
            return list;
        }


        // Liste mit möglichen Unit-Codes für eine Brunnenmessung
        [DtmFunction("Einheit für Brunnenmessung")]
        [DDExportableUnitList()]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList AdjustWellUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            int[] unit = { };
            // Five codes, listed in this order, each labelled by the device-specific UnitList.
            unit = new int[] { 49, 48, 45, 47, 44 };
            UnitList units = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < unit.Length; i++)
            {
                list.Items.Add(new SelctionListItem(unit[i], units.Unit(unit[i])));
            }
            return list;
        }

        // Auswahlliste für das Verhalten des Ausgangs bei Störung
        // 0 bedeutet "nicht aktiv"
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg")]
        [UsedFunctions()]
        public virtual SelectionList AbFalseSignalModeList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // The method branches on the AbType of this output block. Item values are stored
            // modes, so one value can carry different texts: 0 shows as "0 mA" for types 10 and 3
            // but as a dictionary text for types 8, 1 and 13.
            switch (arg.Variables.GetVariable("AbType", "AB", arg.BlockNo).ValueInt)
            {
                case 10:
                    list.Items.Add(new SelctionListItem(0, "0 mA")); // 0 mA bei Störungen
                    break;
                case 8:
                    list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6081"))); // nicht aktiv
                    break;
                case 1:
                case 13:
                    list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("6081"))); // nicht aktiv
                    // When IsWhgAB returns true, the last-value choice is left out, so types 1 and
                    // 13 offer only value 0.
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    { // WHG
                        list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));  // letzter Wert
                    }
                    break;
                case 3:
                    // For type 3, when IsWhgAB returns true only the 22 mA entry remains;
                    // otherwise six choices come first and 22 mA is appended last.
                    if (!IsWhgAB(arg.BlockNo, arg.Variables))
                    {
                        list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));           // letzter Wert
                        list.Items.Add(new SelctionListItem(0, "0 mA"));          // 0 mA
                        list.Items.Add(new SelctionListItem(6, "<3.6 mA"));         // <3.6
                        list.Items.Add(new SelctionListItem(10, "4 mA"));          // 4 mA
                        list.Items.Add(new SelctionListItem(11, "20 mA"));           // 20 mA
                        list.Items.Add(new SelctionListItem(5, "20.5 mA"));           // >20.5
                    }
                    list.Items.Add(new SelctionListItem(1, "22 mA"));            // 22 mA
                    break;
                default:
                    // Any AbType not listed above offers only value 2.
                    list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3572")));           // letzter Wert
                    break;
            }

            return list;
        }

        // Liste für Ausgangsbetriebsart Strom
        [DtmFunction("")]
        [UsedVariables("AbApprovalWhg,FirmwareVersion")]
        [UsedFunctions("IsWhgAB,IsCompatibleVersion")]
        public virtual SelectionList AusgangsbetriebsartStrom(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Device type 160662 gets exactly entries 33 and 35 and skips the IsWhgAB and firmware
            // checks.
            if (arg.Context.DeviceTypeId == "160662")
            {
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059"))); // abs.Strommessung
                list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570"))); // direkte-Strommessung
            }
            else
            {
                list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059"))); // abs.Strommessung
                list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("EditorB_sId_180530_100523"))); // rel.Strommessung
                // When IsWhgAB returns true the list stops at 33 and 34. Otherwise 35 and 36
                // follow, and 12 and 13 are added only when IsCompatibleVersion returns true for
                // "C".
                if (!IsWhgAB(arg.BlockNo, arg.Variables))
                { // WHG
                    list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570"))); // direkte-Strommessung
                    list.Items.Add(new SelctionListItem("36", arg.Dictionary.Text("EditorB_sId_180530_100612")));
                    if (IsCompatibleVersion("C", arg.Variables))
                    {
                        list.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("6335"))); // Heartbeat
                        list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("6339"))); // Heartbeat + Alarm
                    }
                }
            }

            return list;
        }

        #endregion
    }

    #endregion [Class]
}
