/*
 * Builds one wizard page on which the user sets up a measurement: application, measured quantity,
 * unit, density and its unit, dielectric value, and the flume preselection and type. initPage
 * reads any stored configuration, fills the application list, then calls setMsgList to rebuild and
 * stack the dependent fields, then showInfo to choose the picture. Each change handler writes its
 * choice into FB block 1 offline variables or into the navigator's AppSetupParams, then rebuilds
 * through setMsgList and showInfo. ValidatePage finally commits the linearisation, value selection
 * and adjustment range for the chosen application. The page needs its navigator to be a
 * SetupMet391Navigator, and the FB group to hold a block named "1".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

#pragma warning disable 1591

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class SetupMeasFunction : AssistentPageBase
    {
        /// <summary>
        /// Holds the application picture; showInfo sets its image, left edge and width for each
        /// application.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureAppl;
        /// <summary>
        /// Lists the measured quantities; its selected id mirrors FbType of FB block 1 in both
        /// directions.
        /// </summary>
        private sgDropdownList msgList;
        private System.Windows.Forms.Label labelInfo1;
        /// <summary>
        /// Holds the application choice; its id selects the ValidatePage branch, the picture and
        /// the navigator's Application.
        /// </summary>
        private sgDropdownList anwList;
        /// <summary>
        /// Lists the units for the current application and flume type; ids 44 to 49 also drive the
        /// density unit and the adjustment floors.
        /// </summary>
        private sgDropdownList unitList;
        /// <summary>
        /// Text field tied to FbDkValue of FB block 1 as a string.
        /// </summary>
        private sgTextBox sgTextBoxDK;
        /// <summary>
        /// Text field tied to FbDensity of FB block 1; typed text is stored as entered, and a unit
        /// change rewrites it through convertDensity.
        /// </summary>
        private sgTextBox sgTextBoxDensity;
        /// <summary>
        /// Lists the density units; its id is stored in FbDensityUnitSel, and a change converts the
        /// stored density.
        /// </summary>
        private sgDropdownList sgDensityUnitList;
        /// <summary>
        /// Lists the flume types; its entries depend on the id chosen in the preselection list.
        /// </summary>
        private sgDropdownList sgOpenChannelList;
        /// <summary>
        /// Replaced by a freshly looked-up generator each time showInfo handles applications 0, 1
        /// or 3.
        /// </summary>
        private PictureGenerator pictGen;
        /// <summary>
        /// Filled only while its id is -1, so it keeps its entries and its choice across rebuilds
        /// by setMsgList.
        /// </summary>
        private sgDropdownList sgOpenChannelPreselectionList;
        /// <summary>
        /// Designer container; InitializeComponent does not assign it, so Dispose skips it while it
        /// stays null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only builds the controls; the lists stay empty until initPage and setMsgList fill them.
        /// </summary>
        public SetupMeasFunction() : base()
        {

            InitializeComponent();

        }

        /// <summary>
        /// Managed parts are released only when disposing is true; the base class is disposed in
        /// both cases.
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
        /// Creates the controls, adds them to the panels inherited from the base page, and hooks
        /// each ValueChanged handler. The designer Tops of the unit, density, dielectric and flume
        /// fields are overwritten by setMsgList; anwList and msgList keep 16 and 48. The
        /// SetChildIndex calls each move a control to index 0, so the progress bar ends up in front
        /// of the label, and the label in front of the picture.
        /// </summary>
        private void InitializeComponent()
        {
            labelInfo1 = new System.Windows.Forms.Label();
            anwList = new sgDropdownList();
            pictureAppl = new System.Windows.Forms.PictureBox();
            msgList = new sgDropdownList();
            unitList = new sgDropdownList();
            sgTextBoxDK = new sgTextBox();
            sgTextBoxDensity = new sgTextBox();
            sgOpenChannelList = new sgDropdownList();
            sgDensityUnitList = new sgDropdownList();
            sgOpenChannelPreselectionList = new sgDropdownList();

            panelPicture.SuspendLayout();
            panelEdit.SuspendLayout();
            panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.labelInfo1);
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(752, 174);
            panelPicture.Controls.SetChildIndex(pictureAppl, 0);
            panelPicture.Controls.SetChildIndex(labelInfo1, 0);
            panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);

            // 
            // panelEdit
            // 
            panelEdit.Controls.Add(this.sgOpenChannelPreselectionList);
            panelEdit.Controls.Add(this.sgDensityUnitList);
            panelEdit.Controls.Add(this.sgOpenChannelList);
            panelEdit.Controls.Add(this.sgTextBoxDensity);
            panelEdit.Controls.Add(this.sgTextBoxDK);
            panelEdit.Controls.Add(this.unitList);
            panelEdit.Controls.Add(this.msgList);

            panelEdit.Controls.Add(this.anwList);
            panelEdit.Location = new System.Drawing.Point(0, 206);
            panelEdit.Name = "panelEdit";
            panelEdit.Size = new System.Drawing.Size(752, 284);
            // 
            // panelHeader
            // 
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new System.Drawing.Size(752, 32);
            // 
            // labelHeader
            // 
            labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            vvoProgressBar1.Name = "vvoProgressBar1";
            vvoProgressBar1.Size = new System.Drawing.Size(752, 36);
            // 
            // labelInfo1
            // 
            this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo1.Location = new System.Drawing.Point(16, 16);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(320, 120);
            this.labelInfo1.TabIndex = 1;
            // 
            // anwList
            // 
            this.anwList.CurrentValue = null;
            this.anwList.CurrentValueId = (int)-1;
            this.anwList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.anwList.HelpLink = null;
            this.anwList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.anwList.Label = "Anwendung";
            this.anwList.Location = new System.Drawing.Point(0, 16);
            this.anwList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.anwList.MeasValueStatusSymbolInfo = "";
            this.anwList.Name = "anwList";
            this.anwList.Size = new System.Drawing.Size(594, 24);
            this.anwList.Sorted = false;
            this.anwList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.anwList.TabIndex = 2;
            this.anwList.ToolTip = null;
            this.anwList.ToolTipStatus = null;
            this.anwList.ValueChanged += new System.EventHandler(this.AnwList_ValueChanged);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureAppl.Location = new System.Drawing.Point(352, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(572, 190);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 3;
            this.pictureAppl.TabStop = false;

            // 
            // msgList
            // 
            this.msgList.CurrentValue = null;
            this.msgList.CurrentValueId = (int)-1;
            this.msgList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.msgList.HelpLink = null;
            this.msgList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.msgList.Label = "Messgröße";
            this.msgList.Location = new System.Drawing.Point(0, 48);
            this.msgList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.msgList.MeasValueStatusSymbolInfo = "";
            this.msgList.Name = "msgList";
            this.msgList.Size = new System.Drawing.Size(594, 24);
            this.msgList.Sorted = false;
            this.msgList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.msgList.TabIndex = 3;
            this.msgList.ToolTip = null;
            this.msgList.ToolTipStatus = null;
            this.msgList.ValueChanged += new System.EventHandler(this.msgList_ValueChanged);
            // 
            // unitList
            // 
            this.unitList.CurrentValue = null;
            this.unitList.CurrentValueId = (int)-1;
            this.unitList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.unitList.HelpLink = null;
            this.unitList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.unitList.Label = "Abgleicheinheit";
            this.unitList.Location = new System.Drawing.Point(0, 80);
            this.unitList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.unitList.MeasValueStatusSymbolInfo = "";
            this.unitList.Name = "unitList";
            this.unitList.Size = new System.Drawing.Size(594, 24);
            this.unitList.Sorted = false;
            this.unitList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.unitList.TabIndex = 4;
            this.unitList.ToolTip = null;
            this.unitList.ToolTipStatus = null;
            this.unitList.ValueChanged += new System.EventHandler(this.unitList_ValueChanged);
            // 
            // sgTextBoxDK
            // 
            this.sgTextBoxDK.CurrentUnit = "";
            this.sgTextBoxDK.CurrentValue = null;
            this.sgTextBoxDK.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.sgTextBoxDK.Format = ZALVAREN.EddDtmSuite.sgControls.Format.floatingPoint;
            this.sgTextBoxDK.FormatInfo = (int)2;
            this.sgTextBoxDK.HelpLink = null;
            this.sgTextBoxDK.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxDK.Label = "DK-Wert (Er)";
            this.sgTextBoxDK.Location = new System.Drawing.Point(0, 176);
            this.sgTextBoxDK.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.sgTextBoxDK.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDK.Name = "sgTextBoxDK";
            this.sgTextBoxDK.Readonly = false;
            this.sgTextBoxDK.Size = new System.Drawing.Size(594, 24);
            this.sgTextBoxDK.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxDK.TabIndex = 5;
            this.sgTextBoxDK.ToolTip = null;
            this.sgTextBoxDK.ToolTipStatus = null;
            this.sgTextBoxDK.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxDK.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDK.ValueChanged += new System.EventHandler(this.sgTextBoxDK_ValueChanged);
            // 
            // sgTextBoxDensity
            // 
            this.sgTextBoxDensity.CurrentUnit = "";
            this.sgTextBoxDensity.CurrentValue = null;
            this.sgTextBoxDensity.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.sgTextBoxDensity.Format = ZALVAREN.EddDtmSuite.sgControls.Format.floatingPoint;
            this.sgTextBoxDensity.FormatInfo = (int)4;
            this.sgTextBoxDensity.HelpLink = null;
            this.sgTextBoxDensity.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxDensity.Label = "Dichte";
            this.sgTextBoxDensity.Location = new System.Drawing.Point(0, 112);
            this.sgTextBoxDensity.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.sgTextBoxDensity.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDensity.Name = "sgTextBoxDensity";
            this.sgTextBoxDensity.Readonly = false;
            this.sgTextBoxDensity.Size = new System.Drawing.Size(594, 24);
            this.sgTextBoxDensity.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxDensity.TabIndex = 6;
            this.sgTextBoxDensity.ToolTip = null;
            this.sgTextBoxDensity.ToolTipStatus = null;
            this.sgTextBoxDensity.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxDensity.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDensity.ValueChanged += new System.EventHandler(this.sgTextBoxDensity_ValueChanged);
            // 
            // sgOpenChannelList
            // 
            this.sgOpenChannelList.CurrentValue = null;
            this.sgOpenChannelList.CurrentValueId = (int)-1;
            this.sgOpenChannelList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.sgOpenChannelList.HelpLink = null;
            this.sgOpenChannelList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgOpenChannelList.Label = "Gerinnetyp";
            this.sgOpenChannelList.Location = new System.Drawing.Point(0, 240);
            this.sgOpenChannelList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.sgOpenChannelList.MeasValueStatusSymbolInfo = "";
            this.sgOpenChannelList.Name = "sgOpenChannelList";
            this.sgOpenChannelList.Size = new System.Drawing.Size(594, 24);
            this.sgOpenChannelList.Sorted = false;
            this.sgOpenChannelList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgOpenChannelList.TabIndex = 8;
            this.sgOpenChannelList.ToolTip = null;
            this.sgOpenChannelList.ToolTipStatus = null;
            this.sgOpenChannelList.ValueChanged += new System.EventHandler(this.sgOpenChannelList_ValueChanged);
            // 
            // sgDensityUnitList
            // 
            this.sgDensityUnitList.CurrentValue = null;
            this.sgDensityUnitList.CurrentValueId = (int)-1;
            this.sgDensityUnitList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.sgDensityUnitList.HelpLink = null;
            this.sgDensityUnitList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgDensityUnitList.Label = "Dichteeinheit";
            this.sgDensityUnitList.Location = new System.Drawing.Point(0, 144);
            this.sgDensityUnitList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.sgDensityUnitList.MeasValueStatusSymbolInfo = "";
            this.sgDensityUnitList.Name = "sgDensityUnitList";
            this.sgDensityUnitList.Size = new System.Drawing.Size(594, 24);
            this.sgDensityUnitList.Sorted = false;
            this.sgDensityUnitList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgDensityUnitList.TabIndex = 9;
            this.sgDensityUnitList.ToolTip = null;
            this.sgDensityUnitList.ToolTipStatus = null;
            this.sgDensityUnitList.ValueChanged += new System.EventHandler(this.sgDensityUnitList_ValueChanged);
            // 
            // sgOpenChannelPreselectionList
            // 
            this.sgOpenChannelPreselectionList.CurrentValue = null;
            this.sgOpenChannelPreselectionList.CurrentValueId = (int)-1;
            this.sgOpenChannelPreselectionList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large784;
            this.sgOpenChannelPreselectionList.HelpLink = null;
            this.sgOpenChannelPreselectionList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgOpenChannelPreselectionList.Label = "Abgleich ermitteln aus";
            this.sgOpenChannelPreselectionList.Location = new System.Drawing.Point(0, 208);
            this.sgOpenChannelPreselectionList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.MeasValueSymbol_notAvailable;
            this.sgOpenChannelPreselectionList.MeasValueStatusSymbolInfo = "";
            this.sgOpenChannelPreselectionList.Name = "sgOpenChannelPreselectionList";
            this.sgOpenChannelPreselectionList.Size = new System.Drawing.Size(594, 24);
            this.sgOpenChannelPreselectionList.Sorted = false;
            this.sgOpenChannelPreselectionList.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgOpenChannelPreselectionList.TabIndex = 10;
            this.sgOpenChannelPreselectionList.ToolTip = null;
            this.sgOpenChannelPreselectionList.ToolTipStatus = null;
            this.sgOpenChannelPreselectionList.ValueChanged += new System.EventHandler(this.sgOpenChannelPreselectionList_ValueChanged);
            // 
            // SetupMeasFunction
            // 
            this.Name = "SetupMeasFunction";
            this.Size = new System.Drawing.Size(752, 490);
            this.Resize += new System.EventHandler(this.SetupMeasFunction_Resize);
            panelPicture.ResumeLayout(false);
            panelEdit.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Writes the page choices into offline FB/AB variables. Application 1 sets the
        /// linearisation from the flume type; application 2 sets linearisation 0 and, if needed,
        /// the adjustment range. Any other application writes nothing. Always returns true, so the
        /// page never blocks navigation.
        /// </summary>
        public override bool ValidatePage()
        {
            // Only the application 2 branch uses this, to map the item number to an AB block.
            MetScanPrMethods metScanPrMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            // initPage has already replaced a missing application with the first list entry, so -1
            // reaches here only when the control reports no match.
            switch (anwList.CurrentValueId)
            {
                case 1:
                    // Flume ids 3, 5, 6 and 8 are written directly as the linearisation type;
                    // every other id, including 9 and 10, falls back to 128. The separate 9/10
                    // case yields the same value as default.
                    switch (sgOpenChannelList.CurrentValueId)
                    {
                        case 3:
                        case 5:
                        case 6:
                        case 8:
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).ValueInt = sgOpenChannelList.CurrentValueId;
                            // Every write below is followed by SetOfflineChanged on the same
                            // variable, except the adjustment range writes in the application 2
                            // branch.
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).SetOfflineChanged();
                            break;
                        case 9:
                        case 10:
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).ValueInt = 128;
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).SetOfflineChanged();
                            break;
                        default:
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).ValueInt = 128;
                            arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).SetOfflineChanged();
                            break;
                    }
                    // The FB block "1" is flagged as offline edited so the changed variables are
                    // picked up; the same is done for the well branch below.
                    arg.Variables.Groups["FB"].Blocks.GetItemByName("1").SetStatus(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified, true);
                    break;
                // Application 2 ignores the flume list and always clears the linearisation type to
                // 0.
                case 2:
                    arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).ValueInt = 0;
                    arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", 1).SetOfflineChanged();

                    // The AB block number is looked up from the item rather than taken from
                    // arg.BlockNo, so the value selection is written to whichever AB block the
                    // device type maps to.
                    int blockNo = metScanPrMethods.BlockNoFromItemNo(arg.BlockNo, "AB", "dis", arg.Context.DeviceTypeId);
                    // The value selection is fixed to 3 for application 2, whatever the user chose
                    // on this page.
                    arg.Variables.GetVariable("AbValueSel", "AB", blockNo).ValueInt = 3;
                    arg.Variables.GetVariable("AbValueSel", "AB", blockNo).SetOfflineChanged();

                    // The well unit is only taken over when the unit list is shown and something
                    // is selected; a hidden list or id -1 leaves the navigator's WellUnit
                    // unchanged.
                    if (unitList.Visible)
                    {
                        // A negative id means the list has no selection, and the stored unit is
                        // then kept.
                        if (!(unitList.CurrentValueId == -1))
                        {
                            ((SetupMet391Navigator)navigator).SensorSetupParams.WellUnit = unitList.CurrentValueId;
                        }
                    }

                    // The adjustment range is only reset when the navigator reports that the well
                    // application needs a download; otherwise the user's existing FB adjustment
                    // values stay untouched.
                    if (((SetupMet391Navigator)navigator).WellAppDownloadRequired(1))
                    {
                        // The percent range is reset to the full 0 to 100 span before the physical
                        // limits are adjusted.
                        arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueInt = 0;
                        arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueInt = 100;
                        // Each known unit only raises the physical maximum to a floor and never
                        // lowers it. Example: unit 48 with a stored maximum of 50 becomes 100,
                        // while 250 stays 250.
                        if (unitList.CurrentValueId == 49)
                        {
                            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl < 1000.0)
                            {
                                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = 1000.0;
                            }
                        }
                        // The unit id is read even when the unit list is hidden; unit ids other
                        // than 44, 45, 48 and 49 leave the maximum as stored.
                        if (unitList.CurrentValueId == 48)
                        {
                            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl < 100.0)
                            {
                                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = 100.0;
                            }
                        }
                        if (unitList.CurrentValueId == 45)
                        {
                            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl < 1.0)
                            {
                                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = 1.0;
                            }
                        }
                        if (unitList.CurrentValueId == 44)
                        {
                            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl < 3.0)
                            {
                                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = 3.0;
                            }
                        }
                        // The minimum is reset to zero for every unit, after the maximum floors
                        // have been applied.
                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = 0.0;

                        // This runs after the unit floors and the zero minimum, so for sensor type
                        // 10 the range is always overwritten to 4..20 whatever unit was chosen
                        // above.
                        if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10)
                        {
                            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = 20.0;
                            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = 4.0;
                        }
                    }
                    // This runs whether or not the download branch above changed the range,
                    // because the linearisation and value selection were written in either case.
                    arg.Variables.Groups["FB"].Blocks.GetItemByName("1").SetStatus(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified, true);
                    break;
                default:
                    break;
            }

            // The result does not depend on what was written, so validation of this page cannot
            // fail.
            return true;
        }

        /// <summary>
        /// Reads any stored configuration, fills the application list, restores the navigator's
        /// choices, then rebuilds the dependent fields and the picture.
        /// </summary>
        protected override bool initPage()
        {
            // Minimum size of the page, kept by the base class.
            this.minimumSize = new System.Drawing.Size(720, 490);
            MetScanPrMethods metScanPrMethods = DtmMethodsBase.GetFunctionsByNamespace
                                                (arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // The header shows a title and a bracketed hint, both taken from the dictionary.
            panelHeader.Visible = true;
            labelHeader.Text = arg.Dictionary.Text("usera_sId_782");//"Radarsensor Applikation";
            lblHdInfo.Text = "(" + arg.Dictionary.Text("userb_sId_16") + ")";//"(Änderungen erst im Zielmodus aktiv)";

            McertDataStorage mcertParams;
            // Read reports whether a new configuration was found; only then are its parameters
            // handed to the navigator and used below to preset the open channel application.
            bool newConfi = McertDataStorage.Read(arg, out mcertParams);
            if (newConfi)
            {
                ((SetupMet391Navigator)navigator).McertParams = mcertParams;
            }


            // The info text stays hidden until showInfo decides, from the application, whether to
            // show it.
            labelInfo1.Text = "";
            labelInfo1.Visible = false;

            // The designer labels are replaced with dictionary texts, so the visible labels follow
            // the dictionary language.
            anwList.Label = arg.Dictionary.Text("2224");  //"Anwendung"
            msgList.Label = arg.Dictionary.Text("2606");  //"Messgröße"
            unitList.Label = arg.Dictionary.Text("7018"); //"Einheit"
            sgTextBoxDensity.Label = arg.Dictionary.Text("2914"); //"Dichte"
            sgDensityUnitList.Label = arg.Dictionary.Text("1104"); //"Einheit"
            sgTextBoxDK.Label = arg.Dictionary.Text("4582");  // "Dielektrizitätskonstante"
            sgOpenChannelList.Label = arg.Dictionary.Text("usera_sId_770");  // "Gerinne Typ"
            sgOpenChannelPreselectionList.Label = arg.Dictionary.Text("Usera_sId_160426_102614");  //"Abgleich ermitteln aus"

            // Becomes true only if the device's application list offers id 1, which the forced
            // preset below needs.
            bool appList = false;
            // Cleared first so that a second call to initPage does not add the entries twice.
            anwList.Clear();
            SelectionList items = metScanPrMethods.FbApplicationList(arg);
            foreach (SelctionListItem item in items.Items)
            {
                anwList.Add(item.NumValue, item.Label);
                if (item.NumValue == 1)
                {
                    appList = true;
                }
            }

            // A new configuration forces application 1 with the stored flume type and preselection
            // 2, but only when the device's application list actually offers application 1.
            if (appList && newConfi)
            {
                ((SetupMet391Navigator)navigator).AppSetupParams.Application = 1;
                ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType = ((SetupMet391Navigator)navigator).McertParams.FlumeType;
                ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelTypePreselection = 2;
            } 

            // The navigator's stored application is restored; an id not found in the list leaves
            // the control at -1.
            anwList.CurrentValueId = ((SetupMet391Navigator)navigator).AppSetupParams.Application;
            // No stored application yet: fall back to the first list entry. This assumes
            // FbApplicationList returns at least one item, otherwise Items[0] throws.
            if (anwList.CurrentValueId == -1)
            {
                anwList.CurrentValueId = items.Items[0].NumValue;
                ((SetupMet391Navigator)navigator).AppSetupParams.Application = anwList.CurrentValueId;
            }
            //Application type and unit

            setMsgList();
 
            // setMsgList must run before showInfo because it rebuilds the lists and visibility
            // that the picture depends on.
            showInfo();

            // Repaints at once, so the rebuilt layout and picture appear without waiting for the
            // next paint.
            this.Refresh();
            return true;
        }

        /// <summary>
        /// Writes a default block configuration for the device only when a new configuration was
        /// reported; false does nothing.
        /// </summary>
        private void prepareForStandard(bool newConfi)
        {
            if (newConfi)
            {
                DefaultBlockConfigMet625 defaultBlockConfigMet625 = new DefaultBlockConfigMet625(arg.Variables, arg.ParameterList);
                defaultBlockConfigMet625.CreateConfiguration();
           
            }  
        }

        /// <summary>
        /// Chooses the picture for the current application. Applications 0, 1 and 3 get a generated
        /// picture across the full width with the info label hidden; application 2 shows a fixed
        /// well picture to the right of the visible info label. Other ids leave the picture as it
        /// was.
        /// </summary>
        private void showInfo()
        {
            // Application 2 uses a fixed picture file next to a warning text; the other handled
            // ids use a generated picture.
            switch (anwList.CurrentValueId)
            {
                case 0:
                case 1:
                case 3:
                    // The generator is looked up by name again on every call, replacing the one
                    // held before.
                    pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
                    // step.BlockNo is parsed with int.Parse, so a non-numeric block number throws
                    // here.
                    pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, int.Parse(step.BlockNo), arg.Dictionary, arg.Context);
                    pictureAppl.Image = pictGen.GetPicture("");
                    // The picture starts 12 pixels in and takes the full client width, since the
                    // info label is hidden in this case.
                    pictureAppl.Left = 12;
                    pictureAppl.Width = this.ClientSize.Width;
                    labelInfo1.Text = "";
                    labelInfo1.Visible = false;

                    break;
                case 2:
                {
                    string help = "";
                    // Device types without a matching entry leave help empty, so the load is asked
                    // for the Pages folder itself.
                    switch (arg.Context.DeviceTypeId)
                    {
                        case "160624":
                            help = "PgMET6xx_App_Well.png";
                            break;
                        case "160391":
                        case "161391":
                            help = "PgMET391_App_Well.png";
                            break;
                        default:
                            break;
                    }
                    // The file name is added to the Pages folder below the bitmaps folder of the
                    // DTM path.
                    pictureAppl.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "bitmaps\\Pages\\" + help);
                    labelInfo1.Text = arg.Dictionary.Text("usera_sId_769");//"Korrekte Funktion nur bei flüssigen Medien gewährleistet!";
                    labelInfo1.Visible = true;
                    // The picture starts where the label ends: with the designer label at left 16
                    // and width 320, it starts at 336.
                    pictureAppl.Left = labelInfo1.Left + labelInfo1.Width;
                    // The width is fixed here rather than taken from the client size, unlike the
                    // generated picture.
                    pictureAppl.Width = 592;

                    break;
                }
                default:
                    break;
            }

        }


        /// <summary>
        /// Refills the flume list for the current preselection. Keeps the navigator's stored flume
        /// type if the new list contains it, otherwise picks the first entry; an empty list leaves
        /// nothing selected. The selection argument is not used.
        /// </summary>
        private void fillOpenChannelList(int selection)
        {
            // The navigator's flume type is the one to keep if the refilled list still offers it.
            int selectId = ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType;
            MetScanPrMethods metScanPrMethods = DtmMethodsBase.GetFunctionsByNamespace
                                (arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // The list offered depends on the id chosen in the preselection list.
            SelectionList items = metScanPrMethods.FbOpenChannelTypeList(arg, sgOpenChannelPreselectionList.CurrentValueId);

            // Cleared so that changing the preselection replaces the entries rather than adding to
            // them.
            sgOpenChannelList.Clear();
            int firstitem = -1;
            int selectedItem = -1;
            foreach (SelctionListItem item in items.Items)
            {
                // -1 marks "no entry yet", so ids are taken to be zero or more. Example: with list
                // 3, 5, 6, a stored 5 is kept, and a stored 9 selects 3.
                if (firstitem < 0) firstitem = item.NumValue;
                if (selectId == item.NumValue) selectedItem = selectId;
                sgOpenChannelList.Add(item.NumValue, item.Label);
            }
            if (selectedItem >= 0) sgOpenChannelList.CurrentValueId = selectedItem;
            else if (firstitem >= 0) sgOpenChannelList.CurrentValueId = firstitem;


        }

        /// <summary>
        /// Rebuilds every dependent field and stacks the visible ones top to bottom. yOffset starts
        /// at 0x40 (64) and grows by 32 per visible field, so with all fields shown the tops are
        /// 96, 128, 160, 192, 224 and 256. Hidden fields still get a Top but add no space.
        /// </summary>
        private void setMsgList()
        {
            // The fields are laid out from yOffset; each visible one is placed 32 below the
            // previous one.
            MetScanPrMethods metScanPrMethods = DtmMethodsBase.GetFunctionsByNamespace
                                                           (arg.Context.FunctionNameSpace) as MetScanPrMethods;
            SelectionList items;
            int yOffset = 0x40;

            // Both lists are cleared before refilling so repeated rebuilds do not add duplicates;
            // the flume list is refilled by fillOpenChannelList further down.
            msgList.Clear();
            sgDensityUnitList.Clear();
            sgOpenChannelList.Clear();

            // The measured quantities offered depend on the chosen application.
            items = metScanPrMethods.FbApplicationTypeList(arg, anwList.CurrentValueId);
            foreach (SelctionListItem item in items.Items)
            {
                    msgList.Add(item.NumValue, item.Label);
            }

            // FbType is read from block 1; if the stored type is not in the list the control
            // reports -1 and the first entry is written back as the new type.
            msgList.CurrentValueId = arg.Variables.GetVariable("FbType", "FB", 1).ValueInt;
            if (msgList.CurrentValueId == -1)
            {
                // Like the application fallback, this takes the first entry and so needs a
                // non-empty list.
                msgList.CurrentValueId = items.Items[0].NumValue;
                arg.Variables.GetVariable("FbType", "FB", 1).ValueInt = msgList.CurrentValueId;
                arg.Variables.GetVariable("FbType", "FB", 1).SetOfflineChanged();
            }

            // With one or no measured quantity there is nothing to choose, so the list is
            // disabled.
            if (items.Items.Count <= 1) msgList.Enabled = false;
            else msgList.Enabled = true;

            //Unit            

            unitList.Clear();

            // The units depend on the navigator's application and flume type, so both must be set
            // before this runs.
            items = metScanPrMethods.FbApplicationUnitListPhys(arg, ((SetupMet391Navigator)navigator).AppSetupParams.Application,
                                                                    ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType);
            foreach (SelctionListItem item in items.Items)
            {
                unitList.Add(item.NumValue, item.Label);
            }

            // Visible and shown first: Top = 64 + 32 = 96. When hidden, Top stays 64 and no space
            // is used.
            bool isVisible = metScanPrMethods.FbUnitSelectionVisible(arg);
            unitList.Visible = isVisible;
            if (isVisible) yOffset = yOffset + 0x20;
            unitList.Top = yOffset;

            // The stored unit is applied even when the list is hidden, but a default is chosen
            // only when it is shown.
            unitList.CurrentValueId = ((SetupMet391Navigator)navigator).AppSetupParams.AppUnit;
            if (isVisible)
            {
                if (unitList.CurrentValueId == -1)
                {
                    // The chosen default is also stored in the navigator, so the next rebuild
                    // finds it.
                    unitList.CurrentValueId = items.Items[0].NumValue;
                    ((SetupMet391Navigator)navigator).AppSetupParams.AppUnit = unitList.CurrentValueId;
                }

                // FbUnitSel is only written when it differs, so re-entering this method does not
                // mark the variable as changed again.
                if (((SetupMet391Navigator)navigator).AppSetupParams.AppUnit != arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt)
                {
                    // The unit written is the list's current id, which equals the navigator's
                    // AppUnit after the lines above.
                    arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = unitList.CurrentValueId;
                    arg.Variables.GetVariable("FbUnitSel", "FB", 1).SetOfflineChanged();
                }
            }

            //Density
            sgTextBoxDensity.CurrentValue = arg.Variables.GetVariable("FbDensity", "FB", 1).ValueStr;
            // The density field is shown and enabled as the device methods report; the well case
            // below can disable it again.
            isVisible = metScanPrMethods.FbDensityVisible(arg);
            sgTextBoxDensity.Visible = isVisible;
            if (isVisible) yOffset += 32;
            sgTextBoxDensity.Top = yOffset;
            bool isEnabled = metScanPrMethods.FbDensityEnabled(arg);
            sgTextBoxDensity.Enabled = isEnabled;

            // The same density unit list is loaded on every rebuild, after the list was cleared
            // above.
            items = metScanPrMethods.DensityUnitList(arg);
            foreach (SelctionListItem item in items.Items)
            {
                    sgDensityUnitList.Add(item.NumValue, item.Label);
            }

            //Density Unit

            isVisible = metScanPrMethods.FbDensityVisible(arg);
            // The density unit list uses the same visibility and enable checks as the density
            // value, so the two appear together.
            sgDensityUnitList.Visible = isVisible;
            if (isVisible) yOffset += 32;
            sgDensityUnitList.Top = yOffset;
            isEnabled = metScanPrMethods.FbDensityEnabled(arg);
            sgDensityUnitList.Enabled = isEnabled;

            // The stored density unit is shown; an id not in the list leaves the control at -1.
            sgDensityUnitList.CurrentValueId = arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).ValueInt;
            // A default density unit is only chosen when the field is shown; a hidden list may
            // stay at -1.
            if ((sgDensityUnitList.CurrentValueId == -1) && isVisible)
            {
                // The first density unit becomes the stored unit, and the stored density is not
                // converted here.
                sgDensityUnitList.CurrentValueId = items.Items[0].NumValue;          
                arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).ValueInt = sgDensityUnitList.CurrentValueId;
                arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).SetOfflineChanged();
            }

            // The well application fixes density to 1 in unit 96 and locks both fields, overriding
            // what was set above. These writes are not marked as offline changed.
            if (anwList.CurrentValueId == 2)
            {
                // The variable receives "1" while the box shows "1.0000", so the stored text and
                // the shown text differ in format.
                sgTextBoxDensity.Enabled = false;
                sgDensityUnitList.Enabled = false;
                sgTextBoxDensity.CurrentValue = "1.0000";
                sgDensityUnitList.CurrentValueId = 96;
                arg.Variables.GetVariable("FbDensity", "FB", 1).ValueStr = "1";
                arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).ValueInt = 96;
            }
            // For measured quantity 8 a scaling unit that is not a flow unit is replaced by 24,
            // and the unit group is then updated to match.
            if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8)
            {
                // Only a scaling unit that the device methods do not accept as a flow unit is
                // changed.
                if (!metScanPrMethods.IsScalingUnitFlow(arg))
                {
                    // The unit is written before the group update, which reads the scaling unit
                    // from the variables.
                    arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = 24;
                    arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
                    metScanPrMethods.SetScalingUnitGroupSelMET(arg);
                }
            }

                //DK-Wert
                sgTextBoxDK.CurrentValue = arg.Variables.GetVariable("FbDkValue", "FB", 1).ValueStr;
                // Like the other fields, the dielectric field adds 32 to the offset only when it
                // is shown.
                isVisible = metScanPrMethods.FbDkVisible(arg);
                sgTextBoxDK.Visible = isVisible;
                if (isVisible) yOffset += 32;
                sgTextBoxDK.Top = yOffset;

                //OpenChannelTypeSelection
                if (sgOpenChannelPreselectionList.CurrentValueId == -1) //First time
                {
                    // This branch runs on the first rebuild, and again whenever the stored
                    // preselection id is missing from the list.
                    sgOpenChannelPreselectionList.Clear();
                    items = metScanPrMethods.FbOpenChannelTypePreSelectionList(arg);
                    foreach (SelctionListItem item in items.Items)
                    {
                        {
                            sgOpenChannelPreselectionList.Add(item.NumValue, item.Label);
                        }
                    }
                    // The navigator's preselection is applied, which fillOpenChannelList then
                    // reads to choose the flume entries.
                    sgOpenChannelPreselectionList.CurrentValueId = ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelTypePreselection;
                }
                // Refilling here keeps the flume list in step with the preselection on every
                // rebuild.
                fillOpenChannelList(1);
                // Both flume fields share one visibility, and the preselection list is stacked
                // above the flume type list.
                isVisible = FbOpenChannelTypeVisible();
                sgOpenChannelList.Visible = isVisible;
                sgOpenChannelPreselectionList.Visible = isVisible;
                if (isVisible) yOffset += 32;
                sgOpenChannelPreselectionList.Top = yOffset;
                if (isVisible) yOffset += 32;
                sgOpenChannelList.Top = yOffset;

                // This reapplies the navigator's flume type over the choice made in
                // fillOpenChannelList; if that id is not listed the first item is used. Items here
                // is the flume list for the current preselection.
                sgOpenChannelList.CurrentValueId = ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType;
                // Forces a repaint after the selection is set again.
                sgOpenChannelList.Refresh();
                // The flume list is requested again only to find its first entry and count.
                items = metScanPrMethods.FbOpenChannelTypeList(arg, sgOpenChannelPreselectionList.CurrentValueId);
                // The fallback runs only when the fields are shown, and it stores the chosen type
                // in the navigator.
                if ((sgOpenChannelList.CurrentValueId == -1) && isVisible && (items.Items.Count > 0))
                {
                    sgOpenChannelList.CurrentValueId = items.Items[0].NumValue;
                    ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType = sgOpenChannelList.CurrentValueId;
                }
 
        }

        /// <summary>
        /// The flume fields belong only to measured quantity 8.
        /// </summary>
        private bool FbOpenChannelTypeVisible()
        {
            // Starts false, so every other measured quantity hides both flume fields.
            bool retVal = false;

            if (arg.Variables.GetVariable("FbType", "FB", 1).ValueInt == 8)
                retVal = true;

            return retVal;
        }

        /// <summary>
        /// The navigator is updated first because setMsgList reads Application to choose the units
        /// offered.
        /// </summary>
        private void AnwList_ValueChanged(object sender, System.EventArgs e)
        {
            ((SetupMet391Navigator)navigator).AppSetupParams.Application = anwList.CurrentValueId;
            setMsgList();
            showInfo();
        }

        /// <summary>
        /// The typed text is stored as it is; unlike a unit change, no conversion is done here.
        /// </summary>
        private void sgTextBoxDensity_ValueChanged(object sender, System.EventArgs e)
        {
            arg.Variables.GetVariable("FbDensity", "FB", 1).ValueStr = sgTextBoxDensity.CurrentValue;
            arg.Variables.GetVariable("FbDensity", "FB", 1).SetOfflineChanged();
        }

        /// <summary>
        /// The dielectric value is stored as typed, on each change of the text box.
        /// </summary>
        private void sgTextBoxDK_ValueChanged(object sender, System.EventArgs e)
        {
            arg.Variables.GetVariable("FbDkValue", "FB", 1).ValueStr = sgTextBoxDK.CurrentValue;
            arg.Variables.GetVariable("FbDkValue", "FB", 1).SetOfflineChanged();
        }

        /// <summary>
        /// A change of density unit only converts; it neither rebuilds the fields nor changes the
        /// picture.
        /// </summary>
        private void sgDensityUnitList_ValueChanged(object sender, System.EventArgs e)
        {
            convertDensity();
        }

        /// <summary>
        /// Changing the preselection can remove the current flume type, so the navigator takes both
        /// the new flume and preselection ids from the refilled lists.
        /// </summary>
        private void sgOpenChannelPreselectionList_ValueChanged(object sender, System.EventArgs e)
        {
            // The new preselection id is passed on, and the flume list is refilled at once.
            int OpenChannelTypePreselection = sgOpenChannelPreselectionList.CurrentValueId;
            fillOpenChannelList(OpenChannelTypePreselection);
            ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType = sgOpenChannelList.CurrentValueId;
            ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelTypePreselection = sgOpenChannelPreselectionList.CurrentValueId;
        }

        /// <summary>
        /// The navigator is updated first because setMsgList uses AppOpenChannelType to choose the
        /// units and sets it again on the flume list.
        /// </summary>
        private void sgOpenChannelList_ValueChanged(object sender, System.EventArgs e)
        {
            ((SetupMet391Navigator)navigator).AppSetupParams.AppOpenChannelType = sgOpenChannelList.CurrentValueId;
            setMsgList();
            showInfo();
        }

        private void msgList_ValueChanged(object sender, System.EventArgs e)
        {
            // FbType is stored before the rebuild, because setMsgList reads it to select the
            // quantity, to show or hide the flume fields and to check the scaling unit.
            arg.Variables.GetVariable("FbType", "FB", 1).ValueInt = msgList.CurrentValueId;
            arg.Variables.GetVariable("FbType", "FB", 1).SetOfflineChanged();
            setMsgList();
            showInfo();
        }

        /// <summary>
        /// The unit choice is kept in two places: the navigator and FbUnitSel of FB block 1.
        /// </summary>
        private void unitList_ValueChanged(object sender, EventArgs e)
        {
            ((SetupMet391Navigator)navigator).AppSetupParams.AppUnit = unitList.CurrentValueId;
            arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = unitList.CurrentValueId;
            arg.Variables.GetVariable("FbUnitSel", "FB", 1).SetOfflineChanged();
            // Units 44 and 47 force density unit 94, units 45, 48 and 49 force 96; setting the
            // list may fire its own change handler, which converts too.
            if (unitList.CurrentValueId == 44 || unitList.CurrentValueId == 47)
            {
                // The density unit is set only when it differs, so an unchanged unit causes no
                // extra conversion.
                if (sgDensityUnitList.CurrentValueId != 94)
                    sgDensityUnitList.CurrentValueId = 94;
            }
            else if (unitList.CurrentValueId == 45 || unitList.CurrentValueId == 48
                     || unitList.CurrentValueId == 49)
            {
                // Same as above: the density unit is set only when it is not already 96.
                if (sgDensityUnitList.CurrentValueId != 96)
                    sgDensityUnitList.CurrentValueId = 96;
            }

            // Converts the stored density into the newly set unit before the lists are rebuilt, so
            // the text box does not show the old number under the new unit.
            convertDensity();

            // Rebuilds the fields after the conversion, so they show the stored values in their
            // current form.
            setMsgList();
            showInfo();
        }

        /// <summary>
        /// Converts the stored density from the stored unit into the selected unit, then stores
        /// both. Example: from a unit where the value is 1000 into one a thousand times larger
        /// gives 1. The stored unit must be updated after reading it, or a second call converts
        /// twice.
        /// </summary>
        private void convertDensity()
        {
            // The stored unit is read before it is overwritten below; it is the source unit of the
            // conversion.
            int oldUnit = arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).ValueInt;
            // The density is read as a number, even though this class writes it as text.
            double oldDensity = arg.Variables.GetVariable("FbDensity", "FB", 1).ValueDbl;

            // The result is formatted with double.ToString, so it uses the current culture and is
            // not rounded to the field's format.
            sgTextBoxDensity.CurrentValue =
                UnitConversionTable.ConvertUnit(oldDensity, oldUnit, sgDensityUnitList.CurrentValueId,
                                                1.0, null).ToString();
            // The stored unit is updated right after converting, so a second call converts from
            // the new unit.
            arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).ValueInt = sgDensityUnitList.CurrentValueId;
            arg.Variables.GetVariable("FbDensityUnitSel", "FB", 1).SetOfflineChanged();

            // The converted text, rather than the number, is stored back in FbDensity.
            arg.Variables.GetVariable("FbDensity", "FB", 1).ValueStr = sgTextBoxDensity.CurrentValue;
            arg.Variables.GetVariable("FbDensity", "FB", 1).SetOfflineChanged();
        }

        /// <summary>
        /// All fields share the left margin and the width of the embedded area; left is computed
        /// but not used.
        /// </summary>
        private void SetupMeasFunction_Resize(object sender, EventArgs e)
        {
            // The width of the embedded area is derived from the page width, and every field is
            // given that width.
            int width = PageUc.SpecialPage.EmbeddedControlWidth(Width);
            // The second tab position plus the margin gives a value that none of the lines below
            // uses.
            int left = sgControls.sgBaseControl.GetTabPositions(width, 24)[1]
                     + PageUc.SpecialPage.FieldsMarginLeft;

            // All fields keep the same left margin, whatever the page size.
            this.anwList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.msgList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.unitList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgTextBoxDensity.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgDensityUnitList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgTextBoxDK.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgOpenChannelList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgOpenChannelPreselectionList.Left = PageUc.SpecialPage.FieldsMarginLeft;

            // Each field gets the computed width, so the fields grow and shrink with the page.
            this.anwList.Width = width;
            this.msgList.Width = width;
            this.unitList.Width = width;
            this.sgTextBoxDensity.Width = width;
            this.sgDensityUnitList.Width = width;
            this.sgTextBoxDK.Width = width;
            this.sgOpenChannelList.Width = width;
            this.sgOpenChannelPreselectionList.Width = width;
        }
    }
}
#pragma warning restore 1591
