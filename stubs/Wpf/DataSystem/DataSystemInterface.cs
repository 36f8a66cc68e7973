// Stand-in for the data system client's interfaces (DataSystem.Interface.*), which can't be had: only the members
// VDS (002) calls, written from its callers. The local database behind them is LocalDataSystem.cs.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static DataSystem.Interface.DeviceList.Filter;

namespace DataSystem.Interface
{
    public enum ClientStatus { Ok, DataBaseOutdated, DatabaseVersionLocked, CorruptVersion }
}

namespace DataSystem.Interface.CommonInformation
{
    public interface ICommonInformation
    {
        /// <summary>How the database fits a client of the given version.</summary>
        Task<ClientStatus> CheckStatus(Version clientVersion);

        /// <summary>Brings the database to the current version; false if that failed.</summary>
        Task<bool> UpdateDatabase(CancellationToken cancellationToken);
    }
}

namespace DataSystem.Interface.CustomerInfo
{
    public class UserInfo
    {
        public string FirstName { get; set; }
        public string Name { get; set; }
        public string EMail { get; set; }
        public List<string> Permissions { get; set; } = new List<string>();
    }

    public interface ICustomerInfo
    {
        Task<UserInfo> GetUserInfo();
        Task<bool> GetSharedWithZalvarenService();
    }
}

namespace DataSystem.Interface.DeviceList
{
    public static class Filter
    {
        /// <summary>The device list's columns; a row of the list holds the values of the requested ones in this order.</summary>
        [Flags]
        public enum Columns : long
        {
            LastUpdate = 1,
            SerialNumber = 1 << 1,
            SerialNumberAscii = 1 << 2,
            DeviceTag = 1 << 3,
            TypeName = 1 << 4,
            Designation = 1 << 5,
            DevSnr = 1 << 6,
            UserText = 1 << 7,
            OPCode = 1 << 8,
            HasAttributes = 1 << 9,
            CreationTimestamp = 1 << 10,
            UpdateGuid = 1 << 11,
            UpdatedSinceLastUpload = 1 << 12,
            SharedFrom = 1 << 13,
            LastZalvarenServiceDownload = 1 << 14
        }
    }

    /// <summary>Keeps the devices whose value in Column contains Text (case ignored).</summary>
    public class FilterCondition
    {
        public Columns Column { get; set; }
        public string Text { get; set; }
    }
}

namespace DataSystem.Interface.DeviceList
{
    public class DeviceCounter
    {
        public int NumberOfDevices { get; set; }
        public int NumberOfFilterdDevices { get; set; }
    }

    public class DeviceDownloadInfo
    {
        public long SerialNumber { get; set; }
        public Guid UpdateGuid { get; set; }
    }

    /// <summary>A device's version as the asking side has it.</summary>
    public class SyncInfo
    {
        public long SerialNuber { get; set; }
        public string UpdateGuid { get; set; }
    }

    public interface IDeviceList
    {
        Task<List<DeviceDownloadInfo>> GetSerialNumberAndLastDownloadedOfAllDevices();

        Task<DeviceCounter> GetDeviceCounter(string searchText, List<FilterCondition> filterConditions, bool searchAllColumns);

        Task<bool> HasSharedDevices();

        /// <summary>One page of the list: per device the values of the requested columns and LastUpdate, in column order.</summary>
        Task<List<List<string>>> GetDeviceListEntries(uint page, Columns columns, Columns sortColumn, bool ascending, string searchText, List<FilterCondition> filterConditions, bool searchAllColumns);

        /// <summary>Serial numbers of the devices whose version differs from the one given.</summary>
        Task<List<long>> GetChangedDevices(List<SyncInfo> syncInfos);
    }
}
