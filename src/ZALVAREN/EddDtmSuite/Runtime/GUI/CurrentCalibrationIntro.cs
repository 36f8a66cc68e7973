/*
 * Opening page of the current-output calibration assistant. It shows a picture and an instruction
 * text. StartAsynchronousAction launches the currentOutputCalibration communication job and shows
 * a communication indicator while it runs. CallbackMessage ends the pending action once the device
 * answers the first calibration step. The job result hides the indicator, and a Success of 0 adds
 * an error box.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für CurrentCalibrationIntro.
	/// </summary>
	public class CurrentCalibrationIntro : AssistentPageBase
	{
        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.PictureBox pictureBox2;
        internal static int marginLeft = 30;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CurrentCalibrationIntro()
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CurrentCalibrationIntro));
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBox2);
            this.panelPicture.Controls.Add(this.label1);
            this.panelPicture.Name = "panelPicture";
            // 
            // panelEdit
            // 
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
            this.label1.Location = new System.Drawing.Point(80, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(496, 168);
            this.label1.TabIndex = 2;
            this.label1.Text = "Um den Abgleich des Stromausgangs durchzuführen, ist es erforderlich, dass sich " +
                "ein Strommessgerät in der Stromschleife befindet. ";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(24, 24);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            // 
            // CurrentCalibrationIntro
            // 
            this.Name = "CurrentCalibrationIntro";
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


        /// <summary>
        /// This page only explains a precondition, so validation always passes.
        /// </summary>
        public override bool ValidatePage()
        {

            return true;

        }

        protected override bool initPage()
        {
            labelHeader.Text = arg.Dictionary.Text("Miller_sId_4");
            panelHeader.Visible = true;


            label1.Text = arg.Dictionary.Text("Miller_sId_5");

            return true;
        }

        public override bool StartAsynchronousAction()
        {
            string result = "";

            // The job runs without blocking the GUI and without FDT progress events. SpecificData
            // stays empty because the intro only starts the job.
            JobRequestData jobData = new JobRequestData();
            jobData.JobType = CommJob.JobTypes.currentOutputCalibration;
            jobData.BlockingGui = false;
            jobData.SendFdtOnProgress = false;
            jobData.SpecificData = "";

            onStartCommJob(jobData, ref result);
            // Any start result other than "1" means the job was not started. The page shows an
            // error box and returns false, and no indicator is shown.
            if (result != "1")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
                return false; 
            }
            else
            {
                showCommunication(arg.Dictionary.Text("jdoe_sId_69"));

                return true;
            }

        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is ProgressInfo)
            {
                ProgressInfo info = messageData as ProgressInfo;
                if (info.JobType == CommJob.JobTypes.currentOutputCalibration)
                {
                    // "initStep1Resp" is the device reply that the first calibration step is
                    // ready. The action completes successfully and the indicator is removed.
                    if (info.AdditionalInformation == "initStep1Resp")
                    {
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
                    // When the whole job result arrives while this page is still open, the action
                    // completes with false. This happens whatever the Success value is.
                    hideCommunication();
                    onAsyncActionFinished(false);

                    if (result.Success == 0)
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("asmith_sId_248"));
                }
            }

            return "1";
        }
    }
}
