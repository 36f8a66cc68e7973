/*
 * Builds the option lists, visibility and enable rules, reset job descriptions and backup-import
 * checks used by this device's DTM functions. Reset codes offered by ResetSelectionList arrive as
 * strings in ResetInformationXml, which sorts them by numeric range into an XML reset element.
 * ResetQuestionText reads that element's id back and applies the same minus-one offset above 4000
 * to pick a confirmation text. CheckImportData compares device and import data item by item and
 * returns false on any error. ImportData first aligns units through ImportDeviceUnitCorrection and
 * then copies only the variables that pass its filters. The false-signal list and its visibility
 * predicates share the FalseSignalFunctionSel codes 1, 2 and 8.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Diagnostics;
using System.Xml;
using System.Web;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
	{
	public partial class P3FmcwFunctions : P3Functions
		{
		
		/// <summary>
		/// Offers the three address-writability codes 0, 1 and 2 with localized texts.
		/// CheckImportData and ImportData both treat a writability value of 0 on PROFIBUS as
		/// blocking the device address check and import.
		/// </summary>
		[DtmFunctionAttribute("Liste der Möglichkeiten, wie die Geräteadresse eingestellt ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList DeviceAddressWritabilityList(DtmMethodArgument arg)
			{
			SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("peter_sId_640")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("peter_sId_641")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("peter_sId_642")));
						
			return list;
			}
			
			
		[DtmFunctionAttribute("Auswahl Profibus Ident Number")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.PROFIBUS)]
		public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
			{
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("martin_sId_494")));//Anlagenspezifischer Wert
			list.Items.Add(new SelctionListItem("127", arg.Dictionary.Text("martin_sId_499")));//PI-Identnumer
			list.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("martin_sId_495")));//kompakte Kommunikation
			list.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("martin_sId_496")));//erweiterte Kommunikation
			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("peter_sId_639")));//dezentrale Adressierung
			// The two profile-specific ident numbers are offered only when the DTM vendor short
			// name matches this exact string. Every other vendor gets just the five common
			// entries.
			if (arg.Context.DtmVendor.ShortName == "ZALVAREN")
				{
				list.Items.Add(new SelctionListItem("248", arg.Dictionary.Text("martin_sId_498")));//Profile 4.0: Multivariable Maintenance
				list.Items.Add(new SelctionListItem("249", arg.Dictionary.Text("martin_sId_497")));//Profile 3.0: Multivariable Maintenance
				}
				
			return list;
			}
			
		[DtmFunctionAttribute("Liste für Channel")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.FOUNDATION_FIELDBUS)]
		public SelectionList ChannelFFList(DtmMethodArgument arg)
			{
			SelectionList list = new SelectionList();
			// Items are added in display order, not in numeric order, so the stored values 2, 1,
			// 4, 3, 5 and 7 must not be read as list positions.
			list.Size ="2";
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("peter_sId_130121_144114")));//Nettofüllstand
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("peter_sId_130121_144216")));//Rohabstand
            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("peter_sId_120313_080236")));//Elektroniktemperatur
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("peter_sId_130121_144033")));//linearisiert Volumen
            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("peter_sId_120312_175803")));//skaliert
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("martin_sId_205")));//nicht ausgewählt
			
			return list;
			}
			
		[DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2")]
		[UsedVariables("")]
		[UsedFunctions("CheckSiLimited")]
		[DDExportableUnitList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.FOUNDATION_FIELDBUS)]
		public new SelectionList FF_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
			{
			// The unit texts come from the PB_FF unit table. CheckSiLimited may return a different
			// array than the three codes passed in, so the loop below uses the returned array's
			// length. The `new` modifier hides the base list instead of overriding it.
			UnitList unitList = new UnitList(UnitList.Table.PB_FF);
			SelectionList selList = new SelectionList();
			selList.Size = "2";
			int[] fieldbusUnits = new int[] { 1010/*mA*/, 1019/*%*/, 1018/*%vframe*/ };
			fieldbusUnits = CheckSiLimited(fieldbusUnits, arg);
				
			for (int i = 0; i < fieldbusUnits.Length; i++)
				{
				selList.Items.Add(new SelctionListItem(fieldbusUnits[i].ToString(), unitList.Unit(fieldbusUnits[i])));
				}
			
			return selList;
			}
			

		// ------- Echodämpfung Nahbereich---------------
		[DtmFunctionAttribute("Liste für Echodämpfung im Nahbereich (Spezialparameter FMCW)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList NearFieldAttenuationModeList(DtmMethodArgument arg)
			{
			SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));//Empty
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("Peter_sId_150108_161417")));//Slight
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("Peter_sId_150107_134012")));//Medium
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("Peter_sId_150108_161519")));//Strong
			
			return list;
			}
			
			
		// ----------- für KSP Linearisierungstabelle s. HLN#38167 -------------------------------
		[DtmFunctionAttribute("Liste für KSP Linearisierungstabelle")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList KspLinearizationTablePointsCountList(DtmMethodArgument arg)
			{
			SelectionList list = new SelectionList();
			// The bounds are inclusive, giving 32 entries from 2 to 33 points. Each item's value
			// and display text are the same number.
			for (int i = 2; i <= 33; i++)
				{
				list.Items.Add(new SelctionListItem(i.ToString(), i.ToString()));
				}
			
			return list;
			}
		
		[DtmFunctionAttribute("Auswahlmöglichkeiten der verschiedenen möglichen Resets")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public virtual SelectionList ResetSelectionList(DtmMethodArgument arg)
			{
			// The two branches add the same reset choices in two encodings.
			SelectionList list = new SelectionList();
			/* Auswahl für das Abspeichern der Reset-Einstellung im Logbuch */
			if (arg.GenerateMaxEnumList)
				{
				// With GenerateMaxEnumList set, the codes are reduced modulo 1000, so 1004 becomes
				// 4 and 1002 becomes 2. The service-level entry is never part of this reduced
				// list.
				list.Items.Add(new SelctionListItem(1004 % 1000, arg.Dictionary.Text("martin_sId_238")));//Kaltstart mit Konfiguration
				list.Items.Add(new SelctionListItem(1002 % 1000, arg.Dictionary.Text("martin_sId_239")));//Kaltstart
				}
			else
				{
				// These full codes are the ones ResetInformationXml decodes. For example, 1004
				// falls in the range 1001 to 2000, so it maps to ParameterReset with value 4 and
				// upload 2.
				list.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("martin_sId_238")));//Kaltstart mit Konfiguration
				list.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("martin_sId_239")));//Kaltstart
				// The entry with code 5010 is added only for the ServiceEbene1 user level.
				if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene1)
					list.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("peter_sId_131001_090346")));//Sicherheitsparameter rücksetzen
				}
			
			return list;
			}

		[DtmFunctionAttribute("XML Info für Reset-Job")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string ResetInformationXml(string resetTypeStr, DtmContext context)
			{
			// Defaults apply to branches that leave them untouched: value 1 and upload 0.
			// int.Parse throws on a non-numeric string, so no XML is produced in that case.
			int resetIndex = 0;
			int resetValue = 1;
			int resetType = 0;
			int resetUpload = 0;

			resetType = int.Parse(resetTypeStr);

			// The ranges are tested from the top down, so each branch covers everything above its
			// threshold up to the next one. For example, 8003 maps to SignalProcessingReset with
			// value 2, exactly 8001 maps to the HART configuration-changed reset, and 7001 to 8000
			// map to EventStorageReset.
			if (resetType > 8000 + 1)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.SignalProcessingReset, context.DeviceTypeId);
				resetValue = resetType - 8001;
				}
			else if (resetType > 8000)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.HART_ResetConfigurationChanged, context.DeviceTypeId);
				resetValue = 1;
				}
			else if (resetType > 7000)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.EventStorageReset, context.DeviceTypeId);
				resetValue = 1;
				}
			else if (resetType > 4000)
				{
				// Codes from 4001 to 7000 are shifted down by one before matching. For example,
				// 5001 becomes 5000 and selects the electronics temperature min/max reset. A code
				// with no matching case keeps resetIndex 0 but still produces an element with
				// value 1.
				switch (resetType - 1)
					{
					case (5000): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId); break;
					case (4000): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxLevelDistance, context.DeviceTypeId); break;
					case (5017): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxLevelHeight, context.DeviceTypeId); break;
					case (5002): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxLevelReliability, context.DeviceTypeId); break;
					case (5010): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxMeasurementRate, context.DeviceTypeId); break;
					case (5005): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorTemperatureValue, context.DeviceTypeId); break;
					case (5011): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSupplyVoltage, context.DeviceTypeId); break;
					case (5018): resetIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxAplSnr, context.DeviceTypeId); break;
					case (5019): resetIndex = Vvo3IndexNo(Vvo3Struct.APL_StatisticsCountersReset, context.DeviceTypeId); break;
					case (5009): resetIndex = Vvo3IndexNo(Vvo3Struct.Warmstart, context.DeviceTypeId); break;
					}
				resetValue = 1;
				}
			else if (resetType > 3000)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
				// Trend and linearization resets pass the offset within their range as the value.
				// For example, 3002 becomes TrendReset value 2 and 2001 becomes linearization
				// value 1. Both use upload 1.
				resetValue = resetType - 3000;
				resetUpload = 1;//reset with upload false
				}
			else if (resetType > 2000)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
				resetValue = resetType - 2000;
				resetUpload = 1;//reset with upload false
				}
			else if (resetType > 1000)
				{
				resetIndex = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
				resetValue = resetType - 1000;
				resetUpload = 2;//device paramter are uploaded binary
				}
			else
				{
				// Codes of 1000 or below, including zero and negative numbers, produce an empty
				// string instead of a reset element.
				return "";
				}

			// The original code is written to the id attribute so that ResetQuestionText can
			// recover it later.
			return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", resetIndex, resetValue, resetType, resetUpload);
			}
			
		[DtmFunctionAttribute("Text für Sicherheitsabfrage vor Reset")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
		public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
			{
			XmlDocument xmlResetInfo = new XmlDocument();
			// Clearing the resolver stops LoadXml from fetching external entities or DTDs while
			// parsing the reset element.
			xmlResetInfo.XmlResolver = null;
			xmlResetInfo.LoadXml(resetInfo);
			int resetId = int.Parse(xmlResetInfo.DocumentElement.GetAttribute("id"));
			// The decrement mirrors the minus-one shift in ResetInformationXml, so the same case
			// numbers line up. For example, id 5010 becomes 5009 and gets the warm-start text. Ids
			// at or below 4000, such as 1004, are left unchanged and fall to the default text.
			if (resetId > 4000) resetId--;

			string questionText = "";

			switch (resetId)
				{
				case (4000):
				case (5000):
				case (5002):
				case (5005):
				case (5006):
				case (5010):
				case (5011):
				case (5018):
					questionText = dictionary.Text("peter_sId_130610_133213");
					break;
				case (5009):
					questionText = dictionary.Text("peter_sId_140206_094936");
					break;
				case (5019):
					questionText = dictionary.Text("BauerK_sId_221208_090052");
					break;
				default:
					questionText = dictionary.Text("martin_sId_243");
					break;
				}

			return questionText;
			}
			
		[DtmFunctionAttribute("")]
		[UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion,ApprovalWhg")]
		[UsedFunctions("getImportValue")]
		public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
			{
			bool retVal = true;
			ArrayList itemList = new ArrayList();

			// Both sub-device ids are parsed once and reused by the name, type, family, platform
			// and protocol checks below.
			ZalvarenSubDeviceId importSubDevice = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
			ZalvarenSubDeviceId deviceSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

			// Sensortyp
			DtmMethodsBase.ImportCheckItem entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("martin_sId_235"); // "Sensortyp";
			entry.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
			entry.ImportValue = getImportValue("DeviceTag", importData, arg);
			itemList.Add(entry);

			// Seriennummer
			entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("1099");
			// The displayed serial number comes from the ASCII variable when available. The
			// backup-restore check below always compares the plain Serialnumber variable, and a
			// mismatch there raises only a warning.
			if (SerialnumberAsciiAvailable())
				{
				entry.CurrentValue = arg.Variables.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;
				entry.ImportValue = getImportValue("SerialNumberAscii_SerialNumberAscii", importData, arg);
				}
			else
				{
				entry.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
				entry.ImportValue = getImportValue("Serialnumber", importData, arg);
				}
			if (mode == DtmMethodsBase.ImportMode.restoreBackup)
				{
				if (arg.Variables.GetVariable("Serialnumber").ValueStr != getImportValue("Serialnumber", importData, arg))
					{
					entry.IsRelevant = true;
					entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
					entry.Message = arg.Dictionary.Text("jonas_sId_200811_185355");
					}
				}
			itemList.Add(entry);

			// Gerätekurzbezeichnung und Kommunikation
			entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("28");

			string textID = arg.Variables.GetVariable("DeviceName").ValueStr;
			// The device name gets the bus type appended unless it already ends with that name or
			// with "SIL". On the import side, only the bus name suffix is checked.
			if ((!textID.EndsWith(deviceSubDevice.BusTypeName))
				&& (!textID.EndsWith("SIL")))
				entry.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr + " " + deviceSubDevice.BusTypeName;
			else
				entry.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;

			textID = importData.GetVariable("DeviceName").ValueStr;
			if (!textID.EndsWith(importSubDevice.BusTypeName))
				entry.ImportValue = getImportValue("DeviceName", importData, arg) + " " + importSubDevice.BusTypeName;
			else
				entry.ImportValue = getImportValue("DeviceName", importData, arg);

			entry.IsRelevant = true;

			// The length guard keeps the two-character Substring below from throwing. Only the
			// last two characters of the device type numbers must match, so "A63" and "B63" are
			// accepted. A measurement-type mismatch sets the error on its own, even after that
			// match.
			if ((importSubDevice.DeviceTypeNo.Length < 2) || (deviceSubDevice.DeviceTypeNo.Length < 2))
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}
			// Geräteart anhand der letzten beiden Stellen des E-DTM SubdeviceTyps auf Kompatiblität prüfen,
			// damit aus "VEGAPULS 63 C4" auch ein "VEGAPULS 62 C4" werden kann
			else if (importSubDevice.DeviceTypeNo.Substring(importSubDevice.DeviceTypeNo.Length - 2, 2) != deviceSubDevice.DeviceTypeNo.Substring(deviceSubDevice.DeviceTypeNo.Length - 2, 2))
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}
			if (importSubDevice.MeasType != deviceSubDevice.MeasType)
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}

			itemList.Add(entry);

			// Firmware
			entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("2223"); //"Firmware";
			// The current firmware is formatted through DeviceVersionInfo, while the import side
			// uses getImportValue. The later comparison is a plain string comparison of these two
			// results.
			DeviceVersionInfo verInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
			entry.CurrentValue = verInfo.ToString();
			entry.ImportValue = getImportValue("FirmwareVersion", importData, arg);
			entry.IsRelevant = true;

			// The length guard keeps Substring(0, length - 1) from throwing. The comparison
			// ignores the last character of each family name, so "FAMX1" and "FAMX2" are treated
			// as the same family.
			if ((importSubDevice.FamilyName.Length < 1) || (deviceSubDevice.FamilyName.Length < 1))
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}
			// Kompatibilitätsprüfung: Familienname des subdevices muss gleich sein
			// zum Beispiel 'PULSP4_MultiVariant' enthält neben MultiVariant \x00
			else if (importSubDevice.FamilyName.Substring(0, importSubDevice.FamilyName.Length - 1) != deviceSubDevice.FamilyName.Substring(0, deviceSubDevice.FamilyName.Length - 1))
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}
			else
				{

				// A firmware difference becomes a warning only when the device's FirmwareVersion
				// status is validModified. If the platforms also differ, a second line is appended
				// to the message.
				if (entry.CurrentValue != entry.ImportValue)
					{
					if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
						{
						entry.Message = arg.Dictionary.Text("jonas_sId_22");
						if (importSubDevice.Plattform != deviceSubDevice.Plattform)
							{
							// Hinweis für einen Import von einem Gerät einer anderen Plattform
							entry.Message = entry.Message + Environment.NewLine + arg.Dictionary.Text("peter_sId_111215_144434");
							}
						entry.MessageType = 1;
						entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
						}
					}
				}

			itemList.Add(entry);

			// Protokoll
			entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("martin_sId_204"); // "Protokoll:";
			entry.CurrentValue = deviceSubDevice.BusTypeName;
			entry.ImportValue = importSubDevice.BusTypeName;
			entry.IsRelevant = true;

			// A protocol mismatch is an error. The address items below are added only when both
			// bus type names are equal.
			if (importSubDevice.BusTypeName != deviceSubDevice.BusTypeName)
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}
			itemList.Add(entry);

			if (importSubDevice.BusTypeName == deviceSubDevice.BusTypeName)
				{
				// Address
				if (IsHart(arg))
					{
					entry = new DtmMethodsBase.ImportCheckItem();
					entry.Label = arg.Dictionary.Text("40"); // "Geräteadresse"
					entry.CurrentValue = arg.Variables.GetVariable("HartAddress").ValueStr;
					// If the import set has no HartAddress, ImportValue is left as the new item
					// holds it. Any inequality with the current address is only a warning.
					if (importData.GetVariable("HartAddress") != null)
						entry.ImportValue = importData.GetVariable("HartAddress").ValueStr;
					entry.IsRelevant = true;
					if (entry.CurrentValue != entry.ImportValue)
						{
						entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
						}
					itemList.Add(entry);
					}
				if (IsPa(arg))
					{
					switch (deviceSubDevice.BusType)
						{
						case ZalvarenSubDeviceId.BusTypes.pb:
							{
							// For PROFIBUS, the address item appears only when the writability
							// value is non-zero. This matches the rule ImportData uses when
							// deciding whether to copy the address.
							if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt!= 0)
								{
								entry = new DtmMethodsBase.ImportCheckItem();
								entry.Label = arg.Dictionary.Text("40"); // "Geräteadresse"
								entry.CurrentValue = arg.Variables.GetVariable("PA_PB_DeviceAddress_Data").ValueStr;
								if (importData.GetVariable("PA_PB_DeviceAddress_Data") != null)
									entry.ImportValue = importData.GetVariable("PA_PB_DeviceAddress_Data").ValueStr;
								entry.IsRelevant = true;
								if (entry.CurrentValue != entry.ImportValue)
									{
									entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
									}
								itemList.Add(entry);
								}
							}
							break;
						default:
							break;
						}
					}
				}
			
			// Prüfzeugnis
			entry = new DtmMethodsBase.ImportCheckItem();
			entry.Label = arg.Dictionary.Text("11066"); // "Prüfzeugnis";
			// The approval value is read through getImportValue from both the device and the
			// import set, so both sides are formatted the same way before an inequality marks an
			// error.
			entry.CurrentValue = getImportValue("ApprovalWhg", arg.Variables, arg);
			entry.ImportValue = getImportValue("ApprovalWhg", importData, arg);
			entry.IsRelevant = true;

			if (entry.CurrentValue != entry.ImportValue)
				{
				entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
				}

			itemList.Add(entry);

			// The SIL approval check is added only for Puls4x device types.
			if (IsPuls4x(arg.Context.DeviceTypeId))
				{
				// Prüfzeugnis-SIL
				entry = new DtmMethodsBase.ImportCheckItem();
				entry.Label = arg.Dictionary.Text("11065"); // "Prüfzeugnis-SIL";
				entry.CurrentValue = getImportValue("ApprovalSil", arg.Variables, arg);
				entry.ImportValue = getImportValue("ApprovalSil", importData, arg);
				entry.IsRelevant = true;

				if (entry.CurrentValue != entry.ImportValue)
					{
					entry.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
					retVal = false;
					}

				itemList.Add(entry);
				}

			// The ArrayList is copied into a typed array, and that array replaces whatever the
			// caller passed by ref.
			result = new DtmMethodsBase.ImportCheckItem[itemList.Count];
			itemList.CopyTo(result);

			return retVal;
			}
			
			
		[DtmFunctionAttribute("")]
		[UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnits_PhysicalValueUnit,DeviceUnits_TemperatureUnit,PA_PB_DeviceAddressWritability_Data")]
		[UsedFunctions("ImportDeviceUnitCorrection")]
		public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
			{
			int currentFwVer = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
			ZalvarenSubDeviceId importSubDevice = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
			ZalvarenSubDeviceId deviceSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

			// first set the displayed unit because this can change other current values
			// -- the general unit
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

			// Each import variable passes a chain of filters. The first failing filter skips it:
			// no parameter definition, no device variable, default-only data, not selected, or not
			// supported by the current firmware version.
			foreach (InstanceVariable var in import.Variables)
				{
				Parameter par = arg.ParameterList.Items.GetItemByName(var.ID);
				if (par == null)
					{
					Debug.WriteLine("No Parameter: " + var.ID, "NotImport");
					continue;
					}

				InstanceVariable targetVar = arg.Variables.GetVariable(var.ID);
				if (targetVar == null)
					continue;

				// not if only default in import variable
				if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
					continue;

				// only variables that should be imported
				if (!options.ImportVariables.Contains(var.ID))
					continue;

				// parameter not in new Firmware
				if (!par.CheckVersion(currentFwVer))
					continue;


				// Do not import Tube.Diameter if value is zero
				if (var.ID == "TubeDiameter")
					{
					// A zero tube diameter in the import data is skipped, so the device keeps its
					// current value.
					if (var.ValueDbl == 0)
						continue;
					}

				// special cases for internal only parameter L
				if ((string)par.GetPropertyValue("ParameterClass", "") == "L")
					{
					if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
						continue;
					}

				// import sensor specific variables only for sil devices
				if ((var.ID == "FalseEchoCurveBlob") || (var.ID == "FalseSignal") || (var.ID == "FalseSignalSuppression"))
					{
					// The false-echo variables are skipped on SIL devices unless the device type
					// is Puls4x.
					if (IsSIL(arg) && !IsPuls4x(arg.Context.DeviceTypeId))
						continue;
					}

				// sensor specific variables
				if (var.ID == "DeviceConfig_RadarMode_Mode")
					{
					// The radar mode is copied only when both sides report the same variant
					// number.
					if (import.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt !=
						arg.Variables.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt)
						continue;
					}

				// importing DeviceAddress with PROFIBUS only if it is writable
				if (var.ID == "PA_PB_DeviceAddress_Data")
					{
					ZalvarenSubDeviceId.BusTypes busType = deviceSubDevice.BusType;
					switch (busType)
						{
						case ZalvarenSubDeviceId.BusTypes.pb:
							{
							// not importable if the variable is not writtable by EDTM
							if (arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
								continue;
							}
							break;
						default:
							break;
						}
					}

				// paramter with other platform number
				if ((importSubDevice.Plattform != deviceSubDevice.Plattform)//must be checked before the instance status!!
					&& (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData))
					{
					targetVar.ValueStr = var.ValueStr;
					}
				// paramter with the same platform number
				else
					{
					targetVar.ValueStr = var.ValueStr;
					// The false-signal variables have their modified flag reset and are then
					// marked validModified. Every other copied variable is flagged as changed
					// offline instead.
					if (var.ID == "FalseSignal" || var.ID == "FalseSignalSuppression")
						{
						targetVar.ResetModified();
						targetVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
						}
					// Reseting modified HART address leads to a missing update of the PV/SV header icon, so a DD function is used to update directly
					else if (var.ID == "HartAddress")
						{
						// After the HART address is copied, AddressImportCorrections runs on the
						// device variables right away.
						targetVar.SetOfflineChanged();
						AddressImportCorrections(arg.Variables, arg);
						}
					else
						{
						targetVar.SetOfflineChanged();
						}
					}

				// the PropertyName is modified within the variable
				if (targetVar is InstanceVariableArray)
					(targetVar as InstanceVariableArray).ImportFrom((InstanceVariableArray)var, true);
				}
			// The result is true no matter how many variables were skipped.
			return true;
			}

		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		[UsedFunctions("ChangeVariable")]
		public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg,
			string NewDeviceUnitName, string NewDeviceUnit)
			{
			// A new argument wraps the given variable set, keeping the context, dictionary, block
			// and parameter list. This lets ChangeVariable work on either the device set or the
			// import set, with the cause forced to Default.
			DtmMethodArgument methodArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
			methodArg.Cause = DtmMethodArgument.MethodCause.Default;

			ChangeVariable(NewDeviceUnitName, NewDeviceUnit, methodArg, arg.ParameterList);
			}
			
		[DtmFunctionAttribute("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public virtual SelectionList StoersignalAktion(DtmMethodArgument arg)
			{
			// The stored codes 1, 2, 8 and 3 are the FalseSignalFunctionSel values tested by the
			// two visibility predicates below. Codes 1 and 2 show the distance field, and 8 shows
			// the range fields.
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("2062")));//Einlerung starten
			list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("peter_sId_131128_134944")));//Erweiterung starten
			list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("2071")));//Bereich löschen
			list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2070")));//Löschen der gesamten Störechokurve
			
			return list;
			}
			
		[DtmFunctionAttribute("Distanz sichtbar, wenn die Störechokurve angelegt oder erweitert werden soll")]
		[UsedVariables("FalseSignalFunctionSel")]
		[UsedFunctions("")]
		public bool StoersignalDistanceVisible(DtmMethodArgument arg)
			{
			string funcSel = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
			// A missing or empty selection matches neither code, so the distance stays hidden.
			return ((funcSel == "1") || (funcSel == "2"));// Einlernung oder Erweiterung
			}
			
		[DtmFunctionAttribute("Bereich sichtbar, wenn ein Bereich der Störechokurve gelöscht werden soll")]
		[UsedVariables("FalseSignalFunctionSel")]
		[UsedFunctions("")]
		public bool StoersignalRangeVisible(DtmMethodArgument arg)
			{
			string funcSel = arg.Variables.GetVariable("FalseSignalFunctionSel").ValueStr;
			return (funcSel == "8");// nur den Bereich löschen
			}
			
		[DtmFunctionAttribute("Button für Störsignalausblendung anlegen nur freigeben, wenn in der Distanz ein gültiger Wert steht")]
		[UsedVariables("FalseSignalManualAction_Distance,FalseSignalManualEntriesAction_Beginning,FalseSignalManualEntriesAction_Ending")]
		[UsedFunctions("IsOnline")]
		public bool FalseSignalActionEnabled(DtmMethodArgument arg)
			{
			bool enabled = false;
			// The button is enabled only when the device is online and all three manual-action
			// variables hold non-default data. Offline, it is always disabled.
			if (IsOnline(arg))
				{
				if ((arg.Variables.GetVariable("FalseSignalManualAction_Distance").Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
				&& (arg.Variables.GetVariable("FalseSignalManualEntriesAction_Beginning").Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
				&& (arg.Variables.GetVariable("FalseSignalManualEntriesAction_Ending").Status != InstanceVariables.InstanceDataStatusTypes.defaultData))
					enabled = true;
				}
			return enabled;
			}
			
		[DtmFunctionAttribute("Liste der Aktionen für Störsignale editieren")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public virtual SelectionList FalseSignalManualEntriesActionList(DtmMethodArgument arg)
			{
			// Only codes 5, 6 and 7 are offered, which are separate from the 1, 2, 3 and 8 used by
			// the false-signal action list.
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("jonas_sId_230")));
			list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("jonas_sId_231")));
			list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("jonas_sId_232")));
			
			return list;
			}
		}
	}
