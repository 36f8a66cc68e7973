/*
 * Builds the value/text selection lists that the DTM offers for enumerated device parameters.
 * These include unit lists, address and ident-number options, output channels, echo and profile
 * commands, and probe types. Each list method creates a new SelectionList on every call, fills it
 * with items whose texts come from arg.Dictionary or from the PB_FF unit table, and returns it, so
 * no list state is shared between calls. Several lists depend on the call context: the secondary
 * value 2 unit lists pass their codes through CheckSiLimited, the channel list branches on the
 * measuring type taken from the device type id, and the ident-number list checks the DTM vendor.
 * The probe type list is built in two stages: ProbeTypeListAll adds every probe paired with an
 * IsProbeType... predicate, then ProbeTypeList filters it with a flag chosen from
 * GenerateMaxEnumList and the load status of two instance variables.
 */
using System.Collections.Generic;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3PulsFlexFunctions : P3Functions
    {
        /// <summary>
        /// Offers six fixed unit codes for secondary value 1, one more than the secondary value 2
        /// lists. Unlike those lists, it does not pass its codes through CheckSiLimited, so the
        /// result is the same for every device and argument.
        /// </summary>
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PA)]
        public override SelectionList PA_TB1_SecondaryValue1UnitList(DtmMethodArgument arg)
        {
            // All four unit lists in this file read their texts from this same PB_FF table.
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList res = new SelectionList();
            // Size is assigned as a string. Only the unit lists and the channel list set it; the
            // other lists here leave it untouched.
            res.Size = "2";

            // Items are appended in index order, so this array order becomes the display order of
            // the list.
            int[] usedSVunits = { 1013, 1012, 1010, 1019, 1018, 1342 };
             for (int i = 0; i < usedSVunits.Length; i++)
             {
                 // Each item's value is the code as decimal text and its text comes from the unit
                 // table; for example, code 1013 yields value "1013" shown with
                 // unitList.Unit(1013).
                 res.Items.Add(new SelctionListItem(usedSVunits[i].ToString(), unitList.Unit(usedSVunits[i])));
             }

            return res;
        }

        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PA)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList res = new SelectionList();
            res.Size = "2";

            int[] usedSVunits = { 1013, 1012, 1010, 1019, 1018 };
            // The literal array is replaced by whatever CheckSiLimited returns for this argument,
            // so the loop below runs over that result, whose length and contents can differ from
            // the five codes written above.
            usedSVunits = this.CheckSiLimited(usedSVunits, arg);

            for (int i = 0; i < usedSVunits.Length; i++)
            {
                res.Items.Add(new SelctionListItem(usedSVunits[i].ToString(), unitList.Unit(usedSVunits[i])));
            }
            return res;
        }

        /// <summary>
        /// Built the same way as the secondary value 1 list, with the same six codes in the same
        /// order, so both lists show identical entries.
        /// </summary>
        [DtmFunctionAttribute("Liste der Einheiten für Primary Value die im DTM angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PA)]
        public override SelectionList PA_TB1_PrimaryValueUnitList(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList res = new SelectionList();
            res.Size = "2";

            int[] usedPVunits = { 1013, 1012, 1010, 1019, 1018, 1342 };

             for (int i = 0; i < usedPVunits.Length; i++)
             {
                 res.Items.Add(new SelctionListItem(usedPVunits[i].ToString(), unitList.Unit(usedPVunits[i])));
             }
            return res;
        }

        /// <summary>
        /// Builds, for the FF fieldbus type, the same list as the PA secondary value 2 method: the
        /// same five codes filtered through CheckSiLimited, with texts from the same unit table.
        /// Unlike the PA unit lists, it is not an override.
        /// </summary>
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited")]
        [DDExportableUnitList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList FF_TB1_SecondaryValue2List(DtmMethodArgument arg)
        {
            UnitList unitList = new UnitList(UnitList.Table.PB_FF);
            SelectionList res = new SelectionList();
            res.Size = "2";

            int[] usedSVunits = { 1013, 1012, 1010, 1019, 1018 };
            usedSVunits = this.CheckSiLimited(usedSVunits, arg);

            for (int i = 0; i < usedSVunits.Length; i++)
            {
                res.Items.Add(new SelctionListItem(usedSVunits[i].ToString(), unitList.Unit(usedSVunits[i])));
            }
            return res;
        }

        [DtmFunctionAttribute("Liste der Möglichkeiten, wie die Geräteadresse bei PA eingestellt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList DeviceAddressWritabilityList(DtmMethodArgument arg)
        {
            // No filtering is applied, so all three values are always returned, including value 2,
            // which the inline note marks as PA only.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_640"))); //PA or FF
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_641"))); //PA or FF
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_642"))); //PA only
            return res;
        }

        [DtmFunctionAttribute("Liste der Möglichkeiten, wie die Geräteadresse bei Modbus eingestellt ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ModbusHardwareAddressValidList(DtmMethodArgument arg)
        {
            // Reuses two text keys from the address writability list with different values: the
            // key shown for value 2 there is value 0 here, and the key for value 0 there is value
            // 1 here.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_642"))); //Mod TCP And Mod RTU
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_640"))); //Just for Mod RTU
            return res;
        }

        [DtmFunctionAttribute("Auswahl Profibus Ident Number")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.PA)]
        public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            // Item values are ident-number selector codes, not list positions; the five fixed
            // entries are added in the order 1, 127, 240, 241, 0.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("jonas_sId_494"))); //Send ID
            res.Items.Add(new SelctionListItem("127", arg.Dictionary.Text("jonas_sId_499"))); //Profile for all
            res.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("jonas_sId_495"))); //DP/V0-compatible
            res.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("jonas_sId_496"))); //DP/V1-compatible
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_639"))); //Fixed Identnumber
            // Entries 248 and 249 are appended only when the vendor short name equals this literal
            // exactly, since C# string == compares ordinally and case-sensitively. That vendor
            // therefore gets seven entries and any other vendor gets five.
            if (arg.Context.DtmVendor.ShortName == "ZALVAREN")
            {
                res.Items.Add(new SelctionListItem("248", arg.Dictionary.Text("jonas_sId_498"))); //Vendor Special Ident 0 Send ID
                res.Items.Add(new SelctionListItem("249", arg.Dictionary.Text("jonas_sId_497"))); //Vendor Special Ident 0 Profile for all
            }
            return res;
        }


        [DtmFunctionAttribute("Liste für Channel")]
        [UsedVariables("")]
        [UsedFunctions("IsInterfaceApp")]
        [DDExportableList()]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.FF)]
        public SelectionList ChannelFFList(DtmMethodArgument arg)
        {
            // The measuring type is decoded from the context's device type id, not read from a
            // device variable, so the branch taken depends on the device type the DTM instance was
            // created for.
            ZalvarenSubDeviceId subDevId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measuringType = subDevId.MeasType;

            SelectionList optionList = new SelectionList();
            optionList.Size = "2";


            // Only the two measuring types handled below add items; for any other measuring type,
            // optionList is returned empty.
            switch (measuringType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    {
                        // Channel numbering differs between the branches: here level is 1 and
                        // distance 2, while the flex branch adds level as 2 and distance as 1, as
                        // their inline notes show.
                        optionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("48"))); //Level
                        optionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("47"))); //Distance
                        optionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("46"))); //Echo Curve
                        optionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("2003"))); //Electronics Temperature
                        break;
                    }
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    {
                        bool showInterfaceChannels = false;
                        // When the maximal enumeration list is generated, interface channels are
                        // included without calling IsInterfaceApp. The generated list therefore
                        // holds every interface value this branch can offer.
                        if (arg.GenerateMaxEnumList)
                            showInterfaceChannels = true;
                        else
                        {
                            if (IsInterfaceApp(arg))
                                showInterfaceChannels = true;
                        }
                        // Interface channels are added before the six common channels, so when
                        // they are shown they come first in the list.
                        if (showInterfaceChannels)
                        {
                            optionList.Items.Add(new SelctionListItem("102", arg.Dictionary.Text("mirko_sId_120312_175433"))); //Interface
                            optionList.Items.Add(new SelctionListItem("101", arg.Dictionary.Text("mirko_sId_120312_175718"))); //oil layer
                            optionList.Items.Add(new SelctionListItem("104", arg.Dictionary.Text("mirko_sId_120312_175627"))); //water layer
                            optionList.Items.Add(new SelctionListItem("103", arg.Dictionary.Text("mirko_sId_120104_163446"))); //emulsion
                            optionList.Items.Add(new SelctionListItem("105", arg.Dictionary.Text("mirko_sId_120312_175828"))); //oil thickness
                            optionList.Items.Add(new SelctionListItem("108", arg.Dictionary.Text("mirko_sId_120312_175900"))); //total level
                        }
                        optionList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_130121_144114"))); //level
                        optionList.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_130121_144216"))); //dist
                        optionList.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("mirko_sId_120313_080236"))); //curve
                        optionList.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("mirko_sId_130121_144033"))); //temp
                        optionList.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("mirko_sId_120312_175803"))); //ElectroProt
                        optionList.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("jonas_sId_205"))); //Secondary value
                        // Minimum level (6) is added only without interface channels. A flex
                        // device thus yields seven items normally and twelve (six interface plus
                        // six common) otherwise, and value 6 never appears together with values
                        // 101 to 105 or 108.
                        if (!showInterfaceChannels)
                            optionList.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("mirko_sId_120105_160052"))); //Minimum level
                    }
                    break;
            }
            return optionList;
        }

        /// <summary>
        /// Identical in values and text keys to OverfillingDetectionModeList below; the two are
        /// separate functions, so editing one leaves the other unchanged.
        /// </summary>
        [DtmFunctionAttribute("Liste für Systemrauschbehandlung (Spezialparameter)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList NoiseHandlingModeList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();
            // Dictionary keys do not follow the item values: value 0 shows the text under key "2"
            // and value 1 the text under key "1".
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));  //Radar P3
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));  //Ultrasonic (subdevice id is needed to enable)
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_533")));  //Invalid
            return res;
        }


        /// <summary>
        /// Same three entries as NoiseHandlingModeList: value 0 and value 1 use plain numeric text
        /// keys, and value 2 uses the key that ProbeLossDetection_ModeList also uses for value 2.
        /// </summary>
        [DtmFunctionAttribute("Liste für Überfüllsicherheit (Spezialparameter PulsP3)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList OverfillingDetectionModeList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2")));  //Radar P3
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1")));  //Ultrasonic (subdevice id is needed to enable)
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_533")));  //Invalid
            return res;
        }

        [DtmFunctionAttribute("Liste des Störechospeichers PULS")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList FalseSignalCmdList(DtmMethodArgument arg)
        {
            // The fourteen command values are not contiguous: 1 and 10 are absent and 255 closes
            // the list. An item's position therefore cannot stand in for its command value.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("pieter_sId_228"))); // disable
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("pieter_sId_229"))); // create default profile
            res.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("jonas_sId_375"))); // delete profile
            res.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("pieter_sId_234"))); // create current profile
            res.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("pieter_sId_230"))); // mapping near
            res.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("pieter_sId_231"))); // mapping middle
            res.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("pieter_sId_232"))); // mapping far
            res.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("pieter_sId_233"))); // Teilentleerung schleichende Wellen
            res.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("2071"))); //create quick checksum profile
            res.Items.Add(new SelctionListItem("11", arg.Dictionary.Text("pieter_sId_236"))); // mapping new
            res.Items.Add(new SelctionListItem("12", arg.Dictionary.Text("pieter_sId_235"))); // mapping supplement
            res.Items.Add(new SelctionListItem("13", arg.Dictionary.Text("pieter_sId_239"))); // delete and create profile
            res.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("pieter_sId_237"))); // active false signal range mapping
            res.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("pieter_sId_238"))); // nothing
            return res;
        }

        [DtmFunctionAttribute("Liste des Störechospeichers FLEX")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ProfileManualActionListFlex(DtmMethodArgument arg)
        {
            // Uses its own numbering of values 1 to 4, 9 and 10, which does not match
            // FalseSignalCmdList; for example, the create default profile note sits on value 1
            // here and on value 2 there.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("pieter_sId_229"))); // create default profile
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("pieter_sId_286"))); // delete profile
            res.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("jonas_sId_375"))); // create current profile
            res.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("pieter_sId_229"))); // create default profile
            res.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("Mirko_sId_170316_115006"))); //create quick check sum profile
            res.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("Mirko_sId_170316_115042"))); //update profile
            return res;
        }

        [DtmFunctionAttribute("Aufzeichnungsmodus für den Echokurvenspeicher")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EchoCurveStorageRecordModeSelectionList(DtmMethodArgument arg)
        {
            // Three recording modes with values 0 to 2. The first two texts use plain numeric
            // dictionary keys, and the third uses a named key.
            SelectionList res = new SelectionList();
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3855")));  // average
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6262")));  // plotting
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("pieter_sId_303")));  // plotting fast
            return res;
        }

        [DtmFunctionAttribute("Liste für die Berechnung der Dielektrizitätszahl ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ErCalculationActionList(DtmMethodArgument arg)
        {
            // Two actions, 0 and 1, returned for every device with no condition applied.
            SelectionList res = new SelectionList();

            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("Mirko_sId_150707_102213"))); 
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_120430_114206"))); 
            return res;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ResetSignalProcessingSelectionList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // Only value 3 is offered, so this list gives the parameter a single choice; values 0
            // to 2 cannot be picked through it.
            res.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("jonas_sId_432"))); //Reset, if several signals in time window
            return res;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EndOfProbeDetector_EOPEchoSignList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // Two options, 0 and 1, returned unconditionally in this order.
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_120417_160312"))); //Use only strong echoes
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_120417_160334")));  //Use strong and weak echoes
            return res;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList EchoLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // Three detection modes, 0 to 2, returned unfiltered; value 0 has no inline note, so
            // its meaning rests on the dictionary text alone.
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_120109_100222")));
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_120516_112200"))); //Without secondary value
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_120516_112241")));  //OVerwrite output value range
            return res;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ProbeFlex_VariantList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // Two variants, 0 and 1, returned for every device; unlike the probe type list, no
            // probe type or revision check is applied here.
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("mirko_sId_120516_114922")));
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("mirko_sId_120516_115010")));
            return res;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ProbeLossDetection_ModeList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList();

            // Values 0 and 1 use plain numeric text keys, while value 2 reuses the same key as the
            // last entry of the noise handling and overfill lists.
            res.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));  //Like P2
            res.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31310")));  //Without Errormessage
            res.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("mirko_sId_533")));  //Invalid, but it must be something selcted
            return res;
        }

        [DtmFunctionAttribute("Liste für den Sondentyp, abhängig vom eingebauten Sondentyp")]
        [UsedVariables("DeviceName,Serialnumber")]
        [UsedFunctions("ProbeTypeListAll")]
        [DDExportableList()]
        public SelectionList ProbeTypeList(DtmMethodArgument arg)
        {
            SelectionList res = new SelectionList(); //DUMMY
            // The entries and their predicates come entirely from ProbeTypeListAll; this method
            // only chooses how the full list is filtered, so probe types are added or regrouped
            // there.
            res = this.ProbeTypeListAll(arg);
            // FilterVisibleItems receives true when the maximal enumeration list is generated or
            // when DeviceName or Serialnumber is not fully loaded, and false only when neither
            // holds. For example, with GenerateMaxEnumList false and Serialnumber still loading,
            // the call with true below is taken.
            if (arg.GenerateMaxEnumList)
            {
                res = res.FilterVisibleItems(arg.GenerateMaxEnumList);
            }
            else
            {
                // Both variables must report allDataLoaded. Any other status of either one sends
                // control to the else branch, which passes the same true flag as the maximal list
                // path.
                if ((arg.Variables.GetVariable("DeviceName").Status == InstanceDataStatusTypes.allDataLoaded)
                    && (arg.Variables.GetVariable("Serialnumber").Status == InstanceDataStatusTypes.allDataLoaded))
                {
                    // arg.GenerateMaxEnumList is false whenever this branch runs, because the
                    // outer if took the true case, so this call passes false.
                    res = res.FilterVisibleItems(arg.GenerateMaxEnumList);
                }
                else
                {
                    res = res.FilterVisibleItems(true);
                }
            }
            return res;
        }

        [DtmFunctionAttribute("Sondenliste komplett")]
        [UsedVariables("")]
        [UsedFunctions("IsProbeTypeGroup1,IsProbeTypeCable_dia_4mmVisible,IsProbeTypeGroup2,IsProbeTypeGroup3,IsProbeTypeGroup4,IsProbeTypeGroup5,IsProbeTypeGroup6,IsProbeTypeGroup7,IsProbeTypeGroup8,IsProbeTypeGroup9,IsProbeTypeGroup10,IsProbeTypeGroup14,IsProbeTypeGroup11,IsProbeTypeGroup12,IsProbeTypeGroup13")]
        public SelectionList ProbeTypeListAll(DtmMethodArgument arg)
        {
            // Every probe type is added through AddExt paired with one predicate and arg, and
            // ProbeTypeList then filters this list. Item values are ints in group order, not
            // numeric order: 0, 100, 101, 107, 106, 117, 4 and so on.
            SelectionList res = new SelectionList();
            res.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("mirko_sId_120119_085149")), this.IsProbeTypeGroup1, arg);
            res.Items.AddExt(new SelctionListItem(100, arg.Dictionary.Text("mirko_sId_120119_091220")), this.IsProbeTypeGroup1, arg);
            res.Items.AddExt(new SelctionListItem(101, arg.Dictionary.Text("mirko_sId_120119_091308")), this.IsProbeTypeGroup1, arg);
            res.Items.AddExt(new SelctionListItem(107, arg.Dictionary.Text("mirko_sId_120119_091448")), this.IsProbeTypeGroup1, arg);
            res.Items.AddExt(new SelctionListItem(106, arg.Dictionary.Text("mirko_sId_120119_091433")), this.IsProbeTypeGroup1, arg);
            // Value 117 is paired with the revision-gated predicate instead of IsProbeTypeGroup1,
            // so it also depends on IsFlexRevision2, not only on the current probe type.
            res.Items.AddExt(new SelctionListItem(117, arg.Dictionary.Text("Mirko_sId_141217_083241")), this.IsProbeTypeCable_dia_4mmVisible, arg);
            res.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("mirko_sId_120119_085308")), this.IsProbeTypeGroup2, arg);
            res.Items.AddExt(new SelctionListItem(114, arg.Dictionary.Text("mirko_sId_120423_112720")), this.IsProbeTypeGroup2, arg);
            res.Items.AddExt(new SelctionListItem(116, arg.Dictionary.Text("mirko_sId_120423_112836")), this.IsProbeTypeGroup2, arg);
            res.Items.AddExt(new SelctionListItem(112, arg.Dictionary.Text("mirko_sId_120423_112621")), this.IsProbeTypeGroup3, arg);
            res.Items.AddExt(new SelctionListItem(115, arg.Dictionary.Text("mirko_sId_120423_112751")), this.IsProbeTypeGroup3, arg);
            res.Items.AddExt(new SelctionListItem(5, arg.Dictionary.Text("mirko_sId_120423_103347")), this.IsProbeTypeGroup4, arg);
            res.Items.AddExt(new SelctionListItem(102, arg.Dictionary.Text("mirko_sId_120119_091322")), this.IsProbeTypeGroup4, arg);
            res.Items.AddExt(new SelctionListItem(103, arg.Dictionary.Text("mirko_sId_120119_091404")), this.IsProbeTypeGroup4, arg);
            res.Items.AddExt(new SelctionListItem(109, arg.Dictionary.Text("mirko_sId_120423_112454")), this.IsProbeTypeGroup4, arg);
            res.Items.AddExt(new SelctionListItem(108, arg.Dictionary.Text("mirko_sId_120423_112227")), this.IsProbeTypeGroup4, arg);
            res.Items.AddExt(new SelctionListItem(6, arg.Dictionary.Text("mirko_sId_120423_103448")), this.IsProbeTypeGroup5, arg);
            res.Items.AddExt(new SelctionListItem(104, arg.Dictionary.Text("mirko_sId_120119_091350")), this.IsProbeTypeGroup5, arg);
            res.Items.AddExt(new SelctionListItem(105, arg.Dictionary.Text("mirko_sId_120119_091417")), this.IsProbeTypeGroup5, arg);
            res.Items.AddExt(new SelctionListItem(110, arg.Dictionary.Text("mirko_sId_120423_112523")), this.IsProbeTypeGroup5, arg);
            res.Items.AddExt(new SelctionListItem(111, arg.Dictionary.Text("mirko_sId_120423_112550")), this.IsProbeTypeGroup5, arg);
            // Groups 6 to 14 each carry exactly one probe type; group 14 (value 204) is placed
            // between groups 10 and 11 in the list order.
            res.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("mirko_sId_120119_085208")), this.IsProbeTypeGroup6, arg);
            res.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("mirko_sId_120119_085221")), this.IsProbeTypeGroup7, arg);
            res.Items.AddExt(new SelctionListItem(3, arg.Dictionary.Text("mirko_sId_120119_085242")), this.IsProbeTypeGroup8, arg);
            res.Items.AddExt(new SelctionListItem(113, arg.Dictionary.Text("mirko_sId_120423_112647")), this.IsProbeTypeGroup9, arg);
            res.Items.AddExt(new SelctionListItem(200, arg.Dictionary.Text("mirko_sId_120119_091500")), this.IsProbeTypeGroup10, arg);
            res.Items.AddExt(new SelctionListItem(204, arg.Dictionary.Text("Mirko_sId_141217_074132")), this.IsProbeTypeGroup14, arg);
            res.Items.AddExt(new SelctionListItem(201, arg.Dictionary.Text("mirko_sId_120119_091514")), this.IsProbeTypeGroup11, arg);
            res.Items.AddExt(new SelctionListItem(202, arg.Dictionary.Text("mirko_sId_120119_091527")), this.IsProbeTypeGroup12, arg);
            res.Items.AddExt(new SelctionListItem(203, arg.Dictionary.Text("mirko_sId_120119_091544")), this.IsProbeTypeGroup13, arg);
            return res;
        }

        /// <summary>
        /// Being virtual, an override in a derived class changes which entries of ProbeTypeListAll
        /// this predicate applies to.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsProbeTypeGroup1(DtmMethodArgument arg)
        {
            bool show = false;
            // The int value is cast to ProbeTypesFlex without a range check, so a value that names
            // none of the listed members matches no case and show stays false.
            ProbeTypesFlex probeTypeNow = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;

            // The six stacked case labels share one body, so any of these six current probe types
            // makes the method return true; every other value falls through the switch.
            switch (probeTypeNow)
            {
                case ProbeTypesFlex.Rod_dia_8mm:
                case ProbeTypesFlex.Cable_dia_2mm_CW:
                case ProbeTypesFlex.Cable_dia_2mm_GW:
                case ProbeTypesFlex.Cable_dia_4mm_CW:
                case ProbeTypesFlex.Cable_dia_4mm_GW:
                case ProbeTypesFlex.Cable_dia_4mm:
                    {
                        show = true;
                        break;
                    }
            }
            return show;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("IsFlexRevision2")]
        public virtual bool IsProbeTypeCable_dia_4mmVisible(DtmMethodArgument arg)
        {

            // Returns true only when IsFlexRevision2 is true and the current probe type is one of
            // the same six types that IsProbeTypeGroup1 accepts. When IsFlexRevision2 is false,
            // ProbeFlex_Type is not read at all.
            bool show = false;
            if (this.IsFlexRevision2(arg))
            {
                ProbeTypesFlex probeTypeNow = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
                switch (probeTypeNow)
                {
                    case ProbeTypesFlex.Rod_dia_8mm:
                    case ProbeTypesFlex.Cable_dia_2mm_CW:
                    case ProbeTypesFlex.Cable_dia_2mm_GW:
                    case ProbeTypesFlex.Cable_dia_4mm_CW:
                    case ProbeTypesFlex.Cable_dia_4mm_GW:
                    case ProbeTypesFlex.Cable_dia_4mm:
                        {
                            show = true;
                            break;
                        }
                }
            }
            return show;
        }


        [DtmFunctionAttribute("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsProbeTypeGroup2(DtmMethodArgument arg)
        {
            // Reads the same ProbeFlex_Type variable as the other group predicates, with the same
            // unchecked cast; values outside the three cases below leave show false.
            bool show = false;
            ProbeTypesFlex probeTypeNow = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // True for exactly these three current probe types: a 16 mm rod, a 6 mm solids cable
            // and an 11 mm coated cable.
            switch (probeTypeNow)
            {
                case ProbeTypesFlex.Rod_dia_16mm:
                case ProbeTypesFlex.Cable_dia_6mm_solids_GW:
                case ProbeTypesFlex.Cable_dia_11mm_coated_GW:
                    {
                        show = true;
                        break;
                    }
            }
            return show;
        }

        [DtmFunctionAttribute("")]
        [UsedVariables("ProbeFlex_Type")]
        [UsedFunctions("")]
        public virtual bool IsProbeTypeGroup3(DtmMethodArgument arg)
        {
            bool show = false;
            ProbeTypesFlex probeTypeNow = (ProbeTypesFlex)arg.Variables.GetVariable("ProbeFlex_Type").ValueInt;
            // An or-test instead of a switch, with the same effect: true for exactly these two
            // probe types and false for any other value, including ints that name no enum member.
            if ((probeTypeNow == ProbeTypesFlex.Cable_dia_4mm_solids_GW)
                || (probeTypeNow == ProbeTypesFlex.Cable_dia_6mm_coated_GW))
            {
                show = true;
            }
            return show;
        }
    }
}
