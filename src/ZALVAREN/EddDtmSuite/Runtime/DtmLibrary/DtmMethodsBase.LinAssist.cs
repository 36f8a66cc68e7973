/*
 * Supplies the callbacks behind the device's configuration screens: feature and visibility
 * switches, selection lists for the linearisation assistant, expansion of device status bits into
 * error-code entries, and display of device-test results. Most methods read named variables
 * through arg.Variables and look up texts through arg.Dictionary. The vessel-shape lists produce
 * the values stored in LinAssist_VesselType, LinAssist_OptVesselSize and the two end-series
 * variables, and the visibility methods read those values back, so list keys and the numbers
 * tested there must stay in step. The device-test methods share one cached result object that
 * GetMetrologyTestResults fills, and each of them calls it before reading that object.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using DeviceDescription;
    using Tank;

    public partial class DtmMethodsBase : IFunctionCall
    {
        /// <summary>
        /// Feature switch for creating a SIL proof test. It is off in the base class, and because
        /// it is virtual a derived class can override it to return true.
        /// </summary>
        [DtmFunction("Funktion: SIL Wiederholungsprüfung erstellen")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool WHGProofTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Like the other ...Available switches in this class, it returns false unless a derived
        /// class overrides it.
        /// </summary>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Funktion: Funktionsprüfung ausführen")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool DeviceFunctionTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        [DtmFunction("Funktion: Funktionsprüfung ausführen")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool DeviceFunctionSilWhgTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Returns one 0–255 component of the colour chosen in a colour selection list. The first
        /// switch sets all three components and keeps white for 0 or any unlisted selection. The
        /// second switch picks the component named by rgbColour and falls back to red for any other
        /// string. Example: selection 2 with "green" gives 139, and selection 9 with "blue" gives
        /// 255.
        /// </summary>
        [DtmFunction("Parametername für Leuchtring Auswahlliste der Farbauswahl")]
        [UsedVariables()]
        [UsedFunctions()]
        public int GetColourSelectionListColour(int ColourSelection, string rgbColour)
        {
            //  ListItem "0" All 255,255,255
            int red = 255, green = 255, blue = 255;

            switch (ColourSelection)
            {
                case 1:     //Rot 
                    red = 255; green = 0; blue = 0;
                    break;
                case 2:   //Orange 
                    red = 255; green = 139; blue = 0;
                    break;
                case 3:  //Space 
                    red = 255; green = 255; blue = 255;
                    break;
                case 4:  //Grün 
                    red = 0; green = 255; blue = 0;
                    break;
                case 5:  //Blau 
                    red = 0; green = 0; blue = 255;
                    break;
                case 6:  //Gelb 
                    red = 255; green = 255; blue = 0;
                    break;
                case 7:   //Weiss 
                    red = 255; green = 255; blue = 255;
                    break;
            }
            switch (rgbColour)
            {
                case "red":
                    return red;
                case "green":
                    return green;
                case "blue":
                    return blue;
                default:
                    return red;
            }
        }

        /// <summary>
        /// The base version returns an empty list, so no colours count as selected. The method is
        /// virtual, so a derived class can supply its own list.
        /// </summary>
        [DtmFunction("Liste der ausgewählten Farben für Menüpunkt Betriebszustände")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual List<string> DisplayAreasSelectedColors(DtmMethodArgument arg)
        {
            return new List<string>();
        }

        // <ErrorInfoTextIdListFunction> 
        // Es kann ein Text ausgewählt werden, der dann
        // in der Variablen ausgewählt wird. Als namtext steht bei den textReferenceVariablen lTextRef dann dann
        // die ID des jeweiligen Textes. Die Text IDs müssen in VariableFunctions finaLization 
        // wie bei Text Referenzen in das menuHelp-XML eingetragen werden. 
        public static List<string> ErrorInfoTextIdListFunction(string variableName, DtmMethodArgument arg,
                                            Func<DeviceErrorCode, ErrorTextKontextCollection> textCollectionSelection)
        {
            var referenceList = new List<string>();
            // The error-code table comes from the context. The variable holds the error code as a
            // decimal string, which is parsed here to find the matching table entry.
            DeviceErrorCodes codes = arg.Context.DeviceErrorCodes?.GetData() as DeviceErrorCodes;
            string value = arg.Variables.GetVariable(variableName).ValueStr;
            var item = codes.Items.GetItemByErrorCode(int.Parse(value));
            // Null, not an empty list, is the result both for an unknown error code and for an
            // empty text collection, and ErrorInfoTextValueFunction tests for null.
            if (item == null)
                return null;
            // The delegate decides which of the entry's text collections is read, so one routine
            // serves every kind of error-info text.
            var errorTextCollection = textCollectionSelection(item);

            if ((errorTextCollection != null) && (errorTextCollection.Count > 0))
            {
                foreach (ErrorTextContext errorText in errorTextCollection)
                {
                    // Only label IDs are collected here; turning them into display text is left to
                    // the caller.
                    referenceList.Add(errorText.LabelId);
                }
                return referenceList;
            }
            return null;
        }

        /// <summary>
        /// Joins the texts for the label IDs into one display string. Each text gets a " - " prefix
        /// and entries are separated by CRLF, so IDs A and B give " - textA\r\n - textB". A null ID
        /// list yields the empty string.
        /// </summary>
        public static string ErrorInfoTextValueFunction(string variableName, DtmMethodArgument arg,
                                            Func<DeviceErrorCode, ErrorTextKontextCollection> textCollectionSelection)
        {
            string value = "";
            List<string> referenceList = ErrorInfoTextIdListFunction(variableName, arg, textCollectionSelection);
            
            if (referenceList != null)
            {
                for (int n = 0; n < referenceList.Count; n++)
                {
                    // The separator goes before every entry except the first, because value is
                    // still empty only at that point.
                    if (value != "")
                        value += "\r\n";
                    value = value + " - " + arg.Dictionary.Text(referenceList[n]);
                }
            }
            
            return value;
        }


        /// <summary>
        /// Expands the bit-coded active-state bytes into a list of error-code entries. Bit n of
        /// byte m forms the key "m_n", with bits counted from the least significant, and the first
        /// table entry whose BusSpecificBitMapping_VVO equals that key is used. Example:
        /// activeStates {0x00, 0x05} gives the keys "1_0" and "1_2". The entry whose ErrorCode
        /// equals activeMainState is held aside and put first. Set bits with no table entry become
        /// placeholder entries with code -1.
        /// </summary>
        [DtmFunction("Aktuelle Gerätestatus-Liste ausgeben")]
        [UsedVariables("ZalvarenStates_Active,ZalvarenState")]
        [UsedFunctions()]
        public List<DeviceErrorCode> GetErrorList(DtmMethodArgument arg, byte[] activeStates, int activeMainState, int namurState)
        {

            DeviceErrorCodes codes = arg.Context.DeviceErrorCodes?.GetData() as DeviceErrorCodes;
            var expandList = new List<DeviceErrorCode>();
            // Index n of this mask selects bit n, so the inner loop tests bits 0 to 7 in order.
            byte[] bitMask = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x10, 0x20, 0x40, 0x80 };

            // Without an error-code table no bit can be mapped, and the fallback entry further
            // down is not produced either.
            if (codes == null)
                return expandList;

            DeviceErrorCode mainError = null;
            for (int m = 0; m < activeStates.Length; m++)
            {
                for (int n = 0; n < 8; n++)
                {
                    if ((activeStates[m] & bitMask[n]) != 0)
                    {
                        string bit = $"{m}_{n}";
                        DeviceErrorCode deviceErrorCode = null;
                        // This is a linear search, and only the first entry with the matching bit
                        // key is taken.
                        foreach (var devErr in codes.Items)
                        {
                            if (devErr.BusSpecificBitMapping_VVO == bit)
                            {
                                deviceErrorCode = devErr;
                                break;
                            }
                        }
                        if (deviceErrorCode != null)
                        {
                            if (deviceErrorCode.ErrorCode == activeMainState)
                            {
                                mainError = deviceErrorCode;
                            }
                            else
                            {
                                expandList.Add(deviceErrorCode);
                            }
                        }
                        else
                        {
                            // An active bit that is missing from the table still yields a
                            // placeholder entry rather than being skipped.
                            expandList.Add(new DeviceErrorCode(DeviceErrorCode.enErrorCategories.None, -1, "27024", "?"));  // unbekannter Status
                        }
                    }
                }
            }

            // Sorting uses DeviceErrorCode's own ordering. It runs before the insert, so the
            // main-state entry stays at index 0 whatever that ordering is.
            expandList.Sort();
            if (mainError != null)
            {
                expandList.Insert(0, mainError);
            }

            // Every set bit adds an entry, whether directly, as a placeholder or as the inserted
            // main-state entry. The list is therefore empty only when no bit was set. In that case
            // a nonzero namurState and activeMainState still produce one synthesized entry, whose
            // category is derived from namurState.
            if ((expandList.Count == 0) && (namurState != 0)&& (activeMainState != 0))
            {
                expandList.Add(new DeviceErrorCode(DeviceErrorCode.GetDeviceErrorCode(namurState), activeMainState, string.Empty, ""));
            }

            return expandList;
        }

        /// <summary>
        /// Searches the error-code table linearly for the first entry with the given code. It
        /// returns null when the table is missing or no entry matches.
        /// </summary>
        [DtmFunction("Sucht Status in Gerätestatus-Liste")]
        [UsedVariables()]
        [UsedFunctions()]
        public DeviceErrorCode GetDeviceErrorCode(DtmMethodArgument arg, int errorCode)
        {
            DeviceErrorCodes codes = arg.Context.DeviceErrorCodes?.GetData() as DeviceErrorCodes;

            if (codes == null)
                return null;

            foreach (var state in codes.Items)
            {
                if (state.ErrorCode == errorCode)
                {
                    return state;
                }
            }
            return null;
        }


        // Voralustwahl für Unterstützte ISCO-Formeln auf der "Application" Seite des LinAssistent
        // <FlowIscoFlumeTypeList>
        [DtmFunction("Liste für ISCO-Parshall Gerinnetyp")]
        [UsedVariables("LinAssist_Flow_IscoFlowUnit")]
        [UsedFunctions("FlumeSelectionList")]
        public SelectionList FlowIscoFlumeTypeList(DtmMethodArgument arg)
        {
            // Null is returned when the context holds no flume data.
            var flumes = arg.Context.IscoParshalFlumes?.GetData() as FlowChannelList;
            if (flumes == null)
                return null;
            // The unit variable's value goes through UnitList.GetHartUnit, built from the
            // context's unit table selection, and the result is cast to FlowUnit and selected on
            // the flume list. This must happen before FlumeSelectionList is called, so the list is
            // built for that unit.
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);
            flumes.SelectUnit((FlowUnit)units.GetHartUnit(
                arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt));
            // The empty list created here is replaced by the list that FlumeSelectionList returns.
            SelectionList list = new SelectionList();
            list = flumes.FlumeSelectionList();
            return list;
        }

        // <LinAssistVesselTypeList>
        [DtmFunction("Liste der möglichen Behälterformen")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LinAssistVesselTypeList(DtmMethodArgument arg)
        {
            // Keys 1 to 4 are the values that LinAssist_VesselType takes. The visibility methods
            // below test 1 (cylinder), 2 (inclined cylinder) and 3 (sphere), so any renumbering
            // here must be repeated there.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("101550000"))); //Zylinder
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("3004")));    //Zylinder mit Neigungswinkel
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("1039")));    //Sphere / Kugelbehälter
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("104950000"))); //User Defined / benutzerdefiniert
            return list;
        }

        // <LinAssistVesselTypeUnitList>
        [DtmFunction("Liste der möglichen Maßeinheiten zur Erfassung der Behältermaße")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LinAssistVesselTypeUnitList(DtmMethodArgument arg)
        {
            // Keys are HART unit codes from the set that IsHartDistanceUnit accepts. Feet and inch
            // are offered only when CheckSiUnit returns false. The finished list is then passed
            // through UnitList.GetUnitCodeFromHartList with the context, and its result replaces
            // the list.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(45, "m")); // meter
            list.Items.Add(new SelctionListItem(49, "mm")); // millimeter
            if (!CheckSiUnit(arg))
                {
                list.Items.Add(new SelctionListItem(44, "ft")); // feet
                list.Items.Add(new SelctionListItem(47, "in")); // inch
                }
            list = UnitList.GetUnitCodeFromHartList(list, arg.Context);

            return list;
        }

        // <LinAssistOptVesselSizeList>
        [DtmFunction("Liste der möglichen Maßeinheiten zur Erfassung der Behältermaße")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LinAssistOptVesselSizeList(DtmMethodArgument arg)
        {
            // Key 0 means the vessel dimensions are known and key 1 that they are not.
            // LinAssistVesselSizeCylindricalPartVisible and LinAssistVesselSizeInnerHeightVisible
            // test exactly these two values.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("Miller_sId_150925_131052"))); // Bekannt
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Miller_sId_150925_140026"))); // Nicht bekannt

            return list;
        }

        // <LinAssistLowerEndSeries>
        [DtmFunction("Liste der möglichen Bauformen des unteren Abschlusses")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions()]
        public SelectionList LinAssistLowerEndSeries(DtmMethodArgument arg)
        {
            // Keys 0, 1, 2, 4, 5 and 7 are always offered, and key 3 is not used.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("baker_sId_70")));      //Flat
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("baker_sId_71")));      //Round
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("baker_sId_72")));      //Conic
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("102050000")));          //Kugel
            list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("106550000")));          //Schraeg-L
            list.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("baker_sId_67")));      //Benutzerdefiniert
            // Key 6 is added only for vessel type 1, or when arg.GenerateMaxEnumList is set. In
            // that second case the list contains it even for vessel types that would not offer it.
            if ((arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1) || arg.GenerateMaxEnumList)
                list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("miller_sId_243")));     // Kegel Design-D
            return list;
        }

        // <LinAssistUpperEndSeries>
        [DtmFunction("Liste der möglichen Bauformen des oberen Abschlusses")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LinAssistUpperEndSeries(DtmMethodArgument arg)
        {
            // Uses the same keys and texts as the lower-end list but without key 6, so both
            // end-series variables share one numbering.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("baker_sId_70")));      //Flat
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("baker_sId_71")));      //Round
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("baker_sId_72")));      //Conic
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("102050000")));          //Kugel
            list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("106550000")));          //Schraeg-L
            list.Items.Add(new SelctionListItem(7, arg.Dictionary.Text("baker_sId_67")));      //Benutzerdefiniert
            // "Kegel" ist nicht als oberer Abschluss verfügbar, daher nicht anbieten
            return list;
        }

        [DtmFunction("Vorauswahlliste für Gerinnetypen auf Assistentenseite 'Anwendung'")]
        [UsedVariables()]
        [UsedFunctions()]
        public SelectionList LinAssistFlowLinTypeList(DtmMethodArgument arg)
        {
            // The keys here are the strings "1" to "5", unlike the integer keys of the other lists
            // in this class.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Baker_sId_160301_082614"))); // Venturi E01 02 03
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("Baker_sId_160301_082630"))); // Trapezoidal E02 03
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("Baker_sId_160301_082644"))); // Parshall E04..
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("Baker_sId_160301_082704"))); // US-Parshall V05..
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("SmithK_sId_200519_104900"))); // ISCO-Parshall V06..
            return list;
        }

        // <LinAssistOptVesselSizeVisible>
        [DtmFunction("Vorauswahl der bekannten Behältermaße")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions()]
        public bool LinAssistOptVesselSizeVisible(DtmMethodArgument arg)
        {
            // The known/unknown size choice is shown only for vessel type 1.
            if (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1) //Zylinder ?
                return true;
            return false;
        }

        //<LinAssistVesselSizeCylindricalPartVisible>
        [DtmFunction("Höhe des zylindrischen Teils")]
        [UsedVariables("LinAssist_VesselType,LinAssist_OptVesselSize")]
        [UsedFunctions()]
        public bool LinAssistVesselSizeCylindricalPartVisible(DtmMethodArgument arg)
        {
            // Two conditions make the cylindrical height visible. The first is any type other than
            // 3 when LinAssist_OptVesselSize is 1 (dimensions not known); the second is type 2
            // regardless of that choice. Example: type 2 with size known (0) gives true through
            // the second test, while type 1 with size known gives false.
            if ((arg.Variables.GetVariable("LinAssist_VesselType").ValueInt) != 3 && (arg.Variables.GetVariable("LinAssist_OptVesselSize").ValueInt == 1))   //Kein Kugelbehälter und Abmessungen nicht bekannt ?
                return true;
            if ((arg.Variables.GetVariable("LinAssist_VesselType").ValueInt) == 2)   //Zylinder mit Neigungswinkel?
                return true;
            return false;
        }
        //<LinAssistVesselSizeInclinationAngleVisible>
        [DtmFunction("Sichtbarkeit des Neigungswinkels")]
        [UsedVariables("LinAssist_VesselType")]
        [UsedFunctions()]
        public bool LinAssistVesselSizeInclinationAngleVisible(DtmMethodArgument arg)
        {
            // Hidden for types 1 and 3; every other value, including 2 and 4, shows it.
            if ((arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1) || (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 3)) // Sphere / Zylinder?
                return false;
            return true;
        }
        //<LinAssistVesselSizeInnerHeightVisible>
        [DtmFunction("Sichtbarkeit Gesamthöhe (Innenmaß)")]
        [UsedVariables("LinAssist_VesselType,LinAssist_OptVesselSize")]
        [UsedFunctions()]
        public bool LinAssistVesselSizeInnerHeightVisible(DtmMethodArgument arg)
        {
            // Shown only for type 1 with dimensions known (0). For type 1 this is the opposite
            // case to the cylindrical-part height, which needs value 1.
            if (arg.Variables.GetVariable("LinAssist_VesselType").ValueInt == 1 && arg.Variables.GetVariable("LinAssist_OptVesselSize").ValueInt == 0)   //Zylinder && Abmessungen bekannt?
                return true;
            return false;
        }
        //<LinAssistUpperEndWallThkVisible>
        [DtmFunction("Sichtbarkeit Oberer Abschluss H1")]
        [UsedVariables("LinAssist_UpperEndSeries")]
        [UsedFunctions()]
        public bool LinAssistUpperEndWallThkVisible(DtmMethodArgument arg)
        {
            // The stored end-series value is cast directly to TankEnd.CapType, so the keys of the
            // end-series lists are read as enum values. The same four cap types also enable the
            // flange height inputs.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                case TankEnd.CapType.D6618:
                    return true;
            }
            return false;
        }
        //<LinAssistLowerEndWallThkVisible>
        [DtmFunction("Sichtbarkeit Oberer Abschluss H1")]
        [UsedVariables("LinAssist_LowerEndSeries")]
        [UsedFunctions()]
        public bool LinAssistLowerEndWallThkVisible(DtmMethodArgument arg)
        {
            // Tests the same four cap types as the upper-end check, but on the lower-end variable.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                case TankEnd.CapType.D6618:
                    return true;
            }
            return false;
        }
        //Sichtbarkeit UnteBorde (List.xml)
        [DtmFunction("Sichtbarkeit Unterer Abschluss-Bordhöhe (h1)")]
        [UsedVariables("LinAssist_LowerEndSeries")]
        [UsedFunctions()]
        public bool LinAssistLowerFlangeHeightH1Visible(DtmMethodArgument arg)
        {
            // The lower flange height h1 appears for exactly the cap types that show the lower
            // wall thickness.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                case TankEnd.CapType.D6618:
                    return true;
            }
            return false;
        }

        //Sichtbarkeit Upper Borde (List.xml)
        [DtmFunction("Sichtbarkeit Oberer Abschluss-Bordhöhe (h1)")]
        [UsedVariables("LinAssist_UpperEndSeries")]
        [UsedFunctions()]
        public bool LinAssistUpperFlangeHeightH1Visible(DtmMethodArgument arg)
        {
            // Uses the same four cap types as LinAssistUpperEndWallThkVisible, so the two
            // upper-end inputs always appear together.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkloepper:
                case TankEnd.CapType.Dkorb:
                case TankEnd.CapType.D6608:
                case TankEnd.CapType.D6618:
                    return true;
            }
            return false;
        }


        //Sichtbarkeit LowerSphereConeLVisible
        [DtmFunction("Sichtbarkeit Unterer Abschluss-Kugel/Kegel/Schraeg-L")]
        [UsedVariables("LinAssist_LowerEndSeries")]
        [UsedFunctions()]
        public bool LinAssistLowerSphereConeLVisible(DtmMethodArgument arg)
        {
            // Visible for Dkugel, Dkegel and DSchraeg; every other cap type falls through to
            // false.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkugel:
                case TankEnd.CapType.Dkegel:
                case TankEnd.CapType.DSchraeg:
                    return true;
                default:
                    break;
            }
            return false;
        }
        //Sichtbarkeit UpperSphereConeLVisible
        [DtmFunction("Sichtbarkeit Oberer Abschluss-Kugel/Kegel/Schraeg-L")]
        [UsedVariables("LinAssist_UpperEndSeries")]
        [UsedFunctions()]
        public bool LinAssistUpperSphereConeLVisible(DtmMethodArgument arg)
        {
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkugel:
                case TankEnd.CapType.Dkegel:
                case TankEnd.CapType.DSchraeg:
                    return true;
            }
            return false;
        }


        //Sichtbarkeit LowerConeDVisible
        [DtmFunction("Sichtbarkeit Unterer Abschluss-Kegel-D")]
        [UsedVariables("LinAssist_LowerEndSeries")]
        [UsedFunctions()]
        public bool LinAssistLowerConeDVisible(DtmMethodArgument arg)
        {
            // Only Dkegel shows this input for the lower end.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_LowerEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkegel:
                    return true;
            }
            return false;
        }
        //Sichtbarkeit UpperConeDVisible
        [DtmFunction("Sichtbarkeit Oberer Abschluss-Kegel-D")]
        [UsedVariables("LinAssist_UpperEndSeries")]
        [UsedFunctions()]
        public bool LinAssistUpperConeDVisible(DtmMethodArgument arg)
        {
            // Same test as the lower-end version, applied to the upper-end variable.
            TankEnd.CapType EndType = (TankEnd.CapType)arg.Variables.GetVariable("LinAssist_UpperEndSeries").ValueInt;
            switch (EndType)
            {
                case TankEnd.CapType.Dkegel:
                    return true;
            }
            return false;
        }


        //<WhgVisible>
        [DtmFunction("Sichtbarkeit WHG")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool WhgVisible(DtmMethodArgument arg)
        {
            // Visibility comes from the device type's approval data rather than from any variable.
            return arg.Context.TypeData.ApprovalWhg;
        }

        //<SilVisible>
        [DtmFunction("Sichtbarkeit SIL")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool SilVisible(DtmMethodArgument arg)
        {
            return arg.Context.TypeData.ApprovalSil;
        }

        // checks the HART UnitCode understand list distance unit
        public static bool IsHartDistanceUnit(int unitCode)
        {
            // Accepts the five HART codes listed below; any other code gives false.
            bool ret = false;
            switch (unitCode)
            {
                case 44:    //ft
                case 45:    //m
                case 47:    //in
                case 48:    //cm
                case 49:    //mm
                    ret = true;
                    break;
            };
            return ret;
        }

        public static bool IsHartPressureUnit(int unitCode)
        {
            // Tests membership against a fixed set of twelve HART unit codes, so the order of the
            // codes has no effect.
            var list = new[]
            {
                8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13,
            };
            return list.Contains(unitCode);
        }

         // Optinen für Linearisierunsassistent freigeben/sperren
        // <LinAssistModeTankCalculationEnabled>
        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool LinAssistModeTankCalculationEnabled(DtmMethodArgument arg)
        {
            // All five LinAssistMode...Enabled switches return true in the base class. Each one is
            // virtual, so a derived class can override it to withhold that mode.
            return true;
        }


        // <LinAssistModeFlowCurveEnabled>
        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool LinAssistModeFlowCurveEnabled(DtmMethodArgument arg)
        {
            return true;
        }

        // <LinAssistModeOfflineTableEnabled>
        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool LinAssistModeOfflineTableEnabled(DtmMethodArgument arg)
        {
            return true;
        }

        // <LinAssistModeOnlineTableEnabled>
        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool LinAssistModeOnlineTableEnabled(DtmMethodArgument arg)
        {
            return true;
        }

        // <LinAssistModeImportTableEnabled>
        [DtmFunction("Optinen für Linearisierunsassistent freigeben/sperren")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool LinAssistModeImportTableEnabled(DtmMethodArgument arg)
        {
            return true;
        }

        [DtmFunction("Dummy: Wird wg. EDD benötigt")]
        [UsedVariables()]
        [UsedFunctions()]
        public void PostReadDeviceName(DtmMethodArgument arg)
        {
        }


        /// <summary>
        /// Returns the device-test results parsed from the JSON string in DeviceTest_Result and
        /// caches them in _metrologyTestResults. The string is parsed again only when it differs
        /// from the one last seen, so repeated calls with an unchanged variable reuse the same
        /// object. An empty or missing variable gives a default-constructed result, and so does a
        /// string the deserializer rejects.
        /// </summary>
        public MetrologyTestResults GetMetrologyTestResults(DtmMethodArgument arg)
        {
            string tmp = arg.Variables.GetVariableOrDefault("DeviceTest_Result", string.Empty).ValueStr;

            if (_metrologyTestResults == null || _metrologyTestResultsSerialized != tmp)
            {
                _metrologyTestResults = new MetrologyTestResults();

                // The string is remembered before parsing. A string that fails to parse is
                // therefore not parsed again on every call, and its default result stays cached
                // until the variable changes.
                _metrologyTestResultsSerialized = tmp;

                if (!String.IsNullOrEmpty(_metrologyTestResultsSerialized))
                {
                    try
                    {
                        _metrologyTestResults = Newtonsoft.Json.JsonConvert.DeserializeObject<MetrologyTestResults>(_metrologyTestResultsSerialized);
                    }
                    catch
                    {
                        _metrologyTestResults = new MetrologyTestResults();
                    }
                }
            }

            return _metrologyTestResults;
        }



        [DtmFunction("SIL-Wiederholungstest oder Gerätetest?")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsSilProofTest(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceTest_IsSilTest").ValueBool;
        }

        [DtmFunction("Ist der Gerätetest bzw. SIL-Wiederholungstest fertig?")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsDeviceTestFinished(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceTest_IsTestFinished").ValueBool;
        }

        [DtmFunction("Läuft der Gerätetest bzw. SIL-Wiederholungstest noch?")]
        [UsedVariables()]
        [UsedFunctions()]
        public bool IsDeviceTestRunning(DtmMethodArgument arg)
        {
            // Any state not flagged as finished counts as running, including a test that was never
            // started.
            return !IsDeviceTestFinished(arg);
        }

        [DtmFunction("Label des Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual string LabelIdDeviceTest(DtmMethodArgument arg)
        {
            // Called for its side effect of refreshing _metrologyTestResults, which the next line
            // reads.
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsDeviceTestSuccessfull ? "Baker_sId_510" : "SmithK_sId_180926_111456";
        }

        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconDeviceTest(DtmMethodArgument arg)
        {
            // Uses the same refresh-then-read step; the two GetFontIcon code points give the
            // passed and failed icons.
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsDeviceTestSuccessfull ? GetFontIcon(0xE95E) : GetFontIcon(0xE995);
        }


        [DtmFunction("Farbe des Icons für das Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconColorDeviceTest(DtmMethodArgument arg)
        {
            // Uses the same condition as LabelIconDeviceTest, so the icon and its colour follow
            // the overall result together.
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsDeviceTestSuccessfull ? COLOR_TEST_OK : COLOR_TEST_FAILED;
        }


        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconDeviceTest_TestStatusSignals(DtmMethodArgument arg)
        {
            // Reflects only the status-signal part of the test, not the overall result.
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsStatusSignalsTestSuccessfull ? GetFontIcon(0xE95E) : GetFontIcon(0xE995);
        }


        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconColor_TestStatusSignals(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);

            return _metrologyTestResults.IsStatusSignalsTestSuccessfull ? COLOR_TEST_OK : COLOR_TEST_FAILED;
        }


        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconDeviceTest_TestCurrentOutput(DtmMethodArgument arg)
        {
            // A current-output result that was never recorded (null) shows the failure icon, the
            // same as an explicit false.
            GetMetrologyTestResults(arg);

            return !_metrologyTestResults.IsCurrentTestSuccessfull.HasValue || !_metrologyTestResults.IsCurrentTestSuccessfull.Value ? GetFontIcon(0xE995) : GetFontIcon(0xE95E);
        }


        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables()]
        [UsedFunctions()]
        public string LabelIconColor_TestCurrentOutput(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);

            // Null counts as failed here too, so this colour uses the same condition as the
            // current-output icon.
            return !_metrologyTestResults.IsCurrentTestSuccessfull.HasValue || !_metrologyTestResults.IsCurrentTestSuccessfull.Value ? COLOR_TEST_FAILED : COLOR_TEST_OK;
        }


        [DtmFunction("Prüfung Stromausgang?")]
        [UsedVariables()]
        [UsedFunctions()]
        public virtual bool TestCurrentOutputVisible(DtmMethodArgument arg)
        {
            // Visible only after the test has finished, and only if it passed overall and a
            // current-output result was recorded, whether that result is true or false.
            if (IsDeviceTestFinished(arg))
            {
                GetMetrologyTestResults(arg);
                return _metrologyTestResults.IsDeviceTestSuccessfull && _metrologyTestResults.IsCurrentTestSuccessfull.HasValue;
            }
            return false;
        }
    }
}
