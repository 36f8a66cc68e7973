// Stand-in for the data system client's local database (the "Lite" database of VDS), which can't be had: the
// interfaces of DataSystemInterface.cs over a LiteDB file (NuGet LiteDB), one document a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DataSystem.Interface;
using DataSystem.Interface.CommonInformation;
using DataSystem.Interface.DeviceList;
using static DataSystem.Interface.DeviceList.Filter;
using LiteDB;

namespace DataSystem.LocalDatabase
{
    /// <summary>A device as the local database keeps it; the properties are named after Columns.</summary>
    public class DeviceEntry
    {
        public int Id { get; set; }
        public DateTime LastUpdate { get; set; }
        public long SerialNumber { get; set; }
        public string SerialNumberAscii { get; set; }
        public string DeviceTag { get; set; }
        public string TypeName { get; set; }
        public string Designation { get; set; }
        public string DevSnr { get; set; }
        public string UserText { get; set; }
        public string OPCode { get; set; }
        public bool HasAttributes { get; set; }
        public DateTime CreationTimestamp { get; set; }
        public Guid UpdateGuid { get; set; }
        public bool UpdatedSinceLastUpload { get; set; }
        public string SharedFrom { get; set; }
        public DateTime? LastZalvarenServiceDownload { get; set; }
    }

    public class DatabaseInfo
    {
        public int Id { get; set; }
        public int SchemaVersion { get; set; }
        /// <summary>Clients older than this may not open the database.</summary>
        public string MinClientVersion { get; set; }
    }

    public class LocalDataSystem : ICommonInformation, IDeviceList, IDisposable
    {
        public const int CurrentSchemaVersion = 1;

        public const int PageSize = 500;

        private const Columns StandardSearchColumns = Columns.DeviceTag | Columns.TypeName | Columns.Designation | Columns.DevSnr | Columns.UserText;

        private readonly LiteDatabase database;

        public LocalDataSystem(string fileName)
        {
            database = new LiteDatabase(new ConnectionString { Filename = fileName, Connection = ConnectionType.Shared });
        }

        public ILiteCollection<DeviceEntry> Devices => database.GetCollection<DeviceEntry>("devices");

        private ILiteCollection<DatabaseInfo> Info => database.GetCollection<DatabaseInfo>("info");

        public Task<ClientStatus> CheckStatus(Version clientVersion) => Task.Run(() =>
        {
            DatabaseInfo info;
            try
            {
                info = Info.FindById(1);
            }
            catch (LiteException)
            {
                return ClientStatus.CorruptVersion;
            }
            if (info == null || info.SchemaVersion < CurrentSchemaVersion)
            {
                return ClientStatus.DataBaseOutdated;
            }
            if (info.SchemaVersion > CurrentSchemaVersion || (Version.TryParse(info.MinClientVersion, out Version min) && clientVersion < min))
            {
                return ClientStatus.DatabaseVersionLocked;
            }
            return ClientStatus.Ok;
        });

        public Task<bool> UpdateDatabase(CancellationToken cancellationToken) => Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            Devices.EnsureIndex(d => d.SerialNumber);
            Info.Upsert(new DatabaseInfo { Id = 1, SchemaVersion = CurrentSchemaVersion, MinClientVersion = (Info.FindById(1)?.MinClientVersion) });
            return Info.FindById(1)?.SchemaVersion == CurrentSchemaVersion;
        }, cancellationToken);

        public Task<List<DeviceDownloadInfo>> GetSerialNumberAndLastDownloadedOfAllDevices() => Task.Run(() =>
            Devices.FindAll().Select(d => new DeviceDownloadInfo { SerialNumber = d.SerialNumber, UpdateGuid = d.UpdateGuid }).ToList());

        public Task<DeviceCounter> GetDeviceCounter(string searchText, List<FilterCondition> filterConditions, bool searchAllColumns) => Task.Run(() =>
        {
            List<DeviceEntry> all = Devices.FindAll().ToList();
            return new DeviceCounter { NumberOfDevices = all.Count, NumberOfFilterdDevices = Filter(all, searchText, filterConditions, searchAllColumns).Count() };
        });

        public Task<bool> HasSharedDevices() => Task.Run(() => Devices.Exists(d => d.SharedFrom != null && d.SharedFrom != ""));

        public Task<List<List<string>>> GetDeviceListEntries(uint page, Columns columns, Columns sortColumn, bool ascending, string searchText, List<FilterCondition> filterConditions, bool searchAllColumns) => Task.Run(() =>
        {
            IEnumerable<DeviceEntry> devices = Filter(Devices.FindAll(), searchText, filterConditions, searchAllColumns);
            devices = ascending ? devices.OrderBy(d => Value(d, sortColumn)) : devices.OrderByDescending(d => Value(d, sortColumn));
            Columns[] wanted = ((Columns[])Enum.GetValues(typeof(Columns))).Where(c => (columns | Columns.LastUpdate).HasFlag(c)).ToArray();
            return devices.Skip((int)page * PageSize).Take(PageSize).Select(d => wanted.Select(c => Text(Value(d, c))).ToList()).ToList();
        });

        public Task<List<long>> GetChangedDevices(List<SyncInfo> syncInfos) => Task.Run(() =>
        {
            Dictionary<long, Guid> stored = new Dictionary<long, Guid>();
            foreach (DeviceEntry device in Devices.FindAll())
            {
                stored[device.SerialNumber] = device.UpdateGuid;
            }
            return syncInfos.Where(s => stored.TryGetValue(s.SerialNuber, out Guid guid) && !string.Equals(guid.ToString(), s.UpdateGuid, StringComparison.OrdinalIgnoreCase))
                .Select(s => s.SerialNuber).ToList();
        });

        private static IEnumerable<DeviceEntry> Filter(IEnumerable<DeviceEntry> devices, string searchText, List<FilterCondition> filterConditions, bool searchAllColumns)
        {
            Columns[] searchColumns = ((Columns[])Enum.GetValues(typeof(Columns))).Where(c => searchAllColumns || StandardSearchColumns.HasFlag(c)).ToArray();
            return devices.Where(d =>
                (string.IsNullOrEmpty(searchText) || searchColumns.Any(c => Contains(Value(d, c), searchText)))
                && (filterConditions == null || filterConditions.All(f => Contains(Value(d, f.Column), f.Text))));
        }

        private static bool Contains(object value, string text) => Text(value).IndexOf(text ?? "", StringComparison.OrdinalIgnoreCase) >= 0;

        private static object Value(DeviceEntry device, Columns column) => typeof(DeviceEntry).GetProperty(column.ToString()).GetValue(device);

        /// <summary>A value as the list carries it: dates in UTC, sortable ("s"), flags "1"/"0", nothing as empty text.</summary>
        private static string Text(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case DateTime time: return time.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
                case bool flag: return flag ? "1" : "0";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public void Dispose() => database.Dispose();
    }
}
