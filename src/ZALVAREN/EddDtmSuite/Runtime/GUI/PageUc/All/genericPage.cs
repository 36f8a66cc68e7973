/*
 * Builds a parameter page at run time from a Page description and keeps it in step with the device
 * data. AddInitialisation reads the page and its elements, creates one sg control per element,
 * stores the controls in order in editFields and wires their change events to
 * editFields_OnChanged. updateFields recomputes each control's label, visibility, enabled state,
 * value, validation state and position; initialisation, user edits, lock and status changes and
 * many ServiceCallback branches all call it. Controls backed by dynamic parameters are also
 * refreshed by updateFieldsDynamic from the XML that ServiceCallback last received.
 * AddInitialisation must run first to fill the shared arrays and nextFieldIdx, and
 * ignoreChangeEvents stays true while code writes control values so those writes do not loop back
 * into editFields_OnChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.TableActions;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All
{
    using ArrPageElement = System.Collections.Generic.List<ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.PageElement>;

    /// <summary>
    /// Dynamic Usercontrol for Page Loader / Parameter Model
    /// </summary>
    public class genericPage : specialPagePict
    {

        /// <summary>
        /// Capacity of the three parallel field arrays. AddInitialisation stores each created
        /// control at the next free index and never grows the arrays, so one page can hold at most
        /// this many controls.
        /// </summary>
        public const int MaxFields = 100;
        /// <summary>
        /// Pixel height of one text row. updateFields multiplies it by a note's line count, and the
        /// constructor derives marginBottomUnitSize from it.
        /// </summary>
        private const int sgControlStandardHeight = 16; // height if not set otherwise
        /// <summary>
        /// Index i here matches edfIsVisible[i] and edfMarginBottom[i]. Because entries are stored
        /// without gaps, the resize and table-height loops stop at the first null entry.
        /// </summary>
        protected sgBaseControl[] editFields; ///< fields/controls of the page: append from index 0
        /// <summary>
        /// Written when a control is created and again on every updateFields pass.
        /// genericPage_Resize and SetTableHeight read it to skip hidden controls when they restack
        /// the page.
        /// </summary>
        private Boolean[] edfIsVisible; ///< visible state of fields
        /// <summary>
        /// Set by updateFields from the element's MarginBottom property times marginBottomUnitSize,
        /// and added again by genericPage_Resize so a resize keeps the same gaps.
        /// </summary>
        private Int32[] edfMarginBottom; ///< bottom margin
        /// <summary>
        /// Count of stored controls. The refresh, apply and clear loops run up to this bound.
        /// AddInitialisation resets it to zero after clearFields has emptied the slots.
        /// </summary>
        private int nextFieldIdx; ///< fill index of editFields array
        private Int32 marginLeft; ///< minimal distance between panel.Left and control.Left
        private Int32 marginRight; ///< minimal distance between panel.Right and control.Right
        private Int32 marginTop; ///< minimal distance between panel.Top and first control.Top
        private Int32 space; /// left space between each controls
        /// <summary>
        /// Same object as pg after AddInitialisation. Handlers use it to find the PageElement
        /// behind a control from the control's Tag (the element ID) and its BlockNo.
        /// </summary>
        private Page page;
        /// <summary>
        /// updateFields sets it while it writes control values and clears it when it ends, so
        /// programmatic assignments do not count as user edits.
        /// </summary>
        private Boolean ignoreChangeEvents = true; ///< Because of callbacks from control initialization
        /// <summary>
        /// Last dynamic values received in ServiceCallback. updateFieldsDynamic looks up its DynVal
        /// children, and it is passed to every ActionFunction call on the host.
        /// </summary>
        private XmlElement dynInfo; ///< Holds Page Dynamic Information
        /// <summary>
        /// When true, updateFields disables the controls it checks regardless of parameter state,
        /// in the same way as the locked flag.
        /// </summary>
        private bool pageDisabled; /// < for <Page Enabled="0"
        /// <summary>
        /// Also set when any field parameter or any used variable is marked Dynamic. While false,
        /// updateFields and ServiceCallback skip updateFieldsDynamic.
        /// </summary>
        private Boolean bOnlineDataRequired = false; ///< if true than .ConnectionCallback handles Page.Dyninfo
        /// <summary>
        /// Only text boxes created for Dynamic parameters are added, and updateFieldsDynamic casts
        /// each entry back to sgTextBox.
        /// </summary>
        private ArrayList alOnlineDataSgTextBox; /// < hold list of sgTexBoxes for online updates 
        /// <summary>
        /// Pixels per unit of an element's MarginBottom value. The constructor computes it once.
        /// </summary>
        private float marginBottomUnitSize;
        /// <summary>
        /// Controller for the page's table element. AddInitialisation creates it for each Table
        /// element, clearFields drops it, and the table handlers and the table branch of
        /// updateFields use it.
        /// </summary>
        private TableActionControllerBase tableAction;
        private System.ComponentModel.Container components = null;

        #region Construction & Initialization

        /// <summary>
        /// Konstructs Methods and Languages 
        /// </summary>
        public genericPage()
        {
            // Designer setup runs first so the inherited panels exist before any field is placed
            // on them.
            InitializeComponent();
            // A default context is created here. The handlers later read its function namespace,
            // picture path and mode flags.
            context = new DtmContext();
            // All three arrays have MaxFields slots and share their indexes.
            editFields = new sgBaseControl[MaxFields];
            edfIsVisible = new Boolean[MaxFields];
            edfMarginBottom = new Int32[MaxFields];

            // Layout margins come from SpecialPage constants. They are used both when controls are
            // first placed and whenever they are restacked.
            marginLeft = SpecialPage.FieldsMarginLeft;
            marginTop = SpecialPage.FieldsMarginTop;
            marginRight = SpecialPage.FieldsMarginRight;
            space = SpecialPage.FieldsSpace;
            ignoreChangeEvents = true;
            locked = false;
            bOnlineDataRequired = false;
            alOnlineDataSgTextBox = new ArrayList();
            // One MarginBottom unit is a tenth of a standard row plus spacing. For example, if
            // FieldsSpace were 4, one unit is (16 + 4) / 10 = 2 pixels, so a MarginBottom of 5
            // adds 10 pixels below the control.
            marginBottomUnitSize = (sgControlStandardHeight + SpecialPage.FieldsSpace) / 10f;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not on the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base class then releases its own panels and controls.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlHd.SuspendLayout();

            this.panelPict.SuspendLayout();

            this.SuspendLayout();
            // panelParameter
            // 
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(432, 124);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(432, 24);
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            this.panelPict.Size = new System.Drawing.Size(432, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(368, 200);
            // 
            // genericPage
            // 
            this.Name = "genericPage";
            this.Size = new System.Drawing.Size(432, 348);

            this.Resize += new System.EventHandler(this.genericPage_Resize);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);

            this.ResumeLayout(false);
        }

        #endregion
        #endregion

        /// <summary>
        /// OnSelected Event: display selected Elements Image
        /// </summary>
        /// <param name="sender">sender-class</param>
        /// <param name="e">Eventargs</param>
        private void editFields_OnSelected(object sender, EventArgs e)
        {
            // Finds the element behind the focused control from its Tag (the element ID) and its
            // block number, and shows that element's picture in the page header. Controls without
            // a matching element change nothing.
            PageElement pe = page.getFieldById(((Control)sender).Tag.ToString(), ((sgBaseControl)sender).BlockNo);
            if (pe != null) this.showPicture(pe.ID);
        }

        /// <summary>
        /// Restacks the visible controls from the top margin and resizes every control to the
        /// clamped panel width. It then recomputes the minimal page height and raises
        /// OnMinimalSizeChanged only when that height changed. It uses the visibility and bottom
        /// margins last stored by updateFields and evaluates no page properties itself.
        /// </summary>
        private void genericPage_Resize(object sender, EventArgs e)
        {
            // top is the running y position. height ends as the bottom edge of the last visible
            // control, including its bottom margin.
            int top = marginTop; // next y (top) position for automatic layout
            int height = marginTop; // required height for automatic layout

            if (editFields != null)
            {
                // calc width
                //----------------------
                int width = panelParameter.Width;
                // Width is clamped between the current minimal width and
                // SpecialPage.FieldsMaxWidth. For example, a 300 pixel panel with a 400 pixel
                // minimum gives 400, and each control then gets 400 minus both side margins.
                if (width < minimalSize.Width)
                    width = minimalSize.Width;
                if (width > SpecialPage.FieldsMaxWidth)
                    width = SpecialPage.FieldsMaxWidth;

                for (int i = 0; i < editFields.Length; i++)
                {

                    // Controls are stored without gaps, so the first empty slot marks the end of
                    // the list.
                    if (editFields[i] == null) break;
                    editFields[i].Width = (width - marginLeft - marginRight);
                }
                //----------------------
                for (int i = 0; i < editFields.Length; i++)
                {
                    if (editFields[i] == null) break;
                    editFields[i].Width = (width - marginLeft - marginRight);
                    // Hidden controls keep their old Top and take no vertical space.
                    if (edfIsVisible[i])
                    {
                        editFields[i].Top = top;
                        // CalculateHeight may change the control's own height for auto-height
                        // controls, so it runs before the bottom margin is added.
                        top += CalculateHeight(i);
                        top += edfMarginBottom[i];
                        height = top;
                    }
                }
                // The header panel counts toward the page's required height.
                height = height + pnlHd.Height;

                // xmlUpdateFields can handle changed heights
                if (pictureHeader.Image != null) height += panelPict.Height; // add image height 

                // Table controls grow into the space left in the parent. Without a parent there is
                // nothing to fill, so table heights stay as they are.
                if (this.Parent != null)
                    SetTableHeight(this.Parent.Height, ref height);

                // do not but not to frequently calls (controlsReqHeight is also max height)
                // no initial statement in event handler deklaration: resize on each visible property assignment
                if (minimalSize.Height != height)
                {
                    // Raising the event only on a real change limits repeated notifications, since
                    // each assignment to a control's visibility can fire another resize.
                    minimalSize.Height = height;
                    OnMinimalSizeChanged();
                }
            }
        } // genericPage_Resize

        /// <summary>
        /// Gives each visible table control the parent height left after the other controls, but at
        /// least its required height, and moves each later non-table control down by the heights
        /// already given to tables. controlsReqHeight grows by each table's required height so the
        /// caller's minimal size covers it. Example: parent 600, other controls 300, buttons need
        /// 150 (raised to 200): the table gets 300, controlsReqHeight becomes 500, and later
        /// controls move down 300.
        /// </summary>
        private void SetTableHeight(int pageHeight, ref int controlsReqHeight)
        {
            if (editFields != null)
            {
                int tableAdditionalHeight = 0;

                for (int i = 0; i < editFields.Length; i++)
                {
                    if (editFields[i] == null) break;

                    // A hidden table is treated like an ordinary control and only shifts along
                    // with the tables above it.
                    var ct = edfIsVisible[i] ? editFields[i] as GenericTableControl : null;
                    if (ct != null)
                    {
                        // Compute size !
                        ct.RecalcLayout();

                        // RecalcLayout ran just before, so RequiredHeightForButtons reflects the
                        // table's current content. The minimum is raised to 200 pixels.
                        int requiredHeight = ct.RequiredHeightForButtons;
                        if (requiredHeight < 200)
                            requiredHeight = 200; //at least 200 for 5 rows

                        // The remaining space can be small or negative when the other controls
                        // already exceed the parent height. In that case the minimum height
                        // applies.
                        int tableHeight = pageHeight - controlsReqHeight;
                        if (tableHeight < requiredHeight)
                            tableHeight = requiredHeight; //at least 200 for 5 rows
                        ct.Height = tableHeight;
                        controlsReqHeight += requiredHeight;

                        tableAdditionalHeight += tableHeight;
                    }
                    else
                    {
                        // Controls after a table move down by the total height given to the tables
                        // above them, because their Top was computed with each auto-height table
                        // counted only as spacing.
                        editFields[i].Top += tableAdditionalHeight;
                    }
                }
            }
        }

        /// <summary>
        /// calc height of control: sgLabel automatically sets own height
        /// </summary>
        /// <param name="i">Element index</param>
        /// <returns>calculated height</returns>
        private int CalculateHeight(int i)
        {
            // Returns the vertical space a control needs, including the spacing after it.
            // Auto-height controls are laid out and resized to RequiredHeight. An auto-height
            // table counts only spacing, because SetTableHeight sizes it later. Other controls use
            // their current Height. Example: with spacing 4 and an auto label needing 32 pixels,
            // the label is set 32 high and 36 is returned.
            int additionalHeight;

            IControlSize csEditField = editFields[i] as IControlSize;
            if (csEditField != null && csEditField.UseAutoLabelHeight)
            {
                if (editFields[i] is GenericTableControl)
                {
                    additionalHeight = space;
                }
                else
                {
                    editFields[i].RecalcLayout();

                    additionalHeight = csEditField.RequiredHeight + space;
                    editFields[i].Height = csEditField.RequiredHeight; // adjust field control height 
                }
            }
            else
                additionalHeight = editFields[i].Height + space;

            return additionalHeight;
        }
        /// <summary>
        /// called on EditFields OnChanged event. Free items invokes onFreeValueAction 
        /// </summary>
        /// <param name="sender">IFieldControll-instance</param>
        /// <param name="e">void</param>
        private void editFields_OnChanged(object sender, EventArgs e)
        {
            // Writes a user change into the device data. It finds the element behind the sender,
            // takes the block type from the parameter's BlockType property (or none), converts the
            // control's value to the string ChangeVariable takes, and runs the element's
            // PostEditAction. It then refreshes with the edited element so that control's own text
            // is kept, shows its picture and raises OnParameterChanged. It does nothing while
            // ignoreChangeEvents is set.
            InstanceVariables.BlockTypes blockType;
            DtmMethodsBase functionsize = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            sgBaseControl edfSender = (sgBaseControl)sender;
            // BlockNo is stored on each control as text when the control is created, so it must
            // parse as an integer here.
            int localBlockNo = int.Parse(edfSender.BlockNo);
            // The argument is built for every call and marked as user input, so the functions it
            // reaches can tell an edit from a load.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, localBlockNo, paramList);
            arg.Cause = DtmMethodArgument.MethodCause.UserInput;
            if (!ignoreChangeEvents)
            {

                // Tag holds the element ID. Together with the block number it identifies the
                // element, so the same ID can appear in several blocks.
                PageElement editField = page.getFieldById(edfSender.Tag.ToString(), edfSender.BlockNo);
                if (editField == null) return;

                // Elements without a matching parameter, such as buttons, still pass through and
                // use the none block type.
                Parameter param = paramList.Items.GetItemByName(editField.ID);
                if (param != null)
                {
                    blockType = InstanceVariables.StringToBlockTypes((string)param.GetPropertyValue("BlockType", null, null, null, "", 0, "none"));
                }
                else
                {
                    // is no parameter: use "none"
                    blockType = InstanceVariables.StringToBlockTypes("none");
                }

                switch (editField.Type)
                {
                    case PageElement.InputFieldType.ListBox:
                    case PageElement.InputFieldType.RadioButton:
                        {
                            // Assistant mode is passed on so the write uses the assistant formula.
                            arg.AssistantMode = assistantMode; // use "assistant" formula when in assistant mode
                            sgDropdownList edf = sender as sgDropdownList;
                            // A dropdown writes its numeric value id and a radio group its value
                            // string. Only one of the two casts succeeds for a given sender.
                            if (edf != null) functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, edf.CurrentValueId.ToString(), arg, paramList);
                            sgRadioButtons edfR = sender as sgRadioButtons;
                            if (edfR != null) functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, edfR.CurrentValue, arg, paramList);

                            // PostEditAction is evaluated for its effect. Its result is not used.
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), localBlockNo, devData, true);

                        }
                        break;
                    case PageElement.InputFieldType.CheckBox:
                        // Checkbox state is written as "1" when checked and "0" otherwise.
                        string s = "0";
                        if (((sgCheckbox)edfSender).CurrentValue == true) s = "1"; else s = "0";
                        {
                            arg.AssistantMode = assistantMode; // 
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, s, arg, paramList);
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), localBlockNo, devData, true);
                        }
                        break;
                    case PageElement.InputFieldType.TextBox: // TextBox (10)
                    {
                        // The format check result goes to ChangeVariable as its last argument
                        // together with the value, so even an entry that fails the check is passed
                        // on.
                        bool valid = ((sgTextBox)edfSender).ValidateInputFormat(); // already called from control
                        ElementPropertyConst scalingFactor = param.PropertyList.GetItemByName("ScalingFactor") as ElementPropertyConst;
                        // With a ScalingFactor constant, the displayed value is divided by the
                        // factor before it is stored. For example, an entry of 2.5 with factor
                        // 1000 is written as 0.0025.
                        if (scalingFactor != null)
                        {
                            double factor = DtmMethodsBase.DoubleParse(scalingFactor.ConstValue);
                            double newValue = DtmMethodsBase.DoubleParse(((sgTextBox)edfSender).CurrentValue) / factor;
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, newValue.ToString(), arg, paramList, valid);
                        }
                        else
                        {
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, ((sgTextBox)edfSender).CurrentValue, arg, paramList, valid);
                        }
                        resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), blockNo, devData, true);
                        break;
                    }
                    case PageElement.InputFieldType.TextBoxMultiline: // 
                        {
                            // Multiline boxes pass their format check result on in the same way as
                            // single-line text boxes.
                            bool valid = ((sgMultilineTextBox)edfSender).ValidateInputFormat(); // already called from control
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, ((sgMultilineTextBox)edfSender).CurrentValue, arg, paramList, valid);
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), blockNo, devData, true);
                            break;
                        }
                    case PageElement.InputFieldType.Wochentage:
                        {
                            // The weekday box value is written as its numeric form converted to
                            // text.
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, ((sgWeekDays)edfSender).CurrentValue.ToString(), arg, paramList);
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), localBlockNo, devData, true);
                            break;
                        }
                    case PageElement.InputFieldType.DatePicker: // 14
                    case PageElement.InputFieldType.TimePicker: // 15
                        {
                            // Date and time pickers are written as Unix time, the same form
                            // updateFields reads back from the variable's ValueDbl.
                            functionsize.ChangeVariable(editField.ID, blockType.ToString(), localBlockNo, ((sgDateTimePicker)edfSender).CurrentValueUnixTime.ToString(), arg, paramList);
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), blockNo, devData, true);
                            break;
                        }
                    // Buttons hold no value. They run PreEditAction, hand the element's Function
                    // to the host together with the current dynamic info, then run PostEditAction.
                    case PageElement.InputFieldType.Button: // TextButton: // 15
                        {
                            resolveFunction(editField.PropertyList.GetItemByName("PreEditAction"), blockNo, devData, true);
                            if (host != null)
                                host.ActionFunction(editField.Function, context, dictionary, paramList, dynInfo, pg.Name, devData, blockNo); //for customisation 
                            resolveFunction(editField.PropertyList.GetItemByName("PostEditAction"), blockNo, devData, true);
                            break;

                        }
                }
                // The refresh and notifications run only when both the page and the device data
                // exist.
                if (page != null && devData != null)
                {
                    // Passing the edited element keeps updateFields from rewriting that text box
                    // while the user types, which would round the value and move the cursor.
                    updateFields(editField);
                    this.showPicture(editField.ID);

                    // Changing a control may change visibility state of others
                    if (editField.Type != PageElement.InputFieldType.Button)
                    {
                        // When the element's TreeUpdateRequired property evaluates to "1",
                        // OnParameterChanged is raised with true so listeners also rebuild their
                        // tree. Buttons raise no parameter change at all.
                        ElementProperty treeUpdateRequiredProp;
                        bool treeUpdateRequired = false;
                        if ((treeUpdateRequiredProp = editField.PropertyList.GetItemByName("TreeUpdateRequired")) != null)
                        {
                            treeUpdateRequired = ((string)treeUpdateRequiredProp.GetValue(context, devData, dictionary, blockType.ToString(), blockNo, paramList)) == "1";
                        }
                        OnParameterChanged(treeUpdateRequired);
                    }

                    // The assistant view is refreshed after every handled change, including button
                    // clicks.
                    onUpdateAssistantView();
                }
            }
        } // function editFields_OnChanged

        protected override bool AddInitialisation()
        {
            // Builds the page from pg: header and header info text, page flags, pre-page and
            // upload actions, one control per element, and a first updateFields pass. It returns
            // false only when the LockSilP4 upload is refused, and true otherwise. Existing
            // controls are removed first, so it can be called again to rebuild the page, as
            // several ServiceCallback branches do.
            System.Diagnostics.Debug.WriteLine("GP AddInitialisation");
            // From here on page and pg refer to the same description.
            this.page = pg;
            SetHeader(dictionary.Text(this.pg.HeaderId), dictionary.Text(this.pg.HeaderInfoId, blockNo.ToString()));
            // Old controls are removed and their table events detached before the arrays are
            // refilled from index zero.
            clearFields();
            ignoreChangeEvents = true;	// avoid onChange events while building the controls
            nextFieldIdx = 0;
            PageElement editField;
            int top = marginTop;
            // Argument for the functions called during setup, evaluated at the page's own block
            // number.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);



            // The picture area is shown when the page names either a fixed picture or a picture
            // generator.
            if ((pg.PictureId != "") || (pg.PictureGenerator != ""))
                showPictureArea = true;
            else
                showPictureArea = false;

            initPicture(pg);


            // The page help link becomes each field's help keyword unless the page's help mode is
            // NoHelp.
            String helpId = (String)pg.GetPropertyValue("HelpLink", context, devData, dictionary, "", 0, "");
            // Header text priority: the value of a Header property, then the dictionary text for
            // HeaderId, then the text for a HeaderId property, then the plain Header string. This
            // overrides the text passed to SetHeader above.
            ElementProperty property = pg.PropertyList.GetItemByName("Header");
            if (property != null)
            {
                this.lblHd.Text = (string)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
            }
            else
            {
                if (pg.HeaderId != "")
                    this.lblHd.Text = dictionary.Text(pg.HeaderId, blockNo.ToString());
                else
                {
                    property = page.PropertyList.GetItemByName("HeaderId");
                    if (property != null)
                        this.lblHd.Text = dictionary.Text((string)resolveFunction(page.PropertyList.GetItemByName("HeaderId"), blockNo, devData, true));
                    else
                        this.lblHd.Text = pg.Header;
                }
            }

            // Header info follows the same priority with the HeaderInfo names.
            property = pg.PropertyList.GetItemByName("HeaderInfo");
            if (property != null)
            {
                this.lblHdInfo.Text = (string)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
            }
            else
            {
                if (pg.HeaderInfoId != "")
                    this.lblHdInfo.Text = dictionary.Text(pg.HeaderInfoId, blockNo.ToString());
                else
                {
                    property = page.PropertyList.GetItemByName("HeaderInfoId");
                    if (property != null)
                        this.lblHdInfo.Text = dictionary.Text((string)resolveFunction(page.PropertyList.GetItemByName("HeaderInfoId"), blockNo, devData, true));
                    else
                        this.lblHdInfo.Text = pg.HeaderInfo;
                }
            }

            // Non-empty header info is trimmed and wrapped in parentheses. For example, " Block 2
            // " becomes "(Block 2)".
            if (this.lblHdInfo.Text != "")
                this.lblHdInfo.Text = "(" + this.lblHdInfo.Text.Trim() + ")"; // problem with header text is not at center 


            // <Page Enabled="0"
            property = pg.PropertyList.GetItemByName("Enabled");
            // An Enabled property evaluating to false marks the page disabled. updateFields
            // applies that to the controls that check it.
            if (property != null)
            {
                pageDisabled = false;
                if (!((bool)property.GetValue(context, devData, dictionary, "", blockNo, paramList)))
                    pageDisabled = true;
            }

            // A page-level Dynamic property that evaluates to true turns on online updates for the
            // whole page.
            property = pg.PropertyList.GetItemByName("Dynamic");
            if (property != null)
            {
                pageDisabled = false;
                if ((bool)property.GetValue(context, devData, dictionary, "", blockNo, paramList))
                    bOnlineDataRequired = true;
            }

            //Page Action
            ElementPropertyMethod pageActionProp = pg.PropertyList.GetItemByName("PrePageAction") as ElementPropertyMethod;
            // A pre-page action is forwarded to the host, except for the one function named here,
            // which only disables the page.
            if (pageActionProp != null)
            {
                switch (pageActionProp.Function) // Funtions requering p3 communication when page just shown
                {
                    case "PrePageProofAssistRestartCheck":
                        this.Enabled = false;
                        break;
                    default: host?.ActionFunction(pageActionProp.Function, context, dictionary, paramList, dynInfo, pg.Name, devData, blockNo); break;
                }
            }

            //Page Action
            ElementPropertyMethod preEditActionProp = pg.PropertyList.GetItemByName("PreEditAction") as ElementPropertyMethod;
            if (preEditActionProp != null)
            {
                // A page-level PreEditAction is forwarded to the host once while the page is
                // built.
                host?.ActionFunction(preEditActionProp.Function, context, dictionary, paramList, dynInfo, pg.Name, devData, blockNo);
            }

            // Each upload function disables the page and starts a job through DoActions. Where a
            // matching ServiceCallback branch exists, that branch enables the page again when the
            // result arrives.
            ElementProperty pageUploadFunctionProp = pg.PropertyList.GetItemByName("PageUploadFunction");
            if (pageUploadFunctionProp != null)
            {
                // The property is read again as a method to get its function name.
                ElementPropertyMethod pageActionPro = pg.PropertyList.GetItemByName("PageUploadFunction") as ElementPropertyMethod;
                switch (pageActionPro.Function)
                {
                    case "PerformDeviceTest":
                        this.Enabled = false;
                        // The device test job receives the current assistant type as its
                        // parameter.
                        DoActions("metrologyTestGeneric", assistantType);
                        break;
                    case "PageUploadSetupAssistSilFunctionalTest":
                        this.Enabled = false;
                        // Job parameters are sent as a small XML element built from the function
                        // name and the current test mode variable.
                        string paramString = String.Format("<SetupAssist JobSelection=\"{0}\" TestMode=\"{1}\" />", pageActionPro.Function, devData.GetVariable("SetupAssist_FunctionTestMode").ValueInt);
                        DoActions("SetupAssist", paramString);
                        break;
                    case "PageUploadSetupAssistReadData":
                        this.Enabled = false;
                        // The read job always selects the setup curves and passes the chosen value
                        // selection and test mode.
                        string actionxml = String.Format("<SetupAssist JobSelection=\"{0}\" ValueSelection=\"{1}\" TestMode=\"{2}\" />", "ReadSetupCurves", devData.GetVariable("SetupAssist_ChangeValueSelection").ValueInt, devData.GetVariable("SetupAssist_FunctionTestMode").ValueInt);
                        DoActions("SetupAssist", actionxml);
                        break;
                    case "LockSilP4":
                        this.Enabled = false;
                        // LockSilP4 is the only upload whose DoActions reply is checked here. Any
                        // reply other than "1" shows a message and ends initialisation with false
                        // before any control is built.
                        String retVal = DoActions("LockUnlockP4", SilFunctions.GetLockActionXmlV2(SilFunctions.Actions.writePinAndLockAndVerify, devData.GetVariable("SetupAssist_Pin").ValueStr, "0"));
                        if (retVal != "1")
                        {
                            context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("4218")); //unknown command or incomplete mandatory data
                            return false;
                        }
                        break;
                    case "PageUploadProofAssistData":
                        this.Enabled = false;
                        DoActions("ProofAssistData", "uploadProofAssist");
                        break;
                    case "PageUploadSetupAssistData":
                        this.Enabled = false;
                        DoActions("SetupAssistData", "uploadSetupAssist");
                        break;
                    case "PageUploadSimulationPuls42":
                        this.Enabled = false;
                        DoActions("SimulationPuls42", "PageUploadSimulationPuls42");
                        break;
                    case "PageUploadSimulationP3":
                        this.Enabled = false;
                        DoActions("SimulationP3", "PageUploadSimulationP3");
                        break;
                    case "PageUploadModbusRegisterTable":
                        this.Enabled = false;
                        // This upload uses the P3Functions class of the current namespace to build
                        // its request XML.
                        P3Functions frm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        string regParams = frm.GetReadModbusRegisterTableXml(arg);
                        DoActions("ModbusRegisterP3", regParams);
                        break;
                    case "PageUploadRealTimeClock":
                        this.Enabled = false;
                        DoActions("GetDeviceTime", "");
                        break;
                    case "PageUploadRealTimeClockP2":
                        this.Enabled = false;
                        DoActions("GetDeviceTimeP2", "");
                        break;
                    case "PageUploadAuthentificationP3":
                        this.Enabled = false;
                        DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        // The default request asks for the BLE PIN. When P3Functions reports the
                        // PSK as visible, the PSK variant is requested instead.
                        String authxml = authxml = "<req mode=\"uploadBlePin\"/>";
                        if (functions is P3Functions)
                        {
                            if ((functions as P3Functions).PskVisible(arg)) authxml = "<req mode=\"uploadBlePskPin\"/>";
                        }
                        DoActions("authentificationP3", authxml);
                        break;

                }
            }
            // do the core initialize

            // create all fields for this Page
            for (int ei = 0; ei < pg.PageElements.Count; ei++)
            {
                // Elements that failed to load stay null in the list and are skipped.
                if (pg.PageElements[ei] != null) // maybe element was not read
                {
                    sgBaseControl field = null; // created field 
                    // get element and it parameter
                    editField = pg.PageElements[ei];
                    // param is null for elements that are not parameters. Several control types
                    // are then not created at all.
                    Parameter param = paramList.Items.GetItemByName(editField.ID);
                    string myBlockNo = null;
                    // Node block number: a page NodeBlockNo overrides the page block, and the
                    // field's own NodeBlockNo overrides both. It is used for the label method,
                    // visibility and tooltips.
                    int nodeBlockNo = blockNo;    // default

                    property = pg.PropertyList.GetItemByName("NodeBlockNo"); // Page node block number
                    if (property != null)
                    {
                        nodeBlockNo = (System.Int32)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
                    }
                    property = editField.PropertyList.GetItemByName("NodeBlockNo"); // Field node block number
                    if (property != null)
                    {
                        nodeBlockNo = (System.Int32)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
                    }
                    int rowCount = 1; // Field height
                    string label;
                    // Label priority: dictionary text for LabelId, otherwise the plain Label,
                    // replaced by a Label method evaluated at the page block when one exists.
                    if (editField.LabelId != "")
                    {
                        label = dictionary.Text(editField.LabelId);
                    }
                    else
                    {
                        label = editField.Label;

                        // Use Function Method over editField.Label
                        property = editField.PropertyList.GetItemByName("Label") as ElementPropertyMethod;
                        if (property != null)
                        {
                            label = (string)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
                        }

                    }
                    // Use Function Method over editField.Label
                    property = editField.PropertyList.GetItemByName("Label") as ElementPropertyMethod;
                    // A Label method is evaluated again at the node block number, and its result
                    // replaces any label chosen above, dictionary text included.
                    if (property != null)
                    {
                        label = (string)property.GetValue(context, devData, dictionary, "", nodeBlockNo, paramList);
                    }

                    // modify label by extension postfix, this way preventing a UC modification
                    property = editField.PropertyList.GetItemByName("VdmaExtension");
                    // VdmaExtension is appended in parentheses. For example, label "Range" with
                    // extension "m" becomes "Range (m)".
                    if (property != null)
                    {
                        label = label + " (" + (string)property.GetValue(context, devData, dictionary, "", blockNo, paramList) + ")";
                    }

                    // The control's block number is stored as a string and parsed back later by
                    // the handlers. It takes only the field's own NodeBlockNo, not the page-level
                    // one.
                    property = editField.PropertyList.GetItemByName("NodeBlockNo");
                    if (property != null)
                        myBlockNo = ((Int32)property.GetValue(context, devData, dictionary, "", blockNo, paramList)).ToString();
                    else
                        myBlockNo = blockNo.ToString();

                    switch (editField.Type)
                    {
                        case PageElement.InputFieldType.ListBox: // DropDown (1)
                            // Dropdowns, radio groups and checkboxes are only created for elements
                            // backed by a parameter.
                            if (param != null)
                            {

                                sgDropdownList newItem = new sgDropdownList();
                                newItem.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                newItem.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                newItem.Sorted = editField.Sorted;
                                newItem.Label = label;
                                newItem.BlockNo = myBlockNo;
                                field = newItem;
                                field.Tag = editField.ID;
                            }
                            break;
                        case PageElement.InputFieldType.RadioButton: // RadioButton (11)
                            if (param != null)
                            {
                                sgRadioButtons newItem = new sgRadioButtons();
                                // Radio groups size themselves from their content through
                                // CalculateHeight.
                                newItem.UseAutoLabelHeight = true;


                                newItem.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                newItem.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                newItem.Label = label;
                                newItem.BlockNo = myBlockNo;
                                field = newItem;
                                field.Tag = editField.ID;
                            }
                            break;
                        case PageElement.InputFieldType.TextBox: // TextBox (0) and Destination UnitCode Dropdown (8)
                        case PageElement.InputFieldType.Messwertanzeige:
                            // Parameter text boxes are the only controls registered for online
                            // updates. Their Dynamic flag also turns on online mode for the page.
                            if (param != null)
                            {
                                sgTextBox newItem = new sgTextBox();
                                newItem.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                newItem.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                // A new integer box whose unit is ft is switched to float format.
                                if (newItem.Format == Format.Integer && newItem.CurrentUnit == "ft") newItem.Format = Format.Float;
                                newItem.Label = label;
                                field = newItem;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                if ((Boolean)param.GetPropertyValue("Dynamic", false))
                                {
                                    bOnlineDataRequired = true;
                                    alOnlineDataSgTextBox.Add(newItem);
                                }
                            }
                            else
                            {
                                ElementProperty valueFunctionProperty;
                                // Without a parameter, a text box is still created when a
                                // ValueFunction supplies its value. Otherwise the element gets no
                                // control.
                                if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                {
                                    sgTextBox newItem = new sgTextBox();
                                    newItem.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                    newItem.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                    if (newItem.Format == Format.Integer && newItem.CurrentUnit == "ft") newItem.Format = Format.Float;
                                    newItem.Label = label;
                                    field = newItem;
                                    field.Tag = editField.ID;
                                    field.BlockNo = myBlockNo;
                                }
                            }
                            break;

                        // Progress bars get no change event because they only display values.
                        case PageElement.InputFieldType.Progress: // Progress (18)
                            sgProgress today = new sgProgress();
                            today.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                            today.Label = label;
                            field = today;
                            field.Tag = editField.ID;
                            today.BlockNo = myBlockNo;
                            break;

                        case PageElement.InputFieldType.TextBoxMultiline: //13
                            sgMultilineTextBox mul = new sgMultilineTextBox();
                            mul.UseAutoLabelHeight = true;
                            mul.ValueChanged += new EventHandler(this.editFields_OnChanged);
                            mul.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                            mul.Label = label;
                            field = mul;
                            field.Tag = editField.ID;
                            mul.BlockNo = myBlockNo;
                            // The multiline box is capped at ten lines here. updateFields replaces
                            // the cap with the parameter's MaxNumberOfLines.
                            mul.MaxNumberOfLines = 10;
                            mul.Enabled = true;

                            break;

                        case PageElement.InputFieldType.DetailExpanderText: //16
                            {
                                // The expander is read-only, so no change event is hooked.
                                // Expanding or collapsing it reruns the resize handler so the
                                // controls below move.
                                sgExpanderTextBox expandTxtbox = new sgExpanderTextBox();
                                expandTxtbox.UseAutoLabelHeight = true;
                                expandTxtbox.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                expandTxtbox.Label = label;
                                field = expandTxtbox;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                //Hosted control need common background color
                                expandTxtbox.ValueBackColor = BackColor;
                                expandTxtbox.ValueForeColor = Color.Black;
                                // Its layout is computed now so its first height fits its content.
                                expandTxtbox.RecalcLayout();
                                expandTxtbox.Height = expandTxtbox.RequiredHeight;
                                expandTxtbox.ExpandedChanged += (o, e) => genericPage_Resize(o, e);
                                expandTxtbox.SetLabels("", dictionary.Text("devD_sId_210205_065116"), dictionary.Text("devD_sId_210205_131556"));
                            }
                            break;
                        case PageElement.InputFieldType.Button: // TextButton:
                            {
                                sgButton newItem = new sgButton();
                                var buttonText = label;
                                // With a ButtonTextId that yields text, the dictionary text goes
                                // on the button and the element label is shown beside it with auto
                                // height. Otherwise the label itself is the button text.
                                var buttonTextProperty = editField.PropertyList.GetItemByName("ButtonTextId");
                                if (buttonTextProperty != null)
                                {
                                    var tid = buttonTextProperty.GetValue(context, devData, dictionary, "", blockNo, paramList) as string;
                                    if (!string.IsNullOrEmpty(tid))
                                    {
                                        buttonText = dictionary.Text(tid);

                                        newItem.Label = label;
                                        newItem.UseAutoLabelHeight = true;
                                    }
                                }

                                newItem.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                newItem.ButtonText = buttonText;
                                // Clicks are routed to editFields_OnChanged, which handles buttons
                                // by running their actions.
                                newItem.Click += new EventHandler(this.editFields_OnChanged);
                                field = newItem;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                            }
                            break;

                        case PageElement.InputFieldType.CheckBox: // CheckBox(2)
                            if (param != null)
                            {
                                sgCheckbox newItem = new sgCheckbox();
                                field = newItem;
                                newItem.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                field.Label = label;
                            }
                            break;
                        case PageElement.InputFieldType.Label: // 4
                            {
                                // create dynamic sgLabel element
                                sgLabel mySgLabel = new sgLabel();
                                field = mySgLabel;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;

                                // A label backed by a dynamic parameter turns on online mode for
                                // the page, though the label is not added to the text box list.
                                if (param != null) // Connect
                                {
                                    if ((Boolean)param.GetPropertyValue("Dynamic", false))
                                    {
                                        bOnlineDataRequired = true;
                                    }
                                }

                                // AutoLabelHeight lets the label grow to its wrapped text. Without
                                // the property the label keeps the control's default setting.
                                property = editField.PropertyList.GetItemByName("AutoLabelHeight"); // Label auto set height
                                if (property != null)
                                {
                                    Boolean autoLabelHeight = (Boolean)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
                                    mySgLabel.UseAutoLabelHeight = autoLabelHeight;
                                }
                                break;
                            }
                        case PageElement.InputFieldType.PictureBox: // 12
                            {
                                // create dynamic sgPictureBox element
                                sgPictureBox mySgPictureBox = new sgPictureBox() { UseAutoLabelHeight = true }; ;
                                // Picture boxes always use auto height so CalculateHeight stacks
                                // them by their image.
                                field = mySgPictureBox;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;

                                if (param != null) // Connect
                                {
                                    if ((Boolean)param.GetPropertyValue("Dynamic", false))
                                    {
                                        bOnlineDataRequired = true;
                                    }
                                }

                                break;
                            }

                        case PageElement.InputFieldType.Note: // 5
                            {
                                sgNote note = new sgNote();
                                field = note;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;

                                ElementProperty numLinesProperty = editField.PropertyList.GetItemByName("NumLines");
                                // A non-zero NumberOfLines makes the note take that many rows in
                                // the first stacking.
                                if (editField.NumberOfLines != 0)
                                    rowCount = editField.NumberOfLines;

                                property = editField.PropertyList.GetItemByName("AutoLabelHeight"); // Label auto set height
                                if (property != null)
                                {
                                    Boolean autoLabelHeight = (Boolean)property.GetValue(context, devData, dictionary, "", blockNo, paramList);
                                    note.UseAutoLabelHeight = autoLabelHeight;
                                }

                                break;
                            }

                        case PageElement.InputFieldType.Wochentage: // // 9
                            {
                                sgWeekDays wd = new sgWeekDays();
                                field = wd;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;

                                wd.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                // Weekday labels come from the dictionary. The weekday box is
                                // drawn two rows high but moves the first layout down by three
                                // rows.
                                wd.LabelMonday = dictionary.Text("167");
                                wd.LabelTuesday = dictionary.Text("168");
                                wd.LabelWednesday = dictionary.Text("169");
                                wd.LabelThursday = dictionary.Text("170");
                                wd.LabelFriday = dictionary.Text("171");
                                wd.LabelSaturday = dictionary.Text("172");
                                wd.LabelSunday = dictionary.Text("166");
                                rowCount = 3;
                                break;
                            }
                        case PageElement.InputFieldType.DatePicker: // 14
                            {
                                sgDateTimePicker datetime = new sgDateTimePicker();
                                field = datetime;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                datetime.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                datetime.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                datetime.Label = label;
                                // Date fields start at the current time until updateFields loads
                                // the variable.
                                datetime.Format = sgDateTimePicker.EditFormat.LongDate;
                                datetime.CurrentValue = DateTime.Now;

                                break;
                            }
                        case PageElement.InputFieldType.TimePicker: // 15
                            {
                                sgDateTimePicker date = new sgDateTimePicker();
                                field = date;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                date.ValueChanged += new EventHandler(this.editFields_OnChanged);
                                date.EditSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                date.Label = label;
                                date.Format = sgDateTimePicker.EditFormat.ShortDate;
                                date.FormatInfo = 0;
                                date.CurrentValue = DateTime.Now;



                                // A constant Format of "19" turns the time picker into a pure time
                                // editor. Other values keep the short date format.
                                ElementPropertyConst elementPropertyFormat = editField.PropertyList.GetItemByName("Format") as ElementPropertyConst;
                                if (elementPropertyFormat != null)
                                {
                                    switch (elementPropertyFormat.ConstValue)
                                    {
                                        case "19":
                                            date.Format = sgDateTimePicker.EditFormat.Time;
                                            break;
                                    }
                                }
                                break;
                            }


                        case PageElement.InputFieldType.Table:
                            // Only elements read as PageElementTable become tables. Each table
                            // element replaces tableAction, so the page keeps a single table
                            // controller.
                            var tbl = editField as PageElementTable;
                            if (tbl != null)
                            {
                                var gtable = new GenericTableControl();
                                gtable.Init(context.DtmPicturePath);
                                field = gtable;
                                field.Tag = editField.ID;
                                field.BlockNo = myBlockNo;
                                gtable.TableSize = (ZALVAREN.EddDtmSuite.sgControls.EditSize)editField.EditSize;
                                gtable.ActionButtonClick += Table_ActionButtonClick;
                                gtable.SelectionChanged += Table_SelectionChanged;
                                // The controller gets callbacks for message boxes, assistant start
                                // and file dialogs, plus the argument, page list, page and table
                                // element.
                                tableAction = TableActionControllerBase.GetInstance(editField.ID, TableActionMessageBox, TableActionStartAssistent, FileDialog,
                                    arg, pageList, page, tbl);
                            }
                            break;
                    }


                    if (field != null)
                    {
                        // Initial visibility is the element's Visible value and, for parameters,
                        // also the parameter's Visible value. Both are evaluated at the node block
                        // and default to true.
                        Boolean fieldVisible = (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Visible"), nodeBlockNo, devData, true); //initial
                        String fieldToolTip = "";
                        String fieldToolTipId = "";
                        if (param != null) // Connect
                        {
                            fieldVisible &= (Boolean)this.resolveFunction(param.PropertyList.GetItemByName("Visible"), nodeBlockNo, devData, true); //initial
                            InstanceVariables.BlockTypes blockType = InstanceVariables.StringToBlockTypes((string)param.GetPropertyValue("BlockType", null, null, null, "", 0, "none"));
                            // Tooltip id: the parameter's TooltipId, with the element's TooltipId
                            // as fallback. Non-parameter elements use a TooltipId property, if
                            // any. A non-empty id is translated through the dictionary.
                            fieldToolTipId = (String)param.GetPropertyValue("TooltipId", context, devData, dictionary, blockType.ToString(), nodeBlockNo, editField.TooltipId);
                        }
                        else
                        {
                            fieldToolTipId = (String)resolveFunction(editField.PropertyList.GetItemByName("TooltipId"), nodeBlockNo, devData, "");
                        }

                        if (fieldToolTipId != "")
                            fieldToolTip = dictionary.Text(fieldToolTipId);

                        field.Visible = fieldVisible;
                        field.Indent = (ZALVAREN.EddDtmSuite.sgControls.Indent)editField.Indent;

                        // allocate the new control ....
                        editFields[nextFieldIdx] = field;
                        // The control and its visibility go into the same slot, then the index
                        // advances.
                        edfIsVisible[nextFieldIdx] = fieldVisible;

                        nextFieldIdx++;
                        panelParameter.Controls.Add(field);

                        // Initial placement only. updateFields restacks everything at the end of
                        // initialisation.
                        field.Location = new Point(marginLeft, top);

                        // Same width clamp as in genericPage_Resize.
                        int width = panelParameter.Width;
                        if (width < minimalSize.Width)
                            width = minimalSize.Width;
                        if (width > SpecialPage.FieldsMaxWidth)
                            width = SpecialPage.FieldsMaxWidth;

                        if (editField.Type == PageElement.InputFieldType.Wochentage)
                            field.Size = new Size(width - marginLeft - marginRight, SpecialPage.FieldsHeight * 2);
                        else
                            field.Size = new Size(width - marginLeft - marginRight, SpecialPage.FieldsHeight);
                        // nextFieldIdx has already been incremented, so the first control gets tab
                        // index 2 and the name editField1.
                        field.TabIndex = 1 + nextFieldIdx;
                        field.Enter += new EventHandler(this.editFields_OnSelected);
                        field.Name = "editField" + nextFieldIdx.ToString(); /// for Test
                        field.ToolTip = fieldToolTip;
                        // Help file names get .html appended, and a parameter HelpLink replaces
                        // the element's.
                        if (editField.HelpLink != "")
                            field.HelpLink = editField.HelpLink + ".html";

                        if (param != null)
                        {
                            string changeableHelpLinkFile = (string)param.GetPropertyValue("HelpLink", "");
                            if (changeableHelpLinkFile != "")
                                field.HelpLink = changeableHelpLinkFile + ".html";
                        }
                        field.HelpEvent += new sgBaseControl.HelpEventDelegate(this.doHelp);
                        field.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                        // Only visible controls move the position on. rowCount multiplies the
                        // height for notes and weekday boxes.
                        if (fieldVisible)
                            top = field.Top + field.Height * rowCount + space;
                        hp.SetHelpNavigator(field, HelpNavigator.Topic);
                        // With NoHelp the keyword is cleared. Either way, F1 help is shown only
                        // when private dialogs are enabled in the context.
                        if (pg.OnlineHelpMode == Page.HelpMode.NoHelp)
                        {
                            hp.SetHelpKeyword(field, "");
                            hp.SetShowHelp(field, context.PrivateDialogEnabled);
                        }
                        else
                        {
                            hp.SetHelpKeyword(field, helpId + ".html");
                            hp.SetShowHelp(field, context.PrivateDialogEnabled);
                        }
                    }
                } // element != null
                ignoreChangeEvents = false;
            } // create all page fields

            // If no field turned on online mode, the page's used variables are checked. A constant
            // Dynamic value of "1" on any of them also turns it on, and the scan stops at the
            // first match.
            if (!bOnlineDataRequired)
            {
                // Page has no parameter with dynamics. But last IList Datad ata may require it
                // Force Connection if Page.UsedVariables overall is dynamic!
                foreach (UsedVariable usedVar in page.UsedVariables)
                {
                    Parameter var = paramList.Items.GetItemByName(usedVar.Name);
                    if (var != null)
                    {
                        ElementPropertyConst dynamic = var.PropertyList.GetItemByName("Dynamic") as ElementPropertyConst;
                        if (dynamic != null)
                        {
                            if (dynamic.ConstValue == "1")
                            {
                                bOnlineDataRequired = true;
                                break;
                            }
                        }
                    }
                }
            }

            // The header picture starts with no element selected, then the first full refresh sets
            // values, states and layout.
            showPicture("");
            updateFields(null);

            return true;
        }


        /// <summary>
        /// The assistant name and auto-download flag are joined as "name;1" or "name;0" and sent
        /// with the page block number.
        /// </summary>
        private void TableActionStartAssistent(string name, bool autoDownload)
        {
            DoActions("StartGenericTableAssistent", name + ";" + (autoDownload ? "1" : "0"), blockNo);
        }

        /// <summary>
        /// Shows a message box for the table controller and returns the choice as a lowercase word.
        /// A buttons value other than yesNo, okCancel or ok shows nothing and returns "cancel", as
        /// does any result not listed below.
        /// </summary>
        private string TableActionMessageBox(string caption, string text, string buttons, Action<string> callback)
        {
            var Ret = VvoMessageBox.VvoDialogResult.Cancel;
            switch (buttons)
            {
                case "yesNo":
                    Ret = context.VvoFdtMessageBox(text, VvoMessageBox.VvoMessageBoxButtons.YesNo, VvoMessageBox.VvoMessageBoxIcon.Question, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
                    break;
                case "okCancel":
                    Ret = context.VvoFdtMessageBox(text, VvoMessageBox.VvoMessageBoxButtons.OKCancel, VvoMessageBox.VvoMessageBoxIcon.Question, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
                    break;
                case "ok":
                    Ret = context.VvoFdtMessageBox(text, VvoMessageBox.VvoMessageBoxButtons.OK, VvoMessageBox.VvoMessageBoxIcon.Information, VvoMessageBox.VvoMessageBoxDefaultButton.Button1);
                    break;
            }

            switch (Ret)
            {
                case VvoMessageBox.VvoDialogResult.Cancel:
                    return "cancel";
                case VvoMessageBox.VvoDialogResult.Yes:
                    return "yes";
                case VvoMessageBox.VvoDialogResult.No:
                    return "no";
                case VvoMessageBox.VvoDialogResult.OK:
                    return "ok";
                default:
                    return "cancel";
            }
        }


        /// <summary>
        /// Selection changes are forwarded only when a table controller exists.
        /// </summary>
        private void Table_SelectionChanged(int index)
        {
            tableAction?.SelectionChanged(index);
        }

        /// <summary>
        /// A click that the controller reports as a change refreshes the fields and notifies
        /// listeners through the base class, skipping this class's override.
        /// </summary>
        private void Table_ActionButtonClick(string id, int index)
        {
            if (tableAction != null && tableAction.ButtonClick(id, index))
            {
                updateFields(null);
                base.OnParameterChanged();
            }
        }


        /// <summary>
        /// Refreshes the fields at most once, and only when some stored control maps to an element
        /// with a non-empty ID. Listeners are then always informed through the base class.
        /// </summary>
        public override void OnParameterChanged()
        {
            PageElement editField;
            for (int i = 0; i < nextFieldIdx; i++)
            {
                if (editFields[i] != null) // maybe element was not read
                {
                    if ((editField = page.getFieldById(editFields[i].Tag.ToString(), editFields[i].BlockNo)) != null)
                    {
                        if ((editField.ID != null) & (editField.ID != ""))
                        {
                            updateFields(null);
                            break;
                        }
                    }
                }
            }
            base.OnParameterChanged(); // inform others
        }

        /// <summary>
        /// Removes stored controls from the panel, empties their slots, detaches table handlers and
        /// drops the table controller. Callers reset nextFieldIdx themselves.
        /// </summary>
        private void clearFields()
        {
            for (int i = 0; i < nextFieldIdx; i++)
            {
                if (editFields[i] != null)
                {
                    panelParameter.Controls.Remove(editFields[i]);
                    var gtable = editFields[0] as GenericTableControl;
                    if (gtable != null)
                    {
                        gtable.ActionButtonClick -= Table_ActionButtonClick;
                        gtable.SelectionChanged -= Table_SelectionChanged;
                    }
                    editFields[i] = null;
                }
            }
            tableAction = null;
        }


        private void updateFields(PageElement currentEdf)
        {
            // Recomputes every stored control from the current device data in slot order: label,
            // visibility, enabled state, value, validation state and vertical position. currentEdf
            // is the element being edited, whose text value is left as typed, and null refreshes
            // everything. At the end the minimal page height is updated, dynamic fields are
            // refreshed when online mode is on, and the assistant next button state is applied.
            System.Diagnostics.Debug.WriteLine("GP updateFields");
            PageElement editField;
            int top = this.marginTop; // next y (top) position for automatic layout
            // Set first so the value assignments below do not raise editFields_OnChanged.
            ignoreChangeEvents = true;
            Boolean enabled = true; // default
            InstanceVariables.BlockTypes blockTypeEnum = InstanceVariables.BlockTypes.none;
            int firmwareVersion = 0;
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            // This local shadows the field of the same name and is the running y position. top
            // keeps the bottom of the last visible control.
            int marginTop = this.marginTop;	// start row for next controils

            // Get firmware version
            InstanceVariable fwVar = devData.GetVariable("FirmwareVersion");
            if (fwVar != null)
                firmwareVersion = fwVar.ValueInt;

            for (int i = 0; i < nextFieldIdx; i++)
            {
                enabled = true; // assume true
                // The block type starts as -1 cast to the enum, whose ToString gives "-1". A
                // non-dynamic parameter replaces it below.
                blockTypeEnum = (InstanceVariables.BlockTypes)(-1); ;
                if (editFields[i] == null) continue; // maybe element was not read
                editField = page.getFieldById(editFields[i].Tag.ToString(), editFields[i].BlockNo);
                if (editField == null) continue;

                Parameter param = paramList.Items.GetItemByName(editField.ID);
                editFields[i].Location = new Point(marginLeft, top);

                // Element Visible and Enabled are evaluated at the control's stored block number
                // and default to true when absent.
                Boolean edfVisible = (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Visible"), int.Parse(editFields[i].BlockNo), devData, true);
                enabled = (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), int.Parse(editFields[i].BlockNo), devData, true);
                int nodeBlockNo = blockNo;    // default

                ElementProperty propTest;
                propTest = editField.PropertyList.GetItemByName("NodeBlockNo"); // Field node block number
                if (propTest != null)
                    nodeBlockNo = (System.Int32)propTest.GetValue(context, devData, dictionary, "", blockNo, paramList);
                else
                    nodeBlockNo = blockNo;

                InstanceVariable variable; // used for variables below
                // Description Label
                if (editField.Type == PageElement.InputFieldType.Label || editField.Type == PageElement.InputFieldType.PictureBox) // 4 || 12
                {
                    // get Element: EditFields can be
                    // 1. Method Function 
                    ElementProperty mlFunction = editField.PropertyList.GetItemByName("Label");
                    // Labels and picture boxes: a Label property wins, then the dictionary text
                    // for a LabelId method or the plain LabelId, then the element's default Label.
                    if (mlFunction != null)
                    {
                        editFields[i].Label = (string)mlFunction.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                    }
                    // 2. Textdictionary Reference
                    else
                    {
                        //set var blockNo via Function Method
                        string labelId = editField.LabelId;

                        ElementPropertyMethod labelIdFunc = editField.PropertyList.GetItemByName("LabelId") as ElementPropertyMethod;
                        if (labelIdFunc != null)
                        {
                            labelId = (string)labelIdFunc.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                        }

                        if (labelId != "")
                        {
                            editFields[i].Label = dictionary.Text(labelId);
                        }
                        else
                        {
                            // 3.use default-text from ModelHierarchie
                            editFields[i].Label = editField.Label;
                        }
                    }
                    editFields[i].Visible = edfVisible;
                    editFields[i].Enabled = enabled;
                }

                // Label Note
                if (editField.Type == PageElement.InputFieldType.Note) // 5
                {
                    // get Element: EditFields can be
                    // 1. Method Function 
                    ElementProperty mlFunction = editField.PropertyList.GetItemByName("Label");
                    // Notes choose their label in the same order as labels.
                    if (mlFunction != null)
                    {
                        editFields[i].Label = (string)mlFunction.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                    }
                    // 2. Textdictionary Referencein model heircheide
                    else
                    {
                        //set var blockNo via Function Method
                        string labelId = editField.LabelId;

                        ElementPropertyMethod labelIdFunc = editField.PropertyList.GetItemByName("LabelId") as ElementPropertyMethod;
                        if (labelIdFunc != null)
                        {

                            labelId = (string)labelIdFunc.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                        }


                        if (labelId != "")
                        {
                            editFields[i].Label = dictionary.Text(labelId);
                        }
                        else
                        {
                            // 3.use default-text from ModelHierarchie
                            editFields[i].Label = editField.Label;
                        }
                    }

                    // set ErrorType to default value
                    ((sgNote)editFields[i]).ErrorTypes = (ErrorType)editField.ErrorType;

                    ElementProperty numLines = editField.PropertyList.GetItemByName("NumLines");

                    // A note's height is its line count times the standard row height, so 3 lines
                    // give 48 pixels. Zero lines give one row.
                    if (editField.NumberOfLines != 0)
                        ((sgNote)editFields[i]).Height = editField.NumberOfLines * sgControlStandardHeight; // set amount of labels
                    else
                        ((sgNote)editFields[i]).Height = sgControlStandardHeight; // set amount of one label


                    editFields[i].Visible = edfVisible;
                }





                // For non-dynamic parameters, the block type and label are taken from the
                // parameter and the parameter's Visible value is combined in.
                if (param != null && editField.Type != PageElement.InputFieldType.Button)
                {
                    Boolean dynamicProp = (Boolean)param.GetPropertyValue("Dynamic", false);
                    if (!dynamicProp)
                    {
                        blockTypeEnum = InstanceVariables.StringToBlockTypes((string)param.GetPropertyValue("BlockType", null, null, null, "", 0, "none"));
                        // A. Description
                        string label = (string)param.GetPropertyValue("LabelId", context, devData, dictionary, "", nodeBlockNo, "");
                        // Parameter label text: dictionary text for LabelId, otherwise the
                        // parameter's Label, with the element Label as the default.
                        string text = (label != "" ? dictionary.Text(label) : (string)param.GetPropertyValue("Label", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, editField.Label));
                        string vdmaExtension = (string)param.GetPropertyValue("VdmaExtension", context, devData, dictionary, "", nodeBlockNo, "");
                        if (vdmaExtension != "") text += " (" + vdmaExtension + ")";
                        ElementPropertyConst elementPropertyNumber = editField.PropertyList.GetItemByName("Numeration") as ElementPropertyConst;
                        // Without a Numeration constant, the text replaces the label only when the
                        // element has neither LabelId nor Label. With one, it is always shown as
                        // "(n)  text", for example "(3)  Damping".
                        if (elementPropertyNumber == null)
                        {
                            if (editField.LabelId == "" && editField.Label == "")
                                editFields[i].Label = text;
                        }
                        else
                            editFields[i].Label = "(" + elementPropertyNumber.ConstValue + ")  " + text;
                        edfVisible &= (Boolean)this.resolveFunction(param.PropertyList.GetItemByName("Visible"), nodeBlockNo, devData, true);
                        variable = devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo);
                    }
                }

                ElementProperty propEdfVisible;
                // visible
                if (editField.Type == PageElement.InputFieldType.Button ||
                    editField.Type == PageElement.InputFieldType.Progress) // 3 || 18
                {
                    // Buttons and progress bars take visibility from the element's Visible
                    // property alone, or true when it is missing. This replaces the value computed
                    // above.
                    if ((propEdfVisible = editField.PropertyList.GetItemByName("Visible")) != null)
                    {
                        edfVisible = (bool)propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                    }
                    else
                    {
                        edfVisible = true;
                    }
                    editFields[i].Visible = edfVisible;
                }
                // Test firmware version
                if (param != null)
                {
                    // A parameter that the device firmware does not support is hidden.
                    edfVisible &= param.CheckVersion(firmwareVersion);
                    editFields[i].Visible = edfVisible;
                }

                variable = devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo);
                // The PreEditAction of a visible parameter runs through the host on every refresh.
                if (edfVisible && param != null)
                {
                    ElementPropertyMethod m;
                    if ((m = param.PropertyList.GetItemByName("PreEditAction") as ElementPropertyMethod) != null)
                    {
                        host?.ActionFunction(m.Function, context, dictionary, paramList, dynInfo, pg.Name, devData, blockNo);
                    }
                }


                switch (editField.Type)
                {
                    case PageElement.InputFieldType.ListBox:
                    case PageElement.InputFieldType.RadioButton:
                        // Lists are refreshed only while visible. Their enabled state combines
                        // parameter Enabled, the firmware check and element Enabled, and the lock
                        // or page-disabled flag overrides all three.
                        if (edfVisible)
                        {
                            enabled = (Boolean)param.GetPropertyValue("Enabled", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, true);
                            enabled &= param.CheckVersion(firmwareVersion);
                            enabled &= (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), nodeBlockNo, devData, true);

                            if (locked || pageDisabled)
                            {
                                enabled = false;

                            }
                            // Items are rebuilt from the parameter's ListFunction with the
                            // variable's value selected. A missing variable disables the control.
                            if (variable != null)
                            {
                                if (editFields[i] is sgDropdownList)
                                {
                                    populateListItems(editField, (sgDropdownList)editFields[i], variable.ValueStr);
                                }
                                if (editFields[i] is sgRadioButtons)
                                {
                                    populateRbListItems(editField, (sgRadioButtons)editFields[i], variable.ValueStr);
                                }
                            }
                            else
                            {
                                enabled = false; // setze Variable auf disabled
                            }
                            // Editable is a fixed element flag. The control is enabled only when
                            // both it and the computed state allow it.
                            editFields[i].Enabled = editField.Editable & enabled;
                        }
                        break;

                    case PageElement.InputFieldType.TextBox: // 0
                    case PageElement.InputFieldType.Messwertanzeige: // 8
                        if (edfVisible)
                        {

                            sgTextBox tb = (sgTextBox)editFields[i];
                            if (param != null)
                            {
                                Boolean par_dynamic = (Boolean)param.GetPropertyValue("Dynamic", false);

                                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList);
                                arg.AssistantMode = assistantMode;
                                enabled = (Boolean)param.GetPropertyValue("Enabled", true, blockTypeEnum.ToString(), arg);
                                enabled &= param.CheckVersion(firmwareVersion);
                                enabled &= (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), nodeBlockNo, devData, true);

                                if (!par_dynamic)
                                {
                                    // The unit comes from UnitCode through the unit list, and an
                                    // empty result falls back to the parameter's Unit text.
                                    // Dynamic parameters get their unit from updateFieldsDynamic
                                    // instead.
                                    UnitList ul = functions.GetUnitList(arg);
                                    string unit = ul.Unit((int)param.GetPropertyValue("UnitCode", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, -1));
                                    if (unit == "")
                                    {
                                        unit = (string)param.GetPropertyValue("Unit", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, "");
                                    }
                                    tb.CurrentUnit = unit;
                                }

                                // FormatInfo and Format default to 4 when the parameter does not
                                // define them.
                                tb.FormatInfo = (int)param.GetPropertyValue("FormatInfo", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 4);
                                tb.Format = (Format)param.GetPropertyValue("Format", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 4);

                                //
                                // Set CurrentValue only if...
                                // 1. par_dynamic is not true
                                // 2. It is not the current edited control. This would round the current value and overwrite the cursor edit.
                                //    Initial load however requeres an update with all Values
                                //
                                if (!par_dynamic)
                                {
                                    ElementProperty valueFunctionProperty;
                                    // A ValueFunction may return a string or a list of text ids.
                                    // Each id is looked up in the text collection and kept as it
                                    // is when unknown, then all are joined with newlines and
                                    // trimmed, so two ids show as two lines.
                                    if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                    {

                                        //local blocknr via Function
                                        if (nodeBlockNo != 0)
                                            blockNo = nodeBlockNo;

                                        object rslt = resolveFunction(valueFunctionProperty, blockNo, devData, "");
                                        string s = rslt as string;
                                        if (s != null)
                                        {
                                            tb.CurrentValue = s;
                                        }
                                        else
                                        {
                                            List<string> ls = rslt as List<string>;
                                            if (ls != null)
                                            {
                                                tb.CurrentValue = ls.Aggregate("", (acc, a) => acc + (arg.Dictionary.GetTextCollection.GetText(a) ?? a) + "\n").Trim();
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Same as else for MultiLines below : List Items and Variable mover Param but to
                                        // init model
                                        if (param.PropertyList.GetItemByName("ListFunction") != null)
                                        {
                                            // Parameters with a ListFunction show the formatted
                                            // variable value, looked up by ID, when the variable
                                            // exists.
                                            if (devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo) != null)
                                                tb.CurrentValue = DocumentationUtil.FormattedVariableValue(editField.ID, context, devData, param, dictionary, nodeBlockNo);
                                        }
                                        else
                                        {
                                            // Other parameters are refreshed only when they are
                                            // not the edited element. A ZeroTerminatedString of 0
                                            // shows the raw string without trailing spaces; any
                                            // other value shows the formatted value.
                                            if (variable != null && editField != currentEdf)
                                            {
                                                if ((int)param.GetPropertyValue("ZeroTerminatedString", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 1) == 0)
                                                {
                                                    string val = devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo).ValueStr;
                                                    tb.CurrentValue = val.TrimEnd(' ');
                                                }
                                                else
                                                {
                                                    tb.CurrentValue = DocumentationUtil.FormattedVariableValue(variable, context, devData, param, dictionary, nodeBlockNo, blockTypeEnum.ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ElementProperty propValFunct;
                                // Without a parameter, a ValueFunction supplies the text;
                                // otherwise the element's own format is used with no unit. A
                                // UnitCode property, if present, then sets the unit.
                                if ((propValFunct = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                {
                                    tb.CurrentValue = (string)this.resolveFunction(propValFunct, nodeBlockNo, devData, "");
                                }
                                else
                                {
                                    tb.CurrentUnit = "";
                                    tb.FormatInfo = editField.FormatInfo;
                                    tb.Format = (Format)(editField.Format);
                                }
                                propValFunct = editField.PropertyList.GetItemByName("UnitCode");
                                if (propValFunct != null)
                                {
                                    int unitcode = (int)this.resolveFunction(propValFunct, nodeBlockNo, devData, "");
                                    UnitList ul = functions.GetUnitList(new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList));
                                    tb.CurrentUnit = ul.Unit(unitcode); // may return "" = use unit from VarClass
                                }
                            }

                            if (locked || pageDisabled) enabled = false;
                            // Measured value displays are always read-only but stay enabled, so
                            // they do not appear greyed out.
                            if (editField.Type == PageElement.InputFieldType.Messwertanzeige)
                            {
                                tb.Readonly = true; ///< edit not allowed; readonly textbox
                                editFields[i].Enabled = true;  // visible but disabled
                            }
                            else
                            {
                                tb.Readonly = !(editField.Editable && enabled);
                                editFields[i].Enabled = editField.Editable & enabled;
                            }

                            // Layout is recomputed so CalculateHeight sees the height that fits
                            // the new value and unit.
                            tb.RecalcLayout();
                        }
                        break;

                    case PageElement.InputFieldType.Progress: // 18
                        if (edfVisible)
                        {
                            sgProgress pgb = (sgProgress)editFields[i];
                            bool par_dynamic = false;
                            if (param != null) // Connect
                            {
                                par_dynamic = (Boolean)param.GetPropertyValue("Dynamic", false);
                            }
                            // Progress bars of dynamic parameters are skipped here, because their
                            // value comes from updateFieldsDynamic.
                            if (!par_dynamic)
                            {
                                // Set Value, assume FP float format as default
                                ElementProperty valueFunctionProperty;
                                if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                {
                                    //blocknr via Function
                                    if (nodeBlockNo != 0)
                                        blockNo = nodeBlockNo;
                                    pgb.CurrentValue = (string)this.resolveFunction(valueFunctionProperty, nodeBlockNo, devData, "");
                                }
                                else
                                {
                                    if (param != null) pgb.CurrentValue = devData.GetVariable(param.Name, blockTypeEnum.ToString(), blockNo).ValueStr;
                                }

                                // Set Value Color
                                if ((valueFunctionProperty = editField.PropertyList.GetItemByName("Color")) != null)
                                {
                                    //blocknr via Function
                                    if (nodeBlockNo != 0)
                                        blockNo = nodeBlockNo;
                                    string color = (string)this.resolveFunction(valueFunctionProperty, nodeBlockNo, devData, "");

                                    // The Color function must return a decimal ARGB integer as
                                    // text. For example, "-65536" gives opaque red.
                                    pgb.BarColor = Color.FromArgb(Int32.Parse(color));
                                }

                                // Set Progress Text
                                if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ProgressText")) != null)
                                {
                                    //blocknr via Function
                                    if (nodeBlockNo != 0)
                                        blockNo = nodeBlockNo;
                                    pgb.ProgressText = (string)this.resolveFunction(valueFunctionProperty, nodeBlockNo, devData, "");
                                }

                                // Refresh repaints the bar with its new value, color and text.
                                pgb.Refresh();
                            }
                        }
                        break;

                    case PageElement.InputFieldType.TextBoxMultiline: // MultilineTextBox (13)
                        if (edfVisible)
                        {

                            sgMultilineTextBox tb = (sgMultilineTextBox)editFields[i];
                            if (param != null)
                            {
                                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList);
                                arg.AssistantMode = assistantMode;
                                enabled = (Boolean)param.GetPropertyValue("Enabled", true, blockTypeEnum.ToString(), arg);
                                enabled &= param.CheckVersion(firmwareVersion);
                                enabled &= (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), nodeBlockNo, devData, true);
                                tb.FormatInfo = (int)param.GetPropertyValue("FormatInfo", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, MaxFields);
                                tb.Format = (Format)param.GetPropertyValue("Format", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 4);
                                // MaxNumberOfLines from the parameter replaces the ten-line cap
                                // set at creation, and defaults to 1.
                                tb.MaxNumberOfLines = (Int32)param.GetPropertyValue("MaxNumberOfLines", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 1);

                                // see comment in TextBox
                                if (variable != null && editField != currentEdf)
                                {
                                    if ((int)param.GetPropertyValue("ZeroTerminatedString", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 1) == 0)
                                    {
                                        string val = devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo).ValueStr;
                                        tb.CurrentValue = val.TrimEnd(' ');
                                    }
                                    else
                                    {
                                        tb.CurrentValue = DocumentationUtil.FormattedVariableValue(variable, context, devData, param, dictionary, nodeBlockNo, blockTypeEnum.ToString());
                                    }

                                }

                                tb.Enabled = editField.Editable && enabled;
                            }
                        }
                        break;


                    case PageElement.InputFieldType.DetailExpanderText: // MultilineReadonlyTextBox (16)
                        if (edfVisible)
                        {
                            // Sets new value to control
                            string current = "---";
                            // The expander shows "---" unless a value is found. Dynamic parameters
                            // keep that placeholder here.
                            sgExpanderTextBox tb = (sgExpanderTextBox)editFields[i];
                            if (param != null)
                            {
                                Boolean par_dynamic = (Boolean)param.GetPropertyValue("Dynamic", false);

                                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList);
                                arg.AssistantMode = assistantMode;
                                enabled = false;
                                if (!par_dynamic)
                                {
                                    ElementProperty valueFunctionProperty;
                                    if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                    {
                                        if (nodeBlockNo != 0)
                                            blockNo = nodeBlockNo;

                                        current = (string)resolveFunction(valueFunctionProperty, nodeBlockNo, devData, "");
                                    }
                                    else
                                    {
                                        if (param.PropertyList.GetItemByName("ListFunction") != null)
                                        {
                                            if (devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo) != null)
                                                current = DocumentationUtil.FormattedVariableValue(editField.ID, context, devData, param, dictionary, nodeBlockNo);
                                        }
                                        else
                                        {
                                            if ((variable != null) && (editField != currentEdf))
                                            {
                                                if ((int)param.GetPropertyValue("ZeroTerminatedString", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, 1) == 0)
                                                {
                                                    string val = devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo).ValueStr;
                                                    current = val.TrimEnd(' ');
                                                }
                                                else
                                                    current = DocumentationUtil.FormattedVariableValue(variable, context, devData, param, dictionary, nodeBlockNo, blockTypeEnum.ToString());
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ElementProperty valueFunctionProperty;
                                if ((valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction")) != null)
                                {
                                    current = (string)resolveFunction(valueFunctionProperty, nodeBlockNo, devData, "");
                                }
                            }
                            // The value is wrapped in an ErrorInfo without error text, and the
                            // layout is recomputed so the expander height follows the text.
                            tb.SetValue(new ErrorInfo(current, "", "", false));
                            tb.RecalcLayout();
                        }
                        break;

                    case PageElement.InputFieldType.CheckBox: // 2
                        if (param != null)
                        {
                            enabled = (bool)param.GetPropertyValue("Enabled", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, true);
                            enabled &= param.CheckVersion(firmwareVersion);
                            enabled &= (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), nodeBlockNo, devData, true);
                        }

                        if (locked || pageDisabled)
                        {
                            enabled = false;
                        }
                        editFields[i].Enabled = editField.Editable & enabled;
                        // A checkbox is checked when the variable's integer value is exactly 1.
                        if (variable != null)
                            ((sgCheckbox)editFields[i]).CurrentValue = (1 == variable.ValueInt);
                        break;

                    case PageElement.InputFieldType.Button: // 3
                        // Buttons: element Enabled, true when missing, combined with parameter
                        // Enabled and the firmware check when a parameter exists, then overridden
                        // by the lock and page-disabled flags.
                        if ((propEdfVisible = editField.PropertyList.GetItemByName("Enabled")) != null)
                        {
                            enabled = (bool)propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                        }
                        else
                        {
                            enabled = true;
                        }

                        if (param != null)
                        {
                            enabled &= (bool)param.GetPropertyValue("Enabled", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, true);
                            enabled &= param.CheckVersion(firmwareVersion);
                        }
                        if (locked || pageDisabled)
                        {
                            enabled = false;
                        }
                        editFields[i].Enabled = editField.Editable & enabled;
                        break;

                    case PageElement.InputFieldType.Wochentage: // WeekdayBox (9)
                        sgWeekDays dow = (sgWeekDays)editFields[i];
                        if (param != null)
                        {
                            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList);
                            arg.AssistantMode = assistantMode;
                            enabled = (Boolean)param.GetPropertyValue("Enabled", true, blockTypeEnum.ToString(), arg);
                            enabled &= param.CheckVersion(firmwareVersion);
                            enabled &= (Boolean)this.resolveFunction(editField.PropertyList.GetItemByName("Enabled"), nodeBlockNo, devData, true);
                            // The weekday box value is the variable's integer value converted to
                            // uint.
                            dow.CurrentValue = (uint)variable.ValueInt;
                        }
                        break;

                    case PageElement.InputFieldType.DatePicker: // 14
                        sgDateTimePicker dt = editFields[i] as sgDateTimePicker;
                        if (dt != null)
                        {
                            if ((propEdfVisible = editField.PropertyList.GetItemByName("Enabled")) != null)
                            {
                                enabled = (bool)propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                            }
                            else
                            {
                                enabled = true;
                            }

                            if (param != null)
                            {
                                enabled &= (bool)param.GetPropertyValue("Enabled", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, true);
                                enabled &= param.CheckVersion(firmwareVersion);
                            }

                            if (locked || pageDisabled)
                            {
                                enabled = false;
                            }
                            editFields[i].Enabled = editField.Editable & enabled;
                            if (variable != null)
                            {
                                // Date values are read as Unix time from ValueDbl, matching what
                                // editFields_OnChanged writes.
                                dt.CurrentValueUnixTime = variable.ValueDbl;
                            }
                        }
                        break;

                    case PageElement.InputFieldType.TimePicker: // 15
                        sgDateTimePicker d = editFields[i] as sgDateTimePicker;
                        if (d != null)
                        {
                            if ((propEdfVisible = editField.PropertyList.GetItemByName("Enabled")) != null)
                            {
                                enabled = (bool)propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                            }
                            else
                            {
                                enabled = true;
                            }

                            if (param != null)
                            {
                                enabled &= (bool)param.GetPropertyValue("Enabled", context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, true);
                                enabled &= param.CheckVersion(firmwareVersion);
                                propEdfVisible = param.PropertyList.GetItemByName("FormatInfo");
                                if (propEdfVisible != null)
                                {
                                    // FormatInfo precedence: the parameter's value first, then the
                                    // element's. Only integer results are applied.
                                    Object fi = propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), blockNo, paramList); //override pages formatinfo
                                    if (fi != null && fi is int)
                                    {
                                        d.FormatInfo = (int)fi;
                                    }
                                }
                            }


                            propEdfVisible = editField.PropertyList.GetItemByName("FormatInfo"); // override pages & parameter formatinfo
                            if (propEdfVisible != null)
                            {
                                Object fi = propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), blockNo, paramList);
                                if (fi != null && fi is int)
                                {
                                    d.FormatInfo = (int)fi;
                                }
                            }

                            if (locked || pageDisabled)
                            {
                                enabled = false;
                            }
                            editFields[i].Enabled = editField.Editable & enabled;
                            if (variable != null)
                            {
                                d.CurrentValueUnixTime = variable.ValueDbl;
                            }
                        }
                        break;

                    case PageElement.InputFieldType.Label: // 4
                        sgLabel lbl = editFields[i] as sgLabel;
                        if (lbl != null)
                        {
                            // LeadingIcon returns either a file name or one of the two icon-font
                            // characters below, which are replaced by the picture file names
                            // given. The result is resolved under the Misc folder of the picture
                            // path. Without the property, the icon is cleared.
                            string iconName = null;
                            ElementProperty leadingIconProp = editField.PropertyList.GetItemByName("LeadingIcon");
                            if (leadingIconProp != null)
                            {
                                iconName = leadingIconProp.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), blockNo, paramList) as string;
                            }
                            if (iconName != null)
                            {
                                // icon font glyphs are mapped to picture files
                                if (iconName == char.ConvertFromUtf32(0xE95E))
                                    iconName = "TestOk.png";
                                else if (iconName == char.ConvertFromUtf32(0xE995))
                                    iconName = "TestFailed.png";
                                iconName = Path.Combine(Path.Combine(context.DtmPicturePath, "Misc"), iconName);
                            }
                            lbl.LeadingIconName = iconName;

                            ElementProperty labelValueFunction = editField.PropertyList.GetItemByName("ValueFunction");
                            if (labelValueFunction != null)
                            {
                                if (nodeBlockNo != 0)
                                    blockNo = nodeBlockNo;
                                // A ValueFunction result replaces the label text.
                                lbl.Label = (string)resolveFunction(labelValueFunction, nodeBlockNo, devData, "");
                            }
                        }
                        break;

                    case PageElement.InputFieldType.PictureBox: // 12
                        sgPictureBox pic = editFields[i] as sgPictureBox;
                        if (pic != null)
                        {
                            // A null file name clears the picture. Otherwise the file is looked up
                            // under the Misc folder of the picture path.
                            string pictureFile = null;
                            ElementProperty pictValueFunction = editField.PropertyList.GetItemByName("ValueFunction");
                            if (pictValueFunction != null)
                            {
                                pictureFile = pictValueFunction.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), blockNo, paramList) as string;
                            }
                            if (pictureFile != null)
                            {
                                pictureFile = Path.Combine(Path.Combine(context.DtmPicturePath, "Misc"), pictureFile);
                            }
                            pic.PictureFileName = pictureFile;

                            propEdfVisible = editField.PropertyList.GetItemByName("ImagePosition");
                            if (propEdfVisible != null)
                            {
                                pic.ImagePosition = (int)propEdfVisible.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), nodeBlockNo, paramList);
                            }
                        }
                        break;

                    case PageElement.InputFieldType.Table:
                        var table = editFields[i] as GenericTableControl;
                        if (table != null)
                        {
                            var tableElement = editField as PageElementTable;
                            // Table rows come from the controller only when the element names a
                            // ValueFunction, and the controller's selected row is restored after
                            // the rows are shown.
                            if (tableElement != null && !string.IsNullOrEmpty(tableElement.ValueFunction))
                            {
                                var methodArg = new DtmMethodArgument(devData, context, dictionary, nodeBlockNo, paramList, pg.Name);
                                var tv = tableAction.CreateTableValues(methodArg);
                                if (tv != null)
                                {
                                    table.Show(tv);
                                    table.Select(tableAction.SelectedIndex);

                                    // State mapping: changed and valid gives Changed, changed and
                                    // invalid gives Invalid, unchanged default data outside
                                    // synchronized mode gives Current in assistants and
                                    // NonSynchronized otherwise, and anything else gives Current.
                                    if (tv.IsChanged)
                                    {
                                        if (tv.IsValid)
                                            table.ParameterState = ZALVAREN.EddDtmSuite.sgControls.State.Changed;
                                        else
                                            table.ParameterState = ZALVAREN.EddDtmSuite.sgControls.State.Invalid;
                                    }
                                    else
                                        if (tv.IsDefault && !context.SynchronizedModeActive)
                                        table.ParameterState = assistantMode ? ZALVAREN.EddDtmSuite.sgControls.State.Current : ZALVAREN.EddDtmSuite.sgControls.State.NonSynchronized;
                                    else
                                            table.ParameterState = ZALVAREN.EddDtmSuite.sgControls.State.Current;
                                }

                            }
                        }
                        break;
                    default:
                        break;
                }

                //+++ End of page element specific modify code

                if (param != null && editField.Type != PageElement.InputFieldType.Button)
                {
                    // Validation state applies only to parameters other than buttons that have a
                    // variable.
                    if (variable != null)
                    {
                        // Validiy Check: Prior Status Changed Render ToolticpStatus on what is invalid, 
                        // wenn Enabled und Editable
                        if (variable.Modified != 0 && enabled && editField.Editable)
                        {
                            // A modified, enabled and editable field first checks its own input
                            // format. A failure marks it Invalid with a general tooltip, refined
                            // below for too-long strings and multiline limits.
                            if (!editFields[i].ValidateInputFormat())
                            {
                                editFields[i].State = sgControls.State.Invalid;
                                editFields[i].ToolTipStatus = dictionary.Text("devA_sId_29");
                                sgTextBox t = editFields[i] as sgTextBox;
                                if (t != null)
                                {
                                    // String and alphanumeric boxes longer than FormatInfo get the
                                    // maximum-length text with the limit, for example 33
                                    // characters in a box limited to 32.
                                    if ((t.Format == sgControls.Format.AlphaNumeric || t.Format == sgControls.Format.String) && t.CurrentValue.Length > t.FormatInfo)
                                        editFields[i].ToolTipStatus = dictionary.Text("devB_sId_120411_155603", t.FormatInfo.ToString()); // maximum allowed characters
                                }

                                sgMultilineTextBox tmul = editFields[i] as sgMultilineTextBox;
                                if (tmul != null)
                                {
                                    // For multiline boxes, IsMaxLinesOk being true means the line
                                    // count is within bounds, so the length limit is reported;
                                    // otherwise the line limit is.
                                    if (tmul.IsMaxLinesOk)
                                        editFields[i].ToolTipStatus = dictionary.Text("devB_sId_120411_155603", tmul.FormatInfo.ToString()); // maximum allowed characters
                                    else
                                        editFields[i].ToolTipStatus = dictionary.Text("devC_sId_201008_180726", tmul.MaxNumberOfLines.ToString()); // To many lines
                                }

                            }
                            else
                            {
                                // A value with a valid format can still be out of range: an
                                // invalidModified variable shows the range text from RangeChecker.
                                if (devData.GetVariable(editField.ID, blockTypeEnum.ToString(), nodeBlockNo).Status == InstanceVariables.InstanceDataStatusTypes.invalidModified)
                                {
                                    editFields[i].State = sgControls.State.Invalid;
                                    RangeChecker rangeChecker = new RangeChecker(context, dictionary, devData, paramList);
                                    editFields[i].ToolTipStatus = rangeChecker.GetRangeValueText(param, nodeBlockNo);
                                }
                                else
                                {
                                    // Treat the same in Assistants: Just dont show the red border
                                    if (assistantMode)
                                    {
                                        // Assistants show a valid change as current, without the
                                        // changed marker or tooltip.
                                        editFields[i].State = sgControls.State.Current;
                                        editFields[i].ToolTipStatus = "";
                                    }
                                    else
                                    {
                                        editFields[i].State = sgControls.State.Changed;
                                        editFields[i].ToolTipStatus = dictionary.Text("devA_sId_30");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Unmodified default data outside synchronized mode shows as not
                            // synchronized, unless in assistant mode or when
                            // NonSynchronizedViewOptions is 1.
                            if (variable.Status == InstanceVariables.InstanceDataStatusTypes.defaultData && !context.SynchronizedModeActive)
                            {
                                bool showValue = assistantMode;
                                ElementProperty nonSynchronizedViewOptionsProperty = editField.PropertyList.GetItemByName("NonSynchronizedViewOptions");
                                if (nonSynchronizedViewOptionsProperty != null)
                                {
                                    if ((Int32)nonSynchronizedViewOptionsProperty.GetValue(context, devData, dictionary, variable.BlockType, variable.BlockNo, paramList) == 1)
                                    {
                                        showValue = true;
                                    }
                                }


                                editFields[i].State = showValue ? sgControls.State.Current : sgControls.State.NonSynchronized;
                            }
                            else
                                editFields[i].State = sgControls.State.Current;
                            editFields[i].ToolTipStatus = "";
                        }
                    }
                } // variable != null)

                // adjust position and adjust height ONLY IF field is visible

                if (edfVisible)
                {
                    // Only visible controls are stacked, each taking its CalculateHeight plus any
                    // bottom margin.
                    editFields[i].Top = marginTop;
                    marginTop += CalculateHeight(i); // get size while reading the label

                    ElementProperty marginBottomProp = editField.PropertyList.GetItemByName("MarginBottom");
                    if (marginBottomProp != null)
                    {
                        // MarginBottom is counted in marginBottomUnitSize steps. With a unit of 2
                        // pixels, a value of 5 stores and adds 10 pixels.
                        float bottomMargin = (Int32)marginBottomProp.GetValue(context, devData, dictionary, blockTypeEnum.ToString(), blockNo, paramList);
                        edfMarginBottom[i] = (int)(bottomMargin * marginBottomUnitSize);
                        marginTop += edfMarginBottom[i];
                    }
                    top = marginTop;
                }
                // Stored so genericPage_Resize and SetTableHeight can skip hidden controls.
                edfIsVisible[i] = edfVisible;
            }
            // The required height is the bottom of the last visible control plus the header, plus
            // the picture panel when a picture is shown.
            int controlsReqHeight = top + pnlHd.Height;

            // xmlUpdateFields can handle changed heights
            if (pictureHeader.Image != null) controlsReqHeight += panelPict.Height; // add image height 

            // Unlike the resize handler, this reads Parent directly, so refreshes expect the page
            // to be placed in a parent.
            SetTableHeight(this.Parent.Height, ref controlsReqHeight);

            // do not but not to frequently calls (controlsReqHeight is also max height)
            // no initial statement in event handler deklaration: resize on each visible property assignment
            if (minimalSize.Height != controlsReqHeight)
            {
                minimalSize.Height = controlsReqHeight;
                OnMinimalSizeChanged();
            }

            ignoreChangeEvents = false;
            // Dynamic values are applied after the static pass, so that pass does not overwrite
            // them.
            if (bOnlineDataRequired)
            {
                updateFieldsDynamic();
            }


            // Apply Button State
            setEnableForwardButton?.Invoke((Boolean)page.GetPropertyValue("AssistantNextButtonEnabled", context, devData, dictionary, "", blockNo, true));
        }// function updateFields


        private void updateFieldsDynamic()
        {
            // Applies online values in passes: dynamic text boxes from dynInfo, then ValueFunction
            // results for labels, text boxes and progress bars, then button visibility and
            // measured value tooltips. Finally the header picture is redrawn when its generator
            // needs it. Without dynInfo, dynamic text boxes get their label from DynValLabel and
            // the placeholder value.
            DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // Block number 0 is used for the unit list and the dynamic labels.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);

            // synChronized value update for expensive online data
            // used for synchronized device only

            foreach (sgTextBox tb in alOnlineDataSgTextBox)
            {
                // display if not initialized with dyn values
                String curValue = "---";
                // Each box starts with placeholder "---", no unit or label, and the Current state.
                String curLabel = "";
                String curUnit = "";
                sgControls.State state = sgControls.State.Current;
                bool bAssist = assistantMode;
                // Outside synchronized mode, a value that is not online is marked as such in
                // assistant mode, unless the element's NonSynchronizedViewOptions is 1.
                if (!context.SynchronizedModeActive)
                {
                    // ensure there is a listing for nonSynchronized mode
                    bAssist = assistantMode; // when in assistant mode show ...
                    PageElement editField = page.getFieldById(tb.Tag.ToString(), tb.BlockNo);
                    ElementProperty nonSynchronizedViewOptionsProperty = editField.PropertyList.GetItemByName("NonSynchronizedViewOptions");
                    if (nonSynchronizedViewOptionsProperty != null)
                    {
                        if ((Int32)nonSynchronizedViewOptionsProperty.GetValue(context, devData, dictionary, "", 0, paramList) == 1)
                        {
                            // ... value even if not synchronized, ...
                            bAssist = false;
                        }
                    }
                }
                // ... but evaluate dynamic status
                if (dynInfo != null)
                {
                    // The DynVal entry is matched by its name attribute against the control's Tag,
                    // which is the element ID.
                    XmlElement dynVal = (XmlElement)dynInfo.SelectSingleNode("DynVal[@name=\"" + (string)tb.Tag + "\"]");
                    UnitList ul = functions.GetUnitList(arg); // Unitlist stateless    
                    if (dynVal != null)
                    {
                        curLabel = dynVal.GetAttribute("label");
                        PageElement editField = page.getFieldById(tb.Tag.ToString(), tb.BlockNo);
                        // A LabelId on the element replaces the label sent with the value.
                        if (editField.LabelId != "") curLabel = arg.Dictionary.Text(editField.LabelId);

                        // Only status "3" values are shown. The unit is looked up unless unitCode
                        // is "0", and a non-empty ValueFunction result wins over the formatted
                        // string in the message.
                        if (dynVal.GetAttribute("status") == "3") //Online Valid
                        {
                            if (dynVal.GetAttribute("unitCode") != "0") curUnit = ul.Unit(DtmMethodsBase.IntParse(dynVal.GetAttribute("unitCode")));
                            curValue = (string)resolveFunction(editField.PropertyList.GetItemByName("ValueFunction"), int.Parse(tb.BlockNo), devData, "");
                            if (curValue == "") curValue = dynVal.GetAttribute("valueStrFm");
                        }
                        else
                        {
                            if (bAssist) state = sgControls.State.NonSynchronized;
                        }
                    }
                }
                else
                {
                    if (bAssist) state = sgControls.State.NonSynchronized;
                    curLabel = functions.DynValLabel(arg, (string)tb.Tag);
                }
                tb.CurrentUnit = curUnit;
                tb.CurrentValue = curValue;
                tb.Label = curLabel;
                tb.State = state;
                // A box left without a label is hidden, and this method never makes it visible
                // again.
                if (curLabel == "") tb.Visible = false;
            }

            // Update all first since this can effect control state of hidden controls
            for (int i = 0; i < nextFieldIdx; i++)
            {
                // ValueFunctions are evaluated at the page block number here, while updateFields
                // uses the node block number.
                if (editFields[i] != null) // maybe element was not read
                {
                    PageElement editField = page.getFieldById(editFields[i].Tag.ToString(), editFields[i].BlockNo);
                    ElementProperty valueFunctionProperty = editField.PropertyList.GetItemByName("ValueFunction");
                    switch (editField.Type)
                    {
                        case PageElement.InputFieldType.Label:
                            if (valueFunctionProperty != null) editFields[i].Label = (string)this.resolveFunction(valueFunctionProperty, this.blockNo, devData, "");
                            break;
                        case PageElement.InputFieldType.TextBox: // TextBox (0) and Destination UnitCode Dropdown (8)
                        case PageElement.InputFieldType.Messwertanzeige:
                            sgTextBox t;
                            if (valueFunctionProperty != null && (t = editFields[i] as sgTextBox) != null)
                            {
                                object rslt = resolveFunction(valueFunctionProperty, this.blockNo, devData, "");
                                string s = rslt as string;
                                if (s != null)
                                {
                                    t.CurrentValue = s;
                                }
                                else
                                {
                                    List<string> ls = rslt as List<string>;
                                    if (ls != null)
                                    {
                                        t.CurrentValue = ls.Aggregate("", (acc, a) => acc + (arg.Dictionary.GetTextCollection.GetText(a) ?? a) + "\n").Trim();
                                    }
                                }
                                // A text box that received a ValueFunction result is shown as
                                // current.
                                t.State = sgControls.State.Current;
                            }
                            break;
                        case PageElement.InputFieldType.Progress: // Progress (18)
                             sgProgress p;
                            if (valueFunctionProperty != null && (p = editFields[i] as sgProgress) != null)
                            {
                                p.CurrentValue = (string)this.resolveFunction(valueFunctionProperty, this.blockNo, devData, "");
                             }
                            break;
                    }
                }
            }

            for (int i = 0; i < nextFieldIdx; i++)
            {
                if (editFields[i] != null) // maybe element was not read
                {
                    PageElement editField = page.getFieldById(editFields[i].Tag.ToString(), editFields[i].BlockNo);
                    switch (editField.Type)
                    {
                        // The Visible method of each button is evaluated again so buttons can
                        // appear or disappear as online data change.
                        case PageElement.InputFieldType.Button: // TextButton: // 3
                            ElementPropertyMethod valueFunctionProperty =
                                editField.PropertyList.GetItemByName("Visible") as ElementPropertyMethod;
                            Boolean edfVisible = true;
                            if (valueFunctionProperty != null)
                            {
                                edfVisible = (Boolean)
                                    valueFunctionProperty.GetValue(context, devData, dictionary, "", blockNo,
                                        paramList);

                            }
                            editFields[i].Visible = edfVisible;
                            break;
                    }
                }
            }
            for (int i = 0; i < nextFieldIdx; i++)
            {
                if (editFields[i] != null) // maybe element was not read
                {
                    PageElement editField = page.getFieldById(editFields[i].Tag.ToString(), editFields[i].BlockNo);
                    switch (editField.Type)
                    {
                        case PageElement.InputFieldType.Messwertanzeige: // Destination UnitCode Dropdown (8)
                            // Measured value tooltips are the string returned by the TooltipId
                            // method, used as is and empty when there is none.
                            ElementPropertyMethod propValFunct = editField.PropertyList.GetItemByName("TooltipId") as ElementPropertyMethod;
                            String fieldToolTip = "";
                            if (propValFunct != null)
                            {
                                fieldToolTip = (string)propValFunct.GetValue(context, devData, dictionary, "", blockNo, paramList);
                            }
                            editFields[i].ToolTip = fieldToolTip;
                            break;
                    }
                }
            }
            // synChronized value update of some editFields
            // used for synchronized and nonSynchronized device
            if (pictGen != null && pictGen.NeedsDynamicUpdate)
            {
                // The picture is redrawn only when its generator asks for dynamic updates.
                showPicture();
            }
        }

        private void populateListItems(PageElement edf, sgDropdownList newField, string selectedId)
        {
            // Fills a dropdown from the parameter's ListFunction, evaluated at the field's node
            // block, then selects selectedId. Item names must parse as integers: the first name
            // that does not is logged and ends the filling, keeping earlier items. An unknown
            // function gives null, which is reported through context.OnError with the list left
            // empty. Without a ListFunction, the list is left untouched.
            Parameter param = paramList.Items.GetItemByName(edf.ID);
            ElementPropertyMethod valueFunctionProperty = param.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
            String assignedBlockType = (String)param.GetPropertyValue("BlockType", null, null, null, "", 0, "none");

            int localBlockNo = blockNo;
            ElementProperty propTest;
            propTest = edf.PropertyList.GetItemByName("NodeBlockNo"); // Field node block number
            if (propTest != null)
                localBlockNo = (System.Int32)propTest.GetValue(context, devData, dictionary, "", blockNo, paramList);

            int selectedValue = -1;
            if (valueFunctionProperty != null)
            {
                // The list is cleared first so repeated refreshes do not duplicate items.
                newField.Clear();
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, localBlockNo, paramList, pg.Name);
                arg.AssistantMode = assistantMode; // use "assistant" formula when in assistant mode
                DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                // The function result is cast to SelectionList and read item by item below.
                SelectionList selectionArray = (SelectionList)dtmMethodsBase.InvokeFunction(valueFunctionProperty.Function, arg, null);
                if (selectionArray == null)
                {
                    context.OnError("unknown SelectionList:" + valueFunctionProperty.Function);
                }
                else
                {
                    foreach (SelctionListItem a in selectionArray.Items)
                    {
                        try
                        {
                            newField.Add(Int32.Parse(a.Name), a.Label);
                            if (selectedValue == -1) selectedValue = Int32.Parse(a.Name);
                        }
                        catch
                        {
                            System.Diagnostics.Debug.WriteLine("invalid selection list item:" + a.Label);
                            break;
                        }
                    }
                    // selectedId is the variable's value string, converted with DtmUtil.ToInt.
                    newField.CurrentValueId = DtmUtil.ToInt(selectedId);
                }
            }
        } //  populateListItems

        private void populateRbListItems(PageElement edf, sgRadioButtons rbItem, string valueStr)
        {
            // Uses the same source as populateListItems, but for radio buttons: ids stay strings
            // and each item's Enabled flag is carried over. The group is initialised again only
            // when the list has items, so an empty result keeps the previous buttons.
            Parameter param = paramList.Items.GetItemByName(edf.ID);
            ElementPropertyMethod valueFunctionProperty = param.PropertyList.GetItemByName("ListFunction") as ElementPropertyMethod;
            String assignedBlockType = (String)param.GetPropertyValue("BlockType", null, null, null, "", 0, "none");

            int localBlockNo = blockNo;
            ElementProperty propTest;
            propTest = edf.PropertyList.GetItemByName("NodeBlockNo"); // Field node block number
            if (propTest != null)
                localBlockNo = (System.Int32)propTest.GetValue(context, devData, dictionary, "", blockNo, paramList);

            if (valueFunctionProperty != null)
            {
                DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, localBlockNo, paramList, pg.Name);
                arg.AssistantMode = assistantMode; // use "assistant" formula when in assistant mode
                DtmMethodsBase dtmMethodsBase = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                SelectionList selectionArray = (SelectionList)dtmMethodsBase.InvokeFunction(valueFunctionProperty.Function, arg, null);
                if (selectionArray == null)
                {
                    context.OnError("unknown SelectionList:" + valueFunctionProperty.Function);
                }
                else
                {
                    List<RadioButtonItem> radiobuttonItems = new List<RadioButtonItem>();
                    foreach (SelctionListItem a in selectionArray.Items)
                    {
                        radiobuttonItems.Add(new RadioButtonItem() { Label = a.Label, Id = a.Name, Enabled = a.Enabled });
                    }
                    if (radiobuttonItems.Count > 0)
                    {
                        rbItem.Initialize(radiobuttonItems.ToArray());
                        // The button whose id equals the variable's value string is selected.
                        rbItem.CurrentValue = valueStr;
                    }
                }
            }
        } //  populateListRbItems

        /// <summary>
        /// The locked argument is not read here. updateFields reads the locked field when it
        /// disables controls.
        /// </summary>
        protected override void setLock(bool locked)
        {
            // view locked state
            updateFields(null);
        }

        /// <summary>
        /// A change of view settings only rebuilds the header picture.
        /// </summary>
        protected override void onViewSettingsChanged()
        {
            initPicture(page);
        }

        protected override bool onApply()
        {
            // Apply succeeds only when no stored control is in the Invalid state. With a
            // PostPageAction, that function is invoked through context.FunctionCall and must
            // return boolean true, or apply fails. Some function names then start a follow-up job
            // through DoActions, and the result of that job does not affect the return value.
            ElementPropertyMethod pageActionProp = pg.PropertyList.GetItemByName("PostPageAction") as ElementPropertyMethod;
            bool valid = true;

            for (int i = 0; i < nextFieldIdx; i++)
            {
                if (editFields[i] == null) continue; // maybe element was not read
                valid &= (editFields[i].State != sgControls.State.Invalid);
            }

            if ((pageActionProp != null) && (valid == true)
                && !string.IsNullOrEmpty(pageActionProp.Function)
                )
            {
                string tryOutFunc = pageActionProp.Function;
                IFunctionCall methodFunctions = context.FunctionCall;

                DtmMethodArgument myArg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
                myArg.AssistantMode = assistantMode;
                object tmp = methodFunctions.InvokeFunction(pageActionProp.Function, myArg, true);
                // A null, non-boolean or false result counts as failure, and no follow-up job
                // starts.
                if (tmp == null || (!(tmp is bool)) || ((bool)tmp != true)) return false;

                if (tryOutFunc == "DeviceDataModel.WriteChangedDeviceParameter")
                {
                    // After writing changed parameters, an FB application type of 9 also triggers
                    // a download of the serialized instance data.
                    if (devData.GetVariable("FbApplicationType", InstanceVariables.BlockTypes.FB.ToString(), blockNo).ValueInt == 9) // TTC/GplcTTC
                    {
                        DownloadRequestInfo downloadRequestInfo = new DownloadRequestInfo();
                        downloadRequestInfo.InstanceDataXml = devData.Serialize();
                        DoActions("Download", downloadRequestInfo.Serialize());
                    }
                }

                //proof assist do trans
                if (tryOutFunc == "ProofAssistSaveWorkInProgress")
                {
                    PulsP4Functions functions = new PulsP4Functions();

                    // Work-in-progress data are written to bytes and sent as hex text after the
                    // function name and a semicolon.
                    byte[] bytes = functions.ProofAssistWriteWorkInProgressData(myArg);
                    DoActions("ProofAssist", pageActionProp.Function + ";" + ByteArray.BytesToHex(bytes));
                }
                //proof assist do trans
                if (tryOutFunc == "PostPageProofAssistRestart")
                {
                    DoActions("ProofAssist", pageActionProp.Function);
                }
                //Network Code Assist do trans
                if (tryOutFunc == "PostPageNetworkCodeAssistent")
                {
                    // The network code is sent only when the temporary variable holds a valid
                    // modification. It goes into the newPinPw attribute of the request element.
                    if (devData.GetVariable("NetworkCodeTemp").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                    {
                        JobRequestData req = new JobRequestData();
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml("<req mode=\"downloadNetworkCode\"/>");

                        doc.DocumentElement.SetAttribute("newPinPw", devData.GetVariable("NetworkCodeTemp").ValueStr);
                        req.SpecificData = doc.InnerXml;
                        DoActions("networkCodeP3", req.SpecificData);
                    }
                }
                //proof assist do trans
                if (tryOutFunc == "PostPageDownloadSetupFunction")
                {
                    // A non-zero ApprovalSil value also triggers a download of the serialized
                    // instance data.
                    if (myArg.Variables.GetVariable("ApprovalSil").ValueInt != 0)
                    {
                        DownloadRequestInfo downloadRequestInfo = new DownloadRequestInfo();
                        downloadRequestInfo.InstanceDataXml = devData.Serialize();
                        DoActions("Download", downloadRequestInfo.Serialize());
                    }
                }



                return (valid);
            }
            return valid;
        } // onApply

        public override bool StartAsynchronousAction()
        {
            // Runs the page's AsyncActionPage function, if any. Stop functions act only while the
            // matching simulation variable is non-zero, sending a stop job and updating the local
            // simulation state, and return false. Save, setup, verification and unlock functions
            // send their job and return true. Pages without the property, or with other function
            // names, return false.
            if (page.PropertyList.GetItemByName("AsyncActionPage") != null) // synchronous function =  no assistent with workflow
            {
                DtmMethodArgument myArg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList, pg.Name);
                DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                PulsP4Functions pulsFunctions = new PulsP4Functions();
                ElementPropertyMethod asyncActionProp = page.PropertyList.GetItemByName("AsyncActionPage") as ElementPropertyMethod;
                if (asyncActionProp != null)
                {
                    if (asyncActionProp.Function == "StopProofAssistLinPercentSimulation")
                    {
                        if (myArg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt != 0)
                        {
                            DoActions("ProofAssist", "StopProofAssistLinPercentSimulation"); // P3 
                            pulsFunctions.ProofAssistChangeCurrentSimulation(myArg); // Puls
                        }
                    }
                    else if (asyncActionProp.Function == "SetupAssistRangeValue" || asyncActionProp.Function == "SetupAssistSwitchPointValue" || asyncActionProp.Function == "SetupAssistFunctionTest")
                    {
                        // Setup jobs send an echo curve number: computed for range and switch
                        // point values, and fixed at "2" for the function test.
                        string curveNo = "0";
                        if (asyncActionProp.Function == "SetupAssistRangeValue")
                            curveNo = pulsFunctions.GetSetupAssistRangeValueCurveNo(myArg);
                        else if (asyncActionProp.Function == "SetupAssistSwitchPointValue")
                            curveNo = pulsFunctions.GetSetupAssistSwitchPointCurveNo(myArg);
                        else
                            curveNo = "2";
                        string paramString = string.Format("<SetupAssist JobSelection=\"{0}\" EchoCurveNo=\"{1}\" />", asyncActionProp.Function, curveNo);
                        DoActions("SetupAssist", paramString);
                        return true;
                    }
                    else if (asyncActionProp.Function == "SetupAssistUnlockSil")
                    {
                        // The PIN comes from SetupAssist_Pin, and true is returned whatever the
                        // job replies.
                        string retVal = DoActions("LockUnlockP4", SilFunctions.GetLockActionXmlV3(SilFunctions.Actions.unlockSil, myArg.Variables.GetVariable("SetupAssist_Pin").ValueStr, "", "1"));
                        return true;
                    }
                    else if (asyncActionProp.Function == "VerificationSil")
                    {
                        string xml = string.Format("<SetupAssist JobSelection=\"{0}\" />", asyncActionProp.Function);
                        DoActions("SetupAssist", xml);
                        return true;
                    }
                    else if (asyncActionProp.Function == "ProofAssistUnlockSil")
                    {
                        string retVal = DoActions("LockUnlockP4", SilFunctions.GetLockActionXmlV3(SilFunctions.Actions.unlockSil, myArg.Variables.GetVariable("ProofAssist_Pin").ValueStr, "", "1"));
                        return true;
                    }
                    else if (asyncActionProp.Function == "StopProofAssistCurrentSimulation")
                    {
                        if (myArg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt != 0)
                        {
                            DoActions("ProofAssist", "StopProofAssistCurrentSimulation"); // P3 
                            P3Functions functionsv2 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            functionsv2.ProofAssistChangeCurrentSimulation(myArg); // Puls
                        }
                    }
                    else if (asyncActionProp.Function == "ProofAssistLevelSimulationStopOnPageLeave")
                    {
                        if (myArg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt != 0)
                        {
                            DoActions("ProofAssist", "ProofAssistLevelSimulationStopOnPageLeave"); // P3 
                            P3Functions functionsv2 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            functionsv2.ProofAssistChangeCurrentSimulation(myArg); // Puls
                        }
                    }
                    else if ((asyncActionProp.Function == "ProofAssistFrequencyMinSimulationStop") || (asyncActionProp.Function == "ProofAssistFrequencyMaxSimulationStop"))
                    {
                        if (myArg.Variables.GetVariable("ProofAssist_SimulationActive").ValueInt != 0)
                        {
                            DoActions("ProofAssist", asyncActionProp.Function); // P3 
                            P3Functions functionsv2 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                            if (asyncActionProp.Function == "ProofAssistFrequencyMinSimulationStop")
                                functionsv2.ProofAssistChangeFrequencyMinSimulation(myArg); // Puls
                            else
                                functionsv2.ProofAssistChangeFrequencyMaxSimulation(myArg); // Puls
                        }
                    }
                    else if (asyncActionProp.Function == "ProofAssistSaveFinal")
                    {
                        byte[] bytes = pulsFunctions.ProofAssistWriteWorkInProgressData(myArg);
                        DoActions("ProofAssist", asyncActionProp.Function + ";" + ByteArray.BytesToHex(bytes));
                        return true;
                    }
                    else if (asyncActionProp.Function == "ProofAssistSaveFinalSwingP4")
                    {
                        return false;
                    }
                    else if (asyncActionProp.Function == "SetupAssistSaveWorkInProgress")
                    {
                        byte[] bytes = pulsFunctions.SetupAssistWriteWorkInProgressData(myArg);
                        string paramString = string.Format("<SetupAssist JobSelection=\"{0}\" workingData=\"{1}\" />", asyncActionProp.Function, ByteArray.BytesToHex(bytes));
                        DoActions("SetupAssist", paramString);
                        return true;
                    }
                    else if (asyncActionProp.Function == "SetupAssistMeasuringChainSimulationStop")
                    {
                        if (devData.GetVariable("SetupAssist_SimulationActive").ValueInt != 0)
                        {
                            string paramString = string.Format("<SetupAssist JobSelection=\"{0}\" SimulationSelection=\"{1}\" SimulationValue=\"{2}\" SimulationActive=\"{3}\"/>",
                                                                asyncActionProp.Function,
                                                                devData.GetVariable("SetupAssist_SimulationSelection").ValueStr,
                                                                devData.GetVariable("SetupAssist_SimulationValue").ValueStr,
                                                                devData.GetVariable("SetupAssist_SimulationActive").ValueStr);
                            DoActions("SetupAssist", paramString);
                            pulsFunctions.SetupAssistChangeMeasuringChainSimulation(myArg); // Puls
                        }
                    }
                    else if (asyncActionProp.Function == "DocumentationAssist")
                    {
                        DtmUtil dutil = new DtmUtil();
                        // The user note is formatted for XML before it goes into the UserNote
                        // attribute.
                        string userNote = dutil.FormatTextForXML(devData.GetVariable("UserNote").ValueStr);
                        string paramString = string.Format("<DocumentationAssist JobSelection=\"{0}\" UserNote=\"{1}\" />", asyncActionProp.Function, userNote);
                        string retStr = DoActions("DocumentationAssist", paramString);
                        // A reply of "0" makes this page create the documentation itself through
                        // CreateDocumentation and return false.
                        if (retStr == "0")
                        {
                            CreateDocumentation(myArg);
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Empty hook for subclasses that create documentation locally. StartAsynchronousAction
        /// calls it.
        /// </summary>
        public virtual void CreateDocumentation(DtmMethodArgument arg)
        {
        }

        /// <summary>
        /// The overload that takes an info string never starts an action on this page.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            return false;
        }

        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Handles the results of communication jobs by comparing JobType with the
            // CommJob.JobTypes names. Most branches pass the result to a device function class
            // and, when it reports a change, raise OnParameterChanged(false) and refresh the
            // fields. Several branches for jobs started during initialisation enable the page
            // again. Every path returns "1", unknown job types included.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
            // handle updated message generic values can be satisfied esc
            if (messageData.JobType == CommJob.JobTypes.dynamicValues.ToString())
            {
                // The dynamic values are stored even when online mode is off, so later host
                // actions still receive them.
                dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();
                // update controls with dynamic data 
                if (bOnlineDataRequired)
                {
                    updateFieldsDynamic();
                    DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    // The dynamic values are copied into instance data after the controls are
                    // updated.
                    methods.CopyDynamicValuesToInstanceData(arg, dynInfo);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.dataCollect.ToString())
            {
                ProTracFunctions methodClass = new ProTracFunctions();
                // When a data collect changes something, listeners are told and the whole page is
                // rebuilt with AddInitialisation.
                if (methodClass.checkDataCollect(arg, messageData.SpecificData as string))
                {
                    OnParameterChanged(false);
                    AddInitialisation();
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.dataCollectP3.ToString())
            {
                P3TracFunctions methodClass = new P3TracFunctions();
                if (methodClass.checkDataCollect(arg, messageData.SpecificData as string))
                {
                    OnParameterChanged(false);
                    AddInitialisation();
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.downloadGui.ToString())
            {
                // A GUI download rebuilds the page.
                AddInitialisation();
                return "1";
            }
            else if ((messageData.JobType == CommJob.JobTypes.proofAssist.ToString()) || (messageData.JobType == CommJob.JobTypes.proofAssistTracP3.ToString()))
            {
                // Proof assist results always notify listeners, and a failure also shows a
                // message.
                if (messageData.Success == 0) context.SpecificFunctionContext.FdtMessageBox(dictionary.Text("devB_sId_660"), dictionary.Text("devB_sId_460"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                OnParameterChanged(false);
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.probeLenCalculate.ToString())
            {
                // A failed probe length calculation shows a message. A successful one is saved and
                // refreshes the page when the save reports a change.
                if (messageData.Success == 0)
                {
                    context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("devB_sId_120618_133955"));
                    return "1";
                }
                else
                {
                    P3PulsFlexFunctions methodCLass = new P3PulsFlexFunctions();
                    if (methodCLass.SaveProbeFlexLength(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.gpsPosition.ToString())
            {
                if (messageData.Success == 0)
                {
                    context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("devB_sId_120618_133955"));
                    return "1";
                }
                else
                {
                    Plicsmobile2Functions functionsv2 = new Plicsmobile2Functions();
                    if (functionsv2.SaveGpsPosition(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if ((messageData.JobType == CommJob.JobTypes.authentificationP3.ToString()) || (messageData.JobType == CommJob.JobTypes.authentificationPM2.ToString()))
            {
                // Successful authentication sets the BLE PIN, and the PSK code when P3Functions
                // reports it visible, then refreshes the fields.
                if (messageData.Success == 0)
                {
                    return "1";
                }
                else
                {
                    CsrAuthentification authRequestInfo = messageData.SpecificData as CsrAuthentification;
                    if (authRequestInfo != null)
                    {
                        DtmMethodsBase functionsv2 = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                        functionsv2.SetBlePinForPage(arg, authRequestInfo.PwBle);

                        if (functionsv2 is P3Functions)
                        {
                            if ((functionsv2 as P3Functions).PskVisible(arg))
                            {
                                (functionsv2 as P3Functions).SetPskCode(arg, authRequestInfo.PwPsk);
                            }
                        }
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.authorizationPM2.ToString())
            {
                if (messageData.Success == 0)
                {
                    return "1";
                }
                else
                {
                    CommServiceResult rslt = messageData;
                    CsrAuthorization authorize = rslt.SpecificData as CsrAuthorization;

                    Plicsmobile2Functions functionsv2 = new Plicsmobile2Functions();
                    // The PIN mode and change counter from the reply are saved, and a reported
                    // change refreshes the page.
                    if (functionsv2.SaveLockAdjustEnabled(arg, authorize.PwPinMode, authorize.ChangeCounterSb))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.erCalculate.ToString())
            {
                if (messageData.Success == 0)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevA_sId_141223_113418")); //ER Retrieval failed
                    return "1";
                }
                else
                {
                    P3PulsFlexFunctions functionsv2 = new P3PulsFlexFunctions();
                    if (functionsv2.ServiceCallbackERCalculate(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if ((messageData.JobType == CommJob.JobTypes.liveAdjustP3.ToString()) || (messageData.JobType == CommJob.JobTypes.liveAdjustSwing.ToString()))
            {
                if (messageData.Success == 0)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevA_sId_141223_113418")); //ER Retrieval failed
                    return "1";
                }
                else
                {
                    // Live adjust results go to the P3Functions class of the current namespace.
                    P3Functions functionsv2 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                    if (functionsv2.ServiceCallbackLiveAdjust(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.liveAdjustSwing.ToString())
            {
                if (messageData.Success == 0)
                {
                    arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevA_sId_141223_113418")); //ER Retrieval failed
                    return "1";
                }
                else
                {
                    P3Bar1xFunctions functionsv2 = new P3Bar1xFunctions();
                    if (functionsv2.ServiceCallbackLiveAdjust(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.singleVvo3Parameter.ToString())
            {
                if (messageData.Success == 0)
                {
                    // A failed single parameter job shows the reported error message, or a general
                    // text when there is none.
                    if (messageData.ErrInfo != null)
                        context.SpecificFunctionContext.FdtExclamationBox(messageData.ErrInfo.Message);
                    else
                        context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("DevB_sId_161014_082332"));
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.goToHistory.ToString())
            {
                if (messageData.Success == 0)
                {
                    return "1";
                }
                else
                {
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.offsetCorrectionBarP3.ToString())
            {
                if (messageData.Success == 0)
                {
                    return "1";
                }
                else
                {
                    P3BarFunctions methods = new P3BarFunctions();
                    if (methods.ServiceCallbackOffsetCorrection(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.offsetCorrectionBar1xP3.ToString())
            {
                if (messageData.Success == 0)
                {
                    return "1";
                }
                else
                {
                    P3Bar1xFunctions methods = new P3Bar1xFunctions();
                    if (methods.ServiceCallbackOffsetCorrection(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.lockingPM2.ToString())
            {
                // When the job succeeds but the lock action failed, the stored default PIN for the
                // device serial number is deleted. If that action was an automatic unlock, the
                // unlock assistant is started to obtain a PIN.
                bool startDownloadAssist = false;
                if (messageData.Success != 0)
                {
                    CommServiceResult returnData = messageData;
                    if (returnData.Success == 1)
                    {
                        CsrLocking lockData = returnData.SpecificData as CsrLocking;
                        if (!lockData.Success)
                        {
                            KeyStorage myKeyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                            myKeyStorage.DeleteDefaultUserPin(context.OnlineInfo.SerialNumber); //delete pin from user.ini because wrong pin was used 

                            if (lockData.Automatic && lockData.Action == SilFunctions.Actions.unlock)
                                startDownloadAssist = true;
                        }
                    }
                }

                if (startDownloadAssist) // is timeout no pin can be calculated therefore we call the download assist to get a pin.
                    DoActions("StartAssistent", "StartAuthorizationUnlockPM2Assistent", blockNo);

                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.teachIn.ToString())
            {
                if (messageData.Success != 0)
                {
                    P3PointFunctions methods = new P3PointFunctions();
                    if (methods.ServiceCallbackTeachIn(arg, (String)messageData.SpecificData))
                    {
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.joinProcessLora.ToString())
            {
                if (messageData.Success != 0)
                {
                    string retError = (String)messageData.SpecificData;
                    if (retError != "0")
                    {
                        P3AuraFunctions methods = new P3AuraFunctions();
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(methods.GetJoinProcessLoraMessage(arg, retError));
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.sendMeasValueAura.ToString())
            {
                if (messageData.Success != 0)
                {
                    string retError = (String)messageData.SpecificData;
                    if (retError != "0")
                    {
                        P3AuraFunctions methods = new P3AuraFunctions();
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(methods.GetSendValueAuraMessage(arg, retError));
                    }
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.assistantSetResult.ToString())
            {
                if (messageData.Success != 0)
                {
                    OnParameterChanged(false);
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.assistantSetFinished.ToString())
            {
                if (messageData.Success != 0)
                {
                    OnParameterChanged(false);
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.saveAssistantData.ToString())
            {
                if (messageData.Success != 0)
                {
                    OnParameterChanged(false);
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.uploadAssistantData.ToString())
            {
                if (messageData.Success != 0)
                {
                    OnParameterChanged(false);
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.proofAssistData.ToString())
            {
                // The upload started in AddInitialisation disabled the page, and it is enabled
                // again once the data arrive.
                base.Enabled = true;

                P3Functions functionsv2 = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                functionsv2.ProofAssistReadWorkInProgressData(new DtmMethodArgument(devData, context, dictionary), (string)messageData.SpecificData);

                OnParameterChanged(false);
                updateFields(null);

                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.setupAssistData.ToString())
            {
                base.Enabled = true;

                PulsP4Functions functionsP4 = new PulsP4Functions();
                functionsP4.SetupAssistReadWorkInProgressData(new DtmMethodArgument(devData, context, dictionary), (string)messageData.SpecificData);

                OnParameterChanged(false);
                updateFields(null);

                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.sdCardMetV2.ToString())
            {
                MetV2Functions methodClass = new MetV2Functions();
                if (methodClass.ServiceCallbacksdCardMetV2(arg, messageData.Success, (String)messageData.SpecificData))
                {
                    OnParameterChanged(false);
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.reset.ToString() || messageData.JobType == CommJob.JobTypes.assistantDownload.ToString())
            {
                // Reset and assistant download enable the page either way, and they end the
                // asynchronous action only when the job succeeded.
                base.Enabled = true;
                if (messageData.Success != 0)
                {
                    // if type of master reset a general oriented page navigation needed.
                    OnParameterChanged(false);
                    updateFields(null);
                    onAsyncActionFinished(this, true);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.lockingP4.ToString())
            {
                CommServiceResult rslt = messageData;
                CsrLocking lockData = (CsrLocking)rslt.SpecificData;
                // Lock state and SIL flag from the reply are stored in the online info before
                // listeners are informed.
                context.OnlineInfo.LockState = lockData.State;
                context.OnlineInfo.SilDevice = lockData.SilDevice;

                OnParameterChanged(false);
                updateFields(null);

                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.setupAssist.ToString())
            {
                if (messageData.Success != 0)
                {
                    CommServiceResult returnData = messageData;
                    SetupAssistResult result = SetupAssistResult.Deserialize((string)returnData.SpecificData);

                    PulsP4Functions functions = new PulsP4Functions();
                    if (functions.ServiceCallbackSetupAssist(arg, result))
                    {
                        // In SIL safe operating mode, a successful setup job also creates the
                        // document that matches the current assistant type.
                        if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.safeOperatingModeSIL)
                        {
                            if (assistantType == "StartSilLockP4Assistent" || assistantType == "StartSilLockForVerifyP4Assistent" || assistantType == "StartSetupP4Assistent")
                                DoActions("CreateSilLockP3Document", arg.Variables.Serialize());
                            else if (assistantType == "StartSilLockP4SetupAssistent")
                                DoActions("CreateSilSetupDocument", arg.Variables.Serialize());
                        }
                        OnParameterChanged(false);
                        updateFields(null);
                    }
                    base.Enabled = true;
                    onAsyncActionFinished(this, true);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.metrologyTestP3.ToString())
            {
                if (messageData.Success != 0)
                {
                    // The test result text is stored and the finished flag set, then the page is
                    // enabled and refreshed to show the outcome.
                    devData.GetVariable("DeviceTest_Result").ValueStr = messageData.SpecificData as string;
                    devData.GetVariable("DeviceTest_IsTestFinished").ValueBool = true;

                    this.Enabled = true;
                    updateFields(null);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.simulation.ToString())
            {
                if (messageData.Success == 0) arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devD_sId_210802_155027"));
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.getTrend.ToString())
            {
                if (messageData.Success == 0) arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devD_sId_220203_071841"));
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.activateSilP4.ToString())
            {
                base.Enabled = true;

                if (messageData.Success != 0)
                {
                    CommServiceResult returnData = messageData;
                    if (returnData.Success == 1)
                    {
                        LockingResult silLockResult = LockingResult.Deserialize((string)returnData.SpecificData);
                        if (silLockResult.Success)
                        {
                            // to backup sil constant and device snr
                            KeyStorage keyStorageSetupAssistSilConstant = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                            // The protection state is 1 after writePinAndLockAndVerify and 3 for
                            // any other action. The argument then reads, for example,
                            // "/WriteAddInfo 123 /ParameterProtectionState 1 " for serial number
                            // 123.
                            int silState = 0;
                            if (silLockResult.Action == SilFunctions.Actions.writePinAndLockAndVerify)
                                silState = 1;
                            else
                                silState = 3;
                            string argument = "";
                            argument += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                            argument += string.Format("/ParameterProtectionState {0} ", silState);
                            keyStorageSetupAssistSilConstant.WriteProtectionState(argument);

                            // The reply's lock data, verification string, serial number and SIL
                            // approval are stored in device variables. The complex-action variable
                            // is written only when it exists.
                            devData.GetVariable("SetupAssist_CsrLocking").ValueStr = silLockResult.ToString();
                            devData.GetVariable("SetupAssist_StringDevice").ValueStr = silLockResult.VerifySilConstant;
                            devData.GetVariable("SetupAssist_SnrDevice").ValueStr = silLockResult.DeviceSnr;
                            devData.GetVariable("ApprovalSil").ValueInt = silLockResult.SilDevice; // Write back to device variable..for doc
                            if (devData.GetVariable("FalseSignalComplexAction_Performed") != null)
                                devData.GetVariable("FalseSignalComplexAction_Performed").ValueStr = silLockResult.FalseSignalComplex;
                        }
                        else
                        {
                            // A reply reporting failure shows a message, ends the action without
                            // success, refreshes the fields and returns early.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevB_sId_170315_153817"));
                            onAsyncActionFinished(this, false);
                            OnParameterChanged(false);
                            updateFields(null);// refresh changes variables
                            return "1";//dont proceed
                        }
                    }
                    else
                    {
                        // A job success value other than 1 also ends the action without success,
                        // but without a refresh.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("DevB_sId_170315_153817"));
                        onAsyncActionFinished(this, false);
                        return "1"; //dont proceed
                    }

                    OnParameterChanged(false);
                    updateFields(null);
                    onAsyncActionFinished(this, true);
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.simulationP3.ToString())
            {
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                functions.GetSimulationState(arg, messageData.SpecificData as string);
                OnParameterChanged(false);
                updateFields(null);
                return "1";
            }
            // the recorded state of a P3 device's trend; the plics trend assistant's job reports to its own page
            else if (messageData.JobType == CommJob.JobTypes.deviceTrend.ToString() && DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) is P3Functions)
            {
                // This branch applies only when the namespace's function class is P3Functions.
                // Otherwise the job type reaches the final return.
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                functions.GetTrendRecordedState(arg, functions.GetParNameTrendActivationStatus(), messageData.SpecificData as string);
                OnParameterChanged(false);
                updateFields(null);
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.echoCurveStorage.ToString())
            {
                P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                functions.GetEchoStorageRecordedState(arg, functions.GetParNameEchoStorageActivationStatus(), messageData.SpecificData as string);
                OnParameterChanged(false);
                updateFields(null);
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.requestTableData.ToString())
            {
                OnParameterChanged(false);
                updateFields(null);
                onAsyncActionFinished(this, true);
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.detailZalvarenStates.ToString())
            {
                // Status details trigger a refresh and a forced tree update.
                OnParameterStatusChanged();
                OnParameterChanged(true); //Force TreeUpdate
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.eventList.ToString())
            {
                if (messageData.Success != 0)
                {
                    // The event list is stored in EventHistory and marked fully loaded. A filter
                    // variable, if present, is also marked loaded and unmodified.
                    devData.GetVariable("EventHistory").ValueStr = (string)messageData.SpecificData;
                    devData.GetVariable("EventHistory").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded; ;
                    if (devData.Exists("ErrorOverviewFilterSelection"))
                    {
                        devData.GetVariable("ErrorOverviewFilterSelection").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                        devData.GetVariable("ErrorOverviewFilterSelection").Modified = 0;
                    }


                    OnParameterStatusChanged();
                    OnParameterChanged(true); //Force TreeUpdate
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.getDeviceTime.ToString())
            {
                if (messageData.Success != 0)
                {
                    P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    // Profinet devices use the APL variant of the clock update.
                    if (P3Functions.IsProfinet(arg.Context.DeviceTypeId))
                        functions.SetPageRealTimeClockApl(arg, (string)messageData.SpecificData);
                    else
                        functions.SetPageRealTimeClock(arg, (string)messageData.SpecificData);
                    OnParameterStatusChanged();
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.getDeviceTimeP2.ToString())
            {
                if (messageData.Success != 0)
                {
                    DtmMethodsBase functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                    functions.SetPageRealTimeClock(arg, (string)messageData.SpecificData);
                    OnParameterStatusChanged();
                }
                return "1";
            }
            else if (messageData.JobType == CommJob.JobTypes.modbusRegister.ToString())
            {
                if (messageData.Success != 0)
                {
                    // The register table arrives as text and is stored as the variable's online
                    // value.
                    devData.GetVariable("ModbusRegisterTable").SetOnlineValue((string)messageData.SpecificData);
                    updateFields(null);
                }
                return "1";
            }
            // Unknown job types are accepted without any action.
            return "1";
        } //ServiceCallback


        /// <summary>
        /// call Helpviewer
        /// </summary>
        /// <param name="sender">default</param>
        /// <param name="topic">Topic, found in %path2hlp%/help.chm>itemsize</param>
        private void doHelp(object sender, string topic)
        {
            // Opens the help file named by the help provider at the given topic, using the
            // navigator set for this page.
            Help.ShowHelp(this, this.hp.HelpNamespace, this.hp.GetHelpNavigator(this), topic);
        }

        public override void OnParameterStatusChanged()
        {
            // Status changes only need a refresh of the fields.
            updateFields(null);
        }


        private string FileDialog(FileDialogInfo infos)
        {
            // Shows an open or save dialog for the table controller and returns the chosen path.
            // It returns null when the dialog is cancelled or when the info is neither kind. The
            // open dialog requires the chosen file to exist.
            if (infos is FileOpenDialogInfo)
            {
                OpenFileDialog FileSelection = new OpenFileDialog();
                FileSelection.CheckFileExists = true;

                FileSelection.Title = infos.CaptionText;


                if (infos.FileExtensions != null && infos.FileExtensions.Length > 0)
                {
                    // Filter example: the extensions csv and txt build "*.csv; *.txt", which gives
                    // the description "(*.csv; *.txt)" and the pattern "*.csv;*.txt".
                    string s = "";
                    foreach (string a in infos.FileExtensions)
                    {
                        s += "; *." + a;
                    }
                    if (s.StartsWith("; ")) s = s.Remove(0, 2);
                    FileSelection.Filter = String.Format("({0}) | {1}", s, s.Replace(" ", ""));
                }

                if (FileSelection.ShowDialog() == DialogResult.OK)
                {
                    return FileSelection.FileName;
                }
            }
            if (infos is FileSaveDialogInfo)
            {
                SaveFileDialog FileSelection = new SaveFileDialog();
                FileSelection.CheckFileExists = false;
                FileSelection.Title = infos.CaptionText;


                if (infos.FileExtensions != null && infos.FileExtensions.Length > 0)
                {
                    string s = "";
                    foreach (string a in infos.FileExtensions)
                    {
                        s += "; *." + a;
                    }
                    if (s.StartsWith("; ")) s = s.Remove(0, 2);
                    FileSelection.Filter = String.Format("({0}) | {1}", s, s.Replace(" ", ""));
                }

                if (FileSelection.ShowDialog() == DialogResult.OK)
                {
                    return FileSelection.FileName;
                }
            }
            return null;
        }

        #region IAssistentFinished Members

        public void OnAssistentFinished(string id)
        {
            // After the table editor assistant closes, the controller finishes the edit, the
            // fields are refreshed and listeners are informed. Other assistant ids are ignored.
            if (id == "GenericTableEditor")
            {
                if (tableAction != null)
                {
                    tableAction.EditFinished();
                    updateFields(null);
                    base.OnParameterChanged();
                }
            }
        }

        #endregion

        private object resolveFunction(ElementProperty attr, int nodeblockNo, InstanceVariables DevData, object defaultReturn)
        {
            // Evaluates an element property and returns object, so callers cast to the type they
            // expect. Dispatch uses the exact runtime type: methods are evaluated at the given
            // block with the assistant flag and fall back to defaultReturn on null, references at
            // block 0, and constants without any context. A missing property returns
            // defaultReturn, and any other property type returns null.
            if (attr == null)
            {
                return defaultReturn;
            }
            else if (attr.GetType() == typeof(ElementPropertyMethod))
            {
                ElementPropertyMethod Method = (ElementPropertyMethod)attr;

                object value = Method.GetValue(context, DevData, dictionary, "", nodeblockNo, paramList, assistantMode);

                if (value == null)
                    return defaultReturn;

                return value;
            }
            else if (attr.GetType() == typeof(ElementPropertyReference))
            {
                return attr.GetValue(context, DevData, dictionary, "", 0, paramList);
            }
            else if (attr.GetType() == typeof(ElementPropertyConst))
            {
                return attr.GetValue(null, null, null, "", 0, null);
            }
            return null;
        }
    }

}
