/*
 * Builds the main window's starting state before it is shown. The constructor reads the assembly
 * version and sets it as the web user agent, calls LoadSettingsAndSetColors, builds the XAML tree,
 * and then loads the text dictionary, countries, branches and salutations from XML files. Each of
 * those loads has its own try/catch, so a failure is only logged and either falls back to an empty
 * object or leaves the field unchanged. userSettings must be loaded first, because the branch
 * list, window title and data-system type are chosen from it later. The constructor then gathers
 * every known file extension into alAllFiles, links three search rows to their XAML controls, and
 * loads the status images.
 */
#pragma warning disable CS0168, 1591

using DataSystem.Interface.DeviceList;
using DataSystem.RestClient;
using DtmLib;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DockManager;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.VDS.CustomControls;
using ZALVAREN.VDS.Setting;
using ZALVAREN.VDS.ViewModel;
using ZALVAREN.VDS.WebServiceConnection;

namespace ZALVAREN.VDS;

/// <summary>
/// Interaktionslogik für MainWindow.xaml
/// </summary>
public partial class MainWindow : INotifyPropertyChanged
{
    /// <summary>
    /// Replaced in LoadSettingsAndSetColors by the deserialized settings file; when no file exists,
    /// this default instance is written out to create one.
    /// </summary>
    private UserSettings userSettings = new UserSettings();

    private readonly Dictionary<string, DateTime> dtDevSerialnumbersInTable = new Dictionary<string, DateTime>();

    private readonly List<long> llSnrOfOpenedDevice = new List<long>();

    private readonly List<long> llSnrOfOpenedDeviceInWnd = new List<long>();

    // Timer
    private readonly DispatcherTimer timerInit = new DispatcherTimer();

    /// <summary>
    /// Interval is set in LoadSettingsAndSetColors: 36 seconds when an external database is in use,
    /// 1 second otherwise.
    /// </summary>
    private readonly DispatcherTimer timerRefresh = new DispatcherTimer();

    private readonly DispatcherTimer timerSearch = new DispatcherTimer();

    private readonly DispatcherTimer timerCheckForServerChanged = new DispatcherTimer();

    private readonly DispatcherTimer timerCheckForUpdates = new DispatcherTimer();

    private readonly DispatcherTimer timerMyZalvarenSettingsChanged = new DispatcherTimer();
    
    private readonly DispatcherTimer timerNetworkChanged = new DispatcherTimer();

    /// <summary>
    /// Reset to timerRefreshStartCount (5) each time LoadSettingsAndSetColors runs.
    /// </summary>
    private int timerRefreshCount = 5;

    private readonly int timerRefreshStartCount = 5;

    private int timerRefreshReconnect = 5;

    // Serialnumber of opened device in active window (left or right)
    private long activeRecordSerialNumber = -1L;

    // Datenanteile eines Features welche identifizieren können, dass es dazu gehört
    private readonly DeviceIdentificationData deviceIdentification = new DeviceIdentificationData();

    // Tooltip in der unteren Statuszeile, wenn noch kein Device selektiert ist
    public string AttributesOk { get; set; } = "#OK";

    public string AttributesMissing { get; set; } = "#fehlend";

    public string SynchronizedOk { get; set; } = "#OK";

    public string SynchronizedNeeded { get; set; } = "#erforderlich";

    public string SynchronizedMissing { get; set; } = "#bitte warten";

    private string sLastOpenedPane = "";

    private string sDocumentAccessToolTip = "";

    private string sConnectedWithText = "";

    private string sConnectedWithAdditional = string.Empty;

    /// <summary>
    /// Holds every file extension known at startup. Blank entries are removed at the end of the
    /// constructor, but duplicates are not filtered, so one extension can appear more than once.
    /// </summary>
    private readonly List<string> alAllFiles = new List<string>();

    /// <summary>
    /// Holds only the non-blank PactWare extensions; each one is also added to alAllFiles.
    /// </summary>
    private readonly List<string> alPactWare = new List<string>();

    // Container der in der Devicelist enthaltenen Selected
    private readonly SelectedDevicesViewModel SelectedDevicesVm = new SelectedDevicesViewModel();

    private readonly List<string> DeviceColumnNames = new List<string>();

    // Daten der Devices in der DeviceList / Ungefilterte Geräteliste abgewandelt aus dataSystem.Interface.DeviceList in Datensatz pro Zeile
    private List<List<string>> LoadedDeviceListEntries = new List<List<string>>();

    // Gefilterte Daten im Datensatz pro Zeile
    private readonly List<FilterCondition> LoadedDeviceListFilterConditions = new List<FilterCondition>();

    /// <summary>
    /// Three column flags combined with a bitwise OR, so one value selects all three columns at
    /// once.
    /// </summary>
    private Filter.Columns LoadedDeviceListColumnsSelect = Filter.Columns.Designation | Filter.Columns.DevSnr | Filter.Columns.UserText;

    // Sortierungsspalte
    private Filter.Columns LoadedDeviceListSortColumn = Filter.Columns.OPCode;

    private string LoadedDeviceListSearchText = "";

    /// <summary>
    /// Filled in the constructor with three rows. Each row pairs a condition combo box, a text box
    /// and a selection combo box, and starts with LastSearchColIndex at -1.
    /// </summary>
    private readonly List<DeviceListSearchRow> DeviceListSearchRows = new List<DeviceListSearchRow>();

    private readonly string AutomaticUploadOrDownloadActiveText = " ...";

    private readonly object LockObject = new object();

    private readonly List<long> LocalDevicesSerialNumbers = new List<long>();

    private readonly List<Guid> LocalDevicesUpdateGuids = new List<Guid>();

    private DateTime lastRefreshTimeUtc = DateTime.UtcNow;

    private readonly List<ShowNoteView> ShowNoteViews = new List<ShowNoteView>();

    private readonly List<HistoryBlocks> historyBlocksOfOpenedDevice = new List<HistoryBlocks>();

    private readonly Dictionary<long, int> deviceDataLoadingCount = new Dictionary<long, int>();

    // Texte für Suchfunktion Textfilter...
    private string SearchText = string.Empty;

    private readonly bool[] TextSetFromCode = new bool[3];

    // Automatischer Upload/Download, In allen Fenstern werden die Daten aktualisiert
    private CancellationTokenSource cancellationTokenSourceAutomaticUploadToServer = new CancellationTokenSource();

    private readonly List<LabelPresenter> LabelsCollection = new List<LabelPresenter>();

    private readonly List<Trend> trendsWaitingForEvents = new List<Trend>();

    /// <summary>
    /// forceSartWithLocalDatabase is only passed on to LoadSettingsAndSetColors, where it can
    /// switch the current database to the local one.
    /// </summary>
    public MainWindow(bool forceSartWithLocalDatabase = false)
    {
        // Read before anything else because the user agent set below is built from it.
        DataSystemVersion = Assembly.GetExecutingAssembly().GetName().Version;

        // The external database instance gets a browser tied to this window.
        WebServiceConnections.GetExternalDbInstance().Browser = new WpfEmbeddedBrowser(this);

        // This user agent is used in request derived from HttpRequestResultBase
        WebServiceConnections.UserAgent = $"DataViewer/{DataSystemVersion}";

        // All three connection flags and bInitialized start false; the constructor never sets any
        // of them to true.
        this.ConnectionToCurrentDatabaseAllowed = false;
        this.ConnectionToLocalDatabaseAllowed = false;
        this.ConnectionToExternalDatabaseAllowed = false;
        this.bInitialized = false;

        try
        {
            // If the file is missing or unreadable, DtmVersionString and DtmCollectionString keep
            // their previous values and only a debug message is logged.
            DtmVersionInfo dtmVersionInfo = DtmVersionInfo.Deserialize(Path.Combine(VDS.PathSettings.Paths.XmlPath, "DtmVersionInfo.xml"));
            DtmVersionString = dtmVersionInfo.DtmVersion;
            DtmCollectionString = dtmVersionInfo.DtmCollection;
        }
        catch (Exception ex)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, ex.Message + ": DtmVersionInfo not found:");
        }
        // Must run before the branch selection and title choice below, which both read
        // userSettings.
        LoadSettingsAndSetColors(forceSartWithLocalDatabase);
        // Replacing ".vshost." with "." turns, for example, "VDS.vshost.exe" into "VDS.exe".
        string vdsFileName = Process.GetCurrentProcess().MainModule.FileName.Replace(".vshost.", ".");
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, $"VDS.MainWindow: +InitializeComponent {DateTime.Now.ToLongTimeString()}");
        try
        {
            // A failure here is logged at debug level and construction continues. The following
            // lines use named XAML elements (gridSearchSel, cbSearchCol1, xamDockManager1) that
            // only exist after this call succeeds.
            InitializeComponent();
            // Bindings in the XAML resolve against this window's own properties, which can notify
            // changes through INotifyPropertyChanged.
            base.DataContext = this;
        }
        catch (Exception ex2)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex2.Message);
        }
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, $"VDS.MainWindow: -InitializeComponent {DateTime.Now.ToLongTimeString()}");
        // The search selection grid starts hidden.
        this.gridSearchSel.Visibility = Visibility.Collapsed;
        string languagePath = VDS.PathSettings.Paths.LanguagePath;
        try
        {
            this.dictionary = new TextProvider(languagePath);
            this.dictionary.ChangeLanguage(1033);
        }
        catch (Exception ex4)
        {
            // If the language path cannot be used, a provider with an empty path is assigned
            // instead, so dictionary is still set.
            this.dictionary = new TextProvider("");
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex4.Message);
        }
        try
        {
            countries = Countries.LoadCountries(Path.Combine(VDS.PathSettings.Paths.XmlPath, "countries.xml"));
        }
        catch (Exception ex6)
        {
            // Falls back to an empty Countries object, so later code gets an instance rather than
            // whatever the load left behind.
            countries = new Countries();
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex6.Message);
        }
        try
        {
            string filePath = Path.Combine(VDS.PathSettings.Paths.XmlPath, "branches.xml");
            // The branch files are optional. If a file is absent or fails to load, its field keeps
            // its previous value; unlike countries and salutations, no empty fallback object is
            // created.
            if (File.Exists(filePath))
            {
                branchesEuropa = Branches.LoadBranches(filePath);
            }
        }
        catch (Exception ex8)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex8.Message);
        }
        try
        {
            string filePath2 = Path.Combine(VDS.PathSettings.Paths.XmlPath, "branchesUS.xml");
            if (File.Exists(filePath2))
            {
                branchesUS = Branches.LoadBranches(filePath2);
            }
        }
        catch (Exception ex10)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex10.Message);
        }
        // Uses the US list only when the setting says US, and the European list in every other
        // case; the chosen field may be unassigned if its file was absent.
        Branches branchesForSelection = ((userSettings.Visual.UsedBranchesList == VisualSettings.BranchesListType.US) ? branchesUS : branchesEuropa);
        this.branchesForSelection = branchesForSelection;
        try
        {
            salutations = Salutations.LoadSalutations(Path.Combine(VDS.PathSettings.Paths.XmlPath, "salutation.xml"));
        }
        catch (Exception ex12)
        {
            // Falls back to an empty Salutations object, the same way as countries.
            salutations = new Salutations();
            Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex12.Message);
        }
        alAdditionalWindow = new ArrayList();
        // DataViewer mode needs both cloud access turned off and a proxy other than Mock; if
        // either condition fails, the DataSystem type and title are used.
        if (!userSettings.MyZalvaren.DataSystemCloudAccess && userSettings.Debug.UsedDataBaseProxy != DebugSettings.DataBaseProxy.Mock)
        {
            CurrentOpenedDataSystemTpye = MainWindow.DataSystemType.DataViewer;
            CurrentTitel = DataViewerTitel;
            base.Title = DataViewerTitel;
        }
        else
        {
            CurrentOpenedDataSystemTpye = MainWindow.DataSystemType.DataSystem;
            CurrentTitel = DataSystemTitel;
            base.Title = DataSystemTitel;
        }
        // These class handlers apply to every PaneTabItem and MenuItem in the application. The
        // final true makes WPF call them even for events another handler has already marked as
        // handled.
        EventManager.RegisterClassHandler(typeof(PaneTabItem), Mouse.PreviewMouseUpEvent, new RoutedEventHandler(OnPaneTabItemMouseUp), true);
        EventManager.RegisterClassHandler(typeof(PaneTabItem), Mouse.PreviewMouseDownEvent, new RoutedEventHandler(OnPaneTabItemMouseDown), true);
        EventManager.RegisterClassHandler(typeof(MenuItem), Mouse.PreviewMouseUpEvent, new RoutedEventHandler(OnPaneMenuPreviewOnMouseUp), true);
        try
        {
            // Optional extensions are added only when not blank. The event-list and peak-indicator
            // extensions are added without a check, and any empty ones are removed later by
            // RemoveAll.
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.EchoP2FileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.EchoP2FileExtension);
            }
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.EchoP3FileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.EchoP3FileExtension);
            }
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.DTMTrendFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.DTMTrendFileExtension);
            }
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.DeviceTrendFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.DeviceTrendFileExtension);
            }
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.DeviceTrendP3FileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.DeviceTrendP3FileExtension);
            }
            alAllFiles.Add(VendorSpecifics.FileExtensions.EventListFileExtension);
            
            // If a LoadXmlException is thrown partway through this block, the extensions added
            // before it stay in the list and the rest of the block is skipped.
            foreach (string item in VendorSpecifics.FileExtensions.ImportP2FileExtensions)
            {
                alAllFiles.Add(item);
            }
            foreach (string item2 in VendorSpecifics.FileExtensions.ImportP3FileExtensions)
            {
                alAllFiles.Add(item2);
            }
            alAllFiles.Add(VendorSpecifics.FileExtensions.PeakIndicatorFileExtension);
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.BackupDescriptionFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.BackupDescriptionFileExtension);
            }
        }
        catch (VendorSpecifics.LoadXmlException ex14)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex14.Message);
            // Stores a message id and the failing file name for a later startup error. A later
            // catch with the same id overwrites the file name, so only the last failure is kept.
            startupErrorMessageId = "robin_sId_50";
            startupErrorMessageReplacement = ex14.FileName;
        }
        // The device-independent import extension is added only for the ZALVAREN vendor.
        if (VDS.PathSettings.Paths.Vendor == "ZALVAREN")
        {
            alAllFiles.Add(sDeviceIndipendentImportExtention);
        }
        if (!string.IsNullOrWhiteSpace(sPactWare4Extention))
        {
            alPactWare.Add(sPactWare4Extention);
            alAllFiles.Add(sPactWare4Extention);
        }
        if (!string.IsNullOrWhiteSpace(sPactWare5Extention))
        {
            alPactWare.Add(sPactWare5Extention);
            alAllFiles.Add(sPactWare5Extention);
        }
        if (!string.IsNullOrWhiteSpace(sPactWare6Extention))
        {
            alPactWare.Add(sPactWare6Extention);
            alAllFiles.Add(sPactWare6Extention);
        }
        try
        {
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.NoteFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.NoteFileExtension);
            }
            // The separate notes extension is added only for ZALVAREN, and only when it differs
            // from the vendor's note extension, so that one value is not added twice.
            if (VDS.PathSettings.Paths.Vendor == "ZALVAREN" && sNotesExtention != VendorSpecifics.FileExtensions.NoteFileExtension)
            {
                alAllFiles.Add(sNotesExtention);
            }
            // If an exception occurs earlier in this block, sVdsDataExportExtention is not
            // assigned here.
            sVdsDataExportExtention = VendorSpecifics.FileExtensions.DataViewerFileExtension;
            alAllFiles.Add(VendorSpecifics.FileExtensions.DataViewerFileExtension);
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.ImpedanceFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.ImpedanceFileExtension);
            }
            if (!string.IsNullOrWhiteSpace(VendorSpecifics.FileExtensions.ServiceRecordingInfoFileExtension))
            {
                alAllFiles.Add(VendorSpecifics.FileExtensions.ServiceRecordingInfoFileExtension);
            }
        }
        catch (VendorSpecifics.LoadXmlException ex16)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex16.Message);
            startupErrorMessageId = "robin_sId_50";
            startupErrorMessageReplacement = ex16.FileName;
        }
        // Added outside any try block, so it is always included regardless of vendor XML failures.
        alAllFiles.Add(sServiceRecordExtention);
        try
        {
            string[] allImportFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllImportFileExtensions;
            // Null and empty arrays are skipped. Each property is read twice: once for the check
            // and once for AddRange.
            if (allImportFileExtensions != null && allImportFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllImportFileExtensions);
            }
            string[] allEchoFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllEchoFileExtensions;
            if (allEchoFileExtensions != null && allEchoFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllEchoFileExtensions);
            }
            string[] allTrendFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllTrendFileExtensions;
            if (allTrendFileExtensions != null && allTrendFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllTrendFileExtensions);
            }
            string[] allEventListFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllEventListFileExtensions;
            if (allEventListFileExtensions != null && allEventListFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllEventListFileExtensions);
            }
            string[] allImpedanceFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllImpedanceFileExtensions;
            if (allImpedanceFileExtensions != null && allImpedanceFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllImpedanceFileExtensions);
            }
            string[] allNoteFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllNoteFileExtensions;
            if (allNoteFileExtensions != null && allNoteFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllNoteFileExtensions);
            }
            string[] allDataViewerFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllDataViewerFileExtensions;
            if (allDataViewerFileExtensions != null && allDataViewerFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllDataViewerFileExtensions);
            }
            string[] allServiceRecordingInfoFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllServiceRecordingInfoFileExtensions;
            if (allServiceRecordingInfoFileExtensions != null && allServiceRecordingInfoFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllServiceRecordingInfoFileExtensions);
            }
            string[] allBackupDescriptionFileExtensions = VendorSpecifics.AdditionalFileExtensions.AllBackupDescriptionFileExtensions;
            if (allBackupDescriptionFileExtensions != null && allBackupDescriptionFileExtensions.Length != 0)
            {
                alAllFiles.AddRange(VendorSpecifics.AdditionalFileExtensions.AllBackupDescriptionFileExtensions);
            }
        }
        catch (VendorSpecifics.LoadXmlException ex18)
        {
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(VdsLogger.Logger, MethodBase.GetCurrentMethod().Name + ": " + GetType().Name + " Error: " + ex18.Message);
            startupErrorMessageId = "robin_sId_50";
            startupErrorMessageReplacement = ex18.FileName;
        }
        // Removes null and empty entries left by the unconditional Adds; entries made only of
        // whitespace stay in the list.
        alAllFiles.RemoveAll((string f) => string.IsNullOrEmpty(f));
        // The three rows are added in order 1, 2, 3, matching the numbered XAML controls.
        DeviceListSearchRows.Add(new DeviceListSearchRow
        {
            Condition = cbSearchCol1,
            Text = tbSearchCol1,
            TextSelection = cbSearchSelectCol1,
            LastSearchColIndex = -1
        });
        DeviceListSearchRows.Add(new DeviceListSearchRow
        {
            Condition = cbSearchCol2,
            Text = tbSearchCol2,
            TextSelection = cbSearchSelectCol2,
            LastSearchColIndex = -1
        });
        DeviceListSearchRows.Add(new DeviceListSearchRow
        {
            Condition = cbSearchCol3,
            Text = tbSearchCol3,
            TextSelection = cbSearchSelectCol3,
            LastSearchColIndex = -1
        });
        
        // The UriSource must be set between BeginInit and EndInit; the pack URIs load images
        // embedded as application resources.
        this.IsSharedFromImage = new BitmapImage();
        this.IsSharedFromImage.BeginInit();
        this.IsSharedFromImage.UriSource = new Uri("pack://application:,,,/Images/ShareWithService-add.ico");
        this.IsSharedFromImage.EndInit();
        
        this.GreenDotImage = new BitmapImage();
        this.GreenDotImage.BeginInit();
        this.GreenDotImage.UriSource = new Uri("pack://application:,,,/Images/GreenDot.png");
        this.GreenDotImage.EndInit();
        
        this.GrayDotImage = new BitmapImage();
        this.GrayDotImage.BeginInit();
        this.GrayDotImage.UriSource = new Uri("pack://application:,,,/Images/GrayDot.png");
        this.GrayDotImage.EndInit();
        
        this.OfflineAvailable = new BitmapImage();
        this.OfflineAvailable.BeginInit();
        this.OfflineAvailable.UriSource = new Uri("pack://application:,,,/Images/LaptopUnSynced.png");
        this.OfflineAvailable.EndInit();
        
        this.OfflineMissing = new BitmapImage();
        this.OfflineMissing.BeginInit();
        this.OfflineMissing.UriSource = new Uri("pack://application:,,,/Images/LaptopCrossed.png");
        this.OfflineMissing.EndInit();
        
        this.OfflineSynced = new BitmapImage();
        this.OfflineSynced.BeginInit();
        this.OfflineSynced.UriSource = new Uri("pack://application:,,,/Images/LaptopSynced.png");
        this.OfflineSynced.EndInit();
        
        // Stores the brushes as XAML set them, before any code has changed them.
        this.xamDockManagerDefaultBackground = this.xamDockManager1.Background;
        this.contentPaneDeviceListDefaultBorder = this.contentPaneDeviceList.BorderBrush;
    }

    /// <summary>
    /// Loads or creates the user settings file and can force the local database. It deletes log
    /// files that are too old or beyond a size budget, sets the refresh interval, resolves whether
    /// additional features are shown, and passes the configured time zone to the time converter.
    /// </summary>
    private void LoadSettingsAndSetColors(bool forceSartWithLocalDatabase = false)
    {
        string filePath = PathSettings.Paths.UserSettingsPath;
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, "VDS.MainWindow: VDS Version: " + DataSystemVersionString);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, "VDS.MainWindow: +LoadSettingsAndColors " + DateTime.Now.ToLongTimeString());
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, "VDS.MainWindow: LoadSettingsAndColors IniPath: " + PathSettings.Paths.ApplicationDataRoamingDir);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, "VDS.MainWindow: LoadSettingsAndColors UserSettingsPath: " + filePath);
        // An existing file is deserialized; otherwise the default settings are serialized, which
        // creates the file for the next start.
        if (File.Exists(filePath))
        {
            userSettings = UserSettings.DeSerialize(filePath);
        }
        else
        {
            userSettings.Serialize(filePath);
        }
        // The force flag only applies to the ZALVAREN vendor, and only when an external database
        // is currently in use.
        if (VDS.PathSettings.Paths.Vendor == "ZALVAREN" && forceSartWithLocalDatabase && userSettings.Connection.ExternalDatabaseInUse)
        {
            userSettings.Connection.CurrentDatabase = ConnectionSettings.DatabaseUsage.LiteDatabase;
        }
        // Log files created more than 31 days ago are deleted.
        DateTime cutOffDate = DateTime.Now.AddDays(-31.0);
        // Compared with the sum of FileInfo.Length values, so the limit is 250,000,000 bytes
        // (about 250 MB) despite the name.
        long maxLogfileSizeMb = 250000000L;
        DirectoryInfo LogfileDirectoryInfo = new DirectoryInfo(PathSettings.Paths.LogfilePath);
        // Sorts newest first by creation time, so the size budget is spent on the most recent
        // logs.
        IEnumerable<FileSystemInfo> LogfileFilesList = LogfileDirectoryInfo.GetFileSystemInfos("VDS*.log").OrderBy((FileSystemInfo info) => info.CreationTime).Reverse();
        long allLogfilesSize = 0L;
        foreach (FileSystemInfo LogfileInfo in LogfileFilesList)
        {
            // Only files are handled; any directory that matches the pattern is skipped.
            if (!(LogfileInfo is FileInfo file))
            {
                continue;
            }
            try
            {
                // The size check uses the total of the newer files counted so far. With four 100
                // MB files, the totals before each are 0, 100, 200 and 300 MB. Only the fourth
                // exceeds 250 MB and is deleted, so the file that crosses the limit is itself
                // kept.
                if (file.CreationTime < cutOffDate || allLogfilesSize > maxLogfileSizeMb)
                {
                    File.Delete(file.FullName);
                }
                allLogfilesSize += file.Length;
            }
            catch
            {
                // A failed delete or size read is only logged and the loop moves on; if the
                // exception comes first, that file's size is not added.
                Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(VdsLogger.Logger, "VDS: Delete Logfile " + file.FullName + " failed");
            }
        }
        // Refresh ticks every 36 seconds against an external database and every second otherwise.
        if (userSettings.Connection.ExternalDatabaseInUse)
        {
            timerRefresh.Interval = new TimeSpan(0, 0, 0, 36, 0);
        }
        else
        {
            timerRefresh.Interval = new TimeSpan(0, 0, 0, 1);
        }
        timerRefreshCount = timerRefreshStartCount;
        // An explicitly set value takes priority; without one, additional features follow the
        // admin flag.
        if (userSettings.Visual.ShowAdditionalFeaturesSpecified)
        {
            showAdditionalFeatures = userSettings.Visual.ShowAdditionalFeatures == VisualSettings.AdditionalFeaturesOnOff.On;
        }
        else
        {
            showAdditionalFeatures = userSettings.MyZalvaren.DataSystemAdmin;
        }
        // The converter's time zone is a static setting, so every use of ConvertLocalTime shares
        // the configured zone.
        ValueConverter.ConvertLocalTime.LocalTimeZone = userSettings.Visual.LocalTimeZone;
    }
}
