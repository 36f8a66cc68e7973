/*
 * Runs a Bluetooth scan for devices in the PACTware project. It first checks the user role and the
 * "ZALVAREN Bluetooth" catalogue entry, disconnects the other Bluetooth DTM nodes and sets the
 * static clsScanner options. It then builds a scanner with a fresh cancellation source, wires its
 * events and awaits the job on a thread-pool thread. The found, update and remove events pass
 * device info to the wizard view model. The found event also stores the strategy and scanner that
 * ContinueUserConfiguredScan needs later, so that method depends on at least one device having
 * been reported. The blockEvent flag lets a stop swallow one scan-finished event.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PWID.Enumerations;
using PWID.Interfaces;
using ZALVAREN.DtmLib;
using static ZALVAREN.ProjectWizzardPW6.clsScanner;
using System.Text;
using System.Collections.ObjectModel;
using System;
namespace ZALVAREN.ProjectWizzardPW6
{
    public class BluetoothScanManager : ScanManagerBase
    {
        public ObservableCollection<BluetoothDevice> FoundBluetoothDevices;

        private AutoResetEvent userApllyEvent;

        /// <summary>
        /// Null until the first found-device event sets it; GetFoundDeviceNode and
        /// ContinueUserConfiguredScan dereference it without a check.
        /// </summary>
        private clsStrategyZALVAREN strategy;

        /// <summary>
        /// Filled by OnDtmAddedToProjekt when the scanner reports a DTM added to the project.
        /// </summary>
        public IPACTwareProjectNode BluetoothDtmNode { get { return bluetoothDtmNode; } set { bluetoothDtmNode = value; } }   //NotErased4Points

        private IPACTwareProjectNode bluetoothDtmNode = null;   //NotErased4Points
        //hält die aktuelle Iterierklasse
        private clsScanner activeScanner;

        /// <summary>
        /// Consumed by OnScanFinished: while set, one finish event is dropped and the flag is
        /// reset, so only the next finish after a stop is swallowed.
        /// </summary>
        private bool blockEvent = false;        //um im Stopfall bestimmte Events zu blockieren!
        /// <summary>
        /// Der Konstruktor der Klasse
        /// </summary>
        /// <param name="addinBase">Wird in diversen Methoden benötigt</param>
        public BluetoothScanManager(Addin addinBase)
        {
            this.addinBase = addinBase;
            strategy = null;
            userApllyEvent = new AutoResetEvent(false);
            FoundBluetoothDevices = new ObservableCollection<BluetoothDevice>();
        }

        /// <summary>
        /// "große" Hauptmethode, die Kette zum Starten der Kommunikation mit dem Gerät
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartBluetoothScan(IPACTwareProjectNode bluetoothNode, bool autoDataUpload, bool reduceSearch, bool searchForSubDevices)
        {
            // Per PactwareActions.CheckUserRole, only the operator and maintainer roles pass.
            bool havePrivilege = PactwareActions.CheckUserRole(addinBase);
            if (!havePrivilege)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_144933");    //Sie haben nicht ausreichende Rechte, um die Funktion auszuführen.
                return false;
            }
            // Exact name match on the first catalogue entry; null means the Bluetooth DTM is not
            // installed.
            string catalogueId = PactwareActions.GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Bluetooth");
            if (catalogueId == null)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_145510") + " ZALVAREN Bluetooth";
                return false;
            }

            // Disconnects before the scanner runs; a passed-in node is kept, with null every
            // Bluetooth DTM is disconnected.
            SetExistingBluetoothDmsOffline(bluetoothNode);
            // These clsScanner options are static, so they are shared by every scanner and must be
            // set before the job starts.
            clsScanner.UploadDevices = autoDataUpload;
            // Online mode is reset to off for each scan; ContinueUserConfiguredScan turns it on
            // later when exactly one device is chosen.
            ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline = false;
            clsScanner.SetOnline = ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline;
            clsScanner.SelectScannedDevices = reduceSearch;
            // A new source per scan, so a cancel from an earlier scan does not stop this one.
            CancellationToken = new CancellationTokenSource();
            activeScanner = new clsScanner(addinBase, CancellationToken.Token);
            //--------------------------------------------------------
            activeScanner.OnNewNodeAdded = (node) => m_LastAddedNode = node;
            //--------------------------------------------------------
            if (bluetoothNode == null)
                activeScanner.JobInfo = CreateIdentifyXml(catalogueId);
            else
                activeScanner.StartNode = bluetoothNode;
            // The next-step handler is attached only when sub-devices are to be searched.
            if (searchForSubDevices)
                activeScanner.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
            // Handlers are attached to a newly created scanner, so each scan subscribes them
            // exactly once.
            activeScanner.ChannelScanFoundDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanFoundDeviceEvent);
            activeScanner.ChannelScanUpdateDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanUpdateDeviceEvent);
            activeScanner.ChannelScanRemoveDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanRemoveDeviceEvent);
            activeScanner.DtmAddedToProjektEvent += new BluetoothDtmAddedToProjektDelegate(OnDtmAddedToProjekt);  //NotErased4Points

            // Returns true once the job task has completed, whatever it found; a failure inside
            // the job surfaces here as an exception from the await.
            await Task.Run(() => RunJobInThread(activeScanner));

            return true;
        }

        /// <summary>
        /// Each project node whose catalogue name is "ZALVAREN Bluetooth" is disconnected
        /// synchronously through the Begin/End pair, except the node with the given Id.
        /// </summary>
        private void SetExistingBluetoothDmsOffline(IPACTwareProjectNode bluetoothNode)
        {
            IPACTwareProject Project = addinBase.PWBO.Project;

            foreach (IPACTwareProjectNode projektNode in Project.Collection)
            {
                if (projektNode.CatalogueObject.Name == "ZALVAREN Bluetooth")
                {
                    if (bluetoothNode == null)
                        addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(projektNode.Id, projektNode.Id, false, null, null));
                    else
                    {
                        if (projektNode.Id != bluetoothNode.Id)
                            addinBase.PWBO.Project.EndDisconnectNode(addinBase.PWBO.Project.BeginDisconnectNode(projektNode.Id, projektNode.Id, false, null, null));
                    }
                }
            }
        }


        public void StopBluetoothSearchWitoutScanFinishEvent(bool blockFinishEvent)
        {
            blockEvent = blockFinishEvent;
            CancelScan();
        }

        /// <summary>
        /// Wird nach der Kommunikation mit dem Gerät aufgerufen -> Aufbau der GUI
        /// </summary>
        private void OnChannelScanFoundDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            this.strategy = strategy;
            activeScanner = activScanner;
            // Element 4 of the device info must be a clsIPaddress; any other type makes this cast
            // throw.
            string address = ((clsIPaddress)deviceInfo[4]).ToString();
            XmlNode foundDeviceNode = GetFoundDeviceNode(address);

            ctrlUiWpFWizzard.m_ViewModel.ShowBluetoothDevice(deviceInfo, foundDeviceNode);
        }

        private void OnChannelScanUpdateDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            ctrlUiWpFWizzard.m_ViewModel.UpdateBluetoothDevice(deviceInfo);
        }

        /// <summary>
        /// Walks the children of the strategy's information document root and matches the Address
        /// attribute against "Random:" plus the address. For example, address A matches only a node
        /// with Address "Random:A". The last match wins and is deep-cloned, so the view model gets
        /// a detached copy; null when nothing matches.
        /// </summary>
        private XmlNode GetFoundDeviceNode(string blueDevAdresse)
        {
            XmlNode returnValue = null;

            foreach (XmlNode node in strategy.XmlInformationDoc.ChildNodes[0])
            {
                XmlNode addressNode = node.Attributes.GetNamedItem("Address");
                if (addressNode != null)
                {
                    if (addressNode.Value == "Random:" + blueDevAdresse)
                        returnValue = node.CloneNode(true);
                }
            }

            return returnValue;
        }

        private void OnChannelScanRemoveDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)    //NotErased4Points
        {
            ctrlUiWpFWizzard.m_ViewModel.RemoveBluetoothDevice(deviceInfo);
        }


        /// <summary>
        /// An empty id leaves the stored node unchanged.
        /// </summary>
        private void OnDtmAddedToProjekt(string projektNodeId)      //NotErased4Points
        {
            if (projektNodeId != string.Empty)
            {
                this.bluetoothDtmNode = addinBase.PWBO.Project.GetProjectNode(projektNodeId);
            }
        }

        private void OnSelectNextScanStep(clsStrategyZALVAREN strategy)
        {
        }


        /// <summary>
        /// Stops the running channel scan, collects the addresses of the checked devices in the
        /// Bluetooth view model and hands them to strategy.IgnoreSolutions, then moves the scanner
        /// to ScanNextLevel. It requires a found-device event to have set activeScanner and
        /// strategy.
        /// </summary>
        public bool ContinueUserConfiguredScan(bool searchForSubDevices)
        {
            activeScanner.Fdt121CancelChannelScan();

            var addresses = new System.Collections.Generic.List<string>();
            foreach (BluetoothDevice device in ctrlUiWpfBluetoothDevices.m_Bluetooth_ViewModel.MyDevices)
            {
                if (device.IsChecked)
                {
                    addresses.Add(device.Adresse);
                }
            }
            strategy.IgnoreSolutions(addresses);
            // With exactly one checked device the DTMs go online; with zero or several, SetOnline
            // keeps the value set at scan start.
            if (addresses.Count == 1)
                clsScanner.SetOnline = true;
            clsScanner.SearchForSubDevices = searchForSubDevices;
            activeScanner.Step = Steps.ScanNextLevel;
            return true;
        }

        /// <summary>
        /// For catalogue id X the result is &lt;Device ManufacturerId="98" isGateway="yes"
        /// catalogueId="X"&gt;&lt;/Device&gt;, with no parameter patch, unlike the RS232 identify
        /// XML.
        /// </summary>
        private string CreateIdentifyXml(string catalogueId)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<Device ManufacturerId=\"98\" isGateway=\"yes\" catalogueId=\"");
            sb.Append(catalogueId);
            sb.Append("\">");
            sb.Append("</Device>");
            return sb.ToString();
        }

        /// <summary>
        /// The scanner may still be null if no scan has started; the channel scan is stopped before
        /// the token is cancelled.
        /// </summary>
        public override void CancelScan()
        {
            if (activeScanner != null)
                activeScanner.Fdt121CancelChannelScan();

            CancellationToken.Cancel();
        }

        /// <summary>
        /// Raises OnScanFinishedEvent unless a stop asked to block it, in which case that single
        /// event is skipped.
        /// </summary>
        protected override void OnScanFinished()
        {
            if (blockEvent)
                blockEvent = false;
            else
                OnScanFinishedEvent?.Invoke();
        }
    }
}
