/*
 * Base for controllers that react to button clicks and row selection on a device-description table
 * element. GetInstance picks a subclass by id and falls back to MinimalTableActionController,
 * which does nothing. The constructor stores the UI callbacks and page context and restores the
 * selected row from the "GenericTableSelectedIndex" variable; SelectionChanged writes it back.
 * CreateTableValues fills TableValues, applies the column labels and then calls SetEnabled for the
 * current row. PrepareAssistantPage rebuilds the shared "GenericTableEditPage" with one edit field
 * per visible column that names an edit parameter.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.TableActions
{
    public abstract class TableActionControllerBase
    {
        public int SelectedIndex { get => selectedIndex; }

        /// <summary>
        /// -1 means no row is selected until the variable or SelectionChanged provides one.
        /// </summary>
        protected int selectedIndex = -1;

        public bool IsUploadRequired { get; set; }

        /// <summary>
        /// Only the CreateTableValues overloads assign this, so subclasses see the table built
        /// last.
        /// </summary>
        protected DeviceDescription.Table.TableValues TableValues { get; private set; }

        protected Func<string, string, string, Action<string>, string> messagebox;
        protected Action<string, bool> startAssistent;
        protected Func<DeviceDescription.FileDialogInfo, string> fileDialog;
        protected DtmMethodArgument arg;
        protected DeviceDescription.Pages pages;
        protected DeviceDescription.Page thisPage;
        protected DeviceDescription.Table.PageElementTable pageElement;

        public TableActionControllerBase(Func<string, string, string, System.Action<string>, string> messagebox, System.Action<string, bool> startAssistent, DtmMethodArgument arg, Func<DeviceDescription.FileDialogInfo, string> fileDialog,
            DeviceDescription.Pages pages, DeviceDescription.Page page, DeviceDescription.Table.PageElementTable pageElement)
        {
            this.messagebox = messagebox;
            this.fileDialog = fileDialog;
            this.arg = arg;
            this.startAssistent = startAssistent;
            this.pageElement = pageElement;
            thisPage = page;
            this.pages = pages;

            // A new controller starts on the row last stored by SelectionChanged; if the variable
            // does not exist the index stays -1.
            InstanceVariable selndx = arg.Variables.GetVariable("GenericTableSelectedIndex");
            if (selndx != null) { 
                selectedIndex = selndx.ValueInt;
            }
        }

        public static TableActionControllerBase GetInstance(string id, Func<string, string, string, System.Action<string>, string> messagebox, System.Action<string, bool> startAssistent, Func<DeviceDescription.FileDialogInfo, string> fileDialog, 
            DtmMethodArgument arg, DeviceDescription.Pages pages, DeviceDescription.Page page, DeviceDescription.Table.PageElementTable pageElement)
        { 
            // Both Lintab P4 and P2 ids share one controller; any other id, including null, gets
            // the minimal controller.
            switch(id)
            {
                case "LintabEditP4":
                case "LintabEditP2":
                    return new TableActionControllerLintabP4(messagebox, startAssistent, fileDialog, arg, pages, page, pageElement);
                case "LintabEditMet":
                    return new TableActionControllerLintabMet(messagebox, startAssistent, fileDialog, arg, pages, page, pageElement);
                default:
                    return new MinimalTableActionController(messagebox, startAssistent, fileDialog, arg,  pages, page, pageElement);
            }    
        }

        public virtual void SelectionChanged(int index)
        {
            selectedIndex = index;
            // If the variable is missing, only the field is updated.
            arg.Variables.GetVariable("GenericTableSelectedIndex")?.SetOfflineValue(index);
        }


        protected virtual void PrepareAssistantPage(string pageTitleId = null)
        {
            // The page is looked up by name and changed in place: each call clears it and adds the
            // subclass controls first, then one field per qualifying column.
            DeviceDescription.Page page = pages.getPageByName("GenericTableEditPage");
            if (pageTitleId != null)
            {
                page.HeaderId = pageTitleId; 
            }
            page.PageElements.Clear();

            AddAdditionalEditPageControls(page);

            foreach (var column in pageElement.Columns)
            { 
                bool visible = true;
                DeviceDescription.ElementProperty prop = column.PropertyList.GetItemByName("Visible");
                // Visibility is computed only when the Visible property is a method property;
                // otherwise the column counts as visible.
                if (prop is DeviceDescription.ElementPropertyMethod) {
                    visible = (bool)(prop as DeviceDescription.ElementPropertyMethod).GetValue(arg.Context, arg.Variables, arg.Dictionary, "", arg.BlockNo, arg.ParameterList, arg.AssistantMode, true);
                }

                // A column gets a field only if it is visible, names an edit parameter and passes
                // CheckEditParameter, which subclasses can override to filter.
                if (visible && !string.IsNullOrEmpty(column.EditParameter) && CheckEditParameter(column.EditParameter)) { 
                    var pe = new DeviceDescription.PageElement();
                    pe.Editable = true;
                    pe.ID =  column.EditParameter;
                    pe.Indent = 1;
                    pe.EditSize = 0; //standard width
                    var p = arg.ParameterList.Items.GetItemByName(column.EditParameter);
                    pe.Format = (int)p.GetPropertyValue("Format", 4);
                    pe.Type = DeviceDescription.PageElement.InputFieldType.TextBox;
                    // A parameter that has a ListFunction property is edited through a list box
                    // instead of a text box.
                    if (p.PropertyList.GetItemByName("ListFunction") != null)
                    {
                        pe.Type = DeviceDescription.PageElement.InputFieldType.ListBox;
                    }
                    
                    page.PageElements.Add(pe);
                }
            }
        }

        protected virtual bool CheckEditParameter(string name)
        {
            return true;
        }

        public DeviceDescription.Table.TableValues CreateTableValues(DtmMethodArgument arg)
        {
            // The element's value function is invoked through the function set of the context
            // namespace; a result that is not TableValues leaves the property null and skips
            // labelling and SetEnabled.
            var functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            TableValues = functions.InvokeFunction(pageElement.ValueFunction, arg) as DeviceDescription.Table.TableValues;
            if (TableValues != null)
            {
                functions.SetTableControlLabels(arg, TableValues, pageElement);
                SetEnabled(SelectedIndex);
            }
            return TableValues;
        }

        /// <summary>
        /// Same labelling and enabling as the other overload, but with values supplied by the
        /// caller instead of computed.
        /// </summary>
        public DeviceDescription.Table.TableValues CreateTableValues(DtmMethodArgument arg, DeviceDescription.Table.TableValues tableValues)
        {
            var functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            TableValues = tableValues;

            if (TableValues != null)
            {
                functions.SetTableControlLabels(arg, TableValues, pageElement);
                SetEnabled(SelectedIndex);
            }

            return TableValues;
        }

        public abstract bool ButtonClick(string id, int index);
        public abstract void SetEnabled(int selectedIndex);
        public abstract void EditFinished();

        protected virtual void AddAdditionalEditPageControls(DeviceDescription.Page page) { }
    }
    
    /// <summary>
    /// Used for every id GetInstance does not recognise: no button is handled and no state changes.
    /// </summary>
    public class MinimalTableActionController : TableActionControllerBase
    {
        public MinimalTableActionController(Func<string, string, string, System.Action<string>, string> messagebox, System.Action<string, bool> startAssistent, Func<DeviceDescription.FileDialogInfo, string> fileDialog,
            DtmMethodArgument arg, DeviceDescription.Pages pages, DeviceDescription.Page page, DeviceDescription.Table.PageElementTable pageElement) 
            : base(messagebox, startAssistent, arg, fileDialog, pages, page, pageElement)
        {}

        public override bool ButtonClick(string id, int index)
        {
            return false;
        }

        public override void EditFinished()
        {
            
        }

        public override void SetEnabled(int selectedIndex)
        {
            
        }
    }
}
