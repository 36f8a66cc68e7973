/*
 * Supplies the default device functions of DtmMethodsBase: predicates on the context's device type
 * id, bus protocol and connection state, builders for unit, status, lock-header and summary texts,
 * and checks on whether instance data or a page's parameters differ from their default or loaded
 * state. Most members take a DtmMethodArgument: its Context gives the device type id, connection
 * and lock state, its Variables give instance data, and its Dictionary turns text ids into display
 * strings. Each function carries attributes naming a description and the variables and functions
 * it uses. Many members are virtual and return fixed values, so a derived class can replace them.
 * Change detection on pages and blocks runs through GetChangedStatusForVariable, which only ever
 * raises its two flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary 
{
  /// <summary>
  /// Base class for device specific device functions
  /// </summary>
  public partial class DtmMethodsBase : ZALVAREN.EddDtmSuite.Runtime.IFunctionCall
  {
    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("Dis82")]
    [UsedVariables()]
    [UsedFunctions()]
    public static bool IsDis82(string deviceTypeId)
    {
      // Exact, case-sensitive string comparison with no trimming, so an id with leading or
      // trailing spaces gives false; being static, it needs no context, only the raw id.
      return (deviceTypeId == "160820");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("Plicsradio")]
    [UsedVariables()]
    public bool IsPradRT(DtmMethodArgument arg)
    {
      // Matches any one of four fixed ids against the context's device type id; any other id,
      // including an empty one, gives false.
      return (arg.Context.DeviceTypeId == "170610" || arg.Context.DeviceTypeId == "170620" || arg.Context.DeviceTypeId == "170611" || arg.Context.DeviceTypeId == "170621");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("Plicsradio")]
    [UsedVariables()]
    public bool IsPradC(DtmMethodArgument arg)
    {
      // Same single-id check as IsDis82, but it reads the id from the argument's context instead
      // of a parameter.
      return (arg.Context.DeviceTypeId == "160662");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("MET")]
    [UsedVariables()]
    public bool IsMET(DtmMethodArgument arg)
    {
      // True when the context id equals any of the five listed values; the comparison is ordinal
      // and exact.
      return (arg.Context.DeviceTypeId == "160624" || arg.Context.DeviceTypeId == "160625" || arg.Context.DeviceTypeId == "160693" || arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("MET")]
    [UsedVariables()]
    public bool IsMet8xx(DtmMethodArgument arg)
    {
      // Checks the context id against six fixed values; a device can match both this set and the
      // single id in IsMet86x.
      return (arg.Context.DeviceTypeId == "162140" || arg.Context.DeviceTypeId == "162340" || arg.Context.DeviceTypeId == "162840" || arg.Context.DeviceTypeId == "162160" || arg.Context.DeviceTypeId == "162360" || arg.Context.DeviceTypeId == "162860");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("VEGAMET 861, VEGAMET 862")]
    [UsedVariables()]
    public bool IsMet86x(DtmMethodArgument arg)
    {
      // Only this one id is accepted here; the check uses the context id, not the instance data.
      return (arg.Context.DeviceTypeId == "162860");
    }
    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("VEGAMET 861, VEGAMET 862")]
    [UsedVariables()]
    public bool IsMet862(DtmMethodArgument arg)
    {
      // Reads the instance variable DeviceType instead of the context id, so it depends on
      // instance data being present; when the variable is missing, the default "0" is compared and
      // the result is false.
      return arg.Variables.GetVariableOrDefault("DeviceType", "0").ValueStr == "2862";
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("PlicsMobile")]
    [UsedVariables()]
    public bool IsPlicsMobile(DtmMethodArgument arg)
    {
      // Two accepted ids, combined with a logical OR.
      return ((arg.Context.DeviceTypeId == "160761") || (arg.Context.DeviceTypeId == "160762"));
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("PlicsMobile 2")]
    [UsedVariables()]
    public bool IsPlicsMobile2(DtmMethodArgument arg)
    {
      // Instance variant that takes the id from arg.Context; the static overload below does the
      // same comparison on a caller-supplied id.
      return (arg.Context.DeviceTypeId == "160763");
    }

    /// <summary>
    /// Abfrage Device Type
    /// </summary>
    [DtmFunctionAttribute("PlicsMobile 2")]
    [UsedVariables()]
    public static bool IsPlicsMobile2(string id)
    {
      // Static overload for callers that hold only the id string, for example before an argument
      // object exists.
      return (id == "160763");
    }

    /// <summary>
    /// Abfrage Online-Verbindung via Hart
    /// </summary>
    [DtmFunctionAttribute("Online-Verbindung via HART Bus")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsConnectedViaHart(DtmMethodArgument arg)
    {
      // Compares the enum in the context; any other protocol, or no fieldbus connection, gives
      // false.
      return arg.Context.ConnectedViaFieldbus == DtmContext.FieldbusProtocols.HART;
    }

    /// <summary>
    /// Abfrage Online-Verbindung via Modbus
    /// </summary>
    [DtmFunctionAttribute("Online-Verbindung via Modbus")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsConnectedViaModbus(DtmMethodArgument arg)
    {
      // Same check as IsConnectedViaHart, against the MODBUS value.
      return arg.Context.ConnectedViaFieldbus == DtmContext.FieldbusProtocols.MODBUS;
    }

    /// <summary>
    /// Seitenname ist EB oder AB-Seite
    /// </summary>
    [DtmFunctionAttribute("Eine EB/AB-Seite im Assistententen")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual bool IsBlockPageName(string pageName)
    {
      // Base behaviour: no page name is treated as a block page, whatever string is passed.
      return false;
    }
    
    /// <summary>
    /// Prüft ob der Detailstatus im Geräte-Ausführungs-Array gültig ist.
    /// In der Basisimplementierung wird immer true zurückgegeben.
    /// </summary>
    /// <param name="detailedState">Bei Messsiignal: 807 bis 819, bei Schaltsignal: 807, 808, 815 (wird immer als String übergeben)</param>
    /// <returns>immer true</returns>
    [DtmFunctionAttribute("Ist der Detailstatus für die jeweilige Geräteausführung gültig?")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual bool IsValidMetrologieStateNo(DtmMethodArgument arg, string detailedState)
    {
      // The state number is not inspected at all here; a derived class can override the method to
      // restrict it.
      return true;
    }

    /// <summary>
    /// Builds the list of device type ids a saved dataset may be restored into; by default only the
    /// device's own id.
    /// </summary>
    [DtmFunctionAttribute("Liste der möglichen Geräte, die importiert werden können")]
    [UsedVariables("DeviceType")]
    [UsedFunctions()]
    public virtual List<string> RestoreCompatibleDevTypes(DtmMethodArgument arg)
    {
      // An empty list is returned when neither DeviceType nor DeviceTypeId exists in the instance
      // data.
      List<string> list = new List<string>();

      // DeviceType takes precedence; DeviceTypeId is only consulted when DeviceType is absent, so
      // the list never holds more than one entry.
      if (arg.Variables.Exists("DeviceType"))
      {
        // The value goes through ValueInt and back to a string, so the list entry is the integer
        // form of the variable rather than its raw text.
        int id = arg.Variables.GetVariable("DeviceType").ValueInt;
        list.Add(id.ToString());
      }
      else if (arg.Variables.Exists("DeviceTypeId"))
      {
        int id = arg.Variables.GetVariable("DeviceTypeId").ValueInt;
        list.Add(id.ToString());
      }
      return list;
    }

    [DtmFunctionAttribute("SubDeviceIds und Gerätename für die Auswahl der möglichen Geräte, die importiert werden können")]
    [UsedVariables("SubDeviceType,DeviceName")]
    [UsedFunctions()]
    public virtual List<KeyValuePair<string, string>> RestorePossibleCompatibleSubDeviceTypesAndDeviceName(DtmMethodArgument arg)
    {
      // Builds a display name by stripping bus and series suffixes from DeviceName and pairs it
      // with SubDeviceType as key; GetVariable is expected to find both variables.
      string j = arg.Variables.GetVariable("DeviceName").ValueStr;
      // Order matters: " HART SIL" is removed before " HART", otherwise " SIL" would be left
      // behind on such names.
      j = j.Replace(" HART SIL", "");
      j = j.Replace(" HART", "");
      j = j.Replace(" FF", "");
      j = j.Replace(" Profibus", "");
      j = j.Replace(" Modbus", "");
      j = j.Replace(" SDI", "");
      // "0 series" is removed before " series", which also eats a trailing zero: "Sensor 60
      // series" becomes "Sensor 6", while "Sensor 6 series" also becomes "Sensor 6".
      j = j.Replace("0 series", "");
      j = j.Replace(" series", "");

      // Key is the raw SubDeviceType string and value is the shortened device name.
      KeyValuePair<string, string> subDeviceInfo = new KeyValuePair<string, string>(arg.Variables.GetVariable("SubDeviceType").ValueStr, j);

      // Always a single-element list in the base implementation.
      List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

      list.Add(subDeviceInfo);

      return list;
    }

    /// <summary>
    /// Derives the default bus address string from the bus type encoded in the context's device
    /// type id.
    /// </summary>
    [DtmFunctionAttribute("Default TargetAddress")]
    [UsedVariables()]
    [UsedFunctions()]
    public string DefaultTargetAddress(DtmMethodArgument arg)
    {
      // ZalvarenSubDeviceId parses the context id; only its BusType is used here.
      ZalvarenSubDeviceId idc = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
      ZalvarenSubDeviceId.BusTypes bus = idc.BusType;
      // Any bus type not handled below, including one that decodes to no known value, falls to the
      // default "0".
      string rc = "0";
      switch (bus)
      {
        case ZalvarenSubDeviceId.BusTypes.pb:
          rc = "126";
          break;

        case ZalvarenSubDeviceId.BusTypes.ff:
          rc = "(0,247,0)";
          break;

        case ZalvarenSubDeviceId.BusTypes.modbus:
          rc = "246";
          break;

        // These three bus types share an empty string as their default address.
        case ZalvarenSubDeviceId.BusTypes.sdi:
        case ZalvarenSubDeviceId.BusTypes.profinet:
        case ZalvarenSubDeviceId.BusTypes.ethernet:
          rc = "";
          break;

        default:
          rc = "0";
          break;
      }
      return rc;
    }

    /// <summary>
    /// Abfrage Datensatz ist noch nicht verändert und geladen
    /// </summary>
    [DtmFunctionAttribute("Datensatz ist noch nicht verändert oder aus dem Gerät geladen worden")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsDefaultDataset(InstanceVariables devData, DtmContext context)
    {      
      // Both conditions must hold: DataSetState equal to 1 and the provisional state reporting all
      // data loaded; any other combination gives false.
      if (devData.DataSetState == 1
       && devData.ProvDataSetState == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
        return true;

      return false;
    }

    /// <summary>
    /// Abfrage Datensatz ist noch nicht verändert bis auf ausgewählte Parameter
    /// </summary>
    
    [DtmFunctionAttribute("bis auf TAG und Adresse ist Datensatz noch nicht verändert")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsDefaultDatasetOnlySelectedParametersChanged(InstanceVariables devData, DtmContext context, string[] selParameters)
    {
      // Walks the device-level variables first and returns false at the first one not in default
      // state, unless its ID is listed in selParameters.
      foreach (InstanceVariable iv in devData.Variables)
      {
        
        // Flag set when the variable's ID exactly matches an entry of selParameters; matching is
        // case-sensitive and untrimmed.
        Boolean ignorieren = false;
        
        foreach (string parameter in selParameters)      
        {
          if (parameter == iv.ID)
          {
            ignorieren = true;
            break;
          }
        }
        if (ignorieren)
          continue;

          // Only InstanceDataStatusTypes.defaultData counts as unchanged; loaded, modified or
          // invalid states all end the check with false.
          if (iv.Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
        {
          return false;
        }
      }

      // alle Blöcke prüfen
      foreach (BlockGroup group in devData.Groups)
      {
        // Block variables are checked the same way, but the skip list here is the fixed pair
        // DeviceTag and TargetAddress, not selParameters.
        foreach (var block in group.Blocks)
        {
          foreach (InstanceVariable iv in block.Variables)
          {
            if (iv.ID == "DeviceTag" || iv.ID == "TargetAddress")
              continue;

            if (iv.Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
            {
              return false;
            }
          }
        }
      }

      // Reached only if every non-skipped variable is still default; with no variables and no
      // groups the result is true.
      return true;
    }
    /// <summary>
    /// Gibt den Text der Einheitt aus.
    /// </summary>
    /// <param name="unitCode">Einheiten Code</param>
    /// <param name="unitTable">Tabellen-Typ</param>
    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public static string UnitString(string unitCode, string unitTable)
    {
      // Parses the code text and hands over to the integer overload.
      int code;

      try
      {
        // int.Parse throws on null, non-numeric or out-of-range text; every such case yields an
        // empty unit string.
        code = int.Parse(unitCode);
      }
      catch
      {
        return "";
      }

      return DtmMethodsBase.UnitString(code, unitTable);
    }

    /// <summary>
    /// Gibt den Text der Einheitt aus.
    /// </summary>
    /// <param name="unitCode">Einheiten Code</param>
    /// <param name="unitTable">Tabellen-Typ</param>
    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public static string UnitString(int unitCode, string unitTable)
    {
      // HART is the default table; only the exact, case-sensitive strings "VVO1" and "PB" select
      // another one, and any other value, including null, keeps HART.
      UnitList ul = new UnitList(UnitList.Table.HART);

      if (unitTable == "VVO1")
      {
        ul = new UnitList(UnitList.Table.VVO1);
      }

      if (unitTable == "PB")
      {
        ul = new UnitList(UnitList.Table.PB_FF);
      }

      // The lookup of the code is left entirely to UnitList.Unit.
      return ul.Unit(unitCode);
    }

    /// <summary>
    /// Gibt den Text der Einheitt aus.
    /// </summary>
    /// <param name="unitCode">Einheiten Code</param>
    /// <param name="unitTable">Tabellen-Typ</param>
    /// <param name="deviceTypeId">Für MET-Geräte wird DeviceType aus DeviceTypeId extrahiert, weil instanceVariables noch nicht geladen sind</param>
    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public static string UnitString(int unitCode, string unitTable, string deviceTypeId)
    {
      // The device type id is passed only to the HART list; when "VVO1" or "PB" is requested, the
      // replacement list is built without it.
      UnitList ul = new UnitList(UnitList.Table.HART, deviceTypeId);

      if (unitTable == "VVO1")
      {
        ul = new UnitList(UnitList.Table.VVO1);
      }

      if (unitTable == "PB")
      {
        ul = new UnitList(UnitList.Table.PB_FF);
      }

      return ul.Unit(unitCode);
    }

    /// <summary>
    /// Defaultmethode nur Tabelle aktiv, wenn LinearizationCurveType >= 128
    /// </summary>
    [DtmFunctionAttribute("gibt an welche Linearisierungskurve editiert werden kann")]
    [UsedVariables("LinearisationTypeSel,FbLinearisationTypeSel")]
    [UsedFunctions()]
    public virtual bool EditLintabEnabled(DtmMethodArgument arg)
    {
      // Stays false unless a linearisation type value of 128 or more is found; an exception also
      // leaves the value set so far.
      bool rc = false;

      try
      {
        // Block numbers of zero or below mean the device-level variable; positive numbers address
        // the FB block with that number.
        if (arg.BlockNo <= 0)
        {
          // Falls back to the alternative variable name when LinearisationTypeSel does not exist.
          InstanceVariable iv = arg.Variables.GetVariable("LinearisationTypeSel");
        
          if (iv == null)
          {
            iv = arg.Variables.GetVariable("LinarizationCurve_CurveType");
          }

          // Threshold 128: a value of 130 enables editing, 127 does not.
          if (iv != null && iv.ValueInt >= 128)
          {
            rc = true;
          }
        }
        else
        {
          // Looks up the variable inside block type "FB" with the argument's block number.
          InstanceVariable iv2 = arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.BlockNo);
         
          if (iv2 != null && iv2.ValueInt >= 128)
          {
            rc = true;
          }
        }
      }
      catch (Exception ex)
      {
        // Logs the message, then walks the argument chain to log the first missing link found; the
        // return value is not changed by this block.
        Debug.WriteLine("EditLintabEnabled Error: " + ex.Message, "DtmMethodBase");
        if (arg == null) Debug.WriteLine("EditLintabEnabled Error: arg = null", "DtmMethodBase");
        else if (arg.Variables == null) Debug.WriteLine("EditLintabEnabled Error: arg.Variables = null", "DtmMethodBase");
        else if (arg.Variables.Variables == null) Debug.WriteLine("EditLintabEnabled Error: arg.Variables.Variables = null", "DtmMethodBase");
        else if (arg.Variables.GetVariable("LinearisationTypeSel") == null) Debug.WriteLine("EditLintabEnabled Error: arg.Variables[LinearisationTypeSel] = null, " + arg.Variables.Variables.Count.ToString(), "DtmMethodBase");
        else if (arg.Variables.GetVariable("FbLinearisationTypeSel","FB",arg.BlockNo) == null) Debug.WriteLine("EditLintabEnabled Error: arg.Variables[FbLinearisationTypeSel, " + arg.BlockNo.ToString() + "] = null", "DtmMethodBase");
     }


      return rc;
    }

    /// <summary>
    /// Defaultmethode nur Tabelle aktiv, wenn LinearizationCurveType >= 128
    /// </summary>
    [DtmFunctionAttribute("gibt an ob Linearisierugsassistent ausgeführt werden kann")]
    [UsedVariables()]
    [UsedFunctions("EditLintabEnabled")]
    public virtual bool LinearizationAssistentAvailable(DtmMethodArgument arg)
    {
      // Calls through the virtual EditLintabEnabled, so an override of that method also changes
      // the result here.
      return EditLintabEnabled(arg);
    }

    /// <summary>
    /// Defaultmethode --> wird je nach device type überschrieben
    /// </summary>
    [DtmFunctionAttribute("gibt an welche Linearisierungskurve zugeordnet ist")]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    [UsedVariables()]
    [UsedFunctions()]
    public int GetAssignedLinCurve(DtmMethodArgument arg)
    {
      // Base value 0 for every device; the method is not virtual.
      return 0;
    }

    /// <summary>
    /// Abfrage online
    /// </summary>
    [DtmFunctionAttribute("DTM ist online")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsOnline(DtmMethodArgument arg)
    {
      // Only the onlineChecked state counts as online; every other connection state is treated as
      // offline by IsOffline.
      return arg.Context.ConnectionState == DtmContext.ConnectionStates.onlineChecked;
    }

    /// <summary>
    /// Abfrage offline
    /// </summary>
    [DtmFunctionAttribute("DTM ist offline")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IsOffline(DtmMethodArgument arg)
    {
      // Exact negation of IsOnline, so exactly one of the two is true for any state.
      return !(arg.Context.ConnectionState == DtmContext.ConnectionStates.onlineChecked);
    }

    /// <summary>
    /// Konstante für Wurzelknoten im Parameterbaum True
    /// </summary>
    [DtmFunctionAttribute("True")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool ConstTrue()
    {
      // Fixed value for use as a condition in the parameter tree.
      return true;
    }

    /// <summary>
    /// Konstante für Wurzelknoten im Parameterbaum False
    /// </summary>
    [DtmFunctionAttribute("False")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool ConstFalse()
    {
      return false;
    }

    /// <summary>
    /// Wurde der Wizzard-Button geklickt?
    /// </summary>
    [DtmFunctionAttribute("Wizzard-Button anzeigen (im DTM immer TRUE")]
    [UsedVariables()]
    [UsedFunctions()]
    public bool IBNwizzard()
    {
      // Always reports the wizard button as shown.
      return true;
    }

    /// <summary>
    /// Parameters of a comma separated list that are read from the device: defined in the
    /// parameter list with a TransactionName, not dynamic, and present in the instance data.
    /// With onlyNotLoaded, those whose value was already loaded from the device are left out.
    /// Returns the names comma separated, or "" when nothing is to be read.
    /// </summary>
    public string ParameterListForPage(string parameterNames, InstanceVariables devData, Parameters paramList, bool onlyNotLoaded)
    {
      // Collects qualifying names in input order; the list also serves for duplicate detection.
      List<string> names = new List<string>();
      foreach (string item in parameterNames.Split(','))
      {
        // Entries are trimmed, so "A, B" and "A,B" give the same names; an empty entry is skipped
        // because no parameter is found for it.
        string name = item.Trim();
        Parameter par = paramList.Items.GetItemByName(name);
        // Names missing from the parameter list or already collected are skipped, so "A,A,B"
        // yields "A,B".
        if (par == null || names.Contains(name)) continue;
        // A parameter must define a TransactionName property and must not be flagged Dynamic; the
        // Dynamic property defaults to false when absent.
        if (par.PropertyList.GetItemByName("TransactionName") == null || (bool)par.GetPropertyValue("Dynamic", false)) continue;
        InstanceVariable var = devData.GetVariable(name);
        if (var == null) continue;
        // With onlyNotLoaded, variables already in state allDataLoaded are dropped; any other
        // status is kept.
        if (onlyNotLoaded && var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) continue;
        names.Add(name);
      }
      // Joined without a trailing comma; no match gives "".
      return string.Join(",", names);
    }

    /// <summary>
    /// The parameters of the elements of a page (see the list variant). Each name is followed by
    /// a comma, so the lists of several pages can be joined; an unknown page gives "".
    /// Not public: device functions are looked up by name.
    /// </summary>
    internal string ParameterListForPage(string pageName, Pages pages, InstanceVariables devData, Parameters paramList, bool onlyNotLoaded)
    {
      // An unknown page name returns "" before any parameter is examined.
      Page page = pages.getPageByName(pageName);
      if (page == null) return "";
      // Element IDs are joined with commas and filtered by the public list overload.
      List<string> ids = new List<string>();
      foreach (PageElement element in page.PageElements)
        ids.Add(element.ID);
      string list = ParameterListForPage(string.Join(",", ids), devData, paramList, onlyNotLoaded);
      // Appends one trailing comma when not empty: ids "A,B" become "A,B,", so several page lists
      // can be concatenated directly.
      return list == "" ? "" : list + ",";
    }

    /// <summary>
    /// Defaultmethode für Änderungskennung mit Seitenname
    /// </summary>
    [DtmFunctionAttribute("ermittelt Änderungskennung für eine Seite im Parameterbaum")]
    [UsedVariables("FalseSignal,LinTabX,SensLinTabX,ApprovalSensLin,InpXRayAddr,InpXRayDig," +
      "InpAutostandardizeAddr,InpAutostandardizeDig,InpAutostandardizeDigVal")]
    [UsedFunctions("GetChangedStatusForVariable,GetInpAutostandardizeValName")]
    public virtual void GetChangedStatusForPage(ref bool modifed, ref bool invalid, Page pg, InstanceVariables devData, DtmContext context,
      Parameters paramList, int blockNo)
    {
      // Both flags are reset here, then only raised by the variable checks, so one changed or
      // invalid variable marks the whole page.
      modifed = false;
      invalid = false;

      foreach (PageElement pgElem in pg.PageElements)
      {
        // Null elements and elements with an empty ID have no variable to check.
        if (pgElem == null)
          continue;

        string varId = pgElem.ID;

        if (varId == "")
          continue;

        // Block type comes from the parameter's BlockType property; "none" is used when the
        // parameter is unknown or has no such property.
        string blockType = "none";
        Parameter searchParam = paramList.Items.GetItemByName(varId);
        if (searchParam != null)
        {
          blockType = (string)searchParam.GetPropertyValue("BlockType", null, null, null, "", 0, "none");
        }

        // Iterate a list of variables used on a page
        InstanceVariable var = devData.GetVariable(varId, blockType, blockNo);
        // A missing variable is passed as null and ignored by GetChangedStatusForVariable.
        GetChangedStatusForVariable(ref modifed, ref invalid, var);
      }

      // special pages
      switch (pg.Name)
      {
        // Some pages carry data not listed as page elements, so the extra variables are checked by
        // page name.
        case "StoersignalEditieren":
          GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("FalseSignal"));
          break;

        // Three table page variants share the LinTabX variable.
        case "LinearisierungTabelle":
        case "LinearisierungTabelleMetV2":
        case "LinearisierungTabellePuls2x":
          GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("LinTabX"));
          break;

        // The sensor linearisation page checks two variables, table and approval.
        case "Sensorlinearisierung":
          GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("SensLinTabX"));
          // Sonderfall: weil bei Abfrage Sensorlinearisierung die Parameter "geloesch" und "teilweise geladen" neu gesetzt werden
          GetChangedStatusForVariable(ref modifed, ref invalid, devData.GetVariable("ApprovalSensLin"));
          // Page names not listed keep only the result from their elements.
          break;
      }
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    protected void GetChangedStatusForVariable(ref bool modifed, ref bool invalid, InstanceVariable var)
    {
      // A null variable leaves both flags unchanged.
      if (var != null)
      {
        // Modified equal to 1 raises modifed; any other value leaves it as it is.
        if (var.Modified == 1)
        {
          modifed = true;
          // invalidModified status raises invalid whether or not the variable counts as modified,
          // so both branches share this test.
          if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified) invalid = true;
        }
        else
        {
          if (var.Status == InstanceVariables.InstanceDataStatusTypes.invalidModified) invalid = true;
        }
      }
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions("GetChangedStatusForVariable")]
    protected void GetChangedStatusForBlock(ref bool modifed, ref bool invalid, InstanceVariables devData, string blockType, int blockNo)
    {
      // Missing block type group or missing block number ends the check silently without touching
      // the flags.
      if (devData.Groups[blockType] == null)
        return;

      // Blocks are keyed by the block number converted to string, e.g. block 2 is found under "2".
      Block block = devData.Groups[blockType].Blocks[blockNo.ToString()];

      if (block == null)
        return;

      // Flags are not reset here, so results accumulate with whatever the caller already set.
      foreach (InstanceVariable var in block.Variables)
      {
        GetChangedStatusForVariable(ref modifed, ref invalid, var);
      }
    }


    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    public virtual bool ConfigPageVisible(DtmContext context)
    {
      // Base default: no configuration page.
      return false;
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    public virtual string ConfigPageName(DtmContext context)
    {
      // Default page name used when a derived class does not override it.
      return "Configuration";
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual string GetCompactMvDisplayName(DtmContext context)
    {
      // Fixed display name for the compact measured-value view.
      return "compactMsValDisplaySensor";
    }

    /// <summary>
    /// Den im Anzeigegerät gültigen Text für einen Wochentag holen
    /// </summary>
    /// <param name="mbWeekday">1 für Montag, 2 für Dienstag, 4 für Mittwoch, 8 für Donnerstag, 16 für Freitag, 32 für Samstag, 64 für Sonntag </param>
    /// <param name="shortName">true, wenn der Wochentage nur mit zwei Buchstaben angezeigt werden soll, ansonsten false</param>
    public static string GetWeekdayText(int mbWeekday, bool shortName, TextProvider texte)
    {

      // Only the short form is handled; with shortName false, or a value that is not one of the
      // seven single bits 1 to 64, the method returns "".
      if (shortName)
      {
        switch (mbWeekday)
        {
          // Each weekday is a single bit, so a combined mask such as 3 matches no case and yields
          // "".
          case 1:
            return texte.Text("166"); //Montag
          case 2:
            return texte.Text("167"); //Dienstag
          case 4:
            return texte.Text("168"); //Mittwoch
          case 8:
            return texte.Text("169"); // Donnerstag
          case 16:
            return texte.Text("170"); // Freitag
          case 32:
            return texte.Text("171"); // Samstag
          case 64:
            return texte.Text("172"); // Sonntag
        }
      }
      return "";
    }


    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    public virtual bool HardwareExchangeSupported(DtmContext context)
    {
      // Base default: hardware exchange is not offered.
      return false;
    }


    /// <summary>
    /// Die Werte von instanceVariables mit der unit newUnit in die neue unit umrechnen
    /// </summary>
    /// <param name="var">Die Variable mit dem Wert und Einheit, der umgerechnet werden soll</param>
    /// <param name="newUnit">Die neue Einheit</param>
    /// <param name="oldUnit">Die alte Einheit (die bereits in var enthalten ist)</param>
    /// <param name="varDensity">Die Dichte (wird nur benötigt, wenn neu oder alte unit der oil-mass Einheit entspricht.)</param>
    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions("UnitConversionTable.ConvertUnit")]
    private void changeVariableUnit(InstanceVariable var, int newUnit, int oldUnit, InstanceVariable varDensity, String dtmId)
    {
      // Parses the current text value with DoubleParse before conversion, then writes the
      // converted number back into ValueStr.
      double value = DtmMethodsBase.DoubleParse(var.ValueStr);

      // The density overload is used only when a density variable exists and its value is above 0;
      // zero or negative density falls back to the plain conversion.
      if (varDensity != null)
      {
        double density = varDensity.ValueDbl;
        if (density > 0)
          var.ValueStr = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(value, oldUnit, newUnit, density, dtmId).ToString();
        else
          var.ValueStr = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(value, oldUnit, newUnit, dtmId).ToString();
      }
      else
        var.ValueStr = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.UnitConversionTable.ConvertUnit(value, oldUnit, newUnit, dtmId).ToString();
    }


    /// <summary>
    /// Trend-Raster aus den Zeitwerten (in Sekunden) bestimmen
    /// </summary>
    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public string TrendRasterText(double raster)
    {
      // Picks the largest unit that fits: hours from 3600 s, minutes from 60 s, otherwise raw
      // seconds.
      string text = "";

      if (raster >= 3600.0)
      {
        // Math.Round rounds halves to even: 5400 s gives 1.5 and prints "2 h", 9000 s gives 2.5
        // and also prints "2 h".
        text = ((int)Math.Round(raster / 3600.0, 0)).ToString() + " h";
      }
      else
      {
        if (raster >= 60.0)
        {
          // 150 s gives 2.5 and prints "2 min"; 3599 s gives 59.98 and prints "60 min".
          text = ((int)Math.Round(raster / 60.0, 0)).ToString() + " min";
        }
        else
        {
          // Seconds are printed unrounded with the current culture, so 45.5 may appear as "45,5
          // sec".
          text = raster.ToString() + " sec";
        }
      }

      return text;
    }


    /// <summary>
    /// Header fuer Verriegeln/Entriegeln
    /// </summary>
    [DtmFunctionAttribute("Header fuer Verriegeln/Entriegeln")]
    [UsedVariables()]
    [UsedFunctions("LockHeaderTextId")]
    public String LockHeaderText(DtmMethodArgument arg)
    {
      // Resolves the id from LockHeaderTextId into display text through the argument's dictionary.
      string txt = "";
      txt =  arg.Dictionary.Text(LockHeaderTextId(arg));      
      return txt;
    }

    /// <summary>
    /// Header fuer Verriegeln/Entriegeln
    /// </summary>
    [DtmFunctionAttribute("Header fuer Verriegeln/Entriegeln")]
    [UsedVariables()]
    [UsedFunctions()]
    public String LockHeaderTextIdAction(DtmMethodArgument arg, SilFunctions.Actions action)
    {
      // Unlike LockHeaderTextId, the verifySIL state depends on the requested action here.
      string txtId = "";
      
      if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.LockStateUnknown)
      {
        txtId = "userA_sId_236";  // Unbekannt
      }
      else
      {
        if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationNotSIL)
        {
          txtId = "userA_sId_237";  // Entriegelt
        }
        else
        {
          if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL)
          {
            // During SIL verification, a lock-and-verify action shows the unlocked header; any
            // other action shows the locked one.
            if (action == SilFunctions.Actions.lockAndVerify)
              txtId = "userA_sId_237";
            else
              txtId = "userA_sId_4";
          }
          else
          {
            //verrigelt (kommt häufig vor!)
            txtId = "userA_sId_4";
          }
        }
      }
      // States other than unknown, not-SIL parameterization and verifySIL fall through to the
      // locked text id.
      return txtId;
    }

    /// <summary>
    /// Header fuer Verriegeln/Entriegeln
    /// </summary>
    [DtmFunctionAttribute("Header fuer Verriegeln/Entriegeln")]
    [UsedVariables()]
    [UsedFunctions()]
    public String LockHeaderTextId(DtmMethodArgument arg)
    {
      // Maps the lock state to a header text id without regard to any action.
      string txtId = "";

      if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.LockStateUnknown)
      {
        txtId = "userA_sId_236";  // Unbekannt
      }
      else
      {
        // verifySIL is grouped with not-SIL parameterization and gets the unlocked text id.
        if ((arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationNotSIL) || (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL))
        {
          txtId = "userA_sId_237";  // Entriegelt
        }
        else
        {
          //verrigelt 
          txtId = "userA_sId_4";
        }
      }
      // Every remaining lock state gets the locked text id.
      return txtId;
    }


    /// <summary>
    /// Header fuer Verriegeln/Entriegeln
    /// </summary>
    [DtmFunctionAttribute("Header fuer Verriegeln/Entriegeln")]
    [UsedVariables()]
    [UsedFunctions("LockHeaderInfoTextId")]
    public String LockHeaderInfoText(DtmMethodArgument arg)
    {
      // Resolves the info text id through the dictionary, just as LockHeaderText does for the
      // header.
      string txt = "";
      txt = arg.Dictionary.Text(LockHeaderInfoTextId(arg));
      return txt;
    }

    /// <summary>
    /// Header fuer Verriegeln/Entriegeln
    /// </summary>
    [DtmFunctionAttribute("Header fuer Verriegeln/Entriegeln")]
    [UsedVariables()]
    public String LockHeaderInfoTextId(DtmMethodArgument arg)
    {
      // The unknown lock state has its own text id; all other states share a second id.
      string txtId = "";

      if (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.LockStateUnknown)
      {
        txtId = "userB_sId_111006_120229";  // Parameter aendern unmöglich: nach dem Speichern SW trennen und neu verbinden!
      }
      else
      {
        if ((arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.parameterizationNotSIL) || (arg.Context.OnlineInfo.LockState == DtmContext.DeviceLockStates.verifySIL))
        {
          txtId = "userB_sId_111006_120147"; // Die Parameter koennen geaendert werden.
        }
        else
        {
          //verrigelt 
          txtId = "userB_sId_111006_120147"; // Die Parameter koennen geaendert werden.
        }
      }
      // Returns an id, not text; LockHeaderInfoText does the lookup.
      return txtId;
    }

    /// <summary>
    /// Definition von Label wie PRODUKT PZ TAG in Status/Device Description
    /// </summary>
    [DtmFunctionAttribute("")]
    [UsedVariables("DeviceName,DeviceTag,FfPdTag")]
    [UsedFunctions()]
    public virtual String SgHeaderTextCol1(int row, DtmMethodArgument arg)
    {
      // Rows other than 1, 2 and 3 return an empty string.
      string txt = "";

      switch (row)
      {
        // Row 1 is the device name from instance data.
        case 1:
          txt = arg.Variables.GetVariable("DeviceName").ValueStr;
          break;
        // Row 2 comes from the context's description text id, not from instance data.
        case 2:
          txt = arg.Dictionary.Text(arg.Context.DeviceTypeDescriptionTextId);
          break;
        case 3:
          // Row 3 is a tag; which variable holds it depends on the bus type decoded from the
          // context id.
          ZalvarenSubDeviceId ids = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
          // For FF devices, platform "P3" or the proTrac measuring type use DeviceTag; other FF
          // devices use FfPdTag.
          if (ids.BusType == ZalvarenSubDeviceId.BusTypes.ff)
          {
            if (arg.Context.Plattform == "P3" || ids.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
              txt = arg.Variables.GetVariable("DeviceTag").ValueStr;
            else
              txt = arg.Variables.GetVariable("FfPdTag").ValueStr;
          }
          else
            txt = arg.Variables.GetVariable("DeviceTag").ValueStr;
          // Non-FF bus types always use DeviceTag.
          break;
      }
      return txt;
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    public virtual String SgHeaderTextCol2(DtmMethodArgument arg)
    {
      // Base default: the second header column stays empty.
      return "";
    }


    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public String EmailSupportLabel(DtmMethodArgument arg)
    {
      // Two dictionary texts joined with a Windows line break.
      string txt = arg.Dictionary.Text("UserC_sId_220628_080221")
        + "\r\n" + arg.Dictionary.Text("UserC_sId_220922_091613");
      return txt;
    }

    /// <summary>
    /// definiert die Parameter des File-Open Dialogs für die Inbetriebnahme-Assistenten
    /// </summary>
    [DtmFunctionAttribute("definiert Parameter für File-Open Dialog für Inbetriebnahme-Assistenten")]
    [UsedVariables()]
    [UsedFunctions()]
    public FileOpenDialogInfo FileOpenDialogInfo_ServiceSupportAddFiles(DtmMethodArgument arg)
    {
      // The dialog key, a localized title, and the allowed file extensions; the list mixes lower-
      // and uppercase entries as written.
      return new FileOpenDialogInfo("ServiceSupportPicture",
        arg.Dictionary.Text("UserC_sId_220922_142931"),
        new[] { "jpg", "jpeg", "png", "bmp", "MP4", "MOV" });
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual String ResetInformationXml(String resetType, DtmContext context)
    {
      // resetType is inserted as the id attribute with block number and selection fixed to 0; for
      // "X" the result is <reset id="X" blockNr="0" blockSel="0"/>.
      string rc = String.Format("<reset id=\"{0}\" blockNr=\"0\" blockSel=\"0\"/>", resetType);
      return rc;
    }

    [DtmFunctionAttribute("")]
    [UsedVariables()]
    [UsedFunctions()]
    [ImplementationScope(ImplementationScope.Types.Intrinsic)]
    public virtual String ResetQuestionText(String resetInfo, InstanceVariables devData
      , TextProvider dictionary, DtmContext context)
    {
      // Base default: no confirmation question text.
      return "";
    }

    /// <summary>
    /// Diagnosetexte P2/P3 All-safety
    /// </summary>
    [DtmFunctionAttribute("Diagnosetexte für Gerätestatus/Messwertstatus")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual string GetStatusText(DtmMethodArgument arg, int statusNo)
    {
      // Plain "E" plus the number without padding, e.g. 42 gives "E42"; GetStatusId pads to three
      // digits instead.
      return string.Format("E{0}", statusNo);
    }


  
    /// <summary>
    /// Status-Nummer mit Kennbuchstaben (P2: immer E)
    /// </summary>
    [DtmFunctionAttribute("Status-Nummer mit Kennbuchstaben (P2: immer E)")]
    [UsedVariables()]
    [UsedFunctions()]
    public virtual string GetStatusId(DtmMethodArgument arg,int statusNo, int namurStatusNo)
    {     
      // Zero means no error and gives "OK"; others are zero-padded to three digits, so 7 gives
      // "E007" and 1234 gives "E1234". namurStatusNo is not used.
      return (statusNo == 0 ? "OK" : "E" + statusNo.ToString("000"));
    }

    /// <summary>
    /// Diagnosetexte P3 All-safety
    /// </summary>
    [DtmFunctionAttribute("Diagnosetexte für Messwertstatus P3")]
    [UsedVariables()]
    [UsedFunctions()]
    public string GetMvalStatusText(DtmMethodArgument arg, string statusNo)
    {
      // Starts at 0, so text that fails to parse is treated like status 0.
      int status = 0;
      string text = "";
      
      try
      {
        // Parse failures are swallowed on purpose; status then stays 0.
        status = Int32.Parse(statusNo);
      }
      catch { }

      // Each bit from 0x01 to 0x40 adds one text; texts appear in bit order, separated by ", ".
      if ((status & 0x01) != 0)
      {
        text = arg.Dictionary.Text("2150");
      }
      if ((status & 0x02) != 0)
      {
        // Inserts a separator only when some text is already there, e.g. status 6 gives the 0x02
        // text, ", ", then the 0x04 text.
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("userB_sId_271");
      }
      if ((status & 0x04) != 0)
      {
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("userB_sId_272");
      }
      if ((status & 0x08) != 0)
      {
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("userA_sId_166");  //Suchecho
      }
      if ((status & 0x10) != 0)
      {
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("1218");
      }
      if ((status & 0x20) != 0)
      {
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("userB_sId_515");
      }
      if ((status & 0x40) != 0)
      {
        text += text.Length > 0 ? ", " : "";
        text += arg.Dictionary.Text("userA_sId_23");
      }

      // Status 0 returns one fixed text; a value with only bits above 0x40 set, such as 128, is
      // nonzero but returns "".
      if (status == 0) return arg.Dictionary.Text("5"); else return text;
    }


  }




}
