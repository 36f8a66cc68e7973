/**
  <summary>ZALVAREN DTM OemClient class library</summary>
  <title>ZALVAREN DTM Registry</title>
  <version>18.09.2009</version>
  <history>
   210803 : Added GetRegPath and opening for PreferenceTypes.
 </history>
*/

namespace ZALVAREN.EddDtmSuite.Runtime {

	using System;
	using Microsoft.Win32;

	/// <summary>
	/// Handling of registry access.
	/// </summary>
	public class DtmRegistry {
		/// <summary>
		/// Registry paths used by the DTM.
		/// </summary>
		public enum RegPath {
			/// <summary>
			/// getRegPath turns each entry into a registry path; it is the only place these names
			/// map to keys.
			/// </summary>
			VEGADTM, VEGADTM2, PreferenceTypes, VvoComm
		};

		/// <summary>
		/// Names of user specific values located in the registry.
		/// </summary>
		public enum RegValuesUser {
			/// <summary>
			/// Enum names are used verbatim as registry value names, so renaming a member changes
			/// the value that is read or written.
			/// </summary>
			language, DebugMode
		};

		private string vendor;
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="vendorKey">
		/// ZALVAREN: Software\ZALVAREN\VEGADTM<br/>
		/// </param>
		public DtmRegistry(string vendorKey) {
			// The vendor string is inserted twice into every vendor path, e.g. "ZALVAREN" gives
			// Software\ZALVAREN\ZALVARENDTM.
			vendor = vendorKey;
		}
		/// <summary>
		/// Open a <see cref="RegistryKey"/> in LocalMachine.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="writable">true= open the key writable.</param>
		/// <returns><see cref="RegistryKey"/></returns>
		public RegistryKey OpenRegKeyLm(RegPath p, bool writable) {
			return OpenRegKey(p, Registry.LocalMachine, writable);
		}
		/// <summary>
		/// Open a <see cref="RegistryKey"/> for the CurrentUser.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="writable">true= open the key writable.</param>
		/// <returns><see cref="RegistryKey"/></returns>
		public RegistryKey OpenRegKeyUser(RegPath p, bool writable) {
			return OpenRegKey(p, Registry.CurrentUser, writable);
		}
		/// <summary>
		/// Open a <see cref="RegistryKey"/>.
		/// If it is not present, will be created.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="root"></param>
		/// <param name="writable">true = open the key writable.</param>
		/// <returns></returns>
		private RegistryKey OpenRegKey(RegPath p, RegistryKey root, bool writable) {
			// Returns null on any failure. A non-null key must be closed by the caller.
			string path = getRegPath(p);
			RegistryKey res = null;
			try {
				res = root.OpenSubKey(path, writable);
			} catch {
				System.Diagnostics.Debug.WriteLine("Error opening RegistryKey:" + path, "ZALVAREN DTM");
				return null;
			}
			// A missing key is created first. CreateSubKey always returns a writable key, so the
			// key is reopened to honour the requested access.
			if (res == null) {
				try {
					res = root.CreateSubKey(path);
					res = root.OpenSubKey(path, writable);
				} catch {
					System.Diagnostics.Debug.WriteLine("Error opening RegistryKey:" + path, "ZALVAREN DTM");
					if (res != null) res.Close();
					return null;
				}
			}
			return res;
		}
		/// <summary>
		/// Write value. The RegistryKey has to be open for writing.
		/// </summary>
		/// <param name="reg">RegistryKey to use</param>
		/// <param name="name">Value name</param>
		/// <param name="val">new Value to change, will be made string</param>
		/// <returns>true = ok, false = any error</returns>
		private bool WriteRegValue(RegistryKey reg, string name, object val) {
			if (reg == null) return false;
			try {
				// SetValue picks the registry type from the .NET type of val, e.g. an int is
				// stored as a DWORD.
				reg.SetValue(name, val);
			} catch {
				System.Diagnostics.Debug.WriteLine("Error writing RegistryKey:" + reg.Name + ":" + name, "ZALVAREN DTM");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Read a user specific value from well known registry path
		/// and with an enum specified name.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="rv"><see cref="RegValuesUser"/></param>
		/// <param name="defaultValue">Used in case of any error</param>
		/// <returns>Value string</returns>
		public string ReadRegValueUser(RegPath p, RegValuesUser rv, string defaultValue) {
			return ReadRegValueUser(p, rv.ToString(), defaultValue);
		}
		/// <summary>
		/// Read a user specific value from well known registry path
		/// and with a string name.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="valName">value name</param>
		/// <param name="defaultValue">Used in case of any error</param>
		/// <returns>Value string</returns>
		public string ReadRegValueUser(RegPath p, string valName, string defaultValue) {
			string result = valName;
			RegistryKey reg = OpenRegKeyUser(p, false);
			// If the key cannot be opened or created, the default is returned without reaching
			// ReadRegValue.
			if (reg == null) return defaultValue;
			result = ReadRegValue(reg, result, defaultValue);
			reg.Close();
			return result;
		}
		/// <summary>
		/// Write a user specific value to well known registry path
		/// and with an enum specified name.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="rv"><see cref="RegValuesUser"/></param>
		/// <param name="val">New Value, will be made string</param>
		/// <returns></returns>
		public bool WriteRegValueUser(RegPath p, RegValuesUser rv, object val) {
			return WriteRegValueUser(p, rv.ToString(), val);
		}
		/// <summary>
		/// Write a user specific value to well known registry path
		/// and with a string name.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <param name="valName">value name</param>
		/// <param name="val">new Value to change, will be made string</param>
		/// <returns></returns>
		public bool WriteRegValueUser(RegPath p, string valName, object val) {
			string path = valName;
			RegistryKey reg = OpenRegKeyUser(p, true);
			if (reg == null) return false;
			// The key is closed whether or not the write succeeded.
			bool result = WriteRegValue(reg, path, val);
			reg.Close();
			return result;
		}
		/// <summary>
		/// Read a special Property from reistry.
		/// </summary>
		/// <param name="reg">Registry <see cref="RegistryKey"/></param>
		/// <param name="name">Key name to look at</param>
		/// <param name="defaultValue">Value to return in case of any failure</param>
		/// <returns></returns>
		public string ReadRegValue(RegistryKey reg, string name, string defaultValue) {
			// A missing value and any read error both give the default. A non-string value comes
			// back through ToString, so a DWORD 1 reads as "1".
			string result = defaultValue;
			if (reg == null) return result;
			try {
				object v = reg.GetValue(name);
				if (v != null) {
					result = v.ToString();
				}
			} catch {
				System.Diagnostics.Debug.WriteLine("Error reading RegistryKey:" + reg.Name + ":" + name, "ZALVAREN DTM");
				return result;
			}
			return result;
		}
		/// <summary>
		/// Convert RegPath to a registry string.
		/// </summary>
		/// <param name="p"><see cref="RegPath"/></param>
		/// <returns>Registry string</returns>
		private string getRegPath(RegPath p) {
			switch (p) {
				case RegPath.VEGADTM:
					return string.Format(@"Software\{0}\{0}DTM", vendor);
				case RegPath.VEGADTM2:
					return string.Format(@"Software\{0}\{0}DTM2", vendor);
				case RegPath.PreferenceTypes:
					return string.Format(@"Software\{0}\{0}DTM2\PreferenceTypes", vendor);
				case RegPath.VvoComm:
					// This path does not depend on the vendor.
					return @"Software\vvo\comm";
			}
			// Not reached for the defined enum values. An empty path makes OpenSubKey open the
			// root itself.
			return "";
		}
	}
}
