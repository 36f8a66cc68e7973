/*
 * Shows and edits a device's display settings on one page: a menu language, a display view, an
 * optional backlight value and one value dropdown for each active Mst slot. AddInitialisation
 * finds the MetScanPrMethods object for the context namespace and fills each dropdown from a
 * selection list it returns. It then selects the value stored in devData and stacks the controls
 * from top to bottom. Each ValueChanged handler writes the new value back to devData, marks it as
 * changed offline, calls updateStatus and notifies the base class. updateStatus also runs from
 * OnParameterChanged and OnParameterStatusChanged, so the control states follow devData's Modified
 * flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    // ------------------------------------------------------------
    /// <summary>
    /// Summary for DisplayMetScanPrPage
    /// </summary>
    // ------------------------------------------------------------
    public class DisplayMetScanPrPage : specialPagePict
    {
        #region Fields

        /// <summary>
        /// One dropdown per Mst slot, indexed by Mst number minus one; inactive slots stay null,
        /// which is why updateStatus checks each entry for null.
        /// </summary>
        private sgDropdownList[] listValue;
        /// <summary>
        /// Slot count read from MaxMstCount; it sets the length of listValue and the number of loop
        /// passes.
        /// </summary>
        private int mstCnt;
        /// <summary>
        /// True only when the Backlight parameter exists and the firmware is at least that
        /// parameter's FromVersion; it decides where sgBacklight is placed, whether it is shown and
        /// whether its status is checked.
        /// </summary>
        private Boolean backlight;

        private System.ComponentModel.Container components = null;
        private sgDropdownList listLanguage;
        private sgDropdownList listView;
        private sgTextBox sgBacklight;

        #endregion

        #region Constructor

        // ------------------------------------------------------------
        /// <summary>
        /// Constructor for DisplayMetScanPrPage
        /// </summary>
        // ------------------------------------------------------------
        public DisplayMetScanPrPage()
        {
            InitializeComponent();

            // listValue is built later by AddInitialisation, once devData can tell how many slots
            // there are.
            this.listValue = null;
        }

        #endregion

        #region Methods for Disposing resources

        // ------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        // ------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        // ------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        // ------------------------------------------------------------
        private void InitializeComponent()
        {
            this.listLanguage = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.listView = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgBacklight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            //
            // panelParameter
            //
            this.panelParameter.Controls.Add(this.sgBacklight);
            this.panelParameter.Controls.Add(this.listView);
            this.panelParameter.Controls.Add(this.listLanguage);
            this.panelParameter.Name = "panelParameter";
            //
            // pnlHd
            //
            this.pnlHd.Name = "pnlHd";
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
            //
            // pictureHeader
            //
            this.pictureHeader.Name = "pictureHeader";
            //
            // listLanguage
            //
            this.listLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listLanguage.CurrentValue = null;
            this.listLanguage.CurrentValueId = -1;
            this.listLanguage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.listLanguage.HelpLink = null;
            this.listLanguage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.listLanguage.Label = "Sprache";
            this.listLanguage.Location = new System.Drawing.Point(0, 16);
            this.listLanguage.Name = "listLanguage";
            this.listLanguage.Size = new System.Drawing.Size(520, 24);
            this.listLanguage.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.listLanguage.TabIndex = 0;
            this.listLanguage.ToolTip = null;
            this.listLanguage.ToolTipStatus = null;
            this.listLanguage.ValueChanged += new System.EventHandler(this.listLanguage_ValueChanged);
            //
            // listView
            //
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.CurrentValue = null;
            this.listView.CurrentValueId = -1;
            this.listView.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.listView.HelpLink = null;
            this.listView.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.listView.Label = "Darstellung";
            this.listView.Location = new System.Drawing.Point(0, 48);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(520, 24);
            this.listView.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.listView.TabIndex = 1;
            this.listView.ToolTip = null;
            this.listView.ToolTipStatus = null;
            this.listView.ValueChanged += new System.EventHandler(this.listView_ValueChanged);
            //
            // sgBacklight
            //
            this.sgBacklight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgBacklight.CurrentUnit = "";
            this.sgBacklight.CurrentValue = null;
            this.sgBacklight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgBacklight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.SignedDecimal;
            this.sgBacklight.FormatInfo = 0;
            this.sgBacklight.HelpLink = null;
            this.sgBacklight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgBacklight.Label = "Hintergrundbeleuchtung";
            this.sgBacklight.Location = new System.Drawing.Point(0, 80);
            this.sgBacklight.Name = "sgBacklight";
            this.sgBacklight.Readonly = false;
            this.sgBacklight.Size = new System.Drawing.Size(520, 24);
            this.sgBacklight.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            this.sgBacklight.TabIndex = 2;
            this.sgBacklight.ToolTip = null;
            this.sgBacklight.ToolTipStatus = null;
            this.sgBacklight.ValueChanged += new System.EventHandler(this.sgBacklight_ValueChanged);
            //
            // DisplayMetScanPrPage
            //
            this.Name = "DisplayMetScanPrPage";
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Methods

        // ------------------------------------------------------------
        /// <summary>
        /// Called by constructor after creation of all graphical
        /// elements. Builds up the gui of this page.
        /// </summary>
        /// <returns>true on success, false on error</returns>
        // ------------------------------------------------------------
        protected override Boolean AddInitialisation()
        {
            // The header shows the page's header text, and an info line made from the block
            // number.
            base.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            base.initPicture(pg);
            base.showPicture();
            setHelpId(Controls);

            // -------------------- Set text resources of parameters --------------------
            this.listLanguage.Label = dictionary.Text("4602");
            this.listView.Label = dictionary.Text("4608");
            this.sgBacklight.Label = dictionary.Text("2635");

            // -------------------- Fill Controls with contents --------------------

            #region Languages

            MetScanPrMethods dtm;
            // The cast with "as" gives null if the namespace resolves to another methods type;
            // later calls on dtm rely on it being a MetScanPrMethods.
            dtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace)
                    as MetScanPrMethods;

            this.listLanguage.Clear();
            // Each item's Name holds an integer id, parsed with int.Parse, and its Label is the
            // text shown in the dropdown.
            SelectionList s = dtm.DisplayLanguage(new DtmMethodArgument(devData, context, dictionary));
            foreach (SelctionListItem item in s.Items)
            {
                this.listLanguage.Add(int.Parse(item.Name), item.Label);
            }
            this.listLanguage.CurrentValueId = devData.GetVariable("MenuLanguageSel").ValueInt;
            // A CurrentValueId of -1 after taking the stored value means nothing is selected, so
            // the first list entry becomes the default; this needs the list to hold at least one
            // item.
            if (listLanguage.CurrentValueId == -1)
            {
                listLanguage.CurrentValueId = int.Parse(s.Items[0].Name);
            }

            #endregion

            #region Views

            this.listView.Clear();
            s = dtm.DisplayView(new DtmMethodArgument(devData, context, dictionary));
            foreach (SelctionListItem item in s.Items)
            {
                this.listView.Add(int.Parse(item.Name), item.Label);
            }
            // The view follows the same steps as the language: fill from DisplayView, take the
            // stored PlicscomPageIdSel, and fall back to the first entry.
            this.listView.CurrentValueId = devData.GetVariable("PlicscomPageIdSel").ValueInt;
            if (listView.CurrentValueId == -1)
            {
                listView.CurrentValueId = int.Parse(s.Items[0].Name);
            }

            #endregion

            #region Backlight

            backlight = false;
            // The backlight is offered only when the parameter list has it. Its FromVersion is
            // turned into a Composite number and compared with FirmwareVersion: a firmware value
            // below Composite keeps the field hidden.
            Parameter para = paramList.Items.GetItemByName("Backlight");
            if (para != null)
            {
                DeviceVersionInfo fromversion = new DeviceVersionInfo(para.FromVersion);
                if (devData.GetVariable("FirmwareVersion").ValueInt >= fromversion.Composite)
                {
                    backlight = true;
                }
            }

            // Controls are stacked by a running offset. With margin M, spacing S and 24-pixel
            // fields, language sits at M, view at M+24+S, and the backlight, if shown, at M+48+2S.
            int offset = SpecialPage.FieldsMarginTop;
            this.listLanguage.Top = offset;
            offset += listLanguage.Height + SpecialPage.FieldsSpace;
            this.listView.Top = offset;
            offset += listView.Height + SpecialPage.FieldsSpace;

            // When the backlight is hidden, offset does not grow, so the Mst dropdowns move up
            // into its place.
            if (backlight)
            {
                this.sgBacklight.Top = offset;
                offset += sgBacklight.Height + SpecialPage.FieldsSpace;
                // The backlight is edited as text in percent; the raw string goes straight into
                // the text box.
                sgBacklight.CurrentValue = devData.GetVariable("Backlight").ValueStr;
                sgBacklight.CurrentUnit = "%";
            }
            this.sgBacklight.Visible = backlight;
            #endregion

            #region Mst names

            mstCnt = devData.GetVariable("MaxMstCount").ValueInt;
            this.listValue = new sgDropdownList[mstCnt];
            // Slots are numbered from one: i=0 is Mst 1 and is stored in listValue[0].
            for (int i = 0; i < mstCnt; i++)
            {
                int mstNo = i + 1;
                // Inactive slots get no control and leave a null entry in listValue.
                if (dtm.IsMstActive(new DtmMethodArgument(devData, context, dictionary, mstNo)))
                {
                    // The AB block holds this slot's selected value (AbValueSel). The FB block
                    // supplies the choices shown in the list.
                    int abBlock = dtm.BlockNoFromItemNo(mstNo, "AB", "dis", context.DeviceTypeId);
                    int fbBlock = dtm.BlockNoFromItemNo(mstNo, "FB", "", context.DeviceTypeId);
                    listValue[i] = new sgDropdownList();
                    listValue[i].Left = 0;
                    listValue[i].Top = offset;
                    listValue[i].Height = SpecialPage.FieldsHeight;
                    // Each created dropdown moves the offset down by its height plus spacing, so
                    // the next active slot sits directly below it.
                    offset += listValue[i].Height + SpecialPage.FieldsSpace;
                    listValue[i].Width = this.listLanguage.Width;
                    listValue[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    listValue[i].Visible = true;
                    listValue[i].Name = "listValue" + i.ToString();
                    listValue[i].Label = dictionary.Text("6082") + " " + MetScanPrMethods.MstLabelText(mstNo, context, dictionary);
                    listValue[i].Indent = Indent.Indent1;
                    listValue[i].ValueChanged += new System.EventHandler(this.listValue_ValueChanged);
                    // The AB block number is kept in Tag. updateStatus and listValue_ValueChanged
                    // read it back to find the slot's AbValueSel variable.
                    listValue[i].Tag = abBlock;
                    // The dropdowns are made at run time, so they must be added to panelParameter
                    // here to appear on the page.
                    panelParameter.Controls.Add(this.listValue[i]);
                    listValue[i].Clear();
                    s = dtm.DisplayValueSelection(new DtmMethodArgument(devData, context, dictionary, fbBlock));
                    foreach (SelctionListItem item in s.Items)
                    {
                        listValue[i].Add(int.Parse(item.Name), item.Label);
                    }
                    // The stored selection is read from the slot's AB block. A result of -1 falls
                    // back to the first choice, as for language and view.
                    listValue[i].CurrentValueId = devData.GetVariable("AbValueSel", "AB", abBlock).ValueInt;
                    if (listValue[i].CurrentValueId == -1)
                    {
                        listValue[i].CurrentValueId = int.Parse(s.Items[0].Name);
                    }
                }
            }
            #endregion

            // The final offset is the total height of all stacked fields, and sets the minimum
            // height of the edit area.
            setMinimalEditAreaHeight(offset);

            // Sets each control's first state from devData's Modified flags before the page is
            // shown.
            updateStatus();

            return true;
        }

        // --------------------------------------------------------
        /// <summary>
        /// called by base after GUI controller called 
        /// OnParameterChanged 
        /// </summary>
        // --------------------------------------------------------
        public override void OnParameterChanged()
        {
            // Any parameter change may touch these variables, so every control state is
            // recomputed.
            updateStatus();
        }
        // --------------------------------------------------------
        /// <summary>
        /// called by base after GUI controller called 
        /// OnParameterStatusChanged 
        /// </summary>
        // --------------------------------------------------------
        public override void OnParameterStatusChanged()
        {
            updateStatus();
        }

        private void updateStatus()
        {
            #region Set Language status

            // Only a Modified value of exactly 1 marks the control as Modified; any other value
            // leaves it Editable.
            if (devData.GetVariable("MenuLanguageSel").Modified == 1)
            {
                this.listLanguage.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
            }
            else
            {
                this.listLanguage.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            }

            #endregion

            #region Set Views Status

            if (devData.GetVariable("PlicscomPageIdSel").Modified == 1)
            {
                this.listView.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
            }
            else
            {
                this.listView.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            }

            #endregion

            #region Set Mst status

            // listValue must already be built by AddInitialisation. Null slots belong to inactive
            // Mst numbers and are skipped.
            for (int i = 0; i < this.listValue.Length; i++)
            {
                if (listValue[i] != null)
                {
                    int abBlock = (int)listValue[i].Tag;
                    if (devData.GetVariable("AbValueSel", "AB", abBlock).Modified == 1)
                    {
                        this.listValue[i].State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
                    }
                    else
                    {
                        this.listValue[i].State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
                    }
                }
            }

            #endregion

            #region Backlight status

            // The backlight state is only checked when the field is shown; when it is hidden, its
            // state stays as it was.
            if (backlight)
            {
                if (devData.GetVariable("Backlight").Modified == 1)
                {
                    // A modified backlight can be valid, or invalid meaning out of range. Invalid
                    // gives the Error state and a range tooltip; valid and any other status give
                    // Modified.
                    switch (devData.GetVariable("Backlight").Status)
                    {
                        case Variables.InstanceVariables.InstanceDataStatusTypes.validModified:
                            this.sgBacklight.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
                            sgBacklight.ToolTipStatus = dictionary.Text("mira_sId_30");
                            break;
                        case Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified:
                            RangeChecker rangeChecker = new RangeChecker(context, dictionary, devData, paramList);
                            // The tooltip shows the allowed range as "min...max", for example
                            // "0...100" when RangeMin is 0 and RangeMax is 100.
                            this.sgBacklight.ToolTipStatus = dictionary.Text("mira_sId_31", rangeChecker.GetRangeValue("RangeMin", paramList.Items.GetItemByName("Backlight")).ToString() + "..."
                                + rangeChecker.GetRangeValue("RangeMax", paramList.Items.GetItemByName("Backlight")).ToString());
                            this.sgBacklight.State = ZALVAREN.EddDtmSuite.sgControls.State.Error;
                            break;
                        default:
                            this.sgBacklight.State = ZALVAREN.EddDtmSuite.sgControls.State.Modified;
                            break;
                    }
                }
                else this.sgBacklight.State = ZALVAREN.EddDtmSuite.sgControls.State.Editable;
            }
            #endregion
        }

        private void listLanguage_ValueChanged(object sender, System.EventArgs e)
        {
            // Each handler writes the value, marks it as changed offline, refreshes states, and
            // only then notifies the base, so the controls are up to date before it is told.
            devData.GetVariable("MenuLanguageSel").ValueInt = listLanguage.CurrentValueId;
            devData.GetVariable("MenuLanguageSel").SetOfflineChanged();
            updateStatus();
            OnParameterChanged(false);
        }

        private void listView_ValueChanged(object sender, System.EventArgs e)
        {
            devData.GetVariable("PlicscomPageIdSel").ValueInt = listView.CurrentValueId;
            devData.GetVariable("PlicscomPageIdSel").SetOfflineChanged();
            updateStatus();
            OnParameterChanged(false);
        }

        private void listValue_ValueChanged(object sender, System.EventArgs e)
        {
            sgDropdownList c = sender as sgDropdownList;
            // The sender's Tag gives the AB block set when the dropdown was made, so one handler
            // serves every Mst dropdown.
            int abblock = (int)c.Tag;
            devData.GetVariable("AbValueSel", "AB", abblock).ValueInt = c.CurrentValueId;
            devData.GetVariable("AbValueSel", "AB", abblock).SetOfflineChanged();
            updateStatus();
            OnParameterChanged(false);
        }

        private void sgBacklight_ValueChanged(object sender, System.EventArgs e)
        {
            DtmMethodsBase PrimaryDtm = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument methodArgs = new DtmMethodArgument(devData, context, dictionary);
            Boolean inputCorrect;

            // The format check runs before ChangeVariable, and its result is passed in with the
            // raw text. An invalid entry shows up later through the Backlight status in
            // updateStatus.
            inputCorrect = sgBacklight.ValidateInputFormat();
            PrimaryDtm.ChangeVariable("Backlight", "", 0, sgBacklight.CurrentValue, methodArgs, paramList, inputCorrect);

            updateStatus();
            OnParameterChanged(false);
        }
        #endregion
    }
}
