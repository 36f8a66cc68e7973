/*
 * Reads and writes key/value pairs in an ini file, given either by path or as a per-vendor dtm.ini
 * under the common application data folder. The public Get and Write methods call private
 * wrappers, which either call the native profile functions or use a managed line parser. In the
 * managed path the reader and writer share FindProfileKey to locate a section and key. That path
 * reads the whole file on every call and rewrites all of it on every write.
 */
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
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileStringW32(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileIntW32(string lpAppName, string lpKeyName, int defaultValue, string lpFileName);
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileStringW32(string lpAppName, string lpKeyName, string lpString, string lpFileName);           
        #endregion

        // kernel32 has the profile functions only on Windows (Mono lacks them): elsewhere the ini file is read and written here
        private static readonly bool onWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private static int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName)
        {
            if (onWindows)
                return GetPrivateProfileStringW32(lpAppName, lpKeyName, lpDefault, lpReturnedString, nSize, lpFileName);
            // A missing key falls back to lpDefault, then to empty text. The value is cut to
            // nSize-1 characters, leaving room for a terminator, so nSize 255 keeps at most 254.
            string value = ReadProfileValue(lpAppName, lpKeyName, lpFileName) ?? lpDefault ?? "";
            if (value.Length >= nSize)
                value = value.Substring(0, nSize - 1);
            lpReturnedString.Clear().Append(value);
            return value.Length;
        }

        private static int GetPrivateProfileInt(string lpAppName, string lpKeyName, int defaultValue, string lpFileName)
        {
            if (onWindows)
                return GetPrivateProfileIntW32(lpAppName, lpKeyName, defaultValue, lpFileName);
            string value = ReadProfileValue(lpAppName, lpKeyName, lpFileName);
            if (value == null)
                return defaultValue;
            System.Text.RegularExpressions.Match number = System.Text.RegularExpressions.Regex.Match(value, @"^-?\d+");
            // Only a leading integer counts: "42abc" gives 42, while a value that is present but
            // not numeric gives 0, not defaultValue.
            return number.Success ? int.Parse(number.Value) : 0;
        }

        private static bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName)
        {
            if (onWindows)
                return WritePrivateProfileStringW32(lpAppName, lpKeyName, lpString, lpFileName);
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>(File.Exists(lpFileName) ? File.ReadAllLines(lpFileName) : new string[0]);
            int sectionEnd;
            // Three cases: replace the existing line, insert after the section's last entry, or
            // append a new section at the end of the file.
            int line = FindProfileKey(lines, lpAppName, lpKeyName, out sectionEnd);
            if (line >= 0)
                lines[line] = lpKeyName + "=" + lpString;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, lpKeyName + "=" + lpString);
            else
                lines.AddRange(new[] { "[" + lpAppName + "]", lpKeyName + "=" + lpString });
            // Only the write is guarded; an unreadable file throws from ReadAllLines instead of
            // returning false.
            try
            {
                File.WriteAllLines(lpFileName, lines);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// value of key in section (null if not there)
        /// </summary>
        private static string ReadProfileValue(string section, string key, string fileName)
        {
            if (!File.Exists(fileName))
                return null;
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>(File.ReadAllLines(fileName));
            int sectionEnd;
            int line = FindProfileKey(lines, section, key, out sectionEnd);
            // The value is everything after the first '=', trimmed, so "key = a=b" yields "a=b".
            return line < 0 ? null : lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// line of key in section, or -1; sectionEnd: the line after the section's last entry (-1 if no such section)
        /// </summary>
        private static int FindProfileKey(System.Collections.Generic.List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                // A header that follows the wanted section ends the search, so a key in a later
                // duplicate section is never found.
                if (line.StartsWith("["))
                {
                    if (inSection)
                        return -1;
                    // Section names compare case-insensitively after brackets and spaces are
                    // stripped, so "[ Main ]" matches "main".
                    inSection = string.Equals(line.Trim('[', ']', ' '), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                }
                else if (inSection && line.Length > 0)
                {
                    // Blank lines don't move sectionEnd, so an inserted key goes right after the
                    // last entry, before any blank separator.
                    sectionEnd = i + 1;
                    int equals = line.IndexOf('=');
                    // Lines without '=' or starting with it are skipped; key names also compare
                    // case-insensitively.
                    if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
            }
            return -1;
        }

        public string Filename
        {
            get { return dtmIniPath; }
        }

        private string defaultReturn = "";

        public IniFile(string vendorOrIniPath)
        {
            // Null or empty input falls back to a fixed default vendor folder.
            if (string.IsNullOrEmpty(vendorOrIniPath))
                vendorOrIniPath = "ZALVAREN";

            // give "dtm.ini" for all DTM's of a ZALVAREN installation
            if (vendorOrIniPath.ToLowerInvariant().EndsWith(".ini"))
            {
                // Used as given, relative or absolute; the .ini check ignores case.
                dtmIniPath = vendorOrIniPath;
            }
            else
            {
                //handle Second Family Installation
                dtmIniPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Any other value is a folder name, e.g. "Vendor" gives
                // <CommonApplicationData>/Vendor/dtm.ini.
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
            // A zero return, which includes a key that is present but empty, yields defaultReturn;
            // longer values are cut to 254 characters by the 255-character buffer.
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
            // In the managed path, defaultValue is returned only for a missing file or key.
            int value = GetPrivateProfileInt(section, key, defaultValue, dtmIniPath);            

            return value;
        }

        /// <summary>
        /// Writes a value at Private Profile ini file
        /// returns a boolean to say whether the write operation was successful or not
        /// </summary>        
        public bool WriteIniValue(string section, string key, string value)
        {
            // Creates the file or the section when missing, and returns true on success.
            return WritePrivateProfileString(section, key, value, dtmIniPath);
        }
    }
}
