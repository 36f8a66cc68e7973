/*
 * Edits the LED colour ranges that a device shows along its measuring range. AddInitialisation
 * picks one of three parameter-name maps for the device family, reads the measuring range and
 * binds each visible row to its range's upper limit, colour choice, optional blink flag and custom
 * RGB values. User edits flow through the event handlers into the device variables, then
 * UpdateControls refreshes visibility and values, ResizeControls restacks the rows, and
 * UpdateHeaderImage redraws the range bar. The row arrays, nAreas and the measuring range are
 * shared by all of these, so AddInitialisation must run before any handler or refresh that reads
 * Param, ParamX or arg.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
	public partial class DisplayAreasSettings : specialPagePict
	{
		/// <summary>
		/// Logical parameter ids that Param and ParamX turn into device-specific variable names;
		/// the ids ending in RangeX need a 1-based range index and must go through ParamX.
		/// </summary>
		private enum ParamId
		{
			LedSignalisationStyle_SignalisationStyle,
			LedCustomerColourSelection_DeviceState,
			LedCustomerColourSelection_SwitchingState1,
			LedCustomerColourSelection_OperationState,
			LedCustomerColourSelection_SwitchingState2,
			LedRangesNumRanges_SignalisationStyle,
			LedCustomerColourDeviceState_Red,
			LedCustomerColourDeviceState_Green,
			LedCustomerColourDeviceState_Blue,
			LedCustomerBlinkDeviceState_Blink,
			LedCustomerColourOperate_Red,
			LedCustomerColourOperate_Green,
			LedCustomerColourOperate_Blue,
			LedCustomerBlinkOperate_Blink,
			LedCustomerColourSwitchingState_Red,
			LedCustomerColourSwitchingState_Green,
			LedCustomerColourSwitchingState_Blue,
			LedCustomerBlinkSwitchingState_Blink,
			LedRangeColourRangeX_UpperValue,
			LedRangeColourRangeX_ColourSelection,
			LedRangeBlinkRangeX_Blink,
			LedRangeCustomerColourRangeX_Red,
			LedRangeCustomerColourRangeX_Green,
			LedRangeCustomerColourRangeX_Blue,
			AdjustmentPhysicalRangeMin,
			AdjustmentPhysicalRangeMax,
			DeviceUnits_PhysicalValueUnit,
		}

		/// <summary>
		/// Colour table loaded from the DTM's XML folder and handed to every colour picker.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.LedColorMap colorMap;
		private DtmMethodArgument arg;
		/// <summary>
		/// Draws the header bar image; it stays null until late in AddInitialisation, and
		/// UpdateHeaderImage does nothing before then.
		/// </summary>
		private Runtime.GUI.Util.PictureGeneratorDisplayArea pictGen;
		/// <summary>
		/// The row arrays are indexed in parallel: element i of each belongs to range i + 1, and
		/// every handler finds its row through the control's Tag.
		/// </summary>
		private Runtime.GUI.Util.sgDropdownListAssistent[] sgColors;
		/// <summary>
		/// Null when the firmware has no blink parameters; every use checks for null first.
		/// </summary>
		private Runtime.GUI.Util.sgCheckboxAssistent[] sgBlink;
		private Runtime.GUI.Util.sgTextBoxAssistent[] sgRanges;
		private sgLabel[] sgLabels;
		private ColorPicker[] colorPickers;
		private PictureBox[] colorPictureBoxes;
		/// <summary>
		/// Number of visible rows, equal to the range-count variable plus one.
		/// </summary>
		private int nAreas;
		/// <summary>
		/// Upper end of the measuring range, used as the clamp for range limits and as the fixed
		/// value of the last visible range.
		/// </summary>
		private double measureRangeMax;
		private double measureRangeMin;
		/// <summary>
		/// Last width that triggered a relayout in OnResize; it starts at 0, so the first resize
		/// always lays out.
		/// </summary>
		private int currentWidth;
		/// <summary>
		/// True when the fifth row and the blink checkboxes are supported; it decides whether
		/// AddInitialisation shrinks the row arrays to four.
		/// </summary>
		private bool isExtendedVersion;

		public DisplayAreasSettings()
		{
			InitializeComponent();

			// All five rows are wired up here; AddInitialisation may later replace these arrays
			// with four-element ones, and the shorter arrays bound every later loop.
			sgLabels = new sgLabel[] { sgLabel1, sgLabel2, sgLabel3, sgLabel4, sgLabel5 };
			sgRanges = new Runtime.GUI.Util.sgTextBoxAssistent[] { sgBorder1, sgBorder2, sgBorder3, sgBorder4, sgBorder5 };
			sgColors = new Runtime.GUI.Util.sgDropdownListAssistent[] { sgColor1, sgColor2, sgColor3, sgColor4, sgColor5 };
			colorPickers = new ColorPicker[] { colorPicker1, colorPicker2, colorPicker3, colorPicker4, colorPicker5 };
			colorPictureBoxes = new PictureBox[] { pictureBoxColor1, pictureBoxColor2, pictureBoxColor3, pictureBoxColor4, pictureBoxColor5 };
			sgBlink = new Runtime.GUI.Util.sgCheckboxAssistent[] { sgBlink1, sgBlink2, sgBlink3, sgBlink4, sgBlink5 };

			for (int i = 0; i < sgLabels.Length; i++)
			{
				// Anchors drop the designer's Right anchor because ResizeControls sets the widths
				// explicitly.
				sgLabels[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;

				colorPickers[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;
				// The Tag stores the row index that ColorPicker_SelectedColorChanged uses to find
				// the matching RGB variables.
				colorPickers[i].Tag = i;
				colorPickers[i].SelectedColorChanged += new EventHandler(ColorPicker_SelectedColorChanged);
				// A change of edit mode triggers a relayout, because ResizeControls stacks the
				// rows below using the picker's current Height.
				colorPickers[i].EditModeChanged += new EventHandler(ColorPicker_SizeChanged);
				colorPickers[i].Height = colorPickers[i].InitialHeight;

				sgRanges[i].Tag = i;
				sgRanges[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;
				sgRanges[i].ValueChanged += new EventHandler(Range_ValueChanged);
				sgRanges[i].Leave += new EventHandler(Range_LostFocus);

				sgColors[i].Tag = i;
				sgColors[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;
				sgColors[i].ValueChanged += new EventHandler(ColorSelect_ValueChanged);
				colorPictureBoxes[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;

				if (sgBlink != null)
				{
					sgBlink[i].Tag = i;
					sgBlink[i].Anchor = AnchorStyles.Top | AnchorStyles.Left;
					sgBlink[i].ValueChanged += new EventHandler(BlinkSelect_ValueChanged);
				}
			}
		}

		private void ColorPicker_SizeChanged(object sender, EventArgs e)
		{
			// Restacks all rows so those below the picker follow its new height.
			ResizeControls();
		}

		protected override bool AddInitialisation()
		{
			// Starting minimum size; ResizeControls later replaces the height with the height the
			// stacked rows need.
			minimalSize = new Size(544, 600);
			blockNo = 0;
			setHelpId(Controls);

			// The name maps must be chosen before anything calls Param or ParamX, since both
			// delegates are null until here.
			if (P3Functions.IsBar1x(context.DeviceTypeId))
			{
				Param = GetParameterNameBar;
				ParamX = GetParameterXNameBar;
			}
			else if (P3Functions.IsSwing(context.DeviceTypeId))
			{
				Param = GetParameterNameSwing;
				ParamX = GetParameterXNameSwing;
			}
			else
			{
				Param = GetParameterNamePuls;
				ParamX = GetParameterXNamePuls;
			}

			// Bundles the device data, context, dictionary and block for the assistant controls
			// and the device-family functions.
			arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
			P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;

			// The colour map is read from disk on each initialisation; the cast assumes the XML
			// deserialises to LedColorMap.
			colorMap = CreateColorMap();
			SetHeader(dictionary.Text(pg.HeaderId), functions.DisplayAreasSettingsHeaderInfo(arg));

			// The condition below sets the extended mode when the firmware composite version is at
			// least minVersion, when the device is a Puls42 regardless of version, or when the
			// device is a Swing.
			int minVersion = 1030000;
			var version = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
			if (!(version.Composite<minVersion && !P3Functions.IsPuls42(context.DeviceTypeId)) || P3Functions.IsSwing(context.DeviceTypeId))
			{
				isExtendedVersion=true;
			}

			if (!isExtendedVersion)
			{
				// Four-element arrays make every later loop, including Release, handle only rows 1
				// to 4.
				sgLabels = new sgLabel[] { sgLabel1, sgLabel2, sgLabel3, sgLabel4 };
				sgRanges = new Runtime.GUI.Util.sgTextBoxAssistent[] { sgBorder1, sgBorder2, sgBorder3, sgBorder4 };
				sgColors = new Runtime.GUI.Util.sgDropdownListAssistent[] { sgColor1, sgColor2, sgColor3, sgColor4 };
				colorPickers = new ColorPicker[] { colorPicker1, colorPicker2, colorPicker3, colorPicker4 };
				colorPictureBoxes = new PictureBox[] { pictureBoxColor1, pictureBoxColor2, pictureBoxColor3, pictureBoxColor4 };
				sgBlink = null;

				// Row 5 and all blink checkboxes are hidden here because UpdateControls no longer
				// reaches them through the shortened arrays.
				sgLabel5.Visible = false;
				sgBorder5.Visible = false;
				sgColor5.Visible = false;
				colorPicker5.Visible = false;
				pictureBoxColor5.Visible = false;
				sgBlink5.Visible = false;
				sgBlink1.Visible = false;
				sgBlink2.Visible = false;
				sgBlink3.Visible = false;
				sgBlink4.Visible = false;
			}



			// The two values are read separately and may come out in either order; the swap
			// further down puts them in order.
			measureRangeMin = devData.GetVariable(Param(ParamId.AdjustmentPhysicalRangeMin)).ValueDbl;
			measureRangeMax = devData.GetVariable(Param(ParamId.AdjustmentPhysicalRangeMax)).ValueDbl;

			// For a Puls42 whose current output is not shown, the range runs from 0 to the vessel
			// height instead of the adjustment values.
			if (P3Functions.IsPuls42(context.DeviceTypeId) && functions is P3PulsFaFunctions)
			{
				if (!((P3PulsFaFunctions)functions).CurrentOutputVisible(arg))
				{
					measureRangeMin = 0;
					measureRangeMax = devData.GetVariable("Application_VesselHeight_MeasureEnd").ValueDbl;
				}
			}
				// On a Swing, when the first range's upper limit lies below the measuring minimum,
				// the upper limits of ranges 1 through sgLabels.Length − 1 are set to that
				// minimum; with five rows that is ranges 1 to 4.
				if (P3Functions.IsSwing(context.DeviceTypeId))
				{
				if(arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, 1)).ValueDbl<measureRangeMin)
					for (int i = 1; i < sgLabels.Length; i++)
					{
						arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, i)).SetOnlineValue(measureRangeMin);
					}
			}

			// The swap makes measureRangeMin the smaller value; for example, a min of 100 and a
			// max of 0 become 0 and 100.
			if(measureRangeMin>measureRangeMax)
			{
				var tmp = measureRangeMin;
				measureRangeMin = measureRangeMax;
				measureRangeMax = tmp;
			}

			sgNumberOfAreas.Initialize(Param(ParamId.LedRangesNumRanges_SignalisationStyle), arg);
			// The variable holds the count minus one; a value of 2 gives three visible rows.
			nAreas = devData.GetVariable(Param(ParamId.LedRangesNumRanges_SignalisationStyle)).ValueInt + 1;

			for (int i = 0; i<sgLabels.Length; i++)
			{
				// Rows start at the control's width; ResizeControls later clamps them to the
				// allowed width.
				sgLabels[i].Width = (this.Width);
				sgRanges[i].Width = (this.Width);
				sgColors[i].Width = (this.Width);

				colorPickers[i].SetColorMap(colorMap);

				colorPickers[i].SetLabels(dictionary.Text("editorc_vdsID_488"),	//Rot
										  dictionary.Text("editorc_vdsID_486"),	//Gruen
										  dictionary.Text("editorc_vdsID_487"));	//Blau
				colorPickers[i].Left = 0;
				colorPickers[i].Width = this.Width;
				colorPickers[i].Height = colorPickers[i].InitialHeight;


				// Row i is bound to range i + 1, because the device parameter names number the
				// ranges from 1.
				sgRanges[i].Initialize(ParamX(ParamId.LedRangeColourRangeX_UpperValue, i + 1), arg);
				sgColors[i].Initialize(ParamX(ParamId.LedRangeColourRangeX_ColourSelection, i + 1), arg);

				colorPictureBoxes[i].Size = new Size(20, 20);

				sgRanges[i].Label = dictionary.Text("EditorA_sId_200707_090234"); //Obere Grenze
				sgColors[i].Label = dictionary.Text("EditorA_sId_180515_084638");//Farbauswahl

				if (sgBlink!=null)
				{
					sgBlink[i].Initialize(ParamX(ParamId.LedRangeBlinkRangeX_Blink, i + 1), arg);
				}
			}

			// The first four labels always exist; the fifth exists only in the extended arrays.
			sgLabels[0].Label = dictionary.Text("EditorA_sId_200616_125419");//Betriebszustand 1
			sgLabels[1].Label = dictionary.Text("EditorA_sId_200616_134627");//Betriebszustand 2
			sgLabels[2].Label = dictionary.Text("EditorA_sId_200616_134811");//Betriebszustand 3
			sgLabels[3].Label = dictionary.Text("EditorA_sId_200616_134927");//Betriebszustand 4

			if (isExtendedVersion)
			{
				sgLabels[4].Label = dictionary.Text("EditorB_sId_201104_113245");//Betriebszustand 5
			}

			pictGen = new Runtime.GUI.Util.PictureGeneratorDisplayArea();
			// The header image prints threshold values with the same number of decimals as the
			// first range box.
			pictGen.PhysicalValueDecimalDigits = sgRanges[0].FormatInfo;
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);

			// Visibility and custom-picker state must be set before ResizeControls, which stacks
			// only visible rows and sizes the custom pickers it finds.
			UpdateControls();
			ResizeControls();

			return true;
		}

		protected override bool onApply()
		{
			// Nothing is written here; the event handlers already push each edit into the device
			// variables as it happens.
			return true;
		}

		/// <summary>
		/// Shows rows 0 to nAreas − 1 and hides the rest, refreshes their values and states, and
		/// shows a row's custom colour picker only when its colour choice is 0.
		/// </summary>
		private void UpdateControls()
		{
			// TabPos[11] gives the x position used to place the colour preview boxes beside the
			// colour dropdowns.
			int[] TabPos = sgBaseControl.GetTabPositions(sgNumberOfAreas.Width, sgNumberOfAreas.Height);

			sgNumberOfAreas.UpdateLabel();
			sgNumberOfAreas.UpdateValue();
			sgNumberOfAreas.UpdateState();
			UpdateHeaderImage();

			for (int i = 0; i<sgLabels.Length; i++)
			{
				bool visible = i<nAreas;

				sgLabels[i].Visible = visible;
				sgColors[i].Visible = visible;
				sgRanges[i].Visible = visible;
				if(sgBlink!=null) sgBlink[i].Visible = visible;

				colorPictureBoxes[i].Visible = visible;
				colorPictureBoxes[i].Top = sgColors[i].Top;
				colorPictureBoxes[i].Left = TabPos[11] + 5;

				if (visible)
				{
					sgRanges[i].UpdateValue();
					sgColors[i].UpdateValue();
					if (sgBlink != null)
					{
						sgBlink[i].UpdateValue();
						sgBlink[i].UpdateState();
					}
					sgRanges[i].UpdateState();
					sgColors[i].UpdateState();

					// Only the last visible row's limit is fixed: with nAreas 3, rows 0 and 1 are
					// editable, while row 2 is disabled and shows measureRangeMax.
					sgRanges[i].Enabled = (i<nAreas - 1);
					if (i == nAreas - 1)
					{
						sgRanges[i].CurrentValue = DocumentationUtil.FormattedValue(measureRangeMax, sgRanges[i].FormatInfo);
					}

					UpdateColorBox(i);
				}

				// Colour choice 0 is the custom colour, so only then is the picker shown and
				// loaded with the row's RGB variables.
				if (visible && sgColors[i].CurrentValueId == 0)
				{
					colorPickers[i].Visible = true;

					InstanceVariable r = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Red, i + 1));
					InstanceVariable g = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Green, i + 1));
					InstanceVariable b = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Blue, i + 1));

					colorPickers[i].Initialize(Color.FromArgb(r.ValueInt, g.ValueInt, b.ValueInt));
					// A changed marker is set for each component whose variable has Modified equal
					// to 1, and an overall marker when any of the three has.
					colorPickers[i].SetChangedFlag(r.Modified == 1 || g.Modified == 1 || b.Modified == 1,
												   r.Modified == 1,
												   g.Modified == 1,
												   b.Modified == 1);
				}
				else
				{
					colorPickers[i].Visible = false;
				}

				// The preview is drawn again here because the earlier call ran before the picker
				// was loaded with the row's RGB values.
				if (visible)
				{
					UpdateColorBox(i);
				}
			}
		}

		/// <summary>
		/// Works out the preview colour for row i from the row's colour-choice variable and paints
		/// its picture box.
		/// </summary>
		private void UpdateColorBox(int i)
		{
			// Zeichne Vorschau im Farbbalken
			int r = -1;
			int g = -1;
			int b = -1;

			P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as P3Functions;
			string paramName = ParamX(ParamId.LedRangeColourRangeX_ColourSelection, i + 1);
			int colourSelection = arg.Variables.GetVariable((paramName)).ValueInt;

			switch (colourSelection)
			{
				// Fixed choices 1 to 6 get their RGB from the device functions' colour list.
				case 1://Gruen
				case 2://Rot
				case 3://Gelb
				case 4://Blau
				case 5://Weiss
				case 6://Schwarz
					int selectionVal = arg.Variables.GetVariable((paramName)).ValueInt;
					r = functions.GetColourSelectionListColour(selectionVal, "red");
					g = functions.GetColourSelectionListColour(selectionVal, "green");
					b = functions.GetColourSelectionListColour(selectionVal, "blue");
					break;
				// The custom choice takes the colour currently held by the row's picker.
				case 0://Benutzerdefiniert
					r = colorPickers[i].SelectedColor.R;
					g = colorPickers[i].SelectedColor.G;
					b = colorPickers[i].SelectedColor.B;
					break;
				// Choice 7 and any value not listed leave the components at −1, so the box falls
				// back to the system control colour.
				case 7://Aus
					break;
			}

			// All three components must lie within 0–255; any −1 or out-of-range value from the
			// colour list gives the neutral background.
			if (r>=0 && r<=255 && g>=0 && g<=255 && b >= 0 && b <= 255)
				colorPictureBoxes[i].BackColor = Color.FromArgb(r, g, b);
			else
				colorPictureBoxes[i].BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Deserialises xml\LedColors.xml under the DTM path; a missing or malformed file is not
		/// handled here.
		/// </summary>
		private LedColorMap CreateColorMap()
		{
			return (LedColorMap)GenericSerialization.ReadObjectFromXml(Path.Combine(context.DtmPath, "xml\\LedColors.xml"), typeof(LedColorMap));
		}

		/// <summary>
		/// Copies the range count, measuring range, unit, thresholds and range colours into the
		/// picture generator and replaces the header image.
		/// </summary>
		private void UpdateHeaderImage()
		{
			if (pictGen != null)
			{
				int numRanges = arg.Variables.GetVariable(
					Param(ParamId.LedRangesNumRanges_SignalisationStyle)).ValueInt + 1;

				// A stored count of 0 or below still draws one range, so the generator never gets
				// a count below 1.
				if (numRanges <= 1)
				{
					pictGen.NumberOfRanges = 1;
				}
				else
				{
					pictGen.NumberOfRanges = numRanges;
				}
				pictGen.MeasuringRangeMin = measureRangeMin;
				pictGen.MeasuringRangeMax = measureRangeMax;

				P3Functions functions = DtmMethodsBase.GetFunctionsByNamespace(
					arg.Context.FunctionNameSpace) as P3Functions;

				UnitList units = functions.GetUnitList(arg);
				// Swing devices use the fixed unit index 38 instead of reading the device unit
				// variable.
				if (P3Functions.IsSwing(context.DeviceTypeId))
					pictGen.PhysicalValueUnit = units.Unit(38);
				else
					pictGen.PhysicalValueUnit = units.Unit(
					arg.Variables.GetVariable(Param(ParamId.DeviceUnits_PhysicalValueUnit)).ValueInt);

				// Only the thresholds of ranges 1 to 4 are passed; the last range ends at
				// MeasuringRangeMax.
				pictGen.Threshold1 = arg.Variables.GetVariable(ParamX(
					ParamId.LedRangeColourRangeX_UpperValue, 1)).ValueDbl;

				pictGen.Threshold2 = arg.Variables.GetVariable(ParamX(
					ParamId.LedRangeColourRangeX_UpperValue, 2)).ValueDbl;

				pictGen.Threshold3 = arg.Variables.GetVariable(ParamX(
					ParamId.LedRangeColourRangeX_UpperValue, 3)).ValueDbl;

				pictGen.Threshold4 = arg.Variables.GetVariable(ParamX(
					ParamId.LedRangeColourRangeX_UpperValue, 4)).ValueDbl;

				// The casts to byte keep only the low 8 bits of whatever GetRangeColour returns.
				pictGen.Range1Color_R = (byte)functions.GetRangeColour(arg, 1, "red");
				pictGen.Range1Color_G = (byte)functions.GetRangeColour(arg, 1, "green");
				pictGen.Range1Color_B = (byte)functions.GetRangeColour(arg, 1, "blue");
				pictGen.Range1UseColor = true;

				pictGen.Range2Color_R = (byte)functions.GetRangeColour(arg, 2, "red");
				pictGen.Range2Color_G = (byte)functions.GetRangeColour(arg, 2, "green");
				pictGen.Range2Color_B = (byte)functions.GetRangeColour(arg, 2, "blue");
				pictGen.Range2UseColor = true;

				pictGen.Range3Color_R = (byte)functions.GetRangeColour(arg, 3, "red");
				pictGen.Range3Color_G = (byte)functions.GetRangeColour(arg, 3, "green");
				pictGen.Range3Color_B = (byte)functions.GetRangeColour(arg, 3, "blue");
				pictGen.Range3UseColor = true;

				pictGen.Range4Color_R = (byte)functions.GetRangeColour(arg, 4, "red");
				pictGen.Range4Color_G = (byte)functions.GetRangeColour(arg, 4, "green");
				pictGen.Range4Color_B = (byte)functions.GetRangeColour(arg, 4, "blue");
				pictGen.Range4UseColor = true;

				// Range 5 colours are passed on non-extended devices too; NumberOfRanges decides
				// how many are drawn.
				pictGen.Range5Color_R = (byte)functions.GetRangeColour(arg, 5, "red");
				pictGen.Range5Color_G = (byte)functions.GetRangeColour(arg, 5, "green");
				pictGen.Range5Color_B = (byte)functions.GetRangeColour(arg, 5, "blue");
				pictGen.Range5UseColor = true;

				pictGen.RangesOutlineColor = Color.Black;

				pictureHeader.Image = pictGen.GetPicture("");
			}
		}

		/// <summary>
		/// The new count must be read back after OnValueChanged, because UpdateControls and
		/// ResizeControls both depend on nAreas.
		/// </summary>
		void sgNumberOfAreas_ValueChanged(object sender, EventArgs e)
		{
			sgNumberOfAreas.OnValueChanged();
			nAreas = devData.GetVariable(Param(ParamId.LedRangesNumRanges_SignalisationStyle)).ValueInt + 1;
			UpdateControls();
			ResizeControls();
			host.OnParameterChanged(false);
		}

		/// <summary>
		/// Writes the picker's colour into the row's custom RGB variables, then refreshes the
		/// preview and header bar and tells the host that a parameter changed.
		/// </summary>
		void ColorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			int id = (int)((ColorPicker)sender).Tag;
			Color color = colorPickers[id].SelectedColor;

			InstanceVariable r = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Red, id+1));
			InstanceVariable g = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Green, id+1));
			InstanceVariable b = devData.GetVariable(ParamX(ParamId.LedRangeCustomerColourRangeX_Blue, id+1));

			// Only components that differ are written, so an unchanged channel does not get a new
			// offline value.
			if (r.ValueInt != color.R) r.SetOfflineValue(color.R);
			if (g.ValueInt != color.G) g.SetOfflineValue(color.G);
			if (b.ValueInt != color.B) b.SetOfflineValue(color.B);


			UpdateColorBox(id);
			UpdateHeaderImage();
			host.OnParameterChanged(false);
		}

		/// <summary>
		/// Commits the typed value and notifies the host; clamping and reordering wait until the
		/// box loses focus, so partial input is not corrected while typing.
		/// </summary>
		void Range_ValueChanged(object sender, EventArgs e)
		{
			var control = sender as sgTextBoxAssistent;

			if (control != null)
			{
				int id = (int)control.Tag;

				sgRanges[id].OnValueChanged();

				host.OnParameterChanged(false);
			}
		}

		/// <summary>
		/// On leaving a limit box, the limits are clamped and reordered, then all rows refresh to
		/// show any values moved as a side effect.
		/// </summary>
		void Range_LostFocus(object sender, EventArgs e)
		{
			var control = sender as sgTextBoxAssistent;
			if (control != null)
			{
				int id = (int)control.Tag;
				RemoveOverlapping(control.ParameterId);
				UpdateControls();
			}
		}

		void ColorSelect_ValueChanged(object sender, EventArgs e)
		{
			// The Tag set in the constructor holds the row index.
			int id = (int)((Runtime.GUI.Util.sgDropdownListAssistent)sender).Tag;
			sgColors[id].OnValueChanged();
			host.OnParameterChanged(false);

			// A change to or from the custom colour shows or hides the picker, which changes the
			// row height, so both the refresh and the relayout are needed.
			UpdateControls();
			ResizeControls();
		}

		/// <summary>
		/// Commits the blink flag, notifies the host and refreshes the rows.
		/// </summary>
		void BlinkSelect_ValueChanged(object sender, EventArgs e)
		{
			int id = (int)((Runtime.GUI.Util.sgCheckboxAssistent)sender).Tag;
			sgBlink[id].OnValueChanged();
			host.OnParameterChanged(false);

			UpdateControls();
			ResizeControls();
		}

		public override void OnParameterStatusChanged()
		{
			// UpdateControls sets the pickers' changed markers from the Modified flags; the loop
			// then clears them all after the status change.
			UpdateControls();
			for (int i = 0; i<sgLabels.Length; i++)
			{
				colorPickers[i].SetChangedFlag(false, false, false, false);
			}
		}

		/// <summary>
		/// Clamps the edited upper limit to the measuring range and then moves the other range
		/// limits so that range 1 ≤ range 2 ≤ range 3 ≤ range 4 still holds.
		/// </summary>
		private void RemoveOverlapping(string parameterId)
		{
			InstanceVariable updatedParam = devData.GetVariable(parameterId);

			// For example, with a range of 0–100, an entry of 120 becomes 100 and an entry of −5
			// becomes 0.
			if (updatedParam.ValueDbl>measureRangeMax)
			{
				updatedParam.SetOfflineValue(measureRangeMax);
			}

			if (updatedParam.ValueDbl<measureRangeMin)
			{
				updatedParam.SetOfflineValue(measureRangeMin);
			}

			InstanceVariable r1 = arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, 1));
			InstanceVariable r2 = arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, 2));
			InstanceVariable r3 = arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, 3));
			InstanceVariable r4 = arg.Variables.GetVariable(ParamX(ParamId.LedRangeColourRangeX_UpperValue, 4));


			// Raising limit 1 pushes every later limit up to it; with limits 10, 20, 30, 40,
			// setting limit 1 to 25 gives 25, 25, 30, 40.
			if (parameterId == ParamX(ParamId.LedRangeColourRangeX_UpperValue, 1))
			{
				if (updatedParam.ValueDbl>r2.ValueDbl)
				{
					r2.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl>r3.ValueDbl)
				{
					r3.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl>r4.ValueDbl)
				{
					r4.SetOfflineValue(updatedParam.ValueDbl);
				}
			}

			// Limit 2 pushes later limits up and limit 1 down; with limits 10, 20, 30, 40, setting
			// limit 2 to 35 gives 10, 35, 35, 40.
			if (parameterId == ParamX(ParamId.LedRangeColourRangeX_UpperValue, 2))
			{
				if (updatedParam.ValueDbl>r3.ValueDbl)
				{
					r3.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl>r4.ValueDbl)
				{
					r4.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl<r1.ValueDbl)
				{
					r1.SetOfflineValue(updatedParam.ValueDbl);
				}
			}

			// Limit 3 pushes limit 4 up and the earlier limits down; with limits 10, 20, 30, 40,
			// setting limit 3 to 5 gives 5, 5, 5, 40.
			if (parameterId == ParamX(ParamId.LedRangeColourRangeX_UpperValue, 3))
			{
				if (updatedParam.ValueDbl>r4.ValueDbl)
				{
					r4.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl<r2.ValueDbl)
				{
					r2.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl<r1.ValueDbl)
				{
					r1.SetOfflineValue(updatedParam.ValueDbl);
				}
			}

			// Limit 4 only pushes earlier limits down; any parameter id other than ranges 1 to 4
			// is only clamped.
			if (parameterId == ParamX(ParamId.LedRangeColourRangeX_UpperValue, 4))
			{
				if (updatedParam.ValueDbl<r3.ValueDbl)
				{
					r3.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl<r2.ValueDbl)
				{
					r2.SetOfflineValue(updatedParam.ValueDbl);
				}

				if (updatedParam.ValueDbl<r1.ValueDbl)
				{
					r1.SetOfflineValue(updatedParam.ValueDbl);
				}
			}
		}

		/// <summary>
		/// Removes the handlers from the rows in the current arrays; when sgBlink is null the blink
		/// handlers are skipped.
		/// </summary>
		public override void Release()
		{
			for (int i = 0; i<sgLabels.Length; i++)
			{
				colorPickers[i].SelectedColorChanged -= new EventHandler(ColorPicker_SelectedColorChanged);
				sgRanges[i].ValueChanged -= new EventHandler(Range_ValueChanged);
				sgColors[i].ValueChanged -= new EventHandler(ColorSelect_ValueChanged);
				if (sgBlink != null) sgBlink[i].ValueChanged -= new EventHandler(BlinkSelect_ValueChanged);
				sgRanges[i].Leave -= new EventHandler(Range_LostFocus);
			}

			base.Release();
		}

		/// <summary>
		/// Relayout runs only when the width has changed, so height-only resizes, including those
		/// caused by OnMinimalSizeChanged, do not trigger it.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (currentWidth != this.Width)
			{
				ResizeControls();
				currentWidth = this.Width;
			}
		}

		private void ResizeControls()
		{
			// Layout can be requested before the constructor has built the row arrays; it is skipped then.
			if (sgLabels == null) return;

			// The field width is kept between minimalSize.Width and FieldsMaxWidth.
			int width = panelParameter.Width;

			if (width < minimalSize.Width)
			{
				width = minimalSize.Width;
			}

			if (width > FieldsMaxWidth)
			{
				width = FieldsMaxWidth;
			}

			// Visible rows are stacked from the top: label, limit box plus 5, dropdown plus 5,
			// custom picker plus 8 if shown, blink box if present, then a gap of 16; with 24-pixel
			// controls and no picker, a row starting at 34 ends at 156.
			int top = 10;
			int ColorPickerLeft = colorPickers[0].Left;

			sgNumberOfAreas.Top = top;
			top += sgNumberOfAreas.Height;

			for (int i = 0; i<sgLabels.Length; i++)
			{
				bool visible = (i < nAreas);

				if (visible)
				{
					sgLabels[i].Top = top;
					top += sgLabels[i].Height;

					sgRanges[i].Top = top;
					top += sgRanges[i].Height + 5;

					sgColors[i].Top = top;
					top += sgColors[i].Height + 5;

					// Pickers that are hidden are not moved, so they keep their earlier position.
					if (visible && sgColors[i].CurrentValueId == 0)
					{
						colorPickers[i].Top = top;
						top += colorPickers[i].Height + 8;
						colorPickers[i].Left = ColorPickerLeft;
					}

					if (sgBlink != null)
					{
						sgBlink[i].Top = top;
						sgBlink[i].Width = width;
						sgBlink[i].Left = sgRanges[i].Left;
						top += sgBlink[i].Height;
					}

					colorPickers[i].Width = width;
					sgRanges[i].Width = width;
					sgColors[i].Width = width;

					top += 16;

				}
			}

			sgNumberOfAreas.Width = width;
			int[] TabPos = sgBaseControl.GetTabPositions(sgNumberOfAreas.Width, sgNumberOfAreas.Height);


			// The preview boxes follow their dropdowns, including on hidden rows whose dropdown
			// was not moved in this pass.
			for (int i = 0; i<sgLabels.Length; i++)
			{
				colorPictureBoxes[i].Top = sgColors[i].Top;
				colorPictureBoxes[i].Left = TabPos[11] + 5;
			}

			// The required height adds the header panel and header image to the stacked rows, and
			// OnMinimalSizeChanged is raised only when that value changes.
			int newHeight = top + pnlHd.Height + pictureHeader.Height;
			if (minimalSize.Height != newHeight)
			{
				minimalSize.Height = newHeight;
				OnMinimalSizeChanged();
			}
		}

		/// <summary>
		/// Maps an id without a range index for Bar devices; indexed ids assert in debug builds and
		/// otherwise resolve with index 0.
		/// </summary>
		private string GetParameterNameBar(ParamId id)
		{
			switch (id)
			{
				case ParamId.LedRangeCustomerColourRangeX_Red:
				case ParamId.LedRangeCustomerColourRangeX_Green:
				case ParamId.LedRangeCustomerColourRangeX_Blue:
				case ParamId.LedRangeColourRangeX_ColourSelection:
				case ParamId.LedRangeColourRangeX_UpperValue:
				case ParamId.LedRangeBlinkRangeX_Blink:
					Debug.Assert(false, "Color-Paraameter ohne Index " + id.ToString());
					break;
				default:
					break;
			}

			return GetParameterXNameBar(id, 0);
		}

		/// <summary>
		/// Bar parameter names; for example, an upper value with index 2 gives
		/// "ColourSelectionCurrentOutputRange2_UpperValue", and an id not listed gives null.
		/// </summary>
		private string GetParameterXNameBar(ParamId id, int idx)
		{
			switch (id)
			{
				case ParamId.LedSignalisationStyle_SignalisationStyle: return "GlobalSignalisationStyle_SignalisationStyle";
				case ParamId.LedCustomerColourSelection_DeviceState: return "ColorAssignmentStates_DeviceState";
				case ParamId.LedCustomerColourSelection_SwitchingState1: return "ColorAssignmentStates_SwitchingState1";
				case ParamId.LedCustomerColourSelection_OperationState: return "ColorAssignmentStates_OperationState";
				case ParamId.LedCustomerColourSelection_SwitchingState2: return "ColorAssignmentStates_OperationState2";
				case ParamId.LedRangesNumRanges_SignalisationStyle: return "GlobalSignalisationStyleCurrentOutput_SignalisationStyle";
				case ParamId.LedCustomerColourDeviceState_Red: return "LedColourAdjustmentState_Red";
				case ParamId.LedCustomerColourDeviceState_Green: return "LedColourAdjustmentState_Green";
				case ParamId.LedCustomerColourDeviceState_Blue: return "LedColourAdjustmentState_Blue";
				case ParamId.LedCustomerBlinkDeviceState_Blink: return "LedDeviceStateBlink_Blink";
				case ParamId.LedCustomerColourOperate_Red: return "LedColourAdjustmentOperate_Red";
				case ParamId.LedCustomerColourOperate_Green: return "LedColourAdjustmentOperate_Green";
				case ParamId.LedCustomerColourOperate_Blue: return "LedColourAdjustmentOperate_Blue";
				case ParamId.LedCustomerBlinkOperate_Blink: return "LedOperationStateBlink_Blink";
				case ParamId.LedCustomerColourSwitchingState_Red: return "LedColourAdjustmentSwitchingState_Red";
				case ParamId.LedCustomerColourSwitchingState_Green: return "LedColourAdjustmentSwitchingState_Green";
				case ParamId.LedCustomerColourSwitchingState_Blue: return "LedColourAdjustmentSwitchingState_Blue";
				case ParamId.LedCustomerBlinkSwitchingState_Blink: return "LedSwitchingState1Blink_Blink";
				case ParamId.LedRangeColourRangeX_UpperValue: return string.Format("ColourSelectionCurrentOutputRange{0}_UpperValue", idx);
				case ParamId.LedRangeColourRangeX_ColourSelection: return string.Format("ColourSelectionCurrentOutputRange{0}_ColourSelection", idx);
				case ParamId.LedRangeBlinkRangeX_Blink: return string.Format("LedRange{0}Blink_Blink", idx);
				case ParamId.LedRangeCustomerColourRangeX_Red: return string.Format("ColourRgbValueCurrentOutputRange{0}_Red", idx);
				case ParamId.LedRangeCustomerColourRangeX_Green: return string.Format("ColourRgbValueCurrentOutputRange{0}_Green", idx);
				case ParamId.LedRangeCustomerColourRangeX_Blue: return string.Format("ColourRgbValueCurrentOutputRange{0}_Blue", idx);
				case ParamId.AdjustmentPhysicalRangeMax: return "AdjustmentPhysicalRangeMax";
				case ParamId.AdjustmentPhysicalRangeMin: return "AdjustmentPhysicalRangeMin";
				case ParamId.DeviceUnits_PhysicalValueUnit: return "DeviceUnits_PhysicalValueUnit";
			}

			return null;
		}

		/// <summary>
		/// Maps an id without a range index for the default device family, using the same index-0
		/// fallback as the other families.
		/// </summary>
		private string GetParameterNamePuls(ParamId id)
		{
			switch (id)
			{
				case ParamId.LedRangeCustomerColourRangeX_Red:
				case ParamId.LedRangeCustomerColourRangeX_Green:
				case ParamId.LedRangeCustomerColourRangeX_Blue:
				case ParamId.LedRangeColourRangeX_ColourSelection:
				case ParamId.LedRangeColourRangeX_UpperValue:
				case ParamId.LedRangeBlinkRangeX_Blink:
					Debug.Assert(false, "Color-Parameter ohne Index " + id.ToString());
					break;
				default:
					break;
			}

			return GetParameterXNamePuls(id, 0);
		}

		/// <summary>
		/// Parameter names for the default family; the indexed ids put the range number into the
		/// name, and an id not listed gives null.
		/// </summary>
		private string GetParameterXNamePuls(ParamId id, int idx)
		{
			switch (id)
			{
				case ParamId.LedSignalisationStyle_SignalisationStyle: return "LedSignalisationStyle_SignalisationStyle";
				case ParamId.LedCustomerColourSelection_DeviceState: return "LedCustomerColourSelection_DeviceState";
				case ParamId.LedCustomerColourSelection_SwitchingState1: return "LedCustomerColourSelection_SwitchingState1";
				case ParamId.LedCustomerColourSelection_OperationState: return "LedCustomerColourSelection_OperationState";
				case ParamId.LedCustomerColourSelection_SwitchingState2: return "LedCustomerColourSelection_SwitchingState2";
				case ParamId.LedRangesNumRanges_SignalisationStyle: return "LedRangesNumRanges_SignalisationStyle";
				case ParamId.LedCustomerColourDeviceState_Red: return "LedCustomerColourDeviceState_Red";
				case ParamId.LedCustomerColourDeviceState_Green: return "LedCustomerColourDeviceState_Green";
				case ParamId.LedCustomerColourDeviceState_Blue: return "LedCustomerColourDeviceState_Blue";
				case ParamId.LedCustomerBlinkDeviceState_Blink: return "LedCustomerBlinkDeviceState_Blink";
				case ParamId.LedCustomerColourOperate_Red: return "LedCustomerColourOperate_Red";
				case ParamId.LedCustomerColourOperate_Green: return "LedCustomerColourOperate_Green";
				case ParamId.LedCustomerColourOperate_Blue: return "LedCustomerColourOperate_Blue";
				case ParamId.LedCustomerBlinkOperate_Blink: return "LedCustomerBlinkOperate_Blink";
				case ParamId.LedCustomerColourSwitchingState_Red: return "LedCustomerColourSwitchingState_Red";
				case ParamId.LedCustomerColourSwitchingState_Green: return "LedCustomerColourSwitchingState_Green";
				case ParamId.LedCustomerColourSwitchingState_Blue: return "LedCustomerColourSwitchingState_Blue";
				case ParamId.LedCustomerBlinkSwitchingState_Blink: return "LedCustomerBlinkSwitchingState_Blink";
				case ParamId.LedRangeColourRangeX_UpperValue: return string.Format("LedRangeColourRange{0}_UpperValue", idx);
				case ParamId.LedRangeColourRangeX_ColourSelection: return string.Format("LedRangeColourRange{0}_ColourSelection", idx);
				case ParamId.LedRangeBlinkRangeX_Blink: return string.Format("LedRangeBlinkRange{0}_Blink", idx);
				case ParamId.LedRangeCustomerColourRangeX_Red: return string.Format("LedRangeCustomerColourRange{0}_Red", idx);
				case ParamId.LedRangeCustomerColourRangeX_Green: return string.Format("LedRangeCustomerColourRange{0}_Green", idx);
				case ParamId.LedRangeCustomerColourRangeX_Blue: return string.Format("LedRangeCustomerColourRange{0}_Blue", idx);
				case ParamId.AdjustmentPhysicalRangeMax: return "Level_AdjustmentData_MinPhysicalValue";
				case ParamId.AdjustmentPhysicalRangeMin: return "Level_AdjustmentData_MaxPhysicalValue";
				case ParamId.DeviceUnits_PhysicalValueUnit: return "DeviceUnits_PhysicalValueUnit";
			}

			return null;
		}

		/// <summary>
		/// Maps an id without a range index for Swing devices, using the same index-0 fallback.
		/// </summary>
		private string GetParameterNameSwing(ParamId id)
		{
			switch (id)
			{
				case ParamId.LedRangeCustomerColourRangeX_Red:
				case ParamId.LedRangeCustomerColourRangeX_Green:
				case ParamId.LedRangeCustomerColourRangeX_Blue:
				case ParamId.LedRangeColourRangeX_ColourSelection:
				case ParamId.LedRangeColourRangeX_UpperValue:
				case ParamId.LedRangeBlinkRangeX_Blink:
					Debug.Assert(false, "Color-Paraameter ohne Index " + id.ToString());
					break;
				default:
					break;
			}

			return GetParameterXNameSwing(id, 0);
		}

		/// <summary>
		/// Swing names use the frequency-range parameters, and the measuring range comes from the
		/// failure-frequency lower and upper limits.
		/// </summary>
		private string GetParameterXNameSwing(ParamId id, int idx)
		{
			switch (id)
			{
				case ParamId.LedSignalisationStyle_SignalisationStyle: return "GlobalSignalisationStyle_SignalisationStyle";
				case ParamId.LedCustomerColourSelection_DeviceState: return "ColorAssignmentStates_DeviceState";
				case ParamId.LedCustomerColourSelection_SwitchingState1: return "ColorAssignmentStates_SwitchingState1";
				case ParamId.LedCustomerColourSelection_OperationState: return "ColorAssignmentStates_OperationState";
				case ParamId.LedCustomerColourSelection_SwitchingState2: return "ColorAssignmentStates_OperationState2";
				case ParamId.LedRangesNumRanges_SignalisationStyle: return "GlobalSignalisationStyleNumRanges_SignalisationStyle";
				case ParamId.LedCustomerColourDeviceState_Red: return "LedColourAdjustmentState_Red";
				case ParamId.LedCustomerColourDeviceState_Green: return "LedColourAdjustmentState_Green";
				case ParamId.LedCustomerColourDeviceState_Blue: return "LedColourAdjustmentState_Blue";
				case ParamId.LedCustomerBlinkDeviceState_Blink: return "LedDeviceStateBlink_Blink";
				case ParamId.LedCustomerColourOperate_Red: return "LedColourAdjustmentOperate_Red";
				case ParamId.LedCustomerColourOperate_Green: return "LedColourAdjustmentOperate_Green";
				case ParamId.LedCustomerColourOperate_Blue: return "LedColourAdjustmentOperate_Blue";
				case ParamId.LedCustomerBlinkOperate_Blink: return "LedOperationStateBlink_Blink";
				case ParamId.LedCustomerColourSwitchingState_Red: return "LedColourAdjustmentSwitchingState_Red";
				case ParamId.LedCustomerColourSwitchingState_Green: return "LedColourAdjustmentSwitchingState_Green";
				case ParamId.LedCustomerColourSwitchingState_Blue: return "LedColourAdjustmentSwitchingState_Blue";
				case ParamId.LedCustomerBlinkSwitchingState_Blink: return "LedSwitchingState1Blink_Blink";
				case ParamId.LedRangeColourRangeX_UpperValue: return string.Format("ColourSelectionFrequencyRange{0}_UpperValue", idx);
				case ParamId.LedRangeColourRangeX_ColourSelection: return string.Format("ColourSelectionFrequencyRange{0}_ColourSelection", idx);
				case ParamId.LedRangeBlinkRangeX_Blink: return string.Format("LedFrequencyRange{0}Blink_Blink", idx);
				case ParamId.LedRangeCustomerColourRangeX_Red: return string.Format("ColourRgbValueFrequencyRange{0}_Red", idx);
				case ParamId.LedRangeCustomerColourRangeX_Green: return string.Format("ColourRgbValueFrequencyRange{0}_Green", idx);
				case ParamId.LedRangeCustomerColourRangeX_Blue: return string.Format("ColourRgbValueFrequencyRange{0}_Blue", idx);
				case ParamId.AdjustmentPhysicalRangeMax: return "StateTransitionsFailureHz_UpperLimit";
				case ParamId.AdjustmentPhysicalRangeMin: return "StateTransitionsFailureHz_LowerLimit";
				case ParamId.DeviceUnits_PhysicalValueUnit: return "DeviceUnits_PhysicalValueUnit";
				default:
					break;
			}

			return null;
		}

		/// <summary>
		/// Set in AddInitialisation to the name maps of the detected device family; ParamX takes a
		/// 1-based range index as its second argument.
		/// </summary>
		private System.Func<ParamId, string> Param;
		private System.Func<ParamId, int, string> ParamX;
	}
}
