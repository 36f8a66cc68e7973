using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.VDS.Setting
{
    /// <summary>The user's settings of VDS, kept as XML in PathSettings.Paths.UserSettingsPath.</summary>
    public class UserSettings
    {
        public VisualSettings Visual { get; set; } = new VisualSettings();

        public ConnectionSettings Connection { get; set; } = new ConnectionSettings();

        public DebugSettings Debug { get; set; } = new DebugSettings();

        public RecentSettings Recent { get; set; } = new RecentSettings();

        /// <summary>The login and rights of the user at MyZalvaren; read by LoadData, not kept here.</summary>
        [XmlIgnore]
        public MyZalvarenSettings MyZalvaren { get; } = new MyZalvarenSettings();

        public static UserSettings DeSerialize(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return (UserSettings)new XmlSerializer(typeof(UserSettings)).Deserialize(stream);
            }
        }

        public void Serialize(string filePath)
        {
            using (FileStream stream = File.Create(filePath))
            {
                new XmlSerializer(typeof(UserSettings)).Serialize(stream, this);
            }
        }

        /// <summary>
        /// Applies the MyZalvaren login to the connection: the online database is there only for a logged in
        /// user with cloud access; without it the local database is used.
        /// </summary>
        public void RefreshMyZalvarenSettings()
        {
            Connection.ExternalDatabaseAvailable = MyZalvaren.LoggedIn && MyZalvaren.DataSystemCloudAccess && !string.IsNullOrEmpty(Connection.ExternalServerUrl);
            if (!Connection.ExternalDatabaseAvailable && Connection.ExternalDatabaseInUse)
            {
                Connection.CurrentDatabase = ConnectionSettings.DatabaseUsage.LiteDatabase;
            }
        }
    }

    public class VisualSettings
    {
        public enum BranchesListType { Europa, US }

        public enum AdditionalFeaturesOnOff { Off, On }

        public BranchesListType UsedBranchesList { get; set; }

        public AdditionalFeaturesOnOff ShowAdditionalFeatures { get; set; }

        /// <summary>False while the user never chose; the XmlSerializer then leaves ShowAdditionalFeatures out.</summary>
        [XmlIgnore]
        public bool ShowAdditionalFeaturesSpecified { get; set; }

        /// <summary>Id of the time zone the times are shown in; empty for the computer's own.</summary>
        public string LocalTimeZone { get; set; } = string.Empty;

        public int LanguageId { get; set; } = 1033;

        public SortedAndGroupedFields LastSettingsFields { get; set; } = new SortedAndGroupedFields();

        public List<SortedAndGroupedFields> UserDefinedSortedFieldItems { get; set; } = new List<SortedAndGroupedFields>();
    }

    /// <summary>A layout of the device list: the shown columns and their order.</summary>
    public class SortedAndGroupedFields
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>Shown columns by name, in their order.</summary>
        public List<string> VisibleColumnsNames { get; set; } = new List<string>();

        /// <summary>Older layout: shown flags by column index.</summary>
        public bool[] VisibleFields { get; set; } = Array.Empty<bool>();

        /// <summary>Older layout: positions by column index.</summary>
        public int[] FieldPosition { get; set; } = Array.Empty<int>();
    }

    public class ConnectionSettings
    {
        public enum DatabaseUsage { LiteDatabase, ExternalDatabase }

        public DatabaseUsage CurrentDatabase { get; set; } = DatabaseUsage.LiteDatabase;

        public string ExternalServerUrl { get; set; } = string.Empty;

        public string LiteDatabasePath { get; set; } = string.Empty;

        [XmlIgnore]
        public bool ExternalDatabaseAvailable { get; set; }

        [XmlIgnore]
        public bool LiteDatabaseAvailable { get; set; }

        [XmlIgnore]
        public bool ExternalDatabaseInUse => CurrentDatabase == DatabaseUsage.ExternalDatabase;

        [XmlIgnore]
        public bool LiteDatabaseInUse => CurrentDatabase == DatabaseUsage.LiteDatabase;
    }

    public class DebugSettings
    {
        public enum DataBaseProxy { None, Mock }

        public DataBaseProxy UsedDataBaseProxy { get; set; }
    }

    public class RecentSettings
    {
        public string LastLoginFirstName { get; set; } = string.Empty;

        public string LastLoginName { get; set; } = string.Empty;

        public string LastLoginUsername { get; set; } = string.Empty;
    }

    /// <summary>The user's MyZalvaren login, written by the MyZalvaren login to PathSettings.Paths.MyZalvarenSettingsPath.</summary>
    public class MyZalvarenSettings
    {
        public bool LoggedIn { get; set; }

        public string FirstName { get; set; }

        public string Name { get; set; }

        public string Username { get; set; }

        public List<string> Policies { get; set; } = new List<string>();

        public bool DataSystemCloudAccess => Policies.Contains(nameof(DataSystemCloudAccess));

        public bool DataSystemAdmin => Policies.Contains(nameof(DataSystemAdmin));

        public bool DataSystemZalvarenSupportAccess => Policies.Contains(nameof(DataSystemZalvarenSupportAccess));

        /// <summary>Reads the login state; no file means not logged in.</summary>
        public void LoadData()
        {
            string filePath = PathSettings.Paths.MyZalvarenSettingsPath;
            MyZalvarenSettings stored = new MyZalvarenSettings();
            if (File.Exists(filePath))
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    stored = (MyZalvarenSettings)new XmlSerializer(typeof(MyZalvarenSettings)).Deserialize(stream);
                }
            }
            LoggedIn = stored.LoggedIn;
            FirstName = stored.FirstName;
            Name = stored.Name;
            Username = stored.Username;
            SetPolicies(stored.Policies);
        }

        public void SetPolicies(List<string> policies)
        {
            Policies = new List<string>(policies ?? new List<string>());
        }
    }
}
