/*
 * Backs a WPF scan wizard. It holds bindable flags for the connection type to scan (USB,
 * Bluetooth, RS232, TCP/IP), for which device list, buttons and option areas are shown, and for a
 * busy banner with a search message, and it announces each change through PropertyChanged.
 * SetSettings loads the scan options from the settings and SaveSettings writes the chosen
 * connection type back; choosing a connection type swaps the visible device list and clears the
 * old one. The Start… methods show the busy state and hand off to managers held as static fields
 * of ctrlUiWpFWizzard. Scan callbacks push Ethernet and Bluetooth rows into static list view
 * models on the UI dispatcher. The StartUserConfigured… methods stop the search and add the
 * checked devices to the project under their communication DTM, then open each device's graphical
 * UI or run a node scan on it.
 */
using PWID.Interfaces;
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// View model for the wizard view. Most setters compare the new value with the old one and
    /// raise PropertyChanged only on a real change, so assigning the same value again causes no
    /// notification and no side effects.
    /// </summary>
    public class ctrlUiWpFWizzard_VM : INotifyPropertyChanged
    {
        /// <summary>
        /// Only read and written through ScanRunning. StartUserConfigured… methods clear it when it
        /// is set; when it is already false they reset the UI state directly instead.
        /// </summary>
        private bool scanRunning;
        /// <summary>
        /// Stays null until SetSettings runs or the SettingsManager property is assigned, and
        /// SaveSettings dereferences it without a check.
        /// </summary>
        private SettingsManager settingManager;
        /// <summary>
        /// Filled once in the constructor; the entries are port names whose text after the third
        /// character must be numeric for StartRS232Scan.
        /// </summary>
        private ObservableCollection<string> listOfComPorts;
        /// <summary>
        /// Index into listOfComPorts; starts at 0 and is only changed when SetSettings finds the
        /// stored port name in the list.
        /// </summary>
        private int selectedIndexComPort;
        private Visibility comPort_Visible;
        private bool scanOption_ScanUSB;
        private bool scanOption_ScanBluetooth;
        private bool scanOption_ScanRS232;
        private bool scanOption_ScanTCPIP;
        private bool scanOption_AutoUploadData;
        private bool isVisible_ScanOption_AutoUploadData;
        private bool scanOption_ReduceSearch;
        private bool isVisible_ScanOption_ReduceSearch;
        private bool scanOption_AutoCloseWindow;
        private bool isVisible_SearchSubDevices;
        private bool isVisible_DeviceApplyButton;
        private bool isVisible_ScanActiveState;
        /// <summary>
        /// Starts as true and changes only through SetDTMsOnline, which raises no notification.
        /// </summary>
        private bool setDTMsOnline = true;
        private string languageShortname = "DE";
        private bool isVisible_ScanStarten = true;
        private bool isVisible_Settings = true;
        /// <summary>
        /// Visible by default; SetUiPropertiesForUserActions switches it between Visible and Hidden
        /// depending on whether a project node is selected.
        /// </summary>
        private Visibility scanOptionRadio_Visible = Visibility.Visible;
        private bool usbDevicesVisible = false;
        /// <summary>
        /// Latest device info array passed to ShowEthernetDevice or RemoveEthernetDevice; the
        /// dispatcher lambdas read this field rather than their parameter.
        /// </summary>
        private object[] ethernetDeviceInfo;
        /// <summary>
        /// Latest XML node passed to ShowEthernetDevice; stored but not read anywhere in this
        /// class.
        /// </summary>
        private System.Xml.XmlNode ethernetDeviceInfoNode;
        private bool ethernetDevicesVisible = false;
        /// <summary>
        /// Latest array passed to the Bluetooth show, update or remove methods. Its layout depends
        /// on the caller: ShowBluetoothDevice and RemoveBluetoothDevice use index 3 for the serial
        /// number, while UpdateBluetoothDevice uses index 0 for the address and 1 for the state.
        /// </summary>
        private object[] bluetoothDeviceInfo;
        private System.Xml.XmlNode bluetoothDeviceInfoNode;
        private bool bluetoothDevicesVisible = false;
        private string searchTextMessage = "";
        private bool searchTextMessage_Visible = false;
        private bool busyAnimation_IsVisible = false;
        /// <summary>
        /// Start is enabled and Cancel disabled at construction, which is the same pair that
        /// SetUiPropertiesForUserActions restores after a scan.
        /// </summary>
        private bool btStartIsEnabled = true;
        private bool btCancelIsEnabled = false;
        /*
         * 
         * 
         * CONSTRUCTOR SECTION
         * 
         * 
        */
        public ctrlUiWpFWizzard_VM()
        {
            //     INIT COM PORT DATA
            comPort_Visible = Visibility.Collapsed;
            // The port list is read once here. Nothing in this class refreshes it later, so a port
            // that appears after construction is not offered.
            var ListOfComPorts = RS232_Manager.GetListOfAvailablePorts();
            // Wrapping the list in an ObservableCollection lets a bound list pick up later adds
            // and removes. Replacing the whole collection through the ListOfComPorts setter raises
            // no notification.
            listOfComPorts = new ObservableCollection<string>(ListOfComPorts);
        }
        /// <summary>
        /// Plain value with no change notification, so bindings only read it once when they attach.
        /// </summary>
        public bool SetDTMsOnline
        {
            get
            {
                return setDTMsOnline;
            }
            set
            {
                setDTMsOnline = value;
            }
        }

        public string LanguageShortname
        {
            get
            {
                return languageShortname;
            }
            set
            {
                if (languageShortname != value)
                {
                    languageShortname = value;
                    RaisePropertyChanged("LanguageShortname");
                }
            }
        }

        /// <summary>
        /// Raises ScanRunning only on a real change. StartUserConfigured… relies on that: setting
        /// it from true to false notifies observers, otherwise those methods reset the UI
        /// themselves.
        /// </summary>
        public bool ScanRunning
        {
            get
            {
                return scanRunning;
            }
            set
            {
                if (scanRunning != value)
                {
                    scanRunning = value;
                    RaisePropertyChanged("ScanRunning");
                }
            }
        }

        /// <summary>
        /// Both IsVisible_ScanStarten and IsVisible_ScanStoppen are backed by the one field, and
        /// they are always opposites. This setter raises both names on every assignment, even when
        /// the value does not change, so a view bound to either one stays in step.
        /// </summary>
        public bool IsVisible_ScanStarten
        {
            get
            {
                return isVisible_ScanStarten; 
            }
            set
            {
                isVisible_ScanStarten = value;
                RaisePropertyChanged("IsVisible_ScanStarten");
                RaisePropertyChanged("IsVisible_ScanStoppen");
            }
        }
        /// <summary>
        /// Inverse view of isVisible_ScanStarten. For example, setting this to true stores false in
        /// the field, and both names are then raised.
        /// </summary>
        public bool IsVisible_ScanStoppen
        {
            get
            {
                return !isVisible_ScanStarten;
            }
            set
            {
                isVisible_ScanStarten = !value;
                RaisePropertyChanged("IsVisible_ScanStarten");
                RaisePropertyChanged("IsVisible_ScanStoppen");
            }
        }

        /// <summary>
        /// Allows a caller to inject a manager. SetSettings replaces it with a freshly loaded one
        /// in any case.
        /// </summary>
        public SettingsManager SettingsManager
        {
            get
            {
                return settingManager;
            }
            set
            {
                settingManager = value;
            }
        }
        /// <summary>
        /// Goes through the property setters rather than the fields, so loading a connection type
        /// has the same side effects as a user click: the device list is swapped, the old list is
        /// cleared and the apply button is hidden. Those setters reach the static
        /// ctrlUiWpFWizzard.m_ViewModel, so that has to be set before this runs. If ConnectionType
        /// matches none of the four cases, no option is switched on.
        /// </summary>
        public void SetSettings()
        {
            settingManager = new SettingsManager();
            settingManager.LoadSettings();
            // Only turns one option on and never turns the others off. Calling this again with a
            // different stored type can therefore leave two scan options true at once.
            switch (settingManager.ScanSettings.ConnectionType)
            {
                case scanType.RS232: { ScanOption_ScanRS232 = true; break; }
                case scanType.TCPIP: { ScanOption_ScanTCPIP = true; break; }
                case scanType.USB: { ScanOption_ScanUSB = true; break; }
                case scanType.Bluetooth: { ScanOption_ScanBluetooth = true; break; }
            }
            ScanOption_AutoUploadData = settingManager.ScanSettings.AutoUpload;
            ScanOption_ReduceSearch = settingManager.ScanSettings.ScanSelectStep;
            // When the stored connection name is in the port list, that port is preselected. For
            // example, a stored "COM3" at position 2 sets SelectedIndexComPort to 2 and raises
            // SelectedComPort. When the name is not in the list, IndexOf returns -1 and the
            // previous index stays.
            if (settingManager.ScanSettings.Connection != string.Empty)
            {
                int preSetComIndex = listOfComPorts.IndexOf(settingManager.ScanSettings.Connection);
                if (preSetComIndex >= 0)
                {
                    SelectedIndexComPort = preSetComIndex;
                }
            }
        }

        /// <summary>
        /// Writes back only the connection type, not the auto-upload or reduce-search flags. The
        /// checks run in the order RS232, USB, TCP/IP, Bluetooth, so if several flags are true the
        /// last one wins; for example, with USB and Bluetooth both true, Bluetooth is saved. If
        /// none are true, the previously loaded type is saved unchanged.
        /// </summary>
        internal void SaveSettings()
        {
            if (scanOption_ScanRS232)
                settingManager.ScanSettings.ConnectionType = scanType.RS232;
            if (scanOption_ScanUSB)
                settingManager.ScanSettings.ConnectionType = scanType.USB;
            if (scanOption_ScanTCPIP)
                settingManager.ScanSettings.ConnectionType = scanType.TCPIP;
            if (scanOption_ScanBluetooth)
                settingManager.ScanSettings.ConnectionType = scanType.Bluetooth;
            settingManager.SaveSettings();
        }

        public ObservableCollection<string> ListOfComPorts
        {
            get
            {
                return listOfComPorts;
            }
            set
            {
                listOfComPorts = value;
            }
        }
        /// <summary>
        /// Changing the index raises SelectedComPort as well, because that text is derived from the
        /// index.
        /// </summary>
        public int SelectedIndexComPort
        {
            get
            {
                return selectedIndexComPort;
            }
            set
            {
                if (selectedIndexComPort != value)
                {
                    selectedIndexComPort = value;
                    RaisePropertyChanged("SelectedIndexComPort");
                    RaisePropertyChanged("SelectedComPort");
                }
            }
        }
        /// <summary>
        /// Formats the selected port in parentheses, so index 1 over ["COM1", "COM4"] yields
        /// "(COM4)". For an index at or past the end of the list, including an empty list, it
        /// yields null.
        /// </summary>
        public string SelectedComPort
        {
            get
            {
                if (selectedIndexComPort < ListOfComPorts.Count)
                    return "(" + listOfComPorts[selectedIndexComPort] + ")";
                else
                    return null;
            }
        }
        /// <summary>
        /// Raises on every assignment without an equality check. Only the RS232 option switches it.
        /// </summary>
        public Visibility ComPort_Visible
        {
            get
            {
                return comPort_Visible;
            }
            set
            {
                comPort_Visible = value;
                RaisePropertyChanged("ComPort_Visible");
            }
        }


        /// <summary>
        /// Only a change to true has side effects. It hides the reduce-search option, clears the
        /// USB list when a USB manager exists, hides the apply button and shows the USB list alone.
        /// Setting it to false does not touch the other options or lists.
        /// </summary>
        public bool ScanOption_ScanUSB
        {
            get
            {
                return scanOption_ScanUSB;
            }
            set
            {
                if (scanOption_ScanUSB != value)
                {
                    scanOption_ScanUSB = value;
                    RaisePropertyChanged("ScanOption_ScanUSB");
                    if ( value == true )
                    {
                        IsVisible_ScanOption_ReduceSearch = false;
                        // The USB list is only cleared once a USB manager exists; before that, the
                        // list view model is left untouched.
                        if (ctrlUiWpFWizzard.usbManager != null)
                            ctrlUiWpfUsbDevices.m_USB_ViewModel.ClearDevices();
                        // Goes through the static ctrlUiWpFWizzard.m_ViewModel rather than this
                        // instance, so that reference must not be null when the option is switched
                        // on.
                        ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                        USBDevicesVisible = true;
                        BluetoothDevicesVisible = false;
                        EthernetDevicesVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only a change to true has side effects: the other device lists are hidden, the Bluetooth
        /// list is cleared when a Bluetooth manager exists, the apply button is hidden and the
        /// Bluetooth list is shown.
        /// </summary>
        public bool ScanOption_ScanBluetooth
        {
            get
            {
                return scanOption_ScanBluetooth;
            }
            set
            {
                if (scanOption_ScanBluetooth != value)
                {
                    scanOption_ScanBluetooth = value;
                    RaisePropertyChanged("ScanOption_ScanBluetooth");
                    if ( value == true )
                    {
                        IsVisible_ScanOption_ReduceSearch = false;
                        EthernetDevicesVisible = false;
                        USBDevicesVisible = false;
                        if (ctrlUiWpFWizzard.bluetoothManager != null)
                            ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.ClearDevices();
                        ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                        BluetoothDevicesVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// The only option that also reacts to becoming false: the COM port selector is shown while
        /// RS232 is chosen and collapsed again when it is not. RS232 has no device list, so all
        /// three lists are hidden when it is chosen.
        /// </summary>
        public bool ScanOption_ScanRS232
        {
            get
            {
                return scanOption_ScanRS232;
            }
            set
            {
                if (scanOption_ScanRS232 != value)
                {
                    scanOption_ScanRS232 = value;
                    RaisePropertyChanged("ScanOption_ScanRS232");
                    if (value == true)
                    {
                        ComPort_Visible = Visibility.Visible;
                        IsVisible_ScanOption_ReduceSearch = false;
                        USBDevicesVisible = false;
                        BluetoothDevicesVisible = false;
                        EthernetDevicesVisible = false;
                        ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                    }
                    else
                        ComPort_Visible = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// The only option that shows the reduce-search checkbox, because StartTCPIPScan is the
        /// only scan that passes ScanOption_ReduceSearch on. The Ethernet list is cleared when a
        /// TCP/IP manager exists, and then it is shown.
        /// </summary>
        public bool ScanOption_ScanTCPIP
        {
            get
            {
                return scanOption_ScanTCPIP;
            }
            set
            {
                if (scanOption_ScanTCPIP != value)
                {
                    scanOption_ScanTCPIP = value;
                    RaisePropertyChanged("ScanOption_ScanTCPIP");
                    if ( value == true )
                    {
                        IsVisible_ScanOption_ReduceSearch = true;
                        USBDevicesVisible = false;
                        BluetoothDevicesVisible = false;
                        if ( ctrlUiWpFWizzard.tcpipManager != null )
                            ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.ClearDevices();
                        ctrlUiWpFWizzard.m_ViewModel.IsVisible_DeviceApplyButton = false;
                        EthernetDevicesVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read as scanOption_AutoUploadData by every Start… method and by both Add…ToProject
        /// methods; it decides whether each newly added device is connected, uploaded and
        /// disconnected straight away.
        /// </summary>
        public bool ScanOption_AutoUploadData
        {
            get
            {
                return scanOption_AutoUploadData;
            }
            set
            {
                if (scanOption_AutoUploadData != value)
                {
                    scanOption_AutoUploadData = value;
                    RaisePropertyChanged("ScanOption_AutoUploadData");
                }
            }
        }
        public bool IsVisible_ScanOption_AutoUploadData
        {
            get
            {
                return isVisible_ScanOption_AutoUploadData;
            }
            set
            {
                if (isVisible_ScanOption_AutoUploadData != value)
                {
                    isVisible_ScanOption_AutoUploadData = value;
                    RaisePropertyChanged("IsVisible_ScanOption_AutoUploadData");
                }
            }
        }
        /// <summary>
        /// Loaded from ScanSettings.ScanSelectStep. StartTCPIPScan may force it to true by writing
        /// the field directly, which raises no notification, so a bound checkbox can show a stale
        /// value.
        /// </summary>
        public bool ScanOption_ReduceSearch
        {
            get
            {
                return scanOption_ReduceSearch;
            }
            set
            {
                if (scanOption_ReduceSearch != value)
                {
                    scanOption_ReduceSearch = value;
                    RaisePropertyChanged("ScanOption_ReduceSearch");
                }
            }
        }
        public bool IsVisible_ScanOption_ReduceSearch
        {
            get
            {
                return isVisible_ScanOption_ReduceSearch;
            }
            set
            {
                if (isVisible_ScanOption_ReduceSearch != value)
                {
                    isVisible_ScanOption_ReduceSearch = value;
                    RaisePropertyChanged("IsVisible_ScanOption_ReduceSearch");
                }
            }
        }
        public bool ScanOption_AutoCloseWindow
        {
            get
            {
                return scanOption_AutoCloseWindow;
            }
            set
            {
                if (scanOption_AutoCloseWindow != value)
                {
                    scanOption_AutoCloseWindow = value;
                    RaisePropertyChanged("ScanOption_AutoCloseWindow");
                }
            }
        }


        public bool IsVisible_SearchSubDevices
        {
            get
            {
                return isVisible_SearchSubDevices;
            }
            set
            {
                if (isVisible_SearchSubDevices != value)
                {
                    isVisible_SearchSubDevices = value;
                    RaisePropertyChanged("IsVisible_SearchSubDevices");
                }
            }
        }

        /// <summary>
        /// Set to false by every scan option setter when that option is switched on, so a changed
        /// connection type always starts without the apply button.
        /// </summary>
        public bool IsVisible_DeviceApplyButton
        {
            get
            {
                return isVisible_DeviceApplyButton;
            }
            set
            {
                if (isVisible_DeviceApplyButton != value)
                {
                    isVisible_DeviceApplyButton = value;
                    RaisePropertyChanged("IsVisible_DeviceApplyButton");
                }
            }
        }

        public bool IsVisible_ScanActiveState
        {
            get
            {
                return isVisible_ScanActiveState;
            }
            set
            {
                if (isVisible_ScanActiveState != value)
                {
                    isVisible_ScanActiveState = value;
                    RaisePropertyChanged("IsVisible_ScanActiveState");
                }
            }
        }
        /*
        * 
        * Overall Visualization Functions
        * 
        */
        public bool IsVisible_Settings
        {
            get
            {
                return isVisible_Settings;
            }
            set
            {
                if (isVisible_Settings != value)
                {
                    isVisible_Settings = value;
                    RaisePropertyChanged("IsVisible_Settings");
                }
            }
        }
        public Visibility ScanOptionRadio_Visible
        {
            get
            {
                return scanOptionRadio_Visible;
            }
            set
            {
                if (scanOptionRadio_Visible != value)
                {
                    scanOptionRadio_Visible = value;
                    RaisePropertyChanged("ScanOptionRadio_Visible");
                }
            }
        }

        /*
        * 
        * USB specific functions
        * 
        */
        public bool USBDevicesVisible
        {
            get
            {
                return usbDevicesVisible;
            }
            set
            {
                if (usbDevicesVisible != value)
                {
                    usbDevicesVisible = value;
                    RaisePropertyChanged("USBDevicesVisible");
                }
            }
        }

        /// <summary>
        /// Shows the busy banner and the search text and then awaits the USB manager. Nothing here
        /// resets that UI state afterwards, whether the scan succeeds or fails. It needs
        /// ctrlUiWpFWizzard.usbManager to be non-null.
        /// </summary>
        internal async Task<bool> StartUserConfiguredUSBScan( bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            SearchTextMessage = ZALVAREN.DtmLib.DtmTexte.Text("6140");    // Suche...
            SearchTextMessage_Visible = true;
            bool success = await ctrlUiWpFWizzard.usbManager.StartUSBScan(scanOption_AutoUploadData, searchForSubDevices);        // NON BLOCKING Method
            return success;
        }

        internal async Task<bool> StartRS232Scan(bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            SearchTextMessage = ZALVAREN.DtmLib.DtmTexte.Text("6140");    // Suche...
            SearchTextMessage_Visible = true;
            int comPort = -1;
            // Takes the port number from the selected name by dropping its first three characters,
            // so "COM7" becomes 7. int.Parse throws a FormatException when the rest is not a
            // number, and the indexer throws when the list is empty or the index is out of range.
            comPort = int.Parse(listOfComPorts[selectedIndexComPort].Substring(3));
            bool success = await ctrlUiWpFWizzard.rs232ScanManager.StartRS232Scan(comPort , scanOption_AutoUploadData , searchForSubDevices); // NON BLOCKING Method
            return success;
        }

        /*
        * 
        * TCPIP specific functions
        * 
        */
        public bool EthernetDevicesVisible
        {
            get
            {
                return ethernetDevicesVisible;
            }
            set
            {
                if (ethernetDevicesVisible != value)
                {
                    ethernetDevicesVisible = value;
                    RaisePropertyChanged("EthernetDevicesVisible");
                }
            }
        }
        /// <summary>
        /// Shows the busy state and starts the Ethernet scan, passing the auto-upload, sub-device
        /// and reduce-search flags through to the TCP/IP manager.
        /// </summary>
        internal async Task<bool> StartTCPIPScan(bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            SearchTextMessage = ZALVAREN.DtmLib.DtmTexte.Text("6140");    // Suche...
            SearchTextMessage_Visible = true;
            // WENN MAN EINE NICHT LEERE LISTE AN SCAN_NODES HAT, WIRD DIE SUCHE AUTOMATISCH AUF DIE MARKIERTEN NODES EINGESCHRÄNKT!
            if (ctrlUiWpFWizzard.addinBase.PWBO.SelectedProjectNode == null)
                scanOption_ReduceSearch = true;     // Am Startnde steht keine Auswahl zur Verfügung...
            // scanOption_ReduceSearch is read here after the possible override above, so with no
            // selected project node the manager always receives true.
            bool success = await ctrlUiWpFWizzard.tcpipManager.StartEthernetScan(scanOption_AutoUploadData, searchForSubDevices, scanOption_ReduceSearch);
            return success;
        }
        /// <summary>
        /// The strategy argument is not used; the call only reveals the Ethernet list.
        /// </summary>
        internal void ShowEthernetSelection(clsStrategyZALVAREN strategy)
        {
            EthernetDevicesVisible = true;
        }
        /// <summary>
        /// Called from the scan with a device info array in which index 1 is the name, 2 the TAG, 3
        /// the serial number and 4 a clsIPaddress. Dispatcher.Invoke runs the list update on the UI
        /// thread and blocks the caller until it is done, because the list view model may only be
        /// changed on that thread.
        /// </summary>
        internal void ShowEthernetDevice(object[] deviceInfo , System.Xml.XmlNode foundDeviceXmlNode)
        {
            ethernetDeviceInfo = deviceInfo;
            ethernetDeviceInfoNode = foundDeviceXmlNode;
            EthernetDevicesVisible = true;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                bool deviceInMyDeviceListExists = false;
                // Iterates over an array copy so the loop never works on the live collection while
                // it is being read.
                EthernetDevice[] EthernetDevicesArray = ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices.ToArray();
                foreach (EthernetDevice eDevice in EthernetDevicesArray)
                {
                    // Duplicates are recognised by the address text alone: a second report for the
                    // same IP address is ignored, even when its name or serial differs.
                    if (eDevice.Adresse == ((clsIPaddress)ethernetDeviceInfo[4]).ToString())
                        deviceInMyDeviceListExists = true;
                }
                if (!deviceInMyDeviceListExists)
                {
                    EthernetDevice newDevice = new EthernetDevice();
                    newDevice.Adresse = ((clsIPaddress)ethernetDeviceInfo[4]).ToString();
                    newDevice.Name = (string)ethernetDeviceInfo[1];
                    newDevice.Serialnumber = (string)ethernetDeviceInfo[3];
                    newDevice.TAG = (string)ethernetDeviceInfo[2];

                    if (foundDeviceXmlNode != null)
                    {
                        // A deep clone gives the row its own copy of the device XML, independent
                        // of the node the scan passed in.
                        newDevice.DeviceInfoNode = foundDeviceXmlNode.CloneNode(true);
                        // Without a catalogueId attribute, or without a matching catalogue entry,
                        // the row is still added but has no CatalogueNode or CatalogueId.
                        // AddEthernetDeviceToProject later skips such a device if it is checked.
                        System.Xml.XmlNode node_CatalogIdOfNewDevice = newDevice.DeviceInfoNode.Attributes.GetNamedItem("catalogueId");
                        if (node_CatalogIdOfNewDevice != null)
                        {
                            string catalogIdOfNewDevice = node_CatalogIdOfNewDevice.Value;
                            PWID.Interfaces.IPACTwareCatalogueNode catNode = PactwareActions.GetCatalogueNodeByCatalogueId(ctrlUiWpFWizzard.addinBase.PWBO.Catalogue.Collection, catalogIdOfNewDevice);
                            if (catNode != null)
                            {
                                newDevice.CatalogueNode = catNode;
                                newDevice.CatalogueId = catNode.Id;
                            }
                        }
                    }
                    // Visibility is set before the row is added, so the row appears with its final
                    // visibility.
                    ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.SetVisibilityOfDevice(newDevice);
                    ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.AddDevice(newDevice);
                }
            }));
        }
        /// <summary>
        /// Rows are matched by serial number (index 3), not by address as in ShowEthernetDevice. If
        /// several rows share that serial, only the last match is removed; if none match, nothing
        /// happens.
        /// </summary>
        internal void RemoveEthernetDevice(object[] deviceInfo)
        {
            ethernetDeviceInfo = deviceInfo;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EthernetDevice removeDevice = null;
                foreach (EthernetDevice eDevice in ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices)
                {
                    if (eDevice.Serialnumber == (string)ethernetDeviceInfo[3])
                        removeDevice = eDevice;
                }
                if (removeDevice != null)
                    ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.RemoveDevice(removeDevice);
            }));
        }
        /// <summary>
        /// Stops the Ethernet search without its finish event; IsBlockingFinishEventNecessary
        /// decides the blocking flag from the checked rows. It then adds the checked devices to the
        /// project and restores the scan option area. Always returns true.
        /// </summary>
        internal bool StartUserConfiguredEthernetScan( bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            ctrlUiWpFWizzard.tcpipManager.StopEthernetSearchWitoutScanFinishEvent(IsBlockingFinishEventNecessary());
            // Not awaited. The call runs synchronously until its first await inside StartNodeScan,
            // and the rest of the loop continues later, so the UI reset below can happen while
            // some checked devices are still being processed.
            AddEthernetDeviceToProject(ctrlUiWpFWizzard.addinBase, ctrlUiWpFWizzard.tcpipManager );
            ScanOptionRadio_Visible = Visibility.Visible;
            // When a scan was running, clearing ScanRunning raises a notification and the UI reset
            // is left to whoever observes it; otherwise the reset is done here directly.
            if (ScanRunning == true)
                ScanRunning = false;
            else
                SetUiPropertiesForUserActions();
            return true;
        }

        /// <summary>
        /// Each checked device with an info node is added as a child of the first channel of the
        /// Ethernet communication DTM, gets its parameters patched from its job info XML and is
        /// unchecked at the end. Each Begin…/End… pair is called back to back, so every project
        /// operation finishes before the next one starts. async void means callers cannot await it,
        /// and exceptions from the project calls inside the try blocks are swallowed.
        /// </summary>
        public async void AddEthernetDeviceToProject(Addin addinBase, TCPIPScanManager tcpipManager)
        {
            EthernetDevice[] ethernetDevicesArray = ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices.ToArray();
            // Read once before the loop. Unchecking each device as it is handled does not change
            // this decision for the remaining devices.
            bool onlyOneDeviceIsChecked = ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.IsOnlyOneDeviceChecked();
            // tcpipManager.EthernetDtmNode must be non-null here. When its node is not in the
            // project, a new communication DTM is added from the "ZALVAREN Ethernet" catalogue
            // entry. If that entry is missing, nothing is created and EthernetDtmNode keeps its
            // previous value.
            IPACTwareProjectNode ethernetComDTM = addinBase.PWBO.Project.GetProjectNode(tcpipManager.EthernetDtmNode.Id);
            if (ethernetComDTM == null)
            {
                string catalogueId = PactwareActions.GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Ethernet");
                if (catalogueId != null)
                {
                    string dtmId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(
                        addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(
                        catalogueId, null, catalogueId, null, null));
                    ethernetComDTM = addinBase.PWBO.Project.GetProjectNode(dtmId);
                    tcpipManager.EthernetDtmNode = ethernetComDTM;
                }
            }
            foreach (EthernetDevice ethDevice in ethernetDevicesArray)
            {
                if (ethDevice.IsChecked == true && ethDevice.DeviceInfoNode != null )
                {
                    // Children[0] of the communication DTM is taken as the channel node, so a DTM
                    // without children throws here for the first checked device.
                    string ethernetChannelId = tcpipManager.EthernetDtmNode.Children[0].Id;
                    System.Xml.XmlNode node_CatalogIdOfNewDevice = ethDevice.DeviceInfoNode.Attributes.GetNamedItem("catalogueId");
                    // A checked device without a catalogueId attribute is skipped, and later
                    // devices are still added.
                    if (node_CatalogIdOfNewDevice == null)
                    {
                        ethDevice.IsChecked = false;
                        continue;
                    }
                    string catalogIdOfNewDevice = node_CatalogIdOfNewDevice.Value;
                    string parentId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(
                        addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(ethernetChannelId, ethernetChannelId, catalogIdOfNewDevice, null, null));
                    PWID.Interfaces.IPACTwareProjectNode m_AddedNode = addinBase.PWBO.Project.GetProjectNode(parentId);
                    // The node is fetched again by the same id so the manager keeps its own
                    // reference for later scan handling; the parameter patch below uses
                    // m_AddedNode.
                    tcpipManager.LastAddedNode = addinBase.PWBO.Project.GetProjectNode(parentId);           // LastAddedNode is used after scan to identify Device_To_Scan...

                    System.Xml.XmlDocument xmlDoc = ethDevice.DeviceInfoXmlDocument;
                    // Parameters are patched before any connect or upload, so the device is
                    // reached with the values found during the scan.
                    PactwareActions.StepPatchParameter(m_AddedNode, xmlDoc);
                    // With auto upload, data is read into the project right after the device is
                    // added. The node ends up disconnected again, and any failure is swallowed so
                    // the remaining devices are still handled.
                    if (scanOption_AutoUploadData)
                    {
                        try
                        {
                            if (m_AddedNode != null)
                            {
                                addinBase.PWBO.Project.EndConnectNode(addinBase.PWBO.Project.BeginConnectNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                addinBase.PWBO.Project.EndUploadNode(addinBase.PWBO.Project.BeginUploadNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(m_AddedNode.Id, m_AddedNode.Id, false, null, null));
                            }
                        }
                        catch (Exception exp) { }
                    }
                    try
                    {
                        if (m_AddedNode != null)
                        {
                            // The device is connected again whether or not the upload ran. Only
                            // the node-scan branch below disconnects it afterwards, so after the
                            // graphical-UI branch it stays connected.
                            addinBase.PWBO.Project.EndConnectNode(addinBase.PWBO.Project.BeginConnectNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                            IPACTwareProjectNode gatewayDTM = null;
                            // With a point-to-point link, or when this is the only checked device,
                            // the graphical UI is opened: first the gateway's when one was found,
                            // then the device's. Otherwise the device is selected and a node scan
                            // runs on it.
                            if (PactwareActions.IsPoint2PointConnection(m_AddedNode , ref gatewayDTM) || onlyOneDeviceIsChecked)
                            {
                                IPACTwareUIKernelAction uikernel = (IPACTwareUIKernelAction)addinBase.UIKernel;
                                if (gatewayDTM != null)
                                    uikernel.EndDoProjectNodeAction(uikernel.BeginDoProjectNodeAction("", gatewayDTM, PWID.Enumerations.PACTwareEnumUserinterfaceType.EnumGraphic, "", false, null, null));
                                uikernel.EndDoProjectNodeAction(uikernel.BeginDoProjectNodeAction("", m_AddedNode, PWID.Enumerations.PACTwareEnumUserinterfaceType.EnumGraphic, "", false, null, null));
                            }
                            else
                            {
                                // Selecting the node first matters because StartNodeScan takes no
                                // node argument.
                                addinBase.PWBO.EndSetSelectedProjectNode(addinBase.PWBO.BeginSetSelectedProjectNode("", m_AddedNode, null, null));
                                await StartNodeScan();
                                addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(m_AddedNode.Id, m_AddedNode.Id, false, null, null)); 
                            }
                        }
                    }
                    catch (Exception exp) { }
                    ethDevice.IsChecked = false;
                }
            }
        }

        /*
        * 
        * BLUETOOTH specific functions
        * 
        */
        public bool BluetoothDevicesVisible
        {
            get
            {
                return bluetoothDevicesVisible;
            }
            set
            {
                if (bluetoothDevicesVisible != value)
                {
                    bluetoothDevicesVisible = value;
                    RaisePropertyChanged("BluetoothDevicesVisible");
                }
            }
        }

        /// <summary>
        /// Both branches make the same call with the discovered-device state forced to true, so the
        /// number of devices already found has no effect on the result.
        /// </summary>
        internal async Task<bool> StartBluetoothScan(bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            SearchTextMessage = ZALVAREN.DtmLib.DtmTexte.Text("6140");    // Suche...
            SearchTextMessage_Visible = true;
            bool success = false;
            if (ctrlUiWpFWizzard.bluetoothManager.FoundBluetoothDevices.Count == 0)
                success = await ctrlUiWpFWizzard.bluetoothManager.StartBluetoothScan(ctrlUiWpFWizzard.bluetoothManager.BluetoothDtmNode, scanOption_AutoUploadData, true, searchForSubDevices );
            else
                success = await ctrlUiWpFWizzard.bluetoothManager.StartBluetoothScan(ctrlUiWpFWizzard.bluetoothManager.BluetoothDtmNode, scanOption_AutoUploadData, true, searchForSubDevices );
            return success;
        }
        /// <summary>
        /// The strategy argument is not used; the call only reveals the Bluetooth list.
        /// </summary>
        internal void ShowBluetoothSelection(clsStrategyZALVAREN strategy)
        {
            BluetoothDevicesVisible = true;
        }
        /// <summary>
        /// Same layout and address-based duplicate check as ShowEthernetDevice, plus index 5, a
        /// state value. For an address that is already listed, the row is not added again; only its
        /// busy flag is refreshed.
        /// </summary>
        internal void ShowBluetoothDevice(object[] deviceInfo, System.Xml.XmlNode foundDeviceXmlNode)
        {
            bluetoothDeviceInfo = deviceInfo;
            bluetoothDeviceInfoNode = foundDeviceXmlNode;
            BluetoothDevicesVisible = true;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                bool deviceInMyDeviceListExists = false;
                BluetoothDevice[] BluetoothDevicesArray = ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices.ToArray();
                foreach (BluetoothDevice bDevice in BluetoothDevicesArray)
                {
                    if (bDevice.Adresse == ((clsIPaddress)bluetoothDeviceInfo[4]).ToString())
                        deviceInMyDeviceListExists = true;
                }
                if (!deviceInMyDeviceListExists)
                {
                    BluetoothDevice newDevice = new BluetoothDevice();
                    newDevice.Adresse = ((clsIPaddress)bluetoothDeviceInfo[4]).ToString();
                    newDevice.Name = (string)bluetoothDeviceInfo[1];
                    newDevice.Serialnumber = (string)bluetoothDeviceInfo[3];
                    newDevice.TAG = (string)bluetoothDeviceInfo[2];
                    // The state is converted to an integer and negated: 0 makes the device busy,
                    // any non-zero value makes it available. A non-numeric value throws from
                    // Convert.ToInt32.
                    newDevice.IsDeviceBusy = ! Convert.ToBoolean(Convert.ToInt32( bluetoothDeviceInfo[5]));

                    if (foundDeviceXmlNode != null)
                    {
                        newDevice.DeviceInfoNode = foundDeviceXmlNode.CloneNode(true);
                        System.Xml.XmlNode node_CatalogIdOfNewDevice_plicsCOM_Subdevice = newDevice.DeviceInfoNode.Attributes.GetNamedItem("CatalogIdPlicscomSubdevice");
                        System.Xml.XmlNode node_CatalogIdOfNewDevice = newDevice.DeviceInfoNode.Attributes.GetNamedItem("catalogueId");
                        string catalogIdOfNewDevice = string.Empty;
                        // The sub-device catalogue id takes precedence over catalogueId, so a node
                        // carrying both ids is looked up by the sub-device id.
                        if (node_CatalogIdOfNewDevice_plicsCOM_Subdevice != null)
                            catalogIdOfNewDevice = node_CatalogIdOfNewDevice_plicsCOM_Subdevice.Value;
                        else if ( node_CatalogIdOfNewDevice != null )
                            catalogIdOfNewDevice = node_CatalogIdOfNewDevice.Value;
                        // The lookup runs only when a catalogueId attribute exists. A node with
                        // only the sub-device attribute therefore gets no catalogue node, even
                        // though an id was chosen above.
                        if ( node_CatalogIdOfNewDevice != null)
                        { 
                            PWID.Interfaces.IPACTwareCatalogueNode catNode = PactwareActions.GetCatalogueNodeByCatalogueId(ctrlUiWpFWizzard.addinBase.PWBO.Catalogue.Collection, catalogIdOfNewDevice);
                            if (catNode != null)
                            {
                                newDevice.CatalogueNode = catNode;
                                newDevice.CatalogueId = catNode.Id;
                            }
                        }
                    }
                    ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.SetVisibilityOfDevice(newDevice);
                    ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.AddDevice(newDevice);
                }
                else
                {
                    // Passes a two-element array in the layout that UpdateBluetoothDevice expects.
                    // This runs on the UI thread already, so that method's Dispatcher.Invoke runs
                    // inline.
                    UpdateBluetoothDevice(new object[] { ((clsIPaddress)bluetoothDeviceInfo[4]) , bluetoothDeviceInfo[5] });
                }
            }));
        }
        /// <summary>
        /// Expects index 0 to be a clsIPaddress and index 1 the state value. Every listed row with
        /// that address gets IsDeviceBusy set, using the same negation as ShowBluetoothDevice.
        /// </summary>
        internal void UpdateBluetoothDevice(object[] deviceInfo)
        {
            bluetoothDeviceInfo = deviceInfo;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //Update Devicestate
                foreach (BluetoothDevice eDevice in ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices)
                {
                    if (eDevice.Adresse == ((clsIPaddress)bluetoothDeviceInfo[0]).ToString())
                    {
                        eDevice.IsDeviceBusy = ! Convert.ToBoolean(Convert.ToInt32(bluetoothDeviceInfo[1]));
                    }
                }
            }));
        }
        /// <summary>
        /// Rows are matched by serial number at index 3; only the last matching row is removed, and
        /// nothing happens when none match.
        /// </summary>
        internal void RemoveBluetoothDevice(object[] deviceInfo)
        {
            bluetoothDeviceInfo = deviceInfo;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                BluetoothDevice removeDevice = null;
                foreach (BluetoothDevice eDevice in ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices)
                {
                    if (eDevice.Serialnumber == (string)bluetoothDeviceInfo[3])
                        removeDevice = eDevice;
                }
                if (removeDevice != null)
                    ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.RemoveDevice(removeDevice);
            }));
        }
        /// <summary>
        /// Same sequence as the Ethernet variant: stop the Bluetooth search without its finish
        /// event, add the checked devices through a call that is not awaited, restore the scan
        /// option area, then clear ScanRunning or reset the UI directly. Always returns true.
        /// </summary>
        internal bool StartUserConfiguredBluetoothScan( bool searchForSubDevices)
        {
            BusyAnimation_IsVisible = true;
            ctrlUiWpFWizzard.bluetoothManager.StopBluetoothSearchWitoutScanFinishEvent(IsBlockingFinishEventNecessary());
            AddBluetoothDeviceToProject(ctrlUiWpFWizzard.addinBase, ctrlUiWpFWizzard.bluetoothManager);
            ScanOptionRadio_Visible = Visibility.Visible;
            if (ScanRunning == true)
                ScanRunning = false;
            else
                SetUiPropertiesForUserActions();
            return true;
        }

        /// <summary>
        /// Restores the idle layout after a scan: button area back, banner and text hidden, Start
        /// enabled and Cancel disabled. The connection type radios are shown only when no project
        /// node is selected; Hidden, unlike Collapsed, keeps their space in the layout.
        /// </summary>
        public void SetUiPropertiesForUserActions()
        {
            IsVisible_ScanActiveState = false;      // Show Button Area again
            BusyAnimation_IsVisible = false;        // Banner Area aus
            SearchTextMessage_Visible = false;      // Text Area aus
            BtStartIsEnabled = true;                // StartButton wieder Aktiv...
            BtCancelIsEnabled = false;              // StoppButton wieder Deaktiv...
            if (ctrlUiWpFWizzard.addinBase.PWBO.SelectedProjectNode == null)
                ScanOptionRadio_Visible = Visibility.Visible;
            else
                ScanOptionRadio_Visible = Visibility.Hidden;
        }

        /////////// Finish Event...
        private bool IsBlockingFinishEventNecessary()
        {
            bool result = false;
            if (scanOption_ScanBluetooth)
            {
                BluetoothDevice[] BluetoothDevicesArray = ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices.ToArray();
                foreach (BluetoothDevice bluetoothDevice in BluetoothDevicesArray)
                {
                    if (bluetoothDevice.IsChecked == true && bluetoothDevice.DeviceInfoNode != null)
                    {
                        if (XmlJobInfoDocument_HelperFuntions.JobInfo_IsGateway(bluetoothDevice.DeviceInfoXmlDocument)
                         && !XmlJobInfoDocument_HelperFuntions.JobInfo_IsPicscomWithSubDevice(bluetoothDevice.DeviceInfoXmlDocument))
                        {
                            result = true;
                        }
                        else
                            result = false;
                    }
                }
            }
            // When both options are true, the Ethernet loop runs last, so any checked Ethernet row
            // overrides the Bluetooth result. With no checked rows it returns false.
            if (scanOption_ScanTCPIP)
            {
                EthernetDevice[] EthernetDevicesArray = ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices.ToArray();
                foreach (EthernetDevice ethernetDevice in EthernetDevicesArray)
                {
                    if (ethernetDevice.IsChecked == true && ethernetDevice.DeviceInfoNode != null)
                    {
                        if (XmlJobInfoDocument_HelperFuntions.JobInfo_IsGateway(ethernetDevice.DeviceInfoXmlDocument)
                         && !XmlJobInfoDocument_HelperFuntions.JobInfo_IsPicscomWithSubDevice(ethernetDevice.DeviceInfoXmlDocument))
                        {
                            result = true;
                        }
                        else
                            result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Like AddEthernetDeviceToProject, but with sub-device handling. When the communication
        /// DTM already exists, any connected nodes under its first channel are disconnected first.
        /// A device whose job info names a sub-device also gets that sub-device added under its own
        /// first channel, and from then on the sub-device is treated as the added node. Exceptions
        /// from the project calls inside the try blocks are swallowed.
        /// </summary>
        public async void AddBluetoothDeviceToProject(Addin addinBase, BluetoothScanManager bluetoothManager)
        {
            BluetoothDevice[] buetoothDevicesArray = ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices.ToArray();
            bool onlyOneDeviceIsChecked = ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.IsOnlyOneDeviceChecked();
            // bluetoothManager.BluetoothDtmNode must be non-null here. A missing project node is
            // recreated from the "ZALVAREN Bluetooth" catalogue entry. If that entry is missing,
            // BluetoothDtmNode keeps its previous value.
            IPACTwareProjectNode bluetoothComDTM = addinBase.PWBO.Project.GetProjectNode(bluetoothManager.BluetoothDtmNode.Id);
            if (bluetoothComDTM == null)
            {
                string catalogueId = PactwareActions.GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Bluetooth");
                if (catalogueId != null)
                {
                    string dtmId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(
                        addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(
                        catalogueId, null, catalogueId, null, null));
                    bluetoothComDTM = addinBase.PWBO.Project.GetProjectNode(dtmId);
                    bluetoothManager.BluetoothDtmNode = bluetoothComDTM;
                }
            }
            else
            {   // Vorher aber ggf verbundene Sub-NODES trennen...
                // Only nodes reported as Connected or ConnectedWithoutAddress are disconnected;
                // nodes in any other state are left alone.
                foreach (IPACTwareProjectNode subNode in bluetoothComDTM.Children[0].Children)
                {
                    if (subNode.OnlineState == PWID.Enumerations.PACTwareEnumNodeOnlineState.Connected || subNode.OnlineState == PWID.Enumerations.PACTwareEnumNodeOnlineState.ConnectedWithoutAddress)
                        addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(subNode.Id, subNode.Id, false, null, null));
                }
            }
            foreach (BluetoothDevice blueDevice in buetoothDevicesArray)
            {
                if (blueDevice.IsChecked == true && blueDevice.DeviceInfoNode != null)
                {
                    string bluetoothChannelId = bluetoothManager.BluetoothDtmNode.Children[0].Id;
                    System.Xml.XmlNode node_CatalogIdOfNewDevice = blueDevice.DeviceInfoNode.Attributes.GetNamedItem("catalogueId");
                    // A checked device without a catalogueId attribute is skipped.
                    if (node_CatalogIdOfNewDevice == null)
                    {
                        blueDevice.IsChecked = false;
                        continue;
                    }
                    string catalogIdOfNewDevice = node_CatalogIdOfNewDevice.Value;
                    string parentId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(
                        addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(bluetoothChannelId, bluetoothChannelId, catalogIdOfNewDevice, null, null));
                    PWID.Interfaces.IPACTwareProjectNode m_AddedNode = addinBase.PWBO.Project.GetProjectNode(parentId);
                    bluetoothManager.LastAddedNode = addinBase.PWBO.Project.GetProjectNode(parentId);           // LastAddedNode is used after scan to identify Device_To_Scan...

                    System.Xml.XmlDocument xmlDoc = blueDevice.DeviceInfoXmlDocument;
                    PactwareActions.StepPatchParameter(m_AddedNode, xmlDoc);
                    // When a sub-device is present, the upload below targets the sub-device, not
                    // the gateway node added above.
                    if (XmlJobInfoDocument_HelperFuntions.JobInfo_HasSubDevice(xmlDoc))
                    {   // Keep GateWay in Mind:  only ONE possible subDevice at a time...
                        catalogIdOfNewDevice = XmlJobInfoDocument_HelperFuntions.JobInfo_CatalogueIdPlicscomSubdevice(xmlDoc);
                        string subDeviceId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(
                            addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(m_AddedNode.Children[0].Id, m_AddedNode.Children[0].Id, catalogIdOfNewDevice, null, null));
                        m_AddedNode = addinBase.PWBO.Project.GetProjectNode(subDeviceId);
                        bluetoothManager.LastAddedNode = addinBase.PWBO.Project.GetProjectNode(subDeviceId);           // LastAddedNode is used after scan to identify Device_To_Scan...
                        try
                        {
                            if (m_AddedNode != null)
                            {
                                // The sub-device gets its own parameter patch from the same job
                                // info XML after the gateway patch, and only then is the optional
                                // upload run.
                                PactwareActions.StepPatchSubDeviceParameter(m_AddedNode, xmlDoc);
                                if (scanOption_AutoUploadData)
                                {
                                    addinBase.PWBO.Project.EndConnectNode(addinBase.PWBO.Project.BeginConnectNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                    addinBase.PWBO.Project.EndUploadNode(addinBase.PWBO.Project.BeginUploadNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                    addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(m_AddedNode.Id, m_AddedNode.Id, false, null, null));
                                }
                            }
                        }
                        catch (Exception exp) { }
                    }
                    else
                    {
                        if (scanOption_AutoUploadData)
                        {
                            try
                            {
                                if (m_AddedNode != null)
                                {
                                    addinBase.PWBO.Project.EndConnectNode(addinBase.PWBO.Project.BeginConnectNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                    addinBase.PWBO.Project.EndUploadNode(addinBase.PWBO.Project.BeginUploadNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                                    addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(m_AddedNode.Id, m_AddedNode.Id, false, null, null));
                                }
                            }
                            catch (Exception exp) { }
                        }
                    }
                    try
                    {
                        if (m_AddedNode != null)
                        {
                            // Unlike the Ethernet path, an extra connect happens only when this is
                            // the single checked device, and that flag does not force the
                            // graphical-UI branch; only a point-to-point link does.
                            if (onlyOneDeviceIsChecked)
                                addinBase.PWBO.Project.EndConnectNode(addinBase.PWBO.Project.BeginConnectNode(m_AddedNode.Id, m_AddedNode.Id, false, false, null, null));
                            IPACTwareProjectNode gatewayDTM = null;
                            if (PactwareActions.IsPoint2PointConnection(m_AddedNode, ref gatewayDTM))
                            {
                                IPACTwareUIKernelAction uikernel = (IPACTwareUIKernelAction)addinBase.UIKernel;
                                if (gatewayDTM != null)
                                    uikernel.EndDoProjectNodeAction(uikernel.BeginDoProjectNodeAction("", gatewayDTM, PWID.Enumerations.PACTwareEnumUserinterfaceType.EnumGraphic, "", false, null, null));
                                uikernel.EndDoProjectNodeAction(uikernel.BeginDoProjectNodeAction("", m_AddedNode, PWID.Enumerations.PACTwareEnumUserinterfaceType.EnumGraphic, "", false, null, null));
                            }
                            else
                            {
                                addinBase.PWBO.EndSetSelectedProjectNode(addinBase.PWBO.BeginSetSelectedProjectNode("", m_AddedNode, null, null));
                                await StartNodeScan();
                                // After the node scan the added node, which is the sub-device when
                                // there is one, is disconnected again.
                                addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(m_AddedNode.Id, m_AddedNode.Id, false, null, null));
                            }
                        }
                    }
                    catch (Exception exp) { }
                    blueDevice.IsChecked = false;
                }
            }
        }

        /*
        * 
        * SelectedNode SPECIFIC Function
        * 
        */
        internal async Task<bool> StartNodeScan()
        {
            if (ctrlUiWpFWizzard.nodeScanManager == null)
                ctrlUiWpFWizzard.nodeScanManager = new NodeScanManager(ctrlUiWpFWizzard.addinBase);
            bool success = await ctrlUiWpFWizzard.nodeScanManager.StartNodeScan(scanOption_AutoUploadData);
            return success;
        }

        public string SearchTextMessage
        {
            get
            {
                return searchTextMessage;
            }
            set
            {
                if (searchTextMessage != value)
                {
                    searchTextMessage = value;
                    RaisePropertyChanged("SearchTextMessage");
                }
            }
        }
        public bool SearchTextMessage_Visible
        {
            get
            {
                return searchTextMessage_Visible;
            }
            set
            {
                if (searchTextMessage_Visible != value)
                {
                    searchTextMessage_Visible = value;
                    RaisePropertyChanged("SearchTextMessage_Visible");
                }
            }
        }
        public bool BusyAnimation_IsVisible
        {
            get
            {
                return busyAnimation_IsVisible;
            }
            set
            {
                if (busyAnimation_IsVisible != value)
                {
                    busyAnimation_IsVisible = value;
                    RaisePropertyChanged("BusyAnimation_IsVisible");
                }
            }
        }
        public bool BtStartIsEnabled
        {
            get
            {
                return btStartIsEnabled;
            }
            set
            {
                if (btStartIsEnabled != value)
                {
                    btStartIsEnabled = value;
                    RaisePropertyChanged("BtStartIsEnabled");
                }
            }
        }
        public bool BtCancelIsEnabled
        {
            get
            {
                return btCancelIsEnabled;
            }
            set
            {
                if (btCancelIsEnabled != value)
                {
                    btCancelIsEnabled = value;
                    RaisePropertyChanged("BtCancelIsEnabled");
                }
            }
        }
            /// <summary>
            /// Delegate type that takes a clsStrategyZALVAREN, the same argument type as the
            /// Show…Selection methods.
            /// </summary>
            private delegate void ParametrizedMethodInvoker1(clsStrategyZALVAREN strategy);
        /*ENABLE PROPERTY BINDING SECTION*/
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged with the given name on the calling thread. Passing no name
            /// sends null, which WPF bindings read as a change to every property.
            /// </summary>
            protected void RaisePropertyChanged(string propertyName = null)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged( this , new PropertyChangedEventArgs(propertyName) );
                }
            }
    }
}
