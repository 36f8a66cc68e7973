/*
 * Implements parameter hooks for a tank linearization assistant and moves data between the device
 * variable set and a LinTabManager GUI object. InitLinTabManager fills the manager from the
 * current adjustment, scaling, vessel and table variables and then runs its scaled-tank
 * calculation. SaveLinTabManager writes the manager's values back as offline values, marks the
 * linearization table as modified and tags the kind of curve saved. The two are meant to bracket
 * an editing session on the same object. The remaining methods reset or unit-convert the vessel
 * dimensions, build display strings from partial variables, show a computed volume, and validate
 * an inclination angle by writing it in temporarily and then restoring it.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Runtime.CompilerServices;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Functions : ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodsBase
    {
        /// <summary>
        /// Puts each vessel-shape parameter back to a default, passing the value as text. Both unit
        /// parameters get the same unit code. The diameter, cylindrical part and inner height get
        /// "1", the two cone and sphere-cone lengths on each end get "0.5", and everything else
        /// gets "0".
        /// </summary>
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Nach einer Änderung der Behälterform, müssen alle Lin.-Parameter auf Default gesetzt werden")]
        [ZALVAREN.EddDtmSuite.UsedVariables("")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public void PostEditLinAssistVesselType(DtmMethodArgument arg)
        {
            // Unit code used for both unit parameters. It is replaced by a second code when IsPa
            // reports true for this argument.
            var strDefaultUnit = "45";

            if (IsPa(arg))
                strDefaultUnit = "1010";

            SetParameterToDefaultValue(arg, "LinAssist_AdjustUnit", strDefaultUnit);
            SetParameterToDefaultValue(arg, "LinAssist_VesselTypeUnit", strDefaultUnit);
            SetParameterToDefaultValue(arg, "LinAssist_OptVesselSize", "0");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInnerDiameter", "1");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeCylindricalPart", "1");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInclinationAngle", "0");
            SetParameterToDefaultValue(arg, "LinAssist_VesselSizeInnerHeight", "1");
            SetParameterToDefaultValue(arg, "LinAssist_UpperEndSeries", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperEndWallThk", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperFlangeHeightH1", "0");
            SetParameterToDefaultValue(arg, "LinAssist_UpperConeD", "0.5");
            SetParameterToDefaultValue(arg, "LinAssist_UpperSphereConeL", "0.5");
            SetParameterToDefaultValue(arg, "LinAssist_LowerEndSeries", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerEndWallThk", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerFlangeHeightH1", "0");
            SetParameterToDefaultValue(arg, "LinAssist_LowerConeD", "0.5");
            SetParameterToDefaultValue(arg, "LinAssist_LowerSphereConeL", "0.5");
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Nach einer Änderung der Maßeinheit (LinAssist_VesselTypeUnit), müssen alle Maße umgerechnet werden")]
        [ZALVAREN.EddDtmSuite.UsedVariables("")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public void PostEditLinAssistVesselTypeUnit(DtmMethodArgument arg)
        {
            // A single UnitList, built from the context's unit-table selection, does every
            // conversion below. OldUnit comes from the text value saved before the edit, and
            // int.Parse throws if that text is not an integer. NewUnit is read from the variable,
            // which already holds the edited unit.
            var UnitTbl = new UnitList(arg.Context.TypeData.UnitTableSelection);
            var OldUnit = int.Parse(arg.PostEditOldValue);
            var NewUnit = arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt;

            // Each dimension is converted in place from OldUnit to NewUnit. This relies on the
            // stored number still being in the old unit, so running the hook twice for one edit
            // would convert twice.
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeInnerDiameter").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeCylindricalPart").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_VesselSizeInnerHeight").ValueDbl, OldUnit, NewUnit);
            // The null-conditional call skips the whole statement, including reading the value,
            // when this variable does not exist. Unlike the dimensions above, it is written with
            // SetOfflineValue instead of a ValueDbl assignment.
            arg.Variables.GetVariable("LinAssist_EmptyDistance")?.SetOfflineValue(UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl, OldUnit, NewUnit));
            arg.Variables.GetVariable("LinAssist_SocketCorrection")?.SetOfflineValue(UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl, OldUnit, NewUnit));
            arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperConeD").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperSphereConeL").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperEndWallThk").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_UpperFlangeHeightH1").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerConeD").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerSphereConeL").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerEndWallThk").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_LowerFlangeHeightH1").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, OldUnit, NewUnit);
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = UnitTbl.ConvertUnit(arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, OldUnit, NewUnit);

            // The segment list is kept as serialized text, so it has to be deserialized, converted
            // and serialized again.
            var strSegments = arg.Variables.GetVariable("LinAssist_Segments").ValueStr;

            if (!string.IsNullOrEmpty(strSegments))
            {
                ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSegment TankDefinitionSegment = null;

                try
                {
                    // Tries LinCurveDefinition first, then casts with "as", which yields null if
                    // the result is not a TankDefinitionSegment. In that case it retries with
                    // TankDefinitionSegment itself. Any exception from either attempt is swallowed
                    // and leaves the variable null.
                    TankDefinitionSegment = ZALVAREN.EddDtmSuite.GenericSerialization.DeSerializeObjectFromString(strSegments, typeof(ZALVAREN.EddDtmSuite.Runtime.Tank.LinCurveDefinition)) as ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSegment;

                    if (TankDefinitionSegment is null)
                        TankDefinitionSegment = ZALVAREN.EddDtmSuite.GenericSerialization.DeSerializeObjectFromString(strSegments, typeof(ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSegment)) as ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionSegment;

                }
                catch
                {

                }

                // When neither attempt produced an object, the stored text is left exactly as it
                // was and is not converted.
                if (TankDefinitionSegment != null)
                {
                    // Every segment has its height converted. The type checks that follow are
                    // independent ifs, so a segment of a type none of them match has only its
                    // height converted.
                    foreach (ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegment Segment in TankDefinitionSegment.Items)
                    {
                        Segment.Height = UnitTbl.ConvertUnit(Segment.Height, OldUnit, NewUnit);

                        if (Segment is ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentBox)
                        {
                            var D = (ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentBox)Segment;

                            D.XWidth = UnitTbl.ConvertUnit(D.XWidth, OldUnit, NewUnit);
                            D.YWidth = UnitTbl.ConvertUnit(D.YWidth, OldUnit, NewUnit);
                        }

                        if (Segment is ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentCone)
                        {
                            var D = (ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentCone)Segment;

                            D.DiameterBottom = UnitTbl.ConvertUnit(D.DiameterBottom, OldUnit, NewUnit);
                            D.DiameterTop = UnitTbl.ConvertUnit(D.DiameterTop, OldUnit, NewUnit);
                        }

                        if (Segment is ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentCylinder)
                        {
                            var D = (ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentCylinder)Segment;

                            D.Diameter = UnitTbl.ConvertUnit(D.Diameter, OldUnit, NewUnit);
                        }

                        if (Segment is ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentPyramid)
                        {
                            var D = (ZALVAREN.EddDtmSuite.Runtime.Tank.TankSegmentPyramid)Segment;

                            D.XWidthBottom = UnitTbl.ConvertUnit(D.XWidthBottom, OldUnit, NewUnit);
                            D.XWidthTop = UnitTbl.ConvertUnit(D.XWidthTop, OldUnit, NewUnit);
                            D.YWidthBottom = UnitTbl.ConvertUnit(D.YWidthBottom, OldUnit, NewUnit);
                            D.YWidthTop = UnitTbl.ConvertUnit(D.YWidthTop, OldUnit, NewUnit);
                        }
                    }


                    // The converted object replaces the stored text, so the segment list stays in
                    // the same unit as the other dimensions.
                    arg.Variables.GetVariable("LinAssist_Segments").ValueStr = ZALVAREN.EddDtmSuite.GenericSerialization.SerializeObjectToString(TankDefinitionSegment);

                }
            }
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Seite Ereignisspeicher: Das Ändern der Darstellung soll nicht als geänderter Wert erscheinen")]
        [ZALVAREN.EddDtmSuite.UsedVariables("ErrorOverviewFilterSelection")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public void PostEditOverviewFilterSelection(DtmMethodArgument arg)
        {
            // Acts only when the filter selection is in the validModified state. It writes the
            // unchanged integer back through SetOnlineValue; any other status leaves the variable
            // untouched.
            if (arg.Variables.GetVariable("ErrorOverviewFilterSelection").Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified)
            {
                arg.Variables.GetVariable("ErrorOverviewFilterSelection").SetOnlineValue(arg.Variables.GetVariable("ErrorOverviewFilterSelection").ValueInt);
            }
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Wird derzeit bei BAR80 und FMCW genutzt um lokale DD-Variablen mit Werten zu versorgen")]
        [ZALVAREN.EddDtmSuite.UsedVariables("")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual bool UpdateHealthStatus(DtmMethodArgument arg)
        {
            // The base version does nothing and reports success. It is virtual so device-specific
            // classes can supply their own behaviour.
            return true;
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Farbring-RGB Werte in virt. Variablen kopieren (St\u00F6rung)")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LedColourAdjustmentOperate_Red,LedColourAdjustmentOperate_Green,LedColourAdjustmentOperate_Blue,ColorConfigurationOperationState")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual void PostReadLedColorDeviceState(DtmMethodArgument arg)
        {
            // Only the target variable is checked for existence; the three colour source variables
            // are read without a check. The result joins their text values with colons, so Red
            // "255", Green "0" and Blue "0" give "255:0:0".
            if (arg.Variables.Exists("ColorConfigurationDeviceState"))
            {
                arg.Variables.GetVariable("ColorConfigurationDeviceState").SetOnlineValue(arg.Variables.GetVariable("LedColourAdjustmentState_Red").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentState_Green").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentState_Blue").ValueStr);
            }
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Farbring-RGB Werte in virt. Variablen kopieren (Schaltausgang)")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LedColourAdjustmentOperate_Red,LedColourAdjustmentOperate_Green,LedColourAdjustmentOperate_Blue,ColorConfigurationOperationState")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual void PostReadLedColorSwitchingState(DtmMethodArgument arg)
        {
            // Same pattern for the switching-state colour: it checks that the target exists, then
            // stores red, green and blue joined as "R:G:B".
            if (arg.Variables.Exists("ColorConfigurationSwitchingState"))
            {
                arg.Variables.GetVariable("ColorConfigurationSwitchingState").SetOnlineValue(arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Red").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Green").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentSwitchingState_Blue").ValueStr);
            }
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Farbring-RGB Werte in virt. Variablen kopieren (Betriebzustand)")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LedColourAdjustmentOperate_Red,LedColourAdjustmentOperate_Green,LedColourAdjustmentOperate_Blue,ColorConfigurationOperationState")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual void PostReadLedColorOperateState(DtmMethodArgument arg)
        {
            // Same pattern for the operating-state colour, storing its three channel texts joined
            // by colons.
            if (arg.Variables.Exists("ColorConfigurationOperationState"))
            {
                arg.Variables.GetVariable("ColorConfigurationOperationState").SetOnlineValue(arg.Variables.GetVariable("LedColourAdjustmentOperate_Red").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentOperate_Green").ValueStr + ":" + arg.Variables.GetVariable("LedColourAdjustmentOperate_Blue").ValueStr);
            }
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Der angezeigte Bestellcode wird aus zwei Parametern zusammengesetzt")]
        [ZALVAREN.EddDtmSuite.UsedVariables("OrderNumberComplete,OrderNumberPart_1_PartialString,OrderNumberPart_2_PartialString")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public void PostReadOrderNumberPart(DtmMethodArgument arg)
        {
            // The two partial strings are joined with no separator, so "ABC" and "123" produce
            // "ABC123". The result is stored as an online value.
            arg.Variables.GetVariable("OrderNumberComplete").SetOnlineValue(arg.Variables.GetVariable("OrderNumberPart_1_PartialString").ValueStr + arg.Variables.GetVariable("OrderNumberPart_2_PartialString").ValueStr);
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Defaultwert für Simulation")]
        [ZALVAREN.EddDtmSuite.UsedVariables("")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual bool PrePageSimulationP3Generic(DtmMethodArgument arg)
        {
            // The base version only returns true; derived classes can override it.
            return true;
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("LinTabManager starten u. mit aktuellen Werten belegen")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance,LinarizationCurve_VesselHeight")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("GetParNameMinPhysicalValue,GetParNameMaxPhysicalValue,GetParNameMinPercentValue,GetParNameMaxPercentValue,GetParNameScalingUnit,GetParNameScalingFormat,GetParNameMinScale,GetParNameMaxScale,CalculateToScaledTank")]
        public virtual void InitLinTabManager(DtmMethodArgument arg, object ltmObject)
        {

            // The manager arrives as object and is cast directly, so passing any other type throws
            // InvalidCastException.
            ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager LinTabManager = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager)ltmObject;

            double AdjMin = 0, AdjMax = 100;
            // NormalizePhysAdjTo100Percent receives the physical and percent min/max values and
            // returns its results through the ref arguments. AdjMin and AdjMax start at 0 and 100,
            // and those are the values the manager gets if the call leaves them unchanged.
            NormalizePhysAdjTo100Percent(arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).ValueDbl, arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).ValueDbl, arg.Variables.GetVariable(GetParNameMinPercentValue()).ValueDbl, arg.Variables.GetVariable(GetParNameMaxPercentValue()).ValueDbl, ref AdjMin, ref AdjMax);

            // Values are narrowed from double to float because the manager's properties are float.
            LinTabManager.AdjDist0 = (float)AdjMin;
            LinTabManager.AdjDist100 = (float)AdjMax;
            LinTabManager.ScalingUnit = arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt;
            LinTabManager.ScalingFormat = arg.Variables.GetVariable(GetParNameScalingFormat(arg)).ValueInt;
            LinTabManager.Scale0 = (float)arg.Variables.GetVariable(GetParNameMinScale(arg)).ValueDbl;
            LinTabManager.Scale100 = (float)arg.Variables.GetVariable(GetParNameMaxScale(arg)).ValueDbl;
            LinTabManager.SocketH = (float)arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
            LinTabManager.VesselH = (float)arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

            // A NaN scale end becomes 0. This applies to both ends, so a NaN Scale100 also becomes
            // 0 rather than 100.
            if (float.IsNaN(LinTabManager.Scale0)) LinTabManager.Scale0 = 0;
            if (float.IsNaN(LinTabManager.Scale100)) LinTabManager.Scale100 = 0;

            var TabX = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var TabY = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            // Copies table points by index, reading TabY at the same index as TabX. It stops right
            // after the first point whose X is 100 or more. For X values 0, 40, 100, 0, points 0
            // to 2 are passed and index 3 is never read.
            for (int I = 0; I <= TabX.Variables.Count - 1; I++)
            {
                var X = (float)TabX.Variables[I].ValueDbl;
                var Y = (float)TabY.Variables[I].ValueDbl;

                LinTabManager.InitPercentTablePoint(X, Y, I);

                if (X >= 100f)
                    break;
            }


            // Runs only after every point has been handed over, so the calculation sees the
            // complete percent table.
            LinTabManager.CalculateToScaledTank();
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Speichern der ermittelten Werte aus dem LinTabManager")]
        [ZALVAREN.EddDtmSuite.UsedVariables("")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("GetLinAssistModeParameter")]
        public virtual void SaveLinTabManager(DtmMethodArgument arg, object ltmObject)
        {
            ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager LinTabManager = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager)ltmObject;

            // V is the format for the device unit. Each distance is formatted with it and parsed
            // back, so the stored adjustment has the displayed precision rather than full float
            // precision.
            int V = FormatInfoDeviceUnit(arg);

            arg.Variables.GetVariable(GetParNameMinPhysicalValue(arg)).SetOfflineValue((double)float.Parse(GetFormatedValue(LinTabManager.AdjDist0, V)));
            arg.Variables.GetVariable(GetParNameMaxPhysicalValue(arg)).SetOfflineValue((double)float.Parse(GetFormatedValue(LinTabManager.AdjDist100, V)));

            // The percent ends are fixed at 0 and 100, because AdjDist0 and AdjDist100 already
            // carry the physical distances for those two points.
            arg.Variables.GetVariable(GetParNameMinPercentValue()).SetOfflineValue(0d);
            arg.Variables.GetVariable(GetParNameMaxPercentValue()).SetOfflineValue(100d);

            // Only the max variable's existence is checked. When IsInterfaceApp is true, the min
            // and percent interface variables are written as well, with the same values as the
            // main adjustment.
            if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue") != null)
            {
                if (IsInterfaceApp(arg))
                {
                    arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").SetOfflineValue((double)float.Parse(GetFormatedValue(LinTabManager.AdjDist0, V)));
                    arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").SetOfflineValue((double)float.Parse(GetFormatedValue(LinTabManager.AdjDist100, V)));
                    arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").SetOfflineValue(0d);
                    arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").SetOfflineValue(100d);
                }
            }

            // The scale ends, vessel geometry, scaling format and scaling unit are written back
            // unchanged from the manager.
            arg.Variables.GetVariable(GetParNameMinScale(arg)).SetOfflineValue(LinTabManager.Scale0);
            arg.Variables.GetVariable(GetParNameMaxScale(arg)).SetOfflineValue(LinTabManager.Scale100);

            arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(LinTabManager.SocketH);
            arg.Variables.GetVariable("LinarizationCurve_VesselHeight").SetOfflineValue(LinTabManager.VesselH);
            arg.Variables.GetVariable(GetParNameScalingFormat(arg)).SetOfflineValue(LinTabManager.ScalingFormat);
            arg.Variables.GetVariable(GetParNameScalingUnit(arg)).SetOfflineValue(LinTabManager.ScalingUnit);
            // For HART or Modbus devices, the unit-group selection is also updated to follow the
            // scaling unit that was just saved.
            if (IsHart(arg) || IsModbus(arg)) { SetScalingUnitGroupSel_Level(arg); }

            var TabX = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var TabY = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

            // Fills every table slot, not just the manager's points. With Pts.Count points, slot 0
            // becomes 0, slots 1 to Count-2 take the manager's points, and every later slot
            // becomes 100. For example, 4 points and 32 slots give 0, Pts[1], Pts[2], then 100
            // from slot 3 through 31. The manager's own last point is never copied. If Pts.Count
            // is 0 or 1, every slot becomes 100.
            for (int I = 0; I <= TabX.Variables.Count - 1; I++)
            {
                {
                    // Each entry is looked up by an ID built from the array ID and the index, not
                    // by its position in the collection.
                    var withBlock = TabX.Variables.GetItemByID(GetLinTableItemName(TabX.ID, I));
                    if (I < LinTabManager.PercentTable.Pts.Count - 1)
                        withBlock.ValueDbl = (double)(I == 0 ? 0f : LinTabManager.PercentTable.Pts[I].X);
                    else
                        withBlock.ValueDbl = 100;

                    // Each entry is marked validModified so it counts as a changed value.
                    withBlock.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                {
                    var withBlock1 = TabY.Variables.GetItemByID(GetLinTableItemName(TabY.ID, I));
                    // The Y entry follows the same rule as X, so both columns stay paired index by
                    // index.
                    if (I < LinTabManager.PercentTable.Pts.Count - 1)
                        withBlock1.ValueDbl = (double)(I == 0 ? 0f : LinTabManager.PercentTable.Pts[I].Y);
                    else
                        withBlock1.ValueDbl = 100;

                    withBlock1.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }
            }
            // The two arrays are marked modified as well as their individual entries.
            TabX.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            TabY.Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

            // TD only carries the tag text; the value that matters is what is stored in
            // TabX.ValueStr.
            string TD = "";

            // A marker tag in TabX.ValueStr records which kind of curve was saved. Tank calculation leaves
            // the existing text unchanged.
            switch ((LinSelectionPara)GetLinAssistModeParameter(arg).ValueInt)
            {
                // A mode value outside these four cases also leaves TabX.ValueStr untouched.
                case LinSelectionPara.TankCalculation:
                    break;
                case LinSelectionPara.OfflineTable:
                    TD = "<OfflineCurve/>";
                    TabX.ValueStr = TD;
                    break;
                case LinSelectionPara.ImportTable:
                    TD = "<PercentCurve/>";
                    TabX.ValueStr = TD;
                    break;
                case LinSelectionPara.OnlineTable:
                    TD = "<OnlineCurve/>";
                    TabX.ValueStr = TD;
                    break;
            }

        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Gibt das ermittelte Volumen aus")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LinAssistentFadingOutVol")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("")]
        public virtual void GetLinAssistentFadingOutVol(DtmMethodArgument arg, object ltmObject, float heightMin)
        {
            // Cast without a check; a different object type throws InvalidCastException.
            ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager LinTabManager = (ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager)ltmObject;

            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Decimal places are 3 minus the integer part of log10 of Scale100, clamped at 0. For
            // example, 5000 gives log10 of about 3.7, so 3 and 0 decimals. A value of 2.5 gives 0,
            // so 3 decimals. A value of 0.05 gives about -1.3, truncated to -1, so 4 decimals.
            var formatNum = 3 - (int)Math.Log10(LinTabManager.Scale100);
            if (formatNum < 0) formatNum = 0;
            // The manager computes the volume for heightMin.
            var vol = LinTabManager.GetVolume(heightMin);
            var volStr = DocumentationUtil.FormattedValue((double)vol, formatNum);
            // The number is stored as text together with the label UnitList gives for the
            // manager's scaling unit.
            arg.Variables.GetVariable("LinAssistentFadingOutVol").ValueStr = volStr + " " + unitList.Unit(LinTabManager.ScalingUnit);
        }
        [ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmFunction("Überprüfung der Behältermaße")]
        [ZALVAREN.EddDtmSuite.UsedVariables("LinAssist_VesselType,LinAssist_VesselSizeInnerDiameter,LinAssist_VesselSizeCylindricalPart,LinAssist_VesselSizeInnerHeight,LinAssist_VesselSizeInclinationAngle")]
        [ZALVAREN.EddDtmSuite.UsedFunctions("IsDistanceUnit")]
        public virtual bool ValidationLinAssistCalcVesselAngle(DtmMethodArgument arg)
        {
            // The current angle is kept because the candidate must be written into the variable
            // for GetTankFromVariables to see it.
            double BackUp = arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl;
            double X;
            // Text that does not parse as a double fails at once, without touching the variable or
            // setting OutParameter.
            if (!double.TryParse(arg.ValueToCheck, out X))
            {
                return false;
            }
            else
            {
                arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl = X;
                // Builds the tank from the variables, which now contain the candidate angle, and
                // validates it.
                ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase TankDefinition = ZALVAREN.EddDtmSuite.Runtime.Tank.TankDefinitionBase.GetTankFromVariables(arg.Variables, true, arg.Context);
                bool B = TankDefinition.Validate();
                if (!B)
                {
                    string T = "";
                    // Each validation message is translated through arg.Dictionary and appended
                    // with ", ", and the trailing separator is cut off afterwards. Messages "A"
                    // and "B" become "A, B, " and then "A, B", which is returned through
                    // OutParameter.
                    foreach (ZALVAREN.EddDtmSuite.Runtime.Tank.ErrorMessage M in TankDefinition.ValidationResult)
                        T = T + arg.Dictionary.Text(M.MessageText) + ", ";
                    int L = T.Length;
                    if (T.Substring(L - 2, 2) == ", ") T = T.Substring(0, L - 2);
                    arg.OutParameter = T;
                }
                // The original angle is restored whether validation passed or failed, so this
                // check never changes the stored angle itself.
                arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl = BackUp;
                return B;
            }
        }
    }
}
