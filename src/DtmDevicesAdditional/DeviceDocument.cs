/*
 * Holds one type-info XML document and gives access to its DeviceTypeInfos/Items/DeviceTypeInfo
 * entries one element at a time. Loading builds two parallel lists, names and elements, keeping
 * one element per Name; when a name occurs twice, the generation preferred by the shared P3
 * pattern list decides which element stays. Callers select an element with SelectElementAtPos or
 * SelectSingleElement and then read it through the SelectedElement* properties, which need a
 * successful selection first. The pattern list and the group names used by SelectedElementSerie
 * are static and shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using Microsoft.Win32;

namespace DtmDevicesAdditional
{
  public class DeviceDocument
  {
    protected XmlDocument devdoc;
    protected XmlElement selectedElement;
    /// <summary>
    /// alElements and scElements are index-aligned: scElements[i] is the Name of alElements[i], and
    /// no name occurs twice.
    /// </summary>
    protected ArrayList alElements;
    protected StringCollection scElements;

    /// <summary>
    /// Loaded once per process by the first instance; later instances reuse it whatever vendor id
    /// they were created with.
    /// </summary>
    protected static StringCollection P3PreferedItems = null;
    protected static string sGateways, sDrivers;
    /// <summary>
    /// Display names for series groups; they stay null until a caller sets them through the static
    /// properties.
    /// </summary>
    protected static string sSerie60, sSerie40, sProtrac, sSerie10, sAura;
    protected string dtmVendorId = "ZALVAREN";

    public DeviceDocument (string newDtmVendorId)
    {
      Debug.WriteLine ("+DeviceDocument", "DeviceDocument");
      dtmVendorId = newDtmVendorId;
      devdoc = new XmlDocument ();
      alElements = new ArrayList ();
      scElements = new StringCollection ();
      GenerateP3PreferedItems ();
      Debug.WriteLine ("-DeviceDocument", "DeviceDocument");
    }

    /// <summary>
    /// A missing file throws from the StreamReader, which is outside the try. XML that fails to
    /// load or lacks the expected structure is only logged and leaves the document with no
    /// elements, so every SelectElementAtPos call returns false.
    /// </summary>
    public DeviceDocument (string sFileName, string newDtmVendorId)
    {
      Debug.WriteLine ("+DeviceDocument", "DeviceDocument");
      dtmVendorId = newDtmVendorId;
      devdoc = new XmlDocument ();
      alElements = new ArrayList ();
      scElements = new StringCollection ();
      GenerateP3PreferedItems ();
      using (StreamReader sr = new StreamReader (sFileName, Encoding.UTF8))
      {
        using (XmlTextReader xmlReader = new XmlTextReader (sr))
        {
          try
          {
            devdoc.Load (xmlReader);
            ReadAllElements ();
          }
          catch (Exception ex)
          {
            Debug.WriteLine ("DeviceDocument Error: " + ex.Message, "DeviceDocument");
          }
        }
      }
      Debug.WriteLine ("-DeviceDocument", "DeviceDocument");
    }

    /// <summary>
    /// Reads the preferred-items file from a folder named by the vendor id under the common
    /// application data folder. If the file is missing, it creates the folder and writes the file
    /// with a single default pattern. Errors while creating or saving are only traced, so the
    /// in-memory default still applies. The file has a P3PreferedItems root with one P3PreferedItem
    /// element per entry, the entry held in its Item attribute.
    /// </summary>
    protected void GenerateP3PreferedItems ()
    {
      Debug.WriteLine ("+GenerateP3PreferedItems", "DeviceDocument");

      if (P3PreferedItems == null)
      {
        P3PreferedItems = new StringCollection ();

        string sCommonAppData = Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData);
        string sPathV2 = Path.Combine (sCommonAppData, dtmVendorId);
        string sP3PreferedItemsFile = Path.Combine (sPathV2, "P3PreferedItems.xml");

        XmlDocument xmlDoc = new XmlDocument ();

        if (!File.Exists (sP3PreferedItemsFile))
        {
          if(!Directory.Exists(sPathV2))
          {
            try 
            {
              Directory.CreateDirectory (sPathV2);
            }
            catch (Exception ex)
            {
              Trace.WriteLine ("#GenerateP3PreferedItems Error: " + ex.Message, "DeviceDocument");
            }
          }

          P3PreferedItems.Add ("VEGAPULS*");

          XmlElement xmlRoot = xmlDoc.CreateElement ("P3PreferedItems");
          xmlDoc.AppendChild (xmlRoot);

          foreach (string sItem in P3PreferedItems)
          {
            XmlElement xmlChild = xmlDoc.CreateElement ("P3PreferedItem");
            xmlChild.SetAttribute ("Item", sItem);
            xmlRoot.AppendChild (xmlChild);
          }
          try
          {
            xmlDoc.Save (sP3PreferedItemsFile);
          }
          catch (Exception ex)
          {
            Trace.WriteLine ("#GenerateP3PreferedItems Error: " + ex.Message, "DeviceDocument");
          }
        }
        else
        {
          xmlDoc.Load (sP3PreferedItemsFile);

          XmlElement xmlRoot = (XmlElement)xmlDoc.SelectSingleNode ("P3PreferedItems");
          for (XmlElement xmlChild = (XmlElement)xmlRoot.FirstChild; xmlChild != null; xmlChild = (XmlElement)xmlChild.NextSibling)
          {
            string sItem = xmlChild.GetAttribute ("Item");
            P3PreferedItems.Add (sItem);
          }
        }
      }
      Debug.WriteLine ("-GenerateP3PreferedItems", "DeviceDocument");
    }

    /// <summary>
    /// Returns an empty string after saving, or an error message without saving when the file is
    /// marked read-only. The file must already exist, since its attributes are read first.
    /// </summary>
    public virtual string Write (string sFileName)
    {
      string sError = "";
      FileAttributes fa = File.GetAttributes (sFileName);
      if ((fa & FileAttributes.ReadOnly) == 0)
      {
        devdoc.Save (sFileName);
      }
      else
      {
        sError = string.Format ("Error while saving file {0}", sFileName);
      }
      return (sError);
    }

    /// <summary>
    /// Elements with BuildDevice="false" are ignored. The first element of each name is stored; a
    /// later one with the same name replaces it only if its Generation equals the preferred
    /// generation. That generation is P3 when the name is listed exactly or matches a pattern, and
    /// P2 otherwise. If neither element carries the preferred generation, the first one stays.
    /// </summary>
    protected void ReadAllElements ()
    {
      SelectedElement = null;
      XmlNodeList xnl = getNodesFromDoc (devdoc);
      foreach (XmlElement xelem in xnl)
      {
        if (xelem.GetAttribute ("BuildDevice") == "false")
          continue;

        string sElement = xelem.GetAttribute ("Name");

        int iPos = scElements.IndexOf (sElement);
        if (iPos == -1) // not in Collection
        {
          scElements.Add (sElement);
          alElements.Add (xelem);
        }
        else
        {
          // Mehrere Einträge vorhanden 
          // P3 soll bevorzugt werden

          XmlElement xeItemP2 = xelem;
          // Despite their names, after the choice below xeItemP3 holds the element kept in the
          // list and xeItemP2 the one dropped.
          XmlElement xeItemP3 = (XmlElement)alElements [iPos];

          string sGenerationPrefered = "P2";
          if (P3PreferedItems.Contains (sElement))
            sGenerationPrefered = "P3";

          // Wildcard match: the pattern is split at '*' and each part must be found in order; the
          // first part must start the name and a non-empty last part must end it. Example: pattern
          // "A*61" against "ABC 61" finds "A" at 0, then "61" at 4, and 4 equals 6 - 2, so it
          // matches. "AB*" ends in an empty part and matches any name that starts with "AB".
          foreach (string sPattern in P3PreferedItems)
          {
            bool bRet = true;
            int iOffset = 0;
            string [] sParts = sPattern.Split (new char [] { '*' });
            for(int j=0; j<sParts.Length; j++)
            {
              string sPart = sParts[j];
              iOffset = sElement.IndexOf (sPart, iOffset);
              if (iOffset == -1
                || (j==0 && iOffset != 0)
                || (sPart != "" && j == sParts.Length-1 && iOffset != (sElement.Length - sPart.Length)))
              {
                bRet = false;
                break;
              }
              iOffset += sPart.Length;
            }
            if(bRet)
            {
              sGenerationPrefered = "P3";
              break;
            }
          }
          if (xelem.GetAttribute ("Generation") == sGenerationPrefered)
          {
            xeItemP3 = xelem;
            xeItemP2 = (XmlElement)alElements [iPos];
            alElements [iPos] = xeItemP3; // P3-Item eintragen
          }
          else
          {
            xeItemP3 = (XmlElement)alElements [iPos]; // P3-Item aus Collection holen
            xeItemP2 = xelem; // P2-Item aus xml holen
          }

          // wenn P2-Item das Flag "Enabled" hat setze das Flag im P3-Item auch
          if (xeItemP2.GetAttribute ("Enabled") == "true")
          {
            xeItemP3.SetAttribute ("Enabled", "true");

            xeItemP2.SetAttribute ("Enabled", "false");
          }
        }
      }
    }

    /// <summary>
    /// Returns null when the DeviceTypeInfos or Items node is missing; the exception this causes is
    /// traced together with all its inner exceptions.
    /// </summary>
    protected System.Xml.XmlNodeList getNodesFromDoc (System.Xml.XmlDocument doc)
    {
      XmlNodeList liste = null;
      try
      {
        XmlNode deviceTypeInfos = doc.SelectSingleNode ("DeviceTypeInfos");
        XmlNode items = deviceTypeInfos.SelectSingleNode ("Items");
        liste = items.SelectNodes ("DeviceTypeInfo");
      }
      catch (Exception ex)
      {
        Trace.WriteLine (ex.Message + "\n" + ex.StackTrace, ex.Source);
        while (ex.InnerException != null)
        {
          ex = ex.InnerException;
          Trace.WriteLine (ex.Message + "\n" + ex.StackTrace, ex.Source);
        }
      }
      return (liste);
    }

    /// <summary>
    /// Looks the name up by exact match; an unknown name clears the selection.
    /// </summary>
    public virtual bool SelectSingleElement (string sElement)
    {
      int iPos = scElements.IndexOf (sElement);
      if (iPos >= 0)
        selectedElement = (XmlElement)alElements [iPos];
      else
        selectedElement = null;
      return (selectedElement != null);
    }

    /// <summary>
    /// An index outside the list clears the selection and returns false, which lets callers loop
    /// with an increasing index until it fails.
    /// </summary>
    public virtual bool SelectElementAtPos (int iPos)
    {
      if (iPos >= 0 && iPos < alElements.Count)
        selectedElement = (XmlElement)alElements [iPos];
      else
        selectedElement = null;
      return (selectedElement != null);
    }

    public virtual XmlElement SelectedElement
    {
      get { return (selectedElement); }
      set { selectedElement = value; }
    }

    /// <summary>
    /// Reads "true" case-insensitively; writes "true" or "false".
    /// </summary>
    public virtual bool SelectedElementEnabled
    {
      get { return (selectedElement.GetAttribute ("Enabled").ToLower () == "true"); }
      set { selectedElement.SetAttribute ("Enabled", value.ToString ().ToLower ()); }
    }

    public virtual string SelectedElementName
    {
      get { return (selectedElement.GetAttribute ("Name")); }
    }

    /// <summary>
    /// Drops the first three characters, e.g. "ABC123" gives "123"; a SubDeviceType shorter than
    /// three characters makes Remove throw.
    /// </summary>
    public virtual string SelectedElementID
    {
      get { return (selectedElement.GetAttribute ("SubDeviceType").Remove (0, 3)); }
    }

    /// <summary>
    /// Maps the FF, PB and MODBUS_SL codes to display names and passes other codes through
    /// unchanged; for the listed FunctionNamespace values the result is always empty.
    /// </summary>
    public virtual string SelectedElementFieldbusInterface
    {
      get
      {
        string sFieldbus = selectedElement.GetAttribute ("FieldbusInterface");
        switch (sFieldbus)
        {
          case "FF":
            sFieldbus = "FF (Foundation Fieldbus)" ;
            break;
          case "PB":
            sFieldbus = "Profibus";
            break;
          case "MODBUS_SL":
            sFieldbus = "Modbus";
            break;
        }

        switch (selectedElement.GetAttribute ("FunctionNamespace").ToLowerInvariant())
        {
          case "point2x":
          case "puls2x":
          case "p3bar1x":
          case "aura":
          case "pulsfa":
            sFieldbus = string.Empty;
            break;
        }

        return (sFieldbus);
      }
    }

    /// <summary>
    /// Uses the FamilyName attribute if it is set. Otherwise it takes the first word of the trimmed
    /// Name, unless that word equals the vendor id or the other fixed word (compared
    /// case-insensitively), in which case it returns an empty string.
    /// </summary>
    public virtual string SelectedElementFamilyName
    {
      get
      {
        string sFamilyName = selectedElement.GetAttribute ("FamilyName");
        if (sFamilyName != "")
        {
          return (sFamilyName);
        }
        else
        {
          string [] sFullName = selectedElement.GetAttribute ("Name").Trim ().Split (new char [] { ' ' }, 3);
          if (sFullName.Length >= 1)
          {
            if (sFullName [0].ToLowerInvariant () != dtmVendorId.ToLowerInvariant ()
                && sFullName [0].ToLowerInvariant () != "vegaconnect")
              return (sFullName [0]);
            else
              return ("");
          }
          else
            return ("");
        }
      }
    }

    /// <summary>
    /// Maps the lower-cased FunctionNamespace to one of the static group names. A CommChannels
    /// child marks a gateway. For a gateway that reaches the default case, a non-empty
    /// ReqProtocolsReference gives Gateways and an empty one gives Drivers, overriding the p3
    /// prefix rule. Any other keyword returns FunctionNamespace unchanged.
    /// </summary>
    public virtual string SelectedElementSerie
    {
      get
      {
        string funcNameSpace = selectedElement.GetAttribute ("FunctionNamespace");
        string keyword = funcNameSpace.ToLower (System.Globalization.CultureInfo.GetCultureInfo ("en"));
        string sSerieGruppe = funcNameSpace;
        bool isGatewayDtm = false;
        bool isDriverDtm = false;

        foreach (object child in selectedElement.ChildNodes)
        {
          XmlElement childElement = child as XmlElement;
          if (childElement != null)
          {
            if (childElement.Name == "CommChannels")
            {
              isGatewayDtm = true;
            }
          }
        }

        isDriverDtm = selectedElement.GetAttribute ("ReqProtocolsReference") != "";

        switch (keyword)
        {
          case "plics":
          case "pulsp4":
          case "swingp4":
            sSerieGruppe = Serie60;
            break;
          case "protrac":
            sSerieGruppe = Serie60;
            break;
          case "point2x":
          case "puls2x":
          case "p3bar1x":
          case "pulsfa":
            sSerieGruppe = Serie102030;
            break;
          case "aura":
            sSerieGruppe = Aura;
            break;
          default:
            if (keyword.StartsWith ("p3"))
            {
              sSerieGruppe = Serie60;
            }
            if (isGatewayDtm)
            {
              sSerieGruppe = isDriverDtm ? Gateways : Drivers;	
            }
            break;
        }
        
        return sSerieGruppe;
      }
    }

    public virtual string SelectedElementProgId
    {
      get { return (selectedElement.GetAttribute ("ProgId")); }
    }

    /// <summary>
    /// These base versions do nothing or report false; the document classes chosen in
    /// DeviceTypeInfos.ReadXml can override them.
    /// </summary>
    public virtual void AddExtentionToDeviceName (string sExt, string sGeneration)
    {
    }

    public virtual void RemoveExtentionFromDeviceName (string sExt, string sGeneration)
    {
    }

    public virtual bool HasDevicesWithNameExtention (string sExt, string sGeneration)
    {
      return (false);
    }

    static public string Gateways
    {
      set { sGateways = value; }
      get { return (sGateways); }
    }

    static public string Drivers
    {
      set { sDrivers = value; }
      get { return (sDrivers); }
    }

    static public string Serie60
    {
      set { sSerie60 = value; }
      get { return (sSerie60); }
    }

    static public string Serie4050
    {
      set { sSerie40 = value; }
      get { return (sSerie40); }
    }

    static public string Protrac
    {
      set { sProtrac = value; }
      get { return (sProtrac); }
    }
  
    static public string Serie102030
    {
      set { sSerie10 = value; }
      get { return (sSerie10); }
    }
    static public string Aura
    {
      set { sAura = value; }
      get { return (sAura); }
    }

    /// <summary>
    /// Adds or removes a category subkey under a fixed CLSID's Implemented Categories key; the
    /// presence check makes repeated calls with the same argument change nothing further. Keys are
    /// first opened read-only and reopened writable only for the change. Any exception, including
    /// one caused by a missing CLSID key, is traced and returns false.
    /// </summary>
    static public bool RegisterCAL (bool bRegisterCal)
    {
      bool bRet = false;
      try
      {
        RegistryKey regKey1 = Registry.ClassesRoot.OpenSubKey ("ClsId");
        RegistryKey regKey2 = regKey1.OpenSubKey ("{6A5817F2-5156-47DB-A0AD-53F49896621A}");
        RegistryKey regKey3 = regKey2.OpenSubKey ("Implemented Categories");

        if (bRegisterCal)
        {
          // Cal Kategorie eintragen
          if (regKey3.OpenSubKey ("{036D1490-387B-11D4-86E1-00E0987270B9}") == null)
          {
            RegistryKey regKey4 = regKey2.OpenSubKey ("Implemented Categories", true);
            regKey4.CreateSubKey ("{036D1490-387B-11D4-86E1-00E0987270B9}");
          }
        }
        else
        {
          // Cal Kategorie löschen
          if (regKey3.OpenSubKey ("{036D1490-387B-11D4-86E1-00E0987270B9}") != null)
          {
            RegistryKey regKey4 = regKey2.OpenSubKey ("Implemented Categories", true);
            regKey4.DeleteSubKey ("{036D1490-387B-11D4-86E1-00E0987270B9}");
          }
        }
        bRet = true;
      }
      catch
      {
        string sInfo = (bRegisterCal ? "Create" : "Delete") + " Registry Key failed. (\"HKCR\\ClsId\\{6A5817F2-5156-47DB-A0AD-53F49896621A}\\" +
                                                                                                        "Implemented Categories\\{036D1490-387B-11D4-86E1-00E0987270B9}\")";
        Trace.WriteLine (sInfo, "SpecialDevices");

        bRet = false;
      }
      return (bRet);
    }

  }
}
