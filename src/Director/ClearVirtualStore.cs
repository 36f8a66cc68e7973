/*
 * Deletes named values from the per-user virtualized copy of a machine registry path. It walks
 * every hive under HKEY_USERS and opens VirtualStore\MACHINE\ plus the given path as writable in
 * each.
 */
using Microsoft.Win32;

namespace Director
{
	public class ClearVirtualStore
	{
		public ClearVirtualStore()
		{
		}
		/// <summary>
		/// clear registry in c:\users\'profiles'\AppData\Local\VirtualStore\Machine\sRegistryPath
		/// </summary>
		/// <param name="sRegistryPath">registry path below the virtualized machine key</param>
		/// <param name="saDeleteValues">names of the values to delete</param>
		public static void ClearLocalMachineRegistryPath(string sRegistryPath, params string[] saDeleteValues)
		{
			try
			{
				string[] saUserKeys = Microsoft.Win32.Registry.Users.GetSubKeyNames();
				RegistryKey VirtualStoreRegKey,AppRegKey;

				foreach(string sUserKey in saUserKeys)
				{
					// Each hive has its own try, so a hive that cannot be opened is skipped and
					// the rest are still processed; DeleteValue with false ignores a missing
					// value.
					try
					{
						VirtualStoreRegKey = Registry.Users.OpenSubKey(sUserKey).OpenSubKey("VirtualStore\\MACHINE");

						if(VirtualStoreRegKey != null)
						{
							AppRegKey = VirtualStoreRegKey.OpenSubKey(sRegistryPath,true);
							if(AppRegKey != null)
							{
								foreach(string registryValue in saDeleteValues)
								{
									try
									{
										AppRegKey.DeleteValue(registryValue,false);
									}
									catch
									{}
								}
							}
						}
					}
					catch
					{}
				}
			}
			catch
			{}
		}
	}
}
