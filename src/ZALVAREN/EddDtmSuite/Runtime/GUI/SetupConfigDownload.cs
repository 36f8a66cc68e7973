/*
 * Shows a wizard page with a header, two localized texts and a device picture, then sends the
 * device variables for download and waits for the result. initPage fills the texts from the
 * dictionary and picks one of two images by device type id. StartAsynchronousAction serializes
 * arg.Variables into a DownloadRequestInfo and hands it to onAction. The action counts as started
 * only if onAction returns "1". CallbackMessage later ends that action through
 * onAsyncActionFinished, but only for results whose job type is assistantDownload. ValidatePage
 * accepts unconditionally.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PictureFunctions = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für SetupConfigDownload.
	/// </summary>
	public class SetupConfigDownload : AssistentPageBase
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureHd;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SetupConfigDownload()
		{
			// Erforderlich für die Windows Form-Designerunterstützung
			InitializeComponent();
		}


		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on explicit disposal, but the base class is
			// disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureHd = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureHd);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.label2);
			this.panelEdit.Controls.Add(this.label1);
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
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(552, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(552, 24);
			this.label2.TabIndex = 1;
			this.label2.Text = "label2";
			// 
			// pictureHd
			// 
			this.pictureHd.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pictureHd.Location = new System.Drawing.Point(12, 12);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(568, 176);
			this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 1;
			this.pictureHd.TabStop = false;
			// 
			// SetupConfigDownload
			// 
			this.Name = "SetupConfigDownload";
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		
		/// <summary>
		/// The page has no inputs, so there is nothing to reject.
		/// </summary>
		public override bool ValidatePage()
		{
			return (true);
		}

		protected override bool initPage()
		{
			// Minimalgröße
			minimumSize = new Size(592, 384);

			panelHeader.Visible = true;
			labelHeader.Text = arg.Dictionary.Text("Peter_sId_531");

			#region Bild laden
			// Only these two type ids get the first image; every other id, including an empty one,
			// gets the second.
			if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
				pictureHd.Image = PictureFunctions.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET391_Eingang.png");
			else
				pictureHd.Image = PictureFunctions.LoadPictureFile(arg.Context.DtmPath, @"Bitmaps\Pages\PgMET6xx_Eingang.png");
			#endregion


			label1.Text = arg.Dictionary.Text("Peter_sId_532");
			label2.Text = arg.Dictionary.Text("Peter_sId_533");

			return true;
		}

		public override bool StartAsynchronousAction()
		{
			// The empty start means the method reports false if onAction does not set retStr.
			string retStr = "";

			ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DownloadRequestInfo info = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.DownloadRequestInfo();
			// The whole variable set becomes the request's InstanceDataXml, and the request is
			// serialized again as the "Download" argument.
			info.InstanceDataXml = arg.Variables.Serialize();

			onAction("Download", info.Serialize(), ref retStr);

			return (retStr == "1");
		}

		/// <summary>
		/// Process with results when FDT Callback messages are received 
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Data of any other type, or a result for another job type, is answered with "1"
			// without finishing the asynchronous action.
			if (messageData is  ZALVAREN.EddDtmSuite.Runtime.CommServiceResult)
			{
				ZALVAREN.EddDtmSuite.Runtime.CommServiceResult dataS = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
				// The job type arrives as a string, so it is compared with the enum member's name.
				if (dataS.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.assistantDownload.ToString())
				{
					// Success finishes the asynchronous action as successful; on failure a message box is
					// shown and the action is marked finished as failed.
					if (dataS.Success == 1)
					{
						onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("peter_sId_248")); // sId_248 => Write parameter to the device failed.
						onAsyncActionFinished(false);
					}
					return ("1");				
				}
			}

			return ("1");
		}
	}
}
