/*
 * Provides the wizard page that switches the DTM operating password on or off, rates the strength
 * of the entered password and sends the change to the device. initPage fills the labels and
 * picture, loads the stored user PIN for the device serial number, and sets the checkbox from the
 * PasswordActivated variable. Each edit of the checkbox or password re-runs enabling, length
 * checking, strength rating and the forward-step check, and marks a download as required.
 * StartAsynchronousAction then sends a vvoPassword download request. On the matching result,
 * CallbackMessage stores or deletes the PIN, updates PasswordActivated and the protection state,
 * and reports the action as finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Teilassistent für den Zugriffsschutz der DTM-Bedienung
    /// </summary>
    public class AccessProtectionDtm : AssistentPageBase
    {
        /// <summary>
        /// Status für Herunterladen
        /// </summary>
        enum States { uninitialized, connecting, download, ready, error }

        /// <summary>
        /// Gibt an, ob das Herunterladen der Einstellungen erforderlich ist
        /// </summary>
        bool downloadRequired;
        /// <summary>
        /// Instanz der Funktionsklasse
        /// </summary>
        MetScanPrMethods func = new MetScanPrMethods();
        /// <summary>
        /// Code des PictureGenerators
        /// </summary>
        protected PictureGenerator pictGen;
        /// <summary>
        /// PIN last read from or written to the key storage. It is sent as oldVvoPw along with a
        /// new password and is replaced after a successful download with the box checked.
        /// </summary>
        private string oldVvoPw = "";
        /// <summary>
        /// Status für Herunterladen
        /// </summary>
        private States state;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label lblPicInfo;
        private sgTextBox sgTextBoxSafety;
        private sgNote sgNoteDtmInfo;
        private sgCheckbox sgCheckboxDtmActivated;
        private sgTextBox sgTextBoxPwDtm;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AccessProtectionDtm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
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
        /// Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgNoteDtmInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxPwDtm = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgCheckboxDtmActivated = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
            this.sgTextBoxSafety = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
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
            this.panelEdit.Controls.Add(this.sgTextBoxSafety);
            this.panelEdit.Controls.Add(this.sgNoteDtmInfo);
            this.panelEdit.Controls.Add(this.sgTextBoxPwDtm);
            this.panelEdit.Controls.Add(this.sgCheckboxDtmActivated);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 272);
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
            // sgNoteDtmInfo
            // 
            this.sgNoteDtmInfo.ErrorTypes = ((ZALVAREN.EddDtmSuite.sgControls.ErrorType)(0));
            this.sgNoteDtmInfo.HelpLink = null;
            this.sgNoteDtmInfo.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgNoteDtmInfo.Label = null;
            this.sgNoteDtmInfo.Location = new System.Drawing.Point(24, 136);
            this.sgNoteDtmInfo.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgNoteDtmInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteDtmInfo.Name = "sgNoteDtmInfo";
            this.sgNoteDtmInfo.Size = new System.Drawing.Size(560, 56);
            this.sgNoteDtmInfo.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgNoteDtmInfo.TabIndex = 7;
            this.sgNoteDtmInfo.ToolTip = null;
            this.sgNoteDtmInfo.ToolTipStatus = null;
            // 
            // sgTextBoxPwDtm
            // 
            this.sgTextBoxPwDtm.CurrentUnit = null;
            this.sgTextBoxPwDtm.CurrentValue = null;
            this.sgTextBoxPwDtm.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxPwDtm.Format = ZALVAREN.EddDtmSuite.sgControls.Format.PasswordString;
            this.sgTextBoxPwDtm.FormatInfo = 0;
            this.sgTextBoxPwDtm.HelpLink = null;
            this.sgTextBoxPwDtm.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgTextBoxPwDtm.Label = null;
            this.sgTextBoxPwDtm.Location = new System.Drawing.Point(24, 56);
            this.sgTextBoxPwDtm.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgTextBoxPwDtm.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPwDtm.Name = "sgTextBoxPwDtm";
            this.sgTextBoxPwDtm.Readonly = false;
            this.sgTextBoxPwDtm.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxPwDtm.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgTextBoxPwDtm.TabIndex = 6;
            this.sgTextBoxPwDtm.ToolTip = null;
            this.sgTextBoxPwDtm.ToolTipStatus = null;
            this.sgTextBoxPwDtm.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxPwDtm.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxPwDtm.ValueChanged += new System.EventHandler(this.sgTextBoxPwDtm_ValueChanged);
            // 
            // sgCheckboxDtmActivated
            // 
            this.sgCheckboxDtmActivated.CurrentValue = false;
            this.sgCheckboxDtmActivated.HelpLink = null;
            this.sgCheckboxDtmActivated.Indent = ((ZALVAREN.EddDtmSuite.sgControls.Indent)(0));
            this.sgCheckboxDtmActivated.Label = null;
            this.sgCheckboxDtmActivated.Location = new System.Drawing.Point(24, 24);
            this.sgCheckboxDtmActivated.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgCheckboxDtmActivated.MeasValueStatusSymbolInfo = "";
            this.sgCheckboxDtmActivated.Name = "sgCheckboxDtmActivated";
            this.sgCheckboxDtmActivated.Size = new System.Drawing.Size(560, 24);
            this.sgCheckboxDtmActivated.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgCheckboxDtmActivated.TabIndex = 5;
            this.sgCheckboxDtmActivated.ToolTip = null;
            this.sgCheckboxDtmActivated.ToolTipStatus = null;
            this.sgCheckboxDtmActivated.ValueChanged += new System.EventHandler(this.sgCheckboxDtmActivated_ValueChanged);
            // 
            // sgTextBoxSafety
            // 
            this.sgTextBoxSafety.BackColor = System.Drawing.SystemColors.Control;
            this.sgTextBoxSafety.CurrentUnit = null;
            this.sgTextBoxSafety.CurrentValue = null;
            this.sgTextBoxSafety.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxSafety.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxSafety.FormatInfo = 0;
            this.sgTextBoxSafety.HelpLink = null;
            this.sgTextBoxSafety.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
            this.sgTextBoxSafety.Label = null;
            this.sgTextBoxSafety.Location = new System.Drawing.Point(24, 88);
            this.sgTextBoxSafety.MeasValueStatus = ((ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol)(0));
            this.sgTextBoxSafety.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSafety.Name = "sgTextBoxSafety";
            this.sgTextBoxSafety.Readonly = false;
            this.sgTextBoxSafety.Size = new System.Drawing.Size(560, 24);
            this.sgTextBoxSafety.State = ((ZALVAREN.EddDtmSuite.sgControls.State)(0));
            this.sgTextBoxSafety.TabIndex = 9;
            this.sgTextBoxSafety.TabStop = false;
            this.sgTextBoxSafety.ToolTip = null;
            this.sgTextBoxSafety.ToolTipStatus = null;
            this.sgTextBoxSafety.ValueBackColor = System.Drawing.SystemColors.Window;
            this.sgTextBoxSafety.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // AccessProtectionDtm
            // 
            this.Name = "AccessProtectionDtm";
            this.Size = new System.Drawing.Size(592, 504);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region public override bool ValidatePage()
        /// <summary>
        /// Validiere die Seite; prüft, ob alle Eingabefelder gültig sind
        /// </summary>
        public override bool ValidatePage()
        {
            // Always accepts; moving forward is gated instead by checkStepForward through
            // navigator.BlockStepForward.
            return true;
        }
        #endregion ValidatePage()

        #region protected override bool initPage()
        /// <summary>
        /// Initialisiere die Anzeige
        /// </summary>
        /// <returns>Wahrheitswert, der ausdrückt, ob die Initialisierung erfolgreich war</returns>
        protected override bool initPage()
        {
            minimumSize = new Size(600, 488);
            panelHeader.Visible = true;
            labelHeader.Text = arg.Dictionary.Text("Editor_sId_150519_132828") + "            (" + arg.Dictionary.Text("Editor_sId_150521_082125") + ")";
            sgCheckboxDtmActivated.Label = arg.Dictionary.Text("Editor_sId_150520_100543");
            sgTextBoxPwDtm.Label = arg.Dictionary.Text("30123");
            sgTextBoxSafety.Label = arg.Dictionary.Text("Editor_sId_150520_100716");
            sgNoteDtmInfo.Label = arg.Dictionary.Text("Editor_sId_150520_102133");
            sgTextBoxSafety.SetTextAlign(System.Windows.Forms.HorizontalAlignment.Center);

            showInfo();

            // Only a value of exactly 1 checks the box; any other value leaves it unchecked.
            if (arg.Variables.GetVariable("PasswordActivated").ValueInt == 1)
                sgCheckboxDtmActivated.CurrentValue = true;
            else
                sgCheckboxDtmActivated.CurrentValue = false;

            // The stored PIN is looked up per device serial number, and a missing entry becomes an
            // empty field.
            KeyStorage keyStor = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            string vvoPasswd = keyStor.ReadDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
            if (vvoPasswd == null)
                vvoPasswd = "";
            if (vvoPasswd != null)
            {
                sgTextBoxPwDtm.CurrentValue = vvoPasswd;
                oldVvoPw = vvoPasswd;
            }
            // These calls must follow loading the PIN, since all three read the password field; an
            // empty password with the box checked blocks the forward step from the start.
            enablePwDtm();
            setSafetyValue();
            checkStepForward();

            return true;
        }
        #endregion initPage()

        #region public override bool StartAsynchronousAction()
        /// <summary>
        /// Starte die nächste Aktion
        /// </summary>
        /// <returns>true: Erfolgreich</returns>
        public override bool StartAsynchronousAction()
        {
            // With no edit since the page opened, nothing is sent and false is returned.
            if (downloadRequired)
            {
                state = States.download;
                JobRequestData jr = new JobRequestData();
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml("<req mode=\"download\"/>");
                // When checked, a new password and the previous PIN are added only if the field is
                // neither empty nor "******"; savePw is set either way. When unchecked, an empty
                // newVvoPw is sent.
                if (sgCheckboxDtmActivated.CurrentValue)
                {
                    if (sgTextBoxPwDtm.CurrentValue != "******" && sgTextBoxPwDtm.CurrentValue != "")
                    {
                        doc.DocumentElement.SetAttribute("newVvoPw", sgTextBoxPwDtm.CurrentValue);
                        doc.DocumentElement.SetAttribute("oldVvoPw", oldVvoPw);
                    }
                    doc.DocumentElement.SetAttribute("savePw", "1");
                }
                else
                {
                    doc.DocumentElement.SetAttribute("newVvoPw", "");
                    doc.DocumentElement.SetAttribute("savePw", "1");
                }
                jr.SpecificData = doc.InnerXml;
                string strError = "";

                // onAction fills strError, and only "1" counts as a started action; the outcome
                // arrives later through CallbackMessage.
                onAction("vvoPassword", jr.SpecificData, ref strError);
                return strError == "1";
            }
            else
            {
                return false;
            }
        }
        #endregion StartAsynchronousAction()

        #region public override string CallbackMessage(string messageType, object messageData)
        /// <summary>
        /// Überprüfe und verarbeite Nachricht ausgelöst von anderen Seiten
        /// </summary>
        /// <param name="messageType">Message type</param>
        /// <param name="messageData">Message data</param>
        /// <returns>Return value</returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Results of other job types return "0"; messages that are not a CommServiceResult,
            // and every handled result, return "1".
            if (messageData is CommServiceResult)
            {
                CommServiceResult commResult = messageData as CommServiceResult;
                if (commResult == null)
                    return "0";
                if (commResult.JobType != "vvoPassword")
                    return "0";
                // A failed result reports its error text if present and switches to error. The
                // download branch below is then skipped and the communication display is hidden.
                if (commResult.Success == 0)
                {
                    if (commResult.ErrInfo != null)
                        arg.Context.OnError(commResult.ErrInfo.Message);
                    state = States.error;
                }
                switch (state)
                {
                    case States.uninitialized:
                        break;
                    // Reached only after StartAsynchronousAction set download and the device
                    // reported success.
                    case States.download:
                        int protectionValue = 0;
                        KeyStorage keyStor = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                        // Example: with the box checked and password X, X is stored as the PIN for
                        // the serial number, PasswordActivated becomes 1 and the protection value
                        // 1. With the box unchecked, the PIN is deleted, PasswordActivated becomes
                        // 0 and the protection value 3.
                        if (sgCheckboxDtmActivated.CurrentValue)
                        {
                            arg.Variables.GetVariable("PasswordActivated").ValueInt = 1;
                            protectionValue = 1;
                            keyStor.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, sgTextBoxPwDtm.CurrentValue);
                            oldVvoPw = sgTextBoxPwDtm.CurrentValue;
                        }
                        else
                        {
                            arg.Variables.GetVariable("PasswordActivated").ValueInt = 0;
                            protectionValue = 3;
                            keyStor.DeleteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber);
                        }
                        // Builds a switch-style string such as "/WriteAddInfo <serial>
                        // /ParameterProtectionState 1 ", with a trailing space after each value.
                        string parameter = "";
                        parameter += string.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                        parameter += string.Format("/ParameterProtectionState {0} ", protectionValue);
                        keyStor.WriteProtectionState(parameter);

                        // Clears any error marking. In the ready state, later results fall through
                        // without action.
                        sgTextBoxPwDtm.State = default(State);
                        state = States.ready;
                        onDataChanged();
                        onAsyncActionFinished(true);
                        break;
                    case States.ready:
                        break;
                    case States.error:
                        hideCommunication();
                        break;
                }
            }
            return "1";
        }
        #endregion CallbackMessage(string messageType, object messageData)

        #region private void showInfo()
        /// <summary>
        /// Lade Grafik
        /// </summary>
        private void showInfo()
        {
            // The picture generator is chosen by name and reads its bitmaps from the Bitmaps
            // folder under the DTM path.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAccessProtectionMet");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            pictureArea.Image = pictGen.GetPicture("");
        }
        #endregion showInfo()

        #region private void setSafetyValue()
        /// <summary>
        /// Sicherheitsstufe für das eingegebene Passwort setzen
        /// </summary>
        private void setSafetyValue()
        {
            // A null password keeps 0 and so lands in the lowest band.
            int safetyValue = 0;
            string pw = sgTextBoxPwDtm.CurrentValue;
            if (pw != null)
            {
                pw = pw.Trim();
                int len = pw.Length;
                bool lowCharFound = false;
                bool uppCharFound = false;
                bool digitFound = false;
                bool specialCharFound = false;

                for (int i = 0; i < len; i++)
                {
                    if (Char.IsLower(pw[i]))
                        lowCharFound = true;
                    // An uppercase letter counts only after the first position, so a password
                    // whose only capital is its first character scores as having none.
                    if (Char.IsUpper(pw[i]) && i >= 1)
                        uppCharFound = true;
                }
                if (pw.IndexOfAny(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' }) != -1)
                    digitFound = true;
                if (pw.IndexOfAny(new char[] { ',', '.', ';', ':', ':', '_', '=', '\\', '(', ')','*', '+', '|', '\"', '$', '@', '#', '£', '§', '%', '&', '/', '{', '}', '[', ']', '!', '^', '?', '´', '`', '\'', '~' }) != -1)
                    specialCharFound = true;

                // Starts from 100, then subtracts 5 for each character short of 10 and 20 for each
                // missing class. Example: "abc12" gives 100 - 25 - 20 (no upper) - 20 (no special)
                // = 35. "Secret#2024x" has its only capital at position 0, so it scores 100 - 20 =
                // 80.
                safetyValue = 100;
                if (len < 10)
                    safetyValue -= (10 - len) * 5;
                if (!lowCharFound)
                    safetyValue -= 20;
                if (!uppCharFound)
                    safetyValue -= 20;
                if (!digitFound)
                    safetyValue -= 20;
                if (!specialCharFound)
                    safetyValue -= 20;
            }
            // Bands: above 89 is green, 71 to 89 yellow, and anything lower red. So "Secret#2024x"
            // at 80 is yellow, and an empty password, at 100 - 50 - 80 = -30, is red.
            if (safetyValue > 89)
            {
                sgTextBoxSafety.CurrentValue = arg.Dictionary.Text("1558");
                sgTextBoxSafety.ValueBackColor = Color.Green;
            }
            else if (safetyValue > 70)
            {
                sgTextBoxSafety.CurrentValue = arg.Dictionary.Text("Editor_sId_150520_101144");
                sgTextBoxSafety.ValueBackColor = Color.Yellow;
            }
            else
            {
                sgTextBoxSafety.CurrentValue = arg.Dictionary.Text("1557");
                sgTextBoxSafety.ValueBackColor = Color.Red;
            }
        }
        #endregion setSafetyValue()

        #region private void checkValues()
        /// <summary>
        /// Überprüfung der eingegebenen Werte
        /// </summary>
        private void checkValues()
        {
            // The trimmed length must be 6 to 20. Outside that range the field is marked as error,
            // with a tooltip giving both limits.
            if (sgCheckboxDtmActivated.CurrentValue)
            {
                string pw = sgTextBoxPwDtm.CurrentValue;
                if (pw != null)
                {
                    pw = pw.Trim();
                    if (pw.Length < 6)
                        sgTextBoxPwDtm.State = State.Error;
                    else if (pw.Length > 20)
                        sgTextBoxPwDtm.State = State.Error;
                    else
                        sgTextBoxPwDtm.State = State.Normal;
                    if (sgTextBoxPwDtm.State == State.Error)
                        sgTextBoxPwDtm.ToolTipStatus = arg.Dictionary.Text("Editor_sId_150520_110512", "6", "20");
                }
            }
            else
            {
                // Unchecking the box empties the password field.
                sgTextBoxPwDtm.CurrentValue = "";
            }
        }
        #endregion checkValues()

        #region private void enablePwDtm()
        /// <summary>
        /// Aktiviere Controls
        /// </summary>
        private void enablePwDtm()
        {
            // The strength field is shown only while the password is neither empty nor "******".
            if (sgCheckboxDtmActivated.CurrentValue)
            {
                sgTextBoxPwDtm.Enabled = true;
                if (sgTextBoxPwDtm.CurrentValue == "" || sgTextBoxPwDtm.CurrentValue == "******")
                    sgTextBoxSafety.Visible = false;
                else
                    sgTextBoxSafety.Visible = true;
            }
            else
            {
                // Deactivation also resets the field state, so an earlier length error no longer
                // blocks the forward step.
                sgTextBoxPwDtm.Enabled = false;
                sgTextBoxSafety.Visible = false;
                sgTextBoxPwDtm.State = default(State);
            }
        }
        #endregion enablePwDtm()

        #region eventhandler
        /// <summary>
        /// PwDtm value changed
        /// </summary>
        /// <param name="sender">Object that invokes</param>
        /// <param name="e">Generates event parameter</param>
        private void sgTextBoxPwDtm_ValueChanged(object sender, EventArgs e)
        {
            // Order matters: enablePwDtm and checkValues set the field state that checkStepForward
            // reads. Setting downloadRequired lets StartAsynchronousAction send the change.
            enablePwDtm();
            checkValues();
            setSafetyValue();
            checkStepForward();
            downloadRequired = true;
        }

        /// <summary>
        /// sgCheckboxDtmActivated value changed
        /// </summary>
        /// <param name="sender">Object that invokes</param>
        /// <param name="e">Generates event parameter</param>
        private void sgCheckboxDtmActivated_ValueChanged(object sender, EventArgs e)
        {
            // Same sequence as for the password field, so toggling the box alone also marks a
            // download as required.
            enablePwDtm();
            checkValues();
            setSafetyValue();
            checkStepForward();
            downloadRequired = true;
        }
        #endregion eventhandler

        /// <summary>
        /// Blocks the wizard's forward step while the password field is in error, or is empty with
        /// the box checked, then signals a data change.
        /// </summary>
        private void checkStepForward()
        {
            if (sgTextBoxPwDtm.State == State.Error || (sgTextBoxPwDtm.CurrentValue == "" && sgCheckboxDtmActivated.CurrentValue))
                navigator.BlockStepForward = true;
            else
                navigator.BlockStepForward = false;
            onDataChanged();
        }
    }
}
