/*
 * Turns a stored tank shape into a linearization table, shows it, and writes the scaling,
 * adjustment and table points back into the device variables. initPage reads the current units and
 * scaling format, fills the two dropdowns, draws the picture and calls ShowTable. ShowTable builds
 * a table manager that fits the device type and sets the fields tank, scaleMax, adjustMax and
 * adjustMin. ValidatePage reads those fields, so it depends on ShowTable having run first.
 * Changing either dropdown runs ShowTable again, and the toolbar saves the tank as XML or the
 * points as a text table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class LinAssistCalcTable : AssistentPageBase
    {
        private System.Windows.Forms.PictureBox pictureBoxApp;
        private System.Windows.Forms.ListView linTabView;
        private System.Windows.Forms.ColumnHeader columnHeaderFh;
        private System.Windows.Forms.ColumnHeader columnHeaderPc;
        private System.Windows.Forms.ColumnHeader columnHeaderLP;
        private System.Windows.Forms.ColumnHeader columnHeaderSc;
        private System.Windows.Forms.ColumnHeader columnHeaderNo;
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgScalingUnit;
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgScalingfmt;
        private System.Windows.Forms.Label lblNoteInfo;
        private ToolBar toolBar1;
        private ToolBarButton toolBarButtonSave;
        private System.Windows.Forms.ImageList imageList1;
        private SaveFileDialog saveFile;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Unit code for the scaled column. The constructor default is replaced in initPage by the
        /// device value and later by the dropdown selection; ValidatePage writes it as the scaling
        /// unit.
        /// </summary>
        private int scalingUnit;
        /// <summary>
        /// Unit of the fill-height column and the target unit of lengthFactor in ValidatePage.
        /// </summary>
        private int adjustUnit;
        /// <summary>
        /// Number of decimals for the scaled column; ShowTable turns 3 into the format "0.000".
        /// </summary>
        private int scalingFormat;
        /// <summary>
        /// Scaled value at 100 % filling, written as the maximum scale in ValidatePage; the minimum
        /// scale is always written as 0.
        /// </summary>
        private float scaleMax;
        /// <summary>
        /// Adjustment values produced by ShowTable and written by ValidatePage as the physical
        /// maximum and minimum. For the distance-based manager, adjustMax is the smaller distance.
        /// </summary>
        private float adjustMax;
        private float adjustMin;
        /// <summary>
        /// Set by ShowTable and read afterwards by ValidatePage, saveConfig and saveTable.
        /// </summary>
        private TankDefinitionBase tank;
        private double emptyDistOrHeight;
        private int lengthUnit;
        /// <summary>
        /// Chooses between variable names of the form name/"FB"/BlockNo and parameter names
        /// supplied by P3Functions in every method that reads or writes variables.
        /// </summary>
        private bool isMet8x = false;
        private string tankFileExtension;

        /// <summary>
        /// Table manager for devices that are neither Bar80, Flex nor Fmcw; InitTankCalcDataV2
        /// fills it through a ref parameter.
        /// </summary>
        private LinTabManagerPlicsLightBase ltm;
        private double lengthFactor;

        /// <summary>
        /// Manager built by ShowTable for Bar80 devices; it works with adjustment heights.
        /// </summary>
        private LinTabManagerBar _linTabManagerBar;
        /// <summary>
        /// Manager built by ShowTable for Flex and Fmcw devices; it works with adjustment
        /// distances.
        /// </summary>
        private LinTabManager _ltmP3;

        /// <summary>
        /// Sets defaults that initPage overrides with the values stored on the device.
        /// </summary>
        public LinAssistCalcTable()
        {
            InitializeComponent();
            this.scalingFormat = 3;
            this.scalingUnit = 41;
            this.tankFileExtension = "tank";
        }

        /// <summary>
        /// Disposes the designer container, which holds the image list, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung -
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinAssistCalcTable));
            this.sgScalingUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.pictureBoxApp = new System.Windows.Forms.PictureBox();
            this.linTabView = new System.Windows.Forms.ListView();
            this.columnHeaderNo = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFh = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPc = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLP = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSc = new System.Windows.Forms.ColumnHeader();
            this.sgScalingfmt = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.lblNoteInfo = new System.Windows.Forms.Label();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonSave = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFile = new System.Windows.Forms.SaveFileDialog();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.toolBar1);
            this.panelPicture.Controls.Add(this.pictureBoxApp);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxApp, 0);
            this.panelPicture.Controls.SetChildIndex(this.toolBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.lblNoteInfo);
            this.panelEdit.Controls.Add(this.linTabView);
            this.panelEdit.Controls.Add(this.sgScalingUnit);
            this.panelEdit.Controls.Add(this.sgScalingfmt);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 152);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Location = new System.Drawing.Point(0, 28);
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // sgScalingUnit
            // 
            this.sgScalingUnit.BlockNo = null;
            this.sgScalingUnit.CurrentValue = null;
            this.sgScalingUnit.CurrentValueId = -1;
            this.sgScalingUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgScalingUnit.HelpLink = null;
            this.sgScalingUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgScalingUnit.Label = "Skalierungseinheit";
            this.sgScalingUnit.Location = new System.Drawing.Point(-1, 16);
            this.sgScalingUnit.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Null;
            this.sgScalingUnit.MeasValueStatusSymbolInfo = "";
            this.sgScalingUnit.Name = "sgScalingUnit";
            this.sgScalingUnit.Size = new System.Drawing.Size(401, 24);
            this.sgScalingUnit.Sorted = false;
            this.sgScalingUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgScalingUnit.TabIndex = 1;
            this.sgScalingUnit.ToolTip = null;
            this.sgScalingUnit.ToolTipStatus = null;
            this.sgScalingUnit.ValueChanged += new System.EventHandler(this.sgScalingUnit_ValueChanged);
            // 
            // pictureBoxApp
            // 
            this.pictureBoxApp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pictureBoxApp.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxApp.Name = "pictureBoxApp";
            this.pictureBoxApp.Size = new System.Drawing.Size(592, 200);
            this.pictureBoxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxApp.TabIndex = 16;
            this.pictureBoxApp.TabStop = false;
            // 
            // linTabView
            // 
            this.linTabView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.linTabView.BackColor = System.Drawing.SystemColors.ControlLight;
            this.linTabView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderNo,
            this.columnHeaderFh,
            this.columnHeaderPc,
            this.columnHeaderLP,
            this.columnHeaderSc});
            this.linTabView.GridLines = true;
            this.linTabView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.linTabView.HideSelection = false;
            this.linTabView.Location = new System.Drawing.Point(344, 16);
            this.linTabView.MultiSelect = false;
            this.linTabView.Name = "linTabView";
            this.linTabView.Size = new System.Drawing.Size(232, 128);
            this.linTabView.TabIndex = 2;
            this.linTabView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderNo
            // 
            this.columnHeaderNo.Text = "";
            this.columnHeaderNo.Width = 30;
            // 
            // columnHeaderFh
            // 
            this.columnHeaderFh.Text = "Füllhöhe";
            this.columnHeaderFh.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderFh.Width = 70;
            // 
            // columnHeaderPc
            // 
            this.columnHeaderPc.Text = "Prozent";
            this.columnHeaderPc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderPc.Width = 70;
            // 
            // columnHeaderLP
            // 
            this.columnHeaderLP.Text = "Lin-Prozent";
            this.columnHeaderLP.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderLP.Width = 70;
            // 
            // columnHeaderSc
            // 
            this.columnHeaderSc.Text = "Skaliert";
            this.columnHeaderSc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderSc.Width = 70;
            // 
            // sgScalingfmt
            // 
            this.sgScalingfmt.BlockNo = null;
            this.sgScalingfmt.CurrentValue = null;
            this.sgScalingfmt.CurrentValueId = -1;
            this.sgScalingfmt.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgScalingfmt.HelpLink = null;
            this.sgScalingfmt.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
            this.sgScalingfmt.Label = "Skalierungsformat";
            this.sgScalingfmt.Location = new System.Drawing.Point(0, 48);
            this.sgScalingfmt.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Null;
            this.sgScalingfmt.MeasValueStatusSymbolInfo = "";
            this.sgScalingfmt.Name = "sgScalingfmt";
            this.sgScalingfmt.Size = new System.Drawing.Size(401, 24);
            this.sgScalingfmt.Sorted = false;
            this.sgScalingfmt.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgScalingfmt.TabIndex = 3;
            this.sgScalingfmt.ToolTip = null;
            this.sgScalingfmt.ToolTipStatus = null;
            this.sgScalingfmt.ValueChanged += new System.EventHandler(this.sgScalingfmt_ValueChanged);
            // 
            // lblNoteInfo
            // 
            this.lblNoteInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblNoteInfo.Location = new System.Drawing.Point(24, 88);
            this.lblNoteInfo.Name = "lblNoteInfo";
            this.lblNoteInfo.Size = new System.Drawing.Size(296, 56);
            this.lblNoteInfo.TabIndex = 4;
            this.lblNoteInfo.Text = "label1";
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonSave});
            this.toolBar1.ButtonSize = new System.Drawing.Size(20, 20);
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(592, 28);
            this.toolBar1.TabIndex = 17;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonSave
            // 
            this.toolBarButtonSave.ImageIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // saveFile
            // 
            this.saveFile.DefaultExt = "tank";
            this.saveFile.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFile_FileOk);
            // 
            // LinAssistCalcTable
            // 
            this.Name = "LinAssistCalcTable";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Builds the page. It reads the current units and scaling format, fills the dropdowns,
        /// draws the picture and builds the table, and returns the result of ShowTable.
        /// </summary>
        protected override bool initPage()
        {
            // Set GUI dialog size
            minimumSize = new Size( 730, 510);
            
            // Leaves room in the picture panel for the toolbar above the docked picture box.
            panelPicture.Height = 230;
            
            // Unit table used to turn unit codes into the texts shown in the dropdown.
            UnitList pu = new UnitList(arg.Context.TypeData.UnitTableSelection);

            int[] arr;

            DtmMethodsBase dtmFunc = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Devices for which IsMet8xx is true keep these values in block variables addressed by
            // arg.BlockNo; other devices are handled through P3Functions parameter names.
            if(dtmFunc.IsMet8xx(arg))
            {
                isMet8x = true;

                adjustUnit = arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt;
                scalingFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
                scalingUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt;

                // HART codes offered as scaling units. This list has one more entry than the list
                // in the other branch.
                arr = new int[] { 41, 236, 43, 113, 40, 112, 46, 111 };
            }
            else
            {
                // Assumes that the functions registered for this namespace are P3Functions; the
                // cast throws if they are not.
                P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                isMet8x = false;

                adjustUnit = arg.Variables.GetVariable(p3Functions.GetParNameDeviceUnit()).ValueInt;
                scalingFormat = arg.Variables.GetVariable(p3Functions.GetParNameScalingFormat(arg)).ValueInt;
                scalingUnit = arg.Variables.GetVariable(p3Functions.GetParNameScalingUnit(arg)).ValueInt;

                arr = new int[] { 41, 236, 43, 113, 40, 112, 46 };
            }

            // Labels and tooltip come from the localized dictionary, so the designer texts are
            // only placeholders.
            lblNoteInfo.Text = arg.Dictionary.Text("Tobin_sId_130325_111033");
            sgScalingUnit.Label = arg.Dictionary.Text("tobin_sId_259");
            sgScalingfmt.Label = arg.Dictionary.Text("tobin_sId_260");
            toolBarButtonSave.ToolTipText = arg.Dictionary.Text("tobin_sId_91");
            
            int unitCode;
            bool isPlics = false;

            // Fallback selection, the converted code of HART 43, used when the stored scaling unit
            // matches no entry in arr.
            unitCode = UnitList.GetUnitCodeFromHart(43, arg.Context.TypeData.UnitTableSelection);

            int ucArr;
            ucArr = UnitList.GetUnitCodeFromHart(arr[0], arg.Context.TypeData.UnitTableSelection);

            // The first candidate is added separately, and the loop below adds the others from
            // index 1.
            sgScalingUnit.Add(ucArr, pu.Unit(ucArr));
            // The stored unit is compared with the raw HART code in arr. For example, a stored 40
            // is kept, while a value that is not in the list leaves the fallback in place.
            if(scalingUnit == arr[0]) unitCode = scalingUnit;
            if (!isPlics)
            {
                // isPlics is false at this point, so every remaining candidate is added.
                for(int k = 1; k < arr.Length; k++)
                {
                    ucArr = UnitList.GetUnitCodeFromHart(arr[k], arg.Context.TypeData.UnitTableSelection);
                    sgScalingUnit.Add(ucArr, pu.Unit(ucArr));
                    if(scalingUnit == arr[k]) unitCode = scalingUnit;
                }
            }

            // Keeps the dropdown and the field in agreement, so the unit that ShowTable uses is
            // the one on screen.
            sgScalingUnit.CurrentValueId = unitCode;
            scalingUnit = unitCode;

            // The device functions supply the allowed scaling formats; each item's NumValue
            // becomes the dropdown id compared with scalingFormat.
            SelectionList fmts = dtmFunc.SkalierungFormat(arg);
                
            foreach(SelctionListItem item in fmts.Items)
            {
                sgScalingfmt.Add(item.NumValue, item.Label);
            }

            sgScalingfmt.CurrentValueId = scalingFormat;

            // Replaces the designer widths so that the four value columns are 80 pixels wide.
            linTabView.Columns[0].Width = 30;
            linTabView.Columns[1].Width = 80;
            linTabView.Columns[2].Width = 80;
            linTabView.Columns[3].Width = 80;
            linTabView.Columns[4].Width = 80;

            // The picture is drawn before the table; the page result depends only on ShowTable,
            // which always returns true.
            ShowImage();

            return ShowTable();
        }

        /// <summary>
        /// Writes the scaling and adjustment chosen on this page into offline variables and copies
        /// the percent table into the device arrays LinTabX and LinTabY. It needs tank and the
        /// manager of the current device type that ShowTable created.
        /// </summary>
        public override bool ValidatePage()
        {
            InstanceVariableArray linTabX;
            InstanceVariableArray linTabY;

            UnitList plicsLinAndSocketUnits = new UnitList(UnitList.Table.AdvancedSelection);
            UnitList p = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Length of one tank unit expressed in adjustUnit. The tank unit is looked up in the
            // advanced table and mapped to a code of the current context; for example, a tank in
            // mm with adjustUnit in m gives 0.001.
            lengthFactor = p.ConvertUnit(1, UnitList.GetUnitCodeFromHart(plicsLinAndSocketUnits.UnitNo(tank.Unit), arg.Context), adjustUnit);

            LinTable percentTable;

            // For these devices the adjustment is written both as physical values and as a fixed
            // span of 0 to 100 %.
            if (isMet8x)
            {
                arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).SetOfflineValue(scalingFormat);
                arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineValue(scalingUnit);
                arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineValue(scaleMax);
                arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineValue(adjustMax);
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineValue(adjustMin);
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).SetOfflineValue(100);
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).SetOfflineValue(0);

                // The scaling unit group is updated only when the namespace functions are
                // MetScanPrMethods; otherwise the step is skipped.
                MetScanPrMethods b = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
                if (b != null) b.SetScalingUnitGroupSelMET(arg);

                // The LT index depends on the block: block 2 uses 129, block 3 uses 130, and every
                // other block uses 128.
                int lastIndex = 128;

                if (arg.BlockNo == 2) lastIndex = 129;
                if (arg.BlockNo == 3) lastIndex = 130;

                linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX", "LT", lastIndex);
                linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY", "LT", lastIndex);
                percentTable = ltm.PercentTable;
            }
            else
            {
                P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                arg.Variables.GetVariable(p3Functions.GetParNameScalingFormat(arg)).SetOfflineValue(scalingFormat);

                arg.Variables.GetVariable(p3Functions.GetParNameScalingUnit(arg)).SetOfflineValue(scalingUnit);
                arg.Variables.GetVariable(p3Functions.GetParNameMaxScale(arg)).SetOfflineValue(scaleMax);
                arg.Variables.GetVariable(p3Functions.GetParNameMinScale(arg)).SetOfflineValue(0);

                // Bar80 devices use the Bar manager. The vessel height written here excludes both
                // offsets, matching the vesselHeight computed in ShowTable; the null-conditional
                // skips devices that lack this variable.
                if (P3Functions.IsBar80(arg.Context.DeviceTypeId))
                {
                    arg.Variables.GetVariable(p3Functions.GetParNameMaxPhysicalValue(arg)).SetOfflineValue(adjustMax);
                    arg.Variables.GetVariable(p3Functions.GetParNameMinPhysicalValue(arg)).SetOfflineValue(adjustMin);

                    arg.Variables.GetVariable("LinarizationCurve_VesselHeight")?.SetOfflineValue((tank.HTotal - tank.AbglHe_0 - tank.AbglHe_100) * lengthFactor);

                    linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                    linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                    p3Functions.SetScalingUnitGroupSel(arg);

                    percentTable = _linTabManagerBar.PercentTable;
                }
                else if (P3Functions.IsFlex(arg.Context.DeviceTypeId) || P3Functions.IsFmcw(arg.Context.DeviceTypeId))
                {
                    arg.Variables.GetVariable(p3Functions.GetParNameMaxPhysicalValue(arg)).SetOfflineValue(adjustMax);
                    arg.Variables.GetVariable(p3Functions.GetParNameMinPhysicalValue(arg)).SetOfflineValue(adjustMin);

                    arg.Variables.GetVariable("LinarizationCurve_VesselHeight")?.SetOfflineValue((tank.HTotal - tank.AbglHe_0 - tank.AbglHe_100) * lengthFactor);

                    linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                    linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                    p3Functions.SetScalingUnitGroupSel(arg);

                    percentTable = _ltmP3.PercentTable;
                }
                else
                {
                    arg.Variables.GetVariable(p3Functions.GetParNameMaxPhysicalValue(arg)).SetOfflineValue(adjustMax);
                    arg.Variables.GetVariable(p3Functions.GetParNameMinPhysicalValue(arg)).SetOfflineValue(adjustMin);

                    arg.Variables.GetVariable("LinarizationCurve_VesselHeight")?.SetOfflineValue(tank.HTotal * lengthFactor);

                    linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                    linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

                    p3Functions.SetScalingUnitGroupSel(arg);

                    percentTable = ltm.PercentTable;
                }
            }

            // Fills every slot of the device array. Index 0 is forced to 0, table points are
            // copied up to the second to last one, and all later slots are set to 100. For
            // example, with 5 table points and 32 slots: slot 0 = 0, slots 1–3 come from the
            // table, slots 4–31 = 100. LinTabY is assumed to have at least as many items as
            // LinTabX.
            for (int linarizationPointIndex = 0; linarizationPointIndex < linTabX.Variables.Count; linarizationPointIndex++)
            {
                InstanceVariable linTabXItem;
                InstanceVariable linTabYItem;

                linTabXItem = linTabX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabX.ID, linarizationPointIndex));
                if (linarizationPointIndex < percentTable.Pts.Count - 1)
                    linTabXItem.ValueDbl = (double)(0 == linarizationPointIndex ? 0 : percentTable.Pts[linarizationPointIndex].X);
                else
                    linTabXItem.ValueDbl = 100;

                // Each item is marked as loaded so its value counts as present.
                linTabXItem.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

                linTabYItem = linTabY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabY.ID, linarizationPointIndex));
                if (linarizationPointIndex < percentTable.Pts.Count - 1)
                    linTabYItem.ValueDbl = (double)(0 == linarizationPointIndex ? 0 : percentTable.Pts[linarizationPointIndex].Y);
                else
                    linTabYItem.ValueDbl = 100;

                linTabYItem.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            }


            linTabX.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
            linTabY.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            // The serialized tank definition is kept in the string value of LinTabX next to the
            // numeric points.
            linTabX.ValueStr = tank.Serialize();

		return true;
        }

        /// <summary>
        /// Rebuilds the table rows and column headers from the current tank, units and format, and
        /// sets the fields that ValidatePage later writes. If the tank data do not validate, the
        /// list and headers are left as they are, and true is still returned.
        /// </summary>
        private bool ShowTable()
        {
            // For example, scalingFormat 2 gives "0.00" for the scaled column.
            string sfmt = "0." + new string('0', scalingFormat);
            string afmt = "0.000";

            if (isMet8x)
            {
                // The adjustment column uses as many decimals as the device's adjust format.
                afmt = "0." + new string('0', arg.Variables.GetVariable("FbAdjustFormat", "FB", arg.BlockNo).ValueInt);
            }
            else
            {
                P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                afmt = "0." + new string('0', p3Functions.FormatInfoDeviceUnit(arg));
            }


            UnitList p = new UnitList(arg.Context.TypeData.UnitTableSelection);
            bool isPlics80 = P3Functions.IsBar80(arg.Context.DeviceTypeId);
            bool isPlicsFmcw = P3Functions.IsFmcw(arg.Context.DeviceTypeId);
            bool isPlicsFlex = P3Functions.IsFlex(arg.Context.DeviceTypeId);

            // Bar80, Flex and Fmcw devices build the table here from the tank in the variables;
            // all others use InitTankCalcDataV2.
            if (isPlics80 || isPlicsFlex || isPlicsFmcw)
            {
                P3Functions p3Functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                // The tank is read from the device variables, and its points and volumes are used
                // only after Validate succeeds and Calculate has run.
                this.tank = TankDefinitionBase.GetTankFromVariables(arg.Variables, false, arg.Context);

                bool v = this.tank.Validate();
                if (v)
                {
                    this.tank.Calculate();
                    this.lengthUnit = p.UnitNo(this.tank.Unit); 

                    // Usable height is the total height minus the offsets at 0 % and 100 %,
                    // converted from the tank unit into the device unit.
                    double vesselHeight = p.ConvertUnit(tank.HTotal - tank.AbglHe_0 - tank.AbglHe_100, lengthUnit, arg.Variables.GetVariable(p3Functions.GetParNameDeviceUnit()).ValueInt);
                    // Factor from the tank length unit to the unit of HART 45. It is cubed below
                    // because volume scales with the third power of length; for example, a factor
                    // of 0.001 gives 1e-9 for volume.
                    double unitFactor = p.ConvertUnit(1, lengthUnit, UnitList.GetUnitCodeFromHart(45, arg.Context));
                    double maximumVolume = (float)((tank.Vol_100 - tank.Vol_0) * unitFactor * unitFactor * unitFactor);

                    // Stored vessel height, compared below within 0.001 with the computed height
                    // to decide whether the stored adjustment can be kept.
                    double actualLinCurveVesselHeight = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;

                    double actualSocketH = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;

                    if (isPlics80)
                    {
                        _linTabManagerBar = new LinTabManagerBar();

                        _linTabManagerBar.SocketH = (float)actualSocketH;
                        _linTabManagerBar.VesselH = (float)vesselHeight;

                        // Loads the first Np tank points into the manager's percent table.
                        for (int i = 0; i < this.tank.Np; i++)
                        {
                            _linTabManagerBar.InitPercentTablePoint((float)this.tank.Xp[i], (float)this.tank.Yp[i], i);
                        }

                        // 100 % equals the usable volume converted from the HART 43 unit into the
                        // chosen scaling unit; 0 % is always 0.
                        _linTabManagerBar.Scale100 = (float)p.ConvertUnit(maximumVolume, UnitList.GetUnitCodeFromHart(43, arg.Context), scalingUnit);
                        _linTabManagerBar.Scale0 = 0;
                        _linTabManagerBar.ScalingFormat = scalingFormat;
                        _linTabManagerBar.ScalingUnit = scalingUnit;

                        // When the heights match, the stored adjustment is kept but clamped: the
                        // minimum may not exceed vesselHeight minus the socket height, and the
                        // maximum may not fall below the socket height. The scaled table is first
                        // computed over 0..vesselHeight, and the manager is then recalculated from
                        // it with the stored values.
                        if (Math.Abs(vesselHeight - actualLinCurveVesselHeight) < 0.001)
                        {
                            double dAdjustMax = arg.Variables.GetVariable(p3Functions.GetParNameMaxPhysicalValue(arg)).ValueDbl;
                            double dAdjustMin = arg.Variables.GetVariable(p3Functions.GetParNameMinPhysicalValue(arg)).ValueDbl;
                            if (dAdjustMin > vesselHeight - actualSocketH) { dAdjustMin = vesselHeight - actualSocketH; }
                            if (dAdjustMax < actualSocketH) { dAdjustMax = actualSocketH; }
                            _linTabManagerBar.AdjHeight100 = (float)vesselHeight;
                            _linTabManagerBar.AdjHeight0 = 0;
                            adjustMin = (float)dAdjustMin;
                            adjustMax = (float)dAdjustMax;
                            _linTabManagerBar.CalculateToScaledTank();
                            _linTabManagerBar.AdjHeight100 = adjustMax;
                            _linTabManagerBar.AdjHeight0 = adjustMin;
                            _linTabManagerBar.CalculateFromScaledTank();
                        }
                        else
                        {
                            // Without a matching height, the adjustment follows from the geometry:
                            // 0 % at the socket height and 100 % at socket plus vessel height. For
                            // example, socket 0.2 and vessel 5 give 0.2 and 5.2.
                            _linTabManagerBar.AdjHeight100 = (float)(vesselHeight+actualSocketH);
                            _linTabManagerBar.AdjHeight0 = (float)(actualSocketH);
                            adjustMax = _linTabManagerBar.AdjHeight100;
                            adjustMin = _linTabManagerBar.AdjHeight0;
                            _linTabManagerBar.CalculateToScaledTank();
                        }

                        // scaleMax is read back after the calculation, so ValidatePage writes the
                        // manager's value.
                        scaleMax = _linTabManagerBar.Scale100;

                        linTabView.Items.Clear();

                        for (int i = 0; i < this._linTabManagerBar.PercentTable.Pts.Count; i++)
                        {
                            // Debug trace of the raw tank points for each table row.
                            Debug.WriteLine(string.Format("{0}: x={1:0.000} y={2:0.000}", i, this.tank.Xp[i], this.tank.Yp[i]));

                            // Row numbers start at 1. The columns hold height in adjust format,
                            // percent, linearized percent, and scaled value in sfmt.
                            ListViewItem item = linTabView.Items.Add(new ListViewItem((i + 1).ToString()));

                            float h = _linTabManagerBar.PercentTable.Pts[i].X;
                            item.SubItems.Add(_linTabManagerBar.ScaledTable.Pts[i].X.ToString(afmt));
                            item.SubItems.Add(h.ToString("0.00"));
                            item.SubItems.Add(_linTabManagerBar.PercentTable.Pts[i].Y.ToString("0.00"));

                            item.SubItems.Add(_linTabManagerBar.ScaledTable.Pts[i].Y.ToString(sfmt));
                        }
                    }
                    else
                    {
                        // Flex and Fmcw use distances from the sensor. 0 % lies at vessel plus
                        // socket height and 100 % at the socket height; for example, socket 0.3
                        // and vessel 10 give 10.3 and 0.3.
                        _ltmP3 = new LinTabManager();

                        _ltmP3.SocketH = (float)actualSocketH;
                        _ltmP3.VesselH = (float)vesselHeight;

                        for (int i = 0; i < this.tank.Np; i++)
                        {
                            _ltmP3.InitPercentTablePoint((float)this.tank.Xp[i], (float)this.tank.Yp[i], i);
                        }

                        _ltmP3.Scale100 = (float)p.ConvertUnit(maximumVolume, UnitList.GetUnitCodeFromHart(43, arg.Context), scalingUnit);
                        _ltmP3.Scale0 = 0;
                        _ltmP3.ScalingFormat = scalingFormat;
                        _ltmP3.ScalingUnit = scalingUnit;

                        if (Math.Abs(vesselHeight - actualLinCurveVesselHeight) < 0.001)
                        {
                            double dAdjustMax = arg.Variables.GetVariable(p3Functions.GetParNameMaxPhysicalValue(arg)).ValueDbl;
                            double dAdjustMin = arg.Variables.GetVariable(p3Functions.GetParNameMinPhysicalValue(arg)).ValueDbl;
                            // Clamps the stored values: the minimum may not exceed vessel plus
                            // socket height, and the maximum may not fall below the socket height.
                            // The table is then recomputed from the scaled tank with these
                            // distances.
                            if (dAdjustMin > (vesselHeight + actualSocketH)) dAdjustMin = vesselHeight + actualSocketH;
                            if (dAdjustMax < actualSocketH) dAdjustMax = actualSocketH;

                            _ltmP3.AdjDist0 = (float)(vesselHeight + actualSocketH);
                            _ltmP3.AdjDist100 = (float)(actualSocketH);
                            adjustMin = (float)dAdjustMin;
                            adjustMax = (float)dAdjustMax;
                            _ltmP3.CalculateToScaledTank();
                            _ltmP3.AdjDist100 = adjustMax;
                            _ltmP3.AdjDist0 = adjustMin;
                            _ltmP3.CalculateFromScaledTank();
                        }
                        else
                        {
                            _ltmP3.AdjDist0 = (float)(vesselHeight + actualSocketH);
                            _ltmP3.AdjDist100 = (float)(actualSocketH);
                            // Here adjustMax holds the shorter distance (100 %) and adjustMin the
                            // longer one (0 %).
                            adjustMax = _ltmP3.AdjDist100;
                            adjustMin = _ltmP3.AdjDist0;
                            _ltmP3.CalculateToScaledTank();
                        }

                        scaleMax = _ltmP3.Scale100;
                        linTabView.Items.Clear();

                        for (int i = 0; i < this._ltmP3.PercentTable.Pts.Count; i++)
                        {
                            Debug.WriteLine(string.Format("{0}: x={1:0.000} y={2:0.000}", i, this.tank.Xp[i], this.tank.Yp[i]));

                            ListViewItem item = linTabView.Items.Add(new ListViewItem((i + 1).ToString()));

                            float h = _ltmP3.PercentTable.Pts[i].X;
                            item.SubItems.Add(_ltmP3.ScaledTable.Pts[i].X.ToString(afmt));
                            item.SubItems.Add(h.ToString("0.00"));
                            item.SubItems.Add(_ltmP3.PercentTable.Pts[i].Y.ToString("0.00"));

                            item.SubItems.Add(_ltmP3.ScaledTable.Pts[i].Y.ToString(sfmt));
                        }
                    }

                    // Headers are localized and show the current adjustment and scaling units, so
                    // they change whenever the scaling unit changes.
                    linTabView.Columns[1].Text = arg.Dictionary.Text("2003") + " [" + p.Unit(adjustUnit) + "] ";
                    linTabView.Columns[2].Text = arg.Dictionary.Text("9") + " [%] ";
                    linTabView.Columns[3].Text = arg.Dictionary.Text("11") + " [%] ";
                    linTabView.Columns[4].Text = arg.Dictionary.Text("10") + " [" + p.Unit(scalingUnit) + "] ";
                }
            }
            else
            {
                // For other devices, this call fills tank, ltm, scaleMax, the adjustment values
                // and the unit and format fields through ref parameters.
                bool v = DtmMethodsBase.InitTankCalcDataV2(this.arg, ref this.tank, ref this.emptyDistOrHeight, ref this.lengthUnit, ref this.ltm, ref this.scaleMax, ref this.adjustMax, ref this.adjustMin, ref this.scalingUnit, ref this.scalingFormat, ref this.adjustUnit);
                Debug.WriteLine("Validate: " + v.ToString());
                if (v)
                {
                    linTabView.Items.Clear();

                    for (int i = 0; i < this.ltm.PercentTable.Pts.Count; i++)
                    {
                        Debug.WriteLine(string.Format("{0}: x={1:0.000} y={2:0.000}", i, this.tank.Xp[i], this.tank.Yp[i]));

                        ListViewItem item = linTabView.Items.Add(new ListViewItem((i + 1).ToString()));

                        float h = ltm.PercentTable.Pts[i].X;
                        // Height and scaled value are computed by the manager from the percent X
                        // of each point instead of being read from a scaled table.
                        item.SubItems.Add((ltm.GetDisplayedHeight(h)).ToString(afmt));
                        item.SubItems.Add(h.ToString("0.00"));
                        item.SubItems.Add(ltm.PercentTable.Pts[i].Y.ToString("0.00"));

                        item.SubItems.Add((ltm.GetDisplayedScaled(h)).ToString(sfmt));
                    }

                    linTabView.Columns[1].Text = arg.Dictionary.Text("2003") + " [" + p.Unit(adjustUnit) + "] ";
                    linTabView.Columns[2].Text = arg.Dictionary.Text("9") + " [%] ";
                    linTabView.Columns[3].Text = arg.Dictionary.Text("11") + " [%] ";
                    linTabView.Columns[4].Text = arg.Dictionary.Text("10") + " [" + p.Unit(scalingUnit) + "] ";
                }
            }

            return true;
        }

        /// <summary>
        /// Draws the page picture with the generator registered under this name, using bitmaps from
        /// the Bitmaps folder of the DTM path.
        /// </summary>
        private void ShowImage()
        {
            PictureGenerator stdPicGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLinCalcTable");

            stdPicGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);


            pictureBoxApp.Image = stdPicGen.GetPicture("");
        }
        /// <summary>
        /// Rebuilds the table in the new unit; nothing is written to the device until ValidatePage.
        /// </summary>
        private void sgScalingUnit_ValueChanged(object sender, EventArgs e)
        {
            scalingUnit = sgScalingUnit.CurrentValueId;

            ShowTable();
        }

        /// <summary>
        /// Rebuilds the table with the new number of decimals.
        /// </summary>
        private void sgScalingfmt_ValueChanged(object sender, EventArgs e)
        {
            scalingFormat = sgScalingfmt.CurrentValueId;
            ShowTable();
        }

        /// <summary>
        /// The toolbar has only the save button. When private dialogs are disabled, a message is
        /// shown instead of the file dialog.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if(!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
            }
            else
            {
                saveFile.DefaultExt = tankFileExtension;
                // Two targets: a tank definition with the tank extension, or a plain point table
                // as .txt.
                saveFile.Filter = string.Format("Tank|*.{0}|Table|*.txt", tankFileExtension);
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    string filename = saveFile.FileName;


                    // The comparison is case-sensitive, so only an exact ".txt" writes a text
                    // table; any other extension saves the tank as XML.
                    if(Path.GetExtension(filename) == ".txt")
                    {
                        saveTable(filename);
                    }
                    else
                    {
                        saveConfig(filename);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the whole tank object as XML, unlike saveTable, which writes only the points.
        /// </summary>
        private void saveConfig(string filename)
        {
            LinCurveDefinition.SaveObjectAsXml(tank, filename);
        }

        /// <summary>
        /// Writes one line per tank point, with X padded to 13 characters, a space, and Y, each
        /// with three decimals. Output stops at the first X that is smaller than the one before;
        /// for example, Xp {0, 10, 20, 0} writes three lines, while equal X values are still
        /// written.
        /// </summary>
        private void saveTable(string filename)
        {
            FileInfo fi = new FileInfo(filename);

            FileStream fs = fi.Create();
            StreamWriter sw = new StreamWriter(fs);

            double px = double.MinValue;
            for (int i = 0; i < tank.Xp.Length; i++)
            {
                if (tank.Xp[i] < px)
                {
                    // Setting i to the length ends the loop at the first X that decreases.
                    i = tank.Xp.Length;
                }
                else
                {
                    string s = tank.Xp[i].ToString("0.000").PadRight(13, ' ') + " " + tank.Yp[i].ToString("0.000");
                    // Decimal commas from the current culture are replaced with dots, so the file
                    // always uses dots.
                    s = s.Replace(",", ".");
                    sw.WriteLine(s);
                    px = tank.Xp[i];
                }
            }

            // Flush and Close write the buffered lines to the file before the method returns.
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Runs before the save dialog closes. An empty name keeps the dialog open, and for an
        /// existing file the user is asked whether to overwrite it; answering No keeps the dialog
        /// open.
        /// </summary>
        private void saveFile_FileOk(object sender, CancelEventArgs e)
        {
            SaveFileDialog sfd = sender as SaveFileDialog;
            if (sfd != null)
            {

                string fileNameStr = sfd.FileName;

                if (fileNameStr == "")
                {
                    e.Cancel = true;
                }
                else
                {
                    // query OverWrite existing File:
                    if (File.Exists(fileNameStr))
                    {
                        DialogResult res4save = arg.Context.SpecificFunctionContext.FdtQuestionBox(
                            arg.Dictionary.Text("maris_sId_120", fileNameStr),
                            MessageBoxButtons.YesNo);
                        if (res4save == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }


    }
}
