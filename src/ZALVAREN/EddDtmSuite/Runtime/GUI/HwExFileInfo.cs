/*
 * Compares the identity data in a downloaded service file with the identity of the connected
 * device, and turns the result into rows for a check display. A Check method fills shared fields:
 * the file-side values (DeviceName, BusTypeNo, MeasType, ElVariant), the device-side texts
 * (devMeasType, devBusType, devElVariant) and the three flags BusOk, MeasTypeOk and ElVariantOk.
 * GetCheckItem only reads these fields, so it shows real results only after a check has run on the
 * same instance. CheckP2 reads the namespaced ServiceDTM format and compares it against a
 * ZalvarenSubDeviceId. The CheckP3 overloads read the ServiceDTM3 format through ReadP3 and
 * compare it against DeviceIdentData or a sub-id. hardwareExchangeMeasType turns a sub-id into the
 * measuring-type names used in the files, so both sides can be compared as strings.
 */
using System;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.CsrHwExchange;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
    {
    internal class hwExFileInfo
        {

        /// <summary>
        /// Supplies the localized row labels in GetCheckItem and the DIS80 variant texts.
        /// </summary>
        TextProvider dictionary;
        /// <summary>
        /// BusOk starts true in the constructor, so a check that finds no bus number to compare
        /// leaves the bus accepted.
        /// </summary>
        bool BusOk;
        bool MeasTypeOk;
        bool ElVariantOk;
        /// <summary>
        /// The "---" and 0 defaults are what GetCheckItem shows when a check found no value for a
        /// field.
        /// </summary>
        string DeviceName = "---";
        int BusTypeNo = 0;
        string MeasType = "---";
        int ElVariant = 0;
        string devName = "---";
        string devMeasType = "---";
        string devElVariant = "---";
        string devBusType = "---";


        /// <summary>
        /// devName is the device-side name shown in row 0. Only the bus flag starts as passed.
        /// </summary>
        public hwExFileInfo(TextProvider dictionary, string devName)
            {
            this.dictionary = dictionary;
            this.devName = devName;
            BusOk = true;
            MeasTypeOk = false;
            ElVariantOk = false;
            }

        /// <summary>
        /// Returns true only when bus, measuring type and electronics variant all match. Along the
        /// way it fills every field that GetCheckItem displays.
        /// </summary>
        public bool CheckP2(string downloadXml, string subId)
            {

            FdtXmlDocument doc = new FdtXmlDocument(downloadXml);

            // When there are several Device elements, the last one's messprinzip wins. This loop
            // must run before the parameter loop, which tests MeasType for DIS80.
            foreach (FdtXmlElement deviceElement in doc.SelectSingleElement("x:ServiceDTM").SelectElements("x:Devices/x:Device"))
                {
                MeasType = deviceElement.GetAttribute("messprinzip");
                }

            // Each parameter id is tested against every token. Later parameters overwrite earlier
            // matches, so the order of parameters in the file decides the final DeviceName and
            // BusTypeNo.
            foreach (FdtXmlElement paramElement in doc.SelectSingleElement("x:ServiceDTM").SelectElements("x:Devices/x:Device/x:Parameter"))
                {
                if (paramElement.GetAttribute("id").IndexOf("E9.I()") > 0)       DeviceName = paramElement.GetAttribute("value");
                if (paramElement.GetAttribute("id").IndexOf("E44.I(1;1)") > 0)   BusTypeNo  = 1;  //HART
                if (paramElement.GetAttribute("id").IndexOf("E44.I(2;1)") > 0)   BusTypeNo  = 2;  //PROFIBUS is E44.I(2;3;0)
                if (paramElement.GetAttribute("id").IndexOf("E44.I(5;1)") > 0)   BusTypeNo  = 3;  //FF not existing in P2 files  seen in P3
                // Only the values "5" (PROFIBUS, number 2) and "6" (FF, number 3) change the bus
                // number here. Any other value keeps the number set by an E44 parameter.
                if (paramElement.GetAttribute("id").IndexOf("E29.I(6)") > 0)     //PROTRAC 2x209  P2 filter with the wrong bus parameter, file E44.I(1;1) instead E29.I(6)
                    {
                    if (paramElement.GetAttribute("value") == "5") BusTypeNo = 2; //PRT_BUS_PROFIBUS",
                    if (paramElement.GetAttribute("value") == "6") BusTypeNo = 3; //PRT_BUS_FOUNDATION", 
                    }
                if (MeasType == "DIS80")
                    {
                    // int.Parse throws a FormatException if this parameter's value is not numeric.
                    if (paramElement.GetAttribute("id").IndexOf("E29.I(0)") > 0)     ElVariant = int.Parse(paramElement.GetAttribute("value"));//electronicsVariant
                    }

                }

            //DTM IDs
            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subId);

            // The sub-id turned into a file-style name. It is compared directly for the PROTRAC
            // and MINITRAC cases below and is shown in row 2.
            devMeasType = hardwareExchangeMeasType(id);

            // A measuring principle not listed here leaves MeasTypeOk unchanged, which is false on
            // a new instance.
            switch (MeasType)
                {
                case "PULS":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls);
                    break;
                case "FLEX":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex);
                    break;
                case "BAR":
                    // BAR files accept both absolute and relative pressure devices.
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs);
                    MeasTypeOk |= (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel);
                    break;
                case "CAL":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap);
                    break;
                case "PLICSRADIO":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Prad6x);
                    break;
                // SON_L and SON_S both accept the same son measuring type.
                case "SON_L":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
                    break;
                case "SON_S":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son);
                    break;
                case "DIF":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif);
                    break;
                case "PLICSMOBILE":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.iotTerminal);
                    break;
                case "PLICSMOBILE80":
                    // Forcing bus number 8 makes the bus switch below require a bluetooth device,
                    // whatever the parameters said.
                    BusTypeNo = 8; //PRT_BUS_WIRELESS_SIXXX
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.iotTerminal);
                    break;
                case "DIS80":   //Displays
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.iotTerminal);
                    break;
                case "PROTRAC_HART":
                case "PROTRAC_HART_SIL":
                case "MINITRAC31_HART":
                case "MINITRAC31_HART_SIL":
                    // Forcing bus number 1 makes the bus check use IsHartDevice. The measuring
                    // check is a string comparison. For example, sub-id "71210" gives
                    // "MINITRAC31_HART_SIL", so a "PROTRAC_HART" file fails against that device.
                    BusTypeNo = 1; //PRT_BUS_HART  for the next if check
                    MeasTypeOk = (devMeasType == MeasType);
                    break;
                case "PROTRAC_PA_FF":
                case "MINITRAC31_PA_FF":
                    MeasTypeOk = (devMeasType == MeasType);
                    break;
                case "FMCWV2":
                    MeasTypeOk = (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2);
                    break;
                }

            devBusType = id.BusTypeName;

            //P2 files for PROTRAC have no communication interface informaion E44.I(5;5) Variante Profibus/FF, or E9.I file depend
            switch (MeasType)
                {
                // PA/FF files do not say whether they are PROFIBUS or FF. Bus number 2 or 3
                // therefore accepts either pb or ff, number 1 (HART) is rejected, and any other
                // number leaves BusOk unchanged.
                case "PROTRAC_PA_FF":
                case "MINITRAC31_PA_FF":
                    switch (BusTypeNo)
                        {
                        case 1: BusOk = false; break;  //HART
                        case 2:
                        case 3:
                            BusOk = (id.BusType == ZalvarenSubDeviceId.BusTypes.pb || id.BusType == ZalvarenSubDeviceId.BusTypes.ff);
                            break;
                        default: break;
                        }
                    break;
                default:
                    // Bus number 0 (no bus parameter found) or any unlisted number leaves BusOk
                    // unchanged, so it stays true on a new instance.
                    switch (BusTypeNo)
                        {
                        case 1: BusOk = (id.IsHartDevice());                                        break; //HART(Protrac) == HART_COM5, HART_WIRELESS_COMT HART_ENHANCED_4
                        case 2: BusOk = (id.BusType == ZalvarenSubDeviceId.BusTypes.pb);          break; //Profibus
                        case 3: BusOk = (id.BusType == ZalvarenSubDeviceId.BusTypes.ff);                break; //FF
                        case 8: BusOk = (id.BusType == ZalvarenSubDeviceId.BusTypes.bluetooth);   break; //Wireless
                        }
                    break;
                }


            // Only DIS80 files check a variant. The device type number from the sub-id must equal
            // the E29.I(0) value; for example, 820 against "820" passes. int.Parse throws if
            // DeviceTypeNo is not numeric.
            ElVariantOk = true;
            if (MeasType == "DIS80")
                {
                ElVariantOk = false;
                devElVariant = id.DeviceTypeNo;
                if (int.Parse(devElVariant) == ElVariant) ElVariantOk = true;
                }
            return (BusOk && MeasTypeOk && ElVariantOk);
            }

        /// <summary>
        /// The device side comes from the instrument's own identification data and the file side
        /// from ReadP3. The bus is compared as a number. ElVariantOk is stored for row 3 but is not
        /// part of the result.
        /// </summary>
        public bool CheckP3(string downloadXml, DeviceIdentData deviceIdent)
            {
            //device ident from instrument
            devBusType = p3BusTypeName(deviceIdent.busType);
            devElVariant = P3Functions.ElectronicsVariantName(deviceIdent.electronicsVariant);
            devMeasType = deviceIdent.measTypeId;

            //file data
            ReadP3(downloadXml);

            //check
            MeasTypeOk = deviceIdent.measTypeId == MeasType;
            BusOk = deviceIdent.busType == BusTypeNo;
            ElVariantOk = (deviceIdent.electronicsVariant == ElVariant);

            return (BusOk && MeasTypeOk);
            }

        /// <summary>
        /// Fills the same fields as the other overload from a sub-id. The bus is compared by name,
        /// with the file's bus number converted through p3BusTypeName, for example 3 becomes "FF".
        /// </summary>
        public bool CheckP3(string downloadXml, string subId)
            {

            ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(subId);

            devMeasType = hardwareExchangeMeasType(id);
            devBusType = id.BusTypeName;
            ReadP3(downloadXml);

            MeasTypeOk = devMeasType == MeasType;

            BusOk = devBusType == p3BusTypeName(BusTypeNo);
            ElVariantOk = false;

            return (false);

            }


        /// <summary>
        /// The document gets no resolver, so external references in it are not fetched. The paths
        /// use unprefixed names, unlike the namespaced ServiceDTM format read by CheckP2.
        /// </summary>
        public void ReadP3(string downloadXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(downloadXml);

            foreach (XmlElement paramElement in doc.SelectNodes("ServiceDTM3/Devices/Device/Parameter"))
                {
                // The parameter with index "2" holds the device name. If several match, the last
                // one wins.
                if (paramElement.GetAttribute("index") == "2") DeviceName = paramElement.GetAttribute("value");
                }

            foreach (XmlElement deviceElement in doc.SelectNodes("ServiceDTM3/Devices/Device"))
                {
                MeasType = deviceElement.GetAttribute("messprinzip");
                // Each attribute is parsed only when present, and int.Parse throws on a
                // non-numeric value. A missing attribute keeps the earlier value, which is 0 on a
                // new instance.
                if (deviceElement.Attributes.GetNamedItem("electronicsVariant")!=null)   ElVariant = int.Parse(deviceElement.GetAttribute("electronicsVariant"));
                if (deviceElement.Attributes.GetNamedItem("fieldbusType") != null)       BusTypeNo  = int.Parse(deviceElement.GetAttribute("fieldbusType"));
                }
        }

        /// <summary>
        /// Builds display row i: 0 name, 1 bus, 2 measuring type, 3 electronics variant. It returns
        /// null for any other index and for rows that do not apply. State 1 means a match, -1 a
        /// mismatch, and 0 an electronics variant mismatch outside FLEX.
        /// </summary>
        public checkItem GetCheckItem(int i)
            {
            checkItem item = new checkItem();
            switch (i)
                {
                case 0:
                    item.Label = dictionary.Text("28");
                    item.FileData = DeviceName;
                    item.DeviceData = devName;
                    // The name is shown but never compared, so this row always passes.
                    item.State = 1;
                    break;
                case 1:
                    item.Label = dictionary.Text("devA_sId_204");
                    // Bus numbers outside 1 to 4 give no bus row at all. This includes 0 when
                    // nothing was found and 8, which CheckP2 sets for PLICSMOBILE80.
                    if      (BusTypeNo == 1) item.FileData = "HART";
                    else if (BusTypeNo == 2) item.FileData = "PROFIBUS";
                    else if (BusTypeNo == 3) item.FileData = "FF";
                    else if (BusTypeNo == 4) item.FileData = "MODBUS";
                    else return null;
                    item.DeviceData = devBusType;
                    item.State = (BusOk ? 1 : -1);
                    break;
                case 2:
                    item.Label = dictionary.Text("31360");
                    item.FileData = MeasType;
                    item.DeviceData = devMeasType;
                    item.State = (MeasTypeOk ? 1 : -1);
                    break;
                case 3:
                    if (MeasType == "DIS80")
                        {
                        item.Label = dictionary.Text("2237");
                        // Dis80ElVariantLabel knows only variants 820 and 821 and shows "---" for
                        // any other number.
                        item.FileData = Dis80ElVariantLabel(ElVariant);
                        // devElVariant is numeric only after CheckP2 has set it from the device
                        // type number; otherwise it is shown as it is.
                        int devVariantNo;
                        item.DeviceData = int.TryParse(devElVariant, out devVariantNo) ? Dis80ElVariantLabel(devVariantNo) : devElVariant;
                        item.State = (ElVariantOk ? 1 : -1);
                        }
                    else
                        {
                        // Variant 0 means the file carries no electronics variant, so no row is
                        // shown.
                        if (ElVariant == 0) item = null;
                        else
                            {
                            item.Label = dictionary.Text("2237");
                            item.FileData = P3Functions.ElectronicsVariantName(ElVariant);
                            item.DeviceData = devElVariant;
                            // A variant mismatch counts as an error only for FLEX files. For other
                            // types it is shown with state 0.
                            if (MeasType == "FLEX") item.State = (ElVariantOk ? 1 : -1);
                            else                    item.State = (ElVariantOk ? 1 : 0);
                            }
                        }
                    break;
                default:
                    return null;
                }
            return item;
            }


        /// <summary>
        /// Returns the file-style measuring-type name for the sub-id. It returns an empty string
        /// for USB, Ble, undefined and unlisted types, and for iotTerminal sub-ids not listed
        /// below.
        /// </summary>
        public string hardwareExchangeMeasType(ZalvarenSubDeviceId id)
        {
            string name = "";
            switch (id.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:                       //Pulse, Micropilot M
                    name = "PULS";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.fmcw:                       //PLICSRADIO   Micropilot S
                    name = "FMCW";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.son:                      //Sonic S,L       Sonic
                    name = "SON";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:                  //Initiator
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:                    //BinarySwitch
                    name = "BAR";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:       //DiffPressure  DiffpressureHART 
                    name = "DIF";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:                      //PROTRAC Flex
                    name = "FLEX";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:                  //Capacitive
                    name = "CAL";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.proTrac:          //PROTRAC Fieldbus
                    // The sub-ids listed here are told apart by number. Any other proTrac sub-id
                    // is named by whether it is a HART device.
                    switch (id.SubId)
                        {
                        case "71203":
                            name = "MINITRAC31_HART";
                            break;
                        case "71210":
                            name = "MINITRAC31_HART_SIL";
                            break;
                        case "72203":
                        case "74203":
                            name = "MINITRAC31_PA_FF";
                            break;
                        case "71223":
                        case "71222":
                        case "71209":
                        case "71208":
                        case "71196":
                        case "71211":
                            name = "PROTRAC_HART_SIL";
                            break;
                        default:
                            if (id.IsHartDevice())
                                {
                                name = "PROTRAC_HART";
                                }
                            else
                                {
                                name = "PROTRAC_PA_FF";
                                }
                            break;
                        }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.Prad6x:                 //PLICS80
                    name = "PLICSRADIO";
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.iotTerminal:                //VEGAPUSH, VEGACAL, DISPLAY
                    // Only these four sub-ids get a name. Two of them map to the same PLICSMOBILE
                    // name.
                    switch (id.SubId)
                        {
                        case ("160820"): name = "DIS80"; break;             // VEGADIS81, VEGADIS82, VEGADIS16
                        case ("160761"): name = "PLICSMOBILE"; break;       //VEGAPUSH xx PULS
                        case ("160762"): name = "PLICSMOBILE"; break;       //VEGAPUSH xx FLEX
                        case ("160763"): name = "PLICSMOBILE80"; break;     //VEGACAL           Frequenz (wireless)
                        default: break;
                        }
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.USB:                      //Gateways/Configurator
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.Ble:                      //ServiceDTM2, ServiceDTM3
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.undefined:         //TYPE_UNKNOWN
                    break;
                default:
                    break;
            }
            return name;
        }


        /// <summary>
        /// Maps bus numbers 1 to 4 to the names used in GetCheckItem. Any other number gives "VVO",
        /// which keeps the name comparison in CheckP3 meaningful.
        /// </summary>
        string p3BusTypeName(int t)
        {
            if (t == 1) return "HART";
            else if (t == 2) return "PROFIBUS";
            else if (t == 3) return "FF";
            else if (t == 4) return "MODBUS";
            else return "VVO";
           }

        /// <summary>
        /// Maps the DIS80 variant numbers 820 and 821 to dictionary texts. Any other number gives
        /// "---".
        /// </summary>
        string Dis80ElVariantLabel(int eVariant)
            {
            string Label = "---";
            switch (eVariant)
                {
                case 820 : Label = dictionary.Text("1114"); break;  //dict_sId_812_180304_DIS81Hand
                case 821 : Label = dictionary.Text("7059"); break;  //dict_sId_813_180423_DIS81Display 
                }
            return Label;
            }

     /// <summary>
     /// One display row: the label, the file value, the device value and a State that defaults to 1
     /// (passed).
     /// </summary>
     public class checkItem
            {
            public string Label;
            public string FileData;
            public string DeviceData;
            public int State = 1;
            }
        }
    }
