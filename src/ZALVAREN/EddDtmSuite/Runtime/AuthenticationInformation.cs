/*
 * Holds the client side of a PIN or PUK authentication with a device and drives the PIN dialog
 * through events and a device-data variable. SetDeviceData and SetAuthenticationStatus fix the PIN
 * format and the dialog mode. CheckPin is polled as a state machine that first tries a PIN from
 * key storage and otherwise opens the dialog. SetMessage receives the dialog's answers and hashes
 * the entered PIN or PUK with a fresh random number. GetHashedPin hashes that result again with
 * the device's random number, and SetAuthenticationResult reports the outcome to the dialog and
 * stores a newly typed PIN on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using Microsoft.Win32;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class AuthenticationInformation
    {
        public enum AuthenticationMode
        {
            Pin, Puk
        }

        public enum AuthenticationResultEnum
        {
            Success,
            Busy,
            WrongPin,
            NoAuthenticationAvailable,
            AuthenticationSequenceError
        }

        public enum CheckPinState
        {
            Initializing,
            HashedPinAvailable,
            WaitEnterPin,
            PinEntered,
            Canceled,
            FalsePin
        }

        /// <summary>
        /// The handler reports through success whether the dialog could be shown; false makes
        /// CheckPin treat the attempt as canceled.
        /// </summary>
        public delegate void ShowPinDialogEventDelegate(object sender, out bool success);
        /// <summary>
        /// Receives the serialized CommServiceResult wrapper that carries the dialog data.
        /// </summary>
        public delegate void SendDataToPinDialogEventDelegate(object sender, string commServiceResult);

        public event ShowPinDialogEventDelegate OnShowPinDialog;
        public event SendDataToPinDialogEventDelegate OnSendDataToPinDialog;

        /// <summary>
        /// When true, TimeToNextAuthentication is sent to the dialog as WaitTime.
        /// </summary>
        private bool TimeAvailability;
        private bool UsernameNecessary;
        private int TimeToNextAuthentication;
        /// <summary>
        /// When true, PIN and PUK digits are hashed as their character codes instead of as a binary
        /// number.
        /// </summary>
        private bool bASCIIFormat;

        private string SerialNumber;
        private string DeviceName;
        private string DeviceTypeNumber;
        private string DeviceTag;
        private string VendorName;
        private DtmContext context;
        private TextProvider dictionary;
        private InstanceVariables devData;

        private bool PinDialogIsShown;
        private bool PinChanged;
        private AuthenticationInformation.AuthenticationResultEnum AuthenticationResult;
        /// <summary>
        /// Separates an unset result from the enum default Success, so IsAuthenticated does not
        /// report success before any result has arrived.
        /// </summary>
        private bool AuthenticationResultSet;
        private bool AuthenticationNotSupported;
        /// <summary>
        /// Set by SetRandomNumberDevice and appended to HashedPinGui in GetHashedPin.
        /// </summary>
        private byte[] RandomNumberDevice;
        private byte[] RandomNumberGui;
        /// <summary>
        /// Hash of the PIN or PUK followed by RandomNumberGui; rebuilt on each accepted entry and
        /// on each successful key storage read.
        /// </summary>
        private byte[] HashedPinGui;
        private string UserNameGui;
        private string Pin;
        private AuthenticationInformation.CheckPinState PinState;
        public AuthenticationInformation.AuthenticationMode Mode;

        private CommServiceResult commServiceResultData;
        /// <summary>
        /// Template for the dialog data. Each send deserializes its own instance from the
        /// template's serialized form, and per-call fields such as the Puk mode and the wait time
        /// are set only on that instance.
        /// </summary>
        private CsrBlePin csrBlePinBaseData;

        private bool bUseVvo2Params;
        private bool isPlicscom;

        public AuthenticationInformation(string VendorName, DtmContext context, TextProvider dictionary, InstanceVariables devData)
        {
            AuthenticationResultSet = false;
            AuthenticationNotSupported = false;
            this.VendorName = VendorName;
            this.context = context;
            this.dictionary = dictionary;
            this.devData = devData;
            Mode = AuthenticationMode.Pin;
            PinState = CheckPinState.Initializing;
            PinChanged = false;

            // JobType marks the wrapper sent to the dialog as a blePin job.
            commServiceResultData = new CommServiceResult();
            commServiceResultData.JobType = CommJob.JobTypes.blePin.ToString();
            csrBlePinBaseData = new CsrBlePin();
        }

        public void Start()
        {
        }

        /// <summary>
        /// True after a Success result, or whenever the device reported no authentication support;
        /// the latter holds even after a WrongPin result.
        /// </summary>
        public bool IsAuthenticated()
        {
            return (AuthenticationResultSet && AuthenticationResult == AuthenticationInformation.AuthenticationResultEnum.Success) || AuthenticationNotSupported;
        }

        /// <summary>
        /// Sets the security interface status
        /// </summary>
        /// <param name="TimeAvailability"></param>
        /// <param name="TimeToNextAuthentication"></param>
        /// <param name="UsernameNecessary"></param>
        /// <param name="bASCIIFormat"></param>
        public void SetAuthenticationStatus(bool TimeAvailability, int TimeToNextAuthentication, bool UsernameNecessary, bool bASCIIFormat, bool bSubelementAccessCodeFormatExists)
        {
            this.TimeAvailability = TimeAvailability;
            this.UsernameNecessary = UsernameNecessary;
            this.TimeToNextAuthentication = TimeToNextAuthentication;
            this.bASCIIFormat = bASCIIFormat;

            // For these devices the dialog mode follows the PIN format: ASCII format uses plain
            // Pin, otherwise the digit count comes from chkDeviceUses6DigitPlicscomPin. isPlicscom
            // is only set in SetDeviceData, so that call must come first for this branch to run.
            if (isPlicscom)
            {
                if (bASCIIFormat)
                    csrBlePinBaseData.Mode = "Pin";
                else
                    csrBlePinBaseData.Mode = chkDeviceUses6DigitPlicscomPin(DeviceTypeNumber) ? "PlicscomPin6Digits" : "PlicscomPin4Digits";
            }
        }


        public void SetRandomNumberDevice(byte[] RandomNumberDevice)
        {
            this.RandomNumberDevice = RandomNumberDevice;
        }

        public byte[] GetRandomNumberGui()
        {
            return RandomNumberGui;
        }


        public void SetAuthenticationNotSupported(bool AuthenticationNotSupported)
        {
            this.AuthenticationNotSupported = AuthenticationNotSupported;
        }


        public void SetAuthenticationResult(AuthenticationInformation.AuthenticationResultEnum AuthenticationResult)
        {
            this.AuthenticationResult = AuthenticationResult;
            // The result is marked as set before the dialog data is built, so a Success already
            // shows as PairingAccepted.
            AuthenticationResultSet = true;
            SendDataToPinDialog();

            // Write Pin to Keyring
            if ((AuthenticationResult == AuthenticationResultEnum.Success) && (Mode == AuthenticationMode.Pin))
            {
                // Only a successful PIN is stored, never a PUK, and WriteDataToKeyRing also skips
                // it unless it was typed in this session.
                WriteDataToKeyRing();
            }
        }


        /// <summary>
        /// Sets the device specific data
        /// </summary>
        /// <param name="SerialNumberNumeric">Numeric Serial Number</param>
        /// <param name="SerialNumberAscii">ASCII Serial Number</param>
        /// <param name="DeviceName">Name of the device</param>
        /// <param name="DeviceTag">Device Tag</param>
        /// <param name="DeviceTypeNumber">Device Type Number</param>
        /// <param name="bleDeviceId">Device ID for BLE Communication (previous BLE Family No; ignore if necessary)</param>
        public void SetDeviceData(string SerialNumberNumeric, string SerialNumberAscii, string DeviceName, string DeviceTag, string DeviceTypeNumber, string bleDeviceId)
        {
            SerialNumber = SerialNumberNumeric;
            this.DeviceName = DeviceName;
            this.DeviceTag = DeviceTag;
            this.DeviceTypeNumber = DeviceTypeNumber;

            bUseVvo2Params = false;

            isPlicscom = false;
            // Only these two BLE device ids select the six- or four-digit modes; any other id,
            // including null, gives plain Pin.
            if ((bleDeviceId == "160765") || (bleDeviceId == "160766"))
                isPlicscom = true;

            if (isPlicscom)
            {
                csrBlePinBaseData.Mode = chkDeviceUses6DigitPlicscomPin(DeviceTypeNumber) ? "PlicscomPin6Digits" : "PlicscomPin4Digits";
            }
            else
                csrBlePinBaseData.Mode = "Pin";

            csrBlePinBaseData.Serialnumber = SerialNumberNumeric;
            csrBlePinBaseData.SerialnumberForDisplay = SerialNumberAscii;
            csrBlePinBaseData.DeviceName = DeviceName;
            csrBlePinBaseData.DeviceTag = DeviceTag;
        }


        public string UserName
        {
            get
            {
                return UserNameGui;
            }
            set
            {
                UserNameGui = value;
            }
        }

        private void SendDataToPinDialog()
        {
            SendDataToPinDialog(false);
        }

        public bool UseVvo2Params
        {
            get { return bUseVvo2Params; }
        }

        private void SendDataToPinDialog(bool resendMessage)
        {
            // Fill the Pin Window with the device data
            CsrBlePin csrBlePin = CsrBlePin.DeSerialize(csrBlePinBaseData.Serialize());
            // Both flags are derived from the current state each time. For example, after
            // SetAuthenticationResult(WrongPin) the dialog gets PairingFailed true and
            // PairingAccepted false, unless authentication is unsupported.
            csrBlePin.PairingAccepted = IsAuthenticated();
            csrBlePin.PairingFailed = AuthenticationResult == AuthenticationResultEnum.WrongPin;

            if (Mode == AuthenticationMode.Puk)
            {
                csrBlePin.Mode = "Puk";
            }

            // The wait time is only filled in when the device reported time availability.
            if (TimeAvailability)
            {
                csrBlePin.WaitTime = TimeToNextAuthentication;
            }

            String csrBlePinData = csrBlePin.Serialize();
            CommServiceResult commServiceResult = CommServiceResult.DeSerialize(commServiceResultData.Serialize());
            commServiceResult.SpecificData = csrBlePinData;
            String resultData = commServiceResult.Serialize();

            /*
             * Write the pin dialog data to the context variables
             */
            InstanceVariable var = devData.GetVariable("BlePinDialogMessage");
            // The dialog data is also kept in the BlePinDialogMessage variable of the device data,
            // created as an ASCII variable on first use. It holds only the CsrBlePin part, not the
            // CommServiceResult wrapper.
            if (var == null)
            {
                var = new InstanceVariable("BlePinDialogMessage", InstanceVariables.InstanceDataTypes.Ascii);
                devData.Variables.Add(var);
            }
            var.ValueStr = csrBlePinData;

            // Load BlePinDialog
            if (PinDialogIsShown)
            {
                // The event is only raised while the dialog is open; before CheckPin opens it,
                // only the variable is updated.
                Debug.WriteLine("SendDataToPinDialog", "AuthenticationInformation");
                if (OnSendDataToPinDialog != null)
                {
                    OnSendDataToPinDialog(this, resultData);
                }
            }
        }


        /// <summary>
        /// Expects the semicolon-separated form serial;kind[;value], and messages for another
        /// serial or with fewer than two fields are ignored. Pin and Puk are only handled while
        /// PinState is WaitEnterPin. For example, with serial 12345 the message 12345;Pin;1234
        /// accepts PIN 1234 and sets PinEntered.
        /// </summary>
        public void SetMessage(string messageData)
        {
            Debug.WriteLine("SetMessage: " + messageData, "AuthenticationInformation");
            string[] message = messageData.Split(new char[] { ';' });

            if (message.Length >= 2)
            {
                if (message[0] == SerialNumber)
                {
                    switch (message[1])
                    {
                        case "Pin":
                        case "Puk":
                            if (PinState == CheckPinState.WaitEnterPin)
                            {
                                Mode = message[1] == "Puk" ? AuthenticationMode.Puk : AuthenticationMode.Pin;
                                if (Mode == AuthenticationMode.Pin)
                                {
                                    bool valid = false;
                                    string splitter = "";
                                    if (message.Length >= 3)
                                    {
                                        splitter = message[2];
                                        // A PIN must be 4 to 6 digit characters. char.IsDigit also
                                        // accepts non-ASCII decimal digits, which int.Parse
                                        // rejects, so the parse below clears valid for them.
                                        valid = (splitter.Length >= 4) && (splitter.Length <= 6);
                                        foreach (char character in splitter)
                                            valid &= char.IsDigit(character);
                                        try
                                        {
                                            int is_int = int.Parse(splitter);
                                        }
                                        catch
                                        {
                                            valid = false;
                                        }
                                    }
                                    if (valid)
                                    {
                                        Pin = splitter;
                                        // A new random number is drawn for each accepted entry, so
                                        // the same PIN gives a different HashedPinGui each time.
                                        RandomNumberGui = Encryption.CreateRandomNumber(28);
                                        // COMPATIBILITY SITUATION: Some DTMs (f.i. 407, 408, 247) store the pin in ASCII-Format. All other DTMs store it in numeric format.
                                        if (bASCIIFormat)
                                        {
                                            // ASCII format: PIN 1234 is hashed as the character
                                            // codes of '1','2','3','4' followed by
                                            // RandomNumberGui.
                                            byte[] bArrayPin = new byte[Pin.Length];
                                            char[] charPin = Pin.ToCharArray();
                                            for (int i = 0; i < bArrayPin.Length; i++)
                                                bArrayPin[i] = (byte)charPin[i];
                                            HashedPinGui = CreateHash(bArrayPin, RandomNumberGui);
                                        }
                                        else
                                        {
                                            //4-digit pin for PlicscomPin6Digits as stated in RFC 1379.
                                            if (csrBlePinBaseData.Mode == "PlicscomPin6Digits")
                                            {

                                                // Six-digit mode: the digit characters are hashed,
                                                // the first two digest bytes form a big-endian
                                                // value, and a value of 0 becomes 890. That value is
                                                // then hashed with the random number as 4
                                                // little-endian bytes.
                                                byte[] bArrayPin = new byte[Pin.Length];
                                                char[] charPin = Pin.ToCharArray();
                                                for (int i = 0; i < bArrayPin.Length; i++)
                                                    bArrayPin[i] = (byte)charPin[i];

                                                byte[] md5 = Encryption.CreateHash(bArrayPin);
                                                // For example, digest bytes 0x12 and 0x34 give
                                                // 0x1234 = 4660.
                                                int valPin = (md5[0] << 8) | md5[1];
                                                if (valPin == 0)
                                                    valPin = 890;

                                                HashedPinGui = CreateHash(valPin, RandomNumberGui);
                                            }
                                            else
                                            {
                                                // Otherwise the PIN's integer value is hashed as 4
                                                // little-endian bytes; for example, 1234 becomes D2
                                                // 04 00 00 before the random number is appended.
                                                HashedPinGui = CreateHash(int.Parse(Pin), RandomNumberGui);
                                            }
                                        }
                                        PinState = CheckPinState.PinEntered;
                                        PinChanged = true;
                                    }
                                    else
                                    {
                                        PinState = CheckPinState.FalsePin;
                                    }
                                }
                                else
                                {
                                    // PUK path: a PUK must be exactly 10 digit characters, and
                                    // long.Parse again clears valid for non-ASCII digits.
                                    Debug.Assert(Mode == AuthenticationMode.Puk, "Mode must be either AuthenticationMode.Pin or AuthenticationMode.Puk");
                                    bool valid = false;
                                    string splitter = "";
                                    if (message.Length >= 3)
                                    {
                                        splitter = message[2];
                                        valid = (splitter.Length == 10);
                                        foreach (char character in splitter)
                                            valid &= char.IsDigit(character);
                                        try
                                        {
                                            long is_long = long.Parse(splitter);
                                        }
                                        catch
                                        {
                                            valid = false;
                                        }
                                    }
                                    if (valid)
                                    {
                                        RandomNumberGui = Encryption.CreateRandomNumber(28);
                                        // COMPATIBILITY SITUATION: Some DTMs (f.i. 407, 408, 247) store the pin in ASCII-Format. All other DTMs store it in numeric format.
                                        if (bASCIIFormat)
                                        {
                                            byte[] bArrayPin = new byte[splitter.Length];
                                            char[] charPin = splitter.ToCharArray();
                                            for (int i = 0; i < bArrayPin.Length; i++)
                                                bArrayPin[i] = (byte)charPin[i];
                                            HashedPinGui = CreateHash(bArrayPin, RandomNumberGui);
                                        }
                                        else
                                        {
                                            // Numeric format keeps only the low 6 bytes of the
                                            // little-endian long. Ten digits are at most
                                            // 9999999999, below 2^48, so no significant byte is
                                            // dropped.
                                            byte[] bArrayPin = BitConverter.GetBytes(long.Parse(splitter));
                                            if (!BitConverter.IsLittleEndian)
                                                Array.Reverse(bArrayPin);
                                            byte[] bArrayPin2 = new byte[6] { bArrayPin[0], bArrayPin[1], bArrayPin[2], bArrayPin[3], bArrayPin[4], bArrayPin[5] };
                                            HashedPinGui = CreateHash(bArrayPin2, RandomNumberGui);
                                        }
                                        PinState = CheckPinState.PinEntered;
                                        PinChanged = true;
                                    }
                                    else
                                    {
                                        PinState = CheckPinState.FalsePin;
                                    }
                                }
                            }
                            break;
                        // Canceled applies in any state, while the user has answered nothing
                        // further.
                        case "Canceled":
                            PinState = CheckPinState.Canceled;
                            break;

                        // Closed only counts as a cancel while entry was awaited. It always marks
                        // the dialog as closed, so the next Initializing pass of CheckPin opens it
                        // again.
                        case "Closed":
                            if (PinState == CheckPinState.WaitEnterPin)
                                PinState = CheckPinState.Canceled;
                            PinDialogIsShown = false;
                            break;

                        // An acknowledgement from the dialog; the state does not change.
                        case "Received":
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the state found on entry, then advances it. Initializing either loads a stored
        /// PIN (next HashedPinAvailable) or moves to WaitEnterPin and opens the dialog. PinEntered,
        /// HashedPinAvailable, Canceled and FalsePin reset to Initializing, and FalsePin also
        /// records WrongPin. WaitEnterPin stays until SetMessage changes it, so a caller sees the
        /// outcome one call after it happens.
        /// </summary>
        public CheckPinState CheckPin()
        {
            CheckPinState pinState = PinState;
            switch (PinState)
            {
                case CheckPinState.Initializing:
                    /// Check if the authentication was wrong
                    /// Delete the pin if it was wrong
                    /// Or go on to read the pin
                    if (AuthenticationResult == AuthenticationResultEnum.WrongPin)
                    {
                        // After a WrongPin result the stored PIN is deleted and key storage is not
                        // read, so the user must type a new PIN.
                        DeleteDataFromKeyRing();
                    }
                    else if (readDataFromKeyRing())
                    {
                        // hashedPin was available in the PinKeyring
                        Debug.WriteLine("readDataFromKeyRing successfully", "AuthenticationInformation");
                        // A stored PIN is not new, so a later success does not write it again.
                        PinChanged = false;
                        PinState = CheckPinState.HashedPinAvailable;
                        break;
                    }

                    // hashedPin was not available in the PinKeyring
                    PinState = CheckPinState.WaitEnterPin;
                    // The dialog data is refreshed before the dialog opens, so after a wrong PIN
                    // it already carries PairingFailed.
                    SendDataToPinDialog();

                    // Load BlePinDialog
                    if (PinDialogIsShown == false)
                    {
                        // With no handler attached, PinDialogIsShown stays false and the state
                        // remains WaitEnterPin.
                        Debug.WriteLine("ShowPinDialog", "AuthenticationInformation");
                        if (OnShowPinDialog != null)
                        {
                            PinDialogIsShown = true;
                            bool success;
                            OnShowPinDialog(this, out success);
                            if (success == false)
                            {
                                PinState = CheckPinState.Canceled;
                                Debug.WriteLine("ShowPinDialog CheckPinState.Canceled by Frame", "AuthenticationInformation");
                            }
                        }
                        Debug.WriteLine("PinDialog shown = " + PinDialogIsShown.ToString(), "AuthenticationInformation");
                    }
                    break;
                case CheckPinState.FalsePin:
                    // Only the result field is set, not AuthenticationResultSet, so the next
                    // Initializing pass deletes the stored PIN and the dialog shows PairingFailed.
                    AuthenticationResult = AuthenticationResultEnum.WrongPin;
                    PinState = CheckPinState.Initializing;
                    break;
                case CheckPinState.PinEntered:
                    PinState = CheckPinState.Initializing;
                    break;
                case CheckPinState.HashedPinAvailable:
                    PinState = CheckPinState.Initializing;
                    break;
                case CheckPinState.Canceled:
                    PinState = CheckPinState.Initializing;
                    break;
            }
            return pinState;
        }

        /// <summary>
        /// Searches XML files under the subfolders of the common application data VVO folder first,
        /// then the TypeInfo_*.xml files in the DTM's xml folder. The first file with a matching
        /// device element decides, and the answer is true only if its Uses6DigitPlicscomPin
        /// attribute is "true" in any letter case. Files that fail to load or query are skipped,
        /// and no match gives false.
        /// </summary>
        private bool chkDeviceUses6DigitPlicscomPin(string DeviceTypeNumber)
        {
            // Check VVO OEM files
            string vvoDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "VVO");
            DirectoryInfo di = new DirectoryInfo(vvoDir);
            if (di.Exists)
            {
                string[] vvoDirs = Directory.GetDirectories(vvoDir, "*.*", SearchOption.AllDirectories);
                foreach (string dir in vvoDirs)
                {
                    string[] filenames = Directory.GetFiles(dir, "*.xml");
                    foreach (string filename in filenames)
                    {
                        XmlDocument doc = new XmlDocument();
                        try
                        {
                            doc.Load(filename);
                            // DeviceTypeNumber goes into the XPath unquoted, so it is compared as
                            // a number; for example, 123 builds [@vvoDeviceId=123].
                            XmlNode node = doc.SelectSingleNode("/oem/dtms/device/type[@vvoDeviceId=" + DeviceTypeNumber + "]");
                            if (node != null)
                            {
                                string sEx = "";
                                XmlNode vAttr = node.Attributes.GetNamedItem("Uses6DigitPlicscomPin");
                                if (vAttr != null)
                                    sEx = vAttr.Value.ToLower();
                                bool bEx = sEx == "true" ? true : false;
                                return bEx;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }

            }

            // Look into FDT data
            string dtmTypeInfoDir = Path.Combine(this.context.DtmPath, "xml");
            string[] filenametypeinfo = Directory.GetFiles(dtmTypeInfoDir, "TypeInfo_*.xml");
            foreach (string filename in filenametypeinfo)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(filename);
                    XmlNode node = doc.SelectSingleNode("/DeviceTypeInfos/Items/DeviceTypeInfo[@SubDeviceType=" + DeviceTypeNumber + "]");
                    if (node != null)
                    {
                        string sEx = "";
                        XmlNode vAttr = node.Attributes.GetNamedItem("Uses6DigitPlicscomPin");
                        if (vAttr != null)
                            sEx = vAttr.Value.ToLower();
                        bool bEx = sEx == "true" ? true : false;
                        return bEx;
                    }
                }
                catch
                {
                    continue;
                }
            }
            return false;
        }


        /// <summary>
        /// Second hashing stage: HashedPinGui followed by the device random number, hashed again.
        /// SetRandomNumberDevice and an accepted or stored PIN must come first.
        /// </summary>
        public byte[] GetHashedPin()
        {
            return CreateHash(HashedPinGui, RandomNumberDevice);
        }


        public byte[] GetHashedPinGui()
        {
            return HashedPinGui;
        }


        private byte[] CreateHash(int part1, byte[] part2)
        {
            // The int is written as 4 bytes in little-endian order on every platform.
            byte[] array = BitConverter.GetBytes(part1);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(array);
            return CreateHash(array, part2);
        }


        private byte[] CreateHash(byte[] part1, byte[] part2)
        {
            // Combine Pin and RandomNumber
            ArrayList array = new ArrayList(part1.Length + part2.Length);
            // Hashes part1 followed by part2 as one byte sequence; the callers always put the PIN
            // material first and the random number second.
            array.AddRange(part1);
            array.AddRange(part2);

            // Create Pin Hash
            byte[] hashedPin = Encryption.CreateHash((byte[])array.ToArray(typeof(byte)));

            return hashedPin;
        }

        private bool readDataFromKeyRing()
        {
            // Loads the PIN stored for SerialNumber and builds HashedPinGui the same way
            // SetMessage does for a typed PIN. A missing PIN, or one shorter than 4 characters or
            // containing non-digits, returns false, and Pin keeps the read value even then.
            KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
            Pin = keyStorage.ReadBluetoothPin(SerialNumber);
            if (Pin == null)
                return false;

            bool isInteger = Pin.Length >= 4;
            foreach (char character in Pin)
                isInteger = isInteger && char.IsDigit(character);
            if (!isInteger)
                return false;


            // As in SetMessage, every successful read draws a new random number, so the hash
            // differs on each attempt.
            RandomNumberGui = Encryption.CreateRandomNumber(28);
            if (bASCIIFormat)
            {
                byte[] bArrayPin = new byte[Pin.Length];
                char[] charPin = Pin.ToCharArray();
                for (int i = 0; i < bArrayPin.Length; i++)
                    bArrayPin[i] = (byte)charPin[i];
                HashedPinGui = CreateHash(bArrayPin, RandomNumberGui);
            }
            else
            {
                //4-digit pin for PlicscomPin6Digits as stated in RFC 1379.
                if (csrBlePinBaseData.Mode == "PlicscomPin6Digits")
                {

                    byte[] bArrayPin = new byte[Pin.Length];
                    char[] charPin = Pin.ToCharArray();
                    for (int i = 0; i < bArrayPin.Length; i++)
                        bArrayPin[i] = (byte)charPin[i];

                    byte[] md5 = Encryption.CreateHash(bArrayPin);
                    int valPin = (md5[0] << 8) | md5[1];
                    if (valPin == 0)
                        valPin = 890;

                    HashedPinGui = CreateHash(valPin, RandomNumberGui);
                }
                else
                {
                    HashedPinGui = CreateHash(int.Parse(Pin), RandomNumberGui);
                }
            }
            return true;
        }

        private void WriteDataToKeyRing()
        {
            // Writes only a PIN typed in this session; a PIN loaded from key storage is not
            // written again.
            if (PinChanged)
            {
                KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                keyStorage.WriteBluetoothPin(SerialNumber, Pin);
            }
        }

        private void DeleteDataFromKeyRing()
        {
            // Does nothing while Pin is null, for example when no PIN has been read or typed yet.
            if (Pin != null)
            {
                KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                keyStorage.DeleteBluetoothPin(SerialNumber);
            }
        }
    }
}
