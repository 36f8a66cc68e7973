/*
 * Supplies device-specific functions that the runtime calls for this device type, overriding or
 * adding to those inherited from P3FmcwFunctions. Most methods take a DtmMethodArgument whose
 * Variables, Dictionary and Context carry the device's instance variables, localized texts and
 * type data. The methods build status text from state variables and GetErrorList, hash nine
 * linearization variables, fill selection lists for units, channel types and operating modes,
 * return decimal-place counts per unit, and decide which linearization-assistant page comes next.
 * Bus type, read either from DeviceTypeId or through IsPa, IsHart and IsProfinetOrEthernet,
 * decides whether PA function block variables or Level_Scaling variables are used.
 * LinAssistAdjustUnitList writes DeviceUnits_PhysicalValueUnit when the current unit is not in its
 * list, so calling it can change what the other functions then read.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using DeviceDescription;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using GUI;
    using Tank;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

    /// <summary>
    /// Puls P4 Functions
    /// </summary>
    [Guid("BE1E8E04-BBBF-4B11-9556-A9A2EF0025C3")]
    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Id des Usereinheit
        /// </summary>
        public const int UserDefinedUnitNo = 245;

        #region Functions for Edd and Basic Function DLL

        /// <summary>
        /// Name des Geräte-Bitmaps
        /// </summary>
        /// <param name="thisDeviceInfo">Informationen über den vollständigen Gerätetyp</param>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Dateiname des Bitmaps</returns>
        [DtmFunctionAttribute("Dateiname des Gerätebilds")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string DeviceBitmapFile(VvoDeviceTypeInfo thisDeviceInfo, DtmMethodArgument arg)
        {
            // Returns the same file name for every device type and argument; neither parameter is
            // read.
            return "F-PS64.png";
        }

        /// <summary>
        /// Neuer Zugriffschutz ohne übertragen des Gerätentsperrcodes
        /// </summary>
        /// <returns>Bool</returns>
        [DtmFunctionAttribute("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAccesProtectionV2()
        {
            // Returns true with no condition, so every device handled by this class takes the true
            // branch of whatever checks this override.
            return true;
        }

        /// <summary>
        /// Gerätestatus mit Fehlertext
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Fehlermeldung</returns>
        [DtmFunctionAttribute("Gerätestatus mit Fehlertext ausgeben")]
        [UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState,ZalvarenStates_Active")]
        [UsedFunctions("")]
        public override string DeviceStatusAsciiValueFunction(DtmMethodArgument arg)
        {
            string result;

            // All three inputs come from the same variable set; the active-error bytes are read
            // later, and only when a status is present.
            string deviceStatusAscii = arg.Variables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").ValueStr;
            int zalvarenState = arg.Variables.GetVariable("ZalvarenState").ValueInt;
            int namurState = arg.Variables.GetVariable("NamurState").ValueInt;

            // An empty ASCII status or a state of zero each count as no error. In that case the
            // active-error list is never built, so entries in ZalvarenStates_Active have no effect
            // on the text.
            if (deviceStatusAscii == string.Empty || zalvarenState == 0)
            {
                result = arg.Dictionary.Text("5"); // Kein Fehler vorhanden
            }
            else
            {
                result = deviceStatusAscii;
                // ZalvarenStates_Active holds a hex string that is turned into bytes. The error
                // list is built from those bytes together with both state values.
                var errors = GetErrorList(arg, ByteArray.HexToBytes(arg.Variables.GetVariable("ZalvarenStates_Active").ValueStr), zalvarenState, namurState);
                // Only more than one entry switches to the count text. With zero or one entry the
                // raw ASCII status is kept. Example: three active errors give "3 " followed by the
                // dictionary text for multiple errors.
                if (errors.Count > 1)
                {
                    result = string.Format("{0} {1}", errors.Count, arg.Dictionary.Text("DevA_sId_210723_141816")); // mehrere Fehler vorhanden
                }
                else
                {
                    // At this point result still equals deviceStatusAscii, so this is the same
                    // test as in the detailed variant. "---" is returned bare; any other text gets
                    // the status text for zalvarenState appended, giving for example "X (status)".
                    if (result != "---")
                    {
                        result += " (" + GetStatusText(arg, zalvarenState) + ")";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gerätestatus mit Fehlertext (Gibt eine Liste der aktiven Fehler zurück)
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Fehlermeldung</returns>
        [DtmFunctionAttribute("Detaillierter Gerätestatus mit Fehlertext ausgeben")]
        [UsedVariables("DeviceStatusAscii_DeviceStatusAscii,ZalvarenState,ZalvarenStates_Active")]
        [UsedFunctions("")]
        public object DeviceStatusAsciiDetailedValueFunction(DtmMethodArgument arg)
        {
            // The method is typed object because it returns either a string, as in the plain
            // status function, or a List<string> when several errors are active.
            string result;

            string deviceStatusAscii = arg.Variables.GetVariable("DeviceStatusAscii_DeviceStatusAscii").ValueStr;
            int zalvarenState = arg.Variables.GetVariable("ZalvarenState").ValueInt;
            int namurState = arg.Variables.GetVariable("NamurState").ValueInt;

            if (deviceStatusAscii == string.Empty || zalvarenState == 0)
            {
                result = arg.Dictionary.Text("5"); // Kein Fehler vorhanden
            }
            else
            {
                result = deviceStatusAscii;
                // Same error list as the plain status function, built from the hex bytes of
                // ZalvarenStates_Active and both state values.
                var errors = GetErrorList(arg, ByteArray.HexToBytes(arg.Variables.GetVariable("ZalvarenStates_Active").ValueStr), zalvarenState, namurState);
                if (errors.Count > 1)
                {
                    // Here a List<string> is returned instead of a count, so callers must check
                    // the runtime type of the result. Each entry is the category id, the error
                    // code padded to three digits and the status text; an error code of 7 yields
                    // "...007 (status)". The status text depends only on zalvarenState, so every
                    // entry gets the same suffix.
                    return errors.Select(item => item.CategoryId + item.ErrorCode.ToString("000") + " (" + GetStatusText(arg, zalvarenState) + ")").ToList(); // mehrere Fehler vorhanden
                }
                else
                {
                    if (deviceStatusAscii != "---")
                    {
                        result += " (" + GetStatusText(arg, zalvarenState) + ")";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parametername für den Elektroniktyp der Zusatzelektronik
        /// </summary>
        /// <returns>String</returns>
        [DtmFunctionAttribute("Parametername für den Elektroniktyp der Zusatzelektronik")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameAddElectronicsType()
        {
            // Returns a variable name, not a value; the caller looks the variable up by this
            // string.
            return "DeviceConfig_General_AdditionalElectronicsType";
        }

        /// <summary>
        /// Parametername für Status Parameteränderungsspeicher
        /// </summary>
        /// <returns>String</returns>
        [DtmFunctionAttribute("Parametername für Status Parameteränderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ParamModifStorageStatus()
        {
            // Returns a variable name for the caller to read, not the status itself.
            return "ParameterModificationStorageStatus1_CurrentParameterModificationId";
        }

        /// <summary>
        /// Parametername für Status Security-Änderungsspeicher
        /// </summary>
        /// <returns>String</returns>
        [DtmFunctionAttribute("Parametername für Status Security-Änderungsspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string SecurityStorageStatus()
        {
            // Returns a variable name for the caller to read, not the status itself.
            return "SecurityEventStorageStatus_CurrentSecurityEventId";
        }

        /// <summary>
        /// Berechnet SHA256 Hash der linearisierungsrelevanten Parameter um z.B. nachträgliche Änderungen des Abgleichs zu erkennen.
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Hashwert</returns>
        [DtmFunctionAttribute("Berechnet SHA256 Hash der linearisierungsrelevanten Parameter um z.B. nachträgliche Änderungen des Abgleichs zu erkennen")]
        [UsedVariables("Level_AdjustmentData_MaxPercentValue,Level_AdjustmentData_MinPercentValue,Level_AdjustmentData_MaxPhysicalValue,Level_AdjustmentData_MinPhysicalValue,DeviceUnits_PhysicalValueUnit,LinarizationCurve_CurveType,Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue,Level_Scaling_ScalingUnit")]
        [UsedFunctions("")]
        public override byte[] GetHashOfLinearizationRelevantParameters(DtmMethodArgument arg)
        {
            string[] lin;
            // Only the pb bus type takes this branch; pb2, ff, ff2 and every other bus type use
            // the Level_Scaling variables. The first six names are shared by both branches, and
            // only the last three scaling entries differ.
            if (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                lin = new[] { "Level_AdjustmentData_MaxPercentValue", "Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MaxPhysicalValue",
                                  "Level_AdjustmentData_MinPhysicalValue", "DeviceUnits_PhysicalValueUnit", "LinarizationCurve_CurveType", "PA_FB1_OutScale_HiScale",
                                  "PA_FB1_OutScale_LoScale", "PA_FB1_OutScale_UnitCode" };
            }
            else
            {
                lin = new[] { "Level_AdjustmentData_MaxPercentValue", "Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MaxPhysicalValue",
                                  "Level_AdjustmentData_MinPhysicalValue", "DeviceUnits_PhysicalValueUnit", "LinarizationCurve_CurveType",
                                  "Level_Scaling_MaxScaledValue", "Level_Scaling_MinScaledValue", "Level_Scaling_ScalingUnit" };
            }

            // The nine values are joined in list order with no separator, so the order of the
            // names above is part of the hash input and changing it changes the hash.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < lin.Length; i++)
            {
                // Every variable, unit codes and curve type included, is read through ValueDbl and
                // narrowed to float. Differences finer than float precision therefore produce the
                // same text and the same hash.
                float valueFloat = (float)arg.Variables.GetVariable(lin[i]).ValueDbl; // Konvertii in Float
                // float.ToString follows the current culture. Replacing commas with dots makes a
                // comma-decimal display give the same text as a dot-decimal one, for example "1,5"
                // becomes "1.5", so the hash does not depend on the UI language.
                sb.Append(valueFloat.ToString().Replace(",", ".")); // Replacements bei Display in anderer Sprache
            }

            // The ASCII bytes of the joined text go to Encryption.CreateHash, and its result is
            // returned unchanged.
            byte[] hash = Encryption.CreateHash(ByteArray.AsciiToByteArray(sb.ToString()));
            return hash;
        }

        /// <summary>
        /// Liste von Meter Einheiten
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Liste von Längeneinheiten für den Berechnungsassistenten der Linearisierung")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList LinAssistAdjustUnitList(DtmMethodArgument arg)
        {
            int[] unitLengthCodes = new int[] { 44, 45, 47, 48, 49 }; // ft, m, in, cm, mm

            SelectionList list = new SelectionList();
            list.Size = "2";
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            for (int i = 0; i < unitLengthCodes.Length; i++)
            {
                // Each HART code is replaced in place by the code of the device's own unit table.
                // Item values, labels and the comparison with the current unit below then all use
                // that same table.
                unitLengthCodes[i] = UnitList.GetUnitCodeFromHart(unitLengthCodes[i], arg.Context.TypeData.UnitTableSelection);
            }

            // The array returned by CheckSiLimited replaces the converted one, so only its codes
            // are listed and tested against the current unit.
            unitLengthCodes = CheckSiLimited(unitLengthCodes, arg);
            // The current unit is compared as a device-table code, matching the converted codes in
            // the array.
            int actualValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            bool contains = false;
            for (int i = 0; i < unitLengthCodes.Length; i++)
            {
                // The item value is the device-table code as text, and the label comes from the
                // same table through unitList.Unit.
                list.Items.AddExt(new SelctionListItem(unitLengthCodes[i].ToString(), unitList.Unit(unitLengthCodes[i])));
                if (unitLengthCodes[i] == actualValue)
                {
                    contains = true;
                }
            }

            // if no unit is selected until yet the actual value is overwritten by SI unit
            if (!contains)
            {
                // Marking the variable Changed makes the fallback count as a user edit, not just a
                // shown value. The written code is the device table code for HART code 45.
                arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = UnitList.GetUnitCodeFromHart(45, arg.Context.TypeData.UnitTableSelection); // m
                // The fallback is written while the list is being built, so merely generating the
                // list changes the variable and its status whenever the current unit is not among
                // the listed codes.
                arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Status = InstanceDataStatusTypes.validModified;
            }

            return list;
        }

        /// <summary>
        /// Label-Text mit Volumen Ausblendbereich H2
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste als string</returns>
        [DtmFunctionAttribute("Label-Text mit Volumen Ausblendbereich H2")]
        [UsedVariables("LinAssist_VesselTypeUnit, DeviceUnits_PhysicalValueUnit, Level_Scaling_ScalingUnit,PA_FB1_OutScale_UnitCode, Level_Scaling_DecimalPlacesDisplay,PA_FB1_OutScale_DecPoint, LinAssist_FadingOutH2")]
        [UsedFunctions("")]
        public string LinAssistFadingOutH2VolumeText(DtmMethodArgument arg)
        {
            // The tank is rebuilt from the assistant variables on every call. Calculate must run
            // before Xp, Yp, HTotal, Vol_100 and Unit are read below.
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);
            tank.Calculate();

            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            int unitTank = arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt;
            int unitDevice = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            int unitScaling = 57;
            int numberScaling = 3;

            // PA devices take the scaling unit and decimal count from the PA function block output
            // scale; all others take them from the Level_Scaling variables.
            if (IsPa(arg))
            {
                unitScaling = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
                numberScaling = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
            }
            else
            {
                unitScaling = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
                numberScaling = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
            }

            // The unit text serves twice: as the key for the volume factor and as the suffix of
            // the label.
            string scalingUnitString = unitList.Unit(unitScaling);

            // The factor is the result of converting the value 1 from the tank unit to the device
            // unit, and it is then used as a multiplier for every height passed on.
            double convertToDeviceUnitFactor = unitList.ConvertUnit(1, unitTank, unitDevice, 1);  // tank unit -> device unit
            // Volumes are converted by unit text, from the tank's own unit to the scaling unit, so
            // the table's full volume is already in the unit that is shown.
            double convertToScalingUnitFactor = TankDefinitionBase.VolumeFactor(tank.Unit, scalingUnitString); // tank unit -> scaling unit

            // Builds one zero per decimal place; a count of 2 gives "0.00". A negative count makes
            // the string constructor throw ArgumentOutOfRangeException.
            string format = "0." + new string('0', numberScaling);

            bool bearing = false;
            // The table is built from the tank contour points, the total height in the device unit
            // and the full volume in the scaling unit. The remaining arguments are the fixed
            // values 1, 0 and 0, and bearing is false.
            LinTabManagerPlicsLightBase tabManager = LinTabManagerPlicsLightBase.GetManagerFromParameters(tank.Xp, tank.Yp, 1, tank.HTotal * convertToDeviceUnitFactor, tank.Vol_100 * convertToScalingUnitFactor, 0, 0, bearing);

            // The H2 height is scaled by the same factor as the table height before lookup.
            // GetVolume then returns a volume in the scaling unit, which is formatted and joined
            // with the dictionary text and the unit, separated by spaces.
            string text = string.Format("{0} {1} {2}", arg.Dictionary.Text("6098"), tabManager.GetVolume((float)(arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl * convertToDeviceUnitFactor)).ToString(format), scalingUnitString);
            return text;
        }

        /// <summary>
        /// Feinauswahl für Gerinnetypen auf Assistentenseite 'Anwendung'
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Feinauswahl für Gerinnetypen auf Assistentenseite 'Anwendung'")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public SelectionList LinAssistFlowOpenChannelTypeList(DtmMethodArgument arg)
        {
            var resultList = new SelectionList();
            // When the maximum list is requested, the items of all six groups are returned in
            // group order, whatever group is currently selected.
            if (arg.GenerateMaxEnumList)
            {
                resultList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                resultList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                resultList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")));

                resultList.Items.AddExt(new SelctionListItem("241", arg.Dictionary.Text("DevB_sId_160301_082432"))); // H-Flume
                resultList.Items.AddExt(new SelctionListItem("242", arg.Dictionary.Text("DevB_sId_160301_082450"))); // U-Flume
                resultList.Items.AddExt(new SelctionListItem("243", arg.Dictionary.Text("DevB_sId_160301_165558"))); // H-Venturi-Flume

                resultList.Items.AddExt(new SelctionListItem("244", arg.Dictionary.Text("DevB_sId_160301_082520"))); // Parschall U-Flume o. U-Flume Formel
                resultList.Items.AddExt(new SelctionListItem("245", arg.Dictionary.Text("DevB_sId_160301_082532"))); // Thomson-W-reir
                resultList.Items.AddExt(new SelctionListItem("246", arg.Dictionary.Text("DevB_sId_160301_082545"))); // rechteckiges-W-üw

                resultList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("DevC_sId_772"))); // H-Formel
                resultList.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("DevC_sId_771"))); // U-Formel

                resultList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("DevD_sId_200519_104900"))); // suk - Sonderflumeformel

                resultList.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007"))); // Tabelle-Q/h
            }
            else
            {
                // Otherwise only the items of the selected group are added; any group value
                // outside 1 to 6 gives an empty list.
                switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
                {
                    case 1:
                        resultList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")));
                        resultList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")));
                        resultList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")));
                        break;
                    case 2:
                        resultList.Items.AddExt(new SelctionListItem("241", arg.Dictionary.Text("DevB_sId_160301_082432"))); // H-Flume
                        resultList.Items.AddExt(new SelctionListItem("242", arg.Dictionary.Text("DevB_sId_160301_082450"))); // U-Flume
                        resultList.Items.AddExt(new SelctionListItem("243", arg.Dictionary.Text("DevB_sId_160301_165558"))); // H-Venturi-Flume

                        resultList.Items.AddExt(new SelctionListItem("244", arg.Dictionary.Text("DevB_sId_160301_082520"))); // Parschall U-Flume o. U-Flume Formel
                        resultList.Items.AddExt(new SelctionListItem("245", arg.Dictionary.Text("DevB_sId_160301_082532"))); // Thomson-W-reir
                        resultList.Items.AddExt(new SelctionListItem("246", arg.Dictionary.Text("DevB_sId_160301_082545"))); // rechteckiges-W-üw
                        break;
                    case 3:
                        resultList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("DevC_sId_772"))); // H-Formel
                        break;
                    case 4:
                        resultList.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("DevC_sId_771"))); // U-Formel
                        break;
                    case 5:
                        resultList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("DevD_sId_200519_104900"))); // suk - Sonderflumeformel
                        break;
                    case 6:
                        resultList.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007"))); // Tabelle-Q/h
                        break;
                }
            }

            return resultList;
        }

        /// <summary>
        /// Liste der möglichen Durchflusseinheiten (via ISCO)
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Liste der möglichen Durchflusseinheiten (ISCO)")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("GetUnitCodeFromHart")]
        public SelectionList FlowIscoFlowUnitList(DtmMethodArgument arg)
        {
            // Labels are looked up in the HART table by HART code, while the item values are
            // converted to the device's codes through arg.Context.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            int unitMeter = UnitList.GetUnitCodeFromHart(45, arg.Context); // m
            int unitMillimeter = UnitList.GetUnitCodeFromHart(49, arg.Context); // mm
            int unitCentimeter = UnitList.GetUnitCodeFromHart(48, arg.Context); // cm
            int actualValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

            var flowUnitList = new SelectionList();

            // Only metre, centimetre and millimetre give the metric flow units. Any other code,
            // including feet, inch or a non-length unit, falls through to the US list.
            if (actualValue == unitMeter || actualValue == unitCentimeter || actualValue == unitMillimeter)
            {
                // The item value is the converted code passed directly, not as a string as in the
                // other lists.
                flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(24, arg.Context), unitList.Unit(24))); // l/s
                flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(19, arg.Context), unitList.Unit(19))); // m^3/h
            }
            else
            {
                flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(26, arg.Context), unitList.Unit(26))); // ft^3/s
                flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(16, arg.Context), unitList.Unit(16))); // gal/min
                flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(23, arg.Context), unitList.Unit(23))); // Mgal/d
            }

            return flowUnitList;
        }

        /// <summary>
        /// Durchflusseinheit für Formeleingabe
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Durchflusseinheit für Formeleingabe")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,GetUnitCodeFromHart")]
        public SelectionList LinAssistFlowFormulaFlowUnitList(DtmMethodArgument arg)
        {
            var result = new SelectionList();

            int[] availableVolumeUnits = new int[0];

            // These are HART codes: six metric units followed by six US units.
            availableVolumeUnits = new int[]
            {
                24, 17, 138, 28, 131, 19, // Metrische-Units
                22, 16, 136, 26, 15, 130 // US-Units
            };

            // Here CheckSiLimited receives HART codes, because conversion to device codes happens
            // only inside the loop below.
            availableVolumeUnits = CheckSiLimited(availableVolumeUnits, arg);

            UnitList unitList = new UnitList(UnitList.Table.HART);
            for (int i = 0; i < availableVolumeUnits.Length; i++)
            {
                // The value is the converted device code as text, and the label is taken from the
                // HART table by the unconverted code.
                result.Items.AddExt(new SelctionListItem(UnitList.GetUnitCodeFromHart(availableVolumeUnits[i], arg.Context).ToString(), unitList.Unit(availableVolumeUnits[i])));
            }

            return result;
        }

        /// <summary>
        /// Auswahl Powermode
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Auswahl Powermode für SDI-12")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.ZALVARENConnect | DDExportableFieldbusType.Types.SdiBus)]
        public SelectionList Sdi12PowerModeList(DtmMethodArgument arg)
        {
            var result = new SelectionList();

            // Items are listed with value 1 before value 0; the values are not sorted.
            result.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevD_sId_190719_075456")));  // Dauerbetrieb(deprecated)
            result.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevD_sId_190718_142603")));  // Sleepmode

            return result;
        }

        /// <summary>
        /// Auswahl Energieversorgung
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Auswahl Energieversorgung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList PowerSupplyModeList(DtmMethodArgument arg)
        {
            var result = new SelectionList();

            // The two supply modes use values 0 and 1, each with its own dictionary text.
            result.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevE_sId_210430_150259")));  // 2 x Batterie + Solar
            result.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevE_sId_210430_150509")));  // externes Netzteil

            return result;
        }

        /// <summary>
        /// Auswahl Betriebsart Frequenzumschaltung Radar
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Auswahlliste</returns>
        [DtmFunctionAttribute("Auswahl Betriebsart Frequenzumschaltung Radar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList RadarModeList(DtmMethodArgument arg)
        {
            var result = new SelectionList();

            // The four modes use values 0 to 3 in ascending order, each with its own dictionary
            // text.
            result.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("DevF_sId_200616_083053")));  // nie
            result.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("DevF_sId_200616_083102")));  // immer
            result.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("DevF_sId_200616_083106")));  // Standardmodus
            result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("DevF_sId_200616_083116")));  // Profimodus

            return result;
        }

        /// <summary>
        /// Berechnet die richtige Formatierung bzw. Anzahl der Nachkommastellen entsprechend der Entfernungseinheit
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunctionAttribute("Richtige Formatierung des Messwerts")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int FormatInfoPnFbDistanceUnit(DtmMethodArgument arg)
        {
            // Distance and level both read DeviceUnits_PhysicalValueUnit, so this method and the
            // level variant return the same count from the inherited FormatInfo.
            return this.FormatInfo(arg, arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
        }

        /// <summary>
        /// Berechnet die richtige Formatierung bzw. Anzahl der Nachkommastellen entsprechend der Füllhöheneinheit
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunctionAttribute("Richtige Formatierung des Messwerts")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public int FormatInfoPnTbLevelUnit(DtmMethodArgument arg)
        {
            return this.FormatInfo(arg, arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
        }

        /// <summary>
        /// Berechnet die richtige Formatierung bzw. Anzahl der Nachkommastellen entsprechend der Volumeneinheit
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Anzahl der Nachkommastellen</returns>
        [DtmFunctionAttribute("Richtige Formatierung des Messwerts")]
        [UsedVariables("Level_Scaling_ScalingUnit")]
        [UsedFunctions("")]
        public int FormatInfoPnTbVolumeUnit(DtmMethodArgument arg)
        {
            // Volume formatting uses the scaling unit instead of the device unit.
            return this.FormatInfo(arg, arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
        }

        /// <summary>
        /// Darstellung der Anzahl der Stellen nach dem Komma von DeviceUnitPhysicalValue (z.B. für Überfüllsicherung)
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Integer</returns>
        [DtmFunctionAttribute("Formatierung für die eingestellte Geräteeinheit (für Entfernungen über 100m)")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetHartUnit")]
        public override int FormatInfoDeviceUnitExtended(DtmMethodArgument arg)
        {
            int unit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            // The bus type is taken from the device type id and decides which unit table the
            // stored code belongs to.
            var busType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
            switch (busType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                case ZalvarenSubDeviceId.BusTypes.pb2:
                case ZalvarenSubDeviceId.BusTypes.ff2:
                    {
                        var list = new UnitList(UnitList.Table.PB_FF);
                        // On these four bus types the variable holds a code from the PB_FF table.
                        // GetHartUnit maps it back to a HART code so that the switch below can use
                        // HART numbers.
                        unit = list.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                    }

                    break;
                default:
                    break;
            }

            int shiftDecPoint = 0;
            // The base count of 3 decimals is used for metre and feet; the other length units
            // subtract from it.
            int DecPointInch = 3;

            // Decimal places per unit are: mm 0, cm 1, inch 2, metre 3, feet 3, and any other code
            // 3. Example: centimetre gives 3 - 2 = 1.
            switch (unit)
            {
                case 49: // Millimeter
                    shiftDecPoint = DecPointInch - 3;
                    break;
                case 48: // Zentimeter
                    shiftDecPoint = DecPointInch - 2;
                    break;
                case 45: // Meter
                    shiftDecPoint = DecPointInch;
                    break;
                case 47: // Inch
                    shiftDecPoint = DecPointInch - 1;
                    break;
                case 44: // Fuß
                    shiftDecPoint = DecPointInch;
                    break;
                default:
                    shiftDecPoint = 3;
                    break;
            }

            // Clamps any negative count to zero before it is returned.
            if (shiftDecPoint < 0)
            {
                shiftDecPoint = 0;
            }

            return shiftDecPoint;
        }
        #endregion

        #region Functions only used in patches
        /// <summary>
        /// Funktion, um alle Seiten im Linearisierungsassistenten (für Puls P4 / Pls P3 FMCW / Pls P3 FMCW Dual) richtig ein- bzw. ausblenden bzw. zu prüfen, welche Seite betreten werden soll.
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("LinAssist_Gauge_Mode")]
        [UsedFunctions("IsLinAssistFlow, IsLinAssistCalculation,IsLinAssistImport,IsLinAssistGaugingLitres,IsLinAssistBearingTable,IsLinAssistQhTable, CheckNextPageLinAssistSegments, CheckNextPageLinAssistStLyTank, CheckNextPageLinAssistCalcEmptyDistance, CheckNextPageLinAssistCalcHorizontalTankLevel,CheckNextPageLinAssistFlowScaling, CheckNextPageLinAssistCalcHorizontalTankPressure, CheckNextPageLinAssistFlowMcert, CheckNextPageLinAssistFlowFormula, CheckNextPageLinAssistFlowIsco,CheckNextPageLinAssistFlowFixedCurve")]
        public override bool LinAssistBranchAction(DtmMethodArgument arg)
        {
            // Starts as false, so any pair of current page and candidate page not handled below is
            // not entered.
            bool result = false;
            // Name is the current wizard page and ValueToCheck is a candidate next page. The
            // method is asked once per candidate and returns whether that page should be entered.
            switch (arg.WizardData.Name)
            {
                case "LinAssist_LinSelection":
                    if ("LinAssist_Flow_LinType" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistFlow(arg);
                    }
                    else if ("LinAssist_Calc_VesselType" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistCalculation(arg);
                    }
                    else if ("LinAssist_Import_Table" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistImport(arg);
                    }
                    else if ("LinAssist_Gauge_Mode" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistGaugingLitres(arg);
                    }
                    else if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        // The scaling page follows only for bearing or Q/h tables. The plain
                        // variant requires HART or Profinet/Ethernet and the Pa variant requires
                        // IsPa, so the bus decides which of the two pages is used.
                        result = (this.IsLinAssistBearingTable(arg) || this.IsLinAssistQhTable(arg)) && (this.IsHart(arg) || this.IsProfinetOrEthernet(arg));
                    }
                    else if ("LinAssist_Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = (this.IsLinAssistBearingTable(arg) || this.IsLinAssistQhTable(arg)) && this.IsPa(arg);
                    }

                    break;
                case "LinAssist_Calc_VesselType":
                    if ("LinAssist_Calc_Segment" == arg.ValueToCheck)
                    {
                        // Segment and vessel-size pages use opposite results of the same check, so
                        // from this page exactly one of the two is entered for a given state.
                        result = this.CheckNextPageLinAssistSegments(arg);
                    }

                    if ("LinAssist_Calc_VesselSize" == arg.ValueToCheck)
                    {
                        result = !this.CheckNextPageLinAssistSegments(arg);
                    }

                    break;

                case "LinAssist_Calc_VesselSize":
                    if ("LinAssist_Calc_UpperEnd" == arg.ValueToCheck)
                    {
                        // The upper-end page depends on the check, while the fading-out page below
                        // is allowed in every case.
                        result = this.CheckNextPageLinAssistStLyTank(arg);
                    }

                    if ("LinAssist_FadingOut" == arg.ValueToCheck)
                    {
                        result = true;
                    }

                    break;
                case "LinAssist_FadingOut":
                    if ("LinAssist_Calc_EmptyDistance" == arg.ValueToCheck)
                    {
                        // From the fading-out page, the empty-distance and horizontal-tank-level
                        // pages each have their own check.
                        result = this.CheckNextPageLinAssistCalcEmptyDistance(arg);
                    }
                    else if ("LinAssist_Calc_HorizontalTankLevel" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistCalcHorizontalTankLevel(arg);
                    }

                    break;

                case "LinAssist_Flow_LinType":
                    if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        // Flow scaling here is split by bus in the same way as from the selection
                        // page.
                        result = this.CheckNextPageLinAssistFlowScaling(arg) && (this.IsHart(arg) || this.IsProfinetOrEthernet(arg));
                    }
                    else if ("LinAssist_Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistFlowScaling(arg) && this.IsPa(arg);
                    }
                    else
                    {
                        // Any candidate other than the two scaling pages is allowed only when it
                        // is the flow adjustment page.
                        result = "LinAssist_Flow_Adjustment" == arg.ValueToCheck;
                    }

                    break;

                case "LinAssist_Flow_Adjustment":
                    if ("LinAssist_Flow_Mcert" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistFlowMcert(arg);
                    }
                    else if ("LinAssist_Flow_Formula" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistFlowFormula(arg);
                    }
                    else if ("LinAssist_Flow_Isco" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistFlowIsco(arg);
                    }
                    else if ("Scaling" == arg.ValueToCheck)
                    {
                        // The candidate names on this page are "Scaling" and "Scaling_Pa", without
                        // the LinAssist_ prefix used elsewhere, and they are compared literally.
                        result = this.CheckNextPageLinAssistFlowFixedCurve(arg) && (this.IsHart(arg) || this.IsProfinetOrEthernet(arg));
                    }
                    else if ("Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = this.CheckNextPageLinAssistFlowFixedCurve(arg) && this.IsPa(arg);
                    }
                    else if ("SummaryAssist" == arg.ValueToCheck)
                    {
                        // The summary page is allowed regardless of the group or bus.
                        result = true;
                    }

                    break;

                case "LinAssist_Import_Adjustment":
                    if ("Scaling" == arg.ValueToCheck)
                    {
                        // After an import, the scaling page is chosen by bus alone, with no check
                        // on the table type.
                        result = this.IsHart(arg) || this.IsProfinetOrEthernet(arg);
                    }
                    else if ("Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = this.IsPa(arg);
                    }

                    break;

                case "LinAssist_Gauge_Mode":
                    if ("LinAssist_Scaling" == arg.ValueToCheck)
                    {
                        // Gauge mode 0 leads to scaling, split by bus, and mode 1 leads to the
                        // gauge table; any other mode enters neither page.
                        result = (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0) && (this.IsHart(arg) || this.IsProfinetOrEthernet(arg));
                    }
                    else if ("LinAssist_Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0) && this.IsPa(arg);
                    }
                    else if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                    {
                        result = arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 1;
                    }

                    break;

                case "LinAssist_EmptyDistance":
                    if ("LinAssist_Gauge_Table" == arg.ValueToCheck)
                    {
                        // The gauge table follows the empty distance only in litre-gauging mode,
                        // while the summary page is allowed in every case.
                        result = this.IsLinAssistGaugingLitres(arg);
                    }

                    if ("SummaryAssist" == arg.ValueToCheck)
                    {
                        result = true;
                    }

                    break;

                case "LinAssist_Scaling":
                case "LinAssist_Scaling_Pa":
                    // Both scaling variants share the same next pages: the Q/h or bearing table
                    // when that linearization applies, and the empty distance in every case.
                    if ("LinAssist_Qh_Table" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistQhTable(arg);
                    }
                    else if ("LinAssist_Bearing_Table" == arg.ValueToCheck)
                    {
                        result = this.IsLinAssistBearingTable(arg);
                    }

                    if ("LinAssist_EmptyDistance" == arg.ValueToCheck)
                    {
                        result = true;
                    }

                    break;

                case "LinAssist_Flow_Mcert":
                case "LinAssist_Flow_Formula":
                case "LinAssist_Flow_Isco":
                    // Each of the three flow-detail pages leads to flow scaling, split by bus.
                    if ("LinAssist_Flow_Scaling" == arg.ValueToCheck)
                    {
                        result = this.IsHart(arg) || this.IsProfinetOrEthernet(arg);
                    }
                    else if ("LinAssist_Flow_Scaling_Pa" == arg.ValueToCheck)
                    {
                        result = this.IsPa(arg);
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Funktion um Seite ISO-Standard (Mcert 1) aufzurufen
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowMcert(DtmMethodArgument arg)
        {
            // Group 2 is the group whose channel-type list holds items 241 to 246.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 2;
        }

        /// <summary>
        /// Funktion um Formelseite aufzurufen
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowFormula(DtmMethodArgument arg)
        {
            // Group 3 is the group whose channel-type list holds only item 10.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 3;
        }

        /// <summary>
        /// Funktion um Seite ISCO aufzurufen
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Abgleich ermitteln aus: Abmessungen (ISO-Standard)")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowIsco(DtmMethodArgument arg)
        {
            // Group 4 is the group whose channel-type list holds only item 9.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 4;
        }

        /// <summary>
        /// Funktion um Seite Skalierung bei festen Kurven aufzurufen
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Bei festen Kurven auf Seite Skalierung wechseln")]
        [UsedVariables("LinAssist_Flow_OpenChannelType")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowFixedCurve(DtmMethodArgument arg)
        {
            // Reads the channel type, not the group. Types 5, 6 and 8 are the group 1 items of the
            // channel-type list; type 3 also returns true although that list does not offer it.
            switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt)
            {
                case 5:
                case 8:
                case 3:
                case 6:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Funktion um auf Skalierungsseite zu wechseln bei Tabelle Q/h
        /// </summary>
        /// <param name="arg">Methoden-Argument für Funktionsaufruf</param>
        /// <returns>Seite kann betreten werden/nicht.</returns>
        [DtmFunctionAttribute("Bei der Q/h-Tabelle wird Skalierung auswählen")]
        [UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
        [UsedFunctions("")]
        public bool CheckNextPageLinAssistFlowScaling(DtmMethodArgument arg)
        {
            // Group 5 is the group whose channel-type list holds only item 11.
            return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 5;
        }
        #endregion
    }
}
