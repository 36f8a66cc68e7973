/*
 * A wizard page that offers to set a new SIM card PIN. A checkbox shows or hides the PIN text box.
 * Page validation rejects an empty PIN only while the checkbox is ticked. StartAsynchronousAction
 * packs the PIN into a writePin SIM card job and starts it. CallbackMessage then takes the job's
 * result, hides the progress display and reports success or failure through onAsyncActionFinished.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class PmSimCardStep2 : AssistentPageBase
	{
		sgTextBox sgTextBox1  ;
		sgLabel sgLabel2  ;
		sgCheckbox sgCheckbox1 ;
		PictureBox pictureArea;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PmSimCardStep2()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.sgTextBox1 = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgLabel2 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgCheckbox1 = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgCheckbox1);
            this.panelEdit.Controls.Add(this.sgLabel2);
            this.panelEdit.Controls.Add(this.sgTextBox1);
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
            // sgTextBox1
            // 
            this.sgTextBox1.CurrentUnit = "";
            this.sgTextBox1.CurrentValue = null;
            this.sgTextBox1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBox1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PositiveInt2;
            this.sgTextBox1.FormatInfo = 0;
            this.sgTextBox1.HelpLink = null;
            this.sgTextBox1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Left;
            this.sgTextBox1.Label = "Neue PIN";
            this.sgTextBox1.Location = new System.Drawing.Point(24, 80);
            this.sgTextBox1.Name = "sgTextBox1";
            this.sgTextBox1.Readonly = false;
            this.sgTextBox1.Size = new System.Drawing.Size(304, 24);
            this.sgTextBox1.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBox1.TabIndex = 0;
            this.sgTextBox1.ToolTip = null;
            this.sgTextBox1.ToolTipStatus = null;
            this.sgTextBox1.Visible = false;
            // 
            // sgLabel2
            // 
            this.sgLabel2.HelpLink = null;
            this.sgLabel2.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabel2.Label = "Die eingegbene PIN ist korrekt.";
            this.sgLabel2.Location = new System.Drawing.Point(24, 16);
            this.sgLabel2.Name = "sgLabel2";
            this.sgLabel2.Size = new System.Drawing.Size(336, 24);
            this.sgLabel2.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgLabel2.TabIndex = 3;
            this.sgLabel2.ToolTip = null;
            this.sgLabel2.ToolTipStatus = null;
            // 
            // sgCheckbox1
            // 
            this.sgCheckbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgCheckbox1.CurrentValue = false;
            this.sgCheckbox1.HelpLink = null;
            this.sgCheckbox1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgCheckbox1.Label = "Neue PIN für die SIM-Karte festlegen?";
            this.sgCheckbox1.Location = new System.Drawing.Point(24, 48);
            this.sgCheckbox1.Name = "sgCheckbox1";
            this.sgCheckbox1.Size = new System.Drawing.Size(568, 24);
            this.sgCheckbox1.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgCheckbox1.TabIndex = 4;
            this.sgCheckbox1.ToolTip = null;
            this.sgCheckbox1.ToolTipStatus = null;
            this.sgCheckbox1.ValueChanged += new System.EventHandler(this.sgCheckbox1_ValueChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // PmSimCardStep2
            // 
            this.Name = "PmSimCardStep2";
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		public override bool ValidatePage()
		{
			// An unticked checkbox means no new PIN is wanted, so the page always validates in
			// that case.
			if ( sgCheckbox1.CurrentValue )
			{
				if ( sgTextBox1.CurrentValue == "" )
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev1_sId_270"));
					return false;
				}
			}
			return true;
		}

		protected override bool initPage()
		{
			this.minimumSize = new System.Drawing.Size(600,360);
			initStepSimCardStep2();

			return true;
		}


		private void initStepSimCardStep2()
		{
			sgLabel2.Label = arg.Dictionary.Text("dev1_sId_370");
			sgCheckbox1.Label = arg.Dictionary.Text("dev1_sId_371");
			sgTextBox1.Label = arg.Dictionary.Text("dev1_sId_372");
			pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgPMOBILE_DialOut.png");
		}
		
		#region asynchron communication functions

		public override bool StartAsynchronousAction()
		{
			// With the checkbox unticked no job is started and false is returned.
			if ( sgCheckbox1.CurrentValue )
			{
				if ( sgTextBox1.CurrentValue == "" )
				{
					return false;
				}
				string result = "";


				JobRequestData jobData = new JobRequestData();
				jobData.JobType = CommJob.JobTypes.simCard;
				jobData.BlockingGui = false;
				jobData.SendFdtOnProgress = false;

				CsrSimCard specific = new CsrSimCard(CsrSimCard.Modes.writePin);
				// The text box uses a positive-integer format, and its text is converted to a
				// number before serialisation.
				specific.Pin = DtmMethodsBase.IntParse(sgTextBox1.CurrentValue);

				jobData.SpecificData = specific.Serialize();

				onStartCommJob(jobData, ref result);
				// Only a result of "1" counts as a started job; any other value shows a message
				// and returns false.
				if (result != "1") 
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
					return false;
				}
				// The progress display stays up until CallbackMessage receives the simCard result
				// and hides it.
				showCommunication(arg.Dictionary.Text("dev1_sId_69"));
				return true;
			}
			return false;
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is ProgressInfo)
			{

			}
			else if (messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;

				// Results of other job types and progress messages fall through and return "1"
				// without action.
				if (result.JobType == CommJob.JobTypes.simCard.ToString())
				{
					hideCommunication();
					// On failure the method returns "" right after the message and does not call
					// onAsyncActionFinished.
					if (result.Success == 0) 
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
						return "";
					}

					CsrSimCard csr = result.SpecificData as CsrSimCard;
					if (csr.Mode == CsrSimCard.Modes.writePin) 
					{
						if (csr.WriteSuccess) 
						{
							onAsyncActionFinished(true);
						} 
						else 
						{
							arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
							onAsyncActionFinished(false);
						}
					}

				}
			}

			return "1";
		}


		#endregion

		private void sgCheckbox1_ValueChanged(object sender, System.EventArgs e)
		{
			// The text box starts hidden (Visible false) and is shown only while the checkbox is
			// ticked.
			sgTextBox1.Visible = this.sgCheckbox1.CurrentValue;
		}
	}
}
