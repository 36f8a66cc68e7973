/*
 * Shows a modal list of attached USB devices and returns the serial number the user picks. On
 * load, GetAndShowDevices drives the nested VvoCom32DllAccess wrapper through a fixed sequence of
 * command strings, parses the XML device list from the last reply, and fills the list view with
 * one row per device whose Tag holds its serial number. Choosing a row with the Select button,
 * Enter or a double-click copies that Tag into selectedSerialNumber and closes with
 * DialogResult.OK, while Cancel or Escape closes with DialogResult.Cancel. The wrapper runs each
 * command as a small state machine, polling every 100 ms until a reply is ready.
 */
using System;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZALVAREN.Comtest
{
    public partial class FormUSBDeviceSelection : Form
    {
        /// <summary>
        /// The caller sets this before showing the dialog to preselect the row with this serial
        /// number, because the list is filled during Load. After DialogResult.OK it holds the
        /// chosen serial number.
        /// </summary>
        public String selectedSerialNumber = "";

        public FormUSBDeviceSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sends the command strings in a fixed order and runs each later step only if the previous
        /// one returned status 0. It always finishes by sending the same command it started with. A
        /// row whose serial matches selectedSerialNumber is selected after all rows are added, and
        /// the wait cursor is restored before any error is shown.
        /// </summary>
        public void GetAndShowDevices()
        {
            Cursor.Current = Cursors.WaitCursor;
            VvoCom32DllAccess vvoCom32DllAccess = new VvoCom32DllAccess();

            // The same string is sent again after the listing, whether or not the steps in between
            // succeeded.
            string sBuffer = "K=M;P=NONE;";
            vvoCom32DllAccess.SendCommandSync(ref sBuffer);

            // Paths are built from the process's current working directory, which need not be the
            // executable's folder, so they point to wherever the process was started from.
            string sLdr = System.Environment.CurrentDirectory + "\\";

            string sVvoParameterPath = sLdr + "vvoParameter.xml";
            string sVvoParameterP2V2Path = sLdr + "vvoParameterP2V2.xml";
            string sDpv1IniPath = sLdr + "dpv1.ini";
            string sFfH1IniPath = sLdr + "ff_h1.ini";
            string sVvocomIniPath = sLdr + "vvocom_2.ini";

            // Packs all five paths, each in single quotes, into one command string.
            sBuffer = String.Format("K=I;P=(USB);F=('{0}', '{1}', '{2}', '{3}', '{4}');",
                sVvoParameterPath,
                sVvoParameterP2V2Path,
                sDpv1IniPath,
                sFfH1IniPath,
                sVvocomIniPath);
            if (vvoCom32DllAccess.SendCommandSync(ref sBuffer) == 0)
            {
                sBuffer = "K=M;P=VBUS;";
                if (vvoCom32DllAccess.SendCommandSync(ref sBuffer) == 0)
                {
                    sBuffer = "K=S;P=(XML);";
                    if (vvoCom32DllAccess.SendCommandSync(ref sBuffer) == 0)
                    {
                        // The reply is taken to be "0;" followed by the XML and one trailing
                        // character, so the first two characters and the last are cut off. For
                        // example, "0;<devices/>;" yields "<devices/>".
                        string xmlStr = sBuffer.Substring(2, sBuffer.Length - 3);
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xmlStr);
                        // Only device elements directly under a devices root are read, so a reply
                        // of any other shape adds no rows.
                        XmlNodeList xmlNodeList = doc.SelectNodes("/devices/device");
                        if (xmlNodeList != null)
                        {
                            ListViewItem listViewItemSelect = null;
                            foreach (XmlNode xmlNode in xmlNodeList)
                            {
                                string serialNumber = xmlNode.Attributes.GetNamedItem("serialNumber").Value;
                                // vendorId and productId arrive as decimal text and are
                                // reformatted as four-digit uppercase hex to match the case
                                // labels. For example, "26" becomes "001A".
                                string vendorId = UInt16.Parse(xmlNode.Attributes.GetNamedItem("vendorId").Value).ToString("X4");
                                string productId = UInt16.Parse(xmlNode.Attributes.GetNamedItem("productId").Value).ToString("X4");
                                string deviceType = "?";
                                // The device type is chosen from the combined "VID-PID" text, and
                                // unknown pairs show their hex IDs instead.
                                switch (vendorId + "-" + productId)
                                {
                                    case "1ADA-0001":
                                        deviceType = "Connect 4 (2006)";
                                        break;
                                    case "1ADA-0002":
                                        deviceType = "MET 391";
                                        break;
                                    case "1ADA-0003":
                                        deviceType = "Plicsmobile";
                                        break;
                                    case "1ADA-0004":
                                        deviceType = "Modbus module";
                                        break;
                                    case "1ADA-0005":
                                        deviceType = "Modbus module (Siemens)";
                                        break;
                                    case "1ADA-0006":
                                        deviceType = "USB Communicator (2006)";
                                        break;
                                    case "0403-6015":   // FTDI 6015 based module (e.g. Connect4 2021)
                                        // For this pair the type is decided by the
                                        // serialnumberPrefix attribute, which is read only here,
                                        // so other devices need not carry it.
                                        string serialnumberPrefix = xmlNode.Attributes.GetNamedItem("serialnumberPrefix").Value;
                                        switch (serialnumberPrefix)
                                        {
                                            case "VV":
                                                deviceType = "Connect 4 (2021)";
                                                break;
                                            case "VP":
                                                deviceType = "USB Communicator (2021)";
                                                break;
                                            default:
                                                deviceType = "unknown (VID_" + vendorId + " PID_" + productId + ")";
                                                break;
                                        }
                                        break;
                                    case "1366-0101":       // Segger J-Link
                                        deviceType = "Segger J-Link";
                                        break;
                                    default:
                                        deviceType = "unknown (VID_" + vendorId + " PID_" + productId + ")";
                                        break;
                                }
                                // The serial number fills the first column and is also stored in
                                // Tag, where acceptSelectedSerialNumber reads it back.
                                ListViewItem listViewItem = listViewDevices.Items.Add(serialNumber);
                                listViewItem.SubItems.Add(deviceType);
                                listViewItem.Tag = serialNumber;
                                // If several rows share the wanted serial number, the last one is
                                // the one selected.
                                if (selectedSerialNumber == serialNumber)
                                {
                                    listViewItemSelect = listViewItem;
                                }
                            }
                            if (listViewItemSelect != null)
                            {
                                listViewItemSelect.Selected = true;
                            }
                        }
                    }
                }
            }
            // This command is sent regardless of the earlier outcome. Only its status decides
            // whether an error box appears, and LastError then describes this command rather than
            // any earlier failure.
            sBuffer = "K=M;P=NONE;";
            int status = vvoCom32DllAccess.SendCommandSync(ref sBuffer);
            Cursor.Current = Cursors.Default;
            if (status != 0)
            {
                MessageBox.Show(vvoCom32DllAccess.LastError,
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
        }

        private void FormUSBDeviceSelection_Load(object sender, EventArgs e)
        {
            GetAndShowDevices();
        }

        /// <summary>
        /// Keeps the Select button disabled while no row is selected, so neither it nor Enter can
        /// accept an empty choice.
        /// </summary>
        private void listViewDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSelect.Enabled = listViewDevices.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Shared by the Select button and double-click. With MultiSelect off, SelectedItems[0] is
        /// the only selected row, and with no selection the dialog stays open.
        /// </summary>
        private void acceptSelectedSerialNumber()
        {
            if (listViewDevices.SelectedItems.Count > 0)
            {
                selectedSerialNumber = (string)listViewDevices.SelectedItems[0].Tag;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            acceptSelectedSerialNumber();
        }

        private void listViewDevices_DoubleClick(object sender, EventArgs e)
        {
            acceptSelectedSerialNumber();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Sets the same result that the designer already assigns through the button's
            // DialogResult property, then closes.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Wraps the vvoCom32 call in a request/response cycle. SendCommand issues a request,
        /// PollResp repeats it while no reply has come and parses the status once one has, and
        /// SendCommandSync combines the two into a blocking call. Only one command is tracked at a
        /// time, through cmdState, sLastRequest and sLastResponse.
        /// </summary>
        private class VvoCom32DllAccess
        {
            /// <summary>
            /// Holds the error text from the last parsed reply, or an empty string when that
            /// reply's status was 0.
            /// </summary>
            public String LastError;

            /// <summary>
            /// reqPending lasts only until the call returns. active means an empty reply came back
            /// and the request must be repeated. respPending means sLastResponse holds a reply not
            /// yet parsed.
            /// </summary>
            private enum cmdState_e : int
            {
                idle = 0,
                reqPending = 1,
                active = 2,
                respPending = 3,
            }

            /// <summary>
            /// Starts as idle, the enum's zero value.
            /// </summary>
            private cmdState_e cmdState;
            private string sLastResponse;
            private string sLastRequest;
            private StringBuilder vvoComInOutBuffer;
            /// <summary>
            /// Capacity given to every in/out buffer.
            /// </summary>
            private const int vvoComRespMaxLen = 32767;

            // vvocom_2.dll is answered by its managed stand-in VvoCom.VvocomDll (stubs)
            private static short dllFunctionVvoCom(StringBuilder command) { return (short)VvoCom.VvocomDll.Vvocom2.vvoCom32(command); }

            private static short dllFunctionGetDebugInfo(StringBuilder debugInfo, ref uint debugInfoLen) { return (short)VvoCom.VvocomDll.Vvocom2.vvocomGetDebugInfo(debugInfo, ref debugInfoLen); }

            public VvoCom32DllAccess()
            {
                LastError = "";
            }

            /// <summary>
            /// Blocks until a command left in the active state gets a reply, polling every 100 ms,
            /// and discards that reply. In any other state it returns at once.
            /// </summary>
            public void Close()
            {
                while (cmdState == cmdState_e.active)
                {
                    string sResponseBuffer;
                    int respStatus;
                    if (PollResp(out sResponseBuffer, out respStatus))
                    {
                        cmdState = cmdState_e.idle;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            /// <summary>
            /// Starts a new command and replaces any earlier one without checking its state. The
            /// request is written into a fresh buffer that the call overwrites with its reply. An
            /// empty reply leaves the command active for PollResp to repeat.
            /// </summary>
            public void SendCommand(string sCommandBuffer)
            {
                sLastRequest = sCommandBuffer;
                cmdState = cmdState_e.reqPending;
                vvoComInOutBuffer = new StringBuilder(sLastRequest, vvoComRespMaxLen);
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
                catch (Exception ex)
                {
                    // Turns the exception into a status-1000 reply so PollResp parses it like any
                    // other error. Apostrophes are removed because the message is enclosed in them
                    // and is later recovered by cutting a fixed prefix and suffix.
                    sLastResponse = "1000;'" + ex.Message.Replace("'", "") + "';";
                    cmdState = cmdState_e.respPending;
                }
            }

            /// <summary>
            /// Returns false while no reply is ready. Otherwise it hands out the reply, sets
            /// respStatus from the text before the first semicolon, updates LastError and returns
            /// the command to idle. In the active state it first repeats the stored request once.
            /// </summary>
            public bool PollResp(out string sResponseBuffer, out int respStatus)
            {
                sResponseBuffer = "";
                respStatus = 0;
                if (cmdState == cmdState_e.active)
                {
                    // The stored request is sent again in full, because the previous buffer now
                    // holds only the empty reply.
                    vvoComInOutBuffer = new StringBuilder(sLastRequest, vvoComRespMaxLen);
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
                    catch (Exception ex)
                    {
                        sLastResponse = "1000;'" + ex.Message.Replace("'", "") + "';";
                        cmdState = cmdState_e.respPending;
                    }
                }
                if (cmdState == cmdState_e.respPending)
                {
                    sResponseBuffer = sLastResponse;
                    string[] responseParts = sResponseBuffer.Split(';');
                    respStatus = int.Parse(responseParts[0]);
                    switch (respStatus)
                    {
                        case 0:
                            LastError = "";
                            break;
                        case 1000:
                            if (responseParts.Length >= 3)
                            {
                                // Cuts the six-character "1000;'" prefix and the two-character
                                // "';" suffix. For example, "1000;'No device';" yields "No
                                // device".
                                LastError = sResponseBuffer.Substring(6, sResponseBuffer.Length - 6 - 2);
                            }
                            else
                            {
                                LastError = "unknown error";
                            }
                            break;
                        default:
                            if (responseParts.Length >= 2)
                            {
                                // Any other status is reported by its number, together with text
                                // from VvoTelegram.GetStatusText.
                                LastError = "Telegram status: " + responseParts[0] + " (" + VvoTelegram.GetStatusText(responseParts[0]) + ")";
                            }
                            else
                            {
                                LastError = "unknown error";
                            }
                            break;
                    }
                    cmdState = cmdState_e.idle;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Sends the command and polls every 100 ms until a reply is parsed, then returns its
            /// status. The same ref string carries the request in and the full reply text out.
            /// </summary>
            public int SendCommandSync(ref string sCommandResponseBuffer)
            {
                SendCommand(sCommandResponseBuffer);
                int respStatus;
                while (!PollResp(out sCommandResponseBuffer, out respStatus))
                {
                    Thread.Sleep(100);
                }
                return respStatus;
            }
        }
    }
}
