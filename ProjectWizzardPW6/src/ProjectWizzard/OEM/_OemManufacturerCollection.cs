/*
 * Object model for the OEM identification table read from XML. OemIdentify holds manufacturers,
 * each Manufacturer holds its OEMDevice list, and each device carries a name, a device type id and
 * a sub device type id. Constructors set every string to empty and create empty collections, so
 * XmlSerializer leaves no null members when elements or attributes are absent.
 * OemManufacturerCollection mirrors the device collection, with case-insensitive lookups by vendor
 * name or manufacturer id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ZALVAREN.ProjectWizzard.OEM
{
    public class OemIdentify
    {
        /// <summary>
        /// Public field, so XmlSerializer writes it as a child element named Items.
        /// </summary>
        public OemManufacturerCollection Items;

        public OemIdentify()
        {
            Items = new OemManufacturerCollection();
        }
    }

    public class Manufacturer
    {
        /// <summary>
        /// XmlAttribute stores VendorName and ManufacturerId as attributes of the Manufacturer
        /// element, while DeviceList becomes a child element.
        /// </summary>
        [XmlAttribute]
        public string VendorName;
        [XmlAttribute]
        public string ManufacturerId;
        public OemDeviceCollection DeviceList;

        public Manufacturer()
        {
            VendorName = String.Empty;
            ManufacturerId = String.Empty;
            DeviceList = new OemDeviceCollection();
        }
    }

    public class OEMDevice
    {
        /// <summary>
        /// All three device values are stored as XML attributes on the device element.
        /// </summary>
        [XmlAttribute]
        public string DeviceName;
        [XmlAttribute]
        public string DeviceTypeId;
        [XmlAttribute]
        public string SubDeviceTypeId;

        public OEMDevice()
        {
            DeviceName = String.Empty;
            DeviceTypeId = String.Empty;
            SubDeviceTypeId = String.Empty;
        }
    }

  public class OemManufacturerCollection : CollectionBase
  {
    /// <summary>
    /// Unlike the device collection's indexer, this setter also ignores case, so setting "abc"
    /// replaces an existing "ABC" instead of appending.
    /// </summary>
    public Manufacturer this[string VendorName]
    {
      get { return GetItemByVendorName(VendorName); }
      set
      {
        for (int i = 0; i < List.Count; i++)
          if (((Manufacturer)List[i]).VendorName.ToUpper() == VendorName.ToUpper())
          {
            List[i] = value;
            return;
          }
        List.Add(value);
      }
    }
    public Manufacturer this[int index]
    {
      get { return (Manufacturer)List[index]; }
      set { List[index] = value; }
    }
    public int Add(Manufacturer value)
    {
      return (List.Add(value));
    }
    public int IndexOf(Manufacturer value)
    {
      return (List.IndexOf(value));
    }
    public void Insert(int index, Manufacturer value)
    {
      List.Insert(index, value);
    }
    public void Remove(Manufacturer value)
    {
      List.Remove(value);
    }
    public Boolean Contains(Manufacturer value)
    {
      return (List.Contains(value));
    }

    /// <summary>
    /// Linear scan in list order; the first vendor whose name matches in any case wins.
    /// </summary>
    public Manufacturer GetItemByVendorName(string VendorName)
    {
      for (int i = 0; i < List.Count; i++)
        if (((Manufacturer)List[i]).VendorName.ToUpper() == VendorName.ToUpper())
        {
          return (Manufacturer)List[i];
        }
      return null;
    }

    /// <summary>
    /// Used by IdentDevices_PL to pick the manufacturer before its DeviceList is searched; the
    /// first match in any case wins.
    /// </summary>
    public Manufacturer GetItemByManufacturerId(string manufacturerId)
    {
      for (int i = 0; i < List.Count; i++)
        if (((Manufacturer)List[i]).ManufacturerId.ToUpper() == manufacturerId.ToUpper())
        {
          return (Manufacturer)List[i];
        }
      return null;
    }
  }
}
