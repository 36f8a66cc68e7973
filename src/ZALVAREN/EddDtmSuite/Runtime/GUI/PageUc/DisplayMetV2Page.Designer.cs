namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
  partial class DisplayMetV2Page
  {
  /// <summary> 
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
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
    this.sgMenuLanguageSel = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgDisplayViews = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgDisplayAutoChange = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgColourBaseSignalisation = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgColourBaseBlockNo = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgColourBaseFbValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
    this.sgColourSelectionRelay1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionRelay2 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionRelay3 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionRelay4 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionRelay5 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionRelay6 = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.pictureBox_ColourSelectionState = new System.Windows.Forms.PictureBox();
    this.pictureBox_ColourSelectionRangeEnd = new System.Windows.Forms.PictureBox();
    this.colorPicker_ColourSelectionRangeEnd = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPickerHelper();
    this.colorPicker_ColourSelectionState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPickerHelper();
    this.sgColourSelectionRangeEnd = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorAssignmentHelper();
    this.sgColourSelectionState = new ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorAssignmentHelper();
    this.sgLabel_Relais = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgLabelAssistent();
    this.sgColourSelectionBlinkingState = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgColourSelectionBlinkingRelais = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgCheckboxAssistent();
    this.sgNoteLabel = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
    this.panelParameter.SuspendLayout();
    this.pnlHd.SuspendLayout();
    this.panelPict.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ColourSelectionState)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ColourSelectionRangeEnd)).BeginInit();
    this.SuspendLayout();
    // 
    // panelParameter
    // 
    this.panelParameter.Controls.Add(this.sgNoteLabel);
    this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingRelais);
    this.panelParameter.Controls.Add(this.sgColourSelectionBlinkingState);
    this.panelParameter.Controls.Add(this.sgLabel_Relais);
    this.panelParameter.Controls.Add(this.colorPicker_ColourSelectionRangeEnd);
    this.panelParameter.Controls.Add(this.colorPicker_ColourSelectionState);
    this.panelParameter.Controls.Add(this.pictureBox_ColourSelectionRangeEnd);
    this.panelParameter.Controls.Add(this.pictureBox_ColourSelectionState);
    this.panelParameter.Controls.Add(this.sgColourSelectionRangeEnd);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay6);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay5);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay4);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay3);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay2);
    this.panelParameter.Controls.Add(this.sgColourSelectionRelay1);
    this.panelParameter.Controls.Add(this.sgColourBaseFbValue);
    this.panelParameter.Controls.Add(this.sgColourBaseBlockNo);
    this.panelParameter.Controls.Add(this.sgColourSelectionState);
    this.panelParameter.Controls.Add(this.sgColourBaseSignalisation);
    this.panelParameter.Controls.Add(this.sgDisplayAutoChange);
    this.panelParameter.Controls.Add(this.sgDisplayViews);
    this.panelParameter.Controls.Add(this.sgMenuLanguageSel);
    this.panelParameter.Size = new System.Drawing.Size(512, 604);
    // 
    // sgMenuLanguageSel
    // 
    this.sgMenuLanguageSel.BlockNo = null;
    this.sgMenuLanguageSel.CurrentValue = null;
    this.sgMenuLanguageSel.CurrentValueId = -1;
    this.sgMenuLanguageSel.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgMenuLanguageSel.HelpLink = null;
    this.sgMenuLanguageSel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgMenuLanguageSel.IsVisible = false;
    this.sgMenuLanguageSel.Label = null;
    this.sgMenuLanguageSel.Location = new System.Drawing.Point(25, 22);
    this.sgMenuLanguageSel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgMenuLanguageSel.MeasValueStatusSymbolInfo = "";
    this.sgMenuLanguageSel.Name = "sgMenuLanguageSel";
    this.sgMenuLanguageSel.Size = new System.Drawing.Size(456, 21);
    this.sgMenuLanguageSel.Sorted = false;
    this.sgMenuLanguageSel.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgMenuLanguageSel.TabIndex = 2;
    this.sgMenuLanguageSel.Tag = "MenuLanguageSel";
    this.sgMenuLanguageSel.ToolTip = null;
    this.sgMenuLanguageSel.ToolTipStatus = null;
    this.sgMenuLanguageSel.Visible = false;
    // 
    // sgDisplayViews
    // 
    this.sgDisplayViews.BlockNo = null;
    this.sgDisplayViews.CurrentValue = null;
    this.sgDisplayViews.CurrentValueId = -1;
    this.sgDisplayViews.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgDisplayViews.HelpLink = null;
    this.sgDisplayViews.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgDisplayViews.IsVisible = false;
    this.sgDisplayViews.Label = null;
    this.sgDisplayViews.Location = new System.Drawing.Point(25, 49);
    this.sgDisplayViews.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgDisplayViews.MeasValueStatusSymbolInfo = "";
    this.sgDisplayViews.Name = "sgDisplayViews";
    this.sgDisplayViews.Size = new System.Drawing.Size(456, 21);
    this.sgDisplayViews.Sorted = false;
    this.sgDisplayViews.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgDisplayViews.TabIndex = 3;
    this.sgDisplayViews.Tag = "DisplayViews";
    this.sgDisplayViews.ToolTip = null;
    this.sgDisplayViews.ToolTipStatus = null;
    this.sgDisplayViews.Visible = false;
    // 
    // sgDisplayAutoChange
    // 
    this.sgDisplayAutoChange.BlockNo = null;
    this.sgDisplayAutoChange.CurrentValue = null;
    this.sgDisplayAutoChange.CurrentValueId = -1;
    this.sgDisplayAutoChange.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgDisplayAutoChange.HelpLink = null;
    this.sgDisplayAutoChange.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgDisplayAutoChange.IsVisible = false;
    this.sgDisplayAutoChange.Label = null;
    this.sgDisplayAutoChange.Location = new System.Drawing.Point(25, 76);
    this.sgDisplayAutoChange.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgDisplayAutoChange.MeasValueStatusSymbolInfo = "";
    this.sgDisplayAutoChange.Name = "sgDisplayAutoChange";
    this.sgDisplayAutoChange.Size = new System.Drawing.Size(456, 21);
    this.sgDisplayAutoChange.Sorted = false;
    this.sgDisplayAutoChange.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgDisplayAutoChange.TabIndex = 4;
    this.sgDisplayAutoChange.Tag = "DisplayAutoChange";
    this.sgDisplayAutoChange.ToolTip = null;
    this.sgDisplayAutoChange.ToolTipStatus = null;
    this.sgDisplayAutoChange.Visible = false;
    // 
    // sgColourBaseSignalisation
    // 
    this.sgColourBaseSignalisation.BlockNo = null;
    this.sgColourBaseSignalisation.CurrentValue = null;
    this.sgColourBaseSignalisation.CurrentValueId = -1;
    this.sgColourBaseSignalisation.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgColourBaseSignalisation.HelpLink = null;
    this.sgColourBaseSignalisation.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgColourBaseSignalisation.IsVisible = false;
    this.sgColourBaseSignalisation.Label = null;
    this.sgColourBaseSignalisation.Location = new System.Drawing.Point(25, 103);
    this.sgColourBaseSignalisation.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourBaseSignalisation.MeasValueStatusSymbolInfo = "";
    this.sgColourBaseSignalisation.Name = "sgColourBaseSignalisation";
    this.sgColourBaseSignalisation.Size = new System.Drawing.Size(456, 21);
    this.sgColourBaseSignalisation.Sorted = false;
    this.sgColourBaseSignalisation.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourBaseSignalisation.TabIndex = 5;
    this.sgColourBaseSignalisation.Tag = "ColourBaseSignalisation";
    this.sgColourBaseSignalisation.ToolTip = null;
    this.sgColourBaseSignalisation.ToolTipStatus = null;
    // 
    // sgColourBaseBlockNo
    // 
    this.sgColourBaseBlockNo.BlockNo = null;
    this.sgColourBaseBlockNo.CurrentValue = null;
    this.sgColourBaseBlockNo.CurrentValueId = -1;
    this.sgColourBaseBlockNo.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgColourBaseBlockNo.HelpLink = null;
    this.sgColourBaseBlockNo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgColourBaseBlockNo.IsVisible = false;
    this.sgColourBaseBlockNo.Label = null;
    this.sgColourBaseBlockNo.Location = new System.Drawing.Point(25, 209);
    this.sgColourBaseBlockNo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourBaseBlockNo.MeasValueStatusSymbolInfo = "";
    this.sgColourBaseBlockNo.Name = "sgColourBaseBlockNo";
    this.sgColourBaseBlockNo.Size = new System.Drawing.Size(456, 21);
    this.sgColourBaseBlockNo.Sorted = false;
    this.sgColourBaseBlockNo.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourBaseBlockNo.TabIndex = 7;
    this.sgColourBaseBlockNo.Tag = "ColourBaseBlockNo";
    this.sgColourBaseBlockNo.ToolTip = null;
    this.sgColourBaseBlockNo.ToolTipStatus = null;
    this.sgColourBaseBlockNo.Visible = false;
    // 
    // sgColourBaseFbValue
    // 
    this.sgColourBaseFbValue.BlockNo = null;
    this.sgColourBaseFbValue.CurrentValue = null;
    this.sgColourBaseFbValue.CurrentValueId = -1;
    this.sgColourBaseFbValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgColourBaseFbValue.HelpLink = null;
    this.sgColourBaseFbValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgColourBaseFbValue.IsVisible = false;
    this.sgColourBaseFbValue.Label = null;
    this.sgColourBaseFbValue.Location = new System.Drawing.Point(25, 236);
    this.sgColourBaseFbValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourBaseFbValue.MeasValueStatusSymbolInfo = "";
    this.sgColourBaseFbValue.Name = "sgColourBaseFbValue";
    this.sgColourBaseFbValue.Size = new System.Drawing.Size(456, 21);
    this.sgColourBaseFbValue.Sorted = false;
    this.sgColourBaseFbValue.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourBaseFbValue.TabIndex = 8;
    this.sgColourBaseFbValue.Tag = "ColourBaseFbValue";
    this.sgColourBaseFbValue.ToolTip = null;
    this.sgColourBaseFbValue.ToolTipStatus = null;
    this.sgColourBaseFbValue.Visible = false;
    // 
    // sgColourSelectionRelay1
    // 
    this.sgColourSelectionRelay1.BlockNo = null;
    this.sgColourSelectionRelay1.CurrentValue = false;
    this.sgColourSelectionRelay1.HelpLink = null;
    this.sgColourSelectionRelay1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay1.Label = null;
    this.sgColourSelectionRelay1.Location = new System.Drawing.Point(25, 272);
    this.sgColourSelectionRelay1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay1.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay1.Name = "sgColourSelectionRelay1";
    this.sgColourSelectionRelay1.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay1.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay1.TabIndex = 9;
    this.sgColourSelectionRelay1.Tag = "ColourSelectionRelay1";
    this.sgColourSelectionRelay1.ToolTip = null;
    this.sgColourSelectionRelay1.ToolTipStatus = null;
    this.sgColourSelectionRelay1.Visible = false;
    // 
    // sgColourSelectionRelay2
    // 
    this.sgColourSelectionRelay2.BlockNo = null;
    this.sgColourSelectionRelay2.CurrentValue = false;
    this.sgColourSelectionRelay2.HelpLink = null;
    this.sgColourSelectionRelay2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay2.Label = null;
    this.sgColourSelectionRelay2.Location = new System.Drawing.Point(25, 299);
    this.sgColourSelectionRelay2.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay2.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay2.Name = "sgColourSelectionRelay2";
    this.sgColourSelectionRelay2.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay2.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay2.TabIndex = 10;
    this.sgColourSelectionRelay2.Tag = "ColourSelectionRelay2";
    this.sgColourSelectionRelay2.ToolTip = null;
    this.sgColourSelectionRelay2.ToolTipStatus = null;
    this.sgColourSelectionRelay2.Visible = false;
    // 
    // sgColourSelectionRelay3
    // 
    this.sgColourSelectionRelay3.BlockNo = null;
    this.sgColourSelectionRelay3.CurrentValue = false;
    this.sgColourSelectionRelay3.HelpLink = null;
    this.sgColourSelectionRelay3.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay3.Label = null;
    this.sgColourSelectionRelay3.Location = new System.Drawing.Point(25, 326);
    this.sgColourSelectionRelay3.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay3.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay3.Name = "sgColourSelectionRelay3";
    this.sgColourSelectionRelay3.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay3.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay3.TabIndex = 11;
    this.sgColourSelectionRelay3.Tag = "ColourSelectionRelay3";
    this.sgColourSelectionRelay3.ToolTip = null;
    this.sgColourSelectionRelay3.ToolTipStatus = null;
    this.sgColourSelectionRelay3.Visible = false;
    // 
    // sgColourSelectionRelay4
    // 
    this.sgColourSelectionRelay4.BlockNo = null;
    this.sgColourSelectionRelay4.CurrentValue = false;
    this.sgColourSelectionRelay4.HelpLink = null;
    this.sgColourSelectionRelay4.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay4.Label = null;
    this.sgColourSelectionRelay4.Location = new System.Drawing.Point(25, 353);
    this.sgColourSelectionRelay4.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay4.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay4.Name = "sgColourSelectionRelay4";
    this.sgColourSelectionRelay4.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay4.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay4.TabIndex = 12;
    this.sgColourSelectionRelay4.Tag = "ColourSelectionRelay4";
    this.sgColourSelectionRelay4.ToolTip = null;
    this.sgColourSelectionRelay4.ToolTipStatus = null;
    this.sgColourSelectionRelay4.Visible = false;
    // 
    // sgColourSelectionRelay5
    // 
    this.sgColourSelectionRelay5.BlockNo = null;
    this.sgColourSelectionRelay5.CurrentValue = false;
    this.sgColourSelectionRelay5.HelpLink = null;
    this.sgColourSelectionRelay5.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay5.Label = null;
    this.sgColourSelectionRelay5.Location = new System.Drawing.Point(25, 380);
    this.sgColourSelectionRelay5.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay5.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay5.Name = "sgColourSelectionRelay5";
    this.sgColourSelectionRelay5.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay5.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay5.TabIndex = 13;
    this.sgColourSelectionRelay5.Tag = "ColourSelectionRelay5";
    this.sgColourSelectionRelay5.ToolTip = null;
    this.sgColourSelectionRelay5.ToolTipStatus = null;
    this.sgColourSelectionRelay5.Visible = false;
    // 
    // sgColourSelectionRelay6
    // 
    this.sgColourSelectionRelay6.BlockNo = null;
    this.sgColourSelectionRelay6.CurrentValue = false;
    this.sgColourSelectionRelay6.HelpLink = null;
    this.sgColourSelectionRelay6.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRelay6.Label = null;
    this.sgColourSelectionRelay6.Location = new System.Drawing.Point(25, 407);
    this.sgColourSelectionRelay6.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRelay6.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRelay6.Name = "sgColourSelectionRelay6";
    this.sgColourSelectionRelay6.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRelay6.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRelay6.TabIndex = 14;
    this.sgColourSelectionRelay6.Tag = "ColourSelectionRelay6";
    this.sgColourSelectionRelay6.ToolTip = null;
    this.sgColourSelectionRelay6.ToolTipStatus = null;
    this.sgColourSelectionRelay6.Visible = false;
    // 
    // pictureBox_ColourSelectionState
    // 
    this.pictureBox_ColourSelectionState.Location = new System.Drawing.Point(447, 131);
    this.pictureBox_ColourSelectionState.Name = "pictureBox_ColourSelectionState";
    this.pictureBox_ColourSelectionState.Size = new System.Drawing.Size(20, 20);
    this.pictureBox_ColourSelectionState.TabIndex = 16;
    this.pictureBox_ColourSelectionState.TabStop = false;
    // 
    // pictureBox_ColourSelectionRangeEnd
    // 
    this.pictureBox_ColourSelectionRangeEnd.Location = new System.Drawing.Point(435, 434);
    this.pictureBox_ColourSelectionRangeEnd.Name = "pictureBox_ColourSelectionRangeEnd";
    this.pictureBox_ColourSelectionRangeEnd.Size = new System.Drawing.Size(20, 20);
    this.pictureBox_ColourSelectionRangeEnd.TabIndex = 17;
    this.pictureBox_ColourSelectionRangeEnd.TabStop = false;
    // 
    // colorPicker_ColourSelectionRangeEnd
    // 
    this.colorPicker_ColourSelectionRangeEnd.BackColor = System.Drawing.Color.Transparent;
    this.colorPicker_ColourSelectionRangeEnd.ColorMapIndex = -1;
    this.colorPicker_ColourSelectionRangeEnd.IsVisible = false;
    this.colorPicker_ColourSelectionRangeEnd.Location = new System.Drawing.Point(3, 356);
    this.colorPicker_ColourSelectionRangeEnd.Name = "colorPicker_ColourSelectionRangeEnd";
    this.colorPicker_ColourSelectionRangeEnd.SelectedColor = System.Drawing.Color.Transparent;
    this.colorPicker_ColourSelectionRangeEnd.Size = new System.Drawing.Size(591, 72);
    this.colorPicker_ColourSelectionRangeEnd.TabIndex = 19;
    this.colorPicker_ColourSelectionRangeEnd.Tag = "ColourRgbValueRangeEnd";
    this.colorPicker_ColourSelectionRangeEnd.Visible = false;
    // 
    // colorPicker_ColourSelectionState
    // 
    this.colorPicker_ColourSelectionState.BackColor = System.Drawing.Color.Transparent;
    this.colorPicker_ColourSelectionState.ColorMapIndex = -1;
    this.colorPicker_ColourSelectionState.IsVisible = false;
    this.colorPicker_ColourSelectionState.Location = new System.Drawing.Point(9, 146);
    this.colorPicker_ColourSelectionState.Name = "colorPicker_ColourSelectionState";
    this.colorPicker_ColourSelectionState.SelectedColor = System.Drawing.Color.Transparent;
    this.colorPicker_ColourSelectionState.Size = new System.Drawing.Size(591, 72);
    this.colorPicker_ColourSelectionState.TabIndex = 18;
    this.colorPicker_ColourSelectionState.Tag = "ColourRgbValueState";
    this.colorPicker_ColourSelectionState.Visible = false;
    // 
    // sgColourSelectionRangeEnd
    // 
    this.sgColourSelectionRangeEnd.AssigedColorBox = null;
    this.sgColourSelectionRangeEnd.AssigedColorPicker = null;
    this.sgColourSelectionRangeEnd.BlockNo = null;
    this.sgColourSelectionRangeEnd.CurrentValue = null;
    this.sgColourSelectionRangeEnd.CurrentValueId = -1;
    this.sgColourSelectionRangeEnd.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgColourSelectionRangeEnd.HelpLink = null;
    this.sgColourSelectionRangeEnd.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionRangeEnd.IsVisible = false;
    this.sgColourSelectionRangeEnd.Label = null;
    this.sgColourSelectionRangeEnd.Location = new System.Drawing.Point(25, 434);
    this.sgColourSelectionRangeEnd.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionRangeEnd.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionRangeEnd.Name = "sgColourSelectionRangeEnd";
    this.sgColourSelectionRangeEnd.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionRangeEnd.Sorted = false;
    this.sgColourSelectionRangeEnd.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionRangeEnd.TabIndex = 15;
    this.sgColourSelectionRangeEnd.Tag = "ColourSelectionRangeEnd";
    this.sgColourSelectionRangeEnd.ToolTip = null;
    this.sgColourSelectionRangeEnd.ToolTipStatus = null;
    this.sgColourSelectionRangeEnd.Visible = false;
    // 
    // sgColourSelectionState
    // 
    this.sgColourSelectionState.AssigedColorBox = null;
    this.sgColourSelectionState.AssigedColorPicker = null;
    this.sgColourSelectionState.BlockNo = null;
    this.sgColourSelectionState.CurrentValue = null;
    this.sgColourSelectionState.CurrentValueId = -1;
    this.sgColourSelectionState.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
    this.sgColourSelectionState.HelpLink = null;
    this.sgColourSelectionState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgColourSelectionState.IsVisible = false;
    this.sgColourSelectionState.Label = null;
    this.sgColourSelectionState.Location = new System.Drawing.Point(25, 130);
    this.sgColourSelectionState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionState.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionState.Name = "sgColourSelectionState";
    this.sgColourSelectionState.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionState.Sorted = false;
    this.sgColourSelectionState.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionState.TabIndex = 6;
    this.sgColourSelectionState.Tag = "ColourSelectionState";
    this.sgColourSelectionState.ToolTip = null;
    this.sgColourSelectionState.ToolTipStatus = null;
    this.sgColourSelectionState.Visible = false;
    // 
    // sgLabel_Relais
    // 
    this.sgLabel_Relais.BlockNo = null;
    this.sgLabel_Relais.HelpLink = null;
    this.sgLabel_Relais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.no;
    this.sgLabel_Relais.IsVisible = true;
    this.sgLabel_Relais.Label = null;
    this.sgLabel_Relais.Location = new System.Drawing.Point(25, 126);
    this.sgLabel_Relais.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgLabel_Relais.MeasValueStatusSymbolInfo = "";
    this.sgLabel_Relais.Name = "sgLabel_Relais";
    this.sgLabel_Relais.Size = new System.Drawing.Size(192, 24);
    this.sgLabel_Relais.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgLabel_Relais.TabIndex = 20;
    this.sgLabel_Relais.ToolTip = null;
    this.sgLabel_Relais.ToolTipStatus = null;
    // 
    // sgColourSelectionBlinkingState
    // 
    this.sgColourSelectionBlinkingState.BlockNo = null;
    this.sgColourSelectionBlinkingState.CurrentValue = false;
    this.sgColourSelectionBlinkingState.HelpLink = null;
    this.sgColourSelectionBlinkingState.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionBlinkingState.Label = null;
    this.sgColourSelectionBlinkingState.Location = new System.Drawing.Point(28, 495);
    this.sgColourSelectionBlinkingState.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionBlinkingState.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionBlinkingState.Name = "sgColourSelectionBlinkingState";
    this.sgColourSelectionBlinkingState.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionBlinkingState.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionBlinkingState.TabIndex = 21;
    this.sgColourSelectionBlinkingState.Tag = "ColourSelectionBlinkingState";
    this.sgColourSelectionBlinkingState.ToolTip = null;
    this.sgColourSelectionBlinkingState.ToolTipStatus = null;
    // 
    // sgColourSelectionBlinkingRelais
    // 
    this.sgColourSelectionBlinkingRelais.BlockNo = null;
    this.sgColourSelectionBlinkingRelais.CurrentValue = false;
    this.sgColourSelectionBlinkingRelais.HelpLink = null;
    this.sgColourSelectionBlinkingRelais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.two;
    this.sgColourSelectionBlinkingRelais.Label = null;
    this.sgColourSelectionBlinkingRelais.Location = new System.Drawing.Point(28, 495);
    this.sgColourSelectionBlinkingRelais.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgColourSelectionBlinkingRelais.MeasValueStatusSymbolInfo = "";
    this.sgColourSelectionBlinkingRelais.Name = "sgColourSelectionBlinkingRelais";
    this.sgColourSelectionBlinkingRelais.Size = new System.Drawing.Size(456, 21);
    this.sgColourSelectionBlinkingRelais.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgColourSelectionBlinkingRelais.TabIndex = 21;
    this.sgColourSelectionBlinkingRelais.Tag = "ColourSelectionBlinkingRelais";
    this.sgColourSelectionBlinkingRelais.ToolTip = null;
    this.sgColourSelectionBlinkingRelais.ToolTipStatus = null;
    // 
    // sgNoteLabel
    // 
    this.sgNoteLabel.AutoSize = false;
    this.sgNoteLabel.BlockNo = null;
    this.sgNoteLabel.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
    this.sgNoteLabel.HelpLink = null;
    this.sgNoteLabel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.one;
    this.sgNoteLabel.Label = "Die Zuweisung der Hintergrundfarbe....";
    this.sgNoteLabel.Location = new System.Drawing.Point(0, 554);
    this.sgNoteLabel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
    this.sgNoteLabel.MeasValueStatusSymbolInfo = "";
    this.sgNoteLabel.Name = "sgNoteLabel";
    this.sgNoteLabel.Size = new System.Drawing.Size(464, 53);
    this.sgNoteLabel.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
    this.sgNoteLabel.TabIndex = 22;
    this.sgNoteLabel.ToolTip = null;
    this.sgNoteLabel.ToolTipStatus = null;
    // 
    // DisplayMetV2Page
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.Name = "DisplayMetV2Page";
    this.Size = new System.Drawing.Size(512, 828);
    this.panelParameter.ResumeLayout(false);
    this.panelParameter.PerformLayout();
    this.pnlHd.ResumeLayout(false);
    this.pnlHd.PerformLayout();
    this.panelPict.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ColourSelectionState)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.pictureBox_ColourSelectionRangeEnd)).EndInit();
    this.ResumeLayout(false);

  }

  #endregion

}
}
