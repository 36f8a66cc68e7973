/*
 * Opens a USB adapter through the VvoUsbComm driver's name-dispatched VVOFunction calls. It
 * records the serial number of the device actually opened and that device's USB vendor and product
 * ids, and it can close the device again. The constructor does all the opening and turns driver
 * exceptions and error codes into a null connection plus a message in LastError, which callers
 * must check. Close is the only other operation and does nothing after a failed open.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Management; // must add reference to the dll
using System.Reflection;
using VvoUsbComm;

namespace ZALVAREN.Comtest
{
    internal class UsbDevice
    {
        /// <summary>
        /// Null whenever opening failed, and after Close.
        /// </summary>
        private VvoUsbComm.cUsbConnectionClass usb;
        /// <summary>
        /// Serial number the driver reports after opening, which need not equal the requested one;
        /// stays 0 when opening failed.
        /// </summary>
        public int ActualSerialNumber;
        public ushort usbVendorId;
        public ushort usbProductId;
        public string LastError = "";

        public UsbDevice(int targetSerialNumber)
        {
            short usbResult;
            const string USB_OPEN = "OpenUsb";
            const string DEVICE_SERIALNUMBER = "GetConnectSnr";
            const string DEVICE_LIST = "GetConnectList";
            try
            {
                usb = new VvoUsbComm.cUsbConnectionClass();

                int procId = System.Diagnostics.Process.GetCurrentProcess().Id;

                // The driver gets the requested serial number and this process's id, both passed
                // as strings.
                object[] usbArgs = { targetSerialNumber.ToString(), procId.ToString() };
                usbResult = (short)usb.VVOFunction(USB_OPEN, ref usbArgs);
            }
            catch(Exception e)
            {
                LastError = "Error initializing USB driver: " + e.Message;
                // Code 5 falls into the default case, and because LastError is already set, the
                // exception message is kept there.
                usbResult = 5;
            }
            switch (usbResult)
            {
                case 0: // USB_OK
                    object[] dsargs = { "" };
                    ActualSerialNumber = (int)usb.VVOFunction(DEVICE_SERIALNUMBER, ref dsargs);
                    string usbConnectList = (string)usb.VVOFunction(DEVICE_LIST, ref dsargs); 
                    /*  xmlstring =
                    <connects>
                        <connect id="0" name="VVO.Connect" snr="35106" partno="0" pcb_rev="0" driver_rev="7" firmware_rev="10604" eeprom_rev="2383" commIfVersion="0" tagno="" maxBaudrate="0" vendorId="7008" productId="42286">
                            <usage id="0" appName=""/>
                        </connect>
                    </connects>
                    */
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.XmlResolver = null;
                    xdoc.LoadXml(usbConnectList);
                    // Looks for the connect element whose snr equals the opened serial number; if
                    // there is none, the open counts as failed.
                    XmlNode xn = xdoc.SelectSingleNode("/connects/connect[@snr=" + ActualSerialNumber.ToString() + "]");
                    if (xn != null)
                    {
                        // Both attributes must be present and fit a ushort, or an exception
                        // results; on every failure path both ids stay 0.
                        usbVendorId = ushort.Parse(xn.Attributes.GetNamedItem("vendorId").Value);
                        usbProductId = ushort.Parse(xn.Attributes.GetNamedItem("productId").Value);
                        LastError = "";
                    }
                    else
                    {
                        usb = null;
                        LastError = "CONNECT not found";
                    }
                    break;
                case 1: // USB_OPEN_DEVICE_NOT_FOUND
                    usb = null;
                    LastError = "No CONNECT found";
                    break;
                case 2: // USB_OPEN_DEVICE_LOCKED
                    usb = null;
                    LastError = "CONNECT in use";
                    break;
                case 3: // USB_OPEN_PROTOCOL_ERROR
                    usb = null;
                    LastError = "CONNECT protocol error";
                    break;
                case 4: // USB_OPEN_DEVICE_WRONG_INTERFACE
                    usb = null;
                    LastError = "CONNECT not found";
                   break;
                default:
                    usb = null;
                    if (LastError == "") LastError = "Undefined error code from USB driver";
                    break;
            }
        }
        /// <summary>
        /// Asks the driver to close, shows any exception in a message box instead of throwing, and
        /// clears the reference either way, so a second call does nothing.
        /// </summary>
        public void Close()
        {
            if (usb != null)
            {
                try
                {
                    object[] dsargs = { "" };
                    usb.VVOFunction("CloseUsb", ref dsargs);
                }
                catch (Exception e)
                {
                    MessageBox.Show("Error closing USB driver: " + e.Message,
                        Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                usb = null;
            }
        }
    }
}
