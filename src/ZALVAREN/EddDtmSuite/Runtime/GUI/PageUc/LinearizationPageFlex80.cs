/*
 * Shows a tank linearization table in two editors that share one LinTabManager: linTabEditor1
 * edits the points and linTabEditor2 views them. AddInitialisation reads adjustment, scaling,
 * vessel and LinTabX/LinTabY values from devData into the manager and must run before the
 * handlers, which all use the ltm field it fills. After an edit, linTabEditor1_OnChanged copies
 * the manager's percent points back into LinTabX/LinTabY, marks changed entries, refreshes the
 * view editor and updates the effective volume label. ServiceCallback takes a live percent value
 * from dynamic-value XML for the edit editor, and row selection is mirrored between both editors.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
    public partial class LinearizationPageFlex80 : specialPagePict
    {
        /// <summary>
        /// Single model passed to both editors in AddInitialisation, so the edit and view tables
        /// show the same points; OnChanged reads its PercentTable back into the device arrays.
        /// </summary>
        LinTabManager ltm;
        /// <summary>
        /// Decimal places for table values; stays 3 unless the LinTabX parameter supplies a
        /// FormatInfo property.
        /// </summary>
        int iNumberFormatInfo = 3;
        /// <summary>
        /// Unit text and number format for lengths, filled in AddInitialisation and used by
        /// ShowEffectiveVolume.
        /// </summary>
        string lengthUnit = "";
        string lengthFmt = "0.00";
        /// <summary>
        /// Unit text for the scaled (volume) column, also shown in the effective volume label.
        /// </summary>
        string volumeUnit = "";

        public LinearizationPageFlex80()
        {
            InitializeComponent();
        }

        protected override bool AddInitialisation()
        {
            // Both editors need the context set before Initialize is called further down.
            linTabEditor1.Context = context;
            linTabEditor2.Context = context;
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            initPicture(pg);

            (pictGen as PictureGeneratorLinFlex80).ShowAdjustment = true;

            // Drawn after ShowAdjustment is switched on, so the first picture already includes the
            // adjustment.
            showPicture();

            // The help link is optional; editors only get help set when the page property exists.
            ElementProperty prop = pg.PropertyList.GetItemByName("HelpLink");
            if (prop != null)
            {
                string HelpLink = prop.GetValue(context, devData, dictionary, "", this.blockNo, paramList).ToString();
                linTabEditor1.SetHelp(hp, HelpLink);
                linTabEditor2.SetHelp(hp, HelpLink);
            }

            setHelpId(this.Controls);

            // The minimum/maximum scale, scaling unit and scaling format names are not fixed
            // strings but come from these functions, using arg to carry the device data, context
            // and parameter list.
            P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
            ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);

            // Yields "<DtmPath>\Bitmaps\tankedit\", handed to both editors' Initialize.
            string BitmapsPath = System.IO.Path.Combine(context.DtmPath + "\\", @"Bitmaps\tankedit\");
            
            try
            {
                // Row limit is the array length minus one, e.g. 34 LinTabX entries give 33. If the
                // variable is missing or not an array the cast throws and the catch falls back to
                // 33.
                linTabEditor1.MaxValues = ((InstanceVariableArray)devData.GetVariable("LinTabX")).Variables.Count - 1;
                linTabEditor2.MaxValues = ((InstanceVariableArray)devData.GetVariable("LinTabX")).Variables.Count - 1;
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
                    // The FormatInfo property falls back to 3 when absent.
                    iNumberFormatInfo = (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo",3);

                // Builds a pattern with iNumberFormatInfo zeros after the point, e.g. 3 gives
                // "0.000".
                linTabEditor1.NumberFormat = "0." + new string('0', iNumberFormatInfo);
                linTabEditor2.NumberFormat = "0." + new string('0', iNumberFormatInfo);

                // Tabellenpunkte übernehmen
                string strValues = "";
                strValues = devData.GetVariable("LinTabX").ValueStr;

                // Marks the page as holding modified table data; OnParameterStatusChanged hides
                // the marker again.
                if (devData.GetVariable("LinTabX").Modified > 0)
                {
                    pictureBox1.Visible = true;
                }

                ltm = new LinTabManager();
                // Start values 0 and 100 go in by ref; the call turns the physical and percent
                // adjustment pairs into the distances stored as AdjDist0 and AdjDist100.
                double adjDist0 = 0.0f;
                double adjDist100 = 100.0f;
                DtmMethodsBase.NormalizePhysAdjTo100Percent(
                                            devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                                            devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                                            devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                                            devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl,
                                            ref adjDist0, ref adjDist100);
                ltm.AdjDist0 = (float)adjDist0;
                ltm.AdjDist100 = (float)adjDist100;
                // Scale and geometry values are narrowed from double to float to fit the manager's
                // fields.
                ltm.Scale0 = (float)devData.GetVariable(p3Functions.GetParNameMinScale(arg)).ValueDbl;
                ltm.Scale100 = (float)devData.GetVariable(p3Functions.GetParNameMaxScale(arg)).ValueDbl;
                ltm.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
                ltm.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
                ltm.ScalingUnit = devData.GetVariable(p3Functions.GetParNameScalingUnit(arg)).ValueInt;
                ltm.ScalingFormat = devData.GetVariable(p3Functions.GetParNameScalingFormat(arg)).ValueInt;


                // Initialisiere Datenstruktur für Höhe->% und ->m³
                InstanceVariableArray xTable = (InstanceVariableArray)devData.GetVariable("LinTabX");
                InstanceVariableArray yTable = (InstanceVariableArray)devData.GetVariable("LinTabY");
                // Points are fed in index order and loading stops after the first x of 100 or
                // more, so later entries are ignored; x values 0, 40, 100, 0 load only indices 0
                // to 2.
                for (int i = 0; i < xTable.Variables.Count; i++)
                {
                    float x = (float)xTable.Variables[i].ValueDbl;
                    float y = (float)yTable.Variables[i].ValueDbl;

                    ltm.InitPercentTablePoint(x, y, i);

                    if (x >= 100)
                        break;

                }

                // Decimals for the device length unit, e.g. 2 gives "0.00"; the field default
                // applies only if devData is null.
                lengthFmt = "0." + new string('0', p3Functions.FormatInfoDeviceUnit(arg));
                linTabEditor1.NumberFormatDevice = lengthFmt;
                linTabEditor2.NumberFormatDevice = lengthFmt;

                // Converts unit codes into display text using the unit table chosen in the type
                // data.
                UnitList l = new UnitList(context.TypeData.UnitTableSelection);
                lengthUnit = l.Unit(devData.GetVariable("DeviceUnit").ValueInt);
                linTabEditor1.NumberFormatScaled = "0." + new string('0', devData.GetVariable(p3Functions.GetParNameScalingFormat(arg)).ValueInt);
                linTabEditor2.NumberFormatScaled = "0." + new string('0', devData.GetVariable(p3Functions.GetParNameScalingFormat(arg)).ValueInt);
                volumeUnit = l.Unit(devData.GetVariable(p3Functions.GetParNameScalingUnit(arg)).ValueInt);
                
                // Called only after every scale, adjustment and geometry field and all table
                // points are set on the manager.
                ltm.CalculateToScaledTank();

                linTabEditor1.ScaledUnit  = volumeUnit;
                linTabEditor1.DeviceUnit = lengthUnit;
                linTabEditor2.ScaledUnit = volumeUnit;
                linTabEditor2.DeviceUnit = lengthUnit;

            }

            linTabEditor1.ColumnSelection = LinTabEditorFlex80.UseTableAs.EDIT;
            linTabEditor2.ColumnSelection = LinTabEditorFlex80.UseTableAs.VIEW;
            // The view editor fills its area and does not allow deleting rows.
            linTabEditor2.MaximizeTable = true;
            linTabEditor2.LineDeletingAllowed = false;
            // Both editors get the same manager, so they show the same points.
            linTabEditor1.Initialize(ltm, BitmapsPath, dictionary);
            linTabEditor2.Initialize(ltm, BitmapsPath, dictionary);

            ShowEffectiveVolume();

            // Smallest size the page reports, larger than the designer's scroll minimum.
            this.minimalSize = new Size(512, 384);

            return true;
        }
        /// <summary>
        /// Wired only to linTabEditor1. If a cell is selected while changing is locked, the user
        /// must confirm with OK; Cancel returns before anything is written back.
        /// </summary>
        private void linTabEditor1_OnChanged(object sender)
        {
            // Um zu verhindern, dass die Tabelle durch einen Mausklick verändert wird
            if (this.linTabEditor1.CellSelected)
            {
                if (!this.linTabEditor1.ChangingEnabled)
                {
                    // Call Fdt Question box
                    if (context.SpecificFunctionContext.FdtQuestionBox(this.linTabEditor1.ChangingEnabledMessage, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Freigabe
                        this.linTabEditor1.ChangingEnabled = true;
                    }
                    else
                    {
                        // Fokus wieder auf den LinEditControl setzen...
                        this.panelParameter.Focus();
                        return;
                    }
                }
           
            }

            // Set when any device entry differs, so the follow-up steps run once rather than per
            // entry.
            bool modified = false;


            if (devData != null)
            {
                // Werte für % nachschauen und einsetzen
                // Wegen möglicher Skalenveränderung müssen alle Werte ne neu
                // gesetzt werden.
                InstanceVariableArray xTable = (InstanceVariableArray)devData.GetVariable("LinTabX");
                InstanceVariableArray yTable = (InstanceVariableArray)devData.GetVariable("LinTabY");

                // Every entry is rewritten because a changed scale can move all points, not only
                // the edited one.
                for (int i = 0; i < xTable.Variables.Count; i++)
                {
                    double xVal = 0.0f;
                    InstanceVariable iVar;

                    // Entries are looked up by a generated name built from the array ID and the
                    // index.
                    iVar = xTable.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(xTable.ID, i));
                    // Index 0 is forced to 0 and every index from Pts.Count-1 upward to 100; with
                    // 5 points and 34 entries, 0 gets 0, 1 to 3 come from the manager, 4 to 33 get
                    // 100.
                    if (i < ltm.PercentTable.Pts.Count - 1)
                        xVal = (i == 0) ? 0.0f : ltm.PercentTable.Pts[i].X;
                    else
                        xVal = 100.0f;

                    // Values are compared after rounding both sides to three decimals, so float
                    // noise from the manager's points does not mark an entry as changed. Only real
                    // differences are written back and flagged validModified.
                    if (Math.Abs(Math.Round(iVar.ValueDbl, 3) - Math.Round(xVal, 3)) > 0.0001)
                    {
                        modified = true;
                        iVar.ValueDbl = xVal;
                        iVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }

                    // Same rule for the Y column, with index 0 at 0 and the tail at 100.
                    iVar = yTable.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(yTable.ID, i));
                    if (i < ltm.PercentTable.Pts.Count - 1)
                        xVal = (i == 0) ? 0.0f : ltm.PercentTable.Pts[i].Y;
                    else
                        xVal = 100.0f;
                    if (Math.Abs(Math.Round(iVar.ValueDbl, 3) - Math.Round(xVal, 3)) > 0.0001)
                    {
                        modified = true;
                        iVar.ValueDbl = xVal;
                        iVar.Status = InstanceVariables.InstanceDataStatusTypes.validModified;
                    }
                }
                // Only real changes flag both arrays as changed offline, notify the page, show the
                // marker and rebuild the view editor from the manager.
                if (modified)
                {
                    xTable.SetOfflineChanged();
                    yTable.SetOfflineChanged();
                    OnParameterChanged(false);
                    pictureBox1.Visible = true;
                    linTabEditor2.RebuildData();
                }
            }
            // The picture follows the row selected in the edit table.
            showPicture(linTabEditor1.SelectedIndex);

            ShowEffectiveVolume();

        }

        /// <summary>
        /// Label shows the 100% scale value with ScalingFormat decimals plus volume unit, and the
        /// span AdjDist0 minus AdjDist100 in lengthFmt plus length unit; Scale100 5000 with format
        /// 1 gives "5000.0", AdjDist0 12 and AdjDist100 2 give "10.00".
        /// </summary>
        private void ShowEffectiveVolume()
        {

            string scale100 = ltm.Scale100.ToString("0."+new string('0',ltm.ScalingFormat)) +" "+ volumeUnit;
            string adjDist100 = (ltm.AdjDist0 - ltm.AdjDist100).ToString(lengthFmt) + " " + lengthUnit;

            string label = dictionary.Text("Editor_sId_130326_103759", scale100, adjDist100);

            labelEffectiveVol.Text = label;

        }

        /// <summary>
        /// Hides the modified marker set in AddInitialisation and OnChanged.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            this.pictureBox1.Visible = false;
        }

        /// <summary>
        /// Handles only dynamic-value jobs; every call returns "1".
        /// </summary>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            string retval = "";

            string percentStr;
            if (messageData.JobType == JobTypes.dynamicValues.ToString())
            {
                System.Xml.XmlElement dynData = (messageData.SpecificData as CsrDynValues).GetDynValues();
                // "---" is shown when the XML or the selected node is missing.
                percentStr = "---";

                if (dynData != null)
                {
                    // Bus and measuring type come from the context's device type ID, not from the
                    // SubDeviceType variable.
                    ZalvarenSubDeviceId zalvarenSubDeviceId = new ZalvarenSubDeviceId(context.DeviceTypeId);

                    System.Xml.XmlElement p = null;
                    // HART uses the Percent value; FF and PB use the second secondary value for
                    // the bar measuring types and the first for the rest; other buses read only
                    // Met6xx.
                    switch (zalvarenSubDeviceId.BusType)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            p = (System.Xml.XmlElement)(dynData.SelectSingleNode("DynVal[@name=\"Percent\"]"));
                            break;
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            switch (zalvarenSubDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    p = (System.Xml.XmlElement)(dynData.SelectSingleNode("DynVal[@name=\"FfSecVal2\"]"));
                                    break;
                                default:
                                    p = (System.Xml.XmlElement)(dynData.SelectSingleNode("DynVal[@name=\"FfSecVal1\"]"));
                                    break;
                            }
                            break;
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            switch (zalvarenSubDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    p = (System.Xml.XmlElement)(dynData.SelectSingleNode("DynVal[@name=\"PbSecVal2\"]"));
                                    break;
                                default:
                                    p = (System.Xml.XmlElement)(dynData.SelectSingleNode("DynVal[@name=\"PbSecVal1\"]"));
                                    break;
                            }
                            break;
                        default:
                            switch (zalvarenSubDeviceId.MeasType)
                            {
                                case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                                    // Node name is the block number padded to three digits, e.g.
                                    // block 2 gives "MST_002".
                                    System.Xml.XmlElement m = (System.Xml.XmlElement)dynData.SelectSingleNode(string.Format("MST_{0}", blockNo.ToString("000"))); ;
                                    if (m != null)
                                    {
                                        p = (System.Xml.XmlElement)(m.SelectSingleNode("MW_proz"));
                                    }
                                    break;
                            }
                            break;
                    }

                    if (p != null)
                    {
                        // The value is taken as the device's already formatted string, not parsed.
                        percentStr = p.GetAttribute("valueStrFm");
                    }
                }
                // Only the edit editor shows the live percent value.
                linTabEditor1.DynamicPercentValue = percentStr;
                retval = "1";
            }
            else
            {
                retval = "1";
            }

            return retval;
        }

        /// <summary>
        /// Selecting a row in one editor selects the same row in the other.
        /// </summary>
        private void linTabEditor1_OnCurrentRowChanged(int row)
        {
            linTabEditor2.SelectedIndex = row;
        }

        private void linTabEditor2_OnCurrentRowChanged(int row)
        {
            linTabEditor1.SelectedIndex = row;
        }

    }
}
