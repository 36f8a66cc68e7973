using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Communication;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// User-updatable functions.
	/// </summary>
	public partial class PlicsMethods : DtmMethodsBase
	{
		/// <summary>
		/// Generates a UI label ID for the PrimaryValue parameter.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>Label ID.</returns>
		[DtmFunction("")]
		[UsedVariables("ApplicationType,LinearisationTypeSel")]
		[UsedFunctions("")]
		public string GetDIFLabelIdPrimaryValue(DtmMethodArgument arg)
		{
			// Without barDif the default label is returned; for barDif the label depends on the
			// application type and the linearisation selection.
			String labelId = "authorA_sId_128";


			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes pMT = subDeviceId.MeasType;

			switch (pMT)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
				{
					//Einfluss der Anwendung auf das PrimaryValueLabel durch:
					//Anwendung Messeinrichtung ==2
					if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
					{
						// Linearisation values other than 128, 0, 9, 3 and 10 leave the default
						// label, and so do bus types not listed in the inner switches.
						switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
						{
							case 128:
							case 0:
							case 9:
								switch (subDeviceId.BusType)
								{
									case ZalvarenSubDeviceId.BusTypes.hart4L:
									case ZalvarenSubDeviceId.BusTypes.hart2L1:
									case ZalvarenSubDeviceId.BusTypes.hart2L2:
										labelId = "11";
										break;
									case ZalvarenSubDeviceId.BusTypes.pb:
									case ZalvarenSubDeviceId.BusTypes.ff:
										labelId = "authorA_sId_128";
										break;
								}
								break;
							case 3:
							case 10:
								switch (subDeviceId.BusType)
								{
									case ZalvarenSubDeviceId.BusTypes.hart4L:
									case ZalvarenSubDeviceId.BusTypes.hart2L1:
									case ZalvarenSubDeviceId.BusTypes.hart2L2:
										labelId = "authorA_sId_52";
										break;
									case ZalvarenSubDeviceId.BusTypes.pb:
									case ZalvarenSubDeviceId.BusTypes.ff:
										labelId = "authorA_sId_114";
										break;
								}
								break;
						}
					}
					else
					{
						labelId = "authorA_sId_128";
					}
					break;
				}
			}
			return labelId;


		}

		/// <summary>
		/// Generates a UI label ID for the first secondary value parameter.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>Label ID.</returns>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetDIFLabelIdSecValue2(DtmMethodArgument arg)
		{
			String labelId = "3678";

			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes pMT = subDeviceId.MeasType;

			switch (pMT)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
				{
					labelId = "authorA_sId_130";
					break;
				}
			}
			return labelId;
		}

		/// <summary>
		/// Generates a UI label ID for the second secondary value parameter.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>Label ID.</returns>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string GetDIFLabelIdSecValue1(DtmMethodArgument arg)
		{
			String labelId = "3679";
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes pMT = subDeviceId.MeasType;

			switch (pMT)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
				{
					labelId = "authorA_sId_129";
					break;
				}
			}
			return labelId;
		}

		/// <summary>
		/// Returns the device sensor value label including unit.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>Sensor value unit Label ID.</returns>
		[DtmFunction("")]
		[UsedVariables("DeviceUnit")]
		[UsedFunctions("LevelValueVisible")]
		public string SensorValueLabelId(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = subDeviceId.BusType;
			ZalvarenSubDeviceId.MeasuringTypes pMT = subDeviceId.MeasType;

			string LabelId = "2003";

			switch (pMT)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.cap:
				{
					// Capacitive devices get their own label only for unit 153; every other unit
					// uses the generic label.
					if (arg.Variables.GetVariable("DeviceUnit").ValueInt == 153)
						LabelId = "176";
					else
						LabelId = "2003";
					break;
				}
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				{
					// For pressure types the generic label is used when the level value is
					// visible; otherwise each pressure type has its own label.
					if (LevelValueVisible(arg.Variables))
						LabelId = "2003";
					else
						LabelId = "10144";
					break;
				}
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
				{
					if (LevelValueVisible(arg.Variables))
						LabelId = "2003";
					else
						LabelId = "10139";
					break;
				}
			}

			return LabelId;
		}

		/// <summary>
		/// Returns the 'DynValLabel' for the given arg and the given value ID.
		/// </summary>
		/// <param name="arg">Method arguments holding the devData and the Context.</param>
		/// <param name="sDynValueId">Dynamic label.</param>
		/// <returns>'DynValLabel'</returns>
		[DtmFunction("Label der dynamischen Parameter")]
		[UsedVariables("")]
		[UsedFunctions("MeasValueList")]
		public override string DynValLabel(DtmMethodArgument arg, string sDynValueId)
		{
			string DynValLabel = "";
			try
			{
				// Any exception while building the value list is swallowed, and an unknown
				// sDynValueId is handled the same way: an empty label is returned.
				MvItemInfoList result = MeasValueList(arg);
				MvItemInfo v = result.Items.GetItemByName(sDynValueId);
				if (v != null)
					DynValLabel = v.Label;
			}
			catch
			{
			}
			return DynValLabel;
		}

		/// <summary>
		/// Flexible Schnittstelle
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>'MessstellePaLabel'</returns>
		[DtmFunction("Label für die Seite Messstelle Füllstand")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceFlex")]
		public string MessstellePaLabel(DtmMethodArgument arg)
		{
			string LabelOut = arg.Dictionary.Text("3803");

			// Flexible interface devices replace the default label from entry 3803 with a label of
			// their own.
			if (IsInterfaceFlex(arg) == true)
				LabelOut = arg.Dictionary.Text("authorA_sId_824");
			return LabelOut;
		}

		/// <summary>
		/// Return the voltage offset depending on hardware.
		/// 0x02 and above => 1,02
		/// 0x01 => 0,6666666666666666
		/// </summary>
		/// <returns></returns>
		[DtmFunction("Spannungs-Offset für die Echokurve")]
		[UsedVariables("ProcessorHw")]
		[UsedFunctions("")]
		public override string FlexVoltageOffset(DtmMethodArgument arg)
		{
			// 1.02 is the default for a missing variable, for 0 and for 0x02 and above; only a
			// value of 1 gives 2/3.
			string strOutputValue = "1.02";

			if (arg.Variables.GetVariable("ProcessorHw") != null)
			{
				if (arg.Variables.GetVariable("ProcessorHw").ValueInt != 0)
				{
					// (2d / 3d).ToString() uses the current culture, so the decimal separator can
					// differ from the "." in "1.02".
					strOutputValue = (arg.Variables.GetVariable("ProcessorHw").ValueInt >= 0x02 ? "1.02" : (2d / 3d).ToString());
				}
			}
			return strOutputValue;
		}

		#region Format

		/// <summary>
		/// sets the formating for the given zalvarenDefinedUnits.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="mehX">The unit index.</param>
		/// <param name="dzpStandard">Default number of decimal places.</param>
		/// <returns>Format information.</returns>
		[DtmFunction("Formatierung für die angegebene Einheit")]
		[UsedVariables("SubDeviceType,MeasRangeMax")]
		[UsedFunctions("")]
		public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpStandard)
		{
			ZalvarenSubDeviceId MeasType = new ZalvarenSubDeviceId(arg.Variables.Variables["SubDeviceType"].ValueStr);
			ZalvarenSubDeviceId.MeasuringTypes MeasT = MeasType.MeasType;
			int FormatInfoOut = 0;

			switch (MeasT)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
				{
					// The decimal places depend on the measuring range in unit 7, and any
					// dzpStandard passed in is replaced for pressure types. Ranges of at least 1
					// give 3, at least 0.1 give 5, below 0.1 give 6.
					dzpStandard = 3;
					if (arg.Variables.Variables["MeasRangeMax"].ValueDbl >= 1)
						dzpStandard = 3;
					else if (arg.Variables.Variables["MeasRangeMax"].ValueDbl >= 0.1)
						dzpStandard = 5;
					else if (arg.Variables.Variables["MeasRangeMax"].ValueDbl < 0.1)
						dzpStandard = 6;
					// Each unit shifts the base count by its size relative to the range unit.
					// Example: range 0.5 gives 5 places, so mbar (237) shows 6 and kPa (11) shows
					// 0.
					switch (mehX)
					{
						//mg
						case 8:	
							// Results may go negative, for example 3 - 5 for kPa; the clamp at the
							// end raises these to 0.
							FormatInfoOut = dzpStandard - 3;
							break;
						//bar
						case 7:
							FormatInfoOut = dzpStandard;
							break;
						// at
						case 6:
							FormatInfoOut = dzpStandard;
							break;
						// kPa
						case 11:
							FormatInfoOut = dzpStandard - 5;
							break;
						// kg/cm2
						case 12:
							FormatInfoOut = dzpStandard - 2;
							break;
						//mbar
						case 237:
							FormatInfoOut = dzpStandard + 1;
							break;
						// cbar
						case 1:
							FormatInfoOut = dzpStandard - 3;
							break;
						// hPa
						case 3:
							FormatInfoOut = dzpStandard - 1;
							break;
						// dbar
						case 4:
							FormatInfoOut = dzpStandard - 4;
							break;
						//MPa
						case 2:
							FormatInfoOut = dzpStandard - 1;
							break;
						// MPa
						case 5:
							FormatInfoOut = dzpStandard - 3;
							break;
						// Pa
						case 9:
							FormatInfoOut = dzpStandard - 3;
							break;
						// torr
						case 10:
							FormatInfoOut = dzpStandard;
							break;
						// 3 = in WC
						case 49:
							FormatInfoOut = dzpStandard - 4;
							break;
						// 2 = mm WC
						case 48:
							FormatInfoOut = dzpStandard - 3;
							break;
						// 0 = ft WC
						case 45:
							FormatInfoOut = dzpStandard - 1;
							break;
						// 1 = mm HG
						case 47:
							FormatInfoOut = dzpStandard - 3;
							break;
						//2 = in HG
						case 44:
							FormatInfoOut = dzpStandard - 1;
							break;
						//57 = % (range for hart mod 02). 0 digits fix
						case 57:
							FormatInfoOut = 2;
							break;
						//39 = °C or 40 = °F (range for Melt-Pump). 3 digits fix
						case 39:
							FormatInfoOut = 3;
							break;
						default:
							FormatInfoOut = -1;
							break;
					}
					break;
				}
				case ZalvarenSubDeviceId.MeasuringTypes.cap:
				{
					// A dzpStandard of 0 means no default was given, so 2 is used; for this reason
					// a caller cannot ask for 0 places here.
					int hDZP = 2;
					if (dzpStandard != 0) hDZP = dzpStandard;

					switch (mehX)
					{
						case 153:
							FormatInfoOut = hDZP;
							break;
						case 45:
							FormatInfoOut = hDZP + 1;
							break;
						case 44:
							FormatInfoOut = hDZP + 1;
							break;
						//57 = % (range for hart mod 02). 0 digits fix
						case 57:
							FormatInfoOut = 2;
							break;
						//39 = °C or 40 = °F (range for Melt-Pump). 3 digits fix
						case 39:
							FormatInfoOut = 3;
							break;
						default:
							FormatInfoOut = -1;
							break;
					}
					break;
				}
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
				{
					// Same rule as the capacitive case, with 3 as the fallback when dzpStandard is
					// 0.
					int hDZP = 3;
					if (dzpStandard != 0) hDZP = dzpStandard;

					// 3 = in WC
					switch (mehX)
					{
						case 49:
							FormatInfoOut = hDZP - 3;
							break;
						// 2 = mm WC
						case 48:
							FormatInfoOut = hDZP - 2;
							break;
						// 0 = ft WC
						case 45:
							FormatInfoOut = hDZP;
							break;
						// 1 = mm HG
						case 47:
							FormatInfoOut = hDZP - 1;
							break;
						case 44:
							FormatInfoOut = hDZP;
							break;
						//57 = % (range for hart mod 02). 0 digits fix
						case 57:
							FormatInfoOut = 2;
							break;
						//39 = °C or 40 = °F (range for Melt-Pump). 3 digits fix
						case 39:
							FormatInfoOut = 3;
							break;
						default:
							FormatInfoOut = -1;
							break;
					}
					break;
				}
				default:
					break;
			}

			// -1 marks a unit not listed for the measuring type, and a measuring type not handled
			// leaves 0. Only the -1 case falls back to the shared table for units 32, 33, 35 and
			// 39.
			if (FormatInfoOut == -1)
			{
				// hart units
				switch (mehX)
				{
					case 32:
					case 33:
					case 35:
						FormatInfoOut = 1;
						break;
					case 39:
						FormatInfoOut = 3;
						break;
				}
			}

			// Any negative result, including an unmatched -1, becomes 0 places, so the return
			// value is never negative.
			if (FormatInfoOut < 0)
				FormatInfoOut = 0;

			return FormatInfoOut;
		}

		/// <summary>
		/// sets the formating for the Scaling-Value.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="dzpStandard">Not used.</param>
		/// <returns>Format information.</returns>
		[DtmFunction("Formatierung für die angegebene Einheit")]
		[UsedVariables("PaSkalFormat,ScalingFormat")]
		[UsedFunctions("")]
		public override int FormatInfoScaling(DtmMethodArgument arg, int dzpStandard)
		{
			int FormatInfoOut = 4;

			try
			{

				// The Profibus variant keeps its scaling format in PaSkalFormat, all other bus
				// types in ScalingFormat. If the variable is missing or reading it throws, the
				// default of 4 places is returned.
				switch (new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).BusType)
				{
					case ZalvarenSubDeviceId.BusTypes.pb:
						FormatInfoOut = arg.Variables.GetVariable("PaSkalFormat").ValueInt;
						break;
					default:
						FormatInfoOut = arg.Variables.GetVariable("ScalingFormat").ValueInt;
						break;
				}
			}
			catch { }

			return FormatInfoOut;

		}

		/// <summary>
		/// Wrapper for calling FormatInfoFlowScaling with dzpStandard = 0.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>Format information.</returns>
		[DtmFunction("Formatierung für die angegebene Einheit")]
		[UsedVariables("")]
		[UsedFunctions("FormatInfoFlowScaling")]
		public int FormatInfoFlowScaling(DtmMethodArgument arg)
		{
			return FormatInfoFlowScaling(arg, 0);
		}

		/// <summary>
		/// sets the formating for the Flow-Scaling-Value.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="dzpStandard">Not used.</param>
		/// <returns>Format information.</returns>
		[DtmFunction("")]
		[UsedVariables("FlowScalingFormat")]
		[UsedFunctions("")]
		public int FormatInfoFlowScaling(DtmMethodArgument arg, int dzpStandard)
		{
			try
			{
				// A missing FlowScalingFormat variable throws here; the catch turns that into the
				// default of 4 places.
				return arg.Variables.GetVariable("FlowScalingFormat").ValueInt;
			}
			catch
			{
				return 4;
			}
		}

		#endregion

		#region Funktionen um Werte für die Trend-Settings umzurechnen bzw. Anzahl der DZP für Trendanzeige zu bestimmen

		/// <summary>
		/// Changes between TrendShowVal and TrendVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Start Condition in m umrechnen")]
		[UsedVariables("TrendStartConditionThreshold,TrendStartConditionThresholdShow")]
		[UsedFunctions("TrendShowValToTrendVal")]
		public void PostEditTrendStartConditionThresholdShow(DtmMethodArgument arg)
		{
			TrendShowValToTrendVal(arg, "TrendStartConditionThresholdShow", "TrendStartConditionThreshold");
		}

		/// <summary>
		/// Changes between TrendVal and TrendShowVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Start Condition in Trend-Einheit umrechnen")]
		[UsedVariables("TrendStartConditionThreshold,TrendStartConditionThresholdShow")]
		[UsedFunctions("TrendValToTrendShowVal")]
		public void PostReadTrendStartConditionThreshold(DtmMethodArgument arg)
		{
			TrendValToTrendShowVal(arg, "TrendStartConditionThreshold", "TrendStartConditionThresholdShow");
		}

		/// <summary>
		/// Changes between TrendShowVal and TrendVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Stop Condition in m umrechnen")]
		[UsedVariables("TrendStopConditionThreshold,TrendStopConditionThresholdShow")]
		[UsedFunctions("TrendShowValToTrendVal")]
		public void PostEditTrendStopConditionThresholdShow(DtmMethodArgument arg)
		{
			TrendShowValToTrendVal(arg, "TrendStopConditionThresholdShow", "TrendStopConditionThreshold");
		}

		/// <summary>
		/// Changes between TrendVal and TrendShowVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Stop Condition in Trend-Einheit umrechnen")]
		[UsedVariables("TrendStopConditionThreshold,TrendStopConditionThresholdShow")]
		[UsedFunctions("TrendValToTrendShowVal")]
		public void PostReadTrendStopConditionThreshold(DtmMethodArgument arg)
		{
			TrendValToTrendShowVal(arg, "TrendStopConditionThreshold", "TrendStopConditionThresholdShow");
		}

		/// <summary>
		/// Ändert den Geräte-Code/Bluetooth-Zugangscode gleich mit wenn die PIN ausgelesen wird.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Nach dem Upload der PIN auch den Geräte-Code/Bluetooth-Zugangscode anpassen ")]
		[UsedVariables("Pin")]
		[UsedFunctions("")]
		public void PostReadChangePin(DtmMethodArgument arg)
		{
			// The PIN read from the device is stored under the serial number as both the Bluetooth
			// PIN and the default user PIN, so later connections use the current code.
			KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
			ks.WriteBluetoothPin(arg.Context.OnlineInfo.SerialNumber, arg.Variables.GetVariable("Pin").ValueStr);
			ks.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, arg.Variables.GetVariable("Pin").ValueStr);
		}

		/// <summary>
		/// Changes between TrendShowVal and TrendVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Difference in m umrechnen")]
		[UsedVariables("TrendTriggerDifference,TrendTriggerDifferenceShow")]
		[UsedFunctions("TrendShowValToTrendVal")]
		public void PostEditTrendTriggerDifferenceShow(DtmMethodArgument arg)
		{
			TrendShowValToTrendVal(arg, "TrendTriggerDifferenceShow", "TrendTriggerDifference");
		}

		/// <summary>
		/// Changes between TrendVal and TrendShowVal regarding to localization.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		[DtmFunction("Trend Difference in Trend-Einheit umrechnen")]
		[UsedVariables("TrendTriggerDifference,TrendTriggerDifferenceShow")]
		[UsedFunctions("TrendValToTrendShowVal")]
		public void PostReadTrendTriggerDifference(DtmMethodArgument arg)
		{
			TrendValToTrendShowVal(arg, "TrendTriggerDifference", "TrendTriggerDifferenceShow");
		}

		/// <summary>
		/// Calculates the number of decimal places for TrendValue from given arg.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <returns>number of decimal places for TrendValue</returns>
		[DtmFunction("Nachkommastellen für den GeräteTrend")]
		[UsedVariables("TrendMeasValNr,TrendMeasValSelect,TrendValueSel,TrendValueUnit")]
		[UsedFunctions("TrendValueFormat")]
		public override int TrendValueFormat(DtmMethodArgument arg)
		{
			int TrendValueNr = arg.Variables.GetVariable("TrendMeasValNr").ValueInt;
			int TrendMeasValSelect = arg.Variables.GetVariable("TrendMeasValSelect").ValueInt;
			int TrendValueSel = arg.Variables.GetVariable("TrendValueSel").ValueInt;
			int TrendValueUnit = arg.Variables.GetVariable("TrendValueUnit").ValueInt;

			return TrendValueFormat(arg, TrendValueNr, TrendMeasValSelect, TrendValueSel, TrendValueUnit);
		}

		/// <summary>
		/// Calculates the number of decimal places for TrendValue from given parameter.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="TrendValueNr">Trend Value nr dependend on TrendMeasValSelect. 0 ... n.</param>
		/// <param name="TrendMeasValSelect">Trend device "0=>PV, 1=>SV 2 Meas Value 2, 3=>SV 1 Meas Value 3 for 4-20mA (1mA)', 4=>TV 2 Meas Value 4 , 5=> QV Meas Value 5, 6 =>SV2 Meas Value 6, 7=>Si,  10000=>SV Level [pro 09]/Volume [pro 10], 10001=> TV Level [pro 09]/Volume [pro 10]" 0...3 or 252 (error case). Note that values > 3 are only supported by devices later than PLICSxG07F01.</param>
		/// <param name="TrendValueSel">Trend Value Selection</param>
		/// <param name="TrendValueUnit">Value unit.</param>
		/// <returns>number of decimal places for TrendValue</returns>
		[DtmFunction("Nachkommastellen für den GeräteTrend")]
		[UsedVariables("")]
		[UsedFunctions("FormatInfo,FormatInfoFlowScaling,FormatInfoScaling")]
		public int TrendValueFormat(DtmMethodArgument arg, int TrendValueNr, int TrendMeasValSelect, int TrendValueSel, int TrendValueUnit)
		{
			// The trend unit decides the places by default. Selection 17 on differential pressure
			// uses the flow scaling format, and selection 3 uses the scaling format for every
			// measuring type, replacing the value from the unit.
			int TrendValueFormat = FormatInfo(arg, TrendValueUnit);
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			if (TrendValueSel == 17)
			{
				switch (subDeviceId.MeasType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						TrendValueFormat = FormatInfoFlowScaling(arg);
						break;
				}
			}

			// This check follows the one for 17 and is separate from it; the two selections cannot
			// both hold, so the order has no effect.
			if (TrendValueSel == 3)	
			{
				TrendValueFormat = FormatInfoScaling(arg);
			}

			return TrendValueFormat;
		}

		/// <summary>
		/// Converts the trend show value to trend value.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="sTrendShowVal">Name of the variable holding the trend showing value.</param>
		/// <param name="sTrendVal">Name of the variable holding the trend value.</param>
		[DtmFunction("")]
		[UsedVariables("TrendValueUnit,TrendMeasValNr,TrendMeasValSelect,TrendValueSel,Density,DensityUnitSel")]
		[UsedFunctions("TrendValueFormat,GetDeviceTrendModeSelectionForParameter,UnitConversionTable.IsSameClass,UnitConversionTable.IsPressureUnit,UnitConversionTable.ConvertUnit")]
		protected void TrendShowValToTrendVal(DtmMethodArgument arg, string sTrendShowVal, string sTrendVal)
		{
			InstanceVariable instanceTrendVal = arg.Variables.GetVariable(sTrendVal);
			InstanceVariable instanceTrendShowVal = arg.Variables.GetVariable(sTrendShowVal);
			InstanceVariable instanceTrendValueUnit = arg.Variables.GetVariable("TrendValueUnit");

			double TrendShowVal = instanceTrendShowVal.ValueDbl;

			int TrendValueUnit = instanceTrendValueUnit.ValueInt;
			int DecimalPlaces = TrendValueFormat(arg);
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			// selection decides the conversion: 0 converts between the trend unit and the device
			// base units, 17 is the flow path for differential pressure. Any other selection
			// copies the value unconverted.
			int selection = GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt, arg.Variables.GetVariable("TrendMeasValSelect").ValueInt,
				arg.Variables.GetVariable("TrendValueSel").ValueInt, arg.Context);

			if (selection == 0)
			{
				switch (subDeviceId.MeasType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barRel:
					case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					{
						// A unit in the same class as 45 is a height; converting it to unit 7
						// needs the density, which is first brought into unit 96. Without a valid
						// density the level and pressure units cannot be related.
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 45))
						{
							double pD = arg.Variables.GetVariable("Density").ValueDbl;
							if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
								pD = UnitConversionTable.ConvertUnit(pD, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 7, pD);
						}

						// The three checks are independent ifs, not else-ifs, so a unit that
						// matched more than one class would be converted twice; each unit is
						// expected to fall into one class.
						if (UnitConversionTable.IsPressureUnit(TrendValueUnit))
						{
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 7);
						}

						if (UnitConversionTable.IsSameClass(TrendValueUnit, 73))
						{
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 73);
						}
						break;
					}
					default:
					{
						// Measuring types other than the pressure ones convert only height units,
						// with unit 45 as the device base; other units pass through as entered.
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 45))
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 45);
						break;
					}
				}
			}

			if (selection == 17)
			{
				switch (subDeviceId.MeasType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					{
						// Flow values use unit 73 or, failing that, unit 28 as base; the check on
						// 73 wins if both matched.
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 73))
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 73);
						else if (UnitConversionTable.IsSameClass(TrendValueUnit, 28))
							TrendShowVal = UnitConversionTable.ConvertUnit(TrendShowVal, TrendValueUnit, 28);
						break;
					}
				}
			}

			// Only the device-side variable gets the converted value; ToString() uses the current
			// culture, so ChangeVariable has to parse it back in that same culture.
			ChangeVariable(sTrendVal, TrendShowVal.ToString(), arg, arg.ParameterList);
			// The show variable is reformatted from its own stored double, not from the converted
			// value, so the entered number is kept and only rounded to DecimalPlaces. Example: 2
			// places turns 1.5 into "1.50".
			instanceTrendShowVal.ValueStr = instanceTrendShowVal.ValueDbl.ToString("0." + new string('0', DecimalPlaces));

			// Both variables are marked validModified so the edited threshold is written on the next
			// download.
			instanceTrendVal.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			instanceTrendShowVal.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
		}

		/// <summary>
		/// Converts the trend value to trend show value.
		/// </summary>
		/// <param name="arg">Method arguments.</param>
		/// <param name="sTrendVal">Name of the variable holding the trend value.</param>
		/// <param name="sTrendShowVal">Name of the variable holding the trend showing value.</param>
		[DtmFunction("")]
		[UsedVariables("TrendValueUnit,TrendMeasValNr,TrendMeasValSelect,TrendValueSel,Density,DensityUnitSel,FlowUnitSel")]
		[UsedFunctions("TrendValueFormat,GetDeviceTrendModeSelectionForParameter,UnitConversionTable.IsSameClass,UnitConversionTable.IsPressureUnit,UnitConversionTable.ConvertUnit")]
		protected void TrendValToTrendShowVal(DtmMethodArgument arg, string sTrendVal, string sTrendShowVal)
		{

			InstanceVariable instanceTrendVal = arg.Variables.GetVariable(sTrendVal);
			InstanceVariable instanceTrendShowVal = arg.Variables.GetVariable(sTrendShowVal);
			InstanceVariable instanceTrendValueUnit = arg.Variables.GetVariable("TrendValueUnit");
			
			// Unlike the edit direction, the read direction returns quietly when a variable is
			// missing, because it also runs during parameter initialization for devices that may
			// lack these trend variables.
			if (instanceTrendVal == null || instanceTrendShowVal == null || instanceTrendValueUnit == null)
				return;

			double TrendVal = instanceTrendVal.ValueDbl;

			int TrendValueUnit = instanceTrendValueUnit.ValueInt;
			int DecimalPlaces = TrendValueFormat(arg);
			ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			int selection = GetDeviceTrendModeSelectionForParameter(arg.Variables.GetVariable("TrendMeasValNr").ValueInt, arg.Variables.GetVariable("TrendMeasValSelect").ValueInt,
				arg.Variables.GetVariable("TrendValueSel").ValueInt, arg.Context);

			if (selection == 0)
			{
				switch (subDeviceId.MeasType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barRel:
					case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					{
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 45))
						{
							double pD = arg.Variables.GetVariable("Density").ValueDbl;
							if (arg.Variables.GetVariable("DensityUnitSel").ValueInt != 96)
								pD = UnitConversionTable.ConvertUnit(pD, arg.Variables.GetVariable("DensityUnitSel").ValueInt, 96);
							// Inverse of the edit direction: the device value is in unit 7 and
							// becomes the display unit, using the same density brought into unit
							// 96.
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 7, TrendValueUnit, pD);
						}

						if (UnitConversionTable.IsPressureUnit(TrendValueUnit))
						{
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 7, TrendValueUnit);
						}

						if (UnitConversionTable.IsSameClass(TrendValueUnit, 73))
						{
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 73, TrendValueUnit);
						}
						break;
					}
					default:
					{
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 45))
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 45, TrendValueUnit);
						break;
					}
				}
			}

			if (selection == 17)
			{
				switch (subDeviceId.MeasType)
				{
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					{
						InstanceVariable flowInstanceValueUnit = arg.Variables.GetVariable("FlowUnitSel");
                        // For the flow path the display unit comes from FlowUnitSel, not
                        // TrendValueUnit, while the edit direction still uses TrendValueUnit; both
                        // must name the same unit for a round trip to return the entered value.
                        TrendValueUnit = flowInstanceValueUnit.ValueInt;
						if (UnitConversionTable.IsSameClass(TrendValueUnit, 73))
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 73, TrendValueUnit);
						else if (UnitConversionTable.IsSameClass(TrendValueUnit, 28))
							TrendVal = UnitConversionTable.ConvertUnit(TrendVal, 28, TrendValueUnit);
						break;
					}
				}
			}
			// The display string is built from the converted device value, with the decimal places
			// from TrendValueFormat. Example: 3 places gives the pattern "0.000", so 0.12345
			// becomes "0.123".
			instanceTrendShowVal.ValueStr = TrendVal.ToString("0." + new string('0', DecimalPlaces));
            instanceTrendShowVal.Status = instanceTrendVal.Status;
            instanceTrendShowVal.Modified = instanceTrendVal.Modified;
		}
		#endregion
		/// <summary>
		/// Returns the text for the reset question.
		/// </summary>
		/// <param name="resetInfo">The 'ResetInfo' DDL element as XML.</param>
		/// <param name="devData">The instance data.</param>
		/// <param name="dictionary">The text/ dictionary provider.</param>
		/// <param name="context">DTM context.</param>
		/// <returns>The confirmation text.</returns>
		[DtmFunction("Text für Sicherheitsabfrage vor Reset")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
		public override string ResetQuestionText(String resetInfo, InstanceVariables devData,
			TextProvider dictionary, DtmContext context)
		{
			XmlDocument xd = new XmlDocument();
			xd.LoadXml(resetInfo);
		    // int.Parse throws if the id attribute is missing or not a number, and LoadXml throws
		    // on malformed XML; neither is caught here.
		    int id = int.Parse(xd.DocumentElement.GetAttribute("id"));
			string question = "";
            ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);

            switch(subDeviceId.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                {
                    // Ids not listed, and measuring types not listed, return an empty string, so
                    // callers must handle an empty question.
                    switch (id)
                    {
                        case   1 : question = dictionary.Text("3390"); break; // Sensor
                        case   5 : question = dictionary.Text("3407"); break; // Calibration and scaling
                        case  13 : question = dictionary.Text("3408"); break; // Whole device
                        case  19 : question = dictionary.Text("authorB_sId_45"); break; // Logbook
                        case  20 : question = dictionary.Text("authorB_sId_44"); break; // Monitoring
						case  500 : question = dictionary.Text("authorA_sId_115"); break; // Consistency
						default: break;
                    }
					break;
				}
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        switch (id)
                        {
                            case 1: question = dictionary.Text("3434"); break; // ResetLevelSensor
                            case 3: question = dictionary.Text("3378"); break; // ResetBasicMeasurement
                            case 5: question = dictionary.Text("3407"); break; // ResetAdjustedLevelStart
                            case 7: question = dictionary.Text("3435"); break; // ResetInterfaceSensor
                            case 13: question = dictionary.Text("3408"); break; // ResetDevice
							case 500: question = dictionary.Text("authorA_sId_115"); break; // Consistency
							default: break;
                        }
					break;
				}
			}
			
			return question;
		}

		/// <summary>
		/// Performs device type dependent parameter initializations after the parameter list was read from the XML file.
		/// </summary>
		/// <param name="context">DTM context.</param>
		/// <param name="devData">Instance data to initialize.</param>
		/// <param name="parList">Parameter list.</param>
		[DtmFunction("Parameteranpassung (für neue Parameter)")]
		[UsedVariables("TrendTriggerDifferenceShow,TrendStartConditionThresholdShow,TrendStopConditionThresholdShow")]
		[UsedFunctions("PostReadTrendTriggerDifference,PostReadTrendStartConditionThreshold,PostReadTrendStopConditionThreshold")]
		public override void ParameterInitCustomization(DtmContext context, InstanceVariables devData, Parameters parList)
		{
			// Only variables whose status is allDataLoaded are recomputed, so show values the user
			// edited but has not yet written are not overwritten by stale device values.
			DtmMethodArgument arg = new DtmMethodArgument(devData, context, null);
			if (devData.GetVariable("TrendTriggerDifferenceShow") != null)
				if (devData.GetVariable("TrendTriggerDifferenceShow").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					PostReadTrendTriggerDifference(arg);
			if (devData.GetVariable("TrendStartConditionThresholdShow") != null)
				if (devData.GetVariable("TrendStartConditionThresholdShow").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					PostReadTrendStartConditionThreshold(arg);
			if (devData.GetVariable("TrendStopConditionThresholdShow") != null)
				if (devData.GetVariable("TrendStopConditionThresholdShow").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					PostReadTrendStopConditionThreshold(arg);
		}

		/// <summary>
		/// Copies the dynamic data from the xml values list (node xeDynamicValues) to the instance data.
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <param name="xeDynamicValues">The dynamic values list node (&lt;DynamicValues&gt;).</param>
		[UsedVariables("")]
		[UsedFunctions("")]
		public override void CopyDynamicValuesToInstanceData(DtmMethodArgument arg, XmlElement xeDynamicValues)
		{
			// Only variables that exist both in the instance data and in the parameter list, and
			// whose parameter has the Dynamic property, are copied; all other entries are skipped.
			foreach (XmlElement xeValue in xeDynamicValues.ChildNodes)
			{
				string name = xeValue.GetAttribute("name");
				InstanceVariable instanceVariable = arg.Variables.GetVariable(name);
				if (instanceVariable != null)
				{
					Parameter parameter = arg.ParameterList.Items.GetItemByName(name);
					if (parameter != null)
					{
						//if dynamic property is set, copy the data
						if ((bool)parameter.GetPropertyValue("Dynamic", false))
						{
							instanceVariable.ValueStr = xeValue.GetAttribute("valueStr");
							// Status "3" marks a pending write; every other value, including a
							// missing attribute, is taken as read from the device.
							switch (xeValue.GetAttribute("status"))
							{
								case "3":
									instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
									break;
								default:
									instanceVariable.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Calculates the content of "PlicsMethods.ZalvarenStateValueFunction".
		/// </summary>
		/// <param name="arg">Method-Argument with the DTM context.</param>
		/// <returns>Device state as string.</returns>
		[DtmFunction("Anzeige des Gerätestatus für Seite Diagnose")]
		[UsedVariables("DeviceState,NamurState")]
		[UsedFunctions("GetStatusId,GetStatusText")]
		public override string ZalvarenStateValueFunction(DtmMethodArgument arg)
		{
			int deviceState = arg.Variables.GetVariable("DeviceState").ValueInt;
			// A state of 0 or an empty status text shows the bare id; otherwise the text is
			// appended in parentheses.
			string id = GetStatusId(arg, deviceState, (int)NamurStatus.good);
			string text = GetStatusText(arg, deviceState);

			if (deviceState == 0 || text == "")
				return id;
			return id + " (" + text + ")";
		}

		/// <summary>
		/// Gets the status of the profibus 1 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Status of the profibus 1 output.</returns>
		[DtmFunction("Status für Profibus-Ausgang 1 ermitteln")]
		[UsedVariables("PaOutState")]
		[UsedFunctions("GetFbOutState")]
		public virtual string PaFb1OutStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutState(arg, "PaOutState");
		}

		/// <summary>
		/// Gets the sub-state of the Profibus 1 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Sub-state of the profibus 1 output.</returns>
		[DtmFunction("SubStatus für Profibus-Ausgang 1 ermitteln")]
		[UsedVariables("PaOutState")]
		[UsedFunctions("GetFbOutSubState")]
		public virtual string PaFb1OutSubStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutSubState(arg, "PaOutState");
		}

		/// <summary>
		/// Gets the status of the profibus 2 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Status of the profibus 2 output.</returns>
		[DtmFunction("Status für Profibus-Ausgang 2 ermitteln")]
		[UsedVariables("PaOutState2")]
		[UsedFunctions("GetFbOutState")]
		public virtual string PaFb2OutStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutState(arg, "PaOutState2");
		}

		/// <summary>
		/// Gets the sub-state of the Profibus 2 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Sub-state of the profibus 2 output.</returns>
		[DtmFunction("SubStatus für Profibus-Ausgang 2 ermitteln")]
		[UsedVariables("PaOutState2")]
		[UsedFunctions("GetFbOutSubState")]
		public virtual string PaFb2OutSubStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutSubState(arg, "PaOutState2");
		}
		
		/// <summary>
		/// Gets the status of the FF_1 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Status of the FF_1 output.</returns>
		[DtmFunction("Status für FF-Ausgang 1 ermitteln")]
		[UsedVariables("FfOut1State")]
		[UsedFunctions("GetFbOutState")]
		public string FfFb1OutStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutState(arg, "FfOut1State");
		}

		/// <summary>
		/// Gets the sub-state of the FF_1 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Sub-state of the FF_1 output.</returns>
		[DtmFunction("SubStatus für FF-Ausgang 1 ermitteln")]
		[UsedVariables("FfOut1State")]
		[UsedFunctions("GetFbOutSubState")]
		public string FfFb1OutSubStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutSubState(arg, "FfOut1State");
		}

		/// <summary>
		/// Gets the status of the FF_2 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Status of the FF_2 output.</returns>
		[DtmFunction("Status für FF-Ausgang 2 ermitteln")]
		[UsedVariables("FfOut2State")]
		[UsedFunctions("GetFbOutState")]
		public string FfFb2OutStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutState(arg, "FfOut2State");
		}

		/// <summary>
		/// Gets the sub-state of the FF_2 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Sub-state of the FF_2 output.</returns>
		[DtmFunction("SubStatus für FF-Ausgang 2 ermitteln")]
		[UsedVariables("FfOut2State")]
		[UsedFunctions("GetFbOutSubState")]
		public string FfFb2OutSubStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutSubState(arg, "FfOut2State");
		}

		/// <summary>
		/// Gets the status of the FF_3 output
		/// </summary>
		/// <param name="arg">Method argument.</param>
		/// <returns>Status of the FF_3 output.</returns>
		[DtmFunction("Status für FF-Ausgang 3 ermitteln")]
		[UsedVariables("FfOut3State")]
		[UsedFunctions("GetFbOutState")]
		public string FfFb3OutStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutState(arg, "FfOut3State");
		}
	}
}
