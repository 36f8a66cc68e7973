/*
 * A wizard page that takes a PIN and uses it to run a lock, unlock or verification action on a
 * device. initPage reads the device lock state to choose the labels, the input format and which
 * notes are shown, and it pre-fills the PIN stored for the device serial number.
 * StartAsynchronousAction either hands the PIN to the navigator or sends a LockUnlock request. The
 * device's answer arrives later in CallbackMessage, which stores the PIN, may write a protection
 * state and finishes the step. initPage must run first, because it sets the action field that
 * StartAsynchronousAction uses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for LockUnlockPin.
	/// </summary>
	public class LockUnlockPinProTrac : AssistentPageBase
	{
		/// <summary>
		/// Copied from the navigator's SilAction in initPage. It selects the header text and is
		/// passed into the lock-action XML.
		/// </summary>
		private SilFunctions.Actions             action;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgPin;
		private System.Windows.Forms.PictureBox     pictureArea;
		/// <summary>
		/// Created and initialized on each call to showInfo.
		/// </summary>
		private PictureGenerator                 pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelPin;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote  sgNotePin;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteWarning;

		private System.ComponentModel.Container components = null;

		public LockUnlockPinProTrac()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.sgPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgNotePin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgNoteWarning = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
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
			this.panelEdit.Controls.Add(this.sgNoteWarning);
			this.panelEdit.Controls.Add(this.sgNotePin);
			this.panelEdit.Controls.Add(this.sgLabelPin);
			this.panelEdit.Controls.Add(this.sgPin);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 248);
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
			// sgPin
			// 
			this.sgPin.CurrentUnit = "";
			this.sgPin.CurrentValue = "0000";
			this.sgPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.EditWord;
			this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
			this.sgPin.FormatInfo = ((System.Int16)(4));
			this.sgPin.HelpLink = null;
			this.sgPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgPin.Label = "PIN";
			this.sgPin.Location = new System.Drawing.Point(0, 104);
			this.sgPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgPin.MeasValueStatusSymbolInfo = "";
			this.sgPin.Name = "sgPin";
			this.sgPin.Readonly = false;
			this.sgPin.Size = new System.Drawing.Size(592, 24);
			this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgPin.TabIndex = 0;
			this.sgPin.ToolTip = null;
			this.sgPin.ToolTipStatus = null;
			this.sgPin.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgPin.ValueChanged += new System.EventHandler(this.sgPin_ValueChanged);
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.pictureArea.Location = new System.Drawing.Point(16, 16);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgLabelPin
			// 
			this.sgLabelPin.HelpLink = null;
			this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgLabelPin.Label = null;
			this.sgLabelPin.Location = new System.Drawing.Point(0, 16);
			this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgLabelPin.MeasValueStatusSymbolInfo = "";
			this.sgLabelPin.Name = "sgLabelPin";
			this.sgLabelPin.Size = new System.Drawing.Size(592, 72);
			this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelPin.TabIndex = 3;
			this.sgLabelPin.ToolTip = null;
			this.sgLabelPin.ToolTipStatus = null;
			// 
			// sgNotePin
			// 
			this.sgNotePin.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNotePin.HelpLink = null;
			this.sgNotePin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium_x2;
			this.sgNotePin.Label = null;
			this.sgNotePin.Location = new System.Drawing.Point(8, 176);
			this.sgNotePin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNotePin.MeasValueStatusSymbolInfo = "";
			this.sgNotePin.Name = "sgNotePin";
			this.sgNotePin.Size = new System.Drawing.Size(592, 56);
			this.sgNotePin.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNotePin.TabIndex = 4;
			this.sgNotePin.ToolTip = null;
			this.sgNotePin.ToolTipStatus = null;
			// 
			// sgNoteWarning
			// 
			this.sgNoteWarning.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNoteWarning.HelpLink = null;
			this.sgNoteWarning.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium_x2;
			this.sgNoteWarning.Label = null;
			this.sgNoteWarning.Location = new System.Drawing.Point(8, 144);
			this.sgNoteWarning.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgNoteWarning.MeasValueStatusSymbolInfo = "";
			this.sgNoteWarning.Name = "sgNoteWarning";
			this.sgNoteWarning.Size = new System.Drawing.Size(592, 24);
			this.sgNoteWarning.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteWarning.TabIndex = 5;
			this.sgNoteWarning.ToolTip = null;
			this.sgNoteWarning.ToolTipStatus = null;
			// 
			// LockUnlockPinProTrac
			// 
			this.Name = "LockUnlockPinProTrac";
			this.Size = new System.Drawing.Size(592, 480);
			this.Resize += new System.EventHandler(this.LockUnlockPin_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods required for overriding base

		public override bool ValidatePage()
		{
			// A PIN in the right format passes without a message. Otherwise an exclamation box is
			// shown and the page does not validate.
			if (this.sgPin.ValidateInputFormat()) return true;
			
			this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("dev2_sId_29"));
			
			return false;
		}

		protected override bool initPage()
		{
			DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace);

			// The navigator must be a LockUnlockNavigator, or this cast throws.
			this.action = ((LockUnlockNavigator)this.navigator).SilAction;

			this.labelHeader.Text = this.arg.Dictionary.Text( methods.LockHeaderTextIdAction(this.arg, this.action) );

			this.sgPin.Label      = this.arg.Dictionary.Text("4337");

			this.sgNoteWarning.Label = this.arg.Dictionary.Text("dev3_sId_171130_075526");

			// Hidden by default. Only the two parameterization states show it.
			this.sgNotePin.Visible = false;

			// A lock state not listed here keeps the designer's Integer format and the labels
			// already set above.
			switch (this.arg.Context.OnlineInfo.LockState)
			{
				case DtmContext.DeviceLockStates.safeOperatingModeSIL:
					this.sgLabelPin.Label = this.arg.Dictionary.Text("dev1_sId_140211_140430");
					this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
					break;
				// This state and both parameterization states take free text under a different
				// field label, while the SIL states keep integer input.
				case DtmContext.DeviceLockStates.lockedNotSIL:
					this.sgLabelPin.Label = this.arg.Dictionary.Text("dev1_sId_140211_144819");
					this.sgPin.Label      = this.arg.Dictionary.Text("dev1_sId_367");
					this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
					break;
				case DtmContext.DeviceLockStates.verifySIL:
					this.sgLabelPin.Label = this.arg.Dictionary.Text("dev1_sId_621");
					this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Integer;
					break;
				case DtmContext.DeviceLockStates.parameterizationNotSIL:
					this.sgLabelPin.Label = this.arg.Dictionary.Text("dev1_sId_140410_075736");
					this.sgNotePin.Visible = true;
					this.sgNotePin.Label = this.arg.Dictionary.Text("dev1_sId_580");
					this.sgPin.Label      = this.arg.Dictionary.Text("dev1_sId_367");
					this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
					break;
				case DtmContext.DeviceLockStates.parameterizationSIL:
					this.sgLabelPin.Label = this.arg.Dictionary.Text("dev1_sId_140410_075736");
					this.sgNotePin.Visible = true;
					this.sgNotePin.Label = this.arg.Dictionary.Text("dev1_sId_580");
					this.sgPin.Label      = this.arg.Dictionary.Text("dev1_sId_367");	
					this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Text;
					break;
				default:
					break;
			}

			// set user pin
			KeyStorage keyStorage = new KeyStorage(this.arg.Context.ToolsMyZalvarenClientPath);
			string pin = keyStorage.ReadDefaultUserPin(this.arg.Context.OnlineInfo.SerialNumber);
			// A null or empty stored PIN clears the field, which replaces the designer's "0000".
			if ((pin != null) && (pin != "")) this.sgPin.CurrentValue = pin;
			else this.sgPin.CurrentValue = "";

			// Runs after the value is set, so that the warning matches the pre-filled PIN.
			this.bluetoothNoteVisible(this.sgPin.CurrentValue);

			this.showInfo();

			return true;
		}

		public override bool StartAsynchronousAction()
		{
			string result = "";

			// In these two SIL states nothing is sent to the device. The PIN goes to the
			// navigator, and false means no asynchronous action was started.
			if ( (this.arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL) ||
				 (this.arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationSIL     ) )
			{
				((LockUnlockNavigator)this.navigator).InputPin = this.sgPin.CurrentValue;
				return false;
			}
			else
			{
				// A result of "1" means the request was accepted. Any other result shows a message
				// and returns false.
				this.onAction("LockUnlock", SilFunctions.GetLockActionXml(this.action, this.sgPin.CurrentValue), ref result);
				if (result != "1") 
				{
					this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("4218"));
					return false;
				}
			}
			
			// Cancel stays blocked until CallbackMessage receives the locking job result.
			this.navigator.BlockStepCancel = true;
			this.onDataChanged();

			return true;
		}

		public override bool StartAsynchronousAction(String info)
		{
			// Only the exact string "cancel" returns false. Any other info, including null,
			// returns true.
			if (info == "cancel")
			{
				return false;
			}
			return true;
		}
		
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Only CommServiceResult messages whose JobType equals the lockingProTrac name are
			// handled. Everything else falls through and still returns "1".
			if (messageData is CommServiceResult)
			{
				CommServiceResult result = messageData as CommServiceResult;
				if (result.JobType == CommJob.JobTypes.lockingProTrac.ToString())
				{
					// Cancel is unblocked whatever the outcome.
					this.navigator.BlockStepCancel = false;
					if (result.Success == 1)
					{
						CsrLocking csr = result.SpecificData as CsrLocking;
						if (csr.Success == true)
						{
							// save pin
							if (csr.Action == SilFunctions.Actions.verification)
							{
								((LockUnlockNavigator)this.navigator).verifyData = csr;
								string result2 = "";
								// After a verification, the returned data is kept in the navigator
								// and a SimulationStop job-data command is sent.
								this.onAction("SetCommJobData", "<SimulationStop/>", ref result2);
							}

							KeyStorage keyStorage = new KeyStorage(this.arg.Context.ToolsMyZalvarenClientPath);
							// The PIN is saved both as the default user PIN and as the Bluetooth
							// PIN for this serial number, so the next initPage pre-fills it.
							keyStorage.WriteDefaultUserPin(this.arg.Context.OnlineInfo.SerialNumber, this.sgPin.CurrentValue);
							keyStorage.WriteBluetoothPin(this.arg.Context.OnlineInfo.SerialNumber, this.sgPin.CurrentValue);

							// Prozess-Schutz
							int psstate = 0;
							// lockNotSil maps to 1 and unlockSil maps to 3. Any other action
							// leaves 0, and nothing is written. For example, unlockSil builds
							// "/WriteAddInfo <serial> /ParameterProtectionState 3 ".
							if (csr.Action == SilFunctions.Actions.lockNotSil) psstate = 1;
							if (csr.Action == SilFunctions.Actions.unlockSil) psstate = 3;
							if (psstate != 0)
							{
								// write to addinfo
								string param = "";
								param += string.Format("/WriteAddInfo {0} ", this.arg.Variables.GetVariable("Serialnumber").ValueStr);
								param += string.Format("/ParameterProtectionState {0} ", psstate);
								keyStorage.WriteProtectionState(param);
							}
							
							this.onAsyncActionFinished(true);
						}
						else
						{
							// The job ran, but the device reported that the locking failed.
							this.onAsyncActionFinished(false);
							this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("dev1_sId_270"));
						}
					}
					else
					{
						// The communication job itself did not succeed.
						this.onAsyncActionFinished(false);
						this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("dev2_sId_248"));
					}
					

				}
			}
			return "1";
		}

		#endregion

		#region private Methods and Events
		private void sgPin_ValueChanged(object sender, System.EventArgs e)
		{
			// Invalid input puts the field in a warning state with a tooltip. Valid input marks it
			// Changed.
			if (!this.sgPin.ValidateInputFormat()) 
			{
				this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.WarningInput;
				this.sgPin.ToolTipStatus = this.arg.Dictionary.Text("dev2_sId_29");
			}
			else 
			{
				this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Changed;
			}

			// Re-checked on every edit, so the warning follows the typed value.
			this.bluetoothNoteVisible(this.sgPin.CurrentValue);
		}

		private void showInfo()
		{
			// The generator is looked up by name and given the Bitmaps folder under DtmPath.
			// GetPicture is then called with an empty string.
			this.pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLockUnlock");
			this.pictGen.Initialize(this.arg.Context.DtmPath + @"\Bitmaps\", 
									this.viewSettings, 
									this.arg.Variables, 
									0,
									this.arg.Dictionary,
									this.arg.Context);
			this.pictureArea.Image = this.pictGen.GetPicture("");
		}

		private void bluetoothNoteVisible(string pin)
		{
			bool visible = false;

			// The warning appears only when the PIN is exactly "0000" and the state is neither
			// verifySIL nor parameterizationSIL.
			if ( (this.arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL) ||
				 (this.arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationSIL     ) )
			{
				visible = false;
			}
			else
			{
				if (pin == "0000") visible = true;
			}

			this.sgNoteWarning.Visible = visible;
		}

		private void LockUnlockPin_Resize(object sender, System.EventArgs e)
		{
			// The three controls get the shared left margin and a width derived from the page
			// width.
			this.sgLabelPin.Left = SpecialPage.FieldsMarginLeft;
			this.sgPin.Left = SpecialPage.FieldsMarginLeft;
			this.sgNotePin.Left = SpecialPage.FieldsMarginLeft;

			int width = SpecialPage.EmbeddedControlWidth(this.Width);
			this.sgLabelPin.Width = width;
			this.sgPin.Width = width;
			this.sgNotePin.Width = width;
		}

		#endregion
	}
}
