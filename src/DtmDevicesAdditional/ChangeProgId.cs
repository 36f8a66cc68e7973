/*
 * Renames a registered COM ProgID key under HKEY_CLASSES_ROOT between two spellings of the same
 * name and points the associated CLSID entry at the new spelling. ChangeDtmProgId creates an
 * instance for the requested direction and returns ChangeId's error text, which is empty on
 * success. ChangeId checks administrator membership on systems with major version 6 or higher. For
 * each index-aligned pair it then copies the old key tree to the new name with RecurseCopyKey and
 * deletes the old tree. A pair whose old key does not exist is skipped, so repeating a call
 * changes nothing further.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using Microsoft.Win32;
using System.Collections.Specialized;

namespace DtmDevicesAdditional
{
  public class ChangeProgId
  {
    /// <summary>
    /// Index-aligned: entry i of scVbValues and entry i of scDotNetValues are the two spellings of
    /// the same name. Both lists are filled inside ChangeId, which appends to them on each call;
    /// ChangeDtmProgId uses a fresh instance for every call.
    /// </summary>
    protected readonly StringCollection scVbValues = new StringCollection ();
    protected readonly StringCollection scDotNetValues = new StringCollection ();

    /// <summary>
    /// dotNET renames the scVbValues spelling to the scDotNetValues one, VB renames the other way
    /// round, and NONE renames nothing.
    /// </summary>
    public enum ProgIdCompatibility
    {
      NONE = 0,
      VB = 1,
      dotNET = 2,
    }
    ProgIdCompatibility currentCompatibility = ProgIdCompatibility.NONE;


    public static string ChangeDtmProgId (ProgIdCompatibility eCompatibility)
    {
      string errorMessage="";
      ChangeProgId cp = new ChangeProgId (eCompatibility);
      cp.ChangeId (out errorMessage);

      return errorMessage;
    }

    protected ChangeProgId (ProgIdCompatibility eCompatibility)
    {
      currentCompatibility = eCompatibility;
    }

    /// <summary>
    /// The administrator check runs before the NONE check, so even NONE returns false with a
    /// message when the user lacks the role.
    /// </summary>
    protected bool ChangeId (out string errorMessage)
    {
      errorMessage = "";

      string location = Assembly.GetExecutingAssembly ().Location;
      var psi = new ProcessStartInfo (location);

      if (Environment.OSVersion.Version.Major >= 6) 
      {
        var identity = WindowsIdentity.GetCurrent ();
        var principal = new WindowsPrincipal (identity);
        if (!principal.IsInRole (WindowsBuiltInRole.Administrator))
        {
          errorMessage = "Admin rights are required to change the Prog-ID." ;
          return false ;
        }
      }

      scVbValues.AddRange (new string [] { "VEGACALP2.CCalP2DTM" });
      scDotNetValues.AddRange (new string [] { "VEGACALP2.CCALP2DTM" });

      if (currentCompatibility == ProgIdCompatibility.NONE)
        return true;

      for (int i = 0; i < scVbValues.Count; i++)
      {
        string oldValue = scVbValues [i];
        string newValue = scDotNetValues [i];
        if (currentCompatibility == ProgIdCompatibility.VB)
        {
          oldValue = scDotNetValues [i];
          newValue = scVbValues [i];
        }

        Trace.Write ("Change ProgId from \"" + oldValue + "\" to \"" + newValue + "\"", "DtmSelector");

        string subKeyName = oldValue;
        // Opened writable because its tree is deleted later; null means the old spelling is not
        // registered, and the pair is skipped.
        RegistryKey rkOldKey = Registry.ClassesRoot.OpenSubKey (subKeyName, true);

        if (rkOldKey != null)
        {
          RegistryKey rkClsidKey = rkOldKey.OpenSubKey ("Clsid");
          // The Clsid subkey's default value gives the CLSID; that CLSID's default value and its
          // ProgID subkey are then set to the new name.
          string sClsid = (string)rkClsidKey.GetValue ("");

          RegistryKey rkClsid = Registry.ClassesRoot.OpenSubKey ("Clsid\\" + sClsid, true);
          rkClsid.SetValue ("", newValue);

          RegistryKey rkProgId = rkClsid.OpenSubKey ("ProgID", true);
          rkProgId.SetValue ("", newValue);


          // The only pair differs just in letter case, so this branch is taken for it. The key
          // first moves to a temporary "____copy" name, and subKeyName then refers to that
          // temporary key, so the final delete removes it rather than the new key.
          if (oldValue.ToLower (System.Globalization.CultureInfo.GetCultureInfo ("en")) == newValue.ToLower (System.Globalization.CultureInfo.GetCultureInfo ("en")))
          {
            // Windows 7 lässt es nicht mehr zu, dass das Subkey-Name nur anders geschrieben wird!
            // aber Clsid bleibt immer dasselbe und ProgId wird anders.
            // --> temporäres Key erzeugen und die alte Key löschen
            string tempSubKeyName = oldValue + "____copy";
            RegistryKey rkNewKey = Registry.ClassesRoot.CreateSubKey (tempSubKeyName);
            RecurseCopyKey (rkOldKey, rkNewKey);
            Registry.ClassesRoot.DeleteSubKeyTree (oldValue); 
            subKeyName = tempSubKeyName;
            rkOldKey = rkNewKey;
          }

          // einen neuen Key mit dem neuen Namen erzeugen und den alten Key löschen
          RegistryKey rkNewKey2 = Registry.ClassesRoot.CreateSubKey (newValue);
          RecurseCopyKey (rkOldKey, rkNewKey2);
					Registry.ClassesRoot.DeleteSubKeyTree (subKeyName); 
        }
      }
      return true;
    }

    /// <summary>
    /// Copies every value with its original value kind, then recreates each subkey under
    /// destinationKey and recurses, so the whole tree is duplicated; source keys are opened
    /// read-only.
    /// </summary>
    void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey) 
    {

      // get all values under this key
      foreach (string valueName in sourceKey.GetValueNames()) 
      {
        // copy each value to the destination key
        object value = sourceKey.GetValue(valueName);
        RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
        destinationKey.SetValue (valueName, value, valKind);
      }

      // get all subkey names under this key
      foreach (string subKeyName in sourceKey.GetSubKeyNames()) 
      {
        // copy each subkey recursively
        RegistryKey sourceSubKey = sourceKey.OpenSubKey (subKeyName);
        RegistryKey destSubKey = destinationKey.CreateSubKey (subKeyName);
        RecurseCopyKey (sourceSubKey, destSubKey);
      } 
    }
  }
}
