/*
 * Builds device-dependent selection lists and WHG checks for a family of level devices. Every
 * branch is chosen by the bus type and measuring type of a ZalvarenSubDeviceId, parsed either from
 * the context's device type ID or from the SubDeviceType variable. The simulation list and the two
 * fixed lists feed selection controls, and GetChangeCounterList returns a comma-separated string
 * of parameter names. CheckWhg decides whether WHG applies to a device type at all, while
 * CheckWhgParameter tests the WHG rules against the argument's variable set and can rewrite the
 * values that break them. The only state these methods share is that variable set: rewritten
 * values are marked changed offline, so anything that reads the variables afterwards sees the
 * corrected values.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Builds the simulation value list in two independent passes, one for pulse device types
        /// and one for flex device types, and each pass picks its items by bus type. A bus type
        /// that a pass's switch does not name adds nothing in that pass. Items added through AddExt
        /// are paired with a predicate and the argument instead of being added plainly. The
        /// finished list is passed through FilterVisibleItems with GenerateMaxEnumList before it is
        /// returned. Keys are added in a mixed order: for HART flex, "1", "2" and "6" come before
        /// "0".
        /// </summary>
        [DtmFunctionAttribute("Liste für simulierbare Messwerte auf Seite Simulation")]
        [DDExportableList()]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("IsInterfaceApp,CheckHartStandard,CurrentOutput2Visible")]
        public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            // A fresh list is built on every call, so nothing carries over from one call to the
            // next.
            SelectionList list = new SelectionList();

            // Both passes rely on this one parsed ID: IsPuls and IsFlex receive it, and its bus
            // type selects the switch case in each pass.
            ZalvarenSubDeviceId zalvarenDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes bus = zalvarenDeviceId.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = zalvarenDeviceId.MeasType;

            //***************************** "PULS"- Parameter *****************************
            if (IsPuls(zalvarenDeviceId))
            {
                // The three HART variants share one item set, and Profibus and FF share another.
                // Modbus has no case here, so a pulse Modbus device gets no items from this pass.
                switch (bus)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                        // Key "4" is the only pulse HART item tied to a predicate,
                        // CheckHartStandard. Keys "0" to "2" are added plainly.
                        list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("18")), new BoolFunction(CheckHartStandard), arg);
                        break;
                    case ZalvarenSubDeviceId.BusTypes.pb:
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));   //"Anzeigewert"
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));  // "Pegel Abstand"
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));  // "Volumen in %"
                        // Keys "7" to "9" exist only on the Profibus/FF side of the pulse pass;
                        // the HART side stops at "4".
                        list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_512")));   // Echoamplitude 1
                        list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_513")));   // Echoamplitude 2
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_514")));   // Echoamplitude 3
                        break;
                }
            }
            //**************************** "FLEX"- Parameter *************************
            if (IsFlex(zalvarenDeviceId))
            {
                // tmp becomes true when the maximal enum list is requested or when IsInterfaceApp
                // holds. Because of the else, IsInterfaceApp is not called at all when
                // GenerateMaxEnumList is already true.
                bool tmp = false;
                if (arg.GenerateMaxEnumList) 
                    tmp = true;
                else 
                    if (IsInterfaceApp(arg)) tmp = true;

                // The interface items use keys 13 to 15 and 17 to 19, and no bus case below reuses
                // any of them, so the two groups never add the same key twice.
                if (tmp)
                {
                    list.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("editorA_sId_120312_175433"))); // "Trennschichtabstand"
                    list.Items.Add(new SelctionListItem("15", arg.Dictionary.Text("editorA_sId_120312_175718"))); // "Obere Trennschichtdicke"
                    list.Items.Add(new SelctionListItem("17", arg.Dictionary.Text("editorA_sId_120312_175627"))); // "Gesamtdicke"
                    list.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("editorA_sId_120104_163446"))); // "Interface Distance"
                    list.Items.Add(new SelctionListItem("18", arg.Dictionary.Text("editorA_sId_120312_175828"))); // "Untere Trennschichtdicke"
                    // Key "19" is the only interface item tied to a predicate, IsFlexRevision3.
                    // The other five are added plainly once tmp is true.
                    list.Items.AddExt(new SelctionListItem("19", arg.Dictionary.Text("editorA_sId_120312_175900")), new BoolFunction(IsFlexRevision3), arg); // Schichtdicke
                }

                // Every bus case adds keys "0", "5", "6", "11" and "12"; all except Modbus also
                // add "1" and "2". Keys "5", "6" and "11" are always paired with IsFlexRevision3,
                // and key "12" with IsNotInterfaceApp.
                switch (bus)
                {
                    case ZalvarenSubDeviceId.BusTypes.hart2L1:
                    case ZalvarenSubDeviceId.BusTypes.hart2L2:
                    case ZalvarenSubDeviceId.BusTypes.hart4L:
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120313_080055"))); //  Abstand
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_120313_080132"))); //  Luftecho-Abstand
                        list.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")), // Echo über Schlechtwegsignal nachmessen
                            new BoolFunction(IsFlexRevision3), arg);
                        // In the HART case key "0" is added after "6", so insertion order does not
                        // follow key order.
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012"))); // Gemessene Distanz
                        list.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")), // Echoverlust zähler
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")), // Alternative Messkurve
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")), // Pegelwert in Messeinheit
                            new BoolFunction(IsNotInterfaceApp), arg);    // Pegelwert in Messeinheit
                        // Keys "4" and "20" appear only in the HART case, paired with
                        // CheckHartStandard and CurrentOutput2Visible respectively.
                        list.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")),  // Lagemedium
                            new BoolFunction(CheckHartStandard), arg);
                        list.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("editorA_sId_111021_162327")), // Endwert 2 der Messspanne
                            new BoolFunction(CurrentOutput2Visible), arg);
                        break;

                    // On Profibus, keys "1" and "2" use other dictionary texts than in the HART
                    // case. This case then ends with the same three echo-amplitude texts as the
                    // pulse Profibus branch.
                    case ZalvarenSubDeviceId.BusTypes.pb:
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012"))); // Distanz
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_130121_144114"))); // Luftecho-Abstand
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_130121_144216"))); // Pegel > Nullpunkt
                        list.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")), // Echo über Schlechtwegsignal nachmessen
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")), // Echoverlust zähler
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")), // Pegelwert in Messeinheit
                            new BoolFunction(IsNotInterfaceApp), arg);  
                        list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")), // Alternative Messkurve
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_512")));   // Echoamplitude 1
                        list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_513")));   // Echoamplitude 2
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_514")));   // Echoamplitude 3
                        break;

                    // FF repeats Profibus keys "0" to "12" with the same texts. Its keys "7" to
                    // "9" take other dictionary texts, so the meaning of those keys depends on the
                    // bus type.
                    case ZalvarenSubDeviceId.BusTypes.ff:
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012"))); // Distanz
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_130121_144114"))); // Luftecho-Abstand
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_130121_144216"))); // Pegel > Nullpunkt
                        list.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")), // Echo über Schlechtwegsignal nachmessen
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")), // Echoverlust zähler

                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")), // Pegelwert in Messeinheit
                            new BoolFunction(IsNotInterfaceApp), arg);   
                        list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")), // Alternative Messkurve
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_429")));   // "Echosignal"
                        list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_430")));   // "Dämpfung
                        list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_431")));   // "Echoindex"
                        break;

                    // The Modbus case mirrors the HART order for keys "1", "2", "6", "0" and "11",
                    // but it has no keys "4", "7" to "9" or "20".
                    case ZalvarenSubDeviceId.BusTypes.modbus:
                        list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120313_080055"))); // Abstand
                        list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_120313_080132"))); // Luftecho-Abstand
                        list.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("editorA_sId_120313_080236")), // Echo über Schlechtwegsignal nachmessen
                            new BoolFunction(IsFlexRevision3), arg);
                        list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120105_151012"))); // Gemessene Distanz
                        list.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("editorA_sId_120312_175803")), // Echoverlust zähler
                            new BoolFunction(IsFlexRevision3), arg);
                        // Key "12" passes two gates here. ERLevelValueVisible is evaluated now and
                        // decides whether the item is added at all; IsNotInterfaceApp is then
                        // paired with it like in the other cases. When ERLevelValueVisible is
                        // false, the key is missing even from a maximal list.
                        if (ERLevelValueVisible(arg))
                            list.Items.AddExt(new SelctionListItem("12", arg.Dictionary.Text("editorA_sId_120105_160052")), // Pegelwert in Messeinheit
                               new BoolFunction(IsNotInterfaceApp), arg);    // Pegelwert in Messeinheit
                        list.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")), // Alternative Messkurve
                            new BoolFunction(IsFlexRevision3), arg);
                        break;
                }
            }

            // The list is passed through FilterVisibleItems, with the GenerateMaxEnumList flag,
            // before it reaches the caller.
            return list.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Returns the comma-separated change-counter parameter names for the device. Cases are
        /// tested in the order Profibus, HART, FF, Modbus, and the first match returns. Every
        /// non-empty result ends with the echo-storage comparison name when the firmware supports
        /// it. Example: a Profibus flex device on supported firmware gets the eight Profibus names,
        /// then "," and that name. Any combination that matches no case gets an empty string.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("IsHartDevice")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            // The value starts empty, so on firmware below the threshold nothing is appended to
            // any returned list.
            string echoStorageChangeCounter = "";
            // The test is "not less than", so firmware exactly at the threshold version counts as
            // supported. The leading comma joins the name to the last entry of whichever list is
            // returned.
            if (!(arg.Context.OnlineInfo.FirmwareVersion < VersionEchoCurveStorageSupported(arg.Context.DeviceTypeId)))
                echoStorageChangeCounter = "," + GetParNameEchoStorageComparisonEchoCurveTime_s();

            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // Profibus accepts flex, puls and son. Any other measuring type on Profibus falls
            // through to the later checks.
            if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.pb) 
                if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) || 
                    (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) || 
                    (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son))
                    return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,ChangeCounterFB1_Data,"
                        + "ChangeCounterFB2_Data,ChangeCounterFB3_Data,PA_TB1_StRev_Data" + echoStorageChangeCounter;
            
            // The else binds to the inner if, so for a HART device the flex test runs only after
            // the puls/son test fails. Both branches return the same four names. Other measuring
            // types on HART fall through.
            if (zalvarenSubDeviceId.IsHartDevice()) 
                if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) ||
                    (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son))
                    return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter" + echoStorageChangeCounter;
                else if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                        return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter" + echoStorageChangeCounter;
            
            // FF returns the same four common names as HART, followed by the four FF block names.
            if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff) 
                if ((zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) || (
                     zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls) ||
                    (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son))
                return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter,FF_FB1_StRev_Data,FF_FB2_StRev_Data,"
                    + "FF_FB3_StRev_Data,FF_TB1_StRev_Data" + echoStorageChangeCounter;
            
            // On Modbus only flex is matched. A Modbus puls or son device reaches the empty result
            // below.
            if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.modbus) {
                if (zalvarenSubDeviceId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) {
                    return "ChangeCounterCustomerParameter,ChangeCounterFalseSignalAdministrator,ChangeCounterLinTable,ChangeCounterLabParameter" + echoStorageChangeCounter;
                }
            }
            // Reached for every combination not matched above, for example any capacitive or
            // pressure measuring type, since no case lists them.
            return "";
        }

        /// <summary>
        /// A fixed three-item list with keys "0" to "2". It reads no device data and is returned
        /// without FilterVisibleItems, so every caller gets all three items.
        /// </summary>
        [DtmFunctionAttribute("Auswahl Trennschichtecho")]
        [DDExportableList()]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList InterfaceEchoSelectionList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editorB_sId_91")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_92")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("EditorA_sId_141223_090716")));
            return list;
        }


        /// <summary>
        /// Another fixed three-item list built the same way. Every device type gets action keys
        /// "0", "1" and "2" unfiltered.
        /// </summary>
        [DtmFunctionAttribute("Sondenlänge automatisch bestimmen")]
        [DDExportableList()]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList ProbeLengthCalculationActionList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_141223_110924")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("5323")));
            return list;
        }

        /// <summary>
        /// Checks the WHG parameter rules for the device's measuring type, and for Profibus also
        /// the FB1 block values. Returns true only when no rule is broken. Every rule is evaluated
        /// and none returns early, so a single call with changeParameters true rewrites all
        /// offending values and marks each one changed offline. With changeParameters false, the
        /// variables are only read. son, barRel, barAbs, cap and barDif have no measuring-type
        /// rules, so for them only the Profibus block can produce false.
        /// </summary>
        [DtmFunctionAttribute("Prüft und ändert WHG Parameter")]
        [UsedVariables(
     "SubDeviceType," + //	Geräteeinsatzart	float       1
     "Level_AdjustmentData_MaxPhysicalValue," + //	Endwert in Messeinheit	double       2
     "AdjustMaxPhysical," + //	Endwert in Messeinheit	double       2
     "Level_AdjustmentData_MinPhysicalValue," + //	Anfangswert in Messeinheit	double       3
     "Level_AdjustmentData_MaxPercentValue," + //	Endwert in %	double       4
     "Level_AdjustmentData_MinPercentValue," + //	Anfangswert in %	double       5
     "Interface_AdjustmentData_MaxPhysicalValue," + //	Endwert in Messeinheit	double       7
     "Interface_AdjustmentData_MinPhysicalValue," + //	Anfangswert in Messeinheit	double       8
     "Interface_AdjustmentData_MaxPercentValue," + //	Endwert in %	double       9
     "Interface_AdjustmentData_MinPercentValue," + //	Anfangswert in %	double      10
     "EchoLossDetection_Mode," + //	Funktion	byte      14
     "EchoLossDetection_EchoLossTime," + //	Zeit bis zur Auslösung der Störmeldung	short      15
     "MainCurrentOutput_Configuration_GradientType," + //	Verlauf	byte      16
     "MainCurrentOutput_Configuration_ErrorCurrentType," + //	Einstellung HART-Multidrop	byte      24
     "AnalogChannel2_CurrentOutputData_ErrorCurrentType," + //	Einstellung HART-Multidrop im elektr. Anhang	byte      28
     "AdjustMaxPhysical," + //	Endwert in Messeinheit	double      31
     "AdjustMinPhysical," + //	Anfangswert in Messeinheit	double      32
     "AdjustMaxPercent," + //	Endwert in %	double      33
     "AdjustMinPercent," + //	Anfangswert in %	double      34
     "EchoDecider_FaultSignalOnLossOfEcho," + //	Störung / unverändert	byte      35
     "EchoDecider_MaxTimeForInvisibleLevelEcho," + //	Zeit des Anhaltens	short      36
     "CurrentModeSel," + //	Stromausgabe 	byte      45
     "CurrentFailureModeSel," + //	Gerätefehlerausgabe	byte      46
     "PA_FB1_Channel_Data," + //	CHANNEL	uint16    60
     "PA_FB1_OutScale_UnitCode," + //	UNITS_INDEX 	uint16    61
     "PA_FB1_FSafeType," + //	F_SAFE 	uint8    115
     "PA_FB1_OutScale_HiScale," + //	scale_100	float    118
     "PA_FB1_OutScale_LoScale," + //	Scale_0 	float    119
     "PA_FB1_PVscale_HiScale," + //	scale_100 	float    120
     "PA_FB1_PVscale_LoScale" //	Scale_0	float    121
)]
        [UsedFunctions("IsInterfaceApp")]

        public override bool CheckWhgParameter(DtmMethodArgument arg, bool changeParameters)
        {
            // Starts true, is cleared by any broken rule and is never set back to true.
            bool result = true;

            // The device type comes from the SubDeviceType variable, not from arg.Context. The
            // rules therefore follow the value held in the variable set being checked.
            ZalvarenSubDeviceId devType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
            
            switch (devType.MeasType)
            {
                // Flex rules: the level range pairs, the interface range pairs for interface
                // applications, the echo-loss settings, then the current-output settings for HART.
                case ZalvarenSubDeviceId.MeasuringTypes.flex:

                    #region Level_AdjustmentData_MaxPhysicalValue >= Level_AdjustmentData_MinPhysicalValue 
                    if (arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl 
                      >= arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            // The swap goes through tmp: max takes min's value, then min takes
                            // max's old value. Each side is marked changed offline so the new
                            // value is treated as an edit.
                            double tmp = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl = tmp;
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region Level_AdjustmentData_MaxPercentValue > Level_AdjustmentData_MinPercentValue
                    // Fails when max is not above min, equality included. For example, max 0 and
                    // min 100 are swapped to max 100 and min 0.
                    if (arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl 
                      <= arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            double tmp = arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;
                            arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").SetOfflineChanged();
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl = tmp;
                            arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region Interface_AdjustmentData_MaxPhysicalValue >= Interface_AdjustmentData_MinPhysicalValue 
                    // Both interface range rules apply only when IsInterfaceApp holds. Other flex
                    // devices skip them and leave the interface variables untouched.
                    if (IsInterfaceApp(arg))
                    {
                        if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl 
                          >= arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl)
                        {
                            result = false;
                            if (changeParameters)
                            {
                                double tmp = arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl = tmp;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").SetOfflineChanged();
                            }
                        }
                        #endregion

                        #region Interface_AdjustmentData_MaxPercentValue > Interface_AdjustmentData_MinPercentValue
                        if (arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl 
                          <= arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl)
                        {
                            result = false;
                            if (changeParameters)
                            {
                                double tmp = arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl = arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").SetOfflineChanged();
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl = tmp;
                                arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").SetOfflineChanged();
                            }
                        }
                        #endregion
                    }

                    #region EchoLossDetection_Mode == 1
                    // Only the exact value 1 passes. Any other value, for example 0, fails and is
                    // set to 1.
                    if (arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt != 1)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoLossDetection_Mode").ValueInt = 1;
                            arg.Variables.GetVariable("EchoLossDetection_Mode").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region EchoLossDetection_EchoLossTime == 15
                    // Only exactly 15 passes. A value of 30 or 10 fails and is replaced by 15.
                    if (arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").ValueInt != 15)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").ValueInt = 15;
                            arg.Variables.GetVariable("EchoLossDetection_EchoLossTime").SetOfflineChanged();
                        }
                    }
                    #endregion

                    // The current-output rules are checked only for HART flex devices. Other flex
                    // bus types go straight to the break.
                    if (devType.IsHartDevice())
                    {
                        #region MainCurrentOutput_Configuration_GradientType == 0
                        // Only gradient type 0 passes; any other value fails and is reset to 0.
                        if (arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt != 0)
                        {
                            result = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt = 0;
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").SetOfflineChanged();
                            }
                        }
                        #endregion

                        #region MainCurrentOutput_Configuration_ErrorCurrentType == 0 || 4
                        // Two values pass, 0 and 4. Anything else, for example 2, fails and is
                        // reset to 0, the first accepted value.
                        if ((arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt != 0) 
                          && (arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt != 4))
                        {
                            result = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").ValueInt = 0;
                                arg.Variables.GetVariable("MainCurrentOutput_Configuration_ErrorCurrentType").SetOfflineChanged();
                            }
                        }
                        #endregion

                        // The second output's gradient is checked only when CurrentOutput2Visible
                        // holds. The second output's error current type below is checked for every
                        // HART flex device regardless.
                        if (CurrentOutput2Visible(arg))
                        {
                            #region AnalogChannel2_CurrentOutputData_GradientType == 0
                            if (arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt != 0)
                            {
                                result = false;
                                if (changeParameters)
                                {
                                    arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").ValueInt = 0;
                                    arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_GradientType").SetOfflineChanged();
                                }
                            }
                            #endregion
                        }

                        #region AnalogChannel2_CurrentOutputData_ErrorCurrentType == 0 || 4
                        // Same rule as the main output: 0 or 4 pass, and any other value is reset
                        // to 0.
                        if ((arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt != 0) 
                          && (arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt != 4))
                        {
                            result = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").ValueInt = 0;
                                arg.Variables.GetVariable("AnalogChannel2_CurrentOutputData_ErrorCurrentType").SetOfflineChanged();
                            }
                        }
                        #endregion
                    }
                    break;
                // Pulse rules work like the flex level pairs but use the Adjust* variables. They
                // add two echo-decider rules and, for HART only, the current mode rules.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:

                    #region AdjustMaxPhysical >= AdjustMinPhysical
                    if (arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl 
                      >= arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            double tmp = arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPhysical").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPhysical").ValueDbl = tmp;
                            arg.Variables.GetVariable("AdjustMinPhysical").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region AdjustMaxPercent > AdjustMinPercent
                    // Same swap as for flex. Max 20 and min 80 fail and become max 80 and min 20.
                    if (arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl 
                      <= arg.Variables.GetVariable("AdjustMinPercent").ValueDbl)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            double tmp = arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPercent").ValueDbl = arg.Variables.GetVariable("AdjustMinPercent").ValueDbl;
                            arg.Variables.GetVariable("AdjustMaxPercent").SetOfflineChanged();
                            arg.Variables.GetVariable("AdjustMinPercent").ValueDbl = tmp;
                            arg.Variables.GetVariable("AdjustMinPercent").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region EchoDecider_FaultSignalOnLossOfEcho == 1
                    // Only exactly 1 passes; any other value is set to 1.
                    if (arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").ValueInt != 1)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").ValueInt = 1;
                            arg.Variables.GetVariable("EchoDecider_FaultSignalOnLossOfEcho").SetOfflineChanged();
                        }
                    }
                    #endregion

                    #region EchoDecider_MaxTimeForInvisibleLevelEcho <= 60
                    // An upper bound, not an exact value. 90 fails and is clamped to 60, while 60
                    // or 10 pass unchanged.
                    if (arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").ValueInt > 60)
                    {
                        result = false;
                        if (changeParameters)
                        {
                            arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").ValueInt = 60;
                            arg.Variables.GetVariable("EchoDecider_MaxTimeForInvisibleLevelEcho").SetOfflineChanged();
                        }
                    }

                    #endregion
                    if (devType.IsHartDevice())
                    {
                        #region CurrentModeSel == 0
                        // Only 0 passes; any other current mode is reset to 0.
                        if (arg.Variables.GetVariable("CurrentModeSel").ValueInt != 0)
                        {
                            result = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("CurrentModeSel").ValueInt = 0;
                                arg.Variables.GetVariable("CurrentModeSel").SetOfflineChanged();
                            }
                        }
                        #endregion

                        #region CurrentFailureModeSel == 1 || 2
                        // Two values pass, 1 and 2. Any other value, for example 0 or 3, fails and
                        // is set to 1.
                        if ((arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 1) 
                          && (arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt != 2))
                        {
                            result = false;
                            if (changeParameters)
                            {
                                arg.Variables.GetVariable("CurrentFailureModeSel").ValueInt = 1;
                                arg.Variables.GetVariable("CurrentFailureModeSel").SetOfflineChanged();
                            }
                        }
                        #endregion
                    }
                    break;
                // These measuring types have no rules of their own. The break leaves result
                // unchanged, so only the Profibus block can still clear it.
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    break;
            }

            // This block runs after the measuring-type switch and does not depend on it, so it
            // applies to every Profibus device, including son and pressure types. Each FB1
            // variable must hold its fixed value exactly, and any differing value is overwritten
            // with that value.
            if (devType.BusType == ZalvarenSubDeviceId.BusTypes.pb) 
            {

                #region PA_FB1_Channel_Data == 264
                // The channel must be exactly 264. Any other number fails and is set to 264.
                if (arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt != 264)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_Channel_Data").ValueInt = 264;
                        arg.Variables.GetVariable("PA_FB1_Channel_Data").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_OutScale_UnitCode == 1342
                // The unit code must be exactly 1342. Any other code fails and is set to 1342.
                if (arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt != 1342)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt = 1342;
                        arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_FSafeType == 1
                if (arg.Variables.GetVariable("PA_FB1_FSafeType").ValueInt != 1)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_FSafeType").ValueInt = 1;
                        arg.Variables.GetVariable("PA_FB1_FSafeType").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_OutScale_HiScale == 100
                // The out-scale pair is fixed at 100 for the high end and 0 for the low end, each
                // checked and reset on its own.
                if (arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueInt != 100)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").ValueInt = 100;
                        arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_OutScale_LoScale == 0
                if (arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueInt != 0)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").ValueInt = 0;
                        arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_PVscale_HiScale == 100
                // The PV-scale pair uses the same fixed 100/0 values as the out-scale pair.
                if (arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt != 100)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").ValueInt = 100;
                        arg.Variables.GetVariable("PA_FB1_PVscale_HiScale").SetOfflineChanged();
                    }
                }
                #endregion

                #region PA_FB1_PVscale_LoScale == 0
                if (arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt != 0)
                {
                    result = false;
                    if (changeParameters)
                    {
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").ValueInt = 0;
                        arg.Variables.GetVariable("PA_FB1_PVscale_LoScale").SetOfflineChanged();
                    }
                }
                #endregion
            }

            // False if any rule failed, even when changeParameters caused the values to be
            // rewritten during this call.
            return result;
        }

        /// <summary>
        /// Returns true for every argument without reading it.
        /// </summary>
        [DtmFunctionAttribute("Ab bestimmten Firmwareversionen kann in WHG Geräten auch die Linearisierung verwendet werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        private bool linearizationWithWhgAllowed(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Decides WHG support in two stages. First, the type data must carry the WHG approval
        /// flag, otherwise the result is false. Second, the FF and Modbus bus types, the son and
        /// barDif measuring types, and pulse devices for which IsSR68 holds each clear the flag.
        /// Examples: an approved HART flex device gives true, an approved FF pulse device gives
        /// false, and any unapproved device gives false.
        /// </summary>
        [DtmFunctionAttribute("Prüft ob das Gerät WHG unterstützt")]
        [UsedVariables("")]
        [UsedFunctions("IsSR68")]
        public override bool CheckWhg(DtmContext context, int version)
        {
            bool whgCheck = false;

            // Without approval the device ID is never parsed and the method returns false straight
            // away.
            if (context.TypeData.ApprovalWhg)
            {
                whgCheck = true;
                // Each exclusion below only clears the flag, never sets it. Any single exclusion
                // therefore gives false, and the order of the bus and measuring-type checks does
                // not change the result.
                ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

                //nur HART, 4LV, PR
                if (zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.ff ||
                    zalvarenSubDeviceId.BusType == ZalvarenSubDeviceId.BusTypes.modbus)
                    whgCheck = false;

                //DifferenzDruck und Schallsensoren können kein WHG
                switch (zalvarenSubDeviceId.MeasType)
                {
                    // son and barDif fall through to the same assignment, so both give false
                    // whatever the bus type.
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        whgCheck = false;
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                        // A pulse device is excluded only when IsSR68 holds for its device type
                        // ID. Otherwise pulse keeps the value set by the bus check.
                        if (IsSR68(context.DeviceTypeId)) whgCheck = false;
                        break;
                }
            }
            return whgCheck;
        }
    }
}
