using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class LockUnlockVerifySnrP3 : AssistentPageBase
	{
		private RadioButton radioNo;
		private RadioButton radioYes;
		private PictureBox pictureArea;
		private Label labelRadio;
		
		#region sgControls Declaration
		private sgTextBox sgTextBoxSnr;
		private System.ComponentModel.Container components = null;
		#endregion
		
		public LockUnlockVerifySnrP3()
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
		private void InitializeComponent() {
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.labelRadio = new System.Windows.Forms.Label();
			this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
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
			this.panelEdit.Controls.Add(this.sgTextBoxSnr);
			this.panelEdit.Controls.Add(this.labelRadio);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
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
			// radioNo
			// 
			this.radioNo.Checked = true;
			this.radioNo.Location = new System.Drawing.Point(24, 162);
			this.radioNo.Name = "radioNo";
			this.radioNo.Size = new System.Drawing.Size(522, 18);
			this.radioNo.TabIndex = 12;
			this.radioNo.TabStop = true;
			this.radioNo.Text = "Nein";
			// 
			// radioYes
			// 
			this.radioYes.Location = new System.Drawing.Point(24, 138);
			this.radioYes.Name = "radioYes";
			this.radioYes.Size = new System.Drawing.Size(516, 18);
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
			// sgTextBoxSnr
			// 
			this.sgTextBoxSnr.CurrentUnit = "";
			this.sgTextBoxSnr.CurrentValue = null;
			this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.TEXT20;
			this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.NONE;
			this.sgTextBoxSnr.FormatInfo = 0;
			this.sgTextBoxSnr.HelpLink = null;
			this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.INDENT1;
			this.sgTextBoxSnr.Label = "Seriennummer des Gerätes";
			this.sgTextBoxSnr.Location = new System.Drawing.Point(-12, 54);
			this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
			this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSnr.Name = "sgTextBoxSnr";
			this.sgTextBoxSnr.Readonly = true;
			this.sgTextBoxSnr.Size = new System.Drawing.Size(582, 24);
			this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.NONE;
			this.sgTextBoxSnr.TabIndex = 16;
			this.sgTextBoxSnr.ToolTip = null;
			this.sgTextBoxSnr.ToolTipStatus = null;
			this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// LockUnlockVerifySnr
			// 
			this.Name = "LockUnlockVerifySnr";
			this.Size = new System.Drawing.Size(592, 462);
			this.Resize += new System.EventHandler(this.LockUnlockVerifyString_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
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

			this.sgTextBoxSnr.Label = this.arg.Dictionary.Text("userA_sId_566");
			this.labelRadio.Text = this.arg.Dictionary.Text("userA_sId_121116_161749");
			radioYes.Text = this.arg.Dictionary.Text("1");
			radioNo.Text = this.arg.Dictionary.Text("2");
			CsrLocking verifyData = ((LockUnlockP3Navigator)this.navigator).verifyData;
			if(verifyData != null)
				if (verifyData.Success)
				{
					sgTextBoxSnr.CurrentValue = verifyData.DeviceSnr;
				}
			return true;
		}
		
		#endregion
		
		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is Runtime.CommServiceResult)
			{
				Runtime.CommServiceResult result = messageData as Runtime.CommServiceResult;
				if (result.JobType == Runtime.CommJob.JobTypes.lockingP3.ToString() || result.JobType == Runtime.CommJob.JobTypes.lockingP3.ToString()  || result.JobType == Runtime.CommJob.JobTypes.lockingP3V2.ToString() || result.JobType == Runtime.CommJob.JobTypes.lockingP3V2.ToString())
				{
					if (result.Success == 1)
					{
						Runtime.CsrLocking returnValue = result.SpecificData as Runtime.CsrLocking;
						if(returnValue.Success)
						{
							onAsyncActionFinished(true);
						}
						else
						{
							arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userB_sId_248"));
							onAsyncActionFinished(false);
						}
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("104"));
						onAsyncActionFinished(false);
					}
				}
			}
			return "1";
		}
		
		public override bool StartAsynchronousAction()
		{
			if(radioNo.Checked)
				((LockUnlockP3Navigator)this.navigator).SilAction = Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed;
			
			return false;
		}

		private void LockUnlockVerifyString_Resize(object sender, EventArgs e)
		{
			int width             = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
			
			int tabPosition       = sgBaseControl.GetTabPositions(width, 24)[1] + PageUc.SpecialPage.FieldsMarginLeft;
			this.sgTextBoxSnr.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgTextBoxSnr.Width = width;
			this.labelRadio.Left =  tabPosition;
			
			this.radioYes.Left = tabPosition;
			this.radioNo.Left = tabPosition;
		}

		public override bool StartAsynchronousAction(string info)
		{
			String answer = "";
			if (info == "cancel"){
				if(!((LockUnlockP3Navigator)this.navigator).LockedForVerify)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userA_sId_590"));
					this.onAction("LockUnlock", DtmLibrary.SilFunctions.GetLockActionXml(Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed,((LockUnlockP3Navigator)this.navigator).InputPin), ref answer);
				}
			}
			return false;	
		}
	}
}
