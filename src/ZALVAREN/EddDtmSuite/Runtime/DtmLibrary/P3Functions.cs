/*
 * Implements the linearization-assistant page handlers for tank dimensions, plus the selection
 * lists, label lookups, event-list formatting and overridable device-family defaults of the
 * function set. The page handlers share state only through the instance variable set in
 * arg.Variables. PrePageLinAssistentEmptyDistance fills the assistant's empty-distance variables
 * from the current adjustment data, and the PostPage handlers write the edited values back. On
 * FMCW and flex devices the handlers work on tank geometry and socket offsets; on all other
 * devices they load a LinTabManager with InitLinTabManager, change it and store it with
 * SaveLinTabManager. Most other members either build a SelectionList from fixed ids and dictionary
 * texts or return a virtual default that a derived class may replace.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3Functions : DtmMethodsBase
	{
		#region general functions

		#region Tank Dimensions

		/// <summary>
		/// Die Leerdistanz aus den aktuellen Abgleichwerten übernehmen
		/// </summary>
		[DtmFunction("Die Leerdistanz aus den aktuellen Abgleichwerten übernehmen")]
		[UsedVariables("LinAssistentEmptyDistance")]
		[UsedFunctions("GetLinAssistModeParameter")]
		public bool PrePageLinAssistentEmptyDistance(DtmMethodArgument arg)
		{
			// FMCW:
			bool useTankDimesionDefinitions = IsFmcw(arg.Context.DeviceTypeId) || IsFlex(arg.Context.DeviceTypeId);
			
			// The unit table comes from the device type data and is used only in the FMCW/flex
			// branch, to convert the tank result into the device unit.
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			
			// FMCW and flex devices derive the empty distance from the tank geometry variables.
			// All other devices read it from the linearization table according to the assistant
			// mode.
			if ( useTankDimesionDefinitions )
			{
				// The function set is resolved by the context's namespace, so GetParNameDeviceUnit
				// returns the unit parameter name of the actual device family rather than this
				// base's.
				P3Functions funcs = (P3Functions)P3Functions.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
				// When Validate fails, nothing is written and the method still returns true, so
				// the page keeps its previous values.
				TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);
				if ( tank.Validate() )
				{
					// Calculate must run before HTotal and the adjustment heights are read,
					// because they are results of it.
					tank.Calculate();
					// if the unit in which the calculation was done is different from the unit of the device, then convert
					int deviceUnit = arg.Variables.GetVariable(funcs.GetParNameDeviceUnit()).ValueInt;
					// The tank unit is looked up as a HART unit number, mapped to this context's
					// unit code and then converted to the device unit. For example, HTotal 10,
					// AbglHe_0 0.5 and AbglHe_100 1 give 8.5 in the tank unit before conversion.
					int physUnit = unitList.UnitNo(tank.Unit);
					double newDist = unitList.ConvertUnit(tank.HTotal - tank.AbglHe_0 - tank.AbglHe_100, UnitList.GetUnitCodeFromHart(physUnit, arg.Context), deviceUnit);
					// add the sensor zero .. socket corrected distance (because the user works on tank dimensions, but emptydistance should be without socket correction)
					arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = newDist + arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
					// Socket position is reset and socket length takes the same sensor-zero offset
					// that was just added. With newDist 8.5 and an offset of 0.3, the empty
					// distance becomes 8.8 and the socket length 0.3.
					arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl = 0; // set default socket values //
					arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
				}
			}
			else
			{
				// The manager has to be loaded from the variables before MaxDistance or AdjDist0
				// can be read.
				LinTabManager lintabmgr = new LinTabManager();
				InitLinTabManager(arg, lintabmgr);
				// Mode 1 takes the table's maximum distance and mode 2 the 0 % adjustment
				// distance. Mode 0, and any value without a case, leaves LinAssistentEmptyDistance
				// unchanged.
				int linAssistMode = GetLinAssistModeParameter(arg).ValueInt;
				switch ( linAssistMode )
				{
					case 0: break;
					case 1: arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl = lintabmgr.MaxDistance; break;
					case 2: arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl = lintabmgr.AdjDist0; break;
				}
			}
			return true;
		}

		/// <summary>
		/// Die Skalierungseinheit aus dem lokalen Parameter übernehmen
		/// </summary>
		[DtmFunction("Die Skalierungseinheit aus dem lokalen Parameter übernehmen")]
		[UsedVariables("LinAssistentMode")]
		[UsedFunctions("GetParNameScalingUnit,GetLinAssistModeParameter")]
		public bool PostPageLinAssistentScaling(DtmMethodArgument arg)
		{
			// Other bus types return true without touching the scaling unit.
			if ( IsHart(arg) || IsModbus(arg) )
			{
				// The level unit group is selected first, so the unit copied below lands in that
				// group's selection.
				SetScalingUnitGroupSel_Level(arg);

				int linAssistMode = GetLinAssistModeParameter(arg).ValueInt;
				switch ( linAssistMode )
				{
					case 0: break;
					// Modes 1 and 2 share one path: the assistant's local scaling unit is copied
					// into the device parameter whose name GetParNameScalingUnit returns. Mode 0
					// keeps the device's unit.
					case 1:
					case 2:
						arg.Variables.GetVariable(GetParNameScalingUnit(arg)).ValueInt = arg.Variables.GetVariable("LinAsssistentScalingUnit").ValueInt;
						break;
				}
			}
			return true;
		}

		#endregion Tank Dimensions

		#region neuer Tankdimensionsdialog

		[DtmFunction("")]
		[UsedVariables("LinAssist_Gauge_Mode,LinAssist_EmptyDistance,LinAssist_SocketCorrection,DeviceUnits_PhysicalValueUnit,LinAssist_FadingOutH1,LinAssist_FadingOutH2")]
		[UsedFunctions("")]
		public virtual bool PostPageLinAssistGaugeMode(DtmMethodArgument arg)
		{
			// Both variables are cast to arrays, and the reset below writes indices 0 to 31, so
			// each array needs at least 32 elements.
			InstanceVariableArray tempXArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
			InstanceVariableArray tempYArray = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

			// Gauge mode 0 rebuilds a default table. Point 0 is (0,0), point 1 is (100,0) and
			// points 2 to 31 are all (100,100). Any other gauge mode keeps the current table.
			if ( arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0 )
			{
				tempXArray.Variables[0].ValueDbl = 0.0;
				tempYArray.Variables[0].ValueDbl = 0.0;
				tempXArray.Variables[1].ValueDbl = 100.0;
				tempYArray.Variables[1].ValueDbl = 0.0;
				for ( int i = 2; i <= 31; i++ )
				{
					tempXArray.Variables[i].ValueDbl = 100.0;
					tempYArray.Variables[i].ValueDbl = 100.0;
				}

				// The empty distance is set to the fixed value 10 and the socket length to 0
				// together with the table reset.
				arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = 10.0;
				arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl = 0;
			}

			// Flex devices take their vessel unit from DeviceUnit, all others from
			// DeviceUnits_PhysicalValueUnit.
			if ( IsFlex(arg.Context.DeviceTypeId) )
			{
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnit").ValueInt;
			}
			else
			{
				arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
			}

			// Both fade-out ranges are cleared in every gauge mode, not only when the table was
			// reset.
			arg.Variables.GetVariable("LinAssistentFadeOutRangeH1").ValueDbl = 0;
			arg.Variables.GetVariable("LinAssistentFadeOutRangeH2").ValueDbl = 0;

			return true;
		}

		/// <summary>
		/// Die Leerdistanz in die Abgleichwerte übernehmen
		/// </summary>
		[DtmFunction("Die Leerdistanz in die Abgleichwerte übernehmen")]
		[UsedVariables("LinAssistentMode,LinAssistentEmptyDistance")]
		[UsedFunctions("InitLinTabManager,SaveLinTabManager,GetLinAssistModeParameter")]
		public bool PostPageLinAssistentEmptyDistance(DtmMethodArgument arg)
		{
			// FMCW:
			bool changeSocketData = IsFmcw(arg.Context.DeviceTypeId) || IsFlex(arg.Context.DeviceTypeId);

			// Without the assistant variable the method returns false before changing anything.
			if ( !arg.Variables.Exists("LinAssistentEmptyDistance") )
			{
				return false;
			}

			if ( changeSocketData == true )
			{
				// FMCW: Lineariierungskurve ändern
				// ================================
				double vesselHeight = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
				// This is the offset before any change. The case arms use it after SetOfflineValue
				// has replaced the stored value, so the shift is computed against the old offset.
				double socketCorection = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;

				// Modes 0 and 1 apply the same shift. Mode 0 reads the new value from
				// LinAssist_EmptyDistance, mode 1 from LinAssistentEmptyDistance.
				int mode = GetLinAssistModeParameter(arg).ValueInt;
				switch ( mode )
				{
					case 0:
						double newEmptyDist = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
						// Example: vessel height 10, old offset 0.5 and new empty distance 11 give
						// a new offset of 1. The shift is 11 − (0.5 + 10) = 0.5, and it is added
						// to both the max and the min adjustment value.
						arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(newEmptyDist - vesselHeight);
						double newLow0Adj = newEmptyDist - (socketCorection + vesselHeight);
						arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl += newLow0Adj;
						arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl += newLow0Adj;
						break;

					case 1:
						double newEmptyDist2 = arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(newEmptyDist2 - vesselHeight);
						double newLow0Adj2 = newEmptyDist2 - (socketCorection + vesselHeight);
						arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl += newLow0Adj2;
						arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl += newLow0Adj2;
						break;

					case 2:
						double newTankHeight = arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						// Mode 2 treats the entered value as the new tank height. The offset
						// becomes 0, the max adjustment becomes 0 and the min adjustment becomes
						// that height.
						arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(0);
						arg.Variables.GetVariable("LinarizationCurve_VesselHeight").SetOfflineValue(newTankHeight);
						arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue(0);
						arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue(newTankHeight);
						break;
				}
			}
			else
			{
				// alle anderen: Lineariierungskurve bleibt immer gleich (zur Kalibrierung)
				// =========================================================================
				LinTabManager lintabmgr = new LinTabManager();
				// The table is loaded here and written back by SaveLinTabManager after the switch.
				// Without the save, no mode's change would reach the variables.
				InitLinTabManager(arg, lintabmgr);

				int mode = GetLinAssistModeParameter(arg).ValueInt;
				switch ( mode )
				{
					case 0: // An: Tankhöhe und Leerabgleich beide an ändern (mit Prioritätsregelung)
						// The value is narrowed to float because the LinTabManager height methods
						// take float arguments.
						float emptyDist = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						// The first call keeps both adjustment heights. If the 100 % distance then
						// comes out negative, the second call lowers the 100 % height by that
						// amount. For example, AdjDist100 = −0.2 with Adj100Height = 5 is repeated
						// with 4.8.
						lintabmgr.ChangeHeight(emptyDist, lintabmgr.Adj0Height, lintabmgr.Adj100Height);
						if ( lintabmgr.AdjDist100 < 0 )
						{
							// move Handhabung entering a new emptydistance with the result of 100% away from empty 
							// "simply" move the 100% adjustment accordingly
							// Inside LinTabManager, ChangeHeight works on HeightDist100 and not on the adjustments. 
							// Therefore 2 steps:
							// 1.) move lintab to the new height
							// 2.) adjust the 100% point which will change hts.Adjdist100 to 0
							lintabmgr.ChangeHeight(emptyDist, lintabmgr.Adj0Height, lintabmgr.Adj100Height + lintabmgr.AdjDist100);
						}
						break;
					case 1: // An: nur Leerabgleich ändern, weil H1 und H2 fixed sind
						float emptyDist2 = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						// Mode 1 makes a single call with no correction of a negative 100 %
						// distance.
						lintabmgr.ChangeHeight(emptyDist2, lintabmgr.Adj0Height, lintabmgr.Adj100Height);
						break;
					case 2: // Aus: neue Tabelle
						float emptyDist3 = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						// A new table is built from the entered distance. The vessel height is
						// filled in only when it is still 0; a height that was already set is
						// kept.
						lintabmgr.CreateNewTable(emptyDist3);
						// AE1B-1305:
						if ( arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl == 0 )
							arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl = emptyDist3;
						break;
				}
				// The save runs for every mode value, so an unmatched mode stores the table
				// unchanged as loaded.
				SaveLinTabManager(arg, lintabmgr);
			}

			return true;
		}
		/// <summary>
		/// Die Leerdistanz in die Abgleichwerte übernehmen
		/// </summary>
		public bool PostPageLinAssistentEmptyDistanceHorizontalTank(DtmMethodArgument arg)
		{
			// FMCW:
			bool changeSocketData = IsFmcw(arg.Context.DeviceTypeId) || IsFlex(arg.Context.DeviceTypeId);

			// Without the assistant variable the method returns false before changing anything.
			if ( !arg.Variables.Exists("LinAssistentEmptyDistance") )
			{
				return false;
			}

			if ( changeSocketData == true )
			{
				// FMCW: Lineariierungskurve ändern
				// ================================

				double vesselHeight = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
				double emptyDist = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
				double socketCorection = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;

				// The offset read just above is replaced by a value computed from socket position,
				// socket length and inclination angle, so the stored offset itself does not enter
				// the result.
				socketCorection = LinTabManager.CalculateVirtualSocketHeight(arg.Variables.GetVariable("LinAssist_SocketPosition").ValueDbl,
															arg.Variables.GetVariable("LinAssist_SocketLength").ValueDbl,
															arg.Variables.GetVariable("LinAssist_VesselSizeInclinationAngle").ValueDbl
															);

				// Both the new offset and empty distance = offset + vessel height are written as
				// offline values.
				arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").SetOfflineValue(socketCorection);
				arg.Variables.GetVariable("LinAssist_EmptyDistance").SetOfflineValue(socketCorection + vesselHeight);

				// The shift is subtracted here, whereas the vertical variant adds it. Example: old
				// empty distance 11, computed offset 0.8 and vessel height 10 give 0.2, which is
				// taken off both max and min.
				double newLow0Adj = emptyDist - (socketCorection + vesselHeight);
				arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl -= newLow0Adj;
				arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl -= newLow0Adj;
			}
			else
			{
				// alle anderen: Lineariierungskurve bleibt immer gleich (zur Kalibrierung)
				// =========================================================================
				LinTabManager lintabmgr = new LinTabManager();
				// This branch is the same table handling as the non-FMCW branch of
				// PostPageLinAssistentEmptyDistance: load, change according to mode, then save.
				InitLinTabManager(arg, lintabmgr);

				int mode = GetLinAssistModeParameter(arg).ValueInt;
				switch ( mode )
				{
					case 0: // An: Tankhöhe und Leerabgleich beide an ändern (mit Prioritätsregelung)
						float emptyDist = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						lintabmgr.ChangeHeight(emptyDist, lintabmgr.Adj0Height, lintabmgr.Adj100Height);
						// The same two-step correction applies: a negative 100 % distance lowers
						// the 100 % height by that amount in a second ChangeHeight call.
						if ( lintabmgr.AdjDist100 < 0 )
						{
							// move Handhabung: entering a new emptydistance with the result of 100% away from empty 
							// "simply" move the 100% adjustment accordingly
							// Inside LinTabManager, ChangeHeight works on HeightDist100 and not on the adjustments. 
							// Therefore 2 steps:
							// 1.) move lintab to the new height
							// 2.) adjust the 100% point which will change hts.Adjdist100 to 0
							lintabmgr.ChangeHeight(emptyDist, lintabmgr.Adj0Height, lintabmgr.Adj100Height + lintabmgr.AdjDist100);
						}
						break;
					case 1: // An: nur Leerabgleich ändern, weil H1 und H2 fixed sind
						float emptyDist2 = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						lintabmgr.ChangeHeight(emptyDist2, lintabmgr.Adj0Height, lintabmgr.Adj100Height);
						break;
					case 2: // Aus: neue Tabelle
						float emptyDist3 = (float)arg.Variables.GetVariable("LinAssistentEmptyDistance").ValueDbl;
						// As in the vertical variant, the vessel height is set from the new
						// table's distance only while it is still 0.
						lintabmgr.CreateNewTable(emptyDist3);
						// AE1B-1305:
						if ( arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl == 0 )
							arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl = emptyDist3;
						break;
				}
				SaveLinTabManager(arg, lintabmgr);
			}

			return true;
		}

		#endregion neuer Tankdimensionsdialog

		#endregion general functions

		#region Anzeige plant data

		/// <summary>
		/// Formatierung für die eingestellte Linearisierungseinheit
		/// </summary>
		[DtmFunction("Formatierung für die eingestellte Linearisierungseinheit")]
		[UsedVariables("LinAssist_VesselTypeUnit")]
		[UsedFunctions("FormatInfo")]
		public int FormatInfoLinAssistVesselTypeUnit(Runtime.DtmLibrary.DtmMethodArgument arg)
		{
			// The vessel-type unit code and the fixed value 3 are passed to FormatInfo, and its
			// result is returned unchanged.
			return FormatInfo(arg,
					arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt,
					3);
		}

		#endregion Anzeige plant data

		#region PA Parameters

		/// <summary>
		/// Disablen, wenn Änderung der PA Parameter gesperrt
		/// </summary>
		[DtmFunction("Disablen, wenn Änderung der PA Parameter gesperrt")]
		[UsedVariables("PA_PB_WriteLocking_Data")]
		[UsedFunctions("")]
		public bool PaSecurityLockingEnabled(DtmMethodArgument arg)
		{
			// A device without this variable reports false, the same as an unlocked device.
			if ( !arg.Variables.Exists("PA_PB_WriteLocking_Data") )
			{
				return false;
			}

			int lockData = arg.Variables.GetVariable("PA_PB_WriteLocking_Data").ValueInt;
			// True only for the exact value 0x999. Any other stored value yields false.
			return (lockData == 0x999);
		}

		#endregion PA Parameters	

		#region Sensorbasis

		#region Liste der FB - Linearisierung

		/// <summary>
		/// Liste der FB-Linearisierung
		/// </summary>
		[DtmFunction("Liste der FB-Linearisierung")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList ProfibusLinTypeList(DtmMethodArgument arg)
		{
			// There are two entries, ids 0 and 10, whose texts come from the dictionary in the
			// current language.
			SelectionList sl = new SelectionList();
			sl.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));
			sl.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("userA_sId_48")));
			return sl;
		}

		#endregion Liste der FB - Linearisierung

		#region Failsave Handling

		/// <summary>
		/// Liste Fail Save Mode
		/// </summary>
		[DtmFunction("Liste Fail Save Mode")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
		public SelectionList ProfibusFSafeTypeList(DtmMethodArgument arg)
		{
			// The ids are consecutive, 0 to 2, with dictionary texts.
			SelectionList sl = new SelectionList();
			sl.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3735")));
			sl.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3733")));
			sl.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("3734")));
			return sl;
		}

		#endregion Failsave Handling

		#region Device Status Handling

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
		public SelectionList BitEnumProfibusMode(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			// With BitEnum set, the ids are single bits (8, 16 and 128), so several items can be
			// active at once in one value.
			sl.BitEnum = true;
			sl.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3737")));
			sl.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("3738")));
			sl.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3739")));
			return sl;
		}

		#endregion Device Status Handling

		#region PB & FF Units

		/// <summary>
		/// Liste der Einheiten für Profibus/FF allgemein
		/// </summary>
		[DtmFunction("Liste der Einheiten für Profibus/FF allgemein")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableUnitList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.ProfibusFoundationModbus)]
		public SelectionList EnumProfibusFFUnitCodeList(DtmMethodArgument arg)
		{
			// Labels come from the PB_FF unit table, so each code below has to exist there to get
			// a name.
			UnitList ul = new UnitList(UnitList.Table.PB_FF);
			SelectionList sl = new SelectionList();
			sl.Size = "2";

			// The order of this array is the order of the list. Each code becomes an item id in
			// its decimal text form.
			int[] Codes =
				{
                    // Hoehen
                    1013, 1012, 1010, 1011,
                    // Hoehen Inch-base
                    1020, 1019, 1018, 

					// Distanzen + Tiefen (Inch-base)
					1138, 1137,
					1130, 1133, 1136, 1132, 1141, 1149, 1157, 1144, 1145, 1146, 1152,
					1155,
					
                    // Volumen liquid
                    1038, 1041, 1034, 1036, 1037, 1042, 1048, 1043,
					1051, 1049, 1044, 1052, 1050,

					// Volumen Gas/Gase
					1088, 1092, 1094, 1089, 1093, 1097, 1099, 1100, 1103, 1105,

					// Gewicht
                    1351, 1352, 1353, 1354, 1347, 1348, 1349, 1350,

					// Mass Flow --> AE1B-1112: fehlende Einheiten ergänzt
                    1330, 1331, 1332, 1333, 1362, 1363, 1364,
					1365, 1366, 1356, 1357, 1358, 1359,

					// Mass Flow Inch-base
					1371, 1372, 1373, 1374, 1367, 1368, 1369, 1370, 1318, 1319, 1320, 1321,
                    1322, 1323, 1324, 1325, 1326, 1327, 1328, 1329, 

					// Density
                    1402, 1403, 1404, 1405, 1406, 1407, 1423,
					
					// Dichte Inch Einheiten
					1211, 1240, 1243,
						
					// Temperature
                    1342,
                    
                    // Proline spez.
                    1995, 1996, 1997, 1998, 1999, 1249, 1383,
                    
                    // Aluline
                    1001, 1002, 1000, 1003, 1054, 1082, 1083
					
				};

			for ( int i = 0; i < Codes.Length; i++ )
			{
				// The id is the code as a string and the label is the unit name from the table.
				// Duplicate codes would give duplicate items.
				sl.Items.Add(new SelctionListItem(Codes[i].ToString(), ul.Unit(Codes[i])));
			}
			return sl;
		}

		/// <summary>
		/// Text 'An' oder 'Aus' für den übergebenen Wert
		/// </summary>
		[DtmFunction("Liste der Einheiten für Profibus/FF allgemein")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetSelectedOnOffString(DtmMethodArgument arg,string valueOnOff)
		{
			string retVal = "";
			// Only the exact string "0" gives the "off" text. Any other value, including an empty
			// string or null, gives "on".
			if (valueOnOff != "0")
				retVal = arg.Dictionary.Text("31310"); //An
			else
				retVal = arg.Dictionary.Text("31164"); //Aus

			return retVal;

		}

		#endregion PB & FF Units

		#region PA Out Status

		/// <summary>
		/// Messwertstatus (nur wichtig für EDD)
		/// </summary>
		[DtmFunction("Messwertstatus (nur wichtig für EDD)")]
		[UsedVariables("")]
		[UsedFunctions("PaOutStatusQualityText")]
		[DDExportableList]
		public SelectionList EnumPaOutValuesStatus(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			// One item is added for each byte value from 0 to 255, labeled by
			// PaOutStatusQualityText with the number in decimal text form.
			for ( int i = 0; i < 256; i++ )
			{
				sl.Items.Add(new SelctionListItem(i, PaOutStatusQualityText(arg, i.ToString())));
			}
			return sl;
		}

		#endregion PA Out Status

		#region EDT3 FBUS Target-Modes

		/// <summary>
		/// Auswahl Target Mode (FF)
		/// </summary>
		[DtmFunction("Auswahl Target Mode (FF)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)] //Target-Mode Selection für FF
		public SelectionList ModeBlkList(DtmMethodArgument arg)
		{
			// The ids are powers of two from 1 to 128, so each mode has its own bit.
			SelectionList sl = new SelectionList();
			sl.Items.Add(new SelctionListItem("1", "OOS"));
			sl.Items.Add(new SelctionListItem("2", "IMan"));
			sl.Items.Add(new SelctionListItem("4", "LO"));
			sl.Items.Add(new SelctionListItem("8", "Man"));
			sl.Items.Add(new SelctionListItem("16", "Auto"));
			sl.Items.Add(new SelctionListItem("32", "Cas"));
			sl.Items.Add(new SelctionListItem("64", "RCas"));
			sl.Items.Add(new SelctionListItem("128", "ROut"));
			return sl;
		}

		#endregion EDT3 FBUS Target-Modes

		/// <summary>
		/// Auswahl L Type (FF)
		/// </summary>
		[DtmFunction("Auswahl L Type (FF)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Foundation)] //L Type für FF
		public override SelectionList LTypeList(DtmMethodArgument arg)
		{
			// The ids are consecutive, 0 to 3.
			SelectionList sl = new SelectionList();
			sl.Items.Add(new SelctionListItem("0", "Uninitialized"));
			sl.Items.Add(new SelctionListItem("1", "Direct"));
			sl.Items.Add(new SelctionListItem("2", "Indirect"));
			sl.Items.Add(new SelctionListItem("3", "Indirect sq root"));
			return sl;
		}

		#region LowFlow Einstellung machen

		/// <summary>
		/// Liste für Low-Cutoff Mode
		/// </summary>
		[DtmFunction("Liste für Low-Cutoff Mode")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList LowCutoffModeList(DtmMethodArgument arg)
		{
			// The "on" id 32 equals 0x20, the only bit that the PostReadFF_FBx_IOOpts handlers
			// keep, so the read value always matches one of these two items.
			SelectionList sl = new SelectionList();
			sl.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("userA_sId_519"))); // 'Off'
			sl.Items.Add(new SelctionListItem("32", arg.Dictionary.Text("userA_sId_518"))); // 'On'
			return sl;
		}

		/// <summary>
		/// Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'
		/// </summary>
		[DtmFunction("Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'")]
		[UsedVariables("FF_FB1_IOOpts")]
		[UsedFunctions("")]
		public bool PostReadFF_FB1_IOOpts(DtmMethodArgument arg)
		{
			// The read value is reduced to bit 5 alone. For example, 0x25 becomes 0x20 and 0x05
			// becomes 0, so the value always matches LowCutoffModeList.
			InstanceVariable ioOpts = arg.Variables.GetVariable("FF_FB1_IOOpts");
			int bitNrx = 0x20;
			if ( (ioOpts.ValueInt & bitNrx) != 0 )
				ioOpts.ValueInt = 0x20;
			else
				ioOpts.ValueInt = 0;
			return true;
		}

		/// <summary>
		/// Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'
		/// </summary>
		[DtmFunction("Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'")]
		[UsedVariables("FF_FB2_IOOpts")]
		[UsedFunctions("")]
		public bool PostReadFF_FB2_IOOpts(DtmMethodArgument arg)
		{
			// This is the same bit-5 reduction as for function block 1, applied to block 2's
			// options.
			InstanceVariable ioOpts = arg.Variables.GetVariable("FF_FB2_IOOpts");
			int bitNrx = 0x20;
			if ( (ioOpts.ValueInt & bitNrx) != 0 )
				ioOpts.ValueInt = 0x20;
			else
				ioOpts.ValueInt = 0;
			return true;
		}

		/// <summary>
		/// Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'
		/// </summary>
		[DtmFunction("Nur Bit Nr.5 für die Auswertung 'Low-Cutoff Mode'")]
		[UsedVariables("FF_FB3_IOOpts")]
		[UsedFunctions("")]
		public bool PostReadFF_FB3_IOOpts(DtmMethodArgument arg)
		{
			// This is the same bit-5 reduction as for function block 1, applied to block 3's
			// options.
			InstanceVariable ioOpts = arg.Variables.GetVariable("FF_FB3_IOOpts");
			int bitNrx = 0x20;
			if ( (ioOpts.ValueInt & bitNrx) != 0 )
				ioOpts.ValueInt = 0x20;
			else
				ioOpts.ValueInt = 0;
			return true;
		}

		#endregion LowFlow Einstellung machen

		#region alle Units für EDD

		/// <summary>
		/// alle Skalierungseinheiten, nur für EDD
		/// </summary>
		[DtmFunction("alle Skalierungseinheiten, nur für EDD")]
		[UsedVariables("")]
		[UsedFunctions("SkalierungMessgroesse,ScalingUnitsList")]
		public SelectionList AllScalingUnitsSel(DtmMethodArgument arg)
		{
			// The unit lists of all measured-quantity classes are flattened into one list.
			SelectionList sl = new SelectionList();
			sl.Size = "2";

			SelectionList AllallMgClasses = SkalierungMessgroesse(arg);
			foreach ( SelctionListItem allg_c in AllallMgClasses.GetItemArray )
			{
				// Classes without a unit list return null and are skipped. Units found in several
				// classes are added again each time.
				SelectionList UnitClass = ScalingUnitsList(arg, allg_c.NumValue);
				if ( UnitClass != null )
				{
					foreach ( SelctionListItem itemx in UnitClass.GetItemArray )
					{
						sl.Items.Add(new SelctionListItem(itemx.NumValue, itemx.Label));
					}
				}
			}

			return sl;
		}

		#endregion alle Units für EDD

		#region EventListForm

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetEventListParameterLabel(DtmMethodArgument arg, int index, int subindex, Transactions transactionsList, EventListLabels labelsList)
		{
			// The default text uses the subindex as passed in, because it is formatted before a
			// subindex of 0 is changed to 1. It is returned whenever the lookup finds nothing or
			// throws.
			string rt = String.Format("Index:{0} Subindex:{1}", index, subindex);
			try
			{
				// A subindex of 0 is looked up as subindex 1.
				if ( 0 == subindex )
					subindex = 1; // Changed from '0' to '1' for AE1B-2156

				EventListParameterLabel parlist = labelsList.GetItem(index, subindex);
				if ( null != parlist )
				{
					// A dictionary text id takes precedence over a literal label. When both are
					// empty, the index/subindex text remains.
					if ( "" != parlist.LabelId )
						rt = arg.Dictionary.Text(parlist.LabelId, parlist.LabelReplaceText);
					else if ( "" != parlist.Label )
						rt = parlist.Label;
				}
			}
			catch ( Exception ex )
			{
				// Errors are only written to the debug output, and the caller receives the default
				// text.
				System.Diagnostics.Debug.WriteLine("GetEventListParameterLabel Error: " + ex.Message, "P3Functions");
			}
			return rt;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("SelectionList.GetLabelById")]
		public string GetEventListParameterValue(DtmMethodArgument arg, EventHistoryParameterItem parEvent, Transactions transactionsList, EventListLabels labelsList, SelectionLists enumLists, UnitList ul)
		{
			// The raw value is the fallback whenever no unit, label or enum text applies.
			string rt = parEvent.Value;
			try
			{
				// Type ids 10 and 11 are returned as the raw value without unit or enum lookup.
				if ( parEvent.TypeId == 10 || parEvent.TypeId == 11 )
				{
					// for these types just show the value
					return rt;
				}

				// custom unit:
				if ( parEvent.UnitCode != 0 && parEvent.UnitCode != 251 && parEvent.UnitCode != 1996 && parEvent.UnitCode != 1997 )
				{
					// Any unit code other than 0, 251, 1996 and 1997 appends the unit name to the
					// raw value. Those four codes instead go to the label and enum lookup below.
					rt = rt + " " + ul.Unit(parEvent.UnitCode);
				}
				else  // use raw data:
				{
					// A null labels list leaves labelEntry null, which skips the enum lookup and
					// keeps the raw value.
					EventListParameterLabel labelEntry = null;
					if ( null != labelsList ) // lookup label
						labelEntry = labelsList.GetItem(parEvent.Index, parEvent.SubIndex != 0 ? parEvent.SubIndex : 1); // Changed from 'Subindex' to '1' for AE1B-2156

					// The value is parsed with IntParse and looked up in the standard list and in
					// the list named with the "vvo3." prefix.
					SelectionList enumItem = null;
					if ( null != labelEntry && null != enumLists ) // lookup enum list
					{
						string standardListLabel = "";
						string vvo3ListLabel = "";

						if ( null != labelEntry.SelectionList )
						{
							enumItem = enumLists.Items.GetItemByName(labelEntry.SelectionList);
							if ( null != enumItem )
							{
								standardListLabel = enumItem.GetLabelById(IntParse(parEvent.Value), arg.Dictionary);
							}
						}
						if ( null != labelEntry.SelectionListVVO3 )
						{
							enumItem = enumLists.Items.GetItemByName("vvo3." + labelEntry.SelectionListVVO3);
							if ( null != enumItem )
							{
								vvo3ListLabel = enumItem.GetLabelById(IntParse(parEvent.Value), arg.Dictionary);
							}
						}

						// A non-empty standard label wins over the vvo3 label. If both are empty,
						// the raw value stays.
						if ( standardListLabel != "" )
							rt = standardListLabel;
						else if ( vvo3ListLabel != "" )
							rt = vvo3ListLabel;
					}
				}
			}
			catch ( Exception ex )
			{
				// On an error, the message is appended in brackets to whatever text rt held at
				// that point.
				rt = rt + " [" + ex.Message + "]";
			}

			return rt;
		}

		public virtual void EventListParameterValueCorrections(DtmMethodArgument arg, EventHistory itemsList, Transactions transactionsList)
		{
			// if current transaction is 'Pin' then hide the value:
			// find index of item to hide:
			int pinIndex = -1;
			// The "as" cast yields null for a "Pin" entry of another transaction type, in which
			// case pinIndex stays −1.
			VvoG3Transaction tr = transactionsList.Items.GetItemByName("Pin") as VvoG3Transaction;
			if ( null != tr )
			{
				pinIndex = tr.Index;
			}
			// update list items
			for ( int i = 0; i < itemsList.Count; i++ )
			{
				// Entries that are not EventHistoryParameterItem are skipped. Each matching item's
				// value is overwritten in place with a fixed mask.
				EventHistoryParameterItem item = itemsList[i] as EventHistoryParameterItem;
				if ( null != item )
				{
					if ( item.Index == pinIndex )
					{
						item.Value = "****";
					}
				}
			}
		}

		#endregion EventListForm

		#region DeviceTypeId Label ändern

		/// <summary>
		/// Label für Parameter 'DeviceTypeId' abhängig von Bustyp anzeigen
		/// </summary>
		[DtmFunction("Label für Parameter 'DeviceTypeId' abhängig von Bustyp anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string DeviceTypeIdLabelId(DtmMethodArgument arg)
		{
			// The bus type is taken from the device type id. Profibus gets its own label id; FF,
			// Modbus and SDI share one; every other bus type gets the default.
			ZalvarenSubDeviceId vsdi = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = vsdi.BusType;

			string lablId = "";
			switch ( busType )
			{
				case ZalvarenSubDeviceId.BusTypes.pb: lablId = "userA_sId_692"; break;
				case ZalvarenSubDeviceId.BusTypes.ff: lablId = "4758"; break;
				case ZalvarenSubDeviceId.BusTypes.modbus: lablId = "4758"; break;
				case ZalvarenSubDeviceId.BusTypes.sdi: lablId = "4758"; break;
				default: lablId = "userA_sId_691"; break; // hart
			}
			return lablId;
		}

		#endregion DeviceTypeId Label ändern

		#region Label der Skalierung 4/0 - 20mA ändern

		/// <summary>
		/// Label für AnalogChannelx_AdjustmentConfig_MinRange abhängig von der Stromausgangskennlinie ändern
		/// </summary>
		[DtmFunction("Label für AnalogChannelx_AdjustmentConfig_MinRange abhängig von der Stromausgangskennlinie ändern")]
		[UsedVariables("MainCurrentOutput_Configuration_GradientType")]
		[UsedFunctions("")]
		public string LabelAnalogChannel1MinRange(DtmMethodArgument arg)
		{
			// If the gradient-type variable is missing, an empty id is returned.
			string lablId = "";
			if ( arg.Variables.Exists("MainCurrentOutput_Configuration_GradientType") )
			{
				// Gradient type 0 selects the normal label, and any other value selects the
				// reverse label.
				if ( arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt == 0 )
					lablId = "UserB_sId_171214_113541"; // Skalierungsende [mA]
				else
					lablId = "UserB_sId_171214_115323"; // Skalierungsende [mA], reverse
			}
			return lablId;
		}

		/// <summary>
		/// Label für AnalogChannelx_AdjustmentConfig_MaxRange abhängig von der Stromausgangskennlinie ändern
		/// </summary>
		[DtmFunction("Label für AnalogChannelx_AdjustmentConfig_MaxRange abhängig von der Stromausgangskennlinie ändern")]
		[UsedVariables("MainCurrentOutput_Configuration_GradientType")]
		[UsedFunctions("")]
		public string LabelAnalogChannel1MaxRange(DtmMethodArgument arg)
		{
			// This works like the min-range label but with the scaling-start ids. It returns an
			// empty id when the variable is missing.
			string lablId = "";
			if ( arg.Variables.Exists("MainCurrentOutput_Configuration_GradientType") )
			{
				if ( arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt == 0 )
					lablId = "UserB_sId_171214_113727"; // Skalierungsanfang [mA]
				else
					lablId = "UserB_sId_171214_115338"; // Skalierungsanfang [mA], reverse
			}
			return lablId;
		}

		/// <summary>
		/// Label für AnalogChannelx_AdjustmentConfig_MinRange abhängig von der Stromausgangskennlinie ändern
		/// </summary>
		[DtmFunction("Label für AnalogChannelx_AdjustmentConfig_MinRange abhängig von der Stromausgangskennlinie ändern")]
		[UsedVariables("AnalogChannel2_CurrentOutputData_GradientType")]
		[UsedFunctions("")]
		public string LabelAnalogChannel2MinRange(DtmMethodArgument arg)
		{
			// Channel 2 reads its own gradient type but returns the same label ids as channel 1's
			// min range.
			string lablId = "";
			if ( arg.Variables.Exists("AnalogChannel2_CurrentOutputData_GradientType") )
			{
				if ( arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt == 0 )
					lablId = "UserB_sId_171214_113541"; // Skalierungsende [mA]
				else
					lablId = "UserB_sId_171214_115323"; // Skalierungsende [mA], reverse
			}
			return lablId;
		}

		#endregion Label der Skalierung 4/0 - 20mA ändern

		#endregion Sensorbasis

		#region Gerätespezifische Eigenschaften (von den Gerätefamilien überschrieben)

		[DtmFunction("Zusatzelektronik vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool AddElectronicsVisible(DtmMethodArgument arg)
		{
			// The base returns false, so the additional electronics stay hidden unless a derived
			// class overrides this.
			return false;
		}

		[DtmFunction("Parameteränderungsspeicher vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool CheckParameterChangeEventsSupported(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("Sicherheitsänderungsspeicher vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool CheckSecurityChangeEventsSupported(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("SIL-Zulässigkeit für Download prüfen")]
		[UsedVariables("ApprovalSil")]
		[UsedFunctions("CheckSilVersion")]
		public virtual bool CheckSilDownload(DtmMethodArgument arg)
		{
			// The download is blocked only when the SIL check applies and the SIL of the
			// connected device differs from ApprovalSil in the DTM data.
			if (CheckSilVersion(arg) && arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
				return false;
			// The download is allowed when the SIL check does not apply, or when the device's SIL
			// equals ApprovalSil.
			return true;
		}

		[DtmFunction("Min.-/Max. Strom bei 0/100% anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool CurrentMinMaxAdjVisible(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("Sichtbarkeit Stromausgang")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool CurrentOutputVisible(DtmMethodArgument arg)
		{
			return true;
		}

		[DtmFunction("Sichtbarkeit Stromausgang 2")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool CurrentOutput2Visible(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("Prüft ob Echokurvenspeicher verfügbar ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool EchoCurveStorageAvailable(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("Prüft ob Störechokurvenspeicher verfügbar ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool FalseEchoCurveStorageAvailable(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("Frontend-Temperatur vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool FrontEndTemperatureAvailable(DtmMethodArgument arg)
		{
			return true;
		}

		[DtmFunction("HART vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("IsHart")]
		public virtual bool HartVisible(DtmMethodArgument arg)
		{
			// The base ties HART visibility directly to the device's bus type.
			return IsHart(arg);
		}

		[DtmFunction("Elektroniktausch bei SIL-Geräten verfügbar")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool HwExchangeSILAvailable(DtmMethodArgument arg)
		{
			return false;
		}

		[DtmFunction("HART-Burstmode verfügbar")]
		[UsedVariables("")]
		[UsedFunctions("HartBurstmodeVisible")]
		public virtual bool IsHartBurstmodeAvailable(DtmMethodArgument arg)
		{
			// Availability is delegated to HartBurstmodeVisible, so both answers stay the same
			// unless one of them is overridden.
			return HartBurstmodeVisible(arg);
		}

		[DtmFunction("Quarzfrequenz der Echtzeituhr vorhanden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool QuarzFrequencyAvailable(DtmMethodArgument arg)
		{
			return true;
		}

		[DtmFunction("Parameter (Einheiten), die zum Auslesen der Schleppzeiger benötigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual bool IsMinMaxUnitInfo(DtmMethodArgument arg, string parName)
		{
			return false;
		}

		[DtmFunction("Formatierung für die eingestellte Geräteeinheit")]
		[UsedVariables("DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("FormatInfo")]
		public virtual int FormatInfoDeviceUnit(DtmMethodArgument arg)
		{
			// The device's physical value unit and the fixed value 3 are passed to FormatInfo, the
			// same call that the vessel-type format uses.
			return FormatInfo(arg, arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt, 3);
		}

		[DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual int GetParNoSystemTime(DtmMethodArgument arg)
		{
			// The base returns a fixed parameter number, which a device family can override with
			// its own.
			return 148;
		}

		[DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual int GetParNoSystemTimeFormat(DtmMethodArgument arg)
		{
			// The base returns a fixed parameter number for the time format, which can be
			// overridden like the system time number.
			return 150;
		}

		[DtmFunction("gibt den Parameter für die aktuelle Systemzeit in UTC an (APL-Geräte)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual int GetParNoSystemTimeUtc(DtmMethodArgument arg)
		{
			// APL devices hold the UTC time (and its trigger) at 1121, as CommJobDynValuesP4 reads it.
			return 1121;
		}

		[DtmFunction("Channel-Messwert für PA_FB1_Channel - PA_FB3_Channel")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual System.Xml.XmlElement GetPaFbChannelValue(DtmMethodArgument arg, int simuNo, System.Xml.XmlDocument dynInfo)
		{
			// Without a channel assignment of the device family no DynVal is known.
			return null;
		}

		[DtmFunction("Channel-Einheit für PA_FB1_OUT - PA_FB3_OUT")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual string GetPaFbOutInputUnit(DtmMethodArgument arg, string OutName)
		{
			// An empty string means no channel unit is known in the base.
			return "";
		}

		[DtmFunction("Channel-Einheit für FF_FB1_OUT - FF_FB3_OUT")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual string GetFfFbOutInputUnit(DtmMethodArgument arg, string OutName)
		{
			// As for Profibus, the base knows no FF channel unit and returns an empty string.
			return "";
		}

		[DtmFunction("FF-Diagnose Status das Bit für Simulation abfragen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public virtual string FfOutSimulationToVvoStatus(DtmMethodArgument arg, System.Xml.XmlDocument dynVarList, string AIFBName, string statStr)
		{
			// Without simulation switches of the device family the status stays as read.
			return statStr;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("ChangeVariable")]
		public virtual void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
		{
			// The unit change goes to the given variable set (device data or import data).
			DtmMethodArgument varArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
			// The argument is rebuilt around the given variable set and marked as an import, so
			// ChangeVariable applies the unit change to that set with the import cause and not to
			// arg.Variables.
			varArg.Cause = DtmMethodArgument.MethodCause.Import;
			ChangeVariable(NewDeviceUnitName, NewDeviceUnit, varArg, arg.ParameterList);
		}

		#endregion
	}
}
