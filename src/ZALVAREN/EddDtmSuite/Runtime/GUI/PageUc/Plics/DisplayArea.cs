/*
 * Edits one colour range of a bar display: the range limits, a colour chosen from a list, and,
 * when the list id is 0, a custom colour. The custom colour is either picked from a strip of
 * preset colours with a slider or typed as red, green and blue numbers. AddInitialisation does the
 * setup once device data exist: it loads the colour map, resolves this page's parameter names
 * through P3Bar1xFunctions, binds the edit controls to them, and picks map or RGB mode through
 * SetColor. Each control change writes device variables, and UpdateControls then re-reads the
 * colour boxes, recolours the swatch and redraws the header picture of all ranges. The colorMap,
 * selected and isMapEnabled fields are shared by the slider, the radio buttons and the paint
 * handler, and isMapEnabled decides which of the two colour inputs is enabled.
 */
#region Using

using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

#endregion

using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

#region Using

using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics
{
    /// <summary>
    /// Settings page for one display range: range limits, a colour choice list and a custom colour
    /// picked from the map slider or typed as red/green/blue values, plus a preview bar picture.
    /// </summary>
    public class DisplayArea : specialPagePict
    {
        /// <summary>
        /// Created only by showInfo; while it is null, updateShowInfo leaves the header picture
        /// alone.
        /// </summary>
        PictureGeneratorDisplayArea pictGen;
        sgTextBoxAssistent sgTextBoxRed;
        System.Windows.Forms.PictureBox pictureBoxRGB;
        sgTextBoxAssistent sgTextBoxGreen;
        sgTextBoxAssistent sgTextBoxBlue;
        private System.Windows.Forms.PictureBox pictureBoxMap;
        private System.Windows.Forms.TrackBar colorTrackBar;
        private System.Windows.Forms.RadioButton radioButtonRgb;
        private System.Windows.Forms.RadioButton radioButtonMap;
        /// <summary>
        /// Built in AddInitialisation from the page's device data, context, dictionary, block
        /// number and parameter list; every bound control and every variable lookup goes through
        /// it.
        /// </summary>
        ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument arg;
        /// <summary>
        /// Null until AddInitialisation loads it, which is why the paint and scroll handlers check
        /// it first.
        /// </summary>
        private LedColorMap colorMap;
        /// <summary>
        /// Either a clone of a map entry or a custom colour with Id 999, as set by SetColor and
        /// radioButtonMap_CheckedChanged.
        /// </summary>
        private LedColor selected;
        /// <summary>
        /// The six parameter names are resolved per page from the page name; the From and To names
        /// can be empty, and those boxes are then not bound.
        /// </summary>
        private string parNameRed;
        private string parNameGreen;
        private string parNameBlue;
        private string parNameFrom;
        private string parNameTo;
        private string parNameColourSelection;
        private sgTextBoxAssistent sgTxtAreaTo;
        private sgTextBoxAssistent sgTxtAreaFrom;
        private System.Windows.Forms.Label lblArea;
        private sgDropdownListAssistent sgListColourSelection;
        /// <summary>
        /// Written only by SetMapEnabled; the paint handler reads it for the strip opacity and
        /// UpdateControls enables the RGB boxes only while it is false.
        /// </summary>
        private bool isMapEnabled;
        private System.ComponentModel.IContainer components = null;
        #region variables

        /// <summary>
        /// Holds the range number 1 to 4 that getRangeNo derives from the page name.
        /// </summary>
        private int rangeNo = 1;

        #endregion

        /// <summary>
        /// Only the designer controls are built here; everything that needs device data waits for
        /// AddInitialisation.
        /// </summary>
        public DisplayArea()
        {
            InitializeComponent();
        }

        protected override void OnResize(System.EventArgs e)
        {
            // base.OnResize raises the Resize event, so DisplayArea_Resize has already set the new
            // map width when the repaint below is requested.
            base.OnResize(e);
            // Each map strip's width depends on the picture box width, so the map is repainted
            // after a resize.
            if (pictureBoxMap != null)
                pictureBoxMap.Invalidate(true);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.sgTextBoxRed = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxGreen = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxBlue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.pictureBoxRGB = new System.Windows.Forms.PictureBox();
            this.radioButtonMap = new System.Windows.Forms.RadioButton();
            this.radioButtonRgb = new System.Windows.Forms.RadioButton();
            this.pictureBoxMap = new System.Windows.Forms.PictureBox();
            this.colorTrackBar = new System.Windows.Forms.TrackBar();
            this.sgTxtAreaFrom = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTxtAreaTo = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.lblArea = new System.Windows.Forms.Label();
            this.sgListColourSelection = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRGB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.lblArea);
            this.panelParameter.Controls.Add(this.sgTxtAreaTo);
            this.panelParameter.Controls.Add(this.sgTxtAreaFrom);
            this.panelParameter.Controls.Add(this.pictureBoxRGB);
            this.panelParameter.Controls.Add(this.sgTextBoxRed);
            this.panelParameter.Controls.Add(this.pictureBoxMap);
            this.panelParameter.Controls.Add(this.colorTrackBar);
            this.panelParameter.Controls.Add(this.radioButtonRgb);
            this.panelParameter.Controls.Add(this.radioButtonMap);
            this.panelParameter.Controls.Add(this.sgTextBoxBlue);
            this.panelParameter.Controls.Add(this.sgTextBoxGreen);
            this.panelParameter.Controls.Add(this.sgListColourSelection);
            this.panelParameter.Size = new System.Drawing.Size(948, 376);
            // 
            // pnlHd
            // 
            this.pnlHd.Size = new System.Drawing.Size(948, 24);
            // 
            // panelPict
            // 
            this.panelPict.Size = new System.Drawing.Size(948, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Size = new System.Drawing.Size(948, 200);
            // 
            // sgTextBoxRed
            // 
            this.sgTextBoxRed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgTextBoxRed.BlockNo = null;
            this.sgTextBoxRed.CurrentUnit = "";
            this.sgTextBoxRed.CurrentValue = null;
            this.sgTextBoxRed.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._100Percent;
            this.sgTextBoxRed.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgTextBoxRed.FormatInfo = 0;
            this.sgTextBoxRed.HelpLink = null;
            this.sgTextBoxRed.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel2;
            this.sgTextBoxRed.Label = "Rot";
            this.sgTextBoxRed.Location = new System.Drawing.Point(51, 268);
            this.sgTextBoxRed.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxRed.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxRed.Name = "sgTextBoxRed";
            this.sgTextBoxRed.Readonly = false;
            this.sgTextBoxRed.Size = new System.Drawing.Size(664, 24);
            this.sgTextBoxRed.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxRed.TabIndex = 65;
            this.sgTextBoxRed.ToolTip = null;
            this.sgTextBoxRed.ToolTipStatus = null;
            this.sgTextBoxRed.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxRed.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxRed.ValueChanged += new System.EventHandler(this.sgTextBoxRed_ValueChanged);
            // 
            // sgTextBoxGreen
            // 
            this.sgTextBoxGreen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgTextBoxGreen.BlockNo = null;
            this.sgTextBoxGreen.CurrentUnit = "";
            this.sgTextBoxGreen.CurrentValue = null;
            this.sgTextBoxGreen.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._100Percent;
            this.sgTextBoxGreen.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgTextBoxGreen.FormatInfo = 0;
            this.sgTextBoxGreen.HelpLink = null;
            this.sgTextBoxGreen.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel2;
            this.sgTextBoxGreen.Label = "Grün";
            this.sgTextBoxGreen.Location = new System.Drawing.Point(51, 300);
            this.sgTextBoxGreen.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxGreen.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxGreen.Name = "sgTextBoxGreen";
            this.sgTextBoxGreen.Readonly = false;
            this.sgTextBoxGreen.Size = new System.Drawing.Size(664, 24);
            this.sgTextBoxGreen.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxGreen.TabIndex = 66;
            this.sgTextBoxGreen.ToolTip = null;
            this.sgTextBoxGreen.ToolTipStatus = null;
            this.sgTextBoxGreen.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxGreen.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxGreen.ValueChanged += new System.EventHandler(this.sgTextBoxGreen_ValueChanged);
            // 
            // sgTextBoxBlue
            // 
            this.sgTextBoxBlue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgTextBoxBlue.BlockNo = null;
            this.sgTextBoxBlue.CurrentUnit = "";
            this.sgTextBoxBlue.CurrentValue = null;
            this.sgTextBoxBlue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._100Percent;
            this.sgTextBoxBlue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgTextBoxBlue.FormatInfo = 0;
            this.sgTextBoxBlue.HelpLink = null;
            this.sgTextBoxBlue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel2;
            this.sgTextBoxBlue.Label = "Blau";
            this.sgTextBoxBlue.Location = new System.Drawing.Point(51, 332);
            this.sgTextBoxBlue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxBlue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxBlue.Name = "sgTextBoxBlue";
            this.sgTextBoxBlue.Readonly = false;
            this.sgTextBoxBlue.Size = new System.Drawing.Size(664, 24);
            this.sgTextBoxBlue.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxBlue.TabIndex = 67;
            this.sgTextBoxBlue.ToolTip = null;
            this.sgTextBoxBlue.ToolTipStatus = null;
            this.sgTextBoxBlue.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxBlue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxBlue.ValueChanged += new System.EventHandler(this.sgTextBoxBlue_ValueChanged);
            // 
            // pictureBoxRGB
            // 
            this.pictureBoxRGB.Location = new System.Drawing.Point(740, 120);
            this.pictureBoxRGB.Name = "pictureBoxRGB";
            this.pictureBoxRGB.Size = new System.Drawing.Size(25, 23);
            this.pictureBoxRGB.TabIndex = 68;
            this.pictureBoxRGB.TabStop = false;
            // 
            // radioButtonMap
            // 
            this.radioButtonMap.AutoSize = true;
            this.radioButtonMap.Location = new System.Drawing.Point(51, 192);
            this.radioButtonMap.Name = "radioButtonMap";
            this.radioButtonMap.Size = new System.Drawing.Size(14, 13);
            this.radioButtonMap.TabIndex = 69;
            this.radioButtonMap.TabStop = true;
            this.radioButtonMap.UseVisualStyleBackColor = true;
            this.radioButtonMap.CheckedChanged += new System.EventHandler(this.radioButtonMap_CheckedChanged);
            // 
            // radioButtonRgb
            // 
            this.radioButtonRgb.AutoSize = true;
            this.radioButtonRgb.Location = new System.Drawing.Point(51, 300);
            this.radioButtonRgb.Name = "radioButtonRgb";
            this.radioButtonRgb.Size = new System.Drawing.Size(14, 13);
            this.radioButtonRgb.TabIndex = 70;
            this.radioButtonRgb.TabStop = true;
            this.radioButtonRgb.UseVisualStyleBackColor = true;
            // 
            // pictureBoxMap
            // 
            this.pictureBoxMap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.pictureBoxMap.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.pictureBoxMap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxMap.Location = new System.Drawing.Point(99, 182);
            this.pictureBoxMap.Name = "pictureBoxMap";
            this.pictureBoxMap.Size = new System.Drawing.Size(555, 30);
            this.pictureBoxMap.TabIndex = 71;
            this.pictureBoxMap.TabStop = false;
            this.pictureBoxMap.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxMap_Paint);
            // 
            // colorTrackBar
            // 
            this.colorTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.colorTrackBar.Location = new System.Drawing.Point(87, 218);
            this.colorTrackBar.Name = "colorTrackBar";
            this.colorTrackBar.Size = new System.Drawing.Size(580, 45);
            this.colorTrackBar.TabIndex = 72;
            this.colorTrackBar.TickFrequency = 255;
            this.colorTrackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.colorTrackBar.Scroll += new System.EventHandler(this.colorTrackBar_Scroll);
            // 
            // sgTxtAreaFrom
            // 
            this.sgTxtAreaFrom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgTxtAreaFrom.BlockNo = null;
            this.sgTxtAreaFrom.CurrentUnit = "";
            this.sgTxtAreaFrom.CurrentValue = null;
            this.sgTxtAreaFrom.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._50Percent;
            this.sgTxtAreaFrom.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgTxtAreaFrom.FormatInfo = 3;
            this.sgTxtAreaFrom.HelpLink = null;
            this.sgTxtAreaFrom.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel1;
            this.sgTxtAreaFrom.Label = "von";
            this.sgTxtAreaFrom.Location = new System.Drawing.Point(51, 45);
            this.sgTxtAreaFrom.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTxtAreaFrom.MeasValueStatusSymbolInfo = "";
            this.sgTxtAreaFrom.Name = "sgTxtAreaFrom";
            this.sgTxtAreaFrom.Readonly = false;
            this.sgTxtAreaFrom.Size = new System.Drawing.Size(664, 24);
            this.sgTxtAreaFrom.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTxtAreaFrom.TabIndex = 73;
            this.sgTxtAreaFrom.ToolTip = null;
            this.sgTxtAreaFrom.ToolTipStatus = null;
            this.sgTxtAreaFrom.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTxtAreaFrom.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTxtAreaFrom.ValueChanged += new System.EventHandler(this.sgTxtAreaFrom_ValueChanged);
            // 
            // sgTxtAreaTo
            // 
            this.sgTxtAreaTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgTxtAreaTo.BlockNo = null;
            this.sgTxtAreaTo.CurrentUnit = "";
            this.sgTxtAreaTo.CurrentValue = null;
            this.sgTxtAreaTo.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._50Percent;
            this.sgTxtAreaTo.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FloatingPoint;
            this.sgTxtAreaTo.FormatInfo = 3;
            this.sgTxtAreaTo.HelpLink = null;
            this.sgTxtAreaTo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel1;
            this.sgTxtAreaTo.Label = "bis";
            this.sgTxtAreaTo.Location = new System.Drawing.Point(51, 75);
            this.sgTxtAreaTo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTxtAreaTo.MeasValueStatusSymbolInfo = "";
            this.sgTxtAreaTo.Name = "sgTxtAreaTo";
            this.sgTxtAreaTo.Readonly = false;
            this.sgTxtAreaTo.Size = new System.Drawing.Size(664, 24);
            this.sgTxtAreaTo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTxtAreaTo.TabIndex = 74;
            this.sgTxtAreaTo.ToolTip = null;
            this.sgTxtAreaTo.ToolTipStatus = null;
            this.sgTxtAreaTo.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTxtAreaTo.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTxtAreaTo.ValueChanged += new System.EventHandler(this.sgTxtAreaTo_ValueChanged);
            // 
            // lblArea
            // 
            this.lblArea.Location = new System.Drawing.Point(48, 22);
            this.lblArea.Name = "lblArea";
            this.lblArea.Size = new System.Drawing.Size(486, 20);
            this.lblArea.TabIndex = 75;
            this.lblArea.Text = "label2";
            // 
            // sgListColourSelection
            // 
            this.sgListColourSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.sgListColourSelection.BlockNo = null;
            this.sgListColourSelection.CurrentValue = null;
            this.sgListColourSelection.CurrentValueId = -1;
            this.sgListColourSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize._50Percent;
            this.sgListColourSelection.HelpLink = null;
            this.sgListColourSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.IdentLevel0;
            this.sgListColourSelection.Label = "farbauswahl";
            this.sgListColourSelection.Location = new System.Drawing.Point(51, 120);
            this.sgListColourSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgListColourSelection.MeasValueStatusSymbolInfo = "";
            this.sgListColourSelection.Name = "sgListColourSelection";
            this.sgListColourSelection.Size = new System.Drawing.Size(664, 24);
            this.sgListColourSelection.Sorted = false;
            this.sgListColourSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgListColourSelection.TabIndex = 76;
            this.sgListColourSelection.ToolTip = null;
            this.sgListColourSelection.ToolTipStatus = null;
            this.sgListColourSelection.ValueChanged += new System.EventHandler(this.sgListColourSelection_ValueChanged);
            // 
            // DisplayArea
            // 
            this.Name = "DisplayArea";
            this.Size = new System.Drawing.Size(948, 600);
            this.Resize += new System.EventHandler(this.DisplayArea_Resize);
            this.panelParameter.ResumeLayout(false);
            this.panelParameter.PerformLayout();
            this.pnlHd.ResumeLayout(false);
            this.pnlHd.PerformLayout();
            this.panelPict.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRGB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorTrackBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The order matters: the map must exist before the slider range and SetColor use it, arg
        /// before any label or binding, the parameter names before Initialize, and UpdateControls
        /// before the colour boxes are parsed. Returns true once setup is done.
        /// </summary>
        protected override bool AddInitialisation()
        {
            // Sets the smallest size the page is laid out for.
            minimalSize = new System.Drawing.Size(544, 600);
            setHelpId(Controls);
            colorMap = CreateColorMap();
            colorTrackBar.Minimum = 0;
            // The slider runs over list positions, so its Value always indexes ColorList directly.
            colorTrackBar.Maximum = colorMap.ColorList.Length - 1;
            // Until SetColor runs, the selection defaults to the first map entry.
            selected = colorMap.ColorList[0].Clone();
            pictureBoxMap.Invalidate();
            // Every label, binding and variable lookup below goes through this argument object, so
            // it has to be built first.
            arg = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DtmMethodArgument( devData , context , dictionary , blockNo , paramList );
            lblArea.Text = arg.Dictionary.Text("2001"); 
            sgTxtAreaFrom.Label = arg.Dictionary.Text("DevA_sId_200707_090130");
            sgTxtAreaTo.Label = arg.Dictionary.Text("DevA_sId_200707_090234");
            sgListColourSelection.Label = arg.Dictionary.Text("DevA_sId_180515_084638");
            sgTextBoxRed.Label = arg.Dictionary.Text("devb_vdsID_488");
            sgTextBoxGreen.Label = arg.Dictionary.Text("devb_vdsID_486");
            sgTextBoxBlue.Label = arg.Dictionary.Text("devb_vdsID_487");
            // The cast throws an InvalidCastException if the context's function set is not a
            // P3Bar1xFunctions.
            P3Bar1xFunctions barFunctions = ( P3Bar1xFunctions )DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Page names other than DisplayArea1 to DisplayArea4 fall back to range 1.
            rangeNo = getRangeNo(pg.Name);
            // Each name is derived from the page name, so the four pages share this class but edit
            // different device parameters.
            parNameRed = barFunctions.GetPageNameOutputRangeColour(pg.Name, "red");
            parNameGreen = barFunctions.GetPageNameOutputRangeColour(pg.Name, "green");
            parNameBlue = barFunctions.GetPageNameOutputRangeColour(pg.Name, "blue");
            parNameColourSelection = barFunctions.GetPageNameOutputRangeColourSelection(pg.Name);
            parNameFrom = barFunctions.GetPageNameOutputRangeColourFrom(pg.Name);
            parNameTo = barFunctions.GetPageNameOutputRangeColourTo(pg.Name);
            // The colour boxes are bound without any empty-name check, unlike the two limit boxes
            // below.
            sgTextBoxRed.Initialize(parNameRed, arg);
            sgTextBoxGreen.Initialize(parNameGreen, arg);
            sgTextBoxBlue.Initialize(parNameBlue, arg);

            // An empty parameter name leaves the limit box uninitialised; VisibleControls still
            // sets up its layout.
            if (parNameFrom != "")
                sgTxtAreaFrom.Initialize(parNameFrom, arg);
            if (parNameTo != "")
                sgTxtAreaTo.Initialize(parNameTo, arg);

            // The list is bound before UpdateControls, because setListColour reads the parameter
            // named here.
            sgListColourSelection.Initialize(parNameColourSelection, arg);
            // The header text takes blockNo + 1, so block 0 is shown as 1.
            SetHeader(dictionary.Text(pg.HeaderId, (blockNo + 1).ToString()), dictionary.Text(pg.HeaderInfoId));
            // UpdateControls runs before the bar generator exists here, so its updateShowInfo call
            // draws nothing yet; the picture comes from the calls at the end.
            UpdateControls();
            VisibleControls();
            // int.Parse throws if a colour box holds empty or non-integer text, so the boxes must
            // be initialised and updated first.
            int red = int.Parse(sgTextBoxRed.CurrentValue);
            int green = int.Parse(sgTextBoxGreen.CurrentValue);
            int blue = int.Parse(sgTextBoxBlue.CurrentValue);
            // SetColor decides between map and RGB mode from the values just read, and may write
            // the matching map entry back to the device.
            SetColor(red, green, blue);
            // showInfo must come before updateShowInfo, which skips its work while the generator
            // is null.
            showInfo();
            updateShowInfo();

            return true;
        }

        /// <summary>
        /// Loads the colour map from xml\LedColors.xml under the DTM path; the slider range and the
        /// map strip both depend on this list.
        /// </summary>
        private LedColorMap CreateColorMap()
        {
            // Path.Combine appends the relative xml path under the DTM folder.
            string path = System.IO.Path.Combine(context.DtmPath, "xml\\LedColors.xml");
            // The deserialised object is cast to LedColorMap, so the XML root has to match that
            // type.
            return (LedColorMap)GenericSerialization.ReadObjectFromXml(path, typeof(LedColorMap));
        }

        /// <summary>
        /// Display info interpreted from the variable within the picture
        /// </summary>
        private void showInfo()
        {
            // A fresh generator replaces any earlier one each time showInfo runs.
            pictGen = new PictureGeneratorDisplayArea();
            // The bitmap folder path is joined by plain string concatenation with a backslash.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
        }

        /// <summary>
        /// Update value within the picture
        /// </summary>
        private void updateShowInfo()
        {
            // Does nothing until showInfo has created the generator.
            if (pictGen != null)
            {
                // The style value is zero-based, so the range count is the style plus one; for
                // example, style 2 gives 3 ranges, and style 0 or less gives a single range.
                int sigStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt + 1;
                if (sigStyle <= 1)
                    pictGen.NumberOfRanges = 1;
                else
                    pictGen.NumberOfRanges = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt + 1;

                // The bar is scaled to the sensor's lower and upper measuring range values.
                pictGen.MeasuringRangeMin = arg.Variables.GetVariable("SensorSystemMeasuringRange_LowerValue").ValueDbl;
                pictGen.MeasuringRangeMax = arg.Variables.GetVariable("SensorSystemMeasuringRange_UpperValue").ValueDbl;
                // The unit table selected in the type data turns the device's unit index into the
                // unit text shown on the bar.
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList unitList = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitList(arg.Context.TypeData.UnitTableSelection);
                pictGen.PhysicalValueUnit = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                // Only three thresholds are set, the upper values of ranges 1 to 3; range 4 gets a
                // colour but no threshold here.
                pictGen.Threshold1 = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange1_UpperValue").ValueDbl;
                pictGen.Threshold2 = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange2_UpperValue").ValueDbl;
                pictGen.Threshold3 = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange3_UpperValue").ValueDbl;

                // All four ranges are drawn from the current device values, not only this page's
                // range, so the preview reflects every page's settings.
                P3Bar1xFunctions barFunctions = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                pictGen.Range1Color_R = (Byte)barFunctions.GetRangeColour(arg, 1, "red");
                pictGen.Range1Color_G = (Byte)barFunctions.GetRangeColour(arg, 1, "green");
                pictGen.Range1Color_B = (Byte)barFunctions.GetRangeColour(arg, 1, "blue");
                pictGen.Range1UseColor = true;
                pictGen.Range2Color_R = (Byte)barFunctions.GetRangeColour(arg, 2, "red");
                pictGen.Range2Color_G = (Byte)barFunctions.GetRangeColour(arg, 2, "green");
                pictGen.Range2Color_B = (Byte)barFunctions.GetRangeColour(arg, 2, "blue");
                pictGen.Range2UseColor = true;
                pictGen.Range3Color_R = (Byte)barFunctions.GetRangeColour(arg, 3, "red");
                pictGen.Range3Color_G = (Byte)barFunctions.GetRangeColour(arg, 3, "green");
                pictGen.Range3Color_B = (Byte)barFunctions.GetRangeColour(arg, 3, "blue");
                pictGen.Range3UseColor = true;
                pictGen.Range4Color_R = (Byte)barFunctions.GetRangeColour(arg, 4, "red");
                pictGen.Range4Color_G = (Byte)barFunctions.GetRangeColour(arg, 4, "green");
                pictGen.Range4Color_B = (Byte)barFunctions.GetRangeColour(arg, 4, "blue");
                pictGen.Range4UseColor = true;
                // Every range is outlined in black regardless of its colour.
                pictGen.RangesOutlineColor = System.Drawing.Color.Black;
                // The header picture is rebuilt on every update rather than patched.
                pictureHeader.Image = pictGen.GetPicture("");
            }
        }

        /// <summary>
        /// Maps the page name to its range number 1 to 4.
        /// </summary>
        private int getRangeNo(string pageName)
        {
            // Page names not listed below keep the default of 1.
            int pageNo = 1;
            switch (pageName)
            {
                case "DisplayArea1":
                    pageNo = 1;
                    break;
                case "DisplayArea2":
                    pageNo = 2;
                    break;
                case "DisplayArea3":
                    pageNo = 3;
                    break;
                case "DisplayArea4":
                    pageNo = 4;
                    break;
            }
            return pageNo;
        }

        /// <summary>
        /// The base handler runs first, then the colour boxes are refreshed before their values are
        /// parsed.
        /// </summary>
        public override void OnParameterChanged()
        {
            base.OnParameterChanged();

            UpdateControls();
            // Reapplies the stored colour after any parameter change, so the radio buttons and
            // slider follow the device values.
            int red = int.Parse(sgTextBoxRed.CurrentValue);
            int green = int.Parse(sgTextBoxGreen.CurrentValue);
            int blue = int.Parse(sgTextBoxBlue.CurrentValue);

            SetColor(red, green, blue);
        }

        /// <summary>
        /// A status change only refreshes the controls; unlike OnParameterChanged it does not
        /// reapply the colour.
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            UpdateControls();
        }

        /// <summary>
        /// Selects the map entry that matches r, g and b exactly, or treats the colour as custom.
        /// The matching mode is enabled and the other is disabled.
        /// </summary>
        public void SetColor(int r, int g, int b)
        {
            // FirstOrDefault takes the first exact match, so if the map lists the same colour
            // twice, the earlier entry wins.
            LedColor current = colorMap.ColorList.FirstOrDefault(c => c.R == r && c.G == g && c.B == b);

            if (current == null)
            {
                // Id 999 marks a colour that is not in the map.
                selected = new LedColor
                {
                    R = r,
                    G = g,
                    B = b,
                    Id = 999
                };

                // SetRgbText writes through SetVariable, which skips components whose device value
                // already matches.
                SetRgbText(selected);
                SetMapEnabled(false);
                SetRgbEnabled(true);

                radioButtonRgb.Checked = true;

            }
            else
            {
                // The clone keeps later changes to selected from altering the map entry itself.
                selected = current.Clone();
                SetRgbText(current);
                SetMapEnabled(true);
                SetRgbEnabled(false);

                // The entry's Id is used as the slider position, so Ids in the colour file have to
                // equal the list positions and stay within the slider range.
                colorTrackBar.Value = current.Id;

                // The slider is positioned before the map button is checked, because the
                // CheckedChanged handler reads the slider position to choose the colour it writes.
                radioButtonMap.Checked = true;

            }
        }

        /// <summary>
        /// Refreshes the colour boxes from the device, keeps their enabled state opposite to the
        /// map mode, then updates the preview swatch and the bar picture.
        /// </summary>
        private void UpdateControls()
        {
            // Each colour box has its status reset before its value is re-read from the device.
            sgTextBoxRed.ResetStatus();
            sgTextBoxGreen.ResetStatus();
            sgTextBoxBlue.ResetStatus();

            sgTextBoxRed.UpdateValue();
            sgTextBoxGreen.UpdateValue();
            sgTextBoxBlue.UpdateValue();
            // Keeps the RGB boxes enabled exactly when map mode is off, including after a value
            // refresh.
            SetRgbEnabled(!isMapEnabled);


            // The limit boxes get only a status reset here; their values are not re-read in this
            // method.
            sgTxtAreaFrom.ResetStatus();
            sgTxtAreaTo.ResetStatus();

            // Recolours the swatch from the current list choice before the header picture is
            // redrawn.
            setListColour();
            updateShowInfo();
        }

        /// <summary>
        /// Custom colour controls are shown only when the list selection id is 0.
        /// </summary>
        private void VisibleControls()
        {
            if (sgListColourSelection.CurrentValueId == 0)
            {
                radioButtonMap.Visible = true;
                radioButtonRgb.Visible = true;
                pictureBoxMap.Visible = true;
                colorTrackBar.Visible = true;
                sgTextBoxRed.Visible = true;
                sgTextBoxGreen.Visible = true;
                sgTextBoxBlue.Visible = true;
            }
            else
            {
                radioButtonMap.Visible = false;
                radioButtonRgb.Visible = false;
                pictureBoxMap.Visible = false;
                colorTrackBar.Visible = false;
                sgTextBoxRed.Visible = false;
                sgTextBoxGreen.Visible = false;
                sgTextBoxBlue.Visible = false;
            }
            // The Top values are reset first because this method runs again on every list change;
            // without the reset, the per-page shifts would be carried over from an earlier call.
            sgListColourSelection.Top = 121;
            pictureBoxRGB.Top = 119;

            // Each range page shows its limits differently, depending on the signalisation style.
            switch (pg.Name)
            {
                // Range 1 has no lower limit to edit. With style 0 there is a single range, so its
                // upper limit is hidden as well.
                case "DisplayArea1":
                    sgTxtAreaFrom.Visible = false;
                    // The raw style value 0 means a single range.
                    if (arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 0)
                    {
                        lblArea.Visible = false;
                        sgTxtAreaTo.Visible = false;
                        sgListColourSelection.Top = 91;
                        pictureBoxRGB.Top = 89;                                                
                    }
                    else
                    {
                        // The upper-limit box moves into the row of the hidden lower-limit box.
                        sgTxtAreaTo.Top = sgTxtAreaFrom.Top;
                        sgListColourSelection.Top = 91;
                        pictureBoxRGB.Top = 89;
                    }
                    break;
                case "DisplayArea2":
                    // On ranges 2 to 4 the lower limit is shown but cannot be edited.
                    sgTxtAreaFrom.Enabled = false;
                    sgTxtAreaFrom.ValueBackColor = System.Drawing.SystemColors.Control;
                    // When this page is the last range for the style, only the lower limit is
                    // shown; the same pattern holds for ranges 3 and 4 below.
                    if (arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 1)
                    {
                        sgTxtAreaFrom.Label = arg.Dictionary.Text("DevA_sId_200707_090130");
                        sgTxtAreaTo.Visible = false;
                        sgListColourSelection.Top = 91;
                        pictureBoxRGB.Top = 89;
                    }                   
                    break;
                case "DisplayArea3":
                    sgTxtAreaFrom.Enabled = false;
                    sgTxtAreaFrom.ValueBackColor = System.Drawing.SystemColors.Control;
                    if (arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 2)
                    {
                        sgTxtAreaFrom.Label = arg.Dictionary.Text("DevA_sId_200707_090130");
                        sgTxtAreaTo.Visible = false;
                        sgListColourSelection.Top = 91;
                        pictureBoxRGB.Top = 89;
                    }
                    break;
                case "DisplayArea4":
                    sgTxtAreaFrom.Enabled = false;
                    sgTxtAreaFrom.ValueBackColor = System.Drawing.SystemColors.Control;
                    if (arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 3)
                    {
                        sgTxtAreaFrom.Label = arg.Dictionary.Text("DevA_sId_200707_090130");
                        sgTxtAreaTo.Visible = false;
                        sgListColourSelection.Top = 91;
                        pictureBoxRGB.Top = 89;
                    }
                    break;
            }
        }

        /// <summary>
        /// The box commits its value first, then the page refreshes and raises a change
        /// notification; the green and blue handlers follow the same order.
        /// </summary>
        private void sgTextBoxRed_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxRed.OnValueChanged();
            UpdateControls();
            OnParameterChanged(false);
        }

        private void sgTextBoxGreen_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxGreen.OnValueChanged();
            UpdateControls();
            OnParameterChanged(false);
        }

        private void sgTextBoxBlue_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxBlue.OnValueChanged();
            UpdateControls();
            OnParameterChanged(false);
        }

        private void pictureBoxMap_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Paint can arrive before AddInitialisation has loaded the map.
            if (colorMap == null)
                return;

            System.Diagnostics.Debug.WriteLine(pictureBoxMap.Width);

            // A disabled map is drawn almost transparent over light grey so it appears faded.
            int alpha = isMapEnabled ? 255 : 10;
            e.Graphics.Clear(System.Drawing.Color.LightGray);
            float x = 0f;
            // Each entry gets an equal strip; for example, a width of 555 with 37 entries gives 15
            // px per strip.
            float w = (float)pictureBoxMap.Width / colorMap.ColorList.Length;

            // Strips are drawn in list order, so strip n lines up with slider position n.
            foreach (LedColor c in colorMap.ColorList)
            {
                // The pen is one pixel wider than the strip so fractional positions leave no gaps
                // between strips.
                var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(alpha, c.R, c.G, c.B), w + 1);
                e.Graphics.DrawRectangle(pen, x, 0f, w, pictureBoxMap.Height);
                // x accumulates fractional widths, so rounding errors do not pile up at the right
                // end.
                x += w;
            }
        }

        /// <summary>
        /// CheckedChanged fires both when the button becomes checked and when it becomes unchecked,
        /// and the else branch handles the second case.
        /// </summary>
        private void radioButtonMap_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonMap.Checked)
            {
                SetMapEnabled(true);
                SetRgbEnabled(false);
                // Switching to map mode takes the colour under the slider and writes it to the
                // device.
                selected = colorMap.ColorList[colorTrackBar.Value].Clone();
                SetRgbText(selected);
            }
            else
            {
                SetMapEnabled(false);
                SetRgbEnabled(true);
            }
        }

        private void SetRgbEnabled(bool en)
        {
            sgTextBoxRed.Enabled = en;
            sgTextBoxGreen.Enabled = en;
            sgTextBoxBlue.Enabled = en;
        }

        /// <summary>
        /// The flag drives the paint handler's opacity, and the border shows which mode is active;
        /// Invalidate forces the map to redraw in its new look.
        /// </summary>
        private void SetMapEnabled(bool en)
        {
            colorTrackBar.Enabled = en;
            isMapEnabled = en;
            pictureBoxMap.BorderStyle = en ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None;
            pictureBoxMap.Invalidate(true);
        }

        /// <summary>
        /// After writing the three components, UpdateControls reloads the boxes so they show the
        /// values just written.
        /// </summary>
        private void SetRgbText(LedColor c)
        {
            SetVariable(parNameRed, c.R);
            SetVariable(parNameGreen, c.G);
            SetVariable(parNameBlue, c.B);
            UpdateControls();
        }

        /// <summary>
        /// Writes only when the value differs, which avoids change notifications and re-entrant
        /// updates for unchanged values. Unknown names are ignored.
        /// </summary>
        private void SetVariable(string name, int c)
        {
            // The same lookup serves all three colour components, despite the local's name.
            var pRed = devData.GetVariable(name);
            if (pRed != null)
            {
                if (pRed.ValueInt != c)
                {
                    pRed.SetOfflineValue(c);
                    // A notification is raised for each component that changed, so one colour
                    // change can raise up to three.
                    OnParameterChanged(false);
                }
            }
        }

        /// <summary>
        /// Each scroll step writes the colour under the slider straight to the device.
        /// </summary>
        private void colorTrackBar_Scroll(object sender, EventArgs e)
        {
            if (colorMap == null)
                return;

            // This local hides the selected field; here only the device variables are written.
            LedColor selected = colorMap.ColorList[colorTrackBar.Value];
            SetRgbText(selected);

            // This notification is raised even when SetVariable found nothing to change.
            OnParameterChanged(false);
        }

        private void sgListColourSelection_ValueChanged(object sender, EventArgs e)
        {
            // The list commits its value before the swatch colour and the picture are recomputed
            // from it.
            sgListColourSelection.OnValueChanged();
            UpdateControls();
            OnParameterChanged(false);
            // Visibility is recomputed after the update so it follows the newly chosen list entry.
            VisibleControls();
        }

        private void sgTxtAreaFrom_ValueChanged(object sender, EventArgs e)
        {
            // The lower limit is committed first, so the redraw that follows uses the new limit.
            sgTxtAreaFrom.OnValueChanged();
            UpdateControls();
            // UpdateControls already refreshes the bar picture; this call draws it a second time.
            updateShowInfo();
            OnParameterChanged(false);
        }

        private void sgTxtAreaTo_ValueChanged(object sender, EventArgs e)
        {
            // Same order as the lower-limit handler: commit, refresh, redraw, then notify.
            sgTxtAreaTo.OnValueChanged();
            UpdateControls();
            updateShowInfo();
            OnParameterChanged(false);
        }

        /// <summary>
        /// List values 1 to 6 are preset colours. Values 0 and 7 take the values in the red, green
        /// and blue boxes. Any other value keeps white.
        /// </summary>
        private void setListColour()
        {
            // White is the fallback for any list value not handled in the switch.
            int red = 255;
            int green = 255;
            int blue = 255;

            P3Bar1xFunctions barFunctions = (P3Bar1xFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // The choice is read from the device variable, not from the list control, so it
            // reflects what was actually stored.
            switch (arg.Variables.GetVariable(parNameColourSelection).ValueInt)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    // x is the same list value that was switched on, passed on to look up the
                    // preset colour.
                    int x = arg.Variables.GetVariable(parNameColourSelection).ValueInt;
                    red = barFunctions.GetColourSelectionListColour(x, "red");
                    green = barFunctions.GetColourSelectionListColour(x, "green");
                    blue = barFunctions.GetColourSelectionListColour(x, "blue");
                    break;
                case 0:
                case 7:
                    // int.Parse throws if a box holds empty or non-integer text.
                    red = int.Parse(sgTextBoxRed.CurrentValue);
                    green = int.Parse(sgTextBoxGreen.CurrentValue);
                    blue = int.Parse(sgTextBoxBlue.CurrentValue);
                    break;
            }

            // Components outside 0 to 255 show the neutral control colour instead of throwing in
            // FromArgb.
            if (red >= 0 && red <= 255 && green >= 0 && green <= 255 && blue >= 0 && blue <= 255)
                pictureBoxRGB.BackColor = System.Drawing.Color.FromArgb(red, green, blue);
            else
                pictureBoxRGB.BackColor = System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Sizes the map, slider and swatch from the lower-limit box's tab layout, so they follow
        /// the page width.
        /// </summary>
        private void DisplayArea_Resize(object sender, EventArgs e)
        {
            // Tab position 11 of the lower-limit box's layout sets where the map ends and where
            // the swatch sits, so both line up with the edit column.
            int posX = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(sgTxtAreaFrom.Width, 24)[11];
            // For example, with the box at Left 51, posX 400 and the map at Left 99, the width is
            // 51 + 400 - 99 = 352, which puts the map's right edge at that tab stop.
            pictureBoxMap.Width = sgTxtAreaFrom.Left + posX - pictureBoxMap.Left;
            // The slider is 25 px wider than the map so its thumb travel roughly spans the map
            // strips.
            colorTrackBar.Width = pictureBoxMap.Width + 25;
            // With the list at Left 51 and posX 400, the swatch lands at 51 + 400 + 12 = 463, just
            // right of the list's tab stop.
            pictureBoxRGB.Left = sgListColourSelection.Left + posX + 12;
        }
    }
}
