/*
 * Runs a wizard page that takes a four-digit PIN and then either passes it to the lock/unlock
 * navigator or sends a lock action to the device. initPage chooses the header text, the note text
 * and the PIN format from the device's current lock state. It also fills in the PIN last saved for
 * the device's serial number. In the verifySIL and parameterizationSIL states,
 * StartAsynchronousAction only stores the PIN on the navigator. In other states it starts the
 * action, and the outcome comes back through CallbackMessage, which saves the PIN and may write a
 * protection state before calling onAsyncActionFinished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class LockUnlockPin : AssistentPageBase
	{
        /// <summary>
        /// The one PIN value that validation, the Bluetooth note, the outgoing action XML and the
        /// PIN store all read from.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgPin;
       
        private System.Windows.Forms.PictureBox pictureArea;
        /// <summary>
        /// Replaced by a new generator on each showInfo call.
        /// </summary>
        private PictureGenerator pictGen;
        /// <summary>
        /// Taken from the navigator in initPage and used for the header text, the verifySIL note
        /// choice and the action XML.
        /// </summary>
        private SilFunctions.Actions action;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelPin;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteWarning;

        //Info 2019-06-24 : BlueTooth note is shown only if PIN is 0000
        //Info 2019-06-24 : For local protocols BlueTooth note should be hidden since it make no sence
        bool isNonBleDevice;

        
        #region Ctor and Dispose

        public LockUnlockPin()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		//UserControl 覆盖 Dispose 以清理组件列表。
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion		

	
		
		#region Designer des Pagecontrols

        private System.ComponentModel.Container components = null;

		//Erforderliche Methode für die Designerunterstützung -
		//Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		private void InitializeComponent()
		{
            this.sgPin = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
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
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.sgLabelPin);
            this.panelEdit.Controls.Add(this.sgPin);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 224);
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
            this.sgPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PIN_Entry_4_Digits;
            this.sgPin.FormatInfo = 4;
            this.sgPin.HelpLink = null;
            this.sgPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgPin.Label = "PIN";
            this.sgPin.Location = new System.Drawing.Point(0, 40);
            this.sgPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgPin.MeasValueStatusSymbolInfo = "";
            this.sgPin.Name = "sgPin";
            this.sgPin.Readonly = false;
            this.sgPin.Size = new System.Drawing.Size(592, 24);
            this.sgPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgPin.TabIndex = 0;
            this.sgPin.ToolTip = null;
            this.sgPin.ToolTipStatus = null;
            this.sgPin.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgPin.ValueChanged += new System.EventHandler(this.sgPin_ValueChanged);
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(16, 16);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(570, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 2;
            this.pictureArea.TabStop = false;
            // 
            // sgLabelPin
            // 
            this.sgLabelPin.HelpLink = null;
            this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgLabelPin.Label = null;
            this.sgLabelPin.Location = new System.Drawing.Point(0, 8);
            this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelPin.MeasValueStatusSymbolInfo = "";
            this.sgLabelPin.Name = "sgLabelPin";
            this.sgLabelPin.Size = new System.Drawing.Size(592, 24);
            this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgLabelPin.TabIndex = 3;
            this.sgLabelPin.ToolTip = null;
            this.sgLabelPin.ToolTipStatus = null;
            // 
            // sgNote1
            // 
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgNote1.Label = null;
            this.sgNote1.Location = new System.Drawing.Point(0, 112);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(592, 64);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgNote1.TabIndex = 4;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgNoteWarning
            // 
            this.sgNoteWarning.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteWarning.HelpLink = null;
            this.sgNoteWarning.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgNoteWarning.Label = null;
            this.sgNoteWarning.Location = new System.Drawing.Point(0, 80);
            this.sgNoteWarning.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteWarning.MeasValueStatusSymbolInfo = "";
            this.sgNoteWarning.Name = "sgNoteWarning";
            this.sgNoteWarning.Size = new System.Drawing.Size(592, 24);
            this.sgNoteWarning.State = ZALVAREN.EddDtmSuite.sgControls.State.Enable;
            this.sgNoteWarning.TabIndex = 5;
            this.sgNoteWarning.ToolTip = null;
            this.sgNoteWarning.ToolTipStatus = null;
            // 
            // LockUnlockPin
            // 
            this.Name = "LockUnlockPin";
            this.Size = new System.Drawing.Size(592, 456);
            this.Resize += new System.EventHandler(this.LockUnlockPin_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Accepts the page only when the PIN matches the control's format; otherwise shows a
        /// localized message box and keeps the user on the page.
        /// </summary>
        public override bool ValidatePage()
        {
            if (sgPin.ValidateInputFormat()) return true;
            else 
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("stefan_sId_29"));
                return false;
            }
        }
		

		/// <summary>
		/// Texts, format and the device-family flag must be set before the stored PIN is loaded,
		/// because loading it triggers the Bluetooth-note check.
		/// </summary>
		protected override bool initPage()
		{
			DtmMethodsBase dm=DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
		
			//label content
			this.action = (navigator as LockUnlockNavigator).SilAction;
			labelHeader.Text = arg.Dictionary.Text(dm.LockHeaderTextIdAction(arg,action));

			sgLabelPin.Label = arg.Dictionary.Text("roland_sId_621");
			sgPin.Label = arg.Dictionary.Text("4337");
            sgNoteWarning.Label = arg.Dictionary.Text("DammR_sId_171130_075526");

            // Info 2019-06-24 : local family PADs should ignore BlueTooth
            string subFamilyName = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId).FamilyName;
            // A device whose family name is in this fixed list never shows the Bluetooth note.
            isNonBleDevice = subFamilyName == "MET6xxG1" || subFamilyName == "PLICSMOBILEG1" || subFamilyName == "ZE-ModbusG1" || subFamilyName == "DISG1" || subFamilyName == "Prad6xxG1";
			
			// A lock state not listed here keeps the designer defaults: the plain four-digit
			// format and no note text.
			switch(arg.Context.OnlineInfo.LockState)
			{
				case DeviceLockStates.parameterizationNotSIL:
					sgNote1.Label = arg.Dictionary.Text("roland_sId_579");
                    sgPin.Format = Format.PIN_Entry_4_Digits;
					break;
				case DeviceLockStates.safeOperatingModeSIL:
					sgNote1.Label = arg.Dictionary.Text("stefan_sId_267");
                    sgPin.Format = Format.PIN_Entry_4_Digits_With_Bluetooth;
					break;
				case DeviceLockStates.parameterizationSIL:
					sgNote1.Label = arg.Dictionary.Text("roland_sId_582");
                    sgPin.Format = Format.PIN_Entry_4_Digits;
					break;
				case DeviceLockStates.lockedNotSIL:
					sgNote1.Label = arg.Dictionary.Text("roland_sId_580");
                    sgPin.Format = Format.PIN_Entry_4_Digits_With_Bluetooth;
					break;
				case DeviceLockStates.verifySIL:
					// verifySIL is the only state whose note text depends on the chosen action.
					if (action == SilFunctions.Actions.verification )
						sgNote1.Label = arg.Dictionary.Text("roland_sId_580");
					else
						sgNote1.Label = arg.Dictionary.Text("roland_sId_582");							
                    sgPin.Format = Format.PIN_Entry_4_Digits_With_Bluetooth;
					break;			

			}

			// lese zuletzt verwendeten User PIN nach
			KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
			// A missing or empty stored PIN clears the field instead of keeping the designer's
			// "0000".
			string pin = ks.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
			if (pin != null && pin != "")
				sgPin.CurrentValue = pin;
			else
                sgPin.CurrentValue = "";

			// Called explicitly because the note must match the PIN that was just loaded.
			bluetoothNoteVisible(sgPin.CurrentValue);
			showInfo();

			return true;
		}

		public override bool StartAsynchronousAction()
		{
			string ret="";
			// In these SIL states the PIN is only handed to the navigator, and returning false
			// starts no action from this page.
			if (arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.verifySIL ||
				arg.Context.OnlineInfo.LockState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.DeviceLockStates.parameterizationSIL)
			{
				(navigator as LockUnlockNavigator).InputPin = sgPin.CurrentValue;
				return false;
			}
			else
			{
				// Success is reported only when ret comes back as exactly "1"; any other value
				// shows an error box and returns false.
				base.onAction("LockUnlock", SilFunctions.GetLockActionXml(action,sgPin.CurrentValue),ref ret);
				if (ret != "1")
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("4218"));
					return false;
				}
				else return true;
			}
		}

		/// <summary>
		/// Returns false only for the "cancel" info string; every other value returns true.
		/// </summary>
		public override bool StartAsynchronousAction( string info)
		{
			// Abbruch der Ausführung der Aktion.
			if(info == "cancel")
			{
				return false;
			}
			return true;

		}

		public override string CallbackMessage( string messageType, object messageData)
		{

			// Messages that are not CommServiceResult, or not a lockingP3/lockingP3V2 job, are
			// ignored; "1" is returned in every case.
			if (messageData is CommServiceResult)
			{
				CommServiceResult csr = messageData as CommServiceResult;
				if (csr.JobType == CommJob.JobTypes.lockingP3.ToString()
					|| 
					csr.JobType == CommJob.JobTypes.lockingP3V2.ToString()
					)
				{
					// ueberpruefen, ob die Lockaktion erfolgreich war

					if (csr.Success == 1)
					{
						// The device's own success flag, checked after the communication job
						// itself reported Success == 1.
						CsrLocking csrLock = csr.SpecificData as CsrLocking;
						//wenn das Entsperren erfoglreich war
						if (csrLock.Success)
						{
							// Verify Data besonders behandeln
							if (csrLock.Action == SilFunctions.Actions.verification)
							{
								(navigator as LockUnlockNavigator).verifyData = csrLock;
								string ret = "";
								// A verification result is kept on the navigator and a
								// SimulationStop is sent to the communication job.
								base.onAction("SetCommJobData", @"<SimulationStop/>", ref ret);
							}

							KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
							// Saving the PIN only after a successful action means initPage
							// prefills a PIN that worked last time.
							ks.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgPin.CurrentValue);

							// write parameter protection state to ini
							// 0 = edit off, compare off
							// 1 = edit on,  compare off
							// 3 = edit off, compare on
							int state = 0;
							if (csrLock.Action == SilFunctions.Actions.lockNotSil ||
								csrLock.Action == SilFunctions.Actions.lockNotSil )
								state = 1;

							if (csrLock.Action == SilFunctions.Actions.unlockSil ||
							(int) csrLock.Action == 1000
								)
								state = 3;
							// State 0 writes nothing. For example, unlockSil gives state 3 and the
							// text "/WriteAddInfo <serial> /ParameterProtectionState 3 ", with the
							// serial read from the "Serialnumber" variable.
							if (state != 0)
							{
								string info = "";
								info += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
								info += string.Format("/ParameterProtectionState {0} ", state);
								ks.WriteProtectionState( info);

							}
							// Reached only after the PIN and protection state have been stored.
							onAsyncActionFinished(true);							
						}
						else
						{
							// The page is told the action failed before the message box blocks.
							onAsyncActionFinished(false);
							arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("roland_sId_270"));
						}
					}
					else
					{
						onAsyncActionFinished(false);
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("stefan_sId_248"));
					}
				}

			}
			return "1";
		}

		#region aktuellen Property Handling
		/// <summary>
		/// Marks the field as an error with a tooltip while the input is invalid, and updates the
		/// Bluetooth note on every change, valid or not.
		/// </summary>
		private void sgPin_ValueChanged(object sender, EventArgs e)
		{
			if (!sgPin.ValidateInputFormat())
			{
                sgPin.State = State.Error;
				sgPin.ToolTipStatus =arg.Dictionary.Text("stefan_sId_29"); 
			}
			else 
			{
                sgPin.State = State.Enable;
			}

			bluetoothNoteVisible(sgPin.CurrentValue);
		}




		private void showInfo()
		{
			// The picture is loaded from the Bitmaps folder under the DTM path and is not tied to
			// any PIN or state key.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorLockUnlock");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\",this.viewSettings,arg.Variables ,0,arg.Dictionary,arg.Context);
			pictureArea.Image = pictGen.GetPicture("");
		}

		
		#endregion

		/// <summary>
		/// Hidden in the parameterizationSIL and verifySIL states. Otherwise, for example, a PIN of
		/// "0000" on a device not in the family list shows the note, while "1234" hides it.
		/// </summary>
		private void bluetoothNoteVisible( string pin)
		{
			bool visible = false;
			if (arg.Context.OnlineInfo.LockState ==  DeviceLockStates.parameterizationSIL ||
				arg.Context.OnlineInfo.LockState == DeviceLockStates.verifySIL
				)
			{
				visible = false;
			}
			else
			{
                //Info 2019-06-24 : BlueTooth note is shown only if PIN is 0000
                //Info 2019-06-24 : For local protocols BlueTooth note should be hidden since it make no sence
                if (pin == "0000" && !isNonBleDevice) visible = true;
			}
			this.sgNoteWarning.Visible = visible;
		
		}


		#region aktuellen Layout-Code



		/// <summary>
		/// Moves the four edit controls to the shared left margin and gives them the width computed
		/// from the page width, so they follow resizing.
		/// </summary>
		private void LockUnlockPin_Resize(object sender, EventArgs e)
		{
			this.sgLabelPin.Left = SpecialPage.FieldsMarginLeft;
			this.sgPin.Left = SpecialPage.FieldsMarginLeft;
			this.sgNote1.Left = SpecialPage.FieldsMarginLeft;
			this.sgNoteWarning.Left = SpecialPage.FieldsMarginLeft;

			int w = SpecialPage.EmbeddedControlWidth(this.Width);
			this.sgLabelPin.Width = w;
			this.sgPin.Width = w;
			this.sgNote1.Width = w;
			this.sgNoteWarning.Width = w;
		}


		#endregion

		

		

	}
}
