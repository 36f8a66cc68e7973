/*
 * Builds the XML list of dynamic values for a device and derives an overall device state from it.
 * DynList creates a fresh document rooted at DynValues with three kinds of sections: an SB_001
 * section of status, signal, network counter, card, network, power, time and change-counter
 * entries; a DeviceStatus section holding STATUS and DEV_STATE; and one MST_nnn section for each
 * index from 1 to MaxMstCount that IsMstActive reports as active. Most values start empty, "0" or
 * "---", and some labels come from the TextProvider. The instance keeps the document, so DynList
 * must run before UpdateDynList. The static SetDeviceStatus reads SB_001/STATUS,
 * DeviceStatus/DEV_STATE and the MstSTATUS entries and writes its result into DeviceStatus/STATUS.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
  public class DynValuesPMobile2List
  {
    private InstanceVariables  devData;
    private Parameters parList;
    private DtmContext context;
    private TextProvider dictionary;
    /// <summary>
    /// Null until DynList runs; each DynList call replaces it, and UpdateDynList returns its
    /// current markup.
    /// </summary>
    private XmlDocument dynVarList;

    /********************************************************************/
    // Konstruktor
    public DynValuesPMobile2List(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
    {
      // Only stores the references; devData and the function lookup decide later, inside DynList,
      // which MST sections get built.
      this.devData = devData;
      this.parList = parList;
      this.context = context;
      this.dictionary = dictionary;
    }


    /********************************************************************/
    // Aufbau der DynValue-Liste
    public string DynList()
    {
      // A new document per call, so repeated DynList calls rebuild the whole list, including the
      // set of MST sections, from the current device data.
      dynVarList = new XmlDocument();
      dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
      DtmMethodArgument dma;
      // Looked up by the context's function namespace; the as cast gives null when the result is
      // not a MetScanPrMethods, and the MST loop below calls IsMstActive on it.
      MetScanPrMethods fnSensorCommon = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
      XmlElement xn, listElem;
      // Supplies unit text for a unit code; used below where unitStr must match unitCode 57.
      UnitList unitList = new UnitList(2);

      // DynvarListe allgemein
      {
        //Sensorsoftwarestatus
        xn = dynVarList.CreateElement("SB_001");
        xn.SetAttribute("enabled", "1");
        dynVarList.DocumentElement.AppendChild(xn);
        // Selects the SB_001 element just appended, so the AppendChild above must come first.
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("STATUS");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("idx", "");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);

        //Signal
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("SIGNAL");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        // unitCode is left empty while unitStr is fixed to "%" here, not taken from unitList.
        xn.SetAttribute("unitCode", "");
        xn.SetAttribute("unitStr", "%");
        listElem.AppendChild(xn);

        //Statistikwerte
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // Each network counter gets its own id from 0 to 3; the two VIS labels come from the
        // dictionary and so follow its loaded texts.
        XmlElement stat = dynVarList.CreateElement("NET_STATISTIK");
        listElem.AppendChild(stat);
        xn = dynVarList.CreateElement("SMS");
        xn.SetAttribute("id", "0");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "SMS");
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("MAIL");
        xn.SetAttribute("id", "1");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "E-Mail");
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("VIS");
        xn.SetAttribute("id", "2");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", dictionary.Text("Ellen_sId_160616_135816"));
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("VIS_ENCODED");
        xn.SetAttribute("id", "3");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", dictionary.Text("Ellen_sId_150914_081239"));
        stat.AppendChild(xn);

        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // The label of this and several following entries is the literal "1", not a dictionary
        // text.
        xn = dynVarList.CreateElement("ROAMING_ACTIVE");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("NET_CONNECTION_TYPE");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("NET_CONNECTION_TYPE_2x");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // These entries start with "0" in valueStr and valueStrFm rather than with empty text.
        xn = dynVarList.CreateElement("CARD_AVAILABLE");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "0");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("CARD_ACTIVATED");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "0");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);
        
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("NET_ATTACHED");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "0");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("NET_STATE");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "0");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "1");
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("PROVIDER_NAME");
        xn.SetAttribute("enabled", "1");
        // Text entries such as this one start as "---" in both value attributes.
        xn.SetAttribute("valueStr", "---");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", dictionary.Text("6403"));  // TextID.Provider_Name
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("SIMCARD_ID");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "---");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", dictionary.Text("Ellen_sId_140806_143713"));  // TextID.Karteninfo
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("SIMCARD_STATIONARYDATA");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "---");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", dictionary.Text("Ellen_sId_140806_143730"));  // TextID.ModemInfoEintraege_SIM_Karten_Daten
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // Unit code and unit text are fixed literals here rather than coming from unitList.
        xn = dynVarList.CreateElement("INTERNAL_VOLTAGE");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("unitCode", "58");
        xn.SetAttribute("unitStr", "V");
        xn.SetAttribute("label", dictionary.Text("ellen_sId_420"));  // TextID.Versorgungsspannung
        listElem.AppendChild(xn);

 		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("BatteryStatus");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("unitCode", "57");
        xn.SetAttribute("unitStr", "%");
        xn.SetAttribute("label", dictionary.Text("Ellen_sId_160615_100821"));
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("IMEI_NUMBER");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("unitCode", "");
        xn.SetAttribute("unitStr", "");
        listElem.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("IP_ADDRESS");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("unitCode", "");
        xn.SetAttribute("unitStr", "");
        listElem.AppendChild(xn);

        // listElem still points to SB_001 from the selection above, so the three time entries land
        // there without a new lookup; they carry no enabled attribute.
        xn = dynVarList.CreateElement("SystemTime");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        listElem.AppendChild(xn);

        xn = dynVarList.CreateElement("SystemTimeDifference");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("timeUploadCount", "123");
        xn.SetAttribute("timeFormat", "0");
        listElem.AppendChild(xn);

        xn = dynVarList.CreateElement("OnTime");
        xn.SetAttribute("valueStr", "0");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        listElem.AppendChild(xn);

        //3090: CHANGECOUNTER_EB
		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // CHANGECOUNTER_EB has the same attributes as SB_001/STATUS, all empty.
        xn = dynVarList.CreateElement("CHANGECOUNTER_EB");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("idx", "");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);
        
        //DynVal "ParamModifStorageStatus_CurrentParameterModificationId"
		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("ParamModifStorageStatus_CurrentParameterModificationId");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);

        //Tag "DeviceStatus"
        xn = dynVarList.CreateElement("DeviceStatus");
        xn.SetAttribute("enabled", "0");
        dynVarList.DocumentElement.AppendChild(xn);

        //Tag "STATUS"
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus");
        // This STATUS is the one SetDeviceStatus writes; it differs from SB_001/STATUS only by its
        // parent path.
        xn = dynVarList.CreateElement("STATUS");
        xn.SetAttribute("enabled", "0");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);

        //Tag "DEV_STATE"
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus");
        // DEV_STATE starts empty, but SetDeviceStatus parses its valueStr as an integer once
        // SB_001 reports a valid zero status, so integer text must be there by then.
        xn = dynVarList.CreateElement("DEV_STATE");
        xn.SetAttribute("enabled", "0");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "---");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);

        // Gerätestatus für alle MST generell
        for (int i = 1; i <= devData.GetVariable("MaxMstCount").ValueInt; i++)
        {
          // The argument carries the index i, so IsMstActive checks that one section.
          dma = new DtmMethodArgument(devData, context, dictionary, i, parList);
          if (fnSensorCommon.IsMstActive(dma))
          {
            // The "000" format pads the index to three digits, so 7 becomes MST_007; indexes of
            // 1000 and above get four digits.
            xn = dynVarList.CreateElement("MST_" + i.ToString("000"));
            xn.SetAttribute("enabled", "1");
            dynVarList.DocumentElement.AppendChild(xn);
            // The order of these names is the order of child elements in each MST section;
            // MstSTATUS is the entry SetDeviceStatus scans for errors.
            string dynAdd = "FbMwPhys;FbMwProz;FbMwLinProz;FbMwSkal;FbMwPv;FbMwSv;FbMwTv;FbMwQv;ST_Pv;ST_Sv;ST_Tv;ST_Qv;STATUS;MstSTATUS;STATISTIK";
            string[] dynAdds = dynAdd.Split(';');
            for (int j = 0; j <= dynAdds.Length - 1; j++)
            {
              // Selects the section just appended; every pass of the inner loop finds the same
              // element.
              listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/MST_" + i.ToString("000"));
              xn = dynVarList.CreateElement(dynAdds[j]);
              xn.SetAttribute("enabled", "1");
              xn.SetAttribute("idx", "");
              xn.SetAttribute("valueStr", "");
              xn.SetAttribute("valueStrFm", "");
              xn.SetAttribute("status", "");
              switch (dynAdds[j])
              {
                case "FbMwPhys":
                  // Entries without a fixed unit get unitCode "0" and unitStr "---"; nameId holds
                  // a text id for the entry's name.
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "3804"); //TextID.FbMwTr .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwProz":
                  xn.SetAttribute("unitCode", "57");
                  // Code and text both come from code 57, so unitStr always matches unitCode here.
                  xn.SetAttribute("unitStr", unitList.Unit(57));
                  xn.SetAttribute("formatInfo", "2");
                  xn.SetAttribute("nameId", "9"); //TextID.FbMwProz .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwLinProz":
                  xn.SetAttribute("unitCode", "57");
                  xn.SetAttribute("unitStr", unitList.Unit(57));
                  xn.SetAttribute("formatInfo", "2");
                  xn.SetAttribute("nameId", "11"); //TextID.FbMwLinProz .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwSkal":
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "10"); //TextID.FbMwSkal .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwPv":
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "Ellen_sId_150721_082328"); //TextID.FbMwPv .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwSv":
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "Ellen_sId_150721_082411"); //TextID.FbMwSv .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwTv":
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "6114"); //TextID.FbMwTv .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "FbMwQv":
                  xn.SetAttribute("unitCode", "0");
                  xn.SetAttribute("unitStr", "---");
                  xn.SetAttribute("formatInfo", "3");
                  xn.SetAttribute("nameId", "Ellen_sId_150721_082556"); //TextID.FbMwQv .. IDs kommen aus der FB-FunctionBlock_FbMw_T.xml
                  break;
                case "STATISTIK":
                  // The label holds the section index i as text.
                  xn.SetAttribute("label", i.ToString(""));
                  break;
                // These names get only the common attributes set above the switch.
                case "ST_Pv":
                  break;
                case "ST_Sv":
                  break;
                case "ST_Tv":
                  break;
                case "ST_Qv":
                  break;
                case "STATUS":
                  break;
                case "MstSTATUS":
                  break;
              }
              listElem.AppendChild(xn);
            }
          }
        }
      }
      // InnerXml is the whole markup, root element included.
      return dynVarList.InnerXml.ToString();
    }

    /********************************************************************/
    // DynValue-Liste
    public string UpdateDynList(int dynVersion)
    {
      // Returns the markup of the document DynList built, including any attribute changes made to
      // its nodes since.
      return dynVarList.InnerXml.ToString();
    }

    /********************************************************************/
    // Gerätestatus
    public static void SetDeviceStatus(XmlDocument dynVarList, DtmContext context, TextProvider dictionary)
    {
      // Target of every branch below; the result goes to DeviceStatus/STATUS, not to
      // SB_001/STATUS.
      XmlElement devStateXN = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/STATUS");
      XmlElement simXN = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
      // status is compared as text with the integer value of STATUS_DATA_VALID, so an empty
      // status, as DynList leaves it, takes the else branch.
      if (simXN.GetAttribute("status") == ((int)DynValueStatus.STATUS_DATA_VALID).ToString())
      {
        // On a valid status, valueStr must hold integer text, or int.Parse throws a
        // FormatException.
        int iSimStatus = int.Parse(simXN.GetAttribute("valueStr"));
        if (iSimStatus == 0)
        {
          //Mst-00: Mst-Fehler  Bei Mst-00 Fehler ausgeben, außer "ldentfizierung fehlgeschlagen"
          XmlElement mst000XN = (XmlElement)dynVarList.SelectSingleNode("DynValues/DeviceStatus/DEV_STATE");
          // DEV_STATE must also hold integer text here; its empty starting value would make
          // int.Parse throw.
          int iMst000 = int.Parse(mst000XN.GetAttribute("valueStr"));
          if (iMst000 == 0)
          {
            // Starts from the no-error text; the loop below overwrites both attributes when an MST
            // section reports an error.
            devStateXN.SetAttribute("valueStrFm", dictionary.Text("5"));  // TextID.Geraetestatus_Nummer
            devStateXN.SetAttribute("valueStr", "0");
            //MST-00-Error Identification failed (29) nicht ausgeben
            foreach (XmlNode xn in dynVarList.SelectNodes("DynValues/*/MstSTATUS"))
            {
              if (xn.ParentNode.Name.StartsWith("MST_"))  // außer Mst-00
              {
                // Every MstSTATUS built by DynList has a valueStr attribute, so GetNamedItem finds
                // it; the value is compared as text, not parsed.
                string devStatus = xn.Attributes.GetNamedItem("valueStr").Value;
                if (devStatus != "0" && devStatus != "29")  // NO_ERROR or IDENTIFICATION_FAILED
                {
                  devStateXN.SetAttribute("valueStrFm", dictionary.Text("149"));  // TextID.HauptMeswert
                  devStateXN.SetAttribute("valueStr", devStatus);
                  break;
                }
              }
            }
          }
          else    // Fehler am Mst-00
          {
            // A non-zero DEV_STATE is reported as it is, and the MST sections are not checked.
            devStateXN.SetAttribute("valueStrFm", dictionary.Text("149"));  // TextID.HauptMeswert
            devStateXN.SetAttribute("valueStr", iMst000.ToString());
          }
        }
        else
        {
          devStateXN.SetAttribute("valueStr", simXN.GetAttribute("valueStr"));
          // Zero-padded to at least three digits: valueStr "12" gives "E012".
          devStateXN.SetAttribute("valueStrFm", "E" + iSimStatus.ToString("000"));  // TextID.Geraetestatus_Format
        }
      }
      else
      {
        // Without a valid SB_001 status the state shows raw value 0 and "---".
        devStateXN.SetAttribute("valueStr", "0");
        devStateXN.SetAttribute("valueStrFm", "---");
      }
    }
  }

}
