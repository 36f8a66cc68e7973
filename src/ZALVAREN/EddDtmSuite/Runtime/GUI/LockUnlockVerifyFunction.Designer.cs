using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class LockUnlockVerifyFunctionP3 : AssistentPageBase
	{
		private RadioButton radioNo;
		private RadioButton radioYes;
		private Label lblDeviceString;
		private PictureBox pictureArea;
		private Label labelRadio;
		private RadioButton radioLater;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LockUnlockVerifyFunctionP3()
		{
			// The InitializeComponent() call is required for Windows Forms designer support.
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
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		#region Designer Generated Code
		private void InitializeComponent()
		{
			this.lblDeviceString = new System.Windows.Forms.Label();
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.labelRadio = new System.Windows.Forms.Label();
			this.radioLater = new System.Windows.Forms.RadioButton();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.radioLater);
			this.panelEdit.Controls.Add(this.labelRadio);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
			this.panelEdit.Controls.Add(this.lblDeviceString);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 230);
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
			// vvoProgressBar1
			// 
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			// 
			// lblDeviceString
			// 
			this.lblDeviceString.Location = new System.Drawing.Point(18, 30);
			this.lblDeviceString.Name = "lblDeviceString";
			this.lblDeviceString.Size = new System.Drawing.Size(528, 60);
			this.lblDeviceString.TabIndex = 6;
			this.lblDeviceString.Text = "Funktionsprüfung";
			this.lblDeviceString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioNo
			// 
			this.radioNo.Checked = true;
			this.radioNo.Location = new System.Drawing.Point(24, 162);
			this.radioNo.Name = "radioNo";
			this.radioNo.Size = new System.Drawing.Size(522, 18);
			this.radioNo.TabIndex = 12;
			this.radioNo.Text = "Nein";
			// 
			// radioYes
			// 
			this.radioYes.Location = new System.Drawing.Point(24, 138);
			this.radioYes.Name = "radioYes";
			this.radioYes.Size = new System.Drawing.Size(522, 18);
			this.radioYes.TabIndex = 11;
			this.radioYes.Text = "Ja";
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pictureArea.Location = new System.Drawing.Point(11, 13);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 3;
			this.pictureArea.TabStop = false;
			// 
			// labelRadio
			// 
			this.labelRadio.AutoSize = true;
			this.labelRadio.Location = new System.Drawing.Point(18, 114);
			this.labelRadio.Name = "labelRadio";
			this.labelRadio.Size = new System.Drawing.Size(55, 16);
			this.labelRadio.TabIndex = 13;
			this.labelRadio.Text = "Stimmt...?";
			this.labelRadio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioLater
			// 
			this.radioLater.Location = new System.Drawing.Point(24, 186);
			this.radioLater.Name = "radioLater";
			this.radioLater.Size = new System.Drawing.Size(522, 18);
			this.radioLater.TabIndex = 14;
			this.radioLater.Text = "Noch nicht beendet";
			// 
			// LockUnlockVerifyFunction
			// 
			this.Name = "LockUnlockVerifyFunction";
			this.Size = new System.Drawing.Size(592, 462);
			this.Resize += new System.EventHandler(this.LockUnlockVerifyString_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion

        public override bool ValidatePage()
        {
            return true;
        }

		
		#region connect sg - controls to edd - variables
		protected override bool initPage()
        {
			#region pageinit
			minimumSize = new Size(600, 435);
			#endregion
			
			
			#region pri designator init
			DtmLibrary.DtmMethodsBase dtmMethod = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
			#endregion
			
			#region picture
			pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\DTM-SIL-Auge.png");
			#endregion
			#region header picture
			this.labelHeader.Text = this.arg.Dictionary.Text(
				dtmMethod.LockHeaderTextIdAction(arg, ((LockUnlockP3Navigator)this.navigator).SilAction));
			#endregion

			this.lblDeviceString.Text = this.arg.Dictionary.Text("userA_sId_121116_162025");
			this.labelRadio.Text = this.arg.Dictionary.Text("userA_sId_121116_162827");
			radioYes.Text = this.arg.Dictionary.Text("1");
			radioNo.Text = this.arg.Dictionary.Text("2");
			
			radioLater.Text = this.arg.Dictionary.Text("userA_sId_121116_162518");
			
			return true;
        }
		#endregion
		public override bool StartAsynchronousAction()
		{
			if(radioNo.Checked)
			{
				((LockUnlockP3Navigator)this.navigator).SilAction = Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed; 
				((LockUnlockP3Navigator)this.navigator).LockedForVerify = false; 
			}
			else if(radioLater.Checked)
			{
				((LockUnlockP3Navigator)this.navigator).LockedForVerify = true; 
			}
			else
			{
				((LockUnlockP3Navigator)this.navigator).LockedForVerify = false; 
			}
			return false;
		}


		private void LockUnlockVerifyString_Resize(object sender, EventArgs e)
		{
			int width             = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
			
			int tabPosition       = sgBaseControl.GetTabPositions(width, 24)[1] + PageUc.SpecialPage.FieldsMarginLeft;
			this.lblDeviceString.Left = tabPosition;
			this.labelRadio.Left =  tabPosition;
			
			this.radioYes.Left = tabPosition;
			this.radioNo.Left = tabPosition;
			this.radioLater.Left = tabPosition;
			
			int inputFieldPosition = sgBaseControl.GetTabPositions(width, 24)[5] + PageUc.SpecialPage.FieldsMarginLeft;
		}

		public override bool StartAsynchronousAction(string info)
		{
			String answer = "";
			if (info == "cancel"){
				if(!((LockUnlockP3Navigator)this.navigator).LockedForVerify)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userA_sId_590"));
					this.onAction("LockUnlock", DtmLibrary.SilFunctions.GetLockActionXml(Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed,"0"), ref answer);
				}
			}
			return false;	
		}

		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is Runtime.CommServiceResult)
			{
				Runtime.CommServiceResult result = messageData as Runtime.CommServiceResult;
				if (result.JobType == Runtime.CommJob.JobTypes.lockingP3.ToString())
				{
					if (result.Success == 1)
					{
						onAsyncActionFinished(true);
					}
					else 
					{
						onAsyncActionFinished(false);
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userB_sId_248"));
					}
				}
			}
			return "1";
		}

	}
}
