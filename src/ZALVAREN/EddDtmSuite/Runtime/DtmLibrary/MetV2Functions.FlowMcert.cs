/*
 * Supplies the named functions that the device editor calls through their DtmFunctionAttribute
 * entries to steer the linearisation assistant's open-channel flow pages and some function-block
 * pages: page flow, field visibility, labels, notes and default values. Each function reads the
 * current values from arg.Variables, either globally or for an "FB" or "EB" block chosen by
 * arg.BlockNo. It then returns a bool or string, or writes new values back. The Mcert label and
 * visibility functions share one path: the open-channel type and the unit name for the block's
 * FbUnitSel go into McertDefinitions.GetParameterList, and the returned array is searched by
 * parameter Name. PreEditLinAssistFlowLinType writes LinAssist_Flow_OpenChannelType, the same
 * variable that the page-flow, label and visibility functions read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// DtmLibary is the container of self defined functions.
	/// It has to inherit from IDeviceFunction, to provide the neccessary interface.
	/// </summary>
	public partial class MetV2Functions : MetScanPrMethods
	{
		#region Generic methods for MET2

		/// <summary>
		/// Decides the next page from the open-channel type alone, not from the group. It returns
		/// true only for types 3, 5, 6 and 8. These are the values PreEditLinAssistFlowLinType
		/// leaves unchanged for group 1, and 6 is its group 1 default. Any other type, such as 241,
		/// 10, 9 or 11, gives false.
		/// </summary>
		[DtmFunctionAttribute("Bei festen Kurven auf Seite Skalierung wechseln")]
		[UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		public bool CheckNextPageLinAssistFlowFixedCurve(DtmMethodArgument arg)
		{
			// Example: type 6 falls through the case labels to return true; type 10 reaches
			// default and returns false.
			switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt)
			{
				case 3: // Sprunghafte Messstelle
				case 5: // Thomsonwehr
				case 6: // V-Notch-Wehr 90 Grad 
				case 8: // Parshall-Flume
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True only when the open-channel group is 5. For that group, PreEditLinAssistFlowLinType
		/// forces the type to 11.
		/// </summary>
		[DtmFunctionAttribute("Bei der Q/h-Tabelle wird Skalierung auswählen")]
		[UsedVariables("LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		public bool CheckNextPageLinAssistFlowScaling(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt == 5;
		}

		/// <summary>
		/// Funktion, die geeignet eingestellte Einheit in der Note anzeigt.
		/// </summary>
		[DtmFunctionAttribute("Note mit aktueller Einheit anzeigen ")]
		[UsedVariables("FbUnitSel")]
		[UsedFunctions("")]
		public string LinAssistCalcAdjustmentUnitNote(DtmMethodArgument arg)
		{
			// The unit name here comes from the unit table chosen in the type data, like the
			// parameter labels below.
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);

			// UnitList.Unit turns the numeric FbUnitSel of the current FB block (arg.BlockNo) into
			// the unit's display name.
			string unit = ul.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);

			// The unit name is passed as an argument to the dictionary lookup, so the wording
			// comes from the dictionary entry and only the unit part changes with FbUnitSel.
			return arg.Dictionary.Text("EditorA_sId_150113_080544", unit);
		}

		/// <summary>
		/// Returns the raw unit code of the current FB block, not its name. The label and
		/// visibility functions below read FbUnitSel directly rather than calling this.
		/// </summary>
		[DtmFunctionAttribute("Aktuelle Abgleicheinheit ermitteln")]
		[UsedVariables("FbUnitSel")]
		[UsedFunctions("")]
		public int GetFbUnitSel(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
		}

		/// <summary>
		/// Builds the ApproachWidth field label as the dictionary text for the parameter's LabelId,
		/// followed by a space and its ShortSign in parentheses. It returns an empty string when
		/// the parameter list for the current type and unit has no entry of that name.
		/// FlowMcertApproachWidthVisible queries the list with the same inputs and the same name.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertApproachWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("GetFbUnitSel,McertDefinitions.GetParameterList")]
		public string FlowMcertApproachWidthLabel(DtmMethodArgument arg)
		{
			// The open-channel type is read as a global variable, while the unit below is read
			// from the FB block selected by arg.BlockNo.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			// The unit table comes from the type data, so the same FbUnitSel code can yield a
			// different unit name under a different table selection.
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			// The unit name goes into GetParameterList together with the type. The ShortSign
			// appended below is taken from the entries of this list.
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
			// Linear search in which the first entry whose Name matches wins. An empty array skips
			// the loop and falls through to the empty result.
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ApproachWidth")
				{
					// string.Format adds the leading space, so the result reads as label text,
					// then space, then the sign in parentheses.
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			// No entry of this name for the current type means no label text.
			return "";
		}

		/// <summary>
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "CrestHeight" entry. It
		/// returns "" when the current type's list lacks it.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertCrestHeightLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestHeight")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}

		/// <summary>
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "CrestLength" entry. It
		/// returns "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertCrestLengthLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestLength")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}

		/// <summary>
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "CrestWidth" entry. It
		/// returns "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertCrestWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertCrestWidthLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "CrestWidth")
				{
					return arg.Dictionary.Text(parameters[i].LabelId) + string.Format(" ({0})", parameters[i].ShortSign);
				}
			}
			return "";
		}

		/// <summary>
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "HumpHeight" entry. It
		/// returns "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertHumpHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertHumpHeightLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "NotchAngle" entry. The
		/// sign in parentheses is whatever ShortSign that entry carries.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertNotchAngle ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertNotchAngleLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "Slope" entry. It returns
		/// "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertSlope ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertSlopeLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "ThroatLength" entry. It
		/// returns "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertThroatLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertThroatLengthLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Same lookup as FlowMcertApproachWidthLabel, but matching the "ThroatWidth" entry. It
		/// returns "" when absent.
		/// </summary>
		[DtmFunctionAttribute("Label-Id für Parameter FlowMcertThroatWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public string FlowMcertThroatWidthLabel(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Returns a text ID rather than the text itself. McertDefinitions.GetHeaderTextId chooses
		/// it from the open-channel type alone, and no unit is read here.
		/// </summary>
		[DtmFunctionAttribute("Je nach Linearisierungstyp die HeaderInfoId anpassen")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetHeaderTextId")]
		public string LinAssistFlowMcertHeaderInfoId(DtmMethodArgument arg)
		{
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			return McertDefinitions.GetHeaderTextId(type);
		}

		[DtmFunctionAttribute("Je nach Konflikt in der Anwendung verschiedene Notizen anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string ApplicationConflictNote(DtmMethodArgument arg)
		{
			// When UnknownApplication reports true, the unknown-application note is shown.
			// Otherwise the conflict note specific to this function is shown.
			if (UnknownApplication(arg) == true)
				return arg.Dictionary.Text("EditorB_sId_200821_140051");
			else return arg.Dictionary.Text("EditorB_sId_180709_151258");
		}

		/// <summary>
		/// Differs from ApplicationConflictNote only in the dictionary ID of the else branch. Both
		/// show the same text when UnknownApplication is true.
		/// </summary>
		[DtmFunctionAttribute("Je nach Konflikt in der Anwendung verschiedene Notizen anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string ApplicationsConflictNote(DtmMethodArgument arg)
		{
			if (UnknownApplication(arg) == true)
				return arg.Dictionary.Text("EditorB_sId_200821_140051");
			else return arg.Dictionary.Text("EditorB_sId_180709_151309");
		}

		#endregion

		#region Visibility and enable methods for MET2
		
		/// <summary>
		/// Enables the open-channel type choice only for groups 1 and 2. Groups 3 to 6, and any
		/// value not listed such as 0, leave vis at its initial false.
		/// </summary>
		[DtmFunctionAttribute("Vorauswahl der bekannten Behältermaße")]
		[UsedVariables("LinAssist_VesselType")]
		[UsedFunctions("")]
		public bool LinAssistFlowOpenChannelTypeEnabled(DtmMethodArgument arg)
		{
			bool vis = false;
			SelectionList sel = new SelectionList();
			switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
			{
				case 1: // Freispiegelabfluss Wehrüberfall
				case 2: // Freispiegelabfluss mit Tabelle
					vis = true;
					break;
				case 3: // Flanke im Messrohr
				case 4: // Venturi und Düsenkanäle
				case 5: // Thomsonwehr (feste Kurve)
				case 6: // Einsteiniges V-Notch-Wehr (feste Kurve)
					vis = false;
					break;
			}
			return vis;
		}
		
		#endregion

        #region Add another function block

        /// <summary>
        /// This class allows pump monitoring unconditionally, whatever the block or variable state.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool PumpMonitoringAllowed(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Creates the block "what to do when reaching limit switch A/B".
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override object GetNewAbBlock(int abType, int newAbMode, int fb, DtmContext context)
        {
            // The function-block number is passed as a decimal string to every block constructor
            // that takes one.
            string fbStr = fb.ToString();
            // Maps the output type to a new block definition object. Any abType not listed, for
            // example 2 or 4, returns null.
            switch (abType)
            {
                case 3: // Stromausgang Standard
                    return new BlockDefAbStromStd(fbStr);
                case 10: // Stromausgang Puls
                    return new BlockDefAbStromPulse(fbStr);
                case 5: // Diskrete Ausgänge
                    return new BlockDefAbDis(fbStr);
                case 6: // Störmeldung
                    // The failure-signal block is the only one created without the function-block
                    // number.
                    return new BlockDefFailureSignalAB();
                case 1: // Relaisausgang
                    // For relay outputs the mode decides the block. Modes 14 to 17 create
                    // BlockDefAbPumpStRelaisMoni, which also receives the mode. Example: abType 1
                    // with newAbMode 15 gives BlockDefAbPumpStRelaisMoni(fbStr, 15).
                    switch(newAbMode)
                    {
                        case 14: // Relais nur bei Alarm
                        case 15:
                        case 16:
                        case 17:
                            return new BlockDefAbPumpStRelaisMoni(fbStr, newAbMode);
                        default:
                            break;
                    }

                    // Any other relay mode, for example 3, leaves the inner switch through break
                    // and gets the standard relay block.
                    return new BlockDefAbStandardRelais(fbStr); 
                case 8: // Relaisausgang Puls
                    return new BlockDefAbRelaisPulse(fbStr);
                case 13: // Relaisausgang Tendenz
                    return new BlockDefAbRelaisTendence(fbStr);
                    
                default:
                    return null;
            }
        }

        #endregion

        #region Visibility methods

        /// <summary>
        /// Visibility of density unit: on page "Measured value ..."
        /// </summary>
        [DtmFunctionAttribute("Seite Messgröße des Systems: Einheit Dichte sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsDistanceUnit")]
        public bool DensityUnitVisible(DtmMethodArgument arg)
        {
            // The density unit is visible exactly when the inherited IsDistanceUnit check reports
            // true.
            return IsDistanceUnit(arg);
        }

        #endregion

        #region MET specific methods

        /// <summary>
        /// Each IsLinAssist* function compares LinAssist_LinSelection with one code: 0 calculation,
        /// 1 bearing table, 2 gauging, 3 import, 4 flow.
        /// </summary>
        [DtmFunctionAttribute("Linearisierungsassistent Durchfluss ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistFlow(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4;
        }

        [DtmFunctionAttribute("Linearisierungsassistent Berechnungsassistent ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistCalculation(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 0;
        }

        [DtmFunctionAttribute("Linearisierungsassistent Tabelle importieren ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistImport(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 3;
        }

        [DtmFunctionAttribute("Linearisierungsassistent Auslitern ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistGaugingLitres(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 2;
        }

        [DtmFunctionAttribute("Linearisierungsassistent Peiltabelle ausgewählt")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistBearingTable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 1;
        }

        /// <summary>
        /// Tests the same code 4 as IsLinAssistFlow, so the two functions always return the same
        /// result.
        /// </summary>
        [DtmFunctionAttribute("Linearisierungsassistent Durchflussmessung mit Q/h-Tabelle")]
        [UsedVariables("")]
        [UsedFunctions("LinAssist_LinSelection")]
        public bool IsLinAssistQhTable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == 4;
        }

        #endregion

        #region Visibility functions for local display variables - MET2

        /// <summary>
        /// Sichtbarkeit der Annäherungsbreite im Lin-Assistent Durchfluss
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit für FlowMcertApproachWidth ermitteln")]
        [UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
        [UsedFunctions("McertDefinitions.GetParameterList")]
        public bool FlowMcertApproachWidthVisible(DtmMethodArgument arg)
        {
            // Visibility counterpart of FlowMcertApproachWidthLabel. It builds the same parameter
            // list from type and unit and returns true as soon as an entry named "ApproachWidth"
            // is found. A list without that name, or an empty list, hides the field.
            int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
            UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
            string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
            McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Wehrhöhe im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestHeightVisible(DtmMethodArgument arg)
		{
			// Shows the crest height field only when the list for the current type and unit
			// contains "CrestHeight". This is the same condition under which
			// FlowMcertCrestHeightLabel returns non-empty text.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Wehrlänge im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestLengthVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "CrestLength", matching
			// FlowMcertCrestLengthLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Wehrbreite im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertCrestWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertCrestWidthVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "CrestWidth", matching
			// FlowMcertCrestWidthLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Wehrhöckerhöhe im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertHumpHeight ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertHumpHeightVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "HumpHeight", matching
			// FlowMcertHumpHeightLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit des Winkels im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertNotchAngle ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertNotchAngleVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "NotchAngle", matching
			// FlowMcertNotchAngleLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit des Neigungsverhältnis im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertSlope ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertSlopeVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "Slope", matching FlowMcertSlopeLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Kehllänge im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatLength ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertThroatLengthVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "ThroatLength", matching
			// FlowMcertThroatLengthLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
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
		/// Sichtbarkeit der Kehlbreite im Lin-Assistent Durchfluss
		/// </summary>
		[DtmFunctionAttribute("Sichtbarkeit für FlowMcertThroatWidth ermitteln")]
		[UsedVariables("LinAssist_Flow_OpenChannelType,FbUnitSel")]
		[UsedFunctions("McertDefinitions.GetParameterList")]
		public bool FlowMcertThroatWidthVisible(DtmMethodArgument arg)
		{
			// Shows the field only when the list contains "ThroatWidth", matching
			// FlowMcertThroatWidthLabel.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			UnitList unitListLin = new UnitList(arg.Context.TypeData.UnitTableSelection);
			string unitLin = unitListLin.Unit(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
			McertParameter[] parameters = McertDefinitions.GetParameterList(type, unitLin);
			for (int i = 0; i < parameters.Length; i++)
			{
				if (parameters[i].Name == "ThroatWidth")
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Old Visibility function for local display variables

		/// <summary>
		/// Analog output unit table with totalizer function
		/// </summary>
		[DtmFunctionAttribute("")]
		[UsedVariables("FbType")]
		[UsedFunctions("")]
		public override bool FbTotalizerVisible(DtmMethodArgument arg)
        {
            // The visibility decision reads FbScalingUnitGroupSel of the current FB block and is
            // true only for the value 5.
            return arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueInt == 5;
        }


        /// <summary>
        /// Füllhöhe nur bei Distanzsensoren oder auf Seite Sensorkennwerte einen Distanzsensor (Radar, Ultraschall,...
        /// </summary>
        [DtmFunctionAttribute("Füllhöhe nur bei Distanzsensoren oder auf Seite Sensorkennwerte einen Distanzsensor (Radar, Ultraschall,...")]
        [UsedVariables("FbSensorType,FbUnitSel")]
        [UsedFunctions("")]
        public bool FbMwHeightVisible(DtmMethodArgument arg)
        {
            // Starts hidden, so a missing sensor-type variable or any sensor type not listed (for
            // example 10) keeps the height hidden.
            bool option = false;

            int fb = arg.BlockNo;
            // The null-conditional access turns a missing FbSensorType variable into a null sensor
            // value instead of an exception.
            int? sensor = arg.Variables.GetVariable("FbSensorType", "FB", fb)?.ValueInt;
            if (sensor.HasValue == true)
            {
                switch (sensor.Value)
                {
                    case 1: // Tiefenlot
                        // For sensor type 1, the result equals IsDistanceUnit.
                        if (IsDistanceUnit(arg) == true) // Distanzeinheit
                            option = true;
                        else
                            option = false;
                        break;
                    case 3:  // Radar
                    case 4: // Ultraschall
                    case 5: // freie Konfiguration
                        // For types 3, 4 and 5, every unit except 44 and 47 shows the height.
                        // Units 44 and 47 show it only when IsCompatibleVersion("B") is true.
                        // Example: type 4 with unit 44 on an incompatible version gives false,
                        // while unit 45 gives true.
                        int unit = arg.Variables.GetVariable("FbUnitSel", "FB", fb).ValueInt;
                        if (unit == 44 || unit == 47) // Distanz in Prozent
                        {
                            if (IsCompatibleVersion("B", arg.Variables) == false)
                                option = false;
                            else
                                option = true;
                        }
                        else
                            option = true;
                        break;
                }
            }

            return option;
        }

        /// <summary>
        /// Sensorstatus nur anzeigen, wenn auch ein Sensor angeschlossen ist (Adresse 0-15)
        /// </summary>
        [DtmFunctionAttribute("Sensorstatus nur anzeigen, wenn auch ein Sensor angeschlossen ist (Adresse 0-15)")]
        [UsedVariables("FbSensorType")]
        [UsedFunctions("")]
        public bool FbMwSensorStateVisible(DtmMethodArgument arg)
        {
            // Visible for any FbSourceBlock value up to 15, negative values included. The value 16
            // or above hides the sensor state.
            return arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt <= 15;
        }

        /// <summary>
        /// Sichtbarkeit Leerdistanz (alle Sensorarten außer Druck)
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit Leerdistanz (alle Sensorarten außer Druck")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool EmptyDistanceVisible(DtmMethodArgument arg)
        {
            int fb = arg.BlockNo;
            // Sensor type 1 always hides the empty distance. Type 10 hides it only with a pressure
            // unit from UnitConversionTable.IsPressureUnit. Every other type, and type 10 with a
            // non-pressure unit, shows it.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fb).ValueInt)
            {
                case 1:      // direkter Eingang
                    return false;
                case 10:    // Drucksensor
                    int unit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
                    if (UnitConversionTable.IsPressureUnit(unit) == true)
                        return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Sichtbarkeit Stutzenkorrektur (nur bei Drucksensoren)
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit Stutzenkorrektur (nur bei Drucksensoren)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool SocketCorrectionVisible(DtmMethodArgument arg)
        {
            int fb = arg.BlockNo;
            // The exact opposite of EmptyDistanceVisible for every sensor type and unit. Example:
            // type 10 with a pressure unit gives true here and false there, while type 3 gives
            // false here and true there.
            switch (arg.Variables.GetVariable("FbSensorType", "FB", fb).ValueInt)
            {
                case 1:      // direkter Eingang
                    return true;
                case 10:    // Drucksensor
                    int unit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
                    if (UnitConversionTable.IsPressureUnit(unit) == true)
                        return true;
                    break;
            }
            return false;
        }
        
        /// <summary>
        /// Sichtbarkeit Sensoranwendung bei HART-Sensor: Seite Sensorkennwerte
        /// </summary>
        [DtmFunctionAttribute("Sichtbarkeit Sensoranwendung bei HART-Sensor: Seite Sensorkennwerte")]
        [UsedVariables("EbSensorTypeSel")]
        [UsedFunctions("EbType")]
        public bool EbSensorTypeSelVisible(DtmMethodArgument arg)
        {
            // The EB block number is derived from the current FB block, so both EB variables below
            // come from the input block tied to this FB.
            int eb = EbNofromFbBlockNo(arg);
            int sensorSel = arg.Variables.GetVariable("EbSensorTypeSel", "EB", eb).ValueInt;
            int ebType = arg.Variables.GetVariable("EbType", "EB", eb).ValueInt;

            // Visible only when the input block type is 4 and the sensor selection is 5 or 14.
            // Every other combination returns false.
            if (ebType == 4) // HART
            {
                if (sensorSel == 5 || sensorSel == 14)
                    return true;
            }
            return false;
        }

		#endregion

		#region Other functions

		/// <summary>
		/// Beim Seitenaufbau wird basierend auf dem Lin-Typ der Gerinnetyp vorbelegt
		/// </summary>
		[UsedVariables("LinAssist_Flow_OpenChannelType,LinAssist_Flow_OpenChannelTypeGroup")]
		[UsedFunctions("")]
		[DtmFunctionAttribute("Beim Seitenaufbau wird basierend auf dem Lin-Typ der Gerinnetyp vorbelegt")]
		public void PreEditLinAssistFlowLinType(DtmMethodArgument arg)
		{
			// The type is read once before the switch. Each group branch overwrites it with a
			// default unless the current value already belongs to that group, so later label and
			// visibility lookups see a type consistent with the group.
			int type = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			SelectionList sel = new SelectionList();
			switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
			{
				case 1: // Freispiegelabfluss Wehrüberfall
					// Group 1 keeps types 3, 5, 6 and 8 and otherwise writes 6. Afterwards
					// CheckNextPageLinAssistFlowFixedCurve returns true.
					if (type != 3/*Sprunghafte Messstelle*/ && type != 5/*Thomsonwehr*/ && type != 6/*V-Notch 90°-Wehr*/ && type != 8/*Parshall Flume*/)
						arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 6;
					break;
				case 2: // Freispiegelabfluss mit Tabelle
					// Group 2 keeps any type from 241 to 246 inclusive. Example: 243 stays, while
					// 250 or 6 becomes 241.
					if (type < 241 || type > 246) // 6 Parameter Kurve?
						arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 241; // Wir belegen mal 6 Parameter Kurve vor
					break;
				case 3: // Flanke im Messrohr
					if (type != 10)
						arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 10; // Flanke
					break;
				case 4: // Venturi und Düsenkanäle 
					// Group 4 defaults the type to 9. The ISCO flow unit below is written on every
					// visit to this group, whatever the type was.
					if (type != 9)
						arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 9; // ISO Venturi = Default
					// Flüssigkeitsdurchfluss - ISCO Venturi muss fest belegt sein (!!!)
					int iscoFlowLitre = UnitList.GetUnitCodeFromHart(45, arg.Context);
					// GetUnitCodeFromHart converts the given HART unit codes into this device's
					// unit codes through the context, so they can be compared directly with
					// FbUnitSel.
					int iscoFlowGal = UnitList.GetUnitCodeFromHart(49, arg.Context);
					int iscoFlowBbl = UnitList.GetUnitCodeFromHart(48, arg.Context);
					int fbUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
					// If the block's unit matches any of the three flow units named in the
					// variables, the ISCO unit becomes the code converted from HART 24. Any other
					// FbUnitSel value gives the code converted from HART 26.
					if (fbUnitSel == iscoFlowLitre || fbUnitSel == iscoFlowBbl || fbUnitSel == iscoFlowGal)
						arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context); // l/s - Liter/Sekunde
					else
						arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context); // m³/s - Kubikmeter/Sekunde
					break;
				case 5:// Thomsonwehr (feste Kurve)
					// Group 5 always ends with type 11, the value
					// CheckNextPageLinAssistFlowScaling's group 5 pairs with.
					if (type != 11)
						arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = 11; // Typ für Thomsonwehr
					break;
				case 6: // Einsteiniges V-Notch-Wehr (feste Kurve)
					// Group 6 writes the type without checking its current value, using 127 plus
					// the FB block number. Example: BlockNo 3 gives 130. Any group value not
					// listed, such as 0, changes no variable.
					int meterBlockNo = 127 + arg.BlockNo;
					arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt = meterBlockNo;
					break;
			}
		}

		#endregion
  }
}
