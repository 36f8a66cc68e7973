/*
 * Assistant page for adjusting an interface measurement: it shows a picture, the adjustment unit,
 * a DK value and the min/max physical values, and keeps them in the device variables of "FB"
 * blocks 1 to 3. initPage fills the controls from block 1 and sets fixed percentages and derived
 * values in blocks 1 and 3. While it runs, initControlFlag stays set so the change handlers return
 * at once. After that, each edit is parsed and written back, mostly into all three blocks, and
 * every changed variable is marked with SetOfflineChanged. ValidatePage only lets the user go on
 * when CheckInterfaceAdjustment accepts the current arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public partial class MetAdjustInterface : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
    {
        /// <summary>
        /// Set only during initPage, so that filling the controls there does not run the
        /// ValueChanged handlers and write the loaded values straight back.
        /// </summary>
        bool initControlFlag;          // Flag for initializing           
        private System.Windows.Forms.Label labelInfo0;
        private sgDropdownList sgUnit;
        private sgTextBox sgDC;
        private sgTextBox sgMax;
        private sgTextBox sgMin;
        private System.Windows.Forms.PictureBox pictureAppl;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initialisation of the controls
        /// </summary>
        public MetAdjustInterface()
            : base()
        {
            // Required voodoo magic
            InitializeComponent();

            initControlFlag = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Required voodoo magic
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required voodoo magic
        private void InitializeComponent()
        {
            this.labelInfo0 = new System.Windows.Forms.Label();
            this.sgUnit = new sgDropdownList();
            this.sgDC = new sgTextBox();
            this.sgMax = new sgTextBox();
            this.sgMin = new sgTextBox();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Controls.Add(this.labelInfo0);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(608, 142);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgMin);
            this.panelEdit.Controls.Add(this.sgMax);
            this.panelEdit.Controls.Add(this.sgDC);
            this.panelEdit.Controls.Add(this.sgUnit);
            this.panelEdit.Location = new System.Drawing.Point(0, 174);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(608, 330);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(608, 32);
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // labelInfo0
            // 
            this.labelInfo0.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo0.Location = new System.Drawing.Point(16, 16);
            this.labelInfo0.Name = "labelInfo0";
            this.labelInfo0.Size = new System.Drawing.Size(304, 88);
            this.labelInfo0.TabIndex = 0;
            this.labelInfo0.Text = "Abgleich Trennschichtmessung";
            // 
            // sgUnit
            // 
            this.sgUnit.CurrentValue = null;
            this.sgUnit.CurrentValueId = -1;
            this.sgUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
            this.sgUnit.HelpLink = null;
            this.sgUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Levle1;
            this.sgUnit.Label = "Abgleicheinheit";
            this.sgUnit.Location = new System.Drawing.Point(0, 16);
            this.sgUnit.Name = "sgUnit";
            this.sgUnit.Size = new System.Drawing.Size(448, 24);
            this.sgUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgUnit.TabIndex = 5;
            this.sgUnit.ToolTip = null;
            this.sgUnit.ToolTipStatus = null;
            this.sgUnit.ValueChanged += new System.EventHandler(this.sgUnit_ValueChanged);
            // 
            // sgDC
            // 
            this.sgDC.CurrentUnit = "";
            this.sgDC.CurrentValue = null;
            this.sgDC.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
            this.sgDC.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgDC.FormatInfo = 0;
            this.sgDC.HelpLink = null;
            this.sgDC.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Levle1;
            this.sgDC.Label = "DK Wert oberes Produkt";
            this.sgDC.Location = new System.Drawing.Point(0, 56);
            this.sgDC.Name = "sgDC";
            this.sgDC.Readonly = false;
            this.sgDC.Size = new System.Drawing.Size(448, 24);
            this.sgDC.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgDC.TabIndex = 6;
            this.sgDC.ToolTip = null;
            this.sgDC.ToolTipStatus = null;
            this.sgDC.ValueChanged += new System.EventHandler(this.sgDC_ValueChanged);
            // 
            // sgMax
            // 
            this.sgMax.CurrentUnit = "";
            this.sgMax.CurrentValue = null;
            this.sgMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
            this.sgMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgMax.FormatInfo = 0;
            this.sgMax.HelpLink = null;
            this.sgMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Levle1;
            this.sgMax.Label = "Max-Abgleich      100%";
            this.sgMax.Location = new System.Drawing.Point(0, 96);
            this.sgMax.Name = "sgMax";
            this.sgMax.Readonly = false;
            this.sgMax.Size = new System.Drawing.Size(448, 24);
            this.sgMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgMax.TabIndex = 7;
            this.sgMax.ToolTip = null;
            this.sgMax.ToolTipStatus = null;
            this.sgMax.ValueChanged += new System.EventHandler(this.sgMax_ValueChanged);
            // 
            // sgMin
            // 
            this.sgMin.CurrentUnit = "";
            this.sgMin.CurrentValue = null;
            this.sgMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Full;
            this.sgMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgMin.FormatInfo = 0;
            this.sgMin.HelpLink = null;
            this.sgMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Levle1;
            this.sgMin.Label = "Min-Abgleich      0%";
            this.sgMin.Location = new System.Drawing.Point(0, 136);
            this.sgMin.Name = "sgMin";
            this.sgMin.Readonly = false;
            this.sgMin.Size = new System.Drawing.Size(448, 24);
            this.sgMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgMin.TabIndex = 9;
            this.sgMin.ToolTip = null;
            this.sgMin.ToolTipStatus = null;
            this.sgMin.ValueChanged += new System.EventHandler(this.sgMin_ValueChanged);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Location = new System.Drawing.Point(328, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(450, 190);
            this.pictureAppl.TabIndex = 10;
            this.pictureAppl.TabStop = false;
            // 
            // MetAdjustInterface
            // 
            this.Name = "MetAdjustInterface";
            this.Size = new System.Drawing.Size(608, 504);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        // End of required voodoo magic


        #region Overrides

        public override bool ValidatePage()
        {
            // check if adjust values are corect
            MetScanPrMethods MethodClass = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            // if corect, continue
            if (MethodClass.CheckInterfaceAdjustment(arg)) return true;
            else return false;
        }
        #endregion

        #region Methods

        // initvalues on the page
        protected override bool initPage()
        {
            // The flag is raised before any control value is assigned, because each assignment
            // below can fire a ValueChanged handler.
            minimumSize = new Size(552, 360);
            initControlFlag = true;
            // Block number used for the unit list and the min/max values that are loaded from the
            // first block.
            int conse_block = 1;            //const.i.

            //info label
            labelInfo0.Text = arg.Dictionary.Text("6206");
            //DK value
            sgDC.Label = arg.Dictionary.Text("6208");   //DK Wert oberes Produkt
            //adjust unit
            sgUnit.Label = arg.Dictionary.Text("7018");     //Abgleicheinheit
            //adjusting min/max values
            sgMin.Label = arg.Dictionary.Text("e23") + "  0%";     
            sgMax.Label = arg.Dictionary.Text("e24") + "  100%";        

            //adjust unit IDs
            sgUnit.Clear();
            MetScanPrMethods MethodClass = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // Built for block 1, so the unit list is the one of the first block.
            DtmMethodArgument dtmArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, conse_block, arg.ParameterList);
            SelectionList selList = MethodClass.FbUnitList(dtmArg);
            foreach(SelctionListItem item in selList.Items)
                sgUnit.Add(int.Parse(item.Name), item.Label);
            // This runs while initControlFlag is set, so sgUnit_ValueChanged does not copy the
            // loaded unit into blocks 2 and 3 here.
            sgUnit.CurrentValueId = arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt;
            //DK value
            sgDC.Format = Format.Float;
            sgDC.FormatInfo = 3;
            sgDC.CurrentValue = arg.Variables.GetVariable("FbDkValue", "FB", 1).ValueStr;
            //Adjust Min MAX
            if (arg.Variables.GetVariable("FbAdjustMinPercent", "FB", conse_block).ValueDbl != 0) {arg.Variables.GetVariable("FbAdjustMinPercent", "FB", conse_block).ValueDbl = 0.0; arg.Variables.GetVariable("FbAdjustMinPercent", "FB", conse_block).SetOfflineChanged();}
            // Block 1 percentages are forced to 0 and 100, which the labels "0%" and "100%" show.
            // Each variable is marked changed only when its value really differs.
            if (arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", conse_block).ValueDbl != 100) {arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", conse_block).ValueDbl = 100.0; arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", conse_block).SetOfflineChanged();}

            sgMin.Format = Format.Float; 
            sgMax.Format = Format.Float;
            sgMin.FormatInfo = 3;
            sgMax.FormatInfo = 3;
            // The text of the selected unit is shown next to both physical fields, the same way
            // sgUnit_ValueChanged sets it later.
            string name = DtmMethodsBase.UnitString(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt, "VVO2");
            sgMax.CurrentUnit = name;
            sgMin.CurrentUnit = name;
            sgMin.CurrentValue = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB",conse_block).ValueStr;
            sgMax.CurrentValue = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB",conse_block).ValueStr;

            // Block 2 takes the unit of block 1 when they differ. Block 3 is not touched here.
            if (arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt != arg.Variables.GetVariable("FbUnitSel", "FB", 2).ValueInt) {
                arg.Variables.GetVariable("FbUnitSel", "FB", 2).ValueInt = arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt; arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineChanged(); }

            // The fields are emptied if the stored adjustment fails the check. Because the flag is
            // still set, the stored variables keep their values.
            if (!MethodClass.CheckInterfaceAdjustment(arg))
            { sgMin.CurrentValue = "";
              sgMax.CurrentValue = "";
            }
            // Block 3 gets the same 0/100 percentages as block 1.
            if (arg.Variables.GetVariable("FbAdjustMinPercent", "FB", 3).ValueDbl != 0) {arg.Variables.GetVariable("FbAdjustMinPercent", "FB", 3).ValueDbl = 0.0; arg.Variables.GetVariable("FbAdjustMinPercent", "FB", 3).SetOfflineChanged();}
            if (arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", 3).ValueDbl != 100) {arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", 3).ValueDbl = 100.0; arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", 3).SetOfflineChanged();}
            // Block 3's max physical value is the block 1 span min minus max. For example, min 2.0
            // and max 5.0 give -3.0. minMaxChanged computes it the same way.
            double msp = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl - arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl != msp) {
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl = msp; arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineChanged(); }
            // The picture is built only here. The change handlers do not call showInfo, so it
            // shows the values as they were when the page loaded.
            showInfo();
            // Clearing the flag after every control is filled lets later user edits reach the
            // handlers.
            initControlFlag = false;

            return true;
        }
               
        #endregion

        /// <summary>
        /// Shows the application picture of the first block, which holds the interface adjustment.
        /// </summary>
        private void showInfo()
        {
            pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
            // The picture generator reads its bitmaps from the "Bitmaps" folder under the DTM path
            // and is given block number 1.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 1, arg.Dictionary, arg.Context);
            pictureAppl.Image = pictGen.GetPicture("");
        }

        private void sgUnit_ValueChanged(object sender, EventArgs e)
        {
            // Does nothing while initPage fills the list.
            if (initControlFlag) return;
            // actual unit
            if (arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt != sgUnit.CurrentValueId)
            {
            // A new unit is written to blocks 1, 2 and 3 and all three are marked changed. This
            // happens only when it differs from block 1.
            arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = sgUnit.CurrentValueId;
            arg.Variables.GetVariable("FbUnitSel", "FB", 2).ValueInt = sgUnit.CurrentValueId; arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt = sgUnit.CurrentValueId;
            arg.Variables.GetVariable("FbUnitSel", "FB", 1).SetOfflineChanged();
            arg.Variables.GetVariable("FbUnitSel", "FB", 2).SetOfflineChanged(); arg.Variables.GetVariable("FbUnitSel", "FB", 3).SetOfflineChanged();
                //update display unit
            string name = DtmMethodsBase.UnitString(arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt, "VVO2");
            // The unit label of both physical fields follows the new selection.
            sgMax.CurrentUnit = name;
            sgMin.CurrentUnit = name;
            }
        }
        
        private void sgDC_ValueChanged(object sender, EventArgs e)
        {
            if (initControlFlag) return;
            // The text is parsed and compared with the stored number. Only block 1 holds the DK
            // value.
            double val = DtmMethodsBase.DoubleParse(sgDC.CurrentValue);
            if (arg.Variables.GetVariable("FbDkValue", "FB", 1).ValueDbl != val) {
            arg.Variables.GetVariable("FbDkValue", "FB", 1).ValueDbl = val;
            arg.Variables.GetVariable("FbDkValue", "FB", 1).SetOfflineChanged(); }
        }

        private void sgMax_ValueChanged(object sender, EventArgs e)
        {
            // Min and max share one handler, because changing either one changes the derived span
            // in block 3.
            minMaxChanged();        
        }

        private void sgMin_ValueChanged(object sender, EventArgs e)
        {
            minMaxChanged();
        }

        /// <summary>
        /// Writes the edited min/max physical values into blocks 1 and 2 and keeps block 3 at min 0
        /// and max = min - max.
        /// </summary>
        private void minMaxChanged() {
            if (initControlFlag) return;
            // Starts from the stored block 1 values, so an empty field keeps its stored value
            // instead of being parsed.
            double min = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl, max = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl;
            if (sgMin.CurrentValue != "") { min = DtmMethodsBase.DoubleParse(sgMin.CurrentValue); }
            if (sgMax.CurrentValue != "") { max = DtmMethodsBase.DoubleParse(sgMax.CurrentValue); }

            // When min changes, block 3 is given min 0 and max = min - max, using the max that is
            // current at this point. The min and max variables of all three blocks are then marked
            // changed.
            if (arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl != min) { 
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl = min;
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 2).ValueDbl = min; arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).ValueDbl = 0.0; arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl = min - max;
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 2).SetOfflineChanged(); arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).SetOfflineChanged(); arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineChanged();
            }
            // When max changes, the same block 3 values are computed again with the new max. For
            // example, editing max from 5.0 to 8.0 with min 2.0 gives block 3 max -6.0.
            if (arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl != max) {
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl = max;
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).ValueDbl = max; arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).ValueDbl = 0.0; arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl = min - max;
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 2).SetOfflineChanged(); arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).SetOfflineChanged();
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).SetOfflineChanged(); arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineChanged();
            }
        }
    }
}
