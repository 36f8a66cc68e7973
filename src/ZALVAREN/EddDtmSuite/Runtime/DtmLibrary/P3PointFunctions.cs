/*
 * Supplies the device-specific callbacks that carry DtmFunction attributes for one device family.
 * They cover parameter name strings, selection lists for GUI controls, visibility and enable
 * predicates, reset request XML and its confirmation text, simulation pre-fill, import checks and
 * post-read date assembly. Nearly every method reads InstanceVariable values through arg.Variables
 * and builds its answer from a few shared predicates, chiefly IsPoint24 (electronics variant 64),
 * IsThreeWireVersion and the output mode checks, so a change to one of those affects many pages at
 * once. Numeric ids travel between methods: selection ids 4, 28 and 29 link the simulation lists,
 * pre-edit, visibility and post-edit handlers, and a reset id is parsed by ResetInformationXml,
 * whose XML id attribute ResetQuestionText reads back. The test result labels each call
 * GetMetrologyTestResults before reading _metrologyTestResults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PointFunctions : P3Functions
    {
        /// <summary>
        /// The constructor does no setup. Each method takes its inputs from the DtmMethodArgument,
        /// DtmContext or strings passed to that call.
        /// </summary>
        public P3PointFunctions()
        {
        }


        #region enums
        /// <summary>
        /// The numeric values match what ApplicationImpedanceMeasure_Application holds.
        /// IndividualApplicationActivated and MediaAdjustmentVisible compare against
        /// individualApplication (0), and ApplicationList offers ids "1" and "0" for these two
        /// members.
        /// </summary>
        public enum Application
        {
            individualApplication = 0,
            standardApplication = 1
        }

        /// <summary>
        /// The numeric values line up with the ids "0" and "1" that ConfigurationModeList offers,
        /// so a reordering here would have to be mirrored in that list.
        /// </summary>
        public enum ConfigurationMode
        {
            pnp = 0,
            npn = 1,
        }
#endregion enums

        #region Functions
        #region "Free of dependencies"

        #region General Functions
        /// <summary>
        /// The overrides in this group only return the variable names used for the modification
        /// counter and timestamp fields. PostReadModificationDate reads the year-to-second names
        /// directly as literals, so renaming one of them here also needs a matching change there.
        /// </summary>
        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter()
        {
            return "ParameterModificationInfo_GlobalChangeCounter";
        }

        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeYear()
        {
            return "ParameterModificationInfo_GlobalChangeYear";
        }

        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMonth()
        {
            return "ParameterModificationInfo_GlobalChangeMonth";
        }

        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeDay()
        {
            return "ParameterModificationInfo_GlobalChangeDay";
        }

        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeHour()
        {
            return "ParameterModificationInfo_GlobalChangeHour";
        }

        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMinute()
        {
            return "ParameterModificationInfo_GlobalChangeMinute";
        }

        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeSecond()
        {
            return "ParameterModificationInfo_GlobalChangeSecond";
        }
        /// <summary>
        /// Unlike the other names in this group, this one points into the ParameterReset structure
        /// rather than ParameterModificationInfo.
        /// </summary>
        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameResetType()
        {
            return "ParameterReset_ActiveResetType";
        }
        #endregion General Functions


        
        #region GUI
        #region Labels

        /// <summary>
        /// Both teach-in labels are fixed dictionary texts looked up by key through arg.Dictionary.
        /// Neither depends on any device variable.
        /// </summary>
        [DtmFunction("Seite Abgleich mit Medium: Label für Unbedeckt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string TeachIn1Label(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("AuthorA_sId_190312_162303");
        }

        [DtmFunction("Seite Abgleich mit Medium: Label für Bedeckt mit...")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string TeachIn2Label(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("AuthorA_sId_190312_162345");
        }
        
        /// <summary>
        /// Returns the status variable's current value formatted by DocumentationUtil rather than a
        /// fixed text. ServiceCallbackTeachIn writes this variable when the device is not variant
        /// 64, so the label reflects the latest callback.
        /// </summary>
        [DtmFunction("Seite Abgleich mit Medium: Label für aktuellen Status ")]
        [UsedVariables("TeachInStatus_TeachInStatus")]
        [UsedFunctions("")]
        public string TeachInStateLabel(DtmMethodArgument arg)
        {
            string varName = "TeachInStatus_TeachInStatus";            
            string res = DocumentationUtil.FormattedVariableValue(varName, arg);
            return res;
        }

        /// <summary>
        /// This is the variant 64 counterpart. It formats TeachInStatusP24_TeachInStatus, the
        /// variable that ServiceCallbackTeachIn and TeachInApplyEnabled switch to when IsPoint24 is
        /// true.
        /// </summary>
        [DtmFunction("Seite Abgleich mit Medium: Label für aktuellen Status POINT 24 ")]
        [UsedVariables("TeachInStatusP24_TeachInStatus")]
        [UsedFunctions("")]
        public string TeachInStateP24Label(DtmMethodArgument arg)
        {
            string varName = "TeachInStatusP24_TeachInStatus";            
            string res = DocumentationUtil.FormattedVariableValue(varName, arg);
            return res;
        }

        #endregion labels

        #region lists
        /// <summary>
        /// Returns one comma-separated string of three change counter names rather than an array.
        /// The names and the separators are kept exactly as written.
        /// </summary>
        [DtmFunction("Liste der Änderungszähler")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            return "ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
        }

        /// <summary>
        /// Id "1" is Application.standardApplication and id "0" is individualApplication, with
        /// standard listed first. FilterVisibleItems receives GenerateMaxEnumList, so the exported
        /// maximum list and the runtime list start from the same two entries.
        /// </summary>
        [DtmFunction("Auswahl für Anwendung auf Seite Betriebsart und Anwendung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ApplicationList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            SelectionList result = new SelectionList();

            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1559")));
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6359")));

            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        [DtmFunction("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart")]
        [DDExportableUnitList()]
        public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            // The unit table is chosen by the context's UnitTableSelection. The names shown for
            // each code therefore come from that table, not from the HART table.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList result = new SelectionList();
            // Size is fixed to "2" before the codes are filtered, so it stays "2" even when
            // CheckSiLimited returns fewer codes.
            result.Size = "2";

            // HART unit codes 32 and 33 are translated into codes of the context's unit table.
            // Each list item's id is the translated code, not the HART code.
            int[] gridValues = new int[] { UnitList.GetUnitCodeFromHart(32, arg.Context), UnitList.GetUnitCodeFromHart(33, arg.Context) };
            // May drop entries when the device limits units to SI, so the list can end up shorter
            // than two.
            gridValues = CheckSiLimited(gridValues, arg);

            // The items keep the order of gridValues after filtering. If the SI check removes both
            // codes, the loop does not run and an empty list is returned.
            for (int i = 0; i < gridValues.Length; i++)
            {
                result.Items.Add(new SelctionListItem(gridValues[i].ToString(), unitList.Unit(gridValues[i])));
            }
            return result;
        }

        /// <summary>
        /// Builds on TemperatureUnitList, so it inherits the same two entries, the same SI
        /// filtering and the same texts. Only the numeric values of the items change afterwards.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("TemperatureUnitList,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList()]
        public SelectionList TemperatureUnitListPA(DtmMethodArgument arg)
        {
            UnitList returnUnitList = new UnitList(UnitList.Table.HART);
            // Takes the temperature list, including any SI limitation, and converts each entry's
            // code to its PB code in place.
            SelectionList result = TemperatureUnitList(arg);

            foreach (SelctionListItem item in result.Items)
            {
                // Each item's NumValue, a code from the context's unit table, is passed with the
                // target "PB". The returned code is written back into the same item, so its text
                // still comes from TemperatureUnitList.
                int hartCode = UnitList.GetUnitCodeFromHart(item.NumValue, "PB");
                item.NumValue = hartCode;
            }
            return result;
        }

        /// <summary>
        /// Offers two dictionary texts under ids 0 and 1. They are filtered through
        /// FilterVisibleItems like the other exportable lists.
        /// </summary>
        [DtmFunction("Stromausgang: Ausgangskennlinie")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList CurrentModeList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorB_sId_438")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authorB_sId_439")));

            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// The ids are 0 and 4, not 0 and 1, so a stored value of 4 selects the second entry. The
        /// labels are literal strings with no dictionary lookup, so they are the same in every
        /// language.
        /// </summary>
        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("0", "< 3.6 mA"));
            result.Items.Add(new SelctionListItem("4", "> 21 mA"));
            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Ids 0 and 1 equal ConfigurationMode.pnp and ConfigurationMode.npn. Unlike most lists
        /// here, it is returned without FilterVisibleItems, so the runtime and maximum lists are
        /// identical.
        /// </summary>
        [DtmFunction("Liste für Transistorfunktion")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ConfigurationModeList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_180508_084651")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_180508_084713")));
            return result;
        }

        /// <summary>
        /// Code 64 here is the same value that IsPoint24 tests for. Every other variant, including
        /// 50 and the 48 checked by NumberOfOutputsList, counts as not 24 in the rest of the class.
        /// </summary>
        [DtmFunction("Mögliche Elektronikausführungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList ElectronicsVariantList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "2";
            result.Items.Add(new SelctionListItem("50", "VEGAPOINT 20/30 series"));
            result.Items.Add(new SelctionListItem("64", "VEGAPOINT 24"));

            return result;
        }
        
        /// <summary>
        /// The variables are read only on the runtime branch. Building the maximum list never
        /// touches arg.Variables, so it works without device data.
        /// </summary>
        [DtmFunction("Mögliche Anzahl Ausgänge")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList NumberOfOutputsList(DtmMethodArgument arg)
        {
            // The item ids equal the output counts they stand for, "1" and "2".
            SelectionList result = new SelectionList();
            result.Size = "2";

            if (arg.GenerateMaxEnumList == true)
            {
                result.Items.Add(new SelctionListItem("1", "1"));
                result.Items.Add(new SelctionListItem("2", "2"));
            }
            else
            {
                // At runtime, variant 48 offers one output, and every other variant offers one or
                // two. The maximum list always has both.
                if (arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt == 48)
                {
                    result.Items.Add(new SelctionListItem("1", "1"));
                }
                else
                {
                    result.Items.Add(new SelctionListItem("1", "1"));
                    result.Items.Add(new SelctionListItem("2", "2"));
                }
            }
            return result;
        }

        /// <summary>
        /// Modes 0 and 1 are the values that IsOutputNWithHystereses accept, and modes 2 and 3 are
        /// the ones that IsOutputNWithWindow accept. This list and those four checks must stay
        /// aligned.
        /// </summary>
        [DtmFunction("Mögliche Funktionen auf Schaltausgang 1/2")]
        [UsedVariables("")]
        [UsedFunctions("IsNotPoint24,IndividualApplicationActivated")]
        [DDExportableList()]
        public SelectionList VDMAOutputModeList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "1";

            // The two hysteresis modes are added unconditionally, so they appear on every variant.
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_200303_150422")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_200303_150457")));
            // Window modes 2 and 3 are offered only when the device is not the 24 variant.
            // VDMAOutputModeListP24 has only modes 0 and 1.
            result.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("AuthorA_sId_220802_134033")), IsNotPoint24, arg);
            result.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("AuthorA_sId_220802_134056")), IsNotPoint24, arg);

            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Has the same first two entries and texts as VDMAOutputModeList, without the conditional
        /// window modes. On variant 64, GetSwitchingOutputOverlay therefore builds names starting
        /// with HNO24 or HNC24 as long as the stored mode came from this list.
        /// </summary>
        [DtmFunction("Mögliche Funktionen auf Schaltausgang 1/2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList VDMAOutputModeListP24(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "1";

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_200303_150422")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_200303_150457")));

            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Builds one SimulationItem per visible switching output, at most two. Each item carries
        /// the live value variable name, a dictionary key and the index that Vvo3IndexNo resolves
        /// for the device type id.
        /// </summary>
        [DtmFunction("Simulierbare werte")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput1Visible,SwitchingOutput2Visible,SwitchingOutputP24_1Visible,SwitchingOutputP24_2Visible")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceTypeId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceTypeId.MeasType;
            ArrayList ar = new ArrayList();
            // Each output is offered once, whether it is visible through the standard check or the
            // 24-variant check.
            if (SwitchingOutput1Visible(arg) || SwitchingOutputP24_1Visible(arg))
                ar.Add(new SimulationItem("SwitchingState1_Value", "AuthorB_sId_160502_111933", P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState1, arg.Context.DeviceTypeId), 0));
            if (SwitchingOutput2Visible(arg) || SwitchingOutputP24_2Visible(arg))
                ar.Add(new SimulationItem("SwitchingState2_Value", "AuthorB_sId_160502_112028", P3Functions.Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState2, arg.Context.DeviceTypeId), 0));

            // The ArrayList is copied into a typed array. With no visible output the result is an
            // empty array, not null.
            SimulationItem[] res = new SimulationItem[ar.Count];
            ar.CopyTo(res);
            return res;

        }

        /// <summary>
        /// Each entry is attached to its visibility predicate through AddExt, and
        /// FilterVisibleItems then drops the hidden ones at runtime. If neither switching output is
        /// visible, the runtime list is empty.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput1Visible,SwitchingOutput2Visible")]
        [DDExportableList]
		public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
		{
			SelectionList result = new SelectionList();
            // Ids 28 and 29 must match GetMeasuredValueVariable,
            // PreEditSimulationMeasuredValueSelection_ToTTerminal and SimulationValueVisible.
            result.Items.AddExt(new SelctionListItem("28", arg.Dictionary.Text("AuthorD_sId_180706_152533")),new BoolFunction(SwitchingOutput1SimulationVisible), arg); 
            result.Items.AddExt(new SelctionListItem("29", arg.Dictionary.Text("AuthorB_sId_160502_112028")), new BoolFunction(SwitchingOutput2SimulationVisible), arg);
			
			return result.FilterVisibleItems(arg.GenerateMaxEnumList);
		}
        
		/// <summary>
		/// The two variant checks are mutually exclusive, because one requires IsNotPoint24 and the
		/// other IsPoint24. At most one of them can supply the true.
		/// </summary>
		[DtmFunction("Sichtbarkeit für simulierbare Messwerte auf Seite Simulation")]
		[UsedVariables("")]
		[UsedFunctions("SwitchingOutput1Visible,SwitchingOutputP24_1Visible")]
		public bool SwitchingOutput1SimulationVisible(DtmMethodArgument arg)
		{
            return (SwitchingOutput1Visible(arg) || SwitchingOutputP24_1Visible(arg));
		}

        /// <summary>
        /// Output 2 needs NumberOfOutputs equal to 2 on either variant. The variant only decides
        /// which of the two checks returns true.
        /// </summary>
        [DtmFunction("Sichtbarkeit für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,SwitchingOutputP24_2Visible")]
        public bool SwitchingOutput2SimulationVisible(DtmMethodArgument arg)
        {
            return (SwitchingOutput2Visible(arg) || SwitchingOutputP24_2Visible(arg));
        }

        /// <summary>
        /// Unlike the other simulation list, all three ids are added without predicates. Id 4 is
        /// the current input, which PostEditSimulationEnabled_IoTTerminal and
        /// GetMeasuredValueVariable handle.
        /// </summary>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList Simulation_MeasuredValueList_IoTTerminal(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("authorC_sId_97")));
            result.Items.Add(new SelctionListItem("28", arg.Dictionary.Text("AuthorD_sId_190509_105303")));
            result.Items.Add(new SelctionListItem("29", arg.Dictionary.Text("AuthorD_sId_190509_105310")));
            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Four states under ids 0 to 3, returned without FilterVisibleItems. CoveredState_Value is
        /// one of the values that IsMeasuredValueListFunction marks for display through a list.
        /// </summary>
        [DtmFunction("Zustand der Messspitze")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList CoveredStateValueList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "1";

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_160504_140722")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_160504_140715")));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorA_sId_190918_154200")));
            result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorA_sId_190918_154224")));
            return result;
        }

        /// <summary>
        /// Uses the same texts in the same order as CoveredStateValueList, but Size is "2" instead
        /// of "1".
        /// </summary>
        [DtmFunction("Zustand der Messspitze")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList CoveredStateValueList_IOlink(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "2";

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_160504_140722")));
            // This is the same four states as CoveredStateValueList, scaled by 256. For example,
            // state 1 becomes 256 and state 3 becomes 768.
            result.Items.Add(new SelctionListItem("256", arg.Dictionary.Text("AuthorB_sId_160504_140715")));
            result.Items.Add(new SelctionListItem("512", arg.Dictionary.Text("AuthorA_sId_190918_154200")));
            result.Items.Add(new SelctionListItem("768", arg.Dictionary.Text("AuthorA_sId_190918_154224")));
            return result;
        }

        /// <summary>
        /// Status ids run from 0 to 8. TeachInApplyEnabled enables the apply button only at id 3,
        /// so renumbering this list changes when applying is possible.
        /// </summary>
        [DtmFunction("Status: Abgleich mit Medium")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList TeachInStatusList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "2";

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_190129_072634")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_190129_072801")));
            result.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorA_sId_190129_072853")));
            result.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorA_sId_190129_073053")));
            result.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("AuthorA_sId_190215_110329")));
            result.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("AuthorA_sId_190215_111115")));
            result.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("AuthorA_sId_201105_100327")));
            result.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("AuthorA_sId_201105_100344")));
            result.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("AuthorA_sId_201105_100359")));
            return result;
        }

        /// <summary>
        /// Ids 0 and 1 are the values that TeachInP24CommonVisible and TeachInP24SeparateVisible
        /// test on TeachInAdjustmentP24_Adjustment. Id 0 shows the common buttons and id 1 shows
        /// the separate ones.
        /// </summary>
        [DtmFunction("Abgleich mit Medium bei POINT 24: Ausgänge abgleichen gemeinsam/getrennt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList TeachInAdjustmentP24List(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "1";

            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_201105_111525")));
            result.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_211129_161543")));
            return result;
        }

        /// <summary>
        /// Id 0 is a dictionary text and ids 1 to 8 are the literal letters A to H. For example, id
        /// 3 shows "C" and id 8 shows "H".
        /// </summary>
        [DtmFunction("Auswahl des Signaltyps")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList TeachInUsedSignalList(DtmMethodArgument arg)
        {
            SelectionList result = new SelectionList();
            result.Size = "1";
            result.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorB_sId_81")));
            result.Items.Add(new SelctionListItem("1", "A"));
            result.Items.Add(new SelctionListItem("2", "B"));
            result.Items.Add(new SelctionListItem("3", "C"));
            result.Items.Add(new SelctionListItem("4", "D"));
            result.Items.Add(new SelctionListItem("5", "E"));
            result.Items.Add(new SelctionListItem("6", "F"));
            result.Items.Add(new SelctionListItem("7", "G"));
            result.Items.Add(new SelctionListItem("8", "H"));
            return result;
        }

        /// <summary>
        /// Unlike most checks in this class, this one tolerates a missing variable and returns
        /// false instead of dereferencing it.
        /// </summary>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("DeviceConfig_General_UnitLimitation")]
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            // Starts at false, so the single match below is the only way the result becomes true.
            bool outValue = false;
            InstanceVariable varDevConf = arg.Variables.GetVariable("DeviceConfig_General_UnitLimitation");

            if(varDevConf != null)
            {
                // Limitation is on only for value 2. A missing variable means it is off.
                if(varDevConf.ValueInt == 2)
                    outValue = true;
            }
            return outValue;
        }
        #endregion lists
        #region ResetTypes
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            // The items here are built with integer ids, unlike the string ids used in the other
            // lists.
            SelectionList result = new SelectionList();
            
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The exported maximum list uses the bare values 4 and 2. At runtime the same texts
            // carry 1004 and 1002, so ResetInformationXml sees parameter resets with values 4 and
            // 2.
            if (arg.GenerateMaxEnumList == true)
            {
                result.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("authorC_sId_238")));
                result.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("authorC_sId_239")));

            }
            else
            {
                // The first entry is offered only when the device reports the shipping state as
                // available (value 1).
                if (arg.Variables.GetVariable("ShippingStateAvailable_IsShippingStateAvailable").ValueInt == 1)
                    result.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("authorC_sId_238")));

                // The second reset is always offered at runtime, so the runtime list holds one or
                // two items depending on the shipping state flag.
                result.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("authorC_sId_239")));
            }

            return result.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
        
        /// <summary>
        /// Turns a numeric reset id into a single reset element. The range of the id picks the
        /// device structure through Vvo3IndexNo, the remainder above the range base becomes the
        /// value, and each range has its own upload mode. Ids of 1000 or less produce an empty
        /// string instead of XML.
        /// </summary>
        [DtmFunction("XML Info für Reset-Job")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            // Index 0 stays for any group id with no matching case. For example, 5003 shifts to
            // 5002, matches nothing and is sent with index 0. The same happens for 4001, which
            // takes the group branch and shifts to 4000.
            int index = 0;
            int value = 1;

            // Throws on a non-numeric id. Ranges are tested from the top down, so every value
            // above 4000 takes the group branch, including 5001 to 5017.
            int resetType = int.Parse(resetTypeStr);
            int uploadMode = 0;

            //Parametergruppenreset
            if (resetType > 4000)
            {
                // The group ids are shifted down by one before matching. For example, 5001 maps to
                // case 5000 and 5016 maps to case 5015. ResetQuestionText applies the same shift,
                // so both switches must be changed together.
                switch (resetType - 1)
                {
                    // The group cases each resolve a different min/max reset structure for the
                    // device type id. Adding a group reset means adding a case here and the
                    // matching case in ResetQuestionText, both written as the id minus one.
                    case 5000:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                        break;
                    // Messwerte                    
                    case 5005:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorTemperatureValue, context.DeviceTypeId);
                        break;
                    case 5012:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValuePairAmplitude, context.DeviceTypeId);
                        break;
                    case 5013:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValuePairFrequency, context.DeviceTypeId);
                        break;
                    case 5015:                        
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValueDegreeOfCoverageP24, context.DeviceTypeId);
                        break;
                    case 5016:
                        index = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxValueDegreeOfCoverageOut2P24, context.DeviceTypeId);
                        break;
                    // A group id of 5015 lands here and leaves index at 0, so the request carries
                    // index 0 with value 1.
                    case 5014:
                        break;

                }
                // Group resets always send value 1 and upload mode 0, whatever the id.
                value = 1;
            }
            //Trend
            else if (resetType > 3000)
            {
                index = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
                // The remainder above the range base becomes the value sent. For example, 3005
                // gives value 5 with upload mode 1.
                value = resetType - 3000;
                uploadMode = 1;
            }
            //Linearisierungskennlinie
            else if (resetType > 2000)
            {
                // For example, 2003 resolves ResetLinearizationCurve, sends value 3 and upload
                // mode 1, which is the same upload mode the trend range uses.
                index = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                value = resetType - 2000;
                uploadMode = 1;
            }
            //Parameter
            else if (resetType > 1000)
            {
                // The parameter range is the only one that sends upload mode 2.
                index = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
                // For example, 1004 from ResetSelectionList gives value 4 and upload mode 2, and
                // 1002 gives value 2.
                value = resetType - 1000;
                uploadMode = 2;
            }
            else
                return "";

            // The id attribute carries the unshifted resetType, which ResetQuestionText reads
            // back.
            return String.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", index, value, resetType, uploadMode);
        }

        /// <summary>
        /// Reads back the id attribute of the element built by ResetInformationXml and picks the
        /// confirmation text from it. The index, value and upload attributes are not read.
        /// </summary>
        [DtmFunction("Text für Sicherheitsabfrage vor Reset")]
        [UsedVariables("SubDeviceType")]
        [UsedFunctions("")]
        public override string ResetQuestionText(string resetInfo, InstanceVariables devData, TextProvider dictionary, DtmContext context)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, the reset XML cannot pull in external entities or documents.
            doc.XmlResolver = null;
            // A string that is not well-formed XML makes LoadXml throw, so the caller must pass
            // the output of ResetInformationXml unchanged.
            doc.LoadXml(resetInfo);
            // Throws if the id attribute is missing or is not numeric.
            int id = int.Parse(doc.DocumentElement.GetAttribute("id"));
            // This is the same minus-one shift used in ResetInformationXml, so 4001 matches case
            // 4000 and 5006 matches case 5005.
            if (id > 4000)
                id--;

            string text = "";
            // After the shift, original ids 4000, 4001, 5001, 5006, 5007, 5013, 5014, 5016 and
            // 5017 share the first text. Ids 5008 and 5009 share the second text, and 5010 gets
            // the third.
            switch (id)
            {
                case 4000:
                case 5000:
                case 5005:                    
                case 5006:
                case 5012:
                case 5013:
                case 5015:
                case 5016:
                    text = dictionary.Text("authorB_sId_130610_133213");
                    break;
                case 5007:
                case 5008:
                    text = dictionary.Text("authorC_sId_45");
                    break;
                case 5009:
                    text = dictionary.Text("authorB_sId_140206_094936");
                    break;
                // Parameter, linearization and trend resets (1001 to 4000) all fall through to the
                // generic question.
                default:
                    text = dictionary.Text("authorC_sId_243");
                    break;
            }

            return text;
        }
        #endregion ResetTypes
        #endregion GUI
        #region General

        /// <summary>
        /// True only when ApprovalWhg equals 1. DeviceFunctionTestFunctionAvailable and
        /// WHGProofTestFunctionAvailable both combine this check with IsOnline.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite Funktionstest nur bei WHG-Geräten")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("")]
        public bool ProofTestVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1);
        }

        /// <summary>
        /// Returns false for every device of this class, independent of any variable.
        /// </summary>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false; //Point
        }

        /// <summary>
        /// Always true. ConfigPageName supplies the name of the page that this enables.
        /// </summary>
        [DtmFunction("Konfigurationsseite existiert für diesen Device-Type")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.AdaptDtm)]
        public override bool ConfigPageVisible(DtmContext context)
        {
            return true;
        }

        /// <summary>
        /// Always false, consistent with IsTimeUploadSupported, which also returns false.
        /// </summary>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Follows IsNotPoint24, so variant 64 reports this value as unavailable.
        /// ImpedanceCurveAvailable and ServiceRecordingGetElements split on the same test.
        /// </summary>
        [DtmFunction("gibt an ob die Messzellentemperatur vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool FrontEndTemperatureAvailable(DtmMethodArgument arg)
        {
            return IsNotPoint24(arg);
        }
        
        /// <summary>
        /// Ignores subDeviceTypeId and returns true for every type.
        /// </summary>
        [DtmFunction("Gibt an ob eine Serviceaufzeichnung möglich ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }
    
        [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool SerialnumberAsciiAvailable()
        {
            return true;
        }

        [DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConnectionStateAvailable()
        {
            return true;
        }

        /// <summary>
        /// Returns false for every context passed in.
        /// </summary>
        [DtmFunction("Kein Elektroniktausch bei Lagergeräten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return false;
        }

        /// <summary>
        /// The returned page name matches the prefix of ConfigurationPoint2xEnabled, which controls
        /// whether that page can be edited.
        /// </summary>
        [DtmFunction("Name der Konfigurationsseite")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.AdaptDtm)]
        public override string ConfigPageName(DtmContext context)
        {
            return "ConfigurationPoint2x";
        }
        #endregion General
        
        #endregion "Free of dependencies"

        #region Depends on
        /// <summary>
        /// Compares with Application.individualApplication (0). Standard (1) and any unknown value
        /// give false. MediaAdjustmentVisible applies the identical test, so both change together
        /// if the enum changes.
        /// </summary>
        [DtmFunction("Benutzerdefinierte Anwendung ausgewählt")]
        [UsedVariables("ApplicationImpedanceMeasure_Application")]
        [UsedFunctions("")]
        public bool IndividualApplicationActivated(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ApplicationImpedanceMeasure_Application").ValueInt == (int)Application.individualApplication)
                return true;
            else
                return false;
        }


        /// <summary>
        /// ElectronicsVariantName maps the numeric variant to a name, and only two names count as
        /// three-wire. Visibility of output 1 on both variants depends on this result.
        /// </summary>
        [DtmFunction("3-Leiter Ausführung")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("ElectronicsVariantName")]
        public bool IsThreeWireVersion(DtmMethodArgument arg)
        {
            string varInfo = ElectronicsVariantName(arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt);
 

            // A three-wire device is recognized only by these two variant names.
            return (varInfo == "IMP-3LB" || varInfo == "P24-3LB");
        }

        [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAccesProtectionV2()
        {
            return true;
        }

        /// <summary>
        /// Output 1 visibility does not look at the output count. A three-wire device on any
        /// variant other than 64 always shows it, and SwitchingOutputP24_1Visible is the variant 64
        /// counterpart.
        /// </summary>
        [DtmFunction("Schaltausgang sichtbar, wenn 3-Leiter Ausführung")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool SwitchingOutput1Visible(DtmMethodArgument arg)
        {
            return ((IsThreeWireVersion(arg)) && (IsNotPoint24(arg)));
        }

        /// <summary>
        /// Unlike output 1, output 2 visibility does not require IsThreeWireVersion. Only the
        /// output count and the variant matter.
        /// </summary>
        [DtmFunction("2.Schaltausgang sichtbar, wenn 2 Ausgänge sichtbar sind")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("")]
        public bool SwitchingOutput2Visible(DtmMethodArgument arg)
        {
            // Output 2 requires exactly two outputs and the non-24 variant. The P24 counterpart
            // below covers the 24 variant.
            return ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2) && (IsNotPoint24(arg)));
        }

        /// <summary>
        /// Mirrors SwitchingOutput1Visible with IsPoint24 in place of IsNotPoint24. MeasValueList
        /// uses it to list SwitchingState1_Value on variant 64.
        /// </summary>
        [DtmFunction("Schaltausgang sichtbar, wenn 3-Leiter Ausführung")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool SwitchingOutputP24_1Visible(DtmMethodArgument arg)
        {
            return (IsThreeWireVersion(arg) && IsPoint24(arg));
        }

        /// <summary>
        /// Many checks follow this one: TeachInP24CommonVisible, Output24_2HNxVisible,
        /// OutputP24_2HNxIndividualVisible, MeasValueList and SwitchingOutput2AllVisible.
        /// </summary>
        [DtmFunction("2.Schaltausgang sichtbar, wenn 2 Ausgänge sichtbar sind")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("")]
        public bool SwitchingOutputP24_2Visible(DtmMethodArgument arg)
        {
            return ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2) && (IsPoint24(arg)));
        }

        /// <summary>
        /// The two checks split on IsPoint24, so this is true exactly when NumberOfOutputs is 2,
        /// whatever the variant. The metrology assistant branch and TestOutput2SimulationVisible
        /// rely on it.
        /// </summary>
        [DtmFunction("2.Schaltausgang bei WHG-Wiederholungsprüfung sichtbar, wenn 2 Ausgänge sichtbar sind")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("")]
        public bool SwitchingOutput2AllVisible(DtmMethodArgument arg)
        {
            return (SwitchingOutputP24_2Visible(arg) || SwitchingOutput2Visible(arg));
        }


        [DtmFunction("Anwendung mit Hysteresefunktion")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool IsOutput1WithHystereses(DtmMethodArgument arg)
        {
            bool retVal = false;

            // Modes 0 and 1 are hysteresis and modes 2 and 3 are window. Any other value makes
            // both this check and IsOutput1WithWindow return false.
            switch (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt)
            {
                case 0: 
                case 1:
                    retVal = true;
                    break;
                case 2:
                case 3:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// This is the exact complement of IsOutput1WithHystereses for modes 0 to 3.
        /// Output1FNxVisible and Output1FNxIndividualVisible use it to show the window settings.
        /// </summary>
        [DtmFunction("Anwendung mit Fensterfunktion")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool IsOutput1WithWindow(DtmMethodArgument arg)
        {
            bool retVal = false;

            switch (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt)
            {
                case 0:
                case 1:
                    retVal = false;
                    break;
                case 2:
                case 3:
                    retVal = true;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Read by Output2HNxVisible, Output24_2HNxVisible and the individual-application variants.
        /// It looks only at VDMAOutputMode2_mode and never at the mode of output 1.
        /// </summary>
        [DtmFunction("Anwendung mit Hysteresefunktion")]
        [UsedVariables("VDMAOutputMode2_mode")]
        [UsedFunctions("")]
        public bool IsOutput2WithHystereses(DtmMethodArgument arg)
        {
            bool retVal = false;

            // This follows the same mode mapping as output 1. An unknown mode hides both the
            // hysteresis and the window controls.
            switch (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt)
            {
                case 0: 
                case 1:
                    retVal = true;
                    break;
                case 2:
                case 3:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Used only by Output2FNxVisible and Output2FNxIndividualVisible, and both also require
        /// SwitchingOutput2Visible. Window settings for output 2 therefore never show on variant
        /// 64.
        /// </summary>
        [DtmFunction("Anwendung mit Fensterfunktion")]
        [UsedVariables("VDMAOutputMode2_mode")]
        [UsedFunctions("")]
        public bool IsOutput2WithWindow(DtmMethodArgument arg)
        {
            bool retVal = false;
            switch (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt)
            {
                case 0:
                case 1:
                    retVal = false;
                    break;
                case 2:
                case 3:
                    retVal = true;
                    break;
            }
            return retVal;
        }

        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTimeUploadSupported()
        {
            return false;
        }

        /// <summary>
        /// The whole variant split rests on this test: value 64 of
        /// ElectronicsInformation_ElectronicsVariant, the same code that ElectronicsVariantList
        /// offers. Any other value, such as 48 or 50, counts as not 24.
        /// </summary>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("")]
        public bool IsPoint24(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt == 64;
        }
        /// <summary>
        /// Defined as the negation, so for any one variable value exactly one of IsPoint24 and
        /// IsNotPoint24 is true. VDMAOutputModeList passes this method to AddExt as the predicate
        /// for the window modes.
        /// </summary>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("")]
        public bool IsNotPoint24(DtmMethodArgument arg)
        {
            return !IsPoint24(arg);
        }

        #region Visible

        [DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
        {
            return true;
        }
        /// <summary>
        /// Visible only for the individual application (value 0). Choosing the standard entry of
        /// ApplicationList hides this page.
        /// </summary>
        [DtmFunction("Sichtbarkeit der Seite 'Abgleich mit Medium'")]
        [UsedVariables("ApplicationImpedanceMeasure_Application")]
        [UsedFunctions("")]
        public bool MediaAdjustmentVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ApplicationImpedanceMeasure_Application").ValueInt == (int)Application.individualApplication);
        }


        /// <summary>
        /// Requires three-wire and a window mode, but not IsNotPoint24. On variant 64 it is true
        /// only if mode 2 or 3 is stored, and VDMAOutputModeListP24 does not offer those modes.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang für Fenster")]
        [UsedVariables("")]
        [UsedFunctions("IsThreeWireVersion,IsApplicationWithWindow")]
        public bool Output1FNxVisible(DtmMethodArgument arg)
        {
            return IsThreeWireVersion(arg) && IsOutput1WithWindow(arg);
        }

        [DtmFunction("Sichtbarkeit: Ausgang für Fenster")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithWindow")]
        public bool Output2FNxVisible(DtmMethodArgument arg)
        {
            return SwitchingOutput2Visible(arg) && IsOutput2WithWindow(arg);
        }

        /// <summary>
        /// Adds the individual-application condition to the test of Output1FNxVisible. In the
        /// standard application these controls stay hidden even in a window mode.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang für Fenster")]
        [UsedVariables("")]
        [UsedFunctions("IsThreeWireVersion,IsApplicationWithWindow,IndividualApplicationActivated")]
        public bool Output1FNxIndividualVisible(DtmMethodArgument arg)
        {
            return IsThreeWireVersion(arg) && IsOutput1WithWindow(arg) && IndividualApplicationActivated(arg);
        }

        [DtmFunction("Sichtbarkeit: Ausgang für Fenster")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithWindow,IndividualApplicationActivated")]
        public bool Output2FNxIndividualVisible(DtmMethodArgument arg)
        {
            return SwitchingOutput2Visible(arg) && IsOutput2WithWindow(arg) && IndividualApplicationActivated(arg);
        }

        /// <summary>
        /// Depends only on the mode, not on three-wire or variant, so it is true for modes 0 and 1
        /// even when no switching output is visible. GetSwitchingOutputOverlay uses it to choose
        /// the HNx timer names for output 1.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang 1 für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationWithHystereses")]
        public bool Output1HNxVisible(DtmMethodArgument arg)
        {
            return IsOutput1WithHystereses(arg);
        }

        /// <summary>
        /// Restricted to variants other than 64 through SwitchingOutput2Visible.
        /// Output24_2HNxVisible is the variant 64 counterpart, and at most one of the two is true.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithHystereses")]
        public bool Output2HNxVisible(DtmMethodArgument arg)
        {
            return SwitchingOutput2Visible(arg) && IsOutput2WithHystereses(arg);
        }
        /// <summary>
        /// Uses the same mode test as Output2HNxVisible but gates it with
        /// SwitchingOutputP24_2Visible, so it can be true only on variant 64 with two outputs.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithHystereses")]
        public bool Output24_2HNxVisible(DtmMethodArgument arg)
        {
            return SwitchingOutputP24_2Visible(arg) && IsOutput2WithHystereses(arg);
        }

        /// <summary>
        /// Output 1 hysteresis settings for the individual application need only a hysteresis mode
        /// and value 0 of the application variable. No output visibility check is applied.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Ausgang 1 für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("IsApplicationWithHystereses,IndividualApplicationActivated")]
        public bool Output1HNxIndividualVisible(DtmMethodArgument arg)
        {
            return IsOutput1WithHystereses(arg) && IndividualApplicationActivated(arg);
        }

        [DtmFunction("Sichtbarkeit: Ausgang für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithHystereses,IndividualApplicationActivated")]
        public bool Output2HNxIndividualVisible(DtmMethodArgument arg)
        {
            return SwitchingOutput2Visible(arg) && IsOutput2WithHystereses(arg) && IndividualApplicationActivated(arg);
        }
        [DtmFunction("Sichtbarkeit: Ausgang für Hysterese")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput2Visible,IsApplicationWithHystereses,IndividualApplicationActivated")]
        public bool OutputP24_2HNxIndividualVisible(DtmMethodArgument arg)
        {
            return SwitchingOutputP24_2Visible(arg) && IsOutput2WithHystereses(arg) && IndividualApplicationActivated(arg);
        }

        /// <summary>
        /// Checks only the output count, so the output 2 mode selector shows on both variants
        /// whenever there are two outputs, the same condition as SwitchingOutput2AllVisible.
        /// </summary>
        [DtmFunction("'Funktion Ausgang 2' sichtbar, wenn 2 Ausgänge vorhanden sind")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool VDMAOutputMode2Visible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2) return true;
            else return false;
        }


        /// <summary>
        /// Shows this info for mode 0 only. Output1HNCInfoVisible covers mode 1, and neither shows
        /// for window modes 2 and 3.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Zusätzliche Info zur Auswahl Funktion Ausgang(OU1): Hysteresfunktion Schließer (HNO)")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool Output1HNOInfoVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt == 0;


        }
        [DtmFunction("Sichtbarkeit: Zusätzliche Info zur Auswahl Funktion Ausgang(OU1): Hysteresefunktion Öffner (HNC)")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool Output1HNCInfoVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt == 1;
        }

        /// <summary>
        /// This is the output 2 counterpart of Output1HNOInfoVisible. It reads VDMAOutputMode2_mode
        /// and is true only for mode 0.
        /// </summary>
        [DtmFunction("Sichtbarkeit: Zusätzliche Info zur Auswahl Funktion Ausgang(OU1): Hysteresfunktion Schließer (HNO)")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool Output2HNOInfoVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt == 0;

        }
        [DtmFunction("Sichtbarkeit: Zusätzliche Info zur Auswahl Funktion Ausgang(OU1): Hysteresefunktion Öffner (HNC)")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool Output2HNCInfoVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt == 1;
        }

        /// <summary>
        /// Uses the same variant split as FrontEndTemperatureAvailable. ServiceRecordingGetElements
        /// adds the impedance curve element only under this same condition.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.AdaptDtm)]
        public override bool ImpedanceCurveAvailable(DtmMethodArgument arg)
        {
            return IsNotPoint24(arg);
        }

        /// <summary>
        /// Ignores subDeviceTypeId and returns false for every type.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            return false;
        }


        #endregion Visible

        #region measured Value
        [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueListFunction(string parName)
        {
            // Matching uses exact, case-sensitive names. DegreeOfCoverageP24_Value,
            // DegreeOfCoverageSwitch2P24_Value and ResonancePoint_Value1 from MeasValueList fall
            // to the default and return false.
            switch (parName)
            {
                case "SwitchingState1_Value": 
                case "SwitchingState2_Value":
                // These values are shown as texts from their assigned lists, not as raw numbers.
                case "CoveredState_Value": 
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region Bluetooth
        [DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool BluetoothVisible(DtmMethodArgument arg)
        {
            return true;
        }
        #endregion        

        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// True only for DisplayType 1. Every other value, including 0, hides the page.
        /// </summary>
        [DtmFunction("Seite Display ist nicht bei allen Geräten sichtbar)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayPageVisible(DtmMethodArgument arg)
        {
            if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 1) return true;
            return false;
        }


        /// Abgleich:
        [DtmFunction("Seite Abgleich mit Medium: Sichtbarkeit für Buttons Getrennter Abgleich für Ausgang 1 u. 2")]
        [UsedVariables("TeachInAdjustmentP24_Adjustment")]
        [UsedFunctions("")]
        public bool TeachInP24SeparateVisible(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("TeachInAdjustmentP24_Adjustment").ValueInt == 1;
        }

        /// <summary>
        /// Both sets can be visible at once. For example, with Adjustment 1 and NumberOfOutputs 1
        /// on variant 64, this method and TeachInP24SeparateVisible both return true.
        /// </summary>
        [DtmFunction("Seite Abgleich mit Medium: Sichtbarkeit für Buttons Gemeinsamer Abgleich für Ausgang 1 u. 2")]
        [UsedVariables("TeachInAdjustmentP24_Adjustment")]
        [UsedFunctions("")]
        public bool TeachInP24CommonVisible(DtmMethodArgument arg)
        {
            // The common adjustment buttons also show when the second output of the 24 variant is
            // not visible, so they appear whatever adjustment mode is set.
            return arg.Variables.GetVariable("TeachInAdjustmentP24_Adjustment").ValueInt == 0 || !SwitchingOutputP24_2Visible(arg);
        }

        /// <summary>
        /// Starts from ColorAssignmentVisible and can only lower the result to false, never raise
        /// it. LedOperationStateBlinkVisible and LedSwitchingState1BlinkVisible repeat the same
        /// pattern on their own variables.
        /// </summary>
        [DtmFunction("Anzeige Blinken für 'Signalisierung Störung'")]
        [UsedVariables("ColorAssignmentStates_DeviceState")]
        [UsedFunctions("ColorAssignmentVisible")]
        public bool LedDeviceStateBlinkVisible(DtmMethodArgument arg)
        {
            bool blinkVisible = ColorAssignmentVisible(arg);
            InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStates_DeviceState");
            if (var != null)
            {
                // State value 7 suppresses the blink control even when the color assignment is
                // visible. A missing variable leaves the visibility unchanged.
                if (var.ValueInt == 7)
                {
                    blinkVisible = false;
                }
            }
            return blinkVisible;
        }

        /// <summary>
        /// Same rule as for the device state: the result is false when the color assignment is
        /// hidden or the operation state value is 7.
        /// </summary>
        [DtmFunction("Anzeige Blinken für 'Betriebszustand'")]
        [UsedVariables("ColorAssignmentStates_OperationState")]
        [UsedFunctions("ColorAssignmentVisible")]
        public bool LedOperationStateBlinkVisible(DtmMethodArgument arg)
        {
            bool blinkVisible = ColorAssignmentVisible(arg);
            InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStates_OperationState");
            if (var != null)
            {
                if (var.ValueInt == 7)
                {
                    blinkVisible = false;
                }
            }
            return blinkVisible;
        }

        /// <summary>
        /// Same rule again, applied to switching state 1. No equivalent check for switching state 2
        /// is defined here.
        /// </summary>
        [DtmFunction("Anzeige Blinken für 'Schaltausgang'")]
        [UsedVariables("ColorAssignmentStates_SwitchingState1")]
        [UsedFunctions("ColorAssignmentVisible")]
        public bool LedSwitchingState1BlinkVisible(DtmMethodArgument arg)
        {
            bool blinkVisible = ColorAssignmentVisible(arg);
            InstanceVariable var = arg.Variables.GetVariable("ColorAssignmentStates_SwitchingState1");
            if (var != null)
            {
                if (var.ValueInt == 7)
                {
                    blinkVisible = false;
                }
            }
            return blinkVisible;
        }

        [DtmFunction("Anzeige Buttons 'Ausgang öffnen' bzw. 'Ausgang schliessen' im WHG-Wiederholungsprüfungassistent")]
        [UsedVariables("SimulationSwitchingState1_OutputState")]
        [UsedFunctions("")]
        public bool OpenOutput1ButtonVisible(DtmMethodArgument arg)
        {
            InstanceVariable var = arg.Variables.GetVariable("SimulationSwitchingState1_OutputState");
            // The open button hides at state 0 and the close button hides at state 1. Any other
            // state shows both.
            return (var.ValueInt != 0);
        }

        [DtmFunction("Anzeige Buttons 'Ausgang öffnen' bzw. 'Ausgang schliessen' im WHG-Wiederholungsprüfungassistent")]
        [UsedVariables("SimulationSwitchingState1_OutputState")]
        [UsedFunctions("")]
        public bool CloseOutput1ButtonVisible(DtmMethodArgument arg)
        {
            InstanceVariable var = arg.Variables.GetVariable("SimulationSwitchingState1_OutputState");
            return (var.ValueInt != 1);
        }

        /// <summary>
        /// The output 2 pair follows the same rule on SimulationSwitchingState2_OutputState. At 0
        /// only the close button shows, and at 1 only the open button shows.
        /// </summary>
        [DtmFunction("Anzeige Buttons 'Ausgang öffnen' bzw. 'Ausgang schliessen' im WHG-Wiederholungsprüfungassistent")]
        [UsedVariables("SimulationSwitchingState2_OutputState")]
        [UsedFunctions("")]
        public bool OpenOutput2ButtonVisible(DtmMethodArgument arg)
        {
            InstanceVariable var = arg.Variables.GetVariable("SimulationSwitchingState2_OutputState");
            return (var.ValueInt != 0);
        }

        [DtmFunction("Anzeige Buttons 'Ausgang öffnen' bzw. 'Ausgang schliessen' im WHG-Wiederholungsprüfungassistent")]
        [UsedVariables("SimulationSwitchingState2_OutputState")]
        [UsedFunctions("")]
        public bool CloseOutput2ButtonVisible(DtmMethodArgument arg)
        {
            InstanceVariable var = arg.Variables.GetVariable("SimulationSwitchingState2_OutputState");
            return (var.ValueInt != 1);
        }

        [DtmFunction("Sichtbarkeit der Info zum notwendigen Firmwareupdate")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool FirmwareUpdateInfoVisible(DtmMethodArgument arg)
        {
            // This has the same composite form as the import check, so it is the 1020000 threshold
            // used there.
            int needCompositeVersion = 102_00_00; //Erste P24 mit Ausgang 2
            // DeviceVersionInfo is built with true as its second argument, as in CheckImportData,
            // and its Composite is compared with the literal. The underscores in 102_00_00 are
            // digit separators only.
            DeviceVersionInfo currentVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            // Shows the update hint while the device firmware is below that composite.
            return currentVersion.Composite < needCompositeVersion;
        }

        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingOutput1Visible,SwitchingOutput2Visible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceTypeId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = subDeviceTypeId.MeasType;

            // Items are added in display order: the primary value first, then switching state 1,
            // then the output 2 values.
            MvItemInfoList res = new MvItemInfoList();
            // On the 24 variant, coverage values replace the covered state and resonance point.
            // The second coverage value appears only together with output 2.
            if (IsPoint24(arg))
            {
                res.Items.Add(new MvItemInfo("DegreeOfCoverageP24_Value", arg));
                if (SwitchingOutputP24_1Visible(arg)) res.Items.Add(new MvItemInfo("SwitchingState1_Value", arg));
                if (SwitchingOutputP24_2Visible(arg))
                {
                    res.Items.Add(new MvItemInfo("DegreeOfCoverageSwitch2P24_Value", arg));
                    res.Items.Add(new MvItemInfo("SwitchingState2_Value", arg));
                }
            }
            else
            {
                // A device that is not variant 64 lists CoveredState_Value and
                // ResonancePoint_Value1 even when no switching output is visible.
                res.Items.Add(new MvItemInfo("CoveredState_Value", arg));
                if (SwitchingOutput1Visible(arg)) res.Items.Add(new MvItemInfo("SwitchingState1_Value", arg));
                if (SwitchingOutput2Visible(arg)) res.Items.Add(new MvItemInfo("SwitchingState2_Value", arg));
                res.Items.Add(new MvItemInfo("ResonancePoint_Value1", arg));
            }
            return res;
        }


        /// <summary>
        /// Once DeviceName reaches allDataLoaded, the configuration page becomes read-only and
        /// stays so as long as that status holds.
        /// </summary>
        [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool ConfigurationPoint2xEnabled(DtmMethodArgument arg)
        {
            // Editable only until the device name has been read successfully once.
            return !(arg.Variables.GetVariable("DeviceName").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
        }

        [DtmFunction("Seite Abgleich mit Medium: Button Abgleichwerte übernehmen enablen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TeachInApplyEnabled(DtmMethodArgument arg)
        {
            string varName = "TeachInStatus_TeachInStatus";
            // Variant 64 switches to its own status variable. ServiceCallbackTeachIn makes the
            // same choice when it writes the status, so writer and reader always agree.
            if (IsPoint24(arg)) varName = "TeachInStatusP24_TeachInStatus";
            // Apply is enabled only for status 3, read from the status variable that matches the
            // variant.
            return arg.Variables.GetVariable(varName).ValueInt == 3;
        }

        [DtmFunction("Sollen die Radio-Button aktiviert werden?")]
        [UsedVariables("SimulationProoftestOutput1")]
        [UsedFunctions("")]
        public bool IsSimulationOutput1Performed(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceTest_IsSimulationOutput1Performed").ValueBool;
        }

        /// <summary>
        /// Next is enabled only for the values 1 and 2. Value 0 or any other value keeps it
        /// disabled.
        /// </summary>
        [DtmFunction("Soll der Weiter-Button aktiv sein?")]
        [UsedVariables("SimulationProoftestOutput1")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SimuOutput1(DtmMethodArgument arg)
        {
            int value = arg.Variables.GetVariable("SimulationProoftestOutput1").ValueInt;
            return ((value == 1) || (value == 2));
        }

        [DtmFunction("Sollen die Radio-Button aktiviert werden?")]
        [UsedVariables("SimulationProoftestOutput1")]
        [UsedFunctions("")]
        public bool IsSimulationOutput2Performed(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("DeviceTest_IsSimulationOutput2Performed").ValueBool;
        }

        /// <summary>
        /// Same rule for output 2, read from SimulationProoftestOutput2.
        /// </summary>
        [DtmFunction("Soll der Weiter-Button aktiv sein?")]
        [UsedVariables("SimulationProoftestOutput2")]
        [UsedFunctions("")]
        public bool AssistantNextButtonEnabled_SimuOutput2(DtmMethodArgument arg)
        {
            int value = arg.Variables.GetVariable("SimulationProoftestOutput2").ValueInt;
            return ((value == 1) || (value == 2));
        }
        #endregion Depends on
        
        #region include P3Functions
        #region General
        
        /// <summary>
        /// Returns the enable switch names in a fixed order. They are the names that
        /// PreEditSimulationMeasuredValueSelection_ToTTerminal maps to selection ids 28 and 29, and
        /// to 4 for the one device type that has the extra switch.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceTypeId.BusType;
            // Only this device type id also exposes the current input simulation switch.
            if (arg.Context.DeviceTypeId == "163011")
            {
                return new string[]{"SimulationSwitchingState1_Enable", "SimulationSwitchingState2_Enable", "SimulationCurrentInput_Enable"};
            }
            else
            {
                return new string[] { "SimulationSwitchingState1_Enable", "SimulationSwitchingState2_Enable" };
            }
        }
        
        #region Simulation

        #region TouTTerminal
        /// <summary>
        /// Points the selection at the simulation that is already active. When
        /// GetActiveSimulationName returns null, the selection is left untouched.
        /// </summary>
        [DtmFunction("Messwertauswahl vorbelegen")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public void PreEditSimulationMeasuredValueSelection_ToTTerminal(DtmMethodArgument arg)
		{
            string sName = GetActiveSimulationName(arg);
            if (sName != null)
            {
                int simValue = 0;
                // An unknown active simulation name leaves the selection at 0, which matches no
                // entry.
                switch (sName)
                {
                    case "SimulationCurrentInput_Enable":
                        simValue = 4;
                        break;
                    case "SimulationSwitchingState1_Enable":
                        simValue = 28;
                        break;
                    case "SimulationSwitchingState2_Enable":
                        simValue = 29;
                        break;
                }

                arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt = simValue;
            }
		}

        /// <summary>
        /// The selector shows only while no simulation is active. This is the inverse of
        /// simulationIsOn in SimulationValueVisible.
        /// </summary>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetActiveSimulationName")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return GetActiveSimulationName(arg) == null;
        }

        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetActiveSimulationName")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // Decides per control name in arg.ValueToCheck. For example, at selection 28 with a
            // simulation running, SimulationSwitchingState1_OutputState is visible and
            // SimulationSwitchingState2_Enable is not. With no simulation running, that output
            // state is hidden even at 28, but its enable switch still shows.
            bool simulationIsOn = GetActiveSimulationName(arg) != null;

            // While no simulation runs, value and state fields stay hidden. The enable switches
            // remain visible for the current selection.
            if (!simulationIsOn)
            {
                switch(arg.ValueToCheck)
                {
                    case "SimulationCurrentInput_Value":
                    case "SimulationSwitchingState1_OutputState":
                    case "SimulationSwitchingState2_OutputState":
                        return false;
                }
            }

            // The selection id here uses the same 4, 28 and 29 that the simulation lists and the
            // pre-edit handler write.
            int selectionValue = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            switch (arg.ValueToCheck)
            {
                case "SimulationCurrentInput_Enable":
                case "SimulationCurrentInput_Value":
                    return selectionValue == 4;
                case "SimulationSwitchingState1_OutputState":
                case "SimulationSwitchingState1_Enable":
                    return selectionValue == 28;
                case "SimulationSwitchingState2_OutputState":
                case "SimulationSwitchingState2_Enable":
                    return selectionValue == 29;
            }
            // Controls not listed here are always visible.
            return true;
        }


        /// <summary>
        /// Handles ids 28 and 29. For selection 4, GetMeasuredValueVariable returns
        /// MainCurrentValue_Value, but no case here writes it. The IoTTerminal version below adds
        /// that case.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection,SimulationSwitchingState1_OutputState")]
        [UsedFunctions("GetMeasuredValueVariable")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceTypeId.BusType;
			int selectionId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
			InstanceVariable measuredVariable = GetMeasuredValueVariable(arg, selectionId, busType);
			// Pre-fills the simulated value from the live value only when that value was read
			// successfully. Otherwise the previous offline value stays.
			if (measuredVariable != null)
            {
                if (measuredVariable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // The live value is read as a double and set as the offline value of the
                    // matching OutputState variable, with no conversion or range check in between.
                    double value = measuredVariable.ValueDbl;
                    switch (selectionId.ToString())
                    {
                        case "28":
                            arg.Variables.GetVariable("SimulationSwitchingState1_OutputState").SetOfflineValue(value);
                            break;
                        case "29":
                            arg.Variables.GetVariable("SimulationSwitchingState2_OutputState").SetOfflineValue(value);
                            break;
                    }
                }
            }
         }
        #endregion

        #region IoTTerminal
        /// <summary>
        /// Returns 28, the id that the simulation lists, visibility checks and post-edit handlers
        /// use for switching state 1.
        /// </summary>
        public override int GetDefaultSimulation(DtmMethodArgument arg)
        {
            return 28;
        }

        /// <summary>
        /// Follows the same flow as PostEditSimulationEnabled, with a third case for id 4 that
        /// writes the main current value into SimulationCurrentInput_Value.
        /// </summary>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection,SimulationCurrentInput_Value,SimulationSwitchingState1_OutputState,SimulationSwitchingState2_OutputState")]
        [UsedFunctions("GetMeasuredValueVariable")]
        public void PostEditSimulationEnabled_IoTTerminal(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId subDeviceTypeId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = subDeviceTypeId.BusType;
            int selectionId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            InstanceVariable measuredVariable = GetMeasuredValueVariable(arg, selectionId, busType);
            if (measuredVariable != null)
            {
				if (measuredVariable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
				{
					double value = measuredVariable.ValueDbl;
					switch (selectionId.ToString())
					{
						case "4":
							arg.Variables.GetVariable("SimulationCurrentInput_Value").SetOfflineValue(value);
							break;
						case "28":
							arg.Variables.GetVariable("SimulationSwitchingState1_OutputState").SetOfflineValue(value);
							break;
						case "29":
							arg.Variables.GetVariable("SimulationSwitchingState2_OutputState").SetOfflineValue(value);
							break;
					}
				}
            }
         }
		#endregion
		
        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            // The selection ids 4, 28 and 29 match the simulation lists. Any other id yields null,
            // and the caller then skips the pre-fill.
            switch (selectionId)
            {
                case 4: return arg.Variables.GetVariable("MainCurrentValue_Value");
                case 28: return arg.Variables.GetVariable("SwitchingState1_Value");
                case 29: return arg.Variables.GetVariable("SwitchingState2_Value");
            }

            return null;
        }
        #endregion

		#region Import
		/// <summary>
		/// Builds four comparison rows and returns false if any row is set to error. The tag row
		/// only shows values, the serial row can warn, the device name row holds the type checks,
		/// and the firmware row applies a chain of rules where the first match wins.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion")]
		[UsedFunctions("getImportValue")]
		public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
		{
			bool retVal = true;
			ArrayList varList = new ArrayList();

			// Both sub-device ids are parsed from the SubDeviceType string of each data set. Every
			// compatibility check below compares parts of these two objects.
			ZalvarenSubDeviceId subDeviceTypeIdImport = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
			ZalvarenSubDeviceId subDeviceTypeIdCurrent = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			DtmMethodsBase.ImportCheckItem iRow = new DtmMethodsBase.ImportCheckItem();

			// DeviceTag
			iRow = new DtmMethodsBase.ImportCheckItem();
			iRow.Label = arg.Dictionary.Text("authorC_sId_235");
			iRow.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
			// The current side is the raw ValueStr, while the import side goes through
			// getImportValue.
			iRow.ImportValue = getImportValue("DeviceTag", importData, arg);
			varList.Add(iRow);

			// Serialnumber
			iRow = new DtmMethodsBase.ImportCheckItem();
			iRow.Label = arg.Dictionary.Text("1099");
			iRow.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
			iRow.ImportValue = getImportValue("Serialnumber", importData, arg);
            // A serial mismatch only warns, and only when restoring a backup. Other modes show the
            // row without a verdict.
            if (mode == DtmMethodsBase.ImportMode.restoreBackup) 
            {
                // String inequality here is ordinal and case-sensitive. An empty import serial
                // differs from any non-empty current one and produces the warning.
                if (iRow.CurrentValue != iRow.ImportValue)
                {
                    iRow.IsRelevant = true;
                    iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    iRow.Message = arg.Dictionary.Text("authorE_sId_200811_185355");
                }
            }
			varList.Add(iRow);


			// DeviceName
			iRow = new DtmMethodsBase.ImportCheckItem();
			// The device name row carries no value comparison. Its compatibility comes only from
			// the device type number and measuring type checks below, and both may set error on
			// the same row.
			iRow.Label = arg.Dictionary.Text("28");
			string tempStr = arg.Variables.GetVariable("DeviceName").ValueStr;
			if (tempStr != "")
				iRow.CurrentValue = tempStr;
			else
				iRow.CurrentValue = "";
			tempStr = importData.GetVariable("DeviceName").ValueStr;
			if (tempStr != "")
				iRow.ImportValue = tempStr;
			else
				iRow.ImportValue = "";
			// This row is always relevant. Any error set on it here fails the whole check through
			// retVal.
			iRow.IsRelevant = true;

            // Check the DeviceTypeNo
            if (subDeviceTypeIdCurrent.MeasType != ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // The length check keeps Substring below from throwing on ids shorter than two
                // characters.
                if (subDeviceTypeIdImport.DeviceTypeNo.Length < 2 || subDeviceTypeIdCurrent.DeviceTypeNo.Length < 2)
                {
                    iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    retVal = false;
                }
                else if (subDeviceTypeIdImport.DeviceTypeNo.Substring(subDeviceTypeIdImport.DeviceTypeNo.Length - 2, 2) != subDeviceTypeIdCurrent.DeviceTypeNo.Substring(subDeviceTypeIdCurrent.DeviceTypeNo.Length - 2, 2))
                {
                    // Compares only the last two characters of the device type numbers, and only
                    // for measuring types other than flex. For example, numbers ending in 24 and
                    // 20 fail, while two numbers both ending in 24 pass whatever their earlier
                    // characters.
                    iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    retVal = false;
                }
            }

            // Check the Measurement Type
            if (subDeviceTypeIdImport.MeasType != subDeviceTypeIdCurrent.MeasType)
            {
                // This runs for every measuring type, flex included, so a flex device still
                // rejects an import with a different measuring type.
                iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                retVal = false;
            }
			varList.Add(iRow);


			// FirmwareVersion
			iRow = new DtmMethodsBase.ImportCheckItem();
			iRow.Label = arg.Dictionary.Text("2223");

			DeviceVersionInfo versionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
			iRow.CurrentValue = versionInfo.ToString();
			iRow.ImportValue = getImportValue("FirmwareVersion", importData, arg);
			iRow.IsRelevant = true;

			// Family names are compared without their last character. For example, two names that
			// differ only in their final character pass, while any earlier difference fails, and
			// an empty name on either side is an error.
			if (subDeviceTypeIdImport.FamilyName.Length < 1 || subDeviceTypeIdCurrent.FamilyName.Length < 1)
			{
				iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
			}
			else if (subDeviceTypeIdImport.FamilyName.Substring(0, subDeviceTypeIdImport.FamilyName.Length - 1) != subDeviceTypeIdCurrent.FamilyName.Substring(0, subDeviceTypeIdCurrent.FamilyName.Length - 1))
			{
				iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
			}
            else if (importData.GetVariable("FirmwareVersion").ValueInt < 1010000 && (subDeviceTypeIdImport.DeviceTypeNo != "24"))
			{
				// First firmware rule: an import whose device type number is not "24" and whose
				// version is below 1010000 is rejected. The message receives the parsed import
				// version and the literal "< 1.1.0".
				string versionImport = importData.GetVariable("FirmwareVersion").ValueStr;
				versionInfo = new DeviceVersionInfo(versionImport);

				iRow.Message = arg.Dictionary.Text("authorB_sId_140428_101145", versionInfo.ToString(), "< 1.1.0");
				iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
				retVal = false;
			}
            else if (importData.GetVariable("FirmwareVersion").ValueInt < 1020000 && (subDeviceTypeIdImport.DeviceTypeNo == "24"))
            {
                // Second rule: an import with device type number "24" below 1020000 is rejected
                // with its own text and no version arguments.
                iRow.Message = arg.Dictionary.Text("AuthorA_sId_230504_151213");
                iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                retVal = false;
            }
            else if (importData.GetVariable("FirmwareVersion").ValueInt >= 1020000 && arg.Variables.GetVariable("FirmwareVersion").ValueInt < 1020000 && (subDeviceTypeIdImport.DeviceTypeNo == "24"))
            {
                // Third rule: a "24" import at or above 1020000 onto a device below 1020000 is
                // rejected. For example, an import at 1020000 onto a device reporting 1010500
                // stops here.
                iRow.Message = arg.Dictionary.Text("AuthorA_sId_230504_151345");
                iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                retVal = false;
            }
			else
			{
				// Reached only when no earlier rule failed. A mere difference between the
				// formatted current version and the import value then gives a warning, not an
				// error.
				if (iRow.CurrentValue != iRow.ImportValue)
				{
					// The version warning appears only when the device's own firmware value has
					// been read (status Ok).
					if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
					{
						iRow.Message = arg.Dictionary.Text("authorE_sId_22");
						// A platform difference between the two ids adds a second line, joined
						// with CR LF, to the same warning message.
						if (subDeviceTypeIdImport.Plattform != subDeviceTypeIdCurrent.Plattform)
						{
							iRow.Message += "\r\n" + arg.Dictionary.Text("authorB_sId_111215_144434");
						}
						iRow.MessageType = 1;
						iRow.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
					}
				}
			}
			varList.Add(iRow);

			// The rows are returned in a fixed order: tag, serial number, device name, firmware.
			result = new DtmMethodsBase.ImportCheckItem[varList.Count];
			varList.CopyTo(result);

			// False if any row was marked as an error. Warnings alone keep the result true.
			return retVal;
		}

		/// <summary>
		/// Always returns true, and a skipped variable is not reported back. The current firmware
		/// version is read once before the loop and used in the CheckVersion of every parameter.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("FirmwareVersion,SubDeviceType")]
		[UsedFunctions("")]
		public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
		{
			int currentFirmwareVersion = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

			ZalvarenSubDeviceId vsdIdImport = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
			ZalvarenSubDeviceId vsdIdCurrent = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

			// Every imported variable passes a chain of filters before it is written. It is
			// skipped if no parameter definition exists, no current variable exists, it was never
			// read, it was not selected, its parameter fails the version check against current
			// firmware, or it is a class-L parameter that does not exist.
			foreach (InstanceVariable iVar in import.Variables)
			{
				Parameter tPar = arg.ParameterList.Items.GetItemByName(iVar.ID);
				if (tPar == null)
				{
					// Only a missing parameter definition is written to the debug output. The
					// other skips below happen silently.
					System.Diagnostics.Debug.WriteLine("No Parameter: " + iVar.ID, "NotImport");
					continue;
				}

				InstanceVariable iVarCurrent = arg.Variables.GetVariable(iVar.ID);
				if (iVarCurrent == null)
					continue;

				// Check Status 
				if (iVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)		// No read from Device
					continue;

				if (!options.ImportVariables.Contains(iVar.ID))
					continue;

				// No valid Parameter
				if (tPar.CheckVersion(currentFirmwareVersion) == false)
					continue;

				if ((string)tPar.GetPropertyValue("ParameterClass", "") == "L")
				{
					if (iVar.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
						continue;
				}

				// The value is copied as a string and marked offline-changed so it is written to
				// the device later.
				iVarCurrent.ValueStr = iVar.ValueStr;
				// SetOfflineChanged follows the value assignment, so the variable is flagged only
				// after it holds the imported text.
				iVarCurrent.SetOfflineChanged();
                // Array variables also take their elements through ImportFrom.
                if (iVarCurrent is InstanceVariableArray)
                    (iVarCurrent as InstanceVariableArray).ImportFrom((InstanceVariableArray)iVar, true);
			}

			return true;
		}

        /// <summary>
        /// Wraps the import set in a new DtmMethodArgument that keeps the caller's context,
        /// dictionary, block number and parameter list, with the cause set to Import.
        /// ChangeVariable then acts on the imported variables rather than on arg.Variables.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
        {
            DtmMethodArgument varArg = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            varArg.Cause = DtmMethodArgument.MethodCause.Import;

            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, varArg, arg.ParameterList);
        }
        #endregion Import

		#region PostReadData
		#region Modification-/Calibration-Date
		/// <summary>
		/// Assembles the six modification parts read from the device into one OLE Automation date,
		/// converted by OsSpecificMethods.ToOADate and stored in LastModificationDate.
		/// </summary>
		[DtmFunction("Berechnung des Änderungsdatums aus Einzelwerten")]
		[UsedVariables("ParameterModificationInfo_GlobalChangeYear,ParameterModificationInfo_GlobalChangeMonth,ParameterModificationInfo_GlobalChangeDay,ParameterModificationInfo_GlobalChangeHour,ParameterModificationInfo_GlobalChangeMinute,ParameterModificationInfo_GlobalChangeSecond,LastModificationDateTime")]
		[UsedFunctions("")]
		public override void PostReadModificationDate(DtmMethodArgument arg)
		{
			// Parsing sits outside the try, so a non-numeric part throws out of the method instead
			// of giving 0.
			int year = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeYear").ValueStr);
			int month = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMonth").ValueStr);
			int day = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeDay").ValueStr);
			int hours = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeHour").ValueStr);
			int minutes = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeMinute").ValueStr);
			int seconds = int.Parse(arg.Variables.GetVariable("ParameterModificationInfo_GlobalChangeSecond").ValueStr);
			try
			{
				// An impossible date such as month 13 or day 0 is caught and stored as 0.0, but
				// the status is still set to Ok.
				DateTime dt = new DateTime(year, month, day, hours, minutes, seconds);
				// A valid date is stored as its OLE Automation double, whole days plus the time of
				// day as a fraction.
				arg.Variables.GetVariable("LastModificationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
			}
			catch 
			{
				arg.Variables.GetVariable("LastModificationDate").ValueDbl = 0.0; 
			}

			arg.Variables.GetVariable("LastModificationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded; 
		}
		[DtmFunction("Berechnung des Kalibrierdatums aus Einzelwerten")]
		[UsedVariables("CalibrationDate_CalibrationDateYear,CalibrationDate_CalibrationDateMonth,CalibrationDate_CalibrationDateDay,CalibrationDate")]
		[UsedFunctions("")]
		public override void PostReadCalibrationDate(DtmMethodArgument arg)
		{
            // The same rule applies as for the modification date: a parse failure throws, and an
            // invalid date becomes 0.0 with status Ok.
            int year = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationYear").ValueStr);
			int month = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationMonth").ValueStr);
			int day = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationDay").ValueStr);
			try
			{
				// Only year, month and day are used, so the stored value has no fractional part
				// and stands for midnight.
				DateTime dt = new DateTime(year, month, day);
				arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
			}
			catch 
			{
				arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0.0; 
			}

			arg.Variables.GetVariable("CalibrationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded; 
		}
		#endregion Modification-/Calibration-Date
		#endregion PostReadData

		[DtmFunction("Neuer Status für Abgleich mit Medium übernehmen")]
		[UsedVariables("TeachInStatus_TeachInStatus")]
		[UsedFunctions("")]
		public bool ServiceCallbackTeachIn(DtmMethodArgument arg, string messageData)
		{
            bool res = false;

			// The message is split on semicolons, but the value stored below is the unsplit
			// messageData.
			string[] data = messageData.Split(new char[] { ';' });

            string varName = "TeachInStatus_TeachInStatus";
            // Uses the same variant choice as TeachInApplyEnabled, which later reads this variable
            // as an integer to decide whether applying is allowed.
            if (IsPoint24(arg)) varName = "TeachInStatusP24_TeachInStatus";

            // The whole message text is stored as the status value, on the variable that matches
            // the device variant.
            arg.Variables.GetVariable(varName).ValueStr = messageData;
            arg.Variables.GetVariable(varName).Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded; 
            // Clears the persistence flag for the variables after the callback update.
            arg.Variables.Persistent = 0;
            // The method returns true once the writes above have completed.
            res = true;

			return res;

		}

        /// <summary>
        /// Returns "24" for variant 64 and "20" for every other variant, such as 48 or 50.
        /// </summary>
        [DtmFunction("Gerätetyp ausgeben")]
        [UsedVariables("")]
        [UsedFunctions("IsPoint24")]
        public string GetPointTypeNo(DtmMethodArgument arg)
        {
            if (IsPoint24(arg)) return "24";
            else return "20";
        }

        /// <summary>
        /// Always returns "0", whatever the application setting.
        /// </summary>
        [DtmFunction("Tank auf der Seite Anwendung/Medium ausgeben")]
        [UsedVariables("ApplicationImpedanceMeasure_Application")]
        [UsedFunctions("")]
        public string GetApplicationTankOverlay(DtmMethodArgument arg)
        {
            return "0";
        }

        /// <summary>
        /// Always returns the fixed text "oben".
        /// </summary>
        [DtmFunction("Sensoren zu Tank auf der Seite Anwendung/Medium ausgeben")]
        [UsedVariables("ApplicationImpedanceMeasure_Application")]
        [UsedFunctions("")]
        public string GetApplicationSensor(DtmMethodArgument arg)
        {
            string res = "oben";
            return res;
        }

        /// <summary>
        /// Both overlay getters delegate to GetSwitchingOutputOverlay. The output number picks the
        /// mode variable and the timer names there.
        /// </summary>
        [DtmFunction("Bild für Schaltausgang 1 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput1Overlay(DtmMethodArgument arg)
        {
            return GetSwitchingOutputOverlay(arg, 1);
        }

        [DtmFunction("Bild für Schaltausgang 2 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput2Overlay(DtmMethodArgument arg)
        {
            return GetSwitchingOutputOverlay(arg, 2);
        }

        [DtmFunction("Bild für die Seiten Schaltausgang/Schaltausgang 2 ermitteln")]
        [UsedVariables("VDMAOutputMode1_mode,ConfigurationSwitchOutput1_HNx_OnDelayTime_s,ConfigurationSwitchOutput1_HNx_OffDelayTime_s,ConfigurationSwitchOutput1_FNx_OnDelayTime_s,ConfigurationSwitchOutput1_FNx_OffDelayTime_s,VDMAOutputMode2_mode,ConfigurationSwitchOutput2_HNx_OnDelayTime_s,ConfigurationSwitchOutput2_HNx_OffDelayTime_s,ConfigurationSwitchOutput2_FNx_OnDelayTime_s,ConfigurationSwitchOutput2_FNx_OffDelayTime_s")]
        [UsedFunctions("Output1HNxVisible,IsPoint24")]
        private string GetSwitchingOutputOverlay(DtmMethodArgument arg, int outputNo)
        {
            string res = "";
            string timerOn = "";
            string timerOff = "";
            string varNameModus = "";
            // Both callers pass 1 or 2. For any other number, the mode and timer variable names
            // stay empty.
            if (outputNo == 1)
            {
                varNameModus = "VDMAOutputMode1_mode";
                // The 24 variant always reads the HNx timers, even when a window mode is selected.
                if (Output1HNxVisible(arg) || IsPoint24(arg))
                {
                    timerOn = "ConfigurationSwitchOutput1_HNx_OnDelayTime_s";
                    timerOff = "ConfigurationSwitchOutput1_HNx_OffDelayTime_s";
                }
                else
                {
                    timerOn = "ConfigurationSwitchOutput1_FNx_OnDelayTime_s";
                    timerOff = "ConfigurationSwitchOutput1_FNx_OffDelayTime_s";
                }
            }
            else if (outputNo == 2)
            {
                varNameModus = "VDMAOutputMode2_mode";
                // Output2HNxVisible also requires SwitchingOutput2Visible. On a device other than
                // variant 64 with one output, the FNx timers are read even in a hysteresis mode.
                if (Output2HNxVisible(arg) || IsPoint24(arg))
                {
                    timerOn = "ConfigurationSwitchOutput2_HNx_OnDelayTime_s";
                    timerOff = "ConfigurationSwitchOutput2_HNx_OffDelayTime_s";
                }
                else
                {
                    timerOn = "ConfigurationSwitchOutput2_FNx_OnDelayTime_s";
                    timerOff = "ConfigurationSwitchOutput2_FNx_OffDelayTime_s";
                }
            }
            // Builds the overlay image name. Mode 0 to 3 maps to HNO, HNC, FNO and FNC, then "24"
            // is added for the 24 variant. For example, mode 1 on the 24 variant with only an
            // on-delay above 0 gives "HNC24-SFD". A mode outside 0 to 3 leaves only the suffixes.
            switch (arg.Variables.GetVariable(varNameModus).ValueInt)
            {
                case 0: res = "HNO"; break;
                case 1: res = "HNC"; break;
                case 2: res = "FNO"; break;
                case 3: res = "FNC"; break;
            }

            // The "24" suffix is added before the delay suffixes, so it sits right after the mode
            // letters.
            if (IsPoint24(arg)) res += "24";

            // The first digit is 1 when the on-delay is above 0 and the second digit is 1 when the
            // off-delay is above 0. Zero or negative delays count as unset.
            string dummy = "";
            if (arg.Variables.GetVariable(timerOn).ValueDbl > 0)
                dummy += "1";
            else
                dummy += "0";

            if (arg.Variables.GetVariable(timerOff).ValueDbl > 0)
                dummy += "1";
            else
                dummy += "0";

            // For example, an on-delay of 0 and an off-delay of 2.5 give "01" and the suffix
            // "-SND". Both delays above 0 give "11" and "-SND-SFD".
            switch (dummy)
            {
                case "00":
                    break;
                case "10":
                    res += "-SFD";
                    break;
                case "01":
                    res += "-SND";
                    break;
                case "11":
                    res += "-SND-SFD";
                    break;
                default:
                    res += "";
                    break;
            }

            return res;
        }

        /// <summary>
        /// Returns the stored mode as text, with no mapping, so the caller receives the raw value
        /// that ConfigurationModeList ids represent.
        /// </summary>
        [DtmFunction("Entscheidung für angezeigtes Bild (npn/pnp-Transistor)")]
        [UsedVariables("VDMATransistorMode_mode")]
        [UsedFunctions("")]
        public string GetTransistorMode(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMATransistorMode_mode").ValueStr;
        }

        #region ActionBranch
        /// <summary>
        /// Answers whether the next step proposed in arg.ValueToCheck is the one to take after the
        /// step named in arg.WizardData.Name. For any other current step it returns false.
        /// </summary>
        [DtmFunction("Verzweigung nach der Auswahl der Linearisierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool MetrologyAssistentBranchAction(DtmMethodArgument arg)
        {
            bool res = false;

            switch (arg.WizardData.Name)
            {
                case "MetrologyAssistentSimuOutputPoint":
                    // After the output 1 simulation, the assistant goes on to output 2 only if a
                    // second output is visible on either variant. Otherwise it jumps to the device
                    // state step.
                    if (SwitchingOutput2AllVisible(arg))
                        res = ("MetrologyAssistentSimuOutput2Point" == arg.ValueToCheck);
                    else
                        res = ("MetrologyAssistentDeviceStatePoint" == arg.ValueToCheck);
                    break;
            }
            return res;
        }
        #endregion ActionBranch

        #region visible
        /// <summary>
        /// This method and WHGProofTestFunctionAvailable use the same condition, so both functions
        /// are offered or withheld together.
        /// </summary>
        [DtmFunction("Funktion: Funktionsprüfung ausführen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceFunctionTestFunctionAvailable(DtmMethodArgument arg)
        {
            // Offered only when online and the approval flag equals 1.
            return IsOnline(arg) && (ProofTestVisible(arg));
        }

        [DtmFunction("Funktion: SIL Wiederholungsprüfung erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool WHGProofTestFunctionAvailable(DtmMethodArgument arg)
        {
            return IsOnline(arg) && (ProofTestVisible(arg));
        }

        [DtmFunction("Label des Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string LabelIdDeviceTest(DtmMethodArgument arg)
        {
            // Each summary method calls GetMetrologyTestResults itself before reading
            // _metrologyTestResults, instead of relying on an earlier call.
            GetMetrologyTestResults(arg);
            // For example, on variant 64 a passed device test and a passed output 1 simulation
            // give success even if output 2 failed.
            bool isSuccessful = (_metrologyTestResults.IsDeviceTestSuccessfull && (_metrologyTestResults.IsOutput1SimulationTestSuccessfull == true));
            // The result of output 2 counts toward overall success only when the device is not the
            // 24 variant. LabelIconTestResult and LabelIconColorTestResult apply the same rule.
            if (!IsPoint24(arg))
            {
                isSuccessful &= (_metrologyTestResults.IsOutput2SimulationTestSuccessfull == true);
            }
            // Returns one of two dictionary keys for the overall result label.
            return isSuccessful == true ? "AuthorC_sId_510" : "AuthorA_sId_180926_111456";
        }

        [DtmFunction("Icon für das gesamtes Ergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconTestResult(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);
            bool isSuccessful = (_metrologyTestResults.IsDeviceTestSuccessfull && (_metrologyTestResults.IsOutput1SimulationTestSuccessfull == true));
            if (!IsPoint24(arg))
            {
                isSuccessful &= (_metrologyTestResults.IsOutput2SimulationTestSuccessfull == true);
            }
            // Returns one of two icon characters. The success and failure characters are the same
            // ones the per-output icon methods return.
            return isSuccessful == true ? "\xE95E" : "\xE995";
        }

        [DtmFunction("Farbe des Icons für das gesamtes Ergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColorTestResult(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);
            bool isSuccessful = (_metrologyTestResults.IsDeviceTestSuccessfull && (_metrologyTestResults.IsOutput1SimulationTestSuccessfull == true));
            if (!IsPoint24(arg))
            {
                isSuccessful &= (_metrologyTestResults.IsOutput2SimulationTestSuccessfull == true);
            }
            // The color constants are chosen by the same success rule as the label and the icon,
            // so all three always agree.
            return isSuccessful == true ? COLOR_TEST_OK : COLOR_TEST_FAILED;
        }

        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestOutput1Simulation(DtmMethodArgument arg)
        {
            // This reduces to a plain test of the output 1 result: anything other than success
            // gives the failure icon. The device test result and the variant are not considered.
            GetMetrologyTestResults(arg);
            return (_metrologyTestResults.IsOutput1SimulationTestSuccessfull != true) == true ? "\xE995" : "\xE95E";
        }

        [DtmFunction("Farbe des Icons für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestOutput1Simulation(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);
            return (_metrologyTestResults.IsOutput1SimulationTestSuccessfull != true) == true ? COLOR_TEST_FAILED : COLOR_TEST_OK;
        }

        [DtmFunction("Prüfung Schaltausgang 2?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestOutput2SimulationVisible(DtmMethodArgument arg)
        {
            // Shown only after the device test has finished and when NumberOfOutputs is 2, on
            // either variant. On variant 64 this row can appear even though the summary methods
            // ignore the output 2 result.
            return IsDeviceTestFinished(arg) && SwitchingOutput2AllVisible(arg);
        }

        //Prüfung Schaltausgang 2
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestOutput2Simulation(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);
            // Mirrors the output 1 icon for the output 2 result, again with no variant check.
            return (_metrologyTestResults.IsOutput2SimulationTestSuccessfull != true) == true ? "\xE995" : "\xE95E";
        }

        [DtmFunction("Farbe des Icons für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestOutput2Simulation(DtmMethodArgument arg)
        {
            GetMetrologyTestResults(arg);
            return (_metrologyTestResults.IsOutput2SimulationTestSuccessfull != true) == true ? COLOR_TEST_FAILED : COLOR_TEST_OK;
        }
        #endregion Visible
        #endregion visible

        #region ServiceRecording
        /// <summary>
        /// These are structure names without the _Enable or _OutputState suffix. Their order
        /// matches the first two entries of GetParNameSimulationEnableValues.
        /// </summary>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            return new string[]{"SimulationSwitchingState1", "SimulationSwitchingState2"};
        }

        [DtmFunction("Elemente, die während der Serviceaufzeichnung gespeichert werden sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override ServiceRecordingElement[] ServiceRecordingGetElements(DtmMethodArgument arg)
        {
            // The base elements are copied into a list so that one more can be appended. The base
            // order is kept, and the impedance curve goes last.
            List<ServiceRecordingElement> serviceRecordingElements = new List<ServiceRecordingElement>(base.ServiceRecordingGetElements(arg));
            // The impedance curve is recorded in addition to the base elements, except on the 24
            // variant.
            if (IsNotPoint24(arg))
            {
                serviceRecordingElements.Add(ServiceRecordingElement.ImpedanceCurve);
            }
            return serviceRecordingElements.ToArray();
        }
        #endregion ServiceRecording

        #endregion include P3Functions

  
        #endregion Functions
    }

}
