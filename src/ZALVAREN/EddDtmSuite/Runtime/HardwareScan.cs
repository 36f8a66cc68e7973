/*
 * Turns the outcome of a hardware scan into FDT scan-identification XML and passes it to the frame
 * application. CheckResult chooses the namespace declarations, bus category and child elements
 * from the runtime type of info, which is a VVO, HART or Profibus identification held in one of
 * the nested data classes. It sends the document through IDtmScanEvents.OnScanHardwareResponse
 * together with the invokeId given at construction. A null info instead yields an empty, final
 * result for the named bus type. PersistentData is a separate abstract base for stored instance
 * data, and its checkIdentifier checks the five-byte header at the start of a stream.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Diagnostics;
using System.Resources;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
#region Class HardwareScan
   internal class HardwareScan
   {

      /// <summary>
      /// Passed back unchanged with every response, pairing the response with the scan request it
      /// answers.
      /// </summary>
      private string invokeId;
      /// <summary>
      /// Source of the FDT container that receives the response.
      /// </summary>
      private DtmContext context;


      public HardwareScan(string invokeId, DtmContext context)
      {
         this.invokeId = invokeId;
         this.context = context;
      }



      /// <summary>
      /// Check if the hardware scan was succesful and if so give the scan result in the appropriate
      /// FDT format to the DCS.
      /// See FDT 2.0.1 PART 3 DEVICE RELATED INTERFACES, DevScanEvents interface
      /// </summary>
      /// <param name="info">ScanIdentifications object containing results from comm with the
      /// device</param>
      public void CheckResult(bool success, Object info, String busType)
      {
          if (info == null){
              sendErrorResponse(busType);//PLICSCOM-3546
          }
          else{
                // The three type checks below are separate ifs; an info of any other type leaves
                // fdtBase as a bare FDT element, which is still sent.
                SXmlElement fdtBase = new SXmlElement("FDT");

                if (info is VvoScanIdent)
                {
                    VvoScanIdent vvoscanident = info as VvoScanIdent;
                    // Each branch declares the DevScanId prefix and its bus-specific ident prefix
                    // on the root, so the prefixed element and attribute names below resolve
                    // against those schemas.
                    fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:vvoident", "x-schema:FDTVVOIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    // One ScanIdentification nests inside ScanIdentifications, and each field
                    // becomes its own child element carrying a single prefixed attribute.
                    SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                    sscanIdent.AddAttribute("fdt:busCategory", "41AC4930-B617-11D4-9393-004033A0F806");
                    sscanIdent.AddAttribute("resultState", "final");

                    SXmlElement scans = new SXmlElement("DevScanId:ScanIdentification");

                    SXmlElement cmd = new SXmlElement("DevScanId:IdBusProtocol");
                    cmd.AddAttribute("vvoident:busProtocol", "VVO");
                    scans.AddElement(cmd);                   
                    
                    cmd = new SXmlElement("DevScanId:IdBusType");
                    cmd.AddAttribute("vvoident:busType", vvoscanident.BusType);
                    scans.AddElement(cmd);
                  
                    cmd = new SXmlElement("DevScanId:IdManufacturer");
                    // Numeric fields are written through ToString, and string fields are written
                    // as they are.
                    cmd.AddAttribute("vvoident:manufacturerIdentificationCode", vvoscanident.ManufacturerIdentificationCode.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTypeID");
                    cmd.AddAttribute("vvoident:deviceTypeID", vvoscanident.DeviceTypeID.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdDtmTypeID");
                    // For spare electronics the DTM type ID is not taken from the device but fixed
                    // by BusType: "PB" gives 92000, "FF" gives 94000, and "HART" or any other
                    // value gives 91000.
                    if (vvoscanident.SpareElectronics){
                        switch (vvoscanident.BusType)
                        {
                            case "HART":
                                cmd.AddAttribute("vvoident:dtmTypeID", "91000");
                                break;
                            case "PB":
                                cmd.AddAttribute("vvoident:dtmTypeID", "92000");
                                break;
                            case "FF":
                                cmd.AddAttribute("vvoident:dtmTypeID", "94000");
                                break;
                            default:
                                cmd.AddAttribute("vvoident:dtmTypeID", "91000");
                                break;
                        }
                    }
                    else
                        cmd.AddAttribute("vvoident:dtmTypeID", vvoscanident.DtmTypeID.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTag");
                    cmd.AddAttribute("vvoident:tag", vvoscanident.Tag);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdDeviceName");
                    cmd.AddAttribute("vvoident:deviceName", vvoscanident.DeviceName);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSerialNumber");
                    cmd.AddAttribute("vvoident:serialNumber", vvoscanident.SerialNumber);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSelector");
                    cmd.AddAttribute("vvoident:selector", vvoscanident.Selector);
                    scans.AddElement(cmd);

                    sscanIdent.AddElement(scans);
                    fdtBase.AddElement(sscanIdent);
                }

                if (info is HartScanIdent)
                {
                    HartScanIdent hartscanident = info as HartScanIdent;
                    // Same three-declaration root as the VVO branch, differing only in the schema
                    // names and the bus category identifier.
                    fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTHARTScanIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:hartident", "x-schema:FDTHARTIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                    sscanIdent.AddAttribute("fdt:busCategory", "036D1498-387B-11D4-86E1-00E0987270B9");
                    sscanIdent.AddAttribute("resultState", "final");

                    SXmlElement scans = new SXmlElement("DevScanId:ScanIdentification");

                    SXmlElement cmd = new SXmlElement("DevScanId:IdAddress");
                    cmd.AddAttribute("hartident:shortAddress", hartscanident.ShortAddress.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdBusProtocol");
                    cmd.AddAttribute("hartident:busProtocol", "HART");
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdBusProtocolVersion");
                    cmd.AddAttribute("hartident:universalCommandRevisionLevel", hartscanident.UniversalCommandRevisionLevel.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdManufacturer");
                    cmd.AddAttribute("hartident:manufacturerIdentificationCode", hartscanident.ManufacturerIdentificationCode.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTypeID");
                    // Spare electronics replaces both deviceTypeID and
                    // manufacturerSpecificExtension with 91000; otherwise these come from
                    // DeviceTypeID and SubDeviceType.
                    if (hartscanident.SpareElectronics)
                    {
                        cmd.AddAttribute("hartident:deviceTypeID", "91000");
                    }
                    else
                    {
                        cmd.AddAttribute("hartident:deviceTypeID", hartscanident.DeviceTypeID.ToString());
                    }
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSoftwareRevision");
                    cmd.AddAttribute("hartident:softwareRevision", hartscanident.SoftwareRevision);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdHardwareRevision");
                    cmd.AddAttribute("hartident:hardwareRevision", hartscanident.HardwareRevision);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTag");
                    cmd.AddAttribute("hartident:tag", hartscanident.ShortTag);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSerialNumber");
                    // The HART serial number element carries the numeric DeviceID.
                    cmd.AddAttribute("hartident:deviceID", hartscanident.DeviceID.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:DeviceCommandRevisionLevel");
                    cmd.AddAttribute("hartident:deviceCommandRevisionLevel", hartscanident.DeviceCommandRevisionLevel.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:DeviceFlag");
                    cmd.AddAttribute("hartident:deviceFlag", hartscanident.DeviceFlag.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:ManufacturerSpecificExtension");
                    if (hartscanident.SpareElectronics)
                    {
                        cmd.AddAttribute("hartident:manufacturerSpecificExtension", "91000");
                    }
                    else
                    {
                        cmd.AddAttribute("hartident:manufacturerSpecificExtension", hartscanident.SubDeviceType);
                    }
                    scans.AddElement(cmd);

                    sscanIdent.AddElement(scans);
                    fdtBase.AddElement(sscanIdent);
                }

                if (info is PbScanIdent)
                {
                    PbScanIdent pbscanident = info as PbScanIdent;
                    fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTProfibusScanIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:profibusident", "x-schema:FDTProfibusIdentSchema.xml");
                    fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                    sscanIdent.AddAttribute("fdt:busCategory", "036D1499-387B-11D4-86E1-00E0987270B9");
                    sscanIdent.AddAttribute("resultState", "final");

                    // Profibus uses the ScanIdentification_PA element, marked
                    // configuredAndPhysicallyAvailable, and always reports protocol_PA.
                    SXmlElement scans = new SXmlElement("DevScanId:ScanIdentification_PA");
                    scans.AddAttribute("configuredState", "configuredAndPhysicallyAvailable");

                    SXmlElement cmd = new SXmlElement("DevScanId:IdAddress");
                    cmd.AddAttribute("profibusident:slaveAddress", pbscanident.Address.ToString());
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTypeID");
                    // Spare electronics sets identNumber and manufacturerSpecificExtension to
                    // 92000; otherwise TypeID and SubDeviceType are used as given.
                    if (pbscanident.SpareElectronics)
                    {
                        cmd.AddAttribute("profibusident:identNumber", "92000");
                    }
                    else
                    {
                        cmd.AddAttribute("profibusident:identNumber", pbscanident.TypeID);
                    }
                    scans.AddElement(cmd);
                    
                    cmd = new SXmlElement("DevScanId:IdBusProtocol");
                    cmd.AddAttribute("profibusident:busProtocol", "protocol_PA");
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSoftwareRevisionPA");
                    cmd.AddAttribute("profibusident:softwareRevisionPA", pbscanident.SoftwareRevisionPA);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdHardwareRevisionPA");
                    cmd.AddAttribute("profibusident:hardwareRevisionPA", pbscanident.HardwareRevisionPA);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:ProfileRevisionPA");
                    cmd.AddAttribute("profibusident:profileRevisionPA", pbscanident.ProfileRevisionPA);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:Device_man_id");
                    cmd.AddAttribute("profibusident:device_man_id", pbscanident.Device_man_id);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:Device_id");
                    cmd.AddAttribute("profibusident:device_id", pbscanident.Device_id);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:ProfileSpecificTypePA");
                    cmd.AddAttribute("profibusident:profileSpecificTypePA", pbscanident.ProfileSpecificTypePA);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdSerialNumber");
                    cmd.AddAttribute("profibusident:serialNumber", pbscanident.SerialNumber);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:IdTag");
                    cmd.AddAttribute("profibusident:deviceTAG", pbscanident.Tag);
                    scans.AddElement(cmd);

                    cmd = new SXmlElement("DevScanId:ManufacturerSpecificExtension");
                    if (pbscanident.SpareElectronics)
                    {
                        cmd.AddAttribute("profibusident:manufacturerSpecificExtension", "92000");
                    }
                    else
                    {
                        cmd.AddAttribute("profibusident:manufacturerSpecificExtension", pbscanident.SubDeviceType);
                    }
                    scans.AddElement(cmd);

                    sscanIdent.AddElement(scans);
                    fdtBase.AddElement(sscanIdent);
                }

                // If the container does not implement IDtmScanEvents, the as cast yields null and
                // no response is sent.
                IDtmScanEvents DtmScanEvents = context.SpecificFunctionContext.FdtContainer as IDtmScanEvents;

                if (DtmScanEvents != null) {
                    // Any exception thrown by the container's handler is caught and dropped, so
                    // CheckResult returns normally either way.
                    try {
                        DtmScanEvents.OnScanHardwareResponse(invokeId, fdtBase.XML);
                    } catch { };
                }
            }
        }
        /// <summary>
        /// Builds the reply sent when there is no identification: root namespaces plus an empty
        /// ScanIdentifications with the same bus category and resultState as the matching
        /// CheckResult branch, for busType "VVO", "HART" or "PB". Any other busType, such as "FF",
        /// sends a bare FDT element.
        /// </summary>
        private void sendErrorResponse(string busType)
        {
            SXmlElement fdtBase = new SXmlElement("FDT");
            if (busType == "VVO")
            {
                fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTVVOScanIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:vvoident", "x-schema:FDTVVOIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                sscanIdent.AddAttribute("fdt:busCategory", "41AC4930-B617-11D4-9393-004033A0F806");
                sscanIdent.AddAttribute("resultState", "final");
                fdtBase.AddElement(sscanIdent);
            }
            if (busType == "HART")
            {
                fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTHARTScanIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:hartident", "x-schema:FDTHARTIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                
                SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                sscanIdent.AddAttribute("fdt:busCategory", "036D1498-387B-11D4-86E1-00E0987270B9");
                sscanIdent.AddAttribute("resultState", "final");
                fdtBase.AddElement(sscanIdent);
            }
            if (busType == "PB")
            {
                fdtBase.AddAttribute("xmlns:DevScanId", "x-schema:FDTProfibusScanIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:hartident", "x-schema:FDTProfibusIdentSchema.xml");
                fdtBase.AddAttribute("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                
                SXmlElement sscanIdent = new SXmlElement("DevScanId:ScanIdentifications");
                sscanIdent.AddAttribute("fdt:busCategory", "036D1499-387B-11D4-86E1-00E0987270B9");
                sscanIdent.AddAttribute("resultState", "final");
                fdtBase.AddElement(sscanIdent);
            }
            // Delivered the same way as in CheckResult, and exceptions from the handler are
            // dropped here too.
            IDtmScanEvents DtmScanEvents = context.SpecificFunctionContext.FdtContainer as IDtmScanEvents;

            if (DtmScanEvents != null) {
                try {
                    DtmScanEvents.OnScanHardwareResponse(invokeId, fdtBase.XML);
                } catch { };
            }
        }
        /// <summary>
        /// Field container for one HART identification; the string fields start as empty strings
        /// rather than null.
        /// </summary>
        internal class HartScanIdent
        {
            public int ShortAddress;
            public int UniversalCommandRevisionLevel;
            public int ManufacturerIdentificationCode;
            public int DeviceTypeID;
            public int DeviceID;
            public int DeviceCommandRevisionLevel;
            public int DeviceFlag;
            public String SoftwareRevision = "";
            public String HardwareRevision = "";
            public String ShortTag = "";
            public String SerialNumber = "";
            public String SubDeviceType = "";
            public bool SpareElectronics = false;
        }
        /// <summary>
        /// VVO identification. BusType defaults to "I2C" and Selector to "address" when the scanner
        /// leaves them unset, and BusType also chooses the fixed DTM type ID for spare electronics.
        /// </summary>
        internal class VvoScanIdent
        {
            public int ManufacturerIdentificationCode;
            public int Address = 0;
            public String BusType = "I2C";
            public String DeviceTypeID = "";
            public String DtmTypeID = "";
            public String Tag = "";
            public String SerialNumber = "";
            public String DeviceName = "";
            public String Selector = "address";
            public bool SpareElectronics = false;
        }
        /// <summary>
        /// Profibus PA identification; TypeID and the revision and ID fields are strings that go
        /// into the XML unchanged.
        /// </summary>
        internal class PbScanIdent
        {
            public int Address;
            public String TypeID = "";
            public String SoftwareRevisionPA = "";
            public String HardwareRevisionPA = "";
            public String ProfileRevisionPA = "";
            public String Device_man_id = "";
            public String Device_id = "";
            public String ProfileSpecificTypePA = "";
            public String SerialNumber = "";
            public String Tag = "";
            public String SubDeviceType = "";
            public bool SpareElectronics = false;
        }
    }

#endregion

#region Class PersistentData
    /// <summary>
    /// Abstract base for instance data kept in a COM stream: subclasses supply reading, writing and
    /// the offline and online variable sets, and fill StorageIdentifier with the four bytes
    /// expected at the start of their stored data.
    /// </summary>
    public abstract class PersistentData
    {
      /// <summary>
      /// Expected header; it must hold at least four bytes, or checkIdentifier throws when it
      /// compares them.
      /// </summary>
      public byte[] StorageIdentifier;
      /// <summary>
      /// Header read by the last checkIdentifier call, kept even when it does not match.
      /// </summary>
      public byte[] ReadIdentifier;
      /// <summary>
      /// Fifth header byte, set by checkIdentifier; being a single byte, it ranges from 0 to 255.
      /// </summary>
      protected byte dataSetCount;

      public abstract InstanceVariables GetOfflineData();
      public abstract InstanceVariables GetOnlineData();
      public abstract bool ReadData(UCOMIStream pStm);
      public abstract bool WriteData(UCOMIStream pStm);

      /// <summary>
      /// Reads four identifier bytes and then one count byte from the current stream position, and
      /// returns true only if both reads succeed and all four bytes match StorageIdentifier. A
      /// mismatch does not stop the count byte from being read. For example, with expected bytes
      /// {1,2,3,4} and stream bytes 1,2,3,9,7, ReadIdentifier becomes {1,2,3,9}, dataSetCount
      /// becomes 7, and the method returns false.
      /// </summary>
      protected bool checkIdentifier(UCOMIStream pStm)
      {
         bool res = true;
         byte[] rid = new byte[4];
         // A zero pcbRead asks the stream not to report how many bytes were read; any buffer
         // position left unfilled stays 0.
         IntPtr pcbRead = new System.IntPtr(0);
         try
         {
            pStm.Read(rid, 4, pcbRead);
         }
         catch (Exception e) 
         {
			// An exception here returns false before ReadIdentifier or dataSetCount is updated.
			Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);
			return false;
         }
         ReadIdentifier = rid;
         // All four bytes are compared even after a mismatch, and the result only says whether
         // they all matched, not which byte differed.
         if (ReadIdentifier[0] != StorageIdentifier[0]) res = false;
         if (ReadIdentifier[1] != StorageIdentifier[1]) res = false;
         if (ReadIdentifier[2] != StorageIdentifier[2]) res = false;
         if (ReadIdentifier[3] != StorageIdentifier[3]) res = false;
         
         byte[] dsc = new byte[1];
         pcbRead = new System.IntPtr(0);
         try
         {
             pStm.Read(dsc, 1, pcbRead);
         }
         catch (Exception e)
         {
            // At this point ReadIdentifier has already been replaced, but dataSetCount keeps its
            // previous value.
            Debug.Write("PersistentData", "Error reading persistent data:" + e.Message);
			return false;
         }
         dataSetCount = dsc[0];
         return res;      
      }
    }
#endregion


}
