using System;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class MetrologyAssistentSimuOutputPoint : AssistentPageBase
    {
        private System.Windows.Forms.PictureBox pictureArea;
        private GUI.Util.PictureGenerator pictGen;
        private sgLabel sgInfo;
        private sgLabel sgCheck;
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private sgTextBox sgTextMwOutput;
        private sgButton sgCmdActivate;

        string parNameMwSimu;
        string parNameSimuOutput;
        string parNameSwitchingOutputState;
        int mwSimulateValue = 0;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public MetrologyAssistentSimuOutputPoint()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgInfo = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgCheck = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.radioNo = new System.Windows.Forms.RadioButton();
            this.radioYes = new System.Windows.Forms.RadioButton();
            this.sgTextMwOutput = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgCmdActivate = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Size = new System.Drawing.Size(696, 200);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgCmdActivate);
            this.panelEdit.Controls.Add(this.sgTextMwOutput);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
            this.panelEdit.Controls.Add(this.sgCheck);
            this.panelEdit.Controls.Add(this.sgInfo);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Size = new System.Drawing.Size(696, 312);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(696, 32);
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 36);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(696, 164);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // sgInfo
            // 
            this.sgInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgInfo.BlockNo = null;
            this.sgInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgInfo.HelpLink = null;
            this.sgInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_None;
            this.sgInfo.Label = "führen sie die simulation";
            this.sgInfo.Location = new System.Drawing.Point(30, 24);
            this.sgInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgInfo.MeasValueStatusSymbolInfo = "";
            this.sgInfo.Name = "sgInfo";
            this.sgInfo.Size = new System.Drawing.Size(647, 53);
            this.sgInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgInfo.TabIndex = 44;
            this.sgInfo.ToolTip = null;
            this.sgInfo.ToolTipStatus = null;
            // 
            // sgCheck
            // 
            this.sgCheck.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgCheck.BlockNo = null;
            this.sgCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgCheck.HelpLink = null;
            this.sgCheck.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_None;
            this.sgCheck.Label = "hat die Messkette die erwartete ";
            this.sgCheck.Location = new System.Drawing.Point(30, 194);
            this.sgCheck.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCheck.MeasValueStatusSymbolInfo = "";
            this.sgCheck.Name = "sgCheck";
            this.sgCheck.Size = new System.Drawing.Size(647, 30);
            this.sgCheck.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgCheck.TabIndex = 45;
            this.sgCheck.ToolTip = null;
            this.sgCheck.ToolTipStatus = null;
            // 
            // radioNo
            // 
            this.radioNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioNo.Location = new System.Drawing.Point(57, 245);
            this.radioNo.Name = "radioNo";
            this.radioNo.Size = new System.Drawing.Size(636, 18);
            this.radioNo.TabIndex = 47;
            this.radioNo.Text = "Nein";
            this.radioNo.CheckedChanged += new System.EventHandler(this.radioNo_CheckedChanged);
            // 
            // radioYes
            // 
            this.radioYes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioYes.Location = new System.Drawing.Point(57, 221);
            this.radioYes.Name = "radioYes";
            this.radioYes.Size = new System.Drawing.Size(636, 18);
            this.radioYes.TabIndex = 46;
            this.radioYes.Text = "Ja";
            this.radioYes.CheckedChanged += new System.EventHandler(this.radioYes_CheckedChanged);
            // 
            // sgTextMwOutput
            // 
            this.sgTextMwOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextMwOutput.BackColor = System.Drawing.SystemColors.Control;
            this.sgTextMwOutput.BlockNo = null;
            this.sgTextMwOutput.CurrentUnit = "";
            this.sgTextMwOutput.CurrentValue = null;
            this.sgTextMwOutput.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.S_Middle;
            this.sgTextMwOutput.Enabled = false;
            this.sgTextMwOutput.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Edit;
            this.sgTextMwOutput.FormatInfo = 0;
            this.sgTextMwOutput.HelpLink = null;
            this.sgTextMwOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_None;
            this.sgTextMwOutput.Label = "ausgang";
            this.sgTextMwOutput.Location = new System.Drawing.Point(30, 92);
            this.sgTextMwOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextMwOutput.MeasValueStatusSymbolInfo = "";
            this.sgTextMwOutput.Name = "sgTextMwOutput";
            this.sgTextMwOutput.Readonly = true;
            this.sgTextMwOutput.Size = new System.Drawing.Size(647, 24);
            this.sgTextMwOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgTextMwOutput.TabIndex = 49;
            this.sgTextMwOutput.ToolTip = null;
            this.sgTextMwOutput.ToolTipStatus = null;
            this.sgTextMwOutput.ValueBackColor = System.Drawing.SystemColors.Control;
            this.sgTextMwOutput.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgCmdActivate
            // 
            this.sgCmdActivate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgCmdActivate.BlockNo = null;
            this.sgCmdActivate.ButtonText = "";
            this.sgCmdActivate.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.S_Middle;
            this.sgCmdActivate.HelpLink = null;
            this.sgCmdActivate.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ind_None;
            this.sgCmdActivate.Label = null;
            this.sgCmdActivate.Location = new System.Drawing.Point(30, 137);
            this.sgCmdActivate.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgCmdActivate.MeasValueStatusSymbolInfo = "";
            this.sgCmdActivate.Name = "sgCmdActivate";
            this.sgCmdActivate.Size = new System.Drawing.Size(647, 24);
            this.sgCmdActivate.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgCmdActivate.TabIndex = 50;
            this.sgCmdActivate.Tag = "ändern";
            this.sgCmdActivate.ToolTip = null;
            this.sgCmdActivate.ToolTipStatus = null;
            this.sgCmdActivate.Click += new System.EventHandler(this.sgCmdActivate_Click);
            // 
            // MetrologyAssistentSimuOutputPoint
            // 
            this.Name = "MetrologyAssistentSimuOutputPoint";
            this.Size = new System.Drawing.Size(696, 544);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        //Wird beim Auslösen des Navigators aufgerufen
        protected override bool initPage()
        {
            minimumSize = new System.Drawing.Size(700, 530);

            showInfo();
            
            if (navigator.CurrentStep.Name == "MetrologyAssistentSimuOutputPoint") // Punkt I
            {
                labelHeader.Text = arg.Dictionary.Text("UserA_sId_181108_151454");
                sgTextMwOutput.Label = arg.Dictionary.Text(		            "UserA_sId_190214_114223") +
                                                    " " + arg.Dictionary.Text("UserB_sId_160502_111933");
                parNameMwSimu = "SwitchingState1_Value";               
                parNameSwitchingOutputState = "SimulationSwitchingState1";
                parNameSimuOutput = "SimulationProoftestOutput1";
            }
            else
            {
                labelHeader.Text = arg.Dictionary.Text("UserA_sId_181108_151418");
                sgTextMwOutput.Label = arg.Dictionary.Text("UserA_sId_190214_114223") +
                                                        " " + arg.Dictionary.Text("UserB_sId_160502_112028");
                parNameMwSimu = "SwitchingState2_Value";
                parNameSwitchingOutputState = "SimulationSwitchingState2";
                parNameSimuOutput = "SimulationProoftestOutput2";
            }
            panelHeader.Visible = true;              
            sgCmdActivate.ButtonText = getSimulationValue();
            sgInfo.Label = arg.Dictionary.Text("UserA_sId_200706_085414");
            sgCheck.Label = arg.Dictionary.Text("UserA_sId_200706_085714");
            radioYes.Text = arg.Dictionary.Text("1");
            radioNo.Text = arg.Dictionary.Text("2");
            navigator.BlockStepForward = true;
            radioYes.Enabled = false;
            radioNo.Enabled = false;

            return true;
        } // end of initPage()

        //Wird beim Drücken auf den Weiter Knopf aufgerufen.
        public override bool ValidatePage()
        {
            string res = "";

            if (radioYes.Checked)
                arg.Variables.GetVariable(parNameSimuOutput).ValueInt = 1;
            else
                arg.Variables.GetVariable(parNameSimuOutput).ValueInt = 0;


            //Simulation ausschalten
            base.onAction("StartProofTestSimu", GetProofTestSimulationXml("0", parNameSwitchingOutputState, "0"), ref res);

            return true;
        } // ValidatePage()

        //Callback Nachricht vom Service
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {                    
                    if (csr.Success == 1)
                    {
                        System.Xml.XmlElement elem;
                        System.Xml.XmlElement dynValues = (csr.SpecificData as CsrDynValues).GetDynValues();                        

                        //Hole Simu MW Output Wert
                        elem = (System.Xml.XmlElement)dynValues.SelectSingleNode("DynVal[@name=\"" + parNameMwSimu + "\"]");
                        if (elem != null)
                        {
                            mwSimulateValue = int.Parse(elem.GetAttribute("valueStr"));
                            sgTextMwOutput.CurrentValue = getSimulationValue();
                            sgCmdActivate.ButtonText=getSimuButtonText();
                        }
                        else
                        {
                            sgCmdActivate.ButtonText = "---";
                        }
                    }
                }
            }
            return "1";  //processing done
        }

        public override bool StartAsynchronousAction(string info)
        {
            string res = "";
            switch (info)
            {
                case "cancel":
                case "back":                    
                    //Simulation ausschalten
                    base.onAction("StartProofTestSimu", GetProofTestSimulationXml("0", parNameSwitchingOutputState, "0"), ref res);
                    break;
            }
            return false;
        }

          private void showInfo()
        {                        
            pictGen = GUI.Util.PictureGenerator.GetPictureGenerator("PictureOverlay_Service");
            pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = (System.Drawing.Image)pictGen.GetPicture("");                        
        }

        private string getSimuButtonText()
        {
            if (mwSimulateValue == -1)
                return "---";
            else if (mwSimulateValue == 0)
                return arg.Dictionary.Text("UserA_sId_200707_072912");
            else
                return arg.Dictionary.Text("UserA_sId_200707_072927");
        }

        //SimulationValue text
        private string getSimulationValue()
        {
            if (mwSimulateValue == -1)
                return "---"; 
            else if (mwSimulateValue == 0)
                return arg.Dictionary.Text("7337");
            else
                return arg.Dictionary.Text("7338");
        }

        public static string GetProofTestSimulationXml(string enabled, string paName, string value)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml("<ProofTest/>");
            xmlDoc.DocumentElement.SetAttribute("enabled", enabled);
            xmlDoc.DocumentElement.SetAttribute("parName", paName);
            xmlDoc.DocumentElement.SetAttribute("value", value);
            return xmlDoc.OuterXml;
        }

        private void sgCmdActivate_Click(object sender, EventArgs e)
        {
            string res = "";
            int newActiveState;

            if (mwSimulateValue == 0)
                newActiveState = 1;
            else
                newActiveState = 0;

            base.onAction("StartProofTestSimu", GetProofTestSimulationXml("1", parNameSwitchingOutputState, newActiveState.ToString()), ref res);

            radioYes.Enabled = true;
            radioNo.Enabled = true;

            if ( (radioYes.Checked) || (radioNo.Checked))
            {
                navigator.BlockStepForward = false;
                onDataChanged();
            }
        }

        private void radioYes_CheckedChanged(object sender, EventArgs e)
        {
            if ((radioYes.Checked) || (radioNo.Checked))
            {
                navigator.BlockStepForward = false;
                onDataChanged();
            }
        }

        private void radioNo_CheckedChanged(object sender, EventArgs e)
        {
            if ((radioYes.Checked) || (radioNo.Checked))
            {
                navigator.BlockStepForward = false;
                onDataChanged();
            }
        }

    }
}
