/*
 * Builds the XML template of live values for one device view and derives a summary device status
 * from it. DynList creates a new document rooted at DynValues. It fills a fixed SB_001 block of
 * network, card, supply and time fields, a hidden DeviceStatus block, an EB_001 block of three
 * sensor text fields and an MST_001 block of six measurement fields, all with placeholder values,
 * then keeps the document and returns its XML text. UpdateDynList serializes that kept document
 * again, so DynList must run first. The static SetDeviceStatus works on any document with this
 * layout and fills DeviceStatus/STATUS from the values later written into SB_001/STATUS.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  /// <summary>
  /// Summary description for  DynVAlues.
  /// </summary>
  public class DynValuesPMobileList
  {
    // variables
    private InstanceVariables devData;
    /// <summary>
    /// Passed unchanged, together with devData, into the DtmMethodArgument that DynList builds for
    /// item index 1.
    /// </summary>
    private Parameters parList;
    private DtmContext context;
    private TextProvider dictionary;
    /// <summary>
    /// Holds the document built by the last DynList call. It is null until then, is replaced by a
    /// new document on every later call, and is the only state UpdateDynList reads.
    /// </summary>
    private XmlDocument dynVarList;

    /// <summary>
    /// Only stores the four references; no document exists until DynList runs.
    /// </summary>
    public DynValuesPMobileList(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
		{
      this.devData = devData;
      this.parList = parList;
      this.context = context;
      this.dictionary = dictionary;
		}
    /// <summary>
    /// Assignment of a dynamic field (transfer via the DynValueEvent)
    /// to an associated general function. Here, this is the GetDynValues() method.
    /// </summary>
    /// <returns></returns>
    public String DynList()
    {
      DtmMethodArgument dtmMethodArgument;
      // Looks up the method set registered for the context's function namespace; the as-cast
      // yields null instead of throwing when the result is not a MetScanPrMethods.
      MetScanPrMethods myMetscanMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
      // inialize IBardyn
      dynVarList = new XmlDocument();
      // Every later XPath in this class starts with DynValues, so the root element name must stay
      // as loaded here; both root flags start at "0".
      dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");

      // units
      UnitList units = new UnitList(2);

      //[SB_001-STATUS]
      XmlElement newField, rootNode;
      // SB_001 is appended directly under the root before any lookup, so the SelectSingleNode
      // calls that follow can find it and every SB_001 field is attached to this one element.
      newField = dynVarList.CreateElement("SB_001");
      newField.SetAttribute("enabled", "1");
      dynVarList.DocumentElement.AppendChild(newField);

      // The path is relative to the document node, so it matches SB_001 under the DynValues root.
      // Only one SB_001 exists, so this lookup, repeated before most fields below, returns the
      // same element each time.
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("STATUS");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      // SetDeviceStatus later reads the valueStr and status attributes of this STATUS element, so
      // both must exist here even though they start empty.
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      //[SB_001-SIGNAL]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("SIGNAL");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("unitCode", ""); // percent
      newField.SetAttribute("unitStr", "%");
      rootNode.AppendChild(newField);

      //[SB_001-STATISTIK]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("STATISTIK");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-NET_STATISTIK]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      // NET_STATISTIK is a grouping element with no attributes of its own; its four children carry
      // the ids 0 to 3 in the order they are appended below.
      XmlElement netElement = dynVarList.CreateElement("NET_STATISTIK");
      rootNode.AppendChild(netElement);
      newField = dynVarList.CreateElement("SMS");
      newField.SetAttribute("id", "0");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "SMS");
      netElement.AppendChild(newField);
      newField = dynVarList.CreateElement("MAIL");
      newField.SetAttribute("id", "1");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "E-Mail");
      netElement.AppendChild(newField);
      newField = dynVarList.CreateElement("WEB_VV");
      newField.SetAttribute("id", "2");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      // Label texts from the dictionary are resolved once, when DynList runs, and stay in the
      // document as fixed strings; UpdateDynList does not refresh them.
      newField.SetAttribute("label", dictionary.Text("Alex_sId_170421_131539")); // ZalvarenViewServer (un-encoded)
      netElement.AppendChild(newField);
      newField = dynVarList.CreateElement("WEB_VV_ENCODED");
      newField.SetAttribute("id", "3");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", dictionary.Text("maria_sId_51")); // ZALVAREN VIEW SERVER (encoded for numeric changes)
      netElement.AppendChild(newField);

      //[SB_001-ROAMING_ACTIVE]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("ROAMING_ACTIVE");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-NET_CONNECTION_TYPE]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("NET_CONNECTION_TYPE");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-CARD_AVAILABLE]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("CARD_AVAILABLE");
      newField.SetAttribute("enabled", "1");
      // CARD_AVAILABLE, CARD_ACTIVATED, NET_ATTACHED and NET_STATE start with "0" in both value
      // attributes, where the earlier fields start with an empty string.
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "0");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-CARD_ACTIVATED]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("CARD_ACTIVATED");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "0");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-NET_ATTACHED]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("NET_ATTACHED");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "0");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-NET_STATE]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("NET_STATE");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "0");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", "1");
      rootNode.AppendChild(newField);

      //[SB_001-PROVIDER_NAME]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("PROVIDER_NAME");
      newField.SetAttribute("enabled", "1");
      // The text fields PROVIDER_NAME, SIMCARD_ID and SIMCARD_STATIONARYDATA start with "---" in
      // both value attributes.
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", dictionary.Text("6403"));
      rootNode.AppendChild(newField);

      //[SB_001-SIMCARD-ID]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("SIMCARD_ID");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", dictionary.Text("Alex_sId_140806_143713")); // "Sim card ID"
      rootNode.AppendChild(newField);

      //[SB_001-SIMCARD-STATIONARYDATA]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("SIMCARD_STATIONARYDATA");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("label", dictionary.Text("Alex_sId_140806_143730")); // "Stationary data"
      rootNode.AppendChild(newField);

      //[SB_001-INTERNAL_VOLTAGE]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("INTERNAL_VOLTAGE");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "0");
      // Here the raw and formatted values start out different: valueStr is "0" while valueStrFm is
      // "---". Battery_Load and the time fields below follow the same pattern.
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("unitCode", "58"); // volt
      // The unit text is a literal here and for Battery_Load, not taken from the UnitList used in
      // the MST block.
      newField.SetAttribute("unitStr", "V");
      newField.SetAttribute("label", dictionary.Text("KeeperJ_sId_210224_090549")); // "Internal supply voltage
      rootNode.AppendChild(newField);

      //[SB_001-BATTERY_LOAD]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      // Battery_Load is spelled in mixed case, unlike the other element names. XML names and XPath
      // lookups are case-sensitive, so anything reading this field must use this exact spelling.
      newField = dynVarList.CreateElement("Battery_Load");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("unitCode", "57"); // percent
      newField.SetAttribute("unitStr", "%");
      newField.SetAttribute("label", dictionary.Text("alex_sId_120413_112500")); // "Battery load"
      rootNode.AppendChild(newField);

      //[SB_001-IMEI_NUMBER]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("IMEI_NUMBER");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("unitCode", "");
      newField.SetAttribute("unitStr", "");
      rootNode.AppendChild(newField);

      //[SB_001-SystemTime]
      newField = dynVarList.CreateElement("SystemTime");
      // No fresh lookup precedes SystemTime, SystemTimeDifference and OnTime. They are appended to
      // rootNode as left by the IMEI_NUMBER step, which is SB_001, so moving them after a step
      // that reassigns rootNode would change their parent. Unlike the fields above, they have no
      // enabled attribute.
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      rootNode.AppendChild(newField);

      //[SB_001-SystemTimeDifference]
      newField = dynVarList.CreateElement("SystemTimeDifference");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("timeUploadCount", "123");
      newField.SetAttribute("timeFormat", "0");
      rootNode.AppendChild(newField);

      //[SB_001-OnTime]
      newField = dynVarList.CreateElement("OnTime");
      newField.SetAttribute("valueStr", "0");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      rootNode.AppendChild(newField);

      //[SB_001-CHANGECOUNTER_EB]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("CHANGECOUNTER_EB");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);


      //[DeviceStatus]
      newField = dynVarList.CreateElement("DeviceStatus");
      // DeviceStatus and its STATUS child are the only nodes in this document created with enabled
      // set to "0".
      newField.SetAttribute("enabled", "0");
      dynVarList.DocumentElement.AppendChild(newField);

      // SetDeviceStatus finds this STATUS by the path DynValues/DeviceStatus/STATUS, so the names
      // and nesting here must match that path.
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus");
      newField = dynVarList.CreateElement("STATUS");
      newField.SetAttribute("enabled", "0");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      string memberList = "";
      string[] sensorMemberList = new string[] { };

      //[EB_001 - EB]
      rootNode = dynVarList.CreateElement("EB_001");
      // EB_001 is created and held in rootNode directly, so the three sensor text fields below
      // attach to it without a lookup.
      rootNode.SetAttribute("enabled", "1");
      dynVarList.DocumentElement.AppendChild(rootNode);

      newField = dynVarList.CreateElement("EbSensorTag");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      newField = dynVarList.CreateElement("EbSensorTypeText");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      newField = dynVarList.CreateElement("EbSensorSerialnumberText");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "---");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);


      dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, 1, parList);

      //[MST_001 - MST]
      rootNode = dynVarList.CreateElement("MST_001");
      rootNode.SetAttribute("enabled", "1");
      dynVarList.DocumentElement.AppendChild(rootNode);

      // A fixed six-member list; each name becomes one child element of MST_001, in this order.
      memberList = "MW_phys;MW_proz;MW_linproz;MW_skal;STATUS;MstSTATUS";
      sensorMemberList = memberList.Split(';');

      for (int i = 0; i < sensorMemberList.Length; i++)
      {
        // Re-fetched on each pass, but MST_001 is the only element with that name, so every member
        // lands under it.
        rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_001");
        newField = dynVarList.CreateElement(sensorMemberList[i]);
        newField.SetAttribute("enabled", "1");
        newField.SetAttribute("idx", "");
        newField.SetAttribute("valueStr", "");
        newField.SetAttribute("valueStrFm", "");
        newField.SetAttribute("status", "");
        // The switch adds unit, format and text-id attributes per member, while STATUS and
        // MstSTATUS keep only the common attributes. For example, MW_proz gets unitCode "57",
        // unitStr from units.Unit(57), formatInfo "2" and nameId "9", and MW_phys gets unitCode
        // "0", unitStr "---", formatInfo "3" and nameId "3804".
        switch (sensorMemberList[i])
        {
          case "MW_phys":
            newField.SetAttribute("unitCode", "0");
            newField.SetAttribute("unitStr", "---");
            newField.SetAttribute("formatInfo", "3");
            newField.SetAttribute("nameId", "3804");     // Measured value
            break;
          case "MW_proz":
            newField.SetAttribute("unitCode", "57");
            newField.SetAttribute("unitStr", units.Unit(57));
            newField.SetAttribute("formatInfo", "2");
            newField.SetAttribute("nameId", "9");     // Proportional value
            break;
          case "MW_linproz":
            newField.SetAttribute("unitCode", "57");
            newField.SetAttribute("unitStr", units.Unit(57));
            newField.SetAttribute("formatInfo", "2");
            newField.SetAttribute("nameId", "11");    // Lin. proportional value
            break;
          case "MW_skal":
            newField.SetAttribute("unitCode", "0"); 
            newField.SetAttribute("unitStr", "---");
            newField.SetAttribute("formatInfo", "3");
            newField.SetAttribute("nameId", "10");    // Scaled value
            break;
          case "MW_schalt":
            newField.SetAttribute("unitCode", "0");
            newField.SetAttribute("unitStr", ""); // no unit for switching state!
            break;
          case "STATUS":
            break;
          case "MstSTATUS":
            break;
        }
        rootNode.AppendChild(newField);
      }

      // Serializes the whole document, including the root element and its two flags, as one
      // string; the document itself stays in dynVarList for UpdateDynList.
      return dynVarList.InnerXml.ToString();
    }
    /// <summary>
    /// Update after transmission - not used.
    /// </summary>
    /// <param name="dynVersion"></param>
    /// <returns></returns>
    public string UpdateDynList(int dynVersion)
    {
      // Returns the stored document unchanged and does not read dynVersion. Called before DynList,
      // it throws a NullReferenceException because dynVarList is still null.
      return dynVarList.InnerXml.ToString();
    }
    /// <summary>
    /// Static, so it acts only on the document passed in and needs no instance; context is not
    /// read.
    /// </summary>
    public static void SetDeviceStatus(XmlDocument dynVarList, DtmContext context, TextProvider dictionary)
    {
      // Both lookups expect the layout DynList builds. If a document lacks either element, the
      // lookup returns null and the attribute calls below throw.
      XmlElement deviceNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/STATUS");
      XmlElement sbNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");

      // Only a status attribute of exactly "0" enters this branch; any other text, including the
      // empty placeholder, resets the device status to "0" and "---".
      if (sbNode.GetAttribute("status") == "0") // invalid; valid in case device stopped and independent sensor datas are asked
      {
        // int.Parse throws on an empty or non-numeric valueStr, so this value must already be
        // filled with an integer when status is "0".
        int sensorMeldeStatus = int.Parse(sbNode.GetAttribute("valueStr"));
        if (sensorMeldeStatus == 0)
        {
          // A code of zero takes the dictionary text with id "5" as its formatted value and forces
          // the raw value to "0".
          deviceNode.SetAttribute("valueStrFm", dictionary.Text("5"));
          deviceNode.SetAttribute("valueStr", "0");
        }
        else
        {
          deviceNode.SetAttribute("valueStr", sbNode.GetAttribute("valueStr"));
          // Other codes are shown as E plus the code padded to at least three digits: 7 becomes
          // "E007" and 123 stays "E123", while valueStr keeps the raw text.
          deviceNode.SetAttribute("valueStrFm", "E" + sensorMeldeStatus.ToString("000"));
        }
      }
      else
      {
        deviceNode.SetAttribute("valueStr", "0");
        deviceNode.SetAttribute("valueStrFm", "---");
      }
    }
  }
}
