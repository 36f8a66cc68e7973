/*
 * Shows a tank linearization page with two table editors that share one LinTabManagerBar:
 * linTabEditor1 edits the percent points and linTabEditor2 only views them. AddInitialisation has
 * to run first. It loads the adjustment, scaling, vessel and unit parameters and the
 * LinTabX/LinTabY arrays from the device data into the manager, then initializes both editors with
 * that manager. When linTabEditor1 reports a change, the manager's percent table is written back
 * into the two arrays, the parameter change is raised and linTabEditor2 is rebuilt. Dynamic-value
 * callbacks pass the live percent reading to linTabEditor1, and row selection is mirrored between
 * the two editors.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
	public partial class LinearizationPageBar80 : specialPagePict
	{
        #region Variables/ Properties

        /// <summary>
        /// Only runs the designer setup; everything that depends on the device data happens later
        /// in AddInitialisation.
        /// </summary>
        public LinearizationPageBar80()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        #endregion

    #region Methods
        #region Methods
		/// <summary>
		/// The order of steps matters: number formats and units must be on the editors, and the
		/// manager must be filled and recalculated, before both editors are initialized with it and
		/// the effective volume label is built from it.
		/// </summary>
		protected override bool AddInitialisation()
		{
            //Tabellen Preferences setzen
			linTabEditor1.Context = context;
            linTabEditor2.Context = context;

            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            initPicture(pg);
            (pictGen as PictureGeneratorLinBar80).ShowAdjustment = true;
            showPicture();

            //lese den Hilfecode aus der Parameterlist
            ElementProperty extForm = pg.PropertyList.GetItemByName("HelpLink");;
            // When the HelpLink property exists, its value is given as help to both editors;
            // otherwise they keep their own help settings.
            if (extForm != null)
            {
                string tmpStr;
                tmpStr = extForm.GetValue(context, devData, dictionary, "", blockNo, paramList).ToString();
                
                linTabEditor1.SetHelp(hp, tmpStr);
                linTabEditor2.SetHelp(hp, tmpStr);
            }
            setHelpId(Controls);


            P3BarFunctions dmb = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3BarFunctions;
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
            ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);

            //Pfad auf Bilder für das Tanklinearisierungsformular
            string bitmapPath = System.IO.Path.Combine(context.DtmPath + "\\", @"Bitmaps\tankedit\");

            try
            {
                // MaxValues is the element count of LinTabX minus one, e.g. 34 elements give 33;
                // if the variable is missing or not an array, the lookup throws and 33 is used for
                // both editors.
                linTabEditor1.MaxValues = (devData.GetVariable("LinTabX") as InstanceVariableArray).Variables.Count - 1;
                linTabEditor2.MaxValues = (devData.GetVariable("LinTabX") as InstanceVariableArray).Variables.Count - 1;
            }
            catch
            {
                linTabEditor1.MaxValues = 33;
                linTabEditor2.MaxValues = 33;
            }

            linTabEditor1.SelectionBackColor = viewSettings.TableSelectionBackColor;
            linTabEditor2.SelectionBackColor = viewSettings.TableSelectionBackColor;

            if (devData != null)
            {
                // The FormatInfo property of LinTabX sets the decimals of the percent columns and
                // defaults to 3, so 3 gives "0.000" and 1 gives "0.0".
                iNumberFormatInfo = (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3);
                linTabEditor1.NumberFormat = "0." + new string('0', iNumberFormatInfo); // "0.000";
                linTabEditor2.NumberFormat = "0." + new string('0', iNumberFormatInfo); // "0.000";

                string pv = "";
                pv = devData.GetVariable("LinTabX").ValueStr;
                // A positive Modified count on LinTabX makes pictureBox1 visible from the start;
                // OnParameterStatusChanged hides it again.
                if (devData.GetVariable("LinTabX").Modified > 0)
                {
                    pictureBox1.Visible = true;
                }

                ltm = new LinTabManagerBar();

                // h0 and h100 go in by ref with 0 and 100, and whatever
                // NormalizePhysAdjTo100Percent leaves in them becomes the manager's adjustment
                // heights.
                double h0 = 0.0;
                double h100 = 100;
                DtmMethodsBase.NormalizePhysAdjTo100Percent(devData.GetVariable("AdjustmentData_MinPhysicalValue").ValueDbl, devData.GetVariable("AdjustmentData_MaxPhysicalValue").ValueDbl,
                                                                devData.GetVariable("AdjustmentData_MinPercentValue").ValueDbl, devData.GetVariable("AdjustmentData_MaxPercentValue").ValueDbl,
                                                                ref h0, ref h100);
                ltm.AdjHeight0 = (float)h0;
                ltm.AdjHeight100 = (float)h100;

                // The parameter names for scale minimum, maximum, unit and format are looked up
                // through P3BarFunctions for this argument rather than fixed here.
                ltm.Scale0 = (float)devData.GetVariable(dmb.GetParNameMinScale(arg)).ValueDbl;
                ltm.Scale100 = (float)devData.GetVariable(dmb.GetParNameMaxScale(arg)).ValueDbl;

                ltm.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                ltm.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                ltm.ScalingUnit = devData.GetVariable(dmb.GetParNameScalingUnit(arg)).ValueInt;
                ltm.ScalingFormat = devData.GetVariable(dmb.GetParNameScalingFormat(arg)).ValueInt;

                InstanceVariableArray lx = devData.GetVariable("LinTabX") as InstanceVariableArray;
                InstanceVariableArray ly = devData.GetVariable("LinTabY") as InstanceVariableArray;

                // Copies X/Y pairs until the first X at or above 100; that point is stored before
                // the break, so with X values 0, 40, 100, 100 only indices 0 to 2 are loaded.
                // LinTabY is read with the same index, so it needs at least as many elements as
                // LinTabX.
                for (int i = 0; i < lx.Variables.Count; i++)
                {
                    float xv = (float)lx.Variables[i].ValueDbl;
                    float yv = (float)ly.Variables[i].ValueDbl;
                    ltm.InitPercentTablePoint(xv, yv, i);

                    if (xv >= 100.0)
                    {
                        break;
                    }
                }

                // The device-unit decimals come from FormatInfoDeviceUnit, e.g. 2 gives "0.00";
                // lengthFmt is kept for the effective volume text.
                lengthFmt = "0." + new string('0', dmb.FormatInfoDeviceUnit(arg));
                linTabEditor1.NumberFormatDevice = lengthFmt;
                linTabEditor2.NumberFormatDevice = lengthFmt;

                UnitList units = dmb.GetUnitList(arg);
                lengthUnit = units.Unit(devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);

                // The scaled columns use the same scaling format parameter that was given to
                // ltm.ScalingFormat, so the table and the effective volume label show the same
                // decimals.
                linTabEditor1.NumberFormatScaled = "0." + new string('0', devData.GetVariable(dmb.GetParNameScalingFormat(arg)).ValueInt);
                linTabEditor2.NumberFormatScaled = "0." + new string('0', devData.GetVariable(dmb.GetParNameScalingFormat(arg)).ValueInt);
                volumeUnit = units.Unit(devData.GetVariable(dmb.GetParNameScalingUnit(arg)).ValueInt);
                flowUnit = units.Unit(devData.GetVariable("DeviceUnits_FlowUnit").ValueInt);

                // Runs only after every manager input above is set, because the scaled table is
                // derived from the loaded percent points and the scale and adjustment values.
                ltm.CalculateToScaledTank();
                linTabEditor1.ScaledUnit = volumeUnit;
                linTabEditor1.DeviceUnit = lengthUnit;

                linTabEditor2.ScaledUnit = volumeUnit;
                linTabEditor2.DeviceUnit = lengthUnit;
                linTabEditor2.FlowUnit = flowUnit;
                linTabEditor2.DeviceUnitDistance = dmb.IsDistanceUnit(arg);

                linTabEditor2.Application = (P3BarFunctions.Application)devData.GetVariable("ApplicationConfigPressure_ActiveApplication").ValueInt;
            }
            // linTabEditor2, maximized and with line deletion off, stays a view of the table that
            // linTabEditor1 edits.
            linTabEditor1.ColumnSelection = LinTabEditorBar80.UseTableAs.EDIT; //Es wird immer die Prozent-Spalte angezeigt

            linTabEditor2.MaximizeTable = true;
            linTabEditor2.LineDeletingAllowed = false; 

            // Both editors get the same manager instance, so an edit made in linTabEditor1 changes
            // the data linTabEditor2 shows; linTabEditor2 is redrawn through RebuildData in the
            // change handler.
            linTabEditor1.Initialize(ltm, bitmapPath, dictionary);
            linTabEditor2.Initialize(ltm, bitmapPath, dictionary);

            ShowEffectiveVolume();

            minimalSize = new Size(512, 384);

			return true;
		}

        /// <summary>
        /// Copies the manager's percent table back into LinTabX/LinTabY, marks only the elements
        /// that really changed, and then refreshes the picture and the effective volume label.
        /// </summary>
        private void linTabEditor1_OnChanged(object sender)
        {
            // A locked cell (ChangingEnabled false) needs confirmation: OK unlocks the editor,
            // Cancel moves focus to the panel and returns before anything is written or redrawn.
            if (linTabEditor1.CellSelected)
            {
                //dies sind die Asterix(*) Zeilen
                if (!linTabEditor1.ChangingEnabled)
                {
                    if (context.SpecificFunctionContext.FdtQuestionBox(linTabEditor1.ChangingEnabledMessage, MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        linTabEditor1.ChangingEnabled = true;
                    }
                    else
                    {
                        panelParameter.Focus();
                        return;
                    }
                }
            }

            bool modified = false;
            if (devData != null)
            {
                InstanceVariableArray tableX = (InstanceVariableArray)devData.GetVariable("LinTabX");
                InstanceVariableArray tableY = (InstanceVariableArray)devData.GetVariable("LinTabY");

                for (int i = 0; i < tableX.Variables.Count; i++)
                {
                    double val = 0.0;
                    // Index 0 is always forced to 0, indices below Pts.Count - 1 take the point,
                    // and every later index, including the last point, gets 100. With 4 points and
                    // 34 elements this gives 0, P1, P2 and then 100 for indices 3 to 33. The Y
                    // values follow the same rule.
                    if (i < ltm.PercentTable.Pts.Count - 1) val = (i == 0 ? 0.0F : ltm.PercentTable.Pts[i].X);
                    else val = 100;

                    InstanceVariable item = tableX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableX.ID, i));
                    // Values are compared after rounding to three decimals, so 12.3451 and 12.3449
                    // both give 12.345 and count as unchanged.
                    if (Math.Abs(Math.Round(item.ValueDbl, 3) - Math.Round(val, 3)) > 0.0001)
                    {
                        modified = true;
                        item.ValueDbl = val;
                        item.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }

                    item = tableY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(tableY.ID, i));
                    if (i < ltm.PercentTable.Pts.Count - 1) val = (i == 0 ? 0.0F : ltm.PercentTable.Pts[i].Y);
                    else val = 100;
                    if (Math.Abs(Math.Round(item.ValueDbl, 3) - Math.Round(val, 3)) > 0.0001)
                    {
                        modified = true;
                        item.ValueDbl = val;
                        item.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                }
                // Only a real difference marks both arrays as changed offline, raises the
                // parameter change, shows pictureBox1 and rebuilds linTabEditor2.
                if (modified)
                {
                    tableX.SetOfflineChanged();
                    tableY.SetOfflineChanged();
                    OnParameterChanged(false);
                    pictureBox1.Visible = true;
                    linTabEditor2.RebuildData();
                }
            }
            // The picture is redrawn for the selected row on every change event, even when nothing
            // was written back.
            showPicture(linTabEditor1.SelectedIndex);
            ShowEffectiveVolume();
        }

        private void ShowEffectiveVolume()
        {
            // sadj0 holds the full-scale value with ScalingFormat decimals, e.g. 1500 with format
            // 2 gives "1500.00" plus the volume unit. sadj100 holds the distance between the two
            // adjustment heights, measured from the vessel bottom, formatted with lengthFmt.
            string sadj0 = ltm.Scale100.ToString("0." + new string('0', ltm.ScalingFormat)) + " " + volumeUnit;
            string sadj100 = (ltm.Adj100FromVesselBottom - ltm.Adj0FromVesselBottom).ToString(lengthFmt) + " " + lengthUnit;

            P3BarFunctions dmb = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as P3BarFunctions;
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
            string strEv;

            // Both values go into one of two dictionary texts, and which one is chosen depends on
            // whether the device unit is a distance unit.
            if (dmb.IsDistanceUnit(arg))
                strEv = dictionary.Text("userA_sId_130326_103759", sadj0, sadj100);
            else
                strEv = dictionary.Text("userB_sId_130730_151514", sadj0, sadj100);

            labelEffectiveVol.Text = strEv;
        }

        public override void OnParameterStatusChanged()
        {
            // Hides the changed indicator that AddInitialisation or the change handler made
            // visible.
            pictureBox1.Visible = false;
        }

        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only dynamic-value jobs update the page; every other message type is just answered
            // with "1".
            if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
            {
                //anfragen aller Dyn.Values
                XmlElement dynValuesDoc = (messageData.SpecificData as CsrDynValues).GetDynValues();
                // Stays "---" when there is no values document or no element matches the device.
                string valueStr = "---";

                if (dynValuesDoc != null)
                {
                    // The bus type and measuring type from the device type id decide which DynVal
                    // element holds the percent value: HART uses Percent; FF and PB use their
                    // SecVal2 element for the bar types and SecVal1 otherwise.
                    ZalvarenSubDeviceId subDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);
                    XmlElement valueElement = null;

                    switch (subDeviceId.BusType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            valueElement = (XmlElement)dynValuesDoc.SelectSingleNode("DynVal[@name=\"Percent\"]");
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            switch (subDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    valueElement = (XmlElement)dynValuesDoc.SelectSingleNode("DynVal[@name=\"FfSecVal2\"]");
                                    break;
                                default:
                                    valueElement = (XmlElement)dynValuesDoc.SelectSingleNode("DynVal[@name=\"FfSecVal1\"]");
                                    break;
                            }
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            switch (subDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    valueElement = (XmlElement)dynValuesDoc.SelectSingleNode("DynVal[@name=\"PbSecVal2\"]");
                                    break;
                                default:
                                    valueElement = (XmlElement)dynValuesDoc.SelectSingleNode("DynVal[@name=\"PbSecVal1\"]");
                                    break;
                            }
                            break;
                        default:
                            switch (subDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                                {
                                    // For Met6xx the block has its own element, named from the
                                    // block number with three digits (block 5 gives "MST_005"),
                                    // and the value is its child MW_proz. Any other measuring type
                                    // leaves no element.
                                    XmlElement WhcElement = (XmlElement)dynValuesDoc.SelectSingleNode(string.Format("MST_{0}", blockNo.ToString("000")));
                                    if (WhcElement != null)
                                    {
                                        valueElement = (XmlElement)WhcElement.SelectSingleNode("MW_proz");
                                    }
                                    break;
                                }
                                default:
                                    valueElement = null;
                                    break;
                            }
                            break;
                    }

                    if (valueElement != null)
                    {
                        // GetAttribute returns an empty string when valueStrFm is missing, so in
                        // that case the editor gets an empty value rather than "---".
                        valueStr = valueElement.GetAttribute("valueStrFm");
                    }
                }

                linTabEditor1.DynamicPercentValue = valueStr;
                return "1";

            }
            else
            {
                return "1";
            }
        }
        #endregion
        #endregion

        #region Event handling
        #region Event handling

        private void linTabEditor1_OnCurrentRowChanged(int row)
        {
            // Each editor's row change sets the other editor's selected row, so both tables keep
            // the same row selected.
            linTabEditor2.SelectedIndex = row;
        }

        private void linTabEditor2_OnCurrentRowChanged(int row)
        {
            linTabEditor1.SelectedIndex = row;
        }

        #endregion
        #endregion
    }
}
