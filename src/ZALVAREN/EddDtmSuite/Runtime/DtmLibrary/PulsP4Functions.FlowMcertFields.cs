/*
 * Supplies functions that the device configuration screens call by name, through a
 * DtmMethodArgument. They cover labels and visibility flags for open-channel flow parameters,
 * header texts for the setup and proof assistants, checks for the linearisation mode, HART
 * visibility and fixed capability flags. The flow functions all follow one path: read the open
 * channel type and the physical-value unit code, map the unit through a UnitList built from the
 * context's unit table selection, fetch that channel's parameter list from McertDefinitions and
 * search it by name. The post-edit scaling handlers act only in assistant mode and convert stored
 * low and high scale values from the old unit to the new one. Several checks build on others, for
 * example IsHartBurstmodeAvailable on HartActiveVisible and HartActiveVisible on HartVisible, so
 * changing a base check changes everything that depends on it.
 */
using System;
using System.Runtime.InteropServices;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	///     P4 function Class to define methods that are specific to the Puls 64xx and Puls 66xx
	///     devices
	/// </summary>
	public partial class PulsP4Functions : P3FmcwFunctions
	{

		/// <summary>
		/// Returns the dictionary text of the CrestWidth entry followed by its short sign in
		/// parentheses. If the list for the current channel type has no such entry, it returns an
		/// empty string, so the caller gets a blank label rather than an exception.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertCrestWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertCrestWidthLabel(DtmMethodArgument arg)
		{
			// This numeric channel type code decides which named entries McertDefinitions puts in
			// the list.
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			// The unit table comes from the device type data. The raw code stored in
			// DeviceUnits_PhysicalValueUnit must be mapped through this table before
			// McertDefinitions receives it.
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			// The list is fetched again on every call from the current channel type and mapped
			// unit, so the label follows both variables without any cached state.
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				// The name comparison is exact and case-sensitive, and the first matching entry
				// wins.
				if (parameters[i].Name == "CrestWidth")
				{
					// Example: a dictionary text "Crest width" with short sign "b" yields "Crest
					// width (b)". A null or empty short sign would still leave the parentheses and
					// the leading space.
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}
		/// <summary>
		/// Same lookup as FlowMcertCrestWidthLabel, but it matches the entry named HumpHeight and
		/// returns an empty string when the current channel type has none.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertHumpHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertHumpHeightLabel(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "HumpHeight")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}
		/// <summary>
		/// Same lookup as FlowMcertCrestWidthLabel for the entry named NotchAngle; empty string
		/// when it is absent.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertNotchAngle ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertNotchAngleLabel(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "NotchAngle")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}
		/// <summary>
		/// Same lookup as FlowMcertCrestWidthLabel for the entry named Slope; empty string when it
		/// is absent.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertSlope ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertSlopeLabel(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "Slope")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}
		/// <summary>
		/// Same lookup as FlowMcertCrestWidthLabel for the entry named ThroatLength; empty string
		/// when it is absent.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertThroatLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertThroatLengthLabel(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ThroatLength")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}
		/// <summary>
		/// Same lookup as FlowMcertCrestWidthLabel for the entry named ThroatWidth; empty string
		/// when it is absent.
		/// </summary>
		[DtmFunction("Label-Id für Parameter FlowMcertThroatWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertThroatWidthLabel(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ThroatWidth")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}

		/// <summary>
		/// Passes the open channel type straight to McertDefinitions.GetHeaderTextId. Which header
		/// id each type gets is decided there; this method adds no mapping of its own.
		/// </summary>
		[DtmFunction("Je nach Linearisierungstyp die HeaderInfoId anpassen")]
		[UsedVariables("LinAssist_Flow_OpenChannelType")]
		[UsedFunctions("McertDefinitions.GetHeaderTextId")]
		public string LinAssistFlowMcertHeaderInfoId(DtmMethodArgument arg)
		{
			var openChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			return McertDefinitions.GetHeaderTextId(openChannelType);
		}
		/// <summary>
		/// Picks one of three dictionary texts by SetupAssist_FunctionTestMode. Modes 1 and 2 each
		/// have their own text, and every other value, including 0 and negative values, falls
		/// through to the third.
		/// </summary>
		[DtmFunction("Je nach Funktionsprüfung (Prüfung mit oder ohne Medium) die HeaderId anpassen")]
		[UsedVariables("SetupAssist_FunctionTestMode")]
		[UsedFunctions("")]
		public string SetupAssistFunctionTestHeader(DtmMethodArgument arg)
		{
			// The variable is read once per comparison, so a mode of 2 costs two lookups before
			// its text is returned.
			if (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 1)
				return arg.Dictionary.Text("DammR_sId_210826_134523");
			else if (arg.Variables.GetVariable("SetupAssist_FunctionTestMode").ValueInt == 2)
				return arg.Dictionary.Text("DammR_sId_210831_080644");
			else
				return arg.Dictionary.Text("DammR_sId_210922_162027");
		}

		/// <summary>
		/// Only ProofAssist_Mode 2 selects the first text; any other value, including 0 or an
		/// unexpected code, shows the second.
		/// </summary>
		[DtmFunction("Je nach Wiederholungsprüfung Header anzeigen")]
		[UsedVariables("ProofAssist_Mode")]
		[UsedFunctions("")]
		public string ProofAssistModeHeader(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 2)
				return arg.Dictionary.Text("DammR_sId_210923_115200");
			else
				return arg.Dictionary.Text("DammR_sId_210923_134654");
		}

		/// <summary>
		/// Returns true for LinAssist_Flow_OpenChannelTypeGroup values 1 and 2 and false for 3 to
		/// 5.
		/// </summary>
		[DtmFunction("Vorauswahl der bekannten Behältermaße")]
		[UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		public bool LinAssistFlowOpenChannelTypeEnabled(DtmMethodArgument arg)
		{
			// Because the flag starts as false and the switch has no default, any group value
			// outside 1 to 5 also returns false, the same as groups 3 to 5.
			var flag = false;
			{
				SelectionList openChannelTypeGroupSelectionList = new SelectionList();
			}

			var value = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt;
			switch (value)
			{
				case 1:
				case 2:
					flag = true;
					break;
				case 3:
				case 4:
				case 5:
					flag = false;
					break;
			}
			return flag;
		}

		/// <summary>
		/// Runs after the scaling unit is edited. In assistant mode it converts the two scaling
		/// limits from the previous unit to the newly chosen one and writes them back, so the
		/// limits are expressed in the new unit. Outside assistant mode it changes nothing.
		/// </summary>
		[DtmFunction("Bei ändern der Einheit Skalierungswerte anpassen")]
		[UsedVariables("Level_Scaling_ScalingUnit,Level_Scaling_MinScaledValue,Level_Scaling_MaxScaledValue,PA_FB1_OutScale_LoScale,PA_FB1_OutScale_HiScale,PA_FB1_OutScale_UnitCode")]
		[UsedFunctions("")]
		public void PostEditScalingUnit(DtmMethodArgument arg)
		{
			if (arg.AssistantMode)
			{
				// PostEditOldValue holds the unit code from before the edit as text. Int32.Parse
				// throws if that text is not an integer, and then no value is converted.
				var oldValueInt = Int32.Parse(arg.PostEditOldValue);

				// PA devices keep their output scale in the function block 1 variables, and all
				// other devices keep it in the Level_Scaling variables. Each call converts only
				// one pair.
				if (IsPa(arg))
				{
					var newValue = arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt;
					// Equal codes mean the edit kept the same unit, so returning here leaves both
					// stored values untouched.
					if (oldValueInt == newValue)
						return;

					var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

					var paramVariable = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale");
					var oldParamValue = arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueDbl;
					// ConvertUnit takes the value, the source unit and the target unit in that
					// order. Swapping the two unit arguments would apply the inverse conversion.
					paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));

					// The high limit uses the same unit pair as the low limit, so both end up in
					// the same unit.
					paramVariable = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale");
					oldParamValue = arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueDbl;
					paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));
				}
				else
				{
					// Same steps as the PA branch, applied to Level_Scaling_ScalingUnit and the
					// minimum and maximum scaled values.
					var newValue = arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt;
					if (oldValueInt == newValue)
						return;

					var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

					var paramVariable = arg.Variables.GetVariable("Level_Scaling_MinScaledValue");
					var oldParamValue = arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl;
					paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));

					paramVariable = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue");
					oldParamValue = arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl;
					paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));
				}
			}
		}



		/// <summary>
		/// Entry point for function block 1. The three wrappers differ only in the block number
		/// they pass to PostEditScalingPaFbUnit.
		/// </summary>
		[DtmFunction("Bei ändern der Einheit Skalierungswerte für Fb1 anpassen anpassen")]
		[UsedVariables("")]
		[UsedFunctions("PostEditScalingPaFbUnit")]
		public void PostEditScalingPaFb1Unit(DtmMethodArgument arg)
		{
			PostEditScalingPaFbUnit(arg, 1);
		}

		/// <summary>
		/// Forwards to PostEditScalingPaFbUnit with block number 2.
		/// </summary>
		[DtmFunction("Bei ändern der Einheit Skalierungswerte für Fb1 anpassen anpassen")]
		[UsedVariables("")]
		[UsedFunctions("PostEditScalingPaFbUnit")]
		public void PostEditScalingPaFb2Unit(DtmMethodArgument arg)
		{
			PostEditScalingPaFbUnit(arg, 2);
		}

		/// <summary>
		/// Forwards to PostEditScalingPaFbUnit with block number 3.
		/// </summary>
		[DtmFunction("Bei ändern der Einheit Skalierungswerte für Fb1 anpassen anpassen")]
		[UsedVariables("")]
		[UsedFunctions("PostEditScalingPaFbUnit")]
		public void PostEditScalingPaFb3Unit(DtmMethodArgument arg)
		{
			PostEditScalingPaFbUnit(arg, 3);
		}

		/// <summary>
		/// Shared handler that builds its variable names from fbNo. For example, fbNo 2 gives
		/// PA_FB2_OutScale_UnitCode, PA_FB2_OutScale_LoScale and PA_FB2_OutScale_HiScale. In
		/// assistant mode it then converts the low and high scale from the old unit code to the new
		/// one.
		/// </summary>
		[DtmFunction("Bei ändern der Einheit Skalierungswerte anpassen")]
		[UsedVariables("PA_FB1_OutScale_UnitCode,PA_FB2_OutScale_UnitCode,PA_FB3_OutScale_UnitCode,PA_FB1_OutScale_LoScale, PA_FB2_OutScale_LoScale,PA_FB3_OutScale_LoScale,PA_FB1_OutScale_HiScale, PA_FB2_OutScale_HiScale,PA_FB3_OutScale_HiScale")]
		[UsedFunctions("")]
		public void PostEditScalingPaFbUnit(DtmMethodArgument arg, int fbNo)
		{
			if (arg.AssistantMode)
			{
				var oldValueInt = Int32.Parse(arg.PostEditOldValue);
				// UsedVariables lists these names only for blocks 1 to 3, which matches the three
				// wrappers above.
				var newValue = arg.Variables.GetVariable(String.Format("PA_FB{0}_OutScale_UnitCode", fbNo)).ValueInt;
				// Equal codes mean the edit kept the unit, so both scale values stay as they are.
				if (oldValueInt == newValue)
					return;

				var unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

				var paramVariable = arg.Variables.GetVariable(String.Format("PA_FB{0}_OutScale_LoScale", fbNo));
				var oldParamValue = arg.Variables.GetVariable(String.Format("PA_FB{0}_OutScale_LoScale", fbNo)).ValueDbl;
				// Each value is read before it is overwritten, and the low and high values are
				// converted independently with the same unit pair.
				paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));

				paramVariable = arg.Variables.GetVariable(String.Format("PA_FB{0}_OutScale_HiScale", fbNo));
				oldParamValue = arg.Variables.GetVariable(String.Format("PA_FB{0}_OutScale_HiScale", fbNo)).ValueDbl;
				paramVariable.SetOfflineValue(unitList.ConvertUnit(oldParamValue, oldValueInt, newValue));
			}
		}

		/// <summary>
		/// Exact string comparison of SubDeviceType with "18260"; no numeric parsing takes place.
		/// </summary>
		[DtmFunction("Puls 6X Profinet series (Generation 4)")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
		public bool IsPuls4xProfinet(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("SubDeviceType").ValueStr == "18260";
		}
		/// <summary>
		/// Exact string comparison of SubDeviceType with "19260".
		/// </summary>
		[DtmFunction("Puls 6X EthernetIP series (Generation 4)")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
		public bool IsPuls4xEthernetIP(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("SubDeviceType").ValueStr == "19260";
		}
		/// <summary>
		/// True when SubDeviceType matches either value tested by IsPuls4xProfinet or
		/// IsPuls4xEthernetIP. Because of the short-circuit, the second check runs only when the
		/// first fails.
		/// </summary>
		[DtmFunction("Puls 6X Profinet series (Generation 4)")]
		[UsedVariables("")]
		[UsedFunctions("IsPuls4xProfinet")]
		public bool IsNetworkCodeVisible(DtmMethodArgument arg)
		{
			return this.IsPuls4xProfinet(arg) || this.IsPuls4xEthernetIP(arg);
		}
		/// <summary>
		/// LinAssist_LinSelection is one integer shared by all the following checks: 0 here, 1
		/// IsLinAssistBearingTable, 2 IsLinAssistGaugingLitres, 3 IsLinAssistImport, and 4 both
		/// IsLinAssistFlow and IsLinAssistQhTable.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Berechnungsassistent ausgewählt")]
		[UsedVariables("LinAssist_LinSelection")]
		[UsedFunctions("")]
		public override bool IsLinAssistCalculation(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 0;
		}
		/// <summary>
		/// True only when LinAssist_LinSelection is 4.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Durchfluss ausgewählt")]
		[UsedVariables("")]
		[UsedFunctions("LinAssist_LinSelection")]
		public bool IsLinAssistFlow(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4;
		}
		/// <summary>
		/// True only when LinAssist_LinSelection is 3.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Tabelle importieren ausgewählt")]
		[UsedVariables("")]
		[UsedFunctions("LinAssist_LinSelection")]
		public override bool IsLinAssistImport(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 3;
		}
		/// <summary>
		/// True only when LinAssist_LinSelection is 2.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Auslitern ausgewählt")]
		[UsedVariables("")]
		[UsedFunctions("LinAssist_LinSelection")]
		public override bool IsLinAssistGaugingLitres(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 2;
		}
		/// <summary>
		/// True only when LinAssist_LinSelection is 1.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Peiltabelle ausgewählt")]
		[UsedVariables("")]
		[UsedFunctions("LinAssist_LinSelection")]
		public bool IsLinAssistBearingTable(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 1;
		}
		/// <summary>
		/// True only when LinAssist_LinSelection is 4.
		/// </summary>
		[DtmFunction("Linearisierungsassistent Durchflussmessung mit Q/h-Tabelle")]
		[UsedVariables("")]
		[UsedFunctions("LinAssist_LinSelection")]
		public bool IsLinAssistQhTable(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4;
		}


		/// <summary>
		/// Returns true when the parameter list for the current channel type and mapped unit
		/// contains an entry named ApproachWidth. It uses the same lookup as the label functions,
		/// so a parameter's label and its visibility depend on the same two variables.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertApproachWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertApproachWidthVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ApproachWidth")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search as FlowMcertApproachWidthVisible for the entry named CrestHeight.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertCrestHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestHeightVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestHeight")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search as FlowMcertApproachWidthVisible for the entry named CrestLength.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertCrestLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestLengthVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestLength")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for CrestWidth; it is true exactly when FlowMcertCrestWidthLabel
		/// returns a non-empty label.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertCrestWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestWidthVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestWidth")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for HumpHeight; it pairs with FlowMcertHumpHeightLabel.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertHumpHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertHumpHeightVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "HumpHeight")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for NotchAngle; it pairs with FlowMcertNotchAngleLabel.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertNotchAngle ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertNotchAngleVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "NotchAngle")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for Slope; it pairs with FlowMcertSlopeLabel.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertSlope ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertSlopeVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "Slope")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for ThroatLength; it pairs with FlowMcertThroatLengthLabel.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertThroatLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertThroatLengthVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ThroatLength")
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Same list search for ThroatWidth; it pairs with FlowMcertThroatWidthLabel.
		/// </summary>
		[DtmFunction("Sichtbarkeit für FlowMcertThroatWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertThroatWidthVisible(DtmMethodArgument arg)
		{
			var channelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			var unit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			var unitId = unit.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			var parameters = McertDefinitions.GetParameterList(channelType, unitId);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ThroatWidth")
				{
					return true;
				}
			}
			return false;
		}

		[DtmFunction("Nur bei HART u. PA anzeigen, bei FF wird stattdessen FF_RB_DeviceID_Text angezeigt wird")]
		[UsedVariables("")]
		[UsedFunctions("IsPa,IsHart")]
		public bool DeviceTypeIdVisible(DtmMethodArgument arg)
		{
			// True when P3Functions.IsApl accepts the context's DeviceTypeId or when IsHart
			// returns true. IsHart runs only if the first test fails.
			var flag = P3Functions.IsApl(arg.Context.DeviceTypeId) || IsHart(arg);
			return flag;
		}

		#region hart
		/// <summary>
		/// The argument is not read, so no variable or connection state can hide the Bluetooth
		/// entries.
		/// </summary>
		[DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool BluetoothVisible(DtmMethodArgument arg)
		{
			// bei Gen4 Geräten immer anzeigen
			return true;
		}

		[DtmFunction("Button 'HART aktivieren' sichtbar?")]
		[UsedVariables("BusTypeId")]
		[UsedFunctions("ExpertOptionHartVisible, IsOnline")]
		public bool HartActivateVisible(DtmMethodArgument arg)
		{
			// All three conditions must hold: a HART bus type decoded from the device type id, an
			// online connection and BusTypeId 0. Because of the && order, the variable is read
			// only after the first two checks pass.
			return
				this.ExpertOptionHartVisible(arg)
				&& this.IsOnline(arg)
				&& arg.Variables.GetVariable("BusTypeId").ValueInt == 0;
		}

		[DtmFunction("Button 'HART deaktivieren' sichtbar?")]
		[UsedVariables("BusTypeId")]
		[UsedFunctions("ExpertOptionHartVisible, IsOnline")]
		public bool HartDeactivateVisible(DtmMethodArgument arg)
		{
			// Mirrors HartActivateVisible but requires BusTypeId 1, so for a given BusTypeId at
			// most one of the two buttons is visible.
			return
				this.ExpertOptionHartVisible(arg)
				&& this.IsOnline(arg)
				&& arg.Variables.GetVariable("BusTypeId").ValueInt == 1;
		}

		[DtmFunction("HART-Einträge in Experteneinstellung sichtbar")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ExpertOptionHartVisible(DtmMethodArgument arg)
		{
			// Decodes the context's DeviceTypeId with ZalvarenSubDeviceId and returns true only
			// for the bus types hart2L1, hart2L2 and hart4L. Every other bus type gives false.
			var ZalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			if (ZalvarenDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L1 || ZalvarenDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart2L2 || ZalvarenDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.hart4L)
				return true;
			else
				return false;
		}

		[DtmFunction("Gerät mit HART")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool HartVisible(DtmMethodArgument arg)
		{
			// Unlike ExpertOptionHartVisible, this compares the whole DeviceTypeId string with
			// "11260" instead of testing its decoded bus type.
			return arg.Context.DeviceTypeId == "11260";
		}

		[DtmFunction("Seite u. Messwerte bei HART-Gerät nur mit eingeschaltetem HART anzeigen")]
		[UsedVariables("BusTypeId")]
		[UsedFunctions("HartVisible")]
		public bool HartActiveVisible(DtmMethodArgument arg)
		{
			// Needs the HartVisible device check and BusTypeId 1, the same value that makes
			// HartDeactivateVisible show its button.
			return HartVisible(arg) && arg.Variables.GetVariable("BusTypeId").ValueInt == 1;
		}
		#endregion

		[DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool ConnectionStateAvailable()
		{
			// Fixed answer that takes no argument, so it cannot vary between device instances.
			return true;
		}

		[DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool SerialnumberAsciiAvailable()
		{
			// Fixed answer that takes no argument, just like ConnectionStateAvailable.
			return true;
		}

		[DtmFunction("Prüft ob Security-Änderungsspeicher verfügbar ist")]
		[UsedVariables("SecurityApproval_IsSecurityApproval")]
		[UsedFunctions("")]
		public override bool CheckSecurityChangeEventsSupported(DtmMethodArgument arg)
		{
			// The result follows Context.DeviceUnLocked directly, so it changes with the unlock
			// state rather than with any variable value.
			return arg.Context.DeviceUnLocked;
		}

		[DtmFunction("Simulation bei der Funktionsprüfung starten")]
		[UsedVariables("SetupAssist_SimulationActive")]
		[UsedFunctions("")]
		public bool SetupAssistChainSimulationStartVisible(DtmMethodArgument arg)
		{
			// The start control is offered while SetupAssist_SimulationActive is 0, and
			// SetupAssistChainSimulationStopVisible offers stop while it is 1. Any other value
			// hides both.
			return arg.Variables.GetVariable("SetupAssist_SimulationActive").ValueInt == 0;
		}

		[DtmFunction("Auswahl zum Anfahren des nächsten Füllstands ")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public bool SetupAssistSwitchPointSelectionVisible(DtmMethodArgument arg)
		{
			// Shown while SetupAssist_ContinueTestActive is 0.
			// SetupAssistRangeSelectionListVisible uses the same test, so the two selections
			// appear and disappear together.
			return arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0;
		}

		[DtmFunction("Auswahl zum Anfahren des nächsten Füllstands ")]
		[UsedVariables("SetupAssist_ContinueTestActive")]
		[UsedFunctions("")]
		public bool SetupAssistRangeSelectionListVisible(DtmMethodArgument arg)
		{
			// Same condition as SetupAssistSwitchPointSelectionVisible, on the same variable.
			return arg.Variables.GetVariable("SetupAssist_ContinueTestActive").ValueInt == 0;
		}

        [DtmFunction("Auswahl zum Anfahren des nächsten Füllstands ")]
        [UsedVariables("ProofAssist_ContinueTestActive")]
        [UsedFunctions("")]
        public bool ProofAssistSilRangeSelectionListVisible(DtmMethodArgument arg)
        {
            // Same rule, applied to the proof assistant's own ProofAssist_ContinueTestActive
            // variable, so the two assistants do not affect each other.
            return arg.Variables.GetVariable("ProofAssist_ContinueTestActive").ValueInt == 0;
        }

		[DtmFunction("Simulation bei der Funktionsprüfung stoppen")]
		[UsedVariables("SetupAssist_SimulationActive")]
		[UsedFunctions("")]
		public bool SetupAssistChainSimulationStopVisible(DtmMethodArgument arg)
		{
			// Counterpart of SetupAssistChainSimulationStartVisible: visible only while
			// SetupAssist_SimulationActive is exactly 1.
			return arg.Variables.GetVariable("SetupAssist_SimulationActive").ValueInt == 1;
		}

		[DtmFunction("Simulation bei der Wiederholungsprüfung stoppen")]
		[UsedVariables("ProofAssist_SimulationActive")]
		[UsedFunctions("")]
		public bool ProofAssistCurrentSimulationStopVisible(DtmMethodArgument arg)
		{
			// Visible while ProofAssist_SimulationActive is 1; the proof assistant's simulation
			// state is kept apart from the setup assistant's.
			return arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 1;
		}

        [DtmFunction("Unterstützt das Auslesen mehrer gleichzeitig anstehender Fehler")]
        [UsedVariables("")]
        [UsedFunctions("FirmwareVersion12Supported")]
        public override bool IsDeviceZalvarenStatesSupported(DtmMethodArgument arg)
        {
            // Delegates to FirmwareVersion12Supported. ApplicationPipesSupported uses the same
            // check, so both features turn on under the same firmware condition.
            return FirmwareVersion12Supported(arg);
        }

        [DtmFunction("Unterstützt die Eintragung eines erfolgreichen Gerätetests im Ereignisspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTestResultSupported(DtmMethodArgument arg)
        {
            // Always true; the argument is not read.
            return true;
        }

        [DtmFunction("Unterstützt die Ausgabe aller anstehenden Fehler")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsSupportedAllDeviceStates(DtmMethodArgument arg)
        {
            // Always true; the argument is not read.
            return true;
        }

		[DtmFunction("gibt an ob der HART Burstmode unterstützt wird")]
		[UsedVariables("HartBurst_ModeState")]
		[UsedFunctions("HartActiveVisible")]
		public override bool IsHartBurstmodeAvailable(DtmMethodArgument arg)
		{
			// Requires HartActiveVisible, meaning a HART device with BusTypeId 1, and a non-zero
			// HartBurst_ModeState. Any non-zero state counts, not just 1.
			return HartActiveVisible(arg) && arg.Variables.GetVariable("HartBurst_ModeState").ValueInt != 0;
		}
		
		[DtmFunction("Unterstützt die Anwendungen Standrohr u. Bypass")]
        [UsedVariables("")]
        [UsedFunctions("FirmwareVersion12Supported")]
        public bool ApplicationPipesSupported(DtmMethodArgument arg)
        {
            // Same firmware condition as IsDeviceZalvarenStatesSupported.
            return FirmwareVersion12Supported(arg);
        }
	}
}
