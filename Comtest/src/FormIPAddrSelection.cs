/*
 * A modal dialog that hands back an IP address through SelectedIPAddress. The user types the
 * address, or runs Search, which broadcasts a UDP question and lists the devices that answer;
 * picking a list row copies its address into the text box. OK and Cancel close the dialog through
 * their DialogResult, and Enter and Escape press them. In this form Mode only sets the window
 * title.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// Lets the user type an IP address or pick one of the devices that answer the
    /// "WHO IS ZALVAREN?" broadcast (UDP port 5678) with "DeviceName:Ip:HostName:SerialNo:...".
    /// </summary>
    public class FormIPAddrSelection : Form
    {
        public enum mode_e
        {
            VVO,
            IOLink,
            FF
        }

        private const int whoIsPort = 5678;
        private mode_e mode = mode_e.VVO;
        private TextBox textBoxAddress = new TextBox();
        private ListView listViewDevices = new ListView();
        private Button buttonSearch = new Button();
        private Button buttonOK = new Button();
        private Button buttonCancel = new Button();

        public mode_e Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                // Example: IOLink gives "IO-Link master IP address" and VVO gives "Device IP
                // address".
                Text = (mode == mode_e.IOLink ? "IO-Link master" : mode == mode_e.FF ? "FF linking device" : "Device") + " IP address";
            }
        }

        public string SelectedIPAddress
        {
            get { return textBoxAddress.Text; }
            set { textBoxAddress.Text = value; }
        }

        public FormIPAddrSelection()
        {
            // Set through the property so the title is filled when the form is built.
            Mode = mode_e.VVO;
            ClientSize = new System.Drawing.Size(420, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            textBoxAddress.SetBounds(10, 10, 280, 22);
            buttonSearch.SetBounds(300, 8, 110, 26);
            buttonSearch.Text = "Search";
            buttonSearch.Click += buttonSearch_Click;
            listViewDevices.SetBounds(10, 42, 400, 170);
            listViewDevices.View = View.Details;
            listViewDevices.FullRowSelect = true;
            // The columns are IP address, device name and serial number; the search fills items in
            // this order, so the first column becomes the item text that selection copies.
            listViewDevices.Columns.Add("IP address", 120);
            listViewDevices.Columns.Add("Device", 170);
            listViewDevices.Columns.Add("Serial number", 100);
            listViewDevices.SelectedIndexChanged += listViewDevices_SelectedIndexChanged;
            buttonOK.SetBounds(230, 222, 85, 27);
            buttonOK.Text = "OK";
            // A DialogResult on the button closes the modal dialog with that result without a
            // click handler.
            buttonOK.DialogResult = DialogResult.OK;
            buttonCancel.SetBounds(325, 222, 85, 27);
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { textBoxAddress, buttonSearch, listViewDevices, buttonOK, buttonCancel });
        }

        /// <summary>
        /// Broadcasts the question and lists every answer that comes within a second.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            // Each search starts from an empty list; an address already typed stays in the box.
            listViewDevices.Items.Clear();
            Cursor.Current = Cursors.WaitCursor;
            using (UdpClient udp = new UdpClient())
            {
                // Sending to the broadcast address needs this socket option.
                udp.EnableBroadcast = true;
                byte[] question = Encoding.ASCII.GetBytes("WHO IS ZALVAREN?");
                udp.Send(question, question.Length, new IPEndPoint(IPAddress.Broadcast, whoIsPort));
                // Answers are collected for one second on the UI thread, so the window does not
                // react meanwhile. The loop polls Available every 20 ms instead of blocking in
                // Receive, which would wait with no answer.
                DateTime end = DateTime.UtcNow.AddSeconds(1);
                while (DateTime.UtcNow < end)
                {
                    if (udp.Available == 0)
                    {
                        System.Threading.Thread.Sleep(20);
                        continue;
                    }
                    // Receive fills in the sender's endpoint, but the listed address is the one
                    // named inside the answer.
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string[] identity = Encoding.ASCII.GetString(udp.Receive(ref from)).Split(':');
                    // Example: "A:B:C:D:E" gives the row B, A, D. Answers with fewer than four
                    // fields are skipped, and a device that answers twice is listed twice.
                    if (identity.Length >= 4)
                    {
                        listViewDevices.Items.Add(new ListViewItem(new string[] { identity[1], identity[0], identity[3] }));
                    }
                }
            }
            Cursor.Current = Cursors.Default;
        }

        private void listViewDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewDevices.SelectedItems.Count > 0)
            {
                // An item's Text is its first column, the IP address.
                textBoxAddress.Text = listViewDevices.SelectedItems[0].Text;
            }
        }
    }
}
