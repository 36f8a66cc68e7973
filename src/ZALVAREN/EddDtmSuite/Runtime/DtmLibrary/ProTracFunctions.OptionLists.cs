/*
 * Builds the option lists, item lists and status texts that the DTM uses for its diagnosis window
 * and for parameter selections. The diagnosis-window methods return MvItemInfoList objects holding
 * variable names. Some lists are fixed. Others are filtered by visibility helpers and by selector
 * variables read through arg.Variables. The bus lists read a string bitmap through ByteArray for
 * addresses 0 to 99, and GetFunctionMasterSlaveList builds such a bitmap from slave address
 * variables for a device that is not communication master. The selection lists pair stored values
 * with labels from arg.Dictionary, and some of them filter entries through predicates passed to
 * AddExt.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class ProTracFunctions : PlicsMethods
	{

		/// <summary>
		/// Returns the same three count-rate variable names on every call and reads nothing from
		/// arg. Entries come out in the order they are added.
		/// </summary>
		[DtmFunction("verschieden Pulsraten die im DTM-Diagnosefenster angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public MvItemInfoList DiagnosisWindowCountRateList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			res.Items.Add(new MvItemInfo("CountRatePMT", ""));
			res.Items.Add(new MvItemInfo("DecayCompensationFactor", ""));
			res.Items.Add(new MvItemInfo("StandardizationFactor", ""));
			return res;
		}

		/// <summary>
		/// Two independent blocks, for frequency and for switching use, can both add entries.
		/// ProcessSpeed joins the frequency block only when InpProcessSpeed is 2, and the switching
		/// block only when it is 3, so one call adds it at most once. For example, with only
		/// switching in use and InpProcessSpeed at 3, the result is DigitalInBool, ProcessSpeed.
		/// </summary>
		[DtmFunction("Digitaleingang der im DTM-Diagnosefenster angezeigt wird")]
		[UsedVariables("InpFlow,InpProcessSpeed")]
		[UsedFunctions("InpFlowMeterVisible,InpProcessSpeedVisible,IsDigitalInputSwitchingUsed")]
		public MvItemInfoList DiagnosisWindowDigitalInputList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			if (IsDigitalInputFrequencyUsed(arg))
			{
				res.Items.Add(new MvItemInfo("DigitalIn", ""));
				// The && short-circuits, so InpFlow is only read when the flow input is visible.
				// The same holds for InpProcessSpeed on the next line.
				if (InpFlowMeterVisible(arg) && arg.Variables.GetVariable("InpFlow").ValueInt == 2) res.Items.Add(new MvItemInfo("FlowRate", ""));
				if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 2) res.Items.Add(new MvItemInfo("ProcessSpeed", ""));
			}
			if (IsDigitalInputSwitchingUsed(arg))
			{
				res.Items.Add(new MvItemInfo("DigitalInBool", ""));
				if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 3) res.Items.Add(new MvItemInfo("ProcessSpeed", ""));
			}
			return res;
		}
		
		/// <summary>
		/// AnalogIn is added unconditionally and comes first. The others follow only when their
		/// input is visible.
		/// </summary>
		[DtmFunction("Analogeingang der im DTM-Diagnosefenster angezeigt wird")]
		[UsedVariables("InpProcessSpeed,InpFlow")]
		[UsedFunctions("InpTemperatureVisible,InpProcessSpeedVisible,InpFlowMeterVisible,InpMoistVisible")]
		public MvItemInfoList DiagnosisWindowAnalogInputList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			res.Items.Add(new MvItemInfo("AnalogIn", ""));
			if (InpTemperatureVisible(arg)) res.Items.Add(new MvItemInfo("ProcessTemperature", ""));
			// A selector value of 1 places ProcessSpeed and FlowRate in this analog list. Values 2
			// and 3 place them in the digital list instead.
			if (InpProcessSpeedVisible(arg) && arg.Variables.GetVariable("InpProcessSpeed").ValueInt == 1) res.Items.Add(new MvItemInfo("ProcessSpeed", ""));
			if (InpFlowMeterVisible(arg) && arg.Variables.GetVariable("InpFlow").ValueInt == 1) res.Items.Add(new MvItemInfo("FlowRate", ""));
			if (InpMoistVisible(arg)) res.Items.Add(new MvItemInfo("MoistComp", ""));
			return res;
		}

		/// <summary>
		/// A fixed list of three electronics variable names, independent of device state.
		/// </summary>
		[DtmFunction("Parameter die unter der Lasche 'Elektronik' im DTM-Diagnosefenster angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public MvItemInfoList DiagnosisWindowElectronicList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			res.Items.Add(new MvItemInfo("GaugeTemperature", ""));
			res.Items.Add(new MvItemInfo("PmtVoltageCalibration", ""));
			res.Items.Add(new MvItemInfo("PmtVoltageActual", ""));
			return res;
		}

		/// <summary>
		/// DeltaI always leads the list. Next come the entries for the application selected by
		/// ApplicationTypeSel, then the vapor pair and the adaptive filter pair when those are
		/// visible.
		/// </summary>
		[DtmFunction("Parameter die unter der Lasche 'AdjustResult' im DTM-Diagnosefenster angezeigt werden")]
		[UsedVariables("ApplicationTypeSel")]
		[UsedFunctions("InpVaporCompVisible,DiagnosisDampingFilterAutoVisible")]
		public MvItemInfoList DiagnosisWindowAdjustResultList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			res.Items.Add(new MvItemInfo("DeltaI", ""));
			// Application values not named in the cases add nothing here, so the list can hold
			// only DeltaI plus the optional pairs. For example, pointLevelNAMUR with AdhereVisible
			// false yields DeltaI, PointLevelLowerSwitchingPoint and
			// PointLevelUpperSwitchingPoint.
			switch (arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
			{
				case(int)Applications.densityAbsCoefficient:
					res.Items.Add(new MvItemInfo("AdjDensityAbsCoeff", ""));
					res.Items.Add(new MvItemInfo("NullCountRate", ""));
					res.Items.Add(new MvItemInfo("CorrelationCoeff", ""));
					break;
				case (int)Applications.pointLevel:
				case (int)Applications.pointLevelNAMUR:
					res.Items.Add(new MvItemInfo("PointLevelLowerSwitchingPoint", ""));
					res.Items.Add(new MvItemInfo("PointLevelUpperSwitchingPoint", ""));
					if (AdhereVisible(arg)) res.Items.Add(new MvItemInfo("PointLevelNumSamples", ""));
					break;
				case (int)Applications.densityCalibration:
					res.Items.Add(new MvItemInfo("CorrelationCoeff", ""));
					break;
			}
			// The vapor and filter checks run after the switch regardless of application, so their
			// entries follow any application-specific ones.
			if (InpVaporCompVisible(arg))
			{
				res.Items.Add(new MvItemInfo("VaporCorrectionFactor", ""));
				res.Items.Add(new MvItemInfo("VaporGain", ""));
			}
			if (DiagnosisDampingFilterAutoVisible(arg))
			{
				res.Items.Add(new MvItemInfo("AdaptiveFilterAccuracy", ""));
				res.Items.Add(new MvItemInfo("AdaptiveFilterTime", ""));
			}			
			return res;
		}

		/// <summary>
		/// Lists every bus address from 0 to 99 inclusive whose bit is set in the CyclicCommMaster
		/// bitmap string.
		/// </summary>
		[DtmFunction("Tabelle mit allen Geräten aus der Busteilnehmerliste")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public MvItemInfoList DiagnosisWindowBusSubscriberList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			for (int lfdNr = 0; lfdNr <= 99; lfdNr++)
			{
				ByteArray ciList = new ByteArray(arg.Variables.GetVariable("CyclicCommMaster").ValueStr);
				// Each set bit gives an item whose value is the address as decimal text and whose
				// label is dictionary text "40" followed by ": " and the address. For example,
				// bits 3 and 17 give items "3" and "17", in ascending address order.
				if (ciList.GetBit(lfdNr))
				{
					string labelText = arg.Dictionary.Text("40") + ": " + lfdNr.ToString();
					res.Items.Add(new MvItemInfo(lfdNr.ToString(), labelText));
				}
			}
			return res;
		}

		/// <summary>
		/// Returns dictionary text "DevA_sId_160316_080434" unless the bit at the master address is
		/// set in CyclicCommList, in which case it returns text "5".
		/// </summary>
		[DtmFunction("Vergleicht die Busteilnehmerliste mit der Liste der kommunizierenden Geräte")]
		[UsedVariables("CyclicCommunicationList")]
		[UsedFunctions("")]
		public string ActiveCommDevices(DtmMethodArgument arg, string CyclicCommMasterAddr, string CyclicCommList)
		{
			string res = arg.Dictionary.Text("DevA_sId_160316_080434");
			ByteArray ciList = new ByteArray(CyclicCommList);
			// CyclicCommMasterAddr must be a decimal integer string, because int.Parse throws
			// FormatException on anything else. With "12" and bit 12 set, the result is text "5".
			if (ciList.GetBit(int.Parse(CyclicCommMasterAddr))) res = arg.Dictionary.Text("5");
			return res;
		}

		/// <summary>
		/// Produces the same item format as DiagnosisWindowBusSubscriberList, but the bitmap it
		/// reads depends on whether this device is communication master.
		/// </summary>
		[DtmFunction("Tabelle mit allen Geräten aus der Busteilnehmerliste")]
		[UsedVariables("CyclicCommMaster")]
		[UsedFunctions("")]
		public MvItemInfoList DiagnosisWindowSlaveList(DtmMethodArgument arg)
		{
			MvItemInfoList res = new MvItemInfoList();
			string cycCommList = "";
			// A master reads the stored CyclicCommMaster bitmap. Any other device builds the
			// bitmap from its slave address variables, with AddThis false so that its own
			// MgcAddress is left out.
			if (IsCommunicationMaster(arg)) cycCommList = arg.Variables.GetVariable("CyclicCommMaster").ValueStr;
			else cycCommList = GetFunctionMasterSlaveList(arg, false);
			int maxAdr = 99;
			// Addresses 0 to maxAdr inclusive are tested, giving 100 candidates.
			for (int lfdNr = 0; lfdNr <= maxAdr; lfdNr++)
			{
				ByteArray ciList = new ByteArray(cycCommList);
				if (ciList.GetBit(lfdNr))
				{
					string labelText = arg.Dictionary.Text("40") + ": " + lfdNr.ToString();
					res.Items.Add(new MvItemInfo(lfdNr.ToString(), labelText));
				}
			}
			return res;
		}

		/// <summary>
		/// Collects the bus addresses configured for slave inputs into one bitmap and returns it in
		/// the string form that ByteArray(string) reads back.
		/// </summary>
		[DtmFunction("Adresse der angeschlossenen Slaves ermitteln")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetFunctionMasterSlaveList(DtmMethodArgument arg, bool AddThis)
		{
			// 13 bytes give 104 bits, which is more than the 100 addresses, 0 to 99, that the
			// slave list reads.
			ByteArray res = new ByteArray(new byte[13]);
			// Only these six application types add addresses. Any other application contributes
			// nothing.
			Applications[] adrList = new Applications[] { Applications.xRayAlarm, Applications.vaporCompensation, Applications.summationSlave, Applications.stdSlave, Applications.weighScaleSumSlave, Applications.normCompensation };
			foreach (var app in adrList)
			{
				string listName = GetInputListName(app);
				int anzInputs = GetSlaveInputCount(app, arg.Variables);
				// An application with an empty input-list name is skipped entirely, whatever its
				// input count.
				if (listName != "")
				{
					for (int instIdx = 0; instIdx < anzInputs; instIdx++)
					{
						// Looks up the address variable per instance index. When that lookup
						// fails, the plain variable of the same name is used, and each remaining
						// iteration then sets that same address bit again.
						InstanceVariable adrVar = arg.Variables.GetVariable(listName, "", 0, instIdx);
						if(adrVar == null)
						{
							//if no slave list parameter is found, but only a normal address, it can only be a normal slave with one input
							adrVar = arg.Variables.GetVariable(listName);
						}
						// A missing variable adds no bit. Several inputs sharing one address set a
						// single bit.
						if (adrVar != null) res.SetBit(adrVar.ValueInt, true);
					}
				}
			}
			// With AddThis true, the device's own MgcAddress is added, provided that variable
			// exists.
			if (AddThis)
			{
				InstanceVariable mgcAdr = arg.Variables.GetVariable("MgcAddress");
				if (mgcAdr != null) res.SetBit(mgcAdr.ValueInt, true);
			}
			return res.StringValue;
		}
		
		/// <summary>
		/// Builds a semicolon-terminated list of two-digit enEBType codes. The counts code and
		/// gauge temperature code always come first.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("OptAutostandardize,InpAutostandardizeDig,OptXRay,InpXRayDig,OptTempcomp")]
		[UsedFunctions("")]
		public string GetInputList(InstanceVariables devData)
		{
			// ToString("00") pads to two digits, so a code of 5 becomes "05;". Every code,
			// including the last, is followed by a semicolon.
			string res = ((int)enEBType.ebTypCounts).ToString("00") + ";";
			res = res + ((int)enEBType.ebTypGaugeTemp).ToString("00") + ";";
			// An optional input is listed only when its option value is above zero and its data
			// status is allDataLoaded. Autostandardize and X-ray additionally need their
			// digital-input flag at 1, while temperature compensation needs no flag.
			if (devData.GetVariable("OptAutostandardize").ValueInt > 0 && devData.GetVariable("OptAutostandardize").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && devData.GetVariable("InpAutostandardizeDig").ValueInt == 1)
			{
				res = res + ((int)enEBType.ebTypAutoStd).ToString("00") + ";";
			}
			if (devData.GetVariable("OptXRay").ValueInt > 0 && devData.GetVariable("OptXRay").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded && devData.GetVariable("InpXRayDig").ValueInt == 1)
			{
				res = res + ((int)enEBType.ebTypXray).ToString("00") + ";";
			}
			if (devData.GetVariable("OptTempcomp").ValueInt > 0 && devData.GetVariable("OptTempcomp").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
			{
				res = res + ((int)enEBType.ebTypTC).ToString("00") + ";";
			}
			return res;
		}
		

		/// <summary>
		/// Looks the status number up in the device error code table loaded from arg.Context. It
		/// returns that entry's dictionary label, or an empty string when no entry matches.
		/// </summary>
		[DtmFunction("Diagnosetexte für Gerätestatus")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetStatusText(DtmMethodArgument arg, int statusNo)
		{
			string res = "";
			DeviceErrorCodes deviceErrorCodes = VariableHandling.LoadDeviceErrorCodes(arg.Context);
			DeviceErrorCode deviceErrorCode = deviceErrorCodes.Items.GetItemByErrorCode(statusNo);
			if (deviceErrorCode != null) res = arg.Dictionary.Text(deviceErrorCode.LabelId);
			return res;
		}
		
		/// <summary>
		/// Warning codes 1 to 5 map to dictionary texts "7865" to "7869". Code 0 and any unlisted
		/// code leave the text empty.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetWarningShortDescription(int WarningCode, int WarningNr, TextProvider dictionary)
		{
			string res = "";
			switch (WarningCode)
			{
				case 0:
					res = "";
					break;
				case 1:
					res = dictionary.Text("7865");
					break;
				case 2:
					res = dictionary.Text("7866");
					break;
				case 3:
					res = dictionary.Text("7867");
					break;
				case 4:
					res = dictionary.Text("7868");
					break;
				case 5:
					res = dictionary.Text("7869");
					break;
			}
			// The number suffix is added only when both code and number are non-zero. For example,
			// code 2 with number 14 gives text "7866" + " (" + text "7870" + " 14)". An unlisted
			// non-zero code with a number yields only the suffix.
			if (WarningCode != 0)
			{
				if (WarningNr != 0)
				{
					res = res + " (" + dictionary.Text("7870") + " " + WarningNr.ToString() + ")";
				}
			}
			return res;
		}

		/// <summary>
		/// Builds a status id from a NAMUR letter prefix and a three-digit status number.
		/// </summary>
		[DtmFunction("Status-Nummer mit Kennbuchstaben (P3: nach NAMUR)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetStatusId(DtmMethodArgument arg, int statusNo, int namurStatusNo)
		{
			string res = "";
			// NAMUR numbers 1 to 4 give the letters C, M, S and F. Any other value gives no
			// prefix.
			switch (namurStatusNo)
			{
				case 0:
					res = "";
					break;
				case 1:
					res = "C";
					break;
				case 2:
					res = "M";
					break;
				case 3:
					res = "S";
					break;
				case 4:
					res = "F";
					break;
			}
			// Status 0 returns "OK" and drops any letter. Otherwise the number is zero-padded to
			// at least three digits: NAMUR 4 with status 7 gives "F007", and NAMUR 0 with status
			// 1234 gives "1234".
			if (statusNo == 0) res = "OK"; else res += statusNo.ToString("000");
			return res;
		}

		/// <summary>
		/// Stored values are millisecond counts matching their labels. For example, 60000 is shown
		/// as "1 min" and 21600000 as "6 h".
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList TrendSampleTimeList(DtmMethodArgument arg)
		{
			SelectionList res = new SelectionList();
			res.Items.Add(new SelctionListItem("2000", "2 s"));
			res.Items.Add(new SelctionListItem("5000", "5 s"));
			res.Items.Add(new SelctionListItem("10000", "10 s"));
			res.Items.Add(new SelctionListItem("30000", "30 s"));
			res.Items.Add(new SelctionListItem("60000", "1 min"));
			res.Items.Add(new SelctionListItem("180000", "3 min"));
			res.Items.Add(new SelctionListItem("600000", "10 min"));
			res.Items.Add(new SelctionListItem("3600000", "1 h"));
			res.Items.Add(new SelctionListItem("21600000", "6 h"));
			res.Items.Add(new SelctionListItem("43200000", "12 h"));
			return res;
		}

		/// <summary>
		/// Maps the selected trend trigger value to a unit code. Any selection not listed in the
		/// cases returns 0.
		/// </summary>
		[DtmFunction("Unit Code für Trend-Trigger")]
		[UsedVariables("TrendBaseRecordSettings_TriggeredValue,TempCompUnit")]
		[UsedFunctions("GetProcessValueUnit")]
		public int TrendTriggerUnitCode(DtmMethodArgument arg)
		{
			int res = 0;
			switch (arg.Variables.GetVariable("TrendBaseRecordSettings_TriggeredValue").ValueInt)
			{
				case 0:
					res = 240;
					break;
				case 1:
					// Selection 1 takes the unit from GetProcessValueUnit. Selection 10 reads
					// TempCompUnit and stays 0 if that variable does not exist.
					res = GetProcessValueUnit(arg);
					break;
				case 5:
					res = 39;
					break;
				case 9:
					res = 58;
					break;
				case 10:
					InstanceVariable ivTCunit = arg.Variables.GetVariable("TempCompUnit");
					if (ivTCunit != null) res = ivTCunit.ValueInt;
					break;
			}
			return res;
		}

		/// <summary>
		/// Offers values "1" and "2" with dictionary labels "1543" and "devA_sId_339".
		/// </summary>
		[DtmFunction("Liste für die Filterauswahl")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList DampingFilterList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1543")));
			selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_339")));
			return selList;
		}


		/// <summary>
		/// Offers values "0" and "1" for the automatic damping type.
		/// </summary>
		[DtmFunction("Bei Automatischer Dämpfung zus. Liste Typ anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList DampingFilterAutoTypeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("DevA_sId_160226_153105")));
			selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devC_vdsID_130304_153752")));
			return selList;
		}


		/// <summary>
		/// Values 39 and 40 are each added twice with different labels. AddExt ties each copy to a
		/// predicate evaluated with arg, and the list returned is the result of FilterVisibleItems,
		/// so the label shown for a value depends on which predicate holds.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsApplicationStdSlaveOrPointLevel,IsApplicationNotStdSlaveOrPointLevel")]
		[DDExportableList()]
		public override SelectionList StromausgangKennlinie(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.AddExt(new SelctionListItem(39, arg.Dictionary.Text("devA_sId_438")), IsApplicationStdSlaveOrPointLevel, arg);
			selList.Items.AddExt(new SelctionListItem(39, arg.Dictionary.Text("7059")), IsApplicationNotStdSlaveOrPointLevel, arg);
			selList.Items.AddExt(new SelctionListItem(40, arg.Dictionary.Text("devA_sId_439")), IsApplicationStdSlaveOrPointLevel, arg);
			selList.Items.AddExt(new SelctionListItem(40, arg.Dictionary.Text("3570")), IsApplicationNotStdSlaveOrPointLevel, arg);
			return selList.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList TypeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("7804")));
			selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("7805")));
			return selList;
		}

		/// <summary>
		/// Uses the same two labels as DampingFilterList but with values 0 and 1 and in the
		/// opposite order. Label "devA_sId_339" is value 2 there and 0 here, so stored values do
		/// not carry over between the two lists.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList DataCollectModeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("devA_sId_339")));
			selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("1543")));
			return selList;
		}

		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList WeighCalibrationModeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("devA_sId_724")));
			selList.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("devA_sId_723")));
			return selList;
		}

		/// <summary>
		/// Ident number choices, with value "0" added last after 241.
		/// </summary>
		[DtmFunction("Auswahl Profibus Ident Number")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.ProfibusType)]
		public SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devB_sId_494")));
			selList.Items.Add(new SelctionListItem("127", arg.Dictionary.Text("devB_sId_499")));
			selList.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("devB_sId_495")));
			selList.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("devB_sId_496")));
			selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_639")));
			return selList;
		}

		[DtmFunction("Liste der FB-Linearisierung")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList ProfibusLinTypeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3003")));
			selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("devA_sId_48")));
			return selList;
		}

		[DtmFunction("Liste für Low-Cutoff Mode")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		public SelectionList LowCutoffModeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("devA_sId_519")));
			selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("devA_sId_518")));
			return selList;
		}

		/// <summary>
		/// Each target mode is one power of two from 1 to 128, one bit per mode name.
		/// </summary>
		[DtmFunction("Auswahl Target Mode (FF)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.FoundationFieldbusType)]
		public SelectionList ModeBlkList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("1", "OOS"));
			selList.Items.Add(new SelctionListItem("2", "IMan"));
			selList.Items.Add(new SelctionListItem("4", "LO"));
			selList.Items.Add(new SelctionListItem("8", "Man"));
			selList.Items.Add(new SelctionListItem("16", "Auto"));
			selList.Items.Add(new SelctionListItem("32", "Cas"));
			selList.Items.Add(new SelctionListItem("64", "RCas"));
			selList.Items.Add(new SelctionListItem("128", "ROut"));
			return selList;
		}

		/// <summary>
		/// Consecutive values 0 to 3 with literal labels, which are not looked up in the
		/// dictionary.
		/// </summary>
		[DtmFunction("Auswahl L Type (FF)")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.FoundationFieldbusType)]
		public override SelectionList LTypeList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.Items.Add(new SelctionListItem("0", "Uninitialized"));
			selList.Items.Add(new SelctionListItem("1", "Direct"));
			selList.Items.Add(new SelctionListItem("2", "Indirect"));
			selList.Items.Add(new SelctionListItem("3", "Indirect sq root"));
			return selList;
		}

		/// <summary>
		/// With BitEnum set, the ten values 1 to 512 are distinct powers of two, so a stored number
		/// can hold several channels at once. For example, 5 combines the entries for 1 and 4.
		/// </summary>
		[DtmFunction("Auswahl PA Channel Available-Used Liste")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList()]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.ProfibusPaType)]
		public SelectionList ChannelBitList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			selList.BitEnum = true;
			selList.Size = "2";
			selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7688")));
			selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_110921_152600")));
			selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7689")));
			selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("2914")));
			selList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("devA_sId_54")));
			selList.Items.Add(new SelctionListItem("32", arg.Dictionary.Text("devA_sId_808")));
			selList.Items.Add(new SelctionListItem("64", arg.Dictionary.Text("devA_sId_732")));
			selList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("devB_sId_205")));
			selList.Items.Add(new SelctionListItem("256", arg.Dictionary.Text("devA_sId_452")));
			selList.Items.Add(new SelctionListItem("512", arg.Dictionary.Text("devA_sId_110927_090726")));
			return selList;
		}

		/// <summary>
		/// The bus type decoded from the SubDeviceType string chooses between a fixed numbered list
		/// and a filtered one.
		/// </summary>
		[DtmFunction("Liste für Channel")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("GetChannelName,Ch01Used,Ch02Used,Ch03Used,Ch04Used,Ch05Used,Ch06Used,Ch07Used,Ch08Used,Ch09Used,Ch010Used")]
		[DDExportableList()]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.ProfibusPaType)]
		public override SelectionList ChannelList(DtmMethodArgument arg)
		{
			SelectionList selList = new SelectionList();
			ZalvarenSubDeviceId vid = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			if (vid.BusType == ZalvarenSubDeviceId.BusTypes.ff)
			{
				// The FF branch uses the same labels, in the same order, as ChannelBitList, but
				// with consecutive values 0 to 10 instead of bits. Label "7689" is 3 here and 4
				// there.
				selList.Items.Add(new SelctionListItem("0", "Uninitialized"));
				selList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7688")));
				selList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("devA_sId_110921_152600")));
				selList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("7689")));
				selList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2914")));
				selList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("devA_sId_54")));
				selList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("devA_sId_808")));
				selList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("devA_sId_732")));
				selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("devB_sId_205")));
				selList.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("devA_sId_452")));
				selList.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("devA_sId_110927_090726")));
			}
			else
			{
				// The other branch names each channel through GetChannelName and ties it to that
				// channel's usage predicate, so unused channels can be dropped.
				selList.Items.AddExt(new SelctionListItem(1, GetChannelName("1", arg.Dictionary)), Ch01Used, arg);
				selList.Items.AddExt(new SelctionListItem(2, GetChannelName("2", arg.Dictionary)), Ch02Used, arg);
				selList.Items.AddExt(new SelctionListItem(3, GetChannelName("3", arg.Dictionary)), Ch03Used, arg);
				selList.Items.AddExt(new SelctionListItem(4, GetChannelName("4", arg.Dictionary)), Ch04Used, arg);
				selList.Items.AddExt(new SelctionListItem(5, GetChannelName("5", arg.Dictionary)), Ch05Used, arg);
				selList.Items.AddExt(new SelctionListItem(6, GetChannelName("6", arg.Dictionary)), Ch06Used, arg);
				selList.Items.AddExt(new SelctionListItem(7, GetChannelName("7", arg.Dictionary)), Ch07Used, arg);
				selList.Items.AddExt(new SelctionListItem(8, GetChannelName("8", arg.Dictionary)), Ch08Used, arg);
				selList.Items.AddExt(new SelctionListItem(9, GetChannelName("9", arg.Dictionary)), Ch09Used, arg);
				selList.Items.AddExt(new SelctionListItem(10, GetChannelName("10", arg.Dictionary)), Ch10Used, arg);
			}
			// Both branches pass through FilterVisibleItems, but only the non-FF items carry
			// predicates from AddExt.
			return selList.FilterVisibleItems(arg.GenerateMaxEnumList);
		}


	}
}
