using System;
using System.IO;

namespace ZALVAREN.VDS.PathSettings
{
    /// <summary>
    /// Folders and files of VDS: the data it ships beside the program (xml, language) and the user's
    /// own files (settings, local database, logs) in the roaming application data of the vendor.
    /// </summary>
    public static class Paths
    {
        /// <summary>The vendor is the root of the program's namespace.</summary>
        public static string Vendor => typeof(Paths).Namespace.Split('.')[0];

        public static string ApplicationDir => AppDomain.CurrentDomain.BaseDirectory;

        public static string XmlPath => Path.Combine(ApplicationDir, "xml");

        public static string LanguagePath => Path.Combine(ApplicationDir, "language");

        public static string ApplicationDataRoamingDir => CreatedDir(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Vendor, "VDS"));

        public static string UserSettingsPath => Path.Combine(ApplicationDataRoamingDir, "UserSettings.xml");

        public static string MyZalvarenSettingsPath => Path.Combine(ApplicationDataRoamingDir, "MyZalvaren.xml");

        public static string LocalDatabasePath => Path.Combine(ApplicationDataRoamingDir, "VDS.db");

        public static string LogfilePath => CreatedDir(Path.Combine(ApplicationDataRoamingDir, "Log"));

        private static string CreatedDir(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
