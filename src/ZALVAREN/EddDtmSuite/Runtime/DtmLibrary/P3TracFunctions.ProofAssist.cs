/*
 * Drives the proof-test assistant and the SIL setup assistant through variables held in
 * arg.Variables. The DTM-attributed methods answer enable and visibility queries, record restart
 * progress, reset state and decide which wizard page may follow. A restart cycle keeps
 * ProofAssist_RestartState at 0, 1 or 2, so ProofAssistRestartPressed must run before
 * ProofAssistRestartDone for the restart check to unlock. Proof-test page routing is table-driven:
 * BranchDecision maps page names to predicates, and the mode and PIN pages both fall through to
 * __selectSequence__, which opens the point-level or level sequence.
 * GetProofTestAssistantDocumentationTopics rebuilds the same sequence name from application and
 * mode to choose which test topics are documented.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation;

	public partial class P3TracFunctions : P3Functions
	{
		[DtmFunctionAttribute("Simulationswert editierbar?")]
		[UsedVariables("ProofAssist_SimulationActive")]
		[UsedFunctions("")]
		public bool ProofAssistCurrentSimulationValueEnabled(DtmMethodArgument arg)
		{
			// Editable only while ProofAssist_SimulationActive is exactly 0; any nonzero value
			// locks the field.
			return arg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt == 0;
		}

		[DtmFunctionAttribute("Next-Button im Assistenten für die Seite 'Zulassungen des Geräts bestätigen' freigeben")]
		[UsedVariables("ProofAssist_ApprovalMode")]
		[UsedFunctions("")]
		public bool AssistantNextButtonEnabled_ProofAssistApprovalMode(DtmMethodArgument arg)
		{
			// Any nonzero approval mode enables Next; 0 keeps the page blocked.
			return arg.Variables.GetVariable("ProofAssist_ApprovalMode").ValueInt != 0;
		}

		[DtmFunctionAttribute("Next-Button im Assistenten für die Seite 'Identifikation des verbundenen Sensors' freigeben")]
		[UsedVariables("ProofAssist_DeviceIdentifyCheck")]
		[UsedFunctions("")]
		public bool AssistantNextButtonEnabled_ProofAssistDeviceIdentify(DtmMethodArgument arg)
		{
			// ProofAssistVariablesSetToDefault puts this check back to 0, so Next is blocked again
			// after a reset.
			return arg.Variables.GetVariable("ProofAssist_DeviceIdentifyCheck").ValueInt != 0;
		}

		[DtmFunctionAttribute("Neustart wurde soeben ausgelöst")]
		[UsedVariables("ProofAssist_RestartState")]
		[UsedFunctions("")]
		public void ProofAssistRestartPressed(DtmMethodArgument arg)
		{
			// Snapshots the main current value and status before the state changes, so the reading
			// shown once the state is 1 or 2 is the one from before the restart rather than a
			// later one.
			arg.Variables.GetVariable("ProofAssist_RestartCurrentValueBefore").ValueStr = arg.Variables.GetVariable("MainCurrentValue_Value").ValueStr;
			arg.Variables.GetVariable("ProofAssist_RestartCurrentStatusBefore").ValueStr = arg.Variables.GetVariable("MainCurrentValue_Status").ValueStr;
			// State 1 disables the restart button and shows the snapshot, but does not yet unlock
			// the restart check, which needs state 2.
			arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt = 1; // 'Button pressed'
		}

		[DtmFunctionAttribute("Neustart wurde soeben beendet")]
		[UsedVariables("ProofAssist_RestartState")]
		[UsedFunctions("")]
		public void ProofAssistRestartDone(DtmMethodArgument arg)
		{
			// Sets state 2 regardless of the previous state; this unlocks ProofAssist_RestartCheck
			// through ProofAssist_RestartCheckEnabled and keeps the restart button disabled.
			arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt = 2; // 'Restart done'
		}

		[DtmFunctionAttribute("Neustart auslösbar, wenn noch nicht ausgeführt")]
		[UsedVariables("ProofAssist_RestartState")]
		[UsedFunctions("")]
		public bool ProofAssist_RestartButtonEnabled(DtmMethodArgument arg)
		{
			// Enabled only in state 0, so the restart can be triggered once per run until
			// ProofAssistVariablesSetToDefault sets the state back to 0.
			return arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt == 0; // 'Restart not done'
		}

		[DtmFunctionAttribute("Wert des Ausgangsstroms vor dem Neustart anzeigen?")]
		[UsedVariables("ProofAssist_RestartState")]
		[UsedFunctions("")]
		public bool ProofAssist_RestartCurrentValueBeforeVisible(DtmMethodArgument arg)
		{
			// States 1 and 2 both show the snapshot taken in ProofAssistRestartPressed; in state 0
			// the defaults "0.0" and "1" stay hidden.
			return arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt > 0;
		}

		[DtmFunctionAttribute("Neustart-Check editierbar, wenn Neustart beendet ist")]
		[UsedVariables("ProofAssist_RestartState")]
		[UsedFunctions("")]
		public bool ProofAssist_RestartCheckEnabled(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt == 2; // 'Restart done'
		}

		[DtmFunctionAttribute("Next-Button im Assistenten freigeben")]
		[UsedVariables("ProofAssist_RestartCheck")]
		[UsedFunctions("")]
		public bool AssistantNextButtonEnabled_ProofAssistRestartCheck(DtmMethodArgument arg)
		{
			// Uses > 0 rather than != 0, so a negative check value keeps Next disabled as well as
			// 0.
			return arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt > 0;
		}

		[DtmFunctionAttribute("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueCovered' freigeben")]
		[UsedVariables("ProofAssist_CurrentValueCoveredCheck")]
		[UsedFunctions("")]
		public bool AssistantNextButtonEnabled_ProofAssistCurrentValueCovered(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt != 0;
		}

		[DtmFunctionAttribute("Next-Button im Assistenten auf Seite 'ProofAssist_CurrentValueUncovered2' freigeben")]
		[UsedVariables("ProofAssist_CurrentValueUncovered2Check")]
		[UsedFunctions("")]
		public bool AssistantNextButtonEnabled_ProofAssistCurrentValueUncovered2(DtmMethodArgument arg)
		{
			return arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt != 0;
		}

		[DtmFunctionAttribute("Auswahl für den Benutzer bei der Wiederholungsprüfung freigeben")]
		[UsedVariables("ProofAssist_BlinkingStartedCheck")]
		[UsedFunctions("")]
		public bool ProofAssistBlinkingCheckEnabled(DtmMethodArgument arg)
		{
			// A nonzero ProofAssist_BlinkingStartedCheck enables the user's choice; a reset sets
			// it back to 0.
			return arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").ValueInt != 0;
		}

		[DtmFunctionAttribute("Auswahlmöglichkeit für die möglichen Überprüfungen für Geräte mit SIL-Qualifikation")]
		[UsedVariables("ProofAssist_ApprovalMode")]
		[UsedFunctions("")]
		public override SelectionList ProofAssistModeList(DtmMethodArgument arg)
		{
			// Offers one entry with value "1" whose label depends on the application; 1 is also
			// the only mode for which __selectSequence__ opens a sequence and for which the
			// documentation table has keys. If neither application check is true the list stays
			// empty.
			var l = new SelectionList();

			if (IsPointLevelApplication(arg)) l.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("UserA_sId_250520_074918")));
			if (IsLevelApplication(arg)) l.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("UserB_sId_250808_090145")));

			return l;
		}

		[DtmFunctionAttribute("Gespeicherte Informationen für den Wiederholungstest auslesen")]
		[UsedVariables("")]
		[UsedFunctions("ProofAssistVariablesSetToDefault")]
		public override void ProofAssistReadWorkInProgressData(DtmMethodArgument arg, string proofAssistData)
		{
			// Restores the assistant variables to their start values, which includes putting the
			// restart cycle back to state 0.
			ProofAssistVariablesSetToDefault(arg);
		 }

		/// <summary>
		/// Checks go to 0 and texts to empty, while the restart snapshot gets "0.0" and "1" instead
		/// of empty strings. ProofAssist_Mode, ProofAssist_ApprovalMode and
		/// ProofAssist_SimulationActive are not written here, so they keep their values across a
		/// reset.
		/// </summary>
		private void ProofAssistVariablesSetToDefault(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("ProofAssist_DeviceIdentifyCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_BlinkingStartedCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_BlinkingValue").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_VisualInspectionCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_Pin").ValueStr = "";
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMaxSimulationChecked").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMinCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_FaultCurrentMinSimulationChecked").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_Note").ValueStr = "";
			arg.Variables.GetVariable("ProofAssist_Remarks").ValueStr = "";
			arg.Variables.GetVariable("ProofAssist_SimulationValue").ValueStr = string.Empty;
			arg.Variables.GetVariable("ProofAssist_RestartCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_CurrentValueUncoveredCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_CurrentValueCoveredCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_CurrentValueUncovered2Check").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_SimulatedValueCheck").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_RestartState").ValueInt = 0;
			arg.Variables.GetVariable("ProofAssist_RestartCurrentValueBefore").ValueStr = "0.0";
			arg.Variables.GetVariable("ProofAssist_RestartCurrentStatusBefore").ValueStr = "1";
		}


		/// <summary>
		/// Routing table for the proof-test wizard, keyed by page name. Each predicate receives the
		/// instance, because the table is static and some entries need instance methods, plus the
		/// argument whose ValueToCheck names a candidate next page. The DeviceInfo entry accepts
		/// any candidate, and the check pages pass their successor page and their check variable to
		/// ProofAssist_IsNextPageFromThisCheck. The mode entry accepts the PIN page when
		/// SilDeviceLocked, DeviceLockedForVerify or DeviceLockedNonSil is true, since the double
		/// negation reduces to an OR of the three; any other candidate goes through
		/// __selectSequence__.
		/// </summary>
		private static readonly Dictionary<string, Func<P3TracFunctions, DtmMethodArgument, bool>> BranchDecision =
		new Dictionary<string, Func<P3TracFunctions, DtmMethodArgument, bool>>
		{
			{ "ProofAssist_Common_DeviceInfo",  (_, arg) => true },
			{ "ProofAssist_Common_DeviceIdentify",  (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_Common_VisualInspection", "ProofAssist_DeviceIdentifyCheck")},
			{ "ProofAssist_Common_VisualInspection", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_Common_Remarks", "ProofAssist_VisualInspectionCheck")},
			{ "ProofAssist_Common_Mode", (_this, arg) => "ProofAssist_Common_Pin" == arg.ValueToCheck ? !(!_this.SilDeviceLocked(arg) && !_this.DeviceLockedForVerify(arg)) || _this.DeviceLockedNonSil(arg) : BranchDecision["__selectSequence__"](_this, arg) },
			{ "ProofAssist_Common_Pin",  (_this, arg) => BranchDecision["__selectSequence__"](_this, arg) },
			{ "__selectSequence__",  (_this, arg) =>
				{
					// The stored integer is cast to Applications by position, so 1 is level and 3
					// is pointLevel.
					var application = (Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;
					int mode = arg.Variables.GetVariable("ProofAssist_Mode").ValueInt;
					string valueToCheck = arg.ValueToCheck;

					// Example: application 3 with ProofAssist_Mode 1 accepts only
					// ProofAssist_PointLevelMaxP1_FaultCurrentMax, and application 1 with mode 1
					// accepts only ProofAssist_LevelP1_Restart. Any other application, mode or
					// candidate yields false.
					if (Applications.pointLevel == application)
					{
						bool isMaxInfoActive = true;
						if (isMaxInfoActive && (mode == 1 && "ProofAssist_PointLevelMaxP1_FaultCurrentMax" == valueToCheck)) return true;
					}
					if (Applications.level == application)
					{
						if (mode == 1 &&"ProofAssist_LevelP1_Restart" == valueToCheck) return true;
					}

					return false;
				}
			},
			// Method for P1Max
			{ "ProofAssist_PointLevelMaxP1_FaultCurrentMax",  (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_PointLevelMaxP1_FaultCurrentMin", "ProofAssist_FaultCurrentMaxCheck") },
			{ "ProofAssist_PointLevelMaxP1_FaultCurrentMin", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_PointLevelMaxP1_CurrentValueUncovered", "ProofAssist_FaultCurrentMinCheck") },
			{ "ProofAssist_PointLevelMaxP1_CurrentValueUncovered", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_PointLevelMaxP1_CurrentValueCovered", "ProofAssist_CurrentValueUncoveredCheck") },
			{ "ProofAssist_PointLevelMaxP1_CurrentValueCovered", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_PointLevelMaxP1_CurrentValueUncovered2", "ProofAssist_CurrentValueCoveredCheck") },
			{ "ProofAssist_PointLevelMaxP1_CurrentValueUncovered2", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_Common_FinishInfo", "ProofAssist_CurrentValueUncovered2Check") },

			{ "ProofAssist_LevelP1_Restart", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_LevelP1_FaultCurrentMax", "ProofAssist_RestartCheck") },
			{ "ProofAssist_LevelP1_FaultCurrentMax", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_LevelP1_FaultCurrentMin", "ProofAssist_FaultCurrentMaxCheck") },
			{ "ProofAssist_LevelP1_FaultCurrentMin", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_LevelP1_SimulateLevel", "ProofAssist_FaultCurrentMinCheck") },
			{ "ProofAssist_LevelP1_SimulateLevel", (_, arg) => ProofAssist_IsNextPageFromThisCheck(arg, "ProofAssist_Common_FinishInfo", "ProofAssist_SimulatedValueCheck") },
		};

		/// <summary>
		/// Test topics per sequence name as built by GetSequenceName, returned in array order. Both
		/// sequences start with visual inspection and the two fault-current topics; point level
		/// adds three current-signal topics and level adds the simulated value.
		/// </summary>
		private static readonly Dictionary<string, Func<DtmMethodArgument, DocumentationTopic[]>> _documentationTopics =
		new Dictionary<string, Func<DtmMethodArgument, DocumentationTopic[]>>
		{
			{ "pointLevelMaxP1", (arg) =>
				new []
				{
					ProofTestAssistantVisualInspection(arg),
					ProofTestAssistantFaultCurrentMax(arg),
					ProofTestAssistantFaultCurrentMin(arg),
					ProofTestAssistantCurrentValueUncovered(arg),
					ProofTestAssistantCurrentValueCovered(arg),
					ProofTestAssistantCurrentValueUncovered2(arg),
				}
			},
			{ "levelP1", (arg) =>
				new []
				{
					ProofTestAssistantVisualInspection(arg),
					ProofTestAssistantFaultCurrentMax(arg),
					ProofTestAssistantFaultCurrentMin(arg),
					ProofTestAssistantSimulatedValue(arg),
				}
			},
		};

		public static DocumentationTopic[] GetProofTestAssistantDocumentationTopics(DtmMethodArgument arg)
		{
			// The name must match a key exactly, including the case of the enum member name.
			string sequenceName = GetSequenceName(arg);
				Func<DtmMethodArgument, DocumentationTopic[]> fcn;
				// Unknown names yield an empty array rather than null; for example, density with
				// mode 1 gives "densityP1", which has no entry.
				return _documentationTopics.TryGetValue(sequenceName, out fcn) ? fcn(arg) : new DocumentationTopic[] { };
			}

		/// <summary>
		/// Formats the application name, a "Max" infix for point level and the mode. Application 3
		/// with mode 1 gives "pointLevelMaxP1", and application 1 with mode 1 gives "levelP1". An
		/// integer outside the enum formats as its number, so 99 gives "99P1". Renaming an
		/// Applications member changes these keys.
		/// </summary>
		private static string GetSequenceName(DtmMethodArgument arg)
				{
			var application = (Applications)arg.Variables.GetVariable("Measurement_Application_ApplicationSelect").ValueInt;
			string s = "";
			if (Applications.pointLevel == application)
				{
				// Point level always takes the "Max" infix here, since the flag is fixed to true.
				bool isMaxInfoActive = true;
				s = isMaxInfoActive ? "Max" : "Min";
			}
			int mode = arg.Variables.GetVariable("ProofAssist_Mode").ValueInt;
			return string.Format("{0}{1}P{2}", application, s, mode);
		}

		private static DocumentationTopic ProofTestAssistantVisualInspection(DtmMethodArgument arg)
		{
			// The inspection check item is tied to its page, while the remarks item has no PageId.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserC_sId_201210_161132";			// Sichtprüfung
			topic.Items = new DocumentationItem[]{
				new DocumentationItem { ParameterId = "ProofAssist_VisualInspectionCheck", PageId = "ProofAssist_Common_VisualInspection", LabelId = "UserA_sId_240905_140043"},  // Das Gerät ist intakt und fehlerfrei?
				new DocumentationItem { ParameterId = "ProofAssist_Remarks", LabelId = "UserC_sId_201218_104439"},  // Bemerkung
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantFaultCurrentMax(DtmMethodArgument arg)
		{
			// A single item documents the maximum fault-current check against its page.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserD_sId_211210_153603";   // Prüfung des Fehlerstromes 
			topic.Items = new[]{
				new DocumentationItem { ParameterId = "ProofAssist_FaultCurrentMaxCheck", PageId = "ProofAssist_FaultCurrentMax", LabelId = "UserA_sId_240912_083834"}
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantFaultCurrentMin(DtmMethodArgument arg)
		{
			// Same shape as the maximum topic, with its own header and the minimum check variable.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserD_sId_211210_153757";   // Prüfung des Fehlerstromes 
			topic.Items = new DocumentationItem[]{
				new DocumentationItem { ParameterId = "ProofAssist_FaultCurrentMinCheck", PageId = "ProofAssist_FaultCurrentMin", LabelId = "UserA_sId_240912_084225"},
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantCurrentValueUncovered(DtmMethodArgument arg)
		{
			// Shares its header id and label source with ProofTestAssistantCurrentValueUncovered2.
			// Only the parameter and page differ, so both uncovered checks are documented under
			// the same heading.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserB_sId_250527_170014";

			topic.Items = new DocumentationItem[]
			{
					new DocumentationItem
					{
						ParameterId = "ProofAssist_CurrentValueUncoveredCheck",
						PageId = "ProofAssist_CurrentValueUncovered",
						LabelId = ProofAssistCurrentUncoveredCheckLabelId(arg)
					}
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantCurrentValueCovered(DtmMethodArgument arg)
		{
			// The label id is computed per call from arg rather than fixed, unlike the
			// fault-current topics.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserB_sId_250527_170226"; 			// Prüfung des Stromsignals im bedeckten Zustand

			topic.Items = new DocumentationItem[]
			{
				new DocumentationItem
				{
					ParameterId = "ProofAssist_CurrentValueCoveredCheck",
					PageId = "ProofAssist_CurrentValueCovered",
					LabelId = ProofAssistCurrentCoveredCheckLabelId(arg)
				}
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantCurrentValueUncovered2(DtmMethodArgument arg)
		{
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserB_sId_250527_170014";  	// Prüfung des Stromsignals im unbedeckten Zustand

			topic.Items = new DocumentationItem[]
			{
				new DocumentationItem
				{
					ParameterId = "ProofAssist_CurrentValueUncovered2Check",
					PageId = "ProofAssist_CurrentValueUncovered2",
					LabelId = ProofAssistCurrentUncoveredCheckLabelId(arg)
				}
			};
			return topic;
		}

		private static DocumentationTopic ProofTestAssistantSimulatedValue(DtmMethodArgument arg)
		{
			// The simulation value item is flagged numeric and has no page, unlike the check item
			// above it.
			DocumentationTopic topic = new DocumentationTopic();
			topic.Part = DocumentationTopic.DocuPart.Test;
			topic.HeaderId = "UserE_sId_170127_135147"; 			// Prüfung des Signals bei simuliertem Levelwert
			topic.Items = new DocumentationItem[]
			{
				new DocumentationItem() { ParameterId = "ProofAssist_SimulatedValueCheck", PageId = "ProofAssist_SimulateLevel", LabelId = "UserB_sId_250808_074730"},
				new DocumentationItem() { ParameterId = "ProofAssist_SimulationValue", IsNumericValue = true, LabelId = "UserF_sId_166"},
			};
			return topic;
		}

	        // 'SIL' variants of the standard assistants methods

			[DtmFunctionAttribute("Verzweigung SIL Verify&Lock")]
			[UsedVariables("")]
			[UsedFunctions("")]
			public override bool BranchActionSilVerifyAndLock(DtmMethodArgument arg)
			{
				// Returns whether the wizard may move from the current page, WizardData.Name, to
				// arg.ValueToCheck. Each listed page has one forward target, taken when its check
				// variable is exactly 1, and SetupAssist_FunctionTestFalse, taken for every other
				// value; for example, SetupAssist_SnrCheck 0 or 2 sends SetupAssist_SnrIdentical
				// to SetupAssist_FunctionTestFalse. The forward chain runs StringIdentical,
				// SnrIdentical, VerifySafetyParams, VerifyNotSafetyParams and SilLock_Finish, with
				// FalseSignal also leading to VerifySafetyParams.
				bool flag = false;
				// Without wizard data, or for an unlisted page or candidate, the flag stays false.
				if (arg.WizardData != null)
				{
					switch (arg.WizardData.Name)
					{
						case "SetupAssist_StringIdentical":
							if ("SetupAssist_SnrIdentical" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt == 1);
							}
							if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt != 1);
							}
							break;
						case "SetupAssist_SnrIdentical":
							if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt == 1);
							}
							if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt != 1);
							}
							break;
						case "SetupAssist_FalseSignal":
							if ("SetupAssist_VerifySafetyParams" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt == 1);
							}
							if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt != 1);
							}
							break;
						case "SetupAssist_VerifySafetyParams":
							if ("SetupAssist_VerifyNotSafetyParams" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt == 1);
							}
							if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt != 1);
							}
							break;
						case "SetupAssist_VerifyNotSafetyParams":
							if ("SilLock_Finish" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt == 1);
							}
							if ("SetupAssist_FunctionTestFalse" == arg.ValueToCheck)
							{
								flag = (arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt != 1);
							}
							break;
					}
				}
				return flag;
			}

			[DtmFunctionAttribute("Text für die Meldung beim Abbrechen des Assistenten")]
			[UsedVariables("")]
			[UsedFunctions("")]
			public string SetupAssistCancelPageLabel(DtmMethodArgument arg)
			{
				// Returns the dictionary id of the cancel message rather than its text.
				return "UserA_sId_210916_162008";
			}

			[DtmFunctionAttribute("")]
			[UsedVariables("")]
			[UsedFunctions("")]
			public string SetupAssistDocumentationNoteLabel(DtmMethodArgument arg)
			{
				string note = string.Empty;
				// The service record path from the start options is passed as an argument to the
				// dictionary text, so the returned note is built with that path.
				string recordsPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
				note = arg.Dictionary.Text("UserA_sId_210331_110253",recordsPath);
				return note;
			}

		public override void SetupAssistVariablesSetToDefault(DtmMethodArgument arg, bool startAssist)
		{
			// Only a fresh start clears the five check results, and each is then 0, which
			// BranchActionSilVerifyAndLock routes to SetupAssist_FunctionTestFalse. With false the
			// checks survive, and only picture info, note and location are cleared.
			if (startAssist)
			{
				arg.Variables.GetVariable("SetupAssist_SnrCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_StringCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_SafetyParamsCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_NotSafetyParamsCheck").ValueInt = 0;
				arg.Variables.GetVariable("SetupAssist_FalseSignalCheck").ValueInt = 0;
			}
			arg.Variables.GetVariable("SetupAssist_PictureInfo").ValueStr = "";
			arg.Variables.GetVariable("SetupAssist_Note").ValueStr = "";
			arg.Variables.GetVariable("SetupAssist_Location").ValueStr = "";
		}

		/// <summary>
		/// Members take the values 0 to 7 in declaration order. The stored application integer is
		/// cast to this enum, and the names level and pointLevel appear in sequence names, so
		/// reordering or renaming members changes both the mapping and the lookups.
		/// </summary>
		public enum Applications
		{
			undefined,
			level,
			density,
			pointLevel,
			massFlow,
			weighScale,
			xRayAlarm,
			secondaryMode
		}

		/// <summary>
		/// calDynamic is 0 and calStatic is 1 by declaration order.
		/// </summary>
		public enum CalibrationMode
		{
				calDynamic,
				calStatic
		}
	}
}
