/*
 * Starts a scan below the project node selected in the host, after checking the user's role. It
 * sets static clsScanner options from the wizard view model, builds a clsScanner for that node and
 * runs it on a thread-pool thread through the inherited RunJobInThread. Completion is reported
 * later through the base class's OnScanFinishedEvent, not through the returned value.
 */
namespace ZALVAREN.ProjectWizzardPW6
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using Microsoft.Extensions.Logging;


    using PWID.Interfaces;

    using ZALVAREN.DtmLib;

    public class NodeScanManager : ScanManagerBase
    {
        #region Constructors and Destructors

        public NodeScanManager(Addin addinBase)
        {
            this.addinBase = addinBase;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false only when the role check fails, with LastError set; when no node is
        /// selected it returns true without scanning. An exception thrown by the scan surfaces at
        /// this await.
        /// </summary>
        public async Task<bool> StartNodeScan(bool autoDataUpload)
        {
            // Resets LastError, the last added node, the online list and the cancellation source,
            // so a cancel of an earlier scan does not stop this one.
            ClearScanManagerBase();
            bool havePrivilege = PactwareActions.CheckUserRole(this.addinBase);
            if (!havePrivilege)
            {
                LastError = DtmTexte.Text("MusterM_sId_180327_144933");
                return false;
            }

            IPACTwareProjectNode node = this.addinBase.PWBO.SelectedProjectNode;
            if (node != null)
            {
                clsScanner.UploadDevices = autoDataUpload;
                // Reset to true on every start, because a previous Bluetooth scan leaves it false
                // on the view model.
                ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline = true;
                if (node.CatalogueObject.Name == "ZALVAREN Bluetooth") ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline = false;
                clsScanner.SetOnline = ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline;
                clsScanner.SelectScannedDevices = ctrlUiWpFWizzard.m_ViewModel.ScanOption_ReduceSearch;
                clsScanner job = new clsScanner(this.addinBase, this.CancellationToken.Token);
                job.OnNewNodeAdded = (IPACTwareProjectNode n) => this.m_LastAddedNode = n;
                job.StartNode = node;
                if ((node.CatalogueObject.Name == "ZALVAREN Ethernet" || node.CatalogueObject.Name == "ZALVAREN Bluetooth") && ctrlUiWpFWizzard.m_ViewModel.ScanOption_ReduceSearch)
                {
                    job.SelectNextScanStepEvent += new SelectNextScanStepDelegate(OnSelectNextScanStep);
                    if (node.CatalogueObject.Name == "ZALVAREN Ethernet") ctrlUiWpFWizzard.m_ViewModel.ScanOption_ScanTCPIP = true;
                    if (node.CatalogueObject.Name == "ZALVAREN Bluetooth") ctrlUiWpFWizzard.m_ViewModel.ScanOption_ScanBluetooth = true;
                }

                await Task.Run((() => RunJobInThread(job)));
            }

            return true;
        }

        #endregion

        #region Private Methods

        private void OnSelectNextScanStep(clsStrategyZALVAREN strategy)
        {
            if (addinBase == null)
            {
            }
        }

        #endregion
    }
}
