/*
 * Starts a scan over a serial COM port. It checks the user role and the "ZALVAREN RS232" catalogue
 * entry, sets the static clsScanner options and builds an identify XML that patches the DTM's tag
 * and COM port. It then awaits the job on a thread-pool thread. No scanner events are handled
 * here, and each scan always starts from the identify XML rather than from an existing project
 * node.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PWID.Enumerations;
using PWID.Interfaces;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    public class RS232ScanManager : ScanManagerBase
    {
        public ObservableCollection<USBDevice> FoundUSBDevices;

        public RS232ScanManager(Addin addinBase)
        {
            this.addinBase = addinBase;
        }

        public async Task<bool> StartRS232Scan(int comPort, bool autoDataUpload, bool searchForSubDevices)
        {
            bool havePrivilege = PactwareActions.CheckUserRole(addinBase);
            if (!havePrivilege)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_144933");    //Sie haben nicht ausreichende Rechte, um die Funktion auszuführen.
                return false;
            }

            string catalogueId = PactwareActions.GetCatalogueId(addinBase.PWBO.Catalogue.Collection, "ZALVAREN RS232");
            if (catalogueId == null)
            {
                LastError = DtmTexte.Text("ObmerexM_sId_180327_145510") + " ZALVAREN RS232";        //Device type could not be found in catalogue
                return false;
            }

            // Creates a new cancellation source for each scan, like the
            // Bluetooth and Ethernet scans.
            CancellationToken = new CancellationTokenSource();
            // The static options below are set after construction but before the job runs, which
            // is when the scanner reads them.
            var job = new clsScanner(addinBase, CancellationToken.Token);
            clsScanner.UploadDevices = autoDataUpload;
            // Takes the view model's current online setting as it is, unlike the Bluetooth and
            // Ethernet scans, which reset it to off first.
            clsScanner.SetOnline = ctrlUiWpFWizzard.m_ViewModel.SetDTMsOnline;
            clsScanner.SearchForSubDevices = searchForSubDevices;
            job.OnNewNodeAdded = (node) => m_LastAddedNode = node;

            job.JobInfo = CreateIdentifyXml(comPort, catalogueId);

            await Task.Run(() => RunJobInThread(job));

            return true;
        }

        /// <summary>
        /// Erzeugt das Identifikations-XML, das Tag und COM-Port in die DTM-Parameter patcht
        /// </summary>
        /// <param name="comPort"></param>
        /// <param name="catalogueId"></param>
        /// <returns></returns>
        private string CreateIdentifyXml(int comPort, string catalogueId)
        {
            // For comPort 3 this yields a tag value "COM 3" and a com_port value "3". The
            // interface="ZALVAREN" attribute is what PactwareActions.PatchXml selects when
            // patching VVO data. The node paths address ExportedVariable entries by name; PatchXml
            // can insert such an entry when it is missing.
            StringBuilder sb = new StringBuilder();

            sb.Append("<Device ManufacturerId=\"98\" isGateway=\"yes\" catalogueId=\"");
            sb.Append(catalogueId);
            sb.Append("\">");
            sb.Append("<DtmParameterPatch>");
            sb.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='tag']\"");
            sb.Append(" attr=\"value\" interface=\"ZALVAREN\">");
            sb.Append("COM " + comPort.ToString());
            sb.Append("</Parameter>");
            sb.Append("<Parameter node=\"//ExportedVariables/ExportedVariable[@name='com_port']\"");
            sb.Append(" attr=\"value\" interface=\"ZALVAREN\">");
            sb.Append(comPort.ToString());
            sb.Append("</Parameter>");
            sb.Append("</DtmParameterPatch>");
            sb.Append("</Device>");
            return sb.ToString();
        }
    }
}
