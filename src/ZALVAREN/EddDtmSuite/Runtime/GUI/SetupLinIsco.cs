/*
 * A wizard page lets the user pick an Isco Parshall flume type and a flow unit, shows that flume's
 * minimum flow height and formula, and on validation writes a linearization table and output
 * scaling into the device variables. initPage loads the flume catalogue from an XML file under the
 * DTM path, fills both dropdowns from it and restores earlier choices kept in the navigator's
 * LinIscoParams. The dropdown handlers keep the read-only detail fields and LinIscoParams matched
 * to the selection. ValidatePage turns the adjusted physical span into a height difference, asks
 * the selected flume for table points and full-scale flow, and marks every written variable as
 * changed offline.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class SetupLinIsco : AssistentPageBase
    {
        private PictureBox pictureAppl;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;

        private sgDropdownList sgFlowUnitList;
        private sgTextBox sgMinFlowHeight;
        private sgTextBox sgFlowFormula;
        /// <summary>
        /// Unit id of the physical adjustment span, set in initPage; it decides whether metric or
        /// imperial flow units are offered and supplies the unit shown beside the minimum flow
        /// height.
        /// </summary>
        private int physAdjustUnit;
        private sgDropdownList sgIscoTypeList;
        
        /// <summary>
        /// Flume catalogue loaded in initPage; the handlers and ValidatePage index its Flumes by
        /// the flume dropdown id, so it must be loaded before any of them run.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.Tank.FlowChannelList ta;

        /// <summary> 
        /// Erforderliche designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SetupLinIsco()
            : base()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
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

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgMinFlowHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.sgFlowFormula = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgFlowUnitList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgIscoTypeList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(608, 142);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgIscoTypeList);
            this.panelEdit.Controls.Add(this.sgFlowUnitList);
            this.panelEdit.Controls.Add(this.sgFlowFormula);
            this.panelEdit.Controls.Add(this.sgMinFlowHeight);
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
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // sgMinFlowHeight
            // 
            this.sgMinFlowHeight.CurrentUnit = "";
            this.sgMinFlowHeight.CurrentValue = null;
            this.sgMinFlowHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgMinFlowHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
            this.sgMinFlowHeight.FormatInfo = 0;
            this.sgMinFlowHeight.HelpLink = null;
            this.sgMinFlowHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Method;
            this.sgMinFlowHeight.Label = "Minimale Durchflusshöhe";
            this.sgMinFlowHeight.Location = new System.Drawing.Point(0, 80);
            this.sgMinFlowHeight.Name = "sgMinFlowHeight";
            this.sgMinFlowHeight.Readonly = false;
            this.sgMinFlowHeight.Size = new System.Drawing.Size(594, 24);
            this.sgMinFlowHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Idle;
            this.sgMinFlowHeight.TabIndex = 9;
            this.sgMinFlowHeight.ToolTip = null;
            this.sgMinFlowHeight.ToolTipStatus = null;
            // 
            // pictureAppl
            // 
            this.pictureAppl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureAppl.Location = new System.Drawing.Point(0, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(624, 190);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 10;
            this.pictureAppl.TabStop = false;
            // 
            // sgFlowFormula
            // 
            this.sgFlowFormula.CurrentUnit = "";
            this.sgFlowFormula.CurrentValue = null;
            this.sgFlowFormula.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgFlowFormula.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Double;
            this.sgFlowFormula.FormatInfo = 0;
            this.sgFlowFormula.HelpLink = null;
            this.sgFlowFormula.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Method;
            this.sgFlowFormula.Label = "Durchflussformel";
            this.sgFlowFormula.Location = new System.Drawing.Point(0, 112);
            this.sgFlowFormula.Name = "sgFlowFormula";
            this.sgFlowFormula.Readonly = false;
            this.sgFlowFormula.Size = new System.Drawing.Size(594, 24);
            this.sgFlowFormula.State = ZALVAREN.EddDtmSuite.sgControls.State.Idle;
            this.sgFlowFormula.TabIndex = 10;
            this.sgFlowFormula.ToolTip = null;
            this.sgFlowFormula.ToolTipStatus = null;
            // 
            // sgFlowUnitList
            // 
            this.sgFlowUnitList.CurrentValue = null;
            this.sgFlowUnitList.CurrentValueId = -1;
            this.sgFlowUnitList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgFlowUnitList.HelpLink = null;
            this.sgFlowUnitList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Method;
            this.sgFlowUnitList.Label = "Durchflusseinheit";
            this.sgFlowUnitList.Location = new System.Drawing.Point(0, 48);
            this.sgFlowUnitList.Name = "sgFlowUnitList";
            this.sgFlowUnitList.Size = new System.Drawing.Size(594, 24);
            this.sgFlowUnitList.Sorted = false;
            this.sgFlowUnitList.State = ZALVAREN.EddDtmSuite.sgControls.State.Idle;
            this.sgFlowUnitList.TabIndex = 11;
            this.sgFlowUnitList.ToolTip = null;
            this.sgFlowUnitList.ToolTipStatus = null;
            this.sgFlowUnitList.ValueChanged += new EventHandler(sgFlowUnitList_ValueChanged);
            // 
            // sgIscoTypeList
            // 
            this.sgIscoTypeList.CurrentValue = null;
            this.sgIscoTypeList.CurrentValueId = -1;
            this.sgIscoTypeList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgIscoTypeList.HelpLink = null;
            this.sgIscoTypeList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Method;
            this.sgIscoTypeList.Label = "Isco-Parshall-Gerinnetyp";
            this.sgIscoTypeList.Location = new System.Drawing.Point(0, 16);
            this.sgIscoTypeList.Name = "sgIscoTypeList";
            this.sgIscoTypeList.Size = new System.Drawing.Size(594, 24);
            this.sgIscoTypeList.Sorted = false;
            this.sgIscoTypeList.State = ZALVAREN.EddDtmSuite.sgControls.State.Idle;
            this.sgIscoTypeList.TabIndex = 12;
            this.sgIscoTypeList.ToolTip = null;
            this.sgIscoTypeList.ToolTipStatus = null;
            this.sgIscoTypeList.ValueChanged += new EventHandler(this.sgIscoTypeList_ValueChanged);
            // 
            // SetupLinIsco
            // 
            this.Name = "SetupLinIsco";
            this.Resize += new System.EventHandler(this.SetupLinIsco_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Saves both selections to the navigator, then derives a height difference from the
        /// adjustment variables and uses it for both the linearization table and the maximum
        /// scaling value.
        /// </summary>
        public override bool ValidatePage()
        {
            (this.navigator as SetupMet391Navigator).LinIscoParams.FlumeTypeList = sgIscoTypeList.CurrentValueId;
            (this.navigator as SetupMet391Navigator).LinIscoParams.FlowUnit = sgFlowUnitList.CurrentValueId;

            // 1. Calculate Level height for Lin-Table from min phys output level
            double diff = 0f;

            // Filled by NormalizePhysAdjTo100Percent from the four FbAdjust variables of this
            // block.
            double normMin = 0f;
            double normMax = 0f;
            MetScanPrMethods mtm = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodsBase.NormalizePhysAdjTo100Percent(
                this.arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", this.arg.BlockNo).ValueDbl,
                this.arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", this.arg.BlockNo).ValueDbl,
                this.arg.Variables.GetVariable("FbAdjustMinPercent", "FB", this.arg.BlockNo).ValueDbl,
                this.arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", this.arg.BlockNo).ValueDbl,
                ref normMin, ref normMax);

            // For sensor type 10 the normalized values are taken as points on a 4 to 20 span and
            // mapped onto the sensor's measuring range rather than used directly.
            if (this.arg.Variables.GetVariable("FbSensorType", "FB", this.arg.BlockNo).ValueInt == 10)
            {
                double pa = normMin;
                double pb = normMax;
                double presMax = (this.navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMax;
                double presMin = (this.navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMin;

                double diffPres = presMax - presMin;
                // Value 4 maps to presMin and value 20 to presMax; e.g. normMin 4, normMax 20,
                // range 0 to 2 gives presa 0, presb 2 and diff 2.
                double presa = (pa - 4) * diffPres / 16 + presMin;
                double presb = (pb - 4) * diffPres / 16 + presMin;
                diff = presb - presa;
            }
            else
            {
                switch (this.arg.Variables.GetVariable("FbSensorType", "FB", this.arg.BlockNo).ValueInt)
                {
                    // For sensor types 3, 4 and 5 the subtraction is reversed, so diff comes out
                    // as normMin minus normMax; for normMin 100 and normMax 0 that gives 100.
                    case 3:
                    case 4:
                    case 5:
                        diff = normMin - normMax;
                        break;
                    default:
                        diff = normMax - normMin;
                        break;
                }
            }

            double[] xt;
            double[] yt;

            // 1. Calculate Lineatization Table:
            ta.Flumes[sgIscoTypeList.CurrentValueId].CalcLinTable(diff, out xt, out yt);
            // Copies exactly 32 points into block 128, so CalcLinTable must return arrays of at
            // least 32 entries or indexing throws.
            for (int i = 0; i < 32; i++)
            {
                this.arg.Variables.GetVariable("LinTabX", "LT", 128, i).ValueDbl = xt[i];
                this.arg.Variables.GetVariable("LinTabY", "LT", 128, i).ValueDbl = yt[i];
            }
            // Flags the whole X and Y arrays as changed offline after all 32 elements are written.
            this.arg.Variables.GetVariable("LinTabX", "LT", 128).SetOfflineChanged();
            this.arg.Variables.GetVariable("LinTabY", "LT", 128).SetOfflineChanged();

            // 2. Calculate Scaling
            this.arg.Variables.GetVariable("FbScalingMax", "FB", this.arg.BlockNo).ValueDbl =
                ta.Flumes[sgIscoTypeList.CurrentValueId].FlowValue(diff);
            // Scaling runs from a fixed zero up to the flume's flow at the full height difference.
            this.arg.Variables.GetVariable("FbScalingMin", "FB", this.arg.BlockNo).ValueDbl = 0.0;
            this.arg.Variables.GetVariable("FbScalingUnitSel", "FB", this.arg.BlockNo).ValueInt = sgFlowUnitList.CurrentValueId;

            this.arg.Variables.GetVariable("FbScalingMax", "FB", this.arg.BlockNo).SetOfflineChanged();
            this.arg.Variables.GetVariable("FbScalingMin", "FB", this.arg.BlockNo).SetOfflineChanged();
            this.arg.Variables.GetVariable("FbScalingUnitSel", "FB", this.arg.BlockNo).SetOfflineChanged();

            // Runs after the scaling unit selection has been written and flagged, since it works
            // from the same argument set.
            mtm.SetScalingUnitGroupSelMET(this.arg);

            // The page never rejects input; it always reports success.
            return true;
        }

        /// <summary>
        /// Fills the page in a fixed order: unit, flow unit list, flume list, then details, because
        /// each step depends on the one before.
        /// </summary>
        protected override bool initPage()
        {
            this.minimumSize = new System.Drawing.Size(552, 360);

            MetScanPrMethods mtm = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as MetScanPrMethods;
            Runtime.DtmLibrary.UnitList ul = new Runtime.DtmLibrary.UnitList(2);

            // Sensor type 10 takes its unit from the sensor measuring range, every other type from
            // the application setup.
            if (this.arg.Variables.GetVariable("FbSensorType", "FB", this.arg.BlockNo).ValueInt == 10)
                this.physAdjustUnit = (this.navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeUnit;
            else
                this.physAdjustUnit = (this.navigator as SetupMet391Navigator).AppSetupParams.AppUnit;

            labelHeader.Text = this.arg.Dictionary.Text("3911");
            lblHdInfo.Text = "(" + this.arg.Dictionary.Text("editor_sId_790") + ")";
            this.panelHeader.Visible = true;

            this.sgIscoTypeList.Label = this.arg.Dictionary.Text("editor_sId_785");
            this.sgFlowUnitList.Label = this.arg.Dictionary.Text("editor_sId_160");
            this.sgMinFlowHeight.Label = this.arg.Dictionary.Text("editor_sId_786");
            this.sgFlowFormula.Label = this.arg.Dictionary.Text("editor_sId_772");

            // The flume catalogue is reread from disk each time the page is initialized.
            string path = Path.Combine(this.arg.Context.DtmPath, @"xml\IscoParshalFlumes.xml");
            this.ta = Tank.FlowChannelList.CreateFromFile(path);

            Tank.HeightUnit source;
            switch (this.physAdjustUnit)
            {
                // Unit id 45 (m) lists the metric flow units; the only other unit offered for Isco
                // flumes is 44 (ft), which lists the imperial ones.
                case 45:  source = Tank.HeightUnit.m;
                    break;
                default:  source = Tank.HeightUnit.ft;
                    break;
            }
            // The flow units offered depend on whether the height unit is metric or imperial.
            DtmLibrary.SelectionList sx = this.ta.FlowUnitList(source);

            foreach (DtmLibrary.SelctionListItem item in sx.Items)
            {
                this.sgFlowUnitList.Add(item.NumValue, item.Label);
            }

            this.sgFlowUnitList.CurrentValueId = (this.navigator as SetupMet391Navigator).LinIscoParams.FlowUnit;
            // With no stored choice, the first catalogue entry is picked and saved back; this
            // assumes the list has at least one item.
            if (this.sgFlowUnitList.CurrentValueId == -1)
            {
                this.sgFlowUnitList.CurrentValueId = this.sgFlowUnitList.CurrentValueId = sx.Items[0].NumValue;
                (this.navigator as SetupMet391Navigator).LinIscoParams.FlowUnit = this.sgFlowUnitList.CurrentValueId;
            }

            // The unit is selected in the catalogue before the flume list is built and details are
            // read, so labels and values use that unit.
            this.ta.SelectUnit((Tank.FlowUnit)this.sgFlowUnitList.CurrentValueId);

            sx = ta.FlumeSelectionList();
            foreach (DtmLibrary.SelctionListItem item in sx.Items)
            {
                this.sgIscoTypeList.Add(item.NumValue, item.Label);
            }

            // A stored flume id of -1 means no earlier choice and falls back to the first flume,
            // as for the flow unit.
            this.sgIscoTypeList.CurrentValueId = (this.navigator as SetupMet391Navigator).LinIscoParams.FlumeTypeList;
            if (this.sgIscoTypeList.CurrentValueId == -1)
            {
                this.sgIscoTypeList.CurrentValueId = sx.Items[0].NumValue;
                (this.navigator as SetupMet391Navigator).LinIscoParams.FlumeTypeList = this.sgIscoTypeList.CurrentValueId;
            }


            this.sgMinFlowHeight.CurrentUnit = ul.Unit(this.physAdjustUnit);
            this.sgMinFlowHeight.Enabled = false;

            // Runs only after a flume id is set, since setFlumeDetails indexes Flumes by it.
            setFlumeDetails();

            this.sgFlowFormula.CurrentUnit = this.sgFlowUnitList.CurrentValue;
            this.sgFlowFormula.Enabled = false;

            this.showInfo();
            return true;
        }

        /// <summary>
        /// Shows the application picture (open channel flow) of the measuring point.
        /// </summary>
        private void showInfo()
        {
            // Builds the open channel application picture from the bitmaps folder and the current
            // variables of this step's block.
            this.pictGen = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
            this.pictGen.Initialize(this.arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, int.Parse(this.step.BlockNo), this.arg.Dictionary, this.arg.Context);
            this.pictureAppl.Image = this.pictGen.GetPicture("");
        }

        private void setFlumeDetails()
        {
            // Minimum height uses default ToString formatting of the flume's value, in the unit
            // selected in ta.
            this.sgMinFlowHeight.CurrentValue = this.ta.Flumes[sgIscoTypeList.CurrentValueId].MinHeight.ToString();
            this.sgFlowFormula.CurrentValue = this.ta.Flumes[sgIscoTypeList.CurrentValueId].Formula;
        }

        private void sgIscoTypeList_ValueChanged(object sender, EventArgs e)
        {
            setFlumeDetails();
        }

        /// <summary>
        /// Changing the flow unit updates the formula's unit label, stores the new choice and
        /// reselects the unit in the catalogue so the details reflect it.
        /// </summary>
        private void sgFlowUnitList_ValueChanged(object sender, EventArgs e)
        {
            this.sgFlowFormula.CurrentUnit = this.sgFlowUnitList.CurrentValue;
            (this.navigator as SetupMet391Navigator).LinIscoParams.FlowUnit = this.sgFlowUnitList.CurrentValueId;

            this.ta.SelectUnit((Tank.FlowUnit)this.sgFlowUnitList.CurrentValueId);
            setFlumeDetails();
        }

        private void SetupLinIsco_Resize(object sender, EventArgs e)
        {
            // Every field gets the same left margin and the embedded width derived from the page
            // width.
            int width = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
            int pos = sgBaseControl.GetTabPositions(width, 24)[1] + PageUc.SpecialPage.FieldsMarginLeft;

            this.sgIscoTypeList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgFlowUnitList.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgMinFlowHeight.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgFlowFormula.Left = PageUc.SpecialPage.FieldsMarginLeft;

            this.sgIscoTypeList.Width = width;
            this.sgFlowUnitList.Width = width;
            this.sgMinFlowHeight.Width = width;
            this.sgFlowFormula.Width = width;
        }
    }
}
