/*
 * Builds the texts, selection lists and request strings that a device setup interface shows or
 * sends for one device family. It reads instance variables through arg.Variables, either by name
 * alone or by name, block type ("FB", "EB", "TB") and block number, and it translates labels
 * through arg.Dictionary. The wizard summary and the selection lists only read variables and
 * return new arrays or SelectionList objects. SetSimulationXml also clears Modified flags, and the
 * SD-card callback writes online values. The selection lists follow a chain of block references:
 * FbSourceBlock of the current "FB" block names the "EB" block whose EbValueSel or EbSensorTypeSel
 * decides which entries appear. Several methods parse variable strings with int.Parse, so a
 * non-numeric value raises an exception instead of producing an empty list.
 */
#region usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;
using System.Xml;

#endregion
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// ScanPROGRESS (MeP)
    /// MicroWave independent methods
    /// </summary>
    //vvo2 functions
    public partial class MetV2Functions: MetScanPrMethods
    {

        #region ASSISTANTS
        /// <summary>
        /// Textliste für Aufzeichnung der Messwerttrendzusammenfassung (Aufzeichnungseinstellungen) 
        /// </summary> 
        /// <param name="arg"></param>
        [DtmFunction("Einträge für die Zusammenfassung des Messwertspeicher (Gerät)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public AssistantSummaryItem[] WizzardSummaryDeviceTrend(DtmMethodArgument arg)
        {
            // g is a separate MetScanPrMethods instance, not this object, so the trend helpers
            // called through g (TrendValueFormat, GetFormatedValue, TrendRasterText,
            // TriggerCondition_Value_Unit) run the base class implementations; an override of them
            // in this class would not be used here.
            MetScanPrMethods g = new MetScanPrMethods();
            int blocknumber = arg.BlockNo;
            // TrendSourceBlock holds the number of the "FB" block whose tag and label appear in
            // the summary; a value of 0 or below skips the "Messwert" row, so the result has 9
            // rows instead of 10.
            int trendSourceBlock = arg.Variables.GetVariable("TrendSourceBlock", "TB", blocknumber).ValueInt; //zugeordneter Messensor 
            // The unit text is computed once here and passed to both trigger conditions below; the
            // threshold row in the switch builds the same text again from TrendValueUnit.
            string unit = UnitString(arg.Variables.GetVariable("TrendValueUnit", "TB", blocknumber).ValueInt, "VVO2");

            // Rows are added in display order: caption, optional source row, range, second
            // caption, raster, threshold, start, stop, recording heading and stop-if-full; the
            // list becomes the returned array at the end.
            ArrayList itemList = new ArrayList();

            AssistantSummaryItem item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Caption;
            item.Label = arg.Dictionary.Text("6376");//"Messwert trend";
            itemList.Add(item);

            if (trendSourceBlock > 0)
            {
                item = new AssistantSummaryItem();
                item.ItemType = AssistantSummaryItem.SummaryType.Value;
                item.Label = arg.Dictionary.Text("6123");// "Messwert";
                // The value joins the tag of the source block and its label in parentheses; for
                // example, tag "LT1" and label text "L" give "LT1 (L)".
                item.Value = arg.Variables.GetVariable("FbTag", "FB", trendSourceBlock).ValueStr
                    + " (" + MstLabelText(trendSourceBlock, arg.Context, arg.Dictionary) + ")";
                itemList.Add(item);
            }

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("38"); //"Messbereich";

            // The parameter definition is looked up by name in arg.ParameterList and passed with
            // the block number, so the helper can turn the stored selection into display text
            // instead of showing the raw integer.
            Parameter parameter = arg.ParameterList.Items.GetItemByName("TrendValueSel");
            item.Value = DocumentationUtil.FormattedVariableValue("TrendValueSel", arg.Context, arg.Variables, parameter,
                    arg.Dictionary, blocknumber);

            itemList.Add(item);

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Caption;
            item.Label = arg.Dictionary.Text("3852"); //"Trendaufzeichnung";
            itemList.Add(item);

            // One value format is shared by the threshold difference and both trigger conditions,
            // so all thresholds in the summary use the same number formatting.
            int valueFormat = g.TrendValueFormat(arg);
            string difference = g.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifference", "TB", blocknumber).ValueDbl, valueFormat);

            string textPart1 = "";
            string textPart2 = "";

            // TrendModeSel decides which of the next two rows is active: 0 fills only the raster
            // text, 1 only the threshold, and 2 both; the unused one shows the inactive text. Any
            // other value leaves both strings empty, and both rows still appear with blank values.
            switch (arg.Variables.GetVariable("TrendModeSel", "TB", blocknumber).ValueInt)
            {
                case 0: //Raster
                    textPart1 = g.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel", "TB", blocknumber).ValueDbl);
                    textPart2 = arg.Dictionary.Text("2245");  // inaktiv
                    break;
                case 1: //Schwelle
                    textPart1 = arg.Dictionary.Text("2245"); // inaktiv
                    // The threshold text is the formatted difference, a space and the unit; for
                    // example, a difference formatted as "0.50" with unit "m" gives "0.50 m".
                    textPart2 = difference + " " + UnitString(arg.Variables.GetVariable("TrendValueUnit", "TB", blocknumber).ValueInt, "VVO2");
                    break;
                case 2: //Kombi
                    textPart1 = g.TrendRasterText(arg.Variables.GetVariable("TrendSamplerateSel", "TB", blocknumber).ValueDbl);
                    textPart2 = difference + " " + UnitString(arg.Variables.GetVariable("TrendValueUnit", "TB", blocknumber).ValueInt, "VVO2");
                    break;
            }

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("3855"); //Grundraster:
            item.Value = textPart1;
            itemList.Add(item);

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("3856"); //Schwelle:
            item.Value = textPart2;
            itemList.Add(item);

            // The start condition row is built from the enable flag, the selection and the
            // threshold of this TB block, using the shared unit and value format.
            textPart1 = g.TriggerCondition_Value_Unit(arg, "TrendStartConditionEnabled", "TrendStartConditionSel",
               "TrendStartConditionThreshold", unit, "TB", blocknumber, valueFormat);

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("3858");  //Start:
            item.Value = textPart1;
            itemList.Add(item);

            // The stop condition reuses textPart1 and the same helper with the stop variables, so
            // it replaces the start text only after the start row has been added.
            textPart1 = g.TriggerCondition_Value_Unit(arg, "TrendStopConditionEnabled", "TrendStopConditionSel",
              "TrendStopConditionThreshold", unit, "TB", blocknumber, valueFormat);

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("3859");  //Stopp:
            item.Value = textPart1;
            itemList.Add(item);

            // Only a value of exactly 1 shows the active text; 0 and every other value show the
            // inactive text.
            if (arg.Variables.GetVariable("TrendStopIfFull", "TB", blocknumber).ValueInt == 1)
                textPart1 = arg.Dictionary.Text("5253"); //aktiv
            else
                textPart1 = arg.Dictionary.Text("2245"); // inaktiv

            // This row has an empty value and acts as a heading for the stop-if-full row.
            // textPart1 keeps the text chosen above until that next row uses it.
            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("6380");  //Aufzeichnung:
            item.Value = "";
            itemList.Add(item);

            item = new AssistantSummaryItem();
            item.ItemType = AssistantSummaryItem.SummaryType.Value;
            item.Label = arg.Dictionary.Text("6381");//"Stoppen wenn voll:";
            item.Value = textPart1;
            itemList.Add(item);

            // The untyped ArrayList is copied into a typed array of exactly its count; this works
            // because only AssistantSummaryItem objects are added.
            AssistantSummaryItem[] sumItems = new AssistantSummaryItem[itemList.Count];
            itemList.CopyTo(sumItems);
            return sumItems;
        }
        #endregion

        /// <summary>
        /// Prepare value for KeyStorage getting status of access protection
        /// metV2 Version
        /// </summary>
        /// <param name="arg"> dtm method argurment. Please use this structure to provide all context information and to access the recources e.g. translations.</param>
        /// <returns></returns>
        [DtmFunction("String für KeyStorage Status Zugriffschutz vorbereiten")]
        [UsedVariables("PasswordActivated,PskEnabled,Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            /*
            /WriteAddInfo <"serial number"> <optional: S0:1 is free, S0:2 locked >
            /DeviceName <"string">
            /DeviceTag < "string">
            /TcpIpProtectionState <0:1 is free, 1 is locked,2 not available>
            /ParameterProtectionState <0:1 is free, 1 is locked,3 not available>
            /BluetoothProtectionState <0:1 is free, 1 is locked,2 not available>*/

            int paraLocked = 0;
            // ParameterProtectionState is 1 when DeviceLocked reports a lock and 3 otherwise; 0
            // and 2 are never produced for this key.
            if (DeviceLocked(arg))
                paraLocked = 1;
            else
                paraLocked = 3;

            // ipLocked stays 0 when GetVariable returns null for PskEnabled, as the null check
            // relies on. A value of 1 gives 1, and any other value gives 2.
            int ipLocked = 0;

            InstanceVariable pskEnabled = arg.Variables.GetVariable("PskEnabled");
            if (pskEnabled != null)
            {
                if (pskEnabled.ValueInt == 1)
                    ipLocked = 1;
                else
                    ipLocked = 2;
            }

            // The result is a run of "/Key value " pairs, each ending in a space, in this order:
            // serial number, name, tag, Bluetooth, parameter and TCP/IP state.
            string param = "";
            param += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            param += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            // The tag is HTML-encoded before it is placed between quotes, so characters such as a
            // double quote become entities and cannot end the quoted value early; the serial
            // number is written without quotes.
            param += string.Format("/DeviceTag \"{0}\" ", HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));

            // The Bluetooth state is always written as 1, whatever the device variables hold.
            param += string.Format("/BluetoothProtectionState {0} ", 1);
            param += string.Format("/ParameterProtectionState {0} ", paraLocked);
            param += string.Format("/TcpIpProtectionState {0} ", ipLocked);

            return param;
        }

        // setzten der Simulation im Gerät über Service
        public string SetSimulationXml(DtmMethodArgument arg, bool simuActive)
        {
            // SimulationGroup carries both the kind of block and its number. Values above 10000,
            // 20000 and 30000 select the three ranges below, and the offset is subtracted; smaller
            // values are used directly as a measuring-point number.
            int blockRef = arg.Variables.GetVariable("SimulationGroup").ValueInt;
            int variableId = arg.Variables.GetVariable("SimulationVariable").ValueInt;
            // multi is true for any non-zero MwSimulationActive and is read only in the
            // measuring-point branch.
            bool multi = arg.Variables.GetVariable("MwSimulationActive").ValueInt != 0;

            // The range checks use strict comparisons, so a group of exactly 10000, 20000 or 30000
            // matches none of the ranges and goes to the measuring-point branch, for example
            // giving "MST_10000".
            int offsetNumberAB = 10000;
            int offsetNumberEB = 20000;
            int offsetNumberEB_Digital = 30000;

            string mst_id = "";
            string msg_id = "";
            double simulationValue = 0;

            // AB Identifier
            if (blockRef > offsetNumberAB && blockRef < offsetNumberEB)
            {
                // For example, group 10005 gives blockRef 5, "AB_005" and "MW_phys", with the
                // value taken from SimulationValue. The format "000" pads to three digits, and
                // larger numbers keep all their digits.
                blockRef = blockRef - offsetNumberAB;
                mst_id = "AB_" + blockRef.ToString("000");
                msg_id = "MW_phys";

                simulationValue = arg.Variables.GetVariable("SimulationValue").ValueDbl;
                // The Modified flag of the variable whose value is sent is set to 0 here, and
                // likewise in the other branches.
                arg.Variables.GetVariable("SimulationValue").Modified = 0;
            }
            // AB Identifier 
            else if (blockRef > offsetNumberEB && blockRef < offsetNumberEB_Digital)
            {
                // Groups from 20001 to 29999 also produce an "AB_" id but with "MW_schalt"; for
                // example, 20012 gives "AB_012", with the value taken from SimulationValueList.
                blockRef = blockRef - offsetNumberEB;
                mst_id = "AB_" + blockRef.ToString("000");
                msg_id = "MW_schalt";

                simulationValue = arg.Variables.GetVariable("SimulationValueList").ValueDbl;
                arg.Variables.GetVariable("SimulationValueList").Modified = 0;
            }
            else if (blockRef > offsetNumberEB_Digital)
            {
                // Groups above 30000 have no upper bound; for example, 30003 gives "EB_003" with
                // "MW_schalt", and the value comes from SimulationValueDigitalList.
                blockRef = blockRef - offsetNumberEB_Digital;
                mst_id = "EB_" + blockRef.ToString("000");
                msg_id = "MW_schalt";

                simulationValue = arg.Variables.GetVariable("SimulationValueDigitalList").ValueDbl;
                arg.Variables.GetVariable("SimulationValueDigitalList").Modified = 0;
            }
            // Messtelle Identifier 
            else
            {
                // Measuring points use the group number unchanged; for example, 7 gives "MST_007".
                // SimulationVariable 0 to 3 selects the msg id, and any other value leaves msg_id
                // empty.
                mst_id = "MST_" + blockRef.ToString("000");

                switch (variableId)
                {
                    case 0:
                        msg_id = "MW_phys";
                        break;
                    case 1:
                        msg_id = "MW_proz";
                        break;
                    case 2:
                        msg_id = "MW_linproz";
                        break;
                    case 3:
                        msg_id = "MW_skal";
                        break;
                }

                // Only when multi is set does the value come from SimulationValue. Otherwise
                // simulationValue stays 0, only the Modified flag of SimulationValue is cleared,
                // and an activation request then carries 0.
                if (multi)
                    simulationValue = arg.Variables.GetVariable("SimulationValue").ValueDbl;
                else
                    arg.Variables.GetVariable("SimulationValue").Modified = 0;

            }

            // The request has the form <SimulationRequest simulationGroup simulationVariable
            // mst-Id msg-Id><AB_005><MW_phys simulationChange
            // simulationValueChange/></AB_005></SimulationRequest>. The raw group and variable
            // strings are sent alongside the decoded ids.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<SimulationRequest/>");
            XmlElement root = (XmlElement)xmlDoc.SelectSingleNode("SimulationRequest");
            root.SetAttribute("simulationGroup", arg.Variables.GetVariable("SimulationGroup").ValueStr);
            root.SetAttribute("simulationVariable", arg.Variables.GetVariable("SimulationVariable").ValueStr);
            root.SetAttribute("mst-Id", mst_id);
            root.SetAttribute("msg-Id", msg_id);

            XmlElement elMst = xmlDoc.CreateElement(mst_id);
            XmlElement elMsg = xmlDoc.CreateElement(msg_id);

            elMst.AppendChild(elMsg);

            // Activation writes "1" together with the value. Deactivation writes only
            // simulationChange="0" and no value attribute.
            elMsg.SetAttribute("simulationChange", (simuActive) ? "1" : "0");

            // double.ToString() without arguments uses the current culture, so the decimal
            // separator in simulationValueChange follows the system settings.
            if (simuActive)
                elMsg.SetAttribute("simulationValueChange", simulationValue.ToString());

            xmlDoc.DocumentElement.AppendChild(elMst);
            // OuterXml returns the whole document as one string; no XML declaration is included
            // because none was loaded.
            return xmlDoc.OuterXml.ToString();
        }
        /// <summary>
        /// 1. Prepare data and status string for Service
        /// 2. check answer of service directly after service call
        /// metV2 Version
        /// </summary>
        /// <param name="arg">Arg</param>
        [DtmFunction("Ergebnis der Aktionen mit der SD-Karte (Manuelles kopieren, Formatieren, Sicher entfernen")]
        [UsedVariables("SdCardMemory,SdCardPlugged")]
        [UsedFunctions("")]
        public bool ServiceCallbacksdCardMetV2(DtmMethodArgument arg, int messageSuccess, string messageData)
        {
            // messageData is split on ';'. The first field names the action, and on the non-zero
            // path the second and third fields carry the SD-card memory and plugged values, for
            // example "SdCardFormat;512;1".
            bool ret = false;
            string[] actionDataStatus = messageData.Split(';');
            // A messageSuccess of 0 shows an exclamation box, leaves the variables untouched and
            // returns false. Any other value shows an info box, writes both variables and returns
            // true.
            if (messageSuccess == 0)
            {
                switch (actionDataStatus[0])
                {
                    case "DataLoggerManualCopy":
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("AuthorA_sId_210421_152803"));
                        break;
                    case "SdCardFormat":
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("AuthorA_sId_210421_153202"));
                        break;
                    case "SdCardRemoveSafely":
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("AuthorA_sId_210421_154145"));
                        break;
                }
            }
            else
            {
                // An action name not listed here shows no box; on the non-zero path the two
                // variables are still written and true is returned.
                switch (actionDataStatus[0])
                {
                    case "DataLoggerManualCopy":
                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("AuthorA_sId_210421_152603"));
                        break;
                    case "SdCardFormat":
                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("AuthorA_sId_210421_152951"));
                        break;
                    case "SdCardRemoveSafely":
                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("AuthorA_sId_210421_153330"));
                        break;
                }
                // This path needs at least three fields in messageData; with fewer, indexing the
                // split array throws IndexOutOfRangeException.
                arg.Variables.GetVariable("SdCardMemory").SetOnlineValue(actionDataStatus[1]);
                arg.Variables.GetVariable("SdCardPlugged").SetOnlineValue(actionDataStatus[2]);

                ret = true;
            }
            return ret;

        }
        #region Prepare selectionlists (dialog 2)


        /// <summary>
        /// Sichtbarkeit der Dichte für Messstellen mit Drucksensor
        /// metV2 Version
        /// </summary>
        /// <param name="arg">the dtm method argurment. Please use this structure to provide all context information and to access the recources e.g. translations.</param>
        /// <returns>true if the density is visible.</returns>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("")]
        public override bool FbDensityVisible(DtmMethodArgument arg)
        {
            // For a difference block, the sensor type of FB block 1 is checked instead of this
            // block's own, and density becomes visible only when this block's FbValueSel is
            // InputValue1. For any other block, a Bar sensor type on the block itself is enough.
            if (IsFbDifference(arg))
            {
                if (arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt == (int)BlockDefFB.SensorTypes.Bar)
                {
                    if (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.ValueSel.InputValue1)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == (int)BlockDefFB.SensorTypes.Bar)
                {
                    return true;
                }
            }
            // Every path that does not meet the Bar checks above ends here, so the density stays
            // hidden.
            return false;
        }

        /// <summary>
        /// Messgrößenliste für die Seite Messaufgaben im Assistenten
        /// metV2 Version - add pegel with flow options
        /// </summary>
        /// <param name="arg">Can be used to check varibales</param>
        /// <returns>a selectionlist</returns>
        [DtmFunction("Messgrößenliste für die Seite Messaufgaben im Assistenten")]
        [UsedVariables("FbApplication")]
        [UsedFunctions("")]
        public override SelectionList FbApplicationTypeList(DtmMethodArgument arg, int application)
        {
            // The application argument selects the wizard page: 0 level, 1 flow, 2 interface and 3
            // temperature, as the case comments label them. Other values return the empty list
            // created here.
            SelectionList sl = new SelectionList();

            switch (application)
            {
                case 0: //Fuellstand
                    int targetBlock;
                    // FbSourceBlock is parsed from its string value. The EbValueSel of that EB
                    // block decides whether the sensor type of this FB block matters at all.
                    targetBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr); //Einheitenquelle
                    switch ((BlockDefEB.SensorValues)int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", targetBlock).ValueStr))
                    {
                        case BlockDefEB.SensorValues.Phys:
                        case BlockDefEB.SensorValues.DistLevelFlex67:
                            // For a physical or DistLevelFlex67 source value, the FB block's own
                            // sensor type decides the entries; an unlisted sensor type gets only
                            // the Undefined entry.
                            switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
                            {
                                case BlockDefFB.SensorTypes.Son:
                                case BlockDefFB.SensorTypes.Puls:
                                case BlockDefFB.SensorTypes.Flex:
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));
                                    break;
                                case BlockDefFB.SensorTypes.InterfaceFlex:
                                    // The same source block is read again as an integer. Interface
                                    // is offered only when its EbValueSel is 0 and
                                    // InterfaceMeasurementAllowed agrees, so with EbValueSel 0 and
                                    // interface not allowed this case adds nothing. Any other
                                    // EbValueSel offers Level.
                                    int eb = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueInt;
                                    if (arg.Variables.GetVariable("EbValueSel", "EB", eb).ValueInt == 0)//Integral TDR
                                    {
                                        if (InterfaceMeasurementAllowed(arg))//no living
                                            sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Interface, arg.Dictionary.Text("3517"))); //Grenzschicht
                                    }
                                    else//Bottom TDR
                                        sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand;
                                    break;
                                case BlockDefFB.SensorTypes.Bar://MEP hat Trennung zwischen Hydrostat und Baro 
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));//Druck
                                    break;
                                case BlockDefFB.SensorTypes.Cap:
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                                    break;
                                case BlockDefFB.SensorTypes.Current:
                                    // The Generic entry comes first and only when the ApprovalWhg
                                    // string is exactly "0"; Level and Pressure follow in every
                                    // case.
                                    if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0") //no loop
                                        sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072"))); //LeitwertBasis
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));//Druck
                                    break;
                                default:
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Undefined).ToString(), arg.Dictionary.Text("4709")));
                                    break;
                            }
                            break;
                        // For the four source values Primary to Forth, the entries depend on the
                        // application argument rather than on the sensor type.
                        case BlockDefEB.SensorValues.Primary:
                        case BlockDefEB.SensorValues.Secondary:
                        case BlockDefEB.SensorValues.Third:
                        case BlockDefEB.SensorValues.Forth:
                            if (application == 0)//Level Application 
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072"))); //LeitwertBasis
                            if (application == 1) // Enhanced Flow 
                            {
                                if (FlowMeasurementAllowed(arg))
                                    sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Flow, arg.Dictionary.Text("57")));//Durchfluss
                                else
                                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072"))); //LeitwertBasis
                            }
                            break;
                        // Any other source value, including Temp, leaves the level page list
                        // empty.
                        default:
                            break;
                    }
                    break;
                case 3: //Temperatur
                    // The temperature page always offers exactly one entry, with no check of block
                    // variables.
                    sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Temperature, arg.Dictionary.Text("19")));//Temperatur
                    break;
                case 1: //Durchfluss
                    // The flow page gets its single entry only when FlowMeasurementAllowed agrees;
                    // otherwise it returns an empty list.
                    if (FlowMeasurementAllowed(arg))
                        sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Flow, arg.Dictionary.Text("57")));//Durchfluss
                    break;
                case 2: //Grenzschicht
                    // The page labelled interface in the case comment offers the Level entry, not
                    // Interface.
                    sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Level, arg.Dictionary.Text("4331")));//Fuellstand
                    break;

            }

            return sl;
        }

        /// <summary>
        /// Prepare selectionlist for FbUnit combobox in assistant (Dialog 16) and
        /// Sensoreinstellungen => Auswahl der Messgrößen dynamisiert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("FbSensorType,FbType")]
        [UsedFunctions("")]
        public override SelectionList FbUnitList(DtmMethodArgument arg)
        {
            // {251} is the fallback unit list, used when the difference branch below matches none
            // of its FbValueSel cases.
            SelectionList selectionlist = new SelectionList();
            int[] itemArray = { 251 };

            // FbType is parsed from its string and cast to FbApplications; only Difference gets
            // its own handling, and every other application falls to default.
            switch ((BlockDefFB.FbApplications)int.Parse(arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueStr))
            {
                case BlockDefFB.FbApplications.Difference:
                    // For difference blocks, FbValueSel chooses the unit source: 0 gives the
                    // physical units of FB block 1, 1 and 2 give one fixed unit each, 3 gives FB
                    // block 1's scaling unit, and 5 gives three fixed units. 4 and any other value
                    // keep {251}.
                    switch (arg.Variables.GetVariable("FbValueSel", "FB", arg.BlockNo).ValueInt)
                    {
                        case 0:
                            itemArray = FbUnitListPhys(arg,
                                        arg.Variables.GetVariable("FbType", "FB", 1).ValueInt,
                                        arg.Variables.GetVariable("FbSensorType", "FB", 1).ValueInt);
                            break;
                        case 1:
                            itemArray = new int[] { 57 };
                            break;
                        case 2:
                            itemArray = new int[] { 106 };
                            break;
                        case 3:
                            itemArray = new int[1];
                            itemArray[0] = arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt;
                            break;
                        case 5:
                            itemArray = new int[3] { 32, 33, 35 };
                            break;
                    }
                    break;
                default:
                    //application= phys
                    itemArray = FbUnitListPhys(arg, arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt,
                                                    arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt);
                    break;
            }

            // UnitList turns each unit id into its display text. The item value is the id as a
            // string, and the order of itemArray is kept.
            UnitList unitlist = new UnitList(2, arg.Context.DeviceTypeId);

            for (int i = 0; i < itemArray.Length; i++)
            {
                selectionlist.Items.Add(new SelctionListItem(itemArray[i].ToString(), unitlist.Unit(itemArray[i])));
            }

            return selectionlist;
        }

        /// <summary>
        /// Messgrößenliste für Assistenteintrag - Fuellstand
        /// metV2 Version - add Pegel with flow options
        /// </summary>
        /// <param name="arg">the dtm method argurment. Please use this structure to provide all context information and to access the recources e.g. translations.</param>
        /// <returns>a selectionlist.</returns>
        [DtmFunction("")]
        [UsedVariables("FbSourceBlock,EbValueSel")]
        [UsedFunctions("")]
        public override SelectionList FbTypeList(DtmMethodArgument arg)
        {
            // Uses the same source-block chain as FbApplicationTypeList but returns all
            // applications in one list, appending Flow wherever FlowMeasurementAllowed agrees. For
            // example, a Bar sensor with flow allowed gives Level, Pressure, Flow.
            SelectionList sl = new SelectionList();
            int targetBlock;
            targetBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr); //Einheitenquelle
            switch ((BlockDefEB.SensorValues)int.Parse(arg.Variables.GetVariable("EbValueSel", "EB", targetBlock).ValueStr))
            {
                case BlockDefEB.SensorValues.Phys:
                case BlockDefEB.SensorValues.DistLevelFlex67:
                    switch ((BlockDefFB.SensorTypes)int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr))
                    {
                        case BlockDefFB.SensorTypes.Son:
                        case BlockDefFB.SensorTypes.Puls:
                        case BlockDefFB.SensorTypes.Flex:
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                            if (FlowMeasurementAllowed(arg))
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));//Durchfluss
                            break;
                        // InterfaceFlex always lists Level and adds Interface when it is allowed;
                        // Flow is never offered for this sensor type.
                        case BlockDefFB.SensorTypes.InterfaceFlex:
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); //Fuellstand
                            if (InterfaceMeasurementAllowed(arg))
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Interface).ToString(), arg.Dictionary.Text("3517"))); //Grenzschicht
                            break;
                        case BlockDefFB.SensorTypes.Bar:
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));//Druck
                            if (FlowMeasurementAllowed(arg))
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));//Durchfluss
                            break;
                        case BlockDefFB.SensorTypes.Cap:
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331")));//Fuellstand
                            if (FlowMeasurementAllowed(arg))
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));//Durchfluss
                            break;
                        // Generic appears only when the ApprovalWhg string is "0", and it is then
                        // placed before Level, Pressure and the optional Flow.
                        case BlockDefFB.SensorTypes.Current:
                            if (arg.Variables.GetVariable("ApprovalWhg").ValueStr == "0") //no loop
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Generic).ToString(), arg.Dictionary.Text("6072"))); //LeitwertBasis
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Level).ToString(), arg.Dictionary.Text("4331"))); //Fuellstand
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Pressure).ToString(), arg.Dictionary.Text("2913")));//Druck
                            if (FlowMeasurementAllowed(arg))
                                sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Flow).ToString(), arg.Dictionary.Text("57")));//Durchfluss
                            break;
                        default:
                            sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Undefined).ToString(), arg.Dictionary.Text("4709")));
                            break;
                    }
                    break;
                // For the four source values Primary to Forth, the list is Generic followed by
                // Flow when that is allowed, whatever the sensor type.
                case BlockDefEB.SensorValues.Primary:
                case BlockDefEB.SensorValues.Secondary:
                case BlockDefEB.SensorValues.Third:
                case BlockDefEB.SensorValues.Forth:
                    sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Generic, arg.Dictionary.Text("6072"))); //LeitwertBasis
                    if (FlowMeasurementAllowed(arg))
                        sl.Items.Add(new SelctionListItem((int)BlockDefFB.FbApplications.Flow, arg.Dictionary.Text("57"))); //Durchfluss
                    break;
                // A Temp source offers only Temperature; any other source value returns an empty
                // list.
                case BlockDefEB.SensorValues.Temp:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefFB.FbApplications.Temperature).ToString(), arg.Dictionary.Text("19")));//Temperatur
                    break;
                default:
                    break;
            }
            return sl;
        }

        /// <summary>
        /// Liste der möglichen Sensormessgrößen eines EBs zur Messstelle definiert durch arg.BlockNo(=FB-Nr!)
        /// mögliche Fb-Messgrössen 
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der möglichen Sensormessgrößen eines EBs zur Messstelle definiert durch arg.BlockNo(=FB-Nr!)")]
        [UsedVariables("FbSourceBlock,EbSensorTypeSel,ApplicationSel,ApprovalWhg")]
        [UsedFunctions("")]
        public override SelectionList EbValueList(DtmMethodArgument arg)
        {

            SelectionList sl = new SelectionList();

            //EbSensorType           
            int targetBlock;
            // The list describes the EB block that FbSourceBlock of the current FB points to. Its
            // EbSensorTypeSel is cast to the FB SensorTypes enum, so both use the same numbering.
            targetBlock = int.Parse(arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo).ValueStr);

            //-->6115 Messelektrodenposition +
            //-->6114 Messelektrodenposition -
            //-->6113 Spuelelektrodentiefe +
            //-->6112 Spuelelektrodentiefe -

            int eBszSensortypeSel = int.Parse(arg.Variables.GetVariable("EbSensorTypeSel", "EB", targetBlock).ValueStr);
            // app is read from FbApplicationType of the current FB and is used only in the Bar
            // case.
            int app = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
            switch ((BlockDefFB.SensorTypes)eBszSensortypeSel)
            {
                // Son, Puls and Flex offer the physical value followed by the four values Primary
                // to Forth.
                case BlockDefFB.SensorTypes.Son:
                case BlockDefFB.SensorTypes.Puls:
                case BlockDefFB.SensorTypes.Flex:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("8")));
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));// -->6112 Spuelelektrodentiefe -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));// -->6113 Spuelelektrodentiefe +
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));// -->6114 Messelektrodenposition -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));// -->6115 Messelektrodenposition +
                    break;
                case BlockDefFB.SensorTypes.InterfaceFlex:
                    //differential measurements nur über current invert per Loop
                    if (arg.Variables.GetVariable("FbApprovalWhg", "FB", arg.BlockNo).ValueStr == "0")
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("130")));//Variable
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.DistLevelFlex67).ToString(), arg.Dictionary.Text("AuthorB_sId_825")));// Messwert
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));// -->6112 Spuelelektrodentiefe -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));// -->6113 Spuelelektrodentiefe +
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));// -->6114 Messelektrodenposition -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));// -->6115 Messelektrodenposition +
                    break;
                case BlockDefFB.SensorTypes.Bar:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("10144")));
                    //bypass mode for MEP enhanced
                    if (!(arg.AssistantMode) || app == 1)
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Temp).ToString(), arg.Dictionary.Text("19")));//Temperatur
                    // The four values Primary to Forth are left out only when app is 128 or 133;
                    // every other app value lists them after the physical value and the optional
                    // temperature.
                    if (app != 128 && app != 133)
                    {
                        //-->6112 Spuelelektrodentiefe -
                        //-->6113 Spuelelektrodentiefe +
                        //-->6114 Messelektrodenposition -
                        //-->6115 Messelektrodenposition +
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));
                        sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));
                    }
                    break;
                case BlockDefFB.SensorTypes.Cap:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("176")));//Messwert
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));//-->6112 Spuelelektrodentiefe -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));//-->6113 Spuelelektrodentiefe +
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));//-->6114 Messelektrodenposition -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));//-->6115 Messelektrodenposition +
                    break;
                // Dif and HART sensors get only the four values Primary to Forth and no physical
                // value entry.
                case BlockDefFB.SensorTypes.Dif:
                case BlockDefFB.SensorTypes.HART:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Primary).ToString(), arg.Dictionary.Text("6112")));//-->6112 Spuelelektrodentiefe -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Secondary).ToString(), arg.Dictionary.Text("6113")));//-->6113 Spuelelektrodentiefe +
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Third).ToString(), arg.Dictionary.Text("6114")));//-->6114 Messelektrodenposition -
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Forth).ToString(), arg.Dictionary.Text("6115")));//-->6115 Messelektrodenposition +
                    break;
                // A Current sensor offers only the physical value; any sensor type not listed
                // returns an empty list.
                case BlockDefFB.SensorTypes.Current:
                    sl.Items.Add(new SelctionListItem(((int)BlockDefEB.SensorValues.Phys).ToString(), arg.Dictionary.Text("7059")));
                    break;
            }
            return sl;
        }

        /// <summary>
        /// Eingangszuordnung Differenzmessung
        /// </summary>
        /// metV2: MEP-SMZ6
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Eingangszuordnung Differenzmessung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList FbDifferenceSelection(DtmMethodArgument arg)
        {
            // The list is fixed: values "1" and "2" with their two translated labels, independent
            // of any variable or block state.
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("6073"))); //Messstelle 1
            sl.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("6095")));//Messstelle 2
            return sl;
        }

        /// <summary>
        /// Gerätestatus Bezeichnung
        /// </summary>
        /// <param name="arg">the dtm method argurment. Please use this structure to provide all context information and to access the recources e.g. translations.</param>
        /// <returns>NamurStatusString or Defaulttranslation "ok"</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetNamurDeviceStatusText(DtmMethodArgument arg)
        {
            // The checks run in order: a status of invalidModified gives "---", the string "0"
            // gives dictionary text 5, and any other value goes through NamurStatusText.
            string namurstate = arg.Variables.GetVariable("MwNamurState").ValueStr;

            if (arg.Variables.GetVariable("MwNamurState").Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                return "---";
            else
            {
                if (namurstate == "0")
                {
                    return arg.Dictionary.Text("5"); //Nicht definiert
                }
                else
                {
                    // NamurStatusText is called before the empty-string check, so it also runs for
                    // an empty state, but its result is then not used.
                    string namurText = NamurStatusText(arg, namurstate);

                    // An empty state string returns "---" whatever NamurStatusText produced; only
                    // non-empty states other than "0" return the looked-up text.
                    if (namurstate == "")
                        return "---";
                    else
                        return namurText;
                }
            }
        }
        #endregion 
    }
}
