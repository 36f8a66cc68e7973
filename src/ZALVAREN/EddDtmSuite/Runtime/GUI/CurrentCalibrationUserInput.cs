/*
 * Shows the page for one of the two calibration points, where the user types the meter reading.
 * initPage, StartAsynchronousAction and the back path all read the navigator's current step name
 * to choose texts and commands. Forward and back send an XML calibration command through onAction
 * with "SetCommJobData" and show a communication notice. CallbackMessage then clears the notice
 * and ends the waiting state when the device answers or the calibration job ends.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für CurrentCalibrationUserInput.
	/// </summary>
	public class CurrentCalibrationUserInput : AssistentPageBase
	{
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Editable field for the user's reading; its CurrentValue is put as it stands into the
        /// current attribute of the step command.
        /// </summary>
        private sgTextBox sgCurrent;

        internal static int marginLeft = 30;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CurrentCalibrationUserInput()
		{
			InitializeComponent();
		}

		/// <summary> 
		/// Nicht mehr verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.sgCurrent = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.label1);
            this.panelPicture.Name = "panelPicture";
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgCurrent);
            this.panelEdit.Name = "panelEdit";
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
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(32, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(544, 168);
            this.label1.TabIndex = 2;
            this.label1.Text = "Tragen Sie die Anzeige des Strommessgeräts in das Eingabefeld ein.";
            // 
            // sgCurrent
            // 
            this.sgCurrent.CurrentUnit = "";
            this.sgCurrent.CurrentValue = null;
            this.sgCurrent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
            this.sgCurrent.Format = ZALVAREN.EddDtmSuite.sgControls.Format.normal;
            this.sgCurrent.FormatInfo = 0;
            this.sgCurrent.HelpLink = null;
            this.sgCurrent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.medium;
            this.sgCurrent.Label = "Strom";
            this.sgCurrent.Location = new System.Drawing.Point(0, 24);
            this.sgCurrent.Name = "sgCurrent";
            this.sgCurrent.Readonly = false;
            this.sgCurrent.Size = new System.Drawing.Size(592, 24);
            this.sgCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgCurrent.TabIndex = 0;
            this.sgCurrent.ToolTip = null;
            this.sgCurrent.ToolTipStatus = null;
            this.sgCurrent.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // CurrentCalibrationUserInput
            // 
            this.Name = "CurrentCalibrationUserInput";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion



        /// <summary>
        /// Every entry passes, including an empty one, so the wizard can always move forward from
        /// this page.
        /// </summary>
        public override bool ValidatePage()
        {

            return true;

        }

        protected override bool initPage()
         {
             // Which point this page handles depends only on the current step name; anything other
             // than "stepPt1" counts as the second point.
             if (navigator.CurrentStep.Name == "stepPt1")
             {
                 labelHeader.Text = arg.Dictionary.Text("Miller_sId_7");
                 label1.Text = arg.Dictionary.Text("Miller_sId_6");

             }
             else
             {
                 labelHeader.Text = arg.Dictionary.Text("Miller_sId_8");
                 label1.Text = arg.Dictionary.Text("jdoe_sId_252");

             }

            panelHeader.Visible = true;

            // The dictionary label and the fixed unit replace the designer's label at run time.
            sgCurrent.Label = arg.Dictionary.Text("3545");
            sgCurrent.CurrentUnit = "µA";

            return true;
        }

        public override bool StartAsynchronousAction()
        {

            string result = "";

            string calibInfo="";

            // The command names the point by the step, for example "20.5" typed on stepPt1 gives
            // <calibration action="setStep1" current="20.5"/>.
            if (navigator.CurrentStep.Name == "stepPt1")
                calibInfo = string.Format("<calibration action=\"{0}\" current=\"{1}\"/>", "setStep1", sgCurrent.CurrentValue);
            else
                calibInfo = string.Format("<calibration action=\"{0}\" current=\"{1}\"/>", "setStep2", sgCurrent.CurrentValue);

            // The result string from onAction is not checked, so the page relies on a later
            // callback to learn whether the device took the value.
            onAction("SetCommJobData", calibInfo, ref result);
            // The communication notice stays up until a callback from the device hides it.
            showCommunication(arg.Dictionary.Text("jdoe_sId_69"));
            return true;
        }

        public override bool StartAsynchronousAction(string info)
        {
            string result = "";
            if (info == "back")
            {
                string calibInfo = "";
                // Going back from the first point cancels the calibration; going back from the
                // second point starts the first point again.
                if (navigator.CurrentStep.Name == "stepPt1")
                    calibInfo = string.Format("<calibration action=\"{0}\"/>", "cancel");
                else
                    calibInfo = string.Format("<calibration action=\"{0}\"/>", "initStep1");

                onAction("SetCommJobData", calibInfo, ref result);
                // The notice is shown on the back path too, because the device's answer
                // ("initStep1Resp" or "cancel") arrives later through CallbackMessage.
                showCommunication(arg.Dictionary.Text("jdoe_sId_69"));

                return true;
            }
            else if (info == "cancel")
            {
                string calibInfo = string.Format("<calibration action=\"{0}\"/>", "cancel");

                onAction("SetCommJobData", calibInfo, ref result);

                // Cancel sends its command but returns false, so no reply is awaited.
                return false;
            }
            else
                return StartAsynchronousAction();

        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is ProgressInfo)
            {
                ProgressInfo info = messageData as ProgressInfo;
                if (info.JobType == CommJob.JobTypes.currentOutputCalibration)
                {
                    // Any of these device answers ends the waiting state and lets the wizard go
                    // on.
                    if (info.AdditionalInformation == "initStep1Resp"
                        || info.AdditionalInformation == "initStep2Resp"
                        || info.AdditionalInformation == "initStep3Resp"
                        || info.AdditionalInformation == "cancel")
                        
                    {
                        // The page is released first and the notice hidden afterwards; the same
                        // pair of calls runs for each of the four answers listed above.
                        onAsyncActionFinished(true);
                        hideCommunication();              
                    }
                }

            }
            else if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;

                if (result.JobType == CommJob.JobTypes.currentOutputCalibration.ToString())
                {
                    // Unlike a device answer, the job's end passes false, so the wizard stays on
                    // this page, and a Success of 0 also shows a warning.
                    hideCommunication();
                    // The job ending during a step counts as a failure for the page.
                    onAsyncActionFinished(false);

                    if (result.Success == 0)
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("asmith_sId_248"));
                }
            }

            // "1" is returned for every message, whether or not this page acted on it.
            return "1";
        }
    }
}
