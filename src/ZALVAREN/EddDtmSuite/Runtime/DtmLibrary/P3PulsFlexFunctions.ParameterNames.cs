/*
 * Builds the selection lists and returns the parameter names and numbers that the device
 * description uses for the puls and flex variants of these devices. Almost every method first
 * decodes arg.Context.DeviceTypeId, through ZalvarenSubDeviceId, IsPuls or IsFlex, into a bus type
 * and a measuring type, and picks its result from that. Only a few results also depend on live
 * variables read through arg.Variables, such as the firmware version, the flow channel
 * preselection or the device unit. List entries pair a fixed key with a label resolved through
 * arg.Dictionary. No state is kept between calls.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// Dies sind Funktionen, die im EDD benötigt werden, und sich auf alle P3-Geräte (also wohl F16 1.14.x) beziehen (die bestehenden Flex-Funktionen werden wohl nur
	/// noch für F16 1.13er Firmware relevant sein (auch im EDD)).
	/// </summary>
	public partial class P3PulsFlexFunctions : P3Functions
	{
		/// <inheritdoc/>
		[DtmFunction("Liste für den Anzeigewert auf Seite Display")]
		[UsedVariables("FirmwareVersion")]
		[UsedFunctions("IsInterfaceApp,CurrentOutput2Visible")]
		[DDExportableList]
		public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
		{
			// The list starts empty and is only filled by the matching switch cases, so a
			// measuring type other than flex or puls comes back as an empty list.
			SelectionList selectionList = new SelectionList();

			// The device type id is the only input for both switch levels below. The measuring
			// type picks the outer case and the bus type picks the inner one, so the same call
			// gives different lists for the same device family on different buses.
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = id.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = id.MeasType;
			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
				{
					// HACK!
					// Dieser Hack ist notwendig da die ENUM-Dimension bei Flex (AnzeigeGP) zu gering ist!
					bool generateMaxEnum = false;
					// The extended entries are added either when the caller asks for the maximum
					// enumeration (arg.GenerateMaxEnumList) or when IsInterfaceApp is true. In the
					// interface case they end up in the normal runtime list as well, not only in
					// the maximum one.
					if (arg.GenerateMaxEnumList)
						{ generateMaxEnum = true; }
					else
					{
						if (IsInterfaceApp(arg)) generateMaxEnum = true;
					}

					// These entries come before the bus-specific ones, so whenever generateMaxEnum
					// is set, keys 14, 15, 17, 13 and the rest lead the list. This block runs for
					// every flex bus type, including pb and ff.
					if (generateMaxEnum)
					{
						// Alle Messwerte definieren, wenn zum erstellen des MaxEnums angefordert
						selectionList.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("devA_sId_120312_175433")));	// abs. min/max.k.&df.
						selectionList.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("devA_sId_120312_175718")));	// abs. altek.&df.
						selectionList.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("devA_sId_120312_175627")));	// rel. neu k.&df./co.98
						selectionList.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("devA_sId_120104_163446")));	// Relativ
						// Key 16 is the only extended entry that depends on the bus. It is checked
						// through IsHart and IsModbus here instead of through the busType switch
						// below.
						if (IsHart(arg) || IsModbus(arg))
							selectionList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("devA_sId_120312_173130")));	// rel. alteck.&df.

						selectionList.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("devA_sId_120312_175828")));	// Tot.Mass. & POWERmc
						selectionList.Items.Add(new SelctionListItem("19", arg.Dictionary.Text("devA_sId_120312_175900")));	// Spec.Gewicht & POWERmc
					}

					// die Anwahl der Anzeigewerte ist abhängig von "Flex_Messung" und auch "Bustype"
					switch (busType)
					{
						// All three hart bus types share one list. Only flex hart variants can get
						// the analog output entry (key 4) and the key 20 entry.
						case ZalvarenSubDeviceId.BusTypes.hart4L:
						case ZalvarenSubDeviceId.BusTypes.hart2L1:
						case ZalvarenSubDeviceId.BusTypes.hart2L2:
						{
							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_120313_080055"))); 	// Durchfluss Vol.
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_120313_080132"))); 	// Durchfluss Mas.
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("devA_sId_120313_080236"))); 	// Dichte
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_120105_151012"))); 	// Prozent
							selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devA_sId_120313_080202")));	// Strömung
							selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("devA_sId_120312_175803")));	// Spez. Gewicht
							selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));					// Temperatur

							// wenn Interface App, dann LinPercent und Zweipunktabgleich nicht einblenden ist.
							if (!IsInterfaceApp(arg)) selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("devA_sId_120105_160052")));		// LinPercent

							selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));	// Analogausgang

							// Key 20 is always present in the maximum enumeration, so every value
							// the device can report has a label. In a normal runtime list it
							// appears only while CurrentOutput2Visible(arg) reports true.
							if (arg.GenerateMaxEnumList)
							{
								selectionList.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("devA_sId_111021_162327")));	 // Messwert 2: nur für P3 HART
							}
							else
							{
								if (CurrentOutput2Visible(arg))
									selectionList.Items.Add(new SelctionListItem("20", arg.Dictionary.Text("devA_sId_111021_162327")));	 // Messwert 2: nur für P3 HART
							}
						}
						break;

						// The pb and ff flex variants share one list with their own label ids for
						// keys 1 and 2. They add keys 7 to 9 and never offer keys 3, 4 or 20.
						case ZalvarenSubDeviceId.BusTypes.pb:
						case ZalvarenSubDeviceId.BusTypes.ff:
						{
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_120105_151012"))); 	// Prozent
							selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("devA_sId_130121_144033"))); 	// --> kommt später in die FwVersion: 4.01.00 Pa/FF
							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_130121_144114"))); 	// Messen
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_130121_144216"))); 	// Volumendurchfluss
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("devA_sId_120313_080236"))); 	// Dichte
							selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("devA_sId_120312_175803")));	// Spez. Gewicht
							// wenn Interface App, dann LinPercent und Zweipunktabgleich nicht einblenden ist.
							if (!IsInterfaceApp(arg)) selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("devA_sId_120105_160052")));		// LinPercent
							selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));					// Temperatur

							selectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_429")));		// Massendurchfluss
							selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_430")));		// Pfadgeschwindigkeit
							selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_431")));		// Kanalgeschwindigkeit
						}
						break;

						// The modbus flex list is the hart list without the analog output entry
						// and without key 20.
						case ZalvarenSubDeviceId.BusTypes.modbus:
						{
							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_120313_080055"))); 												// Durchfluss Vol.
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_120313_080132"))); 												// Durchfluss Mas.
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("devA_sId_120313_080236"))); 												// Dichte
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_120105_151012"))); 												// Prozent
							selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("devA_sId_120313_080202")));												// Strömung
							selectionList.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("devA_sId_120312_175803")));												// Spez. Gewicht
							selectionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devB_sId_205")));															// Temperatur

							// wenn Interface App, dann LinPercent und Zweipunktabgleich nicht einblenden ist.
							if (!IsInterfaceApp(arg)) selectionList.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("devA_sId_120105_160052")));		// LinPercent
						}
						break;
					}
				}
				break;

				// For puls devices only the hart, pb and ff bus types add entries. A puls device
				// on modbus, or on any other bus type, falls through the inner switch and gets an
				// empty list.
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				{
					// die Anwahl der Anzeigewerte ist abhängig von "Flex_Messung" und auch "Bustype"
					switch (busType)
					{
						case ZalvarenSubDeviceId.BusTypes.hart4L:
						case ZalvarenSubDeviceId.BusTypes.hart2L1:
						case ZalvarenSubDeviceId.BusTypes.hart2L2:
						{
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));							//	Abstand
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));					//	Volumen
							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));							//	Prozent
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));						//	Lin.-%
							selectionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));						//	Höhe
							selectionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));						//	Pegel
						}
						break;

						case ZalvarenSubDeviceId.BusTypes.pb:
						{
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));	// Abstand
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));// Volumen

							// This is the only place where the list depends on a live device
							// variable rather than on the device type id alone. The
							// FirmwareVersion string is parsed into DeviceVersionInfo, and its
							// Composite value is used for the comparison below.
							DeviceVersionInfo fwVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr, true);

							// Key 10 is offered on pb only when the composite firmware value is at
							// least 4010000, for example 4010000 itself but not 4009999. The
							// maximum enumeration always includes it, whatever the firmware
							// reports.
							if((fwVersion.Composite >= 4010000) || arg.GenerateMaxEnumList)
								selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("46"))); // Füllhöhe neu

							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47"))); // Prozent
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48"))); // Lin-Percent

							selectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_429")));		// Massendurchfluss
							selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_430")));		// Pfadgeschwindigkeit
							selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_431")));		// Kanalgeschwindigkeit
						}
						break;

						// Unlike pb, the ff puls list adds key 10 unconditionally and reads no
						// firmware variable.
						case ZalvarenSubDeviceId.BusTypes.ff:
						{
							selectionList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));	// Abstand
							selectionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("2003")));// Volumen

							selectionList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("46")));	// Füllhöhe neu
							
							selectionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47"))); // Prozent
							selectionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48"))); // Lin-Percent

							selectionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_429")));		// Massendurchfluss
							selectionList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devA_sId_430")));		// Pfadgeschwindigkeit
							selectionList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_431")));		// Kanalgeschwindigkeit
						}
						break;
					}
				}
				break;
			}

			return selectionList;
		}

		/// <inheritdoc/>
		[DtmFunction("")]
		[UsedVariables("Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,Level_Scaling_ScalingUnit,MinScaledValue,MaxScaledValue,ScalingUnitSel")]
		[UsedFunctions("IsFlex")]
		public override bool Scaled0And100PercentValues(DtmMethodArgument arg, ref double percent0, ref double percent100, ref int scalingUnit)
		{
			// The method reports through its return value whether the three ref arguments were
			// filled. Callers should only use percent0, percent100 and scalingUnit when it returns
			// true.
			bool b = true;
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes measType = id.MeasType;

			try
			{
				// Only the bus type is switched on here. The measuring type decides later, through
				// IsFlex, which variables are read.
				switch (id.BusType)
				{
					// die PROFIBUS-Varianten des P-Puls/Flex haben selbst eine Skalierung
					case ZalvarenSubDeviceId.BusTypes.pb:
						// For pb the method returns false and leaves all three ref arguments
						// exactly as the caller passed them in.
						b = false;
						break;

					default:
						{
							// min and max describe the percent axis from 0 to 100 that the scaled
							// range is mapped onto. With min fixed at 0, the offset term in the
							// formula below is always zero.
							double min = 0;
							double max = 100;

							double startValue;
							double endValue;
							int unit;
							// Flex devices read the Level_Scaling_ variables, while every other
							// device reads the unprefixed MinScaledValue, MaxScaledValue and
							// ScalingUnitSel.
							if (IsFlex(arg.Context.DeviceTypeId))
							{
								startValue = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
								endValue = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
								unit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
							}
							else
							{
								startValue = arg.Variables.GetVariable("MinScaledValue").ValueDbl;
								endValue = arg.Variables.GetVariable("MaxScaledValue").ValueDbl;
								unit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
							}

							 // Berechnen von 0%, gleichbedeutend mit Trennstrich 4mA.
							 // Formel von: Y = kX + d
							 // d = y - kx
							percent0 = startValue - (( endValue - startValue ) / ( max - min ) * min );
							// The slope k is (endValue − startValue) / (max − min), and the value
							// at 0 % is startValue − k·min. For example, with startValue 2 and
							// endValue 10, k = 8/100 = 0.08, percent0 = 2 − 0.08·0 = 2 and
							// percent100 = 2 + 100·0.08 = 10. So the 0 % and 100 % values equal
							// the configured start and end values.
							percent100 = percent0 + (100d * ( endValue - startValue ) / ( max - min ));
							scalingUnit = unit;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				// An exception thrown while reading the variables is caught, and the method then
				// returns false. All reads come before the assignments, so in that case the ref
				// arguments keep the values the caller passed in.
				System.Diagnostics.Debug.WriteLine("Scaled0And100PercentValues Error: " + ex.Message, "P3Functions");
				b = false;
			}

			return b;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Skalierungseinheit abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameScalingUnit(DtmMethodArgument arg)
		{
			// The same three-way choice appears in the other GetParName scaling methods below: the
			// pb and ff bus types get fixed function block parameter names. Every other bus type
			// is resolved by measuring type and, for non-puls devices, by ScalingVisible.
			String parName = "";
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			switch (id.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					parName = "PA_FB1_OutScale_UnitCode";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					parName = "FF_FB1_OutScale_UnitCode";
					break;

				default:
					// The order of checks matters here. IsPuls is tested first, so a puls device
					// gets ScalingUnitSel even when ScalingVisible would be false. Only non-puls
					// devices choose between the Level_ and Interface_ names.
					if (IsPuls(id)) {
						parName = "ScalingUnitSel";
					} else if (ScalingVisible(arg)) {
						parName = "Level_Scaling_ScalingUnit";
					} else {
						parName = "Interface_Scaling_ScalingUnit";
					}
					break;
			}

			return parName;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Skalierungsformat abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameScalingFormat(DtmMethodArgument arg)
		{
			String parName = "";
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// This follows the same bus-type and puls/scaling pattern as GetParNameScalingUnit,
			// but returns the decimal-point or decimal-places parameter name.
			switch (id.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					parName = "PA_FB1_OutScale_DecPoint";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					parName = "FF_FB1_OutScale_DecPoint";
					break;

				default:
					if (IsPuls(id)) {
						parName = "ScalingFormat";
					} else if (ScalingVisible(arg)) {
						parName = "Level_Scaling_DecimalPlacesDisplay";
					} else {
						parName = "Interface_Scaling_DecimalPlacesDisplay";
					}
					break;
			}

			return parName;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für min. Skalierungswert abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMinScale(DtmMethodArgument arg)
		{
			String parName = "";
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Same pattern, for the lower scaling value. The puls name MinScaledValue matches the
			// variable that Scaled0And100PercentValues reads for non-flex devices.
			switch (id.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					parName = "PA_FB1_OutScale_LoScale";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					parName = "FF_FB1_OutScale_LoScale";
					break;

				default:
					if (IsPuls(id)) {
						parName = "MinScaledValue";
					} else if (ScalingVisible(arg)) {
						parName = "Level_Scaling_MinScaledValue";
					} else {
						parName = "Interface_Scaling_MinScaledValue";
					}
					break;
			}

			return parName;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für max. Skalierungswert abhängig vom Bustyp zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMaxScale(DtmMethodArgument arg)
		{
			String parName = "";
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Same pattern, for the upper scaling value. The puls name MaxScaledValue matches the
			// variable that Scaled0And100PercentValues reads for non-flex devices.
			switch (id.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
					parName = "PA_FB1_OutScale_HiScale";
					break;
				case ZalvarenSubDeviceId.BusTypes.ff:
					parName = "FF_FB1_OutScale_HiScale";
					break;

				default:
					if (IsPuls(id)) {
						parName = "MaxScaledValue";
					} else if (ScalingVisible(arg)) {
						parName = "Level_Scaling_MaxScaledValue";
					} else {
						parName = "Interface_Scaling_MaxScaledValue";
					}
					break;
			}

			return parName;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Skalierungsgröße zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameScalingGroup(DtmMethodArgument arg)
		{
			String parName = "";
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Unlike the other scaling name methods, this one has no bus-type switch. pb and ff
			// devices therefore also get the puls, Level_ or Interface_ group name.
			if (IsPuls(id)) {
				parName = "ScalingUnitGroupSel";
			} else {
				if (ScalingVisible(arg)) {
					parName = "Level_ScalingUnitGroupSel";
				} else {
					parName = "Interface_ScalingUnitGroupSel";
				}
			}

			return parName;
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Geräteeinheit zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameDeviceUnit()
		{
			// The name is the same for every device type, which is why this method needs no
			// argument.
			return "DeviceUnit";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für  Current Value")]
		[UsedVariables("")]
		[UsedFunctions("IsPuls")]
		public override String GetParNameCurrentValue(DtmMethodArgument arg)
		{
			// Only the puls/non-puls split matters here, so flex devices on any bus get the
			// MainCurrentValue_Value name.
			if (IsPuls(arg.Context.DeviceTypeId))
				return "Current";
			else
				return "MainCurrentValue_Value";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Physical Value Unit")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameSimulationPhysicalUnit(DtmMethodArgument arg)
		{
			if (IsPuls(arg.Context.DeviceTypeId))
				return "PhysicalDistanceUnit";
			else
				return "Level_PhysicalDistanceAndHeightValues_Unit1";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Physical Value")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNamePhysicalValue(DtmMethodArgument arg)
		{
			if (IsPuls(arg.Context.DeviceTypeId))
				return "Distance";
			else
				return "Level_PhysicalDistanceAndHeightValues_Value1";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Prozentwert")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNamePercentValue(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = id.BusType;

			// The inner if/else-if/else chain is complete, so the final else binds to the outer
			// IsPuls check. Non-puls devices always get the Level_ name, and only puls devices are
			// split by bus type into pb, ff and everything else.
			if (IsPuls(arg.Context.DeviceTypeId))
				if (busType == ZalvarenSubDeviceId.BusTypes.pb)
					return "PA_TB1_SecondaryValue1_Value";
				else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
					return "FF_TB1_SecondaryValue1_Value";
				else
					return "Percent";
			else
				return "Level_ProportionalValueAndLinValues_Value1";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für  Lin-Percent")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameLinPercentValue(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = id.BusType;

			// This has the same structure as GetParNamePercentValue, but points to the second
			// secondary value on pb and ff and to LinPercent otherwise.
			if (IsPuls(arg.Context.DeviceTypeId))
				if (busType == ZalvarenSubDeviceId.BusTypes.pb)
					return "PA_TB1_SecondaryValue2_Value";
				else if (busType == ZalvarenSubDeviceId.BusTypes.ff)
					return "FF_TB1_SecondaryValue2_Value";
				else
					return "LinPercent";
			else
				return "Level_ProportionalValueAndLinValues_Value2";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Simulation Physical Value")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameSimulationPhysical(DtmMethodArgument arg)
		{
			// Each simulation name method from here on maps puls devices to the unprefixed name
			// and every other device to the Level_ name.
			if (IsPuls(arg.Context.DeviceTypeId))
				return "SimulationPhysical";
			else
				return "Level_SimulationPhysical";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Simulation Percent")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameSimulationPercent(DtmMethodArgument arg)
		{
			if (IsPuls(arg.Context.DeviceTypeId))
				return "SimulationPercent";
			else
				return "Level_SimulationPercent";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Simulation Lin-Percent")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameSimulationLinPercent(DtmMethodArgument arg)
		{
			if (IsPuls(arg.Context.DeviceTypeId))
				return "SimulationLinPercent";
			else
				return "Level_SimulationLinPercent";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Simulation Current Output")]
		[UsedVariables("")]
		[UsedFunctions("IsPuls")]
		public override String GetParNameSimulationCurrentOutput(DtmMethodArgument arg)
		{
			// For current output simulation, non-puls devices use the MainCurrentOutput_ name
			// instead of a Level_ name.
			if (IsPuls(arg.Context.DeviceTypeId))
				return "SimulationCurrent";
			else
				return "MainCurrentOutput_Simulation";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Max. Abgleichwert zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMaxPhysicalValue(DtmMethodArgument arg)
		{
			// The adjustment value names follow the same puls/non-puls split as the simulation
			// names.
			if (IsPuls(arg.Context.DeviceTypeId))
				return "AdjustMaxPhysical";
			else
				return "Level_AdjustmentData_MaxPhysicalValue";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Min. Abgleichwert zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMinPhysicalValue(DtmMethodArgument arg)
		{
			if (IsPuls(arg.Context.DeviceTypeId))
				return "AdjustMinPhysical";
			else
				return "Level_AdjustmentData_MinPhysicalValue";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Max. Abgleichwert in % zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMaxPercentValue()
		{
			// No device distinction is made here, so puls devices get the Level_ name too.
			return "Level_AdjustmentData_MaxPercentValue";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Min. Abgleichwert in % zurückgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameMinPercentValue()
		{
			return "Level_AdjustmentData_MinPercentValue";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für Parameterreset")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameResetType()
		{
			return "ResetSel";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für die Seriennummer der Zusatzelektronik")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameAddElectronicsSerialNo()
		{
			return "AddElectronics_ElectronicsSerialNo";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für die Elektronikvariante der Zusatzelektronik")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameAddElectronicsVariant()
		{
			return "AddElectronics_ElectronicsVariant";
		}

		/// <inheritdoc/>
		[DtmFunction("Parametername für die Elektronikvariante-Index der Zusatzelektronik")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override String GetParNameAddElectronicsVariantIndex()
		{
			return "AddElectronics_ElectronicsVariantIndex";
		}

		/// <inheritdoc/>
		[DtmFunction("gibt den Parameter für die aktuelle Systemzeit an")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override int GetParNoSystemTime(DtmMethodArgument arg)
		{
			// The result is a parameter number, not a name. IsFlex picks 148, and every other
			// device, puls included, gets 234.
			if (IsFlex(arg.Context.DeviceTypeId))
				return 148;
			else
				return 234;
		}

		/// <inheritdoc/>
		[DtmFunction("gibt den Parameter für das aktuelle Systemzeitformat an")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override int GetParNoSystemTimeFormat(DtmMethodArgument arg)
		{
			// This pairs with GetParNoSystemTime: flex devices get 150, and all others get 235.
			if (IsFlex(arg.Context.DeviceTypeId))
				return 150;
			else
				return 235;
		}
		
		/// <summary>
		/// Je nach Linearisierungstyp die HeaderInfoId anpassen
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Je nach Linearisierungstyp die HeaderInfoId anpassen")]
		[UsedVariables("FlowOpenChannelType")]
		[UsedFunctions("McertDefinitions.GetHeaderTextId")]
		public String SetupAssistantLinTypeHeaderInfoId(DtmMethodArgument arg)
		{
			// The stored FlowOpenChannelType integer is passed unchanged to
			// McertDefinitions.GetHeaderTextId, so the header text id follows whatever channel
			// type is currently set.
			int linType = arg.Variables.GetVariable("FlowOpenChannelType").ValueInt;
			return McertDefinitions.GetHeaderTextId(linType);
		}

		/// <summary>
		/// gibt die möglichen Gerinnetyp-Vorauswahlen zurück
		/// </summary>
		/// <returns></returns>
		[DtmFunction("Je nach Vorauswahl Gerinnetypen anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList FlowOpenChannelTypePreselectionList(DtmMethodArgument arg)
		{
			SelectionList selectionlist = new SelectionList();
			// The keys 1 to 5 are exactly the preselection values that FlowOpenChannelTypeList
			// switches on. Adding a key here without a matching case there would give an empty
			// channel type list for it.
			selectionlist.Items.Add(new SelctionListItem("1", (arg.Dictionary.Text("DevB_sId_160301_082614"))));
			selectionlist.Items.Add(new SelctionListItem("2", (arg.Dictionary.Text("DevB_sId_160301_082630"))));
			selectionlist.Items.Add(new SelctionListItem("3", (arg.Dictionary.Text("DevB_sId_160301_082644"))));
			selectionlist.Items.Add(new SelctionListItem("4", (arg.Dictionary.Text("DevB_sId_160301_082704"))));
			selectionlist.Items.Add(new SelctionListItem("5", (arg.Dictionary.Text("DevA_sId_170321_144757"))));  // Benutzerdefiniert
			return selectionlist;
		}

		/// <summary>
		/// gibt die passende Gerinnetyp-Auswahl zu einem gegebenen Typ Vorauswahl zurück
		/// </summary>
		/// <returns></returns>
		[DtmFunction("Je nach Vorauswahl Gerinnetypen anzeigen")]
		[UsedVariables("FlowOpenChannelTypePreselection")]
		[UsedFunctions("")]
		public SelectionList FlowOpenChannelTypeList(DtmMethodArgument arg)
		{
			int preSelection = (arg.Variables.GetVariable("FlowOpenChannelTypePreselection")).ValueInt;
			SelectionList selectionlist = new SelectionList();
			// A preselection value outside 1 to 5, for example 0 before anything is chosen,
			// matches no case and yields an empty list.
			switch (preSelection)
			{
				case 1:		// Überfälle und Flume
					selectionlist.Items.Add(new SelctionListItem("6",	(arg.Dictionary.Text("11062"))));	// Rechteckig
					selectionlist.Items.Add(new SelctionListItem("5", (arg.Dictionary.Text("11072"))));	// Dreieckig
					selectionlist.Items.Add(new SelctionListItem("8", (arg.Dictionary.Text("3014"))));	// Trapezförmig
				break;
				case 2:		// Venturi-Flusskanäle
					selectionlist.Items.Add(new SelctionListItem("241", (arg.Dictionary.Text("DevB_sId_160301_082432"))));	// Section A  / Parshall
					selectionlist.Items.Add(new SelctionListItem("242", (arg.Dictionary.Text("DevB_sId_160301_082450"))));	// Section B (WSHD) Type M
					selectionlist.Items.Add(new SelctionListItem("243", (arg.Dictionary.Text("DevB_sId_160301_165558"))));	// Section C (WSHD) Type H
					selectionlist.Items.Add(new SelctionListItem("244", (arg.Dictionary.Text("DevB_sId_160301_082520"))));	// Section D
					selectionlist.Items.Add(new SelctionListItem("245", (arg.Dictionary.Text("DevB_sId_160301_082532"))));	// Section E
					selectionlist.Items.Add(new SelctionListItem("246", (arg.Dictionary.Text("DevB_sId_160301_082545"))));	// Section F
				break;
				case 3:		// Schwellen
					selectionlist.Items.Add(new SelctionListItem("10", (arg.Dictionary.Text("devA_sId_772"))));;
				break;
				case 4:		// Schwellen
					selectionlist.Items.Add(new SelctionListItem("9", (arg.Dictionary.Text("devA_sId_771"))));;	// Palmer-Bowlus
				break;
				case 5:		// Notch
					selectionlist.Items.Add(new SelctionListItem("128", (arg.Dictionary.Text("3007"))));	// Kalibriert
				break;
			}
			return selectionlist;
		}

		/// <summary>
		/// gibt die Liste der möglichen Durchflusseinheiten zurück
		/// </summary>
		/// <returns></returns>
		[DtmFunction("Liste der möglichen Durchflusseinheiten (ISCO)")]
		[UsedVariables("DeviceUnit,")]
		[UsedFunctions("GetUnitCodeFromHart")]
		public SelectionList FlowIscoFlowUnitList(DtmMethodArgument arg)
		{
			// The HART table gives the display texts, looked up by the raw codes used below.
			UnitList unitList = new UnitList(UnitList.Table.HART);
			// The fixed code 45 is converted for the current context and then compared with the
			// live DeviceUnit value. The comparison only works if DeviceUnit holds a code in the
			// same converted form.
			int unitOutputVolume = UnitList.GetUnitCodeFromHart(45, arg.Context);
			SelectionList selectionList = new SelectionList();
			// The two branches are exclusive: a match offers two units and any other DeviceUnit
			// value offers three.
			if (arg.Variables.GetVariable("DeviceUnit").ValueInt == unitOutputVolume)
			{
				// Each item's key is the context-converted code and its text comes from the raw
				// HART code. Key and label therefore stay paired even when the conversion changes
				// the number.
				selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(24, arg.Context), unitList.Unit(24)));
				selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(19, arg.Context), unitList.Unit(19)));
			}
			else
			{
				// This branch is taken for every DeviceUnit value other than the converted code
				// 45, including 0 or values that map to no unit.
				selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(26, arg.Context), unitList.Unit(26)));
				selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(16, arg.Context), unitList.Unit(16)));
				selectionList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(23, arg.Context), unitList.Unit(23)));
			}
			return selectionList;
		}
	}
}
