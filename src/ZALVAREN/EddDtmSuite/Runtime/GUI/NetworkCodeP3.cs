/*
 * Runs an assistant page that asks for a network access code, checks it locally and sends it to
 * the device as an asynchronous job. initPage pre-fills the field from key storage for the
 * connected serial number and runs the checks. Each edit re-validates the code, decides whether
 * the navigator may step forward, and marks that a download is needed. StartAsynchronousAction
 * builds an XML request and passes it to onAction. The result comes back through CallbackMessage,
 * which on success stores the code and on failure hides the communication view, with the state
 * field tying the request to its callback.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class NetworkCodeP3 : AssistentPageBase
{
		private enum States
		{
			uninitialized,
			connecting,
			download,
			ready,
			error
		}


		protected ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private System.Windows.Forms.PictureBox pictureArea;
		private System.Windows.Forms.Label lblPicInfo;
		private NetworkCodeP3.States state;
		/// <summary>
		/// Set by each edit of the code field; while it is false, StartAsynchronousAction sends
		/// nothing and returns false.
		/// </summary>
		private bool downloadRequired;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxPin;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePinInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NetworkCodeP3() : base()
		{
			// This call is required by the Windows.Forms Designer.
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
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.lblPicInfo = new System.Windows.Forms.Label();
			this.sgTextBoxPin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgNotePinInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.lblPicInfo);
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgNotePinInfo);
			this.panelEdit.Controls.Add(this.sgTextBoxPin);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Size = new System.Drawing.Size(592, 280);
			this.panelEdit.Tag = "";
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(592, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 1;
			this.pictureArea.TabStop = false;
			// 
			// lblPicInfo
			// 
			this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
			this.lblPicInfo.Name = "lblPicInfo";
			this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
			this.lblPicInfo.TabIndex = 6;
			this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sgTextBoxPin
			// 
			this.sgTextBoxPin.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.sgTextBoxPin.BlockNo = null;
			this.sgTextBoxPin.CurrentUnit = "";
			this.sgTextBoxPin.CurrentValue = null;
			this.sgTextBoxPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.small;
			this.sgTextBoxPin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Numeric;
			this.sgTextBoxPin.FormatInfo = 6;
			this.sgTextBoxPin.HelpLink = null;
			this.sgTextBoxPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgTextBoxPin.Label = "pin";
			this.sgTextBoxPin.Location = new System.Drawing.Point(24, 40);
			this.sgTextBoxPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgTextBoxPin.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxPin.Name = "sgTextBoxPin";
			this.sgTextBoxPin.Readonly = false;
			this.sgTextBoxPin.Size = new System.Drawing.Size(536, 24);
			this.sgTextBoxPin.State = default(ZALVAREN.EddDtmSuite.sgControls.State);
			this.sgTextBoxPin.TabIndex = 3;
			this.sgTextBoxPin.ToolTip = null;
			this.sgTextBoxPin.ToolTipStatus = null;
			this.sgTextBoxPin.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxPin.ValueForeColor = System.Drawing.SystemColors.ControlText;
			this.sgTextBoxPin.ValueChanged += new EventHandler(this.sgTextBoxPin_ValueChanged);
			// 
			// sgNotePinInfo
			// 
			this.sgNotePinInfo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.sgNotePinInfo.BlockNo = null;
			this.sgNotePinInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Wrong_type;
			this.sgNotePinInfo.HelpLink = null;
			this.sgNotePinInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
			this.sgNotePinInfo.Label = "an den netzwerk-zugangscode gelten ...";
			this.sgNotePinInfo.Location = new System.Drawing.Point(24, 96);
			this.sgNotePinInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NONE;
			this.sgNotePinInfo.MeasValueStatusSymbolInfo = "";
			this.sgNotePinInfo.Name = "sgNotePinInfo";
			this.sgNotePinInfo.Size = new System.Drawing.Size(536, 122);
			this.sgNotePinInfo.State = default(ZALVAREN.EddDtmSuite.sgControls.State);
			this.sgNotePinInfo.TabIndex = 4;
			this.sgNotePinInfo.ToolTip = null;
			this.sgNotePinInfo.ToolTipStatus = null;
			this.sgNotePinInfo.UseAutoLabelHeight = false;
			// 
			// NetworkCodeP3
			// 
			this.Name = "NetworkCodeP3";
			this.Size = new System.Drawing.Size(592, 512);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureArea)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Validation is only the code check, which also sets the field's state and warning tooltip
		/// as a side effect.
		/// </summary>
		public override bool ValidatePage()
		{
			return checkPin();
		}

		
		protected override bool initPage()
		{	
			minimumSize = new System.Drawing.Size(600, 488);
			panelHeader.Visible = false;
			panelPicture.Visible = false;
			labelHeader.Text = arg.Dictionary.Text("Roland_sId_170125_103008");
			sgTextBoxPin.Label = arg.Dictionary.Text("Roland_sId_170125_131106");
			sgNotePinInfo.Label = arg.Dictionary.Text("DammR_sId_240711_081359");
			// Replaces the designer's numeric format so the code is entered masked, as a password.
			sgTextBoxPin.Format = sgControls.Format.Password;

			ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage = new ZALVAREN.EddDtmSuite.Runtime.KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
			// A stored code for the connected serial number is pre-filled; a null or empty result
			// leaves the field unchanged.
			string s = keyStorage.ReadNetworkCode(arg.Context.OnlineInfo.SerialNumber);
			if (s != null && s != "")
			{
				sgTextBoxPin.CurrentValue = s;
			}
			
            // Runs the checks once so the field state and step-forward block match the pre-filled
            // value.
            updateControls();
					
			return true;
		}

		
		public override bool StartAsynchronousAction()
		{
			if (downloadRequired)
			{
				// The request is sent only when the last check left the field in OK state.
				if(sgTextBoxPin.State == sgControls.State.OK)
				{
					//-- dll-data request
					ZALVAREN.EddDtmSuite.Runtime.JobRequestData xmlData = new ZALVAREN.EddDtmSuite.Runtime.JobRequestData();
					XmlDocument doc = new XmlDocument();
					doc.LoadXml("<req mode=\"downloadNetworkCode\"/>");
					// The state must be download before onAction runs, so the matching callback
					// stores the code instead of ignoring it.
					state = States.download;
					doc.DocumentElement.SetAttribute("newPinPw", sgTextBoxPin.CurrentValue);
					xmlData.SpecificData = doc.InnerXml;
					
					string retVal = "";
					onAction("networkCodeP3", xmlData.SpecificData, ref retVal);
					// Only a returned "1" counts as a started action.
					return (retVal == "1");
				}
			}
			return false;
		}


        public override string CallbackMessage(string messageType, object messageData)
		{
			switch(messageType)
			{
				case "ServiceCallback":
				{
					ZALVAREN.EddDtmSuite.Runtime.CommServiceResult csRetVal = messageData as ZALVAREN.EddDtmSuite.Runtime.CommServiceResult;
					// Callbacks for other job types fall through untouched.
					if (csRetVal.JobType == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.networkCodeP3.ToString())
					{
						// A zero Success forces the error branch below, even while a download was
						// pending.
						if (csRetVal.Success == 0)
						{
							if (csRetVal.ErrInfo != null) arg.Context.OnError(csRetVal.ErrInfo.Message);
							state = States.error;
						}
						switch (state)
						{
							case States.download:
								ZALVAREN.EddDtmSuite.Runtime.KeyStorage keyStorage = new ZALVAREN.EddDtmSuite.Runtime.KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
								// Code and protection state are kept under the serial number,
								// which is what initPage reads back on the next visit.
								keyStorage.WriteNetworkCode(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPin.CurrentValue);
								keyStorage.WriteNetworkCodeProtectionState(arg.Context.OnlineInfo.SerialNumber);
								onAsyncActionFinished(true);
								break;
							case States.error:
								hideCommunication();
								break;
						}
					}
				}
					break;
			}
			// Every message type gets "1".
			return "1";
		}

		
		private void checkStepForward()
		{
			// Forward navigation is blocked exactly while the field shows Warning.
			if(sgTextBoxPin.State == sgControls.State.Warning)
				navigator.BlockStepForward = true;
			else
				navigator.BlockStepForward = false;
			onDataChanged();
		}
		
		
		private bool checkPin()
		{
			bool retVal = true;
            if (sgTextBoxPin.CurrentValue != null)
            {
                string pin = sgTextBoxPin.CurrentValue;
                // Length must be 8 to 20 inclusive; for example "abc" (3 characters) fails and the
                // field turns Warning with the tooltip.
                if (pin.Length < 8 || pin.Length > 20)
                    retVal = false;

                try
                {
                    // Every character must come from the pattern's allowed set; an exception while
                    // building or matching also counts as failure.
                    System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9_?!%+\\-&#\\\\.\\\\,$@:;=/()//[{}/\\]\\\\]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (!regEx.IsMatch(pin))
                        retVal = false;
                }
                catch
                {
                    retVal = false;
                }
                if (retVal && sgTextBoxPin.CurrentValue != "")
                {
                    sgTextBoxPin.State = sgControls.State.OK;
                }
                else
                {
                    sgTextBoxPin.State = sgControls.State.Warning;
                    sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("stefan_sId_29");
                }
            }
            else
            {
                // A null value fails without setting the tooltip, unlike the branch above.
                retVal = false;
                sgTextBoxPin.State = sgControls.State.Warning;
            }
			return retVal;
		}

		
		private void updateControls()
		{
            // onDataChanged runs both inside checkStepForward and after it, so listeners are
            // notified twice.
            checkPin();
			checkStepForward();
			onDataChanged();
		}

		
		private void sgTextBoxPin_ValueChanged(object sender, EventArgs e)
		{
			if(!checkPin())
			{
				sgTextBoxPin.State = sgControls.State.Warning;
				sgTextBoxPin.ToolTipStatus = arg.Dictionary.Text("stefan_sId_29");
			}
			else
			{
				sgTextBoxPin.State = sgControls.State.OK;
			}
            checkStepForward();
			updateControls();
			// Set after the checks, so even an invalid edit marks a download as needed; the
			// OK-state test in StartAsynchronousAction still holds it back.
			downloadRequired = true;
		}

		
	}
}
