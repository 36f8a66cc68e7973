/*
 * Reinitialises the main window's connection state and device list in one awaited pass. When the
 * user is logged in, it loads the ZALVAREN user profile from the online database, then picks the
 * main WebServiceConnections instance, checks and if needed upgrades the local database, and pages
 * device rows from the main instance into the shared DataTable dtDev, dropping older duplicates
 * per serial number. It then binds that table to xamDataGrid1, restores column visibility and
 * order from userSettings, rebuilds the ribbon's user view menus and updates the status bar. The
 * refresh timer is stopped at the start and restarted at the end. A database that is not up to
 * date can lead to a recursive call for the local database or to closing the window.
 */
using DataSystem.Interface;
using DataSystem.Interface.CommonInformation;
using DataSystem.Interface.CustomerInfo;
using DataSystem.Interface.DeviceList;
using static DataSystem.Interface.DeviceList.Filter;
using DtmLib;
using Infragistics.Windows;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ZALVAREN.VDS.Setting;
using ZALVAREN.VDS.WebServiceConnection;

namespace ZALVAREN.VDS;

/// <summary>
/// Interaktionslogik für MainWindow.xaml
/// </summary>
public partial class MainWindow : XamRibbonWindow, INotifyPropertyChanged
{
  /// <summary>
  /// The result is bConnecitonOk, which starts as true. The method returns false instead after the
  /// user accepts the switch to the local database, which re-runs it. bWithWaitCircle tells whether
  /// the caller already shows a wait window; if so, this method only clears its message, and hiding
  /// it stays with the caller.
  /// </summary>
  public async Task<bool> AddInit(bool bWithWaitCircle)
  {
    var dispatcherThread = Dispatcher.FromThread(Thread.CurrentThread);

    // The grid is enabled here and again at the end of the method.
    this.gridMain.IsEnabled = true;

    // The refresh timer stays stopped while the list is rebuilt, and PendingDeviceListRefresh
    // marks the rebuild as running. Both are reset at the end, where the timer countdown also goes
    // back to its start value.
    this.timerRefresh.Stop();
    this.PendingDeviceListRefresh = true;

    // The server text shows "---" until a database is chosen below. If neither database branch
    // matches, that text stays.
    this.sConnectedWithText = "---";
    this.statusBarItemTextServer.Text = $"{this.dictionary.Text("txt_sId_240417_125309")} {this.sConnectedWithText}";
    this.statusBarItemTextServerShortend.Text = this.sConnectedWithText;

    // Both counters are reset to zero, so the status bar shows a total of zero until the main
    // database returns new counts.
    this.iNrOfFilteredDevices = 0;
    this.iNrOfDevices = 0;
    VdsLogger.Logger.LogDebug($"AddInit: {this.dictionary.Text("txt_vdsID_295", "0", "0")}");
    this.statusBarItemTextDevice.Text = $"{this.dictionary.Text("txt_sId_200312_161625", $"{this.iNrOfDevices.ToString(CultureInfo.InvariantCulture)}")}";

    // bConnecitonOk is the value returned at the end. waitWindow2Used keeps the caller's original
    // bWithWaitCircle, because bWithWaitCircle itself can be set to true later, and the final hide
    // step checks both.
    bool bConnecitonOk = true;
    bool waitWindow2Used = bWithWaitCircle;

    //Ini WebServiceConnections
    var localDbInstance = WebServiceConnections.GetLocalDbInstance();
    // The local instance is set up on every call. The external one serves for the user profile, as
    // main instance and for the changed-devices query of the combined view.
    var externalDbInstance = WebServiceConnections.GetExternalDbInstance();

    //Temporary variables not saved at settings
    this.userSettings.Recent.LastLoginFirstName = string.Empty;
    this.userSettings.Recent.LastLoginName = string.Empty;
    this.userSettings.Recent.LastLoginUsername = string.Empty;

    //for ZALVAREN we know if the user is logged in or not, before login we made no query and we can skip login and database selction
    if (PathSettings.Paths.Vendor == "ZALVAREN")
    {
      // Only the ZALVAREN vendor loads the stored login state; other vendors skip the profile and
      // go straight on to database selection.
      this.userSettings.MyZalvaren.LoadData();

      if (this.userSettings.MyZalvaren.LoggedIn)
      {
        // The Recent fields were just emptied, so the profile names start as empty strings and are
        // filled only when the user info query below returns a result.
        this.userSettings.MyZalvaren.FirstName = this.userSettings.Recent.LastLoginFirstName;
        this.userSettings.MyZalvaren.Name = this.userSettings.Recent.LastLoginName;
        this.userSettings.MyZalvaren.Username = this.userSettings.Recent.LastLoginUsername;

        // Policies start empty. They are replaced by the user's permissions only when a
        // CustomerInfoInterface exists and user info is not null.
        this.userSettings.MyZalvaren.SetPolicies(new List<string>());

        if (!externalDbInstance.IsInitialized)
        {
          _ = await externalDbInstance.SetDatabase(DatabaseSelectionList.ExternalDb, this.userSettings);
        }

        if (externalDbInstance.HasCustomerInfoInterface)
        {
          // Without a CustomerInfoInterface, or with null user info, the profile keeps empty names
          // and no policies.
          var userInfo = await externalDbInstance.CustomerInfoInterface.GetUserInfo();
          if (userInfo != null)
          {
            // The e-mail address is used as user name, both in the profile and in the Recent copy.
            this.userSettings.MyZalvaren.FirstName = userInfo.FirstName;
            this.userSettings.MyZalvaren.Name = userInfo.Name;
            this.userSettings.MyZalvaren.Username = userInfo.EMail;

            //for later login in testmode
            this.userSettings.Recent.LastLoginFirstName = userInfo.FirstName;
            this.userSettings.Recent.LastLoginName = userInfo.Name;
            this.userSettings.Recent.LastLoginUsername = userInfo.EMail;

            this.userSettings.MyZalvaren.SetPolicies(userInfo.Permissions);

            // The share-all setting is read only for users without
            // DataSystemZalvarenSupportAccess; for other users ShareAllDevicesWithZalvarenService
            // keeps its earlier value.
            if (!this.userSettings.MyZalvaren.DataSystemZalvarenSupportAccess)
            {
              var sharedWithZalvarenService = await externalDbInstance.CustomerInfoInterface.GetSharedWithZalvarenService();
              this.ShareAllDevicesWithZalvarenService = sharedWithZalvarenService;
            }
          }
        }

        // The name button is updated only when both name parts are non-null. Two empty strings
        // give "" after the trim.
        if (this.btnUserName != null && this.userSettings.MyZalvaren.FirstName != null && this.userSettings.MyZalvaren.Name != null)
        {
          this.btnUserName.Content = (this.userSettings.MyZalvaren.FirstName + " " + this.userSettings.MyZalvaren.Name).Trim();
          this.btnUserName.Visibility = Visibility.Visible;
        }
      }
    }

    // Once the profile is known, the MyZalvaren settings and ribbon items are refreshed, before
    // any database is chosen.
    this.userSettings.RefreshMyZalvarenSettings();
    this.SetRibbonItems();

    // The local database is set up whatever becomes the main instance, because its version check
    // and its list of stored devices are used below.
    _ = await localDbInstance.SetDatabase(DatabaseSelectionList.LocalDb, this.userSettings);

    // The online database is preferred whenever it is in use, or available while the local database
    // is not in use. Otherwise the local database is the main instance when it is in use.
    if (this.userSettings.Connection.ExternalDatabaseInUse || (this.userSettings.Connection.ExternalDatabaseAvailable && !this.userSettings.Connection.LiteDatabaseInUse))
    {
      // External branch: the external database becomes CurrentDatabase and main instance, the
      // offline-state ribbon columns are shown, and the status bar gets its own background colour.
      this.userSettings.Connection.CurrentDatabase = ZALVAREN.VDS.Setting.ConnectionSettings.DatabaseUsage.ExternalDatabase;

      // SetDatabase is called here again even if the instance was already set up for the profile
      // above.
      _ = await WebServiceConnections.GetExternalDbInstance().SetDatabase(DatabaseSelectionList.ExternalDb, this.userSettings);

      WebServiceConnections.SetMainInstance(WebServiceConnections.GetExternalDbInstance());
      this.sConnectedWithText = this.dictionary.Text("txt_sId_240417_135149");
      this.statusBarItemTextServer.Text = $"{this.dictionary.Text("txt_sId_240417_125309")} {this.sConnectedWithText}";
      this.statusBarItemTextServerShortend.Text = this.sConnectedWithText;

      // The automatic upload or download state is appended to the server text in both branches.
      if (this.AutomaticUploadActive || this.AutomaticDownloadActive)
      {
        this.statusBarItemTextServer.Text += this.AutomaticUploadOrDownloadActiveText;
      }

      this.ribCbViewDevColOfflineState.Visibility = Visibility.Visible;
      this.ribCbViewDevColStandardUserOfflineState.Visibility = Visibility.Visible;
      this.StatusBar1.Background = new SolidColorBrush(Color.FromRgb(36, 178, 123));
    }
    else if (this.userSettings.Connection.LiteDatabaseInUse)
    {
      // Local branch: the local instance becomes main, CurrentDatabase is left unchanged, and the
      // offline-state columns are hidden.
      WebServiceConnections.SetMainInstance(localDbInstance);
      this.sConnectedWithText = this.dictionary.Text("txt_sId_240417_135517");
      this.statusBarItemTextServer.Text = $"{this.dictionary.Text("txt_sId_240417_125309")} {this.sConnectedWithText}";
      this.statusBarItemTextServerShortend.Text = this.sConnectedWithText;

      if (this.AutomaticUploadActive || this.AutomaticDownloadActive)
      {
        this.statusBarItemTextServer.Text += this.AutomaticUploadOrDownloadActiveText;
      }
      this.ribCbViewDevColOfflineState.Visibility = Visibility.Collapsed;
      this.ribCbViewDevColStandardUserOfflineState.Visibility = Visibility.Collapsed;
      this.StatusBar1.Background = new SolidColorBrush(Color.FromRgb(103, 103, 103));
    }

    // The table schema is built only on the first call. Later calls keep the columns and only
    // clear the rows.
    if (this.dtDev == null)
    {
      this.dtDev = new DataTable();

      // One column is made per Columns enum name, in declaration order. Each caption equals its
      // name, because values is the same array as names.
      string[] names = Enum.GetNames(typeof(Columns));
      var values = names;
      DeviceColumnNames.Clear();
      this.dtDev.BeginInit();

      for (int index = 0; index < names.Length; index++)
      {
        string name = names[index];

        // Columns default to string. HasAttributes and UpdateGuid hold Image objects for dot
        // icons, and CreationTimestamp and LastUpdate hold DateTime values parsed below.
        Type columnDataType = typeof(string);
        switch (name)
        {
          case "HasAttributes":
            columnDataType = typeof(Image);
            break;
          case "UpdateGuid":
            columnDataType = typeof(Image);
            break;
          case "CreationTimestamp":
          case "LastUpdate":
            columnDataType = typeof(DateTime);
            break;
        }

        // DeviceColumnNames is cleared above and refilled with the enum names, in the same order
        // as the table columns.
        DeviceColumnNames.Add(name);

        DataColumn dataColumn = new DataColumn(name, columnDataType);
        dataColumn.Caption = values[index];
        this.dtDev.Columns.Add(dataColumn);
      }

      // Two columns outside the enum are added: an icon column for shared devices and a text
      // column for the offline state.
      this.dtDev.Columns.Add(new DataColumn("IsSharedFrom", typeof(Image)) { Caption = string.Empty });
      this.dtDev.Columns.Add(new DataColumn("OfflineState", typeof(string)) { Caption = "#Offline" });

      // SerialNumber is the primary key, so each serial may appear once. The duplicate handling
      // below removes the existing row before it adds a newer one.
      this.dtDev.PrimaryKey = [this.dtDev.Columns["SerialNumber"]!];
      this.dtDev.EndInit();
    }
    else
    {
      this.dtDev.Clear();
    }

    // If the main instance has no CommonInformationInterface, the version check and the whole
    // device load are skipped, and the not-up-to-date handling near the end runs.
    bool bAllDBUpToDate = WebServiceConnections.GetMainInstance().HasCommonInformationInterface;
    if (bAllDBUpToDate)
    {
      //Check DabaBase Version
      try
      {
        VdsLogger.Logger.LogDebug($"VDS.MainWindow: AddInit CheckDataBaseUpToDate");
        // The version check and the list of stored devices always use the local instance, even
        // when the external one is main.
        if (localDbInstance.HasCommonInformationInterface)
        {
          // Locked or corrupt versions only show a message and leave bAllDBUpToDate true. Results
          // other than DataBaseOutdated go on with no action.
          ClientStatus result = await localDbInstance.CommonInformationInterface.CheckStatus(this.DataSystemVersion);
          switch (result)
          {
            case ClientStatus.DatabaseVersionLocked:
            case ClientStatus.CorruptVersion:
              MessageBox.Show(this, this.dictionary.Text("txt_sId_171129_114329"), this.dictionary.Text("txt_vdsID_108"), MessageBoxButton.OK, MessageBoxImage.Information);
              break;

            case ClientStatus.DataBaseOutdated:
              CancellationTokenSource cts = new CancellationTokenSource();
              // A wait window is opened here only if the caller has none. The finally block closes
              // it again even when UpdateDatabase throws; the exception then reaches the outer
              // catch.
              if (!bWithWaitCircle)
              {
                ShowWaitWindow(this);
              }

              SetWaitMessage(this.dictionary.Text("txt_vdsID_310"), this);

              try
              {
                bool bOk = await localDbInstance.CommonInformationInterface.UpdateDatabase(cts.Token);
                // A failed update blocks the device load and leads to the not-up-to-date handling
                // at the end.
                if (!bOk)
                {
                  bAllDBUpToDate = false;
                }
              }
              finally
              {
                if (!bWithWaitCircle)
                {
                  HideWaitWindow(this);
                }
              }

              break;
          }

          // The serials and update GUIDs of devices stored locally are appended to the lists used
          // later to mark rows as available offline.
          var lastDownloadedDevices = await localDbInstance.DeviceListInterface.GetSerialNumberAndLastDownloadedOfAllDevices();
          this.LocalDevicesSerialNumbers.AddRange(lastDownloadedDevices.Select(d => d.SerialNumber));
          this.LocalDevicesUpdateGuids.AddRange(lastDownloadedDevices.Select(d => d.UpdateGuid));
        }

        // All three allow flags depend on the update result; the external and local flags also
        // need that database to be available.
        ConnectionToCurrentDatabaseAllowed = bAllDBUpToDate;
        ConnectionToExternalDatabaseAllowed = bAllDBUpToDate && this.userSettings.Connection.ExternalDatabaseAvailable;
        ConnectionToLocalDatabaseAllowed = bAllDBUpToDate && this.userSettings.Connection.LiteDatabaseAvailable;

        // When the caller owns the wait window, only its message is cleared.
        if (bWithWaitCircle)
        {
          SetWaitMessage("", this);
        }

        //Device List
        if (bAllDBUpToDate)
        {
          VdsLogger.Logger.LogDebug($"VDS.MainWindow: AddInit Get device list");

          // SerialNumber is always requested, because duplicate handling and the offline and sync
          // lookups all key on it. Further columns are ORed in from the saved layout.
          Columns selectedColumns = Columns.SerialNumber;

          //All Selection
          int k = 0;
          List<int> FieldPosition = new List<int>();

          // FieldNamesToShow is the same list instance as VisibleColumnsNames, not a copy. That is
          // why the loop below enumerates ToList() while it removes names from the list.
          List<string> FieldNamesToShow = this.userSettings.Visual.LastSettingsFields.VisibleColumnsNames;
          // There are two saved layout formats: a list of visible column names, or, when that list
          // is empty, a bool array indexed by enum position.
          if (this.userSettings.Visual.LastSettingsFields.VisibleColumnsNames.Count > 0)
          {
            // Wenn eine spezielle Sortierauswahl ausgewählt ist
            // dann werden zusätzliche Informationen in der Device List angezeigt
            // Im Normalmodus werden nur die Basisinformationen im der Device List angezeigt
            foreach (var name in this.userSettings.Visual.LastSettingsFields.VisibleColumnsNames.ToList())
            {
              // Names that do not parse as Columns are neither selected nor removed; only the name
              // checks below handle them.
              if (Enum.TryParse(name, out Columns parsed))
              {
                // Standard users only get columns allowed for them. Outside the ZALVAREN vendor,
                // the columns in IgnoreFilterColumnsForPL are also held back. Columns not allowed
                // are removed from the saved visible list.
                if (this.showAdditionalFeatures || AvailableFilterColumnsForStandardUser.HasFlag(parsed) && (PathSettings.Paths.Vendor == "ZALVAREN" || !IgnoreFilterColumnsForPL.HasFlag(parsed)))
                {
                  selectedColumns |= parsed;
                }
                else
                {
                  FieldNamesToShow.Remove(name);
                }
              }

              // For standard users IsSynchronized adds nothing. For others, IsSynchronized and
              // OfflineState both pull in UpdateGuid, which the sync query and the offline-state
              // lookup read.
              if (name.Equals("IsSynchronized"))
              {
                //Synchronized Flag will always needed
                if (!this.showAdditionalFeatures)
                {
                  continue;
                }

                selectedColumns |= Columns.UpdateGuid;
              }

              if (name.Equals("OfflineState"))
              {
                selectedColumns |= Columns.UpdateGuid;
              }
            }

            // The pruned list is written back, so the removed columns stay out of the saved
            // layout.
            this.userSettings.Visual.LastSettingsFields.VisibleColumnsNames = FieldNamesToShow;

          }
          else
          {
            // Wenn keine spezielle Sortierauswahl ausgewählt ist
            // dann werden zusätzliche Informationen in der Device List angezeigt
            // Im Normalmodus werden nur die Basisinformationen im der Device List angezeigt
            foreach (var col in (Columns[])Enum.GetValues(typeof(Columns)))
            {
              // k indexes the legacy VisibleFields array in enum order. Example: with an array of
              // length 3, the first three enum values follow the array and the rest take the
              // defaults below.
              if (this.userSettings.Visual.LastSettingsFields.VisibleFields.Length > k)
              {
                if (this.userSettings.Visual.LastSettingsFields.VisibleFields[k])
                {
                  //Only Fields selected in WindowLayoutSettings's list (by Default All are selected)
                  //Column will be shown in Grid
                  //Dependind of userrights only seleccted in this list and settings may used...
                  if (this.showAdditionalFeatures || AvailableFilterColumnsForStandardUser.HasFlag(col) && (PathSettings.Paths.Vendor == "ZALVAREN" || !IgnoreFilterColumnsForPL.HasFlag(col)))
                  {
                    selectedColumns |= col;
                  }
                }
              }
              else
              {
                // Defaults beyond the array: serial columns are requested only with additional
                // features, DeviceTag and TypeName for everyone, and other columns not at all.
                switch (col)
                {
                  case Columns.SerialNumberAscii:
                  case Columns.SerialNumber:
                    if (this.showAdditionalFeatures)
                    {
                      selectedColumns |= col;
                    }
                    break;

                  case Columns.DeviceTag:
                  case Columns.TypeName:
                    selectedColumns |= col;
                    break;
                }
              }

              FieldPosition.Add(k);
              k++;
            }
          }

          // Each init starts unsorted, with LastUpdate as sort column, and the header sort symbols
          // are refreshed to match.
          this.LoadedDeviceListSortColumn = Columns.LastUpdate;
          this.LoadedDeviceListSortState = SortStatus.NotSorted;

          this.RefreshSortSymbols();

          var deviceListInterface = WebServiceConnections.GetMainInstance().DeviceListInterface;
          // The counts come from the main instance with the current search text and filters.
          // NumberOfFilterdDevices is compared with NumberOfDevices later for the status text.
          var result = await deviceListInterface.GetDeviceCounter(this.LoadedDeviceListSearchText, this.LoadedDeviceListFilterConditions, this.showAdditionalFeatures);
          this.iNrOfDevices = result.NumberOfDevices;
          this.iNrOfFilteredDevices = result.NumberOfFilterdDevices;

          // SharedFrom is requested when shared devices exist, or when the SharedFrom filter is
          // used for the service view.
          this.HasSharedDevices = await deviceListInterface.HasSharedDevices();
          if (this.HasSharedDevices)
          {
            selectedColumns |= Columns.SharedFrom;
          }

          if (this.UseSharedFromFilterAsZalvarenService)
          {
            selectedColumns |= Columns.SharedFrom;
          }

          bool bIsReadOnly = false;
          // Share and unshare need at least one selected grid record and are disabled while all
          // devices are shared with the service. A null grid or selection gives false.
          this.ribBtShareSelected.IsEnabled = this.xamDataGrid1?.SelectedItems?.Records?.Count > 0 && bIsReadOnly == false && this.ShareAllDevicesWithZalvarenService == false;
          this.ribBtUnShareSelected.IsEnabled = this.xamDataGrid1?.SelectedItems?.Records?.Count > 0 && bIsReadOnly == false && this.ShareAllDevicesWithZalvarenService == false;

          // Page 0 is fetched first. Its row count becomes the page size used to judge whether
          // later pages came back full.
          List<List<string>> tableData = await deviceListInterface.GetDeviceListEntries(0, selectedColumns, this.LoadedDeviceListSortColumn, this.LoadedDeviceListSortState == SortStatus.Ascending, this.LoadedDeviceListSearchText, this.LoadedDeviceListFilterConditions, this.showAdditionalFeatures);
          tableData ??= new List<List<string>>();
          this.iNrOfDevicesPerPageRequest = tableData.Count;

          // More pages are fetched only while fewer rows are held than iPossibleNrOfShownDevices
          // and than the device total. Example: with page size 100, limit 500 and total 1000,
          // pages 1 to 4 bring 500 rows and the loop stops. If page 1 returns only 60, 160 is
          // below 100*2 and the loop stops.
          if (tableData.Count < this.iPossibleNrOfShownDevices && tableData.Count < this.iNrOfDevices)
          {
            int iLoadDataSetCount = 0;

            int iRequestPage = 0;
            do
            {
              iRequestPage++;
              var res = await deviceListInterface.GetDeviceListEntries((uint)iRequestPage, selectedColumns, this.LoadedDeviceListSortColumn, this.LoadedDeviceListSortState == SortStatus.Ascending, this.LoadedDeviceListSearchText, this.LoadedDeviceListFilterConditions, this.showAdditionalFeatures);
              // A null page ends the loop like an empty one.
              if (res is not null)
              {
                iLoadDataSetCount = res.Count;
                tableData.AddRange(res);
              }
              else
              {
                iLoadDataSetCount = 0;
              }

              //for the last received page don't ask other datasets
            } while (iLoadDataSetCount > 0 && (tableData.Count < this.iPossibleNrOfShownDevices && tableData.Count >= this.iNrOfDevicesPerPageRequest * (iRequestPage + 1)));
          }

          // The rows and the requested column set are kept on the window after this method ends.
          this.LoadedDeviceListEntries = tableData;
          this.LoadedDeviceListColumnsSelect = selectedColumns;

          //enlarge the dataset with column LastUpdate to display Datasets with equal serialnumbers only once
          Columns dataColumns = this.LoadedDeviceListColumnsSelect | Columns.LastUpdate;
          // The parse column set also includes SharedFrom in the service filter view. Values are
          // read by running position, so this set must match the columns and order of each
          // returned row.
          if (this.UseSharedFromFilterAsZalvarenService)
          {
            dataColumns |= Columns.SharedFrom;
          }

          // The serial-to-timestamp cache is reset for each load, so duplicates are only found
          // within this result.
          this.dtDevSerialnumbersInTable.Clear();

          if (tableData.Count > 0)
          {
            List<SyncInfo>? syncInqueryAsHash = null;
            List<long>? listWithChanged = null;

            //Some more Informations to each serialnumber
            //must be evaluated if we are on third database = combined database view
            if (this.userSettings.Connection.ExternalDatabaseAvailable && this.userSettings.Connection.LiteDatabaseAvailable && this.userSettings.Connection.LiteDatabaseInUse && this.LoadedDeviceListColumnsSelect.HasFlag(Columns.UpdateGuid))
            {
              // Combined view only: both databases available, the local one in use and UpdateGuid
              // loaded. The external database is asked which listed devices changed, and its
              // answer decides the sync dot.
              syncInqueryAsHash = new List<SyncInfo>();

              //Create an inquery containing the information how the local version of each device differs between local and online
              int iOrdinalUpdateGuidColumellIndex = -1;
              // Positions are counted over the selected flags in enum order.
              // iOrdinalUpdateGuidColumellIndex ends up at the SerialNumber position and
              // iOrdinalSyncFlagColumellIndex at the UpdateGuid position.
              int iOrdinalSyncFlagColumellIndex = -1;
              int iOrdinalColumellRunningIndex = -1;

              foreach (var col in (Columns[])Enum.GetValues(typeof(Columns)))
              {
                //check if field exist in enum Columns
                if (dataColumns.HasFlag(col))
                {
                  iOrdinalColumellRunningIndex++;
                  if (col == Columns.UpdateGuid)
                  {
                    iOrdinalSyncFlagColumellIndex = iOrdinalColumellRunningIndex;
                  }
                  else if (col == Columns.SerialNumber)
                  {
                    iOrdinalUpdateGuidColumellIndex = iOrdinalColumellRunningIndex;
                  }
                }
              }

              // Rows whose serial does not parse as long, or whose UpdateGuid is blank, are left
              // out of the query.
              if (iOrdinalUpdateGuidColumellIndex >= 0 && iOrdinalSyncFlagColumellIndex >= 0)
              {
                foreach (var item in tableData.ToList())
                {
                  if (long.TryParse(item[iOrdinalUpdateGuidColumellIndex], out long serialnumber))
                  {
                    if (string.IsNullOrWhiteSpace(item[iOrdinalSyncFlagColumellIndex]))
                    {
                      continue;
                    }

                    syncInqueryAsHash.Add(new SyncInfo() { SerialNuber = serialnumber, UpdateGuid = item[iOrdinalSyncFlagColumellIndex] });
                  }
                }
              }

              // The external instance is set up on demand before the query, since in this branch
              // the local instance is main.
              if (!externalDbInstance.IsInitialized)
              {
                _ = await externalDbInstance.SetDatabase(DatabaseSelectionList.ExternalDb, this.userSettings);
              }

              listWithChanged = await externalDbInstance.DeviceListInterface.GetChangedDevices(syncInqueryAsHash);
              // The query list is dropped once the changed serials are known.
              syncInqueryAsHash = null;
            }

            // BeginLoadData suspends notifications, index maintenance and constraints while rows
            // are added; EndLoadData turns them back on.
            this.dtDev.BeginLoadData();

            _ = tableData[0];

            // Each returned row is a list of strings in selected-column order. A new DataRow is
            // filled by walking the enum, and the running index moves on only for selected
            // columns.
            foreach (List<string> data in tableData.ToList())
            {
              bool bUpdateForThisSerialnumber = false;
              bool bRemoveForThisSerialnumber = false;

              var row = this.dtDev.NewRow();
              row.BeginEdit();
              int iOrdinalColumellRunningIndex = 0;
              // tempCreationTimestamp holds this row's LastUpdate once the walk has reached that
              // column, and default before that. The SerialNumber case compares against it.
              DateTime tempCreationTimestamp = default;

              bool bOfflineStateAvailable = false;

              foreach (var col in (Columns[])Enum.GetValues(typeof(Columns)))
              {
                try
                {
                  // LastUpdate is parsed before the selection check, from whatever value sits at
                  // the current running index.
                  if (col == Columns.LastUpdate)
                  {
                    _ = DateTime.TryParseExact(data[iOrdinalColumellRunningIndex], "s", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out tempCreationTimestamp);
                  }

                  //check if field exist in enum Columns
                  if ((col & dataColumns) > 0)
                  {
                    switch (col)
                    {
                      // Dates use the sortable "s" pattern with invariant culture, adjusted to
                      // UTC. A value that does not parse leaves the cell at its default.
                      case Columns.LastUpdate:
                      case Columns.LastZalvarenServiceDownload:
                        if (DateTime.TryParseExact(data[iOrdinalColumellRunningIndex], "s", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime serr))
                        {
                          row[col.ToString()] = serr;
                        }
                        break;

                      // Empty text gives no icon, "0" a gray dot, and any other text a green dot.
                      case Columns.HasAttributes:
                        if (string.IsNullOrEmpty(data[iOrdinalColumellRunningIndex]))
                        {
                          row[col.ToString()] = null;
                        }
                        else
                        {
                          row[col.ToString()] = new Image()
                          {
                            Source = data[iOrdinalColumellRunningIndex] == "0"
                            ? this.GrayDotImage
                            : this.GreenDotImage
                          };
                        }
                        break;

                      case Columns.SerialNumber:
                        {
                          // The first row for a serial is cached with its timestamp. A later row
                          // with a strictly newer timestamp updates the cache and replaces the
                          // existing row; an equal or older one is dropped. Example: t1 then t2
                          // with t2 > t1 keeps the t2 row, and t2 then t1 also keeps t2.
                          if (this.dtDevSerialnumbersInTable.TryGetValue(data[iOrdinalColumellRunningIndex], out DateTime val))
                          {
                            if (tempCreationTimestamp > val)
                            {
                              //Serialnumber exists more then once Update the date in Serialnumber cache
                              this.dtDevSerialnumbersInTable[data[iOrdinalColumellRunningIndex]] = tempCreationTimestamp;
                              bUpdateForThisSerialnumber = true;
                            }
                            else
                            {
                              //Not need for add this serialnumber, Serialnumber is already in the datatable
                              bRemoveForThisSerialnumber = true;
                            }
                          }
                          else
                          {
                            this.dtDevSerialnumbersInTable.Add(data[iOrdinalColumellRunningIndex], tempCreationTimestamp);
                          }

                          row[col.ToString()] = data[iOrdinalColumellRunningIndex];

                          //Synchronized Option can only be evaluated if we are on third database = combined database view
                          int iIndex = this.dtDev.Columns.IndexOf("IsSynchronizedValue");
                          if (iIndex >= 0)
                          {
                            row[iIndex] = null;
                            if (listWithChanged is not null)
                            {
                              // long.Parse throws on a non-numeric serial. The catch below then
                              // logs it and moves the index on, so later columns stay aligned.
                              if (listWithChanged.Contains(long.Parse(data[iOrdinalColumellRunningIndex])))
                              {
                                row[iIndex] = new Image()
                                {
                                  Source = this.GreenDotImage
                                };
                              }
                              else
                              {
                                row[iIndex] = new Image()
                                {
                                  Source = this.GrayDotImage
                                };
                              }
                            }
                          }

                          iIndex = this.dtDev.Columns.IndexOf("OfflineState");
                          if (iIndex >= 0)
                          {
                            // A row counts as available offline when its serial is in
                            // LocalDevicesSerialNumbers.
                            bOfflineStateAvailable = this.LocalDevicesSerialNumbers.Contains(long.Parse(data[iOrdinalColumellRunningIndex]));
                          }
                        }
                        break;
                      case Columns.UpdateGuid:
                        {
                          int iIndex = this.dtDev.Columns.IndexOf("OfflineState");
                          if (iIndex >= 0)
                          {
                            // Guid.Parse throws on a value that is not a GUID, and the catch below
                            // then moves the index on.
                            this.LocalDevicesUpdateGuids.Contains(Guid.Parse(data[iOrdinalColumellRunningIndex]));
                          }
                        }
                        break;

                      //special case temp information for shared devices
                      case Columns.SharedFrom:
                        {
                          // SharedFrom keeps its text, and IsSharedFrom shows the shared icon
                          // whenever that text is not empty.
                          row[col.ToString()] = data[iOrdinalColumellRunningIndex] ?? string.Empty;
                          row["IsSharedFrom"] = string.IsNullOrEmpty(data[iOrdinalColumellRunningIndex]) ? null : new Image { Source = this.IsSharedFromImage };
                        }
                        break;

                      default:
                        row[col.ToString()] = data[iOrdinalColumellRunningIndex];
                        break;
                    }

                    // The walk stops once it has used as many values as the first returned row
                    // holds, so every row is taken to have that width.
                    iOrdinalColumellRunningIndex++;
                    if (iOrdinalColumellRunningIndex == tableData[0].Count)
                    {
                      break;
                    }
                  }
                }
                catch (Exception e)
                {
                  // A failed cell is logged. If its column was selected, it still uses up one
                  // value, so the remaining cells keep their positions.
                  VdsLogger.Logger.LogWarning($"VDS:MainWindow:Window_Loaded: AddInit fill DeviceTable Column {col.ToString()} failed: {e.Message}");
                  if ((col & dataColumns) > 0 && ++iOrdinalColumellRunningIndex == tableData[0].Count)
                  {
                    break;
                  }
                }
              }

              // The offline column gets one dictionary text when the serial is stored locally and
              // another otherwise.
              int iOfflineStateIndex = this.dtDev.Columns.IndexOf("OfflineState");
              if (iOfflineStateIndex >= 0)
              {
                if (bOfflineStateAvailable)
                {
                  row[iOfflineStateIndex] = this.dictionary.Text("txt_sId_240417_155529");
                }
                else
                {
                  row[iOfflineStateIndex] = this.dictionary.Text("KopfL_sId_180410_111516");
                }
              }

              // A row whose serial already has an equal or newer entry is dropped by CancelEdit
              // and never added.
              if (bRemoveForThisSerialnumber)
              {
                row.CancelEdit();
              }
              else
              {
                // For a newer duplicate, the first row with the same serial is found by a linear
                // scan and removed before the new row is added, which keeps one row per serial.
                if (bUpdateForThisSerialnumber)
                {
                  //If serial number exists more then once use only the newest Dataset
                  foreach (DataRow testRow in this.dtDev.Rows)
                  {
                    if (testRow["SerialNumber"].ToString() == row["SerialNumber"].ToString())
                    {
                      this.dtDev.Rows.Remove(testRow);
                      break;
                    }
                  }
                }

                row.EndEdit();
                this.dtDev.Rows.Add(row);
              }
            }

            this.dtDev.EndLoadData();
          }

          Debug.WriteLine("Devices loaded");
          VdsLogger.Logger.LogDebug($"VDS.MainWindow: AddInit device list received");

          if (bWithWaitCircle)
          {
            SetWaitMessage("", this);
          }

          //Info how much devices in database
          this.iNrOfDevices = result.NumberOfDevices;
          this.iNrOfFilteredDevices = result.NumberOfFilterdDevices;
          this.iNrOfShownDevices = tableData.Count;

          VdsLogger.Logger.LogDebug($"AddInit: {this.dictionary.Text("txt_vdsID_295", this.iNrOfShownDevices.ToString(CultureInfo.InvariantCulture), this.iNrOfDevices.ToString(CultureInfo.InvariantCulture))}");

          this.statusBarItemTextDevice.Text = $"{this.dictionary.Text("txt_sId_200312_161625", $"{this.iNrOfDevices.ToString(CultureInfo.InvariantCulture)}")}";

          //In Filtered mode we add "filtered" in Text
          if (this.iNrOfFilteredDevices < this.iNrOfDevices)
          {
            // When filters hide devices, the status shows the filtered and total counts with a
            // filtered note, instead of the total alone.
            this.statusBarItemTextDevice.Text = $"{this.dictionary.Text("txt_vdsID_295", $"{this.iNrOfFilteredDevices.ToString(CultureInfo.InvariantCulture)}", $"{this.iNrOfDevices.ToString(CultureInfo.InvariantCulture)}")}";
            this.statusBarItemTextDevice.Text += $" ({this.dictionary.Text("txt_sId_190807_135941")})";
          }

          deviceListInterface = null;
          result = null;
          tableData = null;
        }
      }
      catch (Exception ex)
      {
        // Any exception in the version check or the load is only logged. bAllDBUpToDate keeps its
        // last value, and the grid setup below runs with whatever rows the table holds.
        VdsLogger.Logger.LogWarning($"VDS:MainWindow:Window_Loaded: AddInit UpdateDatabase failed:  {ex.Message}");
      }
    }

    //Stuff for VDS-Datagrid
    VdsLogger.Logger.LogDebug($"VDS.MainWindow: AddInit Init DataGrid");

    // On a repeat call the grid's current layout is saved before it is reconfigured; the first
    // call has nothing to save.
    if (this.dataGridInitialized)
    {
      this.SaveDeviceListSettings();
    }

    this.dataGridInitialized = true;

    this.SetLanguage(this.userSettings.Visual.LanguageId);

    //bind Data to the Grid
    this.xamDataGrid1.DataSource = this.dtDev.DefaultView;

    // The grid is bound to dtDev's DefaultView just above. The first ScrollViewer in its visual
    // tree and that viewer's first ScrollBar are looked up, and ScrollBar_ValueChanged is attached
    // to the bar.
    if (Utilities.GetDescendantFromType(this.xamDataGrid1, typeof(ScrollViewer), true) is ScrollViewer scrollViewer)
    {
      this.DeviceListScrollbar = Utilities.GetDescendantFromType(scrollViewer, typeof(System.Windows.Controls.Primitives.ScrollBar), true) as System.Windows.Controls.Primitives.ScrollBar;
      if (this.DeviceListScrollbar is not null)
      {
        this.DeviceListScrollbar.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.ScrollBar_ValueChanged);
        this.DeviceListScrollbar.Visibility = Visibility.Visible;
      }
    }

    this.xamDataGrid1.FieldSettings.FilterOperatorDropDownItems = ComparisonOperatorFlags.Equals |
                                                                 ComparisonOperatorFlags.NotEquals |
                                                                 ComparisonOperatorFlags.Contains |
                                                                 ComparisonOperatorFlags.DoesNotContain |
                                                                 ComparisonOperatorFlags.Match |
                                                                 ComparisonOperatorFlags.DoesNotMatch |
                                                                 ComparisonOperatorFlags.StartsWith |
                                                                 ComparisonOperatorFlags.DoesNotStartWith |
                                                                 ComparisonOperatorFlags.EndsWith |
                                                                 ComparisonOperatorFlags.DoesNotEndWith;

    SortedAndGroupedFields tempSettings = this.userSettings.Visual.LastSettingsFields;
    // Column layout is restored only when the first field layout has more than four fields.
    if (this.xamDataGrid1 != null && this.xamDataGrid1.FieldLayouts[0].Fields.Count > 4)
    {
      FieldCollection fields = this.xamDataGrid1.FieldLayouts[0].Fields;
      fields.BeginUpdate();

      bool[] showFields = tempSettings.VisibleFields;
      int[] fieldPositions = tempSettings.FieldPosition;

      // When named columns are saved, the legacy arrays are replaced by empty ones, so only the
      // names count.
      if (tempSettings.VisibleColumnsNames.Count > 0)
      {
        showFields = Array.Empty<bool>();
        fieldPositions = Array.Empty<int>();
      }

      int k = 0;
      var fieldPosition = new List<int>();
      var fieldsToSetBottom = new List<Field>();
      // A named column takes its list index plus iBaseCount, which leaves position 0 for the
      // IsSharedFrom icon. Example: the names DeviceTag and TypeName put DeviceTag at 1 and
      // TypeName at 2.
      int iBaseCount = 1;
      foreach (Field field in fields)
      {
        int iPosition = -1;
        Visibility visible = Visibility.Collapsed;

        if (tempSettings.VisibleColumnsNames.Contains(field.Name))
        {
          visible = Visibility.Visible;
          iPosition = tempSettings.VisibleColumnsNames.IndexOf(field.Name) + iBaseCount;
        }

        // UpdatedSinceLastUpload, UpdateGuid and SerialNumber are always hidden here. SharedFrom
        // and OfflineState are hidden while the local database is in use, and IsSynchronized
        // outside the combined view.
        switch (field.Name)
        {
          case "UpdatedSinceLastUpload":
          case "UpdateGuid":
          case "SerialNumber":
            visible = Visibility.Collapsed;
            break;

          case "IsSynchronized":
            if (!this.userSettings.Connection.LiteDatabaseInUse || !this.userSettings.Connection.ExternalDatabaseAvailable || !this.userSettings.Connection.LiteDatabaseAvailable)
            {
              visible = Visibility.Collapsed;
            }
            break;

          case "SharedFrom":
            if (this.userSettings.Connection.LiteDatabaseInUse)
            {
              visible = Visibility.Collapsed;
            }
            break;

          // IsSharedFrom is a narrow icon column pinned to position 0. It is hidden for the local
          // database, without shared devices, or with additional features.
          case "IsSharedFrom":
            field.Width = new FieldLength(30);
            iPosition = 0;
            if (this.userSettings.Connection.LiteDatabaseInUse || !this.HasSharedDevices || this.showAdditionalFeatures)
            {
              visible = Visibility.Collapsed;
            }
            break;
          case "OfflineState":
            if (this.userSettings.Connection.LiteDatabaseInUse)
              visible = Visibility.Collapsed;
            break;
        }

        // Legacy mode runs after the overrides above, so here a saved VisibleFields entry replaces
        // their result. k moves on only for fields that use an entry; IsSynchronized uses one only
        // in the combined view.
        if (tempSettings.VisibleColumnsNames.Count == 0)
        {
          switch (field.Name)
          {
            // SerialNumberAscii defaults to the additional-features setting, and DeviceTag and
            // TypeName default to visible; a saved entry at k overrides the default.
            case "SerialNumberAscii":
              visible = (this.showAdditionalFeatures ? Visibility.Visible : Visibility.Collapsed);
              if (k < showFields.Length)
                visible = showFields[k] ? Visibility.Visible : Visibility.Collapsed;
              if (k < fieldPositions.Length)
                iPosition = fieldPositions[k] + iBaseCount;
              k++;
              break;

            case "DeviceTag":
            case "TypeName":
              if (tempSettings.VisibleColumnsNames.Count == 0)
                visible = Visibility.Visible;
              if (k < showFields.Length)
                visible = showFields[k] ? Visibility.Visible : Visibility.Collapsed;
              if (k < fieldPositions.Length)
                iPosition = fieldPositions[k] + iBaseCount;
              k++;
              break;

            case "IsSynchronized":
              if (this.userSettings.Connection.LiteDatabaseInUse
                && this.userSettings.Connection.ExternalDatabaseAvailable
                && this.userSettings.Connection.LiteDatabaseAvailable && k < showFields.Length)
              {
                visible = showFields[k] ? Visibility.Visible : Visibility.Collapsed;
                if (k < fieldPositions.Length)
                  iPosition = fieldPositions[k] + iBaseCount;
                k++;
              }
              break;

            default:
              if (k < showFields.Length)
              {
                visible = showFields[k] ? Visibility.Visible : Visibility.Collapsed;
                if (k < fieldPositions.Length)
                  iPosition = fieldPositions[k] + iBaseCount;
                k++;
              }
              break;
          }
        }

        field.Visibility = visible;

        // Each position is used only once. Fields without a position, or whose position is taken,
        // are collected and placed afterwards.
        if (iPosition >= 0 && !fieldPosition.Contains(iPosition))
        {
          fieldPosition.Add(iPosition);
          field.ActualPosition = new FieldPosition(iPosition, 0, 1, 1);
        }
        else
        {
          fieldsToSetBottom.Add(field);
        }
      }

      // The collected fields fill the lowest free positions in field order. Example: with 0, 1, 2
      // and 5 taken, three such fields get 3, 4 and 6.
      int iPositionRunningIndexEmpty = 0;
      foreach (var fi in fieldsToSetBottom)
      {
        while (fieldPosition.Contains(iPositionRunningIndexEmpty))
        {
          iPositionRunningIndexEmpty++;
        }

        fieldPosition.Add(iPositionRunningIndexEmpty);
        fi.ActualPosition = new FieldPosition(iPositionRunningIndexEmpty, 0, 1, 1);
      }

      fields.EndUpdate();
    }

    //wenn ein neuer Button im Code dazu kommt, dann muss er auch im Code wieder entfernt werden
    for (int i = this.ribMtViewDevViewUser.Items.Count - 4; i >= 0; i--)
    {
      // The loop runs from index Count-4 of the view menu down to 0, which leaves its last three
      // items. Example: five items remove indexes 1 and 0. The same index is applied to the
      // save-as and delete menus, and only ButtonTool items are detached and removed.
      if (this.ribMtViewDevViewUser.Items[i] is ButtonTool view)
      {
        view.Click -= this.ribBtViewDevViewUser_Click;
        this.ribMtViewDevViewUser.Items.RemoveAt(i);
      }
      if (this.ribMtViewDevViewUserSaveAs.Items[i] is ButtonTool save)
      {
        save.Click -= this.ribBtViewDevViewUserSave_Click;
        this.ribMtViewDevViewUserSaveAs.Items.RemoveAt(i);
      }
      if (this.ribMtViewDevViewUserDelete.Items[i] is ButtonTool delete)
      {
        delete.Click -= this.ribBtViewDevViewUserDelete_Click;
        this.ribMtViewDevViewUserDelete.Items.RemoveAt(i);
      }
    }

    // One view, one save-as and one delete button per user-defined layout are inserted at the
    // front of each menu, in list order, so the fixed items stay last.
    int j = 0;
    foreach (SortedAndGroupedFields item in this.userSettings.Visual.UserDefinedSortedFieldItems)
    {
      var viewButton = new ButtonTool() { Caption = item.Name };
      viewButton.Click += this.ribBtViewDevViewUser_Click;
      this.ribMtViewDevViewUser.Items.Insert(j, viewButton);

      var saveButton = new ButtonTool() { Caption = item.Name };
      saveButton.Click += this.ribBtViewDevViewUserSave_Click;
      this.ribMtViewDevViewUserSaveAs.Items.Insert(j, saveButton);

      var deleteButton = new ButtonTool() { Caption = item.Name };
      deleteButton.Click += this.ribBtViewDevViewUserDelete_Click;
      this.ribMtViewDevViewUserDelete.Items.Insert(j, deleteButton);

      j++;
    }

    this.SetRibbonVisibleColumns();

    if (!bAllDBUpToDate && bConnecitonOk)
    {
      //"Datenbank ist nicht auf Stand!" ("Database is not up to date!")

      if (bWithWaitCircle)
      {
        // When the database is not up to date, any wait window is hidden before the message and
        // the window is brought to the front.
        HideWaitWindow(this);
      }
      BringMainWindowToFront();
      // With the external database in use and the local one available, OK switches CurrentDatabase
      // to the local database and re-runs AddInit for it, returning false; Cancel closes the
      // window.
      if (this.userSettings.Connection.ExternalDatabaseInUse && this.userSettings.Connection.LiteDatabaseAvailable)
      {
        if (MessageBox.Show(this, $"{this.dictionary.Text("txt_vdsID_108")}\r\r{this.dictionary.Text("txt_sId_220620_141220")}", this.dictionary.Text("txt_vdsID_723"), MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.OK)
        {
          if (bWithWaitCircle && !waitWindow2Used)
          {
            HideWaitWindow(this);
          }

          //Check the #Offline Versions in the list
          this.userSettings.Connection.CurrentDatabase = ZALVAREN.VDS.Setting.ConnectionSettings.DatabaseUsage.LiteDatabase;

          await this.AddInit(bWithWaitCircle);
          return false;
        }
        else
        {
          this.Close();
        }
      }
      else
      {
        //"Datenbank ist nicht auf Stand!" ("Database is not up to date!")
        MessageBox.Show(this, this.dictionary.Text(this.userSettings.Connection.LiteDatabaseInUse ? "txt_vdsID_404" : "txt_vdsID_108"), this.dictionary.Text("txt_vdsID_723"), MessageBoxButton.OKCancel, MessageBoxImage.Error);
      }

      //We are offline expect the local database is in use
      this.sConnectedWithText = "---";
      // After either message, the server text falls back to "---".
      this.statusBarItemTextServer.Text = $"{this.dictionary.Text("txt_sId_240417_125309")} {this.sConnectedWithText}";
      this.statusBarItemTextServerShortend.Text = this.sConnectedWithText;

      if (this.AutomaticUploadActive || this.AutomaticDownloadActive)
      {
        this.statusBarItemTextServer.Text += this.AutomaticUploadOrDownloadActiveText;
      }

      // A wait window is then shown in every case. Since waitWindow2Used keeps the caller's flag,
      // the window is hidden below only when the caller passed false.
      bWithWaitCircle = true;
      if (bWithWaitCircle)
      {
        ShowWaitWindow(this);
      }
    }

    // Column widths are fitted once the layout and rows are in place.
    this.SetOptimalColumnWidth();
    if (bWithWaitCircle && !waitWindow2Used)
    {
      HideWaitWindow(this);
    }

    //enable the whole content after loading the Data is finished
    this.gridMain.IsEnabled = true;

    // The refresh countdown restarts from its start value and the pending flag set at the
    // beginning is cleared.
    this.timerRefreshCount = this.timerRefreshStartCount;
    this.timerRefresh.Start();
    this.PendingDeviceListRefresh = false;

    // Removing the handler before adding it keeps a single subscription over repeated calls.
    NetworkChange.NetworkAvailabilityChanged -= this.NetworkChange_NetworkAvailabilityChanged;
    NetworkChange.NetworkAvailabilityChanged += this.NetworkChange_NetworkAvailabilityChanged;
    // bConnecitonOk is never changed, so this returns true; the only false result comes from the
    // switch to the local database above.
    return bConnecitonOk;
  }
}
