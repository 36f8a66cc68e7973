// ================================================================
// Device-Functions
// ================================================================

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections.Generic;
    using System.Xml.Serialization;


    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    // =======================================================================
    /// <summary>
    /// Summary: Main class for P3TracFunctions
    /// </summary>
    // =======================================================================
    public partial class P3TracFunctions : P3Functions
    {
        // -----------------------------------------------------------------------
        /// <summary>
        /// Summary: Specific function: LoadUnitList
        /// <para>Intention: Einheitenliste für Band/Schnecke</para>
        /// </summary>
        // =======================================================================
        [DtmFunctionAttribute("Einheitenliste für Band/Schnecke")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]

        [DDExportableUnitList]
        public SelectionList LoadUnitList(DtmMethodArgument arg)
        {
      
            // Builds the option lists a device-description layer shows for P3TracFunctions
            // parameters, each as a fresh SelectionList on every call, with arg as the only input.
            // Unit lists start from a fixed array of unit codes, pass it through CheckSiLimited,
            // and label each remaining code with UnitList.Unit. Enumeration lists pair a code with
            // text from arg.Dictionary; entries added with AddExt carry a BoolFunction predicate
            // plus arg, and most such lists end with FilterVisibleItems(arg.GenerateMaxEnumList).
            // The PV, SV, TV and QV lists start from DeviceVariableCodeList's result and may
            // append code 38, so changing that base list changes all four.
            SelectionList returnValue = new SelectionList();
            // Size is set to "2" here and in SolutionUnitList, TemperatureUnitList and
            // DisplayDarstellung; every other list in this class leaves Size at whatever
            // SelectionList starts with.
            returnValue.Size = "2";

            int[] techUnitList;
            // Array order is the order the items end up in; this list starts with 18 codes.
            techUnitList = new int[] { 248, 247, 73, 74, 75, 76, 80, 81, 82, 83, 84, 85, 86, 87, 88, 77, 78, 79 };

            // The array is replaced by CheckSiLimited's result, and the loop below reads the
            // length of that returned array, so any code it drops never reaches the list. If it
            // returns all 18 codes, 18 items are added, the first being code 248 with text
            // units.Unit(248).
            techUnitList = this.CheckSiLimited(techUnitList, arg);

            // This is the only unit list in this class that also passes arg.Context.DeviceTypeId
            // to UnitList; the others pass only 2, or in TemperatureUnitList a table taken from
            // the context.
            UnitList units = new UnitList(2, arg.Context.DeviceTypeId);
            for (int i = 0; i < techUnitList.Length; i++)
            {
                // Uses the int overload of SelctionListItem, whereas most other unit lists pass
                // the code as a string via ToString.
                returnValue.Items.Add(new SelctionListItem(techUnitList[i], units.Unit(techUnitList[i])));
            }

            // Unit lists are returned as built, with no FilterVisibleItems pass, so every code
            // that survives CheckSiLimited is offered.
            return returnValue;
        } // func

        [DtmFunctionAttribute("Einheitenliste für die Dichteeinheit für Produkt und Trägerflüssigkeit (z.B. %Solid)")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]

        [DDExportableUnitList]
        public SelectionList SolutionUnitList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            returnValue.Size = "2";

            int[] techUnitList;
            // Eight codes before CheckSiLimited; the loop labels whatever remains in the returned
            // array, in this order.
            techUnitList = new int[] { 92, 96, 91, 172, 95, 97, 94, 93 };

            techUnitList = this.CheckSiLimited(techUnitList, arg);

            // UnitList gets only the value 2 here, without the device type id that LoadUnitList
            // passes.
            UnitList units = new UnitList(2);

            for (int i = 0; i < techUnitList.Length; i++)
            {
                returnValue.Items.Add(new SelctionListItem(techUnitList[i], units.Unit(techUnitList[i])));
            }

            return returnValue;
        } // func

        [DtmFunctionAttribute("Liste der Einheiten für Prozessgeschwindigkeit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]

        [DDExportableUnitList]
        public SelectionList ProcessSpeedUnitList(DtmMethodArgument arg)
        {
      
            UnitList units = new UnitList(2);

            SelectionList returnValue = new SelectionList();

            // Six codes before CheckSiLimited; Size is not set on this list.
            int[] techUnitList = new int[] { 21, 120, 114, 115, 20, 116 };

            techUnitList = this.CheckSiLimited(techUnitList, arg);

            for (int i = 0; i < techUnitList.Length; i++)
            {
                // The string overload of SelctionListItem gets the code's decimal text, e.g. 21
                // becomes "21", while the label still comes from the int code.
                returnValue.Items.Add(new SelctionListItem(techUnitList[i].ToString(), units.Unit(techUnitList[i])));    
            } // for

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste der Einheiten für die Durchflusseinheit")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]

        [DDExportableUnitList]
        public SelectionList VolumeFlowUnitList(DtmMethodArgument arg)
        {
      
            UnitList units = new UnitList(2);

            SelectionList returnValue = new SelectionList();

            // Fifteen codes before CheckSiLimited; if none are dropped, the list holds 15 items,
            // from code 24 to code 27 in this order.
            int[] techUnitList = new int[] { 24, 17, 138, 28, 131, 19, 29, 22, 16, 136, 235, 26, 15, 130, 27 };

            techUnitList = this.CheckSiLimited(techUnitList, arg);

            for (int i = 0; i < techUnitList.Length; i++)
            {
                returnValue.Items.Add(new SelctionListItem(techUnitList[i].ToString(), units.Unit(techUnitList[i])));    
            } // for

            return returnValue;
        } // function

        [DtmFunctionAttribute("Einheitenliste für Temperaturmessstelle")]
        [UsedVariables("")]
        [UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]

        [DDExportableUnitList]
        public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
      
            // The unit table comes from arg.Context.TypeData.UnitTableSelection rather than the
            // fixed 2 used by the other unit lists, so labels can differ per device type.
            UnitList units = new UnitList(arg.Context.TypeData.UnitTableSelection);

            SelectionList returnValue = new SelectionList();

            returnValue.Size = "2";

            // The three codes are computed at run time by UnitList.GetUnitCodeFromHart with
            // arg.Context, so the codes stored for this list depend on the context. They are then
            // trimmed by CheckSiLimited and labelled from the table chosen above.
            int[] techUnitList = new int[] { UnitList.GetUnitCodeFromHart(32, arg.Context), UnitList.GetUnitCodeFromHart(33, arg.Context), UnitList.GetUnitCodeFromHart(35, arg.Context) };

            techUnitList = this.CheckSiLimited(techUnitList, arg);

            for (int i = 0; i < techUnitList.Length; i++)
            {
                returnValue.Items.Add(new SelctionListItem(techUnitList[i].ToString(), units.Unit(techUnitList[i])));    
            } // for

            return returnValue;
        } // function

        [DtmFunctionAttribute("Auswahlmöglichkeiten für die Ermittlung des Eingangssignals")]
        [UsedVariables("")]
        [UsedFunctions("IsMultiPortProcessSpeed,IsMultiPortBandStopSignal")]

        [DDExportableList]
        public SelectionList BeltScaleInputSelectList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Options 1 and 2 are both gated by IsMultiPortProcessSpeed, so they share one
            // condition; option 3 has its own predicate.
            returnValue.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_250626_103122")), new BoolFunction(this.IsMultiPortProcessSpeed), arg);

            returnValue.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_250626_103150")), new BoolFunction(this.IsMultiPortProcessSpeed), arg);

            returnValue.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("7662")), new BoolFunction(this.IsMultiPortBandStopSignal), arg);

            // The predicates registered with AddExt are handed to FilterVisibleItems together with
            // arg.GenerateMaxEnumList, and its result, not returnValue, is what callers receive.
            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Auswahlmöglichkeiten für die den angeschlossenen Eingang bei Anwendung Massenstrom (Rohr)")]
        [UsedVariables("")]
        [UsedFunctions("IsMultiPortFlow")]

        [DDExportableList]
        public SelectionList MassFlowRateInputSelectList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Uses the same two dictionary texts and codes as options 1 and 2 of
            // BeltScaleInputSelectList, but adds them unconditionally and returns without
            // FilterVisibleItems.
            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_250626_103122")));

            returnValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_250626_103150")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste für die Filterauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList DampingFilterModeList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Codes here are 1 and 2. DataCollectModeList uses the same two texts with codes 1 and
            // 0 in the opposite pairing, so a stored code cannot be carried from one list to the
            // other.
            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1543")));

            returnValue.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("authorA_sId_339")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Dämpfung: Liste für den Filtertyp")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList DampingAdaptiveFilterTypeList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Zero-based codes 0 and 1, both unconditional; no filter pass.
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_160226_153105")));

            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorA_sId_160229_084943")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Seite Abgleich: Liste für Abgleichart(nur bei Grenzstand)")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList PointLevelRecalcModeList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Two fixed options, codes 0 and 1, returned without filtering.
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("7804")));

            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("7805")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste für Ausgangswert des Stromausgangs u. HART Variable SV/TV/QV")]
        [UsedVariables("")]
        [UsedFunctions("IsLevelApplication,IsDensityMassFlowApplication,IsDensityMassFlowWeighScaleApplication,IsPointLevelApplication,IsXrayAlarmApplicationIsAllApplicationExceptXraySecMode,IsDensityApplication,IsMassFlowApplication,IsWeighScaleApplication")]

        [DDExportableList]
        public override SelectionList DeviceVariableCodeList(DtmMethodArgument arg)
        {
      
            // This override is the shared base for DeviceVariableCodeListPv, Sv, Tv and Qv, so an
            // item added, removed or re-gated here appears in all four, and a subclass override of
            // it also changes them.
            SelectionList returnValue = new SelectionList();

            // Each AddExt entry stores its predicate with arg; the entry's visibility is decided
            // by the FilterVisibleItems call at the end, not at this point.
            returnValue.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("4331")), new BoolFunction(this.IsLevelApplication), arg);

            // Code 18 is gated by IsDensityApplication here, while
            // DigitalOutConfigurationSwitchOutputSourceList gates the same code and text with
            // IsDensityMassFlowApplication.
            returnValue.Items.AddExt(new SelctionListItem("18", arg.Dictionary.Text("2914")), new BoolFunction(this.IsDensityApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("37", arg.Dictionary.Text("authorA_sId_715")), new BoolFunction(this.IsDensityMassFlowWeighScaleApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("31", arg.Dictionary.Text("7604")), new BoolFunction(this.IsPointLevelApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("33", arg.Dictionary.Text("ZZ_Generator_sId_20190312_113715_16")), new BoolFunction(this.IsXrayAlarmApplication), arg);

            // Codes 27, 14, 35, 25 and 36 are added without a predicate and so sit in the list for
            // every application.
            returnValue.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("7687")));

            returnValue.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("authorE_sId_205")));

            returnValue.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("AuthorC_sId_210924_135644")));

            returnValue.Items.Add(new SelctionListItem("25", arg.Dictionary.Text("AuthorB_sId_180320_103307")));

            returnValue.Items.Add(new SelctionListItem("36", arg.Dictionary.Text("authorA_sId_140130_100901")));

            // Code 3 is the only entry gated by IsAllApplicationExceptXraySecMode; codes 16, 19,
            // 28 and 29 after it exist only in this list and not in the transistor-output source
            // list.
            returnValue.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), new BoolFunction(this.IsAllApplicationExceptXraySecMode), arg);

            returnValue.Items.AddExt(new SelctionListItem("16", arg.Dictionary.Text("7689")), new BoolFunction(this.IsDensityApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("19", arg.Dictionary.Text("authorA_sId_54")), new BoolFunction(this.IsMassFlowApplication), arg);

            // Codes 28 and 29 share the IsWeighScaleApplication predicate, so they are both gated
            // by the same check.
            returnValue.Items.AddExt(new SelctionListItem("28", arg.Dictionary.Text("authorA_sId_110927_090726")), new BoolFunction(this.IsWeighScaleApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("29", arg.Dictionary.Text("7612")), new BoolFunction(this.IsWeighScaleApplication), arg);

            // The filtered list is what the PV, SV, TV and QV variants receive, so anything they
            // append afterwards is added to an already filtered list.
            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Ausgangswert des Stromausgangs u. HART Variable PV")]
        [UsedVariables("")]
        [UsedFunctions("DeviceVariableCodeList")]

        [DDExportableList]
        public SelectionList DeviceVariableCodeListPv(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // The result of DeviceVariableCodeList replaces the list created above; PV adds no
            // items of its own.
            returnValue = this.DeviceVariableCodeList(arg);

            // This runs FilterVisibleItems a second time on a list that DeviceVariableCodeList has
            // already filtered.
            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Ausgangswert des Stromausgangs u. HART Variable SV")]
        [UsedVariables("")]
        [UsedFunctions("DeviceVariableCodeList,CurrentOutput2NotVisible")]

        [DDExportableList]
        public SelectionList DeviceVariableCodeListSv(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            returnValue = this.DeviceVariableCodeList(arg);

            // Code 38 is appended after the base entries, so it is always last, and its
            // CurrentOutput2NotVisible predicate is evaluated only by the FilterVisibleItems call
            // below.
            returnValue.Items.AddExt(new SelctionListItem("38", arg.Dictionary.Text("AuthorC_sId_210924_141031")), new BoolFunction(this.CurrentOutput2NotVisible), arg);

            // Only this second filter pass sees code 38; the base entries pass through
            // FilterVisibleItems again with the same flag.
            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Ausgangswert des Stromausgangs u. HART Variable Tv")]
        [UsedVariables("")]
        [UsedFunctions("DeviceVariableCodeList")]

        [DDExportableList]
        public SelectionList DeviceVariableCodeListTv(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            returnValue = this.DeviceVariableCodeList(arg);

            // Unlike SV, TV adds code 38 with no predicate, so it stays in the list under every
            // condition the base list allows.
            returnValue.Items.Add(new SelctionListItem("38", arg.Dictionary.Text("AuthorC_sId_210924_141031")));

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Ausgangswert des Stromausgangs u. HART Variable QV")]
        [UsedVariables("")]
        [UsedFunctions("DeviceVariableCodeList")]

        [DDExportableList]
        public SelectionList DeviceVariableCodeListQv(DtmMethodArgument arg)
        {
              
            SelectionList returnValue = new SelectionList();

            // QV takes the same base list as PV, SV and TV.
            returnValue = this.DeviceVariableCodeList(arg);

            // Same unconditional code 38 as in the TV list; the QV and TV lists are built
            // identically.
            returnValue.Items.Add(new SelctionListItem("38", arg.Dictionary.Text("AuthorC_sId_210924_141031")));

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Stromausgang: Ausgangskennlinie")]
        [UsedVariables("")]
        [UsedFunctions("IsLevelDensityMassFlowWeighScaleApplication,IsXrayAlarmApplication")]

        [DDExportableList]
        public override SelectionList CurrentModeList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            SelectionList returnValue = new SelectionList();

            // Codes 0 and 1 are each registered twice, with the same text, once under
            // IsLevelDensityMassFlowWeighScaleApplication and once under IsXrayAlarmApplication.
            returnValue.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("7059")), new BoolFunction(this.IsLevelDensityMassFlowWeighScaleApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3570")), new BoolFunction(this.IsLevelDensityMassFlowWeighScaleApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("7059")), new BoolFunction(this.IsXrayAlarmApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("3570")), new BoolFunction(this.IsXrayAlarmApplication), arg);

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Seite Fremdstrahlung: Auswahlliste Verhalten bei Fremdstrahlung")]
        [UsedVariables("")]
        [UsedFunctions("IsNotSIL")]

        [DDExportableList]
        public SelectionList CurrentOutputDitheringEnabledList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Code 0 has no predicate; code 1 is gated by IsNotSIL, so when that check fails only
            // code 0 can be offered.
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_451")));

            returnValue.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("authorA_sId_450")), new BoolFunction(this.IsNotSIL), arg);

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Verhalten außerhalb spezifizierter Temperatur")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList ElectronicTempNamurStateList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Codes 4 and 3 with the same two texts as PmtTempNamurStateList; this list is
            // returned unfiltered.
            returnValue.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("authorA_sId_451")));

            returnValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorE_sId_23")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste für Verhalten außerhalb spezifizierter Detektortemperatur")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList PmtTempNamurStateList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Identical content to ElectronicTempNamurStateList; the two lists are built
            // separately, so a change to one does not reach the other.
            returnValue.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("authorA_sId_451")));

            returnValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("authorE_sId_23")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Seite Transistorausgang: Auswahlliste Bezugsgröße")]
        [UsedVariables("")]
        [UsedFunctions("IsLevelApplication,IsDensityMassFlowApplication,IsDensityMassFlowWeighScaleApplication,IsPointLevelApplication,IsXrayAlarmApplication,IsAllApplicationExceptXraySecMode")]

        [DDExportableList]
        public SelectionList DigitalOutConfigurationSwitchOutputSourceList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Shows the same codes and texts as the first eleven entries of
            // DeviceVariableCodeList, in the same order, but built independently, so edits there
            // do not carry over here.
            returnValue.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("4331")), new BoolFunction(this.IsLevelApplication), arg);

            // Here code 18 depends on IsDensityMassFlowApplication, not on IsDensityApplication as
            // in DeviceVariableCodeList.
            returnValue.Items.AddExt(new SelctionListItem("18", arg.Dictionary.Text("2914")), new BoolFunction(this.IsDensityMassFlowApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("37", arg.Dictionary.Text("authorA_sId_715")), new BoolFunction(this.IsDensityMassFlowWeighScaleApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("31", arg.Dictionary.Text("7604")), new BoolFunction(this.IsPointLevelApplication), arg);

            returnValue.Items.AddExt(new SelctionListItem("33", arg.Dictionary.Text("ZZ_Generator_sId_20190312_113715_16")), new BoolFunction(this.IsXrayAlarmApplication), arg);

            // The five unconditional entries match those of DeviceVariableCodeList: codes 27, 14,
            // 35, 25 and 36.
            returnValue.Items.Add(new SelctionListItem("27", arg.Dictionary.Text("7687")));

            returnValue.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("authorE_sId_205")));

            returnValue.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("AuthorC_sId_210924_135644")));

            returnValue.Items.Add(new SelctionListItem("25", arg.Dictionary.Text("AuthorB_sId_180320_103307")));

            returnValue.Items.Add(new SelctionListItem("36", arg.Dictionary.Text("authorA_sId_140130_100901")));

            returnValue.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), new BoolFunction(this.IsAllApplicationExceptXraySecMode), arg);

            // The list is filtered with FilterVisibleItems, like the current-output
            // lists.
            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Seite Transistorausgang: Einheit Summenzähler")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]

        [DDExportableUnitList]
        public SelectionList TotalizerUnitList(DtmMethodArgument arg)
        {
      
            UnitList units = new UnitList(2);

            SelectionList returnValue = new SelectionList();

            // Five consecutive codes, 61 through 65, go through CheckSiLimited before labelling.
            int[] techUnitList = new int[] { 61, 62, 63, 64, 65 };

            techUnitList = this.CheckSiLimited(techUnitList, arg);

            for (int i = 0; i < techUnitList.Length; i++)
            {
                // Each surviving code gets its decimal text as the value and its UnitList table-2
                // label as the text.
                returnValue.Items.Add(new SelctionListItem(techUnitList[i].ToString(), units.Unit(techUnitList[i])));    
            } // for

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste der Änderungszähler")]
        [UsedVariables("ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter")]
        [UsedFunctions("")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // The comma-separated names match the UsedVariables attribute of this method. A split
            // on commas yields three names; there are no spaces to trim.
            return
@"ChangeCounterCustomerParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
        }

        [DtmFunctionAttribute("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("IsNotSilOrWhg")]

        [DDExportableList]
        public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // These two texts are literal strings, not arg.Dictionary lookups, so they read the
            // same in every language; only code 3 is translated.
            returnValue.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));

            returnValue.Items.Add(new SelctionListItem("4", ">= 21 mA"));

            // Code 3 is gated by IsNotSilOrWhg; codes 0 and 4 are always present before filtering.
            returnValue.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("authorA_sId_120109_100222")), new BoolFunction(this.IsNotSilOrWhg), arg);

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Fourteen language entries, all added without predicates, yet the list still goes
            // through FilterVisibleItems at the end.
            returnValue.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));

            returnValue.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));

            returnValue.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));

            returnValue.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));

            returnValue.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("authorA_sId_120206_080650")));

            returnValue.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));

            returnValue.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));

            returnValue.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));

            returnValue.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));

            returnValue.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));

            returnValue.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("authorA_sId_130417_115252")));

            returnValue.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("authorA_sId_130417_115348")));

            returnValue.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("authorA_sId_130417_115356")));

            returnValue.Items.Add(new SelctionListItem("82", arg.Dictionary.Text("AuthorD_sId_230313_080910")));

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Displaykonfiguration")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();
            // Codes 10001 to 10003 are unconditional and the list is returned without filtering,
            // with Size "2" as in the unit lists.
            returnValue.Size = "2";

            returnValue.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("38")));

            returnValue.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("authorA_sId_131128_132405")));

            returnValue.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("authorA_sId_131128_132538")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("")]
        [UsedFunctions("IsLevelApplication,IsDensityApplication,IsAllApplicationExceptXraySecMode,IsDensityApplication")]

        [DDExportableList]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // The bus type read from the device type id below decides whether this list gets any
            // entries at all.
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes typ = zalvarenSubDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes mess = zalvarenSubDeviceId.MeasType;



            // Only the three HART bus types add entries; pb and ff break straight out, and any
            // other BusTypes value matches no case, so in those situations an empty list goes to
            // FilterVisibleItems.
            switch (typ)
            {
                case ZalvarenSubDeviceId.BusTypes.hart4L:
                case ZalvarenSubDeviceId.BusTypes.hart2L1:
                case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    // The codes in this list differ from those in DeviceVariableCodeList for the
                    // same texts, e.g. text "4331" has code 6 here and code 4 there, and text
                    // "2914" has code 25 here and code 18 there.
                    returnValue.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("4331")), new BoolFunction(this.IsLevelApplication), arg);

                    returnValue.Items.AddExt(new SelctionListItem("25", arg.Dictionary.Text("2914")), new BoolFunction(this.IsDensityApplication), arg);

                    returnValue.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("authorE_sId_205")));

                    returnValue.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), new BoolFunction(this.IsAllApplicationExceptXraySecMode), arg);

                    // Codes 5 and 4 are unconditional within the HART case; codes 6, 25, 3 and 26
                    // depend on their predicates.
                    returnValue.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("3502")));

                    returnValue.Items.AddExt(new SelctionListItem("26", arg.Dictionary.Text("7685")), new BoolFunction(this.IsDensityApplication), arg);

                    break;
                // An empty list is returned for this bus type.
                case ZalvarenSubDeviceId.BusTypes.pb:
                    break;
                case ZalvarenSubDeviceId.BusTypes.ff:
                    break;
            } // switch

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Liste für Display-Messwerte")]
        [UsedVariables("")]
        [UsedFunctions("IsDisplayValueItemProcessValueVisible,CurrentOutput2Visible")]

        [DDExportableList]
        public SelectionList DisplayValueList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Mixes the int overload of SelctionListItem, for codes 5, 26, 4 and 20, with the
            // string overload for code 3.
            returnValue.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("authorE_sId_205")));

            returnValue.Items.Add(new SelctionListItem(26, arg.Dictionary.Text("AuthorC_sId_210924_135644")));

            returnValue.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));

            returnValue.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("3502")));

            // Code 20 is gated by CurrentOutput2Visible, the opposite-named counterpart of the
            // CurrentOutput2NotVisible check used for code 38 in the SV list.
            returnValue.Items.AddExt(new SelctionListItem(20, arg.Dictionary.Text("authorA_sId_111021_162327")), new BoolFunction(this.CurrentOutput2Visible), arg);

            return returnValue.FilterVisibleItems(arg.GenerateMaxEnumList);
        } // function

        [DtmFunctionAttribute("Auswahlmöglichkeiten der verschiedenen möglichen Resets")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // With GenerateMaxEnumList set, the list holds a single entry with code 4, sharing its
            // text with code 1004 below; otherwise it holds the two entries 1004 and 5010. No
            // FilterVisibleItems pass is made in either case.
            if (arg.GenerateMaxEnumList)
                returnValue.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("AuthorB_sId_210224_064753")));
            else {
                // Codes 1004 and 5010 are offered only when GenerateMaxEnumList is false.
                returnValue.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("AuthorB_sId_210224_064753")));
                returnValue.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("authorA_sId_131001_090346")));
            }

            return returnValue;
        } // function

        [DtmFunctionAttribute("Auswahl für Betriebsart für Einlesezeit")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList DataCollectModeList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Code 0 has the text that DampingFilterModeList gives to code 2, and code 1 has the
            // text that it gives to code 1.
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_339")));

            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1543")));

            return returnValue;
        } // function

        [DtmFunctionAttribute("Band-Stopp-Signal: Auswahl wann das Band läuft")]
        [UsedVariables("")]
        [UsedFunctions("")]

        [DDExportableList]
        public SelectionList BeltStopLowActiveList(DtmMethodArgument arg)
        {
      
            SelectionList returnValue = new SelectionList();

            // Two fixed options, codes 0 and 1, returned without filtering.
            returnValue.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_250630_145005")));

            returnValue.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_250630_145054")));

            return returnValue;
        } // function


    } // class
} // namespace
