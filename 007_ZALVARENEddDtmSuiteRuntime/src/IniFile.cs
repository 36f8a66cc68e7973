using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class IniFile
    {
        private string dtmIniPath;   

        #region "Dll Import"
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);
        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int defaultValue, string lpFileName);
        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);           
        #endregion

        public string Filename
        {
            get { return dtmIniPath; }
        }

        private string defaultReturn = "";

        public IniFile(string vendorOrIniPath)
        {
            if (string.IsNullOrEmpty(vendorOrIniPath))
                vendorOrIniPath = "ZALVAREN";

            // give "dtm.ini" for all DTM's of a ZALVAREN installation
            if (vendorOrIniPath.ToLowerInvariant().EndsWith(".ini"))
            {
                dtmIniPath = vendorOrIniPath;
            }
            else
            {
                //handle Second Family Installation
                dtmIniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                dtmIniPath = Path.Combine(dtmIniPath, vendorOrIniPath);
                dtmIniPath = System.IO.Path.Combine(dtmIniPath, "dtm.ini");
            }
        }

        public string DefaultReturn
        {
            get
            {
                return defaultReturn;
            }

            set
            {
                defaultReturn = value;
            }
        }

        /// <summary>
        /// Read value from private profile /.ini file 
        /// returns DefaultReturn if value not found
        /// </summary>        
        public string GetIniValue(string section, string key)
        {
            StringBuilder temp = new StringBuilder(255);
            if (GetPrivateProfileString(section, key, defaultReturn, temp, temp.Capacity, dtmIniPath) != 0)
            {
                return temp.ToString();
            }
            else
            {
                return defaultReturn;
            }
        }

        /// <summary>
        /// Read value from Profile ini file
        /// returns defaultValue if value not found        
        /// </summary>        
        public string GetIniValue(string section, string key, string defaultValue)
        {
            StringBuilder temp = new StringBuilder(255);
            if (GetPrivateProfileString(section, key, defaultValue, temp, temp.Capacity, dtmIniPath) != 0)
            {
                return temp.ToString();
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Read ini info with integer return value
        /// </summary>        
        public int GetIniValue(string section, string key, int defaultValue)
        {
            int value = GetPrivateProfileInt(section, key, defaultValue, dtmIniPath);            

            return value;
        }

        /// <summary>
        /// Writes a value at Private Profile ini file
        /// returns a boolean to say whether the write operation was successful or not
        /// </summary>        
        public bool WriteIniValue(string section, string key, string value)
        {
            return WritePrivateProfileString(section, key, value, dtmIniPath);
        }
    }
}
