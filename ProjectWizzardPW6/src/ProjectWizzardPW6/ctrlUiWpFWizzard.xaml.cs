/*
 * Runs a device-scan wizard panel inside a host application. It hooks the host's project events,
 * starts scans over USB, serial, TCP/IP, Bluetooth or a single project node, and resets the UI
 * when a scan ends. All state is held in static fields: the view model, one manager per interface,
 * and activCommunicationManager, which is the manager started most recently. btStart_Click chooses
 * the scans, and each Scan method sets up its manager, hands it OnScanFinishedEvent as its finish
 * callback and asks the view model to run the scan. OnScanFinishedEvent then calls
 * FinishProjectNodes, which uses SetScanOrigin to select a result node and refresh the controls.
 * OnControlInitialise must run before any handler, because it sets addinBase.
 */
using BleCentralCheck;
using Microsoft.Extensions.Logging;
using PWBaseAddin;
using PWID;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil.WPF.Controls;
using PWUtil5;
using System.IO;
using System.Linq;
using System.Threading;
using ZALVAREN.DtmLib;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Input;
using VVOInterfaceLib;
using System.Xml;
using System.Net.NetworkInformation;
using System.Windows.Shapes;
using System.Reflection;
using System.Windows.Markup;

namespace ZALVAREN.ProjectWizzardPW6 {
	/// <summary>
	/// Interaction logic for ctrlUiWpFWizzard.xaml
	/// </summary>
	public partial class ctrlUiWpFWizzard : ctrlPWBaseWPFControl {
		/// <summary>
		/// Holds the host add-in. It is assigned in OnControlInitialise and is null before that,
		/// and it is static so that DevicesÜbernehmenClick and every handler reach the host through
		/// it.
		/// </summary>
		public static Addin addinBase;

		/// <summary>
		/// Created in the constructor and used as the DataContext. It is static, so each new
		/// control instance replaces the one seen by DevicesÜbernehmenClick.
		/// </summary>
		public static ctrlUiWpFWizzard_VM m_ViewModel;
		/// <summary>
		/// The USB, serial and node managers are recreated on every scan. The TCP/IP and Bluetooth
		/// managers are created once and reused, so their found-device lists carry over between
		/// scans.
		/// </summary>
		public static RS232ScanManager rs232ScanManager;
		public static USBScanManager usbManager;
		public static TCPIPScanManager tcpipManager;
		public static BluetoothScanManager bluetoothManager;
		public static NodeScanManager nodeScanManager;

		/// <summary>
		/// Set by each Scan method to its own manager. When btStart_Click starts several
		/// interfaces, the last one started stays here, and only that manager is cancelled and read
		/// by FinishProjectNodes.
		/// </summary>
		static ScanManagerBase activCommunicationManager;

		/// <summary>
		/// Holds the project node that was selected when Start was pressed; null means a
		/// whole-interface scan. FinishProjectNodes fills it with the last added node when it is
		/// null.
		/// </summary>
		protected IPACTwareProjectNode m_ScanStartNode;

		public ctrlUiWpFWizzard() {
			AppLogger.SetMessage("ctrlUiWpFWizzard.ctrlUiWpFWizzard()");
			// Sets the view model as DataContext before InitializeComponent, so the XAML bindings
			// resolve against it.
			DataContext = m_ViewModel = new ctrlUiWpFWizzard_VM();

			InitializeComponent();

			// Assigns the callback rather than adding to it, so the most recently constructed
			// control is the one that receives language changes.
			Addin.OnLanguageChanged = OnLanguage;

			m_ViewModel.SetSettings();

			AppLogger.SetMessage("ctrlUiWpFWizzard.ctrlUiWpFWizzard( -> Schreibe Start-Message an myZALVAREN-Client... )");
			clsProjektAssistentMessage.SendStartMessage();
		}

		/// <summary>
		/// Called whithin main thread - so we have access to control from within this handler
		/// </summary>
		protected override void OnLanguage() {
			// Reloads the text dictionary for the host language and passes the language short name
			// to this view model and to all three device-list view models. It needs addinBase, so
			// it can first run only after OnControlInitialise has set it.
			AppLogger.SetMessage("ctrlUiWpFWizzard.OnLanguage()");
			base.OnLanguage();
			DtmTexte.LoadTextDictionary(addinBase.Language);

			m_ViewModel.LanguageShortname = DtmTexte.CurrentLanguage.ShortName;

			ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.LanguageShortname = DtmTexte.CurrentLanguage.ShortName;

			ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.LanguageShortname = DtmTexte.CurrentLanguage.ShortName;

			ctrlUiWpfUsbDevices.m_USB_ViewModel.LanguageShortname = DtmTexte.CurrentLanguage.ShortName;

			string strMessage = DtmTexte.Text("LorenzK_sId_180327_144602");
		}

		/// <summary>
		/// Called whithin main thread - so we have access to control from within this handler
		/// </summary>
		/// <returns></returns>
		protected override bool OnControlInitialise() {
			// addinBase is set first because OnLanguage and every handler subscribed here read it.
			// The method then hooks the four project events, sets the caption and registers
			// IVVOParent with the host. It ends by creating a node manager and returns true on
			// every path.
			AppLogger.SetMessage("ctrlUiWpFWizzard.OnControlInitialise()");
			bool boSuccess = false;
			// Save reference to addin base (e.g. for calling ReadText, AddMessage, ...)
			addinBase = (Addin)SourceObject;
			addinBase.PWBO.SetSelectedProjectNodeEvent += PWBO_SetSelectedProjectNodeEvent;
			addinBase.PWBO.Action.OpenProjectEvent += Action_OpenProjectEvent;
			addinBase.PWBO.Action.NewProjectEvent += Action_NewProjectEvent;
			addinBase.PWBO.Action.BeforeNewProjectEvent += Action_BeforeNewProjectEvent;

			ControlParent.BeginSetCaption(clsGuid.GetGuid(false), "ZALVAREN Project Assistent", null, null);
			OnLanguage();

			// The Begin call is paired with its End call straight away, so the type registration
			// is completed before base processing runs.
			var required = addinBase.PWBO.BeginRegisterType(typeof(IVVOParent), null, null);
			bool result = addinBase.PWBO.EndRegisterType(required);

			// Call base processing
			base.OnControlInitialise();

			// This instance is subscribed with +=, but ScanNode later replaces it with a new
			// manager that is wired by assignment.
			nodeScanManager = new NodeScanManager(addinBase);
			nodeScanManager.OnScanFinishedEvent += OnScanFinishedEvent;

			boSuccess = true;
			return boSuccess;
		}

		/// <summary>
		/// Stops a running scan before the host creates a new project.
		/// </summary>
		private void Action_BeforeNewProjectEvent(object sender, PACTwareEventBeforeActionProjectArgs e) {
			if (m_ViewModel.ScanRunning && activCommunicationManager != null) {
				activCommunicationManager.CancelScan();
			}
		}

		/// <summary>
		/// Clears device lists after a new project only while no scan runs. Opening a project
		/// clears them in every case.
		/// </summary>
		private void Action_NewProjectEvent(object sender, PACTwareEventActionProjectArgs e) {
			if (!m_ViewModel.ScanRunning)
				ClearAllScanResults();
		}

		private void Action_OpenProjectEvent(object sender, PACTwareEventActionProjectArgs e) {
			ClearAllScanResults();
		}

		/// <summary>
		/// A list is cleared only when its interface option is on and its manager has already
		/// produced a list. Before the first scan, nothing is cleared. Serial and node scans have
		/// no list.
		/// </summary>
		private void ClearAllScanResults() {
			if (m_ViewModel.ScanOption_ScanBluetooth) {
				if (bluetoothManager != null && bluetoothManager.FoundBluetoothDevices != null)
					ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.ClearDevices();
			}
			if (m_ViewModel.ScanOption_ScanUSB) {
				if (usbManager != null && usbManager.FoundUSBDevices != null)
					ctrlUiWpfUsbDevices.m_USB_ViewModel.ClearDevices();
			}
			if (m_ViewModel.ScanOption_ScanTCPIP) {
				if (tcpipManager != null && tcpipManager.FoundEthernetDevices != null)
					ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.ClearDevices();
			}
		}

		private void PWBO_SetSelectedProjectNodeEvent(object sender, PACTwareEventActionProjectNodeArgs e) {
			// Selection changes update the scan-origin controls only while idle; SetScanOrigin
			// repeats this check.
			if (!m_ViewModel.ScanRunning && e != null) {
				SetScanOrigin(e.ProjectNode);
			}
		}

		/// <summary>
		/// Called whithin main thread - so we have access to control from within this handler
		/// </summary>
		/// <returns></returns>
		protected override bool OnControlUnload() {
			// Sends the end message and cancels a running scan through the token directly. Only
			// the selection event is unsubscribed here; the three project-action events stay
			// attached.
			clsProjektAssistentMessage.SendEndMessage();

			if (m_ViewModel.ScanRunning)
				activCommunicationManager.CancellationToken.Cancel();
			addinBase.PWBO.SetSelectedProjectNodeEvent -= PWBO_SetSelectedProjectNodeEvent;
			// Call base processing
			return base.OnControlUnload();
		}

		#region Behavior Aktions

		private void btCancel_Click(object sender, RoutedEventArgs e) {
			// ScanRunning is cleared before CancelScan. The interface options reappear only when
			// no project node is selected.
			m_ViewModel.ScanRunning = false;
			activCommunicationManager.CancelScan();

			if (addinBase.PWBO.SelectedProjectNode == null) m_ViewModel.ScanOptionRadio_Visible = System.Windows.Visibility.Visible;
			else
				m_ViewModel.ScanOptionRadio_Visible = System.Windows.Visibility.Hidden;

			m_ViewModel.IsVisible_Settings = true;
		}

		private void btStart_Click(object sender, RoutedEventArgs e) {
			// Setting ScanRunning before the scans are dispatched makes SetScanOrigin and the
			// selection handler do nothing until OnScanFinishedEvent clears it again.
			m_ViewModel.IsVisible_Settings = false;
			m_ViewModel.IsVisible_ScanActiveState = true;
			m_ViewModel.IsVisible_ScanStoppen = true;

			m_ViewModel.ScanRunning = true;
			m_ViewModel.SetDTMsOnline = true;

			m_ViewModel.SaveSettings();

			m_ViewModel.ScanOptionRadio_Visible = System.Windows.Visibility.Hidden;

			// Captures the node now, so changing the selection during the scan does not alter
			// where results are placed.
			m_ScanStartNode = addinBase.PWBO.SelectedProjectNode;

			// A selected project node with a catalogue object restricts the scan to that node: a
			// Bluetooth or Ethernet port node scans only its interface, any other node is scanned as
			// a node; the interface options apply otherwise, as SetScanOrigin shows them.
			if (m_ScanStartNode != null && m_ScanStartNode.CatalogueObject != null) {
				if (m_ScanStartNode.CatalogueObject.Name == "ZALVAREN Bluetooth") {
					// Switching on the matching option makes OnScanFinishedEvent,
					// FinishProjectNodes and SetScanOrigin take the Bluetooth branch afterwards.
					m_ViewModel.ScanOption_ScanBluetooth = true; //Bluetooth-Portknoten found
					ScanBluetooth(m_ScanStartNode);
				}
				else if (m_ScanStartNode.CatalogueObject.Name == "ZALVAREN Ethernet") {
					m_ViewModel.ScanOption_ScanTCPIP = true; //Ethernet-Projektknoten found
					ScanTCPIP(m_ScanStartNode);
				}
				else ScanNode();
			}
			else {
				// The Scan methods are async void, so the chosen interfaces start one after
				// another without waiting for each other.
				if (m_ViewModel.ScanOption_ScanUSB)
					ScanUSB();
				if (m_ViewModel.ScanOption_ScanRS232)
					ScanRS232();
				if (m_ViewModel.ScanOption_ScanTCPIP)
					ScanTCPIP();
				if (m_ViewModel.ScanOption_ScanBluetooth)
					ScanBluetooth();
			}
		}

		/// <summary>
		/// Device enumeration runs synchronously. With zero devices the scan finishes at once. With
		/// exactly one device, that device is checked and its configured scan starts. With two or
		/// more, for example three, the list is shown and the active indicator is hidden; no scan
		/// runs until the user applies a choice through DevicesÜbernehmenClick.
		/// </summary>
		private async void ScanUSB() {
			usbManager = new USBScanManager(addinBase);
			activCommunicationManager = usbManager;
			usbManager.OnScanFinishedEvent = OnScanFinishedEvent; //Event abonniert

			bool boSuccess = usbManager.DetermineUSBDevices(); //true if no error found

			if (boSuccess) {
				if (usbManager.FoundUSBDevices.Count > 0) {
					ctrlUiWpfUsbDevices.m_USB_ViewModel.MyDevices = usbManager.FoundUSBDevices;
					if (usbManager.FoundUSBDevices.Count > 1) {
						m_ViewModel.USBDevicesVisible = true;
						m_ViewModel.IsVisible_ScanActiveState = false;
					}
					else {
						usbManager.FoundUSBDevices[0].IsChecked = true;
						boSuccess = await m_ViewModel.StartUserConfiguredUSBScan(true);
						if (!boSuccess) {
							AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, usbManager.LastError, "USB", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
						}
					}
				}
				else
					OnScanFinishedEvent();
			}
			else {
				AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, usbManager.LastError, "USB", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
				OnScanFinishedEvent();
			}
		}

		/// <summary>
		/// Needs at least one COM port in the view model's list. Otherwise it shows an error and
		/// finishes without creating a manager, so activCommunicationManager keeps its previous
		/// value.
		/// </summary>
		private async void ScanRS232() {

			if (m_ViewModel.ListOfComPorts.Count > 0) {
				rs232ScanManager = new RS232ScanManager(addinBase);
				activCommunicationManager = rs232ScanManager;
				rs232ScanManager.OnScanFinishedEvent = OnScanFinishedEvent; //Event abonniert

				bool boSuccess = await m_ViewModel.StartRS232Scan(true);
				if (!boSuccess) {
					AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, rs232ScanManager.LastError, "COM-Port", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
				}
			}
			else {
				AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, DtmTexte.Text("LorenzK_sId_180409_072222"), "COM-Port", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
				OnScanFinishedEvent();
			}
		}

		/// <summary>
		/// The parameter hides the field of the same name. Clearing EthernetDtmNode when no node is
		/// given means a whole-network scan does not inherit the node from an earlier
		/// node-restricted scan.
		/// </summary>
		private async void ScanTCPIP(IPACTwareProjectNode m_ScanStartNode = null) {
			if (tcpipManager == null)
				tcpipManager = new TCPIPScanManager(addinBase);
			if (m_ScanStartNode != null)
				tcpipManager.EthernetDtmNode = m_ScanStartNode;
			else
				tcpipManager.EthernetDtmNode = null;
			activCommunicationManager = tcpipManager;

			tcpipManager.OnScanFinishedEvent = OnScanFinishedEvent; //Event abonniert
			// Binds the Ethernet list to the reused manager's collection before the scan starts.
			ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices = tcpipManager.FoundEthernetDevices;

			bool boSuccess = await m_ViewModel.StartTCPIPScan(true);
			if (!boSuccess) {
				AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, tcpipManager.LastError, "TCP/IP", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
			}
		}

		/// <summary>
		/// Mirrors ScanTCPIP for Bluetooth: it reuses the manager, sets or clears the port node,
		/// and binds the device list before starting.
		/// </summary>
		private async void ScanBluetooth(IPACTwareProjectNode m_ScanStartNode = null) {
			if (bluetoothManager == null)
				bluetoothManager = new BluetoothScanManager(addinBase);
			if (m_ScanStartNode != null)
				bluetoothManager.BluetoothDtmNode = m_ScanStartNode;
			else
				bluetoothManager.BluetoothDtmNode = null;
			activCommunicationManager = bluetoothManager;
			ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices = bluetoothManager.FoundBluetoothDevices;
			bluetoothManager.OnScanFinishedEvent = OnScanFinishedEvent; //Event abonniert

			bool boSuccess = await m_ViewModel.StartBluetoothScan(true);
			if (!boSuccess) {
				AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, bluetoothManager.LastError, "Bluetooth", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
			}

		}

		/// <summary>
		/// Starts a scan of the selected node through a fresh manager; errors are shown as a
		/// message box.
		/// </summary>
		private async void ScanNode() {

			nodeScanManager = new NodeScanManager(addinBase);
			activCommunicationManager = nodeScanManager;
			nodeScanManager.OnScanFinishedEvent = OnScanFinishedEvent; //Event abonniert

			bool boSuccess = await m_ViewModel.StartNodeScan();
			if (!boSuccess) {
				AsyncActionHelper.ShowMessageBox(addinBase.UIKernel, addinBase, nodeScanManager.LastError, "Node", PWID.Enumerations.PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR);
			}

		}

		/// <summary>
		/// Wird aufgerufen, sobald der Scan-Prozess abgeschlossen ist
		/// </summary>
		private void OnScanFinishedEvent() {
			// ScanRunning must be false before FinishProjectNodes runs, because SetScanOrigin
			// returns early while it is set.
			m_ViewModel.IsVisible_Settings = true;
			m_ViewModel.ScanRunning = false;

			m_ViewModel.IsVisible_ScanActiveState = false;
			m_ViewModel.IsVisible_ScanStarten = true;

			if (m_ViewModel.ScanOption_ScanUSB) {
				ctrlUiWpfUsbDevices.m_USB_ViewModel.ChooseAll_IsChecked = false;
			}
			FinishProjectNodes();

			m_ViewModel.SetUiPropertiesForUserActions();
		}

		/// <summary>
		/// Runs after every scan. It may disconnect nodes that the scan set online, opens or
		/// selects the resulting node, and sets the result text according to whether the scan was
		/// cancelled.
		/// </summary>
		private void FinishProjectNodes() {
			if (!m_ViewModel.ScanOption_ScanBluetooth) {
				// Skipped for Bluetooth. btStart_Click sets SetDTMsOnline to true, so this loop
				// only runs if the flag was cleared after the scan started.
				if (!m_ViewModel.SetDTMsOnline && activCommunicationManager.ScanSetOnlineNodes != null) {
					foreach (string nodeID in activCommunicationManager.ScanSetOnlineNodes) {
						var required1 = addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(nodeID, nodeID, false, null, null));
					}
				}
			}

			//eine Plicscomebenen automatisch selektieren
			bool isScanOptionBluetoothWith1Plicscom = true;
			// With the Bluetooth option on and more than one Plicscom in the project, the
			// automatic node action below is skipped.
			if (m_ViewModel.ScanOption_ScanBluetooth && PactwareActions.ProjectHasMoreThanOnePlicscom(addinBase)) isScanOptionBluetoothWith1Plicscom = false;
			IPACTwareProjectNode requirecommunicationDevice1 = null;
			// The non-short-circuit & calls IsPoint2PointConnection even when the flag is false,
			// so requirecommunicationDevice1 is filled in either case.
			if (PactwareActions.IsPoint2PointConnection(activCommunicationManager.LastAddedNode, ref requirecommunicationDevice1) & isScanOptionBluetoothWith1Plicscom) {
				var IUIKernelAction = (IPACTwareUIKernelAction)addinBase.UIKernel;
				// Runs the project-manager action on the communication device first, then on the
				// last added node. Exceptions from the second call are swallowed.
				if (requirecommunicationDevice1 != null)
					IUIKernelAction.EndDoProjectNodeAction(IUIKernelAction.BeginDoProjectNodeAction("", requirecommunicationDevice1, PACTwareEnumUserinterfaceType.PACTWARE_USERINTERFACETYPE_PROJECTMANAGER, "", false, null, null));
				try {
					var PathNode = activCommunicationManager.LastAddedNode;
					IUIKernelAction.EndDoProjectNodeAction(IUIKernelAction.BeginDoProjectNodeAction("", PathNode, PACTwareEnumUserinterfaceType.PACTWARE_USERINTERFACETYPE_PROJECTMANAGER, "", false, null, null));
				}
				catch (Exception e) {
					string xxx = e.Message;
				}
			}
			else {
				// Falls back to the last added node when the scan had no start node. That node is
				// selected in the host, and SetScanOrigin refreshes the controls for it.
				if (m_ScanStartNode == null) m_ScanStartNode = activCommunicationManager.LastAddedNode;
				var required1 = addinBase.PWBO.EndSetSelectedProjectNode(addinBase.PWBO.BeginSetSelectedProjectNode("", m_ScanStartNode, null, null));
				try {
					SetScanOrigin(m_ScanStartNode);
				}
				catch (Exception e) {
					string xxx = e.Message;
				}
			}

			// The result text depends only on the active manager's token, so it reflects a cancel
			// of the last started scan.
			if (activCommunicationManager.CancellationToken.Token.IsCancellationRequested) {
				m_ViewModel.SearchTextMessage = DtmTexte.Text("LorenzK_sId_180327_145822");
			}
			else {
				m_ViewModel.SearchTextMessage = DtmTexte.Text("LorenzK_sId_180327_145805");
			}
		}

		/// <summary>
		/// Shapes the start panel for a node. Example: an Ethernet node whose catalogue lists
		/// protocols and has no connected child device enables Start, shows the Ethernet list and
		/// turns the reduce-search option on and visible. The apply button appears only if an
		/// earlier TCP/IP scan found at least one device.
		/// </summary>
		private void SetScanOrigin(IPACTwareProjectNode node) {
			if (m_ViewModel.ScanRunning) return;
			if (node != null && node.CatalogueObject != null) {
				m_ViewModel.ScanOptionRadio_Visible = System.Windows.Visibility.Hidden;
				m_ViewModel.USBDevicesVisible = false;
				if (node.CatalogueObject.Name == "ZALVAREN Bluetooth") {
					m_ViewModel.BluetoothDevicesVisible = true;
					m_ViewModel.EthernetDevicesVisible = false;
				}
				else if (node.CatalogueObject.Name == "ZALVAREN Ethernet") {
					m_ViewModel.BluetoothDevicesVisible = false;
					m_ViewModel.EthernetDevicesVisible = true;
				}
				else {
					m_ViewModel.BluetoothDevicesVisible = false;
					m_ViewModel.EthernetDevicesVisible = false;
				}
				m_ViewModel.IsVisible_DeviceApplyButton = false;

				// A catalogue entry with no supported protocols disables Start.
				if (node.CatalogueObject.SupportedProtocols.Count > 0)
					m_ViewModel.BtStartIsEnabled = true;
				else
					m_ViewModel.BtStartIsEnabled = false;

				// Any child with a connected device disables Start, even when protocols exist.
				foreach (IPACTwareProjectNode child in node.Children) {
					if (PactwareActions.AnyDeviceConnected(child))
						m_ViewModel.BtStartIsEnabled = false;
				}

				if (node.CatalogueObject.Name == "ZALVAREN Ethernet") {
					if (tcpipManager != null && tcpipManager.FoundEthernetDevices != null && tcpipManager.FoundEthernetDevices.Count > 0)
						m_ViewModel.IsVisible_DeviceApplyButton = true;
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = true;
					m_ViewModel.ScanOption_ReduceSearch = true;
				}
				else if (node.CatalogueObject.Name == "ZALVAREN Bluetooth") {
					if (bluetoothManager != null && bluetoothManager.FoundBluetoothDevices != null && bluetoothManager.FoundBluetoothDevices.Count > 0)
						m_ViewModel.IsVisible_DeviceApplyButton = true;
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = false;
					m_ViewModel.ScanOption_ReduceSearch = true;
				}
				else {
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = false;
					m_ViewModel.ScanOption_ReduceSearch = false;
				}
			}
			else {
				// With no usable node, the interface options decide. TCP/IP is checked before
				// Bluetooth, and Bluetooth before USB, so only the first enabled one shows its
				// list.
				m_ViewModel.ScanOptionRadio_Visible = System.Windows.Visibility.Visible;
				m_ViewModel.BtStartIsEnabled = true;
				if (m_ViewModel.ScanOption_ScanTCPIP) {
					m_ViewModel.EthernetDevicesVisible = true;
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = true;
					m_ViewModel.ScanOption_ReduceSearch = true;
					if (tcpipManager != null && tcpipManager.FoundEthernetDevices != null && tcpipManager.FoundEthernetDevices.Count > 0)
						m_ViewModel.IsVisible_DeviceApplyButton = true;
				}
				else if (m_ViewModel.ScanOption_ScanBluetooth) {
					m_ViewModel.BluetoothDevicesVisible = true;
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = false;
					m_ViewModel.ScanOption_ReduceSearch = true;
					if (bluetoothManager != null && bluetoothManager.FoundBluetoothDevices != null && bluetoothManager.FoundBluetoothDevices.Count > 0)
						m_ViewModel.IsVisible_DeviceApplyButton = true;
				}
				else if (m_ViewModel.ScanOption_ScanUSB) {
					m_ViewModel.USBDevicesVisible = true;
					if (usbManager != null && usbManager.FoundUSBDevices != null && usbManager.FoundUSBDevices.Count > 0)
						m_ViewModel.IsVisible_DeviceApplyButton = true;
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = false;
					m_ViewModel.ScanOption_ReduceSearch = false;
				}
				else {
					m_ViewModel.IsVisible_ScanOption_ReduceSearch = false;
					m_ViewModel.ScanOption_ReduceSearch = false;
				}
			}
		}

		#endregion


		private void Image_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			try {
				// Builds the help path from the assembly folder and the current language short
				// name, then opens a fixed topic. Any failure is ignored.
				string helpFile = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
				helpFile += "\\zalvaren_VEGAwizzard6_" + DtmTexte.CurrentLanguage.ShortName + ".chm";
				System.Windows.Forms.Help.ShowHelp(null, helpFile, "Einstellungen.html");
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// For each checked Bluetooth device with device info, adds a node from its catalogue id
		/// under the port node's first child and patches its parameters. If the device has a
		/// sub-device, it is added under the new node's first child. The node action is then run as
		/// in FinishProjectNodes, and the device is unchecked. bluetoothManager must already exist.
		/// </summary>
		private void btTest_Click(object sender, RoutedEventArgs e) {
			foreach (var emg in ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices) {
				if (emg.IsChecked && emg.DeviceInfoNode != null && bluetoothManager.BluetoothDtmNode != null) {
					string bluetoothName = bluetoothManager.BluetoothDtmNode.Children[0].Id;
					// Reads the catalogueId attribute from the device's info XML; that id names
					// the catalogue entry to add.
					XmlNode jobinfoCatalogueId = emg.DeviceInfoNode.Attributes.GetNamedItem("catalogueId");
					string catalaogueNodeName = jobinfoCatalogueId.Value;
					string plicscomNodeId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(bluetoothName, bluetoothName, catalaogueNodeName, null, null));
					var plicscomNode = addinBase.PWBO.Project.GetProjectNode(plicscomNodeId);
					XmlDocument doc = emg.DeviceInfoXmlDocument;
					PactwareActions.StepPatchParameter(plicscomNode, doc);
					if (XmlJobInfoDocument_HelperFuntions.JobInfo_HasSubDevice(doc)) {
						catalaogueNodeName = XmlJobInfoDocument_HelperFuntions.JobInfo_CatalogueIdPlicscomSubdevice(doc);
						string subDeviceNodeId = addinBase.PWBO.Project.EndAddProjectNodeFromCatalogue(addinBase.PWBO.Project.BeginAddProjectNodeFromCatalogue(plicscomNode.Children[0].Id, plicscomNode.Children[0].Id, catalaogueNodeName, null, null));
						plicscomNode = addinBase.PWBO.Project.GetProjectNode(subDeviceNodeId);
						PactwareActions.StepPatchSubDeviceParameter(plicscomNode, doc);
					}
					IPACTwareProjectNode requirecommunicationDevice1 = null;
					if (PactwareActions.IsPoint2PointConnection(plicscomNode, ref requirecommunicationDevice1)) {
						var IUIKernelAction = (IPACTwareUIKernelAction)addinBase.UIKernel;
						if (requirecommunicationDevice1 != null)
							IUIKernelAction.EndDoProjectNodeAction(IUIKernelAction.BeginDoProjectNodeAction("", requirecommunicationDevice1, PACTwareEnumUserinterfaceType.PACTWARE_USERINTERFACETYPE_PROJECTMANAGER, "", false, null, null));
						IUIKernelAction.EndDoProjectNodeAction(IUIKernelAction.BeginDoProjectNodeAction("", plicscomNode, PACTwareEnumUserinterfaceType.PACTWARE_USERINTERFACETYPE_PROJECTMANAGER, "", false, null, null));
					}
					emg.IsChecked = false;

				}
			}
		}

		public void btÜbernehmen_Click(object sender, RoutedEventArgs e) {
			DevicesÜbernehmenClick();
		}

		/// <summary>
		/// Static so that it can be called without a control instance. Each enabled option starts
		/// its configured scan without awaiting it, so the scans run concurrently and their results
		/// are not checked here.
		/// </summary>
		public static void DevicesÜbernehmenClick() {
			m_ViewModel.IsVisible_ScanActiveState = true;
			if (m_ViewModel.ScanOption_ScanBluetooth)
				m_ViewModel.StartUserConfiguredBluetoothScan(true);

			if (m_ViewModel.ScanOption_ScanTCPIP) {
				m_ViewModel.StartUserConfiguredEthernetScan(true);
			}

			if (m_ViewModel.ScanOption_ScanUSB)
				m_ViewModel.StartUserConfiguredUSBScan(true);
		}

		#region SearchOptionMenü
		private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
		}

		private void ContentPresenter_Settings_MouseDown(object sender, MouseButtonEventArgs e) {
			// Opens the options dialog modally with the current auto-upload setting. The
			// auto-upload and COM port choices are copied back only when the dialog was not
			// cancelled.
			ctrlUiWpFOption wnd = new ctrlUiWpFOption(m_ViewModel.SettingsManager.ScanSettings.AutoUpload);
			Window optionWindow = new Window {
				Title = DtmTexte.Text("7084"),
				Content = wnd,
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				Height = 350,
				Width = 550,
			};
			var required6 = optionWindow.ShowDialog();

			if (wnd.Canceled == false) {
				m_ViewModel.ScanOption_AutoUploadData = wnd.ScanOption_AutoUpload;

				m_ViewModel.SelectedIndexComPort = wnd.SelectedIndexComPort;
			}
		}
		#endregion

	}
}
