/*
 * Deletes the per-user VirtualStore copies of files below a given path, for every user hive under
 * HKEY_USERS that has a "Volatile Environment" key. The profile folder comes from USERPROFILE, or
 * from HOMEDRIVE plus HOMEPATH when USERPROFILE is empty. The target is the given path, stripped
 * of its root, placed under AppData\Local\VirtualStore. Example: "C:\Program Files\X\xml" maps to
 * "<profile>\AppData\Local\VirtualStore\Program Files\X\xml".
 */
using System.Diagnostics;
using System.IO;

using Microsoft.Win32;

namespace DtmDevicesAdditional
{
  public class ClearVirtualStore
  {
    public ClearVirtualStore ()
    {
    }

    public static void ClearProgramFilesFilePath (string sFilePath, string sFileFilter)
    {
      string [] sKeyNames = Microsoft.Win32.Registry.Users.GetSubKeyNames ();
      foreach (string sKeyName in sKeyNames) 
      {
        RegistryKey rkUser = Microsoft.Win32.Registry.Users.OpenSubKey (sKeyName);
        RegistryKey rkVolatile = rkUser.OpenSubKey ("Volatile Environment");

        if (rkVolatile != null)
        {
          string sUserProfile = (string)rkVolatile.GetValue ("USERPROFILE");

          if (sUserProfile == null || sUserProfile.Trim () == "") 
          {
            string sHomeDrive = (string) rkVolatile.GetValue ("HOMEDRIVE");
            string sHomePath = (string) rkVolatile.GetValue ("HOMEPATH");
            sUserProfile = sHomeDrive + sHomePath;
          }

					string sVirtualStore = Path.Combine (sUserProfile, @"AppData\Local\VirtualStore");
          string sVirtualZalvarenPath = Path.Combine(sVirtualStore, sFilePath.Remove (0, Path.GetPathRoot (sFilePath).Length));
          Debug.WriteLine ("Virtual ZalvarenXml Folder = " + sVirtualZalvarenPath, "ClearVirtualStore");
					if (Directory.Exists (sVirtualZalvarenPath))
					{
						// Only files matching sFileFilter directly in that folder are deleted;
						// subfolders are not searched.
						string [] sFileNames = Directory.GetFiles (sVirtualZalvarenPath, sFileFilter);
						foreach (string sFileName in sFileNames) 
						{
							File.Delete (sFileName);
							Debug.WriteLine ("Delete File = " + sFileName, "ClearVirtualStore");
						}
					}
				}
      }
    }
  }
}
