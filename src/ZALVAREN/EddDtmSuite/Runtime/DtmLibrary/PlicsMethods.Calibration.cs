/*
 * Supplies the calibration callbacks of a device-description runtime: selection lists of unit
 * codes and sensor or medium options, visibility and enable decisions for dialog parameters, input
 * validation, and post-edit and post-read handlers. Each callback receives a DtmMethodArgument and
 * reads instance variables by name through arg.Variables. Device-specific choices come from the
 * measuring type, bus type and device type number that ZalvarenSubDeviceId decodes from the
 * context's device type id. Lists pair a unit code, stored as the item value, with display text
 * from UnitList(2). Several handlers share the Adjust*Physical variables and their Backup copies:
 * PostEditAdjustPhysical, also reached through PostReadAdjustPhysical, fills the backups while
 * DeviceUnit is 153. postEditDeviceUnitCal and PostEditCalMediumType copy them back, and
 * setAdjustPhysicalRanges then recomputes the upper range limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Class for the DTM methods.
    /// </summary>
    public partial class PlicsMethods : DtmMethodsBase
    {
        #region +++ Functions +++

        /// <summary>
        /// Provides a list of pressure units.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>List of pressure units</returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("ApplicationType")]
        [UsedFunctions("")]
        public SelectionList SecondaryValue1PressureList(DtmMethodArgument arg)
        {
            // Builds the secondary value 1 list. ApplicationType 0 gets fourteen codes, and any
            // other value gets only the last ten codes of that set, in the same order. Each item's
            // value is the code as a decimal string and its text is looked up for that code, so
            // the list order is the array order.
            var selectionList = new SelectionList();
            int[] unitArray;

            // Example: ApplicationType 0 yields fourteen items starting with code 48, while
            // ApplicationType 1 yields ten items starting with code 8.
            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0)
            {
                unitArray = new[] { 48, 49, 45, 44, 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; //Level and Pressure
            }
            else
            {
                unitArray = new[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; //Pressure only
            }

            for (int i = 0; i < unitArray.Length; i++)
            {
                // A new UnitList(2) is created for every item here, whereas DeviceUnitListCal
                // builds one instance before its loop.
                UnitList unitLst = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Provides a list of units for secondary value 2.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>List of units</returns>
        [DtmFunction("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SecondaryValue2PressureList(DtmMethodArgument arg)
        {
            // Returns a one-item list holding only unit code 57. No variable is consulted and arg
            // is not read.
            var selectionList = new SelectionList();
            int[] unitArray;
            unitArray = new[] { 57 }; //Valve position

            for (int i = 0; i < unitArray.Length; i++)
            {
                UnitList unitLst = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Provides a list of pressure units for FF secondary value 1.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>List of pressure units</returns>
        [DtmFunction("Liste der Einheiten für FF Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FfSecondaryValue1PressureList(DtmMethodArgument arg)
        {
            // A fixed ten-code list, identical to the non-zero ApplicationType branch of
            // SecondaryValue1PressureList, but returned without looking at ApplicationType.
            var selectionList = new SelectionList();
            int[] unitArray;
            unitArray = new[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 2 }; //Pressure only

            for (int i = 0; i < unitArray.Length; i++)
            {
                UnitList unitLst = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Provides a list of units for FF secondary value 2.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>List of units</returns>
        [DtmFunction("Liste der Einheiten für FF Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList FfSecondaryValue2PressureList(DtmMethodArgument arg)
        {
            // Returns the same single code 57 as SecondaryValue2PressureList, again without
            // reading any variable.
            var selectionList = new SelectionList();
            int[] unitArray;
            unitArray = new[] { 57 }; //Valve position

            for (int i = 0; i < unitArray.Length; i++)
            {
                UnitList unitLst = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// Auswahl der Einheiten für Gesamt-/Teilsummenzähler
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>List of totalizer units</returns>
        [DtmFunction("Liste der Einheiten für Gesamt/Teilsummenzähler")]
        [UsedVariables("FlowUnitGroupSel")]
        [UsedFunctions("")]
        public virtual SelectionList TotalizerUnitList(DtmMethodArgument arg)
        {
            // Code 251 is the fallback list whenever FlowUnitGroupSel is neither 8 nor 9. For
            // example, FlowUnitGroupSel 3 yields one item with value "251".
            SelectionList selectionList = new SelectionList();
            int[] unitArray = new[] { 251 };

            // The two checks are independent ifs that each read the variable again. Because 8 and
            // 9 exclude each other, at most one of them replaces the default; value 8 gives seven
            // codes.
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 8)
                unitArray = new[] { 61, 62, 63, 60, 64, 65, 125 };

            // Value 9 gives eleven codes, replacing the default array.
            if (arg.Variables.GetVariable("FlowUnitGroupSel").ValueInt == 9)
                unitArray = new[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110 };

            for (int i = 0; i < unitArray.Length; i++)
            {
                UnitList unitLst = new UnitList(2);
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }

            return selectionList;
        }

        /// <summary>
        /// EDD-Funktion ValidateDensity - Diese prüft bei Änderung der Dichte die Grenzen des Abgleichs.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns></returns>
        [DtmFunction("Prüft bei Änderung der Dichte die Grenzwerte des Abgleichs")]
        [UsedVariables("ApplicationType,Density,DensityUnitSel,AdjustMinPhysical,DeviceUnit,AdjustMaxPhysical," +
                       "AdjustMinPhysicalRangeMin,AdjustMaxPhysicalRangeMax,DensityRangeMin,DensityRangeMax")]
        [UsedFunctions("LevelValueVisible,RangeChecker.CheckRanges,UnitConversionTable.ConvertUnit")]
        public bool ValidateDensity(DtmMethodArgument arg)
        {
            // result starts true and turns false on a parse failure, a failed range check, an
            // out-of-limit adjustment point or an out-of-range density. The full check runs only
            // when ApplicationType is 0 and LevelValueVisible holds. Otherwise the method returns
            // false with the density range message.
            bool result = true;

            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0 && LevelValueVisible(arg.Variables))
            {
                double densityValue = 0;
                double density = arg.Variables.GetVariable("Density").ValueDbl;

                // The value checked is the edited text in arg.ValueToCheck, not the stored Density
                // variable. Any exception from parsing is swallowed and becomes a false result,
                // which then reaches the message code at the end.
                try
                {
                    densityValue = DoubleParseWithException(arg.ValueToCheck);
                }
                catch { result = false; }
                if (result)
                {
                    // The generic range check of the Density parameter sets the starting result.
                    // The later checks can only lower it to false, never raise it back to true.
                    RangeChecker rangeChecker = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                    result = rangeChecker.CheckRanges(arg.ParameterList.Items.GetItemByName("Density"), densityValue.ToString());

                    // Converts the typed density from the selected density unit into unit code 96,
                    // the same code in which the stored DensityRange limits are compared below.
                    double densityValueRef = UnitConversionTable.ConvertUnit(densityValue, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);

                    // Both adjustment points are converted from DeviceUnit into code 7, passing
                    // the reference density as an extra argument. A changed density therefore
                    // moves them, so they must be rechecked against the adjustment range.
                    double adjustMinPhys = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl, arg.Variables.GetVariable("DeviceUnit").ValueInt, 7, densityValueRef);
                    double adjustMaxPhys = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl, arg.Variables.GetVariable("DeviceUnit").ValueInt, 7, densityValueRef);

                    double adjustRangeMin = arg.Variables.GetVariable("AdjustMinPhysicalRangeMin").ValueDbl;
                    double adjustRangeMax = arg.Variables.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl;

                    // Fails if either converted point lies outside AdjustMinPhysicalRangeMin to
                    // AdjustMaxPhysicalRangeMax. The bounds are inclusive: with a range of 0 to
                    // 60, a converted maximum of 60 passes and 61 fails.
                    if ((adjustMinPhys < adjustRangeMin || adjustMinPhys > adjustRangeMax) ||
                        (adjustMaxPhys < adjustRangeMin || adjustMaxPhys > adjustRangeMax))
                    {
						// Text 2917 stays in OutParameter unless the density check below also
						// fails and replaces it with the range message.
						arg.OutParameter = arg.Dictionary.Text("2917");
                        result = false;
                    }
                    int densityUnit = arg.Variables.GetVariable("DensityUnitSel").ValueInt;

                    // These converted limits only format the message in the user's density unit.
                    // The comparison below uses the unconverted limits, which are in code 96 like
                    // densityValueRef.
                    double densityMin = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMin").ValueDbl, 96, densityUnit);
                    double densityMax = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMax").ValueDbl, 96, densityUnit);

                    // The adjustRange variables are reused here to hold the density limits in code
                    // 96.
                    adjustRangeMin = arg.Variables.GetVariable("DensityRangeMin").ValueDbl;
                    adjustRangeMax = arg.Variables.GetVariable("DensityRangeMax").ValueDbl;

                    // Example: limits of 0.5 and 3 in code 96 and a reference density of 3.2 fail.
                    // The message then shows the limits converted to the selected unit, each with
                    // at most three decimals, joined by "...".
                    if (densityValueRef < adjustRangeMin || densityValueRef > adjustRangeMax)
                    {
						arg.OutParameter = arg.Dictionary.Text("alex_sId_31", string.Format("{0:0.###}", densityMin) + "..." + string.Format("{0:0.###}", densityMax));
                        result = false;
                    }

                    // Returning here stops the fallback block below from overwriting the message
                    // left by a completed check.
                    return result;
                }
            }
            else result = false;

			// This is reached only when parsing failed or the level check did not apply, and in
			// both cases the density range message is set.
			if (result == false)
            {
                int densityUnit = arg.Variables.GetVariable("DensityUnitSel").ValueInt;

                double densityMin = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMin").ValueDbl, 96, densityUnit);
                double densityMax = UnitConversionTable.ConvertUnit(arg.Variables.GetVariable("DensityRangeMax").ValueDbl, 96, densityUnit);

           		arg.OutParameter = arg.Dictionary.Text("alex_sId_31", string.Format("{0:0.###}", densityMin) + "..." + string.Format("{0:0.###}", densityMax));
            }
           

            return result;
        }

        

        /// <summary>
        /// Transfers the secondary value unit into the device unit for PA and FF pressure devices
        /// </summary>
        /// <param name="deviceTypeId">Device type id</param>
        /// <param name="devData">Device data class</param>
        [DtmFunction("SecValXUnit wird im Gerät nicht automatisch übertragen")]
        [UsedVariables("PaSecondaryValue1Unit,DeviceUnit,FfSecondaryValue1Unit")]
        [UsedFunctions("")]
        public virtual void DeviceUnitCorrection(string deviceTypeId, InstanceVariables devData)
        {
            //...................................................
            //Sekundärwert bijektiv in Geräteeinheit für die Kanülenserie übertragen

            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(deviceTypeId);
            // The measuring type and bus type decoded from deviceTypeId select the branch. Only
            // the three pressure measuring types can change DeviceUnit; any other measuring type
            // leaves devData untouched.
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceTypeInfo.MeasType;
            ZalvarenSubDeviceId.BusTypes busType = deviceTypeInfo.BusType;

            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        // For the three HART bus types the branch is empty, so DeviceUnit keeps
                        // its current value.
                        if (busType == ZalvarenSubDeviceId.BusTypes.hart4L ||
                             busType == ZalvarenSubDeviceId.BusTypes.hart2L1 ||
                             busType == ZalvarenSubDeviceId.BusTypes.hart2L2)
                        {
                            //Keine Kanüle verfügbar sondern nur Canal (305)= mit mm wS ,
                            //d.h. wenn der SekValue1 (mmwS) [party] dann muss das Gerät
                            //(FW Plics) in m(WS) [canal] übertragen werden !!!
                        }
                        else if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                        {
                            // Profibus devices map the PA secondary value 1 unit code onto a
                            // DeviceUnit code; for example, a PaSecondaryValue1Unit of 9 writes 8.
                            // Each case also sets the validModified status.
                            switch (devData.GetVariable("PaSecondaryValue1Unit").ValueInt)
                            {
                                case 47: // mmwc
                                    devData.GetVariable("DeviceUnit").ValueInt = 44;//m(ws)
                                    // Status validModified marks DeviceUnit to be written to the device.
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 3:	 // mbar
                                    devData.GetVariable("DeviceUnit").ValueInt = 6;// mbar
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 10: // hPa
                                    devData.GetVariable("DeviceUnit").ValueInt = 7;// hPa
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 9:	// bar
                                    devData.GetVariable("DeviceUnit").ValueInt = 8;// bar
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                default: // wenn mmwS -> Sekundärwert und Gerät über Canal ist
                                    // Unlisted codes are copied unchanged, so DeviceUnit then
                                    // equals the secondary value unit code.
                                    devData.GetVariable("DeviceUnit").ValueInt = devData.GetVariable("PaSecondaryValue1Unit").ValueInt;
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;
                            }
                        }
                        else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            // Uses the same mapping as the Profibus branch but reads
                            // FfSecondaryValue1Unit. A bus type other than the five checked leaves
                            // DeviceUnit unchanged.
                            switch (devData.GetVariable("FfSecondaryValue1Unit").ValueInt)
                            {
                                case 47: // mmwc
                                    devData.GetVariable("DeviceUnit").ValueInt = 44;//m(ws)
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 3:	 // mbar
                                    devData.GetVariable("DeviceUnit").ValueInt = 6;// mbar
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 10: // hPa
                                    devData.GetVariable("DeviceUnit").ValueInt = 7;// hPa
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                case 9:	// bar
                                    devData.GetVariable("DeviceUnit").ValueInt = 8;// bar
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;

                                default: // wenn mmwS -> Sekundärwert und Gerät über Canal ist
                                    devData.GetVariable("DeviceUnit").ValueInt = devData.GetVariable("FfSecondaryValue1Unit").ValueInt;
                                    devData.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                                    break;
                            }
                        }
                    }
                    break;
                default: break;
            }
        }


        /// <summary>
        /// Für baropres Geräte können verschiedene Anwendungen ausgewaehlt werden.
        /// Nicht alle Anwendungsart dürfen web-visualisation angezeigt werden.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("Anwendung unter Menue-Service nicht immer sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool AnwendungBarServiceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Defaults to false. Only pressure measuring types on a non-FF bus whose device type
            // number is one of the ten listed return true; for example, "61" yields true and "62"
            // yields false.
            bool result = false;

            switch (deviceTypeInfo.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    if (deviceTypeInfo.BusType != ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        int[] unsupportedTypeArray = { 51, 52, 53, 54, 61, 63, 64, 65, 66, 67 };

                        for (int i = 0; i < unsupportedTypeArray.Length; i++)
                        {
                            // int.Parse runs on every iteration and throws FormatException if
                            // DeviceTypeNo is not a plain integer. The loop keeps going after a
                            // match, which does not change the result.
                            if (int.Parse(deviceTypeInfo.DeviceTypeNo) == unsupportedTypeArray[i])
                                result = true;
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Für alle Baropres Geräte muss die PIN eingegeben werden.
        /// Bei den Geräten die web-visualisation ist darf die PIN hier nicht angezeigt werden.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("PIN unter Menue-Service nicht immer sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool PinBarServiceVisible(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measType = deviceTypeInfo.MeasType;

            // Visible by default for every device. Only the three pressure measuring types with
            // device type number exactly "150" hide it, and because this is a string comparison, a
            // number written with leading zeros would not match.
            bool result = true;

            switch (measType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    {
                        if (deviceTypeInfo.DeviceTypeNo == "150") //FOXO and FOXP not display web visual
                            result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Anzeigeformat(PaSkalFormat) soll nur bei Anzeigewert PaOut sichtbar sein.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("Anzeigeformat(PaSkalFormat) nur bei Anzeigewert PaOut sichtbar")]
        [UsedVariables("DisplayValueSel")]
        [UsedFunctions("")]
        public bool VisiblePaSkalFormat(DtmMethodArgument arg)
        {
            bool result = false;

            // Only DisplayValueSel 6 makes the format visible; every other selection, including 0,
            // hides it.
            if (arg.Variables.GetVariable("DisplayValueSel").ValueInt == 6)
                result = true;

            return result;
        }

        /// <summary>
        /// Anzeige von ParameterDeviceUnitGroup Capacity PA
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("Einheit pF und Bustyp PA")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool IsCapacityUnitBusTypePa(DtmMethodArgument arg)
        {
            // True only on a Profibus bus with DeviceUnit 153. The early return and the false
            // default give the same outcome as the FF variant below, just written differently.
            bool result = false;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = deviceTypeInfo.BusType;

            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)//pF
                    return true;
            }
            return result;
        }

        /// <summary>
        /// Anzeige von ParameterDeviceUnitGroup Capacity FF
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("Einheit pF und Bustyp FF")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool IsCapacityUnitBusTypeFf(DtmMethodArgument arg)
        {
            // The FF counterpart: true only for bus type ff together with DeviceUnit 153.
            bool result = false;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = deviceTypeInfo.BusType;

            if (busType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)//pF
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// D.H.nicht Ausblenden von ParameterDeviceUnitGroup Capacity.
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Visibility information</returns>
        [DtmFunction("Einheit nicht pF und Bustyp PA/FF")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool IsNotCapacityUnitBusTypePaFf(DtmMethodArgument arg)
        {
            // Complements the two methods above within Profibus and FF: true on those buses
            // whenever DeviceUnit is any code other than 153. On every other bus type all three
            // methods return false.
            bool result = false;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = deviceTypeInfo.BusType;

            if (busType == ZalvarenSubDeviceId.BusTypes.pb || busType == ZalvarenSubDeviceId.BusTypes.ff)
            {
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt != 153)//pF
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Auswahl der Einheit bei Gerätekalibrierung
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Unit list</returns>
        [DtmFunction("Einheitenliste für DeviceUnit")]
        [UsedVariables("CalSensorTypeSel,MediumTypeSel")]
        [UsedFunctions("")]
        public SelectionList DeviceUnitListCal(DtmMethodArgument arg)
        {
            int[] unitArray;
            // CalSensorTypeSel picks the offered device units. Codes 2 and 4 always offer three
            // units, 3 and 6 offer three only when MediumTypeSel is 1, and any other value,
            // including 1 and 5, offers just 153. Example: sensor type 3 with MediumTypeSel 0
            // gives the single item "153".
            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
            {
                case 2: // Kapazität
                case 4: // Einheitskalbel
                    {
                        unitArray = new[] { 153, 45, 44 };
                    }
                    break;
                case 3: // Einheitskalzyl
                case 6: // FF LUMI
                    {
                        if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1) // Medientyp = konstanter Leitwert (bei Standardmedium wird Kapazitätseinheit angezeigt)
                        {
                            unitArray = new[] { 153, 45, 44 }; // uS, Kapazität und m-WS
                        }
                        else
                        {
                            unitArray = new[] { 153 }; //Kapazität
                        }
                    }
                    break;
                case 1: // alter Kapazitätskalibrierung für Vollmetall
                case 5: // FF FOXO
                    {
                        unitArray = new[] { 153 };
                    }
                    break;
                default:
                    {
                        unitArray = new[] { 153 };
                    }
                    break;
            }
            SelectionList selectionList = new SelectionList();
            // A single UnitList(2) serves every item in this list.
            UnitList unitLst = new UnitList(2);
            for (int i = 0; i < unitArray.Length; i++)
            {
                selectionList.Items.Add(new SelctionListItem(unitArray[i].ToString(), unitLst.Unit(unitArray[i])));
            }
            return selectionList;
        }

        /// <summary>
        /// Sichtbarkeit von Parameter DielectricConstant
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("DK Eingabe anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DielectricConstantVisibleCal(DtmMethodArgument arg)
        {
            // Only device type numbers 62, 63 and 69 show the parameter. int.Parse throws if the
            // number is not numeric.
            bool result = false;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                case 62:
                case 63:
                case 69:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sichtbarkeit von Parameter MeasValueOffset
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("Offset anzeigen")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool MeasValueOffsetVisibleCal(DtmMethodArgument arg)
        {
            // The offset is shown for every DeviceUnit except 153, the same test that
            // CalLevelEnabled uses.
            bool result = false;

            if (!(arg.Variables.GetVariable("DeviceUnit").ValueInt == 153))
            {
                result = true;
            }
            return result;

        }

        /// <summary>
        /// Sichtbarkeit von der Eingabe für Parameter DielectricConstant
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("DK Eingabe freigeben")]
        [UsedVariables("CalSensorTypeSel,DeviceUnit,MediumTypeSel")]
        [UsedFunctions("")]
        public bool DielectricConstantEnabledCal(DtmMethodArgument arg)
        {
            // Enabled only for sensor types 2 and 4, and then only when DeviceUnit is not 153 and,
            // for device types "63" and "69", MediumTypeSel is not 1. Example: sensor type 4,
            // DeviceUnit 44, device "63" and MediumTypeSel 0 give true, while the same with
            // MediumTypeSel 1 gives false.
            bool result = true;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
            {
                case 1: // alte Kapazitätskalibrierung Voll-Metall
                case 3: // alte Kal. mit Einheitszylinder
                    {
                        result = false;
                    }
                    break;
                case 2: // Kapazität
                case 4: // FF Lumi Messgenauigkeitskalibrierung mit Einheitskabel
                    {
                        if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                        {
                            result = false;
                        }
                        // Device numbers are compared as strings here, whereas the switches
                        // elsewhere parse them with int.Parse.
                        if (deviceTypeInfo.DeviceTypeNo == "63" || deviceTypeInfo.DeviceTypeNo == "69")
                        {
                            if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                            {
                                result = false;
                            }
                        }
                    }
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sichtbarkeit von den Folgeparametern für Parameter DielectricConstant
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("DK-Wert Bestimmung freigeben")]
        [UsedVariables("CalSensorTypeSel,DeviceUnit,MediumTypeSel")]
        [UsedFunctions("IsOnline")]
        public bool DcMeasurementVisibleCal(DtmMethodArgument arg)
        {
            // Starts true, but IsOnline must hold; offline the result is always false.
            bool result = true;
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            if (!IsOnline(arg))
                result = false;
            else
            {
                // Device types 64, 65 and 66 never show it. Types 62, 63, 67 and 69 follow the
                // sensor-type rules of DielectricConstantEnabledCal, and any other device type
                // number stays visible.
                switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
                {
                    case 64: // Plics VEGASON 64
                    case 65: // Plics VEGASON 64P
                    case 66:
                        {
                            result = false;
                        }
                        break;
                    case 62:
                    case 63:
                    case 67:
                    case 69:
                        {
                            // This inner switch has no default, so sensor types other than 1 to 4
                            // leave result true. Example: an online device 62 with
                            // CalSensorTypeSel 5 returns true.
                            switch (arg.Variables.GetVariable("CalSensorTypeSel").ValueInt)
                            {
                                case 1: // alte Kapazitätskalibrierung Voll-Metall
                                case 3: // alte Kal. mit Einheitszylinder
                                    {
                                        result = false;
                                    }
                                    break;
                                case 2: // Kapazität
                                case 4: // FF Lumi Messgenauigkeitskalibrierung mit Einheitskabel
                                    {
                                        if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
                                            result = false;
                                        if (deviceTypeInfo.DeviceTypeNo == "63" || deviceTypeInfo.DeviceTypeNo == "69")
                                        {
                                            if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 1)
                                                result = false;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;

                }
            }
            return result;
        }

        /// <summary>
        /// Sichtbarkeit von Parameter MediumTypeSel
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("Mediumtyp freigeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool MediumTypeVisible(DtmMethodArgument arg)
        {
            // Hidden only for device type number 62; every other number keeps it visible. The
            // method is virtual, so a derived class can change the rule.
            bool result = true;

            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                case 62: // VEGASON 62P
                    {
                        result = false;
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Enabled Funktion von SchalterParameter LevelSetup
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public bool CalLevelEnabled(DtmMethodArgument arg)
        {
            // Level setup is disabled exactly when DeviceUnit is 153 and enabled for every other
            // code.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153) //pF
                return false;
            else
                return true;
        }

        /// <summary>
        /// Lesen oder Schreiben von SchalterParameter LevelSetup
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysicalBackup,AdjustMaxPhysical,AdjustMinPhysicalBackup,AdjustMinPhysical")]
        [UsedFunctions("")]
        public bool PostEditAdjustPhysical(DtmMethodArgument arg)
        {
            // While DeviceUnit is 153, the current adjustment values are copied into the Backup
            // variables, which postEditDeviceUnitCal and PostEditCalMediumType later copy back.
            // For any other unit nothing is stored, and the method always returns true.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153) //pF
            {
                arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
                arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl = arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
            }
            return true;
        }

        /// <summary>
        /// Durchführung in zugehorigen ParameterFolgewert; AdjustSpanPhysical in von Änderung von AdjustZeorPhysical
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("")]
        [UsedVariables("AdjustZeroPhysical,AdjustSpanPhysical")]
        [UsedFunctions("")]
        public bool PostEditZeroPhysical(DtmMethodArgument arg)
        {
            // PostEditOldValue holds the zero before the edit, and the span is shifted by the same
            // amount the zero moved. Example: an old zero of 2, a new zero of 5 and a span of 10
            // give a new span of 13.
            double value = DoubleParse(arg.PostEditOldValue);
            // If the zero is unchanged (exact double comparison), the span is left alone.
            if (value != arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl)
            {
                double zero = arg.Variables.GetVariable("AdjustSpanPhysical").ValueDbl;
                double newSpan = zero + (arg.Variables.GetVariable("AdjustZeroPhysical").ValueDbl - value);
                bool result = ChangeVariable("AdjustSpanPhysical", newSpan.ToString(), arg, arg.ParameterList);
            }
            return true;
        }

        /// <summary>
        /// Durchführung eines PreRead für AbgleichWerte in PARAMETER DeviceUnit
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("PostEditAdjustPhysical")]
        public bool PostReadAdjustPhysical(DtmMethodArgument arg)
        {
            //Mit Hilfe des PostEdit-Prozedur wird die Werten geändert
            this.PostEditAdjustPhysical(arg);
            // Returns true whatever PostEditAdjustPhysical reports. After the call, with
            // DeviceUnit 153, the backups hold the current adjustment values.
            return true;
        }

        /// <summary>
        /// Wert- und Bereichsprüfung einer Größe für einen EDDL-Parameter im sichtbaren Bereich für Abgleichwert in DeviceUnit
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysical,AdjustMinPhysical,AdjustMaxPhysicalBackup,AdjustMinPhysicalBackup")]
        [UsedFunctions("UnitConversionTable.ConvertUnit,setAdjustPhysicalRanges")]
        private bool postEditDeviceUnitCal(DtmMethodArgument arg)
        {
            // PostEditOldValue holds the DeviceUnit code before the edit and must parse as an
            // integer, otherwise Int32.Parse throws.
            int selectedItemIndex = Int32.Parse(arg.PostEditOldValue);
            double valueMin = 0;
            double valueMax = 0;

            // An unchanged unit returns false at once, so no adjustment values or ranges are
            // touched.
            if (selectedItemIndex == arg.Variables.GetVariable("DeviceUnit").ValueInt) return false;

            // Leaving 153 resets the adjustment points for the new unit: 0 to 32 for unit 45, or
            // 32 converted from 45 into 44 for unit 44. For any other new unit, both points are
            // written as the initial 0. Example: switching from 153 to 45 sets min 0 and max 32.
            if (selectedItemIndex == 153) //pF
            {
                switch (arg.Variables.GetVariable("DeviceUnit").ValueInt)
                {
                    case 44: // m WS
                        {
                            valueMin = 0;
                            valueMax = UnitConversionTable.ConvertUnit(32, 45, 44);//32 mWs
                        }
                        break;
                    case 45: // mm WS
                        {
                            valueMin = 0;
                            valueMax = 32;
                        }
                        break;
                }

                //setting Abgleich max
                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = valueMax;
                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();

                //setting Abgleich min
                arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = valueMin;
                arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
            }
            else
            {
                //from pF 
                if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153) //pF
                {
                    //Abgleichwert aus backup Variable wiederherstellen

                    valueMax = arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl;
                    valueMin = arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl;

                    // Entering 153 restores the pair saved by PostEditAdjustPhysical. A change
                    // between two units other than 153 skips this and keeps the current values.
                    arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = valueMax;
                    arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();

                    arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = valueMin;
                    arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                }
            }

            //setting Wertebereich des Parameters Abgleichwert
            setAdjustPhysicalRanges(arg.Variables);
            // Runs for every real unit change, so AdjustMaxPhysicalRangeMax follows the new
            // DeviceUnit.
            return true;
        }

        /// <summary>
        /// Einstellung des Wertebereiches des Parameters Abgleichswert (AdjustMaxPhysicalRangeMax)
        /// </summary>
        /// <param name="devData">Device data</param>
        [DtmFunction("")]
        [UsedVariables("DeviceUnit,AdjustMaxPhysicalRangeMax")]
        [UsedFunctions("UnitConversionTable.ConvertUnit")]
        private void setAdjustPhysicalRanges(InstanceVariables devData)
        {
            // Only the upper range limit is written; the lower limit is left untouched. Unit 45
            // and any unlisted code get 60, unit 44 gets 60 converted from 45 into 44, and 153
            // gets 3000.
            double maxVal = 60; // mWS

            switch (devData.GetVariable("DeviceUnit").ValueInt)
            {
                case 44: // m WS
                    maxVal = UnitConversionTable.ConvertUnit(60, 45, 44); //60 mWS
                    break;
                case 45: // mm WS
                    maxVal = 60;
                    break;
                case 153: // pF
                    maxVal = 3000;
                    break;
                default:
                    break;
            }

            devData.GetVariable("AdjustMaxPhysicalRangeMax").ValueDbl = maxVal;
        }

        /// <summary>
        /// Selektionsliste des Parameters CalSensorType 
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Enum Items</returns>
        [DtmFunction("Liste der CAL Sensortypen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList CalSensorTypeList(DtmMethodArgument arg)
        {
            // The offered electrode entries depend only on the device type number. 62 and 67 offer
            // values 1 and 2, 63 and 69 offer 3 and 4, and 64, 65 and 66 each offer one entry with
            // value 3, 5 or 6 respectively. Any other number returns an empty list. The same two
            // text ids label different values on different devices, so the same visible text can
            // store a different CalSensorTypeSel code.
            SelectionList enumItems = new SelectionList();
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                case 62: //Plics VEGASON 62
                    {
                        enumItems.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4545")));//single rod electrode
                        enumItems.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("4544")));//coaxial electrode
                    }
                    break;
                case 69: //Plics VEGASON 69
                    {
                        enumItems.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));//single rod electrode
                        enumItems.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("4544")));//coaxial electrode
                    }
                    break;
                case 63: //Plics VEGASON 63
                    {
                        enumItems.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));
                        enumItems.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("4544")));
                    }
                    break;
                case 64: //Plics VEGASON 64
                    {
                        enumItems.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("4545")));
                    }
                    break;
                case 65: //Plics VEGASON 64 P
                    {
                        enumItems.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("4545")));
                    }
                    break;
                case 66: //Plics VEGASON 66 Q
                    {
                        enumItems.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("4545")));
                    }
                    break;
                case 67: //Plics VEGASON 67
                    {
                        enumItems.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4545")));//single rod electrode
                        enumItems.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("4544")));//coaxial electrode
                    }
                    break;
            }
            return enumItems;
        }

        /// <summary>
        /// Selections-Liste des Parameters MediumTypeSel
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Enum items</returns>
        [DtmFunction("Liste der CAL Medientypen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList CalMediumTypeList(DtmMethodArgument arg)
        {
            // Value 0 is offered to every device, and 63, 64, 66 and 69 also get value 1. Device
            // 62 can therefore only select 0, and MediumTypeVisible hides the choice for that
            // device.
            SelectionList enumItems = new SelectionList();

            enumItems.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("4535")));//coaxial electrode only metall

            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                case 63: //Plics VEGASON 63
                case 64: //Plics VEGASON 64
                case 66: //Plics VEGASON 66
                case 69: //Plics VEGASON 69
                    {
                        enumItems.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("4534")));//Conductivity in uS
                    }
                    break;
            }
            return enumItems;
        }

        /// <summary>
        /// Post Edit-Prozedur für CalMediumTypeSel
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Enum items</returns>
        [DtmFunction("Post Edit für CAL Medientypen")]
        [UsedVariables("MediumTypeSel,DeviceUnit,AdjustMaxPhysicalBackup,AdjustMinPhysicalBackup,AdjustMaxPhysical,AdjustMinPhysical")]
        [UsedFunctions("setAdjustPhysicalRanges")]
        public bool PostEditCalMediumType(DtmMethodArgument arg)
        {
            // Acts only for device types 63, 64, 66 and 69 with MediumTypeSel 0 and a DeviceUnit
            // other than 153. In that case the backup adjustment values are copied into the live
            // ones and the upper range is recomputed. Every other combination changes nothing, and
            // the method always returns true.
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                case 63: //Plics VEGASON 63
                case 64: //Plics VEGASON 64
                case 66: //Plics VEGASON 66
                case 69: //Plics VEGASON 69
                    {
                        if (arg.Variables.GetVariable("MediumTypeSel").ValueInt == 0) //only metall
                        {
                            if (arg.Variables.GetVariable("DeviceUnit").ValueInt != 153) //pF
                            {
                                //Abgleichwert aus backup Variable wiederherstellen

                                double valueMax = arg.Variables.GetVariable("AdjustMaxPhysicalBackup").ValueDbl;
                                double valueMin = arg.Variables.GetVariable("AdjustMinPhysicalBackup").ValueDbl;

                                arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = valueMax;
                                arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();

                                arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = valueMin;
                                arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();

                                //setting Wertebereich des Parameters Abgleichwert
                                setAdjustPhysicalRanges(arg.Variables);
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Sichtbarkeit von Parameter CalSensorType
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>CalSensorType visibility</returns>
        [DtmFunction("Elektrode nicht bei allen Gerätetypen auswählbar")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool CalSensorTypeVisible(DtmMethodArgument arg)
        {
            // The electrode selector is hidden for device types 64, 66, 67 and 69 and shown for
            // every other number. int.Parse throws if the number is not numeric.
            ZalvarenSubDeviceId deviceTypeInfo = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            switch (int.Parse(deviceTypeInfo.DeviceTypeNo))
            {
                // Hintergrund ist das diese Geräte keine Einheitskalibrierung mit Einheitskabel unterstützen!
                case 64: //Plics VEGASON 64
                case 66: //Plics VEGASON 66
                case 67: //Plics VEGASON 67
                case 69: //Plics VEGASON 69
                    {
                        return false;

                    }
                default:
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// Enabled Funktion von ArbeitParameter CalSensorType
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Element enabled</returns>
        [DtmFunction("Elektrode im Online Mode nur disabled anzeigen")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool CalSensorTypeEnabled(DtmMethodArgument arg)
        {
            // The electrode is disabled whenever DeviceName was loaded from the device (allDataLoaded).
            bool result = !(arg.Variables.GetVariable("DeviceName").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
            // Any other DeviceName status, such as validModified, leaves the selector enabled.
            return result;
        }

        /// <summary>
        /// Befehl für Parameter MaxPhysHiHi
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("Label für Max. Abgleichwert")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string CalAdjMaxPhysLabelId(DtmMethodArgument arg)
        {
            // Both branches return the same dictionary key, so the label does not depend on
            // DeviceUnit; only the branch comments differ.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)//pF
            {
                return "chris_sId_244"; //Level plus Distanz in Kapazitätseinheit
            }
            else
            {
                return "chris_sId_244"; //Level im Abgleich in Einheit m-WS, mm-WS,
            }
        }


        /// <summary>
        /// Befehl für Parameter MinPhysHiHi
        /// </summary>
        /// <param name="arg">DTM method argument</param>
        /// <returns>Result</returns>
        [DtmFunction("Label für Min. Abgleichwert")]
        [UsedVariables("DeviceUnit")]
        [UsedFunctions("")]
        public string CalAdjMinPhysLabelId(DtmMethodArgument arg)
        {
            // As with the maximum label, both branches return one key, so the minimum label is the
            // same for every DeviceUnit.
            if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)//pF
            {
                return "chris_sId_245"; //Level plus Distanz im Abgleich in Kapazitätseinheit
            }
            else
            {
                return "chris_sId_245"; //Level im Abgleich in Einheit m-WS, mm-WS
            }
        }

        #endregion +++ Functions +++

    }
}
