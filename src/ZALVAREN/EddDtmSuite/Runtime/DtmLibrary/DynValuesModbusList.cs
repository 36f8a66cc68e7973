/*
 * Builds an XML list of dynamic values and returns it as markup. DynList creates a fresh document
 * rooted at DynValues, with simulation and commError set to "0". Under it go an SB_001 section (a
 * STATUS entry, a MODBUS_STATISTIK group of correct and failed counter pairs, and a
 * SENSOR_STATISTIK entry) and PV, SV, TV, QV and DeviceState DynVal entries directly under the
 * root. Value attributes start empty; only the units of PV to QV are filled, read from device
 * variables at build time. The instance keeps the document, so DynList must run before
 * UpdateDynList, while the static SetDeviceStatus works on any document of this shape and derives
 * the DeviceState text from SB_001/STATUS.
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
  public class DynValuesModbusList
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
    public DynValuesModbusList(DtmContext context, InstanceVariables devData, Parameters parList, TextProvider dictionary)
    {
      // Only stores the references; no document exists until DynList is called.
      this.devData = devData;
      this.parList = parList;
      this.context = context;
      this.dictionary = dictionary;
    }


    /********************************************************************/
    // Aufbau der DynValue-Liste
    public string DynList()
    {
      // A new document per call, so calling DynList again starts from an empty list instead of
      // appending a second set of entries.
      dynVarList = new XmlDocument();
      dynVarList.LoadXml("<DynValues simulation=\"0\" commError=\"0\"/>");
      DtmMethodArgument dma;
      MetScanPrMethods fnSensorCommon = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
      XmlElement xn, listElem;
      // Turns a numeric unit code into the unit text written to unitStr below.
      UnitList unitList = new UnitList(2);

      // DynvarListe allgemein
      {
        // Sensorsoftwarestatus
        xn = dynVarList.CreateElement("SB_001");
        xn.SetAttribute("enabled", "1");
        dynVarList.DocumentElement.AppendChild(xn);
        // Selects the SB_001 element just appended, so it must run after the AppendChild above;
        // the result is the same element as xn.
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        xn = dynVarList.CreateElement("STATUS");
        xn.SetAttribute("enabled", "1");
        // The STATUS attributes start empty; SetDeviceStatus reads status and valueStr from this
        // node, and with status still empty it takes its fallback branch.
        xn.SetAttribute("idx", "");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("nameId", "");
        listElem.AppendChild(xn);

        // Statistikwerte
        listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        XmlElement stat = dynVarList.CreateElement("MODBUS_STATISTIK");
        listElem.AppendChild(stat);
        // Counters come in CORRECT and FAILED pairs whose two members share id and label (ASCII 0,
        // RTU 1, Levelmaster 2), so a reader can match a pair by its id.
        xn = dynVarList.CreateElement("MODBUS_ASCII_CORRECT");
        xn.SetAttribute("id", "0");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Modbus ASCII");
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("MODBUS_ASCII_FAILED");
        xn.SetAttribute("id", "0");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Modbus ASCII");
        stat.AppendChild(xn);

        xn = dynVarList.CreateElement("MODBUS_RTU_CORRECT");
        xn.SetAttribute("id", "1");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Modbus RTU");
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("MODBUS_RTU_FAILED");
        xn.SetAttribute("id", "1");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Modbus RTU");
        stat.AppendChild(xn);

        xn = dynVarList.CreateElement("LEVELMASTER_CORRECT");
        xn.SetAttribute("id", "2");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Levelmaster");
        stat.AppendChild(xn);
        xn = dynVarList.CreateElement("LEVELMASTER_FAILED");
        xn.SetAttribute("id", "2");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "Levelmaster");
        stat.AppendChild(xn);

		listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001");
        // SENSOR_STATISTIK sits directly under SB_001, beside MODBUS_STATISTIK rather than inside
        // it.
        xn = dynVarList.CreateElement("SENSOR_STATISTIK");
        xn.SetAttribute("id", "0");
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        xn.SetAttribute("label", "");
        listElem.AppendChild(xn);
      }

      // SB_001
      // Addons
      // neuer Schleifenansatz
      string dynAdd = "";
      // Holds the unit code of whichever of PV, SV, TV or QV is being built; each of those cases
      // overwrites it before use.
      int idxUnitQv = 57;
      string[] dynAdds = new string[0];
      dma = new DtmMethodArgument(devData, context, dictionary, 1, parList);
      // The DynVal entries are appended to the root, as siblings of SB_001.
      listElem = (XmlElement)dynVarList.SelectSingleNode("DynValues");
      // The order of names here is the order of the DynVal elements in the output; DeviceState
      // matches no case below and gets only the common attributes, and SetDeviceStatus later finds
      // it by this name.
      dynAdd = "PV;SV;TV;QV;DeviceState";
      dynAdds = dynAdd.Split(';');
      for (int i = 0; i <= dynAdds.Length - 1; i++)
      {
        xn = dynVarList.CreateElement("DynVal");
        xn.SetAttribute("name", dynAdds[i]);
        xn.SetAttribute("enabled", "1");
        xn.SetAttribute("idx", "");
        xn.SetAttribute("valueStr", "");
        xn.SetAttribute("valueStrFm", "");
        xn.SetAttribute("status", "");
        switch (dynAdds[i])
        {
          case "PV":
            // The unit code comes from the device variable and is written both as a number and as
            // text; for example a PbUnitPv of 57 gives unitCode "57" and unitStr from
            // unitList.Unit(57).
            idxUnitQv = devData.GetVariable("PbUnitPv").ValueInt;
            xn.SetAttribute("unitCode", idxUnitQv.ToString());
            xn.SetAttribute("unitStr", unitList.Unit(idxUnitQv));
            xn.SetAttribute("formatInfo", "3");
            xn.SetAttribute("label", "PV");
            break;
          case "SV":
            idxUnitQv = devData.GetVariable("PbUnitSv").ValueInt;
            xn.SetAttribute("unitCode", idxUnitQv.ToString());
            xn.SetAttribute("unitStr", unitList.Unit(idxUnitQv));
            xn.SetAttribute("formatInfo", "2");
            xn.SetAttribute("label", "SV");
            break;
          case "TV":
            idxUnitQv = devData.GetVariable("PbUnitTv").ValueInt;
            xn.SetAttribute("unitCode", idxUnitQv.ToString());
            xn.SetAttribute("unitStr", unitList.Unit(idxUnitQv));
            xn.SetAttribute("formatInfo", "2");
            xn.SetAttribute("label", "TV");
            break;
          case "QV":
            idxUnitQv = devData.GetVariable("PbUnitQv").ValueInt;
            xn.SetAttribute("unitCode", idxUnitQv.ToString());
            xn.SetAttribute("unitStr", unitList.Unit(idxUnitQv));
            xn.SetAttribute("formatInfo", "3");
            xn.SetAttribute("label", "QV");
            break;
          case "STATUS":
            break;
          case "MstSTATUS":
            break;
        }
        listElem.AppendChild(xn);
      }
      // InnerXml of the document is the whole markup, root element included.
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
      // Finds the DeviceState DynVal by its name attribute at any depth below the root.
      XmlElement dynXN = (XmlElement)dynVarList.SelectSingleNode("DynValues//DynVal[@name=\"DeviceState\"]");
      XmlElement simXN = (XmlElement)dynVarList.SelectSingleNode("DynValues/SB_001/STATUS");
      // The status check is textual, so an empty status, as DynList leaves it, goes to the else
      // branch.
      if (simXN.GetAttribute("status") == "0")
      {
        // When status is "0", valueStr must hold integer text, or int.Parse throws a
        // FormatException.
        int iSimStatus = int.Parse(simXN.GetAttribute("valueStr"));
        if (iSimStatus == 0)
        {
          dynXN.SetAttribute("valueStrFm", dictionary.Text("5"));  // TextID.Geraetestatus_Nummer
          dynXN.SetAttribute("valueStr", "0");
        }
        else
        {
          dynXN.SetAttribute("valueStr", simXN.GetAttribute("valueStr"));
          // The code is zero-padded to at least three digits: valueStr "7" gives "E007", and 1234
          // gives "E1234".
          dynXN.SetAttribute("valueStrFm", "E" + iSimStatus.ToString("000"));  // TextID.Geraetestatus_Format
        }
        // Only this branch marks DeviceState as valid data; the else branch leaves its status
        // attribute unchanged.
        int iStatus = (int)DynValueStatus.STATUS_DATA_VALID;
        dynXN.SetAttribute("status", iStatus.ToString());
      }
      else
      {
        // Without a usable SB_001 status the entry shows "---" with raw value 0.
        dynXN.SetAttribute("valueStr", "0");
        dynXN.SetAttribute("valueStrFm", "---");
      }
    }
  }

}
