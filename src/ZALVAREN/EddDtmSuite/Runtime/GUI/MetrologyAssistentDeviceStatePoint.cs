/*
 * Shows the transmitter status on an assistant page, using dynamic values the device sends back.
 * initPage draws the overlay picture, fills in the localized labels, puts the "---" placeholder in
 * the status field and hides the detail controls. Results of earlier background jobs come in
 * through CallbackMessage. For each successful dynamicValues result, it reads three named DynVal
 * nodes and joins the ASCII status with a text built from the numeric state. From the second such
 * result on, it updates the fields, the proof test variable and which detail controls are visible.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Zeigt die Statusdaten des Messumformers an.
    /// </summary>
    public class MetrologyAssistentDeviceStatePoint : AssistentPageBase
    {

        private System.Windows.Forms.PictureBox pictureArea;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
        private sgControls.sgTextBox sgTextMwState;
        private sgControls.sgTextBox sgTextErrorCode;
        private sgControls.sgNote sgLblStateInfo;
        /// <summary>
        /// Counts successful dynamicValues callbacks. The display changes only when the count is at
        /// least 1, so the first successful result after the page starts is read but never shown.
        /// </summary>
        private int simuWait = 0;
        private System.ComponentModel.Container components = null;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MetrologyAssistentDeviceStatePoint"/> class.
        /// </summary>
        public MetrologyAssistentDeviceStatePoint()
        {
            InitializeComponent();         
        }

        #endregion Construction

        #region Dispose
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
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
        #endregion Dispose



        #region INITIALIZATION
        /// <summary>
        /// Runs showInfo first because it needs arg and viewSettings, then sets the labels and
        /// hides the detail controls until a state arrives. It always reports success.
        /// </summary>
        protected override bool initPage()
        {
            minimumSize = new Size(700, 530);

            showInfo();

            labelHeader.Text = arg.Dictionary.Text("devA_sId_200703_135825");  // Erweiterte Diagnose
            sgLblStateInfo.Label = arg.Dictionary.Text("devA_sId_200708_074633"); // Bedeutung des Messumformerstatus
            sgTextMwState.Label = arg.Dictionary.Text("devA_sId_200708_080039");  // Messumformerstatus 
            sgTextErrorCode.Label = arg.Dictionary.Text("devB_sId_432");              // Detaillierte Statusinformation

            // This placeholder stays until the second successful dynamicValues callback writes a
            // real status.
            sgTextMwState.CurrentValue = "---";
       
            // "0" stands for normal state here, so the state info note and the detailed status
            // both start hidden.
            visibleControls("0");
            return true;
        }

        #endregion INITIALIZATION

        #region VALIDATION, DIALOGRESULT

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <returns>always true.</returns>
        public override bool ValidatePage()
        {
            return true;
        }

        #endregion VALIDATION, DIALOGRESULT


        #region METHODS

        /// <summary>
        /// Ignores any data that is not a CommServiceResult, is not a dynamicValues job, or has
        /// Success other than 1. In every case it returns "1".
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // hier kommt die Erfolgsmeldung bzw eine Fehlermeldung der vorher gestarteten Hintergrundjobs
            if (messageData is CommServiceResult)
            {
                CommServiceResult res = (CommServiceResult)messageData;
                if (res.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    if (res.Success == 1)
                    {
                        //
                        // Aufnehmen der Messwerte
                        //

                        string valueLevel = "---";
                        string valueState = "---";
                        string valueStateIst = "---";
                        string valueErrorStatus = "---";
                        // Each DynVal child is found by its name attribute. A missing node leaves
                        // the matching local variable at "---".
                        XmlElement dynValues = (res.SpecificData as CsrDynValues).GetDynValues();    // from events                    

                        // The ASCII status comes from the valueStrFm attribute, while the other
                        // two nodes use valueStr.
                        XmlElement dynVal = (XmlElement)dynValues.SelectSingleNode("DynVal[@name=\"DeviceStatusAscii_DeviceStatusAscii\"]");
                        if (dynVal != null)
                            valueStateIst = dynVal.GetAttribute("valueStrFm");

                        dynVal = (XmlElement)dynValues.SelectSingleNode("DynVal[@name=\"ZalvarenState\"]");
                        if (dynVal != null)
                        {
                            valueState = dynVal.GetAttribute("valueStr");

                            P3PointFunctions p3pf = new P3PointFunctions();
                            // The status text is derived from the numeric ZalvarenState, so
                            // valueLevel stays "---" whenever that node is absent.
                            valueLevel = p3pf.GetStatusText(arg,(DtmMethodsBase.IntParse(valueState)));
                        }

                        dynVal = (XmlElement)dynValues.SelectSingleNode("DynVal[@name=\"DetailedState\"]");
                        if (dynVal != null)
                            valueErrorStatus = dynVal.GetAttribute("valueStr");

                        // Example: on the first successful callback simuWait is 0, so nothing is
                        // shown and it becomes 1. The second callback finds 1 and updates the
                        // display.
                        if (simuWait >= 1)
                        {
                            // An empty ASCII status shows only the status text. Otherwise the text
                            // goes in brackets, so "A" with text "B" shows "A (B)".
                            if (valueStateIst == "")
                                sgTextMwState.CurrentValue = valueLevel;
                            else
                                sgTextMwState.CurrentValue = valueStateIst + " (" + valueLevel + ")";

                            
                            // The detailed state is written even when it is hidden, so its value
                            // is already current if a later state makes it visible.
                            sgTextErrorCode.CurrentValue = valueErrorStatus;

                            // The proof test flag is set from the raw state string, so any value
                            // other than exactly "0", including "---" when ZalvarenState is
                            // missing, writes 0.
                            if (valueState == "0") // Normalbetrieb
                                arg.Variables.GetVariable("SimulationProoftestState").ValueInt = 1;
                            else
                                arg.Variables.GetVariable("SimulationProoftestState").ValueInt = 0;

                            // Visibility follows the raw state string. "0" or a missing node
                            // ("---") hides the detail controls; any other string shows them.
                            visibleControls(valueState);
                        }
                        simuWait++;                        
                    }
                }
                
               
            }
            return "1";
        }

        /// <summary>
        /// Loads the service overlay from the Bitmaps folder under the DTM path and renders it once
        /// into pictureArea. Nothing calls it again, so the image does not follow later state
        /// changes.
        /// </summary>
        private void showInfo()
        {
            this.pictGen = PictureGenerator.GetPictureGenerator("PictureOverlay_Service");
            this.pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, this.arg.Variables, 0, arg.Dictionary, arg.Context);
            // The empty argument is passed to GetPicture as given. The picture is set only here.
            this.pictureArea.Image = this.pictGen.GetPicture("");
        }

        /// <summary>
        /// Both controls are shown or hidden together, and the status field stays visible all the
        /// time.
        /// </summary>
        private void visibleControls(string state)
        {
            if (state == "0" || state == "---")
            {
                sgLblStateInfo.Visible = false;
                sgTextErrorCode.Visible = false;
            }
            else
            {
                sgLblStateInfo.Visible = true;
                sgTextErrorCode.Visible = true;
            }
        }

        #endregion METHODS

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgTextMwState = new sgControls.sgTextBox();
            this.sgTextErrorCode = new sgControls.sgTextBox();
            this.sgLblStateInfo = new sgControls.sgNote();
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
            this.panelEdit.Controls.Add(this.sgLblStateInfo);
            this.panelEdit.Controls.Add(this.sgTextErrorCode);
            this.panelEdit.Controls.Add(this.sgTextMwState);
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
            // sgTextMwState
            // 
            this.sgTextMwState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextMwState.BackColor = System.Drawing.SystemColors.Control;
            this.sgTextMwState.BlockNo = null;
            this.sgTextMwState.CurrentUnit = "";
            this.sgTextMwState.CurrentValue = null;
            this.sgTextMwState.EditSize = sgControls.EditSize.Medium;
            this.sgTextMwState.Enabled = false;
            this.sgTextMwState.Format = sgControls.Format.AsGiven;
            this.sgTextMwState.FormatInfo = 0;
            this.sgTextMwState.HelpLink = null;
            this.sgTextMwState.Indent = sgControls.Indent.None;
            this.sgTextMwState.Label = "gerätestatus";
            this.sgTextMwState.Location = new System.Drawing.Point(30, 56);
            this.sgTextMwState.MeasValueStatus = sgControls.MeasValueStatusSymbol.none;
            this.sgTextMwState.MeasValueStatusSymbolInfo = "";
            this.sgTextMwState.Name = "sgTextMwState";
            this.sgTextMwState.Readonly = true;
            this.sgTextMwState.Size = new System.Drawing.Size(647, 24);
            this.sgTextMwState.State = sgControls.State.Normal;
            this.sgTextMwState.TabIndex = 50;
            this.sgTextMwState.ToolTip = null;
            this.sgTextMwState.ToolTipStatus = null;
            this.sgTextMwState.ValueBackColor = System.Drawing.SystemColors.Control;
            this.sgTextMwState.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextErrorCode
            // 
            this.sgTextErrorCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTextErrorCode.BackColor = System.Drawing.SystemColors.Control;
            this.sgTextErrorCode.BlockNo = null;
            this.sgTextErrorCode.CurrentUnit = "";
            this.sgTextErrorCode.CurrentValue = null;
            this.sgTextErrorCode.EditSize = sgControls.EditSize.Medium;
            this.sgTextErrorCode.Enabled = false;
            this.sgTextErrorCode.Format = sgControls.Format.AsGiven;
            this.sgTextErrorCode.FormatInfo = 0;
            this.sgTextErrorCode.HelpLink = null;
            this.sgTextErrorCode.Indent = sgControls.Indent.None;
            this.sgTextErrorCode.Label = "label1";
            this.sgTextErrorCode.Location = new System.Drawing.Point(30, 86);
            this.sgTextErrorCode.MeasValueStatus = sgControls.MeasValueStatusSymbol.none;
            this.sgTextErrorCode.MeasValueStatusSymbolInfo = "";
            this.sgTextErrorCode.Name = "sgTextErrorCode";
            this.sgTextErrorCode.Readonly = true;
            this.sgTextErrorCode.Size = new System.Drawing.Size(647, 24);
            this.sgTextErrorCode.State = sgControls.State.Normal;
            this.sgTextErrorCode.TabIndex = 51;
            this.sgTextErrorCode.ToolTip = null;
            this.sgTextErrorCode.ToolTipStatus = null;
            this.sgTextErrorCode.ValueBackColor = System.Drawing.SystemColors.Control;
            this.sgTextErrorCode.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLblStateInfo
            // 
            this.sgLblStateInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.sgLblStateInfo.BlockNo = null;
            this.sgLblStateInfo.ErrorTypes = sgControls.ErrorType.None;
            this.sgLblStateInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLblStateInfo.HelpLink = null;
            this.sgLblStateInfo.Indent = sgControls.Indent.None;
            this.sgLblStateInfo.Label = null;
            this.sgLblStateInfo.Location = new System.Drawing.Point(30, 161);
            this.sgLblStateInfo.MeasValueStatus = sgControls.MeasValueStatusSymbol.none;
            this.sgLblStateInfo.MeasValueStatusSymbolInfo = "";
            this.sgLblStateInfo.Name = "sgLblStateInfo";
            this.sgLblStateInfo.Size = new System.Drawing.Size(623, 86);
            this.sgLblStateInfo.State = sgControls.State.Normal;
            this.sgLblStateInfo.TabIndex = 52;
            this.sgLblStateInfo.ToolTip = null;
            this.sgLblStateInfo.ToolTipStatus = null;
            // 
            // MetrologyAssistentDeviceStatePoint
            // 
            this.Name = "MetrologyAssistentDeviceStatePoint";
            this.Size = new System.Drawing.Size(696, 544);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
