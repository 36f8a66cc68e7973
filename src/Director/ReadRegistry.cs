/*
 * Wraps registry reads, writes and deletes relative to a root key the caller passes. Each method
 * strips one leading backslash so a path like "\Software\X" becomes a relative subkey path. Each
 * registry call sits in a try whose catch writes to Trace under the "DtmDirector ReadRegistry"
 * category and returns a neutral result instead of throwing.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;

namespace Director
{
	public class ReadRegistry
	{

		public static string GetValue(string sPath, RegistryKey rootKey)
		{
			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			string sValue = "";

			try
			{
				RegistryKey rk = rootKey.OpenSubKey(sPath);
				if(rk != null)
				{
					// The empty name reads the key's default value; if that value is absent,
					// GetValue returns null and ToString throws, and the catch logs it so the
					// empty string comes back.
					sValue = rk.GetValue("").ToString();
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine ("GetValue (" + rootKey.ToString() + "\\" + sPath + ") Error " + e.Message, "DtmDirector ReadRegistry");
			}

			return sValue;
		}

		public static string GetValue(string sPath, string sValueName, RegistryKey rootKey)
		{
			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			string sValue = "";

			try
			{
				RegistryKey rk = rootKey.OpenSubKey(sPath);
				if(rk != null)
				{
					// A missing named value takes the same path as the default-value overload and
					// yields the empty string.
					sValue = rk.GetValue(sValueName).ToString();
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine ("GetValue (" + rootKey.ToString() + "\\" + sPath + " : " + sValueName + ") Error " + e.Message, "DtmDirector ReadRegistry");
			}

			return sValue;
		}

		public static int DeleteKey(string sPath, RegistryKey rootKey)
		{
			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			// Result codes: 0 when the tree was deleted, 1 when the key did not exist, and 2 when
			// opening or deleting threw.
			int resultVal = 0;
			try
			{
				if(GetKey(sPath, rootKey) != null)
				{
					rootKey.DeleteSubKeyTree(sPath);
				}
				else
				{
					resultVal = 1;
				}

			}
			catch(Exception e)
			{
				Trace.WriteLine ("DeleteKey (" + rootKey.ToString() + "\\" + sPath + ") Error " + e.Message, "DtmDirector ReadRegistry");
				resultVal = 2;
			}

			return resultVal;
		}

		/// <summary>
		/// Returns a given Key of a given RootRegistry
		/// </summary>
		/// <param name="sPath">complete path like: \Software\Company\Dtms\Dtm (The first "\" is optional)</param>
		/// <returns></returns>
		public static RegistryKey GetKey(string sPath, RegistryKey rootKey)
		{
			RegistryKey returnKey = null;

			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			try
			{
				// Returns null both when the key is missing and when opening it fails; the key is
				// opened read-only.
				returnKey = rootKey.OpenSubKey(sPath);
			}
			catch(Exception e)
			{
				Trace.WriteLine ("GetKey (" + rootKey.ToString() + "\\" + sPath + ") Error " + e.Message, "DtmDirector ReadRegistry");
			}

			return returnKey;
		}
		
		/// <summary>
		/// returns a string[] of all subkeys of the given key
		/// </summary>
		/// <param name="sPath">complete path like: \Software\Company\Dtms\Dtm (The first "\" is optional)</param>
		/// <returns> string[] </returns>
		public static string[] GetKeys(string sPath, RegistryKey rootKey)
		{
			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			try
			{
				// A missing key makes OpenSubKey return null, so GetSubKeyNames throws and the
				// catch returns an empty array.
				string[] retVal = rootKey.OpenSubKey(sPath).GetSubKeyNames();

				return retVal;
			}
			catch(Exception e)
			{
				Trace.WriteLine ("GetKeys (" + rootKey.ToString() + "\\" + sPath + ") Error " + e.Message, "DtmDirector ReadRegistry");
				return new String[] {}; 
			}
		}

		/// <summary>
		/// Creates a subkey called (key) under the registry path of rootKey
		/// </summary>
		/// <param name="fullKey">complete path like: \Software\Company\Dtms\Dtm (The first "\" is optional)</param>
		public static void SetKey(string fullKey, RegistryKey rootKey)
		{
			if(fullKey.StartsWith("\\"))
			{
				fullKey = fullKey.Remove(0,1);
			}

			try
			{
				// CreateSubKey opens the key if it already exists and otherwise creates it
				// together with any missing parent keys.
				rootKey.CreateSubKey(fullKey);
			}
			catch(Exception e)
			{
				Trace.WriteLine ("SetKey ("+ rootKey.ToString() + "\\"+ fullKey + ") Error " + e.Message, "DtmDirector ReadRegistry"); 
			}
		}

		/// <summary>
		/// Creates subkeys 
		/// </summary>
		/// <param name="keys">Names of the folders to create</param>
		/// <param name="sPath">path to create folders in</param>
		/// <returns></returns>
		public static int SetKeys(string[] keys, string sPath, RegistryKey rootKey)
		{
			int iCounter = 0;

			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			try
			{
				// Trimming a trailing backslash keeps the join from doubling the separator. For
				// keys {"A","B"} and "\Software\X\", Software\X\A and Software\X\B are created and
				// 2 is returned.
				if(sPath.EndsWith("\\"))
				{
					sPath = sPath.Remove(sPath.Length -1, 1);
				}

				foreach(string sTemp in keys)
				{
					SetKey(sPath + "\\" + sTemp,rootKey);
					// Counts attempts, not successes, since SetKey catches its own errors; -1
					// comes only from a failure outside it, such as a null keys array.
					iCounter++;
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine ("SetKeys Error " + e.Message, "DtmDirector ReadRegistry"); 
				iCounter = -1;
			}

			return iCounter;
		}

		public static void SetValue (string name, string value,string sPath, RegistryKey rootKey)
		{
			if(sPath.StartsWith("\\"))
			{
				sPath = sPath.Remove(0,1);
			}

			try
			{
				// The key is opened writable and nothing happens if it does not exist; a string
				// value is stored as REG_SZ.
				RegistryKey rk = rootKey.OpenSubKey(sPath,true);
				if(rk != null)
				{
					rk.SetValue(name, value);
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine ("SetValue (" + rootKey.ToString() + "\\" + sPath + " : " + name + " = " + value + ") Error " + e.Message, "DtmDirector ReadRegistry"); 
			}
		}
	}
}
