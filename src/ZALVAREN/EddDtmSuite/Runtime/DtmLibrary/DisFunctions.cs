/*
 * Supplies the device-specific callbacks that the DTM runtime calls for a displacer device. These
 * cover lists of measured and diagnosis items, selection lists for parameters, post-edit and
 * post-read handlers, reset texts and import checks. Item delegates turn DynVal elements of the
 * dynamic XML (valueStr, valueStrFm, unitStr, status, enabled) into display data, while the other
 * methods read and write instance variables through arg.Variables and flag edits with
 * SetOfflineChanged. Most choices depend on HartCommunication, where 820 means HART mode, and on
 * PlicscomPageIdSel, whose view ids decide which display values 2 to 4 exist. A state number from
 * Loopstatus or a HART variable state is turned into text by DiagnoseText and into class S or F by
 * GetDeviceStateClass, which then picks the icon and the short status code.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using InstanceDataStatusTypes = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes;
using System.Xml;
using System.Xml.Xsl;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Displacer DTM für PLICSCOM
    /// </summary>
    public class DisFunctions : DtmMethodsBase
    {
        #region "enums"

        /// <summary>
        /// Values of the HartCommunication variable. IsDeviceWithHartCommunication compares against
        /// 820, so any other stored value, 821 included, is treated as current mode.
        /// </summary>
        public enum HartCommunicationConfig
        {
            HART = 820,
            Current = 821
        }

        /// <summary>
        /// Values of HartMasterModeSel. PostReadHartMasterMode derives them from bit 0x02 of
        /// HartMasterMode, and HartMasterModeList offers them in the order Primary, Secondary.
        /// </summary>
        public enum HartMasterModeSelection
        {
            Primary = 1,
            Secondary = 0
        }

        /// <summary>
        /// View ids held in PlicscomPageIdSel. Besides equality checks, the code compares them by
        /// size: a view at or above Values2 shows value 2, at or above Values3 value 3, and Values4
        /// value 4. The ids must therefore stay ascending in this order.
        /// </summary>
        public enum DisplayViewSelection
        {
            ValueUnitTag = 10001,
            ValueUnitTagGraph = 10002,
            Values2 = 10003,
            Values3 = 10004,
            Values4 = 10005,
        }

        /// <summary>
        /// Values of the DisplayedValueNSel variables. PV to QV (11 to 14) take their status from
        /// the HART variable's own state (HartPvState to HartQvState), while 0 and 3 fall back to
        /// Loopstatus. PostEditPlicscomPageIdSel checks the literal range 11 to 14.
        /// </summary>
        public enum DisplayValueSelection
        {
            SensorValue = 0,
            Scaled = 3,
            PV = 11,
            SV = 12,
            TV = 13,
            QV = 14
        }

        // Reset ids of the reset job: 2 resets the parameters, 4 is the basic reset, 6 the HART reset.
        public enum ResetType
        {
            ParameterReSet = 2,
            DeviceBasicRest = 4,
            HartReset = 6
        }
        #endregion  "enums"

        #region "const values"

        /// <summary>
        /// Unit number of the user-defined unit. GetUnitList registers its text from
        /// UserDefinedUnit, ScalingUnitList gives it a fixed label, and UserDefinedUnitSelected
        /// compares ScalingUnitSel against it.
        /// </summary>
        public const int UserDefinedUnitNo = 245;

        #endregion  "const values"

        /******************************************************************************************
        * Class initialisation
        */

        #region "Class initialisation-------------------------------------------------------------"

        public DisFunctions()
        {
        }

        /// <summary>
        /// Shows the configuration page for any context; the context is not read.
        /// </summary>
        public override bool ConfigPageVisible(DtmContext context)
        {
            return true;
        }

        public override string GetChangeCounterList(
            DtmMethodArgument arg)
        {
            // Names the change counter variables for this device; the runtime uses this
            // comma-separated list.
            return "ChangeCounterSb,ChangeCounterEb,ChangeCounterFb,ChangeCounterAb";
        }

        /// <summary>
        /// Gives an empty header for the second column, whatever the argument.
        /// </summary>
        public override string SgHeaderTextCol2(DtmMethodArgument arg)
        {
            return "";
        }

        #endregion "Class initialisation"

        /******************************************************************************************
         * Displacer speziell
         */

        #region "check functionality supported ---------------------------------------------------"

        //check ob gerät SI Begrenzung unterstützt

        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("SiUnit,FirmwareVersion")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool ret = false;
            // FirmwareVersion is read without a null check, so it must exist. The Composite value
            // compared below comes from this parsed version.
            DeviceVersionInfo fwVersion = new DeviceVersionInfo(arg.Variables.
                GetVariable("FirmwareVersion").ValueStr, true);

            // Firmware with a composite version at or above 1010000 may report SI limiting; older
            // firmware is always reported as unsupported.
            if (!(fwVersion.Composite < 1010000))
            {
                InstanceVariable availableVar = arg.Variables.GetVariable("SiUnit");

                if (availableVar != null)
                {
                    // Only the value 1 counts as supported; a missing SiUnit variable also gives
                    // false.
                    if (availableVar.ValueInt == 1)
                        ret = true;
                }
            }

            return ret;
        }

        #endregion "check functionality supported"

        #region "Measurement page related methods -------------------------------------------------------------"

        [DtmFunction("Liste der Messwerte die im Navigationsbereich angezeigt werden")]
        [UsedVariables("")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            MetScanPrMethods funMet = DtmMethodsBase.GetFunctionsByNamespace(
                arg.Context.FunctionNameSpace) as MetScanPrMethods;

            // Unlike MeasValuePageList, this flat list holds its items directly in Items and not
            // inside a block.
            MvItemInfoList itemInfoList = new MvItemInfoList();

            // HART devices always list DisplayedValue1 and list values 2 to 4 only when the
            // selected view shows them. Current-mode devices list the sensor and scaled values
            // instead.
            if (IsDeviceWithHartCommunication(arg))
            {
                // The item name must equal a DynVal name in the dynamic XML, because
                // GetMvItemDataSensorValue looks up its value by that name.
                itemInfoList.Items.Add(new MvItemInfo("DisplayedValue1", arg.Dictionary.Text("mira_sId_120206_081830"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue2Visible(arg))
                    itemInfoList.Items.Add(new MvItemInfo("DisplayedValue2", arg.Dictionary.Text("Tomas_sId_120418_125019"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue3Visible(arg))
                    itemInfoList.Items.Add(new MvItemInfo("DisplayedValue3", arg.Dictionary.Text("Tomas_sId_130925_155243"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue4Visible(arg))
                    itemInfoList.Items.Add(new MvItemInfo("DisplayedValue4", arg.Dictionary.Text("Tomas_sId_130925_155404"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
            }
            else
            {
                // Dictionary ids 18 and 10 also label SensorValue and Scaled in DisplayValueList,
                // so the same wording appears in both places.
                itemInfoList.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text("18"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                itemInfoList.Items.Add(new MvItemInfo("ScaledValue", arg.Dictionary.Text("10"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
            }

            return itemInfoList;
        }

        [DtmFunction("Liste der Messwerte die im Trend angezeigt werden")]
        [UsedVariables("")]
        public MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            // The trend shows exactly the items of the navigation list, so changing MeasValueList
            // changes both.
            return MeasValueList(arg);
        }

        [DtmFunction("Liste der Messwerte die auf der Messwert-Page angezeigt werden")]
        [UsedVariables("")]
        public MvItemInfoList MeasValuePageList(DtmMethodArgument arg)
        {
            MetScanPrMethods funMet = DtmMethodsBase.GetFunctionsByNamespace(
                arg.Context.FunctionNameSpace) as MetScanPrMethods;

            MvItemInfoList itemInfoList = new MvItemInfoList();
            // Blocks starts unset on a new list and must be created before a block is added to it.
            itemInfoList.Blocks = new MvItemInfoListCollection();

            // All items go into one block named Values. The block has GetMvItemDataDeviceState as
            // its own delegate, separate from the delegates of its items.
            MvItemInfoList deviceState = new MvItemInfoList("Values", arg.Dictionary.Text("2001"), MvItemInfoList.ViewTypeSelection.parammeterList, new GetMvItemData(this.GetMvItemDataDeviceState));

            itemInfoList.Blocks.Add(deviceState);

            // The item set matches MeasValueList item for item, so the two methods have to be
            // changed together.
            if (IsDeviceWithHartCommunication(arg))
            {
                deviceState.Items.Add(new MvItemInfo("DisplayedValue1", arg.Dictionary.Text("mira_sId_120206_081830"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue2Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue2", arg.Dictionary.Text("Tomas_sId_120418_125019"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue3Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue3", arg.Dictionary.Text("Tomas_sId_130925_155243"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                if (DisplayValue4Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue4", arg.Dictionary.Text("Tomas_sId_130925_155404"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));            
            }
            else
            {
                deviceState.Items.Add(new MvItemInfo("SensorValue", arg.Dictionary.Text("18"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
                deviceState.Items.Add(new MvItemInfo("ScaledValue", arg.Dictionary.Text("10"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataSensorValue)));
            }

            return itemInfoList;
        }

        /// <summary>
        /// Builds value, unit and state icon for one measured item. Value and unit come from the
        /// item's own DynVal; the state comes from a second DynVal chosen by the item's Sel
        /// variable. Example: DisplayedValue2 with DisplayedValue2Sel = 12 reads HartSvState. If
        /// that DynVal has status "3" and is not disabled, a valueStr of 0 gives no icon, while 8
        /// gives a warning with the DiagnoseText for state 8.
        /// </summary>
        public DynamicItemData GetMvItemDataSensorValue(XmlElement dynInfo, string itemName, DtmMethodArgument arg)
        {
            DynamicValueParameter ret = new DynamicValueParameter();
            // The item must be present in the dynamic data; a missing DynVal leaves valueInfoXml
            // null and the next line throws.
            XmlElement valueInfoXml = dynInfo.SelectSingleNode("DynVal[@name=\"" + itemName + "\"]") as XmlElement;

            // XmlElement.GetAttribute returns an empty string for a missing attribute, so a DynVal
            // without unitStr gives an empty unit rather than null.
            ret.UnitText = valueInfoXml.GetAttribute("unitStr");
            ret.ValueText = valueInfoXml.GetAttribute("valueStrFm");

            // Loopstatus is the default source of state; a selection of PV, SV, TV or QV switches
            // to that HART variable's own state.
            string statisItem = "Loopstatus";

            // handle the HART mode
            InstanceVariable selectionVar = arg.Variables.GetVariable(itemName + "Sel");
            // Items without a matching "Sel" variable, such as SensorValue and ScaledValue, keep
            // the Loopstatus state.
            if (selectionVar != null)
            {
                int curSelected = selectionVar.ValueInt;
                // The four checks are separate ifs, but at most one can match because the
                // selection holds a single value. Selections 0 and 3 match none of them.
                if ((int)DisplayValueSelection.PV == curSelected)
                {
                    statisItem = "HartPvState";
                }
                if ((int)DisplayValueSelection.SV == curSelected)
                {
                    statisItem = "HartSvState";
                }
                if ((int)DisplayValueSelection.TV == curSelected)
                {
                    statisItem = "HartTvState";
                }
                if ((int)DisplayValueSelection.QV == curSelected)
                {
                    statisItem = "HartQvState";
                }
            }
            // If the chosen state DynVal is absent, ret keeps its default icon and state text.
            XmlElement statusValueInfoXml = dynInfo.SelectSingleNode("DynVal[@name=\"" + statisItem + "\"]") as XmlElement;

            if (statusValueInfoXml != null)
            {
                int deviceStateNo = DtmMethodsBase.IntParse(statusValueInfoXml.GetAttribute("valueStr"));
                // Status "3" is read as a valid value; any other status, or a disabled value,
                // hides the state icon whatever the number is.
                if (statusValueInfoXml.GetAttribute("status") != "3" || statusValueInfoXml.GetAttribute("enabled") == "0")
                {
                    ret.StateIcon = DynamicValueParameter.StateIconSelection.NoIcon;
                    ret.StateInfo = "";
                }
                else
                {
                    // A valid state of 0 means no diagnosis, so it hides the icon just like an
                    // invalid state does. Any non-zero state is shown as a warning, whether its
                    // class is S or F.
                    if (deviceStateNo == 0)
                    {
                        ret.StateIcon = DynamicValueParameter.StateIconSelection.NoIcon;
                        ret.StateInfo = "";
                    }
                    else
                    {
                        ret.StateIcon = DynamicValueParameter.StateIconSelection.Warning;
                        // The state text is the dictionary text for id 149, a colon, and the
                        // diagnosis text for the state number.
                        ret.StateInfo = arg.Dictionary.Text("149") + ": " + DiagnoseText(arg, deviceStateNo);
                    }
                }
            }

            return ret;
        }

        #endregion "Measurement page methodes"

        #region "Diagnose page related methods ----------------------------------------------------"

        /// <summary>
        /// Builds the diagnosis page from blocks. HART mode has three: the state block with the
        /// displayed values, an Inputs block with the sensor identification and the eight
        /// SensorState bits, and a four-row statistics table. Current mode has a single state block
        /// with the diagPage view type.
        /// </summary>
        [DtmFunction("Liste der Diagnosewerte die auf der Diagnose-Page angezeigt werden (momentan nur für MET gültig!)")]
        [UsedVariables("")]
        public MvItemInfoList DiagValuePageList(DtmMethodArgument arg)
        {
            MetScanPrMethods funMet = DtmMethodsBase.GetFunctionsByNamespace(
                arg.Context.FunctionNameSpace) as MetScanPrMethods;

            MvItemInfoList itemInfoList = new MvItemInfoList();
            itemInfoList.Blocks = new MvItemInfoListCollection();


            if (IsDeviceWithHartCommunication(arg))
            {
                // Items in this block use GetMvItemDataDisplayValue, which shows the state as
                // text, instead of the icon-based delegate used on the measurement page.
                MvItemInfoList deviceState = new MvItemInfoList("ZalvarenState", arg.Dictionary.Text("3606"), MvItemInfoList.ViewTypeSelection.parammeterList, new GetMvItemData(this.GetMvItemDataDeviceState));
                itemInfoList.Blocks.Add(deviceState);

                deviceState.Items.Add(new MvItemInfo("DisplayedValue1", arg.Dictionary.Text("mira_sId_120206_081830"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataDisplayValue)));
                if (DisplayValue2Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue2", arg.Dictionary.Text("Tomas_sId_120418_125019"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataDisplayValue)));
                if (DisplayValue3Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue3", arg.Dictionary.Text("Tomas_sId_130925_155243"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataDisplayValue)));
                if (DisplayValue4Visible(arg))
                    deviceState.Items.Add(new MvItemInfo("DisplayedValue4", arg.Dictionary.Text("Tomas_sId_130925_155404"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataDisplayValue)));

                // add the hart sensor information to the device status page               
                deviceState = new MvItemInfoList("Inputs", arg.Dictionary.Text("4342"), MvItemInfoList.ViewTypeSelection.parammeterList, null);
                itemInfoList.Blocks.Add(deviceState);

                // Sensor type, tag and serial number go through the default branch of
                // GetMvItemDataParameter. That branch shows valueStrFm and appends unitStr when
                // one is present.
                deviceState.Items.Add(new MvItemInfo("SensorType", arg.Dictionary.Text("3303"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("SensorTag", arg.Dictionary.Text("2902"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("SensorSnr", arg.Dictionary.Text("1099"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(GetMvItemDataParameter)));
                // SensorState is added as a label with no data delegate. Its bits follow as eight
                // separate items, starting with bit 0.
                deviceState.Items.Add(new MvItemInfo("SensorState", arg.Dictionary.Text("3623"), MvItemInfo.ContolTypeSelection.label));
                // The item names must stay HartDeviceState_ followed by one digit, because
                // GetMvItemDataParameter takes the bit number from that position.
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_0", arg.Dictionary.Text("3632"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_1", arg.Dictionary.Text("3631"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_2", arg.Dictionary.Text("3630"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_3", arg.Dictionary.Text("3629"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_4", arg.Dictionary.Text("3628"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_5", arg.Dictionary.Text("3627"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_6", arg.Dictionary.Text("3626"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));
                deviceState.Items.Add(new MvItemInfo("HartDeviceState_7", arg.Dictionary.Text("3625"), MvItemInfo.ContolTypeSelection.textBox, new GetMvItemData(this.GetMvItemDataParameter)));

                // add hart statistics   
                MvTableItemInfo tableItem = new MvTableItemInfo("InputsStatistics", arg.Dictionary.Text("6461"), MvItemInfoList.ViewTypeSelection.table, new string[] { arg.Dictionary.Text("Tomas_sId_131001_152625"), arg.Dictionary.Text("3516"), arg.Dictionary.Text("6451") }, new int[] { 70, 70, 70 }, new GetMvItemData(this.GetMvItemInputStatistics));
                // The table has three headers, each with width 70, and GetMvItemInputStatistics
                // adds rows of three strings, one for each header.
                itemInfoList.Blocks.Add(tableItem);

            }
            else
            {
                // Current-mode devices get only the state block, using the diagPage view type
                // instead of parammeterList.
                MvItemInfoList deviceState = new MvItemInfoList("ZalvarenState", arg.Dictionary.Text("3606"), MvItemInfoList.ViewTypeSelection.diagPage, new GetMvItemData(this.GetMvItemDataDeviceState));
                itemInfoList.Blocks.Add(deviceState);
                
            }

            return itemInfoList;
        }

        /// <summary>
        /// Fills the device state block from the DeviceState DynVal; if that DynVal is missing, the
        /// item is returned with nothing set. Otherwise valueStrFm becomes the error text, the icon
        /// follows the state class, and the page text comes from DiagnoseText. Example: state 0
        /// gives the ok icon, 13 gives temporarilyInvalid and 8 gives error.
        /// </summary>
        public DynamicItemData GetMvItemDataDeviceState(XmlElement dynInfo, string itemName, DtmMethodArgument arg)
        {
            DiagnosisItemDataDiagPage ret = new DiagnosisItemDataDiagPage();
            DisFunctions dfuns = (DisFunctions)(DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
            XmlElement deviceState = dynInfo.SelectSingleNode("DynVal[@name=\"DeviceState\"]") as XmlElement;
            string deviceStateMessage = "";

            if (deviceState != null)
            {
                // An empty value means no state has been read yet; every text shows "---" and the
                // icon is hidden.
                if (deviceState.GetAttribute("valueStr") == "")
                {
                    ret.ShortMessageText = "---";
                    ret.ErrorText = "---";
                    ret.PageMessageText = "---";
                    ret.Symbol = StatusIconId.unvisible;
                }
                else
                {
                    // Int32.Parse throws on a non-empty valueStr that is not a number, unlike the
                    // IntParse helper used by the other delegates.
                    int deviceStateInt = Int32.Parse(deviceState.GetAttribute("valueStr"));

                    ret.ErrorText = deviceState.GetAttribute("valueStrFm");
                    deviceStateMessage = deviceState.GetAttribute("valueStrFm");
                    // The number is turned back into text because GetNamurStatusIconIndex takes
                    // the state as a string.
                    ret.Symbol = GetNamurStatusIconIndex(arg, deviceStateInt.ToString());
                    // State zero keeps the OK icon but has no tooltip text.
                    if (deviceStateInt == 0) deviceStateMessage = "";
                    ret.PageMessageText = DiagnoseText(arg, deviceStateInt);
                    ret.SymbolTooltip = deviceStateMessage;
                }
            }

            return ret;
        }

        /// <summary>
        /// Text form of a displayed value's state, used in the diagnosis page items. It gives "---"
        /// when the state is invalid or disabled, the dictionary text for id 5 when the state is 0,
        /// and otherwise id 149 joined with the diagnosis text. No icon is set.
        /// </summary>
        public DynamicItemData GetMvItemDataDisplayValue(XmlElement dynInfo, string itemName, DtmMethodArgument arg)
        {
            DiagnosisItemDataDiagParameter diagItem = new DiagnosisItemDataDiagParameter();

            // Unlike the measurement-page variant, this assumes the "Sel" variable exists, so it
            // is called only for the DisplayedValueN items.
            int curSelected = arg.Variables.GetVariable(itemName + "Sel").ValueInt;
            string statisValue = "Loopstatus";

            // This selection-to-state mapping also appears in GetMvItemDataSensorValue and
            // GetDisplayValueStatusText, and all three must change together.
            if ((int)DisplayValueSelection.PV == curSelected)
            {
                statisValue = "HartPvState";
            }
            if ((int)DisplayValueSelection.SV == curSelected)
            {
                statisValue = "HartSvState";
            }
            if ((int)DisplayValueSelection.TV == curSelected)
            {
                statisValue = "HartTvState";
            }
            if ((int)DisplayValueSelection.QV == curSelected)
            {
                statisValue = "HartQvState";
            }

            // Without the chosen state DynVal the item keeps its default text.
            XmlElement deviceState = dynInfo.SelectSingleNode("DynVal[@name=\"" + statisValue + "\"]") as XmlElement;

            if (deviceState != null)
            {
                int deviceStateInt = DtmMethodsBase.IntParse(deviceState.GetAttribute("valueStr"));
                // An invalid or disabled state shows "---" rather than an OK text.
                if ((deviceState.GetAttribute("status") != "3") || (deviceState.GetAttribute("enabled") == "0"))
                    diagItem.Text = "---";
                else
                    if (deviceStateInt == 0)
                        diagItem.Text = arg.Dictionary.Text("5");
                    else
                    {
                        diagItem.Text = arg.Dictionary.Text("149") + ": " + DiagnoseText(arg, deviceStateInt);
                    }
            }

            return diagItem;
        }


        /// <summary>
        /// Reads one parameter item from the dynamic XML. The eight HartDeviceState items share the
        /// SensorState DynVal and each shows one bit of it. Any other name shows the formatted
        /// value of its own DynVal, and a name with no DynVal leaves the text unset.
        /// </summary>
        public DynamicItemData GetMvItemDataParameter(XmlElement dynInfo, string itemName, DtmMethodArgument arg)
        {
            DiagnosisItemDataDiagParameter diagItem = new DiagnosisItemDataDiagParameter();
            XmlElement param;

            switch (itemName)
            {
                case "HartDeviceState_0":
                case "HartDeviceState_1":
                case "HartDeviceState_2":
                case "HartDeviceState_3":
                case "HartDeviceState_4":
                case "HartDeviceState_5":
                case "HartDeviceState_6":
                case "HartDeviceState_7":
                    param = dynInfo.SelectSingleNode("DynVal[@name=\"SensorState\"]") as XmlElement;
                    if (param != null)
                    {
                        // A formatted value of "---" or an empty one means SensorState has no
                        // value, so no bit is computed.
                        if (param.GetAttribute("valueStrFm") == "---" || param.GetAttribute("valueStrFm") == "")
                        {
                            diagItem.Text = "---";
                        }
                        else
                        {
                            // The bits are taken from the formatted text here, whereas
                            // GetHartDeviceStateValue uses the ValueInt of the SensorState
                            // variable.
                            int state = DtmMethodsBase.IntParse(param.GetAttribute("valueStrFm"));
                            // The bit index is the single character at offset 16 of the item name,
                            // so "HartDeviceState_5" gives bit 5; the prefix "HartDeviceState_"
                            // must stay exactly 16 characters long and the suffix a single digit 0
                            // to 7.
                            int curBitNo = DtmMethodsBase.IntParse(itemName.Substring(16, 1));
                            // Example: bit 3 gives mask 8, and a state of 10 (binary 1010) shows
                            // "1" for bit 3 and "0" for bit 2.
                            int mask = 1 << curBitNo;
                            diagItem.Text = (state & mask) == 0 ? "0" : "1";
                        }
                    }
                    break;
                default:
                    param = dynInfo.SelectSingleNode("DynVal[@name=\"" + itemName + "\"]") as XmlElement;
                    if (param != null)
                    {
                        diagItem.Text = param.GetAttribute("valueStrFm");
                        if (param.GetAttribute("unitStr") != "")
                            diagItem.Text = param.GetAttribute("valueStrFm") + " " + param.GetAttribute("unitStr");
                    }

                    break;
            }

            return diagItem;
        }

        /// <summary>
        /// Builds the statistics table with rows in the order PV, SV, TV, QV, from CommStatistics1
        /// to CommStatistics4. itemName and arg are not read.
        /// </summary>
        public DynamicItemData GetMvItemInputStatistics(XmlElement dynInfo, string itemName, DtmMethodArgument arg)
        {
            DiagnosisItemDataDiagTable diagTable = new DiagnosisItemDataDiagTable();
            // Index 0 is empty so that loop[i] lines up with CommStatistics1 to CommStatistics4 as
            // PV, SV, TV and QV.
            string[] loop = { "", "PV", "SV", "TV", "QV" };
            for(int i = 1; i <= 4; i++)
            {
                // The DynVal name is built from the loop counter, so row i always comes from
                // CommStatistics{i}.
                XmlElement param = dynInfo.SelectSingleNode(string.Format("DynVal[@name=\"CommStatistics{0}\"]", i)) as XmlElement;
                if (param != null)
                {
                    // Statistics arrive as a slash-separated string; fields 0 and 2 fill the two
                    // columns and field 1 is not shown. Example: "120/3/5" gives 120 and 5.
                    string[] values = param.GetAttribute("valueStr").Split(new char[] { '/' });
                    // Fewer than three fields, or a missing entry, still adds a row of "---" so
                    // that the table always has four rows, PV to QV.
                    if (values.Length >= 3)
                        diagTable.AddRow(new string[] { loop[i], values[0], values[2] });
                    else
                        diagTable.AddRow(new string[] { loop[i], "---", "---" });
                }
                else
                {
                    diagTable.AddRow(new string[] { loop[i], "---", "---" });
                }
            }
                return diagTable;
        }

        #endregion "Diagnose page methodes"

        #region "Measurement page methodes for navigation label "---------------------------------------------

        /// <summary>
        /// Each of the four navigation-label functions passes a fixed item name, DisplayedValue1 to
        /// DisplayedValue4. GetDisplayValueStatusText appends "Sel" to that name to find the
        /// selection.
        /// </summary>
        [DtmFunction("Status Eingang 1")]
        [UsedVariables("")]
        [UsedFunctions("GetDisplayValueStatusText")]
        public string GetDisplayValue1StatusText(DtmMethodArgument arg)
        {
            return GetDisplayValueStatusText(arg, "DisplayedValue1");
        }

        [DtmFunction("Status Eingang 2")]
        [UsedVariables("")]
        [UsedFunctions("GetDisplayValueStatusText")]
        public string GetDisplayValue2StatusText(DtmMethodArgument arg)
        {
            return GetDisplayValueStatusText(arg, "DisplayedValue2");
        }

        [DtmFunction("Status Eingang 3")]
        [UsedVariables("")]
        [UsedFunctions("GetDisplayValueStatusText")]
        public string GetDisplayValue3StatusText(DtmMethodArgument arg)
        {
            return GetDisplayValueStatusText(arg, "DisplayedValue3");
        }

        [DtmFunction("Status Eingang 4")]
        [UsedVariables("")]
        [UsedFunctions("GetDisplayValueStatusText")]
        public string GetDisplayValue4StatusText(DtmMethodArgument arg)
        {
            return GetDisplayValueStatusText(arg, "DisplayedValue4");
        }

        #endregion "Measurement page methodes for navigation label"
        #region "Diagnose page value computation"

        /// <summary>
        /// Each GetDisHartDeviceStateValue_N returns bit N of SensorState as "0", "1" or "---". The
        /// eight wrappers give every bit its own function that takes only the argument.
        /// </summary>
        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_0(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 0);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_1(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 1);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_2(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 2);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_3(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 3);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_4(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 4);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_5(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 5);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_6(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 6);
        }

        [DtmFunction("BitEnum-Liste 'HART Device Status' den jeweiligen Einträgen zuordnen")]
        [UsedVariables("")]
        [UsedFunctions("GetHartDeviceStateValue")]
        public string GetDisHartDeviceStateValue_7(DtmMethodArgument arg)
        {
            return GetHartDeviceStateValue(arg, 7);
        }

        /// <summary>
        /// Reads bit bitNo of the SensorState variable; the wrappers pass 0 to 7. Example: a
        /// SensorState of 6 (binary 110) gives "1" for bits 1 and 2 and "0" for bit 0. A missing
        /// variable, a status other than allDataLoaded, or an empty value gives "---".
        /// </summary>
        [DtmFunction("Bit x aus Parameter 'HART Device Status' auslesen")]
        [UsedVariables("SensorState")]
        public string GetHartDeviceStateValue(DtmMethodArgument arg, int bitNo)
        {
            string ret = "---";

            InstanceVariable sensorStatVar = arg.Variables.GetVariable("SensorState");
            if (sensorStatVar != null)
            {
                // An empty value is treated like an invalid one, so ValueInt is only read when
                // there is a value.
                if (sensorStatVar.Status != InstanceDataStatusTypes.allDataLoaded || sensorStatVar.ValueStr == "")
                {
                    ret = "---";
                }
                else
                {
                    int state = sensorStatVar.ValueInt;
                    int mask = 1 << bitNo;
                    ret = (state & mask) == 0 ? "0" : "1";
                }
            }
            return ret;
        }

        /// <summary>
        /// Each of these four functions formats one CommStatistics variable. 1 stands for PV, 2 for
        /// SV, 3 for TV and 4 for QV, the same mapping the diagnosis table uses.
        /// </summary>
        [DtmFunction("Anzeigewert Kommunikationsstatistik")]
        [UsedVariables("CommStatistics1")]
        [UsedFunctions("GetXXCommStatistics")]
        public string GetPvCommStatistics(DtmMethodArgument arg)
        {
            return GetXXCommStatistics(arg, "CommStatistics1");
        }

        [DtmFunction("Anzeigewert Kommunikationsstatistik")]
        [UsedVariables("CommStatistics2")]
        [UsedFunctions("GetXXCommStatistics")]
        public string GetSvCommStatistics(DtmMethodArgument arg)
        {
            return GetXXCommStatistics(arg, "CommStatistics2");
        }

        [DtmFunction("Anzeigewert Kommunikationsstatistik")]
        [UsedVariables("CommStatistics3")]
        [UsedFunctions("GetXXCommStatistics")]
        public string GetTvCommStatistics(DtmMethodArgument arg)
        {
            return GetXXCommStatistics(arg, "CommStatistics3");
        }

        [DtmFunction("Anzeigewert Kommunikationsstatistik")]
        [UsedVariables("CommStatistics4")]
        [UsedFunctions("GetXXCommStatistics")]
        public string GetQvCommStatistics(DtmMethodArgument arg)
        {
            return GetXXCommStatistics(arg, "CommStatistics4");
        }

        /// <summary>
        /// Formats a slash-separated statistics value as two labelled numbers. Example: "120/3/5"
        /// gives the text for id 3516, ": 120 / ", the text for id 6451, then ": 5". As in the
        /// table, the middle field is dropped.
        /// </summary>
        private string GetXXCommStatistics(DtmMethodArgument arg, string name)
        {
            string ret = "---";

            InstanceVariable sensorStatVar = arg.Variables.GetVariable(name);
            // Assumes the variable exists; a missing name throws here.
            if (sensorStatVar.Status == InstanceDataStatusTypes.allDataLoaded)
            {
                string[] values = sensorStatVar.ValueStr.Split(new char[] { '/' });
                // Only exactly three fields are formatted; any other count leaves "---".
                if (values.Length == 3)
                {
                    ret = string.Format("{0}: {1} / {2}: {3}", arg.Dictionary.Text("3516"), values[0], arg.Dictionary.Text("6451"), values[2]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the short status code. Loopstatus must be valid, and then CalculateDeviceState
        /// merges in the valid HART variable states. A result of 0 gives the fixed string "OK"; any
        /// other result gives its class letter followed by the number padded to three digits.
        /// </summary>
        [DtmFunction("Gerätestatus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetDeviceStatusText(DtmMethodArgument arg)
        {
            // Loopstatus is read without a null check, so the variable must exist.
            InstanceVariable devStateOnlineVar = arg.Variables.GetVariable("Loopstatus");
            // An invalid loop status gives "---" before any HART states are merged in.
            if (devStateOnlineVar.Status != InstanceDataStatusTypes.allDataLoaded)
            {
                return "---";
            }
            int devState = CalculateDeviceState(arg);
            string devStateSt = "";
            if (devState == 0)
            {
                devStateSt = "OK";
            }
            else
            {
                string devStateClass = GetDeviceStateClass(devState);
                if (devStateClass == "")
                {
                    // Only reached when the class is empty, which GetDeviceStateClass gives for
                    // zero alone, and zero is handled above.
                    devStateSt = string.Format("E{0}",devState);
                }
                else
                {
                    // Example: state 13 is class S and is shown as "S013"; state 8 is shown as
                    // "F008".
                    devStateSt = devStateClass + devState.ToString("000");
                }
            }
            return devStateSt;
        }



        /// <summary>
        /// Shared by the four navigation-label functions. It chooses the state variable from the
        /// item's Sel value in the same way as the XML delegates, but reads instance variables
        /// instead. A missing state variable gives "---".
        /// </summary>
        private string GetDisplayValueStatusText(DtmMethodArgument arg, string itemName)
        {
            string ret = "---";

            // DisplayedValueNSel must exist here, whereas the measurement delegate tolerates a
            // missing selection variable.
            int curSelected = arg.Variables.GetVariable(itemName + "Sel").ValueInt;
            string statisItem = "Loopstatus";

            if ((int)DisplayValueSelection.PV == curSelected)
            {
                statisItem = "HartPvState";
            }
            if ((int)DisplayValueSelection.SV == curSelected)
            {
                statisItem = "HartSvState";
            }
            if ((int)DisplayValueSelection.TV == curSelected)
            {
                statisItem = "HartTvState";
            }
            if ((int)DisplayValueSelection.QV == curSelected)
            {
                statisItem = "HartQvState";
            }

            InstanceVariable statusValueVar = arg.Variables.GetVariable(statisItem);

            if (statusValueVar != null)
            {
                // ValueInt is read before the status is checked, but any status other than
                // allDataLoaded still gives "---", whatever the number is.
                int deviceStateNo = statusValueVar.ValueInt;
                if (statusValueVar.Status != InstanceDataStatusTypes.allDataLoaded)
                    ret = "---";
                else
                    if (deviceStateNo == 0)
                        ret = arg.Dictionary.Text("5");
                    else
                    {
                        ret = arg.Dictionary.Text("149") + ": " + DiagnoseText(arg, deviceStateNo);
                    }
            }

            return ret;
        }

        /// <summary>
        /// Tells whether hartValue is chosen for a displayed value that the current view actually
        /// shows; current-mode devices always give false. Example: with view Values3 (10004) and
        /// DisplayedValue3Sel = 13, asking for TV gives true. The same selection on value 4 would
        /// not count, because that view does not show value 4.
        /// </summary>
        [DtmFunction("Als Anzeigewert genutzte HART Variable")]
        [UsedVariables("DisplayedValue1Sel,DisplayedValue2Sel,DisplayedValue3Sel,DisplayedValue4Sel")]
        public bool IsHartVariableUsed(DtmMethodArgument arg, DisplayValueSelection hartValue)
        {
            if (IsDeviceWithHartCommunication(arg))
            {
                // The graph view never offers a HART variable as value 1, so with that view
                // selected no HART variable counts as in use.
                if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt != (int)DisplayViewSelection.ValueUnitTagGraph)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        // Value 1 is shown by every view checked here; from value 2 on, view id
                        // Values2 (10003) - 2 + i is the first view that shows value i; with Values3
                        // (10004) selected, values 1 to 3 are checked and value 4 is ignored.
                        if (i == 1 || arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= (int)DisplayViewSelection.Values2 - 2 + i)
                        {
                            // The method returns on the first match, so later selections are not
                            // read.
                            if (arg.Variables.GetVariable("DisplayedValue" + i.ToString() + "Sel").ValueInt == (int)hartValue) return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a state number to a diagnosis text through a dictionary id. Each listed case
        /// returns directly, and state 0 gives an empty string. The switch has no default, so only
        /// unlisted numbers reach the generic text at the end.
        /// </summary>
        private string DiagnoseText(DtmMethodArgument arg, int state)
        {
            switch (state)
            {
                case 0:
                    return "";
                case 3:
                    return arg.Dictionary.Text("mira_sId_140305_113534");
                case 8:
                    return arg.Dictionary.Text("28799");
                case 13:
                    return arg.Dictionary.Text("28813");
                case 14:
                    return arg.Dictionary.Text("mira_sId_120131_090024");
                case 15:
                    return arg.Dictionary.Text("mira_sId_140305_113745");
                case 21:
                    return arg.Dictionary.Text("28021");
                case 22:
                    return arg.Dictionary.Text("28022");
                case 30:
                    return arg.Dictionary.Text("28830");
                case 34:
                    return arg.Dictionary.Text("28034");
                case 35:
                    return arg.Dictionary.Text("mira_sId_140305_113850");
                case 36:
                    return arg.Dictionary.Text("28036");
                case 37:
                    return arg.Dictionary.Text("mira_sId_140305_114649");
                case 40:
                    return arg.Dictionary.Text("mira_sId_140305_114724");
                case 53:
                    return arg.Dictionary.Text("28853");
            }
            // Any state number not listed gets a generic text, so new device states still show
            // something.
            return arg.Dictionary.Text("tomas_sId_135");
        }

        /// <summary>
        /// Merges Loopstatus with the four HART variable states into one number. A valid HART state
        /// replaces the result while the result is still 0, or when it is non-zero and smaller.
        /// Example: Loopstatus 0, HartPvState 22, HartSvState 8 gives 22 and then 8. A later valid
        /// 0 leaves 8, because 0 never replaces a non-zero result.
        /// </summary>
        public int CalculateDeviceState(DtmMethodArgument arg)
        {
            // Loopstatus is taken without a status check; GetDeviceStatusText checks it before
            // calling this method.
            int ret = arg.Variables.GetVariable("Loopstatus").ValueInt;
            // Only the set of names matters here, not their order, because the smallest non-zero
            // value is kept whatever the order.
            string[] hartValues = { "HartPvState", "HartSvState", "HartQvState", "HartTvState" };
            foreach (string v in hartValues)
            {
                InstanceVariable curVar = arg.Variables.GetVariable(v);
                // HART states whose status is not allDataLoaded are skipped. Each of the four
                // variables must exist, because none is checked for null.
                if (curVar.Status == InstanceDataStatusTypes.allDataLoaded)
                    if ((ret > curVar.ValueInt && curVar.ValueInt > 0) || ret == 0)
                        ret = curVar.ValueInt;
            }
            return ret;
        }

        /// <summary>
        /// Examples: 21 gives "S", 8 gives "F" and 0 gives "". Adding a number to the S list also
        /// changes its icon and its status code letter.
        /// </summary>
        [DtmFunction("Zuordnung Gerätestatus-Nummer zu Klasse F,S,...")]
        [UsedVariables("")]
        public string GetDeviceStateClass(int state)
        {
            string ret = "F";

            // These state numbers are class S; every other non-zero state is class F and zero has
            // no class.
            int[] sStates = { 13, 21, 22, 30, 53 };

            if (state == 0)
            {
                ret = "";
            }
            else
                foreach (int st in sStates)
                    if (st == state)
                    {
                        ret = "S";
                        break;
                    }

            return ret;
        }

        /// <summary>
        /// Turns a state number given as text into an icon: class S gives temporarilyInvalid and
        /// class F gives error. The catch also covers text that int.Parse rejects and a null
        /// string, and both of those give the ok icon.
        /// </summary>
        [DtmFunction("Zuordnung Gerätestatus-Nummer zu Namur-Status-Icon")]
        [UsedVariables("")]
        public override StatusIconId GetNamurStatusIconIndex(DtmMethodArgument arg, string statusNumber)
        {
            try
            {
                int state = int.Parse(statusNumber);
                switch (GetDeviceStateClass(state))
                {
                    case "S":
                        return StatusIconId.temporarilyInvalid;
                    case "F":
                        return StatusIconId.error;
                }
                // Reached only for state zero, the one state with an empty class.
                return StatusIconId.ok;
            }
            catch
            {
                return StatusIconId.ok;
            }
        }

        #endregion "Diagnostic menu parserFunctions"

        #region "DTM display functions      ----------------------------------------------------"

        /// <summary>
        /// These display switches return fixed values. The sub device type id is not read, so every
        /// variant gets service recording and trend.
        /// </summary>
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            return true;
        }

        [DtmFunction("Trend / Messwertspeicher wird als P3-Trend angezeigt")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ShowAsP3Trend()
        {
            /* im Messwertspeicher gibt es keine eigene Zeile, da nur als
             * P3 Trend dargestellt wird*/
            return true;
        }

        [DtmFunction("FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool MainOperationVisible(DtmMethodArgument arg)
        {
            return true;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return true;
        }

        #endregion "DTM display functions"


        #region "DTM parser functions       ----------------------------------------------------"

        /*
         * General
         */

        // check ob gerät mit HART Kommunikation
        [DtmFunction("Gerät mit HART Kommunikation")]
        [UsedVariables("HartCommunication")]
        [UsedFunctions("")]        
        public bool IsDeviceWithHartCommunication(DtmMethodArgument arg)
        {
            // HartCommunication is read without a null check. Only the exact value 820 counts as
            // HART, and this test controls most lists, item sets and visibility checks in the
            // class.
            return arg.Variables.GetVariable("HartCommunication").ValueInt == (int)HartCommunicationConfig.HART;
        }

        [DtmFunction("Gerät ohne HART Kommunikation")]
        [UsedVariables("HartCommunication")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public bool IsDeviceWithoutHartCommunication(DtmMethodArgument arg)
        {
            // This is the exact negation, so every value other than 820 counts as a device without
            // HART.
            return IsDeviceWithHartCommunication(arg) == false;
        }


        #region "Hart communication settings"

        [DtmFunction("Master Mode HART Kommunikation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList HartMasterModeList(DtmMethodArgument arg)
        {
            // The item values match HartMasterModeSelection, with Primary (1) listed first and
            // Secondary (0) second.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("Tomas_sId_130925_162244")));
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("Tomas_sId_130925_162334")));      
            return list;
        }

        [DtmFunction("Addressbereich HART Kommunikation")]
        [UsedVariables("")]        
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList HartAddressList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Offers addresses 0 to 63 inclusive.
            for (int adr = 0; adr <= 63; adr++)
            {
                list.Items.Add(new SelctionListItem(adr, adr.ToString()));
            }
            return list;
        }


        [DtmFunction("Gerät unterstützt HART7 Adressbereich")]
        [UsedVariables("")]
        public bool Hart7AddressRangeSupport(DtmMethodArgument arg)
        {
            // Reports support for the HART7 address range for every device, without reading any
            // variable.
            return true;
        }

        [DtmFunction("PostEdit für HartScanAddrEnd")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public void ChangeHartScanAddrEnd(DtmMethodArgument arg)
        {
            // Keeps start at or below end by pulling start down to the edited end; the start edit
            // below does the opposite.
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                // Example: editing the end to 5 while the start is 10 sets the start to 5. The
                // start is flagged as changed so the adjusted value is kept together with the
                // edit.
                arg.Variables.GetVariable("HartScanAddrStart").ValueInt = arg.Variables.GetVariable("HartScanAddrEnd").ValueInt;
                arg.Variables.GetVariable("HartScanAddrStart").SetOfflineChanged();
            }
        }

        [DtmFunction("PostEdit für HartScanAddrStart")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]        
        public void ChangeHartScanAddrStart(DtmMethodArgument arg)
        {
            // Example: editing the start to 20 while the end is 15 raises the end to 20. Equal
            // values are left alone.
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrEnd").ValueInt = arg.Variables.GetVariable("HartScanAddrStart").ValueInt;
                arg.Variables.GetVariable("HartScanAddrEnd").SetOfflineChanged();
            }
        }

        #endregion "Hart communication settings"

        /*
        * Scaling
        */

        [DtmFunction("Addressbereich HART Kommunikation")]
        [UsedVariables("")]
        [DDExportableList]        
        public SelectionList ScalingPreselectionList(DtmMethodArgument arg)
        {
            // Every value offered here has a case in ScalingUnitList, which falls back to the
            // single unit 0 for values it does not know. The list order, not the values, sets the
            // display order.
            SelectionList list = new SelectionList();
            list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("78")));
            list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("10144")));
            list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("2611")));
            list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("57")));
            list.Items.Add(new SelctionListItem(11, arg.Dictionary.Text("mira_sId_53")));
            list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("2610")));
            list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("19")));
            list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("2914")));
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("mira_sId_130128_134710")));
            return list;
        }

        [DtmFunction("")]
        [UsedVariables("ScalingPreselection")]
        [UsedFunctions("CheckSiLimited")]
        public SelectionList ScalingUnitList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            int[] unitNumbers = new int[1];
            // Each case gives the HART unit numbers of one preselection group, in display order.
            // Only group 0 includes the user-defined unit 245.
            switch (arg.Variables.GetVariable("ScalingPreselection").ValueInt)
            {
                case 0:
                    unitNumbers = new int[] { 39, 57, 251, 240, 241, 242, 38, 153, 156, UserDefinedUnitNo };
                    break;
                case 3:
                    unitNumbers = new int[] { 61, 62, 63, 60, 64, 65, 125 };
                    break;
                case 5:
                    unitNumbers = new int[] { 41, 236, 43, 113, 40, 112, 46, 42, 111, 124, 110 };
                    break;
                case 2:
                    unitNumbers = new int[] { 49, 48, 45, 47, 44 };
                    break;
                case 1:
                    unitNumbers = new int[] { 8, 7, 11, 12, 237, 6, 4, 5, 1, 3, 2, 13 };
                    break;
                case 4:
                    unitNumbers = new int[] { 24, 17, 138, 25, 28, 131, 19, 29, 22, 16, 136, 235, 23, 26, 15, 130, 27, 132, 133, 134, 135, 137, 18, 30, 31 };
                    break;
                case 6:
                    unitNumbers = new int[] { 32, 33, 35 };
                    break;
                case 11:
                    unitNumbers = new int[] { 70, 71, 72, 73, 74, 75, 76, 80, 81, 82, 84, 85, 86, 87, 88, 77, 78, 79 };
                    break;
                case 10:
                    unitNumbers = new int[] { 92, 96, 91, 95, 97, 94, 93, 98, 99, 101, 103, 102, 105, 106, 104, 90 };
                    break;
                default:
                    // An unknown preselection gives a single unit number 0 so the list is never
                    // empty.
                    unitNumbers = new int[1];
                    break;
            }

            // The list is reduced by the SI check before display, so its first item can differ
            // from the first number above.
            unitNumbers = CheckSiLimited(unitNumbers, arg);            

            // GetUnitList reads UserDefinedUnit without a null check, so that variable must exist
            // even for groups that do not offer the user-defined unit.
            UnitList uList = GetUnitList(arg);
            for (int i = 0; i < unitNumbers.Length; i++)
            {
                // The user-defined unit has no entry in the HART table, so it takes a fixed label;
                // its text comes from UserDefinedUnit through GetUnitList.
                if (unitNumbers[i] == UserDefinedUnitNo)
                {
                    list.Items.Add(new SelctionListItem(unitNumbers[i].ToString(), arg.Dictionary.Text("6359")));
                }
                else
                {
                    list.Items.Add(new SelctionListItem(unitNumbers[i].ToString(), uList.Unit(unitNumbers[i])));
                }
            }

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("ScalingPreselection")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // Both checks read ScalingUnitSel even though ScalingPreselection is declared as the
            // used variable.
            return arg.Variables.GetVariable("ScalingUnitSel").ValueInt == UserDefinedUnitNo;
        }

        [DtmFunction("")]
        [UsedVariables("ScalingPreselection")]
        [UsedFunctions("")]
        public bool NoUserDefinedUnitSelected(DtmMethodArgument arg)
        {
            // This is the exact negation of UserDefinedUnitSelected.
            return (arg.Variables.GetVariable("ScalingUnitSel").ValueInt == UserDefinedUnitNo) == false;
        }

        [DtmFunction("")]
        [UsedVariables("ScalingPreselection,ScalingUnitSel")]
        [UsedFunctions("UserDefinedUnitSelected,ScalingUnitList")]
        public void PostEditScalingPreselection(DtmMethodArgument arg)
        {
            SelectionList list = ScalingUnitList(arg);
            // After a new preselection the unit jumps to the first entry of the new list; this
            // depends on ScalingUnitList never returning an empty list.
            int unitSelVal = list.Items[0].NumValue;

            // The unit is written and flagged only when it differs, so an unchanged unit is not
            // marked as edited. Example: a new preselection of 2 sets the unit to 49, the first
            // entry of that group, unless the SI check removes it.
            if ((arg.Variables.GetVariable("ScalingUnitSel").ValueInt == unitSelVal) == false)
            {
                arg.Variables.GetVariable("ScalingUnitSel").ValueInt = unitSelVal;
                arg.Variables.GetVariable("ScalingUnitSel").SetOfflineChanged();
            }
        }

        #region "Display value selector"

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public string DisplayedValue1LabelId(DtmMethodArgument arg)
        {
            // Returns a dictionary id, not the text itself. HART devices get the same id that
            // labels the DisplayedValue1 items in the value lists.
            if (IsDeviceWithHartCommunication(arg))
                return "mira_sId_120206_081830";
            else
                return "6082";
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public string DisplayedFormatValue1LabelId(DtmMethodArgument arg)
        {
            // Makes the same HART or current-mode choice as DisplayedValue1LabelId, but for the
            // format label.
            if (IsDeviceWithHartCommunication(arg))
                return "Mira_sId_150331_152703";
            else
                return "4616";       
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion")]
        public SelectionList DisplayLanguage(DtmMethodArgument arg)
        {
            // The item values are language codes given as strings, and the list order sets the
            // display order. On newer firmware Russian and Korean appear between Dutch and
            // Portuguese.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));      // English
            list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));      // German
            list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));      // French
            list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));      // Italian
            list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("mira_sId_120206_080650")));    // Spanish
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));       // Chinese
            list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));      // Japanese
            list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));      // Dutch

            // This uses the same firmware parsing and the same 1010000 limit as CheckSiUnit, so
            // both features switch on together.
            DeviceVersionInfo fwVersion = new DeviceVersionInfo(arg.Variables.
                   GetVariable("FirmwareVersion").ValueStr, true);

            // Russian and Korean are offered only from composite firmware version 1010000 upward,
            // the same limit as SI support.
            if (!(fwVersion.Composite < 1010000))
            {
                list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));  // Russian
                list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));  // Korean
            }

            list.Items.Add(new SelctionListItem("48", arg.Dictionary.Text("mira_sId_130417_115348")));  // Portuguese
            list.Items.Add(new SelctionListItem("42", arg.Dictionary.Text("mira_sId_130417_115356")));  // Czech
            list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("mira_sId_130417_115252")));  // Polish

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,FbSensorType,FbType")]
        public SelectionList DisplayValueList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // Sensor and scaled values are always offered, and PV to QV only in HART mode. The
            // item values are the DisplayValueSelection numbers that PostEditDisplayedValueXSel
            // translates.
            list.Items.Add(new SelctionListItem((int)DisplayValueSelection.SensorValue, arg.Dictionary.Text("18")));
            list.Items.Add(new SelctionListItem((int)DisplayValueSelection.Scaled, arg.Dictionary.Text("10")));
            if (IsDeviceWithHartCommunication(arg))
            {
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.PV, arg.Dictionary.Text("6112")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.SV, arg.Dictionary.Text("6113")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.TV, arg.Dictionary.Text("6114")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.QV, arg.Dictionary.Text("6115")));
            }

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,FbSensorType,FbType")]
        public SelectionList DisplayValue1List(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // This differs from DisplayValueList only by the extra view check below.
            list.Items.Add(new SelctionListItem((int)DisplayValueSelection.SensorValue, arg.Dictionary.Text("18")));
            list.Items.Add(new SelctionListItem((int)DisplayValueSelection.Scaled, arg.Dictionary.Text("10")));
            // Same rule as IsHartVariableUsed: the graph view offers only the sensor and scaled
            // values for value 1.
            if (IsDeviceWithHartCommunication(arg) && (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt != (int)DisplayViewSelection.ValueUnitTagGraph))
            {
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.PV, arg.Dictionary.Text("6112")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.SV, arg.Dictionary.Text("6113")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.TV, arg.Dictionary.Text("6114")));
                list.Items.Add(new SelctionListItem((int)DisplayValueSelection.QV, arg.Dictionary.Text("6115")));
            }

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("PlicscomPageIdSel,DisplayedValue1Sel")]
        [UsedFunctions("")]
        public void PostEditPlicscomPageIdSel(DtmMethodArgument arg)
        {
            // 10002 is DisplayViewSelection.ValueUnitTagGraph, and 11 to 14 are PV to QV; this
            // view does not offer HART variables as value 1, so such a choice is reset to the
            // sensor value.
            if (arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt == 10002)
            {
                // Only DisplayedValue1Sel needs fixing, because values 2 to 4 are not visible in
                // the graph view (10002 is below Values2).
                int curValue = arg.Variables.GetVariable("DisplayedValue1Sel").ValueInt;
                if ((curValue >= 11 && curValue <= 14) )
                {
                    arg.Variables.GetVariable("DisplayedValue1Sel").ValueInt = (int)DisplayValueSelection.SensorValue;
                    arg.Variables.GetVariable("DisplayedValue1Sel").SetOfflineChanged();
                    // Called by hand so that SourceNo1 and SourceType1 follow the forced change.
                    PostEditDisplayedValue1Sel(arg);
                }
            }
        }

        [DtmFunction("")]
        [UsedVariables("DisplayedValue1Sel,SourceNo1,SourceType1")]
        [UsedFunctions("PostEditDisplayedValueXSel")]
        public void PostEditDisplayedValue1Sel(DtmMethodArgument arg)
        {
            // The slot number is passed as a string and joined into variable names such as
            // DisplayedValue1Sel, SourceNo1 and SourceType1.
            PostEditDisplayedValueXSel(arg, "1");
        }

        [DtmFunction("")]
        [UsedVariables("DisplayedValue2Sel,SourceNo2,SourceType2")]
        [UsedFunctions("PostEditDisplayedValueXSel")]
        public void PostEditDisplayedValue2Sel(DtmMethodArgument arg)
        {
            PostEditDisplayedValueXSel(arg, "2");
        }

        [DtmFunction("")]
        [UsedVariables("DisplayedValue3Sel,SourceNo3,SourceType3")]
        [UsedFunctions("PostEditDisplayedValueXSel")]
        public void PostEditDisplayedValue3Sel(DtmMethodArgument arg)
        {
            PostEditDisplayedValueXSel(arg, "3");
        }

        [DtmFunction("")]
        [UsedVariables("DisplayedValue4Sel,SourceNo4,SourceType4")]
        [UsedFunctions("PostEditDisplayedValueXSel")]
        public void PostEditDisplayedValue4Sel(DtmMethodArgument arg)
        {
            PostEditDisplayedValueXSel(arg, "4");
        }

        /// <summary>
        /// Translates a display selection into the source loop and type written to SourceNoN and
        /// SourceTypeN. Example: id "3" with DisplayedValue3Sel = 13 (TV) gives loop 3 and type 1.
        /// SensorValue or Scaled gives loop 1 and type 2.
        /// </summary>
        public void PostEditDisplayedValueXSel(DtmMethodArgument arg, string id)
        {
            // The selection variable must exist, because it is read without a null check.
            int curValue = arg.Variables.GetVariable("DisplayedValue" + id + "Sel").ValueInt;
            // Loop = 0
            int loopNo = 0;
            // SensorValue(AI)=2; PV/SV/TV/QV=1
            int typeNo = 0;

            // An unlisted selection leaves loop 0 and type 0.
            switch (curValue)
            {
                // SensorValue and Scaled map to the same loop and type, so SourceNo and SourceType
                // alone cannot tell the two apart.
                case (int)DisplayValueSelection.SensorValue:
                    typeNo = 2;
                    loopNo = 1;
                    break;
                case (int)DisplayValueSelection.Scaled:
                    typeNo = 2;
                    loopNo = 1;
                    break;
                case (int)DisplayValueSelection.PV:
                    typeNo = 1;
                    loopNo = 1;
                    break;
                case (int)DisplayValueSelection.SV:
                    typeNo = 1;
                    loopNo = 2;
                    break;
                case (int)DisplayValueSelection.TV:
                    typeNo = 1;
                    loopNo = 3;
                    break;
                case (int)DisplayValueSelection.QV:
                    typeNo = 1;
                    loopNo = 4;
                    break;
            }

            InstanceVariable sourceVar = arg.Variables.GetVariable("SourceNo" + id);
            // Both target variables are optional; if SourceNo is missing, SourceType is left
            // unchanged as well.
            if (sourceVar == null) return;
            // Each target variable is flagged separately, so SourceNo stays flagged even if
            // SourceType is missing.
            sourceVar.ValueInt = loopNo;
            sourceVar.SetOfflineChanged();
            sourceVar = arg.Variables.GetVariable("SourceType" + id);
            if (sourceVar == null) return;
            sourceVar.ValueInt = typeNo;
            sourceVar.SetOfflineChanged();
        }


        [DtmFunction("")]
        [UsedVariables("DisplayedValue1Sel")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public SelectionList DisplayView(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();

            // HART devices may choose any of the five views. Current-mode devices get only the
            // graph and single-value views, so display values 2 to 4 cannot become visible for
            // them.
            if (IsDeviceWithHartCommunication(arg))
            {
                int curValue = arg.Variables.GetVariable("DisplayedValue1Sel").ValueInt;
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.ValueUnitTagGraph, arg.Dictionary.Text("Tomas_sId_131121_095222")));
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.ValueUnitTag, arg.Dictionary.Text("Tomas_sId_131121_095300")));
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.Values2, arg.Dictionary.Text("Tomas_sId_131121_095316")));
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.Values3, arg.Dictionary.Text("Tomas_sId_131121_095331")));
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.Values4, arg.Dictionary.Text("Tomas_sId_131121_095345")));
            }
            else
            {
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.ValueUnitTagGraph, arg.Dictionary.Text("Tomas_sId_131121_095222")));
                list.Items.Add(new SelctionListItem((int)DisplayViewSelection.ValueUnitTag, arg.Dictionary.Text("Tomas_sId_131121_095300")));
            }           

            return list;
        }

        /// <summary>
        /// Current-mode devices never show value 2, whatever view id is stored.
        /// </summary>
        [DtmFunction("DisplayValueX ist auswählbar")]
        [UsedVariables("PlicscomPageIdSel")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            if (IsDeviceWithHartCommunication(arg))
            {
                // Visibility depends on the numeric order of the view ids: Values2 and above show
                // value 2, Values3 and above value 3, and Values4 value 4.
                return arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= (int)DisplayViewSelection.Values2;
            }
            else
            {
                return false;
            }
        }

        [DtmFunction("DisplayValueX ist auswählbar")]
        [UsedVariables("PlicscomPageIdSel")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public bool DisplayValue3Visible(DtmMethodArgument arg)
        {
            if (IsDeviceWithHartCommunication(arg))
            {
                // Value 3 needs Values3 (10004) or above; Values2 alone shows only values 1 and 2.
                return arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= (int)DisplayViewSelection.Values3;
            }
            else
            {
                return false;
            }
        }

        [DtmFunction("DisplayValueX ist auswählbar")]
        [UsedVariables("PlicscomPageIdSel")]
        [UsedFunctions("IsDeviceWithHartCommunication")]
        public bool DisplayValue4Visible(DtmMethodArgument arg)
        {
            if (IsDeviceWithHartCommunication(arg))
            {
                return arg.Variables.GetVariable("PlicscomPageIdSel").ValueInt >= (int)DisplayViewSelection.Values4;
            }
            else
            {
                return false;
            }
        }

        #endregion "Display value selector"



        /*
         *  Device settings
         */


        [DtmFunction("UnitList passend zum Gerätetyp")]
        [UsedVariables("UserDefinedUnit")]
        [UsedFunctions("")]
        public override UnitList GetUnitList(DtmMethodArgument arg)
        {
            // A new list is built on each call from the HART unit table. Unit 245 takes the
            // current UserDefinedUnit text, so an edited text shows on the next call.
            UnitList unitList = new UnitList(UnitList.Table.HART);
            unitList.SetUserDefinedUnit(UserDefinedUnitNo, arg.Variables.GetVariable("UserDefinedUnit").ValueStr);
            return unitList;
        }

        [DtmFunction("Wiederholversuche auf dem HART Bus")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList HartRetryList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // Offers retry counts 2 to 20 inclusive.
            for (int i = 2; i <= 20; i++)
            {
                list.Items.Add(new SelctionListItem(i, i.ToString()));
            }

            return list;
        }

        [DtmFunction("Hintergrundbeleuchtung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList BacklightList(DtmMethodArgument arg)
        {
            SelectionList list = new SelectionList();
            // 0 and 100 are the only backlight settings offered.
            list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("31164")));
            list.Items.Add(new SelctionListItem(100, arg.Dictionary.Text("31310")));

            return list;
        }

        [DtmFunction("")]
        [UsedVariables("SensorAddressSel2,SensorAddressSel3,SensorAddressSel4,SensorAddressSel")]
        [UsedFunctions("")]
        public void PostEditSensorAddressSel(DtmMethodArgument arg)
        {
            // All four address selections share one value; each copy is marked changed so that it
            // is written too.
            arg.Variables.GetVariable("SensorAddressSel2").ValueStr = arg.Variables.GetVariable("SensorAddressSel").ValueStr;
            arg.Variables.GetVariable("SensorAddressSel3").ValueStr = arg.Variables.GetVariable("SensorAddressSel").ValueStr;
            arg.Variables.GetVariable("SensorAddressSel4").ValueStr = arg.Variables.GetVariable("SensorAddressSel").ValueStr;

            arg.Variables.GetVariable("SensorAddressSel2").SetOfflineChanged();
            arg.Variables.GetVariable("SensorAddressSel3").SetOfflineChanged();
            arg.Variables.GetVariable("SensorAddressSel4").SetOfflineChanged();
        }

        [DtmFunction("")]
        [UsedVariables("HardwareVersion1,HardwareVersion2,HardwareVersion3,HardwareVersionAscii")]
        [UsedFunctions("")]
        public void PostReadHardwareVersion(DtmMethodArgument arg)
        {
            // Example: the parts "1", "2" and "0" give "1.2.0". All three part variables and the
            // target must exist.
            string hardwareVersion = arg.Variables.GetVariable("HardwareVersion1").ValueStr;
            hardwareVersion = hardwareVersion + "." + arg.Variables.GetVariable("HardwareVersion2").ValueStr;
            hardwareVersion = hardwareVersion + "." + arg.Variables.GetVariable("HardwareVersion3").ValueStr;

            arg.Variables.GetVariable("HardwareVersionAscii").ValueStr = hardwareVersion;
            // The combined text is marked valid by hand because it is derived here and not read
            // from the device.
            arg.Variables.GetVariable("HardwareVersionAscii").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostReadHartMasterMode(DtmMethodArgument arg)
        {
            // HartMasterModeSel and HartMasterMode must both exist. Example: a raw value of 0x03
            // gives 1 and a raw value of 0x01 gives 0.
            InstanceVariable target = arg.Variables.GetVariable("HartMasterModeSel");

            // Only bit 0x02 of the raw master mode is used: set gives 1 (Primary), clear gives 0
            // (Secondary), matching HartMasterModeSelection.
            int selValue = (arg.Variables.GetVariable("HartMasterMode").ValueInt & 0x02) == 0 ? 0 : 1;

            target.ValueInt = selValue;
            // Like HardwareVersionAscii, this value is marked valid here because it is derived and
            // not read directly.
            arg.Variables.GetVariable("HartMasterModeSel").Status = InstanceDataStatusTypes.allDataLoaded;
        }

        [DtmFunction("")]
        [UsedVariables("")]
        public SelectionList ResetSelection(DtmMethodArgument arg)
        {
            // Only parameter reset and basic reset are offered. HartReset has a question text in
            // ResetQuestionText but is not listed here.
            SelectionList reslist = new SelectionList();
            reslist.Items.Add(new SelctionListItem((int)ResetType.ParameterReSet, arg.Dictionary.Text("tomas_sId_239")));
            reslist.Items.Add(new SelctionListItem((int)ResetType.DeviceBasicRest, arg.Dictionary.Text("tomas_sId_238")));
            return reslist;
        }

        /// <summary>
        /// Returns the confirmation text for a reset described by the XML that ResetInformationXml
        /// builds. Example: id 4 gives the same text as id 2, and id 6 gives the dictionary text
        /// for id 180.
        /// </summary>
        public override string ResetQuestionText(string resetInfo, InstanceVariables devData,
            Runtime.Text.TextProvider dictionary, Runtime.DtmContext context)
        {            
            // LoadXml throws on text that is not well-formed XML.
            XmlDocument docResetInfo = new XmlDocument();
            docResetInfo.LoadXml(resetInfo);

            // The reset XML must carry a numeric "id" attribute; a missing or non-numeric one
            // throws. Reset types not listed give an empty question.
            int resetNr = int.Parse(docResetInfo.DocumentElement.GetAttribute("id"));
            string resetMessage = "";

            switch (resetNr)
            {
                case (int)ResetType.ParameterReSet:
                    resetMessage = dictionary.Text("3390"); //Warning: All parameter settings are reset to factory setting. Continue?
                    break;
                case (int)ResetType.HartReset:
                    resetMessage = dictionary.Text("180");
                    break;
                case (int)ResetType.DeviceBasicRest:
                    resetMessage = dictionary.Text("3390");
                    break;
            }

            return resetMessage;
        }

        /// <summary>
        /// Builds the XML that ResetQuestionText parses; only the id attribute is read back there.
        /// </summary>
        public override string ResetInformationXml(string resetType, Runtime.DtmContext context)
        {
            int resetNr = int.Parse(resetType);

            // The id is written as given; int.Parse above only makes a non-numeric type throw
            // before the XML is built.
            return string.Format("<reset id=\"{0}\" blockNr=\"1\" blockSel=\"0\"/>", resetType); //Block selection is not used currently and therefore fixed
        }

        public override string GetScanRange(DtmMethodArgument arg)
        {
            // Used only when either scan variable is missing; otherwise the range is "start;end"
            // taken from their text values.
            string scanRange = "0;15";

            InstanceVariable scanStartVar = arg.Variables.GetVariable("HartScanAddrStart");
            InstanceVariable scanEndVar = arg.Variables.GetVariable("HartScanAddrEnd");

            if (scanStartVar != null && scanEndVar != null)
            {
                // Example: a start of "3" and an end of "10" give "3;10"; the text values are used
                // as stored.
                scanRange = scanStartVar.ValueStr + ";" + scanEndVar.ValueStr;
            }

            return scanRange;
        }

        /*
         * Import/Export
         */

        public override bool CheckImportData(DtmMethodArgument arg, ImportMode mode, InstanceVariables importData,
            ref ImportCheckItem[] result)
        {
            // Collects five check items in display order: tag, serial number, device name,
            // communication mode and firmware. The return value turns false when the device type
            // or the communication mode differs, and result is replaced by a new array of the
            // collected items.
            bool ret = true;

            System.Collections.ArrayList retList = new System.Collections.ArrayList();

            // SubDeviceType must exist in both the import data and the current variables; only
            // DeviceTypeNo is compared.
            ZalvarenSubDeviceId importSubDevice = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId curSubDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            ImportCheckItem deviceTag = new ImportCheckItem();
            deviceTag.Label = arg.Dictionary.Text("3922"); // TAG
            deviceTag.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            deviceTag.ImportValue = getImportValue("DeviceTag", importData, arg);
            retList.Add(deviceTag);

            ImportCheckItem deviceSN = new ImportCheckItem();
            deviceSN.Label = arg.Dictionary.Text("1099"); // Serial number
            deviceSN.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            deviceSN.ImportValue = getImportValue("Serialnumber", importData, arg);
            retList.Add(deviceSN);

            ImportCheckItem deviceName = new ImportCheckItem();
            deviceName.Label = arg.Dictionary.Text("28"); // Device name
            deviceName.CurrentValue = arg.Variables.GetVariable("DeviceName").ValueStr;
            deviceName.ImportValue = getImportValue("DeviceName", importData, arg);
            deviceName.IsRelevant = true;
            // A different device type number blocks the import; tag and serial number are shown
            // for information only.
            if (importSubDevice.DeviceTypeNo != curSubDevice.DeviceTypeNo)
            {
                deviceName.Compatibility = ImportCheckItem.CompatibilityState.error;
                ret = false;
            }
            retList.Add(deviceName);

            ImportCheckItem deviceCommMode = new ImportCheckItem();
            deviceCommMode.Label = arg.Dictionary.Text("Tomas_sId_130925_144311"); // Communicattion mode
            deviceCommMode.CurrentValue = arg.Variables.GetVariable("HartCommunication").ValueInt == (int)DisFunctions.HartCommunicationConfig.HART
                                          ? arg.Dictionary.Text("1") //HART
                                          : arg.Dictionary.Text("2"); //Current;
            // Compares against the HART value 820 as text; any other imported value, including an
            // empty one, is shown as current mode.
            deviceCommMode.ImportValue = getImportValue("HartCommunication", importData, arg) == "820"
                                          ? arg.Dictionary.Text("1") //HART
                                          : arg.Dictionary.Text("2"); //Current;;
            deviceCommMode.IsRelevant = true;
            // The texts are compared, so a difference in communication mode blocks the import.
            if (deviceCommMode.CurrentValue != deviceCommMode.ImportValue)
            {
                deviceCommMode.Compatibility = ImportCheckItem.CompatibilityState.error;
                ret = false;
            }
            retList.Add(deviceCommMode);

            ImportCheckItem Spec = new ImportCheckItem();
            Spec.Label = arg.Dictionary.Text("2223"); // Firmware
            // The current firmware is compared as text: the ToString of the parsed version against
            // the imported value returned by getImportValue.
            DeviceVersionInfo fwVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
            Spec.CurrentValue = fwVersion.ToString();
            Spec.ImportValue = getImportValue("FirmwareVersion", importData, arg);
            Spec.IsRelevant = true;
            if (Spec.CurrentValue != Spec.ImportValue)
            {
                // A firmware mismatch only warns and only when the current firmware was read
                // validly; it never blocks the import.
                if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceDataStatusTypes.allDataLoaded)
                {
                    Spec.Message = arg.Dictionary.Text("ivo_sId_22"); //Current firmware doesn't match with firmware in file. Parameter set may not be compatible!
                    Spec.MessageType = 1;
                    Spec.Compatibility = ImportCheckItem.CompatibilityState.warning;
                }
            }
            retList.Add(Spec);

            // ArrayList.CopyTo fills the new array in list order, so the check items keep the
            // order in which they were added.
            result = new ImportCheckItem[retList.Count];
            retList.CopyTo(result);

            return ret;
        }

        /// <summary>
        /// Copies imported values into the current variables. A variable is skipped if it has no
        /// parameter definition or current variable, was not available in the file, is the tag when
        /// tags are not imported, fails CheckVersion, is blacklisted, or passes the read-only test.
        /// The method returns true in every case.
        /// </summary>
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, ImportDataOptions options)
        {
            // FirmwareVersion is read here as an integer for CheckVersion, whereas CheckSiUnit
            // parses its text.
            int deviceFirmware = arg.Variables.GetVariable("FirmwareVersion").ValueInt;

            int deviceComm = 8;
            if (arg.Variables.GetVariable("CommunicationHardwareSel") != null)
                deviceComm = arg.Variables.GetVariable("CommunicationHardwareSel").ValueInt;

            System.Collections.ArrayList readOnlyList = new System.Collections.ArrayList();
            System.Collections.ArrayList importToDeviceBlackList = new System.Collections.ArrayList();

            importToDeviceBlackList.Add("ResetSel");

            foreach (InstanceVariable importVar in import.Variables)
            {
                // Variables without a parameter definition in this device's list are skipped, so
                // data for parameters the device does not define is dropped.
                Parameter param = arg.ParameterList.Items.GetItemByName(importVar.ID);

                if (param == null)
                {
                    continue;
                }

                InstanceVariable targetVar = arg.Variables.GetVariable(importVar.ID);
                if (targetVar == null)
                {
                    continue;
                }

                // Values that were not available in the file leave the current value untouched.
                if (importVar.Status == InstanceDataStatusTypes.defaultData)
                    continue;

                if (!options.ImportTag)
                    if (importVar.ID == "DeviceTag")
                        continue;

                // A parameter whose CheckVersion rejects the current firmware number keeps its
                // current value.
                if (!param.CheckVersion(deviceFirmware))
                    continue;

                // ResetSel is never imported, so loading a file cannot start a device reset.
                if (importToDeviceBlackList.Contains(targetVar.ID))
                    continue;

                // if read only don't touch it
                if ((bool)param.GetPropertyValue("ReadOnly", false) || ((string)param.GetPropertyValue("TransactionName", "") == "" && param.PropertyList.GetItemByName("FileNo") != null))
                {
                    // The read-only test is a ReadOnly property, or an empty TransactionName
                    // together with a FileNo property. readOnlyList gets no entries in this
                    // method, so every parameter that passes this test is skipped.
                    if (!readOnlyList.Contains(targetVar.ID))
                    {
                        continue;
                    }
                }

                string context = (string)param.GetPropertyValue("ParameterContext", "");
                // The scalar text is copied first; array variables then also take their elements
                // from the imported array.
                targetVar.ValueStr = importVar.ValueStr;
                targetVar.SetOfflineChanged();

                if (targetVar is InstanceVariableArray)
                {
                    ((InstanceVariableArray)targetVar).ImportFrom((InstanceVariableArray)importVar, true);
                }
            }

            return true;
        }


        /*
         *  Lock/unlock
         */
        #region "Lock / Unlock"

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceLocked(DtmMethodArgument arg)
        {
            // In synchronized mode a live device connection is not required to count as locked.
            if (arg.Context.SynchronizedModeActive)
            {
                return arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked;
            }
            else
            {
                return (arg.Context.CommunicationPossible && !arg.Context.DeviceUnLocked && arg.Context.OnlineInfo.IsDeviceConnected);
            }
        }

        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool DeviceNotLocked(DtmMethodArgument arg)
        {
            // This mirrors DeviceLocked but requires DeviceUnLocked to be true. When communication
            // is not possible both methods give false, so the two are not always opposites.
            if (arg.Context.SynchronizedModeActive)
                return arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked;
            else
                return (arg.Context.CommunicationPossible && arg.Context.DeviceUnLocked && arg.Context.OnlineInfo.IsDeviceConnected);
        }
        #endregion

        /// <summary>
        /// Builds a string of "/Key value" pairs: the serial number, the quoted device name and
        /// tag, then three protection states. Example: a locked device gives
        /// "/ParameterProtectionState 1 " in the string.
        /// </summary>
        [DtmFunction("Dateiname des Gerätebilds")]
        [UsedVariables("Serialnumber,DeviceName,DeviceTag")]
        [UsedFunctions("")]
        public override string GetKeyStorageProtectionStates(DtmMethodArgument arg)
        {
            int paramProStat = 0;
            // The parameter protection state is 1 when locked and 3 otherwise; Bluetooth is always
            // reported as 1 and TCP/IP as 3.
            if (DeviceLocked(arg))
                paramProStat = 1;
            else
                paramProStat = 3;

            // Every pair ends with a space, so the finished string ends with a space too.
            string info = "";
            info += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
            info += string.Format("/DeviceName \"{0}\" ", arg.Variables.GetVariable("DeviceName").ValueStr);
            // Only the tag is HTML-encoded; serial number and device name go in as read.
            info += string.Format("/DeviceTag \"{0}\" ", System.Web.HttpUtility.HtmlEncode(arg.Variables.GetVariable("DeviceTag").ValueStr));
            info += string.Format("/BluetoothProtectionState {0} " , 1);
            info += string.Format("/ParameterProtectionState {0} ", paramProStat); //PLICSCOM has no plicscom pro pin
            info += string.Format("/TcpIpProtectionState {0} ", 3);

            return info;
        }

        #endregion //DTM parser functions
    }
} // namespace
