/*
 * Provides a wizard page for adjusting a pressurized vessel: it loads adjustment values, their
 * units and a density from block 3 of the device variables, and an overpressure value from block
 * 1, into input controls, then writes user edits back. initPage translates the labels, draws the
 * application picture and calls showValues to fill the controls. Each ValueChanged event of the
 * seven inputs, plus the UnitChanged events of the density and overpressure fields, calls
 * readValues. readValues copies changed entries into the variables, marks them offline-changed and
 * converts stored values when a unit changes; after a unit change it refills every control through
 * showValues. While controls are being filled, initControlFlag is raised so that the change events
 * this triggers do not write half-loaded values back.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
    using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
    using ZALVAREN.EddDtmSuite.sgControls;

    /// <summary>
    /// Summary description for MetAdjustPressVessel.
    /// </summary>
    public class MetAdjustPressVessel : AssistentPageBase
    {
        private System.Windows.Forms.Label labelInfo1;
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgUnit;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgDensity;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgOvP;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgMaxPhys;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgMinPhys;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgMaxProz;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgMinProz;
        private System.Windows.Forms.PictureBox pictureAppl;
        /// <summary>
        /// Set by showInfo, so it is replaced each time initPage runs.
        /// </summary>
        PictureGenerator pictGen;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// True while showValues is writing into the controls; readValues returns at once while it
        /// is set, so programmatic value changes are not treated as user edits.
        /// </summary>
        private bool initControlFlag;

        public MetAdjustPressVessel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            this.initControlFlag = false;
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not from a finalizer; the base
            // page is disposed in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelInfo1 = new System.Windows.Forms.Label();
            this.sgUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgDensity = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgOvP = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgMaxPhys = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgMinPhys = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgMaxProz = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgMinProz = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();

            //
            // panelPicture
            // 
            this.panelPicture.Controls.Add(pictureAppl);
            this.panelPicture.Controls.Add(this.labelInfo1);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(600, 72);

            //
            // panelEdit
            //
            this.panelEdit.Controls.Add(this.sgMinProz);
            this.panelEdit.Controls.Add(this.sgMaxProz);
            this.panelEdit.Controls.Add(this.sgMinPhys);
            this.panelEdit.Controls.Add(this.sgMaxPhys);
            this.panelEdit.Controls.Add(this.sgOvP);
            this.panelEdit.Controls.Add(this.sgDensity);
            this.panelEdit.Controls.Add(this.sgUnit);
            this.panelEdit.Location = new System.Drawing.Point(0, 138);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(600, 366);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";

            // 
            // labelInfo1
            // 
            this.labelInfo1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo1.Location = new System.Drawing.Point(16, 16);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(304, 40);
            this.labelInfo1.TabIndex = 0;
            this.labelInfo1.Text = "Abgleich druckbeaufschlagter Behälter";
            // 
            // sgUnit
            // 
            this.sgUnit.CurrentValue = null;
            this.sgUnit.CurrentValueId = -1;
            this.sgUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgUnit.HelpLink = null;
            this.sgUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgUnit.Label = "Abgleicheinheit";
            this.sgUnit.Location = new System.Drawing.Point(0, 16);
            this.sgUnit.Name = "sgUnit";
            this.sgUnit.Size = new System.Drawing.Size(424, 24);
            this.sgUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgUnit.TabIndex = 1;
            this.sgUnit.ToolTip = null;
            this.sgUnit.ToolTipStatus = null;
            this.sgUnit.ValueChanged += new System.EventHandler(this.sgUnit_ValueChanged);
            // 
            // sgDensity
            // 
            this.sgDensity.CurrentUnit = "";
            this.sgDensity.CurrentValue = null;
            this.sgDensity.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgDensity.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgDensity.FormatInfo = 0;
            this.sgDensity.HelpLink = null;
            this.sgDensity.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgDensity.Label = "Dichte";
            this.sgDensity.Location = new System.Drawing.Point(0, 56);
            this.sgDensity.Name = "sgDensity";
            this.sgDensity.Readonly = false;
            this.sgDensity.Size = new System.Drawing.Size(424, 24);
            this.sgDensity.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgDensity.TabIndex = 2;
            this.sgDensity.ToolTip = null;
            this.sgDensity.ToolTipStatus = null;
            this.sgDensity.ValueChanged += new System.EventHandler(this.sgDensity_ValueChanged);
            this.sgDensity.UnitChanged += new System.EventHandler(this.sgDensity_UnitChanged);
            //
            // sgOvP
            //
            this.sgOvP.CurrentUnit = "";
            this.sgOvP.CurrentValue = null;
            this.sgOvP.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgOvP.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgOvP.FormatInfo = 0;
            this.sgOvP.HelpLink = null;
            this.sgOvP.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgOvP.Label = "Max. Überdruck";
            this.sgOvP.Location = new System.Drawing.Point(0, 96);
            this.sgOvP.Name = "sgOvP";
            this.sgOvP.Readonly = false;
            this.sgOvP.Size = new System.Drawing.Size(424, 24);
            this.sgOvP.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgOvP.TabIndex = 3;
            this.sgOvP.ToolTip = null;
            this.sgOvP.ToolTipStatus = null;
            this.sgOvP.ValueChanged += new System.EventHandler(this.sgOvP_ValueChanged);
            this.sgOvP.UnitChanged += new System.EventHandler(this.sgOvP_UnitChanged);
            // 
            // sgMaxPhys
            // 
            this.sgMaxPhys.CurrentUnit = "";
            this.sgMaxPhys.CurrentValue = null;
            this.sgMaxPhys.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgMaxPhys.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgMaxPhys.FormatInfo = 0;
            this.sgMaxPhys.HelpLink = null;
            this.sgMaxPhys.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgMaxPhys.Label = "Max. Füllhöhe";
            this.sgMaxPhys.Location = new System.Drawing.Point(0, 136);
            this.sgMaxPhys.Name = "sgMaxPhys";
            this.sgMaxPhys.Readonly = false;
            this.sgMaxPhys.Size = new System.Drawing.Size(424, 24);
            this.sgMaxPhys.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgMaxPhys.TabIndex = 4;
            this.sgMaxPhys.ToolTip = null;
            this.sgMaxPhys.ToolTipStatus = null;
            this.sgMaxPhys.ValueChanged += new System.EventHandler(this.sgMaxPhys_ValueChanged);
            // 
            // sgMinPhys
            // 
            this.sgMinPhys.CurrentUnit = "";
            this.sgMinPhys.CurrentValue = null;
            this.sgMinPhys.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgMinPhys.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgMinPhys.FormatInfo = 0;
            this.sgMinPhys.HelpLink = null;
            this.sgMinPhys.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgMinPhys.Label = "Min. Füllhöhe";
            this.sgMinPhys.Location = new System.Drawing.Point(0, 208);
            this.sgMinPhys.Name = "sgMinPhys";
            this.sgMinPhys.Readonly = false;
            this.sgMinPhys.Size = new System.Drawing.Size(424, 24);
            this.sgMinPhys.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgMinPhys.TabIndex = 5;
            this.sgMinPhys.ToolTip = null;
            this.sgMinPhys.ToolTipStatus = null;
            this.sgMinPhys.ValueChanged += new System.EventHandler(this.sgMinPhys_ValueChanged);
            // 
            // sgMaxProz
            // 
            this.sgMaxProz.CurrentUnit = "%";
            this.sgMaxProz.CurrentValue = null;
            this.sgMaxProz.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgMaxProz.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgMaxProz.FormatInfo = 0;
            this.sgMaxProz.HelpLink = null;
            this.sgMaxProz.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgMaxProz.Label = "entspricht Füllstand";
            this.sgMaxProz.Location = new System.Drawing.Point(0, 168);
            this.sgMaxProz.Name = "sgMaxProz";
            this.sgMaxProz.Readonly = false;
            this.sgMaxProz.Size = new System.Drawing.Size(424, 24);
            this.sgMaxProz.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgMaxProz.TabIndex = 6;
            this.sgMaxProz.ToolTip = null;
            this.sgMaxProz.ToolTipStatus = null;
            this.sgMaxProz.ValueChanged += new System.EventHandler(this.sgMaxProz_ValueChanged);
            // 
            // sgMinProz
            // 
            this.sgMinProz.CurrentUnit = "%";
            this.sgMinProz.CurrentValue = null;
            this.sgMinProz.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Short;
            this.sgMinProz.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Standard;
            this.sgMinProz.FormatInfo = 0;
            this.sgMinProz.HelpLink = null;
            this.sgMinProz.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgMinProz.Label = "entspricht Füllstand";
            this.sgMinProz.Location = new System.Drawing.Point(0, 240);
            this.sgMinProz.Name = "sgMinProz";
            this.sgMinProz.Readonly = false;
            this.sgMinProz.Size = new System.Drawing.Size(424, 24);
            this.sgMinProz.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgMinProz.TabIndex = 7;
            this.sgMinProz.ToolTip = null;
            this.sgMinProz.ToolTipStatus = null;
            this.sgMinProz.ValueChanged += new System.EventHandler(this.sgMinProz_ValueChanged);

            //
            // pictureAppl
            // 
            this.pictureAppl.Location = new System.Drawing.Point(328, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(450, 190);
            this.pictureAppl.TabIndex = 4;
            this.pictureAppl.TabStop = false;
            // 
            // MetAdjustPressVessel
            // 
            this.Name = "MetAdjustPressVessel";
            this.Size = new System.Drawing.Size(600, 504);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The page imposes no checks of its own, so moving on from it is never blocked here.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            // Translation and Picture
            this.minimumSize = new Size(600, 504);
            // Labels come from dictionary keys; both percentage fields use the same key, so they
            // read alike and differ only by position.
            labelInfo1.Text = arg.Dictionary.Text("3501");
            sgUnit.Label = arg.Dictionary.Text("7018");
            sgDensity.Label = arg.Dictionary.Text("2914");
            sgOvP.Label = arg.Dictionary.Text("dev_sId_162");
            sgMaxPhys.Label = arg.Dictionary.Text("dev_sId_47");
            sgMaxProz.Label = arg.Dictionary.Text("dev_sId_163");
            sgMinPhys.Label = arg.Dictionary.Text("dev_sId_49");
            sgMinProz.Label = arg.Dictionary.Text("dev_sId_163");
            showInfo();
            // The page's init result is whatever showValues returns, which is true in the code
            // below.
            return showValues();

        }

        /// <summary>
        /// Shows the application picture of block 3, which holds the adjustment values.
        /// </summary>
        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
            // The generator gets the Bitmaps folder under the DTM path and block index 3, the same
            // block the adjustment values are read from.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 3, arg.Dictionary, arg.Context);
            pictureAppl.Image = pictGen.GetPicture("");
        }

        /// <summary>
        /// Anzeige der Werte
        /// </summary>
        private bool showValues()
        {
            // Start
            initControlFlag = true;
            // Block index 3 holds the adjustment values, density and selected unit; it is switched
            // to 1 further down for the overpressure value.
            int paramter = 3;

            // Lesen der Library Functions
            MetScanPrMethods pr = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // Returns the unit ids offered for the adjustment unit; each one is added with its
            // display string.
            int[] sel = pr.CheckSiLimited(MetAssistentFunctions.DrBehMstMst3Units, arg);

            // Abgleicheinheit
            sgUnit.Clear();
            for (int i = 0; i < sel.Length; i++)
            {
                sgUnit.Add(sel[i], DtmMethodsBase.UnitString(sel[i], "VVO2"));
            }
            //
            int act = arg.Variables.GetVariable("FbUnitSel", "FB", paramter).ValueInt;
            sgUnit.CurrentValueId = act;

            // Dichte
            SelectionList densitySelection = pr.DensityUnitList(this.arg);
            this.sgDensity.UnitsClear();
            foreach (SelctionListItem item in densitySelection.Items)
            {
                // Each list item's Name must be a numeric unit id, otherwise Int32.Parse throws a
                // FormatException and the page fails to fill.
                this.sgDensity.UnitAdd(Int32.Parse(item.Name), item.Label);
            }
            // The shown density unit is the stored FbDensityUnitSel id turned into its unit
            // string.
            this.sgDensity.CurrentUnit = DtmMethodsBase.UnitString(this.arg.Variables.GetVariable("FbDensityUnitSel", "FB", paramter).ValueInt, "VVO2");
            this.sgDensity.RecalcLayout();

            sgDensity.Format = Format.Enhanced;
            // Density uses FormatInfo 3, the same as the physical adjustment values.
            sgDensity.FormatInfo = 3;
            sgDensity.CurrentValue = arg.Variables.GetVariable("FbDensity", "FB", paramter).ValueStr;

            // Abgleichwerte in Prozent
            int format = 2;
            this.sgMaxProz.Format = Format.Enhanced;
            this.sgMinProz.Format = Format.Enhanced;
            this.sgMaxProz.FormatInfo = format;
            this.sgMinProz.FormatInfo = format;
            // Percentage fields use FormatInfo 2, and their unit label stays the fixed "%" set by
            // the designer.
            this.sgMaxProz.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", paramter).ValueStr;
            this.sgMinProz.CurrentValue = arg.Variables.GetVariable("FbAdjustMinPercent", "FB", paramter).ValueStr;

            // Physikalische Abgleichwerte
            format = 3;
            this.sgMaxPhys.Format = Format.Enhanced;
            this.sgMinPhys.Format = Format.Enhanced;
            this.sgMaxPhys.FormatInfo = format;
            this.sgMinPhys.FormatInfo = format;
            this.sgMaxPhys.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueStr;
            this.sgMinPhys.CurrentValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", paramter).ValueStr;
            // Both physical values carry the unit picked in sgUnit; for example, if FbUnitSel is
            // 44, both show UnitString(44).
            this.sgMaxPhys.CurrentUnit = DtmMethodsBase.UnitString(act, "VVO2");
            this.sgMinPhys.CurrentUnit = DtmMethodsBase.UnitString(act, "VVO2");

            //
            paramter = 1;

            // Überdruck anzeigen
            this.sgOvP.Format = Format.Enhanced;
            // The overpressure format is not fixed; it is read from block 1's FbAdjustFormat.
            format = arg.Variables.GetVariable("FbAdjustFormat", "FB", paramter).ValueInt;
            this.sgOvP.FormatInfo = format;
            // Same variable name as the maximum fill level, but read from block 1, so it is a
            // separate value.
            this.sgOvP.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueStr;

            // For unit ids 44, 45, 48 and 49 the density field appears and the overpressure field
            // gets its own unit list; for any other id, density is hidden and the overpressure
            // field has no unit choice.
            switch (act)
            {
                case 44:
                case 45:
                case 48:
                case 49:

                    // Wenn diese Einheiten aktuell sind, dann zeige Einheiten Combo und Dichtewert
                    this.sgDensity.Visible = true;

                    // Reuses sel for a second unit list, the one offered for the overpressure
                    // field.
                    sel = pr.CheckSiLimited(MetAssistentFunctions.DrBehMstMst1Units, arg);

                    sgOvP.UnitsClear();
                    for (int i = 0; i < sel.Length; i++)
                    {
                        this.sgOvP.UnitAdd(sel[i], DtmMethodsBase.UnitString(sel[i], "VVO2"));
                    }
                    // In this branch the overpressure unit comes from block 1's FbUnitSel, so it
                    // can differ from the adjustment unit.
                    sgOvP.CurrentUnit = DtmMethodsBase.UnitString(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt, "VVO2");
                    this.sgOvP.RecalcLayout();

                    break;
                default:
                    this.sgDensity.Visible = false;
                    sgOvP.UnitsClear();
                    // With no unit choice, the overpressure field is labelled with block 3's
                    // adjustment unit instead of block 1's.
                    sgOvP.CurrentUnit = DtmMethodsBase.UnitString(arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt, "VVO2");
                    this.sgOvP.RecalcLayout();
                    break;
            }

            // End
            initControlFlag = false;
            return true;

        }

        /// <summary>
        /// Universelle Read-Routine
        /// </summary>
        private void readValues()
        {
            // Skips write-back while showValues is filling the controls.
            if (initControlFlag)
                return;

            // initial
            int paramter;
            string varName;
            double act;
            int clean;
            bool redisplay = false;

            if (initControlFlag)
                return;

            paramter = 3;

            // Dichte
            act = DtmMethodsBase.DoubleParse(sgDensity.CurrentValue);
            varName = "FbDensity";
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }

            // Dichteeinheit
            varName = "FbDensityUnitSel";
            int newDensityUnitId = this.sgDensity.CurrentUnitId(); ;
            // When the density unit changes, the stored density is converted from the old unit
            // (still in FbDensityUnitSel) to the new one before that unit is overwritten; swapping
            // these steps would convert from the new unit to itself.
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueInt != newDensityUnitId)
            {
                // Dichte neu köpieren
                arg.Variables.GetVariable("FbDensity", "FB", paramter).ValueDbl = DtmLibrary.UnitConversionTable.ConvertUnit(
                    arg.Variables.GetVariable("FbDensity", "FB", paramter).ValueDbl,
                    arg.Variables.GetVariable("FbDensityUnitSel", "FB", paramter).ValueInt, 
                    newDensityUnitId, null);
                arg.Variables.GetVariable("FbDensity", "FB", paramter).SetOfflineChanged();

                // Dichteeinheit schreiben
                arg.Variables.GetVariable(varName, "FB", paramter).ValueInt = newDensityUnitId;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
                // A unit change means the displayed numbers are stale, so the controls are
                // refilled at the end.
                redisplay = true;
            }

            // Dichte für berechnung Einheit in Kilogramm
            int densityUnitPercentage = 96;
            // Density is converted into unit id 96 and passed to the adjustment-value conversions
            // below as an extra argument.
            double actDensityForPercentageUnit = DtmLibrary.UnitConversionTable.ConvertUnit(
                arg.Variables.GetVariable("FbDensity", "FB", paramter).ValueDbl,
                arg.Variables.GetVariable("FbDensityUnitSel", "FB", paramter).ValueInt,
                densityUnitPercentage, null);

            // Abgleichwerte in Prozent
            varName = "FbAdjustMinPercent";
            // The percentage and physical values are copied one by one in the same
            // compare-then-write way as the density.
            act = DtmMethodsBase.DoubleParse(sgMinProz.CurrentValue);
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }

            //
            varName = "FbAdjustMaxPercent";
            act = DtmMethodsBase.DoubleParse(sgMaxProz.CurrentValue);
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }


            // Physikalische Abgleichwerte
            varName = "FbAdjustMinPhysical";
            act = DtmMethodsBase.DoubleParse(sgMinPhys.CurrentValue);
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }

            //
            varName = "FbAdjustMaxPhysical";
            act = DtmMethodsBase.DoubleParse(sgMaxPhys.CurrentValue);
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }

            // Neue Abgleicheinheit
            varName = "FbUnitSel";
            clean = sgUnit.CurrentValueId;
            // Here clean is the newly chosen adjustment unit; min and max are converted from the
            // old unit in block 3's FbUnitSel, which is read before the new unit is written,
            // together with the density computed above.
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueInt != clean)
            {
                // Konvertieren der Abgleichwerte in die neue Einheit
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", paramter).ValueDbl = DtmLibrary.UnitConversionTable.ConvertUnit(
                    arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", paramter).ValueDbl,
                    arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt,
                    clean, actDensityForPercentageUnit, null);
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl = DtmLibrary.UnitConversionTable.ConvertUnit(
                    arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl,
                    arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt,
                    clean, actDensityForPercentageUnit, null);

                // Neue Einheit schreiben
                arg.Variables.GetVariable(varName, "FB", paramter).ValueInt = clean;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
                // From here on clean stands for the adjustment unit and decides how the
                // overpressure field is read.
                redisplay = true;
            }

            //
            paramter = 1;
            varName = "FbAdjustMaxPhysical";
            // In the four listed units the field has its own unit and the typed number is stored
            // as is; otherwise it is converted from block 1's unit to the adjustment unit clean.
            switch (clean)
            {
                case 44:
                case 45:
                case 48:
                case 49:
                    // Lese vom Tool wert
                    act = DtmMethodsBase.DoubleParse(sgOvP.CurrentValue);
                    break;
                default:
                    act = DtmLibrary.UnitConversionTable.ConvertUnit(DtmMethodsBase.DoubleParse(sgOvP.CurrentValue), arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt, clean, null);
                    break;
            }

            // Schreibe in Device
            if (arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl != act)
            {
                // The overpressure value goes to block 1's FbAdjustMaxPhysical, not to the block 3
                // variable of the same name.
                arg.Variables.GetVariable(varName, "FB", paramter).ValueDbl = act;
                arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
            }

            // Neue Einheit in Geraet schreiben
            varName = "FbUnitSel";
            // Block 1's unit is then brought in line: in the four listed units it follows the
            // overpressure field's unit choice, otherwise it follows clean.
            switch (clean)
            {
                case 44:
                case 45:
                case 48:
                case 49:
                    int newUnit = sgOvP.CurrentUnitId();
                    // Unit ids of zero or below are ignored. Otherwise the block 1 value just
                    // written is converted from the old block 1 unit to the chosen one; for
                    // example, going from id a to id b stores ConvertUnit(value, a, b).
                    if (newUnit > 0 && arg.Variables.GetVariable(varName, "FB", paramter).ValueInt != newUnit)
                    {
                        // Konvertieren der Abgleichwerte in die neue Einheit
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl = DtmLibrary.UnitConversionTable.ConvertUnit(
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl,
                            arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt,
                            sgOvP.CurrentUnitId(), null);

                        // schreibe in Device
                        arg.Variables.GetVariable(varName, "FB", paramter).ValueInt = sgOvP.CurrentUnitId();
                        arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
                        redisplay = true;
                    }
                    break;
                default:
                    // Whenever block 1's unit differs from the adjustment unit, block 1 takes
                    // clean as its unit, and the page is refilled.
                    if (arg.Variables.GetVariable(varName, "FB", paramter).ValueInt != clean)
                    {
                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", paramter).ValueDbl;

                        // Neue Einheit schreiben
                        arg.Variables.GetVariable(varName, "FB", paramter).ValueInt = clean;
                        arg.Variables.GetVariable(varName, "FB", paramter).SetOfflineChanged();
                        redisplay = true;
                    }
                    break;
            }

            //
            MetAssistentFunctions pr = new MetAssistentFunctions(this.arg, false);
            // Runs after every write-back pass, before any redisplay, using the variables as just
            // updated.
            pr.CorrectDrBehAbgleich();

            // Anzeige neu
            if (redisplay)
            {
                // showValues raises and clears the flag on its own; setting it here as well keeps
                // events out for the whole refill.
                initControlFlag = true;
                showValues();
                initControlFlag = false;
            }
        }

        /// <summary>
        /// Every handler below does the same thing: each edit re-reads all controls, not only the
        /// one that changed.
        /// </summary>
        private void sgUnit_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgDensity_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgOvP_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgMaxPhys_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgMaxProz_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgMinPhys_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgMinProz_ValueChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        /// <summary>
        /// Unit changes go through the same full read, where the unit comparison triggers the value
        /// conversion.
        /// </summary>
        private void sgOvP_UnitChanged(object sender, System.EventArgs e)
        {
            readValues();
        }

        private void sgDensity_UnitChanged(object sender, System.EventArgs e)
        {
            readValues();
        }
    }
}
