/*
 * Drives a text-command communication interface through a non-blocking state machine, so the
 * program can reach field devices over several bus types selected by a mode string. The public
 * entry points (InitConnection, ConnectToDevice, GetLivelist, StartTransaction, DisconnectDevice)
 * only check the current state, store their inputs and move to a start state. DoCyclicJobs must
 * then be called repeatedly, and in most states one call either sends one command or polls once
 * for its reply through the nested VvoCom32DllAccess wrapper, which holds a single request and
 * reply at a time. Initialization must come first: it opens the port, selects the protocol,
 * identifies the adapter and fixes the S= identity that every later command carries. Connecting
 * reads the device's frame sizes, which transactions use to pack several parameter requests into
 * one command and to map the combined reply back onto the items in list order.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO.Ports;
using System.Management;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// Derived from CommBase. The fields lastError, LastErrorStatus, vvoStatusByte, trManager,
    /// lastRequest and lastResponse are used here without being declared in this class, so they
    /// come from the base class. All progress is held in the state field. SwitchEncryption and
    /// Close bypass the state machine and send synchronous commands directly through the same
    /// wrapper, which keeps only one request and one reply at any time.
    /// </summary>
    class CommViaVvoCom32Dll : CommBase
    {
        /// <summary>
        /// Returns the enum member name, for example "ready" or "initializing_step4", so a display
        /// can show progress without access to the private enum type.
        /// </summary>
        public string State { get { return state.ToString(); } }

        /// <summary>
        /// Wait used by initializing_step4 for HART and I2C that are not connected over USB, and
        /// for both VBUS modes. The stopwatch is started in initializing_step3, and when the wait
        /// ends the adapter identification continues at initializing_step9.
        /// </summary>
        private const int CONNECT3_STARTUP_TIME_MS = 3500;
        /// <summary>
        /// Pause after a successful mode-switch write, checked in initializing_step16, before
        /// initializing_step17 sends the combined follow-up command with the sync-poll, timeout and
        /// bus-scan parts.
        /// </summary>
        private const int I2C_MODE_SWITCH_DELAY_MS = 1000;
        /// <summary>
        /// The two parameter numbers tried in this order by the I2C mode switch. Whichever one was
        /// sent last stays in I2CModeSwitchVvo3ParaNum, and Close writes that same number when
        /// bI2CAsyncModeActive is set, so a switch made with the second number is also undone with
        /// the second number.
        /// </summary>
        private const byte I2C_MODE_SWITCH_PARANUM_1 = 0x28;
        private const byte I2C_MODE_SWITCH_PARANUM_2 = 0x84;

        /// <summary>
        /// States of the single state machine run by DoCyclicJobs. The resting states are
        /// uninitialized, unconnected and ready. Every other state belongs to one running action
        /// and is left only through DoCyclicJobs or Cancel. Step numbers do not form one fixed
        /// sequence: each mode takes its own path, for example HART over a serial port runs start,
        /// 1, 2, 3, 4, 9, 10, 11, 12 and then initialization_complete.
        /// </summary>
        private enum CommState {
                        uninitialized = 0,

            /// <summary>
            /// Initialization steps. The BLE path runs 1, 2, 3 and then 19 to 23. The USB paths of
            /// HART and I2C pass 5 and then either 6 or 7 and 8 before joining at 9. The I2C mode
            /// switch uses 13 to 18. FSK modem HART and the buses without adapter checks finish
            /// right after 3.
            /// </summary>
            initializing_start,
            initializing_step1,
            initializing_step2,
            initializing_step3,
            initializing_step4,
            initializing_step5,
            initializing_step6,
            initializing_step7,
            initializing_step8,
            initializing_step9,
            initializing_step10,
            initializing_step11,
            initializing_step12,
            initializing_step13,
            initializing_step14,
            initializing_step15,
            initializing_step16,
            initializing_step17,
            initializing_step18,
            initializing_step19,
            initializing_step20,
            initializing_step21,
            initializing_step22,
            initializing_step23,
            /// <summary>
            /// Both error states exist only to send the protocol reset and wait for its reply. They
            /// end in uninitialized, so InitConnection can be called again afterwards.
            /// </summary>
            initialization_error,
            initialization_disconnectingDueToError,
            initialization_complete,

            /// <summary>
            /// Initialized but with no device connected. Transactions and live lists may still
            /// start here, because IsReadyForTransaction and GetLivelist accept this state, and
            /// transactionStart reads its own address and buffer sizes.
            /// </summary>
            unconnected,

            /// <summary>
            /// Connect path: connecting_start sends one mode-specific request, one of the five
            /// *_step1 states waits for its reply (MODBUS adds step2), and the two getBufSize
            /// states read the frame sizes before the state becomes ready.
            /// </summary>
            connecting_start,
            connecting_hart_step1,
            connecting_profibus_step1,
            connecting_ff_step1,
            connecting_modbus_step1,
            connecting_modbus_step2,
            connecting_ble_rs232_usb_tcp_i2c_vbus_step1,
            connecting_getBufSize,
            connecting_gettingBufSize,

            /// <summary>
            /// Reached after a successful connect or after a transaction whose items all finished
            /// without a stopping status. IsConnectionOnline reports true only in this state.
            /// </summary>
            ready,

            /// <summary>
            /// Live list path: one bus scan, then up to three reads per found device (name, tag,
            /// serial number) in the Read and Poll state pairs. livelistSelectNextDevice picks the
            /// next unread device after each one and refreshes the list window.
            /// </summary>
            livelistStart,
            livelistRunning,
            livelistSelectNextDevice,
            livelistChkFormClosed,
            livelistFormWasClosed,
            livelistReadDeviceName,
            livelistPollDeviceNameResp,
            livelistReadTag,
            livelistPollTagResp,
            livelistReadSerialNumber,
            livelistPollSerialNumberResp,

            /// <summary>
            /// Transaction path: transactionStart prepares every item, then transactionSendRequest
            /// and transactionPollResponse alternate once per batch until no unfinished item is
            /// left or a stopping status is received.
            /// </summary>
            transactionStart,
            transactionSendRequest,
            transactionPollResponse,

            /// <summary>
            /// Disconnect path: sends protocol NONE and ends in uninitialized, not in unconnected,
            /// so a new initialization is needed afterwards.
            /// </summary>
            disconnecting_start,
            disconnecting,
        }
        /// <summary>
        /// Current position in the state machine. Only the entry points, DoCyclicJobs, Cancel and
        /// Close change it, and DoCyclicJobs switches on a copy taken at entry.
        /// </summary>
        private CommState state;
        /// <summary>
        /// Device address text exactly as entered, for example "3", or "3,200" for MODBUS. It is
        /// placed between the parentheses of every A=( ) in the connect, buffer-size and
        /// transaction commands. It may be empty only for modes whose validation accepts an empty
        /// address.
        /// </summary>
        private string sDeviceAddress = "";
        /// <summary>
        /// Long address text "m;d;s" cut out of the HART K=A reply. Empty means it must be read
        /// again before the next HART transaction, which transactionStart then does synchronously.
        /// </summary>
        private string sLongFrameAddr = "";
        /// <summary>
        /// The short address that the stored long address was read for. transactionStart keeps
        /// sLongFrameAddr only while the toolbar address still equals this value.
        /// </summary>
        private string sShortFrameAddr = "";
        /// <summary>
        /// Display text "short name (MAC)" of the device chosen in the BLE selection dialog, or
        /// empty when the dialog was closed without a choice. It is exposed through BleAddress.
        /// </summary>
        private string sBleAddress = "";

        /// <summary>
        /// Set only after the I2C mode switch has fully succeeded in initializing_step18, and
        /// cleared by Close after the two restoring writes.
        /// </summary>
        private bool bI2CAsyncModeActive = false;
        /// <summary>
        /// Holds I2C_MODE_SWITCH_PARANUM_1 or _2 once the switch has started. initializing_step15
        /// writes it and Close uses it to undo the switch.
        /// </summary>
        private byte I2CModeSwitchVvo3ParaNum;

        /// <summary>
        /// Bus mode key such as "HART", "MODBUS" or "I2C", which selects the branch in almost every
        /// state. It is set once in the constructor and never changed, so a different mode needs a
        /// new instance.
        /// </summary>
        private string commMode;
        private ComtestSettingsCommunication communicationSettings;
        private ComtestSettingsRs232 rs232Settings;
        private MaxPacketSizeSettings maxPacketSizeSettings;
        /// <summary>
        /// The S= value inserted into every command after initializing_step1: a quoted IP address,
        /// a serial number, a BLE MAC address or "0". It is null until step 1 runs, may be replaced
        /// in initializing_step8 by the first listed adapter's serial number, and in
        /// initializing_step21 by the MAC address chosen in the dialog.
        /// </summary>
        private string ActualSerialNumberOrMACAddressOrIPAddress;
        /// <summary>
        /// Decimal USB vendor and product ids of the adapter. They are cleared in
        /// initializing_step1 and filled either from the Plug and Play scan in initializing_step6
        /// or from the XML device list in initializing_step8. initializing_step10 compares them as
        /// strings against fixed decimal values.
        /// </summary>
        private string sUsbVendorId;
        private string sUsbProductId;
        /// <summary>
        /// Main form that receives debug events, supplies the toolbar address, the long-format
        /// check boxes and the index range tables, and is disabled while the live list or BLE
        /// dialog is open.
        /// </summary>
        private FormMain parent;

        /// <summary>
        /// Created once in the constructor and kept for the object's lifetime. All DLL traffic,
        /// including the synchronous commands of Close and SwitchEncryption, goes through it.
        /// </summary>
        private VvoCom32DllAccess vvoCom32DllAccess;

        /// <summary>
        /// HART device identity parsed from the long address reply. It is set during the HART
        /// connect and again in transactionStart when the long address is read again, and a failed
        /// read sets all three to 0. Only IdentNo reads these values.
        /// </summary>
        private int manufacturerId;
        private int deviceIdentNo;
        private int deviceSerNo;

        /// <summary>
        /// Frame sizes reported by the connected device. The same object is overwritten by every
        /// buffer-size read, and without user-defined sizes maxPacketSizeActual refers to this very
        /// object.
        /// </summary>
        private MaxPacketSize maxPacketSizeAccDevParams = new MaxPacketSize();
        /// <summary>
        /// Upper limit for both long frame sizes, applied in transactionStart to
        /// maxPacketSizeActual before any batch is packed.
        /// </summary>
        public const int maxVvoLongFrameLenDLL = 2028;

        public const int maxSubAddrBytes = 10;

        /// <summary>
        /// Sizes used to decide how many items fit into one combined command. Assigned in
        /// transactionStart before the first batch is sent, and left unchanged for the rest of the
        /// transaction.
        /// </summary>
        private MaxPacketSize maxPacketSizeActual;
        /// <summary>
        /// True once the frame sizes have been read for the current address. Each initialization
        /// and each address change in transactionStart clear it. The connect path sets it only on a
        /// usable reply, while transactionStart sets it even after falling back to minimal sizes.
        /// </summary>
        private bool bBufLenRead;
        /// <summary>
        /// Chosen in transactionStart from the check boxes. It selects the long command kinds ULB
        /// and DLB and makes the batch limits use the long frame sizes.
        /// </summary>
        private bool bUseLongVVOFormat;

        /// <summary>
        /// Number of items packed into the command in flight. transactionSendRequest sets it, and
        /// transactionPollResponse uses it to size the part array and to count how many inWork
        /// items it finishes.
        /// </summary>
        private int nParamsInTel;
        /// <summary>
        /// Shared by the two timed waits, initializing_step4 and initializing_step17. Each wait
        /// resets and restarts it right before use, so a leftover reading never shortens a wait.
        /// </summary>
        private System.Diagnostics.Stopwatch stopwatchCommDelay;
        /// <summary>
        /// Index into livelistResult.Items of the device being read. The search in
        /// livelistSelectNextDevice sets it, and all read and poll states of the live list use it.
        /// </summary>
        private int iLivelistCurDevice;
        /// <summary>
        /// Live list window, null when none is open. livelistSelectNextDevice creates it on its
        /// first pass, and it is set to null again when the window was closed or the live list was
        /// cancelled.
        /// </summary>
        private FormLivelist formLivelist;
        /// <summary>
        /// BLE selection dialog created in initializing_step19 and set to null in
        /// initializing_step21 once it has been closed.
        /// </summary>
        private FormBleAddressSelection formBleAddressSelection;
        /// <summary>
        /// Starts as an empty list so the field is never null. livelistRunning replaces it on each
        /// scan.
        /// </summary>
        private LivelistResult livelistResult = new LivelistResult(0);

        /// <summary>
        /// Four frame size limits, compared against summed part lengths of a combined telegram. The
        /// fields are public and mutable, so every holder of a reference sees later changes.
        /// </summary>
        private class MaxPacketSize
        {
            /// <summary>
            /// Leaves all four sizes at 0, so long frames count as unsupported until a size read
            /// fills them.
            /// </summary>
            public MaxPacketSize() { }
            /// <summary>
            /// Used only for user-defined sizes. The result is a separate object, so the 2028 cap
            /// in transactionStart can change it without touching the device values or the
            /// settings.
            /// </summary>
            public MaxPacketSize(uint ShortFrameReq, uint ShortFrameRsp, uint LongFrameReq, uint LongFrameRsp)
            {
                this.ShortFrameReq = ShortFrameReq;
                this.ShortFrameRsp = ShortFrameRsp;
                this.LongFrameReq = LongFrameReq;
                this.LongFrameRsp = LongFrameRsp;
            }
            public uint ShortFrameReq;
            public uint ShortFrameRsp;
            public uint LongFrameReq;
            public uint LongFrameRsp;
            /// <summary>
            /// Long frames count as supported only when both directions report a non-zero size.
            /// </summary>
            public bool bLongFrameSupported
            {
                get
                {
                    return (LongFrameReq != 0) && (LongFrameRsp != 0);
                }
            }
        }

        // Class for accessing the native vvocom32.dll via P/Invoke
        private class VvoCom32DllAccess
        {
            /// <summary>
            /// Signature of the callback that logs each request, with bResp false, and each reply,
            /// with bResp true.
            /// </summary>
            public delegate void notifyCommDebugEvent_delegate(string szCommEvent, bool bResp);
            private notifyCommDebugEvent_delegate notifyCommDebugEvent_handler;
            private void notifyCommDebugEvent(string szCommEvent, bool bResp)
            {
                // Without a handler the events are dropped silently.
                if (notifyCommDebugEvent_handler != null)
                {
                    notifyCommDebugEvent_handler(szCommEvent, bResp);
                }
            }

            // vvocom32.dll is answered by its managed stand-in VvoCom.VvocomDll (stubs)
            private static int dllFunctionVvoCom(System.Text.StringBuilder command) { return VvoCom.VvocomDll.Vvocom32.vvoCom32(command); }

            /// <summary>
            /// Error text of the last reply handed out by PollResp: empty on status 0, the quoted
            /// text for status 1000, and a status description otherwise. The outer class copies it
            /// into lastError after failures, so it must be read before the next PollResp changes
            /// it.
            /// </summary>
            public string LastError;
            /// <summary>
            /// Life cycle of the one command slot. SendCommand goes to reqPending and then to
            /// active, while the command is still running, or to respPending, once a reply is
            /// stored. PollResp returns to idle when it hands a reply out.
            /// </summary>
            private enum cmdState_e
            {
                idle = 0,
                reqPending,
                active,
                respPending
            };
            private cmdState_e cmdState;

            /// <summary>
            /// Reply text waiting to be handed out by PollResp. A new SendCommand replaces it.
            /// </summary>
            private string sLastResponse;
            /// <summary>
            /// Request text kept so PollResp can repeat exactly the same call while the command is
            /// active.
            /// </summary>
            private string sLastRequest;

            private System.Text.StringBuilder vvoComInOutBuffer;
            /// <summary>
            /// Capacity of the in/out buffer. The reply must fit into 65536 characters.
            /// </summary>
            private const int vvoComRespMaxLen = 65536;

            private const uint debugInfoMaxLen = 10000;
            /// <summary>
            /// Capacity is one more than the length passed to the DLL. The same builder is reused
            /// for every debug read.
            /// </summary>
            private System.Text.StringBuilder debugInfoBuffer = new System.Text.StringBuilder((int)(debugInfoMaxLen + 1));

            /// <summary>
            /// The length argument carries the buffer size in and is passed by reference.
            /// GetDebugInfoFromDLL uses neither the length on return nor the integer result.
            /// </summary>
            private static int dllFunctionGetDebugInfo(System.Text.StringBuilder debugInfo, ref uint debugInfoLen) { return VvoCom.VvocomDll.Vvocom32.vvocomGetDebugInfo(debugInfo, ref debugInfoLen); }

            /// <summary>
            /// Fills two caller-provided arrays and reports how many bytes were used through the
            /// ref arguments.
            /// </summary>
            private static int dllFunctionGetLastTelegram(byte[] txBuffer, ref int txLen, byte[] rxBuffer, ref int rxLen) { return VvoCom.VvocomDll.Vvocom32.vvocomGetLastTelegram(txBuffer, ref txLen, rxBuffer, ref rxLen); }

            /// <summary>
            /// Stores the log callback. The command slot starts idle because idle is the enum value
            /// 0.
            /// </summary>
            public VvoCom32DllAccess(notifyCommDebugEvent_delegate notifyCommDebugEvent_handler)
            {
                this.notifyCommDebugEvent_handler = notifyCommDebugEvent_handler;
                LastError = "";
            }
            /// <summary>
            /// Only waits for a running command and sends nothing itself. The outer Close sends its
            /// restoring commands after this returns.
            /// </summary>
            public void Close()
            {
                TerminateCurrentCommand();
            }
            public void TerminateCurrentCommand()
            {
                // Loops only while a command is still active. A pending request or an unread
                // response is left as it is and will be consumed by the next PollResp.
                while (cmdState == cmdState_e.active)
                {
                    string sDummy;
                    int iDummy;
                    // The drained reply is discarded, but PollResp still logs it and updates
                    // LastError as it does for any other reply.
                    if (PollResp(out sDummy, out iDummy))
                    {
                        cmdState = cmdState_e.idle;
                    }
                    else
                    {
                        // Blocks the calling thread in 100 ms steps until the DLL finishes. Cancel
                        // and Close therefore wait for the running command.
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            /// <summary>
            /// Starts a command without checking the slot. A reply that was stored but not yet
            /// polled is replaced, so a caller must poll a previous command to completion before
            /// sending the next one.
            /// </summary>
            public void SendCommand(string sCommandBuffer)
            {
                // Logged before the call, so the request appears in the debug view even when the
                // call throws.
                notifyCommDebugEvent(sCommandBuffer, false);

                sLastRequest = sCommandBuffer;
                // reqPending lasts only until the call below returns. No code in this file checks
                // for it.
                cmdState = cmdState_e.reqPending;

                // The request text is the initial content of a buffer with room for 65536
                // characters, and the DLL overwrites it with its answer. An empty answer means the
                // command is still running. The state then stays active and PollResp repeats the
                // call.
                vvoComInOutBuffer = new System.Text.StringBuilder(sLastRequest, vvoComRespMaxLen);
                try
                {
                    dllFunctionVvoCom(vvoComInOutBuffer);
                    // Marked active first, and raised to respPending only when the buffer came
                    // back non-empty.
                    cmdState = cmdState_e.active;
                    sLastResponse = vvoComInOutBuffer.ToString();
                    if (sLastResponse != "")
                    {
                        cmdState = cmdState_e.respPending;
                    }
                }
                catch (Exception e)
                {
                    // A managed exception, for example a missing DLL or entry point, is turned
                    // into a synthetic "1000;'text';" response. Quotes and line breaks are removed
                    // from the message so that the quoted-text parsing in PollResp still finds the
                    // closing "';".
                    sLastResponse = "1000;'" + e.Message.Replace("'", "").Replace("\n", "").Replace("\r", "") + "';";

                    cmdState = cmdState_e.respPending;
                }
            }
            /// <summary>
            /// Returns false while the command is still running or when nothing was sent. Returns
            /// true exactly once per reply, with the full reply text and its leading status number.
            /// A status 1000 reply with one of four text prefixes comes back as status 128 instead.
            /// </summary>
            public bool PollResp(out string sResponseBuffer, out int respStatus)
            {
                // Outputs are set first, so a false return leaves them empty and 0.
                sResponseBuffer = "";
                respStatus = 0;

                // Only an active command is asked again. An idle slot falls through both checks
                // and returns false.
                if (cmdState == cmdState_e.active)
                {
                    // Polling repeats the identical request text. The native function returns an
                    // empty buffer until the result of that request is available.
                    vvoComInOutBuffer = new System.Text.StringBuilder(sLastRequest, vvoComRespMaxLen);
                    try
                    {
                        dllFunctionVvoCom(vvoComInOutBuffer);
                        cmdState = cmdState_e.active;
                        sLastResponse = vvoComInOutBuffer.ToString();
                        if (sLastResponse != "")
                        {
                            cmdState = cmdState_e.respPending;
                        }
                    }
                    catch (Exception e)
                    {
                        sLastResponse = "1000;'" + e.Message.Replace("'", "").Replace("\n", "").Replace("\r", "") + "';";

                        cmdState = cmdState_e.respPending;
                    }
                }
                // Reached directly after SendCommand when the DLL answered at once. Each response
                // is handed out exactly once, after which the state returns to idle.
                if (cmdState == cmdState_e.respPending)
                {
                    // Logged once here, when the reply is handed out, not on each empty poll.
                    notifyCommDebugEvent(sLastResponse, true);

                    sResponseBuffer = sLastResponse;
                    // Split on every ';' only to read the status and to count fields. For "0;1;2;"
                    // the parts are "0", "1", "2" and "".
                    string[] aRespParts = sResponseBuffer.Split(';');
                    // The leading field before the first ';' must be an integer. A response
                    // without a numeric status throws a FormatException here, out of the poll.
                    respStatus = int.Parse(aRespParts[0]);
                    // Status 0 clears LastError, status 1000 extracts the quoted text, and any
                    // other value gets a standard description from VvoTelegram.
                    switch (respStatus)
                    {
                        case 0:
                            LastError = "";
                            break;
                        case 1000:
                            // Fewer than three fields, for example "1000;" without text, leave no
                            // quoted text to extract.
                            if (aRespParts.Length >= 3)
                            {
                                // Strips the "1000;'" prefix (6 characters) and the trailing "';"
                                // (2 characters). "1000;'Timeout';" becomes "Timeout". The Length
                                // >= 3 check ensures the quoted text and the closing ';' exist.
                                LastError = sResponseBuffer.Substring(6, sResponseBuffer.Length - 6 - 2);

                                if (sResponseBuffer.StartsWith("1000;'Profibus: Sensor User Error"))
                                {
                                    respStatus = 128;
                                    // Replaces only the first four characters, "1000", so the rest
                                    // of the text stays intact. "1000;'IO-Link error 5';" becomes
                                    // "128;'IO-Link error 5';". Callers then see these device-side
                                    // rejections as status 128 instead of a general failure, and
                                    // LastError still holds the plain text.
                                    sResponseBuffer = "128" + sResponseBuffer.Substring(4);
                                }
                                else if (sResponseBuffer.StartsWith("1000;'FF: Parameter access denied"))
                                {
                                    respStatus = 128;
                                    sResponseBuffer = "128" + sResponseBuffer.Substring(4);
                                }
                                else if (sResponseBuffer.StartsWith("1000;'Bad request telegram: "))
                                {
                                    respStatus = 128;
                                    sResponseBuffer = "128" + sResponseBuffer.Substring(4);
                                }
                                else if (sResponseBuffer.StartsWith("1000;'IO-Link error "))
                                {
                                    respStatus = 128;
                                    sResponseBuffer = "128" + sResponseBuffer.Substring(4);
                                }
                            }
                            else
                            {
                                LastError = "unknown error";
                            }
                            break;
                        // For any other status the text is "Telegram status: " plus the status and
                        // its description. A reply such as "129;" already splits into two fields
                        // and qualifies.
                        default:
                            if (aRespParts.Length >= 2)
                            {
                                LastError = "Telegram status: " + aRespParts[0] + " (" + VvoTelegram.GetStatusText(aRespParts[0]) + ")";
                            }
                            else
                            {
                                LastError = "unknown error";
                            }
                            break;
                    }
                    // Handing out the reply frees the slot. A further PollResp returns false until
                    // the next SendCommand.
                    cmdState = cmdState_e.idle;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            /// <summary>
            /// Used where a command must finish within one call: by SwitchEncryption, by the HART
            /// long-address read and the buffer-size read in transactionStart, and by Close. The
            /// same string is sent and then overwritten with the reply.
            /// </summary>
            public int SendCommandSync(ref string sCommandResponseBuffer)
            {
                SendCommand(sCommandResponseBuffer);
                int respStatus;
                // Synchronous wrapper: the same string holds the command on entry and the response
                // on return. The loop has no timeout and waits as long as the DLL reports the
                // command as running.
                while (!PollResp(out sCommandResponseBuffer, out respStatus))
                {
                    System.Threading.Thread.Sleep(100);
                }
                return respStatus;
            }

            /// <summary>
            /// Passes the 10000-character limit as the length. The integer result and the length
            /// reported back are not checked.
            /// </summary>
            public string GetDebugInfoFromDLL()
            {
                uint uBuffLen = debugInfoMaxLen;
                dllFunctionGetDebugInfo(debugInfoBuffer, ref uBuffLen);
                return debugInfoBuffer.ToString();
            }

            /// <summary>
            /// The DLL reports the real telegram lengths through the ref arguments, and the arrays
            /// are cut to them. Both buffers are limited to 2048 bytes.
            /// </summary>
            public bool GetLastTelegram(out byte[] txBuffer, out byte[] rxBuffer)
            {
                int iRes;

                // Both arrays start at 2048 bytes, and the ref lengths tell the DLL how much room
                // there is.
                int iBuffLenTx = 2048;
                byte[] vTxData = new byte[iBuffLenTx];

                int iBuffLenRx = 2048;
                byte[] vRxData = new byte[iBuffLenRx];

                try
                {
                    iRes = dllFunctionGetLastTelegram(vTxData, ref iBuffLenTx, vRxData, ref iBuffLenRx);
                }
                catch (Exception)
                {
                    txBuffer = null;
                    rxBuffer = null;
                    return false;
                }
                // The returned lengths size the result arrays, so a 7-byte telegram gives a
                // 7-element array.
                txBuffer = new byte[iBuffLenTx];
                rxBuffer = new byte[iBuffLenRx];
                Array.Copy(vTxData, txBuffer, iBuffLenTx);
                Array.Copy(vRxData, rxBuffer, iBuffLenRx);

                // A zero result from the DLL still returns copied arrays, but the properties below
                // then fall back to the locally kept telegram.
                return iRes != 0;
            }
        }

        /// <summary>
        /// Stores the settings and the main form without any DLL traffic. The object starts
        /// uninitialized and needs InitConnection plus several DoCyclicJobs calls before it can
        /// connect a device.
        /// </summary>
        public CommViaVvoCom32Dll(string commMode, ComtestSettingsCommunication communicationSettings, ComtestSettingsRs232 rs232Settings, MaxPacketSizeSettings maxPacketSizeSettings, FormMain parent)
        {
            this.commMode = commMode;
            this.communicationSettings = communicationSettings;
            this.rs232Settings = rs232Settings;
            this.maxPacketSizeSettings = maxPacketSizeSettings;
            this.parent = parent;
            state = CommState.uninitialized;
            // The wrapper logs through this class's notifyCommDebugEvent, which adds the direction
            // prefix and timestamp before passing the line on.
            vvoCom32DllAccess = new VvoCom32DllAccess(notifyCommDebugEvent);

            stopwatchCommDelay = new System.Diagnostics.Stopwatch();
        }

        /// <summary>
        /// Formats one request or reply line and hands it to the main form as the first of four
        /// text arguments.
        /// </summary>
        private void notifyCommDebugEvent(string szCommEvent, bool bResp)
        {
            DateTime curTime = DateTime.Now;
            // Timestamp with milliseconds, shown as "Req  12:03:04.567: ...", so request and reply
            // lines align in the debug view.
            string sTime = String.Format("{0:HH}:{0:mm}:{0:ss}.{0:fff}", curTime);
            szCommEvent = (bResp ? "Resp " : "Req  ") + sTime + ": " + szCommEvent;
            parent.NotifyDebugEvent(szCommEvent, "", "", "");
        }

        /// <summary>
        /// Fetches the DLL's accumulated debug text and passes it to the main form as the second of
        /// the four text arguments.
        /// </summary>
        public void RefreshDebugInfo()
        {
            string sDebugInfo = "";
            if (vvoCom32DllAccess != null)
            {
                sDebugInfo = vvoCom32DllAccess.GetDebugInfoFromDLL();
            }
            // Turning every "\n" into "\r\n" doubles the carriage return of pairs that were
            // already "\r\n", so "\r\r" is collapsed afterwards. "a\r\nb\n" becomes "a\r\r\nb\r\n"
            // and then "a\r\nb\r\n".
            sDebugInfo = sDebugInfo.Replace("\n", "\r\n").Replace("\r\r", "\r");
            // Lone "\n" line breaks become "\r\n", and one trailing line break is removed, unless
            // the text is nothing but that break.
            if (sDebugInfo.EndsWith("\r\n") && sDebugInfo != "\r\n")
            {
                sDebugInfo = sDebugInfo.Substring(0, sDebugInfo.Length - 2);
            }
            parent.NotifyDebugEvent("", sDebugInfo, "", "");
        }

        /// <summary>
        /// Accepted only in uninitialized. A second call before DisconnectDevice or Close fails
        /// with an error instead of restarting. The busy result means the work happens in later
        /// DoCyclicJobs calls.
        /// </summary>
        public override ReturnCode InitConnection()
        {
            ReturnCode returnCode;
            if (state == CommState.uninitialized)
            {
                // Error fields are cleared only on the accepted path, so a rejected call leaves
                // the previous LastErrorStatus in place.
                lastError = "";
                LastErrorStatus = "";
                state = CommState.initializing_start;
                returnCode = ReturnCode.busy;
            }
            else
            {
                lastError = "Initialization not possible in current state";
                returnCode = ReturnCode.error;
            }
            return returnCode;
        }

        /// <summary>
        /// A live list may start only from unconnected or ready. It ends in unconnected, so the
        /// selected device must be connected again afterwards.
        /// </summary>
        public override ReturnCode GetLivelist()
        {
            if (state == CommState.ready || state == CommState.unconnected)
            {
                // The scan command carries only the adapter identity and no device address, so no
                // prior connect is needed.
                state = CommState.livelistStart;
                return ReturnCode.busy;
            }
            else
            {
                lastError = "Livelist generation not possible in current state";
                return ReturnCode.error;
            }
        }

        /// <summary>
        /// Empty addresses are accepted only by the modes that set bEmptyAddrAllowed. Every part of
        /// a comma list must parse, and only the first value is checked against the mode's range.
        /// For MODBUS, "3,200" passes and "0,5" fails.
        /// </summary>
        private bool chkAddressValid(string address)
        {
            bool bValid = true;
            bool bAllowMultipleAddressParams = false;
            bool bEmptyAddrAllowed = false;
            int iMinAddress;
            int iMaxAddress;
            // Each mode sets its allowed range and decides whether an empty address or a
            // comma-separated list is accepted.
            switch (commMode)
            {
                case "HART":
                    iMinAddress = 0;
                    // HART over USB or an FSK modem allows addresses up to 0x3F, other connections
                    // only up to 0x0F.
                    if (communicationSettings.ConnectType == "USB" || communicationSettings.HARTViaFSKModem)
                    {
                        iMaxAddress = 0x3F;
                    }
                    else
                    {
                        iMaxAddress = 0x0F;
                    }
                    break;
                // PB_DPV1 accepts 0 to 126 (0x7E) and FF 16 to 247 (0x10 to 0xF7). Neither allows
                // an empty address or a list.
                case "PB_DPV1":
                    iMinAddress = 0x00;
                    iMaxAddress = 0x7E;
                    break;
                case "FF":
                    iMinAddress = 0x10;
                    iMaxAddress = 0xF7;
                    break;
                // MODBUS needs at least 1 as its first address. A list is allowed, and
                // connecting_start uses its first entry for the identification request.
                case "MODBUS":
                    iMinAddress = 0x01;
                    iMaxAddress = 0xF7;
                    bAllowMultipleAddressParams = true;
                    break;
                // BLE allows an empty address, which the connect path then sends as A=().
                case "BLE":
                    iMinAddress = 0x00;
                    iMaxAddress = 0x3F;
                    bEmptyAddrAllowed = true;
                    bAllowMultipleAddressParams = true;
                    break;
                case "RS232":
                case "TCP":
                case "USB":
                case "VBUS":
                case "IO_LINK":
                    iMinAddress = 0x00;
                    iMaxAddress = 0xFF;
                    bEmptyAddrAllowed = true;
                    bAllowMultipleAddressParams = true;
                    break;
                // I2C accepts an empty address or a first value of exactly 0. Later list values
                // are only checked to be integers, so "0,5" passes.
                case "I2C":
                    iMinAddress = 0x00;
                    iMaxAddress = 0x00;
                    bEmptyAddrAllowed = true;
                    bAllowMultipleAddressParams = true;
                    break;
                // VBUS_COMPACT accepts only an empty address or exactly 15, and no list.
                case "VBUS_COMPACT":
                    iMinAddress = 0x0f;
                    iMaxAddress = 0x0f;
                    bEmptyAddrAllowed = true;
                    break;
                // Unlisted modes accept a single value from 0 to 255 and never an empty one.
                default:
                    iMinAddress = 0x00;
                    iMaxAddress = 0xFF;
                    break;
            }
            // Validation is skipped only when an empty address is allowed and the address is
            // empty. That case returns true.
            if (!bEmptyAddrAllowed || address != "")
            {
                string[] sParts = address.Split(new char[] { ',' });
                int iAddr;
                foreach (string sPart in sParts)
                {
                    // int.TryParse with default settings accepts surrounding spaces and a leading
                    // sign, so " 3" and "-1" parse. A negative value is rejected below only when
                    // it is the first entry.
                    if (!int.TryParse(sPart, out iAddr))
                    {
                        bValid = false;
                        break;
                    }
                }
                if (!bAllowMultipleAddressParams)
                {
                    // A comma in a mode without lists fails even when every part is a valid
                    // number, for example "3,4" for HART.
                    if (sParts.Length > 1)
                    {
                        bValid = false;
                    }
                }
                int iFirstAddr = 0;
                if (bValid)
                {
                    // Parsed again only after every part passed TryParse, so this cannot throw.
                    // When bValid is already false, iFirstAddr stays 0 and the result stays false.
                    iFirstAddr = int.Parse(sParts[0]);
                }
                // An empty address is rejected here for modes that do not allow it.
                if (address == "" || iFirstAddr < iMinAddress || iFirstAddr > iMaxAddress)
                {
                    bValid = false;
                }
            }
            return bValid;
        }

        /// <summary>
        /// Allowed from unconnected or ready, so a new address can be connected without
        /// disconnecting first. The status fields are reset even when the call is then rejected.
        /// </summary>
        public override ReturnCode ConnectToDevice(string address)
        {
            vvoStatusByte = "0";
            lastError = "";
            LastErrorStatus = "";

            if (state == CommState.unconnected || state == CommState.ready)
            {
                // Checked against commMode's rules before anything is stored. A rejected address
                // leaves sDeviceAddress unchanged.
                if (!chkAddressValid(address))
                {
                    lastError = "Invalid device address";
                    return ReturnCode.error;
                }

                // Stored only after validation. The connect and buffer-size commands all use this
                // copy.
                sDeviceAddress = address;
                state = CommState.connecting_start;
                return ReturnCode.busy;
            }
            else
            {
                lastError = "Connection not possible in current state";
                return ReturnCode.error;
            }
        }

        /// <summary>
        /// Accepted only in a resting state after initialization. During any running action it
        /// fails and Cancel must be used instead. The path ends in uninitialized, so InitConnection
        /// is needed before the next connect.
        /// </summary>
        public override ReturnCode DisconnectDevice()
        {
            if (state == CommState.ready || state == CommState.unconnected)
            {
                state = CommState.disconnecting_start;
                return ReturnCode.busy;
            }
            else
            {
                lastError = "Disconnection not possible in current state";
                return ReturnCode.error;
            }
        }

        /// <summary>
        /// Includes unconnected because transactionStart takes the address from the toolbar and
        /// reads the buffer sizes itself.
        /// </summary>
        public override bool IsReadyForTransaction()
        {
            return state == CommState.ready || state == CommState.unconnected;
        }

        public override bool IsConnectionOnline()
        {
            return state == CommState.ready;
        }

        /// <summary>
        /// Lets the main form tell whether the BLE selection dialog from initializing_step19 is
        /// open at this moment.
        /// </summary>
        public bool IsFrmDeviceSelectorVisible()
        {
            if (formBleAddressSelection == null)
            {
                return false;
            }
            else
            {
                return formBleAddressSelection.Visible;
            }
        }

        /// <summary>
        /// Unlike the other entry points, StartTransaction does not check the current state.
        /// </summary>
        public override ReturnCode StartTransaction(TransactionManager trManager)
        {
            // The manager is kept for transactionStart, transactionSendRequest and
            // transactionPollResponse, which all walk its Items in list order.
            this.trManager = trManager;
            vvoStatusByte = "0";
            lastError = "";
            LastErrorStatus = "";
            state = CommState.transactionStart;
            return ReturnCode.busy;
        }

        /// <summary>
        /// The key and the two nonces are sent as decimal byte lists, separated by "; " inside one
        /// D=( ). With bActivate false an empty "D=();" is sent. An empty array leaves its closing
        /// separator out.
        /// </summary>
        public ReturnCode SwitchEncryption(bool bActivate, byte[] aesKey, byte[] nonceRequest, byte[] nonceResponse)
        {
            // Before initialization the identity is null and the S= field stays empty. With key
            // {1,2}, request nonce {3} and response nonce {4}, the command is "K=Y;S=<id>;D=(1,2;
            // 3; 4);", with commas between the bytes of one array.
            string sCommand = "K=Y;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";D=(";
            if (bActivate)
            {
                // With bActivate true all three arrays are read, so a null array throws here or in
                // the loops below.
                for (int i = 0; i < aesKey.Length; i++)
                {
                    sCommand += aesKey[i].ToString();
                    if (i < aesKey.Length - 1)
                    {
                        sCommand += ",";
                    }
                    else
                    {
                        sCommand += "; ";
                    }
                }
                for (int i = 0; i < nonceRequest.Length; i++)
                {
                    sCommand += nonceRequest[i].ToString();
                    if (i < nonceRequest.Length - 1)
                    {
                        sCommand += ",";
                    }
                    else
                    {
                        sCommand += "; ";
                    }
                }
                for (int i = 0; i < nonceResponse.Length; i++)
                {
                    sCommand += nonceResponse[i].ToString();
                    if (i < nonceResponse.Length - 1)
                    {
                        sCommand += ",";
                    }
                    else
                    {
                        sCommand += ");";
                    }
                }
            }
            else
            {
                sCommand += ");";
            }
            // Runs synchronously and blocks until the DLL answers. Any non-zero status counts as
            // failure.
            int respStatus = vvoCom32DllAccess.SendCommandSync(ref sCommand);
            if (respStatus != 0)
            {
                return ReturnCode.error;
            }
            return ReturnCode.ok;
        }

        /// <summary>
        /// Advances the state machine by one step. Returns busy while an action is running, and ok
        /// or error when it has just finished or nothing is running. Most states either send one
        /// command and move on, or poll once and stay put when no reply is there. Some states block
        /// inside one call: the Plug and Play scan, the synchronous reads in transactionStart and
        /// the message boxes.
        /// </summary>
        public override ReturnCode DoCyclicJobs()
        {
            ReturnCode returnCode;
            string sCommand;
            // The switch runs on a copy, so a state assigned inside a case takes effect only in
            // the next call.
            CommState thisState = state;
            switch (thisState)
            {
                // The resting states uninitialized, unconnected and ready return ok without any
                // DLL traffic.
                case CommState.uninitialized:
                    returnCode = ReturnCode.ok;
                    break;

                case CommState.initializing_start:
                    // Initialization starts by resetting the protocol to NONE. Step 1 requires
                    // status 0 for this reset before it continues.
                    vvoCom32DllAccess.SendCommand("K=M;P=NONE;");
                    state = CommState.initializing_step1;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.initializing_step1:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                string sMode = "";

                                switch (commMode)
                                {
                                    case "TCP":
                                        sMode = "TCP";
                                        break;
                                    case "USB":
                                        sMode = "USB";
                                        break;
                                    case "HART":
                                        if (communicationSettings.HARTViaFSKModem)
                                        {
                                            // FSK modem: the configured modem port followed by
                                            // ",FSKModem", for example "4,FSKModem".
                                            sMode = communicationSettings.FSKModemComPort + ",FSKModem";
                                        }
                                        else if (communicationSettings.ConnectType == "USB")
                                        {
                                            if (communicationSettings.Connect2021)
                                            {
                                                // Connect2021 over USB reads baud rate and parity
                                                // from the "ComTest" ini section. With the defaults
                                                // and port 5 the text is "5,e,8,1,115200".
                                                IniFile iniFile = new IniFile(FormMain.IniFilePath);
                                                int baudrate = iniFile.GetIniValue("ComTest", "Connect2021Baudrate", 115200);
                                                string parity = iniFile.GetIniValue("ComTest", "Connect2021Parity", "e");
                                                // Appending the default and taking the first
                                                // character yields one character even for an empty
                                                // ini value. "" gives "e" and "odd" gives "o".
                                                parity = (parity + "e").Substring(0, 1);
                                                sMode = string.Format("{0},{1},8,1,{2}", communicationSettings.ComPort, parity, baudrate);
                                            }
                                            else
                                            {
                                                sMode = "USB";
                                            }
                                        }
                                        else
                                        {
                                            // HART over a plain serial port is fixed at no parity,
                                            // 8 data bits, 1 stop bit and 9600 baud, for example
                                            // "3,n,8,1,9600".
                                            sMode = string.Format("{0},n,8,1,9600", communicationSettings.ComPort);
                                        }
                                        break;
                                    // I2C builds its port text exactly like HART without the FSK
                                    // option.
                                    case "I2C":
                                        if (communicationSettings.ConnectType == "USB")
                                        {
                                            if (communicationSettings.Connect2021)
                                            {
                                                IniFile iniFile = new IniFile(FormMain.IniFilePath);
                                                int baudrate = iniFile.GetIniValue("ComTest", "Connect2021Baudrate", 115200);
                                                string parity = iniFile.GetIniValue("ComTest", "Connect2021Parity", "e");
                                                parity = (parity + "e").Substring(0, 1);
                                                sMode = string.Format("{0},{1},8,1,{2}", communicationSettings.ComPort, parity, baudrate);
                                            }
                                            else
                                            {
                                                sMode = "USB";
                                            }
                                        }
                                        else
                                        {
                                            sMode = string.Format("{0},n,8,1,9600", communicationSettings.ComPort);
                                        }
                                        break;
                                    case "VBUS":
                                    case "VBUS_COMPACT":
                                        // Both VBUS modes use 9600 baud with parity from the ini
                                        // key ConnectParity, default "n".
                                        IniFile iniFile2 = new IniFile(FormMain.IniFilePath);
                                        string parity2 = iniFile2.GetIniValue("ComTest", "ConnectParity", "n");
                                        // Same one-character rule as above, with "n" as the
                                        // fallback.
                                        parity2 = (parity2 + "n").Substring(0, 1);
                                        sMode = string.Format("{0},{1},8,1,9600", communicationSettings.ComPort, parity2);
                                        break;
                                    case "RS232":
                                        // RS232 takes port, parity and baud rate from its own
                                        // settings object. Its S= serial number below also comes
                                        // from there.
                                        sMode = string.Format("{0},{1},8,1,{2}", rs232Settings.ComPort, rs232Settings.Parity, rs232Settings.Baudrate);
                                        break;
                                    case "MODBUS":
                                        // MODBUS fills all five serial fields from its settings,
                                        // including data bits and stop bits.
                                        sMode = string.Format("{0},{1},{2},{3},{4}",
                                                                communicationSettings.ModbusSettings.ComPort,
                                                                communicationSettings.ModbusSettings.Parity,
                                                                communicationSettings.ModbusSettings.NumDatabits,
                                                                communicationSettings.ModbusSettings.NumStopbits,
                                                                communicationSettings.ModbusSettings.Baudrate);
                                        break;
                                    case "BLE":
                                        sMode = "BLE";
                                        break;
                                    case "IO_LINK":
                                        if (communicationSettings.IOLinkViaEthernet)
                                        {
                                            sMode = "TCP";
                                        }
                                        else
                                        {
                                            sMode = "USB";
                                        }
                                        break;
                                    // PB_DPV1 and FF have no case of their own and get "TCP".
                                    default:
                                        sMode = "TCP";
                                        break;
                                }

                                // Chooses the S= identity. In the second condition && binds
                                // tighter than ||, so it means I2C or HART over USB, or the USB
                                // mode with any connect type.
                                if (commMode == "TCP")
                                {
                                    ActualSerialNumberOrMACAddressOrIPAddress = "'" + communicationSettings.IPAddr + "'";
                                }
                                else if (((commMode == "I2C") || (commMode == "HART")) && (communicationSettings.ConnectType == "USB") || (commMode == "USB"))
                                {
                                    // A configured serial number of 0 becomes "0" here, which
                                    // initializing_step8 can later replace with the first listed
                                    // adapter.
                                    ActualSerialNumberOrMACAddressOrIPAddress = communicationSettings.SerialNumber.ToString();
                                }
                                else if (commMode == "IO_LINK" && communicationSettings.IOLinkViaEthernet)
                                {
                                    ActualSerialNumberOrMACAddressOrIPAddress = "'" + communicationSettings.IOLinkIPAddr + "'";
                                }
                                else if (commMode == "RS232")
                                {
                                    ActualSerialNumberOrMACAddressOrIPAddress = rs232Settings.SerialNumber.ToString();
                                }
                                else
                                {
                                    // Modes without an identity, such as MODBUS, VBUS, serial HART
                                    // or BLE before its dialog, use "0".
                                    ActualSerialNumberOrMACAddressOrIPAddress = "0";
                                }

                                sUsbVendorId = "";
                                sUsbProductId = "";

                                // All four data files are expected in the current working
                                // directory, which may differ from the program folder.
                                string sDir = System.Environment.CurrentDirectory + "\\";
                                string sXmlParaFile = sDir + "vvoParameter.xml";
                                string sXmlParaFileP2V2 = sDir + "vvoParameterP2V2.xml";
                                string sIniFileDPV1 = sDir + "dpv1.ini";
                                string sIniFileFF = sDir + "ff_h1.ini";
                                string sIniFile = FormMain.IniFilePath;

                                IniFile iniFile3 = new IniFile(sIniFile);
                                if (iniFile3.GetIniValue("Global", "AsyncCallMode", 0) != 1)
                                {
                                    iniFile3.WriteIniValue("Global", "AsyncCallMode", "1");
                                }

                                // Decides the SioDTR ini value written below. Both the FSK branch
                                // and the final else give true.
                                bool bSetSioDTR_ON;
                                if (commMode == "HART" && communicationSettings.HARTViaFSKModem)
                                {
                                    bSetSioDTR_ON = true;
                                }
                                else if (communicationSettings.ConnectType == "USB" && communicationSettings.Connect2021)
                                {
                                    bSetSioDTR_ON = (commMode != "I2C") && (commMode != "HART");
                                }
                                else
                                {
                                    bSetSioDTR_ON = true;
                                }
                                // SioDTR is written on every initialization. It is "0" only for
                                // I2C or HART through the USB Connect2021 path, and "1" otherwise.
                                iniFile3.WriteIniValue("Global", "SioDTR", bSetSioDTR_ON ? "1" : "0");

                                // The five file paths are formatted in with single quotes, so a
                                // path containing a quote would break the command syntax.
                                sCommand = "K=I;P=(" + sMode + ");F=('{0}', '{1}', '{2}', '{3}', '{4}');";
                                // Example: "K=I;P=(3,n,8,1,9600);F=('<dir>\vvoParameter.xml',
                                // '<dir>\vvoParameterP2V2.xml', '<dir>\dpv1.ini',
                                // '<dir>\ff_h1.ini', '<ini path>');".
                                sCommand = string.Format(sCommand, sXmlParaFile, sXmlParaFileP2V2, sIniFileDPV1, sIniFileFF, sIniFile);

                                vvoCom32DllAccess.SendCommand(sCommand);
                                state = CommState.initializing_step2;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                // The DLL error text is kept, and initialization_error sends the
                                // protocol reset before the failure is reported.
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 2 selects the bus protocol with K=M once the port is open. HART through an
                // adapter starts with VBUS here and switches to HART or HART_PRIM only in step 11,
                // after the adapter has been set up.
                case CommState.initializing_step2:
                    {
                        string sResp;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResp, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                switch (commMode)
                                {
                                    case "HART":
                                        if (communicationSettings.HARTViaFSKModem)
                                        {
                                            // HartMasterAddress 1 selects HART_PRIM, and any other
                                            // value selects HART. Step 11 and the HART P=13 data
                                            // in step 10 use the same test.
                                            vvoCom32DllAccess.SendCommand("K=M;P=" + ((communicationSettings.HartMasterAddress != 1) ? "HART" : "HART_PRIM") + ";");
                                        }
                                        else
                                        {
                                            vvoCom32DllAccess.SendCommand("K=M;P=VBUS;");
                                        }
                                        break;
                                    case "I2C":
                                    case "VBUS":
                                    case "VBUS_COMPACT":
                                        vvoCom32DllAccess.SendCommand("K=M;P=VBUS;");
                                        break;
                                    case "PB_DPV1":
                                        vvoCom32DllAccess.SendCommand("K=M;P=PROFIBUS;");
                                        break;
                                    case "FF":
                                        vvoCom32DllAccess.SendCommand("K=M;P=FF;");
                                        break;
                                    case "MODBUS":
                                        vvoCom32DllAccess.SendCommand("K=M;P=MODBUS;");
                                        break;
                                    case "IO_LINK":
                                        vvoCom32DllAccess.SendCommand("K=M;P=IoLink;");
                                        break;
                                    case "RS232":
                                    case "TCP":
                                    case "USB":
                                    case "BLE":
                                        // RS232, TCP, USB and BLE select VBUS as well.
                                        vvoCom32DllAccess.SendCommand("K=M;P=VBUS;");
                                        break;
                                }
                                state = CommState.initializing_step3;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 3 routes each mode. FSK modem HART and PB_DPV1, FF, MODBUS, RS232, TCP, USB
                // and IO_LINK finish here. USB HART and I2C go to the adapter search, serial HART
                // and I2C and both VBUS modes to a timed wait, and BLE starts a device scan.
                case CommState.initializing_step3:
                    {
                        string sResp;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResp, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                switch (commMode)
                                {
                                    case "HART":
                                        if (communicationSettings.HARTViaFSKModem)
                                        {
                                            // FSK modem HART skips the adapter checks of steps 9
                                            // to 12 entirely.
                                            state = CommState.initialization_complete;
                                        }
                                        else if (communicationSettings.ConnectType == "USB")
                                        {
                                            state = CommState.initializing_step5;
                                        }
                                        else
                                        {
                                            // The timed wait of step 4 starts counting here.
                                            stopwatchCommDelay.Reset();
                                            stopwatchCommDelay.Start();
                                            state = CommState.initializing_step4;
                                        }
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "I2C":
                                        if (communicationSettings.ConnectType == "USB")
                                        {
                                            state = CommState.initializing_step5;
                                        }
                                        else
                                        {
                                            stopwatchCommDelay.Reset();
                                            stopwatchCommDelay.Start();
                                            state = CommState.initializing_step4;
                                        }
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "VBUS":
                                    case "VBUS_COMPACT":
                                        stopwatchCommDelay.Reset();
                                        stopwatchCommDelay.Start();
                                        state = CommState.initializing_step4;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "PB_DPV1":
                                    case "FF":
                                    case "MODBUS":
                                    case "RS232":
                                    case "TCP":
                                    case "USB":
                                    case "IO_LINK":
                                        state = CommState.initialization_complete;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "BLE":
                                        // BLE starts the XML scan whose reply step 19 shows in the
                                        // selection dialog.
                                        vvoCom32DllAccess.SendCommand("K=S; P=(XML);");
                                        state = CommState.initializing_step19;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    default:
                                        returnCode = ReturnCode.error;
                                        break;
                                }
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.initializing_step4:
                    // Non-blocking wait: each cycle only checks the stopwatch, until
                    // CONNECT3_STARTUP_TIME_MS (3500 ms) have passed since step 3.
                    if (stopwatchCommDelay.ElapsedMilliseconds >= CONNECT3_STARTUP_TIME_MS)
                    {
                        stopwatchCommDelay.Stop();
                        state = CommState.initializing_step9;
                        returnCode = ReturnCode.busy;
                    }
                    else
                    {
                        returnCode = ReturnCode.busy;
                    }
                    break;
                // Step 5 only branches. With Connect2021 the adapter is looked up among Plug and
                // Play devices, otherwise in the XML list the DLL returns.
                case CommState.initializing_step5:
                    if (communicationSettings.Connect2021)
                    {
                        state = CommState.initializing_step6;
                    }
                    else
                    {
                        state = CommState.initializing_step7;
                    }
                    returnCode = ReturnCode.busy;
                    break;
                // Step 6 runs the whole WMI query inside a single DoCyclicJobs call, so the caller
                // waits for it. It must find a device that is working, sits on the configured COM
                // port and has the expected DeviceID prefix.
                case CommState.initializing_step6:

                    // iSerNo stays -1 when no serial number could be read from the DeviceID, so
                    // such a device matches only a configured serial number of 0.
                    bool bConnect3Found = false;
                    int iSerNo = -1;
                    System.Management.ManagementPath p = new System.Management.ManagementPath();
                    p.Server = ".";	// the WMI namespace is located on the local computer
                    p.NamespacePath = @"root\CIMV2";	// normal "\" is escape char, so use "@" or "\\"!
                    p.RelativePath = "Win32_PnPentity";

                    // The WMI class request gives up after 10 seconds. The enumeration below then
                    // covers all Plug and Play devices on the local machine.
                    System.Management.ObjectGetOptions o = new System.Management.ObjectGetOptions(null, new TimeSpan(0, 0, 0, 10), true);

                    // The management class is disposed when the scan ends, even if the enumeration
                    // throws.
                    using (System.Management.ManagementClass mc = new System.Management.ManagementClass(new System.Management.ManagementScope(p), p, o))
                    {
                        // Every Plug and Play entity is visited, and all of its properties are
                        // read before Name, DeviceID and Status are judged.
                        foreach (System.Management.ManagementObject devices in mc.GetInstances())
                        {
                            bool bDevStatusOK = true;
                            string sDevName = "";
                            string sDevId = "";
                            foreach (System.Management.PropertyData property in devices.Properties)
                            {
                                string sPropName = "";
                                if (property.Name != null)
                                {
                                    sPropName = property.Name.ToString();
                                }
                                string sPropValue = "";
                                if (property.Value != null)
                                {
                                    sPropValue = property.Value.ToString();
                                    // An array value's ToString gives only the type name, so the
                                    // elements are appended line by line instead. Only Status,
                                    // DeviceID and Name are used afterwards.
                                    if (sPropValue == "System.String[]")
                                    {
                                        string[] slist = property.Value as string[];

                                        for (int i = 0; i < slist.Length; ++i)
                                        {
                                            string s = slist[i];
                                            sPropValue += "\r\n" + s;
                                        }
                                    }
                                }
                                if (sPropName == "Status")
                                {
                                    // Only a Status property whose text is not "OK" rejects the
                                    // device. An entity without a Status property stays accepted.
                                    bDevStatusOK = sPropValue == "OK";
                                }
                                if (sPropName == "DeviceID")
                                {
                                    sDevId = sPropValue;
                                }
                                if (sPropName == "Name")
                                {
                                    sDevName = sPropValue;
                                }
                            }
                            // The name must contain "(COM" for a port number to be extracted.
                            if ((sDevName.IndexOf("(COM") >= 0) & bDevStatusOK)
                            {
                                // Takes the digits between "(COM" and the next ")". "USB Serial
                                // Port (COM7)" yields 7. The check iIndexClosBracket >= 1 requires
                                // at least one character before the bracket.
                                int iIndexComNo = sDevName.IndexOf("(COM") + 4;
                                int iIndexClosBracket = sDevName.Substring(iIndexComNo).IndexOf(")");
                                ushort iComNo;
                                if (iIndexClosBracket >= 1 && ushort.TryParse(sDevName.Substring(iIndexComNo, iIndexClosBracket), out iComNo) && communicationSettings.ComPort == iComNo)
                                {
                                    // Only a device on the configured COM port that matches this
                                    // exact DeviceID prefix counts as found. The decimal ids
                                    // stored below are compared as strings in initializing_step10.
                                    if (sDevId.StartsWith("FTDIBUS\\VID_0403+PID_6015+"))
                                    {
                                        bConnect3Found = true;
                                        sUsbVendorId = "1027";		// hex 0x0403
                                        sUsbProductId = "24597";	// hex 0x6015

                                        // A serial number is read only from DeviceIDs ending in
                                        // "A\0000". Other matching devices still count as found
                                        // but keep iSerNo at -1.
                                        if (sDevId.EndsWith("A\\0000"))
                                        {
                                            string sConnectTyp = "";

                                            // Reads the character right after "...PID_6015+V". For
                                            // an id such as
                                            // "FTDIBUS\VID_0403+PID_6015+VV12345A\0000", that
                                            // character is 'V' and the digits between the "+VV"
                                            // prefix and the trailing "A\0000" give serial number
                                            // 12345.
                                            switch (sDevId.Substring("FTDIBUS\\VID_0403+PID_6015+V".Length, 1))
                                            {
                                                case "V":
                                                    sConnectTyp = "Connect 4";
                                                    break;
                                                case "P":
                                                    sConnectTyp = "USB Communicator";
                                                    break;
                                            }

                                            // An unknown type character leaves the serial number
                                            // unread.
                                            if (sConnectTyp != "")
                                            {
                                                // The start index uses a two-letter prefix even when
                                                // the type character was 'P'. A non-numeric
                                                // remainder leaves iSerNo at -1.
                                                int iIndexStart = "FTDIBUS\\VID_0403+PID_6015+VV".Length;
                                                int iIndexEnd = sDevId.Length - "A\\0000".Length;
                                                int iSerNoTemp;
                                                if (int.TryParse(sDevId.Substring(iIndexStart, iIndexEnd - iIndexStart), out iSerNoTemp))
                                                {
                                                    iSerNo = iSerNoTemp;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Not finding the adapter on the configured COM port is an error even when a
                    // serial number was given.
                    if (bConnect3Found)
                    {
                        // A configured serial number of 0 accepts whichever matching adapter was
                        // found. Any other value must equal the number parsed from the DeviceID.
                        if ((communicationSettings.SerialNumber == 0) || (iSerNo == communicationSettings.SerialNumber))
                        {
                            state = CommState.initializing_step9;
                            returnCode = ReturnCode.busy;
                        }
                        else
                        {
                            // The adapter was found on the right port, but its serial number
                            // differs from the configured one.
                            lastError = "no CONNECT with selected serialnumber attached";
                            state = CommState.initialization_error;
                            returnCode = ReturnCode.busy;
                        }
                    }
                    else
                    {
                        lastError = "no CONNECT attached";
                        state = CommState.initialization_error;
                        returnCode = ReturnCode.busy;
                    }
                    break;
                // Step 7 requests the XML list of attached adapters, the same "K=S; P=(XML);"
                // command the BLE path uses for its scan.
                case CommState.initializing_step7:
                    sCommand = "K=S; P=(XML);";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.initializing_step8;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.initializing_step8:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            // Only a reply that starts with "0;" and ends with ';' is treated as
                            // XML. The status number returned by PollResp is not checked here.
                            if (sResponse.StartsWith("0;") && sResponse.EndsWith(";"))
                            {
                                // Removes the "0;" status prefix and the trailing ';', leaving the
                                // bare XML text. A response that does not have this shape skips
                                // the XML lookup entirely and initialization continues.
                                sResponse = sResponse.Substring(2, sResponse.Length - 3);
                                // The bare XML is passed to the main form as the fourth of the
                                // four text arguments.
                                parent.NotifyDebugEvent("", "", "", sResponse);

                                // A null resolver keeps LoadXml from fetching any external DTD or
                                // entity referenced in the reply.
                                XmlDocument xdoc = new XmlDocument();
                                xdoc.XmlResolver = null;
                                // Malformed XML makes LoadXml throw an XmlException out of
                                // DoCyclicJobs.
                                xdoc.LoadXml(sResponse);
                                // "0" means no specific adapter was configured. The first device
                                // listed in the XML is then chosen, and its serialNumber attribute
                                // becomes the S= value for all later commands.
                                if (ActualSerialNumberOrMACAddressOrIPAddress == "0")
                                {
                                    XmlNodeList devnodelist = xdoc.SelectNodes("/devices/device");
                                    if (devnodelist.Count >= 1)
                                    {
                                        // Example: for <devices><device serialNumber="123"
                                        // .../></devices> the S= identity becomes 123, which the
                                        // lookup below then finds again.
                                        ActualSerialNumberOrMACAddressOrIPAddress = devnodelist.Item(0).Attributes.GetNamedItem("serialNumber").Value;
                                    }
                                    else
                                    {
                                        lastError = "no CONNECT attached";
                                        state = CommState.initialization_error;
                                        returnCode = ReturnCode.busy;
                                        // break leaves the case at once and skips the step 9
                                        // transition below.
                                        break;
                                    }
                                }

                                // The serial number is placed unescaped inside an XPath string
                                // literal.
                                XmlNodeList nodelist = xdoc.SelectNodes("/devices/device[@serialNumber=\"" + ActualSerialNumberOrMACAddressOrIPAddress + "\"]");
                                if (nodelist.Count >= 1)
                                {
                                    // The ids are kept as the decimal text from the XML, which
                                    // step 10 compares against fixed values.
                                    sUsbVendorId = nodelist.Item(0).Attributes.GetNamedItem("vendorId").Value;
                                    sUsbProductId = nodelist.Item(0).Attributes.GetNamedItem("productId").Value;
                                }
                                else
                                {
                                    lastError = "no CONNECT with selected serialnumber attached";
                                    state = CommState.initialization_error;
                                    returnCode = ReturnCode.busy;
                                    break;
                                }
                            }
                            // Reached both after a successful lookup and when the reply was not
                            // XML.
                            state = CommState.initializing_step9;
                            returnCode = ReturnCode.busy;
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 9 reads parameter 11 from the adapter itself, with an empty address. Step
                // 10 judges the reply.
                case CommState.initializing_step9:
                    // Example: with identity 12345 the command is "K=U;S=12345;A=();P=11;I=();".
                    sCommand = "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=11;I=();";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.initializing_step10;
                    returnCode = ReturnCode.busy;
                    break;

                // Step 10 accepts three adapter families. Each is recognised by the start of the
                // reply text or by the USB ids from step 6 or 8, and anything else fails.
                case CommState.initializing_step10:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                // The adapter is accepted either by the text of its parameter 11
                                // reply or by the USB vendor and product ids collected earlier.
                                // The id check covers the case where the reply text does not start
                                // as expected.
                                if (sResponse.StartsWith("0;'CONNECT") || (sUsbVendorId == "6874" && (sUsbProductId == "1" || sUsbProductId == "6")) || (sUsbVendorId == "1027" && sUsbProductId == "24597"))
                                {
                                    // The first family is then configured with a P=13 write. Its
                                    // data byte depends on the mode: 4 for I2C, 2 or 3 for HART by
                                    // master address, 0 for VBUS and 1 for VBUS_COMPACT.
                                    switch (commMode)
                                    {
                                        case "I2C":
                                            sCommand = "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=13;I=();D=(4);";
                                            vvoCom32DllAccess.SendCommand(sCommand);
                                            state = CommState.initializing_step11;
                                            returnCode = ReturnCode.busy;
                                            break;
                                        case "HART":
                                            sCommand =
                                                "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=13;I=();D=("
                                                 + ((communicationSettings.HartMasterAddress != 1) ? "3" : "2")
                                                + ");";
                                            vvoCom32DllAccess.SendCommand(sCommand);
                                            state = CommState.initializing_step11;
                                            returnCode = ReturnCode.busy;
                                            break;
                                        case "VBUS":
                                            sCommand = "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=13;I=();D=(0);";
                                            vvoCom32DllAccess.SendCommand(sCommand);
                                            state = CommState.initializing_step11;
                                            returnCode = ReturnCode.busy;
                                            break;
                                        case "VBUS_COMPACT":
                                            sCommand = "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=13;I=();D=(1);";
                                            vvoCom32DllAccess.SendCommand(sCommand);
                                            state = CommState.initializing_step11;
                                            returnCode = ReturnCode.busy;
                                            break;
                                        case "PB_DPV1":
                                        case "FF":
                                        case "MODBUS":
                                        case "IO_LINK":
                                        case "BLE":
                                        case "RS232":
                                        case "TCP":
                                        case "USB":
                                        default:
                                            // Only I2C, HART and VBUS variants reach this point.
                                            // Returning error here leaves the state unchanged, so
                                            // the next cycle polls again.
                                            returnCode = ReturnCode.error;      // not possible here
                                            break;
                                    }
                                }
                                else if (sResponse.StartsWith("0;'PLICSMOBILE") || (sUsbVendorId == "6874" && sUsbProductId == "3"))
                                {
                                    if (commMode == "I2C")
                                    {
                                        state = CommState.initialization_complete;
                                        returnCode = ReturnCode.busy;
                                    }
                                    else
                                    {
                                        lastError = "PLICSMOBILE doesn't support HART mode";
                                        state = CommState.initialization_error;
                                        returnCode = ReturnCode.busy;
                                    }
                                }
                                else if (sResponse.ToUpper().StartsWith("0;'MODBUS MODULE") || (sUsbVendorId == "6874" && (sUsbProductId == "4" || sUsbProductId == "5")))
                                {
                                    if (commMode == "I2C")
                                    {
                                        state = CommState.initialization_complete;
                                        returnCode = ReturnCode.busy;
                                    }
                                    else
                                    {
                                        lastError = "Modbus Module doesn't support HART mode";
                                        state = CommState.initialization_error;
                                        returnCode = ReturnCode.busy;
                                    }
                                }
                                else
                                {
                                    // No known family: the error text reports that no adapter is
                                    // attached.
                                    lastError = "no CONNECT attached";
                                    state = CommState.initialization_error;
                                    returnCode = ReturnCode.busy;
                                }
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 11 follows the P=13 write. Each mode either finishes or continues with its
                // own extra setup.
                case CommState.initializing_step11:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                switch (commMode)
                                {
                                    case "I2C":
                                        // Plain I2C mode, or a serial connection, needs no mode
                                        // switch. All other I2C variants go through the
                                        // asynchronous mode switch in steps 13 to 18.
                                        if ((communicationSettings.I2CMode == "I2C") || (communicationSettings.ConnectType == "SIO"))
                                        {
                                            state = CommState.initialization_complete;
                                            returnCode = ReturnCode.busy;
                                        }
                                        else
                                        {
                                            state = CommState.initializing_step13;
                                            returnCode = ReturnCode.busy;
                                        }
                                        break;
                                    case "HART":
                                        // HART now switches from VBUS to the HART protocol. Step
                                        // 12 only waits for that reply.
                                        vvoCom32DllAccess.SendCommand("K=M;P=" + ((communicationSettings.HartMasterAddress != 1) ? "HART" : "HART_PRIM") + ";");
                                        state = CommState.initializing_step12;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "VBUS":
                                    case "VBUS_COMPACT":
                                        state = CommState.initialization_complete;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    default:
                                        returnCode = ReturnCode.error;    // not possible here
                                        break;
                                }
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 12 completes HART initialization once the protocol switch has succeeded.
                case CommState.initializing_step12:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                state = CommState.initialization_complete;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 13 reads parameter 252 with indexes (0,1) at address 0. Only the reply
                // status is used, and the returned value is discarded.
                case CommState.initializing_step13:
                    sCommand = "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(0);P=252;I=(0,1);";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.initializing_step14;
                    returnCode = ReturnCode.busy;
                    break;
                // Step 14 prepares the first of the two parameter numbers for the write in step
                // 15.
                case CommState.initializing_step14:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                // The first attempt uses parameter number 0x28. Step 16 retries
                                // once with 0x84 if the device rejects it.
                                I2CModeSwitchVvo3ParaNum = I2C_MODE_SWITCH_PARANUM_1;
                                state = CommState.initializing_step15;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.initializing_step15:
                    // The last data byte is 1 here and 0 in Close, which writes the same parameter
                    // to undo this mode switch.
                    sCommand =
                        "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(0);P=252;I=(0,"
                        + I2CModeSwitchVvo3ParaNum.ToString()
                        + ");D=(0, 0,0,150,0, 0, 0,0, 1);";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.initializing_step16;
                    returnCode = ReturnCode.busy;
                    break;
                // Step 16 checks the mode-switch write and starts the step 17 wait on success.
                case CommState.initializing_step16:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                stopwatchCommDelay.Reset();
                                stopwatchCommDelay.Start();
                                state = CommState.initializing_step17;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                // Statuses 129 and 132 on the first parameter number trigger
                                // exactly one retry with the second number. A second failure, or
                                // any other status, ends initialization with an error.
                                if (iRespStatus == 129 || iRespStatus == 132)
                                {
                                    // The second number is tried only once. A failure on it falls
                                    // through to the error below with the DLL's error text.
                                    if (I2CModeSwitchVvo3ParaNum == I2C_MODE_SWITCH_PARANUM_1)
                                    {
                                        I2CModeSwitchVvo3ParaNum = I2C_MODE_SWITCH_PARANUM_2;
                                        state = CommState.initializing_step15;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    }
                                }
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.initializing_step17:
                    // Waits I2C_MODE_SWITCH_DELAY_MS (1000 ms) after a successful switch before
                    // sending the next combined command.
                    if (stopwatchCommDelay.ElapsedMilliseconds >= I2C_MODE_SWITCH_DELAY_MS)
                    {
                        stopwatchCommDelay.Stop();
                        // The three parts share one K=D header with an empty address, so they go
                        // out as one combined request.
                        sCommand = "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();";
                        // disable sync poll
                        sCommand += "P=E42;I=(6,0,1);D=(17);";

                        // disable timeout monitoring for asynchronous I2C slave scan
                        sCommand += "P=E42;I=(6,0,2);D=(0);";

                        // scan i2c bus
                        sCommand += "P=13;I=();D=(5);";

                        vvoCom32DllAccess.SendCommand(sCommand);
                        state = CommState.initializing_step18;
                        returnCode = ReturnCode.busy;
                    }
                    else
                    {
                        returnCode = ReturnCode.busy;
                    }
                    break;
                // Step 18 ends the I2C mode switch. A failure reports the error without setting
                // the flag, so Close does not try to undo the switch.
                case CommState.initializing_step18:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                // Marks that Close must restore the mode. This flag is only set
                                // after the final step of the switch succeeds.
                                bI2CAsyncModeActive = true;
                                state = CommState.initialization_complete;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 19 takes the first BLE scan result and opens the selection dialog with it.
                case CommState.initializing_step19:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                // Strips "0;" and the trailing ';' from the scan result. The
                                // response is assumed to have at least three characters here.
                                sResponse = sResponse.Substring(2, sResponse.Length - 3);
                                parent.NotifyDebugEvent("", "", "", sResponse);

                                // The main form stays disabled while the selection dialog is open.
                                // Steps 20 and 21 keep rescanning and refreshing the dialog until
                                // it is closed. The main form is enabled again only in step 21,
                                // after the dialog closes.
                                parent.Enabled = false;
                                // A new dialog instance is created each time. ShowDevices gets the
                                // bare XML text.
                                formBleAddressSelection = new FormBleAddressSelection();
                                formBleAddressSelection.ShowDevices(sResponse);
                                formBleAddressSelection.Show();
                                formBleAddressSelection.Focus();
                                state = CommState.initializing_step20;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.initialization_error;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 20 repeats the scan. Steps 20 and 21 alternate once per reply, so the
                // dialog list is refreshed as long as it stays open.
                case CommState.initializing_step20:
                    vvoCom32DllAccess.SendCommand("K=S; P=(XML);");
                    state = CommState.initializing_step21;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.initializing_step21:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            // The dialog's visibility is checked only after a scan response
                            // arrives, so closing it takes effect at the end of the current scan.
                            // An empty selection counts as a cancel.
                            if (!formBleAddressSelection.Visible)
                            {
                                if (formBleAddressSelection.selectedMacAddress == "")
                                {
                                    sBleAddress = "";
                                    lastError = "no Bluetooth LE device selected";
                                    state = CommState.initialization_error;
                                }
                                else
                                {
                                    // The chosen MAC address becomes the S= identity for all
                                    // following commands, replacing the "0" set in step 1.
                                    ActualSerialNumberOrMACAddressOrIPAddress = formBleAddressSelection.selectedMacAddress;

                                    // For short name X and MAC address Y the display text is "X
                                    // (Y)".
                                    sBleAddress = formBleAddressSelection.selectedShortName + " (" + formBleAddressSelection.selectedMacAddress + ")";

                                    state = CommState.initializing_step22;
                                }
                                formBleAddressSelection = null;
                                parent.Enabled = true;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                // A failed scan leaves the list in the dialog unchanged and simply
                                // scans again.
                                if (iRespStatus == 0)
                                {
                                    sResponse = sResponse.Substring(2, sResponse.Length - 3);
                                    parent.NotifyDebugEvent("", "", "", sResponse);
                                    formBleAddressSelection.ShowDevices(sResponse);
                                }
                                state = CommState.initializing_step20;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Step 22 reads parameter 93 from the chosen device with an empty address. Step 23
                // judges the reply and may send the flow back here.
                case CommState.initializing_step22:
                    {
                        string sCommand1 = "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=93;I=(0);";
                        vvoCom32DllAccess.SendCommand(sCommand1);
                        state = CommState.initializing_step23;
                        returnCode = ReturnCode.busy;
                        break;
                    }
                // Step 23. LastError equals "Insufficient authentication" after a reply such as
                // "1000;'Insufficient authentication';", because PollResp strips the status and
                // the quotes for status 1000.
                case CommState.initializing_step23:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                state = CommState.initialization_complete;
                                returnCode = ReturnCode.busy;
                            }
                            else if (vvoCom32DllAccess.LastError == "Insufficient authentication")
                            {
                                // The modal box blocks this cyclic call until the user answers. OK
                                // retries the bonding request from step 22.
                                if (MessageBox.Show("Bluetooth LE device could not be bonded.\r\n" +
                                            "Hold Bluetooth LE dongle as close as possible to the target device and press OK.",
                                            "" + Assembly.GetExecutingAssembly().GetName().Name,
                                            MessageBoxButtons.OKCancel)
                                            == System.Windows.Forms.DialogResult.OK)
                                {
                                    // The retry sends the same P=93 read again. There is no limit
                                    // on the number of retries.
                                    state = CommState.initializing_step22;
                                    returnCode = ReturnCode.busy;
                                }
                                else
                                {
                                    lastError = "Bonding canceled by user";
                                    state = CommState.initialization_error;
                                    returnCode = ReturnCode.busy;
                                }
                            }
                            else
                            {
                                // For BLE, statuses 150 and 129 still complete initialization. The
                                // address used here is only a placeholder, so these replies are
                                // expected.
                                if (((iRespStatus == 150) || (iRespStatus == 129)) && commMode == "BLE")
                                {
                                    state = CommState.initialization_complete;
                                    returnCode = ReturnCode.busy;
                                }
                                else
                                {
                                    lastError = vvoCom32DllAccess.LastError;
                                    state = CommState.initialization_error;
                                    returnCode = ReturnCode.busy;
                                }
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.initialization_error:
                    // After any initialization error, the protocol is reset to NONE before the
                    // state returns to uninitialized. The outcome is reported only after that
                    // reset has been answered.
                    vvoCom32DllAccess.SendCommand("K=M;P=NONE;");
                    state = CommState.initialization_disconnectingDueToError;
                    returnCode = ReturnCode.busy;
                    break;
                // Waits for the reset reply whatever its status, then reports the initialization
                // as failed.
                case CommState.initialization_disconnectingDueToError:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            state = CommState.uninitialized;
                            // The final result of the initialization is reported only once, here
                            // or at initialization_complete.
                            SendCommActionFinished(ReturnCode.error);
                            returnCode = ReturnCode.error;
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.initialization_complete:
                    // Each initialization clears the stored buffer sizes, so the first transaction
                    // after a reconnect reads them again.
                    bBufLenRead = false;
                    // Every listed mode ends initialization in unconnected. A device still has to
                    // be connected with ConnectToDevice or addressed through a transaction.
                    switch (commMode)
                    {
                        case "TCP":
                        case "USB":
                        case "RS232":
                        case "I2C":
                        case "MODBUS":
                        case "IO_LINK":
                        case "BLE":
                        case "VBUS":
                        case "VBUS_COMPACT":
                            state = CommState.unconnected;
                            break;
                        case "HART":
                        case "PB_DPV1":
                        case "FF":
                            state = CommState.unconnected;
                            break;
                    }

                    SendCommActionFinished(ReturnCode.ok);
                    returnCode = ReturnCode.ok;
                    break;
                case CommState.unconnected:
                    returnCode = ReturnCode.ok;
                    break;

                // connecting_start sends one mode-specific identification request and moves to the
                // matching wait state. All wait states share one poll case below.
                case CommState.connecting_start:
                    switch (commMode)
                    {
                        case "TCP":
                        case "USB":
                        case "RS232":
                        case "I2C":
                        case "BLE":
                        case "VBUS":
                        case "VBUS_COMPACT":
                        case "IO_LINK":
                            // These interfaces connect by reading parameter 93 at the given
                            // address. The replies in the step below accept placeholder addresses
                            // for some of them.
                            sCommand = "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=93;I=(0);";
                            vvoCom32DllAccess.SendCommand(sCommand);
                            state = CommState.connecting_ble_rs232_usb_tcp_i2c_vbus_step1;
                            break;
                        case "HART":
                            // HART connects by reading the long address, which the next step
                            // stores for later commands.
                            sCommand = "K=A;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");";
                            vvoCom32DllAccess.SendCommand(sCommand);
                            state = CommState.connecting_hart_step1;
                            break;
                        case "PB_DPV1":
                            // PB_DPV1 reads slot 1, index 0 with K=R.
                            sCommand = "K=R;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(1,0);";
                            vvoCom32DllAccess.SendCommand(sCommand);
                            state = CommState.connecting_profibus_step1;
                            break;
                        case "FF":
                            // FF uses K=G with P=0.
                            sCommand = "K=G;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=0;";
                            vvoCom32DllAccess.SendCommand(sCommand);
                            state = CommState.connecting_ff_step1;
                            break;
                        case "MODBUS":
                            string[] slaves = sDeviceAddress.Split(new char[] { ',' });
                            // Only the first comma-separated Modbus address is used for this
                            // identification request. The full address list is passed in step 2.
                            sCommand = "K=R;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + slaves[0] + ");D=(43,14,1,0);";
                            vvoCom32DllAccess.SendCommand(sCommand);
                            state = CommState.connecting_modbus_step1;
                            break;
                    }
                    returnCode = ReturnCode.busy;
                    break;
                // Shared poll for the first connect reply of every mode. MODBUS needs one more
                // request, HART stores its long address, and the others go straight to the
                // buffer-size read.
                case CommState.connecting_hart_step1:
                case CommState.connecting_profibus_step1:
                case CommState.connecting_ff_step1:
                case CommState.connecting_modbus_step1:
                case CommState.connecting_ble_rs232_usb_tcp_i2c_vbus_step1:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                switch (commMode)
                                {
                                    case "MODBUS":
                                        // The second MODBUS request passes the whole address list,
                                        // for example A=(3,200).
                                        sCommand = "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=93;I=(0);";
                                        vvoCom32DllAccess.SendCommand(sCommand);
                                        state = CommState.connecting_modbus_step2;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    case "HART":
                                        // The HART long address reply "0;m;d;s;" becomes "m;d;s".
                                        // Its three fields are the manufacturer id, device ident
                                        // number and device serial number shown by IdentNo.
                                        sLongFrameAddr = sResponse.Substring(2, sResponse.Length - 3);
                                        // The short address is remembered so transactionStart can
                                        // tell whether this long address still applies.
                                        sShortFrameAddr = sDeviceAddress;
                                        string[] sParts = sLongFrameAddr.Split(new char[] { ';' });
                                        // int.Parse throws if the reply does not carry three
                                        // numeric fields.
                                        manufacturerId = int.Parse(sParts[0]);
                                        deviceIdentNo = int.Parse(sParts[1]);
                                        deviceSerNo = int.Parse(sParts[2]);
                                        state = CommState.connecting_getBufSize;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    default:
                                        state = CommState.connecting_getBufSize;
                                        returnCode = ReturnCode.busy;
                                        break;
                                }
                            }
                            else
                            {
                                if (iRespStatus == 129)
                                {
                                    // For these interfaces, status 129 still continues to the
                                    // buffer size query. The address used here is only a
                                    // placeholder, so this reply is expected.
                                    if (commMode == "RS232" || commMode == "TCP" || commMode == "I2C" || commMode == "VBUS" || commMode == "VBUS_COMPACT")
                                    {
                                        // response still invalid, since secified address for these interfaces is just a fake entry
                                        state = CommState.connecting_getBufSize;
                                        returnCode = ReturnCode.busy;
                                        break;
                                    }
                                }
                                if ((iRespStatus == 150 || iRespStatus == 129) && (commMode == "BLE"))
                                {
                                    // response still invalid, since secified address for Bluetooth LE is just a fake entry
                                    state = CommState.connecting_getBufSize;
                                    returnCode = ReturnCode.busy;
                                    break;
                                }
                                // Any other failure returns to unconnected with the DLL text and
                                // reports the error.
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.unconnected;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // MODBUS step 2 only checks the status of the P=93 read before the buffer-size
                // read.
                case CommState.connecting_modbus_step2:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                state = CommState.connecting_getBufSize;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.unconnected;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.connecting_getBufSize:
                    // Selects the first index of parameter 48 by bus type. Interfaces without a
                    // specific value use 1.
                    byte maxBytesShortFrameDiv2 = 1;
                    switch (commMode)
                    {
                        case "HART":
                            maxBytesShortFrameDiv2 = 6;
                            break;
                        case "PB_DPV1":
                            maxBytesShortFrameDiv2 = 7;
                            break;
                        case "FF":
                            maxBytesShortFrameDiv2 = 9;
                            break;
                        case "I2C":
                            maxBytesShortFrameDiv2 = 8;
                            break;
                        case "RS232":
                        case "TCP":
                        case "USB":
                        case "MODBUS":
                        case "BLE":
                        case "VBUS":
                        case "VBUS_COMPACT":
                        case "IO_LINK":
                            maxBytesShortFrameDiv2 = 1;
                            break;
                    }
                    // One command carries three sub-requests. For HART it reads
                    // "P=48;I=(6,6);P=48;I=(6,7);P=252;I=(0,18);", and the reply is parsed in that
                    // order: short request size, short response size, long frame data.
                    sCommand =
                        "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");"
                        + "P=48;I=(" + maxBytesShortFrameDiv2.ToString() + ",6);"
                        + "P=48;I=(" + maxBytesShortFrameDiv2.ToString() + ",7);"
                        + "P=252;I=(0,18);";

                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.connecting_gettingBufSize;
                    returnCode = ReturnCode.busy;
                    break;
                // Reply example: "0;(64);0;(60);0;(1;2;8;0;4;0);" gives ShortFrameReq 64,
                // ShortFrameRsp 60 and long sizes 2048 and 1024.
                case CommState.connecting_gettingBufSize:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            bool bFormatError = false;
                            string sResponseSplit = sResponse;
                            // The reply carries exactly three sub-responses, one per requested
                            // parameter. A status of 0 is followed by "(values);". Statuses 129
                            // and 132 set the fallback for that part only. Any other status aborts
                            // with fallback values.
                            for (int i = 0; i < 3 && bFormatError == false; i++)
                            {
                                // A reply that runs out before all three parts have been parsed is
                                // a format error.
                                if (sResponseSplit == "")
                                {
                                    bFormatError = true;
                                    break;
                                }
                                // Splitting into at most two parts keeps the remainder intact for
                                // the next iteration.
                                string[] strArr = sResponseSplit.Split(new char[] { ';' }, 2);
                                string status = strArr[0];
                                sResponseSplit = strArr[1];

                                switch (status)
                                {
                                    case "0":
                                        {
                                            // Substring(1) drops the "(", and the split on ");"
                                            // separates this value list from the rest of the
                                            // reply.
                                            strArr = sResponseSplit.Substring(1).Split(new string[] { ");" }, 2, StringSplitOptions.None);
                                            string sParsedPart = strArr[0];
                                            if (strArr.Length >= 2)
                                            {
                                                sResponseSplit = strArr[1];
                                            }
                                            else
                                            {
                                                sResponseSplit = "";
                                            }

                                            switch (i)
                                            {
                                                case 0:
                                                    // The short sizes must each be a single number.
                                                    // uint.Parse throws on anything else.
                                                    maxPacketSizeAccDevParams.ShortFrameReq = uint.Parse(sParsedPart);
                                                    break;
                                                case 1:
                                                    maxPacketSizeAccDevParams.ShortFrameRsp = uint.Parse(sParsedPart);
                                                    break;
                                                case 2:
                                                    // The long frame part is a list of byte values, of
                                                    // which indexes 2 to 5 are used.
                                                    string[] sArr = sParsedPart.Split(new char[] { ';' });
                                                    if (sArr.Length >= 6)
                                                    {
                                                        // Bytes 2 and 3 give the long request size and bytes
                                                        // 4 and 5 the long response size, each high byte
                                                        // first. Values "x;x;8;0;4;0" give 8*256+0 = 2048
                                                        // and 4*256+0 = 1024.
                                                        maxPacketSizeAccDevParams.LongFrameReq = (uint.Parse(sArr[2]) << 8) + (uint.Parse(sArr[3]));
                                                        maxPacketSizeAccDevParams.LongFrameRsp = (uint.Parse(sArr[4]) << 8) + (uint.Parse(sArr[5]));
                                                    }
                                                    else
                                                    {
                                                        // Fewer than six values mean the device gives no
                                                        // long-frame sizes, and a zero size makes
                                                        // bLongFrameSupported false.
                                                        maxPacketSizeAccDevParams.LongFrameReq = 0;
                                                        maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                                    }
                                                    break;
                                            }
                                            break;
                                        }
                                    case "129":
                                    case "132":
                                        switch (i)
                                        {
                                            case 0:
                                                maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                                break;
                                            case 1:
                                                maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                                break;
                                            case 2:
                                                maxPacketSizeAccDevParams.LongFrameReq = 0;
                                                maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                                break;
                                        }
                                        break;
                                    default:
                                        // invalid response (status not OK nor "buffer time out")
                                        bFormatError = true;
                                        break;
                                }
                            }
                            // An unusable reply leaves the connection unconnected with minimal
                            // sizes of 1 byte per short frame and no long frames.
                            if (bFormatError)
                            {
                                // set sensible fallback values
                                maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                maxPacketSizeAccDevParams.LongFrameReq = 0;
                                maxPacketSizeAccDevParams.LongFrameRsp = 0;

                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.unconnected;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                            else
                            {
                                // Sizes now count as read for this address. The mode-specific caps
                                // below adjust them before the state becomes ready.
                                bBufLenRead = true;
                                if (commMode == "I2C" || commMode == "VBUS" || commMode == "VBUS_COMPACT")
                                {
                                    if (communicationSettings.ConnectType == "SIO")
                                    {
                                        // With a serial connection and no address, only one byte
                                        // per short frame is allowed. I2C over a serial connection
                                        // is limited to 128 bytes in each direction.
                                        if (sDeviceAddress == "")
                                        {
                                            maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                            maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                        }
                                        else if (commMode == "I2C")
                                        {
                                            if (maxPacketSizeAccDevParams.ShortFrameReq > 128)
                                            {
                                                maxPacketSizeAccDevParams.ShortFrameReq = 128;
                                            }
                                            if (maxPacketSizeAccDevParams.ShortFrameRsp > 128)
                                            {
                                                maxPacketSizeAccDevParams.ShortFrameRsp = 128;
                                            }
                                        }
                                    }
                                }
                                if (commMode == "HART")
                                {
                                    // HART caps the short frame request at 238 and the response at
                                    // 237, and never uses long frames.
                                    if (maxPacketSizeAccDevParams.ShortFrameReq > 238)
                                    {
                                        // max value is 240 - for telegrams that are further processed by vvocom32.dll! 
                                        maxPacketSizeAccDevParams.ShortFrameReq = 238;
                                    }
                                    if (maxPacketSizeAccDevParams.ShortFrameRsp > 237)
                                    {
                                        // max value is 240 - 3 = 237
                                        maxPacketSizeAccDevParams.ShortFrameRsp = 237;
                                    }
                                    maxPacketSizeAccDevParams.LongFrameReq = 0;
                                    maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                }
                                // The connect path reaches ready only here.
                                state = CommState.ready;
                                SendCommActionFinished(ReturnCode.ok);
                                returnCode = ReturnCode.ok;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.ready:
                    returnCode = ReturnCode.ok;
                    break;

                case CommState.livelistStart:
                    // The scan command carries only the adapter identity. Its reply lists the
                    // addresses that were found.
                    vvoCom32DllAccess.SendCommand("K=S;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";");
                    state = CommState.livelistRunning;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.livelistRunning:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            if (iRespStatus == 0)
                            {
                                // "0;3;5;12;" loses its trailing ';' and splits into
                                // "0","3","5","12". The status field is skipped, which gives three
                                // devices at addresses 3, 5 and 12.
                                string[] addrParts = sResponse.Substring(0, sResponse.Length - 1).Split(';');
                                // The previous results are dropped, and each new item starts
                                // unread with empty texts.
                                livelistResult = new LivelistResult(addrParts.Length - 1);
                                for (int i = 0; i < addrParts.Length - 1; i++)
                                {
                                    // int.Parse throws on a non-numeric address field in the scan
                                    // reply.
                                    livelistResult.Items[i].address = int.Parse(addrParts[i + 1]);
                                }

                                // "0;" means an empty live list. That case ends successfully after
                                // a message box instead of opening the list window.
                                if (sResponse == "0;")
                                {
                                    MessageBox.Show("Livelist: no device found",
                                                    "" + Assembly.GetExecutingAssembly().GetName().Name,
                                                    MessageBoxButtons.OK);
                                    state = CommState.unconnected;
                                    SendCommActionFinished(ReturnCode.ok);
                                    returnCode = ReturnCode.ok;
                                }
                                else
                                {
                                    // A non-empty list starts the per-device reading loop.
                                    state = CommState.livelistSelectNextDevice;
                                    returnCode = ReturnCode.busy;
                                }
                            }
                            else
                            {
                                // A failed scan returns to unconnected, even if the state was
                                // ready before.
                                lastError = vvoCom32DllAccess.LastError;
                                state = CommState.unconnected;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                case CommState.livelistSelectNextDevice:
                    // Closing the list window stops further reading even while some devices are
                    // still unread.
                    if (formLivelist != null && !formLivelist.Visible)
                    {
                        state = CommState.livelistFormWasClosed;
                        returnCode = ReturnCode.busy;
                    }
                    else
                    {
                        // The XML of all results so far is rebuilt on every pass, so the window
                        // refreshes after each device.
                        XmlDocument xmlDevices = new XmlDocument();
                        // The XML passed on looks like <devices><device address="3"
                        // deviceName="..." tag="" serialNumber="" error=""/></devices>, with one
                        // element per found address.
                        xmlDevices.LoadXml("<devices/>");

                        for (int i = 0; i < livelistResult.Items.Length; i++)
                        {
                            XmlDocument xmlResult = new XmlDocument();
                            // Values are set as attribute values through the DOM, so quotes or '<'
                            // in a device name are escaped in InnerXml.
                            xmlResult.LoadXml("<device address=\"\" deviceName=\"\" tag=\"\" serialNumber=\"\" error=\"\"/>");

                            XmlNode xnode = xmlResult.SelectSingleNode("/device");
                            xnode.Attributes.GetNamedItem("address").Value = livelistResult.Items[i].address.ToString();
                            xnode.Attributes.GetNamedItem("deviceName").Value = livelistResult.Items[i].szDeviceName;
                            xnode.Attributes.GetNamedItem("serialNumber").Value = livelistResult.Items[i].szSerialNumber;
                            xnode.Attributes.GetNamedItem("tag").Value = livelistResult.Items[i].szTag;
                            xnode.Attributes.GetNamedItem("error").Value = livelistResult.Items[i].szError;
                            XmlNode newNode = xmlDevices.ImportNode(xmlResult.DocumentElement, true);
                            xmlDevices.SelectSingleNode("/devices").AppendChild(newNode);
                        }
                        String sDevs = xmlDevices.InnerXml;
                        parent.NotifyDebugEvent("", "", "", sDevs);

                        // The first pass disables the main form and opens the window. Later passes
                        // only refresh its contents.
                        if (formLivelist == null)
                        {
                            parent.Enabled = false;
                            formLivelist = new FormLivelist();
                            formLivelist.ShowDevices(sDevs);
                            formLivelist.Show();
                            formLivelist.Focus();
                        }
                        else
                        {
                            formLivelist.ShowDevices(sDevs);
                        }

                        bool bDeviceFound = false;
                        // Searches again from the start for the first device not yet read. Each
                        // device is handled once because its bValuesRead flag is set after the
                        // serial number step or after an aborting error.
                        iLivelistCurDevice = 0;
                        while (iLivelistCurDevice < livelistResult.Items.Length)
                        {
                            if (!livelistResult.Items[iLivelistCurDevice].bValuesRead)
                            {
                                bDeviceFound = true;
                                break;
                            }
                            iLivelistCurDevice++;
                        }

                        if (bDeviceFound)
                        {
                            state = CommState.livelistReadDeviceName;
                            returnCode = ReturnCode.busy;
                        }
                        else
                        {
                            // All devices are read. The window stays open, and
                            // livelistChkFormClosed waits for the user to close it.
                            state = CommState.livelistChkFormClosed;
                            returnCode = ReturnCode.busy;
                        }
                    }
                    break;
                // Checks the window's visibility once per cycle without any DLL traffic.
                case CommState.livelistChkFormClosed:
                    if (formLivelist != null && !formLivelist.Visible)
                    {
                        state = CommState.livelistFormWasClosed;
                    }
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.livelistFormWasClosed:
                    {
                        // Only an OK result puts the chosen address in the toolbar. The main form
                        // is enabled again in either case.
                        if (formLivelist.DialogResult == System.Windows.Forms.DialogResult.OK)
                        {
                            parent.setToolbarAddress(formLivelist.selectedAddress);
                        }
                        formLivelist = null;
                        parent.Enabled = true;
                        state = CommState.unconnected;
                        SendCommActionFinished(ReturnCode.ok);
                        returnCode = ReturnCode.ok;
                        break;
                    }
                // The name request combines two sub-requests, P=252 I=(0,2) and P=11, in one K=UB
                // command at the device's address. The poll state uses the first reply if it
                // succeeded and otherwise falls back to the second.
                case CommState.livelistReadDeviceName:
                    sCommand = "K=UB;S="
                                + ActualSerialNumberOrMACAddressOrIPAddress + ";A=("
                                + livelistResult.Items[iLivelistCurDevice].address
                                + "); "
                                + "P=252;I=(0,2); P=11;I=();";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.livelistPollDeviceNameResp;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.livelistPollDeviceNameResp:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            bool bIgnoreParameter = false;
                            string sRetVal = "";
                            // The first field is parsed without TryParse, so a reply without a
                            // numeric status throws here.
                            int iStatus = int.Parse(sResponse.Substring(0, sResponse.IndexOf(';')));
                            if (iStatus == 0)
                            {
                                // Only the first parenthesized group is used. For
                                // "0;(65;66;0);0;(...);" that group is "65;66;0".
                                int iBracketStart = sResponse.IndexOf('(');
                                int iBracketClose = sResponse.IndexOf(')');
                                string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                string[] aParaValues;
                                if (sParaValues == "")
                                {
                                    aParaValues = new string[] { };
                                }
                                else
                                {
                                    aParaValues = sParaValues.Split(new char[] { ';' });
                                }
                                for (int j = 0; j < aParaValues.Length; j++)
                                {
                                    // byte.Parse throws for values above 255 or non-numbers.
                                    byte bVal = byte.Parse(aParaValues[j]);
                                    if (bVal == 0)
                                    {
                                        break;
                                    }
                                    // Each value is one character code. Reading stops at the first
                                    // 0 byte, so "65;66;0;67" gives "AB".
                                    sRetVal += (char)bVal;
                                }
                                livelistResult.Items[iLivelistCurDevice].szDeviceName = sRetVal;
                            }
                            else if (iStatus == 140 || iStatus == 141 || iStatus == 147 || iStatus == 148 || iStatus == 150 || iStatus == 1000)
                            {
                                livelistResult.Items[iLivelistCurDevice].szError = vvoCom32DllAccess.LastError;
                                bIgnoreParameter = true;
                            }
                            else
                            {
                                // For any other status the first sub-response is dropped and the
                                // second one, the plain parameter read, is used instead. If that
                                // also fails, the error text is stored in braces.
                                sResponse = sResponse.Substring(sResponse.IndexOf(';') + 1);
                                bool bStatusOK = false;
                                if ((sResponse != "") && (int.TryParse(sResponse.Substring(0, sResponse.IndexOf(';')), out iStatus)) && (iStatus == 0))
                                {
                                    bStatusOK = true;
                                }
                                if (bStatusOK)
                                {
                                    int iBracketStart = sResponse.IndexOf('(');
                                    int iBracketClose = sResponse.IndexOf(')');
                                    string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                    string[] aParaValues;
                                    if (sParaValues == "")
                                    {
                                        aParaValues = new string[] { };
                                    }
                                    else
                                    {
                                        aParaValues = sParaValues.Split(new char[] { ';' });
                                    }
                                    for (int j = 0; j < aParaValues.Length; j++)
                                    {
                                        byte bVal = byte.Parse(aParaValues[j]);
                                        if (bVal == 0)
                                        {
                                            break;
                                        }
                                        sRetVal += (char)bVal;
                                    }
                                    livelistResult.Items[iLivelistCurDevice].szDeviceName = sRetVal;
                                }
                                else
                                {
                                    // The braces mark an error text shown in place of a value.
                                    livelistResult.Items[iLivelistCurDevice].szDeviceName = "{" + vvoCom32DllAccess.LastError + "}";
                                }
                            }

                            // bIgnoreParameter skips tag and serial number for this device.
                            // Otherwise the tag is read next.
                            if (bIgnoreParameter)
                            {
                                livelistResult.Items[iLivelistCurDevice].bValuesRead = true;
                                state = CommState.livelistSelectNextDevice;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                state = CommState.livelistReadTag;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // The tag read pairs P=252 I=(0,11) with P=3 I=(0) and is judged like the name
                // read.
                case CommState.livelistReadTag:
                    sCommand = "K=UB;S="
                                + ActualSerialNumberOrMACAddressOrIPAddress + ";A=("
                                + livelistResult.Items[iLivelistCurDevice].address
                                + "); "
                                + "P=252;I=(0,11); P=3;I=(0);";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.livelistPollTagResp;
                    returnCode = ReturnCode.busy;
                    break;
                // Same parsing as the name poll, storing the text in szTag.
                case CommState.livelistPollTagResp:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            bool bIgnoreParameter = false;
                            string sRetVal = "";
                            int iStatus = int.Parse(sResponse.Substring(0, sResponse.IndexOf(';')));
                            if (iStatus == 0)
                            {
                                int iBracketStart = sResponse.IndexOf('(');
                                int iBracketClose = sResponse.IndexOf(')');
                                string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                string[] aParaValues;
                                if (sParaValues == "")
                                {
                                    aParaValues = new string[] { };
                                }
                                else
                                {
                                    aParaValues = sParaValues.Split(new char[] { ';' });
                                }
                                for (int j = 0; j < aParaValues.Length; j++)
                                {
                                    byte bVal = byte.Parse(aParaValues[j]);
                                    if (bVal == 0)
                                    {
                                        break;
                                    }
                                    sRetVal += (char)bVal;
                                }
                                livelistResult.Items[iLivelistCurDevice].szTag = sRetVal;
                            }
                            else if (iStatus == 140 || iStatus == 141 || iStatus == 147 || iStatus == 148 || iStatus == 150 || iStatus == 1000)
                            {
                                livelistResult.Items[iLivelistCurDevice].szError = vvoCom32DllAccess.LastError;
                                bIgnoreParameter = true;
                            }
                            else
                            {
                                sResponse = sResponse.Substring(sResponse.IndexOf(';') + 1);
                                bool bStatusOK = false;
                                if ((sResponse != "") && (int.TryParse(sResponse.Substring(0, sResponse.IndexOf(';')), out iStatus)) && (iStatus == 0))
                                {
                                    bStatusOK = true;
                                }
                                if (bStatusOK)
                                {
                                    int iBracketStart = sResponse.IndexOf('(');
                                    int iBracketClose = sResponse.IndexOf(')');
                                    string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                    string[] aParaValues;
                                    if (sParaValues == "")
                                    {
                                        aParaValues = new string[] { };
                                    }
                                    else
                                    {
                                        aParaValues = sParaValues.Split(new char[] { ';' });
                                    }
                                    for (int j = 0; j < aParaValues.Length; j++)
                                    {
                                        byte bVal = byte.Parse(aParaValues[j]);
                                        if (bVal == 0)
                                        {
                                            break;
                                        }
                                        sRetVal += (char)bVal;
                                    }
                                    livelistResult.Items[iLivelistCurDevice].szTag = sRetVal;
                                }
                                else
                                {
                                    livelistResult.Items[iLivelistCurDevice].szTag = "{" + vvoCom32DllAccess.LastError + "}";
                                }
                            }

                            if (bIgnoreParameter)
                            {
                                livelistResult.Items[iLivelistCurDevice].bValuesRead = true;
                                state = CommState.livelistSelectNextDevice;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                state = CommState.livelistReadSerialNumber;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // The serial number read pairs P=252 I=(0,1,5) with P=19 I=(0,0).
                case CommState.livelistReadSerialNumber:
                    sCommand = "K=UB;S="
                                + ActualSerialNumberOrMACAddressOrIPAddress + ";A=("
                                + livelistResult.Items[iLivelistCurDevice].address
                                + "); "
                                + "P=252;I=(0,1,5); P=19;I=(0,0);";
                    vvoCom32DllAccess.SendCommand(sCommand);
                    state = CommState.livelistPollSerialNumberResp;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.livelistPollSerialNumberResp:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            bool bIgnoreParameter = false;
                            string sRetVal = "";
                            int iStatus = int.Parse(sResponse.Substring(0, sResponse.IndexOf(';')));
                            if (iStatus == 0)
                            {
                                int iBracketStart = sResponse.IndexOf('(');
                                int iBracketClose = sResponse.IndexOf(')');
                                string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                string[] aParaValues;
                                if (sParaValues == "")
                                {
                                    aParaValues = new string[] { };
                                }
                                else
                                {
                                    aParaValues = sParaValues.Split(new char[] { ';' });
                                }
                                // Anything other than exactly four values is shown as "{invalid
                                // response length}".
                                if (aParaValues.Length != 4)
                                {
                                    sRetVal = "{invalid response length}";
                                }
                                else
                                {
                                    uint val = 0;
                                    for (int j = 0; j < 4; j++)
                                    {
                                        byte bVal = byte.Parse(aParaValues[j]);
                                        // The four bytes form the number high byte first, so
                                        // 0;0;1;2 gives 258.
                                        val |= (uint)(bVal << ((3 - j) * 8));
                                    }
                                    sRetVal = val.ToString();
                                }
                                livelistResult.Items[iLivelistCurDevice].szSerialNumber = sRetVal;
                            }
                            else if (iStatus == 140 || iStatus == 141 || iStatus == 147 || iStatus == 148 || iStatus == 150 || iStatus == 1000)
                            {
                                livelistResult.Items[iLivelistCurDevice].szError = vvoCom32DllAccess.LastError;
                                bIgnoreParameter = true;
                            }
                            else
                            {
                                sResponse = sResponse.Substring(sResponse.IndexOf(';') + 1);
                                bool bStatusOK = false;
                                if ((sResponse != "") && (int.TryParse(sResponse.Substring(0, sResponse.IndexOf(';')), out iStatus)) && (iStatus == 0))
                                {
                                    bStatusOK = true;
                                }
                                if (bStatusOK)
                                {
                                    int iBracketStart = sResponse.IndexOf('(');
                                    int iBracketClose = sResponse.IndexOf(')');
                                    string sParaValues = sResponse.Substring(iBracketStart + 1, iBracketClose - iBracketStart - 1);
                                    string[] aParaValues;
                                    if (sParaValues == "")
                                    {
                                        aParaValues = new string[] { };
                                    }
                                    else
                                    {
                                        aParaValues = sParaValues.Split(new char[] { ';' });
                                    }
                                    if (aParaValues.Length != 4)
                                    {
                                        sRetVal = "{invalid response length}";
                                    }
                                    else
                                    {
                                        uint val = 0;
                                        for (int j = 0; j < 4; j++)
                                        {
                                            byte bVal = byte.Parse(aParaValues[j]);
                                            // Here the first byte is the lowest one, so 2;1;0;0
                                            // gives 258.
                                            val |= (uint)(bVal << (j * 8));
                                        }
                                        sRetVal = val.ToString();
                                    }
                                    livelistResult.Items[iLivelistCurDevice].szSerialNumber = sRetVal;
                                }
                                else
                                {
                                    livelistResult.Items[iLivelistCurDevice].szSerialNumber = "{" + vvoCom32DllAccess.LastError + "}";
                                }
                            }

                            // Both outcomes mark the device as read, so the search in
                            // livelistSelectNextDevice moves on.
                            if (bIgnoreParameter)
                            {
                                livelistResult.Items[iLivelistCurDevice].bValuesRead = true;
                                state = CommState.livelistSelectNextDevice;
                                returnCode = ReturnCode.busy;
                            }
                            else
                            {
                                livelistResult.Items[iLivelistCurDevice].bValuesRead = true;
                                state = CommState.livelistSelectNextDevice;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                // Prepares every item's command text and sizes in one call. The address comes from
                // the toolbar at this moment, not from ConnectToDevice, so a transaction can
                // address another device than the last connect.
                case CommState.transactionStart:
                    {
                        string sDevAddr = parent.getToolbarAddress();
                        if (chkAddressValid(sDevAddr))
                        {
                            bool bErrorFlag = false;
                            // A new address forces the buffer sizes to be read again. The HART
                            // long address is kept only when the new address equals the short
                            // address it was read for.
                            if (sDevAddr != sDeviceAddress)
                            {
                                bBufLenRead = false;
                                if (sDevAddr != sShortFrameAddr)
                                {
                                    sLongFrameAddr = "";
                                }
                                sDeviceAddress = sDevAddr;
                            }

                            int iRespStatus;

                            // HART needs the long address before any parameter access, and it is
                            // read synchronously inside this single cycle.
                            if (commMode == "HART" && sLongFrameAddr == "")
                            {
                                // Blocks until the K=A reply arrives. On success sCommand holds
                                // "0;m;d;s;".
                                sCommand = "K=A;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDevAddr + ");";
                                iRespStatus = vvoCom32DllAccess.SendCommandSync(ref sCommand);
                                if (iRespStatus == 0)
                                {
                                    sShortFrameAddr = sDevAddr;
                                    // On a successful reply the command string now holds the
                                    // response. "0;m;d;s;" becomes "m;d;s".
                                    sLongFrameAddr = sCommand.Substring(2, sCommand.Length - 3);
                                    string[] sParts = sLongFrameAddr.Split(new char[] { ';' });
                                    manufacturerId = int.Parse(sParts[0]);
                                    deviceIdentNo = int.Parse(sParts[1]);
                                    deviceSerNo = int.Parse(sParts[2]);
                                }
                                else
                                {
                                    // A failed read zeroes the identity, so IdentNo then shows "0;
                                    // LFA: 0.0.0".
                                    manufacturerId = 0;
                                    deviceIdentNo = 0;
                                    deviceSerNo = 0;
                                    bErrorFlag = true;
                                }
                            }

                            // Reads the frame sizes synchronously, with the same three
                            // sub-requests as connecting_getBufSize, when the address changed or
                            // no size was read yet.
                            if (!bErrorFlag && !bBufLenRead)
                            {
                                byte bytesShortFrameDiv2 = 1;
                                switch (commMode)
                                {
                                    case "HART":
                                        bytesShortFrameDiv2 = 6;
                                        break;
                                    case "PB_DPV1":
                                        bytesShortFrameDiv2 = 7;
                                        break;
                                    case "FF":
                                        bytesShortFrameDiv2 = 9;
                                        break;
                                    case "I2C":
                                        bytesShortFrameDiv2 = 8;
                                        break;
                                    case "RS232":
                                    case "TCP":
                                    case "USB":
                                    case "MODBUS":
                                    case "BLE":
                                    case "VBUS":
                                    case "VBUS_COMPACT":
                                    case "IO_LINK":
                                        bytesShortFrameDiv2 = 1;
                                        break;
                                }
                                sCommand =
                                    "K=U;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");"
                                    + "P=48;I=(" + bytesShortFrameDiv2.ToString() + ",6);"
                                    + "P=48;I=(" + bytesShortFrameDiv2.ToString() + ",7);"
                                    + "P=252;I=(0,18);";

                                string sResponseSplit;
                                // The overall status is not used. Success is judged per
                                // sub-response in the loop below.
                                iRespStatus = vvoCom32DllAccess.SendCommandSync(ref sCommand);
                                sResponseSplit = sCommand;
                                bool bFormatError = false;
                                for (int i = 0; i < 3 && bFormatError == false; i++)
                                {
                                    if (sResponseSplit == "")
                                    {
                                        bFormatError = true;
                                        break;
                                    }
                                    string[] strArr = sResponseSplit.Split(new char[] { ';' }, 2);
                                    string status = strArr[0];
                                    sResponseSplit = strArr[1];

                                    switch (status)
                                    {
                                        case "0":
                                            {
                                                strArr = sResponseSplit.Substring(1).Split(new string[] { ");" }, 2, StringSplitOptions.None);
                                                string sParsedPart = strArr[0];
                                                if (strArr.Length >= 2)
                                                {
                                                    sResponseSplit = strArr[1];
                                                }
                                                else
                                                {
                                                    sResponseSplit = "";
                                                }

                                                switch (i)
                                                {
                                                    case 0:
                                                        maxPacketSizeAccDevParams.ShortFrameReq = uint.Parse(sParsedPart);
                                                        break;
                                                    case 1:
                                                        maxPacketSizeAccDevParams.ShortFrameRsp = uint.Parse(sParsedPart);
                                                        break;
                                                    case 2:
                                                        string[] sArr = sParsedPart.Split(new char[] { ';' });
                                                        if (sArr.Length >= 6)
                                                        {
                                                            maxPacketSizeAccDevParams.LongFrameReq = (uint.Parse(sArr[2]) << 8) + (uint.Parse(sArr[3]));
                                                            maxPacketSizeAccDevParams.LongFrameRsp = (uint.Parse(sArr[4]) << 8) + (uint.Parse(sArr[5]));
                                                        }
                                                        else
                                                        {
                                                            maxPacketSizeAccDevParams.LongFrameReq = 0;
                                                            maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                                        }
                                                        break;
                                                }
                                                break;
                                            }
                                        case "129":
                                        case "132":
                                            switch (i)
                                            {
                                                case 0:
                                                    maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                                    break;
                                                case 1:
                                                    maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                                    break;
                                                case 2:
                                                    maxPacketSizeAccDevParams.LongFrameReq = 0;
                                                    maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                                    break;
                                            }
                                            break;
                                        default:
                                            bFormatError = true;
                                            break;
                                    }
                                }
                                // Unlike the connect path, an unusable reply does not fail the
                                // transaction. Minimal sizes are used and marked as read, so they
                                // stay until the address changes or a new initialization runs.
                                if (bFormatError)
                                {
                                    // set sensible fallback values
                                    maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                    maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                    maxPacketSizeAccDevParams.LongFrameReq = 0;
                                    maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                    bBufLenRead = true;
                                }
                                else
                                {
                                    bBufLenRead = true;
                                    if (commMode == "I2C" || commMode == "VBUS" || commMode == "VBUS_COMPACT")
                                    {
                                        if (communicationSettings.ConnectType == "SIO")
                                        {
                                            if (sDeviceAddress == "")
                                            {
                                                maxPacketSizeAccDevParams.ShortFrameReq = 1;
                                                maxPacketSizeAccDevParams.ShortFrameRsp = 1;
                                            }
                                            else if (commMode == "I2C")
                                            {
                                                if (maxPacketSizeAccDevParams.ShortFrameReq > 128)
                                                {
                                                    maxPacketSizeAccDevParams.ShortFrameReq = 128;
                                                }
                                                if (maxPacketSizeAccDevParams.ShortFrameRsp > 128)
                                                {
                                                    maxPacketSizeAccDevParams.ShortFrameRsp = 128;
                                                }
                                            }
                                        }
                                    }
                                    if (commMode == "HART")
                                    {
                                        if (maxPacketSizeAccDevParams.ShortFrameReq > 238)
                                        {
                                            // max value is 240 - for telegrams that are further processed by vvocom32.dll! 
                                            maxPacketSizeAccDevParams.ShortFrameReq = 238;
                                        }
                                        if (maxPacketSizeAccDevParams.ShortFrameRsp > 237)
                                        {
                                            // max value is 240 - 3 = 237
                                            maxPacketSizeAccDevParams.ShortFrameRsp = 237;
                                        }
                                        maxPacketSizeAccDevParams.LongFrameReq = 0;
                                        maxPacketSizeAccDevParams.LongFrameRsp = 0;
                                    }
                                }
                            }

                            if (bErrorFlag)
                            {
                                state = CommState.unconnected;
                                lastError = vvoCom32DllAccess.LastError;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                            else
                            {
                                // The long VVO format is off unless a visible check box enables
                                // it.
                                bUseLongVVOFormat = false;
                                if (parent.checkBoxLongVVOFormatVVO1.Visible)
                                {
                                    bUseLongVVOFormat = parent.checkBoxLongVVOFormatVVO1.Checked;
                                }
                                // If both check boxes are visible, the VVO3 box decides.
                                if (parent.checkBoxLongVVOFormatVVO3.Visible)
                                {
                                    bUseLongVVOFormat = parent.checkBoxLongVVOFormatVVO3.Checked;
                                }
                                // User-defined sizes get a fresh object on each transaction, so
                                // the cap below never changes the settings.
                                if (maxPacketSizeSettings.UserDefined)
                                {
                                    maxPacketSizeActual = new MaxPacketSize(maxPacketSizeSettings.ShortFrameRequest, maxPacketSizeSettings.ShortFrameResponse, maxPacketSizeSettings.LongFrameRequest, maxPacketSizeSettings.LongFrameResponse);
                                }
                                else
                                {
                                    // Without user-defined sizes, this is the same object as the
                                    // device values, so the 2028 cap below also changes
                                    // maxPacketSizeAccDevParams.
                                    maxPacketSizeActual = maxPacketSizeAccDevParams;
                                }
                                // maxVvoLongFrameLenDLL (2028) is the largest long frame passed to
                                // the DLL, applied to both directions.
                                if (maxPacketSizeActual.LongFrameReq > maxVvoLongFrameLenDLL)
                                {
                                    maxPacketSizeActual.LongFrameReq = maxVvoLongFrameLenDLL;
                                }
                                if (maxPacketSizeActual.LongFrameRsp > maxVvoLongFrameLenDLL)
                                {
                                    maxPacketSizeActual.LongFrameRsp = maxVvoLongFrameLenDLL;
                                }
                                // Long format needs both long sizes non-zero after the cap.
                                // Otherwise the transaction fails before any item is sent.
                                if (bUseLongVVOFormat && !maxPacketSizeActual.bLongFrameSupported)
                                {
                                    state = CommState.unconnected;
                                    lastError = "long VVO frame not supported by device";
                                    SendCommActionFinished(ReturnCode.error);
                                    returnCode = ReturnCode.error;
                                }
                                else
                                {
                                    // Each item gets its command text, its request and response
                                    // part lengths and its mode tag. Nothing is sent yet.
                                    foreach (TransactionItem transactionItem in trManager.Items)
                                    {
                                        sCommand = "";
                                        int iLenFinalTelResp = 0;
                                        int iLenFinalTelReq = 0;

                                        string sTrCommMode;

                                        // VVO3 items are sent either through the VVO3 tunnel or as
                                        // direct bus commands. All other items become VVO1/2
                                        // telegrams.
                                        if (transactionItem.TransactionDefinition is Vvo3Transaction)
                                        {
                                            bool bUseVVO3Tunnel;
                                            // Without the forced tunnel, direct access is used
                                            // only when the bus has an index table that maps the
                                            // index. Subindexes other than 0 always go through the
                                            // tunnel for PROFIBUS and HART, and subindexes of 70
                                            // or more for FF and IO-Link.
                                            if (communicationSettings.ForceVVOTunnel)
                                            {
                                                bUseVVO3Tunnel = true;
                                            }
                                            else
                                            {
                                                bUseVVO3Tunnel = false;
                                                switch (commMode)
                                                {
                                                    case "PB_DPV1":
                                                        if (parent.indexRangeTablePROFIBUS == null)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        // For PROFIBUS, any subindex other than 0 forces the
                                                        // tunnel, as does a missing index table.
                                                        if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        break;
                                                    case "HART":
                                                        if (parent.indexRangeTableHART == null)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        else
                                                        {
                                                            int iCommand;
                                                            bool bExpansionUsed;
                                                            // HART uses direct access only when the table lookup
                                                            // reports bExpansionUsed.
                                                            parent.indexRangeTableHART.GetHartCmd(transactionItem.TransactionDefinitionVVO3.Index, out iCommand, out bExpansionUsed);
                                                            if (!bExpansionUsed)
                                                            {
                                                                bUseVVO3Tunnel = true;
                                                            }
                                                        }
                                                        if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        break;
                                                    case "FF":
                                                        // FF and IO-Link use direct access only for indexes
                                                        // their table reports as directly accessible.
                                                        if (parent.indexRangeTableFF == null)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        else if (!parent.indexRangeTableFF.ChkFFOrIOLINKIndexDirectlyAccessable(transactionItem.TransactionDefinitionVVO3.Index))
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        if (transactionItem.TransactionDefinitionVVO3.SubIndex >= 70)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        break;
                                                    case "IO_LINK":
                                                        if (parent.indexRangeTableIOLINK == null)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        else if (!parent.indexRangeTableIOLINK.ChkFFOrIOLINKIndexDirectlyAccessable(transactionItem.TransactionDefinitionVVO3.Index))
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        if (transactionItem.TransactionDefinitionVVO3.SubIndex >= 70)
                                                        {
                                                            bUseVVO3Tunnel = true;
                                                        }
                                                        break;
                                                    // Other buses, such as MODBUS or I2C, always use the
                                                    // tunnel.
                                                    default:
                                                        bUseVVO3Tunnel = true;
                                                        break;
                                                }
                                            }
                                            if (bUseVVO3Tunnel)
                                            {
                                                // The tunnel builds a VVO telegram with VvoTelegram
                                                // and turns it into UB/ULB or DB/DLB text.
                                                sTrCommMode = "VVO3";
                                                if (transactionItem.Operation == TransactionItem.Operations.upload)
                                                {
                                                    byte[] uploadRequestData = null;
                                                    // Upload request data is used only when the
                                                    // definition has upload request content. Otherwise
                                                    // null is passed on.
                                                    if (transactionItem.TransactionDefinitionVVO3.ContentUploadRequest != null)
                                                    {
                                                        uploadRequestData = transactionItem.GetUploadRequestData();
                                                    }
                                                    VvoParameterG3 param = new VvoParameterG3(uploadRequestData, transactionItem.TransactionDefinitionVVO3.Index, transactionItem.TransactionDefinitionVVO3.SubIndex);
                                                    VvoTelegram VvoTelegram = new VvoTelegram(param, new int[] { 0 }, 75);
                                                    lastRequest = VvoTelegram.GetUploadVvoData();
                                                    iLenFinalTelReq = lastRequest.Length - 1;
                                                    iLenFinalTelResp = transactionItem.TransactionDefinitionVVO3.DataLength;
                                                    // Expected response length is the data length plus a
                                                    // 2-byte header plus 1, plus the index byte count
                                                    // from request byte 2. With DataLength 10 and
                                                    // request[2] = 3 this gives 16.
                                                    iLenFinalTelResp += 2 + 1 + lastRequest[2];
                                                }
                                                else
                                                {
                                                    byte[] downloadRequestData = transactionItem.GetRequestData();
                                                    VvoParameterG3 param = new VvoParameterG3(downloadRequestData, transactionItem.TransactionDefinitionVVO3.Index, transactionItem.TransactionDefinitionVVO3.SubIndex);

                                                    // 74 here and 75 in the upload branch are the same
                                                    // request values the VVO1/2 branch uses for download
                                                    // and upload.
                                                    VvoTelegram VvoTelegram = new VvoTelegram(param, new int[] { 0 }, 74);
                                                    lastRequest = VvoTelegram.GetDownloadVvoData();
                                                    iLenFinalTelReq = lastRequest.Length - 1;
                                                    // A download reply is expected to be one byte longer
                                                    // than the request part.
                                                    iLenFinalTelResp = iLenFinalTelReq;
                                                    iLenFinalTelResp += 1;
                                                }
                                                sCommand = buildVVO3CommandString(transactionItem.Operation == TransactionItem.Operations.upload, bUseLongVVOFormat, lastRequest);
                                            }
                                            else
                                            {
                                                // Direct commands are tagged with the bus mode.
                                                // transactionSendRequest treats them as not
                                                // combinable, so each goes out alone.
                                                sTrCommMode = commMode;
                                                switch (sTrCommMode)
                                                {
                                                    case "PB_DPV1":
                                                        {
                                                            int iSlot, iIndex;
                                                            // The VVO3 index is translated into a slot and an
                                                            // index through the PROFIBUS table.
                                                            parent.indexRangeTablePROFIBUS.GetSlotIndex(transactionItem.TransactionDefinitionVVO3.Index, out iSlot, out iIndex);
                                                            if (transactionItem.Operation == TransactionItem.Operations.upload)
                                                            {
                                                                // Example: slot 1 and index 20 at address 3 give
                                                                // "K=R;S=<id>;A=(3);P=(1,20);".
                                                                sCommand = "K=R;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iSlot.ToString() + "," + iIndex.ToString() + ");";
                                                                // Direct bus reads keep no local request copy, so
                                                                // LastRequest depends on the DLL's last telegram.
                                                                lastRequest = null; // not relevant here
                                                            }
                                                            else
                                                            {
                                                                byte[] reqData = transactionItem.GetRequestData();
                                                                // Write data is listed with ';' separators, so bytes
                                                                // {5,6} become "D=(5;6);".
                                                                sCommand = "K=W;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iSlot.ToString() + "," + iIndex.ToString() + ");D=(";
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    sCommand += reqData[i].ToString();
                                                                    if (i < reqData.Length - 1)
                                                                    {
                                                                        sCommand += ";";
                                                                    }
                                                                }
                                                                sCommand += ");";
                                                                // The written bytes are kept as lastRequest for the
                                                                // LastRequest fallback.
                                                                lastRequest = new byte[reqData.Length];
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    lastRequest[i] = reqData[i];
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case "FF":
                                                        {
                                                            int iIndex;
                                                            // The FF table maps the VVO3 index to a bus index. A
                                                            // subindex is appended only when it is non-zero,
                                                            // giving "P=(12,3);" or "P=(12);".
                                                            parent.indexRangeTableFF.GetFFOrIOLINKIndex(transactionItem.TransactionDefinitionVVO3.Index, out iIndex);
                                                            if (transactionItem.Operation == TransactionItem.Operations.upload)
                                                            {
                                                                sCommand = "K=R;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iIndex.ToString();
                                                                if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                                {
                                                                    sCommand += "," + transactionItem.TransactionDefinitionVVO3.SubIndex.ToString();
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = null; // not relevant here
                                                            }
                                                            else
                                                            {
                                                                byte[] reqData = transactionItem.GetRequestData();
                                                                sCommand = "K=W;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iIndex.ToString();
                                                                if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                                {
                                                                    sCommand += "," + transactionItem.TransactionDefinitionVVO3.SubIndex.ToString();
                                                                }
                                                                sCommand += ");";
                                                                sCommand += "D=(";
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    sCommand += reqData[i].ToString();
                                                                    if (i < reqData.Length - 1)
                                                                    {
                                                                        sCommand += ";";
                                                                    }
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = new byte[reqData.Length];
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    lastRequest[i] = reqData[i];
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case "IO_LINK":
                                                        {
                                                            int iIndex;
                                                            // IO-Link builds its commands exactly like FF, using
                                                            // its own index table.
                                                            parent.indexRangeTableIOLINK.GetFFOrIOLINKIndex(transactionItem.TransactionDefinitionVVO3.Index, out iIndex);
                                                            if (transactionItem.Operation == TransactionItem.Operations.upload)
                                                            {
                                                                sCommand = "K=R;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iIndex.ToString();
                                                                if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                                {
                                                                    sCommand += "," + transactionItem.TransactionDefinitionVVO3.SubIndex.ToString();
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = null; // not relevant here
                                                            }
                                                            else
                                                            {
                                                                byte[] reqData = transactionItem.GetRequestData();
                                                                sCommand = "K=W;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=(" + iIndex.ToString();
                                                                if (transactionItem.TransactionDefinitionVVO3.SubIndex != 0)
                                                                {
                                                                    sCommand += "," + transactionItem.TransactionDefinitionVVO3.SubIndex.ToString();
                                                                }
                                                                sCommand += ");";
                                                                sCommand += "D=(";
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    sCommand += reqData[i].ToString();
                                                                    if (i < reqData.Length - 1)
                                                                    {
                                                                        sCommand += ";";
                                                                    }
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = new byte[reqData.Length];
                                                                for (int i = 0; i < reqData.Length; i++)
                                                                {
                                                                    lastRequest[i] = reqData[i];
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case "HART":
                                                        {
                                                            int iHartCommand;
                                                            bool bExpansionUsed;
                                                            // The HART table gives the command number that
                                                            // follows P=. bExpansionUsed is not needed here.
                                                            parent.indexRangeTableHART.GetHartCmd(transactionItem.TransactionDefinitionVVO3.Index, out iHartCommand, out bExpansionUsed);
                                                            if (transactionItem.Operation == TransactionItem.Operations.upload)
                                                            {
                                                                byte[] uploadRequestData = new byte[] { };
                                                                // Example: command 3 without request data at address
                                                                // 0 gives "K=H;S=<id>;A=(0);P=3;D=();".
                                                                sCommand =
                                                                    "K=H;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");"
                                                                    + "P=" + iHartCommand.ToString() + ";D=(";
                                                                if (transactionItem.TransactionDefinitionVVO3.ContentUploadRequest != null)
                                                                {
                                                                    uploadRequestData = transactionItem.GetUploadRequestData();
                                                                    for (int i = 0; i < uploadRequestData.Length; i++)
                                                                    {
                                                                        sCommand += uploadRequestData[i].ToString();
                                                                        if (i < uploadRequestData.Length - 1)
                                                                        {
                                                                            sCommand += ";";
                                                                        }
                                                                    }
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = new byte[uploadRequestData.Length];
                                                                for (int i = 0; i < uploadRequestData.Length; i++)
                                                                {
                                                                    lastRequest[i] = uploadRequestData[i];
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sCommand =
                                                                    "K=H;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");"
                                                                    + "P=" + iHartCommand.ToString() + ";D=(";
                                                                byte[] downloadRequestData = transactionItem.GetRequestData();
                                                                for (int i = 0; i < downloadRequestData.Length; i++)
                                                                {
                                                                    sCommand += downloadRequestData[i].ToString();
                                                                    if (i < downloadRequestData.Length - 1)
                                                                    {
                                                                        sCommand += ";";
                                                                    }
                                                                }
                                                                sCommand += ");";
                                                                lastRequest = new byte[downloadRequestData.Length];
                                                                for (int i = 0; i < downloadRequestData.Length; i++)
                                                                {
                                                                    lastRequest[i] = downloadRequestData[i];
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // VVO1/2 items always use a tunneled telegram built
                                            // from the VVO1 definition.
                                            sTrCommMode = "VVO1_2";
                                            VvoParameterG12 param = new VvoParameterG12(transactionItem.TransactionDefinitionVVO1.bEscPara, transactionItem.TransactionDefinitionVVO1.paraNo, transactionItem.TransactionDefinitionVVO1.ContentVVO1.idxUsed, transactionItem.TransactionDefinitionVVO1.ContentVVO1.dataPart, transactionItem.TransactionDefinitionVVO1.dataType);
                                            // 75 builds an upload telegram and 74 a download
                                            // telegram, the same values the VVO3 tunnel uses.
                                            byte request = (transactionItem.Operation == TransactionItem.Operations.upload) ? (byte)75 : (byte)74;
                                            VvoTelegram VvoTelegram = new VvoTelegram(param, new int[] { 0 }, request);
                                            if (transactionItem.Operation == TransactionItem.Operations.upload)
                                            {
                                                lastRequest = VvoTelegram.GetUploadVvoData();
                                                iLenFinalTelReq = lastRequest.Length - 1;
                                                // An upload reply carries at most maxReturnLength
                                                // bytes plus 2 header bytes, or 3 for an escaped
                                                // parameter.
                                                iLenFinalTelResp = transactionItem.TransactionDefinitionVVO1.maxReturnLength + ((transactionItem.TransactionDefinitionVVO1.bEscPara) ? 3 : 2);
                                            }
                                            else
                                            {
                                                lastRequest = VvoTelegram.GetDownloadVvoData();
                                                iLenFinalTelReq = lastRequest.Length - 1;
                                                // A download reply is expected to carry only the
                                                // header, 2 bytes, or 3 for an escaped parameter.
                                                iLenFinalTelResp = ((transactionItem.TransactionDefinitionVVO1.bEscPara) ? 3 : 2);
                                            }
                                            // Same builder as the tunnel path, without the VVO3
                                            // layout checks.
                                            sCommand = buildVVOCommandString(transactionItem.Operation == TransactionItem.Operations.upload, bUseLongVVOFormat, lastRequest);
                                        }

                                        // Only the prepared text and sizes are stored here.
                                        // Sending and combining happen in transactionSendRequest.
                                        transactionItem.vvoCom32DllStuff.sRequestBuffer = sCommand;
                                        transactionItem.vvoCom32DllStuff.telPartLengthReq = iLenFinalTelReq;
                                        transactionItem.vvoCom32DllStuff.telPartLengthRsp = iLenFinalTelResp;
                                        transactionItem.vvoCom32DllStuff.curTelCommMode = sTrCommMode;
                                    }

                                    returnCode = ReturnCode.busy;
                                    state = CommState.transactionSendRequest;
                                }
                            }
                        }
                        else
                        {
                            state = CommState.unconnected;
                            lastError = "invalid address";
                            SendCommActionFinished(ReturnCode.error);
                            returnCode = ReturnCode.error;
                        }
                        break;
                    }
                // Packs as many consecutive unfinished items as fit into one command and sends it.
                // When none is left, the transaction ends with ok and the state becomes ready.
                case CommState.transactionSendRequest:
                    // Starts at 1, not 0. Each item's telPartLengthReq is its request length minus
                    // the leading byte, so that shared byte is counted once here for the whole
                    // combined telegram.
                    int totalLengthFinalTelReq = 1;
                    int totalLengthFinalTelResp = 0;
                    nParamsInTel = 0;
                    bool bTelegramNotCombinable = false;

                    sCommand = "";

                    foreach (TransactionItem transactionItem in trManager.Items)
                    {
                        if (transactionItem.vvoCom32DllStuff.workState == TransactionItem.VVOCom32DllStuff.WorkState.unfinished)
                        {
                            // Direct bus items, whose mode tag is neither VVO1_2 nor VVO3, cannot
                            // share a command. Such an item may still be the first of a batch, and
                            // once it is in, bTelegramNotCombinable keeps every later item out.
                            bool bCurTransNotCombinable = (transactionItem.vvoCom32DllStuff.curTelCommMode != "VVO1_2") && (transactionItem.vvoCom32DllStuff.curTelCommMode != "VVO3");
                            // don't exceed max request length
                            if (nParamsInTel != 0 && (((!bUseLongVVOFormat && ((totalLengthFinalTelReq + transactionItem.vvoCom32DllStuff.telPartLengthReq) > maxPacketSizeActual.ShortFrameReq || (totalLengthFinalTelResp + transactionItem.vvoCom32DllStuff.telPartLengthRsp > maxPacketSizeActual.ShortFrameRsp)))
                                                           || (bUseLongVVOFormat && ((totalLengthFinalTelReq + transactionItem.vvoCom32DllStuff.telPartLengthReq) > maxPacketSizeActual.LongFrameReq - 10u || (totalLengthFinalTelResp + transactionItem.vvoCom32DllStuff.telPartLengthRsp > maxPacketSizeActual.LongFrameRsp - 10u))))
                                                || bCurTransNotCombinable || bTelegramNotCombinable)
                                )
                            {
                                // Stops at the first item that does not fit, rather than skipping
                                // it. Items therefore go out strictly in list order, which the
                                // response matching below depends on.
                                break;
                            }
                            else
                            {
                                // inWork marks the items of this batch. transactionPollResponse
                                // turns them to finished one at a time.
                                transactionItem.vvoCom32DllStuff.workState = TransactionItem.VVOCom32DllStuff.WorkState.inWork;
                                nParamsInTel++;
                                totalLengthFinalTelReq = totalLengthFinalTelReq + transactionItem.vvoCom32DllStuff.telPartLengthReq;
                                totalLengthFinalTelResp = totalLengthFinalTelResp + transactionItem.vvoCom32DllStuff.telPartLengthRsp;
                                bTelegramNotCombinable |= bCurTransNotCombinable;
                                if (sCommand == "")
                                {
                                    sCommand += transactionItem.vvoCom32DllStuff.sRequestBuffer;
                                }
                                else
                                {
                                    // Items after the first contribute only their text from "P="
                                    // onward, so the combined command carries the K=, S= and A=
                                    // header once. For example, "K=UB;S=5;A=(1);P=3;I=(0);"
                                    // followed by "K=UB;S=5;A=(1);P=11;I=();" becomes
                                    // "K=UB;S=5;A=(1);P=3;I=(0);P=11;I=();". This only works
                                    // because every combinable item was built for the same
                                    // interface identity and device address.
                                    int idx = transactionItem.vvoCom32DllStuff.sRequestBuffer.IndexOf("P=");
                                    sCommand += transactionItem.vvoCom32DllStuff.sRequestBuffer.Substring(idx);
                                }
                            }
                        }
                    }

                    // No unfinished item was left, so the whole transaction has been processed.
                    if (nParamsInTel == 0)
                    {
                        state = CommState.ready;
                        SendCommActionFinished(ReturnCode.ok);
                        returnCode = ReturnCode.ok;
                    }
                    else
                    {
                        // Sent without waiting. The next cycles poll for the combined reply.
                        vvoCom32DllAccess.SendCommand(sCommand);
                        returnCode = ReturnCode.busy;
                        state = CommState.transactionPollResponse;
                    }
                    break;
                case CommState.transactionPollResponse:
                    {
                        string sResponse;
                        int iRespStatus;
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            // One part per packed item, preset to the missing-item defaults.
                            RespPart[] aRespParts = new RespPart[nParamsInTel];
                            for (int i = 0; i < nParamsInTel; i++)
                            {
                                aRespParts[i] = new RespPart();
                            }

                            int iRespPart = 0;
                            string respEval = sResponse;
                            // With two or more items, each part is parsed in turn. A single item
                            // uses the plain layout in the else branch.
                            if (nParamsInTel >= 2)
                            {
                                // A combined response is a series of "status;(bytes);" entries for
                                // success and "status;'text';" entries for errors. An example is
                                // "0;(1;2);129;'busy';". If the response runs out early, the
                                // remaining parts keep the RespPart defaults of status 1000 and
                                // the "missing item in response" text.
                                while (respEval != "" && iRespPart < nParamsInTel)
                                {
                                    int indexSemicolon = respEval.IndexOf(";");
                                    // int.Parse throws if the text before the next ';' is not a
                                    // number. Because PollResp may rewrite a leading 1000 to 128,
                                    // the first part can arrive with status 128 and then counts as
                                    // an ordinary item failure.
                                    int status = int.Parse(respEval.Substring(0, indexSemicolon));
                                    aRespParts[iRespPart].status = status;
                                    respEval = respEval.Substring(indexSemicolon + 1);
                                    if (status == 0)
                                    {
                                        if (respEval.StartsWith("("))
                                        {
                                            aRespParts[iRespPart].sErrText = "";
                                            // Searching for ");" skips the ';' separators inside
                                            // the data, so "(1;2);" yields "1;2".
                                            int indexBckCloseSemicolon = respEval.IndexOf(");");

                                            string sByteArray = respEval.Substring(1, indexBckCloseSemicolon - 1);
                                            aRespParts[iRespPart].sByteArray = sByteArray;
                                            respEval = respEval.Substring(indexBckCloseSemicolon + 2);
                                        }
                                    }
                                    else
                                    {
                                        if (respEval.StartsWith("'"))
                                        {
                                            int indexTxtEndQuote = respEval.Substring(1).IndexOf("'");
                                            string sErrText = respEval.Substring(1, indexTxtEndQuote);
                                            aRespParts[iRespPart].sErrText = sErrText;
                                            // Skips the opening quote, the text, the closing quote
                                            // and the ';'. With respEval = "'err';0;(5);",
                                            // indexTxtEndQuote is 3, so parsing resumes at offset
                                            // 6, at "0;(5);".
                                            respEval = respEval.Substring(indexTxtEndQuote + 3);
                                        }
                                        else
                                        {
                                            // An error status followed neither by a quoted text
                                            // nor by anything else falls back to the standard
                                            // status text. The parser does not advance in that
                                            // case.
                                            string sErrText = VvoTelegram.GetStatusText(status.ToString());
                                            aRespParts[iRespPart].sErrText = sErrText;
                                        }
                                    }
                                    iRespPart++;
                                }
                            }
                            else
                            {
                                // A single-item response has no parentheses around its data. For
                                // "0;1;2;3;", respEval becomes "1;2;3;" and the bytes are "1;2;3".
                                int indexSemicolon = respEval.IndexOf(";");
                                // A single reply also goes through PollResp's rewriting, so a
                                // listed status 1000 text arrives here as 128.
                                int status = int.Parse(respEval.Substring(0, indexSemicolon));
                                aRespParts[iRespPart].status = status;
                                respEval = respEval.Substring(indexSemicolon + 1);
                                if (status == 0)
                                {
                                    aRespParts[iRespPart].sErrText = "";
                                    // The trailing ';' is removed. An empty remainder gives an
                                    // empty byte list, which byteArray turns into an empty array.
                                    string sByteArray = (respEval != "") ? respEval.Substring(0, respEval.Length - 1) : "";
                                    aRespParts[iRespPart].sByteArray = sByteArray;
                                }
                                else
                                {
                                    if (respEval.StartsWith("'"))
                                    {
                                        int indexTxtEndQuote = respEval.Substring(1).IndexOf("'");
                                        string sErrText = respEval.Substring(1, indexTxtEndQuote);
                                        aRespParts[iRespPart].sErrText = sErrText;
                                    }
                                    else
                                    {
                                        string sErrText = VvoTelegram.GetStatusText(status.ToString());
                                        aRespParts[iRespPart].sErrText = sErrText;
                                    }
                                }
                                iRespPart++;
                            }

                            bool bFinishWithError = false;

                            // Results are applied in order. The loop stops after a part whose
                            // status ends the whole transaction.
                            for (int iRespPart2 = 0; iRespPart2 < nParamsInTel && bFinishWithError == false; iRespPart2++)
                            {
                                iRespStatus = aRespParts[iRespPart2].status;
                                TransactionItem cTrans = null;
                                // Response parts are matched to items by position. Part n belongs
                                // to the n-th item still marked inWork, because each match is
                                // switched to finished before the next part is handled. This holds
                                // only if the items were taken in list order above.
                                foreach (TransactionItem transactionItem in trManager.Items)
                                {
                                    if (transactionItem.vvoCom32DllStuff.workState == TransactionItem.VVOCom32DllStuff.WorkState.inWork)
                                    {
                                        cTrans = transactionItem;
                                        break;
                                    }
                                }
                                // Marked finished before its result is judged, so the next part
                                // finds the next inWork item.
                                cTrans.vvoCom32DllStuff.workState = TransactionItem.VVOCom32DllStuff.WorkState.finished;
                                string sTrCommMode = cTrans.vvoCom32DllStuff.curTelCommMode;
                                switch (sTrCommMode)
                                {
                                    // Tunneled VVO1/2 results store the numeric status in the
                                    // item's VVO1 content.
                                    case "VVO1_2":
                                        lastResponse = aRespParts[iRespPart2].byteArray;
                                        cTrans.ResponseState = iRespStatus;
                                        // vvoStatusByte was reset to "0" in StartTransaction, so
                                        // it ends up holding the first non-zero status of the
                                        // whole transaction.
                                        if (vvoStatusByte == "0")
                                        {
                                            vvoStatusByte = iRespStatus.ToString();
                                        }
                                        cTrans.TransactionDefinitionVVO1.ContentVVO1.status = iRespStatus.ToString();
                                        switch (iRespStatus)
                                        {
                                            case 0:
                                                // Only uploads carry data. SetResponseData decides
                                                // whether it is valid, and on false the item's own
                                                // error text becomes lastError.
                                                if (cTrans.Operation == TransactionItem.Operations.upload)
                                                {
                                                    if (cTrans.SetResponseData(lastResponse))
                                                    {
                                                        cTrans.ValidResponse = true;
                                                    }
                                                    else
                                                    {
                                                        cTrans.ValidResponse = false;
                                                        lastError = cTrans.lastError;
                                                    }
                                                    cTrans.ClearDataFieldsIfNoResponseData = true;
                                                }
                                                else
                                                {
                                                    // A successful download sets no response data and
                                                    // leaves the data fields intact.
                                                    cTrans.ResponseData = null;
                                                    cTrans.ValidResponse = true;
                                                    cTrans.ClearDataFieldsIfNoResponseData = false;
                                                }
                                                break;
                                            case 140:
                                            case 141:
                                            case 147:
                                            case 1000:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastError = aRespParts[iRespPart2].sErrText;
                                                LastErrorStatus = iRespStatus.ToString();
                                                // These statuses stop the whole transaction. Items
                                                // that were not yet sent keep their unfinished
                                                // state. Other non-zero statuses only mark the
                                                // single item invalid, and sending continues.
                                                bFinishWithError = true;
                                                break;
                                            // Other statuses mark only this item invalid and keep
                                            // its error text. Later items are still handled.
                                            default:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastError = aRespParts[iRespPart2].sErrText;
                                                LastErrorStatus = iRespStatus.ToString();
                                                break;
                                        }
                                        break;
                                    // Tunneled VVO3 results store the numeric status in the first
                                    // content entry, if there is one.
                                    case "VVO3":
                                        lastResponse = aRespParts[iRespPart2].byteArray;
                                        cTrans.ResponseState = iRespStatus;
                                        if (vvoStatusByte == "0")
                                        {
                                            vvoStatusByte = iRespStatus.ToString();
                                        }
                                        if (cTrans.TransactionDefinitionVVO3.Content.Length >= 1)
                                        {
                                            cTrans.TransactionDefinitionVVO3.Content[0].status = iRespStatus.ToString();
                                        }
                                        switch (iRespStatus)
                                        {
                                            case 0:
                                                // Unlike VVO1/2, a successful download that returned
                                                // bytes also passes them to SetResponseData.
                                                if (((cTrans.Operation == TransactionItem.Operations.upload) || ((lastResponse != null) && (lastResponse.Length > 0))))
                                                {
                                                    if (cTrans.SetResponseData(lastResponse))
                                                    {
                                                        cTrans.ValidResponse = true;
                                                    }
                                                    else
                                                    {
                                                        cTrans.ValidResponse = false;
                                                        lastError = cTrans.lastError;
                                                    }
                                                    cTrans.ClearDataFieldsIfNoResponseData = true;
                                                }
                                                else
                                                {
                                                    cTrans.ResponseData = null;
                                                    cTrans.ValidResponse = true;
                                                    cTrans.ClearDataFieldsIfNoResponseData = true;
                                                }
                                                break;
                                            case 140:
                                            case 141:
                                            case 147:
                                            case 1000:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastError = aRespParts[iRespPart2].sErrText;
                                                LastErrorStatus = iRespStatus.ToString();
                                                bFinishWithError = true;
                                                break;
                                            default:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastError = aRespParts[iRespPart2].sErrText;
                                                LastErrorStatus = iRespStatus.ToString();
                                                break;
                                        }
                                        break;
                                    // Direct bus results store "OK" or the error text in the first
                                    // content entry instead of the number.
                                    case "PB_DPV1":
                                    case "FF":
                                    case "IO_LINK":
                                        cTrans.ResponseState = iRespStatus;
                                        if (vvoStatusByte == "0")
                                        {
                                            vvoStatusByte = iRespStatus.ToString();
                                        }
                                        if (cTrans.TransactionDefinitionVVO3.Content.Length >= 1)
                                        {
                                            cTrans.TransactionDefinitionVVO3.Content[0].status = (iRespStatus == 0) ? "OK" : aRespParts[iRespPart2].sErrText;
                                        }
                                        switch (iRespStatus)
                                        {
                                            case 0:
                                                if (cTrans.Operation == TransactionItem.Operations.upload)
                                                {
                                                    lastResponse = aRespParts[iRespPart2].byteArray;
                                                    if (cTrans.SetResponseData(lastResponse))
                                                    {
                                                        cTrans.ValidResponse = true;
                                                    }
                                                    else
                                                    {
                                                        cTrans.ValidResponse = false;
                                                        lastError = cTrans.lastError;
                                                    }
                                                    cTrans.ClearDataFieldsIfNoResponseData = true;
                                                }
                                                else
                                                {
                                                    // The reply data of a direct write is ignored, and
                                                    // the data fields are not cleared.
                                                    cTrans.ResponseData = null; // to be independent from spec behaviour of accessed device
                                                    cTrans.ValidResponse = true;
                                                    cTrans.ClearDataFieldsIfNoResponseData = false;
                                                    lastResponse = null; // not relevant here
                                                }
                                                break;
                                            case 140:
                                            case 141:
                                            case 147:
                                            case 1000:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastResponse = null;
                                                // Direct modes take the error text from the
                                                // wrapper's LastError, which was built from the
                                                // whole reply, rather than from the part.
                                                lastError = vvoCom32DllAccess.LastError;
                                                LastErrorStatus = iRespStatus.ToString();
                                                bFinishWithError = true;
                                                break;
                                            default:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastResponse = null; // not relevant here
                                                lastError = vvoCom32DllAccess.LastError;
                                                LastErrorStatus = iRespStatus.ToString();
                                                break;
                                        }
                                        break;
                                    // HART direct results pass the returned data to
                                    // SetResponseData for uploads and downloads alike. Only
                                    // uploads may clear data fields.
                                    case "HART":
                                        cTrans.ResponseState = iRespStatus;
                                        if (vvoStatusByte == "0")
                                        {
                                            vvoStatusByte = iRespStatus.ToString();
                                        }
                                        if (cTrans.TransactionDefinitionVVO3.Content.Length >= 1)
                                        {
                                            cTrans.TransactionDefinitionVVO3.Content[0].status = (iRespStatus == 0) ? "OK" : aRespParts[iRespPart2].sErrText;
                                        }
                                        switch (iRespStatus)
                                        {
                                            case 0:
                                                lastResponse = aRespParts[iRespPart2].byteArray;
                                                if (cTrans.SetResponseData(lastResponse))
                                                {
                                                    cTrans.ValidResponse = true;
                                                }
                                                else
                                                {
                                                    cTrans.ValidResponse = false;
                                                    lastError = cTrans.lastError;
                                                }
                                                if (cTrans.Operation == TransactionItem.Operations.upload)
                                                {
                                                    cTrans.ClearDataFieldsIfNoResponseData = true;
                                                }
                                                else
                                                {
                                                    cTrans.ClearDataFieldsIfNoResponseData = false;
                                                }
                                                break;
                                            case 140:
                                            case 141:
                                            case 147:
                                            case 1000:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastResponse = null;
                                                lastError = vvoCom32DllAccess.LastError;
                                                LastErrorStatus = iRespStatus.ToString();
                                                bFinishWithError = true;
                                                break;
                                            default:
                                                cTrans.ResponseData = null;
                                                cTrans.ValidResponse = false;
                                                lastResponse = null;
                                                lastError = vvoCom32DllAccess.LastError;
                                                LastErrorStatus = iRespStatus.ToString();
                                                break;
                                        }
                                        break;
                                    default:
                                        // Only the return value changes for an unknown mode. The
                                        // item is still marked finished.
                                        returnCode = ReturnCode.error;
                                        break;
                                }
                            }

                            // A stopping status ends the transaction in unconnected, not in ready.
                            if (bFinishWithError)
                            {
                                state = CommState.unconnected;
                                SendCommActionFinished(ReturnCode.error);
                                returnCode = ReturnCode.error;
                            }
                            else
                            {
                                // Returns to transactionSendRequest to send the next batch of
                                // still unfinished items. The transaction only ends there, when no
                                // unfinished item is left (nParamsInTel == 0), or here on a status
                                // that sets bFinishWithError.
                                state = CommState.transactionSendRequest;
                                returnCode = ReturnCode.busy;
                            }
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }

                // Resets the protocol to NONE, and disconnecting waits for the reply.
                case CommState.disconnecting_start:
                    vvoCom32DllAccess.SendCommand("K=M;P=NONE;");
                    state = CommState.disconnecting;
                    returnCode = ReturnCode.busy;
                    break;
                case CommState.disconnecting:
                    {
                        string sResponse;
                        int iRespStatus;
                        // Any reply, good or bad, ends the disconnect successfully in
                        // uninitialized.
                        if (vvoCom32DllAccess.PollResp(out sResponse, out iRespStatus))
                        {
                            state = CommState.uninitialized;
                            SendCommActionFinished(ReturnCode.ok);
                            returnCode = ReturnCode.ok;
                        }
                        else
                        {
                            returnCode = ReturnCode.busy;
                        }
                        break;
                    }
                default:
                    returnCode = ReturnCode.error;
                    break;
            }
            return returnCode;
        }

        /// <summary>
        /// Stops the running action from outside the cycle. It waits for the DLL command, sets
        /// "Communication canceled" and reports an error. Calls in the resting states and in the
        /// disconnect states change nothing and report nothing.
        /// </summary>
        public override void Cancel()
        {
            CommState thisState = state;
            switch (thisState)
            {
                case CommState.initializing_start:
                case CommState.initializing_step1:
                case CommState.initializing_step2:
                case CommState.initializing_step3:
                case CommState.initializing_step4:
                case CommState.initializing_step5:
                case CommState.initializing_step6:
                case CommState.initializing_step7:
                case CommState.initializing_step8:
                case CommState.initializing_step9:
                case CommState.initializing_step10:
                case CommState.initializing_step11:
                case CommState.initializing_step12:
                case CommState.initializing_step13:
                case CommState.initializing_step14:
                case CommState.initializing_step15:
                case CommState.initializing_step16:
                case CommState.initializing_step17:
                case CommState.initializing_step18:
                case CommState.initializing_step19:
                case CommState.initializing_step20:
                case CommState.initializing_step21:
                case CommState.initializing_step22:
                case CommState.initializing_step23:
                case CommState.initialization_error:
                case CommState.initialization_disconnectingDueToError:
                case CommState.initialization_complete:
                    // Cancelling waits for the running DLL command and then reports an error.
                    // Initialization falls back to uninitialized, connecting and live list to
                    // unconnected, and a transaction to ready.
                    vvoCom32DllAccess.TerminateCurrentCommand();
                    lastError = "Communication canceled";
                    state = CommState.uninitialized;
                    SendCommActionFinished(ReturnCode.error);
                    break;

                case CommState.connecting_start:
                case CommState.connecting_hart_step1:
                case CommState.connecting_profibus_step1:
                case CommState.connecting_ff_step1:
                case CommState.connecting_modbus_step1:
                case CommState.connecting_modbus_step2:
                case CommState.connecting_ble_rs232_usb_tcp_i2c_vbus_step1:
                case CommState.connecting_getBufSize:
                case CommState.connecting_gettingBufSize:
                    vvoCom32DllAccess.TerminateCurrentCommand();
                    lastError = "Communication canceled";
                    state = CommState.unconnected;
                    SendCommActionFinished(ReturnCode.error);
                    break;

                case CommState.livelistStart:
                case CommState.livelistRunning:
                case CommState.livelistSelectNextDevice:
                case CommState.livelistChkFormClosed:
                case CommState.livelistFormWasClosed:
                case CommState.livelistReadDeviceName:
                case CommState.livelistPollDeviceNameResp:
                case CommState.livelistReadTag:
                case CommState.livelistPollTagResp:
                case CommState.livelistReadSerialNumber:
                case CommState.livelistPollSerialNumberResp:
                    // The live list window is closed and the main form is enabled again when
                    // cancelling.
                    vvoCom32DllAccess.TerminateCurrentCommand();
                    if (formLivelist != null)
                    {
                        formLivelist.Close();
                        formLivelist = null;
                        parent.Enabled = true;
                    }
                    lastError = "Communication canceled";
                    state = CommState.unconnected;
                    SendCommActionFinished(ReturnCode.error);
                    break;

                // A cancelled transaction returns to ready, even if it started from unconnected.
                case CommState.transactionStart:
                case CommState.transactionSendRequest:
                case CommState.transactionPollResponse:
                    vvoCom32DllAccess.TerminateCurrentCommand();
                    lastError = "Communication canceled";
                    state = CommState.ready;
                    SendCommActionFinished(ReturnCode.error);
                    break;
            }
        }

        /// <summary>
        /// Ends the session with synchronous commands: it waits for any running command, undoes the
        /// I2C mode switch if one was made, and resets the protocol. The state becomes
        /// uninitialized before the commands are sent.
        /// </summary>
        public override void Close()
        {
            // Waits for any running command first, so the following synchronous commands do not
            // overlap it.
            if (vvoCom32DllAccess != null)
            {
                vvoCom32DllAccess.Close();
            }
            state = CommState.uninitialized;
            string sCommand;
            if (bI2CAsyncModeActive)
            {
                // Writes the same parameter as initializing_step15 with the final data byte 0,
                // then repeats the P=13 write with data 4 that initializing_step10 sends for I2C.
                sCommand =
                    "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(0);P=252;I=(0,"
                    + I2CModeSwitchVvo3ParaNum.ToString()
                    + ");D=(0, 0,0,150,0, 0, 0,0, 0);";
                vvoCom32DllAccess.SendCommandSync(ref sCommand);
                sCommand = "K=D;S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=();P=13;I=();D=(4);";
                vvoCom32DllAccess.SendCommandSync(ref sCommand);
                bI2CAsyncModeActive = false;
            }
            // The protocol reset to NONE is sent on every Close, even if initialization never took
            // place.
            sCommand = "K=M;P=NONE;";
            vvoCom32DllAccess.SendCommandSync(ref sCommand);
        }

        public string IdentNo
        {
            get
            {
                // Combines the ident number with the long address. Manufacturer 1, ident 2 and
                // serial 3 give "2; LFA: 1.2.3".
                return deviceIdentNo.ToString() + "; LFA: " + manufacturerId.ToString() + "." + deviceIdentNo.ToString() + "." + deviceSerNo.ToString();
            }
        }

        /// <summary>
        /// Empty until a BLE device has been picked in the selection dialog.
        /// </summary>
        public string BleAddress
        {
            get
            {
                return sBleAddress;
            }
        }
        public string CommMode
        {
            get
            {
                return commMode;
            }
        }
        /// <summary>
        /// Lets the program know whether Close will send the restoring writes.
        /// </summary>
        public bool I2CAsyncModeActive
        {
            get
            {
                return bI2CAsyncModeActive;
            }
        }

        public override byte[] LastRequest
        {
            get
            {
                byte[] aTxData;
                byte[] aRxData;
                // Prefers the raw telegram recorded by the DLL and uses the locally built request
                // only when none is available.
                if (vvoCom32DllAccess.GetLastTelegram(out aTxData, out aRxData))
                {
                    return aTxData;
                }
                return lastRequest;
            }
        }

        /// <summary>
        /// Same rule as LastRequest: the DLL's received telegram when it reports one, otherwise the
        /// bytes kept from the last judged part. Each property read makes its own DLL call.
        /// </summary>
        public override byte[] LastResponse
        {
            get
            {
                byte[] aTxData;
                byte[] aRxData;
                if (vvoCom32DllAccess.GetLastTelegram(out aTxData, out aRxData))
                {
                    return aRxData;
                }
                return lastResponse;
            }
        }

        /// <summary>
        /// Checks the VVO3 layout of a tunnel request (at least 6 bytes, parameter 252, and 3 or 4
        /// in byte [2]) and then builds the text like any VVO request.
        /// </summary>
        private string buildVVO3CommandString(bool bVVOUpload, bool bUseLongVVOFormat, byte[] request)
        {
            // These checks only show a message box and then continue. An array shorter than 6
            // bytes still throws at the index access that follows.
            if (request.Length < 6)
            {
                MessageBox.Show("Internal error: not enough request bytes");
            }
            if (request[3] != 252)
            {
                MessageBox.Show("Internal error: invalid value for VVO3 parameter (should be 252)");
            }
            if (request[2] != 3 && request[2] != 4)
            {
                MessageBox.Show("Internal error: invalid number of indexes for VVO3 parameter (should be 2 or 3)");
            }

            return buildVVOCommandString(bVVOUpload, bUseLongVVOFormat, request);
        }

        /// <summary>
        /// Turns one VVO request telegram into command text. K= selects upload or download and
        /// short or long format, followed by the parameter, the indexes and optional data.
        /// </summary>
        private string buildVVOCommandString(bool bVVOUpload, bool bUseLongVVOFormat, byte[] request)
        {
            if (request.Length < 4)
            {
                MessageBox.Show("Internal error: not enough request bytes");
            }
            if (request[0] != 1)
            {
                MessageBox.Show("Internal error: only one parameter per telegram supported");
            }
            // Example: an upload in short format with request {1,5,3,12,0,1} at address 3 gives
            // "K=UB;S=<id>;A=(3);P=12;I=(0;1);". There is no D= part because 5 - 3 - 2 is 0.
            string buf = "K="
                         + (bVVOUpload ? (bUseLongVVOFormat ? "ULB" : "UB") : (bUseLongVVOFormat ? "DLB" : "DB"))
                         + ";S=" + ActualSerialNumberOrMACAddressOrIPAddress + ";A=(" + sDeviceAddress + ");P=";
            byte iLenReqPara1;
            byte verz;
            // Request layout as read here: [0] is the parameter count, which must be 1. [1] is a
            // length, [2] is the number of bytes following [2] up to the data, including the
            // parameter number, and [3] is the parameter number. When [3] is 254, bytes [4] and
            // [5] hold a 16-bit number, low byte first, and the index bytes start at offset 6
            // instead of 4.
            byte iNoIdxParas = (byte)(request[2] - 1);
            if (request[3] == 254)
            {
                iLenReqPara1 = 6;
                verz = 2;
                // The escaped parameter number is low byte plus high byte times 256. Bytes 4 and 1
                // give "E260".
                buf += "E" + (request[4] + (request[5] << 8)).ToString() + ";I=(";
            }
            else
            {
                iLenReqPara1 = 4;
                verz = 0;
                buf += request[3].ToString() + ";I=(";
            }
            // The parameter number itself takes one of the [2] bytes, and in the escaped form two
            // more are taken by the 16-bit number, hence the subtraction of verz. With [2] = 3 and
            // a plain number there are 2 index bytes, "I=(a;b)".
            for (byte i = 0; i < iNoIdxParas - verz; i++)
            {
                // In the escaped form the index bytes start at offset 6. An upload request
                // {1,7,5,254,4,1,7,8} gives "P=E260;I=(7;8);".
                buf += request[iLenReqPara1 + i].ToString();
                if (i < iNoIdxParas - verz - 1)
                {
                    buf += ";";
                }
            }
            buf += ");";
            // The byte cast makes the check wrap instead of going negative. A D= part is added for
            // every download, and for an upload only when the telegram carries bytes beyond the
            // parameter and index fields, such as upload request data.
            if ((byte)(request[1] - request[2] - 2) != 0 || bVVOUpload == false)
            {
                // A download request {1,6,3,12,0,1,9} adds "D=(9);", read from offset 6 onward.
                buf += "D=(";
                // Data bytes start right after the parameter and index bytes, at offset 3 + [2].
                for (int i = 3 + request[2]; i < request.Length; i++)
                {
                    buf += request[i].ToString();
                    if (i < request.Length - 1)
                    {
                        buf += ";";
                    }
                }
                buf += ");";
            }
            return buf;
        }

        /// <summary>
        /// Result table of one live list scan, with one item per found address, filled by the three
        /// read steps.
        /// </summary>
        private class LivelistResult
        {
            /// <summary>
            /// One device row. bValuesRead tells livelistSelectNextDevice to skip it, and the texts
            /// become the XML attributes shown in the window.
            /// </summary>
            public class LivelistResultItem
            {
                public int address;
                public bool bValuesRead = false;
                public string szDeviceName = "";
                public string szTag = "";
                public string szSerialNumber = "";
                public string szError = "";
            }
            /// <summary>
            /// Replaced with a fresh list on every live list scan. Addresses come from the scan,
            /// and the strings start empty.
            /// </summary>
            public LivelistResultItem[] Items = new LivelistResultItem[] { };
            /// <summary>
            /// Creates nItems unread items. 0 gives an empty list.
            /// </summary>
            public LivelistResult(int nItems)
            {
                Items = new LivelistResultItem[nItems];
                for (int i = 0; i < nItems; i++)
                {
                    Items[i] = new LivelistResultItem();
                }
            }
        }

        /// <summary>
        /// One parsed part of a transaction reply: its status, its data text and its error text.
        /// </summary>
        private class RespPart
        {
            /// <summary>
            /// Defaults describe a part the response never supplied. Such a part reports status
            /// 1000 with this text, and byteArray returns null.
            /// </summary>
            public int status = 1000;
            /// <summary>
            /// Semicolon-separated decimal bytes without parentheses, for example "1;2;3".
            /// </summary>
            public string sByteArray = "";
            public string sErrText = "missing item in response";

            public byte[] byteArray
            {
                get
                {
                    if (status == 0)
                    {
                        // Converts "1;2;3" to {1,2,3}. An empty string gives an empty array, not
                        // null, so a successful reply with no data is still distinguishable from
                        // an error.
                        return cvtStringToByteArray(sByteArray);

                    }
                    else
                    {
                        return null;
                    }
                }
            }
            /// <summary>
            /// byte.Parse throws for a value above 255 or a non-number, for example "256".
            /// </summary>
            private static byte[] cvtStringToByteArray(string sByteArray)
            {
                if (sByteArray == "")
                {
                    return new byte[] { };
                }
                string[] sVals = sByteArray.Split(new char[] { ';' });
                byte[] byteArr = new byte[sVals.Length];
                for (int i = 0; i < byteArr.Length; i++)
                {
                    byteArr[i] = byte.Parse(sVals[i]);
                }
                return byteArr;
            }
        }
    }
}
