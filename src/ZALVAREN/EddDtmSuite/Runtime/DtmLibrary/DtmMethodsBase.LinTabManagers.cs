/*
 * Holds the shared device-function code of DtmMethodsBase: it resolves a parameter's range value
 * in the parameter's own unit, and it builds linearization-table managers from tank geometry or
 * from tables stored in the device. It also prepares a backup copy of the device data set. Each
 * routine reads and writes the named instance variables reached through DtmMethodArgument, so an
 * init method's results depend on what earlier steps left in those variables. The init methods all
 * end in LinTabManagerPlicsLightBase.GetManagerFromParameters and return adjustment and scaling
 * values through ref arguments. The backup methods work on a serialized copy, so the live data set
 * is not altered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Diagnostics;
using System.Security.Cryptography;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
	public partial class DtmMethodsBase : IFunctionCall {
		#region global func

		/// <summary>
		/// Returns false if the named property is missing, if a referenced parameter or variable is
		/// missing, or if a method result cannot be parsed or is NaN. Otherwise it returns the
		/// value converted from a reference unit into the parameter's unit. Example: a const
		/// property "100" with unitCodeDef referencing DeviceUnit on a barRel device gives
		/// reference code 7. If the parameter's UnitCode is 12, 100 is converted from 7 to 12 with
		/// the HART table.
		/// </summary>
		public bool GetRangeValue(DtmMethodArgument arg, Parameter par, string propertyName, out double rangeValue, out int unitCode, ElementProperty unitCodeDef, UnitList unitList) {

			// The out values are set before any early return, so a false result leaves both at
			// zero.
			rangeValue = 0;
			unitCode = 0;

			ElementProperty p = par.PropertyList.GetItemByName(propertyName);
			if (p == null) {
				return false;
			}

			// The sub-device id taken from the device type decides the reference unit for const
			// and method values and decides whether density applies.
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			int referenceUnitCode = 0;

			// For a const or method value, a reference unit is chosen only when unitCodeDef points
			// at DeviceUnit or DeviceUnits_PhysicalValueUnit. Otherwise the reference unit stays 0
			// and no conversion happens.
			if (p is ElementPropertyConst) {
				rangeValue = DoubleParse((p as ElementPropertyConst).ConstValue);
				if (unitCodeDef is ElementPropertyReference) {
					if ((unitCodeDef as ElementPropertyReference).VariableReference == "DeviceUnit" || (unitCodeDef as ElementPropertyReference).VariableReference == "DeviceUnits_PhysicalValueUnit") {
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) {
							referenceUnitCode = 7;
						} else if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap) {
							referenceUnitCode = 153;
						} else {
							referenceUnitCode = 45;
						}
					}
				}
			} else if (p is ElementPropertyReference) {
				// A referenced value must exist both as a parameter definition and as an instance
				// variable. The definition supplies the reference unit through its UnitCode
				// property.
				Parameter p2 = arg.ParameterList.Items.GetItemByName((p as ElementPropertyReference).VariableReference);
				if (p2 == null) {
					return false;
				}
				InstanceVariable v = arg.Variables.GetVariable((p as ElementPropertyReference).VariableReference);
				if (v == null) {
					return false;
				}
				rangeValue = v.ValueDbl;

				ElementProperty unitDefinition = p2.PropertyList.GetItemByName("UnitCode");

				// The reference unit is taken only from a constant UnitCode. Any other kind leaves
				// it 0, which skips conversion.
				if (unitDefinition != null && unitDefinition is ElementPropertyConst) {
					referenceUnitCode = IntParse((unitDefinition as ElementPropertyConst).ConstValue);
				}
			} else if (p is ElementPropertyMethod) {
				DtmMethodsBase funcCall = GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				// The function is invoked with NaN as its default result, so a failed call is
				// rejected by the NaN check rather than treated as a range value.
				if (!Double.TryParse(Convert.ToString(funcCall.InvokeFunction((p as ElementPropertyMethod).Function, arg, double.NaN), CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out rangeValue) || double.IsNaN(rangeValue)) {
					return false;
				}
				if (unitCodeDef is ElementPropertyReference) {
					if ((unitCodeDef as ElementPropertyReference).VariableReference == "DeviceUnit" || (unitCodeDef as ElementPropertyReference).VariableReference == "DeviceUnits_PhysicalValueUnit") {
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) {
							referenceUnitCode = 7;
						} else if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap) {
							referenceUnitCode = 153;
						} else {
							referenceUnitCode = 45;
						}
					}
				}

			}

			// The out unitCode keeps the code from the parameter's own table. For the PB table,
			// givenUnitCode is mapped to its HART equivalent so that it can be compared with the
			// HART reference codes.
			int givenUnitCode = 0;
			if (unitCodeDef != null) {
				givenUnitCode = unitCode = (int)par.GetPropertyValue("UnitCode", 0, "", arg);
				if (arg.Context.TypeData.UnitTableSelection == "PB") {
					givenUnitCode = unitList.GetHartUnit(unitCode);
				}
			}
			// Conversion runs only when both codes are known and they differ.
			if (referenceUnitCode != 0 && givenUnitCode != 0 && referenceUnitCode != givenUnitCode) {

				InstanceVariable densityVar = null;
				// Density is passed only on platform P2 for the pressure measuring types, which
				// lets the conversion cross between pressure and height units.
				if (arg.Context.Plattform == "P2") {
					if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel || subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif) {
						densityVar = arg.Variables.GetVariable("Density");
					}
				}

				// Conversion always uses the HART table, because both codes are in HART numbering
				// at this point.
				UnitList unitLib = new UnitList(UnitList.Table.HART);
                if (densityVar != null)
                    rangeValue = unitLib.ConvertUnit(rangeValue, referenceUnitCode, givenUnitCode, densityVar.ValueDbl);
                else
                    rangeValue = unitLib.ConvertUnit(rangeValue, referenceUnitCode, givenUnitCode);
			}

			return true;
		}

		#endregion

		#region enhanced v2 functions
        
        [DtmFunctionAttribute("Rücksetzen der gespeicherten Informationen zur Linearisierung")]
        [UsedVariables("LinearizationDocu")]
        [UsedFunctions("")]
		public static void ClearLinearizationDocu(DtmMethodArgument arg) {
            // Met8xx devices keep one documentation variable per function block, with the block
            // number padded to two digits (block 3 gives LinearizationDocu_03). Other devices keep
            // a single variable.
            InstanceVariable iv;
            DtmMethodsBase dtmfnc = GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dtmfnc.IsMet8xx(arg)) {
                iv = arg.Variables.GetVariable("LinearizationDocu_" + arg.BlockNo.ToString("00"));
            } else {
                iv = arg.Variables.GetVariable("LinearizationDocu");
            }
			// A missing variable is silently ignored. Otherwise the value is overwritten with a
			// fixed string and marked as changed offline.
			if (iv != null) {
				iv.ValueStr = "0000000000000000000000000000000000000000000000000000000000000000";
				iv.SetOfflineChanged();
			}
		}

		[DtmFunctionAttribute("Berechnet SHA256 Hash der linearisierungsrelevanten Parameter um z.B. nachträgliche Änderungen des Abgleichs zu erkennen")]
        [UsedVariables("")]
        [UsedFunctions("")]
		public virtual byte[] GetHashOfLinearizationRelevantParameters(DtmMethodArgument arg) {
			// The base implementation returns a 32-byte array of zeros, the size of a SHA-256
			// digest. Derived classes can override it.
			return new byte[32];
		}

		
		[DtmFunctionAttribute("Parameter/Status wieder mit Defaultwert belegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
		public void SetParameterToDefaultValue(DtmMethodArgument arg, string paramName, string defaultValue) {
			// Unknown parameter names return without any change.
			Parameter p = arg.ParameterList.Items.GetItemByName(paramName);
			if (p == null) {
				return;
			}

			// The parameter's Default property wins over the defaultValue argument, which is used
			// only when the property is absent. Format is read but not used further here.
			string val = (string)p.GetPropertyValue("Default", defaultValue);
			int format = (int)p.GetPropertyValue("Format", 4);

			if (p.DtmDataType == InstanceVariables.InstanceDataTypes.Int)
				arg.Variables.GetVariable(paramName).ValueInt = IntParse(val);
			if (p.DtmDataType == InstanceVariables.InstanceDataTypes.Real)
				arg.Variables.GetVariable(paramName).ValueDbl = DoubleParse(val);
			else
				arg.Variables.GetVariable(paramName).ValueStr = val;

			// The variable is marked allDataLoaded, so the default counts as a loaded value.
			arg.Variables.GetVariable(paramName).Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
		}

		/// <summary>
		/// Builds the tank from the LinAssist variables and validates it. Only a valid tank is
		/// calculated and turned into a manager, so on failure the ref outputs other than tank and
		/// lengthUnit keep their incoming values. Heights are scaled into adjustUnit and volume
		/// into the scaling unit before the manager is created.
		/// </summary>
		public static bool InitTankCalcDataV2(DtmMethodArgument arg, ref TankDefinitionBase tank, ref double emptyDistOrHeight, ref int lengthUnit, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit) {

			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string volUnit = ul.Unit(scalingUnit);
			// The vessel unit is stored in the device's table and is mapped to its HART code here,
			// for the conversion below.
			lengthUnit = ul.GetHartUnit(arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt);

			tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);

			bool valid = tank.Validate();
			Debug.WriteLine("Validate: " + valid.ToString());

			if (valid) {

				tank.Calculate();
				Debug.WriteLine(string.Format("H={0}  V={1}", tank.HTotal, tank.Vol_100));

				// The factor converts the tank's volume unit into the unit named by scalingUnit,
				// so that Vol_100 is expressed in scaling units.
				double volumeConversionFaktor = TankDefinitionBase.VolumeFactor(tank.Unit, volUnit);

				double physConversionFaktor = 1;
				// With the PB_FF table, the unconverted vessel unit code is passed, because ul
				// works in that table's numbering. The factor is the result of converting 1 length
				// unit into adjustUnit.
				if (ul.UsedTable == UnitList.Table.PB_FF) {
					physConversionFaktor = ul.ConvertUnit(1, arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt, adjustUnit, 1);
				} else {
					physConversionFaktor = ul.ConvertUnit(1, lengthUnit, adjustUnit, 1);
				}

				bool isDistanceMeasurement = false;
				// A function block counts as a distance measurement when its FbSensorType is 1 or
				// 2. Without a block, only Bar80 device types count as one.
				if (arg.BlockNo > 0) {
					switch (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt) {
						case 1:
						case 2:
							isDistanceMeasurement = true;
							break;
						default:
							isDistanceMeasurement = false;
							break;
					}
				} else {
					if (P3Functions.IsBar80(arg.Context.DeviceTypeId)) {
						isDistanceMeasurement = true;
					}
				}

				// Passes the tank's profile points, 1, the total height and the full volume, both
				// converted, and the two fade-out heights. isDistanceMeasurement decides which
				// kind of manager is returned.
				ltm = LinTabManagerPlicsLightBase.GetManagerFromParameters(tank.Xp, tank.Yp, 1, tank.HTotal * physConversionFaktor, tank.Vol_100 * volumeConversionFaktor, arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl * physConversionFaktor, arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl * physConversionFaktor, isDistanceMeasurement);

				// The scale span is derived from the manager's 0% and 100% scale values.
				scaleMax = ltm.Scale100 - ltm.Scale0;
				emptyDistOrHeight = 0;

				if (ltm is LinTabManagerPlicsLightForDistanceMeasurement) {
					emptyDistOrHeight = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
					// für die Berechnung der Linearisierungstabelle wird auch bei Feld-JE die Höhe der Bodenkurve verwendet -> damit bei Ly-Behälter das SensorPositionOffset berücksichtigt wird:
					if (tank is TankDefinitionLy) {
						double nAngleDeg = arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl;
						// Example for an inclined Ly vessel: with HTotal 2, socket height 0.1,
						// horizontal sensor position 1 and 30°, the result is 2 + 0.1 - 1·tan 30°
						// ≈ 1.523.
						if (nAngleDeg > 0) {
							emptyDistOrHeight = tank.HTotal + (tank as TankDefinitionLy).PhysicalSocketHeight - (tank as TankDefinitionLy).HorizontalSensorPosition * Math.Tan(nAngleDeg * Math.PI / 180);
						}
					}
					(ltm as LinTabManagerPlicsLightForDistanceMeasurement).SetMaxDistance((float)(emptyDistOrHeight * physConversionFaktor));
					// The adjustment limits come from the manager after the maximum distance is
					// set, because they depend on it.
					adjustMax = (ltm as LinTabManagerPlicsLightForDistanceMeasurement).AdjDist100;
					adjustMin = (ltm as LinTabManagerPlicsLightForDistanceMeasurement).AdjDist0;
				}

				if (ltm is LinTabManagerPlicsLightForPressureMeasurement) {
					emptyDistOrHeight = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
					// für die Berechnung der Linearisierungstabelle wird auch bei Feld-JE die Höhe der Bodenkurve verwendet -> damit bei Ly-Behälter das SensorPositionOffset berücksichtigt wird:
					if (tank is TankDefinitionLy) {
						double nAngleDeg = arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl;
						// With socket height 0.1, horizontal sensor position 1 and 30°, the sensor
						// position becomes 0.1 + tan 30° ≈ 0.677.
						if (nAngleDeg > 0) {
							// Erhöhung:  PhysicalSocketHeight + SensorPositionOffsetValueDbl*TanFi(Winkel)
							emptyDistOrHeight = (tank as TankDefinitionLy).PhysicalSocketHeight + (tank as TankDefinitionLy).HorizontalSensorPosition * Math.Tan(nAngleDeg * Math.PI / 180);
						}
					}
					(ltm as LinTabManagerPlicsLightForPressureMeasurement).SetSensorPosition((float)(emptyDistOrHeight * physConversionFaktor));
					// As for distance, these limits are read only after the sensor position is
					// set.
					adjustMax = (ltm as LinTabManagerPlicsLightForPressureMeasurement).AdjHeight100;
					adjustMin = (ltm as LinTabManagerPlicsLightForPressureMeasurement).AdjHeight0;
				}
			}

			return valid;
		}


		/// <summary>
		/// Sets the vessel unit of a restored linearisation record: a Met8xx function block's unit,
		/// else the device's physical-value unit, or DeviceUnit where the device has none.
		/// </summary>
		internal void SetLinAssistVesselTypeUnit(DtmMethodArgument arg) {
			if (IsMet8xx(arg)) {
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
				return;
			}
			InstanceVariable unitVariable = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit") ?? arg.Variables.GetVariable("DeviceUnit");
			if (unitVariable != null)
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = unitVariable.ValueInt;
		}

		/// <summary>
		/// Reads the stored table of the current function block. It sits in the LT block numbered
		/// function block + 127, so block 1 reads LT block 128; exactly 33 points are read, with IDs
		/// LinTabX0..LinTabX32 and LinTabY0..LinTabY32.
		/// </summary>
		private static void readFunctionBlockLinTable(DtmMethodArgument arg, double[] xData, double[] yData) {
			// Callers must pass arrays with at least 33 elements. Both LT variables must exist as
			// arrays, or the loop cannot read them.
			int blockNo = arg.BlockNo + 127;
			InstanceVariableArray tabx = arg.Variables.GetVariable("LinTabX", "LT", blockNo) as InstanceVariableArray;
			InstanceVariableArray taby = arg.Variables.GetVariable("LinTabY", "LT", blockNo) as InstanceVariableArray;

			for (int i = 0; i < 33; i++) {
				xData[i] = tabx.Variables.GetItemByID("LinTabX" + i.ToString()).ValueDbl;
				yData[i] = taby.Variables.GetItemByID("LinTabY" + i.ToString()).ValueDbl;
			}
		}

		/// <summary>
		/// Builds a manager from the table stored in the current function block. Adjustment,
		/// scaling and unit values are read from that block's FB variables rather than from the
		/// tank geometry. Always returns true.
		/// </summary>
		public static bool InitLinTabManagerV2Met(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit) {

			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string volUnit = ul.Unit(scalingUnit);



			adjustUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

			bool isDistanceMeasure = false;

			double nEmptyCalc = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;


			// For a distance sensor, the socket correction replaces the empty distance as the
			// value given to the manager. emptyDistOrHeight is assigned after this choice, so it
			// carries the replacement too.
			if (arg.BlockNo > 0) {
				switch (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt) {
					case 1:
					case 2:
						isDistanceMeasure = true;
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 0;
						nEmptyCalc = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
						break;
					default:
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;
						break;
				}
			}

			emptyDistOrHeight = nEmptyCalc;

			adjustMax = (float)arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;
			adjustMin = (float)arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl;
			scaleMax = (float)arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;

			scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
			scalingFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;



			double[] xData = new double[33];
			double[] yData = new double[33];
			readFunctionBlockLinTable(arg, xData, yData);

			// The height span changes sign with the measurement kind. With adjustMin 0.2 and
			// adjustMax 1.8, a non-distance sensor passes -1.6 and a distance sensor passes 1.6.
			double heightDifference = adjustMin - adjustMax;

			if (isDistanceMeasure) {
				heightDifference = adjustMax - adjustMin;



			}

			// Unlike the tank path, this passes the empty/socket value and the scale maximum where
			// the tank path passes 1 and the volume. The fade-out heights are passed without unit
			// scaling.
			ltm = LinTabManagerPlicsLightBase.GetManagerFromParameters(xData, yData, nEmptyCalc, heightDifference, scaleMax, arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, isDistanceMeasure);

			return true;
		}

		/// <summary>
		/// The variant for devices without function blocks: it reads the adjustment from the
		/// Level_AdjustmentData variables and the table from the top-level LinTabX/LinTabY arrays.
		/// It never treats the measurement as distance, so the height span is always adjustMin -
		/// adjustMax.
		/// </summary>
		public static bool InitLinTabManagerV2(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit) {

			adjustUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            
            bool isDistanceMeasure = false;

			double nEmptyCalc = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;

			arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;

			emptyDistOrHeight = nEmptyCalc;

			adjustMax = (float)arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
			adjustMin = (float)arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;

			// PA devices take scaling from the output scale of PA function block 1. Other devices
			// use the Level_Scaling variables.
			if (IsPa_Static(arg)) {
				scaleMax = (float)arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
				scalingUnit = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
				scalingFormat = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
			} else {
				scaleMax = (float)arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
				scalingUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
				scalingFormat = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
			}

			double[] xData = new double[33];
			double[] yData = new double[33];

			// The direct casts throw if either table variable is missing or is not an array.
			InstanceVariableArray tabx = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
			InstanceVariableArray taby = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

			for (int i = 0; i < 33; i++) {
				xData[i] = tabx.Variables.GetItemByID("LinTabX" + i.ToString()).ValueDbl;
				yData[i] = taby.Variables.GetItemByID("LinTabY" + i.ToString()).ValueDbl;
			}

			double heightDifference = adjustMin - adjustMax;

			ltm = LinTabManagerPlicsLightBase.GetManagerFromParameters(xData, yData, nEmptyCalc, heightDifference, scaleMax, arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, isDistanceMeasure);

			return true;
		}

		/// <summary>
		/// Same flow as InitLinTabManagerV2, but it reads the adjustment unit from DeviceUnit and
		/// the non-PA scaling from MaxScaledValue/ScaledValueUnit/ScalingFormat. It leaves
		/// LinAssist_IsDistanceMeasurement untouched.
		/// </summary>
		public static bool InitLinTabManagerV2PulsP3(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit) {

			adjustUnit = arg.Variables.GetVariable("DeviceUnit").ValueInt;

			bool isDistanceMeasure = false;

			double nEmptyCalc = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
			emptyDistOrHeight = nEmptyCalc;

			adjustMax = (float)arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
			adjustMin = (float)arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;

			if (IsPa_Static(arg)) {
				scaleMax = (float)arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
				scalingUnit = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
				scalingFormat = arg.Variables.GetVariable("PA_FB1_OutScale_DecPoint").ValueInt;
			} else {
				scaleMax = (float)arg.Variables.GetVariable("MaxScaledValue").ValueDbl;
				scalingUnit = arg.Variables.GetVariable("ScaledValueUnit").ValueInt;
				scalingFormat = arg.Variables.GetVariable("ScalingFormat").ValueInt;
			}

			double[] xData = new double[33];
			double[] yData = new double[33];

			InstanceVariableArray tabx = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
			InstanceVariableArray taby = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

			for (int i = 0; i < 33; i++) {
				xData[i] = tabx.Variables.GetItemByID("LinTabX" + i.ToString()).ValueDbl;
				yData[i] = taby.Variables.GetItemByID("LinTabY" + i.ToString()).ValueDbl;
			}

			double heightDifference = adjustMin - adjustMax;

			ltm = LinTabManagerPlicsLightBase.GetManagerFromParameters(xData, yData, nEmptyCalc, heightDifference, scaleMax, arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, isDistanceMeasure);

			return true;
		}
        
        
		/// <summary>
		/// Follows the same steps and variable sources as InitLinTabManagerV2Met, including the
		/// socket-correction substitution and the sign rule for the height span.
		/// </summary>
		public static bool InitLinTabManagerPeilTabelle(DtmMethodArgument arg, ref double emptyDistOrHeight, ref LinTabManagerPlicsLightBase ltm, ref float scaleMax, ref float adjustMax, ref float adjustMin, ref int scalingUnit, ref int scalingFormat, ref int adjustUnit) {
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string volUnit = ul.Unit(scalingUnit);

			adjustUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;

			bool isDistanceMeasure = false;

			double nEmptyCalc = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;

			if (arg.BlockNo > 0) {
				switch (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt) {
					case 1:
					case 2:
						isDistanceMeasure = true;
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 0;
						nEmptyCalc = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
						break;
					default:
						arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = 1;
						break;
				}
			}

			emptyDistOrHeight = nEmptyCalc;

			adjustMax = (float)arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl;
			adjustMin = (float)arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl;
			scaleMax = (float)arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl;
			scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
			scalingFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;

			double[] xData = new double[33];
			double[] yData = new double[33];
			readFunctionBlockLinTable(arg, xData, yData);

			double heightDifference = adjustMin - adjustMax;
			if (isDistanceMeasure) {
				heightDifference = adjustMax - adjustMin;
			}

			ltm = LinTabManagerPlicsLightBase.GetManagerFromParameters(xData, yData, nEmptyCalc, heightDifference, scaleMax, arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl, arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl, isDistanceMeasure);
			return true;
		}

		#endregion

		#region using attributes

		/// <summary>
		/// Types are compared exactly, so a subclass of these property types falls through to null.
		/// Only a method result of null is replaced by defaultReturn; a null reference value is
		/// returned as it is.
		/// </summary>
		public object ResolveFunction(ElementProperty attr, int blockNo, DtmMethodArgument arg, object defaultReturn) {
			if (attr == null) {
				return defaultReturn;
			}
			if (attr.GetType() == typeof(ElementPropertyMethod)) {
				ElementPropertyMethod e = (ElementPropertyMethod)attr;
				// Only method properties receive blockNo. References are always evaluated with
				// block 0, and constants without any context.
				object o = e.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", blockNo, arg.ParameterList);
				if (o == null) return defaultReturn;
				return o;
			}
			if (attr.GetType() == typeof(ElementPropertyReference)) {
				return attr.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", 0, arg.ParameterList);
			}
			if (attr.GetType() == typeof(ElementPropertyConst)) {
				return attr.GetValue(null, null, null, "", 0, null);
			}
			return null;
		}


		[DtmFunctionAttribute("Seite Laborparameter anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
		public bool ComtestStartVisible(DtmMethodArgument arg) {
			return arg.Context.SpecificFunctionContext.StartOptions.ComtestAvailable;

		}

		/// <summary>
		/// Copies the data set by serializing and deserializing it, so clearing values does not
		/// touch devData. Both top-level and block variables go through PrepareParameterForBackup.
		/// </summary>
		public static InstanceVariables CreateBackupParameterset(InstanceVariables devData, DtmMethodArgument arg) {

			// alle nicht lesbaren Bereiche löschen

			InstanceVariables devDataBackup = InstanceVariables.DeSerialize(devData.Serialize());

			foreach (InstanceVariable iv in devDataBackup.Variables) {
				PrepareParameterForBackup(arg, iv);
			}


			foreach (BlockGroup g in devDataBackup.Groups) {
				foreach (Block b in g.Blocks) {
					foreach (InstanceVariable iv in b.Variables) {
						PrepareParameterForBackup(arg, iv);
					}
				}
			}

			// Each element of the DeviceDetailsColA and DeviceDetailsColB arrays is blanked
			// whenever the array is present.
			InstanceVariableArray al = devDataBackup.Variables.GetItemByID("DeviceDetailsColA") as InstanceVariableArray;
			if (al != null) {
				foreach (InstanceVariable iv in al.Variables) {
					iv.ValueStr = "";
					iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				}
			}

			al = devDataBackup.Variables.GetItemByID("DeviceDetailsColB") as InstanceVariableArray;
			if (al != null) {
				foreach (InstanceVariable iv in al.Variables) {
					iv.ValueStr = "";
					iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				}
			}

			return devDataBackup;
		}

		private static void PrepareParameterForBackup(DtmMethodArgument arg, InstanceVariable iv) {
			// These IDs are cleared whether or not a parameter definition exists. Dynamic
			// parameters are cleared as well.
			string[] clearList = { "ImpedanceCurve", "EchoCurve", "EchoCurveAddData", "EventHistory", "ComparisonEchoCurve", "ComparisonEchoCurveAddData", "ComparisonEchoData", "EchoData", "BackupAssistComment" };
			bool doClear = false;
			string defVal = "";
			Debug.WriteLine(iv.ID);
			Parameter p = arg.ParameterList.Items.GetItemByName(iv.ID);
			if (p != null) {
				bool dyn = (bool)p.GetPropertyValue("Dynamic", false, "", arg);
				if (dyn) doClear = true;
				// Numeric parameters are cleared to "0" and all others to an empty string. A
				// listed ID without a definition therefore gets an empty string.
				if (p.DtmDataType == InstanceVariables.InstanceDataTypes.Int || p.DtmDataType == InstanceVariables.InstanceDataTypes.Real) {
					defVal = "0";
				}
			}
			foreach (string idClr in clearList) {
				if (idClr == iv.ID) {
					doClear = true;
					break;
				}
			}
			// Cleared variables are marked allDataLoaded. Variables that are not cleared keep both
			// their value and their status.
			if (doClear) {
				iv.ValueStr = defVal;
				iv.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			}
		}
        
		[DtmFunctionAttribute("Funktion: SIL Wiederholungsprüfung erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
		public virtual bool SILProofTestFunctionAvailable(DtmMethodArgument arg) {
			// The base class reports the function as unavailable. Derived classes can override
			// this.
			return false;
		}

		#endregion
	}
}
