/*
 * Assistant page for enabling remote access and editing its pre-shared key, talking to the device
 * through asynchronous "vvoPassword" jobs. initPage reads "PskEnabled" into the checkbox, sets
 * state to connecting and sends an uploadPsk request. CallbackMessage then fills the key box from
 * the returned CsrVvoPassword. Edits set downloadRequired, and StartAsynchronousAction sends a
 * downloadPsk request carrying the new key and enabled flag. It switches state to download, so
 * that the callback stores the key locally and finishes the action.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// assistent page for enabling the remote access and setting its pre-shared key.
	/// </summary>
	public class AccessProtectionRemote : AssistentPageBase
	{
        /// <summary>
        /// Set by either control's change handler; StartAsynchronousAction sends a download only
        /// while it is true.
        /// </summary>
        private bool downloadRequired;
        /// <summary>
        /// Set before each request is sent, so that CallbackMessage can tell an upload reply
        /// (connecting) from a download reply (download). A failed result overrides it with error.
        /// </summary>
        private States state = States.uninitialized;       // state for async access
        protected PictureGenerator pictGen;
        private PictureBox pictureArea;
        private Label lblPicInfo;

        private sgCheckbox sgCheckboxDtmActivated;
        private sgTextBox sgTextBoxPsk;
        private sgNote sgNoteRemoteInfo;

        enum States
        {
            uninitialized,
            connecting,
            download,
            ready,
            error
        }

        /// <summary>
        /// Holds the reply data taken from the callback while in the connecting state.
        /// </summary>
        CsrVvoPassword sr;
        MetScanPrMethods func = new MetScanPrMethods();

		private System.ComponentModel.Container components = null;

		public AccessProtectionRemote()
		{
			InitializeComponent();
        }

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
            this.sgTextBoxPsk = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgCheckboxDtmActivated = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgNoteRemoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteRemoteInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxPsk);
            this.panelEdit.Controls.Add(this.sgCheckboxDtmActivated);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 264);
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
            // sgTextBoxPsk
            // 
            this.sgTextBoxPsk.CurrentUnit = null;
            this.sgTextBoxPsk.CurrentValue = null;
            this.sgTextBoxPsk.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgTextBoxPsk.Format = ZALVAREN.EddDtmSuite.sgControls.Format.CharsAlphaNumeric_P;
            this.sgTextBoxPsk.FormatInfo = 24;
            this.sgTextBoxPsk.HelpLink = null;
            this.sgTextBoxPsk.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NestedLevel;
            this.sgTextBoxPsk.Label = null;
            this.sgTextBoxPsk.Location = new System.Drawing.Point(16, 56);
            this.sgTextBoxPsk.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgTextBoxPsk.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPsk.Name = "sgTextBoxPsk";
            this.sgTextBoxPsk.Readonly = false;
            this.sgTextBoxPsk.Size = new System.Drawing.Size(576, 24);
            this.sgTextBoxPsk.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPsk.TabIndex = 8;
            this.sgTextBoxPsk.ToolTip = null;
            this.sgTextBoxPsk.ToolTipStatus = null;
            this.sgTextBoxPsk.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPsk.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPsk.ValueChanged += new System.EventHandler(sgTextBoxPsk_ValueChanged);
            // 
            // sgCheckboxDtmActivated
            // 
            this.sgCheckboxDtmActivated.CurrentValue = false;
            this.sgCheckboxDtmActivated.HelpLink = null;
            this.sgCheckboxDtmActivated.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgCheckboxDtmActivated.Label = null;
            this.sgCheckboxDtmActivated.Location = new System.Drawing.Point(16, 24);
            this.sgCheckboxDtmActivated.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgCheckboxDtmActivated.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxDtmActivated.Name = "sgCheckboxDtmActivated";
            this.sgCheckboxDtmActivated.Size = new System.Drawing.Size(576, 24);
            this.sgCheckboxDtmActivated.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgCheckboxDtmActivated.TabIndex = 7;
            this.sgCheckboxDtmActivated.ToolTip = null;
            this.sgCheckboxDtmActivated.ToolTipStatus = null;
            this.sgCheckboxDtmActivated.ValueChanged += new System.EventHandler(sgCheckboxDtmActivated_ValueChanged);
            // 
            // sgNoteRemoteInfo
            // 
            this.sgNoteRemoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteRemoteInfo.HelpLink = null;
            this.sgNoteRemoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteRemoteInfo.Label = null;
            this.sgNoteRemoteInfo.Location = new System.Drawing.Point(16, 96);
            this.sgNoteRemoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
            this.sgNoteRemoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteRemoteInfo.Name = "sgNoteRemoteInfo";
            this.sgNoteRemoteInfo.Size = new System.Drawing.Size(576, 56);
            this.sgNoteRemoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteRemoteInfo.TabIndex = 9;
            this.sgNoteRemoteInfo.ToolTip = null;
            this.sgNoteRemoteInfo.ToolTipStatus = null;
            // 
            // AccessProtectionRemote
            // 
            this.Name = "AccessProtectionRemote";
            this.Size = new System.Drawing.Size(592, 496);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
		#endregion

        // to be redefined in derived class:
        public override Boolean ValidatePage()
        {
            // Leaving the page is refused with a dictionary message box when the key text fails
            // the format set in initPage.
            if (sgTextBoxPsk.ValidateInputFormat() == false)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Dev2_sId_29"));
                return false;
            }

            return true;
        }

        // to be redefined in derived class
        protected override Boolean initPage()
        {
            minimumSize = new Size(600, 488);

            panelHeader.Visible = true;
            labelHeader.Text = arg.Dictionary.Text("Dev1_sId_150519_133705") + "            (" + 
                                arg.Dictionary.Text("Dev1_sId_150521_082331") + ")";

            // Sets the format that ValidateInputFormat checks in ValidatePage and on every key
            // edit.
            sgTextBoxPsk.Format = Format.CharsAlphaNumeric_P;
            sgTextBoxPsk.FormatInfo = 24;

            sgCheckboxDtmActivated.Label = arg.Dictionary.Text("Dev1_sId_150520_131555");
            sgTextBoxPsk.Label = arg.Dictionary.Text("Dev1_sId_150520_131659");
            sgNoteRemoteInfo.Label = arg.Dictionary.Text("Dev1_sId_150528_143751");

            // Only the exact string "0" leaves the box unticked; any other text ticks it.
            if (arg.Variables.GetVariable("PskEnabled").ValueStr == "0")
                sgCheckboxDtmActivated.CurrentValue = false;
            else
                sgCheckboxDtmActivated.CurrentValue = true;

            enablePwRemote();
            showInfo();

            // state must be connecting before onAction, so that the reply arriving in
            // CallbackMessage is read as the upload result. The response string here is not used.
            state = States.connecting;
            string request = "<req mode=\"uploadPsk\"/>";
            string response = "";
            onAction("vvoPassword", request, ref response);

            return true;
        }

        public override bool StartAsynchronousAction()
        {
            if (downloadRequired)
            {
                // A download is sent only if an edit happened and at least one control is still
                // Modified. Otherwise false is returned and no request is made.
                if (sgTextBoxPsk.State == State.Modified ||
                    sgCheckboxDtmActivated.State == State.Modified)
                {
                    JobRequestData sra = new JobRequestData();
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml("<req mode=\"downloadPsk\"/>");
                    state = States.download;
                    // The request carries the current key text as newPskPw and the checkbox as
                    // enabledPskPw "1" or "0", e.g. <req mode="downloadPsk" newPskPw="…"
                    // enabledPskPw="1"/>.
                    xml.DocumentElement.SetAttribute("newPskPw", sgTextBoxPsk.CurrentValue);

                    if (sgCheckboxDtmActivated.CurrentValue == true)
                        xml.DocumentElement.SetAttribute("enabledPskPw", "1");
                    else
                        xml.DocumentElement.SetAttribute("enabledPskPw", "0");

                    sra.SpecificData = xml.InnerXml;

                    string response = "";
                    onAction("vvoPassword", sra.SpecificData, ref response);

                    // Returns true only when the immediate response is "1". The download case of
                    // CallbackMessage later calls onAsyncActionFinished.
                    return (response == "1");
                }
            }

            return false;
        }

        public override string CallbackMessage(string messageType, object messageData)
        {
            // check if this is a vvoPassword callback.

            if (messageData is CommServiceResult)
            {
                // Messages that are not CommServiceResult, or not vvoPassword jobs, return "0";
                // every other message returns "1".
                CommServiceResult result = messageData as CommServiceResult;
                if (result == null)
                    return "0";

                if (result.JobType != "vvoPassword")
                    return "0";

                // A failed result reports its error text when present and forces the error state.
                // The switch below then hides communication instead of reading the data.
                if (result.Success == 0)
                {
                    if (result.ErrInfo != null)
                        arg.Context.OnError(result.ErrInfo.Message);

                    state = States.error;
                }

                switch (state)
                {
                    case States.uninitialized:
                        break;

                    case States.connecting:
                        sr = result.SpecificData as CsrVvoPassword;

                        // An empty key from the device clears the box and unticks the checkbox.
                        // Otherwise the box shows the key and the checkbox keeps the value set in
                        // initPage.
                        if (sr.PwPsk == "")
                        {
                            sgTextBoxPsk.CurrentValue = "";
                            sgCheckboxDtmActivated.CurrentValue = false;
                        }
                        else
                            sgTextBoxPsk.CurrentValue = sr.PwPsk;
                        break;

                    case States.download:
                        // The key just sent is written to a key store at the client tools path
                        // under the device serial number. The async action is then signalled as
                        // succeeded.
                        KeyStorage key = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);

                        key.WriteTcpIpPsk(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPsk.CurrentValue);

                        base.onAsyncActionFinished(true);
                        break;

                    case States.ready:
                        break;

                    case States.error:        // error
                        hideCommunication();
                        break;
                }
            }

            return "1";
        }

        /// <summary>
        /// shows the information picture
        /// </summary>
        private void showInfo()
        {
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccessProtectionMet");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }

        /// <summary>
        /// sets the state of the PskPw-field
        /// </summary>
        private void enablePwRemote()
        {
            // The key field is editable only when remote access is ticked and the user is
            // ServiceEbene2; for any other user it stays disabled.
            if (sgCheckboxDtmActivated.CurrentValue == true && arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2)
                sgTextBoxPsk.Enabled = true;
            else
                sgTextBoxPsk.Enabled = false;
        }

        void sgTextBoxPsk_ValueChanged(object sender, EventArgs e)
        {
            // Empty or badly formatted text turns the box Red, which blocks the next step. Valid
            // text is marked Modified, which lets StartAsynchronousAction send it.
            if (sgTextBoxPsk.ValidateInputFormat() && sgTextBoxPsk.CurrentValue != "")
                sgTextBoxPsk.State = State.Modified;
            else
                sgTextBoxPsk.State = State.Red;

            checkStepForward();
            downloadRequired = true;
        }

        void sgCheckboxDtmActivated_ValueChanged(object sender, EventArgs e)
        {
            // Mirrors the checkbox into PskEnabled and flags a download. enablePwRemote then
            // applies the user rule to the key field again.
            if (sgCheckboxDtmActivated.CurrentValue == true)
                arg.Variables.GetVariable("PskEnabled").ValueInt = 1;
            else
                arg.Variables.GetVariable("PskEnabled").ValueInt = 0;

            sgCheckboxDtmActivated.State = State.Modified;

            downloadRequired = true;
            enablePwRemote();
        }

        void checkStepForward()
        {           
            // Only a Red key box blocks stepping forward; onDataChanged reports the edit either
            // way.
            if (sgTextBoxPsk.State == State.Red)
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;

            this.onDataChanged();
        }
	}
}
