/*
 * Converts between a device sub-id string and its parts: device type number, bus type, measuring
 * type and an S-version flag. The string constructor decodes by length: five characters carry a
 * measuring digit, a bus digit and a three-digit type number, while six and seven characters are
 * matched by prefix or exact value. SubId re-encodes the parts as measuring prefix, bus digit and
 * padded type number, and returns "" when any part has no encoding. IsSVersion, TypePictureNameKey
 * and FamilyName are derived from SubId, and Plattform from measuring type and type number; SubId
 * itself consults Plattform for Bluetooth devices.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class ZalvarenSubDeviceId
    {
        /// <summary>
        /// These numeric values are what the three- and four-argument constructors parse from their
        /// strings.
        /// </summary>
        public enum BusTypes { undefined = -1, hart4L = 0, hart2L1 = 2, hart2L2 = 3, vbus = 4, pb = 5, ff = 6, modbus = 7, bluetooth = 8, sdi = 9, profinet = 10, ethernet = 11, pnApl = 12, mtp = 13, mtpApl = 14, pb2 = 15, ff2 = 16 };
        public enum MeasuringTypes { undefined = -1, puls = 0, son = 1, barRel = 2, barAbs = 3, flex = 4, cap = 5, proTrac = 9, barDif = 10, fmcw = 11, fmcwV2 = 12, proTracG3 = 13, Met6xx = 160, Prad6x = 170, USB = 240, Ble = 260, point = 1000, iotTerminal = 163, swing = 1010, Fidelity = 14, FidelityEco = 15, VEGAWELL52 = 16, Selfdiagnostic = 17, Conductive = 18, Tse1x2GhzWithMilltronicMr82 = 19};

        private string deviceTypeNo;
        private BusTypes busType;
        private MeasuringTypes measType;
        /// <summary>
        /// Set from the four-argument constructor only for son devices, and by the string
        /// constructor for five-character ids.
        /// </summary>
        private bool sVersion = false;

        public ZalvarenSubDeviceId(string deviceTypeNo, string busType, string measType, bool sVersion)
        {
            this.deviceTypeNo = deviceTypeNo;
            // Both strings must be decimal integers, as int.Parse throws otherwise; numbers
            // outside the enum still cast without error.
            this.busType = (BusTypes)int.Parse(busType);
            this.measType = (MeasuringTypes)int.Parse(measType);
            // For any measuring type other than son the sVersion argument is ignored and the flag
            // stays false.
            if(this.measType == MeasuringTypes.son) {
                this.sVersion = sVersion;
            }
        }
        
        public ZalvarenSubDeviceId(string deviceTypeNo, string busType, string measType)
        {
            this.deviceTypeNo = deviceTypeNo;
            this.busType = (BusTypes)int.Parse(busType);
            this.measType = (MeasuringTypes)int.Parse(measType);
        }

        public ZalvarenSubDeviceId(string subDeviceType)
        {
            // Ids of any length other than 5, 6 or 7 leave the fields at their defaults:
            // deviceTypeNo null and both enums at 0, which are hart4L and puls.
            subDeviceType = subDeviceType.Trim();
            if(subDeviceType.Length == 5) {
                // The last three characters with leading zeros removed, so "21031" gives "31" and
                // "20000" gives an empty string.
                this.deviceTypeNo = subDeviceType.Substring(2).TrimStart(new char[] { '0' });
                // The second character is the bus digit; digit 6 and unlisted characters leave the
                // bus at its default value.
                switch(subDeviceType.Substring(1, 1)) {
                    case "0":
                        if(subDeviceType == "90000")
                            this.busType = BusTypes.bluetooth;
                        else if(subDeviceType == "10112")
                            this.busType = BusTypes.bluetooth;
                        else
                            this.busType = BusTypes.hart2L2;
                        break;
                    case "1":
                        this.busType = BusTypes.hart2L2;
                        break;
                    case "2":
                        this.busType = BusTypes.pb;
                        break;
                    case "3":
                        this.busType = BusTypes.vbus;
                        break;
                    case "4":
                        this.busType = BusTypes.ff;
                        break;
                    case "5":
                        this.busType = BusTypes.modbus;
                        break;
                    case "7":
                        this.busType = BusTypes.sdi;
                        break;
                    case "8":
                        this.busType = BusTypes.profinet;
                        break;
                    case "9":
                        this.busType = BusTypes.ethernet;
                        break;
                }

                // The first character is the measuring digit; for radar ("1") the three-digit type
                // number decides between fmcw (164, 169), fmcwV2 (110 to 139, 142, 212 and above)
                // and puls, so "11260" is fmcwV2 and "11150" is puls.
                switch(subDeviceType.Substring(0, 1)) {
                    case "1":
                       
                        int devType =  int.Parse(subDeviceType.Substring(2, 3));
                        if(devType == 169 || devType == 164)
                            this.measType = MeasuringTypes.fmcw;
                        else if(devType >= 110 && devType <= 139) {
                            this.measType = MeasuringTypes.fmcwV2;
                        }
                        else if(devType >= 212 ){
                            this.measType = MeasuringTypes.fmcwV2;
                        } else if(devType == 260) {
                            this.measType = MeasuringTypes.fmcwV2;
                        }
                        else if(devType == 142) {
                            this.measType = MeasuringTypes.fmcwV2;
                        } 
                        else {
                            this.measType = MeasuringTypes.puls;
                        }
                        break;
                    case "2":
                        this.measType = MeasuringTypes.son;
                        break;
                    case "3":
                        this.measType = MeasuringTypes.flex;
                        break;
                    case "4":
                        this.measType = MeasuringTypes.barRel;
                        break;
                    case "5":
                        this.measType = MeasuringTypes.barAbs;
                        break;
                    case "6":
                        this.measType = MeasuringTypes.cap;
                        break;
                    case "7":
                        this.measType = MeasuringTypes.proTrac;
                        break;
                    case "8":
                        this.measType = MeasuringTypes.barDif;
                        break;
                    case "9":
                        this.measType = MeasuringTypes.undefined;
                        break;
                }

                // The S flag is set when the bus digit is 0 and the measuring digit is 1 or 2, so
                // "20031" is an S version and "21031" is not.
                if(subDeviceType.Substring(1,1) == "0"  && (subDeviceType.Substring(0, 1) == "2" || subDeviceType.Substring(0, 1) == "1"))  //  XX X 0 X0000   2 0 0 00031 | 2 0 2 00031         
                    this.sVersion = true;
                else
                    this.sVersion = false;
            }

            // Six-character ids take their measuring type from a prefix or an exact value and
            // otherwise keep the default; the bus is Bluetooth for mobile devices and the IoT
            // terminal, undefined for all others.
            if(subDeviceType.Length == 6) {
                if(subDeviceType.StartsWith("160") || subDeviceType.StartsWith("161") || subDeviceType.StartsWith("162"))
                    this.measType = MeasuringTypes.Met6xx;
                if(subDeviceType.StartsWith("180"))
                    this.measType = MeasuringTypes.Met6xx;
                if(subDeviceType.StartsWith("170"))
                    this.measType = MeasuringTypes.Prad6x;
                if(subDeviceType == "240000")
                    this.measType = MeasuringTypes.USB;
                if(subDeviceType == "260000")
                    this.measType = MeasuringTypes.Ble;
                if(subDeviceType == "163011")
                    this.measType = MeasuringTypes.iotTerminal;
                if(DtmMethodsBase.IsPlicsMobile2(subDeviceType))
                    this.busType = BusTypes.bluetooth;
                else if(subDeviceType == "163011")
                    this.busType = BusTypes.bluetooth;
                else
                    this.busType = BusTypes.undefined;
                
                // For six characters the first two are the prefix; "240000" trims to an empty
                // number, which is kept as "0" for the USB converter.
                this.deviceTypeNo = subDeviceType.Substring(2).TrimStart(new char[] { '0' });
                if(this.measType == MeasuringTypes.USB && this.deviceTypeNo == "")
                    this.deviceTypeNo = "0";
            }

            // "1000024" becomes a Bluetooth point device with number "24" (characters after the
            // third, zeros trimmed); swing keeps the last three digits untrimmed, so "1010160"
            // gives "160"; PROTRAC G3 always gets "180" and its bus from the exact id.
            if(subDeviceType.Length == 7) {
                if(subDeviceType.StartsWith("1000")) {
                    this.measType = MeasuringTypes.point;
                    this.busType = BusTypes.bluetooth;
                    this.deviceTypeNo = subDeviceType.Substring(3).TrimStart(new char[] { '0' });
                }
                if(subDeviceType.StartsWith("1011") || subDeviceType.StartsWith("1010")) {
                    this.measType = MeasuringTypes.swing;
                    this.busType = BusTypes.hart2L1;
                    this.deviceTypeNo = subDeviceType.Substring(subDeviceType.Length - 3, 3);
                }
                if(subDeviceType.StartsWith("102")) {
                    this.measType = MeasuringTypes.proTracG3;
                    switch(subDeviceType) {
                        case "1021180":
                            this.busType = BusTypes.hart2L1;
                            break;
                        case "1022180":
                            this.busType = BusTypes.pb;
                            break;
                        case "1024180":
                            this.busType = BusTypes.ff;
                            break;
                        case "1025180":
                            this.busType = BusTypes.modbus;
                            break;
                        default:
                            this.busType = BusTypes.undefined;
                            break;
                    }
                    this.deviceTypeNo = "180";
                }
            }
        }

        public string DeviceTypeNo
        {
            get { return deviceTypeNo; }
            set { deviceTypeNo = value; }
        }

        public BusTypes BusType
        {
            get { return busType; }
            set { busType = value; }
        }

        public MeasuringTypes MeasType
        {
            get { return measType; }
            set { measType = value; }
        }

        /// <summary>
        /// Built as measuring prefix + bus digit + type number padded to three digits: son on HART
        /// with number "31" gives "2" + "1" + "031" = "21031", or "20031" when sVersion is set.
        /// </summary>
        public string SubId
        {
            get {
                string id = "";
                bool RuefE = false;

                switch(measType) {
                    case MeasuringTypes.puls:
                    case MeasuringTypes.fmcw:
                    case MeasuringTypes.fmcwV2:
                        id = "1";
                        break;
                    case MeasuringTypes.son:
                        id = "2";
                        break;
                    case MeasuringTypes.barRel:
                        id = "4";
                        break;
                    case MeasuringTypes.barAbs:
                        id = "5";
                        break;
                    case MeasuringTypes.barDif:
                        id = "8";
                        break;
                    case MeasuringTypes.flex:
                        id = "3";
                        break;
                    case MeasuringTypes.cap:
                        id = "6";
                        break;
                    case MeasuringTypes.proTrac:
                        id = "7";
                        break;
                    case MeasuringTypes.proTracG3:
                        id = "102";
                        break;
                    case MeasuringTypes.swing:
                        id = "101";
                        break;
                    case MeasuringTypes.Met6xx:
                        if(deviceTypeNo.Length == 4) //// (1611519) (5) - shortID for DTM-Collection - PlicsMobile ist 4stellig
                            id = "16";
                        else
                            id = "160";
                        break;
                    case MeasuringTypes.Prad6x:
                        id = "170";
                        break;
                    case MeasuringTypes.USB:
                        id = "240";
                        break;
                    case MeasuringTypes.point:
                        id = "100";
                        break;
                    case MeasuringTypes.iotTerminal:
                        id = "16";
                        break;
                    // Ble and undefined have no prefix here.
                    default:
                        // Marks a part that has no encoding; the whole id is cleared at the end.
                        RuefE = true;
                        break;
                }

                switch(busType) {
                    case BusTypes.hart4L:
                    case BusTypes.hart2L1:
                    case BusTypes.hart2L2:
                        // All three HART variants encode alike, so the digit depends only on
                        // sVersion.
                        if(sVersion)
                            id += "0";
                        else
                            id += "1";
                        break;
                    case BusTypes.vbus:
                        id += "3";
                        break;
                    case BusTypes.pb:
                        id += "2";
                        break;
                    case BusTypes.ff:
                        id += "4";
                        break;
                    case BusTypes.modbus:
                        id += "5";
                        break;
                    case BusTypes.sdi:
                        id += "7";
                        break;
                    case BusTypes.profinet:
                        id += "8";
                        break;
                    case BusTypes.ethernet:
                        id += "9";
                        break;
                    case BusTypes.bluetooth:
                        // Only a P3 Bluetooth device other than the IoT terminal adds the "0" bus
                        // digit; other Bluetooth devices, such as Met6xx, add no bus digit at all.
                        if(Plattform == "P3" && measType != MeasuringTypes.iotTerminal)//P3 Mobile hat keine 2-Stellen Id
                            id += "0";
                        break;
                    // An undefined bus adds nothing, so Met6xx with number "624" encodes as "160"
                    // + "624" = "160624", the six-character form the constructor decodes.
                    case BusTypes.undefined:
                        break;
                    default:
                        RuefE = true;
                        break;
                }

                // "5" pads to "005" and four-digit numbers stay as they are; an empty number, for
                // example one decoded from "20000", or one longer than four digits yields "".
                switch(deviceTypeNo.Length) {
                    case 1:
                        id += "00" + deviceTypeNo;
                        break;
                    case 2:
                        id += "0" + deviceTypeNo;
                        break;
                    case 3:
                        id += deviceTypeNo;
                        break;
                    case 4:
                        id += deviceTypeNo;
                        break;
                    default:
                        RuefE = true;
                        break;
                }
                if(RuefE) {
                    id = "";
                }
                return id;
            }
        }

        /// <summary>
        /// Reads the re-encoded SubId rather than the sVersion field, so a five-character P3
        /// Bluetooth id such as "10112" (bus digit "0") also reports true.
        /// </summary>
        public bool IsSVersion()
        {
            bool isSVersion = false;
            if (SubId.Length == 5) {
                if (SubId.Substring(1, 1) == "0")
                    isSVersion = true;
            }
            return isSVersion;
        }

        public bool IsHartDevice()
        {
            // True for every HART variant, whichever constructor set it.
            if (BusType == BusTypes.hart2L1 || BusType == BusTypes.hart2L2 || BusType == BusTypes.hart4L)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Five-character ids are keyed by measuring type, with P3Functions checks selecting the
        /// radar and pressure variants; six- and seven-character ids are matched exactly; unmatched
        /// ids and "1010160" return "".
        /// </summary>
        public string TypePictureNameKey
        {
            get {
                string imageName = "";
                string s = SubId;

                if (s.Length == 5)
                {
                    switch (measType)
                    {
                        case MeasuringTypes.puls:
                        case MeasuringTypes.fmcw:
                        case MeasuringTypes.fmcwV2:
                            P3Functions p3Func = new P3Functions();
                            if (p3Func.IsWL61(s))
                                imageName = "PSWL";
                            else if (p3Func.IsWLS61(s))
                                imageName = "PSWLS";
                            else
                                imageName = "PS";
                            break;
                        case MeasuringTypes.son:
                            imageName = "SN";
                            break;
                        case MeasuringTypes.barRel:
                        case MeasuringTypes.barAbs:
                        case MeasuringTypes.barDif:
                            if (P3Functions.IsBar1x(s))
                                imageName = "BR10";
                            else
                                imageName = "BR";
                            break;
                        case MeasuringTypes.flex:
                            imageName = "FX";
                            break;
                        case MeasuringTypes.cap:
                            imageName = "CL";
                            break;
                        case MeasuringTypes.proTrac:
                            imageName = "PT";
                            break;
                    }
                }

                if(s.Length == 6)
                {  // Metrix und Prad
                    switch (s)
                    {
                        case "160624": // Metrix 6x4
                        case "160625": // Metrix 6x5
                        case "160693": // Metrix 6x3
                        case "160662": // Metrix 6x2
                        case "160391":
                        case "161391":
                        case "160761":
                        case "160762":
                        case "160763":
                            imageName = "MET";
                            break;
                        case "170610": //  Prad 6x0
                        case "170611":
                        case "170612":
                        case "170620":
                        case "170621":
                            imageName = "PR";
                            break;
                        case "240000":
                            imageName = "COMM";
                            break;
                    }
                }

                if(s.Length == 7)
                {
                    switch (s)
                    {
                        case "1000010":
                        case "1000020":
                        case "1000024":
                            imageName = "PO";
                            break;
                        case "1010160": // Swing 160
                            break;
                        case "1021180": // PROTRAC G3
                            imageName = "TR";
                            break;
                    }
                }
                return imageName;
            }
        }

        /// <summary>
        /// Five-character ids get a base name by measuring type plus a generation suffix; six- and
        /// seven-character ids are matched exactly, and all others return "".
        /// </summary>
        public string FamilyName
        {
            get { 
                string familyName = "";
                string s = SubId;

                if (s.Length == 5) {
                    switch (measType) {
                        case MeasuringTypes.puls:
                            familyName = "Puls";
                            break;
                        case MeasuringTypes.fmcw:
                            familyName = "Fmcw";
                            break;
                        case MeasuringTypes.fmcwV2:
                            if(s == "11260" || s == "12260" ||  s == "14260" || s == "18260" ||  s == "19260" || s == "10212")
                                familyName = "Puls-P4";
                            else if(s == "10112")
                                familyName = "Aura";
                            else if(s == "10142")
                                familyName = "Fa-radar";
                            else
                                familyName = "Fmcw-v2";
                            break;
                        case MeasuringTypes.son:
                            familyName = "Son";
                            break;
                        case MeasuringTypes.barRel:
                        case MeasuringTypes.barAbs:
                        case MeasuringTypes.barDif:
                            if(P3Functions.IsBar1x(s))
                                familyName = "Bar1x";
                            else
                                familyName = "Bar";
                            break;
                        case MeasuringTypes.flex:
                            familyName = "Flex";
                            break;
                        case MeasuringTypes.cap:
                            familyName = "Cal";
                            break;
                        case MeasuringTypes.proTrac:
                            familyName = "PROTRAC";
                            break;
                        case MeasuringTypes.point:
                            familyName = "Point";
                            break;
                    }
                    // G2 applies when the type number is below 100 or exactly 150, or for proTrac;
                    // otherwise G3, so "21031" gives "SonG2" and "11260" gives "Puls-P4G3". A
                    // measuring type without a base name yields only the suffix.
                    if (!(int.Parse(deviceTypeNo) >= 100 && int.Parse(deviceTypeNo) != 150) || measType == MeasuringTypes.proTrac)
                    {
                        familyName += "G2";
                    }
                    else {
                        familyName += "G3";
                    }
                }
                if(s.Length == 6) {
                    switch(s) {
                        case "160624": // Metrix 6x4
                        case "160625": // Metrix 6x5
                        case "160693": // Metrix 6x3
                        case "160662": // Metrix 6x2
                        case "160391":
                        case "161391":
                            familyName = "MET6xxG1";
                            break;
                        case "162140":
                        case "162160":
                        case "162340":
                        case "162360":
                        case "162840":
                        case "162860":
                            familyName = "MET-v2G1";
                            break;
                        case "170610": //  Prad 6x0
                        case "170611":
                        case "170612":
                        case "170620":
                        case "170621":
                            familyName = "Prad6xxG1";
                            break;
                        case "160761":
                        case "160762":
                            familyName = "PLICSMOBILEG1";
                            break;
                        case "160763":
                            familyName = "PLICSMOBILE2G1";
                            break;
                        case "160770":
                            familyName = "ZE-ModbusG1";
                            break;
                        case "160820":
                            familyName = "DISG1";
                            break;
                        case "240000":
                            familyName = "USBG1";
                            break;
                        case "230000":
                            familyName = "CONNECT4G1";
                            break;
                        case "163011":
                            familyName = "IOT-TERMINALG1";
                            break;
                        case "160765":
                            familyName = "PLICSCOM3G1";
                            break;
                    }
                }
                if(s.Length == 7) {
                    switch(s) {
                        case "1000010":
                        case "1000020":
                        case "1000024":
                            familyName = "PointG3";
                            break;
                        case "1011110":
                        case "1010110":
                            familyName = "SwingG3";
                            break;
                        case "1021180":
                            familyName = "TracG3";
                            break;
                    }
                }
                return familyName; 
            }
        }

        /// <summary>
        /// sdi, undefined and any other value fall back to "VVO".
        /// </summary>
        public string BusTypeName
        {
            get {
                string busTypeName;
                switch (busType)
                {
                    case BusTypes.hart4L:
                    case BusTypes.hart2L1:
                    case BusTypes.hart2L2:
                        busTypeName = "HART";
                        break;
                    case BusTypes.vbus:
                        busTypeName = "VBUS";
                        break;
                    case BusTypes.pb:
                        busTypeName = "PROFIBUS";
                        break;
                    case BusTypes.ff:
                        busTypeName = "FF";
                        break;
                    case BusTypes.modbus:
                        busTypeName = "Modbus";
                        break;
                    case BusTypes.bluetooth:
                        busTypeName = "Bluetooth";
                        break;
                    case BusTypes.profinet:
                        busTypeName = "PROFINET";
                        break;
                    case BusTypes.ethernet:
                        busTypeName = "ETHERNETIP";
                        break;
                    default:
                        busTypeName = "VVO";
                        break;
                }
                return busTypeName;
            }
        }

        /// <summary>
        /// Only the listed measuring types yield a platform; Met6xx, Prad6x, USB, Ble and undefined
        /// give "".
        /// </summary>
        public string Plattform
        {
            get {
                string plattform = "";

                switch(measType) {
                    case MeasuringTypes.puls:
                    case MeasuringTypes.son:
                    case MeasuringTypes.barRel:
                    case MeasuringTypes.barAbs:
                    case MeasuringTypes.flex:
                    case MeasuringTypes.cap:
                    case MeasuringTypes.barDif:
                        // A missing or empty type number leaves the platform empty; otherwise 110
                        // is P3, any other number up to 150 is P2 and anything above is P3, so
                        // "31" is P2 and "160" is P3.
                        if(deviceTypeNo != null && deviceTypeNo != "")
                        {
                            if(int.Parse(deviceTypeNo) == 110)
                            {
                                plattform = "P3";
                            }
                            else if(int.Parse(deviceTypeNo) <= 150)
                            {
                                plattform = "P2";
                            }
                            else
                            {
                                plattform = "P3";
                            }
                        }
                        break;
                    case MeasuringTypes.fmcw:
                    case MeasuringTypes.fmcwV2:
                    case MeasuringTypes.proTracG3:
                    case MeasuringTypes.iotTerminal:
                    case MeasuringTypes.point:
                    case MeasuringTypes.swing:
                        plattform = "P3";
                        break;
                    case MeasuringTypes.proTrac:
                        plattform = "P2";
                        break;
                }
                return plattform;
            }
        }
    }
}
