/*
 * Builds the tables and lookups that the device description layer calls by name for this device
 * family. It covers the documentation topic lists for the proof-test and SIL-lock assistants,
 * selection lists for enumerated parameters, and unit codes and type-number strings worked out
 * from device variables. Every method reads what it needs through arg (Variables, Dictionary,
 * Context, PageId) and returns a new object or value, and the code shown keeps no fields of its
 * own. The string values in ChannelList are the same channel numbers that PvScaleUnit switches on.
 * The three PA_FBn_PvScaleUnit wrappers differ only in the block digit they pass to it.
 */
using System.Collections.Generic;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PulsP4Functions : P3FmcwFunctions

    {
        #region Test Assistent
        /// <summary>
        /// Returns one topic per proof-test step, each tying a header text id to the parameters,
        /// assistant pages and label texts listed under it. The only runtime input is
        /// ProofAssist_Mode: when it equals 3, the 0 % and 100 % SIL range items get one pair of
        /// label ids, and any other mode value gives the alternate pair.
        /// </summary>
        public static DocumentationTopic[] GetProofTestAssistantDocumentationTopics(DtmMethodArgument arg)
        {

            // The array order is kept as written. The first two topics share a HeaderId and differ
            // only by Path. The SIL variant lists a device-state item and an output item with page
            // ids, while the WHG variant lists only the output item, with an empty PageId. The
            // other topics set no Path.
            DocumentationTopic[] DocumentationTopicArray = new DocumentationTopic[]{
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153045",
                        Path = "ProofTest.SIL",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_DeviceStateCheck", PageId ="ProofAssist_DeviceState", LabelId = "3606"},
                            new DocumentationItem {ParameterId = "ProofAssist_OutputCheck", PageId ="ProofAssist_DeviceState", LabelId = "AuthorA_sId_211210_153242"}
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153045",
                        Path = "ProofTest.WHG",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_OutputCheck", PageId ="", LabelId = "AuthorA_sId_211210_153242"}
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153424",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_RestartCheck", PageId = "ProofAssist_RestartCheck", LabelId = "AuthorA_sId_211210_153501"},
                            new DocumentationItem {ParameterId = "ProofAssist_RestartCheck", PageId = "ProofAssist_RestartCheck", LabelId = "AuthorA_sId_211210_153242"},
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153603",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_FaultCurrentMaxCheck", PageId = "ProofAssist_FaultCurrentMax", LabelId = "AuthorA_sId_211210_153630"}
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153757",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_FaultCurrentMinCheck", PageId = "ProofAssist_FaultCurrentMin", LabelId = "AuthorA_sId_211210_153630"}
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_153835",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_LimitSignalCheck", PageId = "ProofAssist_OverfillingSimulation", LabelId = "AuthorA_sId_211210_153919"}
                        }
                    },
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "AuthorA_sId_211210_154007",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "ProofAssist_SilRangeCheck_0", PageId ="ProofAssist_SilRangeValueCheck", LabelId =  arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3 ? "AuthorA_sId_211210_154031" : "AuthorB_sId_220614_115754"},
                            new DocumentationItem {ParameterId = "ProofAssist_SilRangeCheck_50", PageId ="ProofAssist_SilRangeValueCheck", LabelId = "AuthorA_sId_211210_154101"},
                            new DocumentationItem {ParameterId = "ProofAssist_SilRangeCheck_100", PageId ="ProofAssist_SilRangeValueCheck", LabelId = arg.Variables.GetVariable("ProofAssist_Mode").ValueInt == 3 ? "AuthorA_sId_211210_154130" : "AuthorB_sId_220614_115929"},
                            new DocumentationItem {ParameterId = "ProofAssist_SilRangeLimitCheck", PageId ="ProofAssist_SilRangeLimitCheck", LabelId = "AuthorA_sId_211210_153919"}
                        }
                    }
           };

            // A new array is built on every call, so callers may keep or change the result without
            // affecting later calls.
            return DocumentationTopicArray;
        }
        /// <summary>
        /// Needs no argument because nothing in it depends on device state. The single topic holds
        /// an echo-graphic item and two items for the same SetupAssist_CsrLocking parameter. Those
        /// two are told apart only by their page and their ParameterList part, Safety or NotSafety,
        /// so one parameter can document both its safety and non-safety parameter lists.
        /// </summary>
        public static DocumentationTopic[] GetSilLockDocumentationTopics()
        {

            DocumentationTopic[] DocumentationTopicArray = new DocumentationTopic[]{
                    new DocumentationTopic {
                        Part = DocumentationTopic.DocuPart.Ba,
                        HeaderId = "authord_sId_266",
                        Items = new DocumentationItem[]{
                            new DocumentationItem {ParameterId = "FalseSignalSuppression", LabelId = "AuthorA_sId_220118_115453", IsEchoGraphic=true},
                            new DocumentationItem {ParameterId = "SetupAssist_CsrLocking", PageId ="SetupAssist_VerifySafetyParams", LabelId = "authord_sId_518", ParameterList = DocumentationItem.ParameterListPart.Safety},
                            new DocumentationItem {ParameterId = "SetupAssist_CsrLocking", PageId ="SetupAssist_VerifyNotSafetyParams", LabelId = "authore_sId_120319_105403", ParameterList = DocumentationItem.ParameterListPart.NotSafety},
                        }
                    }
           };

            return DocumentationTopicArray;
        }
        #endregion restart
        #region startup

        /// <summary>
        /// Offers the values 0, 1, 2 and 4; no entry has the value 3. A stored value must be one of
        /// these four for the list to show a matching text.
        /// </summary>
        [DtmFunctionAttribute("Liste für PROFINET Startup Einstellungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList StartupParamValidityList(DtmMethodArgument arg)
        {
            // Display texts come from the dictionary by id, so the language follows
            // arg.Dictionary, while the numeric values stay fixed.
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("AuthorB_sId_240125_141141")), null, null);  //  0- "Nicht gültig"
            retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("AuthorB_sId_240125_141517")), null, null);  // 1- "Parametrierung von Steuergerät suchen"
            retVal.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("AuthorB_sId_240125_141648")), null, null);  // 2- "Parametrierung von DTM suchen"
            retVal.Items.AddExt(new SelctionListItem(4, arg.Dictionary.Text("AuthorB_sId_240125_141837")), null, null);  // 4- "Parametrierung von DTM erzeugen"
            return retVal;
        }

        /// <summary>
        /// Two-entry yes/no list using the values 0 and 1, built the same way as the startup
        /// validity list.
        /// </summary>
        [DtmFunctionAttribute("Liste für PROFINET Startup Einstellungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList UpdateEventModeList(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            retVal.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("AuthorB_sId_240125_144335")), null, null);  //  0- "Nein"
            retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("AuthorB_sId_240125_144511")), null, null);  // 1- "Ja"
            return retVal;
        }
        #endregion startup

        #region ChannelList

        /// <summary>
        /// Each item value is a channel number kept as a string. PvScaleUnit parses the selected
        /// channel with int.Parse and switches on these same eight numbers. Adding a channel here
        /// without a matching case there makes its unit fall through to the primary value unit.
        /// </summary>
        [DtmFunctionAttribute("Liste für Quelle für Skalierung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Pa)]
        public override SelectionList ChannelList(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            retVal.Size = "2";
            retVal.Items.AddExt(new SelctionListItem("270", arg.Dictionary.Text("authore_sId_131209_072503")), null, null); // Media Connections Silo:  (peak measurment)
            retVal.Items.AddExt(new SelctionListItem("264", arg.Dictionary.Text("authore_sId_131209_072532")), null, null); // Level/Distanz
            retVal.Items.AddExt(new SelctionListItem("318", arg.Dictionary.Text("2003")), null, null);  // Scaled Value
            retVal.Items.AddExt(new SelctionListItem("272", arg.Dictionary.Text("authore_sId_120705_134732")), null, null); // Akkumulation (Zusätzlicher Wert for PNG)
            retVal.Items.AddExt(new SelctionListItem("314", arg.Dictionary.Text("4654")), null, null);    // Level Reliability Value
            retVal.Items.AddExt(new SelctionListItem("316", arg.Dictionary.Text("authord_sId_205")), null, null);    // EI Messwert Temperatur
            retVal.Items.AddExt(new SelctionListItem("306", arg.Dictionary.Text("AuthorB_sId_180320_102912")), null, null);   // Measurement rate  
            retVal.Items.AddExt(new SelctionListItem("308", arg.Dictionary.Text("AuthorB_sId_180320_103307")), null, null);   // Sensor input voltage
            return retVal;
        }
        #endregion 

        #region PA_UnitList
        /// <summary>
        /// Builds the unit choices for secondary value 2 from a fixed set of PB_FF unit codes,
        /// after first passing the set through CheckSiLimited.
        /// </summary>
        [DtmFunctionAttribute("Liste der Einheiten für Secondary Value 2")]
		[UsedVariables("")]
		[UsedFunctions("CheckSiLimited")]
		[DDExportableUnitList]
		[DDExportableFieldbusType(DDExportableFieldbusType.Types.Pa)]
        public override SelectionList PA_TB1_SecondaryValue2UnitList(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(UnitList.Table.PB_FF);
			SelectionList retVal = new SelectionList();
			retVal.Size = "2";

			// Candidate unit codes, in display order. They are looked up in the PB_FF table below.
			int[] list = { 1013, 1010, 1019, 1018};

            // The array returned by CheckSiLimited replaces the local one, so the loop below uses
            // its length and content and not the original four entries.
            list = CheckSiLimited(list, arg);

			for (int i = 0; i < list.Length; i++)
			{
				// The item value is the unit code as decimal text, for example "1013", and the
				// visible text is whatever UnitList.Unit returns for that code from the PB_FF
				// table.
				retVal.Items.AddExt(new SelctionListItem(list[i].ToString(), unitList.Unit(list[i])), null, null);
			}

			return retVal;
		}
		#endregion

        #region IdentNumber
        /// <summary>
        /// The first five ident-number entries are offered to every vendor. Twelve more are added
        /// only when the DTM vendor's short name matches exactly.
        /// </summary>
        [DtmFunctionAttribute("Auswahl Profibus Ident Number")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Pa)]
        public override SelectionList PbIdentNumberSelector(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            retVal.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("authord_sId_494")));
            retVal.Items.Add(new SelctionListItem("127", arg.Dictionary.Text("authord_sId_499")));
            retVal.Items.Add(new SelctionListItem("240", arg.Dictionary.Text("authord_sId_495")));
            retVal.Items.Add(new SelctionListItem("241", arg.Dictionary.Text("authord_sId_496")));
            retVal.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authore_sId_639")));
            // Plain string == comparison, so the match is ordinal and case-sensitive. Any other
            // spelling leaves the list at five entries.
            if (arg.Context.DtmVendor.ShortName == "ZALVAREN")
            {
                retVal.Items.Add(new SelctionListItem("248", arg.Dictionary.Text("authord_sId_498")));
                retVal.Items.Add(new SelctionListItem("249", arg.Dictionary.Text("authord_sId_497")));
                retVal.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("AuthorC_sId_241126_113659")));
                retVal.Items.Add(new SelctionListItem("129", arg.Dictionary.Text("AuthorC_sId_241126_114615")));
                retVal.Items.Add(new SelctionListItem("130", arg.Dictionary.Text("AuthorC_sId_241126_114616")));
                retVal.Items.Add(new SelctionListItem("131", arg.Dictionary.Text("AuthorC_sId_241126_114617")));
                retVal.Items.Add(new SelctionListItem("132", arg.Dictionary.Text("AuthorC_sId_241126_114618")));
                retVal.Items.Add(new SelctionListItem("133", arg.Dictionary.Text("AuthorC_sId_241126_114619")));
                retVal.Items.Add(new SelctionListItem("134", arg.Dictionary.Text("AuthorC_sId_241126_114620")));
                retVal.Items.Add(new SelctionListItem("135", arg.Dictionary.Text("AuthorC_sId_241126_114621")));
                retVal.Items.Add(new SelctionListItem("136", arg.Dictionary.Text("AuthorC_sId_241126_114622")));
                retVal.Items.Add(new SelctionListItem("137", arg.Dictionary.Text("AuthorC_sId_241126_114623")));
            }
            return retVal;
        }
        #endregion


        /// <summary>
        /// Builds the protocol choices differently for three assistant situations and for the
        /// normal, non-assistant parameter page. The same numeric values keep their meaning
        /// throughout: 0 means HTTP unchanged, 1 means HTTPS to HTTP, 2 means HTTP to HTTPS, as the
        /// inline notes show.
        /// </summary>
        [DtmFunctionAttribute("Liste für die Verbindungseinstellung auf Seite Webserver/Assistent Webserver Protokollauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList AplHttpsModeList(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();

            // Inside an assistant, PageId chooses the variant. On any assistant page other than
            // the mode and finish pages, only the two change options 1 and 2 are offered, so 0
            // cannot be picked there.
            if (arg.AssistantMode)
            {
                if (arg.PageId == "WebserverAssist_Mode")
                {
                    retVal.Items.AddExt(new SelctionListItem(0, arg.Dictionary.Text("AuthorB_sId_241002_133935")), null, null); //"HTTP unchanged"           
                    retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("AuthorB_sId_241002_134350")), null, null); //HTTPS changed to HTTP
                }
                else if (arg.PageId == "WebserverAssist_Finish")
                {
                    // On the finish page the texts name the resulting protocol and not the change,
                    // so the fixed strings are not translated. Value 1 ends in HTTPS per its label
                    // text, and value 2 shows the same text, so two stored values display
                    // identically.
                    retVal.Items.AddExt(new SelctionListItem(0, "HTTP"), null, null);          //"HTTP unchanged"           
                    retVal.Items.AddExt(new SelctionListItem(1, "HTTPS"), null, null);          //HTTPS changed to HTTP
                    retVal.Items.AddExt(new SelctionListItem(2, "HTTPS"), null, null);          //HTTP changed to HTTPS
                }
                else
                {
                    retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("AuthorB_sId_241002_152326")), null, null); //HTTPS to HTTP
                    retVal.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("AuthorB_sId_241002_152601")), null, null); //HTTP to HTTPS
                }
            }
            else
            {
                // Outside the assistant all three values are listed. Value 0 shows the fixed text
                // "HTTP", while 1 and 2 use dictionary texts.
                retVal.Items.AddExt(new SelctionListItem(0, "HTTP"), null, null);             //"HTTP unchanged"           
                retVal.Items.AddExt(new SelctionListItem(1, arg.Dictionary.Text("AuthorB_sId_241024_155339")), null, null); //HTTPS changed to HTTP
                retVal.Items.AddExt(new SelctionListItem(2, arg.Dictionary.Text("AuthorB_sId_241024_161843")), null, null); //HTTP changed to HTTPS
            }
            return retVal;
        }

        /// <summary>
        /// The on/off list uses the values 0 and 2, with no entry for 1. A stored value of 1 has no
        /// matching text in this list.
        /// </summary>
        [DtmFunctionAttribute("Liste anzeigen mit den Einträgen 'EIN'u. 'AUS'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList PnFenvazaVvoEnableOnOffList(DtmMethodArgument arg)
        {
            SelectionList retVal = new SelectionList();
            retVal.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164"))); // 0 = AUS
            retVal.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("31310"))); // 2 = EIN
            return retVal;
        }

        /// <summary>
        /// Returns the upper range limit as text. It gives the smaller limit "600" when
        /// IsSilOrWhg(arg) is true and "3600" otherwise, so the allowed range depends on that check
        /// at the time of the call.
        /// </summary>
        [DtmFunctionAttribute("RangeMax für die 'Zeit bis Störmeldung'")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string MaxEchoLossTime(DtmMethodArgument arg)
        {
            if (IsSilOrWhg(arg))

                return "600";

            else

                return "3600";

        }

        /// <summary>
        /// Maps a device variable id, given as a decimal string, to the unit code variable that
        /// applies to it. Ids "0" and "4" share the physical value unit. Ids "1" and "2" are fixed
        /// to 57.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,Level_ScaledValue_Unit,Level_ReliabilityValue_Unit,ElectronicTemperatureValue_Unit,MeasurementRateValue_Unit,SensorInputVoltage_Unit")]
        [UsedFunctions("")]
        public override int DeviceVariableCodeUnit(DtmMethodArgument arg, string id)
        {
            // Starting value for ids that match no case. For example, id "6" or an id with extra
            // spaces such as " 3" returns 57 unchanged, because the switch compares whole strings
            // exactly.
            int retVal = 57;

            switch (id)
            {
                case "0":
                case "4":
                    retVal = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case "1":
                case "2":
                    retVal = 57; //dimensionslos
                    break;
                case "3": // Scaled value
                    retVal = arg.Variables.GetVariable("Level_ScaledValue_Unit").ValueInt;
                    break;
                case "5": // Level reliability value
                    retVal = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt; 
                    break;
                case "14": // Temperature value
                    retVal = arg.Variables.GetVariable("ElectronicTemperatureValue_Unit").ValueInt;
                    break;
                case "24": // Measurement rate
                    retVal = arg.Variables.GetVariable("MeasurementRateValue_Unit").ValueInt;
                    break;
                case "25": // Input voltage value
                    retVal = arg.Variables.GetVariable("SensorInputVoltage_Unit").ValueInt;
                    break;

            }

            return retVal;
        }

        /// <summary>
        /// Returns the unit for the chosen simulation target. Selection 0 uses the physical value
        /// unit, and selection 4 uses the current value unit.
        /// </summary>
        [DtmFunctionAttribute("Simulation der Messkette im Inbetriebnahmeassistent: Ermittlung der Simulationseinheit")]
        [UsedVariables("SetupAssist_SimulationSelection,DeviceUnits_PhysicalValueUnit,MainCurrentValue_Unit")]
        [UsedFunctions("")]
        public int SetupAssistSimulationValueUnit(DtmMethodArgument arg)
        {
            // Any other selection, for example 1 or 5, keeps 57. The sibling
            // SetupAssistSimulationValueUnitCode returns 0 in that case instead.
            int retVal = 57;

            switch (arg.Variables.GetVariable("SetupAssist_SimulationSelection").ValueInt)
            {
                case 0: // Level
                    retVal = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case 4: // Simulation current value
                    retVal = arg.Variables.GetVariable("MainCurrentValue_Unit").ValueInt;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the scaling unit as display text and not as a code. PA devices take the text for
        /// the FB1 out-scale unit code. Other devices take it from Level_Scaling_ScalingUnit,
        /// unless that code means a user-defined unit.
        /// </summary>
        [DtmFunctionAttribute("Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables("Level_Scaling_ScalingUnit,UserDefinedUnitScaling_UnitName,Level_Scaling_ScalingUnit,PA_FB1_OutScale_UnitCode")]
        [UsedFunctions("")]
        public override string ScalingUnit(DtmMethodArgument arg)
        {
            if (IsPa(arg))
            {
                UnitList unitList = GetUnitList(arg);
                return unitList.Unit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);
            }
            else
            {
                // The stored scaling unit is compared with the code that
                // UnitList.GetUnitCodeFromHart gives for UserDefinedUnitNo in this context. On a
                // match, the unit table has no text for it, so the free-text unit name the user
                // entered is returned.
                if (arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt == UnitList.GetUnitCodeFromHart(UserDefinedUnitNo, arg.Context))
                {
                    return arg.Variables.GetVariable("UserDefinedUnitScaling_UnitName").ValueStr;
                }
                else
                {
                    UnitList unitList = GetUnitList(arg);
                    return unitList.Unit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
                }
            }
        }

        /// <summary>
        /// Like SetupAssistSimulationValueUnit, but it takes the level unit from
        /// Level_PhysicalDistanceAndHeightValues_Unit1 and returns 0 for any selection other than 0
        /// or 4.
        /// </summary>
        [DtmFunctionAttribute("Einheit für den Simulationswert beim Simulieren der Messkette ")]
        [UsedVariables("SetupAssist_SimulationSelection")]
        [UsedFunctions("")]
        public int SetupAssistSimulationValueUnitCode(DtmMethodArgument arg)
        {
            //0 = Level/distance,5 = Scaled value,1 = Interface level,4 = Simulation current value

            if (arg.Variables.GetVariable("SetupAssist_SimulationSelection").ValueInt == 0)
            {
                // Selection 0 is level or distance, so the distance-and-height unit variable
                // applies.
                return arg.Variables.GetVariable("Level_PhysicalDistanceAndHeightValues_Unit1").ValueInt;
            }
             
            else if (arg.Variables.GetVariable("SetupAssist_SimulationSelection").ValueInt == 4)
            {
                return arg.Variables.GetVariable("MainCurrentValue_Unit").ValueInt;
            }
            
            return 0;
        }




        /// <summary>
        /// The three function-block wrappers pass only their block digit. PvScaleUnit uses it to
        /// build the variable name PA_FB1_Channel_Channel, and likewise for blocks 2 and 3.
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB1_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "1");
        }

        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB2_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "2");
        }

        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("")]
        [UsedFunctions("PvScaleUnit")]
        public override int PA_FB3_PvScaleUnit(DtmMethodArgument arg)
        {
            return PvScaleUnit(arg, "3");
        }

        /// <summary>
        /// Resolves the unit for a PA function block from the channel that block is set to. Each
        /// channel number from ChannelList picks the transducer or device unit variable that
        /// belongs to it.
        /// </summary>
        [DtmFunctionAttribute("Einheit 'Zusätzlicher PA-Wert' nach Auswahl des Channels freigeben")]
        [UsedVariables("PA_FB1_Channel_Channel,PA_FB2_Channel_Channel,PA_FB3_Channel_Channel,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode,DeviceUnits_PhysicalValueUnit,PA_TB1_SecondaryValue2Unit_UnitCode,PA_TB1_TemperatureUnit_UnitCode,Level_ReliabilityValue_Unit")]
        [UsedFunctions("")]
        private int PvScaleUnit(DtmMethodArgument arg, string blockNo)
        {
            // Starts at 1999 but never returns it, because the switch has a default branch that
            // always overwrites retVal.
            int retVal = 1999; // "----"
            // The channel is read as text and parsed with int.Parse. A value that is empty or not
            // an integer, for example "", throws FormatException instead of returning a unit.
            int channel = int.Parse(arg.Variables.GetVariable("PA_FB" + blockNo + "_Channel_Channel").ValueStr);

            switch (channel)
            {
                case 264: // "Level/Distanz
                    retVal = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
                case 270: // Media Connections Silo (peak measurement)
                    retVal = arg.Variables.GetVariable("PA_TB1_SecondaryValue1Unit_UnitCode").ValueInt;
                    break;
                case 318: // scaled value            
                    retVal = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    break;
                case 272: // EI Messwert akkumulation (Zusätzlicher Wert for PNG)
                    retVal = arg.Variables.GetVariable("PA_TB1_SecondaryValue2Unit_UnitCode").ValueInt;
                    break;
                case 316: // EI Messwert Temperatur
                    retVal = arg.Variables.GetVariable("PA_TB1_TemperatureUnit_UnitCode").ValueInt;
                    break;
                case 314: // Level reliability value
                    retVal = arg.Variables.GetVariable("Level_ReliabilityValue_Unit").ValueInt;
                    break;
                case 306: // Measurement rate
                    retVal = arg.Variables.GetVariable("MeasurementRateValue_Unit").ValueInt;
                    break;
                case 308: // Sensor input voltage
                    retVal = arg.Variables.GetVariable("SensorInputVoltage_Unit").ValueInt;
                    break;
                // Unknown channels, for example 300, fall back to the primary value unit, the same
                // as channel 264.
                default:
                    retVal = arg.Variables.GetVariable("PA_TB1_PrimaryValueUnit_UnitCode").ValueInt;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Reads the variant variable but assigns "64" in every branch, including default, so the
        /// result is "64" for any variant value.
        /// </summary>
        [DtmFunctionAttribute("DTM-Id ausgeben")]
        [UsedVariables("DeviceIdentificationPULSP4_Variant")]
        [UsedFunctions("")]
        public string GetPulsP4TypeNo(DtmMethodArgument arg)
        {
            string retVal = "64";
            int applicationType;
            applicationType = arg.Variables.GetVariable("DeviceIdentificationPULSP4_Variant").ValueInt;
            switch (applicationType)
            {
                case 0:
                    {

                        retVal = "64";                //DTM UK1  
                        break;
                    }
                case 1:
                    {
                        retVal = "64";                    //  DTM UK2  
                        break;
                    }
                case 2:
                    {
                        retVal = "64";                    //  DTM ACs4  
                        break;
                    }
                default:
                    {
                        retVal = "64";                    //  default  
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a short application code from the medium type and the application type of that
        /// medium. Medium type 0 counts as liquid, and any other value, such as 1 or 7, counts as
        /// solid.
        /// </summary>
        [DtmFunctionAttribute("")]
        [UsedVariables("Application_MediumType,Application_ApplicationTypeLiquids,Application_ApplicationTypeSolids")]
        [UsedFunctions("")]
        public string GetApplicationTypeNo(DtmMethodArgument arg)
        {
            string retVal = "";
            int applicationType = 0;

            // liquid
            if (arg.Variables.GetVariable("Application_MediumType").ValueInt == 0)
            {
                applicationType = arg.Variables.GetVariable("Application_ApplicationTypeLiquids").ValueInt;
                // The format "00" pads to at least two digits. Liquid type 3 gives "L03", type 12
                // gives "L12", type 123 gives "L123", and a negative type -5 gives "L-05".
                retVal = "L" + applicationType.ToString("00");

            }
            else
            // solid
            {
                applicationType = arg.Variables.GetVariable("Application_ApplicationTypeSolids").ValueInt;
                // The same padding rule applies with an "S" prefix. Solid type 4 gives "S04".
                retVal = "S" + applicationType.ToString("00");
            }
            return retVal;
        }

        /// <summary>
        /// Returns the picture selection's string value as is, without any mapping. The result
        /// therefore has whatever form ValueStr has for DisplayConfig_PictureSelection.
        /// </summary>
        [DtmFunctionAttribute("Anzeige des PLICSCOM nach Einstellungen")]
        [UsedVariables("DisplayConfig_PictureSelection")]
        [UsedFunctions("")]
        public string GetDisplayViewTypeNo(DtmMethodArgument arg)
        {
            string retVal = "";
            retVal = arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueStr;
            return retVal;
        }

    }

}
