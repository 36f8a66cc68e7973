/*
 * Final page of the current-output calibration assistant. initPage shows localized texts and a
 * read-only current field in µA, which starts at "---". CallbackMessage fills that field from
 * "$"-prefixed progress messages. Moving forward or cancelling sends an "end" calibration command
 * through onAction("SetCommJobData"). Going back sends "initStep2" so the device returns to the
 * previous point. Progress replies "initStep2Resp" or "cancel", or a CommServiceResult for the
 * calibration job, complete the pending asynchronous action.
 */
using System;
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
	/// Zusammenfassung für CurrentCalibrationFinal.
	/// </summary>
	public class CurrentCalibrationFinal : AssistentPageBase
	{
        private System.Windows.Forms.Label label1;
        private sgTextBox sgCurrent;
		
        internal static int marginLeft = 30;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CurrentCalibrationFinal()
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
            this.label1.Text = "Der Abgleich des Stromausgangs wurde erfolgreich durchgeführt.";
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
            this.sgCurrent.Label = null;
            this.sgCurrent.Location = new System.Drawing.Point(8, 32);
            this.sgCurrent.Name = "sgCurrent";
            this.sgCurrent.Readonly = true;
            this.sgCurrent.Size = new System.Drawing.Size(584, 24);
            this.sgCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.normal;
            this.sgCurrent.TabIndex = 0;
            this.sgCurrent.ToolTip = null;
            this.sgCurrent.ToolTipStatus = null;
            this.sgCurrent.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // CurrentCalibrationFinal
            // 
            this.Name = "CurrentCalibrationFinal";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The page only shows data, so there is no input to check and it always validates.
        /// </summary>
        public override bool ValidatePage()
        {

            return true;

        }


        protected override bool initPage()
        {
            labelHeader.Text = arg.Dictionary.Text("2086");
            panelHeader.Visible = true;

            label1.Text = arg.Dictionary.Text("Miller_sId_9");

            sgCurrent.Label = arg.Dictionary.Text("Miller_sId_10");
            sgCurrent.CurrentUnit = "µA";
            // The placeholder stays until the first "$" progress message arrives with a measured
            // value.
            sgCurrent.CurrentValue = "---";

            return true;
        }

        public override bool StartAsynchronousAction()
        {
            string result = "";
            // Builds the command text <calibration action="end"/>, which is passed as job data for
            // the running calibration job.
            string info = string.Format("<calibration action=\"{0}\"/>", "end");

            onAction("SetCommJobData", info, ref result);

            return true;
        }

        public override bool StartAsynchronousAction(string info)
        {
            string result = "";
            // "back" asks the device for calibration step 2 again and returns true. "cancel" ends
            // the calibration and returns false. Any other value behaves like the parameterless
            // overload.
            if (info == "back")
            {
                string calibInfo = string.Format("<calibration action=\"{0}\"/>", "initStep2");

                onAction("SetCommJobData", calibInfo, ref result);

                return true;
            }
            else if (info == "cancel")
            {
                string calibInfo = string.Format("<calibration action=\"{0}\"/>", "end");

                onAction("SetCommJobData", calibInfo, ref result);

                return false;
            }
            else
                return StartAsynchronousAction();

        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // Progress messages carry intermediate calibration replies. A CommServiceResult marks
            // the end of the whole communication job.
            if (messageData is ProgressInfo)
            {
                ProgressInfo info = messageData as ProgressInfo;
                if (info.JobType == CommJob.JobTypes.currentOutputCalibration)
                {
                    // Both the reply to the "back" request and a cancel acknowledgement complete
                    // the pending action successfully.
                    if (info.AdditionalInformation == "initStep2Resp")
                    {
                        onAsyncActionFinished(true);
                    }
                    else if (info.AdditionalInformation == "cancel")
                    {
                        onAsyncActionFinished(true);
                    }
                    else if (info.AdditionalInformation.StartsWith("$"))
                    {
                        // A message such as "$4.02" shows "4.02". Replace removes every "$", not
                        // only the leading one.
                        sgCurrent.CurrentValue = info.AdditionalInformation.Replace("$", "");
                    }

                }
            }
            else if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;

                // The result carries the job type as a string, so it is compared with the enum
                // name.
                if (result.JobType == CommJob.JobTypes.currentOutputCalibration.ToString())
                {
                    onAsyncActionFinished(true);

                    // The action is finished first. Only then does a Success of 0 raise the error
                    // box.
                    if (result.Success == 0)
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("asmith_sId_248"));
                }
            }

            // "1" is returned whatever message came in.
            return "1";
        }
    }
}
