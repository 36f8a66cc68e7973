using System;
using System.IO;
using System.Threading.Tasks;
using DataSystem.Interface.CommonInformation;
using DataSystem.Interface.CustomerInfo;
using DataSystem.Interface.DeviceList;
using DataSystem.LocalDatabase;
using DataSystem.RestClient;
using Microsoft.Extensions.Logging;
using ZALVAREN.VDS.CustomControls;
using ZALVAREN.VDS.Setting;

namespace ZALVAREN.VDS.WebServiceConnection
{
    public enum DatabaseSelectionList { LocalDb, ExternalDb }

    /// <summary>
    /// A connection to a data system database: the local one on this computer or the online one. One instance
    /// each; the main instance is the one the device list shows.
    /// </summary>
    public class WebServiceConnections
    {
        private static readonly WebServiceConnections LocalDbInstance = new WebServiceConnections();

        private static readonly WebServiceConnections ExternalDbInstance = new WebServiceConnections();

        private static WebServiceConnections mainInstance = LocalDbInstance;

        /// <summary>User agent of the requests to the online data system.</summary>
        public static string UserAgent { get; set; } = "DataViewer";

        public static WebServiceConnections GetLocalDbInstance() => LocalDbInstance;

        public static WebServiceConnections GetExternalDbInstance() => ExternalDbInstance;

        public static WebServiceConnections GetMainInstance() => mainInstance;

        public static void SetMainInstance(WebServiceConnections instance) => mainInstance = instance;

        /// <summary>Where the user logs in to the online data system.</summary>
        public WpfEmbeddedBrowser Browser { get; set; }

        public bool IsInitialized { get; private set; }

        public ICommonInformation CommonInformationInterface { get; private set; }

        public ICustomerInfo CustomerInfoInterface { get; private set; }

        public IDeviceList DeviceListInterface { get; private set; }

        public bool HasCommonInformationInterface => CommonInformationInterface != null;

        public bool HasCustomerInfoInterface => CustomerInfoInterface != null;

        /// <summary>
        /// Connects to the chosen database and notes in the settings whether it is there: the local one is the
        /// LiteDB file of the settings (or the default one), the online one the server of the settings.
        /// </summary>
        public Task<bool> SetDatabase(DatabaseSelectionList database, UserSettings userSettings)
        {
            if (IsInitialized)
            {
                return Task.FromResult(true);
            }
            try
            {
                if (database == DatabaseSelectionList.LocalDb)
                {
                    string filePath = string.IsNullOrEmpty(userSettings.Connection.LiteDatabasePath) ? PathSettings.Paths.LocalDatabasePath : userSettings.Connection.LiteDatabasePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    LocalDataSystem localDataSystem = new LocalDataSystem(filePath);
                    CommonInformationInterface = localDataSystem;
                    DeviceListInterface = localDataSystem;
                    userSettings.Connection.LiteDatabaseAvailable = true;
                }
                else
                {
                    if (string.IsNullOrEmpty(userSettings.Connection.ExternalServerUrl))
                    {
                        userSettings.Connection.ExternalDatabaseAvailable = false;
                        return Task.FromResult(false);
                    }
                    DataSystemRestClient restClient = new DataSystemRestClient(new Uri(userSettings.Connection.ExternalServerUrl), UserAgent, Browser);
                    CommonInformationInterface = restClient;
                    CustomerInfoInterface = restClient;
                    DeviceListInterface = restClient;
                }
                IsInitialized = true;
            }
            catch (Exception ex)
            {
                VdsLogger.Logger.LogWarning($"VDS:WebServiceConnections:SetDatabase {database} failed: {ex.Message}");
                if (database == DatabaseSelectionList.LocalDb)
                {
                    userSettings.Connection.LiteDatabaseAvailable = false;
                }
                else
                {
                    userSettings.Connection.ExternalDatabaseAvailable = false;
                }
            }
            return Task.FromResult(IsInitialized);
        }
    }
}
