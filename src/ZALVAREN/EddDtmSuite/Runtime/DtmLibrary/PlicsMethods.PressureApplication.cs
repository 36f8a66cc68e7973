/*
 * Supplies the pressure-sensor part of the DTM method set: boolean predicates that decide
 * visibility from the bus type, the measuring type decoded from the context's DeviceTypeId, and
 * instance variables; builders of selection lists for units and applications; post-read and
 * post-edit handlers; and a live offset correction. All of them share state only through
 * arg.Variables. ApplicationType is a local copy of ApplicationTypeSel that the read and edit
 * handlers must refresh before the predicates read it. A secondary-value unit edit flows through
 * ChangeVariable on DeviceUnit into PostReadDeviceUnit, which derives DeviceUnit and then
 * ApplUnitSel from it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class PlicsMethods : DtmMethodsBase
	{
		#region Validation methods
		#region Verhalten Cockpit

		#region Durchfluss

		#endregion

		#endregion

		#region Geräteverwaltung

		/// <summary>
		/// True only for a Foundation Fieldbus device whose DeviceTypeId decodes to barAbs or
		/// barRel. When IsFf fails, the device id is never decoded and the result stays false.
		/// </summary>
		[DtmFunction("Bar 6x mit Ff")]
		[UsedVariables("")]
		[UsedFunctions("IsFf")]
		public bool IsBarFf(DtmMethodArgument arg)
		{
			// Starts false so that every measuring type outside the switch cases, including
			// differential, falls through to an invisible result.
			bool ret = false;

			if (IsFf(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						ret = true; //Method conditions are true => label is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// True only when IsFf holds and TempValueVisible reports a visible temperature for the
		/// current variables. Both checks must pass, and the bus check runs first.
		/// </summary>
		[DtmFunction("Temperatur fürBar 6x mit Pa")]
		[UsedVariables("")]
		[UsedFunctions("IsFf,TempValueVisible")]
		public bool IsFfTempVisible(DtmMethodArgument arg)
		{
			bool ret = false;

			if (IsFf(arg))
			{
				if (TempValueVisible(arg.Variables) == true)
				{
					ret = true; //Method conditions are true => label is visible
				}
			}

			return ret;
		}

		/// <summary>
		/// True only for a HART device whose DeviceTypeId decodes to barDif.
		/// </summary>
		[DtmFunction("Dif 65 mit Hart")]
		[UsedVariables("")]
		[UsedFunctions("IsHart")]
		//IsHart() wird hier aufgerufen, damit nicht eine andere Steuerbarkeit gesetzt wird, je nachdem ob online oder offline gearbeitet wird!
		public bool IsDifHart(DtmMethodArgument arg)
		{

			bool ret = false;

			if (IsHart(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						ret = true; //Method conditions are true => label is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// True for a barDif device with ApplicationType 2, whatever the bus. IsDifFlowHart adds
		/// the HART requirement to the same condition, and TotalizerVisible repeats the condition.
		/// </summary>
		[DtmFunction("Dif 65, Anwendung Durchfluss")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public bool IsDifFlow(DtmMethodArgument arg)
		{
			bool ret = false;

			// ApplicationType is read only in the barDif case, so other measuring types never
			// touch the variable.
			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2) //ApplicationType = Flow
						ret = true; //Method conditions are true => label is visible
					break;
				default:
					break;
			}

			return ret;
		}

		/// <summary>
		/// The same barDif and ApplicationType 2 test as IsDifFlow, gated first by IsHart. For a
		/// non-HART device it returns false without reading any variable.
		/// </summary>
		[DtmFunction("Dif 65, Anwendung Durchfluss, Hart")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("IsHart")]
		public bool IsDifFlowHart(DtmMethodArgument arg)
		{
			bool ret = false;

			if (IsHart(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2) //ApplicationType = Flow
							ret = true; //Method conditions are true => function is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Within HART barDif devices this is the exact complement of IsDifFlowHart. Any
		/// ApplicationType other than 2 (0, 1 or an unexpected value) makes it true.
		/// </summary>
		[DtmFunction("Dif 65, Anwendung nicht Durchfluss, Hart")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("IsHart")]
		public bool IsDifNotFlowHart(DtmMethodArgument arg)
		{
			bool ret = false;

			if (IsHart(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						if (arg.Variables.GetVariable("ApplicationType").ValueInt != 2) //ApplicationType = Flow
							ret = true; //Method conditions are true => function is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// True only for a bus that IsPa accepts combined with a barDif measuring type.
		/// </summary>
		[DtmFunction("Dif 65 mit Pa")]
		[UsedVariables("")]
		[UsedFunctions("IsPa")]
		public bool IsDifPa(DtmMethodArgument arg)
		{
			bool ret = false;

			//IsPa() wird hier aufgerufen, damit nicht eine andere Steuerbarkeit gesetzt wird, je nachdem ob online oder offline gearbeitet wird!
			if (IsPa(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						ret = true; //Method conditions are true => label is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// True only for a bus that IsFf accepts combined with a barDif measuring type.
		/// </summary>
		[DtmFunction("Dif 65 mit Ff")]
		[UsedVariables("")]
		[UsedFunctions("IsFf")]
		public bool IsDifFf(DtmMethodArgument arg)
		{
			bool ret = false;

			//IsFf() wird hier aufgerufen, damit nicht eine andere Steuerbarkeit gesetzt wird, je nachdem ob online oder offline gearbeitet wird!
			if (IsFf(arg))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

				switch (measType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						ret = true; //Method conditions are true => label is visible
						break;
					default:
						break;
				}
			}

			return ret;
		}

		#region Anwendung Bar 6x

		/// <summary>
		/// Enables density entry when DeviceUnit holds one of the four length codes. The set of
		/// codes matches LevelValueVisible, which takes the variable collection directly so that
		/// static callers can use it.
		/// </summary>
		[DtmFunction("Dichteeingabe freigeben wenn Längeneinheit ausgewählt wurde")]
		[UsedVariables("DeviceUnit")]
		[UsedFunctions("")]
		public bool IsLevelApplication(DtmMethodArgument arg)
		{
			bool ret = false;

			// Any other unit code, including a pressure unit such as 7, falls to default and
			// returns false.
			switch (arg.Variables.GetVariable("DeviceUnit").ValueInt)
			{
				case 44: //m
				case 45: //mm
				case 48: //ft
				case 49: //in
					ret = true;
					break;

				default:
					break;
			}

			return ret;
		}

		/// <summary>
		/// Builds the application choices. Item "0" is always present. Gauge and absolute devices
		/// add one item "1", and differential devices add "1" and "2" with different texts. The
		/// item values are the codes later copied into ApplicationType, where 2 is tested as flow.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList ApplicationPressure(DtmMethodArgument arg)
		{
			SelectionList retList = new SelectionList();
			// Added before the switch so that even an unrecognised measuring type gets a one-entry
			// list rather than an empty one.
			retList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10120")));

			//Für Bar 65 und Bar 66 die Anwendungen "Behälterdruck" und "Schwimmende Dachkontrolle" hinzufügen
			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					// Gauge and absolute devices reuse value "1" with a text that differs from the
					// differential branch, so the same code can show different labels.
					retList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10122")));
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					retList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10155")));
					retList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("10123")));
					break;

				default:
					break;
			}

			return retList;
		}

		/// <summary>
		/// Returns unit choices in array order, with each value being the numeric code as a string
		/// and the text coming from the pressure UnitList. For ApplicationType 0 the four length
		/// units come first, then the ten pressure units. Any other value, e.g. 2, yields only the
		/// ten pressure units starting with hPa.
		/// </summary>
		[DtmFunction("Einheitenliste für Drucksensoren")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public SelectionList DeviceUnitPressure(DtmMethodArgument arg)
		{
			SelectionList retList = new SelectionList();
			UnitList uList = new UnitList(2); // pressure units

			int[] tempList;
			// Only the exact value 0 selects the length-plus-pressure list, so unexpected
			// ApplicationType values get the pressure-only list.
			if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0) //ApplicationType = Level
			{
				tempList = new int[] {
					48, // ft
					49, // in
					45,	// mm
					44,	// m
					8,	// hPa
					7,	// kPa
					11,	// MPa
					12,	// bar
					237, // mbar
					6,	// psi,
					4,	// mmHg
					5,	// torr
					1,	// inHg
					2 //	mmAq
					};
			}
			else
			{ tempList = new int[] {
					8,	// hPa
					7,	// kPa
					11,	// MPa
					12,	// bar
					237, // mbar
					6,	// psi,
					4,	// mmHg
					5,	// torr
					1,	// inHg
					2 //	mmAq
					};
			}

			// Order in tempList is the display order, so reordering the arrays changes the order
			// the user sees.
			for (int i = 0; i < tempList.Length; i++)
			{
				retList.Items.Add(new SelctionListItem(tempList[i].ToString(),
														uList.Unit(tempList[i])));
			}

			return retList;
		}

		/// <summary>
		/// After a read, mirrors the device's ApplicationTypeSel into the local ApplicationType
		/// that the predicates in this file test. Unlike PostEditApplicationTypeBar, it performs no
		/// linearisation or unit correction.
		/// </summary>
		[DtmFunctionAttribute("lokale Variable ApplicationType setzen")]
		[UsedVariables("ApplicationType,ApplicationTypeSel")]
		[UsedFunctions("")]
		public void PostReadApplicationTypeBar(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("ApplicationType").ValueInt = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
		}

		/// <summary>
		/// Das Feld soll nur im Durchflussmode sichbar sein
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Totalizer für DIF anzeigen (nur bei Durchfluss u. skaliert")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public virtual bool TotalizerVisible(DtmMethodArgument arg)
		{
			// Visible only when both conditions hold. It is virtual, so a derived method set can
			// replace the rule.
			bool ret = false;

			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			// && short-circuits, so ApplicationType is read only for barDif devices.
			if (ZalvarenDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && //All-in-one device --> Dif 65
				arg.Variables.GetVariable("ApplicationType").ValueInt == 2) //ApplicationType = Durchfluss
			{
				ret = true;
			}
				
			return ret;
		}

		#region FF and PB value display

		/// <summary>
		/// Zählrichtung für negativen Durchfluss
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Zählrichtung für negativen Durchfluss")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList CountDirectionList(DtmMethodArgument arg)
		{
			// Three fixed entries with values 0 to 2. Their texts come from the dictionary ids,
			// and nothing here depends on the device or the variables.
			SelectionList lstCounntDirection = new SelectionList();

			lstCounntDirection.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_61")));
			lstCounntDirection.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_62")));
			lstCounntDirection.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_455")));

			return lstCounntDirection;
		}

		/// <summary>
		/// lokale Variable setzen wenn ApplicationType geändert wird
		/// 
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunctionAttribute("lokale Variable ApplicationType setzen")]
		[UsedVariables("ApplicationType,ApplicationTypeSel,LinearisationTypeSel,PaSecondaryValue1Unit,FfSecondaryValue1Unit,DeviceUnit,DisplayValueSel")]
		[UsedFunctions("Linearisierung,SetLinTableValues,IsLevelApplication,SetScalingUnitGroupSel")]
		public void PostEditApplicationTypeBar(DtmMethodArgument arg)
		{
			// Copied first because the IsPressure test below reads ApplicationType, and
			// Linearisierung declares it among its used variables. Running this later would
			// evaluate the old application.
			arg.Variables.GetVariable("ApplicationType").ValueInt = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;

			// Test if current linearization is valid for selected measurement type:
			SelectionList linTypeList = Linearisierung(arg);
			bool currentLinIsValid = false;
			// The loop does not break on a match; a single matching Name is enough to keep the
			// current setting.
			foreach (SelctionListItem item in linTypeList.Items)
			{
				if (item.Name == arg.Variables.GetVariable("LinearisationTypeSel").ValueStr)
					currentLinIsValid = true;
			}

			if (!currentLinIsValid)
			{
				arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 0;
				arg.Variables.GetVariable("LinearisationTypeSel").SetOfflineChanged();
				// so that function SetLinTableValues works correctly (unfortunately)
				bool tmp = SetLinTableValues(arg);
			}

			// IsPressure is true here for ApplicationType 0. Together with IsLevelApplication the
			// block runs only when DeviceUnit is a length code and the application is not 0.
			// Example: DeviceUnit 44 with ApplicationType 2 takes the block, while DeviceUnit 7
			// skips it.
			bool IsPressure = (arg.Variables.GetVariable("ApplicationType").ValueInt == 0);
			if (IsLevelApplication(arg) && (!IsPressure))
			{
				ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
				ZalvarenSubDeviceId.BusTypes busType = ZalvarenDevice.BusType;

				// The bus-specific secondary unit is changed before DeviceUnit. A bus that is
				// neither pb nor ff only gets DeviceUnit changed.
				switch (busType)
				{
					case ZalvarenSubDeviceId.BusTypes.pb:
						ChangeVariable("PaSecondaryValue1Unit", "7", arg, arg.ParameterList);
						break;
					case ZalvarenSubDeviceId.BusTypes.ff:
						ChangeVariable("FfSecondaryValue1Unit", "7", arg, arg.ParameterList);
						break;
					default:
						//Keine Anpassung bei 4...20 möglich.
						break;
				}

				// Code "7" is the kPa entry in the pressure lists above, so a length unit is
				// replaced by a pressure unit.
				ChangeVariable("DeviceUnit", "7", arg, arg.ParameterList);
			}

			//Die Anzeigewerte sollen nach einer Anwendungsumstellung zurückgesetzt werden
			//Primärwert = Füllungsgrad
			//Sekundärwert 1 = Füllhöhe
			//Sekundärwert 2 = Sensorspannung
			//Sekundärwert 3 = Spannung
			//Sekundärwert 4 = Spannung
			if (arg.Variables.GetVariable("DisplayValueSel").ValueInt != 1) 
			{
				arg.Variables.GetVariable("DisplayValueSel").ValueInt = 1;
				arg.Variables.GetVariable("DisplayValueSel").SetOfflineChanged();
			}

			// Runs last so that it sees the final ApplicationType, LinearisationTypeSel,
			// DeviceUnit and DisplayValueSel values set above.
			SetScalingUnitGroupSel(arg);
		}

		/// <summary>
		/// After a secondary-value unit is edited, pushes a matching DeviceUnit. Measuring types
		/// outside the two groups below do nothing.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("PaSecondaryValue2Unit,FfSecondaryValue2Unit,DeviceUnit,PaSecondaryValue1Unit,FfSecondaryValue1Unit")]
		[UsedFunctions("PostReadDeviceUnit")]
		public virtual void PostEditSecValueXUnit(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			ZalvarenSubDeviceId.BusTypes busType = ZalvarenDevice.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

			// unitName stays empty when the bus is neither pb nor ff. The null check below then
			// decides whether any unit is pushed.
			string unitName = "";
			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
				case ZalvarenSubDeviceId.MeasuringTypes.cap:	
					{
						// For puls, son, flex and cap the second secondary value carries the unit,
						// chosen by bus type.
						switch (busType)
						{
							case ZalvarenSubDeviceId.BusTypes.pb:
								unitName = "PaSecondaryValue2Unit";
								break;
								
							case ZalvarenSubDeviceId.BusTypes.ff:
								unitName = "FfSecondaryValue2Unit";
								break;
						}

						InstanceVariable iVarSec2Unit = arg.Variables.GetVariable(unitName);

						if (iVarSec2Unit != null)
						{
							string unit = arg.Variables.GetVariable(unitName).ValueStr;
							// Collapses unit codes into group representatives: 45, 48 and 49
							// become 45; 44 and 47 become 44; 153 stays 153. Any other code passes
							// through unchanged, e.g. "47" leads to "44" and "12" stays "12".
							switch (arg.Variables.GetVariable(unitName).ValueStr)
							{
								//Einheit Masse für Digitalanbindung
								case "45":  //kg
								case "48":  //lb
								case "49":  //STon
									unit = "45";
									break;

								//Einheit Volumen für Digitalanbindung
								case "44":  //l
								case "47":  //US-gal
									unit = "44";
									break;

								//Einheit Freifeld für Digitalanbindung
								case "153": //freie Einheit
									unit = "153";
									break;

								default:
									break;
							}

							ChangeVariable("DeviceUnit", unit, arg, arg.ParameterList);
						}

						// Only cap re-derives ApplUnitSel through PostReadDeviceUnit; the other
						// level types stop after the DeviceUnit change.
						if (measType == ZalvarenSubDeviceId.MeasuringTypes.cap)
							PostReadDeviceUnit(arg);
						break;
					}

				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					{
						// For pressure types the first secondary value carries the unit, and its
						// string is passed to DeviceUnit without regrouping.
						switch (busType)
						{
							case ZalvarenSubDeviceId.BusTypes.pb:
								unitName = "PaSecondaryValue1Unit";
								break;

							case ZalvarenSubDeviceId.BusTypes.ff:
								unitName = "FfSecondaryValue1Unit";
								break;
						}
						InstanceVariable iVarSec1Unit = arg.Variables.GetVariable(unitName);
						if (iVarSec1Unit != null)
						{
							// arg.Cause is not restored, so the PostReadDeviceUnit call below also
							// runs with the Write cause.
							arg.Cause = DtmMethodArgument.MethodCause.Write; //Not change Application unit!
							ChangeVariable("DeviceUnit", arg.Variables.GetVariable(unitName).ValueStr, arg, arg.ParameterList);
						}

						// Called even when no secondary unit variable was found, so ApplUnitSel is
						// recomputed from whatever DeviceUnit currently holds.
						PostReadDeviceUnit(arg);
						break;
					}
			}
		}

		/// <summary>
		/// Dispatches follow-up work after DeviceUnit changes. Only puls and cap act; the son, flex
		/// and pressure cases are deliberate no-ops.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("TubeDiameterUnit")]
		[UsedFunctions("postEditDeviceUnitCal")]
		public void PostEditDeviceUnit(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			ZalvarenSubDeviceId.BusTypes busType = ZalvarenDevice.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
					// The Write cause is set before ChangeVariable and left in place on arg
					// afterwards.
					arg.Cause = DtmMethodArgument.MethodCause.Write;
					// The new TubeDiameterUnit is whatever TubeDiameterUnit(arg) derives for the
					// current state, passed as a string.
					ChangeVariable("TubeDiameterUnit", TubeDiameterUnit(arg).ToString(), arg, arg.ParameterList);
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					//Nothing to do
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.cap:
					postEditDeviceUnitCal(arg);
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					break;

				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					break;
            }
		}

		/// <summary>
		/// Wird nach einem READ-Vorgang aufgerufen 
		/// Lokale Variablen lesen
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunction("")]
		[UsedVariables("PaSecondaryValue1Unit,DeviceUnit,FfSecondaryValue1Unit,ApplUnitSel")]
		[UsedFunctions("LevelValueVisible")]
		public virtual void PostReadDeviceUnit(DtmMethodArgument arg)
		{
			// For pressure types, derives DeviceUnit from the bus-specific first secondary unit
			// and then derives ApplUnitSel from DeviceUnit. For cap it only derives ApplUnitSel.
			// Every other measuring type leaves the variables untouched.
			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId));
			ZalvarenSubDeviceId.BusTypes busType = ZalvarenDevice.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = ZalvarenDevice.MeasType;

			switch (measType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					switch (busType)
					{
						case ZalvarenSubDeviceId.BusTypes.pb:
							// Four secondary codes are translated: 47→44, 3→6, 10→7, 9→8. Every
							// other code is copied unchanged, e.g. PaSecondaryValue1Unit 12 gives
							// DeviceUnit 12 and 10 gives 7.
							switch (arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt)
							{
								case 47:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 44;
									// Marked validModified rather than SetOfflineChanged, unlike
									// the edit handlers that call SetOfflineChanged.
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 3:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 6;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 10:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 7;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 9:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 8;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								default:
									//Prozesswert-Einheit auf Sekundärwert 1-Einheit setzen (Bei Ff mit Einheit auf 4-20 muss aber vorher noch der Sekundärwert angepasst werden)
									arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("PaSecondaryValue1Unit").ValueInt;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;
							}
							break;

						case ZalvarenSubDeviceId.BusTypes.ff:
							// Same translation table as the pb branch, applied to
							// FfSecondaryValue1Unit. A change to one table must be mirrored in the
							// other.
							switch (arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt)
							{
								case 47:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 44;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 3:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 6;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 10:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 7;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								case 9:
									arg.Variables.GetVariable("DeviceUnit").ValueInt = 8;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;

								default:
									//Prozesswert-Einheit auf Sekundärwert 1-Einheit setzen (Bei Ff mit Einheit auf 4-20 muss aber vorher noch der Sekundärwert angepasst werden
									arg.Variables.GetVariable("DeviceUnit").ValueInt = arg.Variables.GetVariable("FfSecondaryValue1Unit").ValueInt;
									arg.Variables.GetVariable("DeviceUnit").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;
							}
							break;

						default:
							break;
					}

					// This must follow the DeviceUnit assignment, because LevelValueVisible reads
					// the DeviceUnit just written. If the bus is neither pb nor ff, it tests the
					// unchanged DeviceUnit.
					InstanceVariables iVar = arg.Variables;
					if (LevelValueVisible(iVar))
					{
						//Füllstand im Anwendungskontext nur, wenn dies im Gerät eingestellt ist.
						InstanceVariable iVarAppUnit = arg.Variables.GetVariable("ApplUnitSel");
						// Example: secondary unit 47 gives DeviceUnit 44, a length code, so
						// ApplUnitSel becomes 4. Secondary unit 10 gives 7, so ApplUnitSel becomes
						// 0.
						iVarAppUnit.ValueInt = 4; //levelunits
						iVarAppUnit.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
					}
					else
					{
						InstanceVariable iVarAppUnit = arg.Variables.GetVariable("ApplUnitSel");
						iVarAppUnit.ValueInt = 0; //level unit
						iVarAppUnit.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
					}

					break;

				case ZalvarenSubDeviceId.MeasuringTypes.cap:
					// For cap the test is inverted compared with pressure: every DeviceUnit except
					// 153 yields 4, and only 153 yields 0.
					if (arg.Variables.GetVariable("DeviceUnit").ValueInt != 153) //freie Einheit
					{
						InstanceVariable iVarAppUnit = arg.Variables.GetVariable("ApplUnitSel");
						iVarAppUnit.ValueInt = 4; //levelunits
						iVarAppUnit.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
					}
					else
					{
						InstanceVariable iVarAppUnit = arg.Variables.GetVariable("ApplUnitSel");
						iVarAppUnit.ValueInt = 0; //level unit
						iVarAppUnit.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
					}
					break;
			}
		}

		/// <summary>
		/// Ändert die Ausgangskennlinie des Stromausgangs(speziell für DIF65):
		/// - wenn von Norm-Kennlinie auf Custera-Kennlinie und zurück umgeschaltet wird
		/// (Einheitsumschaltung ist in Funktion PostEditSecValueXUnit)
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunction("Ändert die Ausgangskennlinie des Stromausgangs(speziell für DIF65")]
		[UsedVariables("LinearisationTypeSel,CurrentModeSel")]
		[UsedFunctions("")]
		public void PostEditCurrentModeSel(DtmMethodArgument arg)
		{
			// CurrentModeSel 39 or 40 survives only while LinearisationTypeSel is 9 or 10. With
			// any other linearisation it is forced to 33 and flagged as changed offline. Other
			// current modes are left alone.
			if ((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 9) &&
				(arg.Variables.GetVariable("LinearisationTypeSel").ValueInt != 10))
			{
				if ((arg.Variables.GetVariable("CurrentModeSel").ValueInt == 39) ||
					(arg.Variables.GetVariable("CurrentModeSel").ValueInt == 40))
				{
					arg.Variables.GetVariable("CurrentModeSel").ValueInt = 33;
					arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
				}
			}
		}

		#endregion
		#endregion

		#region Anwendungskontext

		#region Grenzen Durchfluss Anwendung Bar6x/Dif65

		/// <summary>
		/// True only for ApplicationType 1.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public bool IsPressureApplication(DtmMethodArgument arg)
		{
			return ((arg.Variables.GetVariable("ApplicationType").ValueInt == 1));
		}

		/// <summary>
		/// True only for ApplicationType 2. FlowUnitParaVisible builds on this test.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public bool IsFlowApplication(DtmMethodArgument arg)
		{
			return (arg.Variables.GetVariable("ApplicationType").ValueInt == 2);
		}

		/// <summary>
		/// Needs ApplicationType 2 together with LinearisationTypeSel 3 or 10. Example: 2 and 10
		/// gives true, while 2 and 9 gives false.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ApplicationType,LinearisationTypeSel")]
		[UsedFunctions("")]
		public bool PgLowFlowVisible(DtmMethodArgument arg)
		{
			bool ret = false;

			if ((arg.Variables.GetVariable("ApplicationType").ValueInt == 2) && 
				((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 3) ||
				 (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)))
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Needs ApplicationType 2 together with LinearisationTypeSel 9 or 10. Value 10 therefore
		/// shows both this element and the one governed by PgLowFlowVisible.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ApplicationType,LinearisationTypeSel")]
		[UsedFunctions("")]
		public bool VisibleCountDirection(DtmMethodArgument arg)
		{
			bool ret = false;

			if ((arg.Variables.GetVariable("ApplicationType").ValueInt == 2) &&
				((arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 9) ||
				 (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt == 10)))
			{
				ret = true;
			}

			return ret;
		}

		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public bool IsLevelApplicationPercent(DtmMethodArgument arg)
		{
			// Only 0 gives true. Values 1, 2 and any unexpected value give false.
			switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
			{
				case 0: // Level
					return true;
				
				case 2: // Flow
					return false;
				
				case 1: // Behälterdruck
					return false;
				
				default:
					return false;
			}
		}

		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public bool IsLevelApplicationPhys(DtmMethodArgument arg)
		{
			// Values 0 and 2 give true, while 1 and any other value give false. Flow therefore
			// counts as physical here but not in IsLevelApplicationPercent.
			switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
			{
				case 0: // Füllgutboden/Level
				case 2: // Flow
					return true;
				
				case 1: // Behälterdruck
					return false;
				
				default:
					return false;
			}
		}

		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public string SetAdjustLabelIdA(DtmMethodArgument arg)
		{
			// Returns "0" when ApplicationType is none of 0, 1 or 2, since the switch has no
			// default. Otherwise it returns a dictionary text id.
			String retValue = "0";

			switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
			{
				case 0:
				case 1:
					retValue = "editorA_sId_244";
					break;

				case 2: // Durchfluss
					retValue = "editorA_sId_46";
					break;
			}

			return retValue;
		}

		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("")]
		public string SetAdjustLabelIdB(DtmMethodArgument arg)
		{
			// Mirrors SetAdjustLabelIdA with the second pair of text ids, and falls back to "0"
			// the same way.
			String retValue = "0";

			switch (arg.Variables.GetVariable("ApplicationType").ValueInt)
			{
				case 0:
				case 1:
					retValue = "editorA_sId_245";
					break;

				case 2: // Flow
					retValue = "editorA_sId_47";
					break;
			}

			return retValue;
		}

		/// <summary>
		/// DIF65 Anwendung Durchfluss + ausgewählter Anzeigewert Durchfluss: 
		/// Durchfluss Unit sichtbar + steuerbar + Background Gray steuerbar
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("DIF 65:Anwendung:Durchfluss und Anzeigewert:Durchfluss")]
		[UsedVariables("DisplayValueSel")]
		[UsedFunctions("IsFlowApplication")]
		public bool FlowUnitParaVisible(DtmMethodArgument arg)
		{
			// True only when the flow application is active and DisplayValueSel is 16. Either
			// condition alone is not enough.
			bool ret = false;

			if (IsFlowApplication(arg)) //DIF 65 Anwendung Durchfluss
			{
				if (arg.Variables.GetVariable("DisplayValueSel").ValueInt == 16) //Anzeigewert Durchfluss
					ret = true;
			}

			return ret;
		}

		/// <summary>
		/// DIF65 Anzeigewert != Durchfluss
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("DIF 65:Anzeigewert!=Durchfluss")]
		[UsedVariables("DisplayValueSel")]
		[UsedFunctions("")]
		public bool ScalUnitParaVisible_(DtmMethodArgument arg) //not display and not readonly
		{
			// Tests only DisplayValueSel, not the application. It is the complement of the display
			// part of FlowUnitParaVisible: any value except 16 gives true.
			return (arg.Variables.GetVariable("DisplayValueSel").ValueInt != 16);
		}

		[DtmFunction("")]
		[UsedVariables("MeasurementType")]
		[UsedFunctions("")]
		public bool PressureOffsetCalculationVisible(DtmMethodArgument arg)
		{
			// True for MeasurementType 2 or 10 and false for everything else.
			switch (arg.Variables.GetVariable("MeasurementType").ValueInt)
			{
				case 2:
				case 10:
					return true;
				
				default:
					return false;
			}
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsOnline,PressureOffsetCalculationVisible")]
		public bool PressureOffsetCalculationEnabled(DtmMethodArgument arg)
		{
			// && short-circuits, so MeasurementType is read only when IsOnline holds.
			return (IsOnline(arg) && PressureOffsetCalculationVisible(arg));
		}

		[DtmFunction("Berechnet neuen Offsetwert für Lagekorrektur")]
		[UsedVariables("DeviceUnit,PaSecondaryValue1Unit,FfSecondaryValue1Unit,OffsetDeviceVal,Offset")]
		[UsedFunctions("LevelValueVisible,UnitConversionTable.ConvertUnit")]
		public static bool PressureOffsetCalculation(DtmContext context, InstanceVariables instanceData, InstanceVariables deviceData, XmlElement dynInfo)
		{
			// Works only on a checked online connection. Otherwise it returns false before reading
			// dynInfo or writing Offset.
			if (context.ConnectionState != DtmContext.ConnectionStates.onlineChecked)
				return false;

			ZalvarenSubDeviceId ZalvarenDevice = (new ZalvarenSubDeviceId(context.DeviceTypeId));

			// devUnit keeps this initial value when the bus type matches none of the cases below.
			int devUnit = 251;
			//sensor value is used to calculate the new offset
			XmlElement sensorValue = (XmlElement)dynInfo.SelectSingleNode(@"DynVal[@name=""SensorValue""]");
			
			switch (ZalvarenDevice.BusType)
			{
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
					// For HART buses devUnit comes from the device's DeviceUnit and the default
					// SensorValue node is kept.
					devUnit = deviceData.GetVariable("DeviceUnit").ValueInt;
					break;

				case ZalvarenSubDeviceId.BusTypes.pb:
					// The choice follows whether the device's DeviceUnit is a length code: Level
					// is used for a length code and PaSecVal1 otherwise.
					if (LevelValueVisible(deviceData))
						sensorValue = (XmlElement)dynInfo.SelectSingleNode(@"DynVal[@name=""Level""]");
					else
						sensorValue = (XmlElement)dynInfo.SelectSingleNode(@"DynVal[@name=""PaSecVal1""]");

					devUnit = deviceData.GetVariable("PaSecondaryValue1Unit").ValueInt;
					break;

				case ZalvarenSubDeviceId.BusTypes.ff:
					if (LevelValueVisible(deviceData))
						sensorValue = (XmlElement)dynInfo.SelectSingleNode(@"DynVal[@name=""Level""]");
					else
						sensorValue = (XmlElement)dynInfo.SelectSingleNode(@"DynVal[@name=""FfSecVal1""]");

					devUnit = deviceData.GetVariable("FfSecondaryValue1Unit").ValueInt;
					break;
			}

			// Returns false when the chosen DynVal node is absent, leaving Offset unchanged.
			if (sensorValue == null)
				return false;

			// Int32.Parse throws when the status attribute is not an integer. Any status other
			// than 3 aborts with false.
			if (Int32.Parse(sensorValue.GetAttribute("status")) != 3) //0=SENSOR_VALUE_STATUS_UNKNOWN, 1=SENSOR_VALUE_STATUS_USED_IN_PV, 2=SENSOR_VALUE_STATUS_NOT_USED_IN_PV, 3=SENSOR_VALUE_STATUS_USED_IN_DEV_VAL, 4=SENSOR_VALUE_STATUS_NOT_USED_IN_DEV_VAL
				return false;

			//sensor unit
			int sensorUnit = int.Parse(sensorValue.GetAttribute("unitCode"));

			//current application unit
			int appUnit = instanceData.GetVariable("DeviceUnit").ValueInt;

			//device value (offset or offset_device_val), represented in the app unit
			double baseValue = instanceData.GetVariable("OffsetDeviceVal").ValueDbl;
			
			//read last raw pressure value (or level value) we received - read from sensor
			double rawPressureValue = double.Parse(sensorValue.GetAttribute("valueStr"));
			//convert to app unit
			rawPressureValue = UnitConversionTable.ConvertUnit(rawPressureValue, sensorUnit, appUnit);

			//reverse offset device val to offset and convert it to device unit
			double newValue = UnitConversionTable.ConvertUnit((baseValue - rawPressureValue), appUnit, devUnit);
			// Offset is written and flagged before true is returned; no earlier exit leaves a
			// partial write.
			deviceData.GetVariable("Offset").ValueDbl = newValue;
			//mark it dirty, so it needs to be written to device
			deviceData.GetVariable("Offset").SetOfflineChanged();

			return true;
		}

		/// <summary>
		/// Copies the device Offset into OffsetDeviceVal, the base value that
		/// PressureOffsetCalculation later reads. It always returns true.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("OffsetDeviceVal,Offset")]
		[UsedFunctions("")]
		public bool SetOffsetDeviceVal(DtmMethodArgument arg)
		{
			// The status is set to validModified, not SetOfflineChanged, so this local copy is not
			// flagged the way Offset is in PressureOffsetCalculation.
			arg.Variables.GetVariable("OffsetDeviceVal").ValueDbl = arg.Variables.GetVariable("Offset").ValueDbl;
			arg.Variables.GetVariable("OffsetDeviceVal").Status = InstanceVariables.InstanceDataStatusTypes.validModified;

			return true;
		}

		
		/// <summary>
		/// Prüft ob die aktuelle device unit für den druck eine länge ist. Ist dies der fall kann die füllhöhe angezeigt werden
		/// </summary>
		/// <param name="devData"></param>
		/// <returns></returns>
		[DtmFunction("Füllhöhe bei Drucksensoren nur anzeigen wenn Längeneinheit ausgewählt wurde")]
		[UsedVariables("DeviceUnit")]
		[UsedFunctions("")]
		public static bool LevelValueVisible(InstanceVariables devData)
		{
			// Same four codes as IsLevelApplication. It is static and takes the variable
			// collection so that PressureOffsetCalculation can call it without a
			// DtmMethodArgument.
			switch (devData.GetVariable("DeviceUnit").ValueInt)
			{
				case 44: //m
				case 45: //mm
				case 48: //ft
				case 49: //in
					return true;

				default:
					break;
			}

			return false;
		}

		/// <summary>
		/// Liefert die Liste der erlaubten Einheiten für den Primärwert
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableUnitList]
		[DDExportablePlattformType(DDExportablePlattformType.Types.HW_RM8_PNL)]
		public SelectionList PrimaryValuePressureList(DtmMethodArgument arg)
		{
			// Fixed list that does not depend on device or variables. Each entry's value is the
			// code as a string and its text comes from the pressure UnitList.
			SelectionList retList = new SelectionList();
			UnitList uList = new UnitList(2); // pressure units
				
			// Array order is the order the items appear in the list.
			int[] tempList = new int[] {
					57, //%
					45, //mm
					47, //in
					44, //m
					7, //kpa
					12, //bar
					6, //psi
					2  //mmAq
					};

			// Each code in turn is added with uList.Unit(code) as its text, so all eight codes
			// become list items.
			for (int i = 0; i < tempList.Length; i++)
			{
				retList.Items.Add(new SelctionListItem(tempList[i].ToString(),
														uList.Unit(tempList[i])));
			}

			return retList;
		}

		#endregion
		#endregion

		#endregion
		#endregion
	}
}
