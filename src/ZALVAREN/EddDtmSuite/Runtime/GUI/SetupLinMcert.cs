/*
 * Gathers flume or weir dimensions in one assistant page, checks them by building a flow
 * linearisation, and writes the resulting table and flow scaling into device variables. initPage
 * reads the flume type and length unit from the navigator, loads the matching parameter list and
 * fills up to five entry boxes. The shared value-changed handler range-checks each edit and writes
 * it into the navigator's McertParams. ValidatePage derives the maximum height, builds the
 * linearisation for the flume type and, when the dimensions pass, hands it to
 * SetCalculatedVariables. flumeType, unitCode and unitFactor are set only in initPage, so it must
 * run before validation or any edit event.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
    public partial class SetupLinMcert : AssistentPageBase {
        /// <summary>
        /// Entry boxes in display order; index i shows parameter[i], so the boxes and the parameter
        /// list are matched purely by position.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox[] entry;
        private McertParameter[] parameter;
        private int flumeType;
        private int unitCode;
        /// <summary>
        /// Multiplier from the page's unit (unitCode) into unit code 45, the unit in which lengths
        /// are handed to the linearisation classes.
        /// </summary>
        private float unitFactor;
        /// <summary>
        /// Used only in SetCalculatedVariables; the 'as' cast leaves it null if the namespace
        /// yields another methods type.
        /// </summary>
        private MetScanPrMethods func;

        public SetupLinMcert() {
            InitializeComponent();
            // All five boxes are wired to sgTextBox1_ValueChanged in the designer, so the handler
            // must tell them apart by sender and Tag.
            entry = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox[] { sgTextBox1, sgTextBox2, sgTextBox3, sgTextBox4, sgTextBox5 };
        }

        protected override bool initPage() {
            minimumSize = new System.Drawing.Size(592, 430);
            // The flume type is written back into McertParams so the stored data matches the
            // picture and parameter list chosen here.
            func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            SetupMet391Navigator nav = navigator as SetupMet391Navigator;
            flumeType = nav.AppSetupParams.AppOpenChannelType;
            nav.McertParams.FlumeType = flumeType;
            unitCode = nav.AppSetupParams.AppUnit;
            // For sensor type 10 the sensor's measuring-range unit replaces the application unit,
            // and every later length conversion uses that unit.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10) {
                unitCode = nav.SensorSetupParams.MeasRangeUnit;
            }
            nav.McertParams.UnitCode = unitCode;
            UnitList units = new UnitList(UnitList.Table.Standard);
            parameter = McertDefinitions.GetParameterList(flumeType, units.Unit(unitCode));
            // Converting 1 unit yields the scale factor; e.g. if one unitCode unit is 0.01 of unit
            // 45, a width of 50 entered here becomes 0.5 for the calculation.
            unitFactor = (float)units.ConvertUnit(1d, unitCode, 45);
            panelHeader.Visible = true;
            labelHeader.Text = arg.Dictionary.Text("Writer1_sId_160301_165924");
            lblHdInfo.Text = "(" + arg.Dictionary.Text(McertDefinitions.GetHeaderTextId(flumeType)) + ")";
            pictureAppl.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "bitmaps\\Pages\\" + McertDefinitions.GetPictureName(flumeType));
            // Boxes beyond the parameter count are hidden, so a list of three parameters leaves
            // boxes four and five invisible and never validated.
            for (int i = 0; i < entry.Length; i++) {
                if (i < parameter.Length) {
                    entry[i].Visible = true;
                    entry[i].CurrentUnit = parameter[i].Unit;
                    entry[i].Label = arg.Dictionary.Text(parameter[i].LabelId) + string.Format(" ({0})", parameter[i].ShortSign);
                    // The parameter is kept in Tag so the value-changed handler can find its name,
                    // range and unit type without a lookup.
                    entry[i].Tag = parameter[i];
                    entry[i].Format = ZALVAREN.EddDtmSuite.sgControls.Format.FixedPoint;
                    // FormatInfo is set before CurrentValue because the stored value is formatted
                    // with that same precision of three decimals.
                    entry[i].FormatInfo = 3;
                    entry[i].CurrentValue = DocumentationUtil.FormattedValue((double)nav.McertParams.Get(parameter[i].Name), entry[i].FormatInfo);
                } else {
                    entry[i].Visible = false;
                }
            }
            return true;
        }

        public override bool ValidatePage() {
            SetupMet391Navigator nav = navigator as SetupMet391Navigator;
            // The height range always starts at zero; only the upper limit depends on the
            // adjustment.
            float minHeight = 0f;
            float maxHeight;
            double adjustMin = 0d;
            double adjustMax = 0d;
            // Produces adjustMin and adjustMax from the physical and percent adjustment pairs;
            // both start at zero and are filled by reference.
            DtmMethodsBase.NormalizePhysAdjTo100Percent(
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl,
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl,
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl,
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl,
                ref adjustMin, ref adjustMax);

            int sensorType = arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt;
            if (sensorType == 10) {
                double rangeMax = nav.SensorSetupParams.MeasRangeMax;
                double rangeMin = nav.SensorSetupParams.MeasRangeMin;
                double span = rangeMax - rangeMin;
                // Maps a value on a 4 to 20 scale onto the measuring range: e.g. rangeMin 0,
                // rangeMax 2, adjustMax 20, adjustMin 4 give upper 2, lower 0, maxHeight 2.
                double upper = (adjustMax - 4d) * span / 16d + rangeMin;
                double lower = (adjustMin - 4d) * span / 16d + rangeMin;
                maxHeight = (float)(upper - lower);
            } else if (sensorType >= 3 && sensorType <= 5) {
                // For sensor types 3 to 5 the difference is taken the other way round, min minus
                // max, so a falling adjustment still gives a positive height.
                maxHeight = (float)(adjustMin - adjustMax);
            } else {
                maxHeight = (float)(adjustMax - adjustMin);
            }

            UnitList units = new UnitList(UnitList.Table.Standard);
            // Brings maxHeight into unit 45, the same unit the dimensions reach through
            // unitFactor, so heights and lengths agree inside the linearisation.
            maxHeight = (float)units.ConvertUnit(maxHeight, unitCode, 45);

            McertDataStorage mcert = nav.McertParams;
            FlowLinearisation.FlowLinearisationInterface linearisation = null;
            // Each known flume type builds its own linearisation class; lengths are scaled by
            // unitFactor, while NotchAngle is passed unscaled.
            switch (flumeType) {
                case 241:
                    linearisation = new FlowLinearisation.Flume.RectangularFlume(
                        mcert.ApproachWidth * unitFactor, mcert.ThroatWidth * unitFactor,
                        mcert.HumpHeight * unitFactor, mcert.ThroatLength * unitFactor,
                        minHeight, maxHeight);
                    break;
                case 242:
                    linearisation = new FlowLinearisation.Flume.TrapezoidalFlume(
                        mcert.Slope * unitFactor, mcert.ApproachWidth * unitFactor,
                        mcert.ThroatWidth * unitFactor, mcert.HumpHeight * unitFactor,
                        mcert.ThroatLength * unitFactor, minHeight, maxHeight);
                    break;
                case 243:
                    linearisation = new FlowLinearisation.Flume.UShapedFlume(
                        mcert.ApproachWidth * unitFactor, mcert.ThroatWidth * unitFactor,
                        mcert.HumpHeight * unitFactor, mcert.ThroatLength * unitFactor,
                        minHeight, maxHeight);
                    break;
                case 244:
                    linearisation = new FlowLinearisation.Weir.TriangularNotchThinPlateWeir(
                        mcert.NotchAngle, minHeight, maxHeight);
                    break;
                case 245:
                    linearisation = new FlowLinearisation.Weir.RectangularThinPlateWeir(
                        mcert.ApproachWidth * unitFactor, mcert.CrestWidth * unitFactor,
                        mcert.CrestHeight * unitFactor, minHeight, maxHeight);
                    break;
                case 246:
                    linearisation = new FlowLinearisation.Weir.RectangularBroadCrestedWeir(
                        mcert.CrestHeight * unitFactor, mcert.CrestLength * unitFactor,
                        mcert.CrestWidth * unitFactor, minHeight, maxHeight);
                    break;
            }

            // An unknown flume type leaves linearisation null, and the page then validates as true
            // without writing any table or scaling.
            if (linearisation != null) {
                FlowLinearisation.DimensionErrorCode result;
                // Init must succeed before CheckFlumeDimensions; an exception from either shows
                // the same message and keeps the page from validating.
                try {
                    linearisation.Init();
                } catch {
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("Writer2_sId_160415_144500"));
                    return false;
                }
                try {
                    result = linearisation.CheckFlumeDimensions();
                } catch {
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("Writer2_sId_160415_144500"));
                    return false;
                }
                // Only an Ok result writes variables; any other code is reported through
                // ShowParameterErrorMessage and blocks the page.
                if (result == FlowLinearisation.DimensionErrorCode.Ok) {
                    if (!SetCalculatedVariables(linearisation, maxHeight)) return false;
                } else {
                    ShowParameterErrorMessage(result, flumeType, unitFactor, units.Unit(unitCode));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Range limits are compared in unit 45: length parameters multiply the input by unitFactor
        /// first. E.g. unitFactor 0.01, RangeMax 2, input 250 gives 2.5 &gt; 2, so the box turns to
        /// Error and the tooltip shows a maximum of 200.000. The parsed value is stored in
        /// McertParams whether or not it is in range.
        /// </summary>
        private void sgTextBox1_ValueChanged(object sender, System.EventArgs e) {
            ZALVAREN.EddDtmSuite.sgControls.sgTextBox textBox = sender as ZALVAREN.EddDtmSuite.sgControls.sgTextBox;
            float value = DtmMethodsBase.FloatParse(textBox.CurrentValue);
            McertParameter param = (McertParameter)textBox.Tag;
            string minText = "";
            string maxText = "";
            bool valid = true;
            float factor = 1f;
            if (param.IsLenghtUnit) factor = unitFactor;
            // A null limit means that side is unchecked and its text stays empty, so the tooltip
            // then reads like "...200.000".
            if (param.RangeMax != null) {
                if (value * factor > (float)param.RangeMax) {
                    valid = false;
                }
                maxText = ((float)param.RangeMax / factor).ToString("0.000");
            }
            if (param.RangeMin != null) {
                if (value * factor < (float)param.RangeMin) {
                    valid = false;
                }
                minText = ((float)param.RangeMin / factor).ToString("0.000");
            }
            if (valid) {
                textBox.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
                textBox.ToolTipStatus = "";
            } else {
                textBox.State = ZALVAREN.EddDtmSuite.sgControls.State.Error;
                textBox.ToolTipStatus = arg.Dictionary.Text("writer1_sId_31", minText + "..." + maxText);
            }
            (navigator as SetupMet391Navigator).McertParams.Set(param.Name, value);
        }

        /// <summary>
        /// Fixed limits inside the messages are expressed in unit 45 and converted back to the page
        /// unit for display.
        /// </summary>
        private void ShowParameterErrorMessage(FlowLinearisation.DimensionErrorCode res, int flumeType, float unitFactor, string unit) {
            string textId = "";
            string message = "";
            unit = " " + unit;
            // Inverse of unitFactor: with unitFactor 0.01, scale is 100, so a 0.1 limit is shown
            // as "10.00" followed by the unit text.
            float scale = 1f / unitFactor;
            switch (res) {
                case FlowLinearisation.DimensionErrorCode.Ok:
                    break;
                case FlowLinearisation.DimensionErrorCode.ThroatLengthTooSmall:
                    textId = "Writer1_sId_160304_150417";
                    message = arg.Dictionary.Text(textId, scale.ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.ThroatWidthTooSmall:
                    textId = "Writer1_sId_160304_150442";
                    message = arg.Dictionary.Text(textId, (0.1f * scale).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.ThroatWidthTooLarge:
                    textId = "Writer1_sId_160304_150510";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooSmall:
                    textId = "Writer1_sId_160304_150527";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.ApproachWidthTooSmall:
                    textId = "Writer1_sId_160304_150712";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.HumpHeightTooLow:
                    textId = "Writer1_sId_160304_150733";
                    message = arg.Dictionary.Text(textId, (0.1f * scale).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.SlopeOutOfRange:
                    textId = "Writer1_sId_160304_150752";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.ThroatRatioOutOfRange:
                    textId = "Writer1_sId_160304_150813";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.InvalidInput:
                case FlowLinearisation.DimensionErrorCode.CalculationFailed:
                    textId = "27137";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.HeadRatioOutOfRange:
                    textId = "Writer1_sId_160304_150854";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.NotchAngleOutOfRange:
                    textId = "Writer1_sId_160304_150920";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.NotchHeadOutOfRange:
                    textId = "Writer1_sId_160304_150938";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestRatioOutOfRange:
                    textId = "Writer1_sId_160304_151000";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestHeadRatioOutOfRange:
                    textId = "Writer1_sId_160304_151042";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestWidthTooSmall:
                    textId = "Writer1_sId_160304_151059";
                    message = arg.Dictionary.Text(textId, (0.15f * scale).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestHeightTooSmall:
                    textId = "Writer1_sId_160304_151126";
                    message = arg.Dictionary.Text(textId, (0.1f * scale).ToString("0.00") + unit, (0.06f * scale).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestLengthTooSmall:
                    textId = "Writer1_sId_160304_151145";
                    message = arg.Dictionary.Text(textId, (0.2f * scale).ToString("0.00") + unit);
                    break;
                case FlowLinearisation.DimensionErrorCode.CrestLengthRatioOutOfRange:
                    textId = "Writer1_sId_160304_151210";
                    message = arg.Dictionary.Text(textId);
                    break;
                case FlowLinearisation.DimensionErrorCode.MaxHeightOutOfRange:
                    textId = "Writer2_sId_160502_094856";
                    message = arg.Dictionary.Text(textId);
                    break;
                // Codes without their own text are shown by enum name directly; message stays
                // empty, so no second box follows.
                default:
                    arg.Context.SpecificFunctionContext.FdtInfoBox(res.ToString());
                    break;
            }
            // An Ok result leaves message empty and shows nothing.
            if (message != "") {
                arg.Context.SpecificFunctionContext.FdtInfoBox(message);
            }
        }

        /// <summary>
        /// Writes the calculated table into the LT block, stores the McertParams, saves the
        /// dimensions as a serialized curve definition and sets the flow scaling from the discharge
        /// at maxHeigth. Returns false only when the table calculation throws, and then nothing has
        /// been written.
        /// </summary>
        private bool SetCalculatedVariables(FlowLinearisation.FlowLinearisationInterface fl, float maxHeigth) {
            float[,] table;
            try {
                table = fl.CalcLinearisationTable();
            } catch {
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("Writer2_sId_160415_144500"));
                return false;
            }

            // Length counts every element of the two-dimensional array, so halving it gives the
            // row count for a two-column table; e.g. 32 rows times 2 columns gives 64, so rows 0
            // to 31 are written.
            for (int row = 0; row < table.Length / 2; row++) {
                arg.Variables.GetVariable("LinTabX", "LT", 128, row).ValueDbl = table[row, 0];
                arg.Variables.GetVariable("LinTabY", "LT", 128, row).ValueDbl = table[row, 1];
            }
            // The changed flag is set once per array variable after all rows are filled, not per
            // row.
            arg.Variables.GetVariable("LinTabX", "LT", 128).SetOfflineChanged();
            arg.Variables.GetVariable("LinTabY", "LT", 128).SetOfflineChanged();

            McertDataStorage mcert = (navigator as SetupMet391Navigator).McertParams;
            McertDataStorage.Store(arg, mcert);

            // The curve definition gets the raw dimensions in the page unit, without unitFactor,
            // as held in McertParams.
            Tank.TankDefinitionMcert definition = new Tank.TankDefinitionMcert();
            definition.FlowMcertSlope = mcert.Slope;
            definition.FlowMcertApproachWidth = mcert.ApproachWidth;
            definition.FlowMcertThroatWidth = mcert.ThroatWidth;
            definition.FlowMcertHumpHeight = mcert.HumpHeight;
            definition.FlowMcertThroatLength = mcert.ThroatLength;
            definition.FlowMcertNotchAngle = mcert.NotchAngle;
            definition.FlowMcertCrestWidth = mcert.CrestWidth;
            definition.FlowMcertCrestHeight = mcert.CrestHeight;
            definition.FlowMcertCrestLength = mcert.CrestLength;
            Tank.LinCurveDefinition curve = definition;
            // The serialized definition goes into the string value of LinTabX, next to the numeric
            // rows written above.
            arg.Variables.GetVariable("LinTabX", "LT", 128).ValueStr = curve.Serialize();

            // The discharge at maxHeigth becomes the top of the flow scaling, and the bottom is
            // fixed at zero below. This flow is treated as being in unit code 28.
            float maxFlow = (float)fl.GetDischargeValueForHeight(maxHeigth);
            int scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;
            // A selected unit of the same class as 28 gets the flow converted into it; any other
            // selection is replaced by 28 so value and unit stay consistent.
            if (scalingUnit != 28) {
                UnitList units = new UnitList(UnitList.Table.Standard);
                if (UnitConversionTable.IsSameClass(28, scalingUnit)) {
                    maxFlow = (float)units.ConvertUnit(maxFlow, 28, scalingUnit);
                } else {
                    scalingUnit = 28;
                }
            }
            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = maxFlow;
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0d;
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = scalingUnit;
            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
            // Runs after the scaling variables are written and marked changed, so it sees the new
            // unit selection.
            func.SetScalingUnitGroupSelMET(arg);
            return true;
        }
    }
}
