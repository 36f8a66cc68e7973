/*
 * Lets the user set up to five colour ranges (operating states) over a measuring range. Each range
 * has an upper limit, a colour choice, an optional custom RGB colour and a blink flag, and a
 * header picture shows all ranges together. The constructor groups the designer's controls into
 * parallel arrays indexed 0 to 4 and tags each control with its index so that shared handlers can
 * find its row. AddInitialisation must run before any refresh, because it builds arg, the range
 * limits, the variable bindings and the picture generator. After that, every edit writes to device
 * variables and notifies the host, then UpdateControls (values, states, visibility) and
 * ResizeControls (vertical stacking, widths, minimal size) bring the page up to date.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
    public partial class DisplayMetV2OperatingStatesPage : specialPagePict
    {
        /// <summary>
        /// Loaded from LedColors.xml in AddInitialisation and passed to every colour picker.
        /// </summary>
        LedColorMap colorMap;
        /// <summary>
        /// Bundles device data, context, dictionary, block 0 and the parameter list; UpdateColorBox
        /// and UpdateHeaderImage use it, so they need AddInitialisation to have run first.
        /// </summary>
        DtmMethodArgument arg;
        /// <summary>
        /// Stays null until AddInitialisation creates it; UpdateHeaderImage checks for null and
        /// skips drawing until then.
        /// </summary>
        PictureGeneratorDisplayArea pictGen = null;

        /// <summary>
        /// Parallel arrays: index n refers to the same row, numbered n+1, in all six arrays, and
        /// the Get*Name helpers use the same numbering, so every array must keep maxAreas entries
        /// in row order.
        /// </summary>
        sgDropdownListAssistent[] sgColors;
        sgCheckboxAssistent[] sgBlink;
        sgTextBoxAssistent[] sgRanges;
        sgLabel[] sgLabels;
        ColorPicker[] colorPickers;
        PictureBox[] colorPictureBoxes;

        /// <summary>
        /// Number of ranges, read as ColourSelectionRangeCount + 1; for example, a count of 2 gives
        /// 3 ranges.
        /// </summary>
        int nAreas = 0;
        /// <summary>
        /// Set in AddInitialisation and swapped there if needed so that min &lt;= max;
        /// RemoveOverlapping clamps to these limits and the last row displays the max.
        /// </summary>
        double measureRangeMax=0;
        double measureRangeMin=0;
        /// <summary>
        /// Width at the last relayout, so OnResize skips changes that only affect height.
        /// </summary>
        int currentWidth = 0;
        
        /// <summary>
        /// Bounds every loop over the rows; each array holds exactly this many controls.
        /// </summary>
        const int maxAreas = 5;

        public DisplayMetV2OperatingStatesPage()
        {
            InitializeComponent();

            // Built after InitializeComponent, because the designer fields are still null before
            // that call.
            this.sgLabels = new sgLabel[] { sgLabel1, sgLabel2, sgLabel3, sgLabel4, sgLabel5 };
            this.sgRanges = new sgTextBoxAssistent[] { sgBorder1, sgBorder2, sgBorder3, sgBorder4, sgBorder5 };
            this.sgColors = new sgDropdownListAssistent[] { sgColor1, sgColor2, sgColor3, sgColor4, sgColor5 };
            this.colorPickers = new ColorPicker[] { colorPicker1, colorPicker2, colorPicker3, colorPicker4, colorPicker5 };
            this.colorPictureBoxes = new PictureBox[] { pictureBoxColor1, pictureBoxColor2, pictureBoxColor3, pictureBoxColor4, pictureBoxColor5 };
            this.sgBlink = new sgCheckboxAssistent[] { sgColourSelectionBlinkingRange1, sgColourSelectionBlinkingRange2, sgColourSelectionBlinkingRange3, sgColourSelectionBlinkingRange4, sgColourSelectionBlinkingRange5 };

            // Tag = n lets the shared handlers recover the row by casting Tag to int; with Right
            // anchoring removed, widths change only where AddInitialisation and ResizeControls set
            // them.
            for (int n = 0; n < maxAreas; n++)
            {
                this.sgLabels[n].Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.colorPickers[n].Anchor=AnchorStyles.Top|AnchorStyles.Left;
                this.colorPickers[n].Tag = n;
                this.colorPickers[n].SelectedColorChanged += new EventHandler(ColorPicker_SelectedColorChanged);
                // Whenever a picker's edit mode toggles, the column is restacked so the rows below
                // it move.
                this.colorPickers[n].EditModeChanged += new EventHandler(ColorPicker_SizeChanged);
                this.colorPickers[n].Height = this.colorPickers[n].InitialHeight;

                this.sgRanges[n].Tag = n;
                this.sgRanges[n].Anchor = AnchorStyles.Top|AnchorStyles.Left;
                this.sgRanges[n].ValueChanged += new EventHandler(Range_ValueChanged);
                this.sgRanges[n].Leave += new EventHandler(Range_LostFocus);
                this.sgBlink[n].Tag = n;
                this.sgBlink[n].Anchor = AnchorStyles.Top|AnchorStyles.Left;
                this.sgBlink[n].ValueChanged += new EventHandler(sgBlink_ValueChanged);
                this.sgColors[n].Tag = n;
                this.sgColors[n].Anchor = AnchorStyles.Top|AnchorStyles.Left;
                this.sgColors[n].ValueChanged += new EventHandler(ColorSelect_ValueChanged);
                this.colorPictureBoxes[n].Anchor = AnchorStyles.Top |AnchorStyles.Left;

            }
        }

        /// <summary>
        /// Only relays out the page; no variable changes here.
        /// </summary>
        void ColorPicker_SizeChanged(object sender, EventArgs e)
        {
            ResizeControls();
        }
         

        /// <summary>
        /// Runs once device data, dictionary and context are available; arg has to be built before
        /// the function object and the variable writes that follow.
        /// </summary>
        protected override bool AddInitialisation()
        {
            minimalSize = new Size(544,600);
            blockNo = 0;
            this.setHelpId(this.Controls);
            arg = new DtmMethodArgument(devData, context, dictionary, this.blockNo, this.paramList);
            // The function namespace of the context must resolve to a MetV2Functions instance, or
            // this cast throws InvalidCastException.
            MetV2Functions func = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            colorMap = CreateColorMap();
            this.SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId));

            // Format info, unit and limits for the upper values are written into variables before
            // the row controls are initialised in the loop below.
            arg.Variables.GetVariable("ColourSelectionUpperValueFormatInfo").ValueInt = func.DisplayOperatingStateFormatInfo(arg);
            arg.Variables.GetVariable("ColourSelectionUpperValueUnit").ValueStr = func.DisplayOperatingStateUnit(arg);
            measureRangeMin = func.DisplayOperatingStateRangeMin(arg);
            measureRangeMax = func.DisplayOperatingStateRangeMax(arg);

            // Makes min <= max; for example, min 100 and max 0 become min 0 and max 100.
            if (measureRangeMin > measureRangeMax)
            {
                double swap = measureRangeMin;
                measureRangeMin = measureRangeMax;
                measureRangeMax = swap;
            }
            arg.Variables.GetVariable("ColourSelectionUpperValueRangeMin").ValueDbl = measureRangeMin;
            arg.Variables.GetVariable("ColourSelectionUpperValueRangeMax").ValueDbl = measureRangeMax;


            // nAreas is derived from the same variable the dropdown is bound to, adding 1.
            sgNumberOfAreas.Initialize("ColourSelectionRangeCount", arg);
            nAreas = devData.GetVariable("ColourSelectionRangeCount").ValueInt + 1;

            // Each row is bound to its device variables by the names for row n+1, so index 4 binds
            // to the variables ending in "End"; pickers are set one pixel narrower than the page.
            for (int n = 0; n < maxAreas; n++)
            {
                sgLabels[n].Width = this.Width;
                sgRanges[n].Width = this.Width;
                sgColors[n].Width = this.Width;
                sgBlink[n].Width = this.Width;


                colorPickers[n].Width = this.Width-1;
                colorPickers[n].Height = colorPickers[n].InitialHeight;
                colorPickers[n].Left = 0;
                colorPickers[n].SetColorMap(colorMap);
                colorPickers[n].SetLabels(dictionary.Text("DevB_vdsID_488"), dictionary.Text("DevB_vdsID_486"), dictionary.Text("DevB_vdsID_487"));

                sgRanges[n].Initialize(GetUpperRangeValueName(n+1), arg);
                sgColors[n].Initialize(GetColorSelectionRangeName(n+1), arg);

                // Overrides the 26x26 designer size of every swatch.
                colorPictureBoxes[n].Size = new Size(20,20);

                sgRanges[n].Label = dictionary.Text("DevA_sId_200707_090234");
                sgColors[n].Label = dictionary.Text("DevA_sId_180515_084638");

                sgBlink[n].Initialize(GetBlinkRangeName(n+1), arg);
                sgBlink[n].Label = dictionary.Text("DevC_sId_201103_133148");
                sgBlink[n].Indent = Indent.MostInner;

             }

            // The label of the last row is replaced in UpdateControls with the range count
            // appended.
            sgLabels[0].Label = dictionary.Text("DevA_sId_200616_125419");
            sgLabels[1].Label = dictionary.Text("DevA_sId_200616_134627");
            sgLabels[2].Label = dictionary.Text("DevA_sId_200616_134811");
            sgLabels[3].Label = dictionary.Text("DevA_sId_200616_134927");
            sgLabels[4].Label = dictionary.Text("DevA_sId_180515_084210");

            // The percent scale is flagged as difference measurement only when ColourBaseBlockNo
            // equals 3.
            pictGen = new PictureGeneratorDisplayArea() { ShowPercentScale=true, PercentScaleDiffMeasurement=arg.Variables.GetVariable("ColourBaseBlockNo").ValueInt ==3};
            // Bitmaps are read from the Bitmaps folder under the DTM path.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
      
            // UpdateControls runs first so that visibility and CurrentValueId are current when
            // ResizeControls stacks the rows.
            UpdateControls();
            ResizeControls();
            return true;
        }


        /// <summary>
        /// Rows 1 to 4 map to numbered variables and row 5 to the "End" variable, for example
        /// GetBlinkRangeName(3) gives "ColourSelectionBlinkingRange3" and GetBlinkRangeName(5)
        /// gives "ColourSelectionBlinkingRangeEnd"; the three helpers below follow the same rule.
        /// </summary>
        string GetBlinkRangeName(int i)
        {
            if (i == 5)
            {
                return "ColourSelectionBlinkingRangeEnd";
            }
            else return string.Format("ColourSelectionBlinkingRange{0}", i);
        }
        string GetColorSelectionRangeName(int i)
        {
            if (i == 5)
            {
                return "ColourSelectionRangeEnd";
            }
            else return string.Format("ColourSelectionRange{0}", i);
        }

        string GetUpperRangeValueName(int i)
        {
            if (i == 5)
            {
                return "ColourSelectionUpperValueRangeEnd";
            }
            else return string.Format("ColourSelectionUpperValueRange{0}", i);
        }
      
        string GetColourRgbValueRangeName(int i)
        {
            if (i == 5)
            {
                return "ColourRgbValueRangeEnd";
            }
            else return string.Format("ColourRgbValueRange{0}", i);
        }

        /// <summary>
        /// Nothing is done on apply; the handlers already write each change to its variable when it
        /// is edited.
        /// </summary>
        protected override bool onApply()
        {
            return true;
        }

        /// <summary>
        /// Refreshes the values, states and visibility of every row and the header image from the
        /// device variables; it moves only the swatches, and vertical placement is left to
        /// ResizeControls.
        /// </summary>
        void UpdateControls()
        {

            // Tab positions come from the size of the count dropdown; entry 11 places each colour
            // swatch.
            int[] positions = sgBaseControl.GetTabPositions(sgNumberOfAreas.Width, sgNumberOfAreas.Height);
            sgNumberOfAreas.UpdateLabel();
            sgNumberOfAreas.UpdateValue();
            sgNumberOfAreas.UpdateState();

            UpdateHeaderImage();

            for (int n = 0; n < maxAreas; n++)
            {
                // For example, nAreas = 3 shows rows 0, 1 and 4, and nAreas = 1 shows only row 4.
                bool showControl = n < nAreas - 1 || n==4;
                //not the first is visible if at least 2 areas, third if 3 areas, 4th if 4 areas etc, 5 always

                if (showControl)
                {
                    sgRanges[n].UpdateValue();
                    sgColors[n].UpdateValue();


                    sgRanges[n].UpdateState();
                    sgColors[n].UpdateState();

                    // Only rows below nAreas - 1 are editable; row 4 is always disabled and
                    // displays measureRangeMax, formatted with its own FormatInfo, as its upper
                    // limit.
                    sgRanges[n].Enabled = n < nAreas - 1;
                    if (n == maxAreas-1)
                    {
                        sgRanges[n].CurrentValue = DocumentationUtil.FormattedValue(this.measureRangeMax, sgRanges[n].FormatInfo);
                    }

                    sgBlink[n].UpdateValue();
                    sgBlink[n].UpdateState();

                    UpdateColorBox(n);

                }
                // Hidden rows still have their swatch repositioned below.
                sgLabels[n].Visible=showControl;
                sgColors[n].Visible = showControl;
                sgRanges[n].Visible = showControl;
                colorPictureBoxes[n].Visible = showControl;
                colorPictureBoxes[n].Top = sgColors[n].Top;
                colorPictureBoxes[n].Left = positions[11]+5;

                // CurrentValueId 0 is the userdefined selection; the picker is loaded from this
                // row's _Red, _Green and _Blue variables, and the changed flag is set if any
                // channel has Modified == 1, with each channel also flagged on its own.
                if (showControl && sgColors[n].CurrentValueId == 0)
                {
                    colorPickers[n].Visible = true;
                    InstanceVariable redVar = devData.GetVariable(GetColourRgbValueRangeName(n + 1) + "_Red");
                    InstanceVariable greenVar = devData.GetVariable(GetColourRgbValueRangeName(n + 1) + "_Green");
                    InstanceVariable blueVar = devData.GetVariable(GetColourRgbValueRangeName(n + 1) + "_Blue");
                    colorPickers[n].Initialize( Color.FromArgb(redVar.ValueInt, greenVar.ValueInt, blueVar.ValueInt));
                    colorPickers[n].SetChangedFlag((redVar.Modified == 1 || greenVar.Modified == 1) || blueVar.Modified == 1, redVar.Modified == 1, greenVar.Modified == 1, blueVar.Modified == 1);
                    
                }
                else
                {
                    colorPickers[n].Visible = false;
                }

                // The blink checkbox is hidden for hidden rows and when the selection is 7, the
                // blanking value.
                if (showControl && sgColors[n].CurrentValueId != 7) sgBlink[n].Visible = true;
                else sgBlink[n].Visible = false;
                    

                if (showControl)
                {
                    UpdateColorBox(n);
                }
            }
            // Appends the range count to the last row's label, for example nAreas 3 gives the text
            // followed by " 3".
            sgLabels[4].Label=string.Format("{0} {1}",dictionary.Text("DevA_sId_180515_084210"),nAreas);
        }

        /// <summary>
        /// Palette selections get their RGB values from the functions object, userdefined takes the
        /// picker's SelectedColor, and blanking or unknown values leave -1; any channel outside 0
        /// to 255 makes the swatch fall back to SystemColors.Control.
        /// </summary>
        void UpdateColorBox(int i)
        {
            int r=-1;
            int g=-1;
            int b = -1;
            MetV2Functions func = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            switch (arg.Variables.GetVariable(GetColorSelectionRangeName(i + 1)).ValueInt)
            { 
                case (int)ColourSelection.black:
                case (int)ColourSelection.red:
                case (int)ColourSelection.orange:
                case (int)ColourSelection.yellow:
                case (int)ColourSelection.green:
                case (int)ColourSelection.blue:
                    int selection = arg.Variables.GetVariable(GetColorSelectionRangeName(i + 1)).ValueInt;
                    r = func.GetColourSelectionListColour(selection, "red");
                    g = func.GetColourSelectionListColour(selection, "green");
                    b = func.GetColourSelectionListColour(selection, "blue");
                    break;
                case (int)ColourSelection.userdefined:
                    r = colorPickers[i].SelectedColor.R;
                    g = colorPickers[i].SelectedColor.G;
                    b = colorPickers[i].SelectedColor.B;
                    break;
                case (int)ColourSelection.blanking:
                default:
                    break;
            }

            if (r >= 0 && r <= 255 && g >= 0 && g <= 255 && b >= 0 && b <= 255) colorPictureBoxes[i].BackColor = Color.FromArgb(r, g, b);
            else colorPictureBoxes[i].BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Deserialises xml\LedColors.xml under the DTM path into the colour map shared by the
        /// pickers.
        /// </summary>
        LedColorMap CreateColorMap()
        {
            return (LedColorMap)GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, "xml\\LedColors.xml"), typeof(LedColorMap));
        }

        /// <summary>
        /// Redraws the header picture from the current limits, thresholds 1 to 4 and range colours;
        /// it does nothing before pictGen exists.
        /// </summary>
        void UpdateHeaderImage()
        {
            if (pictGen != null)
            {
                // The count is read from the variable here, and NumberOfRanges is kept at 1 or
                // more.
                int areas = arg.Variables.GetVariable("ColourSelectionRangeCount").ValueInt + 1;
                pictGen.NumberOfRanges = areas > 1 ? areas : 1;
                this.pictGen.MeasuringRangeMin = this.measureRangeMin;
                this.pictGen.MeasuringRangeMax = this.measureRangeMax;
                this.pictGen.PhysicalValueUnit = arg.Variables.GetVariable("ColourSelectionUpperValueUnit").ValueStr;

                this.pictGen.Threshold1 = arg.Variables.GetVariable(GetUpperRangeValueName(1)).ValueDbl;
                this.pictGen.Threshold2 = arg.Variables.GetVariable(GetUpperRangeValueName(2)).ValueDbl;
                this.pictGen.Threshold3 = arg.Variables.GetVariable(GetUpperRangeValueName(3)).ValueDbl;
                this.pictGen.Threshold4 = arg.Variables.GetVariable(GetUpperRangeValueName(4)).ValueDbl;

                MetV2Functions func = (MetV2Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                // areaNumber counts up with each block entered, so nAreas = 3 fills Range1 to
                // Range3 with area numbers 1, 2 and 3.
                int areaNumber = 1;
                if (this.nAreas >= 1)
                    {
                        // The casts to byte are unchecked by default, so a colour value outside 0
                        // to 255 wraps around, for example 256 becomes 0.
                        this.pictGen.Range1Color_R = (byte)func.GetRangeColour(arg, areaNumber, "red", this.nAreas);
                        this.pictGen.Range1Color_G = (byte)func.GetRangeColour(arg, areaNumber, "green", this.nAreas);
                        this.pictGen.Range1Color_B = (byte)func.GetRangeColour(arg, areaNumber, "blue", this.nAreas);
                        this.pictGen.Range1UseColor = true;
                        areaNumber++;
                    }

                    if (this.nAreas >= 2)
                    {
                        this.pictGen.Range2Color_R = (byte)func.GetRangeColour(arg, areaNumber, "red", this.nAreas);
                        this.pictGen.Range2Color_G = (byte)func.GetRangeColour(arg, areaNumber, "green", this.nAreas);
                        this.pictGen.Range2Color_B = (byte)func.GetRangeColour(arg, areaNumber, "blue", this.nAreas);
                        this.pictGen.Range2UseColor = true;
                        areaNumber++;
                    }

                    if (this.nAreas >= 3)
                    {
                        this.pictGen.Range3Color_R = (byte)func.GetRangeColour(arg, areaNumber, "red", this.nAreas);
                        this.pictGen.Range3Color_G = (byte)func.GetRangeColour(arg, areaNumber, "green", this.nAreas);
                        this.pictGen.Range3Color_B = (byte)func.GetRangeColour(arg, areaNumber, "blue", this.nAreas);
                        this.pictGen.Range3UseColor = true;
                        areaNumber++;
                    }

                    if (this.nAreas >= 4)
                    {
                        this.pictGen.Range4Color_R = (byte)func.GetRangeColour(arg, areaNumber, "red", this.nAreas);
                        this.pictGen.Range4Color_G = (byte)func.GetRangeColour(arg, areaNumber, "green", this.nAreas);
                        this.pictGen.Range4Color_B = (byte)func.GetRangeColour(arg, areaNumber, "blue", this.nAreas);
                        this.pictGen.Range4UseColor = true;
                        areaNumber++;
                    }

                    if (this.nAreas >= 5)
                    {
                        this.pictGen.Range5Color_R = (byte)func.GetRangeColour(arg, areaNumber, "red", this.nAreas);
                        this.pictGen.Range5Color_G = (byte)func.GetRangeColour(arg, areaNumber, "green", this.nAreas);
                        this.pictGen.Range5Color_B = (byte)func.GetRangeColour(arg, areaNumber, "blue", this.nAreas);
                        this.pictGen.Range5UseColor = true;
                    }
                    this.pictGen.RangesOutlineColor = Color.Black;

                    this.pictureHeader.Image = this.pictGen.GetPicture("");
               
            }
        }


        #region Event
  
        /// <summary>
        /// nAreas is re-read from the variable after the control's OnValueChanged runs; both
        /// refresh passes follow because row visibility and stacking depend on nAreas.
        /// </summary>
        void sgNumberOfAreas_ValueChanged(object sender, EventArgs e)
        {
            sgNumberOfAreas.OnValueChanged();
            nAreas = devData.GetVariable("ColourSelectionRangeCount").ValueInt + 1;
            UpdateControls();
            ResizeControls();
            host.OnParameterChanged(false);
        }

        /// <summary>
        /// The row comes from the Tag set in the constructor; only channels that differ from the
        /// stored value get SetOfflineValue, then the swatch and header are redrawn.
        /// </summary>
        void ColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            int index = (int)((ColorPicker)sender).Tag;
            Color selectedColor = colorPickers[index].SelectedColor;
            InstanceVariable redVar = devData.GetVariable(GetColourRgbValueRangeName(index + 1) + "_Red");
            InstanceVariable greenVar = devData.GetVariable(GetColourRgbValueRangeName(index + 1) + "_Green");
            InstanceVariable blueVar = devData.GetVariable(GetColourRgbValueRangeName(index + 1) + "_Blue");
            if (redVar.ValueInt != selectedColor.R) redVar.SetOfflineValue(selectedColor.R);
            if (greenVar.ValueInt != selectedColor.G) greenVar.SetOfflineValue(selectedColor.G);
            if (blueVar.ValueInt != selectedColor.B) blueVar.SetOfflineValue(selectedColor.B);
            UpdateColorBox(index);
            UpdateHeaderImage();
            host.OnParameterChanged(false);
        }

        /// <summary>
        /// Only commits the value and notifies the host; clamping and ordering happen when focus
        /// leaves the field.
        /// </summary>
        void Range_ValueChanged(object sender, EventArgs e)
        {
            if (sender is sgTextBoxAssistent)
            {
                int index = (int)((sgTextBoxAssistent)sender).Tag;
                sgRanges[index].OnValueChanged();
                host.OnParameterChanged(false);
            }
        }

        /// <summary>
        /// After editing, the value is clamped and the other thresholds are pushed into order, then
        /// UpdateControls shows the adjusted values.
        /// </summary>
        void Range_LostFocus(object sender, EventArgs e)
        {
            if (sender is sgTextBoxAssistent)
            {
                int index = (int)((sgTextBoxAssistent)sender).Tag;
                RemoveOverlapping(((sgTextBoxAssistent)sender).ParameterId);
                this.UpdateControls();
            }
        }

        /// <summary>
        /// A new colour selection can show or hide the picker and the blink checkbox, so both
        /// refresh passes run.
        /// </summary>
        void ColorSelect_ValueChanged(object sender, EventArgs e)
        {
            int index = (int)((sgDropdownListAssistent)sender).Tag;
            sgColors[index].OnValueChanged();
            host.OnParameterChanged(false);

            UpdateControls();
            ResizeControls();
        }

        void sgBlink_ValueChanged(object sender, EventArgs e)
        {
            int index = (int)((sgCheckboxAssistent)sender).Tag;
            sgBlink[index].OnValueChanged();
            host.OnParameterChanged(false);

            UpdateControls();
            ResizeControls();
        }


        /// <summary>
        /// After the values are refreshed, the change markers of every picker are cleared.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            UpdateControls();
            for (int n = 0; n < maxAreas; n++)
            { 
                colorPickers[n].SetChangedFlag(false, false, false, false);
            }
        }


        /// <summary>
        /// First clamps the edited threshold to [min, max], for example 150 with max 100 becomes
        /// 100. It then moves the other thresholds so that 1 &lt;= 2 &lt;= 3 &lt;= 4 holds around
        /// the edited one; for example, with 10, 20, 30, 40 and #2 set to 35, #3 is raised to 35
        /// and the result is 10, 35, 35, 40.
        /// </summary>
        void RemoveOverlapping(string parameterId)
        {
            InstanceVariable currentVar = devData.GetVariable(parameterId);
            
            if (currentVar.ValueDbl >this.measureRangeMax) 
            {
                currentVar.SetOfflineValue(this.measureRangeMax);
            }

            if (currentVar.ValueDbl < this.measureRangeMin)
            {
                currentVar.SetOfflineValue(this.measureRangeMin);
            }

            InstanceVariable area1 = devData.GetVariable(GetUpperRangeValueName(1));
            InstanceVariable area2 = devData.GetVariable(GetUpperRangeValueName(2));
            InstanceVariable area3 = devData.GetVariable(GetUpperRangeValueName(3));
            InstanceVariable area4 = devData.GetVariable(GetUpperRangeValueName(4));

            

            // Each branch compares only the edited threshold with the others; equal neighbours are
            // left as they are.
            if (parameterId == GetUpperRangeValueName(1))
            {
                if (currentVar.ValueDbl > area2.ValueDbl)
                {
                    area2.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl > area3.ValueDbl)
                {
                    area3.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl > area4.ValueDbl)
                {
                    area4.SetOfflineValue(currentVar.ValueDbl);
                }
            }
            if (parameterId == GetUpperRangeValueName(2))
            {
                if (currentVar.ValueDbl > area3.ValueDbl)
                {
                    area3.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl > area4.ValueDbl)
                {
                    area4.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl < area1.ValueDbl)
                {
                    area1.SetOfflineValue(currentVar.ValueDbl);
                }
            }
            if (parameterId == GetUpperRangeValueName(3))
            {
                if (currentVar.ValueDbl > area4.ValueDbl)
                {
                    area4.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl < area2.ValueDbl)
                {
                    area2.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl < area1.ValueDbl)
                {
                    area1.SetOfflineValue(currentVar.ValueDbl);
                }
            }
            if (parameterId == GetUpperRangeValueName(4))
            {
                if (currentVar.ValueDbl < area3.ValueDbl)
                {
                    area3.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl < area2.ValueDbl)
                {
                    area2.SetOfflineValue(currentVar.ValueDbl);
                }
                if (currentVar.ValueDbl < area1.ValueDbl)
                {
                    area1.SetOfflineValue(currentVar.ValueDbl);
                }
            }
        }

        #endregion


        /// <summary>
        /// Detaches the picker colour, range value, range leave and colour-selection handlers
        /// before the base release.
        /// </summary>
        public override void Release()
        {
            for (int n = 0; n < maxAreas; n++)
            { 
                this.colorPickers[n].SelectedColorChanged-=new EventHandler(ColorPicker_SelectedColorChanged);
                this.sgRanges[n].ValueChanged -= new EventHandler(Range_ValueChanged);
                this.sgColors[n].ValueChanged -= new EventHandler(ColorSelect_ValueChanged);
                this.sgRanges[n].Leave -= new EventHandler(Range_LostFocus);

            }
            
            base.Release();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only a change of width triggers relayout; currentWidth records the width it was done
            // for.
            if (currentWidth != this.Width)
            {
                ResizeControls();
                currentWidth = this.Width;
            }
        }

        /// <summary>
        /// Stacks the visible rows from the top at 10 pixels and clamps the width to
        /// [minimalSize.Width, FieldsMaxWidth]; for example, a panel 400 wide with a minimal width
        /// of 544 is laid out at 544.
        /// </summary>
        void ResizeControls()
        { 
            // OnResize can call this before the constructor has built the row arrays.
            if (sgLabels != null)
            {
                int width = this.panelParameter.Width;
                if (width < minimalSize.Width) width = minimalSize.Width;
                if (width > ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMaxWidth) width = ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.SpecialPage.FieldsMaxWidth;

                int top = 10;

                this.sgNumberOfAreas.Top = top;
                top = top + this.sgNumberOfAreas.Height;

                for (int n = 0; n < maxAreas; n++)
                {
                    // Must match the visibility rule in UpdateControls, or hidden rows would take
                    // up space.
                    bool showControl = n < nAreas - 1 || n==4;
                    if (showControl)
                    {
                        // Each row is stacked as label, range field +5, colour field +5, picker +8
                        // if userdefined, blink checkbox unless blanking, then a 16-pixel gap.
                        sgLabels[n].Top = top;
                        top = top + sgLabels[n].Height;
                        sgRanges[n].Top = top;
                        top = top + sgRanges[n].Height + 5;
                        sgColors[n].Top = top;
                        
                        top = top + sgColors[n].Height + 5 ;
                        if ( showControl && sgColors[n].CurrentValueId == 0)
                        {
                            //mod, user defined, show color
                            colorPickers[n].Top = top;
                            top = top + colorPickers[n].Height + 8;
                        }
                        if ( showControl && sgColors[n].CurrentValueId != 7)
                        {
                            sgBlink[n].Top = top;
                            top = top + sgBlink[n].Height;
                        }
                        

                        // Widths are updated only for visible rows.
                        colorPickers[n].Width = width;
                        sgRanges[n].Width = width;
                        sgColors[n].Width = width;

                        sgBlink[n].Width = width;

                        top = top + 16;
                    }

                }
                this.sgNumberOfAreas.Width = width;

                int[] positions = sgBaseControl.GetTabPositions(sgNumberOfAreas.Width, sgNumberOfAreas.Height);
                // Swatches of hidden rows are aligned as well, using their colour field's last
                // Top.
                for (int n = 0; n < maxAreas; n++)
                {
                    colorPictureBoxes[n].Top = sgColors[n].Top;
                    colorPictureBoxes[n].Left = positions[11] + 5;
                }

                // For example, top 400 with a 40-high header panel and a 100-high picture gives
                // 540; OnMinimalSizeChanged fires only when this differs from the current minimal
                // height.
                int newHeight = top + pnlHd.Height + this.pictureHeader.Height;
                if (minimalSize.Height != newHeight)
                {
                    this.minimalSize.Height = newHeight;
                    OnMinimalSizeChanged();
                }
            }
        }

        // Values of ColourSelectionRange*: 0 takes the picker colour, 1..6 are the palette entries
        // of GetColourSelectionListColour, 7 blanks the range.
        private enum ColourSelection { userdefined = 0, red = 1, orange = 2, black = 3, green = 4, blue = 5, yellow = 6, blanking = 7 }
    }
}
