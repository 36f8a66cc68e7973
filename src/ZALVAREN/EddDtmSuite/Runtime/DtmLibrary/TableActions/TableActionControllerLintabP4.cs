/*
 * Drives the linearization table page, whose points live in the LinTabX and LinTabY array
 * variables; table buttons add, edit, delete, reset, import or export points. Add and edit do not
 * change the table at once: ButtonClick stores the action in GenericTableSelectedAction, fills the
 * GenericTableLt edit variables and starts the GenericTableEditor assistant, and EditFinished
 * later reads those variables back and writes the point through a
 * LintabManagerPlicsLightPercentTable. Delete and reset write the arrays directly and then mark
 * the instance data as modified and not persistent. Selection changes keep the button states in
 * step, so only interior rows can be edited or deleted.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.TableActions
{
    using Runtime.DeviceDescription;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Variables;


    /// <summary>
    /// Every member depends on the variable names and the two flags fixed in the constructor.
    /// </summary>
    public class TableActionControllerLintabP4 : TableActionControllerBase
    {
        /// <summary>
        /// These hold the names of the scaling and physical range variables, not their values; the
        /// values are looked up in arg.Variables each time a conversion needs them.
        /// </summary>
        private string scalingMinScaled, scalingMaxScaled, minPhysical, maxPhysical;
        /// <summary>
        /// isDistanceAdjustment flips the sign of the height conversion, and isScalingVisible gates
        /// the height and scaled fields and the edit-mode checkbox.
        /// </summary>
        private bool isDistanceAdjustment, isScalingVisible;

        public TableActionControllerLintabP4(Func<string, string, string, Action<string>,string> messagebox,
            Action<string, bool> startAssistent, Func<FileDialogInfo, string> fileDialog,
            DtmMethodArgument arg, Pages pages, Page page, Runtime.DeviceDescription.Table.PageElementTable pageElement)
            : base(messagebox, startAssistent, arg, fileDialog, pages, page, pageElement)
        {
            var functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            //after the return from the functions, the values are valid and the linar vaiables exists
            functions.LinTableParameterNames(arg, out scalingMinScaled, out scalingMaxScaled, out minPhysical, out maxPhysical, out _, out _);
            isDistanceAdjustment = DtmMethodsBase.IsDistanceAdjustment(arg);
            // Scaling counts as available when the variable named for the scaled minimum exists;
            // the scaled maximum is then read without its own existence check.
            isScalingVisible = arg.Variables.Exists(scalingMinScaled);
        }

        public override bool ButtonClick(string id, int index)
        {
            bool result = false;

            // Stored for every button so that EditFinished can tell an add from an edit after the
            // assistant closes.
            arg.Variables.GetVariable("GenericTableSelectedAction").SetOnlineValue(id);
            switch (id)
            {
                case "add":
                    {
                        // A new point starts with all four edit fields at zero before the
                        // assistant opens.
                        arg.Variables.GetVariable("GenericTableLtPercent").SetOnlineValue(0);
                        arg.Variables.GetVariable("GenericTableLtLinPercent").SetOnlineValue(0);
                        arg.Variables.GetVariable("GenericTableLtHeight").SetOnlineValue(0);
                        arg.Variables.GetVariable("GenericTableLtScaled").SetOnlineValue(0);

                        PrepareAssistantPage("2089");
                        startAssistent("GenericTableEditor", false);
                    }
                    break;
                case "edit":
                    PrepareAssistantPage("userB_sId_200214_133301");
                    // Fills the edit fields from the selected row so that the assistant shows its
                    // current values.
                    PrepareAssistantParameter(index);
                    startAssistent("GenericTableEditor", false);
                    break;
                case "del":
                    // The answer can arrive through the callback or as the return value; the
                    // method reports a change (true) only when the return value is "yes".
                    if (messagebox(arg.Dictionary.Text("4204"), arg.Dictionary.Text("userA_sId_2"), "yesNo", (r) => { if (r == "yes") DeleteLinPoint(index); }) == "yes")
                    {
                        DeleteLinPoint(index);
                        result = true;
                    }
                    break;
                case "reset": 
                    if(messagebox(arg.Dictionary.Text("4204"), arg.Dictionary.Text("userA_sId_126") +"?", "yesNo", (r) => { if (r == "yes") DeleteLinTable(); }) == "yes")
                    {
                        DeleteLinTable();
                        result = true;
                    }
                    break;
                case "export":
                    if (fileDialog != null)
                        ExportTable(fileDialog(new FileSaveDialogInfo(arg.Dictionary.Text("5332"), new[] { "txt" })));
                    break;
                case "import":
                    if (fileDialog != null)
                        ImportTable(fileDialog(new FileOpenDialogInfo("", arg.Dictionary.Text("5331"), new[] { "txt" })));
                    // Import reports true even when no dialog is set or the dialog returns no
                    // path.
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reads a text file with one X Y pair per line, separated by semicolons, tabs or spaces;
        /// blank lines and lines starting with * are skipped. A malformed line aborts the import
        /// before anything is written, so the table changes only when every line parsed and at
        /// least two points were found.
        /// </summary>
        private void ImportTable(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            string[] lines = null;
            List<float> X = new List<float>();
            List<float> Y = new List<float>();

            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception ex)
            {
                messagebox?.Invoke(arg.Dictionary.Text("6451"), ex.Message, "ok", null);
                return;
            }

            if (lines != null && lines.Length > 0)
            {
                var manager = new GUI.LintabManagerPlicsLightPercentTable();
                foreach (var line in lines)
                {
                    var l1 = line.Replace(";", " ").Replace("\t", " ");
                    var l2 = l1.Replace("  ", " ");
                    // Replaces double spaces until nothing changes: "1.5;\t 20" becomes "1.5   20"
                    // and then "1.5 20", so Split yields exactly two fields.
                    for (; l2 != l1; l1 = l2, l2 = l1.Replace("  ", " ")) ;
                    l1 = l2.Trim();
                    if (l1 != "")
                    {
                        if (l1.StartsWith("*"))
                        {
                            //comment
                        }
                        else
                        {
                            var arr = l1.Split(' ');
                            if (arr.Length != 2)
                            {
                                messagebox?.Invoke(arg.Dictionary.Text("6451"), arg.Dictionary.Text("3337"), "ok", null);
                                return;
                            }
                            X.Add(DtmMethodsBase.FloatParse(arr[0]));
                            Y.Add(DtmMethodsBase.FloatParse(arr[1]));
                        }
                    }
                }

                // A single point is rejected with the same format message as a malformed file.
                if (X.Count > 1)
                {
                    manager.SetPercentTablePoints(X.ToArray(), Y.ToArray());
                    manager.WriteLintabArray(arg, true);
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
            // Reached after a successful write and after the empty-file or too-few-points
            // messages, but not after the early returns on a read failure or a bad line.
            arg.Variables.ProvDataSetState = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.Persistent = 0;
        }

        /// <summary>
        /// Writes points 0 through LastValidPoint with two decimals in invariant culture, X padded
        /// to 13 characters. For example, 12.5 and 30 give "12.50" padded with spaces to 13
        /// characters, then a space and "30.00". Import collapses those spaces, so an exported file
        /// reads back.
        /// </summary>
        private void ExportTable(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            var builder = new StringBuilder();
            var manager = new GUI.LintabManagerPlicsLightPercentTable();
            manager.ReadLintabArray(arg);
            for (int i = 0; i <= manager.LastValidPoint; i++)
                builder.AppendLine(manager.GetXPercent(i).ToString("0.00", CultureInfo.InvariantCulture).PadRight(13, ' ') + " " + manager.GetYPercent(i).ToString("0.00", CultureInfo.InvariantCulture));
            try
            {
                File.WriteAllText(path, builder.ToString());
            }
            catch(Exception ex)
            {
                messagebox?.Invoke(arg.Dictionary.Text("6451"), ex.Message, "ok", null);
            }
        }

        /// <summary>
        /// An index outside the array leaves X and Y at 0. Height is sign * (minPh - maxPh) * X /
        /// 100, and scaled is minSc + (maxSc - minSc) * Y / 100. With distance adjustment, minPh
        /// 10, maxPh 2 and X 50 give a height of 4; minSc 0, maxSc 200 and Y 25 give a scaled value
        /// of 50. EditFinished inverts both formulas.
        /// </summary>
        private void PrepareAssistantParameter(int index)
        {
            var arrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var arrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            double X = 0;
            double Y = 0;

            if (index >= 0 && index < arrayX.Variables.Count)
            {
                X = arrayX.Variables.GetItemByID(string.Format("LinTabX{0}", index)).ValueDbl;
                Y = arrayY.Variables.GetItemByID(string.Format("LinTabY{0}", index)).ValueDbl;
            }

            var minPh = arg.Variables.GetVariable(this.minPhysical).ValueDbl;
            var maxPh = arg.Variables.GetVariable(this.maxPhysical).ValueDbl;
            // Without distance adjustment the sign turns the factor into maxPh - minPh, matching
            // the divisor EditFinished uses in that case.
            var sign = isDistanceAdjustment ? 1 : -1;

            arg.Variables.GetVariable("GenericTableLtPercent").SetOnlineValue(X);
            arg.Variables.GetVariable("GenericTableLtLinPercent").SetOnlineValue(Y);
            if (isScalingVisible)
            {
                var minSc = arg.Variables.GetVariable(this.scalingMinScaled).ValueDbl;
                var maxSc = arg.Variables.GetVariable(this.scalingMaxScaled).ValueDbl;
                arg.Variables.GetVariable("GenericTableLtHeight").SetOnlineValue(sign * (minPh - maxPh) * X / 100);
                arg.Variables.GetVariable("GenericTableLtScaled").SetOnlineValue(minSc + (maxSc - minSc) * Y / 100);
            }
        }

        /// <summary>
        /// Resets both arrays to their end values: entry 0 becomes 0 and every later entry 100. It
        /// then marks the data set as modified and not persistent.
        /// </summary>
        private void DeleteLinTable()
        {
            var arrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var arrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            for (int i = 0; i < arrayX.Variables.Count; i++)
            {
                if (i == 0)
                {
                    arrayX.Variables["LinTabX" + i.ToString()].SetOfflineValue(0);
                    arrayY.Variables["LinTabY" + i.ToString()].SetOfflineValue(0);
                    arrayX.SetOfflineChanged();
                    arrayY.SetOfflineChanged();
                }
                else if (i >= 1)
                {
                    arrayX.Variables["LinTabX" + i.ToString()].SetOfflineValue(100);
                    arrayY.Variables["LinTabY" + i.ToString()].SetOfflineValue(100);
                    arrayX.SetOfflineChanged();
                    arrayY.SetOfflineChanged();
                }
            }
            arg.Variables.ProvDataSetState = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.Persistent = 0;
        }

        /// <summary>
        /// Removes a row by copying each entry after index one slot down; the final slot keeps its
        /// old value, so it then equals the slot before it.
        /// </summary>
        private void DeleteLinPoint(int index)
        {
            var arrayX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var arrayY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            // The loop stops one short of Count because each step reads entry i + 1.
            for (int i = 0; i < arrayX.Variables.Count - 1; i++)
            {
                if (i >= index)
                {
                    arrayX.Variables["LinTabX" + i.ToString()].SetOfflineValue(arrayX.Variables["LinTabX" + (i + 1).ToString()].ValueDbl);
                    arrayY.Variables["LinTabY" + i.ToString()].SetOfflineValue(arrayY.Variables["LinTabY" + (i + 1).ToString()].ValueDbl);
                    arrayX.SetOfflineChanged();
                    arrayY.SetOfflineChanged();
                }
            }
            arg.Variables.ProvDataSetState = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
            arg.Variables.Persistent = 0;
        }

        /// <summary>
        /// Handles a changed selection.  If index goes out of the allow range 
        /// the index resets to -1
        /// </summary>
        /// <param name="index">new index</param>
        public override void SelectionChanged(int index)
        {
            // Only an index greater than Rows is reset; an index equal to Rows is passed on
            // unchanged.
            if (index > TableValues.Rows)
            {
                //resets due to problem of SelectionChanged before Buttonclick
                index = -1;
            }

            base.SelectionChanged(index);

            //sets the status of the buttons according to selected index
            SetEnabled(index);
        }

        /// <summary>
        /// Set the buttons for add, edit, delete to disabled if a wrong
        /// index is passed (related to selected index)
        /// </summary>
        /// <param name="selectedIndex">selected, valid index or -1 if an invalid index is selected</param>
        public override void SetEnabled(int selectedIndex)
        {
            if (TableValues.Buttons != null)
            {
                foreach (var button in TableValues.Buttons)
                {
                    //per default set any button enabled
                    button.Enabled = true;
                    switch (button.Id)
                    {
                        case "add":     //first button is always the add button
                            // Adding is blocked once the table shows more than 32 rows.
                            if(TableValues.Rows > 32)
                            {
                                button.Enabled = false;     //there is no valid range for new lintab points
                            }
                            break;
                        case "del":     //second button is always the edit or delete button
                            // Row 0, the last row and -1 never enable these buttons; for example,
                            // with 5 rows only rows 1 to 3 can be edited or deleted.
                            if (selectedIndex <= 0 || selectedIndex >= TableValues.Rows - 1)
                            {
                                button.Enabled = false;     //if no index is selected, the button is disabled
                            }
                            break;
                        case "edit":     //second button is always the edit or delete button
                            if (selectedIndex <= 0 || selectedIndex >= TableValues.Rows - 1)
                            {
                                button.Enabled = false;     //if no index is selected, the button is disabled
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The checkbox lets the user enter height and scaled values instead of percentages;
        /// without scaling the mode is forced off, so EditFinished uses the percent fields.
        /// </summary>
        protected override void AddAdditionalEditPageControls(Page page)
        {
            if (isScalingVisible)
            {
                PageElement combobox = new PageElement
                {
                    Editable = true,
                    ID = "GenericTableLinTableEditMode",
                    Indent = 1,
                    EditSize = 4,
                    Type = PageElement.InputFieldType.CheckBox
                };

                page.PageElements.Add(combobox);
            }
            else
            {
                //just make sure, the value has a valid value.
                arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueBool = false;
            }
        }

        /// <summary>
        /// Converts the assistant's fields back into a point and writes the whole table. In linear
        /// edit mode, and only when both ranges are positive in the direction used, Y = (scaled -
        /// minScaled) / (maxScaled - minScaled) * 100 clamped to -110..110, and X = height / range
        /// * 100. For example, scaled 50 over 0..200 gives Y 25, and height 4 with minPh 10 and
        /// maxPh 2 gives X 50. Otherwise the percent fields are used as entered.
        /// </summary>
        public override void EditFinished()
        {
            var editLinear = arg.Variables.GetVariable("GenericTableLinTableEditMode").ValueBool && isScalingVisible;
            var lintab = new GUI.LintabManagerPlicsLightPercentTable();
            lintab.ReadLintabArray(arg);
            // These defaults matter only when scaling is absent, and then editLinear is false, so
            // they never reach a division.
            float minScaled=0, maxScaled=1;
            if(isScalingVisible)
            {
                minScaled = arg.Variables.GetVariable(scalingMinScaled).ValueFloat;
                maxScaled = arg.Variables.GetVariable(scalingMaxScaled).ValueFloat;
            }
            float minPh = arg.Variables.GetVariable(minPhysical).ValueFloat;
            float maxPh = arg.Variables.GetVariable(maxPhysical).ValueFloat;
            float X = arg.Variables.GetVariable("GenericTableLtPercent").ValueFloat;
            float Y = arg.Variables.GetVariable("GenericTableLtLinPercent").ValueFloat;

            if (isDistanceAdjustment)
            {
                if (editLinear && maxScaled - minScaled > 0 && minPh - maxPh > 0)
                {
                    var valH = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                    var valS = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                    Y = Math.Max(-110, Math.Min(110, (valS - minScaled) / (maxScaled - minScaled) * 100));
                    X = valH / (minPh - maxPh) * 100;
                }
            }
            else
            {
                if (editLinear && maxScaled - minScaled > 0 &&  maxPh - minPh > 0)
                {
                    var valH = arg.Variables.GetVariable("GenericTableLtHeight").ValueFloat;
                    var valS = arg.Variables.GetVariable("GenericTableLtScaled").ValueFloat;
                    Y = Math.Max(-110, Math.Min(110, (valS - minScaled) / (maxScaled - minScaled) * 100));
                    X = valH / (maxPh - minPh) * 100;
                }
            }

            // Any other stored action changes no point, but the table read above is still written
            // back.
            var sel = arg.Variables.GetVariable("GenericTableSelectedAction").ValueStr;
            if (sel == "add")
            {
                lintab.AddPercentTablePoint(X, Y);
            }
            else if (sel == "edit")
            {
                // SelectedIndex is the row that was selected when the edit button was pressed.
                lintab.SetYPercent(SelectedIndex, Y);
                lintab.SetXPercent(SelectedIndex, X);
            }
            lintab.WriteLintabArray(arg, true);
        }
    }
}
