/*
 * Builds the live-value XML template for a device view whose blocks depend on the device type and
 * on which measuring items are active, and derives a summary device status. DynList adds fixed
 * SB_001 and hidden DeviceStatus blocks, asks MetScanPrMethods which of items 1 to 3 get EB blocks
 * and which of items 1 to MaxMstCount get MST blocks, picks MST members by device type, and adds
 * AB and PB blocks for two types. The static SetDeviceStatus fills DeviceStatus/STATUS from
 * SB_001/STATUS or from the first erroneous MST block.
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
  public class DynValuesPradList
  {
    // variables
    private InstanceVariables devData;
    private Parameters parList;
    private DtmContext context;
    private TextProvider dictionary;
    /// <summary>
    /// Document from the last DynList call; it is null before the first call and is the only state
    /// UpdateDynList reads.
    /// </summary>
    private XmlDocument dynVarList;

    /// <summary>
    /// Only stores the four references; no document exists until DynList runs.
    /// </summary>
    public DynValuesPradList(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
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
      MetScanPrMethods myMetscanMethods;
      // inialize IBardyn
      dynVarList = new XmlDocument();
      dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
      XmlElement newField, rootNode;
      // Reused for two purposes: as the variable group name for the EB and PB lookups ("EB", "PB")
      // and as the semicolon-separated member list of each MST block.
      string memberList = "";

      // The result is used without a null check in both item loops below, so the function
      // namespace must resolve to a MetScanPrMethods or DynList throws.
      myMetscanMethods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
      UnitList units = new UnitList(2);

      //[SB_001-STATUS]
      newField = dynVarList.CreateElement("SB_001");
      newField.SetAttribute("enabled", "1");
      dynVarList.DocumentElement.AppendChild(newField);

      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("STATUS");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      //[SB_001-SIGNAL]
      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
      newField = dynVarList.CreateElement("SIGNAL");
      newField.SetAttribute("enabled", "1");
      newField.SetAttribute("idx", "");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      newField.SetAttribute("unitCode", "");
      newField.SetAttribute("unitStr", "");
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
      // DeviceStatus and its STATUS child start disabled; SetDeviceStatus finds the child by the
      // path DynValues/DeviceStatus/STATUS.
      newField.SetAttribute("enabled", "0");
      dynVarList.DocumentElement.AppendChild(newField);

      rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus");
      newField = dynVarList.CreateElement("STATUS");
      newField.SetAttribute("enabled", "0");
      newField.SetAttribute("valueStr", "");
      newField.SetAttribute("valueStrFm", "---");
      newField.SetAttribute("status", "");
      newField.SetAttribute("nameId", "");
      rootNode.AppendChild(newField);

      memberList = "EB";
      // Only items 1 to 3 are checked; each active item that passes the two skips below yields one
      // EB block.
      for (int i = 1; i <= 3; i++)
      {
        // A fresh argument per item carries the item index i into IsMstActive and into the later
        // variable lookups.
        dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, i, parList);
        if (myMetscanMethods.IsMstActive(dtmMethodArgument))
        {

          // For display change in the Pactware, detector 3 has to be adapted for individual devices.
          // If Detector 3 is not used as a limit switch, it must not be displayed in the view for the 170620
          if (dtmMethodArgument.Context.DeviceTypeId == "170620")
            if (i == 3)
            {
              // For type 170620, item 3 is skipped when Input3Selection is 13. The variable must
              // exist for that type, because ValueInt is read without a null check.
              if (dtmMethodArgument.Variables.GetVariable("Input3Selection").ValueInt == 13)
                continue;
            }

          // Maps the item index to its EB block number for this device type. The block number, not
          // i, names the element and selects the variables; for example, block 2 gives EB_002.
          int blockNo = myMetscanMethods.BlockNoFromItemNo(i, "EB", "", dtmMethodArgument.Context.DeviceTypeId);
          // Items whose EB block has no EbType variable in the EB group are skipped and get no
          // element.
          if (devData.GetVariable("EbType", memberList, blockNo) == null) continue;
          // A single member, so each EB block holds only STATISTIK.
          string ebMemberList = "STATISTIK";
          // Sensor
          rootNode = dynVarList.CreateElement("EB_" + blockNo.ToString("000"));
          rootNode.SetAttribute("enabled", "1");
          dynVarList.DocumentElement.AppendChild(rootNode);
          string[] sensorMemberList = ebMemberList.Split(';');

          for (int j = 0; j < sensorMemberList.Length; j++)
          {
            // If two items mapped to the same block number, this lookup would return the first EB
            // element of that name and attach the member there.
            rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/EB_" + blockNo.ToString("000"));
            newField = dynVarList.CreateElement(sensorMemberList[j]);
            // The label keeps the item index i, which can differ from the block number in the
            // element name.
            newField.SetAttribute("label", i.ToString());
            newField.SetAttribute("enabled", "1");
            newField.SetAttribute("idx", "");
            newField.SetAttribute("valueStr", "");
            newField.SetAttribute("valueStrFm", "---");
            newField.SetAttribute("status", "");
            newField.SetAttribute("nameId", "");
            newField.SetAttribute("unitCode", "");
            newField.SetAttribute("unitStr", "");
            rootNode.AppendChild(newField);
          }
        }
      }


      #region "Mst"
      memberList = "FB";
      // The bound is read from MaxMstCount on every pass; a value of 0 or less creates no MST
      // block.
      for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
      {
        dtmMethodArgument = new DtmMethodArgument(devData, context, dictionary, i, parList);
        // Inactive items are skipped, so MST numbers can have gaps, for example MST_001 and
        // MST_003 without MST_002.
        if (myMetscanMethods.IsMstActive(dtmMethodArgument) ) 
        {
          // Sensor
          rootNode = dynVarList.CreateElement("MST_" + i.ToString("000"));
          rootNode.SetAttribute("enabled", "1");
          dynVarList.DocumentElement.AppendChild(rootNode);

          // This is the default member set for any device type the switch does not list, and the
          // only set that combines the measured values with MW_schalt.
          memberList = "MW_phys;MW_proz;MW_linproz;MW_skal;MW_schalt;STATUS;MstSTATUS"; // maxreached..., min..., maxvalue, minvalue
          switch (context.DeviceTypeId)
          {
            // Types 160662, 170610 and 170620 split by item: items 1 to 3 get the measured-value
            // members, while items 4 and above get only MW_schalt and the two status fields.
            case "160662":
              // check connected detector
              if (i < 4)
                memberList = "MW_phys;MW_proz;MW_linproz;MW_skal;STATUS;MstSTATUS"; // maxreached..., min..., maxvalue, minvalue
              else
                memberList = "MW_schalt;STATUS;MstSTATUS";
              break;
            case "170610":
            case "170620":
              if (i < 4)
                memberList = "MW_phys;MW_proz;MW_linproz;MW_skal;STATUS;MstSTATUS"; // maxreached..., min..., maxvalue, minvalue
              else
                memberList = "MW_schalt;STATUS;MstSTATUS";
              break;
            case "160611":
              memberList = "MW_phys;MW_proz;MW_linproz;MW_skal;STATUS;MstSTATUS"; // maxreached..., min..., maxvalue, minvalue
              break;
            // For 160621 an MST block holds only the two status members.
            case "160621":
              // MP, no measurand
              memberList = "STATUS;MstSTATUS"; // maxreached..., min..., maxvalue, minvalue
              break;
          }
          string[] sensorMemberList = memberList.Split(';');
          for (int j = 0; j < sensorMemberList.Length; j++)
          {
            rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_" + i.ToString("000"));
            newField = dynVarList.CreateElement(sensorMemberList[j]);
            newField.SetAttribute("enabled", "1");
            newField.SetAttribute("idx", "");
            newField.SetAttribute("valueStr", "");
            newField.SetAttribute("valueStrFm", "");
            newField.SetAttribute("status", "");
            // MW_phys and MW_skal get only a nameId. The two percentage members get unit 57, its
            // UnitList text, formatInfo "2" and a nameId. MW_schalt gets unitCode "0" and an empty
            // unit text, and the status members keep only the common attributes.
            switch (sensorMemberList[j])
            {
              case "MW_phys":
                newField.SetAttribute("nameId", "3804");    // Measured value phys
                break;
              case "MW_proz":
                newField.SetAttribute("unitCode", "57");
                newField.SetAttribute("unitStr", units.Unit(57));
                newField.SetAttribute("formatInfo", "2");
                newField.SetAttribute("nameId", "9");    // Proportional value
                break;
              case "MW_linproz":
                newField.SetAttribute("unitCode", "57");
                newField.SetAttribute("unitStr", units.Unit(57));
                newField.SetAttribute("formatInfo", "2");
                newField.SetAttribute("nameId", "11");   // Lin. proportional value
                break;
              case "MW_skal":
                newField.SetAttribute("nameId", "10");   // Scaled value
                break;
              case "MW_schalt":
                newField.SetAttribute("unitCode", "0");
                newField.SetAttribute("unitStr", ""); // no unit for switching state!
                break;
              case "STATUS":
                break;
              case "MstSTATUS":
                break;
              case "SensorSTATUS":
                newField.SetAttribute("nameId", "alex_sId_121022_162704");  // sensor status
                break;
            }
            rootNode.AppendChild(newField);
          }
        }
      }
      #endregion



      // Only type 170611 gets AB_002, holding an MW_phys in mA and a STATUS, each starting with
      // valueStr "0" and valueStrFm "---".
      if (context.DeviceTypeId == "170611") // PR
      {
        // Analog AB_2
        XmlElement prRootNodeAb2;
        prRootNodeAb2 = dynVarList.CreateElement("AB_002");
        prRootNodeAb2.SetAttribute("enabled", "1");
        dynVarList.DocumentElement.AppendChild(prRootNodeAb2);

        newField = dynVarList.CreateElement("MW_phys");
        newField.SetAttribute("enabled", "1");
        newField.SetAttribute("idx", "");
        newField.SetAttribute("valueStr", "0");
        newField.SetAttribute("valueStrFm", "---");
        newField.SetAttribute("status", "");
        newField.SetAttribute("nameId", "");
        newField.SetAttribute("unitCode", "39");
        newField.SetAttribute("unitStr", "mA");
        prRootNodeAb2.AppendChild(newField);

        newField = dynVarList.CreateElement("STATUS");
        newField.SetAttribute("enabled", "1");
        newField.SetAttribute("idx", "");
        newField.SetAttribute("valueStr", "0");
        newField.SetAttribute("valueStrFm", "---");
        newField.SetAttribute("status", "");
        newField.SetAttribute("nameId", "");
        prRootNodeAb2.AppendChild(newField);

      }

      // Type 160662 additionally gets AB blocks 1 to 4 and 8 to 10 plus six PB blocks.
      if (context.DeviceTypeId == "160662") // PCT
      {
        // ab7: break
        for (int i = 1; i <= 10; i++)
        {
          string rootName = "AB_" + i.ToString("000");
          string members = "";
          // Cases 5 to 7 match nothing and leave members empty, so AB_005 to AB_007 are not
          // created. The members check below then stops the loop from adding fields to an element
          // left over from an earlier pass.
          switch (i)
          {
            case 1:
              rootNode = dynVarList.CreateElement(rootName);
              rootNode.SetAttribute("enabled", "1");
              dynVarList.DocumentElement.AppendChild(rootNode);
              members = "MW_schalt;STATUS";
              break;
            case 2:
            case 3:
            case 4:
              rootNode = dynVarList.CreateElement(rootName);
              rootNode.SetAttribute("enabled", "1");
              dynVarList.DocumentElement.AppendChild(rootNode);
              members = "MW_phys;STATUS";
              break;
            case 8:
            case 9:
            case 10:
              rootNode = dynVarList.CreateElement(rootName);
              rootNode.SetAttribute("enabled", "1");
              dynVarList.DocumentElement.AppendChild(rootNode);
              members = "MW_schalt;STATUS";
              break;
          }
          if (members != "")
          {
            string[] sensorMemberList = members.Split(';');
            for (int j = 0; j < sensorMemberList.Length; j++)
            {
              // Finds the AB element created in this pass by its name.
              rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/" + rootName);
              newField = dynVarList.CreateElement(sensorMemberList[j]);
              newField.SetAttribute("enabled", "1");
              newField.SetAttribute("idx", "");
              newField.SetAttribute("valueStr", "");
              newField.SetAttribute("valueStrFm", "");
              newField.SetAttribute("status", "");
              newField.SetAttribute("nameId", "");
              newField.SetAttribute("unitCode", "");
              newField.SetAttribute("unitStr", "");
              rootNode.AppendChild(newField);
            }
          }
        }

        // sensor displays
        memberList = "PB";
        // Six PB blocks, each created with enabled "0" and holding MW_phys and STATUS.
        for (int i = 1; i <= 6; i++)
        {
          rootNode = dynVarList.CreateElement("PB_" + i.ToString("000"));
          rootNode.SetAttribute("enabled", "0");
          dynVarList.DocumentElement.AppendChild(rootNode);

          string memberList2 = "MW_phys;STATUS";
          string[] sensorMemberList = memberList2.Split(';');
          for (int j = 0; j < sensorMemberList.Length; j++)
          {
            rootNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/PB_" + i.ToString("000"));
            newField = dynVarList.CreateElement(sensorMemberList[j]);
            newField.SetAttribute("enabled", "1");
            newField.SetAttribute("idx", "");
            newField.SetAttribute("valueStr", "");
            newField.SetAttribute("valueStrFm", "");
            newField.SetAttribute("status", "");
            newField.SetAttribute("nameId", "");
            // Both members take their unit code, unit text and formatInfo from PbUnitSel and
            // PbDecimalPointWord of PB block i. These variables must exist, since their values are
            // read without null checks.
            newField.SetAttribute("unitCode", devData.GetVariable("PbUnitSel", memberList, i).ValueStr);
            newField.SetAttribute("unitStr", units.Unit(devData.GetVariable("PbUnitSel", memberList, i).ValueInt));
            newField.SetAttribute("formatInfo", devData.GetVariable("PbDecimalPointWord", memberList, i).ValueStr);
            rootNode.AppendChild(newField);
          }
        }
      }

      // Serializes the whole document as one string; the document stays in dynVarList for
      // UpdateDynList.
      return dynVarList.InnerXml.ToString();
    }
    public string UpdateDynList(int dynVersion)
    {
      // Returns the stored document unchanged and ignores dynVersion. DynList must have run first,
      // or dynVarList is null and this throws.
      return dynVarList.InnerXml.ToString();
    }
    /// <summary>
    /// Static, so it acts only on the document passed in; context is not read.
    /// </summary>
    public static void SetDeviceStatus(XmlDocument dynVarList, DtmContext context, TextProvider dictionary)
    {
      XmlElement deviceNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/STATUS");
      XmlElement sbNode = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");

      // Any status other than "0" sets the device status to "0" and "---" and skips the MST scan.
      if (sbNode.GetAttribute("status") == "0") // invalid; valid in case device stopped and independent sensor datas are asked
      {
        // int.Parse throws unless valueStr holds an integer.
        int sensorMeldeStatus = int.Parse(sbNode.GetAttribute("valueStr"));
        if (sensorMeldeStatus == 0)
        {
          deviceNode.SetAttribute("valueStrFm", dictionary.Text("5"));
          deviceNode.SetAttribute("valueStr", "0");
          // check sensorStatus errors 
          foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
          {
            // The path matches MstSTATUS under any top-level block, but only MST blocks count.
            // Blocks are visited in document order, that is, ascending MST number, and the first
            // code other than "0" and "29" wins. Example: with MST_001 at "0", MST_002 at "29" and
            // MST_003 at "41", the device status becomes "41" with dictionary text "149".
            if (node.ParentNode.Name.StartsWith("MST_"))
            {
              // Every MstSTATUS that DynList builds has a valueStr attribute, so GetNamedItem
              // finds it. An empty value counts as an error code here, because it is neither "0"
              // nor "29".
              string errorCode = node.Attributes.GetNamedItem("valueStr").Value;
              if (errorCode == "0" || errorCode == "29") // error without the 'meldet'-status
              {
              }
              else
              {
                deviceNode.SetAttribute("valueStrFm", dictionary.Text("149"));
                deviceNode.SetAttribute("valueStr", errorCode);
                // Stops at the first error found, so later MST blocks cannot overwrite it.
                break;
              }
            }
          }
        }
        else
        {
          deviceNode.SetAttribute("valueStr", sbNode.GetAttribute("valueStr"));
          // Non-zero SB codes are shown as E plus at least three digits, so 12 becomes "E012"; in
          // this branch the MST scan does not run.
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
