/*
 * Holds what a DTM learns from its host: the container reference, the system tag sent with every
 * container call, a GUI label, start options and a dialog flag. Error reporting and the
 * message-box helpers go through the container when it supports the needed interface, sending an
 * FDT user-message XML. They fall back to a Windows MessageBox when the container lacks that
 * interface, fails, or gives an unusable answer. Static helpers store the language id and a PIN
 * flag per vendor in the registry and in a DTM.xml file, swallowing most failures.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Objects with information from outside
    /// </summary>
    public class EnvironmentSpecificContext
    {
        /// <summary>
        /// Assigned by the host. DtmEvents and FdtTopology are casts of this one object, so it must
        /// be set before they give anything but null.
        /// </summary>
        private IFdtContainer fdtContainer;
        /// <summary>
        /// Passed as the first argument to every container call and used as the prefix of debug
        /// output.
        /// </summary>
        private string dtmSystemTag;
        /// <summary>
        /// Caption used by the shorter message-box overloads.
        /// </summary>
        private string systemGuiLabel;
        private bool privateDialogEnabled;
        private DtmStartOptions startOptions;

        public EnvironmentSpecificContext()
        {
            // Never null after construction, so CheckServiceRecordPathAccess can read StartOptions
            // at once unless a caller assigns null.
            startOptions = new DtmStartOptions();
        }

        /// <summary>
        /// The start options used for application startup
        /// </summary>
        public DtmStartOptions StartOptions
        {
            get
            {
                return startOptions;
            }
            set
            {
                startOptions = value;
            }
        }

        /// <summary>
        /// The dtmSystemTag used in each FDT function invokation
        /// </summary>
        public string DtmSystemTag
        {
            get
            {
                return dtmSystemTag;
            }
            set
            {
                dtmSystemTag = value;
            }
        }

        /// <summary>
        /// Object with reference to the IFdtContainer interface
        /// </summary>
        [XmlIgnore()]
        public IFdtContainer FdtContainer
        {
            get
            {
                return fdtContainer;
            }
            set
            {
                fdtContainer = value;
            }
        }

        /// <summary>
        /// Object with references to the IDtmEvents interface
        /// </summary>
        [XmlIgnore()]
        public IDtmEvents DtmEvents
        {
            get
            {
                try
                {
                    // A container lacking IDtmEvents throws InvalidCastException, which the catch
                    // turns into null; a null container casts to null without throwing.
                    return (IDtmEvents)fdtContainer;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Object with references to the IFdtTopology interface
        /// </summary>
        [XmlIgnore()]
        public IFdtTopology FdtTopology
        {
            get
            {
                try
                {
                    // Same cast-or-null rule as DtmEvents, for the topology interface.
                    return (IFdtTopology)fdtContainer;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// OnError provides a central method for error message publishing
        /// The connected container is notified by calling OnErrorMessage
        /// For debuging reasons it will be written to the debug console
        /// </summary>
        /// <param name="message"></param>
        public void OnError(String message)
        {
            // Only a non-null container is asked. If it lacks IDtmEvents, DtmEvents is null and
            // the resulting exception is swallowed, as is any failure of OnErrorMessage itself.
            if (fdtContainer != null)
            {
                try
                {
                    DtmEvents.OnErrorMessage(DtmSystemTag, message);
                }
                catch
                {
                }
            }
            // Written in every case, container or not, e.g. "tag:message" under the category
            // OnError.
            System.Diagnostics.Debug.WriteLine(DtmSystemTag + ":" + message, "OnError");
        }

        public string SystemGuiLabel
        {
            get
            {
                return systemGuiLabel;
            }
            set
            {
                systemGuiLabel = value;
            }
        }

        public bool PrivateDialogEnabled
        {
            get
            {
                return privateDialogEnabled;
            }
            set
            {
                privateDialogEnabled = value;
            }
        }

        /// <summary>
        /// Replaces the MessageBox.Show function.
        /// The original MessageBox.Show function can be used within DTMs by deleting the two functions below.
        /// The implementation of the DTM GUI is almost identical to the FDT user dialog, only the Windows message box is used for the implementation.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Static and independent of the container: it always shows the plain Windows message
            // box.
            return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// This function includes the above functionality. 
        /// Within a DTM all call to MessageBox.Show should be replaced by FdtMessageBox which behaves exactly like the original Show function.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public DialogResult FdtMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Values for the three attributes of the FDTUserMessage element, filled by the
            // mappings below; a value that no case sets stays empty in the XML.
            string messageButtons = string.Empty;
            string messageType = string.Empty;
            string messageDefault = string.Empty;

            #region Transfer FDT message box buttons
            // Stop and Error share Hand's value, Warning shares Exclamation's and Information
            // shares Asterisk's, so they land in those cases; None and anything else become
            // messageInformation.
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    messageType = "messageStop";
                    break;
                case MessageBoxIcon.Exclamation:
                    messageType = "messageExclamation";
                    break;
                case MessageBoxIcon.Asterisk:
                    messageType = "messageInformation";
                    break;
                case MessageBoxIcon.Question:
                    messageType = "messageQuestion";
                    break;
                default:
                    messageType = "messageInformation";
                    break;
            }

            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    messageButtons = "buttonsOkCancel";
                    // Button1 picks OK; any other default, including Button3, which a two-button
                    // box lacks, picks the last button, Cancel.
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            messageDefault = "buttonOk";
                            break;
                        case MessageBoxDefaultButton.Button2:
                            messageDefault = "buttonCancel";
                            break;
                        case MessageBoxDefaultButton.Button3:
                            messageDefault = "buttonCancel";
                            break;
                        default:
                            messageDefault = "buttonCancel";
                            break;
                    }
                    break;
                // A single-button box always defaults to OK, whatever defaultButton says.
                case MessageBoxButtons.OK:
                    messageButtons = "buttonsOk";
                    messageDefault = "buttonOk";
                    break;
                case MessageBoxButtons.YesNo:
                    messageButtons = "buttonsYesNo";
                    // Same rule for YesNo: Button1 gives Yes and anything else gives No.
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            messageDefault = "buttonYes";
                            break;
                        case MessageBoxDefaultButton.Button2:
                            messageDefault = "buttonNo";
                            break;
                        case MessageBoxDefaultButton.Button3:
                            messageDefault = "buttonNo";
                            break;
                        default:
                            messageDefault = "buttonNo";
                            break;
                    }
                    break;
                case MessageBoxButtons.YesNoCancel:
                    messageButtons = "buttonsYesNoCancel";
                    // All three positions exist here, so each default maps to its own button, and
                    // an unknown value falls to Cancel.
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            messageDefault = "buttonYes";
                            break;
                        case MessageBoxDefaultButton.Button2:
                            messageDefault = "buttonNo";
                            break;
                        case MessageBoxDefaultButton.Button3:
                            messageDefault = "buttonCancel";
                            break;
                        default:
                            messageDefault = "buttonCancel";
                            break;
                    }
                    break;
                case MessageBoxButtons.RetryCancel:
                    messageButtons = "buttonsRetryCancel";
                    // Likewise, Retry for Button1 and Cancel otherwise.
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            messageDefault = "buttonRetry";
                            break;
                        case MessageBoxDefaultButton.Button2:
                            messageDefault = "buttonCancel";
                            break;
                        case MessageBoxDefaultButton.Button3:
                            messageDefault = "buttonCancel";
                            break;
                        default:
                            messageDefault = "buttonCancel";
                            break;
                    }
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    messageButtons = "buttonsAbortRetryIgnore";
                    // No case assigns a value here, so messageDefault stays empty for this button
                    // set.
                    switch (defaultButton)
                    {
                        case MessageBoxDefaultButton.Button1:
                            break;
                        case MessageBoxDefaultButton.Button2:
                            break;
                        case MessageBoxDefaultButton.Button3:
                            break;
                    }
                    break;
                default:
                    // Any other button set is sent as a plain OK box.
                    messageButtons = "buttonsOk";
                    messageDefault = "buttonOk";
                    break;
            }
            #endregion

            #region Create user XML dialog

            // The words title and message are written as literal attribute values and are replaced
            // through SetAttribute below, so caption and text enter the document through its
            // element API.
            string xmlMessageText = "<?xml version=\"1.0\" ?>";
            xmlMessageText += "<FDT xmlns=\"x-schema:FDTUserMessageSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">";
            xmlMessageText += "<FDTUserMessage messageType=\"" + messageType + "\"";
            xmlMessageText += " messageButtons=\"" + messageButtons + "\"";
            xmlMessageText += " messageDefault=\"" + messageDefault + "\"";
            xmlMessageText += " title=\"title\">";
            // This TextLine's fdt:string attribute carries the message text after the replacement
            // below.
            xmlMessageText += "     <TextLine fdt:string=\"message\"/>";
            xmlMessageText += "</FDTUserMessage>";
            xmlMessageText += "</FDT>";

            FdtXmlDocument xmlMessage = new FdtXmlDocument(xmlMessageText);
            // Both selections and SetAttribute calls run before the try, so a failure here reaches
            // the caller instead of falling back to MessageBox.
            FdtXmlElement el = xmlMessage.SelectSingleElement("x:FDT/x:FDTUserMessage");
            el.SetAttribute("title", caption);
            el = xmlMessage.SelectSingleElement("x:FDT/x:FDTUserMessage/x:TextLine");
            el.SetAttribute("fdt:string", text);
            #endregion

            // A container without IFdtDialog, or no container at all, gets the plain Windows
            // dialog with the original arguments.
            IFdtDialog dialog = fdtContainer as IFdtDialog;
            if (dialog == null)
            {
                return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);
            }

            // Default result, kept when the reply has no FDTUserMessage element.
            DialogResult res = DialogResult.OK;

            try
            {
                // The request is the document's serialized XML, with caption and text already set.
                string xmlResultMsg = dialog.UserDialog(dtmSystemTag, xmlMessage.Document.InnerXml);

                // An empty reply is handled like missing dialog support, so the local box is shown
                // instead.
                if (xmlResultMsg == "")
                {
                    return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);
                }

                // The reply is loaded into the same document, replacing the request; a non-empty
                // ParseError also leads to the local box.
                xmlMessage.LoadXml(xmlResultMsg);
                if (xmlMessage.ParseError != "")
                {
                    return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Error in UserDialog:" + e.Message);
                // Any exception from the container call or from loading the reply ends in the
                // local box, after a debug trace.
                return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);
            }

            #region Map result message to Windows MessageBox return code

            // xmlMessage results within an element FDTUserMessage
            el = xmlMessage.SelectSingleElement("x:FDT/x:FDTUserMessage");
            if (el != null)
            {
                string result = el.GetAttribute("resultMessage");
                // resultMessage maps back to DialogResult using the same button names as the
                // request, e.g. "buttonRetry" gives Retry; an unknown or missing value counts as
                // OK.
                switch (result)
                {
                    case "buttonOk":
                        res = DialogResult.OK;
                        break;
                    case "buttonAbort":
                        res = DialogResult.Abort;
                        break;
                    case "buttonCancel":
                        res = DialogResult.Cancel;
                        break;
                    case "buttonYes":
                        res = DialogResult.Yes;
                        break;
                    case "buttonNo":
                        res = DialogResult.No;
                        break;
                    case "buttonIgnore":
                        res = DialogResult.Ignore;
                        break;
                    case "buttonRetry":
                        res = DialogResult.Retry;
                        break;
                    default:
                        res = DialogResult.OK;
                        break;
                }
            }
            #endregion

            return res;
        }

        public DialogResult FdtMessageBox(string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // The caption defaults to systemGuiLabel here and in the shorter overloads below.
            return FdtMessageBox(text, systemGuiLabel, buttons, icon, defaultButton);
        }

        public DialogResult FdtQuestionBox(string text, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            return FdtMessageBox(text, systemGuiLabel, buttons, MessageBoxIcon.Question, defaultButton);
        }

        public DialogResult FdtQuestionBox(string text, MessageBoxButtons buttons)
        {
            // Question icon with the first button as default, e.g. YesNo preselects Yes.
            return FdtMessageBox(text, systemGuiLabel, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        public void FdtInfoBox(string text)
        {
            // Information box with the systemGuiLabel caption; the DialogResult is dropped.
            FdtMessageBox(text, systemGuiLabel, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public void FdtExclamationBox(string text)
        {
            FdtMessageBox(text, systemGuiLabel, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Integer codes go in and an integer DialogResult comes out. For example, buttons 4, icon
        /// 32 and default 256 become YesNo, Question and Button2, so FdtMessageBox asks with No
        /// preselected, and a No answer returns (int)DialogResult.No, which is 7.
        /// </summary>
        public int SystemSpecificMessageBox(string text, string caption, int VvoButtons, int VvoIcon, int VvoDefaultButton)
        {
            MessageBoxButtons buttons = GetWinFormsButton(VvoButtons);
            MessageBoxIcon icon = GetWinFormsIcon(VvoIcon);
            MessageBoxDefaultButton defaultButton = GetWinFormsDefaultButton(VvoDefaultButton);
            DialogResult res = FdtMessageBox(text, caption, buttons, icon, defaultButton);
            return (int)res;
        }

        public static MessageBoxButtons GetWinFormsButton(int VvoButton)
        {
            // Codes outside 0 to 5 keep the OK default.
            MessageBoxButtons button = MessageBoxButtons.OK;
            switch (VvoButton)
            {
                case 0:
                    button = MessageBoxButtons.OK;
                    break;
                case 1:
                    button = MessageBoxButtons.OKCancel;
                    break;
                case 2:
                    button = MessageBoxButtons.AbortRetryIgnore;
                    break;
                case 3:
                    button = MessageBoxButtons.YesNoCancel;
                    break;
                case 4:
                    button = MessageBoxButtons.YesNo;
                    break;
                case 5:
                    button = MessageBoxButtons.RetryCancel;
                    break;
            }
            return button;
        }

        private MessageBoxIcon GetWinFormsIcon(int VvoIcon)
        {
            // An unknown code gives Information, not None; only 0 maps to None.
            MessageBoxIcon icon = MessageBoxIcon.Information;
            switch (VvoIcon)
            {
                case 0:
                    icon = MessageBoxIcon.None;
                    break;
                case 16:
                    icon = MessageBoxIcon.Hand;
                    break;
                case 32:
                    icon = MessageBoxIcon.Question;
                    break;
                case 48:
                    icon = MessageBoxIcon.Exclamation;
                    break;
                case 64:
                    icon = MessageBoxIcon.Asterisk;
                    break;
            }
            return icon;
        }

        private MessageBoxDefaultButton GetWinFormsDefaultButton(int VvoDefaultButton)
        {
            // Any code other than 256 or 512 means the first button.
            MessageBoxDefaultButton button = MessageBoxDefaultButton.Button1;
            switch (VvoDefaultButton)
            {
                case 0:
                    button = MessageBoxDefaultButton.Button1;
                    break;
                case 256:
                    button = MessageBoxDefaultButton.Button2;
                    break;
                case 512:
                    button = MessageBoxDefaultButton.Button3;
                    break;
            }
            return button;
        }
        //global functions

        public static string ReadLastLanguageId(string vendorId)
        {
            // The fallback order is this default, then the registry, then DTM.xml; each later
            // source that can be read overrides the earlier one.
            string lanId = "1031";//german as default

            try
            {
                // Registry failures are swallowed so the file can still be consulted.
                DtmRegistry dtmReg = new DtmRegistry(vendorId);
                lanId = dtmReg.ReadRegValueUser(DtmRegistry.RegPath.VEGADTM2, DtmRegistry.RegValuesUser.language, lanId);
            }
            catch
            {
            }

            try
            {
                // The path is <CommonApplicationData>/<vendorId>/DTM.xml, the same file that the
                // PIN helpers use.
                string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), vendorId);
                fileName = System.IO.Path.Combine(fileName, "DTM.xml");

                LanguageSettings s = null;
                if (System.IO.File.Exists(fileName))
                {
                    s = LanguageSettings.LoadSettings(fileName);
                    // An empty LanguageId in the file keeps the registry or default value.
                    if (s.LanguageId != "") lanId = s.LanguageId;
                }
            }
            catch
            {
            }
            return lanId;
        }

        public static void WriteLastLanguageId(String lanId, string vendorId)
        {
            // The registry write is outside any try, so its failure reaches the caller and the
            // file is never written; file errors are swallowed.
            DtmRegistry dtmReg = new DtmRegistry(vendorId);
            //write to registry for backward compatibility
            dtmReg.WriteRegValueUser(DtmRegistry.RegPath.VEGADTM2, DtmRegistry.RegValuesUser.language, lanId);

            try
            {
                string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), vendorId);
                fileName = System.IO.Path.Combine(fileName, "DTM.xml");

                LanguageSettings s = null;
                if (System.IO.File.Exists(fileName))
                {
                    s = LanguageSettings.LoadSettings(fileName);
                }
                else
                {
                    // A missing file gets a new settings object for that path, before the id is
                    // stored and saved.
                    s = new LanguageSettings(fileName);
                }
                s.LanguageId = lanId;
                s.SaveSettings();
            }
            catch
            {
            }
        }
        [Obsolete("Use KeyStorage ReadSaveUserPin() instead")]
        public static bool ReadSaveUserPinOnLocaMachine(string vendorId)
        {
            // Stays false unless DTM.xml exists and loads; every error reads as false.
            bool ret = false;

            try
            {
                string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), vendorId);
                fileName = System.IO.Path.Combine(fileName, "DTM.xml");
                PinSettings s = null;
                if (System.IO.File.Exists(fileName))
                {
                    // The file is the one shared with the language settings, loaded here through
                    // PinSettings.
                    s = PinSettings.LoadSettings(fileName);
                    ret = s.SaveUserPinOnLocaMachine;
                }
            }
            catch
            {
            }
            return ret;
        }
        [Obsolete("Use KeyStorage WriteSaveUserPin() instead")]
        public static void WriteSaveUserPinOnLocaMachine(bool saveUserPin, string vendorId)
        {
            try
            {
                string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), vendorId);
                fileName = System.IO.Path.Combine(fileName, "DTM.xml");
                PinSettings s = null;
                if (System.IO.File.Exists(fileName))
                {
                    s = PinSettings.LoadSettings(fileName);
                }
                else
                {
                    // Same load-or-create pattern as WriteLastLanguageId, but with no registry
                    // copy, and every failure is swallowed.
                    s = new PinSettings(fileName);
                }
                s.SaveUserPinOnLocaMachine = saveUserPin;
                s.SaveSettings();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks if the user has write access to the record path
        /// which is indicated by the folder with a delete and create action,
        /// or a temp file with a delete and create action
        /// </summary>
        /// <returns></returns>
        public bool CheckServiceRecordPathAccess()
        {
            try
            {
                // A relative, null or empty path returns false without touching the disk.
                if (System.IO.Path.IsPathRooted(StartOptions.ServiceRecordPath))
                {
                    string fn = System.IO.Path.Combine(StartOptions.ServiceRecordPath, "acc.tmp");
                    // OpenOrCreate uses read-write access, so success shows that files can be
                    // created or opened for writing; an existing acc.tmp is opened and then
                    // deleted too.
                    using (var fs = System.IO.File.Open(fn, System.IO.FileMode.OpenOrCreate))
                    {
                    }
                    // Deleted at once so the check leaves no file behind; if Delete throws, false
                    // is returned even though creation succeeded.
                    System.IO.File.Delete(fn);

                    return true;
                }
            }
            catch (Exception)
            {
            }

            // Reached on an unrooted path or on any IO or permission exception.
            return false;
        }
    }
}
