/*
 * A configuration page offering a dropdown for the electronics variant, plus a note shown when
 * that dropdown is locked. AddInitialisation rebuilds both from device data and runs again on
 * language, online-state and parameter changes. Picking an entry writes the variant id into device
 * data, and apply passes the chosen value to a host action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
    public class ConfigurationPagePoint : SpecialPage
    {
        private System.ComponentModel.IContainer components;
        private sgDropdownList sgType;
        private sgNote sgNoteInfo;

        public ConfigurationPagePoint()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code


        private void InitializeComponent()
        {
            this.sgType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.SuspendLayout();
            // 
            // sgType
            // 
            this.sgType.BlockNo = null;
            this.sgType.CurrentValue = null;
            this.sgType.CurrentValueId = -1;
            this.sgType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Common;
            this.sgType.HelpLink = null;
            this.sgType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgType.Label = "Gerätetyp";
            this.sgType.Location = new System.Drawing.Point(24, 48);
            this.sgType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Default;
            this.sgType.MeasValueStatusSymbolInfo = "";
            this.sgType.Name = "sgType";
            this.sgType.Size = new System.Drawing.Size(574, 24);
            this.sgType.Sorted = false;
            this.sgType.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgType.TabIndex = 0;
            this.sgType.ToolTip = null;
            this.sgType.ToolTipStatus = null;
            this.sgType.ValueChanged += new System.EventHandler(this.sgType_ValueChanged);
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.BlockNo = null;
            this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteInfo.Label = "label";
            this.sgNoteInfo.Location = new System.Drawing.Point(24, 99);
            this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Default;
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(574, 66);
            this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
            this.sgNoteInfo.TabIndex = 12;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // ConfigurationPagePoint
            // 
            this.Controls.Add(this.sgNoteInfo);
            this.Controls.Add(this.sgType);
            this.Name = "ConfigurationPagePoint";
            this.Size = new System.Drawing.Size(678, 330);
            this.ResumeLayout(false);

        }
        #endregion


        protected override bool AddInitialisation()
        {
            // The dropdown is editable only while the DeviceName status is not allDataLoaded; once
            // all data has loaded, it is disabled and the note appears instead.
            bool enabled = devData.GetVariable("DeviceName").Status != ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

            sgType.Label = dictionary.Text("31360");
            // Clearing first keeps repeated initialisation from adding the two entries again;
            // their ids are matched against the stored variant value.
            sgType.Clear();
            sgType.Add(50, "VEGAPOINT 21/23/31");
            sgType.Add(64, "VEGAPOINT 24");
            sgType.CurrentValueId = devData.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt;
            sgType.Enabled = enabled;

            sgNoteInfo.Label = dictionary.Text("userA_sId_175"); //Änderung nur Offline möglich.
            sgNoteInfo.Visible = !enabled;

            return true;
        }

        /// <summary>
        /// Passes CurrentValue, not the id, to the host and always reports success.
        /// </summary>
        protected override bool onApply()
        {
            host.DoActions("ChangePoint24", sgType.CurrentValue);
            return true;
        }

        /// <summary>
        /// Stores every selection change immediately as the online value of the variant variable.
        /// </summary>
        private void sgType_ValueChanged(object sender, EventArgs e)
        {
            devData.GetVariable("ElectronicsInformation_ElectronicsVariant").SetOnlineValue(sgType.CurrentValueId);
        }

        public override void OnLanguageChanged(ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
        {
            base.OnLanguageChanged(dictionary);
            AddInitialisation();
        }

        public override void OnOnlineStateChanged()
        {
            AddInitialisation();
        }

        public override void OnParameterChanged()
        {
            AddInitialisation();
        }
    }
}
