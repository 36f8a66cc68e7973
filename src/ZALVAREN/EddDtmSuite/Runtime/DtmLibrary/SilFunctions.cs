using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary { //  if you want to use your own namespace then change it also in the EDD

    /// <summary>
    /// helper for SIL functions
    /// </summary>
    public class SilFunctions {
        /// <summary>
        /// constructor
        /// </summary>
        public SilFunctions() {
        }

        /// <summary>
        /// create xml for lock, unlock and verify
        /// for puls71x ble puls64x
        /// </summary>
        /// <param name="action"></param>
        /// <param name="pin"></param>
        /// <returns>this xml</returns>
        public static string GetLockActionXml(Actions action, string pin) {
            // The attribute values are escaped by XmlDocument, so a pin containing quotes or angle
            // brackets still produces well-formed XML.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<LockUnlock/>");
            // The action is written as the enum's integer value, so the numbers in Actions are
            // part of the command format and must not be renumbered.
            doc.DocumentElement.SetAttribute("action", ((int)action).ToString());
            doc.DocumentElement.SetAttribute("pin", pin);
            // verifyResult always starts at "0" in every command built here.
            doc.DocumentElement.SetAttribute("verifyResult", "0");
            return doc.OuterXml;
        }


        /// <summary>
        /// Same element as GetLockActionXml with an extra mode attribute. A null mode passed to
        /// SetAttribute ends up as an empty attribute value.
        /// </summary>
        public static string GetLockActionXmlV2(Actions action, string pin, string mode) {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<LockUnlock/>");
            doc.DocumentElement.SetAttribute("action", ((int)action).ToString());
            doc.DocumentElement.SetAttribute("pin", pin);
            doc.DocumentElement.SetAttribute("mode", mode);
            doc.DocumentElement.SetAttribute("verifyResult", "0");
            return doc.OuterXml;
        }


        /// <summary>
        /// variant with wait Loops to start echo curve when SLI and verification started
        /// -> now 3 commands needed: lock device, start eccho curve after 25seconds time out, uplkock and verification
        /// </summary>
        /// <param name="action"></param>
        /// <param name="pin"></param>
        /// <param name="mode"></param>
        /// <param name="waitTimeLoop"></param>
        /// <returns>this string xml</returns>
        public static string GetLockActionXmlV3(Actions action, string pin, string mode, string waitTimeLoop) {
            // Attributes are written in order: action, pin, mode, waitTimeLoop, verifyResult. The
            // wait loop count is passed through as text with no check.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<LockUnlock/>");
            doc.DocumentElement.SetAttribute("action", ((int)action).ToString());
            doc.DocumentElement.SetAttribute("pin", pin);
            doc.DocumentElement.SetAttribute("mode", mode);
            doc.DocumentElement.SetAttribute("waitTimeLoop", waitTimeLoop);
            doc.DocumentElement.SetAttribute("verifyResult", "0");
            return doc.OuterXml;
        }

        /// <summary>
        /// create xml to set SIL active or inactive
        /// for puls71x ble puls64x  (has no key switch!)
        /// </summary>
        /// <param name="sil">true if SIL activation</param>
        /// <returns></returns>
        public static string GetSilActionXml(bool sil) {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<LockUnlock/>");
            // Activation and deactivation differ only in the action code, 1 or 2.
            if (sil)
                doc.DocumentElement.SetAttribute("action", ((int)Actions.activateSIL).ToString());
            else
                doc.DocumentElement.SetAttribute("action", ((int)Actions.deactivateSIL).ToString());
            // These devices have no key switch, so the SIL switch command always carries pin "0".
            doc.DocumentElement.SetAttribute("pin", "0");
            doc.DocumentElement.SetAttribute("verifyResult", "0");
            return doc.OuterXml;
        }
        /// <summary>
        /// check if SIL is allowed by switch
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if sil is allowed</returns>
        public static bool SilAccessProtectionEnabled(DtmMethodArgument arg) {
            // P3 Devices 
            if (arg.Variables.GetVariable("AccessProtection_ActiveMode_Mode").ValueInt == 1)
                return true;

            // Puls_711X ,PULS_B10
            arg.Context.VvoFdtInfoBox(arg.Dictionary.Text("UserA_sId_211006_081959"));
            // A false result has already shown an information box, so callers should not show a
            // second message.
            return false;
        }

        /// <summary>
        /// shows user question, process activation if to yray is the answer
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if question is answered with yes</returns>
        public static bool SilEnableQuestion(DtmMethodArgument arg) {
            // The question text depends on the device type. Puls4x and TRAC devices get their own
            // dictionary texts for enabling.
            string question = "";
            // P3 Puls4x and TRAC  have another texts
            if (P3Functions.IsPuls4x(arg.Context.DeviceTypeId) || P3Functions.IsTrac(arg.Context.DeviceTypeId))
                question = arg.Dictionary.Text("UserB_sId_230124_120728");
            else
                question = arg.Dictionary.Text("UserC_sId_120418_084122");
            // Any answer other than Yes, including closing the dialog, counts as No.
            ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoDialogResult result = arg.Context.VvoFdtQuestionBox(question, Runtime.VvoMessageBox.VvoMessageBoxButtons.YesNo);
            if (result == Runtime.VvoMessageBox.VvoDialogResult.Yes)
                return true;
            return false;
        }

        /// <summary>
        /// shows user question, process deactivation if to yray is th answer
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if question is answered with yes</returns>
        public static bool SilDisableQuestion(DtmMethodArgument arg) {
            // Puls4x and TRAC devices get their own dictionary texts for disabling, as in
            // SilEnableQuestion.
            string question = "";
            // P3 Puls4x and TRAC  have another texts
            if (P3Functions.IsPuls4x(arg.Context.DeviceTypeId) || P3Functions.IsTrac(arg.Context.DeviceTypeId))
                question = arg.Dictionary.Text("UserB_sId_230124_115549");
            else
                question = arg.Dictionary.Text("UserC_sId_120418_084305");
            // Any answer other than Yes, including closing the dialog, counts as No.
            ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoDialogResult result = arg.Context.VvoFdtQuestionBox(question, Runtime.VvoMessageBox.VvoMessageBoxButtons.YesNo);
            if (result == Runtime.VvoMessageBox.VvoDialogResult.Yes)
                return true;
            return false;
        }

        /// <summary>
        /// shows up question to continue with download
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if answer is yes</returns>
        public static bool SilDownloadQuestion(DtmMethodArgument arg) {
            // The warning icon and Button2 as the default make No the preselected choice, so
            // pressing Enter does not continue the download.
            ZALVAREN.EddDtmSuite.Runtime.VvoMessageBox.VvoDialogResult result = arg.Context.VvoFdtMessageBox(arg.Dictionary.Text("UserC_sId_120418_084419"), Runtime.VvoMessageBox.VvoMessageBoxButtons.YesNo, Runtime.VvoMessageBox.VvoMessageBoxIcon.Exclamation, Runtime.VvoMessageBox.VvoMessageBoxDefaultButton.Button2);
            if (result == Runtime.VvoMessageBox.VvoDialogResult.Yes)
                return true;
            return false;
        }

        /// <summary>
        /// actions for SIL mode
        /// </summary>
        public enum Actions {
            /// <summary>
            /// no action chosen yet (the pages set it while the lock state leaves the choice open); the enum default
            /// </summary>
            unknownSil = 0,
            /// <summary>
            /// activate sil mode
            /// </summary>
            activateSIL = 1,
            /// <summary>
            /// deactivate sil mode
            /// </summary>
            deactivateSIL = 2,
            /// <summary>
            /// lock devices
            /// </summary>
            lockNotSil = 3,
            /// <summary>
            /// unlock plus set sil active
            /// </summary>
            unlockNotSil = 4,
            /// <summary>
            /// lock devices and verify settings
            /// </summary>
            lockAndVerify = 5,
            /// <summary>
            /// verify failed
            /// </summary>
            verificationFailed = 6,
            /// <summary>
            /// only verify parameter
            /// </summary>
            verification = 7,            
            /// <summary>
            /// reset sil mode
            /// </summary>
            unlockSil = 8,
            /// <summary>
            /// lock devices and set pin
            /// </summary>
            writePinAndlockNotSil = 9,
            /// <summary>
            /// lock device, verify and set pin
            /// </summary>
            writePinAndLockAndVerify = 10,
            /// <summary>
            /// change the pin of a locked device and verify settings
            /// </summary>
            changeSilPin = 11,

            /// <summary>
            /// unlock without verify pin
            /// </summary>
            unlock = 1000,

            /// <summary>
            /// wait only set by command creator for start echo curve after sil
            /// </summary>
            waitTime = 2000,
            /// <summary>
            /// only set by command creator: the job locks or unlocks by the lock state it finds
            /// </summary>
            AutoLockUnlock = 2001,
            /// <summary>
            /// only set by command creator: write pin, then verify parameter
            /// </summary>
            StartVerificationForWriteProtected = 2002,
        }
        /// <summary>
        /// possible states
        /// </summary>
        public enum SafeParamState {
            /// <summary>
            /// not set
            /// </summary>
            undefined = 0,
            /// <summary>
            /// device is measuring
            /// </summary>
            measuring = 1,
            /// <summary>
            /// user editing allowed
            /// </summary>
            userEdit = 2,
            /// <summary>
            /// device is verifying
            /// </summary>
            verify = 3,
            /// <summary>
            /// verifying done, user must commit result
            /// </summary>
            commit = 4,
            /// <summary>
            /// device has reboot or is restoing settings
            /// </summary>
            rebootError = 5,

        }
    };
}
