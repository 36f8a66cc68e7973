/*
 * Drives the buttons and point editor of a linearisation table held in the LinTabX and LinTabY
 * arrays of an "LT" block. The constructor resolves the block number, the names of the scaling and
 * physical-range variables, and two display flags. ButtonClick records the chosen action and fills
 * the GenericTable* variables before starting the "GenericTableEditor" assistant. EditFinished
 * later reads those variables back and, in scaled mode, converts them to percent. It then writes
 * the point through LintabManagerPlicsLightPercentTable. Delete and reset change the arrays
 * directly as offline values, and import and export use two-column text files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.TableActions
{
    public class TableActionControllerLintabMet : TableActionControllerBase
    {
        /// <summary>
        /// These four fields hold variable names, not values; the values are read from the "FB"
        /// block each time they are needed.
        /// </summary>
        private string scalingMinScaled;
        private string scalingMaxScaled;
        private string minPhysical;
        private string maxPhysical;
        private bool isDistanceAdjustment;
        private bool isScalingVisible;
        /// <summary>
        /// Read once from FbLinearisationTypeSel during construction and not refreshed, so every
        /// later read and write targets this block.
        /// </summary>
        private int linTabBlockNo;
        
        public TableActionControllerLintabMet(Func<string, string, string, Action<string>, string> messagebox, Action<string, bool> startAssistent, 
            Func<FileDialogInfo, string> fileDialog, DtmMethodArgument arg, Pages pages, Page page, PageElementTable pageElement) :
            base(messagebox, startAssistent, arg, fileDialog, pages, page, pageElement)
        {
            // The functions of the context's namespace must be a MetScanPrMethods; otherwise the
            // cast yields null and the next call throws.
            var metFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            string unusedName1, unusedName2;
            metFunctions.LinTableParameterNames(arg,out scalingMinScaled,out scalingMaxScaled,out minPhysical,out maxPhysical,out unusedName1,out unusedName2);
            isDistanceAdjustment = MetScanPrMethods.IsMetDistanceAdjustment(arg);
            isScalingVisible = metFunctions.ScaledLinTabVisible(arg);
            linTabBlockNo = arg.Variables.GetVariable("FbLinearisationTypeSel","FB",arg.BlockNo).ValueInt;
        }

        /// <summary>
        /// Returns true when the caller should redraw the table at once. That happens after a
        /// blocking yes on delete or reset, and after every import attempt.
        /// </summary>
        public override bool ButtonClick(string id, int index)
        {
            var refresh = false;
            // Stored so EditFinished can tell, after the assistant closes, whether to append a
            // point or overwrite the selected one.
            arg.Variables.GetVariable("GenericTableSelectedAction").ValueStr = id;
            switch (id)
            {
                case "add":
                    // A new point starts with all four editor fields at zero instead of values
                    // left over from an earlier edit.
                    arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = 0;
                    arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = 0;
                    arg.Variables.GetVariable("GenericTableLtHeight").ValueDbl = 0;
                    arg.Variables.GetVariable("GenericTableLtScaled").ValueDbl = 0;
                    PrepareAssistantPage();
                    startAssistent("GenericTableEditor", false);
                    break;
                case "del":
                    var choice_del = messagebox(arg.Dictionary.Text("4204"), arg.Dictionary.Text("axel_sId_2"), "yesNo",
                        r =>
                        {
                            if (r == "yes")
                                DeleteLinPoint(index);
                        });
                    // The callback covers a dialog that answers later, the returned answer a
                    // blocking dialog; both remove only the selected point.
                    if (choice_del == "yes")
                    {
                        DeleteLinPoint(index);
                        refresh = true;
                    }
                    break;
                case "edit":
                    PrepareAssistantPage();
                    PrepareAssistantParameter(index);
                    startAssistent("GenericTableEditor", false);
                    break;
                case "reset":
                    var choice_reset = messagebox(arg.Dictionary.Text("4204"), arg.Dictionary.Text("axel_sId_126") + "?",
                        "yesNo", r =>
                        {
                            if (r == "yes")
                                DeleteLinTable();
                        });
                    if (choice_reset == "yes")
                    {
                        DeleteLinTable();
                        refresh = true;
                    }
                    break;
                case "export":
                    // A cancelled dialog returns an empty or null path, which ExportTable ignores.
                    if (fileDialog != null)
                        ExportTable(fileDialog(new FileSaveDialogInfo(arg.Dictionary.Text("5332"), new[] {"txt"})));
                    break;
                case "import":
                    if (fileDialog != null)
                        ImportTable(fileDialog(new FileOpenDialogInfo("", arg.Dictionary.Text("5331"), new[] {"txt"})));
                    // Set even when the dialog was cancelled or the import failed; the redraw then
                    // shows the unchanged table.
                    refresh = true;
                    break;
            }
            return refresh;
        }

        public override void SelectionChanged(int index)
        {
            // An index beyond the row count becomes -1, meaning no selection, which disables del
            // and edit in SetEnabled.
            if (index > TableValues.Rows)
            {
                index = -1;
            }
            base.SelectionChanged(index);
            SetEnabled(index);
        }

        /// <summary>
        /// Expects lines of exactly two numbers, X percent then Y percent, separated by spaces,
        /// tabs or semicolons; blank lines and lines starting with '*' are skipped. One malformed
        /// line aborts the whole import without writing anything, and fewer than two points are
        /// rejected.
        /// </summary>
        private void ImportTable(string path)
        {
            if (string.IsNullOrEmpty(path)) 
                return;
            string[] lineinput = null;
            List<float> xpercentlist = new List<float>();
            List<float> ypercentlist = new List<float>();
            try
            {
                lineinput = File.ReadAllLines(path);
            }
            catch (Exception e)
            {
                messagebox?.Invoke(arg.Dictionary.Text("6451"), e.Message, "ok", null);
                return;
            }
            if (lineinput != null && lineinput.Length > 0)
            {
                LintabManagerPlicsLightPercentTable lin = new LintabManagerPlicsLightPercentTable();
                foreach (var line in lineinput)
                {
                    // Example: "10;\t20" becomes "10  20"; the loop below then reduces it to "10
                    // 20".
                    var linewrk = line.Replace(";", " ").Replace("\t", " ");
                    var linewrk2 = linewrk.Replace("  ", " ");
                    // A single Replace pass turns four spaces into two, so it is repeated until
                    // the text no longer changes.
                    while (linewrk2 != linewrk)
                    {
                        linewrk = linewrk2;
                        linewrk2 = linewrk.Replace("  ", " ");
                    }
                    linewrk = linewrk2.Trim();
                    if (linewrk != "")
                    {
                        // Checked after trimming, so indented comment lines are skipped too.
                        if (linewrk.StartsWith("*"))
                            continue;
                        var vals = linewrk.Split(' ');
                        if (vals.Length != 2)
                        {
                            messagebox?.Invoke(arg.Dictionary.Text("6451"), arg.Dictionary.Text("3337"), "ok", null);
                            return;
                        }
                        xpercentlist.Add(DtmMethodsBase.FloatParse(vals[0]));
                        ypercentlist.Add(DtmMethodsBase.FloatParse(vals[1]));
                    }
                }
                // With zero or one point the table stays untouched and only the error message is
                // shown.
                if (xpercentlist.Count > 1)
                {
                    lin.SetPercentTablePoints(xpercentlist.ToArray(), ypercentlist.ToArray());
                    lin.WriteLintabArray(arg, linTabBlockNo, true);
                }
                else
                {
                    messagebox?.Invoke(arg.Dictionary.Text("6451"), arg.Dictionary.Text("3337"), "ok", null);
                }
            }
            else
            {
                messagebox?.Invoke(arg.Dictionary.Text("6451"), arg.Dictionary.Text("3337"), "ok", null);
            }
        }

        /// <summary>
        /// Writes points 0 through LastValidPoint, one per line. X is padded to 13 characters,
        /// followed by a space and Y, both with two decimals and a dot separator. For example, 12.5
        /// and 80 give "12.50", nine spaces, then "80.00". ImportTable collapses those spaces back
        /// to one, so an exported file can be imported again.
        /// </summary>
        private void ExportTable(string path)
        {
            if (string.IsNullOrEmpty(path)) 
                return;
            StringBuilder sb = new StringBuilder();
            LintabManagerPlicsLightPercentTable lin = new LintabManagerPlicsLightPercentTable();
            lin.ReadLintabArray(arg, linTabBlockNo);
            for (int i = 0; i <= lin.LastValidPoint; i++)
            {
                sb.AppendLine(lin.GetXPercent(i).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).PadRight(13, ' ') + " " + lin.GetYPercent(i).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
            // The text is built completely before writing, so a write error only shows its message
            // and the table itself is never touched.
            try
            {
                File.WriteAllText(path, sb.ToString());
            }
            catch (Exception e)
            {
                messagebox?.Invoke(arg.Dictionary.Text("6451"), e.Message, "ok", null);
            }
        }

        /// <summary>
        /// Sets entry 0 to 0/0 and every later entry to 100/100, which leaves a straight line from
        /// 0 to 100 percent. The element keys "LinTabX"+i and "LinTabY"+i assume each element is
        /// named by its position.
        /// </summary>
        private void DeleteLinTable()
        {
            var linTabXVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabX","LT",linTabBlockNo);
            var linTabYVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabY","LT",linTabBlockNo);

            for (int i = 0; i < linTabXVar.Variables.Count; i++)
            {
                if (i == 0)
                {
                    linTabXVar.Variables["LinTabX" + i].SetOfflineValue(0);
                    linTabYVar.Variables["LinTabY" + i].SetOfflineValue(0);
                    linTabXVar.SetOfflineChanged();
                    linTabYVar.SetOfflineChanged();
                }
                else if (i >= 1)
                {
                    linTabXVar.Variables["LinTabX" + i].SetOfflineValue(100);
                    linTabYVar.Variables["LinTabY" + i].SetOfflineValue(100);
                    linTabXVar.SetOfflineChanged();
                    linTabYVar.SetOfflineChanged();
                }
            }
            // Marks the data set as changed after its values are rewritten.
            arg.Variables.ProvDataSetState = InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.Persistent = 0;
        }
        
        /// <summary>
        /// Copies point index into the editor fields; an index outside the array leaves both
        /// percents at 0.
        /// </summary>
        private void PrepareAssistantParameter(int index)
        {
            var linTabXVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabX","LT",linTabBlockNo);
            var linTabYVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabY","LT",linTabBlockNo);
            double linTableX = 0;
            double linTableY = 0;
            if (index >= 0 && index < linTabXVar.Variables.Count)
            {
                linTableX = linTabXVar.Variables.GetItemByID($"LinTabX{index}").ValueDbl;
                linTableY = linTabYVar.Variables.GetItemByID($"LinTabY{index}").ValueDbl;
            }
            // These locals shadow the fields; this.minPhysical and this.maxPhysical are the
            // variable names being looked up.
            double minPhysical = arg.Variables.GetVariable(this.minPhysical, "FB", arg.BlockNo).ValueDbl;
            double maxPhysical = arg.Variables.GetVariable(this.maxPhysical, "FB", arg.BlockNo).ValueDbl;
            // Distance adjustment expects min physical above max. The sign makes the height
            // positive in both layouts: with min 10, max 0 and X=50 the height is (10-0)*50/100=5.
            // Without distance adjustment, min 0 and max 10 give -1*(0-10)*50/100=5.
            var distSign = isDistanceAdjustment ? 1 : -1;
            
            arg.Variables.GetVariable("GenericTableLtPercent").ValueDbl = linTableX;
            arg.Variables.GetVariable("GenericTableLtLinPercent").ValueDbl = linTableY;
            if (isScalingVisible)
            {
                double minScaled = arg.Variables.GetVariable(scalingMinScaled, "FB", arg.BlockNo).ValueDbl;
                double maxScaled = arg.Variables.GetVariable(scalingMaxScaled, "FB", arg.BlockNo).ValueDbl;
                arg.Variables.GetVariable("GenericTableLtHeight").ValueDbl = distSign * (minPhysical - maxPhysical) * linTableX / 100;
                // Maps Y percent linearly onto the scaled range: with 4..20 and Y=25 the scaled
                // value is 4+16*25/100=8.
                arg.Variables.GetVariable("GenericTableLtScaled").ValueDbl = minScaled + (maxScaled - minScaled) * linTableY / 100;
            }
        }
        
        /// <summary>
        /// The edit-mode radio button is offered only when scaling is visible. Otherwise the mode
        /// is forced false, so EditFinished uses the percent fields.
        /// </summary>
        protected override void AddAdditionalEditPageControls(Page page)
        {
            if (isScalingVisible)
            {
                var pageElement = new PageElement();
                pageElement.Editable = true;
                pageElement.ID = "GenericTableLinTableEditMode";
                pageElement.Indent = 1;
                pageElement.EditSize = 4;
                pageElement.Type = PageElement.InputFieldType.RadioButton;
                page.PageElements.Add(pageElement);
            }
            else
            {
                arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueBool = false;
            }
        }

        /// <summary>
        /// Moves each entry after index one slot down, overwriting entry index. The last entry
        /// keeps its value and so appears twice: with 5 entries and index 2, entries 2 and 3 take 3
        /// and 4, and entry 4 stays.
        /// </summary>
        private void DeleteLinPoint(int index)
        {
            var linTabXVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabX", "LT", linTabBlockNo);
            var linTabYVar = (InstanceVariableArray) arg.Variables.GetVariable("LinTabY", "LT", linTabBlockNo);
            for (int i = 0; i < linTabXVar.Variables.Count - 1; i++)
            {
                if (i >= index)
                {
                    linTabXVar.Variables["LinTabX" + i].SetOfflineValue(linTabXVar.Variables["LinTabX" + (i + 1)].ValueDbl);
                    linTabYVar.Variables["LinTabY" + i].SetOfflineValue(linTabYVar.Variables["LinTabY" + (i + 1)].ValueDbl);
                    linTabXVar.SetOfflineChanged();
                    linTabYVar.SetOfflineChanged();
                }
            }
        }

        /// <summary>
        /// Reverses PrepareAssistantParameter. The percent fields are used as entered unless scaled
        /// edit mode is on and both ranges are positive in the expected direction. In that case X
        /// and Y are recomputed from the height and scaled fields.
        /// </summary>
        public override void EditFinished()
        {
            var editModeScaled = arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueBool && isScalingVisible;
            LintabManagerPlicsLightPercentTable lin = new LintabManagerPlicsLightPercentTable();
            lin.ReadLintabArray(arg, linTabBlockNo);
            // editModeScaled already requires isScalingVisible, so these defaults never enter the
            // conversions below.
            float scaledMin = 0, scaledMax = 1;
            if (isScalingVisible)
            {
                scaledMin = arg.Variables.GetVariable(scalingMinScaled, "FB", arg.BlockNo).ValueFloat;
                scaledMax = arg.Variables.GetVariable(scalingMaxScaled, "FB", arg.BlockNo).ValueFloat;
            }
            float minValPhysical = arg.Variables.GetVariable(minPhysical, "FB", arg.BlockNo).ValueFloat;
            float maxValPhysical = arg.Variables.GetVariable(maxPhysical, "FB", arg.BlockNo).ValueFloat;
            float linVal = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
            float distVal = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;

            // A zero or inverted range skips the conversion, which avoids dividing by zero; the
            // percent fields then stand.
            if (isDistanceAdjustment && editModeScaled && scaledMax - scaledMin > 0 && minValPhysical - maxValPhysical > 0)
            {
                var linScaledVal = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                var distScaledVal = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                // Y is clamped to ±110 percent, X is not. Example: scaled range 4..20 and scaled
                // value 8 give (8-4)/16*100=25; height 5 with min 10 and max 0 gives 5/10*100=50.
                distVal = (float) Math.Max(-110, Math.Min(110, (distScaledVal - scaledMin) / (scaledMax - scaledMin) * 100));
                linVal = (linScaledVal) / (minValPhysical - maxValPhysical) * 100;
            }
            else if(!isDistanceAdjustment && editModeScaled && scaledMax - scaledMin > 0 && maxValPhysical - minValPhysical > 0)
            {
                var linScaledVal = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                var distScaledVal = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                distVal = (float) Math.Max(-110, Math.Min(110, (distScaledVal - scaledMin) / (scaledMax - scaledMin) * 100));
                linVal = (linScaledVal) / (maxValPhysical - minValPhysical) * 100;
            }
            var selectedValue = arg.Variables.GetVariable("GenericTableSelectedAction").ValueStr;
            // Any other stored action writes the table back unchanged.
            if (selectedValue == "add")
            {
                lin.AddPercentTablePoint(linVal,distVal);
            }
            else if (selectedValue == "edit")
            {
                // SelectedIndex comes from the base class, which is set through SelectionChanged.
                lin.SetYPercent(SelectedIndex, distVal);
                lin.SetXPercent(SelectedIndex, linVal);
            }
            lin.WriteLintabArray(arg, linTabBlockNo, true);
        }

        /// <summary>
        /// Each button is first enabled and then restricted. add turns off above 32 rows. del and
        /// edit turn off with no selection and on the first and last rows, so the end points cannot
        /// be deleted or edited here. With 5 rows only rows 1 to 3 qualify.
        /// </summary>
        public override void SetEnabled(int selectedIndex)
        {
            if(TableValues.Buttons != null)
            {
                foreach (var button in TableValues.Buttons)
                {
                    button.Enabled = true;
                    switch (button.Id)
                    {
                        case "add":
                            if (TableValues.Rows > 32)
                                button.Enabled = false;
                            break;
                        case "del":
                            if (selectedIndex == 0 || selectedIndex >= TableValues.Rows - 1 || selectedIndex < 0)
                                button.Enabled = false;
                            break;
                        case "edit":
                            if (selectedIndex == 0 || selectedIndex >= TableValues.Rows - 1 || selectedIndex < 0)
                                button.Enabled = false;
                            break;
                        default: break;
                    }
                }
            }
        }
    }
}
