/*
 * Shows a value read from the device in a read-only box next to a reference picture and asks the
 * user to confirm with yes or no. All state is shared through the LockUnlockP3Navigator:
 * LockedForVerify, SilAction, verifyData, InputPin and BlockStepBack. When LockedForVerify is set,
 * initPage sends a LockUnlock action and disables the page; CallbackMessage then stores the
 * returned CsrLocking, fills the box and re-enables the page. Otherwise initPage fills the box
 * from the verifyData already held by the navigator. The parameterless StartAsynchronousAction
 * records a "no" answer, and the overload handles cancel and back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class LockUnlockVerifyStringP3 : AssistentPageBase
	{
		/// <summary>
		/// Read-only; shows CsrLocking.VerifySilConstant, either from the callback or from the
		/// navigator's stored verifyData.
		/// </summary>
		private TextBox textVerify;
		private PictureBox pictureBox1;
		private RadioButton radioNo;
		private RadioButton radioYes;
		private Label lblDeviceString;
		private Label lblCompareString;
		private PictureBox pictureArea;
		private Label labelRadio;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LockUnlockVerifyStringP3()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LockUnlockVerifyStringP3));
			this.lblDeviceString = new System.Windows.Forms.Label();
			this.textVerify = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblCompareString = new System.Windows.Forms.Label();
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.labelRadio = new System.Windows.Forms.Label();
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
			this.panelEdit.Controls.Add(this.labelRadio);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
			this.panelEdit.Controls.Add(this.lblCompareString);
			this.panelEdit.Controls.Add(this.pictureBox1);
			this.panelEdit.Controls.Add(this.textVerify);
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
			this.lblDeviceString.AutoSize = true;
			this.lblDeviceString.Location = new System.Drawing.Point(18, 30);
			this.lblDeviceString.Name = "lblDeviceString";
			this.lblDeviceString.Size = new System.Drawing.Size(91, 16);
			this.lblDeviceString.TabIndex = 6;
			this.lblDeviceString.Text = "Verifizierungstext";
			this.lblDeviceString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textVerify
			// 
			this.textVerify.Location = new System.Drawing.Point(234, 30);
			this.textVerify.Name = "textVerify";
			this.textVerify.ReadOnly = true;
			this.textVerify.Size = new System.Drawing.Size(102, 20);
			this.textVerify.TabIndex = 7;
			this.textVerify.Text = "";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(234, 66);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(102, 24);
			this.pictureBox1.TabIndex = 9;
			this.pictureBox1.TabStop = false;
			// 
			// lblCompareString
			// 
			this.lblCompareString.AutoSize = true;
			this.lblCompareString.Location = new System.Drawing.Point(18, 66);
			this.lblCompareString.Name = "lblCompareString";
			this.lblCompareString.Size = new System.Drawing.Size(91, 16);
			this.lblCompareString.TabIndex = 10;
			this.lblCompareString.Text = "Verifizierungstext";
			this.lblCompareString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			// LockUnlockVerifyString
			// 
			this.Name = "LockUnlockVerifyString";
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
			 // Releases the back-step block that initPage sets while its LockUnlock request is
			 // pending.
			 this.navigator.BlockStepBack = false;
            return true;
        }

		
		#region connect sg - controls to edd - variables
		protected override bool initPage()
        {
			#region pageinit
			minimumSize = new Size(600, 435);
			#endregion
			
			
			#region pri designator init
			// The methods object is picked by the function namespace, and it maps the current
			// SilAction to the header's dictionary text id.
			DtmLibrary.DtmMethodsBase dtmMethod = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);
			#endregion
			
			#region picture
			pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, "Pages\\DTM-SIL-Auge.png");
			#endregion
			#region header picture
			this.labelHeader.Text = this.arg.Dictionary.Text(
				dtmMethod.LockHeaderTextIdAction(arg, ((LockUnlockP3Navigator)this.navigator).SilAction));
			#endregion

			this.lblDeviceString.Text = this.arg.Dictionary.Text("userA_sId_562");
			this.lblCompareString.Text = this.arg.Dictionary.Text("userA_sId_563");
			this.labelRadio.Text = this.arg.Dictionary.Text("userA_sId_564");
			radioYes.Text = this.arg.Dictionary.Text("1");
			radioNo.Text = this.arg.Dictionary.Text("2");
			
			String info = "";
			// Only this branch sends a request, so only here does the page wait for
			// CallbackMessage before it can show a value.
			if (((LockUnlockP3Navigator)this.navigator).LockedForVerify)
			{
				onAction("LockUnlock", DtmLibrary.SilFunctions.GetLockActionXml(((LockUnlockP3Navigator)this.navigator).SilAction,""), ref info);
				// onAction writes its reply into info, and only "1" counts as accepted; any other
				// reply shows an error and makes initPage fail.
				if (info != "1")
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userB_sId_248"));
					return false;
				}
				else
				{
					// The page stays disabled, with back blocked, until a successful callback
					// re-enables it; ValidatePage clears BlockStepBack again.
					this.navigator.BlockStepBack = true;
                    this.Enabled = false;
					
				}
            }
            else
            {
                // If verifyData is null or not successful, the text box keeps its empty designer
                // text.
                CsrLocking verifyData = ((LockUnlockP3Navigator)this.navigator).verifyData;
                if (verifyData != null)
                    if(verifyData.Success)
				    {
					    textVerify.Text = verifyData.VerifySilConstant;
				    }
            }
			
			return true;
        }
		#endregion
		
		public override string CallbackMessage(string messageType, object messageData)
		{
			if (messageData is Runtime.CommServiceResult)
			{
				Runtime.CommServiceResult result = messageData as Runtime.CommServiceResult;
				// Results of any job type other than lockingP3 or lockingP3V2 are ignored, though
				// "1" is still returned.
				if (result.JobType == Runtime.CommJob.JobTypes.lockingP3.ToString() || result.JobType == Runtime.CommJob.JobTypes.lockingP3.ToString()  || result.JobType == Runtime.CommJob.JobTypes.lockingP3V2.ToString() || result.JobType == Runtime.CommJob.JobTypes.lockingP3V2.ToString())
				{
					if (result.Success == 1)
					{
						Runtime.CsrLocking returnValue = result.SpecificData as Runtime.CsrLocking;
						if(returnValue.Success)
						{
							// The result is stored in the navigator only on the path where
							// initPage sent the request, so later reads of verifyData see this
							// device answer.
							if(((LockUnlockP3Navigator)this.navigator).LockedForVerify)
							{
								((LockUnlockP3Navigator)this.navigator).verifyData = returnValue;
								textVerify.Text = returnValue.VerifySilConstant;				
								this.Enabled = true;
							}
							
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
						// A failed communication job shows an error and finishes the
						// asynchronous action as failed.
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("104"));
						onAsyncActionFinished(false);
					}
				}
			}
			return "1";
		}
		
		public override bool StartAsynchronousAction()
		{
			// A "no" answer switches the navigator's SilAction to verificationFailed; a "yes"
			// answer leaves SilAction unchanged.
			if(radioNo.Checked)
				((LockUnlockP3Navigator)this.navigator).SilAction = Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed;
			
			return false;
		}

		private void LockUnlockVerifyString_Resize(object sender, EventArgs e)
		{
			int width             = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
			
			// Labels and radio buttons align to entry 1 of the tab positions computed for the
			// embedded width, and the value box and picture align to entry 5.
			int tabPosition       = sgBaseControl.GetTabPositions(width, 24)[1] + PageUc.SpecialPage.FieldsMarginLeft;
			this.lblDeviceString.Left = tabPosition;
			this.lblCompareString.Left = tabPosition;
			this.labelRadio.Left =  tabPosition;
			
			this.radioYes.Left = tabPosition;
			this.radioNo.Left = tabPosition;
			
			int inputFieldPosition = sgBaseControl.GetTabPositions(width, 24)[5] + PageUc.SpecialPage.FieldsMarginLeft;
			this.textVerify.Left = inputFieldPosition;
			this.pictureBox1.Left = inputFieldPosition;
		}

		public override bool StartAsynchronousAction(string info)
		{
			String answer = "";
			if (info == "cancel"){
				// On cancel, a failed-verification action carrying the entered PIN is sent only
				// when the page was not locked for verify; cancel returns false either way.
				if(!((LockUnlockP3Navigator)this.navigator).LockedForVerify)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("userA_sId_590"));
					this.onAction("LockUnlock", DtmLibrary.SilFunctions.GetLockActionXml(Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed, ((LockUnlockP3Navigator)this.navigator).InputPin), ref answer);
				}
				return false;	
			}
			else if (info == "back")
			{
				// On back, the failed-verification action is sent with "0" in place of the PIN.
				this.onAction("LockUnlock", DtmLibrary.SilFunctions.GetLockActionXml(Runtime.DtmLibrary.SilFunctions.Actions.verificationFailed, "0"), ref answer);
			}
			// Any info other than "cancel" or "back" sends nothing and leaves answer as "". That
			// differs from "1", so the message is shown and false is returned.
			if (answer != "1")
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
				return false;		
			}
			else
				return true;
		}
	}
}
