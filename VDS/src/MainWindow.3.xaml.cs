using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DataSystem.Interface.DeviceList;
using static DataSystem.Interface.DeviceList.Filter;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.VDS.Setting;
using ZALVAREN.VDS.WebServiceConnection;

namespace ZALVAREN.VDS;

/// <summary>
/// The rest of MainWindow: its state, the device list layout and the handlers the view and AddInit use.
/// </summary>
public partial class MainWindow
{
    public enum DataSystemType { DataViewer, DataSystem }

    // Columns a user without additional features may see; outside the ZALVAREN vendor the service columns are left out.
    private const Columns AvailableFilterColumnsForStandardUser = Columns.LastUpdate | Columns.SerialNumber | Columns.DeviceTag | Columns.TypeName | Columns.Designation
        | Columns.DevSnr | Columns.UserText | Columns.HasAttributes | Columns.CreationTimestamp | Columns.UpdateGuid | Columns.SharedFrom | Columns.LastZalvarenServiceDownload;

    private const Columns IgnoreFilterColumnsForPL = Columns.LastZalvarenServiceDownload;

    private const string DataViewerTitel = "DataViewer";

    private const string DataSystemTitel = "DataSystem";

    private readonly string sPactWare4Extention = ".pw";

    private readonly string sPactWare5Extention = string.Empty;

    private readonly string sPactWare6Extention = string.Empty;

    private readonly string sNotesExtention = ".notes";

    private readonly string sDeviceIndipendentImportExtention = ".xml";

    private readonly string sServiceRecordExtention = ".zip";

    private string sVdsDataExportExtention = ".vds";

    private static Window waitWindow;

    private TextProvider dictionary;

    private DataTable dtDev;

    private Countries countries;

    private Branches branchesEuropa;

    private Branches branchesUS;

    private Branches branchesForSelection;

    private Salutations salutations;

    private ArrayList alAdditionalWindow;

    private string startupErrorMessageId = string.Empty;

    private string startupErrorMessageReplacement = string.Empty;

    private string CurrentTitel;

    private DataSystemType CurrentOpenedDataSystemTpye;

    private bool showAdditionalFeatures;

    private bool dataGridInitialized;

    private bool bInitialized;

    private int iNrOfDevices;

    private int iNrOfFilteredDevices;

    private int iNrOfShownDevices;

    private int iNrOfDevicesPerPageRequest;

    // Most devices the list loads at once; scrolling to its end raises it by a page.
    private int iPossibleNrOfShownDevices = 5000;

    private SortStatus LoadedDeviceListSortState = SortStatus.NotSorted;

    private ScrollBar DeviceListScrollbar;

    private Brush xamDockManagerDefaultBackground;

    private Brush contentPaneDeviceListDefaultBorder;

    public event PropertyChangedEventHandler PropertyChanged;

    public Version DataSystemVersion { get; }

    public string DataSystemVersionString => DataSystemVersion.ToString();

    public string DtmVersionString { get; private set; } = string.Empty;

    public string DtmCollectionString { get; private set; } = string.Empty;

    public bool ConnectionToCurrentDatabaseAllowed { get; private set; }

    public bool ConnectionToLocalDatabaseAllowed { get; private set; }

    public bool ConnectionToExternalDatabaseAllowed { get; private set; }

    public bool PendingDeviceListRefresh { get; private set; }

    public bool HasSharedDevices { get; private set; }

    public bool ShareAllDevicesWithZalvarenService { get; private set; }

    public bool UseSharedFromFilterAsZalvarenService { get; set; }

    public bool AutomaticUploadActive { get; private set; }

    public bool AutomaticDownloadActive { get; private set; }

    public BitmapImage IsSharedFromImage { get; private set; }

    public BitmapImage GreenDotImage { get; private set; }

    public BitmapImage GrayDotImage { get; private set; }

    public BitmapImage OfflineAvailable { get; private set; }

    public BitmapImage OfflineMissing { get; private set; }

    public BitmapImage OfflineSynced { get; private set; }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        timerRefresh.Tick += TimerRefresh_Tick;
        ShowWaitWindow(this);
        await AddInit(true);
        HideWaitWindow(this);
        bInitialized = true;
    }

    /// <summary>
    /// Counts down the refresh ticks; at zero the database is polled, and the device list is read again when it
    /// holds another number of devices.
    /// </summary>
    private async void TimerRefresh_Tick(object sender, EventArgs e)
    {
        if (--timerRefreshCount > 0 || PendingDeviceListRefresh)
        {
            return;
        }
        timerRefreshCount = timerRefreshStartCount;
        if (WebServiceConnections.GetMainInstance().DeviceListInterface is IDeviceList deviceList)
        {
            DeviceCounter counter = await deviceList.GetDeviceCounter(LoadedDeviceListSearchText, LoadedDeviceListFilterConditions, showAdditionalFeatures);
            lastRefreshTimeUtc = DateTime.UtcNow;
            if (counter.NumberOfDevices != iNrOfDevices || counter.NumberOfFilterdDevices != iNrOfFilteredDevices)
            {
                await AddInit(false);
            }
        }
    }

    private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
    {
        // Comes on a network thread: the list is read again on the window's thread.
        Dispatcher.InvokeAsync(async () =>
        {
            if (!PendingDeviceListRefresh)
            {
                await AddInit(false);
            }
        });
    }

    private async void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // At the end of a list that holds fewer devices than the filter finds, one page more is loaded.
        if (DeviceListScrollbar != null && e.NewValue >= DeviceListScrollbar.Maximum && DeviceListScrollbar.Maximum > 0
            && iNrOfShownDevices < iNrOfFilteredDevices && !PendingDeviceListRefresh)
        {
            iPossibleNrOfShownDevices += Math.Max(iNrOfDevicesPerPageRequest, 1);
            await AddInit(false);
        }
    }

    private void OnPaneTabItemMouseDown(object sender, RoutedEventArgs e)
    {
        if (sender is PaneTabItem tab)
        {
            sLastOpenedPane = tab.Header?.ToString() ?? string.Empty;
        }
    }

    private void OnPaneTabItemMouseUp(object sender, RoutedEventArgs e)
    {
        // Released on the tab it was pressed on: that pane opens, and a device pane (named by its serial number)
        // makes its device the active one.
        if (sender is PaneTabItem tab && (tab.Header?.ToString() ?? string.Empty) == sLastOpenedPane)
        {
            tab.IsSelected = true;
            activeRecordSerialNumber = long.TryParse(sLastOpenedPane, out long serialNumber) ? serialNumber : -1L;
        }
    }

    private void OnPaneMenuPreviewOnMouseUp(object sender, RoutedEventArgs e)
    {
        // A menu took the click: no pane tab was opened by it.
        if (sender is MenuItem)
        {
            sLastOpenedPane = string.Empty;
        }
    }

    private async void ribBtViewDevViewUser_Click(object sender, RoutedEventArgs e)
    {
        SortedAndGroupedFields view = this.userSettings.Visual.UserDefinedSortedFieldItems.FirstOrDefault(v => v.Name == ((ButtonTool)sender).Caption);
        if (view == null)
        {
            return;
        }
        this.userSettings.Visual.LastSettingsFields = new SortedAndGroupedFields { Name = view.Name, VisibleColumnsNames = view.VisibleColumnsNames.ToList(), VisibleFields = view.VisibleFields, FieldPosition = view.FieldPosition };
        // AddInit saves the grid's layout first; the view chosen must not be overwritten by it.
        this.dataGridInitialized = false;
        await AddInit(false);
    }

    private void ribBtViewDevViewUserSave_Click(object sender, RoutedEventArgs e)
    {
        int index = this.userSettings.Visual.UserDefinedSortedFieldItems.FindIndex(v => v.Name == ((ButtonTool)sender).Caption);
        SaveDeviceListSettings();
        SortedAndGroupedFields current = this.userSettings.Visual.LastSettingsFields;
        this.userSettings.Visual.UserDefinedSortedFieldItems[index] = new SortedAndGroupedFields { Name = ((ButtonTool)sender).Caption, VisibleColumnsNames = current.VisibleColumnsNames.ToList() };
        this.userSettings.Serialize(PathSettings.Paths.UserSettingsPath);
    }

    private void ribBtViewDevViewUserDelete_Click(object sender, RoutedEventArgs e)
    {
        int index = this.userSettings.Visual.UserDefinedSortedFieldItems.FindIndex(v => v.Name == ((ButtonTool)sender).Caption);
        this.userSettings.Visual.UserDefinedSortedFieldItems.RemoveAt(index);
        this.userSettings.Serialize(PathSettings.Paths.UserSettingsPath);
        // The three menus hold the user views at the same places.
        ((ButtonTool)this.ribMtViewDevViewUser.Items[index]).Click -= this.ribBtViewDevViewUser_Click;
        this.ribMtViewDevViewUser.Items.RemoveAt(index);
        ((ButtonTool)this.ribMtViewDevViewUserSaveAs.Items[index]).Click -= this.ribBtViewDevViewUserSave_Click;
        this.ribMtViewDevViewUserSaveAs.Items.RemoveAt(index);
        ((ButtonTool)sender).Click -= this.ribBtViewDevViewUserDelete_Click;
        this.ribMtViewDevViewUserDelete.Items.RemoveAt(index);
    }

    /// <summary>The ribbon shows what the user may do: sharing with the online database, the login name when logged in.</summary>
    private void SetRibbonItems()
    {
        Visibility cloud = this.userSettings.MyZalvaren.DataSystemCloudAccess ? Visibility.Visible : Visibility.Collapsed;
        this.ribBtShareSelected.Visibility = cloud;
        this.ribBtUnShareSelected.Visibility = cloud;
        this.btnUserName.Visibility = this.userSettings.MyZalvaren.LoggedIn ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>Switches the texts to the language and names the device list's columns in it (where the texts have them).</summary>
    private void SetLanguage(int languageId)
    {
        this.dictionary.ChangeLanguage(languageId);
        foreach (DataColumn column in this.dtDev.Columns)
        {
            column.Caption = this.dictionary.GetTextCollection?.GetText(column.ColumnName) ?? column.Caption;
        }
    }

    /// <summary>Keeps the device list's shown columns, in their order, as the last layout in the settings.</summary>
    private void SaveDeviceListSettings()
    {
        this.userSettings.Visual.LastSettingsFields.VisibleColumnsNames = this.xamDataGrid1.FieldLayouts[0].Fields
            .Where(f => f.Visibility == Visibility.Visible).OrderBy(f => f.ActualPosition.Column).Select(f => f.Name).ToList();
        this.userSettings.Serialize(PathSettings.Paths.UserSettingsPath);
    }

    private void RefreshSortSymbols()
    {
        foreach (Field field in this.xamDataGrid1.FieldLayouts[0].Fields)
        {
            field.SortStatus = field.Name == this.LoadedDeviceListSortColumn.ToString() ? this.LoadedDeviceListSortState : SortStatus.NotSorted;
        }
    }

    /// <summary>The ribbon's column check boxes show whether their column is shown.</summary>
    private void SetRibbonVisibleColumns()
    {
        bool offlineStateShown = this.xamDataGrid1.FieldLayouts[0].Fields.Any(f => f.Name == "OfflineState" && f.Visibility == Visibility.Visible);
        this.ribCbViewDevColOfflineState.IsChecked = offlineStateShown;
        this.ribCbViewDevColStandardUserOfflineState.IsChecked = offlineStateShown;
    }

    /// <summary>Shows or hides the offline state column as its check box says, and keeps the layout.</summary>
    private void ribCbViewDevColOfflineState_Click(object sender, RoutedEventArgs e)
    {
        bool show = ((CheckBoxTool)sender).IsChecked == true;
        foreach (Field field in this.xamDataGrid1.FieldLayouts[0].Fields.Where(f => f.Name == "OfflineState"))
        {
            field.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
        SetRibbonVisibleColumns();
        SaveDeviceListSettings();
    }

    private void SetOptimalColumnWidth()
    {
        foreach (Field field in this.xamDataGrid1.FieldLayouts[0].Fields.Where(f => f.Name != "IsSharedFrom"))
        {
            field.Width = FieldLength.Auto;
        }
    }

    private void BringMainWindowToFront()
    {
        if (this.WindowState == WindowState.Minimized)
        {
            this.WindowState = WindowState.Normal;
        }
        this.Activate();
    }

    /// <summary>A small window over the owner telling the user to wait; one at a time.</summary>
    private static void ShowWaitWindow(Window owner)
    {
        if (waitWindow != null)
        {
            return;
        }
        waitWindow = new Window
        {
            Owner = owner,
            WindowStyle = WindowStyle.None,
            ResizeMode = ResizeMode.NoResize,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ShowInTaskbar = false,
            Content = new TextBlock { Margin = new Thickness(24), MinWidth = 200, Text = "..." }
        };
        waitWindow.Show();
    }

    private static void HideWaitWindow(Window owner)
    {
        waitWindow?.Close();
        waitWindow = null;
    }

    private static void SetWaitMessage(string message, Window owner)
    {
        if (waitWindow?.Content is TextBlock text)
        {
            text.Text = string.IsNullOrEmpty(message) ? "..." : message;
        }
    }
}
