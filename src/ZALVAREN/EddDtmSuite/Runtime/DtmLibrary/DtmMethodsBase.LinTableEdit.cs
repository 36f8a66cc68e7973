/*
 * Supplies the display-side helpers that configured pages call by name: the icon, colour and
 * visibility of each device self-test line, the header, column and button setup for a table
 * control, and the lin-table edit mode and its parameter names. The test-result methods each call
 * GetMetrologyTestResults before reading the shared _metrologyTestResults field, so the field is
 * refreshed on every call rather than cached between them. LinTableParameterNames maps the device
 * type and platform to variable names, and ScalingUnit uses it to read the scaling unit. The
 * login, backup and service-support helpers share the MyZalvarenLoggedIn flag on the context, so
 * GetMyZalvarenLoginState has to run before the label and picture functions that read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using System.IO;
using System.Linq.Expressions;
using System.Xml;
using System.Web;
using System.IO.Compression;
using System.Security.Cryptography;

///<summary>Includes some "OFFLINE" functions</summary>
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    ///<summary>Contains functions have no customer or device specific functionality</summary>
    public partial class DtmMethodsBase : IFunctionCall
    {
        ///<summary>Show icon with successful or failed test?</summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestLogicalProgramFlowControl(DtmMethodArgument arg)
        {
            // The result field is read only after this call, so the icon reflects the results as
            // fetched for this argument.
            GetMetrologyTestResults(arg);

            // A missing sub-result (null) is treated exactly like an explicit failure; only a
            // stored true gives the success icon.
            if (_metrologyTestResults.IsLogicalFlowControlTestSuccessfull == null || !_metrologyTestResults.IsLogicalFlowControlTestSuccessfull.Value)
            {
                return GetFontIcon(0xe995); // Warning
            }
            else
            {
                return GetFontIcon(0xe95e); // Success
            }
        }

        ///<summary>Get icon font color for successful or failed test.</summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestLogicalProgramFlowControl(DtmMethodArgument arg)
        {
            // Uses the same condition as the icon method above, so the icon glyph and its colour
            // always agree for this test.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsLogicalFlowControlTestSuccessfull == null || !_metrologyTestResults.IsLogicalFlowControlTestSuccessfull.Value)
            {
                return COLOR_TEST_FAILED;
            }
            else
            {
                return COLOR_TEST_OK;
            }
        }

        ///<summary>Show test line?</summary>
        [DtmFunction("Prüfung logische Programmablaufsteuerung?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestLogicalProgramFlowControlVisible(DtmMethodArgument arg)
        {
            // The finished check comes first, so results are only fetched once the device test has
            // completed; before that the line is hidden without touching _metrologyTestResults.
            if (IsDeviceTestFinished(arg))
            {
                GetMetrologyTestResults(arg);
                // The line appears only when the overall device test passed and this sub-test
                // produced a result at all; a null sub-result hides the line instead of showing a
                // warning.
                return _metrologyTestResults.IsDeviceTestSuccessfull && _metrologyTestResults.IsLogicalFlowControlTestSuccessfull != null;
            }
            else
            {
                return false;
            }
        }

        ///<summary>Show icon with successful or failed test?</summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestRamMemory(DtmMethodArgument arg)
        {
            // Same pattern as the flow-control icon, applied to the RAM sub-result: null or false
            // gives the warning glyph.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsRamTestSuccessfull == null || !_metrologyTestResults.IsRamTestSuccessfull.Value)
            {
                return GetFontIcon(0xe995); // Warning
            }
            else
            {
                return GetFontIcon(0xe95e); // Success
            }
        }

        ///<summary>Get icon font color for successful or failed test.</summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestRamMemory(DtmMethodArgument arg)
        {
            // Colour counterpart of the RAM icon; it must keep the same condition so glyph and
            // colour match.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsRamTestSuccessfull == null || !_metrologyTestResults.IsRamTestSuccessfull.Value)
            {
                return COLOR_TEST_FAILED;
            }
            else
            {
                return COLOR_TEST_OK;
            }
        }
        ///<summary>Show test line?</summary>
        [DtmFunction("Prüfung RAM-Speicher?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestRamMemoryVisible(DtmMethodArgument arg)
        {
            // Hidden until the device test has finished; then shown only if the overall test
            // passed and a RAM result exists.
            if (IsDeviceTestFinished(arg))
            {
                GetMetrologyTestResults(arg);
                return _metrologyTestResults.IsDeviceTestSuccessfull && _metrologyTestResults.IsRamTestSuccessfull != null;
            }
            else
            {
                return false;
            }
        }

        ///<summary>Show icon with successful or failed test?</summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestElectronicsTemperature(DtmMethodArgument arg)
        {
            // Electronics temperature icon: any result other than an explicit true shows the
            // warning glyph.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsElectronicTemperatureTestSuccessfull == null || !_metrologyTestResults.IsElectronicTemperatureTestSuccessfull.Value)
            {
                return GetFontIcon(0xe995); // Warning
            }
            else
            {
                return GetFontIcon(0xe95e); // Success
            }
        }

        ///<summary>Get icon font color for successful or failed test.</summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestElectronicsTemperature(DtmMethodArgument arg)
        {
            // Colour counterpart of the temperature icon, with the identical null-or-false test.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsElectronicTemperatureTestSuccessfull == null || !_metrologyTestResults.IsElectronicTemperatureTestSuccessfull.Value)
            {
                return COLOR_TEST_FAILED;
            }
            else
            {
                return COLOR_TEST_OK;
            }
        }

        ///<summary>Show test line?</summary>
        [DtmFunction("Prüfung Elektroniktemperatur?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestElectronicsTemperatureVisible(DtmMethodArgument arg)
        {
            // Visibility follows the same three conditions as the other test lines: finished,
            // overall success, and a non-null temperature result.
            if (IsDeviceTestFinished(arg))
            {
                GetMetrologyTestResults(arg);
                return _metrologyTestResults.IsDeviceTestSuccessfull && _metrologyTestResults.IsElectronicTemperatureTestSuccessfull != null;
            }
            else
            {
                return false;
            }
        }

        ///<summary>Show icon with successful or failed test?</summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestSensorModuleQuartzFrequency(DtmMethodArgument arg)
        {
            // The quartz frequency line is driven by the clock control sub-result; null or false
            // shows the warning glyph.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsClockControlTestSuccessfull == null || !_metrologyTestResults.IsClockControlTestSuccessfull.Value)
            {
                return GetFontIcon(0xe995); // Warning
            }
            else
            {
                return GetFontIcon(0xe95e); // Success
            }
        }

        ///<summary>Get icon font color for successful or failed test.</summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestSensorModuleQuartzFrequency(DtmMethodArgument arg)
        {
            // Colour counterpart of the quartz frequency icon, using the same clock control
            // condition.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsClockControlTestSuccessfull == null || !_metrologyTestResults.IsClockControlTestSuccessfull.Value)
            {
                return COLOR_TEST_FAILED;
            }
            else
            {
                return COLOR_TEST_OK;
            }
        }

        ///<summary>Show test line?</summary>
        [DtmFunction("Prüfung Echtzeituhr?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool TestSensorModuleQuartzFrequencyVisible(DtmMethodArgument arg)
        {
            // Unlike the other visibility methods, this one fetches results before the finished
            // check and does not require a clock control result to be present. The line therefore
            // shows whenever the device test finished and passed, even with a null sub-result, in
            // which case its icon shows the warning. The method is virtual, so derived classes can
            // replace this rule.
            GetMetrologyTestResults(arg);
            return _metrologyTestResults.IsDeviceTestSuccessfull && IsDeviceTestFinished(arg);
        }


        ///<summary>Show icon with successful or failed test?</summary>
        [DtmFunction("Icon für das Gerätetestergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconDeviceTest_TestInternalOperatingVoltages(DtmMethodArgument arg)
        {
            // Internal supply voltage icon: only an explicit true result gives the success glyph.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsInternalSupplyVoltageTestSuccessfull == null || !_metrologyTestResults.IsInternalSupplyVoltageTestSuccessfull.Value)
            {
                return GetFontIcon(0xe995); // Warning
            }
            else
            {
                return GetFontIcon(0xe95e); // Success
            }
        }

        ///<summary>Get icon font color for successful or failed test.</summary>
        [DtmFunction("Farbe des Icons für das Testergebnis")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string LabelIconColor_TestInternalOperatingVoltages(DtmMethodArgument arg)
        {
            // Colour counterpart of the supply voltage icon, with the same null-or-false
            // condition.
            GetMetrologyTestResults(arg);

            if (_metrologyTestResults.IsInternalSupplyVoltageTestSuccessfull == null || !_metrologyTestResults.IsInternalSupplyVoltageTestSuccessfull.Value)
            {
                return COLOR_TEST_FAILED;
            }
            else
            {
                return COLOR_TEST_OK;
            }
        }

        ///<summary>Show test line?</summary>
        [DtmFunction("Prüfung Elektroniktemperatur?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool TestInternalOperatingVoltagesVisible(DtmMethodArgument arg)
        {
            // Shown only after the test finished, with overall success and a non-null supply
            // voltage result.
            if (IsDeviceTestFinished(arg))
            {
                GetMetrologyTestResults(arg);
                return _metrologyTestResults.IsDeviceTestSuccessfull && _metrologyTestResults.IsInternalSupplyVoltageTestSuccessfull != null;
            }
            else
            {
                return false;
            }
        }

        /// <summary>Sets the table heads of control 0x43 ONLINE</summary>
        public bool SetTableControlLabels(DtmMethodArgument arg, TableValues table, PageElementTable pge)
        {
            // Collects the columns that stay visible; at the end it replaces table.TableCols, so
            // hidden columns disappear from the table entirely.
            List<TableCol> list = new List<TableCol>();
            // Walks only as far as both collections reach. For example, a page element with 4
            // columns and a table with 3 columns handles indices 0 to 2; the fourth page column is
            // ignored.
            for (int i = 0; i < pge.Columns.Count && i < table.TableCols.Length; i++)
            {
                TableColumn pgeCol = pge.Columns[i];
                string label = "";

                // The header text is resolved in increasing priority: a constant LabelId, then a
                // method LabelId, then a constant Label, then a method Label. Each later match
                // overwrites the earlier one, and with none of them the header stays an empty
                // string.
                ElementProperty pr = pgeCol.PropertyList.GetItemByName("LabelId");
                ElementPropertyConst lblIdConst = pr as ElementPropertyConst;
                if (lblIdConst != null)
                {
                    label = arg.Dictionary.Text(lblIdConst.ConstValue);
                }
                ElementPropertyMethod lblIdMethod = pr as ElementPropertyMethod;
                if (lblIdMethod != null)
                {
                    // The method's result is itself a text id and is passed through the
                    // dictionary, just like the constant LabelId.
                    label = arg.Dictionary.Text((string)lblIdMethod.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, ""));
                }

                // A Label property holds literal text and is not passed through the dictionary, so
                // it wins over any LabelId set above.
                pr = pgeCol.PropertyList.GetItemByName("Label"); // schlägt diesbezüglich etwas vor in DDU
                ElementPropertyConst lblConst = pr as ElementPropertyConst;
                if (lblConst != null)
                {
                    label = lblConst.ConstValue;
                }
                ElementPropertyMethod lblMethod = pr as ElementPropertyMethod;
                if (lblMethod != null)
                {
                    label = (string)lblMethod.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, "");
                }

                // Only a method-backed Visible property can hide a column; a constant Visible
                // value is not consulted here.
                pr = pgeCol.PropertyList.GetItemByName("Visible");
                ElementPropertyMethod pm = pr as ElementPropertyMethod;
                if (pm != null)
                {
                    // The method gets true as its last argument, while the label methods above get
                    // an empty string in the same position.
                    if ((bool)pm.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, true))
                    {
                        list.Add(table.TableCols[i]);
                    }
                    else
                    {
                        // A hidden column is skipped before its format, header, id and width are
                        // set, and it is left out of the list.
                        continue;
                    }
                }
                else
                {
                    // Without a Visible method, every column inside the loop bounds is kept.
                    list.Add(table.TableCols[i]);
                }

                //Format: Datentyp konstant, daher Ausrichtung nur ein Mal klären
                TableCol.Align cellAlign = TableCol.Align.LEFT;
                // Alignment defaults to left. Without a constant Format property, ValueType is
                // left as it was, and only the alignment default is applied.
                pr = pgeCol.PropertyList.GetItemByName("Format");
                ElementPropertyConst pc = pr as ElementPropertyConst;
                if (pc != null)
                {
                    switch (pc.ConstValue)
                    {
                        case "1":
                        case "2":
                            cellAlign = TableCol.Align.RIGHT;
                            // Formats 1 and 2 are numeric and are the only ones aligned right.
                            table.TableCols[i].ValueType = TableCol.ValueTypes.NUMERIC;
                            break;
                        case "11":
                        case "12":
                            // Formats 11 and 12 become date/time values but keep the left
                            // alignment.
                            table.TableCols[i].ValueType = TableCol.ValueTypes.DATETIME;
                            break;
                        default:
                            // Any other constant format value is treated as a string column.
                            table.TableCols[i].ValueType = TableCol.ValueTypes.STRING;
                            break;
                    }
                }

                // The metadata is written through table.TableCols[i], meaning the array as it was
                // before filtering, which is still in place until the replacement below.
                table.TableCols[i].Header = label;
                table.TableCols[i].Id = pgeCol.Id;
                table.TableCols[i].Width = pgeCol.Width;
                // The image flag comes from the column's own Format value, not from the Format
                // property read above.
                table.TableCols[i].IsImage = pgeCol.Format == TableColumn.CellFormat.Image;
                table.TableCols[i].ValueAlign = cellAlign;
            }

            // After this, column indices refer to the visible columns only. For example, 3 columns
            // with the middle one hidden leave a 2-element array holding the former columns 0 and
            // 2.
            table.TableCols = list.ToArray();

            // With no actions defined, table.Buttons is not assigned at all, so any earlier
            // buttons remain.
            if (pge.Actions != null)
            {
                List<TableButton> buttonList = new List<TableButton>();
                foreach (ActionButton ab in pge.Actions)
                {
                    bool buttonEnabled = true;
                    bool buttonVisible = true;
                    // Button-Text ermitteln
                    string buttonLabel = arg.Dictionary.Text(ab.LabelId);

                    // The button label starts as the dictionary text of the action's LabelId
                    // field. A method-backed LabelId property replaces it with the dictionary text
                    // of the method's result.
                    ElementProperty pr = ab.PropertyList.GetItemByName("LabelId");
                    ElementPropertyMethod prop = pr as ElementPropertyMethod;
                    if (prop != null)
                    {
                        buttonLabel = arg.Dictionary.Text((string)prop.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, ""));
                    }
                    // Der Methodenaufruf wertet ggf das bei Methoden verwendete LabelId aus.
                    pr = ab.PropertyList.GetItemByName("Label");
                    // As with columns, a Label property supplies literal text that overrides any
                    // LabelId-derived text.
                    ElementPropertyConst propConst = pr as ElementPropertyConst;
                    if (propConst != null)
                    {
                        buttonLabel = propConst.ConstValue;
                    }
                    ElementPropertyMethod propLabel = pr as ElementPropertyMethod;
                    if (propLabel != null)
                    {
                        buttonLabel = (string)propLabel.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, "");
                    }

                    // Sichtbarkeit des Buttons ermitteln
                    pr = ab.PropertyList.GetItemByName("Visible");
                    // Buttons are visible by default; only a method-backed Visible property can
                    // change that before the host checks below.
                    ElementPropertyMethod pm = pr as ElementPropertyMethod;
                    if (pm != null)
                    {
                        buttonVisible = (bool)pm.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, "");
                    }

                    // EIN-/AUSgeschaltet ist abhängig von Methode und Standardmässig "AN"
                    pr = ab.PropertyList.GetItemByName("Enabled");
                    // Buttons are enabled by default; only a method-backed Enabled property can
                    // turn them off.
                    ElementPropertyMethod buttonEnabledMethod = pr as ElementPropertyMethod;
                    if (buttonEnabledMethod != null)
                    {
                        buttonEnabled = (bool)buttonEnabledMethod.GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, "");
                    }
                    // The bottom margin defaults to 0 and is taken from a constant MarginBottom
                    // property through IntParse.
                    int marginBottom = 0;
                    pr = ab.PropertyList.GetItemByName("MarginBottom");
                    ElementPropertyConst buttonMarginBottomProp = pr as ElementPropertyConst;
                    if (buttonMarginBottomProp != null)
                    {
                        marginBottom = IntParse(buttonMarginBottomProp.ConstValue);
                    }
                    // The host type decides which flag applies: UsedByApp in the app, UsedByDtm
                    // otherwise. Each flag can only hide a button, never make one visible that its
                    // Visible method hid.
                    if (arg.Context.IsApp)
                    {
                        ElementPropertyConst usedByApp = ab.PropertyList.GetItemByName("UsedByApp") as ElementPropertyConst;
                        if (usedByApp != null)
                        {
                            // The comparison ignores case, so "False" or "FALSE" also hides the
                            // button; any other value leaves visibility unchanged.
                            if (usedByApp.ConstValue.ToLower() == "false")
                            {
                                buttonVisible = false;
                            }
                        }
                    }
                    else // DTM
                    {
                        // DTM counterpart of the app check, with the same case-insensitive "false"
                        // rule.
                        ElementPropertyConst usedByDtm = ab.PropertyList.GetItemByName("UsedByDtm") as ElementPropertyConst;
                        if (usedByDtm != null)
                        {
                            if (usedByDtm.ConstValue.ToLower() == "false")
                            {
                                buttonVisible = false;
                            }
                        }
                    }
                    // Every action produces a button, including hidden ones, so the buttons array
                    // always has one entry per action, in action order.
                    TableButton tb = new TableButton()
                    {
                        Id = ab.Id,
                        Label = buttonLabel,
                        Visible = buttonVisible,
                        Enabled = buttonEnabled,
                        MarginBottom = marginBottom
                    };

                    buttonList.Add(tb);
                }
                // Replaces any existing buttons with the freshly evaluated list.
                table.Buttons = buttonList.ToArray();
            }
            // The method returns true on every path that completes.
            return true;
        }

        /// <summary>Check Lin-Table EditMode for physical value</summary>
        [DtmFunction("Auswahl Editiermodus Lin-Tabelle: Phys. Werte")]
        [UsedVariables("GenericTableLinTableEditMode")]
        [UsedFunctions("")]
        public bool GenericTableLinTableEditModePhys(DtmMethodArgument arg)
        {
            // Edit mode value 1 means physical values. This and the percent check both return
            // false for any value other than 0 or 1.
            return (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 1);
        }

        /// <summary>Check Lin-Table EditMode for percent</summary>
        [DtmFunction("Auswahl Editiermodus Lin-Tabelle: Prozent- Werte")]
        [UsedVariables("GenericTableLinTableEditMode")]
        [UsedFunctions("")]
        public bool GenericTableLinTableEditModePercent(DtmMethodArgument arg)
        {
            // Edit mode value 0 means percent values, matching item 0 in LinTableEditModeList.
            return (arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueInt == 0);
        }

        /// <summary>Fill the EditMode-Selectionlist for LinTable</summary>
        [DtmFunction("Auswahl Editiermodus Lin-Tabelle")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList LinTableEditModeList(DtmMethodArgument arg)
        {
            // The item keys 0 and 1 must stay in step with the two edit mode checks above; the
            // labels come from dictionary ids.
            SelectionList sl = new SelectionList();
            sl.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("9")));
            sl.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("84")));
            return sl;
        }

        /// <summary>
        /// Gets whether the distant adjustment type can be selected.
        /// </summary>
        public static bool IsDistanceAdjustment(DtmMethodArgument arg)
        {
            // The measuring type is derived from the context's device type id each time; nothing
            // is cached.
            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // True only for the puls, flex, son, fmcw and fmcwV2 measuring types; every other type
            // gives false.
            return subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
                subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex ||
                subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son ||
                subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw ||
                subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcwV2;
        }

        ///<summary>Get parameter names for lin table</summary>
        public void LinTableParameterNames(DtmMethodArgument arg, out string scalingMinScaled, out string scalingMaxScaled, out string minPhysical, out string maxPhysical, out string scalingFormat, out string scalingUnit)
        {
            // Every output starts as null, so a platform or device type that matches none of the
            // branches below leaves all names null.
            scalingMinScaled = null;
            scalingMaxScaled = null;
            minPhysical = null;
            maxPhysical = null;
            scalingFormat = null;
            scalingUnit = null;

            ZalvarenSubDeviceId subId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // On P3, the device type alone picks the variable set. The bus type, or IsPa, only
            // chooses between fieldbus and plain scaling names.
            if (arg.Context.Plattform == "P3")
            {
                if (P3Functions.IsPuls(arg.Context.DeviceTypeId))
                {
                    if (subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        scalingMinScaled = "PA_FB1_OutScale_LoScale";
                        scalingMaxScaled = "PA_FB1_OutScale_HiScale";
                        minPhysical = "AdjustMinPhysical";
                        maxPhysical = "AdjustMaxPhysical";
                        scalingFormat = "PA_FB1_OutScale_DecPoint";
                        scalingUnit = "PA_FB1_OutScale_UnitCode";
                    }
                    else if (subId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        scalingMinScaled = "FF_FB1_OutScale_LoScale";
                        scalingMaxScaled = "FF_FB1_OutScale_HiScale";
                        minPhysical = "AdjustMinPhysical";
                        maxPhysical = "AdjustMaxPhysical";
                        scalingFormat = "FF_FB1_OutScale_DecPoint";
                        scalingUnit = "FF_FB1_OutScale_UnitCode";
                    }
                    else
                    {
                        scalingMinScaled = "MinScaledValue";
                        scalingMaxScaled = "MaxScaledValue";
                        minPhysical = "AdjustMinPhysical";
                        maxPhysical = "AdjustMaxPhysical";
                        scalingFormat = "ScalingFormat";
                        scalingUnit = "ScalingUnitSel";
                    }
                }
                // This is a separate if, not an else, so a device type matching both this test and
                // IsPuls gets these names, which replace those set above.
                if (P3Functions.IsPuls2x(arg.Context.DeviceTypeId) || P3Functions.IsAura(arg.Context.DeviceTypeId) || P3Functions.IsPuls4x(arg.Context.DeviceTypeId) || P3Functions.IsPuls42(arg.Context.DeviceTypeId))
                {
                    if (IsPa(arg))
                    {
                        scalingMinScaled = "PA_FB1_OutScale_LoScale";
                        scalingMaxScaled = "PA_FB1_OutScale_HiScale";
                        minPhysical = "Level_AdjustmentData_MinPhysicalValue";
                        maxPhysical = "Level_AdjustmentData_MaxPhysicalValue";
                        scalingFormat = "PA_FB1_OutScale_DecPoint";
                        scalingUnit = "PA_FB1_OutScale_UnitCode";
                    }
                    else
                    {
                        scalingMinScaled = "Level_Scaling_MinScaledValue";
                        scalingMaxScaled = "Level_Scaling_MaxScaledValue";
                        minPhysical = "Level_AdjustmentData_MinPhysicalValue";
                        maxPhysical = "Level_AdjustmentData_MaxPhysicalValue";
                        scalingFormat = "Level_Scaling_DecimalPlacesDisplay";
                        scalingUnit = "Level_Scaling_ScalingUnit";
                    }
                }
            }

            // On P2 the puls/flex branch and the other branch set identical names. For pb and ff
            // buses scalingFormat stays null.
            if (arg.Context.Plattform == "P2")
            {
                // Both P2 branches use the same adjustment names; within each, the bus type picks
                // the scaling names, and only the non-fieldbus case sets a format name.
                if (subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls ||
                    subId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
                {
                    minPhysical = "AdjustMinPhysical";
                    maxPhysical = "AdjustMaxPhysical";
                    if (subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        scalingMinScaled = "PaFbOutScaleMin";
                        scalingMaxScaled = "PaFbOutScaleMax";
                        scalingUnit = "PaFbOutScaleUnit";
                    }
                    else if (subId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        scalingMinScaled = "FfFb1OutScaleMin";
                        scalingMaxScaled = "FfFb1OutScaleMax";
                        scalingUnit = "FfFb1OutScaleUnit";
                    }
                    else
                    {
                        scalingMinScaled = "ScalingMin";
                        scalingMaxScaled = "ScalingMax";
                        scalingFormat = "ScalingFormat";
                        scalingUnit = "ScalingUnitSel";
                    }
                }
                else
                {
                    minPhysical = "AdjustMinPhysical";
                    maxPhysical = "AdjustMaxPhysical";
                    if (subId.BusType == ZalvarenSubDeviceId.BusTypes.pb)
                    {
                        scalingMinScaled = "PaFbOutScaleMin";
                        scalingMaxScaled = "PaFbOutScaleMax";
                        scalingUnit = "PaFbOutScaleUnit";
                    }
                    else if (subId.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                    {
                        scalingMinScaled = "FfFb1OutScaleMin";
                        scalingMaxScaled = "FfFb1OutScaleMax";
                        scalingUnit = "FfFb1OutScaleUnit";
                    }
                    else
                    {
                        scalingMinScaled = "ScalingMin";
                        scalingMaxScaled = "ScalingMax";
                        scalingFormat = "ScalingFormat";
                        scalingUnit = "ScalingUnitSel";
                    }
                }
            }
            // Checked last and independent of platform, so MET devices always get the Fb-prefixed
            // names, overriding anything set above.
            if (IsMET(arg) || IsMet8xx(arg))
            {
                minPhysical = "FbAdjustMinPhysical";
                maxPhysical = "FbAdjustMaxPhysical";
                scalingMinScaled = "FbScalingMin";
                scalingMaxScaled = "FbScalingMax";
                scalingUnit = "FbScalingUnitSel";
                scalingFormat = "FbScalingFormat";
            }
        }

        ///<summary>
        ///Get Unit for Scaling 0%/100%
        ///</summary>
        [DtmFunction("Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables("Level_Scaling_ScalingUnit,ScalingUnitSel")]
        [UsedFunctions("")]
        public virtual string ScalingUnit(DtmMethodArgument arg)
        {
            string scalingMinScaled;
            string scalingMaxScaled;
            string minPhysical;
            string maxPhysical;
            string scalingFormat;
            string scalingUnit;
            // Only scalingUnit is used here; the other five names are fetched only because the
            // helper returns all of them together.
            LinTableParameterNames(arg, out scalingMinScaled, out scalingMaxScaled, out minPhysical, out maxPhysical, out scalingFormat, out scalingUnit);

            UnitList ul = GetUnitList(arg);

            // Block 0 reads the device-level variable. Any other block number reads the same name
            // scoped to that "FB" block, so each function block can have its own unit.
            if (arg.BlockNo == 0)
                return ul.Unit(arg.Variables.GetVariable(scalingUnit).ValueInt);
            else
                return ul.Unit(arg.Variables.GetVariable(scalingUnit, "FB", arg.BlockNo).ValueInt);
        }

        /// <summary>
        /// Aufruf von myZALVARENClient mit Anmelde-UI
        /// </summary>
        [DtmFunction("Aufruf von myZALVARENClient mit Anmelde-UI")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void myZalvarenLogOn(DtmMethodArgument arg)
        {
            // Starts the client tool configured on the context with the argument that requests its
            // logon UI.
            Process myProcess = new Process();
            string myClient = arg.Context.ToolsMyZalvarenClientPath;
            myProcess.StartInfo.Arguments = " /SHOWCLIENTUI";
            // The executable is launched by file name only, with the working directory set to its
            // folder, so both come from the same configured path.
            myProcess.StartInfo.FileName = Path.GetFileName(myClient);
            myProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(myClient);
            try
            {
                myProcess.Start();
            }
            catch (Exception)
            {
                // Any failure to start is reported in an error message box that names the client
                // executable; it is not rethrown.
                arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("authorA_sId_69", "myZALVARENClient.exe"), VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Error, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Anzeige der Notiz mit zugehörigem Pfad
        /// </summary>
        [DtmFunction("Anzeige der Notiz mit zugehörigem Pfad")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetDocumentationAssistNote(DtmMethodArgument arg)
        {
            // The note text is a dictionary entry filled in with the service record path from the
            // start options.
            string serviceRecordPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            return arg.Dictionary.Text("authorB_sId_210331_110253", serviceRecordPath);
        }

        /// <summary>
        /// Kommentar für die Dokumentation zurücksetzen
        /// </summary>
        [DtmFunction("Kommentar für die Dokumentation zurücksetzen")]
        [UsedVariables("UserNote")]
        [UsedFunctions("")]
        public bool PrePageDokumentationAssist(DtmMethodArgument arg)
        {
            // Clears the user note each time this page is entered, so an earlier comment does not
            // carry over.
            arg.Variables.GetVariable("UserNote").SetOnlineValue("");
            return true;
        }

        /// <summary>
        /// Abfrage ob eine myZALVAREN Anmeldung vorhanden ist
        /// </summary>
        [DtmFunction("Abfrage ob eine myZALVAREN Anmeldung vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public bool GetMyZalvarenLoginState(DtmMethodArgument arg)
        {
            // The login state is read from the client's stored states, located through the
            // configured client path.
            KeyStorage keyStorage = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            bool myZalvarenLoginState = false;
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver stops the XML loader from resolving any external references in the
            // stored document.
            xmlDocument.XmlResolver = null;
            try
            {
                // A load error, a missing root element or any other exception is swallowed and
                // leaves the state false.
                xmlDocument.LoadXml(keyStorage.ReadClientStates());
                XmlElement xmlRoot = xmlDocument.DocumentElement;
                XmlElement xmlElement = xmlRoot.SelectSingleNode("LoggedIn") as XmlElement;
                if (xmlElement != null)
                {
                    // Only the exact lower-case text "true" in the LoggedIn element counts as
                    // logged in; a missing element also means false.
                    myZalvarenLoginState = xmlElement.InnerText == "true";
                }
            }
            catch
            {
            }
            // The result is stored on the context, where GetBackupAssistLabel and
            // BackupAssistPictureName read it, so this method must run before them.
            arg.Context.MyZalvarenLoggedIn = myZalvarenLoginState;
            return myZalvarenLoginState;
        }

        /// <summary>
        /// Berechtigung, dass Backups auf dem Server gespeichert werden dürfen (unbegrenzt)
        /// </summary>
        [DtmFunction("Berechtigung, dass Backups auf dem Server gespeichert werden dürfen (nicht limitiert)")]
        [UsedVariables("ArrayOfMyPolicies")]
        [UsedFunctions("")]
        public bool ReadAllowDataSystemCloudAccess(DtmMethodArgument arg)
        {
            // Both a null and an empty policy string give false without any parsing.
            string policies = arg.Variables.GetVariable("ArrayOfMyPolicies").ValueStr;
            if (policies != null && policies != "")
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                try
                {
                    // Malformed XML throws, and the empty catch below turns that into false.
                    xmlDocument.LoadXml(policies);
                    // Einzelnen myZALVAREN Policies mit abfragen
                    XmlNodeList xmlPolicies = xmlDocument.SelectNodes("ArrayOfMyPolicy/*");
                    foreach (XmlElement xmlPolicy in xmlPolicies)
                    {
                        // Returns on the first policy whose Name element matches. A policy element
                        // without a Name child makes the indexer return null, and the resulting
                        // exception also ends in false.
                        if (xmlPolicy["Name"].InnerText == "vdsAllowDataSystemCloudAccess")
                        {
                            return true;
                        }
                    }
                    // A well-formed list with no matching policy also gives false.
                    return false;
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Label für Infotext auf Seite Backup erstellen
        /// </summary>
        [DtmFunction("Label für Infotext auf Seite Backup erstellen")]
        [UsedVariables("")]
        [UsedFunctions("ReadAllowDataSystemCloudAccess")]
        public string GetBackupAssistLabel(DtmMethodArgument arg)
        {
            string serviceRecordPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            string readedText = "";

            // Reads the flag stored by GetMyZalvarenLoginState; this method does not query the
            // login state itself.
            if (arg.Context.MyZalvarenLoggedIn)
            {
                // Logged in: a fixed dictionary text. Otherwise a different text filled in with
                // the local service record path.
                readedText = arg.Dictionary.Text("authorB_sId_220518_131615");
            }
            else
            {
                readedText = arg.Dictionary.Text("authorB_sId_220518_131233", serviceRecordPath);
            }
            return readedText;
        }

        /// <summary>
        /// ColorValueFunction für Label für Infotext auf Seite Backup erstellen
        /// </summary>
        [DtmFunction("Label für Infotext auf Seite Backup erstellen")]
        [UsedVariables("")]
        [UsedFunctions("ReadAllowDataSystemCloudAccess")]
        public string BackupAssistPictureName(DtmMethodArgument arg)
        {
            string pictureName = "";

            // Picks the picture file from the stored login flag, in step with
            // GetBackupAssistLabel, so the picture and the label text always agree.
            if (arg.Context.MyZalvarenLoggedIn)
            {
                pictureName = "myZalvaren.png";
            }
            else
            {
                pictureName = "myZalvaren_ohneWolke.png";
            }
            return pictureName;
        }

        /// <summary>
        /// Ausgewählte Anhänge für Kontakt zum Kundenservice auflisten
        /// </summary>
        [DtmFunction("Ausgewählte Anhänge für Kontakt zum Kundenservice auflisten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string SeviceSupportPictureListValueFunction(DtmMethodArgument arg)
        {
            string resultText = "";
            string fileListString = arg.Variables.GetVariable("ServiceSupportPictureList").ValueStr;
            // An empty list produces an empty result, with no heading.
            if (fileListString != "")
            {
                // The heading is followed by a line break, and each entry adds another break, so a
                // blank line separates the heading from the first entry.
                resultText = arg.Dictionary.Text("authorB_sId_220926_080415") + "\r\n";
                // Entries are separated by ';' and each goes on its own line indented by four
                // spaces. For example, "a.png;b.png" gives the heading, a blank line, then "
                // a.png" and "    b.png". A trailing ';' adds an empty indented line.
                string[] fileList = fileListString.Split(';');
                for (int i = 0; i < fileList.Length; i++)
                {
                    resultText += "\r\n    " + fileList[i];
                }
            }
            return resultText;
        }

        /// <summary>
        /// Ausgewählte Serviceaufzeichnungen für Kontakt zum Kundenservice auflisten
        /// </summary>
        [DtmFunction("Ausgewählte Serviceaufzeichnungen für Kontakt zum Kundenservice auflisten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string SeviceSupportServiceRecordsListValueFunction(DtmMethodArgument arg)
        {
            string resultText = "";
            string fileListString = arg.Variables.GetVariable("ServiceSupportServiceRecordList").ValueStr;
            // Same layout as the picture list: nothing when empty, otherwise a heading, a blank
            // line and one indented line per ';'-separated entry.
            if (fileListString != "")
            {
                resultText = arg.Dictionary.Text("authorB_sId_231024_092233") + "\r\n";
                string[] fileList = fileListString.Split(';');
                for (int i = 0; i < fileList.Length; i++)
                {
                    resultText += "\r\n    " + fileList[i];
                }
            }
            return resultText;
        }

        /// <summary>
        /// Label für Service
        /// </summary>
        [DtmFunction("Label für Service")]
        [UsedVariables("")]
        [UsedFunctions("ServiceSupportGetServiceSupportInfo")]
        public string ServiceTelephoneLabel(DtmMethodArgument arg)
        {
            // The fixed string is shown only when the service-support info for index 0 comes back
            // empty.
            string telefon_sync = "+00 0000 000000";
            string text_sync = ServiceSupportGetServiceSupportInfo(arg, 0);
            if (text_sync != "")
                telefon_sync = text_sync;
            // The result is two dictionary lines, a blank line, and then the phone number.
            text_sync = arg.Dictionary.Text("authorB_sId_220628_080048") + "\r\n" +
                arg.Dictionary.Text("authorB_sId_220922_080911") + "\r\n\r\n"
                    + telefon_sync;
            return text_sync;
        }

    }
}
