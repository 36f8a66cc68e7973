/*
 * Supplies device-specific callback methods, each marked with DtmFunction and given a
 * DtmMethodArgument whose Variables, Context and Dictionary carry the device instance state. The
 * methods cover configuration import, the measured-value list per bus type, type and application
 * code strings, a hash over adjustment and scaling values, and the selection lists and label text
 * of the linearization assistant. The methods read and sometimes write instance variables, so a
 * choice made on one assistant page feeds the lists and codes other methods build. For example,
 * LinAssist_Flow_OpenChannelTypeGroup drives both LinAssistFlowOpenChannelTypeList and
 * GetFlowType. In ImportData, ImportDeviceUnitCorrection reconciles the unit variables before any
 * values are copied.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using System.Text;
	using System.Xml.XPath;
	using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
	using ZALVAREN.EddDtmSuite.Runtime.GUI;
	using ZALVAREN.EddDtmSuite.Runtime.Tank;
	using ZALVAREN.EddDtmSuite.Runtime.Variables;


	/// <summary>
	/// Klasse zur Funktionsbereitstellung.
	/// Hinter jeder Klasse die von ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.EddZalvarenFunctions
	/// abgeleitet ist, kann man ein Source erzeugen lassen. Alle Funktionen mit dem
	/// DtmFunction-Attribute werden beim Export mit erfasst.
	/// </summary>

	#region --- Funktionsklasse ---

	public partial class P3Puls2xFunctions : P3FmcwFunctions
	{
		/// <summary>
		/// Gerinnegruppen (Werte von LinAssist_Flow_OpenChannelTypeGroup, siehe PostEditLinAssistFlowLinType
		/// und LinAssistFlowOpenChannelTypeList)
		/// </summary>
		public enum OpenChannelTypeGroups
		{
			/// <summary>
			/// Values are compared against the integer in LinAssist_Flow_OpenChannelTypeGroup by
			/// GetFlowType and LinAssistFlowOpenChannelTypeList. Flow and FlowModified are the only
			/// groups that hold more than one channel type.
			/// </summary>
			Flow = 1,
			FlowModified = 2,
			Rectangular = 3,
			Round = 4,
			Oval = 5,
			Gabrielli = 6
		}

		/// <summary>
		/// Gerinnetypen und HART-Durchflusseinheiten der Durchfluss-Linearisierung
		/// </summary>
		public static class Lin
		{
			/// <summary>
			/// GetFlowType compares these values against LinAssist_Flow_OpenChannelType, but only
			/// while the group is Flow or FlowModified.
			/// </summary>
			public enum OpenChannelTypes
			{
				FlowVenturiFlume = 1,
				FlowRectangleFlume = 2,
				FlowSquareNotchWeir = 3,
				FlowVTypeNotchWeir = 4,
				FlowCustomFlow = 5,
				FlowPrimaryLinFormula = 6,
				FlowIsco45 = 7,
				FlowIsco67_68 = 8,
				FlowParsHL = 9,
				FlowParBF_WinterCubits = 10,
				FlowWinterCubits = 11,
				FlowParWinterCubits = 12,
				FlowParBF_WinterCubitsExtended = 13,
				FlowBassinScharfkantigesWehr = 14
			}

			// HART codes as in UnitList; the cubic yards rates have no HART code there.
			public enum VolumeFlowUnits_HART
			{
				/// <summary>
				/// Callers pass these HART codes through UnitList.GetUnitCodeFromHart to get the
				/// code used by the active unit table, and use the raw code for the label text from
				/// a HART UnitList.
				/// </summary>
				cubicFeetPerMinute = 15,
				gallonPerMinute = 16,
				cubicMeterPerHour = 19,
				cubicFeetPerSecond = 26,
				cubicFeetPerDay = 27,
				cubicMeterPerSecond = 28,
				cubicMeterPerDay = 29,
				cubicFeetPerHour = 130,
				cubicMeterPerMinute = 131,
				cubicYardsPerSecond = 170,
				cubicYardsPerMinute = 171,
				cubicYardsPerHour = 172,
				cubicYardsPerDay = 173
			}
		}

		#region --- Import/Export ---

		/// <summary>
		/// Before copying, reconciles the units of both variable sets, then copies each imported
		/// variable that passes a chain of filters into the destination instance. The method
		/// returns true on every path, including when nothing was copied.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnits_PhysicalValueUnit,DeviceUnits_TemperatureUnit")]
		[UsedFunctions("ImportDeviceUnitCorrection")]
		public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
		{
			int SrcFirmWare;

			// Firmware version is taken from the destination instance (arg.Variables), not from
			// the imported set, and every parameter's CheckVersion is tested against it.
			SrcFirmWare = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

			ZalvarenSubDeviceId SrcDevice, DestDevice;

			SrcDevice = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
			DestDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

			// Units are reconciled before any value is copied. If the user chose to import the
			// physical unit, the destination is switched to the imported distance and temperature
			// units. Otherwise the imported set is converted to the destination's current units,
			// so copied values match the unit already set on the device.
			if (options.ImportVariables.Contains("DeviceUnits_PhysicalValueUnit"))
			{
				ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_PhysicalValueUnit", import.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
				ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_TemperatureUnit", import.GetVariable("DeviceUnits_TemperatureUnit").ValueStr);
			}
			else
			{
				ImportDeviceUnitCorrection(import, arg, "DeviceUnits_PhysicalValueUnit", arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
				ImportDeviceUnitCorrection(import, arg, "DeviceUnits_TemperatureUnit", arg.Variables.GetVariable("DeviceUnits_TemperatureUnit").ValueStr);

			}


			// Each imported variable is checked in this order. It is skipped when there is no
			// parameter definition, no matching destination variable, status General, no entry in
			// the chosen import list, a failed firmware check, a zero TubeDiameter, an Import
			// status on a class "L" parameter, or a FalseEchoCurveBlob on a SIL device.
			foreach (InstanceVariable impvar in import.Variables)
			{
				Parameter par = arg.ParameterList.Items.GetItemByName(impvar.ID);
				if (par == null)
				{
					// Only a debug trace records variables without a parameter definition; no
					// error is raised and the loop moves on.
					Debug.WriteLine("No Parameter: " + impvar.ID, "NotImport");
					continue;
				}

				InstanceVariable destvar = arg.Variables.GetVariable(impvar.ID);

				if (destvar == null)
				{
					continue;
				}


				bool isGeneral = (impvar.Status == InstanceVariables.InstanceDataStatusTypes.General);

				if (isGeneral)
					continue;


				if (!options.ImportVariables.Contains(impvar.ID))
					continue;

				if (!par.CheckVersion(SrcFirmWare))
					continue;

				// A TubeDiameter of exactly 0.0 in the import set is not copied, so the
				// destination keeps its current diameter.
				if (impvar.ID == "TubeDiameter")
					if (impvar.ValueDbl == 0.0)
						continue;


				if ((string)par.GetPropertyValue("ParameterClass", "") == "L")//PropertyList@Name="ParameterClass"@Value="L"
				{
					//Beim Import einer Konfigurationstabelle vom HHG werden offene Parameter der Firmware überliefert
					//			speziell für die MinPhysical und MinPercentage. Wenn wir diese überschreiben, dann ist die anschließende
					//			Überprüfungsroutine des Import-Assistenten ungültig.
					if (impvar.Status == InstanceVariables.InstanceDataStatusTypes.Import)
						continue;
				}

				if (impvar.ID == "FalseEchoCurveBlob")
				{
					if (IsSIL(arg))
					{
						continue;
					}
				}

				// The value is copied as a string, so the destination variable's own type does the
				// parsing of the text form.
				destvar.ValueStr = impvar.ValueStr;

				// FalseSignal is copied but its modified flag is reset and its status set to
				// defaultData, so it is not marked as an offline change. Every other copied
				// variable gets SetOfflineChanged.
				if (impvar.ID == "FalseSignal")
				{
					destvar.ResetModified();
					destvar.Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
				}
				else if (impvar.ID == "HartAddress")
				{
					destvar.SetOfflineChanged();
					// After a HartAddress change, AddressImportCorrections runs over the whole
					// destination variable set, so address-dependent variables are adjusted before
					// the loop goes on.
					AddressImportCorrections(arg.Variables, arg);

				}
				else
					destvar.SetOfflineChanged();

				// Array variables get their elements copied through ImportFrom as well, after the
				// ValueStr assignment and the status handling above.
				if (destvar is InstanceVariableArray)
					(destvar as InstanceVariableArray).ImportFrom((InstanceVariableArray)impvar, true);
			}


			return true;
		}

		#endregion --- Import/Export ---

		#region --- allgemein ---

		/// <summary>
		/// Korrigiert Einheiten beim Import
		/// </summary>
		/// <param name="var">Variablen der Quell-Instanz</param>
		/// <param name="arg">Argument</param>
		/// <param name="NewDeviceUnitName">Name der einstellbaren Gerätetemperatureinheit</param>
		/// <param name="NewDeviceUnit">neue Einheit</param>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("ChangeVariable")]
		public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
		{
			// Wraps the given variable set in a new argument that keeps the caller's context,
			// dictionary, block number and parameter list. ChangeVariable then works on that set
			// rather than on arg.Variables. Setting Cause to ImportExport tells ChangeVariable the
			// change comes from an import or export.
			DtmMethodArgument VarArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);

			VarArg.Cause = DtmMethodArgument.MethodCause.ImportExport;
			ChangeVariable(NewDeviceUnitName, NewDeviceUnit, VarArg, arg.ParameterList);
		}
		#endregion


		#region --- Menu ---

		#endregion --- Menu ---

		#region --- Anzeigefenster ---

		/// <summary>
		/// Populates the specific list of HART measured values
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
		{
			// The bus type comes from the device type id in the context, not from an instance
			// variable, so the list is fixed per device type.
			ZalvarenSubDeviceId ZalvarenId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes subDeviceBus = ZalvarenId.BusType;
			ZalvarenSubDeviceId.MeasuringTypes subDeviceType = ZalvarenId.MeasType;

			MvItemInfoList MeasValue = new MvItemInfoList();

			switch (subDeviceBus)
			{
				// The three HART bus variants share one list of nine values.
				// MainCurrentValue_Value is the only item the Modbus list below lacks.
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
					MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("MainCurrentValue_Value", arg));
					break;
				case ZalvarenSubDeviceId.BusTypes.modbus:
					MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					break;
				// For SDI-12 the list depends on OldSdi12DesignVisible. When it is true, the five
				// distance, proportional, scaled and reliability values are shown; when it is
				// false, only Level_StageValue_Value is. First distance, temperature and rate are
				// always listed.
				case ZalvarenSubDeviceId.BusTypes.sdi:
					MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value1", arg));
					if (OldSdi12DesignVisible(arg))
					{
						MeasValue.Items.Add(new MvItemInfo("Level_PhysicalDistanceAndHeightValues_Value2", arg));
						MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value1", arg));
						MeasValue.Items.Add(new MvItemInfo("Level_ProportionalValueAndLinValues_Value2", arg));
						MeasValue.Items.Add(new MvItemInfo("Level_ScaledValue_Value", arg));
						MeasValue.Items.Add(new MvItemInfo("Level_ReliabilityValue_Value", arg));
					}
					else
					{
						MeasValue.Items.Add(new MvItemInfo("Level_StageValue_Value", arg));
					}
					MeasValue.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));
					MeasValue.Items.Add(new MvItemInfo("MeasurementRateValue_Value", arg));
					break;
			}

			// Bus types not handled by the switch get an empty list.
			return MeasValue;
		}


		#endregion --- Anzeigefenster ---

		#region --- Bild ---
		#endregion --- Bild ---

		#region --- Identifikation ---

		/// <summary>
		/// Ermittelt den TypeNo-String des Sensors (für die Anzeige im Hauptfenster und bei der Geräteanalyse)
		/// </summary>
		/// <param name="arg"></param>
		/// <returns>Anzeigestring ('Kodierung des von ZALVAREN vergebenen Bestellcodes')</returns>
		[DtmFunction("DTM-Id ausgeben")]
		[UsedVariables("DeviceIdentificationPULS30_Variant")]
		[UsedFunctions("")]
		public string GetPuls2x3xTypeNo(DtmMethodArgument arg)
		{
			// The preset "31" is also the result for any variant value outside 0 to 6, the same as
			// variant 6.
			string strRes = "31";
			int iTyp = arg.Variables.GetVariable("DeviceIdentificationPULS30_Variant").ValueInt;

			// Maps the integer variant to a fixed code string. For example, variant 2 gives "C22"
			// and variant 5 gives "21".
			switch (iTyp)
			{
				case 0:
					strRes = "C11";
					break;
				case 1:
					strRes = "C21";
					break;
				case 2:
					strRes = "C22";
					break;
				case 3:
					strRes = "C23";
					break;
				case 4:
					strRes = "11";
					break;
				case 5:
					strRes = "21";
					break;
				case 6:
					strRes = "31";
					break;
			}

			return strRes;
		}

		#endregion --- Identifikation ---

		#region --- Anwendung ---

		/// <summary>
		/// Gibt den Applikationstyp der Sensorkonfiguration 
		/// (Flüssigkeiten/Schüttgüter, Applikationstyp) im DTM zurück
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("")]
		[UsedVariables("Application_MediumType,Application_ApplicationTypeLiquids,Application_ApplicationTypeSolids")]
		[UsedFunctions("")]
		public string GetApplicationTypeNo(DtmMethodArgument arg)
		{
			string strRes = "";
			int iAppl = 0;

			// Medium type 0 reads the liquids application type and prefixes "L"; any other medium
			// type reads the solids type and prefixes "S".
			if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0)
			{
				// Flüssigkeiten
				iAppl = arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt;
				// The "00" format pads to at least two digits: liquids type 3 gives "L03", and a
				// value of 123 gives "L123".
				strRes = "L" + iAppl.ToString("00");
			}
			else
			{
				// Schüttgüter
				iAppl = arg.Variables.GetVariable("Application_ApplicationTypeSolids").ValueInt;
				strRes = "S" + iAppl.ToString("00");
			}

			return strRes;
		}

		#endregion --- Anwendung ---


		#region --- Linearisierung ---
		/// <summary>
		/// Gibt den Linearisierungstyp des Sensors (für die Anzeige im Hauptfenster und bei der Geräteanalyse).
		/// </summary>
		/// <param name="arg"></param>
		/// <returns>Anzeigestring</returns>
		[DtmFunction("")]
		[UsedVariables("LinarizationCurve_CurveType")]
		[UsedFunctions("")]
		public string GetLinearizationTypeNo(DtmMethodArgument arg)
		{
			// Returns the stored string form of the curve type unchanged, with no mapping.
			string linType = arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueStr;

			return linType;
		}

		/// <summary>
		/// Gibt den Linerisierungstyp für die Durchflussmessung zurück.
		/// Die Funktion wird für die Feststellung des Gerätezustands (Parametrierm/Messung/Messsystembeeinflussung)
		/// verwendet. 
		/// Die verschiedenen Linearisierungstypen der Typ 'Flow' werden alles durch die Nummer 5 repräsentiert. Der
		/// Unterschied zwischen V1 und V2 ist der, dass bei V1 die Neigung im Tab Trennerdistanz genutzt wird für die
		/// Funktion der Füllstandmessung, bei V2 ist dies nicht nötig im Tab Trennerdistanz, da die Neigung durch die
		/// Linearisierungsart 'Durchflussmessung' bestimmt wird.
		/// Bei der PTT-Software gibt es den DIP Schalter 20 dafür (V2 - TOF): 
		/// Stellung 0  V1-Funktion: Dämpfung: keine Dämpfung * Linearisierung: Tangente; Neigung wird bestimmt im
		/// !!!!!		     Bereich Trennerdistanz
		/// Stellung 1  V2-Funktion: Dämpfung: gedämpft ; Linearisierung: keine; Neigung wird bestimmt im
		/// !!!!!		     Bereich Linearisierung	
		/// <param name="arg"></param>
		/// <returns></returns>
		/// 
		[DtmFunction("Linearisierungstyp für die Durchflussmessung")]
		[UsedVariables("LinarizationCurve_CurveType, LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		public string GetFlowType(DtmMethodArgument arg)
		{
			// Starts from "5" and first refines it from LinarizationCurve_CurveType. Only curve
			// types 6 and 8 map to their own number; every other value, listed or not, yields "5".
			// A missing curve variable also keeps "5".
			string fType = "5";
			var linCurveType = arg.Variables.GetVariable("LinarizationCurve_CurveType");

			if (linCurveType != null)
			{
				switch (linCurveType.ValueInt)
				{
					case 0:
					case 1:
					case 2:
					case 3:
						fType = "5";
						break;
					case 5:
						fType = "5";
						break;
					case 6:
						fType = "6";
						break;
					case 7:
						fType = "5";
						break;
					case 8:
						fType = "8";
						break;
					case 9:
					case 10:
						fType = "5";
						break;
				}
			}

			// In assistant mode the open-channel choice overrides the curve-based result, but only
			// for the Flow and FlowModified groups. Example: group 1 with channel type 8 gives
			// "246", and channel type 10 gives "7".
			if (arg.AssistantMode)
			{
				var openChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");
				var openChannelTypeGroup = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup");
				
				if (openChannelTypeGroup.ValueInt == (int)OpenChannelTypeGroups.Flow || openChannelTypeGroup.ValueInt == (int)OpenChannelTypeGroups.FlowModified )
				{
					switch (openChannelType.ValueInt)
					{
						case (int)Lin.OpenChannelTypes.FlowVenturiFlume:
						case (int)Lin.OpenChannelTypes.FlowRectangleFlume:
						case (int)Lin.OpenChannelTypes.FlowSquareNotchWeir:
						case (int)Lin.OpenChannelTypes.FlowVTypeNotchWeir:
						case (int)Lin.OpenChannelTypes.FlowCustomFlow:
						case (int)Lin.OpenChannelTypes.FlowPrimaryLinFormula:
							fType = "5";
							break;
						case (int)Lin.OpenChannelTypes.FlowIsco45:
							fType = "245";
							break;
						case (int)Lin.OpenChannelTypes.FlowIsco67_68:
							fType = "246";
							break;
						case (int)Lin.OpenChannelTypes.FlowParsHL:
							fType = "6";
							break;
						case (int)Lin.OpenChannelTypes.FlowParBF_WinterCubits:
							fType = "7";
							break;
						case (int)Lin.OpenChannelTypes.FlowWinterCubits:
						case (int)Lin.OpenChannelTypes.FlowParWinterCubits:
							fType = "8";
							break;
						case (int)Lin.OpenChannelTypes.FlowParBF_WinterCubitsExtended:
							fType = "9";
							break;
						// This channel type sets nothing, so the code derived from the curve type
						// above is kept.
						case (int)Lin.OpenChannelTypes.FlowBassinScharfkantigesWehr:
							break;
					}
				}
			}

			return fType;
		}
		#endregion --- Linearisierung ---

		/// <summary>
		/// Gibt das entsprechende Bild für die Anzeige des Ausblendbereichs am unteren Tankende aus. Der Abschnitt mit Unterschiedlichen
		/// Wandpositionen wird nur angezeigt wenn der Tank nicht rund ist. Dann soll das Bild ein kleineres einheitliches Wandsegment aufweisen
		/// </summary>
		/// <param name="arg">Funktionsargumente</param>
		/// <returns>Das Dateiname des Tankbildes</returns>
		[DtmFunction("Bild auf der Seite Leerdistanz ausgeben")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetPictureEmptyDistance(DtmMethodArgument arg)
		{
			// Returns "2" when IsLinearisationQhTable is true and "0" otherwise. Nothing else in
			// the argument affects the result.
			if (IsLinearisationQhTable(arg))
				return "2";
			else
				return "0";
		}

		/// <summary>
		/// Berechnet den SHA256-Hash einer Kombination aus Wert und Einheit aus den Parametern FbAdjustMaxPercent, FbAdjustMinPercent etc. des Abgleichs, wie er auch in der Firmware PULS 31 steht
		/// </summary>
		/// <param name="arg">Argument der Funktion</param>
		/// <returns>SHA256-Hash</returns>
		[DtmFunction("Berechnet SHA256 Hash der linearisierungsrelevanten Parameter um z.B. nachträgliche Änderungen des Abgleichs zu erkennen")]
		[UsedVariables("FbAdjustMaxPercent,FbAdjustMinPercent,FbAdjustMaxPhysical,FbAdjustMinPhysical,DeviceUnits_PhysicalValueUnit,FbLinearisationTypeSel,FbScalingMax,FbScalingMin,FbScalingUnitSel")]
		[UsedFunctions("")]
		public override byte[] GetHashOfLinearizationRelevantParameters(DtmMethodArgument arg)
		{
			InstanceVariables iv = arg.Variables;

			// The nine variable names are fixed and their order sets the string that is hashed, so
			// reordering or adding names changes every hash.
			string[] variablenames = new string[9] { "Level_AdjustmentData_MaxPercentValue", "Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MaxPhysicalValue", "Level_AdjustmentData_MinPhysicalValue", "DeviceUnits_PhysicalValueUnit", "LinarizationCurve_CurveType", "Level_Scaling_MaxScaledValue", "Level_Scaling_MinScaledValue", "Level_Scaling_ScalingUnit" };

			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < variablenames.Length; i++)
			{
				// Every value, including unit and curve-type codes, is read as a double and
				// narrowed to float before formatting. Differences beyond float precision
				// therefore do not change the hash.
				float val = (float)iv.GetVariable(variablenames[i]).ValueDbl;
				// ToString uses the current culture, so commas are replaced with dots to get the
				// same text on every locale. For example, 12.5 formatted as "12,5" becomes "12.5".
				// The values are appended with no separator.
				sb.Append(val.ToString().Replace(",", "."));
			}

			// The concatenated text is turned into ASCII bytes and passed to
			// Encryption.CreateHash, and the resulting byte array is returned unchanged.
			byte[] h = Encryption.CreateHash(ByteArray.AsciiToByteArray(sb.ToString()));

			return h;
		}


		#region --- Linearisierungsassistent
		/// <summary>
		/// Gibt die vorhandenen Optionen der Linearisierung im Assistenten als Liste zurück
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Liste der Optionen für Lin-Assistent")]
		[UsedVariables("")]
		[UsedFunctions("LinAssistModeOfflineTableEnabled,LinAssistModeOnlineTableEnabled,LinAssistModeImportTableEnabled,LinAssistModeFlowCurveEnabled")]
		public override SelectionList LinAssistLinSelectionList(DtmMethodArgument arg)
		{
			SelectionList assistSelection = new SelectionList();

			// Each of the five entries is paired with its enabled predicate (e.g.
			// LinAssistModeTankCalculationEnabled) and the argument. The value is the
			// LinSelectionPara number and the text is two dictionary entries joined by a newline.
			assistSelection.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.TankCalculation).ToString(), arg.Dictionary.Text("textA_sId_130313_134222") + "\n" + arg.Dictionary.Text("textA_sId_130313_135713")), LinAssistModeTankCalculationEnabled, arg);
			assistSelection.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OfflineTable).ToString(), arg.Dictionary.Text("textB_sId_180921_145913") + "\n" + arg.Dictionary.Text("textB_sId_190517_131934")), LinAssistModeOfflineTableEnabled, arg);
			assistSelection.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.OnlineTable).ToString(), arg.Dictionary.Text("textA_sId_130313_135445") + "\n" + arg.Dictionary.Text("textB_sId_190517_131726")), LinAssistModeOnlineTableEnabled, arg);
			assistSelection.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.ImportTable).ToString(), arg.Dictionary.Text("textD_vdsID_271") + "\n" + arg.Dictionary.Text("textB_sId_190517_131546")), LinAssistModeImportTableEnabled, arg);
			assistSelection.Items.AddExt(new SelctionListItem(((int)LinSelectionPara.FlowCurve).ToString(), arg.Dictionary.Text("10123") + "\n" + arg.Dictionary.Text("textB_sId_190517_133255")), LinAssistModeFlowCurveEnabled, arg);

			// The list is passed through FilterVisibleItems with GenerateMaxEnumList, so the
			// predicates attached above decide which entries are returned.
			return assistSelection.FilterVisibleItems(arg.GenerateMaxEnumList);

		}

		/// <summary>
		/// PrePage Aktion bei Seitenwechsel von Seite 'LinAssist_LinSelectionPage'
		/// </summary>
		/// <param name="arg"></param>
		[DtmFunction("Pre-Page für Lin-Assistent")]
		[UsedVariables("LinAssist_Gauge_Mode,LinAssist_LinSelection")]
		[UsedFunctions("")]
		public override void PrePageActionLinAssistLinSelection(DtmMethodArgument arg)
		{
			// The gauge mode is reset to Level on every entry to this page, before the stored
			// linearization documentation is read back.
			arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = (int)LinearizationDataStorageV2.GaugeModes.Level;

			LinearizationDataStorageV2 linDataStrg = new LinearizationDataStorageV2(arg);
			linDataStrg.ReadVariablesFromLinearizationDocu();

			// OnlineTable is the only selection that changes the gauge mode, switching it to Stage
			// after the documentation has been read. All other selections keep Level.
			switch (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt)
			{
				case (int)LinSelectionPara.TankCalculation:
					break;
				case (int)LinSelectionPara.OfflineTable:
					break;
				case (int)LinSelectionPara.OnlineTable:
					arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt = (int)LinearizationDataStorageV2.GaugeModes.Stage;
					break;
				case (int)LinSelectionPara.ImportTable:
					break;
				case (int)LinSelectionPara.FlowCurve:
					break;
			}
		}

		/// <summary>
		/// Erstellt die Liste der zusätzlich ins menü aufzunehmenden Längeneinheiten im Assistenten entsprechend der SIL Situation (Grenzeinheiten)
		/// </summary>
		/// <param name="arg">Funktionsargumente</param>
		/// <returns>die Selection List</returns>
		[DtmFunction("Liste von Längeneinheiten für den Berechnungsassistenten der Linearisierung")]
		[UsedVariables("DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("CheckSiLimited")]
		public SelectionList LinAssistAdjustUnitList(DtmMethodArgument arg)
		{
			SelectionList adjList = new SelectionList();
			// The list Size is set to the string "2" before any items are added.
			adjList.Size = "2";

			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			int[] unitCodes = new int[1];
			int actUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

			// The five listed HART codes are converted in place to the codes of the active unit
			// table, then CheckSiLimited may reduce the array. Only the remaining codes become
			// entries.
			unitCodes = new int[5] { 44, 45, 47, 48, 49 };

			for (int i = 0; i < unitCodes.Length; i++)
			{
				unitCodes[i] = UnitList.GetUnitCodeFromHart(unitCodes[i], arg.Context.TypeData.UnitTableSelection);
			}
			unitCodes = CheckSiLimited(unitCodes, arg);

			bool adaptUnit = false;
			for (int i = 0; i < unitCodes.Length; i++)
			{
				// The stored value is the table-specific code, and its text comes from the
				// UnitList built for the same table.
				adjList.Items.AddExt(new SelctionListItem(unitCodes[i].ToString(), unitList.Unit(unitCodes[i])), null, null);
				if (unitCodes[i] == actUnit)
					adaptUnit = true;
			}

			//default 45
			if (!adaptUnit)
			{
				arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt = UnitList.GetUnitCodeFromHart((int)HartUnits.Distance.meters, arg.Context.TypeData.UnitTableSelection);//meters
				arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
			}

			return adjList;
		}

		[DtmFunction("Label-Text mit Volumen Ausblendbereich H2")]
		[UsedVariables("LinAssist_VesselTypeUnit, DeviceUnits_PhysicalValueUnit, Level_Scaling_ScalingUnit, Level_Scaling_DecimalPlacesDisplay, LinAssist_FadingOutH2")]
		[UsedFunctions("")]
		public string LinAssistFadingOutH2VolumeText(DtmMethodArgument arg)
		{
			// Builds the tank from the current variables and calculates it before reading its
			// points, height and full volume.
			TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);

			tank.Calculate();
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			int fadingUnit = arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt;
			int deviceDistanceUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
			int scalingUnit = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
			int decimalPlacesDisplay = arg.Variables.GetVariable("Level_Scaling_DecimalPlacesDisplay").ValueInt;
			string scalingUnitText = unitList.Unit(scalingUnit);
			// Converts 1.0 from the vessel unit to the device distance unit to get a scale factor.
			// For example, with millimetres to metres the factor is 0.001, so an H2 of 500 becomes
			// 0.5.
			double fadingFactor = unitList.ConvertUnit(1.0d, fadingUnit, deviceDistanceUnit, 1);//fadingUnit->deviceDistanceUnit

			// VolumeFactor converts the tank's own volume unit into the scaling unit shown in the
			// label, so the volume text matches scalingUnitText.
			double scalingFactor = TankDefinitionBase.VolumeFactor(tank.Unit, scalingUnitText);//Tanktyp (bislang nur Liter) ->scalingUnit

			// Builds a fixed-point pattern from the display decimals: 2 gives "0.00", and 0 gives
			// "0.".
			var formatInfo = "0." + new string('0', decimalPlacesDisplay);

			bool isNonLin = false;
			// The manager is built from the tank's point table with the height scaled to device
			// units and the 100 % volume scaled to the scaling unit. Because of this, GetVolume
			// must be given H2 in device units as well.
			LinTabManagerPlicsLightBase manager = LinTabManagerPlicsLightBase.GetManagerFromParameters(tank.Xp, tank.Yp, 1.0, tank.HTotal * fadingFactor, tank.Vol_100 * scalingFactor, 0, 0, isNonLin);

			// The result is the dictionary prefix text, the volume at H2 formatted with the
			// pattern, and the scaling unit text, separated by spaces.
			return string.Format("{0} {1} {2}", arg.Dictionary.Text("6098"), manager.GetVolume((float)(arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl * fadingFactor)).ToString(formatInfo), scalingUnitText);
		}

		/// <summary>
		/// Erstellt die SelectionList bestehend aus verschiedenen Gruppen mit unterschiedlichen Optionen für den Typenauswahlparameter des Durchflusses im Linearisierungsassistenten
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Feinauswahl für Gerinnetypen auf Assistentenseite 'Anwendung'")]
		[UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		public SelectionList LinAssistFlowOpenChannelTypeList(DtmMethodArgument arg)
		{
			SelectionList typeList = new SelectionList();
			// With GenerateMaxEnumList set, every entry of all six groups is returned in group
			// order (fourteen in all). Otherwise only the entries for the current
			// LinAssist_Flow_OpenChannelTypeGroup are returned, and an unknown group gives an
			// empty list.
			if (arg.GenerateMaxEnumList)
			{
				typeList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")), null);//8562-3 Rund 1-über-Messstelle Winter/Cubits V=...cos a;  
				typeList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")), null);//8562-3 Rund 1-über-Messstelle Winter/Cubits V=...cos b1
				typeList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")), null);//Parshall-HL 
				typeList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("textA_sId_48")), null);//ISO 4359 Rechteck
				typeList.Items.AddExt(new SelctionListItem("241", arg.Dictionary.Text("textC_sId_160301_082432")), null);//ISO 4359:135° V-Notch
				typeList.Items.AddExt(new SelctionListItem("242", arg.Dictionary.Text("textC_sId_160301_082450")), null);//ISO 4359 :90° V-Notch
				typeList.Items.AddExt(new SelctionListItem("243", arg.Dictionary.Text("textC_sId_160301_165558")), null);//ISO 4359 :60° V-Notch
				typeList.Items.AddExt(new SelctionListItem("244", arg.Dictionary.Text("textC_sId_160301_082520")), null);//ISO 4359 Rectangular (NF:249)
				typeList.Items.AddExt(new SelctionListItem("245", arg.Dictionary.Text("textC_sId_160301_082532")), null);//ISO 4359 37° Rectangular V-Notch
				typeList.Items.AddExt(new SelctionListItem("246", arg.Dictionary.Text("textC_sId_160301_082545")), null);//ISO 4359 53° Rectangular V-Notch 
				typeList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("textA_sId_772")), null);//Bassin:1 rechteckig
				typeList.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("textA_sId_771")), null);//Bassin:2 rund
				typeList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("textB_sId_200519_104900")), null);//Bassin:3 oval/3-Seitenwand
				typeList.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007")), null);//Garbrielli 
			}
			else
			{

				switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
				{
					case (int)OpenChannelTypeGroups.Flow:
						typeList.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("11062")), null);//8562-3 Rund 1-über-Messstelle Winter/Cubits V=...cos a;  
						typeList.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("11072")), null);//8562-3 Rund 1-über-Messstelle Winter/Cubits V=...cos b1
						typeList.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("3014")), null);//Parshall-HL
						typeList.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("textA_sId_48")), null);//ISO 4359 Rechteck
						break;
					case (int)OpenChannelTypeGroups.FlowModified:
						typeList.Items.AddExt(new SelctionListItem("241", arg.Dictionary.Text("textC_sId_160301_082432")), null);//ISO 4359:135° V-Notch
						typeList.Items.AddExt(new SelctionListItem("242", arg.Dictionary.Text("textC_sId_160301_082450")), null);//ISO 4359 :90° V-Notch
						typeList.Items.AddExt(new SelctionListItem("243", arg.Dictionary.Text("textC_sId_160301_165558")), null);//ISO 4359 :60° V-Notch
						typeList.Items.AddExt(new SelctionListItem("244", arg.Dictionary.Text("textC_sId_160301_082520")), null);//ISO 4359 Rectangular (NF:249)
						typeList.Items.AddExt(new SelctionListItem("245", arg.Dictionary.Text("textC_sId_160301_082532")), null);//ISO 4359 37° Rectangular V-Notch
						typeList.Items.AddExt(new SelctionListItem("246", arg.Dictionary.Text("textC_sId_160301_082545")), null);//ISO 4359 53° Rectangular V-Notch 
						break;
					case (int)OpenChannelTypeGroups.Rectangular:
						typeList.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("textA_sId_772")), null);//Bassin:1 rechteckig
						break;
					case (int)OpenChannelTypeGroups.Round:
						typeList.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("textA_sId_771")), null);//Bassin:2 rund
						break;
					case (int)OpenChannelTypeGroups.Oval:
						typeList.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("textB_sId_200519_104900")), null);//Bassin:3 Oval
						break;
					case (int)OpenChannelTypeGroups.Gabrielli:
						typeList.Items.AddExt(new SelctionListItem("128", arg.Dictionary.Text("3007")), null);//Gabrielli
						break;
				}
			}

			return typeList;
		}

		/// <summary>
		/// Erstellt die SelectionList bestehend aus verschiedenen Gruppen mit unterschiedlichen Optionen für den Typenauswahlparameter des Durchflusses im Linearisierungsassistenten (Isco))
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Liste der möglichen Durchflusseinheiten (ISCO)")]
		[UsedVariables("DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("GetUnitCodeFromHart")]
		public SelectionList FlowIscoFlowUnitList(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(UnitList.Table.HART);
			// The meter, centimeter and millimeter codes are converted to the context's unit table
			// so they can be compared directly with the stored device unit.
			int codeOfUnitA = UnitList.GetUnitCodeFromHart((int)HartUnits.Distance.meters, arg.Context);
			int codeOfUnitB = UnitList.GetUnitCodeFromHart((int)HartUnits.Distance.centimeters, arg.Context);
			int codeOfUnitC = UnitList.GetUnitCodeFromHart((int)HartUnits.Distance.millimeters, arg.Context);
			int distanceUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

			SelectionList flowUnitList = new SelectionList();
			// A metric distance unit offers cubic metres per second and cubic feet per minute. Any
			// other distance unit offers cubic yards per minute, cubic feet per day and gallons
			// per minute.
			if (distanceUnit == codeOfUnitA || distanceUnit == codeOfUnitC || distanceUnit == codeOfUnitB)
			{
				// The item value is the table-specific code, while the label text is looked up
				// with the raw HART code in the HART UnitList.
				flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart((int)Lin.VolumeFlowUnits_HART.cubicMeterPerSecond, arg.Context), unitList.Unit((int)Lin.VolumeFlowUnits_HART.cubicMeterPerSecond)));
				flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart((int)Lin.VolumeFlowUnits_HART.cubicFeetPerMinute, arg.Context), unitList.Unit((int)Lin.VolumeFlowUnits_HART.cubicFeetPerMinute)));
			}
			else
			{
				flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart((int)Lin.VolumeFlowUnits_HART.cubicYardsPerMinute, arg.Context), unitList.Unit((int)Lin.VolumeFlowUnits_HART.cubicYardsPerMinute)));
				flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart((int)Lin.VolumeFlowUnits_HART.cubicFeetPerDay, arg.Context), unitList.Unit((int)Lin.VolumeFlowUnits_HART.cubicFeetPerDay)));
				flowUnitList.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart((int)Lin.VolumeFlowUnits_HART.gallonPerMinute, arg.Context), unitList.Unit((int)Lin.VolumeFlowUnits_HART.gallonPerMinute)));
			}
			return flowUnitList;
		}

		/// <summary>
		/// Erstellt die SelectionList für die Durchflusseinheit der Eingabe bei der Formeleingabe (FlowUnits3000)
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Durchflusseinheit für Formeleingabe")]
		[UsedVariables("")]
		[UsedFunctions("CheckSiLimited")]
		public SelectionList LinAssistFlowFormulaFlowUnitList(DtmMethodArgument arg)
		{
			SelectionList unitList = new SelectionList();
			int[] unitCodes = new int[0];
			//24 "Cubic m/s", 17 "Cubic m/min", 138 "Cubic m/h", 28 "Cubic m/d", 131 "Cubic feet/s", 19 "Cubic feet/min",
			//22 "Cubic feet/h", 16 "Cubic feet/d", 136 "Cubic yards/s", 26 "Cubic yards/min", 15 "Cubic yards/h",
			//130 "Cubic yards/d",

			unitCodes = new int[12] {
				(int)Lin.VolumeFlowUnits_HART.cubicMeterPerSecond, (int)Lin.VolumeFlowUnits_HART.cubicMeterPerMinute, (int)Lin.VolumeFlowUnits_HART.cubicMeterPerHour, (int)Lin.VolumeFlowUnits_HART.cubicMeterPerDay,
				(int)Lin.VolumeFlowUnits_HART.cubicFeetPerSecond, (int)Lin.VolumeFlowUnits_HART.cubicFeetPerMinute, (int)Lin.VolumeFlowUnits_HART.cubicFeetPerHour, (int)Lin.VolumeFlowUnits_HART.cubicFeetPerDay,
				(int)Lin.VolumeFlowUnits_HART.cubicYardsPerSecond, (int)Lin.VolumeFlowUnits_HART.cubicYardsPerMinute, (int)Lin.VolumeFlowUnits_HART.cubicYardsPerHour, (int)Lin.VolumeFlowUnits_HART.cubicYardsPerDay };

			unitCodes = CheckSiLimited(unitCodes, arg);

			UnitList flowUnitList = new UnitList(UnitList.Table.HART);
			for (int i = 0; i < unitCodes.Length; i++)
			{
				// Each remaining HART code is converted to the context's table for the value, and
				// labelled from the HART table using the unconverted code.
				unitList.Items.AddExt(new SelctionListItem(UnitList.GetUnitCodeFromHart(unitCodes[i], arg.Context).ToString(), flowUnitList.Unit(unitCodes[i])), null);
			}
			return unitList;
		}
		#endregion --- Linearisierungsassistent

		#region --- Status ---
		#endregion --- Status ---

		#region --- Diagnose ---
		#endregion --- Diagnose ---

		#region --- Service ---

		/// <summary>
		/// Erstellt die SelectionList für den SDI-12 am Gerätemenu für den Powermode
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		[DtmFunction("Auswahl Powermode für SDI-12")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Sdi12)]
		public SelectionList Sdi12PowerModeList(DtmMethodArgument arg)
		{
			SelectionList powerModeList = new SelectionList();
			// Entries are added with "1" first, so the list shows the value-1 mode above the
			// value-0 mode.
			powerModeList.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("textB_sId_190719_075456")), null);//Powerswitch
			powerModeList.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("textB_sId_190718_142603")), null);//NormalPower
			return powerModeList;
		}

		#endregion

		#region --- Sonstiges ---
		#region --- hilfsfunktionen ---

		/// <summary>
		/// Überschreibt in anderen Devices genutzte übliche FormatInformation der Einheit, die spezielle FormatInfo für Entfernungsdarstellungen wenn große Entfernungen darstellt werden müssen. Insbesondere für Füllstandradar nötig.
		/// </summary>
		/// <param name="arg">Funktionsargument</param>
		/// <returns>Die FormatInformation auf Basis der eingestellten Einheit.</returns>
		[DtmFunction("Formatierung für die eingestellte Geräteeinheit (für Entfernungen über 100m)")]
		[UsedVariables("DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("UnitList.GetHartUnit")]
		public override int FormatInfoDeviceUnitExtended(DtmMethodArgument arg)
		{
			// The stored unit code is used as is unless the unit table is "PB" or the bus is
			// Profibus or Foundation Fieldbus. In those cases it is mapped to its HART code
			// through the PB_FF table, so the switch below can compare it with HART distance
			// codes.
			int deviceUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
			if (arg.Context.TypeData.UnitTableSelection == "PB")
			{
				var tmpList = new UnitList(UnitList.Table.PB_FF);
				deviceUnit = tmpList.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			}
			ZalvarenSubDeviceId.BusTypes busType = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType;
			switch (busType)
			{
				case ZalvarenSubDeviceId.BusTypes.pb:
				case ZalvarenSubDeviceId.BusTypes.ff:
					var tmpList = new UnitList(UnitList.Table.PB_FF);
					// This mapping reads the raw variable again rather than the already mapped
					// value, so a unit that meets both conditions is mapped only once.
					deviceUnit = tmpList.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
					break;
			}
			int maxFractionalDigits = 0;
			int dmax = 3;
			// The digit count comes from dmax = 3 minus an offset per unit: millimetres 0,
			// centimetres 1, inches 2, and metres, feet and any unlisted unit 3. For example,
			// centimetres give 3 - 2 = 1.
			switch (deviceUnit)
			{
				case (int)HartUnits.Distance.millimeters:
					maxFractionalDigits = dmax - 3;
					break;
				case (int)HartUnits.Distance.centimeters:
					maxFractionalDigits = dmax - 2;
					break;
				case (int)HartUnits.Distance.meters:
					maxFractionalDigits = dmax;
					break;
				case (int)HartUnits.Distance.inches:
					maxFractionalDigits = dmax - 1;
					break;
				case (int)HartUnits.Distance.feet:
					maxFractionalDigits = dmax;
					break;
				default:
					maxFractionalDigits = 3;
					break;
			}
			// The clamp keeps the result at zero or above if dmax or an offset is changed. With
			// the current values it never triggers.
			if (maxFractionalDigits < 0)
				maxFractionalDigits = 0;
			return maxFractionalDigits;
		}


		#endregion
		#endregion --- Sonstiges ---
	}

	#endregion --- Funktionsklasse ---

}
