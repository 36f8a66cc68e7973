using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// This page asks the user for the message type, the event type and the content of a mail block
    /// </summary>
	public class MailEventTypePM2 : AssistentPageBase
	{
		#region Designer
		private int mbNo;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgTypeSelection;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgEventType;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgContent;
		private System.Windows.Forms.PictureBox pictureHd;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxFileNr;
		private System.Windows.Forms.Label lblPicInfo;
		private MetScanPrMethods func;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePowerSavingMode;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgEnergySchemeSelection;
		private int typeSelection = 0;
		private System.ComponentModel.Container components = null;

		public MailEventTypePM2()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.sgTypeSelection = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgEventType = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgContent = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.sgTextBoxFileNr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.sgNotePowerSavingMode = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgEnergySchemeSelection = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgEnergySchemeSelection);
			this.panelEdit.Controls.Add(this.sgNotePowerSavingMode);
			this.panelEdit.Controls.Add(this.sgTextBoxFileNr);
			this.panelEdit.Controls.Add(this.sgContent);
			this.panelEdit.Controls.Add(this.sgEventType);
			this.panelEdit.Controls.Add(this.sgTypeSelection);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 260);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.labelHeader.Name = "labelHeader";
			this.lblHdInfo.Name = "lblHdInfo";
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// sgTypeSelection
			// 
			this.sgTypeSelection.CurrentValue = null;
			this.sgTypeSelection.CurrentValueId = -1;
			this.sgTypeSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgTypeSelection.HelpLink = null;
			this.sgTypeSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgTypeSelection.Label = "Nachrichtentyp";
			this.sgTypeSelection.Location = new System.Drawing.Point(0, 72);
			this.sgTypeSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgTypeSelection.MeasValueStatusSymbolInfo = "";
			this.sgTypeSelection.Name = "sgTypeSelection";
			this.sgTypeSelection.Size = new System.Drawing.Size(594, 24);
			this.sgTypeSelection.Sorted = false;
			this.sgTypeSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTypeSelection.TabIndex = 0;
			this.sgTypeSelection.ToolTip = null;
			this.sgTypeSelection.ToolTipStatus = null;
			this.sgTypeSelection.ValueChanged += new System.EventHandler(this.sgTypeSelection_ValueChanged);
			// 
			// sgEventType
			// 
			this.sgEventType.CurrentValue = null;
			this.sgEventType.CurrentValueId = -1;
			this.sgEventType.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgEventType.HelpLink = null;
			this.sgEventType.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgEventType.Label = "Ereignistyp";
			this.sgEventType.Location = new System.Drawing.Point(0, 114);
			this.sgEventType.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgEventType.MeasValueStatusSymbolInfo = "";
			this.sgEventType.Name = "sgEventType";
			this.sgEventType.Size = new System.Drawing.Size(594, 24);
			this.sgEventType.Sorted = false;
			this.sgEventType.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgEventType.TabIndex = 1;
			this.sgEventType.ToolTip = null;
			this.sgEventType.ToolTipStatus = null;
			this.sgEventType.ValueChanged += new System.EventHandler(this.sgEventType_ValueChanged);
			// 
			// sgContent
			// 
			this.sgContent.CurrentValue = null;
			this.sgContent.CurrentValueId = -1;
			this.sgContent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgContent.HelpLink = null;
			this.sgContent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgContent.Label = "Nachrichteninhalt";
			this.sgContent.Location = new System.Drawing.Point(0, 156);
			this.sgContent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgContent.MeasValueStatusSymbolInfo = "";
			this.sgContent.Name = "sgContent";
			this.sgContent.Size = new System.Drawing.Size(594, 24);
			this.sgContent.Sorted = false;
			this.sgContent.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgContent.TabIndex = 2;
			this.sgContent.ToolTip = null;
			this.sgContent.ToolTipStatus = null;
			this.sgContent.ValueChanged += new System.EventHandler(this.sgContent_ValueChanged);
			// 
			// pictureHd
			// 
			this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 1;
			this.pictureHd.TabStop = false;
			// 
			// sgTextBoxFileNr
			// 
			this.sgTextBoxFileNr.CurrentUnit = "";
			this.sgTextBoxFileNr.CurrentValue = null;
			this.sgTextBoxFileNr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Big;
			this.sgTextBoxFileNr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Number;
			this.sgTextBoxFileNr.FormatInfo = 0;
			this.sgTextBoxFileNr.HelpLink = null;
			this.sgTextBoxFileNr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgTextBoxFileNr.Label = "Dateinummer";
			this.sgTextBoxFileNr.Location = new System.Drawing.Point(0, 198);
			this.sgTextBoxFileNr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgTextBoxFileNr.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxFileNr.Name = "sgTextBoxFileNr";
			this.sgTextBoxFileNr.Readonly = false;
			this.sgTextBoxFileNr.Size = new System.Drawing.Size(594, 24);
			this.sgTextBoxFileNr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxFileNr.TabIndex = 3;
			this.sgTextBoxFileNr.ToolTip = null;
			this.sgTextBoxFileNr.ToolTipStatus = null;
			this.sgTextBoxFileNr.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxFileNr.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxFileNr.ValueChanged += new System.EventHandler(this.sgTextBoxFileNr_ValueChanged);
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 8;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sgNotePowerSavingMode
			// 
			this.sgNotePowerSavingMode.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Info;
			this.sgNotePowerSavingMode.HelpLink = null;
			this.sgNotePowerSavingMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgNotePowerSavingMode.Label = "ereignisse mit dem ereignistyp...";
			this.sgNotePowerSavingMode.Location = new System.Drawing.Point(0, 228);
			this.sgNotePowerSavingMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgNotePowerSavingMode.MeasValueStatusSymbolInfo = "";
			this.sgNotePowerSavingMode.Name = "sgNotePowerSavingMode";
			this.sgNotePowerSavingMode.Size = new System.Drawing.Size(600, 60);
			this.sgNotePowerSavingMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNotePowerSavingMode.TabIndex = 4;
			this.sgNotePowerSavingMode.ToolTip = null;
			this.sgNotePowerSavingMode.ToolTipStatus = null;
			// 
			// sgEnergySchemeSelection
			// 
			this.sgEnergySchemeSelection.CurrentValue = null;
			this.sgEnergySchemeSelection.CurrentValueId = -1;
			this.sgEnergySchemeSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
			this.sgEnergySchemeSelection.HelpLink = null;
			this.sgEnergySchemeSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Small;
			this.sgEnergySchemeSelection.Label = "Energieschema";
			this.sgEnergySchemeSelection.Location = new System.Drawing.Point(0, 30);
			this.sgEnergySchemeSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgEnergySchemeSelection.MeasValueStatusSymbolInfo = "";
			this.sgEnergySchemeSelection.Name = "sgEnergySchemeSelection";
			this.sgEnergySchemeSelection.Size = new System.Drawing.Size(594, 24);
			this.sgEnergySchemeSelection.Sorted = false;
			this.sgEnergySchemeSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgEnergySchemeSelection.TabIndex = 5;
			this.sgEnergySchemeSelection.ToolTip = null;
			this.sgEnergySchemeSelection.ToolTipStatus = null;
			this.sgEnergySchemeSelection.ValueChanged += new System.EventHandler(this.sgEnergySchemeSelection_ValueChanged);
			// 
			// MailEventTypePM2
			// 
			this.Name = "MailEventTypePM2";
			this.Size = new System.Drawing.Size(592, 492);
			this.Resize += new System.EventHandler(this.MailEventType_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion

        #region Private Methods

        //////////////////////////////////////////////////////////////////////
        #region ValidatePage

        /// <summary>
        /// Defines how to validate this page
        /// </summary>
        public override bool ValidatePage()
        {
            if (sgTypeSelection.CurrentValueId == -1)
            {
                return false;
            }
            else
            {
                // set MST Pb Block

                if (this.arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr.StartsWith("00"))
                {
                    int maxMST = this.arg.Variables.GetVariable("MaxMstCount").ValueInt;
                    ByteArray mstRes = new ByteArray(this.arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr);

                    for (int mCnt = 1; mCnt <= maxMST; mCnt++)
                    {
                        DtmMethodArgument arg2 =
                            new DtmMethodArgument(this.arg.Variables, this.arg.Context, this.arg.Dictionary, mCnt);

                        if (this.func.IsMstActive(arg2))
                        {
                            mstRes.SetBit(mCnt - 1, true);
                        }
                    }

                    this.arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).SetOfflineValue(mstRes.StringValue);
                }


                // set MST Cb Block

                if (this.arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo) != null)
                {
                    if (this.arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr.StartsWith("00"))
                    {
                        int maxMST = this.arg.Variables.GetVariable("MaxMstCount").ValueInt;
                        ByteArray mstRes = new ByteArray(this.arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr);

                        for (int mCnt = 1; mCnt <= maxMST; mCnt++)
                        {
                            DtmMethodArgument arg2 =
                                new DtmMethodArgument(this.arg.Variables, this.arg.Context, this.arg.Dictionary, mCnt);

                            if (this.func.IsMstActive(arg2))
                            {
                                mstRes.SetBit(mCnt - 1, true);
                            }
                        }

                        this.arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).SetOfflineValue(mstRes.StringValue);
                    }
                }

                return true;
            }
        }

        #endregion

        //////////////////////////////////////////////////////////////////////
        #region initPage

        /// <summary>
        /// Inits this page
        /// </summary>
        protected override bool initPage()
        {
            // minimum size
            this.minimumSize = new System.Drawing.Size(600, 500);

            this.lblPicInfo.Text = "";

            this.pictureHd.Image = Util.PictureGenerator.LoadPictureFile(
                this.arg.Context.DtmPath, @"Bitmaps\Pages\PgPMobile2_Datenversand.png");

            this.func = 
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as MetScanPrMethods;

            mbNo = int.Parse(step.BlockNo);
            BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);

            if (this.arg.Variables.GetVariable("MbFileType", "MB", mbNo) == null)
            {
                if (this.arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                    builder.CreateBlock(mbNo, new BlockDefMBTimeIntervall(),
                                     InstanceVariables.InstanceDataStatusTypes.validModified);
                else
                    builder.CreateBlock(mbNo, new BlockDefMBTimeTime(),
                                     InstanceVariables.InstanceDataStatusTypes.validModified);

                if ((this.navigator as MailAssiNavigator).StepCnt == 0)
                {
                    if (this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr != "")
                    {
                        this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr = "";
                        this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).SetOfflineChanged();
                    }
                    if (this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr != "")
                    {
                        this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "";
                        this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                    }
                }
            }

            // dictionary
            this.sgTypeSelection.Label = this.arg.Dictionary.Text("6369");
            this.sgContent.Label = this.arg.Dictionary.Text("6366");
            this.sgEventType.Label = this.arg.Dictionary.Text("6435");
            this.sgEnergySchemeSelection.Label = this.arg.Dictionary.Text("editorA_sId_291");
            this.sgTextBoxFileNr.Label = this.arg.Dictionary.Text("editorA_sId_74");
            this.sgTextBoxFileNr.CurrentValue = "100";
            this.sgTextBoxFileNr.Visible = false;
            this.sgNotePowerSavingMode.Label = this.arg.Dictionary.Text("EditorA_sId_170207_102549");
            this.sgNotePowerSavingMode.Visible = false;
            this.sgEnergySchemeSelection.Visible = false;

            if (this.arg.Variables.GetVariable("PmContinous").ValueInt == 1)
                this.sgNotePowerSavingMode.Visible = true;

            if (this.arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                this.sgEnergySchemeSelection.Visible = true;


            if (this.arg.Variables.GetVariable("PmContinous").ValueInt == 2)
                initEnergySchemeSelection();

            // inits
            initTypeSelection();
            initEventTypeSelection();
            initLstTypeContent();

            // causes changes
            contentTypeChanged();

            return true;
        }

        //////////////////////////////////////////////////////////////////////

        private void initTypeSelection()
        {
            int defValue = -1;

            this.sgTypeSelection.Clear();
            this.sgTypeSelection.Add(0, "E-Mail");
            defValue = 0;
                       
            if (this.func.IsRs232Communication(this.arg) == true)
            {
                this.sgTypeSelection.Add(1, "SMS");
                if (defValue == -1)
                    defValue = 1;
            }

            Plicsmobile2Functions func =
                    DtmMethodsBase.GetFunctionsByNamespace(
                        this.arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

            if (func.IsNotVisUsed(this.arg) == true)
            {
                this.sgTypeSelection.Add(6, this.arg.Dictionary.Text("EditorA_sId_150914_081239"));
                if ((int) this.arg.Context.DtmUser >= 1)
                    this.sgTypeSelection.Add(5, this.arg.Dictionary.Text("EditorA_sId_160616_135816"));
            }

            switch (this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
            {
                case 11:
                case 13:
                    typeSelection = 1;
                    break;

                case 60:
                case 63:
                    typeSelection = 5;
                    break;

                case 61:
                case 64:
                    typeSelection = 6;
                    break;

                default:
                    typeSelection = defValue;
                    break;
            }

            this.sgTypeSelection.CurrentValueId = typeSelection;

            if (this.sgTypeSelection.CurrentValueId == -1)
            {
                this.sgTypeSelection.CurrentValueId = 0;
                TypeSelectionChanged();
            }
        }

        //////////////////////////////////////////////////////////////////////

        private void initEnergySchemeSelection()
        {
            this.sgEnergySchemeSelection.Clear();
            this.sgEnergySchemeSelection.Add(1, this.arg.Dictionary.Text("editorB_sId_442"));
            this.sgEnergySchemeSelection.Add(2, this.arg.Dictionary.Text("editorA_sId_292"));

            InstanceVariable pwrScheme =
                this.arg.Variables.GetVariable("MbPowerScheme", "MB", mbNo);

            if (pwrScheme != null)
            {
                this.sgEnergySchemeSelection.CurrentValueId = pwrScheme.ValueInt;
                if (this.sgEnergySchemeSelection.CurrentValueId == -1)
                    this.sgEnergySchemeSelection.CurrentValueId = 1;
            }
        }

        private void initEventTypeSelection()
        {
            MetScanPrMethods func =
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as MetScanPrMethods;

            Plicsmobile2Functions func2 =
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

            this.sgEventType.Clear();
            this.sgEventType.Add(1, func.GetMbTypText(1, this.arg.Dictionary));

            // PM Continous and Power-Saving = Time-Intervall
            switch (sgTypeSelection.CurrentValueId)
            {
                case 5: // PM continous
                case 6: // PM Power-Saving

                    if (func2.EventTypeValueMeasValueTimeVisible(this.arg) == true)
                        this.sgEventType.Add(4, func.GetMbTypText(4, this.arg.Dictionary));
                    break;

                // all other = Status, Value, Value-Status
                default:

                    if (func2.EventTypeValueMeasValueVisible(this.arg) == true)
                        this.sgEventType.Add(2, func.GetMbTypText(2, this.arg.Dictionary));

                    if (func2.EventTypeValueStatusVisible(this.arg) == true)
                        this.sgEventType.Add(3, func.GetMbTypText(3, this.arg.Dictionary));
                    break;
            }

            int defValue = this.arg.Variables.GetVariable("MbType", "MB", mbNo).ValueInt;

            this.sgEventType.CurrentValueId = defValue;

            if (this.sgEventType.CurrentValueId == -1)
            {
                this.sgEventType.CurrentValueId = 1;
                eventTypeChanged();
            }
        }

        //////////////////////////////////////////////////////////////////////

        private void initLstTypeContent()
        {
            MetScanPrMethods func =
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as MetScanPrMethods;

            this.sgContent.Clear();

            // add content list

            switch (this.sgTypeSelection.CurrentValueId)
            {
                case 0:     // Text-Message
                    this.sgContent.Add(0, this.arg.Dictionary.Text("38"));

                    if ((int) this.arg.Context.DtmUser >= 1)
                    {
                        this.sgContent.Add(3, this.arg.Dictionary.Text("6454"));

                        if (func.IsCompatibleVersion("R", this.arg.Variables) == true)
                        {
                            this.sgContent.Add(4, "Debug.log");
                            this.sgContent.Add(5, "Modem.log");
                            this.sgContent.Add(6, "WEB-VV.log");
                            this.sgContent.Add(7, "SMTP.log");
                            this.sgContent.Add(8, "POP.log");

                            if (this.sgEventType.CurrentValueId == 1)
                                this.sgContent.Add(11, this.arg.Dictionary.Text("editorA_sId_264"));

                            this.sgContent.Add(10, this.arg.Dictionary.Text("6359"));
                        }
                    }
                    break;

                case 1:     // SMS
                    this.sgContent.Add(0, this.arg.Dictionary.Text("38"));

                    this.sgContent.Add(1, this.arg.Dictionary.Text("3854"));
                    break;

                case 5:     // PM continous
                    this.sgContent.Add(0, this.arg.Dictionary.Text("EditorA_sId_160616_135816"));
                    break;

                case 6:     // PM Power-Saving
                    this.sgContent.Add(0, this.arg.Dictionary.Text("EditorA_sId_150914_081239"));
                    break;
            }

            // set CurrentValueId
            int matchedId = 0;

            this.sgEventType.Enabled = true;
            this.sgContent.Enabled = true;

            switch (this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
            {
                case    0:  //Configuration
                case    1:  //Config Tank Sensor 1 (Classic Profile)
                case    2:  //Config Addon Sensor 1 (Classic Profile)
                case    3:  //Config Addon Sensor 2 (Classic Profile)
                case    4:  //Config Addon Sensor 3 (Classic Profile)
                case    5:  //Config Addon Sensor 4 (Classic Profile)
                case    6:  //Config Addon Sensor 5 (Classic Profile)
                case    7:  //Config Addon Sensor 6 (Classic Profile)
                case    8:  //Config Addon Sensor 7 (Classic Profile)
                case    11: //Config PM - 6369

                    matchedId = 0;     // Configuration

                    break;

                case    30: //Daten - 6366
                case    40: //Daten, Ereignisse gesperrt - 6366
                case    41: //Daten, Ereignisse gesperrt - 6366

                case    60: //PM continous (LVL + MST)
                case    61: //PM continous (TAK + MST)
                case    63: //PM Power-Saving (LVL + MST)
                case    64: //PM Power-Saving (TAK + MST)

                    matchedId = 0;

                    // Events
                    this.sgEventType.Enabled = true;

                    // Content
                    this.sgContent.Enabled = false;

                    break;

                case    9:  //Event - 6368
                case    13: //Event - 6368

                    matchedId = 1;     // SMS - Content
                    break;

                case    20: //Event - 6365
                case    21: //Event_Tank 1 (Classic Profile)
                case    22: //Event_Addon 1 (Classic Profile)
                case    23: //Event_Addon 2 (Classic Profile)
                case    24: //Event_Addon 3 (Classic Profile)

                    matchedId = 2;
                    break;

                case    100: // Logfile_Data.csv

                    matchedId = 3;
                    break;

                case    224: // Logfile_Debug.log

                    matchedId = 4;      // Debug.log
                    break;

                case    225: // Logfile_Modem.log

                    matchedId = 5;      // Modem.log
                    break;

                case    240: // Logfile_WEB-VV.log

                    matchedId = 6;      // WEB-VV.log
                    break;

                case    241: // Logfile_SMTP.log

                    matchedId = 7;      // SMTP.log
                    break;

                case    242: // Logfile_POP.log

                    matchedId = 8;      // POP.log
                    break;

                case    238: // Logfile_EVENT.log

                    matchedId = 9;      // Logfile_EVENT.log
                    break;

                case    111: // Configuration PM-Plain - 6365

                    matchedId = 11;
                    break;

                default:
                    // dynamic configuration of customer specific FileType numbers
                    matchedId = 10;
                    this.sgTextBoxFileNr.CurrentValue =
                        this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueStr;
                    break;
            }

            this.sgContent.CurrentValueId = matchedId;
            ByteArray helpArray = new ByteArray(this.arg.Variables.GetVariable("MbList").ValueStr);
            helpArray.SetBit(this.mbNo - 1, true);
            this.arg.Variables.GetVariable("MbList").ValueStr = helpArray.StringValue;
            this.arg.Variables.GetVariable("MbList").SetOfflineChanged();
        }

        //////////////////////////////////////////////////////////////////////

        private void TypeSelectionChanged()
        {
            bool causeChanged = false;

            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:     // E-Mail
                case 1:     // SMS

                    this.sgEventType.Enabled = true;
                    this.sgContent.Enabled = true;

                    initEventTypeSelection();

                    // try to switch back to Time-Time
                    if (this.sgEventType.CurrentValueId == 4) this.sgEventType.CurrentValueId = 1;

                    eventTypeChanged();

                    causeChanged = true;
                    break;

                case 5:     // PM continous
                case 6:     // PM Power-Saving

                    initEventTypeSelection();

                    this.sgEventType.Enabled = true;

                    // this types need Time-Intervall
                    if (this.sgEventType.CurrentValueId != 1 && this.sgEventType.CurrentValueId != 4)
                        this.sgEventType.CurrentValueId = 1;

                    eventTypeChanged();

                    if (this.typeSelection == 0 || this.typeSelection == 1)
                        causeChanged = true;

                    break;
            }

            this.typeSelection = this.sgTypeSelection.CurrentValueId;

            if (causeChanged == true)
            {
                if (this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr != "")
                {
                    this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).ValueStr = "";
                    this.arg.Variables.GetVariable("MailAddress" + mbNo.ToString()).SetOfflineChanged();
                }
                if (this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr != "")
                {
                    this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "";
                    this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                }
            }
        }

        //////////////////////////////////////////////////////////////////////

        private void eventTypeChanged()
        {
            // save current EnergyScheme
            int saveEnergyScheme = this.arg.Variables.GetVariable("MbPowerScheme", "MB", mbNo).ValueInt;

            // dynamically create type according to E-Mail or SMS
            BlockBuilder builder = new BlockBuilder(arg.Variables, arg.ParameterList);

            switch (sgTypeSelection.CurrentValueId)
            {
                case 0: // E-Mail
                case 1: // SMS
                    switch (this.sgEventType.CurrentValueId)
                    {
                        case 1:     // Time - Time
                            builder.CreateBlock(mbNo, new BlockDefMBTimeTime(),
                                                InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 2:     // Value
                            builder.CreateBlock(mbNo, new BlockDefMBValue(0),
                                                InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 3:     // Value - Status
                            builder.CreateBlock(mbNo, new BlockDefMBStatus(),
                                                InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    break;

                case 5: // PM continous
                case 6: // PM Power-Saving
                    switch (this.sgEventType.CurrentValueId)
                    {
                        case 1:     // Time - Intervall
                            builder.CreateBlock(mbNo, new BlockDefMBTimeIntervall(),
                                                InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                        case 4:     // Value - Time - Intervall
                            builder.CreateBlock(mbNo, new BlockDefMBValueTimeIntervall(),
                                                InstanceVariables.InstanceDataStatusTypes.validModified);
                            break;
                    }
                    break;
            }

            // restore saved EnergyScheme value
            if (this.arg.Variables.GetVariable("PmContinous").ValueInt == 2)
            {
                InstanceVariable pwrScheme =
                    this.arg.Variables.GetVariable("MbPowerScheme", "MB", mbNo);
                if (pwrScheme != null)
                    pwrScheme.ValueInt = saveEnergyScheme;
            }

            // special check
            Plicsmobile2Functions func =
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

            func.CheckForAccuStateMB(this.arg);

            // as result of changed type, also these types must be initialized:
            contentTypeChanged();

            // finally redraw interesting parts
            initLstTypeContent();
        }

        //////////////////////////////////////////////////////////////////////

        private void contentTypeChanged()
        {
            Plicsmobile2Functions func =
                DtmMethodsBase.GetFunctionsByNamespace(
                    this.arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

            this.sgTextBoxFileNr.Visible = false;

            switch (sgTypeSelection.CurrentValueId)
            {
                case 0:     // E-Mail

                    switch (this.sgContent.CurrentValueId)
                    {
                        case 0:     // Default configuration
                            switch (this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
                            {
                                case   0:   // Configuration
                                case   1:   // Config Tank Sensor 1 (Classic Profile)
                                case   2:   // Config Addon Sensor 1 (Classic Profile)
                                case   3:   // Config Addon Sensor 2 (Classic Profile)
                                case   4:   // Config Addon Sensor 3 (Classic Profile)
                                case   5:   // Config Addon Sensor 4 (Classic Profile)
                                case   6:   // Config Addon Sensor 5 (Classic Profile)
                                case   7:   // Config Addon Sensor 6 (Classic Profile)
                                case   8:   // Config Addon Sensor 7 (Classic Profile)

                                    // no changes needed
                                    break;

                                default:
                                    this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 0;
                                    break;

                            }
                            break;

                        case 1:     // Event
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 9;
                            this.arg.Variables.GetVariable("MbSubject", "MB", mbNo).ValueInt = mbNo;
                            this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).ValueStr = "com558";
                            this.arg.Variables.GetVariable("MailSubject" + mbNo.ToString()).SetOfflineChanged();
                            break;

                        case 2:     // Events directly
                            switch (this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt)
                            {
                                case   20:
                                case   22:
                                    break;

                                default:
                                    this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 20;
                                    break;
                            }
                            break;

                        case 3:     // Logfile_Data.csv
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 100;
                            break;

                        case 4:     // Logfile_Debug.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 224;
                            break;

                        case 5:     // Logfile_Modem.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 225;
                            break;

                        case 6:     // Logfile_WEB-VV.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 240;
                            break;

                        case 7:     // Logfile_SMTP.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 241;
                            break;

                        case 8:     // Logfile_POP.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 242;
                            break;

                        case 9:     // Logfile_EVENT.log
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 238;
                            break;

                        case 11:     // Default configure PM-Plain Data
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 111;
                            break;

                        case 10:
                            this.sgTextBoxFileNr.Visible = true;
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt =
                                DtmMethodsBase.IntParse(this.sgTextBoxFileNr.CurrentValue);
                            break;

                        default:
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 0;
                            break;
                    }

                    break;

                case 1:     // SMS

                    switch (this.sgContent.CurrentValueId)
                    {
                        case 0:     // Default configure PM Data
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 11;
                            break;

                        case 1:     // Event directly
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 13;
                            break;

                        default:
                            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 11;
                            break;
                    }
                    break;

                // PM continous
                case 5:
                    if (func.IsCompatibleVersion("D", this.arg.Variables) == true)
                        this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 63;
                    else
                        this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 60;
                    break;

                // PM Power-Saving
                case 6:
                    if (func.IsCompatibleVersion("D", this.arg.Variables) == true)
                        this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 64;
                    else
                        this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt = 61;
                    break;
            }

            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();

        }

        #endregion

        //////////////////////////////////////////////////////////////////////
        #region Event-Handlers


        private void sgTypeSelection_ValueChanged(object sender, EventArgs e)
        {
            TypeSelectionChanged();
        }

        private void sgEventType_ValueChanged(object sender, EventArgs e)
        {
            eventTypeChanged();
        }

        private void sgContent_ValueChanged(object sender, EventArgs e)
        {
            contentTypeChanged();
        }

        private void MailEventType_Resize(object sender, EventArgs e)
        {
            int width = SpecialPage.EmbeddedControlWidth(this.Width);

            // move fields
            int[] tabs = sgBaseControl.GetTabPositions((int) width, 24);
            int right = tabs[1] + SpecialPage.FieldsMarginLeft;

            this.sgEnergySchemeSelection.Left = SpecialPage.FieldsMarginLeft;        
            this.sgTypeSelection.Left = SpecialPage.FieldsMarginLeft;        
            this.sgEventType.Left = SpecialPage.FieldsMarginLeft;
            this.sgContent.Left = SpecialPage.FieldsMarginLeft;
            this.sgTextBoxFileNr.Left = SpecialPage.FieldsMarginLeft;

            // set fields width
            this.sgEnergySchemeSelection.Width = width;
            this.sgTypeSelection.Width = width;
            this.sgEventType.Width = width;
            this.sgContent.Width = width;
            this.sgTextBoxFileNr.Width = width;
        }

        #endregion
        #endregion

        private void sgTextBoxFileNr_ValueChanged(object sender, EventArgs e)
        {
            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt =
                DtmMethodsBase.IntParse(this.sgTextBoxFileNr.CurrentValue);
            this.arg.Variables.GetVariable("MbFileType", "MB", mbNo).SetOfflineChanged();
        }

        private void sgEnergySchemeSelection_ValueChanged(object sender, EventArgs e)
        {
            this.arg.Variables.GetVariable("MbPowerScheme", "MB", this.mbNo).ValueInt =
                this.sgEnergySchemeSelection.CurrentValueId;
            this.arg.Variables.GetVariable("MbPowerScheme", "MB", this.mbNo).SetOfflineChanged();

            // changing PowerScheme requires to check TypeSelection
            initTypeSelection();

            // and also EventTypeSelection
            initEventTypeSelection();
        }
    }
}
