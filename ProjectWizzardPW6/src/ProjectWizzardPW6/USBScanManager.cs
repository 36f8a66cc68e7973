/*
 * Lists the USB connections reported by a VvoUsbComm helper, maps each one to a DTM name and
 * PACTware catalogue node, then scans the chosen ones. DetermineUSBDevices must run first: it
 * fills FoundUSBDevices. StartUSBScan turns that list into an identify XML through
 * CreateZalvarenIdentifyXml and passes it to a clsScanner as its strategy before running it
 * through the base RunJobInThread. Devices on the generic USB DTM are gathered under a single
 * generic FoundDevice, while VEGACONNECT 4 and USB Communicator get one FoundDevice each.
 */
namespace ZALVAREN.ProjectWizzardPW6
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml;

    using VvoUsbComm;

    using PactRoot = ZALVAREN.ProjectWizzardPW6.clsScanner;

    using PWID.Interfaces;

    using ZALVAREN.DtmLib;

    /// <summary>
    ///     Search for all connected USB Interfaces.
    ///     The ZALVARENConnect is already loaded into the kernel.
    /// </summary>
    public class USBScanManager : ScanManagerBase
    {

        /// <summary>
        /// Filled by DetermineUSBDevices; null until that has run, and CreateZalvarenIdentifyXml
        /// needs it set.
        /// </summary>
        public ObservableCollection<USBDevice> FoundUSBDevices;

        #region Constructors and Destructors

        public USBScanManager(Addin addinBase)
        {
            this.addinBase = addinBase;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns defval when the node or the attribute is missing, so a connect without vendorId
        /// is treated as vendor 6874.
        /// </summary>
        private string GetSafeAttribute(XmlNode node, string attr, string defval)
        {
            XmlAttribute att = node?.Attributes[attr];
            return att != null ? att.Value : defval;
        }

        /// <summary>
        /// Replaces FoundUSBDevices with a new collection on every call, so earlier IsChecked
        /// selections are lost. Returns false with LastError set when nothing matched; malformed
        /// XML from the helper throws from LoadXml.
        /// </summary>
        public bool DetermineUSBDevices()
        {
            var cusb = new cUsbInfoClass();
            object[] parameters = { null };
            string usbConnects = (string)cusb.VVOFunction("GetConnectList", ref parameters);
            cusb = null;
            GC.Collect();

            var xml = new XmlDocument();
            xml.LoadXml(usbConnects);
            XmlNodeList nodes = xml.SelectNodes("/connects/connect");

            this.FoundUSBDevices = new ObservableCollection<USBDevice>();

            // Only vendor ids 1027 and 6874 produce a device. The two branches exclude each other,
            // so each connect adds at most one entry and any other vendor is skipped.
            foreach (XmlNode node in nodes)
            {

                USBDevice device = new USBDevice();

                device.VendorId = this.GetSafeAttribute(node, "vendorId", "6874");

                // Using the right values
                if (device.VendorId == "1027")
                {
                    device.ProductId = this.GetSafeAttribute(node, "productId", "1");
                    device.Serialnumber = this.GetSafeAttribute(node, "snr", "0");
                    string serialnumberPrefix = this.GetSafeAttribute(node, "serialnumberPrefix", "");

                    // Only product 24597 with prefix VV gets a name here; for other product ids
                    // DtmName and UsesZalvarenUsbDtm keep the values the new USBDevice starts
                    // with, and the catalogue lookup below uses that name.
                    switch (device.ProductId)
                    {
                        case "24597":
                            // VEGACONNECT 4 if serialnumberPrefix is "VV"
                            if (serialnumberPrefix == "VV")
                            {
                                device.DtmName = "VEGACONNECT 4";
                                device.UsesZalvarenUsbDtm = false;
                            }
                            break;
                    }
                    IPACTwareCatalogueNode cnode = PactwareActions.GetCatalogueNode(this.addinBase.PWBO.Catalogue.Collection, device.DtmName);
                    // A device whose name has no catalogue entry is still added, with CatalogueId
                    // left as constructed; CreateZalvarenIdentifyXml skips VEGACONNECT 4 and USB
                    // Communicator devices whose id is null.
                    if (cnode != null)
                    {
                        device.CatalogueNode = cnode;
                        device.CatalogueId = cnode.Id;
                    }
                    this.FoundUSBDevices.Add(device);
                }

                if (device.VendorId == "6874")
                {
                    device.ProductId = this.GetSafeAttribute(node, "productId", "1");
                    device.Serialnumber = this.GetSafeAttribute(node, "snr", "0");

                    // Product ids map to DTM names, e.g. "3" gives PLICSMOBILE on the generic USB
                    // DTM; "5" and any other unlisted id fall to the default, the generic ZALVAREN
                    // USB entry itself.
                    switch (device.ProductId)
                    {
                        case "1":
                            device.DtmName = "VEGACONNECT 4";
                            device.UsesZalvarenUsbDtm = false;
                            break;
                        case "2":
                            device.DtmName = "VEGAMET 391";
                            device.UsesZalvarenUsbDtm = true;
                            break;
                        case "3":
                            device.DtmName = "PLICSMOBILE";
                            device.UsesZalvarenUsbDtm = true;
                            break;
                        case "4":
                            // Hmt3xi serial
                            device.DtmName = "Modbus Module Serial";
                            device.UsesZalvarenUsbDtm = true;
                            break;
                        case "6":
                            device.DtmName = "USB Communicator";
                            device.UsesZalvarenUsbDtm = false;
                            break;
                        default:
                            device.DtmName = "ZALVAREN USB";
                            device.UsesZalvarenUsbDtm = true;
                            break;
                    }

                    IPACTwareCatalogueNode cnode = PactwareActions.GetCatalogueNode(this.addinBase.PWBO.Catalogue.Collection, device.DtmName);
                    if (cnode != null)
                    {
                        device.CatalogueNode = cnode;
                        device.CatalogueId = cnode.Id;
                    }
                    this.FoundUSBDevices.Add(device);
                }
            }
            if (this.FoundUSBDevices.Count == 0)
            {
                this.LastError = DtmTexte.Text("exampleuser_sId_509");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires DetermineUSBDevices to have run. autoDataUpload and searchForSubDevices go into
        /// static clsScanner settings, so they must be set before the job starts. Returns false
        /// only on a failed role check, otherwise true once the scan has run.
        /// </summary>
        public async Task<bool> StartUSBScan( bool autoDataUpload, bool searchForSubDevices)
        {
            var havePrivilege = PactwareActions.CheckUserRole(this.addinBase);
            if (!havePrivilege)
            {
                this.LastError = DtmTexte.Text("MusterM_sId_180327_144933");
                return false;
            }

            // Built before the job, from the current IsChecked flags of FoundUSBDevices.
            var xmlZalvarenIdentify = this.CreateZalvarenIdentifyXml();

            // A new cancellation source for each scan, so a cancelled earlier scan does not stop
            // this one.
            this.CancellationToken = new CancellationTokenSource();
            clsScanner job = new clsScanner(this.addinBase, this.CancellationToken.Token);

            clsScanner.UploadDevices = autoDataUpload;
            clsScanner.SetOnline = ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline;
            clsScanner.SearchForSubDevices = searchForSubDevices;
            job.OnNewNodeAdded = (IPACTwareProjectNode node) => this.m_LastAddedNode = node;

            // No StartNode is set here; the identify XML becomes the scanner's strategy and the
            // scan begins at the next-level step.
            job.Step = PactRoot.Steps.ScanNextLevel;
            job.SetStrategy(xmlZalvarenIdentify);

            await Task.Run((() => RunJobInThread(job)));

            return true;
        }

        /// <summary>
        /// Builds a VEGAidentify document with one FoundDevice per usable VEGACONNECT 4 or USB
        /// Communicator. Its patches set the seriennummer and device_address variables to the
        /// serial number, with status 3. It is followed by at most one generic ZALVAREN USB
        /// FoundDevice listing checked generic devices as SelectedChild entries. With no devices
        /// the result is an empty VEGAidentify element.
        /// </summary>
        private string CreateZalvarenIdentifyXml()
        {
            StringBuilder xlmIdentify = new StringBuilder();

            xlmIdentify.Append("<VEGAidentify>");
            foreach (USBDevice device in this.FoundUSBDevices)
            {
                // Support mixed mode (search USB Comm. if only one device is connected)

                if (this.FoundUSBDevices.Count > 1 && !device.IsChecked)
                {
                    continue; // skip not checked devices
                }
                // Old ZALVAREN USB Interface only for VEGACONNECT and USB Communicator
                if (device.DtmName == "VEGACONNECT 4" || device.DtmName == "USB Communicator")
                {
                    if (device.CatalogueId == null)
                    {
                        continue;
                    }
                    // USB Communicator gets ManufacturerId 253 and VEGACONNECT 4 gets 98; the rest
                    // of the element is the same.
                    if (device.DtmName == "USB Communicator")
                        xlmIdentify.Append("<FoundDevice ManufacturerId=\"253\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
                    else
                        xlmIdentify.Append("<FoundDevice ManufacturerId=\"98\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
                    xlmIdentify.Append(device.CatalogueId);
                    xlmIdentify.Append("\">");
                    xlmIdentify.Append("<DtmParameterPatch>");
                    xlmIdentify.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='seriennummer']\"");
                    xlmIdentify.Append(" attr=\"value\" interface=\"ZALVAREN\">");
                    xlmIdentify.Append(device.Serialnumber);
                    xlmIdentify.Append("</Parameter>");
                    xlmIdentify.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='seriennummer']\"");
                    xlmIdentify.Append(" attr=\"status\" interface=\"ZALVAREN\">");
                    xlmIdentify.Append("3");
                    xlmIdentify.Append("</Parameter>");
                    xlmIdentify.Append("</DtmParameterPatch>");
                    xlmIdentify.Append("<DtmParameterPatch>");
                    xlmIdentify.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='device_address']\"");
                    xlmIdentify.Append(" attr=\"value\" interface=\"ZALVAREN\">");
                    xlmIdentify.Append(device.Serialnumber);
                    xlmIdentify.Append("</Parameter>");
                    xlmIdentify.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='device_address']\"");
                    xlmIdentify.Append(" attr=\"status\" interface=\"ZALVAREN\">");
                    xlmIdentify.Append("3");
                    xlmIdentify.Append("</Parameter>");
                    xlmIdentify.Append("</DtmParameterPatch>");
                    xlmIdentify.Append("</FoundDevice>");
                }
            }

            // create generic device for given serial numbers
            if (this.IsGenericZalvarenUsbDtmNeeded())
            {

                string genericZalvarenUsbCatalogueId = PactwareActions.GetCatalogueId(this.addinBase.PWBO.Catalogue.Collection, "ZALVAREN USB");
                // If the catalogue has no ZALVAREN USB entry, the checked generic devices are left
                // out of the XML without an error.
                if (genericZalvarenUsbCatalogueId != null)
                {
                    xlmIdentify.Append("<FoundDevice ManufacturerId=\"98\" isGateway=\"yes\" status=\"identified\" catalogueId=\"");
                    xlmIdentify.Append(genericZalvarenUsbCatalogueId);
                    xlmIdentify.Append("\">");
                    foreach (USBDevice device in this.FoundUSBDevices)
                    {
                        if (device.UsesZalvarenUsbDtm && device.IsChecked) xlmIdentify.Append($"<SelectedChild Serno=\"{device.Serialnumber}\" />");
                    }
                    xlmIdentify.Append("</FoundDevice>");
                }
            }

            xlmIdentify.Append("</VEGAidentify>");
            return xlmIdentify.ToString();
        }

        /// <summary>
        /// True when at least one device is both on the generic USB DTM and checked, the same test
        /// used to emit SelectedChild entries.
        /// </summary>
        private bool IsGenericZalvarenUsbDtmNeeded()
        {
            foreach (USBDevice device in this.FoundUSBDevices)
            {
                if (device.UsesZalvarenUsbDtm && device.IsChecked)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only raises OnScanFinishedEvent for listeners; unlike the base version it does not call
        /// Cancel on the token source handed to the scanner.
        /// </summary>
        public override void CancelScan()
        {
            OnScanFinishedEvent?.Invoke();
        }
        #endregion
    }
}
