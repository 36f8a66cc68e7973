/*
 * Builds a device settings page for display and LED colour parameters. Each control is bound to a
 * device variable named by its Tag. AddInitialisation wires every control into the ordered
 * sgControls array, then runs UpdateControls (values, visibility, then UpdateColorBox) and
 * ResizeControls (vertical layout). Value-change handlers write the change back, repeat the same
 * refresh-and-layout pass, and notify the host. That array order sets both the update sequence and
 * the top-to-bottom layout. Colour assignments reach their preview box and picker only through the
 * links set during initialisation.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
  /// <summary>
  /// GUI-Page fuer Anzeigen
  /// </summary>
  public partial class DisplayMetV2Page : specialPagePict
  {
    #region Attribute

    /// <summary>
    /// Bundles devData, context, dictionary, blockNo and paramList for the controls and the
    /// MetV2Functions calls. It is null until AddInitialisation runs, and every update path reads
    /// it.
    /// </summary>
    private DtmMethodArgument arg;

    /// <summary>
    /// Randbreite links
    /// </summary>
    int marginLeft = 0;
    /// <summary>
    /// Randbreite rechts
    /// </summary>
    int marginRight = 0;
    /// <summary>
    /// Randbreite oben
    /// </summary>
    int marginTop = 0;
    /// <summary>
    /// Abstand zwischen zwei Controlen
    /// </summary>
    int space = 0;
    /// <summary>
    /// Read once from xml\LedColors.xml under the DTM path and handed to each colour picker.
    /// </summary>
    private LedColorMap colorMap;
    
    /// <summary>
    /// Order defines both layout order in ResizeControls and update order in UpdateControls. It
    /// stays null until AddInitialisation, which is why ResizeControls returns early while it is
    /// null.
    /// </summary>
    private UserControl[] sgControls;
    /// <summary>
    /// Used only to attach handlers, the colour map and labels to both pickers in one loop.
    /// </summary>
    private ColorPickerHelper[] colorpickers;
    private Util.sgDropdownListAssistent sgMenuLanguageSel;
    private Util.sgDropdownListAssistent sgColourBaseBlockNo;
    private ColorAssignmentHelper sgColourSelectionState;
    private Util.sgDropdownListAssistent sgColourBaseSignalisation;
    private Util.sgDropdownListAssistent sgDisplayAutoChange;
    private Util.sgDropdownListAssistent sgDisplayViews;
    private Util.sgDropdownListAssistent sgColourBaseFbValue;
    private Util.sgCheckboxAssistent sgColourSelectionRelay1;
    private Util.sgCheckboxAssistent sgColourSelectionRelay6;
    private Util.sgCheckboxAssistent sgColourSelectionRelay5;
    private Util.sgCheckboxAssistent sgColourSelectionRelay4;
    private Util.sgCheckboxAssistent sgColourSelectionRelay3;
    private Util.sgCheckboxAssistent sgColourSelectionRelay2;
    private ColorAssignmentHelper sgColourSelectionRangeEnd;
    private PictureBox pictureBox_ColourSelectionRangeEnd;
    private PictureBox pictureBox_ColourSelectionState;
    private ColorPickerHelper colorPicker_ColourSelectionRangeEnd;
    private ColorPickerHelper colorPicker_ColourSelectionState;
    private Util.sgLabelAssistent sgLabel_Relais;
    private Util.sgCheckboxAssistent sgColourSelectionBlinkingState;
    private Util.sgCheckboxAssistent sgColourSelectionBlinkingRelais;
    private sgNote sgNoteLabel;
    #endregion

    #region Initialisierung

    /// <summary>
    /// Only copies the shared layout constants; binding to device data waits for AddInitialisation,
    /// when arg and the dictionary can be built.
    /// </summary>
    public DisplayMetV2Page()
    {
      InitializeComponent();
      marginLeft = SpecialPage.FieldsMarginLeft;
      marginTop = SpecialPage.FieldsMarginTop;
      marginRight = SpecialPage.FieldsMarginRight;
      space = SpecialPage.FieldsSpace;
    }

    /// <summary>
    /// Zusätzliche Initialisierungen welche von der Kind-Klasse
    /// zu implementieren sind.
    /// </summary>
    protected override bool AddInitialisation()
    {
      // Only the width is a fixed floor; ResizeControls replaces the height with the measured
      // layout height.
      minimalSize = new Size(544, 600);

      this.setHelpId(this.Controls);

      // Must exist before any control is initialised, since each Initialize call below receives
      // it.
      arg = new DtmMethodArgument(devData, context, dictionary, blockNo, paramList);
      MetV2Functions method = (MetV2Functions)
        DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

      colorMap = (LedColorMap)GenericSerialization.ReadObjectFromXml(
        Path.Combine(context.DtmPath, @"xml\LedColors.xml"), typeof(LedColorMap));

      SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId));

      // Relais-Label einmalig setzen:
      sgLabel_Relais.UpdateLabel(dictionary.Text("jsmith_sId_180719_152126"));

      // Both pickers get identical wiring: resize re-runs layout, and a colour change writes RGB
      // variables.
      colorpickers = new ColorPickerHelper[] 
      {
        colorPicker_ColourSelectionState,
        colorPicker_ColourSelectionRangeEnd
      };

      sgNoteLabel.Label = dictionary.Text("jsmith_sId_201209_161355");
      sgNoteLabel.Indent = Indent.one;
      sgNoteLabel.Height = 32;

      foreach (ColorPickerHelper picker in colorpickers)
      {
        picker.Anchor = AnchorStyles.Left;
        picker.Height = picker.InitialHeight;
        picker.SelectedColorChanged += new EventHandler(ColorPicker_SelectedColorChanged);
        picker.SizeChanged += new EventHandler(ColorPicker_SizeChanged);
        picker.SetColorMap(colorMap);
        picker.SetLabels(dictionary.Text("kmiller_vdsID_488"),
          dictionary.Text("kmiller_vdsID_486"),
          dictionary.Text("kmiller_vdsID_487"));
      }

      // Top-to-bottom display order: general display selectors, then operating-state colour group,
      // then relay group, then the note. Inserting a control here places it in the layout.
      sgControls = new UserControl[]
      {
        sgMenuLanguageSel,
        sgDisplayViews,
        sgDisplayAutoChange,
        
        sgColourBaseSignalisation,

        sgColourSelectionState,
        colorPicker_ColourSelectionState,
        sgColourSelectionBlinkingState,
        sgColourBaseBlockNo,
        sgColourBaseFbValue,

        sgLabel_Relais,
        sgColourSelectionRelay1,
        sgColourSelectionRelay2,
        sgColourSelectionRelay3,
        sgColourSelectionRelay4,
        sgColourSelectionRelay5,
        sgColourSelectionRelay6,
        
        sgColourSelectionRangeEnd,
        colorPicker_ColourSelectionRangeEnd,
        sgColourSelectionBlinkingRelais,
        sgNoteLabel
      };

      // UpdateColorBox dereferences AssigedColorBox and AssigedColorPicker of every
      // ColorAssignmentHelper. The designer leaves them null, so these links must be set before
      // UpdateControls runs below.
      sgColourSelectionState.AssigedColorBox = pictureBox_ColourSelectionState;
      sgColourSelectionRangeEnd.AssigedColorBox = pictureBox_ColourSelectionRangeEnd;

      sgColourSelectionState.AssigedColorPicker = colorPicker_ColourSelectionState;
      sgColourSelectionRangeEnd.AssigedColorPicker = colorPicker_ColourSelectionRangeEnd;

      // The Tag string is the variable name passed to Initialize. Dropdowns report through
      // Sg_ValueChanged and checkboxes through cb_ValueChanged. Every listed control is made
      // visible here; per-control hiding is done afterwards through IsVisible.
      foreach (UserControl sg in sgControls)
      {
        Util.sgDropdownListAssistent sgDdl = sg as Util.sgDropdownListAssistent;
        if (sgDdl != null)
        {
          sgDdl.Initialize((string)sg.Tag, arg);
          sgDdl.ValueChanged += new System.EventHandler(Sg_ValueChanged);
        }
        Util.sgCheckboxAssistent sgCb = sg as Util.sgCheckboxAssistent;
        if (sgCb != null)
        {
          sgCb.Initialize((string)sg.Tag, arg);
          sgCb.ValueChanged += new System.EventHandler(cb_ValueChanged);
        }
        sg.Visible = true;
      }
      base.initPicture(pg);
      base.showPicture("");
      // UpdateControls must run first, because ResizeControls stacks rows according to the
      // IsVisible flags it sets.
      this.UpdateControls();
      this.ResizeControls();

      return true;
    }
    #endregion

    #region Event-Handling
    /// <summary>
    /// A parameter status change re-reads values and visibility; layout is not recomputed here.
    /// </summary>
    public override void OnParameterStatusChanged()
    {
      this.UpdateControls();
    }

    /// <summary>
    /// Groessenaenderung eines Color Pickers.
    /// </summary>
    /// <param name="sender">is the object invoking the event.</param>
    /// <param name="e">contains the arguments for the event.</param>
    private void ColorPicker_SizeChanged(object sender, System.EventArgs e)
    {
      // A picker's height changes the stacked layout below it, so everything is repositioned.
      this.ResizeControls();
    }

    /// <summary>
    /// Event-Behandlung für Ändern der Farbe im Color Picker 
    /// </summary>
    /// <param name="sender">ObjektColorPicker</param>
    /// <param name="e">Event</param>
    private void ColorPicker_SelectedColorChanged(object sender, System.EventArgs e)
    {
      if (devData == null)
        return;
      // The picker's Tag is the variable base name. For example "ColourRgbValueState" maps to
      // ColourRgbValueState_Red, _Green and _Blue.
      Color changedColour = ((ColorPicker)sender).SelectedColor;
      Debug.WriteLine(changedColour.ToString());
      string baseName = (string)((ColorPicker)sender).Tag;

      InstanceVariable rVar = devData.GetVariable(baseName + "_Red");
      InstanceVariable gVar = devData.GetVariable(baseName + "_Green");
      InstanceVariable bVar = devData.GetVariable(baseName + "_Blue");

      // Each channel is written only when it differs from the stored integer, so unchanged
      // channels are not rewritten.
      if (rVar.ValueInt != changedColour.R)
        rVar.SetOfflineValue(changedColour.R);
      if (gVar.ValueInt != changedColour.G)
        gVar.SetOfflineValue(changedColour.G);
      if (bVar.ValueInt != changedColour.B)
        bVar.SetOfflineValue(changedColour.B);

      // Recomputes the preview box and the derived configuration string before the host is told of
      // the change, with no syntax scan.
      this.UpdateColorBox();
      host.OnParameterChanged(false /*scanSyntaxCheck*/);
    }

    /// <summary>
    /// Anpassen des Anzzeigefeldes 
    /// </summary>
    /// <param name="sender">Checkbox</param>
    /// <param name="e">changedEvent</param>
    private void cb_ValueChanged(object sender, System.EventArgs e)
    {
      if (devData == null)
        return;

      // OnValueChanged runs before the refresh, so UpdateControls sees the new value when deciding
      // which controls to show.
      Util.sgCheckboxAssistent cb = (Util.sgCheckboxAssistent)sender;
      cb.OnValueChanged();
      this.UpdateControls();
      this.ResizeControls();
      host.OnParameterChanged(false /*scanSyntaxCheck*/);
    }
    /// <summary>
    /// DropDownliste anpassen
    /// </summary>
    /// <param name="sender">DropDownListe</param>
    /// <param name="e">changedEvent</param>
    private void Sg_ValueChanged(object sender, System.EventArgs e)
    {
      if (devData == null)
        return;

      Util.sgDropdownListAssistent ddl = (Util.sgDropdownListAssistent)sender;
      string tag = (string)ddl.Tag;

      ddl.OnValueChanged();
      this.UpdateControls();
      this.ResizeControls();

      // Only the ColourBaseSignalisation and DisplayViews dropdowns ask the host for a syntax
      // scan; every other dropdown passes false.
      host.OnParameterChanged((tag == "ColourBaseSignalisation")
                        || (tag == "DisplayViews"));

    }

    /// <summary>
    /// Anzeigen der Enableten Felder 
    /// </summary>
    private void UpdateControls()
    {
      // Each dropdown and checkbox first refreshes its own label, value and state from the device
      // variables.
      foreach (UserControl sg in this.sgControls)
      {
        Util.sgDropdownListAssistent sgDdl = sg as Util.sgDropdownListAssistent;
        if (sgDdl != null)
        {
          sgDdl.UpdateLabel();
          sgDdl.UpdateValue();
          sgDdl.UpdateState();
        }
        Util.sgCheckboxAssistent sgCb = sg as Util.sgCheckboxAssistent;
        if (sgCb != null)
        {
          sgCb.UpdateLabel();
          sgCb.UpdateValue();
          sgCb.UpdateState();
        }
      }

      // Metscan-spezifische Behandlung
      MetV2Functions method = (MetV2Functions)
        DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                  
      // The version-"F" test and the visibility rules below come after the per-control refresh, so
      // they are the last visibility settings in this pass.
      if (! method.IsCompatibleVersion("F", arg.Variables))
      {
        sgColourBaseSignalisation.IsVisible = false;
        sgColourSelectionState.IsVisible = false;
        sgColourBaseBlockNo.IsVisible = false;
        sgColourBaseFbValue.IsVisible = false;
        sgColourSelectionBlinkingState.Visible = false;
      }

      // The relay label and relay colour selection share one visibility rule; blinking-relay and
      // note visibility each have their own.
      sgLabel_Relais.IsVisible = method.ColourBaseRelayVisible(arg);
      sgColourSelectionRangeEnd.IsVisible = method.ColourBaseRelayVisible(arg);
      sgColourSelectionBlinkingRelais.Visible = method.ColourSelectionBlinkingRelaysVisible(arg);

      sgNoteLabel.Visible = method.ColourBaseOperatingStateVisible(arg);

      // Listen-Statusanzeigen und ColorPicker EIN-/AUSblenden:
      foreach (UserControl sg in this.sgControls)
      {
        ColorAssignmentHelper sgAssign = sg as ColorAssignmentHelper;
        if (sgAssign != null)
        {
          ColorPickerHelper colorPicker = sgAssign.AssigedColorPicker;
          if (colorPicker != null)
          {
            // A picker is shown only when its assignment row is visible and its selection id is 0,
            // the custom choice also handled by case 0 in UpdateColorBox. Otherwise it is hidden
            // and takes no layout space.
            if (sgAssign.IsVisible && sgAssign.CurrentValueId == 0)
            {
              colorPicker.Visible = true;
              colorPicker.IsVisible = true;

              string colorKey = (string)colorPicker.Tag;

              InstanceVariable colorR = devData.GetVariable(colorKey + "_Red");
              InstanceVariable colorG = devData.GetVariable(colorKey + "_Green");
              InstanceVariable colorB = devData.GetVariable(colorKey + "_Blue");
              // Seeds the picker from the three stored channel variables. The changed flags report
              // any channel with Modified == 1, plus each channel separately.
              colorPicker.Initialize(Color.FromArgb(colorR.ValueInt, colorG.ValueInt, colorB.ValueInt));
              colorPicker.SetChangedFlag(((colorR.Modified == 1) || 
                                          (colorG.Modified == 1) || 
                                          (colorB.Modified == 1)), 
                                          (colorR.Modified == 1), 
                                          (colorG.Modified == 1), 
                                          (colorB.Modified == 1));
            }
            else
            {
              colorPicker.Visible = false;
              colorPicker.IsVisible = false;
            }
          }
        }
      }

      // Runs last, so the preview reads the picker colours just set.
      this.UpdateColorBox();
    }

    /// <summary>
    /// For each colour assignment, resolves the selected list value to RGB. Values 1 to 6 come from
    /// the device colour list, 0 from the assigned picker, and 7 or any other value leaves -1. The
    /// result is written as "r:g:b" into ColorConfigurationDeviceState or ColorConfigurationRelais,
    /// and the preview box is tinted.
    /// </summary>
    private void UpdateColorBox()
    {
      // -1 marks "no colour". It is reset for every assignment so one row's colour cannot leak
      // into the next.
      int red = -1;
      int green = -1;
      int blue = -1;

      MetV2Functions method = (MetV2Functions)
        DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

      foreach (UserControl sg in this.sgControls)
      {
        ColorAssignmentHelper sgAssign = sg as ColorAssignmentHelper;
        if (sgAssign != null)
        {
          string baseName = (string)sg.Tag;
          red = -1;
          green = -1;
          blue = -1;

          // The variable named by the Tag holds the selection list index.
          switch (arg.Variables.GetVariable(baseName).ValueInt)
          {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
              int colourSelectionListIndex = arg.Variables.GetVariable(baseName).ValueInt;
              red = method.GetColourSelectionListColour(colourSelectionListIndex, "red");
              green = method.GetColourSelectionListColour(colourSelectionListIndex, "green");
              blue = method.GetColourSelectionListColour(colourSelectionListIndex, "blue");

              break;
            // Reads the picker's current colour rather than the stored RGB variables.
            case 0: //Custom
              red = sgAssign.AssigedColorPicker.SelectedColor.R;
              green = sgAssign.AssigedColorPicker.SelectedColor.G;
              blue = sgAssign.AssigedColorPicker.SelectedColor.B;
              
              break;
            // OFF keeps all channels at -1, so the string becomes "-1:-1:-1" and the box falls
            // back to SystemColors.Control.
            case 7: //OFF
              
              break;
          };
          // Only these two Tags have a configuration variable; any other Tag only gets its box
          // updated.
          switch (baseName)
          {
            case "ColourSelectionState":
              arg.Variables.GetVariable("ColorConfigurationDeviceState").ValueStr =
                red.ToString() + ":" + green.ToString() + ":" + blue.ToString();
              break;
            case "ColourSelectionRangeEnd":
              arg.Variables.GetVariable("ColorConfigurationRelais").ValueStr =
                red.ToString() + ":" + green.ToString() + ":" + blue.ToString();
              break;
          }

          // Farbanzeige:
          if (red >= 0 && red <= 255 &&
              green >= 0 && green <= 255 &&
              blue >= 0 && blue <= 255)
          {
            // valider Farbcode
            sgAssign.AssigedColorBox.BackColor = Color.FromArgb(red, green, blue);
          }
          else
          {
            // invalide Farbe, zurücksetzen
            sgAssign.AssigedColorBox.BackColor = SystemColors.Control;
          }
          // The box follows its assignment row's IsVisible flag.
          sgAssign.AssigedColorBox.Visible = sgAssign.IsVisible;
        }
      }
    }

    /// <summary>
    /// Resize then width of the control.
    /// </summary>
    /// <param name="e">contains the arguments for the event.</param>
    protected override void OnResize(System.EventArgs e)
    {
      // Re-lays out after the base class handles the resize.
      base.OnResize(e);
      ResizeControls();
    }

    /// <summary>
    /// Hilfemethode zum Anpassen aller Controls an die Panelgröße
    /// </summary>
    private void ResizeControls()
    {
      // OnResize can fire before AddInitialisation has built the array.
      if (sgControls == null)
        return;

      // Clamps the usable width, floor first then FieldsMaxWidth. A 400-wide panel is laid out at
      // 544, unless FieldsMaxWidth is smaller, since that limit is applied second and wins.
      int panelWidth = panelParameter.Width;
      if (panelWidth < minimalSize.Width)
      {
        panelWidth = minimalSize.Width;
      }
      if (panelWidth > SpecialPage.FieldsMaxWidth)
      {
        panelWidth = SpecialPage.FieldsMaxWidth;
      }

      // Running vertical cursor; each visible row adds its height plus the shared spacing.
      int top = marginTop;

      foreach (UserControl sg in this.sgControls)
      {
        // Allgemeine Positionierung für Controls die Layoutstylespezifische
        // Controls-Property verwernden:
        Util.ISgControlHelper ctrlHelper = sg as Util.ISgControlHelper;
        // Every helper gets left, width and top, but the cursor advances only when IsVisible is
        // set. A hidden row therefore shares its top with the next row.
        if (ctrlHelper != null)
        {
          ctrlHelper.Left = marginLeft;
          ctrlHelper.Width = panelWidth - marginLeft - marginRight;
          ctrlHelper.Top = top;

          ColorPickerHelper picker = ctrlHelper as ColorPickerHelper;
          if (picker != null)
          {
            if (picker.IsVisible)
            {
              top += ctrlHelper.Height + space;
            }
          }
          else
          {
            if (ctrlHelper.IsVisible)
            {
              top += ctrlHelper.Height + space;
            }
          }
        }

        // Notiz-Control:
        sgNote note = sg as sgNote;
        // The note uses panel width minus 10 and a fixed 5-pixel gap, and it advances the cursor
        // whether or not it is visible.
        if (note != null)
        {
          note.Left = marginLeft;
          note.Top = top;
          note.Width = panelWidth - 10;
          top += note.Height + 5;
        }
      }

      // Tab stops come from the first dropdown's size. Index 1 indents the relay label, and index
      // 11 places each colour box in line with its assignment row.
      int[] tabPos = sgBaseControl.GetTabPositions(sgMenuLanguageSel.Width, sgMenuLanguageSel.Height);
      
      this.sgLabel_Relais.Left = marginLeft + tabPos[1];

      foreach (UserControl sg in this.sgControls)
      {
        ColorAssignmentHelper sgColor = sg as ColorAssignmentHelper;
        if (sgColor != null)
        {
          sgColor.AssigedColorBox.Top = sgColor.Top;
          sgColor.AssigedColorBox.Left = tabPos[11]
            + marginLeft + 5;
        }
      }

      // Required height is the layout bottom plus the header panel and the picture. The change
      // notification is raised only when this value actually differs.
      int size = top + pnlHd.Height + pictureHeader.Height;
      if (minimalSize.Height != size)
      {
        minimalSize.Height = size;
        OnMinimalSizeChanged();
      }
    }
    #endregion

    
  }
}
