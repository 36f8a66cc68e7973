/*
 * Pairs a type-info file path, exposed as Name, with the DeviceDocument loaded from it; WriteXml
 * saves the document back to that same path. ReadXml picks the document class from the file name
 * without extension, compared case-insensitively. Two fixed names get specialised document
 * classes, and every other file gets DeviceDocument.
 */
using System;
using System.IO;

namespace DtmDevicesAdditional
{
  public class DeviceTypeInfos
  {
    string sFileName;
    public DeviceDocument Doc;

    /// <summary>
    /// The empty document created here is replaced when the object comes from ReadXml.
    /// </summary>
    public DeviceTypeInfos (string newDtmVendorId)
    {
      Doc = new DeviceDocument (newDtmVendorId);
    }

    public string Name
    {
      set { sFileName = value; }
      get { return (sFileName); }
    }

    public string WriteXml()
    {
      return Doc.Write(sFileName);
    }

    public static DeviceTypeInfos ReadXml (string sFilePath, string newDtmVendorId)
    {
      DeviceTypeInfos dt = new DeviceTypeInfos (newDtmVendorId);

      string sFileTitel = Path.GetFileNameWithoutExtension (sFilePath);
      if (sFileTitel != null && sFileTitel.ToLowerInvariant () == "TypeInfo_PULSG23".ToLowerInvariant ())
      {
        dt.Doc = new  PulsP2P3DeviceDocument (sFilePath, newDtmVendorId);
      }
      else if (sFileTitel != null && sFileTitel.ToLowerInvariant () == "TypeInfo_FMCWG3".ToLowerInvariant ())
      {
        dt.Doc = new  FmcwDeviceDocument (sFilePath, newDtmVendorId);
      }
      else
      {
        dt.Doc = new DeviceDocument (sFilePath, newDtmVendorId);
      }
      dt.sFileName = sFilePath;

      return (dt);
    }
  }
}
