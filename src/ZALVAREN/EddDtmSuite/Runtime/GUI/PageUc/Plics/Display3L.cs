//////////////////////////////////////////////////////////////////////////////
//
// Display3L.cs
// ------------
//
// A user control as a respresentation of the variable Display3L.
//
//////////////////////////////////////////////////////////////////////////////

//////////////////////////////////////////////////////////////////////////////
// Libraries
//////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// The user control for the variable Display3L.
    /// </summary>
    public class Display3L
        : specialPagePict
    {


        /// <summary>
        /// Bundles devData, context, dictionary, blockNo and paramList for the assistant controls
        /// and for variable lookups. It is created in AddInitialisation and is null before that.
        /// </summary>
        private DtmMethodArgument arg;                   // Parameter information for methods

        /// <summary>
        /// Loaded from xml\LedColors.xml under the DTM path and handed to each of the three colour
        /// pickers.
        /// </summary>
        private LedColorMap colorMap;                    // Color map for the color modules

        /// <summary>
        /// Ordered list of the parameter rows. The order is the top-to-bottom layout order, and the
        /// list also decides which controls get event handlers. It stays null until
        /// AddInitialisation fills it, which is why ResizeControls checks it.
        /// </summary>
        private UserControl[] sgControls;                // Array with all sg controls

        /// <summary>
        /// The margin on the left edge of each parameter field usercontrol.
        /// </summary>
        private int marginLeft;

        /// <summary>
        /// The margin on the right edge of each parameter field usercontrol.
        /// </summary>
        private int marginRight;

        /// <summary>
        /// The margin on the top edge of the first parameter field usercontrol.
        /// </summary>
        private int marginTop;

        /// <summary>
        /// The space between two parameter field usercontrols.
        /// </summary>
        private int space;

        /// <summary>
        /// Starts false and is set from DisplayVisible only when the function set for the context's
        /// namespace is a P3Bar1xFunctions.
        /// </summary>
        private bool sensorWithDisplay;
        /// <summary>
        /// Gates the three blink checkboxes. When false, UpdateControls hides them and
        /// ResizeControls gives them no vertical space.
        /// </summary>
        private bool isExtendedVersion;
        /// <summary>
        /// Name of the signalisation style variable, which depends on the device type.
        /// Sg_ValueChanged compares against it to set the filter qualifier, and UpdateControls
        /// reads it to decide whether the page-switch button shows.
        /// </summary>
        private string signalisationStyleName;
        /// <summary>
        /// The three colour pickers, kept together so handlers can be attached, detached and change
        /// flags cleared in one loop.
        /// </summary>
        private ColorPickerHelper[] colorpickers;

        private ColorAssignmentHelper sgColorAssignmentStates_DeviceState;
        private ColorPickerHelper colorPicker_DeviceState;
        private System.Windows.Forms.PictureBox pictureBoxColor_DeviceState;
        /// <summary>
        /// Its Tag, the variable it edits, is replaced per device type in AddInitialisation.
        /// </summary>
        private Util.sgDropdownListAssistent sgGlobalSignalisationStyle_SignalisationStyle;
        private Util.sgDropdownListAssistent sgLedDimValue_DimmingValue;
        private ColorPickerHelper colorPicker_SwitchingState;
        private ColorAssignmentHelper sgColorAssignmentStates_OperationState;
        private ColorAssignmentHelper sgColorAssignmentStates_SwitchingState1;
        private System.Windows.Forms.PictureBox pictureBox_OperationState;
        private System.Windows.Forms.PictureBox pictureBox_SwitchingState;
        private ColorPickerHelper colorPicker_OperationState;
        private Util.sgCheckboxAssistent sgLedOperationStateBlink_Blink;
        private Util.sgCheckboxAssistent sgLedSwitchingState1Blink_Blink;
        private Util.sgCheckboxAssistent sgLedDeviceStateBlink_Blink;
        /// <summary>
        /// Appears only on Swing devices whose signalisation style is customer specific. A click
        /// asks the host to switch to the DisplayAreasSettings page.
        /// </summary>
        private sgButton sgCmdSwitchPage;

        /// <summary>
        /// Initializes a new instance of the <see cref="Display3L"/> class.
        /// </summary>
        public Display3L()
        {
            // The designer controls must exist before the margins are copied. The margins come
            // from the base class settings and are used by ResizeControls.
            InitializeComponent();
            this.marginLeft = FieldsMarginLeft;
            this.marginTop = FieldsMarginTop;
            this.marginRight = FieldsMarginRight;
            this.space = FieldsSpace;

        }


        /// <summary>
        /// Builds the page in a fixed order. Variable names are written into the Tags first,
        /// because the Initialize loop reads them. The colour map is loaded before the pickers
        /// receive it. Box and picker links are set before UpdateControls and UpdateColorBox read
        /// them. Visibility is settled before ResizeControls lays the rows out. The method always
        /// returns true.
        /// </summary>
        protected override bool AddInitialisation()
        {
            // Starting minimum size. ResizeControls later replaces the height with the height the
            // visible rows need.
            minimalSize = new Size(544, 600);
            // Must be set before arg is built on the next lines, since arg captures blockNo.
            blockNo = 0;
            sensorWithDisplay = false;
            // Assigns help ids to the child controls.
            setHelpId(Controls);
            arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);

            // The `as` cast gives null for any other function set, and sensorWithDisplay then
            // stays false.
            P3Bar1xFunctions f3 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Bar1xFunctions;
            if (f3 != null)
            {
                sensorWithDisplay = f3.DisplayVisible(arg);
            }

            // FirmwareVersion
            DeviceVersionInfo fcgVersionInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // Paket
            if (!(fcgVersionInfo.Composite < (P3Functions.IsBar1x(arg.Context.DeviceTypeId) ? 1030000 : 1040000)
                && !P3Functions.IsPoint24(context.DeviceTypeId)
                && !P3Functions.IsPuls42(context.DeviceTypeId))
                    || P3Functions.IsSwing(context.DeviceTypeId))
            {
                // Set unless the firmware composite is below the threshold (1030000 for Bar1x,
                // 1040000 for other types) on a device that is neither Point24 nor Puls42, and
                // always on Swing. For example, 1035000 sets it on a Bar1x but not on another
                // device. When it stays false, the blink checkboxes are hidden and take no space
                // in the layout.
                isExtendedVersion = true;
            }
            // Hidden by default. On non-Swing devices the button is not in sgControls, so nothing
            // shows it again. On Swing devices UpdateControls decides its visibility.
            sgCmdSwitchPage.Visible = false;

            // Puls42 devices use a different set of variable names. Each Tag is the variable name
            // that Initialize binds to, and for pickers it is the base of the _Red/_Green/_Blue
            // variables.
            if (P3Functions.IsPuls42(context.DeviceTypeId))
            {
                // new Display
                signalisationStyleName = "LedSignalisationStyle_SignalisationStyle";
                sgGlobalSignalisationStyle_SignalisationStyle.Tag = signalisationStyleName;
                sgColorAssignmentStates_DeviceState.Tag = "LedCustomerColourSelection_DeviceState";
                colorPicker_DeviceState.Tag = "LedCustomerColourDeviceState";
                sgLedDimValue_DimmingValue.Tag = "LedDimValue_DimmingValue";
                sgColorAssignmentStates_SwitchingState1.Tag = "LedCustomerColourSelection_SwitchingState1";
                sgColorAssignmentStates_OperationState.Tag = "LedCustomerColourSelection_OperationState";
                colorPicker_SwitchingState.Tag = "LedCustomerColourSwitchingState";
                colorPicker_OperationState.Tag = "LedCustomerColourOperate";
                sgLedDeviceStateBlink_Blink.Tag = "LedCustomerBlinkDeviceState_Blink";
                sgLedSwitchingState1Blink_Blink.Tag = "LedCustomerBlinkSwitchingState_Blink";
                sgLedOperationStateBlink_Blink.Tag = "LedCustomerBlinkOperate_Blink";
            }
            else if (P3Functions.IsSwing(context.DeviceTypeId))
            {
                // Swing devices add the page-switch button with localized text and use the V2
                // colour assignment variables.
                sgCmdSwitchPage.Tag = "CmdSwitchPage";
                sgCmdSwitchPage.ButtonText = arg.Dictionary.Text("EditorA_sId_250912_135736");
                signalisationStyleName = "GlobalSignalisationStyle_SignalisationStyle";
                sgGlobalSignalisationStyle_SignalisationStyle.Tag = signalisationStyleName;
                sgColorAssignmentStates_SwitchingState1.Tag = "ColorAssignmentStatesV2_SwitchingState";
                sgColorAssignmentStates_OperationState.Tag = "ColorAssignmentStatesV2_OperationState";
                sgColorAssignmentStates_DeviceState.Tag = "ColorAssignmentStatesV2_DeviceState";
                colorPicker_SwitchingState.Tag = "LedColourAdjustmentSwitchingState";
                colorPicker_OperationState.Tag = "LedColourAdjustmentOperate";
                colorPicker_DeviceState.Tag = "LedColourAdjustmentState";
                sgLedSwitchingState1Blink_Blink.Tag = "LedSwitchingStateBlink_Blink";
                sgLedOperationStateBlink_Blink.Tag = "LedOperationStateBlink_Blink";
                sgLedDeviceStateBlink_Blink.Tag = "LedDeviceStateBlink_Blink";
            }
            else
            {
                // Other device types keep the Tags from the designer, so only the style variable
                // name is fixed here.
                signalisationStyleName = "GlobalSignalisationStyle_SignalisationStyle";
            }
            // Must run before the picker loop below, which hands this map to each picker.
            colorMap = (LedColorMap)GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, "xml\\LedColors.xml"), typeof(LedColorMap));



            // Set dialog header
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId));

            // Generate an array containing all ColorPickers to simplify iterating over them
            colorpickers = new[]
                                {
                                    this.colorPicker_DeviceState,
                                    this.colorPicker_SwitchingState,
                                    this.colorPicker_OperationState
                                };

            // Initialize all ColorPickers
            foreach (ColorPickerHelper cp in colorpickers)
            {
                // Left anchoring leaves horizontal placement to ResizeControls.
                cp.Anchor = AnchorStyles.Left;
                // Resets the picker to its starting height before layout.
                cp.Height = cp.InitialHeight;
                // A colour change writes the RGB variables. A size change re-runs the layout, so
                // the rows below a picker move when it grows.
                cp.SelectedColorChanged += ColorPicker_SelectedColorChanged;
                cp.SizeChanged += ColorPicker_SizeChanged;

                // Add the color maps to the ColorPickers
                cp.SetColorMap(this.colorMap);

                // Set the labels of the numeric up down controls
                cp.SetLabels(dictionary.Text("editorb_vdsID_488"),
                             dictionary.Text("editorb_vdsID_486"),
                             dictionary.Text("editorb_vdsID_487"));

            }

            // Generate an array containing all sg-controls to simplify iterating over them
            if (!P3Functions.IsSwing(context.DeviceTypeId))
            {
                // Non-Swing layout: dimming value, then signalisation style. After that come three
                // groups, each holding a colour assignment, its picker and its blink checkbox.
                this.sgControls = new UserControl[]
                                      {
                                          this.sgLedDimValue_DimmingValue,
                                          this.sgGlobalSignalisationStyle_SignalisationStyle,
                                          this.sgColorAssignmentStates_SwitchingState1,
                                          this.colorPicker_SwitchingState,
                                          this.sgLedSwitchingState1Blink_Blink,
                                          this.sgColorAssignmentStates_OperationState,
                                          this.colorPicker_OperationState,
                                          this.sgLedOperationStateBlink_Blink,
                                          this.sgColorAssignmentStates_DeviceState,
                                          this.colorPicker_DeviceState,
                                          this.sgLedDeviceStateBlink_Blink
                                      };
            }
            else
            {
                // Swing layout has no dimming row and places the page-switch button right after
                // the signalisation style.
                this.sgControls = new UserControl[]
                                      {
                                          this.sgGlobalSignalisationStyle_SignalisationStyle,
                                          this.sgCmdSwitchPage,
                                          this.sgColorAssignmentStates_SwitchingState1,
                                          this.colorPicker_SwitchingState,
                                          this.sgLedSwitchingState1Blink_Blink,
                                          this.sgColorAssignmentStates_OperationState,
                                          this.colorPicker_OperationState,
                                          this.sgLedOperationStateBlink_Blink,
                                          this.sgColorAssignmentStates_DeviceState,
                                          this.colorPicker_DeviceState,
                                          this.sgLedDeviceStateBlink_Blink

                                      };
            }
            // Each colour assignment row owns a small preview box. UpdateColorBox fills it and
            // ResizeControls places it beside the row.
            this.sgColorAssignmentStates_DeviceState.AssigedColorBox = pictureBoxColor_DeviceState;
            this.sgColorAssignmentStates_OperationState.AssigedColorBox = pictureBox_OperationState;
            this.sgColorAssignmentStates_SwitchingState1.AssigedColorBox = pictureBox_SwitchingState;

            // Each assignment row also owns a picker. UpdateControls shows that picker when the
            // assignment value is 0, and UpdateColorBox reads its colour.
            this.sgColorAssignmentStates_DeviceState.AssigedColorPicker = colorPicker_DeviceState;
            this.sgColorAssignmentStates_OperationState.AssigedColorPicker = colorPicker_OperationState;
            this.sgColorAssignmentStates_SwitchingState1.AssigedColorPicker = colorPicker_SwitchingState;

            // Initialize all sg-controls
            foreach (UserControl ctrl in this.sgControls)
            {
                // A control that is a dropdown assistant is bound to the variable named in its
                // Tag, so the Tags set above must already be in place.
                Util.sgDropdownListAssistent dropdownlist = ctrl as Util.sgDropdownListAssistent;
                if (dropdownlist != null)
                {
                    dropdownlist.Initialize((string)ctrl.Tag, this.arg);
                    dropdownlist.ValueChanged += Sg_ValueChanged;
                }

                // Checkbox assistants are bound the same way and get their own change handler.
                Util.sgCheckboxAssistent checkbox = ctrl as Util.sgCheckboxAssistent;
                if (checkbox != null)
                {
                    checkbox.Initialize((string)ctrl.Tag, this.arg);
                    checkbox.ValueChanged += SgCb_ValueChanged;
                }
                // The button is not bound to a variable; it only gets a click handler.
                sgButton button = ctrl as sgButton;
                if (button != null)
                {
                    button.Click += SgBt_Click;
                }
                // Every listed control is made visible here. UpdateControls then hides pickers,
                // blink checkboxes and the button as their conditions require.
                ctrl.Visible = true;
            }
            

            // Set initial parameter values to controls
            initPicture(pg);
            showPicture("");
            // Loads the current variable values into the controls and settles visibility before
            // the layout pass below.
            UpdateControls();

            // Reorder the controls and autoadapt minimum size
            ResizeControls();

            // The page is always reported as initialised.
            return true;

        }


        /// <summary>
        /// deserialize color-xml-file
        /// </summary>
        /// <returns>colormap</returns>
        private LedColorMap CreateColorMap()
        {
            // Reads the same LedColors.xml file as AddInitialisation and casts the result to
            // LedColorMap. The cast throws if the file yields another type.
            return (LedColorMap)GenericSerialization.ReadObjectFromXml(
                Path.Combine(this.context.DtmPath, "xml\\LedColors.xml"),
                typeof(LedColorMap));

        }


        /// <summary>
        /// size changes
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">eventargs</param>
        private void ColorPicker_SizeChanged(object sender, EventArgs e)
        {
            // Rearrange the position of the nmuberic updown controls
            this.ResizeControls();
        }


        /// <summary>
        /// The selected color in a color picker has changed.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            // No device data means there are no variables to write, so the change is ignored.
            if (devData == null)
                return;

            Color c = ((ColorPicker)sender).SelectedColor;
            // Debug.WriteLine is compiled only into debug builds.
            Debug.WriteLine(c.ToString());

            // The picker Tag is the base name. The three channels live in the variables with _Red,
            // _Green and _Blue appended.
            string varname = (string)((ColorPicker)sender).Tag;

            InstanceVariable varR = devData.GetVariable(varname + "_Red");
            InstanceVariable varG = devData.GetVariable(varname + "_Green");
            InstanceVariable varB = devData.GetVariable(varname + "_Blue");
            // Each channel is written only when it differs from the stored value. Going from
            // (255,0,0) to (255,128,0) writes only the _Green variable.
            if (varR.ValueInt != c.R)
                varR.SetOfflineValue(c.R);

            if (varG.ValueInt != c.G)
                varG.SetOfflineValue(c.G);

            if (varB.ValueInt != c.B)
                varB.SetOfflineValue(c.B);

            // Refreshes the preview boxes and the colour configuration strings from the new picker
            // colour.
            UpdateColorBox();

            // A colour change never affects the filter qualifier, so false is passed.
            host.OnParameterChanged(false); 
        }


        /// <summary>
        /// Event handler for the 'ValueChanged' event of a sgDropdownList.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Sg_ValueChanged(object sender, EventArgs e)
        {
            // Without device data there is nothing to update.
            if (devData == null)
                return;

            Util.sgDropdownListAssistent list = (Util.sgDropdownListAssistent)sender;

            string varName = (string)list.Tag;

            // After the list stores its value, the controls are refreshed, because an assignment
            // set to 0 must reveal its picker. The layout is then recomputed because visibility
            // may have changed.
            list.OnValueChanged();
            UpdateControls();
            ResizeControls();

            // qualifier for filter changed when changing signalisation style
            host.OnParameterChanged(varName == signalisationStyleName);
         }


        /// <summary>
        /// Event handler for the 'ValueChanged' event of a Checkbox.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The event arguments.</param>
        private void SgCb_ValueChanged(object sender, EventArgs e)
        {
            if (devData == null)
                return;

            Util.sgCheckboxAssistent cb = (Util.sgCheckboxAssistent)sender;

            string varName = (string)cb.Tag;

            // Stores the checkbox value, then refreshes and re-lays out the page in the same order
            // as the dropdown handler.
            cb.OnValueChanged();
            UpdateControls();
            ResizeControls();

            // Checkbox changes never alter the filter qualifier.
            host.OnParameterChanged(false);
        }


        /// <summary>
        /// Event handler for the 'Click' event of a sgButton.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="e">The event arguments.</param>
        private void SgBt_Click(object sender, EventArgs e)
        {
            // Without device data the page switch is not requested.
            if (devData == null)
                return;

            // jump to the DisplayAreasSettings page
            host.DoActions("ChangeParamPage", "DisplayAreasSettings");
        }

        
        /// <summary>
        /// Check if the user has inserted a valid parameter value and
        /// display warning messages for wrong or out of range parameters.
        /// </summary>
        /// <returns>true/false.</returns>
        protected override bool onApply()
        {
            // ok
            return true;
        }


        /// <summary>
        /// The parameter values in the device connection have changed.
        /// Now also update the user interface.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            // Re-reads all variable values into the controls. This also sets picker change flags
            // from each variable's Modified state.
            UpdateControls();

            foreach (ColorPickerHelper cp in colorpickers)
            {
                // Clears all four change flags on every picker after the refresh above. After a
                // status change the pickers therefore show no changed marks.
                cp.SetChangedFlag(false, false, false, false);
            }
        }


        /// <summary>
        /// Release resources.
        /// </summary>
        public override void Release()
        {
            // Detaches the ValueChanged handlers that AddInitialisation attached to dropdown and
            // checkbox assistants.
            foreach (UserControl ctrl in this.sgControls)
            {
                Util.sgDropdownListAssistent dropdownlist = ctrl as Util.sgDropdownListAssistent;
                if (dropdownlist != null)
                {
                    dropdownlist.ValueChanged -= Sg_ValueChanged;
                }

                Util.sgCheckboxAssistent checkbox = ctrl as Util.sgCheckboxAssistent;
                if (checkbox != null)
                {
                    checkbox.ValueChanged -= SgCb_ValueChanged;
                }
            }

            // Detaches both picker handlers attached in AddInitialisation, before the base class
            // releases its own resources.
            foreach (ColorPickerHelper cp in colorpickers)
            {
                cp.SelectedColorChanged -= ColorPicker_SelectedColorChanged;
                cp.SizeChanged -= ColorPicker_SizeChanged;
            }

            // release base class stuff
            base.Release();
        }


        /// <summary>
        /// The form was resized.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnResize(EventArgs e)
        {
            // The base resize runs first so the panel width is current when ResizeControls reads
            // it.
            base.OnResize(e);
            ResizeControls();
        }


        /// <summary>
        /// Update the visibility of the ColorPicker controls.
        /// </summary>
        private void UpdateControls()
        {
            // Update value ...
            foreach (UserControl ctrl in this.sgControls)
            {
                Util.sgDropdownListAssistent dropdownlist = ctrl as Util.sgDropdownListAssistent;
                if (dropdownlist != null)
                {
                    // Refreshes label, value and enabled state from the bound variable.
                    dropdownlist.UpdateLabel();
                    dropdownlist.UpdateValue();
                    dropdownlist.UpdateState();
                    if (dropdownlist.Name.EndsWith("Blink") && !isExtendedVersion)
                    {
                        dropdownlist.IsVisible = false;
                    }
                }

                Util.sgCheckboxAssistent checkbox = ctrl as Util.sgCheckboxAssistent;
                if (checkbox != null)
                {
                    // Checkboxes are refreshed the same way. Blink checkboxes are hidden
                    // afterwards when the firmware is not the extended version, overriding the
                    // earlier Visible = true.
                    checkbox.UpdateLabel();
                    checkbox.UpdateValue();
                    checkbox.UpdateState();
                    if (checkbox.Name.EndsWith("Blink") && !isExtendedVersion)
                    {
                        checkbox.Visible = false;
                    }
                }
            }

            // ... and visibility of colorpicker
            foreach (UserControl ctrl in this.sgControls)
            {
                // The second pass runs after all values are updated, so CurrentValueId reflects
                // the variable.
                ColorAssignmentHelper dropdownlist = ctrl as ColorAssignmentHelper;
                if (dropdownlist != null)
                {
                    ColorPickerHelper myPicker = dropdownlist.AssigedColorPicker; // find colorpicker to colorassignment
                    // Value 0 (DisplayAreaType.Color) on a visible row means a user-defined
                    // colour. The picker then shows, loaded from its stored channels; for example
                    // _Red 255, _Green 0, _Blue 0 shows pure red.
                    if (dropdownlist.IsVisible && dropdownlist.CurrentValueId == 0)
                    {
                        // User Defined colors is selected
                        myPicker.Visible = true;
                        // Both flags are set: Visible for display, and IsVisible because
                        // ResizeControls reads IsVisible to decide the vertical space.
                        myPicker.IsVisible = true;
                        string varname = (string)myPicker.Tag;
                        InstanceVariable varR = devData.GetVariable(varname + "_Red");
                        InstanceVariable varG = devData.GetVariable(varname + "_Green");
                        InstanceVariable varB = devData.GetVariable(varname + "_Blue");
                        // The picker starts from the channel variables, not from its own previous
                        // selection.
                        myPicker.Initialize(Color.FromArgb(varR.ValueInt, varG.ValueInt, varB.ValueInt));
                        
                        // set changed flag
                        myPicker.SetChangedFlag(varR.Modified == 1 || varG.Modified == 1 || varB.Modified == 1,
                            varR.Modified == 1, varG.Modified == 1, varB.Modified == 1);
                    }
                    else
                    {
                        // hide ColorPicker
                        myPicker.Visible = false;
                        // A hidden picker reports IsVisible false, so ResizeControls does not
                        // advance past it.
                        myPicker.IsVisible = false;
                    }
                }
                else if (ctrl is sgButton)
                {
                    // The button shows only on Swing devices whose signalisation style equals 2
                    // (CustomerSpecific). Every other case hides it.
                    if (P3Functions.IsSwing(context.DeviceTypeId) &&
                        arg.Variables.GetVariable(signalisationStyleName).ValueInt == (int)SignalisationStyleType.CustomerSpecific)
                        ctrl.Visible = true;
                    else
                        ctrl.Visible = false;
                }
            }
            // Runs after the pickers are initialised, so the Color case in UpdateColorBox reads
            // the colour just loaded.
            UpdateColorBox();
        }


        /// <summary>
        /// Update the list of color pickers and the color mapping.
        /// </summary>
        private void UpdateColorBox()
        {
            // Used only for palette lookups of the predefined area colours.
            DtmMethodsBase dtmMB = new DtmMethodsBase();

            foreach (UserControl ctrl in this.sgControls)
            {
                // Only colour assignment rows have a preview box and a configuration string.
                ColorAssignmentHelper ca = ctrl as ColorAssignmentHelper;
                if (ca != null)
                {
                    // Channels start at -1 for each row, so if no colour is assigned, the range
                    // check below fills the box with SystemColors.Control. The same values are
                    // written to the colour configuration string as they stand.
                    int r = -1;
                    int g = -1;
                    int b = -1;
                    string varname = (string)ctrl.Tag;
                    // The assignment value selects where the colour comes from: 1 to 6 use the
                    // palette, 0 uses the picker, and 7 or any other value leaves all channels at
                    // -1.
                    switch (arg.Variables.GetVariable(varname).ValueInt)
                    {
                        case (int)DisplayAreaType.DeviceState:
                        case (int)DisplayAreaType.SwitchingState:
                        case (int)DisplayAreaType.OperationState:
                        case (int)DisplayAreaType.Fault:
                        case (int)DisplayAreaType.Diagnostic:
                        case (int)DisplayAreaType.ZeroValue:
                            // The assignment value doubles as the palette index for the
                            // per-channel lookup.
                            int segment = arg.Variables.GetVariable(varname).ValueInt;
                            r = dtmMB.GetColourSelectionListColour(segment, "red");
                            g = dtmMB.GetColourSelectionListColour(segment, "green");
                            b = dtmMB.GetColourSelectionListColour(segment, "blue");
                            break;
                        case (int)DisplayAreaType.Color:
                            // User-defined colour: the channels come from the linked picker's
                            // current selection.
                            r = ca.AssigedColorPicker.SelectedColor.R;
                            g = ca.AssigedColorPicker.SelectedColor.G;
                            b = ca.AssigedColorPicker.SelectedColor.B;
                            break;
                        case (int)DisplayAreaType.Off:
                            break;
                        default:
                            break;
                    }

                    // On Puls42 the configuration string is assigned directly to ValueStr. Other
                    // devices go through SetOnlineValue.
                    if (P3Functions.IsPuls42(context.DeviceTypeId))
                    {
                        switch (varname)
                        {
                            case "LedCustomerColourSelection_DeviceState":
                                // The string is red:green:blue in decimal; for example a red area
                                // gives "255:0:0".
                                arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr = r.ToString() + ":" + g.ToString() + ":" + b.ToString();
                                break;
                            case "LedCustomerColourSelection_SwitchingState1":
                                arg.Variables.GetVariable("ColorConfigurationSwitchingState").ValueStr = r.ToString() + ":" + g.ToString() + ":" + b.ToString();
                                break;
                            case "LedCustomerColourSelection_OperationState":
                                arg.Variables.GetVariable("ColorConfigurationOperationState").ValueStr = r.ToString() + ":" + g.ToString() + ":" + b.ToString();
                                break;
                        }
                    }
                    else
                    {
                        switch (varname)
                        {
                            // set SystemParameters with Setvalue only when connection is online
                            case "ColorAssignmentStates_DeviceState":
                            case "ColorAssignmentStatesV2_DeviceState":
                                arg.Variables.GetVariable("ColorConfigurationDeviceState").SetOnlineValue(r.ToString() + ":" + g.ToString() + ":" + b.ToString());
                                break;
                            case "ColorAssignmentStates_SwitchingState1":
                            case "ColorAssignmentStatesV2_SwitchingState":
                                arg.Variables.GetVariable("ColorConfigurationSwitchingState").SetOnlineValue(r.ToString() + ":" + g.ToString() + ":" + b.ToString());
                                break;
                            case "ColorAssignmentStates_OperationState":
                            case "ColorAssignmentStatesV2_OperationState":
                                arg.Variables.GetVariable("ColorConfigurationOperationState").SetOnlineValue(r.ToString() + ":" + g.ToString() + ":" + b.ToString());
                                break;
                        }
                    }

                    // The preview takes the colour only when all three channels are 0 to 255. Any
                    // -1 left from the switch gives the system control colour instead.
                    if (r >= 0 && r <= 255 &&
                        g >= 0 && g <= 255 &&
                        b >= 0 && b <= 255)
                        ca.AssigedColorBox.BackColor = Color.FromArgb(r, g, b);
                    else
                        ca.AssigedColorBox.BackColor = SystemColors.Control;
                    // The preview box follows its row's visibility.
                    ca.AssigedColorBox.Visible = ca.IsVisible;
                }
            }
        }


        /// <summary>
        /// Resize and position all controls.
        /// </summary>
        private void ResizeControls()
        {
            // OnResize can fire before AddInitialisation fills the list, so layout is skipped
            // until then.
            if (this.sgControls == null)
                return;

            // Try to breads not to slim or not too large!
            int width = this.panelParameter.Width; // Attention! Use controlcontainer!
            // Clamps the row width between the minimum width and the base class maximum. For
            // example, a 400-pixel panel is laid out as 544.
            if (width < this.minimalSize.Width)
            {
                width = this.minimalSize.Width;
            }
            if (width > SpecialPage.FieldsMaxWidth)
            {
                width = SpecialPage.FieldsMaxWidth;
            }

            // Starting position for the first row; yPos then accumulates each counted row's height
            // plus the spacing.
            int yPos = this.marginTop;

            // Position all controls below each other
            foreach (UserControl ctrl in this.sgControls)
            {
                // Every control gets a position, even a hidden one; only counted rows move yPos
                // down. With a 21-pixel row, the next row starts 21 plus space pixels lower.
                ctrl.Left = this.marginLeft;
                ctrl.Width = width - this.marginLeft - this.marginRight;
                ctrl.Top = yPos;

                ColorPickerHelper colorPicker = ctrl as ColorPickerHelper;
                if (colorPicker != null)
                {
                    // Pickers take space only while shown. Their height can change, which is why
                    // ColorPicker_SizeChanged re-runs this method.
                    if (colorPicker.IsVisible)
                    {
                        yPos += ctrl.Height + this.space;
                    }
                }
                else
                {
                    // Blink checkboxes on a non-extended device add no height, so the next row
                    // takes their vertical position.
                    if (ctrl.Name.EndsWith("Blink") && !isExtendedVersion)
                    {

                    }
                    else
                    {
                        ColorAssignmentHelper colorAssignment = ctrl as ColorAssignmentHelper;
                        if (colorAssignment != null)
                        {
                            // Colour assignment rows take space only when IsVisible is true.
                            if (colorAssignment.IsVisible)
                            {
                                yPos += ctrl.Height + this.space;
                            }
                        }
                        else
                        {
                            Util.sgDropdownListAssistent sgdd = ctrl as Util.sgDropdownListAssistent;
                            if (sgdd != null)
                            {
                                // Other dropdown rows likewise count only when IsVisible is true.
                                if (sgdd.IsVisible)
                                {
                                    yPos += ctrl.Height + this.space;
                                }
                            }
                            else
                            {

                                // All remaining controls always advance the position. This
                                // includes shown blink checkboxes and the page-switch button, even
                                // while it is hidden.
                                yPos += ctrl.Height + this.space;
                            }
                        }
                    }
                }
            }

            // The tab positions come from the device-state row's size. All three preview boxes
            // therefore line up in one column.
            int[] tabPositions = sgBaseControl.GetTabPositions(sgColorAssignmentStates_DeviceState.Width,
                                                                   sgColorAssignmentStates_DeviceState.Height);
            // position pictureBox for color assignment
            foreach(UserControl ctrl in sgControls)
            {
                ColorAssignmentHelper colorAssignment = ctrl as ColorAssignmentHelper;
                if (colorAssignment != null)
                {
                    // Each preview box sits at its row's top, at a fixed tab stop plus the left
                    // margin and 5 pixels.
                    colorAssignment.AssigedColorBox.Top = colorAssignment.Top;
                    colorAssignment.AssigedColorBox.Left = tabPositions[11] + this.marginLeft + 5;

                }
            }
            // The required height is the stacked rows plus the header panel and header picture.
            int newMinimalHeight = yPos + this.pnlHd.Height + this.pictureHeader.Height;

            // Now try to always display the user control with it's minimal height
            if (this.minimalSize.Height != newMinimalHeight)
            {
                // The base class is notified only when the height actually changes, so repeated
                // resizes with the same content send no notification.
                this.minimalSize.Height = newMinimalHeight;
                base.OnMinimalSizeChanged();
            }

        }


        #region Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit dispose, then lets the base class
            // clean up.
            if (disposing && (components != null))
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
            this.sgColorAssignmentStates_DeviceState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorAssignmentHelper();
            this.colorPicker_DeviceState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPickerHelper();
            this.pictureBoxColor_DeviceState = new System.Windows.Forms.PictureBox();
            this.sgLedDimValue_DimmingValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgGlobalSignalisationStyle_SignalisationStyle = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgColorAssignmentStates_SwitchingState1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorAssignmentHelper();
            this.sgColorAssignmentStates_OperationState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorAssignmentHelper();
            this.colorPicker_SwitchingState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPickerHelper();
            this.colorPicker_OperationState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPickerHelper();
            this.pictureBox_SwitchingState = new System.Windows.Forms.PictureBox();
            this.pictureBox_OperationState = new System.Windows.Forms.PictureBox();
            this.sgLedDeviceStateBlink_Blink = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgLedSwitchingState1Blink_Blink = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgLedOperationStateBlink_Blink = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
            this.sgCmdSwitchPage = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor_DeviceState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SwitchingState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_OperationState)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgCmdSwitchPage);
            this.panelParameter.Controls.Add(this.sgLedOperationStateBlink_Blink);
            this.panelParameter.Controls.Add(this.sgLedSwitchingState1Blink_Blink);
            this.panelParameter.Controls.Add(this.sgLedDeviceStateBlink_Blink);
            this.panelParameter.Controls.Add(this.pictureBox_OperationState);
            this.panelParameter.Controls.Add(this.pictureBox_SwitchingState);
            this.panelParameter.Controls.Add(this.colorPicker_OperationState);
            this.panelParameter.Controls.Add(this.colorPicker_SwitchingState);
            this.panelParameter.Controls.Add(this.sgColorAssignmentStates_OperationState);
            this.panelParameter.Controls.Add(this.sgColorAssignmentStates_SwitchingState1);
            this.panelParameter.Controls.Add(this.sgGlobalSignalisationStyle_SignalisationStyle);
            this.panelParameter.Controls.Add(this.sgLedDimValue_DimmingValue);
            this.panelParameter.Controls.Add(this.pictureBoxColor_DeviceState);
            this.panelParameter.Controls.Add(this.colorPicker_DeviceState);
            this.panelParameter.Controls.Add(this.sgColorAssignmentStates_DeviceState);
            this.panelParameter.Size = new System.Drawing.Size(512, 563);
            // 
            // sgColorAssignmentStates_DeviceState
            // 
            this.sgColorAssignmentStates_DeviceState.AssigedColorBox = null;
            this.sgColorAssignmentStates_DeviceState.AssigedColorPicker = null;
            this.sgColorAssignmentStates_DeviceState.BlockNo = null;
            this.sgColorAssignmentStates_DeviceState.CurrentValue = null;
            this.sgColorAssignmentStates_DeviceState.CurrentValueId = -1;
            this.sgColorAssignmentStates_DeviceState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgColorAssignmentStates_DeviceState.HelpLink = null;
            this.sgColorAssignmentStates_DeviceState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Part;
            this.sgColorAssignmentStates_DeviceState.IsVisible = false;
            this.sgColorAssignmentStates_DeviceState.Label = null;
            this.sgColorAssignmentStates_DeviceState.Location = new System.Drawing.Point(23, 146);
            this.sgColorAssignmentStates_DeviceState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColorAssignmentStates_DeviceState.MeasValueStatusSymbolInfo = "";
            this.sgColorAssignmentStates_DeviceState.Name = "sgColorAssignmentStates_DeviceState";
            this.sgColorAssignmentStates_DeviceState.Size = new System.Drawing.Size(456, 21);
            this.sgColorAssignmentStates_DeviceState.Sorted = false;
            this.sgColorAssignmentStates_DeviceState.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgColorAssignmentStates_DeviceState.TabIndex = 3;
            this.sgColorAssignmentStates_DeviceState.Tag = "ColorAssignmentStates_DeviceState";
            this.sgColorAssignmentStates_DeviceState.ToolTip = null;
            this.sgColorAssignmentStates_DeviceState.ToolTipStatus = null;
            this.sgColorAssignmentStates_DeviceState.Visible = false;
            // 
            // colorPicker_DeviceState
            // 
            this.colorPicker_DeviceState.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker_DeviceState.ColorMapIndex = -1;
            this.colorPicker_DeviceState.IsVisible = false;
            this.colorPicker_DeviceState.Location = new System.Drawing.Point(9, 173);
            this.colorPicker_DeviceState.Name = "colorPicker_DeviceState";
            this.colorPicker_DeviceState.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker_DeviceState.Size = new System.Drawing.Size(591, 72);
            this.colorPicker_DeviceState.TabIndex = 4;
            this.colorPicker_DeviceState.Tag = "LedColourAdjustmentState";
            this.colorPicker_DeviceState.Visible = false;
            // 
            // pictureBoxColor_DeviceState
            // 
            this.pictureBoxColor_DeviceState.Location = new System.Drawing.Point(436, 35);
            this.pictureBoxColor_DeviceState.Name = "pictureBoxColor_DeviceState";
            this.pictureBoxColor_DeviceState.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxColor_DeviceState.TabIndex = 5;
            this.pictureBoxColor_DeviceState.TabStop = false;
            // 
            // sgLedDimValue_DimmingValue
            // 
            this.sgLedDimValue_DimmingValue.BlockNo = null;
            this.sgLedDimValue_DimmingValue.CurrentValue = null;
            this.sgLedDimValue_DimmingValue.CurrentValueId = -1;
            this.sgLedDimValue_DimmingValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgLedDimValue_DimmingValue.HelpLink = null;
            this.sgLedDimValue_DimmingValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Part;
            this.sgLedDimValue_DimmingValue.IsVisible = false;
            this.sgLedDimValue_DimmingValue.Label = null;
            this.sgLedDimValue_DimmingValue.Location = new System.Drawing.Point(23, 87);
            this.sgLedDimValue_DimmingValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLedDimValue_DimmingValue.MeasValueStatusSymbolInfo = "";
            this.sgLedDimValue_DimmingValue.Name = "sgLedDimValue_DimmingValue";
            this.sgLedDimValue_DimmingValue.Size = new System.Drawing.Size(456, 21);
            this.sgLedDimValue_DimmingValue.Sorted = false;
            this.sgLedDimValue_DimmingValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLedDimValue_DimmingValue.TabIndex = 6;
            this.sgLedDimValue_DimmingValue.Tag = "LedDimValue_DimmingValue";
            this.sgLedDimValue_DimmingValue.ToolTip = null;
            this.sgLedDimValue_DimmingValue.ToolTipStatus = null;
            this.sgLedDimValue_DimmingValue.Visible = false;
            // 
            // sgGlobalSignalisationStyle_SignalisationStyle
            // 
            this.sgGlobalSignalisationStyle_SignalisationStyle.BlockNo = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.CurrentValue = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.CurrentValueId = -1;
            this.sgGlobalSignalisationStyle_SignalisationStyle.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgGlobalSignalisationStyle_SignalisationStyle.HelpLink = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Part;
            this.sgGlobalSignalisationStyle_SignalisationStyle.IsVisible = false;
            this.sgGlobalSignalisationStyle_SignalisationStyle.Label = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.Location = new System.Drawing.Point(23, 114);
            this.sgGlobalSignalisationStyle_SignalisationStyle.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgGlobalSignalisationStyle_SignalisationStyle.MeasValueStatusSymbolInfo = "";
            this.sgGlobalSignalisationStyle_SignalisationStyle.Name = "sgGlobalSignalisationStyle_SignalisationStyle";
            this.sgGlobalSignalisationStyle_SignalisationStyle.Size = new System.Drawing.Size(456, 21);
            this.sgGlobalSignalisationStyle_SignalisationStyle.Sorted = false;
            this.sgGlobalSignalisationStyle_SignalisationStyle.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgGlobalSignalisationStyle_SignalisationStyle.TabIndex = 7;
            this.sgGlobalSignalisationStyle_SignalisationStyle.Tag = "GlobalSignalisationStyle_SignalisationStyle";
            this.sgGlobalSignalisationStyle_SignalisationStyle.ToolTip = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.ToolTipStatus = null;
            this.sgGlobalSignalisationStyle_SignalisationStyle.Visible = false;
            // 
            // sgColorAssignmentStates_SwitchingState1
            // 
            this.sgColorAssignmentStates_SwitchingState1.AssigedColorBox = null;
            this.sgColorAssignmentStates_SwitchingState1.AssigedColorPicker = null;
            this.sgColorAssignmentStates_SwitchingState1.BlockNo = null;
            this.sgColorAssignmentStates_SwitchingState1.CurrentValue = null;
            this.sgColorAssignmentStates_SwitchingState1.CurrentValueId = -1;
            this.sgColorAssignmentStates_SwitchingState1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgColorAssignmentStates_SwitchingState1.HelpLink = null;
            this.sgColorAssignmentStates_SwitchingState1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Part;
            this.sgColorAssignmentStates_SwitchingState1.IsVisible = false;
            this.sgColorAssignmentStates_SwitchingState1.Label = null;
            this.sgColorAssignmentStates_SwitchingState1.Location = new System.Drawing.Point(23, 224);
            this.sgColorAssignmentStates_SwitchingState1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColorAssignmentStates_SwitchingState1.MeasValueStatusSymbolInfo = "";
            this.sgColorAssignmentStates_SwitchingState1.Name = "sgColorAssignmentStates_SwitchingState1";
            this.sgColorAssignmentStates_SwitchingState1.Size = new System.Drawing.Size(456, 21);
            this.sgColorAssignmentStates_SwitchingState1.Sorted = false;
            this.sgColorAssignmentStates_SwitchingState1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgColorAssignmentStates_SwitchingState1.TabIndex = 8;
            this.sgColorAssignmentStates_SwitchingState1.Tag = "ColorAssignmentStates_SwitchingState1";
            this.sgColorAssignmentStates_SwitchingState1.ToolTip = null;
            this.sgColorAssignmentStates_SwitchingState1.ToolTipStatus = null;
            this.sgColorAssignmentStates_SwitchingState1.Visible = false;
            // 
            // sgColorAssignmentStates_OperationState
            // 
            this.sgColorAssignmentStates_OperationState.AssigedColorBox = null;
            this.sgColorAssignmentStates_OperationState.AssigedColorPicker = null;
            this.sgColorAssignmentStates_OperationState.BlockNo = null;
            this.sgColorAssignmentStates_OperationState.CurrentValue = null;
            this.sgColorAssignmentStates_OperationState.CurrentValueId = -1;
            this.sgColorAssignmentStates_OperationState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgColorAssignmentStates_OperationState.HelpLink = null;
            this.sgColorAssignmentStates_OperationState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Part;
            this.sgColorAssignmentStates_OperationState.IsVisible = false;
            this.sgColorAssignmentStates_OperationState.Label = null;
            this.sgColorAssignmentStates_OperationState.Location = new System.Drawing.Point(23, 326);
            this.sgColorAssignmentStates_OperationState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgColorAssignmentStates_OperationState.MeasValueStatusSymbolInfo = "";
            this.sgColorAssignmentStates_OperationState.Name = "sgColorAssignmentStates_OperationState";
            this.sgColorAssignmentStates_OperationState.Size = new System.Drawing.Size(456, 21);
            this.sgColorAssignmentStates_OperationState.Sorted = false;
            this.sgColorAssignmentStates_OperationState.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgColorAssignmentStates_OperationState.TabIndex = 9;
            this.sgColorAssignmentStates_OperationState.Tag = "ColorAssignmentStates_OperationState";
            this.sgColorAssignmentStates_OperationState.ToolTip = null;
            this.sgColorAssignmentStates_OperationState.ToolTipStatus = null;
            this.sgColorAssignmentStates_OperationState.Visible = false;
            // 
            // colorPicker_SwitchingState
            // 
            this.colorPicker_SwitchingState.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker_SwitchingState.ColorMapIndex = -1;
            this.colorPicker_SwitchingState.IsVisible = false;
            this.colorPicker_SwitchingState.Location = new System.Drawing.Point(9, 251);
            this.colorPicker_SwitchingState.Name = "colorPicker_SwitchingState";
            this.colorPicker_SwitchingState.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker_SwitchingState.Size = new System.Drawing.Size(591, 72);
            this.colorPicker_SwitchingState.TabIndex = 10;
            this.colorPicker_SwitchingState.Tag = "LedColourAdjustmentSwitchingState";
            this.colorPicker_SwitchingState.Visible = false;
            // 
            // colorPicker_OperationState
            // 
            this.colorPicker_OperationState.BackColor = System.Drawing.Color.Transparent;
            this.colorPicker_OperationState.ColorMapIndex = -1;
            this.colorPicker_OperationState.IsVisible = false;
            this.colorPicker_OperationState.Location = new System.Drawing.Point(9, 367);
            this.colorPicker_OperationState.Name = "colorPicker_OperationState";
            this.colorPicker_OperationState.SelectedColor = System.Drawing.Color.Transparent;
            this.colorPicker_OperationState.Size = new System.Drawing.Size(591, 72);
            this.colorPicker_OperationState.TabIndex = 11;
            this.colorPicker_OperationState.Tag = "LedColourAdjustmentOperate";
            this.colorPicker_OperationState.Visible = false;
            // 
            // pictureBox_SwitchingState
            // 
            this.pictureBox_SwitchingState.Location = new System.Drawing.Point(436, 73);
            this.pictureBox_SwitchingState.Name = "pictureBox_SwitchingState";
            this.pictureBox_SwitchingState.Size = new System.Drawing.Size(20, 20);
            this.pictureBox_SwitchingState.TabIndex = 12;
            this.pictureBox_SwitchingState.TabStop = false;
            // 
            // pictureBox_OperationState
            // 
            this.pictureBox_OperationState.Location = new System.Drawing.Point(436, 115);
            this.pictureBox_OperationState.Name = "pictureBox_OperationState";
            this.pictureBox_OperationState.Size = new System.Drawing.Size(20, 20);
            this.pictureBox_OperationState.TabIndex = 13;
            this.pictureBox_OperationState.TabStop = false;
            // 
            // sgLedDeviceStateBlink_Blink
            // 
            this.sgLedDeviceStateBlink_Blink.BlockNo = null;
            this.sgLedDeviceStateBlink_Blink.CurrentValue = false;
            this.sgLedDeviceStateBlink_Blink.HelpLink = null;
            this.sgLedDeviceStateBlink_Blink.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Two;
            this.sgLedDeviceStateBlink_Blink.Label = null;
            this.sgLedDeviceStateBlink_Blink.Location = new System.Drawing.Point(391, 173);
            this.sgLedDeviceStateBlink_Blink.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLedDeviceStateBlink_Blink.MeasValueStatusSymbolInfo = "";
            this.sgLedDeviceStateBlink_Blink.Name = "sgLedDeviceStateBlink_Blink";
            this.sgLedDeviceStateBlink_Blink.Size = new System.Drawing.Size(101, 21);
            this.sgLedDeviceStateBlink_Blink.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLedDeviceStateBlink_Blink.TabIndex = 14;
            this.sgLedDeviceStateBlink_Blink.Tag = "LedDeviceStateBlink_Blink";
            this.sgLedDeviceStateBlink_Blink.ToolTip = null;
            this.sgLedDeviceStateBlink_Blink.ToolTipStatus = null;
            this.sgLedDeviceStateBlink_Blink.Visible = false;
            // 
            // sgLedSwitchingState1Blink_Blink
            // 
            this.sgLedSwitchingState1Blink_Blink.BlockNo = null;
            this.sgLedSwitchingState1Blink_Blink.CurrentValue = false;
            this.sgLedSwitchingState1Blink_Blink.HelpLink = null;
            this.sgLedSwitchingState1Blink_Blink.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Two;
            this.sgLedSwitchingState1Blink_Blink.Label = null;
            this.sgLedSwitchingState1Blink_Blink.Location = new System.Drawing.Point(391, 200);
            this.sgLedSwitchingState1Blink_Blink.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLedSwitchingState1Blink_Blink.MeasValueStatusSymbolInfo = "";
            this.sgLedSwitchingState1Blink_Blink.Name = "sgLedSwitchingState1Blink_Blink";
            this.sgLedSwitchingState1Blink_Blink.Size = new System.Drawing.Size(101, 21);
            this.sgLedSwitchingState1Blink_Blink.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLedSwitchingState1Blink_Blink.TabIndex = 15;
            this.sgLedSwitchingState1Blink_Blink.Tag = "LedSwitchingState1Blink_Blink";
            this.sgLedSwitchingState1Blink_Blink.ToolTip = null;
            this.sgLedSwitchingState1Blink_Blink.ToolTipStatus = null;
            this.sgLedSwitchingState1Blink_Blink.Visible = false;
            // 
            // sgLedOperationStateBlink_Blink
            // 
            this.sgLedOperationStateBlink_Blink.BlockNo = null;
            this.sgLedOperationStateBlink_Blink.CurrentValue = false;
            this.sgLedOperationStateBlink_Blink.HelpLink = null;
            this.sgLedOperationStateBlink_Blink.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Two;
            this.sgLedOperationStateBlink_Blink.Label = null;
            this.sgLedOperationStateBlink_Blink.Location = new System.Drawing.Point(391, 224);
            this.sgLedOperationStateBlink_Blink.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLedOperationStateBlink_Blink.MeasValueStatusSymbolInfo = "";
            this.sgLedOperationStateBlink_Blink.Name = "sgLedOperationStateBlink_Blink";
            this.sgLedOperationStateBlink_Blink.Size = new System.Drawing.Size(101, 21);
            this.sgLedOperationStateBlink_Blink.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLedOperationStateBlink_Blink.TabIndex = 16;
            this.sgLedOperationStateBlink_Blink.Tag = "LedOperationStateBlink_Blink";
            this.sgLedOperationStateBlink_Blink.ToolTip = null;
            this.sgLedOperationStateBlink_Blink.ToolTipStatus = null;
            this.sgLedOperationStateBlink_Blink.Visible = false;
            // 
            // sgCmdSwitchPage
            // 
            this.sgCmdSwitchPage.BlockNo = null;
            this.sgCmdSwitchPage.ButtonText = "Betriebszustände anpassen";
            this.sgCmdSwitchPage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgCmdSwitchPage.HelpLink = null;
            this.sgCmdSwitchPage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Zero;
            this.sgCmdSwitchPage.Label = null;
            this.sgCmdSwitchPage.Location = new System.Drawing.Point(-19, 61);
            this.sgCmdSwitchPage.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCmdSwitchPage.MeasValueStatusSymbolInfo = "";
            this.sgCmdSwitchPage.Name = "sgCmdSwitchPage";
            this.sgCmdSwitchPage.Size = new System.Drawing.Size(528, 24);
            this.sgCmdSwitchPage.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgCmdSwitchPage.TabIndex = 17;
            this.sgCmdSwitchPage.ToolTip = null;
            this.sgCmdSwitchPage.ToolTipStatus = null;
            this.sgCmdSwitchPage.UseAutoLabelHeight = false;
            // 
            // Display3L
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Display3L";
            this.Size = new System.Drawing.Size(512, 787);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxColor_DeviceState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SwitchingState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_OperationState)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        // Values of the colour selection variables: 0 takes the picker colour, 1..6 are the
        // palette entries of GetColourSelectionListColour, 7 switches the area off.
        private enum DisplayAreaType { Color = 0, DeviceState = 1, SwitchingState = 2, OperationState = 3, Fault = 4, Diagnostic = 5, ZeroValue = 6, Off = 7 }

        // Value of the signalisation style variable (SignalisationStyleList: 2 = customer specific).
        private enum SignalisationStyleType { CustomerSpecific = 2 }

    }
}
