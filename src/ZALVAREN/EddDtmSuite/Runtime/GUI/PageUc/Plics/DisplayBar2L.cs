/*
 * Parameter page that sets the LED colour for the device state, chosen from a predefined list or
 * as custom RGB values through a colour picker, together with a blink checkbox. AddInitialisation
 * binds the dropdown and checkbox to device variables through one shared DtmMethodArgument, wires
 * the picker to a colour map loaded from XML, and then runs UpdateControls and ResizeControls. A
 * picker change writes the red, green and blue variables; a dropdown or checkbox change forwards
 * to the control itself. Both then refresh the swatch and notify the host. UpdateColorBox also
 * writes the resolved colour as "r:g:b" text into a configuration variable chosen by the
 * dropdown's Tag. ResizeControls does nothing until isInitialized is set, so layout events raised
 * during setup are ignored.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using DeviceDescription;
    using DtmLibrary;
    using GUI;
    using Util;
    using Variables;

    /// <summary>
    /// User defined control to parameterize the colors of the LED status bar
    /// For P3 Bar 19
    /// </summary>
    public class DisplayBar2L : specialPagePict
    {
        /// <summary>
        /// Shared argument built in AddInitialisation and passed to both bound controls and to
        /// every P3Bar1xFunctions call, so it must exist before any update or layout method runs.
        /// </summary>
        private DtmMethodArgument arg;
        private LedColorMap colorMap = null;

        /// <summary>
        /// Layout metrics copied from SpecialPage in the constructor and used by ResizeControls to
        /// stack the controls vertically.
        /// </summary>
        private int marginLeft;
        private int marginRight;
        private int marginTop;
        private int space;

        private bool sensorWithDisplay;
        /// <summary>
        /// Set only when the firmware composite version reaches 1030000; while false,
        /// UpdateControls hides the blink checkbox.
        /// </summary>
        private bool isExtendedVersion; // indicates, whether extended "blink" functions are present
        /// <summary>
        /// Guards ResizeControls, because resize events can fire before the controls are bound and
        /// the colour map is loaded.
        /// </summary>
        private bool isInitialized;

        private sgDropdownListAssistent sgColorAssignmentStates_DeviceState;
        private ColorPicker colorPicker1;
        private PictureBox pictureBoxColor;
        private sgCheckboxAssistent sgLedDeviceStateBlink_Blink;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayBar2L"/> class.
        /// </summary>
        public DisplayBar2L()
        {
            // Must run first, because it creates the controls that the remaining setup and every
            // handler use.
            InitializeComponent();

            this.marginLeft = SpecialPage.FieldsMarginLeft;
            this.marginTop = SpecialPage.FieldsMarginTop;
            this.marginRight = SpecialPage.FieldsMarginRight;
            this.space = SpecialPage.FieldsSpace;
        }

        /// <summary>
        /// Additional initialization for page classes that cannot be done in the constructor.
        /// </summary>
        /// <returns>
        /// Result of initialization
        /// </returns>
        protected override bool AddInitialisation()
        {
            // Starting minimum page size; ResizeControls later treats the width as a lower bound
            // and replaces the height with the computed layout height.
            minimalSize = new Size(544, 650);
            // Set before the argument is created, because the block number is passed into it.
            blockNo = 0;
            setHelpId(this.Controls);

            // initialize method arguments
            this.arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

            // Check, whether P3Bar19 is a display or not
            P3Bar1xFunctions p3 = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
            // Asks the device function set whether the display is visible and keeps the answer in
            // sensorWithDisplay.
            this.sensorWithDisplay = p3.DisplayVisible(this.arg);

            // Loaded before the picker is set up, because SetColorMap below receives this map.
            this.colorMap = this.CreateColorMap();

            this.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId));

            // A composite value of 1030000 or more enables the extended blink functions; for
            // anything lower the flag keeps its default false.
            var dvi = new DeviceVersionInfo(this.arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            if (dvi.Composite >= 1030000)
            {
                this.isExtendedVersion = true;
            }

            // initialize ColorPicker
            this.colorPicker1.Anchor = AnchorStyles.Left;
            // Restores the picker's own initial height before layout, since ResizeControls stacks
            // later controls below it using this height.
            this.colorPicker1.Height = this.colorPicker1.InitialHeight;
            // These subscriptions are removed again in Release.
            this.colorPicker1.SelectedColorChanged += this.ColorPicker_SelectedColorChanged;
            this.colorPicker1.SizeChanged += this.ColorPicker_SizeChanged;

            this.colorPicker1.SetColorMap(this.colorMap);
            this.colorPicker1.SetLabels(dictionary.Text("axel_vdsID_488"), dictionary.Text("axel_vdsID_486"), dictionary.Text("axel_vdsID_487"));

            // initialize Dropdown Lists
            this.sgColorAssignmentStates_DeviceState.Initialize((string)this.sgColorAssignmentStates_DeviceState.Tag, this.arg);
            this.sgColorAssignmentStates_DeviceState.ValueChanged += this.Sg_ValueChanged;
            // The designer creates both bound controls hidden, so they are shown only once they
            // are bound.
            this.sgColorAssignmentStates_DeviceState.Visible = true;

            // initialize Checkboxes
            this.sgLedDeviceStateBlink_Blink.Initialize((string)this.sgLedDeviceStateBlink_Blink.Tag, this.arg);
            this.sgLedDeviceStateBlink_Blink.ValueChanged += this.Sg_ValueChanged;
            this.sgLedDeviceStateBlink_Blink.Visible = true;

            // isInitialized is set only after the controls are bound and the picture is shown, so
            // the calls that follow are the first to lay out the page.
            base.initPicture(pg);
            base.showPicture("");
            this.isInitialized = true;
            this.UpdateControls();
            this.ResizeControls();
            return true;
        }

        /// <summary>
        /// Creates the LED Color map.
        /// </summary>
        /// <returns>The color map.</returns>
        private LedColorMap CreateColorMap()
        {
            // The colour map is deserialized from xml\LedColors.xml under the DTM installation
            // path and cast to LedColorMap.
            LedColorMap map = (LedColorMap)GenericSerialization.ReadObjectFromXml(Path.Combine(this.context.DtmPath, @"xml\LedColors.xml"), typeof(LedColorMap));

            return map;
        }

        /// <summary>
        /// Handles the SizeChanged event of the colorPicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ColorPicker_SizeChanged(object sender, EventArgs e)
        {
            this.ResizeControls();
        }

        /// <summary>
        /// Handles the SelectedColorChanged event of the colorPicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // Without device data there are no RGB variables to write.
            if (this.devData == null)
            {
                return;
            }

            // get selected Color from colorPicker control
            Color c = this.colorPicker1.SelectedColor;

            System.Diagnostics.Debug.WriteLine(c.ToString());

            // set rgb Variables to selected Color
            InstanceVariable colorAdjustmentStateRed = this.devData.GetVariable("LedColourAdjustmentState_Red");
            InstanceVariable colorAdjustmentStateGrn = this.devData.GetVariable("LedColourAdjustmentState_Green");
            InstanceVariable colorAdjustmentStateBlu = this.devData.GetVariable("LedColourAdjustmentState_Blue");

            // A channel is written only when its value differs, so channels that did not change
            // are not touched and keep their modification state.
            if (colorAdjustmentStateRed.ValueInt != c.R) colorAdjustmentStateRed.SetOfflineValue(c.R);
            if (colorAdjustmentStateGrn.ValueInt != c.G) colorAdjustmentStateGrn.SetOfflineValue(c.G);
            if (colorAdjustmentStateBlu.ValueInt != c.B) colorAdjustmentStateBlu.SetOfflineValue(c.B);
            this.UpdateColorBox();
            // Passes false to the host, the same value Sg_ValueChanged passes for any tag except
            // the illumination selection.
            this.host.OnParameterChanged(false);
        }

        /// <summary>
        /// Handles the ValueChanged event of the "sg..." controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Sg_ValueChanged(object sender, EventArgs e)
        {
            if (this.devData == null)
            {
                return;
            }

            // Stays empty when the sender is the checkbox, so the host notification below then
            // receives false.
            string tagName = string.Empty;

            // Update dropdown lists
            sgDropdownListAssistent sgDropDown = sender as sgDropdownListAssistent;
            if (null != sgDropDown)
            {
                tagName = sgDropDown.Tag as string;

                // Lets the control push its new selection to its bound variable before the page
                // reads values back in UpdateControls.
                sgDropDown.OnValueChanged();
            }

            // Update checkboxes
            sgCheckboxAssistent sgBoolean = sender as sgCheckboxAssistent;
            if (null != sgBoolean)
            {
                sgBoolean.OnValueChanged();
            }

            // Refreshed after every change, because selecting value 0 shows the picker and adds
            // its height to the layout.
            this.UpdateControls();
            this.ResizeControls();

            // The host gets true only when the dropdown's Tag is exactly
            // "DisplayIllumination2L_Selection".
            this.host.OnParameterChanged(tagName == "DisplayIllumination2L_Selection");
        }

        /// <summary>
        /// Perform all actions required at the apply button.
        /// </summary>
        /// <returns>
        /// Returns always "true".
        /// </returns>
        protected override bool onApply()
        {
            // Has no apply work of its own and always returns true.
            return true;
        }

        /// <summary>
        /// Update dependent objects
        /// </summary>
        private void UpdateControls()
        {
            // Label, value and state are refreshed in this order for each bound control.
            this.sgColorAssignmentStates_DeviceState.UpdateLabel();
            this.sgColorAssignmentStates_DeviceState.UpdateValue();
            this.sgColorAssignmentStates_DeviceState.UpdateState();
            if (this.sgColorAssignmentStates_DeviceState.Name.EndsWith("Blink") && !this.isExtendedVersion)
            {
                this.sgColorAssignmentStates_DeviceState.IsVisible = false;
            }

            this.sgLedDeviceStateBlink_Blink.UpdateLabel();
            this.sgLedDeviceStateBlink_Blink.UpdateValue();
            this.sgLedDeviceStateBlink_Blink.UpdateState();
            // The checkbox's designer name ends with "Blink", so on firmware without the extended
            // functions this hides it after every update.
            if (this.sgLedDeviceStateBlink_Blink.Name.EndsWith("Blink") && !this.isExtendedVersion)
            {
                this.sgLedDeviceStateBlink_Blink.Visible = false;
            }

            P3Bar1xFunctions p3 = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

            // The picker appears only when the device function set allows colour assignment and
            // the dropdown is on value 0, the customer-defined entry.
            if (p3.ColorAssignmentVisible(this.arg) && this.sgColorAssignmentStates_DeviceState.CurrentValueId == 0)
            {
                this.colorPicker1.Visible = true;

                // get rgb Variable Values
                InstanceVariable colorAdjustmentStateRed = this.devData.GetVariable("LedColourAdjustmentState_Red");
                InstanceVariable colorAdjustmentStateGrn = this.devData.GetVariable("LedColourAdjustmentState_Green");
                InstanceVariable colorAdjustmentStateBlu = this.devData.GetVariable("LedColourAdjustmentState_Blue");

                // set selected color to rgb values
                this.colorPicker1.Initialize(Color.FromArgb(colorAdjustmentStateRed.ValueInt, colorAdjustmentStateGrn.ValueInt, colorAdjustmentStateBlu.ValueInt));
                // The first flag is true if any channel has Modified equal to 1; the other three
                // mark red, green and blue separately.
                this.colorPicker1.SetChangedFlag((colorAdjustmentStateRed.Modified == 1) || (colorAdjustmentStateGrn.Modified == 1) || (colorAdjustmentStateBlu.Modified == 1), colorAdjustmentStateRed.Modified == 1, colorAdjustmentStateGrn.Modified == 1, colorAdjustmentStateBlu.Modified == 1);
            }
            else
            {
                this.colorPicker1.Visible = false;
            }

            this.UpdateColorBox();
        }

        /// <summary>
        /// Called, when the modifictaion status of the data has changed.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            this.UpdateControls();
            // Runs after UpdateControls, so the change marks it just set from the Modified values
            // are cleared on all four flags.
            this.colorPicker1.SetChangedFlag(false, false, false, false);
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public override void Release()
        {
            // Handlers are detached before the base release, so no event reaches this page after
            // it is released.
            this.sgColorAssignmentStates_DeviceState.ValueChanged -= this.Sg_ValueChanged;
            this.sgLedDeviceStateBlink_Blink.ValueChanged -= this.Sg_ValueChanged;
            this.colorPicker1.SelectedColorChanged -= this.ColorPicker_SelectedColorChanged;
            this.colorPicker1.SizeChanged -= this.ColorPicker_SizeChanged;

            base.Release();
        }

        /// <summary>
        /// Resize the controls.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // The base handler runs first, so panelParameter has its new width before the controls
            // are laid out again.
            base.OnResize(e);
            this.ResizeControls();
        }

        /// <summary>
        /// Updates the color box.
        /// </summary>
        private void UpdateColorBox()
        {
            // -1 means no colour; it is kept for value 7 and for any value not handled below.
            int red = -1;
            int grn = -1;
            int blu = -1;
            P3Bar1xFunctions p3 = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

            bool visible = p3.ColorAssignmentVisible(this.arg);

            string tagName = (string)this.sgColorAssignmentStates_DeviceState.Tag;

            // Values 1 to 6 take predefined components from the device function set, and 0 takes
            // the picker's colour. For example, 0 with the picker at (255,128,0) gives "255:128:0"
            // below, while 7 gives "-1:-1:-1".
            switch (this.arg.Variables.GetVariable(tagName).ValueInt)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    int predefColour = this.arg.Variables.GetVariable(tagName).ValueInt;
                    red = p3.GetColourSelectionListColour(predefColour, "red");
                    grn = p3.GetColourSelectionListColour(predefColour, "green");
                    blu = p3.GetColourSelectionListColour(predefColour, "blue");
                    break;
                case 0: // Customer defined
                    red = this.colorPicker1.SelectedColor.R;
                    grn = this.colorPicker1.SelectedColor.G;
                    blu = this.colorPicker1.SelectedColor.B;
                    break;
                case 7:
                default:
                    break;
            }

            switch (tagName)
            {
                case "ColorAssignmentStates_DeviceState":
                    // With the designer Tag "ColorAssignmentStates_DeviceState" this is the branch
                    // taken; the other two cases apply to other tags.
                    this.arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr = red.ToString() + ":" + grn.ToString() + ":" + blu.ToString();
                    break;
                case "ColorAssignmentStates_SwitchingState1":
                    this.arg.Variables.GetVariable("ColorConfigurationSwitchingState").ValueStr = red.ToString() + ":" + grn.ToString() + ":" + blu.ToString();
                    break;
                case "ColorAssignmentStates_OperationState":
                    this.arg.Variables.GetVariable("ColorConfigurationOperationState").ValueStr = red.ToString() + ":" + grn.ToString() + ":" + blu.ToString();
                    break;
            }

            // The swatch shows the colour only when every component lies in 0 to 255, so a -1 from
            // the no-colour case falls back to the system control colour.
            if ((red >= 0) && (red <= 255)
                 && (grn >= 0) && (grn <= 255)
                  && (blu >= 0) && (blu <= 255))
                this.pictureBoxColor.BackColor = Color.FromArgb(red, grn, blu);
            else
                this.pictureBoxColor.BackColor = SystemColors.Control;

            // Swatch visibility follows ColorAssignmentVisible alone, whatever the dropdown value
            // is.
            this.pictureBoxColor.Visible = visible;
        }

        /// <summary>
        /// Resized the controls.
        /// </summary>
        private void ResizeControls()
        {
            // Layout is skipped until AddInitialisation has bound the controls.
            if (!this.isInitialized)
            {
                return;
            }

            // Limit width 
            int width = this.panelParameter.Width;
            // Width is clamped between the minimal width and SpecialPage.FieldsMaxWidth; for
            // example, a 400-pixel panel is laid out at 544.
            if (width < this.minimalSize.Width)
            {
                width = this.minimalSize.Width;
            }

            if (width > SpecialPage.FieldsMaxWidth)
            {
                width = SpecialPage.FieldsMaxWidth;
            }

            // Controls are stacked top to bottom, and yOffset grows by each control's height plus
            // the spacing.
            int yOffset = this.marginTop;

            // AssignedColor
            this.sgColorAssignmentStates_DeviceState.Left = this.marginLeft;
            this.sgColorAssignmentStates_DeviceState.Width = width - this.marginLeft - this.marginRight;
            this.sgColorAssignmentStates_DeviceState.Top = yOffset;
            yOffset += this.sgColorAssignmentStates_DeviceState.Height + this.space;

            // Picture
            int[] tab = sgControls.sgBaseControl.GetTabPositions(this.sgColorAssignmentStates_DeviceState.Width, this.sgColorAssignmentStates_DeviceState.Height);
            this.pictureBoxColor.Top = this.sgColorAssignmentStates_DeviceState.Top;
            this.pictureBoxColor.Left = tab[11] + this.marginLeft + 5;

            // Color Picker
            this.colorPicker1.Left = this.marginLeft;
            this.colorPicker1.Top = yOffset;
            this.colorPicker1.Width = width - this.marginLeft - this.marginRight;

            // The picker's height counts only when the dropdown is on value 0, matching the case
            // where UpdateControls shows it.
            if (this.sgColorAssignmentStates_DeviceState.CurrentValueId == 0)
            {
                yOffset += this.colorPicker1.Height + this.space;
            }

            // BlinkState
            this.sgLedDeviceStateBlink_Blink.Left = this.marginLeft;
            this.sgLedDeviceStateBlink_Blink.Width = width - this.marginLeft - this.marginRight;
            this.sgLedDeviceStateBlink_Blink.Top = yOffset;
            yOffset += this.sgLedDeviceStateBlink_Blink.Height + this.space;

            // The required page height is the stacked content plus the header panel and header
            // picture.
            int newHeight = yOffset + this.pnlHd.Height + this.pictureHeader.Height;

            // The host is told only when the height actually changes, so repeated layouts with the
            // same result raise no event.
            if (this.minimalSize.Height != newHeight)
            {
                this.minimalSize.Height = newHeight;
                this.OnMinimalSizeChanged();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, then lets the base class
            // release its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgColorAssignmentStates_DeviceState = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.colorPicker1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker();
            this.pictureBoxColor = new System.Windows.Forms.PictureBox();
            this.sgLedDeviceStateBlink_Blink = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgLedDeviceStateBlink_Blink);
            this.panelParameter.Controls.Add(this.pictureBoxColor);
            this.panelParameter.Controls.Add(this.colorPicker1);
            this.panelParameter.Controls.Add(this.sgColorAssignmentStates_DeviceState);
            // 
            // sgColorAssignmentStates_DeviceState
            // 
            this.sgColorAssignmentStates_DeviceState.BlockNo = null;
            this.sgColorAssignmentStates_DeviceState.CurrentValue = null;
            this.sgColorAssignmentStates_DeviceState.CurrentValueId = -1;
            this.sgColorAssignmentStates_DeviceState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgColorAssignmentStates_DeviceState.HelpLink = null;
            this.sgColorAssignmentStates_DeviceState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgColorAssignmentStates_DeviceState.IsVisible = false;
            this.sgColorAssignmentStates_DeviceState.Label = null;
            this.sgColorAssignmentStates_DeviceState.Location = new System.Drawing.Point(23, 87);
            this.sgColorAssignmentStates_DeviceState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColorAssignmentStates_DeviceState.MeasValueStatusSymbolInfo = "";
            this.sgColorAssignmentStates_DeviceState.Name = "sgColorAssignmentStates_DeviceState";
            this.sgColorAssignmentStates_DeviceState.Size = new System.Drawing.Size(456, 21);
            this.sgColorAssignmentStates_DeviceState.Sorted = false;
            this.sgColorAssignmentStates_DeviceState.State = ZALVAREN.EddDtmSuite.sgControls.State.NotUsed;
            this.sgColorAssignmentStates_DeviceState.TabIndex = 3;
            this.sgColorAssignmentStates_DeviceState.Tag = "ColorAssignmentStates_DeviceState";
            this.sgColorAssignmentStates_DeviceState.ToolTip = null;
            this.sgColorAssignmentStates_DeviceState.ToolTipStatus = null;
            this.sgColorAssignmentStates_DeviceState.Visible = false;
            // 
            // colorPicker1
            // 
            this.colorPicker1.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker1.ColorMapIndex = -1;
            this.colorPicker1.Location = new System.Drawing.Point(9, 122);
            this.colorPicker1.Name = "colorPicker1";
            this.colorPicker1.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker1.Size = new System.Drawing.Size(591, 72);
            this.colorPicker1.TabIndex = 4;
            this.colorPicker1.Visible = false;
            // 
            // pictureBoxColor
            // 
            this.pictureBoxColor.Location = new System.Drawing.Point(436, 35);
            this.pictureBoxColor.Name = "pictureBoxColor";
            this.pictureBoxColor.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxColor.TabIndex = 5;
            this.pictureBoxColor.TabStop = false;
            // 
            // sgLedDeviceStateBlink_Blink
            // 
            this.sgLedDeviceStateBlink_Blink.BlockNo = null;
            this.sgLedDeviceStateBlink_Blink.HelpLink = null;
            this.sgLedDeviceStateBlink_Blink.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
            this.sgLedDeviceStateBlink_Blink.Label = null;
            this.sgLedDeviceStateBlink_Blink.Location = new System.Drawing.Point(414, 87);
            this.sgLedDeviceStateBlink_Blink.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLedDeviceStateBlink_Blink.MeasValueStatusSymbolInfo = "";
            this.sgLedDeviceStateBlink_Blink.Name = "sgLedDeviceStateBlink_Blink";
            this.sgLedDeviceStateBlink_Blink.Size = new System.Drawing.Size(95, 21);
            this.sgLedDeviceStateBlink_Blink.State = ZALVAREN.EddDtmSuite.sgControls.State.NotUsed;
            this.sgLedDeviceStateBlink_Blink.TabIndex = 6;
            this.sgLedDeviceStateBlink_Blink.Tag = "LedDeviceStateBlink_Blink";
            this.sgLedDeviceStateBlink_Blink.ToolTip = null;
            this.sgLedDeviceStateBlink_Blink.ToolTipStatus = null;
            this.sgLedDeviceStateBlink_Blink.Visible = false;
            // 
            // DisplayBar2L
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DisplayBar2L";
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code
    }
}
