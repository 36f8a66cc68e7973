/*
 * Runs an Ethernet scan through the same flow as the Bluetooth manager: role and "ZALVAREN
 * Ethernet" catalogue checks, static clsScanner options, a fresh cancellation source, a new
 * scanner with wired events, and an awaited job on a worker thread. The start node is taken from
 * ethernetDtmNode, which an earlier DTM-added event or the property sets. Otherwise each scan
 * starts from a bare identify XML. Existing DTMs are not disconnected, update events are ignored,
 * found devices are matched by normalised address, and continuing a user-chosen scan always
 * switches DTMs online.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PWID.Enumerations;
using PWID.Interfaces;
using ZALVAREN.DtmLib;
using static ZALVAREN.ProjectWizzardPW6.clsScanner;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class TCPIPScanManager : ScanManagerBase
    {
        public ObservableCollection<EthernetDevice> FoundEthernetDevices;

        private AutoResetEvent userApllyEvent;

        /// <summary>
        /// Null until the first found-device event; GetFoundDeviceNode and
        /// ContinueUserConfiguredScan use it without a check.
        /// </summary>
        private clsStrategyZALVAREN strategy;


        /// <summary>
        /// When set, later StartEthernetScan calls start from this node instead of creating a new
        /// Ethernet DTM.
        /// </summary>
        public IPACTwareProjectNode EthernetDtmNode { get { return ethernetDtmNode; } set { ethernetDtmNode = value; } }   //NotErased4Points

        private IPACTwareProjectNode ethernetDtmNode = null;   //NotErased4Points

        //hält die aktuelle Iterierklasse
        private clsScanner activeScanner;

        /// <summary>
        /// Holds the last StartEthernetScan argument; the same value goes into
        /// clsScanner.SelectScannedDevices.
        /// </summary>
        private bool reduceSearch;

        /// <summary>
        /// While set, OnScanFinished drops one finish event and then clears the flag.
        /// </summary>
        private bool blockEvent = false;        //um im Stopfall bestimmte Events zu blockieren!


        /// <summary>
        /// Der Konstruktor der Klasse
        /// </summary>
        /// <param name="addinBase">Wird in diversen Methoden benötigt</param>
        public TCPIPScanManager(Addin addinBase)
        {
            this.addinBase = addinBase;
            strategy = null;
            userApllyEvent = new AutoResetEvent(false);
            FoundEthernetDevices = new ObservableCollection<EthernetDevice>();
            reduceSearch = true;
        }

        /// <summary>
        /// "große" Hauptmethode, die Kette zum Starten der Kommunikation mit dem Gerät
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartEthernetScan(bool autoDataUpload, bool searchForSubDevices, bool reduceSearch)
        {
            this.reduceSearch = reduceSearch;
            bool havePrivilege = PactwareActions.CheckUserRole(addinBase);
            if (!havePrivilege)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_144933");    //Sie haben nicht ausreichende Rechte, um die Funktion auszuführen.
                return false;
            }
            string catalogueId = PactwareActions.GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN Ethernet");
            if (catalogueId == null)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_145510") + " ZALVAREN Ethernet";
                return false;
            }

            // Static options shared by every scanner; online mode starts off for each scan.
            clsScanner.UploadDevices = autoDataUpload;
            ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline = false;
            clsScanner.SetOnline = ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline;
            clsScanner.SelectScannedDevices = reduceSearch;
            // A new source per scan keeps an earlier cancel from affecting this one.
            CancellationToken = new CancellationTokenSource();
            activeScanner = new clsScanner(addinBase, CancellationToken.Token);
            //--------------------------------------------------------
            activeScanner.OnNewNodeAdded = (node) => m_LastAddedNode = node;
            //--------------------------------------------------------
            if (ethernetDtmNode == null)
                activeScanner.JobInfo = CreateIdentifyXml(catalogueId);
            else
                activeScanner.StartNode = ethernetDtmNode;
            // The next-step handler is attached only when sub-devices are to be searched.
            if (searchForSubDevices)
                activeScanner.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
            // Handlers go on a newly created scanner, so each scan subscribes them once.
            activeScanner.ChannelScanFoundDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanFoundDeviceEvent);
            activeScanner.ChannelScanUpdateDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanUpdateDeviceEvent);
            activeScanner.ChannelScanRemoveDeviceEvent += new ChannelScanFoundDeviceDelegate(OnChannelScanRemoveDeviceEvent);
            activeScanner.DtmAddedToProjektEvent += new BluetoothDtmAddedToProjektDelegate(OnDtmAddedToProjekt);  //NotErased4Points

            // Returns true after the job task completes, regardless of how many devices were
            // found.
            await Task.Run(() => RunJobInThread(activeScanner));

            return true;
        }

        /// <summary>
        /// Wird nach der Kommunikation mit dem Gerät aufgerufen -> Aufbau der GUI
        /// </summary>
        private void OnChannelScanFoundDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            this.strategy = strategy;
            activeScanner = activScanner;
            // Element 4 must be a clsIPaddress, or the cast throws.
            string address = ((clsIPaddress)deviceInfo[4]).ToString();
            XmlNode foundDeviceNode = GetFoundDeviceNode(address);

            ctrlUiWpFWizzard.m_ViewModel.ShowEthernetDevice(deviceInfo, foundDeviceNode);
        }

        /// <summary>
        /// Null when no child of the information document's root has a matching Address; otherwise
        /// a deep clone that is detached from the strategy's document.
        /// </summary>
        private XmlNode GetFoundDeviceNode(string ethernetDevAdresse)
        {
            XmlNode returnValue = null;

            foreach (XmlNode node in strategy.XmlInformationDoc.ChildNodes[0])
            {
                XmlNode addressNode = node.Attributes.GetNamedItem("Address");
                if (addressNode != null)
                {
                    // The whole host part of the address, read as the found device's address was
                    // (its port and sub-address left out). The last match wins.
                    if (new clsIPaddress(addressNode.Value).ToString() == ethernetDevAdresse)
                        returnValue = node.CloneNode(true);
                }
            }

            return returnValue;
        }


        private void OnChannelScanUpdateDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)
        {
            // Currently we do nothing at all
        }

        private void OnChannelScanRemoveDeviceEvent(object[] deviceInfo, clsStrategyZALVAREN strategy, clsScanner activScanner)    //NotErased4Points
        {
            ctrlUiWpFWizzard.m_ViewModel.RemoveEthernetDevice(deviceInfo);
        }

        /// <summary>
        /// An empty id keeps the previously stored node.
        /// </summary>
        private void OnDtmAddedToProjekt(string projektNodeId)      //NotErased4Points
        {
            if (projektNodeId != string.Empty)
            {
                this.ethernetDtmNode = addinBase.PWBO.Project.GetProjectNode(projektNodeId);
            }
        }

        /// <summary>
        /// Passing true makes the finish event that follows this stop be skipped once.
        /// </summary>
        public void StopEthernetSearchWitoutScanFinishEvent(bool blockFinishEvent)
        {
            blockEvent = blockFinishEvent;
            CancelScan();
        }

        private void OnSelectNextScanStep(clsStrategyZALVAREN strategy)
        {
        }


        /// <summary>
        /// Requires a found-device event to have set activeScanner and strategy. It stops the
        /// channel scan, passes the checked addresses from the Ethernet view model to the strategy,
        /// then advances to ScanNextLevel.
        /// </summary>
        public bool ContinueUserConfiguredScan(bool searchForSubDevices)
        {
            activeScanner.Fdt121CancelChannelScan();

            var addresses = new System.Collections.Generic.List<string>();
            foreach (EthernetDevice device in ctrlUiWpfEthernetDevices.m_Ethernet_ViewModel.MyDevices)
            {
                if (device.IsChecked)
                {
                    addresses.Add(device.Adresse);
                }
            }
            strategy.IgnoreSolutions(addresses);
            // Unlike the Bluetooth scan, DTMs go online whatever number of devices is checked.
            clsScanner.SetOnline = true;
            clsScanner.SearchForSubDevices = searchForSubDevices;
            activeScanner.Step = Steps.ScanNextLevel;
            return true;
        }

        /// <summary>
        /// For catalogue id X the result is &lt;Device ManufacturerId="98" isGateway="yes"
        /// catalogueId="X"&gt;&lt;/Device&gt;.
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
        /// The scanner may be null before a scan has started; the channel scan is stopped before
        /// the token is cancelled.
        /// </summary>
        public override void CancelScan()
        {
            if (activeScanner != null)
                activeScanner.Fdt121CancelChannelScan();

            CancellationToken.Cancel();
        }

        /// <summary>
        /// The finish event is swallowed once after a blocking stop, otherwise it is raised.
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
