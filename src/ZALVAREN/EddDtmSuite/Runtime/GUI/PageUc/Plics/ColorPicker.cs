/*
 * Lets the user pick a color either by moving a slider over an LED color map or, after expanding
 * the control, by typing red, green and blue values into three text boxes. Slider moves copy the
 * chosen entry's RGB into the boxes, while box edits look the color up in the map and either
 * select that entry or keep it as a user-defined color with index -1. _colorMapIndex and
 * _userDefinedColor together decide what SelectedColor returns. SetColorMap must run before
 * SelectedColor is set or a box is edited. Initialize loads a value without raising
 * SelectedColorChanged.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using UserContols;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// True while the RGB boxes are shown and the slider is disabled; only ToggleEditMode flips
        /// it.
        /// </summary>
        private bool _advancedMode = false;

        /// <summary>
        /// Holds -1 when the selection is _userDefinedColor, otherwise the Id of a color map entry.
        /// </summary>
        private int _colorMapIndex = -1;

        private Color _userDefinedColor = Color.Transparent;

        /// <summary>
        /// Stays false until Initialize finishes, so that loading a value raises no events and
        /// marks nothing as changed.
        /// </summary>
        private bool _notifySelectedColorChanged = false;

        /// <summary>
        /// minHeight is the collapsed height showing only the slider, and maxHeight is the expanded
        /// height that also shows the three boxes.
        /// </summary>
        private int minHeight = 48;

        private int maxHeight = 140;

        public event EventHandler SelectedColorChanged;

        public event EventHandler EditModeChanged;

        public int InitialHeight => minHeight;

        public Color SelectedColor
        {
            get
            {
                // A negative index returns the typed color. Otherwise the slider's own
                // ColorMapIndex picks the list entry, and alpha is dropped.
                if (_colorMapIndex < 0)
                {
                    return _userDefinedColor;
                }
                else
                {
                    LedColor c = colorSlider.ColorMap?.ColorList[colorSlider.ColorMapIndex];

                    return c != null ? Color.FromArgb(c.R, c.G, c.B) : Color.Transparent;
                }
            }

            set
            {
                if (colorSlider.ColorMap == null) return;

                // The boxes are filled before the map lookup, so they show the value even when it
                // matches no map entry.
                sgTextBoxRedValue.CurrentValue = value.R.ToString();
                sgTextBoxGreenValue.CurrentValue = value.G.ToString();
                sgTextBoxBlueValue.CurrentValue = value.B.ToString();

                // Only an exact RGB match counts. For example, (10, 20, 30) with no such entry
                // becomes the user-defined color, sets index -1 and expands the control.
                var cm = colorSlider.ColorMap.ColorList.FirstOrDefault(c => c.R == value.R && c.G == value.G && c.B == value.B);

                if (cm == null)
                {
                    _userDefinedColor = value;
                    ColorMapIndex = -1;

                    if (!_advancedMode)
                        ToggleEditMode();
                }
                else
                {
                    // A matching entry is selected by its Id, and the control collapses back to
                    // slider mode.
                    ColorMapIndex = cm.Id;
                    if (_advancedMode)
                        ToggleEditMode();
                }
            }
        }

        /// <summary>
        /// Reads the slider's Maximum, which the designer sets to 100.
        /// </summary>
        public int NumberOfColors => (int)colorSlider.Maximum;

        public int ColorMapIndex
        {
            get
            {
                return _colorMapIndex;
            }

            set
            {
                _colorMapIndex = value;

                // Only non-negative indexes reach the slider. For -1 the slider keeps its
                // position, so the event is raised here instead.
                if (_colorMapIndex > -1)
                {
                    colorSlider.ColorMapIndex = value;
                }
                else if (_notifySelectedColorChanged)
                {
                    SelectedColorChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public ColorPicker()
        {
            InitializeComponent();

            // Each slider move copies the entry's RGB into the boxes and adopts the slider's
            // index, and it flags every part as changed only after Initialize has run.
            colorSlider.ValueChanged += delegate (object s, EventArgs e)
            {
                sgTextBoxRedValue.CurrentValue = SelectedColor.R.ToString();
                sgTextBoxGreenValue.CurrentValue = SelectedColor.G.ToString();
                sgTextBoxBlueValue.CurrentValue = SelectedColor.B.ToString();
                _colorMapIndex = colorSlider.ColorMapIndex;

                if (_notifySelectedColorChanged)
                {
                    SetChangedFlag(true, true, true, true);

                    SelectedColorChanged?.Invoke(this, new EventArgs());
                }
            };

            this.Height = minHeight;
        }

        public void SetColorMap(LedColorMap map)
        {
            colorSlider.ColorMap = map;
        }

        public void SetLabels(string red, string green, string blue)
        {
            sgTextBoxRedValue.Label = red;
            sgTextBoxGreenValue.Label = green;
            sgTextBoxBlueValue.Label = blue;
        }

        public void Initialize(int colorMapIndex)
        {
            // The flag is cleared around the assignment so the initial value is not reported as a
            // user change. The boxes are then reset to unchanged.
            _notifySelectedColorChanged = false;

            ColorMapIndex = colorMapIndex;

            sgTextBoxRedValue.State = State.unchanged;
            sgTextBoxGreenValue.State = State.unchanged;
            sgTextBoxBlueValue.State = State.unchanged;

            _notifySelectedColorChanged = true;
        }

        public void Initialize(Color selectedColor)
        {
            _notifySelectedColorChanged = false;

            SelectedColor = selectedColor;

            sgTextBoxRedValue.State = State.unchanged;
            sgTextBoxGreenValue.State = State.unchanged;
            sgTextBoxBlueValue.State = State.unchanged;

            _notifySelectedColorChanged = true;
        }

        /// <summary>
        /// The slider marker is an icon's visibility, while each box reflects its flag through its
        /// State.
        /// </summary>
        public void SetChangedFlag(bool isSliderChanged, bool isRedChanged, bool isGreenChanged, bool isBlueChanged)
        {
            pictureBoxSliderModified.Visible = isSliderChanged;

            sgTextBoxRedValue.State = isRedChanged ? State.changed : State.unchanged;
            sgTextBoxGreenValue.State = isGreenChanged ? State.changed : State.unchanged;
            sgTextBoxBlueValue.State = isBlueChanged ? State.changed : State.unchanged;
        }

        private void ToggleEditMode()
        {
            // Collapsing re-enables the slider and hides the boxes, and expanding does the
            // reverse. The chevron image shows which way the next click goes.
            if (_advancedMode)
            {
                pictureBoxButton.Image = Resource.chevron_down48;
                colorSlider.Enabled = true;
                sgTextBoxRedValue.Visible = false;
                sgTextBoxGreenValue.Visible = false;
                sgTextBoxBlueValue.Visible = false;
                this.Height = minHeight;
            }
            else
            {
                pictureBoxButton.Image = Resource.chevron_up48;
                colorSlider.Enabled = false;
                sgTextBoxRedValue.Visible = true;
                sgTextBoxGreenValue.Visible = true;
                sgTextBoxBlueValue.Visible = true;
                this.Height = maxHeight;
            }
            _advancedMode = !_advancedMode;

            EditModeChanged?.Invoke(this, new EventArgs());
        }

        private void pictureBoxButton_Click(object sender, EventArgs e)
        {
            ToggleEditMode();

            // Expanding keeps the current color. Collapsing snaps the selection to the map entry
            // under the slider's Value, so a typed color that is not in the map is replaced.
            if (_advancedMode)
                return;

            if ((int)colorSlider.Value >= 0)
            {
                LedColor c = colorSlider.ColorMap?.ColorList[(int)colorSlider.Value];

                if (c != null)
                {
                    // Boxes are rewritten and changes reported only when the entry under the
                    // slider differs from the current selection.
                    if (_colorMapIndex != c.Id)
                    {
                        _colorMapIndex = c.Id;

                        sgTextBoxRedValue.CurrentValue = SelectedColor.R.ToString();
                        sgTextBoxGreenValue.CurrentValue = SelectedColor.G.ToString();
                        sgTextBoxBlueValue.CurrentValue = SelectedColor.B.ToString();

                        if (_notifySelectedColorChanged)
                        {
                            SetChangedFlag(true, true, true, true);

                            SelectedColorChanged?.Invoke(this, new EventArgs());
                        }
                    }
                }
            }
        }

        private void sgTextBoxValues_ValueChanged(object sender, EventArgs e)
        {
            sgTextBox source = sender as sgTextBox;

            // Clamps the edited box to 0..255: an empty box or "-5" becomes "0" and "300" becomes
            // "255".
            if (source.CurrentValue == string.Empty || DtmMethodsBase.IntParse(source.CurrentValue) < 0)
            {
                source.CurrentValue = "0";
            }
            else if (DtmMethodsBase.IntParse(source.CurrentValue) > 255)
            {
                source.CurrentValue = "255";
            }

            int red = DtmMethodsBase.IntParse(sgTextBoxRedValue.CurrentValue);
            int green = DtmMethodsBase.IntParse(sgTextBoxGreenValue.CurrentValue);
            int blue = DtmMethodsBase.IntParse(sgTextBoxBlueValue.CurrentValue);
            // The same exact-match lookup as the SelectedColor setter, but this one does not
            // change the edit mode.
            var cm = colorSlider.ColorMap.ColorList.FirstOrDefault(c => c.R == red && c.G == green && c.B == blue);

            if (cm == null)
            {
                _userDefinedColor = Color.FromArgb(red, green, blue);
                ColorMapIndex = -1;
            }
            else
            {
                ColorMapIndex = cm.Id;
            }

            // Only the edited box is marked changed, while the slider marker is shown on any edit.
            source.State = State.changed;
            pictureBoxSliderModified.Visible = true;
        }

        private void ColorPicker_Resize(object sender, EventArgs e)
        {
            // The slider stretches from tab stop 2 to tab stop 11 but never narrows below 10
            // pixels, and the toggle button sits 30 pixels past tab stop 11.
            int[] tabPositions = sgBaseControl.GetTabPositions(this.Width, this.Height);

            colorSlider.Left = tabPositions[2];
            int w = tabPositions[11] - tabPositions[2];

            if (w < 10)
                w = 10;

            colorSlider.Width = w;
            pictureBoxButton.Left = tabPositions[11] + 30;
        }
    }
}
