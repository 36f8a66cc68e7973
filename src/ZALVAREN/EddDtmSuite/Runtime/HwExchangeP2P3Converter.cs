/*
 * Copies and converts device parameter values from a P2 element tree into a P3 XML document, for
 * the bus type chosen at construction. ConvertParameters first reads the P2 device unit and
 * temperature unit. It then visits each Parameter under ServiceDTM3/Devices/Device in the P3
 * document. findP2Id maps the parameter's index and subIndex to a P2 id for a plain value copy;
 * when it yields an empty string, specialConversionPuls computes the value instead by scaling,
 * lookup tables or offsets. FindP2Parameter is the shared lookup by id text, and
 * findCorrectionFactor compares numbers at two decimals.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    ///  Project  : FDT64_DtmVvo (64bit), FDT64_DtmVvo (32bit)
    /// 
    ///  Function : Convert parameter between P2 and P3 
    /// 
    /// </summary>
    internal class HwExchangeP2P3Converter
    {
        /// <summary>
        /// Available bus types
        /// </summary>
        public enum BusTypes
        {
            /// <summary>
            /// Not defined
            /// </summary>            
            None = 0,
            /// <summary>
            /// HART
            /// </summary>            
            HART = 1,
            /// <summary>
            /// PaBus Profibus
            /// </summary>            
            PB = 2,
            /// <summary>
            /// PaBus Foundation Fieldbus
            /// </summary>            
            FF = 3,
            /// <summary>
            /// PaBus Modbus
            /// </summary>            
            Modbus = 4,
            /// <summary>
            /// PaBus SDI-12
            /// </summary>            
            SDI_12 = 5,
            /// <summary>
            /// PaBus IO-Link
            /// </summary>            
            IO_Link = 6,
            /// <summary>
            /// Radar Bluetooth
            /// </summary>            
            Bluetooth = 8
        }

        // table type field
        private BusTypes busType;

        // last convert error
        private string lastError = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="busType"></param>
        public HwExchangeP2P3Converter(BusTypes busType)
        {
            // save bus type for checks
            this.busType = busType;
        }

        /// <summary>
        /// ConvertParameters(): Read P2 parameter from FindeTDC
        ///                      Write to P3 Parameter
        /// </summary>
        public string ConvertParameters(XmlDocument docP3, FdtXmlElement devP2, System.Collections.ArrayList actions)
        {
            // save device unit for distance conversions
            int deviceUnitP2 = 45;

            // find device unit P2
            FdtXmlElement xeDu = FindP2Parameter(devP2, "E118.I(2;0;0)");
            // If E118.I(2;0;0) is absent, the default 45 stays. This value later decides the 44
            // scaling in specialConversionPuls and is passed on as the unit code for the 247,1
            // case.
            if (xeDu != null)
            {
                // IntParse of the value attribute gives the integer unit code that the conversions
                // later compare with 44.
                deviceUnitP2 = DtmMethodsBase.IntParse(xeDu.GetAttribute("value"));
            }

            // save temperature unit for temperature conversions
            int temperatureUnitP2 = 32;

            // find temperature unit P2
            FdtXmlElement xeTu = FindP2Parameter(devP2, "E118.I(4;0;0)");
            // Likewise the default 32 is kept when E118.I(4;0;0) is absent; this unit feeds only
            // the 247,2 case.
            if (xeTu != null)
            {
                temperatureUnitP2 = DtmMethodsBase.IntParse(xeTu.GetAttribute("value"));
            }

            // loop over all P3 Parameters
            foreach (XmlElement xeParP3 in docP3.SelectNodes("ServiceDTM3/Devices/Device/Parameter"))
            {
                // find id in P2 and conversion factor
                string idParP2 = findP2Id(xeParP3);

                // An empty id means the P3 parameter has no direct P2 counterpart, so
                // specialConversionPuls handles it. If its index and subIndex match none of that
                // method's cases either, the element is left unchanged. The bool that
                // specialConversionPuls returns is not used here.
                if (idParP2 == "")
                {
                    specialConversionPuls(xeParP3, devP2, deviceUnitP2, temperatureUnitP2, actions);
                }
                else
                {
                    // find P2 parameter
                    FdtXmlElement xeParP2 = FindP2Parameter(devP2, idParP2);

                    // saftey check
                    if (xeParP2 != null)
                    {
                        // copy value
                        xeParP3.SetAttribute("value", xeParP2.GetAttribute("value"));
                        // Unhiding marks the parameter as filled from P2. A P3 parameter whose P2
                        // id is not found keeps its original value and its hidden attribute.
                        xeParP3.SetAttribute("hidden", "0");
                    }
                }
            }

            // return result
            return lastError;
        }

        /// <summary>
        /// Parameters which has to be converted specilay 
        /// </summary>
        /// <param name="xeParP3"></param>
        /// <param name="devP2"></param>
        /// <param name="deviceUnitP2"></param>
        /// <param name="temperatureUnitP2"></param>
        /// <param name="actions"></param>
        /// <returns></returns>
        private bool specialConversionPuls(XmlElement xeParP3, FdtXmlElement devP2, int deviceUnitP2, int temperatureUnitP2, System.Collections.ArrayList actions)
        {
            // valueP3 stays null unless a case produces a value; null at the end means the P3
            // element is not touched.
            string valueP3 = null;
            FdtXmlElement xeParP2 = null;
            // tmp collects the number for the numeric cases. metereConversion below is the factor
            // applied between the 44 and 45 variants of an id.
            double tmp = 0.0;

            // Feet
            double metereConversion = 3.2808399;

            // check parameter index and subindex
            switch (xeParP3.GetAttribute("index") + "," + xeParP3.GetAttribute("subIndex"))
            {
                #region Default value
                // Reads E29.I(0) as an integer and maps it through a per-bus table. Codes 61 to 68
                // (64 has no entry) become 25308 down to 25302 for HART and 3068 up to 3074 for PB
                // or FF. Example: 63 gives 25306 on HART and 3070 on FF. Any other code or bus
                // type leaves valueP3 null.
                case "248,2": // define default value
                    xeParP2 = FindP2Parameter(devP2, "E29.I(0)");
                    if (xeParP2 != null)
                    {
                        int value = DtmMethodsBase.IntParse(xeParP2.GetAttribute("value"));
                        if (busType == BusTypes.HART)
                        {
                            switch (value)
                            {
                                case 61:// 61 = DefaultLinearizationAuswählen2 
                                    valueP3 = "25308";
                                    break;
                                case 62:
                                    valueP3 = "25307";// 62 = DefaultLinearizationAuswählen3
                                    break;
                                case 63:
                                    valueP3 = "25306";// 63 = DefaultLinearizationAuswählen4
                                    break;
                                case 65:
                                    valueP3 = "25305";// 65 = DefaultLinearizationAuswählen5
                                    break;
                                case 66:
                                    valueP3 = "25304";// 66 = DefaultLinearizationAuswählen6
                                    break;
                                case 67:
                                    valueP3 = "25303";// 67 = DefaultLinearizationAuswählen7
                                    break;
                                case 68:
                                    valueP3 = "25302";// 68 = DefaultLinearizationAuswählen8
                                    break;
                            }
                        }
                        if (busType == BusTypes.PB || busType == BusTypes.FF)
                        {
                            switch (value)
                            {
                                case 61:// 61 = DefaultLinearizationAuswählen2 
                                    valueP3 = "3068";
                                    break;
                                case 62:
                                    valueP3 = "3069";// 62 = DefaultLinearizationAuswählen3
                                    break;
                                case 63:
                                    valueP3 = "3070";// 63 = DefaultLinearizationAuswählen4
                                    break;
                                case 65:
                                    valueP3 = "3071";// 65 = DefaultLinearizationAuswählen5
                                    break;
                                case 66:
                                    valueP3 = "3072";// 66 = DefaultLinearizationAuswählen6
                                    break;
                                case 67:
                                    valueP3 = "3073";// 67 = DefaultLinearizationAuswählen7
                                    break;
                                case 68:
                                    valueP3 = "3074";// 68 = DefaultLinearizationAuswählen8
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Only this case and 248,5 record a missing P2 parameter. lastError is
                        // only ever appended to, so messages accumulate over repeated
                        // ConvertParameters calls on the same instance.
                        lastError += "-> E29.I(0) nicht gefunden";
                    }
                    break;

                // Reads the same E29.I(0) value as 248,2 and adds a per-bus base: None 10100, HART
                // 11100, PB 12100, FF 14100. Example: raw 5 on PB yields 12105. Modbus, SDI_12,
                // IO_Link and Bluetooth match no case of the switch and keep the raw number.
                case "248,5": // bus address
                    xeParP2 = FindP2Parameter(devP2, "E29.I(0)");
                    if (xeParP2 != null)
                    {
                        // Map bus address depending on bus type ----------
                        int busAddress = DtmMethodsBase.IntParse(xeParP2.GetAttribute("value"));
                        switch (busType)
                        {
                            case BusTypes.None:
                                busAddress = 10100 + busAddress;
                                break;
                            case BusTypes.HART:
                                busAddress = 11100 + busAddress;
                                break;
                            case BusTypes.PB:
                                busAddress = 12100 + busAddress;
                                break;
                            case BusTypes.FF:
                                busAddress = 14100 + busAddress;
                                break;
                        }
                        //-------------------------------------------------

                        valueP3 = busAddress.ToString();
                    }
                    else
                    {
                        lastError += "-> E29.I(0) nicht gefunden";
                    }
                    break;
                #endregion

                #region Preassure
                // The cases 128,1, 128,2, 250,5 and 250,4 share one pattern. The id variant
                // containing 45 is read as it is; only if it is missing is the 44 variant read and
                // divided by metereConversion. Either way, a found value is on the 45 basis before
                // the device-unit step below.
                case "128,1": // URV Range1
                    xeParP2 = FindP2Parameter(devP2, "E1.I(1;0;45;1)");
                    if (xeParP2 != null)
                    {
                        tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));
                    }
                    else
                    {
                        xeParP2 = FindP2Parameter(devP2, "E1.I(1;0;44;1)");
                        if (xeParP2 != null)
                        {
                            // Dividing here and multiplying again below for a 44 device
                            // round-trips the value. A 44 value of 32.808399 becomes 10 here, then
                            // 32.808399 again when deviceUnitP2 is 44, or stays 10 for a 45
                            // device.
                            tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value")) / metereConversion;
                        }
                    }
                    // xeParP2 is null only when neither variant exists, and then nothing is
                    // written.
                    if (xeParP2 != null)
                    {
                        // deviceUnitP2 comes from E118.I(2;0;0) or the default 45. Only 44
                        // triggers scaling; every other unit keeps the number on the 45 basis.
                        if (deviceUnitP2 == 44)
                        {
                            tmp *= metereConversion;
                        }

                        valueP3 = tmp.ToString();
                    }
                    break;

                case "128,2": // LRV Range1
                    xeParP2 = FindP2Parameter(devP2, "E1.I(1;1;45;1)");
                    if (xeParP2 != null)
                    {
                        tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));
                    }
                    else
                    {
                        xeParP2 = FindP2Parameter(devP2, "E1.I(1;1;44;1)");
                        if (xeParP2 != null)
                        {
                            tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value")) / metereConversion;
                        }
                    }
                    if (xeParP2 != null)
                    {
                        if (deviceUnitP2 == 44)
                        {
                            tmp *= metereConversion;
                        }

                        valueP3 = tmp.ToString();
                    }
                    break;

                // Same 45-then-44 lookup and scaling as 128,1, here on the E17 ids.
                case "250,5": // Damping value - Sensor temperature
                    xeParP2 = FindP2Parameter(devP2, "E17.I(0;1;45;1;2)");
                    if (xeParP2 != null)
                    {
                        tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));
                    }
                    else
                    {
                        xeParP2 = FindP2Parameter(devP2, "E17.I(0;1;44;1;2)");
                        if (xeParP2 != null)
                        {
                            tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value")) / metereConversion;
                        }
                    }
                    if (xeParP2 != null)
                    {
                        if (deviceUnitP2 == 44)
                        {
                            tmp *= metereConversion;
                        }

                        valueP3 = tmp.ToString();
                    }
                    break;

                // Same pattern on E30.I(0;45) and its fallback E30.I(0;44).
                case "250,4": // Device temperature
                    xeParP2 = FindP2Parameter(devP2, "E30.I(0;45)");
                    if (xeParP2 != null)
                    {
                        tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));
                    }
                    else
                    {
                        xeParP2 = FindP2Parameter(devP2, "E30.I(0;44)");
                        if (xeParP2 != null)
                        {
                            tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value")) / metereConversion;
                        }
                    }
                    if (xeParP2 != null)
                    {
                        if (deviceUnitP2 == 44)
                        {
                            tmp *= metereConversion;
                        }

                        valueP3 = tmp.ToString();
                    }
                    break;

                #endregion

                #region Damping state
                // The P2 codes are compared as text and passed through, except 6 and 7, which are
                // swapped. Any other string leaves the P3 value unchanged.
                case "183,2": // Damping Mode
                    xeParP2 = FindP2Parameter(devP2, "E25.I(18;3)");
                    if (xeParP2 != null)
                    {
                        switch (xeParP2.GetAttribute("value"))
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                            case "4":
                            case "5":
                            case "8":
                            case "9":
                                valueP3 = xeParP2.GetAttribute("value");
                                break;
                            case "6":
                                valueP3 = "7";
                                break;
                            case "7":
                                valueP3 = "6";
                                break;
                        }
                    }
                    break;
                #endregion

                #region BT200
                // tmp is reset so that a missing offset parameter starts from zero. The
                // sensor-type adjustment below is still added, but the result is written only when
                // an E12 variant was found, because the later check tests xeParP2.
                case "156,1": // Offsetcorrection
                    tmp = 0.0;
                    xeParP2 = FindP2Parameter(devP2, "E12.I(1;45;1;1)");
                    if (xeParP2 != null)
                    {
                        tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));
                    }
                    else
                    {
                        xeParP2 = FindP2Parameter(devP2, "E12.I(1;44;1;1)");
                        if (xeParP2 != null)
                        {
                            tmp = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value")) / metereConversion;
                        }
                    }
                    // E29.I(0) goes into its own variable so that xeParP2 keeps pointing at the
                    // offset parameter. The adjustment is added on the 45 basis before unit
                    // scaling: a value of 1.0 with sensor type 65 gives 0.764, which becomes about
                    // 2.5066 when deviceUnitP2 is 44. Type 64, types outside 61 to 68 or a missing
                    // E29.I(0) add nothing.
                    FdtXmlElement xeSensorTypeP2 = FindP2Parameter(devP2, "E29.I(0)");
                    if (xeSensorTypeP2 != null)
                    {
                        switch (DtmMethodsBase.IntParse(xeSensorTypeP2.GetAttribute("value")))
                        {
                            case 61:
                            case 62:
                            case 63:
                                {
                                    tmp += -0.167;
                                    break;
                                }
                            case 65:
                            case 66:
                                {
                                    tmp += -0.236;
                                    break;
                                }
                            case 67:
                            case 68:
                                {
                                    tmp += -0.032;
                                    break;
                                }
                        }
                    }
                    // Only the presence of the offset parameter matters here; a sensor type found
                    // without an offset parameter still writes nothing.
                    if (xeParP2 != null)
                    {
                        if (deviceUnitP2 == 44)
                        {
                            tmp *= metereConversion;
                        }

                        valueP3 = tmp.ToString();
                        // Whenever this offset is written, the caller's actions list also receives
                        // the marker text -Offset.
                        actions.Add("-Offset");
                    }
                    break;
                #endregion

                #region Device- and temperature unit
                // HART takes the P2 device unit code as it is, while PB and FF translate it with
                // UnitList.GetUnitCodeFromHart. Other bus types write nothing. With no
                // E118.I(2;0;0) in P2, the default 45 is used.
                case "247,1":
                    if (busType == BusTypes.HART)
                    {
                        valueP3 = deviceUnitP2.ToString();
                    }

                    if (busType == BusTypes.PB || busType == BusTypes.FF)
                    {
                        // The argument PB is passed for both PB and FF.
                        valueP3 = UnitList.GetUnitCodeFromHart(deviceUnitP2, "PB").ToString();
                    }
                    break;

                // Same as 247,1, but for the temperature unit, which defaults to 32.
                case "247,2":
                    if (busType == BusTypes.HART)
                    {
                        valueP3 = temperatureUnitP2.ToString();
                    }

                    if (busType == BusTypes.PB || busType == BusTypes.FF)
                    {
                        valueP3 = UnitList.GetUnitCodeFromHart(temperatureUnitP2, "PB").ToString();
                    }
                    break;
                #endregion

                #region Level
                // The E13.I(1;57;0;0) value, rounded to two decimals, is looked up in four groups,
                // and a matching group sets a fixed factor. No rounded value is shared between
                // groups, so at most one matches. Example: -17.794 rounds to -17.79 and gives
                // 0.049, or about 0.1608 for a 44 device. Unmatched values write nothing.
                case "242,3": // corrugation factor
                    xeParP2 = FindP2Parameter(devP2, "E13.I(1;57;0;0)");
                    if (xeParP2 != null)
                    {
                        bool lFind = false;
                        double correctionV = 0;
                        double actualCorrection = DtmMethodsBase.DoubleParse(xeParP2.GetAttribute("value"));

                        // find correct value:
                        if (findCorrectionFactor(actualCorrection, new double[] { -15.35, -17.79, -17.8 }))
                        {
                            correctionV = 0.049;
                            lFind = true;
                        }
                        // Each check runs even after an earlier match; with the disjoint groups
                        // this cannot change the result.
                        if (findCorrectionFactor(actualCorrection, new double[] { -17.37 }))
                        {
                            correctionV = 0.0544;
                            lFind = true;
                        }
                        if (findCorrectionFactor(actualCorrection, new double[] { -7.04 }))
                        {
                            correctionV = 0.0183;
                            lFind = true;
                        }
                        if (findCorrectionFactor(actualCorrection, new double[] { -7.13 }))
                        {
                            correctionV = 0.0181;
                            lFind = true;
                        }

                        // lFind tells a match apart from no match, since correctionV starts at 0
                        // and 0 is not one of the factors.
                        if (lFind)
                        {
                            if (deviceUnitP2 == 44)
                            {
                                correctionV *= metereConversion;
                            }
                            valueP3 = correctionV.ToString();
                        }
                    }
                    break;
                    #endregion

                    #region Profibus - Safe Mode / Device ON
                    // P2 values 0 and 1 are inverted to P3 1 and 0; any other value leaves the
                    // parameter unchanged.
                    case "242,1": // Safe Mode
                        xeParP2 = FindP2Parameter(devP2, "E126.I(0)");
                        if (xeParP2 != null)
                        {
                            int onValue = DtmMethodsBase.IntParse(xeParP2.GetAttribute("value"));
                            // switch goes from 0 off to 1 on
                            // convert from on to off
                            if (onValue == 0) valueP3 = "1";
                            if (onValue == 1) valueP3 = "0";
                        }
                        break;

                    // P2 values 0 and 1 both map to 0, 2 maps to 5, 3 maps to 6, and 4 and 5 both
                    // map to 3. Other values write nothing.
                    case "242,2": // Safe Value
                        xeParP2 = FindP2Parameter(devP2, "E126.I(6)");
                        if (xeParP2 != null)
                        {
                            // {Last working value, New value} -> Last working value;  Last Valid Value -> Last valid value
                            // Off -> 0;  Value -> Safe value
                            // enum value +1 inkl 8 aus while for p3 enum is one smaller and there is one empty bit between
                            switch (xeParP2.GetAttribute("value"))
                            {
                                case "0":
                                case "1":
                                    {
                                        valueP3 = "0";
                                        break; //Last working value
                                    }
                                case "2":
                                    {
                                        valueP3 = "5";
                                        break; // Last Valid value
                                    }
                                case "3":
                                    {
                                        valueP3 = "6";
                                        break; // Last Valid value
                                    }
                                case "4":
                                    {
                                        valueP3 = "3";
                                        break; // Safe value
                                    }
                                case "5":
                                    {
                                        valueP3 = "3";
                                        break; // Safe value
                                    }

                            }
                        }
                        break;
                    #endregion

                    #region Bluetooth
                    // Both ids are tried in order, so E6.I(1), when present, overrides E6.I(0).
                    // The value is copied as text, without conversion.
                    case "11,1": // Bluetooth Device Provisioning Service
                        xeParP2 = FindP2Parameter(devP2, "E6.I(0)");
                        if (xeParP2 != null)
                        {
                            valueP3 = xeParP2.GetAttribute("value");
                        }
                        xeParP2 = FindP2Parameter(devP2, "E6.I(1)");
                        if (xeParP2 != null)
                        {
                            valueP3 = xeParP2.GetAttribute("value");
                        }
                        break;
                    #endregion

                    // Converts the E110.I(1;1;0) unit code with the PB table of UnitList, whatever
                    // busType is.
                    case "32780,3":
                        xeParP2 = FindP2Parameter(devP2, "E110.I(1;1;0)");

                        if (xeParP2 != null)
                        {
                            int value = DtmMethodsBase.IntParse(xeParP2.GetAttribute("value"));
                            valueP3 = UnitList.GetUnitCodeFromHart(value, "PB").ToString();
                        }
                        break;
            }

            // Shared tail of all cases: a produced value is written and unhidden exactly like a
            // direct copy in ConvertParameters.
            if (valueP3 != null)
            {
                xeParP3.SetAttribute("value", valueP3);
                xeParP3.SetAttribute("hidden", "0");

                return true;
            }

            // False covers unknown index and subIndex pairs, missing P2 parameters, bus types a
            // case does not handle, and P2 values outside a case's table.
            return false;
        }

        /// <summary>
        /// Find P2 id from P3 Parameter
        /// </summary>
        /// <param name="xeParP3"></param>
        /// <returns></returns>
        private string findP2Id(XmlElement xeParP3)
        {
            // The empty string tells ConvertParameters to fall back to specialConversionPuls, so a
            // pair listed here never reaches the special conversions.
            string retValue = "";

            // Parameter abhängig von dem bus type verwenden.
            switch (xeParP3.GetAttribute("index") + "," + xeParP3.GetAttribute("subIndex"))
            {
                // The mapping is the same for every busType. The key is index and subIndex joined
                // by a comma, for example 2,1.
                case "2,1": // bezeichnung
                    retValue = "E9.I()";
                    break;
                // Table type reads the same P2 id as the corrugation factor 242,3, but copies the
                // value unconverted.
                case "238,1": // Table type
                    retValue = "E13.I(1;57;0;0)";
                    break;
                case "250,2": // Electronic temperature
                    retValue = "E29.I(4)";
                    break;
                case "248,4": // Characteristic
                    retValue = "E41.I(0;0)";
                    break;
                case "250,3": // Profibus device address
                    retValue = "E29.I(8)";
                    break;
                    #region Range 1
                case "128,3": // URV Range2
                    retValue = "E1.I(1;2;57;1)";
                    break;
                case "128,4": // LRV Range2
                    retValue = "E1.I(1;3;57;1)";
                    break;
                case "128,5": // Maximum and minimum pressure values
                    retValue = "E12.I(0;57;1;2)";
                    break;
                #endregion

                #region EChoHeightToo
                // Entries on this path copy raw P2 values; no 44 or 45 scaling is applied, unlike
                // in specialConversionPuls.
                case "222,3":
                    retValue = "E118.I(0;18;3)";
                    break;
                // 222,4 and 32780,4 both copy E117.I(0;18;3).
                case "222,4":
                    retValue = "E117.I(0;18;3)";
                    break;
                case "222,1":
                    retValue = "E26.I(0;250;18;3)";
                    break;
                case "222,2":
                    retValue = "E26.I(1;250;18;3)";
                    break;
                #endregion

                #region SR100
                case "312,1": // Status lamp
                    retValue = "E34.I(0)";
                    break;
                #endregion

                #region Echo
                case "319,1":
                    retValue = "E33.I(0;0;0)";
                    break;
                #endregion

                #region Bluetooth
                case "60006,1": // TAG
                    retValue = "E44.I(1;1)";
                    break;
                case "16418,0": // BT-Pin
                    retValue = "E44.I(2;0)";
                    break;
                case "32780,4": // enclosure temperature
                    retValue = "E117.I(0;18;3)";
                    break;
                case "32780,2": // Sensor temperature max
                    retValue = "E111.I(9;1;0)";
                    break;
                case "32780,1": // Sensor temperature min
                    retValue = "E111.I(9;1;1)";
                    break;
                    #endregion
            }

            // Pairs not listed above return the empty string.
            return retValue;
        }

        /// <summary>
        ///  Find P2 parameter genaric implementation
        /// </summary> 
        public static FdtXmlElement FindP2Parameter(FdtXmlElement devP2, string p2Id)
        {
            // read all pareters
            foreach (FdtXmlElement xe in devP2.SelectElements("x:Parameter"))
            {
                string id = xe.GetAttribute("id");

                // A match is any id that contains p2Id somewhere after its first character; an id
                // that starts with p2Id (index 0) is not accepted. Because containment is enough,
                // the first Parameter in document order whose id holds the text is returned.
                if (id.IndexOf(p2Id) > 0)
                {
                    return xe;
                }
            }
            // Null when no Parameter child matches; every caller in this class checks for null
            // before reading attributes.
            return null;
        }

        /// <summary>
        /// Find, if in correction values contains actual correction factor
        /// </summary>
        /// <param name="actualCorrection">P2 correction factor with 2 position after comma</param>
        /// <param name="correctionValues">list of available correction factors</param>
        /// <returns></returns>
        private bool findCorrectionFactor(double actualCorrection, double[] correctionValues)
        {
            // Both sides are rounded to two decimals, so -15.349 matches -15.35 while -15.344 does
            // not. The first hit returns true, and an empty array yields false.
            for (int i = 0; i < correctionValues.Length; i++)
            {
                // compare 2 exact position after comma. e.g. -15.35==-15.35:(-15.35001192 -> -15.35001192)
                if (Math.Round(actualCorrection, 2) == Math.Round(correctionValues[i], 2))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
